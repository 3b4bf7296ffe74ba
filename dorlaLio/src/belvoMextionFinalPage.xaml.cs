using Acr.UserDialogs;
using dorlaLio.Models;
using Plugin.FilePicker;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class belvoMextionFinalPage : ContentPage
    {
        /// <summary>
        /// Balances (…Avail) and recipient counts (…Req) per channel; the counts hold recipients
        /// only, and ReqTime is applied wherever a message total is needed.
        /// </summary>
        int SMSAvail;
        int SMSReq;
        int VoiceAvail;
        int VoiceReq;
        /// <summary>How many messages each contact's text takes once converted; 1 for English.</summary>
        decimal ReqTime = 1;
        /// <summary>
        /// Holds "Now" or "Schedule" while one switch handler flips the other switch, so the
        /// Toggled event that flip raises is swallowed; "" otherwise.
        /// </summary>
        string IsRadio = "";

        public belvoMextionFinalPage()
        {
            InitializeComponent();
            this.NowSwitch.IsToggled = true;
            GetBalance();

            foreach (string strCat in Constants.UserInfo.Categories.Split('|'))
            {
                LanguagePicker.Items.Add(strCat);
            }
            if (LanguagePicker.Items.Count > 0)
            {
                // Selecting index 0 raises LanguagePicker_SelectedIndexChanged. That can run
                // before GetBalance has set SMSReq and VoiceReq, and in that case the labels are
                // written with 0 until GetBalance writes them again with ReqTime.
                LanguagePicker.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Runs as async void, so the constructor continues at the first await. Each channel that
        /// First_InvitationType contains gets its balance and required count; each channel it lacks
        /// has its three labels hidden. Required counts are multiplied by ReqTime as it stands when
        /// that line runs.
        /// </summary>
        private async void GetBalance()
        {
            UserDialogs.Instance.ShowLoading("Loading", MaskType.Black);
            if (Constants.First_InvitationType.Contains("SMS"))
            {
                string oSMSBal = await App.TodoManager.GetSMSBalanceAsync(Constants.UserInfo.Agency_ID);
                if (oSMSBal.Contains("|"))
                {
                    // Drops the first and last characters, splits on '|' and parses the first
                    // field; for a reply "500|x" with quotes around it, SMSAvail becomes 500. A
                    // failed parse leaves 0, and a reply without '|' leaves SMSAvail and its label
                    // untouched.
                    Int32.TryParse(oSMSBal.Substring(1, oSMSBal.Length - 2).Split('|')[0], out SMSAvail);
                    TextSMSAvailLabel.Text = SMSAvail.ToString();
                }

                // "Contacts", "Type" and "Import" all count the selected UploadContacts entries;
                // only "ContactsBook" asks the server for a category count.
                if (Constants.First_ContactsType == "Contacts" | Constants.First_ContactsType == "Type")
                {
                    SMSReq = Constants.UploadContacts.Where(m => m.IsSelect == true).Count();
                    TextSMSReqLabel.Text = (SMSReq * ReqTime).ToString();
                }
                else if (Constants.First_ContactsType == "Import")
                {
                    SMSReq = Constants.UploadContacts.Where(m => m.IsSelect == true).Count();
                    TextSMSReqLabel.Text = (SMSReq * ReqTime).ToString();
                }
                else if (Constants.First_ContactsType == "ContactsBook")
                {
                    string oSMSReq = await App.TodoManager.GetContactCountAsync(Constants.UserInfo.Emp_ID, Constants.ContactCategorySelected);
                    // Quotes are turned into spaces and trimmed, so a reply of "42" in quotes
                    // gives 42; Convert.ToInt32 throws if what is left is not a whole number.
                    oSMSReq = oSMSReq.Replace('"', ' ');
                    SMSReq = Convert.ToInt32(oSMSReq.Trim());
                    TextSMSReqLabel.Text = (SMSReq * ReqTime).ToString();
                }

                List<SenderIDs> lstIds = await App.TodoManager.GetSenderIdsAsync(Constants.UserInfo.Emp_ID);
                foreach (SenderIDs ids in lstIds)
                {
                    SenderIdPicker.Items.Add(ids.SenderID);
                }
                // A single sender ID is picked automatically; with several, the user must choose,
                // and OnNextButtonClicked stops while none is selected.
                if (lstIds.Count == 1)
                {
                    SenderIdPicker.SelectedIndex = 0;
                }
            }
            else
            {
                TextSMSLabel.IsVisible = false;
                TextSMSReqLabel.IsVisible = false;
                TextSMSAvailLabel.IsVisible = false;
            }

            // Voice repeats the text steps with its own balance call but the same recipient count
            // sources.
            if (Constants.First_InvitationType.Contains("Voice"))
            {
                string oVoiceBal = await App.TodoManager.GetVoiceBalanceAsync(Constants.UserInfo.Agency_ID);
                if (oVoiceBal.Contains("|"))
                {
                    Int32.TryParse(oVoiceBal.Substring(1, oVoiceBal.Length - 2).Split('|')[0], out VoiceAvail);
                    VoiceSMSAvailLabel.Text = VoiceAvail.ToString();
                }

                if (Constants.First_ContactsType == "Contacts" | Constants.First_ContactsType == "Type")
                {
                    VoiceReq = Constants.UploadContacts.Where(m => m.IsSelect == true).Count();
                    VoiceSMSReqLabel.Text = (VoiceReq * ReqTime).ToString();
                }
                else if (Constants.First_ContactsType == "Import")
                {
                    VoiceReq = Constants.UploadContacts.Where(m => m.IsSelect == true).Count();
                    VoiceSMSReqLabel.Text = (VoiceReq * ReqTime).ToString();
                }
                else if (Constants.First_ContactsType == "ContactsBook")
                {
                    string oVoiceReq = await App.TodoManager.GetContactCountAsync(Constants.UserInfo.Emp_ID, Constants.ContactCategorySelected);
                    oVoiceReq = oVoiceReq.Replace('"', ' ');
                    VoiceReq = Convert.ToInt32(oVoiceReq.Trim());
                    VoiceSMSReqLabel.Text = (VoiceReq * ReqTime).ToString();
                }
            }
            else
            {
                VoiceSMSLabel.IsVisible = false;
                VoiceSMSReqLabel.IsVisible = false;
                VoiceSMSAvailLabel.IsVisible = false;
            }

            // Email has no balance or count lookup here; its labels are only hidden when the
            // channel is absent.
            if (!Constants.First_InvitationType.Contains("Email"))
            {
                EmailLabel.IsVisible = false;
                EmailReqLabel.IsVisible = false;
                EmailAvailLabel.IsVisible = false;
            }
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// NowSwitch and ScheduleSwitch behave like a radio pair only when one is turned on while
        /// the other is on. Turning either off by hand changes nothing else.
        /// </summary>
        private async void NowSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            if (IsRadio == "Schedule")
            {
                IsRadio = "";
                return;
            }
            // Turning Now on while Schedule is on: IsRadio is set before ScheduleSwitch is
            // cleared, so ScheduleSwitch_Toggled sees "Now", resets it and returns.
            if (this.ScheduleSwitch.IsToggled)
            {
                IsRadio = "Now";
                this.ScheduleSwitch.IsToggled = false;
                DateLabel.IsVisible = false;
                TimeLabel.IsVisible = false;
                ScheduleDatePicker.IsVisible = false;
                ScheduleTimePicker.IsVisible = false;
            }
        }

        private async void ScheduleSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            if (IsRadio == "Now")
            {
                IsRadio = "";
                return;
            }
            // Mirror of NowSwitch_Toggled: turning Schedule on clears NowSwitch, whose handler
            // then resets IsRadio, and the date and time pickers are shown.
            if (this.NowSwitch.IsToggled)
            {
                IsRadio = "Schedule";
                this.NowSwitch.IsToggled = false;
                DateLabel.IsVisible = true;
                TimeLabel.IsVisible = true;
                ScheduleDatePicker.IsVisible = true;
                ScheduleTimePicker.IsVisible = true;
            }
        }

        private async void LanguagePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Overwrites the required labels but not SMSReq or VoiceReq; ReqTime keeps the factor,
            // and OnNextButtonClicked compares the multiplied text count with the balance.
            string lang = LanguagePicker.Items[LanguagePicker.SelectedIndex];
            string oJoinChar = "";
            // For English no conversion is fetched and oJoinChar stays empty, so the ratio below
            // is 0 and ReqTime falls back to 1.
            if (lang != "English")
            {
                oJoinChar = await App.TodoManager.GetUnicodeSMSAsync(lang, Constants.TextMessage);
                oJoinChar = oJoinChar.Replace('"', ' ').Trim();
            }

            // Decimal division keeps the fraction: a 200-character converted text gives 1.25,
            // ceiling 2, so 30 recipients need 60 messages.
            decimal oRes = Convert.ToDecimal(oJoinChar.Length) / 160;
            decimal oReqTime = Math.Ceiling(oRes);
            ReqTime = oReqTime > 1 ? oReqTime : 1;

            // Labels use the unclamped oReqTime; when it is 0 or 1 the raw recipient counts are
            // shown.
            if (oReqTime > 1)
            {
                TextSMSReqLabel.Text = (SMSReq * oReqTime).ToString();
                VoiceSMSReqLabel.Text = (VoiceReq * oReqTime).ToString();
            }
            else
            {
                TextSMSReqLabel.Text = SMSReq.ToString();
                VoiceSMSReqLabel.Text = VoiceReq.ToString();
            }
        }

        async void OnBackButtonClicked(object sender, EventArgs e)
        {
            // Application.Current.MainPage must be a NewMainPagePage, or this cast throws.
            NewMainPagePage owner = (NewMainPagePage)Application.Current.MainPage;
            owner.NavigateTo(new belvoMextionThirdPage());
        }

        /// <summary>
        /// All balance and sender checks run before anything is uploaded or sent; each failing
        /// check shows an alert and returns with no server call.
        /// </summary>
        async void OnNextButtonClicked(object sender, EventArgs e)
        {
            if (Constants.First_InvitationType.Contains("SMS"))
            {
                // Uses the multiplied total: 30 recipients × ReqTime 2 against a balance of 50
                // gives 60 > 50, so the send stops.
                if (SMSReq * ReqTime > SMSAvail)
                {
                    await DisplayAlert("Alert", "In sufficient Text SMS credits in your account, need to buy to proceed", "OK");
                    return;
                }

                if (SenderIdPicker.SelectedIndex == -1)
                {
                    await DisplayAlert("Alert", "Text SMS Sender Id not selected", "OK");
                    return;
                }
            }

            if (Constants.First_InvitationType.Contains("Voice"))
            {
                if (VoiceReq > VoiceAvail)
                {
                    await DisplayAlert("Alert", "In sufficient Voice SMS credits in your account, need to buy to proceed", "OK");
                    return;
                }

                string oExt = Path.GetExtension(Constants.RecordAudioFile);
                byte[] oAudioBytes = DependencyService.Get<IRecordAudio>().AudioFileBytes(Constants.RecordAudioFile);

                // The recorded audio is uploaded before any send call; when AudioFileBytes returns
                // null the upload is skipped and sending still goes on.
                if (oAudioBytes != null)
                {
                    UserDialogs.Instance.ShowLoading("Sending", MaskType.Black);
                    FileMast oFile = new FileMast();
                    oFile.Agent_ID = Constants.UserInfo.Agency_ID;
                    oFile.empId = Constants.UserInfo.Emp_ID;
                    oFile.filedata = oAudioBytes;
                    oFile.FileName = Path.GetFileName(Constants.RecordAudioFile);
                    oFile.ptype = "";

                    if (oFile.FileName == "")
                    {
                        oFile.FileName = "." + oExt;
                    }

                    await App.TodoManager.SaveVoiceAsync(oFile);
                    UserDialogs.Instance.HideLoading();
                }
            }

            string lstContacts = "";
            string lstContactsNames = "";

            // Builds comma-separated mobiles, and for "Contacts" and "Type" also mobile`name pairs
            // joined by '~'; two contacts give "111,222" and "111`A~222`B". "Import" collects
            // mobiles only.
            if (Constants.First_ContactsType == "Contacts" | Constants.First_ContactsType == "Import" | Constants.First_ContactsType == "Type")
            {
                foreach (Contact_Mob cnt in Constants.UploadContacts.Where(m => m.IsSelect == true))
                {
                    lstContacts = lstContacts + cnt.Mobile + ",";
                    if (Constants.First_ContactsType == "Contacts" | Constants.First_ContactsType == "Type")
                    {
                        lstContactsNames = lstContactsNames + cnt.Mobile + "`" + cnt.DisplayName + "~";
                    }
                }
                // Each loop appends a trailing separator, so the last character is cut once the
                // string is non-empty.
                if (lstContacts.Length > 0)
                {
                    lstContacts = lstContacts.Substring(0, lstContacts.Length - 1);
                }
                if ((Constants.First_ContactsType == "Contacts" | Constants.First_ContactsType == "Type") && lstContactsNames.Length > 0)
                {
                    lstContactsNames = lstContactsNames.Substring(0, lstContactsNames.Length - 1);
                }
            }

            bool IsSMSSend = false;
            bool IsVoiceSend = false;
            string SMS_Result = "";
            if (Constants.First_InvitationType.Contains("SMS"))
            {
                DateTime schDate = System.DateTime.Now.Date;
                DateTime schTime = System.DateTime.Now;
                // Defaults to today and the current time; when scheduled, the picker date at
                // midnight plus the picker's hours and minutes, with seconds dropped.
                if (ScheduleSwitch.IsToggled)
                {
                    schDate = ScheduleDatePicker.Date.Date;
                    schTime = schDate.AddHours(ScheduleTimePicker.Time.Hours);
                    schTime = schTime.AddMinutes(ScheduleTimePicker.Time.Minutes);
                }

                string lang = LanguagePicker.Items[LanguagePicker.SelectedIndex];
                UserDialogs.Instance.ShowLoading("Sending", MaskType.Black);

                if (lang != "English")
                {
                    // Constants.TextMessage is replaced by the converted text, and the voice send
                    // further down passes this same converted text.
                    Constants.TextMessage = await App.TodoManager.GetUnicodeSMSAsync(lang, Constants.TextMessage);
                    Constants.TextMessage = Constants.TextMessage.Replace('"', ' ').Trim();
                }

                string fileNames = "";
                // With no uploaded contacts only the Excel file name is sent; otherwise "Mobiles~"
                // + file name + "~" + the mobiles list.
                if (Constants.First_ContactsType == "Import")
                {
                    if (Constants.UploadContacts.Count == 0)
                    {
                        fileNames = Constants.ExcelFileName;
                    }
                    else
                    {
                        fileNames = "Mobiles~" + Constants.ExcelFileName + "~" + lstContacts;
                    }
                }

                // When a category is to be saved, the language argument carries
                // "language|category|names"; for "Import" the names part is empty.
                if ((Constants.First_ContactsType == "Contacts" | Constants.First_ContactsType == "Import" | Constants.First_ContactsType == "Type") && Constants.SaveContactCategory != "")
                {
                    lang = lang + "|" + Constants.SaveContactCategory + "|" + lstContactsNames;
                }

                string TempName = "Mobile";
                if (Constants.TemplateName != "")
                {
                    TempName = TempName + "~" + Constants.TemplateName;
                }

                // The first argument picks the recipient source: "typing" sends the mobiles list,
                // "excel" the fileNames string, "cb" the selected contact category. SelectedIndex
                // is valid here because the sender check above returned on -1.
                if (Constants.First_ContactsType == "Contacts" | Constants.First_ContactsType == "Type")
                {
                    SMS_Result = await App.TodoManager.SendSMSAsync("typing"
                        , Constants.TextMessage
                        , SenderIdPicker.Items[SenderIdPicker.SelectedIndex]
                        , schDate
                        , schTime
                        , lstContacts
                        , Constants.UserInfo.Emp_ID
                        , TempName
                        , lang);
                }
                else if (Constants.First_ContactsType == "Import")
                {
                    SMS_Result = await App.TodoManager.SendSMSAsync("excel"
                        , Constants.TextMessage
                        , SenderIdPicker.Items[SenderIdPicker.SelectedIndex]
                        , schDate
                        , schTime
                        , fileNames
                        , Constants.UserInfo.Emp_ID
                        , TempName
                        , lang);
                }
                else if (Constants.First_ContactsType == "ContactsBook")
                {
                    SMS_Result = await App.TodoManager.SendSMSAsync("cb"
                        , Constants.TextMessage
                        , SenderIdPicker.Items[SenderIdPicker.SelectedIndex]
                        , schDate
                        , schTime
                        , Constants.ContactCategorySelected
                        , Constants.UserInfo.Emp_ID
                        , TempName
                        , lang);
                }
                UserDialogs.Instance.HideLoading();
                // Set once the call returns, whatever SMS_Result says; the reply is judged only
                // when choosing the alert.
                IsSMSSend = true;
            }

            if (Constants.First_InvitationType.Contains("Voice"))
            {
                DateTime schDate = System.DateTime.Now.Date;
                DateTime scTime = System.DateTime.Now;
                if (ScheduleSwitch.IsToggled)
                {
                    schDate = ScheduleDatePicker.Date.Date;
                    scTime = schDate.AddHours(ScheduleTimePicker.Time.Hours);
                    scTime = scTime.AddMinutes(ScheduleTimePicker.Time.Minutes);
                }

                UserDialogs.Instance.ShowLoading("Sending", MaskType.Black);
                // Voice sends cover "Contacts", "Type", "Import" and "ContactsBook", as the text
                // sends do.
                if (Constants.First_ContactsType == "Contacts" | Constants.First_ContactsType == "Type")
                {
                    await App.TodoManager.SendVoiceAsync("typing"
                        , Constants.TextMessage
                        , Constants.RecordAudioFile
                        , schDate
                        , scTime
                        , lstContacts
                        , Constants.UserInfo.Emp_ID,
                        "Mobile");
                }
                else if (Constants.First_ContactsType == "Import")
                {
                    await App.TodoManager.SendVoiceAsync("excel"
                    , Constants.TextMessage
                    , Constants.RecordAudioFile
                    , schDate
                    , scTime
                    , Constants.ExcelFileName
                    , Constants.UserInfo.Emp_ID
                    , "Mobile");
                }
                else if (Constants.First_ContactsType == "ContactsBook")
                {
                    await App.TodoManager.SendVoiceAsync("cb"
                    , Constants.TextMessage
                    , Constants.RecordAudioFile
                    , schDate
                    , scTime
                    , Constants.ContactCategorySelected
                    , Constants.UserInfo.Emp_ID
                    , "Mobile");
                }
                UserDialogs.Instance.HideLoading();
                IsVoiceSend = true;
            }


            // Shared Constants are cleared after both sends, whatever the replies, so the next
            // flow starts with no contacts, message or file.
            Constants.SaveContactCategory = "";
            Constants.UploadContacts = new List<Contact_Mob>();
            Constants.ExcelMobileCount = 0;
            Constants.ExcelEmailCount = 0;

            Constants.TextMessage = "";
            Constants.ExcelMobiles = "";
            Constants.ExcelFileName = "";

            // When both were sent and the text reply is a success, only the combined alert
            // appears. Otherwise the single SMS alert, or else the voice alert, is shown.
            if ((IsSMSSend == true) & (IsVoiceSend == true) && SMS_Result.StartsWith("Transaction Successful"))
            {
                await DisplayAlert("Alert", "Text SMS & Voice SMS messages send successfully", "OK");
                NewMainPagePage owner = (NewMainPagePage)Application.Current.MainPage;
                owner.NavigateTo(new HomePage());
            }

            else if (IsSMSSend == true)
            {
                if (SMS_Result.StartsWith("Transaction Successful"))
                {
                    await DisplayAlert("Alert", "Text SMS messages send successfully", "OK");
                }
                else
                {
                    // Any text reply not starting with "Transaction Successful" is shown to the
                    // user as it was returned.
                    await DisplayAlert("Alert", SMS_Result, "OK");
                }
                NewMainPagePage owner = (NewMainPagePage)Application.Current.MainPage;
                owner.NavigateTo(new HomePage());
            }

            else if (IsVoiceSend == true)
            {
                // The reply of SendVoiceAsync is not read, so this alert depends only on the call
                // returning.
                await DisplayAlert("Alert", "Voice SMS messages send successfully", "OK");
                NewMainPagePage owner = (NewMainPagePage)Application.Current.MainPage;
                owner.NavigateTo(new HomePage());
            }
        }
    }
}
