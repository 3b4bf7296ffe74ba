/*
 * Lays out a list row with two stacked labels bound to Emp_Type and Status and a switch bound
 * two-way to IsChecked, using a relative layout whose widths follow the parent's width.
 */
using Xamarin.Forms;

namespace dorlaLio
{
    public class WrappedItemSelectionTemplateCC:ViewCell
    {
        public WrappedItemSelectionTemplateCC()
        {
            var lblEmpType = new Label();
            var lblStatus = new Label();
            Switch switchEnabled = new Switch();          

            lblEmpType.SetBinding(Label.TextProperty, "Emp_Type");
            switchEnabled.SetBinding(Switch.IsToggledProperty, "IsChecked", BindingMode.TwoWay);
            lblStatus.SetBinding(Label.TextProperty, "Status");
            

            var relativeLayout = new RelativeLayout();

            // The labels run from x=5 to width-55, which is where the switch begins; with a
            // 360-wide parent, the labels cover 5 to 305 and the switch covers 305 to 355, leaving
            // 5 on the right.
            relativeLayout.Children.Add(view: lblEmpType,
               Constraint.Constant(5),
               Constraint.Constant(5),
               Constraint.RelativeToParent((p) => { return p.Width - 60; }),
               Constraint.Constant(30));
            // Status starts at y=30, so its 30-high box overlaps the last 5 units of the Emp_Type
            // label, which spans 5 to 35.
            relativeLayout.Children.Add(view: lblStatus,
           Constraint.Constant(5),
           Constraint.Constant(30),
           Constraint.RelativeToParent((p) => { return p.Width - 60; }),
           Constraint.Constant(30));
 
            relativeLayout.Children.Add(view: switchEnabled,
                Constraint.RelativeToParent((p) => { return p.Width - 55; }),
                Constraint.Constant(5),
                Constraint.Constant(50),
                Constraint.Constant(30));

            View = relativeLayout;
        }
    }
}
