using System;
using Xamarin.Forms;

namespace dorlaLio
{
    /// <summary>
    /// The Entry that the login and recharge forms use.
    /// </summary>
    public class LineEntry : Entry
    {
    }

    /// <summary>
    /// A tick box for list rows; Checked is raised whenever IsChecked changes.
    /// </summary>
    public class Checkbox : View
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(Checkbox), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Checkbox)b).Checked?.Invoke(b, EventArgs.Empty));

        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(Checkbox), Color.Default);

        public event EventHandler Checked;

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
    }
}
