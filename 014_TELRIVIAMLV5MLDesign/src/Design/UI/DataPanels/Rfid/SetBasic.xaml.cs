/*
 * Backs an RFID data panel that edits the Common.Design.Data.Rfid object held as its DataContext.
 * It switches between an HF layout (paste or variable data, input format, trailing-space option)
 * and a UHF layout, whose EPC and USER fields live in a UHFSettings object. Assigning MyData runs
 * ShowInitial, which rebuilds visibilities and the filtered combo lists from the data, subscribes
 * to UHFSettings.PropertyChanged and sets the guard flag that UserControlDataContextChanged
 * clears. Later data changes arrive through OnDataPropertyChanged and
 * CommunicationBandSettings_PropertyChanged, which re-run the matching display helper. Validate
 * handlers check input against the Const limits and the file version, and
 * Updating/Updated/SourceUpdated handlers report edits to the parent panel's undo history.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Variable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Rfid
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetBasic.xaml の相互作用ロジック
    /// </summary>
    public partial class SetBasic : PanelContentBase
    {
        #region "定数"

        /// <summary>
        /// 数値制限などの定数値
        /// </summary>
        private class Const
        {
            /// <summary>
            /// オブジェクト名
            /// </summary>
            public class ObjectName
            {
                /// <summary>
                /// Object name length limits, passed as min and max to LibUI.ValidateString with
                /// EnumValidateType.Half in txtObjectName_Validate; with Max 128, a 129-character
                /// name gets a non-OK result.
                /// </summary>
                public class Length
                {
                    public const int Min = 1;
                    public const int Max = 128;
                }
            }

            /// <summary>
            /// 貼付データ
            /// </summary>
            public class PasteData
            {
                /// <summary>
                /// Paste data limits of 0 to 9999, shared by the HF paste box and the UHF EPC and
                /// USER boxes; every one of those validators also accepts EmptyOK as valid.
                /// </summary>
                public class Length
                {
                    public const int Min = 0;
                    public const int Max = 9999;
                }
            }

            /// <summary>
            /// 可変プレフィックス
            /// </summary>
            public class VariablePrefix
            {
                /// <summary>
                /// Only a minimum is fixed here; the maximum for the prefix comes from
                /// MyData.MaxDataBytesHEX, MaxDataBytesBinary or MaxDataBytes, chosen by input
                /// format and file version in txtVariablePrefix_Validate.
                /// </summary>
                public class Length
                {
                    public const int Min = 0;
                }
            }

            /// <summary>
            /// 可変サフィックス
            /// </summary>
            public class VariableSuffix
            {
                /// <summary>
                /// As with the prefix, the suffix maximum is taken from the data object at
                /// validation time, so only the minimum is a constant.
                /// </summary>
                public class Length
                {
                    public const int Min = 0;
                }
            }

            /// <summary>
            /// 入力チェック用 ToolTip メッセージ
            /// </summary>
            public class ValidateToolTip
            {
                /// <summary>
                /// These strings are resource keys, not messages; each is resolved through
                /// GetString and handed to the validator, which builds the error text shown on the
                /// editor.
                /// </summary>
                public const string ObjectName = "ObjectName.ValidateToolTip";          // オブジェクト名用
                public const string VariableName = "VariableName.ValidateToolTip";      // 可変名用
                public const string PasteData = "PasteData.ValidateToolTip";            // 貼付データ用
                public const string VariablePrefix = "VariablePrefix.ValidateToolTip";  // 可変プレフィックス用
                public const string VariableSuffix = "VariableSuffix.ValidateToolTip";  // 可変サフィックス用
                public const string TagErrorIgnoreNumber = "TagErrorIgnoreNumber.ValidateToolTip";  // 指定回数用
                public const string CommunicationBand = "CommunicationBand.ValidateToolTip";        // 通信方式用
                public const string VariableNameEPC = "VariableNameEPC.ValidateToolTip";      // 可変 EPC 用
                public const string VariableNameUSER = "VariableNameUSER.ValidateToolTip";    // 可変 USER 用
                public const string PasteDataEPC = "PasteDataEPC.ValidateToolTip";            // 貼付 EPC 用
                public const string PasteDataUSER = "PasteDataUSER.ValidateToolTip";          // 貼付 USER 用
                public const string InputFormat = "InputFormat.ValidateToolTip";              // 入力形式用
            }

            /// <summary>
            /// デザインエディタ右下のデータ説明欄用
            /// </summary>
            public class Description
            {
                /// <summary>
                /// Title and Content resource keys handed to base.ShowDescription when a control
                /// gains keyboard focus; the DataType, IsRemoveTrailingSpaces and InputFormat pairs
                /// are each used by both an HF control and its UHF counterpart.
                /// </summary>
                public class ObjectName
                {
                    public const string Title = "ObjectName.DescriptionTitle";
                    public const string Content = "ObjectName.DescriptionContent";
                }
                public class DataType
                {
                    public const string Title = "DataType.DescriptionTitle";
                    public const string Content = "DataType.DescriptionContent";
                }
                public class PasteData
                {
                    public const string Title = "PasteData.DescriptionTitle";
                    public const string Content = "PasteData.DescriptionContent";
                }
                public class VariableName
                {
                    public const string Title = "VariableName.DescriptionTitle";
                    public const string Content = "VariableName.DescriptionContent";
                }
                public class VariablePrefix
                {
                    public const string Title = "VariablePrefix.DescriptionTitle";
                    public const string Content = "VariablePrefix.DescriptionContent";
                }
                public class VariableSuffix
                {
                    public const string Title = "VariableSuffix.DescriptionTitle";
                    public const string Content = "VariableSuffix.DescriptionContent";
                }
                public class IsRemoveTrailingSpaces
                {
                    public const string Title = "IsRemoveTrailingSpaces.DescriptionTitle";
                    public const string Content = "IsRemoveTrailingSpaces.DescriptionContent";
                }
                public class InputFormat
                {
                    public const string Title = "InputFormat.DescriptionTitle";
                    public const string Content = "InputFormat.DescriptionContent";
                }
                public class InletType
                {
                    public const string Title = "InletType.DescriptionTitle";
                    public const string Content = "InletType.DescriptionContent";
                }
                public class TagErrorIgnore
                {
                    public const string Title = "TagErrorIgnore.DescriptionTitle";
                    public const string Content = "TagErrorIgnore.DescriptionContent";
                }
                public class TagErrorIgnoreNumber
                {
                    public const string Title = "TagErrorIgnoreNumber.DescriptionTitle";
                    public const string Content = "TagErrorIgnoreNumber.DescriptionContent";
                }
                public class CommunicationBand
                {
                    public const string Title = "CommunicationBand.DescriptionTitle";
                    public const string Content = "CommunicationBand.DescriptionContent";
                }
                public class ICChip
                {
                    public const string Title = "ICChip.DescriptionTitle";
                    public const string Content = "ICChip.DescriptionContent";
                }
                public class VariableNameEPC
                {
                    public const string Title = "VariableNameEPC.DescriptionTitle";
                    public const string Content = "VariableNameEPC.DescriptionContent";
                }
                public class VariableNameUSER
                {
                    public const string Title = "VariableNameUSER.DescriptionTitle";
                    public const string Content = "VariableNameUSER.DescriptionContent";
                }
                public class PasteDataEPC
                {
                    public const string Title = "PasteDataEPC.DescriptionTitle";
                    public const string Content = "PasteDataEPC.DescriptionContent";
                }
                public class PasteDataUSER
                {
                    public const string Title = "PasteDataUSER.DescriptionTitle";
                    public const string Content = "PasteDataUSER.DescriptionContent";
                }
            }
        }
        #endregion

        /// <summary>
        /// DataTypeItems プロパティの依存関係プロパティを識別します。
        /// </summary>
        public static readonly DependencyProperty DataTypeItemsProperty = DependencyProperty.Register("DataTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic));

        /// <summary>
        /// InletTypeItems プロパティの依存関係プロパティを識別します。
        /// </summary>
        public static readonly DependencyProperty InletTypeItemsProperty = DependencyProperty.Register("InletTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic));

        /// <summary>
        /// TagErrorIgnoreItems プロパティの依存関係プロパティを識別します。
        /// </summary>
        public static readonly DependencyProperty TagErrorIgnoreItemsProperty = DependencyProperty.Register("TagErrorIgnoreItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic));

        /// <summary>
        /// CommunicationBandItems プロパティの依存関係プロパティを識別します。
        /// </summary>
        public static readonly DependencyProperty CommunicationBandItemsProperty = DependencyProperty.Register("CommunicationBandItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic));

        /// <summary>
        /// ICChipItems プロパティの依存関係プロパティを識別します。
        /// </summary>
        public static readonly DependencyProperty ICChipItemsProperty = DependencyProperty.Register("ICChipItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic));

        /// <summary>
        /// InputFormatItems プロパティの依存関係プロパティを識別します。
        /// </summary>
        public static readonly DependencyProperty InputFormatItemsProperty = DependencyProperty.Register("InputFormatItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic));

        /// <summary>
        /// 親のデザインパネルクラスのオブジェクト
        /// </summary>
        private Panel m_oParentPanel;

        /// <summary>
        /// DataContextChangedイベントが発生したかどうか
        /// </summary>
        private bool m_bDataContextChanged;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oParentPanel">親のパネルクラスのオブジェクト</param>
        public SetBasic(Panel oParentPanel)
            : base(oParentPanel)
        {
            // Must run before anything below, because the named controls (grdOldRoot, the combos,
            // the check boxes) are created by it and used straight after.
            this.InitializeComponent();

            // Kept for the whole lifetime of the control: it supplies the default description, the
            // undo buffer info, UpdatingData/UpdatedData and the Data object whose UHF settings
            // get subscribed.
            this.m_oParentPanel = oParentPanel;

            // データタイプコンボ用のアイテムリストを生成する
            this.DataTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumDataType));

            // 読込位置コンボ用のアイテムリストを生成する
            this.InletTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumInletType));

            // 指定印字コンボ用のアイテムリストを生成する
            this.TagErrorIgnoreItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumTagErrorIgnore));

            // 通信方式コンボ用のアイテムリストを生成する
            this.CommunicationBandItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumCommunicationBand));

            // ICチップ用のアイテムリストを生成する
            this.ICChipItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumICChip));

            // 入力形式コンボ用のアイテムリストを生成する
            this.InputFormatItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumInputFormat));

            // Starts hidden; only ShowUpdateCommunicationBand makes the HF root visible again, and
            // only when the band is HF.
            this.grdOldRoot.Visibility = Visibility.Collapsed;

            // SetCommunicationBandFilter, SetInletTypeFilter and SetInputFormatFilter all return
            // at once while MyData is null, so these three calls have an effect only if a
            // DataContext is already present; ShowInitial runs them again once data is assigned.
            this.SetCommunicationBandFilter();

            this.SetInletTypeFilter();

            this.SetInputFormatFilter();

            // SetHFItem has no MyData check, so its version-based enabling of the HF
            // trailing-space box and input-format group is applied here even before data arrives.
            this.SetHFItem();
        }

        /// <summary>
        /// 表示されるデータコンボ用のアイテムリスト
        /// </summary>
        public List<ComboBoxEditItem> DataTypeItems
        {
            // Registered without default metadata, so the value is null until the constructor
            // assigns it. The lists are always replaced with a new instance rather than changed in
            // place, which makes SetValue raise a property change that bound combos can follow.
            get { return (List<ComboBoxEditItem>)GetValue(DataTypeItemsProperty); }
            private set { SetValue(DataTypeItemsProperty, value); }
        }

        /// <summary>
        /// 読込位置コンボ用のアイテムリスト
        /// </summary>
		public List<ComboBoxEditItem> InletTypeItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(InletTypeItemsProperty); }
            private set { SetValue(InletTypeItemsProperty, value); }
        }

        /// <summary>
        /// 表示される指定印字コンボ用のアイテムリスト
        /// </summary>
        public List<ComboBoxEditItem> TagErrorIgnoreItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(TagErrorIgnoreItemsProperty); }
            private set { SetValue(TagErrorIgnoreItemsProperty, value); }
        }

        /// <summary>
        /// 表示される通信方式コンボ用のアイテムリスト
        /// </summary>
        public List<ComboBoxEditItem> CommunicationBandItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(CommunicationBandItemsProperty); }
            private set { SetValue(CommunicationBandItemsProperty, value); }
        }

        /// <summary>
        /// ICチップコンボ用のアイテムリスト
        /// </summary>
		public List<ComboBoxEditItem> ICChipItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(ICChipItemsProperty); }
            private set { SetValue(ICChipItemsProperty, value); }
        }

        /// <summary>
        /// 表示される入力形式コンボ用のアイテムリスト
        /// </summary>
        public List<ComboBoxEditItem> InputFormatItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(InputFormatItemsProperty); }
            private set { SetValue(InputFormatItemsProperty, value); }
        }

        /// <summary>
        /// このユーザーコントロールに対するオブジェクト
        /// </summary>
        public Common.Design.Data.Rfid MyData
        {
            // Returns null whenever DataContext is null or of another type, which is why nearly
            // every helper below starts with a null check.
            get { return this.DataContext as Common.Design.Data.Rfid; }

            set
            {
                // DataContext is set first because ShowInitial reads the data back through MyData;
                // if the DataContextChanged handler is hooked up, it clears m_bDataContextChanged
                // here and ShowInitial sets it again at the end.
                this.DataContext = value;
                this.ShowInitial();
            }
        }

        /// <summary>
        /// 初期フォーカスを設定する
        /// </summary>
        public override void SetFocus()
        {
            // Places the caret in the object name box as the panel's first field.
            this.txtObjectName.Focus();
        }

        /// <summary>
        /// データのプロパティが変更された時の処理
        /// </summary>
        /// <param name="sPropertyName">データのプロパティ名</param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // Property changes raised before InitializeComponent has finished are ignored, since
            // the controls touched below may not exist yet.
            if (!this.IsInitialized)
            {
                return;
            }

            // Only the five listed property names trigger work; any other name falls through the
            // switch and leaves the display unchanged.
            switch (sPropertyName)
            {
                case "DataType":    // データタイプ
                    // データタイプが貼付の場合可変番号を 0 にする
                    if (this.MyData.DataType == EnumDataType.Paste && this.MyData.VariableNumber != null)
                    {
                        // With Paste chosen, the variable number is hidden, so its Number is reset
                        // to 0; a null VariableNumber is skipped rather than created.
                        this.MyData.VariableNumber.Number = 0;
                    }

                    // データタイプの表示を変更する
                    this.ShowUpdateDataType();
                    break;

                case "TagErrorIgnore":      // 指定印字
                    // 指定印字の表示を変更する
                    this.ShowUpdateTagErrorIgnore();
                    break;

                case "CommunicationBand":   // 通信方式
                    // 通信方式の表示を変更する
                    this.ShowUpdateCommunicationBand();
                    break;

                case "CommunicationBandSettings":   // 通信方式
                    // 通信方式の表示を変更する
                    this.ChangePropertyCommunicationBandSettings();
                    break;

                // The grouping update needs the old name, so BeforeObjectName is passed before it
                // is overwritten with the new one; swapping the two steps would pass the new name
                // twice.
                case "Name":    // オブジェクト名
                    // 配列化グループ毎に対象オブジェクト名を変更する
                    Manager.Design.UpdateGroupingObjectName(this.BeforeObjectName, this.MyData.Name);

                    // Beforeオブジェクト名を取得する
                    this.BeforeObjectName = this.MyData.Name;
                    break;
            }
        }

        /// <summary>
        /// 初期の状態表示
        /// </summary>
        private void ShowInitial()
        {
            // Order matters: the HF data-type panels are set first and then overridden by
            // ShowUpdateCommunicationBand, which collapses both for UHF.
            // ShowUpdateCommunicationBand may also create a UHFSettings object, which the
            // following ChangePropertyCommunicationBandSettings call then subscribes to.
            try
            {
                // An early return still runs the finally block, so m_bDataContextChanged becomes
                // true even when nothing was refreshed.
                if (!this.IsInitialized)
                {
                    return;
                }

                // 説明欄のエリアを再表示する
                this.m_oParentPanel.ShowDescription();

                // Beforeオブジェクト名を取得する
                this.BeforeObjectName = this.MyData.Name;

                // データタイプの小項目を表示する
                this.ShowUpdateDataType();

                // 指定印字の小項目を表示する
                this.ShowUpdateTagErrorIgnore();

                // ICチップの小項目を表示する
                this.ShowUpdateICChip();

                // データタイプの小項目を表示する
                this.ShowUpdateDataTypeUHF();

                // HF/UHF 項目を非表示を切り替える
                this.SetHFItem();

                // 通信方式の表示を変更する
                this.SetCommunicationBandFilter();

                // 読込位置コンボボックスの表示を変更する
                this.SetInletTypeFilter();

                // 入力形式の表示を変更する
                this.SetInputFormatFilter();

                // 表示を初期化する
                this.ShowUpdateCommunicationBand();
                // Detaches and reattaches CommunicationBandSettings_PropertyChanged on the parent
                // panel's Data settings, so running ShowInitial repeatedly never adds a second
                // subscription to the same UHFSettings.
                this.ChangePropertyCommunicationBandSettings();

                // EPC のデータ長を更新する
                this.UpdateEPCLength(true);

                // USER のデータ長を更新する
                this.UpdateUSERLength(true);
            }
            catch (Exception ex)
            {
                // Errors are passed to HandleException instead of propagating out of the MyData
                // setter.
                this.HandleException(ex, false);
            }
            finally
            {
                // Set in finally, so after any ShowInitial call, whether it succeeds, throws or
                // returns early, SetBasicUpdated and SetBasic_Updated may report edits again.
                this.m_bDataContextChanged = true;
            }
        }

        /// <summary>
        /// データタイプの小項目の表示を更新する
        /// </summary>
        private void ShowUpdateDataType()
        {
            // Only EnumDataType.Paste and EnumDataType.Variable are handled; any other value
            // leaves both grids as they were.
            if (this.MyData == null)
            {
                return;
            }

            switch (this.MyData.DataType)
            {
                case EnumDataType.Paste:    // 貼付
                    // 貼付用項目を表示する
                    this.grdPaste.Visibility = Visibility.Visible;

                    // 可変用項目を非表示にする
                    this.grdVariable.Visibility = Visibility.Collapsed;
                    break;

                case EnumDataType.Variable: // 可変
                    // 貼付用項目を非表示にする
                    this.grdPaste.Visibility = Visibility.Collapsed;

                    // 可変用項目を表示する
                    this.grdVariable.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// HF/UHF項目の表示を切り替える
        /// </summary>
        private void SetHFItem()
        {
            // The HF check box and input-format group are enabled only when the file passes
            // IsFileVersionAtLeast(5, MLV6); otherwise false is passed to SetUIComponentEnabled
            // for both.
            bool bIsEnabled = false;

            // ファイルバージョンが対応している場合は有効にする
            if (MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(5, EnumMLFileFormat.MLV6, false))
            {
                bIsEnabled = true;
            }

            // HF が利用できない場合は非表示にする
            Manager.App.SetUIComponentEnabled(this.chkIsRemoveTrailingSpacesHF, 5, EnumMLFileFormat.MLV6, bIsEnabled);
            Manager.App.SetUIComponentEnabled(this.grdInputFormatHF, 5, EnumMLFileFormat.MLV6, bIsEnabled);
        }

        /// <summary>
        /// 読込位置コンボボックスの表示を変更する
        /// </summary>
        private void SetInletTypeFilter()
        {
            // Without data there is nothing to filter, so the list built in the constructor stays
            // in place.
            if (this.MyData == null)
            {
                return;
            }
            // nFilter is fixed at 0 here, so the branch below is always taken.
            int nFilter = 0;

            // 特別なフィルタ処理を行う場合のみ、描画する項目を非表示にしている。
            List<ComboBoxEditItem> oItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumInletType));
            Predicate<ComboBoxEditItem> oComboBoxFilter = null;
            // The filter keeps every item whose Tag is not EnumInletType.HandFeedFalse, so that
            // value can never be chosen from the combo.
            if (nFilter == 0)   // 手差しあり以外非表示
            {
                oComboBoxFilter = o => !((EnumInletType)o.Tag == EnumInletType.HandFeedFalse);
            }


            // 表示処理
            if (oComboBoxFilter != null)
            {
                // Items are filtered by the enum value stored in each item's Tag; a fresh list is
                // built from the enum on each call, so earlier filtering never accumulates.
                oItems = oItems.Where(o => oComboBoxFilter(o)).ToList();
            }

            // Assigning a new list raises the dependency property change so the bound combo picks
            // up the filtered items.
            this.InletTypeItems = oItems;
        }

        /// <summary>
        /// 入力形式コンボボックスの表示を変更する
        /// </summary>
        private void SetInputFormatFilter()
        {
            // Skipped while no data is bound; the unfiltered list from the constructor stays in
            // place.
            if (this.MyData == null)
            {
                return;
            }

            // BINARY is offered only when the file passes IsFileVersionAtLeast(6, MLV6); the same
            // check gates BINARY validation in the paste, prefix and suffix validators.
            bool bIsBin = false;

            if (MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(6, EnumMLFileFormat.MLV6, false))
            {
                bIsBin = true;
            }

            // 特別なフィルタ処理を行う場合のみ、描画する項目を非表示にしている。
            List<ComboBoxEditItem> oItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumInputFormat));
            Predicate<ComboBoxEditItem> oComboBoxFilter = null;
            // For an older file the BINARY item is dropped; for a newer file oComboBoxFilter stays
            // null and the full enum list is shown.
            if (!bIsBin)   // BINバイナリ
            {
                oComboBoxFilter = o => !((EnumInputFormat)o.Tag == EnumInputFormat.BINARY);
            }


            // 表示処理
            if (oComboBoxFilter != null)
            {
                oItems = oItems.Where(o => oComboBoxFilter(o)).ToList();
            }

            // Replacing the list notifies the bound input-format combo; the data's stored
            // InputFormat is not changed here even if its item was filtered out.
            this.InputFormatItems = oItems;
        }

        /// <summary>
        /// 指定印字の小項目の表示を更新する
        /// </summary>
        private void ShowUpdateTagErrorIgnore()
        {
            // Nothing to show without data.
            if (this.MyData == null)
            {
                return;
            }

            // The retry-count spinner is shown only for EnumTagErrorIgnore.Number; every other
            // choice collapses it.
            if (this.MyData.TagErrorIgnore == EnumTagErrorIgnore.Number)
            {
                // 指定印字が「指定回数」の場合は回数を表示する
                this.spnErrorNum.Visibility = Visibility.Visible;
            }
            else
            {
                // 指定印字が「指定回数」以外の場合は回数を非表示にする
                this.spnErrorNum.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 通信方式の小項目の表示を更新する
        /// </summary>
        private void ShowUpdateCommunicationBand()
        {
            // Two band values are involved: MyData.CommunicationBand picks the HF or UHF root
            // grid, while the band stored inside UHFSettings decides whether the IC chip and UHF
            // data controls are shown.
            if (this.MyData == null)
            {
                return;
            }

            switch (this.MyData.CommunicationBand)
            {
                // For HF, the paste and variable grids follow DataType through the ternaries
                // below: Variable collapses paste, Paste collapses variable, and any other value
                // leaves both visible. Both UHF data grids are collapsed.
                case EnumCommunicationBand.HF:
                    this.grdOldRoot.Visibility = Visibility.Visible;
                    this.grdRootUHF.Visibility = Visibility.Collapsed;

                    // 貼付用項目を表示する
                    // ※通信方式が UHF で作成時にこの表示を通ることがある
                    this.grdPaste.Visibility = (this.MyData.DataType == EnumDataType.Variable) ? Visibility.Collapsed : Visibility.Visible;

                    // 可変用項目を表示する
                    // ※データタイプが PASTE で作成時にこの表示を通ることがある
                    this.grdVariable.Visibility = (this.MyData.DataType == EnumDataType.Paste) ? Visibility.Collapsed : Visibility.Visible;
                    this.grdPasteUHF.Visibility = Visibility.Collapsed;
                    this.grdVariableUHF.Visibility = Visibility.Collapsed;
                    break;

                // For UHF, the HF paste and variable grids are collapsed and the UHF data grids
                // are handled further down from the UHFSettings values.
                case EnumCommunicationBand.UHF:
                    this.grdOldRoot.Visibility = Visibility.Collapsed;
                    this.grdRootUHF.Visibility = Visibility.Visible;

                    // UHF 用項目を表示する
                    this.grdPaste.Visibility = Visibility.Collapsed;
                    this.grdVariable.Visibility = Visibility.Collapsed;
                    break;
            }

            // A UHF band with no settings object gets a new UHFSettings, so the UHF fields always
            // have an object to work on; ChangePropertyCommunicationBandSettings must run
            // afterwards to subscribe to it.
            if (this.MyData.CommunicationBand == EnumCommunicationBand.UHF &&
                this.MyData.CommunicationBandSettings == null)
            {
                this.MyData.CommunicationBandSettings = new UHFSettings();
            }

            // Settings of any other type (or null, for HF data) end the method here, leaving the
            // IC chip and UHF data controls as they are.
            if (!(this.MyData.CommunicationBandSettings is UHFSettings))
            {
                return;
            }
            UHFSettings oUHFSettings = this.MyData.CommunicationBandSettings as UHFSettings;

            // UHF 通信の場合
            if (oUHFSettings.CommunicationBand == EnumCommunicationBand.UHF)
            {
                this.lblICChip.Visibility = Visibility.Visible;
                this.drpICChip.Visibility = Visibility.Visible;
                this.grpDataUHF.Visibility = Visibility.Visible;
                // Same rule as the HF ternaries: Variable collapses paste, Paste collapses
                // variable, and any other DataTypeUHF value shows both.
                this.grdPasteUHF.Visibility = (oUHFSettings.DataTypeUHF == EnumDataType.Variable) ? Visibility.Collapsed : Visibility.Visible;
                this.grdVariableUHF.Visibility = (oUHFSettings.DataTypeUHF == EnumDataType.Paste) ? Visibility.Collapsed : Visibility.Visible;
            }
            else
            {
                // When the settings' own band is not UHF, the chip selector and the UHF data group
                // are hidden together.
                this.lblICChip.Visibility = Visibility.Collapsed;
                this.drpICChip.Visibility = Visibility.Collapsed;
                this.grpDataUHF.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 通信方式の設定値が変更された時の処理
        /// </summary>
        private void ChangePropertyCommunicationBandSettings()
        {
            // UHF データの project プロパティが変更された時の処理を追加する
            if (this.m_oParentPanel.Data.CommunicationBandSettings is Common.Design.Data.UHFSettings)
            {
                (this.m_oParentPanel.Data.CommunicationBandSettings as Common.Design.Data.UHFSettings).PropertyChanged -= CommunicationBandSettings_PropertyChanged;
                (this.m_oParentPanel.Data.CommunicationBandSettings as Common.Design.Data.UHFSettings).PropertyChanged += CommunicationBandSettings_PropertyChanged;
            }
        }

        /// <summary>
        /// 通信方式コンボボックスの表示を変更する
        /// </summary>
        private void SetCommunicationBandFilter()
        {
            // Returns without touching the combo or the band while no data is bound.
            if (this.MyData == null)
            {
                return;
            }

            // 対象プリンタが UHF をサポートしていない場合または HF で作成された場合
            bool bUHFSupport = Manager.Design.PrinterInfo.RfidCommand.UHFSupport;
            // A file failing IsFileVersionAtLeast(1, MLV6) counts as an HF file, where the band
            // cannot be chosen.
            bool bIsHF = !MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6, false);

            // 特別なフィルタ処理を行う場合のみ、描画する項目を非表示にしている。
            List<ComboBoxEditItem> oItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumCommunicationBand));
            Predicate<ComboBoxEditItem> oComboBoxFilter = null;

            // Cases: UHF supported and not an HF file gives the full list and an enabled group; no
            // UHF support on a newer file gives an HF-only list with the group enabled; an HF file
            // always gives an HF-only list with the group disabled.
            if (!bUHFSupport || bIsHF)   // HF のみ (UHF非対応プリンタまたはHF帳票作成)
            {
                oComboBoxFilter = o => (EnumCommunicationBand)o.Tag == EnumCommunicationBand.HF;

                // 通信方式が HF 以外の場合は HF にする
                if (this.MyData.CommunicationBand != EnumCommunicationBand.HF)
                {
                    // Whenever only HF is offered, the stored band is forced to HF so the data
                    // never holds a value missing from the combo; this write goes through the data
                    // object and can raise its own property change.
                    this.MyData.CommunicationBand = EnumCommunicationBand.HF;
                }

                // 通信方式が選択不可能な場合は項目を非表示にする
                if (bIsHF)
                {
                    // Only an HF file disables the whole band group; lack of printer support alone
                    // still leaves it enabled with a single HF choice.
                    Manager.App.SetUIComponentEnabled(this.grdCommunicationBand, 1, EnumMLFileFormat.MLV6, false);
                }
            }

            // 通信方式が選択可能な場合は項目を表示する
            if (!bIsHF)
            {
                // Any file newer than an HF file re-enables the group, whatever the printer
                // supports.
                Manager.App.SetUIComponentEnabled(this.grdCommunicationBand, 1, EnumMLFileFormat.MLV6, true);
            }

            // 表示処理
            if (oComboBoxFilter != null)
            {
                oItems = oItems.Where(o => oComboBoxFilter(o)).ToList();
            }

            // New list instance so the bound band combo refreshes.
            this.CommunicationBandItems = oItems;
        }

        /// <summary>
        /// ICチップの小項目の表示を更新する
        /// </summary>
        private void ShowUpdateICChip()
        {
            // Chip-dependent enabling applies only when UHF settings exist; otherwise the EPC and
            // USER controls keep their current state.
            if (this.MyData == null)
            {
                return;
            }

            if (!(this.MyData.CommunicationBandSettings is UHFSettings))
            {
                return;
            }
            UHFSettings oUHFSettings = this.MyData.CommunicationBandSettings as UHFSettings;

            // Each case sets all eight controls, so switching chips never leaves a stale enabled
            // state; a chip value not listed changes nothing.
            switch (oUHFSettings.ICChip)
            {
                // None and M750 have a USER area and enable both the EPC and USER fields;
                // MonzaR6 and M730 enable EPC only (as Rfid.DataString reads them).
                case EnumICChip.None:
                    this.lblPasteDataEPC.IsEnabled = true;
                    this.txtPasteDataEPC.IsEnabled = true;
                    this.lblPasteDataUSER.IsEnabled = true;
                    this.txtPasteDataUSER.IsEnabled = true;
                    this.lblVariableNameEPC.IsEnabled = true;
                    this.bteVariableNameEPC.IsEnabled = true;
                    this.lblVariableNameUSER.IsEnabled = true;
                    this.bteVariableNameUSER.IsEnabled = true;
                    break;

                // MonzaR6 and M730 share the same settings: EPC label, paste box and variable
                // picker enabled, all USER controls disabled.
                case EnumICChip.MonzaR6:
                    this.lblPasteDataEPC.IsEnabled = true;
                    this.txtPasteDataEPC.IsEnabled = true;
                    this.lblPasteDataUSER.IsEnabled = false;
                    this.txtPasteDataUSER.IsEnabled = false;
                    this.lblVariableNameEPC.IsEnabled = true;
                    this.bteVariableNameEPC.IsEnabled = true;
                    this.lblVariableNameUSER.IsEnabled = false;
                    this.bteVariableNameUSER.IsEnabled = false;
                    break;

                case EnumICChip.M730:
                    this.lblPasteDataEPC.IsEnabled = true;
                    this.txtPasteDataEPC.IsEnabled = true;
                    this.lblPasteDataUSER.IsEnabled = false;
                    this.txtPasteDataUSER.IsEnabled = false;
                    this.lblVariableNameEPC.IsEnabled = true;
                    this.bteVariableNameEPC.IsEnabled = true;
                    this.lblVariableNameUSER.IsEnabled = false;
                    this.bteVariableNameUSER.IsEnabled = false;
                    break;

                // M750 matches None: both the EPC and USER paste and variable controls are
                // enabled.
                case EnumICChip.M750:
                    this.lblPasteDataEPC.IsEnabled = true;
                    this.txtPasteDataEPC.IsEnabled = true;
                    this.lblPasteDataUSER.IsEnabled = true;
                    this.txtPasteDataUSER.IsEnabled = true;
                    this.lblVariableNameEPC.IsEnabled = true;
                    this.bteVariableNameEPC.IsEnabled = true;
                    this.lblVariableNameUSER.IsEnabled = true;
                    this.bteVariableNameUSER.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// データタイプの小項目の表示を更新する
        /// </summary>
        private void ShowUpdateDataTypeUHF()
        {
            // Mirrors ShowUpdateDataType for the UHF grids, but reads DataTypeUHF from the
            // settings object; without UHF settings it does nothing.
            if (this.MyData == null)
            {
                return;
            }

            if (!(this.MyData.CommunicationBandSettings is UHFSettings))
            {
                return;
            }
            UHFSettings oUHFSettings = this.MyData.CommunicationBandSettings as UHFSettings;

            // Only Paste and Variable are handled; other values leave both UHF grids as they were.
            switch (oUHFSettings.DataTypeUHF)
            {
                case EnumDataType.Paste:    // 貼付
                    // 貼付用項目を表示する
                    this.grdPasteUHF.Visibility = Visibility.Visible;

                    // 可変用項目を非表示にする
                    this.grdVariableUHF.Visibility = Visibility.Collapsed;
                    break;

                case EnumDataType.Variable: // 可変
                    // 貼付用項目を非表示にする
                    this.grdPasteUHF.Visibility = Visibility.Collapsed;

                    // 可変用項目を表示する
                    this.grdVariableUHF.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// EPC のデータ長を更新する
        /// </summary>
        private void UpdateEPCLength(bool bInitial = false)
        {
            // Null settings are checked separately before the type test, though the type test
            // alone would also reject null.
            if (this.MyData == null || this.MyData.CommunicationBandSettings == null)
            {
                return;
            }

            if (!(this.MyData.CommunicationBandSettings is UHFSettings))
            {
                return;
            }

            UHFSettings oUHFSettings = this.MyData.CommunicationBandSettings as UHFSettings;

            // 貼付データ長を取得する
            int nLen = 0;

            // 初期化時
            if (bInitial)
            {
                // During initial display the count comes from the stored PasteDataEPC; a null or
                // empty value leaves nLen at 0 rather than calling LenB.
                if (!string.IsNullOrEmpty(oUHFSettings.PasteDataEPC))
                {
                    // LenB counts bytes under the file's code page, so the shown figure is a byte
                    // count, not a character count.
                    nLen = new MLEncoding(Manager.File.CodePageName).LenB(oUHFSettings.PasteDataEPC);
                }
            }
            // 通常時
            else
            {
                // In normal use the count comes from the box's EditText, so it follows what is
                // typed rather than the value already stored; a null EditText shows 0.
                if (this.txtPasteDataEPC.EditText != null)
                {
                    nLen = new MLEncoding(Manager.File.CodePageName).LenB(this.txtPasteDataEPC.EditText.ToString());
                }
            }

            // 表示を変更する
            this.lblPasteDataEPCDigit.Content = string.Format(this.GetString("LblPasteDataDigit.Content"), nLen);
        }

        /// <summary>
        /// USER のデータ長を更新する
        /// </summary>
        private void UpdateUSERLength(bool bInitial = false)
        {
            // Same steps as UpdateEPCLength, but on PasteDataUSER and txtPasteDataUSER, writing to
            // lblPasteDataUSERDigit with the same resource format string.
            if (this.MyData == null || this.MyData.CommunicationBandSettings == null)
            {
                return;
            }

            if (!(this.MyData.CommunicationBandSettings is UHFSettings))
            {
                return;
            }

            UHFSettings oUHFSettings = this.MyData.CommunicationBandSettings as UHFSettings;

            // 貼付データ長を取得する
            int nLen = 0;

            // 初期化時
            if (bInitial)
            {
                if (!string.IsNullOrEmpty(oUHFSettings.PasteDataUSER))
                {
                    nLen = new MLEncoding(Manager.File.CodePageName).LenB(oUHFSettings.PasteDataUSER);
                }
            }
            // 通常時
            else
            {
                if (this.txtPasteDataUSER.EditText != null)
                {
                    nLen = new MLEncoding(Manager.File.CodePageName).LenB(this.txtPasteDataUSER.EditText.ToString());
                }
            }

            // 表示を変更する
            this.lblPasteDataUSERDigit.Content = string.Format(this.GetString("LblPasteDataDigit.Content"), nLen);
        }

        /// <summary>
        /// 履歴に追加する
        /// </summary>
        private void SetBasicUpdating()
        {
            // Opens an undo step on the parent panel only once the control is loaded, so bindings
            // applied while loading do not create history entries.
            if (this.IsLoaded)
            {
                this.m_oParentPanel.UpdatingData();
            }
        }

        /// <summary>
        /// 編集完了後
        /// </summary>
        private void SetBasicUpdated()
        {
            // Besides IsLoaded, needs m_bDataContextChanged: between a DataContext switch and the
            // end of ShowInitial, updates raised by rebinding are not reported to the parent.
            if (this.IsLoaded && this.m_bDataContextChanged == true)
            {
                this.m_oParentPanel.UpdatedData();
            }
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// 使用しているコンポーネント.Updatingの代わり
        /// </summary>
        private void SetBasic_Updating(object sender, EventArgs e)
        {
            // Same rule as SetBasicUpdating, written as an event handler so it can be hooked
            // directly to a control event.
            if (this.IsLoaded)
            {
                this.m_oParentPanel.UpdatingData();
            }
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// 使用しているコンポーネント.Updatedの代わり
        /// </summary>
        private void SetBasic_Updated(object sender, EventArgs e)
        {
            // Same guards as SetBasicUpdated: loaded and past ShowInitial.
            if (this.IsLoaded && this.m_bDataContextChanged == true)
            {
                this.m_oParentPanel.UpdatedData();
            }
        }

        #region "イベント処理"

        /// <summary>
        /// this.DataContext が変化した時
        /// </summary>
        void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Blocks UpdatedData calls until ShowInitial's finally sets the flag again, so editors
            // that refresh for the new object do not report that as a user edit.
            this.m_bDataContextChanged = false;
        }

        /// <summary>
        /// オブジェクト名の入力チェック処理
        /// </summary>
        private void txtObjectName_Validate(object sender, ValidationEventArgs e)
        {
            // With no data the event is left as it came, with no error set.
            if (this.MyData == null)
            {
                return;
            }

            // キーボード入力フォーカスがあることが前提
            if (this.IsKeyboardFocusWithin)
            {
                // The whole check runs only while keyboard focus is inside this panel; values set
                // in code when focus is elsewhere are not checked here.
                try
                {
                    // Reused for every check below; each check overwrites it with its own message.
                    string sErrorMessage;

                    // 入力チェック
                    EnumValidateResult enumValidateResult = LibUI.ValidateString(e.Value, false, Const.ObjectName.Length.Min, Const.ObjectName.Length.Max,
                                                                                EnumValidateType.Half, GetString(Const.ValidateToolTip.ObjectName), out sErrorMessage);

                    // 入力エラーの場合
                    if (enumValidateResult != EnumValidateResult.OK)
                    {
                        // A length or character-type failure stops at once, so the later
                        // name-clash checks never run on a malformed name.
                        e.IsValid = false;
                        e.SetError(sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }

                    // Marked valid before the remaining checks, each of which may still set it
                    // false.
                    e.IsValid = true;

                    // カザリの使用可能文字かどうか確認する
                    if (Manager.Design.IsSpaceObjectName(e.Value.ToString(), out sErrorMessage))
                    {
                        // IsSpaceObjectName returning true means the name is not allowed; its
                        // message is shown as a warning.
                        e.IsValid = false;

                        // エラーメッセージを表示する
                        e.SetError(sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

                        return;
                    }

                    // 自身のオブジェクト名と一致した場合は、処理を終了する
                    if (!string.IsNullOrEmpty(this.MyData.Name) && this.MyData.Name.Equals(e.Value.ToString()))
                    {
                        // The object's current name is accepted before the existence check, which
                        // would otherwise find this object itself and report its unchanged name as
                        // a duplicate.
                        e.IsValid = true;
                        return;
                    }

                    // 存在チェックを行う
                    if (Manager.Design.IsExistsObjectName(e.Value.ToString(), out sErrorMessage) == EnumExistsResult.Exist)
                    {
                        // Any other object already using the name makes the input invalid.
                        e.IsValid = false;

                        // エラーメッセージを表示する
                        e.SetError(sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

                        return;
                    }

                    // Reached only after all checks pass.
                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    // An exception from a check is handled here, leaving IsValid at whatever was
                    // last set.
                    this.HandleException(ex, false);
                }
            }
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// txtObjectName.Updatingの代わり
        /// </summary>
        private void txtObjectName_Updating(object sender, EventArgs e)
        {
            // Starts the undo step for the object name box.
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// txtObjectName.Updatedの代わり
        /// </summary>
        private void txtObjectName_Updated(object sender, EventArgs e)
        {
            // Ends the object name edit; reported only once the control is loaded and past
            // ShowInitial.
            this.SetBasicUpdated();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpDataType.Updatingの代わり
        /// </summary>
        private void drpDataType_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpDataType.Updatedの代わり
        /// </summary>
        private void drpDataType_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// データタイプコンボボックスのバインド先オブジェクトに値が転送された後に発生するイベント
        /// </summary>
        private void drpDataType_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // The target is the combo whose value was written to the source; other target types
            // are ignored.
            ComboBoxEditEx drpDataType = e.TargetObject as ComboBoxEditEx;
            if (drpDataType != null)
            {
                // コンポーネントを操作する。
                // UI 側では直接対象バッファを操作しない。

                Design.Manager.DesignUndoBufferInfo undoInfo = this.m_oParentPanel.DesignUndoBufferInfo;
                // Choosing Paste (or any non-Variable value) marks the design changed; picking
                // Variable records nothing here.
                if (!drpDataType.SelectedValue.Equals(EnumDataType.Variable))
                {
                    Manager.Input.DesignChanged(undoInfo.BufferItem);
                }
            }
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// bteVariableName.DefaultButtonClickの代わり
        /// </summary>
        private void bteVariableName_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Without data there is no variable to edit.
            if (this.MyData == null)
            {
                return;
            }
            // Opens the undo step before the dialog and keeps the returned info for DesignChanged
            // and Regist below.
            Design.Manager.DesignUndoBufferInfo undoInfo = this.m_oParentPanel.UpdatingData();

            // バッファを取得する
            SelectVariableItem item;
            // The current reference and number seed the variable selection dialog.
            EnumVariableReference enumVariableReference = Manager.Variable.GetSelectVariableReferrence(this.MyData.VariableReference, this.MyData.VariableNumber);
            // 可変選択画面を表示する
            if (Manager.Variable.SelectVariable(enumVariableReference, this.MyData.VariableNumber, this, out item, EnumVariableAddType.All) == EnumResult.OK)
            {
                // Regist runs for any accepted dialog with a non-null item, even when the
                // selection is unchanged; a cancelled dialog or null item leaves the undo step
                // without Regist. object.Equals lets the number comparison handle a null
                // VariableNumber.
                if (item != null)
                {
                    // 値変更があったか確認し、バッファを更新する

                    // コンポーネントを操作する。
                    // UI 側では直接対象バッファを操作しない。
                    if (!object.Equals(this.MyData.VariableNumber, item.VariableItem.Number)
                        || !this.MyData.VariableReference.Equals(item.VariableReference))
                    {
                        // Number and reference are replaced together and then reported as a design
                        // change to the undo buffer item.
                        this.MyData.VariableNumber = item.VariableItem.Number;
                        this.MyData.VariableReference = item.VariableReference;

                        Manager.Input.DesignChanged(undoInfo.BufferItem);
                    }

                    // 編集後処理
                    undoInfo.Regist();
                }
            }
        }
        /// <summary>
        /// 貼付データの入力チェック処理
        /// </summary>
        private void txtPasteData_Validate(object sender, ValidationEventArgs e)
        {
            // Nothing to check without data.
            if (this.MyData == null)
            {
                return;
            }

            // キーボード入力フォーカスがあることが前提
            if (this.IsKeyboardFocusWithin)
            {
                try
                {
                    // 入力チェック
                    string sDesignPasteData;
                    EnumValidateResult enumValidateResult;
                    // HEX input (on a file passing version 5) and BINARY input (on a file passing
                    // version 6) are both checked as Hex characters within 0 to 9999.
                    if (MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(5, EnumMLFileFormat.MLV6, false) &&
                        this.MyData.InputFormat == EnumInputFormat.HEX)
                    {
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.PasteData.Length.Min, Const.PasteData.Length.Max,
                                                                                                            EnumValidateType.Hex, GetString(Const.ValidateToolTip.PasteData), out sDesignPasteData);
                    }
                    else if (MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(6, EnumMLFileFormat.MLV6, false) &&
                        this.MyData.InputFormat == EnumInputFormat.BINARY)
                    {
                        // This branch uses EnumValidateType.Hex as well, so a BINARY value is held
                        // to the same character set as HEX.
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.PasteData.Length.Min, Const.PasteData.Length.Max,
                                                                                                            EnumValidateType.Hex, GetString(Const.ValidateToolTip.PasteData), out sDesignPasteData);
                    }
                    else
                    {
                        // Any other case, including BINARY on a file too old for it, is checked as
                        // Half characters.
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.PasteData.Length.Min, Const.PasteData.Length.Max,
                                                                                                            EnumValidateType.Half, GetString(Const.ValidateToolTip.PasteData), out sDesignPasteData);
                    }
                    
                    // 入力エラーの場合
                    if (enumValidateResult != EnumValidateResult.OK && enumValidateResult != EnumValidateResult.EmptyOK)
                    {
                        // EmptyOK counts as success, so an empty paste value is accepted.
                        e.IsValid = false;
                        e.SetError(sDesignPasteData, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }
                    // Valid input clears any earlier warning by setting IsValid.
                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    this.HandleException(ex, false);
                }
            }
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// txtPasteData.Updatingの代わり
        /// </summary>
        private void txtPasteData_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// txtPasteData.Updatedの代わり
        /// </summary>
        private void txtPasteData_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// 可変プレフィックスの入力チェック処理
        /// </summary>
        private void txtVariablePrefix_Validate(object sender, ValidationEventArgs e)
        {
            // Checked only when data is bound and focus is inside the panel.
            if (this.MyData == null)
            {
                return;
            }

            // キーボード入力フォーカスがあることが前提
            if (this.IsKeyboardFocusWithin)
            {
                try
                {
                    // 入力チェック
                    string sDesignVariablePrefix;
                    EnumValidateResult enumValidateResult;

                    // The upper bound depends on the format: MaxDataBytesHEX for HEX,
                    // MaxDataBytesBinary for BINARY and MaxDataBytes otherwise, each read from the
                    // data at validation time.
                    if (MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(5, EnumMLFileFormat.MLV6, false) &&
                        this.MyData.InputFormat == EnumInputFormat.HEX)
                    {
                        // Hex character check with the HEX byte limit of the current data.
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.VariablePrefix.Length.Min, this.MyData.MaxDataBytesHEX,
                                                                                                                    EnumValidateType.Hex, GetString(Const.ValidateToolTip.VariablePrefix), out sDesignVariablePrefix);
                    }
                    else if (MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(6, EnumMLFileFormat.MLV6, false) &&
                        this.MyData.InputFormat == EnumInputFormat.BINARY)
                    {
                        // BINARY input is also checked as Hex characters, but against the binary
                        // byte limit.
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.VariablePrefix.Length.Min, this.MyData.MaxDataBytesBinary,
                                                                                                                    EnumValidateType.Hex, GetString(Const.ValidateToolTip.VariablePrefix), out sDesignVariablePrefix);
                    }
                    else
                    {
                        // Fallback: Half characters with the plain MaxDataBytes limit; this also
                        // covers HEX or BINARY on files that fail the version checks.
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.VariablePrefix.Length.Min, this.MyData.MaxDataBytes,
                                                                                                                    EnumValidateType.Half, GetString(Const.ValidateToolTip.VariablePrefix), out sDesignVariablePrefix);
                    }
                    
                    // 入力エラーの場合
                    if (enumValidateResult != EnumValidateResult.OK && enumValidateResult != EnumValidateResult.EmptyOK)
                    {
                        e.IsValid = false;
                        e.SetError(sDesignVariablePrefix, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }
                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    this.HandleException(ex, false);
                }
            }
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// txtVariablePrefix.Updatingの代わり
        /// </summary>
        private void txtVariablePrefix_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// txtVariablePrefix.Updatedの代わり
        /// </summary>
        private void txtVariablePrefix_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// 可変サフィックスの入力チェック処理
        /// </summary>
        private void txtVariableSuffix_Validate(object sender, ValidationEventArgs e)
        {
            // Same branching and limits as txtVariablePrefix_Validate, applied to the suffix with
            // its own tooltip key.
            if (this.MyData == null)
            {
                return;
            }

            // キーボード入力フォーカスがあることが前提
            if (this.IsKeyboardFocusWithin)
            {
                try
                {
                    // 入力チェック
                    string sDesignVariableSuffix;
                    EnumValidateResult enumValidateResult;

                    if (MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(5, EnumMLFileFormat.MLV6, false) &&
                        this.MyData.InputFormat == EnumInputFormat.HEX)
                    {
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.VariableSuffix.Length.Min, this.MyData.MaxDataBytesHEX,
                                                                                                                    EnumValidateType.Hex, GetString(Const.ValidateToolTip.VariableSuffix), out sDesignVariableSuffix);
                    }
                    else if (MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(6, EnumMLFileFormat.MLV6, false) &&
                        this.MyData.InputFormat == EnumInputFormat.BINARY)
                    {
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.VariableSuffix.Length.Min, this.MyData.MaxDataBytesBinary,
                                                                                                                    EnumValidateType.Hex, GetString(Const.ValidateToolTip.VariableSuffix), out sDesignVariableSuffix);
                    }
                    else
                    {
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.VariableSuffix.Length.Min, this.MyData.MaxDataBytes,
                                                                                                                    EnumValidateType.Half, GetString(Const.ValidateToolTip.VariableSuffix), out sDesignVariableSuffix);
                    }

                    // 入力エラーの場合
                    if (enumValidateResult != EnumValidateResult.OK && enumValidateResult != EnumValidateResult.EmptyOK)
                    {
                        e.IsValid = false;
                        e.SetError(sDesignVariableSuffix, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }
                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    this.HandleException(ex, false);
                }
            }
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// txtVariableSuffix.Updatingの代わり
        /// </summary>
        private void txtVariableSuffix_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// txtVariableSuffix.Updatedの代わり
        /// </summary>
        private void txtVariableSuffix_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// chkIsRemoveTrailingSpacesHF.Updatingの代わり
        /// </summary>
        private void chkIsRemoveTrailingSpacesHF_Updating(object sender, EventArgs e)
        {
            // The HF trailing-space check box uses the same undo path as every other editor in the
            // panel.
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// chkIsRemoveTrailingSpacesHF.Updatedの代わり
        /// </summary>
        private void chkIsRemoveTrailingSpacesHF_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpInputFormatHF.Updatingの代わり
        /// </summary>
        private void drpInputFormatHF_Updating(object sender, EventArgs e)
        {
            // Undo step for the HF input format combo.
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpInputFormatHF.Updatedの代わり
        /// </summary>
        private void drpInputFormatHF_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpInletType.Updatingの代わり
        /// </summary>
        private void drpInletType_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpInletType.Updatedの代わり
        /// </summary>
        private void drpInletType_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpTagErrorIgnore.Updatingの代わり
        /// </summary>
        private void drpTagErrorIgnore_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpTagErrorIgnore.Updatedの代わり
        /// </summary>
        private void drpTagErrorIgnore_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// 指定印字の回数の入力チェック処理
        /// </summary>
        private void spnErrorNum_Validate(object sender, ValidationEventArgs e)
        {
            // Retry count check, skipped without data.
            if (this.MyData == null)
            {
                return;
            }

            // キーボード入力フォーカスがあることが前提
            if (this.IsKeyboardFocusWithin)
            {
                try
                {
                    // 入力チェック
                    const decimal MIN = 2;
                    // The accepted range is 2 to 9; for example 10 fails against MAX and 1 against
                    // MIN, while an empty value yielding EmptyOK passes.
                    const decimal MAX = 9;
                    string sErrorMessage;
                    // Both null arguments are passed as they stand; only the MIN and MAX bounds
                    // and the tooltip key are set here.
                    EnumValidateResult enumValidateResult = LibUI.ValidateNumber(e.Value, null, null, MIN, MAX, GetString(Const.ValidateToolTip.TagErrorIgnoreNumber), out sErrorMessage);

                    // 入力エラーの場合
                    if (enumValidateResult != EnumValidateResult.OK && enumValidateResult != EnumValidateResult.EmptyOK)
                    {
                        e.IsValid = false;
                        e.SetError(sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }
                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    this.HandleException(ex, false);
                }
            }
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// spnErrorNum.Updatingの代わり
        /// </summary>
        private void spnErrorNum_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// spnErrorNum.Updatedの代わり
        /// </summary>
        private void spnErrorNum_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpCommunicationBand.Updatingの代わり
        /// </summary>
        private void drpCommunicationBand_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpCommunicationBand.Updatedの代わり
        /// </summary>
        private void drpCommunicationBand_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// 通信方式コンボボックスのバインド先オブジェクトに値が転送された後に発生するイベント
        /// </summary>
        private void drpCommunicationBand_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Every band change written back from a ComboBoxEditEx is recorded as a design change,
            // whatever the new value.
            if (e.TargetObject is ComboBoxEditEx)
            {
                Design.Manager.DesignUndoBufferInfo undoInfo = this.m_oParentPanel.DesignUndoBufferInfo;

                // 値が変更したので編集済を入力する（特に処理は無し）
                Manager.Input.DesignChanged(undoInfo.BufferItem);
            }
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpICChip.Updatingの代わり
        /// </summary>
        private void drpICChip_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpICChip.Updatedの代わり
        /// </summary>
        private void drpICChip_Updated(object sender, EventArgs e)
        {
            // The updated notice goes first; ChangeICChip is then called only when focus is inside
            // the panel, so a chip value set in code does not trigger it.
            this.SetBasicUpdated();

            // キーボード入力フォーカスがあることが前提
            if (this.IsKeyboardFocusWithin)
            {
                Manager.Design.ChangeICChip();
            }
        }

        /// <summary>
        /// ICチップコンボボックスのバインド先オブジェクトに値が転送された後に発生するイベント
        /// </summary>
        private void drpICChip_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Records a change only for a combo target.
            if (e.TargetObject is ComboBoxEditEx)
            {
                // コンポーネントを操作する。
                // UI 側では直接対象バッファを操作しない。
                Design.Manager.DesignUndoBufferInfo undoInfo = this.m_oParentPanel.DesignUndoBufferInfo;

                // DesignChanged is called only when UHF settings exist and their data type is
                // Variable.
                if (this.MyData != null &&
                    this.MyData.CommunicationBandSettings is UHFSettings &&
                    (this.MyData.CommunicationBandSettings as UHFSettings).DataTypeUHF == EnumDataType.Variable)
                {
                    Manager.Input.DesignChanged(undoInfo.BufferItem);
                }
            }
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpDataTypeUHF.Updatingの代わり
        /// </summary>
        private void drpDataTypeUHF_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpDataTypeUHF.Updatedの代わり
        /// </summary>
        private void drpDataTypeUHF_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// データタイプコンボボックスのバインド先オブジェクトに値が転送された後に発生するイベント
        /// </summary>
        private void drpDataTypeUHF_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Same pattern as drpDataType_SourceUpdated, for the UHF data type combo.
            ComboBoxEditEx drpDataTypeUHF = e.TargetObject as ComboBoxEditEx;
            if (drpDataTypeUHF != null)
            {
                // コンポーネントを操作する。
                // UI 側では直接対象バッファを操作しない。

                Design.Manager.DesignUndoBufferInfo undoInfo = this.m_oParentPanel.DesignUndoBufferInfo;
                // Only a non-Variable value is recorded here; choosing Variable records nothing.
                if (!drpDataTypeUHF.SelectedValue.Equals(EnumDataType.Variable))
                {
                    Manager.Input.DesignChanged(undoInfo.BufferItem);
                }
            }
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// bteVariableNameEPC.DefaultButtonClickの代わり
        /// </summary>
        private void bteVariableNameEPC_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Requires data with UHF settings; otherwise no undo step is opened.
            if (this.MyData == null)
            {
                return;
            }

            // 通信方式が UHF 以外は処理を抜ける
            if (!(this.MyData.CommunicationBandSettings is UHFSettings))
            {
                return;
            }

            // Undo step opened only after both guards pass, so an early return never leaves one
            // half-open.
            Design.Manager.DesignUndoBufferInfo undoInfo = this.m_oParentPanel.UpdatingData();

            // バッファを取得する
            UHFSettings oUHFSettings = this.MyData.CommunicationBandSettings as UHFSettings;
            // Old reference and number are captured before the dialog, and the change test below
            // compares against them.
            EnumVariableReference oOldVariableReferenceEPC = oUHFSettings.VariableReferenceEPC;
            VariableNumber oOldVariableNumberEPC = oUHFSettings.VariableNumberEPC;
            SelectVariableItem item;
            EnumVariableReference enumVariableReference = Manager.Variable.GetSelectVariableReferrence(oUHFSettings.VariableReferenceEPC, oUHFSettings.VariableNumberEPC);

            // 可変選択画面を表示する
            if (Manager.Variable.SelectVariable(enumVariableReference, oUHFSettings.VariableNumberEPC, this, out item, EnumVariableAddType.All) == EnumResult.OK)
            {
                // Regist runs whenever a non-null item comes back from an accepted dialog;
                // DesignChanged only when the number or reference differs from the values captured
                // before.
                if (item != null)
                {
                    // 値変更があったか確認し、バッファを更新する

                    // コンポーネントを操作する。
                    // UI 側では直接対象バッファを操作しない。
                    if (!oOldVariableNumberEPC.Equals(item.VariableItem.Number)
                        || !oOldVariableReferenceEPC.Equals(item.VariableReference))
                    {
                        // Both EPC fields are written to the UHF settings object, which raises its
                        // own PropertyChanged that this panel is subscribed to.
                        oUHFSettings.VariableNumberEPC = item.VariableItem.Number;
                        oUHFSettings.VariableReferenceEPC = item.VariableReference;

                        Manager.Input.DesignChanged(undoInfo.BufferItem);
                    }

                    // 編集後処理
                    undoInfo.Regist();
                }
            }
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// bteVariableNameUSER.DefaultButtonClickの代わり
        /// </summary>
        private void bteVariableNameUSER_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // USER version of the EPC picker: needs data and UHF settings before opening an undo
            // step.
            if (this.MyData == null)
            {
                return;
            }

            // 通信方式が UHF 以外は処理を抜ける
            if (!(this.MyData.CommunicationBandSettings is UHFSettings))
            {
                return;
            }

            Design.Manager.DesignUndoBufferInfo undoInfo = this.m_oParentPanel.UpdatingData();

            // バッファを取得する
            UHFSettings oUHFSettings = this.MyData.CommunicationBandSettings as UHFSettings;
            // Captures the USER reference and number before the dialog for the same change test as
            // the EPC handler.
            EnumVariableReference oOldVariableReferenceUSER = oUHFSettings.VariableReferenceUSER;
            VariableNumber oOldVariableNumberUSER = oUHFSettings.VariableNumberUSER;
            SelectVariableItem item;
            EnumVariableReference enumVariableReference = Manager.Variable.GetSelectVariableReferrence(oUHFSettings.VariableReferenceUSER, oUHFSettings.VariableNumberUSER);

            // 可変選択画面を表示する
            if (Manager.Variable.SelectVariable(enumVariableReference, oUHFSettings.VariableNumberUSER, this, out item, EnumVariableAddType.All) == EnumResult.OK)
            {
                if (item != null)
                {
                    // 値変更があったか確認し、バッファを更新する

                    // コンポーネントを操作する。
                    // UI 側では直接対象バッファを操作しない。
                    if (!oOldVariableNumberUSER.Equals(item.VariableItem.Number)
                        || !oOldVariableReferenceUSER.Equals(item.VariableReference))
                    {
                        oUHFSettings.VariableNumberUSER = item.VariableItem.Number;
                        oUHFSettings.VariableReferenceUSER = item.VariableReference;

                        Manager.Input.DesignChanged(undoInfo.BufferItem);
                    }

                    // 編集後処理
                    undoInfo.Regist();
                }
            }
        }

        /// <summary>
        /// 貼付データの入力チェック処理
        /// </summary>
        private void txtPasteDataEPC_Validate(object sender, ValidationEventArgs e)
        {
            // No check without data.
            if (this.MyData == null)
            {
                return;
            }

            // 通信方式が UHF 以外は処理を抜ける
            if (!(this.MyData.CommunicationBandSettings is UHFSettings))
            {
                return;
            }

            // キーボード入力フォーカスがあることが前提
            if (this.IsKeyboardFocusWithin)
            {
                try
                {
                    // Safe to cast: the type test above already returned for anything other than
                    // UHFSettings.
                    UHFSettings oUHFSettings = this.MyData.CommunicationBandSettings as UHFSettings;

                    // 入力チェック
                    string sDesignPasteData;
                    EnumValidateResult enumValidateResult;
                    
                    // ASCII input is checked as Half characters; every other format, BINARY
                    // included, goes through a Hex check with the same 0 to 9999 bounds.
                    if( oUHFSettings.InputFormat == EnumInputFormat.ASCII )
                    {
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.PasteData.Length.Min, Const.PasteData.Length.Max,
                                                                                                            EnumValidateType.Half, GetString(Const.ValidateToolTip.PasteDataEPC), out sDesignPasteData);
                    }
                    else if (oUHFSettings.InputFormat == EnumInputFormat.BINARY && MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(6, EnumMLFileFormat.MLV6, false)) // ※入力形式がBINかつファイルバージョンがBIN対応以上である
                    {
                        // BINARY on a file passing version 6 is checked as Hex.
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.PasteData.Length.Min, Const.PasteData.Length.Max,
                                                                                                            EnumValidateType.Hex, GetString(Const.ValidateToolTip.PasteDataEPC), out sDesignPasteData);
                    }
                    else
                    {
                        // Any remaining format, including BINARY on an older file, is also checked
                        // as Hex.
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.PasteData.Length.Min, Const.PasteData.Length.Max,
                                                                               EnumValidateType.Hex, GetString(Const.ValidateToolTip.PasteDataEPC), out sDesignPasteData);
                    }

                    // EPC のデータ長を更新する
                    this.UpdateEPCLength(false);

                    // 入力エラーの場合
                    if (enumValidateResult != EnumValidateResult.OK && enumValidateResult != EnumValidateResult.EmptyOK)
                    {
                        // The byte counter was refreshed just above, so it shows the typed length
                        // even when the value is rejected here.
                        e.IsValid = false;
                        e.SetError(sDesignPasteData, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }
                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    this.HandleException(ex, false);
                }
            }
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// txtPasteDataEPC.Updatingの代わり
        /// </summary>
        private void txtPasteDataEPC_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// txtPasteDataEPC.Updatedの代わり
        /// </summary>
        private void txtPasteDataEPC_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        /// <summary>
        /// テキストが変更されたイベント
        /// </summary>
        private void txtPasteDataEPC_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Keeps the EPC byte counter in step with each edit, reading the box text rather than
            // the stored value.
            this.UpdateEPCLength(false);
        }

        /// <summary>
        /// 貼付データの入力チェック処理
        /// </summary>
        private void txtPasteDataUSER_Validate(object sender, ValidationEventArgs e)
        {
            // Same flow as txtPasteDataEPC_Validate for the USER area, with the USER tooltip key
            // and byte counter.
            if (this.MyData == null)
            {
                return;
            }

            // 通信方式が UHF 以外は処理を抜ける
            if (!(this.MyData.CommunicationBandSettings is UHFSettings))
            {
                return;
            }

            // キーボード入力フォーカスがあることが前提
            if (this.IsKeyboardFocusWithin)
            {
                try
                {
                    UHFSettings oUHFSettings = this.MyData.CommunicationBandSettings as UHFSettings;

                    // 入力チェック
                    string sDesignPasteData;
                    EnumValidateResult enumValidateResult;

                    if (oUHFSettings.InputFormat == EnumInputFormat.ASCII)
                    {
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.PasteData.Length.Min, Const.PasteData.Length.Max,
                                                                                                            EnumValidateType.Half, GetString(Const.ValidateToolTip.PasteDataUSER), out sDesignPasteData);
                    }
                    else if (oUHFSettings.InputFormat == EnumInputFormat.BINARY && MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(6, EnumMLFileFormat.MLV6, false)) // ※入力形式がBINかつファイルバージョンがBIN対応以上である
                    {
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.PasteData.Length.Min, Const.PasteData.Length.Max,
                                                                                                            EnumValidateType.Hex, GetString(Const.ValidateToolTip.PasteDataUSER), out sDesignPasteData);
                    }
                    else
                    {
                        enumValidateResult = LibUI.ValidateString(e.Value, true, Const.PasteData.Length.Min, Const.PasteData.Length.Max,
                                                                               EnumValidateType.Hex, GetString(Const.ValidateToolTip.PasteDataUSER), out sDesignPasteData);
                    }

                    // USER のデータ長を更新する
                    this.UpdateUSERLength(false);

                    // 入力エラーの場合
                    if (enumValidateResult != EnumValidateResult.OK && enumValidateResult != EnumValidateResult.EmptyOK)
                    {
                        e.IsValid = false;
                        e.SetError(sDesignPasteData, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }
                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    this.HandleException(ex, false);
                }
            }
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// txtPasteDataUSER.Updatingの代わり
        /// </summary>
        private void txtPasteDataUSER_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// txtPasteDataUSER.Updatedの代わり
        /// </summary>
        private void txtPasteDataUSER_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }
        /// <summary>
        /// テキストが変更されたイベント
        /// </summary>
        private void txtPasteDataUSER_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Keeps the USER byte counter in step with each edit.
            this.UpdateUSERLength(false);
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// chkIsRemoveTrailingSpaces.Updatingの代わり
        /// </summary>
        private void chkIsRemoveTrailingSpaces_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// chkIsRemoveTrailingSpaces.Updatedの代わり
        /// </summary>
        private void chkIsRemoveTrailingSpaces_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpInputFormat.Updatingの代わり
        /// </summary>
        private void drpInputFormat_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// Validated をハンドルするメソッド（イベント）
        /// drpInputFormat.Updatedの代わり
        /// </summary>
        private void drpInputFormat_Updated(object sender, EventArgs e)
        {
            // EPC のデータ長を更新する
            this.UpdateEPCLength(false);

            // USER のデータ長を更新する
            this.UpdateUSERLength(false);

            // Both byte counters are refreshed from the boxes before the update is reported.
            this.SetBasicUpdated();
        }

        /// <summary>
        /// デザインエディタ右下のデータ説明欄に
        /// 対象コンポーネントの説明を表示する
        /// </summary>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Gaining focus selects the description by comparing sender with each named control; a
            // control not listed shows nothing new.
            if ((bool)e.NewValue)
            {
                // オブジェクト名
                if (sender == this.txtObjectName)
                {
                    // Object name description for the panel's first field.
                    base.ShowDescription(Const.Description.ObjectName.Title, Const.Description.ObjectName.Content);
                }

                // データタイプ
                else if (sender == this.drpDataType)
                {
                    base.ShowDescription(Const.Description.DataType.Title, Const.Description.DataType.Content);
                }

                // 貼付データ
                else if (sender == this.txtPasteData)
                {
                    base.ShowDescription(Const.Description.PasteData.Title, Const.Description.PasteData.Content);
                }

                // 可変名
                else if (sender == this.bteVariableName)
                {
                    base.ShowDescription(Const.Description.VariableName.Title, Const.Description.VariableName.Content);
                }

                // 可変プレフィックス
                else if (sender == this.txtVariablePrefix)
                {
                    base.ShowDescription(Const.Description.VariablePrefix.Title, Const.Description.VariablePrefix.Content);
                }

                // 可変サフィックス
                else if (sender == this.txtVariableSuffix)
                {
                    base.ShowDescription(Const.Description.VariableSuffix.Title, Const.Description.VariableSuffix.Content);
                }

                // 前後の空白除去
                else if (sender == this.chkIsRemoveTrailingSpacesHF)
                {
                    base.ShowDescription(Const.Description.IsRemoveTrailingSpaces.Title, Const.Description.IsRemoveTrailingSpaces.Content);
                }

                // 入力形式
                else if (sender == this.drpInputFormatHF)
                {
                    base.ShowDescription(Const.Description.InputFormat.Title, Const.Description.InputFormat.Content);
                }

                // 読込位置
                else if (sender == this.drpInletType)
                {
                    base.ShowDescription(Const.Description.InletType.Title, Const.Description.InletType.Content);
                }

                // 指定印字
                else if (sender == this.drpTagErrorIgnore)
                {
                    base.ShowDescription(Const.Description.TagErrorIgnore.Title, Const.Description.TagErrorIgnore.Content);
                }

                // 指定印字回数
                else if (sender == this.spnErrorNum)
                {
                    base.ShowDescription(Const.Description.TagErrorIgnoreNumber.Title, Const.Description.TagErrorIgnoreNumber.Content);
                }

                // 通信方式
                else if (sender == this.drpCommunicationBand)
                {
                    base.ShowDescription(Const.Description.CommunicationBand.Title, Const.Description.CommunicationBand.Content);
                }

                // ICチップ
                else if (sender == this.drpICChip)
                {
                    base.ShowDescription(Const.Description.ICChip.Title, Const.Description.ICChip.Content);
                }

                // データタイプ
                else if (sender == this.drpDataTypeUHF)
                {
                    // The UHF data type combo reuses the HF DataType description keys.
                    base.ShowDescription(Const.Description.DataType.Title, Const.Description.DataType.Content);
                }

                // 貼付ＥＰＣコード
                else if (sender == this.txtPasteDataEPC)
                {
                    base.ShowDescription(Const.Description.PasteDataEPC.Title, Const.Description.PasteDataEPC.Content);
                }

                // 貼付ＵＳＥＲコード
                else if (sender == this.txtPasteDataUSER)
                {
                    base.ShowDescription(Const.Description.PasteDataUSER.Title, Const.Description.PasteDataUSER.Content);
                }

                // 可変名ＥＰＣコード
                else if (sender == this.bteVariableNameEPC)
                {
                    base.ShowDescription(Const.Description.VariableNameEPC.Title, Const.Description.VariableNameEPC.Content);
                }

                // 可変名ＵＳＥＲコード
                else if (sender == this.bteVariableNameUSER)
                {
                    base.ShowDescription(Const.Description.VariableNameUSER.Title, Const.Description.VariableNameUSER.Content);
                }

                // 前後の空白除去
                else if (sender == this.chkIsRemoveTrailingSpaces)
                {
                    // The UHF trailing-space box shares its description with the HF one.
                    base.ShowDescription(Const.Description.IsRemoveTrailingSpaces.Title, Const.Description.IsRemoveTrailingSpaces.Content);
                }

                // 入力形式
                else if (sender == this.drpInputFormat)
                {
                    // The UHF input format combo shares its description with the HF one.
                    base.ShowDescription(Const.Description.InputFormat.Title, Const.Description.InputFormat.Content);
                }
            }
            else
            {
                // フォーカスを失った場合、デフォルトの説明欄を表示する
                m_oParentPanel.ShowDescription();
            }
        }

        /// <summary>
        /// 通信方式の設定値が変更された時の処理
        /// </summary>
        private void CommunicationBandSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Handles changes on the subscribed UHFSettings. Whatever property changed, the method
            // ends by calling UHFSettingsChanged and UHFDataChanged on MyData, including names not
            // listed in the switch.
            switch (e.PropertyName)
            {
                case "CommunicationBand":   // 通信方式
                    // 通信方式の表示を変更する
                    this.ShowUpdateCommunicationBand();
                    break;

                case "ICChip":  // ICチップ
                    // ICチップの小項目を表示する
                    this.ShowUpdateICChip();
                    break;

                // Switching the UHF data type to Paste hides both variable pickers, so the EPC and
                // USER variable numbers are reset to 0.
                case "DataTypeUHF":  // データタイプ
                    // 可変番号が非表示になるため可変番号を 0 にする
                    if (this.MyData.CommunicationBandSettings is UHFSettings)
                    {
                        // Both variable numbers are read once; a null number is skipped rather
                        // than created.
                        UHFSettings oUHFSettings = this.MyData.CommunicationBandSettings as UHFSettings;
                        VariableNumber oVariableNumberEPC = oUHFSettings.VariableNumberEPC;
                        VariableNumber oVariableNumberUSER = oUHFSettings.VariableNumberUSER;

                        // Each reset needs DataTypeUHF to be Paste and a non-null number, so
                        // picking Variable leaves existing numbers untouched.
                        if (oUHFSettings.DataTypeUHF == EnumDataType.Paste && oVariableNumberEPC != null)
                        {
                            oVariableNumberEPC.Number = 0;
                        }
                        if (oUHFSettings.DataTypeUHF == EnumDataType.Paste && oVariableNumberUSER != null)
                        {
                            oVariableNumberUSER.Number = 0;
                        }
                    }

                    // データタイプの表示を変更する
                    this.ShowUpdateDataTypeUHF();
                    break;
            }

            // Called after the switch for every property change, so the data object is told about
            // both settings and data changes each time.
            this.MyData.UHFSettingsChanged();
            this.MyData.UHFDataChanged();
        }
        #endregion
    }
}
