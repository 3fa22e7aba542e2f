/*
 * Checks the dashboard reached by logging in: tiles filled from the server's groups, the saved
 * login and its reuse on a new screen, pull to refresh, logout, tiles that open the chart page,
 * and the alerts each of these raises. Each test starts through StartLoggedIn against the data
 * file AppTest copies fresh, and EditData rewrites that file between steps so the server answers
 * differently.
 */
using System.Linq;
using CommandControl.Control;
using CommandControl.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace CommandControl.Tests
{
    public class DashboardTests : AppTest
    {
        void StartLoggedIn(string user = "alice", string password = "alice123")
        {
            Start();
            LogIn(user, password);
        }

        [Fact]
        public void LoginShowsSixGroupsSortedAndSavesIt()
        {
            StartLoggedIn();

            Assert.IsType<Dashboard>(Screen.Page);
            // Tiles are filled in alphabetical order of the groups, not in the server's order.
            Assert.Equal(new[] { "Billing", "Claims", "Onboarding", "Retention", "Sales", "Support" },
                new[] { "one", "two", "three", "four", "five", "six" }.Select(tile => Get<Label>(tile + "text").Text));
            // A tile's progress is its SL percentage over 100: "100 %" gives 1 and "72 %" gives
            // 0.72.
            Assert.Equal("100 %", Get<Label>("oneper").Text);
            Assert.Equal(1, Get<AnimatedProgressBar>("onecolor").Progress);
            Assert.Equal("72 %", Get<Label>("twoper").Text);
            Assert.Equal(0.72, Get<AnimatedProgressBar>("twocolor").Progress, 3);
            Assert.StartsWith("Last Updated On : ", Get<Label>("timetext").Text);
            // The username and login flag are kept, while the password is stored empty here.
            Assert.Equal(new[] { "alice", "", "true" }, new[] { "Username", "Password", "IsLogin" }.Select(key => Preferences.Get(key, "")));
            // The password goes in the request's body, not in its address.
            Assert.Contains("/api/AuthenticateUserData", RequestUrls);
        }

        [Fact]
        public void ThreeGroupsHideTheOtherTiles()
        {
            // Bob has three groups, so only three tiles stay and the fourth to sixth tiles and
            // their separator lines are hidden.
            StartLoggedIn("bob", "bob123");

            Assert.Equal("Support", Get<Label>("threetext").Text);
            Assert.All(new[] { "four", "fourvertical", "five", "fivehorizontalone", "six", "sixvertical" }, name => Assert.False(Get<VisualElement>(name).IsVisible));
        }

        [Fact]
        public void StandingLoginOpensDashboardAndLogoutEndsIt()
        {
            StartLoggedIn();

            // A second screen started over the saved preferences and stored password acts as a
            // restart; the standing login goes straight to the dashboard.
            var restart = new Stubs.Host.Screen();
            restart.Start();
            Assert.IsType<Dashboard>(restart.Page);
            Assert.Equal("Billing", ((Label)restart.Find("onetext")).Text);

            // Changing alice's password on the server makes the stored login fail, so the restart
            // lands on Login and the flag becomes "false".
            EditData("alice123", "changed");
            restart = new Stubs.Host.Screen();
            restart.Start();
            Assert.IsType<Login>(restart.Page);
            Assert.Equal("false", Preferences.Get("IsLogin", ""));
        }

        [Fact]
        public void PullToRefreshReloadsTilesAndAlertsErrors()
        {
            StartLoggedIn();

            EditData("\"SL\": \"100\"", "\"SL\": \"42\"");
            // A fractional SL is kept: 7.5 gives a progress of 0.075.
            EditData("\"SL\": \"72\"", "\"SL\": \"7.5\"");
            Run("refresh");
            Assert.Equal("42 %", Get<Label>("oneper").Text);
            Assert.Equal(0.075, Get<AnimatedProgressBar>("twocolor").Progress, 3);
            Assert.False(Get<RefreshView>("refresh").IsRefreshing);
            // Offline is checked before the server is called; once back online, an unreachable
            // port gives the server alert instead.
            Run("offline", "refresh");
            Assert.Contains("RALMEFEN: Internet connection lost please try again [OK]", Output);
            Run("online");
            StopServer();
            Run("refresh");
            Assert.Contains("RALMEFEN: Server connection lost [OK]", Output);
        }

        [Fact]
        public void LogoutAsksFirst()
        {
            StartLoggedIn();

            // "no" and "yes" answer the logout confirmation; only "yes" clears the login flag.
            Run("tap Logout", "no");
            Assert.IsType<Dashboard>(Screen.Page);
            Assert.Equal("true", Preferences.Get("IsLogin", ""));
            Run("tap Logout", "yes");
            Assert.IsType<Login>(Screen.Page);
            Assert.Equal("false", Preferences.Get("IsLogin", ""));
        }

        [Fact]
        public void TileOpensChartOfThatGroup()
        {
            StartLoggedIn();

            // The chart page shows the same update time as the dashboard's label, without its
            // prefix.
            string time = Get<Label>("timetext").Text.Substring("Last Updated On : ".Length);
            Run("tap two");
            var chart = Assert.IsType<WebviewData>(Screen.Page);
            Assert.Equal("Claims", chart.Title);
            Assert.Equal(time, Get<Label>("lldate").Text);
            Assert.Contains("<marquee>Claims backlog rising</marquee>", ChartHtml());
            Assert.Contains("var data = '" + Row("Claims", 0) + "'", ChartHtml());
        }

        [Fact]
        public void TileErrorsAreAlerted()
        {
            StartLoggedIn();

            Run("offline", "tap one");
            Assert.Contains("RALMEFEN: Internet connection lost please try again [OK]", Output);
            Run("online");
            // Cutting the group list to two and refreshing leaves tile six without a group, so
            // tapping it does not leave the dashboard.
            EditData("\"Technical\", \"Sales\", \"Billing\", \"Retention\", \"Claims\", \"Support\", \"Onboarding\"", "\"Sales\", \"Billing\"");
            Run("refresh", "tap six");
            Assert.IsType<Dashboard>(Screen.Page);
            // Renaming Billing's entry means tile one's chart data is no longer found, which is
            // alerted as a lost server connection.
            EditData("\"Billing\": {", "\"Gone\": {");
            Run("tap one");
            Assert.Contains("RALMEFEN: Server connection lost [OK]", Output);
            Assert.IsType<Dashboard>(Screen.Page);
        }

        [Fact]
        public void BackIsIgnoredOnDashboardAndPopsLoginToRoot()
        {
            StartLoggedIn();

            // Execute returns true for back on the dashboard and false on Login, where the
            // navigation stack is left with only its root.
            Assert.True(Screen.Execute("back"));
            Assert.IsType<Dashboard>(Screen.Page);
            Run("tap Logout", "yes");
            Assert.IsType<Login>(Screen.Page);
            Assert.False(Screen.Execute("back"));
            Assert.Single(Screen.App.MainPage.Navigation.NavigationStack);
        }

        [Fact]
        public void DashboardIsPortraitAndChartAllowsLandscape()
        {
            StartLoggedIn();
            // Each page prints its orientation rule as it appears, so the last printed line shows
            // the current page's rule.
            Assert.EndsWith("[orientation] portrait only\n", Output);

            Run("tap one");
            Assert.EndsWith("[orientation] portrait and landscape\n", Output);
        }
    }
}
