/*
 * Builds a list row whose check box and two labels are bound by property name to the row's item.
 * IsChecked is bound two-way, so ticking the box writes back to the item, while Emp_Type and
 * Status are only displayed. The constructor does all the work: it puts a grid inside a stack
 * layout that becomes the cell's view.
 */
using Xamarin.Forms;

namespace dorlaLio
{
    public class CCListViewWithCheckBox : ViewCell
    {
        Grid grid;

        public CCListViewWithCheckBox()
        {
            // No child is placed in column 0, so its fixed 15-unit width acts as a left margin
            // before the check box.
            grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(20, GridUnitType.Auto) },
                },
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(100, GridUnitType.Auto)},
                    new RowDefinition { Height = new GridLength(100, GridUnitType.Auto) }
                }
            };

            var stackMain = new StackLayout();

            stackMain.Children.Add(grid);

            View = stackMain;

            var checkBox = new Checkbox
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest=24,
                HeightRequest=24,
                Color=Color.Green
            };

            checkBox.SetBinding(Checkbox.IsCheckedProperty, "IsChecked", BindingMode.TwoWay);

            var lblEmp_type = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            var lblStatus = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };

            lblEmp_type.SetBinding(Label.TextProperty, "Emp_Type");
            lblStatus.SetBinding(Label.TextProperty, "Status");

            // The check box sits in row 0 of column 1, with Emp_Type to its right in row 0 and
            // Status below Emp_Type in row 1.
            grid.Children.Add(checkBox, 1, 0);
            grid.Children.Add(lblEmp_type, 2, 0);
            grid.Children.Add(lblStatus, 2, 1);
        }

    }
}
