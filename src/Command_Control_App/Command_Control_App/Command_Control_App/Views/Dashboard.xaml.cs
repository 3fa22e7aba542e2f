/*
 * Shows up to six virtual groups as tiles, each with a name, an SL percentage and a progress bar;
 * tapping a tile downloads graph data for that group and opens a WebviewData page. When the
 * IsLogin preference is already "true", the constructor ignores the list it is given and refetches
 * the groups with the stored credentials in usercheck; otherwise it lays out the list it received.
 * Both paths end in init, which sorts and trims the shared virtualGroupModel list and fills the
 * tiles in that order. The tap handlers then pass a tile index into downloaddata, which reads the
 * same list by that index. The time field records the last successful load and is passed to the
 * next page.
 */
using CommandControl.Control;
using CommandControl.Models;
using CommandControl.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommandControl.Views
{

    public partial class Dashboard : ContentPage
    {
        /// <summary>
        /// Groups behind the tiles; after init it is sorted by VirtualGroup and holds at most six
        /// entries, with entry i shown on tile i.
        /// </summary>
        List<VirtualGroupModel> virtualGroupModel = new List<VirtualGroupModel>();
        /// <summary>
        /// Timestamp of the last successful load in "dd MMMM yyyy hh:mm:ss tt" form, passed to
        /// WebviewData; stays empty until init has run on one of the two paths.
        /// </summary>
        string time = "";

        #region Constructor method
        /// <summary>
        /// Initializes a new instance of the <see cref="Dashboard"/> class.
        /// </summary>
        /// <param name="virtualGroupModel">Virtual group model.</param>
        public Dashboard(List<VirtualGroupModel> virtualGroupModel)
        {
            InitializeComponent();
            // The preference is stored as the string "true" or "false", not as a bool, so the
            // comparison is by text.
            if (Preferences.ContainsKey("IsLogin") && Preferences.Get("IsLogin", "") == "true")
            {
                // Not awaited, so the constructor returns and BindingContext is set before the
                // credential check and the tile layout finish.
                usercheck();
            }
            else
            {
                // Marks the session as logged in, so the next Dashboard built with this flag still
                // set takes the usercheck path.
                Preferences.Set("IsLogin", "true");
                this.virtualGroupModel = virtualGroupModel;
                init();
                // The label and the time field use the same format, so the text shown here matches
                // what the next page receives.
                timetext.Text = string.Format("Last Updated On : {0:dd MMMM yyyy hh:mm:ss tt}", DateTime.Now);
                time = DateTime.Now.ToString("dd MMMM yyyy hh:mm:ss tt");
            }
            BindingContext = new TestViewModel(this);
        }
        #endregion

        #region other methods 
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Broadcasts a message named PreventLandscape with this page as sender each time the
            // page appears; any subscriber decides what to do with it.
            MessagingCenter.Send<Dashboard>(this, "PreventLandscape");
        }

        /// <summary>
        /// Lays out the tiles from virtualGroupModel. Only counts of 3 to 6 match a case; with 0, 1
        /// or 2 groups no switch case runs and the tiles keep their XAML defaults.
        /// </summary>
        void init()
        {
            // Sorting reassigns the field, so the index each tap handler passes to downloaddata
            // refers to this sorted order.
            virtualGroupModel = virtualGroupModel.OrderBy(x => x.VirtualGroup).ToList();
            int count = virtualGroupModel.Count;
            if (count > 6)
            {
                // Keeps only the first six groups after sorting; for example, 8 groups gives
                // RemoveRange(6, 2), which leaves indexes 0 to 5.
                virtualGroupModel.RemoveRange(6, count - 6);
                count = 6;
            }
            
            switch (count)
            {
                // Three groups: hides the fourth to sixth tiles and the separator views next to
                // them, then fills tiles one to three.
                case 3:
                    four.IsVisible = false;
                    fourvertical.IsVisible = false;
                    five.IsVisible = false;
                    fivehorizontalone.IsVisible = false;
                    fivehorizontaltwo.IsVisible = false;
                    six.IsVisible = false;
                    sixvertical.IsVisible = false;

                    onetext.Text = virtualGroupModel[0].VirtualGroup;
                    twotext.Text = virtualGroupModel[1].VirtualGroup;
                    threetext.Text = virtualGroupModel[2].VirtualGroup;

                    // SL is shown as received followed by " %", so "75.5" appears as "75.5 %".
                    oneper.Text = virtualGroupModel[0].SL + " %";
                    twoper.Text = virtualGroupModel[1].SL + " %";
                    threeper.Text = virtualGroupModel[2].SL + " %";
                    try
                    {
                        // An exact "100" maps straight to a full bar; any other value is parsed
                        // with the invariant culture, so a dot is the decimal separator whatever
                        // the device locale, and then divided by 100, so "75.5" gives 0.755.
                        if (virtualGroupModel[0].SL == "100")
                        {
                            onecolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            onecolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[0].SL, CultureInfo.InvariantCulture) / 100;
                        }

                        if (virtualGroupModel[1].SL == "100")
                        {
                            twocolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            twocolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[1].SL, CultureInfo.InvariantCulture) / 100;
                        }

                        if (virtualGroupModel[2].SL == "100")
                        {
                            threecolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            threecolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[2].SL, CultureInfo.InvariantCulture) / 100;
                        }
                    }
                    catch
                    {
                    }
                    break;
                
                // Four groups: hides only the fifth and sixth tiles and their separators.
                case 4:
                    five.IsVisible = false;
                    fivehorizontalone.IsVisible = false;
                    fivehorizontaltwo.IsVisible = false;
                    six.IsVisible = false;
                    sixvertical.IsVisible = false;

                    onetext.Text = virtualGroupModel[0].VirtualGroup;
                    twotext.Text = virtualGroupModel[1].VirtualGroup;
                    threetext.Text = virtualGroupModel[2].VirtualGroup;
                    fourtext.Text = virtualGroupModel[3].VirtualGroup;

                    oneper.Text = virtualGroupModel[0].SL + " %";
                    twoper.Text = virtualGroupModel[1].SL + " %";
                    threeper.Text = virtualGroupModel[2].SL + " %";
                    fourper.Text = virtualGroupModel[3].SL + " %";
                    try
                    {
                        if (virtualGroupModel[0].SL == "100")
                        {
                            onecolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            onecolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[0].SL, CultureInfo.InvariantCulture) / 100;
                        }

                        if (virtualGroupModel[1].SL == "100")
                        {
                            twocolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            twocolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[1].SL, CultureInfo.InvariantCulture) / 100;
                        }

                        if (virtualGroupModel[2].SL == "100")
                        {
                            threecolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            threecolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[2].SL, CultureInfo.InvariantCulture) / 100;
                        }
                        if (virtualGroupModel[3].SL == "100")
                        {
                            fourcolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            fourcolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[3].SL, CultureInfo.InvariantCulture) / 100;
                        }
                    }
                    catch
                    {
                    }
                    break;
                //FIVE

                case 5:
                    six.IsVisible = false;
                    sixvertical.IsVisible = false;

                    onetext.Text = virtualGroupModel[0].VirtualGroup;
                    twotext.Text = virtualGroupModel[1].VirtualGroup;
                    threetext.Text = virtualGroupModel[2].VirtualGroup;
                    fourtext.Text = virtualGroupModel[3].VirtualGroup;
                    fivetext.Text = virtualGroupModel[4].VirtualGroup;

                    oneper.Text = virtualGroupModel[0].SL + " %";
                    twoper.Text = virtualGroupModel[1].SL + " %";
                    threeper.Text = virtualGroupModel[2].SL + " %";
                    fourper.Text = virtualGroupModel[3].SL + " %";
                    fiveper.Text = virtualGroupModel[4].SL + " %";
                    try
                    {

                        if (virtualGroupModel[0].SL == "100")
                        {
                            onecolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            onecolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[0].SL, CultureInfo.InvariantCulture) / 100;
                        }

                        if (virtualGroupModel[1].SL == "100")
                        {
                            twocolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            twocolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[1].SL, CultureInfo.InvariantCulture) / 100;
                        }

                        if (virtualGroupModel[2].SL == "100")
                        {
                            threecolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            threecolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[2].SL, CultureInfo.InvariantCulture) / 100;
                        }
                        if (virtualGroupModel[3].SL == "100")
                        {
                            fourcolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            fourcolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[3].SL, CultureInfo.InvariantCulture) / 100;
                        }
                        if (virtualGroupModel[4].SL == "100")
                        {
                            fivecolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            fivecolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[4].SL, CultureInfo.InvariantCulture) / 100;
                        }
                    }
                    catch
                    {
                    }
                    break;

                //SIX
                case 6:
                    onetext.Text = virtualGroupModel[0].VirtualGroup;
                    twotext.Text = virtualGroupModel[1].VirtualGroup;
                    threetext.Text = virtualGroupModel[2].VirtualGroup;
                    fourtext.Text = virtualGroupModel[3].VirtualGroup;
                    fivetext.Text = virtualGroupModel[4].VirtualGroup;
                    sixtext.Text = virtualGroupModel[5].VirtualGroup;

                    oneper.Text = virtualGroupModel[0].SL + " %";
                    twoper.Text = virtualGroupModel[1].SL + " %";
                    threeper.Text = virtualGroupModel[2].SL + " %";
                    fourper.Text = virtualGroupModel[3].SL + " %";
                    fiveper.Text = virtualGroupModel[4].SL + " %";
                    sixper.Text = virtualGroupModel[5].SL + " %";
                    try
                    {

                        if (virtualGroupModel[0].SL == "100")
                        {
                            onecolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            onecolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[0].SL, CultureInfo.InvariantCulture) / 100;
                        }

                        if (virtualGroupModel[1].SL == "100")
                        {
                            twocolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            twocolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[1].SL, CultureInfo.InvariantCulture) / 100;
                        }

                        if (virtualGroupModel[2].SL == "100")
                        {
                            threecolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            threecolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[2].SL, CultureInfo.InvariantCulture) / 100;
                        }
                        if (virtualGroupModel[3].SL == "100")
                        {
                            fourcolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            fourcolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[3].SL, CultureInfo.InvariantCulture) / 100;
                        }
                        if (virtualGroupModel[4].SL == "100")
                        {
                            fivecolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            fivecolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[4].SL, CultureInfo.InvariantCulture) / 100;
                        }
                        if (virtualGroupModel[5].SL == "100")
                        {
                            sixcolor.AnimatedProgress = 1;
                        }
                        else
                        {
                            sixcolor.AnimatedProgress = Convert.ToDouble(virtualGroupModel[5].SL, CultureInfo.InvariantCulture) / 100;
                        }

                    }
                    catch
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Asks for confirmation and, on Yes, clears the IsLogin flag and pushes the Login page; on
        /// No the page is left as it is.
        /// </summary>
        async void Handle_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("RALMEFEN", "Are you sure you want to Logout ?", "Yes", "No"))
            {
                Preferences.Set("IsLogin", "false");
                await Navigation.PushAsync(new Login());
            }
        }


        /// <summary>
        /// Each tap handler passes its tile's label text and the tile's index in virtualGroupModel;
        /// the index matches because init filled label i from entry i.
        /// </summary>
        void OnTappedone(object sender, EventArgs e)
        {
            downloaddata(onetext.Text, 0);

        }

        void OnTappedtwo(object sender, EventArgs e)
        {
            downloaddata(twotext.Text, 1);
        }

        void OnTappedthree(object sender, EventArgs e)
        {
            downloaddata(threetext.Text, 2);
        }

        void OnTappedfour(object sender, EventArgs e)
        {
            downloaddata(fourtext.Text, 3);
        }

        void OnTappedfive(object sender, EventArgs e)
        {
            downloaddata(fivetext.Text, 4);
        }

        void OnTappedsix(object sender, EventArgs e)
        {
            downloaddata(sixtext.Text, 5);
        }

        /// <summary>
        /// Method to download data.
        /// </summary>
        /// <param name="virtualdata">Virtualdata.</param>
        /// <param name="position">Position.</param>
        public async void downloaddata(string virtualdata, int position)
        {
            // A hidden tile, or a tile tapped before the list is filled, has an index past the end
            // of the list, so the call stops here before showing the loading indicator.
            if (position >= virtualGroupModel.Count)
            {
                return;
            }
            await App.ShowLoading(true, false);
            List<WebviewModel> webviewModel = new List<WebviewModel>();
            int condition = 0;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // Called without await, so this line must finish before the loading indicator
                    // is hidden below; any exception it raises becomes condition 2.
                    webviewModel = App.datamanager.DownloadGraph(virtualdata);
                    condition = 1;
                }
                catch (Exception)
                {
                    condition = 2;
                }
            }
            else
            {
                condition = 3;
            }
            await App.ShowLoading(false, false);
            switch (condition)
            {
                case 1:
                    // Passes the group's Message, its name and the time of the last load along
                    // with the downloaded data.
                    await Navigation.PushAsync(new WebviewData(webviewModel, virtualGroupModel[position].Message, virtualdata, time));
                    break;

                case 2:
                    await DisplayAlert("RALMEFEN", "Server connection lost", "OK");
                    break;

                case 3:

                    await DisplayAlert("RALMEFEN", "Internet connection lost please try again", "OK");
                    break;
            }
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so the page stays open and Logout is
        /// the way to leave it.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Check Error 
        /// </summary>
        /// <returns></returns>
        public async Task usercheck()
        {
            int condition = 0;
            string message = string.Empty;

            // The refresh spinner stands in for a loading overlay while the check runs and is
            // cleared before any alert or navigation.
            refresh.IsRefreshing = true;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    message = App.datamanager.AuthenticateUserData(Preferences.Get("Username", ""), await SecureStorage.GetAsync("Password"), false);
                    // A response holding an empty Table array is treated as bad credentials; this
                    // check runs first, so such a response never reaches deserialization.
                    if (message.Contains("{\"Table\":[]"))
                    {
                        condition = 1;
                        message = "Invalid username and password";
                    }
                    else if (!string.IsNullOrEmpty(message) && !message.Equals("{}") && !message.Equals("{\"Table\":[]}"))
                    {
                        // The response must be a JSON array of groups; any other shape throws and
                        // ends as condition 4, as does a null response failing on Contains.
                        virtualGroupModel = JsonConvert.DeserializeObject<List<VirtualGroupModel>>(message);
                        // A case-insensitive "Error" anywhere in the response text turns the
                        // result into a message, and the first entry's SL field carries that
                        // message.
                        if (message.Contains("Error", StringComparison.CurrentCultureIgnoreCase))
                        {
                            condition = 1;
                            message = virtualGroupModel[0].SL;
                        }
                        else
                        {
                            condition = 2;
                        }
                    }
                }
                catch (Exception)
                {
                    condition = 4;
                }
            }
            else
            {
                condition = 3;
            }
            refresh.IsRefreshing = false;
            switch (condition)
            {
                case 1:
                    // The exact text "LOGOUT" in the message field ends the session the same way
                    // the Logout button does, without asking first.
                    if (message.Equals("LOGOUT"))
                    {
                        Preferences.Set("IsLogin", "false");
                        await Navigation.PushAsync(new Login());
                    }
                    else
                    {
                        await DisplayAlert("RALMEFEN", message, "OK");
                    }
                    break;

                case 2:
                    // Rebuilds the tiles from the list just deserialized, then stamps the time, so
                    // time changes only when the groups were reloaded.
                    init();
                    timetext.Text = string.Format("Last Updated On : {0:dd MMMM yyyy hh:mm:ss tt}", DateTime.Now);
                    time = DateTime.Now.ToString("dd MMMM yyyy hh:mm:ss tt");
                    break;

                case 3:

                    // Condition 3 and condition 4 show the same alerts that downloaddata uses for
                    // the same outcomes.
                    await DisplayAlert("RALMEFEN", "Internet connection lost please try again", "OK");
                    break;

                case 4:

                    await DisplayAlert("RALMEFEN", "Server connection lost", "OK");
                    break;
            }
        }
        #endregion
    }
}
