/*
 * Loads a country list with every entry checked, makes the personal and business switches act as
 * one choice, and saves the login switch to the stored user. IsRadio marks which switch handler is
 * turning the other off, so the handler that fires in response clears the mark instead of flipping
 * back.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using dorlaLio.Models;

namespace dorlaLio
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class eSettingsPage : ContentPage
	{
		List<Country> CCList;
		/// <summary>
		/// Empty when no switch change is under way; otherwise names the switch whose handler is
		/// turning the other off.
		/// </summary>
		string IsRadio = "";
		User user;

		public eSettingsPage ()
		{
			InitializeComponent ();

			lstView.ItemTemplate = new DataTemplate (typeof (CountryListViewWithCheckBox));
			// GetCountries is async void, so the constructor goes on before the countries arrive.
			GetCountries ();

			PersonalSwitch.IsToggled = true;
			
			user = App.Database.Get_User ();
			if (user != null) {
				LoginScreenSwitch.IsToggled = user.IsLogin;
			}
		}

		async void GetCountries ()
		{
			Acr.UserDialogs.UserDialogs.Instance.ShowLoading ("Loading", Acr.UserDialogs.MaskType.Black);

			CCList = await App.TodoManager.GetCountriesAsync (Constants.UserInfo.Agency_ID);
			foreach (Country c in CCList) {
				c.IsChecked = true;
			}
			lstView.ItemsSource = CCList;
			Acr.UserDialogs.UserDialogs.Instance.HideLoading ();
		}

		async void PersonalSwitch_Toggled (object sender, ToggledEventArgs e)
		{
			// Example: Business turned on while Personal is on sets IsRadio to "Business" and
			// turns this off, so this branch runs and resets IsRadio.
			if (IsRadio != "Personal" && IsRadio != "") {
				BusinessGrid.IsVisible = true;
				IsRadio = "";
			} else if (BusinessSwitch.IsToggled) {
				IsRadio = "Personal";
				BusinessSwitch.IsToggled = false;
			}
		}

		async void BusinessSwitch_Toggled (object sender, ToggledEventArgs e)
		{
			if (IsRadio != "Business" && IsRadio != "") {
				BusinessGrid.IsVisible = false;
				IsRadio = "";
			} else if (PersonalSwitch.IsToggled) {
				IsRadio = "Business";
				PersonalSwitch.IsToggled = false;
			}
			// The business grid follows this switch, also when the personal switch was already off.
			BusinessGrid.IsVisible = BusinessSwitch.IsToggled;
		}

		void LoginScreenSwitch_Toggled (object sender, ToggledEventArgs e)
		{
			bool check = false;
			if (LoginScreenSwitch.IsToggled) {
				check = true;
			} else {
				check = false;
			}

			// Without a stored user the choice is kept only on screen.
			if (user != null) {
				user.IsLogin = check;
				App.Database.Save_User (user);
			}
		}
	}
}
