/*
 * Builds the navigation menu page. The constructor loads the stored user from App.Database. Only
 * when App.IsUserLoggedIn is true does it fill a list of MasterPageItem entries, each pairing a
 * title and icon with the page type to open, and bind that list to the XAML listView. Otherwise no
 * items source is set. The ListView property exposes the control so other code can handle item
 * selection.
 */
using dorlaLio.Models;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : ContentPage
	{
        public ListView ListView { get { return listView; } }

        public MasterPage()
		{
			// Must run first so that listView exists before its ItemsSource is set below.
			InitializeComponent();
            User user = App.Database.Get_User();
            var masterPageItems = new List<MasterPageItem>();
            if (App.IsUserLoggedIn)
            {
                masterPageItems.Add(new MasterPageItem()
                {
                    Title = "Home",
                    IconSource = "icon.png",
                    TargetType = typeof(HomePage)
                });
                masterPageItems.Add(new MasterPageItem()
                {
                    Title = "Send Invitations",
                    IconSource = "invitation.png",
                    TargetType = typeof(belvoMextionFirstPage)
                });
                masterPageItems.Add(new MasterPageItem()
                {
                    Title = "Outbox",
                    IconSource = "outbox.png",
                    TargetType = typeof(belvoMextionOutboxPage)
                });
                masterPageItems.Add(new MasterPageItem()
                {
                    Title = "Sent List",
                    IconSource = "sentList.png",
                    TargetType = typeof(belvoMextionSentPage)
                });
                masterPageItems.Add(new MasterPageItem()
                {
                    Title = "Recharge",
                    IconSource = "recharge.png",
                    TargetType = typeof(PaymentOrderPage)
                });
                // Reuses the recharge icon.
                masterPageItems.Add(new MasterPageItem()
                {
                    Title = "SMS Templates",
                    IconSource = "recharge.png",
                    TargetType = typeof(SMSTemplatesPage)
                });
                masterPageItems.Add(new MasterPageItem()
                {
                    Title = "Settings",
                    IconSource = "settings.png",
                    TargetType = typeof(eSettingsPage)
                });
                // Sign Out is added only when a stored user exists and is marked as logged in, so
                // App.IsUserLoggedIn alone is not enough.
                if (user != null && user.IsLogin)
                {
                    masterPageItems.Add(new MasterPageItem()
                    {
                        Title = "Sign Out",
                        IconSource = "logout.png",
                        TargetType = typeof(LoginPage)
                    });
                }
                // Exit and Sign Out both target LoginPage, and the menu shows items in the order
                // they were added.
                masterPageItems.Add(new MasterPageItem()
                {
                    Title = "Exit",
                    IconSource = "exit.png",
                    TargetType = typeof(LoginPage)
                });

                listView.ItemsSource = masterPageItems;
            }

		}

        
    }
}
