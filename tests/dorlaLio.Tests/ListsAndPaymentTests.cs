/*
 * Checks the lists and the recharge flow against data created by real sends. It covers the outbox
 * of scheduled campaigns with its delete action, the sent list with counts per status, a details
 * grid that highlights search hits, creating and editing templates with field checks, and the
 * recharge page that prices credits and posts an order. Each test logs in on a fresh Harness,
 * often creates data with Harness.SendTyped, then opens the page and waits for its list or grid to
 * load before asserting. The DevExpress grids are driven through row handles and swipe buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.DataGrid.Theme;
using dorlaLio.Models;
using PhoneHost;
using Xamarin.Forms;
using Xunit;

namespace dorlaLio.Tests
{
    /// <summary>Outbox, sent list, SMS templates, recharge.</summary>
    public class ListsAndPaymentTests
    {
        [Fact]
        public void Outbox_ListsScheduledCampaign_AndDeletesIt()
        {
            using (var phone = new Harness())
            {
                phone.LogIn();
                // The outbox asserts below show that passing true sends a campaign scheduled for
                // tomorrow rather than sending it at once.
                Harness.SendTyped(true, "919811122233");
                Harness.Tap(Harness.Shown, "OutboxButton");
                var outbox = Harness.WaitFor<belvoMextionOutboxPage>();
                var list = Harness.Named<ListView>(outbox, "lstView");
                Harness.Until(() => list.ItemsSource != null, "outbox loaded");
                var campaign = list.ItemsSource.Cast<SMS_Campaign>().Single();
                Assert.Equal("Scheduled", campaign.Campaign_Status);
                Assert.Equal(DateTime.Today.AddDays(1), campaign.ScheduleDateTime.Date);
                Assert.Equal("BELVOM", campaign.SenderID);

                // The Delete context action is reached through the templated cell and activated
                // directly, as a swipe would.
                var cell = ((ITemplatedItemsView<Cell>)list).TemplatedItems[0];
                ((IMenuItemController)cell.ContextActions.Single(a => a.Text == "Delete")).Activate();
                Harness.WaitAlert("Campaign " + campaign.CampaignID + " deleted successfully.");
                Harness.Until(() => list.ItemsSource != null && list.ItemsSource.Cast<SMS_Campaign>().Count() == 0, "outbox reloaded empty");
                // Deleting the scheduled campaign returns its credit, leaving 500 available and 0
                // used.
                Assert.Equal("500|0", Harness.Await(App.TodoManager.GetSMSBalanceAsync(1)).Trim('"'));
            }
        }

        [Fact]
        public void SentList_ParsesStatusCounts_AndDetailsHighlightSearch()
        {
            using (var phone = new Harness())
            {
                phone.LogIn();
                // One valid number and one invalid number go into a single campaign.
                Harness.SendTyped(false, "919811122233", "12345");
                Harness.Tap(Harness.Shown, "SentListButton");
                var sent = Harness.WaitFor<belvoMextionSentPage>();
                var grid = Harness.Named<GridControl>(sent, "grid");
                Harness.Until(() => grid.RowCount == 1, "sent list loaded");
                grid.SelectedRowHandle = 0;
                var campaign = (SMS_Campaign)grid.SelectedDataObject;
                // Total counts only the valid number; Send and Invalid come back as strings, and
                // Delivered stays null since nothing was delivered.
                Assert.Equal(1, campaign.Total);
                Assert.Equal("1", campaign.Send);
                Assert.Equal("1", campaign.Invalid);
                Assert.Null(campaign.Delivered);
                // A label bound to the grid shows the count 1.
                Assert.Contains(Harness.All<Label>(sent), l => l.Text == "1" && l.BindingContext == grid);

                grid.ClickSwipeButton(0, "Details");
                var details = Harness.WaitFor<belvoMextionSentDetailsPage>();
                var numbers = Harness.Named<GridControl>(details, "grid");
                Harness.Until(() => numbers.RowCount == 2, "numbers loaded");
                Harness.Toolbar(details, "Search");
                // Cells matching the search text get the theme's highlight colour; "1234" matches
                // only 12345, not 919811122233.
                Harness.Named<SearchBar>(details, "searchBar").Text = "1234";
                var highlighted = Harness.All<Label>(numbers).Where(l => l.BackgroundColor == ThemeManager.Theme.CellCustomizer.HighlightColor).Select(l => l.Text);
                Assert.Equal(new[] { "12345" }, highlighted);
            }
        }

        [Fact]
        public void Templates_NewEditValidateAndCancel()
        {
            using (var phone = new Harness())
            {
                phone.LogIn();
                Harness.Main.NavigateTo(new SMSTemplatesPage());
                var page = Harness.WaitFor<SMSTemplatesPage>();
                var grid = Harness.Named<GridControl>(page, "grid");
                // One template already exists before anything is added here.
                Harness.Until(() => grid.RowCount == 1, "templates loaded");

                Harness.Toolbar(page, "New");
                // OK with empty fields is refused, and the alerts are then cleared so that the
                // next WaitAlert only matches the save message.
                Harness.TapText(page, "OK");
                Harness.WaitAlert("Template Name not entered");
                Phone.Alerts.Clear();
                Harness.Toolbar(page, "New");
                Harness.Named<Entry>(page, "TemplateName").Text = "Birthday";
                Harness.Named<Editor>(page, "MessageEntry").Text = "Cake at five";
                Harness.TapText(page, "OK");
                Harness.WaitAlert("Template saved successfully.");
                Harness.Until(() => grid.RowCount == 2, "templates reloaded");

                // Row 1 is the new template, and Edit opens the overlay filled from it.
                grid.ClickSwipeButton(1, "Edit");
                Assert.True(Harness.Named<ContentView>(page, "overlay").IsVisible);
                Assert.Equal("Cake at five", Harness.Named<Editor>(page, "MessageEntry").Text);
                // Each field is checked on its own, first an empty name and then an empty message.
                Harness.Named<Entry>(page, "TemplateName").Text = "";
                Harness.TapText(page, "OK");
                Harness.WaitAlert("Template Name not entered");
                Harness.Named<Entry>(page, "TemplateName").Text = "Birthday party";
                Harness.Named<Editor>(page, "MessageEntry").Text = "";
                Harness.TapText(page, "OK");
                Harness.WaitAlert("Message not entered");
                Harness.Named<Editor>(page, "MessageEntry").Text = "Cake at six";
                Harness.TapText(page, "OK");
                Harness.WaitAlert("Template updated successfully.");
                Harness.Until(() => grid.GetRow(1).DataObject is SMS_Templates t && t.Message == "Cake at six", "edit saved");

                Harness.Toolbar(page, "New");
                // Cancel closes the overlay without saving anything.
                Harness.TapText(page, "Cancel");
                Assert.False(Harness.Named<ContentView>(page, "overlay").IsVisible);
            }
        }

        [Fact]
        public void Recharge_AmountFromPriceList_PaysThroughGateway_AndComesBackUnpaid()
        {
            using (var phone = new Harness())
            {
                App app = phone.LogIn();
                Harness.Tap(Harness.Shown, "RechargeButton");
                var recharge = Harness.WaitFor<PaymentOrderPage>();
                // The price list must finish loading first, because the amount is worked out from
                // it.
                Harness.Until(() => !Harness.Loading, "price list loaded");
                Harness.Tap(recharge, "PayButton");
                Harness.WaitAlert("Amount not entered.");
                // The amount is worked out again on each credit entry: 100 SMS and 10 voice give
                // 25.00, while 1.5 voice gives 20.00.
                Harness.Named<Entry>(recharge, "smscreditsEntry").Text = "100";
                Harness.Named<Entry>(recharge, "voicecreditsEntry").Text = "10";
                Assert.Equal("25.00", Harness.Named<Entry>(recharge, "amountEntry").Text);
                Harness.Named<Entry>(recharge, "voicecreditsEntry").Text = "1.5";
                Assert.Equal("20.00", Harness.Named<Entry>(recharge, "amountEntry").Text);
                Harness.Named<Entry>(recharge, "voicecreditsEntry").Text = "10";

                Harness.Tap(recharge, "PayButton");
                // The flow shows a success alert that starts with the order id, then a failure
                // alert; the id is read from the first word of the success alert.
                Harness.Until(() => Phone.Alerts.Any(a => a.StartsWith("Payment transaction")), "payment status shown");
                string orderId = Phone.Alerts.First(a => a.EndsWith(" payment success.")).Split(' ')[0];
                Assert.Equal("Payment transaction failed. No payment was taken: this gateway is a stand-in.", Phone.Alerts.Last());
                // The stored order keeps the amount, the INR currency and the SMS credits entered.
                var order = Harness.Await(App.TodoManager.GetPayOrderAsync(Convert.ToInt32(orderId)));
                Assert.Equal(25.00m, order.amount);
                Assert.Equal("INR", order.currency);
                Assert.Equal(100, order.sms_credits);

                // After the payment flow returns, the same App instance is still current, and both
                // the outbox button and the master menu still navigate.
                Assert.Same(app, Application.Current);
                Assert.IsType<HomePage>(Harness.Shown);
                Harness.Tap(Harness.Shown, "OutboxButton");
                Assert.IsType<belvoMextionOutboxPage>(Harness.Shown);
                var menu = (MasterPage)Harness.Main.Master;
                menu.ListView.SelectedItem = ((List<MasterPageItem>)menu.ListView.ItemsSource).First(i => i.Title == "Settings");
                Assert.IsType<eSettingsPage>(Harness.Shown);
                // Settle lets pending UI work finish before the harness is disposed.
                Harness.Settle();
            }
        }
    }
}
