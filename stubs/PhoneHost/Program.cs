// The phone's start: reads the settings from environment variables, starts dorlaLio.App on the
// headless phone platform and runs it until the app closes or standard input ends.
using System;
using System.Threading;
using dorlaLio;

namespace PhoneHost
{
    public static class Program
    {
        /// <summary>Points the app at the backend and the payment gateway named by the settings.</summary>
        public static void ApplySettings()
        {
            string server = Environment.GetEnvironmentVariable("DORLALIO_SERVER_URL");
            if (!string.IsNullOrEmpty(server))
            {
                server = server.TrimEnd('/');
                Constants.Url = server + "/api/";
                Constants.PaymentRsaKeyUrl = server + "/gateway/getRSAKey";
                Constants.PaymentTransactionUrl = server + "/gateway/transaction";
            }
            Constants.PaymentAccessCode = Environment.GetEnvironmentVariable("PAYMENT_ACCESS_CODE") ?? Constants.PaymentAccessCode;
            Constants.PaymentMerchantId = Environment.GetEnvironmentVariable("PAYMENT_MERCHANT_ID") ?? Constants.PaymentMerchantId;
        }

        public static int Main(string[] args)
        {
            ApplySettings();
            Phone.Init();
            var input = new Thread(() =>
            {
                while (Console.ReadLine() != null) { }
                Phone.Main.Post(_ => Phone.Close(), null);
            }) { IsBackground = true };
            input.Start();
            Phone.Show(new App());
            while (!Phone.Closed)
                Phone.Main.RunOne(TimeSpan.FromMilliseconds(100));
            return 0;
        }
    }
}
