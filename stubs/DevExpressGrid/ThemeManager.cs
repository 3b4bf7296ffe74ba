// Stand-in for DevExpress' grid themes (DevExpress.Mobile.Grid.v16.2, not served here): the
// theme objects that the app's pages set, holding their values.
using Xamarin.Forms;

namespace DevExpress.Mobile.DataGrid.Theme
{
    public class ThemeFontAttributes
    {
        public ThemeFontAttributes(string family, double size, FontAttributes attributes, Color color)
        {
            Family = family;
            Size = size;
            Attributes = attributes;
            Color = color;
        }

        public string Family { get; }
        public double Size { get; }
        public FontAttributes Attributes { get; }
        public Color Color { get; }
    }

    public class HeaderCustomizer
    {
        public Color BackgroundColor { get; set; } = Color.White;
        public ThemeFontAttributes Font { get; set; } = new ThemeFontAttributes("", 14, FontAttributes.None, Color.Black);
    }

    public class CellCustomizer
    {
        public Color BorderColor { get; set; } = Color.LightGray;
        public Color HighlightColor { get; set; } = Color.Yellow;
    }

    public class GridControlCustomizer
    {
        public Thickness BorderThickness { get; set; }
    }

    public class Theme
    {
        public HeaderCustomizer HeaderCustomizer { get; set; } = new HeaderCustomizer();
        public CellCustomizer CellCustomizer { get; set; } = new CellCustomizer();
        public GridControlCustomizer GridControlCustomizer { get; set; } = new GridControlCustomizer();
    }

    public static class ThemeManager
    {
        public static string ThemeName { get; set; } = "Light";
        /// <summary>
        /// Nothing in the stubbed GridControl reads these values, so changing the theme alters no
        /// grid, unlike DevExpress, whose grids draw with the current theme.
        /// </summary>
        public static Theme Theme { get; set; } = new Theme();
    }
}
