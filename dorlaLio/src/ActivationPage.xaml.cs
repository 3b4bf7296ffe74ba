using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace dorlaLio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ActivationPage : ContentPage
	{
        /// <summary>
        /// Names the handler that is switching the other switch off; it is empty when no such
        /// change is pending.
        /// </summary>
        string IsRadio = "";
        public ActivationPage()
        {
            InitializeComponent();
        }

        async void OnLoginButtonClicked(object sender, EventArgs e)
        {
            // Neither switch is on, so no choice was made, and the button stays enabled for
            // another try.
            if (!IDoNotSwitch.IsToggled & !IDoSwitch.IsToggled)
            {
                await DisplayAlert("", "Option not selected", "OK");
                return;
            }
            (sender as Button).IsEnabled = false;
            if (IDoNotSwitch.IsToggled)
            {
                App.CurrentApp.MainPage = new Activation2Page();
            }
            else
            {
                App.GoToLogin();
            }
        }

        private void IDoNotSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // The marker was set by the other handler, so this event came from code, not the user;
            // it is cleared and the handler ends.
            if (IsRadio != "IDoNot" & IsRadio != "")
            {
                IsRadio = "";
                return;
            }
            LoginButton.IsEnabled = true;
            if (IDoSwitch.IsToggled == true)
            {
                IsRadio = "IDoNot";
                IDoSwitch.IsToggled = false;
            }
        }

        private void IDoSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            if (IsRadio != "IDo" & IsRadio != "")
            {
                IsRadio = "";
                return;
            }
            LoginButton.IsEnabled = true;
            if (IDoNotSwitch.IsToggled == true)
            {
                IsRadio = "IDo";
                IDoNotSwitch.IsToggled = false;
            }
        }
    }
}
