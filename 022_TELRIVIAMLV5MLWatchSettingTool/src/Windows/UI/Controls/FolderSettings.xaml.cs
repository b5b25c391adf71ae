/*
 * Hosts an editable grid of folder-watch entries and converts between that grid and the
 * application's MLWatchSettings.FolderSettings; each entry pairs a folder and data file name with
 * an ML file source, print options and a send destination. Initialize must run first: it stores
 * the root controller, builds the combo-box choice lists and calls BindMLWatchSettings, which
 * wraps each stored FolderInfo in a ViewModelInfo row, appends a null placeholder row and binds
 * the grid. Most displayed columns are unbound and are computed or written back through
 * grdCtrl_CustomUnboundColumnData, while the button handlers open dialogs, write the result into
 * the row and post a display string to the editor. After an edit, RefreshData revalidates every
 * row against the others and sets its Remarks. ShowInvalidMessage and UpdateToMLWatchSettings let
 * the caller check the data and then save it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.CloudPrinter.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchLibrary;
using TELRIVIA.MLV5.MLWatchLibrary.Application;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.String;
using TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.XtraEditors.DXErrorProvider;
using InvalidMessageFormat = TELRIVIA.MLV5.MLWatchLibrary.Incident.InvalidMessageFormat;
using EnumDividePrintJob = TELRIVIA.MLV5.MLWatchLibrary.Application.EnumDividePrintJob;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls
{
  /// <summary>
  /// FolderSettings.xaml の相互作用ロジック
  /// </summary>
  public partial class FolderSettings : UserControl
  {
    #region 定義

    // 依存関係プロパティー
    // MLファイルから印刷 / データファイルから印刷 の選択肢
    private static readonly DependencyProperty MLFileSettingTypeItemsProperty = DependencyProperty.Register(
      "MLFileSettingTypeItems", typeof(List<ComboBoxContent>), typeof(FolderSettings), new PropertyMetadata(null));

    // 送信先の選択肢
    private static readonly DependencyProperty DestinationItemsProperty = DependencyProperty.Register(
      "DestinationItems", typeof(List<ComboBoxContent>), typeof(FolderSettings), new PropertyMetadata(null));

    // 送信先の選択肢 (クラウドプリンター含む)
    private static readonly DependencyProperty DestinationIncludingCloudPtinterItemsProperty = DependencyProperty.Register(
      "DestinationIncludingCloudPtinterItems", typeof(List<ComboBoxContent>), typeof(FolderSettings), new PropertyMetadata(null));

    /* 追加ボタンをクリックしたときのイベント */
    public static RoutedCommand AddCommand = new RoutedCommand();

    /* 削除ボタンをクリックしたときのイベント */
    public static RoutedCommand DeleteCommand = new RoutedCommand();

    /* 上へボタンをクリックしたときのイベント */
    public static RoutedCommand MoveUpCommand = new RoutedCommand();

    /* 下へボタンをクリックしたときのイベント */
    public static RoutedCommand MoveDownCommand = new RoutedCommand();

    /* 個別設定ツールのルートコントローラー */
    private RootController m_oRootControlelr = null;

    #endregion // 定義

    #region プロパティー

    /// <summary>
    /// データの取得・設定。
    /// </summary>
    /// <remarks>
    /// 設定する場合は ViewModel のインスタンスをセットすること。
    /// </remarks>
    /// <value>データ。</value>
    private ViewModel MyData
    {
      // Returns null whenever the DataContext is not a ViewModel, which is why most members check
      // MyData for null before using it.
      get { return this.DataContext as ViewModel; }
      set { this.DataContext = value; }
    }

    /// <summary>
    /// 許容する最大数を取得。
    /// </summary>
    /// <value>最大数。</value>
    private int MaxCount
    {
      get
      {
        // The limit depends on the operated edition and is compared with MyData.Count, which
        // includes the null placeholder row. The library type is reached through its full global::
        // name because this control is also called FolderSettings. The value is read through
        // m_oRootControlelr, so it is only meaningful after Initialize.
        return global::TELRIVIA.MLV5.MLWatchLibrary.Application.Data.FolderSettings.GetFolderInfoApplicationMaxCount(this.m_oRootControlelr.ApplicationController.OperateEdition);
      }
    }

    private List<ComboBoxContent> MLFileSettingTypeItems
    {
      // Holds the two ML-file source choices built by CreateMLFileSettingTypeItems; ShownEditor
      // hands this list to the combo editor of colMLFileSettingType.
      get { return this.GetValue(MLFileSettingTypeItemsProperty) as List<ComboBoxContent>; }
      set { this.SetValue(MLFileSettingTypeItemsProperty, value); }
    }

    private List<ComboBoxContent> DestinationItems
    {
      // Destination choices without the cloud printer entry: the two destination types plus every
      // installed printer. ShownEditor uses this list for rows whose ML file must not go to a
      // cloud printer.
      get { return this.GetValue(DestinationItemsProperty) as List<ComboBoxContent>; }
      set { this.SetValue(DestinationItemsProperty, value); }
    }

    private List<ComboBoxContent> DestinationIncludingCloudPtinterItems
    {
      // Destination choices that may include the cloud printer entry, followed by the same
      // installed printers as DestinationItems; ShownEditor uses it for all other rows.
      get { return this.GetValue(DestinationIncludingCloudPtinterItemsProperty) as List<ComboBoxContent>; }
      set { this.SetValue(DestinationIncludingCloudPtinterItemsProperty, value); }
    }

    #endregion // プロパティー

    #region Public メソッド

    /// <summary>
    /// 初期化。
    /// </summary>
    public FolderSettings()
    {
      // Only builds the XAML tree; the control has no data and no controller until Initialize is
      // called.
      InitializeComponent();
    }

    /// <summary>
    /// 初期化。
    /// </summary>
    /// <param name="RootControlelr">個別設定ツールのルートコントローラー</param>
    public void Initialize(RootController RootControlelr)
    {
      // The controller is stored first because the choice-list builders, MaxCount and
      // BindMLWatchSettings all read settings through it.
      this.m_oRootControlelr = RootControlelr;

      // The choice lists are built before binding so that they exist by the time any grid editor
      // is shown.
      this.CreateMLFileSettingTypeItems();

      this.CreateDestinationItems();

      // 画面に表示する文字列を変更
      this.SetUiString();

      // Binding comes last because it needs MaxCount, which depends on the controller stored
      // above.
      this.BindMLWatchSettings();
    }

    public void BindMLWatchSettings()
    {
      if (this.MyData != null)
      {
        // Empties the previous row collection before a new one replaces it as DataContext.
        this.MyData.Clear();
      }
      // Builds a fresh collection of new ViewModelInfo objects from the stored FolderInfos;
      // MLWatchSettings.FolderSettings itself is only replaced later, by UpdateToMLWatchSettings.
      this.MyData = ViewModel.Create(this.m_oRootControlelr.ApplicationController.MLWatchSettings.FolderSettings);
      // Appends the null placeholder that the grid shows as its entry row, unless the collection
      // has already reached MaxCount.
      this.AddNullRow();
      this.grdCtrl.ItemsSource = this.MyData;
      // Runs before RefreshData, so rows whose cloud printer destination is no longer allowed are
      // switched back to MLFile before they are validated.
      this.UpdateDestinationSettings();
      this.RefreshData();
    }

    /// <summary>
    /// データの検証を行い表示を更新する。
    /// </summary>
    public void RefreshData()
    {
      // Shared inputs for the validation of every row: the multi-thread settings, and the list of
      // all non-null rows used by the checks that compare one row with the others.
      MultiThreadSettings oMutliThread = this.m_oRootControlelr.ApplicationController.MLWatchSettings.MonitoringSettings.MultiThreadSettings;
      IList<FolderInfo> oInfos = this.GetMyFolderInfos();
      foreach (ViewModelInfo oRowValue in this.MyData)
      {
        // Skips the null placeholder row.
        if (oRowValue == null) continue;

        // データを検証
        oRowValue.DoValidate(this.m_oRootControlelr.ApplicationController.OperateEdition, oMutliThread, (this.m_oRootControlelr.ApplicationController.LicenseAuthenticationSettings.License == LicenseAuthenticationType.Online && this.m_oRootControlelr.ApplicationController.IsAvailableCloudPrinter));

        // データファイルの相互関係を検証
        oRowValue.DoValidateDataFileNameInterrelationship(oInfos);

        // MLファイルの相互関係を検証
        oRowValue.DoValidateMLFilePathInterRelationship(oMutliThread, oInfos);
        // The destination check receives the same row list, so its result for one row can change
        // when another row is edited.
        oRowValue.DestinationSettings.DoValidateDestinationSettingsInterRelationship(this.m_oRootControlelr.ApplicationController.OperateEdition, oMutliThread, oInfos);

        // Remarks shows one fixed message when any check on the row failed and is emptied
        // otherwise; the detailed messages reach the user through IDXDataErrorInfo and
        // ShowInvalidMessage.
        if (oRowValue.HasInvalidData() == true)
        {
          oRowValue.Remarks = FolderSettingsString.FolderInfoHasInvalid;
        }
        else
        {
          oRowValue.Remarks = string.Empty;
        }
      }
      // Re-reads all rows so that the unbound columns and Remarks show their new values.
      this.grdCtrl.RefreshData();
    }

    /// <summary>
    /// 転送先の選択項目を更新
    /// </summary>
    public void UpdateDestinationItems()
    {
      // Rebuilds both destination lists, so a change in licence, cloud printer availability or
      // installed printers appears the next time a destination editor opens.
      CreateDestinationItems();
    }

    /// <summary>
    /// 設定値の関連付けを行い表示を更新する。
    /// </summary>
    public void UpdateDestinationSettings()
    {
      // Nothing to do before BindMLWatchSettings has set the data.
      if (this.MyData == null)
      {
        return;
      }

      // クラウドプリンターが利用できない場合、
      // 送信先：クラウドプリンター の設定を 送信先：MLファイル に戻す
      if (this.m_oRootControlelr.ApplicationController.LicenseAuthenticationSettings.License != LicenseAuthenticationType.Online
        || this.m_oRootControlelr.ApplicationController.IsAvailableCloudPrinter == false)
      {
        if (this.MyData != null && this.MyData.Count > 0)
        {
          foreach (var item in this.MyData)
          {
            if (item != null && item.DestinationSettings.Type == EnumDestinationType.CloudPrinter)
            {
              // A cloud printer destination falls back to MLFile when the licence is not Online or
              // cloud printing is unavailable. The caption is cleared and the device ID is reset
              // to -1, the same value SetUnboundDestinationSettingsColumn uses when no ML file is
              // present.
              item.DestinationSettings.Type = EnumDestinationType.MLFile;
              item.DestinationSettings.FixedCloudPrinterCaption = string.Empty;
              item.DestinationSettings.FixedCloudPrinterDeviceID = -1;
            }
          }
        }
      }
    }

    /// <summary>
    /// データの不正を通知するメッセージを表示し不正がないか確認する。
    /// </summary>
    /// <returns>不正があるかどうか。</returns>
    public bool ShowInvalidMessage()
    {
      // A control that is not visible reports no problem and shows no message.
      if (this.IsVisible == false)
      {
        return false;
      }

      // Revalidates first so that the checks below read current results.
      this.RefreshData();

      // 登録レコード数上限値に収まっているかどうか
      int iCount = 0;
      if (this.MyData != null)
      {
        // Only non-null rows are counted against MaxCount, so the placeholder row never causes
        // this warning.
        iCount = this.MyData.Where(oRowValue => oRowValue != null).Count();
      }
      if (this.MaxCount < iCount)
      {
        // The count warning ends the check at once, before any per-row validation message is
        // shown.
        MessageBoxBase.ShowWarnningLevelMessage(global::TELRIVIA.MLV5.MLWatchLibrary.String.InvalidMLWatchSettings.FolderSettingsFolderInfoFolderInfoCountOutOfRange, MessageBoxButton.OK, null, "#AppName#");
        return true;
      }

      // 検証対象
      List<FolderInfo.EnumValidateType> oValidateType1 = new List<FolderInfo.EnumValidateType>() { FolderInfo.EnumValidateType.FolderPath };
      // The five groups are tested in this order for each row. A row with several problems reports
      // only the first group that fails, and the column paired with that group receives focus.
      List<FolderInfo.EnumValidateType> oValidateType2 = new List<FolderInfo.EnumValidateType>() { FolderInfo.EnumValidateType.DataFileName, FolderInfo.EnumValidateType.DataFileNameInterrelationship };
      List<FolderInfo.EnumValidateType> oValidateType3 = new List<FolderInfo.EnumValidateType>() { FolderInfo.EnumValidateType.MLFileSettingTypeData };
      List<FolderInfo.EnumValidateType> oValidateType4 = new List<FolderInfo.EnumValidateType>() {
                                                                                                  FolderInfo.EnumValidateType.MLFileSettingTypeFixed,
                                                                                                  FolderInfo.EnumValidateType.MLFilePath,
                                                                                                  FolderInfo.EnumValidateType.MLFilePathInterrelationship
                                                                                                };
      List<FolderInfo.EnumValidateType> oValidateType5 = new List<FolderInfo.EnumValidateType>() { FolderInfo.EnumValidateType.DestinationSettingsInterRelationship };
      // Rows are scanned from the top, and the method returns at the first row with a problem, so
      // each call shows the messages of one row only.
      foreach (ViewModelInfo oRowValue in this.MyData)
      {
        if (oRowValue == null) continue;

        GridColumn oGridColumn = null;
        List<string> oMessages = null;
        if (oRowValue.HasInvalidData(oValidateType1))
        {
          oGridColumn = this.colFolderPath;
          oMessages = oRowValue.GetInvalidMessage(oValidateType1);
        }
        else if (oRowValue.HasInvalidData(oValidateType2))
        {
          oGridColumn = this.colDataFileName;
          oMessages = oRowValue.GetInvalidMessage(oValidateType2);
        }
        else if (oRowValue.HasInvalidData(oValidateType3))
        {
          // MLFileSettingTypeData problems are pointed at the data file name column, the same
          // column as group 2.
          oGridColumn = this.colDataFileName;
          oMessages = oRowValue.GetInvalidMessage(oValidateType3);
        }
        else if (oRowValue.HasInvalidData(oValidateType4))
        {
          oGridColumn = this.colMLFileSettingDetail;
          oMessages = oRowValue.GetInvalidMessage(oValidateType4);
        }
        else if (oRowValue.HasInvalidData(oValidateType5))
        {
          oGridColumn = this.colDestinationSettings;
          oMessages = oRowValue.GetInvalidMessage(oValidateType5);
        }
        else continue;

        // 異常ありなので、メッセージを表示、無効なセルに移動し編集モードにする
        MessageBoxBase.ShowWarnningLevelMessage(InvalidMessageFormat.Conbine(oMessages), MessageBoxButton.OK, null, "#AppName#");
        // The grid gets keyboard focus before the row is located so that an editor can open; the
        // column is set and the editor shown only when SetGridFocus finds the row.
        Keyboard.Focus(this.grdView);
        if (this.grdView.SetGridFocus(oRowValue))
        {
          this.grdView.FocusedColumn = oGridColumn;
          this.grdView.ShowEditor();
        }

        // True tells the caller that a problem was found and shown.
        return true;
      }

      // No row failed any of the five groups.
      return false;
    }

    /// <summary>
    /// データを ApplicationController.MLWatchSettings.FolderSettings に反映する。
    /// </summary>
    public void UpdateToMLWatchSettings()
    {
      // Revalidates before copying. The copy keeps the non-null rows in grid order and drops the
      // placeholder row.
      this.RefreshData();
      // Replaces the whole FolderSettings object with a new one whose FolderInfos are built only
      // from the rows.
      this.m_oRootControlelr.ApplicationController.MLWatchSettings.FolderSettings = this.MyData.GetValue(this.m_oRootControlelr.ApplicationController.MLWatchSettings.FolderSettings);
    }

    #endregion // Public メソッド

    #region Protectedメソッド

    /// <summary>
    /// 画面に表示する文字列を変更する。
    /// </summary>
    private void SetUiString()
    {
      // BarItemAdd
      this.BarItemAdd.Content = FolderSettingsString.BarItemAddContent;
      // Every caption comes from FolderSettingsString, except the two detail columns, which get an
      // empty header.
      this.BarItemAdd.Description = FolderSettingsString.BarItemAddDescription;

      // BarItemDelete
      this.BarItemDelete.Content = FolderSettingsString.BarItemDeleteContent;
      this.BarItemDelete.Description = FolderSettingsString.BarItemDeleteDescription;

      // BarItemMoveUp
      this.BarItemMoveUp.Content = FolderSettingsString.BarItemMoveUpContent;
      this.BarItemMoveUp.Description = FolderSettingsString.BarItemMoveUpDescription;

      // BarItemMoveDown
      this.BarItemMoveDown.Content = FolderSettingsString.BarItemMoveDownContent;
      this.BarItemMoveDown.Description = FolderSettingsString.BarItemMoveDownDescription;

      // colNumber
      this.colNumber.Header = FolderSettingsString.GridColumnNumberHeader;

      // colFolderPath
      this.colFolderPath.Header = FolderSettingsString.GridColumnFolderHeader;

      // colDataFileName
      this.colDataFileName.Header = FolderSettingsString.GridColumnDataFileHeader;

      // colMLFileSettingType
      this.colMLFileSettingType.Header = FolderSettingsString.GridColumnMLFileHeader;

      // colMLFileSettingDetail
      this.colMLFileSettingDetail.Header = string.Empty;

      // colPrintConfiguration
      this.colPrintConfiguration.Header = FolderSettingsString.GridColumnPrintConfiguration;

      // colDestinationSettings
      this.colDestinationSettings.Header = FolderSettingsString.GridColumnDestinationHeader;

      // colDestinationDetail
      this.colDestinationDetail.Header = string.Empty;

      // colRemarks
      this.colRemarks.Header = FolderSettingsString.GridColumnRemarksHeader;

      // 追加ボタン
      this.btnAdd.Content = FolderSettingsString.FolderInfoAddButtonContent;

      // 削除ボタン
      this.btnDelete.Content = FolderSettingsString.FolderInfoDeleteButtonContent;

      // 上へボタン
      this.btnUp.Content = FolderSettingsString.FolderInfoMoveUpButtonContent;

      // 下へボタン
      this.btnDown.Content = FolderSettingsString.FolderInfoMoveDownButtonContent;
    }

    /// <summary>
    /// MLファイルから印刷 / データファイルから印刷の選択肢のリストを生成する。
    /// </summary>
    private void CreateMLFileSettingTypeItems()
    {
      // MLファイルから印刷 / データファイルから印刷 を定義
      this.MLFileSettingTypeItems = new List<ComboBoxContent>();
      // Each entry pairs the enum value that SetUnboundMLFileSettingTypeColumn reads back through
      // GetValue with its list text; GetUnboundMLFileSettingTypeColumn shows the same texts.
      this.MLFileSettingTypeItems.Add(new ComboBoxContent(EnumMLFileSettingType.Fixed, FolderSettingsString.MLFileSettingTypeDropDownListFixed));
      this.MLFileSettingTypeItems.Add(new ComboBoxContent(EnumMLFileSettingType.Data, FolderSettingsString.MLFileSettingTypeDropDownListData));
    }

    /// <summary>
    /// 送信先の選択肢のリストを生成する。
    /// </summary>
    private void CreateDestinationItems()
    {
      // 送信先 を設定
      this.DestinationItems = new List<ComboBoxContent>();
      // These entries carry an EnumDestinationType value, while the printer entries added below
      // carry a string, which is how SetUnboundDestinationSettingsColumn tells the two kinds
      // apart.
      this.DestinationItems.Add(new ComboBoxContent(EnumDestinationType.MLFile, FolderSettingsString.DestinationTypeDropDownListMLFile));
      this.DestinationItems.Add(new ComboBoxContent(EnumDestinationType.Data, FolderSettingsString.DestinationTypeDropDownListData));

      // 送信先 - クラウドプリンター対応
      this.DestinationIncludingCloudPtinterItems = new List<ComboBoxContent>();
      // A separate list is built so that the cloud printer entry can sit after the two type
      // entries and before the printers.
      this.DestinationIncludingCloudPtinterItems.Add(new ComboBoxContent(EnumDestinationType.MLFile, FolderSettingsString.DestinationTypeDropDownListMLFile));
      this.DestinationIncludingCloudPtinterItems.Add(new ComboBoxContent(EnumDestinationType.Data, FolderSettingsString.DestinationTypeDropDownListData));
      if (this.m_oRootControlelr.ApplicationController.LicenseAuthenticationSettings.License == LicenseAuthenticationType.Online
        && this.m_oRootControlelr.ApplicationController.IsAvailableCloudPrinter == true)
      {
        // Cloud printer is offered only under an Online license when cloud printing is available.
        // RefreshData and UpdateDestinationSettings test the same condition.
        this.DestinationIncludingCloudPtinterItems.Add(new ComboBoxContent(EnumDestinationType.CloudPrinter, DestinationCaption.DestinationCloudPrinter));
      }

      // プリンターキュー名（プリンター一覧）
      try
      {
        // Installed printer names sorted alphabetically; each name serves as both the value and
        // the caption of its entry. If listing the printers throws, both lists keep only their
        // type entries.
        var oPrinterCaptions = from string oPrinterCaption in PrinterSettings.InstalledPrinters
                               orderby oPrinterCaption
                               select oPrinterCaption;

        if (oPrinterCaptions != null && oPrinterCaptions.Count() > 0)
        {
          foreach (string oPrinterCaption in oPrinterCaptions)
          {
            // The same printers are added to both lists, so the lists differ only in the cloud
            // printer entry.
            DestinationItems.Add(new ComboBoxContent(oPrinterCaption, oPrinterCaption));
            DestinationIncludingCloudPtinterItems.Add(new ComboBoxContent(oPrinterCaption, oPrinterCaption));
          }
        }
      }
      catch
      {
        // プリンター一覧の取得に失敗した場合は何もしない
      }
    }

    /// <summary>
    /// グリッドに表示されているフォルダ参照先情報を取得する。
    /// </summary>
    /// <returns>フォルダ参照先情報</returns>
    private IList<FolderInfo> GetMyFolderInfos()
    {
      // Returns null before any data is bound.
      if (this.MyData == null)
      {
        return null;
      }
      // Keeps only real rows, typed as their FolderInfo base, for the validators that compare rows
      // with each other.
      return (from oInfo in this.MyData where oInfo != null select (FolderInfo)oInfo).ToList();
    }

    /// <summary>
    /// Null 行を追加。
    /// </summary>
    /// <returns>成功ならば true。</returns>
    private bool AddNullRow()
    {
      // Adds the placeholder only when none exists and there is room. For example, with MaxCount
      // 10, a collection of 9 rows gets a null as its 10th entry, while 10 real rows get none, and
      // the grid then has no entry row.
      if (this.MyData != null && this.MyData != null)
      {
        // Null 値が含まれていないかの確認
        if (this.MyData.Contains(null) == false)
        {
          // 末尾に「空白行」が検知できる値 (Null) を設定する
          if (this.MyData.Count < this.MaxCount)
          {
            // The null goes at the end; CellValueChanging and the move-down check depend on it
            // being the last entry.
            this.MyData.Add(null);
            return true;
          }
        }
      }
      // False when a placeholder already exists or the row limit has been reached.
      return false;
    }

    /// <summary>
    /// コンテクストメニューを閉じる。
    /// </summary>
    private void CloseContextMenu()
    {
      // Closes every popup of dxbManager, including an open context menu, before a command changes
      // the rows.
      this.dxbManager.CloseAllPopups();
    }

    /// <summary>
    /// 追加ボタン押下時の動作。
    /// </summary>
    /// <param name="sender">イベント送信元。</param>
    /// <param name="e">ルーテッドイベント引数。</param>
    private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // コンテクストメニュー閉じる
      this.CloseContextMenu();

      // 編集モードを終了
      if (this.grdView.ActiveEditor != null)
      {
        // Any open editor is closed first, so editing ends before the row list changes.
        this.grdView.CloseEditor();
      }

      // Below the limit, the grid view inserts a new row through its dialog-input path. At the
      // limit, the placeholder is swapped for a real row: with MaxCount 10 and 9 rows plus the
      // null, Count is 10, so the null is removed and a new ViewModelInfo is added, giving 10 real
      // rows and no placeholder.
      if (this.MyData.Count < this.MaxCount)
      {
        // 最大数に満たない場合はそのまま追加
        ViewModelInfo oData = new ViewModelInfo();
        this.grdView.InsertRow(MlTableView.EnumNewRowType.DialogInput, MlTableView.EnumInsertRowTrigger.Add, oData);
      }
      else if (this.MyData.Contains(null) == true)
      {
        // 最大数に達しているが、末尾が Null の場合は Null と置き換えて追加
        this.MyData.Remove(null);
        this.MyData.Add(new ViewModelInfo());
      }

      // 表示更新
      this.RefreshData();

      // 編集モード
      this.m_oRootControlelr.ApplicationController.MLWatchSettings.IsEdit = true;
    }

    /// <summary>
    /// 追加ボタンの押下可否の判定。
    /// </summary>
    /// <param name="sender">イベント送信元。</param>
    /// <param name="e">ルーテッドイベント引数。</param>
    private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // Starts disabled; each check below returns early, and only the last one can enable the
      // command.
      e.CanExecute = false;

      // 画面初期化
      if (this.IsLoaded == false)
      {
        return;
      }

      // データチェック
      if (this.MyData == null)
      {
        return;
      }

      // バインディング対象のカーソル有無チェック
      if ((this.grdCtrl.ItemsSource is ViewModel) == false)
      {
        // ItemsSource must still be the ViewModel collection.
        return;
      }

      // 行の場合のみ追加可能
      if (this.grdView.IsEqualSelectedRowFocusedRow() == false)
      {
        // Adding is allowed only while the selected row is also the focused row.
        return;
      }

      // 現在の行数が最大値か確認
      if (this.MyData.Contains(null) == false)
      {
        // Without a placeholder, there must be room for one more row. With a placeholder, Count
        // may already equal the limit because the null gets replaced: for MaxCount 10, 9 rows plus
        // the null (Count 10) still allow adding.
        if (this.MyData.Count < this.MaxCount)
        {
          e.CanExecute = true;
          return;
        }
      }
      else
      {
        if (this.MyData.Count <= this.MaxCount)
        {
          e.CanExecute = true;
          return;
        }
      }
    }

    /// <summary>
    /// 削除ボタン押下時の動作。
    /// </summary>
    /// <param name="sender">イベント送信元。</param>
    /// <param name="e">ルーテッドイベント引数。</param>
    private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // コンテクストメニュー閉じる
      this.CloseContextMenu();

      // 編集モードを終了
      if (this.grdView.ActiveEditor != null)
      {
        this.grdView.CloseEditor();
      }

      object oFocusedData = null;
      // Int32.MinValue marks that no focused index has been read; only oFocusedData is used
      // afterwards.
      int iFocusedRowIndex = Int32.MinValue;
      // The finally block runs even when DeleteRow throws, so the placeholder, focus, validation
      // and edit flag are dealt with in every case. Deleting from a full list frees room: 10 real
      // rows at MaxCount 10 become 9, and AddNullRow appends the null again.
      try
      {
        // 選択データの削除
        List<ViewModelInfo> oSelectedData = new List<ViewModelInfo>();
        // The null placeholder is never passed to DeleteRow, even when it is selected.
        foreach (var oRowValue in this.grdView.SelectedRows)
        {
          if (oRowValue != null)
          {
            oSelectedData.Add((ViewModelInfo)oRowValue);
          }
        }
        // The focused item after deletion is remembered so that focus can be restored once the
        // placeholder has been re-added.
        this.grdView.DeleteRow(oSelectedData);

        // フォーカス位置の保持
        this.grdView.GetFocusedItem(out iFocusedRowIndex, out oFocusedData);
      }
      finally
      {
        // 空白行を追加
        this.AddNullRow();

        // フォーカスの復元を試みる
        this.grdView.SetGridFocus(oFocusedData);

        // 表示更新
        this.RefreshData();

        // 編集モード
        this.m_oRootControlelr.ApplicationController.MLWatchSettings.IsEdit = true;
      }
    }

    /// <summary>
    /// 削除ボタンの押下可否の判定。
    /// </summary>
    /// <param name="sender">イベント送信元。</param>
    /// <param name="e">ルーテッドイベント引数。</param>
    private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;

      // 画面初期化
      if (this.IsLoaded == false)
      {
        return;
      }

      // データチェック
      if (this.MyData == null)
      {
        return;
      }

      // バインディング対象のカーソル有無チェック
      if ((this.grdCtrl.ItemsSource is ViewModel) == false)
      {
        return;
      }

      // データ行が選択されていなければ削除不可
      if (this.grdView.IsSelectedDataRow(false) == false)
      {
        // Requires the grid view to report a selected data row; otherwise there is nothing to
        // delete.
        return;
      }

      // All checks passed.
      e.CanExecute = true;
    }

    /// <summary>
    /// 上へボタン押下時の動作。
    /// </summary>
    /// <param name="sender">イベント送信元。</param>
    /// <param name="e">ルーテッドイベント引数。</param>
    private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // コンテクストメニュー閉じる
      this.CloseContextMenu();

      // 編集モードを終了
      if (this.grdView.ActiveEditor != null)
      {
        this.grdView.CloseEditor();
      }

      // 1つ前のレコードと入れ替え
      object oItem;
      // Swaps the selected row with the one before it through the collection's Up method; the edit
      // flag is set only when an item was selected.
      if (this.grdView.GetSelectedItem(out oItem))
      {
        this.MyData.Up(oItem as ViewModelInfo);
        this.m_oRootControlelr.ApplicationController.MLWatchSettings.IsEdit = true;
      }

      // Refreshes even when nothing moved, which also renumbers colNumber from the new display
      // order.
      this.grdCtrl.RefreshData();
    }

    /// <summary>
    /// 上へボタンの押下可否の判定。
    /// </summary>
    /// <param name="sender">イベント送信元。</param>
    /// <param name="e">ルーテッドイベント引数。</param>
    private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;

      // 画面初期化
      if (this.IsLoaded == false)
      {
        return;
      }

      // データチェック
      if (this.MyData == null)
      {
        return;
      }

      // バインディング対象のカーソル有無チェック
      if ((this.grdCtrl.ItemsSource is ViewModel) == false)
      {
        return;
      }

      // 行の場合のみ可能
      if (this.grdView.IsEqualSelectedRowFocusedRow() == false)
      {
        return;
      }

      // 未選択の場合はダメ
      object oItem;
      // Requires a selected item that is a real row; the null placeholder cannot move.
      if (this.grdView.GetSelectedItem(out oItem) == false)
      {
        return;
      }
      if (oItem == null)
      {
        return;
      }

      // 先頭の場合はダメ
      if (oItem.Equals(this.MyData[0]))
      {
        // The first row has nothing above it to swap with.
        return;
      }

      // 上へOK
      e.CanExecute = true;
    }

    /// <summary>
    /// 下へボタン押下時の動作。
    /// </summary>
    /// <param name="sender">イベント送信元。</param>
    /// <param name="e">ルーテッドイベント引数。</param>
    private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // コンテクストメニュー閉じる
      this.CloseContextMenu();

      // 編集モードを終了
      if (this.grdView.ActiveEditor != null)
      {
        this.grdView.CloseEditor();
      }

      // 1つ後のレコードと入れ替え
      object oItem;
      // Swaps the selected row with the one after it through the collection's Down method.
      if (this.grdView.GetSelectedItem(out oItem))
      {
        this.MyData.Down(oItem as ViewModelInfo);
        this.m_oRootControlelr.ApplicationController.MLWatchSettings.IsEdit = true;
      }

      this.grdCtrl.RefreshData();
    }

    /// <summary>
    /// 下へボタンの押下可否の判定。
    /// </summary>
    /// <param name="sender">イベント送信元。</param>
    /// <param name="e">ルーテッドイベント引数。</param>
    private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;

      // 画面初期化
      if (this.IsLoaded == false)
      {
        return;
      }

      // データチェック
      if (this.MyData == null)
      {
        return;
      }

      // バインディング対象のカーソル有無チェック
      if ((this.grdCtrl.ItemsSource is ViewModel) == false)
      {
        return;
      }

      // 行の場合のみ可能
      if (this.grdView.IsEqualSelectedRowFocusedRow() == false)
      {
        return;
      }

      // 未選択の場合はダメ
      object oItem;
      if (this.grdView.GetSelectedItem(out oItem) == false)
      {
        return;
      }
      if (oItem == null)
      {
        return;
      }

      // 最終行の場合はダメ
      if (this.MyData.Contains(null))
      {
        // With a placeholder, the last real row sits at Count - 2. For example, with 4 rows plus
        // the null, Count is 5 and the row at index 3 cannot move down, so no row is ever swapped
        // with the null. A collection holding only the null (Count 1) never enables the command.
        if (2 <= this.MyData.Count)
        {
          if (oItem.Equals(this.MyData[this.MyData.Count - 2]) == false)
          {
            e.CanExecute = true;
            return;
          }
        }
      }
      else
      {
        // Without a placeholder, the last row is at Count - 1.
        if (oItem.Equals(this.MyData[this.MyData.Count - 1]) == false)
        {
          e.CanExecute = true;
          return;
        }
      }
    }
    #endregion

    #region グリッド関連

    /// <summary>
    /// 指定された行番号、列に対応する値を取得する
    /// </summary>
    /// <param name="RowValue">行情報</param>
    /// <param name="e">GridColumnDataEventArgsクラスのインスタンス</param>
    private void GetUnboundNumberColumn(ViewModelInfo RowValue, GridColumnDataEventArgs e)
    {
      // GetData以外なら処理不可
      if (e.IsSetData == true)
      {
        // Each Get or Set helper accepts only the direction it was written for;
        // grdCtrl_CustomUnboundColumnData checks the direction before calling, so these throws are
        // not reached from there.
        throw new InvalidOperationException();
      }
      if (RowValue == null)
      {
        // The placeholder row shows an asterisk in the number column.
        e.Value = "*";
        return;
      }

      // The number follows display position, not list position: the list index is turned into a
      // row handle, then into its visible index, and 1 is added, so the third visible row shows 3.
      e.Value = (this.grdCtrl.GetRowVisibleIndexByHandle(this.grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1);
    }


    /// <summary>
    /// 指定された行番号、列に対応する値を取得する
    /// </summary>
    /// <param name="RowValue">行情報</param>
    /// <param name="e">GridColumnDataEventArgsクラスのインスタンス</param>
    private void GetUnboundMLFileSettingTypeColumn(ViewModelInfo RowValue, GridColumnDataEventArgs e)
    {
      // GetData以外なら処理不可
      if (e.IsSetData == true)
      {
        throw new InvalidOperationException();
      }

      // MLファイルから印刷 / データファイルから印刷
      if (RowValue == null)
      {
        e.Value = string.Empty;
        return;
      }
      // Shows the same texts as the combo list built in CreateMLFileSettingTypeItems; any other
      // value shows nothing.
      switch (RowValue.MLFileSettingType)
      {
        case EnumMLFileSettingType.Fixed:
          e.Value = FolderSettingsString.MLFileSettingTypeDropDownListFixed;
          break;
        case EnumMLFileSettingType.Data:
          e.Value = FolderSettingsString.MLFileSettingTypeDropDownListData;
          break;
        default:
          e.Value = string.Empty;
          break;
      }
    }

    /// <summary>
    /// 指定された行番号、列に対応する値を変更する
    /// </summary>
    /// <param name="RowValue">行情報</param>
    /// <param name="e">GridColumnDataEventArgsクラスのインスタンス</param>
    private void SetUnboundMLFileSettingTypeColumn(ViewModelInfo RowValue, GridColumnDataEventArgs e)
    {
      // SetData以外なら処理不可
      if (e.IsGetData == true)
      {
        throw new InvalidOperationException();
      }
      if (RowValue == null)
      {
        return;
      }

      // プロパティを変更
      ComboBoxEdit oComboBox = this.grdView.ActiveEditor as ComboBoxEdit;
      // The new value is read from the active combo editor's selected ComboBoxContent, not from
      // e.Value; text that matches no entry changes nothing.
      if (oComboBox == null)
      {
        return;
      }
      ComboBoxContent oSelectedItem = null;
      if (oComboBox.SelectedItem is ComboBoxContent)
      {
        oSelectedItem = oComboBox.SelectedItem as ComboBoxContent;
      }
      if (oSelectedItem == null)
      {
        return;
      }

      // MLファイルから印刷 / データファイルから印刷
      if (oSelectedItem.GetValue() is EnumMLFileSettingType)
      {
        // Only an EnumMLFileSettingType value is applied.
        RowValue.MLFileSettingType = (EnumMLFileSettingType)oSelectedItem.GetValue();
        return;
      }
    }

    /// <summary>
    /// 指定された行番号、列に対応する値を取得する
    /// </summary>
    /// <param name="RowValue">行情報</param>
    /// <param name="e">GridColumnDataEventArgsクラスのインスタンス</param>
    private void GetUnboundMLFileSettingDetailColumn(ViewModelInfo RowValue, GridColumnDataEventArgs e)
    {
      // GetData以外なら処理不可
      if (e.IsSetData == true)
      {
        throw new InvalidOperationException();
      }
      // Delegates to the string overload, which the button handlers also call to fill an editor.
      e.Value = GetUnboundMLFileSettingDetailColumn(RowValue);
    }

    /// <summary>
    /// Builds the ML file column text. For Fixed it is the ML file path; for Data it is a formatted
    /// field description, either the field number for variable-length data files or the start and
    /// end positions for fixed-length ones. Null rows and any other values give an empty string.
    /// </summary>
    private string GetUnboundMLFileSettingDetailColumn(ViewModelInfo RowValue)
    {
      if (RowValue == null)
      {
        return string.Empty;
      }

      switch (RowValue.MLFileSettingType)
      {
        case EnumMLFileSettingType.Fixed:
          return RowValue.MLFilePath;
        case EnumMLFileSettingType.Data:
          switch (RowValue.DataMLFileSettings.FileType)
          {
            case EnumExternalFileType.Variable: return string.Format(FolderSettingsString.FolderInfoDataMLFileSettingVariableFileValue,
                                  RowValue.DataMLFileSettings.VariableFileFieldNumber);
            case EnumExternalFileType.Fixed: return string.Format(FolderSettingsString.FolderInfoDataMLFileSettingFixedFileValue,
                                  RowValue.DataMLFileSettings.FixedFileStartPosition,
                                  RowValue.DataMLFileSettings.FixedFileEndPosition);
            default: return string.Empty;
          }
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// 指定された行番号、列に対応する値を変更する
    /// </summary>
    /// <param name="RowValue">行情報</param>
    /// <param name="e">GridColumnDataEventArgsクラスのインスタンス</param>
    private void SetUnboundMLFileSettingDetailColumn(ViewModelInfo RowValue, GridColumnDataEventArgs e)
    {
      // SetData以外なら処理不可
      if (e.IsGetData == true)
      {
        throw new InvalidOperationException();
      }
      if (RowValue == null)
      {
        return;
      }

      // [MLファイルから印刷]時のみ
      if (RowValue.MLFileSettingType != EnumMLFileSettingType.Fixed)
      {
        // Only a Fixed row stores a typed path; for Data the cell shows a field description, which
        // must not be written back as a path.
        return;
      }

      // プロパティを変更
      string sMLFile = e.Value as string;
      // A value that is not a string becomes null here.
      RowValue.MLFilePath = sMLFile;
    }

    /// <summary>
    /// 指定された行番号、列に対応する値を取得する
    /// </summary>
    /// <param name="RowValue">行情報</param>
    /// <param name="e">GridColumnDataEventArgsクラスのインスタンス</param>
    private void GetUnboundPrintConfigurationColumn(ViewModelInfo RowValue, GridColumnDataEventArgs e)
    {
      // GetData以外なら処理不可
      if (e.IsSetData == true)
      {
        throw new InvalidOperationException();
      }

      // Both options start enabled and are switched off by the rules below; the placeholder row
      // has both switched off.
      bool bEnableEjectCutLastRecord = true;
      bool bEnableDividePrintJob = true;
      if (RowValue != null)
      {
        // MLファイルから印刷時のみ有効
        if (RowValue.MLFileSettingType == EnumMLFileSettingType.Fixed)
        {
          // A Fixed row without a loaded MLFile has no device type to judge, so both options are
          // disabled.
          if (RowValue.MLFile == null)
          {
            bEnableEjectCutLastRecord = false;
            bEnableDividePrintJob = false;
          }
          // 縦専用機は、「最終レコード排出カット」対象外
          else if (RowValue.MLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
          {
            bEnableEjectCutLastRecord = false;
          }
          // 横専用機は、「印刷ジョブを分割する」対象外
          else if (RowValue.MLFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
          {
            bEnableDividePrintJob = false;
          }
        }
        else if (RowValue.MLFileSettingType == EnumMLFileSettingType.Data)
        {
          // Rows that take the ML file from data never offer job dividing.
          bEnableDividePrintJob = false;
        }

        // 送信先がデータ・クラウドプリンターの場合は、「印刷ジョブを分割する」対象外
        if (RowValue.DestinationSettings.Type == EnumDestinationType.Data ||
            RowValue.DestinationSettings.Type == EnumDestinationType.CloudPrinter)
        {
          // This destination rule applies after the source rules, so a Data or CloudPrinter
          // destination disables dividing even for a Fixed row. For example, a Fixed row whose ML
          // file uses the ColorPrinter device and whose destination is Data ends with both flags
          // false.
          bEnableDividePrintJob = false;
        }
      }
      else
      {
        bEnableEjectCutLastRecord = false;
        bEnableDividePrintJob = false;
      }

      // The two flags decide which of the four display formats is used.
      e.Value = GetUnboundPrintConfigurationColumn(RowValue, bEnableEjectCutLastRecord, bEnableDividePrintJob);
    }

    /// <summary>
    /// Chooses the format from the two flags; PrintConfiguration_DefaultButtonClick passes the
    /// flags returned by the dialog instead of recomputing them.
    /// </summary>
    private string GetUnboundPrintConfigurationColumn(ViewModelInfo RowValue,
                                                      bool bEnableEjectCutLastRecord, bool bEnableDividePrintJob)
    {
      if (RowValue == null)
      {
        return string.Empty;
      }
      string sEjectCutLastRecord = string.Empty;
      string sDividePrintJob = string.Empty;
      string sPrintConfiguration = string.Empty;

      // 最終レコード排出カット
      if (bEnableEjectCutLastRecord)
      {
        // An EjectCutLastRecord value other than None or File leaves its text empty.
        switch (RowValue.EjectCutLastRecord)
        {
          case EnumEjectCutLastRecord.None:
            sEjectCutLastRecord = FolderSettingsString.FolderInfoPrintConfigurationEjectCutNone;
            break;
          case EnumEjectCutLastRecord.File:
            sEjectCutLastRecord = FolderSettingsString.FolderInfoPrintConfigurationEjectCutFile;
            break;
        }
      }

      // 印刷ジョブを分割する
      if (bEnableDividePrintJob)
      {
        // Only these four DividePrintJob values have a text; any other leaves it empty.
        switch (RowValue.DividePrintJob)
        {
          case EnumDividePrintJob.Layout:
            sDividePrintJob = FolderSettingsString.FolderInfoPrintConfigurationDividePrintJobLayout;
            break;
          case EnumDividePrintJob.File:
            sDividePrintJob = FolderSettingsString.FolderInfoPrintConfigurationDividePrintJobFile;
            break;
          case EnumDividePrintJob.Record:
            sDividePrintJob = FolderSettingsString.FolderInfoPrintConfigurationDividePrintJobRecord;
            break;
          case EnumDividePrintJob.CopyCount:
            sDividePrintJob = FolderSettingsString.FolderInfoPrintConfigurationDividePrintJobCopyCount;
            break;
        }
      }

      // Both enabled uses the two-value format; one enabled uses the format that names only that
      // value; neither enabled shows the fixed none text. For example, eject enabled and divide
      // disabled formats FolderInfoPrintConfigurationDisabledDividePrintJob with the eject text
      // alone.
      if (bEnableEjectCutLastRecord && bEnableDividePrintJob)
      {
        sPrintConfiguration = string.Format(FolderSettingsString.FolderInfoPrintConfiguration, sEjectCutLastRecord, sDividePrintJob);
      }
      else if (bEnableEjectCutLastRecord && !bEnableDividePrintJob)
      {
        sPrintConfiguration = string.Format(FolderSettingsString.FolderInfoPrintConfigurationDisabledDividePrintJob, sEjectCutLastRecord);
      }
      else if (!bEnableEjectCutLastRecord && bEnableDividePrintJob)
      {
        sPrintConfiguration = string.Format(FolderSettingsString.FolderInfoPrintConfigurationDisabledEjectCut, sDividePrintJob);
      }
      else
      {
        sPrintConfiguration = FolderSettingsString.FolderInfoPrintConfigurationNoneValue;
      }

      return sPrintConfiguration;
    }

    /// <summary>
    /// 指定された行番号、列に対応する値を取得する
    /// </summary>
    /// <param name="RowValue">行情報</param>
    /// <param name="e">GridColumnDataEventArgsクラスのインスタンス</param>
    private void GetUnboundDestinationSettingsColumn(ViewModelInfo RowValue, GridColumnDataEventArgs e)
    {
      // GetData以外なら処理不可
      if (e.IsSetData == true)
      {
        throw new InvalidOperationException();
      }
      if (RowValue == null)
      {
        e.Value = string.Empty;
        return;
      }

      // 送信先
      switch (RowValue.DestinationSettings.Type)
      {
        case EnumDestinationType.MLFile:
          e.Value = FolderSettingsString.DestinationTypeDropDownListMLFile;
          break;
        case EnumDestinationType.Data:
          e.Value = FolderSettingsString.DestinationTypeDropDownListData;
          break;
        case EnumDestinationType.CloudPrinter:
          e.Value = DestinationCaption.DestinationCloudPrinter;
          break;
        // A Fixed destination shows the printer name or typed text stored in FixedDestination.
        case EnumDestinationType.Fixed:
          e.Value = RowValue.DestinationSettings.FixedDestination;
          break;
        default:
          e.Value = string.Empty;
          break;
      }
    }

    /// <summary>
    /// 指定された行番号、列に対応する値を変更する
    /// </summary>
    /// <param name="RowValue">行情報</param>
    /// <param name="e">GridColumnDataEventArgsクラスのインスタンス</param>
    private void SetUnboundDestinationSettingsColumn(ViewModelInfo RowValue, GridColumnDataEventArgs e)
    {
      // SetData以外なら処理不可
      if (e.IsGetData == true)
      {
        throw new InvalidOperationException();
      }
      if (RowValue == null)
      {
        return;
      }

      // プロパティを変更
      ComboBoxEdit oComboBox = this.grdView.ActiveEditor as ComboBoxEdit;
      if (oComboBox == null)
      {
        return;
      }
      ComboBoxContent oSelectedItem = null;
      if (oComboBox.SelectedItem is ComboBoxContent)
      {
        oSelectedItem = oComboBox.SelectedItem as ComboBoxContent;
      }
      // ドロップダウンのリストに無い手入力の場合、EditValueに格納された値を取得する
      if (oSelectedItem == null)
      {
        // Text typed into the combo that matches no entry becomes a Fixed destination holding the
        // text from EditValue.
        RowValue.DestinationSettings.Type = EnumDestinationType.Fixed;
        RowValue.DestinationSettings.FixedDestination = oComboBox.EditValue as string;
        return;
      }

      // 送信先の種別が選択された場合
      if (oSelectedItem.GetValue() is EnumDestinationType)
      {
        // The previous type is kept so that the cloud printer fields are filled only when the type
        // actually changes to CloudPrinter; choosing CloudPrinter again keeps the earlier choice.
        EnumDestinationType oTempType = RowValue.DestinationSettings.Type;

        RowValue.DestinationSettings.Type = (EnumDestinationType)oSelectedItem.GetValue();

        if (oTempType != RowValue.DestinationSettings.Type
          && RowValue.DestinationSettings.Type == EnumDestinationType.CloudPrinter)
        {
          RowValue.DestinationSettings.FixedCloudPrinterCaption = MLWatchLibrary.Application.Controller.GetCloudPrinterCaption(RowValue.MLFile);
          // With no ML file the device ID is -1, the same value UpdateDestinationSettings resets
          // to.
          RowValue.DestinationSettings.FixedCloudPrinterDeviceID = RowValue.MLFile == null ? -1 : RowValue.MLFile.CloudPrinterDeviceID;
        }

        return;
      }

      // プリンター名が選択された場合
      if (oSelectedItem.GetValue() is string)
      {
        // A printer entry from the list also becomes a Fixed destination, with the printer name as
        // its value.
        RowValue.DestinationSettings.Type = EnumDestinationType.Fixed;
        RowValue.DestinationSettings.FixedDestination = oSelectedItem.GetValue() as string;
        return;
      }
    }

    /// <summary>
    /// 指定された行番号、列に対応する値を取得する
    /// </summary>
    /// <param name="RowValue">行情報</param>
    /// <param name="e">GridColumnDataEventArgsクラスのインスタンス</param>
    private void GetUnboundDestinationDetailColumn(ViewModelInfo RowValue, GridColumnDataEventArgs e)
    {
      // GetData以外なら処理不可
      if (e.IsSetData == true)
      {
        throw new InvalidOperationException();
      }
      e.Value = GetUnboundDestinationDetailColumn(RowValue);
    }

    /// <summary>
    /// Builds the destination detail text shown next to the destination type;
    /// DataDestination_DefaultButtonClick and DataMLFilePathEdit_DefaultButtonClick also call it to
    /// fill the editor.
    /// </summary>
    private string GetUnboundDestinationDetailColumn(ViewModelInfo RowValue)
    {
      if (RowValue == null)
      {
        return string.Empty;
      }

      switch (RowValue.DestinationSettings.Type)
      {
        case EnumDestinationType.MLFile:
          // Without a loaded ML file there is nothing to show.
          if (RowValue.IsLoadedMLFile == false)
          {
            return string.Empty;
          }
          MLFile oMLFile = RowValue.MLFile;

          // 印刷情報を分離している場合は、印刷設定ファイルから読み込み
          MLFileSettings oJSet = null;
          // When print information is kept apart from the ML file, the printer settings are loaded
          // from a separate settings file for the ML file path, using the login ID of the saved
          // server connection.
          if (oMLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo == true)
          {
            string loginId;
            Exception e;
            try
            {
              // Any failure to read the connection, including a connection that is not an
              // SASConnectionSettings, falls back to an empty login ID.
              loginId = (ServerConnectionSettings.Load().ConnectionSettings as SASConnectionSettings).LoginId;
            }
            catch
            {
              loginId = string.Empty;
            }

            oJSet = MLFileSettings.Load(RowValue.MLFilePath, loginId, out e);
          }

          // Values come from the loaded print settings when loading produced an object, and from
          // the ML file itself otherwise.
          EnumPrintDestination iPrintType = oJSet != null ? oJSet.PrintDestination : oMLFile.PrintDestination;
          string sDefaultPrinter = oJSet != null ? oJSet.DefaultPrinter : oMLFile.DefaultPrinter;
          string sCloudPrinterName = oJSet != null ? oJSet.CloudPrinterName : oMLFile.CloudPrinterName;
          string sCloudPrinterGroupName = oJSet != null ? oJSet.CloudPrinterGroupName : oMLFile.CloudPrinterGroupName;
          // Local printers show the default printer name. Every other destination is treated as a
          // cloud printer and shown as group/name when a group exists: group Sales and printer P1
          // give Sales/P1, while P1 with no group gives P1.
          if (iPrintType == EnumPrintDestination.LocalPrinter)
          {
            if (string.IsNullOrEmpty(sDefaultPrinter) == false)
            {
              // 既定のプリンター
              return sDefaultPrinter;
            }
          }
          else
          {
            if (string.IsNullOrEmpty(sCloudPrinterName) == false)
            {
              if (string.IsNullOrEmpty(sCloudPrinterGroupName) == false)
              {
                // グループ名 + クラウドプリンター名
                return sCloudPrinterGroupName + "/" + sCloudPrinterName;
              }
              else
              {
                // クラウドプリンター名
                return sCloudPrinterName;
              }
            }
          }
          // Empty when the name needed for the destination is missing.
          return string.Empty;

        case EnumDestinationType.Data:
          // MLファイルから印刷の時、参照しているMLファイルが読み込めない場合
          if (RowValue.MLFileSettingType == EnumMLFileSettingType.Fixed && RowValue.IsLoadedMLFile == false)
          {
            // A Fixed row needs its ML file loaded; a Data row shows its field settings even
            // without one.
            return string.Empty;
          }
          // Variable-length data shows its field number; fixed-length data shows its start and end
          // positions.
          switch (RowValue.DestinationSettings.DataDestinationSettings.FileType)
          {
            case EnumExternalFileType.Variable:
              return string.Format(FolderSettingsString.FolderInfoDataDesitinationVariableFileValue, RowValue.DestinationSettings.DataDestinationSettings.VariableFileFieldNumber);
            case EnumExternalFileType.Fixed:
              return string.Format(FolderSettingsString.FolderInfoDataDesitinationFixedFileValue, RowValue.DestinationSettings.DataDestinationSettings.FixedFileStartPosition,
                                                                        RowValue.DestinationSettings.DataDestinationSettings.FixedFileEndPosition);
            default:
              return string.Empty;
          }
        case EnumDestinationType.CloudPrinter:
          // Shows the caption that was stored when the cloud printer was chosen.
          return RowValue.DestinationSettings.FixedCloudPrinterCaption;
        default:
          return string.Empty;
      }
    }

    #region grdCtrl

    private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
    {
      // The row is looked up by list index; the placeholder row gives null, and each helper
      // handles that case.
      ViewModelInfo oRowValue = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as ViewModelInfo;

      // 番号
      if (e.Column == this.colNumber && e.IsGetData)
      {
        // The number column is read-only; a Set request for it falls through and changes nothing.
        this.GetUnboundNumberColumn(oRowValue, e);
        return;
      }

      // MLファイルまたはデータファイル
      if (e.Column == this.colMLFileSettingType && e.IsGetData)
      {
        this.GetUnboundMLFileSettingTypeColumn(oRowValue, e);
        return;
      }
      if (e.Column == this.colMLFileSettingType && e.IsSetData)
      {
        this.SetUnboundMLFileSettingTypeColumn(oRowValue, e);
        return;
      }

      // MLファイル (「パス」or「フィールド指定」)
      if (e.Column == this.colMLFileSettingDetail && e.IsGetData)
      {
        this.GetUnboundMLFileSettingDetailColumn(oRowValue, e);
        return;
      }
      if (e.Column == this.colMLFileSettingDetail && e.IsSetData)
      {
        this.SetUnboundMLFileSettingDetailColumn(oRowValue, e);
        return;
      }

      // 印刷設定
      if (e.Column == this.colPrintConfiguration && e.IsGetData)
      {
        this.GetUnboundPrintConfigurationColumn(oRowValue, e);
        return;
      }
      // Set requests for the print configuration and destination detail columns are ignored; their
      // button handlers write the row properties directly and post only display text, which must
      // not be parsed back.
      if (e.Column == this.colPrintConfiguration && e.IsSetData)
      {
        return;
      }

      // 送信先
      if (e.Column == this.colDestinationSettings && e.IsGetData)
      {
        this.GetUnboundDestinationSettingsColumn(oRowValue, e);
        return;
      }
      if (e.Column == this.colDestinationSettings && e.IsSetData)
      {
        this.SetUnboundDestinationSettingsColumn(oRowValue, e);
        return;
      }

      // 送信先 (プリンター or フィールド指定)
      if (e.Column == this.colDestinationDetail && e.IsGetData)
      {
        this.GetUnboundDestinationDetailColumn(oRowValue, e);
        return;
      }
      if (e.Column == this.colDestinationDetail && e.IsSetData)
      {
        return;
      }
    }
    #endregion // grdCtrl

    #region grdView

    /// <summary>
    /// Runs while a cell of the null placeholder row is being edited, and turns that row into a
    /// real one before the value is committed.
    /// </summary>
    private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
    {
      if (null == this.MyData)
      {
        return;
      }

      // 空白行 (Null) の編集時のみ対象
      if (e.Row != null)
      {
        // Edits on existing rows need no new row.
        return;
      }
      // データ行以外は何もしない
      if (MlGridView.IsDataRowHandle(this.grdView.FocusedRowHandle) == false)
      {
        // The focused handle must be a data row handle.
        return;
      }

      // IME変換確定で入力制御されたか？、値
      bool bIgnoreIMEValidate = false;
      string sIgnoreIMEValidateEditValue = string.Empty;

      // 最大値に満たない場合は、空白行の手前に行を追加
      if (this.MyData.Count < this.MaxCount)
      {
        ViewModelInfo oData = new ViewModelInfo();

        // 追加前に、入力途中のIME変換確定の情報を取得
        int iIndex1 = this.MyData.Count - 1;
        // Text still being composed through the IME is captured before the collection changes, so
        // that it can be put back into the editor reopened afterwards.
        if ((this.grdView.ActiveEditor != null) && (this.grdView.ActiveEditor is ButtonEditBase))
        {
          // エディット取得
          var oEdt = this.grdView.ActiveEditor as ButtonEditBase;
          // IME変換確定で入力制御されたエディットかどうか判定
          if ((oEdt != null) && (oEdt.IgnoreIMEValidate))
          {
            // 変換確定前に入力した文字列を取得
            bIgnoreIMEValidate = true;
            sIgnoreIMEValidateEditValue = (oEdt.EditValue != null) ? oEdt.EditValue.ToString() : string.Empty;
          }
        }

        // Inserting at Count - 1 places the new row just before the null, which stays last. For
        // example, with MaxCount 10 and 5 rows plus the null, Count is 6 and the new row goes to
        // index 5, giving 6 rows plus the null.
        this.MyData.Insert(iIndex1, oData);
        this.grdView.ClearSelection();
        int iRowHandle1 = this.grdCtrl.GetRowHandleByListIndex(iIndex1);
        // The new row is selected so that the edit continues on it.
        this.grdView.SelectRow(iRowHandle1);
      }
      else
      {
        // 最大数に達している場合は、末尾の Null を新しい行に置き換える

        // 置き換え前に、入力途中のIME変換確定の情報を取得
        if ((this.grdView.ActiveEditor != null) && (this.grdView.ActiveEditor is ButtonEditBase))
        {
          // エディット取得
          var oEdt = this.grdView.ActiveEditor as ButtonEditBase;
          // IME変換確定で入力制御されたエディットかどうか判定
          if ((oEdt != null) && (oEdt.IgnoreIMEValidate))
          {
            // 変換確定前に入力した文字列を取得
            bIgnoreIMEValidate = true;
            sIgnoreIMEValidateEditValue = (oEdt.EditValue != null) ? oEdt.EditValue.ToString() : string.Empty;
          }
        }

        // At the limit the null is replaced: 9 rows plus the null (Count 10, MaxCount 10) become
        // 10 real rows, and the grid has no entry row left.
        this.MyData.Remove(null);
        ViewModelInfo oData = new ViewModelInfo();
        this.MyData.Add(oData);
        this.grdView.ClearSelection();
        int iRowHandle = this.grdCtrl.GetRowHandleByListIndex(this.MyData.Count - 1);
        this.grdView.SelectRow(iRowHandle);
      }

      // 編集復元
      if ((bIgnoreIMEValidate) && (!string.IsNullOrEmpty(sIgnoreIMEValidateEditValue)))
      {
        // The captured IME text is restored only when some text was captured.
        this.grdView.ShowEditor();
        if (this.grdView.ActiveEditor != null)
        {
          this.grdView.ActiveEditor.EditValue = sIgnoreIMEValidateEditValue;
        }
      }
      // PostEditor commits the editor value; the grid is then refreshed and the editor reopened so
      // typing can go on.
      this.grdView.PostEditor();

      // 表示更新
      this.grdCtrl.RefreshData();

      // 編集状態に戻す
      this.grdView.ShowEditor();

    }

    private void grdView_CellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      // 編集状態からの反映
      if (null == this.MyData)
      {
        // データ編集時でなければ処理終了
        return;
      }

      // Every committed cell change revalidates all rows, because a change in one row can affect
      // the checks of others, and marks the settings as edited.
      this.RefreshData();

      // 編集モード
      this.m_oRootControlelr.ApplicationController.MLWatchSettings.IsEdit = true;

    }

    /// <summary>
    /// Cancels editing on the placeholder row for the ML file detail, print configuration and
    /// destination columns; other columns are not cancelled here.
    /// </summary>
    private void grdView_ShowingEditor(object sender, ShowingEditorEventArgs e)
    {
      ViewModelInfo oRow = e.Row as ViewModelInfo;

      // 編集モード
      if (e.Column == this.colMLFileSettingDetail)
      {
        if (oRow == null)
        {
          e.Cancel = true;
          return;
        }
      }
      else if (e.Column == this.colPrintConfiguration)
      {
        if (oRow == null)
        {
          e.Cancel = true;
          return;
        }
      }
      else if (e.Column == this.colDestinationSettings)
      {
        if (oRow == null)
        {
          e.Cancel = true;
          return;
        }
      }
      else if (e.Column == this.colDestinationDetail)
      {
        if (oRow == null)
        {
          e.Cancel = true;
          return;
        }
        // The destination detail cell is editable only for a Data destination, and for a Fixed row
        // only when its ML file is loaded.
        if (oRow.DestinationSettings.Type != EnumDestinationType.Data)
        {
          e.Cancel = true;
          return;
        }
        // 送信先がデータの場合、MLファイルから印刷ではMLファイルが読み込めたときのみ対象
        if (oRow.MLFileSettingType == EnumMLFileSettingType.Fixed && oRow.IsLoadedMLFile == false)
        {
          e.Cancel = true;
          return;
        }
      }
    }

    private void grdView_ShownEditor(object sender, EditorEventArgs e)
    {
      // Columns that hold paths or file names limit typed text to FolderInfo.FilePathMaxLength.
      if (e.Column == this.colFolderPath || e.Column == this.colDataFileName)
      {
        ButtonEdit oEdit = e.Editor as ButtonEdit;
        if (oEdit != null)
        {
          oEdit.MaxLength = FolderInfo.FilePathMaxLength;
        }
      }
      else if (e.Column == this.colMLFileSettingType)
      {
        ComboBoxEdit oEdit = e.Editor as ComboBoxEdit;
        if (oEdit != null)
        {
          oEdit.ItemsSource = this.MLFileSettingTypeItems;
        }
      }
      else if (e.Column == this.colMLFileSettingDetail)
      {
        // oRow is not null here because ShowingEditor cancels this column on the placeholder row.
        // The length limit applies only to Fixed rows, whose cell holds a path.
        FolderInfo oRow = e.Row as FolderInfo;
        ButtonEdit oEdit = e.Editor as ButtonEdit;
        if (oEdit != null && oRow.MLFileSettingType == EnumMLFileSettingType.Fixed)
        {
          oEdit.MaxLength = FolderInfo.FilePathMaxLength;
        }
      }
      else if (e.Column == this.colDestinationSettings)
      {
        ComboBoxEdit oEdit = e.Editor as ComboBoxEdit;
        FolderInfo oRow = e.Row as FolderInfo;
        if (oEdit != null)
        {
          // 送信先「クラウドプリンター」の選択を不許可にする
          // [MLファイルから印刷] + [縦専用機]の場合
          // [MLファイルから印刷] + [MLV5 レイアウト]の場合
          bool bDesignSettingDeviceeTypeID = (oRow.MLFile != null && oRow.MLFile.DesignSettings != null && oRow.MLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter) ? true : false;
          bool bIsMLV5Layout = (oRow.MLFile != null && oRow.MLFile.IsMLV5Layout()) ? true : false;
          // A Fixed row without an ML file, and every Data row, get the list with the cloud
          // printer entry, if that entry was added in CreateDestinationItems.
          if (oRow.MLFileSettingType == EnumMLFileSettingType.Fixed && (bDesignSettingDeviceeTypeID || bIsMLV5Layout))
          {
            oEdit.ItemsSource = this.DestinationItems;
          }
          else
          {
            oEdit.ItemsSource = this.DestinationIncludingCloudPtinterItems;
          }
        }
      }
    }

    #region 編集取得

    /// <summary>
    /// フォルダパスボタン押下時の動作。
    /// </summary>
    /// <param name="sender">イベント送信元。</param>
    /// <param name="e">ルーテッドイベント引数。</param>
    private void FolderPath_DefaultButtonClick(object sender, RoutedEventArgs e)
    {
      // The dialog starts in the row's current folder; on the placeholder row it starts with an
      // empty path.
      ViewModelInfo oRow = this.grdCtrl.GetFocusedRow() as ViewModelInfo;
      string sPath = string.Empty;
      if (oRow != null)
      {
        sPath = oRow.FolderPath;
      }

      CustomOpenFolderDialog oOpenFileDialog = CustomOpenFolderDialog.Create(EnumFileDialogType.SelectFileSearchFolder);
      oOpenFileDialog.Title = FolderSettingsString.FolderPathFolderDialogTitle;
      oOpenFileDialog.InitialDirectory = sPath;

      if (oOpenFileDialog.ShowDialog(Application.Current.MainWindow) != EnumResult.OK)
      {
        return;
      }

      // The chosen path goes into the open editor and is posted, so the row is updated through the
      // grid's commit instead of by setting FolderPath directly. Without an open editor the choice
      // is dropped.
      if (this.grdView.ActiveEditor != null)
      {
        this.grdView.ActiveEditor.EditValue = oOpenFileDialog.FilePath;
        this.grdView.PostEditor();
        this.grdCtrl.RefreshData();
      }
    }

    /// <summary>
    /// データファイル名ボタン押下時の動作。
    /// </summary>
    /// <param name="sender">イベント送信元。</param>
    /// <param name="e">ルーテッドイベント引数。</param>
    private void DataFileName_DefaultButtonClick(object sender, RoutedEventArgs e)
    {
      ViewModelInfo oRow = this.grdCtrl.GetFocusedRow() as ViewModelInfo;
      string sPath = string.Empty;
      string sFileName = string.Empty;
      if (oRow != null)
      {
        sPath = oRow.FolderPath;
        sFileName = oRow.DataFileName;
      }

      CustomOpenFileDialog oOpenFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectInputData);
      oOpenFileDialog.Title = FolderSettingsString.DataFileNameFileDialogTitle;
      oOpenFileDialog.InitialDirectory = sPath;
      oOpenFileDialog.FileName = sFileName;
      // The file need not exist yet, so the name of a data file that will arrive later can be
      // chosen.
      oOpenFileDialog.IsCheckFileExists = false;

      if (oOpenFileDialog.ShowDialog(Application.Current.MainWindow) != EnumResult.OK)
      {
        return;
      }

      // パスからファイル名のみ取得
      string sDataFileName = string.Empty;
      try
      {
        // Only the file name part is kept, because the folder has its own column. If extracting
        // the name throws, nothing changes.
        sDataFileName = System.IO.Path.GetFileName(oOpenFileDialog.FileName);
      }
      catch
      {
        return;
      }
      if (this.grdView.ActiveEditor != null)
      {
        this.grdView.ActiveEditor.EditValue = sDataFileName;
        this.grdView.PostEditor();
        this.grdCtrl.RefreshData();
      }
    }
    #endregion // 編集取得

    #region ドロップダウンリスト

    /// <summary>
    /// MLファイルから印刷 / データファイルから印刷リストのポップアップを閉じた時の動作。
    /// </summary>
    /// <param name="sender">イベント送信元。</param>
    /// <param name="e">ルーテッドイベント引数。</param>
    private void MLFileSettingTypeEdit_PopupClosed(object sender, ClosePopupEventArgs e)
    {
      // Only a normal close commits the selection; other close modes leave the editor value
      // unposted.
      if (e.CloseMode == PopupCloseMode.Normal)
      {
        this.grdView.PostEditor();
        this.grdCtrl.RefreshData();
      }
    }

    /// <summary>
    /// MLファイルから印刷（パス指定）の選択ボタンクリック時の動作。
    /// </summary>
    /// <param name="sender">イベント生成元。</param>
    /// <param name="e">イベント引数。</param>
    private void FixedMLFilePathEdit_DefaultButtonClick(object sender, RoutedEventArgs e)
    {
      ViewModelInfo oRow = this.grdCtrl.GetFocusedRow() as ViewModelInfo;
      string oldPath = string.Empty;
      if (oRow != null)
      {
        oldPath = oRow.MLFilePath;
      }

      CustomOpenFileDialog oOpenFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectLayout);
      oOpenFileDialog.Title = FolderSettingsString.MLFilePathFileDialogTitle;
      oOpenFileDialog.Filter = FolderSettingsString.MLFilePathFileDialogFilter;
      oOpenFileDialog.FileName = oldPath;

      if (oOpenFileDialog.ShowDialog(Application.Current.MainWindow) != EnumResult.OK)
      {
        return;
      }
      // The path is stored on the row first; for a Fixed row, posting the editor afterwards writes
      // the same path back through SetUnboundMLFileSettingDetailColumn, because that row's detail
      // text is its path.
      oRow.MLFilePath = oOpenFileDialog.FileName;
      // エディターを表示して値をセットし、PostEditor でデータソースへ反映する
      this.grdCtrl.View.ShowEditor();
      if (this.grdCtrl.View.ActiveEditor != null)
      {
        this.grdCtrl.View.ActiveEditor.EditValue = this.GetUnboundMLFileSettingDetailColumn(oRow);
      }

      this.grdView.PostEditor();
      this.grdCtrl.RefreshData();
    }

    /// <summary>
    /// MLファイルから印刷（フィールド指定）の選択ボタンクリック時の動作。
    /// </summary>
    /// <param name="sender">イベント生成元。</param>
    /// <param name="e">イベント引数。</param>
    private void DataMLFilePathEdit_DefaultButtonClick(object sender, RoutedEventArgs e)
    {
      ViewModelInfo oRow = this.grdCtrl.GetFocusedRow() as ViewModelInfo;
      if (oRow == null)
      {
        return;
      }

      // The dialog works on clones, so cancelling it leaves the row unchanged.
      DataMLFileSettings oClonedDataMLFileSettings = oRow.DataMLFileSettings.Clone() as DataMLFileSettings;
      DestinationSettings oClonedDestinationSettings = oRow.DestinationSettings.Clone() as DestinationSettings;
      JudgeMLFileFieldSettings oJudgeMLFileFieldSettings = new JudgeMLFileFieldSettings(oClonedDataMLFileSettings, oClonedDestinationSettings);

      if (oJudgeMLFileFieldSettings.ShowDialog() != EnumResult.OK)
      {
        return;
      }
      DataMLFileSettings rDataMLFileSettings;
      DestinationSettings rDestinationSettings;
      // On OK, both settings objects on the row are replaced with the ones the dialog returns.
      oJudgeMLFileFieldSettings.GetData(out rDataMLFileSettings, out rDestinationSettings);

      // ダイアログの設定値を反映
      oRow.DataMLFileSettings = rDataMLFileSettings;
      oRow.DestinationSettings = rDestinationSettings;

      // 現在の列フォーカスを保持
      DevExpress.Xpf.Grid.GridColumn oTempColumn = this.grdView.FocusedColumn;
      
      // 列フォーカスを「MLファイル」に移して、内容を更新
      this.grdView.FocusedColumn = this.colMLFileSettingDetail;
      // Focus moves to each affected column in turn so that its editor opens and shows the new
      // text, and the original column is focused again at the end. The Set handlers change nothing
      // for a Data row's ML file detail or for the destination detail, so the values assigned to
      // the row above are what count.
      this.grdCtrl.View.ShowEditor();
      if (this.grdCtrl.View.ActiveEditor != null)
      {
        this.grdCtrl.View.ActiveEditor.EditValue = this.GetUnboundMLFileSettingDetailColumn(oRow);
      }

      // 列フォーカスを「送信先」に移して、内容を更新
      this.grdView.FocusedColumn = this.colDestinationDetail;
      this.grdCtrl.View.ShowEditor();
      if (this.grdCtrl.View.ActiveEditor != null)
      {
        this.grdCtrl.View.ActiveEditor.EditValue = this.GetUnboundDestinationDetailColumn(oRow);
      }

      // 列フォーカスを元に戻す
      this.grdView.FocusedColumn = oTempColumn;
      this.grdCtrl.View.ShowEditor();

      this.grdCtrl.RefreshData();
    }

    /// <summary>
    /// 印刷設定ボタンクリック時の動作。
    /// </summary>
    /// <param name="sender">イベント生成元。</param>
    /// <param name="e">イベント引数。</param>
    private void PrintConfiguration_DefaultButtonClick(object sender, RoutedEventArgs e)
    {
      ViewModelInfo oRow = this.grdCtrl.GetFocusedRow() as ViewModelInfo;
      if (oRow == null)
      {
        return;
      }

      // The dialog receives the row itself.
      SetPrintConfiguration oSetPrintConfiguration = new SetPrintConfiguration(oRow);

      if (oSetPrintConfiguration.ShowDialog() != EnumResult.OK)
      {
        return;
      }

      // 最終レコード排出カット / 印刷ジョブを分割する
      EnumEjectCutLastRecord iEnumEjectCutLastRecord;
      bool bEjectCutLastRecord;
      bool bDividePrintJob;
      EnumDividePrintJob iDividePrintJob;
      // Besides the two chosen values, the dialog returns whether each option is enabled; those
      // flags decide the display text below.
      oSetPrintConfiguration.GetData(out iEnumEjectCutLastRecord, out bEjectCutLastRecord, out bDividePrintJob, out iDividePrintJob);
      oRow.EjectCutLastRecord = iEnumEjectCutLastRecord;
      // The values are written to the row directly; posting the editor afterwards only refreshes
      // the cell, because Set requests for colPrintConfiguration are ignored.
      oRow.DividePrintJob = iDividePrintJob;

      // エディターを表示して値をセットし、PostEditor でデータソースへ反映する
      this.grdCtrl.View.ShowEditor();
      if (this.grdCtrl.View.ActiveEditor != null)
      {
        string sCombination = string.Empty;
        sCombination = this.GetUnboundPrintConfigurationColumn(oRow, bEjectCutLastRecord, bDividePrintJob);
        this.grdCtrl.View.ActiveEditor.EditValue = sCombination;
      }

      this.grdView.PostEditor();
      this.grdCtrl.RefreshData();
    }

    /// <summary>
    /// 送信先リストのポップアップを閉じた時の動作。
    /// </summary>
    /// <param name="sender">イベント送信元。</param>
    /// <param name="e">ルーテッドイベント引数。</param>
    private void DestinationEdit_PopupClosed(object sender, ClosePopupEventArgs e)
    {
      if (e.CloseMode == PopupCloseMode.Normal)
      {
        // As with the ML file source list, only a normal close commits the chosen destination.
        this.grdView.PostEditor();
        this.grdCtrl.RefreshData();
      }
    }

    /// <summary>
    /// クラウドプリンターの選択ボタンクリック時の動作。
    /// </summary>
    /// <param name="sender">イベント生成元。</param>
    /// <param name="e">イベント引数。</param>
    private void MLFileDestinationEditForCloudPrinter_DefaultButtonClick(object sender, RoutedEventArgs e)
    {
      SelectPrinterParam oParam;
      // This handler takes the grid's selected item, while the other button handlers use the
      // focused row.
      var oRow = this.grdCtrl.SelectedItem as ViewModelInfo;
      if (oRow == null)
      {
        return;
      }

      // MLファイル設定を取得
      MLFile oMLFile = oRow.MLFile;

      // クラウドプリンターの設定取得
      GroupFilterItem oLastGroupFilter = oRow.DestinationSettings.LastGroupFilter;
      // The login ID handed to the dialog is the thread ID prefix followed by the thread ID
      // character.
      string sLoginId = this.m_oRootControlelr.ApplicationController.GetSasThreadIDPrefix() + this.m_oRootControlelr.ApplicationController.SasThreadIDCharacter;
      // The last group filter is passed by reference so that the dialog can return the filter
      // chosen this time; cancelling leaves the row untouched.
      if (Controller.ShowSelectCloudPrinterDialog(oMLFile, sLoginId, ref oLastGroupFilter, out oParam) != EnumResult.OK)
      {
        return;
      }

      // MLファイルの設定が確認できた場合
      if (oMLFile != null)
      {
        // With an ML file, the choice is written into that MLFile object and the caption is built
        // from it; without one, the caption comes from the printer and group names alone. The
        // device ID is stored on the row in both cases.
        oMLFile.DefaultPrinter = oParam.PrinterName;
        oMLFile.CloudPrinterName = oParam.CloudPrinterName;
        oMLFile.CloudPrinterDeviceName = oParam.CloudPrinterDeviceName;
        oMLFile.CloudPrinterDeviceID = oParam.CloudPrinterDeviceID;
        oMLFile.PrintDestination = oParam.PrintDestination;
        oMLFile.CloudPrinterGroupID = oParam.CloudPrinterGroupID;
        oMLFile.CloudPrinterGroupFilter = oParam.CloudPrinterGroupFilter;
        oMLFile.CloudPrinterGroupName = oParam.CloudPrinterGroupName;
        oRow.DestinationSettings.FixedCloudPrinterCaption = MLWatchLibrary.Application.Controller.GetCloudPrinterCaption(oMLFile);
        oRow.DestinationSettings.FixedCloudPrinterDeviceID = oParam.CloudPrinterDeviceID;
      }
      else
      {
        oRow.DestinationSettings.FixedCloudPrinterCaption = MLWatchLibrary.Application.Controller.GetCloudPrinterCaption(oParam.CloudPrinterName, oParam.CloudPrinterGroupName);
        oRow.DestinationSettings.FixedCloudPrinterDeviceID = oParam.CloudPrinterDeviceID;
      }
      // グループの絞り込みの最後の選択値を保持
      if (oLastGroupFilter != null)
      {
        // A null filter from the dialog keeps the previously stored one.
        oRow.DestinationSettings.LastGroupFilter = oLastGroupFilter;
      }

      this.grdView.PostEditor();
      this.grdCtrl.RefreshData();
    }

    /// <summary>
    /// フィールド指定（送信先：データ）の選択ボタンクリック時の動作。
    /// </summary>
    /// <param name="sender">イベント生成元。</param>
    /// <param name="e">イベント引数。</param>
    private void DataDestination_DefaultButtonClick(object sender, RoutedEventArgs e)
    {
      ViewModelInfo oRow = this.grdCtrl.GetFocusedRow() as ViewModelInfo;
      if (oRow == null)
      {
        return;
      }

      // 参照しているMLファイルが読み込めない場合
      if (oRow.IsLoadedMLFile == false)
      {
        // The dialog needs the ML file's external file settings, so a row whose ML file is not
        // loaded cannot open it.
        return;
      }

      // クローンを作成してダイアログに渡す
      DestinationSettings oClonedDestinationSettings = oRow.DestinationSettings.Clone() as DestinationSettings;
      // Only the clone's data destination settings go to the dialog, so cancelling leaves the row
      // unchanged.
      JudgeDestinationFieldSettings oJudgeDestinationFieldSettings = new JudgeDestinationFieldSettings(oClonedDestinationSettings.DataDestinationSettings,
                                                                                                     oRow.MLFile.InputSettings.ExternalFileSettings);
      if (oJudgeDestinationFieldSettings.ShowDialog() != EnumResult.OK)
      {
        return;
      }
      // On OK, only the data destination part of the row's DestinationSettings is replaced; the
      // type and the other destination fields keep their values.
      oRow.DestinationSettings.DataDestinationSettings = oJudgeDestinationFieldSettings.GetData();

      // エディターを表示して値をセットし、PostEditor でデータソースへ反映する
      this.grdCtrl.View.ShowEditor();
      if (this.grdCtrl.View.ActiveEditor != null)
      {
        this.grdCtrl.View.ActiveEditor.EditValue = this.GetUnboundDestinationDetailColumn(oRow);
      }

      this.grdView.PostEditor();
      this.grdCtrl.RefreshData();
    }

    #endregion // ドロップダウンリスト

    #endregion // grdView
    #endregion // グリッド関連

    #region 内部クラス / 構造体
    /// <summary>
    /// Grid row type: a FolderInfo with a Remarks text for the Remarks column, which reports its
    /// validation messages to the grid as warnings through IDXDataErrorInfo.
    /// </summary>
    private class ViewModelInfo : FolderInfo, IDXDataErrorInfo
    {
      #region 定義

      /// <summary>
      /// Remarks text; starts empty and is set by RefreshData.
      /// </summary>
      private string m_sRemarks;

      #endregion // 定義

      #region プロパティ

      /// <summary>
      /// Name used both for the change notification and to recognise the Remarks property in
      /// GetPropertyError.
      /// </summary>
      [XmlIgnore]
      public static string RemarksPropertyName { get { return "Remarks"; } }

      /// <summary>
      /// 備考欄。
      /// </summary>
      public string Remarks
      {
        get
        {
          return this.m_sRemarks;
        }
        set
        {
          // The notification is raised only on an actual change, so RefreshData assigning the same
          // text on every pass does not notify.
          if (this.m_sRemarks == value)
          {
            return;
          }
          this.m_sRemarks = value;
          this.NotifyPropertyChanged(FolderSettings.ViewModelInfo.RemarksPropertyName);
        }
      }


      #endregion // プロパティ

      #region public メンバ

      public ViewModelInfo()
        : base()
      {
        this.m_sRemarks = string.Empty;
      }

      /// <summary>
      /// インスタンスを生成。
      /// </summary>
      /// <param name="FolderInfo">値。</param>
      /// <returns>インスタンス。</returns>
      public static ViewModelInfo Create(FolderInfo FolderInfo)
      {
        // Copies the stored values into a new row. DataMLFileSettings and DestinationSettings are
        // passed through Clone, while MLFile is assigned as it is.
        return new ViewModelInfo()
        {
          FolderPath = FolderInfo.FolderPath,
          DataFileName = FolderInfo.DataFileName,
          MLFileSettingType = FolderInfo.MLFileSettingType,
          MLFilePath = FolderInfo.MLFilePath,
          MLFile = FolderInfo.MLFile,
          DataMLFileSettings = FolderInfo.DataMLFileSettings.Clone() as DataMLFileSettings,
          DestinationSettings = FolderInfo.DestinationSettings.Clone() as DestinationSettings,
          IsEjectCutLastRecord = FolderInfo.IsEjectCutLastRecord,
          EjectCutLastRecord = FolderInfo.EjectCutLastRecord,
          DividePrintJob = FolderInfo.DividePrintJob,
        };
      }

      /// <summary>
      /// クローンを返す。
      /// </summary>
      /// <returns>クローン。</returns>
      public override object Clone()
      {
        // Unlike Create, Clone also copies Remarks, clones MLFile and each validation result, and
        // accepts null DataMLFileSettings, DestinationSettings and MLFile.
        ViewModelInfo oClone = new ViewModelInfo()
        {
          FolderPath = this.FolderPath,
          DataFileName = this.DataFileName,
          MLFileSettingType = this.MLFileSettingType,
          MLFilePath = this.MLFilePath,
          IsEjectCutLastRecord = this.IsEjectCutLastRecord,
          EjectCutLastRecord = this.EjectCutLastRecord,
          DividePrintJob = this.DividePrintJob,
          Remarks = this.Remarks,
        };
        if (this.DataMLFileSettings != null)
        {
          oClone.DataMLFileSettings = this.DataMLFileSettings.Clone() as DataMLFileSettings;
        }
        if (this.DestinationSettings != null)
        {
          oClone.DestinationSettings = this.DestinationSettings.Clone() as DestinationSettings;
        }
        if (this.MLFile != null)
        {
          oClone.MLFile = this.MLFile.Clone() as MLFile;
        }
        if (this.m_oValidationInfos != null)
        {
          foreach (FolderInfo.ValidationInformation oValidationInfo in this.m_oValidationInfos)
          {
            oClone.m_oValidationInfos.Add(oValidationInfo.Clone() as FolderInfo.ValidationInformation);
          }
        }
        return oClone;
      }

      /// <summary>
      /// 値を返す。
      /// </summary>
      /// <returns>値。</returns>
      public FolderInfo GetValue()
      {
        // Returns a plain FolderInfo for saving: the editable values are copied and the two
        // settings objects cloned, while Remarks, MLFile and the validation results are not
        // carried over.
        return new FolderInfo()
        {
          FolderPath = this.FolderPath,
          DataFileName = this.DataFileName,
          MLFileSettingType = this.MLFileSettingType,
          MLFilePath = this.MLFilePath,
          IsEjectCutLastRecord = this.IsEjectCutLastRecord,
          EjectCutLastRecord = this.EjectCutLastRecord,
          DividePrintJob = this.DividePrintJob,
          DataMLFileSettings = this.DataMLFileSettings.Clone() as DataMLFileSettings,
          DestinationSettings = this.DestinationSettings.Clone() as DestinationSettings,
        };
      }
      #endregion // public メンバ

      #region IDXDataErrorInfo メンバ

      void IDXDataErrorInfo.GetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
      {
        List<FolderInfo.EnumValidateType> oValidateType = null;
        // Only the Remarks property gets a property-level message; every other property returns at
        // once and shows no error.
        if (propertyName == ViewModelInfo.RemarksPropertyName)
        {
          oValidateType = null;
        }
        else return;
        // 不正な値がないかチェック
        if (this.HasInvalidData(oValidateType) == false)
        {
          return;
        }
        // The messages are joined by InvalidMessageFormat.Conbine and shown at warning level.
        this.SetErrorInfo(info, InvalidMessageFormat.Conbine(this.GetInvalidMessage(oValidateType)), DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
      }

      /// <summary>
      /// Row-level error used by the grid; it reports every validation message of the row, with no
      /// type filter.
      /// </summary>
      void IDXDataErrorInfo.GetError(DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
      {
        // 不正な値がないかチェック
        if (this.HasInvalidData() == false)
        {
          return;
        }
        this.SetErrorInfo(info, InvalidMessageFormat.Conbine(this.GetInvalidMessage()), DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
      }

      private void SetErrorInfo(DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info, string errorText, DevExpress.XtraEditors.DXErrorProvider.ErrorType errorType)
      {
        info.ErrorText = errorText;
        info.ErrorType = errorType;
      }

      #endregion // IDXDataErrorInfo メンバ
    }

    /// <summary>
    /// ビューモデル。
    /// </summary>
    private class ViewModel : MLDataCollectionBase<ViewModelInfo>
    {

      #region public メソッド

      /// <summary>
      /// インスタンスを作成。
      /// </summary>
      /// <param name="Settings">値。</param>
      /// <returns>インスタンス。</returns>
      public static ViewModel Create(global::TELRIVIA.MLV5.MLWatchLibrary.Application.Data.FolderSettings Settings)
      {
        // A null settings object or null FolderInfos gives an empty collection, to which
        // BindMLWatchSettings then adds only the placeholder row.
        ViewModel oResult = new ViewModel();
        if (Settings == null)
        {
          return oResult;
        }
        if (Settings.FolderInfos == null)
        {
          return oResult;
        }
        foreach (FolderInfo oData in Settings.FolderInfos)
        {
          // Rows keep the order of the stored FolderInfos.
          oResult.Add(ViewModelInfo.Create(oData));
        }
        return oResult;
      }

      /// <summary>
      /// クローンを返す。
      /// </summary>
      /// <returns>クローン。</returns>
      public override object Clone()
      {
        // Null placeholder entries are copied as null, so the clone keeps the same layout.
        ViewModel oClone = new ViewModel();
        foreach (ViewModelInfo oRowValue in this)
        {
          if (oRowValue == null)
          {
            oClone.Add(null);
          }
          else
          {
            oClone.Add(oRowValue.Clone() as ViewModelInfo);
          }
        }
        return oClone;
      }

      /// <summary>
      /// 値を返す。
      /// </summary>
      /// <param name="Settings">元値。</param>
      /// <returns>値。</returns>
      public global::TELRIVIA.MLV5.MLWatchLibrary.Application.Data.FolderSettings GetValue(global::TELRIVIA.MLV5.MLWatchLibrary.Application.Data.FolderSettings Settings)
      {
        // Builds a new FolderSettings whose FolderInfos holds a plain FolderInfo for each non-null
        // row, in grid order; the placeholder row is skipped.
        global::TELRIVIA.MLV5.MLWatchLibrary.Application.Data.FolderSettings oResult = new global::TELRIVIA.MLV5.MLWatchLibrary.Application.Data.FolderSettings();
        oResult.FolderInfos = new ArrayOfFolderInfo();
        foreach (ViewModelInfo oRowValue in this)
        {
          if (oRowValue != null)
          {
            oResult.FolderInfos.Add(oRowValue.GetValue());
          }
        }
        return oResult;
      }
      #endregion // public メソッド
    }

    #endregion // 内部クラス / 構造体
  }
}
