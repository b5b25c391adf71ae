/*
 * Edits the basic properties of a rectangle design object held as the control's DataContext: name,
 * line type, vertical and horizontal border thickness, corner radius, background flag and size.
 * ShowInitial fills the editors when MyData is set or the control loads, and does nothing until
 * the control is loaded. The parent panel calls OnDesignSettingsChanged and OnDataPropertyChanged,
 * and these route to the ShowUpdate methods. Those methods recompute the spin editor ranges from
 * printer and device settings, and re-apply the rules that link background, line type, corner
 * radius and thickness equality. Each editor's Updating and Updated events are forwarded to the
 * parent panel, with Updated held back until ShowInitial has run for the current DataContext.
 * Focus changes swap the description text between the parent's default and a per-field title and
 * content.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;
using DesignRectangle = TELRIVIA.MLV5.Common.Design.Data.Rectangle;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Rectangle
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// Rectangle基本設定パネル
    /// </summary>
    public partial class SetBasic : PanelContentBase
    {
        #region クラス定数定義
        /// <summary>
        /// Resource keys and limits for this panel. The string values are keys handed to
        /// base.GetString and base.ShowDescription, not display text.
        /// </summary>
        private class Const
        {
            internal struct ObjectName
            {
                /// <summary>
                /// Bounds for the object name length. txtObjectName_Validate passes them to
                /// LibUI.ValidateString as the minimum and maximum.
                /// </summary>
                internal struct Length
                {
                    internal const int Min = 1; //オブジェクト名の最小文字列長
                    internal const int Max = 128; //オブジェクト名の最大文字列長
                }
            }

            /// <summary>
            /// Keys for the field labels that the validation helpers receive for their messages.
            /// Each validate handler passes its own key.
            /// </summary>
            internal struct ValidateToolTip
            {
                internal const string ObjectName = "ObjectName.ValidateToolTip"; //オブジェクト名入力検証ツールチップ文字列
                internal const string BorderThicknessV = "BorderThicknessV.ValidateToolTip"; //枠線の太さ（縦）入力検証ツールチップ文字列
                internal const string BorderThicknessH = "BorderThicknessH.ValidateToolTip"; //枠線の太さ（横）入力検証ツールチップ文字列
                internal const string CornerRadius = "CornerRadius.ValidateToolTip"; //角丸半径入力検証ツールチップ文字列
                internal const string Height = "Height.ValidateToolTip"; //高さ入力検証ツールチップ文字列
                internal const string Width = "Width.ValidateToolTip"; //幅入力検証ツールチップ文字列
            }

            /// <summary>
            /// Title and content key pairs. They are shown in the description area while the
            /// matching editor holds keyboard focus; see UIElement_IsKeyboardFocusWithinChanged.
            /// </summary>
            internal struct Description
            {
                internal struct ObjectName
                {
                    internal const string Title = "ObjectName.DescriptionTitle";
                    internal const string Content = "ObjectName.DescriptionContent";
                }
                internal struct LineType
                {
                    internal const string Title = "LineType.DescriptionTitle";
                    internal const string Content = "LineType.DescriptionContent";
                }
                internal struct BorderThicknessV
                {
                    internal const string Title = "BorderThicknessV.DescriptionTitle";
                    internal const string Content = "BorderThicknessV.DescriptionContent";
                }
                internal struct BorderThicknessH
                {
                    internal const string Title = "BorderThicknessH.DescriptionTitle";
                    internal const string Content = "BorderThicknessH.DescriptionContent";
                }
                internal struct CornerRadius
                {
                    internal const string Title = "CornerRadius.DescriptionTitle";
                    internal const string Content = "CornerRadius.DescriptionContent";
                }
                internal struct IsBackground
                {
                    internal const string Title = "IsBackground.DescriptionTitle";
                    internal const string Content = "IsBackground.DescriptionContent";
                }
                internal struct Height
                {
                    internal const string Title = "Height.DescriptionTitle";
                    internal const string Content = "Height.DescriptionContent";
                }
                internal struct Width
                {
                    internal const string Title = "Width.DescriptionTitle";
                    internal const string Content = "Width.DescriptionContent";
                }
            }

            internal struct LblUnit
            {
                /// <summary>
                /// Format key for the unit labels beside the thickness and radius editors.
                /// ShowUpdateUnit passes the current unit string as its argument.
                /// </summary>
                internal const string Content = "LblUnit.Content";
            }

            internal struct GrpSizeUnit
            {
                /// <summary>
                /// Format key for the size group header, filled with the same unit string as the
                /// labels.
                /// </summary>
                internal const string Header = "GrpSizeUnit.Header";
            }
        }
        #endregion

        #region メンバ変数
        /// <summary>
        /// Owning panel, also passed to the base constructor. It is kept so this control can
        /// restore the panel's default description and forward the Updating and Updated
        /// notifications to it.
        /// </summary>
        private Panel m_oParentPanel; //親パネル
        /// <summary>
        /// UserControlDataContextChanged clears this flag and ShowInitial's finally block sets it
        /// again. As a result, SetBasicUpdated forwards only once ShowInitial has run since the
        /// last context change, even if that run returned early or threw.
        /// </summary>
        private bool m_bDataContextChanged; //DataContext変更済みフラグ
        #endregion

        #region メソッド

        #region イベント通知(SetBasic)
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oParentPanel">パネル</param>
        public SetBasic(Panel oParentPanel)
            : base(oParentPanel)
        {
            // InitializeComponent must run first because it creates the spin editor fields that
            // are subscribed below.
            InitializeComponent();
            m_oParentPanel = oParentPanel;
            // The five coordinate spin editors get their OnValidate handlers here in code. Each
            // handler receives the editor's Min and Max as objects, converts them to decimal and
            // passes them as the bounds to LibUI.ValidateNumber.
            this.spnBorderThicknessV.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnBorderThicknessV_OnValidate);
            this.spnBorderThicknessH.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnBorderThicknessH_OnValidate);
            this.spnCornerRadius.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnCornerRadius_OnValidate);
            this.spnHeight.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnHeight_OnValidate);
            this.spnWidth.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnWidth_OnValidate);
        }
        #endregion

        #region プロパティ(SetBasic)
        /// <summary>
        /// データ
        /// </summary>
        /// <returns>DataContextプロパティ</returns>
        /// <param name="value">DataContextプロパティ</param>
        public DesignRectangle MyData
        {
            get
            {
                // Yields null when the context is empty or holds another type. Most of the display
                // methods below check for null before reading it.
                return this.DataContext as DesignRectangle;
            }

            set
            {
                // DataContext is assigned first so ShowInitial reads the new object through
                // MyData. If the control is not loaded yet, ShowInitial returns at once and
                // This_Loaded repeats the display later.
                this.DataContext = value;
                this.ShowInitial();
            }
        }
        #endregion

        #region 初期設定(SetBasic)
        /// <summary>
        /// 入力フォーカス
        /// </summary>
        public override void SetFocus()
        {
            this.txtObjectName.Focus();
        }
        #endregion

        #region 外部呼出し(SetBasic)
        /// <summary>
        /// プリンタ情報などのデザイン設定変更(イベント通知)
        /// </summary>
        /// <param name="sPropertyName">変更内容名称</param>
        public override void OnDesignSettingsChanged(string sPropertyName)
        {
            // The names "PrinterModel" and "PrinterDpm" share the printer refresh. A null name
            // refreshes both printer and unit, and any other name is ignored without error.
            switch (sPropertyName)
            {
                case "PrinterModel":
                case "PrinterDpm":
                    this.ShowUpdatePrinter();
                    break;

                case "CoordinateUnit":
                    this.ShowUpdateUnit();
                    break;

                case null:
                    this.ShowUpdatePrinter();
                    this.ShowUpdateUnit();
                    break;
            }
        }

        /// <summary>
        /// 対象のデータのプロパティ変更(イベント通知)
        /// </summary>
        /// <param name="sPropertyName">変更プロパティ名称</param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // Notifications that arrive before the control is initialized are dropped, since every
            // case below touches controls or MyData.
            if (this.IsInitialized == false)
            {
                return;
            }

            switch (sPropertyName)
            {
                case "Name":
                    // Manager.Design receives the old name before BeforeObjectName is overwritten;
                    // swapping these two lines would pass the new name twice. Example: renaming
                    // "Rect1" to "Box" calls UpdateGroupingObjectName("Rect1", "Box") and then
                    // keeps "Box" for the next rename.
                    Manager.Design.UpdateGroupingObjectName(this.BeforeObjectName, this.MyData.Name);
                    this.BeforeObjectName = this.MyData.Name;
                    break;
                // Line type and corner radius feed the same rule for whether the background check
                // box is allowed, so a change to either re-evaluates it.
                case "LineType":
                    this.ShowUpdateLineType();
                    break;
                case "CornerRadius":
                    this.ShowUpdateCornerRadius();
                    break;
                // A change on either axis re-checks whether the two thicknesses are equal, which
                // decides corner radius editing and the line type list mode.
                case "BorderThicknessV":
                case "BorderThicknessH":
                    this.ShowUpdateBorderThickness();
                    break;
                case "IsBackground":
                    this.ShowUpdateIsBackground();
                    break;
                // Height and width feed the corner radius maximum, so both cases recompute the
                // ranges in ShowUpdateSize.
                case "Height":
                case "Width":
                    this.ShowUpdateSize();
                    break;
                // Print color only affects whether the corner radius editor is enabled.
                case "PrintColor":
                    this.ShowUpdatePrintColor();
                break;
            }
        }
        #endregion

        #region 画面表示(SetBasic)
        /// <summary>
        /// 初期表示
        /// </summary>
        private void ShowInitial()
        {
            try
            {
                // MyData's setter can run before the control is loaded. This early return then
                // skips the display, but the finally block below still sets the context flag.
                if (this.IsLoaded == false)
                {
                    return;
                }

                // Resets the parent's description area first. The line type list is then selected
                // by the enum's integer value, so the list items must follow EnumLineType's order.
                // The background rule runs after the thickness rule, so a set background leaves
                // the radius read-only even when the thicknesses match.
                this.m_oParentPanel.ShowDescription();

                //線種
                this.drpLineType.SelectedIndex = Convert.ToInt32(this.MyData.LineType);

                //オブジェクト名称
                this.BeforeObjectName = this.MyData.Name;

                //サイズ
                ShowUpdateSize();

                //表示項目の設定
                this.ShowUpdateDesignSettings();

                // 線種
                this.ShowUpdateLineType();

                //角丸半径
                this.ShowUpdateCornerRadius();

                //枠線の太さ
                this.ShowUpdateBorderThickness();

                //背景指定
                this.ShowUpdateIsBackground();

                // 印刷色
                this.ShowUpdatePrintColor();
            }
            catch (Exception ex)
            {
                // Any failure during the refresh goes to HandleException; the editors may then be
                // partly updated.
                this.HandleException(ex, false);
            }
            finally
            {
                //DataContext変更済みフラグの初期化
                this.m_bDataContextChanged = true;
            }
        }

        /// <summary>
        /// デバイス設定変更時の設定
        /// </summary>
        private void ShowUpdateDesignSettings()
        {
            // ShowInitial uses this to apply both the printer-dependent ranges and the display
            // unit in one call. OnDesignSettingsChanged calls the same two methods directly for a
            // null name.
            this.ShowUpdatePrinter();
            this.ShowUpdateUnit();
        }

        /// <summary>
        /// プリンタ情報の変更時の設定
        /// </summary>
        private void ShowUpdatePrinter()
        {
            try
            {
                // Returns without change before initialization or while no printer info exists,
                // leaving the previous ranges on the editors.
                if (this.IsInitialized == false)
                {
                    return;
                }

                PrinterInfo oPrinterInfo = Manager.Design.PrinterInfo;
                if (oPrinterInfo == null)
                {
                    return;
                }

                // DPMを再設定する
                this.spnBorderThicknessV.Density = oPrinterInfo.Device.Dpm;
                // The thickness and radius editors take the device Dpm as their Density. Height
                // and width receive it through SetDotRange instead.
                this.spnBorderThicknessH.Density = oPrinterInfo.Device.Dpm;
                this.spnCornerRadius.Density = oPrinterInfo.Device.Dpm;
                EnumCoordinateUnit eCoordinateUnit = Manager.Design.CoordinateUnit;
                double dPrinterDpm = oPrinterInfo.Device.Dpm;

                // 高さ（１～印刷エリアの高さ）【ドット】
                int nMinValue;
                // Minimum height in dots is 2 for TelriviaPrinter. For other devices it is 4 when
                // the Dpm is exactly 24, otherwise 2.
                if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    nMinValue = 2;
                }
                else
                {
                    if (dPrinterDpm == 24)
                    {
                        nMinValue = 2 * 2;
                    }
                    else
                    {
                        nMinValue = 2;
                    }
                }
                int nMaxValue;
                // Maximum height is the print area height for TelriviaPrinter. Otherwise it is the
                // value Library.MmToDot returns for the device Dpm and 1456.
                if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    nMaxValue = oPrinterInfo.Area.Height;
                }
                else
                {
                    nMaxValue = Library.MmToDot(oPrinterInfo.Device.Dpm, 1456m);
                }
                this.spnHeight.SetDotRange(eCoordinateUnit, dPrinterDpm, nMinValue, nMaxValue);
                // Stored heights above the new maximum are lowered to it; for example, a Height of
                // 1000 with an area height of 800 becomes 800. Values below the minimum are not
                // raised here.
                if (this.MyData.Height > nMaxValue)
                {
                    this.MyData.Height = nMaxValue;
                }

                // 幅（１～印刷エリアの幅）【ドット】
                if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    nMinValue = 2;
                }
                else
                {
                    if (dPrinterDpm == 24)
                    {
                        nMinValue = 2 * 2;
                    }
                    else
                    {
                        nMinValue = 2;
                    }
                }
                // Width mirrors the height rules with the same minimum. Only the TelriviaPrinter
                // maximum differs: it uses the print area width.
                if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    nMaxValue = oPrinterInfo.Area.Width;
                }
                else
                {
                    nMaxValue = Library.MmToDot(oPrinterInfo.Device.Dpm, 1456m);
                }
                this.spnWidth.SetDotRange(eCoordinateUnit, dPrinterDpm, nMinValue, nMaxValue);
                // Same downward clamp as for height, applied to the stored width.
                if (this.MyData.Width > nMaxValue)
                {
                    this.MyData.Width = nMaxValue;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this passes IsKeyboardFocusWithin rather than false
                // as HandleException's second argument.
                this.HandleException(ex, this.IsKeyboardFocusWithin);
            }
        }

        /// <summary>
        /// 単位変更時の設定
        /// </summary>
        private void ShowUpdateUnit()
        {
            //初期化前はスキップする
            if (Manager.Design.HasSettings == false)
            {
                // While Manager.Design has no settings, the labels and editors keep whatever unit
                // they had before.
                return;
            }

            //単位表示の更新
            string sLblUnit = base.GetString(Const.LblUnit.Content, Manager.Design.CoordinateUnitString);
            // One formatted label text is shared by the three single-value editors. The size group
            // carries the unit in its header instead of per-editor labels.
            this.lblBorderThicknessVUnit.Content = sLblUnit;
            this.lblBorderThicknessHUnit.Content = sLblUnit;
            this.lblCornerRadiusUnit.Content = sLblUnit;
            this.grpSize.Header = base.GetString(Const.GrpSizeUnit.Header, Manager.Design.CoordinateUnitString);

            //スピンエディターの更新
            EnumCoordinateUnit eCoordinateUnit = Manager.Design.CoordinateUnit;
            // All five spin editors receive the same unit; MyData itself is not touched here.
            this.spnBorderThicknessV.CoordinateUnit = eCoordinateUnit;
            this.spnBorderThicknessH.CoordinateUnit = eCoordinateUnit;
            this.spnCornerRadius.CoordinateUnit = eCoordinateUnit;
            this.spnHeight.CoordinateUnit = eCoordinateUnit;
            this.spnWidth.CoordinateUnit = eCoordinateUnit;
        }

        /// <summary>
        /// 線種の値変更時の設定
        /// </summary>
        private void ShowUpdateLineType()
        {
            if (this.MyData == null)
            {
                return;
            }
            // Background is allowed only for a solid line with a corner radius of 0. Otherwise the
            // box is disabled and IsBackground is cleared on the data, so choosing a non-solid
            // type or a radius of 3 unchecks it.
            if (this.MyData.LineType == EnumLineType.Solid && this.MyData.CornerRadius == 0)
            {
                this.chkIsBackground.IsEnabled = true;
            }
            else
            {
                this.chkIsBackground.IsEnabled = false;
                this.MyData.IsBackground = false;
            }
        }

        /// <summary>
        /// 角丸半径の値変更時の設定
        /// </summary>
        private void ShowUpdateCornerRadius()
        {
            if (this.MyData == null)
            {
                return;
            }
            // Same rule as ShowUpdateLineType, run when the radius changes. A radius going from 5
            // back to 0 on a solid line re-enables the box but leaves it unchecked.
            if (this.MyData.LineType == EnumLineType.Solid && this.MyData.CornerRadius == 0)
            {
                this.chkIsBackground.IsEnabled = true;
            }
            else
            {
                this.chkIsBackground.IsEnabled = false;
                this.MyData.IsBackground = false;
            }
        }

        /// <summary>
        /// 枠線の太さの値変更時の設定
        /// </summary>
        private void ShowUpdateBorderThickness()
        {
            if (this.MyData == null)
            {
                return;
            }
            // Corner radius is editable only when the vertical and horizontal thicknesses match.
            // For example, 2 and 2 allow editing, while 2 and 3 make the editor read-only.
            if (this.MyData.BorderThicknessV == this.MyData.BorderThicknessH)
            {
                this.spnCornerRadius.IsReadOnly = false;
                // With background set, the line type list mode is left as it was.
                if (this.MyData.IsBackground == false)
                {
                    //線種コンボボックス設定
                    this.drpLineType.ObjectType = ComboBoxLineItem.EnumObjectType.Start;
                }
            }
            else
            {
                this.spnCornerRadius.IsReadOnly = true;
                // Unequal thicknesses switch the list to the Line object type whatever the
                // background flag is.
                this.drpLineType.ObjectType = ComboBoxLineItem.EnumObjectType.Line;
            }
        }

        /// <summary>
        /// 背景指定の値変更時の設定
        /// </summary>
        private void ShowUpdateIsBackground()
        {
            if (this.MyData == null)
            {
                return;
            }
            // The background check box is shown only for TelriviaPrinter devices. Elsewhere it is
            // collapsed, but the IsEnabled rules above still run.
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.chkIsBackground.Visibility = Visibility.Visible;
            }
            else
            {
                this.chkIsBackground.Visibility = Visibility.Collapsed;
            }
            // A background rectangle is forced to a solid line on the data, and both the line type
            // list and the radius editor are locked.
            if (this.MyData.IsBackground)
            {
                this.MyData.LineType = EnumLineType.Solid;
                this.drpLineType.IsEnabled = false;
                this.spnCornerRadius.IsReadOnly = true;
            }
            else
            {
                // Clearing background unlocks the line type list. The radius becomes editable only
                // for equal thicknesses; with unequal ones it stays read-only, as
                // ShowUpdateBorderThickness set it.
                this.drpLineType.IsEnabled = true;
                if (this.MyData.BorderThicknessV == this.MyData.BorderThicknessH)
                {
                    this.spnCornerRadius.IsReadOnly = false;
                }
            }

        }
        /// <summary>
        /// Sets the ranges of the two thickness editors and the corner radius editor. The height
        /// and width ranges come from ShowUpdatePrinter instead. This runs on initial display and
        /// whenever Height or Width changes.
        /// </summary>
        private void ShowUpdateSize()
        {

            // Shared minimum of 1 for both thickness editors.
            int nMinValue = 1;
            if (this.MyData == null)
            {
                return;
            }

            EnumCoordinateUnit eCoordinateUnit = Manager.Design.CoordinateUnit;
            // These ranges use Manager.Design.DotDensity, while ShowUpdatePrinter sets Density
            // from the printer info's device Dpm.
            double dPrinterDpm = Manager.Design.DotDensity;

            int nMaxValueByBorderThicknessV;
            // Thickness maximum is 99 for TelriviaPrinter. Otherwise it is the value
            // Library.MmToDot returns for the design density and 100.0.
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                nMaxValueByBorderThicknessV = 99;
            }
            else
            {
                nMaxValueByBorderThicknessV = Library.MmToDot(dPrinterDpm, 100.0);
            }
            spnBorderThicknessV.SetDotRange(eCoordinateUnit, dPrinterDpm,
                    nMinValue,
                    nMaxValueByBorderThicknessV);
            // UpdateLayout right after the range change makes the editor lay out with the new
            // range at once rather than on a later pass.
            spnBorderThicknessV.UpdateLayout();

            int nMaxValueByBorderThicknessH;
            // Horizontal thickness uses exactly the same bounds as vertical.
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                nMaxValueByBorderThicknessH = 99;
            }
            else
            {
                nMaxValueByBorderThicknessH = Library.MmToDot(dPrinterDpm, 100.0);
            }

            spnBorderThicknessH.SetDotRange(eCoordinateUnit, dPrinterDpm,
                nMinValue,
                nMaxValueByBorderThicknessH);
            spnBorderThicknessH.UpdateLayout();

            // The radius maximum is half the shorter side, rounded up. Height 30 with Width 51
            // gives 15, and Height 31 with Width 40 gives ceil(15.5) = 16.
            int nMaxValueByCornerRadius = (int)Math.Ceiling((Math.Min(MyData.Height, MyData.Width))/2.0);
            // If the stored radius is already larger, the maximum widens to it so the current
            // value stays inside the range. For example, a radius of 20 against a computed 16
            // keeps 20 as the maximum.
            if (MyData.CornerRadius > nMaxValueByCornerRadius) nMaxValueByCornerRadius = MyData.CornerRadius;

            // The radius range starts at 0, unlike the thickness minimum of 1.
            this.spnCornerRadius.SetDotRange(eCoordinateUnit, dPrinterDpm, 0, nMaxValueByCornerRadius);
            spnCornerRadius.UpdateLayout();
        }

        /// <summary>
        /// 印刷色の更新
        /// </summary>
        private void ShowUpdatePrintColor()
        {
            // IsEnabled here is separate from the IsReadOnly toggles in the thickness and
            // background methods. A Reverse print color therefore disables the editor whatever
            // those rules allow.
            if (this.MyData == null)
            {
                return;
            }
            // Reverse printing needs square corners, so the corner radius editor is disabled.
            if (this.MyData.PrintColor == EnumPrintColor.Reverse)
            {
                this.spnCornerRadius.IsEnabled = false;
            }
            else
            {
                this.spnCornerRadius.IsEnabled = true;
            }
        }
        #endregion

        #region イベント応答(SetBasic)
        /// <summary>
        /// 更新中イベント通知（出力タグ設定見直し対応）
        /// </summary>
        private void SetBasicUpdating()
        {
            // Forwarded only once the control is loaded, so editor events raised before loading
            // never reach the parent.
            if (this.IsLoaded)
            {
                this.m_oParentPanel.UpdatingData();
            }
        }

        /// <summary>
        /// 更新済みイベント通知（出力タグ設定見直し対応）
        /// </summary>
        private void SetBasicUpdated()
        {
            // Also requires ShowInitial to have run for the current DataContext; see
            // m_bDataContextChanged.
            if (this.IsLoaded && this.m_bDataContextChanged)
            {
                this.m_oParentPanel.UpdatedData();
            }
        }

        /// <summary>
        /// ユーザコントロール ロード時
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void This_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded repeats the initial display that was skipped if MyData was set before the
            // control was loaded.
            this.ShowInitial();
        }

        /// <summary>
        /// ユーザコントロール のDataContextが変更された時
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //DataContext変更済みフラグをFalseにする
            this.m_bDataContextChanged = false;
        }

        /// <summary>
        /// オブジェクト名称 入力値の検証時
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void txtObjectName_Validate(object sender, ValidationEventArgs e)
        {
            // Without data the input is left unmarked.
            if (this.MyData == null)
            {
                return;
            }

            //入力中にバリデートイベントをすると入力処理が行われないので、入力中はいったんスルー
            if (this.IsKeyboardFocusWithin)        //入力中か否か？
            {
                try
                {
                    //入力値の基本検証
                    string sMessage;
                    // The length is checked against the name bounds first. On failure, the message
                    // from sMessage is set on the editor as a warning and no further check runs.
                    EnumValidateResult eValidateResult = LibUI.ValidateString(e.Value, false, Const.ObjectName.Length.Min, Const.ObjectName.Length.Max, EnumValidateType.None, base.GetString(Const.ValidateToolTip.ObjectName), out sMessage);

                    //基本検証中にエラーが発生した場合
                    if (eValidateResult != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sMessage, ErrorType.Warning);
                        return;
                    }

                    //基本検証中にエラーが発生しなかった場合
                    e.IsValid = true;

                    //スペースが入力された場合
                    if (Manager.Design.IsSpaceObjectName(e.Value.ToString(), out sMessage) == true)
                    {
                        // A name that Manager.Design.IsSpaceObjectName flags is rejected with its
                        // message before any duplicate lookup.
                        e.IsValid = false;
                        e.SetError(sMessage, ErrorType.Warning);
                        return;
                    }

                    //以前の文字列と同じ場合
                    if (string.IsNullOrEmpty(this.MyData.Name) == false && this.MyData.Name.Equals(e.Value.ToString()) == true)
                    {
                        // Re-entering the current, non-empty name is accepted without calling
                        // IsExistsObjectName.
                        e.IsValid = true;
                        return;
                    }

                    //存在チェック
                    if (Manager.Design.IsExistsObjectName(e.Value.ToString(), out sMessage) == EnumExistsResult.Exist)
                    {
                        // Only EnumExistsResult.Exist rejects; any other lookup result lets the
                        // name through.
                        e.IsValid = false;
                        e.SetError(sMessage, ErrorType.Warning);
                        return;
                    }

                    //基本検証中にエラーが発生しなかった場合
                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    // An exception from any check goes to HandleException without a
                    // focus-dependent argument.
                    this.HandleException(ex, false);
                }
            }
        }

        /// <summary>
        /// オブジェクト名称更新中イベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void txtObjectName_Updating(object sender, EventArgs e)
        {
            // Each field's Updating and Updated handlers below funnel into SetBasicUpdating and
            // SetBasicUpdated, so the gating rules live in one place.
            this.SetBasicUpdating();
        }

        /// <summary>
        /// オブジェクト名称更新済みイベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void txtObjectName_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// 線種更新中イベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void drpLineType_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// 線種更新済みイベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void drpLineType_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// 枠線の太さ（縦） 入力値の検証時
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">検証イベント引数</param>
        /// <param name="Min">Minプロパティ</param>
        /// <param name="Max">Maxプロパティ</param>
        private void spnBorderThicknessV_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            try
            {
                // Validation runs only while keyboard focus is within this panel, the same typing
                // guard the object name uses.
                if (this.IsKeyboardFocusWithin)     //入力中か否か？
                {
                    //検証
                    string sMessage;
                    // Min and Max arrive from the spin editor as objects; Convert.ToDecimal turns
                    // a null bound into 0. A failed check marks the input invalid with a warning.
                    EnumValidateResult eValidateResult = LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), base.GetString(Const.ValidateToolTip.BorderThicknessV), out sMessage);
                    if (eValidateResult != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sMessage, ErrorType.Warning);
                        return;
                    }

                    //検証成功時
                    e.IsValid = true;
                }
            }
            catch (Exception ex)
            {
                // Conversion or validation exceptions go to HandleException, leaving the input's
                // validity untouched.
                this.HandleException(ex, false);
            }
        }

        /// <summary>
        /// 枠線の太さ（縦）更新中イベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void spnBorderThicknessV_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// 枠線の太さ（縦）更新済みイベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void spnBorderThicknessV_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// 枠線の太さ（横） 入力値の検証時
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">検証イベント引数</param>
        /// <param name="Min">Minプロパティ</param>
        /// <param name="Max">Maxプロパティ</param>
        private void spnBorderThicknessH_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            try
            {
                if (this.IsKeyboardFocusWithin)     //入力中か否か？
                {
                    //検証
                    string sMessage;
                    // Same check as the vertical thickness, labelled with the horizontal thickness
                    // key.
                    EnumValidateResult eValidateResult = LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), base.GetString(Const.ValidateToolTip.BorderThicknessH), out sMessage);
                    if (eValidateResult != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sMessage, ErrorType.Warning);
                        return;
                    }

                    //検証成功時
                    e.IsValid = true;
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        /// <summary>
        /// 枠線の太さ（横）更新中イベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void spnBorderThicknessH_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// 枠線の太さ（横）更新済みイベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void spnBorderThicknessH_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// 角丸半径 入力値の検証時
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">検証イベント引数</param>
        /// <param name="Min">Minプロパティ</param>
        /// <param name="Max">Maxプロパティ</param>
        private void spnCornerRadius_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            try
            {
                if (this.IsKeyboardFocusWithin)     //入力中か否か？
                {
                    //検証
                    string sMessage;
                    // Same bound check as the thickness editors, labelled with the corner radius
                    // key.
                    EnumValidateResult eValidateResult = LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), base.GetString(Const.ValidateToolTip.CornerRadius), out sMessage);
                    if (eValidateResult != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sMessage, ErrorType.Warning);
                        return;
                    }

                    //検証成功時
                    e.IsValid = true;
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        /// <summary>
        /// 角丸半径更新中イベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void spnCornerRadius_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// 角丸半径更新済みイベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void spnCornerRadius_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// 背景指定更新中イベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void chkIsBackground_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// 背景指定更新済みイベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void chkIsBackground_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// 高さ 入力値の検証時
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">検証イベント引数</param>
        /// <param name="Min">Minプロパティ</param>
        /// <param name="Max">Maxプロパティ</param>
        private void spnHeight_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            try
            {
                if (this.IsKeyboardFocusWithin)     //入力中か否か？
                {
                    //検証
                    string sMessage;
                    // Same bound check, labelled with the height key; the editor supplies the
                    // bounds it currently holds.
                    EnumValidateResult eValidateResult = LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), base.GetString(Const.ValidateToolTip.Height), out sMessage);
                    if (eValidateResult != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sMessage, ErrorType.Warning);
                        return;
                    }

                    //検証成功時
                    e.IsValid = true;
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        /// <summary>
        /// 高さ更新中イベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void spnHeight_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// 高さ更新済みイベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void spnHeight_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }

        /// <summary>
        /// 幅 入力値の検証時
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">検証イベント引数</param>
        /// <param name="Min">Minプロパティ</param>
        /// <param name="Max">Maxプロパティ</param>
        private void spnWidth_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            try
            {
                if (this.IsKeyboardFocusWithin)     //入力中か否か？
                {
                    //検証
                    string sMessage;
                    // Same bound check, labelled with the width key.
                    EnumValidateResult eValidateResult = LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max), base.GetString(Const.ValidateToolTip.Width), out sMessage);
                    if (eValidateResult != EnumValidateResult.OK)
                    {
                        e.IsValid = false;
                        e.SetError(sMessage, ErrorType.Warning);
                        return;
                    }

                    //検証成功時
                    e.IsValid = true;
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        /// <summary>
        /// 幅更新中イベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void spnWidth_Updating(object sender, EventArgs e)
        {
            this.SetBasicUpdating();
        }

        /// <summary>
        /// 幅更新済みイベント通知（出力タグ設定見直し対応）
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void spnWidth_Updated(object sender, EventArgs e)
        {
            this.SetBasicUpdated();
        }


        /// <summary>
        /// 入力項目にフォーカス取得／フォーカスを外した時
        /// </summary>
        /// <param name="sender">イベント発行元オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //フォーカス取得の場合
            if ((bool)e.NewValue)
            {
                //オブジェクト名称
                if (sender == this.txtObjectName)
                {
                    // On gaining focus, each listed editor shows its own title and content pair. A
                    // sender not matched by any branch leaves the description unchanged.
                    base.ShowDescription(Const.Description.ObjectName.Title, Const.Description.ObjectName.Content);
                }

                //線種
                else if (sender == this.drpLineType)
                {
                    base.ShowDescription(Const.Description.LineType.Title, Const.Description.LineType.Content);
                }

                //枠線の太さ（縦）
                else if (sender == this.spnBorderThicknessV)
                {
                    base.ShowDescription(Const.Description.BorderThicknessV.Title, Const.Description.BorderThicknessV.Content);
                }

                //枠線の太さ（横）
                else if (sender == this.spnBorderThicknessH)
                {
                    base.ShowDescription(Const.Description.BorderThicknessH.Title, Const.Description.BorderThicknessH.Content);
                }

                //角丸半径
                else if (sender == this.spnCornerRadius)
                {
                    base.ShowDescription(Const.Description.CornerRadius.Title, Const.Description.CornerRadius.Content);
                }

                //背景指定
                else if (sender == this.chkIsBackground)
                {
                    base.ShowDescription(Const.Description.IsBackground.Title, Const.Description.IsBackground.Content);
                }

                //高さ
                else if (sender == this.spnHeight)
                {
                    base.ShowDescription(Const.Description.Height.Title, Const.Description.Height.Content);
                }

                //幅
                else if (sender == this.spnWidth)
                {
                    base.ShowDescription(Const.Description.Width.Title, Const.Description.Width.Content);
                }
            }

            //フォーカス削除の場合
            else
            {
                // Losing focus from any editor restores the parent panel's default description.
                this.m_oParentPanel.ShowDescription();      //注釈を元に戻す
            }
        }
        #endregion
        #endregion
    }
}
