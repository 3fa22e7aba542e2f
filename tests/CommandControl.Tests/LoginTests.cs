/*
 * Checks the login page alone: its version label, the alerts for empty fields, no network, refused
 * or inactive accounts and an unreachable server, the password reveal through check box and label,
 * and the return key moving focus. With no standing login, each Start opens Login first.
 */
using CommandControl.Views;
using Xamarin.Forms;
using Xunit;

namespace CommandControl.Tests
{
    public class LoginTests : AppTest
    {
        [Fact]
        public void StartOpensLoginWithVersion()
        {
            Start();

            Assert.IsType<Login>(Screen.Page);
            Assert.Equal("Version : " + App.Version, Get<Label>("lblVersion").Text);
        }

        [Fact]
        public void EmptyFieldsAndNoNetworkAreAlerted()
        {
            Start();

            // The checks run in order: username, then password, then network, so each alert
            // appears only once the earlier field is filled.
            Run("tap btnlogin");
            Assert.Contains("RALMEFEN: Please fill Username [OK]", Output);
            Run("type etUsername alice", "tap btnlogin");
            Assert.Contains("RALMEFEN: Please fill Password [OK]", Output);
            Run("type etPassword alice123", "offline", "tap btnlogin");
            Assert.Contains("RALMEFEN: Internet connection lost please try again [OK]", Output);
            Assert.IsType<Login>(Screen.Page);
        }

        [Fact]
        public void RefusedLoginsAreAlerted()
        {
            Start();

            LogIn("alice", "wrong");
            Assert.Contains("RALMEFEN: Invalid username and password [OK]", Output);
            // Carol's credentials are accepted but her account is inactive, which gets its own
            // alert.
            LogIn("carol", "carol123");
            Assert.Contains("RALMEFEN: Your account is inactive, please contact your administrator [OK]", Output);
            // With the server gone, even correct credentials give the server alert and the page
            // stays on Login.
            StopServer();
            LogIn("alice", "alice123");
            Assert.Contains("RALMEFEN: Server connection lost [OK]", Output);
            Assert.IsType<Login>(Screen.Page);
        }

        [Fact]
        public void CheckBoxAndLabelShowThePassword()
        {
            Start();
            var password = Get<Entry>("etPassword");

            Run("tap check");
            Assert.False(password.IsPassword);
            Run("tap check");
            Assert.True(password.IsPassword);
            // Tapping the label toggles the check box too, so both stay in step with the password
            // field.
            Run("tap Show Password");
            Assert.False(password.IsPassword);
            Assert.True(Get<CheckBox>("check").IsChecked);
            Run("tap Show Password");
            Assert.True(password.IsPassword);
        }

        [Fact]
        public void ReturnKeyMovesToPasswordThenLogin()
        {
            Start();

            // Return on the username moves focus to the password field, and return there moves it
            // to the login button.
            Run("return etUsername");
            Assert.Same(Screen.Find("etPassword"), Screen.Focused);
            Run("return etPassword");
            Assert.Same(Screen.Find("btnlogin"), Screen.Focused);
        }
    }
}
