/*
 * Drives conversion for the MLConvert application on top of ManagerBase. It loads the string
 * resources, lets the user edit output-file settings in a dialog, checks that the option and tax
 * settings are usable, and runs an unattended conversion of one target path. In automatic mode,
 * every status line and every overwrite question goes through a ProcessCommunication channel to
 * another process. Sends retry until they succeed or a 10-second limit passes. AutoConvert creates
 * that channel, hands AutoOutPutFileFullPath and AutoCheckFile to MLFileConverter as callbacks,
 * maps the result to Environment.ExitCode, and disposes the channel in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.MLConvert;

namespace TELRIVIA.MLV5.MLConvert.MLConvert {
    /// <summary>
    /// Relies on ManagerBase for string lookup (GetString), exception reporting (HandleException),
    /// resource setup (SetRecource) and Initialize, and adds the automatic conversion flow on top
    /// of them.
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.MLConvert.ManagerBase {

        #region 変数定義

        /// <summary>プロセス間通信クラス</summary>
        private ProcessCommunication m_oProcComm;

        /// <summary>
        /// Answer last given to the overwrite question. None means ask again. Any other value is
        /// reused for every later existing file.
        /// </summary>
        private EnumOutputAction m_eAutoOutPutFileAction;

        #endregion

        #region 定数定義

        /// <summary>プロセス間通信タイムアウト時間(ms)</summary>
        private const int ProcCommTimeout = 10000;

        #endregion

        #region 全般

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager() {
            // The element is created only to hold the MLConvert/String.xaml dictionary so it can
            // be passed to base.SetRecource.
            var dummyElem = new FrameworkElement();
            dummyElem.Resources = TELRIVIA.MLV5.MLConvert.LibResource.GetDictionary("MLConvert/String.xaml");
            base.SetRecource(dummyElem);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns>true:OK false:NG</returns>
        public override bool Initialize(out string sError) {
            // sError has to be assigned before any return. base.Initialize then overwrites it, and
            // its result is passed back unchanged.
            sError = string.Empty;

            if (!base.Initialize(out sError)) {
                return false;
            }

            return true;
        }

        #endregion

        #region セッター系

        /// <summary>
        /// 出力ファイル設定ダイアログを表示し、編集したファイル情報を呼出し元に設定する。
        /// </summary>
        /// <param name="oOutputFile">編集するファイル情報(IN/OUT)</param>
        /// <returns>ダイアログの表示結果</returns>
        public EnumResult SetOutPutFile(ref TELRIVIA.MLV5.Common.MLConvert.Data.OutPutFile oOutputFile) {

            EnumResult eResult = EnumResult.Success;
            try {

                // The dialog is bound to the object returned by Clone. The ref argument is
                // replaced by that object only on Success; for any other result the caller keeps
                // its original reference.
                TELRIVIA.MLV5.Common.MLConvert.Data.OutPutFile oOut = oOutputFile.Clone();
                var dlg = new TELRIVIA.MLV5.Common.MLConvert.UI.Dialog.SetOutPutFile();

                dlg.DataContext = oOut;

                Exception oException;


                // An Error result is reported to HandleException together with oException. Results
                // other than Success and Error change nothing and are returned as they are.
                eResult = dlg.ShowDialog(out oException);
                switch (eResult) {
                    case EnumResult.Success:
                        oOutputFile = oOut;
                        break;

                    case EnumResult.Error:
                        base.HandleException("Message.E_SetOutPutFile", oException, true);
                        break;
                }
            } catch (Exception exc) {
                // Any exception thrown while cloning, building or showing the dialog is reported
                // under the same message key and turned into EnumResult.Error.
                base.HandleException("Message.E_SetOutPutFile", exc, true);
                eResult = EnumResult.Error;
            }

            return eResult;
        }
        #endregion

        #region 自動変換

        /// <summary>
        /// Validates settings before a conversion. It returns false when OptionData is null or when
        /// the first two UserTaxes entries are missing or disabled. In automatic mode a failure
        /// only sets Environment.ExitCode, to 13 for options and 14 for taxes; interactively it
        /// shows a warning box instead.
        /// </summary>
        public bool CheckOption() {

            TELRIVIA.MLV5.MLConvert.App.Data.Option oOption = TELRIVIA.MLV5.MLConvert.Manager.App.OptionData;

            if (oOption == null) {
                if (TELRIVIA.MLV5.MLConvert.Manager.IsAuto) {
                    Environment.ExitCode
                      = 13;
                } else {
                    // The result of the message box is not used, and false is returned either way.
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.MLConvert.Manager.Convert.GetString("Message.W_OptionError"), MessageBoxButton.OK, null, "#AppName#");
                }

                return false;
            }

            // Count < 2 is checked before the loop so that UserTaxes[0] and UserTaxes[1] can be
            // indexed without going out of range. Entries after the second are never inspected.
            if (TELRIVIA.MLV5.MLConvert.Manager.App.MaintenanceSettings == null ||
                TELRIVIA.MLV5.MLConvert.Manager.App.MaintenanceSettings.UserTaxes == null ||
                TELRIVIA.MLV5.MLConvert.Manager.App.MaintenanceSettings.UserTaxes.Count < 2) {
                // 消費税の設定が異常
                if (TELRIVIA.MLV5.MLConvert.Manager.IsAuto) {
                    Environment.ExitCode
                      = 14;
                } else {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.MLConvert.Manager.Convert.GetString("Message.W_UserTaxRateError"), MessageBoxButton.OK, null, "#AppName#");
                }

                return false;
            } else {

                // For example, a list holding an enabled entry followed by a disabled one fails at
                // n = 1 with exit code 14, exactly as a null list does.
                for (int n = 0; n < 2; n++) {

                    var oUserTax = TELRIVIA.MLV5.MLConvert.Manager.App.MaintenanceSettings.UserTaxes[n];
                    if (oUserTax == null || !oUserTax.IsEnabled) {
                        // 消費税の設定が異常
                        if (TELRIVIA.MLV5.MLConvert.Manager.IsAuto) {
                            Environment.ExitCode
                              = 14;
                        } else {
                            TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.MLConvert.Manager.Convert.GetString("Message.W_UserTaxRateError"), MessageBoxButton.OK, null, "#AppName#");
                        }

                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// 自動変換処理を行う。
        /// </summary>
        public void AutoConvert() {

            // The channel must exist before the first AutoOutputLog call and before the converter
            // runs, because both the log and the overwrite callback send through it. Resetting the
            // remembered overwrite answer to None makes the first existing file prompt again.
            try {

                // 共有メモリ作成
                m_oProcComm = new ProcessCommunication(TELRIVIA.MLV5.MLConvert.Manager.MutexName, TELRIVIA.MLV5.MLConvert.Manager.InfoMapName, TELRIVIA.MLV5.MLConvert.Manager.SendMapName, TELRIVIA.MLV5.MLConvert.Manager.RecvMapName);

                // 出力ファイルアクション
                m_eAutoOutPutFileAction = EnumOutputAction.None;

                // ログ出力(開始)
                AutoOutputLog(TELRIVIA.MLV5.MLConvert.Manager.TargetPath, base.GetString("StsStart.log"));

                // 入力パス
                string sPath = TELRIVIA.MLV5.MLConvert.Manager.TargetPath;

                // ラムダ関数(出力先ファイル存在確認)
                Func<string, string, EnumFileType, string> fndGetFileName = (_sBasePath, _sFullPath, _eFileType) => { return AutoOutPutFileFullPath(_sBasePath, _sFullPath, _eFileType); };

                // ラムダ関数(出力ファイルアクション)
                Func<string, EnumOutputAction> fndOutPutFileAction = (_sFullPath) => { return AutoCheckFile(_sFullPath); };


                // The two lambdas hand this Manager's AutoOutPutFileFullPath and AutoCheckFile to
                // the converter, so the converter can call back into this object while
                // ConvertLayoutFile runs.
                var oConv = new MLConvert.MLFileConverter(
                    null,
                    TELRIVIA.MLV5.MLConvert.Manager.App.OptionData,
                    fndGetFileName,
                    fndOutPutFileAction,
                    false,
                    null,
                    false
                    );

                // 結果
                EnumConvertResult eRes = EnumConvertResult.OK;

                // Exit codes by result: OK gives 0; Stop, Skip and Cancel give 3, with Cancel
                // logged using the StsStop text; SkipHeadTail gives 2; Error is mapped by
                // ProgressErrorCause below. Any other result leaves Environment.ExitCode
                // unchanged.
                eRes = oConv.ConvertLayoutFile(sPath, "");

                // ログ出力(終了)
                if (eRes == EnumConvertResult.OK) {
                    // The logged output name is built with EnumFileType.Unknown, so it is the
                    // input path with its extension replaced by GetFileExt(Unknown).
                    AutoOutputLog(sPath, base.GetString("StsEnd.log", AutoOutPutFileFullPath(sPath, sPath, EnumFileType.Unknown)));
                    Environment.ExitCode = 0;
                    return;

                } else if (eRes == EnumConvertResult.Stop) {

                    AutoOutputLog(sPath, base.GetString("StsStop.log"));
                    Environment.ExitCode = 3;
                    return;

                } else if (eRes == EnumConvertResult.Skip) {

                    AutoOutputLog(sPath, base.GetString("StsSkip.log"));
                    Environment.ExitCode = 3;
                    return;
                    
                } else if (eRes == EnumConvertResult.SkipHeadTail) {

                    AutoOutputLog(sPath, base.GetString("StsSkipHeadTail.log"));
                    Environment.ExitCode = 2;
                    return;

                } else if (eRes == EnumConvertResult.Cancel) {

                    AutoOutputLog(sPath, base.GetString("StsStop.log"));
                    Environment.ExitCode = 3;
                    return;

                } else if (eRes == EnumConvertResult.Error) {

                    // 詳細メッセージ
                    string sDetail = TELRIVIA.MLV5.MLConvert.Manager.Convert.GetStatusDetailString(oConv.ProgressErrorCause, oConv.ConvertErrorMessage);

                    // I_Cancel and the W_ causes still count as a finished conversion and are
                    // logged with StsEnd and exit code 1. The listed E_ causes log StsError with
                    // the detail text and exit with 2. E_FileSave and E_Exception exit with 2
                    // without writing a log line, and any cause not listed returns with the exit
                    // code left as it was.
                    switch (oConv.ProgressErrorCause) {
                        default:
                            // 処理なし
                            return;
                        // 正常領域のエラー
                        case EnumProgressErrorCause.I_Cancel:
                        case EnumProgressErrorCause.W_ReferPath:
                        case EnumProgressErrorCause.W_ReferFileOpen:
                        case EnumProgressErrorCause.W_ReferConvert:
                        case EnumProgressErrorCause.W_ReferFileSave:
                        case EnumProgressErrorCause.W_InternalPath:
                        case EnumProgressErrorCause.W_InternalFileOpen:
                        case EnumProgressErrorCause.W_InternalConvert:
                        case EnumProgressErrorCause.W_InternalFileSave:
                        case EnumProgressErrorCause.W_PresetPath:
                        case EnumProgressErrorCause.W_PresetFileOpen:
                        case EnumProgressErrorCause.W_PresetConvert:
                        case EnumProgressErrorCause.W_PresetFileSave:
                        case EnumProgressErrorCause.W_Parameter:
                            // 作成完了
                            AutoOutputLog(sPath, TELRIVIA.MLV5.MLConvert.Manager.Convert.GetString(
                                "StsEnd.log",
                                AutoOutPutFileFullPath(sPath, sPath, EnumFileType.Unknown)));
                            Environment.ExitCode = 1;
                            return;
                        // 異常ファイル
                        case EnumProgressErrorCause.E_SelectPrinter:
                        case EnumProgressErrorCause.E_RelatedLayout:
                        case EnumProgressErrorCause.E_OutPathError:
                        case EnumProgressErrorCause.E_FileOpen:
                        case EnumProgressErrorCause.E_Convert:
                            // 作成失敗
                            AutoOutputLog(sPath, TELRIVIA.MLV5.MLConvert.Manager.Convert.GetString(
                                "StsError.log",
                                sDetail));
                            Environment.ExitCode = 2;
                            return;
                        case EnumProgressErrorCause.E_FileSave:
                            
                            Environment.ExitCode = 2;
                            return;
                        case EnumProgressErrorCause.E_Exception:
                            Environment.ExitCode = 2;
                            break;
                    }
                    
                    // Also reached for E_Exception.
                    Environment.ExitCode = 2;
                    return;

                }

            } finally {

                // プロセス間通信破棄
                if (m_oProcComm != null) {
                    // Because this runs in finally, the channel is closed even when the conversion
                    // throws. AutoOutputLog and AutoCheckFile can therefore only be used between
                    // the channel's creation in AutoConvert and this point.
                    m_oProcComm.Dispose();
                    m_oProcComm = null;
                }
            }

        }

        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="sEventName">イベント名</param>
        /// <param name="sEventType">イベント種類</param>
        public void AutoOutputLog(string sEventName, string sEventType) {
            // This short form passes empty remarks for both the event name and the event type.
            AutoOutputLog(sEventName, "", sEventType, "");
        }

        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="sEventName">イベント名</param>
        /// <param name="sEventNameRemarks">イベント名の補足</param>
        /// <param name="sEventType">イベント種類</param>
        /// <param name="sEventTypeRemarks">イベント種類の補足</param>
        public void AutoOutputLog(string sEventName, string sEventNameRemarks, string sEventType, string sEventTypeRemarks) {
            bool fSend;
            // The timestamp is taken once, before any retry, so a delayed send still carries the
            // time at which the event was raised.
            string sCommand
              = Library.CreateLogCommand(System.DateTime.Now.ToString(TELRIVIA.MLV5.MLConvert.Manager.Log.TimeFormat),
                 sEventName, sEventNameRemarks, sEventType, sEventTypeRemarks);

            int iTick1;
            int iTick2;
            long lTick;

            // ログ出力
            iTick1 = Environment.TickCount;
            // Retries until SendMessage succeeds or ProcCommTimeout is exceeded. On timeout the
            // loop breaks and the log line is dropped without any error being reported to the
            // caller.
            do {

                // コマンド発行
                fSend = m_oProcComm.SendMessage(sCommand);

                // 送信に失敗した場合、尻切れにならないように少し待ち時間を入れる
                if (!fSend) {
                    // Sleep(0) only gives up the rest of the current time slice, so retries follow
                    // each other almost back to back for up to ten seconds.
                    Thread.Sleep(0);

                    iTick2 = Environment.TickCount;
                    // Environment.TickCount wraps from Int32.MaxValue to Int32.MinValue after
                    // about 24.9 days of uptime, and the else branch measures across that wrap.
                    // For example, a start of MaxValue - 5 and a current value of MinValue + 3
                    // give 5 + 3 = 8.
                    if (iTick1 <= iTick2) {
                        lTick = (long)iTick2 - (long)iTick1;
                    } else {
                        lTick = (long)Int32.MaxValue - iTick1 + ((long)iTick2 - Int32.MinValue);
                    }

                    // タイムアウト判定
                    if (ProcCommTimeout < lTick) {
                        break;
                    }
                }

            } while (!fSend);
        }

        /// <summary>
        /// 出力ファイル名を取得する。
        /// </summary>
        /// <param name="sBasePath">基準パス</param>
        /// <param name="sFullPath">ファイルパス</param>
        /// <param name="eFileType">ファイル種類</param>
        /// <returns>ファイルパス</returns>
        private string AutoOutPutFileFullPath(string sBasePath, string sFullPath, EnumFileType eFileType) {
            // For example, with Layout and the path data\label.mlv, the result is data\label
            // followed by a dot and GetFileExt(Layout). Any other file type keeps its path if it
            // already ends in .mlbakx, compared case-insensitively through ToLower; otherwise an x
            // is appended, so label.mlbak becomes label.mlbakx.
            if (eFileType == EnumFileType.Global ||
                eFileType == EnumFileType.Layout ||
                eFileType == EnumFileType.Unknown ||
                eFileType == EnumFileType.Sort ||
                eFileType == EnumFileType.HeadTail
                ) {
                // Path.GetDirectoryName returns an empty string for a bare file name, and
                // Path.Combine then returns just the name, so a path without a folder still
                // produces a name here.
                return Path.Combine(Path.GetDirectoryName(sFullPath), Path.GetFileNameWithoutExtension(sFullPath)) + "." + TELRIVIA.MLV5.Common.File.Library.GetFileExt(eFileType);
            } else {
                if (Path.GetExtension(sFullPath).ToLower() == ".mlbakx") {
                    return sFullPath;
                } else {
                    return sFullPath + "x";
                }
            }
        }

        /// <summary>
        /// ファイルの上書き確認
        /// </summary>
        /// <param name="sFullPath">ファイルパス</param>
        /// <returns>ファイルが存在する場合の出力処理</returns>
        private EnumOutputAction AutoCheckFile(string sFullPath) {
            // A file that does not exist is always answered with OverWrite, without asking and
            // without touching the remembered answer. An existing file is decided by the
            // remembered answer, or by asking the other process when that answer is None.
            if (System.IO.File.Exists(sFullPath)) {

                // 前回の変換状態が「変換有」の場合
                if (m_eAutoOutPutFileAction == EnumOutputAction.None) {
                    bool fSend;
                    string sCommand
                      = Library.CreateFilenameCheckCommand(sFullPath);

                    int iTick1;
                    int iTick2;
                    long lTick;

                    // コマンド発行
                    iTick1 = Environment.TickCount;
                    // Sends the file-name question, retrying every 30 ms. Unlike in AutoOutputLog,
                    // a send that is still failing after ProcCommTimeout throws TimeoutException,
                    // which propagates to whoever invoked this callback.
                    do {

                        // コマンド発行
                        fSend = m_oProcComm.SendMessage(sCommand);

                        // 送信に失敗した場合、尻切れにならないように少し待ち時間を入れる
                        if (!fSend) {
                            Thread.Sleep(30);

                            iTick2 = Environment.TickCount;
                            if (iTick1 <= iTick2) {
                                lTick = (long)iTick2 - (long)iTick1;
                            } else {
                                lTick = (long)Int32.MaxValue - iTick1 + ((long)iTick2 - Int32.MinValue);
                            }

                            // タイムアウト判定
                            if (ProcCommTimeout < lTick) {
                                throw new TimeoutException();
                            }
                        }

                    } while (!fSend);


                    // 応答
                    string sMessage;
                    // Polls for the reply every 30 ms until RecvMessage succeeds.
                    do {
                        // コマンド受信
                        fSend = m_oProcComm.RecvMessage(out sMessage);

                        // 送信に失敗した場合、尻切れにならないように少し待ち時間を入れる
                        if (!fSend) {
                            Thread.Sleep(30);
                        }

                    } while (!fSend);


                    EnumResult eResult;
                    TELRIVIA.MLV5.Common.MLConvert.Data.OutPutFile oOutPutFile;
                    // ParseFilenameCheckResponse turns the reply into a result and an OutPutFile
                    // whose OutPutAction is the answer for this file.
                    Library.ParseFilenameCheckResponse(sFullPath, sMessage, out eResult, out oOutPutFile);
                    if (eResult == EnumResult.Success) {
                        // IsOutPutAllFile makes the answer sticky: it is stored in
                        // m_eAutoOutPutFileAction and then returned for every later existing file
                        // without asking again.
                        if (oOutPutFile.IsOutPutAllFile) {
                            m_eAutoOutPutFileAction = oOutPutFile.OutPutAction;
                        }

                        return oOutPutFile.OutPutAction;
                    } else {
                        // A reply that does not parse to Success stores Skip as the remembered
                        // answer. Skip is returned by the final return below and is then used for
                        // every later existing file without asking.
                        m_eAutoOutPutFileAction = EnumOutputAction.Skip;
                    }
                } else {
                    return m_eAutoOutPutFileAction;
                }
            } else {
                return EnumOutputAction.OverWrite;
            }

            // Only the parse-failure branch reaches this line, so it always returns Skip.
            return m_eAutoOutPutFileAction;
        }

        #endregion
    }
}
