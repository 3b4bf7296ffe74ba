using dorlaLio.Models;
using Plugin.FilePicker;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class belvoMextionImportPage : ContentPage
	{
        /// <summary>
        /// Records which handler just flipped the other switch in code. The other switch's handler,
        /// raised by that change, then clears the flag and returns instead of acting again.
        /// </summary>
        string IsRadio = "";
        public belvoMextionImportPage ()
		{
			InitializeComponent ();
            // An empty name means no file has been imported yet. Otherwise the counts stored by
            // the last import are shown.
            if (Constants.ExcelFileName != "")
            {
                MobileLabel.Text = Constants.ExcelMobileCount.ToString();
                EmailLabel.Text = Constants.ExcelEmailCount.ToString();
                ShowButton.IsVisible = true;
            }
            YesSwitch.IsToggled = true;
            // Not awaited, so the constructor returns while countries load and the picker fills in
            // later.
            GetCountries();
		}
        /// <summary>
        /// Each picker item is "code | name". The import recovers the code by splitting on '|' and
        /// trimming, so this format must stay in step with that parsing.
        /// </summary>
        async void GetCountries()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Loading", Acr.UserDialogs.MaskType.Clear);
            var Countries = await App.TodoManager.GetCountriesAsync(Constants.UserInfo.Agency_ID);
            foreach(Country c in Countries)
            {
                c.IsChecked = true;
                CountryPicker.Items.Add(c.country_code + " | " + c.country_name);
            }
            // Selecting the first entry gives the import a country code to validate against.
            if(CountryPicker.Items.Count>0)
                CountryPicker.SelectedIndex = 0;
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        async void OnImportButtonClicked(object sender, EventArgs e)
        {

            try
            {

                var pickedFile = await CrossFilePicker.Current.PickFile();

                // A cancelled pick skips the upload but still falls through to set the show button
                // from any earlier import.
                if (pickedFile != null)
                {
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Loading", Acr.UserDialogs.MaskType.Clear);
                    FileMast model = new FileMast();
                    model.Agent_ID = Constants.UserInfo.Agency_ID;
                    model.empId = Constants.UserInfo.Emp_ID;
                    model.filedata = pickedFile.DataArray;
                    model.FileName = pickedFile.FileName;
                    model.ptype = "";

                    // With no name, one is made from the byte count; for example, 2048 bytes gives
                    // "2048.xlsx".
                    if (model.FileName == "")
                        model.FileName = pickedFile.DataArray.Length.ToString() + ".xlsx";

                    FileMast rtn = await App.TodoManager.SaveExcelAsync(model);
                    if (rtn != null)
                    {
                        // The server's name, not the picked one, is kept. The show and next
                        // buttons and later pages depend on it being non-empty.
                        Constants.ExcelFileName = rtn.FileName;

                        String countstr = await App.TodoManager.GetExcelCountAsync(Constants.UserInfo.Agency_ID, Constants.ExcelFileName);
                        int valideOnes = 0;
                        int invalids = 0;
                        // The selected picker entry's code; throws if no countries loaded, which the
                        // catch reports as an alert.
                        string code = CountryPicker.Items[CountryPicker.SelectedIndex].Split('|')[0].Trim();
                        // The count reply may carry the mobile list after a backtick:
                        // "counts`num1~num2~...". Without a backtick, UploadContacts and
                        // ExcelMobiles are emptied, so nothing is left from an earlier import.
                        if (countstr.Contains("`"))
                        {
                            Constants.ExcelMobiles = countstr.Split('`')[1];
                            countstr = countstr.Split('`')[0];
                            string MConts = Constants.ExcelMobiles;
                            // Double quotes become spaces and only the whole string is trimmed, so
                            // each item is checked with any inner spaces left in.
                            MConts = MConts.Replace('"', ' ');
                            string[] numbers = MConts.Trim().Split('~');
                            MConts = "";
                            Constants.UploadContacts = new List<Contact_Mob>();
                            foreach (string s in numbers)
                            {
                                bool isValid = true;
                                string t = s;
                                
                                // Only '+' is removed, so the length checks below count every
                                // remaining character.
                                t = t.Replace("+", "");
                                // A number starting with the code is valid as is when at least 10
                                // characters follow the code; with code "91", "919876543210"
                                // leaves "9876543210". Otherwise, if it has at least 10 characters
                                // in all, the code is put in front, so "9112345678" becomes
                                // "919112345678".
                                if (t.StartsWith(code))
                                {
                                    if (t.Substring(code.Length).Length >= 10)
                                    {
                                        valideOnes += 1;
                                    }
                                    else
                                    {
                                        if(t.Length>=10)
                                        {
                                            t = code + t;
                                            valideOnes += 1;
                                        }
                                        else
                                        {
                                            isValid = false;
                                            invalids += 1;
                                        }
                                        
                                    }
                                }
                                else
                                {
                                    // Without the code prefix, only 10 or 11 characters pass, and
                                    // the code is put in front; with code "44", "7123456789"
                                    // becomes "447123456789". Any other length is marked invalid
                                    // and kept unchanged.
                                    if (t.Length == 10 || t.Length == 11)
                                    {
                                        t = code + t;
                                        valideOnes += 1;
                                    }
                                    else
                                    {
                                        isValid = false;
                                        invalids += 1;
                                    }
                                }
                                
                                // The stored Mobile is t, with the country code in front of a valid
                                // number. IsSelect preselects valid numbers.
                                Constants.UploadContacts.Add(
                                    new Contact_Mob() { DisplayName = "Mobile", Mobile = t, IsSelect = isValid, 
                                        GroupId = "", Email = "", EmailCount = 0, 
                                        EmailTypes = "", FirstName = "", hasEmail = "1", hasPhone = "1", Id = "0",
                                        LastName = "", MiddleName = "", MobileCount = 0, MobileTypes = "", RowContactId = ""
                                    });
                                MConts = MConts + s + "\n";
                            }
                        }
                        else
                        {
                            Constants.UploadContacts = new List<Contact_Mob>();
                            Constants.ExcelMobiles = "";
                        }

                        

                        int MobileCount = 0;
                        int EmailCount = 0;




                        // The first character is dropped before splitting on commas, so "x12,5"
                        // gives 12 mobiles and 5 emails. A value that fails to parse stays 0, and
                        // an empty reply makes Substring throw, which the catch reports.
                        string[] counts = countstr.Substring(1, countstr.Length - 1).Split(',');
                        if (counts.Count() >= 1)
                            int.TryParse(counts[0], out MobileCount);
                        if (counts.Count() >= 2)
                            int.TryParse(counts[1], out EmailCount);

                        // Stored so the constructor can show these counts when the page is opened
                        // again.
                        Constants.ExcelMobileCount = MobileCount;
                        Constants.ExcelEmailCount = EmailCount;

                        MobileLabel.Text = MobileCount.ToString();
                        EmailLabel.Text = EmailCount.ToString();
                        // These totals come from the local check above, so they can differ from
                        // the server's mobile count.
                        MobileValidsLabel.Text = "Valid Numbers: " + valideOnes.ToString() + ",  Invalid Numbers: " + invalids.ToString();
                        if (rtn.exData != null)
                        {
                            int columnCount = rtn.exData.Count();
                        }
                    }
                    // Hidden here only when a file was picked, matching the ShowLoading above; the
                    // catch hides it on failure.
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                }
                // Visibility follows whether any import, this one or an earlier one, has left a
                // file name.
                if (Constants.ExcelFileName == "")
                {
                    ShowButton.IsVisible = false;
                }
                else
                {
                    ShowButton.IsVisible = true;
                }

            }
            catch (Exception ex)
            {
                // Any failure in picking, uploading or parsing ends here, so the loading overlay
                // is closed before the message appears.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }
        /// <summary>
        /// Navigation goes through the main page, which must be a NewMainPagePage or the cast
        /// throws.
        /// </summary>
        async void OnShowButtonClicked(object sender, EventArgs e)
        {
            if (Constants.ExcelFileName == "")
            {
                await DisplayAlert("Alert", "Excel file not selected", "OK");
                return;
            }
            ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionSecondPage());
            
        }
        /// <summary>
        /// Going back needs no imported file and always opens the first page.
        /// </summary>
        async void OnBackButtonClicked(object sender, EventArgs e)
        {
            ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionFirstPage());
        }
        /// <summary>
        /// Same guard as the show button, since the contacts page reads what the import stored.
        /// </summary>
        async void OnNextButtonClicked(object sender, EventArgs e)
        {
            if (Constants.ExcelFileName == "")
            {
                await DisplayAlert("Alert", "Excel file not selected", "OK");
                return;
            }
            ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionContactsCBookPage());
        }

        /// <summary>
        /// Turning Yes on while No is on sets IsRadio to "Yes" and turns No off; the No handler
        /// this raises sees "Yes", clears it and returns. Turning Yes off does nothing, so both
        /// switches can end up off.
        /// </summary>
        private async void YesSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            if (IsRadio == "No")
            {
                IsRadio = "";
                return;
            }

            if (NoSwitch.IsToggled)
            {
                IsRadio = "Yes";
                NoSwitch.IsToggled = false;
                YesGrid.IsVisible = true;
                NoGrid.IsVisible = false;
            }
        }

        /// <summary>
        /// Mirrors the Yes handler. With Yes on, turning No on sets "No" and turns Yes off, whose
        /// handler clears the flag and returns. It then shows NoGrid instead of YesGrid.
        /// </summary>
        private async void NoSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            if (IsRadio == "Yes")
            {
                IsRadio = "";
                return;
            }

            if (YesSwitch.IsToggled)
            {
                IsRadio = "No";
                YesSwitch.IsToggled = false;
                NoGrid.IsVisible = true;
                YesGrid.IsVisible = false;
            }
        }
    }
}
