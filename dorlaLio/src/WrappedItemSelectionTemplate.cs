/*
 * A list cell showing an item's DisplayName and Mobile in two stacked labels, with a switch on the
 * right bound two-way to IsChecked.
 */
using Xamarin.Forms;

namespace dorlaLio
{
	public class WrappedItemSelectionTemplate : ViewCell
	{
		public WrappedItemSelectionTemplate ()
		{
			var displayName = new Label ();
			displayName.SetBinding (Label.TextProperty, new Binding ("DisplayName"));

			var mobile = new Label ();
			mobile.SetBinding (Label.TextProperty, new Binding ("Mobile"));

			var isChecked = new Switch ();
			// TwoWay mode makes toggling the switch write IsChecked back to the bound item.
			isChecked.SetBinding (Switch.IsToggledProperty, new Binding ("IsChecked", BindingMode.TwoWay));

			var layout = new RelativeLayout {};
			// The labels take the parent's width minus 60 to leave room for the switch. In a
			// 320-wide cell, the labels are 260 wide and the switch spans 265 to 315.
			layout.Children.Add(displayName,Constraint.Constant(5),Constraint.Constant(5),Constraint.RelativeToParent((p) => {return p.Width-60;}),Constraint.Constant(30));
			layout.Children.Add(mobile, Constraint.Constant(5),Constraint.Constant(30),Constraint.RelativeToParent((p) => {return p.Width-60;}),Constraint.Constant(30));
			layout.Children.Add (isChecked,Constraint.RelativeToParent((p) => {return p.Width-55;}),Constraint.Constant(5),Constraint.Constant(50),Constraint.Constant(30));

			View = layout;
		}
	}
}
