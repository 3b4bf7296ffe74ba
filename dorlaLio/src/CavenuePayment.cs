using System;
using System.Collections.Generic;
using System.Net.Http;
using LanlaNex.Design;
using Xamarin.Forms;

[assembly: Dependency(typeof(dorlaLio.CavenuePayment))]

namespace dorlaLio
{
    /// <summary>
    /// The payment screen: LanlaNex fetches the gateway's RSA key for the order and encrypts the
    /// amount and currency with it, the gateway's form is posted, and the app is re-entered as
    /// App(string PageName) expects, so HomePage shows the order's status.
    /// </summary>
    public class CavenuePayment : ICavenue
    {
        public async void Open(string orderId, string amount, string mobile, string email, string currency, string country)
        {
            try
            {
                ViewModel payment = new ViewListener().MainViewModel;
                string rsaKey = await payment.InitAsyncRSAkey(orderId, Constants.PaymentAccessCode, Constants.PaymentRsaKeyUrl);
                string encrypted = payment.InitEncrypt(rsaKey, UtilityService.AddToPostParams("amount", amount) + UtilityService.AddToPostParams("currency", currency));
                var form = new Dictionary<string, string>
                {
                    { "order_id", orderId },
                    { "access_code", Constants.PaymentAccessCode },
                    { "merchant_id", Constants.PaymentMerchantId },
                    { "enc_val", encrypted },
                    { "billing_tel", mobile },
                    { "billing_email", email },
                    { "billing_country", country }
                };
                using (var client = new HttpClient())
                {
                    await client.PostAsync(Constants.PaymentTransactionUrl, new FormUrlEncodedContent(form));
                }
            }
            finally
            {
                // Leaving the gateway's page returns to the running app, which stays the current one.
                Device.BeginInvokeOnMainThread(() =>
                {
                    new App("fromPaymentPage_" + orderId);
                    Application.Current = App.CurrentApp;
                });
            }
        }
    }
}
