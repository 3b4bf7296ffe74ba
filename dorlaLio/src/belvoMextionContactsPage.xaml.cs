/*
 * Imports the phone's contacts, cleans and de-duplicates their mobile numbers against a country
 * code picked from a server-supplied list, and shows the resulting counts. State is shared with
 * other pages through static Constants fields: MobileContacts holds every contact read, and
 * UploadContacts holds the kept, normalized ones. The constructor redraws the counts if contacts
 * were already loaded, then fills the country picker without awaiting it. The import button
 * rebuilds both lists and the labels. The Show and Next buttons navigate on only when
 * MobileContacts is non-null and non-empty.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;




namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class belvoMextionContactsPage : ContentPage
    {


        public belvoMextionContactsPage()
        {
            InitializeComponent();

            // The check is on MobileContacts, but the counts below are read from UploadContacts,
            // which the import fills in the same pass.
            if (Constants.MobileContacts != null)
                if (Constants.MobileContacts.Count > 0)
                {
                    MobileLLabel.IsVisible = true;
                    EmailLLabel.IsVisible = true;
                    MobileValidsLabel.IsVisible = true;
                    ImportButton.IsVisible = false;
                    // GroupBy counts distinct values, so repeated emails, including all null
                    // emails as one group, count once.
                    MobileLabel.Text = Constants.UploadContacts.GroupBy(m => m.Mobile).Count().ToString();
                    EmailLabel.Text = Constants.UploadContacts.GroupBy(m => m.Email).Count().ToString();
                    // These totals come from the IsInvalid flag set during import, so they match
                    // what the import reported.
                    int MobileC = Constants.UploadContacts.Where(u => u.IsInvalid == false).Count();
                    int IMobileC = Constants.UploadContacts.Where(u => u.IsInvalid == true).Count();
                    MobileValidsLabel.Text = "Valid Numbers: " + MobileC.ToString() + ",  Invalid Numbers: " + IMobileC.ToString();
                    ShowButton.IsVisible = true;


                }
            // GetCountries is async void and not awaited, so the constructor returns before the
            // picker is filled.
            GetCountries();


        }

        private async void GetCountries()
        {

            UserDialogs.Instance.ShowLoading("Loading", MaskType.None);

            // The country list is requested for the current user's Agency_ID and cannot be fetched
            // before UserInfo is set.
            var Countries = await App.TodoManager.GetCountriesAsync(Constants.UserInfo.Agency_ID);

            foreach (var gc in Countries)
            {
                gc.IsChecked = true;
                // Each entry is "code | name", and GetMobileContacts takes the text before the
                // first '|'. For example, "91 | India" yields "91".
                this.CountryPicker.Items.Add(gc.country_code + " | " + gc.country_name);
            }

            // The first country is pre-selected so an import normally has a code to apply.
            if (this.CountryPicker.Items.Count > 0)
            {
                this.CountryPicker.SelectedIndex = 0;

            }

            UserDialogs.Instance.HideLoading();
        }







        async void OnImportButtonClicked(object sender, EventArgs e)
        {


            // This call is not awaited, so the handler returns while the import is still running.
            GetMobileContacts();


        }

        async void GetMobileContacts()
        {
            string CCode = "";
            // If nothing is selected, CCode stays empty. StartsWith("") is then true for every
            // number, so every number takes the first branch below.
            if (CountryPicker.SelectedIndex >= 0)
            {
                CCode = CountryPicker.Items[CountryPicker.SelectedIndex].Split('|')[0].Trim();
            }

            Constants.MobileContacts = new List<Contact_Mob>();
            UserDialogs.Instance.ShowLoading("Loading", MaskType.None);

            Constants.MobileContacts = await DependencyService.Get<IReadContacts>().GetContactsAsync(false);
            // The group titles are only stored in Constants; this page does not read them.
            Constants.MobileGroups = await DependencyService.Get<IReadContacts>().GetGroupsTitlesAsync();




            int ValidNumbers = 0;
            int InvalidNumbers = 0;
            Constants.UploadContacts = new List<Contact_Mob>();
            // Each contact has its own try/catch, so an exception skips only that contact and the
            // loop continues.
            foreach (var ContactRec in Constants.MobileContacts)
            {
                try
                {
                    if (ContactRec.Mobile != null)
                    {
                        // "+" is removed before the duplicate check, so "+91…" and "91…" count as
                        // the same number.
                        ContactRec.Mobile = ContactRec.Mobile.Replace("+", "");
                        // The first contact with a given number is kept and later ones are
                        // skipped. This is a linear scan per contact, so cost grows with the
                        // square of the contact count.
                        // A kept number may have the country code added below, so the number
                        // with the code in front matches it too.
                        var SameMobile = Constants.UploadContacts.Where(l => l.Mobile == ContactRec.Mobile || l.Mobile == CCode + ContactRec.Mobile).FirstOrDefault();
                        if (SameMobile == null)
                        {

                            string Num = ContactRec.Mobile;
                            Num = Num.Replace("+", "");
                            // With CCode "91", "919876543210" leaves 10 digits after the code and
                            // is kept unchanged. "9123456789" leaves only 8 digits after "91", but
                            // it is 10 long in total, so it becomes "919123456789". "91234" is
                            // marked invalid.
                            if (Num.StartsWith(CCode))
                            {
                                if (Num.Substring(CCode.Length).Length >= 10)
                                {
                                    ValidNumbers++;
                                }
                                else
                                {
                                    if (Num.Length >= 10)
                                    {

                                        Num = CCode + ContactRec.Mobile;
                                        ValidNumbers++;
                                    }
                                    else
                                    {
                                        ContactRec.IsSelect = false;
                                        ContactRec.IsInvalid = true;
                                        InvalidNumbers++;
                                    }

                                }
                            }
                            else
                            {
                                // A number without the code is valid only at 10 or 11 digits. For
                                // example, "8876543210" becomes "918876543210", while a 12-digit
                                // number is marked invalid.
                                if (Num.Length == 10 || Num.Length == 11)
                                {
                                    Num = CCode + Num;
                                    ValidNumbers++;
                                }
                                else
                                {
                                    ContactRec.IsSelect = false;
                                    ContactRec.IsInvalid = true;
                                    InvalidNumbers++;
                                }
                            }


                            // Invalid numbers are kept too, but flagged IsInvalid and left
                            // unselected. Contacts with a null Mobile never reach this list. A
                            // valid number goes on with the country code in front.
                            ContactRec.Mobile = Num;
                            Constants.UploadContacts.Add(ContactRec);
                        }
                    }
                }
                catch (Exception)
                { }
            }


            // These totals count only contacts that reached the dedup check and passed it; skipped
            // duplicates and null mobiles are not counted.
            MobileValidsLabel.Text = "Valid Numbers: " + ValidNumbers.ToString() + ",  Invalid Numbers: " + InvalidNumbers.ToString();

            MobileLLabel.IsVisible = true;
            EmailLLabel.IsVisible = true;
            ImportButton.IsVisible = false;
            UserDialogs.Instance.HideLoading();
            // The Show button follows the raw MobileContacts count, so it appears even if every
            // number was a duplicate or invalid.
            if (Constants.MobileContacts.Count > 0)
                ShowButton.IsVisible = true;
            else
                ShowButton.IsVisible = false;

            // These counts are the distinct numbers and emails among the kept contacts.
            MobileLabel.Text = Constants.UploadContacts.GroupBy(m => m.Mobile).Count().ToString();
            EmailLabel.Text = Constants.UploadContacts.GroupBy(m => m.Email).Count().ToString();

            UserDialogs.Instance.HideLoading();
        }

        async void OnShowButtonClicked(object sender, EventArgs e)
        {
            // A null list and an empty list give the same alert, and in both cases the page stays
            // put.
            if (Constants.MobileContacts == null)
            {
                await DisplayAlert("Alert", "Contact not found", "OK");
                return;
            }
            if (Constants.MobileContacts.Count == 0)
            {
                await DisplayAlert("Alert", "Contact not found", "OK");
                return;

            }
            ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionSecondPage());

        }




        /// <summary>
        /// Going back has no guard, and the Constants lists are left as they are.
        /// </summary>
        async void OnBackButtonClicked(object sender, EventArgs e)
        {
            ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionFirstPage());
        }

        async void OnNextButtonClicked(object sender, EventArgs e)
        {

            // This is the same guard as the Show button, but it leads to the contacts book page.
            if (Constants.MobileContacts == null)
            {
                await DisplayAlert("Alert", "Contact not found", "OK");
                return;
            }
            if (Constants.MobileContacts.Count == 0)
            {
                await DisplayAlert("Alert", "Contact not found", "OK");
                return;

            }


            ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionContactsCBookPage());


        }


    }
}
