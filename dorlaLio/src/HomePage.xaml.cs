/*
 * Home screen that checks for a pending payment order when it is built and lets the user sign out
 * or move to other pages. If Constants.PayOrderId is set, the constructor starts PaymentStatus,
 * which loads that order, shows a success or failure alert and clears the id. The button handlers
 * share one pattern: they hand a new page to the app's main page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();
			getbal();
			// An empty string means no pending order; any other value must parse as an int, or
			// Convert.ToInt32 throws in PaymentStatus.
			if (Constants.PayOrderId != "") {
				PaymentStatus ();
			}

        }

		private async void PaymentStatus()
		{
			Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Loading", Acr.UserDialogs.MaskType.None);
			Payment_Orders currentPayOrder = await App.TodoManager.GetPayOrderAsync (Convert.ToInt32(Constants.PayOrderId));
			Acr.UserDialogs.UserDialogs.Instance.HideLoading();
			if(currentPayOrder != null)
			{
				// The id is cleared only when an order comes back, so a null result leaves it set.
				Constants.PayOrderId = "";
				if(currentPayOrder.order_status.ToLower() == "success")
				{
					await DisplayAlert("", "Payment transaction successful." , "OK");
				}
				else
				{
					await DisplayAlert("", "Payment transaction failed. " + currentPayOrder.failure_message , "OK");
				}
			}
		}

		private async void getbal()
		{
		}

        async void OnSignOutButtonClicked(object sender, EventArgs e)
        {
			// Both the stored flag and the in-memory flag are reset before going back to login.
			Application.Current.Properties ["IsLoggedIn"] = false;
			App.IsUserLoggedIn = false;
			App.GoToLogin ();
        }

		/// <summary>
		/// Each navigation handler assumes MainPage is a NewMainPagePage; if not, the cast throws
		/// InvalidCastException.
		/// </summary>
		async void OnMobileContactsButtonClicked(object sender, EventArgs e)
		{
			((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionFirstPage());
		}

		async void OnOutboxButtonClicked(object sender, EventArgs e)
		{
			Constants.OrderRec = null;
			((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionOutboxPage());
		}

		async void OnSentListButtonClicked(object sender, EventArgs e)
		{
			((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionSentPage());
		}

		async void OnRechargeButtonClicked(object sender, EventArgs e)
		{
			((NewMainPagePage)Application.Current.MainPage).NavigateTo(new PaymentOrderPage());
		}

		async void OnSettingsButtonClicked(object sender, EventArgs e)
		{
			((NewMainPagePage)Application.Current.MainPage).NavigateTo(new eSettingsPage());
		}

		async void OnCreditLimitButtonClicked(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Reports success for any non-empty PayOrderId without loading the order's status.
		/// </summary>
		public async void RaiseAlert() 
		{
			if (Constants.PayOrderId != "") {
				await DisplayAlert("Success!", Constants.PayOrderId + " payment success.", "OK");
			}
		}
    }
}
