/*
 * Converts one sort file and every file it references, logging each file's progress and folding
 * referenced-file failures into one result. After checking the source and its output path and
 * loading the sort data, the work runs in a fixed order: global check tables, global tables,
 * layouts (each through a child MLFileConverter sharing the worker, callbacks and
 * m_oConvertedFiles), the sort file itself, then optional internal data and preset files. A
 * failing referenced file is logged and recorded through SetReferFileErrorCause while the loops
 * continue; sort-level failures, Stop and Cancel end the run. The process current directory points
 * at the sort file's folder until the outer finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.Table.Data;
using Telrivia.MultiLabelist.LayoutFile;
using Telrivia.MultiLabelist;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.MLConvert.App.Data;
using System.IO;
using System.Runtime.ExceptionServices;
using TELRIVIA.MLV5.Common.Preset.Data;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    /// <summary>
    /// ML変換クラス
    /// </summary>
    public partial class MLFileConverter
    {
        /// <summary>
        /// ソートファイルを変換する
        /// </summary>
        /// <returns>変換結果</returns>
        [HandleProcessCorruptedStateExceptions]
        public EnumConvertResult ConvertSortFile(string sSortPath)
        {
            // One out target shared by every conversion and save call below; each call overwrites
            // it, so it only holds the text of the most recent step when it is logged. Because of
            // the HandleProcessCorruptedStateExceptions attribute, the general catch at the end
            // can also receive corrupted-state exceptions such as access violations, where the
            // runtime honors that attribute.
            string sMessage = string.Empty;

            // Set before any check that can return, so these fields describe this sort file even
            // on the earliest error return.
            m_eConvertFileMode = EnumConvertFileMode.Sort;
            m_sSortPath = sSortPath;
            m_sTargetPath = sSortPath;

            // Per-run state is reset here: the referenced-file error cause (null means no
            // referenced file has failed), the error message and the warning flag. The final
            // result at the end of the try block is derived from these, so leftovers from an
            // earlier call on the same instance would turn a clean run into Error.
            m_eReferFileProgressErrorCause = null;
            m_sConvertErrorMessage = string.Empty;
            m_bIsWarning = false;

            // カレントディレクトリを記憶
            string sCurrentDir = Environment.CurrentDirectory;

            bool bIsLoadFileSort = false;

            // Every return inside this try, including the early ones taken before the directory is
            // changed, passes through the outer finally, which clears the exception header and
            // restores the current directory.
            try
            {
                //ファイル存在チェック
                if (!System.IO.File.Exists(sSortPath))
                {
                    // A missing sort file is a hard error reported as E_FileOpen; nothing is
                    // logged and no referenced file is looked at.
                    this.m_eProgressErrorCause = EnumProgressErrorCause.E_FileOpen;
                    return EnumConvertResult.Error;
                }

                //ファイル変換先フォルダ変更
                Environment.CurrentDirectory = Path.GetDirectoryName(sSortPath);

                // From here on the process-wide current directory is the sort file's folder, so
                // any relative file name handed to the loads below resolves against it.
                // m_oSortInputItemInfos gets a fresh list per run and collects one entry per
                // layout that is converted, skipped with readable input information, or fails with
                // a warning-class cause.
                m_oSortInputItemInfos = new List<SortInputItemInfo>();

                // Each LayoutMainData loaded for a global table goes into listBaseMainData and
                // each one loaded for a global check table into listGlobalMainData; the inner
                // finally disposes both lists, so data must be added right after its load to be
                // released on every exit path.
                List<LayoutMainData> listBaseMainData = new List<LayoutMainData>();
                List<LayoutMainData> listGlobalMainData = new List<LayoutMainData>();

                // Output path of the converted sort file; an empty result stops the run with
                // E_OutPathError before the sort data is loaded.
                string sTargetPath = this.GetOutputFilePath(sSortPath, EnumFileType.Sort);

                if (string.IsNullOrEmpty(sTargetPath))
                {
                    this.m_eProgressErrorCause = EnumProgressErrorCause.E_OutPathError;
                    return EnumConvertResult.Error;
                }

                // m_fCheckFile is the callback that decides what to do with an output path. Skip
                // or Stop for the sort file itself ends the run at once, so in that case no
                // referenced file is converted either; any other action continues to the load.
                EnumOutputAction eAction = this.m_fCheckFile(sTargetPath);

                if (eAction == EnumOutputAction.Skip)
                {
                    return EnumConvertResult.Skip;
                }
                else if (eAction == EnumOutputAction.Stop)
                {
                    return EnumConvertResult.Stop;
                }

                bIsLoadFileSort = true;

                // bIsLoadFileSort is true only while LoadMainDataFile runs. An exception thrown
                // inside the load is therefore reported as FileOpen with no log line, while a
                // later exception is logged and reported as E_Exception. Keep the flag tight
                // around this call.
                using (FuriwakeMainData oFuriwakeMainData = FuriwakeMainData.LoadMainDataFile(sSortPath))
                {
                    // Cleared as soon as the load returns, so a null result is handled by the
                    // explicit E_FileOpen branch below and any later exception counts as a general
                    // one.
                    bIsLoadFileSort = false;

                    // A null load result is also E_FileOpen; leaving the using block here has
                    // nothing to dispose.
                    if (oFuriwakeMainData == null)
                    {
                        this.m_eProgressErrorCause = EnumProgressErrorCause.E_FileOpen;
                        return EnumConvertResult.Error;
                    }

                    // Inner try whose finally disposes every LayoutMainData loaded by the loops
                    // below, including on the Cancel and Stop returns taken inside them; the
                    // FuriwakeMainData itself is released by the enclosing using.
                    try
                    {

                        // The three Add...FileNames helpers read the sort data and fill the lists
                        // passed in. The lists are filled in this order but processed in another:
                        // check tables first, then global tables, then layouts.
                        List<string> listLayoutFileNames = new List<string>();
                        //ラベル分割オブジェクト情報一覧取得
                        MLFileConverter.AddLayoutFileNames(sSortPath, oFuriwakeMainData, listLayoutFileNames);

                        List<string> listGlobalTableFileNames = new List<string>();
                        //グローバルテーブルファイル一覧取得
                        MLFileConverter.AddGlobalTableFileNames(sSortPath, oFuriwakeMainData, listGlobalTableFileNames);

                        List<string> listGlobalCheckTableFileNames = new List<string>();
                        //分割対象条件ファイル一覧取得
                        MLFileConverter.AddGlobalCheckTableFileNames(sSortPath, oFuriwakeMainData, listGlobalCheckTableFileNames);

                        // Check table loop. Each name goes through a cancel check, output path,
                        // auto-skip test, m_fCheckFile, load, and then either recording as skipped
                        // or conversion and save. A failure in one table marks a referenced-file
                        // error and continues with the next name instead of ending the run.
                        foreach (string sGlobalCheckTableFileName in listGlobalCheckTableFileNames)
                        {
                            // Cancellation is polled once per file, before any work on it; with a
                            // null m_oWorker these checks never cancel.
                            if (m_oWorker != null && m_oWorker.CancellationPending)
                            {
                                return EnumConvertResult.Cancel;
                            }

                            //進捗表示
                            this.OutputLog(string.Format(
                                MLFileConverter.GetString("StsConvert.log"),
                                MLFileConverter.GetString("CheckTable.file"),
                                sGlobalCheckTableFileName),
                                MLFileConverter.GetString("StsExConvertStart.log"));

                            // This output path is also the key looked up in and added to
                            // m_oConvertedFiles.
                            string sGlobalCheckTablePath = this.GetOutputFilePath(sGlobalCheckTableFileName, EnumFileType.GlobalCheckTable);
                            bool isAuto = false;
                            // A path already in m_oConvertedFiles has been written through this
                            // converter or another one sharing the same set, so it is treated as
                            // Skip without asking m_fCheckFile. The shared eAction is overwritten
                            // here, and for non-auto files again by m_fCheckFile below, so no
                            // value carries over from the previous iteration.
                            if (m_oConvertedFiles != null && !string.IsNullOrEmpty(sGlobalCheckTablePath) && m_oConvertedFiles.Contains(sGlobalCheckTablePath))
                            {
                                isAuto = true;
                                eAction = EnumOutputAction.Skip;
                            }
                            if (!isAuto)
                            {
                                // The empty-path check runs only for non-auto files; an auto file
                                // cannot have an empty path because the containment test above
                                // requires a non-empty one.
                                if (string.IsNullOrEmpty(sGlobalCheckTablePath))
                                {
                                    // W_ReferPath goes through SetReferFileErrorCause, not
                                    // m_eProgressErrorCause, so it only shows in the final result
                                    // computed after all steps.
                                    this.SetReferFileErrorCause(EnumProgressErrorCause.W_ReferPath);

                                    //進捗表示
                                    this.OutputLog(string.Format(
                                        MLFileConverter.GetString("StsConvert.log"),
                                        MLFileConverter.GetString("CheckTable.file"),
                                        sGlobalCheckTableFileName),
                                        string.Format(
                                        MLFileConverter.GetString("StsExConvertError.log"),
                                        MLFileConverter.GetString("E_OutPath.log")));

                                    //デフォルトケースで行う処理はいったんスキップ
                                    continue;
                                }

                                //ファイル対応処理
                                eAction = this.m_fCheckFile(sGlobalCheckTablePath);

                                // Stop ends the whole sort conversion immediately, while Skip
                                // falls through: the table is still loaded so its information can
                                // be recorded below.
                                if (eAction == EnumOutputAction.Stop)
                                {
                                    this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("CheckTable.file"), sGlobalCheckTableFileName), MLFileConverter.GetString("StsExConvertStop.log"));
                                    return EnumConvertResult.Stop;
                                }
                            }
                            //読み込むファイルのロード
                            LayoutMainData oLayoutMainData_GlobalCheckTable = this.LoadMainDataFile(sGlobalCheckTableFileName);

                            // Loaded even for Skip because AppendGlobalCheckInfos needs the data;
                            // a null load marks W_ReferFileOpen and the table is left out of every
                            // list.
                            if (oLayoutMainData_GlobalCheckTable == null)
                            {
                                this.SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileOpen);

                                //進捗表示
                                this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("CheckTable.file"), sGlobalCheckTableFileName), string.Format(MLFileConverter.GetString("StsExConvertError.log"), MLFileConverter.GetString("E_Load.log")));

                                //デフォルトケースで行う処理はいったんスキップ
                                continue;
                            }

                            // Registered for disposal before any further branch, so the Skip,
                            // conversion-failure and save-failure paths all release it in the
                            // inner finally.
                            listGlobalMainData.Add(oLayoutMainData_GlobalCheckTable);

                            // Skip covers both the auto case and a Skip returned by m_fCheckFile;
                            // the existing output is kept and only the information is appended.
                            // The two cases differ only in the log text, StsExConvertSkipAuto
                            // marking paths found in m_oConvertedFiles.
                            if (eAction == EnumOutputAction.Skip)
                            {
                                //スキップしたファイルもm_oSortInputItemInfosへ追加
                                this.AppendGlobalCheckInfos(sGlobalCheckTableFileName, sGlobalCheckTablePath, oLayoutMainData_GlobalCheckTable);

                                //変換不要として処理終了する
                                if (!isAuto)
                                {
                                    this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("CheckTable.file"), sGlobalCheckTableFileName), MLFileConverter.GetString("StsExConvertSkip.log"));
                                }
                                else
                                {
                                    this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("CheckTable.file"), sGlobalCheckTableFileName), MLFileConverter.GetString("StsExConvertSkipAuto.log"));
                                }

                                //デフォルトケースで行う処理はいったんスキップ
                                continue;
                            }

                            //ファイル変換
                            MLFile oMLFile = this.ConvertGlobalCheckTable(sGlobalCheckTableFileName, sGlobalCheckTablePath, oLayoutMainData_GlobalCheckTable, out sMessage);

                            // ConvertGlobalCheckTable returns null on failure with the reason in
                            // sMessage, which is logged as is instead of a fixed resource text.
                            if (oMLFile == null)
                            {
                                this.SetReferFileErrorCause(EnumProgressErrorCause.W_ReferConvert);

                                //進捗表示
                                this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("CheckTable.file"), sGlobalCheckTableFileName), string.Format(MLFileConverter.GetString("StsExConvertError.log"), sMessage));

                                //デフォルトケースで行う処理はいったんスキップ
                                continue;
                            }

                            //出力ファイルのフォルダを作成
                            MLFileConverter.CreateFolder(sGlobalCheckTablePath);
                            // Both path settings of the converted file point at the folder of its
                            // own output path before saving. Example: an output path D:\out\Check1
                            // gives D:\out for both arguments.
                            oMLFile.UpdatePathSetting(Path.GetDirectoryName(sGlobalCheckTablePath), Path.GetDirectoryName(sGlobalCheckTablePath));
                            // A failed save is the warning-class W_ReferFileSave; the reason
                            // returned in sMessage is not logged, only the fixed E_Save text.
                            if (!TELRIVIA.MLV5.Common.File.Library.SaveMLFile(sGlobalCheckTablePath, oMLFile, out sMessage))
                            {
                                this.SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileSave);

                                //進捗表示
                                this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("CheckTable.file"), sGlobalCheckTableFileName), string.Format(MLFileConverter.GetString("StsExConvertError.log"), MLFileConverter.GetString("E_Save.log")));

                                //デフォルトケースで行う処理はいったんスキップ
                                continue;
                            }

                            // Only successfully saved tables enter m_oConvertedFiles, so a table
                            // whose conversion or save failed is attempted again, not
                            // auto-skipped, when it is met again through a converter sharing the
                            // set.
                            if(m_oConvertedFiles != null)
                            {
                                m_oConvertedFiles.Add(sGlobalCheckTablePath);
                            }

                            //進捗表示
                            this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("CheckTable.file"), sGlobalCheckTableFileName), string.Format(MLFileConverter.GetString("StsExConvertEnd.log"), sGlobalCheckTablePath));
                        }

                        // Global table loop; same steps and error mapping as the check table loop,
                        // but with EnumFileType.GlobalTable, ConvertGlobalTable,
                        // AppendGlobalTableInfos and listBaseMainData.
                        foreach (string sGlobalTableFileName in listGlobalTableFileNames)
                        {
                            if (m_oWorker != null && m_oWorker.CancellationPending)
                            {
                                return EnumConvertResult.Cancel;
                            }

                            //進捗表示
                            this.OutputLog(string.Format(
                                MLFileConverter.GetString("StsConvert.log"),
                                MLFileConverter.GetString("Table.file"),
                                sGlobalTableFileName),
                                MLFileConverter.GetString("StsExConvertStart.log"));

                            string sGlobalTablePath = this.GetOutputFilePath(sGlobalTableFileName, EnumFileType.GlobalTable);
                            bool isAuto = false;
                            // Same auto-skip rule as for check tables: a path already in
                            // m_oConvertedFiles is skipped without consulting m_fCheckFile.
                            if (m_oConvertedFiles != null && !string.IsNullOrEmpty(sGlobalTablePath) && m_oConvertedFiles.Contains(sGlobalTablePath))
                            {
                                isAuto = true;
                                eAction = EnumOutputAction.Skip;
                            }
                            if (!isAuto)
                            {
                                if (string.IsNullOrEmpty(sGlobalTablePath))
                                {
                                    this.SetReferFileErrorCause(EnumProgressErrorCause.W_ReferPath);

                                    //進捗表示
                                    this.OutputLog(string.Format(
                                        MLFileConverter.GetString("StsConvert.log"),
                                        MLFileConverter.GetString("Table.file"),
                                        sGlobalTableFileName),
                                        string.Format(
                                        MLFileConverter.GetString("StsExConvertError.log"),
                                        MLFileConverter.GetString("E_OutPath.log")));

                                    //デフォルトケースで行う処理はいったんスキップ
                                    continue;
                                }

                                //ファイル対応処理
                                eAction = this.m_fCheckFile(sGlobalTablePath);

                                // Stop from the callback for any referenced table aborts the whole
                                // sort conversion; the LayoutMainData loaded so far are still
                                // disposed by the inner finally.
                                if (eAction == EnumOutputAction.Stop)
                                {
                                    this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("Table.file"), sGlobalTableFileName), MLFileConverter.GetString("StsExConvertStop.log"));
                                    return EnumConvertResult.Stop;
                                }
                            }
                            //読み込むファイルのロード
                            LayoutMainData oLayoutMainData_GlobalTable = this.LoadMainDataFile(sGlobalTableFileName);

                            // A null load marks W_ReferFileOpen; the table is not added to
                            // listBaseMainData and gets no information entry.
                            if (oLayoutMainData_GlobalTable == null)
                            {
                                this.SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileOpen);

                                //進捗表示
                                this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("Table.file"), sGlobalTableFileName), string.Format(MLFileConverter.GetString("StsExConvertError.log"), MLFileConverter.GetString("E_Load.log")));

                                //デフォルトケースで行う処理はいったんスキップ
                                continue;
                            }

                            // Added right after the load so it is disposed on every later path.
                            listBaseMainData.Add(oLayoutMainData_GlobalTable);

                            // Skipped tables still have their information appended from the loaded
                            // data; only the conversion and save are left out.
                            if (eAction == EnumOutputAction.Skip)
                            {
                                //スキップしたファイルもm_oSortInputItemInfosへ追加
                                this.AppendGlobalTableInfos(sGlobalTableFileName, sGlobalTablePath, oLayoutMainData_GlobalTable);

                                //変換不要として処理終了する
                                if (!isAuto)
                                {
                                    this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("Table.file"), sGlobalTableFileName), MLFileConverter.GetString("StsExConvertSkip.log"));
                                }
                                else
                                {
                                    this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("Table.file"), sGlobalTableFileName), MLFileConverter.GetString("StsExConvertSkipAuto.log"));
                                }

                                //デフォルトケースで行う処理はいったんスキップ
                                continue;
                            }

                            //ファイル変換
                            MLFile oMLFile = this.ConvertGlobalTable(sGlobalTableFileName, sGlobalTablePath, oLayoutMainData_GlobalTable, out sMessage);

                            // Conversion failure marks W_ReferConvert and logs the converter's own
                            // message from sMessage.
                            if (oMLFile == null)
                            {
                                this.SetReferFileErrorCause(EnumProgressErrorCause.W_ReferConvert);

                                //進捗表示
                                this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("Table.file"), sGlobalTableFileName), string.Format(MLFileConverter.GetString("StsExConvertError.log"), sMessage));

                                //デフォルトケースで行う処理はいったんスキップ
                                continue;
                            }

                            //出力ファイルのフォルダを作成
                            MLFileConverter.CreateFolder(sGlobalTablePath);
                            oMLFile.UpdatePathSetting(Path.GetDirectoryName(sGlobalTablePath), Path.GetDirectoryName(sGlobalTablePath));
                            // A save failure marks W_ReferFileSave and the loop continues; this
                            // table is then not added to m_oConvertedFiles.
                            if (!TELRIVIA.MLV5.Common.File.Library.SaveMLFile(sGlobalTablePath, oMLFile, out sMessage))
                            {
                                this.SetReferFileErrorCause(EnumProgressErrorCause.W_ReferFileSave);

                                //進捗表示
                                this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("Table.file"), sGlobalTableFileName), string.Format(MLFileConverter.GetString("StsExConvertError.log"), MLFileConverter.GetString("E_Save.log")));

                                //デフォルトケースで行う処理はいったんスキップ
                                continue;
                            }

                            if (m_oConvertedFiles != null)
                            {
                                m_oConvertedFiles.Add(sGlobalTablePath);
                            }

                            //進捗表示
                            this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("Table.file"), sGlobalTableFileName), string.Format(MLFileConverter.GetString("StsExConvertEnd.log"), sGlobalTablePath));
                        }

                        // Layout loop. Each layout is converted by a separate MLFileConverter, and
                        // the child's result decides what is recorded here: OK, Skip and
                        // warning-class errors can add a SortInputItemInfo entry, Stop and Cancel
                        // end the run, and other errors only mark W_ReferConvert.
                        foreach (string sLayoutFileName in listLayoutFileNames)
                        {
                            if (m_oWorker != null && m_oWorker.CancellationPending)
                            {
                                return EnumConvertResult.Cancel;
                            }

                            //進捗表示
                            this.OutputLog(string.Format(
                                MLFileConverter.GetString("StsConvert.log"),
                                MLFileConverter.GetString("Layout.file"),
                                sLayoutFileName),
                                MLFileConverter.GetString("StsExConvertStart.log"));

                            // m_fCheckFile is not called here for layouts, so the auto case only
                            // sets isAuto and leaves eAction untouched; the callback is handed to
                            // the child converter instead.
                            string sOutputLayoutPath = this.GetOutputFilePath(sLayoutFileName, EnumFileType.Layout);
                            bool isAuto = false;

                            if (m_oConvertedFiles != null && !string.IsNullOrEmpty(sOutputLayoutPath) && m_oConvertedFiles.Contains(sOutputLayoutPath))
                            {
                                isAuto = true;
                            }

                            // oFileConverter stays null and eLayoutResult stays Skip for an auto
                            // layout, so an auto layout always takes the Skip branch below; the OK
                            // and Error branches, which dereference oFileConverter, are reached
                            // only after a child conversion ran.
                            MLFileConverter oFileConverter = null;
                            EnumConvertResult eLayoutResult = EnumConvertResult.Skip;
                            if (!isAuto)
                            {

                                // An empty output path marks W_ReferPath and no child converter is
                                // created for this layout.
                                if (string.IsNullOrEmpty(sOutputLayoutPath))
                                {
                                    this.SetReferFileErrorCause(EnumProgressErrorCause.W_ReferPath);

                                    //進捗表示
                                    this.OutputLog(string.Format(
                                        MLFileConverter.GetString("StsConvert.log"),
                                        MLFileConverter.GetString("Layout.file"),
                                        sLayoutFileName),
                                        string.Format(
                                        MLFileConverter.GetString("StsExConvertError.log"),
                                        MLFileConverter.GetString("E_OutPath.log")));

                                    //デフォルトケースで行う処理はいったんスキップ
                                    continue;
                                }

                                //ラベルファイル変換
                                oFileConverter = new MLFileConverter(m_oWorker, m_oOption, m_fOutputFileFullPath, m_fCheckFile, m_bIsInternalDataConvert,
                                    m_oConvertedFiles, m_bIsPresetDataConvert);
                                // The child gets the worker, option, output-path and check
                                // callbacks, both conversion flags and the same m_oConvertedFiles
                                // instance, so both converters work with one set of converted
                                // paths. The sort file path is passed along with the layout name.
                                eLayoutResult = oFileConverter.ConvertLayoutFile(sLayoutFileName, sSortPath);
                            }

                            // On OK the child's InputItemInfos become this layout's entry, and the
                            // parent adds the output path to m_oConvertedFiles.
                            if (eLayoutResult == EnumConvertResult.OK)
                            {
                                //情報を格納(正常変換時)
                                SortInputItemInfo oSortInputItemInfo = new SortInputItemInfo()
                                {
                                    FilePath = sLayoutFileName,
                                    InputItemInfos = oFileConverter.InputItemInfos
                                };
                                this.m_oSortInputItemInfos.Add(oSortInputItemInfo);

                                //ファイル操作管理クラスへ追加
                                if (m_oConvertedFiles != null)
                                {
                                    m_oConvertedFiles.Add(sOutputLayoutPath);
                                }

                                //進捗表示データ更新
                                this.OutputLog(string.Format(
                                    MLFileConverter.GetString("StsConvert.log"),
                                    MLFileConverter.GetString("Layout.file"),
                                    sLayoutFileName),
                                    string.Format(
                                    MLFileConverter.GetString("StsExConvertEnd.log"),
                                    sOutputLayoutPath));
                            }
                            else if (eLayoutResult == EnumConvertResult.Stop)
                            {
                                //変換結果が"Stop"の場合はLoopを抜ける
                                //進捗表示データ更新
                                this.OutputLog(string.Format(
                                    MLFileConverter.GetString("StsConvert.log"),
                                    MLFileConverter.GetString("Layout.file"),
                                    sLayoutFileName),
                                    MLFileConverter.GetString("StsExConvertStop.log"));

                                // A Stop from the child ends the whole sort conversion; no later
                                // layout and not the sort file itself is converted.
                                return EnumConvertResult.Stop;
                            }
                            else if (eLayoutResult == EnumConvertResult.Skip)
                            {
                                //変換結果が"Skip"になるケースは、変換先ファイルに対しての
                                //ファイル対応処理でSkipが返ってくる場合

                                //入力ファイルの情報を更新しておく
                                List<InputItemInfo> oInputItemInfos = null;
                                // Skip arrives either from the child or, for an auto layout, from
                                // the default value; in both cases no output was written by this
                                // call, so the entry is rebuilt from the layout name and its
                                // output path. Any exception there is swallowed: the layout then
                                // gets no entry and no error cause is set.
                                try
                                {
                                    oInputItemInfos = this.CreateInputItemInfos(sLayoutFileName, sOutputLayoutPath);
                                }
                                catch
                                {
                                    oInputItemInfos = null;
                                }

                                if (oInputItemInfos != null)
                                {
                                    //情報を格納(Skip時)
                                    SortInputItemInfo oSortInputItemInfo = new SortInputItemInfo()
                                    {
                                        FilePath = sLayoutFileName,
                                        InputItemInfos = oInputItemInfos
                                    };
                                    // The Skip entry has the same shape as the OK entry, keyed by
                                    // the source layout name.
                                    this.m_oSortInputItemInfos.Add(oSortInputItemInfo);
                                }

                                //進捗表示データ更新
                                if (!isAuto)
                                {
                                    // A Skip from the child is logged with the plain Skip text;
                                    // only auto layouts get the SkipAuto text.
                                    this.OutputLog(string.Format(
                                        MLFileConverter.GetString("StsConvert.log"),
                                        MLFileConverter.GetString("Layout.file"),
                                        sLayoutFileName),
                                        MLFileConverter.GetString("StsExConvertSkip.log"));
                                }
                                else
                                {
                                    this.OutputLog(string.Format(
                                        MLFileConverter.GetString("StsConvert.log"),
                                        MLFileConverter.GetString("Layout.file"),
                                        sLayoutFileName),
                                        MLFileConverter.GetString("StsExConvertSkipAuto.log"));
                                }
                            }
                            else if (eLayoutResult == EnumConvertResult.Cancel)
                            {
                                //進捗表示データ更新
                                this.OutputLog(string.Format(
                                    MLFileConverter.GetString("StsConvert.log"),
                                    MLFileConverter.GetString("Layout.file"),
                                    sLayoutFileName),
                                    MLFileConverter.GetString("StsExConvertStop.log"));


                                // Logged with the Stop status text, yet returned as Cancel, not
                                // Stop.
                                return EnumConvertResult.Cancel;
                            }
                            else if (eLayoutResult == EnumConvertResult.Error)
                            {
                                //正常に処理されなかった場合は"Error"で終了する
                                this.SetReferFileErrorCause(EnumProgressErrorCause.W_ReferConvert);
                                // E_Convert and E_Exception are not logged here. Every
                                // other child cause is turned into a status text and added to this
                                // file's log.
                                if (oFileConverter.ProgressErrorCause != EnumProgressErrorCause.E_Convert
                                    && oFileConverter.ProgressErrorCause != EnumProgressErrorCause.E_Exception)
                                {
                                    // GetStatusDetailString turns the child's cause and message
                                    // into the text that is wrapped in StsExConvertError for this
                                    // layout's log line.
                                    sMessage = TELRIVIA.MLV5.MLConvert.Manager.Convert.GetStatusDetailString(
                                            oFileConverter.ProgressErrorCause,
                                            oFileConverter.ConvertErrorMessage);
                                    this.OutputLog(string.Format(MLFileConverter.GetString("StsConvert.log"), MLFileConverter.GetString("Layout.file"), sLayoutFileName), string.Format(MLFileConverter.GetString("StsExConvertError.log"), sMessage));
                                }

                                // Warning-class causes: the four referenced-file, four
                                // internal-data and four preset W_ causes plus W_Parameter,
                                // thirteen in all. For these the layout is recorded as converted:
                                // the child's InputItemInfos are stored and its output path goes
                                // into m_oConvertedFiles. Any other cause leaves the layout out of
                                // both.
                                if (oFileConverter.ProgressErrorCause == EnumProgressErrorCause.W_ReferPath || oFileConverter.ProgressErrorCause == EnumProgressErrorCause.W_ReferFileOpen
                                    || oFileConverter.ProgressErrorCause == EnumProgressErrorCause.W_ReferConvert || oFileConverter.ProgressErrorCause == EnumProgressErrorCause.W_ReferFileSave
                                    || oFileConverter.ProgressErrorCause == EnumProgressErrorCause.W_InternalPath || oFileConverter.ProgressErrorCause == EnumProgressErrorCause.W_InternalFileOpen
                                    || oFileConverter.ProgressErrorCause == EnumProgressErrorCause.W_InternalConvert || oFileConverter.ProgressErrorCause == EnumProgressErrorCause.W_InternalFileSave
                                    || oFileConverter.ProgressErrorCause == EnumProgressErrorCause.W_PresetPath || oFileConverter.ProgressErrorCause == EnumProgressErrorCause.W_PresetFileOpen
                                    || oFileConverter.ProgressErrorCause == EnumProgressErrorCause.W_PresetConvert || oFileConverter.ProgressErrorCause == EnumProgressErrorCause.W_PresetFileSave
                                    || oFileConverter.ProgressErrorCause == EnumProgressErrorCause.W_Parameter)
                                {
                                    // The child's warning flag is carried up to m_bIsWarning,
                                    // which the final check uses to return Error with W_Parameter
                                    // when no referenced-file cause is set.
                                    if (oFileConverter.IsWarning)
                                    {
                                        m_bIsWarning = true;
                                    }

                                    //情報を格納(エラー時)
                                    SortInputItemInfo oSortInputItemInfo = new SortInputItemInfo()
                                    {
                                        FilePath = sLayoutFileName,
                                        InputItemInfos = oFileConverter.InputItemInfos
                                    };
                                    this.m_oSortInputItemInfos.Add(oSortInputItemInfo);
                                    if (m_oConvertedFiles != null)
                                    {
                                        m_oConvertedFiles.Add(sOutputLayoutPath);
                                    }
                                }
                            }
                        }

                        // Last cancel check before the sort file is converted; after this,
                        // cancellation is only checked inside the internal data loop and before
                        // the preset conversion.
                        if (m_oWorker != null && m_oWorker.CancellationPending)
                        {
                            return EnumConvertResult.Cancel;
                        }

                        // The sort file itself is converted only after all referenced files, so
                        // m_oSortInputItemInfos is complete at this point. ConvertSort gets the
                        // source path, the output path and the loaded sort data.
                        MLFile oSortMLFile = this.ConvertSort(sSortPath, sTargetPath, oFuriwakeMainData);

                        //出力ファイルのフォルダを作成
                        MLFileConverter.CreateFolder(sTargetPath);
                        // As for the referenced files, both path settings point at the output's
                        // own folder before saving.
                        oSortMLFile.UpdatePathSetting(Path.GetDirectoryName(sTargetPath), Path.GetDirectoryName(sTargetPath));
                        // Unlike referenced files, a failed save of the sort file is a hard
                        // E_FileSave error; returning here still runs the inner finally and the
                        // using disposal.
                        if (!TELRIVIA.MLV5.Common.File.Library.SaveMLFile(sTargetPath, oSortMLFile, out sMessage))
                        {
                            this.m_eProgressErrorCause = EnumProgressErrorCause.E_FileSave;

                            return EnumConvertResult.Error;
                        }

                        //### 内部データ変換 ### S
                        if (m_bIsInternalDataConvert)
                        {
                            // Internal data sits in a folder beside the sort file, named after it
                            // without extension. Example: a sort file named Order in D:\work gives
                            // D:\work\Order as the folder.
                            string sInternalDataDirPath = Path.Combine(
                                                            Path.GetDirectoryName(sSortPath)
                                                            , Path.GetFileNameWithoutExtension(sSortPath)
                                                            );

                            // 変換元の内部データファイルディレクトリが存在しているか？
                            if (Directory.Exists(sInternalDataDirPath))
                            {
                                // Only *.mlbak files directly in that folder are taken; the Select
                                // passes each path through unchanged, so the list holds full file
                                // paths.
                                var infos = Directory.EnumerateFiles(sInternalDataDirPath, "*.mlbak", SearchOption.TopDirectoryOnly)
                                    .Select((file) =>
                                    {
                                        return file;
                                    })
                                    .ToList();

                                foreach (var info in infos)
                                {
                                    if (m_oWorker != null
                                        && m_oWorker.CancellationPending)
                                    {
                                        return EnumConvertResult.Cancel;
                                    }

                                    // Each backup file's progress lines are labelled with its full
                                    // source path.
                                    this.OutputLog(
                                        string.Format(MLFileConverter.GetString("StsInternal.log"), info),
                                        MLFileConverter.GetString("StsExInternalStart.log"));

                                    // Here isAuto means the callback chose Skip; internal outputs
                                    // are never added to m_oConvertedFiles, so earlier conversions
                                    // never cause an auto-skip for them.
                                    bool isAuto = false;
                                    // 変換後の内部データファイルパス
                                    string sInternalDataPath = TELRIVIA.MLV5.Common.InternalData.ManagerBase.GetInternalDataFilePath(
                                                                sTargetPath,
                                                                EnumFileType.Sort,
                                                                Path.GetFileNameWithoutExtension(info),
                                                                false,
                                                                string.Empty
                                                                );

                                    // The internal path is first derived from the sort output path
                                    // and the backup file's name without extension, then passed
                                    // through GetOutputFilePath with EnumFileType.Unknown to get
                                    // the final output location.
                                    string sOutputInternalDataPath = this.GetOutputFilePath(
                                                                sInternalDataPath,
                                                                EnumFileType.Unknown
                                                                );

                                    // An empty path marks W_InternalPath and moves on to the next
                                    // backup file.
                                    if (string.IsNullOrEmpty(sOutputInternalDataPath))
                                    {
                                        this.SetReferFileErrorCause(EnumProgressErrorCause.W_InternalPath);

                                        //進捗表示
                                        this.OutputLog(string.Format(
                                            MLFileConverter.GetString("StsInternal.log"),
                                            info),
                                            string.Format(
                                            MLFileConverter.GetString("StsExConvertError.log"),
                                            MLFileConverter.GetString("E_OutPath.log")));

                                        //デフォルトケースで行う処理はいったんスキップ
                                        continue;
                                    }
                                    //ファイル対応処理
                                    eAction = this.m_fCheckFile(sOutputInternalDataPath);

                                    // Skip from the callback is logged with the plain Skip text,
                                    // not the auto text, and the file is left unconverted.
                                    if (eAction == EnumOutputAction.Skip)
                                    {
                                        isAuto = true;
                                        //進捗表示
                                        this.OutputLog(string.Format(
                                            MLFileConverter.GetString("StsInternal.log"),
                                            info),
                                            MLFileConverter.GetString("StsExConvertSkip.log"));
                                    }
                                    else if (eAction == EnumOutputAction.Stop)
                                    {
                                        //進捗表示
                                        this.OutputLog(string.Format(
                                            MLFileConverter.GetString("StsInternal.log"),
                                            info),
                                            MLFileConverter.GetString("StsExConvertStop.log"));

                                        // Stop ends the run here, after the sort file has already
                                        // been saved.
                                        return EnumConvertResult.Stop;
                                    }

                                    if (!isAuto)
                                    {
                                        //出力ファイルのフォルダを作成
                                        MLFileConverter.CreateFolder(sOutputInternalDataPath);

                                        // Each backup file is converted against the input objects
                                        // of the loaded sort data; any result other than the three
                                        // error values counts as success and logs the output path.
                                        EnumConvertInternalFileResult eResultState = ConvertInternalFile(info,
                                                                                                        sOutputInternalDataPath,
                                                                                                        oFuriwakeMainData.InputObjects,
                                                                                                        out sMessage
                                                                                                        );

                                        // Each failure maps to its own W_Internal cause and the
                                        // loop goes on; only E_Convert logs the converter's
                                        // message from sMessage.
                                        if (eResultState == EnumConvertInternalFileResult.E_Open)
                                        {
                                            this.SetReferFileErrorCause(EnumProgressErrorCause.W_InternalFileOpen);

                                            //進捗表示
                                            this.OutputLog(string.Format(
                                                MLFileConverter.GetString("StsInternal.log"),
                                                info),
                                                string.Format(
                                                MLFileConverter.GetString("StsExInternalError.log"),
                                                MLFileConverter.GetString("E_Load.log")));
                                        }
                                        else if (eResultState == EnumConvertInternalFileResult.E_Convert)
                                        {
                                            this.SetReferFileErrorCause(EnumProgressErrorCause.W_InternalConvert);

                                            //進捗表示
                                            this.OutputLog(string.Format(
                                                MLFileConverter.GetString("StsInternal.log"),
                                                info),
                                                string.Format(
                                                MLFileConverter.GetString("StsExInternalError.log"),
                                                sMessage));
                                        }
                                        else if (eResultState == EnumConvertInternalFileResult.E_Save)
                                        {
                                            this.SetReferFileErrorCause(EnumProgressErrorCause.W_InternalFileSave);

                                            //進捗表示
                                            this.OutputLog(string.Format(
                                                MLFileConverter.GetString("StsInternal.log"),
                                                info),
                                                string.Format(
                                                MLFileConverter.GetString("StsExInternalError.log"),
                                                MLFileConverter.GetString("E_Save.log")));
                                        }
                                        else
                                        {
                                            //進捗表示
                                            this.OutputLog(string.Format(
                                                MLFileConverter.GetString("StsInternal.log"),
                                                info),
                                                string.Format(
                                                MLFileConverter.GetString("StsExInternalEnd.log"),
                                                sOutputInternalDataPath));
                                        }
                                    }
                                }
                            }
                        }
                        //### 内部データ変換 ### E

                        //### プリセットデータ変換 ### S
                        if (m_bIsPresetDataConvert)
                        {
                            // The preset source is a single file beside the sort file with the
                            // same name and the .mlpsf extension, for example D:\work\Order.mlpsf
                            // for a sort file named Order in D:\work.
                            string sInFile = Path.Combine(
                                                            Path.GetDirectoryName(sSortPath),
                                                            Path.GetFileNameWithoutExtension(sSortPath) + ".mlpsf"
                                                            );

                            // 変換元のプリセットファイルがあるか
                            if (System.IO.File.Exists(sInFile))
                            {
                                // Cancellation is checked only when a preset file exists.
                                if (m_oWorker != null && m_oWorker.CancellationPending)
                                {
                                    return EnumConvertResult.Cancel;
                                }

                                // The start line reuses the internal-data start text.
                                this.OutputLog(string.Format(MLFileConverter.GetString("StsPreset.log"), sInFile),
                                    MLFileConverter.GetString("StsExInternalStart.log"));

                                bool isAuto = false;

                                // The preset output path comes from
                                // PresetDataFile.GetPresetSortFilePath on the sort output path,
                                // not from GetOutputFilePath.
                                string sOutputPresetSortPath = PresetDataFile.GetPresetSortFilePath(sTargetPath);

                                // An empty path marks W_PresetPath; with only one preset file, the
                                // if/else then simply ends the preset step.
                                if (string.IsNullOrEmpty(sOutputPresetSortPath))
                                {
                                    this.SetReferFileErrorCause(EnumProgressErrorCause.W_PresetPath);

                                    //進捗表示
                                    this.OutputLog(string.Format(MLFileConverter.GetString("StsPreset.log"), sInFile),
                                        string.Format(MLFileConverter.GetString("StsExConvertError.log"),
                                        MLFileConverter.GetString("E_OutPath.log")));
                                }
                                else
                                {
                                    //ファイル対応処理
                                    eAction = this.m_fCheckFile(sOutputPresetSortPath);
                                    // Skip leaves the preset unconverted and is logged as a plain
                                    // Skip; Stop returns Stop even though the sort file is already
                                    // saved.
                                    if (eAction == EnumOutputAction.Skip)
                                    {
                                        isAuto = true;

                                        //進捗表示
                                        this.OutputLog(string.Format(MLFileConverter.GetString("StsPreset.log"), sInFile),
                                            MLFileConverter.GetString("StsExConvertSkip.log"));
                                    }
                                    else if (eAction == EnumOutputAction.Stop)
                                    {
                                        //進捗表示
                                        this.OutputLog(string.Format(MLFileConverter.GetString("StsPreset.log"), sInFile),
                                            MLFileConverter.GetString("StsExConvertStop.log"));

                                        return EnumConvertResult.Stop;
                                    }

                                    if (!isAuto)
                                    {
                                        //出力ファイルのフォルダを作成
                                        MLFileConverter.CreateFolder(sOutputPresetSortPath);

                                        // ConvertPresetFile gets the sort output path, the source
                                        // preset, the preset output path and the Sort type; its
                                        // result maps to W_PresetFileOpen, W_PresetConvert or
                                        // W_PresetFileSave, and anything else is logged as
                                        // success.
                                        EnumConvertPresetFileResult eResultState = ConvertPresetFile(sTargetPath,
                                                                                                    sInFile,
                                                                                                    sOutputPresetSortPath,
                                                                                                    EnumFileType.Sort,
                                                                                                    out sMessage
                                                                                                    );

                                        if (eResultState == EnumConvertPresetFileResult.E_Open)
                                        {
                                            this.SetReferFileErrorCause(EnumProgressErrorCause.W_PresetFileOpen);

                                            //進捗表示
                                            this.OutputLog(string.Format(MLFileConverter.GetString("StsPreset.log"), sInFile),
                                                string.Format(MLFileConverter.GetString("StsExPresetError.log"),
                                                MLFileConverter.GetString("E_Load.log")));
                                        }
                                        else if (eResultState == EnumConvertPresetFileResult.E_Convert)
                                        {
                                            this.SetReferFileErrorCause(EnumProgressErrorCause.W_PresetConvert);

                                            //進捗表示
                                            this.OutputLog(string.Format(MLFileConverter.GetString("StsPreset.log"), sInFile),
                                                string.Format(MLFileConverter.GetString("StsExPresetError.log"),
                                                sMessage));
                                        }
                                        else if (eResultState == EnumConvertPresetFileResult.E_Save)
                                        {
                                            this.SetReferFileErrorCause(EnumProgressErrorCause.W_PresetFileSave);

                                            //進捗表示
                                            this.OutputLog(string.Format(MLFileConverter.GetString("StsPreset.log"), sInFile),
                                                string.Format(MLFileConverter.GetString("StsExPresetError.log"),
                                                MLFileConverter.GetString("E_Save.log")));
                                        }
                                        else
                                        {
                                            //進捗表示
                                            this.OutputLog(string.Format(MLFileConverter.GetString("StsPreset.log"), sInFile),
                                                string.Format(MLFileConverter.GetString("StsExPresetEnd.log"), sOutputPresetSortPath));
                                        }
                                    }
                                }
                            }
                        }//if (m_bIsPresetDataConvert)
                        //### プリセットデータ変換 ### E
                    }
                    finally
                    {
                        // Runs on every exit from the inner try, returns and exceptions included,
                        // so each LayoutMainData added to the two lists is disposed once; clearing
                        // the lists afterwards leaves no disposed object reachable through them.
                        foreach (LayoutMainData oMainData in listBaseMainData)
                        {
                            oMainData.Dispose();
                        }
                        listBaseMainData.Clear();
                        foreach (LayoutMainData oMainData in listGlobalMainData)
                        {
                            oMainData.Dispose();
                        }
                        listGlobalMainData.Clear();
                    }
                }
                // Reached only when no step returned early. Any referenced-file cause makes the
                // whole result Error with that cause even though the sort file was saved; without
                // one, a warning carried up from a child layout gives Error with W_Parameter,
                // otherwise the result is OK.
                if (m_eReferFileProgressErrorCause == null)
                {
                    if (m_bIsWarning)
                    {
                        m_eProgressErrorCause = EnumProgressErrorCause.W_Parameter;
                        return EnumConvertResult.Error;
                    }
                    else
                    {
                        return EnumConvertResult.OK;
                    }
                }
                else
                {
                    this.m_eProgressErrorCause = m_eReferFileProgressErrorCause.Value;
                    return EnumConvertResult.Error;
                }
            }
            catch (MLConverterErrorException oEx)
            {
                // Converter exceptions are passed to Manager.Convert.HandleException when a
                // manager exists, then reported as E_Convert with a message built by
                // GetMLConvertExceptionMessage.
                if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null)
                {
                    TELRIVIA.MLV5.MLConvert.Manager.Convert.HandleException(oEx, false);
                }

                try
                {
                    // Building the message can itself fail. In that case a generic exception text
                    // is logged and the cause falls back to E_Exception.
                    this.m_sConvertErrorMessage = this.GetMLConvertExceptionMessage(oEx);

                    //進捗表示
                    this.OutputLog(string.Format(MLFileConverter.GetString("StsError.log"), this.m_sConvertErrorMessage), string.Empty);

                    // This catch logs the error itself; the layout loop above likewise leaves
                    // E_Convert and E_Exception unlogged when it reports a child's cause.
                    m_eProgressErrorCause = EnumProgressErrorCause.E_Convert;
                }
                catch
                {

                    //進捗表示
                    this.OutputLog(string.Format(MLFileConverter.GetString("StsError.log"), TELRIVIA.MLV5.MLConvert.Manager.Convert.GetBaseString("Sts.E_Exception")), string.Empty);

                    m_eProgressErrorCause = EnumProgressErrorCause.E_Exception;
                }
            }
            catch (Exception oEx)
            {
                // Any other exception, including corrupted-state ones the attribute lets through,
                // is handed to HandleException as well.
                if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null)
                {
                    TELRIVIA.MLV5.MLConvert.Manager.Convert.HandleException(oEx, false);
                }

                if (bIsLoadFileSort)
                {
                    m_eProgressErrorCause = EnumProgressErrorCause.E_FileOpen;
                }
                else
                {
                    //進捗表示
                    this.OutputLog(string.Format(MLFileConverter.GetString("StsError.log"), this.GetMLConvertExceptionMessage(oEx)), string.Empty);

                    m_eProgressErrorCause = EnumProgressErrorCause.E_Exception;
                }
            }
            finally
            {
                // Runs on every exit, early returns included. Restoring the current directory
                // matters because it is process-wide: without this, later relative paths anywhere
                // in the process would still resolve against the sort file's folder.
                ClearMLConvertExceptionHeader();

                //カレントディレクトリを戻す
                Environment.CurrentDirectory = sCurrentDir;
            }

            // Reached only after one of the catch blocks has set m_eProgressErrorCause; every
            // other path returns inside the try.
            return EnumConvertResult.Error;
        }
    }
}
