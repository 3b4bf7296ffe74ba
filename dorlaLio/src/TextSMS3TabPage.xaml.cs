/*
 * Lets the user write or pick an SMS message, optionally name it as a template, and then go on to
 * the final page. The text lives in shared Constants fields, so the constructor can restore what
 * was typed on an earlier visit. Templates for the current employee load asynchronously into a
 * picker, and picking one replaces the entry text. The back button picks its target page from
 * Constants.First_ContactsType.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextSMS3TabPage : ContentPage
    {
        public TextSMS3TabPage()
        {
            InitializeComponent();
            // Restores only a non-empty stored message, so the entry otherwise keeps its XAML
            // default.
            if (Constants.TextMessage != "")
            {
                MessageEntry.Text = Constants.TextMessage;
            }
            
             // Not awaited, so the constructor returns before the templates arrive and the picker
             // fills in later.
             SMSTemplates();
        }
               
        async void SMSTemplates()
        {           
            var templates = await App.TodoManager.GetSMSTemplatesAsync(Constants.UserInfo.Emp_ID);
            TemplatePicker.ItemsSource = templates;
        }



        async void OnMessageEntryTextChanged(object sender, EventArgs e)
        {
            if (MessageEntry.Text != null)
            {
                Constants.TextMessage = MessageEntry.Text;
                // Counts string Length in UTF-16 code units, so "Hi!" shows 3.
                NoofCharsLabel.Text = "No. of Characters: " + Constants.TextMessage.Length;
            }
        }

        async void OnBackButtonClicked(object sender, EventArgs e)
        {
            // Any value other than the two known strings goes to the import page.
            if (Constants.First_ContactsType == "Contacts")
            {
                ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionContactsPage());
            }
            else if (Constants.First_ContactsType == "ContactsBook")
            {
                ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionContactBookPage());
            }
            else
            {
                ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionImportPage());
            }
        }

        async void OnNextButtonClicked(object sender, EventArgs e)
        {
            if (MessageEntry.Text == null)
            {
                await DisplayAlert("Alert", "Text Message not found", "OK");
                return;
            }            
            // Null and empty text get the same alert, but whitespace-only text passes.
            if (MessageEntry.Text == "")
            {
                await DisplayAlert("Alert", "Text Message not found", "OK");
                return;
            }

            // Voice invitation types also need a recorded audio file before continuing.
            if (Constants.First_InvitationType.Contains("Voice") && Constants.RecordAudioFile == "")
            {
                await DisplayAlert("Alert", "Audio file not found", "OK");
                return;
            }

            Constants.TextMessage = MessageEntry.Text;

            if (TemplateSwitch.IsToggled == true)
            {
                Constants.TemplateName = TemplateNameEntry.Text;
            }
            else
            {
                // Cleared so that a name from an earlier pass through this page does not carry
                // over.
                Constants.TemplateName = "";
            }

            ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionFinalPage());
        }

        void TemplateSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            var toggle = (sender as Switch).IsToggled;

            TemplateName.IsVisible = toggle;
            TemplateNameEntry.IsVisible = toggle;
        }


        void TemplatePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when nothing is selected, and the entry text then stays
            // unchanged.
            var item = TemplatePicker.SelectedItem as SMS_Templates;

            if (item != null)
            {
                MessageEntry.Text = item.Message;
            }            
        }
    }
}
