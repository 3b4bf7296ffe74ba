/*
 * Drives the app page by page through Harness, covering account activation, forgotten login,
 * login, the menu and home buttons, and settings. Each test builds a fresh Harness in a using
 * block and starts the App. Helpers then wait for a page type, set controls found by name and tap
 * buttons, and the phone's loop is pumped until an expected page, alert or label text appears.
 * Results are checked on Constants, on App and on the user saved in App.Database.
 */
using System.Linq;
using dorlaLio.Models;
using PhoneHost;
using Xamarin.Forms;
using Xunit;

namespace dorlaLio.Tests
{
    /// <summary>Activation, forgotten login, login, menu and home, settings.</summary>
    public class AccountTests
    {
        /// <summary>
        /// The alert is awaited first, so Constants.OTP is read only after the OTP request has been
        /// answered.
        /// </summary>
        static string Otp()
        {
            Harness.WaitAlert("One Time Password(OTP) text message received shortly to your mobile.");
            return Constants.OTP;
        }

        [Fact]
        public void Activation_NewMobile_GetsOtpCredentialsAndLogsIn()
        {
            using (var phone = new Harness())
            {
                phone.Start();
                var first = Harness.WaitFor<ActivationPage>();
                // Turning the switch on and then off leaves no option chosen, which must raise
                // "Option not selected".
                Harness.Named<Switch>(first, "IDoNotSwitch").IsToggled = true;
                Harness.Named<Switch>(first, "IDoNotSwitch").IsToggled = false;
                Harness.Tap(first, "LoginButton");
                Harness.WaitAlert("Option not selected");
                Harness.Activation("IDoNotSwitch");

                Harness.EnterMobile("");
                Harness.WaitAlert("Mobile Number not entered");
                Harness.EnterMobile("9000000001");
                string otp = Otp();
                Assert.Matches("^[0-9]{6}$", otp);

                // This picks an OTP that always differs from the real one, so it must be rejected.
                Harness.EnterOtp("000000" == otp ? "111111" : "000000");
                Harness.WaitAlert("Enter valid OTP.");
                Harness.EnterOtp(otp);

                Harness.WaitFor<HomePage>();
                // The number is stored with 91 in front: 9000000001 becomes 919000000001.
                Assert.Equal("919000000001", Constants.UserInfo.MobileNumber);
                // The agency in memory must match the user saved to the local database.
                Assert.Equal(Constants.UserInfo.Agency_ID, App.Database.Get_User().Agency_ID);
            }
        }

        [Fact]
        public void Activation_ActivatedMobile_GoesToLogin()
        {
            using (var phone = new Harness())
            {
                phone.Start();
                Harness.Activation("IDoNotSwitch");
                Harness.EnterMobile("9876543210");
                // A mobile that is already activated skips the OTP and goes straight to login.
                Harness.WaitAlert("belvoMex activated for this mobile number. Enter login credentials.");
                Harness.WaitFor<LoginPage>();
            }
        }

        [Fact]
        public void ForgottenLogin_OtpForRegisteredMobile_LogsInToTheExistingAccount()
        {
            using (var phone = new Harness())
            {
                phone.Start();
                Harness.Activation("IDoSwitch");
                var login = Harness.WaitFor<LoginPage>();
                var forgot = Harness.Named<StackLayout>(login, "ForgotLayout");
                ((TapGestureRecognizer)forgot.GestureRecognizers[0]).SendTapped(forgot);
                Assert.True(Constants.IsForgot);

                Harness.EnterMobile("9876543210");
                Harness.EnterOtp(Otp());

                Harness.WaitFor<HomePage>();
                // The OTP route must restore the existing account, AG001, rather than create a new
                // one.
                Assert.Equal("AG001", Constants.AgentCode);
                Assert.Equal("Sunrise Events", Constants.UserInfo.Agency_Name);
            }
        }

        [Fact]
        public void Login_SavesUser_FailsOnBadPassword_AndLogsInAtStartWhenLoginScreenIsOff()
        {
            using (var phone = new Harness())
            {
                phone.Start();
                Harness.Activation("IDoSwitch");
                var login = Harness.WaitFor<LoginPage>();
                Harness.Named<Entry>(login, "agentcodeEntry").Text = "AG001";
                Harness.Named<Entry>(login, "usernameEntry").Text = "admin";
                Harness.Named<Entry>(login, "passwordEntry").Text = "wrong";
                Harness.Tap(login, "LoginButton");
                // A failed login shows in messageLabel rather than an alert, clears the password
                // and saves no user.
                Assert.True(Phone.RunUntil(() => Harness.Named<Label>(login, "messageLabel").Text == "Login failed"));
                Assert.Equal("", Harness.Named<Entry>(login, "passwordEntry").Text);
                Assert.Null(App.Database.Get_User());

                Harness.Named<Entry>(login, "passwordEntry").Text = "secret";
                Harness.Named<Switch>(login, "RememberSwitch").IsToggled = false;
                Harness.Tap(login, "LoginButton");
                Harness.WaitFor<HomePage>();
                Assert.IsType<MasterPage>(Harness.Main.Master);
                // With Remember off, the user is saved with an empty password.
                Assert.Equal("", App.Database.Get_User().Password);

                // Logging in again with Remember on restarts the App and stores the password.
                phone.LogIn(remember: true);
                User stored = App.Database.Get_User();
                Assert.Equal("secret", stored.Password);
                Assert.Equal("AG001", stored.ACode);
                Assert.Equal("AG001", stored.Agency_Code);
                // IsLogin false turns the login screen off, so the next start logs in from the
                // stored credentials and goes straight to HomePage.
                stored.IsLogin = false;
                App.Database.Save_User(stored);
                phone.Start();
                Harness.WaitFor<HomePage>();

                // With a wrong stored password, automatic login fails and LoginPage must show
                // every login control.
                stored.Password = "wrong";
                App.Database.Save_User(stored);
                phone.Start();
                var retry = Harness.WaitFor<LoginPage>();
                Harness.Until(() => Harness.Named<Label>(retry, "messageLabel").Text == "Login failed", "automatic login failed");
                foreach (string name in new[] { "rememberGrid", "agentcodeLabel", "usernameLabel", "passwordLabel", "agentcodeEntry", "usernameEntry", "passwordEntry", "LoginButton", "ForgotLayout" })
                    Assert.True(Harness.Named<VisualElement>(retry, name).IsVisible, name);
                Harness.Named<Entry>(retry, "passwordEntry").Text = "secret";
                Harness.Tap(retry, "LoginButton");
                Harness.WaitFor<HomePage>();
            }
        }

        [Fact]
        public void MenuAndHome_OpenEachPage_SignOutAndExit()
        {
            using (var phone = new Harness())
            {
                phone.LogIn();
                var menu = (MasterPage)Harness.Main.Master;
                var items = ((System.Collections.Generic.List<MasterPageItem>)menu.ListView.ItemsSource);
                // The menu titles must appear in exactly this order.
                Assert.Equal(new[] { "Home", "Send Invitations", "Outbox", "Sent List", "Recharge", "SMS Templates", "Settings", "Sign Out", "Exit" }, items.Select(i => i.Title));
                foreach (var item in items.Where(i => i.Title != "Sign Out" && i.Title != "Exit"))
                {
                    // Each selection must show the item's TargetType and then clear the selection.
                    menu.ListView.SelectedItem = item;
                    Assert.IsType(item.TargetType, Harness.Shown);
                    Assert.Null(menu.ListView.SelectedItem);
                }

                // The home buttons are tested on a HomePage navigated to directly.
                var home = new HomePage();
                Harness.Main.NavigateTo(home);
                var pages = new[] { ("MobileContactsButton", typeof(belvoMextionFirstPage)), ("OutboxButton", typeof(belvoMextionOutboxPage)),
                    ("SentListButton", typeof(belvoMextionSentPage)), ("RechargeButton", typeof(PaymentOrderPage)), ("SettingsButton", typeof(eSettingsPage)) };
                foreach (var (button, page) in pages)
                {
                    Harness.Tap(home, button);
                    Assert.IsType(page, Harness.Shown);
                }
                // Settle lets pending work on the last page finish before the menu is used again.
                Harness.Settle();

                menu.ListView.SelectedItem = items.First(i => i.Title == "Exit");
                // Exit sets Phone.Closed, and the menu still answers afterwards, so Sign Out can
                // be checked next.
                Assert.True(Phone.Closed);
                menu.ListView.SelectedItem = items.First(i => i.Title == "Sign Out");
                // Sign Out replaces MainPage with LoginPage and clears App.IsUserLoggedIn.
                Assert.IsType<LoginPage>(Application.Current.MainPage);
                Assert.False(App.IsUserLoggedIn);
            }
        }

        [Fact]
        public void Settings_ListsCountries_SavesShowLoginScreen_AndPairsBusinessTypes()
        {
            using (var phone = new Harness())
            {
                phone.LogIn();
                Harness.Main.NavigateTo(new eSettingsPage());
                var settings = Harness.WaitFor<eSettingsPage>();
                var countries = Harness.Named<ListView>(settings, "lstView");
                // The countries load asynchronously, so ItemsSource is null until the loop has
                // run.
                Assert.True(Phone.RunUntil(() => countries.ItemsSource != null));
                Assert.All(countries.ItemsSource.Cast<Country>(), c => Assert.True(c.IsChecked));
                Assert.Equal(new[] { "91", "44" }, countries.ItemsSource.Cast<Country>().Select(c => c.country_code));

                Assert.True(Harness.Named<Switch>(settings, "LoginScreenSwitch").IsToggled);
                Harness.Named<Switch>(settings, "LoginScreenSwitch").IsToggled = false;
                // Turning LoginScreenSwitch off writes IsLogin false to the saved user at once.
                Assert.False(App.Database.Get_User().IsLogin);

                var personal = Harness.Named<Switch>(settings, "PersonalSwitch");
                var business = Harness.Named<Switch>(settings, "BusinessSwitch");
                Assert.True(personal.IsToggled);
                // Personal and Business exclude each other: turning one on turns the other off.
                business.IsToggled = true;
                Assert.False(personal.IsToggled);
                // BusinessGrid is visible only while Business is on.
                Assert.True(Harness.Named<Grid>(settings, "BusinessGrid").IsVisible);
                personal.IsToggled = true;
                Assert.False(business.IsToggled);
                Assert.False(Harness.Named<Grid>(settings, "BusinessGrid").IsVisible);
                // Personal is turned off first, so turning Business on shows the grid again.
                personal.IsToggled = false;
                business.IsToggled = true;
                Assert.True(Harness.Named<Grid>(settings, "BusinessGrid").IsVisible);
            }
        }
    }
}
