using System.Windows.Input;
using CommandControl.Views;
using Xamarin.Forms;

namespace CommandControl.ViewModels
{
    public class TestViewModel
    {
        /// <summary>
        /// Run when the user pulls the dashboard to refresh.
        /// </summary>
        public ICommand RefreshCommand { get; }

        public TestViewModel(Dashboard dashboard)
        {
            RefreshCommand = new Command(async () => await dashboard.usercheck());
        }
    }
}
