/*
 * Dialog for editing where a DesignObject prints; the DesignObject is the window's DataContext. It
 * edits the object's X and Y coordinates, an optional underlying object it is placed relative to,
 * and its distance from that object. On Loaded it fills the list of underlying-object choices and
 * attaches range checks to the three CoordinateSpinEdit controls. It also gives those controls dot
 * ranges taken from millimetre limits and printer settings, labels them with the current
 * coordinate unit, and enables the distance controls only when an underlying object is set. When Y
 * or the distance changes, each handler recomputes the other, so Y stays equal to the underlying
 * object's Y plus its AreaShapeHeight plus the distance.
 */
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public partial class SetPrintPosition : ThemedWindowBase
    {
        /// <summary>
        /// Registered under the name "UnderlyingObjectItems" so XAML can bind the underlying-object
        /// choices by the CLR property name. It defaults to null until ThemedWindowBase_Loaded
        /// fills it.
        /// </summary>
        public static readonly DependencyProperty UnderlyingObjecProperty = DependencyProperty.Register(
           "UnderlyingObjectItems",
           typeof(List<ComboBoxEditItem>),
           typeof(SetPrintPosition),
           new PropertyMetadata(null));
        /// <summary>
        /// Resource keys that GetString looks up. Keeping them here means the unit labels and
        /// validation messages share one set of keys.
        /// </summary>
        private class Const
        {
            internal struct UnitText
            {
                internal struct GrpPos
                {
                    internal const string Header = "GrpPos.Header";
                }

                internal struct LblDistanceFromObject
                {
                    internal const string Content = "LblDistanceFromObject.Content";
                }
            }

            internal struct ValidateToolTip
            {
                internal const string PosY = "PosY.ValidateToolTip";
                internal const string PosX = "PosX.ValidateToolTip";
                internal const string DistanceFromObject = "DistanceFromObject.ValidateToolTip";
            }
        }


        /// <summary>
        /// Only builds the visual tree and sets the localized title. Data-dependent setup waits for
        /// Loaded, because MyData comes from a DataContext assigned after construction.
        /// </summary>
        public SetPrintPosition()

        {
            InitializeComponent();

            Title = GetString("Window.Title");
        }

        #region Dependency Property

        /// <summary>
        /// The setter is private, so only GetUnderlyingObjectItems, through the Loaded handler,
        /// replaces the list.
        /// </summary>
        public List<ComboBoxEditItem> UnderlyingObjectItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(UnderlyingObjecProperty); }
            private set { SetValue(UnderlyingObjecProperty, value); }
        }
        #endregion


        #region Properties

        /// <summary>
        /// Null when the DataContext is not a DesignObject. The handlers below dereference it
        /// without a check, so the dialog must be given a DesignObject before Loaded.
        /// </summary>
        private DesignObject MyData
        {
            get { return DataContext as DesignObject; }
        }
        #endregion


        #region Method

        /// <summary>
        /// Takes a range given in millimetres and hands it to the control in dots. Passing the
        /// current coordinate unit and the density as well lets the control show and accept values
        /// in whichever unit Manager.Design.CoordinateUnit selects.
        /// </summary>
        private void SetPropPos(CoordinateSpinEdit oCoordinateSpinEdit, int MinValueMm, int MaxValueMm)

        {
            UnitConverter oConverter = new UnitConverter();
            UnitConverter.ConvertParam oConvertParam = new UnitConverter.ConvertParam();
            oConvertParam.BaseUnit = EnumCoordinateUnit.Mm;
            oConvertParam.Unit = EnumCoordinateUnit.Dot;
            // The printer density is the scale factor for the millimetre-to-dot conversion, so the
            // range depends on which printer is active.
            oConvertParam.Density = Manager.Design.PrinterInfo.Device.Dpm;

            decimal MinValue = (decimal)oConverter.Convert(MinValueMm, typeof(decimal), oConvertParam, System.Globalization.CultureInfo.CurrentCulture);
            decimal MaxValue = (decimal)oConverter.Convert(MaxValueMm, typeof(decimal), oConvertParam, System.Globalization.CultureInfo.CurrentCulture);

            oCoordinateSpinEdit.SetDotRange(
                Manager.Design.CoordinateUnit,
                oConvertParam.Density,
                MinValue,
                MaxValue);
        }

        /// <summary>
        /// The lower bound is the negative sheet height, so the object may sit up to one sheet
        /// height above its underlying object. The upper bound comes from the printer's print area.
        /// </summary>
        private void SetPropDistanceFromObject()

        {
            PrinterInfo oPrinterInfo = Manager.Design.PrinterInfo;
            DesignSettings oDesignSettings = Manager.Design.Settings;

            decimal MinValueMm = oDesignSettings.SheetSettings.SheetHeight * -1;

            decimal MaxValue;
            // The expanded height is used only when area expansion is switched on and the printer
            // reports a nonzero expanded height. Otherwise the normal area height applies.
            if (oDesignSettings.PrintDetailSettings.IsPrintAreaExpansion && oPrinterInfo.Area.ExpandHeight != 0)
            {
                MaxValue = oPrinterInfo.Area.ExpandHeight;
            }
            else
            {
                MaxValue = oPrinterInfo.Area.Height;
            }

            UnitConverter oConverter = new UnitConverter();
            UnitConverter.ConvertParam oconvertParam = new UnitConverter.ConvertParam();
            oconvertParam.BaseUnit = EnumCoordinateUnit.Mm;
            oconvertParam.Unit = EnumCoordinateUnit.Dot;
            oconvertParam.Density = Manager.Design.PrinterInfo.Device.Dpm;

            decimal MinValue = (decimal)oConverter.Convert(MinValueMm, typeof(decimal), oconvertParam, System.Globalization.CultureInfo.CurrentCulture);
            // Only the minimum goes through the millimetre-to-dot conversion. The area height is
            // passed to SetDotRange directly as the dot maximum.
            decimal MaxValueDot = MaxValue;

            spnDistanceFromObject.SetDotRange(
                Manager.Design.CoordinateUnit,
                oconvertParam.Density,
                MinValue,
                MaxValueDot);
        }

        /// <summary>
        /// The resource strings act as format strings, and the current unit text is substituted
        /// into them. The group header and the distance label therefore show the active unit.
        /// </summary>
        private void ShowUpdateUnitString()

        {
            string UnitString = Manager.Design.CoordinateUnitString;

            string PositionGroupHeaderFormat = GetString(Const.UnitText.GrpPos.Header);
            string DistanceFromObjectHeaderFormat = GetString(Const.UnitText.LblDistanceFromObject.Content);

            grpPosUnit.Header = string.Format(PositionGroupHeaderFormat, UnitString);
            lblDistanceFromObject.Content = string.Format(DistanceFromObjectHeaderFormat, UnitString);
        }

        /// <summary>
        /// The first entry is always the "unset" choice, whose Tag is empty. An empty Tag is what
        /// leaves MyData.UnderlyingObject empty and disables the distance controls.
        /// </summary>
        private List<ComboBoxEditItem> GetUnderlyingObjectItems()

        {
            List<ComboBoxEditItem> oItems = new List<ComboBoxEditItem>();

            // None
            ComboBoxEditItem oUnsetitem = new ComboBoxEditItem()
            {
                Tag = string.Empty,
                Content = GetString("UnderlyingObjectItems.Unset")
            };

            // The unset item is added only after the candidate query returns. If the query throws,
            // the catch block supplies it instead, so both paths start the list with it.
            try
            {
                // 設定オブジェクト
                List<DesignObject> oSetObjects = new List<DesignObject>() { MyData };

                // 設定可能なオブジェクト
                List<DesignObject> oUnderlyingObjects =
                    MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.GetCanSetAsUnderlyingObjects(oSetObjects);

                oItems.Add(oUnsetitem);

                // A candidate is skipped when choosing it would make a chain of underlying objects
                // lead back to this object.
                foreach (DesignObject oUnderlyingObject in oUnderlyingObjects)
                {
                    // 循環参照チェック
                    if (Manager.Design.CheckCircularUnderlying(MyData.Name, oUnderlyingObject))
                    {
                        continue;
                    }

                    // NOTE: Tag：Name / Content：名称
                    oItems.Add(new ComboBoxEditItem() { Tag = oUnderlyingObject.Name, Content = oUnderlyingObject.Name });
                }
            }
            catch (Exception ex)
            {
                // Partial results are discarded on failure, leaving only the unset choice, so the
                // combo never shows a half-built list.
                oItems.Clear();
                oItems.Add(oUnsetitem);

                HandleException(ex, false);
            }

            return oItems;
        }

        /// <summary>
        /// The distance is meaningful only relative to an underlying object. Both the label and the
        /// spin edit are disabled while MyData.UnderlyingObject is null or empty.
        /// </summary>
        private void UpdateDistanceFromObjectIsEnable()
        {
            if (string.IsNullOrEmpty(MyData.UnderlyingObject))
            {
                lblDistanceFromObject.IsEnabled = false;
                spnDistanceFromObject.IsEnabled = false;
            }
            else
            {
                lblDistanceFromObject.IsEnabled = true;
                spnDistanceFromObject.IsEnabled = true;
            }
        }

        private Design.Manager.DesignUndoBufferInfo OnUpdatingData()

        {
            // This dialog's edits (underlying object, distance, correction position) are
            // recorded as a property edit. The first argument is passed as false.
            return new Design.Manager.DesignUndoBufferInfo(
                false,
                EnumOperationMode.EditProperty);
        }

        /// <summary>
        /// Called after each edit completes, paired with OnUpdatingData.
        /// </summary>
        private void OnUpdatedData()

        {
        }
        #endregion


        #region Events

        /// <summary>
        /// The order of steps matters. The choices must exist before the combo binds to them, and
        /// the ranges must be set before the validators read MinValue and MaxValue. The enable
        /// state depends on the underlying object that is already loaded.
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)

        {
            // アンダーレイ対象オブジェクトの設定
            UnderlyingObjectItems = GetUnderlyingObjectItems();

            #region メガ文字時、補正値ありのオブジェクトを配置した場合、X/Y座標の値が正しく入力できない不具合の対応
            //座標の設定で使用しているCoordinateSpinEditの値チェック部分を追加
            this.spnPosX.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnPosX_OnValidate);
            // All three handlers share the CoordinateSpinEdit.ValidateEventHandler signature. The
            // Min and Max parameters are ignored, and the limits are read from each control
            // instead.
            this.spnPosY.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnPosY_OnValidate);
            this.spnDistanceFromObject.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnDistanceFromObject_OnValidate);
            #endregion

            // X座標設定可能範囲
            SetPropPos(spnPosX, -5000, 5000);
            // Y座標設定可能範囲
            SetPropPos(spnPosY, -5000, 5000);
            // アンダーレイオブジェクトからの距離設定可能範囲
            SetPropDistanceFromObject();

            // 他単位設定の単位部分を更新
            ShowUpdateUnitString();

            // 他単位設定の読み取り専用可否を更新
            UpdateDistanceFromObjectIsEnable();
        }

        #region X座標Y座標の値チェック

        /// <summary>
        /// Y座標のCoordinateSpinEditの値チェック
        /// </summary>
        private void spnPosY_OnValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e, object Min, object Max)
        {
            // Exceptions are passed to HandleException with false, so a failed check does not
            // break the editing flow.
            try
            {
                //フォーカスが入っているスピンコントロールのみ値チェックを実施
                if (this.IsKeyboardFocusWithin)
                {
                    string ErrorMessage;

                    //入力文字ｘ使用可能な値の最小値と最大値（ドット値）の取得
                    decimal MinValue, MaxValue;
                    // If the bound text does not parse, TryParse leaves the bound at zero.
                    decimal.TryParse(this.spnPosY.MinValue.ToString(), out MinValue);
                    decimal.TryParse(this.spnPosY.MaxValue.ToString(), out MaxValue);

                    //スピンコントロールの値チェック
                    if (LibUI.ValidateNumber(e.Value, null, null, MinValue, MaxValue, GetString(Const.ValidateToolTip.PosY), out ErrorMessage) != EnumValidateResult.OK)
                    {
                        //値チェックでエラー発生
                        e.IsValid = false;
                        // A failed check is reported as a warning, with ErrorMessage built by
                        // LibUI.ValidateNumber from the localized field name.
                        e.SetError(ErrorMessage, ErrorType.Warning);
                    }
                    else
                    {
                        //値チェックは正常終了
                        e.IsValid = true;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Runs before the new Y is committed, and uses the control's DotValue as the coming Y. For
        /// example, if the underlying object has Y 100 and AreaShapeHeight 50, a new Y of 180 gives
        /// a distance of 30. With no underlying object the distance is left untouched.
        /// </summary>
        private void spnPosY_Updating(object sender, EventArgs e)
        {
            OnUpdatingData();

            // The sender check means the recalculation happens only when the event comes from a
            // CoordinateSpinEdit.
            if (sender is CoordinateSpinEdit)
            {
                CoordinateSpinEdit oCoordinateSpinEdit = sender as CoordinateSpinEdit;

                DesignObject oUnderlyingObject =
                    MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.GetUnderlyingObject(MyData);

                // 設定後のY座標を応用して距離設定を修正
                if (oUnderlyingObject != null)
                {
                    MyData.DistanceFromObject = oCoordinateSpinEdit.DotValue - oUnderlyingObject.Y - oUnderlyingObject.AreaShapeHeight;
                }
            }
        }

        /// <summary>
        /// Closes the edit started by spnPosY_Updating.
        /// </summary>
        private void spnPosY_Updated(object sender, EventArgs e)

        {
            OnUpdatedData();
        }

        /// <summary>
        /// X座標のCoordinateSpinEditの値チェック
        /// </summary>
        private void spnPosX_OnValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e, object Min, object Max)
        {
            // Same check as for Y, but against spnPosX's own limits and the X tooltip text.
            try
            {
                //フォーカスが入っているスピンコントロールのみ値チェックを実施
                if (this.IsKeyboardFocusWithin)
                {
                    string ErrorMessage;

                    //入力文字ｘ使用可能な値の最小値と最大値（ドット値）の取得
                    decimal MinValue, MaxValue;
                    decimal.TryParse(this.spnPosX.MinValue.ToString(), out MinValue);
                    decimal.TryParse(this.spnPosX.MaxValue.ToString(), out MaxValue);

                    //スピンコントロールの値チェック
                    if (LibUI.ValidateNumber(e.Value, null, null, MinValue, MaxValue, GetString(Const.ValidateToolTip.PosX), out ErrorMessage) != EnumValidateResult.OK)
                    {
                        //値チェックでエラー発生
                        e.IsValid = false;
                        e.SetError(ErrorMessage, ErrorType.Warning);
                    }
                    else
                    {
                        //値チェックは正常終了
                        e.IsValid = true;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// X has no relation to the underlying object, so only the edit is recorded and no other
        /// value is recomputed.
        /// </summary>
        private void spnPosX_Updating(object sender, EventArgs e)

        {
            OnUpdatingData();
        }

        private void spnPosX_Updated(object sender, EventArgs e)

        {
            OnUpdatedData();
        }

        #endregion



        /// <summary>
        /// A newly chosen underlying object gets a distance computed from the object's current
        /// position, so the object stays where it is rather than moving. Choosing the unset entry
        /// skips this and only disables the distance controls.
        /// </summary>
        private void drpUnderlyingObject_SelectedIndexChanged(object sender, RoutedEventArgs e)

        {
            if (!string.IsNullOrEmpty(MyData.UnderlyingObject))
            {
                // アンダーレイオブジェクトからの距離を再設定
                DesignObject oUnderlyingObject =
                    MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.GetUnderlyingObject(MyData);

                MyData.SetCurrentDistanceFromOjbect(oUnderlyingObject, false);
            }

            UpdateDistanceFromObjectIsEnable();
        }

        /// <summary>
        /// Records the change of underlying object as a property edit, in the same way as the
        /// coordinate edits.
        /// </summary>
        private void drpUnderlyingObject_Updating(object sender, EventArgs e)

        {
            OnUpdatingData();
        }

        private void drpUnderlyingObject_Updated(object sender, EventArgs e)

        {
            OnUpdatedData();
        }

        #region アンダーレイオブジェクトからの距離の値チェック

        /// <summary>
        /// アンダーレイオブジェクトからの距離のCoordinateSpinEditの値チェック
        /// </summary>
        private void spnDistanceFromObject_OnValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e, object Min, object Max)
        {
            // The limits are the dot range set by SetPropDistanceFromObject.
            try
            {
                //フォーカスが入っているスピンコントロールのみ値チェックを実施
                if (this.IsKeyboardFocusWithin)
                {
                    string ErrorMessage;

                    //入力文字x使用可能な値の最小値と最大値（ドット値）の取得
                    decimal MinValue, MaxValue;
                    decimal.TryParse(this.spnDistanceFromObject.MinValue.ToString(), out MinValue);
                    decimal.TryParse(this.spnDistanceFromObject.MaxValue.ToString(), out MaxValue);

                    //スピンコントロールの値チェック
                    if (LibUI.ValidateNumber(e.Value, null, null, MinValue, MaxValue, GetString(Const.ValidateToolTip.DistanceFromObject), out ErrorMessage) != EnumValidateResult.OK)
                    {
                        //値チェックでエラー発生
                        e.IsValid = false;
                        e.SetError(ErrorMessage, ErrorType.Warning);
                    }
                    else
                    {
                        //値チェックは正常終了
                        e.IsValid = true;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// This is the inverse of the Y handler. With an underlying Y of 100, an AreaShapeHeight of
        /// 50 and a distance of 30, Y becomes 180. Without an underlying object Y is not changed.
        /// </summary>
        private void spnDistanceFromObject_Updating(object sender, EventArgs e)

        {
            OnUpdatingData();

            DesignObject oUnderlyingObject =
                    MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.GetUnderlyingObject(MyData);

            // 設定後の距離を応用してY座標を修正
            if (oUnderlyingObject != null)
            {
                MyData.Y = oUnderlyingObject.Y + oUnderlyingObject.AreaShapeHeight + spnDistanceFromObject.DotValue;
            }
        }

        /// <summary>
        /// Closes the edit started by spnDistanceFromObject_Updating.
        /// </summary>
        private void spnDistanceFromObject_Updated(object sender, EventArgs e)

        {
            OnUpdatedData();
        }

        #endregion



        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog and reports acceptance to
        /// the caller. No values are copied here.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)

        {
            DialogResult = true;
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)

        {
            try
            {
                // HelpId is inherited from ThemedWindowBase. Unlike the other handlers, a failure
                // here is passed to HandleException with true.
                MLDesign.Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
        #endregion
    }
}
