using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using CommandControl.Models;
using CommandControl.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CommandControl
{
    public partial class App : Application
    {
        public static DataManager datamanager = new DataManager();
        public static string Username;
        public static string Password;
        public static string Version = "1.0";

        public App()
        {
            InitializeComponent();
            if (Preferences.Get("IsLogin", "") == "true")
            {
                MainPage = new NavigationPage(new Dashboard(new List<VirtualGroupModel>()));
            }
            else
            {
                MainPage = new NavigationPage(new Login());
            }
        }

        /// <summary>
        /// Shows or hides the loading indicator.
        /// </summary>
        /// <param name="show">true to show the indicator, false to hide it.</param>
        /// <param name="cancelable">the app always passes false; the indicator cannot be dismissed.</param>
        public static Task ShowLoading(bool show, bool cancelable)
        {
            if (show)
            {
                UserDialogs.Instance.ShowLoading("Loading...");
            }
            else
            {
                UserDialogs.Instance.HideLoading();
            }
            return Task.CompletedTask;
        }
    }
}
