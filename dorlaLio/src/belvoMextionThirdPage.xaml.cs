/*
 * Shows a tabbed page whose tabs come from its XAML markup, then removes the ones not named in the
 * comma-separated Constants.First_InvitationType setting.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class belvoMextionThirdPage : TabbedPage
    {
        public belvoMextionThirdPage()
        {
            InitializeComponent();
            bool addEmailTabPage = false;
            bool addVoiceSMSTabPage = false;
            bool addTextSMSTabPage = false;
            // Matching is exact and case-sensitive with no trimming, so "SMS, Email" keeps only
            // the SMS tab.
            string[] splitFirst_Inivitation = Constants.First_InvitationType.Split(
                new char[] { ',' });
            foreach (string s in splitFirst_Inivitation)
            {
                if (s == "SMS")
                    addTextSMSTabPage = true;
                if (s == "Voice")
                    addVoiceSMSTabPage = true;
                if (s == "Email")
                    addEmailTabPage = true;
            }
            // Removal must follow InitializeComponent, which creates these tabs. For example,
            // "SMS,Email" removes only VoiceSMSNav.
            if (!addTextSMSTabPage)
                Children.Remove(TextSMSNav);
            if (!addVoiceSMSTabPage)
                Children.Remove(VoiceSMSNav);
            if (!addEmailTabPage)
                Children.Remove(EmailNav);
        }
    }
}
