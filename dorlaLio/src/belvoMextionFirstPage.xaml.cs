/*
 * Shows a setup page where the user picks one or more invitation channels and exactly one way of
 * choosing contacts, then remembers the choice and moves on. The constructor reads the saved
 * Defaults row into the shared Constants fields and turns on the matching switches. The four
 * contact-source switch handlers share the IsRadio field so that only one source stays on at a
 * time. The Next handler checks the selection, writes it to Constants and the database, and
 * navigates to the page for the chosen contact source.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class belvoMextionFirstPage : ContentPage
    {
        /// <summary>
        /// Holds the tag of the source switch whose handler is currently turning the others off, or
        /// "" when no such change is in progress; the other handlers read it to skip their own
        /// logic.
        /// </summary>
        private string IsRadio = "";
        public belvoMextionFirstPage()
        {
            InitializeComponent();
            // Saved defaults, when present, override whatever Constants already held, so the page
            // opens with the last confirmed choice.
            Defaults df = App.Database.Get_Defaults();
            if (df != null)
            {
                dorlaLio.Constants.First_ContactsType = df.ContactsType;
                dorlaLio.Constants.First_InvitationType = df.InvitationType;
            }
            // Any value other than "Contacts", "ContactsBook" or "Type", including "Import", turns
            // on the import switch.
            if (dorlaLio.Constants.First_ContactsType == "Contacts")
            {
                ByContactsSwitch.IsToggled = true;
            }
            else if (dorlaLio.Constants.First_ContactsType == "ContactsBook")
            {
                ByContactBookSwitch.IsToggled = true;
            }
            else if (dorlaLio.Constants.First_ContactsType == "Type")
            {
                ByTypeNumbersSwitch.IsToggled = true;
            }
            else
            {
                ByImportSwitch.IsToggled = true;
            }
            // The stored list is comma-separated, for example "SMS,Email"; unknown entries are
            // ignored.
            string[] types = dorlaLio.Constants.First_InvitationType.Split(new char[] { ',' });
            foreach (string s in types)
            {
                if (s == "SMS")
                {
                    SMSSwitch.IsToggled = true;
                }
                else if (s == "Voice")
                {
                    VoiceSwitch.IsToggled = true;
                }
                else if (s == "Email")
                {
                    EmailSwitch.IsToggled = true;
                }
            }
        }
        private async void SMSSwitch_Toggled(object sender, ToggledEventArgs e)
        {
        }
        private async void VoiceSwitch_Toggled(object sender, ToggledEventArgs e)
        {
        }
        private async void EmailSwitch_Toggled(object sender, ToggledEventArgs e)
        {
        }
        private async void ByContactsSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // Example: Import is on and the user turns Contacts on. IsRadio is "", so Contacts
            // sets it to "Contacts" and turns Import off. That raises Import's handler, which sees
            // a foreign tag, resets IsRadio to "" and returns. Switches already off do not raise
            // Toggled, so only one reentry occurs.
            if (IsRadio != "Contacts" & IsRadio != "")
            {
                IsRadio = "";
                return;
            }
            else if (ByImportSwitch.IsToggled | ByContactBookSwitch.IsToggled | ByTypeNumbersSwitch.IsToggled)
            {
                IsRadio = "Contacts";
                ByImportSwitch.IsToggled = false;
                ByContactBookSwitch.IsToggled = false;
                ByTypeNumbersSwitch.IsToggled = false;
            }
        }
        private async void ByImportSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // The "Imports" tag here is compared only against IsRadio and is separate from the
            // "Import" value stored in Constants.
            if (IsRadio != "Imports" & IsRadio != "")
            {
                IsRadio = "";
                return;
            }
            else if (ByContactsSwitch.IsToggled | ByContactBookSwitch.IsToggled | ByTypeNumbersSwitch.IsToggled)
            {
                IsRadio = "Imports";
                ByContactsSwitch.IsToggled = false;
                ByContactBookSwitch.IsToggled = false;
                ByTypeNumbersSwitch.IsToggled = false;
            }
        }
        private async void ByContactBookSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            if (IsRadio != "ContactsBook" & IsRadio != "")
            {
                IsRadio = "";
                return;
            }
            else if (ByContactsSwitch.IsToggled | ByImportSwitch.IsToggled | ByTypeNumbersSwitch.IsToggled)
            {
                IsRadio = "ContactsBook";
                ByContactsSwitch.IsToggled = false;
                ByImportSwitch.IsToggled = false;
                ByTypeNumbersSwitch.IsToggled = false;
            }
        }
        private async void OnNextButtonClicked(object sender, EventArgs e)
        {
            // Both groups must have a selection before anything is saved or navigated; otherwise
            // an alert is shown and the page stays.
            if (!SMSSwitch.IsToggled & !EmailSwitch.IsToggled & !VoiceSwitch.IsToggled)
            {
                await DisplayAlert("Alert", "Invitation type not selected", "OK");
                return;
            }
            if (!ByContactsSwitch.IsToggled & !ByImportSwitch.IsToggled & !ByContactBookSwitch.IsToggled & !ByTypeNumbersSwitch.IsToggled)
            {
                await DisplayAlert("Alert", "Contacts type not selected", "OK");
                return;
            }
            // Rebuilds the list from scratch in the fixed order SMS, Voice, Email, each followed
            // by a comma. For example, SMS and Email on gives "SMS,Email,".
            dorlaLio.Constants.First_InvitationType = "";
            if (SMSSwitch.IsToggled)
            {
                dorlaLio.Constants.First_InvitationType = dorlaLio.Constants.First_InvitationType + "SMS,";
            }
            if (VoiceSwitch.IsToggled)
            {
                dorlaLio.Constants.First_InvitationType = dorlaLio.Constants.First_InvitationType + "Voice,";
            }
            if (EmailSwitch.IsToggled)
            {
                dorlaLio.Constants.First_InvitationType = dorlaLio.Constants.First_InvitationType + "Email,";
            }
            // Drops the trailing comma, turning "SMS,Email," into "SMS,Email". The check above
            // guarantees at least one entry, so the string is never empty here.
            dorlaLio.Constants.First_InvitationType = dorlaLio.Constants.First_InvitationType.Substring(0, dorlaLio.Constants.First_InvitationType.Length - 1);

            // If more than one source were on, this order decides which one wins, with Import as
            // the fallback.
            if (ByContactsSwitch.IsToggled)
            {
                dorlaLio.Constants.First_ContactsType = "Contacts";
            }
            else if (ByContactBookSwitch.IsToggled)
            {
                dorlaLio.Constants.First_ContactsType = "ContactsBook";
            }
            else if (ByTypeNumbersSwitch.IsToggled)
            {
                dorlaLio.Constants.First_ContactsType = "Type";
            }
            else
            {
                dorlaLio.Constants.First_ContactsType = "Import";
            }
            // A single Defaults row is kept; when none exists yet, it is created with ID 1 before
            // saving.
            Defaults df = App.Database.Get_Defaults();
            if (df == null)
            {
                df = new Defaults();
                df.ID = 1;
            }
            df.ContactsType = dorlaLio.Constants.First_ContactsType;
            df.InvitationType = dorlaLio.Constants.First_InvitationType;
            App.Database.Save_Defaults(df);
            // Uses the same priority order as the Constants assignment, so the saved type and the
            // page shown always agree.
            if (ByContactsSwitch.IsToggled)
            {
                ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionContactsPage());
            }
            else if (ByContactBookSwitch.IsToggled)
            {
                ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionContactBookPage());
            }
            else if (ByTypeNumbersSwitch.IsToggled)
            {
                ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new TextSMSTypePage());
            }
            else
            {
                ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionImportPage());
            }
        }
        private void ByTypeNumbersSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // Same mutual-exclusion scheme as the other source switches, using the tag "Type".
            if (IsRadio != "Type" & IsRadio != "")
            {
                IsRadio = "";
                return;
            }
            else if (ByContactsSwitch.IsToggled | ByContactBookSwitch.IsToggled | ByImportSwitch.IsToggled)
            {
                IsRadio = "Type";
                ByContactsSwitch.IsToggled = false;
                ByImportSwitch.IsToggled = false;
                ByContactBookSwitch.IsToggled = false;
            }
        }
    }
}
