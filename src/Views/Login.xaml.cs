/*
 * Runs the login screen: checks for internet access and non-empty username and password, then
 * passes the credentials to App.datamanager.AuthenticateUserData and reads the JSON string it
 * returns. usercheck records the outcome in a numeric flag and acts on it only after hiding the
 * loading indicator. On success it stores the credentials and pushes a Dashboard built from the
 * parsed records. A checkbox and a tap handler toggle whether the password is masked.
 */
using CommandControl.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommandControl.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        public Login()
        {
            InitializeComponent();
            // Pressing return moves focus from username to password, then to the login button.
            etUsername.Completed += (sender, e) => { etPassword.Focus(); };
            etPassword.Completed += (sender, e) => { btnlogin.Focus(); };
            btnlogin.Clicked += async (sender, args) =>
            {
                // usercheck returns void, so this handler does not wait for it to finish.
                usercheck();
            };
            lblVersion.Text = "Version : " + App.Version;
        }
        public async void usercheck()
        {
            // Outcome codes: 1 navigates, 2 shows result as the message, 3 means no internet, 4
            // means an exception; 0 shows nothing.
            int flag = 0;
            // Each early return below hides the indicator first, so it never stays on screen.
            await App.ShowLoading(true, false);
            string result = string.Empty;
            List<VirtualGroupModel> virtualGroupModel = new List<VirtualGroupModel>();
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                if (string.IsNullOrEmpty(etUsername.Text))
                {
                    await App.ShowLoading(false, false);
                    await DisplayAlert("RALMEFEN", "Please fill Username", "OK");
                    return;
                }
                if (string.IsNullOrEmpty(etPassword.Text))
                {
                    await App.ShowLoading(false, false);
                    await DisplayAlert("RALMEFEN", "Please fill Password", "OK");
                    return;
                }
                try
                {
                    // Runs synchronously on the calling thread and returns raw JSON text.
                    result = App.datamanager.AuthenticateUserData(etUsername.Text, etPassword.Text, true);

                    // An empty Table array means no matching user, so this is checked before any
                    // parsing.
                    if (result.Contains("{\"Table\":[]"))
                    {
                        flag = 2;
                        result = "Invalid username and password";
                    }
                    else if (!string.IsNullOrEmpty(result) && !result.Equals("{}") && !result.Equals("{\"Table\":[]}"))
                    {
                        // A result of "{}" or an empty string skips this branch, leaving flag at
                        // 0, so no message or navigation follows.
                        virtualGroupModel = JsonConvert.DeserializeObject<List<VirtualGroupModel>>(result);
                        // Any "Error" text anywhere in the JSON, ignoring case, makes the first
                        // record's SL the message; an empty list would throw here and fall into
                        // the catch.
                        if (result.Contains("Error", StringComparison.CurrentCultureIgnoreCase))
                        {
                            flag = 2;
                            result = virtualGroupModel[0].SL;
                        }
                        else
                        {
                            // Credentials stay on App for later calls; the username goes to
                            // Preferences and the password to SecureStorage.
                            App.Username = etUsername.Text;
                            App.Password = etPassword.Text;
                            Preferences.Set("Username", etUsername.Text);
                            await SecureStorage.SetAsync("Password", etPassword.Text);
                            flag = 1;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure, including malformed JSON, is reported as a lost server
                    // connection.
                    flag = 4;
                }
            }
            else
            {
                flag = 3;
            }
            // Hidden once here so the alert or the next page is not covered by the indicator.
            await App.ShowLoading(false, false);
            switch (flag)
            {
                case 1:
                    await Navigation.PushAsync(new Dashboard(virtualGroupModel));
                    break;
                case 2:
                    await DisplayAlert("RALMEFEN", result, "OK");
                    break;
                case 3:
                    await DisplayAlert("RALMEFEN", "Internet connection lost please try again", "OK");
                    break;
                case 4:
                    await DisplayAlert("RALMEFEN", "Server connection lost", "OK");
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// It is clickable method it will clicked when user clicked on show password
        /// </summary>
        /// <param name="sender">sender is where click event is fired</param>
        /// <param name="e">e is about event args which is contain click event information</param>
        private void OnTapped(object sender, EventArgs e)
        {
            // Toggles the box and the masking together, so the password is shown exactly when the
            // box is checked.
            if (check.IsChecked)
            {
                check.IsChecked = false;
                etPassword.IsPassword = true;
            }
            else
            {
                check.IsChecked = true;
                etPassword.IsPassword = false;
            }
        }
        /// <summary>
        /// This method it will fire when user changed check box to show password.
        /// </summary>
        /// <param name="sender">sender is where click event is fired</param>
        /// <param name="e">e is about event args which is contain click event information</param>
        private void CheckedChanged(object sender, EventArgs e)
        {
            // Masking is kept as the inverse of the checkbox state.
            if (check.IsChecked)
            {
                check.IsChecked = true;
                etPassword.IsPassword = false;
            }
            else
            {
                check.IsChecked = false;
                etPassword.IsPassword = true;
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Pops to the root page without animation and without awaiting, then lets the default
            // back handling run.
            Navigation.PopToRootAsync(false);
            return base.OnBackButtonPressed();
        }
    }
}
