/*
 * Tests the static helpers in Constants and rules that pages depend on: mobile and email checks,
 * day-month-year parsing, the colour frame page, and the final page refusing a send the balance
 * cannot cover. The first three need no login. The credit test uses a newly activated mobile, then
 * a logged-in account with a long message in the second language.
 */
using System;
using System.Linq;
using PhoneHost;
using Xamarin.Forms;
using Xunit;

namespace dorlaLio.Tests
{
    /// <summary>The rules that the pages rest on.</summary>
    public class RulesTests
    {
        [Fact]
        public void ValidateMobile_StripsTheCountryCodeAndWantsTenCharacters()
        {
            // With a leading + the twelve digits pass; the same digits without + fail, as does a
            // short number.
            Assert.True(Constants.Validate_Mobile("+919876543210"));
            Assert.True(Constants.Validate_Mobile("9876543210"));
            Assert.False(Constants.Validate_Mobile("919876543210"));
            Assert.False(Constants.Validate_Mobile("+9198765"));
            Assert.True(Constants.Validate_Email("a@b.in"));
            Assert.False(Constants.Validate_Email("a.b.in"));
        }

        [Fact]
        public void GetDate_ReadsDayMonthYear()
        {
            // "5-3-2021" parses as day 5, month 3.
            Assert.Equal(new DateTime(2021, 3, 5), Constants.GetDate("5-3-2021"));
            // Slashes are not a separator here, so index access fails with
            // IndexOutOfRangeException rather than a format error.
            Assert.Throws<IndexOutOfRangeException>(() => Constants.GetDate("5/3/2021"));
        }

        [Fact]
        public void FrameBoxPage_ShowsAFramedRowForEachColour()
        {
            using (new Harness())
            {
                var page = new FrameBoxPage();
                // Four colours each get a frame, and a label shows one of them as hyphen-separated
                // hex.
                Assert.Equal(4, Harness.All<Frame>(page).Count());
                Assert.Contains(Harness.All<Label>(page), l => l.Text == "FF-00-00");
            }
        }

        [Fact]
        public void FinalPage_RefusesASendWithTooFewCredits()
        {
            using (var phone = new Harness())
            {
                // The newly activated mobile shows 0 text credits, so even one message is refused
                // and the page stays open.
                phone.ActivateNewMobile("9000000002");
                Harness.TypeNumbers(new[] { "SMSSwitch" }, "919811122233");
                Harness.NewCategory("Friends");
                Harness.Message("Hello");
                var final = Harness.WaitFor<belvoMextionFinalPage>();
                Harness.Until(() => Harness.Named<Label>(final, "TextSMSAvailLabel").Text == "0", "balance loaded");
                Harness.Tap(final, "NextButton");
                Harness.WaitAlert("In sufficient Text SMS credits in your account, need to buy to proceed");
                Assert.IsType<belvoMextionFinalPage>(Harness.Shown);

                Phone.Alerts.Clear();
                phone.LogIn();
                Harness.Invite(new[] { "SMSSwitch" }, "ByContactBookSwitch");
                Harness.AllCategories();
                // The 5001 characters count as one message per contact at first; with language
                // index 1 each contact needs 126, so 4 × 126 = 504, more than the 500 credits this
                // account shows elsewhere.
                Harness.Message(new string('a', 5001));
                var hindi = Harness.WaitFor<belvoMextionFinalPage>();
                Harness.Until(() => Harness.Named<Label>(hindi, "TextSMSReqLabel").Text == "4" && Harness.Named<Picker>(hindi, "SenderIdPicker").Items.Count > 0, "balance loaded");
                Harness.Named<Picker>(hindi, "LanguagePicker").SelectedIndex = 1;
                Harness.Until(() => Harness.Named<Label>(hindi, "TextSMSReqLabel").Text == "504", "four contacts of 126 messages each");
                Harness.Named<Picker>(hindi, "SenderIdPicker").SelectedIndex = 0;
                Harness.Tap(hindi, "NextButton");
                Harness.WaitAlert("In sufficient Text SMS credits in your account, need to buy to proceed");
            }
        }
    }
}
