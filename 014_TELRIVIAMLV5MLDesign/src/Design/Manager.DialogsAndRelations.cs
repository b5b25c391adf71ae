/*
 * Gives the design manager its dialog front ends, layout and object conversion, reactions to
 * changed tables, variables, globals and graphics, undo helpers, and object rotation. The settings
 * dialogs all work the same way: the dialog edits a clone, the caller's reference is replaced only
 * on OK, and failures go to HandleException with a message key and come back as EnumResult.Error.
 * Conversion work is passed to the common design Library along with the printer's fonts, GetString
 * and the current MLFile, and any log lines can then be shown in a ConversionLog dialog. The
 * relation and undo members act on the design objects of m_oDesignFrontView and m_oDesignBackView,
 * and ActiveWorkWindow selects which side they touch. Rotation is wrapped in StartObjectsEditing
 * and CompleteObjectsEditing for the matching side.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.Data.Base;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.Dialog;
using TELRIVIA.MLV5.MLDesign.Design.UI.View;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using EnumOperationMode = TELRIVIA.MLV5.Common.Design.EnumOperationMode;

namespace TELRIVIA.MLV5.MLDesign.Design
{
    public partial class Manager : TELRIVIA.MLV5.Common.Design.ManagerBase
    {
        /// <summary>
        /// 印字位置を指定するダイアログ表示
        /// </summary>
        /// <param name="oOwner">親オブジェクト</param>
        /// <param name="oPrintPositionData">印字位置遷移情報</param>
        /// <returns>命令結果</returns>
        public EnumResult SetMultiPrintPosition(DependencyObject oOwner, ref PrintPositionData oPrintPositionData)
        {
            try
            {
                // The dialog is bound to a copy, so edits made and then cancelled never reach the
                // caller's object. A failure in Clone itself is caught below and returned as
                // Error.
                PrintPositionData oClone = (PrintPositionData)oPrintPositionData.Clone();

                Exception oException;
                // Window.GetWindow finds the window that hosts oOwner, so the dialog is modal to
                // it. The clone becomes the DataContext, which means the dialog's bindings write
                // into the copy.
                SetMultiPrintPosition oDialog = new SetMultiPrintPosition() { Owner = Window.GetWindow(oOwner), DataContext = oClone };
                // The dialog reports failure through its result together with the out exception,
                // not by throwing. The Error branch below therefore needs oException.
                EnumResult eResult = oDialog.ShowDialog(out oException);
                switch (eResult)
                {
                    case EnumResult.OK:
                        {
                            // Only on OK is the ref parameter pointed at the edited clone. The
                            // caller then holds the new instance, and the object it passed in
                            // stays as it was.
                            oPrintPositionData = oClone;
                            break;
                        }
                    // On cancel the caller's reference is left untouched and the clone is dropped.
                    case EnumResult.Cancel:
                        {
                            break;
                        }
                    case EnumResult.Error:
                        {
                            // Reports the dialog's own exception under this method's message key.
                            // The Error result is still returned, so the caller can tell this
                            // apart from a cancel.
                            HandleException("Message.E_SetPrintPosition", oException);
                            break;
                        }
                }

                return eResult;
            }
            catch (Exception ex)
            {
                // This catches anything thrown outside the dialog, such as the clone or the window
                // lookup, and reports it under the same message key as a dialog error.
                HandleException("Message.E_SetPrintPosition", ex);
                return EnumResult.Error;
            }
        }
        /// <summary>
        /// 印字オプション設定を指定するダイアログを表示する
        /// </summary>
        /// <param name="oOwner">親オブジェクト</param>
        /// <param name="oPrinterConditionSettings">印字条件情報</param>
        /// <param name="eMode">印字条件設定ダイアグラム画面モード</param>
        /// <returns>命令結果</returns>
        public EnumResult SetPrintCondition(DependencyObject oOwner, ref PrintConditionSettings oPrinterConditionSettings, SetPrintCondition.EnumMode eMode)
        {
            try
            {
                // This uses the same copy-then-commit scheme as SetMultiPrintPosition, so a
                // cancelled print-condition edit leaves the caller's settings as they were.
                PrintConditionSettings oClone = ((PrintConditionSettings)oPrinterConditionSettings.Clone());

                Exception oException;
                // eMode goes to the dialog's constructor, and the dialog uses it to choose its
                // mode. The data itself still arrives only through DataContext.
                SetPrintCondition oDialog = new SetPrintCondition(eMode) { Owner = Window.GetWindow(oOwner), DataContext = oClone };
                EnumResult eResult = oDialog.ShowDialog(out oException);
                switch (eResult)
                {
                    case EnumResult.OK:
                        {
                            // Replaces the caller's settings reference with the edited copy, and
                            // does so only when the result is OK.
                            oPrinterConditionSettings = oClone;
                            break;
                        }
                    case EnumResult.Cancel:
                        {
                            break;
                        }
                    case EnumResult.Error:
                        {
                            // Dialog failures and exceptions thrown here share the key
                            // Message.E_SetPrintCondition, so the user sees one message for both.
                            HandleException("Message.E_SetPrintCondition", oException);
                            break;
                        }
                }

                return eResult;
            }
            catch (Exception ex)
            {
                HandleException("Message.E_SetPrintCondition", ex);
                return EnumResult.Error;
            }
        }
        /// <summary>
        /// 二次元コードの指定設定するダイアログ表示
        /// </summary>
        /// <param name="sTwoDimensionCodeType">二次元コード種名</param>
        /// <param name="oOwner">親オブジェクト</param>
        /// <param name="oBaseDataMatrixSettings">データマトリクスの指定情報</param>
        /// <returns>命令結果</returns>
        public EnumResult SetDataMatrixSpecify(string sTwoDimensionCodeType, DependencyObject oOwner, ref BaseDataMatrixSettings oBaseDataMatrixSettings)
        {
            try
            {
                // The data-matrix settings are cloned so that the dialog cannot change the
                // caller's instance before OK.
                BaseDataMatrixSettings oClone = (BaseDataMatrixSettings)oBaseDataMatrixSettings.Clone();

                Exception oException;
                // The two-dimensional code type string is passed to the dialog's constructor
                // unchanged. It is not checked or used anywhere else in this method.
                SetDataMatrixSpecify oDialog = new SetDataMatrixSpecify(sTwoDimensionCodeType) { Owner = Window.GetWindow(oOwner), DataContext = oClone };
                EnumResult eResult = oDialog.ShowDialog(out oException);
                switch (eResult)
                {
                    case EnumResult.OK:
                        {
                            // On OK the caller receives the clone, which may carry changes made in
                            // the dialog.
                            oBaseDataMatrixSettings = oClone;
                            break;
                        }
                    case EnumResult.Cancel:
                        {
                            break;
                        }
                    case EnumResult.Error:
                        {
                            HandleException("Message.E_SetDataMatrixSpecify", oException);
                            break;
                        }
                }

                return eResult;
            }
            catch (Exception ex)
            {
                // The Error result is returned for an exception anywhere in this method, including
                // the Clone cast.
                HandleException("Message.E_SetDataMatrixSpecify", ex);
                return EnumResult.Error;
            }
        }
        /// <summary>
        /// 指定フォルダからグラフィックファイルを選択するダイアログ表示
        /// </summary>
        /// <param name="oOwnerWindow">親ウィンドウ</param>
        /// <param name="sFilePath">ファイルパス</param>
        /// <param name="eConvertMethod">画像変換方法</param>
        /// <param name="nSimpleGraphicAdjust">画像補正の調整</param>
        /// <returns>命令結果</returns>
        public EnumResult SelectPasteGraphicFile(Window oOwnerWindow, ref string sFilePath, ref EnumConvertMethod eConvertMethod, out int nSimpleGraphicAdjust)
        {
            // 128 is the value the caller receives whenever no adjustment is chosen. That covers
            // cancel, error, a conversion method other than Simple, a non-GP device, or an adjust
            // dialog that does not return OK.
            nSimpleGraphicAdjust = 128;

            try
            {
                EnumFileReferenceLocation eFileRefLocation;
                // The configured file reference location picks the source: a local open-file
                // dialog or a file taken from the server. A location that is neither of these
                // falls to default and returns Cancel without opening anything.
                TELRIVIA.MLV5.MLDesign.Manager.File.GetFileReferenceLocation(out eFileRefLocation);

                switch (eFileRefLocation)
                {
                    // In the local path, the incoming sFilePath and eConvertMethod preset the
                    // dialog. They are overwritten only when the dialog returns OK.
                    case EnumFileReferenceLocation.Local:   // ファイル参照
                        {
                            // The dialog is built for the paste-graphic purpose and uses the image
                            // file filter from LibUI. Its custom panel is set to image
                            // compensation, so the user can choose a conversion method along with
                            // the file.
                            CustomOpenFileDialog oCustomOpenFileDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectPasteGraphic);
                            oCustomOpenFileDialog.Title = GetString("DialogMessage.InsertGraphicPasteTitle");
                            oCustomOpenFileDialog.FileName = sFilePath;
                            oCustomOpenFileDialog.Filter = LibUI.GetLoadImageFileFilterString();
                            oCustomOpenFileDialog.CustomFuncion = EnumFileDialogCustomFuncion.ImageCompensation;

                            // For any other device type the compensation choice is turned off in
                            // the dialog. The preset value below is still assigned.
                            if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.DeviceType != EnumDeviceType.TelriviaPrinter)
                            {
                                oCustomOpenFileDialog.IsNoImageCompensation = true;
                            }

                            // Maps the caller's conversion method onto the dialog's compensation
                            // option. For example, HalfTone preselects Halftone. Any other value
                            // throws here, the catch turns that into Error, and no dialog appears.
                            switch (eConvertMethod)
                            {
                                case EnumConvertMethod.None:
                                    {
                                        oCustomOpenFileDialog.ImageCompensation = EnumImageCompensation.None;
                                        break;
                                    }
                                case EnumConvertMethod.Simple:
                                    {
                                        oCustomOpenFileDialog.ImageCompensation = EnumImageCompensation.SimpleBinarization;
                                        break;
                                    }
                                case EnumConvertMethod.HalfTone:
                                    {
                                        oCustomOpenFileDialog.ImageCompensation = EnumImageCompensation.Halftone;
                                        break;
                                    }
                                default:
                                    {
                                        throw new InvalidOperationException();
                                    }
                            }

                            // The dialog's own result becomes the method's result, unless the
                            // Simple branch below replaces it.
                            EnumResult eResult = oCustomOpenFileDialog.ShowDialog(oOwnerWindow);
                            if (eResult == EnumResult.OK)
                            {
                                // The path and conversion method are updated together, and only on
                                // OK. Mapping back from compensation to method is the reverse of
                                // the table above.
                                sFilePath = oCustomOpenFileDialog.FileName;
                                switch (oCustomOpenFileDialog.ImageCompensation)
                                {
                                    case EnumImageCompensation.None:
                                        {
                                            eConvertMethod = EnumConvertMethod.None;
                                            break;
                                        }
                                    case EnumImageCompensation.SimpleBinarization:
                                        {
                                            eConvertMethod = EnumConvertMethod.Simple;

                                            // Only for Simple on a GP device is the adjust dialog
                                            // opened, using a temporary Graphic that points at the
                                            // chosen file. The graphic's adjust value is kept only
                                            // if that dialog returns OK.
                                            if (Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                                            {
                                                Common.Design.Data.Graphic oTemp = new Common.Design.Data.Graphic();
                                                oTemp.FileName = sFilePath;
                                                DesignObject oObject = oTemp;

                                                // eResult is reassigned here, so for Simple on this
                                                // device the method returns the adjust dialog's
                                                // result. Cancelling the adjust step returns Cancel
                                                // even though sFilePath and eConvertMethod have
                                                // already changed.
                                                eResult = TELRIVIA.MLV5.MLDesign.Manager.Design.SetGraphicAdjust(oOwnerWindow, ref oObject, true);
                                                if (eResult == EnumResult.OK)
                                                {
                                                    nSimpleGraphicAdjust = oTemp.SimpleGraphicAdjust;
                                                }
                                            }

                                            break;
                                        }
                                    case EnumImageCompensation.Halftone:
                                        {
                                            eConvertMethod = EnumConvertMethod.HalfTone;
                                            break;
                                        }
                                    default:
                                        {
                                            // An unknown compensation value from the dialog
                                            // throws, and the catch below reports it as Error.
                                            throw new InvalidOperationException();
                                        }
                                }
                            }

                            // Returns OK, Cancel or Error from the file dialog, or the adjust
                            // dialog's result in the Simple case described above.
                            return eResult;
                        }
                    case EnumFileReferenceLocation.Server:   // 保存家見ロードサーバ参照
                        {
                            (EnumResult eResult, string sOpenFilePath, string sFile, EnumImageCompensation? eImageCompensation) tResult = TELRIVIA.MLV5.MLDesign.Manager.File.OpenFromServer(EnumFileType.Unknown, true, false);
                            // A server open that does not return OK becomes Cancel, even when it
                            // failed. In that case sFilePath and eConvertMethod are left
                            // unchanged.
                            if (tResult.eResult == EnumResult.OK)
                            {
                                sFilePath = tResult.sOpenFilePath;
                                // eImageCompensation is nullable. If OpenFromServer returns null
                                // here, .Value throws InvalidOperationException, which the catch
                                // reports as Error.
                                switch (tResult.eImageCompensation.Value)
                                {
                                    case EnumImageCompensation.None:
                                        {
                                            eConvertMethod = EnumConvertMethod.None;
                                            break;
                                        }
                                    case EnumImageCompensation.SimpleBinarization:
                                        {
                                            eConvertMethod = EnumConvertMethod.Simple;

                                            if (Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                                            {
                                                Common.Design.Data.Graphic oTempGraphic = new Common.Design.Data.Graphic();
                                                oTempGraphic.FileName = sFilePath;
                                                DesignObject oObject = oTempGraphic;

                                                // Unlike the local path, the adjust dialog's result
                                                // goes into its own variable. It decides only
                                                // whether nSimpleGraphicAdjust is taken from the
                                                // temporary graphic.
                                                EnumResult eResult2 = TELRIVIA.MLV5.MLDesign.Manager.Design.SetGraphicAdjust(oOwnerWindow, ref oObject, true);
                                                if (eResult2 == EnumResult.OK)
                                                {
                                                    nSimpleGraphicAdjust = oTempGraphic.SimpleGraphicAdjust;
                                                }
                                            }

                                            break;
                                        }
                                    case EnumImageCompensation.Halftone:
                                        {
                                            eConvertMethod = EnumConvertMethod.HalfTone;
                                            break;
                                        }
                                    default:
                                        {
                                            throw new InvalidOperationException();
                                        }
                                }

                                // The server path returns OK once a file is chosen, whatever the
                                // adjust dialog returned.
                                return EnumResult.OK;
                            }

                            // Reached when OpenFromServer returns anything but OK.
                            return EnumResult.Cancel;
                        }
                    default:
                        {
                            // Any other reference location returns Cancel, and the ref and out
                            // values keep their starting values.
                            return EnumResult.Cancel;
                        }
                }
            }
            catch (Exception ex)
            {
                HandleException("Message.E_SelectPasteGraphicFile", ex);
                return EnumResult.Error;
            }
        }
        /// <summary>
        /// 画像面積確認
        /// </summary>
        /// <param name="oObject">オブジェクト</param>
        /// <returns>true: 大容量画像</returns>
        public bool CheckLargeImage(DesignObject oObject)
        {
            // Only a Graphic whose ConvertMethod is None can be reported as large. Every other
            // object, and any failure, gives false.
            bool bLargeImage = false;

            if (oObject is Common.Design.Data.Graphic)
            {
                Common.Design.Data.Graphic oGraphic = oObject as Common.Design.Data.Graphic;
                // Converted graphics (Simple or HalfTone) skip the size check altogether.
                if (oGraphic.ConvertMethod == EnumConvertMethod.None)
                {
                    try
                    {
                        byte[] arrPixels;

                        // Builds a bitmap from the stored 32bpp pixel data and its paste
                        // dimensions, then reads the pixels back. The length of the resulting byte
                        // array is what gets measured.
                        arrPixels = LibImage.Get32bppPixelsFromBitmapSource(LibImage.GetBitmapSourceFrom32bppPixels(oGraphic.PastePixelWidth,
                                                                                                                    oGraphic.PastePixelHeight,
                                                                                                                    oGraphic.GraphicData, true),
                                                                            false);

                        if (oGraphic.ConvertMethod == EnumConvertMethod.None
                            && oGraphic.GraphicData != null)
                        {
                            // The threshold is on byte length. At four bytes per 32bpp pixel, a
                            // 1000 by 500 image gives exactly 2,000,000 bytes and counts as large,
                            // while 999 by 500 does not.
                            if (arrPixels.Length >= 2000000)
                            {
                                bLargeImage = true;
                            }
                        }
                    }
                    catch
                    {
                        //処理は飛ばす
                    }
                }
            }

            // Any exception in the conversion is swallowed by the empty catch, and the result
            // stays false.
            return bLargeImage;
        }
        /// <summary>
        /// デザインオブジェクトの変換を行う
        /// </summary>
        /// <param name="oTargetObjects">対象デザインオブジェクトリスト</param>
        /// <param name="nOldDpm">dot/mm</param>
        /// <param name="oNewPrinter">新しいプリンタ情報</param>
        /// <param name="oLog">ログ</param>
        /// <param name="bDeleteRFIDObject">RFIDオブジェクト削除</param>
        public void ConvertDesignObjects(ArrayOfDesignObject oTargetObjects, double nOldDpm, PrinterInfo oNewPrinter, List<string> oLog, out bool bDeleteRFIDObject)
        {
            // The out flag needs a value before the call, and the library's own out argument then
            // replaces it. The result is whatever the library reports about RFID objects being
            // removed.
            bDeleteRFIDObject = false;
            // All conversion work is passed to the shared library. This manager adds the printer's
            // fonts, string lookup, device type and current MLFile, and log lines go into the
            // caller's oLog.
            TELRIVIA.MLV5.Common.Design.Library.ConvertDesignObjects(oTargetObjects, nOldDpm, oNewPrinter, TELRIVIA.MLV5.MLDesign.Manager.Printer.Fonts, GetString, oLog, Settings.DeviceType, TELRIVIA.MLV5.MLDesign.Manager.File.MLFile, out bDeleteRFIDObject);
        }
        /// <summary>
        /// レイアウトを変換する
        /// </summary>
        /// <param name="oDesignSettings">デザインの設定値</param>
        /// <param name="nOldDpm">dot/mm</param>
        /// <param name="bOldBothSide">両面フラグ</param>
        /// <param name="oNewPrinter">新しいプリンタ情報</param>
        /// <param name="oLocalVariables">プリンタドライバ変数</param>
        /// <param name="bShowLog">ログ表示フラグ</param>
        /// <param name="bUseDesignSettings">デザイン設定値参照フラグ</param>
        public void ConvertLayoutParameter(DesignSettings oDesignSettings, double nOldDpm, bool bOldBothSide, PrinterInfo oNewPrinter, ArrayOfVariable oLocalVariables, bool bShowLog, bool bUseDesignSettings = false)
        {
            List<string> oLog = null;

            // The sheet height and width are read before the layout conversion runs, so the size
            // recalculation below starts from the values that were in the settings beforehand.
            decimal nSheetHeight = oDesignSettings.SheetSettings.SheetHeight;
            decimal nSheetWidth = oDesignSettings.SheetSettings.SheetWidth;
            // oLog starts as null and is passed by ref, so the library provides the list that
            // collects conversion messages. Both true flags and the false flag are passed through
            // unchanged.
            TELRIVIA.MLV5.Common.Design.Library.ConvertLayoutParameter(oDesignSettings, nOldDpm, bOldBothSide, oNewPrinter, TELRIVIA.MLV5.MLDesign.Manager.Printer.Fonts, TELRIVIA.MLV5.MLDesign.Manager.Input.GetInputSettings(), true, true, GetString, oLocalVariables, false, TELRIVIA.MLV5.MLDesign.Manager.File.MLFile, ref oLog);

            // レイアウト情報変換後の条件で、実サイズ自動調整を実行する。
            TELRIVIA.MLV5.Common.Design.Library.ConvertMultipleSizeRecalc(oDesignSettings, oNewPrinter.Device.Dot2MM(nSheetWidth), oNewPrinter.Device.Dot2MM(nSheetHeight), oNewPrinter.Device.Dpm, GetString, ref oLog);

            // The log dialog appears only when the caller asks for it and at least one message was
            // recorded. Its result and out exception are ignored.
            if (bShowLog && oLog.Count > 0)
            {
                Exception ex;
                // With bUseDesignSettings, the log dialog also receives the converted design
                // settings. Otherwise it gets only the messages.
                ConversionLog oDialog = bUseDesignSettings ? new UI.Dialog.ConversionLog(oLog, oDesignSettings) : new UI.Dialog.ConversionLog(oLog);

                oDialog.ShowDialog(out ex);
            }
        }
        /// <summary>
        /// レイアウトを変換する
        /// </summary>
        /// <param name="oDesignSettings">デザインの設定値</param>
        /// <param name="nOldDpm">dot/mm</param>
        /// <param name="bOldBothSide">両面フラグ</param>
        /// <param name="oNewPrinter">新しいプリンタ情報</param>
        /// <param name="oNewPrinterSettings">プリンタドライバ</param>
        /// <param name="oVariables">プリンタドライバ変数</param>
        /// <param name="bShowLog">ログ表示フラグ</param>
        public void ConvertPrinterDriverLayoutParameter(DesignSettings oDesignSettings, double nOldDpm, bool bOldBothSide, PrinterInfo oNewPrinter, PrinterSettings oNewPrinterSettings, ArrayOfVariable oVariables, bool bShowLog = true, bool bConvertPrintOffset = true)
        {
            List<string> oLog = null;

            // The recalculation uses the printable area, which is the sheet less its margins. For
            // example, a 100 by 60 sheet with 5 on every side gives 90 by 50.
            decimal nSheetHeight = oDesignSettings.SheetSettings.SheetHeight - oDesignSettings.PrintDetailSettings.MarginTop - oDesignSettings.PrintDetailSettings.MarginBottom;
            decimal nSheetWidth = oDesignSettings.SheetSettings.SheetWidth - oDesignSettings.PrintDetailSettings.MarginLeft - oDesignSettings.PrintDetailSettings.MarginRight;

            // The driver's resolution is in dots per inch, and dividing by 25.4 mm per inch gives
            // dots per millimetre to two places. For example, 300 / 25.4 = 11.811, which rounds to
            // 11.81.
            double nDpm = Math.Round(oNewPrinterSettings.DefaultPageSettings.PrinterResolution.X / 25.4, 2);

            // The new dots-per-millimetre value is stored for this driver name before the layout
            // conversion runs.
            TELRIVIA.MLV5.MLDesign.Manager.Printer.UpdatePrinterDriverDpm(oNewPrinterSettings.PrinterName, nDpm);

            // bConvertPrintOffset is passed straight to the library. As in ConvertLayoutParameter,
            // the library fills the log through the null oLog passed by ref.
            TELRIVIA.MLV5.Common.Design.Library.ConvertPrinterDriverLayoutParameter(oDesignSettings, nOldDpm, bOldBothSide, oNewPrinter, oNewPrinterSettings, TELRIVIA.MLV5.MLDesign.Manager.Printer.Fonts, true, GetString, oVariables, false, TELRIVIA.MLV5.MLDesign.Manager.File.MLFile, ref oLog, bConvertPrintOffset);

            // The driver information in the design is replaced only when the design's printer
            // model differs from the selected driver's name. If it is the same printer, the
            // settings are left as the conversion produced them.
            if (oDesignSettings.PrinterModel != oNewPrinterSettings.PrinterName)
            {
                oDesignSettings.UpdatePrinterDriver(oNewPrinterSettings, TELRIVIA.MLV5.MLDesign.Manager.Printer.GetDriverName(oNewPrinterSettings.PrinterName), false);
            }

            // レイアウト情報変換後の条件で、実サイズ自動調整を実行する。
            TELRIVIA.MLV5.Common.Design.Library.ConvertMultipleSizeRecalc(oDesignSettings, nSheetWidth, nSheetHeight, nDpm, GetString, ref oLog);

            // bShowLog defaults to true here, so callers that leave it out see the log whenever it
            // has entries.
            if (bShowLog && oLog.Count > 0)
            {
                Exception ex;
                ConversionLog oDialog = new UI.Dialog.ConversionLog(oLog);
                oDialog.ShowDialog(out ex);
            }
        }
        /// <summary>
        /// RFID変数を削除する
        /// </summary>
        /// <param name="oLocalVariables">プリンタドライバ変数</param>
        /// <param name="oPrinterInfo">プリンタ情報</param>
        /// <param name="bCheckPrinter">プリンタをチェックする</param>
        /// <param name="bForceRemove">変数を削除する</param>
        public void RemoveRFIDVariable(ArrayOfVariable oLocalVariables, PrinterInfo oPrinterInfo, bool bCheckPrinter, bool bForceRemove = false)
        {
            // プリンターの設定変更時にRFID情報変数を削除する
            if (((bCheckPrinter && (!oPrinterInfo.RfidCommand.Exist || !oPrinterInfo.RfidCommand.UHFSupport)) || bForceRemove) && oLocalVariables != null && oLocalVariables.Count() > 0)
            {
                // Reached when a printer check is requested and the printer lacks an RFID command
                // or UHF support, or when removal is forced, and only when the list has items.
                // oPrinterInfo is read only if bCheckPrinter is true, because of short-circuit
                // evaluation.
                List<VariableItem> oRemoveTarget = new List<VariableItem>();

                // RFID variables are gathered into a separate list first, so oLocalVariables is
                // not changed while it is being enumerated here.
                foreach (VariableItem oVariableItem in oLocalVariables)
                {
                    if (oVariableItem.Type == EnumVariableType.RFID)
                    {
                        oRemoveTarget.Add(oVariableItem);
                    }
                }

                // The gathered RFID variables are removed through the variable manager, not from
                // oLocalVariables directly. An empty list is passed on unchanged when there are no
                // RFID variables.
                TELRIVIA.MLV5.MLDesign.Manager.Variable.RemoveVariableVersionCompatible(oRemoveTarget);
            }
        }

        /// <summary>
        /// 貼付けを実行する
        /// </summary>
        /// <param name="bIsBackSheet">表面・裏面</param>
        /// <param name="oParameter">貼付けパラメータ</param>
        public void DesignViewPasteHereExecute(bool bIsBackSheet, object oParameter)
        {
            bool bLargeImage = false;
            // The paste goes to the canvas of the back or front design view. That canvas reports
            // through the out flag whether the pasted content was a large image.
            if (bIsBackSheet)
            {
                m_oDesignBackView.cnvDesign.PasteHereExecuted(oParameter, out bLargeImage);
            }
            else
            {
                m_oDesignFrontView.cnvDesign.PasteHereExecuted(oParameter, out bLargeImage);
            }

            // The warning is shown after the paste has finished, and the paste is kept whether or
            // not it is shown.
            if (bLargeImage)
            {
                //カラー大容量画像メッセージ
                MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.MLDesign.Manager.Design.GetString("Message.InsertLargeColorGraphic"), MessageBoxButton.OK, null, "#AppName#");
            }
        }

        #region リレーション

        /// <summary>
        /// テーブル依存の参照変更を画面情報に反映させる
        /// </summary>
        /// <param name="sOldName">旧テーブル名</param>
        /// <param name="sNewName">新テーブル名</param>
        /// <param name="oBufferItem">編集データ</param>
        public void CheckTableChanged(string sOldName, string sNewName, BufferItem oBufferItem)
        {
            // Both the old and the new table name go to the shared relation handler, together with
            // the caller's buffer item.
            RelationCheckTableChanged(sOldName, sNewName, oBufferItem);
        }

        /// <summary>
        /// テーブル依存の参照追加を画面情報に反映させる
        /// </summary>
        /// <param name="oAddedNameList">テーブル名リスト</param>
        /// <param name="oBufferItem">編集データ</param>
        public void CheckTableAdded(List<string> oAddedNameList, BufferItem oBufferItem)
        {
            // Each added table name goes through the same handler as a rename, with null as the
            // new name. No buffer item is passed, whatever oBufferItem holds.
            foreach (string sAddedName in oAddedNameList)
            {
                RelationCheckTableChanged(sAddedName, null, null);
            }
        }

        /// <summary>
        /// テーブル依存の参照削除を画面情報に反映させる
        /// </summary>
        /// <param name="oRemovedNameList">テーブル名リスト</param>
        /// <param name="oBufferItem">編集データ</param>
        public void CheckTableRemoved(List<string> oRemovedNameList, BufferItem oBufferItem)
        {
            foreach (string sRemovedName in oRemovedNameList)
            {
                // A removal is sent as a rename to null, and the caller's buffer item is passed
                // along.
                RelationCheckTableChanged(sRemovedName, null, oBufferItem);
            }
        }

        /// <summary>
        /// Variable依存の参照削除を画面情報に反映させる
        /// </summary>
        /// <param name="oVariableNumberList">変数番号リスト</param>
        /// <param name="oBufferItem">編集データ</param>
        public void VariableChanged(List<VariableNumber> oVariableNumberList, BufferItem oBufferItem)
        {
            // Any exception is reported under the variable-relation key and then swallowed.
            // Objects refreshed before the failure stay refreshed, and nothing is merged into the
            // buffer.
            try
            {
                // One undo collector is made for each side, with true for the front and false for
                // the back. Both use the EditProperty mode, and they are filled only when a buffer
                // item is supplied.
                DesignUndoBufferInfo oDesignUndoBufferInfoFront = UndoBufferInfo(true, EnumOperationMode.EditProperty);
                DesignUndoBufferInfo oDesignUndoBufferInfoBack = UndoBufferInfo(false, EnumOperationMode.EditProperty);

                //表面
                if (DesignFrontView.ViewModel.DesignObjects != null)
                {
                    // Only objects that refer to at least one local or global variable number are
                    // touched. All other objects are skipped.
                    foreach (DesignObject oObject in DesignFrontView.ViewModel.DesignObjects)
                    {
                        //置き換えあり
                        if (oObject.GetLocalVariableNumbers().Count() > 0
                            || oObject.GetGlobalVariableNumbers().Count() > 0)
                        {
                            // Each object is recorded at its index in the view before UpdateShape
                            // runs, so the undo data holds its state from before the refresh.
                            if (oBufferItem != null)
                            {
                                oDesignUndoBufferInfoFront.Add(DesignFrontView.ViewModel.DesignObjects.IndexOf(oObject), oObject);
                            }

                            //オブジェクト更新
                            oObject.UpdateShape();
                            // The shape is rebuilt first and then told that its variables changed.
                            // This order is the same for both sides.
                            oObject.VariableChanged();

                            // On the front side an RFID object with UHF band settings also
                            // refreshes those settings. The back loop has no such step.
                            if (oObject is Rfid)
                            {
                                Rfid oRfid = oObject as Rfid;
                                if (oRfid.CommunicationBandSettings is UHFSettings)
                                {
                                    (oRfid.CommunicationBandSettings as UHFSettings).VariableChanged();
                                }
                            }
                        }
                    }
                }

                //裏面
                if (DesignBackView.ViewModel.DesignObjects != null)
                {
                    // The back view is handled the same way as the front, with its own undo
                    // collector.
                    foreach (DesignObject oObject in DesignBackView.ViewModel.DesignObjects)
                    {
                        //置き換えあり
                        if (oObject.GetLocalVariableNumbers().Count() > 0
                            || oObject.GetGlobalVariableNumbers().Count() > 0)
                        {
                            if (oBufferItem != null)
                            {
                                oDesignUndoBufferInfoBack.Add(DesignBackView.ViewModel.DesignObjects.IndexOf(oObject), oObject);
                            }

                            //オブジェクト更新
                            oObject.UpdateShape();
                            oObject.VariableChanged();
                        }
                    }
                }

                //バッファへの登録
                if (oBufferItem != null)
                {
                    // Each side's collector becomes its own buffer item, and the undo entries are
                    // read from it under that item's function name.
                    BufferItem oBufferItemFront = oDesignUndoBufferInfoFront.CreateBufferItems();
                    BufferItem oBufferItemBack = oDesignUndoBufferInfoBack.CreateBufferItems();
                    List<object> oUndoDataFront = oBufferItemFront.GetFunctionItems(oBufferItemFront.FunctionName);
                    List<object> oUndoDataBack = oBufferItemBack.GetFunctionItems(oBufferItemBack.FunctionName);

                    // A side's entries are copied into the caller's buffer only if that side
                    // recorded something. When no object referred to a variable, oBufferItem is
                    // left unchanged.
                    if (oUndoDataFront.Count > 0)
                    {
                        oBufferItem.SetBufferItems(oBufferItemFront.FunctionName, oUndoDataFront);
                    }

                    if (oUndoDataBack.Count > 0)
                    {
                        oBufferItem.SetBufferItems(oBufferItemBack.FunctionName, oUndoDataBack);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException("Message.E_RelationVariableChanged", ex);
            }
        }

        /// <summary>
        /// Global依存の参照削除を画面情報に反映させる
        /// </summary>
        public void GlobalChanged()
        {
            // Both collections stay null if GetVariables throws. The refresh below still runs and
            // passes those nulls to UpdateVariableSetting.
            ArrayOfVariable oLocalVariables = null;
            ArrayOfVariable oGlobalVariables = null;

            try
            {
                // If fetching the variables fails, the objects below are still refreshed,
                // and null collections are passed to UpdateVariableSetting.
                oLocalVariables = TELRIVIA.MLV5.MLDesign.Manager.Variable.GetVariables(EnumVariableReference.Local);
                oGlobalVariables = TELRIVIA.MLV5.MLDesign.Manager.Variable.GetVariables(EnumVariableReference.Global);
            }
            catch
            {
                //処理を飛ばす
            }

            //表面
            if (DesignFrontView != null && DesignFrontView.ViewModel != null && DesignFrontView.ViewModel.DesignObjects != null)
            {
                foreach (DesignObject oObject in DesignFrontView.ViewModel.DesignObjects)
                {
                    // Only objects that report a global information reference are rebuilt. Each
                    // one gets a new shape first and then the current local and global variables.
                    if (oObject.HasGlobalInfoReference)
                    {
                        oObject.UpdateShape();
                        oObject.UpdateVariableSetting(oLocalVariables, oGlobalVariables);
                    }
                }
            }

            //裏面
            if (DesignBackView != null && DesignBackView.ViewModel != null && DesignBackView.ViewModel.DesignObjects != null)
            {
                // The back side is refreshed by the same rule as the front.
                foreach (DesignObject oObject in DesignBackView.ViewModel.DesignObjects)
                {
                    if (oObject.HasGlobalInfoReference)
                    {
                        oObject.UpdateShape();
                        oObject.UpdateVariableSetting(oLocalVariables, oGlobalVariables);
                    }
                }
            }
        }

        /// <summary>
        /// グラフィック依存の参照変更を画面情報に反映させる
        /// </summary>
        /// <param name="sOldName">旧グラフィック名</param>
        /// <param name="sNewName">新グラフィック名</param>
        /// <param name="oBufferItem">編集データ</param>
        public void GraphicChanged(string sOldName, string sNewName, BufferItem oBufferItem)
        {
            // The old and new graphic names, and the buffer item, go to the shared graphic
            // relation handler.
            RelationGraphicChanged(sOldName, sNewName, oBufferItem);
        }

        /// <summary>
        /// グラフィック依存の参照追加を画面情報に反映させる
        /// </summary>
        /// <param name="oAddedNameList">グラフィック名リスト</param>
        /// <param name="oBufferItem">編集データ</param>
        public void GraphicAdded(List<string> oAddedNameList, BufferItem oBufferItem)
        {
            foreach (string sAddedName in oAddedNameList)
            {
                // Each added graphic is sent with null as its new name, and the caller's buffer
                // item is passed along.
                RelationGraphicChanged(sAddedName, null, oBufferItem);
            }
        }

        /// <summary>
        /// グラフィック依存の参照削除を画面情報に反映させる
        /// </summary>
        /// <param name="oRemovedNameList">グラフィック名リスト</param>
        /// <param name="oBufferItem">編集データ</param>
        public void GraphicRemoved(List<string> oRemovedNameList, BufferItem oBufferItem)
        {
            foreach (string sRemovedName in oRemovedNameList)
            {
                // Removal sends an empty string as the new name, while additions send null, so the
                // handler receives different values for the two cases.
                RelationGraphicChanged(sRemovedName, "", oBufferItem);
            }
        }

        #endregion

        #region RFID

        /// <summary>
        /// RFID領域を挿入する
        /// </summary>
        public void InsertRFIDObject(SheetSettings oSheetSettings, bool bIsCreateLayout = false, EnumICChip eICChip = EnumICChip.None)
        {
            // The RFID area always goes into the front view, and the view model does the
            // insertion.
            DesignFrontView.ViewModel.InsertRFIDObject(oSheetSettings, bIsCreateLayout, eICChip);
        }

        /// <summary>
        /// RFID領域を削除する
        /// </summary>
        /// <param name="oDesignObjects">削除対象オブジェクト</param>
        public void DeleteRFIDObject(ArrayOfDesignObject oDesignObjects)
        {
            // Does nothing for a null or empty collection.
            if (oDesignObjects == null || oDesignObjects.Count <= 0)
            {
                return;
            }

            // Enumerates a snapshot, so removing items from oDesignObjects does not change the
            // sequence being walked. For example, objects A, Rfid1, B, Rfid2 leave A and B.
            List<DesignObject> oDesignObjectList = oDesignObjects.ToList<DesignObject>();

            foreach (DesignObject oDesignObject in oDesignObjectList)
            {
                // Objects are chosen by their ObjectType, not by their runtime class. Every object
                // of that type is removed.
                if (oDesignObject.ObjectType == EnumObjectType.Rfid)
                {
                    oDesignObjects.Remove(oDesignObject);
                }
            }
        }

        #endregion RFID

        #region UndoRedo

        /// <summary>
        /// Undo用のデータ情報を生成する
        /// </summary>
        /// <param name="bIsFrontSheet">表面フラグ</param>
        /// <param name="eOperationMode">Undo用のモード情報</param>
        /// <returns>登録用データ</returns>
        public DesignUndoBufferInfo UndoBufferInfo(bool bIsFrontSheet, EnumOperationMode eOperationMode)
        {
            // A new, empty collector bound to one side and one operation mode. Nothing is
            // registered until Regist is called on it.
            return new DesignUndoBufferInfo(bIsFrontSheet, eOperationMode);
        }

        /// <summary>
        /// レイアウト情報用のバッファ情報を取得
        /// </summary>
        /// <param name="oUndoRedoObject">バッファ情報</param>
        /// <returns>データ情報</returns>
        public DesignUndoBufferInfo UndoBufferLayoutSettings(object oUndoRedoObject)
        {
            // Layout-settings collectors are not tied to a sheet side and carry the given object
            // as their data.
            return new DesignUndoBufferInfo(EnumOperationMode.LayoutSettings, oUndoRedoObject);
        }

        /// <summary>
        /// バッファへの登録
        /// </summary>
        /// <param name="bIsFrontSheet">表面フラグ</param>
        /// <param name="eOperationMode">操作モード</param>
        /// <param name="iObjectIndex">移動対象index</param>
        /// <param name="oRegistObject">登録情報</param>
        /// <param name="dictRegistObjects">登録情報</param>
        public void RegistUndoBuffer(bool bIsFrontSheet, EnumOperationMode eOperationMode, int iObjectIndex, DesignObject oRegistObject, Dictionary<int, DesignObject> dictRegistObjects)
        {
            // Records one object at its index plus any extra entries, and registers them together
            // as a single undo step.
            DesignUndoBufferInfo oUndoBufferInfo = new DesignUndoBufferInfo(bIsFrontSheet, eOperationMode);
            oUndoBufferInfo.Add(iObjectIndex, oRegistObject);

            // dictRegistObjects must not be null. An empty dictionary records only the single
            // object, and each entry's key is used as that object's index.
            if (dictRegistObjects.Count > 0)
            {
                foreach (KeyValuePair<int, DesignObject> oItem in dictRegistObjects)
                {
                    oUndoBufferInfo.Add(oItem.Key, oItem.Value);
                }
            }

            // Registration happens here, so this helper needs no follow-up call, unlike
            // RegistSelectedObjectUndoReady.
            oUndoBufferInfo.Regist();
        }

        /// <summary>
        /// 選択オブジェクトが変更される前に、選択オブジェクトを登録する
        /// </summary>
        public DesignUndoBufferInfo RegistSelectedObjectUndoReady()
        {
            DesignUndoBufferInfo oDesignUndoBufferInfo;

            // The flag starts false, so every window other than Design and Table, back windows
            // included, is treated as the back side.
            bool bIsFrontSheet = false;
            ArrayOfDesignObject oOwner;
            ArrayOfDesignObject oSelectedObjects;
            ArrayOfDesignGroup oDesignGroup;
            // The Design and Table work windows read the front view's objects, selection and
            // groups, and every other work window reads the back view's.
            if (TELRIVIA.MLV5.MLDesign.Manager.Window.ActiveWorkWindow == TELRIVIA.MLV5.MLDesign.Windows.EnumWorkWindow.Design
                || TELRIVIA.MLV5.MLDesign.Manager.Window.ActiveWorkWindow == TELRIVIA.MLV5.MLDesign.Windows.EnumWorkWindow.Table)
            {
                bIsFrontSheet = true;
                oOwner = m_oDesignFrontView.ViewModel.DesignObjects;
                oSelectedObjects = m_oDesignFrontView.ViewModel.SelectedObjectsWithGroup;
                oDesignGroup = m_oDesignFrontView.ViewModel.DesignGroup;

            }
            else
            {
                oOwner = m_oDesignBackView.ViewModel.DesignObjects;
                oSelectedObjects = m_oDesignBackView.ViewModel.SelectedObjectsWithGroup;
                oDesignGroup = m_oDesignBackView.ViewModel.DesignGroup;
            }

            // Nothing is registered here. The filled collector is returned, so the state before
            // the change is captured first and the caller registers it later.
            oDesignUndoBufferInfo = UndoBufferInfo(bIsFrontSheet, EnumOperationMode.EditProperty);

            int iObjectIndex = -1;

            foreach (DesignObject oItem in oSelectedObjects)
            {
                // Selected objects are flagged as not related, while the related objects added
                // below are flagged true, so undo and redo can tell the two apart.
                oItem.UndoRedoRelativeRelationObject = false;

                // The index comes from the side's full object list. It is stored even if it is -1,
                // unlike related objects, which are skipped when missing.
                iObjectIndex = oOwner.IndexOf(oItem);
                oDesignUndoBufferInfo.Add(iObjectIndex, oItem);

                //グループ情報を参照変更前に保存
                DesignGroupItem oGroupItem;
                // The group containing the object is saved as well, so undo can restore group
                // membership as it was before the reference changed.
                if (oDesignGroup.ContainsGroup(oItem.Name, out oGroupItem))
                {
                    oDesignUndoBufferInfo.Add(oGroupItem);
                }

                // Related objects are gathered only when the sheet is a variable label.
                if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.SheetSettings.IsVariableLabel)
                {
                    //関連オブジェクト取得
                    foreach (DesignObject oRelativeObject in oOwner.GetAllRelativeRelationObjects(oItem.Name))
                    {
                        iObjectIndex = oOwner.IndexOf(oRelativeObject);
                        // Related objects that are not in the owner list are left out.
                        if (iObjectIndex != -1)
                        {
                            oRelativeObject.UndoRedoRelativeRelationObject = true;
                            oDesignUndoBufferInfo.Add(iObjectIndex, oRelativeObject);
                        }
                    }
                }
            }

            // The result holds each selected object, its group if any, and on variable labels its
            // related objects.
            return oDesignUndoBufferInfo;
        }

        #endregion

        #region コンテキスト

        /// <summary>
        /// オブジェクトを回転する
        /// </summary>
        /// <param name="eRotation">回転角度</param>
        public void ArrangeRotate(EnumRotation eRotation)
        {
            ArrayOfAreaShape oTargetAreaShape = null;
            // The active work window picks the side. Editing is started for that side before the
            // shapes are read, so the rotation falls inside one edit session.
            switch (TELRIVIA.MLV5.MLDesign.Manager.Window.ActiveWorkWindow)
            {
                case Windows.EnumWorkWindow.Design:
                case Windows.EnumWorkWindow.Table:
                    {
                        TELRIVIA.MLV5.MLDesign.Manager.Design.StartObjectsEditing(true);
                        oTargetAreaShape = m_oDesignFrontView.ViewModel.AreaSelectedShapesWithGroup;
                        break;
                    }
                case Windows.EnumWorkWindow.DesignBack:
                case Windows.EnumWorkWindow.TableBack:
                    {
                        TELRIVIA.MLV5.MLDesign.Manager.Design.StartObjectsEditing(false);
                        oTargetAreaShape = m_oDesignBackView.ViewModel.AreaSelectedShapesWithGroup;
                        break;
                    }
            }

            // For any other work window there is no target, so nothing is rotated and no edit
            // session is started or completed.
            if (oTargetAreaShape != null)
            {
                // Each case applies an absolute rotation to the whole selection, groups included.
                // A value outside the four listed cases rotates nothing, but the edit session
                // below is still completed.
                switch (eRotation)
                {
                    case EnumRotation.Rotation0:
                        {
                            oTargetAreaShape.UpdateRotate0();
                            break;
                        }
                    case EnumRotation.Rotation90:
                        {
                            oTargetAreaShape.UpdateRotate90();
                            break;
                        }
                    case EnumRotation.Rotation180:
                        {
                            oTargetAreaShape.UpdateRotate180();
                            break;
                        }
                    case EnumRotation.Rotation270:
                        {
                            oTargetAreaShape.UpdateRotate270();
                            break;
                        }
                }
            }

            // The switch is repeated so that the edit session is completed for the same side it
            // was started on, with true as the second argument in both cases.
            switch (TELRIVIA.MLV5.MLDesign.Manager.Window.ActiveWorkWindow)
            {
                case Windows.EnumWorkWindow.Design:
                case Windows.EnumWorkWindow.Table:
                    {
                        TELRIVIA.MLV5.MLDesign.Manager.Design.CompleteObjectsEditing(true, true);
                        break;
                    }
                case Windows.EnumWorkWindow.DesignBack:
                case Windows.EnumWorkWindow.TableBack:
                    {
                        TELRIVIA.MLV5.MLDesign.Manager.Design.CompleteObjectsEditing(false, true);
                        break;
                    }
            }
        }

        #endregion

    }
}
