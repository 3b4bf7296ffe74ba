/*
 * Keeps app-wide settings and session state in static fields that pages write and read to pass
 * data between screens. These include the signed-in user, OTP and mobile flags, the selected
 * contact and category, the current order and pending message content. It also parses
 * day-month-year strings and runs simple format checks on mobile numbers and email addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace dorlaLio
{
    public static class Constants
    {
		/// <summary>
		/// The {0} is a composite-format slot for a suffix added to the base address.
		/// </summary>
		public static string RestUrl = "http://192.168.0.110:120/api/TodoAPI{0}";

        public static string Url = "http://api.service.example/api/";

        /// <summary>
        /// The payment gateway: where its RSA key and its transaction form are posted, and this
        /// merchant's access code and id.
        /// </summary>
        public static string PaymentRsaKeyUrl = "https://gateway.service.example/getRSAKey";
        public static string PaymentTransactionUrl = "https://gateway.service.example/transaction";
        public static string PaymentAccessCode = "";
        public static string PaymentMerchantId = "";

        public static string WebUrl = "http://files.service.example/ImagesUploads";
        public static string Username = "Xamarin";
		public static string Password = "YOUR_PASSWORD";

        public static User UserInfo;

        public static string AgentCode = "";
        public static string OTP = "";

        public static string Mobile = "";

        public static bool IsOTPLogin = false;
        public static bool IsForgot = false;

        public static string PayOrderId = "";

        public static List<Product_Group> ProductGroupList;
        public static List<Product_Item> ItemList;

        public static string First_InvitationType = "SMS";
        public static string First_ContactsType = "Contacts";

        public static string ContactCategorySelected = "";

        public static Contacts Contact_Selected;
        public static string SaveContactCategory = "";

        /// <summary>
        /// Read by Validate_Mobile, which strips "+" followed by this code before counting.
        /// </summary>
        public static string CountryCode = "91";

        public static int CategoryId;
        public static int CampaignId;

        public static Orders OrderRec;

        public static string RecordAudioFile = "";
        public static string TextMessage = "";

        public static string TemplateName = "";

        public static int AudioFileDuration = 0;

        public static string ExcelFileName = "";

        /// <summary>
        /// These lists stay null until a page assigns them.
        /// </summary>
        public static List<Contact_Mob> MobileContacts;
        public static List<Contact_Mob> UploadContacts;
        public static List<Contact_Mob> MobileGroups;
        public static string ExcelMobiles = "";

        public static int ExcelMobileCount = 0;

        public static int ExcelEmailCount = 0;

        public static DateTime GetDate(string DateStr)
        {
            var parts = DateStr.Split('-');
            // Reads the parts as day, month and year, in that order. Fewer than three parts throws
            // IndexOutOfRangeException, and non-numeric parts throw FormatException. An impossible
            // day or month throws ArgumentOutOfRangeException.
            return new DateTime(Convert.ToInt32(parts[2]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[0]));
        }

        public static bool Validate_Mobile(string Mobile)
        {
            // Only the length is checked: "+91" plus ten characters becomes ten characters and
            // passes. The same number written as "91" with no plus stays at twelve characters and
            // fails.
            if (!(Mobile.Replace("+" + Constants.CountryCode, "").Length == 10))
                return false;
            return true;
        }

        public static bool Validate_Email(string Email)
        {
            // Both characters only have to appear somewhere, in any order, so "a.b@c" passes.
            if (!Email.Contains("@"))
                return false;
            if (!Email.Contains("."))
                return false;

            return true;
        }
}
}
