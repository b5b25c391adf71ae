/*
 * Edits the font settings of one bound object, which is an input, a text or a button, and reports
 * each change together with a copy taken before it. An Initialize overload fixes the kind, keeps
 * the parent panel and sets DataContext to the panel's data. After that, every switch picks the
 * data getter, panel and undo buffer that match that kind. Before an edit the data is cloned into
 * the buffer, and after it the buffer and the live data go to Manager.InputSetting.SettingChanged.
 * Focus changes send localized help text to the parent panel, and the detail button edits a copy
 * of the font in a dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.XtraEditors;
using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Input;
using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Button;
using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Text;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
  /// <summary>
  /// SetInputFontOnDataWindow.xaml에 대한 상호 작용 논리
  /// </summary>
  public partial class SetInputFontOnDataWindow : LingualUserControl
  {
    /// <summary>
    /// Resource keys looked up with GetString. Each editor has a Title key and a Content key, and
    /// the Content string is fetched with the panel title passed as an extra argument.
    /// </summary>
    private class Const
    {
      public struct ResourceKeys
      {
        public struct Description
        {
          public struct FontName
          {
            public const string Title = "Description.FontName.Title";
            public const string Content = "Description.FontName.Content";
          }
          public struct FontSize
          {
            public const string Title = "Description.FontSize.Title";
            public const string Content = "Description.FontSize.Content";
          }
          public struct FontBold
          {
            public const string Title = "Description.FontBold.Title";
            public const string Content = "Description.FontBold.Content";
          }
          public struct FontItalic
          {
            public const string Title = "Description.FontItalic.Title";
            public const string Content = "Description.FontItalic.Content";
          }
          public struct FontUnderline
          {
            public const string Title = "Description.FontUnderline.Title";
            public const string Content = "Description.FontUnderline.Content";
          }
          public struct FontStrikeout
          {
            public const string Title = "Description.FontStrikeout.Title";
            public const string Content = "Description.FontStrikeout.Content";
          }
          public struct FontDirection
          {
            public const string Title = "Description.FontDirection.Title";
            public const string Content = "Description.FontDirection.Content";
          }
          public struct FontDetail
          {
            public const string Title = "Description.FontDetail.Title";
            public const string Content = "Description.FontDetail.Content";
          }
        }
        public struct ItemName
        {
          public const string FontName = "ItemName.FontName";
          public const string FontSize = "ItemName.FontSize";
        }

      }
    }


    #region Field
    /// <summary>
    /// Set by the first Loaded. Until then NotifySourceDataChanged ignores edits, so values written
    /// while the control is being built and bound are not reported.
    /// </summary>
    private bool m_bInitialLoad;
    private bool m_bDataContextChanged;

    /// <summary>
    /// Chooses which data getter, parent panel and undo buffer every switch uses. It is fixed by
    /// Initialize, and any value other than Input, Text or Button makes those switches throw.
    /// </summary>
    private EnumInputObjectType m_eInputObjectType;
    /// <summary>
    /// Passed to GetString for every description content, so the help text can refer to the owning
    /// panel.
    /// </summary>
    private string m_sPanelTitle = string.Empty;

    /// <summary>
    /// Returns null when DataContext is not an Input. This getter and its two siblings are read on
    /// each access, so they always reflect the current DataContext.
    /// </summary>
    private TELRIVIA.MLV5.Common.Input.Data.Input MyInputData
    {
      get
      {
        return DataContext as TELRIVIA.MLV5.Common.Input.Data.Input;
      }
    }
    private DataPanels.Input.Panel m_oInputParentPanel;
    /// <summary>
    /// Snapshot of the Input data taken before an edit, sent as the previous state to
    /// SettingChanged. The Text and Button buffers below play the same role for their kinds.
    /// </summary>
    private TELRIVIA.MLV5.Common.Input.Data.Input m_oInputUndoBuffer;

    private TELRIVIA.MLV5.Common.Input.Data.Text MyTextData
    {
      get
      {
        return DataContext as TELRIVIA.MLV5.Common.Input.Data.Text;
      }
    }
    private DataPanels.Text.Panel m_oTextParentPanel;
    private TELRIVIA.MLV5.Common.Input.Data.Text m_oTextUndoBuffer;
    private TELRIVIA.MLV5.Common.Input.Data.Button MyButtonData
    {
      get
      {
        return DataContext as TELRIVIA.MLV5.Common.Input.Data.Button;
      }
    }
    private DataPanels.Button.Panel m_oButtonParentPanel;
    private TELRIVIA.MLV5.Common.Input.Data.Button m_oButtonUndoBuffer;
    #endregion

    #region Constructor
    public SetInputFontOnDataWindow()
    {
      InitializeComponent();
    }
    #endregion

    #region Property
    private EnumInputObjectType InputObjectType
    {
      get
      {
        return m_eInputObjectType;
      }
    }
    private string PanelTitle
    {
      get
      {
        return m_sPanelTitle;
      }
    }
    private DataPanels.Input.Panel InputParentPanel
    {
      get
      {
        return m_oInputParentPanel;
      }
    }
    private DataPanels.Text.Panel TextParentPanel
    {
      get
      {
        return m_oTextParentPanel;
      }
    }
    private DataPanels.Button.Panel ButtonParentPanel
    {
      get
      {
        return m_oButtonParentPanel;
      }
    }
    #endregion

    #region Method
    /// <summary>
    /// The kind and panel are stored before DataContext is assigned because assigning it can raise
    /// UserControlDataContextChanged. That handler switches on the kind to fill the undo buffer, so
    /// it must already see the right kind.
    /// </summary>
    public void Initialize(TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Input.Panel oParentPanel)
    {
      m_eInputObjectType = EnumInputObjectType.Input;
      m_sPanelTitle = oParentPanel.Title;
      m_oInputParentPanel = oParentPanel;

      DataContext = oParentPanel.Data;
    }

    public void Initialize(TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Text.Panel oParentPanel)
    {
      m_eInputObjectType = EnumInputObjectType.Text;
      m_sPanelTitle = oParentPanel.Title;
      m_oTextParentPanel = oParentPanel;

      DataContext = oParentPanel.Data;
    }

    public void Initialize(TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Button.Panel oParentPanel)
    {
      m_eInputObjectType = EnumInputObjectType.Button;
      m_sPanelTitle = oParentPanel.Title;
      m_oButtonParentPanel = oParentPanel;

      DataContext = oParentPanel.Data;
    }

    /// <summary>
    /// Forwards a help title and text to the parent panel of the active kind. If Initialize for
    /// that kind never ran, the panel field is null and nothing is shown.
    /// </summary>
    private void ShowDescription(string sTitle, string sDescription)
    {
      switch (InputObjectType)
      {
        case EnumInputObjectType.Input:
          if (InputParentPanel != null)
            InputParentPanel.ShowDescription(sTitle, sDescription);
          break;
        case EnumInputObjectType.Text:
          if (TextParentPanel != null)
            TextParentPanel.ShowDescription(sTitle, sDescription);
          break;
        case EnumInputObjectType.Button:
          if (ButtonParentPanel != null)
            ButtonParentPanel.ShowDescription(sTitle, sDescription);
          break;
        default:
          throw new System.InvalidOperationException();
      }
    }

    /// <summary>
    /// Calls the parameterless ShowDescription of the active parent panel; used when keyboard focus
    /// leaves the editors.
    /// </summary>
    private void ShowDescription()
    {
      switch (InputObjectType)
      {
        case EnumInputObjectType.Input:
          if (InputParentPanel != null)
            InputParentPanel.ShowDescription();
          break;
        case EnumInputObjectType.Text:
          if (TextParentPanel != null)
            TextParentPanel.ShowDescription();
          break;
        case EnumInputObjectType.Button:
          if (ButtonParentPanel != null)
            ButtonParentPanel.ShowDescription();
          break;
        default:
          throw new System.InvalidOperationException();
      }
    }

    /// <summary>
    /// Snapshots the live data into the active kind's undo buffer. With no data of that kind bound,
    /// the previous buffer stays, and if Clone returns another type the as cast leaves the buffer
    /// null.
    /// </summary>
    private void CloneToBuffer()
    {
      switch (InputObjectType)
      {
        case EnumInputObjectType.Input:
          if (MyInputData != null)
          {
            m_oInputUndoBuffer = MyInputData.Clone() as TELRIVIA.MLV5.Common.Input.Data.Input;
          }
          break;
        case EnumInputObjectType.Text:
          if (MyTextData != null)
          {
            m_oTextUndoBuffer = MyTextData.Clone() as TELRIVIA.MLV5.Common.Input.Data.Text;
          }
          break;
        case EnumInputObjectType.Button:
          if (MyButtonData != null)
          {
            m_oButtonUndoBuffer = MyButtonData.Clone() as TELRIVIA.MLV5.Common.Input.Data.Button;
          }
          break;
        default:
          throw new System.InvalidOperationException();
      }
    }

    /// <summary>
    /// Reports an edit as the pair (buffer taken before the edit, live data after it).
    /// </summary>
    private void NotifySourceDataChanged()
    {
      // Edits that arrive before the first Loaded are not reported.
      if (!m_bInitialLoad)
        return;

      switch (InputObjectType)
      {
        case EnumInputObjectType.Input:
          if (MyInputData != null)
          {
            // Skipped while the parent panel reports UpdatingDataContext, so value changes that
            // arrive during its data-context update are not sent as setting changes.
            if (InputParentPanel != null && !InputParentPanel.UpdatingDataContext)
            {
              Manager.InputSetting.SettingChanged(m_oInputUndoBuffer, MyInputData);
            }
          }
          break;
        case EnumInputObjectType.Text:
          if (MyTextData != null)
          {
            if (TextParentPanel != null && !TextParentPanel.UpdatingDataContext)
            {
              Manager.InputSetting.SettingChanged(m_oTextUndoBuffer, MyTextData);
            }
          }
          break;
        case EnumInputObjectType.Button:
          if (MyButtonData != null)
          {
            if (ButtonParentPanel != null && !ButtonParentPanel.UpdatingDataContext)
            {
              Manager.InputSetting.SettingChanged(m_oButtonUndoBuffer, MyButtonData);
            }
          }
          break;
        default:
          throw new System.InvalidOperationException();
      }
    }
    #endregion

    #region Event Handler
    /// <summary>
    /// Runs on every Loaded, but only the first one checks that data of the active kind is bound.
    /// </summary>
    private void UserControlLoaded(object sender, RoutedEventArgs e)
    {
      try
      {
        if (!m_bInitialLoad)
        {
          switch (InputObjectType)
          {
            case EnumInputObjectType.Input:
              if (MyInputData == null) return;
              break;
            case EnumInputObjectType.Text:
              if (MyTextData == null) return;
              break;
            case EnumInputObjectType.Button:
              if (MyButtonData == null) return;
              break;
            default:
              throw new System.InvalidOperationException();
          }
        }
      }
      finally
      {
        // This finally runs on every exit, including the early returns for missing data and a
        // throw for an unknown kind. So after any Loaded both flags are true and later edits are
        // reported.
        m_bInitialLoad = true;
        m_bDataContextChanged = true;
      }
    }

    /// <summary>
    /// When keyboard focus enters one of the eight editors, that editor's title and content are
    /// shown. When focus leaves, the parameterless ShowDescription is called instead. A sender not
    /// in this list, with focus gained, does nothing.
    /// </summary>
    private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if ((bool)e.NewValue)
      {
        if (sender == drpFontName)
        {
          string sDescriptionTitle = GetString(Const.ResourceKeys.Description.FontName.Title);
          string sDescriptionContent = GetString(Const.ResourceKeys.Description.FontName.Content, PanelTitle);
          ShowDescription(sDescriptionTitle, sDescriptionContent);
          return;
        }
        if (sender == cmbFontSize)
        {
          string sDescriptionTitle = GetString(Const.ResourceKeys.Description.FontSize.Title);
          string sDescriptionContent = GetString(Const.ResourceKeys.Description.FontSize.Content, PanelTitle);
          ShowDescription(sDescriptionTitle, sDescriptionContent);
          return;
        }
        if (sender == tglFontBold)
        {
          string sDescriptionTitle = GetString(Const.ResourceKeys.Description.FontBold.Title);
          string sDescriptionContent = GetString(Const.ResourceKeys.Description.FontBold.Content, PanelTitle);
          ShowDescription(sDescriptionTitle, sDescriptionContent);
          return;
        }
        if (sender == tglFontItalic)
        {
          string sDescriptionTitle = GetString(Const.ResourceKeys.Description.FontItalic.Title);
          string sDescriptionContent = GetString(Const.ResourceKeys.Description.FontItalic.Content, PanelTitle);
          ShowDescription(sDescriptionTitle, sDescriptionContent);
          return;
        }
        if (sender == tglFontUnderline)
        {
          string sDescriptionTitle = GetString(Const.ResourceKeys.Description.FontUnderline.Title);
          string sDescriptionContent = GetString(Const.ResourceKeys.Description.FontUnderline.Content, PanelTitle);
          ShowDescription(sDescriptionTitle, sDescriptionContent);
          return;
        }
        if (sender == tglFontStrikeout)
        {
          string sDescriptionTitle = GetString(Const.ResourceKeys.Description.FontStrikeout.Title);
          string sDescriptionContent = GetString(Const.ResourceKeys.Description.FontStrikeout.Content, PanelTitle);
          ShowDescription(sDescriptionTitle, sDescriptionContent);
          return;
        }
        if (sender == tglFontDirection)
        {
          string sDescriptionTitle = GetString(Const.ResourceKeys.Description.FontDirection.Title);
          string sDescriptionContent = GetString(Const.ResourceKeys.Description.FontDirection.Content, PanelTitle);
          ShowDescription(sDescriptionTitle, sDescriptionContent);
          return;
        }
        if (sender == btnSetFont)
        {
          string sDescriptionTitle = GetString(Const.ResourceKeys.Description.FontDetail.Title);
          string sDescriptionContent = GetString(Const.ResourceKeys.Description.FontDetail.Content, PanelTitle);
          ShowDescription(sDescriptionTitle, sDescriptionContent);
          return;
        }
      }
      else
      {
        ShowDescription();
      }
    }

    /// <summary>
    /// Each new DataContext takes a fresh snapshot, so an edit after a rebind is compared against
    /// the newly bound data. m_bDataContextChanged is cleared here and set again by the next
    /// Loaded.
    /// </summary>
    private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      m_bDataContextChanged = false;
      switch (InputObjectType)
      {
        case EnumInputObjectType.Input:
          // A DataContext that is not of the active kind leaves the previous buffer in place.
          if (MyInputData == null)
            return;
          m_oInputUndoBuffer = MyInputData.Clone() as TELRIVIA.MLV5.Common.Input.Data.Input;
          break;
        case EnumInputObjectType.Text:
          if (MyTextData == null)
            return;
          m_oTextUndoBuffer = MyTextData.Clone() as TELRIVIA.MLV5.Common.Input.Data.Text;
          break;
        case EnumInputObjectType.Button:
          if (MyButtonData == null)
            return;
          m_oButtonUndoBuffer = MyButtonData.Clone() as TELRIVIA.MLV5.Common.Input.Data.Button;
          break;
        default:
          throw new System.InvalidOperationException();
      }
    }

    /// <summary>
    /// Every editor uses the same pair of handlers: Updating snapshots the data before the value is
    /// written, and Updated reports it. Without the snapshot, the report would pair the new data
    /// with whatever buffer was taken last.
    /// </summary>
    private void drpFontNameUpdating(object sender, EventArgs e)
    {
      CloneToBuffer();
    }

    private void drpFontNameUpdated(object sender, EventArgs e)
    {
      NotifySourceDataChanged();
    }

    private void cmbFontSizeUpdating(object sender, EventArgs e)
    {
      CloneToBuffer();
    }

    private void cmbFontSizeUpdated(object sender, EventArgs e)
    {
      NotifySourceDataChanged();
    }

    private void tglFontBoldUpdating(object sender, EventArgs e)
    {
      CloneToBuffer();
    }

    private void tglFontBoldUpdated(object sender, EventArgs e)
    {
      NotifySourceDataChanged();
    }

    private void tglFontItalicUpdating(object sender, EventArgs e)
    {
      CloneToBuffer();
    }

    private void tglFontItalicUpdated(object sender, EventArgs e)
    {
      NotifySourceDataChanged();
    }

    private void tglFontUnderlineUpdating(object sender, EventArgs e)
    {
      CloneToBuffer();
    }

    private void tglFontUnderlineUpdated(object sender, EventArgs e)
    {
      NotifySourceDataChanged();
    }

    private void tglFontStrikeoutUpdating(object sender, EventArgs e)
    {
      CloneToBuffer();
    }

    private void tglFontStrikeoutUpdated(object sender, EventArgs e)
    {
      NotifySourceDataChanged();
    }

    private void tglFontDirectionUpdating(object sender, EventArgs e)
    {
      CloneToBuffer();
    }

    private void tglFontDirectionUpdated(object sender, EventArgs e)
    {
      NotifySourceDataChanged();
    }

    /// <summary>
    /// Opens the font dialog on a separate MultiBindingInputFontSettings filled from the bound
    /// font. Cancel therefore leaves the bound data as it was, and only OK writes the copy back and
    /// reports the change.
    /// </summary>
    private void btnSetFont_Click(object sender, RoutedEventArgs e)
    {
      // Snapshot taken before the dialog opens, so the report after OK carries the state from
      // before the change.
      CloneToBuffer();

      TELRIVIA.MLV5.Common.Input.Data.MultiBindingInputFontSettings oMBISData = null;
      switch (InputObjectType)
      {
        case EnumInputObjectType.Input:
          TELRIVIA.MLV5.Common.Input.Data.Input oInput = MyInputData;
          //폰트바인딩
          oMBISData = new TELRIVIA.MLV5.Common.Input.Data.MultiBindingInputFontSettings()
          {
            FontName = oInput.InputFontSettings.FontName,
            FontStyle = oInput.InputFontSettings.FontStyle,
            Weight = oInput.InputFontSettings.Weight,
            Stretch = oInput.InputFontSettings.Stretch,
            Win32FamilyName = oInput.InputFontSettings.Win32FamilyName,
            Win32FamilyNameCulture = oInput.InputFontSettings.Win32FamilyNameCulture,

            FontSize = oInput.InputFontSettings.FontSize,
            IsStrikethrough = oInput.InputFontSettings.IsStrikethrough,
            IsUnderLine = oInput.InputFontSettings.IsUnderLine,
            IsVertical = oInput.InputFontSettings.IsVertical,

          };
          break;
        case EnumInputObjectType.Text:
          TELRIVIA.MLV5.Common.Input.Data.Text oText = MyTextData;
          //폰트바인딩
          oMBISData = new TELRIVIA.MLV5.Common.Input.Data.MultiBindingInputFontSettings()
          {
            FontName = oText.InputFontSettings.FontName,
            FontStyle = oText.InputFontSettings.FontStyle,
            Weight = oText.InputFontSettings.Weight,
            Stretch = oText.InputFontSettings.Stretch,
            Win32FamilyName = oText.InputFontSettings.Win32FamilyName,
            Win32FamilyNameCulture = oText.InputFontSettings.Win32FamilyNameCulture,

            FontSize = oText.InputFontSettings.FontSize,
            IsStrikethrough = oText.InputFontSettings.IsStrikethrough,
            IsUnderLine = oText.InputFontSettings.IsUnderLine,
            IsVertical = oText.InputFontSettings.IsVertical,
          };
          break;
        case EnumInputObjectType.Button:
          TELRIVIA.MLV5.Common.Input.Data.Button oButton = MyButtonData;
          //폰트바인딩
          oMBISData = new TELRIVIA.MLV5.Common.Input.Data.MultiBindingInputFontSettings()
          {
            FontName = oButton.InputFontSettings.FontName,
            FontStyle = oButton.InputFontSettings.FontStyle,
            Weight = oButton.InputFontSettings.Weight,
            Stretch = oButton.InputFontSettings.Stretch,
            Win32FamilyName = oButton.InputFontSettings.Win32FamilyName,
            Win32FamilyNameCulture = oButton.InputFontSettings.Win32FamilyNameCulture,

            FontSize = oButton.InputFontSettings.FontSize,
            IsStrikethrough = oButton.InputFontSettings.IsStrikethrough,
            IsUnderLine = oButton.InputFontSettings.IsUnderLine,
            IsVertical = oButton.InputFontSettings.IsVertical,
          };
          break;
      }
      // The switch above has no default, so a kind outside the three leaves oMBISData null and
      // ends here.
      if (oMBISData == null)
        throw new System.InvalidOperationException();

      //폰트 세팅
      var oSetFontDialog = new Dialog.SetFont()
      {
        DataContext = oMBISData
      };

      // The dialog is owned by the window that hosts this control; only an OK result writes
      // anything back.
      oSetFontDialog.Owner = Window.GetWindow(this);
      if (oSetFontDialog.ShowDialog() == EnumResult.OK)
      {
        switch (InputObjectType)
        {
          case EnumInputObjectType.Input:
            // SetFont applies name, name culture, style, weight, stretch and Win32 family in one
            // call, with true passed as the last argument. The four nullable values are copied
            // only when non-null, so a null from the dialog keeps the current setting.
            MyInputData.InputFontSettings.SetFont(oMBISData.FontName, oMBISData.FontNameCulture,
              oMBISData.FontStyle, oMBISData.Weight, oMBISData.Stretch,
              oMBISData.Win32FamilyName, oMBISData.Win32FamilyNameCulture, true);
            if (oMBISData.FontSize != null)
              MyInputData.InputFontSettings.FontSize = oMBISData.FontSize.Value;
            if (oMBISData.IsStrikethrough != null)
              MyInputData.InputFontSettings.IsStrikethrough = oMBISData.IsStrikethrough.Value;
            if (oMBISData.IsUnderLine != null)
              MyInputData.InputFontSettings.IsUnderLine = oMBISData.IsUnderLine.Value;
            if (oMBISData.IsVertical != null)
              MyInputData.InputFontSettings.IsVertical = oMBISData.IsVertical.Value;
            break;
          case EnumInputObjectType.Text:
            MyTextData.InputFontSettings.SetFont(oMBISData.FontName, oMBISData.FontNameCulture,
              oMBISData.FontStyle, oMBISData.Weight, oMBISData.Stretch,
              oMBISData.Win32FamilyName, oMBISData.Win32FamilyNameCulture, true);
            if (oMBISData.FontSize != null)
              MyTextData.InputFontSettings.FontSize = oMBISData.FontSize.Value;
            if (oMBISData.IsStrikethrough != null)
              MyTextData.InputFontSettings.IsStrikethrough = oMBISData.IsStrikethrough.Value;
            if (oMBISData.IsUnderLine != null)
              MyTextData.InputFontSettings.IsUnderLine = oMBISData.IsUnderLine.Value;
            if (oMBISData.IsVertical != null)
              MyTextData.InputFontSettings.IsVertical = oMBISData.IsVertical.Value;
            break;
          case EnumInputObjectType.Button:
            MyButtonData.InputFontSettings.SetFont(oMBISData.FontName, oMBISData.FontNameCulture,
              oMBISData.FontStyle, oMBISData.Weight, oMBISData.Stretch,
              oMBISData.Win32FamilyName, oMBISData.Win32FamilyNameCulture, true);
            if (oMBISData.FontSize != null)
              MyButtonData.InputFontSettings.FontSize = oMBISData.FontSize.Value;
            if (oMBISData.IsStrikethrough != null)
              MyButtonData.InputFontSettings.IsStrikethrough = oMBISData.IsStrikethrough.Value;
            if (oMBISData.IsUnderLine != null)
              MyButtonData.InputFontSettings.IsUnderLine = oMBISData.IsUnderLine.Value;
            if (oMBISData.IsVertical != null)
              MyButtonData.InputFontSettings.IsVertical = oMBISData.IsVertical.Value;
            break;
          default:
            throw new System.InvalidOperationException();
        }

        // This report, unlike NotifySourceDataChanged, does not check the loaded flag or the
        // panel's UpdatingDataContext.
        switch (InputObjectType)
        {
          case EnumInputObjectType.Input:
            if (MyInputData != null)
            {
              Manager.InputSetting.SettingChanged(m_oInputUndoBuffer, MyInputData);
            }
            break;
          case EnumInputObjectType.Text:
            if (MyTextData != null)
            {
              Manager.InputSetting.SettingChanged(m_oTextUndoBuffer, MyTextData);
            }
            break;
          case EnumInputObjectType.Button:
            if (MyButtonData != null)
            {
              Manager.InputSetting.SettingChanged(m_oButtonUndoBuffer, MyButtonData);
            }
            break;
          default:
            throw new System.InvalidOperationException();
        }
      }

    }
    #endregion
  }
}
