/*
 * Runs the converter's application-level work. The constructor loads the string resources and sets
 * the application type, display name and version. Initialize runs the base initialization and then
 * loads printer definitions from a PrinterFile folder beside the executing assembly. Option data
 * lives in m_oOption: LoadOptionData reads it from an XML file in the shared data folder and
 * upgrades older file versions, EditOption edits a clone in the option dialog, and SaveOptionData
 * writes it back only when the edited copy differs. The remaining methods are thin wrappers that
 * report failures through message boxes or an error string.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLConvert.App
{
    /// <summary>
    /// [説明]アプリケーションマネージャクラス
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.App.ManagerBase
    {
        #region オーバーライド

        public Manager()
        {
            FrameworkElement oFrameworkElement = new FrameworkElement();
            oFrameworkElement.Resources = LibResource.GetDictionary("App/String.xaml");
            SetRecource(oFrameworkElement);

            this.ApplicationType = MLV5.Common.App.EnumApplicationType.MLConvert;
            // The display name is derived from the ApplicationType enum value's display-string
            // attribute, so ApplicationType must already be set on the line above.
            this.Name = MLV5.Common.App.DisplayStringAttributeApp.GetEnumDisplayString(typeof(MLV5.Common.App.EnumApplicationType), this.ApplicationType);
            // Formatting with {0} gives the Version's ToString form, e.g. 1.2.0.0.
            m_sApplicationVersion = string.Format("{0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
        }

        #endregion

        #region 内部データ

        /// <summary>
        /// [説明]オプションデータ
        /// </summary>
        private MLV5.MLConvert.App.Data.Option m_oOption;

        /// <summary>
        /// [説明]ダイアログ設定
        /// </summary>
        private MLV5.MLConvert.App.Data.DialogSettings m_oDialogSettings;

        #endregion

        #region プロパティ

        /// <summary>
        /// [説明]オプションデータ
        /// </summary>
        public MLV5.MLConvert.App.Data.Option OptionData
        {
            get { return m_oOption; }
        }

        /// <summary>
        /// [説明]ダイアログ設定
        /// </summary>
        public MLV5.MLConvert.App.Data.DialogSettings DialogSettings
        {
            get { return m_oDialogSettings; }
        }

        #endregion

        #region 内部設定値

        /// <summary>
        /// [説明]オプションファイルパス
        /// </summary>
        private string OptionFilePath
        {
            // Built from the shared DataFolder, e.g. a DataFolder of C:\Data gives
            // C:\Data\MLConvert.Option.xml. LoadOptionData and SaveOptionData both go through this
            // property, so reads and writes hit the same file.
            get { return System.IO.Path.Combine(MLV5.Common.App.ManagerBase.DataFolder, "MLConvert.Option.xml"); }
        }

        #endregion

        #region メソッド

        #region 初期化

        /// <summary>
        /// [説明]初期化
        /// </summary>
        /// <param name="sError">エラー内容</param>
        /// <returns>成功：true,失敗：false</returns>
        public override bool Initialize(out string sError)
        {
            sError = string.Empty;
            // Base initialization runs first. When it fails, its error string is passed out
            // unchanged and the printer files are never loaded.
            if (!base.Initialize(out sError)) { return false; }

            try
            {
                //V4プリンタファイルのロード
                string sFolderPath = string.Format(@"{0}",
                   Path.GetDirectoryName(
                       new Uri(System.Reflection.Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath));
                // EscapedCodeBase is a URI, so LocalPath turns it back into a file-system path
                // before the directory is taken. The result is a PrinterFile folder next to the
                // assembly, e.g. C:\App\MLConvert.dll gives C:\App\PrinterFile, independent of the
                // working directory.
                string sPrinterPath = Path.Combine(sFolderPath, @"PrinterFile"); //このフォルダ指定
                Telrivia.MultiLabelist.PrinterFile.PrinterObjectArray.LoadPrinterFile(sPrinterPath);
            }
            catch (Exception e)
            {
                // Any failure while locating or loading the printer files becomes a localized
                // message with the exception text filled in, and Initialize reports false.
                sError = this.GetString("Message.E_LoadV4PrinterFile", e.Message);
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// [説明]オプション設定の編集
        /// </summary>
        /// <param name="bInitial">オプション設定
        /// <para>true：初期化</para>
        /// <para>false：未初期化</para>
        /// </param>
        /// <returns>EnumResult</returns>
        /// <remarks>実装機能：0002</remarks>
        public EnumResult EditOption(bool bInitial = false)
        {
            // Editing works on a clone, because the dialog binds straight to the object it is
            // given. Cancel or a dialog error therefore leaves m_oOption untouched, and only OK
            // with changed content replaces it and saves.
            try
            {
                //初期化
                if (bInitial)
                {
                    // With bInitial true, the current options are replaced in memory by defaults
                    // before the dialog opens. The defaults stay in m_oOption even if the dialog
                    // is cancelled, but they reach the file only through the OK-and-changed path
                    // below.
                    m_oOption = new MLV5.MLConvert.App.Data.Option();
                    m_oOption.CreateDefaultData();
                }

                //オプションデータの編集
                MLV5.MLConvert.App.Data.Option oOption = m_oOption.Clone();
                MLV5.MLConvert.App.UI.Dialog.Option oOptionDialog = new MLV5.MLConvert.App.UI.Dialog.Option(oOption);
                Exception oException = null;
                // The dialog hands failures back through oException rather than throwing, which is
                // why the Error branch reads it.
                EnumResult eResult = oOptionDialog.ShowDialog(out oException);
                switch (eResult)
                {
                    //OK
                    case EnumResult.OK:
                        // Equals compares the original with the edited clone. When nothing
                        // changed, OK returns without writing the file or touching the log
                        // creator.
                        if (!m_oOption.Equals(oOption))
                        {
                            //オプション設定ファイルを保存
                            m_oOption = oOption;
                            // SaveOptionData's result is not checked here. It shows its own
                            // message on failure, and m_oOption already holds the new data either
                            // way.
                            SaveOptionData();

                            //ログの作成者がオプション設定と一致していない場合オプション設定を優先する
                            MLV5.MLConvert.Manager.Log.Creator = m_oOption.Basic.Creator;
                        }
                        break;

                    //エラー
                    case EnumResult.Error:
                        // The dialog's exception is passed to HandleException and then shown in an
                        // error box. Any other result, such as Cancel, falls through and is
                        // returned unchanged.
                        this.HandleException(oException, false);
                        MessageBoxBase.ShowErrorLevelMessage(
                            MLV5.Common.App.StringResource.MessageBoxText.GetSetOptionFailed(oException),
                            MessageBoxButton.OK);
                        break;
                }
                return eResult;
            }
            catch (Exception e)
            {
                // Exceptions thrown outside the dialog, for example from Clone or
                // CreateDefaultData, are reported like a dialog error and mapped to
                // EnumResult.Error.
                this.HandleException(e, false);
                MessageBoxBase.ShowErrorLevelMessage(
                    MLV5.Common.App.StringResource.MessageBoxText.GetSetOptionFailed(e),
                    MessageBoxButton.OK);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// [説明]ヘルプ表示
        /// </summary>
        /// <returns>true：成功</returns>
        public bool ShowHelp()
        {
            // Passes the main dialog's fixed help id to the base help call.
            return base.ShowHelp("MLConvert_Dialog_Main");
        }

        /// <summary>
        /// [説明]バージョン情報の表示
        /// </summary>
        /// <returns>EnumResult</returns>
        /// <remarks>実装機能：0004</remarks>
        public EnumResult ShowVersion()
        {
            try
            {
                MLV5.MLConvert.App.UI.Dialog.Version oVersion = new MLV5.MLConvert.App.UI.Dialog.Version();
                Exception oException = null;
                // Same pattern as EditOption: a dialog error comes back through oException and is
                // logged and shown, while any other result is returned as is.
                EnumResult eResult = oVersion.ShowDialog(out oException);
                if (eResult == EnumResult.Error)
                {
                    this.HandleException(oException, false);
                    MessageBoxBase.ShowErrorLevelMessage(
                        MLV5.Common.App.StringResource.MessageBoxText.GetShowVersionFailed(oException),
                        MessageBoxButton.OK);
                }
                return eResult;
            }
            catch (Exception e)
            {
                this.HandleException(e, false);
                MessageBoxBase.ShowErrorLevelMessage(
                    MLV5.Common.App.StringResource.MessageBoxText.GetShowVersionFailed(e),
                    MessageBoxButton.OK);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// [説明]アプリケーション終了
        /// </summary>
        public void Exit()
        {
            //メイン画面を閉じる
            MLV5.MLConvert.Manager.Window.Main.Close();
        }

        #region オプションファイル操作

        /// <summary>
        /// [説明]オプションファイルを読み込む
        /// </summary>
        /// <param name="sError">エラー内容</param>
        /// <returns>
        /// 成功：true
        /// <para>失敗：false</para>
        /// </returns>
        public bool LoadOptionData(out string sError)
        {
            // bResult stays false unless a success path sets it. The finally block relies on that
            // to wrap whatever text sError holds in the load-option message, e.g. a malformed XML
            // file turns the raw exception message into that formatted message.
            bool bResult = false;
            sError = string.Empty;
            try
            {
                //ファイルが存在していたら、オブジェクトを作成
                string sOptionDataFilePath = OptionFilePath;
                // A missing file is not treated as an error: the method returns true and m_oOption
                // is left as it was.
                if (System.IO.File.Exists(sOptionDataFilePath))
                {
                    // FileShare.Read lets other readers open the file while the XmlSerializer
                    // reads it.
                    using (System.IO.Stream oStream = new System.IO.FileStream(
                        sOptionDataFilePath,
                        System.IO.FileMode.Open,
                        System.IO.FileAccess.Read,
                        System.IO.FileShare.Read))
                    {
                        System.Xml.Serialization.XmlSerializer oCOptionDataSerializer =
                            new System.Xml.Serialization.XmlSerializer(typeof(MLV5.MLConvert.App.Data.Option));
                        // Malformed or mismatched XML makes Deserialize throw. The catch below
                        // then logs the exception and leaves bResult false.
                        m_oOption = oCOptionDataSerializer.Deserialize(oStream) as MLV5.MLConvert.App.Data.Option;

                        //バージョンが古いデータ形式の場合,コンバート処理を実行する
                        if (MLV5.MLConvert.App.Data.Option.ApplicationFileVersion > m_oOption.FileVersion)
                        {
                            // The field is passed by ref so the converter could replace it. The
                            // steps shown only adjust its items in place.
                            BackwardCompatible.Execute(ref m_oOption);
                        }

                        bResult = true;
                    }
                }
                else
                {
                    bResult = true;
                }
            }
            catch (Exception e)
            {
                sError = e.Message;
                // Only the raw exception message is kept here; the finally block turns it into the
                // user-facing message.
                base.OutputExceptionLog(e);
            }
            finally
            {
                if (!bResult)
                {
                    sError = MLV5.Common.App.StringResource.MessageBoxText.GetLoadOptionFile(sError);
                }
            }

            return bResult;
        }

        /// <summary>
        /// optionファイルを書き込む
        /// </summary>
        /// <returns>
        /// 成功：true
        /// <para>失敗：false</para>
        /// </returns>
        private bool SaveOptionData()
        {
            try
            {
                // The data folder is created on demand, so a save works even before any file has
                // been written there.
                string sDataFolder = Path.GetDirectoryName(OptionFilePath);
                if (!Directory.Exists(sDataFolder))
                {
                    Common.File.Library.CreateFolder(sDataFolder);
                }

                // Stamping the current file version before writing means the next LoadOptionData
                // finds an up-to-date version and skips the upgrade.
                m_oOption.FileVersion = MLV5.MLConvert.App.Data.Option.ApplicationFileVersion;
                string sError;
                // A non-OK save result is shown with the library's error text and reported as
                // false. Thrown exceptions are logged and shown separately in the catch.
                MLV5.Common.File.EnumSaveResult eSaveResult = MLV5.Common.File.Library.SaveFile(OptionFilePath, m_oOption, out sError, FileShare.Read);
                if (eSaveResult != MLV5.Common.File.EnumSaveResult.OK)
                {
                    MessageBoxBase.ShowErrorLevelMessage(
                        MLV5.Common.App.StringResource.MessageBoxText.GetSaveOptionFile(sError),
                        MessageBoxButton.OK);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                this.HandleException(e, false);
                MessageBoxBase.ShowErrorLevelMessage(
                    MLV5.Common.App.StringResource.MessageBoxText.GetSaveOptionFile(e.Message),
                    MessageBoxButton.OK);
                return false;
            }
        }
        #endregion

        #region WnidowSettingsファイル操作

        /// <summary>
        /// [説明]ダイアログ設定の読み込み
        /// </summary>
        /// <param name="sError">エラー内容</param>
        /// <returns>成功：true,失敗：false</returns>
        public bool LoadDialogSettings(out string sError)
        {
            bool bLoad;
            // Load returns the object and the success flag separately. The field takes whatever
            // object it returns, even when bLoad is false.
            m_oDialogSettings = MLV5.MLConvert.App.Data.DialogSettings.Load(out sError, out bLoad);
            return bLoad;
        }

        /// <summary>
        /// [説明]ダイアログ設定の書き込み
        /// </summary>
        /// <returns>成功：true,失敗：false</returns>
        public bool SaveDialogSettings()
        {
            try
            {
                string sError = string.Empty;
                // A failure reported through Save's return value shows Save's own error text
                // directly. An exception instead gets the window-settings message built from the
                // exception text.
                if (!m_oDialogSettings.Save(out sError))
                {
                    MessageBoxBase.ShowErrorLevelMessage(sError, MessageBoxButton.OK);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                this.HandleException(e, false);
                MessageBoxBase.ShowErrorLevelMessage(
                    MLV5.Common.App.StringResource.MessageBoxText.GetSaveWindowSettingsFile(e.Message),
                    MessageBoxButton.OK);
                return false;
            }
        }
        #endregion

        #region パスワード認証

        /// <summary>
        /// [説明]パスワード認証を行う
        /// </summary>
        /// <returns>
        /// パスワード認証成功：true
        /// <para>パスワード認証失敗：false</para>
        /// </returns>
        public bool CheckPasswordAuthentication()
        {
            // Only an OK result from AuthorizeBoot counts as authenticated. Any other result, or
            // an exception (logged and shown), makes the method return false.
            bool bResult = false;
            try
            {
                //パスワード認証
                if (AuthorizeBoot(false, false) == EnumResult.OK)
                {
                    //パスワード認証成功
                    bResult = true;                      
                }
                return bResult;
            }
            catch (Exception e)
            {
                this.HandleException(e, false);
                MessageBoxBase.ShowErrorLevelMessage(
                        MLV5.Common.App.StringResource.MessageBoxText.GetAuthenticatePasswordFailed(e),
                        MessageBoxButton.OK);

            }
            return bResult;
        }
        #endregion

        #region 消費税を取得する

        /// <summary>
        /// [説明]消費税を取得する
        /// </summary>
        /// <param name="nTaxValue1">旧消費税</param>
        /// <param name="nTaxValue2">新消費税</param>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>成功：true,失敗：false</returns>
        public bool GetTaxFromMLV4(out decimal nTaxValue1, out decimal nTaxValue2, out string sError)
        {
            // Both rates start at -1, the same default used for a missing ini key, so an absent
            // key later fails the 0–100 range check.
            nTaxValue1 = -1M;
            nTaxValue2 = -1M;
            sError = string.Empty;
            try
            {
                //消費税率取得
                string sFilePath = System.IO.Path.Combine(
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                    @"(C)TELRIVIA\MLV4\MLV4.ini");
                // The ini file lives under the machine-wide CommonApplicationData folder. If it is
                // missing, a warning message is returned with false and both rates stay at -1.
                if (!System.IO.File.Exists(sFilePath))
                {
                    sError = this.GetString("Message.W_MLV4IniFileNotFound");
                    return false;
                }
                // Both values come from the same section of the ini file; a missing key yields -1.
                nTaxValue1 = LibIniFile.GetDecimal("MLV4", "TaxValue1", -1M, sFilePath);
                nTaxValue2 = LibIniFile.GetDecimal("MLV4", "TaxValue2", -1M, sFilePath);
            }
            catch (Exception e)
            {
                sError = string.Format(this.GetString("Message.W_MLV4IniFileLoadFailed"), e.Message);
                return false;
            }
            // Each rate must lie between 0 and 100 inclusive. For example, 8 and 10 pass, while -1
            // from a missing key or 110 fails with the invalid-value warning; the out parameters
            // still carry the values read.
            if (nTaxValue1 < 0 || nTaxValue1 > 100 || nTaxValue2 < 0 || nTaxValue2 > 100)
            {
                sError = this.GetString("Message.W_MLV4IniFileValueInvalid");
                return false;
            }

            return true;
        }

        #endregion






        #endregion

        #region Inner class

        #region BackwardCompatible

        /// <summary>
        /// [説明]旧バージョンデータをコンバートする
        /// </summary>
        private static class BackwardCompatible
        {
            /// <summary>
            /// A null object, or one whose FileVersion already matches or exceeds
            /// ApplicationFileVersion, returns at once. FileVersion itself is not changed here;
            /// SaveOptionData restamps it on the next save.
            /// </summary>
            public static void Execute(ref MLV5.MLConvert.App.Data.Option oOption)
            {
                if (oOption == null) 
                {
                    return; 
                }

                // バージョンが新しくない場合は変換しない。
                if (MLV5.MLConvert.App.Data.Option.ApplicationFileVersion <= oOption.FileVersion)
                {
                    return;
                }

                //※version4からのコンバート処理
                if (oOption.FileVersion < 4) 
                {
                    Compatible3.Execute(ref oOption);
                }
            }

            /// <summary>
            /// Holds the fix-ups for pre-version-4 option files. Its only step marks printer
            /// entries for speed and depth conversion.
            /// </summary>
            private static class Compatible3
            {
                public static void Execute(ref MLV5.MLConvert.App.Data.Option oOption)
                {
                    ExecuteConvertPrinterSettings(ref oOption);
                }

                /// <summary>
                /// コンバート時プリンター設定を補正する。
                /// </summary>
                /// <param name="oOption"></param>
                private static void ExecuteConvertPrinterSettings(ref MLV5.MLConvert.App.Data.Option oOption)
                {
                    // Option data without a convert printer list needs no correction.
                    if (oOption.Printer.ConvertPrinterList == null) { return; }

                    foreach (MLV5.MLConvert.App.Data.PrinterItem oPrinterItem in oOption.Printer.ConvertPrinterList)
                    {
                        if (!string.IsNullOrEmpty(oPrinterItem.V5PrinterModel))
                        {
                            // Each printer is looked up by its V5 model name. Entries with an
                            // empty model, or with no matching printer, are skipped.
                            MLV5.Common.Printer.Printer oPrinter = MLV5.MLConvert.Manager.Printer.Printers[oPrinterItem.V5PrinterModel];

                            if (oPrinter != null)
                            {
                                // Speed and depth conversion is switched on only when the entry's
                                // V4PrinterNumber equals the printer's recorded OldPrinterNo. For
                                // example, 12 against 12 sets the flag, while 13 against 12 leaves
                                // it unchanged.
                                if (oPrinterItem.V4PrinterNumber == oPrinter.ConvertInfo.OldPrinterNo)
                                {
                                    oPrinterItem.IsConvertSpeedAndDepth = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
