using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using dorlaLio.Models;
using PhoneHost;
using Xamarin.Forms;
using Xunit;

namespace dorlaLio.Tests
{
    /// <summary>The first invitation page, and sending by each source and by voice.</summary>
    public class InvitationTests
    {
        /// <summary>
        /// Takes the last campaign of the sent list for id 1, so it must be called right after
        /// Harness.Send finishes, while the campaign just sent is still the last one.
        /// </summary>
        static SMS_Campaign LastSent() => Harness.Await(App.TodoManager.GetSMS_CampaignSentAsync(1)).Last();

        /// <summary>
        /// Formats each recipient as "number status", for example "919812300002 Send", so a whole
        /// campaign can be compared with one string array in recipient order.
        /// </summary>
        static string[] Numbers(SMS_Campaign campaign) =>
            Harness.Await(App.TodoManager.GetSMS_CampaignMobilesAsync(campaign.CampaignID)).Select(n => n.MobileNo + " " + n.DeliveryStatus).ToArray();

        [Fact]
        public void FirstPage_RequiresTypeAndSource_KeepsSourcesExclusive_AndSavesDefaults()
        {
            using (var phone = new Harness())
            {
                phone.LogIn();
                Harness.Main.NavigateTo(new belvoMextionFirstPage());
                var first = Harness.WaitFor<belvoMextionFirstPage>();
                // The page opens with SMS and the phone contacts source already switched on.
                Assert.True(Harness.Named<Switch>(first, "SMSSwitch").IsToggled);
                Assert.True(Harness.Named<Switch>(first, "ByContactsSwitch").IsToggled);

                // With every invitation type off, Next is refused before any source check runs.
                Harness.Named<Switch>(first, "SMSSwitch").IsToggled = false;
                Harness.Tap(first, "NextButton");
                Harness.WaitAlert("Invitation type not selected");
                // Voice alone is a valid type, so the next refusal is about the missing source
                // instead.
                Harness.Named<Switch>(first, "VoiceSwitch").IsToggled = true;
                Harness.Named<Switch>(first, "ByContactsSwitch").IsToggled = false;
                Harness.Tap(first, "NextButton");
                Harness.WaitAlert("Contacts type not selected");

                Harness.Named<Switch>(first, "ByContactBookSwitch").IsToggled = true;
                Harness.Named<Switch>(first, "ByImportSwitch").IsToggled = true;
                // Source switches exclude each other: turning import on switches the contact book
                // off.
                Assert.False(Harness.Named<Switch>(first, "ByContactBookSwitch").IsToggled);
                Harness.Named<Switch>(first, "SMSSwitch").IsToggled = true;
                Harness.Tap(first, "NextButton");
                Harness.WaitFor<belvoMextionImportPage>();
                // Moving on stores the chosen source as the saved default.
                Assert.Equal("Import", App.Database.Get_Defaults().ContactsType);

                // The constants are set to other values here; the asserts below show that a new
                // first page ignores them, takes its switches from the saved defaults and writes
                // them back, joining both types as "SMS,Voice".
                Constants.First_ContactsType = "Contacts";
                Constants.First_InvitationType = "SMS";
                var again = new belvoMextionFirstPage();
                Assert.True(Harness.Named<Switch>(again, "ByImportSwitch").IsToggled);
                Assert.False(Harness.Named<Switch>(again, "ByContactsSwitch").IsToggled);
                Assert.True(Harness.Named<Switch>(again, "SMSSwitch").IsToggled && Harness.Named<Switch>(again, "VoiceSwitch").IsToggled);
                Assert.Equal("SMS,Voice", Constants.First_InvitationType);
            }
        }

        [Fact]
        public void PhoneContacts_ImportValidateSelectSaveCategoryAndSend()
        {
            // The contacts JSON holds five entries: one number given with and without a plus, one
            // number shared by two Bina entries, and a five-digit number.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "[{\"DisplayName\":\"Anil\",\"Mobile\":\"919812300001\",\"Email\":\"anil@example.com\"}," +
                "{\"DisplayName\":\"Anil again\",\"Mobile\":\"+919812300001\"},{\"DisplayName\":\"Bina\",\"Mobile\":\"9812300002\"}," +
                "{\"DisplayName\":\"Short\",\"Mobile\":\"12345\"},{\"DisplayName\":\"Bina work\",\"Mobile\":\"9812300002\"}]");
            Environment.SetEnvironmentVariable(Devices.ContactsFileVariable, file);
            using (var phone = new Harness())
            {
                phone.LogIn();
                Harness.Invite(new[] { "SMSSwitch" }, "ByContactsSwitch");
                var contacts = Harness.WaitFor<belvoMextionContactsPage>();
                // The country list has to load before importing, because numbers are checked
                // against the selected country.
                Assert.True(Phone.RunUntil(() => Harness.Named<Picker>(contacts, "CountryPicker").Items.Count == 2));
                Harness.Tap(contacts, "ImportButton");
                // The five entries come down to three numbers, two valid and one invalid, which
                // MobileLabel's total of 3 confirms.
                Assert.True(Phone.RunUntil(() => Harness.Named<Label>(contacts, "MobileValidsLabel").Text == "Valid Numbers: 2,  Invalid Numbers: 1"));
                Assert.Equal("3", Harness.Named<Label>(contacts, "MobileLabel").Text);

                Harness.Tap(contacts, "ShowButton");
                Harness.WaitFor<belvoMextionSecondPage>();
                // Only the text SMS tab is shown because voice was not chosen.
                Assert.Single(((TabbedPage)Harness.Shown).Children);
                var list = Harness.Tab<TextSMSTabPage>();
                var count = Harness.Named<Label>(list, "ContactsLabel");
                // The label reads selected/total; the valid numbers start selected, giving 2/3,
                // and each All tap turns every selectable row off or back on.
                Assert.Equal("2/3", count.Text);
                Harness.Toolbar(list, "All");
                Assert.Equal("0/3", count.Text);
                Harness.Toolbar(list, "All");
                Assert.Equal("2/3", count.Text);
                var switches = Harness.All<Switch>(Harness.Named<View>(list, "dgrid")).ToList();
                switches[2].IsToggled = true;
                // The third row is the invalid number and will not stay selected.
                Assert.False(switches[2].IsToggled);
                switches[0].IsToggled = false;
                Assert.Equal("1/3", count.Text);
                // Search narrows the grid to the Bina row but leaves the selected count at 1/3, so
                // filtering does not deselect.
                Harness.Named<SearchBar>(list, "SearchEntry").Text = "bin";
                Assert.Single(Harness.All<Switch>(Harness.Named<View>(list, "dgrid")));
                Assert.Equal("1/3", count.Text);
                Harness.Tap(list, "NextButton");

                var categories = Harness.WaitFor<belvoMextionContactsCBookPage>();
                Harness.Tap(categories, "NextButton");
                // Next is refused while no category is chosen; the two category switches only
                // appear once loading ends, hence the wait.
                Harness.WaitAlert("Contact Categories not selected");
                Assert.True(Phone.RunUntil(() => Harness.All<Switch>(categories).Count() == 2));
                foreach (var s in Harness.All<Switch>(categories))
                    s.IsToggled = true;
                Harness.Tap(categories, "NextButton");
                // Saving new contacts needs exactly one category.
                Harness.WaitAlert("Select One Contact Category Only");
                Harness.All<Switch>(categories).First().IsToggled = false;
                Harness.Tap(categories, "NextButton");
                // With the first switch off, the remaining category's id is kept for saving the
                // contacts.
                Assert.Equal("7", Constants.SaveContactCategory);

                var message = Harness.Tab<TextSMS3TabPage>();
                var templates = Harness.Named<Picker>(message, "TemplatePicker");
                Assert.True(Phone.RunUntil(() => templates.ItemsSource != null));
                templates.SelectedIndex = 0;
                // Picking a template copies its message into the editor.
                Assert.Equal("You are invited to our wedding on Sunday.", Harness.Named<Editor>(message, "MessageEntry").Text);
                // The switch and a name save the message as a new template on Next, which the
                // asserts at the end confirm.
                Harness.Named<Switch>(message, "TemplateSwitch").IsToggled = true;
                Harness.Named<Entry>(message, "TemplateNameEntry").Text = "Sunday";
                Harness.Tap(message, "NextButton");

                var final = Harness.WaitFor<belvoMextionFinalPage>();
                // One selected number with a one-part message needs one credit out of 500.
                Assert.True(Phone.RunUntil(() => Harness.Named<Label>(final, "TextSMSAvailLabel").Text == "500"));
                Assert.Equal("1", Harness.Named<Label>(final, "TextSMSReqLabel").Text);
                Harness.Until(() => Harness.Named<Picker>(final, "SenderIdPicker").Items.Count == 2, "two sender ids");
                Harness.Tap(final, "NextButton");
                // Next refuses to send until a sender id is picked; Harness.Send then finishes the
                // send and waits for the success alert.
                Harness.WaitAlert("Text SMS Sender Id not selected");
                Harness.Send("Text SMS messages send successfully");

                var sent = LastSent();
                // Only Bina stayed selected, and her ten-digit number goes out with 91 in front.
                Assert.Equal(new[] { "919812300002 Send" }, Numbers(sent));
                Assert.Equal("BELVOM", sent.SenderID);
                Assert.Contains(Harness.Await(App.TodoManager.GetSMSTemplatesAsync(1)), t => t.TemplateName == "Sunday");
                // The saved category now holds four contacts; the count comes back as a quoted
                // string, hence the Trim.
                Assert.Equal("4", Harness.Await(App.TodoManager.GetContactCountAsync(1, "7")).Trim('"'));
            }
            // Cleared so that later harnesses in the same process do not read this contacts file.
            Environment.SetEnvironmentVariable(Devices.ContactsFileVariable, null);
        }

        [Fact]
        public void ContactBook_ChooseCategories_SendsToTheirContacts()
        {
            using (var phone = new Harness())
            {
                phone.LogIn();
                // Categories come back in the order Family, Friends.
                Harness.Invite(new[] { "SMSSwitch" }, "ByContactBookSwitch");
                var book = Harness.WaitFor<belvoMextionContactBookPage>();
                var list = Harness.Named<ListView>(book, "lstView");
                Assert.True(Phone.RunUntil(() => list.ItemsSource != null));
                var categories = list.ItemsSource.Cast<ContactCategories>().ToList();
                Assert.Equal(new[] { "Family", "Friends" }, categories.Select(c => c.Emp_Type));
                // All checks every category; None clears them again, so the following Next is
                // refused.
                Harness.Toolbar(book, "All");
                Assert.All(categories, c => Assert.True(c.IsChecked));
                Harness.Toolbar(book, "None");
                Harness.Tap(book, "NextButton");
                Harness.WaitAlert("Contact Categories not selected");
                // Selecting a row toggles its check, so selecting both rows checks both; the
                // chosen ids are stored with a trailing comma each, as in "3,7,".
                list.SelectedItem = categories[0];
                list.SelectedItem = categories[1];
                Harness.Tap(book, "NextButton");
                Assert.Equal("3,7,", Constants.ContactCategorySelected);

                Harness.Message("Party at eight");
                var final = Harness.WaitFor<belvoMextionFinalPage>();
                // The two categories hold four contacts between them, so four credits are needed
                // and four numbers are sent.
                Assert.True(Phone.RunUntil(() => Harness.Named<Label>(final, "TextSMSReqLabel").Text == "4"));
                Harness.Send("Text SMS messages send successfully");
                Assert.Equal(4, Numbers(LastSent()).Length);
            }
        }

        [Fact]
        public void TypedNumbers_AddedByHand_AreSentAsTyping()
        {
            using (var phone = new Harness())
            {
                phone.LogIn();
                Harness.Invite(new[] { "SMSSwitch" }, "ByTypeNumbersSwitch");
                var typed = Harness.WaitFor<TextSMSTypePage>();
                Harness.Tap(typed, "NextButton");
                // Next with an empty typed list is refused.
                Harness.WaitAlert("Mobile Numbers not found");
                Harness.Toolbar(typed, "New");
                // New opens an overlay for typing a number; OK adds the number and selects it,
                // giving 1/1.
                Assert.True(Harness.Named<ContentView>(typed, "overlay").IsVisible);
                Harness.Named<Entry>(typed, "EnteredName").Text = "919811122233";
                Harness.TapText(typed, "OK");
                Assert.Equal("1/1", Harness.Named<Label>(typed, "ContactsLabel").Text);
                Harness.Tap(typed, "NextButton");
                // BackToListAll returns to the list tab before its Next; then a new category is
                // named, and the typed contact is saved under it, as the last assert checks.
                Harness.Tap(Harness.BackToListAll<TextSMSTabPage>(), "NextButton");
                Harness.NewCategory("Neighbours");
                Harness.Message("Welcome party");
                Harness.Send("Text SMS messages send successfully");
                Assert.Equal(new[] { "919811122233 Send" }, Numbers(LastSent()));
                Assert.Contains(Harness.Await(App.TodoManager.GetContactCategoriesAsync(1)), c => c.Emp_Type == "Neighbours");
            }
        }

        [Fact]
        public void ExcelImport_UploadsWorkbook_CountsAndValidatesNumbers_AndSends()
        {
            // A GUID in the name keeps this workbook path from clashing with other files in the
            // temp folder.
            string file = Path.Combine(Path.GetTempPath(), "guests-" + Guid.NewGuid() + ".xlsx");
            using (var book = new XLWorkbook())
            {
                var sheet = book.AddWorksheet("Guests");
                // Row 1 is a header; column A holds three mobiles and column B holds one email.
                sheet.Cell(1, 1).Value = "Mobile";
                sheet.Cell(1, 2).Value = "Email";
                sheet.Cell(2, 1).Value = "919812311111";
                sheet.Cell(3, 1).Value = "9812322222";
                sheet.Cell(4, 1).Value = "12345";
                sheet.Cell(2, 2).Value = "guest@example.com";
                book.SaveAs(file);
            }
            using (var phone = new Harness())
            {
                phone.LogIn();
                Harness.Invite(new[] { "SMSSwitch" }, "ByImportSwitch");
                var import = Harness.WaitFor<belvoMextionImportPage>();
                Assert.True(Phone.RunUntil(() => Harness.Named<Picker>(import, "CountryPicker").Items.Count == 2));
                Harness.Tap(import, "NextButton");
                Harness.WaitAlert("Excel file not selected");

                // While this variable is set, the file picker returns the workbook path.
                Environment.SetEnvironmentVariable(Plugin.FilePicker.FilePickerImplementation.PickFileVariable, file);
                Harness.Named<Picker>(import, "CountryPicker").SelectedIndex = 1;
                Harness.Tap(import, "ImportButton");
                // Country index 1 leaves only one number valid and index 0 accepts two, so
                // validity depends on the picked country and is worked out again on each import.
                Harness.Until(() => Harness.Named<Label>(import, "MobileValidsLabel").Text == "Valid Numbers: 1,  Invalid Numbers: 2", "checked against the picked country");
                Harness.Named<Picker>(import, "CountryPicker").SelectedIndex = 0;
                Harness.Tap(import, "ImportButton");
                Harness.Until(() => Harness.Named<Label>(import, "MobileValidsLabel").Text == "Valid Numbers: 2,  Invalid Numbers: 1", "workbook imported");
                Environment.SetEnvironmentVariable(Plugin.FilePicker.FilePickerImplementation.PickFileVariable, null);
                // Three mobiles and one email are counted, with the header row excluded.
                Assert.Equal("3", Harness.Named<Label>(import, "MobileLabel").Text);
                Assert.Equal("1", Harness.Named<Label>(import, "EmailLabel").Text);
                Harness.Tap(import, "NextButton");

                Harness.NewCategory("Guests");
                Harness.Message("See you there");
                Harness.Send("Text SMS messages send successfully");
                // The ten-digit number goes out with 91 in front, matching the first number's
                // form.
                Assert.Equal(new[] { "919812311111 Send", "919812322222 Send" }, Numbers(LastSent()));

                string api = Constants.Url;
                // Pointing the API at a missing path makes the country list fail to load; the wait
                // checks that Loading turns off instead of staying on.
                Constants.Url = phone.ServerUrl + "/missing/";
                Harness.Invite(new[] { "SMSSwitch" }, "ByImportSwitch");
                var again = Harness.WaitFor<belvoMextionImportPage>();
                Harness.Until(() => !Harness.Loading, "countries failed to load");
                Constants.Url = api;
                // The alert count is taken first, so any new alert proves that the import reported
                // an error instead of doing nothing.
                int alerts = Phone.Alerts.Count;
                Environment.SetEnvironmentVariable(Plugin.FilePicker.FilePickerImplementation.PickFileVariable, file);
                Harness.Tap(again, "ImportButton");
                Harness.Until(() => Phone.Alerts.Count > alerts, "import error shown");
                Environment.SetEnvironmentVariable(Plugin.FilePicker.FilePickerImplementation.PickFileVariable, null);
                Assert.False(Harness.Loading);
            }
            File.Delete(file);
        }

        [Fact]
        public void Voice_RecordPlayUploadAndSendAVoiceCampaign()
        {
            using (var phone = new Harness())
            {
                phone.LogIn();
                // TypeNumbers walks the wizard with voice only and one typed number.
                Harness.TypeNumbers(new[] { "VoiceSwitch" }, "919811122244");
                Harness.Tap(Harness.BackToListAll<VoiceSMSTabPage>(), "NextButton");
                Harness.WaitFor<belvoMextionThirdPage>();

                var voice = Harness.Tab<VoiceSMS3TabPage>();
                // Only the voice audio tab appears, because SMS was not chosen.
                Assert.Single(((TabbedPage)Harness.Shown).Children);
                Harness.Tap(voice, "NextButton");
                Harness.WaitAlert("Audio file not found");
                // Two taps on the record button start and stop recording; about 1.2 seconds gives
                // a duration of 1, checked both on the label and in the WAV data.
                Harness.Tap(voice, "RecordButton");
                Harness.Settle(1.2);
                Harness.Tap(voice, "RecordButton");
                Assert.True(Phone.RunUntil(() => Constants.RecordAudioFile != ""));
                // The saved recording's path is shown as an alert.
                Harness.WaitAlert(Constants.RecordAudioFile);
                Assert.Equal("Duration: 1", Harness.Named<Label>(voice, "AudioDurationLabel").Text);
                Assert.Equal(1, Devices.WavSeconds(File.ReadAllBytes(Constants.RecordAudioFile)));
                Harness.Tap(voice, "PlayButton");
                string recorded = Constants.RecordAudioFile;
                // The browse and record switches exclude each other.
                Harness.Named<Switch>(voice, "BrowseSwitch").IsToggled = true;
                Assert.False(Harness.Named<Switch>(voice, "RecordSwitch").IsToggled);
                Environment.SetEnvironmentVariable(Plugin.FilePicker.FilePickerImplementation.PickFileVariable, recorded);
                Harness.Tap(voice, "BrowseButton");
                // Picking the recording through the browser stores it under a new path with
                // identical bytes.
                Harness.Until(() => Constants.RecordAudioFile != recorded, "browsed file kept");
                Environment.SetEnvironmentVariable(Plugin.FilePicker.FilePickerImplementation.PickFileVariable, null);
                Assert.Equal(File.ReadAllBytes(recorded), File.ReadAllBytes(Constants.RecordAudioFile));
                Harness.Tap(voice, "NextButton");

                var final = Harness.WaitFor<belvoMextionFinalPage>();
                // 50 voice credits are available, and one is needed for one number.
                Assert.True(Phone.RunUntil(() => Harness.Named<Label>(final, "VoiceSMSAvailLabel").Text == "50"));
                Assert.Equal("1", Harness.Named<Label>(final, "VoiceSMSReqLabel").Text);
                string audio = Path.GetFileName(Constants.RecordAudioFile);
                Harness.Send("Voice SMS messages send successfully", pickSender: false);
                var sent = LastSent();
                // For a voice campaign, the audio file name is stored in the field that holds the
                // sender id for text campaigns.
                Assert.Equal(audio, sent.SenderID);
                Assert.Equal(new[] { "919811122244 Send" }, Numbers(sent));
                // The balance reads remaining|used: 50 less one gives 49|1, and after four more
                // numbers it reads 45|5.
                Assert.Equal("49|1", Harness.Await(App.TodoManager.GetVoiceBalanceAsync(1)).Trim('"'));

                // Clearing the alerts removes the first success alert before the second send waits
                // for the same text.
                Phone.Alerts.Clear();
                Harness.Invite(new[] { "VoiceSwitch" }, "ByContactBookSwitch");
                // AllCategories selects every contact book category, four contacts in all.
                Harness.AllCategories();
                Harness.Tap(Harness.Tab<VoiceSMS3TabPage>(), "NextButton");
                Harness.Send("Voice SMS messages send successfully", pickSender: false);
                Assert.Equal(4, Numbers(LastSent()).Length);
                Assert.Equal("45|5", Harness.Await(App.TodoManager.GetVoiceBalanceAsync(1)).Trim('"'));
            }
        }
    }
}
