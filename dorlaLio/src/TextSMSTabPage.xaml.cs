/*
 * Shows the contacts to upload in a DevExpress data grid, where the user can switch each contact's
 * selection on or off, select or clear all of them at once, and filter by a search keyword.
 * Loading and every search go through GetMobileContacts into SetupListNew, which fetches the
 * filtered contacts into listNew and binds them to the grid. The toolbar, the row switches and the
 * search entry all change the IsSelect flags on those same objects and then rewrite the
 * "selected/total" label. The back button picks its target page from Constants.First_ContactsType.
 */
using DevExpress.Mobile.DataGrid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextSMSTabPage : ContentPage
    {
        private ObservableCollection<ListItemCollection> list;
        /// <summary>
        /// Holds the contacts currently bound to the grid and is replaced on every search, so
        /// selection counts and toggles act only on the filtered set.
        /// </summary>
        private List<Contact_Mob> listNew = new List<Contact_Mob>();
        ObservableCollection<GroupedModel> GroupContacts = new ObservableCollection<GroupedModel>();
        bool IsTextChanged;
        /// <summary>
        /// Total contact count, taken from Constants.UploadContacts; the label shows
        /// "sCount/cCount", for example "12/40".
        /// </summary>
        int cCount = 0;
        /// <summary>
        /// Selected contact count, shown as the numerator of the label.
        /// </summary>
        int sCount = 0;

        public TextSMSTabPage()
        {
            InitializeComponent();

            ToolbarItems.Add(new ToolbarItem("All", "select.png", SelectAll, ToolbarItemOrder.Secondary));
            // Hiding the entry does not clear its text, so a typed filter stays applied until the
            // text changes.
            ToolbarItems.Add(new ToolbarItem("Search", "search.png", () =>
            {
                if (SearchEntry.IsVisible == false)
                {
                    SearchEntry.IsVisible = true;
                }
                else
                {
                    SearchEntry.IsVisible = false;
                }
            }, ToolbarItemOrder.Primary));

            GetMobileContacts();
            // GetMobileContacts runs to completion here because it never awaits, and it has
            // already set the label from listNew; these lines overwrite the label with counts
            // taken from Constants.UploadContacts instead.
            cCount = Constants.UploadContacts.Count;
            sCount = Constants.UploadContacts.Where(m => m.IsSelect == true).Count();
            ContactsLabel.Text = sCount.ToString() + "/" + cCount.ToString();

        }

        private void SelectAll()
        {
            bool s = true;
            // The icon of the first toolbar item records the current state. The list opens with its
            // valid contacts selected, so while it shows "select.png" the next tap clears them and
            // the icon flips to "deselect.png". Toolbar order matters, because "All" must stay at
            // index 0.
            if (ToolbarItems[0].Icon == "select.png")
            {
                ToolbarItems[0].Icon = "deselect.png";
                s = false;
            }
            else
            {
                ToolbarItems[0].Icon = "select.png";
                s = true;
            }

            // Invalid contacts are skipped, so they keep whatever flag they had.
            foreach (Contact_Mob c in listNew)
            {
                if (c.IsInvalid == false)
                {
                    c.IsSelect = s;
                }
            }

            cCount = Constants.UploadContacts.Count;
            // The numerator counts only the selected contacts in the filtered listNew, while the
            // denominator is the full upload list; with a search active, for example, "3/40" can
            // appear.
            sCount = listNew.Where(m => m.IsSelect == true).Count();
            ContactsLabel.Text = sCount.ToString() + "/" + cCount.ToString();

            // Clearing the source first makes the grid rebind to the same list instance, so its
            // switches redraw with the new flags.
            dgrid.ItemsSource = null;
            dgrid.ItemsSource = listNew;
        }

        private void SelectNone()
        {

        }

        private void LstView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds Constants.UploadContacts from Constants.ExcelMobiles by replacing double quotes
        /// with spaces, trimming the ends and splitting on '~'. For example, "\"123\"~\"456\""
        /// becomes "123 ~ 456", which yields the numbers "123 " and " 456", each marked as
        /// selected. An empty string still yields one contact with an empty number.
        /// </summary>
        async void GetExcelContacts()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Loading", Acr.UserDialogs.MaskType.Black);

            string strData = Constants.ExcelMobiles;
            strData = strData.Replace('"', ' ');
            string r = strData.Trim();
            strData = "";

            Constants.UploadContacts = new List<Contact_Mob>();

            string[] spltAr = r.Split('~');
            foreach (string s in spltAr)
            {
                Constants.UploadContacts.Add(new Contact_Mob()
                {
                    DisplayName = "Mobile",
                    Mobile = s,
                    IsSelect = true,
                    GroupId = "",
                    Email = "",
                    EmailCount = 0,
                    EmailTypes = "",
                    FirstName = "",
                    hasEmail = "1",
                    hasPhone = "1",
                    Id = "0",
                    LastName = "",
                    MiddleName = "",
                    MobileCount = 0,
                    MobileTypes = "",
                    RowContactId = ""
                });
                strData = strData + s + "\n";
            }

            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        private void LstView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }

        private void testPay()
        {
        }

        private void SearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            IsTextChanged = true;
            GetMobileContacts();
            IsTextChanged = false;
        }

        private async void GetMobileContacts()
        {
            // Only the "Contacts" and "Import" types reload the grid. Any other type leaves the
            // grid and the label as they were, though the loading dialog still shows and hides.
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Loading", Acr.UserDialogs.MaskType.Black);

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

        private void SelectAllSwitch_Toggled(object sender, ToggledEventArgs e)
        {

        }

        private void SetupListNew()
        {
            string CategoryType = "";
            string Keyword = "All";
            // The "All" default is overwritten at once, so empty or null entry text is passed to
            // the query unchanged. CategoryType stays empty.
            Keyword = SearchEntry.Text;

            listNew = ListItemCollection.GetContactsData(CategoryType, Keyword);

            dgrid.ItemsSource = listNew;


            cCount = Constants.UploadContacts.Count;
            sCount = listNew.Where(m => m.IsSelect == true).Count();

            ContactsLabel.Text = sCount.ToString() + "/" + cCount.ToString();

        }

        /// <summary>
        /// Groups the sorted items by Label, ignoring case, under an uppercase title, so the labels
        /// "a" and "A" share group "A". Each item triggers a linear search of the existing groups.
        /// The label is rewritten with the current counts but not recomputed.
        /// </summary>
        private ObservableCollection<ListItemCollection> SetupList()
        {
            string CategoryType = "";
            string Keyword = "All";
            Keyword = SearchEntry.Text;

            ObservableCollection<ListItemCollection> groups = new ObservableCollection<ListItemCollection>();
            foreach (var item in ListItemCollection.GetSortedData(CategoryType, Keyword))
            {
                ListItemCollection group = groups.FirstOrDefault(g => g.Title.ToUpper() == item.Label.ToUpper());

                if (group == null)
                {
                    group = new ListItemCollection(item.Label.ToUpper());
                    group.Add(item);
                    groups.Add(group);
                }
                else
                {
                    group.Add(item);
                }
            }

            ContactsLabel.Text = sCount.ToString() + "/" + cCount.ToString();
            return groups;
        }

        private async void OnBackButtonClicked(object sender, EventArgs e)
        {
            // Any type other than "Contacts" or "ContactsBook", including "Import", returns to the
            // import page. The cast requires MainPage to be a NewMainPagePage.
            if (Constants.First_ContactsType == "Contacts")
            {
                ((NewMainPagePage)App.Current.MainPage).NavigateTo(new belvoMextionContactsPage());
            }
            else if (Constants.First_ContactsType == "ContactsBook")
            {
                ((NewMainPagePage)App.Current.MainPage).NavigateTo(new belvoMextionContactBookPage());
            }
            else
            {
                ((NewMainPagePage)App.Current.MainPage).NavigateTo(new belvoMextionImportPage());
            }

        }

        /// <summary>
        /// Always moves forward to the same page, whatever the contacts type.
        /// </summary>
        private async void OnNextButtonClicked(object sender, EventArgs e)
        {
            ((NewMainPagePage)App.Current.MainPage).NavigateTo(new belvoMextionContactsCBookPage());
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            // Any exception here is caught and dropped, so a failed toggle leaves the flags and
            // the label unchanged.
            try
            {
                // Inside a grid cell the switch's BindingContext is a CellData object, and its
                // Source is the row's Contact_Mob.
                DevExpress.Mobile.DataGrid.CellData cd = (sender as Switch).BindingContext as DevExpress.Mobile.DataGrid.CellData;

                Contact_Mob SelRecord = cd.Source as Contact_Mob;
                if (SelRecord != null)
                {
                    // Forcing the switch off raises Toggled again; that second call stops at this
                    // same check.
                    if (SelRecord.IsInvalid == true)
                    {
                        (sender as Switch).IsToggled = false;
                        return;
                    }

                    // The record is found again in the list itself, so of several contacts sharing
                    // a number the toggled one is updated.
                    Contact_Mob SelectedContact = listNew.Where(s => s == SelRecord).FirstOrDefault();

                    if(SelectedContact != null)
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
    }
}
