/*
 * Provides the shared print-side manager. On construction it registers itself as Manager.Print and
 * loads its log and sequence strings from the print string resource. Its public methods open the
 * print dialogs (printer selection, print adjustment, counter and judge-value setup, output file)
 * and copy the confirmed choices back into the layout MLFile, its MLFileSettings, or a sort file's
 * LayoutInfo. Printer checks look either at the locally installed printers or at the cloud printer
 * list held by the SasClpManager singleton, which is refreshed on request by polling
 * IsSasAccessFinish once per second. Several methods set Manager.Printer.EnablePrinterDriver
 * first, so later printer lookups see the matching device family.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Drawing.Printing;
using System.Printing;
using System.Threading;
using System.Windows.Media.Effects;
using System.Diagnostics;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Print.Data;
using System.Collections;
using System.Management;
using ExcelDataReader;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Print.UI;
using TELRIVIA.MLV5.Common.Print.UI.Dialog;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.Sort.Data;
using System.IO;
using System.Reflection;
using ArrayOfCounterItem = TELRIVIA.MLV5.Common.Print.Data.ArrayOfCounterItem;
using CounterItem = TELRIVIA.MLV5.Common.Print.Data.CounterItem;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Abstract base for the print manager. Each construction replaces the global Manager.Print
    /// reference with the new instance, so the most recently constructed instance is the one held
    /// there.
    /// </summary>
    public abstract class ManagerBase : CommonManagerBase
    {
        #region 定義
        /// <summary>
        /// Resource keys for the output file dialog. They are the same keys that SelectOutputFile
        /// passes as literals to GetBaseString.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct OutputFileDialog
                {
                    // 出力ファイル選択ダイアログ
                    public const string Title = "OutputFileDialog.Title";
                    public const string PrnFilter = "OutputFileDialog.PrnFilter";
                    public const string XpsFilter = "OutputFileDialog.XpsFilter";
                }
            }
        }

        // ログイベント
        public class LogEventClass
        {
            /// <summary>
            /// Set once by the constructor from the LogEvent.Layout, LogEvent.MultiLayout and
            /// LogEvent.Preset string resources.
            /// </summary>
            public string Layout { get; set; }
            public string MultiLayout { get; set; }
            public string Preset { get; set; }
        }

        // ログメッセージ
        public class LogMessageClass
        {
            /// <summary>
            /// All four texts are set once by the constructor from the LogMessage.* resource key of
            /// the same name; NoramlEnd reads the key spelled the same way.
            /// </summary>
            public string Start { get; set; }
            public string NoramlEnd { get; set; }
            public string AbnormalEnd { get; set; }
            public string PrintCancel { get; set; }
        }

        // 印字シーケンスログ
        internal class SequenceHistoryStringResourceClass
        {
            // リソース
            private readonly string m_sLocalVariable;
            /// <summary>
            /// Display strings for the Local and Global values of EnumVariableReference. They are
            /// fixed at construction and exposed read-only.
            /// </summary>
            private readonly string m_sGlobalVariable;

            // 初期化
            public SequenceHistoryStringResourceClass(string LocalVariable, string GlobalVariable)
            {
                // リソース設定
                m_sLocalVariable = LocalVariable;
                m_sGlobalVariable = GlobalVariable;
            }

            // プロパティ
            public string LocalVariable => m_sLocalVariable;
            public string GlobalVariable => m_sGlobalVariable;
        }

        /// <summary>
        /// クラウド認証要求時のイベント引数
        /// </summary>
        public class CloudAuthEventArgs : EventArgs
        {
            /// <summary>
            /// 認証OK/NGのフラグ null:認証結果不明
            /// </summary>
            public bool? AuthResult { get; set; }

            /// <summary>
            /// 通信完了フラグ
            /// </summary>
            public bool Completed { get; set; } = true;
        }

        #endregion

        #region イベントハンドラの定義

        public delegate void PrintStatusChangedEventHandler();

        // クラウド認証結果変更イベント
        public event EventHandler<CloudAuthEventArgs> CloudAuthResultChanged;

        #endregion
        #region メンバロケータの定義

        /// <summary>
        /// Created eagerly so the constructor can fill their string properties; these getters never
        /// return null.
        /// </summary>
        public LogEventClass LogEvent { get; } = new LogEventClass();
        public LogMessageClass LogMessage { get; } = new LogMessageClass();

        #endregion
        #region プロパティの定義
        /// <summary>
        /// Built once in the constructor and has no setter, so it stays the same for the instance's
        /// lifetime.
        /// </summary>
        internal SequenceHistoryStringResourceClass SequenceHistoryStringResources => m_oSequenceHistoryStringResources;

        /// <summary>
        /// コマンドラインから起動したか取得する
        /// </summary>
        public bool FromCommandLine { get; set; } = false;

        // ログインIDの取得
        public virtual string LoginId
        {
            // Reads the saved server connection settings on every access. Returns an empty string
            // when those settings are not SASConnectionSettings or when loading them throws.
            // Virtual, so a derived manager can supply the ID another way.
            get
            {
                // デフォルト実装
                string id = string.Empty;
                try
                {
                    var settings = ServerConnectionSettings.Load().ConnectionSettings as SASConnectionSettings;
                    if (settings != null)
                    {
                        id = settings.LoginId;
                    }
                } catch { }
                return id;
            }
        }

        #endregion
        #region メソッドの宣言
        // 前回試し印字で指定したパラメータを取得する
        public object PreviousTestPrintParam
        {
            // Backed by a static field, so the value is shared by every ManagerBase instance until
            // ResetPreviousTestPrintParam clears it.
            get { return m_oPreviousTestPrintParam; }
        }
        #endregion
        #region メンバ変数の定義
        private SequenceHistoryStringResourceClass m_oSequenceHistoryStringResources;

        // 試し印字前回パラメータ
        protected static object m_oPreviousTestPrintParam = null;
        #endregion
        #region コンストラクタ/デストラクタ
        /// <summary>
        /// Passes the print string resource path to the base, so GetBaseString can resolve the keys
        /// used below. The instance is registered before any string is loaded.
        /// </summary>
        protected ManagerBase()
            : base("Common/Print/String.xaml")
        {
            // マネージャインスタンスの設定
            Manager.Print = this;

            // アプリケーションログイベント
            LogEvent.Layout = GetBaseString("LogEvent.Layout");
            LogEvent.MultiLayout = GetBaseString("LogEvent.MultiLayout");
            LogEvent.Preset = GetBaseString("LogEvent.Preset");

            // アプリケーションログメッセージ
            LogMessage.Start = GetBaseString("LogMessage.Start");
            LogMessage.NoramlEnd = GetBaseString("LogMessage.NoramlEnd");
            LogMessage.AbnormalEnd = GetBaseString("LogMessage.AbnormalEnd");
            LogMessage.PrintCancel = GetBaseString("LogMessage.PrintCancel");

            // 印字シーケンスログ初期化
            m_oSequenceHistoryStringResources = new SequenceHistoryStringResourceClass(
                Variable.DisplayStringAttributeVariable.GetEnumDisplayString(typeof(TELRIVIA.MLV5.Common.Variable.EnumVariableReference), TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Local),
                Variable.DisplayStringAttributeVariable.GetEnumDisplayString(typeof(TELRIVIA.MLV5.Common.Variable.EnumVariableReference), TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global));

        }
        #endregion
        /// <summary>
        /// Needs no extra setup: always reports success with an empty error text.
        /// </summary>
        public override bool Initialize(out string sError)
        {
            sError = string.Empty;
            return true;
        }
        #region メソッドの宣言
        // 印刷パラメータダイアログ表示
        public EnumResult SetPrintAdjust(PrintAdjustParam oParam)
        {
            // Shows the print adjustment dialog modally and returns any non-OK result unchanged.
            // Callers such as SetLayoutPrintAdjust read the adjusted values back from oParam
            // afterwards.
            UI.Dialog.SetPrintAdjust oDlg = new UI.Dialog.SetPrintAdjust(oParam);
            EnumResult eResult = oDlg.ShowDialog();

            // キャンセルなら
            if (eResult != EnumResult.OK)
            {
                return eResult;
            }
            return EnumResult.OK;
        }

        // 印刷パラメータダイアログ表示
        public EnumResult SetPrintAdjust(string sFilePath, PrintAdjustParam oParam)
        {
            // Same as the overload above, but passes the layout file path to the dialog; used when
            // the layout name is to be shown.
            UI.Dialog.SetPrintAdjust oDlg = new UI.Dialog.SetPrintAdjust(sFilePath, oParam);
            EnumResult eResult = oDlg.ShowDialog();

            // キャンセルなら
            if (eResult != EnumResult.OK)
            {
                return eResult;
            }
            return EnumResult.OK;
        }

        // 出力ファイル選択
        public EnumResult SelectOutputFile(EnumDeviceType eDeviceType, out string sOutputFilePath)
        {
            // Cleared first so the out value is empty when the dialog is cancelled.
            sOutputFilePath = string.Empty;

            // 決められた初期フォルダ
            CustomSaveFileDialog oDlg = CustomSaveFileDialog.Create(EnumFileDialogType.SavePrinter);

            oDlg.Title = GetBaseString("OutputFileDialog.Title");
            // Non-colour devices get the PRN filter; colour devices get the XPS filter.
            if (eDeviceType != EnumDeviceType.ColorPrinter)
            {
                oDlg.Filter = GetBaseString("OutputFileDialog.PrnFilter");
            }
            else
            {
                oDlg.Filter = GetBaseString("OutputFileDialog.XpsFilter");
            }

            // The dialog is owned by the application's main window. Every non-OK result is
            // reported as Cancel.
            if (oDlg.ShowDialog(System.Windows.Application.Current.MainWindow) != EnumResult.OK)
            {
                return EnumResult.Cancel;
            }
            sOutputFilePath = oDlg.FileName;

            return EnumResult.OK;
        }

        // 有効なプリンタかどうかを判定する
        public bool IsValidPrinter(string sPrinterName, EnumDeviceType eDevieType)
        {
            // プリンタ名が未設定なら

            if (string.IsNullOrEmpty(sPrinterName))
            {
                // 未検出
                return false;
            }

            // Only ColorPrinter devices go through a printer driver. The switch is set before the
            // lookup, so Manager.Printer stays in this mode even when the method later returns
            // false.
            bool bIsPrinterDriver = eDevieType == EnumDeviceType.ColorPrinter;

            // プリンタドライバスイッチ
            Manager.Printer.EnablePrinterDriver = bIsPrinterDriver;

            // インストール済みプリンタに存在するなら
            try
            {
                // Exact, case-sensitive name match against the printers installed on this machine.
                // If enumerating them throws, the printer is treated as invalid.
                IEnumerable<string> oCaption = from string sCaption in PrinterSettings.InstalledPrinters
                                               where sCaption == sPrinterName
                                               select sCaption;

                if (oCaption == null || !oCaption.Any())
                {
                    // 処理無し
                    return false;
                }
            }
            catch
            {
                return false;
            }

            // Raster devices pass only if the caption is recognised by IsTelriviaPrinterCaption.
            // Color devices pass only if the installed driver is one HasEnablePrinterDriver
            // accepts.
            if (!bIsPrinterDriver)
            {
                // ラスタ系ならSATOプリンタかどうか確認する
                return Manager.Printer.IsTelriviaPrinterCaption(sPrinterName);
            }
            else
            {
                string driverName = Manager.Printer.GetDriverName(sPrinterName);
                // カラー系ならイネーブル系かどうかを成否とする()
                return Manager.Printer.HasEnablePrinterDriver(driverName);
            }
        }

        /// <summary>
        /// 有効かどうかを判定する(クラウドプリンタ用)
        /// </summary>
        /// <param name="sPrinterName"></param>
        /// <param name="eDevieType"></param>
        /// <param name="nDeviceId"></param>
        /// <param name="bIsGetPrinter"></param>
        /// <returns></returns>
        public bool IsValidCloudPrinter(string sPrinterName, EnumDeviceType eDevieType, int nDeviceId, bool bIsGetPrinter = false)
        {
            // プリンタ名が未設定なら
            if (string.IsNullOrEmpty(sPrinterName))
            {
                // 未検出
                return false;
            }
            // ColorPrinter devices always fail this check, before the cloud manager is touched.
            if (eDevieType == EnumDeviceType.ColorPrinter)
            {
                return false;
            }
            var ret = true;

            // Two paths. When IsSasClpPrinters is false, the printer list may have to be fetched
            // first; otherwise the printer data already held is searched directly. In both paths a
            // match needs the same printer name and the same device ID.
            SasClpManager manager = SasClpManager.GetInstance;
            if (!manager.IsSasClpPrinters || manager.Data.Printers.Count < 0)
            {
                IEnumerable<SasClpDataPrinter> oFoundPrinters;
                // Without bIsGetPrinter, ret is set to false and the search below cannot set it
                // back to true, so this path always returns false.
                if (!bIsGetPrinter)
                {
                    // 未検出
                    ret = false;
                }
                else
                {
                    // A fetch is only started when no other access is in progress; otherwise the
                    // check fails at once instead of waiting.
                    if (!manager.IsSasAccessFinish)
                    {
                        return false;
                    }
                    // The thread ID string joins the application's SAS prefix with its thread
                    // character, the same form SelectLayoutPrinter builds for authentication.
                    string threadIDStr = Manager.App.GetSasThreadIDPrefix() + Manager.App.SasThreadIDCharacter;
                    manager.GetPrinters(threadIDStr);
                    // Blocks the calling thread, checking once per second until the manager
                    // reports that the request has finished.
                    while (!manager.IsSasAccessFinish)
                    {
                        Thread.Sleep(1000);   // プリンタ情報取得が完了するまで待つ
                    }
                    if (!manager.IsSasAccessFinish)
                    {
                        return false;
                    }
                }
                oFoundPrinters = from SasClpDataPrinter oItem in manager.Data.Printers
                                     where
                                         oItem.PrinterName == sPrinterName
                                         && oItem.DeviceId == nDeviceId
                                     select oItem;

                if (oFoundPrinters == null || !oFoundPrinters.Any())
                {
                    // 未検出
                    ret = false;
                }
            }
            else
            {
                IEnumerable<SasClpDataPrinter> oFoundPrinters;

                oFoundPrinters = from SasClpDataPrinter oItem in manager.Data.Printers
                                 where
                                     oItem.PrinterName == sPrinterName
                                     && oItem.DeviceId == nDeviceId
                                 select oItem;
                if (oFoundPrinters == null || !oFoundPrinters.Any())
                {
                    // 未検出
                    ret = false;
                }
            }
            return ret;
        }

        // 有効かどうかを判定する(クラウドプリンタ用)
        public bool IsValidCloudPrinterForAutoPrint(string sPrinterName, string sPrinterGroupName, EnumDeviceType eDevieType,
            int nDeviceId, bool bIsReload, out string sFoundPrinterName, out string sFoundPrinterDeviceName, out int nFoundDeviceId,
            out string sFoundGroupName, out string sFoundGroupId)
        {
            // All outputs start empty, with device ID -1, so a false result leaves them in this
            // state.
            sFoundPrinterName = string.Empty;
            sFoundPrinterDeviceName = string.Empty;
            nFoundDeviceId = -1;
            sFoundGroupId = string.Empty;
            sFoundGroupName = string.Empty;
            if (eDevieType == EnumDeviceType.ColorPrinter)
            {
                return false;
            }
            var ret = true;
            SasClpManager manager = SasClpManager.GetInstance;
            // Resolution order: unless bIsReload is set, the cached printer list is tried first.
            // The method falls back to a fresh fetch when the cache cannot be loaded or does not
            // give exactly one match. Example: a cache holding two printers named X in different
            // groups, searched with an empty group name and device ID -1, gives two matches, so
            // the list is fetched again.
            bool isGetFromCache = true;
            List<SasClpDataPrinter> matchPrinters = new List<SasClpDataPrinter>();
            if (!bIsReload)
            {
                isGetFromCache = manager.GetPrintersFromCache();
                if (isGetFromCache)
                {
                    matchPrinters = GetMatchPrinters(sPrinterName, sPrinterGroupName, nDeviceId);
                    if (matchPrinters == null || !matchPrinters.Any() || matchPrinters.Count() > 1)
                    {
                        isGetFromCache = false;
                    }
                }
            }
            if (bIsReload || !isGetFromCache)
            {
                // A fetch is only started when no access is in progress; otherwise the check fails
                // at once.
                if (!manager.IsSasAccessFinish)
                {
                    return false;
                }
                // Requests the printer list only, then polls once per second until
                // IsSasAccessFinish turns true.
                manager.GetPrintersOnlyPrinterList(string.Empty, true, true);
                while (!manager.IsSasAccessFinish)
                {
                    Thread.Sleep(1000);   // プリンタ情報取得が完了するまで待つ
                }
                if (!manager.IsSasAccessFinish)
                {
                    return false;
                }
                // An exception recorded by the manager during the fetch is raised as a generic
                // Exception carrying the GetCloudPrinterFailed message, so callers must expect a
                // throw as well as false.
                if (manager.GetSasAccessException != null)
                {
                    throw new Exception(StringResource.MessageBoxText.GetCloudPrinterFailed);
                }

                // *.spから漏れやプリンタ情報が更新されていない不整合があるので、ここで*.spの更新処理を行う
                SASPrinterListInfo oSASPrinterListInfo = new SASPrinterListInfo();
                // Rebuilds the saved printer list from the freshly fetched data. Fields the fetch
                // does not carry are stored as empty strings.
                foreach (var oItem in manager.Data.Printers)
                {
                    PrinterListItem oPrinterListItem = new PrinterListItem
                    {
                        DeviceId = oItem.DeviceId,
                        PrinterName = oItem.PrinterName,
                        DeviceName = string.Empty,
                        DeviceSerialNo = string.Empty,
                        GroupName = oItem.GroupName,
                        Status = string.Empty,
                        JobNum = string.Empty,
                        GroupId = oItem.GroupId,
                        LoginId = oItem.LoginId,
                        LastLoginAt = oItem.LastLoginAt,
                        PauseStatus = string.Empty,
                        DeviceStatus = string.Empty,
                        IsParentGroup = oItem.IsParentGroup
                    };
                    oSASPrinterListInfo.PrinterList.Add(oPrinterListItem);
                }
                // Saved before matching, so the stored list follows the fetch even when no single
                // printer matches below.
                oSASPrinterListInfo.Save(true);

                matchPrinters = GetMatchPrinters(sPrinterName, sPrinterGroupName, nDeviceId);
            }
            // Success needs exactly one match. Zero matches or several matches both return false,
            // with the outputs left empty.
            if (matchPrinters == null || !matchPrinters.Any() || matchPrinters.Count() > 1)
            {
                // 未検出
                ret = false;
            }
            else
            {
                sFoundPrinterName = matchPrinters.First().PrinterName;
                sFoundPrinterDeviceName = matchPrinters.First().DeviceName;
                nFoundDeviceId = matchPrinters.First().DeviceId;
                sFoundGroupId = matchPrinters.First().GroupId;
                sFoundGroupName = matchPrinters.First().GroupName;
            }
            return ret;
        }

        // カウンタ設定ダイアログの表示  
        public EnumResult SetCounterJudgeValue(CounterItem oItem, bool bExpansion, bool bExpansionGlobal)
        {
            // The dialog edits a clone, so a cancel leaves oItem untouched.
            SetJudgeValue oDlg = new SetJudgeValue(oItem.Clone() as CounterItem, bExpansion, bExpansionGlobal);
            EnumResult eResult = oDlg.ShowDialog();

            // OKなら
            if (eResult == EnumResult.OK)
            {
                // 判定値を反映する
                CounterItem oDummyItem = oDlg.DataContext as CounterItem;
                // On OK, each edited value is written back by its Index, not by its position in
                // the list. Example: if the clone's first entry has Index 3, its Value goes to
                // oItem.JudgeValueItems[3].
                for (int i = 0; i < oDummyItem.JudgeValueItems.Count; i++)
                {
                    oItem.JudgeValueItems[oDummyItem.JudgeValueItems[i].Index].Value = oDummyItem.JudgeValueItems[i].Value;
                }
            }
            return eResult;
        }
        // プリンタ選択ダイアログの表示
        public EnumResult SelectLayoutPrinter(bool bIsShownLayoutName, string sLayoutFilePath, MLFile oLayoutFile, bool bIsCloudPrint, bool bIsAutoPrint, bool bIsTestPrint, bool bNotSetPrintDestination, MLFileSettings oMLFileSettings, MLFile oSortFile = null)
        {
            // プリンタのインストール状態のチェック
            bool bIsException = false;
            // Fails early with a warning when no printer is installed or the installed list cannot
            // be read, before any dialog opens or the cloud is accessed.
            try
            {
                if (PrinterSettings.InstalledPrinters.Count < 1)
                {
                    bIsException = true;
                }
            }
            catch
            {
                bIsException = true;
            }
            if (bIsException)
            {
                // メッセージ「プリンタが見つかりません。」を表示する
                MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.InstalledPrintersNotFound, MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            // プリンタドライバスイッチ
            Manager.Printer.EnablePrinterDriver = (oLayoutFile.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter);
            // Each starting value comes from oMLFileSettings when one is given, otherwise from the
            // layout file itself.
            string sDefaultPrinter = oMLFileSettings != null ? oMLFileSettings.DefaultPrinter: oLayoutFile.DefaultPrinter;
            string sCloudPrinterName = oMLFileSettings != null ? oMLFileSettings.CloudPrinterName : oLayoutFile.CloudPrinterName;
            string sCloudPrinterDeviceName = oMLFileSettings != null ? oMLFileSettings.CloudPrinterDeviceName : oLayoutFile.CloudPrinterDeviceName;
            int nCloudPrinterDeviceID = oMLFileSettings != null ? oMLFileSettings.CloudPrinterDeviceID : oLayoutFile.CloudPrinterDeviceID;
            EnumPrintDestination ePrintDestination = oMLFileSettings != null ? oMLFileSettings.PrintDestination : oLayoutFile.PrintDestination;
            string sCloudPrinterGroupID = oMLFileSettings != null ? oMLFileSettings.CloudPrinterGroupID : oLayoutFile.CloudPrinterGroupID;
            string sCloudPrinterGroupFilter = oMLFileSettings != null ? oMLFileSettings.CloudPrinterGroupFilter : oLayoutFile.CloudPrinterGroupFilter;
            string sCloudPrinterGroupName = oMLFileSettings != null ? oMLFileSettings.CloudPrinterGroupName : oLayoutFile.CloudPrinterGroupName;
            SelectPrinterParam oParam;
            // Telrivia devices get a parameter built on a clone of the design settings. Other
            // devices go through CreatePrinterDriver with the layout's own DesignSettings object
            // rather than a clone.
            if (oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                bool isAddAutomaticLabel;
                // isAddAutomaticLabel is always true for MLV5 layouts. Otherwise it is true when
                // cloud printing is unavailable, or for an auto-print to a local printer whose
                // destination is set. Example: cloud available, bIsAutoPrint true, destination
                // LocalPrinter and bNotSetPrintDestination false give true; the same with
                // bIsAutoPrint false gives false.
                if (oLayoutFile.IsMLV5Layout())
                {
                    isAddAutomaticLabel = true;
                }
                else
                {
                    isAddAutomaticLabel = !Manager.App.IsAvailableCloudPrinter || (bIsAutoPrint && ePrintDestination == EnumPrintDestination.LocalPrinter && !bNotSetPrintDestination);
                }

                oParam = SelectPrinterParam.Create(
                                            sDefaultPrinter,
                                            oLayoutFile.DesignSettings.Clone() as DesignSettings,
                                            sCloudPrinterName,
                                            sCloudPrinterDeviceName,
                                            nCloudPrinterDeviceID,
                                            ePrintDestination,
                                            sCloudPrinterGroupFilter,
                                            sCloudPrinterGroupName,
                                            sCloudPrinterGroupID,
                                            isAddAutomaticLabel);
            }
            else
            {
                oParam = SelectPrinterParam.CreatePrinterDriver(
                                            sDefaultPrinter,
                                            oLayoutFile.DesignSettings,
                                            sCloudPrinterName,
                                            sCloudPrinterDeviceName,
                                            nCloudPrinterDeviceID,
                                            ePrintDestination,
                                            sCloudPrinterGroupFilter,
                                            sCloudPrinterGroupName,
                                            sCloudPrinterGroupID);
            }
            string sThreadIDStr = string.Empty;
            // When cloud printing is available, authentication runs before any dialog opens.
            // Listeners of CloudAuthResultChanged first get Completed false, then in finally get
            // Completed true, with AuthResult true only if a response was obtained. An exception
            // during authentication therefore reports false instead of propagating.
            if (Manager.App.IsAvailableCloudPrinter)
            {
                sThreadIDStr = Manager.App.GetSasThreadIDPrefix() + Manager.App.SasThreadIDCharacter;
                var manager = SasClpManager.GetInstance;
                if (manager != null)
                {
                    AuthenticateResponse response = null;
                    try
                    {
                        CloudAuthResultChanged?.Invoke(this, new CloudAuthEventArgs() { Completed = false });
                        manager.Autenticate(sThreadIDStr);
                        response = manager.GetAuthenticateResponse(sThreadIDStr);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        CloudAuthResultChanged?.Invoke(this, new CloudAuthEventArgs() { Completed = true, AuthResult = (response != null) });
                    }
                }
            }
            // The cloud-capable dialog is used only for cloud print requests on non-MLV5 layouts
            // of a Telrivia device while cloud printing is available. Every other case uses the
            // local printer dialog.
            if (bIsCloudPrint && Manager.App.IsAvailableCloudPrinter && !oLayoutFile.IsMLV5Layout() && oLayoutFile.DesignSettings != null && oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                SelectCloudPrinter oDlg;
                if (bIsShownLayoutName)
                {
                    // With the layout name shown, this constructor receives neither the test-print
                    // flag nor the thread ID.
                    oDlg = new SelectCloudPrinter(sLayoutFilePath, oParam, bIsAutoPrint);
                }
                else
                {
                    oDlg = new SelectCloudPrinter(oParam, bIsAutoPrint, bIsTestPrint, sThreadIDStr);
                }
                // The dialog shows in the taskbar only when the application was started from the
                // command line.
                oDlg.ShowInTaskbar = FromCommandLine;
                EnumResult eResult = oDlg.ShowDialog();
                if (eResult != EnumResult.OK)
                {
                    return eResult;
                }
                // For a test print only one destination is kept. Choosing a local printer clears
                // every cloud field and sets the device ID to -1; choosing a cloud destination
                // clears the local printer name.
                if (bIsTestPrint)
                {
                    if (oParam.PrintDestination == EnumPrintDestination.LocalPrinter)
                    {
                        oParam.CloudPrinterDeviceID = -1;
                        oParam.CloudPrinterDeviceName = string.Empty;
                        oParam.CloudPrinterGroupID = string.Empty;
                        oParam.CloudPrinterGroupFilter = string.Empty;
                        oParam.CloudPrinterGroupName = string.Empty;
                        oParam.CloudPrinterName = string.Empty;
                    }
                    else
                    {
                        oParam.PrinterName = string.Empty;
                    }
                }
            }
            else
            {
                SelectPrinter oDlg;
                if (bIsShownLayoutName)
                {
                    oDlg = new SelectPrinter(sLayoutFilePath, oParam);
                }
                else
                {
                    oDlg = new SelectPrinter(oParam);
                }
                oDlg.ShowInTaskbar = FromCommandLine;
                EnumResult eResult = oDlg.ShowDialog();
                if (eResult != EnumResult.OK)
                {
                    return eResult;
                }
            }
            // The confirmed choices always go into the layout file, even when the starting values
            // came from oMLFileSettings.
            oLayoutFile.DefaultPrinter = oParam.PrinterName;
            oLayoutFile.CloudPrinterName = oParam.CloudPrinterName;
            oLayoutFile.CloudPrinterDeviceName = oParam.CloudPrinterDeviceName;
            oLayoutFile.CloudPrinterDeviceID = oParam.CloudPrinterDeviceID;
            oLayoutFile.PrintDestination = oParam.PrintDestination;
            oLayoutFile.CloudPrinterGroupID = oParam.CloudPrinterGroupID;
            oLayoutFile.CloudPrinterGroupFilter = oParam.CloudPrinterGroupFilter;
            oLayoutFile.CloudPrinterGroupName = oParam.CloudPrinterGroupName;
            // Colour devices also carry a print ticket. Without a sort file, the ticket is
            // converted to PrinterSettings and applied to the layout's design settings together
            // with the driver name. With a sort file, the ticket and the original DPM go instead
            // to the sort entry whose path equals sLayoutFilePath; nothing changes if no entry
            // matches.
            if (oSortFile == null)
            {
                if (oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                {
                    PrinterSettings oPrinterSettings = Manager.Printer.ConvertPrintTicketToPrinterSettigns(oParam.PrinterName, oParam.DesignSettings.OutputPrintTicket);
                    oLayoutFile.DesignSettings.UpdatePrinterDriver(oPrinterSettings, Manager.Printer.GetDriverName(oParam.PrinterName), true);
                    oLayoutFile.DesignSettings.OutputPrintTicket = oParam.DesignSettings.OutputPrintTicket;
                    oLayoutFile.DefaultPrinter = oParam.PrinterName;
                }
            }
            else
            {
                if (oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                {
                    LayoutInfo oLayoutInfo = oSortFile.SortSettings.LayoutInfos.FirstOrDefault(oElement => File.Library.EqualsFilePath(oElement.FullPath, sLayoutFilePath));
                    if (oLayoutInfo != null)
                    {
                        oLayoutInfo.PrintTicket = oParam.DesignSettings.OutputPrintTicket;
                        oLayoutInfo.LayoutOriginalDpm = oParam.DesignSettings.LayoutOriginalDpm;
                    }
                }
            }
            return EnumResult.OK;
        }

        // SAS設定コマンド起動
        public EnumResult OpenSasSettings()
        {
            try
            {
                // プロセス実行
                Process ps = new Process();
                // The maintenance tool is looked up next to the executing assembly, using the
                // assembly's escaped code base converted to a local path.
                string file = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                ps.StartInfo.FileName = Path.Combine(file, "MLMaintenance.exe");
                ps.StartInfo.Arguments = "/ss";
                ps.Start();

                // Waits for the maintenance tool to exit, so the calling thread is blocked while
                // the tool is open.
                ps.WaitForExit();
                return EnumResult.OK;
            }
            catch (Exception e)
            {
                // エラー処理
                HandleException(e);
                return EnumResult.Error;
            }
            finally
            {
                // 保守カウンタ設定を読み込む
                string error;
                // Runs in finally, so the maintenance settings are reloaded after success and
                // after failure alike; the error text is discarded.
                Manager.App.InitMaintenanceSettings(out error);
            }
        }

        // ジョブ一覧ウィンドウ起動
        public EnumResult OpenJobWindow(int DeviceId)
        {
            try
            {
                // A negative device ID is rejected before any process is started.
                if (DeviceId < 0)
                {
                    return EnumResult.Error;
                }
                // プロセス実行
                Process ps = new Process();
                string file = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                ps.StartInfo.FileName = Path.Combine(file, "MLCloudPrintSpooler.exe");
                // Example: device ID 12 gives the argument "/jw 12".
                string arg = string.Format("/jw {0}", DeviceId.ToString());
                ps.StartInfo.Arguments = arg;
                // Unlike OpenSasSettings, this method does not wait for the process.
                // EnableRaisingEvents makes the process raise Exited, which goes to
                // OpenJobWindow_Exited.
                ps.Exited += new EventHandler(OpenJobWindow_Exited);
                ps.EnableRaisingEvents = true;
                ps.Start();
                return EnumResult.OK;
            }
            catch (Exception e)
            {
                // エラー処理
                HandleException(e, true);
                return EnumResult.Error;
            }
        }

        private void OpenJobWindow_Exited(object sender, EventArgs e)
        {
        }

        // 印刷パラメータ設定ダイアログ設定
        protected EnumResult SetLayoutPrintAdjust(bool bIsShownLayoutName, string sLayoutFilePath, MLFile oLayoutFile)
        {
            // プリンタドライバスイッチ
            Manager.Printer.EnablePrinterDriver = (oLayoutFile.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter);

            // A colour layout whose default printer is not installed can still be adjusted if its
            // recorded driver is one that HasEnablePrinterDriver accepts. A placeholder entry is
            // then registered with the layout's DPM and the sheet size converted from millimetres
            // to dots. Otherwise the method returns Error without showing a message.
            if (oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter && Manager.Printer.Printers.PrinterInfo(oLayoutFile.DefaultPrinter) == null)
            {
                if (!Manager.Printer.HasEnablePrinterDriver(oLayoutFile.DesignSettings.ColorPrinterSettings.DriverName))
                {
                    return EnumResult.Error;
                }
                IntSize oSheetSize = new IntSize
                {
                    Width = Design.Library.MmToDot(oLayoutFile.DesignSettings.PrinterDpm, oLayoutFile.DesignSettings.SheetSettings.SheetWidth),
                    Height = Design.Library.MmToDot(oLayoutFile.DesignSettings.PrinterDpm, oLayoutFile.DesignSettings.SheetSettings.SheetHeight)
                };
                Manager.Printer.SetNotFoundPrinterDriver(oLayoutFile.DefaultPrinter,
                                            oLayoutFile.DesignSettings.PrinterDpm, oSheetSize);
            }

            // Works on a clone, so cancelling the dialog leaves the layout unchanged; only an OK
            // result writes back, through SetDesignSettings.
            DesignSettings oCloneDesignSettings = oLayoutFile.DesignSettings.Clone() as DesignSettings;
            if (oCloneDesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
            {
                // For colour devices the default printer name becomes the model. When the layout
                // has no output ticket yet, the DPM is taken from that printer's device if the
                // printer is known.
                oCloneDesignSettings.PrinterModel = oLayoutFile.DefaultPrinter;
                if (oLayoutFile.DesignSettings.OutputPrintTicket == null && Manager.Printer.Printers.PrinterInfo(oCloneDesignSettings.PrinterModel) != null)
                {
                    oCloneDesignSettings.PrinterDpm = Manager.Printer.Printers.PrinterInfo(oCloneDesignSettings.PrinterModel).Device.Dpm;
                }
            }
            string sError;
            // Create returns null on failure and fills sError, which is then shown as a warning.
            PrintAdjustParam oParam = PrintAdjustParam.Create(oCloneDesignSettings, out sError);
            if (oParam == null)
            {
                // メッセージ：印刷パラメータ設定に失敗しました。
                MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            EnumResult eResult;
            if (bIsShownLayoutName)
            {
                eResult = SetPrintAdjust(sLayoutFilePath, oParam);
            }
            else
            {
                eResult = SetPrintAdjust(oParam);
            }
            if (eResult != EnumResult.OK)
            {
                return eResult;
            }

            // Copies the adjusted values into the layout's own DesignSettings, not into the clone.
            oParam.SetDesignSettings(oLayoutFile.DesignSettings);
            return EnumResult.OK;
        }

        // 設定ダイアログ設定
        protected EnumResult SetLayoutSequence(bool bIsShownLayoutName, string sLayoutFilePath, MLFile oLayoutFile)
        {
            // プリンタドライバスイッチ
            Manager.Printer.EnablePrinterDriver = (oLayoutFile.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter);

            // Same placeholder handling as SetLayoutPrintAdjust for a colour layout whose default
            // printer is missing.
            if (oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter &&
                Manager.Printer.Printers.PrinterInfo(oLayoutFile.DefaultPrinter) == null)
            {
                if (!Manager.Printer.HasEnablePrinterDriver(oLayoutFile.DesignSettings.ColorPrinterSettings.DriverName))
                {
                    return EnumResult.Error;
                }
                IntSize oSheetSize = new IntSize
                {
                    Width = Design.Library.MmToDot(oLayoutFile.DesignSettings.PrinterDpm, oLayoutFile.DesignSettings.SheetSettings.SheetWidth),
                    Height = Design.Library.MmToDot(oLayoutFile.DesignSettings.PrinterDpm, oLayoutFile.DesignSettings.SheetSettings.SheetHeight)
                };
                Manager.Printer.SetNotFoundPrinterDriver(oLayoutFile.DefaultPrinter,oLayoutFile.DesignSettings.PrinterDpm, oSheetSize);
            }

            // These locals are shared with the finally block, which closes the global file stream
            // only when OpenEditMode requested it through bClose.
            string sGlobalInformationFile = oLayoutFile.DesignSettings.GlobalInformationFile;
            string sError;
            FileStream oFileStream = null;
            bool bClose = true;
            MLFile oGlobalFile = null;
            OpenEditModeError eError = OpenEditModeError.OK;
            try
            {
                // グローバルフォルダ
                if (!string.IsNullOrEmpty(sGlobalInformationFile))
                {
                    // The stored global file path is resolved against the folder of the layout
                    // file.
                    sGlobalInformationFile = LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(sLayoutFilePath), sGlobalInformationFile);

                    // 編集モードでグローバル管理DBファイルを開く
                    if (!Manager.File.OpenEditMode(sGlobalInformationFile, out oFileStream, out bClose, out oGlobalFile, out sError, out eError))
                    {
                        // When the edit-mode open fails in MLPrint, the code checks whether
                        // Manager.File is in the refer-only state. If so, it checks whether the
                        // global file can still be opened for reading as a Global file that yields
                        // global counters for this layout.
                        bool bIsReferMode = false;
                        bool bIsShowLayout = false;
                        bool bIsOpenReferMode = false;
                        if (Manager.App.ApplicationType == EnumApplicationType.MLPrint)
                        {
                            bIsReferMode = (Manager.File.OpenState == EnumOpenState.OpenedReferOnly);
                            if (bIsReferMode)
                            {
                                string sOpenReferModeError;
                                string sGlobalInformationFilePath = sGlobalInformationFile;
                                FileStream oFileStream_ = null;
                                bool bClose_ = true;
                                MLFile oMLFile_ = null;
                                OpenEditModeError eError_ = OpenEditModeError.OK;
                                bIsOpenReferMode = Manager.File.OpenReferMode(sGlobalInformationFilePath, out oFileStream_, out bClose_, out oMLFile_, out sOpenReferModeError, out eError_);
                                if (bIsOpenReferMode && oMLFile_.FileType == EnumFileType.Global && ArrayOfCounterItem.CreateGlobal(Path.GetDirectoryName(sLayoutFilePath), oLayoutFile, oMLFile_).Count > 0)
                                {
                                    bIsShowLayout = true;
                                }
                            }
                        }
                        // Outcomes: a FileOpenFailed error in refer-only MLPrint, with a readable
                        // global file that has counters, shows GlobalSequenceNotAllow. The same
                        // case with no counters continues to the counter dialog. Every other
                        // failure shows the open-failed error. Both message paths return Error.
                        if (eError == OpenEditModeError.FileOpenFailed && bIsReferMode && bIsOpenReferMode && bIsShowLayout)
                        {
                            // グローバル変数は適切なファイルを指定してください。
                            MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.GlobalSequenceNotAllow, MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }
                        else if (eError != OpenEditModeError.FileOpenFailed || !bIsReferMode || !bIsOpenReferMode || bIsShowLayout)
                        {
                            // メッセージ：{0}のオープンに失敗しました。\n{1}
                            MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetOpenFileFailed(sGlobalInformationFile, sError), MessageBoxButton.OK, null, "#AppName#");
                            return EnumResult.Error;
                        }
                    }
                    // グローバルでなければ
                    else if (oGlobalFile.FileType != EnumFileType.Global)
                    {
                        // メッセージ：変数定義時とは異なるファイルが読み込まれました。/#br#ファイル名: {0}
                        MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetGlobalMismatch(sGlobalInformationFile), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                }

                // カウンタ定義設定ダイアログ表示
                ArrayOfCounterItem oCounterItems = ArrayOfCounterItem.Create(Path.GetDirectoryName(sLayoutFilePath), oLayoutFile, oGlobalFile);
                MLFileSettings oMLFileSettings = null;
                try
                {
                    // Per-user MLFileSettings are used only when the layout detaches printing
                    // info. Sort files, and layouts in MLPresetPrint, load settings for this
                    // layout path and login ID, creating fresh ones when none exist. Any exception
                    // falls back to the file-based counters.
                    if (oLayoutFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo)
                    {
                        oMLFileSettings = Manager.File.MLFileSettings;
                        if (Manager.File.FileType == EnumFileType.Sort ||
                            (Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint && Manager.File.FileType == EnumFileType.Layout))
                        {
                            Exception ex;
                            oMLFileSettings = MLFileSettings.Load(sLayoutFilePath, LoginId, out ex);
                            if (oMLFileSettings == null)
                            {
                                oMLFileSettings = new MLFileSettings(oLayoutFile, sLayoutFilePath, LoginId);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    oMLFileSettings = null;
                }

                // Saved counters replace the file-based ones only when at least one is present.
                // Entries missing Detail, Type or Reference get their strings refilled by
                // SetStrings, using the layout's MLV6 format check.
                if (oMLFileSettings != null && oMLFileSettings.CounterItems != null && oMLFileSettings.CounterItems.Any())
                {
                    oCounterItems = oMLFileSettings.CounterItems;

                    if (oCounterItems != null)
                    {
                        // MLFileに[String設定]の更新情報がなかった場合
                        if (oCounterItems.Any(o => string.IsNullOrEmpty(o.Detail) || string.IsNullOrEmpty(o.Type) || string.IsNullOrEmpty(o.Reference)))
                        {
                            bool isMLV6 = oLayoutFile.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6);
                            oCounterItems = ArrayOfCounterItem.SetStrings(oCounterItems, isMLV6);
                        }
                    }
                }

                // Both flags tell the counter dialog which format the layout file and the global
                // file use. When oLayoutFile is null, they come from the files that Manager.File
                // holds.
                bool isLayoutMLV6 = false;
                bool isGlobalMLV6 = false;

                if (oLayoutFile != null)
                {
                    isLayoutMLV6 = oLayoutFile.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6);
                    if (oGlobalFile != null)
                    {
                        isGlobalMLV6 = oGlobalFile.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6);
                    }
                }
                else
                {
                    if (Manager.File != null && Manager.File.MLFile != null)
                    {
                        isLayoutMLV6 = Manager.File.MLFile.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6);
                    }
                    if (Manager.File != null && Manager.File.GlobalFile != null)
                    {
                        isGlobalMLV6 = Manager.File.GlobalFile.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6);
                    }
                }

                SetCounter oDlg;
                if (bIsShownLayoutName)
                {
                    oDlg = new SetCounter(sLayoutFilePath, oCounterItems, isLayoutMLV6, isGlobalMLV6);
                }
                else
                {
                    oDlg = new SetCounter(oCounterItems, isLayoutMLV6, isGlobalMLV6);
                }
                // A cancel returns before anything is saved, so the settings, the layout and the
                // global file stay unchanged.
                EnumResult oResult = oDlg.ShowDialog();

                // キャンセルなら
                if (oResult != EnumResult.OK)
                {
                    return oResult;
                }

                // The settings are saved first and save errors are ignored; the layout and global
                // files are then updated separately.
                if (oMLFileSettings != null)
                {
                    oMLFileSettings.CounterItems = oCounterItems;
                    try
                    {
                        string errorMsg;
                        oMLFileSettings.Save(out errorMsg, false);
                    }
                    catch (Exception) { }
                }

                // レイアウトの編集情報、グローバルの編集情報を新しいインスタンスに反映させる  
                if (!oCounterItems.SetMLFile(oLayoutFile, oGlobalFile, out sError))
                {
                    // メッセージ：ファイルの保存に失敗しました。\n{0}
                    MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetSaveFailed(sError), MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                // グローバルファイルの変更処理
                if (oGlobalFile != null)
                {
                    // Only the global file is saved here, partially, through the stream opened in
                    // edit mode. OK switches the reference copy to the new global data; Error
                    // shows the save failure and returns Error; any other result continues.
                    EnumResult eRet = Manager.File.SaveMLFilePartially(oFileStream, oGlobalFile, out sError);
                    //グローバルファイルに変更があった場合
                    if (eRet == EnumResult.OK)
                    { // グローバルファイルに変更があった場合は、参照ファイルを切り替える
                        Manager.File.SetReferFile(sGlobalInformationFile, oGlobalFile);
                    }
                    // エラーなら
                    else if (eRet == EnumResult.Error)
                    {
                        // メッセージ：ファイルの保存に失敗しました。\n{0}
                        MessageBoxBase.ShowErrorLevelMessage(StringResource.MessageBoxText.GetSaveFailed(sError), MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                }

                // 管理ファイルの内容を更新
                if (oMLFileSettings != null)
                {
                    // The settings held by Manager.File are replaced only after every earlier save
                    // step has passed.
                    Manager.File.MLFileSettings = oMLFileSettings;
                }

                return EnumResult.OK;
            }
            finally
            {
                // Runs on every return path, including the early error returns above.
                if (oFileStream != null && bClose)
                {
                    // ファイルクローズ
                    File.Library.CloseMLFile(oFileStream);
                }
            }
        }

        // 前回試し印字で指定したパラメータをリセットする
        public void ResetPreviousTestPrintParam()
        {
            // Clears the static value for all instances.
            m_oPreviousTestPrintParam = null;
        }

        // マッチしたプリンタ一覧を取得する
        private List<SasClpDataPrinter> GetMatchPrinters(string sPrinterName, string sPrinterGroupName, int nDeviceId)
        {
            // Returns an empty list, never null, when the manager is missing or nothing matches.
            List<SasClpDataPrinter> matchPrinters = new List<SasClpDataPrinter>();
            SasClpManager manager = SasClpManager.GetInstance;
            IEnumerable<SasClpDataPrinter> oFoundPrinters = null;
            if (manager != null)
            {
                // Because && binds tighter than ||, an item matches when its name equals
                // sPrinterName and either no group name is given or its group equals it, or when
                // nDeviceId is not -1 and the device IDs agree. Example: name A, an empty group
                // name and ID 5 match every printer named A in any group, plus the printer with ID
                // 5. An empty name with ID -1 matches nothing.
                oFoundPrinters = from SasClpDataPrinter oItem in manager.Data.Printers
                                 where
                                     !string.IsNullOrEmpty(sPrinterName) && sPrinterName.Equals(oItem.PrinterName)
                                     && ((string.IsNullOrEmpty(sPrinterGroupName)) || (!string.IsNullOrEmpty(sPrinterGroupName) && sPrinterGroupName.Equals(oItem.GroupName)))
                                     || (nDeviceId != -1 && oItem.DeviceId == nDeviceId)
                                 select oItem;
            }
            if (oFoundPrinters != null)
            {
                matchPrinters = oFoundPrinters.ToList();
            }

            return matchPrinters;
        }
        #endregion
    }
}
