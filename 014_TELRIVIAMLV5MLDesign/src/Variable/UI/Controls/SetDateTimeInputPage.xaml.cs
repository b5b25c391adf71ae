/*
 * Code-behind for a page that edits a variable's date-time input settings, reading and writing a
 * DateTimeSettings object taken from DataContext. On first load it fills a combo list with
 * candidate linked variables whose format starts one level above this format's highest level. It
 * refreshes that list whenever the format binding moves data in either direction. The format
 * dialog, the elapsed-time popup and the Updating/Updated handlers wrap each change in a
 * DialogUndoRedoManager Backup-then-Commit pair. ShowMessageBox is the validation entry point and
 * returns true once it has shown a warning.
 */
#region Namespaces

using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.InputSetting.UI.Dialog;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

#endregion

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
  using Manager = TELRIVIA.MLV5.MLDesign.Manager;
  public partial class SetDateTimeInputPage
  {
    #region DependencyProperties

    /// <summary>
    /// Exposed as dependency properties so that bindings see changes. The setters are private, so
    /// only this page assigns them.
    /// </summary>
    public static readonly DependencyProperty SetVariableTypeProperty =
        DependencyProperty.Register("SetVariableType",
                                    typeof(EnumSetVariableType),
                                    typeof(SetDateTimeInputPage),
                                    new PropertyMetadata());
    public static readonly DependencyProperty EditVariableNumberProperty =
        DependencyProperty.Register("EditVariableNumber",
                                    typeof(VariableNumber),
                                    typeof(SetDateTimeInputPage),
                                    new PropertyMetadata());
    public static readonly DependencyProperty TargetVariableItemsProperty =
        DependencyProperty.Register("TargetVariableItems",
                                    typeof(List<ComboBoxEditItem>),
                                    typeof(SetDateTimeInputPage),
                                    new PropertyMetadata());

    #endregion

    #region private Field

    /// <summary>
    /// Set when OK rejected the popup content. The next PopupOpening then keeps the user's
    /// erroneous data instead of rebuilding it from MyData, and the flag is cleared again after
    /// that opening.
    /// </summary>
    private bool m_bPassageDateInValid;

    #endregion

    #region Public Field

    /// <summary>
    /// Set in the finally block of the Loaded handler, so setup is attempted once only. If MyData
    /// was null on that first load, or setup threw, later loads do not retry.
    /// </summary>
    public bool m_bInitialLoad;

    #endregion

    #region ClassConstructor

    public SetDateTimeInputPage()
    {
      InitializeComponent();
    }

    #endregion

    #region Public Properties

    public EnumSetVariableType SetVariableType
    {
      get
      {
        return (EnumSetVariableType)
           GetValue(SetVariableTypeProperty);
      }
      private set
      {
        SetValue(SetVariableTypeProperty,
                 value);
      }
    }

    public VariableNumber EditVariableNumber
    {
      get
      {
        return (VariableNumber)
           GetValue(EditVariableNumberProperty);
      }
      private set
      {
        SetValue(EditVariableNumberProperty,
                 value);
      }
    }

    public List<ComboBoxEditItem> TargetVariableItems
    {
      get
      {
        return (List<ComboBoxEditItem>)
           GetValue(TargetVariableItemsProperty);
      }
      private set
      {
        SetValue(TargetVariableItemsProperty,
                 value);
      }
    }

    #endregion

    #region private Property

    /// <summary>
    /// Null when DataContext is not a DateTimeSettings. The event handlers below check for that
    /// before use.
    /// </summary>
    private DateTimeSettings MyData
    {
      get
      {
        return this.DataContext as DateTimeSettings;
      }
    }

    #endregion

    #region Public Method

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure, returning true after its warning.
    /// The editor's own check comes first, then an empty format, a format with no parts, an invalid
    /// format, and a format that cannot be input. The format-related failures return focus to the
    /// format editor. False means every check passed.
    /// </summary>
    public bool ShowMessageBox()
    {
      if (this.betFormat.ShowMessageBox())
      {
        return true;
      }
      if (string.IsNullOrEmpty(MyData.DateTimeFormatSettings.Format))
      {
        MessageBoxBase.ShowWarnningLevelMessage(
           this.GetString(Const.ResourceKeys.MessageBoxText.W_FormatEmpty),
           Caption: "#AppName#");
        this.betFormat.Focus();
        return true;
      }
      if (MyData.DateTimeFormatSettings.FormCount == 0)
      {
        MessageBoxBase.ShowWarnningLevelMessage(
           this.GetString(Const.ResourceKeys.MessageBoxText.W_FormatCount),
           Caption: "#AppName#");
        this.betFormat.Focus();
        return true;
      }
      if (!MyData.DateTimeFormatSettings.IsValid)
      {
        MessageBoxBase.ShowWarnningLevelMessage(
           this.GetString(Const.ResourceKeys.MessageBoxText.W_FormatInvalid),
           Caption: "#AppName#");
        this.betFormat.Focus();
        return true;
      }
      if (!MyData.DateTimeFormatSettings.CanInput)
      {
        MessageBoxBase.ShowWarnningLevelMessage(
           this.GetString(Const.ResourceKeys.MessageBoxText.W_InputFormat),
           Caption: "#AppName#");
        this.betFormat.Focus();
        return true;
      }
      // Link checks apply only when a valid increase variable is set. The format must not contain
      // a year or week part. The variable must resolve and be of type DateTime. Its format's
      // MinLevel must equal this MaxLevel + 1; for example, MaxLevel 2 requires a linked MinLevel
      // of 3.
      if (MyData.IncreaseVariable != null && MyData.IncreaseVariable.IsValid)
      {
        if (MyData.DateTimeFormatSettings.IsYear ||
            MyData.DateTimeFormatSettings.IsWeek)
        {
          MessageBoxBase.ShowWarnningLevelMessage(
             this.GetString(Const.ResourceKeys.MessageBoxText.W_IncreaseVariableYearWeek),
             Caption: "#AppName#");
          return true;
        }
        VariableItem item;
        if (!Manager.Variable.GetVariable(MyData.IncreaseVariable, out item))
        {
          MessageBoxBase.ShowWarnningLevelMessage(
             this.GetString(Const.ResourceKeys.MessageBoxText.W_IncreaseVariable),
             Caption: "#AppName#");
          return true;
        }
        if (item.Type != EnumVariableType.DateTime)
        {
          MessageBoxBase.ShowWarnningLevelMessage(
             this.GetString(Const.ResourceKeys.MessageBoxText.W_IncreaseVariable),
             Caption: "#AppName#");
          return true;
        }
        if ((MyData.DateTimeFormatSettings.MaxLevel + 1) !=
            item.DateTimeSettings.DateTimeFormatSettings.MinLevel)
        {
          MessageBoxBase.ShowWarnningLevelMessage(
             this.GetString(Const.ResourceKeys.MessageBoxText.W_IncreaseVariable),
             Caption: "#AppName#");
          return true;
        }
      }

      return false;
    }

    #endregion

    #region private Method

    /// <summary>
    /// Returns an empty list when there is no data or MaxLevel is negative. Otherwise it starts
    /// with a blank entry whose null Tag lets the user choose no variable. After that comes one
    /// entry per candidate returned for level MaxLevel + 1, with the number in Tag and the name
    /// shown. If anything throws, the partly filled list is cleared, so callers get an empty list
    /// rather than a partial one.
    /// </summary>
    private List<ComboBoxEditItem> GetTargetVariableItems()
    {
      var items = new List<ComboBoxEditItem>();
      try
      {
        if (this.MyData == null || this.MyData.DateTimeFormatSettings.MaxLevel < 0)
        {
          items.Clear();
          return items;
        }
        var vitems = Manager.Variable.GetIncreaseVariable(
           Manager.Variable.GetSetVariableType(this),
           Manager.Variable.GetVariableNumber(this),
           this.MyData.DateTimeFormatSettings.MaxLevel + 1);

        items.Add(new ComboBoxEditItem
        {
          Tag = null,
          Content = string.Empty
        });
        foreach (var item in vitems)
        {
          items.Add(new ComboBoxEditItem
          {
            Tag = item.Number.Clone(),
            Content = item.Name,
          });
        }
      }
      catch (Exception ex)
      {
        items.Clear();
        this.HandleException(ex);
      }
      return items;
    }

    #endregion

    #region Event Handler

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        if (!this.m_bInitialLoad)
        {
          if (this.MyData == null)
          {
            return;
          }
          // In basic mode the variable label and combo are hidden and TargetVariableItems is left
          // unset.
          if (Manager.App.IsBasicMode)
          {
            this.lbVariable.Visibility = Visibility.Collapsed;
            this.cmbVariable.Visibility = Visibility.Collapsed;
          }
          else
          {
            this.TargetVariableItems = this.GetTargetVariableItems();
          }
          this.SetVariableType = Manager.Variable.GetSetVariableType(this);
          this.EditVariableNumber = Manager.Variable.GetVariableNumber(this);
        }
      }
      catch (Exception ex)
      {
        this.HandleException(ex);
      }
      finally
      {
        this.m_bInitialLoad = true;
      }
    }

    /// <summary>
    /// Both binding directions rebuild the candidates, because any change to the format can shift
    /// MaxLevel and with it the required level.
    /// </summary>
    private void betFormat_SourceUpdated(object sender, DataTransferEventArgs e)
    {
      this.TargetVariableItems = this.GetTargetVariableItems();
    }

    private void betFormat_TargetUpdated(object sender, DataTransferEventArgs e)
    {
      this.TargetVariableItems = this.GetTargetVariableItems();
    }

    /// <summary>
    /// The dialog edits a clone, so Cancel leaves MyData untouched. On OK, Backup runs before the
    /// settings are replaced, then the edit variable length is recomputed, and Commit comes last.
    /// </summary>
    private void betFormat_Click(
       object sender, RoutedEventArgs e)
    {
      try
      {
        if (this.MyData == null)
        {
          return;
        }
        var win = new SetDateFormat
        {
          Owner = Window.GetWindow(this),
          DateTimeFormatType = EnumDateTimeFormatType.VariableInput,
          DataContext = this.MyData.DateTimeFormatSettings.Clone(),
        };
        string result;
        if (win.ShowDialog(out result) == EnumResult.OK)
        {
          DialogUndoRedoManager.Backup(this);
          MyData.DateTimeFormatSettings =
             win.DataContext as DateTimeFormatSettings;
          Manager.Variable.SetEditVariableLength(this);
          DialogUndoRedoManager.Commit(this);
        }
      }
      catch (Exception ex)
      {
        this.HandleException(ex,
                             bShowMessage: true);
      }
    }

    /// <summary>
    /// Opening is cancelled when there is no data. Unless the popup is being reshown after a
    /// rejected OK, a fresh clone of PassTimeSettings is built with every unit disabled.
    /// </summary>
    private void popPassageDate_PopupOpening(
       object sender, OpenPopupEventArgs e)
    {
      try
      {
        if (this.MyData == null)
        {
          e.Cancel = true;
          e.Handled = true;
          return;
        }
        if (!this.m_bPassageDateInValid)
        {
          var itemData = this.MyData.PassTimeSettings.Clone() as PassTimeSettings;
          itemData.InitCanDataTime(false);
          // Each unit is enabled when the format holds it or any finer part. A format with a day
          // part but no hour or minute enables year, month and day, while hour and minute stay
          // off. Week enables only day. An invalid format leaves all units disabled.
          if (this.MyData.DateTimeFormatSettings.IsValid)
          {
            if (this.MyData.DateTimeFormatSettings.IsYear ||
                this.MyData.DateTimeFormatSettings.IsMonth ||
                this.MyData.DateTimeFormatSettings.IsDay ||
                this.MyData.DateTimeFormatSettings.IsHour ||
                this.MyData.DateTimeFormatSettings.IsMinute)
            {
              itemData.CanYear = true;
            }
            if (this.MyData.DateTimeFormatSettings.IsMonth ||
                this.MyData.DateTimeFormatSettings.IsDay ||
                this.MyData.DateTimeFormatSettings.IsHour ||
                this.MyData.DateTimeFormatSettings.IsMinute)
            {
              itemData.CanMonth = true;
            }
            if (this.MyData.DateTimeFormatSettings.IsDay ||
                this.MyData.DateTimeFormatSettings.IsHour ||
                this.MyData.DateTimeFormatSettings.IsMinute ||
                this.MyData.DateTimeFormatSettings.IsWeek)
            {
              itemData.CanDay = true;
            }
            if (this.MyData.DateTimeFormatSettings.IsHour ||
                this.MyData.DateTimeFormatSettings.IsMinute)
            {
              itemData.CanHour = true;
            }
            if (this.MyData.DateTimeFormatSettings.IsMinute)
            {
              itemData.CanMinute = true;
            }
          }
          this.popPassageDate.PopupContentData = itemData;
        }
        this.m_bPassageDateInValid = false;
      }
      catch (Exception ex)
      {
        this.HandleException(ex,
                             bShowMessage: true);
      }
    }

    /// <summary>
    /// On a content error the user is warned, the invalid flag is set and the popup is reshown, so
    /// their input survives. Otherwise any PassTimeSettings result is stored inside Backup/Commit,
    /// and the popup closes.
    /// </summary>
    private void popPassageDate_OnOK(object sender, EventArgs e)
    {
      try
      {
        if (!string.IsNullOrEmpty(this.popPassageDate.PopupContentError))
        {
          MessageBoxBase.ShowWarnningLevelMessage(
             this.popPassageDate.PopupContentError,
             Caption: "#AppName#");
          this.m_bPassageDateInValid = true;
          this.popPassageDate.ShowPopup();
          return;
        }
        if (this.popPassageDate.PopupContentData is PassTimeSettings)
        {
          DialogUndoRedoManager.Backup(this);
          MyData.PassTimeSettings =
             this.popPassageDate.PopupContentData as PassTimeSettings;
          DialogUndoRedoManager.Commit(this);
        }
        this.m_bPassageDateInValid = false;
        this.popPassageDate.ClosePopup();
      }
      catch (Exception ex)
      {
        this.HandleException(ex,
                             bShowMessage: true);
      }
    }

    /// <summary>
    /// Paired with Updated: Backup runs before an editor changes the data and Commit runs
    /// afterwards.
    /// </summary>
    private void Updating(object sender, EventArgs e)
    {
      DialogUndoRedoManager.Backup(this);
    }

    private void Updated(object sender, EventArgs e)
    {
      // When the sender is the format editor, the edit variable length is recomputed before
      // Commit.
      if (this.betFormat.Equals(sender))
      {
        Manager.Variable.SetEditVariableLength(this);
      }
      DialogUndoRedoManager.Commit(this);
    }
    #endregion

    #region Const

    /// <summary>
    /// Resource keys passed to GetString to load the warning texts shown by ShowMessageBox.
    /// </summary>
    private class Const
    {
      public struct ResourceKeys
      {
        public struct MessageBoxText
        {
          public const string W_FormatEmpty = "MessageBoxText.W_FormatEmpty";
          public const string W_FormatCount = "MessageBoxText.W_FormatCount";
          public const string W_FormatInvalid = "MessageBoxText.W_FormatInvalid";
          public const string W_InputFormat = "MessageBoxText.W_InputFormat";
          public const string W_IncreaseVariableYearWeek = "MessageBoxText.W_IncreaseVariableYearWeek";
          public const string W_IncreaseVariable = "MessageBoxText.W_IncreaseVariable";
        }
      }
    }

    #endregion
  }
}
