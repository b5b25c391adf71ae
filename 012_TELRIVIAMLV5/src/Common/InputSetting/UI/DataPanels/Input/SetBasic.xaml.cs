/*
 * Provides a WPF panel for editing one input item whose data object (MyData) comes from the parent
 * panel's Data. Every edit follows the same pattern: an "Updating" handler or a dialog/popup
 * opener calls CloneToBuffer to snapshot MyData into m_oUndoBuffer. After the change,
 * NotifySourceDataChanged hands that snapshot and the live object to
 * Manager.InputSetting.SettingChanged. Reporting stays off until the control has first loaded (or
 * a check table is dropped) and while the parent panel is swapping data. Modal dialogs edit a
 * clone of a sub-settings object, which replaces the original only on OK. The two popups copy
 * values through small binding classes, and focus changes show per-control help text through the
 * parent panel.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.Controls;
using TELRIVIA.MLV5.Common.InputSetting.UI.Dialog;
using TELRIVIA.MLV5.Controls;



namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Input
{
  /// <summary>
  ///  入力情報詳細設定画面クラス
  /// </summary>
  public partial class SetBasic : DataPanelContentBase
  {
    #region 定数
    /// <summary>
    /// Holds only resource keys passed to GetString; the strings are lookup keys, not the text
    /// shown to the user.
    /// </summary>
    private class Const
    {
      public struct ResourceKeys
      {
        public struct GroupBox
        {
          public struct PrintNumber
          {
            /// <summary>
            /// Used only in the constructor, when the application type is MLSort, to title the
            /// group box; Loaded then leaves that header alone.
            /// </summary>
            public const string Header = "PrintNumber.Header";       //印字順ヘッダ文字列
          }
        }
        public struct ItemName
        {
          public const string ObjectName = "ItemName.ObjectName";   //オブジェクト名
          /// <summary>
          /// Passed as the item name to LibUI.ValidateNumber, so the spin editor's error message
          /// names this field.
          /// </summary>
          public const string Length = "ItemName.Length";           //入力文字数上限値
          public const string FontName = "ItemName.FontName";       //印字書式フィールド用フォント名
          public const string FontSize = "ItemName.FontSize";       //印字書式フィールド用フォントサイズ
          public const string DefaultValue = "ItemName.DefaultValue"; //初期化値
        }
        /// <summary>
        /// Read by bteDefaultValueValidate; OutOfInputLength is formatted with MyData.InputLength
        /// as its argument.
        /// </summary>
        public struct Validate
        {
          public struct DefaultValue
          {
            /// <summary>
            /// 初期化値欄指定フォーマット不正文字列
            /// </summary>
            public const string FormatError = "Validate.DefaultValue.FormatError";

            /// <summary>
            /// 初期化値欄設定長さ不正文字列
            /// </summary>
            public const string OutOfInputLength = "Validate.DefaultValue.OutOfInputLength";
          }
        }
        /// <summary>
        /// UIElement_IsKeyboardFocusWithinChanged picks one Title/Content pair per focused control
        /// and formats each Content with PanelTitle.
        /// </summary>
        public struct Description
        {
          public struct Default
          {
            public const string Content = "Default.DescriptionContent";
          }
          public struct ObjectName
          {
            public const string Title = "Description.ObjectName.Title";
            public const string Content = "Description.ObjectName.Content";
          }
          public struct Length
          {
            public const string Title = "Description.Length.Title";
            public const string Content = "Description.Length.Content";
          }
          public struct IsPrintNumber
          {
            public const string Title = "Description.IsPrintNumber.Title";
            public const string Content = "Description.IsPrintNumber.Content";
          }
          public struct NameDisplayPos
          {
            public const string Title = "Description.NameDisplayPos.Title";
            public const string Content = "Description.NameDisplayPos.Content";
          }
          public struct TableDisp
          {
            public const string Title = "Description.TableDisp.Title";
            public const string Content = "Description.TableDisp.Content";
          }
          public struct EditDisp
          {
            public const string Title = "Description.EditDisp.Title";
            public const string Content = "Description.EditDisp.Content";
          }
          public struct InputCheck
          {
            public const string Title = "Description.InputCheck.Title";
            public const string Content = "Description.InputCheck.Content";
          }
          public struct LengthLimit
          {
            public const string Title = "Description.LengthLimit.Title";
            public const string Content = "Description.LengthLimit.Content";
          }
          public struct PrintNumberCalc
          {
            public const string Title = "Description.PrintNumberCalc.Title";
            public const string Content = "Description.PrintNumberCalc.Content";
          }
          public struct ForeGroundColor
          {
            public const string Title = "Description.ForeGroundColor.Title";
            public const string Content = "Description.ForeGroundColor.Content";
          }
          public struct BackGroudColor
          {
            public const string Title = "Description.BackGroudColor.Title";
            public const string Content = "Description.BackGroudColor.Content";
          }
          public struct DefaultValue
          {
            public const string Title = "Description.DefaultValue.Title";
            public const string Content = "Description.DefaultValue.Content";
          }
        }
      }
    }
    #endregion

    #region 定義
    /// <summary>
    /// 名称表示位置ポップアップ用バインディングデータ
    /// </summary>
    public class NameDisplaySettings
    {
      /// <summary>
      /// Filled from MyData when the popup opens and copied back only on OK, so popup edits never
      /// touch MyData directly.
      /// </summary>
      public bool IsNameDisplay { get; set; }                                //名称表示する
      public EnumNameDisplayPos NameDisplayPos { get; set; }    //名称表示位置
    }

    /// <summary>
    /// 入力桁数制限詳細設定ポップアップ用バインディングデータ
    /// </summary>
    public class InputLengthLimitSettings
    {
      /// <summary>
      /// Tells popInputLengthLimitOnOK whether to take InputLength from the popup or reset it to
      /// MyData.InputMaxLength.
      /// </summary>
      public bool IsInputLengthLimit { get; set; }           //入力桁数制限と判断する
      public int InputLength { get; set; }                  //入力桁数
      /// <summary>
      /// Not taken from MyData: the opening handler always fills this with 1 and the maximum with
      /// 30000.
      /// </summary>
      public int InputMinLength { get; set; }               //入力桁数最小
      public int InputMaxLength { get; set; }               //入力桁数最大
    }

    #endregion

    #region 変数
    /// <summary>
    /// Becomes true in the finally block of UserControlLoaded, or in ShowInputCheckDialog when drop
    /// data is given. While false, NotifySourceDataChanged returns at once, so edits are not
    /// reported.
    /// </summary>
    private bool m_bInitialLoad = false;
    private bool m_bDataContextChanged = false;
    //本オブジェクトの親パネル
    private Panel m_oParentPanel = null;
    //データのアンドゥ用バッファ
    private TELRIVIA.MLV5.Common.Input.Data.Input m_oUndoBuffer = null;
    //ポップアップ入力データ異常フラグ
    private bool m_bIsPopupDataInvalid = false;
    #endregion

    #region Dependency Property
    /// <summary>
    /// Registered with an empty-string default. It receives the parent panel's Title in
    /// UserControlLoaded and serves as the group header and as the format argument of every help
    /// text.
    /// </summary>
    private static readonly DependencyProperty PanelTitleProperty = DependencyProperty.Register("PanelTitle", typeof(string), typeof(SetBasic), new PropertyMetadata(string.Empty));
    #endregion

    #region コンストラクタ
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="oParentPanel"></param>
    public SetBasic(Panel oParentPanel)
    {
      // Must run first: the named controls used below (setFont, grdLayout, grdSort, grpItem) exist
      // only after it.
      InitializeComponent();
      m_oParentPanel = oParentPanel;
      // MyData reads this back with an "as" cast, so it is null whenever the parent's Data is not
      // an Input.
      DataContext = oParentPanel.Data;
      // Only prepares the font sub-control; its DataContext is set to MyData later, in
      // UserControlDataContextChanged.
      this.setFont.Initialize(ParentPanel);

      //ML.Sortの場合は印字順設定欄を表示する
      if (Manager.App.ApplicationType == EnumApplicationType.MLSort)
      {
        // For MLSort the sort-order grid replaces the layout grid, and the header comes from the
        // resource key instead of the panel title.
        this.grdLayout.Visibility = Visibility.Collapsed;
        this.grdSort.Visibility = Visibility.Visible;
        this.grpItem.Header = this.GetString(Const.ResourceKeys.GroupBox.PrintNumber.Header); //印字順設定欄見出し
      }
      else
      {
        // For every other application type UserControlLoaded overwrites the group header with
        // PanelTitle.
        this.grdLayout.Visibility = Visibility.Visible;
        this.grdSort.Visibility = Visibility.Collapsed;
      }
    }
    #endregion

    #region プロパティ
    /// <summary>
    /// 入力値チェック設定用のダイアログボックスを表示する
    /// </summary>
    /// <param name="oDragDrop">
    /// 他リストからのドラッグドロップデータ(Local or Global)
    /// null値で指定された場合は通常の入力内容を見て更新
    /// </param>
    public EnumResult ShowInputCheckDialog(CheckTableDragDrop oDragDrop = null)
    {
      //ドロップデータが渡されてきた場合はデータコンテキストは内部で設定し直される。
      //コンテキスト内容がコールバックされないためここで明示的にセット
      if (oDragDrop != null)
      {
        // Without this, m_bInitialLoad could still be false when the drop arrives before Loaded.
        // The OK branch's NotifySourceDataChanged would then return early and the change would go
        // unreported.
        m_bInitialLoad = true;
        m_bDataContextChanged = true;
      }

      //読込まれていない場合は無視
      if (MyData == null)
      {
        // Returns the same Cancel result as a user cancel, so a caller cannot tell "no data" from
        // "dialog dismissed".
        return EnumResult.Cancel;
      }
      //入力チェックのポップアップ表示する前に新規作成
      if (this.MyData.InputCheckSettings == null)
      {
        // Guarantees that the Clone call in the dialog setup below has an object to copy.
        this.MyData.InputCheckSettings = new InputCheckSettings();
      }
      // The snapshot is taken after the empty settings object is created but before any dropped
      // table is applied, so the "before" state already holds the new InputCheckSettings.
      CloneToBuffer();

      //ドロップデータが渡されてきた場合はポップアップ内容を、そのまま採用
      if (oDragDrop != null)
      {
        // Writes the drop into MyData.InputCheckSettings itself, so the clone bound to the dialog
        // below already shows the dropped table.
        this.InputCheckSetting(oDragDrop);
      }

      string sErrorMessage;
      // The date-time and print flags go to the dialog's constructor, while the editable settings
      // go in as a clone through DataContext.
      SetInputCheck dialog = new SetInputCheck(this.MyData.IsInputDateTime, this.MyData.IsPrintNumber)
      {
        //先に本体側データをバインド データはクローンしておいてキャンセルされたら反映しない のは入力値制限の場合と同じ
        //データを差し替えて反映
        DataContext = this.MyData.InputCheckSettings.Clone(),
      };
      // Attaches the modal dialog to the window that hosts this control.
      dialog.Owner = Window.GetWindow(this);
      // Only EnumResult.OK counts as acceptance; any other result takes the Cancel branch.
      bool res = dialog.ShowDialog(out sErrorMessage) == EnumResult.OK;
      if (res)
      {
        // The type check skips the update if the dialog left a DataContext of another type or
        // null.
        if (dialog.DataContext is InputCheckSettings)
        {
          // The dialog's edited clone replaces the settings object as a whole; it is reported
          // before referenced files are reloaded.
          this.MyData.InputCheckSettings = dialog.DataContext as InputCheckSettings;
          NotifySourceDataChanged();
          //参照ファイルで利用している場合は再読込をしておく
          Manager.File.LoadReferFiles();
        }
      }
      else
      {
        return EnumResult.Cancel;
        //キャンセルの場合は何もしない
      }
      return EnumResult.OK;
    }
    #endregion

    #region メソッド
    /// <summary>
    /// ステータスバー表示：ポップアップ側のデータからの入力
    /// </summary>
    /// <param name="sTitle"></param>
    /// <param name="sDescription"></param>
    private void ShowDescription(string sTitle, string sDescription)
    {
      //親パネルに依頼する
      ParentPanel.ShowDescription(sTitle, sDescription);
    }
    /// <summary>
    /// ステータスバー表示削除
    /// </summary>
    private void ShowDescription()
    {
      //親パネルに依頼する
      ParentPanel.ShowDescription();
    }

    /// <summary>
    /// アンドゥ用データのクローンを退避しておく
    /// </summary>
    private void CloneToBuffer()
    {
      // Each call overwrites the previous snapshot. An Updating/Updated pair therefore reports
      // correctly only if no other snapshot is taken between them.
      m_oUndoBuffer = (TELRIVIA.MLV5.Common.Input.Data.Input)MyData.Clone();
    }
    /// <summary>
    /// 入力情報一時退避情報に退避データとデータソースを引き渡す
    /// </summary>
    private void NotifySourceDataChanged()
    {
      // Suppresses reporting until the control has loaded once, so that binding initial values is
      // not recorded as a user edit.
      if (m_bInitialLoad == false)
      {
        return;
      }
      // Also suppressed while the parent panel is replacing its data context, since values
      // changing then come from rebinding rather than from the user.
      if (ParentPanel.UpdatingDataContext)
      {
        return;
      }
      // Passes the snapshot (state before the edit) and the live object (state after it).
      Manager.InputSetting.SettingChanged(m_oUndoBuffer, this.MyData);
    }

    /// <summary>
    /// ドロップされたデータ検査テーブルを入力値チェック設定に反映する
    /// </summary>
    private void InputCheckSetting(CheckTableDragDrop oDragDrop)
    {
      // A dropped check table always turns input checking on and selects the check-table check
      // type.
      this.MyData.InputCheckSettings.IsInputCheck = true;
      this.MyData.InputCheckSettings.OtherCheckType = EnumOtherCheckType.CheckTable;
      //他パラメータの値は、デフォルトをそのまま使用
      CheckTableSettings checkTableSettings = new CheckTableSettings();
      // A local table needs no file. A global table is bound to the file the drag came from.
      if (oDragDrop.CheckTableReference == EnumCheckTableReference.Local)
      {
        checkTableSettings.CheckTableReference = EnumCheckTableReference.Local;
      }
      else
      {
        checkTableSettings.CheckTableReference = EnumCheckTableReference.Global;
        checkTableSettings.BindGlobalCheckTableFile = oDragDrop.DragFilePath;
      }
      //先頭アイテムの名称を使用する
      checkTableSettings.CheckTableName = oDragDrop.CheckTableItemList[0].Name;
      //初期条件番号は常に１
      checkTableSettings.ConditionNumber = 1;
      // Replaces any earlier OtherCheckTypeSettings. The object was filled above with only the
      // first dragged item's name and condition number 1, so the drop data must hold at least one
      // item.
      this.MyData.InputCheckSettings.OtherCheckTypeSettings = checkTableSettings;
    }
    #endregion

    #region プロパティアクセサー

    /// <summary>
    /// 入力情報のプロパティ
    /// </summary>
    private TELRIVIA.MLV5.Common.Input.Data.Input MyData
    {
      // Uses an "as" cast, so it returns null before a context is set or when the context is not
      // an Input; that is why nearly every handler checks it first.
      get { return DataContext as TELRIVIA.MLV5.Common.Input.Data.Input; }
    }
    /// <summary>
    /// 本オブジェクトの親パネル
    /// </summary>
    private Panel ParentPanel
    {
      get { return m_oParentPanel; }
    }
    /// <summary>
    /// パネルタイトル
    /// </summary>
    private string PanelTitle
    {
      get
      {
        // Backed by the private PanelTitleProperty dependency property rather than by a field.
        return (string)GetValue(PanelTitleProperty);
      }
      set
      {
        SetValue(PanelTitleProperty, value);
      }
    }
    /// <summary>
    /// ポップアップ入力データ異常フラグ
    /// </summary>
    private bool IsPopupDataInvalid
    {
      get { return m_bIsPopupDataInvalid; }
      set
      {
        // Stays true only between a failed popup OK and the next opening of that popup.
        if (value != m_bIsPopupDataInvalid)
        {
          m_bIsPopupDataInvalid = value;
        }
      }
    }
    #endregion

    #region イベントハンドラ
    /// <summary>
    /// UserControl.Loadedイベント発生時の処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UserControlLoaded(object sender, RoutedEventArgs e)
    {
      try
      {
        // Copied every time Loaded fires, which WPF can raise more than once, for example when the
        // control is re-added to the visual tree.
        this.PanelTitle = m_oParentPanel.Title;
        // Leaves early only when the control was never loaded and has no data. The finally block
        // still runs, so the flags become true even then.
        if (m_bInitialLoad == false && MyData == null)
        {
          return;
        }
        // For MLSort the header set in the constructor from the resource is kept.
        if (Manager.App.ApplicationType != EnumApplicationType.MLSort)
        {
          //印字順設定はタイトルを固定とする
          this.grpItem.Header = this.PanelTitle;
        }
      }
      finally
      {
        // Placed in finally so that reporting is enabled after the first Loaded, whichever path
        // the try block took.
        m_bInitialLoad = true;
        m_bDataContextChanged = true;
      }
    }
    /// <summary>
    /// DataContextの値変更時処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      m_bDataContextChanged = false;
      // With no Input in the context, setFont and the undo buffer keep whatever they held before.
      if (MyData == null)
      {
        return;
      }
      // Keeps the font sub-control bound to the same data object as this panel.
      this.setFont.DataContext = MyData;
      // Takes a fresh baseline so that the first edit after switching items is compared against
      // the new item, not the old one.
      CloneToBuffer();
    }

    /// <summary>
    /// オブジェクト名のValidate処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void txtNameValidate(object sender, ValidationEventArgs e)
    {
      string sErrorMessage;
      if (MyData == null)
      {
        return;
      }
      // The name is checked only for printed items or under MLSort; in every other case any value,
      // even an empty one, reaches the final IsValid = true.
      if (MyData.IsPrintNumber || Manager.App.ApplicationType == EnumApplicationType.MLSort)
      {//印字対象外では検査しない　ML.Sortのint,long,stringタイプでは印字対象ではないが印字順設定は検査する
        // LibUI.ValidateString signals failure by any non-zero result; the length range runs from
        // 1 to the text box's own MaxLength.
        if (LibUI.ValidateString(e.Value, false, 1, this.txtName.MaxLength, EnumValidateType.None, GetString(Const.ResourceKeys.ItemName.ObjectName), out sErrorMessage) != 0)
        {//検査Ng
          e.IsValid = false;
          e.SetError(sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
          return;
        }
        else if (Manager.Input.IsSpaceObjectName(e.Value.ToString(), out sErrorMessage) == true)
        {//スペース時の検査Ng
          e.IsValid = false;
          e.SetError(sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
          return;
        }
        else
        {
          //検査OK
        }
      }
      e.IsValid = true;
    }

    /// <summary>
    /// オブジェクト名の入力値変更処理(変更前)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void txtNameUpdating(object sender, EventArgs e)
    {
      // Snapshot before the name changes; txtNameUpdated then reports it against the new value.
      CloneToBuffer();
    }
    /// <summary>
    /// オブジェクト名の入力値変更処理(変更後)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void txtNameUpdated(object sender, EventArgs e)
    {
      NotifySourceDataChanged();
    }

    /// <summary>
    /// 入力文字数上限値値変更処理(変更前)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void spnLengthUpdating(object sender, EventArgs e)
    {
      CloneToBuffer();
    }
    /// <summary>
    /// 入力文字数上限値値変更処理(変更後)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void spnLengthUpdated(object sender, EventArgs e)
    {
      // With no length limit, InputLength follows the maximum: if the maximum becomes 20,
      // InputLength also becomes 20.
      if (MyData.IsInputLengthLimit == false)
      {
        MyData.InputLength = MyData.InputMaxLength;
      }
      if (Manager.App.ApplicationType == EnumApplicationType.MLSort)
      {
        // Under MLSort the variable length is also kept equal to the maximum input length.
        MyData.VariableLength = MyData.InputMaxLength;
      }
      NotifySourceDataChanged();
    }

    /// <summary>
    /// 入力文字数上限値 Validate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void spnLengthValidate(object sender, ValidationEventArgs e)
    {
      // In any of these early returns e.IsValid is left untouched, so the editor's own validity
      // state decides.
      if (IsLoaded == false)
      {
        return;
      }
      if (MyData == null)
      {
        return;
      }
      if (MyData.InitialValueSettings == null)
      {
        return;
      }
      if ((e.Value is string) == false)
      {
        return;
      }
      string sErrorMessage = string.Empty;
      // The allowed range is taken from the spin editor's MinValue and MaxValue, so changing those
      // limits in XAML changes what this check accepts.
      if (LibUI.ValidateNumber(e.Value, null, null, this.spnLength.MinValue, this.spnLength.MaxValue, GetString(Const.ResourceKeys.ItemName.Length), out sErrorMessage) != 0)
      {//検査Ng
        e.IsValid = false;
        e.SetError(sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
        return;
      }
      else
      {//検査OK
        e.IsValid = true;
      }
    }

    /// <summary>
    /// 印字対象値変更時処理(変更前)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void chkIsPrintNumberUpdating(object sender, EventArgs e)
    {
      // Same snapshot-then-report pattern as the name field, for the print-target check box.
      CloneToBuffer();
    }
    /// <summary>
    /// 印字対象値変更時処理(変更後)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void chkIsPrintNumberUpdated(object sender, EventArgs e)
    {
      NotifySourceDataChanged();
    }

    /// <summary>
    /// 名称表示位置ポップアップ表示時処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void popNameDisplayPosPopupOpening(object sender, OpenPopupEventArgs e)
    {
      if (MyData == null)
      {
        return;
      }
      //アンドゥ用にここでデータをクローンして取っておく
      CloneToBuffer();
      // After a failed OK the popup keeps what the user typed instead of being reset from MyData.
      if (IsPopupDataInvalid == false)
      {
        NameDisplaySettings popupData = new NameDisplaySettings()
        {
          IsNameDisplay = MyData.IsNameDisplay,
          NameDisplayPos = MyData.NameDisplayPos
        };
        this.popNameDisplayPos.PopupContentData = popupData;
      }
      // Cleared so that the next normal opening reloads the values from MyData.
      IsPopupDataInvalid = false;
    }
    /// <summary>
    /// 名称表示位置ポップアップのOKボタン押下処理のイベントハンドラ
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void popNameDisplayPosOnOK(object sender, EventArgs e)
    {
      if (MyData == null)
      {
        return;
      }

      //異常パターンの可能性があるのでチェックする
      if (string.IsNullOrEmpty(this.popNameDisplayPos.PopupContentError) == false)
      {
        // Warns the user, marks the data invalid and shows the popup again. When the opening
        // handler runs next, the flag makes it keep the entered values.
        MessageBoxBase.ShowWarnningLevelMessage(this.popNameDisplayPos.PopupContentError);
        IsPopupDataInvalid = true;
        this.popNameDisplayPos.ShowPopup();
        return;
      }

      // Values are copied back only when the popup still holds NameDisplaySettings; the popup is
      // closed either way.
      if (this.popNameDisplayPos.PopupContentData is NameDisplaySettings)
      {
        NameDisplaySettings data = this.popNameDisplayPos.PopupContentData as NameDisplaySettings;
        MyData.IsNameDisplay = data.IsNameDisplay;
        MyData.NameDisplayPos = data.NameDisplayPos;
        NotifySourceDataChanged();
      }
      IsPopupDataInvalid = false;
      this.popNameDisplayPos.ClosePopup();
    }

    /// <summary>
    /// データ検査テーブル表示：本ボタンボタン押下時に画面表示する
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void bteTableDefaultButtonClick(object sender, RoutedEventArgs e)
    {
      if (MyData == null)
      {
        return;
      }
      // Both sub-settings are created when missing, because the dialog setup clones each of them.
      if (MyData.TableDisplaySettings == null)
      {
        MyData.TableDisplaySettings = new TableDisplaySettings();
      }
      if (MyData.EditDisplaySettings == null)
      {
        MyData.EditDisplaySettings = new TELRIVIA.MLV5.Common.Input.Data.EditDisplaySettings();
      }
      // Snapshot taken after the missing objects are created, so the "before" state already
      // contains them.
      CloneToBuffer();
      string sErrorMessage;
      // The dialog edits table and edit-display settings together, so both are passed as separate
      // clones.
      SetDirectTable dialog =
        new SetDirectTable(MyData.HasVariableTable, MyData.IsRow, MyData.IsNameDisplay, MyData.NameDisplayPos)
      {
        EditObjectID = MyData.ObjectID,
        EditDisplaySettings = MyData.EditDisplaySettings.Clone() as TELRIVIA.MLV5.Common.Input.Data.EditDisplaySettings,
        //先に本体側データをバインド データはクローンしておいてキャンセルされたら反映しない のは入力値制限の場合と同じ
        //データを差し替えて反映
        DataContext = MyData.TableDisplaySettings.Clone(),
      };
      dialog.Owner = Window.GetWindow(this);
      bool res = dialog.ShowDialog(out sErrorMessage) == EnumResult.OK;
      if (res)
      {
        if (dialog.DataContext is TableDisplaySettings)
        {
          MyData.TableDisplaySettings = dialog.DataContext as TableDisplaySettings;
          // On OK both objects are replaced together, so table and edit settings come from the
          // same dialog session.
          MyData.EditDisplaySettings = dialog.EditDisplaySettings;
          NotifySourceDataChanged();
          //参照ファイルで利用している場合は再読込をしておく
          Manager.File.LoadReferFiles();
        }
      }
      else
      {
        //キャンセルの場合は何もしない
      }
    }

    /// <summary>
    /// 編集表示：本ボタンボタン押下時に画面表示する
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void bteEditDispDefaultButtonClick(object sender, RoutedEventArgs e)
    {
      if (MyData == null)
      {
        return;
      }
      // Created when missing so that the Clone below has an object to copy.
      if (MyData.EditDisplaySettings == null)
      {
        MyData.EditDisplaySettings = new TELRIVIA.MLV5.Common.Input.Data.EditDisplaySettings();
      }
      CloneToBuffer();
      string sErrorMessage;
      // Passes the item's identity and its print, row, name-display and date-time state so the
      // dialog can adapt what it offers.
      SetEditDisplay dialog =
        new SetEditDisplay(MyData.ObjectID, MyData.IsPrintNumber, MyData.IsRow, MyData.IsNameDisplay, MyData.NameDisplayPos, MyData.IsInputDateTime, MyData.InputDateTimeFormat)
      {
       
        //先に本体側データをバインド データはクローンしておいてキャンセルされたら反映しない のは入力値制限の場合と同じ
        //データを差し替えて反映
        DataContext = MyData.EditDisplaySettings.Clone(),
      };
      dialog.Owner = Window.GetWindow(this);
      bool res = dialog.ShowDialog(out sErrorMessage) == EnumResult.OK;
      if (res)
      {
        if (dialog.DataContext is TELRIVIA.MLV5.Common.Input.Data.EditDisplaySettings)
        {
          // The edited clone replaces the original only when the dialog returns OK and kept the
          // expected type.
          MyData.EditDisplaySettings = dialog.DataContext as TELRIVIA.MLV5.Common.Input.Data.EditDisplaySettings;
          NotifySourceDataChanged();
        }
      }
      else
      {
        //キャンセルの場合は何もしない
      }
    }

    /// <summary>
    /// 入力値チェック表示：本ボタンボタン押下時に画面表示する
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void bteInputChkDefaultButtonClick(object sender, RoutedEventArgs e)
    {
      //ドロップデータなしで表示する
      this.ShowInputCheckDialog();
    }
    /// <summary>
    /// 入力桁数制限詳細設定のポップアップ表示イベント
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void popInputLengthLimitPopupOpening(object sender, OpenPopupEventArgs e)
    {
      if (MyData == null)
      {
        return;
      }
      //アンドゥ用にここでデータをクローンして取っておく
      CloneToBuffer();
      // Same invalid-data rule as the name display popup: after a failed OK the user's entries are
      // kept.
      if (IsPopupDataInvalid == false)
      {
        //ポップアップバインドデータセット
        InputLengthLimitSettings popupData = new InputLengthLimitSettings()
        {
          IsInputLengthLimit = MyData.IsInputLengthLimit,
          InputLength = MyData.InputLength,
          InputMinLength = 1,
          InputMaxLength = 30000,
        };
        // Bounds are the fixed values 1 and 30000, not values read from MyData.
        this.popInputLengthLimit.PopupContentData = popupData;
      }
      IsPopupDataInvalid = false;
    }
    /// <summary>
    /// 入力桁数制限詳細設定ポップアップのOKボタン押下処理のイベントハンドラ
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void popInputLengthLimitOnOK(object sender, EventArgs e)
    {
      if (MyData == null)
      {
        return;
      }

      //異常パターンの可能性があるのでチェックする
      if (string.IsNullOrEmpty(this.popInputLengthLimit.PopupContentError) == false)
      {
        // Warns, marks the popup data invalid and shows the popup again so the user can correct
        // the entry.
        MessageBoxBase.ShowWarnningLevelMessage(this.popInputLengthLimit.PopupContentError);
        IsPopupDataInvalid = true;
        this.popInputLengthLimit.ShowPopup();
        return;
      }

      if (this.popInputLengthLimit.PopupContentData is InputLengthLimitSettings)
      {
        InputLengthLimitSettings data = this.popInputLengthLimit.PopupContentData as InputLengthLimitSettings;
        MyData.IsInputLengthLimit = data.IsInputLengthLimit;
        // With the limit on, the popup value is taken (for example 10 gives InputLength 10). With
        // it off, InputLength is reset to InputMaxLength (for example 50) and the popup value is
        // ignored.
        if (MyData.IsInputLengthLimit == true)
        {
          MyData.InputLength = data.InputLength;
        }
        else
        {
          MyData.InputLength = MyData.InputMaxLength;
        }
        NotifySourceDataChanged();
      }
      IsPopupDataInvalid = false;
      this.popInputLengthLimit.ClosePopup();
    }
    /// <summary>
    /// 印字順：本ボタンボタン押下時に画面表示する
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btePrintNumberCalcDefaultButtonClick(object sender, RoutedEventArgs e)
    {
      if (MyData == null)
      {
        return;
      }
      // Created when missing so that the Clone bound to the dialog has an object to copy.
      if (MyData.PrintNumberSettings == null)
      {
        MyData.PrintNumberSettings = new ExpressionSettings();
      }
      CloneToBuffer();
      string sErrorMessage;
      // The print-order flag travels as a dialog property and is read back from it on OK,
      // alongside the cloned expression settings.
      SetPrintNumber dialog = new SetPrintNumber()
      {
        EditObjectID = MyData.ObjectID,
        IsUsingPrintNumberSettings = MyData.IsUsingPrintNumberSettings,
        //先に本体側データをバインド データはクローンしておいてキャンセルされたら反映しない のは入力値制限の場合と同じ
        //データを差し替えて反映
        DataContext = MyData.PrintNumberSettings.Clone(),
      };
      dialog.Owner = Window.GetWindow(this);
      bool res = dialog.ShowDialog(out sErrorMessage) == EnumResult.OK;
      if (res)
      {
        if (dialog.DataContext is ExpressionSettings)
        {
          // The flag and the expression settings are applied together, so they stay consistent.
          MyData.IsUsingPrintNumberSettings = dialog.IsUsingPrintNumberSettings;
          MyData.PrintNumberSettings = dialog.DataContext as ExpressionSettings;
          NotifySourceDataChanged();
        }
      }
      else
      {
        //キャンセルの場合は何もしない
      }
    }
    /// <summary>
    /// 前景色の値変更前処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void popForeGroundColorUpdating(object sender, EventArgs e)
    {
      // Snapshot before the foreground color changes; the Updated handler reports it.
      CloneToBuffer();
    }
    /// <summary>
    /// 前景色の値変更後処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void popForeGroundColorUpdated(object sender, EventArgs e)
    {
      NotifySourceDataChanged();
    }
    /// <summary>
    /// 背景色の値変更前処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void popBackGroudColorUpdating(object sender, EventArgs e)
    {
      // Snapshot before the background color changes; the Updated handler reports it.
      CloneToBuffer();
    }
    /// <summary>
    /// 背景色の値変更後処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void popBackGroudColorUpdated(object sender, EventArgs e)
    {
      NotifySourceDataChanged();
    }
    /// <summary>
    /// 初期化値 Validate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void bteDefaultValueValidate(object sender, ValidationEventArgs e)
    {
      if (MyData == null)
      {
        return;
      }
      // Without initial-value settings, or when the value is not a string, the validation result
      // is left untouched.
      if (MyData.InitialValueSettings == null)
      {
        return;
      }
      if ((e.Value is string) == false)
      {
        return;
      }
      // An empty string is always valid and is not passed to format analysis.
      if (string.IsNullOrEmpty((string)e.Value) == true)
      {
        e.IsValid = true;
        return;
      }

      string sErrorMessage = string.Empty;
      bool IsMLSortApp;
      // MLSort以外ならtrueを、MLSortならfalseを渡す
      if (Manager.App.ApplicationType == EnumApplicationType.MLSort)
      {
        IsMLSortApp = false;
      }
      else
      {
        IsMLSortApp = true;
      }
      int nFormatMaxLength;
      bool IsRefTimeMultipleDef, IsReferTimeDef, IsRefTimeHourZeroSuppress, IsRefTimeMinuteZeroSuppress, IsRefTimeSecondZeroSuppress,
        IsRefTimeZeroSuppress, IsRefTimeSeparatorDef, IsRefTimeMeridiemDef;
      int nRefTimeMinMaxLength;
      // Parses the format string with the file's code page and the current InputLength. A false
      // result rejects it as a format error. Of the out values, only nRefTimeMinMaxLength is used
      // below.
      if (Library.AnalyzeInitialValueFormat((string)e.Value, IsMLSortApp, Manager.File.CodePageName, MyData.InputLength, out nFormatMaxLength
        , out IsReferTimeDef, out IsRefTimeMultipleDef, out IsRefTimeHourZeroSuppress, out IsRefTimeMinuteZeroSuppress,
        out IsRefTimeSecondZeroSuppress, out IsRefTimeZeroSuppress, out IsRefTimeSeparatorDef, out IsRefTimeMeridiemDef
        , out nRefTimeMinMaxLength) == false)
      {//指定フォーマットエラーの場合
        sErrorMessage = GetString(Const.ResourceKeys.Validate.DefaultValue.FormatError);
        e.IsValid = false;
        e.SetError(sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
        return;
      }
      // Example: InputLength 8 and a format whose reported minimum length is 10 fail here, and 8
      // is placed into the message.
      if (MyData.InputLength < nRefTimeMinMaxLength)
      {//初期化値長さ異常
       //入力文字数 OtherCheckTypeSettings.InputLength以上 で指定してください。OtherCheckTypeSettings.InputLength =%1
        sErrorMessage = GetString(Const.ResourceKeys.Validate.DefaultValue.OutOfInputLength, MyData.InputLength);
        e.IsValid = false;
        e.SetError(sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
        return;
      }
      e.IsValid = true;
    }
    /// <summary>
    ///  初期化値：ボタン押下
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void bteDefaultValueDefaultButtonClick(object sender, RoutedEventArgs e)
    {
      if (MyData == null)
      {
        return;
      }
      // Created when missing so that the Clone bound to the dialog has an object to copy.
      if (MyData.InitialValueSettings == null)
      {
        MyData.InitialValueSettings = new InitialValueSettings();
      }
      CloneToBuffer();

      string sErrorMessage;
      SetDefaultValue dialog = new SetDefaultValue()
      {
        InputLength = MyData.InputLength,
        IsDateTimeVariable = this.MyData.IsInputDateTime,
        //先に本体側データをバインド データはクローンしておいてキャンセルされたら反映しない のは入力値制限の場合と同じ
        //データを差し替えて反映
        DataContext = MyData.InitialValueSettings.Clone(),
      };
      // The date-time format is passed only for date-time inputs; otherwise
      // dialog.DateTimeVariableFormat is not set.
      if (this.MyData.IsInputDateTime == true)
      {
        dialog.DateTimeVariableFormat = new DateTimeFormatSettings() { Format = this.MyData.InputDateTimeFormat };
      }
      dialog.Owner = Window.GetWindow(this);
      bool res = dialog.ShowDialog(out sErrorMessage) == EnumResult.OK;
      if (res)
      {
        if (dialog.DataContext is InitialValueSettings)
        {
          // The edited clone becomes the new initial-value settings only on OK.
          MyData.InitialValueSettings = dialog.DataContext as InitialValueSettings;
          NotifySourceDataChanged();
        }
      }
      else
      {
        //キャンセルの場合は何もしない
      }
    }

    /// <summary>
    /// 初期化値の値変更前処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void bteDefaultValueUpdating(object sender, EventArgs e)
    {
      // Snapshot before a direct edit of the initial value; bteDefaultValueUpdated reports the
      // change.
      CloneToBuffer();
    }
    /// <summary>
    /// 初期化値の値変更後処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void bteDefaultValueUpdated(object sender, EventArgs e)
    {
      NotifySourceDataChanged();
    }

    /// <summary>
    /// IsKeyboardFocusWithin状態変更時処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // True when focus enters the control or one of its children. Each branch shows the help pair
      // for its control, formatted with PanelTitle; a sender that matches no branch shows nothing
      // new.
      if ((bool)e.NewValue)
      {
        if (sender == this.txtName)
        {
          string sTitle = GetString(Const.ResourceKeys.Description.ObjectName.Title);
          string sContent = GetString(Const.ResourceKeys.Description.ObjectName.Content, PanelTitle);
          ShowDescription(sTitle, sContent);
        }
        else if (sender == this.spnLength)
        {
          string sTitle = GetString(Const.ResourceKeys.Description.Length.Title);
          string sContent = GetString(Const.ResourceKeys.Description.Length.Content, PanelTitle);
          ShowDescription(sTitle, sContent);
        }
        else if (sender == this.chkIsPrintNumber)
        {
          string sTitle = GetString(Const.ResourceKeys.Description.IsPrintNumber.Title);
          string sContent = GetString(Const.ResourceKeys.Description.IsPrintNumber.Content, PanelTitle);
          ShowDescription(sTitle, sContent);
        }
        else if (sender == this.popNameDisplayPos)
        {
          string sTitle = GetString(Const.ResourceKeys.Description.NameDisplayPos.Title);
          string sContent = GetString(Const.ResourceKeys.Description.NameDisplayPos.Content, PanelTitle);
          ShowDescription(sTitle, sContent);
        }
        else if (sender == this.bteTable)
        {
          string sTitle = GetString(Const.ResourceKeys.Description.TableDisp.Title);
          string sContent = GetString(Const.ResourceKeys.Description.TableDisp.Content, PanelTitle);
          ShowDescription(sTitle, sContent);
        }
        else if (sender == this.bteEditDisp)
        {
          string sTitle = GetString(Const.ResourceKeys.Description.EditDisp.Title);
          string sContent = GetString(Const.ResourceKeys.Description.EditDisp.Content, PanelTitle);
          ShowDescription(sTitle, sContent);
        }
        else if (sender == this.bteInputChk)
        {
          string sTitle = GetString(Const.ResourceKeys.Description.InputCheck.Title);
          string sContent = GetString(Const.ResourceKeys.Description.InputCheck.Content, PanelTitle);
          ShowDescription(sTitle, sContent);
        }
        else if (sender == this.popInputLengthLimit)
        {
          string sTitle = GetString(Const.ResourceKeys.Description.LengthLimit.Title);
          string sContent = GetString(Const.ResourceKeys.Description.LengthLimit.Content, PanelTitle);
          ShowDescription(sTitle, sContent);
        }
        else if (sender == this.btePrintNumberCalc)
        {
          string sTitle = GetString(Const.ResourceKeys.Description.PrintNumberCalc.Title);
          string sContent = GetString(Const.ResourceKeys.Description.PrintNumberCalc.Content, PanelTitle);
          ShowDescription(sTitle, sContent);
        }
        else if (sender == this.popForeGroundColor)
        {
          string sTitle = GetString(Const.ResourceKeys.Description.ForeGroundColor.Title);
          string sContent = GetString(Const.ResourceKeys.Description.ForeGroundColor.Content, PanelTitle);
          ShowDescription(sTitle, sContent);
        }
        else if (sender == this.popBackGroudColor)
        {
          string sTitle = GetString(Const.ResourceKeys.Description.BackGroudColor.Title);
          string sContent = GetString(Const.ResourceKeys.Description.BackGroudColor.Content, PanelTitle);
          ShowDescription(sTitle, sContent);
        }
        else if (sender == this.bteDefaultValue)
        {
          string sTitle = GetString(Const.ResourceKeys.Description.DefaultValue.Title);
          string sContent = GetString(Const.ResourceKeys.Description.DefaultValue.Content, PanelTitle);
          ShowDescription(sTitle, sContent);
        }
      }
      else
      {
        // When focus leaves any of these controls, the parent panel clears the status bar text.
        ShowDescription();
      }
    }
    #endregion
  }
}
