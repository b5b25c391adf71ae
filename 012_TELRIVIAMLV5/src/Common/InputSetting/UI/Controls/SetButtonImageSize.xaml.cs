/*
 * Edits the image size and margins of a button as a popup, with a ButtonImageSizeSettings object
 * as its DataContext. On load it fills the two combo item lists and caps each spin editor's
 * maximum from the canvas size, the button position and the button size. Each spin editor's
 * Validate handler checks its value against that editor's MinValue and MaxValue. When height or
 * width is pushed to the data, AdjustImageSize can recompute the other side to keep the original
 * aspect ratio. After load, after a DataContext change and after each source update, SetPopupError
 * refreshes PopupContentError and CanOkButton from the editors' errors.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Threading;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using static TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Button.SetBasic;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
    /// <summary>
    /// 按鈕影像大小控制項
    /// </summary>
    public partial class SetButtonImageSize : LingualUserControl, IPopupContent
    {

        #region Definitions

        /// <summary>
        /// Resource keys passed to GetString so each validation message names the field it refers
        /// to.
        /// </summary>
        class Const
        {
            public struct ResourceKeys
            {
                public struct ItemName
                {
                    public const string Height = @"ItemName.Height";
                    public const string Width = @"ItemName.Width";
                    public const string MarginTop = @"ItemName.MarginTop";
                    public const string MarginBottom = @"ItemName.MarginBottom";
                    public const string MarginLeft = @"ItemName.MarginLeft";
                    public const string MarginRight = @"ItemName.MarginRight";
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Static, so one command object is shared by every instance; SizeUndoCommandExecuted and
        /// SizeUndoCommandCanExecute below hold the logic that runs for it.
        /// </summary>
        public static RoutedCommand SizeUndoCommand = new RoutedCommand();

        /// <summary>
        /// MLV6.0 對話方塊錯誤訊息
        /// </summary>
        public static readonly DependencyProperty PopupContentErrorProperty =
            DependencyProperty.Register("PopupContentError", typeof(string), typeof(SetButtonImageSize), new PropertyMetadata(string.Empty));

        /// <summary>
        /// MLV6.0 對話方塊OK按鈕可用
        /// </summary>
        public static readonly DependencyProperty CanOkButtonProperty =
            DependencyProperty.Register("CanOkButton", typeof(bool), typeof(SetButtonImageSize), new PropertyMetadata(false));

        /// <summary>
        /// Private combo item lists stay null until UserControlLoaded builds them from the enum
        /// types.
        /// </summary>
        private static readonly DependencyProperty PosAndSizeTypeItemsProperty =
            DependencyProperty.Register("PosAndSizeTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetButtonImageSize), new PropertyMetadata(null));
        private static readonly DependencyProperty ImageAlignmentItemsProperty =
            DependencyProperty.Register("ImageAlignmentItems", typeof(List<ComboBoxEditItem>), typeof(SetButtonImageSize), new PropertyMetadata(null));

        #endregion

        /// <summary>
        /// 建構
        /// </summary>
        public SetButtonImageSize()
        {
            InitializeComponent();
        }

        #region Interface Implements
        
        /// <summary>
        /// MLV6.0 對話方塊錯誤訊息
        /// </summary>
        public string PopupContentError
        {
            get { return this.GetValue(PopupContentErrorProperty) as string; }
            set { this.SetValue(PopupContentErrorProperty, value); }
        }

        public bool CanOkButton
        {
            get { return (bool)(this.GetValue(CanOkButtonProperty)); }
            set { this.SetValue(CanOkButtonProperty, value); }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// The cast is evaluated on every access, so this is null whenever the DataContext is
        /// missing or of another type.
        /// </summary>
        private ButtonImageSizeSettings MyData => this.DataContext as ButtonImageSizeSettings;

        private List<ComboBoxEditItem> PosAndSizeTypeItems
        {
            get { return this.GetValue(PosAndSizeTypeItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(PosAndSizeTypeItemsProperty, value); }
        }
        private List<ComboBoxEditItem> ImageAlignmentItems
        {
            get { return this.GetValue(ImageAlignmentItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(ImageAlignmentItemsProperty, value); }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns true with the message of the first failing editor, checked in the order height,
        /// width, top, bottom, left, right. Returns false with an empty message otherwise.
        /// </summary>
        private bool GetError(out string sError)
        {
            sError = string.Empty;
            // OK is disabled first, so any early return on an error leaves it disabled.
            CanOkButton = false;

            // Only Custom mode checks the editors. Any other mode counts as error-free and enables
            // OK.
            if (MyData.PosAndSizeType == EnumPosAndSizeType.Custom)
            {
                if (spnHeight.GetError(out sError))
                    return true;
                if (spnWidth.GetError(out sError))
                    return true;
                if (spnMarginTop.GetError(out sError))
                    return true;
                if (spnMarginBottom.GetError(out sError))
                    return true;
                if (spnMarginLeft.GetError(out sError))
                    return true;
                if (spnMarginRight.GetError(out sError))
                    return true;
            }

            // Reached only when no editor reported an error.
            CanOkButton = true;
            return false;
        }

        /// <summary>
        /// Copies the message from GetError into PopupContentError, or clears it when there is no
        /// error.
        /// </summary>
        private void SetPopupError()
        {
            if (GetError(out string sError))
                this.PopupContentError = sError;
            else
                this.PopupContentError = string.Empty;
        }

        /// <summary>
        /// Caps the image height so the image stays within the canvas below the button's vertical
        /// position. For example, a max canvas height of 1080 with the button at 200 gives a
        /// maximum of 880.
        /// </summary>
        private void SetHeightRange()
        {
            if ((MyData != null) && (MyData.ImageCustomSettings != null))
            {
                decimal DMmax = Manager.InputSetting.MaxCanvasHeight - MyData.ButtonVerticalPos;
                // An unchanged limit is left alone and not reassigned.
                if (spnHeight.MaxValue == DMmax)
                {
                    return;
                }
                if (DMmax >= spnHeight.MinValue)
                {
                    spnHeight.MaxValue = DMmax;
                    return;
                }
            }
            // Reached when the data is missing or the room left is below MinValue. For example, a
            // button at 1100 on a 1080 canvas leaves -20, so the maximum collapses to MinValue and
            // only that value passes validation.
            spnHeight.MaxValue = spnHeight.MinValue;
        }

        /// <summary>
        /// Same rule as SetHeightRange, applied horizontally. For example, a max canvas width of
        /// 1920 with the button at 1800 caps the width at 120.
        /// </summary>
        private void SetWidthRange()
        {
            if ((MyData != null) && (MyData.ImageCustomSettings != null))
            {
                decimal DMmax = Manager.InputSetting.MaxCanvasWidth - MyData.ButtonHorizontalPos;
                if (spnWidth.MaxValue == DMmax)
                {
                    return;
                }
                if (DMmax >= spnWidth.MinValue)
                {
                    spnWidth.MaxValue = DMmax;
                    return;
                }
            }
            spnWidth.MaxValue = spnWidth.MinValue;
        }

        /// <summary>
        /// The top margin may not exceed the button height. If the data is missing or the height is
        /// below MinValue, the maximum falls back to MinValue.
        /// </summary>
        private void SetMarginTopRange()
        {
            if ((MyData != null) && (MyData.ImageCustomSettings != null))
            {
                if (spnMarginTop.MaxValue == MyData.ButtonHeight)
                {
                    return;
                }
                if (MyData.ButtonHeight >= spnMarginTop.MinValue)
                {
                    spnMarginTop.MaxValue = MyData.ButtonHeight;
                    return;
                }
            }
            spnMarginTop.MaxValue = spnMarginTop.MinValue;
        }

        /// <summary>
        /// Same cap as the top margin: the bottom margin is limited to the button height.
        /// </summary>
        private void SetMarginBottomRange()
        {
            if ((MyData != null) && (MyData.ImageCustomSettings != null))
            {
                if (spnMarginBottom.MaxValue == MyData.ButtonHeight)
                {
                    return;
                }
                if (MyData.ButtonHeight >= spnMarginBottom.MinValue)
                {
                    spnMarginBottom.MaxValue = MyData.ButtonHeight;
                    return;
                }
            }
            spnMarginBottom.MaxValue = spnMarginBottom.MinValue;
        }

        /// <summary>
        /// The left margin is limited to the button width, with the same MinValue fallback.
        /// </summary>
        private void SetMarginLeftRange()
        {
            if ((MyData != null) && (MyData.ImageCustomSettings != null))
            {
                if (spnMarginLeft.MaxValue == MyData.ButtonWidth)
                {
                    return;
                }
                if (MyData.ButtonWidth >= spnMarginLeft.MinValue)
                {
                    spnMarginLeft.MaxValue = MyData.ButtonWidth;
                    return;
                }
            }
            spnMarginLeft.MaxValue = spnMarginLeft.MinValue;
        }

        /// <summary>
        /// The right margin is limited to the button width, with the same MinValue fallback.
        /// </summary>
        private void SetMarginRightRange()
        {
            if ((MyData != null) && (MyData.ImageCustomSettings != null))
            {
                if (spnMarginRight.MaxValue == MyData.ButtonWidth)
                {
                    return;
                }
                if (MyData.ButtonWidth >= spnMarginRight.MinValue)
                {
                    spnMarginRight.MaxValue = MyData.ButtonWidth;
                    return;
                }
            }
            spnMarginRight.MaxValue = spnMarginRight.MinValue;
        }

        /// <summary>
        /// 依等比例條件動靜態調整影像大小
        /// </summary>
        /// <param name="eAdjustImageSize">要調整影像寬度還是高度或依據範圍的大小</param>
        private void AdjustImageSize(EnumAdjustImageSize eAdjustImageSize)
        {
            // Does nothing unless both the data and its custom settings exist.
            if ((MyData != null) && (MyData.ImageCustomSettings != null))
            {
                // 是否依等比例
                if (MyData.ImageCustomSettings.IsFinenessRatio && (MyData.OriginalImageHeight > 0) && (MyData.OriginalImageWidth > 0))
                {
                    int WidthReal = MyData.ImageCustomSettings.Width;
                    int HeightReal = MyData.ImageCustomSettings.Height;

                    // With both current sizes at zero or below there is nothing to scale from, so
                    // the sizes are left as they are.
                    if (WidthReal > 0 || HeightReal > 0)
                    {
                        // When true, the width is recomputed from the current height; when false,
                        // the height is recomputed from the current width.
                        bool BoolAdjustImageHeight = true;

                        // 指定調整影像寬度還是高度
                        switch (eAdjustImageSize)
                        {
                            // Width is requested after the height changed, so the width follows
                            // the height. If the height is not positive, the height is derived
                            // from the width instead.
                            case EnumAdjustImageSize.Width:
                                BoolAdjustImageHeight = true;
                                if (HeightReal <= 0)
                                {
                                    BoolAdjustImageHeight = false;
                                }
                                break;
                            // The mirror case: the height follows the width, unless the width is
                            // not positive.
                            case EnumAdjustImageSize.Height:
                                BoolAdjustImageHeight = false;
                                if (WidthReal <= 0)
                                {
                                    BoolAdjustImageHeight = true;
                                }
                                break;
                            // The side with the smaller scale against the original drives the
                            // other side, so the result fits inside the current box. Example:
                            // original 200x100 with current 100x100 gives scales of 1.0 for height
                            // and 0.5 for width. The else branch runs and the height becomes
                            // round(100*100/200)=50, giving 100x50.
                            case EnumAdjustImageSize.Default:
                                if ((double)HeightReal / (double)MyData.OriginalImageHeight <= (double)WidthReal / (double)MyData.OriginalImageWidth)
                                {
                                    BoolAdjustImageHeight = true;
                                    if (HeightReal <= 0)
                                    {
                                        BoolAdjustImageHeight = false;
                                    }
                                }
                                else
                                {
                                    BoolAdjustImageHeight = false;
                                    if (WidthReal <= 0)
                                    {
                                        BoolAdjustImageHeight = true;
                                    }
                                }
                                break;
                            default:
                                // Any enum value not handled above throws instead of leaving the
                                // sizes unadjusted.
                                throw new InvalidOperationException();
                        }

                        if (BoolAdjustImageHeight)
                        {
                            // 調整大小
                            spnWidth.Value = (int)Math.Round(HeightReal * ((double)MyData.OriginalImageWidth / (double)MyData.OriginalImageHeight));
                            // The computed value is validated and then pushed to the bound data.
                            // For example, an original of 400x300 with a height of 150 sets the
                            // width to round(150*400/300)=200.
                            spnWidth.DoValidate();
                            spnWidth.UpdateSource();
                        }
                        else
                        {
                            // 調整大小
                            spnHeight.Value = (int)Math.Round(WidthReal * ((double)MyData.OriginalImageHeight / (double)MyData.OriginalImageWidth));
                            // Same sequence for the height. For example, an original of 400x300
                            // with a width of 200 sets the height to round(200*300/400)=150.
                            spnHeight.DoValidate();
                            spnHeight.UpdateSource();
                        }
                    }
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Runs on every load but exits without data. The focus is queued on the dispatcher so it
        /// is applied after the current layout work.
        /// </summary>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            if (MyData == null)
                return;

            // set hwn focus, fix that user can type input when dlg pops up from main menu bar
            LibUI.SetFocusByHwnSource(this);
            // fix set focus on the first control and show that control is highlighted
            Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal, new Action(() => drpPosAndSizeType.Focus()));

            // Combo items are built from the display attributes of the enum values.
            this.PosAndSizeTypeItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumPosAndSizeType));
            this.ImageAlignmentItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumImageAlignment));
            // The ranges are set before SetPopupError, so the first error check already sees the
            // final limits.
            SetHeightRange();
            SetWidthRange();
            SetMarginTopRange();
            SetMarginBottomRange();
            SetMarginLeftRange();
            SetMarginRightRange();

            SetPopupError();
        }

        /// <summary>
        /// Creates ImageCustomSettings when it is missing, because the range, validation and resize
        /// methods skip their work while it is null.
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (MyData == null)
                return;

            if (MyData.ImageCustomSettings == null)
                MyData.ImageCustomSettings = new ImageCustomSettings();

            SetPopupError();
        }

        /// <summary>
        /// The sender identifies the editor whose value reached the data. A new height makes the
        /// width follow, and a new width makes the height follow. Other editors only refresh the
        /// error state.
        /// </summary>
        private void MyDataSourceUpdated(object sender, DataTransferEventArgs e)
        {
            // 是否依等比例
            if (sender != null)
            {
                if (sender.Equals(spnHeight))
                {
                    AdjustImageSize(EnumAdjustImageSize.Width);
                }
                else if (sender.Equals(spnWidth))
                {
                    AdjustImageSize(EnumAdjustImageSize.Height);
                }
            }

            SetPopupError();
        }

        /// <summary>
        /// Restores the original image width and height. Each value is validated and pushed to the
        /// data in the same way as in AdjustImageSize.
        /// </summary>
        private void SizeUndoCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            spnHeight.Value = MyData.OriginalImageHeight;
            spnHeight.DoValidate();
            spnHeight.UpdateSource();
            spnWidth.Value = MyData.OriginalImageWidth;
            spnWidth.DoValidate();
            spnWidth.UpdateSource();
        }

        private void SizeUndoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The undo command is always enabled.
            e.CanExecute = true;
        }

        /// <summary>
        /// Skipped before load because the ranges are not set yet, and skipped while the data is
        /// incomplete. Otherwise the value is checked against MinValue and MaxValue, and a failure
        /// is reported as a warning that names the field.
        /// </summary>
        private void spnHeightValidate(object sender, ValidationEventArgs e)
        {
            if (!this.IsLoaded) return; // avoid validation before init UI

            if ((MyData == null || MyData.ImageCustomSettings == null))
                return;

            if (LibUI.ValidateNumber(e.Value, null, null, spnHeight.MinValue, spnHeight.MaxValue, GetString(Const.ResourceKeys.ItemName.Height), out string sError) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sError, ErrorType.Warning);
            }
            else
                e.IsValid = true;
        }

        /// <summary>
        /// Same check for the width, against the limit set by SetWidthRange.
        /// </summary>
        private void spnWidthValidate(object sender, ValidationEventArgs e)
        {
            if (!this.IsLoaded) return; // avoid validation before init UI

            if ((MyData == null || MyData.ImageCustomSettings == null))
                return;

            if (LibUI.ValidateNumber(e.Value, null, null, spnWidth.MinValue, spnWidth.MaxValue, GetString(Const.ResourceKeys.ItemName.Width), out string sError) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sError, ErrorType.Warning);
            }
            else
                e.IsValid = true;
        }

        /// <summary>
        /// Same check for the top margin, capped at the button height.
        /// </summary>
        private void spnMarginTopValidate(object sender, ValidationEventArgs e)
        {
            if (!this.IsLoaded) return; // avoid validation before init UI

            if ((MyData == null || MyData.ImageCustomSettings == null))
                return;

            if (LibUI.ValidateNumber(e.Value, null, null, spnMarginTop.MinValue, spnMarginTop.MaxValue, GetString(Const.ResourceKeys.ItemName.MarginTop), out string sError) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sError, ErrorType.Warning);
            }
            else
                e.IsValid = true;
        }

        /// <summary>
        /// Same check for the bottom margin, capped at the button height.
        /// </summary>
        private void spnMarginBottomValidate(object sender, ValidationEventArgs e)
        {
            if (!this.IsLoaded) return; // avoid validation before init UI

            if ((MyData == null || MyData.ImageCustomSettings == null))
                return;

            if (LibUI.ValidateNumber(e.Value, null, null, spnMarginBottom.MinValue, spnMarginBottom.MaxValue, GetString(Const.ResourceKeys.ItemName.MarginBottom), out string sError) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sError, ErrorType.Warning);
            }
            else
                e.IsValid = true;
        }

        /// <summary>
        /// Same check for the left margin, capped at the button width.
        /// </summary>
        private void spnMarginLeftValidate(object sender, ValidationEventArgs e)
        {
            if (!this.IsLoaded) return; // avoid validation before init UI

            if ((MyData == null || MyData.ImageCustomSettings == null))
                return;

            if (LibUI.ValidateNumber(e.Value, null, null, spnMarginLeft.MinValue, spnMarginLeft.MaxValue, GetString(Const.ResourceKeys.ItemName.MarginLeft), out string sError) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sError, ErrorType.Warning);
            }
            else
                e.IsValid = true;
        }

        /// <summary>
        /// Same check for the right margin, capped at the button width, as the last editor in the
        /// sequence.
        /// </summary>
        private void spnMarginRightValidate(object sender, ValidationEventArgs e)
        {
            if (!this.IsLoaded) return; // avoid validation before init UI

            if ((MyData == null || MyData.ImageCustomSettings == null))
                return;

            if (LibUI.ValidateNumber(e.Value, null, null, spnMarginRight.MinValue, spnMarginRight.MaxValue, GetString(Const.ResourceKeys.ItemName.MarginRight), out string sError) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sError, ErrorType.Warning);
            }
            else
                e.IsValid = true;
        }
        #endregion
    }
}
