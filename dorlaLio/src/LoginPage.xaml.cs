using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Plugin.Connectivity;
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.DataGrid.Theme;

using dorlaLio.Models;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        User localuser;

        public LoginPage()
        {
            InitializeComponent();

            // These settings go on the static ThemeManager rather than on a grid of this page, so
            // they are in place before any grid is shown.
            ThemeManager.ThemeName = "Light";

            ThemeManager.Theme.HeaderCustomizer.BackgroundColor = Color.FromHex("2f7d9a");
            ThemeManager.Theme.CellCustomizer.BorderColor = Color.FromHex("2f7d9a");
            ThemeFontAttributes font = ThemeManager.Theme.HeaderCustomizer.Font;
            // Keeps the header font's family and size and changes only its weight and colour.
            ThemeManager.Theme.HeaderCustomizer.Font = new ThemeFontAttributes(font.Family, font.Size, FontAttributes.Bold, Color.White);
            ThemeManager.Theme.GridControlCustomizer.BorderThickness = new Thickness(0, 1, 0, 1);
            ThemeManager.Theme.CellCustomizer = new Models.DevGridCell2();

            RememberSwitch.IsToggled = true;

            if (Device.Idiom == TargetIdiom.Phone)
            {
                logoImage.WidthRequest = 150;
            }

            CrossConnectivity.Current.ConnectivityChanged += (sender, args) =>
            {

            };

            // Get_User gives null when no user has been saved on this device, which selects the
            // else branch below.
            localuser = App.Database.Get_User();

            if (localuser != null)
            {
                agentcodeEntry.Text = localuser.ACode;
                usernameEntry.Text = localuser.ECode;
                passwordEntry.Text = localuser.Password;

                // When IsLogin is false, the form is hidden and the stored credentials are
                // submitted straight away. A failed attempt makes the inputs visible again.
                if (localuser.IsLogin == false)
                {
                    rememberGrid.IsVisible = false;
                    agentcodeLabel.IsVisible = false;
                    usernameLabel.IsVisible = false;
                    passwordLabel.IsVisible = false;
                    agentcodeEntry.IsVisible = false;
                    usernameEntry.IsVisible = false;
                    passwordEntry.IsVisible = false;
                    LoginButton.IsVisible = false;
                    ForgotLayout.IsVisible = false;

                    OnLoginButtonClicked(LoginButton, null);
                }
            }
            else
            {
                // With no stored user, a pending OTP login supplies its credentials through
                // Constants instead.
                if (Constants.IsOTPLogin == true)
                {
                    agentcodeEntry.Text = Constants.AgentCode;
                    usernameEntry.Text = Constants.Username;
                    passwordEntry.Text = Constants.Password;

                    OnLoginButtonClicked(LoginButton, null);
                }
            }

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                Constants.IsForgot = true;

                // Replacing MainPage leaves this page. IsForgot tells the activation page that it
                // was opened for a forgotten password.
                App.CurrentApp.MainPage = new Activation2Page();
            };
            ForgotLayout.GestureRecognizers.Add(tapGestureRecognizer);
        }

        async void OnSignUpButtonClicked(object sender, EventArgs e)
        {

        }

        void OnagentcodeEntry_Completed(object sender, EventArgs e)
        {
            usernameEntry.Focus();
        }

        void OnusernameEntry_Completed(object sender, EventArgs e)
        {
            passwordEntry.Focus();
        }

        void OnpasswordEntry_Completed(object sender, EventArgs e)
        {
            // OnLoginButtonClicked casts its sender to Button, so LoginButton is passed here and
            // not the entry that raised the event.
            OnLoginButtonClicked(LoginButton, e);
        }

        async void OnLoginButtonClicked(object sender, EventArgs e)
        {
            (sender as Button).IsEnabled = false;
            // The overlay stays up until one of the two branches below hides it, and this includes
            // the time the not-connected alert is open.
            UserDialogs.Instance.ShowLoading("Loading", MaskType.Black);

            bool IsLocal = false;
            bool isValid = false;
            User user = null;

            if (CrossConnectivity.Current.IsConnected == false) {
                await DisplayAlert("Not Connected", "Please check internet connection", "OK");
                isValid = false;
            }
            else {
                App.TodoManager = new TodoItemManager(new RestService(usernameEntry.Text, passwordEntry.Text, agentcodeEntry.Text));

                // A null result is treated as a failed login.
                user = await App.TodoManager.IsLoginAsync();
                if (user != null)
                    isValid = true;
            }

            if (isValid == true)
            {
                Constants.Username = user.Agency_Name;
                Constants.Password = passwordEntry.Text;
                user.Agency_Code = agentcodeEntry.Text;

                // With Remember off, the saved copy holds an empty password, so the next start
                // fills the password entry with nothing.
                if (RememberSwitch.IsToggled == true)
                {
                    user.Password = passwordEntry.Text;
                }
                else
                {
                    user.Password = "";
                }

                user.ACode = agentcodeEntry.Text;
                user.ECode = usernameEntry.Text;

                Constants.UserInfo = user;
                if (IsLocal == false)
                {
                    bool local = false;
                    // The user is written only if it is new or differs from the stored copy. For
                    // example, a stored Password "abc" with Remember turned off gives "" != "abc",
                    // so the row is rewritten; equal codes and password skip the write.
                    if (localuser != null)
                    {
                        if (localuser.ACode != user.ACode)
                        {
                            local = true;
                        }
                        else if (localuser.ECode != user.ECode)
                        {
                            local = true;
                        }
                        else if (localuser.Password != user.Password)
                        {
                            local = true;
                        }
                    }
                    else
                    {
                        local = true;
                    }

                    if (local == true)
                    {
                        App.Database.Save_User(user);
                    }
                }


                UserDialogs.Instance.HideLoading();
                Application.Current.Properties["IsLoggedIn"] = true;
                App.IsUserLoggedIn = true;
                App.GoToRoot();
            }
            else
            {
                messageLabel.Text = "Login failed";
                // The password is cleared, so a manual retry needs it typed again.
                passwordEntry.Text = string.Empty;
                // A failed automatic login shows the inputs that the constructor hid, for a retry.
                foreach (View view in new View[] { rememberGrid, agentcodeLabel, usernameLabel, passwordLabel, agentcodeEntry, usernameEntry, passwordEntry, LoginButton, ForgotLayout })
                    view.IsVisible = true;
                (sender as Button).IsEnabled = true;
                UserDialogs.Instance.HideLoading();
            }
        }
    }
}
