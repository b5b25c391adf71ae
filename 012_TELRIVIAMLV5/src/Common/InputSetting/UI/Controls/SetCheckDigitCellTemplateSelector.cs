/*
 * Picks the editor template for each cell of a check-digit item grid from the cell's column name
 * and, for some columns, from the row item's type or position flag, and also supplies a
 * display-text holder for item types. Templates are looked up as resources from the cell's
 * container, so a missing key yields null rather than an error. ItemTypeString switches its text
 * by the running application type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
  /// <summary>
  /// SetCheckDigitCellTemplateSelector
  /// 
  /// </summary>
  public class SetCheckDigitCellTemplateSelector : DataTemplateSelector
  {
    /// <summary>
    /// Rows may be CheckDigitItemVariable or CheckDigitItemInput; both classes are tested the same
    /// way in each column branch.
    /// </summary>
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      EditGridCellData data = item as EditGridCellData;
      FrameworkElement fe = container as FrameworkElement;
      if (data != null && fe != null)
      {
        try
        {
          if (data.Column.Name == "colNumber")
          {
            return fe.TryFindResource("NumberLabel") as DataTemplate;
          }
          else if (data.Column.Name == "colItemType")
          {
            return fe.TryFindResource("ComboBoxEditItemType") as DataTemplate;
          }
          else if (data.Column.Name == "colData")
          {
            // The data column gets a combo box only for a Variable item type; any other type, or
            // any other row class, falls through to the text editor.
            if (data.RowData.Row is CheckDigitItemVariable)
            {
              if ((data.RowData.Row as CheckDigitItemVariable).ItemType == EnumCheckDigitItemType.Variable)
              {
                return fe.TryFindResource("ComboBoxEditData") as DataTemplate;
              }
            }
            else if (data.RowData.Row is CheckDigitItemInput)
            {
              if ((data.RowData.Row as CheckDigitItemInput).ItemType == EnumCheckDigitItemType.Variable)
              {
                return fe.TryFindResource("ComboBoxEditData") as DataTemplate;
              }
            }
            return fe.TryFindResource("TextEditData") as DataTemplate;
          }
          else if (data.Column.Name == "colStartPos")
          {
            // When CanPos is false, or the row is neither known class, this branch returns nothing
            // and control reaches SimpleEditor below.
            if (data.RowData.Row is CheckDigitItemVariable)
            {
              if ((data.RowData.Row as CheckDigitItemVariable).CanPos)
              {
                return fe.TryFindResource("SpinEditStartPos") as DataTemplate;
              }
            }
            else if (data.RowData.Row is CheckDigitItemInput)
            {
              if ((data.RowData.Row as CheckDigitItemInput).CanPos)
              {
                return fe.TryFindResource("SpinEditStartPos") as DataTemplate;
              }
            }
          }
          else if (data.Column.Name == "colEndPos")
          {
            if (data.RowData.Row is CheckDigitItemVariable)
            {
              if ((data.RowData.Row as CheckDigitItemVariable).CanPos)
              {
                return fe.TryFindResource("SpinEditEndPos") as DataTemplate;
              }
            }
            else if (data.RowData.Row is CheckDigitItemInput)
            {
              if ((data.RowData.Row as CheckDigitItemInput).CanPos)
              {
                return fe.TryFindResource("SpinEditEndPos") as DataTemplate;
              }
            }
          }

          // Reached for any column not named above and for position cells whose row cannot take
          // positions.
          return fe.TryFindResource("SimpleEditor") as DataTemplate;
        }
        catch (Exception ex)
        {
          // A failure is logged and the selector returns null, so the cell gets no template.
          Manager.App.OutputExceptionLog(ex);
        }
      }
      // Also null when the item is not EditGridCellData or the container is not a
      // FrameworkElement.
      return null;
    }
  }

  public class ItemTypeString
  {
    public EnumCheckDigitItemType CheckDigitItemType
    {
      get;
      set;
    }

    public string SortTypeString
    {
      get;
      set;
    }

    public string TypeString
    {
      get;
      set;
    }

    /// <summary>
    /// Returns SortTypeString under the MLSort application type and TypeString otherwise; either is
    /// null if never set.
    /// </summary>
    public override string ToString()
    {
      if (Manager.App.ApplicationType == TELRIVIA.MLV5.Common.App.EnumApplicationType.MLSort)
      {
        return this.SortTypeString;
      }
      else
      {
        return this.TypeString;
      }
    }
  }
}
