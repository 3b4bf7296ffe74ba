/*
 * Validates the entered mobile number with the server, then moves on to OTP entry when the reply
 * starts with a minus sign, storing the number and OTP in Constants, or to login otherwise.
 */
using Acr.UserDialogs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Activation2Page : ContentPage
    {
        public Activation2Page()
        {
            InitializeComponent();
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            // Swaps the app's whole main page rather than using navigation, so there is no back
            // stack.
            App.CurrentApp.MainPage = new ActivationPage();
        }

        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            if (MobileEntry.Text == string.Empty)
            {
                await DisplayAlert("", "Mobile Number not entered", "OK");
                return;
            }

            if (MobileEntry.Text == "")
            {
                await DisplayAlert("", "Mobile Number not entered", "OK");
                return;
            }


            UserDialogs.Instance.ShowLoading("Loading", MaskType.Black);

            // The service takes the forgot-password state as the text Y or N.
            string IsForgot = "N";

            if (Constants.IsForgot == true)
            {
                IsForgot = "Y";
            }

            // Country and mobile text are joined with no separator, so 91 and 98765 are sent as
            // 9198765.
            var result = await App.TodoManager.ValidateMobileAsync(CountryEntry.Text + MobileEntry.Text, IsForgot);

            UserDialogs.Instance.HideLoading();

            // A quoted reply such as "-1234" reduces to -1234.
            result = result.Replace('"', ' ');

            result = result.Trim();

            if (result.StartsWith("-"))
            {
                Constants.Mobile = CountryEntry.Text + MobileEntry.Text;
                // The OTP is the text after the leading minus, so -1234 stores 1234.
                Constants.OTP = result.Substring(1);

                await DisplayAlert("", "One Time Password(OTP) text message received shortly to your mobile.", "OK");

                App.CurrentApp.MainPage = new Activation3Page();
            }
            else
            {
                // Any reply without a leading minus, empty included, is treated as an already
                // activated number.
                await DisplayAlert("", "belvoMex activated for this mobile number. Enter login credentials.", "OK");

                App.CurrentApp.MainPage = new LoginPage();
            }
        }
    }
}
