/*
 * Connects the preset-print application's loaded file to the shared input manager and drives the
 * print-operation dialog. UpdateInputSettings pulls the input settings from the file held by the
 * file manager. SetLayoutPrintAction and SetSortPrintAction read the path and file object from
 * that same file manager and pass them to SetPrintAction, which shows the dialog and, on OK,
 * stores the edited print settings back into the file object. The layout and sort paths then mark
 * the file as being edited, while the sorted-layout path opens a separate sorted layout, saves it
 * and records it as the referenced file. Exceptions are reported through HandleException and
 * returned as Error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace TELRIVIA.MLV5.MLPresetPrint.Input
{
    /// <summary>
    /// 入力画面管理クラス
    /// </summary>
    public class Manager : Common.Input.ManagerBase
    {
        #region Public Methods

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            // IsInitialized stays false until Initialize succeeds, so callers can tell a
            // constructed manager from a ready one.
            this.IsInitialized = false;
        }

        /// <summary>
        /// 入力マネージャの初期処理
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>実行結果（true：成功　false：失敗）</returns>
        public override bool Initialize(out string sError)
        {
            // The base class does the shared setup and fills sError; if it fails, this manager
            // stays uninitialized and false is passed straight back.
            if (false == base.Initialize(out sError))
            {
                return false;
            }

            this.IsInitialized = true;
            return true;
        }

        /// <summary>
        /// 入力設定の更新
        /// </summary>
        public void UpdateInputSettings()
        {
            // The ?. makes InputSettings null when no file is loaded instead of throwing; the
            // items built next are derived from whatever was assigned here.
            this.InputSettings = MLPresetPrint.Manager.File.MLFile?.InputSettings;
            this.CreateInputValueNotifiedItems();
            // A fresh stack drops any notifications queued against the previous settings, so none
            // are replayed on the newly loaded file.
            this.NotifyingInputValueItems = new Stack<Common.Input.Data.InputData.NotifyingInfo>();
        }

        /// <summary>
        /// レイアウト印刷を設定する。
        /// </summary>
        /// <returns>設定結果（EnumResult）</returns>
        public EnumResult SetLayoutPrintAction()
        {
            // The loaded file's type chooses the route: a plain layout is printed from the open
            // file, and a sort file goes through a separately opened sorted layout.
            switch (MLPresetPrint.Manager.File.FileType)
            {
                // レイアウト
                case EnumFileType.Layout:
                    return this.SetCurrentLayoutPrintAction();

                // ソート済みレイアウト
                case EnumFileType.Sort:
                    return this.SetSortedLayoutPrintAction();
            }

            // Any other file type returns Error without showing the dialog.
            return EnumResult.Error;
        }

        /// <summary>
        /// ソート印刷を設定する。
        /// </summary>
        /// <returns>設定結果（EnumResult）</returns>
        public EnumResult SetSortPrintAction()
        {
            try
            {
                string sMLPath = MLPresetPrint.Manager.File.FilePath;
                Common.File.Data.MLFile oMLFile = MLPresetPrint.Manager.File.MLFile;

                // 印刷操作設定
                EnumResult eResult = this.SetPrintAction(Common.Input.EnumSetPrintActionType.MLPresetSort, sMLPath, oMLFile);
                if (eResult != EnumResult.OK)
                {
                    return eResult;
                }

                // This runs only after the dialog returned OK and the settings were written back,
                // so a cancelled dialog leaves the editing flag untouched.
                MLPresetPrint.Manager.File.UpdateIsEditingMLFile();
                return EnumResult.OK;
            }
            catch (Exception oEx)
            {
                // Exceptions from the file manager or the dialog are reported through the base
                // handler, and the caller sees only Error.
                this.HandleException(oEx, true);
                return EnumResult.Error;
            }
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// 現在のレイアウトを印刷する。
        /// </summary>
        /// <returns>設定結果（EnumResult）</returns>
        private EnumResult SetCurrentLayoutPrintAction()
        {
            try
            {
                string sMLPath = MLPresetPrint.Manager.File.FilePath;
                Common.File.Data.MLFile oMLFile = MLPresetPrint.Manager.File.MLFile;

                // 印刷操作設定
                EnumResult eResult = this.SetPrintAction(Common.Input.EnumSetPrintActionType.MLPresetLayout, sMLPath, oMLFile);
                if (eResult != EnumResult.OK)
                {
                    return eResult;
                }

                // As in the sort path, the file is marked as edited only after an OK result.
                MLPresetPrint.Manager.File.UpdateIsEditingMLFile();
                return EnumResult.OK;
            }
            catch (Exception oEx)
            {
                this.HandleException(oEx, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// ソート済みレイアウトを印刷する。
        /// </summary>
        /// <returns>設定結果（EnumResult）</returns>
        private EnumResult SetSortedLayoutPrintAction()
        {
            // The stream and its dispose flag are declared outside the try so the finally block
            // can close the stream on every exit, including early returns and exceptions.
            FileStream oFileStream = null;
            // Starts as true; OpenSortedLayout overwrites it to say whether this method owns the
            // stream it hands back.
            bool bAllowDisposeFileStream = true;
            try
            {
                // ソート済みレイアウトを開く
                string sMLPath;
                Common.File.Data.MLFile oMLFile;
                // Returns the sorted layout's own path, an open stream, the ownership flag and the
                // parsed file object. On a non-OK result this method returns early, and the
                // finally block still closes any stream it owns.
                EnumResult eResult = MLPresetPrint.Manager.File.OpenSortedLayout(out sMLPath, out oFileStream, out bAllowDisposeFileStream, out oMLFile);
                if (eResult != EnumResult.OK)
                {
                    return eResult;
                }

                // 印刷操作設定
                eResult = this.SetPrintAction(Common.Input.EnumSetPrintActionType.MLPresetSortedLayout, sMLPath, oMLFile);
                if (eResult != EnumResult.OK)
                {
                    return eResult;
                }

                // ソート済みレイアウトを保存する。
                eResult = MLPresetPrint.Manager.File.SaveSortedLayout(sMLPath, oFileStream, oMLFile);
                if (eResult != EnumResult.OK)
                {
                    return eResult;
                }

                // Only after a successful save is the sorted layout registered as the referenced
                // file; a cancelled dialog or a failed save returns before SetReferFile is
                // reached.
                MLPresetPrint.Manager.File.SetReferFile(sMLPath, oMLFile);
                return eResult;
            }
            catch (Exception oEx)
            {
                this.HandleException(oEx, true);
                return EnumResult.Error;
            }
            finally
            {
                // When OpenSortedLayout reports that it did not hand over ownership, the stream is
                // left open here.
                if (oFileStream != null && bAllowDisposeFileStream)
                {
                    Common.File.Library.CloseMLFile(oFileStream);
                }
            }
        }

        /// <summary>
        /// 印刷を設定する。
        /// </summary>
        /// <param name="eActionType">印刷実行種類</param>
        /// <param name="sMLPath">ファイルパス</param>
        /// <param name="oMLFile">MLFileオブジェクト</param>
        /// <returns>印刷結果（EnumResult）</returns>
        private EnumResult SetPrintAction(Common.Input.EnumSetPrintActionType eActionType, string sMLPath, Common.File.Data.MLFile oMLFile)
        {
            // The dialog receives the folder that contains the file, not the file path itself.
            string sDirectoryPath = Path.GetDirectoryName(sMLPath);
            // designSettings may be null; in that case printer setup is skipped and IsMultiple
            // keeps the value from the clone.
            Common.Design.Data.DesignSettings designSettings = oMLFile.DesignSettings;
            if (designSettings != null)
            {
                // プリンタドライバの有効
                MLPresetPrint.Manager.Printer.EnablePrinterDriver = designSettings.DeviceType != Common.Design.EnumDeviceType.TelriviaPrinter;
                // The driver is enabled for every device type except TelriviaPrinter. For a
                // ColorPrinter whose default printer is not in the installed printer list, a
                // placeholder entry is registered below.
                if (designSettings.DeviceType == Common.Design.EnumDeviceType.ColorPrinter && MLPresetPrint.Manager.Printer.Printers.PrinterInfo(oMLFile.DefaultPrinter) == null)
                {
                    // Sheet width and height are converted from millimetres to dots using
                    // designSettings.PrinterDpm, so the missing printer gets the layout's page
                    // size.
                    IntSize printerSize = new IntSize
                    {
                        Width = Common.Design.Library.MmToDot(designSettings.PrinterDpm, designSettings.SheetSettings.SheetWidth),
                        Height = Common.Design.Library.MmToDot(designSettings.PrinterDpm, designSettings.SheetSettings.SheetHeight)
                    };
                    MLPresetPrint.Manager.Printer.SetNotFoundPrinterDriver(oMLFile.DefaultPrinter, designSettings.PrinterDpm, printerSize);
                }
            }
            // The dialog edits the object returned by Clone() rather than the file's own
            // PrintOperationSettings, and only an OK result stores it back. IsMultiple is
            // overridden from the design's multiple settings when design settings exist.
            Common.Input.Data.PrintOperationSettings clonedSettings = oMLFile.InputSettings.PrintOperationSettings.Clone() as Common.Input.Data.PrintOperationSettings;
            if (designSettings != null) clonedSettings.IsMultiple = designSettings.MultipleSettings.IsMultiple;
            Common.Input.UI.Dialog.SetPrintAction dlgSetPrintAction = new Common.Input.UI.Dialog.SetPrintAction(eActionType, sDirectoryPath, designSettings, oMLFile.InputSettings)
            {
                DataContext = clonedSettings
            };
            // Any result other than OK is returned unchanged, and nothing is written to the file.
            EnumResult eResult = dlgSetPrintAction.ShowDialog();
            if (eResult != EnumResult.OK)
            {
                return eResult;
            }

            // The dialog's DataContext is read back with as, so the stored value is whatever
            // settings object the dialog ended with.
            oMLFile.InputSettings.PrintOperationSettings = dlgSetPrintAction.DataContext as Common.Input.Data.PrintOperationSettings;

            return eResult;
        }
        #endregion Private Methods
    }
}
