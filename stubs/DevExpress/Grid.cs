// Stand-in for the DevExpress WPF library v21.2 (not the real one): the data grid of
// DevExpress.Xpf.Grid and DevExpress.Xpf.Grid.Themes, as far as the suite uses them.
// The grid keeps the rows of its ItemsSource (a row handle is the row's place as shown: its list
// index unless a column header sorted the rows), the columns, the focused row and column and the
// selection, reads and writes cell values (unbound columns through CustomUnboundColumnData), and
// raises the events when what they report changes. It draws with plain WPF (Themes/Grid.xaml): the
// view shows a header per visible column and a row element per record (a card in a card view);
// each cell shows its text, its column's editor (EditSettings) or its CellTemplate, and edits
// through that editor (or a TextEdit) while it is the active editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Utils.Localization;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.XtraEditors.DXErrorProvider;

namespace DevExpress.Xpf.Grid
{
    public enum EditorButtonShowMode { ShowAlways, ShowForFocusedCell, ShowForFocusedRow, ShowOnlyInEditor }
    public enum ExceptionMode { NoAction, Ignore }
    public enum GridMenuType { Column, RowCell }
    public enum GridViewNavigationStyle { Row, Cell, None }
    public enum ShowFilterPanelMode { Default, Never }
    public enum ShowSearchPanelMode { Default, Hidden, Hotkey, Never }
    public enum TableViewHitTest { None, ColumnHeader, BandPanelColumnSplitter, Stub, Button }
    [Flags] public enum UseLightweightTemplates { None = 0 }
    public enum CardLayout { Columns, Rows }
    public enum GridControlStringId { MenuColumnBestFit, MenuColumnBestFitColumns }
    public enum MultiSelectMode { None, Row }
    public enum AutoGenerateColumnsMode { AddNew, None }
    public enum BestFitMode { Default, AllRows }
    public enum ColumnFilterMode { Value }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);
    public delegate void EditorEventHandler(object sender, EditorEventArgs e);
    public delegate void FocusedRowHandleChangedEventHandler(object sender, FocusedRowHandleChangedEventArgs e);
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
    public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);
    public delegate void GridColumnDataEventHandler(object sender, GridColumnDataEventArgs e);
    public delegate void GridRowValidationEventHandler(object sender, GridRowValidationEventArgs e);
    public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);
    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);
    public delegate void RowEventHandler(object sender, RowEventArgs e);
    public delegate void ShowingEditorEventHandler(object sender, ShowingEditorEventArgs e);

    /// <summary>Strings of the grid (<see cref="XtraLocalizer{T}.Active"/> chooses the localizer).</summary>
    public class GridControlLocalizer : XtraLocalizer<GridControlStringId>
    {
        protected override void PopulateStringTable()
        {
            AddString(GridControlStringId.MenuColumnBestFit, "Best Fit");
            AddString(GridControlStringId.MenuColumnBestFitColumns, "Best Fit (all columns)");
        }
    }

    /// <summary>The handle of a row (its list index).</summary>
    public class RowHandle
    {
        public RowHandle(int value) { Value = value; }
        public int Value { get; }
    }

    /// <summary>The data of a row: the row object and its handle (the view keeps one per handle; Row follows the list when the grid refreshes).</summary>
    public class RowData : DependencyObject
    {
        private static readonly DependencyPropertyKey RowPropertyKey = Dp.RegisterReadOnly<RowData, object>("Row");
        public static readonly DependencyProperty RowProperty = RowPropertyKey.DependencyProperty;

        public RowData(object row, int rowHandle)
        {
            Row = row;
            RowHandle = new RowHandle(rowHandle);
        }

        public object Row { get { return GetValue(RowProperty); } internal set { SetValue(RowPropertyKey, value); } }
        public RowHandle RowHandle { get; }

        /// <summary>The view that shows the row.</summary>
        internal DataViewBase View { get; set; }

        internal int RowHandleValue() { return RowHandle.Value; }
    }

    /// <summary>The data of a column.</summary>
    public class GridColumnData : DependencyObject
    {
        public GridColumnData(ColumnBase column) { Column = column; }
        public ColumnBase Column { get; }
    }

    /// <summary>
    /// The data of a cell: its column, its row, its value as shown and edited (the cell's editor
    /// binds its EditValue to Value; the view writes Value into the record when the editor posts)
    /// and its display text. It is the DataContext of the cell and of its CellTemplate.
    /// </summary>
    public class EditGridCellData : GridColumnData
    {
        public static readonly DependencyProperty ValueProperty = Dp.Register<EditGridCellData, object>("Value", null,
            (d, e) => ((EditGridCellData)d).OnValueChanged(e.NewValue), true);
        private static readonly DependencyPropertyKey DisplayTextPropertyKey = Dp.RegisterReadOnly<EditGridCellData, string>("DisplayText");
        public static readonly DependencyProperty DisplayTextProperty = DisplayTextPropertyKey.DependencyProperty;

        private bool loading;

        public EditGridCellData(ColumnBase column, RowData rowData) : base(column) { RowData = rowData; }
        public RowData RowData { get; }
        public object Row { get { return RowData?.Row; } }
        public object Value { get { return GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public string DisplayText { get { return (string)GetValue(DisplayTextProperty); } }

        internal DataViewBase View { get; set; }
        /// <summary>The cell element.</summary>
        internal CellContentPresenter Cell { get; set; }
        /// <summary>The presenter of the cell's content (text, editor or CellTemplate).</summary>
        internal CellEditor Presenter { get; set; }
        /// <summary>The editor the cell always shows: PART_Editor of its CellTemplate or the editor of its column's EditSettings (none for a text cell).</summary>
        internal BaseEdit Editor { get; set; }
        internal int RowHandleValue { get { return RowData.RowHandle.Value; } }
        internal GridColumn GridColumn { get { return Column as GridColumn; } }

        /// <summary>Reads the value and the display text of the cell from its record (no edit is reported).</summary>
        internal void Load()
        {
            GridControl grid = View?.Grid;
            if (grid == null) return;
            loading = true;
            try { Value = grid.GetCellValue(RowHandleValue, GridColumn); }
            finally { loading = false; }
            SetValue(DisplayTextPropertyKey, grid.GetDisplayText(RowHandleValue, GridColumn, Value));
        }

        private void OnValueChanged(object value)
        {
            if (!loading) View?.OnCellValueEdited(this, value);
        }
    }

    /// <summary>The width of a column: pixels, or a share of the free width (star).</summary>
    [TypeConverter(typeof(GridColumnWidthConverter))]
    public struct GridColumnWidth
    {
        public GridColumnWidth(double value) : this(value, false) { }

        public GridColumnWidth(double value, bool isStar)
        {
            Value = value;
            IsStar = isStar;
        }

        public double Value { get; }
        public bool IsStar { get; }

        public static implicit operator GridColumnWidth(double value) { return new GridColumnWidth(value); }

        public override string ToString()
        {
            return IsStar ? (Value == 1 ? "*" : Value.ToString(CultureInfo.InvariantCulture) + "*") : Value.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Reads "120", "*", "2*" or "Auto" (the default width) as a <see cref="GridColumnWidth"/>.</summary>
    public class GridColumnWidthConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || sourceType == typeof(double) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is double) return new GridColumnWidth((double)value);
            var text = (value as string)?.Trim();
            if (text == null) return base.ConvertFrom(context, culture, value);
            if (string.Equals(text, "Auto", StringComparison.OrdinalIgnoreCase)) return new GridColumnWidth(double.NaN);
            if (text.EndsWith("*", StringComparison.Ordinal))
            {
                string number = text.Substring(0, text.Length - 1);
                return new GridColumnWidth(number.Length == 0 ? 1 : double.Parse(number, CultureInfo.InvariantCulture), true);
            }
            return new GridColumnWidth(double.Parse(text, CultureInfo.InvariantCulture));
        }
    }

    /// <summary>The base of grid columns: the width.</summary>
    public class BaseColumn : FrameworkContentElement
    {
        public static readonly DependencyProperty WidthProperty = Dp.Register<BaseColumn, GridColumnWidth>("Width", new GridColumnWidth(double.NaN),
            (d, e) => ((BaseColumn)d).UpdateActualWidth());
        private static readonly DependencyPropertyKey ActualWidthPropertyKey = Dp.RegisterReadOnly<BaseColumn, double>("ActualWidth", double.NaN);
        public static readonly DependencyProperty ActualWidthProperty = ActualWidthPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey ActualHeaderWidthPropertyKey = Dp.RegisterReadOnly<BaseColumn, double>("ActualHeaderWidth", double.NaN);
        public static readonly DependencyProperty ActualHeaderWidthProperty = ActualHeaderWidthPropertyKey.DependencyProperty;
        public static readonly DependencyProperty MaxWidthProperty = Dp.Register<BaseColumn, double>("MaxWidth", double.PositiveInfinity,
            (d, e) => ((BaseColumn)d).UpdateActualWidth());
        public static readonly DependencyProperty HeaderProperty = Dp.Register<BaseColumn, object>("Header");
        public static readonly DependencyProperty HeaderTemplateProperty = Dp.Register<BaseColumn, DataTemplate>("HeaderTemplate");
        public static readonly DependencyProperty VisibleProperty = Dp.Register<BaseColumn, bool>("Visible", true);
        public static readonly DependencyProperty VisibleIndexProperty = Dp.Register<BaseColumn, int>("VisibleIndex", -1);
        public static readonly DependencyProperty HorizontalHeaderContentAlignmentProperty = Dp.Register<BaseColumn, HorizontalAlignment>("HorizontalHeaderContentAlignment");
        public static readonly DependencyProperty VerticalHeaderContentAlignmentProperty = Dp.Register<BaseColumn, VerticalAlignment>("VerticalHeaderContentAlignment");
        public static readonly DependencyProperty AllowSortingProperty = Dp.Register<BaseColumn, DefaultBoolean>("AllowSorting", DefaultBoolean.Default);
        public static readonly DependencyProperty ColumnHeaderContentStyleProperty = Dp.Register<BaseColumn, Style>("ColumnHeaderContentStyle");
        public static readonly DependencyProperty HeaderCustomizationAreaTemplateProperty = Dp.Register<BaseColumn, DataTemplate>("HeaderCustomizationAreaTemplate");

        public GridColumnWidth Width { get { return (GridColumnWidth)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public double ActualWidth { get { return (double)GetValue(ActualWidthProperty); } }
        public double ActualHeaderWidth { get { return (double)GetValue(ActualHeaderWidthProperty); } }
        public double MaxWidth { get { return (double)GetValue(MaxWidthProperty); } set { SetValue(MaxWidthProperty, value); } }
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public DataTemplate HeaderTemplate { get { return (DataTemplate)GetValue(HeaderTemplateProperty); } set { SetValue(HeaderTemplateProperty, value); } }
        public bool Visible { get { return (bool)GetValue(VisibleProperty); } set { SetValue(VisibleProperty, value); } }
        public int VisibleIndex { get { return (int)GetValue(VisibleIndexProperty); } set { SetValue(VisibleIndexProperty, value); } }
        public HorizontalAlignment HorizontalHeaderContentAlignment { get { return (HorizontalAlignment)GetValue(HorizontalHeaderContentAlignmentProperty); } set { SetValue(HorizontalHeaderContentAlignmentProperty, value); } }
        public VerticalAlignment VerticalHeaderContentAlignment { get { return (VerticalAlignment)GetValue(VerticalHeaderContentAlignmentProperty); } set { SetValue(VerticalHeaderContentAlignmentProperty, value); } }
        public DefaultBoolean AllowSorting { get { return (DefaultBoolean)GetValue(AllowSortingProperty); } set { SetValue(AllowSortingProperty, value); } }
        public Style ColumnHeaderContentStyle { get { return (Style)GetValue(ColumnHeaderContentStyleProperty); } set { SetValue(ColumnHeaderContentStyleProperty, value); } }
        public DataTemplate HeaderCustomizationAreaTemplate { get { return (DataTemplate)GetValue(HeaderCustomizationAreaTemplateProperty); } set { SetValue(HeaderCustomizationAreaTemplateProperty, value); } }

        /// <summary>The grid whose Columns hold this column.</summary>
        internal GridControl Owner { get; set; }

        /// <summary>A pixel width is the actual width (capped by MaxWidth); a star width has no size until laid out (the view then sets it).</summary>
        private void UpdateActualWidth()
        {
            SetActualWidth(Width.IsStar ? double.NaN : Math.Min(Width.Value, MaxWidth));
        }

        internal void SetActualWidth(double width)
        {
            SetValue(ActualWidthPropertyKey, width);
            SetValue(ActualHeaderWidthPropertyKey, width);
        }

        /// <summary>The view of the owning grid redraws what a changed column property shows.</summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            Owner?.View?.OnColumnPropertyChanged(this, e.Property);
        }
    }

    /// <summary>A column: its field, editing and filter settings, templates and styles.</summary>
    public class ColumnBase : BaseColumn
    {
        public static readonly DependencyProperty FieldNameProperty = Dp.Register<ColumnBase, string>("FieldName");
        public static readonly DependencyProperty UnboundTypeProperty = Dp.Register<ColumnBase, UnboundColumnType>("UnboundType");
        public static readonly DependencyProperty ReadOnlyProperty = Dp.Register<ColumnBase, bool>("ReadOnly");
        public static readonly DependencyProperty AllowEditingProperty = Dp.Register<ColumnBase, DefaultBoolean>("AllowEditing", DefaultBoolean.Default);
        public static readonly DependencyProperty AllowFocusProperty = Dp.Register<ColumnBase, bool>("AllowFocus", true);
        public static readonly DependencyProperty TabStopProperty = Dp.Register<ColumnBase, bool>("TabStop", true);
        public static readonly DependencyProperty EditSettingsProperty = Dp.Register<ColumnBase, BaseEditSettings>("EditSettings");
        public static readonly DependencyProperty CellTemplateProperty = Dp.Register<ColumnBase, DataTemplate>("CellTemplate");
        public static readonly DependencyProperty CellTemplateSelectorProperty = Dp.Register<ColumnBase, DataTemplateSelector>("CellTemplateSelector");
        public static readonly DependencyProperty EditTemplateProperty = Dp.Register<ColumnBase, ControlTemplate>("EditTemplate");
        public static readonly DependencyProperty DisplayTemplateProperty = Dp.Register<ColumnBase, ControlTemplate>("DisplayTemplate");
        private static readonly DependencyPropertyKey ActualCellStylePropertyKey = Dp.RegisterReadOnly<ColumnBase, Style>("ActualCellStyle");
        public static readonly DependencyProperty CellStyleProperty = Dp.Register<ColumnBase, Style>("CellStyle", null,
            (d, e) => d.SetValue(ActualCellStylePropertyKey, e.NewValue));
        public static readonly DependencyProperty ActualCellStyleProperty = ActualCellStylePropertyKey.DependencyProperty;
        /// <summary>
        /// Nothing in this stub reads AutoFilterValue, so it filters no rows. DevExpress filters
        /// the column by this value.
        /// </summary>
        public static readonly DependencyProperty AutoFilterValueProperty = Dp.Register<ColumnBase, object>("AutoFilterValue");
        public static readonly DependencyProperty AutoFilterRowCellStyleProperty = Dp.Register<ColumnBase, Style>("AutoFilterRowCellStyle");
        public static readonly DependencyProperty AutoFilterRowDisplayTemplateProperty = Dp.Register<ColumnBase, ControlTemplate>("AutoFilterRowDisplayTemplate");
        public static readonly DependencyProperty AutoFilterRowEditTemplateProperty = Dp.Register<ColumnBase, ControlTemplate>("AutoFilterRowEditTemplate");
        public static readonly DependencyProperty ColumnFilterModeProperty = Dp.Register<ColumnBase, ColumnFilterMode>("ColumnFilterMode");
        public static readonly DependencyProperty HorizontalContentAlignmentProperty = Dp.Register<ColumnBase, HorizontalAlignment>("HorizontalContentAlignment");
        public static readonly DependencyProperty VerticalContentAlignmentProperty = Dp.Register<ColumnBase, VerticalAlignment>("VerticalContentAlignment");
        public static readonly DependencyProperty SortIndexProperty = Dp.Register<ColumnBase, int>("SortIndex", -1);
        public static readonly DependencyProperty SortOrderProperty = Dp.Register<ColumnBase, ColumnSortOrder>("SortOrder");
        public static readonly DependencyProperty SortModeProperty = Dp.Register<ColumnBase, XtraGrid.ColumnSortMode>("SortMode");
        public static readonly DependencyProperty IsSmartProperty = Dp.Register<ColumnBase, bool>("IsSmart");

        public string FieldName { get { return (string)GetValue(FieldNameProperty); } set { SetValue(FieldNameProperty, value); } }
        public UnboundColumnType UnboundType { get { return (UnboundColumnType)GetValue(UnboundTypeProperty); } set { SetValue(UnboundTypeProperty, value); } }
        public bool ReadOnly { get { return (bool)GetValue(ReadOnlyProperty); } set { SetValue(ReadOnlyProperty, value); } }
        public DefaultBoolean AllowEditing { get { return (DefaultBoolean)GetValue(AllowEditingProperty); } set { SetValue(AllowEditingProperty, value); } }
        public bool AllowFocus { get { return (bool)GetValue(AllowFocusProperty); } set { SetValue(AllowFocusProperty, value); } }
        public bool TabStop { get { return (bool)GetValue(TabStopProperty); } set { SetValue(TabStopProperty, value); } }
        public BaseEditSettings EditSettings { get { return (BaseEditSettings)GetValue(EditSettingsProperty); } set { SetValue(EditSettingsProperty, value); } }
        public DataTemplate CellTemplate { get { return (DataTemplate)GetValue(CellTemplateProperty); } set { SetValue(CellTemplateProperty, value); } }
        public DataTemplateSelector CellTemplateSelector { get { return (DataTemplateSelector)GetValue(CellTemplateSelectorProperty); } set { SetValue(CellTemplateSelectorProperty, value); } }
        public ControlTemplate EditTemplate { get { return (ControlTemplate)GetValue(EditTemplateProperty); } set { SetValue(EditTemplateProperty, value); } }
        public ControlTemplate DisplayTemplate { get { return (ControlTemplate)GetValue(DisplayTemplateProperty); } set { SetValue(DisplayTemplateProperty, value); } }
        public Style CellStyle { get { return (Style)GetValue(CellStyleProperty); } set { SetValue(CellStyleProperty, value); } }
        public Style ActualCellStyle { get { return (Style)GetValue(ActualCellStyleProperty); } }
        public object AutoFilterValue { get { return GetValue(AutoFilterValueProperty); } set { SetValue(AutoFilterValueProperty, value); } }
        public Style AutoFilterRowCellStyle { get { return (Style)GetValue(AutoFilterRowCellStyleProperty); } set { SetValue(AutoFilterRowCellStyleProperty, value); } }
        public ControlTemplate AutoFilterRowDisplayTemplate { get { return (ControlTemplate)GetValue(AutoFilterRowDisplayTemplateProperty); } set { SetValue(AutoFilterRowDisplayTemplateProperty, value); } }
        public ControlTemplate AutoFilterRowEditTemplate { get { return (ControlTemplate)GetValue(AutoFilterRowEditTemplateProperty); } set { SetValue(AutoFilterRowEditTemplateProperty, value); } }
        public ColumnFilterMode ColumnFilterMode { get { return (ColumnFilterMode)GetValue(ColumnFilterModeProperty); } set { SetValue(ColumnFilterModeProperty, value); } }
        public HorizontalAlignment HorizontalContentAlignment { get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); } set { SetValue(HorizontalContentAlignmentProperty, value); } }
        public VerticalAlignment VerticalContentAlignment { get { return (VerticalAlignment)GetValue(VerticalContentAlignmentProperty); } set { SetValue(VerticalContentAlignmentProperty, value); } }
        public int SortIndex { get { return (int)GetValue(SortIndexProperty); } set { SetValue(SortIndexProperty, value); } }
        public ColumnSortOrder SortOrder { get { return (ColumnSortOrder)GetValue(SortOrderProperty); } set { SetValue(SortOrderProperty, value); } }
        public XtraGrid.ColumnSortMode SortMode { get { return (XtraGrid.ColumnSortMode)GetValue(SortModeProperty); } set { SetValue(SortModeProperty, value); } }
        public bool IsSmart { get { return (bool)GetValue(IsSmartProperty); } set { SetValue(IsSmartProperty, value); } }

        /// <summary>Binding that gives the cell value, in place of FieldName.</summary>
        public BindingBase Binding { get; set; }

        /// <summary>True when the column's value comes from CustomUnboundColumnData.</summary>
        internal bool IsUnbound { get { return UnboundType != UnboundColumnType.Bound; } }
    }

    /// <summary>A column of a <see cref="GridControl"/>.</summary>
    public class GridColumn : ColumnBase
    {
    }

    /// <summary>The columns of a grid.</summary>
    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        public GridColumn GetColumnByName(string name)
        {
            return this.FirstOrDefault(c => c.Name == name);
        }
    }

    /// <summary>A cell element (target of the view's cell style).</summary>
    public class LightweightCellEditor : ContentControl
    {
    }

    /// <summary>The element of a cell (target of the columns' cell styles); DataContext is its <see cref="EditGridCellData"/>, Content its <see cref="CellEditor"/>.</summary>
    public class CellContentPresenter : LightweightCellEditor
    {
        static CellContentPresenter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CellContentPresenter), new FrameworkPropertyMetadata(typeof(CellContentPresenter)));
        }
    }

    /// <summary>Presents what a cell shows: its text, its column's editor, or its CellTemplate (whose elements have this as TemplatedParent).</summary>
    public class CellEditor : ContentPresenter
    {
        public static readonly DependencyProperty IsEditorVisibleProperty = Dp.Register<CellEditor, bool>("IsEditorVisible");
        public static readonly DependencyProperty IsFocusedCellProperty = Dp.Register<CellEditor, bool>("IsFocusedCell");

        /// <summary>True while the cell's editor is the view's active editor.</summary>
        public bool IsEditorVisible { get { return (bool)GetValue(IsEditorVisibleProperty); } set { SetValue(IsEditorVisibleProperty, value); } }
        /// <summary>True while the cell is the view's focused cell.</summary>
        public bool IsFocusedCell { get { return (bool)GetValue(IsFocusedCellProperty); } set { SetValue(IsFocusedCellProperty, value); } }
    }

    /// <summary>The header of a column; DataContext is the column. A click sorts by the column (where sorting is allowed), the grip at its right edge sizes it.</summary>
    public class GridColumnHeader : Button
    {
        static GridColumnHeader()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GridColumnHeader), new FrameworkPropertyMetadata(typeof(GridColumnHeader)));
        }

        internal DataViewBase View { get; set; }

        private GridColumn Column { get { return DataContext as GridColumn; } }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var splitter = GetTemplateChild("PART_Splitter") as Thumb;
            if (splitter != null)
                splitter.DragDelta += (s, e) => { if (Column != null) Column.Width = Math.Max(8, ActualWidth + e.HorizontalChange); };
        }

        protected override void OnClick()
        {
            base.OnClick();
            if (Column != null) View?.OnHeaderClick(Column);
        }
    }

    /// <summary>
    /// The element of a row (of a card in a card view); DataContext is its <see cref="RowData"/>. It
    /// makes a cell for each visible column in its template's PART_Cells panel (a card does so only
    /// when its view has no CardTemplate); IsSelected and IsFocusedRow give its highlight.
    /// </summary>
    public class RowControl : Control
    {
        static RowControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RowControl), new FrameworkPropertyMetadata(typeof(RowControl)));
        }

        public static readonly DependencyProperty IsSelectedProperty = Dp.Register<RowControl, bool>("IsSelected");
        public static readonly DependencyProperty IsFocusedRowProperty = Dp.Register<RowControl, bool>("IsFocusedRow");

        private readonly List<EditGridCellData> cells = new List<EditGridCellData>();
        private Panel cellsPanel;
        private DataViewBase view;

        public RowControl()
        {
            DataContextChanged += (s, e) => Attach();
        }

        public bool IsSelected { get { return (bool)GetValue(IsSelectedProperty); } set { SetValue(IsSelectedProperty, value); } }
        public bool IsFocusedRow { get { return (bool)GetValue(IsFocusedRowProperty); } set { SetValue(IsFocusedRowProperty, value); } }

        internal RowData RowData { get { return DataContext as RowData; } }
        internal IList<EditGridCellData> Cells { get { return cells; } }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            cellsPanel = GetTemplateChild("PART_Cells") as Panel;
            BuildCells();
        }

        private void Attach()
        {
            view?.RealizedRows.Remove(this);
            view = RowData?.View;
            view?.RealizedRows.Add(this);
            BuildCells();
            view?.UpdateRowState(this);
        }

        /// <summary>Makes the cells of the visible columns.</summary>
        internal void BuildCells()
        {
            if (cellsPanel == null) return;
            foreach (EditGridCellData cell in cells) cell.View?.ForgetCell(cell);
            cellsPanel.Children.Clear();
            cells.Clear();
            if (view == null || RowData == null) return;
            var table = view as TableView;
            if (table != null && !double.IsNaN(table.RowHeight)) Height = table.RowHeight;
            if ((view as CardView)?.CardTemplate != null) return;
            foreach (GridColumn column in view.VisibleColumns)
            {
                Panel host = cellsPanel;
                if (table == null)
                {
                    // A card without CardTemplate shows each column as "Header: value".
                    var label = new TextBlock { Margin = new Thickness(0, 0, 4, 0), VerticalAlignment = VerticalAlignment.Center };
                    label.SetBinding(TextBlock.TextProperty, new Binding("Header") { Source = column, StringFormat = "{0}:" });
                    host = new DockPanel { Children = { label } };
                    cellsPanel.Children.Add(host);
                }
                cells.Add(view.CreateCell(RowData, column, host));
            }
            view.UpdateRowState(this);
            view.UpdateFocusedCell();
        }

        /// <summary>Reads the cells' values again (the active editor's cell keeps what is being typed) and applies the cell styles.</summary>
        internal void RefreshCells()
        {
            foreach (EditGridCellData cell in cells) view.LoadCell(cell);
        }
    }

    /// <summary>The header above the row indicator.</summary>
    public class IndicatorColumnHeader : Control
    {
    }

    /// <summary>The content of a column header (target of header content styles).</summary>
    public class HeaderContentControl : ContentControl
    {
    }

    public class ItemsSourceChangedEventArgs : RoutedEventArgs
    {
        public ItemsSourceChangedEventArgs(object oldItemsSource, object newItemsSource)
        {
            OldItemsSource = oldItemsSource;
            NewItemsSource = newItemsSource;
        }

        public object OldItemsSource { get; }
        public object NewItemsSource { get; }
    }

    /// <summary>A cell value asked for (IsGetData: set Value) or given (IsSetData: store Value) for an unbound column.</summary>
    public class GridColumnDataEventArgs : EventArgs
    {
        public GridColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object value, bool isGetData)
        {
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
            Value = value;
            IsGetData = isGetData;
        }

        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public bool IsGetData { get; }
        public bool IsSetData { get { return !IsGetData; } }
        public object Value { get; set; }
    }

    /// <summary>The text to show for a cell value; a handler may change DisplayText.</summary>
    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(ColumnBase column, object row, int listSourceIndex, object value, string displayText)
        {
            Column = column;
            Row = row;
            ListSourceIndex = listSourceIndex;
            Value = value;
            DisplayText = displayText;
        }

        public ColumnBase Column { get; }
        public object Row { get; }
        public int ListSourceIndex { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }

    public class RowEventArgs : RoutedEventArgs
    {
        public RowEventArgs(RoutedEvent routedEvent, object source, int rowHandle, object row) : base(routedEvent, source)
        {
            RowHandle = rowHandle;
            Row = row;
        }

        public int RowHandle { get; }
        public object Row { get; }
    }

    public class CellValueChangedEventArgs : RowEventArgs
    {
        public CellValueChangedEventArgs(RoutedEvent routedEvent, object source, int rowHandle, object row, GridColumn column, object value, object oldValue)
            : base(routedEvent, source, rowHandle, row)
        {
            Column = column;
            Value = value;
            OldValue = oldValue;
        }

        public GridColumn Column { get; }
        public object Value { get; }
        public object OldValue { get; }
    }

    public class InvalidRowExceptionEventArgs : RowEventArgs
    {
        public InvalidRowExceptionEventArgs(RoutedEvent routedEvent, object source, int rowHandle, object row, string errorText)
            : base(routedEvent, source, rowHandle, row)
        {
            ErrorText = errorText;
        }

        public string ErrorText { get; }
        public ExceptionMode ExceptionMode { get; set; }
    }

    /// <summary>A row to validate; a handler sets IsValid, ErrorContent and ErrorType.</summary>
    public class GridRowValidationEventArgs : ValidationEventArgs
    {
        public GridRowValidationEventArgs(RoutedEvent routedEvent, object source, int rowHandle, object row)
            : base(routedEvent, source, row)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; }
        public object Row { get { return Value; } }
    }

    public class EditorEventArgs : RoutedEventArgs
    {
        public EditorEventArgs(RoutedEvent routedEvent, object source, BaseEdit editor, GridColumn column, int rowHandle, object row)
            : base(routedEvent, source)
        {
            Editor = editor;
            Column = column;
            RowHandle = rowHandle;
            Row = row;
        }

        public BaseEdit Editor { get; }
        public GridColumn Column { get; }
        public int RowHandle { get; }
        public object Row { get; }
    }

    public class ShowingEditorEventArgs : RoutedEventArgs
    {
        public ShowingEditorEventArgs(RoutedEvent routedEvent, object source, GridColumn column, int rowHandle, object row)
            : base(routedEvent, source)
        {
            Column = column;
            RowHandle = rowHandle;
            Row = row;
        }

        public GridColumn Column { get; }
        public int RowHandle { get; }
        public object Row { get; }
        public bool Cancel { get; set; }
    }

    public class FocusedRowHandleChangedEventArgs : RoutedEventArgs
    {
        public FocusedRowHandleChangedEventArgs(RoutedEvent routedEvent, object source, RowData rowData) : base(routedEvent, source)
        {
            RowData = rowData;
        }

        public RowData RowData { get; }
    }

    public class FocusedRowChangedEventArgs : RoutedEventArgs
    {
        public FocusedRowChangedEventArgs(RoutedEvent routedEvent, object source, object oldRow, object newRow) : base(routedEvent, source)
        {
            OldRow = oldRow;
            NewRow = newRow;
        }

        public object OldRow { get; }
        public object NewRow { get; }
    }

    public class FocusedColumnChangedEventArgs : RoutedEventArgs
    {
        public FocusedColumnChangedEventArgs(RoutedEvent routedEvent, object source, GridColumn oldColumn, GridColumn newColumn) : base(routedEvent, source)
        {
            OldColumn = oldColumn;
            NewColumn = newColumn;
        }

        public GridColumn OldColumn { get; }
        public GridColumn NewColumn { get; }
    }

    public class GridSelectionChangedEventArgs : RoutedEventArgs
    {
        public GridSelectionChangedEventArgs(RoutedEvent routedEvent, object source, CollectionChangeAction action, int rowHandle) : base(routedEvent, source)
        {
            Action = action;
            ControllerRow = rowHandle;
        }

        public CollectionChangeAction Action { get; }
        public int ControllerRow { get; }
    }

    /// <summary>What a grid menu is shown for.</summary>
    public class GridMenuInfo
    {
        public GridMenuInfo(GridColumn column) { Column = column; }
        public GridColumn Column { get; }
    }

    public class GridMenuEventArgs : RoutedEventArgs
    {
        public GridMenuEventArgs(RoutedEvent routedEvent, DataViewBase source, GridMenuType? menuType, GridMenuInfo menuInfo) : base(routedEvent, source)
        {
            MenuType = menuType;
            MenuInfo = menuInfo;
        }

        public new DataViewBase Source { get { return (DataViewBase)base.Source; } }
        public GridMenuType? MenuType { get; }
        public GridMenuInfo MenuInfo { get; }
    }

    /// <summary>What lies under a point of a table view.</summary>
    public class TableViewHitInfo
    {
        public TableViewHitInfo(TableViewHitTest hitTest, GridColumn column)
        {
            HitTest = hitTest;
            Column = column;
        }

        public TableViewHitTest HitTest { get; }
        public GridColumn Column { get; }
    }

    /// <summary>The layout information of a view: the grid it shows.</summary>
    public class DataViewInfo
    {
        internal DataViewInfo(DataViewBase view) { View = view; }
        internal DataViewBase View { get; }
        public GridControl Grid { get { return View.Grid; } }
    }

    /// <summary>The base of data controls.</summary>
    public class DataControlBase : Control
    {
        /// <summary>The handle of no row.</summary>
        public const int InvalidRowHandle = int.MinValue;
        /// <summary>The handle of the row for a new item.</summary>
        public const int NewItemRowHandle = int.MinValue + 1;
    }

    /// <summary>
    /// A data grid: rows from ItemsSource, columns, a view that holds focus and selection and draws
    /// the rows, and cell values read and written by field name, by the column's Binding or through
    /// CustomUnboundColumnData. A row handle is the row's place as shown: its list index, unless the
    /// view sorted the rows by a column. FilterString and FilterCriteria are kept but not applied.
    /// </summary>
    [ContentProperty("Columns")]
    public class GridControl : DataControlBase
    {
        static GridControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GridControl), new FrameworkPropertyMetadata(typeof(GridControl)));
        }

        public static readonly DependencyProperty ItemsSourceProperty = Dp.Register<GridControl, object>("ItemsSource", null,
            (d, e) => ((GridControl)d).OnItemsSourceChanged(e.OldValue, e.NewValue));
        public static readonly DependencyProperty ViewProperty = Dp.Register<GridControl, DataViewBase>("View", null,
            (d, e) => ((GridControl)d).OnViewChanged((DataViewBase)e.OldValue, (DataViewBase)e.NewValue));
        public static readonly DependencyProperty SelectedItemProperty = Dp.Register<GridControl, object>("SelectedItem", null,
            (d, e) => ((GridControl)d).OnSelectedItemChanged(e.NewValue), true);
        public static readonly DependencyProperty SelectionModeProperty = Dp.Register<GridControl, MultiSelectMode>("SelectionMode");
        public static readonly DependencyProperty AutoGenerateColumnsProperty = Dp.Register<GridControl, AutoGenerateColumnsMode>("AutoGenerateColumns");
        public static readonly DependencyProperty FilterStringProperty = Dp.Register<GridControl, string>("FilterString");
        public static readonly DependencyProperty FilterCriteriaProperty = Dp.Register<GridControl, CriteriaOperator>("FilterCriteria");
        public static readonly DependencyProperty CurrentColumnProperty = Dp.Register<GridControl, GridColumn>("CurrentColumn");

        /// <summary>The rows in list order, as last read from ItemsSource.</summary>
        private readonly List<object> source = new List<object>();
        /// <summary>The list index of each row handle.</summary>
        private readonly List<int> listIndices = new List<int>();
        /// <summary>The row handle of each list index.</summary>
        private int[] rowHandles = new int[0];
        private readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();
        private bool syncingSelection;
        private int dataUpdateLevel;

        public GridControl()
        {
            Columns = new GridColumnCollection();
            Columns.CollectionChanged += OnColumnsChanged;
            selectedItems.CollectionChanged += OnSelectedItemsChanged;
            View = new TableView();
        }

        public object ItemsSource { get { return GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public DataViewBase View { get { return (DataViewBase)GetValue(ViewProperty); } set { SetValue(ViewProperty, value); } }
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public MultiSelectMode SelectionMode { get { return (MultiSelectMode)GetValue(SelectionModeProperty); } set { SetValue(SelectionModeProperty, value); } }
        /// <summary>
        /// AutoGenerateColumns is only stored. This stub never makes columns from the properties of
        /// ItemsSource, whatever the value. DevExpress, with AddNew, adds a column for each
        /// property of the items.
        /// </summary>
        public AutoGenerateColumnsMode AutoGenerateColumns { get { return (AutoGenerateColumnsMode)GetValue(AutoGenerateColumnsProperty); } set { SetValue(AutoGenerateColumnsProperty, value); } }
        public string FilterString { get { return (string)GetValue(FilterStringProperty); } set { SetValue(FilterStringProperty, value); } }
        public CriteriaOperator FilterCriteria { get { return (CriteriaOperator)GetValue(FilterCriteriaProperty); } set { SetValue(FilterCriteriaProperty, value); } }

        /// <summary>The focused row object (the selected item).</summary>
        public object CurrentItem { get { return SelectedItem; } set { SelectedItem = value; } }
        public GridColumn CurrentColumn { get { return (GridColumn)GetValue(CurrentColumnProperty); } set { SetValue(CurrentColumnProperty, value); } }

        public GridColumnCollection Columns { get; }

        /// <summary>The selected rows; rows added or removed here are selected or unselected in the view.</summary>
        public IList SelectedItems { get { return selectedItems; } }

        /// <summary>
        /// VisibleRowCount counts every row read from ItemsSource, because this stub never filters
        /// rows; in DevExpress it counts only the rows that the active filter lets through.
        /// </summary>
        public int VisibleRowCount { get { return source.Count; } }

        public event GridColumnDataEventHandler CustomUnboundColumnData;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event EventHandler<ItemsSourceChangedEventArgs> ItemsSourceChanged;

        protected override IEnumerator LogicalChildren
        {
            get
            {
                var children = new List<object>(Columns);
                if (View != null) children.Add(View);
                return children.GetEnumerator();
            }
        }

        /// <summary>Keyboard focus given to the grid goes on to its view.</summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this && View != null && View.Focusable) View.Focus();
        }

        internal bool IsValidRowHandle(int rowHandle) { return rowHandle >= 0 && rowHandle < source.Count; }

        /// <summary>The row object of a row handle, read from the list itself where ItemsSource is a list.</summary>
        public object GetRow(int rowHandle) { return IsValidRowHandle(rowHandle) ? GetRowByListIndex(listIndices[rowHandle]) : null; }

        public object GetRowByListIndex(int listSourceRowIndex)
        {
            var list = ItemsSource as IList;
            if (list != null) return listSourceRowIndex >= 0 && listSourceRowIndex < list.Count ? list[listSourceRowIndex] : null;
            return listSourceRowIndex >= 0 && listSourceRowIndex < source.Count ? source[listSourceRowIndex] : null;
        }

        public int GetRowHandleByListIndex(int listIndex) { return listIndex >= 0 && listIndex < rowHandles.Length ? rowHandles[listIndex] : InvalidRowHandle; }

        /// <summary>
        /// A visible index and a row handle are the same number here, because this stub never
        /// groups rows. In DevExpress the two differ once rows are grouped.
        /// </summary>
        public int GetRowHandleByVisibleIndex(int visibleIndex) { return IsValidRowHandle(visibleIndex) ? visibleIndex : InvalidRowHandle; }

        public int GetRowVisibleIndexByHandle(int rowHandle) { return IsValidRowHandle(rowHandle) ? rowHandle : -1; }

        public int GetListIndexByRowHandle(int rowHandle) { return IsValidRowHandle(rowHandle) ? listIndices[rowHandle] : -1; }

        internal int GetRowHandleByRow(object row) { return row == null ? InvalidRowHandle : GetRowHandleByListIndex(source.IndexOf(row)); }

        public object GetFocusedRow() { return View?.FocusedRow; }

        /// <summary>The value of the cell: the field FieldName of the row (or the column's Binding on it), or for an unbound column what CustomUnboundColumnData gives.</summary>
        public object GetCellValue(int rowHandle, GridColumn column)
        {
            return IsValidRowHandle(rowHandle) ? GetListValue(listIndices[rowHandle], column) : null;
        }

        private object GetListValue(int listIndex, GridColumn column)
        {
            if (column == null) return null;
            if (column.IsUnbound)
            {
                var args = new GridColumnDataEventArgs(column, listIndex, null, true);
                CustomUnboundColumnData?.Invoke(this, args);
                return args.Value;
            }
            object row = GetRowByListIndex(listIndex);
            if (row == null) return null;
            if (column.Binding != null) return ColumnBindingValue.Get(column.Binding, row);
            PropertyDescriptor property = FindProperty(row, column.FieldName);
            return property?.GetValue(row);
        }

        /// <summary>Stores the value of the cell: into the field FieldName of the row (or through the column's Binding), or for an unbound column through CustomUnboundColumnData.</summary>
        public void SetCellValue(int rowHandle, GridColumn column, object value)
        {
            if (!IsValidRowHandle(rowHandle) || column == null) return;
            int listIndex = listIndices[rowHandle];
            if (column.IsUnbound)
            {
                CustomUnboundColumnData?.Invoke(this, new GridColumnDataEventArgs(column, listIndex, value, false));
                return;
            }
            object row = GetRowByListIndex(listIndex);
            if (row == null) return;
            if (column.Binding != null)
            {
                ColumnBindingValue.Set(column.Binding, row, value);
                return;
            }
            PropertyDescriptor property = FindProperty(row, column.FieldName);
            if (property == null || property.IsReadOnly) return;
            if (value != null && !property.PropertyType.IsInstanceOfType(value))
            {
                TypeConverter converter = TypeDescriptor.GetConverter(property.PropertyType);
                value = converter.CanConvertFrom(value.GetType()) ? converter.ConvertFrom(null, CultureInfo.CurrentCulture, value)
                    : Convert.ChangeType(value, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType, CultureInfo.CurrentCulture);
            }
            property.SetValue(row, value);
        }

        /// <summary>The text shown for a cell value, after CustomColumnDisplayText.</summary>
        internal string GetDisplayText(int rowHandle, GridColumn column)
        {
            return GetDisplayText(rowHandle, column, GetCellValue(rowHandle, column));
        }

        internal string GetDisplayText(int rowHandle, GridColumn column, object value)
        {
            var args = new CustomColumnDisplayTextEventArgs(column, GetRow(rowHandle), GetListIndexByRowHandle(rowHandle), value, Convert.ToString(value, CultureInfo.CurrentCulture));
            CustomColumnDisplayText?.Invoke(this, args);
            return args.DisplayText;
        }

        private static PropertyDescriptor FindProperty(object row, string fieldName)
        {
            return string.IsNullOrEmpty(fieldName) ? null : TypeDescriptor.GetProperties(row)[fieldName];
        }

        /// <summary>Reads the rows of ItemsSource again, in the order of the sorted columns (by SortIndex) where a column is sorted.</summary>
        public void RefreshData()
        {
            if (dataUpdateLevel > 0) return;
            source.Clear();
            var items = ItemsSource as IEnumerable;
            if (items != null)
                foreach (object row in items) source.Add(row);
            IEnumerable<int> order = Enumerable.Range(0, source.Count);
            // The rows are sorted by their cell values whatever each column's SortMode says.
            // DevExpress can also sort by display text when SortMode asks for it.
            foreach (GridColumn column in Columns.Where(c => c.SortOrder != ColumnSortOrder.None).OrderBy(c => c.SortIndex).Reverse())
            {
                GridColumn key = column;
                var values = order.ToDictionary(i => i, i => GetListValue(i, key));
                order = key.SortOrder == ColumnSortOrder.Descending ? order.OrderByDescending(i => values[i], ValueComparer.Instance)
                    : order.OrderBy(i => values[i], ValueComparer.Instance);
                order = order.ToList();
            }
            listIndices.Clear();
            listIndices.AddRange(order);
            rowHandles = new int[source.Count];
            for (int rowHandle = 0; rowHandle < listIndices.Count; rowHandle++) rowHandles[listIndices[rowHandle]] = rowHandle;
            View?.OnRowsChanged();
        }

        /// <summary>Shows the row's cell values and styles again.</summary>
        public void RefreshRow(int rowHandle)
        {
            View?.RefreshRow(rowHandle);
        }

        public void BeginDataUpdate() { dataUpdateLevel++; }

        public void EndDataUpdate()
        {
            if (dataUpdateLevel > 0 && --dataUpdateLevel == 0) RefreshData();
        }

        private void OnItemsSourceChanged(object oldValue, object newValue)
        {
            var oldNotify = oldValue as INotifyCollectionChanged;
            if (oldNotify != null) oldNotify.CollectionChanged -= OnSourceCollectionChanged;
            var notify = newValue as INotifyCollectionChanged;
            if (notify != null) notify.CollectionChanged += OnSourceCollectionChanged;
            View?.HideEditor();
            selectedItems.Clear();
            RefreshData();
            ItemsSourceChanged?.Invoke(this, new ItemsSourceChangedEventArgs(oldValue, newValue));
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) { RefreshData(); }

        private void OnViewChanged(DataViewBase oldView, DataViewBase newView)
        {
            if (oldView != null)
            {
                oldView.HideEditor();
                oldView.Grid = null;
                RemoveLogicalChild(oldView);
            }
            if (newView != null)
            {
                newView.Grid = this;
                AddLogicalChild(newView);
                newView.OnRowsChanged();
                newView.InvalidateColumns();
            }
        }

        private void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (GridColumn column in e.OldItems)
                {
                    column.Owner = null;
                    RemoveLogicalChild(column);
                }
            if (e.NewItems != null)
                foreach (GridColumn column in e.NewItems)
                {
                    column.Owner = this;
                    AddLogicalChild(column);
                }
            View?.InvalidateColumns();
        }

        private void OnSelectedItemChanged(object item)
        {
            if (View == null) return;
            int rowHandle = GetRowHandleByRow(item);
            if (rowHandle != InvalidRowHandle) View.FocusedRowHandle = rowHandle;
        }

        /// <summary>Rows added to or removed from SelectedItems by code are selected or unselected in the view.</summary>
        private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (syncingSelection || View == null) return;
            syncingSelection = true;
            try { View.SelectRows(selectedItems); }
            finally { syncingSelection = false; }
        }

        /// <summary>SelectedItems follows the view's selection.</summary>
        internal void SyncSelectedItems(IEnumerable<int> rowHandles)
        {
            if (syncingSelection) return;
            syncingSelection = true;
            try
            {
                selectedItems.Clear();
                foreach (int rowHandle in rowHandles) selectedItems.Add(GetRow(rowHandle));
            }
            finally { syncingSelection = false; }
        }

        /// <summary>Orders cell values for sorting: no value first, values of one comparable type by their order, others by their text.</summary>
        private sealed class ValueComparer : IComparer<object>
        {
            internal static readonly ValueComparer Instance = new ValueComparer();

            public int Compare(object x, object y)
            {
                bool xEmpty = x == null || x == DBNull.Value, yEmpty = y == null || y == DBNull.Value;
                if (xEmpty || yEmpty) return xEmpty == yEmpty ? 0 : xEmpty ? -1 : 1;
                if (x.GetType() == y.GetType() && x is IComparable) return ((IComparable)x).CompareTo(y);
                return string.Compare(Convert.ToString(x, CultureInfo.CurrentCulture), Convert.ToString(y, CultureInfo.CurrentCulture), StringComparison.CurrentCulture);
            }
        }

        /// <summary>Reads or writes the value a column's Binding gives on a row object.</summary>
        private sealed class ColumnBindingValue : DependencyObject
        {
            private static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(ColumnBindingValue));

            internal static object Get(BindingBase binding, object row)
            {
                var holder = new ColumnBindingValue();
                BindingOperations.SetBinding(holder, ValueProperty, OnRow(binding, row));
                return holder.GetValue(ValueProperty);
            }

            internal static void Set(BindingBase binding, object row, object value)
            {
                var holder = new ColumnBindingValue();
                BindingOperations.SetBinding(holder, ValueProperty, OnRow(binding, row));
                holder.SetValue(ValueProperty, value);
            }

            private static BindingBase OnRow(BindingBase binding, object row)
            {
                var path = binding as Binding;
                if (path == null) return binding;
                return new Binding
                {
                    Path = path.Path,
                    Source = row,
                    Mode = BindingMode.TwoWay,
                    Converter = path.Converter,
                    ConverterParameter = path.ConverterParameter,
                    ConverterCulture = path.ConverterCulture,
                };
            }
        }
    }

    /// <summary>
    /// The base of grid views: the focused row and column, the selected rows, the active editor
    /// and the settings of the view; the events are raised when focus, selection or editing change.
    /// Its template (Themes/Grid.xaml) holds the rows in an ItemsControl named PART_Rows (a
    /// <see cref="RowControl"/> for each row) and, in a table view, the column headers in a panel
    /// named PART_Headers. Clicks and keys move the focused row and cell and the selection; the
    /// focused cell's editor is shown by ShowEditor (a click on the cell, F2, Enter or typing) and
    /// posts its value into the record when it closes.
    /// </summary>
    public class DataViewBase : Control
    {
        public static readonly DependencyProperty FocusedRowHandleProperty = Dp.Register<DataViewBase, int>("FocusedRowHandle", DataControlBase.InvalidRowHandle,
            (d, e) => ((DataViewBase)d).OnFocusedRowHandleChanged((int)e.OldValue, (int)e.NewValue), true,
            (d, v) => ((DataViewBase)d).CoerceFocusedRowHandle((int)v));
        public static readonly DependencyProperty FocusedColumnProperty = Dp.Register<DataViewBase, GridColumn>("FocusedColumn", null,
            (d, e) => ((DataViewBase)d).OnFocusedColumnChanged((GridColumn)e.OldValue, (GridColumn)e.NewValue), true,
            (d, v) => ((DataViewBase)d).CoerceFocusedColumn((GridColumn)v));
        public static readonly DependencyProperty AllowEditingProperty = Dp.Register<DataViewBase, bool>("AllowEditing", true);
        public static readonly DependencyProperty NavigationStyleProperty = Dp.Register<DataViewBase, GridViewNavigationStyle>("NavigationStyle", GridViewNavigationStyle.Cell);
        public static readonly DependencyProperty ShowSearchPanelModeProperty = Dp.Register<DataViewBase, ShowSearchPanelMode>("ShowSearchPanelMode");
        public static readonly DependencyProperty ShowFilterPanelModeProperty = Dp.Register<DataViewBase, ShowFilterPanelMode>("ShowFilterPanelMode");
        public static readonly DependencyProperty AllowColumnFilteringProperty = Dp.Register<DataViewBase, bool>("AllowColumnFiltering", true);
        public static readonly DependencyProperty AllowColumnMovingProperty = Dp.Register<DataViewBase, bool>("AllowColumnMoving", true);
        public static readonly DependencyProperty AllowSortingProperty = Dp.Register<DataViewBase, bool>("AllowSorting", true);
        public static readonly DependencyProperty AllowFilterEditorProperty = Dp.Register<DataViewBase, DefaultBoolean>("AllowFilterEditor", DefaultBoolean.Default);
        /// <summary>
        /// ClipboardCopyAllowed and ClipboardCopyWithHeaders are only stored. This view handles no
        /// Ctrl+C, unlike DevExpress, which copies the selected rows (with column headers by
        /// default).
        /// </summary>
        public static readonly DependencyProperty ClipboardCopyAllowedProperty = Dp.Register<DataViewBase, bool>("ClipboardCopyAllowed", true);
        public static readonly DependencyProperty ClipboardCopyWithHeadersProperty = Dp.Register<DataViewBase, bool>("ClipboardCopyWithHeaders", true);
        public static readonly DependencyProperty ShowColumnHeadersProperty = Dp.Register<DataViewBase, bool>("ShowColumnHeaders", true);
        public static readonly DependencyProperty IsColumnMenuEnabledProperty = Dp.Register<DataViewBase, bool>("IsColumnMenuEnabled", true);
        public static readonly DependencyProperty IsRowCellMenuEnabledProperty = Dp.Register<DataViewBase, bool>("IsRowCellMenuEnabled", true);
        public static readonly DependencyProperty IsDeferredScrollingProperty = Dp.Register<DataViewBase, bool>("IsDeferredScrolling");

        /// <summary>Width of a column whose Width is not set.</summary>
        private const double DefaultColumnWidth = 100;
        private const double MinColumnWidth = 20;

        private readonly List<int> selectedRowHandles = new List<int>();
        private readonly ObservableCollection<object> selectedRows = new ObservableCollection<object>();
        /// <summary>One RowData a row handle, shown by PART_Rows.</summary>
        private ObservableCollection<RowData> rowDatas = new ObservableCollection<RowData>();
        private GridControl grid;
        private ItemsControl rowsControl;
        private Panel headersPanel;
        private EditGridCellData activeCell;
        private CellEditor focusedCell;
        private int selectionAnchor = DataControlBase.InvalidRowHandle;
        private bool rowModified;
        private bool columnsPending;

        public DataViewBase()
        {
            ColumnMenuCustomizations = new ObservableCollection<IBarManagerControllerAction>();
            RowCellMenuCustomizations = new ObservableCollection<IBarManagerControllerAction>();
            AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnRowsScrollChanged));
            Loaded += (s, e) => UpdateColumnWidths();
        }

        public int FocusedRowHandle { get { return (int)GetValue(FocusedRowHandleProperty); } set { SetValue(FocusedRowHandleProperty, value); } }
        public GridColumn FocusedColumn { get { return (GridColumn)GetValue(FocusedColumnProperty); } set { SetValue(FocusedColumnProperty, value); } }
        public bool AllowEditing { get { return (bool)GetValue(AllowEditingProperty); } set { SetValue(AllowEditingProperty, value); } }
        public GridViewNavigationStyle NavigationStyle { get { return (GridViewNavigationStyle)GetValue(NavigationStyleProperty); } set { SetValue(NavigationStyleProperty, value); } }
        public ShowSearchPanelMode ShowSearchPanelMode { get { return (ShowSearchPanelMode)GetValue(ShowSearchPanelModeProperty); } set { SetValue(ShowSearchPanelModeProperty, value); } }
        public ShowFilterPanelMode ShowFilterPanelMode { get { return (ShowFilterPanelMode)GetValue(ShowFilterPanelModeProperty); } set { SetValue(ShowFilterPanelModeProperty, value); } }
        public bool AllowColumnFiltering { get { return (bool)GetValue(AllowColumnFilteringProperty); } set { SetValue(AllowColumnFilteringProperty, value); } }
        public bool AllowColumnMoving { get { return (bool)GetValue(AllowColumnMovingProperty); } set { SetValue(AllowColumnMovingProperty, value); } }
        public bool AllowSorting { get { return (bool)GetValue(AllowSortingProperty); } set { SetValue(AllowSortingProperty, value); } }
        public DefaultBoolean AllowFilterEditor { get { return (DefaultBoolean)GetValue(AllowFilterEditorProperty); } set { SetValue(AllowFilterEditorProperty, value); } }
        public bool ClipboardCopyAllowed { get { return (bool)GetValue(ClipboardCopyAllowedProperty); } set { SetValue(ClipboardCopyAllowedProperty, value); } }
        public bool ClipboardCopyWithHeaders { get { return (bool)GetValue(ClipboardCopyWithHeadersProperty); } set { SetValue(ClipboardCopyWithHeadersProperty, value); } }
        public bool ShowColumnHeaders { get { return (bool)GetValue(ShowColumnHeadersProperty); } set { SetValue(ShowColumnHeadersProperty, value); } }
        public bool IsColumnMenuEnabled { get { return (bool)GetValue(IsColumnMenuEnabledProperty); } set { SetValue(IsColumnMenuEnabledProperty, value); } }
        public bool IsRowCellMenuEnabled { get { return (bool)GetValue(IsRowCellMenuEnabledProperty); } set { SetValue(IsRowCellMenuEnabledProperty, value); } }
        public bool IsDeferredScrolling { get { return (bool)GetValue(IsDeferredScrollingProperty); } set { SetValue(IsDeferredScrollingProperty, value); } }

        /// <summary>Items and actions that customize the column header menu.</summary>
        public ObservableCollection<IBarManagerControllerAction> ColumnMenuCustomizations { get; }
        /// <summary>Items and actions that customize the cell menu.</summary>
        public ObservableCollection<IBarManagerControllerAction> RowCellMenuCustomizations { get; }

        /// <summary>The grid that shows this view.</summary>
        public GridControl Grid
        {
            get { return grid; }
            internal set { grid = value; }
        }

        protected DataViewInfo ViewInfo { get { return new DataViewInfo(this); } }

        /// <summary>The editor of the focused cell while it is shown (none otherwise).</summary>
        public BaseEdit ActiveEditor { get; private set; }

        /// <summary>True while a row or the active editor has a validation error.</summary>
        public bool HasValidationError { get { return ActiveEditor != null && ActiveEditor.HasValidationError; } }

        /// <summary>The row object of the focused row.</summary>
        public object FocusedRow
        {
            get { return grid?.GetRow(FocusedRowHandle); }
            set { if (grid != null) FocusedRowHandle = grid.GetRowHandleByRow(value); }
        }

        /// <summary>The visible columns, by VisibleIndex (then by their order).</summary>
        public IList<GridColumn> VisibleColumns
        {
            get
            {
                if (grid == null) return new List<GridColumn>();
                return grid.Columns.Where(c => c.Visible)
                    .Select((c, i) => new { Column = c, Order = c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex, Position = i })
                    .OrderBy(x => x.Order).ThenBy(x => x.Position).Select(x => x.Column).ToList();
            }
        }

        /// <summary>The row objects of the selected rows.</summary>
        public IList SelectedRows { get { return selectedRows; } }

        /// <summary>The row elements now made (the rows scrolled into sight).</summary>
        internal HashSet<RowControl> RealizedRows { get; } = new HashSet<RowControl>();

        /// <summary>The scroll viewer of the rows (PART_ScrollViewer of PART_Rows' template).</summary>
        private ScrollViewer RowsScroll { get { return rowsControl?.Template?.FindName("PART_ScrollViewer", rowsControl) as ScrollViewer; } }

        public static readonly RoutedEvent FocusedRowHandleChangedEvent = EventManager.RegisterRoutedEvent("FocusedRowHandleChanged", RoutingStrategy.Direct, typeof(FocusedRowHandleChangedEventHandler), typeof(DataViewBase));
        public static readonly RoutedEvent FocusedRowChangedEvent = EventManager.RegisterRoutedEvent("FocusedRowChanged", RoutingStrategy.Direct, typeof(FocusedRowChangedEventHandler), typeof(DataViewBase));
        public static readonly RoutedEvent FocusedColumnChangedEvent = EventManager.RegisterRoutedEvent("FocusedColumnChanged", RoutingStrategy.Direct, typeof(FocusedColumnChangedEventHandler), typeof(DataViewBase));
        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Direct, typeof(GridSelectionChangedEventHandler), typeof(DataViewBase));
        public static readonly RoutedEvent ShowingEditorEvent = EventManager.RegisterRoutedEvent("ShowingEditor", RoutingStrategy.Direct, typeof(ShowingEditorEventHandler), typeof(DataViewBase));
        public static readonly RoutedEvent ShownEditorEvent = EventManager.RegisterRoutedEvent("ShownEditor", RoutingStrategy.Direct, typeof(EditorEventHandler), typeof(DataViewBase));
        public static readonly RoutedEvent HiddenEditorEvent = EventManager.RegisterRoutedEvent("HiddenEditor", RoutingStrategy.Direct, typeof(EditorEventHandler), typeof(DataViewBase));
        public static readonly RoutedEvent CellValueChangingEvent = EventManager.RegisterRoutedEvent("CellValueChanging", RoutingStrategy.Direct, typeof(CellValueChangedEventHandler), typeof(DataViewBase));
        public static readonly RoutedEvent CellValueChangedEvent = EventManager.RegisterRoutedEvent("CellValueChanged", RoutingStrategy.Direct, typeof(CellValueChangedEventHandler), typeof(DataViewBase));
        public static readonly RoutedEvent RowUpdatedEvent = EventManager.RegisterRoutedEvent("RowUpdated", RoutingStrategy.Direct, typeof(RowEventHandler), typeof(DataViewBase));
        public static readonly RoutedEvent ValidateRowEvent = EventManager.RegisterRoutedEvent("ValidateRow", RoutingStrategy.Direct, typeof(GridRowValidationEventHandler), typeof(DataViewBase));
        public static readonly RoutedEvent InvalidRowExceptionEvent = EventManager.RegisterRoutedEvent("InvalidRowException", RoutingStrategy.Direct, typeof(InvalidRowExceptionEventHandler), typeof(DataViewBase));
        public static readonly RoutedEvent ShowGridMenuEvent = EventManager.RegisterRoutedEvent("ShowGridMenu", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(DataViewBase));

        public event FocusedRowHandleChangedEventHandler FocusedRowHandleChanged { add { AddHandler(FocusedRowHandleChangedEvent, value); } remove { RemoveHandler(FocusedRowHandleChangedEvent, value); } }
        public event FocusedRowChangedEventHandler FocusedRowChanged { add { AddHandler(FocusedRowChangedEvent, value); } remove { RemoveHandler(FocusedRowChangedEvent, value); } }
        public event FocusedColumnChangedEventHandler FocusedColumnChanged { add { AddHandler(FocusedColumnChangedEvent, value); } remove { RemoveHandler(FocusedColumnChangedEvent, value); } }
        public event GridSelectionChangedEventHandler SelectionChanged { add { AddHandler(SelectionChangedEvent, value); } remove { RemoveHandler(SelectionChangedEvent, value); } }
        public event ShowingEditorEventHandler ShowingEditor { add { AddHandler(ShowingEditorEvent, value); } remove { RemoveHandler(ShowingEditorEvent, value); } }
        public event EditorEventHandler ShownEditor { add { AddHandler(ShownEditorEvent, value); } remove { RemoveHandler(ShownEditorEvent, value); } }
        public event EditorEventHandler HiddenEditor { add { AddHandler(HiddenEditorEvent, value); } remove { RemoveHandler(HiddenEditorEvent, value); } }
        public event CellValueChangedEventHandler CellValueChanging { add { AddHandler(CellValueChangingEvent, value); } remove { RemoveHandler(CellValueChangingEvent, value); } }
        public event CellValueChangedEventHandler CellValueChanged { add { AddHandler(CellValueChangedEvent, value); } remove { RemoveHandler(CellValueChangedEvent, value); } }
        public event RowEventHandler RowUpdated { add { AddHandler(RowUpdatedEvent, value); } remove { RemoveHandler(RowUpdatedEvent, value); } }
        public event GridRowValidationEventHandler ValidateRow { add { AddHandler(ValidateRowEvent, value); } remove { RemoveHandler(ValidateRowEvent, value); } }
        public event InvalidRowExceptionEventHandler InvalidRowException { add { AddHandler(InvalidRowExceptionEvent, value); } remove { RemoveHandler(InvalidRowExceptionEvent, value); } }

        /// <summary>Raised before a grid menu opens (a right click on a column header or a row); the menu content follows MenuType.</summary>
        protected virtual void RaiseShowGridMenu(GridMenuEventArgs e)
        {
            RaiseEvent(e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            rowsControl = GetTemplateChild("PART_Rows") as ItemsControl;
            if (rowsControl != null) rowsControl.ItemsSource = rowDatas;
            headersPanel = GetTemplateChild("PART_Headers") as Panel;
            BuildHeaders();
        }

        #region Rows and columns

        /// <summary>Follows the grid's rows: one RowData a row handle (changed in place, so the row elements and the active editor stay), then the selection and the focused row.</summary>
        internal void OnRowsChanged()
        {
            if (grid == null) return;
            int count = grid.VisibleRowCount;
            if (activeCell != null && (activeCell.RowHandleValue >= count || Math.Abs(count - rowDatas.Count) > 64)) HideEditor();
            if (Math.Abs(count - rowDatas.Count) > 64)
            {
                rowDatas = new ObservableCollection<RowData>(Enumerable.Range(0, count).Select(NewRowData));
                if (rowsControl != null) rowsControl.ItemsSource = rowDatas;
            }
            else
            {
                while (rowDatas.Count > count) rowDatas.RemoveAt(rowDatas.Count - 1);
                for (int rowHandle = 0; rowHandle < rowDatas.Count; rowHandle++) rowDatas[rowHandle].Row = grid.GetRow(rowHandle);
                while (rowDatas.Count < count) rowDatas.Add(NewRowData(rowDatas.Count));
                foreach (RowControl row in RealizedRows.ToList()) row.RefreshCells();
            }
            selectedRowHandles.RemoveAll(h => !grid.IsValidRowHandle(h));
            UpdateSelectedRows();
            if (!grid.IsValidRowHandle(FocusedRowHandle))
                FocusedRowHandle = count > 0 ? 0 : DataControlBase.InvalidRowHandle;
            UpdateRowStates();
        }

        private RowData NewRowData(int rowHandle)
        {
            return new RowData(grid.GetRow(rowHandle), rowHandle) { View = this };
        }

        /// <summary>Shows the row's cells again: made anew (so the CellTemplateSelector chooses again) unless the row holds the active editor.</summary>
        internal void RefreshRow(int rowHandle)
        {
            foreach (RowControl row in RealizedRows.ToList())
            {
                if (row.RowData?.RowHandleValue() != rowHandle) continue;
                if (activeCell != null && activeCell.RowData == row.RowData) row.RefreshCells();
                else row.BuildCells();
            }
            UpdateFocusedCell();
        }

        /// <summary>Headers and cells are made again after the columns change (once, after the changes now being made).</summary>
        internal void InvalidateColumns()
        {
            if (columnsPending) return;
            columnsPending = true;
            Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
            {
                columnsPending = false;
                if (activeCell != null) CloseEditor();
                BuildHeaders();
                foreach (RowControl row in RealizedRows.ToList()) row.BuildCells();
                UpdateColumnWidths();
                UpdateRowStates();
            }));
        }

        internal void OnColumnPropertyChanged(BaseColumn column, DependencyProperty property)
        {
            if (property == BaseColumn.WidthProperty || property == BaseColumn.MaxWidthProperty)
                UpdateColumnWidths();
            else if (property == BaseColumn.VisibleProperty || property == BaseColumn.VisibleIndexProperty || property == ColumnBase.CellTemplateProperty
                || property == ColumnBase.CellTemplateSelectorProperty || property == ColumnBase.EditSettingsProperty || property == ColumnBase.ReadOnlyProperty)
                InvalidateColumns();
            else if (property == ColumnBase.CellStyleProperty)
                foreach (EditGridCellData cell in RealizedRows.SelectMany(r => r.Cells).Where(c => c.Column == column)) ApplyCellStyle(cell);
            else if (property == ColumnBase.SortOrderProperty || property == ColumnBase.SortIndexProperty)
                grid?.RefreshData();
        }

        /// <summary>A click on a column header sorts the rows by the column (ascending, then descending) where the view and the column allow sorting; the focused row stays focused.</summary>
        internal void OnHeaderClick(GridColumn column)
        {
            if (grid == null || !AllowSorting || column.AllowSorting == DefaultBoolean.False) return;
            CloseEditor();
            object focusedRow = FocusedRow;
            grid.BeginDataUpdate();
            // A click here always clears the sort of every other column. In DevExpress,
            // Shift+click adds the column to the existing sort instead.
            foreach (GridColumn other in grid.Columns.Where(c => c != column))
            {
                other.SortOrder = ColumnSortOrder.None;
                other.SortIndex = -1;
            }
            column.SortIndex = 0;
            column.SortOrder = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            grid.EndDataUpdate();
            int rowHandle = grid.GetRowHandleByRow(focusedRow);
            if (grid.IsValidRowHandle(rowHandle)) FocusRowByUser(rowHandle, ModifierKeys.None, false);
        }

        private void BuildHeaders()
        {
            if (headersPanel == null) return;
            headersPanel.Children.Clear();
            foreach (GridColumn column in VisibleColumns)
            {
                var header = new GridColumnHeader { DataContext = column, View = this };
                header.SetBinding(WidthProperty, new Binding("ActualWidth") { Source = column });
                headersPanel.Children.Add(header);
            }
            // Room for the rows' vertical scroll bar, so the headers scroll as far as the cells.
            headersPanel.Children.Add(new Border { Width = SystemParameters.VerticalScrollBarWidth });
        }

        /// <summary>
        /// Sets each visible column's ActualWidth: its Width in pixels (100 when not set, at most
        /// MaxWidth), star widths sharing the room left; under AutoWidth all columns share the
        /// view's width in proportion to their widths.
        /// </summary>
        internal void UpdateColumnWidths()
        {
            if (grid == null) return;
            IList<GridColumn> columns = VisibleColumns;
            ScrollViewer scroll = RowsScroll;
            double available = scroll != null && scroll.ViewportWidth > 0 ? scroll.ViewportWidth : ActualWidth;
            bool autoWidth = (this as TableView)?.AutoWidth == true && available > 0;
            Func<GridColumnWidth, double> weight = w => double.IsNaN(w.Value) ? DefaultColumnWidth : w.IsStar ? w.Value * DefaultColumnWidth : w.Value;
            double fixedWidth = columns.Where(c => !c.Width.IsStar).Sum(c => Math.Min(double.IsNaN(c.Width.Value) ? DefaultColumnWidth : c.Width.Value, c.MaxWidth));
            double stars = autoWidth ? columns.Sum(c => weight(c.Width)) : columns.Where(c => c.Width.IsStar).Sum(c => c.Width.Value);
            double free = Math.Max(0, available - (autoWidth ? 0 : fixedWidth));
            foreach (GridColumn column in columns)
            {
                GridColumnWidth width = column.Width;
                double actual = autoWidth ? Math.Floor(free * weight(width) / stars)
                    : width.IsStar ? Math.Max(MinColumnWidth, stars > 0 ? Math.Floor(free * width.Value / stars) : 0)
                    : double.IsNaN(width.Value) ? DefaultColumnWidth : width.Value;
                actual = Math.Min(actual, column.MaxWidth);
                if (column.ActualWidth != actual) column.SetActualWidth(actual);
            }
        }

        private void OnRowsScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scroll = RowsScroll;
            if (e.OriginalSource != scroll) return;
            var headersScroll = headersPanel?.Parent as ScrollViewer;
            if (headersScroll != null && e.HorizontalChange != 0) headersScroll.ScrollToHorizontalOffset(e.HorizontalOffset);
            if (e.ViewportWidthChange != 0) UpdateColumnWidths();
            if (e.VerticalChange != 0 && scroll.CanContentScroll) OnTopRowScrolled((int)e.VerticalOffset);
        }

        /// <summary>The first row shown changed by scrolling.</summary>
        internal virtual void OnTopRowScrolled(int topRowIndex)
        {
        }

        /// <summary>Scrolls so that the row with this handle is the first one shown.</summary>
        internal void ScrollToTopRow(int rowHandle)
        {
            ScrollViewer scroll = RowsScroll;
            if (scroll != null && scroll.CanContentScroll && (int)scroll.VerticalOffset != rowHandle) scroll.ScrollToVerticalOffset(rowHandle);
        }

        /// <summary>Scrolls the row with this handle into sight.</summary>
        private void ScrollRowIntoView(int rowHandle)
        {
            if (rowsControl == null || grid == null || !grid.IsValidRowHandle(rowHandle)) return;
            var container = rowsControl.ItemContainerGenerator.ContainerFromIndex(rowHandle) as FrameworkElement;
            ScrollViewer scroll = RowsScroll;
            if (container != null) container.BringIntoView();
            else if (scroll != null && scroll.CanContentScroll)
                scroll.ScrollToVerticalOffset(rowHandle < scroll.VerticalOffset ? rowHandle : Math.Max(0, rowHandle - scroll.ViewportHeight + 1));
        }

        /// <summary>Scrolls the row of <paramref name="row"/> into sight.</summary>
        public void ScrollIntoView(object row)
        {
            if (grid != null) ScrollRowIntoView(grid.GetRowHandleByRow(row));
        }

        #endregion

        #region Cells

        /// <summary>Makes the cell of <paramref name="rowData"/> in <paramref name="column"/> in <paramref name="panel"/>.</summary>
        internal EditGridCellData CreateCell(RowData rowData, GridColumn column, Panel panel)
        {
            var presenter = new CellEditor();
            var cell = new CellContentPresenter { Content = presenter };
            var data = new EditGridCellData(column, rowData) { View = this, Cell = cell, Presenter = presenter };
            cell.DataContext = data;
            if (this is TableView) cell.SetBinding(WidthProperty, new Binding("ActualWidth") { Source = column });
            ApplyCellStyle(data);
            panel.Children.Add(cell);
            data.Load();
            // EditTemplate and DisplayTemplate play no part in making a cell here. DevExpress
            // builds the cell's editor from them when they are set.
            DataTemplate template = column.CellTemplate ?? column.CellTemplateSelector?.SelectTemplate(data, presenter);
            if (template != null)
            {
                presenter.ContentTemplate = template;
                presenter.Content = data;
                presenter.ApplyTemplate();
                data.Editor = template.FindName("PART_Editor", presenter) as BaseEdit;
            }
            else if (column.EditSettings != null)
            {
                data.Editor = column.EditSettings.CreateEditor();
                presenter.Content = data.Editor;
            }
            else presenter.Content = CreateCellText(data);
            if (data.Editor != null) BindEditor(data.Editor, data);
            return data;
        }

        /// <summary>The text of a cell that has no editor of its own.</summary>
        private static TextBlock CreateCellText(EditGridCellData data)
        {
            var text = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Center };
            text.SetBinding(TextBlock.TextProperty, new Binding("DisplayText") { Source = data });
            text.SetBinding(HorizontalAlignmentProperty, new Binding("HorizontalContentAlignment") { Source = data.Cell });
            return text;
        }

        /// <summary>A cell's editor shows and edits the cell's Value, without a frame of its own; a ReadOnly column's editor is read-only.</summary>
        private static void BindEditor(BaseEdit editor, EditGridCellData data)
        {
            if (!BindingOperations.IsDataBound(editor, BaseEdit.EditValueProperty))
                editor.SetBinding(BaseEdit.EditValueProperty, new Binding("Value") { Source = data, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            if (editor.ReadLocalValue(BaseEdit.ShowBorderProperty) == DependencyProperty.UnsetValue) editor.ShowBorder = false;
            if (data.Column.ReadOnly) editor.IsReadOnly = true;
        }

        /// <summary>The column's CellStyle, else the view's CellStyle, where its TargetType fits the cell element.</summary>
        private void ApplyCellStyle(EditGridCellData data)
        {
            Func<Style, Style> fitting = s => s != null && s.TargetType.IsAssignableFrom(typeof(CellContentPresenter)) ? s : null;
            Style style = fitting(data.Column.CellStyle) ?? fitting((this as TableView)?.CellStyle);
            if (data.Cell.Style != style) data.Cell.Style = style;
        }

        /// <summary>Reads a cell's value from its record again (the active editor's cell keeps what is being edited) and applies its style.</summary>
        internal void LoadCell(EditGridCellData data)
        {
            ApplyCellStyle(data);
            if (data != activeCell) data.Load();
        }

        private EditGridCellData FindCell(int rowHandle, ColumnBase column)
        {
            RowControl row = RealizedRows.FirstOrDefault(r => r.RowData?.RowHandleValue() == rowHandle);
            return row?.Cells.FirstOrDefault(c => c.Column == column);
        }

        /// <summary>The element that shows the cell of row <paramref name="rowHandle"/> in <paramref name="column"/> (null while the row is not scrolled into sight).</summary>
        internal FrameworkElement GetCellElement(int rowHandle, GridColumn column)
        {
            return FindCell(rowHandle, column)?.Cell;
        }

        /// <summary>A cell taken away from its row closes the editor it shows.</summary>
        internal void ForgetCell(EditGridCellData data)
        {
            if (data == activeCell) HideEditor();
        }

        /// <summary>An edit of a cell's value by its editor: reported (CellValueChanging) while the editor is the active one.</summary>
        internal void OnCellValueEdited(EditGridCellData data, object value)
        {
            if (data != activeCell || grid == null) return;
            int rowHandle = data.RowHandleValue;
            RaiseEvent(new CellValueChangedEventArgs(CellValueChangingEvent, this, rowHandle, grid.GetRow(rowHandle), data.GridColumn, value,
                grid.GetCellValue(rowHandle, data.GridColumn)));
        }

        #endregion

        #region Focus, selection and highlight

        private object CoerceFocusedRowHandle(int value)
        {
            int current = FocusedRowHandle;
            if (value == current) return value;
            if (activeCell != null && activeCell.RowHandleValue != value) CloseEditor();
            if (rowModified)
            {
                rowModified = false;
                if (ValidateRowAt(current) == ExceptionMode.NoAction) return current;
            }
            return value;
        }

        private object CoerceFocusedColumn(GridColumn value)
        {
            if (activeCell != null && activeCell.Column != value) CloseEditor();
            return value;
        }

        private void OnFocusedRowHandleChanged(int oldHandle, int newHandle)
        {
            object oldRow = grid?.GetRow(oldHandle);
            object newRow = grid?.GetRow(newHandle);
            if (grid != null && !Equals(grid.SelectedItem, newRow)) grid.SelectedItem = newRow;
            UpdateRowStates();
            ScrollRowIntoView(newHandle);
            RowData rowData = newHandle >= 0 && newHandle < rowDatas.Count ? rowDatas[newHandle] : new RowData(newRow, newHandle);
            RaiseEvent(new FocusedRowHandleChangedEventArgs(FocusedRowHandleChangedEvent, this, rowData));
            if (!ReferenceEquals(oldRow, newRow))
                RaiseEvent(new FocusedRowChangedEventArgs(FocusedRowChangedEvent, this, oldRow, newRow));
        }

        private void OnFocusedColumnChanged(GridColumn oldColumn, GridColumn newColumn)
        {
            if (grid != null) grid.CurrentColumn = newColumn;
            UpdateFocusedCell();
            RaiseEvent(new FocusedColumnChangedEventArgs(FocusedColumnChangedEvent, this, oldColumn, newColumn));
        }

        public void SelectRow(int rowHandle)
        {
            if (grid == null || !grid.IsValidRowHandle(rowHandle) || selectedRowHandles.Contains(rowHandle)) return;
            selectedRowHandles.Add(rowHandle);
            UpdateSelectedRows();
            RaiseEvent(new GridSelectionChangedEventArgs(SelectionChangedEvent, this, CollectionChangeAction.Add, rowHandle));
        }

        public void UnselectRow(int rowHandle)
        {
            if (!selectedRowHandles.Remove(rowHandle)) return;
            UpdateSelectedRows();
            RaiseEvent(new GridSelectionChangedEventArgs(SelectionChangedEvent, this, CollectionChangeAction.Remove, rowHandle));
        }

        /// <summary>Selects every row of the grid.</summary>
        public void SelectAll()
        {
            if (grid != null) SetSelection(Enumerable.Range(0, grid.VisibleRowCount).Select(grid.GetRowHandleByVisibleIndex));
        }

        public void ClearSelection()
        {
            if (selectedRowHandles.Count > 0) SetSelection(Enumerable.Empty<int>());
        }

        public int[] GetSelectedRowHandles()
        {
            return selectedRowHandles.OrderBy(h => h).ToArray();
        }

        /// <summary>Selects the rows of these row objects (the grid's SelectedItems changed by code).</summary>
        internal void SelectRows(IEnumerable rows)
        {
            if (grid != null) SetSelection(rows.Cast<object>().Select(grid.GetRowHandleByRow).Where(grid.IsValidRowHandle).Distinct().ToList());
        }

        /// <summary>Makes these rows the selection (SelectionChanged once).</summary>
        private void SetSelection(IEnumerable<int> rowHandles)
        {
            List<int> handles = rowHandles.ToList();
            selectedRowHandles.Clear();
            selectedRowHandles.AddRange(handles);
            UpdateSelectedRows();
            RaiseEvent(new GridSelectionChangedEventArgs(SelectionChangedEvent, this, CollectionChangeAction.Refresh, DataControlBase.InvalidRowHandle));
        }

        private void UpdateSelectedRows()
        {
            selectedRows.Clear();
            foreach (int rowHandle in GetSelectedRowHandles()) selectedRows.Add(grid?.GetRow(rowHandle));
            grid?.SyncSelectedItems(GetSelectedRowHandles());
            UpdateRowStates();
        }

        private void UpdateRowStates()
        {
            foreach (RowControl row in RealizedRows) UpdateRowState(row);
            UpdateFocusedCell();
        }

        /// <summary>The highlight of a row element: selected, focused.</summary>
        internal void UpdateRowState(RowControl row)
        {
            int rowHandle = row.RowData?.RowHandleValue() ?? DataControlBase.InvalidRowHandle;
            row.IsSelected = selectedRowHandles.Contains(rowHandle);
            row.IsFocusedRow = rowHandle == FocusedRowHandle;
        }

        /// <summary>The focused cell's presenter is marked IsFocusedCell (its frame is drawn).</summary>
        internal void UpdateFocusedCell()
        {
            CellEditor presenter = NavigationStyle == GridViewNavigationStyle.Cell ? FindCell(FocusedRowHandle, FocusedColumn)?.Presenter : null;
            if (focusedCell == presenter) return;
            if (focusedCell != null) focusedCell.IsFocusedCell = false;
            focusedCell = presenter;
            if (presenter != null) presenter.IsFocusedCell = true;
        }

        /// <summary>A click or key puts the focus on a row: the selection follows (Ctrl adds or removes the row, Shift selects from the last row clicked, where rows are multi-selected).</summary>
        private void FocusRowByUser(int rowHandle, ModifierKeys modifiers, bool keepSelected)
        {
            if (grid == null || !grid.IsValidRowHandle(rowHandle)) return;
            FocusedRowHandle = rowHandle;
            if (FocusedRowHandle != rowHandle) return;
            bool multi = grid.SelectionMode == MultiSelectMode.Row;
            if (multi && (modifiers & ModifierKeys.Control) != 0)
            {
                if (selectedRowHandles.Contains(rowHandle)) UnselectRow(rowHandle);
                else SelectRow(rowHandle);
                selectionAnchor = rowHandle;
            }
            else if (multi && (modifiers & ModifierKeys.Shift) != 0 && grid.IsValidRowHandle(selectionAnchor))
                SetSelection(Enumerable.Range(Math.Min(selectionAnchor, rowHandle), Math.Abs(selectionAnchor - rowHandle) + 1));
            else if (!(keepSelected && selectedRowHandles.Contains(rowHandle)))
            {
                if (selectedRowHandles.Count != 1 || selectedRowHandles[0] != rowHandle) SetSelection(new[] { rowHandle });
                selectionAnchor = rowHandle;
            }
        }

        /// <summary>Moves focus to the row with this handle.</summary>
        public void MoveFocusedRow(int rowHandle)
        {
            if (grid != null && grid.IsValidRowHandle(rowHandle)) FocusedRowHandle = rowHandle;
        }

        public void MoveFirstRow()
        {
            if (grid != null && grid.VisibleRowCount > 0) FocusedRowHandle = 0;
        }

        /// <summary>Moves focus to the next visible column (to the first column of the next row after the last one).</summary>
        public void MoveNextCell()
        {
            IList<GridColumn> columns = VisibleColumns;
            if (columns.Count == 0) return;
            int index = columns.IndexOf(FocusedColumn);
            if (index + 1 < columns.Count) FocusedColumn = columns[index + 1];
            else if (grid != null && grid.IsValidRowHandle(FocusedRowHandle + 1))
            {
                FocusedRowHandle++;
                FocusedColumn = columns[0];
            }
        }

        /// <summary>Moves focus to the previous visible column (to the last column of the previous row before the first one).</summary>
        public void MovePrevCell()
        {
            IList<GridColumn> columns = VisibleColumns;
            if (columns.Count == 0) return;
            int index = columns.IndexOf(FocusedColumn);
            if (index > 0) FocusedColumn = columns[index - 1];
            else if (grid != null && grid.IsValidRowHandle(FocusedRowHandle - 1))
            {
                FocusedRowHandle--;
                FocusedColumn = columns[columns.Count - 1];
            }
        }

        #endregion

        #region Editing

        /// <summary>
        /// Shows the editor of the focused cell, unless the view or column allows no editing, cells
        /// are not focused (NavigationStyle) or ShowingEditor cancels: the cell's own editor (its
        /// CellTemplate's PART_Editor or its EditSettings editor), or a TextEdit in a text cell.
        /// </summary>
        public void ShowEditor()
        {
            GridColumn column = FocusedColumn;
            int rowHandle = FocusedRowHandle;
            if (grid == null || column == null || !grid.IsValidRowHandle(rowHandle)) return;
            if (activeCell != null)
            {
                if (activeCell.RowHandleValue == rowHandle && activeCell.Column == column) return;
                CloseEditor();
            }
            if (!AllowEditing || NavigationStyle != GridViewNavigationStyle.Cell || column.AllowEditing == DefaultBoolean.False) return;
            var showing = new ShowingEditorEventArgs(ShowingEditorEvent, this, column, rowHandle, FocusedRow);
            RaiseEvent(showing);
            if (showing.Cancel) return;
            EditGridCellData data = FindCell(rowHandle, column);
            if (data == null)
            {
                ScrollRowIntoView(rowHandle);
                UpdateLayout();
                data = FindCell(rowHandle, column);
            }
            if (data == null || (data.Editor == null && data.Presenter.ContentTemplate != null)) return;
            BaseEdit editor = data.Editor;
            if (editor == null)
            {
                editor = new TextEdit();
                BindEditor(editor, data);
                data.Presenter.Content = editor;
            }
            activeCell = data;
            ActiveEditor = editor;
            data.Presenter.IsEditorVisible = true;
            data.Cell.UpdateLayout();
            editor.Focus();
            RaiseEvent(new EditorEventArgs(ShownEditorEvent, this, editor, column, rowHandle, FocusedRow));
        }

        public void HideEditor() { CloseActiveEditor(false); }

        public void CloseEditor() { CloseActiveEditor(true); }

        /// <summary>Leaves row editing: the active editor closes without posting, and the row shows its record's values.</summary>
        public void CancelRowEdit()
        {
            CloseActiveEditor(false);
            rowModified = false;
        }

        /// <summary>Writes the active editor's value into its cell's record (CellValueChanged).</summary>
        public void PostEditor()
        {
            if (ActiveEditor == null || activeCell == null || grid == null) return;
            int rowHandle = activeCell.RowHandleValue;
            GridColumn column = activeCell.GridColumn;
            object oldValue = grid.GetCellValue(rowHandle, column);
            object value = ActiveEditor.EditValue;
            if (Equals(oldValue, value)) return;
            grid.SetCellValue(rowHandle, column, value);
            rowModified = true;
            RaiseEvent(new CellValueChangedEventArgs(CellValueChangedEvent, this, rowHandle, grid.GetRow(rowHandle), column, value, oldValue));
        }

        /// <summary>Posts the active editor and ends editing of the focused row (ValidateRow, then RowUpdated).</summary>
        public bool CommitEditing()
        {
            CloseEditor();
            rowModified = false;
            return ValidateRowAt(FocusedRowHandle) == null;
        }

        public void UpdateRow()
        {
            rowModified = false;
            ValidateRowAt(FocusedRowHandle);
        }

        /// <summary>Validates the row (ValidateRow) and reports it updated (RowUpdated), or the error (InvalidRowException, whose ExceptionMode is returned).</summary>
        private ExceptionMode? ValidateRowAt(int rowHandle)
        {
            if (grid == null || !grid.IsValidRowHandle(rowHandle)) return null;
            object row = grid.GetRow(rowHandle);
            var validation = new GridRowValidationEventArgs(ValidateRowEvent, this, rowHandle, row);
            RaiseEvent(validation);
            if (!validation.IsValid)
            {
                var error = new InvalidRowExceptionEventArgs(InvalidRowExceptionEvent, this, rowHandle, row,
                    Convert.ToString(validation.ErrorContent, CultureInfo.CurrentCulture));
                RaiseEvent(error);
                return error.ExceptionMode;
            }
            RaiseEvent(new RowEventArgs(RowUpdatedEvent, this, rowHandle, row));
            return null;
        }

        private void CloseActiveEditor(bool post)
        {
            if (ActiveEditor == null) return;
            if (post) PostEditor();
            if (ActiveEditor == null) return;
            BaseEdit editor = ActiveEditor;
            EditGridCellData data = activeCell;
            bool hadFocus = editor.IsKeyboardFocusWithin;
            ActiveEditor = null;
            activeCell = null;
            data.Presenter.IsEditorVisible = false;
            if (hadFocus) Focus();
            if (data.Editor == null)
            {
                BindingOperations.ClearAllBindings(editor);
                data.Presenter.Content = CreateCellText(data);
            }
            data.Load();
            RaiseEvent(new EditorEventArgs(HiddenEditorEvent, this, editor, data.GridColumn, data.RowHandleValue, grid?.GetRow(data.RowHandleValue)));
        }

        /// <summary>The editor closes (posting its value) when the keyboard focus goes elsewhere in the window (not into a popup of the editor, nor into another window).</summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if ((bool)e.NewValue || ActiveEditor == null) return;
            Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                var focused = Keyboard.FocusedElement as DependencyObject;
                if (ActiveEditor == null || IsKeyboardFocusWithin || focused == null) return;
                Visual root = PresentationSource.FromDependencyObject(focused)?.RootVisual;
                if (root is Window && root == Window.GetWindow(this)) CloseEditor();
            }));
        }

        #endregion

        #region Mouse and keys

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            if (!e.Handled) OnRowMouseDown(e, true);
        }

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonDown(e);
            if (!e.Handled) OnRowMouseDown(e, false);
        }

        /// <summary>
        /// A press on a row focuses it (and the cell pressed) and selects it; a left press on a cell
        /// with its own editor, or on the focused cell, shows the editor. A press on an editor that
        /// does not become the active one does not reach it.
        /// </summary>
        private void OnRowMouseDown(MouseButtonEventArgs e, bool left)
        {
            var source = e.OriginalSource as DependencyObject;
            RowData rowData = FindParent<RowControl>(source)?.RowData;
            if (grid == null || rowData == null) return;
            var data = FindParent<CellContentPresenter>(source)?.DataContext as EditGridCellData;
            if (data != null && data == activeCell) return;
            int rowHandle = rowData.RowHandleValue();
            GridColumn column = data?.GridColumn;
            bool onFocusedCell = column != null && rowHandle == FocusedRowHandle && column == FocusedColumn;
            FocusRowByUser(rowHandle, Keyboard.Modifiers, !left);
            if (FocusedRowHandle != rowHandle)
            {
                e.Handled = true;
                return;
            }
            if (column != null && column.AllowFocus && NavigationStyle == GridViewNavigationStyle.Cell)
            {
                FocusedColumn = column;
                if (left && (data.Editor != null || onFocusedCell)) ShowEditor();
            }
            if (data == null || activeCell != data)
            {
                if (!IsKeyboardFocusWithin) Focus();
                if (data?.Editor != null) e.Handled = true;
            }
        }

        /// <summary>A right click on a column header opens the column menu, on a row the cell menu (where it has items); ShowGridMenu is raised first.</summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            if (e.Handled || grid == null) return;
            var source = e.OriginalSource as DependencyObject;
            var header = FindParent<GridColumnHeader>(source);
            if (header != null && IsColumnMenuEnabled)
                e.Handled = ShowGridMenu(GridMenuType.Column, header.DataContext as GridColumn, ColumnMenuCustomizations, header);
            else if (header == null && FindParent<RowControl>(source) != null && IsRowCellMenuEnabled)
                e.Handled = ShowGridMenu(GridMenuType.RowCell, FocusedColumn, RowCellMenuCustomizations, this);
        }

        /// <summary>Opens a menu of the column's best-fit items (column menu) and the customizations' items; false when it has none.</summary>
        private bool ShowGridMenu(GridMenuType menuType, GridColumn column, IList<IBarManagerControllerAction> customizations, UIElement target)
        {
            RaiseShowGridMenu(new GridMenuEventArgs(ShowGridMenuEvent, this, menuType, new GridMenuInfo(column)));
            var menu = new ContextMenu { PlacementTarget = target };
            var table = this as TableView;
            if (menuType == GridMenuType.Column && column != null && table != null)
            {
                XtraLocalizer<GridControlStringId> strings = XtraLocalizer<GridControlStringId>.Active ?? new GridControlLocalizer();
                AddMenuItem(menu, "BestFit", strings.GetLocalizedString(GridControlStringId.MenuColumnBestFit), () => table.BestFitColumn(column));
                AddMenuItem(menu, "BestFitColumns", strings.GetLocalizedString(GridControlStringId.MenuColumnBestFitColumns), table.BestFitColumns);
            }
            foreach (IBarManagerControllerAction action in customizations)
            {
                var remove = action as RemoveBarItemAndLinkAction;
                if (remove != null)
                {
                    foreach (MenuItem named in menu.Items.OfType<MenuItem>().Where(i => Equals(i.Tag, remove.ItemName)).ToList()) menu.Items.Remove(named);
                    continue;
                }
                var link = action as BarItemLinkBase;
                BarItem item = action as BarItem ?? (link as BarItemLink)?.Item;
                if (link?.IsVisible == false || item?.IsVisible == false) continue;
                if (item is BarItemSeparator || link is BarItemLinkSeparator) menu.Items.Add(new Separator());
                else if (item != null)
                {
                    var menuItem = new MenuItem { Header = item.Content, IsEnabled = item.IsEnabled, Tag = item.Name };
                    menuItem.Click += (s, e) => ClickBarItem(item, link);
                    menu.Items.Add(menuItem);
                }
            }
            if (!menu.Items.OfType<MenuItem>().Any()) return false;
            menu.IsOpen = true;
            return true;
        }

        private static void AddMenuItem(ContextMenu menu, string name, string header, Action click)
        {
            var item = new MenuItem { Header = header, Tag = name };
            item.Click += (s, e) => click();
            menu.Items.Add(item);
        }

        /// <summary>A bar item chosen from a grid menu: its ItemClick, then its command.</summary>
        private void ClickBarItem(BarItem item, BarItemLinkBase link)
        {
            item.RaiseEvent(new ItemClickEventArgs(item, link));
            ICommand command = item.Command;
            var routed = command as RoutedCommand;
            IInputElement target = item.CommandTarget ?? this;
            if (routed != null)
            {
                if (routed.CanExecute(item.CommandParameter, target)) routed.Execute(item.CommandParameter, target);
            }
            else if (command != null && command.CanExecute(item.CommandParameter)) command.Execute(item.CommandParameter);
        }

        /// <summary>
        /// Keys of the grid: Up, Down, PageUp, PageDown (Ctrl+Home, Ctrl+End) move the focused row
        /// (Shift extends the selection), Left and Right the focused cell, Tab and Shift+Tab to the
        /// next or previous cell; F2 shows the editor, Enter closes it posting its value, Esc
        /// closes it dropping it. While an editor's popup is open the keys are the editor's.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled || grid == null || (ActiveEditor as PopupBaseEdit)?.IsPopupOpen == true) return;
            bool shift = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            bool multiLine = (ActiveEditor as TextEdit)?.AcceptsReturn == true;
            int rowHandle = FocusedRowHandle;
            switch (e.Key)
            {
                case Key.Enter:
                    if (ActiveEditor == null) return;
                    CloseEditor();
                    break;
                case Key.Escape:
                    if (ActiveEditor == null) return;
                    HideEditor();
                    break;
                case Key.F2:
                    if (ActiveEditor != null) return;
                    ShowEditor();
                    if (ActiveEditor == null) return;
                    break;
                case Key.Tab:
                    if (NavigationStyle != GridViewNavigationStyle.Cell) return;
                    GridColumn column = FocusedColumn;
                    CloseEditor();
                    if (shift) MovePrevCell();
                    else MoveNextCell();
                    if (FocusedRowHandle == rowHandle && FocusedColumn == column) return;
                    if (FocusedRowHandle != rowHandle) FocusRowByUser(FocusedRowHandle, ModifierKeys.None, false);
                    Focus();
                    break;
                case Key.Up:
                case Key.Down:
                case Key.PageUp:
                case Key.PageDown:
                    if (multiLine) return;
                    int page = Math.Max(1, (int)(RowsScroll?.CanContentScroll == true ? RowsScroll.ViewportHeight : 10));
                    int step = e.Key == Key.Up ? -1 : e.Key == Key.Down ? 1 : e.Key == Key.PageUp ? -page : page;
                    MoveRowByKey(Math.Max(0, Math.Min(grid.VisibleRowCount - 1, (grid.IsValidRowHandle(rowHandle) ? rowHandle : -1) + step)), shift);
                    break;
                case Key.Home:
                case Key.End:
                    if (ActiveEditor != null || (Keyboard.Modifiers & ModifierKeys.Control) == 0) return;
                    MoveRowByKey(e.Key == Key.Home ? 0 : grid.VisibleRowCount - 1, shift);
                    break;
                case Key.Left:
                case Key.Right:
                    if (ActiveEditor != null) return;
                    MoveSideways(e.Key == Key.Right ? 1 : -1, shift);
                    break;
                default:
                    return;
            }
            e.Handled = true;
        }

        internal void MoveRowByKey(int rowHandle, bool shift)
        {
            CloseEditor();
            FocusRowByUser(rowHandle, shift ? ModifierKeys.Shift : ModifierKeys.None, false);
            Focus();
        }

        /// <summary>Left and Right: the focused cell moves to the next focusable column (a card view moves between cards).</summary>
        internal virtual void MoveSideways(int step, bool shift)
        {
            if (NavigationStyle != GridViewNavigationStyle.Cell) return;
            IList<GridColumn> columns = VisibleColumns.Where(c => c.AllowFocus).ToList();
            int index = columns.IndexOf(FocusedColumn) + step;
            if (index >= 0 && index < columns.Count) FocusedColumn = columns[index];
        }

        /// <summary>Typing in a focused cell without an editor shows the editor with the typed text.</summary>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            if (e.Handled || ActiveEditor != null || string.IsNullOrEmpty(e.Text) || char.IsControl(e.Text[0])) return;
            ShowEditor();
            var text = ActiveEditor as TextEdit;
            if (text == null || text.IsReadOnly || (text as ButtonEdit)?.IsTextEditable == false) return;
            text.Text = e.Text;
            text.CaretIndex = text.Text.Length;
            e.Handled = true;
        }

        /// <summary>The handle of the row under the mouse: the row whose object is the DataContext of the element hit.</summary>
        public int GetRowHandleByMouseEventArgs(MouseEventArgs e)
        {
            if (grid == null) return DataControlBase.InvalidRowHandle;
            for (var element = e.OriginalSource as DependencyObject; element != null; element = ParentOf(element))
            {
                var rowData = (element as FrameworkElement)?.DataContext as RowData;
                if (rowData != null) return rowData.RowHandle.Value;
                object context = (element as FrameworkElement)?.DataContext;
                if (context != null && !(context is DataViewBase))
                {
                    int rowHandle = grid.GetRowHandleByRow(context);
                    if (rowHandle != DataControlBase.InvalidRowHandle) return rowHandle;
                }
                if (element == this) break;
            }
            return DataControlBase.InvalidRowHandle;
        }

        internal static DependencyObject ParentOf(DependencyObject element)
        {
            return element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
        }

        private T FindParent<T>(DependencyObject element) where T : DependencyObject
        {
            for (; element != null && element != this; element = ParentOf(element))
                if (element is T) return (T)element;
            return null;
        }

        #endregion
    }

    /// <summary>A view of the grid's rows.</summary>
    public class GridViewBase : DataViewBase
    {
        /// <summary>
        /// AllowGrouping and the other grouping settings are only stored. This stub never groups
        /// rows, unlike DevExpress.
        /// </summary>
        public static readonly DependencyProperty AllowGroupingProperty = Dp.Register<GridViewBase, bool>("AllowGrouping", true);
        public static readonly DependencyProperty ShowGroupPanelProperty = Dp.Register<GridViewBase, bool>("ShowGroupPanel", true);
        public static readonly DependencyProperty ShowGroupedColumnsProperty = Dp.Register<GridViewBase, bool>("ShowGroupedColumns");
        public static readonly DependencyProperty AllowDateTimeGroupIntervalMenuProperty = Dp.Register<GridViewBase, bool>("AllowDateTimeGroupIntervalMenu", true);
        public static readonly DependencyProperty AllowMoveColumnToDropAreaProperty = Dp.Register<GridViewBase, bool>("AllowMoveColumnToDropArea", true);
        public static readonly DependencyProperty IsGroupPanelMenuEnabledProperty = Dp.Register<GridViewBase, bool>("IsGroupPanelMenuEnabled", true);
        public static readonly DependencyProperty IsTotalSummaryMenuEnabledProperty = Dp.Register<GridViewBase, bool>("IsTotalSummaryMenuEnabled", true);
        public static readonly DependencyProperty ShowTotalSummaryProperty = Dp.Register<GridViewBase, bool>("ShowTotalSummary");

        public bool AllowGrouping { get { return (bool)GetValue(AllowGroupingProperty); } set { SetValue(AllowGroupingProperty, value); } }
        public bool ShowGroupPanel { get { return (bool)GetValue(ShowGroupPanelProperty); } set { SetValue(ShowGroupPanelProperty, value); } }
        public bool ShowGroupedColumns { get { return (bool)GetValue(ShowGroupedColumnsProperty); } set { SetValue(ShowGroupedColumnsProperty, value); } }
        public bool AllowDateTimeGroupIntervalMenu { get { return (bool)GetValue(AllowDateTimeGroupIntervalMenuProperty); } set { SetValue(AllowDateTimeGroupIntervalMenuProperty, value); } }
        public bool AllowMoveColumnToDropArea { get { return (bool)GetValue(AllowMoveColumnToDropAreaProperty); } set { SetValue(AllowMoveColumnToDropAreaProperty, value); } }
        public bool IsGroupPanelMenuEnabled { get { return (bool)GetValue(IsGroupPanelMenuEnabledProperty); } set { SetValue(IsGroupPanelMenuEnabledProperty, value); } }
        public bool IsTotalSummaryMenuEnabled { get { return (bool)GetValue(IsTotalSummaryMenuEnabledProperty); } set { SetValue(IsTotalSummaryMenuEnabledProperty, value); } }
        public bool ShowTotalSummary { get { return (bool)GetValue(ShowTotalSummaryProperty); } set { SetValue(ShowTotalSummaryProperty, value); } }
    }

    /// <summary>A table view: a header row of the visible columns, a row of cells a record; cell focus and selection.</summary>
    public class TableView : GridViewBase
    {
        static TableView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TableView), new FrameworkPropertyMetadata(typeof(TableView)));
        }

        public static readonly DependencyProperty AutoWidthProperty = Dp.Register<TableView, bool>("AutoWidth", false,
            (d, e) => ((TableView)d).UpdateColumnWidths());
        public static readonly DependencyProperty AllowPerPixelScrollingProperty = Dp.Register<TableView, bool>("AllowPerPixelScrolling");
        public static readonly DependencyProperty BestFitModeProperty = Dp.Register<TableView, BestFitMode>("BestFitMode");
        public static readonly DependencyProperty RowHeightProperty = Dp.Register<TableView, double>("RowHeight", double.NaN);
        public static readonly DependencyProperty CellStyleProperty = Dp.Register<TableView, Style>("CellStyle");
        public static readonly DependencyProperty TopRowIndexProperty = Dp.Register<TableView, int>("TopRowIndex", 0,
            (d, e) => ((TableView)d).ScrollToTopRow((int)e.NewValue));
        public static readonly DependencyProperty UseLightweightTemplatesProperty = Dp.Register<TableView, UseLightweightTemplates?>("UseLightweightTemplates");

        public bool AutoWidth { get { return (bool)GetValue(AutoWidthProperty); } set { SetValue(AutoWidthProperty, value); } }
        public bool AllowPerPixelScrolling { get { return (bool)GetValue(AllowPerPixelScrollingProperty); } set { SetValue(AllowPerPixelScrollingProperty, value); } }
        public BestFitMode BestFitMode { get { return (BestFitMode)GetValue(BestFitModeProperty); } set { SetValue(BestFitModeProperty, value); } }
        public double RowHeight { get { return (double)GetValue(RowHeightProperty); } set { SetValue(RowHeightProperty, value); } }
        public Style CellStyle { get { return (Style)GetValue(CellStyleProperty); } set { SetValue(CellStyleProperty, value); } }
        public int TopRowIndex { get { return (int)GetValue(TopRowIndexProperty); } set { SetValue(TopRowIndexProperty, value); } }
        public UseLightweightTemplates? UseLightweightTemplates { get { return (UseLightweightTemplates?)GetValue(UseLightweightTemplatesProperty); } set { SetValue(UseLightweightTemplatesProperty, value); } }

        /// <summary>Selects the focused cell of row <paramref name="rowHandle"/> in <paramref name="column"/>.</summary>
        public void SelectCell(int rowHandle, GridColumn column)
        {
            SelectRow(rowHandle);
            FocusedRowHandle = rowHandle;
            FocusedColumn = column;
        }

        /// <summary>Sets the column's width to fit its header and the display texts of its cells (measured with the view's font).</summary>
        public void BestFitColumn(GridColumn column)
        {
            if (column == null || Grid == null) return;
            var typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            double width = MeasureText(Convert.ToString(column.Header, CultureInfo.CurrentCulture), typeface);
            for (int rowHandle = 0; rowHandle < Grid.VisibleRowCount; rowHandle++)
                width = Math.Max(width, MeasureText(Grid.GetDisplayText(rowHandle, column), typeface));
            column.Width = Math.Ceiling(width) + Padding.Left + Padding.Right + 8;
        }

        public void BestFitColumns()
        {
            foreach (GridColumn column in VisibleColumns) BestFitColumn(column);
        }

        private double MeasureText(string text, Typeface typeface)
        {
            if (string.IsNullOrEmpty(text)) return 0;
#pragma warning disable CS0618
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, FontSize, Brushes.Black).WidthIncludingTrailingWhitespace;
#pragma warning restore CS0618
        }

        /// <summary>The element that shows the cell of row <paramref name="rowHandle"/> in <paramref name="column"/> (null while the row is not scrolled into sight).</summary>
        public FrameworkElement GetCellElementByRowHandleAndColumn(int rowHandle, GridColumn column)
        {
            return GetCellElement(rowHandle, column);
        }

        /// <summary>What lies at the element hit: the sizing grip of a column header, a column header (and its column), or nothing.</summary>
        public TableViewHitInfo CalcHitInfo(DependencyObject d)
        {
            bool onSplitter = false;
            for (DependencyObject element = d; element != null && element != this; element = ParentOf(element))
            {
                onSplitter |= element is Thumb;
                if (element is GridColumnHeader)
                    return new TableViewHitInfo(onSplitter ? TableViewHitTest.BandPanelColumnSplitter : TableViewHitTest.ColumnHeader,
                        ((GridColumnHeader)element).DataContext as GridColumn);
            }
            return new TableViewHitInfo(TableViewHitTest.None, null);
        }

        internal override void OnTopRowScrolled(int topRowIndex)
        {
            SetCurrentValue(TopRowIndexProperty, topRowIndex);
        }
    }

    /// <summary>A card view: each row is shown as a card made from CardTemplate; the cards wrap in rows.</summary>
    public class CardView : GridViewBase
    {
        static CardView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CardView), new FrameworkPropertyMetadata(typeof(CardView)));
        }

        public static readonly DependencyProperty AllowCardResizingProperty = Dp.Register<CardView, bool>("AllowCardResizing", true);
        public static readonly DependencyProperty CardLayoutProperty = Dp.Register<CardView, CardLayout>("CardLayout");
        public static readonly DependencyProperty CardMarginProperty = Dp.Register<CardView, Thickness>("CardMargin");
        public static readonly DependencyProperty CardTemplateProperty = Dp.Register<CardView, DataTemplate>("CardTemplate");

        public bool AllowCardResizing { get { return (bool)GetValue(AllowCardResizingProperty); } set { SetValue(AllowCardResizingProperty, value); } }
        public CardLayout CardLayout { get { return (CardLayout)GetValue(CardLayoutProperty); } set { SetValue(CardLayoutProperty, value); } }
        public Thickness CardMargin { get { return (Thickness)GetValue(CardMarginProperty); } set { SetValue(CardMarginProperty, value); } }
        public DataTemplate CardTemplate { get { return (DataTemplate)GetValue(CardTemplateProperty); } set { SetValue(CardTemplateProperty, value); } }

        /// <summary>Left and Right move to the previous or next card.</summary>
        internal override void MoveSideways(int step, bool shift)
        {
            if (Grid == null || !Grid.IsValidRowHandle(FocusedRowHandle + step)) return;
            MoveRowByKey(FocusedRowHandle + step, shift);
        }
    }
}

namespace DevExpress.Xpf.Grid.Themes
{
    public enum GridRowThemeKeys { CellStyle, DataRowStyleKey }

    /// <summary>The key of a grid row theme resource (found in this assembly's themes/generic.xaml).</summary>
    public class GridRowThemeKeyExtension : ResourceKey
    {
        public GridRowThemeKeys ResourceKey { get; set; }

        public override Assembly Assembly { get { return typeof(GridRowThemeKeyExtension).Assembly; } }

        public override bool Equals(object obj)
        {
            var other = obj as GridRowThemeKeyExtension;
            return other != null && other.ResourceKey == ResourceKey;
        }

        public override int GetHashCode() { return typeof(GridRowThemeKeyExtension).GetHashCode() ^ ResourceKey.GetHashCode(); }

        public override string ToString() { return "GridRowThemeKey." + ResourceKey; }
    }
}
