/*
 * Shows contacts in a DevExpress grid where each row has a switch, and shows a "selected/total"
 * label. Rows come from ListItemCollection.GetContactsData, filtered by the search entry's text,
 * and are kept in listNew. SetupListNew, SelectAll and Switch_Toggled all change listNew and then
 * recompute the label. The total in that label is always the size of Constants.UploadContacts,
 * while the selected count comes from listNew, except in the constructor. The constructor loads
 * rows through GetMobileContacts, which has no awaits and so finishes before the counts are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Diagnostics;
using Switch = Xamarin.Forms.Switch;
using System.Collections.ObjectModel;
using DevExpress.Mobile.DataGrid;
using DevExpress.Data;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VoiceSMSTabPage : ContentPage
    {
        ObservableCollection<ListItemCollection> list;
        ObservableCollection<GroupedModel> GroupContacts = new ObservableCollection<GroupedModel>();
        /// <summary>
        /// Rows currently bound to the grid; SetupListNew replaces it with a new list on every load
        /// or search.
        /// </summary>
        List<Contact_Mob> listNew = new List<Contact_Mob>();
        bool IsTextChanged;
        int cCount;
        int sCount;

        public VoiceSMSTabPage()
        {
            InitializeComponent();

            // This item must stay at index 0, because SelectAll reads and flips
            // ToolbarItems[0].Icon as its on/off state.
            ToolbarItems.Add(new ToolbarItem("All", "select.png", SelectAll, ToolbarItemOrder.Primary));
            ToolbarItems.Add(new ToolbarItem("Search", "search.png", () =>
            {
                if (SearchEntry.IsVisible == false)
                    SearchEntry.IsVisible = true;
                else
                    SearchEntry.IsVisible = false;

            }, ToolbarItemOrder.Default));

            GetMobileContacts();

            // Here the selected count comes from Constants.UploadContacts rather than listNew, so
            // it overwrites the label that SetupListNew just wrote.
            cCount = Constants.UploadContacts.Count;
            sCount = Constants.UploadContacts.Where(m => m.IsSelect).Count();
            ContactsLabel.Text = sCount.ToString() + "/" + cCount.ToString();
        }

        void SelectAll()
        {
            bool IsSelect = true;

            // The icon is the only record of the toggle state. It starts as "select.png", so the
            // first press sets IsSelect to false and clears the rows; the second press selects
            // them again.
            if (ToolbarItems[0].Icon == "select.png")
            {
                ToolbarItems[0].Icon = "deselect.png";
                IsSelect = false;
            }
            else
            {
                ToolbarItems[0].Icon = "select.png";
                IsSelect = true;
            }

            foreach (Contact_Mob data in listNew)
            {
                // Rows marked invalid keep their current IsSelect value, so they are never
                // switched on by this method.
                if (!data.IsInvalid)
                {
                    data.IsSelect = IsSelect;               
                }
            }

            cCount = Constants.UploadContacts.Count;
            sCount = listNew.Where(m => m.IsSelect == true).Count();
            ContactsLabel.Text = sCount.ToString() + "/" + cCount.ToString();

            // Clearing and then assigning the same list instance makes the grid rebuild its rows
            // with the new IsSelect values.
            dgrid.ItemsSource = null;
            dgrid.ItemsSource = listNew;
        }

        void SelectNone()
        {

        }

        void LstView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Replaces Constants.MobileContacts with one selected contact per '~'-separated piece of
        /// Constants.ExcelMobiles. Double quotes become spaces and only the outer whitespace is
        /// trimmed, so "\"111\"~\"222\"" gives "111 " and " 222".
        /// </summary>
        async void GetExcelContacts()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Loading");

            string mobileNumbers = Constants.ExcelMobiles;
            mobileNumbers = mobileNumbers.Replace('"', ' ');
            string output = mobileNumbers.Trim();
            string AllMobStr = "";

            Constants.MobileContacts = new List<Contact_Mob>();
            string[] TempMobStr = output.Split('~');

            foreach (var Mob in TempMobStr)
            {
                Constants.MobileContacts.Add(new Contact_Mob { DisplayName = "Mobile", Mobile = Mob, IsSelect = true,
                    GroupId = "", Email = "", EmailCount = 0, EmailTypes = "", FirstName = "", hasEmail = "1", hasPhone = "1", Id = "0",
                    LastName = "", MiddleName = "", MobileCount = 0, MobileTypes = "", RowContactId = ""
                });
               
                AllMobStr = AllMobStr + Mob + "\n";
            }

            Acr.UserDialogs.UserDialogs.Instance.HideLoading();          
        }

        void LstView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            
        }

        void SearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The flag is set only while the reload runs and is back to false afterwards. Every
            // keystroke reloads the grid.
            IsTextChanged = true;

            GetMobileContacts();
            IsTextChanged = false;
        }

        async void GetMobileContacts()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Loading");

            // Both branches do the same reload; any other type value, such as "ContactsBook",
            // leaves the grid unchanged apart from the loading dialog.
            if (Constants.First_ContactsType == "Contacts")
            {
                SetupListNew();
            }
            else if (Constants.First_ContactsType == "Import")
            {
                SetupListNew();
            }

            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        void SelectAllSwitch_Toggled(object sender, ToggledEventArgs e)
        {

        }

        void SetupListNew()
        {
            string FilterType = "";
            string SearchText = "All";
            // The entry's text replaces the "All" default and is passed as the search filter, with
            // an empty filter type.
            SearchText = SearchEntry.Text;
            List<Contact_Mob> contact = ListItemCollection.GetContactsData(FilterType, SearchText);

            listNew = contact;
            dgrid.ItemsSource = listNew;

            cCount = Constants.UploadContacts.Count;
            // Only rows in the current, possibly filtered list are counted as selected, while the
            // total stays the size of UploadContacts.
            sCount = listNew.Where(m => m.IsSelect == true).Count();
            ContactsLabel.Text = sCount.ToString() + "/" + cCount.ToString();

        }

        /// <summary>
        /// Groups the sorted items by label, ignoring case, with upper-cased titles in first-seen
        /// order. For example, labels "a", "B", "A" give group "A" with two items and group "B"
        /// with one.
        /// </summary>
        ObservableCollection<ListItemCollection> SetupList()
        {
            string FilterType = "";
            string SearchText = "All";
            SearchText = SearchEntry.Text;
            List<ListItemValue> contact = ListItemCollection.GetSortedData(FilterType, SearchText);

            ObservableCollection<ListItemCollection> groups = new ObservableCollection<ListItemCollection>();

            foreach (var item in contact)
            {
                ListItemCollection group = groups.FirstOrDefault(g => g.Title.ToUpper() == item.Label.ToUpper());
                if (group == null)
                {
                    group = new ListItemCollection(item.Label.ToUpper());
                    group.Add(item);
                    groups.Add(group);
                }
                else group.Add(item);
            }

            // Reuses the stored counts without recomputing them, so the label shows whatever the
            // last count produced.
            ContactsLabel.Text = sCount.ToString() + "/" + cCount.ToString();

            return groups;
        }

        async void OnBackButtonClicked(object sender, EventArgs e)
        {
            // Returns to the page matching the contact source that led here; any type other than
            // "Contacts" or "ContactsBook" goes to the import page.
            if (Constants.First_ContactsType == "Contacts")
            {
                ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionContactsPage());
            }
            else if (Constants.First_ContactsType == "ContactsBook")
            {
                ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionContactBookPage());
            }
            else
            {
                ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionImportPage());
            }
        }

        /// <summary>
        /// Moves forward without checking how many contacts are selected.
        /// </summary>
        async void OnNextButtonClicked(object sender, EventArgs e)
        {
            ((NewMainPagePage)Application.Current.MainPage).NavigateTo(new belvoMextionThirdPage());
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        { 
            try
            {
                // The switch's binding context is the grid cell, whose Source is the Contact_Mob
                // row it belongs to.
                var grdCellData = (sender as Switch).BindingContext as CellData;
                Contact_Mob SelRecord = grdCellData.Source as Contact_Mob;
                if (SelRecord != null)
                {
                    // Invalid rows cannot be selected; the switch is turned back off and the row's
                    // IsSelect is left as it was.
                    if (SelRecord.IsInvalid)
                    {
                        (sender as Switch).IsToggled = false;
                        return;
                    }
                    // The row is matched as the same record, so when two contacts share a number
                    // the toggled one gets updated.
                    Contact_Mob SelectedContact = listNew.Where(s => s == SelRecord).FirstOrDefault();
                    // After the row is updated, the label is recounted so the selected figure
                    // matches the switches.
                    if (SelectedContact != null)
                    {
                        SelectedContact.IsSelect = (sender as Switch).IsToggled;
                        cCount = Constants.UploadContacts.Count;
                        sCount = listNew.Where(m => m.IsSelect == true).Count();
                        ContactsLabel.Text = sCount.ToString() + "/" + cCount.ToString();
                    }
                }
                    
            }
            catch (Exception)
            {
            }
        }
    }
}
