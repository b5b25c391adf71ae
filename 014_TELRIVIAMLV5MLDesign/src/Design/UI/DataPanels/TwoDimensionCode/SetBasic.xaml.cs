/*
 * Basic-settings panel for a two-dimensional code object that edits a TwoDimensionCode instance
 * held as the DataContext and exposed as MyData. Assigning MyData runs ShowInitial, which resets
 * the parent's description area, remembers the current object name, rebuilds the format-type list
 * from the printer's symbols, shows either the paste grid or the variable grid, and asks the
 * parent panel for the matching detail panel. Each editor's Updating and Updated events are
 * forwarded to the parent's UpdatingData and UpdatedData, but only once the control is loaded.
 * UpdatedData is also held back while m_bDataContextChanged is false, which is from a DataContext
 * change until ShowInitial finishes. Validation runs only while keyboard focus is inside the
 * panel, and focus changes switch the description text shown by the parent.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.Data.Base;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Variable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.TwoDimensionCode
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 2次元コードの基本設定パネルクラス
    /// </summary>
    public partial class SetBasic : PanelContentBase
    {
        /// <summary>
        /// 定数
        /// </summary>
        class Const
        {
            /// <summary>
            /// Const holds only length limits and key strings used by the handlers below: the
            /// ValidateToolTip keys go through GetString to build validation messages, and the
            /// Description title and content pairs go to ShowDescription when a field gains focus.
            /// </summary>
            public Const() { }

            /// <summary>
            /// 入力値の仕様
            /// </summary>
            internal struct InputData
            {
                /// <summary>
                /// データの長さ
                /// </summary>
                internal struct Length
                {
                    /// <summary>
                    /// 最小長
                    /// </summary>
                    internal const int Min = 0;

                    /// <summary>
                    /// 最大長
                    /// </summary>
                    internal const int Max = 9999;
                }
            }

            /// <summary>
            /// オブジェクト名の仕様
            /// </summary>
            internal struct ObjectName
            {
                /// <summary>
                /// オブジェクト名の長さ
                /// </summary>
                internal struct Length
                {
                    /// <summary>
                    /// 最小長
                    /// </summary>
                    internal const int Min = 1;

                    /// <summary>
                    /// 最大長
                    /// </summary>
                    internal const int Max = 128;
                }
            }

            /// <summary>
            /// 入力チェックメッセージ
            /// </summary>
            internal struct ValidateToolTip
            {
                /// <summary>
                /// オブジェクト名
                /// </summary>
                internal const string ObjectName = "ObjectName.ValidateToolTip";

                /// <summary>
                /// 可変名称
                /// </summary>
                internal const string VariableName = "VariableName.ValidateToolTip";

                /// <summary>
                /// 貼り付けデータ
                /// </summary>
                internal const string PasteData = "PasteData.ValidateToolTip";

                /// <summary>
                /// 項目名
                /// </summary>
                internal const string VariablePrefix = "VariablePrefix.ValidateToolTip";

                /// <summary>
                /// 項目名
                /// </summary>
                internal const string VariableSuffix = "VariableSuffix.ValidateToolTip";
            }

            /// <summary>
            /// サマリー/説明
            /// </summary>
            internal struct Description
            {
                /// <summary>
                /// オブジェクト名
                /// </summary>
                internal struct ObjectName
                {
                    /// <summary>
                    /// 見出し
                    /// </summary>
                    internal const string Title = "ObjectName.DescriptionTitle";

                    /// <summary>
                    /// 内容
                    /// </summary>
                    internal const string Content = "ObjectName.DescriptionContent";
                }

                /// <summary>
                /// データ種別
                /// </summary>
                internal struct DataType
                {
                    /// <summary>
                    /// 見出し
                    /// </summary>
                    internal const string Title = "DataType.DescriptionTitle";

                    /// <summary>
                    /// 内容
                    /// </summary>
                    internal const string Content = "DataType.DescriptionContent";
                }

                /// <summary>
                /// 貼り付けデータ
                /// </summary>
                internal struct PasteData
                {
                    /// <summary>
                    /// 見出し
                    /// </summary>
                    internal const string Title = "PasteData.DescriptionTitle";

                    /// <summary>
                    /// 内容
                    /// </summary>
                    internal const string Content = "PasteData.DescriptionContent";
                }

                /// <summary>
                /// 可変名称
                /// </summary>
                internal struct VariableName
                {
                    /// <summary>
                    /// 見出し
                    /// </summary>
                    internal const string Title = "VariableName.DescriptionTitle";

                    /// <summary>
                    /// 内容
                    /// </summary>
                    internal const string Content = "VariableName.DescriptionContent";
                }

                /// <summary>
                /// 項目名
                /// </summary>
                internal struct VariablePrefix
                {
                    /// <summary>
                    /// 見出し
                    /// </summary>
                    internal const string Title = "VariablePrefix.DescriptionTitle";

                    /// <summary>
                    /// 内容
                    /// </summary>
                    internal const string Content = "VariablePrefix.DescriptionContent";
                }

                /// <summary>
                /// 項目名
                /// </summary>
                internal struct VariableSuffix
                {
                    /// <summary>
                    /// 見出し
                    /// </summary>
                    internal const string Title = "VariableSuffix.DescriptionTitle";

                    /// <summary>
                    /// 内容
                    /// </summary>
                    internal const string Content = "VariableSuffix.DescriptionContent";
                }

                /// <summary>
                /// 前後のスペース削除
                /// </summary>
                internal struct IsRemoveTrailingSpaces
                {
                    /// <summary>
                    /// 見出し
                    /// </summary>
                    internal const string Title = "IsRemoveTrailingSpaces.DescriptionTitle";

                    /// <summary>
                    /// 内容
                    /// </summary>
                    internal const string Content = "IsRemoveTrailingSpaces.DescriptionContent";
                }

                /// <summary>
                /// 2次元フォーマット
                /// </summary>
                internal struct TwoDimensionCodeType
                {
                    /// <summary>
                    /// 見出し
                    /// </summary>
                    internal const string Title = "TwoDimensionCodeType.DescriptionTitle";

                    /// <summary>
                    /// 内容
                    /// </summary>
                    internal const string Content = "TwoDimensionCodeType.DescriptionContent";
                }
            }
        }

        #region フィールド

        /// <summary>
        /// この子コントロールの親パネル
        /// </summary>
        private Panel m_oParentPanel;

        /// <summary>
        /// データコンテキストの変更が検知されたか
        /// </summary>
        private bool m_bDataContextChanged;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oParentPanel">親パネル</param>
        public SetBasic(Panel oParentPanel) : base(oParentPanel)
        {
            // InitializeComponent must run first because it creates the XAML-declared editors
            // (txtObjectName, drpDataType, grdPaste and the rest) that the other members use.
            InitializeComponent();
            // The parent panel is kept for the whole lifetime of the control, because description
            // display, detail-panel switching, undo buffers and the UpdatingData/UpdatedData
            // bracket all go through it.
            this.m_oParentPanel = oParentPanel;
            // The data-type choices are built once per instance from the EnumDataType members
            // through their display-string attributes, so they never depend on the printer.
            this.DataTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumDataType));
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// このコントロールの設定値
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode MyData
        {
            // Yields null when the DataContext is absent or is not a TwoDimensionCode, which is
            // why the handlers test MyData for null before using it.
            get { return this.DataContext as TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode; }
            set
            {
                // The DataContext is set before ShowInitial runs, so ShowInitial reads the new
                // data; ShowInitial also sets m_bDataContextChanged back to true in its finally
                // block.
                this.DataContext = value;
                this.ShowInitial();
            }
        }

        /// <summary>
        /// データ種別の一覧
        /// </summary>
        public static readonly DependencyProperty DataTypeItemsProperty = DependencyProperty.Register("DataTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic), new PropertyMetadata(null));
        /// <summary>
        /// Bindable list of data-type choices; the setter is private and is only used by the
        /// constructor.
        /// </summary>
        public List<ComboBoxEditItem> DataTypeItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(DataTypeItemsProperty); }
            private set { SetValue(DataTypeItemsProperty, value); }
        }

        /// <summary>
        /// 2次元フォーマットタイプの一覧
        /// </summary>
        public static readonly DependencyProperty TwoDimensionCodeTypeItemsProperty = DependencyProperty.Register("TwoDimensionCodeTypeItems", typeof(List<Symbol>), typeof(SetBasic), new PropertyMetadata(null));
        /// <summary>
        /// Bindable list of two-dimensional format symbols. When symbols are available,
        /// ShowUpdatePrinter and SetSymbolsFilter assign a new list. The paths without symbols
        /// empty the current list in place with Clear.
        /// </summary>
        public List<Symbol> TwoDimensionCodeTypeItems
        {
            get { return (List<Symbol>)GetValue(TwoDimensionCodeTypeItemsProperty); }
            private set { SetValue(TwoDimensionCodeTypeItemsProperty, value); }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// コントロールにフォーカスを移動させます。
        /// </summary>
        public override void SetFocus()
        {
            // The object name editor is the first field to receive focus.
            this.txtObjectName.Focus();
        }

        /// <summary>
        /// この子パネルの設定値がパネルの設定更新に伴って変更する場合の処理
        /// DataPanelCollection の DataPanelPropertyChanged() から実行される。
        /// </summary>
        /// <param name="sPropertyName">プロパティ名</param>
        public override void OnDesignSettingsChanged(string sPropertyName)
        {
            // The symbol list depends only on the printer, so only model and DPM changes rebuild
            // it; all other design settings are ignored here.
            if (sPropertyName == "PrinterModel" ||
                sPropertyName == "PrinterDpm")
            {
                this.ShowUpdatePrinter();
            }
        }

        /// <summary>
        /// Reacts to property changes of MyData by name. nameof yields only the member name, for
        /// example "Name" or "DataType", so the comparisons match plain property names.
        /// </summary>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // Changes that arrive before XAML initialization is complete are dropped.
            if (!this.IsInitialized) { return; };

            // For a rename, the previous name kept in BeforeObjectName and the new name are both
            // passed to UpdateGroupingObjectName. BeforeObjectName is then advanced so the next
            // rename reports the right old name.
            if (sPropertyName == nameof(this.MyData.Name))
            {
                // オブジェクト名
                Manager.Design.UpdateGroupingObjectName(this.BeforeObjectName, this.MyData.Name);
                // Without this step, a second rename would pass the name from before the first
                // rename as the old name.
                this.BeforeObjectName = this.MyData.Name;
            }
            else if (sPropertyName == nameof(this.MyData.DataType))
            {
                // データ種別
                if (this.MyData.DataType == EnumDataType.Paste &&
                    this.MyData.VariableNumber != null)
                {
                    // 貼り付けデータになったときは可変番号を０にしておく
                    this.MyData.VariableNumber.Number = 0;
                }
                // When switching to Paste, the variable number is reset to 0 (only if a
                // VariableNumber object exists), and then the grids are toggled to match the new
                // type.
                this.ShowUpdateDataType();
            }
            else if (sPropertyName == nameof(this.MyData.TwoDimensionCodeType))
            {
                // 2次元フォーマットタイプ
                this.ShowUpdateTwoDimensionCodeType();
            }
        }

        /// <summary>
        /// 初期表示します。
        /// </summary>
        private void ShowInitial()
        {
            // Any exception goes to HandleException without the focus flag. The finally block sets
            // m_bDataContextChanged to true even on the early return taken before initialization,
            // so UpdatedData is allowed again after every DataContext assignment.
            try
            {
                if (!this.IsInitialized) { return; };

                // Puts the parent's description area back to its default text for the newly shown
                // object.
                this.m_oParentPanel.ShowDescription();
                // Records the loaded name as the baseline that OnDataPropertyChanged passes as the
                // old name on the first rename.
                this.BeforeObjectName = this.MyData.Name;
                // The order is printer symbols, then data-type grids, then the detail panel, so
                // the format combo has its items before the detail panel for the current type is
                // requested.
                this.ShowUpdatePrinter();
                this.ShowUpdateDataType();
                this.ShowUpdateTwoDimensionCodeType();
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
            finally { this.m_bDataContextChanged = true; }
        }

        /// <summary>
        /// 2次元フォーマットタイプを更新します。
        /// </summary>
        private void ShowUpdatePrinter()
        {
            // Rebuilds TwoDimensionCodeTypeItems from the printer's dimension symbols, narrowing
            // the list for older ML file versions or for certain printer models.
            try
            {
                if (!this.IsInitialized) { return; };

                PrinterInfo oPrinterInfo = Manager.Design.PrinterInfo;
                // With no printer information the list is emptied and no filter is considered.
                if (oPrinterInfo == null)
                {
                    this.TwoDimensionCodeTypeItems.Clear();
                    return;
                }

                // 再表示用にシンボル文字を取得しておく。
                Symbol[] oSymbols = oPrinterInfo.GetSymbols(EnumSymbolGroup.Dimension);
                // The model is null when the printer has no Device, and then neither model
                // comparison matches.
                string sModel = oPrinterInfo.Device?.Model;

                // A null symbol array empties the list, the same as having no printer.
                if (oSymbols == null)
                {
                    this.TwoDimensionCodeTypeItems.Clear();
                }
                else if ( !Manager.File.IsMLFileVersionAtLeast( 4)								// MLV3/4 については表示を制限する
					|| ( !Manager.File.IsMLFileVersionAtLeast( 5) &&                            // ML5 と PW4NX-J   は表示を制限する
							( sModel == "PW4NX-J" || sModel == "PW4NX" ) )                      // ML6 と PW4NX     は表示を制限する
                    || ( !Manager.File.IsMLFileVersionAtLeast( 7) &&							// ML7 と V10NX J/U は表示を制限する  ※ID-P5740 Start/End
							Library.CompatibleMLV6Ver7rMQRSupportPrinter.Contains( sModel ) ) ) // ※互換モードかつ rMQR 対象プリンタ
                {
                    // 設定ファイルがＭＬ３の場合、
                    // パネルに表示される　2次元コード→2次元フォーマットタイプ　では、
                    // rMQR、SUPERCODEを表示できない。

                    // フィルタ
                    this.SetSymbolsFilter(oSymbols);
                }
                else
                {
                    // The unfiltered case copies all symbols into a new list, which replaces the
                    // bound value.
                    this.TwoDimensionCodeTypeItems = oSymbols.ToList();
                }
            }
            catch (Exception ex)
            {
                // Passes whether focus is inside this control as HandleException's second
                // argument, unlike the other handlers, which pass false.
                this.HandleException(ex, this.IsKeyboardFocusWithin);
            }
        }

        /// <summary>
        /// データ種別のUI表示を更新します。
        /// </summary>
        private void ShowUpdateDataType()
        {
            // Only Paste and Variable change the grids; any other DataType value leaves both grid
            // visibilities as they were.
            if (this.MyData == null) { return; };

            switch (this.MyData.DataType)
            {
                case EnumDataType.Paste:
                    // 貼り付けデータ
                    this.grdPaste.Visibility = Visibility.Visible;

                    // 可変名称と項目名・接頭語・接尾語・区切り文字
                    this.grdVariable.Visibility = Visibility.Collapsed;
                    break;

                case EnumDataType.Variable:
                    // 可変名称と項目名・接頭語・接尾語・区切り文字
                    this.grdVariable.Visibility = Visibility.Visible;

                    // 貼り付けデータ
                    this.grdPaste.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// 2次元フォーマットタイプのUI表示を更新します。
        /// </summary>
        private void ShowUpdateTwoDimensionCodeType()
        {
            // The parent chooses and shows the detail panel from the current TwoDimensionCodeType
            // value. Exceptions are routed to HandleException and are not rethrown.
            try
            {
                // 2次元フォーマットタイプの細部のパネルを表示
                this.m_oParentPanel.SetDetailContent(this.MyData.TwoDimensionCodeType);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        /// <summary>
        /// 取得したシンボルから、既知の問題のシンボルを除いたItemsを再表示する。 
        /// </summary>
        private void SetSymbolsFilter(Symbol[] oSymbols)
        {
            // Removes every symbol whose SymbolBasic.Type is RmQr. Although the comments also
            // mention SUPERCODE, this predicate excludes only RmQr.
            Predicate<Symbol> oComboBoxFilter = null;
            // Works on a list copy of the array; the null check in ShowUpdatePrinter guarantees a
            // non-null array here.
            List<Symbol> oFilteredTwoDimensionCodeTypeItems = oSymbols.ToList();

            // 設定ファイルがＭＬ３の場合、
            // パネルに表示される　2次元コード→2次元フォーマットタイプ　では、
            // rMQR、SUPERCODEを表示できない。

            // rMQR、SUPERCODEを表示できない。
            oComboBoxFilter = (o) => o.SymbolBasic.Type != EnumSymbolTypes.RmQr; // ※ID-P5740 Start/End

            // フィルタをパネルの　2次元フォーマットタイプif に適用
            if (oComboBoxFilter != null)
            {
                // Worked example: input [A, RmQr, B] becomes [A, B], keeping the original order.
                oFilteredTwoDimensionCodeTypeItems = oFilteredTwoDimensionCodeTypeItems.Where(o => oComboBoxFilter(o)).ToList();
            }

            // Assigning a new list raises the dependency property change so the combo box rebinds.
            this.TwoDimensionCodeTypeItems = oFilteredTwoDimensionCodeTypeItems;
        }

        /// <summary>
        /// 基本設定データ更新開始宣言
        /// </summary>
        private void SetBasicUpdating()
        {
            // Opens the parent's update bracket only after the control is loaded, so value changes
            // that arrive before loading start no update.
            if (this.IsLoaded)
            {
                this.m_oParentPanel.UpdatingData();
            }
        }

        /// <summary>
        /// 基本設定データの更新終了宣言
        /// </summary>
        private void SetBasicUpdated()
        {
            // Closes the bracket only when loaded and when m_bDataContextChanged is true. Changes
            // arriving after UserControlDataContextChanged and before ShowInitial's finally block
            // do not reach UpdatedData.
            if (this.IsLoaded && this.m_bDataContextChanged)
            {
                this.m_oParentPanel.UpdatedData();
            }
        }

        #endregion

        #region イベント
        /// <summary>
        /// データコンテキスト変更済フラグの変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the flag here, together with setting it in ShowInitial's finally block,
            // marks the window in which SetBasicUpdated and the other Updated handlers skip
            // UpdatedData.
            this.m_bDataContextChanged = false;
        }

        #region オブジェクト名
        /// <summary>
        /// オブジェクト名のValidateイベントのハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtObjectName_Validate(object sender, ValidationEventArgs e)
        {
            // Without data there is nothing to compare against, so the value is neither accepted
            // nor rejected here.
            if (this.MyData == null) { return; };

            // Checks run only while focus is inside this panel; values arriving while focus is
            // elsewhere are left with the validation state they already have.
            if (this.IsKeyboardFocusWithin)
            {
                try
                {
                    // 入力値の確認
                    string sMessage;
                    // The name must be 1 to 128 characters long. Unlike paste data, any result
                    // other than OK fails, so an EmptyOK result is rejected here.
                    if (LibUI.ValidateString(
                        e.Value, false, Const.ObjectName.Length.Min, Const.ObjectName.Length.Max, EnumValidateType.None,
                        this.GetString(Const.ValidateToolTip.ObjectName), out sMessage) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sMessage, ErrorType.Warning);
                    }
                    else
                    {
                        // コードチェック
                        e.IsValid = true;
                        // Checks run in this order: the space check, then acceptance of an
                        // unchanged name, then the uniqueness lookup. The object's own current
                        // name therefore passes without the IsExistsObjectName lookup.
                        if (Manager.Design.IsSpaceObjectName(e.Value.ToString(), out sMessage))
                        {
                            e.IsValid = false;
                            e.SetError(sMessage, ErrorType.Warning);
                        }
                        else if (!string.IsNullOrEmpty(this.MyData.Name) && this.MyData.Name.Equals(e.Value.ToString()))
                        {
                            // オブジェクト名が変更されていない時は、Falseにしない
                            e.IsValid = true;
                            return;
                        }
                        else if (Manager.Design.IsExistsObjectName(e.Value.ToString(), out sMessage) == EnumExistsResult.Exist)
                        {
                            e.IsValid = false;
                            e.SetError(sMessage, ErrorType.Warning);
                        }
                        else
                        {
                            e.IsValid = true;
                        }
                    }
                }
                catch (Exception ex) { this.HandleException(ex, false); }
            }
        }

        /// <summary>
        /// オブジェクト名のUpdatingイベントのハンドラ
        /// Updateが完了するより前に発行されます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtObjectName_Updating(object sender, EventArgs e)
        {
            // Name edits share SetBasicUpdating and SetBasicUpdated with the other text fields, so
            // every edit is bracketed the same way.
            this.SetBasicUpdating();
        }

        /// <summary>
        /// オブジェクト名のUpdatedイベントのハンドラ
        /// Updateが完了した後に発行されます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtObjectName_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #region データ種別
        /// <summary>
        /// データ種別のUpdatingイベントのハンドラ
        /// Updateが完了するより前に発行されます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpDataType_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// データ種別のUpdatedイベントのハンドラ
        /// Updateが完了した後に発行されます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpDataType_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// データ種別のSourceUpdatedイベントのハンドラ
        /// MyDataを更新した後に発行されます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpDataType_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Handles only bindings whose target is a ComboBoxEditEx. The parent's undo buffer
            // info is read here to pass its BufferItem to DesignChanged.
            if (e.TargetObject is ComboBoxEditEx oView)
            {
                // Undo/Redo バッファに追加
                Design.Manager.DesignUndoBufferInfo oUndoBuffer = this.m_oParentPanel.DesignUndoBufferInfo;

                // For any value other than Variable the design change is reported at once. When
                // Variable is selected, nothing is reported here.
                if (!oView.SelectedValue.Equals(EnumDataType.Variable))
                {
                    // 「可変」以外が選択された場合は、
                    // ここで後段の処理Manager.Input.DesignChanged()を実行する。
                    Manager.Input.DesignChanged(oUndoBuffer.BufferItem);
                }
            }
        }

        /// <summary>
        /// 可変名称のDefaultButtonClickイベントのハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bteVariableName_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // 可変名称選択ウィンドウ表示
            if (this.MyData == null) { return; };

            // Unlike the field handlers, this calls UpdatingData directly, without the IsLoaded
            // check, and keeps the returned undo buffer info for DesignChanged and Regist below.
            Design.Manager.DesignUndoBufferInfo oUndoBuffer = this.m_oParentPanel.UpdatingData();

            SelectVariableItem oSelected;
            // The reference passed to the selection window is derived from the current reference
            // and number.
            EnumVariableReference eReference = Manager.Variable.GetSelectVariableReferrence(this.MyData.VariableReference, this.MyData.VariableNumber);
            // Only an OK result with a non-null selection goes on; otherwise the undo buffer is
            // neither changed nor registered here.
            if (Manager.Variable.SelectVariable(eReference, this.MyData.VariableNumber, this, out oSelected, EnumVariableAddType.All) == EnumResult.OK)
            {
                if (oSelected != null)
                {
                    // object.Equals also covers a null VariableNumber. DesignChanged is called
                    // only if the number or the reference differs, but Regist runs for every
                    // returned selection, even an unchanged one.
                    if (!object.Equals(this.MyData.VariableNumber, oSelected.VariableItem.Number) ||
                        !(this.MyData.VariableReference).Equals(oSelected.VariableReference))
                    {
                        this.MyData.VariableNumber = oSelected.VariableItem.Number;
                        this.MyData.VariableReference = oSelected.VariableReference;
                        Manager.Input.DesignChanged(oUndoBuffer.BufferItem);
                    }
                    oUndoBuffer.Regist();
                }
            }
        }
        #endregion

        #region 貼り付けデータ
        /// <summary>
        /// 貼り付けデータのValidateイベントのハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPasteData_Validate(object sender, ValidationEventArgs e)
        {
            // Without data the paste value is left unchecked.
            if (this.MyData == null) { return; };

            if (this.IsKeyboardFocusWithin)
            {
                try
                {
                    // 入力スペースなし
                    string sMessage;
                    // Paste data may be 0 to 9999 characters long, and EmptyOK is accepted as well
                    // as OK, so blank paste data is valid.
                    EnumValidateResult eResult = LibUI.ValidateString(
                        e.Value, true, Const.InputData.Length.Min, Const.InputData.Length.Max, EnumValidateType.None,
                        this.GetString(Const.ValidateToolTip.PasteData), out sMessage);

                    if (eResult != EnumValidateResult.OK && eResult != EnumValidateResult.EmptyOK)
                    {
                        e.IsValid = false;
                        e.SetError(sMessage, ErrorType.Warning);
                    }
                    else
                    {
                        // チェック成功
                        e.IsValid = true;
                    }
                }
                catch (Exception ex) { this.HandleException(ex, false); }
            }
        }

        /// <summary>
        /// 貼り付けデータのUpdatingイベントのハンドラ
        /// Updateが完了するより前に発行されます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPasteData_Updating(object sender, System.EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// 貼り付けデータのUpdatedイベントのハンドラ
        /// Updateが完了した後に発行されます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPasteData_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #region 項目名
        /// <summary>
        /// 項目名のValidateイベントのハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtVariablePrefix_Validate(object sender, ValidationEventArgs e)
        {
            // The prefix follows the same rule as paste data (0 to 9999 characters, blank allowed)
            // and differs only in its message key.
            if (this.MyData == null) { return; }

            if (this.IsKeyboardFocusWithin)
            {
                try
                {
                    // 入力スペースなし
                    string sMessage;
                    EnumValidateResult eResult = LibUI.ValidateString(
                        e.Value, true, Const.InputData.Length.Min, Const.InputData.Length.Max, EnumValidateType.None,
                        this.GetString(Const.ValidateToolTip.VariablePrefix), out sMessage);

                    if (eResult != EnumValidateResult.OK && eResult != EnumValidateResult.EmptyOK)
                    {
                        e.IsValid = false;
                        e.SetError(sMessage, ErrorType.Warning);
                    }
                    else
                    {
                        // チェック成功
                        e.IsValid = true;
                    }
                }
                catch (Exception ex)
                {
                    // Errors while validating are passed to HandleException, and e.IsValid keeps
                    // whatever value it had when the exception was thrown.
                    this.HandleException(ex, false);
                }
            }
        }

        #region 項目名：Updating / Updated
        /// <summary>
        /// 項目名のUpdatingイベントのハンドラ
        /// Updateが完了するより前に発行されます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtVariablePrefix_Updating(object sender, System.EventArgs e)
        {
            // The prefix edit opens the same update bracket as the other fields.
            this.SetBasicUpdating();
        }

        /// <summary>
        /// 項目名のUpdatedイベントのハンドラ
        /// Updateが完了した後に発行されます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtVariablePrefix_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #endregion

        #region 項目名
        /// <summary>
        /// 項目名のValidateイベントのハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtVariableSuffix_Validate(object sender, ValidationEventArgs e)
        {
            // The suffix follows the same length and blank rules as the prefix and paste data and
            // differs only in its message key.
            if (this.MyData == null) { return; }

            if (this.IsKeyboardFocusWithin)
            {
                try
                {
                    // 入力スペースなし
                    string sMessage;
                    EnumValidateResult eResult = LibUI.ValidateString(
                        e.Value, true, Const.InputData.Length.Min, Const.InputData.Length.Max, EnumValidateType.None,
                        this.GetString(Const.ValidateToolTip.VariableSuffix), out sMessage);

                    if (eResult != EnumValidateResult.OK && eResult != EnumValidateResult.EmptyOK)
                    {
                        e.IsValid = false;
                        e.SetError(sMessage, ErrorType.Warning);
                    }
                    else
                    {
                        // チェック成功
                        e.IsValid = true;
                    }
                }
                catch (Exception ex)
                {
                    this.HandleException(ex, false);
                }
            }
        }

        #region 項目名：Updating / Updated
        /// <summary>
        /// 項目名のUpdatingイベントのハンドラ
        /// Updateが完了するより前に発行されます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtVariableSuffix_Updating(object sender, System.EventArgs e)
        {
            // The suffix edit opens the same update bracket as the other fields.
            this.SetBasicUpdating();
        }

        /// <summary>
        /// 項目名のUpdatedイベントのハンドラ
        /// Updateが完了した後に発行されます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtVariableSuffix_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #endregion

        #region 前後のスペース削除
        /// <summary>
        /// The trailing-space checkbox uses the same loaded-only bracket as the text fields.
        /// </summary>
        private void chkIsRemoveTrailingSpaces_Updating(object sender, System.EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Subject to the same m_bDataContextChanged condition as the other Updated handlers.
        /// </summary>
        private void chkIsRemoveTrailingSpaces_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        #endregion

        #region 2次元フォーマットタイプ

        /// <summary>
        /// 2次元フォーマットタイプのUpdatingイベントのハンドラ
        /// Updateが完了するより前に発行されます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpTwoDimensionCodeType_Updating(object sender, System.EventArgs e)
        {
            // Same as SetBasicUpdating, written inline.
            if (this.IsLoaded)
            {
                this.m_oParentPanel.UpdatingData();
            }
        }

        /// <summary>
        /// 2次元フォーマットタイプのUpdatedイベントのハンドラ
        /// Updateが完了した後に発行されます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpTwoDimensionCodeType_Updated(object sender, EventArgs e)
        {
            // Besides the loaded and flag conditions, this returns without calling UpdatedData
            // when no format is selected or there is no data.
            if (this.IsLoaded && this.m_bDataContextChanged)
            {
                // 文字コードをUTF-8に設定（もし日本語ならシフトJIS）
                if (this.drpTwoDimensionCodeType.SelectedIndex < 0 ||
                    this.MyData == null) { return; }
                // Only settings of type BaseQRSettings or derived from it have their encoding set;
                // other format settings are left unchanged.
                if (this.MyData.TwoDimensionCodeSettings is BaseQRSettings)
                {
                    BaseQRSettings oDataSettings = this.MyData.TwoDimensionCodeSettings as BaseQRSettings;
                    // The printer code page is lowercased before matching, so "Shift_JIS" becomes
                    // "shift_jis" and selects ShiftJIS. "ibm00858" selects UTF8, and any other
                    // code page leaves DataEncoding as it was.
                    switch (Manager.Design.Printer.BasicInfo.Codepage.ToLowerInvariant())
                    {
                        case "shift_jis": oDataSettings.DataEncoding = EnumDataEncoding.ShiftJIS; break;
                        case "ibm00858": oDataSettings.DataEncoding = EnumDataEncoding.UTF8; break;
                    }
                }
                // The encoding is set before UpdatedData, inside the bracket opened by
                // drpTwoDimensionCodeType_Updating.
                this.m_oParentPanel.UpdatedData();
            }
        }
        #endregion

        #region データ更新開始／終了

        /// <summary>
        /// データ入力開始の宣言
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント引数</param>
        private void Data_Updating(object sender, EventArgs e)
        {
            // Generic Updating handler with the same loaded-only condition as SetBasicUpdating.
            if (this.IsLoaded)
            {
                this.m_oParentPanel.UpdatingData();
            }
        }

        /// <summary>
        /// データ入力終了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Data_Updated(object sender, EventArgs e)
        {
            // Generic Updated handler with the same loaded and m_bDataContextChanged conditions as
            // SetBasicUpdated.
            if (this.IsLoaded && this.m_bDataContextChanged)
            {
                this.m_oParentPanel.UpdatedData();
            }
        }

        #endregion

        /// <summary>
        /// フォーカスが外れたときにパネルの説明欄の表示を初期表示に戻す
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // On focus gain, the sender is matched against each editor and that field's title and
            // content keys are shown; a sender not listed changes nothing. On focus loss, the
            // parent's default description is restored.
            if ((bool)e.NewValue)
            {
                // 「フォーカスあり」と判定
                if (sender == this.txtObjectName)
                {
                    this.ShowDescription(Const.Description.ObjectName.Title, Const.Description.ObjectName.Content);
                }
                else if (sender == this.drpDataType)
                {
                    this.ShowDescription(Const.Description.DataType.Title, Const.Description.DataType.Content);
                }
                else if (sender == this.txtPasteData)
                {
                    this.ShowDescription(Const.Description.PasteData.Title, Const.Description.PasteData.Content);
                }
                else if (sender == this.bteVariableName)
                {
                    this.ShowDescription(Const.Description.VariableName.Title, Const.Description.VariableName.Content);
                }
                else if (sender == this.txtVariablePrefix)
                {
                    this.ShowDescription(Const.Description.VariablePrefix.Title, Const.Description.VariablePrefix.Content);
                }
                else if (sender == this.txtVariableSuffix)
                {
                    this.ShowDescription(Const.Description.VariableSuffix.Title, Const.Description.VariableSuffix.Content);
                }
                else if (sender == this.chkIsRemoveTrailingSpaces)
                {
                    this.ShowDescription(Const.Description.IsRemoveTrailingSpaces.Title, Const.Description.IsRemoveTrailingSpaces.Content);
                }
                else if (sender == this.drpTwoDimensionCodeType)
                {
                    this.ShowDescription(Const.Description.TwoDimensionCodeType.Title, Const.Description.TwoDimensionCodeType.Content);
                }
            }
            else
            {
                // 「フォーカスなし」と判定
                this.m_oParentPanel.ShowDescription();
            }
        }
        #endregion
    }
}
