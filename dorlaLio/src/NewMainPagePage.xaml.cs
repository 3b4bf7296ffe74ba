/*
 * Master-detail shell: picking a menu item either signs out, closes the app through a platform
 * service, or shows a new instance of the item's page type as the detail. The NavigateTo overloads
 * let other code swap in a detail page directly, and both close the menu drawer.
 */
namespace dorlaLio
{
	using dorlaLio.Models;
	using System;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewMainPagePage : MasterDetailPage
	{
		public NewMainPagePage()
		{
			InitializeComponent();
			// Selection drives navigation, so the handler must be attached before any item can be
			// tapped.
			masterPage.ListView.ItemSelected += OnItemSelected;

			if (Device.OS == TargetPlatform.Windows)
			{
				// Only the Windows build gets a custom menu icon.
				Master.Icon = "swap.png"; // For windows - setting the Icon of hamburger
			}
		}

		private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem as MasterPageItem;
			if (item != null)
			{
				// Do Log out
				if (item.Title == "Sign Out")
				{
					// The flag is written both to the persisted application properties and to the
					// in-memory App field before going back to login.
					Xamarin.Forms.Application.Current.Properties["IsLoggedIn"] = false;
					App.IsUserLoggedIn = false;
					App.GoToLogin();
				}
				else if (item.Title == "Exit")
				{
					var closer = DependencyService.Get<ICloseApplication>();
					
					if (closer != null)
						closer.closeApplication();
				}
				else
				{
					// The item's TargetType must be a Page with a public parameterless
					// constructor, or CreateInstance throws.
					Detail = new NavigationPage((Page)Activator.CreateInstance(item.TargetType));
				}
				// Clearing the selection lets the same item fire ItemSelected again when tapped
				// next time.
				masterPage.ListView.SelectedItem = null;
				IsPresented = false;
			}
		}

		public void NavigateTo(ContentPage TargetPage)
		{
			// Unlike menu picks, the page is set as given, without a NavigationPage wrapper.
			Detail = TargetPage;
			this.Title = TargetPage.Title;
			this.IsPresented = false;
		}
		public void NavigateTo(TabbedPage TargetPage)
		{
			Detail = TargetPage;
			this.Title = TargetPage.Title;
			this.IsPresented = false;
		}
	}
}
