// Stand-in for DevExpress' Xamarin.Forms data grid (DevExpress.Mobile.Grid.v16.2, not served here).
// Only the members that the app's pages set or call. It does the grid's plain work: one row per
// item of ItemsSource (row handle = the item's index), a Label per TextColumn/DateColumn and a
// DisplayTemplate view per TemplateColumn whose BindingContext is a CellData, a selected row that
// SelectedDataObject follows, swipe buttons that raise SwipeButtonClick, and Redraw raising
// CustomizeCell for each text cell. Grouping, sorting and summaries are kept but not drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using DevExpress.Data;
using Xamarin.Forms;

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }

    public enum SummaryType { None, Sum, Min, Max, Count, Average }
}

namespace DevExpress.Mobile.DataGrid
{
    public enum ColumnFilterMode { Value, DisplayText }

    public enum GridTotalSummaryVisibility { None, Always }

    public class GridColumn : BindableObject
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsGrouped { get; set; }
        public bool AllowGroup { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public ColumnSortOrder SortOrder { get; set; }
        public ColumnFilterMode ColumnFilterMode { get; set; }
        public int Width { get; set; }
        public string DisplayFormat { get; set; }

        internal virtual string GetDisplayText(object value)
        {
            if (value == null)
                return "";
            return string.IsNullOrEmpty(DisplayFormat) ? value.ToString() : string.Format(DisplayFormat, value);
        }
    }

    public class TextColumn : GridColumn { }

    public class DateColumn : GridColumn { }

    public class TemplateColumn : GridColumn
    {
        public DataTemplate DisplayTemplate { get; set; }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        public GridColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
    }

    public class SwipeButtonInfo : BindableObject
    {
        public string ButtonName { get; set; }
        public Color BackgroundColor { get; set; }
        public int Width { get; set; }
    }

    public class GridColumnSummary : BindableObject
    {
        public string FieldName { get; set; }
        public SummaryType Type { get; set; }
    }

    /// <summary>The BindingContext of a template cell: the row's item and its field value.</summary>
    public class CellData : BindableObject
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(object), typeof(CellData), null,
            propertyChanged: (b, o, n) => ((CellData)b).WriteBack(n));

        readonly PropertyInfo property;

        public CellData(object source, string fieldName)
        {
            Source = source;
            property = source?.GetType().GetProperty(fieldName);
            Value = property?.GetValue(source);
        }

        public object Source { get; }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        void WriteBack(object value)
        {
            if (property != null && property.CanWrite && !Equals(property.GetValue(Source), value))
                property.SetValue(Source, value);
        }
    }

    public class RowData
    {
        public RowData(int rowHandle, object dataObject)
        {
            RowHandle = rowHandle;
            DataObject = dataObject;
        }

        public int RowHandle { get; }
        public object DataObject { get; }
    }

    public class SwipeButtonEventArgs : EventArgs
    {
        public SwipeButtonEventArgs(SwipeButtonInfo buttonInfo, int rowHandle)
        {
            ButtonInfo = buttonInfo;
            RowHandle = rowHandle;
        }

        public SwipeButtonInfo ButtonInfo { get; }
        public int RowHandle { get; }
    }

    public class CustomizeCellEventArgs : EventArgs
    {
        public int RowHandle { get; internal set; }
        public string FieldName { get; internal set; }
        public object Value { get; internal set; }
        public string DisplayText { get; internal set; }
        public bool IsSelected { get; internal set; }
        public Color BackgroundColor { get; set; }
        public Color ForeColor { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void CustomizeCellEventHandler(CustomizeCellEventArgs e);

    public class GridControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(GridControl), null,
            propertyChanged: (b, o, n) => ((GridControl)b).Rebuild());

        public static readonly BindableProperty SelectedDataObjectProperty = BindableProperty.Create(nameof(SelectedDataObject), typeof(object), typeof(GridControl), null);

        readonly StackLayout rows = new StackLayout();
        List<object> items = new List<object>();
        int selectedRowHandle = -1;

        public GridControl()
        {
            Content = rows;
            Columns.CollectionChanged += (s, e) => Rebuild();
        }

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public ObservableCollection<SwipeButtonInfo> RightSwipeButtons { get; } = new ObservableCollection<SwipeButtonInfo>();
        public ObservableCollection<GridColumnSummary> GroupSummaries { get; } = new ObservableCollection<GridColumnSummary>();
        public ObservableCollection<GridColumnSummary> TotalSummaries { get; } = new ObservableCollection<GridColumnSummary>();

        /// <summary>
        /// No header row is drawn whatever this is set to, and Caption is never shown, unlike
        /// DevExpress' grid, which shows column headers by default.
        /// </summary>
        public bool ColumnHeadersVisibility { get; set; } = true;
        public bool AllowEditRows { get; set; }
        public bool ColumnsAutoWidth { get; set; }
        public int RowHeight { get; set; }
        public GridTotalSummaryVisibility TotalSummaryVisibility { get; set; }

        public event EventHandler<SwipeButtonEventArgs> SwipeButtonClick;
        public event CustomizeCellEventHandler CustomizeCell;

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedDataObject
        {
            get { return GetValue(SelectedDataObjectProperty); }
            private set { SetValue(SelectedDataObjectProperty, value); }
        }

        public int RowCount => items.Count;

        public int SelectedRowHandle
        {
            get { return selectedRowHandle; }
            set
            {
                selectedRowHandle = value >= 0 && value < items.Count ? value : -1;
                SelectedDataObject = selectedRowHandle >= 0 ? items[selectedRowHandle] : null;
            }
        }

        public RowData GetRow(int rowHandle)
        {
            return new RowData(rowHandle, rowHandle >= 0 && rowHandle < items.Count ? items[rowHandle] : null);
        }

        /// <summary>What the user's swipe and tap on a row's swipe button does.</summary>
        public void ClickSwipeButton(int rowHandle, string buttonName)
        {
            SwipeButtonInfo info = RightSwipeButtons.FirstOrDefault(b => b.ButtonName == buttonName);
            if (info != null)
                SwipeButtonClick?.Invoke(this, new SwipeButtonEventArgs(info, rowHandle));
        }

        /// <summary>Raises CustomizeCell for each text cell and keeps the colours a handler sets.</summary>
        public void Redraw(bool updateLayout)
        {
            for (int row = 0; row < rows.Children.Count; row++)
            {
                var cells = ((StackLayout)rows.Children[row]).Children;
                for (int col = 0; col < Columns.Count && col < cells.Count; col++)
                {
                    if (!(cells[col] is Label label))
                        continue;
                    var args = new CustomizeCellEventArgs
                    {
                        RowHandle = row,
                        FieldName = Columns[col].FieldName,
                        Value = FieldValue(items[row], Columns[col].FieldName),
                        DisplayText = label.Text ?? "",
                        IsSelected = row == selectedRowHandle,
                        BackgroundColor = Color.Default,
                        ForeColor = Color.Default
                    };
                    CustomizeCell?.Invoke(args);
                    label.BackgroundColor = args.Handled ? args.BackgroundColor : Color.Default;
                    label.TextColor = args.Handled ? args.ForeColor : Color.Default;
                }
            }
        }

        static object FieldValue(object item, string fieldName)
        {
            return item?.GetType().GetProperty(fieldName ?? "")?.GetValue(item);
        }

        void Rebuild()
        {
            object selected = SelectedDataObject;
            // Rows are built only when ItemsSource is replaced or Columns change. Items later
            // added to or removed from the same collection do not appear, unlike DevExpress' grid,
            // which follows collection change notifications.
            items = (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            rows.Children.Clear();
            for (int row = 0; row < items.Count; row++)
            {
                // No tap gesture is attached to a row, so in this stub a row is selected only by
                // setting SelectedRowHandle, unlike DevExpress, where tapping a row selects it.
                var rowView = new StackLayout { Orientation = StackOrientation.Horizontal };
                foreach (GridColumn column in Columns)
                {
                    if (column is TemplateColumn template && template.DisplayTemplate != null)
                    {
                        var view = (View)template.DisplayTemplate.CreateContent();
                        view.BindingContext = new CellData(items[row], column.FieldName);
                        rowView.Children.Add(view);
                    }
                    else
                    {
                        rowView.Children.Add(new Label { Text = column.GetDisplayText(FieldValue(items[row], column.FieldName)) });
                    }
                }
                rows.Children.Add(rowView);
            }
            SelectedRowHandle = items.IndexOf(selected);
        }
    }
}
