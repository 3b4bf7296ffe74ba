/*
 * Shows the current employee's contact categories as a checkable list and passes the chosen ones
 * to the next step. CCList is the shared state: it is loaded asynchronously from the constructor,
 * changed by row taps and the All/None toolbar items, and bound again to lstView after each
 * change. Next collects the checked categories into Constants.ContactCategorySelected before it
 * navigates. Show goes on only when Constants.MobileContacts holds at least one entry.
 */
using dorlaLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class belvoMextionContactBookPage : ContentPage
    {
        /// <summary>
        /// The same instances are changed in place and bound again, so check states carry over each
        /// time the list is redrawn.
        /// </summary>
        private List<ContactCategories> CCList;

        public belvoMextionContactBookPage()
        {
            InitializeComponent();

            ToolbarItems.Add(new ToolbarItem("All", null, SelectAll, ToolbarItemOrder.Secondary));
            ToolbarItems.Add(new ToolbarItem("None", null, SelectNone, ToolbarItemOrder.Secondary));

            lstView.ItemTemplate = new DataTemplate(typeof(WrappedItemSelectionTemplateCC));

            lstView.ItemSelected += LstView_ItemSelected;

            GetContactCategories();

        }

        void SelectAll()
        {
            foreach (var r in CCList)
            {
                if (r.IsChecked == false)
                {
                    r.IsChecked = true;
                }
            }

            // Clearing ItemsSource and then setting the same list forces the ListView to rebuild
            // its rows, so they show the new IsChecked values; assigning the same reference alone
            // would not count as a change.
            lstView.ItemsSource = null;

            lstView.ItemsSource = CCList;
        }

        void SelectNone()
        {
            foreach (var r in CCList)
            {
                if (r.IsChecked == true)
                {
                    r.IsChecked = false;
                }
            }

            lstView.ItemsSource = null;

            lstView.ItemsSource = CCList;
        }


        void LstView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises this event again with a null item, and
            // this return ends that second call.
            if (e.SelectedItem == null) return;

            var current = (ContactCategories)e.SelectedItem;
            // Flips the check state, and clearing the selection lets the same row be tapped again.
            current.IsChecked = current.IsChecked ? false : true;
            ((ListView)sender).SelectedItem = null; //de-select

            lstView.ItemsSource = null;

            lstView.ItemsSource = CCList;
        }


        private async void GetContactCategories()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Loading", Acr.UserDialogs.MaskType.Black);
            CCList = await App.TodoManager.GetContactCategoriesAsync(Constants.UserInfo.Emp_ID);
            
            // Drops categories whose User_ID is 0; ToList copies the matches first so removing
            // from CCList does not break the enumeration.
            foreach (var item in CCList.Where(c => c.User_ID == 0).ToList())
                    CCList.Remove(item);
            

            foreach (var recs in CCList)
            {
                // Every remaining category starts unchecked.
                recs.IsChecked = false;
            }

            lstView.ItemsSource = CCList;
            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
        }

        async void OnShowButtonClicked(object sender, EventArgs e)
        {
            if (Constants.MobileContacts == null)
            {
                await DisplayAlert("Alert", "Contact not found", "OK");
                return;
            }

            // A null list and an empty list both show the same alert.
            if (Constants.MobileContacts.Count == 0)
            {
                await DisplayAlert("Alert", "Contact not found", "OK");
                return;
            }
          
            ((NewMainPagePage)Xamarin.Forms.Application.Current.MainPage).NavigateTo(new belvoMextionSecondPage());
        }

        async void OnBackButtonClicked(object sender, EventArgs e)
        {
            ((NewMainPagePage)Xamarin.Forms.Application.Current.MainPage).NavigateTo(new belvoMextionFirstPage());
        }

        async void OnNextButtonClicked(object sender, EventArgs e)
        {
            int contactSelected = 0;
            string cs = "";
            foreach (var recs in CCList.Where(c => c.IsChecked).ToList())
            {
                contactSelected++;
                // For example, checked IDs 3 and 7 give "3,7," with a trailing comma.
                cs += recs.Emp_Type_ID.ToString() + ",";
            }
            if (contactSelected == 0)
            {
                await DisplayAlert("Alert", "Contact Categories not selected", "OK");
                return;
            }

            Constants.ContactCategorySelected = cs;

            ((NewMainPagePage)Xamarin.Forms.Application.Current.MainPage).NavigateTo(new belvoMextionThirdPage());
        }
    }

}
