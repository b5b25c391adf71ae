/*
 * Code-behind for a docked grid window of internal data items. It searches item names from a
 * toolbar text box, passes sort requests and double-clicks to the manager and view model, and
 * keeps column widths in the application's option data. The constructor hooks each column's
 * header-width change, so user resizes update the stored LayoutSettings.
 * UpdateViewFromLayoutSettings rebuilds those settings from the current columns, keeps saved
 * widths and applies them back. HandleSearchEnterKeyEvents has to run once the search editor
 * exists, so that Enter reaches SearchNext through the view model.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InternalData.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLPrint.InternalData.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
  public partial class InternalDataView : DockWindowView
  {
    #region enum

    /// <summary>
    /// Resource key for the warning shown when a search finds nothing.
    /// </summary>
    private class Const
    {
      #region ResourceKeys

      public struct ResourceKeys
      {
        public struct MessageBoxText
        {
          public const string W_SearchNotFound = "MessageBoxText.W_SearchNotFound";
        }
      }

      #endregion
    }

    #endregion

    #region 메서드

    /// <summary>
    ///   <see cref="InternalDataView" />
    /// </summary>
    public InternalDataView()
    {
      InitializeComponent();
      // Must follow InitializeComponent, because only columns already created from XAML get the
      // width-change hook.
      AddCollumnWidthChangedEvent();
    }

    /// <summary>
    /// Null when the DataContext is not an InternalDataViewModel.
    /// </summary>
    public InternalDataViewModel ViewModel { get { return DataContext as InternalDataViewModel; } }

    public InternalDataItem GetSelectedInternalDataItem()
    {
      object oFocusedRow;
      // Returns null when nothing is selected or the selected row is not an InternalDataItem.
      if (!grdView.GetSelectedItem(out oFocusedRow))
        return null;
      var oInternalDataItem = oFocusedRow as InternalDataItem;
      return oInternalDataItem;
    }

    #region Function : MoveSeachFocus

    /// <summary>
    ///   <see cref="MoveSeachFocus" />
    /// </summary>
    public void MoveSeachFocus()
    {
      // Uses the first link of the search bar item; if its editor has not been created yet,
      // nothing happens.
      var bearchItem = BarItemSearch.Links[0] as BarEditItemLink;
      if (bearchItem != null && bearchItem.Editor != null)
      {
        bearchItem.Editor.Focus();
        var textEdit = bearchItem.Editor.EditCore as TextBox;
        // Selecting the existing text lets the next keystrokes replace the old search term.
        if (textEdit != null)
          textEdit.SelectAll();
      }
    }

    #endregion //Function : MoveSeachFocus

    #region Function : SearchPrev

    /// <summary>
    ///   <see cref="SearchPrev" />
    /// </summary>
    public void SearchPrev()
    {
      // Scans backward and wraps around, using a case-sensitive, culture-sensitive substring match
      // on DataName. With 6 rows and row 3 focused, it checks rows 2, 1, 0, then 5, 4 and finally
      // 3.
      string sSearchText = BarItemSearch.EditValue.ToString();
      int iRowHandle = grdView.FocusedRowHandle;

      // A negative handle means no row has focus, so the scan starts at the last visible row.
      if (iRowHandle < 0)
      {
        for (int iIndex = grdCtrl.VisibleRowCount - 1; iIndex >= 0; iIndex--)
        {
          var oInternalDataItem = grdCtrl.GetRow(iIndex) as InternalDataItem;
          if (oInternalDataItem.DataName.IndexOf(sSearchText) >= 0)
          {
            // Setting TopRowIndex scrolls the match into view before it gets focus.
            grdView.TopRowIndex = iIndex;
            grdView.SetGridFocus(oInternalDataItem);
            return;
          }
        }
      }
      else
      {
        for (int iIndex = iRowHandle - 1; iIndex >= 0; iIndex--)
        {
          var oInternalDataItem = grdCtrl.GetRow(iIndex) as InternalDataItem;
          if (oInternalDataItem.DataName.IndexOf(sSearchText) >= 0)
          {
            grdView.TopRowIndex = iIndex;
            grdView.SetGridFocus(oInternalDataItem);
            return;
          }
        }
        for (int iIndex = grdCtrl.VisibleRowCount - 1; iIndex >= iRowHandle; iIndex--)
        {
          var oInternalDataItem = grdCtrl.GetRow(iIndex) as InternalDataItem;
          if (oInternalDataItem.DataName.IndexOf(sSearchText) >= 0)
          {
            grdView.TopRowIndex = iIndex;
            grdView.SetGridFocus(oInternalDataItem);
            return;
          }
        }
      }

      // Reached only when no loop found a match.
      MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound), MessageBoxButton.OK);
    }
    #endregion //Function : SearchPrev

    #region Function : SearchNext

    /// <summary>
    ///   <see cref="SearchNext" />
    /// </summary>
    public void SearchNext(bool bIsEnterKeyPressed)
    {
      // Scans forward and wraps around with the same substring match. When Enter was pressed and
      // the matched name equals the search text exactly (ordinal), it also runs ReadCommand.
      string sSearchText = BarItemSearch.EditValue.ToString();
      int iRowHandle = grdView.FocusedRowHandle;

      if (iRowHandle < 0)
      {
        for (int iIndex = 0; iIndex < grdCtrl.VisibleRowCount; iIndex++)
        {
          var oInternalDataItem = grdCtrl.GetRow(iIndex) as InternalDataItem;
          if (oInternalDataItem.DataName.IndexOf(sSearchText) >= 0)
          {
            grdView.TopRowIndex = iIndex;
            grdView.SetGridFocus(oInternalDataItem);

            if (bIsEnterKeyPressed && string.Compare(oInternalDataItem.DataName, sSearchText, StringComparison.Ordinal) == 0)
            {
              ViewModel.ReadCommand.Execute(null, null);
            }
            return;
          }
        }
      }
      else
      {
        // If the focused row already matches exactly and Enter was pressed, that row is opened
        // instead of moving on.
        var oInternalDataItem = grdCtrl.GetRow(iRowHandle) as InternalDataItem;
        if (string.Compare(oInternalDataItem.DataName, sSearchText, StringComparison.Ordinal) == 0 && bIsEnterKeyPressed == true)
        {
          grdView.TopRowIndex = iRowHandle;
          grdView.SetGridFocus(oInternalDataItem);

          ViewModel.ReadCommand.Execute(null, null);
          return;
        }

        // With 5 rows and row 2 focused, it checks 3 and 4, then 0, 1 and 2.
        for (int iIndex = iRowHandle + 1; iIndex < grdCtrl.VisibleRowCount; iIndex++)
        {
          oInternalDataItem = grdCtrl.GetRow(iIndex) as InternalDataItem;
          if (oInternalDataItem.DataName.IndexOf(sSearchText) >= 0)
          {
            grdView.TopRowIndex = iIndex;
            grdView.SetGridFocus(oInternalDataItem);

            if (bIsEnterKeyPressed && string.Compare(oInternalDataItem.DataName, sSearchText, StringComparison.Ordinal) == 0)
            {
              ViewModel.ReadCommand.Execute(null, null);
            }
            return;
          }
        }
        for (int iIndex = 0; iIndex <= iRowHandle; iIndex++)
        {
          oInternalDataItem = grdCtrl.GetRow(iIndex) as InternalDataItem;
          if (oInternalDataItem.DataName.IndexOf(sSearchText) >= 0)
          {
            grdView.TopRowIndex = iIndex;
            grdView.SetGridFocus(oInternalDataItem);

            if (bIsEnterKeyPressed && string.Compare(oInternalDataItem.DataName, sSearchText, StringComparison.Ordinal) == 0)
            {
              ViewModel.ReadCommand.Execute(null, null);
            }
            return;
          }
        }
      }

      MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound), MessageBoxButton.OK);
    }

    #endregion

    /// <summary>
    /// Builds a fresh settings object with one entry per current column. Each entry starts at the
    /// column's actual width and takes the saved width when a saved entry has the same name. Saved
    /// entries with no matching column are dropped, and DidFieldValuesChange is carried over.
    /// </summary>
    public void UpdateViewFromLayoutSettings()
    {
      LayoutSettings savedLayout = Manager.App.OptionData.InternalDataLayoutSettings;
      var newLayout = new LayoutSettings();
      if (savedLayout != null)
        newLayout.DidFieldValuesChange = savedLayout.DidFieldValuesChange;
      foreach (var column in grdCtrl.Columns)
      {
        ColumnProperty newColumn = new ColumnProperty
        {
          Name = column.Name,
          ColumnWidth = column.ActualWidth,
        };
        newLayout.Columns.Add(newColumn);
        if (savedLayout != null && savedLayout.Columns != null)
        {
          var findColumn = savedLayout.Columns.Where(oldColumn => oldColumn.Name == newColumn.Name);
          if (findColumn != null && findColumn.Any())
          {
            newColumn.ColumnWidth = findColumn.First().ColumnWidth;
          }
        }
      }
      // Stored before widths are applied, so width-change callbacks triggered by the loop below
      // read the new settings.
      Manager.App.OptionData.InternalDataLayoutSettings = newLayout;

      foreach (var column in grdCtrl.Columns)
      {
        var findColumns = newLayout.Columns.Where(column2 => column2.Name == column.Name);

        if (findColumns != null && findColumns.Any())
        {
          double width = findColumns.First().ColumnWidth;
          // A stored width of zero or less leaves the grid's own width in place.
          if (width > 0)
            column.Width = width;
        }
      }
    }

    public void HandleSearchEnterKeyEvents()
    {
      BarEditItemLink bearchItem = BarItemSearch.Links[0] as BarEditItemLink;
      if (bearchItem != null && bearchItem.Editor != null)
      {
        var textEdit = bearchItem.Editor.EditCore as TextBox;
        if (textEdit != null)
        {
          // Removing before adding keeps one handler when this is called more than once.
          textEdit.KeyDown -= SearchTextBox_KeyDown;
          textEdit.KeyDown += SearchTextBox_KeyDown;
        }
      }
    }

    /// <summary>
    /// Column names not listed here fall back to sorting by DataName.
    /// </summary>
    private EnumInternalDataListSortKey ColumnNameToSortKey(string sName)
    {
      // ReSharper disable once StringLiteralTypo
      switch (sName)
      {
        case "colIsLastRead":
          return EnumInternalDataListSortKey.IsLastRead;
        case "colName":
          return EnumInternalDataListSortKey.DataName;
        case "colCreateTime":
          return EnumInternalDataListSortKey.CreateTime;
        case "colUpdateTime":
          return EnumInternalDataListSortKey.UpdateTime;
        case "colComment":
          return EnumInternalDataListSortKey.Comment;
        default:
          return EnumInternalDataListSortKey.DataName;
      }
    }

    private void AddCollumnWidthChangedEvent()
    {
      // Per-column value-changed subscription on ActualHeaderWidthProperty, since GridColumn
      // exposes no width-changed event for this.
      var changedEvent = DependencyPropertyDescriptor.FromProperty(
        BaseColumn.ActualHeaderWidthProperty,
        typeof(GridColumn));

      foreach (var column in grdCtrl.Columns)
      {
        changedEvent.AddValueChanged(column, OnColumnSizeChanged);
      }
    }

    private void grdView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
    {
      // Both keys default to DataName and are replaced only when that side has a sort order and a
      // column.
      var eNewSortKey = EnumInternalDataListSortKey.DataName;
      var eOldSortKey = EnumInternalDataListSortKey.DataName;

      if (eOldSortOrder != EnumSortOrder.None && oOldSortedColumn != null)
        eOldSortKey = ColumnNameToSortKey(oOldSortedColumn.Name);
      if (eNewSortOrder != EnumSortOrder.None && oNewSortedColumn != null)
        eNewSortKey = ColumnNameToSortKey(oNewSortedColumn.Name);
      // Passes both the previous and the new sort state to the manager.
      Manager.InternalData.Sort(eOldSortOrder, eOldSortKey, eNewSortOrder, eNewSortKey);
    }
    #endregion //메서드

    private void grdView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      if (e.ChangedButton != MouseButton.Left)
        return;
      if (ViewModel == null)
        return;
      // Ignores double-clicks that do not land on a data row, such as the header or empty space.
      if (!MlGridView.IsDataRowHandle(grdView.GetRowHandleByMouseEventArgs(e)))
      {
        return;
      }

      // Runs ReadCommand only when it can execute, passing the grid view as the parameter.
      if (!ViewModel.ReadCommand.CanExecute(sender, grdView)) return;
      ViewModel.ReadCommand.Execute(sender, grdView);
    }

    // Collumn의 Size value 변경 이벤트 
    private void OnColumnSizeChanged(object sender, EventArgs e)
    {
      GridColumn column = sender as GridColumn;
      LayoutSettings settings = Manager.App.OptionData.InternalDataLayoutSettings;
      // Width changes are recorded only for columns that have an entry in the stored settings.
      ColumnProperty currentColumn = settings.Columns.FirstOrDefault(optionDataColumn => optionDataColumn.Name == column.Name);

      if (currentColumn != null && currentColumn.ColumnWidth != column.ActualWidth)
      {
        // A zero width is ignored, so a collapsed column does not overwrite the saved width;
        // DidFieldValuesChange marks the settings as modified.
        if (0 < column.ActualWidth)
        {
          currentColumn.ColumnWidth = column.ActualWidth;
          settings.DidFieldValuesChange = true;
        }
      }
    }

    private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return)
      {
        if (ViewModel.SearchNextCommand.CanExecute(null, null))
        {
          // Passing true tells SearchNext that Enter was pressed, so an exact match gets opened.
          ViewModel.SearchNextCommand.Execute(true, null);
        }
      }
    }

    private void BarItemSearch_GotFocus(object sender, RoutedEventArgs e)
    {
      // Records the search editor in the application's LastFocusedElement.
      Manager.App.LastFocusedElement = sender as ButtonEdit;
    }
  }
}
