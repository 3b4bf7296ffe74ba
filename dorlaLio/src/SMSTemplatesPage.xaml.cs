/*
 * Shows the current employee's SMS templates in a grid and lets the user add or edit them through
 * one overlay form. The New toolbar item and the grid's Edit swipe button both fill and open the
 * overlay. The shared TemplateRec field tells OK whether to build a new record or update the row
 * chosen for editing. After a save, the server's reply is shown, and the list is reloaded only if
 * that reply reports success.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SMSTemplatesPage : ContentPage
    {
        /// <summary>
        /// The record the overlay is editing; null means OK will create a new template.
        /// </summary>
        SMS_Templates TemplateRec;
        List<SMS_Templates> SMSList = new List<SMS_Templates>();

        public SMSTemplatesPage()
        {
            InitializeComponent();
            
            ToolbarItems.Add(new ToolbarItem("New", "add.png", () => {
                // Cleared so that OK builds a fresh record instead of overwriting a template
                // opened earlier through Edit.
                TemplateRec = null;
                TemplateName.Text = string.Empty;
                MessageEntry.Text = string.Empty; 
                overlay.IsVisible = true;
                TemplateName.Focus();
            }));

            GetSMSTemplates();
        }

        async void GetSMSTemplates()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Loading", Acr.UserDialogs.MaskType.Clear);
            // Replaces the whole list and rebinds the grid, so saved changes appear after a
            // reload.
            SMSList = await App.TodoManager.GetSMSTemplatesAsync(Constants.UserInfo.Emp_ID);
            grid.ItemsSource = SMSList; 
            Acr.UserDialogs.UserDialogs.Instance.HideLoading(); 
        }

        void grid_SwipeButtonClick(object sender, DevExpress.Mobile.DataGrid.SwipeButtonEventArgs e)
        {
            if (e.ButtonInfo.ButtonName == "Edit")
            {
                // If the row's data is not an SMS_Templates, TemplateRec becomes null and the
                // overlay stays closed.
                TemplateRec = grid.GetRow(e.RowHandle).DataObject as SMS_Templates;
                if(TemplateRec != null)
                {
                    TemplateName.Text = TemplateRec.TemplateName;
                    MessageEntry.Text = TemplateRec.Message;
                    overlay.IsVisible = true;
                    TemplateName.Focus(); 
                }
            }

        }


        async void OnOKButtonClicked(object sender, EventArgs args)
        {
            if (TemplateName.Text == "")
            {
                await DisplayAlert("", "Template Name not entered", "OK");
                return;
            }

            if (MessageEntry.Text == "")
            {
                await DisplayAlert("", "Message not entered", "OK");
                return; 
            }

            if (TemplateRec == null)
            {
                TemplateRec = new SMS_Templates();
            }

            TemplateRec.TemplateName = TemplateName.Text;
            TemplateRec.Message = MessageEntry.Text; 
            TemplateRec.Device_Type = "Mobile"; 
            TemplateRec.Emp_ID = Constants.UserInfo.Emp_ID;

            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Loading", Acr.UserDialogs.MaskType.Clear);
            string st = await App.TodoManager.SaveSMSTemplateAsync(TemplateRec);
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            await DisplayAlert("", st, "OK");

            // Success is detected by the substring "successfully" in the returned message; the
            // form closes and clears either way, so rejected input is not kept.
            if (st.Contains("successfully"))
            {
                GetSMSTemplates();
            }

            overlay.IsVisible = false;
            TemplateName.Text = string.Empty;
            MessageEntry.Text = string.Empty; 
        }

        /// <summary>
        /// TemplateRec is left as it was, and only the New button resets it.
        /// </summary>
        void OnCancelButtonClicked(object sender, EventArgs args)
        {
            overlay.IsVisible = false;
            TemplateName.Text = string.Empty;
            MessageEntry.Text = string.Empty; 
        }
    }
}
