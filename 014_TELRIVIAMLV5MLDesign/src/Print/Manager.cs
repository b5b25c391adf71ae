/*
 * Applies print gap adjustment to the open ML file's design settings with undo and redo, and runs
 * a test print dialog for layout files. The constructor loads the print string resources.
 * Initialize marks the manager ready only when the base initialization succeeds, and
 * InitializeEvents hooks the shared edit manager's Undo and Redo events to this class.
 * SetPrintAdjust stores a copy of the file's DesignSettings under the TypeName key before it
 * changes them, and the Undo handler reads that copy back. TestPrint keeps the last dialog's
 * printer, destination, layout and items so that the next dialog starts from them.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace TELRIVIA.MLV5.MLDesign.Print
{
    using TELRIVIA.MLV5.Common.Printer;
    using TELRIVIA.MLV5.Common.UndoRedo.Data;

    /// <summary>
    /// ファイルのマネージャークラスです。
    /// </summary>
    public class Manager : Common.Print.ManagerBase
    {
        #region ----- Field -----
        /// <summary>
        /// テスト印刷ダイアログウィンドウ。
        /// </summary>
        private static MLDesign.Print.UI.Dialog.TestPrint m_oTestPrintDialog = null;
        #endregion Field

        #region ----- Constの定義 -----

        /// <summary>
        /// 定数が定義されているクラスです。
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソースファイル名を定義します。
            /// </summary>
            public const string ResourceFile = "Print/String.xaml";

            /// <summary>
            /// リソースのキーを定義します。
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// 構造体名	UndoOperation 
                /// </summary>
                public struct UndoOperation
                {
                    /// <summary>
                    /// プロパティ名		SetPrintAdjust
                    /// </summary>
                    public const string SetPrintAdjust = "UndoOperation.SetPrintAdjust";
                }
            }
        }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public Manager()
        {
            // 初期化部をfalseに設定。
            IsInitialized = false;
            // リソースを取得
            FrameworkElement oElement = new FrameworkElement();
            // The dictionary is attached to an element created only to carry it and is handed to
            // SetRecource; SetPrintAdjust later asks GetString for the
            // UndoOperation.SetPrintAdjust key from this resource file.
            oElement.Resources = LibResource.GetDictionary(Const.ResourceFile);
            //リソースを保存
            SetRecource(oElement);
        }
        #endregion コンストラクタ

        #region ----- InitializeEvents -----
        /// <summary>
        /// イベントを初期化します。
        /// </summary>
        public void InitializeEvents()
        {
            // 元に戻す処理を登録
            TELRIVIA.MLV5.MLDesign.Manager.Edit.Undo += new TELRIVIA.MLV5.Common.UndoRedo.UndoEventHandler(UndoRedo_Undo);
            // やり直し処理を登録
            TELRIVIA.MLV5.MLDesign.Manager.Edit.Redo += new TELRIVIA.MLV5.Common.UndoRedo.RedoEventHandler(UndoRedo_Redo);
        }
        #endregion ----- InitializeEvents -----

        #region アンドゥリドゥの種類名称をリソースから取得

        /// <summary>
        ///新規、削除、編集と区分名をリソースファイルから文字列を取得します
        /// </summary>
        private string TypeName
        {
            get
            {
                // A fixed key, not a resource lookup; SetPrintAdjust uses it both as the buffer
                // item's type and as the key of the stored settings, and the undo and redo
                // handlers read items back under the same key.
                return "UndoRedoTypeName_Print";
            }
        }

        #endregion  アンドゥリドゥの種類名称をリソースから取得

        #region TestPrintDialog
        /// <summary>
        /// 前回テスト印刷データを取得/設定します。
        /// </summary>
        private UI.Dialog.TestPrintParam PreviousTestPrintParam
        {
            get
            {
                // The as-cast yields null when the stored object is not a TestPrintParam, which is
                // also what TestPrintParam.Create receives before any test print has run.
                return m_oPreviousTestPrintParam as UI.Dialog.TestPrintParam;
            }
            set
            {
                m_oPreviousTestPrintParam = value;
            }
        }
        #endregion  Testprint

        #region ----- Initialize -----
        /// <summary>
        /// 初期化処理を行います。
        /// </summary>
        /// <param name="sError">エラー情報。</param>
        /// <returns>処理結果。</returns>
        public override bool Initialize(out string sError)
        {
            // When the base fails, IsInitialized stays false and sError carries the base message
            // out unchanged.
            if (base.Initialize(out sError) == false)
            {
                return false;
            }
            // 初期化が正常終了した事を記録。
            this.IsInitialized = true;
            // This is reached only after the base succeeded, so IsInitialized is true only for a
            // fully initialized manager.
            return true;
        }
        #endregion

        #region テスト印刷
        /// <summary>
        /// テスト印刷処理。
        /// </summary>
        public EnumResult TestPrint()
        {
            try
            {
                // Only layout files can be test printed; for any other file type the method
                // returns Error without opening a dialog.
                if (MLV5.MLDesign.Manager.File.FileType != EnumFileType.Layout) return EnumResult.Error;

                bool bChange;
                // Reads the current ML file's settings for the file path; the result is passed to
                // TestPrintParam.Create along with the file data.
                var oGlFileObject = MLV5.MLDesign.Manager.File.GetMLFileSettings(MLV5.MLDesign.Manager.File.MLFile, MLV5.MLDesign.Manager.File.FilePath, out bChange);

                // The previous run's parameters go in here, so the new dialog can start from the
                // last printer, destination, layout and items.
                UI.Dialog.TestPrintParam oTestPrintParam = UI.Dialog.TestPrintParam.Create(MLV5.MLDesign.Manager.File.FilePath,
                                                                        MLV5.MLDesign.Manager.File.MLFile,
                                                                        MLV5.MLDesign.Manager.File.GlobalFile,
                                                                        PreviousTestPrintParam, oGlFileObject);

                // A closed window cannot be shown again, so each test print opens a new dialog on
                // this call's oTestPrintParam, which carries the previous settings over.
                m_oTestPrintDialog = new MLDesign.Print.UI.Dialog.TestPrint(oTestPrintParam);

                // The DataContext is read right after this call returns, so what is saved below is
                // the dialog state when ShowTestDialog finishes.
                m_oTestPrintDialog.ShowTestDialog();

                // The DataContext is taken as the source of the values to keep, since the dialog
                // may have replaced or edited the parameter object it was given.
                TELRIVIA.MLV5.MLDesign.Print.UI.Dialog.TestPrintParam oDataContext = m_oTestPrintDialog.DataContext as TELRIVIA.MLV5.MLDesign.Print.UI.Dialog.TestPrintParam;
                // 前回指定列を保存する。
                PreviousTestPrintParam = new UI.Dialog.TestPrintParam()
                {
                    PrintDestination = oDataContext.LayoutFile.PrintDestination,
                    PrinterName = oDataContext.PrinterName,
                    LayoutFile = oDataContext.LayoutFile.Clone() as MLV5.Common.File.Data.MLFile
                };
                // The items are copied in through SetTestPrintItems rather than set in the
                // initializer; the layout file is stored as a clone so later edits to the dialog's
                // file do not change the kept copy.
                PreviousTestPrintParam.SetTestPrintItems(oDataContext.TestPrintItems);

                return EnumResult.OK;
            }
            catch (Exception oException)
            {
                // Any exception ends here, and the method then falls through to return Error.
                HandleException(oException, false);
            }
            // Reached only after an exception; the normal path returns OK from inside the try
            // block.
            return EnumResult.Error;
        }
        #endregion

        #region ----- SetPrintAdjust -----
        /// <summary>
        /// 印字ギャップを調整。
        /// </summary>
        /// <param name="oDesignSettings">印字調整値。</param>
        /// <returns>処理結果。</returns>
        public EnumResult SetPrintAdjust(MLV5.Common.Design.Data.DesignSettings oDesignSettings)
        {
            // Undo, Redo用の情報を作成します
            MLV5.Common.UndoRedo.Data.BufferItem oUndoItem = MLV5.MLDesign.Manager.Edit.CreateBufferItem(TypeName, GetString(Const.ResourceKeys.UndoOperation.SetPrintAdjust));
            // 現在の設定情報を覚える
            oUndoItem.SetBufferItems(TypeName, new List<object>() { MLV5.MLDesign.Manager.File.MLFile.DesignSettings.Clone() });

            // All changes are made on this clone, so the caller's settings stay as they were
            // unless the adjustment succeeds.
            var oNewSettings = oDesignSettings.Clone() as MLV5.Common.Design.Data.DesignSettings;

            // 印字ギャップ調整
            if (oNewSettings.DeviceType == MLV5.Common.Design.EnumDeviceType.TelriviaPrinter)
            {
                // The printer is looked up by model; when no printer matches, the DPM already in
                // the settings is kept.
                var oPrinter = MLV5.MLDesign.Manager.Printer.Printers.PrinterInfo(oNewSettings.PrinterModel);
                if (oPrinter != null)
                {
                    // Copying the device DPM before building the parameter makes the adjustment
                    // use the resolution of the selected printer.
                    oNewSettings.PrinterDpm = oPrinter.Device.Dpm;
                }
            }

            string sError;

            // 編集データから必要な情報を抜き出して印字調整用の情報を作る
            MLV5.Common.Print.Data.PrintAdjustParam oPrintAdjustParam = Common.Print.Data.PrintAdjustParam.Create(oNewSettings, out sError);

            // A null parameter means the settings could not be turned into adjustment data; the
            // warning shows sError, and the method returns before the undo item is registered.
            if (oPrintAdjustParam == null)
            {
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            // 印字調整処理を呼出し
            EnumResult eResult = base.SetPrintAdjust(oPrintAdjustParam);

            // Only a successful adjustment writes values back and registers undo; any other result
            // is returned with the file and the caller's settings left unchanged.
            if (eResult == EnumResult.OK)
            {
                //処理で作成した印字調整値のデータから画面に表示する編集中のデータに上書き。
                oPrintAdjustParam.SetDesignSettings(MLV5.MLDesign.Manager.File.MLFile.DesignSettings);
                // The same values are also written into the caller's object, so the file and
                // whoever passed the settings end up holding matching adjustment values.
                oPrintAdjustParam.SetDesignSettings(oDesignSettings);

                MLV5.MLDesign.Manager.File.UpdateEdit();

                // The undo item was filled before any change, so undoing restores the settings as
                // they were before this call.
                MLV5.MLDesign.Manager.Edit.RegisterUndoBufferItem(oUndoItem);
            }

            return eResult;
        }
        #endregion

        #region ----- UndoRedo_Undo -----
        /// <summary>
        /// 元に戻す処理を実行します。
        /// </summary>
        /// <param name="oUndoItem">元に戻すバッファ情報。</param>
        /// <param name="oRedoItem">やり直しバッファを登録する情報。</param>
        /// <param name="nUndoLoop">元に戻す回数。</param>
        /// <param name="nUndoCount"></param>
        private void UndoRedo_Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            try
            {
                // Only items stored under TypeName are examined, and items that are not
                // DesignSettings are skipped by the as-cast check below.
                foreach (var item in oUndoItem.GetFunctionItems(TypeName))
                {
                    Common.Design.Data.DesignSettings oDesignSettings = item as Common.Design.Data.DesignSettings;
                    // The current file settings are copied into the redo item before they are
                    // overwritten; in the other order the redo entry would hold the restored
                    // values instead of the undone ones.
                    if (oDesignSettings != null)
                    {
                        // やり直しに備えて現在の設定を保存
                        oRedoItem.SetBufferItems(TypeName, new List<object>(){MLV5.MLDesign.Manager.File.MLFile.DesignSettings.Clone()});
        
                        string sError;

                        // The stored copy is turned back into adjustment data and written into the
                        // file's live DesignSettings, restoring the values saved by
                        // SetPrintAdjust.
                        var param = Common.Print.Data.PrintAdjustParam.Create(oDesignSettings, out sError);

                        // 印字ギャップ調整データを編集中のファイルに反映する
                        
                        param.SetDesignSettings(MLV5.MLDesign.Manager.File.MLFile.DesignSettings);
        
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are handled here and not passed on, so the undo event caller does not see
                // them.
                HandleException(ex, false);
            }
        }
        #endregion ----- UndoRedo_Undo -----
        #region ----- UndoRedo_Redo -----
        /// <summary>
        /// やり直し処理を実行します。
        /// </summary>
        /// <param name="oBufferItem">やり直しバッファ情報。</param>
        /// <param name="nRedoLoop">やり直し回数。</param>
        private void UndoRedo_Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCount)
        {
            try
            {
                // Same application as in undo, but nothing is saved for a further undo step here.
                foreach (var item in oBufferItem.GetFunctionItems(TypeName))
                {
                    Common.Design.Data.DesignSettings oDesignSettings = item as Common.Design.Data.DesignSettings;
                    if (oDesignSettings != null)
                    {
                        string sError;

                        // Rebuilds the adjustment data from the settings held in the redo item and
                        // writes it into the file's current DesignSettings.
                        var param = Common.Print.Data.PrintAdjustParam.Create(oDesignSettings, out sError);

                        // 印字ギャップ調整データを編集中のファイルに反映する
                        
                        param.SetDesignSettings(MLV5.MLDesign.Manager.File.MLFile.DesignSettings);
        
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are handled here and not passed on to the redo event caller.
                HandleException(ex, false);
            }
        }
        #endregion ----- UndoRedo_Redo -----
    }
}
