/*
 * Lets the user tick phone numbers from the shared Constants.UploadContacts list before moving on
 * to the contact-book page. SetupListNew fills listNew from that list, filtered by the search
 * text, and binds it to the grid. The per-row switches, the select-all toolbar item and a
 * manual-entry overlay all change IsSelect on those entries. After each change the selected count
 * of listNew and the full upload count are shown as "selected/total" in ContactsLabel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mobile.DataGrid;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextSMSTypePage : ContentPage
    {
        private List<Contact_Mob> listNew;
        private bool IsTextChanged = false;
        private int cCount = 0;
        private int sCount = 0;
        public TextSMSTypePage()
		{
			InitializeComponent();
            // Added first, so it is ToolbarItems[0], which SelectAll reads and changes to track
            // its state.
            ToolbarItems.Add(new ToolbarItem("All", "select.png", SelectAll, ToolbarItemOrder.Primary, 0));
            ToolbarItems.Add(new ToolbarItem("New", "add.png", () =>
            {
                EnteredName.Text = string.Empty;
                overlay.IsVisible = true;
                EnteredName.Focus();
            }, ToolbarItemOrder.Default, 0));
        }

        private void SelectAll()
        {
            if (listNew == null)
                return;
            bool Selectstatus = true;
            // The icon is the only record of which way the next press goes, and each press flips
            // it. Entries marked IsInvalid are never changed.
            if (ToolbarItems[0].Icon == "select.png")
            {
                ToolbarItems[0].Icon = "deselect.png";
                Selectstatus = false;
            }
            else
            {
                ToolbarItems[0].Icon = "select.png";
                Selectstatus = true;
            }
            foreach (var C in listNew)
            {
                if(C.IsInvalid == false)
                {
                    C.IsSelect = Selectstatus;
                }
                
            }
            // The total always comes from the whole upload list, but the selected count only
            // covers listNew. So with a search active, the label reads something like "2/10" for
            // two ticked matches out of ten numbers.
            cCount = Constants.UploadContacts.Count;
            sCount = listNew.Where(m => m.IsSelect == true).Count();
            ContactsLabel.Text = sCount.ToString() + "/" + cCount.ToString();
            // Clearing ItemsSource first makes the grid rebind to the same list instance so the
            // changed switches are shown.
            dgrid.ItemsSource = null;
            dgrid.ItemsSource = listNew;
        }
        private void SelectNone()
        {
            
        }
        private async void GetMobileContacts()
        {
            UserDialogs.Instance.ShowLoading("Loading", MaskType.Black);
            SetupListNew();
            UserDialogs.Instance.HideLoading();
        }

        
        void SetupListNew()
        {
            // Without search text this is the shared upload list itself, not a copy; a search
            // keeps the matching entries of it. Either way ticks made here are what the
            // contact-book step receives.
            listNew = ListItemCollection.GetContactsData("", SearchEntry.Text);
            dgrid.ItemsSource = null;
            dgrid.ItemsSource = listNew;
            cCount = Constants.UploadContacts.Count;
            sCount = listNew.Where(m => m.IsSelect == true).Count();
            ContactsLabel.Text = sCount.ToString() + "/" + cCount.ToString();
        }

        private async void OnBackButtonClicked(object sender, EventArgs e)
        {
            // The cast assumes the app's main page is a NewMainPagePage; any other page type
            // throws InvalidCastException.
            NewMainPagePage page =(NewMainPagePage)Application.Current.MainPage;
            page.NavigateTo(new belvoMextionFirstPage());
        }


        private async void OnNextButtonClicked(object sender, EventArgs e)
        {
            // A null list and an empty list get the same alert. Whether anything is ticked is not
            // checked here.
            if (Constants.UploadContacts == null)
            {
                await DisplayAlert("Alert","Mobile Numbers not found", "OK");
                return;
            }
            if (Constants.UploadContacts.Count == 0)
            {
                await DisplayAlert("Alert","Mobile Numbers not found", "OK");
                return;
            }
            NewMainPagePage page = (NewMainPagePage)Application.Current.MainPage;
            page.NavigateTo(new belvoMextionContactsCBookPage());
        }
        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            try
            {
                var SelRecord = ((sender as Switch).BindingContext as CellData).Source as Contact_Mob;
                if (SelRecord != null)
                {
                    // Setting IsToggled back to false raises Toggled again, and that call stops at
                    // this same check.
                    if (SelRecord.IsInvalid == true)
                    {
                        (sender as Switch).IsToggled = false;
                        return;
                    }

                    // The match is by record, so with duplicate numbers the toggled entry gets the
                    // new value.
                    var SelectedContact = listNew.Where(s => s == SelRecord).FirstOrDefault();
                    if (SelectedContact != null)
                    {
                        SelectedContact.IsSelect = (sender as Switch).IsToggled;
                        cCount = Constants.UploadContacts.Count;
                        sCount = listNew.Where(m => m.IsSelect == true).Count();
                        ContactsLabel.Text = sCount.ToString() + "/" + cCount.ToString();
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }




        void SearchEntry_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // GetMobileContacts has no await, so it runs to the end before this returns, and the
            // flag stays true for the whole refresh.
            IsTextChanged = true;
            GetMobileContacts();
            IsTextChanged = false;
        }

        void OnOKButtonClicked(object sender, EventArgs args)
        {
            overlay.IsVisible = false;
            if (Constants.UploadContacts == null)
                Constants.UploadContacts = new List<Contact_Mob>();
            // The manual number starts out selected and is named "Mobile", both on the entry and
            // on its Customer.
            Constants.UploadContacts.Add(new Contact_Mob { DisplayName = "Mobile", Mobile = EnteredName.Text, IsSelect = true, Customer = new Contact { DisplayName = "Mobile", Mobile = EnteredName.Text } });
            // The current search text is applied again, so the new number only shows in the grid
            // if it matches.
            SetupListNew();
        }

        void OnCancelButtonClicked(object sender, EventArgs args)
        {
            overlay.IsVisible = false;
            // The typed text is thrown away and nothing is added to the upload list.
            EnteredName.Text = string.Empty;
        }
	}
}
