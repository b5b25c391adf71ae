/*
 * A panel for editing the font settings of the text objects selected in a label design: font type
 * (Windows, Windows GDI or printer), font name, size and attributes. Initialize loads the selected
 * design objects into a reused SetFontDataContext and assigns it as the DataContext, and that
 * assignment runs ShowInitial, which sets spin-edit ranges, the unit label and which per-type
 * grids are visible. While loaded, the control listens to PropertyChanged on the data context and
 * on the design settings to refresh the display, and its validation handlers range-check spin-edit
 * input only while keyboard focus is inside the panel. The apply buttons push settings through
 * Manager.Design, register an undo entry and raise OnUpdatedFontSettings, while toggle edits are
 * bracketed by Data_Updating and Data_Updated to form their own undo entries. Focus changes raise
 * OnShowDescription or OnClearDescription with resource keys from Const.Description.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Converters;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetFont.xaml の相互作用ロジック
    /// </summary>
    public partial class SetFont : LingualUserControl
    {
        /// <summary>
        /// Undoバッファ
        /// </summary>
        private Design.Manager.DesignUndoBufferInfo m_oUndoBufferReady = null;

        /// <summary>
        /// 自身からのイベントか
        /// </summary>
        private bool m_bSelfEvent = false;

        /// <summary>
        /// データコンテキスト変更フラグ
        /// </summary>
        private bool m_bDataContextChanged = false;

        /// <summary>
        /// ユニットコンバータ
        /// </summary>
        private UnitConverter m_oConverter = new UnitConverter();

        /// <summary>
        /// コンバート用パラメータ
        /// </summary>
        private UnitConverter.ConvertParam m_oParameter = new UnitConverter.ConvertParam();

        /// <summary>
        /// UI制御用パラメータ
        /// </summary>
        private SetFontDataContext m_oSetFontDataContext = new SetFontDataContext();

        /// <summary>
        /// Names
        /// </summary>
        class Const
        {
            /// <summary>
            /// サイズ単位の書式
            /// </summary>
            public const string SizeSeparator = "TxtSizeUnit.Text";

            /// <summary>
            /// フォントサイズ単位
            /// </summary>
            public struct LblFontUnit
            {
                /// <summary>                
                /// Windows
                /// </summary>
                public const string Windows = "WindowsSizeUnit.Text";
                /// <summary>
                /// Printer
                /// </summary>
                public const string Printer = "PrinterSizeUnit.Text";
            }

            /// <summary>
            /// サイズの入力最小値
            /// </summary>
            public struct OutlineInputSizeMin
            {
                /// <summary>
                /// Height
                /// </summary>
                public const decimal Height = 0;
                /// <summary>
                /// Width
                /// </summary>
                public const decimal Width = 0;
            }

            /// <summary>
            /// サイズの入力最小値
            /// </summary>
            public struct PrinterInputSizeMin
            {
                /// <summary>
                /// Height
                /// </summary>
                public const Int32 Height = 0;
                /// <summary>
                /// Width
                /// </summary>
                public const Int32 Width = 0;
            }

            /// <summary>
            /// ValidateToolTip
            /// </summary>
            public struct ValidateToolTip
            {
                /// <summary>
                /// HeightWindows
                /// </summary>
                public const string HeightWindows = "HeightWindows.ValidateToolTip";
                /// <summary>
                /// WidthWindows
                /// </summary>
                public const string WidthWindows = "WidthWindows.ValidateToolTip";
                /// <summary>
                /// Height Printer
                /// </summary>
                public const string VerticalPrinter = "VerticalPrinter.ValidateToolTip";
                /// <summary>
                /// Width Printer
                /// </summary>
                public const string HorizontalPrinter = "HorizontalPrinter.ValidateToolTip";
                /// <summary>
                /// Height PrinterOutline
                /// </summary>
                public const string HeightPrinterOutline = "HeightPrinterOutline.ValidateToolTip";
                /// <summary>
                /// Width PrinterOutline
                /// </summary>                
                public const string WidthPrinterOutline = "WidthPrinterOutline.ValidateToolTip";
                /// <summary>
                /// FontBold
                /// </summary>
                public const string FontBold = "FontBold.ValidateToolTip";
                /// <summary>
                /// FontItalic
                /// </summary>
                public const string FontItalic = "FontItalic.ValidateToolTip";
                /// <summary>
                /// FontUnderline
                /// </summary>
                public const string FontUnderline = "FontUnderline.ValidateToolTip";
                /// <summary>
                /// FontVertical
                /// </summary>
                public const string FontVertical = "FontVertical.ValidateToolTip";
                /// <summary>
                /// FontLinefeed
                /// </summary>
                public const string FontLinefeed = "FontLinefeed.ValidateToolTip";
                /// <summary>
                /// SetFont
                /// </summary>
                public const string SetFont = "SetFont.ValidateToolTip";
            }

            /// <summary>
            /// 4-60 XLシリーズ P3269 対応
            /// </summary>
            public struct Message
            {
                /// <summary>
                /// 4-60 XLシリーズ P3269 対応
                /// </summary>
                public struct FontVerticalWarn
                {
                    /// <summary>
                    /// RelativeSettingsText
                    /// </summary>
                    public const string RelativeSettingsText = "FontVerticalWarning.RelativeSettingsText";
                }
            }

            /// <summary>
            /// Description
            /// </summary>
            public struct Description
            {
                /// <summary>
                /// FontType
                /// </summary>
                public struct FontType
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "FontType.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "FontType.DescriptionContent";
                }

                /// <summary>
                /// FontName
                /// </summary>
                public struct FontName
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "FontName.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "FontName.DescriptionContent";
                }

                /// <summary>
                /// 4-53 XLシリーズ P2955 対応
                /// </summary>
                public struct PrinterFontSizeWarn
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "PrinterFontSizeWarn.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "PrinterFontSizeWarn.DescriptionContent";
                }

                /// <summary>
                /// HeightWindows
                /// </summary>
                public struct HeightWindows
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "HeightWindows.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "HeightWindows.DescriptionContent";
                }

                /// <summary>
                /// WidthWindows
                /// </summary>
                public struct WidthWindows
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "WidthWindows.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "WidthWindows.DescriptionContent";
                }

                /// <summary>
                /// VerticalPrinter
                /// </summary>
                public struct VerticalPrinter
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "VerticalPrinter.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "VerticalPrinter.DescriptionContent";
                }

                /// <summary>
                /// HorizontalPrinter
                /// </summary>
                public struct HorizontalPrinter
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "HorizontalPrinter.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "HorizontalPrinter.DescriptionContent";
                }

                /// <summary>
                /// HeightPrinterOutline
                /// </summary>
                public struct HeightPrinterOutline
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "HeightPrinterOutline.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "HeightPrinterOutline.DescriptionContent";
                }

                /// <summary>
                /// WidthPrinterOutline
                /// </summary>
                public struct WidthPrinterOutline
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "WidthPrinterOutline.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "WidthPrinterOutline.DescriptionContent";
                }

                /// <summary>
                /// FontBold
                /// </summary>
                public struct FontBold
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "FontBold.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "FontBold.DescriptionContent";
                }

                /// <summary>
                /// FontItalic
                /// </summary>
                public struct FontItalic
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "FontItalic.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "FontItalic.DescriptionContent";
                }

                /// <summary>
                /// FontUnderline
                /// </summary>
                public struct FontUnderline
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "FontUnderline.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "FontUnderline.DescriptionContent";
                }

                /// <summary>
                /// FontVertical
                /// </summary>
                public struct FontVertical
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "FontVertical.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "FontVertical.DescriptionContent";
                }

                /// <summary>
                /// FontLinefeed
                /// </summary>
                public struct FontLinefeed
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "FontLinefeed.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "FontLinefeed.DescriptionContent";
                }

                /// <summary>
                /// FontSmoothing
                /// </summary>
                public struct FontSmoothing
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "FontSmoothing.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "FontSmoothing.DescriptionContent";
                }

                /// <summary>
                /// FontProportinal
                /// </summary>
                public struct FontProportinal
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "FontProportinal.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "FontProportinal.DescriptionContent";
                }

                /// <summary>
                /// SetFont
                /// </summary>
                public struct SetFont
                {
                    /// <summary>
                    /// Title
                    /// </summary>
                    public const string Title = "SetFont.DescriptionTitle";
                    /// <summary>
                    /// Content
                    /// </summary>
                    public const string Content = "SetFont.DescriptionContent";
                }
            }
        }

        /// <summary>
        /// 表示切替移譲イベント定義
        /// </summary>
        /// <param name="sTitle">タイトル文字列</param>
        /// <param name="sDescription">説明文字列</param>
        public delegate void onShowEventHandler(string sTitle, string sDescription);
        /// <summary>
        /// Raised from UIElement_IsKeyboardFocusWithinChanged when a panel element gains keyboard
        /// focus. The two arguments are the Title and Content key constants of a Const.Description
        /// entry, passed as they are and not resolved to display text by this control.
        /// </summary>
        public event onShowEventHandler OnShowDescription;

        /// <summary>
        /// 表示切替移譲イベント定義
        /// </summary>
        public delegate void onClearEventHandler();
        /// <summary>
        /// Raised from UIElement_IsKeyboardFocusWithinChanged whenever any element wired to that
        /// handler loses keyboard focus, whichever element it is.
        /// </summary>
        public event onClearEventHandler OnClearDescription;

        /// <summary>
        /// プロパティ設定更新移譲イベント定義
        /// </summary>
        public event EventHandler OnUpdatedFontSettings;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetFont()
        {
            // InitializeComponent must run first, because the spin edits, drop-downs and grids
            // used below are fields created from the XAML and are only assigned here.
            InitializeComponent();

            // The two outline spin edits are CoordinateSpinEdit controls whose custom OnValidate
            // event passes extra Min and Max arguments, so they are wired here in code. The
            // table-font spin edits use the ordinary DevExpress Validate event instead, in
            // spnVerticalPrinter_Validate and spnHorizontalPrinter_Validate.
            spnHeightPrinterOutline.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnHeightPrinterOutline_OnValidate);
            spnWidthPrinterOutline.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnWidthPrinterOutline_OnValidate);

            //フォントタイプ
            FontTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumFontType));

            //フォント名（プリンタ)
            if (Manager.Design.PrinterInfo != null)
            {
                // The printer font list is filled only when printer information exists. Without it
                // PrinterFontItems stays null, and UpdateDisplayFontName then treats the panel as
                // Windows-font only, hiding the printer name grid and possibly the font-type
                // selector.
                PrinterFontItems = Manager.Design.PrinterInfo.Fonts.ToList();
                // SetPrinterFontItemsFilter reads the fonts from PrinterInfo again and replaces
                // PrinterFontItems with its filtered list, so the list assigned on the line above
                // is only an interim value.
                SetPrinterFontItemsFilter();
            }
        }

        #region 依存プロパティ

        // 各ComboBoxEditの内容
        public static readonly DependencyProperty FontTypeItemsProperty =
            DependencyProperty.Register("FontTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetFont));
        /// <summary>
        /// Registered without metadata, so both lists default to null and have no change callback.
        /// XAML bindings to FontTypeItems and PrinterFontItems see each replacement because
        /// SetValue raises the dependency-property change notification.
        /// </summary>
        public static readonly DependencyProperty PrinterFontItemsProperty =
            DependencyProperty.Register("PrinterFontItems", typeof(List<Common.Printer.Font>), typeof(SetFont));

        #endregion

        #region プロパティ

        /// <summary>
        /// フォント種別の内容
        /// </summary>
        public List<ComboBoxEditItem> FontTypeItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(FontTypeItemsProperty); }
            // The setter is private, and the code always replaces the whole list, in the
            // constructor, InitialControls and SetPrinterFontItemsFilter. Adding to or removing
            // from the existing List would not notify bindings, since List<T> raises no change
            // events.
            private set { SetValue(FontTypeItemsProperty, value); }
        }

        /// <summary>
        /// プリンタフォント名の内容
        /// </summary>
        public List<Common.Printer.Font> PrinterFontItems
        {
            get { return (List<Common.Printer.Font>)GetValue(PrinterFontItemsProperty); }
            private set { SetValue(PrinterFontItemsProperty, value); }
        }

        /// <summary>
        /// フォント設定のデータコンテキスト
        /// </summary>
        SetFontDataContext MyData
        {
            // Yields null whenever the DataContext is not a SetFontDataContext, for example before
            // Initialize has been called. The Loaded, Unloaded and table-font validation handlers
            // check for that null before using it.
            get { return DataContext as SetFontDataContext; }
            set
            {
                // The DataContext is assigned first and ShowInitial runs second, so every
                // assignment through MyData refreshes ranges, unit text and visibility from the
                // new data. DataContextChanged, when WPF raises it, fires during this assignment
                // and resets m_bDataContextChanged before ShowInitial runs.
                DataContext = value;
                ShowInitial();
            }
        }

        #region 入力の最小値

        #region プリンタフォント_サイズ設定

        /// <summary>
        /// プリンタフォント 高さ入力可能最小値
        /// </summary>
        private int PrinterFontHeightMin
        {
            get
            {
                // Gives 0 only when more than one object is selected and the combined table-font
                // height reads 0; otherwise it gives 1. For example, two objects with
                // PrtFontHeight 0 give 0, while a single object always gives 1 whatever its
                // height. SetSpnVerticalPrinter uses this as the spin edit's MinValue, and
                // spnVerticalPrinter_Validate uses it to accept an unchanged 0.
                if (MyData.SourceDatas.Count > 1 && MyData.PrtFontHeight == 0)
                {
                    return 0;
                }
                return 1;
            }
        }

        /// <summary>
        /// プリンタフォント 幅入力可能最小値
        /// </summary>
        private int PrinterFontWidthMin
        {
            get
            {
                // Same rule as the height minimum, applied to PrtFontWidth: 0 for a
                // multi-selection whose width reads 0, and 1 in every other case.
                if (MyData.SourceDatas.Count > 1 && MyData.PrtFontWidth == 0)
                {
                    return 0;
                }
                return 1;
            }
        }
        #endregion

        #region 回転フォント_サイズ設定(機種別対応不要)

        /// <summary>
        /// 回転フォント 高さ入力可能最小値
        /// </summary>
        private decimal OutlineFontHeightMin
        {
            get
            {
                // Same multi-selection rule for the outline font, based on FontOutlineHeight.
                // SetSpnHeightPrinterOutline passes the result to SetDotRange as the lower bound,
                // and spnHeightPrinterOutline_OnValidate compares input against it.
                if(MyData.SourceDatas.Count > 1 && MyData.FontOutlineHeight == 0)
                {
                    return 0;
                }
                return 1;
            }
        }

        /// <summary>
        /// 回転フォント 幅入力可能最小値
        /// </summary>
        private decimal OutlineFontWidthMin
        {
            get
            {
                // Width counterpart of OutlineFontHeightMin, based on FontOutlineWidth. It is used
                // as the lower bound for SetDotRange and in the equality check of
                // spnWidthPrinterOutline_OnValidate.
                if (MyData.SourceDatas.Count > 1 && MyData.FontOutlineWidth == 0)
                {
                    return 0;
                }
                return 1;
            }
        }
        #endregion
        #region 多言語回転フォント_サイズ設定(機種別対応が必要)

        /// <summary>
        /// 多言語回転フォント 高さ入力可能最小値
        /// </summary>
        private decimal MultilingualScalableFontHeightMin
        {
            get
            {
                // Computed from the same FontOutlineHeight value and the same rule as
                // OutlineFontHeightMin, so the two properties always return the same value. The
                // outline validate handler accepts input that matches either of them.
                if (MyData.SourceDatas.Count > 1 && MyData.FontOutlineHeight == 0)
                {
                    return 0;
                }
                return 1;
            }
        }

        /// <summary>
        /// 多言語回転フォント 幅入力可能最小値
        /// </summary>
        private decimal MultilingualScalableFontWidthMin
        {
            get
            {
                // Computed from the same FontOutlineWidth rule as OutlineFontWidthMin, and used
                // together with it in the width validate handler.
                if (MyData.SourceDatas.Count > 1 && MyData.FontOutlineWidth == 0)
                {
                    return 0;
                }
                return 1;
            }
        }

        #endregion
        #endregion

        #endregion

        #region イベント(UI操作)

        #region 全体
        /// <summary>
        /// ロード完了イベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no data context nothing is subscribed, but the finally block still sets
                // m_bDataContextChanged to true.
                if (MyData == null) return;

                // This subscription is removed in UserControl_Unloaded, so each load and unload
                // pair adds and removes exactly one handler on the current data context.
                MyData.PropertyChanged += TargetData_PropertyChanged;

                //--- #12474 対策 Start
                if (IsInitialized)
                {
                    // On each load after initialization, both outline spin edits run their
                    // validation again against their current values, so their error state reflects
                    // the data now bound.
                    spnHeightPrinterOutline.DoValidate();
                    spnWidthPrinterOutline.DoValidate();
                }
                //--- #12474 対策 End

                //設定画面でプリンタモデルが変わった時の処理
                if (Manager.Design.Settings != null)
                {
                    // Listening to the design settings lets Settings_PropertyChanged follow unit,
                    // printer model and density changes made elsewhere. The matching removal is in
                    // UserControl_Unloaded.
                    Manager.Design.Settings.PropertyChanged += Settings_PropertyChanged;
                }

            }
            finally
            {
                // Runs in finally, so the flag becomes true even after the early return or an
                // exception. Data_Updated commits a pending undo entry only while this flag is
                // true, which means commits start only after a Loaded event that follows the
                // latest DataContext change.
                m_bDataContextChanged = true;
            }
        }

        /// <summary>
        /// Removes both subscriptions made in UserControl_Loaded. The data-context handler is
        /// removed only while MyData is still a SetFontDataContext.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (MyData != null)
            {
                MyData.PropertyChanged -= TargetData_PropertyChanged;
            }

            if(Manager.Design.Settings != null )
            {
                Manager.Design.Settings.PropertyChanged -= Settings_PropertyChanged;
            }

        }

        /// <summary>
        /// データコンテキスト変更時
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the flag stops Data_Updated from committing undo entries until
            // UserControl_Loaded sets it again. Value changes caused by rebinding to new data
            // therefore produce no undo entry.
            m_bDataContextChanged = false;
        }

        /// <summary>
        /// 設定変更時に
        /// コントロールに設定するプロパティを
        /// 通知するイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // 初期化が終わっていなかったら
            // INotifyPropertyChangedの発行を受け付けない
            if (!IsInitialized) return;   
            
            // プロパティ指定が無ければ
            // INotifyPropertyChangedの発行を受け付けない
            if (string.IsNullOrEmpty(e.PropertyName)) return;

            // An empty or null property name, which INotifyPropertyChanged uses to mean that every
            // property changed, was already rejected above, so only named changes reach this
            // switch.
            try
            {
                // A CoordinateUnit change only needs the unit text and the outline editors' unit.
                // A PrinterModel or PrinterDpm change also changes the dot density, so the outline
                // spin edits receive the new density, and the table spin edits get new minimums
                // and ZoomMax maximums from the current printer information.
                switch(e.PropertyName)
                {
                    case "CoordinateUnit":
                    {
                        UpdateDisplayCoordinateUnit();
                        break;
                    }
                    case "PrinterModel":
                    case "PrinterDpm":
                    {
                        UpdateDisplayCoordinateUnit();
                        spnHeightPrinterOutline.Density = Manager.Design.DotDensity;
                        spnWidthPrinterOutline.Density = Manager.Design.DotDensity;

                        SetSpnVerticalPrinter();
                        SetSpnHorizontalPrinter();
                        break;
                    }
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the refresh goes to HandleException with false and is not
                // rethrown, so it does not propagate back into the settings object's notification.
                HandleException(ex, false);
            }
        }
        #endregion

        #region フォント設定関連

        #region 共通イベント
        /// <summary>
        /// データソース側のプロパティ更新
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        void TargetData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts to font-name and font-size changes of the bound data, but only while keyboard
            // focus is inside this panel. Changes made while focus is elsewhere do not refresh the
            // display here.
            switch (e.PropertyName)
            {
                // フォント名
                case "WinFontName":
                case "PrtFontName":
                case "WinGDIFontName":
                    {
                        // After a name change the unit label is refreshed before the font display,
                        // because the unit text depends on the printer font type, which
                        // UpdateDisplayCoordinateUnit reads from the data.
                        if (IsKeyboardFocusWithin)
                        {
                            //フォーカスが設定ツタブ内にあれば表示更新
                            UpdateDisplayCoordinateUnit();
                            UpdateDisplayFont();
                        }
                        break;
                    }

                // プリンタフォントの高さ(表)
                case "PrtFontHeight":
                // プリンタフォントの幅(表)               
                case "PrtFontWidth":
                // サイズ(回転)
                case "FontOutlineHeight":
                // 幅(回転)
                case "FontOutlineWidth":
                    {
                        if (IsKeyboardFocusWithin)
                        {
                            //フォーカスが設定ツタブ内にあれば表示更新
                            if (m_bSelfEvent) return;
                            try
                            {
                                m_bSelfEvent = true;

                                UpdateDisplayFont();
                                // Only for a height or width value other than -1, the table spin
                                // edit's EditValue is set from its own Value, so the value it
                                // displays becomes its edit value. Outline size changes only
                                // redraw the display.
                                if (e.PropertyName == "PrtFontHeight" && MyData.PrtFontHeight != -1)
                                {
                                    //多角形を描画していないオブジェクトの値をFixする
                                    spnVerticalPrinter.EditValue = spnVerticalPrinter.Value;
                                }
                                else if (e.PropertyName == "PrtFontWidth" && MyData.PrtFontWidth != -1)
                                {
                                    //多角形を描画していないオブジェクトの値をFixする
                                    spnHorizontalPrinter.EditValue = spnHorizontalPrinter.Value;
                                }
                            }
                            finally
                            {
                                m_bSelfEvent = false;
                            }
                        }
                        break;
                    }
            }

        }
        #endregion

        #region フォントサイズ

        /// <summary>
        /// プリンタフォントの高さ(表) Validate イベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void spnVerticalPrinter_Validate(object sender, ValidationEventArgs e)
        {
            // Table-font height input must have 1 or 2 digits and lie between 1 and 36. For
            // example, 37 or 100 is rejected with a warning and 12 passes. The check applies only
            // to user input and not to the multi-selection cases handled first.
            const Int32 MinDigits = 1;
            const Int32 MaxDigits = 2;
            const Int32 Min = 1;
            const Int32 Max = 36;

            // Without data the handler returns before touching e.IsValid, so the editor's own
            // validation result stands.
            if (MyData == null) return;

            // 入力値が現在値と同じであればチェックしない
            if (MyData.SourceDatas.Count > 1)
            {
                // In a multi-selection an empty input, or an editor with no edit value, is
                // accepted as it is.
                if (e.Value == null || spnVerticalPrinter.EditValue == null)
                {
                    // 空の場合は許可
                    e.IsValid = true;
                    return;
                }

                Int32 i32InputValue = 0;
                Int32 i32CurrentValue = 0;

                // A value that cannot be parsed leaves 0. Example: two selected objects whose
                // height reads 0 give PrinterFontHeightMin 0, and a field left at 0 gives input 0
                // and current 0, so it is accepted here before the 1 to 36 range check, which
                // would reject 0.
                Int32.TryParse(e.Value.ToString(), out i32InputValue);
                Int32.TryParse(spnVerticalPrinter.EditValue.ToString(), out i32CurrentValue);

                if (i32InputValue.Equals(PrinterFontHeightMin) &&
                    i32CurrentValue.Equals(PrinterFontHeightMin))
                {
                    e.IsValid = true;
                    return;
                }
            }

            // フォーカスがある時（ユーザ操作）のみ
            if (!IsKeyboardFocusWithin)
            {
                // Without keyboard focus the change comes from code, for example the EditValue
                // assignments in UpdateDisplayFontSize, and it is accepted without a range check.
                e.IsValid = true;
                return;
            }

            try
            {
                string sMessage;
                // On failure the editor is marked invalid, and the message produced by LibUI is
                // shown through the DevExpress error provider at Warning level.
                if( LibUI.ValidateNumberAndDigitsAfterDecimalPoint(e.Value, MinDigits, 
                    MaxDigits, Min, Max, 0,
                    GetString(Const.ValidateToolTip.VerticalPrinter), 
                    out sMessage ) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }
                e.IsValid = true;

                // After a valid value the attribute toggles are refreshed, because bold and
                // smoothing availability in UpdateDisplayFontAttribute depend on the width and
                // height read from the spin edits.
                UpdateDisplayFontAttribute();
            }
            catch (Exception ex)
            {
                // An exception is reported through HandleException, the input is rejected, and the
                // exception's message is shown as the editor's warning.
                HandleException(ex, false);
                e.IsValid = false;
                e.SetError(ex.Message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }
        }

        /// <summary>
        /// プリンタフォントの幅(表) Validate イベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void spnHorizontalPrinter_Validate(object sender, ValidationEventArgs e)
        {
            // Follows the same steps as spnVerticalPrinter_Validate, but checks against
            // PrinterFontWidthMin and the horizontal spin edit, with the same limits of 1 to 2
            // digits and 1 to 36.
            const Int32 MinDigits = 1;
            const Int32 MaxDigits = 2;
            const Int32 Min = 1;
            const Int32 Max = 36;

            if (MyData == null) return;

            // 入力値が現在値と同じであればチェックしない
            if (MyData.SourceDatas.Count > 1)
            {
                if (e.Value == null || spnHorizontalPrinter.EditValue == null)
                {
                    // 空の場合は許可
                    e.IsValid = true;
                    return;
                }

                Int32 i32InputValue = 0;
                Int32 i32CurrentValue = 0;

                Int32.TryParse(e.Value.ToString(), out i32InputValue);
                Int32.TryParse(spnHorizontalPrinter.EditValue.ToString(), out i32CurrentValue);

                if (i32InputValue.Equals(PrinterFontWidthMin) &&
                    i32CurrentValue.Equals(PrinterFontWidthMin))
                {
                    e.IsValid = true;
                    return;
                }
            }

            // フォーカスがある時（ユーザ操作）のみ
            if (!IsKeyboardFocusWithin)
            {
                e.IsValid = true;
                return;
            }

            try
            {
                string sMessage;
                if( LibUI.ValidateNumberAndDigitsAfterDecimalPoint(e.Value, MinDigits, 
                    MaxDigits, Min, Max, 0,
                    GetString(Const.ValidateToolTip.VerticalPrinter), 
                    out sMessage ) != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    return;
                }
                e.IsValid = true;
                
                // A valid width also refreshes the attribute toggles, since their availability
                // depends on the size.
                UpdateDisplayFontAttribute();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                e.IsValid = false;
                e.SetError(ex.Message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }
        }


        /// <summary>
        /// 回転フォントの高さ  OnValidate イベント
        /// 機種別に許容値が異なる
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void spnHeightPrinterOutline_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            // The lower bound is not taken from the event; it is computed below as a dot minimum
            // converted to the current coordinate unit. The upper bound is the Max value passed by
            // the CoordinateSpinEdit, and validation applies only while keyboard focus is inside
            // the panel.
            try
            {
                // 入力値が現在値と同じであればチェックしない
                if (MyData.SourceDatas.Count > 1)
                {
                    if (e.Value == null || spnHeightPrinterOutline.EditValue == null)
                    {
                        // 空の場合は許可
                        e.IsValid = true;
                        return;
                    }

                    double dInputValue = 0;
                    double dCurrentValue = 0;

                    double.TryParse(e.Value.ToString(), out dInputValue);
                    double.TryParse(spnHeightPrinterOutline.EditValue.ToString(), out dCurrentValue);

                    // The decimal minimums are cast to double to compare them with the parsed
                    // values. For example, a minimum of 0m becomes 0.0, so a multi-selection field
                    // left at 0 with a current value of 0 is accepted at once.
                    if((dInputValue == (double)OutlineFontHeightMin && dCurrentValue == (double)OutlineFontHeightMin)
                        || (dInputValue == (double)MultilingualScalableFontHeightMin 
                        && dCurrentValue == (double)MultilingualScalableFontHeightMin))
                    {
                        e.IsValid = true;
                        return;
                    }
                }
                // フォーカスがある時（ユーザ操作）のみ
                if (IsKeyboardFocusWithin)
                {
                    // m_oParameter is a shared field that both outline handlers overwrite. Setting
                    // Dot as the base unit, together with the current unit and density, makes the
                    // converter turn a dot count into the display unit.
                    m_oParameter.BaseUnit = EnumCoordinateUnit.Dot;
                    m_oParameter.Unit = Manager.Design.CoordinateUnit;
                    m_oParameter.Density = Manager.Design.DotDensity;
                    object oRes;
                    // Multilingual and scalable printer fonts get a minimum of 20 dots, and every
                    // other printer font type gets 24 dots, each converted to the current
                    // coordinate unit before the comparison.
                    if (MyData.PrinterFontType == EnumMultiPrinterFontType.MultilingualFont
                        || MyData.PrinterFontType == EnumMultiPrinterFontType.ScalableFont)
                    {
                        oRes = m_oConverter.Convert(20, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        oRes = m_oConverter.Convert(24, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                    }
                    string sMessage;
                    // ValidateNumber receives null for both digit limits, so only the range from
                    // the converted minimum to Max is checked. A value outside it is marked
                    // invalid and shown as a warning.
                    if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(oRes), Convert.ToDecimal(Max), GetString(Const.ValidateToolTip.HeightPrinterOutline), out sMessage) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }
                    e.IsValid = true;
                }
                else
                {
                    //フォーカスがない時（プログラム）の場合
                    e.IsValid = true;
                }
            }
            catch (Exception ex)
            {
                // An exception is passed to HandleException and not rethrown.
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// 回転フォントの幅  OnValidate イベント
        /// 機種別に許容値が異なる
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void spnWidthPrinterOutline_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            // Follows the same steps as the height handler, using OutlineFontWidthMin,
            // MultilingualScalableFontWidthMin and the width spin edit, with the same 20- and
            // 24-dot minimums.
            try
            {
                // 入力値が現在値と同じであればチェックしない
                if (MyData.SourceDatas.Count > 1)
                {
                    if (e.Value == null || spnWidthPrinterOutline.EditValue == null)
                    {
                        // 空の場合は許可
                        e.IsValid = true;
                        return;
                    }

                    double dInputValue = 0;
                    double dCurrentValue = 0;

                    double.TryParse(e.Value.ToString(), out dInputValue);
                    double.TryParse(spnWidthPrinterOutline.EditValue.ToString(), out dCurrentValue);

                    if ((dInputValue == (double)OutlineFontWidthMin && dCurrentValue == (double)OutlineFontWidthMin)
                        || (dInputValue == (double)MultilingualScalableFontWidthMin
                        && dCurrentValue == (double)MultilingualScalableFontWidthMin))
                    {
                        e.IsValid = true;
                        return;
                    }
                }

                // フォーカスがある時（ユーザ操作）のみ
                if (IsKeyboardFocusWithin)
                {
                    m_oParameter.BaseUnit = EnumCoordinateUnit.Dot;
                    m_oParameter.Unit = Manager.Design.CoordinateUnit;
                    m_oParameter.Density = Manager.Design.DotDensity;

                    object oRes;

                    if (MyData.PrinterFontType == EnumMultiPrinterFontType.MultilingualFont
                        || MyData.PrinterFontType == EnumMultiPrinterFontType.ScalableFont)
                    {
                        oRes = m_oConverter.Convert(20, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        oRes = m_oConverter.Convert(24, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                    }
                    
                    string sMessage;
                    if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(oRes), Convert.ToDecimal(Max), GetString(Const.ValidateToolTip.WidthPrinterOutline), out sMessage) != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                    }
                    e.IsValid = true;
                }
                else
                {
                    //フォーカスがない時（プログラム）の場合
                    e.IsValid = true;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }
        #endregion

        #region フォント属性

        /// <summary>
        /// 比例 チェック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFontProportinal_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 比例 チェック解除時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFontProportinal_Unchecked(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 共通：フォント適用ボタン

        /// <summary>
        /// フォント設定ボタンクリック時
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void btnSetFont_Click(object sender, RoutedEventArgs e)
        {
            // The undo snapshot is taken before any font dialog runs, and it is registered only at
            // the end when the result is OK. The branch is chosen by the first text object's
            // FontType, so a mixed selection follows the first object's type.
            EnumResult eResult;
            //4-28 data Register
            var oObjReady = Manager.Design.RegistSelectedObjectUndoReady();

            if (MyData.SourceDatasOnlyText.First().FontType == EnumFontType.Printer)
            {
                // The query is deferred LINQ, so it is evaluated each time SetPrnFont enumerates
                // it and always reflects the objects' current settings. Objects whose settings are
                // not PrinterFontSettings are excluded.
                var oOldDatas = from n in MyData.SourceDatasOnlyText where n.FontTypeSettings is PrinterFontSettings select n.FontTypeSettings as PrinterFontSettings;
                var oSourceDatas = MyData.SourceDatasOnlyText;
                // This is the front-side design object collection, passed by reference together
                // with the selection, so SetPrnFont can hand back the collection used afterwards
                // for the relative-position copy.
                ArrayOfDesignObject oAllDesignObjects = Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects;

                eResult = Manager.Design.SetPrnFont(this, ref oOldDatas, ref oSourceDatas, ref oAllDesignObjects);
                // On Cancel the method returns before registering oObjReady, so no undo entry is
                // recorded.
                if (eResult == EnumResult.Cancel)
                {
                    return;
                }
                else if (eResult == EnumResult.OK)
                {
                    // For variable labels, after OK the relative position settings are copied from
                    // oAllDesignObjects into the file's front design objects.
                    if (Manager.Design.IsVariableLabel())
                    {
                        //ProjectDataから引用している可変フィールド設定(相対設定)のコピー
                        Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.SetCopyRelativePosSettings(oAllDesignObjects);
                    }
                }
            }
            else if (MyData.SourceDatasOnlyText.First().FontType == EnumFontType.Windows)
            {
                var oOldDatas = from n in MyData.SourceDatasOnlyText where n.FontTypeSettings is WindowsFontSettings select n.FontTypeSettings as WindowsFontSettings;
                var oSourceDatas = MyData.SourceDatasOnlyText;
                ArrayOfDesignObject oAllDesignObjects = Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects;

                // The Windows branch follows the printer branch step by step, selecting
                // WindowsFontSettings and calling SetWinFont.
                eResult = Manager.Design.SetWinFont(this, ref oOldDatas, ref oSourceDatas, ref oAllDesignObjects);
                if (eResult == EnumResult.Cancel)
                {
                    return;
                }
                else if (eResult == EnumResult.OK)
                {
                    if (Manager.Design.IsVariableLabel())
                    {
                        //ProjectDataから引用している可変フィールド設定(相対設定)のコピー
                        Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.SetCopyRelativePosSettings(oAllDesignObjects);
                    }
                }                
            }
            else
            {
                // Any font type other than Printer or Windows takes this branch. It passes only
                // the old GDI settings, with no design object collection and no relative-position
                // copy.
                var oOldDatas = from n in MyData.SourceDatasOnlyText where n.FontTypeSettings is WindowsFontGDISettings select n.FontTypeSettings as WindowsFontGDISettings;

                eResult = Manager.Design.SetWinFontGDI(this, ref oOldDatas);
            }

            // After OK from any branch, each text updates its align-glyph settings for the current
            // device type, and listeners are notified before the display is refreshed.
            if (eResult == EnumResult.OK)
            {
                var oDeviceType = Manager.Design.Settings.DeviceType;

                foreach (Common.Design.Data.Text  oText in MyData.SourceDatasOnlyText)
                {
                    oText.UpdateAlignGlyphSettings(oDeviceType);
                }

                // 設定ツリープロパティ側へプロパティの更新を移譲する
                EventHandler oEventHandler = OnUpdatedFontSettings;
                if (oEventHandler != null)
                {
                    oEventHandler(this, null);
                }

                //プルダウンの単位を切り替えて表示を更新して再表示データソースの同期
                MyData.UpdateTargetData();
                // UpdateTargetData first brings the data context in line with the changed objects,
                // so UpdateDisplayFont reads the new values. The undo snapshot taken at the start
                // is registered last.
                UpdateDisplayFont();
                oObjReady.Regist();
            }
        }
        #endregion

        #region フォント縦書き

        private void tglFontVertical_Updating(object sender, EventArgs e)
        {
            // Data_Updating is always called first, so every toggle change starts an undo
            // snapshot, including changes that are then undone by the warning dialog below.
            Data_Updating(sender, e);

            //変動データのときだけ警告を表示する
            if (Manager.File.MLFile.DesignSettings.SheetSettings.IsVariableLabel == false)
            {
                // The relative-settings warning applies only to variable labels; for any other
                // sheet the method stops here.
                return;
            }

            if (sender == tglFontVertical)
            {
                // If the bound vertical flag is already true, no warning is shown. The printer
                // toggle below uses IsPrtVertical in the same way, and any other sender ends the
                // method.
                if (MyData.IsWinVertical == true)
                {
                    return;
                }
            }
            else if (sender == tglPrtFontVertical)
            {
                if (MyData.IsPrtVertical == true)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            var oSourceDatas = MyData?.SourceDatas;
            
            // The optional-chain read guards against a missing data context; an empty selection
            // also ends the method.
            if (oSourceDatas == null || oSourceDatas.Count == 0)
            {
                return;
            }

            var oObjs = new List<DesignObject>();
            foreach (var oObj in oSourceDatas)
            {
                // An object is collected when GetAsUnderlyingObjects returns at least one entry
                // for its name.
                if (0 < Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.GetAsUnderlyingObjects(oObj.Name).Count)
                {
                    oObjs.Add(oObj);
                }
            }

            if (0 < oObjs.Count)
            {
                //警告
                var sTextFormat = GetString(Const.Message.FontVerticalWarn.RelativeSettingsText);

                // The names are joined with "],[" into one argument for the format. For names A
                // and B this gives "A],[B", which reads as "[A],[B]" when the format wraps its
                // placeholder in brackets.
                var oNames = oObjs.Select(oObj => oObj.Name).ToList();
                if (MessageBoxBase.ShowWarnningLevelMessage(
                        string.Format(sTextFormat, string.Join("],[", oNames)),
                        MessageBoxButton.OKCancel,
                        null,
                        "#AppName#") == MessageBoxResult.OK)
                {
                    // When the user confirms with OK, InitOthersRelativeSettings is called once
                    // for each collected object, and the vertical flag stays as set.
                    foreach (var oObj in oObjs)
                    {
                        Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.InitOthersRelativeSettings(oObj);
                    }
                }
                else
                {   
                    //入力欄反映
                    if (sender == tglFontVertical)
                    {
                        // When the user cancels, the data's vertical flag is set back to false for
                        // the toggle that raised the event.
                        MyData.IsWinVertical = false;
                    }
                    else if (sender == tglPrtFontVertical)
                    {
                        MyData.IsPrtVertical = false;
                    }

                    return;
                }
            }
        }

        #endregion

        #region Undo Redo
        /// <summary>
        /// フォント設定の登録を開始する
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void Data_Updating(object sender, EventArgs e)
        {
            //IsLoadedが終わって2回目以降のイベント（勝手に走るやつ）は真に受けない
            if (IsLoaded)
            {
                // Only while loaded, a new snapshot is stored and replaces any pending one.
                // Data_Updated later registers it, so the two must come in pairs, Updating before
                // Updated.
                m_oUndoBufferReady = Manager.Design.RegistSelectedObjectUndoReady();
            }

        }
        /// <summary>
        /// フォント設定の登録を終了する
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void Data_Updated(object sender, EventArgs e)
        {
            //IsLoadedが終わって2回目以降のイベント（勝手に走るやつ）は真に受けない
            if (IsLoaded && m_bDataContextChanged)
            {
                // If no snapshot is pending, for example because Data_Updating ran while the
                // control was not loaded, nothing is registered. Otherwise the snapshot is
                // registered once and cleared, so a second Updated does not register it again.
                if (m_oUndoBufferReady == null)
                {
                    return;
                }
                m_oUndoBufferReady.Regist();
                m_oUndoBufferReady = null;
            }
        }
        #endregion

        #region 説明書き表示 イベント
        /// <summary>
        /// 「フォーカスを取得・喪失」した場合に発生する
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Each focused element maps to one Const.Description entry, and the first match
            // returns. The Windows and printer toggles for bold, italic, vertical and linefeed
            // share entries, and a senders with no match raises nothing. Losing focus on any
            // element raises OnClearDescription.
            if ((bool)e.NewValue)
            {
                //フォーカスを取得した場合
                if (sender == drpFontType)
                {
                    OnShowDescription(Const.Description.FontType.Title, Const.Description.FontType.Content);
                    return;
                }

                if (sender == drpFontNameWindows)
                {
                    OnShowDescription(Const.Description.FontName.Title, Const.Description.FontName.Content);
                    return;
                }

                if (sender == drpFontNamePrinter)
                {
                    OnShowDescription(Const.Description.FontName.Title, Const.Description.FontName.Content);
                    return;
                }

                if (sender == cmbHeightWindows)
                {
                    OnShowDescription(Const.Description.HeightWindows.Title, Const.Description.HeightWindows.Content);
                    return;
                }

                if (sender == cmbWidthWindows)
                {
                    OnShowDescription(Const.Description.WidthWindows.Title, Const.Description.WidthWindows.Content);
                    return;
                }

                if (sender == spnVerticalPrinter)
                {
                    OnShowDescription(Const.Description.VerticalPrinter.Title, Const.Description.VerticalPrinter.Content);
                    return;
                }

                if (sender == spnHorizontalPrinter)
                {
                    OnShowDescription(Const.Description.HorizontalPrinter.Title, Const.Description.HorizontalPrinter.Content);
                    return;
                }

                if (sender == spnHeightPrinterOutline)
                {
                    OnShowDescription(Const.Description.HeightPrinterOutline.Title, Const.Description.HeightPrinterOutline.Content);
                    return;
                }

                if (sender == spnWidthPrinterOutline)
                {
                    OnShowDescription(Const.Description.WidthPrinterOutline.Title, Const.Description.WidthPrinterOutline.Content);
                    return;
                }

                // All four printer size warning buttons share one description entry.
                if (sender == btnVerticalPrinterWarn ||
                    sender == btnHorizontalPrinterWarn ||
                    sender == btnHeightPrinterOutlineWarn ||
                    sender == btnWidthPrinterOutlineWarn)
                {
                    OnShowDescription(Const.Description.PrinterFontSizeWarn.Title, Const.Description.PrinterFontSizeWarn.Content);
                    return;
                }

                if (sender == tglFontBold)
                {
                    OnShowDescription(Const.Description.FontBold.Title, Const.Description.FontBold.Content);
                    return;
                }

                if (sender == tglFontItalic)
                {
                    OnShowDescription(Const.Description.FontItalic.Title, Const.Description.FontItalic.Content);
                    return;
                }

                if (sender == tglFontUnderline)
                {
                    OnShowDescription(Const.Description.FontUnderline.Title, Const.Description.FontUnderline.Content);
                    return;
                }

                if (sender == tglFontVertical)
                {
                    OnShowDescription(Const.Description.FontVertical.Title, Const.Description.FontVertical.Content);
                    return;
                }

                if (sender == tglFontLinefeed)
                {
                    OnShowDescription(Const.Description.FontLinefeed.Title, Const.Description.FontLinefeed.Content);
                    return;
                }

                if (sender == btnSetFont)
                {
                    OnShowDescription(Const.Description.SetFont.Title, Const.Description.SetFont.Content);
                    return;
                }

                if (sender == tglPrtFontBold)
                {
                    OnShowDescription(Const.Description.FontBold.Title, Const.Description.FontBold.Content);
                    return;
                }

                if (sender == tglPrtFontItalic)
                {
                    OnShowDescription(Const.Description.FontItalic.Title, Const.Description.FontItalic.Content);
                    return;
                }

                if (sender == tglPrtFontSmoothing)
                {
                    OnShowDescription(Const.Description.FontSmoothing.Title, Const.Description.FontSmoothing.Content);
                    return;
                }

                if (sender == tglPrtFontProportional)
                {
                    OnShowDescription(Const.Description.FontProportinal.Title, Const.Description.FontProportinal.Content);
                    return;
                }

                if (sender == tglPrtFontVertical)
                {
                    OnShowDescription(Const.Description.FontVertical.Title, Const.Description.FontVertical.Content);
                    return;
                }

                if (sender == tglPrtFontLinefeed)
                {
                    OnShowDescription(Const.Description.FontLinefeed.Title, Const.Description.FontLinefeed.Content);
                    return;
                }

                if (sender == btnPrtSetFont)
                {
                    OnShowDescription(Const.Description.SetFont.Title, Const.Description.SetFont.Content);
                    return;
                }
            }
            else
            {
                //フォーカスを喪失した場合
                OnClearDescription();
            }
        }
        #endregion
        #endregion

        #region 機種別 警告ボタン

        #region プリンタフォント_サイズ設定

        /// <summary>
        /// プリンタフォントの警告表示ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrinterWarn_Click(object sender, RoutedEventArgs e)
        {
            // Shows an OK-only warning with text read through Manager.Design.GetString. The
            // Windows-font and multilingual-font buttons below do the same, each with its own
            // message key.
            MessageBoxBase.ShowWarnningLevelMessage(Manager.Design.GetString("MessageBoxText.W_MultiFontSize"), MessageBoxButton.OK, null, "#AppName#");
        }

        #endregion

        #region フォント名

        /// <summary>
        /// フォント警告ボタン(フォント名Windows)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowsFontWarn_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxBase.ShowWarnningLevelMessage(Manager.Design.GetString("MessageBoxText.W_WindowsFont"), MessageBoxButton.OK, null, "#AppName#");
        }

        /// <summary>
        /// 多言語フォント警告ボタン(フォント名プリンタ)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultilingualFontWarn_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxBase.ShowWarnningLevelMessage(Manager.Design.GetString("MessageBoxText.W_MultiLanguageFont"), MessageBoxButton.OK, null, "#AppName#");
        }
        #endregion

        #endregion


        #endregion

        #region 共通メソッド
        /// <summary>
        /// 最新状態を反映する
        /// </summary>
        /// <param name="bIsFocusable"></param>
        public void Initialize(ArrayOfDesignObject oDatas, bool bIsFocusable = false)
        {
            // Controls are reset first, and the selection is then placed on the single reused
            // context before MyData is assigned, which runs ShowInitial. On later calls the same
            // instance is assigned again; WPF raises no DataContextChanged for an unchanged value,
            // but the MyData setter still runs ShowInitial.
            InitialControls();
            //データソースを設定する
            m_oSetFontDataContext.SourceDatas = oDatas;
            MyData = m_oSetFontDataContext;

            if (bIsFocusable)
            {
                // Focus moves to the font-type drop-down only when the caller requests it, which
                // also raises the font-type description through the focus handler.
                drpFontType.Focus();
            }
        }

        /// <summary>
        /// フォーカスを設定する
        /// </summary>
        public void SetFocus()
        {
            drpFontType.Focus();
        }

        /// <summary>
        /// 表示更新
        /// </summary>
        private void ShowInitial()
        {
            // The order matters: the spin-edit ranges and units are set before UpdateDisplayFont,
            // whose size step assigns 0 to editors that now accept 0 as their minimum.
            if (!IsInitialized) return;

            try
            {
                //プリンタフォントの入力範囲
                SetSpnVerticalPrinter();
                SetSpnHorizontalPrinter();
                //回転フォント高さ・幅(単一選択の場合)
                SetSpnHeightPrinterOutline();
                SetSpnWidthPrinterOutline();
                //表示中の単位の更新
                UpdateDisplayCoordinateUnit();
                //プルダウン表示更新
                if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    // The font-type selector row is shown only for one device type and is
                    // collapsed for every other device.
                    grdFontType.Visibility = Visibility.Visible;
                }
                else
                {
                    grdFontType.Visibility = Visibility.Collapsed;
                }
                //入力欄及びツールチップ
                UpdateDisplayFont();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// 各種Control初期化
        /// </summary>
        private void InitialControls()
        {
            //フォントタイプ
            drpFontType.SelectedIndex = -1;
            // The font-type items are rebuilt and every name drop-down is cleared, so a new
            // selection starts without stale selections.
            FontTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumFontType));

            //フォント名（Windows)
            drpFontNameWindows.SelectedIndex = -1;
            // Besides setting the index to -1, all selected items are cleared as well.
            drpFontNameWindows.UnselectAllItems();

            //フォント名（プリンタ)
            drpFontNamePrinter.SelectedIndex = -1;
            if (Manager.Design.PrinterInfo != null)
            {
                // The printer font list is loaded and filtered again on each Initialize, so
                // changes to the file version or printer model since the last call are taken into
                // account.
                PrinterFontItems = Manager.Design.PrinterInfo.Fonts.ToList();
                SetPrinterFontItemsFilter();
            }

            //フォント名（Windows_GDI)
            drpFontNameWindowsGDI.SelectedIndex = -1;
            drpFontNameWindowsGDI.UnselectAllItems();
        }

        #region 機種別対応：表示更新

        #region 共通：高さ・幅対応
        /// <summary>
        /// 表示単位の更新
        /// </summary>
        private void SetCoordinateUnit()
        {
            //回転フォント 高さ
            spnHeightPrinterOutline.CoordinateUnit = Manager.Design.CoordinateUnit;

            //回転フォント 幅
            spnWidthPrinterOutline.CoordinateUnit = Manager.Design.CoordinateUnit;
        }

        /// <summary>
        /// 単位変更下時の更新
        /// </summary>
        private void UpdateDisplayCoordinateUnit()
        {
            // Before initialization nothing happens. The outline spin edits receive the coordinate
            // unit only for outline, multilingual and scalable printer fonts, since only those
            // editors show coordinate units.
            if (!IsInitialized) return;

            try
            {
                //プリンタフォントの場合のみ機種別差分があり
                if (MyData.IsPrinterFont)
                {
                    if (MyData.PrinterFontType == EnumMultiPrinterFontType.OutlineFont
                        || MyData.PrinterFontType == EnumMultiPrinterFontType.MultilingualFont
                        || MyData.PrinterFontType == EnumMultiPrinterFontType.ScalableFont)
                    {
                        SetCoordinateUnit();
                    }
                }

                //ラベルの表示  単位の表示
                string sSizeUnit = string.Empty;

                // テキストが無ければここで処理を終了する
                if (MyData.SourceDatasOnlyText.Count() == 0) return;
                // The unit is chosen by the first text's font type: for Windows and Windows GDI
                // the Windows unit resource, for OutlineFont, MultilingualFont and ScalableFont
                // the current coordinate unit string, and for NotOutlineFont the printer unit
                // resource. If nothing matches, the format receives an empty string.
                if (MyData.SourceDatasOnlyText.First().FontType == EnumFontType.Windows)
                {
                    // Windowsフォント
                    sSizeUnit = GetString(Const.LblFontUnit.Windows);
                }
                else if (MyData.SourceDatasOnlyText.First().FontType == EnumFontType.WindowsGDI)
                {
                    // Windowsフォント
                    sSizeUnit = GetString(Const.LblFontUnit.Windows);
                }
                // プリンタフォントの場合
                else if (MyData.PrinterFontType == EnumMultiPrinterFontType.OutlineFont)
                {
                    // 回転フォント
                    sSizeUnit = Manager.Design.CoordinateUnitString;
                }
                else if (MyData.PrinterFontType == EnumMultiPrinterFontType.NotOutlineFont)
                {
                    // 表フォント
                    sSizeUnit = GetString(Const.LblFontUnit.Printer);
                }
                else if (MyData.PrinterFontType == EnumMultiPrinterFontType.MultilingualFont)
                {
                    // 多言語回転フォント
                    sSizeUnit = Manager.Design.CoordinateUnitString;
                }
                else if (MyData.PrinterFontType == EnumMultiPrinterFontType.ScalableFont)
                {
                    // 回転フォント
                    sSizeUnit = Manager.Design.CoordinateUnitString;
                }

                string SizeSeparator = GetString(Const.SizeSeparator);
                // The size-unit resource serves as a format whose placeholder receives the unit
                // text.
                txtSizeUnit.Text = string.Format(SizeSeparator, sSizeUnit);            
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }
        #endregion

        #region 共通：フォント対応
        /// <summary>
        /// フォントの表示状態更新
        /// </summary>
        private void UpdateDisplayFont()
        {
            // The size step runs before the attribute step because it may set the spin edits to 0,
            // and the attribute step then reads their Value to decide which toggles to enable.
            UpdateDisplayFontName();
            UpdateDisplayFontSize();
            UpdateDisplayFontAttribute();
            UpdateLayout();
        }

        /// <summary>
        /// フォント名の表示状態更新
        /// </summary>
        private void UpdateDisplayFontName()
        {
            if (!IsInitialized) return;

            // At most one name grid is visible. The printer name grid appears only when the font
            // list has at least one entry; otherwise the printer case falls through to hiding
            // every grid.
            if (MyData.IsWindowsFont)
            {
                //Windowsフォント
                grdFontNameWindows.Visibility = Visibility.Visible;
                grdFontNamePrinter.Visibility = Visibility.Collapsed;
                grdFontNameWindowsGDI.Visibility = Visibility.Collapsed;
                btnWindowsFontWarn.Visibility = Visibility.Visible;
            }
            else if(MyData.IsWindowsFontGDI)
            {
                grdFontNameWindows.Visibility = Visibility.Collapsed;
                grdFontNamePrinter.Visibility = Visibility.Collapsed;
                grdFontNameWindowsGDI.Visibility = Visibility.Visible;
                btnWindowsFontWarn.Visibility = Visibility.Collapsed;
            }
            else if (MyData.IsPrinterFont && PrinterFontItems != null && PrinterFontItems.Count > 0)
            {
                //プリンタフォント
                grdFontNameWindows.Visibility = Visibility.Collapsed;
                grdFontNamePrinter.Visibility = Visibility.Visible;
                grdFontNameWindowsGDI.Visibility = Visibility.Collapsed;
                btnWindowsFontWarn.Visibility = Visibility.Collapsed;

                if (MyData.PrinterFontType == EnumMultiPrinterFontType.MultilingualFont)
                {
                    //多言語回転フォント
                    btnMultilingualFontWarn.Visibility = Visibility.Visible;
                }
                else
                {
                    //表フォント・回転フォント
                    btnMultilingualFontWarn.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                grdFontNameWindows.Visibility = Visibility.Collapsed;
                grdFontNamePrinter.Visibility = Visibility.Collapsed;
                grdFontNameWindowsGDI.Visibility = Visibility.Collapsed;
                btnWindowsFontWarn.Visibility = Visibility.Collapsed;
            }

            //Windowsフォントのみ使える
            if ((PrinterFontItems == null || PrinterFontItems.Count == 0)
                && grdFontNameWindows.Visibility == Visibility.Visible)
            {
                lblFontType.Visibility = Visibility.Collapsed;
                drpFontType.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// フォントサイズの表示状態の更新
        /// </summary>
        private void UpdateDisplayFontSize()
        {
            if (!IsInitialized) return;

            if (MyData.IsWindowsFont)
            {
                //Windows
                grdSizeTitle.Visibility = Visibility.Visible;
                grdWindows.Visibility = Visibility.Visible;
                grdPrinterFont.Visibility = Visibility.Collapsed;
                grdPrinterFontOutline.Visibility = Visibility.Collapsed;
                grdWindowsGDI.Visibility = Visibility.Collapsed;

                // A null Windows width clears the width combo for free input. An automatic width
                // selects the localized auto item, and any other width leaves the combo unchanged.
                var oTargetData = MyData.TargetData.FontTypeSettings as WindowsFontSettings;

                if (MyData.WinFontWidth == null)
                {
                    //自由設定の場合
                    cmbWidthWindows.SelectedItem = null;
                }
                else if (oTargetData.IsAutoFontWidth)
                {
                    //文字幅の自動計算
                    cmbWidthWindows.SelectedItem = MLV5.Manager.GetString("ItemName.AutoSizeComboBox");
                }
            }
            else if (MyData.IsPrinterFont)
            {
                if (MyData.PrinterFontType == EnumMultiPrinterFontType.OutlineFont)
                {
                    //プリンタ：回転フォント
                    grdSizeTitle.Visibility = Visibility.Visible;
                    grdWindows.Visibility = Visibility.Collapsed;
                    grdPrinterFont.Visibility = Visibility.Collapsed;
                    grdPrinterFontOutline.Visibility = Visibility.Visible;
                    grdWindowsGDI.Visibility = Visibility.Collapsed;

                    // A height of 0, which occurs for a mixed multi-selection, is shown as 0 with
                    // the narrower minimum width of 70 and a visible warning button. A non-zero
                    // height removes the null value, restores a width of 80 and hides the warning
                    // button.
                    if (MyData.FontOutlineHeight == 0)
                    {
                        spnHeightPrinterOutline.NullValue = 0m;
                        spnHeightPrinterOutline.NullText = "0";
                        spnHeightPrinterOutline.EditValue = 0m;
                        spnHeightPrinterOutline.MinWidth = 70;
                        btnHeightPrinterOutlineWarn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        spnHeightPrinterOutline.NullValue = null;
                        spnHeightPrinterOutline.MinWidth = 80;
                        btnHeightPrinterOutlineWarn.Visibility = Visibility.Collapsed;
                    }

                    if (MyData.FontOutlineWidth == 0)
                    {
                        spnWidthPrinterOutline.NullValue = 0m;
                        spnWidthPrinterOutline.NullText = "0";
                        spnWidthPrinterOutline.EditValue = 0m;
                        spnWidthPrinterOutline.MinWidth = 70;
                        btnWidthPrinterOutlineWarn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        spnWidthPrinterOutline.NullValue = null;
                        spnWidthPrinterOutline.MinWidth = 80;
                        btnWidthPrinterOutlineWarn.Visibility = Visibility.Collapsed;
                    }
                }
                else if(MyData.PrinterFontType == EnumMultiPrinterFontType.NotOutlineFont)
                {
                    //プリンタ：表フォント
                    grdSizeTitle.Visibility = Visibility.Visible;
                    grdWindows.Visibility = Visibility.Collapsed;
                    grdPrinterFont.Visibility = Visibility.Visible;
                    grdPrinterFontOutline.Visibility = Visibility.Collapsed;
                    grdWindowsGDI.Visibility = Visibility.Collapsed;

                    // The table editors use the int value 0 here, while the outline editors use
                    // the decimal 0m; otherwise the 0 handling and the 70 and 80 widths are the
                    // same.
                    if (MyData.PrtFontHeight == 0)
                    {
                        spnVerticalPrinter.NullValue = 0;
                        spnVerticalPrinter.NullText = "0";
                        spnVerticalPrinter.EditValue = 0;
                        spnVerticalPrinter.MinWidth = 70;
                        btnVerticalPrinterWarn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        spnVerticalPrinter.NullValue = null;
                        spnVerticalPrinter.MinWidth = 80;
                        btnVerticalPrinterWarn.Visibility = Visibility.Collapsed;
                    }

                    if (MyData.PrtFontWidth == 0)
                    {
                        spnHorizontalPrinter.NullValue = 0;
                        spnHorizontalPrinter.NullText = "0";
                        spnHorizontalPrinter.EditValue = 0;
                        spnHorizontalPrinter.MinWidth = 70;
                        btnHorizontalPrinterWarn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        spnHorizontalPrinter.NullValue = null;
                        spnHorizontalPrinter.MinWidth = 80;
                        btnHorizontalPrinterWarn.Visibility = Visibility.Collapsed;
                    }
                }
                else if (MyData.PrinterFontType == EnumMultiPrinterFontType.MultilingualFont
                    || MyData.PrinterFontType == EnumMultiPrinterFontType.ScalableFont)
                {
                    //プリンタ：多言語回転フォント・スケーラブルフォント
                    grdSizeTitle.Visibility = Visibility.Visible;
                    grdWindows.Visibility = Visibility.Collapsed;
                    grdPrinterFont.Visibility = Visibility.Collapsed;
                    grdPrinterFontOutline.Visibility = Visibility.Visible;
                    grdWindowsGDI.Visibility = Visibility.Collapsed;

                    // Multilingual and scalable fonts use the same outline editors and the same 0
                    // handling as OutlineFont.
                    if (MyData.FontOutlineHeight == 0)
                    {
                        spnHeightPrinterOutline.NullValue = 0m;
                        spnHeightPrinterOutline.NullText = "0";
                        spnHeightPrinterOutline.EditValue = 0m;
                        spnHeightPrinterOutline.MinWidth = 70;
                        btnHeightPrinterOutlineWarn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        spnHeightPrinterOutline.NullValue = null;
                        spnHeightPrinterOutline.MinWidth = 80;
                        btnHeightPrinterOutlineWarn.Visibility = Visibility.Collapsed;
                    }

                    if (MyData.FontOutlineWidth == 0)
                    {
                        spnWidthPrinterOutline.NullValue = 0m;
                        spnWidthPrinterOutline.NullText = "0";
                        spnWidthPrinterOutline.EditValue = 0m;
                        spnWidthPrinterOutline.MinWidth = 70;
                        btnWidthPrinterOutlineWarn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        spnWidthPrinterOutline.NullValue = null;
                        spnWidthPrinterOutline.MinWidth = 80;
                        btnWidthPrinterOutlineWarn.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    //プリンタフォント未選択など

                    grdSizeTitle.Visibility = Visibility.Collapsed;
                    grdWindows.Visibility = Visibility.Collapsed;
                    grdPrinterFont.Visibility = Visibility.Collapsed;
                    grdPrinterFontOutline.Visibility = Visibility.Collapsed;
                }
            }
            else if (MyData.IsWindowsFontGDI)
            {
                //Windows GDI
                grdSizeTitle.Visibility = Visibility.Visible;
                grdWindows.Visibility = Visibility.Collapsed;
                grdPrinterFont.Visibility = Visibility.Collapsed;
                grdPrinterFontOutline.Visibility = Visibility.Collapsed;
                grdWindowsGDI.Visibility = Visibility.Visible;

                var oTargetData = MyData.TargetData.FontTypeSettings as WindowsFontGDISettings;

                // Windows GDI width follows the Windows rule: null clears the combo, automatic
                // width selects the auto item.
                if (MyData.WinGDIFontWidth == null)
                {
                    //自由設定の場合
                    cmbWidthWindowsGDI.SelectedItem = null;
                }
                else if (oTargetData.IsAutoFontWidth)
                {
                    //文字幅の自動計算
                    cmbWidthWindowsGDI.SelectedItem = MLV5.Manager.GetString("ItemName.AutoSizeComboBox");
                }
            }
            else
            {
                //フォントタイプ未選択など
                grdSizeTitle.Visibility = Visibility.Collapsed;
                grdWindows.Visibility = Visibility.Collapsed;
                grdPrinterFont.Visibility = Visibility.Collapsed;
                grdPrinterFontOutline.Visibility = Visibility.Collapsed;
                grdWindowsGDI.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// フォント属性の表示状態の更新
        /// </summary>
        private void UpdateDisplayFontAttribute()
        {
            if (!IsInitialized) return;

            if (MyData.IsWindowsFont)
            {
                // The vertical toggle is enabled only when every selected text gives the same
                // IsEnabaleAlignGlyphSettings answer, and that answer is true. For example, texts
                // giving true and false make two distinct values and leave it disabled, and an
                // empty selection gives zero values and false.
                var oDeviceType = Manager.Design.Settings.DeviceType;

                bool bVertical = false;

                var oEnablies =
                    MyData.SourceDatasOnlyText.Select(oText => oText.IsEnabaleAlignGlyphSettings(oDeviceType)).Distinct();
                if (oEnablies != null && oEnablies.Count() == 1)
                {
                    bVertical = oEnablies.First();
                }

                //Windowsフォント有効
                grdWinAttribute.Visibility = Visibility.Visible;
                grdPrtAttribute.Visibility = Visibility.Collapsed;
                grdWinGDIAttribute.Visibility = Visibility.Collapsed;

                //フォント属性
                tglFontBold.IsEnabled = true;
                tglFontItalic.IsEnabled = true;
                tglFontUnderline.IsEnabled = true;

                //機種条件
                tglFontVertical.IsEnabled = bVertical;

                //4.0βタグ対応
                tglFontLinefeed.IsEnabled = true;
            }
            else if (MyData.IsPrinterFont)
            {
                //プリンタフォント有効
                grdWinAttribute.Visibility = Visibility.Collapsed;
                grdPrtAttribute.Visibility = Visibility.Visible;
                grdWinGDIAttribute.Visibility = Visibility.Collapsed;

                //フォント属性
                tglPrtFontBold.Visibility = Visibility.Visible;
                tglPrtFontItalic.Visibility = Visibility.Visible;
                tglPrtFontSmoothing.Visibility = Visibility.Collapsed;
                tglPrtFontProportional.Visibility = Visibility.Visible;
                tglPrtFontVertical.Visibility = Visibility.Visible;
                tglPrtFontLinefeed.Visibility = Visibility.Collapsed;

                //フォント属性(デフォルト状態)
                tglPrtFontBold.IsEnabled = false;
                tglPrtFontSmoothing.IsEnabled = false;
                tglPrtFontProportional.IsEnabled = false;
                tglPrtFontVertical.IsEnabled = false;

                tglPrtFontLinefeed.IsEnabled = true;

                //機種依存
                //ファイルバージョン4.55未満ではグレーアウト
                tglPrtFontItalic.IsEnabled = false;

                if (Manager.Design.PrinterInfo == null) return;

                int i32Height = 0;
                int i32Width = 0;

                var oPrinterFontName = drpFontNamePrinter.SelectedItem as Font;
                if (oPrinterFontName == null) return;

                // The size is read from the editor that matches the font type. Casting the decimal
                // Value to int truncates, so 12.7 becomes 12, and an unknown font type leaves both
                // sizes at 0.
                if (MyData.PrinterFontType == EnumMultiPrinterFontType.NotOutlineFont)
                {
                    //表
                    i32Height = (int)spnVerticalPrinter.Value;
                    i32Width = (int)spnHorizontalPrinter.Value;
                }
                else if (MyData.PrinterFontType == EnumMultiPrinterFontType.OutlineFont)
                {
                    //回転
                    i32Height = (int)spnHeightPrinterOutline.Value;
                    i32Width = (int)spnWidthPrinterOutline.Value;
                }
                else if (MyData.PrinterFontType == EnumMultiPrinterFontType.MultilingualFont
                    || MyData.PrinterFontType == EnumMultiPrinterFontType.ScalableFont)
                {
                    //多言語回転
                    i32Height = (int)spnHeightPrinterOutline.Value;
                    i32Width = (int)spnWidthPrinterOutline.Value;
                }

                // Bold is enabled when the model allows it either at this width and height or for
                // the model as a whole.
                bool bValidBold = Manager.Design.PrinterInfo.CanBold(oPrinterFontName.FontBasic.Model, i32Width, i32Height);
                bValidBold |= Manager.Design.PrinterInfo.CanBold(oPrinterFontName.FontBasic.Model);
                tglPrtFontBold.IsEnabled = bValidBold;

                tglPrtFontSmoothing.IsEnabled = Manager.Design.PrinterInfo.CanSmoothing(oPrinterFontName.FontBasic.Model, i32Width, i32Height);
                tglPrtFontProportional.IsEnabled = Manager.Design.PrinterInfo.CanProportional(oPrinterFontName.FontBasic.Model);

                // Multilingual and scalable fonts always have proportional spacing switched on, in
                // both the data and the toggle, and the toggle is locked.
                if (MyData.PrinterFontType == EnumMultiPrinterFontType.MultilingualFont
                    || MyData.PrinterFontType == EnumMultiPrinterFontType.ScalableFont)
                {
                    MyData.IsPrtProportional = true;
                    tglPrtFontProportional.IsChecked = true;
                    tglPrtFontProportional.IsEnabled = false;
                }

                tglPrtFontVertical.IsEnabled = Manager.Design.PrinterInfo.CanVertical(oPrinterFontName.FontBasic.Model);

                // For files below the version checked here, SetUIComponentEnabled decides the
                // italic toggle's state; for newer files the printer's CanItalic answer for the
                // model decides it.
                if (!Manager.File.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6, false))
                {
                    Manager.App.SetUIComponentEnabled(tglPrtFontItalic, 1, EnumMLFileFormat.MLV6, false);
                }
                else
                {
                    tglPrtFontItalic.IsEnabled = Manager.Design.PrinterInfo.CanItalic(oPrinterFontName.FontBasic.Model);
                }

            }
            else if (MyData.IsWindowsFontGDI)
            {
                //InitialControls時にwindowsはアクティブにしているので
                //Windows系を無効化
                grdWinAttribute.Visibility = Visibility.Collapsed;
                grdPrtAttribute.Visibility = Visibility.Collapsed;
                grdWinGDIAttribute.Visibility = Visibility.Visible;
            }
            else
            {
                //InitialControls時にwindowsはアクティブにしているので
                //Windows系を無効化
                grdWinAttribute.Visibility = Visibility.Collapsed;
                grdPrtAttribute.Visibility = Visibility.Collapsed;
                grdWinGDIAttribute.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region プリンタフォント限定：表示更新
        /// <summary>
        /// プリンタフォントの高さ(表)に入力できる最小値と最大値の更新
        /// </summary>
        private void SetSpnVerticalPrinter()
        {
            try
            {
                // The minimum follows PrinterFontHeightMin, which is 0 or 1. The maximum is the
                // printer's ZoomMax and is changed only when printer information exists; otherwise
                // it keeps its previous value.
                spnVerticalPrinter.MinValue = PrinterFontHeightMin;

                if (Manager.Design.PrinterInfo != null)
                {
                    spnVerticalPrinter.MaxValue = Manager.Design.PrinterInfo.FontCommand.ZoomMax;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// プリンタフォントの幅(表)に入力できる最小値と最大値の更新
        /// </summary>
        private void SetSpnHorizontalPrinter()
        {
            try
            {
                // Same as the height editor: the minimum comes from PrinterFontWidthMin, and the
                // maximum comes from ZoomMax only when printer information exists.
                spnHorizontalPrinter.MinValue = PrinterFontWidthMin;
                if (Manager.Design.PrinterInfo != null)
                {
                    spnHorizontalPrinter.MaxValue = Manager.Design.PrinterInfo.FontCommand.ZoomMax;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }
        #endregion

        #region 回転フォント限定：表示更新

        /// <summary>
        /// 回転フォントの高さに入力できる最小値と最大値の更新
        /// </summary>
        private void SetSpnHeightPrinterOutline()
        {
            // The range is given to SetDotRange together with the current unit and dot density,
            // from OutlineFontHeightMin up to 999.
            int Max = 999;
          
            spnHeightPrinterOutline.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity,
                OutlineFontHeightMin, Max);
        }

        /// <summary>
        /// 回転フォントの幅に入力できる最小値と最大値の更新
        /// </summary>
        private void SetSpnWidthPrinterOutline()
        {
            // Width counterpart: SetDotRange from OutlineFontWidthMin up to 999, in the current
            // unit and density.
            int Max = 999;
            
            spnWidthPrinterOutline.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity,
                OutlineFontWidthMin, Max);
        }
        #endregion

        #region プリンタフォント一覧の選択続行
        /// <summary>
        /// プリンタフォント一覧表示内容を選択しているプリンタの機種により制限を掛けた
        /// フィルタ後の結果に更新する
        /// </summary>
        private void SetPrinterFontItemsFilter()
        {
            // Older files cannot hold scalable or multilingual printer fonts, so those are removed from
            // the list.
            bool bObsoleteFlag = !Manager.File.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6, false);
            // The version check decides the first rule: files that fail it drop every scalable and
            // multilingual font, and the printer model is not consulted in that case.
            PrinterInfo oPrtInfo = Manager.Design.PrinterInfo;

            Predicate<Font> oComboBoxFilter = null;

            List<Font> oNewFonts = Manager.Design.PrinterInfo.Fonts.ToList();
            if (bObsoleteFlag)
            {
                oComboBoxFilter = o => !(o.FontBasic.Type == EnumFontTypes.Scalable) &&
                                       !(o.FontBasic.Type == EnumFontTypes.Multilingual);
            }
            else
            {
                if (oPrtInfo != null)
                {
                    var sDeviceName = oPrtInfo.Device?.Model ?? null;

                    // For files that pass the first check but fail this one, and only for the two
                    // device model names listed below, multilingual fonts are removed. Every other
                    // combination keeps the full list.
                    if (!Manager.File.IsMLFileVersionAtLeast(5, EnumMLFileFormat.MLV6))
                    {
                        // ファイルバージョン：5未満
                        if (sDeviceName == "PW4NX-J" || sDeviceName == "PW4NX")
                        {
                            oComboBoxFilter = o => !(o.FontBasic.Type == EnumFontTypes.Multilingual);

                        }
                    }
                }
            }

            if (oComboBoxFilter != null)
            {
                // When a rule applies, the predicate is applied through Where into a new list, and
                // the result replaces PrinterFontItems as a whole, so bindings are updated.
                oNewFonts = oNewFonts.Where(o => oComboBoxFilter(o)).ToList();
            }

            PrinterFontItems = oNewFonts;
        }
        #endregion

        #endregion

        #endregion
    }
}
