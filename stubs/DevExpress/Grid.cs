// Stand-in for the DevExpress WPF library v21.2 (not the real one): the data grid of
// DevExpress.Xpf.Grid and DevExpress.Xpf.Grid.Themes, as far as the suite uses them.
// The grid is a plain WPF control that draws nothing of its own. It keeps the rows of its
// ItemsSource in list order (a row handle is the row's list index), the columns, the focused row
// and column and the selection, reads and writes cell values (unbound columns through
// CustomUnboundColumnData), and raises the events when what they report changes.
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
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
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
    }

    /// <summary>The handle of a row (its list index).</summary>
    public class RowHandle
    {
        public RowHandle(int value) { Value = value; }
        public int Value { get; }
    }

    /// <summary>The data of a row: the row object and its handle.</summary>
    public class RowData : DependencyObject
    {
        public RowData(object row, int rowHandle)
        {
            Row = row;
            RowHandle = new RowHandle(rowHandle);
        }

        public object Row { get; }
        public RowHandle RowHandle { get; }
    }

    /// <summary>The data of a column.</summary>
    public class GridColumnData : DependencyObject
    {
        public GridColumnData(ColumnBase column) { Column = column; }
        public ColumnBase Column { get; }
    }

    /// <summary>The data of a cell: its column and its row.</summary>
    public class EditGridCellData : GridColumnData
    {
        public EditGridCellData(ColumnBase column, RowData rowData) : base(column) { RowData = rowData; }
        public RowData RowData { get; }
        public object Row { get { return RowData?.Row; } }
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

    /// <summary>Reads "120", "*" or "2*" as a <see cref="GridColumnWidth"/>.</summary>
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

        /// <summary>A pixel width is the actual width (capped by MaxWidth); a star width has no size until laid out.</summary>
        private void UpdateActualWidth()
        {
            double width = Width.IsStar ? double.NaN : Math.Min(Width.Value, MaxWidth);
            SetValue(ActualWidthPropertyKey, width);
            SetValue(ActualHeaderWidthPropertyKey, width);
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

    /// <summary>A presenter of a cell's content (target of cell styles).</summary>
    public class CellContentPresenter : ContentControl
    {
    }

    /// <summary>The editor of a cell.</summary>
    public class CellEditor : Control
    {
        public bool IsEditorVisible { get; set; }
        public bool IsFocusedCell { get; set; }
    }

    /// <summary>A light cell editor (target of cell editor styles).</summary>
    public class LightweightCellEditor : Control
    {
    }

    /// <summary>The header of a column; DataContext is the column.</summary>
    public class GridColumnHeader : Control
    {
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
    /// A data grid: rows from ItemsSource (row handle = list index), columns, a view that holds
    /// focus and selection, and cell values read and written by field name or through
    /// CustomUnboundColumnData. FilterString and FilterCriteria are kept but not applied.
    /// </summary>
    [ContentProperty("Columns")]
    public class GridControl : DataControlBase
    {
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

        private readonly List<object> rows = new List<object>();
        private readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();
        private int dataUpdateLevel;

        public GridControl()
        {
            Columns = new GridColumnCollection();
            Columns.CollectionChanged += OnColumnsChanged;
            View = new TableView();
        }

        public object ItemsSource { get { return GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public DataViewBase View { get { return (DataViewBase)GetValue(ViewProperty); } set { SetValue(ViewProperty, value); } }
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public MultiSelectMode SelectionMode { get { return (MultiSelectMode)GetValue(SelectionModeProperty); } set { SetValue(SelectionModeProperty, value); } }
        public AutoGenerateColumnsMode AutoGenerateColumns { get { return (AutoGenerateColumnsMode)GetValue(AutoGenerateColumnsProperty); } set { SetValue(AutoGenerateColumnsProperty, value); } }
        public string FilterString { get { return (string)GetValue(FilterStringProperty); } set { SetValue(FilterStringProperty, value); } }
        public CriteriaOperator FilterCriteria { get { return (CriteriaOperator)GetValue(FilterCriteriaProperty); } set { SetValue(FilterCriteriaProperty, value); } }

        /// <summary>The focused row object (the selected item).</summary>
        public object CurrentItem { get { return SelectedItem; } set { SelectedItem = value; } }
        public GridColumn CurrentColumn { get { return (GridColumn)GetValue(CurrentColumnProperty); } set { SetValue(CurrentColumnProperty, value); } }

        public GridColumnCollection Columns { get; }

        /// <summary>The selected rows.</summary>
        public IList SelectedItems { get { return selectedItems; } }

        public int VisibleRowCount { get { return rows.Count; } }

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

        internal bool IsValidRowHandle(int rowHandle) { return rowHandle >= 0 && rowHandle < rows.Count; }

        public object GetRow(int rowHandle) { return IsValidRowHandle(rowHandle) ? rows[rowHandle] : null; }

        public object GetRowByListIndex(int listSourceRowIndex) { return GetRow(listSourceRowIndex); }

        public int GetRowHandleByListIndex(int listIndex) { return IsValidRowHandle(listIndex) ? listIndex : InvalidRowHandle; }

        public int GetRowHandleByVisibleIndex(int visibleIndex) { return IsValidRowHandle(visibleIndex) ? visibleIndex : InvalidRowHandle; }

        public int GetRowVisibleIndexByHandle(int rowHandle) { return IsValidRowHandle(rowHandle) ? rowHandle : -1; }

        public int GetListIndexByRowHandle(int rowHandle) { return IsValidRowHandle(rowHandle) ? rowHandle : -1; }

        internal int GetRowHandleByRow(object row) { return row == null ? InvalidRowHandle : GetRowHandleByListIndex(rows.IndexOf(row)); }

        public object GetFocusedRow() { return View?.FocusedRow; }

        /// <summary>The value of the cell: the field FieldName of the row, or for an unbound column what CustomUnboundColumnData gives.</summary>
        public object GetCellValue(int rowHandle, GridColumn column)
        {
            object row = GetRow(rowHandle);
            if (row == null || column == null) return null;
            if (column.IsUnbound)
            {
                var args = new GridColumnDataEventArgs(column, rowHandle, null, true);
                CustomUnboundColumnData?.Invoke(this, args);
                return args.Value;
            }
            PropertyDescriptor property = FindProperty(row, column.FieldName);
            return property?.GetValue(row);
        }

        /// <summary>Stores the value of the cell: into the field FieldName of the row, or for an unbound column through CustomUnboundColumnData.</summary>
        public void SetCellValue(int rowHandle, GridColumn column, object value)
        {
            object row = GetRow(rowHandle);
            if (row == null || column == null) return;
            if (column.IsUnbound)
            {
                CustomUnboundColumnData?.Invoke(this, new GridColumnDataEventArgs(column, rowHandle, value, false));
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
            object value = GetCellValue(rowHandle, column);
            var args = new CustomColumnDisplayTextEventArgs(column, GetRow(rowHandle), rowHandle, value, Convert.ToString(value, CultureInfo.CurrentCulture));
            CustomColumnDisplayText?.Invoke(this, args);
            return args.DisplayText;
        }

        private static PropertyDescriptor FindProperty(object row, string fieldName)
        {
            return string.IsNullOrEmpty(fieldName) ? null : TypeDescriptor.GetProperties(row)[fieldName];
        }

        /// <summary>Reads the rows of ItemsSource again.</summary>
        public void RefreshData()
        {
            if (dataUpdateLevel > 0) return;
            rows.Clear();
            var source = ItemsSource as IEnumerable;
            if (source != null)
                foreach (object row in source) rows.Add(row);
            View?.OnRowsChanged();
        }

        /// <summary>Shows the row again (the grid draws no rows, so there is nothing to redraw).</summary>
        public void RefreshRow(int rowHandle)
        {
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
            selectedItems.Clear();
            RefreshData();
            ItemsSourceChanged?.Invoke(this, new ItemsSourceChangedEventArgs(oldValue, newValue));
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) { RefreshData(); }

        private void OnViewChanged(DataViewBase oldView, DataViewBase newView)
        {
            if (oldView != null)
            {
                oldView.Grid = null;
                RemoveLogicalChild(oldView);
            }
            if (newView != null)
            {
                newView.Grid = this;
                AddLogicalChild(newView);
                newView.OnRowsChanged();
            }
        }

        private void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null) foreach (object column in e.OldItems) RemoveLogicalChild(column);
            if (e.NewItems != null) foreach (object column in e.NewItems) AddLogicalChild(column);
        }

        private void OnSelectedItemChanged(object item)
        {
            if (View == null) return;
            int rowHandle = GetRowHandleByRow(item);
            if (rowHandle != InvalidRowHandle) View.FocusedRowHandle = rowHandle;
        }

        internal void SyncSelectedItems(IEnumerable<int> rowHandles)
        {
            selectedItems.Clear();
            foreach (int rowHandle in rowHandles) selectedItems.Add(GetRow(rowHandle));
        }
    }

    /// <summary>
    /// The base of grid views: the focused row and column, the selected rows, the active editor
    /// (none while no editor is shown) and the settings of the view; the events are raised when
    /// focus, selection or editing change.
    /// </summary>
    public class DataViewBase : Control
    {
        public static readonly DependencyProperty FocusedRowHandleProperty = Dp.Register<DataViewBase, int>("FocusedRowHandle", DataControlBase.InvalidRowHandle,
            (d, e) => ((DataViewBase)d).OnFocusedRowHandleChanged((int)e.OldValue, (int)e.NewValue), true);
        public static readonly DependencyProperty FocusedColumnProperty = Dp.Register<DataViewBase, GridColumn>("FocusedColumn", null,
            (d, e) => ((DataViewBase)d).OnFocusedColumnChanged((GridColumn)e.OldValue, (GridColumn)e.NewValue), true);
        public static readonly DependencyProperty AllowEditingProperty = Dp.Register<DataViewBase, bool>("AllowEditing", true);
        public static readonly DependencyProperty NavigationStyleProperty = Dp.Register<DataViewBase, GridViewNavigationStyle>("NavigationStyle", GridViewNavigationStyle.Cell);
        public static readonly DependencyProperty ShowSearchPanelModeProperty = Dp.Register<DataViewBase, ShowSearchPanelMode>("ShowSearchPanelMode");
        public static readonly DependencyProperty ShowFilterPanelModeProperty = Dp.Register<DataViewBase, ShowFilterPanelMode>("ShowFilterPanelMode");
        public static readonly DependencyProperty AllowColumnFilteringProperty = Dp.Register<DataViewBase, bool>("AllowColumnFiltering", true);
        public static readonly DependencyProperty AllowColumnMovingProperty = Dp.Register<DataViewBase, bool>("AllowColumnMoving", true);
        public static readonly DependencyProperty AllowSortingProperty = Dp.Register<DataViewBase, bool>("AllowSorting", true);
        public static readonly DependencyProperty AllowFilterEditorProperty = Dp.Register<DataViewBase, DefaultBoolean>("AllowFilterEditor", DefaultBoolean.Default);
        public static readonly DependencyProperty ClipboardCopyAllowedProperty = Dp.Register<DataViewBase, bool>("ClipboardCopyAllowed", true);
        public static readonly DependencyProperty ClipboardCopyWithHeadersProperty = Dp.Register<DataViewBase, bool>("ClipboardCopyWithHeaders", true);
        public static readonly DependencyProperty ShowColumnHeadersProperty = Dp.Register<DataViewBase, bool>("ShowColumnHeaders", true);
        public static readonly DependencyProperty IsColumnMenuEnabledProperty = Dp.Register<DataViewBase, bool>("IsColumnMenuEnabled", true);
        public static readonly DependencyProperty IsRowCellMenuEnabledProperty = Dp.Register<DataViewBase, bool>("IsRowCellMenuEnabled", true);
        public static readonly DependencyProperty IsDeferredScrollingProperty = Dp.Register<DataViewBase, bool>("IsDeferredScrolling");

        private readonly List<int> selectedRowHandles = new List<int>();
        private readonly ObservableCollection<object> selectedRows = new ObservableCollection<object>();
        private GridControl grid;

        public DataViewBase()
        {
            ColumnMenuCustomizations = new ObservableCollection<IBarManagerControllerAction>();
            RowCellMenuCustomizations = new ObservableCollection<IBarManagerControllerAction>();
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

        /// <summary>The editor of the focused cell while it is shown (the view shows no editor, so none).</summary>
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

        /// <summary>Raised before a grid menu opens; the menu content follows MenuType.</summary>
        protected virtual void RaiseShowGridMenu(GridMenuEventArgs e)
        {
            RaiseEvent(e);
        }

        internal void OnRowsChanged()
        {
            if (grid == null) return;
            selectedRowHandles.RemoveAll(h => !grid.IsValidRowHandle(h));
            UpdateSelectedRows();
            if (!grid.IsValidRowHandle(FocusedRowHandle))
                FocusedRowHandle = grid.VisibleRowCount > 0 ? 0 : DataControlBase.InvalidRowHandle;
        }

        private void OnFocusedRowHandleChanged(int oldHandle, int newHandle)
        {
            object oldRow = grid?.GetRow(oldHandle);
            object newRow = grid?.GetRow(newHandle);
            if (grid != null && !Equals(grid.SelectedItem, newRow)) grid.SelectedItem = newRow;
            RaiseEvent(new FocusedRowHandleChangedEventArgs(FocusedRowHandleChangedEvent, this, new RowData(newRow, newHandle)));
            if (!ReferenceEquals(oldRow, newRow))
                RaiseEvent(new FocusedRowChangedEventArgs(FocusedRowChangedEvent, this, oldRow, newRow));
        }

        private void OnFocusedColumnChanged(GridColumn oldColumn, GridColumn newColumn)
        {
            if (grid != null) grid.CurrentColumn = newColumn;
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
            if (grid == null) return;
            selectedRowHandles.Clear();
            for (int visibleIndex = 0; visibleIndex < grid.VisibleRowCount; visibleIndex++)
                selectedRowHandles.Add(grid.GetRowHandleByVisibleIndex(visibleIndex));
            UpdateSelectedRows();
            RaiseEvent(new GridSelectionChangedEventArgs(SelectionChangedEvent, this, CollectionChangeAction.Refresh, DataControlBase.InvalidRowHandle));
        }

        public void ClearSelection()
        {
            if (selectedRowHandles.Count == 0) return;
            selectedRowHandles.Clear();
            UpdateSelectedRows();
            RaiseEvent(new GridSelectionChangedEventArgs(SelectionChangedEvent, this, CollectionChangeAction.Refresh, DataControlBase.InvalidRowHandle));
        }

        public int[] GetSelectedRowHandles()
        {
            return selectedRowHandles.OrderBy(h => h).ToArray();
        }

        private void UpdateSelectedRows()
        {
            selectedRows.Clear();
            foreach (int rowHandle in GetSelectedRowHandles()) selectedRows.Add(grid.GetRow(rowHandle));
            grid?.SyncSelectedItems(GetSelectedRowHandles());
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

        /// <summary>Scrolls the row of <paramref name="row"/> into view (the view draws no rows, so there is nothing to scroll).</summary>
        public void ScrollIntoView(object row)
        {
        }

        /// <summary>Asks (ShowingEditor) to edit the focused cell. The view has no cell editors to show, so ActiveEditor stays empty.</summary>
        public void ShowEditor()
        {
            if (grid == null || FocusedColumn == null || !grid.IsValidRowHandle(FocusedRowHandle) || !AllowEditing) return;
            RaiseEvent(new ShowingEditorEventArgs(ShowingEditorEvent, this, FocusedColumn, FocusedRowHandle, FocusedRow));
        }

        public void HideEditor() { CloseActiveEditor(false); }

        public void CloseEditor() { CloseActiveEditor(true); }

        /// <summary>Leaves row editing without keeping an unposted editor value (cell values are written as they are posted, so no row-level edit is pending).</summary>
        public void CancelRowEdit() { CloseActiveEditor(false); }

        /// <summary>Writes the active editor's value into its cell.</summary>
        public void PostEditor()
        {
            if (ActiveEditor == null || grid == null || FocusedColumn == null) return;
            object oldValue = grid.GetCellValue(FocusedRowHandle, FocusedColumn);
            object value = ActiveEditor.EditValue;
            if (Equals(oldValue, value)) return;
            grid.SetCellValue(FocusedRowHandle, FocusedColumn, value);
            RaiseEvent(new CellValueChangedEventArgs(CellValueChangedEvent, this, FocusedRowHandle, FocusedRow, FocusedColumn, value, oldValue));
        }

        /// <summary>Posts the active editor and ends editing of the focused row (ValidateRow, then RowUpdated).</summary>
        public bool CommitEditing()
        {
            CloseEditor();
            return TryUpdateRow();
        }

        public void UpdateRow() { TryUpdateRow(); }

        /// <summary>Validates the focused row (ValidateRow) and reports it updated (RowUpdated), or the error (InvalidRowException).</summary>
        private bool TryUpdateRow()
        {
            if (grid == null || !grid.IsValidRowHandle(FocusedRowHandle)) return true;
            var validation = new GridRowValidationEventArgs(ValidateRowEvent, this, FocusedRowHandle, FocusedRow);
            RaiseEvent(validation);
            if (!validation.IsValid)
            {
                RaiseEvent(new InvalidRowExceptionEventArgs(InvalidRowExceptionEvent, this, FocusedRowHandle, FocusedRow,
                    Convert.ToString(validation.ErrorContent, CultureInfo.CurrentCulture)));
                return false;
            }
            RaiseEvent(new RowEventArgs(RowUpdatedEvent, this, FocusedRowHandle, FocusedRow));
            return true;
        }

        private void CloseActiveEditor(bool post)
        {
            if (ActiveEditor == null) return;
            if (post) PostEditor();
            BaseEdit editor = ActiveEditor;
            ActiveEditor = null;
            RaiseEvent(new EditorEventArgs(HiddenEditorEvent, this, editor, FocusedColumn, FocusedRowHandle, FocusedRow));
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
    }

    /// <summary>A view of the grid's rows.</summary>
    public class GridViewBase : DataViewBase
    {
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

    /// <summary>A table view: rows and columns, cell focus and selection.</summary>
    public class TableView : GridViewBase
    {
        public static readonly DependencyProperty AutoWidthProperty = Dp.Register<TableView, bool>("AutoWidth");
        public static readonly DependencyProperty AllowPerPixelScrollingProperty = Dp.Register<TableView, bool>("AllowPerPixelScrolling");
        public static readonly DependencyProperty BestFitModeProperty = Dp.Register<TableView, BestFitMode>("BestFitMode");
        public static readonly DependencyProperty RowHeightProperty = Dp.Register<TableView, double>("RowHeight", double.NaN);
        public static readonly DependencyProperty CellStyleProperty = Dp.Register<TableView, Style>("CellStyle");
        public static readonly DependencyProperty TopRowIndexProperty = Dp.Register<TableView, int>("TopRowIndex");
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

        /// <summary>The element that shows the cell of row <paramref name="rowHandle"/> in <paramref name="column"/>: the view realizes no cell elements, so none (null).</summary>
        public FrameworkElement GetCellElementByRowHandleAndColumn(int rowHandle, GridColumn column)
        {
            return null;
        }

        /// <summary>What lies at the element hit: a column header (and its column) or nothing.</summary>
        public TableViewHitInfo CalcHitInfo(DependencyObject d)
        {
            for (DependencyObject element = d; element != null && element != this; element = ParentOf(element))
            {
                if (element is GridColumnHeader)
                    return new TableViewHitInfo(TableViewHitTest.ColumnHeader, ((GridColumnHeader)element).DataContext as GridColumn);
            }
            return new TableViewHitInfo(TableViewHitTest.None, null);
        }
    }

    /// <summary>A card view: each row is shown as a card.</summary>
    public class CardView : GridViewBase
    {
        public static readonly DependencyProperty AllowCardResizingProperty = Dp.Register<CardView, bool>("AllowCardResizing", true);
        public static readonly DependencyProperty CardLayoutProperty = Dp.Register<CardView, CardLayout>("CardLayout");
        public static readonly DependencyProperty CardMarginProperty = Dp.Register<CardView, Thickness>("CardMargin");
        public static readonly DependencyProperty CardTemplateProperty = Dp.Register<CardView, DataTemplate>("CardTemplate");

        public bool AllowCardResizing { get { return (bool)GetValue(AllowCardResizingProperty); } set { SetValue(AllowCardResizingProperty, value); } }
        public CardLayout CardLayout { get { return (CardLayout)GetValue(CardLayoutProperty); } set { SetValue(CardLayoutProperty, value); } }
        public Thickness CardMargin { get { return (Thickness)GetValue(CardMarginProperty); } set { SetValue(CardMarginProperty, value); } }
        public DataTemplate CardTemplate { get { return (DataTemplate)GetValue(CardTemplateProperty); } set { SetValue(CardTemplateProperty, value); } }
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
