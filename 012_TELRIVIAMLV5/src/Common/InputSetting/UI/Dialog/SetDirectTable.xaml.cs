/*
 * Dialog for editing how an input object is shown through a direct table, with a
 * TableDisplaySettings object as its DataContext. The constructor sets labels, radio-button
 * visibility and help ID by application type. When the DataContext changes, the local and global
 * table lists are cached. Loaded and later source or checkbox events rebuild the combo lists from
 * those caches. The file editor's validation reloads a global table file only when its path
 * changes, reusing the last error otherwise. On OK, ShowMessageBox checks the settings in order,
 * stops at the first problem, and keeps the dialog open until every check passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Dialog
{
  /// <summary>
  /// 直接表設定
  /// </summary>
  public partial class SetDirectTable : ThemedWindowBase
  {
    #region 宣言

    /// <summary>
    /// Static routed commands; OkCommandExecuted/OkCommandCanExecute and
    /// CancelCommandExecuted/CancelCommandCanExecute below are written as their handlers.
    /// </summary>
    public static RoutedCommand OkCommand = new RoutedCommand();
    public static RoutedCommand CancelCommand = new RoutedCommand();

    /// <summary>
    /// The combo lists are dependency properties so controls can bind to them. A List raises no
    /// change notice of its own, so every refresh assigns a new list instead of editing the old
    /// one. The setters are private, so only this dialog replaces the lists.
    /// </summary>
    public static readonly DependencyProperty TableNameItemsProperty = DependencyProperty.Register("TableNameItems", typeof(List<ComboBoxEditItem>), typeof(SetDirectTable));
    public static readonly DependencyProperty TableCellItemsProperty = DependencyProperty.Register("TableCellItems", typeof(List<ComboBoxEditItem>), typeof(SetDirectTable));
    public static readonly DependencyProperty ConvertObjectIDItemsProperty = DependencyProperty.Register("ConvertObjectIDItems", typeof(List<ComboBoxEditItem>), typeof(SetDirectTable)); // CheckKeyに表示する項目用のItemsSource
    /// <summary>
    /// Supplied by the caller; Loaded hands it to SetEditDisplayLayout as that control's
    /// DataContext.
    /// </summary>
    public static readonly DependencyProperty EditDisplaySettingsProperty = DependencyProperty.Register("EditDisplaySettings", typeof(EditDisplaySettings), typeof(SetDirectTable));
    /// <summary>
    /// Private and false by default; it is set only from the constructor argument and decides which
    /// branch of ShowMessageBox runs.
    /// </summary>
    private static readonly DependencyProperty HasVariableTableProperty = DependencyProperty.Register("HasVariableTable", typeof(bool), typeof(SetDirectTable), new PropertyMetadata(false));
    
    #endregion

    #region リソース

    /// <summary>
    /// Resource keys looked up through GetString; the nested structs only group the key strings.
    /// </summary>
    private class Const
    {
      public Const()
      {
      }

      public struct ResourceKeys
      {
        public struct Window
        {
          public const string Title = "Window.Title";
        }

        /// <summary>
        /// Which of these keys is used for the type label and the CheckKey checkbox is chosen by
        /// application type in the constructor.
        /// </summary>
        public struct TableDisplaySetting
        {
          // MLSortとMLDesignで同じリソースキーを使用している
          public const string TableType = "TableType.Content"; // 直接表種類チェックボックスのコンテント
          public const string GlobalFileName = "GlobalFileName.Content"; // グローバル表（テーブル）ファイルチェックボックスのコンテント
          public const string CheckTableOtherVariable = "CheckTableOtherVariable.Content"; // "TABLEDATAの他の変数も数値が格納された"
          public const string CheckTableOtherSortItem = "CheckTableOtherSortItem.Content"; // "TABLEDATAの他のソートデータも数値が格納された"
        }

        /// <summary>
        /// Used by beFileValidate; the read-failure text takes the loader's message as a format
        /// argument.
        /// </summary>
        public struct Validate
        {
          public const string W_GlobalTableReadFailed = "Validate.W_GlobalTableReadFailed";
          public const string W_GlobalTableFileType = "Validate.W_GlobalTableFileType";
        }

        public struct ItemName
        {
          public const string FileName = "ItemName.FileName";
        }

        /// <summary>
        /// Warning texts shown by ShowMessageBox when a check fails.
        /// </summary>
        public struct MessageBoxText
        {
          public const string W_NotInputGlobalFileName = "MessageBoxText.W_NotInputGlobalFileName";
          public const string W_TableNameNoSelectedError = "MessageBoxText.W_TableNameNoSelectedError";
          public const string W_TableNameError = "MessageBoxText.W_TableNameError";
          public const string W_ConverObjectIDNoSelectedError = "MessageBoxText.W_ConverObjectIDNoSelectedError";
          public const string W_ConverObjectIDError = "MessageBoxText.W_ConverObjectIDError";
        }
      }
    }

    #endregion

    #region 変数

    /// <summary>
    /// Caches of the tables offered in the table-name combo. Their property setters ignore null, so
    /// a cache only ever moves to another non-null collection.
    /// </summary>
    private ArrayOfTable m_oLocalTables = null;
    private ArrayOfTable m_oGlobalTables = null;
    /// <summary>
    /// Layout options kept from the constructor and handed to SetEditDisplayLayout in Loaded.
    /// </summary>
    private bool m_bIsRow = false;
    private bool m_bIsNameDisplay = false;
    private EnumNameDisplayPos m_eNameDisplayPos = EnumNameDisplayPos.Bottom;
    /// <summary>
    /// ID of the object being edited; it is left out of the CheckKey candidates and may not be
    /// chosen as ConvertObjectID.
    /// </summary>
    private string m_sEditObjectID = String.Empty;
    /// <summary>
    /// Absolute path from the previous beFileValidate run, and the error text that run produced. An
    /// empty error text means that path was valid. They let a repeat validation of the same path
    /// skip reloading the file.
    /// </summary>
    private string m_sOldDoValidateGlobalTalbeFilePath = String.Empty;
    private string m_sOldGlobalTableFilePathValidationError = String.Empty;

    #endregion

    #region コンストラクタ

    /// <summary>
    /// Controls are configured here, but the combo lists are built only in Loaded, after the
    /// DataContext and EditDisplaySettings are available.
    /// </summary>
    public SetDirectTable(bool bHasVariableTable, bool bIsRow, bool bIsNameDisplay, EnumNameDisplayPos eNameDisplayPos)
      : base()
    {
      InitializeComponent();

      this.Title = GetString(Const.ResourceKeys.Window.Title);
      // アプリケーションにより設定するコンポーネントを切り分け
      switch (TELRIVIA.MLV5.Manager.App.ApplicationType)
      {
        // MLSort only works with a global table file, so both reference radio buttons are hidden;
        // Loaded also forces TableReference to Global for it.
        case Common.App.EnumApplicationType.MLSort:
          this.lblTableype.Content = GetString(Const.ResourceKeys.TableDisplaySetting.GlobalFileName);
          this.rdoLocal.Visibility = System.Windows.Visibility.Collapsed;
          this.rdoGlobal.Visibility = System.Windows.Visibility.Collapsed;
          this.chkKey.Content = GetString(Const.ResourceKeys.TableDisplaySetting.CheckTableOtherSortItem);
          break;

        default:
          this.lblTableype.Content = GetString(Const.ResourceKeys.TableDisplaySetting.TableType);
          this.rdoLocal.Visibility = System.Windows.Visibility.Visible;
          this.rdoGlobal.Visibility = System.Windows.Visibility.Visible;
          this.chkKey.Content = GetString(Const.ResourceKeys.TableDisplaySetting.CheckTableOtherVariable);
          break;
      }

      // 可変表が無い場合
      this.HasVariableTable = bHasVariableTable;
      // Without a variable table, the bindings of the embedded display-layout control and its font
      // control are cleared. ShowMessageBox then runs its own table checks instead of delegating
      // to that control.
      if (this.HasVariableTable == false)
      {
        this.SetEditDisplayLayout.ClearAllBinding();
        this.SetEditDisplayLayout.SetInputFont.ClearAllBinding();
      }

      m_bIsRow = bIsRow;
      m_bIsNameDisplay = bIsNameDisplay;
      m_eNameDisplayPos = eNameDisplayPos;

      // Only MLDesign and MLSort get a specific help ID; any other application type keeps whatever
      // HelpId the base class holds.
      switch (TELRIVIA.MLV5.Manager.App.ApplicationType)
      {
        case Common.App.EnumApplicationType.MLDesign:
          this.HelpId = "MLDesign_Dialog_Input_SetDirectTable";
          break;

        case Common.App.EnumApplicationType.MLSort:
          this.HelpId = "MLSort_Dialog_Input_SetDirectTable";
          break;
      }
    }
    #endregion

    #region プロパティ

    /// <summary>
    /// テーブル名表示リスト
    /// (目的)
    /// コントロールとのバインド用
    /// </summary>
    public List<ComboBoxEditItem> TableNameItems
    {
      get { return (List<ComboBoxEditItem>)this.GetValue(TableNameItemsProperty); }
      private set { this.SetValue(TableNameItemsProperty, value); }
    }

    /// <summary>
    /// テーブル位置展開リスト
    /// (目的)
    /// コントロールとのバインド用
    /// </summary>
    public List<ComboBoxEditItem> TableCellItems
    {
      get { return (List<ComboBoxEditItem>)this.GetValue(TableCellItemsProperty); }
      private set { this.SetValue(TableCellItemsProperty, value); }
    }

    /// <summary>
    /// [チェック表]CheckKey表示リスト
    /// (目的)
    /// コントロールとのバインド用
    /// </summary>
    public List<ComboBoxEditItem> ConvertObjectIDItems
    {
      get { return (List<ComboBoxEditItem>)this.GetValue(ConvertObjectIDItemsProperty); }
      private set { this.SetValue(ConvertObjectIDItemsProperty, value); }
    }
    
    /// <summary>
    /// 編集オブジェクトID
    /// </summary>
    /// <remarks>Get/Set</remarks>
    public string EditObjectID
    {
      get { return this.m_sEditObjectID; }
      // Must be set before Loaded, because CreateConverObjectIDItems reads it when the CheckKey
      // list is built.
      set
      {
        if (value != this.m_sEditObjectID)
        {
          this.m_sEditObjectID = value;
        }
      }
    }

    /// <summary>
    /// 入力文字表示設定プロパティを設定または取得する
    /// </summary>
    /// <remarks>Get/Set</remarks>
    public EditDisplaySettings EditDisplaySettings
    {
      // Must be assigned before Loaded, which reads it once.
      get { return (EditDisplaySettings)this.GetValue(EditDisplaySettingsProperty); }
      set { this.SetValue(EditDisplaySettingsProperty, value); }
    }

    /// <summary>
    /// データ構造体を取得する
    /// </summary>
    /// <remarks>Get</remarks>
    private TableDisplaySettings MyData
    {
      get
      {
        // Null when no DataContext is set or it is not a TableDisplaySettings; most handlers
        // return early in that case.
        return this.DataContext as TableDisplaySettings;
      }
    }

    private bool IsRow
    {
      get { return m_bIsRow; }
    }

    private bool IsNameDisplay
    {
      get { return m_bIsNameDisplay; }
    }

    private EnumNameDisplayPos NameDisplayPos
    {
      get { return m_eNameDisplayPos; }
    }

    /// <summary>
    /// ローカル表
    /// </summary>
    /// <remarks>Get/Set</remarks>
    private ArrayOfTable LocalTables
    {
      get { return m_oLocalTables; }
      set
      {
        // NULLでなければ
        if (value != m_oLocalTables && value != null)
        {
          m_oLocalTables = value;
        }
      }
    }

    /// <summary>
    /// グローバル表
    /// </summary>
    /// <remarks>Get/Set</remarks>
    private ArrayOfTable GlobalTables
    {
      get { return m_oGlobalTables; }
      set
      {
        // NULLでなければ
        if (value != m_oGlobalTables && value != null)
        {
          m_oGlobalTables = value;
        }
      }
    }

    /// <summary>
    /// 可変表のフラグを設定する
    /// 可変表が存在しない場合にオブジェクトの可変表の項目を非表示にするため
    /// </summary>
    /// <remarks>Set</remarks>
    private bool HasVariableTable
    {
      get { return (bool)this.GetValue(HasVariableTableProperty); }
      set { this.SetValue(HasVariableTableProperty, value); }
    }
    #endregion

    #region メソッド

    #region 直接表のメソッド
    /// <summary>
    /// 直接表設定表示
    /// </summary>
    /// <returns></returns>
    private bool ShowMessageBox()
    {
      // 表示が有効である場合に、各設定をMessageBoxで確認する
      if (this.MyData.IsTableDisplay)
      {
        // Returns true when a problem was found and the dialog must stay open, and false when all
        // checks pass or table display is off. MyData is used without a null check, so the
        // DataContext must be set when OK runs. Each failed check shows one warning, moves focus
        // to the control at fault and stops there.
        if (!this.HasVariableTable)
        {
          // 表名が指定されているか
          if (this.MyData.TableReference == Common.Table.EnumTableReference.Global)
          {
            // If the file editor reports its own error, the table selection is cleared.
            // UpdateSource writes the empty name back to MyData, and EditValue is synced so the
            // combo shows nothing. Focus then returns to the file box.
            if (this.beFile.ShowMessageBox())
            {
              this.drpTableName.SelectedValue = String.Empty;
              this.drpTableName.UpdateSource();
              this.drpTableName.EditValue = this.drpTableName.SelectedValue;
              this.beFile.Focus();
              return true;
            }
            // A global reference with no file path cannot supply tables, so the table selection is
            // cleared the same way.
            if (String.IsNullOrEmpty(this.MyData.GlobalTableFile))
            {
              MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotInputGlobalFileName));
              this.drpTableName.SelectedValue = String.Empty;
              this.drpTableName.UpdateSource();
              this.drpTableName.EditValue = this.drpTableName.SelectedValue;
              this.beFile.Focus();
              return true;
            }
          }
          // A table name is required whether the reference is local or global.
          if (String.IsNullOrEmpty(this.MyData.TableName))
          {
            MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_TableNameNoSelectedError));
            this.drpTableName.Focus();
            return true;
          }
          // テーブル名の存在確認
          if (this.MyData.TableReference == Common.Table.EnumTableReference.Local)
          {
            // The selected name must match exactly one cached table. For example, with tables "A"
            // and "B" and name "C", the count is 0 and the warning is shown; two tables named "A"
            // give 2 and fail as well.
            if (this.LocalTables == null || this.LocalTables.Count < 1)
            {
              MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_TableNameError));
              this.drpTableName.Focus();
              return true;
            }
            int iCount = this.LocalTables.Where(oTable => !String.IsNullOrEmpty(this.MyData.TableName) && this.MyData.TableName == oTable.Name).Count();
            if (iCount != 1)
            {
              MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_TableNameError));
              this.drpTableName.Focus();
              return true;
            }
          }
          else if (this.MyData.TableReference == Common.Table.EnumTableReference.Global)
          {
            // Same rule against the global tables loaded from the chosen file; an empty cache
            // means the file gave no tables.
            if (this.GlobalTables == null || this.GlobalTables.Count < 1)
            {
              MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_TableNameError));
              this.drpTableName.Focus();
              return true;
            }
            int iCount = this.GlobalTables.Where(oTable => !String.IsNullOrEmpty(this.MyData.TableName) && this.MyData.TableName == oTable.Name).Count();
            if (iCount != 1)
            {
              MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_TableNameError));
              this.drpTableName.Focus();
              return true;
            }
          }
          // CheckKeyが指定されているか
          if (this.MyData.IsConverKey)
          {
            // CheckKey must name another input: an empty ID or the edited object's own ID is
            // rejected. The ID must then match exactly one Tag in ConvertObjectIDItems, the list
            // built in Loaded.
            if (this.MyData.ConvertObjectID == this.EditObjectID || String.IsNullOrEmpty(this.MyData.ConvertObjectID))
            {
              MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ConverObjectIDNoSelectedError));
              this.drpTableCell.Focus();
              return true;
            }
            // カラム位置名が存在確認
            int iCount = this.ConvertObjectIDItems.Where(oObjectID => this.MyData.ConvertObjectID == (string)oObjectID.Tag).Count();
            if (iCount != 1)
            {
              MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ConverObjectIDNoSelectedError));
              this.drpTableCell.Focus();
              return true;
            }
          }
        }
        else
        {
          // With a variable table, validation is left entirely to the embedded display-layout
          // control.
          if (this.SetEditDisplayLayout.ShowMessageBox())
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// グローバル表を取得する
    /// </summary>
    /// <param name="sFilePath">ファイル名</param>
    /// <returns></returns>
    private ArrayOfTable GetGlobalTable(string sFilePath)
    {
      // Starts from an empty collection, so callers receive no tables rather than null when the
      // path cannot be resolved, the file cannot be loaded or it is not a global table file.
      ArrayOfTable oArrayOfTable = new ArrayOfTable();
      TELRIVIA.MLV5.Common.File.Data.MLFile oMLFile = null;
      string sLoadSaveFilePath = TELRIVIA.MLV5.Manager.File.GetLoadSaveFilePath(sFilePath);
      if (!string.IsNullOrEmpty(sLoadSaveFilePath))
      {
        // A file the manager already holds as a reference is used first. Only if none is found and
        // the file exists on disk is it loaded directly; the loader's message is not used here.
        oMLFile = TELRIVIA.MLV5.Manager.File.GetReferFile(sLoadSaveFilePath);
        if (oMLFile == null && System.IO.File.Exists(sLoadSaveFilePath))
        {
          string sMessage = null;
          oMLFile = Common.File.Library.LoadMLFile(sLoadSaveFilePath, out sMessage);
        }
        if (oMLFile != null &&  oMLFile.FileType == EnumFileType.GlobalTable)
        {
          oArrayOfTable = oMLFile.Tables;
        }
      }
      return oArrayOfTable;
    }

    /// <summary>
    /// テーブル名リストの作成
    /// </summary>
    /// <returns>テーブル名リスト</returns>
    private List<ComboBoxEditItem> CreateTableNameItems()
    {
      // Picks the local or global cache according to TableReference; any other reference value
      // yields an empty list, as does a null MyData.
      List<ComboBoxEditItem> oTableNames = new List<ComboBoxEditItem>();

      ArrayOfTable oTables = null;
      #region 表名の取得

      if (this.MyData != null)
      {
        if (this.MyData.TableReference == Common.Table.EnumTableReference.Local)
        {
          oTables = this.LocalTables;
        }
        else if (this.MyData.TableReference == Common.Table.EnumTableReference.Global)
        {
          oTables = this.GlobalTables;
        }

        if (oTables != null)
        {
          foreach (Common.Table.Data.Table oTable in oTables)
          {
            // Tag and Content both hold the table name, and ShowMessageBox compares TableName
            // against table names.
            ComboBoxEditItem oComboBoxEditItem = new ComboBoxEditItem() { Tag = oTable.Name, Content = oTable.Name };
            if (oTable.Type == Common.Table.EnumTableType.Excel)
            {
              bool bIsFileVer3 = false;
              try
              {
                // An exception from the version check leaves the flag false, so the Excel table
                // entry is then disabled.
                bIsFileVer3 = TELRIVIA.MLV5.Manager.File.MLFile.IsFileVersionAtLeast(3, Common.App.EnumMLFileFormat.MLV6, false);
              }
              catch { }
              if (!bIsFileVer3)
              {
                // Excel tables stay listed but cannot be selected unless the current file is at
                // least version 3 of the MLV6 format; the helper call marks the item with that
                // requirement.
                oComboBoxEditItem.IsEnabled = false;
                TELRIVIA.MLV5.Manager.App.SetUIComponentDisabled(oComboBoxEditItem, 3,  Common.App.EnumMLFileFormat.MLV6);
              }
            }
            oTableNames.Add(oComboBoxEditItem);
          }
        }
      }
     
      #endregion
      return oTableNames;
    }

    /// <summary>
    /// Checkkey用のオブジェクトIDリストを作成
    /// </summary>
    /// <returns></returns>
    private List<ComboBoxEditItem> CreateConverObjectIDItems()
    {
      // Lists every input except the one being edited. Tag holds the ObjectID that ShowMessageBox
      // compares against, and Content pairs the ID with the input's name.
      List<ComboBoxEditItem> oConverObjectIDs = new List<ComboBoxEditItem>();
      if (this.MyData != null)
      {
        List<Common.Input.Data.Input> oInputs = TELRIVIA.MLV5.Manager.Input.GetInputItems(Common.Input.EnumGetInputItemsMask.All);
        if (oInputs != null && oInputs.Count > 0)
        {
          foreach (Common.Input.Data.Input oInput in oInputs)
          {
            if (oInput != null && oInput.ObjectID != this.EditObjectID)
            {
              oConverObjectIDs.Add(new ComboBoxEditItem { Tag = oInput.ObjectID, Content = new ComboBoxContent(oInput.ObjectID, oInput.Name) });
            }
          }
        }
      }
      return oConverObjectIDs;
    }
    #endregion

    #region Window操作
    #region Window制御
    /// <summary>
    /// ウィンドウ初期化処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ThemedWindowBaseLoaded(object sender, RoutedEventArgs e)
    {
      // Without a DataContext no lists are built and the combos stay unbound.
      if (this.MyData == null)
      {
        return;
      }
      // Fixes the initial laid-out height as the minimum, so the window cannot be shrunk below it.
      this.MinHeight = this.ActualHeight;
      // アプリケーションにより設定するコンポーネントを切り分け
      switch (TELRIVIA.MLV5.Manager.App.ApplicationType)
      {
        case Common.App.EnumApplicationType.MLSort:
          // Must happen before CreateTableNameItems below, so that for MLSort the name list is
          // taken from the global cache.
          this.MyData.TableReference = Common.Table.EnumTableReference.Global;
          break;
      }

      // 入力文字設定画面オプションの設定
      this.SetEditDisplayLayout.DataContext = this.EditDisplaySettings;
      // IsTableDisplay is set to true so the embedded control presents itself in table-display
      // mode.
      this.SetEditDisplayLayout.IsRow = this.IsRow;
      this.SetEditDisplayLayout.IsNameDisplay = this.IsNameDisplay;
      this.SetEditDisplayLayout.NameDisplayPos = this.NameDisplayPos;

      this.SetEditDisplayLayout.IsTableDisplay = true;

      // The lists depend on LocalTables and GlobalTables, which ThemedWindowBaseDataContextChanged
      // fills when the DataContext is set. EditObjectID must already be set for the CheckKey list.
      this.TableCellItems = Common.Table.DisplayStringAttributeTable.CreateComboBoxEditItemsForEnum(typeof(EnumTableCell));
      this.TableNameItems = this.CreateTableNameItems();
      this.ConvertObjectIDItems = this.CreateConverObjectIDItems();

      chkTableDisp.Focus();
    }

    /// <summary>
    /// データコンテキストが変更されたとき
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ThemedWindowBaseDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // バインディング先のオブジェクトがない。
      // バインディング設定に必要なオブジェクトが未設定
      if (this.MyData != null && TELRIVIA.MLV5.Manager.File.MLFile != null)
      {
        // 納品時等の対応
        // ローカル表は、その他の表の欠損対策のため、表示直前に再設定を行う
        // ソートでは、ローカル表は取得しない
        if (TELRIVIA.MLV5.Manager.App.ApplicationType != Common.App.EnumApplicationType.MLSort)
        {
          // Local tables are fetched again on every DataContext change, so the list reflects the
          // current tables; MLSort never reads local tables.
          this.LocalTables = TELRIVIA.MLV5.Manager.Table.GetTables();
        }

        // The global cache is reset to empty first and filled only when display is on, the
        // reference is global, the file editor shows no error and a path is given. A path with a
        // pending error therefore yields no tables.
        this.GlobalTables = new ArrayOfTable();
        if (this.MyData.IsTableDisplay &&
           this.MyData.TableReference == Common.Table.EnumTableReference.Global &&
           !this.beFile.HasValidationError &&
           !String.IsNullOrEmpty(this.MyData.GlobalTableFile))
        {
          this.GlobalTables = this.GetGlobalTable(this.MyData.GlobalTableFile);
        }
      }
      else
      {
        // バインド設定に必要なオブジェクトが未設定の場合、参照先からのアクセスを防止するためにNULLを設定
        // dataContextがnullの場合は、僅かな違いですが、handleが残るのでここでNULLをいれておく
        if (TELRIVIA.MLV5.Manager.App.ApplicationType != Common.App.EnumApplicationType.MLSort)
        {
          this.LocalTables = null;
        }
        this.GlobalTables = null;
        // Without a usable DataContext or current file, the combo lists are dropped so bound
        // controls show nothing.
        this.TableCellItems = null;
        this.TableNameItems = null;
        this.ConvertObjectIDItems = null;
      }
    }

    /// <summary>
    /// SourceUpdatedイベント
    /// MyDataのプロパティに対する更新が完了した時に呼ばれる
    /// （ラジオボタンです）
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void MyDataSourceUpdated(object sender, DataTransferEventArgs e)
    {
      // データコンテキストが存在する場合
      if (this.MyData != null)
      {
        // Runs when a bound source value changes. DoValidate is run first so HasValidationError
        // reflects the current path before it gates the reload. The table-name list is then
        // rebuilt from the refreshed cache.
        this.GlobalTables = new ArrayOfTable();
        this.beFile.DoValidate();
        if (this.MyData.IsTableDisplay &&
            this.MyData.TableReference == Common.Table.EnumTableReference.Global &&
            !this.beFile.HasValidationError &&
            !String.IsNullOrEmpty(this.MyData.GlobalTableFile))
        {
          this.GlobalTables = this.GetGlobalTable(this.MyData.GlobalTableFile);
        }
        
        this.TableNameItems = this.CreateTableNameItems();
      }
    }

    /// <summary>
    /// 表を利用にチェックした場合
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void chkTableDispChecked(object sender, RoutedEventArgs e)
    {
      if (this.MyData != null)
      {
        // Same reload as MyDataSourceUpdated but without DoValidate; it relies on the file
        // editor's current validation state.
        this.GlobalTables = new ArrayOfTable();
        if (this.MyData.IsTableDisplay &&
            this.MyData.TableReference == Common.Table.EnumTableReference.Global &&
            !this.beFile.HasValidationError &&
            !String.IsNullOrEmpty(this.MyData.GlobalTableFile))
        {
          this.GlobalTables = this.GetGlobalTable(this.MyData.GlobalTableFile);
        }
        
        this.TableNameItems = this.CreateTableNameItems();
      }
    }

    /// <summary>
    /// 規定ボタンアクションイベント（グローバル参照ファイルを取得するため）
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void beFileDefaultButtonClick(object sender, RoutedEventArgs e)
    {
      EnumFileReferenceLocation eFileLocation = EnumFileReferenceLocation.Local;
      // The location is asked from the file manager, but MLSort always browses locally.
      TELRIVIA.MLV5.Manager.File.GetFileReferenceLocation(out eFileLocation);
      if (TELRIVIA.MLV5.Manager.App.ApplicationType == Common.App.EnumApplicationType.MLSort)
      {
        eFileLocation = EnumFileReferenceLocation.Local;
      }
      switch (eFileLocation)
      {
        case EnumFileReferenceLocation.Local:
          CustomOpenFileDialog oCustomOpenFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectGlobalTable);
          oCustomOpenFileDialog.Title = GetString("GlobalDialog.Title");
          // The dialog opens at the current path resolved to a load/save path and is restricted to
          // global table files with single selection.
          oCustomOpenFileDialog.FileName = TELRIVIA.MLV5.Manager.File.GetLoadSaveFilePath(this.beFile.EditValue as string);
          oCustomOpenFileDialog.Filter = Common.File.Library.GetFilter(EnumFileType.GlobalTable);
          oCustomOpenFileDialog.IsMultiSelect = false;
          EnumResult eLocalRet = oCustomOpenFileDialog.ShowDialog(this);
          if (eLocalRet.Equals(EnumResult.OK))
          {
            // UpdateSource writes the chosen path into the bound settings right away.
            this.beFile.EditValue = oCustomOpenFileDialog.FileName;
            // 再描画
            this.beFile.UpdateSource();
          }
          break;

        case EnumFileReferenceLocation.Server:
          (EnumResult eResult, string sFilePath, string sMessage, EnumImageCompensation? eCompensation) = TELRIVIA.MLV5.Manager.File.OpenFromServer(EnumFileType.GlobalTable, false, false);
          if (eResult == EnumResult.OK)
          {
            this.beFile.EditValue = sFilePath;
            // 再描画
            this.beFile.UpdateSource();
          }
          break;
      }
    }

    /// <summary>
    /// ファイルチェック時のイベント
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void beFileValidate(object sender, ValidationEventArgs e)
    {
      // In any of the early-return cases below, e.IsValid is not touched, so the editor keeps its
      // incoming state.
      if (!this.IsLoaded)
      {
        return;
      }
      
      if (this.MyData == null)
      {
        return;
      }

      if (!this.MyData.IsTableDisplay)
      {
        return;
      }

      // 参照先がグローバルではない場合はチェックしない
      if (this.MyData.TableReference != Common.Table.EnumTableReference.Global)
      {
        return;
      }

      // Converting to a relative path and back makes differently written forms of one file compare
      // equal with the previous path. The new path is stored before the result is known, so even
      // an empty value replaces it.
      string sRelativePath = TELRIVIA.MLV5.Manager.File.GetRelativeFilePath(e.Value as string);
      string sAbsolutePath = TELRIVIA.MLV5.Manager.File.GetAbsoluteFilePath(sRelativePath);
      bool bIsSameFilePath = TELRIVIA.MLV5.Common.File.Library.EqualsFilePath(sAbsolutePath, this.m_sOldDoValidateGlobalTalbeFilePath);
      this.m_sOldDoValidateGlobalTalbeFilePath = sAbsolutePath;

      string sValidateString = null;
      EnumValidateResult eResult = LibUI.ValidateString(sAbsolutePath, false, null, null, EnumValidateType.ExistedFilePathConvert, GetString(Const.ResourceKeys.ItemName.FileName), out sValidateString);
      // An empty path is acceptable and clears the cached error. Example: path A fails and its
      // error is cached; clearing the box stores "" as the last path; typing A again no longer
      // matches "", so A is reloaded.
      if (eResult == EnumValidateResult.Empty)
      {
        // 未入力は正常なので、内部的な保持内容をクリアする
        this.m_sOldGlobalTableFilePathValidationError = string.Empty;
        e.IsValid = true;
        return;
      }
      else if (eResult == EnumValidateResult.OK)
      {
        // Same file as last time: the cached outcome is reused without reading the file again,
        // reapplying the earlier warning if there was one.
        if (bIsSameFilePath)
        {
          if (string.IsNullOrEmpty(this.m_sOldGlobalTableFilePathValidationError))
          {
            e.IsValid = true;
          }
          else
          {
            e.IsValid = false;
            e.SetError(m_sOldGlobalTableFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
          }
          return;
        }
        else
        {
          this.m_sOldGlobalTableFilePathValidationError = string.Empty;
          // グローバル表が取得できるか確認
          string sMessageTemp = null;
          // A new path is loaded to confirm it really is a readable global table file; the
          // read-failure text includes the loader's message.
          TELRIVIA.MLV5.Common.File.Data.MLFile oMLFile = TELRIVIA.MLV5.Common.File.Library.LoadMLFile(sAbsolutePath, out sMessageTemp);
          if (oMLFile == null)
          {
            e.IsValid = false;
            this.m_sOldGlobalTableFilePathValidationError = GetString(Const.ResourceKeys.Validate.W_GlobalTableReadFailed, sMessageTemp);
            e.SetError(m_sOldGlobalTableFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
          }
          else if (oMLFile.FileType != EnumFileType.GlobalTable)
          {
            e.IsValid = false;
            this.m_sOldGlobalTableFilePathValidationError = GetString(Const.ResourceKeys.Validate.W_GlobalTableFileType);
            e.SetError(m_sOldGlobalTableFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
          }
          else
          {
            e.IsValid = true;
          }
          return;
        }
      }

      // Any other result from ValidateString: its message is cached for the path and shown as a
      // warning-level error.
      e.IsValid = false;
      this.m_sOldGlobalTableFilePathValidationError = sValidateString;
      e.SetError(m_sOldGlobalTableFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
    }
    #endregion

    #region Commandイベント

    /// <summary>
    /// OKボタン
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Taking focus here moves it off the active editor, so an editor that updates on losing
      // focus can commit its value before ShowMessageBox reads MyData.
      this.Focus();

      // 入力内容の確認
      if (ShowMessageBox())
      {
        return;
      }

      // Reached only when every check has passed; the caller can read DialogResult true.
      this.DialogResult = true;
      this.Close();
    }

    /// <summary>
    /// OKボタン
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // OK is always enabled; input is checked when it is executed, not here.
      e.CanExecute = true;
    }

    /// <summary>
    /// キャンセルボタン
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Cancel runs no checks and returns DialogResult false.
      this.DialogResult = false;
      this.Close();
    }

    /// <summary>
    /// キャンセルボタン
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }
    #endregion

    /// <summary>
    /// Helpボタンクリック時の処理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnHelp_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        //ヘルプ起動
        TELRIVIA.MLV5.Manager.App.ShowHelp(this.HelpId);
      }
      catch (Exception ex)
      {
        // Errors from starting help are passed to HandleException with true rather than escaping
        // the click handler; the HelpId used was chosen in the constructor.
        HandleException(ex, true);
      }
    }
    #endregion
    #endregion
  }
}
