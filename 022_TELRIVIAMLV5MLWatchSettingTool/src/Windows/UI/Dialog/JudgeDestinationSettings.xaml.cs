/*
 * Edits an ordered list of routing entries, each pairing a key with a destination that is either
 * an installed printer or a cloud-printer entry, plus compare options and a flag recording whether
 * the entry limit was raised. The constructor wraps the passed settings in a ViewModel collection
 * of ViewModelInfo rows, sets it as both DataContext and grid source, and appends one null blank
 * row at the bottom. Command handlers add, delete and reorder rows, and the cell-editing handlers
 * turn typing into the blank row into a real entry. Most steps that change the row set take the
 * blank row out first and put it back afterwards, so it stays last and appears at most once. OK
 * validates every entry before closing, and GetData then writes the collection back into the same
 * settings object that the constructor received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.CloudPrinter.Data;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Controls;
using CheckBoxBase = TELRIVIA.MLV5.Controls.CheckBoxBase;
using ComboBoxEdit = TELRIVIA.MLV5.Controls.CustomComboBox;
using TextEdit = TELRIVIA.MLV5.Controls.TextEditBase;
using ThemedWindowBase = TELRIVIA.MLV5.Controls.ThemedWindowBase;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog
{
    /// <summary>
    /// 振り分け先一覧画面
    /// </summary>
    public partial class JudgeDestinationSettings : ThemedWindowBase
    {
        /// <summary>
        /// 追加
        /// </summary>
        public static RoutedCommand AddCommand = new RoutedCommand();

        /// <summary>
        /// 削除
        /// </summary>
        public static RoutedCommand DeleteCommand = new RoutedCommand();

        /// <summary>
        /// 上へ
        /// </summary>
        public static RoutedCommand MoveUpCommand = new RoutedCommand();
        /// <summary>
        /// 下へ
        /// </summary>
        public static RoutedCommand MoveDownCommand = new RoutedCommand();

        #region ViewModelInfo クラス定義
        /// <summary>
        /// view model class
        /// </summary>
        private class ViewModelInfo : MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo, IDXDataErrorInfo,ICloneable
        {
            #region 機能メソッド

            /// <summary>
            /// create view model
            /// </summary>
            /// <param name="JudgeDestinationInfo"> source data </param>
            /// <returns> 作成した ViewModel を返します。 </returns>
            public static ViewModelInfo Create(MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo JudgeDestinationInfo,bool IsOnline,bool IsEnableOnlineLicense)
            {
                // Copies the key, both captions and the device ID into a fresh row;
                // LastGroupFilter is then taken over as is, so the row holds the source's filter
                // object, while GetData below hands out a clone of it.
                ViewModelInfo oViewModel = new ViewModelInfo
                {
                    Key = JudgeDestinationInfo.Key,
                    PrinterCaption = JudgeDestinationInfo.PrinterCaption,
                    CloudPrinterCaption = JudgeDestinationInfo.CloudPrinterCaption,
                    CloudPrinterDeviceID = JudgeDestinationInfo.CloudPrinterDeviceID,
                };
                oViewModel.LastGroupFilter = JudgeDestinationInfo.LastGroupFilter != null ? JudgeDestinationInfo.LastGroupFilter : null;
                // The online and license flags are set before DoValidate, so this first validation
                // runs with the same flags that grdView_CellValueChanged stamps on the row before
                // each later validation.
                oViewModel.IsOnline = IsOnline;
                oViewModel.IsEnableOnlineLicense = IsEnableOnlineLicense;
                
                // Validating at creation gives rows loaded from settings their validation state
                // before the user touches them; the same call is repeated after each cell change
                // and again for every entry on OK.
                oViewModel.DoValidate();
                return oViewModel;
            }

            /// <summary>
            /// クローンを作成
            /// </summary>
            /// <returns>Obj</returns>
            public new MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo GetData()
            {
                // Builds a detached JudgeDestinationInfo for saving. The group filter is cloned,
                // so later edits to the row's filter do not reach the saved data.
                // IsEnableOnlineLicense is copied but IsOnline is not, so the saved entry keeps
                // that property's default.
                MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo oJudgeDestinationInfo
                    = new MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo
                    {
                        Key = Key,
                        PrinterCaption = PrinterCaption,
                        CloudPrinterCaption = CloudPrinterCaption,
                        CloudPrinterDeviceID = CloudPrinterDeviceID,
                        LastGroupFilter = LastGroupFilter != null ? LastGroupFilter.Clone() as GroupFilterItem : null,
                        IsEnableOnlineLicense = IsEnableOnlineLicense,
                    };
                return oJudgeDestinationInfo;
            }

            /// <summary>
            /// クローンの作成
            /// </summary>
            public override object Clone()
            {
                // ViewModel.Clone casts this result with 'as ViewModelInfo', so the base Clone
                // must return a ViewModelInfo; any other type would turn up as a null entry in the
                // cloned collection.
                return base.Clone();
            }

            #endregion

            #region IDXDataErrorInfo メンバ

            /// <summary>
            /// チェック
            /// </summary>
            /// <param name="propertyName"> プロパティ名 </param>
            /// <param name="info"> エラー情報 </param>
            void IDXDataErrorInfo.GetPropertyError(string propertyName, ErrorInfo info)
            {
                // Maps the grid's property name to the single validation type that column owns:
                // Key, PrinterCaption or CloudPrinterCaption. For any other property the list
                // stays null, and that null is what HasInvalidData receives.
                List<EnumValidateType> oValidateTypes = null;
                if (propertyName == KeyPropertyName)
                {
                    oValidateTypes = new List<EnumValidateType>()
                    {
                        EnumValidateType.Key,
                    };
                }
                else if (propertyName == PrinterCaptionPropertyName)
                {
                    oValidateTypes = new List<EnumValidateType>()
                    {
                        EnumValidateType.PrinterCaption,
                    };
                }
                else if (propertyName == CloudPrinterCaptionPropertyName)
                {
                    oValidateTypes = new List<EnumValidateType>()
                    {
                        EnumValidateType.CloudPrinterCaption
                    };
                }

                // When the column's checks pass, info is left untouched and the grid shows no
                // error marker for that cell.
                if (HasInvalidData(oValidateTypes) == false)
                {
                    return;
                }
                // All messages for the checked types are combined into one text, and it is
                // reported as a warning rather than as an error.
                SetErrorInfo(info, MLV5.MLWatchLibrary.Incident.InvalidMessageFormat.Conbine(GetInvalidMessage(oValidateTypes)), ErrorType.Warning);
            }

            /// <summary>
            /// エラーの検査
            /// </summary>
            /// <param name="info"> エラー情報 </param>
            void IDXDataErrorInfo.GetError(ErrorInfo info)
            {
            }

            /// <summary>
            /// エラー情報の設定
            /// </summary>
            /// <param name="info"> エラー情報 </param>
            /// <param name="errorText"> エラーメッセージ </param>
            /// <param name="errorType"> エラー種別 </param>
            private void SetErrorInfo(ErrorInfo info, string errorText, ErrorType errorType)
            {
                // set error info
                info.ErrorText = errorText;
                // Sets both the text and the type on the same ErrorInfo, which is how the grid
                // draws the marker and tooltip for the cell.
                info.ErrorType = errorType;
            }

            #endregion

        }
        #endregion

        #region ViewModel クラス定義

        /// <summary>
        /// View model class
        /// </summary>
        private class ViewModel : MLDataCollectionBase<ViewModelInfo>
        {
            #region メンバ変数
            /// <summary>
            /// Starts as a new instance so a collection built from null settings still returns a
            /// usable CompareOption; Create replaces it with the settings' own object, which may
            /// itself be null.
            /// </summary>
            private MLV5.MLWatchLibrary.Application.Data.CompareOption m_oCompareOption = new MLV5.MLWatchLibrary.Application.Data.CompareOption();
            /// <summary>
            /// True once the user has accepted going past OldMaxCount, or when the loaded data
            /// already holds more than OldMaxCount rows; it is written back to the settings by the
            /// dialog's GetData.
            /// </summary>
            private bool m_bIsMaxCountExtended;
            /// <summary>
            /// Used only when GetData validates the output list. Clone does not copy it, so a
            /// cloned collection holds false here.
            /// </summary>
            private bool m_bIsEnableOnlineLicense;

            #endregion

            #region 機能メソッド

            /// <summary>
            /// create view model
            /// </summary>
            /// <param name="Settings"> source data </param>
            /// <returns> 作成した ViewModel を返します。 </returns>
            public static ViewModel Create(MLV5.MLWatchLibrary.Application.Data.JudgeDestinationSettings Settings,bool IsOnline,bool IsEnableOnlineLicense)
            {
                // Null settings give an empty collection with the default compare option and both
                // flags false.
                ViewModel oViewModel = new ViewModel();

                if (Settings == null)
                {
                    return oViewModel;
                }

                // A null entry list is skipped, but the compare option and the extension flag are
                // still taken from the settings.
                if (Settings.JudgeDestinationInfos != null)
                {
                    foreach (MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo oJudgeDestinationInfo in Settings.JudgeDestinationInfos)
                    {
                        // Rows keep the source order, and that order is the priority that MoveUp
                        // and MoveDown change.
                        oViewModel.Add(ViewModelInfo.Create(oJudgeDestinationInfo,IsOnline,IsEnableOnlineLicense));
                    }

                }

                // Takes the settings' CompareOption object itself, not a copy; the dialog's
                // GetData writes the same reference back, so anything changed on it is already on
                // the source object.
                oViewModel.m_oCompareOption = Settings.CompareOption;
                oViewModel.m_bIsMaxCountExtended = Settings.IsMaxCountExtended;
                oViewModel.m_bIsEnableOnlineLicense = IsEnableOnlineLicense;




                return oViewModel;
            }

            /// <summary>
            /// Objを取得する。
            /// </summary>
            /// <returns> 作成したObjを返します。 </returns>
            public MLV5.MLWatchLibrary.Application.Data.ArrayOfJudgeDestinationInfo GetData()
            {
                // Only non-null rows are copied, so the blank row never reaches the saved list.
                // Each entry comes from ViewModelInfo.GetData, which makes a separate object for
                // it.
                MLV5.MLWatchLibrary.Application.Data.ArrayOfJudgeDestinationInfo oJudgeDestinationInfos
                    = new MLV5.MLWatchLibrary.Application.Data.ArrayOfJudgeDestinationInfo();
                foreach (ViewModelInfo oJudgeDestinationInfo in this)
                {
                    if (oJudgeDestinationInfo != null)
                    {
                        oJudgeDestinationInfos.Add(oJudgeDestinationInfo.GetData());
                    }
                }
                // The whole list is validated with the license flag captured in Create, before it
                // is handed back.
                oJudgeDestinationInfos.DoValidate(this.m_bIsEnableOnlineLicense);
                return oJudgeDestinationInfos;
            }
            #endregion
            #region 編集画面からデータソースに値を設定時に利用するメソッド
            /// <summary>
            /// Has no setter: the compare option is changed on the object itself, which is the same
            /// one held by the source settings.
            /// </summary>
            public MLV5.MLWatchLibrary.Application.Data.CompareOption CompareOption
            {
                get { return m_oCompareOption; }
            }
            /// <summary>
            /// Set by the dialog's constructor when loaded data exceeds the old limit, and by
            /// ConfirmMaxCountExtended from the user's answer.
            /// </summary>
            public bool IsMaxCountExtended
            {
                get { return m_bIsMaxCountExtended; }
                set { m_bIsMaxCountExtended = value; }
            }
            /// <summary>
            /// クローンの作成
            /// </summary>
            public override object Clone()
            {
                // Each entry is copied through ViewModelInfo.Clone, and the compare option is
                // cloned when present, so edits to the copy leave this collection's rows and
                // options unchanged.
                ViewModel oViewModel = new ViewModel();

                foreach (ViewModelInfo oViewModelInfo in this)
                {
                    oViewModel.Add(oViewModelInfo.Clone() as ViewModelInfo);
                }


                if (m_oCompareOption != null)
                {
                    oViewModel.m_oCompareOption = m_oCompareOption.Clone() as MLV5.MLWatchLibrary.Application.Data.CompareOption;
                }

                // The extension flag is copied; the license flag is not.
                oViewModel.m_bIsMaxCountExtended = m_bIsMaxCountExtended;

                return oViewModel;
            }
            #endregion 

        }
        #endregion

        #region メンバ変数

        /// <summary>
        /// Editing mode given by the caller; both entry limits below are looked up from it.
        /// </summary>
        private EnumOperateEdition m_eOperateEdition;
        /// <summary>
        /// Upper limit of entries for this editing mode, counted against MyData.Count, which
        /// includes the blank row while it is present.
        /// </summary>
        private int m_nMaxCount;
        /// <summary>
        /// Limit below MaxCount. Going past it needs the user's consent through
        /// ConfirmMaxCountExtended.
        /// </summary>
        private int m_nOldMaxCount;
        /// <summary>
        /// The caller's settings object; GetData fills it in place and returns it.
        /// </summary>
        private MLV5.MLWatchLibrary.Application.Data.JudgeDestinationSettings m_oJudgeDestinationSettings;
        /// <summary>
        /// Passed on unchanged to the cloud printer selection dialog.
        /// </summary>
        private readonly string m_sThreadId;
        /// <summary>
        /// Stamped onto every row the dialog creates or re-validates.
        /// </summary>
        private readonly bool m_bIsOnline;
        /// <summary>
        /// Decides whether the cloud printer appears as a destination, whether existing cloud
        /// entries are cleared on open, and whether their column is visible.
        /// </summary>
        private readonly bool m_bIsEnableOnlineLicense;

        #endregion
        #region コンストラクタ

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="OperateEdition"> 編集モード </param>
        /// <param name="Settings"> 振り分け先一覧情報 </param>
        public JudgeDestinationSettings(EnumOperateEdition OperateEdition, MLV5.MLWatchLibrary.Application.Data.JudgeDestinationSettings Settings, string ThreadId,bool IsOnline, bool IsEnableOnlineLicense
            )
        {
            this.m_eOperateEdition = OperateEdition;
            this.m_oJudgeDestinationSettings = Settings;
            this.m_sThreadId = ThreadId;
            this.m_bIsOnline = IsOnline;
            this.m_bIsEnableOnlineLicense = IsEnableOnlineLicense;
            // MaxCount comes from an instance method on the settings, while the old limit comes
            // from a static method that depends only on the editing mode; both are fixed for the
            // life of the dialog.
            m_nMaxCount = m_oJudgeDestinationSettings.GetJudgeDestinationInfoValidatioinMaxCount(this.m_eOperateEdition);
            m_nOldMaxCount = MLV5.MLWatchLibrary.Application.Data.JudgeDestinationSettings.GetJudgeDestinationInfoValidatioinOldMaxCount(this.m_eOperateEdition);

            // データの初期化
            this.MyData = ViewModel.Create(this.m_oJudgeDestinationSettings,this.m_bIsOnline,this.m_bIsEnableOnlineLicense);
            // Data loaded with more rows than the old limit counts as already extended, so the
            // user is not asked again. For example, with an old limit of 10 and 12 loaded entries
            // the flag becomes true. MyData is set before InitializeComponent, but the grid source
            // is only assigned afterwards, when grdCtrl exists.
            if (MyData.Count > this.m_nOldMaxCount)
            {
                // 拡張済み
                MyData.IsMaxCountExtended = true;
            }

            // 初期化
            InitializeComponent();

            // 画面表示文言を設定
            SetUiString();

            // 接続先候補を更新
            CreateDestinationItems();

            // データソースの設定
            this.grdCtrl.ItemsSource = MyData;

            // ブランクレコードの追加
            AddNullRow();

            // Without the license, entries that point at the cloud printer lose their destination.
            // The rows were already validated in Create, so the cleared values are checked at the
            // next cell change or on OK.
            if (!IsEnableOnlineLicense)
            {
                if (MyData !=null && MyData.Count > 0)
                {
                    foreach (var item in MyData)
                    {
                        if (item != null && item.PrinterCaption != null
                            && item.PrinterCaption.Equals(MLV5.MLWatchLibrary.String.DestinationCaption.DestinationCloudPrinter))
                        {
                            // Both captions are emptied and the device ID is set to -1, leaving
                            // the row with no destination.
                            item.PrinterCaption = string.Empty;
                            item.CloudPrinterCaption = string.Empty;
                            item.CloudPrinterDeviceID = -1;
                        }
                    }
                }

                // Hides the column that shows the chosen cloud printer, since no row can point at
                // one now.
                colCloudPrinterCaption.Visible = false;
                
            }
        }
        #endregion


        #region プロパティ

        /// <summary>
        /// view model
        /// </summary>
        private ViewModel MyData
        {
            // MyData is whatever DataContext holds, cast with 'as', so it reads as null when
            // DataContext holds anything else; the handlers check it for that reason.
            get { return DataContext as ViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// 最大登録数
        /// </summary>
        private int MaxCount
        {
            get
            {
                // Fixed in the constructor from the editing mode.
                return this.m_nMaxCount;
            }
        }

        private int OldMaxCount
        {
            get
            {
                return this.m_nOldMaxCount;
            }
        }
        /// <summary>
        /// Registered as a dependency property on the window, holding the choices that
        /// grdView_ShownEditor gives to the destination combo box.
        /// </summary>
        private static readonly DependencyProperty DestinationItemsProperty = DependencyProperty.Register("DestinationItems",
                typeof(List<string>),
                typeof(JudgeDestinationSettings),
                new PropertyMetadata(null)
                );
        private List<string> DestinationItems
        {
            get
            {
                // Returns null until CreateDestinationItems has run.
                return this.GetValue(DestinationItemsProperty) as List<string>;
            }
            set
            {
                this.SetValue(DestinationItemsProperty, value);
            }
        }

        #endregion



        #region パブリック メソッド


        /// <summary>
        /// 新規登録データを取得する。
        /// </summary>
        /// <returns> 新規登録データを返します。 </returns>
        public MLV5.MLWatchLibrary.Application.Data.JudgeDestinationSettings GetData()
        {
            // Changes the caller's settings object in place and returns that same object. The
            // blank row is left out because ViewModel.GetData skips nulls.
            this.m_oJudgeDestinationSettings.JudgeDestinationInfos = MyData.GetData();
            this.m_oJudgeDestinationSettings.CompareOption = MyData.CompareOption;
            this.m_oJudgeDestinationSettings.IsMaxCountExtended = MyData.IsMaxCountExtended;
            return this.m_oJudgeDestinationSettings;
        }

        #endregion

        #region プライベート メソッド

        /// <summary>
        /// 画面表示文字列を設定する。
        /// </summary>
        private void SetUiString()
        {
            // Needs InitializeComponent to have run, since every target here is a named element
            // from the markup.
            this.Title = JudgeDestinationSettingsString.Title;
            this.ctlContent.GuideText = JudgeDestinationSettingsString.GuideText;
            this.BarItemAdd.Content = JudgeDestinationSettingsString.BarItemAddContent;
            this.BarItemAdd.Description = JudgeDestinationSettingsString.BarItemAddDescription;
            this.BarItemDelete.Content = JudgeDestinationSettingsString.BarItemDeleteContent;
            this.BarItemDelete.Description = JudgeDestinationSettingsString.BarItemDeleteDescription;
            this.BarItemMoveUp.Content = JudgeDestinationSettingsString.BarItemMoveUpContent;
            this.BarItemMoveUp.Description = JudgeDestinationSettingsString.BarItemMoveUpDescription;
            this.BarItemMoveDown.Content = JudgeDestinationSettingsString.BarItemMoveDownContent;
            this.BarItemMoveDown.Description = JudgeDestinationSettingsString.BarItemMoveDownDescription;
            this.colNumber.Header = JudgeDestinationSettingsString.GridColumnNumberHeader;
            this.colKey.Header = JudgeDestinationSettingsString.GridColumnKeyHeader;
            this.colPrinterCaption.Header = JudgeDestinationSettingsString.GridColumnPrinterCaptionHeader;
            // The cloud-printer column gets an empty header.
            this.colCloudPrinterCaption.Header = string.Empty;
            this.expAdvancedSettings.Header = JudgeDestinationSettingsString.AdvancedSettingsExpanderHeader;
            this.chkIsIgnoreLeadingAndTrailingWhiteSpace.Content = JudgeDestinationSettingsString.IsIgnoreLeadingAndTrailingWhitespaceCheckBoxContent;
            this.chkIsIgnoreCase.Content = JudgeDestinationSettingsString.IsIgnoreCaseCheckBoxContent;
            this.btnAdd.Content = JudgeDestinationSettingsString.AddButtonContent;
            this.btnDelete.Content = JudgeDestinationSettingsString.DeleteButtonContent;
            this.btnUp.Content = JudgeDestinationSettingsString.MoveUpButtonContent;
            this.btnDown.Content = JudgeDestinationSettingsString.MoveDownButtonContent;
            this.btnOK.Content = JudgeDestinationSettingsString.OkButtonContent;
            this.btnCancel.Content = JudgeDestinationSettingsString.CancelButtonContent;
            this.HelpId = MLWatchUILibrary.Application.HelpIdDictionary.JudgeDestinationSettingsDialog;
        }
        /// <summary>
        /// 接続先候補を設定する。
        /// </summary>
        private void CreateDestinationItems()
        {
            // Builds a new list on each call. The cloud-printer entry goes first when licensed,
            // followed by the installed printers.
            DestinationItems = new List<string>();

            //クラウドプリント機能がONなら、候補にクラウドプリンタを追加
            if (this.m_bIsEnableOnlineLicense)
            {
                DestinationItems.Add(MLV5.MLWatchLibrary.String.DestinationCaption.DestinationCloudPrinter);
            }

            // Any exception while reading the installed printers is swallowed, leaving the list
            // with at most the cloud-printer entry.
            try
            {
                // 並び替え
                // プリンタ属性の取得
                var oEnableListQuery = from oPrinterCaption in System.Drawing.Printing.PrinterSettings.InstalledPrinters.Cast<string>()
                                       orderby oPrinterCaption
                                       select oPrinterCaption;

                // The LINQ query object is never null. Count() reads the printer list once, and
                // foreach then reads it again.
                if (oEnableListQuery != null)
                {
                    if (oEnableListQuery.Count() > 0)
                    {
                        foreach (string oEnableValues in oEnableListQuery)
                        {
                            DestinationItems.Add(oEnableValues);                            
                        }
                    }

                }

            }
            catch
            {
            }


        }
        /// <summary>
        /// メッセージを連結する
        /// </summary>
        /// <param name="InvalidNameMessage"> メッセージ </param>
        /// <returns> 連結したメッセージを返します。 </returns>
        private string BuildInvalidMessage(IEnumerable<string> InvalidNameMessage)
        {
            // A null list gives an empty string.
            if (InvalidNameMessage == null)
            {
                return string.Empty;
            }
            StringBuilder oInvalidMessage = new StringBuilder();
            foreach (string sInvalidName in InvalidNameMessage)
            {
                // Puts a newline between messages but never after the last one, so ["A","B"]
                // becomes "A", a newline, then "B".
                if (oInvalidMessage.Length > 0)
                {
                    oInvalidMessage.AppendLine();
                }
                oInvalidMessage.Append(sInvalidName);
            }

            return oInvalidMessage.ToString();
        }

        /// <summary>
        /// 最下行用レコードの追加
        /// </summary>
        /// <returns> 追加した場合 True を返します。 </returns>
        private bool AddNullRow()
        {
            // Adds the blank row only when none is present and the count is below MaxCount. At
            // full capacity no blank row exists: with MaxCount 20 and 20 entries nothing is added,
            // but after a delete leaves 19 the blank row returns as the 20th item.
            if (MyData != null
                && MyData != null)
            {
                if (MyData.Contains(null) == false)
                {
                    if (MyData.Count < this.MaxCount)
                    {
                        MyData.Add(null);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// コンテキストメニューを閉じる
        /// </summary>
        private void CloseContextMenu()
        {
            // コンテキストメニューをクローズする。
            dxbManager.CloseAllPopups();
        }


        /// <summary>
        /// 行追加の可否確認
        /// </summary>
        /// <param name="nDataCount"> データ数 </param>
        /// <returns> 可能な場合 True </returns>
        private bool CanAddNewRow(int nDataCount)
        {
            // nDataCount is the current count including the blank row. Take an old limit of 10:
            // with 10 entries plus the blank row the count is 11, and if the limit is not yet
            // extended the user is asked. Yes allows the add, while No refuses it, and the same
            // question comes back on the next attempt.
            bool bAnsewr = true;
            if (nDataCount > this.OldMaxCount)
            {
                // MaxCount拡張確認
                if (MyData.IsMaxCountExtended == false
                    && nDataCount == this.OldMaxCount + 1)
                {
                    ConfirmMaxCountExtended();
                }

                // A count above the old limit is refused whenever the extension is off, including
                // counts above OldMaxCount + 1, where no question is shown.
                if (MyData.IsMaxCountExtended == false)
                {
                    // 上限数拡張しない場合
                    bAnsewr = false;
                }
            }
            return bAnsewr;
        }

        /// <summary>
        /// 最大数の拡張確認
        /// </summary>
        private void ConfirmMaxCountExtended()
        {
            // The question shows MaxCount and the old limit. It is only called while the extension
            // is off, so the flag changes only from false to true; a No answer just sets it to
            // false again.
            if (MessageBoxBase.ShowQuestionLevelMessage(
                                string.Format(JudgeDestinationSettingsString.IsMaxCountExtended, MaxCount, this.m_nOldMaxCount),
                                MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // MaxCount拡張する
                MyData.IsMaxCountExtended = true;
            }
            else
            {
                // 拡張しない
                MyData.IsMaxCountExtended = false;
            }

        }


        #endregion

        #region イベントハンドラ

        #region カスタムセル内容表示持ち系イベント

        #region UnboundDestinationDetailイベント
        /// <summary>
        ///UnboundDestinationDetailカラムのデータ取得
        /// </summary>
        /// <param name="RowValue"> 行情報 </param>
        /// <param name="e"> イベント </param>
        private void GetUnboundDestinationDetailColumn(
                MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo RowValue,
                GridColumnDataEventArgs e)
        {
            // The column is read-only; an attempt to write through it throws.
            if (e.IsSetData)
            {
                throw new InvalidOperationException();
            }
            e.Value = GetUnboundDestinationDetailColumn(RowValue);
        }
        /// <summary>
        ///UnboundDestinationDetailカラムのデータ取得
        /// </summary>
        /// <param name="RowValue"> 行情報 </param>
        /// <returns> クラウドプリンタ名を返します。 </returns>
        private string GetUnboundDestinationDetailColumn(MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo RowValue)
        {
            // The blank row shows nothing.
            if (RowValue == null)
            {
                return string.Empty;
            }

            // The cloud printer name appears only for rows whose destination is the cloud-printer
            // entry; for ordinary printers the cell is empty.
            if(string.Equals(RowValue.PrinterCaption, MLV5.MLWatchLibrary.String.DestinationCaption.DestinationCloudPrinter) == false)
            {
                return string.Empty;
            }

            return RowValue.CloudPrinterCaption;
        }
        #endregion

        #endregion

        #region コマンドイベント

        #region 行を追加

        /// <summary>
        /// 行を追加
        /// </summary>
        /// <param name="sender"> source object </param>
        /// <param name="e"> event </param>
        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Popups and any open cell editor are closed before the row set changes.
            CloseContextMenu();
            // 編輯中の場合は編集を解除する
            if(this.grdView.ActiveEditor!=null)
            {
                this.grdView.CloseEditor();
            }

            // The count includes the blank row. Below MaxCount the extension check runs first,
            // then the grid view inserts a new row that carries the current online and license
            // flags.
            int nDataCount = MyData.Count;
            if (nDataCount < this.MaxCount)
            {
                // MaxCount以下の場合
                if (CanAddNewRow(nDataCount) == false)
                {
                    return;
                }

                ViewModelInfo oViewModel = new ViewModelInfo()
                {
                    IsOnline = this.m_bIsOnline,
                    IsEnableOnlineLicense = this.m_bIsEnableOnlineLicense
                };

                // The new row is not added to MyData here; MlTableView.InsertRow receives it
                // together with the dialog-input and Add options.
                this.grdView.InsertRow(MlTableView.EnumNewRowType.DialogInput, MlTableView.EnumInsertRowTrigger.Add, oViewModel);
            }
            else
            {
                // MaxCountを超えている場合
                if (MyData.Contains(null))
                {
                    // 空白行を削除
                    MyData.Remove(null);
                    // 行を追加
                    MyData.Add(new ViewModelInfo() {
                        IsOnline = this.m_bIsOnline,
                        IsEnableOnlineLicense = this.m_bIsEnableOnlineLicense
                    });
                }
            }
        }

        /// <summary>
        /// 行を追加可能か検査
        /// </summary>
        /// <param name="sender"> source object </param>
        /// <param name="e"> event </param>
        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled unless the window is loaded, the data and grid source are the ViewModel,
            // and the selected row is the focused row.
            e.CanExecute = false;
            if (this.IsLoaded == false)
            {
                return;
            }
            if (MyData == null)
            {
                return;
            }
            if ((this.grdCtrl.ItemsSource is ViewModel) == false)
            {
                // アイテムソースが未設定の場合
                return;
            }
            if (this.grdView.IsEqualSelectedRowFocusedRow() == false)
            {
                return;
            }

            // With a blank row present, that slot can still become an entry, so the count may
            // equal MaxCount. Take MaxCount 20: 19 entries plus the blank row give a count of 20,
            // and adding is still allowed. With 20 entries and no blank row it is not.
            bool bEmptyRow = MyData.Contains(null);
            int nDataCount = MyData.Count;
            if (bEmptyRow == false)
            {
                // 最下行が空白行でない場合
                if (nDataCount < this.MaxCount)
                {
                    // No blank row: a new row must still fit under MaxCount.
                    e.CanExecute = true;
                }
            }
            else
            {
                // 最下行が空白行の場合
                if (nDataCount <= this.MaxCount)
                {
                    // The blank row is replaced instead of added to, so the total stays within
                    // MaxCount.
                    e.CanExecute = true;
                }
            }

        }




        #endregion

        #region 行を削除
        /// <summary>
        /// 行を削除
        /// </summary>
        /// <param name="sender"> source object </param>
        /// <param name="e"> event </param>
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Popups and any open cell editor are closed before rows are removed.
            CloseContextMenu();
            // 編輯中の場合は編集を解除する
            if (this.grdView.ActiveEditor != null)
            {
                this.grdView.CloseEditor();
            }
            object oFocusKeyValue = null;
            // int.MinValue only marks the index as not yet set; only the key value is used
            // afterwards.
            int nFocusVisibleIndex = int.MinValue;

            try
            {
                List<ViewModelInfo> oViewModels = new List<ViewModelInfo>();
                // The blank row is null, so it is never passed for deletion even when selected.
                foreach (ViewModelInfo oViewModel in this.grdView.SelectedRows)
                {
                    if (oViewModel != null)
                    {
                        oViewModels.Add(oViewModel);
                    }
                }
                this.grdView.DeleteRow(oViewModels);
                // Reads the row that has focus after the delete, so focus can be restored to it.
                this.grdView.GetFocusedItem(out nFocusVisibleIndex, out oFocusKeyValue);
            }
            finally
            {
                // Runs even when the delete throws. AddNullRow brings the blank row back once the
                // count is below MaxCount, and focus is set to the row read above, or to null if
                // reading it failed.
                this.AddNullRow();
                // フォーカスを再設定
                this.grdView.SetGridFocus(oFocusKeyValue);
            }

        }
        /// <summary>
        /// 行を削除可能か検査
        /// </summary>
        /// <param name="sender"> source object </param>
        /// <param name="e"> event </param>
        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when the window is loaded, the source is the ViewModel and the grid
            // reports a selected data row.
            e.CanExecute = false;
            if (this.IsLoaded == false)
            {
                return;
            }
            if (MyData == null)
            {
                return;
            }
            if ((this.grdCtrl.ItemsSource is ViewModel) == false)
            {
                // アイテムソースが未設定の場合
                return;
            }

            // The grid decides here whether a data row, rather than only the blank row, is
            // selected.
            if (this.grdView.IsSelectedDataRow(false) == false)
            {
                // 指定なしの場合
                return;
            }

            // 削除可
            e.CanExecute = true;
        }
        #endregion

        #region 優先順位を上げる

        /// <summary>
        /// Moves the selected entry one place up in priority. RefreshData afterwards makes the
        /// number column, which is computed from visible positions, show the new order.
        /// </summary>
        private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Popups and any open cell editor are closed before the order changes.
            CloseContextMenu();
            // 編輯中の場合は編集を解除する
            if (this.grdView.ActiveEditor != null)
            {
                this.grdView.CloseEditor();
            }
            object oKeyValue;
            if (this.grdView.GetSelectedItem(out oKeyValue))
            {
                // The selected item is cast with 'as', so a value of another type reaches Up as
                // null.
                this.MyData.Up(oKeyValue as ViewModelInfo);
            }

            this.grdCtrl.RefreshData();
        }


        #endregion

        #region 優先順位を上げる可否
        private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled unless the window is loaded, the source is the ViewModel, the selected row
            // is the focused row, and a non-null item is selected.
            e.CanExecute = false;
            if (this.IsLoaded == false)
            {
                return;
            }
            if (MyData == null)
            {
                return;
            }
            if ((this.grdCtrl.ItemsSource is ViewModel) == false)
            {
                // アイテムソースが未設定の場合
                return;
            }
            if (this.grdView.IsEqualSelectedRowFocusedRow() == false)
            {
                return;
            }

            object oKeyValue;
            if (this.grdView.GetSelectedItem(out oKeyValue) == false)
            {
                return;
            }
            // The blank row is null and cannot be moved.
            if (oKeyValue == null)
            {
                return;
            }


            // The first entry is already at the top.
            if (oKeyValue.Equals(MyData[0]))
            {
                return;
            }
            e.CanExecute = true;

        }


        #endregion

        #region 優先順位を下げる

        /// <summary>
        /// Moves the selected entry one place down in priority, then refreshes the grid so the
        /// numbers follow the new order.
        /// </summary>
        private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Popups and any open cell editor are closed before the order changes.
            CloseContextMenu();
            // 編輯中の場合は編集を解除する
            if (this.grdView.ActiveEditor != null)
            {
                this.grdView.CloseEditor();
            }
            object oKeyValue;
            if (this.grdView.GetSelectedItem(out oKeyValue))
            {
                // The selected item is cast with 'as', so a value of another type reaches Down as
                // null.
                this.MyData.Down(oKeyValue as ViewModelInfo);
            }
            this.grdCtrl.RefreshData();
        }


        #endregion

        #region 優先順位を下げる可否
        private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same preconditions as MoveUpCommandCanExecute.
            e.CanExecute = false;
            if (this.IsLoaded == false)
            {
                return;
            }
            if (MyData == null)
            {
                return;
            }
            if ((this.grdCtrl.ItemsSource is ViewModel) == false)
            {
                // アイテムソースが未設定の場合
                return;
            }
            if (this.grdView.IsEqualSelectedRowFocusedRow() == false)
            {
                return;
            }

            object oKeyValue;
            if (this.grdView.GetSelectedItem(out oKeyValue) == false)
            {
                return;
            }
            if (oKeyValue == null)
            {
                return;
            }

            // The last real entry cannot move down. It sits at Count - 2 while the blank row is at
            // the end and at Count - 1 otherwise. For example, 3 entries plus the blank row give
            // Count 4, so index 2 is the last entry.
            if (MyData.Contains(null))
            {
                // 最下行が空白行の場合
                if (MyData.Count >= 2)
                {
                    if (oKeyValue.Equals(MyData[(MyData.Count - 2)]) == false)
                    {
                        e.CanExecute = true;
                    }
                }
            }
            else
            {
                // 最下行が空白行でない場合
                if (oKeyValue.Equals(MyData[MyData.Count - 1]) == false)
                {
                    e.CanExecute = true;
                }
            }


        }


        #endregion

        #endregion

        #region grdCtrl's event

        /// <summary>
        /// 非連結列のデータを設定する。
        /// </summary>
        /// <param name="sender"> source object </param>
        /// <param name="e"> event </param>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Computes the unbound cells. The number column shows the 1-based visible position, so
            // the third visible row reads 2 + 1 = 3, and the blank row shows "*". The cloud column
            // is filled only for reads, so the helper never reaches its throw from here.
            MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo oViewModel = grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo;
            if (e.Column == this.colNumber
                && e.IsGetData)
            {
                if (oViewModel != null)
                {
                    e.Value = this.grdCtrl.GetRowVisibleIndexByHandle(this.grdCtrl.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
                }
                else
                {
                    e.Value = "*";
                }
            }
            else if (e.Column == this.colCloudPrinterCaption
                && e.IsGetData)
            {
                GetUnboundDestinationDetailColumn(oViewModel, e);
            }
        }

        #endregion

        #region grdView's event
        /// <summary>
        /// エディタ表示
        /// </summary>
        /// <param name="sender"> source object </param>
        /// <param name="e"> event </param>
        private void grdView_ShownEditor(object sender, EditorEventArgs e)
        {
            // Key editors get their maximum length each time they open, taken from
            // JudgeDestinationInfo.KeyMaxLength.
            if (e.Column == this.colKey )
            {
                // キー
                DevExpress.Xpf.Editors.TextEdit oEditor = e.Editor as DevExpress.Xpf.Editors.TextEdit;
                if (oEditor != null)
                {
                    oEditor.MaxLength = MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo.KeyMaxLength;
                }

            }
            else if (e.Column == this.colPrinterCaption)
            {
                // 接続先
                DevExpress.Xpf.Editors.ComboBoxEdit oEditor = e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit;
                if (oEditor != null)
                {
                    // The destination combo gets the list built in the constructor, so printers
                    // added while the dialog is open are not offered.
                    oEditor.ItemsSource = DestinationItems;
                }
            }

        }

        /// <summary>
        ///編輯中のデータを整理する
        /// </summary>
        /// <param name="sender"> source object </param>
        /// <param name="e"> event </param>
        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Acts only while the blank row is being edited; e.Row is non-null for real entries,
            // which need no conversion. The typed value is turned into a real entry while the
            // blank row stays last.
            if (MyData == null)
            {
                return;
            }
            if (e.Row != null)
            {
                return;
            }
            // The focused row must be a data row according to the grid's row handle.
            if (MlGridView.IsDataRowHandle(this.grdView.FocusedRowHandle) == false)
            {
                // 指定なしの場合
                return;
            }

            // bNullRow and sTempEditValue hold text typed into an editor flagged
            // IgnoreIMEValidate, so it can be put back into the editor that reopens after the rows
            // change.
            bool bNullRow = false;
            string sTempEditValue = string.Empty;

            // The count includes the blank row, and CanAddNewRow may ask the user about raising
            // the limit here.
            int nDataCount = MyData.Count;
            if (nDataCount < this.MaxCount)
            {
                if (CanAddNewRow(nDataCount))
                {
                    // MaxCount以下の場合
                    int nIndex = 0;
                    ViewModelInfo oViewModel = new ViewModelInfo()
                        {
                            IsOnline = this.m_bIsOnline,
                            IsEnableOnlineLicense = this.m_bIsEnableOnlineLicense
                        };
                    // The new row is validated before insertion, so its error markers show at
                    // once.
                    oViewModel.DoValidate();
                    // Index Count - 1 is where the blank row sits. Inserting there puts the new
                    // entry just above it, so 5 entries plus the blank row give index 5, and the
                    // blank row moves to 6.
                    nIndex = MyData.Count - 1;

                    if (this.grdView.ActiveEditor != null)
                    {
                        if (this.grdView.ActiveEditor is TextEdit)
                        {
                            TextEdit oEdit = this.grdView.ActiveEditor as TextEdit;
                            if (oEdit != null && oEdit.IgnoreIMEValidate)
                            {
                                bNullRow = true;
                                sTempEditValue = oEdit.EditValue != null ? oEdit.EditValue.ToString() : string.Empty;
                            }
                        }
                        else if (this.grdView.ActiveEditor is ComboBoxEdit)
                        {
                            ComboBoxEdit oEdit = this.grdView.ActiveEditor as ComboBoxEdit;
                            if (oEdit != null && oEdit.IgnoreIMEValidate)
                            {
                                bNullRow = true;
                                sTempEditValue = oEdit.EditValue != null ? oEdit.EditValue.ToString() : string.Empty;
                            }
                        }

                    }
                    // Inserted only after the editor text was captured above.
                    MyData.Insert(nIndex, oViewModel);

                    this.grdView.ClearSelection();
                    // The new entry is selected through its row handle, so the reopened editor
                    // works on it.
                    int nRowHandle = this.grdCtrl.GetRowHandleByListIndex(nIndex);

                    this.grdView.SelectRow(nRowHandle);
                }
                else
                {
                    // Adding was refused, usually because the user declined the extension; the
                    // typed value does not become an entry.
                    if (this.grdView.ActiveEditor != null)
                    {
                        if (this.grdView.ActiveEditor is TextEdit)
                        {
                            TextEdit oEdit = this.grdView.ActiveEditor as TextEdit;
                            if (oEdit != null && oEdit.IgnoreIMEValidate)
                            {
                                bNullRow = true;
                                sTempEditValue = oEdit.EditValue != null ? oEdit.EditValue.ToString() : string.Empty;
                            }
                        }
                        else if (this.grdView.ActiveEditor is ComboBoxEdit)
                        {
                            ComboBoxEdit oEdit = this.grdView.ActiveEditor as ComboBoxEdit;
                            if (oEdit != null && oEdit.IgnoreIMEValidate)
                            {
                                bNullRow = true;
                                sTempEditValue = oEdit.EditValue != null ? oEdit.EditValue.ToString() : string.Empty;
                            }
                        }
                    }


                    // 上限数を拡張しない場合
                    if (MyData.Contains(null))
                    {
                        // 空白行を削除
                        MyData.Remove(null);
                    }
                    // With the blank row removed, Count - 1 is the last real entry; it is selected
                    // and focused before the blank row goes back at the end.
                    int nIndex = MyData.Count - 1;
                    this.grdView.ClearSelection();
                    int nRowHandle = this.grdCtrl.GetRowHandleByListIndex(nIndex);

                    this.grdView.SelectRow(nRowHandle);
                    this.grdView.FocusedRow = this.grdView.SelectedRows[0];
                    MyData.Add(null);
                }

            }
            else
            {
                // The count has reached MaxCount, so the blank row's slot becomes the final entry
                // and no blank row remains. With MaxCount 20, 19 entries plus the blank row end up
                // as 20 entries.
                if (this.grdView.ActiveEditor != null)
                {
                    if (this.grdView.ActiveEditor is TextEdit)
                    {
                        TextEdit oEdit = this.grdView.ActiveEditor as TextEdit;
                        if (oEdit != null && oEdit.IgnoreIMEValidate)
                        {
                            bNullRow = true;
                            sTempEditValue = oEdit.EditValue != null ? oEdit.EditValue.ToString() : string.Empty;
                        }
                    }
                    else if (this.grdView.ActiveEditor is ComboBoxEdit)
                    {
                        ComboBoxEdit oEdit = this.grdView.ActiveEditor as ComboBoxEdit;
                        if (oEdit != null && oEdit.IgnoreIMEValidate)
                        {
                            bNullRow = true;
                            sTempEditValue = oEdit.EditValue != null ? oEdit.EditValue.ToString() : string.Empty;
                        }
                    }
                }


                // MaxCountを超えている場合
                // 空白行を削除
                MyData.Remove(null);
                // 行を追加
                ViewModelInfo oViewModel = new ViewModelInfo()
                    {
                        IsOnline = this.m_bIsOnline,
                        IsEnableOnlineLicense = this.m_bIsEnableOnlineLicense
                    };
                // The final entry is validated before it is appended, like the inserted row above.
                oViewModel.DoValidate();
                MyData.Add(oViewModel);

                this.grdView.ClearSelection();
                // Selects the appended entry, which is now the last item.
                int nRowHandle = this.grdCtrl.GetRowHandleByListIndex(MyData.Count - 1);

                this.grdView.SelectRow(nRowHandle);
            }

            // Captured text is written back only when it is non-empty, into whichever editor
            // ShowEditor opens.
            if (bNullRow && string.IsNullOrEmpty(sTempEditValue) == false)
            {
                this.grdView.ShowEditor();
                // エディタ編輯中の場合
                if (this.grdView.ActiveEditor != null)
                {
                    this.grdView.ActiveEditor.EditValue = sTempEditValue;
                }
            }

            // Posts the editor value, refreshes the numbering and opens the editor again on the
            // focused row, so typing can go on.
            this.grdView.PostEditor();
            this.grdCtrl.RefreshData();
            this.grdView.ShowEditor();
        }


        /// <summary>
        /// データの入力チェック
        /// </summary>
        /// <param name="sender"> source object </param>
        /// <param name="e"> event </param>
        private void grdView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The blank row has no object and is skipped.
            ViewModelInfo oViewModel = e.Row as ViewModelInfo;
            if (oViewModel == null)
            {
                return;
            }
            // The flags are stamped again before validating, so every validation uses the dialog's
            // current online and license state.
            oViewModel.IsOnline = this.m_bIsOnline;
            oViewModel.IsEnableOnlineLicense = this.m_bIsEnableOnlineLicense;
            oViewModel.DoValidate();

            // refresh grid
            grdCtrl.RefreshRow(e.RowHandle);
        }


        /// <summary>
        /// A normal selection in the destination combo is posted at once, rather than when the cell
        /// loses focus, and the refresh updates the cloud-printer column. Other close modes change
        /// nothing.
        /// </summary>
        private void DestinationEdit_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                this.grdView.PostEditor();
                this.grdCtrl.RefreshData();
            }
        }


        /// <summary>
        /// The sort is applied to MyData itself through Sort, so it changes the stored priority
        /// order, not only the view. Only the key and destination columns are handled; the old sort
        /// arguments are not read.
        /// </summary>
        private void grdView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            bool bNullRow = false;
            string sErrorMessage = string.Empty;
            bool bAnsewr = true;
            try
            {
                // The blank row is null, and ordering by Key or PrinterCaption would dereference
                // it, so it is removed first and restored in the finally block.
                if (MyData.Contains(null))
                {
                    // 最下行が空白行
                    MyData.Remove(null);
                    bNullRow = true;
                }
                if (oNewSortedColumn == this.colKey)
                {
                    // キーでソートを行う
                    if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Ascending)
                    {
                        // 昇順
                        var oTemps = from oSortItem in MyData
                                     orderby oSortItem.Key
                                     select oSortItem;
                        // LINQ ordering uses the default string comparer; in ascending order null
                        // keys come first.
                        bAnsewr=MyData.Sort(oTemps.ToList(), out sErrorMessage);
                    }
                    else if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Descending)
                    {
                        // 降順
                        var oTemps = from oSortItem in MyData
                                     orderby oSortItem.Key descending
                                     select oSortItem;
                        bAnsewr = MyData.Sort(oTemps.ToList(), out sErrorMessage);
                    }
                }
                else if (oNewSortedColumn == this.colPrinterCaption)
                {
                    // 接続先でソートを行う
                    if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Ascending)
                    {
                        // 昇順
                        var oTemps = from oSortItem in MyData
                                     orderby oSortItem.PrinterCaption
                                     select oSortItem;
                        bAnsewr = MyData.Sort(oTemps.ToList(), out sErrorMessage);
                    }
                    else if (oNewSortedColumn.MlSortOrder == EnumSortOrder.Descending)
                    {
                        // 降順
                        var oTemps = from oSortItem in MyData
                                     orderby oSortItem.PrinterCaption descending
                                     select oSortItem;
                        bAnsewr = MyData.Sort(oTemps.ToList(), out sErrorMessage);
                    }
                }
                // When Sort reports failure, its message is shown as a warning.
                if (bAnsewr == false)
                {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage, MessageBoxButton.OK);
                }
            }
            finally
            {
                // The blank row is restored only if one was removed above and none has been added
                // since.
                if (bNullRow)
                {
                    if (MyData.Contains(null) == false)
                    {
                        // 最下行に空白行
                        MyData.Add(null);
                    }
                }
            }
        }
        #endregion

        #endregion


        #region ベースイベント


        #region OKボタンクリック
        /// <summary>
        /// OKボタンクリック
        /// </summary>
        /// <param name="sender"> source object </param>
        /// <param name="e"> event </param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The blank row is removed so the count check and the loop see only entries; the
            // finally block puts it back, even after Close(). That is harmless for saving, since
            // GetData skips null rows.
            bool bAddNullRowKey = false;
            try
            {
                if (MyData.Contains(null))
                {
                    // 最下行が空白行の場合は空白行を削除する。
                    MyData.Remove(null);
                    bAddNullRowKey = true;
                }

                // Counts above MaxCount are rejected with a warning, and the dialog stays open.
                if (this.MaxCount < MyData.Count)
                {
                    // 上限数を超えている場合
                    MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(MLV5.MLWatchLibrary.String.InvalidMLWatchSettings.JudgeDestinationSettingsJudgeDestinationInfoCountOutOfRange, MessageBoxButton.OK);
                    // 再フォーカス
                    Keyboard.Focus(this.grdView);
                    return;
                }

                foreach (ViewModelInfo oViewModelInfo in MyData)
                {
                    if (oViewModelInfo == null)
                    {
                        continue;
                    }
                    // Validation stops at the first invalid entry. Its messages are joined one per
                    // line, and focus goes to the first failing column, checked in order Key,
                    // PrinterCaption, CloudPrinterCaption, or to the number column when none of
                    // these fails.
                    if (oViewModelInfo.DoValidate() == false)
                    {
                        // バリエーションNG
                        TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(BuildInvalidMessage(oViewModelInfo.GetInvalidMessage()), MessageBoxButton.OK);
                        MlGridColumn oFocusColumn = this.colNumber;
                        if(oViewModelInfo.HasInvalidData(new List<MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo.EnumValidateType>() { MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo.EnumValidateType.Key }))
                        {
                            oFocusColumn = this.colKey;
                        }
                        else if (oViewModelInfo.HasInvalidData(new List<MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo.EnumValidateType>() { MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo.EnumValidateType.PrinterCaption }))
                        {
                            oFocusColumn = this.colPrinterCaption;
                        }
                        else if (oViewModelInfo.HasInvalidData(new List<MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo.EnumValidateType>() { MLV5.MLWatchLibrary.Application.Data.JudgeDestinationInfo.EnumValidateType.CloudPrinterCaption }))
                        {
                            oFocusColumn = this.colCloudPrinterCaption;
                        }
                        // 再フォーカス
                        Keyboard.Focus(this.grdView);
                        // The editor is opened only when the grid could focus the failing row.
                        if (this.grdView.SetGridFocus(oViewModelInfo))
                        {
                            this.grdView.FocusedColumn = oFocusColumn;
                            this.grdView.ShowEditor();
                        }
                        return;
                    }
                }

                // Reached only when every entry is valid; the caller is expected to call GetData
                // after the dialog returns true.
                DialogResult = true;
                Close();
            }
            finally
            {
                if (bAddNullRowKey)
                {
                    // 最下行を空白行に戻す
                    if (MyData.Contains(null) == false)
                    {
                        MyData.Add(null);
                    }
                }
            }
        }

        #endregion


        #region helpボタンクリック
        /// <summary>
        /// helpボタンクリック
        /// </summary>
        /// <param name="sender"> source object </param>
        /// <param name="e"> event </param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from opening help is shown as a warning instead of being passed
                // on.
                HelpInfo.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK);
            }
        }

        #endregion


        #endregion

        /// <summary>
        /// Lets the user pick a cloud printer for the selected row. Without a selection, or with
        /// the blank row selected, nothing happens.
        /// </summary>
        private void MLFileDestinationEditForCloudPrinter_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            GroupFilterItem oGroupFilterItem;
            SelectPrinterParam oSelectPrinterParam;

            var oViewModel = this.grdCtrl.SelectedItem as ViewModelInfo;
            if(oViewModel == null)
            {
                return;
            }

            // The row's last group filter is passed by reference, so the selection dialog can
            // start from it and hand back a changed one.
            oGroupFilterItem = oViewModel.LastGroupFilter;                        
            if (Controller.ShowSelectCloudPrinterDialog(
                    null,
                    m_sThreadId,
                    ref oGroupFilterItem,
                    out oSelectPrinterParam)
                != EnumResult.OK)
            {
                // Any result other than OK leaves the row unchanged.
                return;
            }

            // The caption is composed from the printer name and its group name, and the device ID
            // is taken from the same selection.
            oViewModel.CloudPrinterCaption = MLV5.MLWatchLibrary.Application.Controller.GetCloudPrinterCaption(
                oSelectPrinterParam.CloudPrinterName, oSelectPrinterParam.CloudPrinterGroupName);
            oViewModel.CloudPrinterDeviceID = oSelectPrinterParam.CloudPrinterDeviceID;

            // A null filter from the dialog keeps the row's earlier filter.
            if(oGroupFilterItem != null)
            {
                oViewModel.LastGroupFilter = oGroupFilterItem;
            }

            // Posting and refreshing make the unbound cloud column show the new caption right
            // away.
            this.grdView.PostEditor();
            this.grdCtrl.RefreshData();
        }
    }
}
