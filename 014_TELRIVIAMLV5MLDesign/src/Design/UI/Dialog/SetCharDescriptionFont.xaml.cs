/*
 * Runs a modal WPF dialog that edits one CharDescriptionFontSettings held in DataContext. The font
 * can be a WPF Windows font picked from installed families and styles, a Windows GDI font picked
 * through the Win32 ChooseFont dialog, or a printer-resident font sized by zoom multiples or
 * outline dimensions. The constructor fills the combo sources and spinner ranges from
 * Manager.Design, the Loaded handler copies the settings into the controls, and each
 * selection-changed handler calls UpdateView to show, hide and enable the rows and toggles for the
 * chosen type. drpFontType.Tag remembers the previously chosen type, so switching between Windows
 * and GDI carries the font name and style across. Most values reach the settings only when OK
 * passes Validate; the GDI LOGFONT and FontType are also written on load, on a type switch and
 * after ChooseFont, and GDI is offered only for files of at least MLV6 version 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Win32APIs;
using static TELRIVIA.MLV5.Win32APIs.GDI32;

using Button = System.Windows.Controls.Button;
using FontWeight = TELRIVIA.MLV5.Win32APIs.GDI32.FontWeight;
using LOGFONT = TELRIVIA.MLV5.Win32APIs.GDI32.LOGFONT;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetCharDescriptionFont.xaml の相互作用ロジック
    /// </summary>
    public partial class SetCharDescriptionFont : ThemedWindowBase
    {
        #region Properties

        /// <summary>
        /// The combo item lists are dependency properties so the XAML can bind to them; each is
        /// assigned exactly once, in the constructor, through its private setter.
        /// </summary>
        public static readonly DependencyProperty FontTypeItemsProperty =
            DependencyProperty.Register("FontTypeItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetCharDescriptionFont), new PropertyMetadata(null));

        /// <summary>
        /// Stays null when Manager.Design.PrinterInfo is null, because the constructor fills it
        /// only from a printer that is present.
        /// </summary>
        public static readonly DependencyProperty PrinterFontItemsProperty =
            DependencyProperty.Register("PrinterFontItems", typeof(List<Font>), typeof(SetCharDescriptionFont), new PropertyMetadata(null));

        public static readonly DependencyProperty OutlineShapeItemsProperty =
            DependencyProperty.Register("OutlineShapeItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetCharDescriptionFont), new PropertyMetadata(null));

        public static readonly DependencyProperty HorizontalAlignmentItemsProperty =
            DependencyProperty.Register("HorizontalAlignmentItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetCharDescriptionFont), new PropertyMetadata(null));

        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> FontTypeItems
        {
            get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(FontTypeItemsProperty); }
            private set { SetValue(FontTypeItemsProperty, value); }
        }

        public List<Font> PrinterFontItems
        {
            get { return (List<Font>)GetValue(PrinterFontItemsProperty); }
            private set { SetValue(PrinterFontItemsProperty, value); }
        }

        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> OutlineShapeItems
        {
            get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(OutlineShapeItemsProperty); }
            private set { SetValue(OutlineShapeItemsProperty, value); }
        }

        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> HorizontalAlignmentItems
        {
            get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(HorizontalAlignmentItemsProperty); }
            private set { SetValue(HorizontalAlignmentItemsProperty, value); }
        }

        /// <summary>
        /// 設定データ
        /// </summary>
        private CharDescriptionFontSettings MyData
        {
            // Null whenever DataContext is not a CharDescriptionFontSettings; SetChooseFontParam,
            // the type handler and the GDI button dereference it directly.
            get { return DataContext as CharDescriptionFontSettings; }
        }

        #endregion
        #region Initialize

        // フォント種類コンボでのWindows(GDI)の位置
        private const int FONT_TYPE_INDEX_WINDOWS_GDI = 1;

        /// <summary>
        /// Maps each family's UI name to the first TypeFaceItem seen for it; sorted by key so
        /// lstFontName, which binds to the keys, lists families in order and its selected item
        /// string is itself a key of this list.
        /// </summary>
        private SortedList<string, TypeFaceItem> m_oFontNameItems;
        /// <summary>
        /// Typeface list last loaded for the selected family by the Loaded handler or by a switch
        /// from GDI to Windows, and handed to lstStyle in those paths.
        /// </summary>
        private List<TypeFaceItem> m_oTypeFaceItems;
        /// <summary>
        /// True when the open file is at least MLV6 format version 2; it gates every Windows(GDI)
        /// branch, because only then is the GDI entry present at combo index 1.
        /// </summary>
        private bool m_bIsMinFileVersionMLV6Ver2 = false;

        /// <summary>
        /// Initializes a new instance of the SetCharDescriptionFont class.
        /// </summary>
        public SetCharDescriptionFont()
        {
            // Lower bounds for the printer zoom spinners; their upper bound comes from the
            // printer's FontCommand.ZoomMax when printer info exists.
            const int FONT_SIZE_MIN = 1;
            const int FONT_WIDTH_MIN = 1;

            InitializeComponent();
            // Localized text of the Auto width entry; the width combo's text is compared against
            // this exact string to tell Auto apart from a number, and Auto maps to a stored width
            // of 0.
            m_sFontWItemAuto = GetString("FontWItemAuto.Content");

            // Title
            Title = GetString("Window.Title");

            // 座標表示用の文字列などを取得してプロパティに設定
            var sCoordinateUnitString = Manager.Design.CoordinateUnitString;
            // Unit and dot density let the coordinate spinners convert between dots and the unit
            // shown to the user.
            var eCoordinateUnit = Manager.Design.CoordinateUnit;
            var density = Manager.Design.DotDensity;

            if (Manager.File.MLFile.IsFileVersionAtLeast(2, EnumMLFileFormat.MLV6, false))
            {
                m_bIsMinFileVersionMLV6Ver2 = true;
            }

            // フォント種類 
            FontTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumFontType));
            // Windows(GDI)タイプを一旦削除
            var oRemoveItem = FontTypeItems.FirstOrDefault(o =>
            {
                // Matches the item whose Tag is the WindowsGDI enum value; FirstOrDefault yields
                // null when no item carries it.
                object oTag = o.Tag;
                return (oTag is EnumFontType) && (EnumFontType)oTag == EnumFontType.WindowsGDI;
            });
            // The GDI entry is removed so older files never offer it; for newer files it is put
            // back below.
            FontTypeItems.Remove(oRemoveItem);

            // Ver.6.2以降のみWindows(GDI)を選択可能にする
            if (m_bIsMinFileVersionMLV6Ver2)
            {
                // Index 1 places GDI right after Windows; UpdateView, Validate, btnOK and the type
                // handler all compare SelectedIndex with FONT_TYPE_INDEX_WINDOWS_GDI, so this
                // position and that constant must stay equal.
                FontTypeItems.Insert(1, oRemoveItem); // Windows(GDI)タイプを追加
            }

            // Printer Font Name
            if (Manager.Design.PrinterInfo != null)
            {
                PrinterFontItems = Manager.Design.PrinterInfo.Fonts.ToList();
            }

            // FontType:Windows
            // Font Name
            m_oFontNameItems = new SortedList<string, TypeFaceItem>();

            // Several typefaces can share one UI family name; only the first one seen per name is
            // kept, so the list shows each family once and the map points to that typeface's
            // FontFamilyName.
            foreach (var oTypeFaceItem in WindowsFontTypeFaces.GetInstance().FontTypeFaces)
            {
                if (!m_oFontNameItems.ContainsKey(oTypeFaceItem.FontFamilyUIName))
                {
                    m_oFontNameItems.Add(oTypeFaceItem.FontFamilyUIName, oTypeFaceItem);
                }
            }
            // Binding to Keys means SelectedItem is the UI name string, which the handlers use to
            // look back into m_oFontNameItems.
            lstFontName.ItemsSource = m_oFontNameItems.Keys;

            // FontType:Printer
            spnPrinterFontHeight.MinValue = FONT_SIZE_MIN;
            spnPrinterFontWidth.MinValue = FONT_WIDTH_MIN;
            if (Manager.Design.PrinterInfo != null)
            {
                // Both zoom spinners share the printer's ZoomMax; without printer info they keep
                // whatever maximum the control had.
                spnPrinterFontHeight.MaxValue = Manager.Design.PrinterInfo.FontCommand.ZoomMax;
                spnPrinterFontWidth.MaxValue = Manager.Design.PrinterInfo.FontCommand.ZoomMax;
            }

            // Font Size (Fixed,Scalable)
            string sLabel = GetString("PrinterFontOutline.Header");
            // The header resource is a format string whose placeholder receives the coordinate
            // unit text.
            grpPrinterFontOutline.Header = string.Format(sLabel, sCoordinateUnitString);

            // The outline size spinners need unit and density to show dot values in the current
            // coordinate unit; UpdateView later narrows their range per selected printer font.
            spnPrinterFontOutlineHeight.CoordinateUnit = eCoordinateUnit;
            spnPrinterFontOutlineHeight.Density = density;
            spnPrinterFontOutlineWidth.CoordinateUnit = eCoordinateUnit;
            spnPrinterFontOutlineWidth.Density = density;

            OutlineShapeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumPrinterFontOutlineShape));

            // Font Attribute 
            spnFontCharPitch.SetDotRange(eCoordinateUnit, density, 0, (decimal)(100 * density));
            // The unit label resources are format strings filled with the coordinate unit text,
            // like the outline header above.
            sLabel = GetString("FontCharPitchUnit.Content");
            lblFontCharPitchUnit.Content = string.Format(sLabel, sCoordinateUnitString);

            // Location
            spnVerticalInterval.SetDotRange(eCoordinateUnit, density, 0, (decimal)(100 * density));
            sLabel = GetString("VerticalIntervalUnit.Content");
            lblVerticalIntervalUnit.Content = string.Format(sLabel, sCoordinateUnitString);

            HorizontalAlignmentItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumAreaHorizontalAlignment));
            // The offset range is symmetric around zero, from -100 to +100 times the dot density,
            // so with density 8 it spans -800 to 800, while the pitch and vertical interval
            // spinners run from 0 to 800.
            spnHorizontalOffset.SetDotRange(eCoordinateUnit, density, (decimal)(-100 * density), (decimal)(100 * density));
            sLabel = GetString("HorizontalOffsetUnit.Content");
            lblHorizontalOffsetUnit.Content = string.Format(sLabel, sCoordinateUnitString);

            // 表示切り替え
            UpdateView();
        }

        /// <summary>
        /// ウィンドウ表示要素の表示、非表示を切り替える
        /// </summary>
        private bool WindowsFontNameView
        {
            // A default GridLength has the Auto unit, so true sizes the rows and column to their
            // content and false collapses them to zero; this shows or hides the family list, its
            // title row and the style column together.
            set
            {
                if (value)
                {
                    this.rowWindowsFontName.Height = new GridLength();
                    this.rowWindowsFontTitle.Height = new GridLength();
                    this.colWindowsFontStyle.Width = new GridLength();
                }
                else
                {
                    this.rowWindowsFontName.Height = new GridLength(0);
                    this.rowWindowsFontTitle.Height = new GridLength(0);
                    this.colWindowsFontStyle.Width = new GridLength(0);
                }
            }
        }


        /// <summary>
        /// ウィンドウ表示要素の表示、非表示を切り替える
        /// </summary>
        private bool PrinterFontNameView
        {
            // Besides collapsing the row, false also disables the printer font combo so it takes
            // no input while hidden.
            set
            {
                if (value)
                {
                    this.rowPrinterFontName.Height = new GridLength();
                }
                else
                {
                    this.rowPrinterFontName.Height = new GridLength(0);
                }
                this.drpPrinterFontName.IsEnabled = value;
            }
        }

        /// <summary>
        /// ウィンドウ表示要素の表示、非表示を切り替える
        /// </summary>
        private bool WindowsGDIFontNameView
        {
            // True shows the GDI name row and also collapses the Windows family rows and style
            // column, so the two Windows pickers never appear together; false only hides the GDI
            // row and leaves the Windows rows to WindowsFontNameView.
            set
            {
                if (value)
                {
                    // 表示サブウィンドウ制御
                    this.rowWindowsFontName.Height = new GridLength(0);
                    this.rowWindowsFontTitle.Height = new GridLength(0);
                    this.colWindowsFontStyle.Width = new GridLength(0);

                    this.rowWindowsFontGDIName.Height = new GridLength();
                }
                else
                {
                    this.rowWindowsFontGDIName.Height = new GridLength(0);
                }
            }
        }

        /// <summary>
        /// ウィンドウ表示要素の表示、非表示を切り替える
        /// </summary>
        private bool SizePointView
        {
            // The point size row holds the Windows height and width combos, which are disabled
            // whenever the row is hidden; both Windows and GDI types use them.
            set
            {
                if (value)
                {
                    this.rowSizePoint.Height = new GridLength();
                }
                else
                {
                    this.rowSizePoint.Height = new GridLength(0);
                }

                this.cmbWindowsFontHeight.IsEnabled = value;
                this.cmbWindowsFontWidth.IsEnabled = value;
            }
        }

        /// <summary>
        /// ウィンドウ表示要素の表示、非表示を切り替える
        /// </summary>
        private bool SizeMultipleView
        {
            // The multiple-size row holds the printer zoom spinners used by printer fonts that are
            // neither outline, multilingual nor scalable.
            set
            {
                if (value)
                {
                    this.rowSizeMultiple.Height = new GridLength();
                }
                else
                {
                    this.rowSizeMultiple.Height = new GridLength(0);
                }
                this.spnPrinterFontHeight.IsEnabled = value;
                this.spnPrinterFontWidth.IsEnabled = value;
            }
        }

        /// <summary>
        /// ウィンドウ表示要素の表示、非表示を切り替える
        /// </summary>
        private bool SizeOutlineView
        {
            // The outline row holds the dimension spinners used by outline, multilingual and
            // scalable printer fonts.
            set
            {
                if (value)
                {
                    this.rowSizeOutline.Height = new GridLength();
                }
                else
                {
                    this.rowSizeOutline.Height = new GridLength(0);
                }

                this.spnPrinterFontOutlineHeight.IsEnabled = value;
                this.spnPrinterFontOutlineWidth.IsEnabled = value;
            }
        }

        /// <summary>
        /// ウィンドウ表示要素の表示、非表示を切り替える
        /// </summary>
        private bool CharPitchView
        {
            // Only enables or disables the pitch spinner; its visibility is set separately by the
            // font type handler.
            set
            {
                this.spnFontCharPitch.IsEnabled = value;
            }
        }

        /// <summary>
        /// ウィンドウ各項目の制限を切り替える
        /// </summary>
        private void UpdateView()
        {
            // 最大/最小サイズ
            const int SIZE_MIN = 20;
            // Dot range 20 to 999 applied to the outline spinners for multilingual or scalable
            // printer fonts whose item is an OutlineFont.
            const int SIZE_MAX = 999;

            // Both guards make calls arriving before XAML initialization or before a
            // CharDescriptionFontSettings is bound do nothing; the event handlers call again once
            // the controls and settings are in place.
            if (!IsInitialized) { return; }
            if (!(DataContext is CharDescriptionFontSettings)) { return; }

            // The type selector is shown only for the TelriviaPrinter device type; for other
            // devices it stays hidden, but its SelectedIndex still decides the branches below.
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.lblFontType.Visibility = Visibility.Visible;
                this.drpFontType.Visibility = Visibility.Visible;
            }
            else
            {
                this.lblFontType.Visibility = Visibility.Collapsed;
                this.drpFontType.Visibility = Visibility.Collapsed;
            }

            // Baseline before branching: bold shown but disabled, the other toggles hidden and
            // disabled; each branch then turns on what its type supports, and a printer type with
            // no selected font returns with this baseline.
            this.tglFontBold.Visibility = Visibility.Visible;
            this.tglFontBold.IsEnabled = false;
            this.tglFontUnderline.Visibility = Visibility.Collapsed;
            this.tglFontUnderline.IsEnabled = false;
            this.tglFontStrikeout.Visibility = Visibility.Collapsed;
            this.tglFontStrikeout.IsEnabled = false;

            this.tglFontSmoothing.Visibility = Visibility.Collapsed;
            this.tglFontSmoothing.IsEnabled = false;
            this.tglFontProportinal.Visibility = Visibility.Collapsed;
            this.tglFontProportinal.IsEnabled = false;

            // Windows is recognized by comparing SelectedIndex with the enum's integer value, so
            // the combo order must keep Windows at the position equal to that value.
            if (this.drpFontType.SelectedIndex == (int)EnumFontType.Windows)
            {
                SizePointView = true;
                SizeMultipleView = false;
                SizeOutlineView = false;

                // Windows and GDI fonts offer underline and strikeout while the bold toggle is
                // collapsed; the weight comes from the chosen style or the LOGFONT instead.
                this.tglFontBold.Visibility = Visibility.Collapsed;
                this.tglFontBold.IsEnabled = true;
                this.tglFontUnderline.Visibility = Visibility.Visible;
                this.tglFontUnderline.IsEnabled = true;
                this.tglFontStrikeout.Visibility = Visibility.Visible;
                this.tglFontStrikeout.IsEnabled = true;
                this.stkPrinterFontOutlineShape.Visibility = Visibility.Collapsed;
                return;
            }
            else if ((this.drpFontType.SelectedIndex == FONT_TYPE_INDEX_WINDOWS_GDI) && m_bIsMinFileVersionMLV6Ver2)
            {
                // GDI is a valid branch only for newer files; for older files index 1 holds
                // another entry, which falls through to the printer branch.
                SizePointView = true;
                SizeMultipleView = false;
                SizeOutlineView = false;

                this.tglFontBold.Visibility = Visibility.Collapsed;
                this.tglFontBold.IsEnabled = true;
                this.tglFontUnderline.Visibility = Visibility.Visible;
                this.tglFontUnderline.IsEnabled = true;
                this.tglFontStrikeout.Visibility = Visibility.Visible;
                this.tglFontStrikeout.IsEnabled = true;
                this.stkPrinterFontOutlineShape.Visibility = Visibility.Collapsed;
                return;
            }
            else
            {
                // Any type other than the two Windows kinds is handled as a printer font; without
                // a selected Font nothing further is configured.
                Font oFont = this.drpPrinterFontName.SelectedItem as Font;
                if (oFont == null)
                {
                    return;
                }

                // Outline fonts take their spinner range from the OutlineFont's SizeMin and
                // SizeMax, and are the only printer kind that shows the outline shape selector.
                if (oFont.IsOutlineFont)
                {
                    SizePointView = false;
                    SizeMultipleView = false;
                    SizeOutlineView = true;
                    this.stkPrinterFontOutlineShape.Visibility = Visibility.Visible;

                    var oOutlineFont = oFont.Item as OutlineFont;
                    if (oOutlineFont != null)
                    {
                        this.spnPrinterFontOutlineHeight.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, oOutlineFont.SizeMin, oOutlineFont.SizeMax);
                        this.spnPrinterFontOutlineWidth.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, oOutlineFont.SizeMin, oOutlineFont.SizeMax);
                    }
                }
                else if (oFont.IsMultilingualFont || oFont.IsScalableFont)
                {
                    SizePointView = false;
                    SizeMultipleView = false;
                    SizeOutlineView = true;
                    this.stkPrinterFontOutlineShape.Visibility = Visibility.Collapsed;

                    // The range is narrowed only when the item is an OutlineFont; otherwise the
                    // outline spinners keep their previous range.
                    if (oFont.Item is OutlineFont)
                    {
                        this.spnPrinterFontOutlineHeight.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, SIZE_MIN, SIZE_MAX);
                        this.spnPrinterFontOutlineWidth.SetDotRange(Manager.Design.CoordinateUnit, Manager.Design.DotDensity, SIZE_MIN, SIZE_MAX);
                    }
                }
                else
                {
                    // Remaining printer fonts are sized by zoom multiples, so only the zoom
                    // spinners are shown and enabled.
                    SizePointView = false;
                    SizeMultipleView = true;
                    SizeOutlineView = false;
                    this.stkPrinterFontOutlineShape.Visibility = Visibility.Collapsed;
                }

                tglFontBold.Visibility = Visibility.Visible;
                // Bold is enabled only if the printer allows it for this font model at the current
                // width and height zoom values, which is why the zoom spinners' change handlers
                // rerun UpdateView.
                bool bFlg = Manager.Design.PrinterInfo.CanBold(oFont.FontBasic.Model,
                                                               (int)this.spnPrinterFontWidth.Value,
                                                               (int)this.spnPrinterFontHeight.Value);
                if (bFlg)
                {
                    tglFontBold.IsEnabled = true;
                }

                tglFontSmoothing.Visibility = Visibility.Visible;
                // Smoothing follows the same rule as bold: shown for every printer font, enabled
                // only when CanSmoothing accepts the model and zoom values.
                bFlg = Manager.Design.PrinterInfo.CanSmoothing(oFont.FontBasic.Model,
                                                               (int)this.spnPrinterFontWidth.Value,
                                                               (int)this.spnPrinterFontHeight.Value);
                if (bFlg)
                {
                    tglFontSmoothing.IsEnabled = true;
                }

                tglFontProportinal.Visibility = Visibility.Visible;
                // Multilingual and scalable fonts are forced to proportional with the toggle
                // locked; for other fonts a false CanProportional leaves the toggle disabled
                // without changing its check state.
                if (oFont.IsMultilingualFont || oFont.IsScalableFont)
                {
                    this.tglFontProportinal.IsChecked = true;
                    this.tglFontProportinal.IsEnabled = false;
                }
                else
                {
                    bFlg = Manager.Design.PrinterInfo.CanProportional(oFont.FontBasic.Model);
                    if (bFlg)
                    {
                        tglFontProportinal.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// エリアの水平方向文字位置に関連する表示、非表示を切り替える
        /// </summary>
        private void UpdateAreaHorizontalAlignmentView()
        {
            // Does nothing before initialization or when no settings object is bound, so it can be
            // called from both the Loaded handler and the alignment combo.
            if (!IsInitialized) { return; }

            var oArea = this.DataContext as CharDescriptionFontSettings;
            if (oArea != null)
            {
                // The offset spinner and its unit label are visible only for Left and Right
                // alignment; Hidden keeps their layout space so the row does not shift.
                if (oArea.AreaHorizontalAlignment == EnumAreaHorizontalAlignment.Left ||
                    oArea.AreaHorizontalAlignment == EnumAreaHorizontalAlignment.Right)
                {
                    this.spnHorizontalOffset.Visibility = Visibility.Visible;
                    this.lblHorizontalOffsetUnit.Visibility = Visibility.Visible;
                }
                else
                {
                    this.spnHorizontalOffset.Visibility = Visibility.Hidden;
                    this.lblHorizontalOffsetUnit.Visibility = Visibility.Hidden;
                }

                // With Even alignment the pitch spinner is disabled; every other alignment enables
                // it.
                if (oArea.AreaHorizontalAlignment == EnumAreaHorizontalAlignment.Even)
                {
                    this.CharPitchView = false;
                }
                else
                {
                    this.CharPitchView = true;
                }
            }
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// Assigned once in the constructor from resources; empty until then.
        /// </summary>
        private readonly string m_sFontWItemAuto = string.Empty;           // 入力可能なサイズの種別（自動）

        /// <summary>
        /// 入力値チェック
        /// </summary>
        /// <returns>検証結果(成功=true、失敗=false)</returns>
        private bool Validate(out string sError)
        {
            // Checks only the controls of the current font type and returns the first failure as a
            // localized message; for both Windows kinds the height and width may be left empty,
            // and numbers must lie between 1 and 1638.
            if (this.drpFontType.SelectedIndex == (int)EnumFontType.Windows)
            {
                #region フォント種類=Windows

                if (lstFontName.SelectedIndex < 0)
                {
                    sError = GetString("WindowsFontNameIsInvalid.ValidationError");
                    return false;
                }

                if (lstStyle.SelectedIndex < 0)
                {
                    sError = GetString("WindowsFontStyleIsInvalid.ValidationError");
                    return false;
                }

                // 数値のみ入力可能（未入力可能 領域サイズなりに文字が出るだけ）

                if (cmbWindowsFontHeight.Text != string.Empty)
                {
                    double dhCheck = 0;
                    if (!double.TryParse(cmbWindowsFontHeight.Text, out dhCheck))
                    {
                        sError = GetString("WindowsFontHeightIsInvalid.ValidationError");
                        return false;
                    }
                    // Decimals are allowed; for example 0.5 and 2000 fail the range check while
                    // 12.5 passes.
                    if (dhCheck < 1 || dhCheck > 1638)
                    {
                        sError = GetString("WindowsFontHeightIsRangeOver.ValidationError");
                        return false;
                    }
                }

                // 数値と自動のみ入力可能（未入力可能 領域サイズなりに文字が出るだけ）

                if (cmbWindowsFontWidth.Text != string.Empty && cmbWindowsFontWidth.Text != m_sFontWItemAuto)
                {
                    // The Auto text is skipped before parsing because it stands for a stored width
                    // of 0.
                    double dwCheck = 0;
                    if (!double.TryParse(cmbWindowsFontWidth.Text, out dwCheck))
                    {
                        sError = GetString("WindowsFontWidthIsInvalid.ValidationError");
                        return false;
                    }
                    if (dwCheck < 1 || dwCheck > 1638)
                    {
                        sError = GetString("WindowsFontWidthIsRangeOver.ValidationError");
                        return false;
                    }
                }

                #endregion
            }
            else if ((this.drpFontType.SelectedIndex == FONT_TYPE_INDEX_WINDOWS_GDI) && m_bIsMinFileVersionMLV6Ver2)
            {
                #region フォント種類=Windows(GDI)

                // A null label means no GDI face has been loaded or chosen through ChooseFont.
                if (this.lblGDISetFontName.Content == null)
                {
                    // 未入力はエラーにする（選択されていないため）
                    sError = GetString("WindowsFontGDINameIsInvalid.ValidationError");
                    return false;
                }

                // 数値のみ入力可能（未入力可能 領域サイズなりに文字が出るだけ）
                if (cmbWindowsFontHeight.Text != string.Empty)
                {
                    double dhCheck = 0;
                    if (!double.TryParse(cmbWindowsFontHeight.Text, out dhCheck))
                    {
                        sError = GetString("WindowsFontGDIHeightIsInvalid.ValidationError");
                        return false;
                    }
                    if (dhCheck < 1 || dhCheck > 1638)
                    {
                        sError = GetString("WindowsFontGDIHeightIsRangeOver.ValidationError");
                        return false;
                    }
                }

                // 数値と自動のみ入力可能（未入力可能 領域サイズなりに文字が出るだけ）
                if (cmbWindowsFontWidth.Text != string.Empty && cmbWindowsFontWidth.Text != m_sFontWItemAuto)
                {
                    double dwCheck = 0;
                    if (!double.TryParse(cmbWindowsFontWidth.Text, out dwCheck))
                    {
                        sError = GetString("WindowsFontGDIWidthIsInvalid.ValidationError");
                        return false;
                    }
                    if (dwCheck < 1 || dwCheck > 1638)
                    {
                        sError = GetString("WindowsFontGDIWidthIsRangeOver.ValidationError");
                        return false;
                    }
                }

                #endregion
            }
            else
            {
                #region フォント種類=Printer

                // The printer zoom spinners report their own errors against the limits set in the
                // constructor; only those two are checked for printer fonts.
                if (this.spnPrinterFontHeight.HasValidationError)
                {
                    sError = GetString("PrinterFontHeightIsRangeOver.ValidationError");
                    return false;
                }

                if (this.spnPrinterFontWidth.HasValidationError)
                {
                    sError = GetString("PrinterFontWidthIsRangeOver.ValidationError");
                    return false;
                }

                #endregion
            }

            // Success clears sError, so the out value is assigned on every return path.
            sError = string.Empty;
            return true;
        }

        /// <summary>
        /// スタイルノートの表示、非表示を切り替える
        /// </summary>
        private void UpdateStyleNoteVisibility()
        {
            // 表示を切り替える
            Visibility eVisibility = Visibility.Collapsed;
            try
            {
                // The try/finally writes eVisibility on every return, so the note is hidden when
                // no style is selected or the style is defined, and shown only for an undefined
                // style.
                var oTypeFaceItem = this.lstStyle.SelectedItem as TypeFaceItem;
                if (oTypeFaceItem == null)
                {
                    // 未選択時
                    return;
                }

                if (oTypeFaceItem.IsDefined)
                {
                    // 未定義スタイル以外
                    return;
                }
                eVisibility = Visibility.Visible;
            }
            finally
            {
                this.imgStyleNote.Visibility = eVisibility;
            }
        }

        /// <summary>
        /// ChooseFont用のLOGFONTを設定する
        /// </summary>
        private void SetChooseFontParam()
        {
            // Takes the stored LOGFONT and sets its height from the height combo and its underline
            // and strikeout flags from the toggles, ahead of opening ChooseFont.
            LOGFONT logfont = MyData.WindowsGDILogFont;

            logfont.lfHeight = GetLFHeightFromWindowsFontHeight();

            logfont.lfUnderline = this.tglFontUnderline.IsChecked == true;
            logfont.lfStrikeOut = this.tglFontStrikeout.IsChecked == true;
        }

        /// <summary>
        /// Win32用のLOGFONTのlfHeightを取得
        /// </summary>
        private int GetLFHeightFromWindowsFontHeight()
        {
            double dHeight = 0;
            var sHeight = this.cmbWindowsFontHeight.Text;
            if (!string.IsNullOrEmpty(sHeight))
            {
                if (double.TryParse(sHeight, out dHeight))
                {
                    dHeight = LibNumber<double>.ToRoundDown(dHeight, 1); // 数値をフォントカタログの桁に合わせる
                    dHeight = (FontService.ToDotGDI(dHeight, false) + 0.5) * (-1);
                }
            }
            return (int)dHeight;
        }

        /// <summary>
        /// Win32用のLOGFONTのlfWidthを取得
        /// </summary>
        private int GetLFWidthFromWindowsFontWidth()
        {
            double dWidth = 0;
            var sWidth = this.cmbWindowsFontWidth.Text;
            if (!string.IsNullOrEmpty(sWidth))
            {
                if (double.TryParse(sWidth, out dWidth))
                {
                    dWidth = LibNumber<double>.ToRoundDown(dWidth, 1); // 数値をフォントカタログの桁に合わせる
                    dWidth = (FontService.ToDotGDI(dWidth, true) + 0.5) * (-1);
                }
            }
            return (int)dWidth;
        }
        #endregion
        #region EventHandler

        /// <summary>
        /// キー変更イベント時の処理です。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント発生時の引数</param>
        private void drpFontType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Tag holds the type that was selected before this change; the Loaded handler writes
            // it first and each branch below overwrites it, and it is read up front so Windows and
            // GDI can inherit each other's font.
            EnumFontType? eFontType = null;
            var oTag = this.drpFontType.Tag;
            if (oTag is EnumFontType)
            {
                var eTagFontType = (EnumFontType)oTag;
                eFontType = eTagFontType;
                // Ver.6.2未満ではWindows(GDI)を扱えない為、前回のフォント種類をWindowsとして扱う
                if (!m_bIsMinFileVersionMLV6Ver2 && eFontType == EnumFontType.WindowsGDI)
                {
                    // For files older than MLV6 version 2 a stored GDI type counts as Windows, so
                    // no GDI-to-Windows transfer happens.
                    eFontType = EnumFontType.Windows;
                }
            }

            if (this.drpFontType.SelectedIndex == (int)EnumFontType.Windows)
            {
                // Sub Window View
                WindowsFontNameView = true;
                WindowsGDIFontNameView = false;
                PrinterFontNameView = false;

                lblFontCharPitch.Visibility = Visibility.Visible;
                spnFontCharPitch.Visibility = Visibility.Visible;
                lblFontCharPitchUnit.Visibility = Visibility.Visible;
                // The Windows pitch maximum is 100 times the dot density, the same bound the
                // constructor set.
                this.spnFontCharPitch.DotMaxValue = (decimal)(100 * Manager.Design.DotDensity);

                // Coming from GDI, the family selection is rebuilt from the LOGFONT face name:
                // first an exact FontFamilyName match, then any family whose name the face name
                // starts with, then the first list entry; with several matches the first in key
                // order wins.
                if (eFontType == EnumFontType.WindowsGDI)
                {
                    var oSelectedFontFamilies = m_oFontNameItems.Where(oTypeFaceItem => (oTypeFaceItem.Value.FontFamilyName == MyData.WindowsGDILogFont.lfFaceName)).Select(oTypeFaceItem => oTypeFaceItem.Key).ToList();
                    if (oSelectedFontFamilies == null || oSelectedFontFamilies.Any() == false)
                    {
                        // WindowsGDIで指定したフォント名がListBoxに見つからなかった場合、
                        // WindowsGDIではフォント名は拡張される場合があるため、前方一致で見つけた結果を返す。
                        oSelectedFontFamilies = m_oFontNameItems.Where(oTypeFaceItem => MyData.WindowsGDILogFont.lfFaceName.StartsWith(oTypeFaceItem.Value.FontFamilyName)).Select(oTypeFaceItem => oTypeFaceItem.Key).ToList();
                    }
                    if (oSelectedFontFamilies != null && oSelectedFontFamilies.Count() > 0)
                    {
                        this.lstFontName.SelectedItem = oSelectedFontFamilies.FirstOrDefault();
                        // ListBoxEditに選択状態で一番上にスクロールさせる
                        Dispatcher.BeginInvoke(new Action(() => { this.lstFontName.ScrollIntoView(this.lstFontName.SelectedItem); }));
                    }
                    else
                    {
                        this.lstFontName.SelectedIndex = 0;
                    }
                    // The selected UI name looks up its family and loads that family's typefaces;
                    // if the key is absent m_oTypeFaceItems keeps its earlier list.
                    var szFontName = lstFontName.SelectedItem.ToString();
                    if (m_oFontNameItems.ContainsKey(szFontName))
                    {
                        m_oTypeFaceItems = WindowsFontTypeFaces.GetInstance().GetTypefaces(m_oFontNameItems[szFontName].FontFamilyName);
                    }
                    this.lstStyle.ItemsSource = m_oTypeFaceItems;
                    if (m_oTypeFaceItems == null || m_oTypeFaceItems.Count < 1)
                    {
                        this.lstStyle.SelectedIndex = -1;
                    }
                    else
                    {
                        // The style is matched on LOGFONT italic, weight and Win32 family name,
                        // with italic mapped to Oblique; with no match the first style is
                        // selected.
                        var eFontStyle = MyData.WindowsGDILogFont.lfItalic ? FontStyles.Oblique : FontStyles.Normal;
                        var nFontWeight = (int)MyData.WindowsGDILogFont.lfWeight;
                        var sWin32FamilyName = MyData.WindowsGDILogFont.lfFaceName;
                        this.lstStyle.SelectedItem = m_oTypeFaceItems.FirstOrDefault(itm =>
                                                        (itm.Typeface.Style == eFontStyle) &&
                                                        itm.FontWeight == nFontWeight &&
                                                        itm.Win32FamilyName == sWin32FamilyName
                                                        );
                        if (this.lstStyle.SelectedItem == null && m_oTypeFaceItems.Count > 0)
                        {
                            this.lstStyle.SelectedIndex = 0;
                        }
                        // ListBoxEditに選択状態で一番上にスクロールさせる
                        Dispatcher.BeginInvoke(new Action(() => { this.lstStyle.ScrollIntoView(this.lstStyle.SelectedItem); }));
                    }
                }
                // Records Windows as the previous type for the next change.
                this.drpFontType.Tag = EnumFontType.Windows;
            }
            else if ((this.drpFontType.SelectedIndex == FONT_TYPE_INDEX_WINDOWS_GDI) && m_bIsMinFileVersionMLV6Ver2)
            {
                // Sub Window View
                WindowsFontNameView = false;
                WindowsGDIFontNameView = true;
                PrinterFontNameView = false;

                // ＧＤＩでフォント文字送りのコントロールが機能しない為、文字送りを非表示に切り替える
                lblFontCharPitch.Visibility = Visibility.Collapsed;
                spnFontCharPitch.Visibility = Visibility.Collapsed;
                lblFontCharPitchUnit.Visibility = Visibility.Collapsed;

                // 前回保存値がWindowsフォント選択だった場合
                // ListBoxで選択状態から、GDI+フォント名、スタイルをGDIへ設定する
                if (eFontType == EnumFontType.Windows)
                {
                    // Coming from Windows, the list's UI name is kept if the GDI font data knows
                    // it; otherwise it is replaced by the mapped FontFamilyName, and a failed
                    // lookup keeps the UI name.
                    string szFontName = this.lstFontName.SelectedItem.ToString();
                    if (WindowsFontGDIFontData.GetInstance().FontData.Keys.Contains(szFontName) == false)
                    {
                        try
                        {
                            szFontName = m_oFontNameItems[szFontName].FontFamilyName;
                        }
                        catch (Exception) { }
                    }
                    // Weight 0 and non-italic are written when no style is selected.
                    int nFontWeight = 0;
                    bool nItalic = false;
                    var oTypfaceItm = this.lstStyle.SelectedItem as TypeFaceItem;
                    if (oTypfaceItm != null)
                    {
                        nFontWeight = oTypfaceItm.FontWeight;
                        nItalic = oTypfaceItm.FontStyle == FontStyles.Oblique;
                    }

                    // GDILogFontにはLOGFONT構造体として扱われているメンバのみを書き込む
                    MyData.WindowsGDILogFont.lfItalic = nItalic;
                    MyData.WindowsGDILogFont.lfStrikeOut = this.tglFontStrikeout.IsChecked == true;
                    MyData.WindowsGDILogFont.lfUnderline = this.tglFontUnderline.IsChecked == true;
                    // Height and width are converted from the combos' point values by the same
                    // helpers OK uses, so the LOGFONT matches what the Windows picker showed.
                    MyData.WindowsGDILogFont.lfHeight = GetLFHeightFromWindowsFontHeight();

                    MyData.WindowsGDILogFont.lfFaceName = szFontName;
                    MyData.WindowsGDILogFont.lfWidth = GetLFWidthFromWindowsFontWidth();
                    MyData.WindowsGDILogFont.lfWeight = (FontWeight)nFontWeight;

                    // The label shows the face name written to the LOGFONT; Validate and OK read
                    // it back as the GDI font name.
                    this.lblGDISetFontName.Content = szFontName;
                }
                // Records GDI as the previous type, so a later switch back to Windows rebuilds the
                // list selection from the LOGFONT.
                this.drpFontType.Tag = EnumFontType.WindowsGDI;
            }
            else
            {
                // Sub Window View
                WindowsFontNameView = false;
                WindowsGDIFontNameView = false;
                PrinterFontNameView = true;

                lblFontCharPitch.Visibility = Visibility.Visible;
                spnFontCharPitch.Visibility = Visibility.Visible;
                lblFontCharPitchUnit.Visibility = Visibility.Visible;
                // The printer pitch maximum comes from the printer's FontCommand.PitchMax rather
                // than the dot density used for Windows fonts.
                spnFontCharPitch.DotMaxValue = Manager.Design.PrinterInfo.FontCommand.PitchMax;
                this.drpFontType.Tag = EnumFontType.Printer;
            }

            // Runs after Tag and the sub-views are updated so the rows and toggles reflect the new
            // type.
            UpdateView();
        }

        /// <summary>
        /// プリンタフォント名変更時のイベント
        /// </summary>
        private void drpPrinterFontName_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // A different printer font can switch between outline, scalable and zoom layouts and
            // change what the printer allows, so the view is rebuilt.
            UpdateView();
        }

        /// <summary>
        /// プリンタフォント 縦倍率変更時のイベント
        /// </summary>
        private void spnPrinterFontHeight_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Bold and smoothing availability depend on the zoom values, so each zoom change
            // reruns UpdateView.
            UpdateView();
        }

        /// <summary>
        /// プリンタフォント 幅倍率変更時のイベント
        /// </summary>
        private void spnPrinterFontWidth_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Same reason as the height zoom: width is the other argument to CanBold and
            // CanSmoothing.
            UpdateView();
        }

        /// <summary>
        /// エリア-水平方向の位置合わせ変更時のイベント
        /// </summary>
        private void drpAreaHorizontalAlignment_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Alignment changes only affect the offset and pitch controls, so the lighter view
            // update is enough.
            UpdateAreaHorizontalAlignmentView();
        }

        /// <summary>
        /// OKボタンを押下した(検証を行います)
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is stored when validation fails; the warning shows Validate's message and
            // the dialog stays open.
            string sError;
            if (!Validate(out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK);
                return;
            }

            var oSetting = DataContext as CharDescriptionFontSettings;
            if (oSetting != null)
            {
                double dhwCheck = 0;

                // Only the settings of the current font type are written; values typed for the
                // other types stay as they were in the settings object.
                if (this.drpFontType.SelectedIndex == (int)EnumFontType.Windows)
                {
                    #region フォント種類=Windows

                    // Windowsフォント

                    if (this.lstFontName.SelectedIndex >= 0 && this.lstStyle.SelectedIndex >= 0)
                    {
                        // Family, culture names, style, weight, stretch and Win32 names all come
                        // from the selected TypeFaceItem, so the font name list itself is only
                        // used to load styles.
                        var oTypeFaceItem = this.lstStyle.SelectedItem as TypeFaceItem;
                        if (oTypeFaceItem != null)
                        {
                            oSetting.SetFont(
                                    oTypeFaceItem.FontFamilyName,
                                    oTypeFaceItem.FontFamilyNameCulture,
                                    oTypeFaceItem.FontStyle,
                                    oTypeFaceItem.FontWeight,
                                    oTypeFaceItem.FontStretch,
                                    oTypeFaceItem.Win32FamilyName,
                                    oTypeFaceItem.Win32FamilyNameCulture,
                                    true
                                    );
                        }
                    }

                    if (this.cmbWindowsFontHeight.Text != string.Empty)
                    {
                        if (double.TryParse(this.cmbWindowsFontHeight.Text, out dhwCheck))
                        {
                            oSetting.WindowsFontHeight = dhwCheck;
                        }
                    }

                    if (this.cmbWindowsFontWidth.Text != string.Empty)
                    {
                        // Auto stores width 0, matching how the Loaded handler shows a stored 0 as
                        // Auto.
                        if (this.cmbWindowsFontWidth.Text == m_sFontWItemAuto)
                        {
                            oSetting.WindowsFontWidth = 0;
                        }
                        else
                        {
                            if (double.TryParse(this.cmbWindowsFontWidth.Text, out dhwCheck))
                            {
                                oSetting.WindowsFontWidth = dhwCheck;
                            }
                        }
                    }

                    // フォントタイプ
                    oSetting.IsWindowsFontGDI = false;

                    #endregion
                }
                else if ((this.drpFontType.SelectedIndex == FONT_TYPE_INDEX_WINDOWS_GDI) && m_bIsMinFileVersionMLV6Ver2)
                {
                    #region フォント種類=Windows(GDI)

                    // 選択されたフォント名を設定する
                    var sInputFontFamilyName = this.lblGDISetFontName.Content.ToString();
                    // An empty label leaves the LOGFONT face name unchanged.
                    if (string.IsNullOrEmpty(sInputFontFamilyName) == false)
                    {
                        oSetting.WindowsGDILogFont.lfFaceName = sInputFontFamilyName;
                    }

                    if (this.cmbWindowsFontHeight.Text != string.Empty)
                    {
                        if (double.TryParse(this.cmbWindowsFontHeight.Text, out dhwCheck))
                        {
                            oSetting.WindowsFontHeight = dhwCheck;
                        }
                        // The point value and the LOGFONT height are taken from the same text so
                        // they stay in step.
                        oSetting.WindowsGDILogFont.lfHeight = GetLFHeightFromWindowsFontHeight();
                    }

                    if (this.cmbWindowsFontWidth.Text != string.Empty)
                    {
                        if (this.cmbWindowsFontWidth.Text == m_sFontWItemAuto)
                        {
                            // Auto clears both the LOGFONT width and the stored width to 0.
                            oSetting.WindowsGDILogFont.lfWidth = 0;
                            oSetting.WindowsFontWidth = 0;
                        }
                        else
                        {
                            oSetting.WindowsGDILogFont.lfWidth = GetLFWidthFromWindowsFontWidth();
                            if (double.TryParse(this.cmbWindowsFontWidth.Text, out dhwCheck))
                            {
                                oSetting.WindowsFontWidth = dhwCheck;
                            }
                        }
                    }

                    //【アトリビュート】
                    oSetting.WindowsGDILogFont.lfStrikeOut = this.tglFontStrikeout.IsChecked == true;
                    oSetting.WindowsGDILogFont.lfUnderline = this.tglFontUnderline.IsChecked == true;

                    // フォントタイプ
                    oSetting.IsWindowsFontGDI = true;
                    // GDI is saved as FontType Windows with IsWindowsFontGDI true; the Loaded
                    // handler reverses this pairing to restore the GDI selection.
                    oSetting.FontType = EnumFontType.Windows;

                    #endregion
                }
                else
                {
                    #region フォント種類=Printer

                    // プリンタファイル
                    oSetting.PrinterFontName = drpPrinterFontName.SelectedModel.ToString();

                    // フォントタイプ
                    oSetting.IsWindowsFontGDI = false;

                    #endregion
                }
            }

            // DialogResult true closes the modal dialog and reports success to the caller.
            this.DialogResult = true;
        }

        /// <summary>
        /// 画面ロード時の処理(設定の反映を行います)
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            var oDataContext = this.DataContext as CharDescriptionFontSettings;
            if (oDataContext != null)
            {
                // The saved form pairs FontType with IsWindowsFontGDI; here the flag turns it back
                // into WindowsGDI for both Tag and the data's FontType.
                EnumFontType eSetFontType = oDataContext.FontType;
                if (oDataContext.IsWindowsFontGDI)
                {
                    eSetFontType = EnumFontType.WindowsGDI;
                }
                this.drpFontType.Tag = eSetFontType;

                // Windows(GDI)指定の場合、データ側のフォント種類もWindows(GDI)にする
                if (oDataContext.IsWindowsFontGDI)
                {
                    oDataContext.FontType = EnumFontType.WindowsGDI;
                }

                // フォント名
                var oSelectedFontFamilies = this.m_oFontNameItems.Where(oTypeFaceItem => (oTypeFaceItem.Value.FontFamilyName == oDataContext.WindowsFontName)).Select(oTypeFaceItem => oTypeFaceItem.Key);
                // Family selection uses an exact FontFamilyName match against WindowsFontName,
                // without the prefix fallback used when leaving GDI, and defaults to the first
                // entry.
                if (oSelectedFontFamilies != null && oSelectedFontFamilies.Count() > 0)
                {
                    lstFontName.SelectedItem = oSelectedFontFamilies.FirstOrDefault();
                    // ListBoxEditに選択状態で一番上にスクロールさせる
                    Dispatcher.BeginInvoke(new Action(() => { this.lstFontName.ScrollIntoView(this.lstFontName.SelectedItem); }));
                }
                else
                {
                    lstFontName.SelectedIndex = 0;
                }

                var szFontName = lstFontName.SelectedItem.ToString();
                if (m_oFontNameItems.ContainsKey(szFontName))
                {
                    m_oTypeFaceItems = WindowsFontTypeFaces.GetInstance().GetTypefaces(m_oFontNameItems[szFontName].FontFamilyName);
                }
                lstStyle.ItemsSource = m_oTypeFaceItems;
                if (m_oTypeFaceItems == null || m_oTypeFaceItems.Count < 1)
                {
                    lstStyle.SelectedIndex = -1;
                }
                else
                {
                    // The style must match style, weight, stretch and Win32 family; unlike the
                    // type handler there is no fallback, so an unmatched style leaves none
                    // selected.
                    lstStyle.SelectedItem = m_oTypeFaceItems.FirstOrDefault(itm =>
                                                (itm.Typeface.Style == oDataContext.WindowsFontStyle) &&
                                                (itm.FontWeight == oDataContext.WindowsWeight) &&
                                                (itm.FontStretch == oDataContext.WindowsStretch) &&
                                                (itm.Win32FamilyName == oDataContext.Win32FamilyName)
                                                );
                    // ListBoxEditに選択状態で一番上にスクロールさせる
                    Dispatcher.BeginInvoke(new Action(() => { this.lstStyle.ScrollIntoView(this.lstStyle.SelectedItem); }));
                }

                // GDI用 
                oDataContext.InitializeWindowsGDILogFont();
                // The label is filled after InitializeWindowsGDILogFont so it shows the prepared
                // face name.
                this.lblGDISetFontName.Content = oDataContext.WindowsGDILogFont.lfFaceName;

                if (string.IsNullOrEmpty(oDataContext.PrinterFontName))
                {
                    // With no saved printer font name, the first printer font in the combo is
                    // chosen.
                    this.drpPrinterFontName.SelectedIndex = 0;
                }
                else
                {
                    this.drpPrinterFontName.SelectedModel = oDataContext.PrinterFontName;
                }

                // The stored height is shown through its default ToString, which Validate and OK
                // parse back with double.TryParse.
                this.cmbWindowsFontHeight.Text = oDataContext.WindowsFontHeight.ToString();
                // A stored width of 0 is shown as the Auto entry; OK maps Auto back to 0.
                if (oDataContext.WindowsFontWidth == 0)
                {
                    this.cmbWindowsFontWidth.Text = m_sFontWItemAuto;
                }
                else
                {
                    this.cmbWindowsFontWidth.Text = oDataContext.WindowsFontWidth.ToString();
                }

                UpdateAreaHorizontalAlignmentView();
            }
            // Focus goes to the type combo whether or not settings were found.
            drpFontType.Focus();
        }

        /// <summary>
        /// フォント名の選択が変更された場合のイベント
        /// </summary>
        private void lstFontName_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Switching family reloads its typefaces and selects the first, so the previous style
            // choice is not kept.
            if (lstFontName.SelectedItem == null)
            {
                return;
            }

            string szFontName = lstFontName.SelectedItem.ToString();
            if (!m_oFontNameItems.ContainsKey(szFontName))
            {
                return;
            }

            lstStyle.ItemsSource = WindowsFontTypeFaces.GetInstance().GetTypefaces(m_oFontNameItems[szFontName].FontFamilyName);
            lstStyle.SelectedIndex = 0;
        }

        /// <summary>
        /// フォントスタイルが変更された場合のイベント
        /// </summary>
        private void lstStyle_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            UpdateStyleNoteVisibility();
        }

        /// <summary>
        /// ヘルプボタンをクリックした
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Exceptions from showing help go to HandleException instead of leaving the click
                // handler.
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// Windows(GDI)フォント選択ボタンをクリックした
        /// </summary>
        private void btnSetWindowsGDIFont_Click(object sender, RoutedEventArgs e)
        {
            // Both unmanaged blocks start at zero so the finally block can free them whichever
            // step fails; FreeHGlobal does nothing for IntPtr.Zero.
            IntPtr hFont = IntPtr.Zero;
            IntPtr hChoosefont = IntPtr.Zero;
            try
            {
                // The controls are pushed into the LOGFONT first, then a clone is marshaled so
                // ChooseFont works on its own unmanaged copy.
                SetChooseFontParam();

                var inFont = FontService.CloneLogFont(this.MyData.WindowsGDILogFont);

                var oWindowInteropHelper = new System.Windows.Interop.WindowInteropHelper(Window.GetWindow(this));
                var hWnd = oWindowInteropHelper.Handle;

                hFont = Marshal.AllocHGlobal(Marshal.SizeOf(inFont));
                Marshal.StructureToPtr(inFont, hFont, false);

                // CF_INITTOLOGFONTSTRUCT opens the dialog on the marshaled LOGFONT, CF_SCREENFONTS
                // lists screen fonts and CF_NOVERTFONTS leaves out vertical fonts; lStructSize
                // must equal the marshaled size for the call to accept the structure.
                var cf = new CHOOSEFONT
                {
                    hwndOwner = hWnd,
                    lStructSize = Marshal.SizeOf(typeof(CHOOSEFONT)),
                    Flags = (int)CHOOSEFONTFLAGS.CF_SCREENFONTS | (int)CHOOSEFONTFLAGS.CF_INITTOLOGFONTSTRUCT | (int)CHOOSEFONTFLAGS.CF_NOVERTFONTS,
                    lpLogFont = hFont,
                };

                hChoosefont = Marshal.AllocHGlobal(Marshal.SizeOf(cf));
                Marshal.StructureToPtr(cf, hChoosefont, false);

                // True when the user confirms a font; a cancel gives false and nothing is changed.
                bool bChoose = Comdlg32.ChooseFont(hChoosefont);
                if (hChoosefont == IntPtr.Zero) return;

                if (bChoose)
                {
                    // The result is read back through lpLogFont, which ChooseFont fills in place.
                    CHOOSEFONT pr = (CHOOSEFONT)Marshal.PtrToStructure(hChoosefont, typeof(CHOOSEFONT));
                    LOGFONT retFont = (LOGFONT)Marshal.PtrToStructure(pr.lpLogFont, typeof(LOGFONT));

                    // 選択されたフォント名がGDIフォント一覧にあれば、その名前を採用する
                    var sFontFaceName = FontService.GetAllGDIFonts().Where(f => f.LogFont.elfLogFont.lfFaceName == retFont.lfFaceName).Select(f => f.LogFont.elfLogFont.lfFaceName).FirstOrDefault();
                    // The face name from the GDI font list is used when an exact match exists;
                    // otherwise the returned name is used as is.
                    if (string.IsNullOrWhiteSpace(sFontFaceName))
                    {
                        // 見つからなければ、選択結果のフォント名をそのまま採用
                        this.lblGDISetFontName.Content = retFont.lfFaceName.Clone() as string;
                    }
                    else
                    {
                        this.lblGDISetFontName.Content = sFontFaceName;
                    }

                    // An lfHeight of 0 leaves the height text alone; otherwise it is converted
                    // back to points, rounded and capped at 1638, the Validate maximum, so a
                    // converted 11.6 becomes 12.
                    if (retFont.lfHeight != 0)
                    {
                        double dSize = Math.Round(FontService.ToPointGDI(retFont.lfHeight, false));
                        if (dSize > 1638)
                        {
                            dSize = 1638;
                        }

                        this.cmbWindowsFontHeight.Text = ((int)dSize).ToString();
                    }

                    if (this.cmbWindowsFontWidth.Text != string.Empty && this.cmbWindowsFontWidth.Text != m_sFontWItemAuto)
                    {
                        double dWidth = 0;
                        if (double.TryParse(this.cmbWindowsFontWidth.Text, out dWidth))
                        {
                            // The width is kept only if it is whole: 10.5 gives 105 % 10 = 5 and
                            // switches to Auto, while 10 gives 0 and stays.
                            if (((long)(dWidth * 10) % 10) != 0) // 小数点第一位が存在する
                            {
                                this.cmbWindowsFontWidth.Text = m_sFontWItemAuto;
                            }
                        }
                    }

                    // 選択結果をデータに反映する
                    MyData.WindowsGDILogFont = FontService.CloneLogFont(retFont);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
            finally
            {
                // Freed in finally on every path, including the early return and any exception.
                Marshal.FreeHGlobal(hChoosefont);
                Marshal.FreeHGlobal(hFont);
            }
        }

        #endregion
    }
}
