/*
 * Measures, resizes and positions the objects of an input layout (input columns, text labels,
 * images and the header canvas), and bridges selection, undo snapshots, the clipboard and
 * button-operation checks to the input view. Sizing flows bottom-up: text is measured with each
 * object's font settings, padded, optionally capped, and written back to the object; the canvas
 * size is then derived from the farthest extents of all non-row objects. Undo support works in
 * pairs: each Create... method snapshots selection, input order or Z order keyed by ObjectID, and
 * the matching Set... method restores it. Static variants work on an InputSettings or MLFile
 * passed in rather than on the manager's own InputSettings and InputViewBase.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System.Windows.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO.IsolatedStorage;
using System.Collections;
using System.Resources;
using System.Linq;
using System.Data;
using System.Printing;
using System.Management;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Sort;
using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.InputSetting.UI.View;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using System.Security.Authentication.ExtendedProtection;


namespace TELRIVIA.MLV5.Common.InputSetting
{
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;
    using Button = TELRIVIA.MLV5.Common.Input.Data.Button;
    using InputSettings = TELRIVIA.MLV5.Common.Input.Data.InputSettings;

    public abstract partial class ManagerBase : TELRIVIA.MLV5.Common.Input.ManagerBase
    {
        #region 大きさ等調整メソッド

        /// <summary>
        /// Takes the wider of the caption (Name, measured with its own font settings) and the
        /// sample data (DummyText, measured with the input font), adds padding, and adds room for
        /// the popup button when one is shown. The height comes from whichever text supplied the
        /// width.
        /// </summary>
        public static IntSize GetInputColumnSize(Input oInput)
        {
            // The third argument is false here and true for text objects below; both width
            // candidates have to be measured with the same settings each time so the comparison
            // stays meaningful.
            Size oNameSize = Library.MeasureText(oInput.Name, oInput.InputFontSettings, false);

            FontFamily oInputFontFamily;
            double nInputSize;
            FontStyle oInputFontStyle;
            FontWeight oInputFontWeight;
            FontStretch oInputFontStretch;
            TextDecorationCollection oInputTextDecorations;
            oInput.InputFontSettings.GetFontSetting(out oInputFontFamily, out nInputSize, out oInputFontStyle, out oInputFontWeight, out oInputFontStretch, out oInputTextDecorations);

            // DummyText stands in for the widest expected data value, so the column can fit the
            // data even when the caption is short.
            Size oDummySize = LibString.MeasureString(oInput.DummyText, oInputFontFamily, nInputSize, oInputFontStyle, oInputFontWeight, oInputFontStretch);

            IntSize oReturnSize;

            // The caption gets 12 units of padding and the sample data 10. Example: name 80 wide,
            // dummy 60 wide gives 80 + 12 = 92; name 50, dummy 70 gives 70 + 10 = 80.
            if (oNameSize.Width > oDummySize.Width)
            {
                oNameSize.Width = oNameSize.Width + 12;
                oNameSize.Height = oNameSize.Height;

                oReturnSize = new IntSize(oNameSize);
            }
            else
            {
                oDummySize.Width = oDummySize.Width + 10;
                oDummySize.Height = oDummySize.Height;

                oReturnSize = new IntSize(oDummySize);
            }

            // The popup-button allowance is added after padding, so the 92 above becomes 108 when
            // the button is shown.
            if (oInput.IsShownPopupButton(false))
            {
                oReturnSize.Width += 16; //展開ボタン分
            }

            return oReturnSize;
        }


        /// <summary>
        /// Writes the measured size to InputWidth and InputHeight. With bIsLimitSize the width is
        /// capped at 300; the height is never capped.
        /// </summary>
        public static void SetInputColumnSize(Input oInput, bool bIsLimitSize = false)
        {
            var oSize = GetInputColumnSize(oInput);

            // Example: a measured width of 350 becomes 300 with the limit and stays 350 without
            // it; a width of 250 is unchanged either way.
            oInput.InputWidth = bIsLimitSize ? (oSize.Width > 300 ? 300 : oSize.Width) : oSize.Width;
            oInput.InputHeight = oSize.Height;
        }


        /// <summary>
        /// Same algorithm as GetInputColumnSize but for the edited display: EditTitle is measured
        /// with the edit-display font, DummyEdit with the same font's components, and no
        /// popup-button allowance is added.
        /// </summary>
        public static IntSize GetInputEditDisplayColumnSize(Input oInput)
        {
            Size oEditSize = Library.MeasureText(oInput.EditTitle, oInput.EditDisplaySettings.InputFontSettings, false);

            FontFamily oInputFontFamily;
            double nInputSize;
            FontStyle oInputFontStyle;
            FontWeight oInputFontWeight;
            FontStretch oInputFontStretch;
            TextDecorationCollection oInputTextDecorations;
            oInput.EditDisplaySettings.InputFontSettings.GetFontSetting(out oInputFontFamily, out nInputSize, out oInputFontStyle, out oInputFontWeight, out oInputFontStretch, out oInputTextDecorations);

            Size oDummySize = LibString.MeasureString(oInput.DummyEdit, oInputFontFamily, nInputSize, oInputFontStyle, oInputFontWeight, oInputFontStretch);

            // Padding matches the column sizing: 12 when the title is wider, otherwise 10 on the
            // sample edited value.
            if (oEditSize.Width > oDummySize.Width)
            {
                oEditSize.Width = oEditSize.Width + 12;
                oEditSize.Height = oEditSize.Height;

                return new IntSize(oEditSize);
            }
            else
            {
                oDummySize.Width = oDummySize.Width + 10;
                oDummySize.Height = oDummySize.Height;

                return new IntSize(oDummySize);
            }
        }


        /// <summary>
        /// Counterpart of SetInputColumnSize for EditDisplayWidth and EditDisplayHeight, with the
        /// same optional 300 width cap.
        /// </summary>
        public static void SetInputEditDisplayColumnSize(Input oInput, bool bIsLimitSize = false)
        {
            var oSize = GetInputEditDisplayColumnSize(oInput);

            oInput.EditDisplayWidth = bIsLimitSize ? (oSize.Width > 300 ? 300 : oSize.Width) : oSize.Width;
            oInput.EditDisplayHeight = oSize.Height;
        }


        /// <summary>
        /// A text object's natural size is simply its Content measured at its current font
        /// settings, with no padding added.
        /// </summary>
        public static IntSize GetTextObjectSize(Common.Input.Data.Text oText)
        {
            var oSize = Library.MeasureText(oText.Content, oText.InputFontSettings, true);

            return new IntSize(oSize);
        }


        /// <summary>
        /// Shrinks or grows the text object's box to exactly fit its content at the current font
        /// size.
        /// </summary>
        public static void SetTextObjectSize(Common.Input.Data.Text oText)
        {
            var oSize = GetTextObjectSize(oText);

            oText.Width = oSize.Width;
            oText.Height = oSize.Height;
        }


        /// <summary>
        /// Finds the largest whole font size at which the content still fits the object's current
        /// box, then resizes the box to the text at that size. It first estimates by scaling, then
        /// steps the size one point at a time until the fit boundary is found.
        /// </summary>
        public void SetTextFontSize(Common.Input.Data.Text oText)
        {
            // The target box is captured before anything changes, because SetTextObjectSize at the
            // end overwrites Width and Height.
            var oRect = new Rect(0, 0, oText.Width, oText.Height);

            // Ratios stay 0 when the natural size is 0 in that direction, which leads to a font
            // size of 0 that LimitFontSize raises to 1.
            double rateW = 0;
            double rateH = 0;
            IntSize oTextSize = GetTextObjectSize(oText);
            if (oTextSize.Width > 0) rateW = (double)oText.Width / (double)oTextSize.Width;
            if (oTextSize.Height > 0) rateH = (double)oText.Height / (double)oTextSize.Height;

            double nFontSize = 0;

            // The smaller ratio wins so both dimensions fit. Example: font 10, natural size
            // 100x20, box 200x30 gives rateW 2 and rateH 1.5, so the estimate is round(10 * 1.5) =
            // 15.
            if (rateW > rateH)
            {
                if (rateH > 0)
                {
                    nFontSize = Math.Round(oText.InputFontSettings.FontSize * rateH);
                }
            }
            else
            {
                if (rateW > 0)
                {
                    nFontSize = Math.Round(oText.InputFontSettings.FontSize * rateW);
                }
            }

            // Clamped to 1..1638 before the first measurement, so the search always starts from a
            // valid size.
            LimitFontSize(ref nFontSize);

            // Measuring uses a clone, so the object's own font settings are not touched until the
            // final size is known.
            var oInputFontSettings = oText.InputFontSettings.Clone() as InputFontSettings;

            oInputFontSettings.FontSize = nFontSize;

            var oMeasureSize = Library.MeasureText(oText.Content, oInputFontSettings, true);

            // If the estimate fits, sizes are tried upward and the last fitting one is kept;
            // otherwise sizes are tried downward to the first one that fits. In the example, if
            // 15, 16 and 17 fit but 18 does not, the result is 17.
            if (oRect.Contains(new Rect(0, 0, oMeasureSize.Width, oMeasureSize.Height)))
            {
                // 1638 is the same upper bound that LimitFontSize enforces.
                for (double i = nFontSize + 1; i <= 1638; i++)
                {
                    oInputFontSettings.FontSize = i;

                    oMeasureSize = Library.MeasureText(oText.Content, oInputFontSettings, true);

                    if (!oRect.Contains(new Rect(0, 0, oMeasureSize.Width, oMeasureSize.Height)))
                    {
                        nFontSize = i - 1;

                        break;
                    }
                }
            }
            else
            {
                // Stepping down stops at 1, the smallest size LimitFontSize allows.
                for (double i = nFontSize - 1; i > 0; i--)
                {
                    oInputFontSettings.FontSize = i;

                    oMeasureSize = Library.MeasureText(oText.Content, oInputFontSettings, true);

                    if (oRect.Contains(new Rect(0, 0, oMeasureSize.Width, oMeasureSize.Height)))
                    {
                        nFontSize = i;

                        break;
                    }
                }
            }

            // Clamped again so the value written back stays within 1..1638 whichever branch ran.
            LimitFontSize(ref nFontSize);

            // Only FontSize is changed on the real settings; the box is then refit to the text at
            // that size.
            oText.InputFontSettings.FontSize = nFontSize;
            SetTextObjectSize(oText);
        }


        /// <summary>
        /// When IsFinenessRatio is set, keeps the rotated box in the image's pixel aspect ratio by
        /// recomputing one side from the other. eAdjustImageSize chooses which side is recomputed;
        /// a side of 0 or less is never used as the source.
        /// </summary>
        private void AdjustImageSize(Common.Input.Data.Image oImage, EnumAdjustImageSize eAdjustImageSize)
        {
            // Both pixel dimensions must be positive, because each is used as a divisor below.
            if (oImage.IsFinenessRatio)
            {
                if (oImage.ImagePixelWidth > 0 && oImage.ImagePixelHeight > 0)
                {
                    int nWidth = oImage.RotatedWidth;
                    int nHeight = oImage.RotatedHeight;

                    // At least one rotated side must be positive to serve as the source for the
                    // other.
                    if (nWidth > 0 || nHeight > 0)
                    {
                        bool isAdjustWidth = true;

                        // isAdjustWidth true means the width is recomputed from the height; false
                        // means the height is recomputed from the width.
                        switch (eAdjustImageSize)
                        {
                            // Width mode recomputes the width, but falls back to recomputing the
                            // height when the height is not positive.
                            case EnumAdjustImageSize.Width:
                                isAdjustWidth = (nHeight > 0);
                                break;
                            // Height mode recomputes the height from the width, but recomputes the
                            // width instead when the width is not positive.
                            case EnumAdjustImageSize.Height:
                                isAdjustWidth = !(nWidth > 0);
                                break;
                            // Default mode keeps the side with the smaller scale factor and
                            // shrinks the other, so the image fits inside the current box.
                            case EnumAdjustImageSize.Default:
                                {
                                    bool isAdjustHeight;
                                    // Example: pixels 200x100, box 300x300; the height scale is 3
                                    // and the width scale is 1.5, so the height is recomputed as
                                    // round(300 * 100 / 200) = 150.
                                    if ((double)nHeight / (double)oImage.ImagePixelHeight > (double)nWidth / (double)oImage.ImagePixelWidth)
                                    {
                                        isAdjustHeight = true;
                                        if (nWidth <= 0)
                                        {
                                            isAdjustHeight = false;
                                        }
                                    }
                                    else
                                    {
                                        isAdjustHeight = false;
                                        if (nHeight <= 0)
                                        {
                                            isAdjustHeight = true;
                                        }
                                    }
                                    isAdjustWidth = !isAdjustHeight;
                                    break;
                                }
                        }

                        // Rounded to the nearest whole unit because the rotated sizes are
                        // integers.
                        if (isAdjustWidth)
                        {
                            oImage.RotatedWidth = (int)Math.Round((double)nHeight * ((double)oImage.ImagePixelWidth / (double)oImage.ImagePixelHeight));
                        }
                        else
                        {
                            oImage.RotatedHeight = (int)Math.Round((double)nWidth * ((double)oImage.ImagePixelHeight / (double)oImage.ImagePixelWidth));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Sets the canvas size from the right and bottom extents of all non-row objects, plus a
        /// 10-unit margin. It never makes the canvas smaller than the visible scroll viewer and
        /// never larger than 9999 in either direction.
        /// </summary>
        public void SetHeaderAreaSize()
        {
            double nCanvasWidth = 0;
            double nCanvasHeight = 0;

            if (InputSettings == null)
            {
                return;
            }

            // Row objects are excluded because they belong to the grid row area, not the header
            // canvas. With no non-row objects both extents stay 0.
            var oFirstObject01 = InputSettings.InputObjects
                .Where(oObject => oObject.IsRow == false)
                .OrderByDescending(oObject => oObject.RotatedLeft + oObject.RotatedWidth)
                .FirstOrDefault();

            if (oFirstObject01 != null)
            {
                // Example: objects spanning left 20 width 100 and left 200 width 50 give 200 + 50
                // + 10 = 260.
                nCanvasWidth = oFirstObject01.RotatedLeft + oFirstObject01.RotatedWidth + 10;
            }

            var oFirstObject02 = InputSettings.InputObjects
                .Where(oObject => oObject.IsRow == false)
                .OrderByDescending(oObject => oObject.RotatedTop + oObject.RotatedHeight)
                .FirstOrDefault();

            if (oFirstObject02 != null)
            {
                nCanvasHeight = oFirstObject02.RotatedTop + oFirstObject02.RotatedHeight + 10;
            }

            // Without a view, only the object extents and the cap apply. With a view, 260 becomes
            // 800 if scvCanvas.ActualWidth is 800.
            if (InputViewBase != null)
            {
                if (nCanvasWidth < InputViewBase.scvCanvas.ActualWidth)
                {
                    nCanvasWidth = InputViewBase.scvCanvas.ActualWidth;
                }

                if (nCanvasHeight < InputViewBase.scvCanvas.ActualHeight)
                {
                    nCanvasHeight = InputViewBase.scvCanvas.ActualHeight;
                }
            }

            // The 9999 cap matches the coordinate limit used when auto-positioning inputs.
            if (nCanvasWidth > 9999)
            {
                nCanvasWidth = 9999;
            }

            if (nCanvasHeight > 9999)
            {
                nCanvasHeight = 9999;
            }

            // DisplaySettings is written only when a value actually differs.
            if (nCanvasWidth == InputSettings.DisplaySettings.CanvasW &&
                nCanvasHeight == InputSettings.DisplaySettings.CanvasH)
            {
                return;
            }

            InputSettings.DisplaySettings.CanvasW = nCanvasWidth;
            InputSettings.DisplaySettings.CanvasH = nCanvasHeight;
        }


        /// <summary>
        /// Same calculation as SetHeaderAreaSize for settings that have no view, so there is no
        /// viewport minimum; the result depends only on object extents, the margin and the 9999
        /// cap.
        /// </summary>
        public static void SetHeaderAreaSizeStatic(InputSettings oInputSettings)
        {
            double nCanvasWidth = 0;
            double nCanvasHeight = 0;

            if (oInputSettings == null)
            {
                return;
            }

            var oFirstObject01 = oInputSettings.InputObjects
                .Where(oObject => oObject.IsRow == false)
                .OrderByDescending(oObject => oObject.RotatedLeft + oObject.RotatedWidth)
                .FirstOrDefault();

            if (oFirstObject01 != null)
            {
                nCanvasWidth = oFirstObject01.RotatedLeft + oFirstObject01.RotatedWidth + 10;
            }

            var oFirstObject02 = oInputSettings.InputObjects
                .Where(oObject => oObject.IsRow == false)
                .OrderByDescending(oObject => oObject.RotatedTop + oObject.RotatedHeight)
                .FirstOrDefault();

            if (oFirstObject02 != null)
            {
                nCanvasHeight = oFirstObject02.RotatedTop + oFirstObject02.RotatedHeight + 10;
            }

            if (nCanvasWidth > 9999)
            {
                nCanvasWidth = 9999;
            }

            if (nCanvasHeight > 9999)
            {
                nCanvasHeight = 9999;
            }

            if (nCanvasWidth == oInputSettings.DisplaySettings.CanvasW &&
                nCanvasHeight == oInputSettings.DisplaySettings.CanvasH)
            {
                return;
            }

            oInputSettings.DisplaySettings.CanvasW = nCanvasWidth;
            oInputSettings.DisplaySettings.CanvasH = nCanvasHeight;
        }

        #endregion


        #region 見出し関連

        /// <summary>
        /// These selection helpers require InputViewBase to be set; unlike SelectedContorls they do
        /// not check it for null.
        /// </summary>
        public ArrayOfHeaderControl GetSelectedHeaderControls()
        {
            return InputViewBase.GetSelectedHeaderControls();
        }


        public ArrayOfColumnControl GetSelectedColumnControls()
        {
            return InputViewBase.GetSelectedColumnControls();
        }


        /// <summary>
        /// Returns the same selected column controls as GetSelectedColumnControls.
        /// </summary>
        public ArrayOfColumnControl GetMainControl()
        {
            var oColumnControls = InputViewBase.GetSelectedColumnControls();
            return oColumnControls;
        }


        /// <summary>
        /// Filters the objects selected in the view by eCondition. A value not matched by any
        /// branch leaves isOK false, so nothing is returned for it.
        /// </summary>
        public List<InputObject> GetSelectedObjects(EnumGetObjectCondition eCondition)
        {
            var oSelectdControls = InputViewBase.GetSelectedObjects();
            var oInputObjects = new List<InputObject>();

            foreach (var oInputObject in oSelectdControls.Select(oItem => oItem))
            {
                bool isOK = false;

                // All passes every object. Input, InputOrButton and ExceptForInput filter on the
                // object's type alone, ignoring IsRow.
                if (eCondition == EnumGetObjectCondition.All)
                {
                    isOK = true;
                }
                else if ((eCondition == EnumGetObjectCondition.Input && oInputObject is Input))
                {
                    isOK = true;
                }
                else if (eCondition == EnumGetObjectCondition.InputOrButton && (oInputObject is Input || oInputObject is Button))
                {
                    isOK = true;
                }
                else if (eCondition == EnumGetObjectCondition.ExceptForInput && !(oInputObject is Input))
                {
                    isOK = true;
                }
                else if (eCondition == EnumGetObjectCondition.Head)
                {
                    // Head keeps non-row Inputs plus every non-Input object. InputHead, by
                    // contrast, keeps only non-row Inputs, so buttons, text and images count as
                    // Head but not as InputHead.
                    if (oInputObject is Input)
                    {
                        if ((oInputObject as Input).IsRow == false)
                        {
                            isOK = true;
                        }
                    }
                    else
                    {
                        isOK = true;
                    }
                }
                else if (eCondition == EnumGetObjectCondition.Row)
                {
                    if (oInputObject is Input && (oInputObject as Input).IsRow)
                    {
                        isOK = true;
                    }
                }
                else if (eCondition == EnumGetObjectCondition.InputHead && (oInputObject is Input && (oInputObject as Input).IsRow == false))
                {
                    isOK = true;
                }
                else if (eCondition == EnumGetObjectCondition.InputRow && (oInputObject is Input && (oInputObject as Input).IsRow))
                {
                    isOK = true;
                }

                if (isOK)
                {
                    oInputObjects.Add(oInputObject);
                }
            }

            return oInputObjects;
        }


        /// <summary>
        /// Snapshots the current selection for undo as ObjectID plus the concrete control type.
        /// Header controls are listed before grid columns.
        /// </summary>
        public List<UndoSelectedInfo> CreateUndoSelectedInfos()
        {
            var oUndoSelectedInfos = new List<UndoSelectedInfo>();

            foreach (UIElement oUIElement in GetSelectedHeaderControls())
            {
                // Every selected header control and grid column must implement IInputViewControl,
                // or this cast yields null and the property access throws.
                oUndoSelectedInfos.Add(new UndoSelectedInfo((oUIElement as IInputViewControl).InputObject.ObjectID, oUIElement.GetType()));
            }

            foreach (GridColumn oGridColumn in GetSelectedColumnControls())
            {
                oUndoSelectedInfos.Add(new UndoSelectedInfo((oGridColumn as IInputViewControl).InputObject.ObjectID, oGridColumn.GetType()));
            }

            return oUndoSelectedInfos;
        }


        /// <summary>
        /// Restores a selection captured by CreateUndoSelectedInfos; does nothing when no view
        /// exists.
        /// </summary>
        public void SelectedContorls(List<UndoSelectedInfo> oUndoSelectedInfos)
        {
            if (InputViewBase == null) return;

            // Everything is deselected first so the result equals the snapshot rather than being
            // merged with the current selection.
            InputViewBase.SelectAll(false);
            InputViewBase.SelectControls(oUndoSelectedInfos);
        }


        /// <summary>
        /// Snapshots each object's InputOrder keyed by ObjectID for undo. The SortedList orders
        /// entries by key, which does not matter because SetInputOrder looks them up by ID.
        /// </summary>
        public SortedList<string, int> CreateUndoInputOrderInfos()
        {
            var oUndoInputOrderInfos = new SortedList<string, int>();
            foreach (var oInputObject in InputSettings.InputObjects)
            {
                // When IDs repeat, the first object's order is kept and later duplicates are
                // skipped.
                if (!oUndoInputOrderInfos.ContainsKey(oInputObject.ObjectID))
                {
                    oUndoInputOrderInfos.Add(oInputObject.ObjectID, oInputObject.InputOrder);
                }
            }

            return oUndoInputOrderInfos;
        }


        /// <summary>
        /// Restores InputOrder from a snapshot. Objects missing from the snapshot keep their
        /// current order.
        /// </summary>
        public void SetInputOrder(SortedList<string, int> oUndoInputOrderInfos)
        {
            foreach (var oInputObject in InputSettings.InputObjects)
            {
                if (oUndoInputOrderInfos.ContainsKey(oInputObject.ObjectID))
                {
                    // Only Input and Button objects receive the value; other object types in the
                    // snapshot are ignored.
                    if (oInputObject is Common.Input.Data.Input)
                    {
                        (oInputObject as Common.Input.Data.Input).InputOrder = oUndoInputOrderInfos[oInputObject.ObjectID];
                    }
                    else if (oInputObject is Common.Input.Data.Button)
                    {
                        (oInputObject as Common.Input.Data.Button).InputOrder = oUndoInputOrderInfos[oInputObject.ObjectID];
                    }
                }
            }

            // The grid's row area is re-sorted after restoring, so the displayed row order follows
            // the restored InputOrder values.
            if (InputViewBase != null)
            {
                Library.RowAreaSort(InputViewBase.grdCtrl);
            }
        }


        /// <summary>
        /// Snapshots ZOrder keyed by ObjectID. Here every ObjectID must be unique, since
        /// SortedList.Add throws ArgumentException on a repeated key.
        /// </summary>
        public SortedList<string, int> CreateUndoZOrderInfos()
        {
            var oUndoInputOrderInfos = new SortedList<string, int>();
            foreach (var oInputObject in InputSettings.InputObjects)
            {
                oUndoInputOrderInfos.Add(oInputObject.ObjectID, oInputObject.ZOrder);
            }

            return oUndoInputOrderInfos;
        }


        /// <summary>
        /// Restores ZOrder for objects found in the snapshot; others keep their current value, and
        /// no view refresh happens here.
        /// </summary>
        public void SetZOrder(SortedList<string, int> oUndoInputOrderInfos)
        {
            foreach (var oInputObject in InputSettings.InputObjects)
            {
                if (oUndoInputOrderInfos.ContainsKey(oInputObject.ObjectID))
                {
                    oInputObject.ZOrder = oUndoInputOrderInfos[oInputObject.ObjectID];
                }
            }
        }


        /// <summary>
        /// Run after the selection changes: it updates the selection counter, refreshes the data
        /// panel and then raises SelectedObjectChanged.
        /// </summary>
        public void NotifySelectedObjectChaneged()
        {
            // SetCounter receives both header and column selections and returns the selected
            // objects, whose count drives the data panel.
            var oInputObjects = SelectedObjectCounter.SetCounter(GetSelectedHeaderControls(), GetSelectedColumnControls());
            // The data panel shows an object only when exactly one is selected; zero or several
            // selected objects clear it with null.
            if (IsInputActive)
            {
                if (oInputObjects.Count != 1)
                {
                    ShowDataPanel(null);
                }
                else
                {
                    ShowDataPanel(oInputObjects[0]);
                }
            }

            // The handler is copied to a local first so a subscriber removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            var oHandler = SelectedObjectChanged;
            if (oHandler != null)
            {
                oHandler(this, EventArgs.Empty);
            }
        }

        #endregion


        #region グローバル変数取り込みに関する機能

        /// <summary>入力情報を更新（入力区切りを使っている場合は入力情報を再生成する）</summary>
        public static bool UpdateGlobalInputItems(MLFile oMLFile, string sMLFileBasePath)
        {
            // Follow-up steps run only on success, so a failed regeneration leaves the external
            // file settings and canvas size as they were.
            bool isSuccess = CreateInputItems(oMLFile, sMLFileBasePath);
            if (isSuccess)
            {
                RefreshExternalFileSettingsStatic(oMLFile);
                SetHeaderAreaSizeStatic(oMLFile.InputSettings);
            }
            return isSuccess;
        }


        /// <summary>入力情報を更新（入力区切りを使っている場合は入力情報を再生成する）</summary>
        public bool UpdateGlobalInputItems(ArrayOfInputObject oBackupInputObjects)
        {
            // Returns false without changes when there is no backup to rebuild from.
            if (oBackupInputObjects == null) return false;

            // EnumGetInputItemsMask.All takes every input item from the backup as the source for
            // regeneration.
            var oInputs = oBackupInputObjects.GetInputItems(EnumGetInputItemsMask.All);
            // A new UndoObject is started and passed into CreateGlobalInputItems along with the
            // backup inputs.
            var oUndoObject = UndoObject.Begin(string.Empty);
            bool isSuccess = CreateGlobalInputItems(oUndoObject, oInputs);
            if (isSuccess)
            {
                RefreshExternalFileSettings();
                SetHeaderAreaSize();
            }
            return isSuccess;
        }

        #endregion


        #region クリップボード

        /// <summary>クリップボードにオブジェクトの内容を設定します。</summary>
        private bool SetClipboard(List<InputObject> oObjects)
        {
            try
            {
                // The second argument true asks the clipboard to keep the data after the
                // application exits. Any failure goes to HandleException, and false is returned.
                Clipboard.SetDataObject(oObjects, true);
                return true;
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }

            return false;
        }


        /// <summary>クリップボードからオブジェクトの内容を取得します。</summary>
        private bool GetClipboard(out List<InputObject> oObjects)
        {
            // The out value stays null whenever false is returned.
            oObjects = null;

            try
            {
                var iData = Clipboard.GetDataObject();
                if (iData == null) return false;
                // Returns false without an exception when the clipboard holds nothing of this list
                // type, for example text copied from another program.
                if (!iData.GetDataPresent(typeof(List<InputObject>))) return false;

                var oData = iData.GetData(typeof(List<InputObject>));
                if (oData == null) return false;

                oObjects = oData as List<InputObject>;
                return true;
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }

            return false;
        }

        #endregion


        #region ユーティリティメソッド

        /// <summary>Fontサイズの制限をかける</summary>
        private void LimitFontSize(ref double nFontSize)
        {
            // Keeps font sizes within 1..1638: zero or negative becomes 1 and anything larger
            // becomes 1638, the same bound the font search in SetTextFontSize uses.
            if (nFontSize <= 0)
            {
                nFontSize = 1;
            }
            if (nFontSize > 1638)
            {
                nFontSize = 1638;
            }
        }


        /// <summary>
        /// Allow-list of button operations per file type. Any operation not listed, and any file
        /// type other than Layout or Sort, returns false.
        /// </summary>
        private bool IsValidButtonOperation(EnumFileType eFileType, EnumOperation eOperation)
        {
            // ExcelRead, ExcelSetting and DataClear are also allowed, but only when the current
            // MLFile passes IsFileVersionAtLeast(5, EnumMLFileFormat.MLV6).
            if (eFileType == EnumFileType.Layout)
            {
                switch (eOperation)
                {
                    // 規定の処理のみ許可（この部分はMiscは使われてない）
                    case EnumOperation.Open:
                    case EnumOperation.Print:
                    case EnumOperation.PrintCancel:
                    case EnumOperation.SelectPrinter:
                    case EnumOperation.Preview:
                    case EnumOperation.DataRead:
                    case EnumOperation.FileRead:
                    case EnumOperation.NextPage:
                    case EnumOperation.PreviousPage:
                    case EnumOperation.ListInput:
                    case EnumOperation.SequenceSetting:
                    case EnumOperation.OperationSetting:
                    case EnumOperation.PrintSetting:
                    case EnumOperation.DateTimeSetting:
                    case EnumOperation.ApplicationEnd:
                    case EnumOperation.ImagePrint:
                    case EnumOperation.DataSave:
                    case EnumOperation.FileSave:
                    case EnumOperation.OdbcRead:
                    case EnumOperation.FileSetting:
                    case EnumOperation.OdbcSetting:
                    case EnumOperation.ApplicationRun:
                        return true;
                    case EnumOperation.ExcelRead:
                    case EnumOperation.ExcelSetting:
                    case EnumOperation.DataClear:
                        // The version check reads Manager.File.MLFile, so it depends on the
                        // currently loaded file rather than on a parameter.
                        if (!Manager.File.MLFile.IsFileVersionAtLeast(5, App.EnumMLFileFormat.MLV6)) return false;
                        return true;
                    default:
                        return false;
                }
            }
            else if (eFileType == EnumFileType.Sort)
            {
                // Sort files allow the same set as Layout plus JudgeLayout, with the same version
                // gate for the Excel and DataClear operations.
                switch (eOperation)
                {
                    // 規定の処理のみ許可
                    case EnumOperation.Open:
                    case EnumOperation.Print:
                    case EnumOperation.PrintCancel:
                    case EnumOperation.SelectPrinter:
                    case EnumOperation.Preview:
                    case EnumOperation.DataRead:
                    case EnumOperation.FileRead:
                    case EnumOperation.NextPage:
                    case EnumOperation.PreviousPage:
                    case EnumOperation.ListInput:
                    case EnumOperation.SequenceSetting:
                    case EnumOperation.OperationSetting:
                    case EnumOperation.PrintSetting:
                    case EnumOperation.DateTimeSetting:
                    case EnumOperation.ApplicationEnd:
                    case EnumOperation.ImagePrint:
                    case EnumOperation.DataSave:
                    case EnumOperation.FileSave:

                    case EnumOperation.OdbcRead:
                    case EnumOperation.FileSetting:
                    case EnumOperation.OdbcSetting:

                    case EnumOperation.ApplicationRun:
                    case EnumOperation.JudgeLayout:
                        return true;
                    case EnumOperation.ExcelRead:
                    case EnumOperation.ExcelSetting:

                    case EnumOperation.DataClear:
                        if (!Manager.File.MLFile.IsFileVersionAtLeast(5, App.EnumMLFileFormat.MLV6)) return false;
                        return true;
                    default:
                        return false;
                }
            }

            // Reached only for file types other than Layout and Sort.
            return false;
        }


        #region 入力変数に関するメソッド

        // SetAutoPosition(Input oInput)の静的バージョン
        private static void SetAutoPositionStatic(InputSettings oInputSettings, Input oInput)
        {
            // Places a new input after the last placed item, in bands 50 units tall. It finds the
            // highest band index among the other non-row Inputs and Buttons and the rightmost
            // right edge in that band. The minimum values mark that no such object was found.
            int nMaxY = int.MinValue;
            double nMaxX = double.MinValue;

            foreach (var oIObj in oInputSettings.InputObjects)
            {
                // The input being placed is skipped so its own old position does not count.
                if (!oIObj.Equals(oInput) &&
                    !oIObj.IsRow)
                {
                    if (oIObj.InputObjectType == EnumInputObjectType.Input ||
                        oIObj.InputObjectType == EnumInputObjectType.Button)
                    {
                        // Band index is floor(Y / 50): Y 55 and Y 99 are both band 1.
                        int nPosY = (int)Math.Floor(oIObj.Y / 50d);
                        if (nPosY > nMaxY)
                        {
                            nMaxY = nPosY;
                            nMaxX = oIObj.X + oIObj.Width;
                        }
                        else if (nPosY == nMaxY)
                        {
                            if (oIObj.X + oIObj.Width > nMaxX)
                            {
                                nMaxX = oIObj.X + oIObj.Width;
                            }
                        }
                    }
                }
            }

            double nCanvasW = oInputSettings.DisplaySettings.CanvasW;
            // With no other inputs or buttons, the new one goes at (10, 5), the top-left slot.
            if (nMaxY == int.MinValue)
            {
                oInput.X = 10;
                oInput.Y = 5;
                SetInputObjectSize(oInput);
            }
            else if (nMaxX + 10 + oInput.Width > nCanvasW)
            {
                // The width compared above is the input's width before SetInputObjectSize
                // recomputes it. Example: band 1 with rightmost edge 200 and width 80 gives 290,
                // which on a canvas of 250 moves the input to band 2 at (10, 105).
                nMaxY++;
                oInput.X = 10;
                oInput.Y = nMaxY * 50 + 5;
                SetInputObjectSize(oInput);
            }
            else
            {
                // On a canvas of 500 the same example fits, so the input goes 10 units right of
                // the edge at (210, 55).
                oInput.X = (int)(nMaxX + 10);
                oInput.Y = nMaxY * 50 + 5;
                SetInputObjectSize(oInput);
            }

            // Clamping runs after SetInputObjectSize, so it uses the final size. It keeps the
            // object within 0..9999; a negative coordinate is raised to 0 last.
            if (oInput.X + oInput.Width > 9999)
            {
                oInput.X = 9999 - oInput.Width;
            }
            if (oInput.Y + oInput.Height > 9999)
            {
                oInput.Y = 9999 - oInput.Height;
            }
            if (oInput.X < 0)
            {
                oInput.X = 0;
            }
            if (oInput.Y < 0)
            {
                oInput.Y = 0;
            }
        }

        #endregion


        #region 編集機能に関するメソッド

        private static bool CanTransPriceEditStatic(Input oInput, VariableItem oVariableItem)
        {
            // With the edit display on, only the Price edit type counts, and the variable's own
            // settings are ignored.
            if (oInput.EditDisplaySettings.IsEditDisplay)
            {
                if (oInput.EditDisplaySettings.EditType == EnumEditType.Price)
                {
                    return true;
                }
            }
            else
            {
                // Otherwise, any price-style setting on the variable's edit parameters — tax,
                // comma, price symbol, alignment or zero filling — is enough.
                if (oVariableItem.EditParameter.TaxEditSettings.IsEnabled ||
                    oVariableItem.EditParameter.CommaEdit != Variable.EnumCommaEdit.None ||
                    oVariableItem.EditParameter.PriceSymbolSettings.IsEnabled ||
                    oVariableItem.EditParameter.Alignment != Variable.EnumAlignmentEdit.None ||
                    oVariableItem.EditParameter.ZeroFilling)
                {
                    return true;
                }

                // The input's edit type settings count only when they are PriceSettings; other
                // setting types fall through to false.
                PriceSettings oEditTypeSettings = oInput.EditDisplaySettings.EditTypeSettings as PriceSettings;
                if (oEditTypeSettings != null)
                {
                    if (oEditTypeSettings.TaxEditSettings.IsEnabled ||
                        oEditTypeSettings.CommaEdit != EnumCommaEdit.None ||
                        oEditTypeSettings.PriceSymbolSettings.IsEnabled ||
                        oEditTypeSettings.Alignment != Common.Input.EnumAlignmentEdit.None ||
                        oEditTypeSettings.ZeroFilling)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion


        #region 大きさ調整に関するメソッド

        // 項目オブジェクトのサイズを自動調整(データ、見出し名称、編集後のデータ共)
        private static void AutoSizeInputObjectStatic(Input oInput, bool bIsLimitSize = false)
        {
            // Sizes the item, the name and the edited display before SetInputObjectSize, which
            // runs last once all three part sizes are set. bIsLimitSize, the 300 width cap,
            // applies only to the item and edit-display parts.
            SetInputItemObjectSize(oInput, bIsLimitSize);
            SetInputNameObjectSize(oInput);
            SetInputEditDisplayObjectSize(oInput, bIsLimitSize);
            SetInputObjectSize(oInput);
        }

        #endregion

        #endregion
    }
}
