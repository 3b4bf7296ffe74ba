/*
 * Builds a tabbed page whose SMS, voice and email tabs are shown only when their names appear in
 * the comma-separated Constants.First_InvitationType; every tab starts in the XAML, and the
 * constructor removes those not listed.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class belvoMextionSecondPage : TabbedPage
    {
        public belvoMextionSecondPage()
        {
            InitializeComponent();
            bool is_Email = false;
            bool is_Voice = false;
            bool is_SMS = false;
            // Tokens must match exactly and case-sensitively, so "SMS,Voice" keeps two tabs but "
            // Voice" with a leading space matches nothing; unknown tokens are ignored.
            string[] strFirst_InvitationType = Constants.First_InvitationType.Split(',');
            foreach(string strT in strFirst_InvitationType)
            {
                if (strT == "SMS")
                {
                    is_SMS = true;
                }
                else if (strT == "Voice")
                {
                    is_Voice = true;
                }
                else if (strT == "Email")
                {
                    is_Email = true;
                }
            }
            if (is_SMS == false)
            {
                this.Children.Remove(TextSMSNav);
            }
            if (is_Voice == false)
            {
                this.Children.Remove(VoiceSMSNav);
            }
            if (is_Email == false)
            {
                this.Children.Remove(EmailNav);
            }
        }
    }
}
