/*
 * Loads the signed-in employee's SMS campaigns into lstView when the page is built, and lets a
 * list menu item delete one campaign by its ID, show the returned message, then reload the list.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using dorlaLio.Models;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class belvoMextionOutboxPage : ContentPage
    {
        private List<SMS_Campaign> SCList;

        public belvoMextionOutboxPage()
        {
            InitializeComponent();
            GetSMSCampaigns();
        }

        private async void GetSMSCampaigns()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Loading");
            SCList = await App.TodoManager.GetSMS_CampaignAsync(Constants.UserInfo.Emp_ID);
            // Clearing ItemsSource first makes the ListView drop the old rows before binding the
            // newly fetched list.
            lstView.ItemsSource = null;
            lstView.ItemsSource = SCList;
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        private async void OnMore(object sender, EventArgs e)
        {
            var c = ((MenuItem)sender).CommandParameter as SMS_Campaign;
            if (c != null)
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Deleting");
                var result = await App.TodoManager.DeleteOutBoxSMSAsync(c.CampaignID);
                await DisplayAlert("Alert", result, "OK");

                // The reload is not awaited, so the deleting indicator is hidden while the reload
                // shows its own loading indicator.
                GetSMSCampaigns();
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
        }
    }
}
