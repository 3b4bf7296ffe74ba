/*
 * A page where the user either records audio or picks an audio file, plays it back, uploads it,
 * and moves back or forward in a multi-page flow. The record and browse paths both store the
 * chosen file path and duration in the static Constants members, and the Play, Send and Next
 * handlers read them from there. Two switches act as a pair of radio buttons, enabling either the
 * Record or the Browse button. IsRadio keeps each switch's handler from reacting to the other
 * switch's programmatic change.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.FilePicker;
using System.IO;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VoiceSMS3TabPage : ContentPage
    {
        /// <summary>
        /// True while a recording is running, so the one Record button alternates between starting
        /// and stopping.
        /// </summary>
        bool IsStart = false;
        /// <summary>
        /// Names the switch whose handler is turning the other switch off, so that the other
        /// switch's Toggled event is ignored once.
        /// </summary>
        string IsRadio = "";

        public VoiceSMS3TabPage()
        {
            InitializeComponent();

            // Record mode is selected at start. The toggle handler changes the buttons only if
            // BrowseSwitch is already on.
            RecordSwitch.IsToggled = true;
        }

        async void OnRecordButtonClicked(object sender, System.EventArgs e)
        {
            if (!IsStart)
            {
                IsStart = true;
                RecordButton.Text = "Stop";

                // Playback is blocked and the old duration is hidden until the recording stops.
                PlayButton.IsEnabled = false;
                AudioDurationLabel.IsVisible = false;
                await DependencyService.Get<IRecordAudio>().StartAsync();
            }
            else
            {
                IsStart = false;
                RecordButton.Text = "Record";

                // The service may return "path|duration", e.g. "clip.m4a|12" yields the path
                // clip.m4a and a duration of 12. Without a "|", the previous AudioFileDuration is
                // kept.
                string RecordAudioFile = DependencyService.Get<IRecordAudio>().StopFile();

                if (RecordAudioFile != null)
                {
                    if (RecordAudioFile.Contains("|"))
                    {
                        string[] parts = RecordAudioFile.Split('|');
                        RecordAudioFile = parts[0];
                        Constants.AudioFileDuration = System.Convert.ToInt32(parts[1]);
                    }
                    Constants.RecordAudioFile = RecordAudioFile;
                    PlayButton.IsEnabled = true;
                    AudioDurationLabel.IsVisible = true;
                    AudioDurationLabel.Text = "Duration: " + Constants.AudioFileDuration.ToString();
                    await DisplayAlert("Alert", Constants.RecordAudioFile, "OK");
                }
                else
                {
                    // Clearing the path makes Play and Next report "Audio file not found".
                    Constants.RecordAudioFile = "";
                }
            }
        }

        async void OnBrowseButtonClicked(object sender, System.EventArgs e)
        {
            // PickFile yields null when the user cancels, and then nothing changes.
            var file = await CrossFilePicker.Current.PickFile();
            if (file != null)
            {
                // The picked bytes go to the playback service, which returns the same
                // "path|duration" form parsed by the record handler.
                string RecordAudioFile = DependencyService.Get<IPlayAudio>().PlayAudioTrack(file.DataArray);

                if (RecordAudioFile != null)
                {
                    if (RecordAudioFile.Contains("|"))
                    {
                        string[] parts = RecordAudioFile.Split('|');
                        RecordAudioFile = parts[0];
                        Constants.AudioFileDuration = System.Convert.ToInt32(parts[1]);
                    }

                    Constants.RecordAudioFile = RecordAudioFile;
                    PlayButton.IsEnabled = true;
                    AudioDurationLabel.IsVisible = true;
                    AudioDurationLabel.Text = "Duration: " + Constants.AudioFileDuration.ToString();
                    await DisplayAlert("Alert", Constants.RecordAudioFile, "OK");
                }
            }
        }

        async void OnPlayButtonClicked(object sender, System.EventArgs e)
        {
            // Only the empty string counts as having no file.
            if (Constants.RecordAudioFile == "")
            {
                await DisplayAlert("Alert", "Audio file not found", "OK");
                return;
            }
            await DependencyService.Get<IPlayAudio>().StartAsync(Constants.RecordAudioFile);
        }

        async void OnSendButtonClicked(object sender, System.EventArgs e)
        {
            string Fileextension = Path.GetExtension(Constants.RecordAudioFile);

            // A null result skips the upload entirely, and no loading overlay is shown.
            byte[] AudioSource = DependencyService.Get<IRecordAudio>().AudioFileBytes(Constants.RecordAudioFile);

            if (AudioSource != null)
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Loading", Acr.UserDialogs.MaskType.Black);

                FileMast itm = new FileMast();
                itm.Agent_ID = Constants.UserInfo.Agency_ID;
                itm.empId = Constants.UserInfo.Emp_ID;
                itm.filedata = AudioSource;
                itm.FileName = Path.GetFileName(Constants.RecordAudioFile);
                itm.ptype = "";

                // Falls back to a name built from the extension when the path gives no file name.
                if (itm.FileName == "")
                {
                    itm.FileName = "." + Fileextension;
                }
                // The loading overlay stays up until the save call completes.
                await App.TodoManager.SaveVoiceAsync(itm);
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
        }

        private async void RecordSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // This is the echo of BrowseSwitch_Toggled turning this switch off: clear the marker
            // and stop.
            if (IsRadio == "Browse")
            {
                IsRadio = "";
                return;
            }

            // IsRadio is set before BrowseSwitch is changed so that BrowseSwitch_Toggled ignores
            // the resulting event.
            if (BrowseSwitch.IsToggled == true)
            {
                IsRadio = "Record";
                BrowseSwitch.IsToggled = false;
                RecordButton.IsEnabled = true;
                BrowseButton.IsEnabled = false;
            }
        }

        private async void BrowseSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // This is the echo of RecordSwitch_Toggled turning this switch off.
            if (IsRadio == "Record")
            {
                IsRadio = "";
                return;
            }

            // Mirrors RecordSwitch_Toggled, enabling only the Browse button.
            if (RecordSwitch.IsToggled == true)
            {
                IsRadio = "Browse";
                RecordSwitch.IsToggled = false;
                RecordButton.IsEnabled = false;
                BrowseButton.IsEnabled = true;
            }
        }

        async void OnBackButtonClicked(object sender, System.EventArgs e)
        {
            // Returns to whichever contacts step started the flow.
            if (Constants.First_ContactsType == "Contacts")
            {
                ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionContactsPage());
            }
            else
            {
                ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionImportPage());
            }
        }

        async void OnNextButtonClicked(object sender, System.EventArgs e)
        {
            // Next needs an audio file, plus a text message when the invitation type contains
            // "SMS".
            if (Constants.RecordAudioFile == "")
            {
                await DisplayAlert("Alert", "Audio file not found", "OK");
                return;
            }

            if ((Constants.First_InvitationType.Contains("SMS")) && (Constants.TextMessage == ""))
            {
                await DisplayAlert("Alert", "Text Message not found", "OK");
                return;
            }
            ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionFinalPage());
        }
    }
}
