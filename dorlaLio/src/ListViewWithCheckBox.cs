/*
 * Builds a list row whose checkbox is bound to the item's IsChecked and sits beside two labels
 * bound to DisplayName and Mobile. When the box toggles, the handler passes the new state to the
 * bound ListItemValue through SetChecked. It then updates a checked/total tally stored in the
 * owning ListView's ClassId, which it reaches by walking up the visual tree.
 */
using System;
using Xamarin.Forms;
namespace dorlaLio
{
	public class ListViewWithCheckBox : ViewCell
	{
		private Grid grid;

		public ListViewWithCheckBox()
		{
			grid = new Grid
			{
				ColumnDefinitions = { new ColumnDefinition{ Width = new GridLength(15, GridUnitType.Star) },
					new ColumnDefinition{ Width = new GridLength(20, GridUnitType.Star) }},
				RowDefinitions = { new RowDefinition{ Height = new GridLength(100, GridUnitType.Star) },
					new RowDefinition{ Height = new GridLength(100, GridUnitType.Star) }}
			};

			var stackView = new StackLayout ();
			stackView.Children.Add (grid);
			// The StackLayout is the grid's parent and the cell's View, so the handler's Parent
			// walk depends on this nesting.
			View = stackView;
			var checkBox = new Checkbox ()
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center
			};
			checkBox.WidthRequest = 24;
			checkBox.HeightRequest = 24;
			checkBox.Color = Color.Green;
			checkBox.SetBinding (Checkbox.IsCheckedProperty, new Binding ("IsChecked"));
			checkBox.Checked+=CheckBox_Checked;

			var displayName = new Label()
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center
			};
			displayName.SetBinding(Label.TextProperty, new Binding("DisplayName"));

			var mobile = new Label()
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center
			};
			mobile.SetBinding(Label.TextProperty, new Binding("Mobile"));
			// The checkbox takes row 0 of column 1, the name label row 0 of column 2, and the
			// mobile label row 1 of column 2.
			grid.Children.Add (checkBox, 1, 0);
			grid.Children.Add (displayName, 2, 0);
			grid.Children.Add (mobile, 2, 1);
		}

		void CheckBox_Checked (object sender, EventArgs e)
		{
			var checkBox = sender as Checkbox;
			// Non-ListItemValue contexts are ignored, and the running count is left unchanged.
			var listItemValue = checkBox.BindingContext as ListItemValue;

			if (listItemValue != null) {
				listItemValue.SetChecked (listItemValue.DisplayName, listItemValue.Mobile, checkBox.IsChecked);
				// This cast succeeds only while the checkbox is a direct child of the grid, as the
				// constructor places it.
				var grid = checkBox.Parent as Grid;

				if (grid != null) {
					// Walks grid to StackLayout to this cell to its ListView. Changing the nesting
					// above breaks this, and the count stops updating.
					var listView = grid.Parent.Parent.Parent as ListView;

					if (listView != null) {
						if (listView.ClassId != null) {
							// ClassId holds "checked/total". For example, "2/10" becomes "3/10" on
							// tick. Without a '/' or with non-numeric parts, the conversion
							// throws.
							int checkedCount = Convert.ToInt32(listView.ClassId.Split ('/') [0]);
							int totalCount = Convert.ToInt32(listView.ClassId.Split ('/') [1]);

							if (!checkBox.IsChecked) {
								checkedCount--;
							} else {
								checkedCount++;
							}
							// Only the checked count changes; the total is written back as read.
							listView.ClassId = checkedCount.ToString() + '/' + totalCount.ToString();
						}

					}
				}
			}
		}
	}
}
