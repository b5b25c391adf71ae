/*
 * Runs the WPF panel that edits a barcode design object's basic settings: its name, pasted text or
 * a bound variable with prefix and suffix, barcode type, character set, added description, bar
 * height, magnification and bar ratio. Assigning MyData sets the DataContext and runs ShowInitial.
 * ShowInitial refreshes the printer-dependent lists and ranges first, then the data-type groups,
 * the per-symbol visibility and the minimum-bar-width readout. OnDesignSettingsChanged and
 * OnDataPropertyChanged rerun only the pieces that a changed setting or data property affects.
 * Control edits reach the parent panel through UpdatingData and UpdatedData, and
 * m_bDataContextChanged holds back UpdatedData while a new DataContext is being shown. The button
 * handlers take an undo buffer before opening their dialog and call Regist only when the dialog
 * returns OK.
 */
using DevExpress.Xpf.Editors.Validation;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign;
using TELRIVIA.MLV5.MLDesign.Variable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Library = TELRIVIA.MLV5.Common.Design.Library;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Barcode
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// バーコードオブジェクトの基本情報設定
    /// </summary>
    public partial class SetBasic : PanelContentBase
    {
        #region CONST

        /// <summary>
        /// 定数クラス
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 入力データについての情報です。
            /// </summary>
            internal struct InputData
            {
                /// <summary>
                /// 文字数の範囲を指定します。
                /// </summary>
                internal struct Length
                {
                    /// <summary>文字数の最小値</summary>
                    internal const int Min = 0;
                    /// <summary>文字数の最大値</summary>
                    internal const int Max = 9999;
                }
            }

            /// <summary>
            /// 単位ラベルの情報です。
            /// </summary>
            internal struct LblUnit
            {
                /// <summary>単位選択肢のフォーマット</summary>
                internal const string Content = "LblUnit.Content";
            }

            /// <summary>
            /// オブジェクト名称 TextBox の情報です。
            /// </summary>
            internal struct ObjectName
            {
                /// <summary>
                /// 文字数の範囲を指定します。
                /// </summary>
                internal struct Length
                {
                    /// <summary>文字数の最小値</summary>
                    internal const int Min = 1;
                    /// <summary>文字数の最大値</summary>
                    internal const int Max = 128;
                }
            }

            /// <summary>
            /// 詳細説明、追加文字の説明のデータ定義情報です。
            /// </summary>
            internal struct Description
            {
                /// <summary>
                /// オブジェクト名称に関する説明タイトル
                /// オブジェクト名称に関する説明文
                /// </summary>
                internal struct ObjectName
                {
                    /// <summary>
                    /// Each Title/Content pair in Description is a pair of resource keys.
                    /// UIElement_IsKeyboardFocusWithinChanged passes the pair to
                    /// base.ShowDescription when the matching control gains keyboard focus. Each
                    /// Title key ends in DescriptionTitle and each Content key ends in
                    /// DescriptionContent, both after the same control prefix. Renaming a key here
                    /// means renaming the resource entry as well.
                    /// </summary>
                    internal const string Title = "ObjectName.DescriptionTitle";
                    internal const string Content = "ObjectName.DescriptionContent";
                }

                /// <summary>
                /// データ形式に関する説明タイトル
                /// データ形式に関する説明文
                /// </summary>
                internal struct DataType
                {
                    internal const string Title = "DataType.DescriptionTitle";
                    internal const string Content = "DataType.DescriptionContent";
                }

                /// <summary>
                /// 文字列に関する説明タイトル
                /// 文字列に関する説明文
                /// </summary>
                internal struct PasteData
                {
                    internal const string Title = "PasteData.DescriptionTitle";
                    internal const string Content = "PasteData.DescriptionContent";
                }

                /// <summary>
                /// バインド変数に関する説明タイトル
                /// バインド変数に関する説明文
                /// </summary>
                internal struct VariableName
                {
                    internal const string Title = "VariableName.DescriptionTitle";
                    internal const string Content = "VariableName.DescriptionContent";
                }

                /// <summary>
                /// プレフィックスに関する説明タイトル
                /// プレフィックスに関する説明文
                /// </summary>
                internal struct VariablePrefix
                {
                    internal const string Title = "VariablePrefix.DescriptionTitle";
                    internal const string Content = "VariablePrefix.DescriptionContent";
                }

                /// <summary>
                /// サフィックスに関する説明タイトル
                /// サフィックスに関する説明文
                /// </summary>
                internal struct VariableSuffix
                {
                    internal const string Title = "VariableSuffix.DescriptionTitle";
                    internal const string Content = "VariableSuffix.DescriptionContent";
                }

                /// <summary>
                /// スペース削除に関する説明タイトル
                /// スペース削除に関する説明文
                /// </summary>
                internal struct IsRemoveTrailingSpaces
                {
                    internal const string Title = "IsRemoveTrailingSpaces.DescriptionTitle";
                    internal const string Content = "IsRemoveTrailingSpaces.DescriptionContent";
                }

                /// <summary>
                /// バーコード種類に関する説明タイトル
                /// バーコード種類に関する説明文
                /// </summary>
                internal struct BarType
                {
                    internal const string Title = "BarType.DescriptionTitle";
                    internal const string Content = "BarType.DescriptionContent";
                }

                /// <summary>
                /// キャラクタセットに関する説明タイトル
                /// キャラクタセットに関する説明文
                /// </summary>
                internal struct CharSet
                {
                    internal const string Title = "CharSet.DescriptionTitle";
                    internal const string Content = "CharSet.DescriptionContent";
                }

                /// <summary>
                /// 追加文字の説明に関する説明タイトル
                /// 追加文字の説明に関する説明文
                /// </summary>
                internal struct AddCharDescription
                {
                    internal const string Title = "AddCharDescription.DescriptionTitle";
                    internal const string Content = "AddCharDescription.DescriptionContent";
                }

                /// <summary>
                /// 追加文字の説明ボタンに関する説明タイトル
                /// 追加文字の説明ボタンに関する説明文
                /// </summary>
                internal struct AddCharDescriptionBtn
                {
                    internal const string Title = "AddCharDescriptionBtn.DescriptionTitle";
                    internal const string Content = "AddCharDescriptionBtn.DescriptionContent";
                }

                /// <summary>
                /// バーコード高さに関する説明タイトル
                /// バーコード高さに関する説明文
                /// </summary>
                internal struct BarHeight
                {
                    internal const string Title = "BarHeight.DescriptionTitle";
                    internal const string Content = "BarHeight.DescriptionContent";
                }

                /// <summary>
                /// 倍率に関する説明タイトル
                /// 倍率に関する説明文
                /// </summary>
                internal struct Magnification
                {
                    internal const string Title = "Magnification.DescriptionTitle";
                    internal const string Content = "Magnification.DescriptionContent";
                }

                /// <summary>
                /// 倍率の警告ボタンに関する説明タイトル
                /// 倍率の警告ボタンに関する説明文
                /// </summary>
                internal struct MagnificationWarning
                {
                    internal const string Title = "MagnificationWarning.DescriptionTitle";
                    internal const string Content = "MagnificationWarning.DescriptionContent";
                }

                /// <summary>
                /// バーレシオに関する説明タイトル
                /// バーレシオに関する説明文
                /// </summary>
                internal struct BarRatio
                {
                    internal const string Title = "BarRatio.DescriptionTitle";
                    internal const string Content = "BarRatio.DescriptionContent";
                }

                /// <summary>
                /// バーレシオの設定ボタンに関する説明タイトル
                /// バーレシオの設定ボタンに関する説明文
                /// </summary>
                internal struct SetRatio
                {
                    internal const string Title = "SetRatio.DescriptionTitle";
                    internal const string Content = "SetRatio.DescriptionContent";
                }
            }

            /// <summary>
            /// チェックするのToolTip情報です。
            /// </summary>
            internal struct ValidateToolTip
            {
                /// <summary>
                /// These keys are turned into text with GetString and passed as the message
                /// argument of LibUI.ValidateString or LibUI.ValidateNumber in the Validate
                /// handlers. The text a user sees in the warning therefore comes from the resource
                /// entry under these names.
                /// </summary>
                internal const string ObjectName = "ObjectName.ValidateToolTip";
                internal const string VariableName = "VariableName.ValidateToolTip";
                internal const string PasteData = "PasteData.ValidateToolTip";
                internal const string VariablePrefix = "VariablePrefix.ValidateToolTip";
                internal const string VariableSuffix = "VariableSuffix.ValidateToolTip";
                internal const string BarHeight = "BarHeight.ValidateToolTip";
                internal const string Magnification = "Magnification.ValidateToolTip";
            }
        }

        #endregion

        #region FIELD

        /// <summary>対応するパネル</summary>
        private Panel m_oParentPanel;

        /// <summary>データコンテキスト設定後の初期表示が完了しているか</summary>
        private bool m_bDataContextChanged;

        #endregion

        #region DEPENDENCY PROPERTY

        /// <summary>
        /// データ形式選択のアイテムリスト
        /// </summary>
        public static readonly DependencyProperty DataTypeItemsProperty =
            DependencyProperty.Register("DataTypeItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetBasic), new PropertyMetadata(null));

        /// <summary>
        /// バーコード種類選択のアイテムリスト
        /// </summary>
        public static readonly DependencyProperty BarcodeTypeItemsProperty =
            DependencyProperty.Register("BarcodeTypeItems", typeof(List<Symbol>), typeof(SetBasic), new PropertyMetadata(null));

        /// <summary>
        /// キャラクタセット選択のアイテムリスト
        /// </summary>
        public static readonly DependencyProperty CharSetItemsProperty =
            DependencyProperty.Register("CharSetItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetBasic), new PropertyMetadata(null));

        /// <summary>
        /// 追加文字判定に説明の表示選択のアイテムリスト
        /// </summary>
        public static readonly DependencyProperty AddCharDescriptionItemsProperty =
            DependencyProperty.Register("AddCharDescriptionItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetBasic), new PropertyMetadata(null));

        /// <summary>
        /// バーレシオ選択のアイテムリスト
        /// </summary>
        public static readonly DependencyProperty BarRatioItemsProperty =
            DependencyProperty.Register("BarRatioItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetBasic), new PropertyMetadata(null));

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oParentPanel">・・・対応するパネル</param>
        public SetBasic(Panel oParentPanel)
            : base(oParentPanel)
        {
            // InitializeComponent creates the named controls, such as spnBarHeight, declared in
            // the XAML, so it has to run before any line below touches them. Until it has run,
            // IsInitialized is false, and the ShowUpdate methods test that flag and return early.
            this.InitializeComponent();

            // The parent panel is used for the default description, for DetailExpanded and
            // Detail.UpdateBarType, for the undo buffer info, and as the target of UpdatingData
            // and UpdatedData. All later code assumes it is not null.
            this.m_oParentPanel = oParentPanel;

            // The bar height check is attached in code rather than through XAML. Its handler takes
            // extra Min and Max arguments that spnBarHeight_OnValidate converts to decimal and
            // uses as the allowed range.
            this.spnBarHeight.OnValidate += spnBarHeight_OnValidate;

            // コンボボックスのアイテムを設定
            DataTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumDataType));
            // These lists are built once here and reused for the control's lifetime. Later code
            // reaches items by position: BarRatioItems through (int)EnumBarRatio.Ttratio, and
            // AddCharDescriptionItems through indexes 0 to 6. Reordering or inserting enum members
            // therefore changes which choice gets hidden or shown. BarcodeTypeItems is not built
            // here; it stays null until ShowUpdatePrinter finds the printer's symbols.
            CharSetItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumCharSet));
            AddCharDescriptionItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumAddCharDescription));
            BarRatioItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumBarRatio));
        }

        #endregion

        #region PROPERTY

        /// <summary>
        /// データ形式選択のアイテムを取得、または設定します。
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> DataTypeItems
        {
            // The getter uses 'as', so it returns null when nothing has been set. Each setter is
            // private, so only this class replaces the lists.
            get { return GetValue(DataTypeItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            private set { SetValue(DataTypeItemsProperty, value); }
        }

        /// <summary>
        /// バーコード種類選択のアイテムを取得、または設定します。
        /// </summary>
        public List<Symbol> BarcodeTypeItems
        {
            // Null until ShowUpdatePrinter gets symbols from a printer. ShowUpdatePrinter stores a
            // new list object when symbols exist and calls Clear on the existing object when they
            // do not. Clear empties the same List without setting the property again, so only the
            // replacement changes the dependency property value.
            get { return GetValue(BarcodeTypeItemsProperty) as List<Symbol>; }
            private set { SetValue(BarcodeTypeItemsProperty, value); }
        }

        /// <summary>
        /// キャラクタセット選択のアイテムを取得、または設定します。
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> CharSetItems
        {
            get { return GetValue(CharSetItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            private set { SetValue(CharSetItemsProperty, value); }
        }

        /// <summary>
        /// 追加文字の説明選択のアイテムを取得、または設定します。
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> AddCharDescriptionItems
        {
            get { return GetValue(AddCharDescriptionItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            private set { SetValue(AddCharDescriptionItemsProperty, value); }
        }
        /// <summary>
        /// バーレシオ選択のアイテムを取得、または設定します。
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> BarRatioItems
        {
            get { return GetValue(BarRatioItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            private set { SetValue(BarRatioItemsProperty, value); }
        }

        #endregion

        #region METHOD
        /// <summary>
        /// 対象のオブジェクトの基本情報の設定を行います。
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.Barcode MyData
        {
            // Null whenever the DataContext is not a barcode data object. Many handlers
            // dereference MyData without checking, so the panel is expected to hold a barcode
            // before it is shown or edited.
            get { return this.DataContext as TELRIVIA.MLV5.Common.Design.Data.Barcode; }
            // The order is DataContext first, then ShowInitial. Assigning the DataContext lets
            // UserControlDataContextChanged clear m_bDataContextChanged. ShowInitial sets the flag
            // again in its finally block, so UpdatedData is held back while the new object is
            // first displayed.
            set
            {
                //データコンテキストの設定
                this.DataContext = value;

                //情報の初期表示を行います。
                this.ShowInitial();
            }
        }

        /// <summary>
        /// フォーカスを設定します。
        /// </summary>
        public override void SetFocus()
        {
            // Keyboard focus goes to the object name box. Focusing it also raises
            // IsKeyboardFocusWithinChanged, so the object name description is shown.
            this.txtObjectName.Focus();
        }

        /// <summary>
        /// デザイン設定の変更を通知します。
        /// </summary>
        /// <param name="sPropertyName">・・・変更されたプロパティ名が渡されます。</param>
        public override void OnDesignSettingsChanged(string sPropertyName)
        {
            // A null name is treated as "everything may have changed", so both the
            // printer-dependent state and the unit label are refreshed before returning.
            if (sPropertyName == null)
            {
                this.ShowUpdatePrinter();
                this.ShowUpdateUnit();
                return;
            }

            // Only three names have an effect. PrinterModel and PrinterDpm both rerun
            // ShowUpdatePrinter, because the symbol list, the height range in dots and the ratio
            // choice all come from PrinterInfo and its Dpm. CoordinateUnit only relabels and
            // re-units the height spin edit. Any other name is ignored.
            switch (sPropertyName)
            {
                case "PrinterModel":
                case "PrinterDpm":
                    this.ShowUpdatePrinter();
                    break;
                case "CoordinateUnit":
                    this.ShowUpdateUnit();
                    break;
            }
        }

        /// <summary>
        /// データのプロパティが変更されたことを通知します。
        /// </summary>
        /// <param name="sPropertyName">・・・変更されたプロパティ名が渡されます。</param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            switch (sPropertyName)
            {
                // The order matters here. UpdateGroupingObjectName must receive the old name
                // before BeforeObjectName is overwritten, otherwise the next rename would pass the
                // new name as the old one. For example, a rename from "A" to "B" sends ("A", "B")
                // and leaves "B" as the stored old name.
                case "Name":
                    // オブジェクトのグループ化
                    Manager.Design.UpdateGroupingObjectName(this.BeforeObjectName, this.MyData.Name);
                    // 変更後のオブジェクト名を保持する
                    this.BeforeObjectName = this.MyData.Name;
                    break;
                // When the type becomes Paste, the existing VariableNumber object is kept and only
                // its Number is set to 0. A null VariableNumber is left as it is.
                // ShowUpdateDataType then swaps the paste and variable groups.
                case "DataType":

                    //ペースト文字列に切り替わった場合
                    if (this.MyData.DataType == EnumDataType.Paste && this.MyData.VariableNumber != null)
                    {
                        //バインド変数通番は0にしておく
                        this.MyData.VariableNumber.Number = 0;
                    }
                    this.ShowUpdateDataType();
                    break;
                // The maximum is recalculated before the display, because
                // UpdateMagnificationMaxValue reads MyData.BarcodeType to pick the two-dimensional
                // limit of 12. Only the spin edit's MaxValue changes here; the stored
                // Magnification is clamped only in ShowUpdatePrinter. ShowUpdateBarcodeType may
                // then reset AddCharDescription to None.
                case "BarcodeType":
                    //バーの幅の最大値の調整
                    this.UpdateMagnificationMaxValue();
                    this.ShowUpdateBarcodeType();
                    break;
                // There are three outcomes. GuardbarEnabled replaces the type settings.
                // GuardbarDisabled and Exist replace the font settings with
                // CreateDefaultDataInstance. Any other choice, such as None, leaves both settings
                // objects untouched.
                case "AddCharDescription":

                    // Choosing the guard-bar description (the printer's own description font)
                    // replaces the description type settings, using the printer's first one. This assumes the font list
                    // is not empty. With no printer info, the settings stay unchanged.
                    if (this.MyData.AddCharDescription == EnumAddCharDescription.GuardbarEnabled)
                    {
                        //初期値を設定する
                        if (Manager.Design.PrinterInfo != null)
                        {
                            // A new CharDescriptionTypeSettings replaces the previous object, so
                            // any values it held are dropped. Only CharType is filled in, from
                            // FontBasic.Model of the first DescriptionFonts entry. ToList is
                            // called before First, so the font sequence is copied to a list on
                            // each selection.
                            this.MyData.CharDescriptionTypeSettings = new TELRIVIA.MLV5.Common.Design.Data.CharDescriptionTypeSettings
                            {
                                //先頭のフォントを設定する
                                CharType = Manager.Design.PrinterInfo.DescriptionFonts.ToList().First().FontBasic.Model,
                            };
                        }
                    }
                    else if (this.MyData.AddCharDescription == EnumAddCharDescription.GuardbarDisabled ||
                       this.MyData.AddCharDescription == EnumAddCharDescription.Exist)
                    {
                        //追加説明文フォント情報の設定を行う
                        this.MyData.CharDescriptionFontSettings = CharDescriptionFontSettings.CreateDefaultDataInstance();
                    }
                    break;
                // All six property names share one refresh. Changing the magnification, the ratio
                // choice or any of the four bar and space widths rebuilds the minimum-bar-width
                // readout and the warning icon from the current data.
                case "Magnification":
                case "BarRatio":
                case "NarrowBar":
                case "WideBar":
                case "NarrowSpace":
                case "WideSpace":
                    //この辺は画面上で見るとバーの太さ変わらないけれど、高さは変わるので
                    //値を更新しないとその後の動作が正しくないです。
                    this.ShowUpdateMagnification();
                    break;
            }
        }

        #endregion

        #region EVENT_METHOD

        /// <summary>
        /// オブジェクト情報を表示します。
        /// </summary>
        private void ShowInitial()
        {
            // Because of the finally block, m_bDataContextChanged becomes true on every exit. That
            // covers the early return when the control is not yet initialized and any exception
            // thrown while displaying. UpdatedData notifications are therefore never blocked for
            // longer than one ShowInitial call.
            try
            {
                if (!this.IsInitialized)
                {
                    return;
                }

                // The refresh order matters. ShowUpdateDesignSettings fills BarcodeTypeItems from
                // the printer before ShowUpdateBarcodeType searches it, and
                // ShowUpdateMagnification runs last because it reads the same list for
                // RatioSupport. The object name is saved first, so a later "Name" change can pass
                // the correct old name.
                this.m_oParentPanel.ShowDescription();

                //変更前のオブジェクト名を保持する
                this.BeforeObjectName = this.MyData.Name;

                //デザイン設定初期化
                this.ShowUpdateDesignSettings();
                //データ形式初期化
                this.ShowUpdateDataType();
                //バーコードタイプ初期化
                this.ShowUpdateBarcodeType();
                //倍率初期化
                this.ShowUpdateMagnification();
            }
            finally
            {
                // This flag is what SetBasicUpdated checks along with IsLoaded. It is cleared only
                // by UserControlDataContextChanged.
                this.m_bDataContextChanged = true;
            }
        }

        /// <summary>
        /// デザイン設定情報を表示します。
        /// </summary>
        private void ShowUpdateDesignSettings()
        {
            // Printer first, then unit. The unit step reads only the design settings, so either
            // order gives the same labels, and OnDesignSettingsChanged with a null name uses the
            // same pair.
            this.ShowUpdatePrinter();
            this.ShowUpdateUnit();
        }

        /// <summary>
        /// プリンタ情報を表示します。
        /// </summary>
        private void ShowUpdatePrinter()
        {
            // This lower bound of 1 is shared by the bar height range (in dots, passed to
            // SetDotRange) and by the magnification spin edit's MinValue.
            int iMinValue = 1;

            // The early return also protects the direct calls from OnDesignSettingsChanged, which
            // can arrive before the XAML has been loaded.
            if (!this.IsInitialized)
            {
                return;
            }

            PrinterInfo poPrinterInfo = Manager.Design.PrinterInfo;
            // With no printer, the symbol list is emptied in place and the method stops. The
            // height range, the magnification range and the ratio choice keep their previous
            // settings.
            if (poPrinterInfo == null)
            {
                if (this.BarcodeTypeItems != null)
                {
                    this.BarcodeTypeItems.Clear();
                }
                return;
            }

            //対象のプリンタでサポートしているバーコードデータデバイスを取得
            Symbol[] poSymbols = poPrinterInfo.GetSymbols(EnumSymbolGroup.Barcode);
            // Unlike the no-printer case, a null symbol array only empties the list. The method
            // goes on to set the height, magnification and ratio ranges from the printer.
            if (poSymbols == null)
            {
                if (this.BarcodeTypeItems != null)
                {
                    this.BarcodeTypeItems.Clear();
                }
            }
            else
            {
                // A new list object is stored on each refresh, which sets the dependency property
                // and lets bindings see the new symbols.
                this.BarcodeTypeItems = poSymbols.ToList();
            }

            //バーコード高さのスピンエディットの範囲を設定
            int iMaxValue;
            // For the device type tested here, the height limit comes from the printer's
            // BarcodeHeightMax. For any other device type, it is Library.MmToDot applied to the
            // printer's Dpm and 300. Either way the result is a dot count used as the upper bound.
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                iMaxValue = poPrinterInfo.SymbolCommand.BarcodeHeightMax;
            }
            else
            {
                iMaxValue = Library.MmToDot(poPrinterInfo.Device.Dpm, 300);
            }
            // The range is given in dots together with the current unit and Dpm.
            // spnBarHeight_OnValidate later receives its Min and Max arguments from this control.
            this.spnBarHeight.SetDotRange(Manager.Design.CoordinateUnit, poPrinterInfo.Device.Dpm, iMinValue, iMaxValue);
            // Only the upper end is enforced on the stored data. For example, with a limit of 1000
            // dots, a stored height of 1200 becomes 1000, while a stored 0 is left as it is.
            if (this.MyData.BarHeight > iMaxValue)
            {
                this.MyData.BarHeight = iMaxValue;
            }

            //倍率のスピンエディットの範囲を設定
            this.spnMagnify.MinValue = iMinValue;  // 最小値
            // UpdateMagnificationMaxValue must run first, because the next line reads the MaxValue
            // it sets. MaxValue is assumed to have a value at that point.
            this.UpdateMagnificationMaxValue();
            int iMagnificationMax = (int)this.spnMagnify.MaxValue.Value;
            // The stored magnification is clamped to the new limit. For example, a two-dimensional
            // type with a limit of 12 and a stored value of 20 ends up with 20 reduced to 12. A
            // value below the minimum is not raised here.
            if (this.MyData.Magnification > iMagnificationMax)
            {
                this.MyData.Magnification = iMagnificationMax;
            }

            //バーレシオ選択アイテムの表示設定
            DevExpress.Xpf.Editors.ComboBoxEditItem comboboxitem = this.BarRatioItems[(int)EnumBarRatio.Ttratio];
            // A RatioMax of 0 hides and disables the Ttratio choice. A stored Ttratio is switched
            // to AnyRatio first, so the combo box never holds a value whose item cannot be seen.
            // The item is looked up by the enum's integer value in the list built in the
            // constructor.
            if (poPrinterInfo.SymbolCommand.RatioMax == 0)
            {
                if (this.MyData.BarRatio == EnumBarRatio.Ttratio)
                {
                    this.MyData.BarRatio = EnumBarRatio.AnyRatio;
                }
                comboboxitem.Visibility = Visibility.Collapsed;
                comboboxitem.IsEnabled = false;
            }
            else
            {
                // The same item object survives printer changes, so it has to be shown and enabled
                // again explicitly. Otherwise a choice hidden for one printer would stay hidden
                // after switching to a printer with a non-zero RatioMax.
                comboboxitem.Visibility = Visibility.Visible;
                comboboxitem.IsEnabled = true;
            }
        }

        /// <summary>
        /// 倍率の最大値を更新します。
        /// </summary>
        private void UpdateMagnificationMaxValue()
        {
            //対象のプリンタでサポートしているバーコードデータデバイスを取得
            int iMaxValue = 36;

            // The limit starts at 36 and stays there for other device types, or when there is no
            // printer info. For the device type tested here, it starts from BarcodeZoomMax. It is
            // then forced to 12 when MyData.BarcodeType is one of the seven listed types. For
            // example, QrCode_Model2 gives 12 whatever BarcodeZoomMax is.
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                PrinterInfo poPrinterInfo = Manager.Design.PrinterInfo;
                if (poPrinterInfo != null)
                {
                    iMaxValue = poPrinterInfo.SymbolCommand.BarcodeZoomMax;
                    //2次元コードは最大倍率12固定
                    EnumSymbolTypes enmBarType = this.MyData.BarcodeType;
                    if (enmBarType == EnumSymbolTypes.Pdf417 ||      // PDF-417:PDF-417
                        enmBarType == EnumSymbolTypes.DataMatrix ||
                        enmBarType == EnumSymbolTypes.QrCode_Model1 ||          // QR-1:QR Code
                        enmBarType == EnumSymbolTypes.QrCode_Model2 ||         // QR-2:QR Code2
                        enmBarType == EnumSymbolTypes.Gs1CompDecBox ||  // GS1 Composite Symbols
                        enmBarType == EnumSymbolTypes.GsaiCompDecBox ||  // GSAI Composite Symbols
                        enmBarType == EnumSymbolTypes.DotStatement
                    )
                    {
                        iMaxValue = 12;
                    }
                }
            }

            // MaxValue is written on every call, so a change of symbol or printer replaces the
            // previous limit rather than narrowing it.
            this.spnMagnify.MaxValue = iMaxValue;  // 最大値
        }

        /// <summary>
        /// 表示単位を表示します。
        /// </summary>
        private void ShowUpdateUnit()
        {
            // Without design settings, neither CoordinateUnitString nor CoordinateUnit is read,
            // and the label and spin edit keep their current unit.
            if (!Manager.Design.HasSettings)
            {
                return;
            }

            // The unit label text comes from a format resource key filled with the unit's display
            // string, so the label follows the design's coordinate unit.
            this.lblBarHeightUnit.Content = GetString(Const.LblUnit.Content, Manager.Design.CoordinateUnitString);
            EnumCoordinateUnit enmCoordinateUnit = Manager.Design.CoordinateUnit;

            // The height spin edit is given the same unit, so its shown value matches the label
            // next to it.
            this.spnBarHeight.CoordinateUnit = enmCoordinateUnit;
        }

        /// <summary>
        /// データ形式の情報を更新します。
        /// </summary>
        private void ShowUpdateDataType()
        {
            // Only Paste and Variable change the groups. Any other DataType value leaves both
            // grdPaste and grdVariable as they were before.
            switch (MyData.DataType)
            {
                case EnumDataType.Paste:
                    this.grdPaste.Visibility = Visibility.Visible;
                    this.grdVariable.Visibility = Visibility.Collapsed;
                    break;
                case EnumDataType.Variable:
                    this.grdPaste.Visibility = Visibility.Collapsed;
                    this.grdVariable.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// 対象のバーコードの種類の表示を更新します。
        /// </summary>
        private void ShowUpdateBarcodeType()
        {
            // Both guards return before any visibility is changed. If the list is null or empty,
            // the panel keeps the layout left by the previous symbol.
            if (!this.IsInitialized)
            {
                return;
            }
            if (this.BarcodeTypeItems == null || this.BarcodeTypeItems.Count <= 0) { return; }

            // The query is deferred. Count and then First each walk BarcodeTypeItems again,
            // matching symbols whose SymbolBasic.Type equals the stored BarcodeType.
            IEnumerable<Symbol> oSymbols =
                from Symbol oItem in BarcodeTypeItems
                where
                    oItem.SymbolBasic.Type.Equals(MyData.BarcodeType)
                select oItem;

            // When no symbol in the current printer's list has the stored type, the method stops,
            // and all groups keep their previous visibility.
            if (oSymbols.Count() == 0)
            {
                return;
            }
            Symbol poSymbol = oSymbols.First();
            // First on a non-empty sequence returns its first element, so this guard only matters
            // if the list itself holds a null entry.
            if (poSymbol == null)
            {
                return;
            }
            EnumSymbolTypes enmCurrentSymbol = poSymbol.SymbolBasic.Type;


            //データ長を「可変」にする/しない
            //Symbols_CDB.xmlにはSupportVariable_Pというxmlタグがあるが、
            //プリンタ表に無くても、敢えてすべてのバーコードデータデバイスにおいて可変長をさせている。
            //・・・これがバグなのか仕様かは分からない。
            //プリンタ表に無い記載の変更は、こちらが管理することではない気がする。
            //但し、プリンタ表に記載されていないものの設定変更は、他の影響を踏まえ慎重に行って欲しいとの事。
            //詳細は#2562を参照すること
            this.chkIsRemoveTrailingSpaces.Visibility = poSymbol.VariableLength ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            //文字セット情報を「設定する」にする / しない
            this.grdCharSet.Visibility = enmCurrentSymbol == EnumSymbolTypes.Code128 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            //文字説明を追加する機能がサポートされている場合
            if (enmCurrentSymbol == EnumSymbolTypes.MaxiCode)
            {
                // MaxiCode hides the whole description group and leaves both the seven items and
                // the stored AddCharDescription untouched. The check near the end of the method
                // keeps the group hidden for this symbol only.
                this.grdAddCharDescription.Visibility = Visibility.Collapsed;
            }
            else if (poSymbol.GuardbarAndDescriptionSupport)
            {
                //ガードバー・説明文の追加対応
                //追加文字判定に説明文の表示する選択肢[無し]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxNon = this.AddCharDescriptionItems[0];
                // Each of the three non-MaxiCode branches sets every one of the seven items
                // (indexes 0 to 6), because the item objects are shared across symbol changes. An
                // item hidden for one symbol would otherwise stay hidden for the next. In this
                // branch, 0 and 4 are shown, 2, 5 and 6 are hidden, and 1 and 3 depend on the
                // device type.
                poComboBoxNon.Visibility = Visibility.Visible;
                poComboBoxNon.IsEnabled = true;

                //追加文字判定に説明文の表示する選択肢[文字列追加]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxAdd = this.AddCharDescriptionItems[2];
                poComboBoxAdd.Visibility = Visibility.Collapsed;
                poComboBoxAdd.IsEnabled = false;

                // Items 1 and 3 are offered only for the device type tested here. For any other
                // device type both are hidden and disabled, while the rest of this branch is the
                // same.
                if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    //追加文字判定に説明文を追加する選択肢[Unpacking Default]
                    DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxUnpackingDefault = this.AddCharDescriptionItems[1];
                    poComboBoxUnpackingDefault.Visibility = Visibility.Visible;
                    poComboBoxUnpackingDefault.IsEnabled = true;

                    //追加文字判定に説明文を追加する選択肢[Expire date]
                    DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxExpireDate = this.AddCharDescriptionItems[3];
                    poComboBoxExpireDate.Visibility = Visibility.Visible;
                    poComboBoxExpireDate.IsEnabled = true;
                }
                else
                {
                    //追加文字判定に説明文を追加する選択肢[Unpacking Default]
                    DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxUnpackingDefault = this.AddCharDescriptionItems[1];
                    poComboBoxUnpackingDefault.Visibility = Visibility.Collapsed;
                    poComboBoxUnpackingDefault.IsEnabled = false;

                    //追加文字判定に説明文を追加する選択肢[Expire date]
                    DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxExpireDate = this.AddCharDescriptionItems[3];
                    poComboBoxExpireDate.Visibility = Visibility.Collapsed;
                    poComboBoxExpireDate.IsEnabled = false;
                }

                //追加文字判定に説明文を追加する選択肢[添付文字列から追加]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxAttach = this.AddCharDescriptionItems[4];
                poComboBoxAttach.Visibility = Visibility.Visible;
                poComboBoxAttach.IsEnabled = true;

                //追加文字判定に説明文を追加する選択肢[先頭文字から追加]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxFormat = this.AddCharDescriptionItems[5];
                poComboBoxFormat.Visibility = Visibility.Collapsed;
                poComboBoxFormat.IsEnabled = false;

                //追加文字判定に説明文を追加する選択肢[ショット番号]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxCount = this.AddCharDescriptionItems[6];
                poComboBoxCount.Visibility = Visibility.Collapsed;
                poComboBoxCount.IsEnabled = false;

                EnumAddCharDescription eType = this.MyData.AddCharDescription;
                // After the items are set, a stored choice that this branch does not offer is
                // replaced. For example, Top saved while Code128 was selected becomes None when
                // the user switches to a symbol with GuardbarAndDescriptionSupport.
                if (eType == EnumAddCharDescription.Exist ||
                    eType == EnumAddCharDescription.Top ||
                    eType == EnumAddCharDescription.Bottom)
                {
                    //文字列追加の場合
                    //サポートしていない場合
                    this.MyData.AddCharDescription = EnumAddCharDescription.None;
                }
            }
            else if (enmCurrentSymbol == EnumSymbolTypes.StdCartonId_Gs1_128)
            {
                //CDBユーザコード
                //追加文字判定に説明文の表示する選択肢[無し]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxNon = this.AddCharDescriptionItems[0];
                // For this symbol the shown items are 0, 5 and 6, and items 1 to 4 are hidden and
                // disabled.
                poComboBoxNon.Visibility = Visibility.Visible;
                poComboBoxNon.IsEnabled = true;

                //追加文字判定に説明文を追加する選択肢[Unpacking Default]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxUnpackingDefault = this.AddCharDescriptionItems[1];
                poComboBoxUnpackingDefault.Visibility = Visibility.Collapsed;
                poComboBoxUnpackingDefault.IsEnabled = false;

                //追加文字判定に説明文を追加する選択肢[文字列追加]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxAdd = this.AddCharDescriptionItems[2];
                poComboBoxAdd.Visibility = Visibility.Collapsed;
                poComboBoxAdd.IsEnabled = false;

                //追加文字判定に説明文を追加する選択肢[Expire date]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxExpireDate = this.AddCharDescriptionItems[3];
                poComboBoxExpireDate.Visibility = Visibility.Collapsed;
                poComboBoxExpireDate.IsEnabled = false;

                //追加文字判定に説明文を追加する選択肢[添付文字列から追加]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxAttach = this.AddCharDescriptionItems[4];
                poComboBoxAttach.Visibility = Visibility.Collapsed;
                poComboBoxAttach.IsEnabled = false;

                //追加文字判定に説明文を追加する選択肢[先頭文字から追加]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxFormat = this.AddCharDescriptionItems[5];
                poComboBoxFormat.Visibility = Visibility.Visible;
                poComboBoxFormat.IsEnabled = true;

                //追加文字判定に説明文を追加する選択肢[ショット番号]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxCount = this.AddCharDescriptionItems[6];
                poComboBoxCount.Visibility = Visibility.Visible;
                poComboBoxCount.IsEnabled = true;

                // For GS1-128 (standard carton ID), the only choices kept are None, Top and
                // Bottom. Any other stored choice in the listed set falls back to None.
                EnumAddCharDescription eType = this.MyData.AddCharDescription;
                if (eType == EnumAddCharDescription.NoneGuardbarEnabled ||
                    eType == EnumAddCharDescription.Exist ||
                    eType == EnumAddCharDescription.GuardbarEnabled ||
                    eType == EnumAddCharDescription.GuardbarDisabled)
                {
                    //サポートしていない場合
                    this.MyData.AddCharDescription = EnumAddCharDescription.None;
                }
            }
            else
            {
                //上記以外の場合は表示しない
                //追加文字判定に説明文の表示する選択肢[無し]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxNon = this.AddCharDescriptionItems[0];
                // This is the fallback for any other symbol: only items 0 and 2 are shown. A
                // stored guard-bar choice, Top or Bottom is then reset to None, while Exist is
                // kept.
                poComboBoxNon.Visibility = Visibility.Visible;
                poComboBoxNon.IsEnabled = true;

                //追加文字判定に説明文を追加する選択肢[Unpacking Default]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxUnpackingDefault = this.AddCharDescriptionItems[1];
                poComboBoxUnpackingDefault.Visibility = Visibility.Collapsed;
                poComboBoxUnpackingDefault.IsEnabled = false;

                //追加文字判定に説明文を追加する選択肢[文字列追加]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxAdd = this.AddCharDescriptionItems[2];
                poComboBoxAdd.Visibility = Visibility.Visible;
                poComboBoxAdd.IsEnabled = true;

                //追加文字判定に説明文を追加する選択肢[Expire date]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxExpireDate = this.AddCharDescriptionItems[3];
                poComboBoxExpireDate.Visibility = Visibility.Collapsed;
                poComboBoxExpireDate.IsEnabled = false;

                //追加文字判定に説明文を追加する選択肢[添付文字列から追加]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxAttach = this.AddCharDescriptionItems[4];
                poComboBoxAttach.Visibility = Visibility.Collapsed;
                poComboBoxAttach.IsEnabled = false;

                //追加文字判定に説明文を追加する選択肢[先頭文字から追加]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxFormat = this.AddCharDescriptionItems[5];
                poComboBoxFormat.Visibility = Visibility.Collapsed;
                poComboBoxFormat.IsEnabled = false;

                //追加文字判定に説明文を追加する選択肢[ショット番号]
                DevExpress.Xpf.Editors.ComboBoxEditItem poComboBoxCount = this.AddCharDescriptionItems[6];
                poComboBoxCount.Visibility = Visibility.Collapsed;
                poComboBoxCount.IsEnabled = false;

                EnumAddCharDescription eType = this.MyData.AddCharDescription;
                if (eType == EnumAddCharDescription.NoneGuardbarEnabled ||
                    eType == EnumAddCharDescription.GuardbarEnabled ||
                    eType == EnumAddCharDescription.GuardbarDisabled ||
                    eType == EnumAddCharDescription.Top ||
                    eType == EnumAddCharDescription.Bottom)
                {
                    //サポートしていない場合
                    this.MyData.AddCharDescription = EnumAddCharDescription.None;
                }
            }
            // The group is shown again for every symbol except MaxiCode, which undoes the hide
            // left by a previously selected MaxiCode.
            if (enmCurrentSymbol != EnumSymbolTypes.MaxiCode)
            {
                this.grdAddCharDescription.Visibility = Visibility.Visible;
            }

            //バーコード高さ設定する選択肢情報を「設定する」にする / しない
            this.grdHeight.Visibility = poSymbol.HeightSupport ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            //倍率設定する選択肢情報を「設定する」にする / しない
            //倍率が設定できないため、非表示とします。
            this.grdMagnification.Visibility = enmCurrentSymbol == EnumSymbolTypes.MaxiCode ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            //バーレシオ設定する選択肢情報を「設定する」にする / しない
            this.grdBarRatio.Visibility = poSymbol.RatioSupport ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            // enmSymbol holds the same type as enmCurrentSymbol. For these five types the parent's
            // detail area is expanded, but it is never collapsed here, so it stays open after
            // switching to another symbol. Detail.UpdateBarType then receives whether focus is
            // inside this panel.
            EnumSymbolTypes enmSymbol = poSymbol.SymbolBasic.Type;
            if (enmSymbol == EnumSymbolTypes.Code128 ||
                enmSymbol == EnumSymbolTypes.Itf ||
                enmSymbol == EnumSymbolTypes.Code39 ||
                enmSymbol == EnumSymbolTypes.Code93 ||
                enmSymbol == EnumSymbolTypes.Gs1CompDecBox)
            {
                //文字列を入力可能な選択肢を選んでいる時
                this.m_oParentPanel.DetailExpanded = true;
            }

            //データバー補足説明の更新を行います。
            this.m_oParentPanel.Detail.UpdateBarType(this.IsKeyboardFocusWithin);
        }

        /// <summary>
        /// 倍率を再設定します。
        /// </summary>
        private void ShowUpdateMagnification()
        {
            if (!this.IsInitialized)
            {
                return;
            }

            //倍率の推奨値情報を非表示にする/しない
            if (Manager.Design.HasSettings &&
                Manager.Design.Settings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                // The readout is shown only for the ColorPrinter device type with settings
                // present. useRatio stays false unless a symbol of the stored type is found and
                // reports RatioSupport. The lookup uses the same query as ShowUpdateBarcodeType.
                bool useRatio = false;
                if (this.BarcodeTypeItems != null && this.BarcodeTypeItems.Count > 0)
                {
                    IEnumerable<Symbol> oSymbols =
                        from Symbol oItem in BarcodeTypeItems
                        where
                            oItem.SymbolBasic.Type.Equals(MyData.BarcodeType)
                        select oItem;
                    if (oSymbols != null && oSymbols.Count() > 0)
                    {
                        Symbol poSymbol = oSymbols.First();
                        if (poSymbol != null)
                        {
                            //バーレシオ設定する選択肢情報を「設定する」にする / しない
                            useRatio = poSymbol.RatioSupport;
                        }
                    }
                }

                // The design's dot density is the default. It is replaced only when the driver's
                // printer is valid and its X resolution is one of the three listed DPI values; any
                // other resolution keeps the default.
                double dotdensity = Manager.Design.DotDensity;
                // A new PrinterSettings is built on every refresh. IsValid is false when no
                // installed printer has the driver name set here, and then the default density is
                // used.
                System.Drawing.Printing.PrinterSettings printSettings = new System.Drawing.Printing.PrinterSettings();
                printSettings.PrinterName = Manager.Design.Printer.DriverInfo.DriverName;
                if (printSettings.IsValid)
                {
                    int intDpi = printSettings.DefaultPageSettings.PrinterResolution.X;
                    switch (intDpi)
                    {
                        case 203:
                        case 305:
                        case 609:
                            {
                                // DPI is divided by 25.4 (millimetres per inch) and rounded half
                                // away from zero to whole dots per millimetre. So 203 gives 7.99,
                                // which rounds to 8; 305 gives 12.01, which rounds to 12; and 609
                                // gives 23.98, which rounds to 24.
                                dotdensity = Math.Round(intDpi / 25.4, 0, MidpointRounding.AwayFromZero);
                            }
                            break;
                        default:
                            break;
                    }
                }

                // The result is shown with the unit mm in the label format below, so
                // GetMinimumBarWidth is read here as a width in millimetres.
                double dMinBarWidth = MyData.GetMinimumBarWidth(dotdensity, useRatio);

                this.lblMagnificationValue.Visibility = Visibility.Visible;
                this.lblMagnificationValue.Content = string.Format("({0:0.0000}mm)", dMinBarWidth);
                // The warning button appears whenever the width is below 1/6, about 0.1667. For
                // example, 0.1250 is shown as "(0.1250mm)" with the warning, while 0.2000 hides
                // it.
                if (dMinBarWidth < 1.0 / 6.0)
                {
                    this.btnMagnificationWarning.Visibility = Visibility.Visible;
                }
                else
                {
                    this.btnMagnificationWarning.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                //従来どおりの動作
                this.lblMagnificationValue.Visibility = Visibility.Collapsed;
                // For other device types, or with no settings, both the readout and the warning
                // are hidden.
                this.btnMagnificationWarning.Visibility = Visibility.Collapsed;
            }
        }

        #region PRIVATE_EVENT

        #region イベント（共通）

        /// <summary>
        /// コントロール内でUpdatingイベント発生時の処理を行います。
        /// </summary>
        private void SetBasicUpdating()
        {
            // UpdatingData is passed on only after the control has loaded; its return value is not
            // used here. IsLoaded is false during construction and first binding, so setup changes
            // are not reported.
            if (this.IsLoaded)
            {// ロード完了後に通知
                m_oParentPanel.UpdatingData();
            }
        }

        /// <summary>
        /// コントロール内でUpdatedイベント発生時の処理を行います。
        /// </summary>
        private void SetBasicUpdated()
        {
            // Both conditions are needed. IsLoaded blocks reports before the first load.
            // m_bDataContextChanged blocks reports from bindings refreshed while a new DataContext
            // is being displayed, until ShowInitial's finally block sets the flag again.
            if (this.IsLoaded && this.m_bDataContextChanged)
            {// ロード完了後に通知
                m_oParentPanel.UpdatedData();
            }
        }

        /// <summary>
        /// データコンテキスト変更時の処理を行います。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the flag here suppresses SetBasicUpdated until ShowInitial has run for the
            // new context.
            this.m_bDataContextChanged = false;
        }

        /// <summary>
        /// IsKeyboardFocusWithin 変更時の処理を行います。
        /// </summary>
        /// <param name="sender">オブジェクトが渡されます。</param>
        /// <param name="e">引数が渡されます。</param>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // One handler serves all the described controls. Gaining focus shows the Title/Content
            // pair for the control that sent the event, and a sender not listed here changes
            // nothing. Losing focus on any sender restores the parent panel's default description.
            if ((bool)e.NewValue)
            {
                if (sender == this.txtObjectName)
                {
                    base.ShowDescription(
                        Const.Description.ObjectName.Title,
                        Const.Description.ObjectName.Content);
                }
                else if (sender == this.drpDataType) //drpDataTypeの説明
                {
                    base.ShowDescription(
                        Const.Description.DataType.Title,
                        Const.Description.DataType.Content);
                }
                else if (sender == this.txtPasteData) //txtPasteDataの説明
                {
                    base.ShowDescription(
                        Const.Description.PasteData.Title,
                        Const.Description.PasteData.Content);
                }
                else if (sender == this.bteVariableName) //VariableNumber(バインド変数)の説明
                {
                    base.ShowDescription(
                        Const.Description.VariableName.Title,
                        Const.Description.VariableName.Content);
                }
                else if (sender == this.txtVariablePrefix) //プレフィックスの説明
                {
                    base.ShowDescription(
                        Const.Description.VariablePrefix.Title,
                        Const.Description.VariablePrefix.Content);
                }
                else if (sender == this.txtVariableSuffix) //サフィックスの説明
                {
                    base.ShowDescription(
                        Const.Description.VariableSuffix.Title,
                        Const.Description.VariableSuffix.Content);
                }
                else if (sender == this.chkIsRemoveTrailingSpaces) //x 規定数超えの場合にスペースを削除するのチェックボックスの説明
                {
                    base.ShowDescription(
                        Const.Description.IsRemoveTrailingSpaces.Title,
                        Const.Description.IsRemoveTrailingSpaces.Content);
                }
                else if (sender == this.drpBarcodeType) //バーコードの種類の説明
                {
                    base.ShowDescription(
                        Const.Description.BarType.Title,
                        Const.Description.BarType.Content);
                }
                else if (sender == this.drpCharSet) //キャラクタセットの説明
                {
                    base.ShowDescription(
                        Const.Description.CharSet.Title,
                        Const.Description.CharSet.Content);
                }
                else if (sender == this.drpAddCharDescription) //追加文字判定に説明を追加の説明
                {
                    base.ShowDescription(
                        Const.Description.AddCharDescription.Title,
                        Const.Description.AddCharDescription.Content);
                }
                else if (sender == this.btnAddCharDescription) //追加文字判定に説明を追加する時詳細説明ボタンの説明
                {
                    base.ShowDescription(
                        Const.Description.AddCharDescriptionBtn.Title,
                        Const.Description.AddCharDescriptionBtn.Content);
                }
                else if (sender == this.spnBarHeight) //バーの高さの説明
                {
                    base.ShowDescription(
                        Const.Description.BarHeight.Title,
                        Const.Description.BarHeight.Content);
                }
                else if (sender == this.spnMagnify) //倍率の説明
                {
                    base.ShowDescription(
                        Const.Description.Magnification.Title,
                        Const.Description.Magnification.Content);
                }
                else if (sender == this.btnMagnificationWarning) //倍率の警告アイコンの説明
                {
                    base.ShowDescription(
                        Const.Description.MagnificationWarning.Title,
                        Const.Description.MagnificationWarning.Content);
                }
                else if (sender == this.drpBarRatio) //バーレシオの説明
                {
                    base.ShowDescription(
                        Const.Description.BarRatio.Title,
                        Const.Description.BarRatio.Content);
                }
                else if (sender == this.btnSetRatio) //バーレシオの自動調整アイコンの説明
                {
                    base.ShowDescription(
                        Const.Description.SetRatio.Title,
                        Const.Description.SetRatio.Content);
                }
            }
            else
            {
                //フォーカスが無くなった時
                this.m_oParentPanel.ShowDescription();
            }
        }

        #endregion

        #region txtObjectName（オブジェクト名称）

        /// <summary>
        /// txtObjectName（オブジェクト名称）Validate 時の処理を行います。
        /// </summary>
        /// <param name="sender">TextEdit が渡されます。</param>
        /// <param name="e">ValidationEventArgs が渡されます。</param>
        private void txtObjectName_Validate(
            object sender,
            DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Without data or without keyboard focus inside this panel, the handler returns
            // without touching e, so the editor's own validity result stands.
            if (this.MyData == null)
            {
                return;
            }

            // オブジェクト要素がフォーカスを持っている場合のみチェック
            if (this.IsKeyboardFocusWithin)
            {
                //バリデーションチェック
                string message;
                // The name must be 1 to 128 characters. The second argument is false here and only
                // OK passes, whereas the paste, prefix and suffix checks pass true and also accept
                // EmptyOK.
                EnumValidateResult enmRet = LibUI.ValidateString(
                    e.Value,
                    false,
                    Const.ObjectName.Length.Min,
                    Const.ObjectName.Length.Max,
                    EnumValidateType.None,
                    GetString(Const.ValidateToolTip.ObjectName), //オブジェクト名称ひらがな、漢字など無効文字
                    out message);
                if (enmRet != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }
                // The value is marked valid before the later checks, and each of them can still
                // set it back to invalid and return with its own message.
                e.IsValid = true;

                //先頭スペースや半角スペースの抑制を行います。
                string pStrMssage;
                // A true result from IsSpaceObjectName rejects the name, using the message it
                // returns as the warning.
                if (Manager.Design.IsSpaceObjectName(e.Value.ToString(), out pStrMssage))
                {
                    e.IsValid = false;
                    e.SetError(pStrMssage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }

                //テキストに変更がない場合に重複チェックをしないようにする。
                if (!string.IsNullOrEmpty(this.MyData.Name) && this.MyData.Name.Equals(e.Value.ToString()))
                {
                    // An unchanged name skips the duplicate check, so the object is not reported
                    // as clashing with itself. The comparison is an exact, case-sensitive string
                    // match. An empty stored Name never takes this shortcut.
                    e.IsValid = true;
                    return;
                }

                //同一名前の設計オブジェクトがないかチェック
                string poMessage;
                // Only the Exist result rejects the name. Any other result from IsExistsObjectName
                // accepts it.
                EnumExistsResult poExistsResult = Manager.Design.IsExistsObjectName(e.Value.ToString(), out poMessage);
                if (poExistsResult == EnumExistsResult.Exist)
                {
                    e.IsValid = false;
                    e.SetError(poMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }
                e.IsValid = true;
            }
        }

        /// <summary>
        /// オブジェクト名称 TextBox での Updating 時の処理を行います。
        /// </summary>
        /// <param name="sender">TextBox が渡されます</param>
        /// <param name="e">EventArgs が渡されます</param>
        private void txtObjectName_Updating(object sender, EventArgs e)
        {
            // Like the other Updating and Updated handlers below, this only forwards to
            // SetBasicUpdating or SetBasicUpdated. The loaded and DataContext checks in those two
            // methods decide whether the parent panel is told.
            this.SetBasicUpdating();
        }

        /// <summary>
        /// オブジェクト名称 TextBox での Updated 時の処理を行います。
        /// </summary>
        /// <param name="sender">TextBox が渡されます</param>
        /// <param name="e">EventArgs が渡されます</param>
        private void txtObjectName_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #region grdDataType（データ形式 ComboBox）

        /// <summary>
        /// drpDataType（データ形式 ComboBox）での Updating 時の処理を行います。
        /// </summary>
        /// <param name="sender">ComboBox が渡されます。</param>
        /// <param name="e">EventArgs が渡されます。</param>
        private void drpDataType_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// drpDataType（データ形式 ComboBox）での Updated 時の処理を行います。
        /// </summary>
        /// <param name="sender">ComboBox が渡されます。</param>
        /// <param name="e">EventArgs が渡されます。</param>
        private void drpDataType_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }


        #region フォーカスを失って、バリデーションを通過した時(drpDataName)

        /// <summary>
        /// drpDataType の SourceUpdated 時の処理を行います。
        /// </summary>
        /// <param name="sender">ComboBoxEdit が渡されます</param>
        /// <param name="e">DataTransferEventArgs が渡されます</param>
        private void drpDataType_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Only a ComboBoxEditEx target is handled; any other binding target is ignored.
            ComboBoxEditEx poComboBoxEx = e.TargetObject as ComboBoxEditEx;
            if (poComboBoxEx == null)
            {
                return;
            }

            // The undo info is read from the parent panel's property rather than obtained from
            // UpdatingData, and Regist is not called in this handler.
            Design.Manager.DesignUndoBufferInfo poUndo = this.m_oParentPanel.DesignUndoBufferInfo;

            // Switching to variable data does not report a design change here. Any other selection
            // reports one through the undo buffer's item.
            if (poComboBoxEx.SelectedValue.Equals(EnumDataType.Variable))
            {
                //データ名はバインド変数に変わらないので、処理を終了
                return;
            }

            // Any selection other than Variable, such as Paste, reports a design change with the
            // current undo buffer item.
            Manager.Input.DesignChanged(poUndo.BufferItem);
        }

        #endregion

        #endregion

        #region bteVariableName（バインド変数ボタンエディット（vardata.xml参照））

        /// <summary>
        /// bteVariableName（バインド変数ボタンエディット（vardata.xml参照））での DefaultButtonClick 時の処理を行います。
        /// </summary>
        /// <param name="sender">ButtonEdit が渡されます。</param>
        /// <param name="e">RoutedEventArgs が渡されます。</param>
        private void bteVariableName_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // UpdatingData is called before the dialog opens, so the undo buffer captures the
            // state from before the selection.
            Design.Manager.DesignUndoBufferInfo poUndo = this.m_oParentPanel.UpdatingData();

            //変数選択ダイアログに指定された初期値を決める
            EnumVariableReference? enmVariableReferrence = Manager.Variable.GetSelectVariableReferrence(this.MyData.VariableReference, this.MyData.VariableNumber);
            SelectVariableItem poItem;

            //バインド変数選択
            EnumResult enmRet = Manager.Variable.SelectVariable(
                enmVariableReferrence,
                this.MyData.VariableNumber,
                this,
                out poItem,
                EnumVariableAddType.All
            );

            // If the dialog is cancelled or returns no item, nothing is changed or registered.
            // DesignChanged fires only when the number or the reference differs; object.Equals is
            // used so that a null VariableNumber is handled. Regist still runs when the same
            // variable is chosen again.
            if (enmRet == EnumResult.OK && poItem != null)
            {
                //バインド変数アドレスの変更があった
                if (!object.Equals(this.MyData.VariableNumber, poItem.VariableItem.Number) ||
                    !this.MyData.VariableReference.Equals(poItem.VariableReference))
                {
                    this.MyData.VariableNumber = poItem.VariableItem.Number;
                    this.MyData.VariableReference = poItem.VariableReference;

                    Manager.Input.DesignChanged(poUndo.BufferItem);
                }

                //操作を登録
                poUndo.Regist();
            }
        }

        #endregion

        #region txtPasteData（データ文字列 TextBox）

        /// <summary>
        /// txtPasteData（データ文字列 TextBox）Validate 時の処理を行います。
        /// </summary>
        /// <param name="sender">TextEdit が渡されます。</param>
        /// <param name="e">ValidationEventArgs が渡されます。</param>
        private void txtPasteData_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // オブジェクト要素がフォーカスを持っている場合のみチェック
            if (this.IsKeyboardFocusWithin)
            {
                //バリデーションチェック
                string message;
                // Paste text may be 0 to 9999 characters. Both OK and EmptyOK pass, so an empty
                // string is accepted.
                EnumValidateResult enmRet = LibUI.ValidateString(
                    e.Value,
                    true,
                    Const.InputData.Length.Min,
                    Const.InputData.Length.Max,
                    EnumValidateType.None,
                    GetString(Const.ValidateToolTip.PasteData), //データ文字列に使えない文字あり
                    out message);
                if (enmRet != EnumValidateResult.OK && enmRet != EnumValidateResult.EmptyOK)
                {
                    e.IsValid = false;
                    e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }
                e.IsValid = true;
            }
        }

        /// <summary>
        /// データ文字列 TextBox での Updating 時の処理を行います。
        /// </summary>
        /// <param name="sender">TextBox が渡されます</param>
        /// <param name="e">EventArgs が渡されます</param>
        private void txtPasteData_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// データ文字列 TextBox での Updated 時の処理を行います。
        /// </summary>
        /// <param name="sender">TextBox が渡されます</param>
        /// <param name="e">EventArgs が渡されます</param>
        private void txtPasteData_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #region txtVariablePrefix（プレフィックスTextBox）

        /// <summary>
        /// txtVariablePrefix（プレフィックスTextBox）Validate 時の処理を行います。
        /// </summary>
        /// <param name="sender">TextEdit が渡されます。</param>
        /// <param name="e">ValidationEventArgs が渡されます。</param>
        private void txtVariablePrefix_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // オブジェクト要素がフォーカスを持っている場合のみチェック
            if (this.IsKeyboardFocusWithin)
            {
                //バリデーションチェック
                string message;
                // The prefix follows the same rules as the paste text: 0 to 9999 characters, with
                // empty accepted. Only the tooltip key differs.
                EnumValidateResult enmRet = LibUI.ValidateString(
                    e.Value,
                    true,
                    Const.InputData.Length.Min,
                    Const.InputData.Length.Max,
                    EnumValidateType.None,
                    GetString(Const.ValidateToolTip.VariablePrefix), //データ文字列に使えない文字あり
                    out message);
                if (enmRet != EnumValidateResult.OK && enmRet != EnumValidateResult.EmptyOK)
                {
                    e.IsValid = false;
                    e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }
                e.IsValid = true;
            }
        }

        /// <summary>
        /// プレフィックス TextBox での Updating 時の処理を行います。
        /// </summary>
        /// <param name="sender">TextBox が渡されます</param>
        /// <param name="e">EventArgs が渡されます</param>
        private void txtVariablePrefix_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// プレフィックス TextBox での Updated 時の処理を行います。
        /// </summary>
        /// <param name="sender">TextBox が渡されます</param>
        /// <param name="e">EventArgs が渡されます</param>
        private void txtVariablePrefix_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #region txtVariableSuffix（サフィックスTextBox）

        /// <summary>
        /// txtVariableSuffix（サフィックスTextBox）Validate 時の処理を行います。
        /// </summary>
        /// <param name="sender">TextEdit が渡されます。</param>
        /// <param name="e">ValidationEventArgs が渡されます。</param>
        private void txtVariableSuffix_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // オブジェクト要素がフォーカスを持っている場合のみチェック
            if (this.IsKeyboardFocusWithin)
            {
                //バリデーションチェック
                string message;
                // The suffix check repeats the prefix rules with its own tooltip key.
                EnumValidateResult enmRet = LibUI.ValidateString(
                    e.Value,
                    true,
                    Const.InputData.Length.Min,
                    Const.InputData.Length.Max,
                    EnumValidateType.None,
                    GetString(Const.ValidateToolTip.VariableSuffix), //データ文字列に使えない文字あり
                    out message);
                if (enmRet != EnumValidateResult.OK && enmRet != EnumValidateResult.EmptyOK)
                {
                    e.IsValid = false;
                    e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }
                e.IsValid = true;
            }
        }

        /// <summary>
        /// サフィックス TextBox での Updating 時の処理を行います。
        /// </summary>
        /// <param name="sender">TextBox が渡されます</param>
        /// <param name="e">EventArgs が渡されます</param>
        private void txtVariableSuffix_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// サフィックス TextBox での Updated 時の処理を行います。
        /// </summary>
        /// <param name="sender">TextBox が渡されます</param>
        /// <param name="e">EventArgs が渡されます</param>
        private void txtVariableSuffix_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #region chkIsRemoveTrailingSpaces（x計数を超えた場合にスペースを削除する（追加文字判定にスペースを挿入する場合は使用不可）チェックボックス）

        /// <summary>
        /// chkIsRemoveTrailingSpaces（x計数を超えた場合にスペースを削除する（追加文字判定にスペースを挿入する場合は使用不可）チェックボックス）での Updating 時の処理を行います。
        /// </summary>
        /// <param name="sender">CheckBox が渡されます。</param>
        /// <param name="e">EventArgs が渡されます。</param>
        private void chkIsRemoveTrailingSpaces_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// chkIsRemoveTrailingSpaces（x計数を超えた場合にスペースを削除する（追加文字判定にスペースを挿入する場合は使用不可）チェックボックス）での Updated 時の処理を行います。
        /// </summary>
        /// <param name="sender">CheckBox が渡されます。</param>
        /// <param name="e">EventArgs が渡されます。</param>
        private void chkIsRemoveTrailingSpaces_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #region drpBarcodeType（バーコード形式選択 ComboBox）

        /// <summary>
        /// drpBarcodeType（バーコード形式選択 ComboBox）での Updating 時の処理を行います。
        /// </summary>
        /// <param name="sender">ComboBox が渡されます。</param>
        /// <param name="e">EventArgs が渡されます。</param>
        private void drpBarcodeType_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// drpBarcodeType（バーコード形式選択 ComboBox）での Updated 時の処理を行います。
        /// </summary>
        /// <param name="sender">ComboBox が渡されます。</param>
        /// <param name="e">EventArgs が渡されます。</param>
        private void drpBarcodeType_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #region drpCharSet（キャラクタセット制御選択 ComboBox）

        /// <summary>
        /// drpCharSet（キャラクタセット制御選択 ComboBox）での Updating 時の処理を行います。
        /// </summary>
        /// <param name="sender">ComboBox が渡されます。</param>
        /// <param name="e">EventArgs が渡されます。</param>
        private void drpCharSet_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// drpCharSet（キャラクタセット制御選択 ComboBox）での Updated 時の処理を行います。
        /// </summary>
        /// <param name="sender">ComboBox が渡されます。</param>
        /// <param name="e">EventArgs が渡されます。</param>
        private void drpCharSet_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #region drpAddCharDescription（追加文字の説明選択ComboBox）

        /// <summary>
        /// drpAddCharDescription（追加文字の説明選択ComboBox）での Updating 時の処理を行います。
        /// </summary>
        /// <param name="sender">ComboBox が渡されます。</param>
        /// <param name="e">EventArgs が渡されます。</param>
        private void drpAddCharDescription_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// drpAddCharDescription（追加文字の説明選択ComboBox）での Updated 時の処理を行います。
        /// </summary>
        /// <param name="sender">ComboBox が渡されます。</param>
        /// <param name="e">EventArgs が渡されます。</param>
        private void drpAddCharDescription_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// 詳細設定ボタンでのClick 時の処理を行います。
        /// </summary>
        /// <param name="sender">Button が渡されます。</param>
        /// <param name="e">RoutedEventArgs が渡されます。</param>
        private void btnAddCharDescription_Click(object sender, RoutedEventArgs e)
        {
            // The undo buffer is prepared before SetCharDescription opens, and Regist is called
            // only on OK. Any other result leaves the prepared buffer unregistered.
            Design.Manager.DesignUndoBufferInfo poUndo = Manager.Design.RegistSelectedObjectUndoReady();

            //文字説明に入力可能な文字幅を計算、表示し、指定サイズ以上年文字は自動的に折り返す
            EnumResult enmRet = Manager.Design.SetCharDescription(this, this.MyData);
            if (enmRet != EnumResult.OK)
            {
                return;
            }

            //操作を登録
            poUndo.Regist();
        }
        #endregion

        #region spnBarHeight（バー高さ CoordinateSpinEdit）

        /// <summary>
        /// spnBarHeight（バー高さ CoordinateSpinEdit）Validate 時の処理を行います。
        /// </summary>
        /// <param name="sender">TextBox が渡されます。</param>
        /// <param name="e">ValidationEventArgs が渡されます。</param>
        private void spnBarHeight_OnValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e, object Min, object Max)
        {
            if (this.MyData == null)
            {
                return;
            }

            // オブジェクト要素がフォーカスを持っている場合のみチェック
            if (this.IsKeyboardFocusWithin)
            {
                //バリデーションチェック
                string message;
                // The range comes from the Min and Max the spin edit supplies with the event,
                // converted to decimal. Unlike the magnification check, an EmptyOK result is
                // rejected here, so an empty height fails.
                EnumValidateResult enmRet = LibUI.ValidateNumber(
                    e.Value,
                    null,
                    null,
                    Convert.ToDecimal(Min),
                    Convert.ToDecimal(Max),
                    GetString(Const.ValidateToolTip.BarHeight), //バーコードの高さの値が不正です
                    out message);
                if (enmRet != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }
                e.IsValid = true;
            }
        }

        /// <summary>
        /// バー高さ CoordinateSpinEdit での Updating 時の処理を行います。
        /// </summary>
        /// <param name="sender">CoordinateSpinEdit が渡されます</param>
        /// <param name="e">EventArgs が渡されます</param>
        private void spnBarHeight_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// バー高さ CoordinateSpinEdit での Updated 時の処理を行います。
        /// </summary>
        /// <param name="sender">CoordinateSpinEdit が渡されます</param>
        /// <param name="e">EventArgs が渡されます</param>
        private void spnBarHeight_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        #endregion

        #region spnMagnify（倍率 SpinEdit）

        /// <summary>
        /// spnMagnify（倍率 SpinEdit）Validate 時の処理を行います。
        /// </summary>
        /// <param name="sender">TextBox が渡されます。</param>
        /// <param name="e">ValidationEventArgs が渡されます。</param>
        private void spnMagnification_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (this.MyData == null)
            {
                return;
            }

            // オブジェクト要素がフォーカスを持っている場合のみチェック
            if (this.IsKeyboardFocusWithin)
            {
                //バリデーションチェック
                string message;
                // This check uses a fixed range of 1 to 200 and also accepts EmptyOK. The spin
                // edit's MaxValue, set in UpdateMagnificationMaxValue, is a separate limit.
                decimal minValue = 1;
                decimal maxValue = 200;
                EnumValidateResult enmRet = LibUI.ValidateNumber(
                    e.Value,
                    null,
                    null,
                    minValue,
                    maxValue,
                    GetString(Const.ValidateToolTip.Magnification), //バー幅の倍率の値が不正です
                    out message);
                if (enmRet != EnumValidateResult.OK && enmRet != EnumValidateResult.EmptyOK)
                {
                    e.IsValid = false;
                    e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

                    return;
                }
                e.IsValid = true;
            }
        }

        /// <summary>
        /// 倍率 SpinEdit での Updating 時の処理を行います。
        /// </summary>
        /// <param name="sender">CoordinateSpinEdit が渡されます</param>
        /// <param name="e">EventArgs が渡されます</param>
        private void spnMagnification_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// 倍率 SpinEdit での Updated 時の処理を行います。
        /// </summary>
        /// <param name="sender">CoordinateSpinEdit が渡されます</param>
        /// <param name="e">EventArgs が渡されます</param>
        private void spnMagnification_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }


        /// <summary>
        /// btnMagnificationWarning Click 時の処理を行います。
        /// </summary>
        /// <param name="sender">Button が渡されます。</param>
        /// <param name="e">EventArgs が渡されます。</param>
        private void btnMagnificationWarning_Click(object sender, RoutedEventArgs e)
        {
            //倍率の変更を推奨
            MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(Manager.Design.GetString("MessageBoxText.W_UnreadableMagnification"), MessageBoxButton.OK, null, "#AppName#");
        }

        #endregion

        #region drpBarRatio（バーレシオ ComboBox）

        /// <summary>
        /// drpBarRatio（バーレシオ ComboBox）での Updating 時の処理を行います。
        /// </summary>
        /// <param name="sender">CoordinateSpinEdit が渡されます。</param>
        /// <param name="e">EventArgs が渡されます。</param>
        private void drpBarRatio_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// drpBarRatio（バーレシオ ComboBox）での Updated 時の処理を行います。
        /// </summary>
        /// <param name="sender">CoordinateSpinEdit が渡されます。</param>
        /// <param name="e">EventArgs が渡されます。</param>
        private void drpBarRatio_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }


        /// <summary>
        /// 自動調整ボタンでのClick 時の処理を行います。
        /// </summary>
        /// <param name="sender">Button が渡されます。</param>
        /// <param name="e">RoutedEventArgs が渡されます。</param>
        private void btnSetRatio_Click(object sender, RoutedEventArgs e)
        {

            // The undo buffer is prepared before SetBarRatio, and Regist is called only on an OK
            // result.
            Design.Manager.DesignUndoBufferInfo poUndo = Manager.Design.RegistSelectedObjectUndoReady();


            //自動調整
            TELRIVIA.MLV5.Common.Design.Data.Barcode newBarcode = MyData;
            // SetBarRatio copies the adjusted widths into this barcode and never replaces it, so
            // assigning it back changes neither the DataContext nor the initial display flag.
            EnumResult enmRet = Manager.Design.SetBarRatio(this, ref newBarcode);
            if (enmRet != EnumResult.OK)
            {
                return;
            }
            // The result is written straight to DataContext rather than through MyData, so
            // ShowInitial is not run from this handler.
            base.DataContext = newBarcode;

            //操作を登録
            poUndo.Regist();
        }
        #endregion

        #endregion

        #endregion

    }
}
