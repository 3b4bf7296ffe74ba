using System;
using DevExpress.Mobile.DataGrid.Theme;

namespace dorlaLio.Models
{
    /// <summary>
    /// One entry of the side menu; NewMainPagePage creates TargetType when it is tapped.
    /// </summary>
    public class MasterPageItem
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        public Type TargetType { get; set; }
    }

    /// <summary>
    /// Cell look of the app's grids, set as the theme's CellCustomizer by LoginPage.
    /// </summary>
    public class DevGridCell2 : CellCustomizer
    {
    }

    public class Country
    {
        public string country_code { get; set; }
        public string country_name { get; set; }
        public bool IsChecked { get; set; }
    }

    /// <summary>
    /// A contact book category; Customer and IsChecked are filled by the pages, not the server.
    /// </summary>
    public class ContactCategories
    {
        public int Emp_Type_ID { get; set; }
        public string Emp_Type { get; set; }
        public int User_ID { get; set; }
        public int OrderNo { get; set; }
        public string Status { get; set; }
        public bool IsChecked { get; set; }
        public Contact Customer { get; set; }
    }

    public class SenderIDs
    {
        public string SenderID { get; set; }
    }

    /// <summary>
    /// A campaign, or one number of it. For sent campaigns MobileNo holds the credits used and
    /// Message the status counts, which belvoMextionSentPage parses into Total and the status
    /// fields.
    /// </summary>
    public class SMS_Campaign
    {
        public int CampaignID { get; set; }
        public DateTime ScheduleDateTime { get; set; }
        public DateTime TdateTime { get; set; }
        public string Campaign_Status { get; set; }
        public string SenderID { get; set; }
        public string MobileNo { get; set; }
        public string Message { get; set; }
        public string DeliveryStatus { get; set; }
        public int Total { get; set; }
        public string Error { get; set; }
        public string Expired { get; set; }
        public string Send { get; set; }
        public string Completed { get; set; }
        public string Delivered { get; set; }
        public string Failed { get; set; }
        public string Undelivered { get; set; }
        public string Invalid { get; set; }
        public string Reserved { get; set; }
        public string NotStarted { get; set; }
        public string NoCredits { get; set; }
    }
}
