/*
 * A list row cell that shows a country code on the left and a green checkbox on the right, both
 * bound to the row's binding context. The label only reads country_code, while the checkbox writes
 * its state back to IsChecked through a two-way binding.
 */
using Xamarin.Forms;

namespace dorlaLio
{
    public class CountryListViewWithCheckBox : ViewCell
    {
        Grid grid;

        public CountryListViewWithCheckBox()
        {
            grid = new Grid
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(15, GridUnitType.Star)}, 
                        new ColumnDefinition {Width = new GridLength(20, GridUnitType.Absolute)}
                    }
            };
            View = grid;

            Checkbox cbCountry = new Checkbox
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 24,
                HeightRequest = 24,
                Color = Color.Green
            };

            Label countryLbl = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };

            countryLbl.SetBinding(Label.TextProperty, new Binding("country_code"));
            // Establish bindings
            cbCountry.SetBinding(Checkbox.IsCheckedProperty, "IsChecked", BindingMode.TwoWay);

            // Grid.Children.Add takes column then row, so the checkbox goes into the fixed right
            // column and the label into the star-sized left column of the single row.
            grid.Children.Add(cbCountry, 1, 0);
            grid.Children.Add(countryLbl, 0, 0);
        }
    }
}
