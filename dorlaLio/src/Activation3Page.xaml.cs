/*
 * Checks the typed one-time code against Constants.OTP, then requests agency credentials for
 * Constants.Mobile, using the forgot request when Constants.IsForgot is set. A reply holding "!"
 * is split into credentials that are stored in Constants before LoginPage replaces the main page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;

namespace dorlaLio {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Activation3Page : ContentPage {
        public Activation3Page() {
            InitializeComponent();
        }

        void BackButton_Clicked(Object sender, EventArgs e) {
            App.CurrentApp.MainPage = new Activation2Page();
        }
        async void NextButton_Clicked(Object sender, EventArgs e) {    
            // Constants.OTP must already be set by an earlier page, and a mismatch stops here
            // before any server call.
            if (Constants.OTP != MobileEntry.Text) {
                await DisplayAlert("", "Enter valid OTP.", "OK");
                return;
            }

            var response = "";
            if (!Constants.IsForgot) {
                response = await App.TodoManager.GetOTPAgencyAsync(Constants.Mobile);
            }
            else {
                response = await App.TodoManager.GetOTPForgotAgencyAsync(Constants.Mobile);
            }
            // An empty reply leaves the page unchanged and shows no message.
            if (response != "") {
                // Quote characters become spaces and Trim strips those at the ends, so
                // "A1!user!pw" becomes A1!user!pw.
                response = response.Replace('"', ' ');
                response = response.Trim();
                if (response.Contains("!")) {
                    // The parts are read in the order agent code, username, password.
                    string[] splitValues = response.Split('!');
                    string AgentCode = splitValues[0];
                    string Username = splitValues[1];
                    string Password = splitValues[2];

                    Constants.IsOTPLogin = true;
                    Constants.Username = Username;
                    Constants.Password = Password;
                    Constants.AgentCode = AgentCode;
                    App.CurrentApp.MainPage = new LoginPage();
                }
            }
        }
    }
}
