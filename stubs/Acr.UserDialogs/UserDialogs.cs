// Stand-in for Acr.UserDialogs (not served): only the loading indicator the app calls, printed as text.
using System;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public void ShowLoading(string title) => Console.WriteLine($"[{title}]");

        public void HideLoading() => Console.WriteLine("[loading hidden]");
    }
}
