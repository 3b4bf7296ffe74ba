/*
 * Builds a page that lists four named colours, each as a framed row with a swatch, the name, a hex
 * value and a hue, saturation and luminosity line. The constructor loads the XAML, fills ColorObj
 * records, and passes each record's colour and name to CreateColorView, which works out both text
 * values again from the colour itself. Rows are appended to the page content, so that content must
 * be a StackLayout or the cast throws.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace dorlaLio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrameBoxPage : ContentPage
    {
        public FrameBoxPage()
        {
            // Must run before the loop below, since it sets the Content that the rows are appended
            // to.
            InitializeComponent();

            List<ColorObj> colorFrameList = new List<ColorObj>();

            // Colour components are doubles from 0 to 1, so scaling by 255 and casting gives a
            // byte shown as two hex digits, which traces for red (1, 0, 0) to FF-00-00.
            colorFrameList.Add( new ColorObj
            {
                name = "Red",
                color = Color.Red,
                RGB = String.Format("{0:X2}-{1:X2}-{2:X2}", (int)(255 * Color.Red.R), (int)(255 * Color.Red.G), (int)(255 * Color.Red.B)),
                HRGB = String.Format("{0:F2}, {1:F2}, {2:F2}", Color.Red.Hue, Color.Red.Saturation, Color.Red.Luminosity)
            });
            colorFrameList.Add(new ColorObj
            {
                name = "Blue",
                color = Color.Blue,
                RGB = String.Format("{0:X2}-{1:X2}-{2:X2}", (int)(255 * Color.Blue.R), (int)(255 * Color.Blue.G), (int)(255 * Color.Blue.B)),
                HRGB = String.Format("{0:F2}, {1:F2}, {2:F2}", Color.Blue.Hue, Color.Blue.Saturation, Color.Blue.Luminosity)
            });
            colorFrameList.Add(new ColorObj
            {
                name = "Green",
                color = Color.Green,
                RGB = String.Format("{0:X2}-{1:X2}-{2:X2}", (int)(255 * Color.Green.R), (int)(255 * Color.Green.G), (int)(255 * Color.Green.B)),
                HRGB = String.Format("{0:F2}, {1:F2}, {2:F2}", Color.Green.Hue, Color.Green.Saturation, Color.Green.Luminosity)
            });
            colorFrameList.Add(new ColorObj
            {
                name = "Aqua",
                color = Color.Aqua,
                RGB = String.Format("{0:X2}-{1:X2}-{2:X2}", (int)(255 * Color.Aqua.R), (int)(255 * Color.Aqua.G), (int)(255 * Color.Aqua.B)),
                HRGB = String.Format("{0:F2}, {1:F2}, {2:F2}", Color.Aqua.Hue, Color.Aqua.Saturation, Color.Aqua.Luminosity)
            });

            // One framed row for each colour, below the page's own content.
            foreach (ColorObj colorObj in colorFrameList)
                ((StackLayout)Content).Children.Add(CreateColorView(colorObj.color, colorObj.name));
        }

        /// <summary>
        /// Returns a Frame around a horizontal row holding a BoxView swatch, the bold name that
        /// takes spare width through StartAndExpand, and a right-aligned column of the two value
        /// labels.
        /// </summary>
        Xamarin.Forms.View CreateColorView (Color color, string name)
        {
            Frame frame = new Frame
            {
                OutlineColor = Color.Accent,
                Padding = new Thickness(5)
            };

            StackLayout stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 15
            };

            stackLayout.Children.Add(new BoxView { Color = color });

            stackLayout.Children.Add(new Label
            {
                Text = name,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            });

            stackLayout.Children.Add(new StackLayout
            {
                Children =
                {
                    new Label
                    {
                        // The cast truncates, so 1.0 maps to 255 but 0.999 maps to 254. Both value
                        // labels are hidden for Color.Default, whose components are negative
                        // placeholders rather than a real colour.
                        Text = String.Format("{0:X2}-{1:X2}-{2:X2}", (int)(255 * color.R),
                            (int)(255 * color.G), (int)(255 * color.B)),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        IsVisible = color != Color.Default
                    },
                    new Label
                    {
                        Text = String.Format("{0:F2}, {1:F2}, {2:F2}", color.Hue, color.Saturation,
                            color.Luminosity),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        IsVisible = color != Color.Default
                    }
                },
                HorizontalOptions = LayoutOptions.End
            });

            frame.Content = stackLayout;
            return frame;
        }
    }

    /// <summary>
    /// Holds a colour, its display name and the two preformatted text forms built in the page
    /// constructor.
    /// </summary>
    public class ColorObj
    {
        public string name { get; set; }

        public Color color { get; set; }

        public string RGB { get; set; }

        public string HRGB { get; set; }

    }

}
