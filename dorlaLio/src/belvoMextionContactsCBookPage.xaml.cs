/*
 * Loads the signed-in user's contact categories into the grid and lets the user check them, either
 * one at a time with switches or all at once from the toolbar. On Next, it stores either the one
 * checked category's id or the typed new category text in Constants.SaveContactCategory, then
 * opens the third page. Loading, the toolbar toggle, the switches and Next all read and write the
 * shared CCList. Show and Back both open the second page, but Show does so only when
 * Constants.MobileContacts has entries.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class belvoMextionContactsCBookPage : ContentPage
    {
        public belvoMextionContactsCBookPage()
        {
            InitializeComponent();

            // SelectAll reads the icon of the toolbar item at index 0 as its checked state, so
            // this item must stay first.
            this.ToolbarItems.Add(new ToolbarItem("All", "deselect.png", SelectAll, ToolbarItemOrder.Primary, 0));
            
            // This call is not awaited, so CCList stays empty until loading finishes.
            GetContactCategories();
        }

        private void SelectAll()
        {
            Boolean chkvalue =true;
            // The icon is the toggle state. Starting from "deselect.png", the first tap checks
            // every row and sets "select.png", and the next tap unchecks every row.
            if(ToolbarItems[0].Icon == "select.png")
            {
                ToolbarItems[0].Icon = "deselect.png";
                chkvalue = false;
            }
            else
            {
                ToolbarItems[0].Icon= "select.png";
                chkvalue = true;
            }
           

            foreach(var itm in CCList)
            {
                itm.IsChecked= chkvalue;
            }

            // Setting the source to null before reassigning the same list makes the grid rebind
            // and show the changed IsChecked values.
            dgrid.ItemsSource = null;
            dgrid.ItemsSource = CCList;
        }

        private void SelectNone()
        {

        }

        void LstView_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
        }

        System.Collections.Generic.List<Models.ContactCategories> CCList = new System.Collections.Generic.List<Models.ContactCategories>();
        async void GetContactCategories()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Loading", Acr.UserDialogs.MaskType.Black);
            // This assignment replaces the list object rather than filling the existing one.
            CCList = await App.TodoManager.GetContactCategoriesAsync(Constants.UserInfo.Emp_ID);

            // Rows whose User_ID is 0 are dropped before display.
            CCList.RemoveAll(c => c.User_ID == 0);

            foreach (var itm in CCList)
            {
                // Each row gets a display Contact built from its Emp_Type and OrderNo.
                itm.Customer = new Contact { DisplayName = itm.Emp_Type, Mobile = itm.OrderNo.ToString() };
                itm.IsChecked = false;
            }

            dgrid.ItemsSource = null;
            dgrid.ItemsSource = CCList;
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        async void OnShowButtonClicked(object sender, System.EventArgs e)
        {
            // A null contact list and an empty one both show the same alert.
            if(Constants.MobileContacts == null)
            {
                await DisplayAlert("Alert","Contact not found","OK");
                return;
            }
            if (Constants.MobileContacts.Count == 0)
            {
                await DisplayAlert("Alert", "Contact not found", "OK");
                return;
            }
            NewMainPagePage MainPage = (NewMainPagePage)Application.Current.MainPage;
            MainPage.NavigateTo(new belvoMextionSecondPage());
        }

        
        async void OnBackButtonClicked(object sender, System.EventArgs e)
        {
            NewMainPagePage MainPage = (NewMainPagePage)Application.Current.MainPage;
            MainPage.NavigateTo(new belvoMextionSecondPage());
        }

        async void OnNextButtonClicked(System.Object sender, System.EventArgs e)
        {
            int cnt = 0;
            String emp_typeid = "";
            // Checked ids are joined with commas, so ids 3 and 7 give "3,7," and then "3,7" after
            // the trailing comma is cut.
            foreach (var cb in CCList.Where(c=>c.IsChecked == true))
            {
                cnt = cnt + 1;
                emp_typeid = emp_typeid + cb.Emp_Type_ID + ",";
            }
            if(emp_typeid.Length > 0)
            {
                emp_typeid = emp_typeid.Substring(0,emp_typeid.Length-1);
            }

            if (cnt ==0 && string.IsNullOrEmpty(NewCategoryEntry.Text))
            {
                await DisplayAlert("Alert", "Contact Categories not selected", "OK");
                return;
            }
            else if(emp_typeid.Split(',').Length > 1)
            {
                // "3,7" splits into two parts and is rejected. An empty string splits into one
                // part, so typed text alone gets past this check.
                await DisplayAlert("Alert", "Select One Contact Category Only", "OK");
                return;
            }

            // A checked category takes precedence over any text typed into NewCategoryEntry.
            if (emp_typeid != "")
            {
                Constants.SaveContactCategory = emp_typeid;
            }
            else
            {
                Constants.SaveContactCategory = NewCategoryEntry.Text;
            }

            NewMainPagePage MainPage = (NewMainPagePage)Application.Current.MainPage;
            MainPage.NavigateTo(new belvoMextionThirdPage());
            

        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            try
            {
                // Each switch's BindingContext is the grid's CellData, whose Source is the row.
                // Any exception here is silently ignored.
                Models.ContactCategories SelRecord = (((Switch)sender).BindingContext as DevExpress.Mobile.DataGrid.CellData).Source as Models.ContactCategories;

                if (SelRecord != null)
                {
                    // The row is matched by Emp_Type, so only the first row with that Emp_Type is
                    // updated.
                    Models.ContactCategories cdetail = CCList.Where(s => s.Emp_Type == SelRecord.Emp_Type).FirstOrDefault();
                    if (cdetail != null)
                    {
                        cdetail.IsChecked = ((Switch)sender).IsToggled;
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
