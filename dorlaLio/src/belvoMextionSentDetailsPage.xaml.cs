/*
 * Shows the mobile numbers of the campaign in Constants.CampaignId in a DevExpress grid and
 * highlights cells that match search text. The constructor starts the load without awaiting it.
 * Typing in the search bar stores the text in searchText and redraws the grid, which runs
 * OnCustomizeCell again for each cell.
 */
using System;
using System.Collections.Generic;
using dorlaLio.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.DataGrid.Theme;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class belvoMextionSentDetailsPage : ContentPage
    {
        string searchText;
        public belvoMextionSentDetailsPage()
        {
            InitializeComponent();
            ToolbarItems.Add(new ToolbarItem("Back", "back_icon.png", () =>
            {
                // Assumes the application's main page is a NewMainPagePage; any other type makes
                // this cast throw.
                var rootpage = (NewMainPagePage)Application.Current.MainPage;
                rootpage.NavigateTo(new belvoMextionSentPage());
            }, ToolbarItemOrder.Default, 0));
            ToolbarItems.Add(new ToolbarItem("Search", "search.png", () =>
            {
                searchBar.IsVisible = true;
            }, ToolbarItemOrder.Default, 0));
            Fill_Mobiles();
        }
        private async void Fill_Mobiles()
        {
            UserDialogs.Instance.ShowLoading("Loading", MaskType.Black);
            List<SMS_Campaign> lstSMS_Campaign = await App.TodoManager.GetSMS_CampaignMobilesAsync(Constants.CampaignId);
            grid.ItemsSource = lstSMS_Campaign;
            UserDialogs.Instance.HideLoading();
        }
        void OnCustomizeCell(CustomizeCellEventArgs e)
        {
            // Empty search text leaves every cell with default styling. Otherwise matching is a
            // case-insensitive substring test, so "55" highlights "0555123", and selected cells
            // keep their selection look.
            if (String.IsNullOrEmpty(searchText)) return;
            if (e.DisplayText.ToUpper().Contains(searchText.ToUpper()) && !e.IsSelected)
            {
                e.BackgroundColor = ThemeManager.Theme.CellCustomizer.HighlightColor;
                e.ForeColor = Color.Black;
                e.Handled = true;
            }
        }

        void searchBar_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            searchText = searchBar.Text;
            grid.Redraw(false);

        }
    }
}
