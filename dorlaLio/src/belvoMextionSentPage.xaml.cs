/*
 * Shows the sent SMS campaigns for the current agency in a grid and lets the user open one
 * campaign's details. The constructor narrows two columns on phones and starts the load. The load
 * fetches the campaigns, turns each campaign's comma-separated Message into separate status
 * fields, and then binds the list to the grid. The "Details" swipe button writes the chosen
 * campaign's id to the shared Constants.CampaignId before navigating to the details page.
 */
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using dorlaLio.Models;
using System.Net.Http;
using DevExpress.Mobile.DataGrid;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class belvoMextionSentPage : ContentPage
    {

        /// <summary>
        /// Campaigns from the most recent load, filled by GetSMSCampaigns and used as the grid's
        /// ItemsSource.
        /// </summary>
        List<SMS_Campaign> SCList;
        public belvoMextionSentPage()
        {
            InitializeComponent();

            // Only phones get these two narrower widths, and every other idiom keeps the widths
            // set in XAML.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                grid.Columns["CampaignID"].Width = 70;

                grid.Columns["Total"].Width = 120;
            }
            // This is an async void call that is not awaited, so the constructor returns before
            // the data arrives, and the loading dialog covers the wait.
            GetSMSCampaigns();
        }

        private async void GetSMSCampaigns()
        {
            UserDialogs.Instance.ShowLoading("Loading", MaskType.None);
            // Campaigns are requested for the logged-in user's agency, taken from
            // Constants.UserInfo.
            SCList = await App.TodoManager.GetSMS_CampaignSentAsync(Constants.UserInfo.Agency_ID);
            foreach (SMS_Campaign o in SCList)
            {
                // MobileNo carries a count in this list and is copied to Total; Convert.ToInt32
                // turns null into 0 and throws on text that is not numeric.
                o.Total = Convert.ToInt32(o.MobileNo);

                // Message is read as comma-separated "Label: value" parts, so "Delivered: 5,
                // Failed: 2" sets Delivered to "5" and Failed to "2". Parts with an unknown label
                // are ignored, and a repeated label keeps its last value.
                string[] values = o.Message.Split(',');
                foreach (string str in values)
                {
                    if (str.Trim().StartsWith("Error"))
                    {
                        o.Error = str.Replace("Error:", "").Trim();
                    }
                    else if (str.Trim().StartsWith("Expired"))
                    { o.Expired = str.Replace("Expired:", "").Trim(); }
                    else if (str.Trim().StartsWith("Send"))
                    { o.Send = str.Replace("Send:", "").Trim(); }
                    else if (str.Trim().StartsWith("Completed"))
                    { o.Completed = str.Replace("Completed:", "").Trim(); }
                    else if (str.Trim().StartsWith("Delivered"))
                    { o.Delivered = str.Replace("Delivered:", "").Trim(); }
                    else if (str.Trim().StartsWith("Failed"))
                    { o.Failed = str.Replace("Failed:", "").Trim(); }
                    else if (str.Trim().StartsWith("Undelivered"))
                    { o.Undelivered = str.Replace("Undelivered:", "").Trim(); }
                    else if (str.Trim().StartsWith("Invalid"))
                    { o.Invalid = str.Replace("Invalid:", "").Trim(); }
                    else if (str.Trim().StartsWith("Reserved"))
                    { o.Reserved = str.Replace("Reserved:", "").Trim(); }
                    else if (str.Trim().StartsWith("NotStarted"))
                    { o.NotStarted = str.Replace("NotStarted:", "").Trim(); }
                    else if (str.Trim().StartsWith("NoCredits"))
                    { o.NoCredits = str.Replace("NoCredits:", "").Trim(); }

                }

            }
            // The grid is bound only after every row has been parsed, so rows appear with their
            // status fields already filled.
            grid.ItemsSource = SCList;
            UserDialogs.Instance.HideLoading();
        }

        async void OnStatistics(object sender, EventArgs e)
        {
            // The menu item's CommandParameter is expected to hold the row's campaign, and a null
            // or non-campaign value skips the handler.
            SMS_Campaign SC = ((MenuItem)sender).CommandParameter as SMS_Campaign;
            if (SC != null)
            {
                UserDialogs.Instance.ShowLoading("Loading", MaskType.None);
                // Each comma-separated part of Message becomes one entry in MobileNo, with
                // DeliveryStatus left empty.
                string[] values = SC.Message.Split(',');
                List<SMS_Campaign> sclist = new List<SMS_Campaign>();
                foreach (string str in values)
                {
                    sclist.Add(new SMS_Campaign { MobileNo = str, DeliveryStatus = "" });
                }
                UserDialogs.Instance.HideLoading();
            }

        }

        async void OnMore(object sender, EventArgs e)
        {
            SMS_Campaign SC = ((MenuItem)sender).CommandParameter as SMS_Campaign;
            if (SC != null)
            {
                UserDialogs.Instance.ShowLoading("Loading", MaskType.None);
                // This loads the per-mobile rows for the campaign, and each row then gets "Mobile:
                // " and "Status: " display prefixes.
                List<SMS_Campaign> CampaignMobiles = await App.TodoManager.GetSMS_CampaignMobilesAsync(SC.CampaignID);
                foreach (SMS_Campaign o in CampaignMobiles)
                {
                    o.MobileNo = "Mobile: " + o.MobileNo;
                    o.DeliveryStatus = "Status: " + o.DeliveryStatus;
                }
                UserDialogs.Instance.HideLoading();
            }

        }

        async void OnBackButtonClicked(object sender, EventArgs e)
        {
        }

        async void OnNextButtonClicked(object sender, EventArgs e)
        {

        }



        private async void grid_SwipeButtonClick(object sender, SwipeButtonEventArgs e)
        {
            // Only the swipe button named "Details" does anything, and other buttons are ignored.
            if (e.ButtonInfo.ButtonName == "Details")
            {
                SMS_Campaign SC = (grid.GetRow(e.RowHandle).DataObject as SMS_Campaign);
                if (SC != null)
                {
                    // The id is stored before the details page is constructed.
                    Constants.CampaignId = SC.CampaignID;
                    NewMainPagePage MP = (NewMainPagePage)App.Current.MainPage;
                    MP.NavigateTo(new belvoMextionSentDetailsPage());

                }

            }
        }
    }
}
