/*
 * Buy-credits screen: when the page is built it loads the price list for the logged-in user, and
 * every edit of the SMS, voice or email credit fields recomputes the amount from that list. Paying
 * saves an order first, then hands the saved order number, amount and contact details to a
 * platform payment service. The saved number is also kept in Constants.PayOrderId for later steps.
 */
namespace dorlaLio
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using Acr.UserDialogs;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentOrderPage : ContentPage
    {
		/// <summary>
		/// Stays null until the async load finishes, or for good when User_ID is not positive;
		/// CalculateAmount alerts instead of computing while it is null.
		/// </summary>
		PriceList PriceListRecord;
        public PaymentOrderPage()
        {
			InitializeComponent();
			Fill_PriceList();
        }
		/// <summary>
		/// Called from the constructor without awaiting, so the page can appear and receive input
		/// before the price list arrives.
		/// </summary>
		private async void Fill_PriceList()
		{
			int Agency_ID = Constants.UserInfo.User_ID;
			if (Agency_ID > 0)
			{
				// Load Data
				UserDialogs.Instance.ShowLoading("Loading", MaskType.Clear);
					PriceListRecord = await App.TodoManager.GetPriceListAsync(Agency_ID);
				UserDialogs.Instance.HideLoading();
			}
		}
		private async void PayButton_Clicked(object sender, EventArgs e)
		{
			// A null and an empty amount both stop the payment with the same alert.
			if (amountEntry.Text == null)
			{
				await DisplayAlert("", "Amount not entered.", "OK");
				return;
			}
			if (amountEntry.Text == "")
			{
				await DisplayAlert("", "Amount not entered.", "OK");
				return;
			}
			// Save Pay Order in Master.
			Payment_Orders Payment_OrderRecord = new Payment_Orders();
			Payment_OrderRecord.Agency_ID = Constants.UserInfo.Agency_ID;
			Payment_OrderRecord.order_amount = Convert.ToDecimal(amountEntry.Text);
			// An empty or non-numeric credit field leaves that count at zero.
			if (smscreditsEntry.Text != "") { Payment_OrderRecord.sms_credits = int.TryParse(smscreditsEntry.Text, out int sms) ? sms : 0; }
			if (voicecreditsEntry.Text != "") { Payment_OrderRecord.voice_credits = int.TryParse(voicecreditsEntry.Text, out int voice) ? voice : 0; }
			if (emailcreditsEntry.Text != "") { Payment_OrderRecord.email_credits = int.TryParse(emailcreditsEntry.Text, out int email) ? email : 0; }

			UserDialogs.Instance.ShowLoading("Loading", MaskType.Clear);
			// A positive number means the order was stored; zero or less is treated as a failed
			// save.
			int orderNo = await App.TodoManager.SavePayOrderAsync(Payment_OrderRecord);
			UserDialogs.Instance.HideLoading();

			if (orderNo > 0)
			{
				// An email without "@" is sent to the gateway as an empty string rather than as
				// written.
				if (!Constants.UserInfo.email_ID.Contains("@")) { Constants.UserInfo.email_ID = "";}

				Constants.PayOrderId = orderNo.ToString();
				// The amount is passed as the entry's original text, currency "INR", country
				// "India".
				DependencyService.Get<ICavenue>().Open(orderNo.ToString(), amountEntry.Text, Constants.UserInfo.MobileNumber, Constants.UserInfo.email_ID, "INR", "India");
			}
			else
			{
				await DisplayAlert("", "Payment information not saved.", "OK");
			}
		}
		void CalculateAmount()
		{
			if (PriceListRecord == null)
			{
				DisplayAlert("", "Price List not found", "OK");
				return;
			}
			// TryParse sets its output to zero when parsing fails, so empty or non-numeric fields
			// add nothing to the total.
			int smscredits = 0; int voicecredits = 0; int emailcredits = 0;
			decimal amount;
			amount = 0;
			if (smscreditsEntry.Text != "") { int.TryParse(smscreditsEntry.Text, out smscredits); }
			if (voicecreditsEntry.Text != "") { int.TryParse(voicecreditsEntry.Text, out voicecredits); }
			if (emailcreditsEntry.Text != "") { int.TryParse(emailcreditsEntry.Text, out emailcredits); }

			// For example, 100 SMS at SMS_Credit_Val 0.20 plus 10 voice at 0.50 plus 0 email gives
			// 20 + 5 + 0 = 25.
			amount = smscredits * PriceListRecord.SMS_Credit_Val + voicecredits * PriceListRecord.Voice_Credit_Val + emailcredits * PriceListRecord.Email_Credit_Val;
			// Overwrites anything typed in the amount field, so a manual amount is lost on the
			// next credit edit.
			amountEntry.Text = amount.ToString();
		}
		/// <summary>
		/// Each of the three credit fields recomputes the whole amount on every keystroke.
		/// </summary>
		private void smscreditsEntry_TextChanged(object sender, TextChangedEventArgs e){CalculateAmount();}
		private void voicecreditsEntry_TextChanged(object sender, TextChangedEventArgs e){CalculateAmount();}
		private void emailcreditsEntry_TextChanged(object sender, TextChangedEventArgs e){CalculateAmount();}
    }
}
