using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Text;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using static TELRIVIA.MLV5.Common.App.StringResource;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Controls;


namespace TELRIVIA.MLV5.MLPrint.App
{
    /// <summary>
    /// コマンドライン引数解析クラス
    /// </summary>
    public class CommandLineArgsParser
    {
        #region コマンドライン引数フィールド
        /// <summary>
        /// 起動のみオプション
        /// </summary>
        private bool m_bIsStartupMode;

        /// <summary>
        /// 起動オプション
        /// </summary>
        private bool m_bIsReferOnly;

        /// <summary>
        /// 外部ファイル指定状態
        /// </summary>
        private bool m_bHasExternalFile;

        /// <summary>
        /// 外部ファイルのパス
        /// </summary>
        private string m_sExternalFilePath;

        /// <summary>
        /// 内部ファイル指定状態
        /// </summary>
        private bool m_bHasInternalData;

        /// <summary>
        /// 内部ファイル名
        /// </summary>
        private string m_sInternalDataName;

        /// <summary>
        /// 印刷出力オプション
        /// </summary>
        private bool m_bIsPrintOut;

        /// <summary>
        /// プレビューオプション
        /// </summary>
        private bool m_bIsPreview;

        /// <summary>
        /// プリンタドライバ指定状態
        /// </summary>
        private bool m_bHasDriver;

        /// <summary>
        /// プリンタドライバ名
        /// </summary>
        private string m_sDriverName;

        /// <summary>
        /// 出力先指定状態
        /// </summary>
        private bool m_bHasDestinationFile;

        /// <summary>
        /// 出力先情報ファイルのパス
        /// </summary>
        private string m_sDestinationFilePath;

        /// <summary>
        /// 消費税率
        /// </summary>
        private decimal? m_nTaxRate;

        /// <summary>
        /// 不正な消費税率の指定
        /// </summary>
        private bool m_bIsInvalidTaxRate;

        /// <summary>
        /// ターゲットファイルパス
        /// </summary>
        private string m_sTargetFilePath;

        /// <summary>
        /// クラウドプリンタ印刷出力オプション
        /// </summary>
        private bool m_bIsPrintOutCloudPrinter;

        /// <summary>
        /// クラウドプリンタのアカウント名
        /// </summary>
        private string m_sCloudPrinterAccountName;

        /// <summary>
        /// クラウドプリンタのデバイスID
        /// </summary>
        private string m_sCloudPrinterDeviceID;

        /// <summary>
        /// クラウドプリンタのプリンタリスト再取得オプション
        /// </summary>
        private bool m_bIsCloudPrinterReload;
        #endregion

        #region コマンドライン引数情報
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommandLineArgsParser()
        {
            // Starts every string option as empty rather than null and the tax rate as null, so
            // the getters are usable even before Parse runs; m_bIsStartupMode keeps its default
            // false because Init never touches it.
            this.Init();
        }

        /// <summary>
        /// 起動オプションの状態を取得
        /// </summary>
        public bool IsStartupMode
        {
            get
            {
                // Stays true after Parse when /startup was given, even though Parse then resets
                // every other option, because Init does not clear this flag.
                return this.m_bIsStartupMode;
            }
        }

        /// <summary>
        /// 起動オプションの状態を取得
        /// </summary>
        public bool IsReferOnly
        {
            get
            {
                // Parse forces this back to false unless /o was also kept, so after parsing it is
                // only true together with IsPrintOut.
                return this.m_bIsReferOnly;
            }
        }

        /// <summary>
        /// 外部ファイル指定状態を取得
        /// </summary>
        public bool HasExternalFile
        {
            get
            {
                // When both /g and /i are given, Parse keeps this and drops the internal data, so
                // external data takes precedence.
                return this.m_bHasExternalFile;
            }
        }

        /// <summary>
        /// 外部ファイルのパスを取得
        /// </summary>
        public string ExternalFilePath
        {
            get
            {
                return this.m_sExternalFilePath;
            }
        }

        /// <summary>
        /// 内部ファイル指定状態を取得
        /// </summary>
        public bool HasInternalData
        {
            get
            {
                return this.m_bHasInternalData;
            }
        }

        /// <summary>
        /// 内部ファイル名を取得
        /// </summary>
        public string InternalDataName
        {
            get
            {
                return this.m_sInternalDataName;
            }
        }

        /// <summary>
        /// 印刷出力オプションの状態を取得
        /// </summary>
        public bool IsPrintOut
        {
            get
            {
                // Only true after Parse if a target file and either /g or /i were given; when
                // true, Parse has also cleared IsPreview.
                return this.m_bIsPrintOut;
            }
        }


        /// <summary>
        /// プレビューオプションの状態を取得
        /// </summary>
        public bool IsPreview
        {
            get
            {
                // Survives Parse only without /o and with a target plus /g or /i; when kept, it
                // also cancels cloud printing.
                return this.m_bIsPreview;
            }
        }

        /// <summary>
        /// プリンタドライバ指定状態を取得
        /// </summary>
        public bool HasDriver
        {
            get
            {
                return this.m_bHasDriver;
            }
        }

        /// <summary>
        /// プリンタドライバ名を取得
        /// </summary>
        public string DriverName
        {
            get
            {
                return this.m_sDriverName;
            }
        }

        /// <summary>
        /// 出力先指定の状態を取得
        /// </summary>
        public bool HasDestinationFile
        {
            get
            {
                // Cleared by Parse when /v is present or when neither /o nor /p remains, so a
                // destination file is only used for printing without a named driver.
                return this.m_bHasDestinationFile;
            }
        }

        /// <summary>
        /// 出力先情報ファイルのパスを取得
        /// </summary>
        public string DestinationFilePath
        {
            get
            {
                // Empty when the given path did not name an existing file at parse time, even
                // though HasDestinationFile may then be true.
                return this.m_sDestinationFilePath;
            }
        }

        /// <summary>
        /// 消費税率を取得(nullの場合は消費税率の指定はなし)
        /// </summary>
        public decimal? TaxRate
        {
            get
            {
                // Holds a value from 0 to 100 with at most one decimal place, and only when /o was
                // kept; an unreadable /z value leaves this null and sets the internal invalid flag
                // instead.
                return this.m_nTaxRate;
            }
        }

        /// <summary>
        /// 外部ファイルのターゲットファイルパスを取得
        /// </summary>
        public string TargetFilePath
        {
            get
            {
                // Taken from the last argument that matched no option, is not empty and does not
                // start with '/'; if it is empty, Parse has discarded all other options.
                return this.m_sTargetFilePath;
            }
        }

        /// <summary>
        /// クラウドプリンタ印刷出力オプションの状態を取得
        /// </summary>
        public bool IsPrintOutCloudPrinter
        {
            get
            {
                // Set only by an argument that is exactly /clp in any letter case; Parse clears it
                // when no /g or /i data was given, and when /p is kept without /o.
                return this.m_bIsPrintOutCloudPrinter;
            }
        }

        /// <summary>
        /// クラウドプリンタのアカウント名を取得
        /// </summary>
        public string CloudPrinterAccountName
        {
            get
            {
                // Taken from an argument starting with name= in any case, with the prefix cut off
                // by length so the rest keeps its original case; emptied by Parse unless /clp is
                // set.
                return this.m_sCloudPrinterAccountName;
            }
        }

        /// <summary>
        /// クラウドプリンタのデバイスIDを取得
        /// </summary>
        public string CloudPrinterDeviceID
        {
            get
            {
                // Kept as the raw text after device_id=; GetPrintParameter converts it to a number
                // and falls back to -1.
                return this.m_sCloudPrinterDeviceID;
            }
        }

        /// <summary>
        /// クラウドプリンタのプリンタリストを再取得するかどうかを取得
        /// </summary>
        public bool IsCloudPrinterReload
        {
            get
            {
                // Set only by an argument equal to /clplist_reload in any case; passed on to the
                // print calls and cleared whenever /clp is absent.
                return this.m_bIsCloudPrinterReload;
            }
        }

        /// <summary>
        /// コマンドライン引数定数宣言
        /// </summary>
        private class Const
        {
            /// <summary>
            /// コマンドライン引数
            /// </summary>
            public struct CommandLineArgs
            {
                /// <summary>
                /// 起動過程のみのオプション
                /// </summary>
                public const string Startup = "/startup";

                /// <summary>
                /// 起動オプション
                /// </summary>
                public const string ReferOnly = "/k";

                /// <summary>
                /// 外部ファイルオプション
                /// </summary>
                public const string ExternalFile = "/g";

                /// <summary>
                /// 内部ファイルオプション
                /// </summary>
                public const string InternalData = "/i";

                /// <summary>
                /// 印刷出力オプション
                /// </summary>
                public const string PrintOut = "/o";

                /// <summary>
                /// プレビューオプション
                /// </summary>
                public const string Preview = "/p";

                /// <summary>
                /// プリンタドライバ指定オプション
                /// </summary>
                public const string Driver = "/v";

                /// <summary>
                /// 出力先指定オプション
                /// </summary>
                public const string OutPutFile = "/d";

                /// <summary>
                /// 消費税率指定オプション
                /// </summary>
                public const string TaxRate = "/z";

                /// <summary>
                /// クラウドプリンタ印刷出力オプション
                /// </summary>
                public const string CloudPrinter = "/clp";

                /// <summary>
                /// クラウドプリンタのアカウント名指定オプション
                /// </summary>
                public const string CloudPrinterAccountName = "name=";

                /// <summary>
                /// クラウドプリンタのデバイスID指定オプション
                /// </summary>
                public const string CloudPrinterDeviceID = "device_id=";

                /// <summary>
                /// クラウドプリンタのプリンタリストを再取得オプション
                /// </summary>
                public const string CloudPrinterReload = "/clplist_reload";
            }

            /// <summary>
            /// リソースキー
            /// </summary>
            public struct ResourceKey
            {
                /// <summary>
                /// メッセージ
                /// </summary>
                public struct Message
                {
                    /// <summary>
                    /// 変数置き換え用ダミー値未設定
                    /// </summary>
                    public const string NullTextForReplace = "Message.NullTextForReplace";
                }
            }
        }
        #endregion

        #region コマンドライン引数解析
        /// <summary>
        /// コマンドライン引数解析
        /// </summary>
        /// <param name="sError">エラーメッセージ文字列変数</param>
        /// <returns>解析結果(true/false)</returns>
        public bool Parse(out string sError)
        {
            // Set first so the out parameter has a value on every path, including the success
            // returns that leave it empty.
            sError = string.Empty;

            // Any exception raised while parsing, including one from the download in Sync, ends in
            // the catch below and makes Parse return false with a message.
            try
            {
                // Clears values from an earlier call; m_bIsStartupMode and m_bIsInvalidTaxRate are
                // not among the fields Init resets.
                this.Init();
                // Set when an option took its value from the following argument, so that argument
                // is skipped instead of being read again as an option or as the target file.
                var hasOutputDirectory = false;

                // コマンドライン引数の取得
                var args = Environment.GetCommandLineArgs();

                // Index 0 holds the program itself, so only later entries are examined; with no
                // further entries the loop is skipped and the empty target makes Parse return
                // true.
                if (1 < args.Length)
                {
                    for (var i = 1; i <= args.Length - 1; i++)
                    {
                        // Consumes the one argument already used as an option value and resets the
                        // flag, so exactly one argument is skipped.
                        if (hasOutputDirectory == true)
                        {
                            hasOutputDirectory = false;
                            continue;
                        }

                        if (args[i].StartsWith("ml-file-manager:///") == false && args[i].ToLower().Contains(Const.CommandLineArgs.Startup))
                        {
                            // 起動のみオプションをセット
                            this.m_bIsStartupMode = true;
                        }
                        else if (args[i].StartsWith("ml-file-manager:///") == false && args[i].ToLower().Contains(Const.CommandLineArgs.ReferOnly))
                        {
                            // 起動オプションをセット
                            this.m_bIsReferOnly = true;
                        }
                        else if (args[i].StartsWith("ml-file-manager:///") == false && args[i].ToLower().Contains(Const.CommandLineArgs.ExternalFile))
                        {
                            // Removes the /g token in both lower and upper case, then drops
                            // leading colons; for example "/g:C:\data\in.csv" becomes
                            // ":C:\data\in.csv" and then "C:\data\in.csv", since TrimStart removes
                            // only colons at the start.
                            var filePath = args[i].Replace(Const.CommandLineArgs.ExternalFile.ToLower(), string.Empty).Replace(Const.CommandLineArgs.ExternalFile.ToUpper(), string.Empty);

                            this.m_bHasExternalFile = true;

                            if (filePath.Contains(":"))
                            {
                                filePath = filePath.TrimStart(':');
                            }

                            // A bare "/g" or "/g:" leaves nothing, so the next argument becomes
                            // the path; this lets a path with spaces follow as its own quoted
                            // argument, as in /g "C:\My Data\in.csv".
                            if (string.IsNullOrEmpty(filePath) && args.Length > (i + 1))
                            {
                                // スペース有りのフォルダを取得する場合
                                hasOutputDirectory = true;
                                filePath = args[i + 1];
                            }

                            this.m_sExternalFilePath = filePath;

                            // Maps a file-manager path into the local cache and may download it,
                            // so this step can raise an exception that Parse catches.
                            if (!string.IsNullOrWhiteSpace(this.m_sExternalFilePath) && this.m_sExternalFilePath.StartsWith("ml-file-manager:///") == true)
                            {
                                this.m_sExternalFilePath = this.FormatMLFileManagerFilePath(this.m_sExternalFilePath);
                            }

                        }
                        else if (args[i].StartsWith("ml-file-manager:///") == false && args[i].ToLower().Contains(Const.CommandLineArgs.InternalData))
                        {
                            // 内部ファイルオプションをセット
                            this.m_bHasInternalData = true;

                            // 外部ファイルパスをセット
                            this.m_sInternalDataName = args[i].Replace(Const.CommandLineArgs.InternalData.ToLower(), string.Empty).Replace(Const.CommandLineArgs.InternalData.ToUpper(), string.Empty);

                            // Same value extraction as /g: token removed in both cases, leading
                            // colons trimmed, and an empty result replaced by the next argument.
                            if (this.m_sInternalDataName.Contains(":"))
                            {
                                this.m_sInternalDataName = this.m_sInternalDataName.TrimStart(':');
                            }

                            // 次のパラメータが ":" ではなく、ファイル名になっている場合
                            if (string.IsNullOrEmpty(this.m_sInternalDataName) && args.Length > (i + 1))
                            {
                                // スペース有りのフォルダを取得する場合
                                hasOutputDirectory = true;
                                // The next argument is taken as it is, even if it starts with '/',
                                // and the loop then skips it.
                                this.m_sInternalDataName = args[i + 1];
                            }
                        }
                        else if (args[i].StartsWith("ml-file-manager:///") == false && args[i].ToLower().Contains(Const.CommandLineArgs.PrintOut))
                        {
                            // 印刷出力オプションをセット
                            this.m_bIsPrintOut = true;
                        }
                        else if (args[i].StartsWith("ml-file-manager:///") == false && args[i].ToLower().Contains(Const.CommandLineArgs.Preview))
                        {
                            // プレビューオプションをセット
                            this.m_bIsPreview = true;
                        }
                        else if (args[i].StartsWith("ml-file-manager:///") == false && args[i].ToLower().Contains(Const.CommandLineArgs.Driver))
                        {
                            // ドライバオプションをセット
                            this.m_bHasDriver = true;

                            // プリンタドライバ名をセット
                            this.m_sDriverName = args[i].Replace(Const.CommandLineArgs.Driver.ToLower(), string.Empty).Replace(Const.CommandLineArgs.Driver.ToUpper(), string.Empty);

                            // Same rule as the other value options, so /v:PrinterName and /v
                            // "Printer Name" both yield the printer name.
                            if (this.m_sDriverName.Contains(":"))
                            {
                                this.m_sDriverName = this.m_sDriverName.TrimStart(':');
                            }

                            // 次のパラメータが ":" ではなく、ファイル名になっている場合
                            if (string.IsNullOrEmpty(this.m_sDriverName) && args.Length > (i + 1))
                            {
                                hasOutputDirectory = true;
                                this.m_sDriverName = args[i + 1];
                            }
                        }
                        else if (args[i].StartsWith("ml-file-manager:///") == false && args[i].ToLower().Contains(Const.CommandLineArgs.OutPutFile))
                        {
                            // 出力先指定オプションをセット
                            this.m_bHasDestinationFile = true;

                            // ファイルパスをセットし存在するか確認する
                            var destinationPath = args[i].Replace(Const.CommandLineArgs.OutPutFile.ToLower(), string.Empty).Replace(Const.CommandLineArgs.OutPutFile.ToUpper(), string.Empty);

                            // The same colon and next-argument handling as /g and /v applies
                            // before the existence check below.
                            if (destinationPath.Contains(":"))
                            {
                                destinationPath = destinationPath.TrimStart(':');
                            }

                            // 次のパラメータが ":" ではなく、ファイル名になっている場合
                            if (string.IsNullOrEmpty(destinationPath) && args.Length > (i + 1))
                            {
                                // スペース有りのフォルダを取得する場合
                                hasOutputDirectory = true;
                                destinationPath = args[i + 1];
                            }

                            // The path is recorded only if a file exists there at parse time;
                            // otherwise HasDestinationFile is true while DestinationFilePath stays
                            // empty.
                            if (System.IO.File.Exists(destinationPath))
                            {
                                // 存在する場合のみセット
                                this.m_sDestinationFilePath = destinationPath;
                            }
                        }
                        else if (args[i].StartsWith("ml-file-manager:///") == false && args[i].ToLower().Contains(Const.CommandLineArgs.TaxRate))
                        {
                            // 消費税率指定オプションをセット
                            // 次のパラメータを取得する
                            var taxRateString = args[i].Replace(Const.CommandLineArgs.TaxRate.ToLower(), string.Empty).Replace(Const.CommandLineArgs.TaxRate.ToUpper(), string.Empty);

                            if (taxRateString.Contains(":"))
                            {
                                taxRateString = taxRateString.TrimStart(':');
                            }

                            // 次のパラメータが ":" ではなく、ファイル名になっている場合
                            if (string.IsNullOrEmpty(taxRateString) && args.Length > (i + 1))
                            {
                                // スペース有りのフォルダを取得する場合
                                hasOutputDirectory = true;
                                // The same next-argument rule applies, so "/z 8" and "/z:8" both
                                // yield the text "8".
                                taxRateString = args[i + 1];
                            }

                            // 値の変換
                            try
                            {
                                // -------- 値書式判定 --------
                                // 小数点以下が2桁以上の場合はエラー
                                var pos = taxRateString.IndexOf('.');
                                // Allows at most one digit after the point: "10.5" passes, while
                                // "10.25" has two digits and is rejected before any parsing.
                                if (pos >= 0 && taxRateString.Substring(pos + 1).Length >= 2)
                                {
                                    throw new ArgumentException();
                                }

                                // A value decimal.TryParse cannot read, such as "ten", becomes an
                                // exception so it reaches the same catch as the other format
                                // errors.
                                var taxRate = decimal.TryParse(taxRateString, out var decimalValue) ? decimalValue : throw new ArgumentException();
                                // -------- /値書式判定 --------

                                // (値範囲(0～100)判定)
                                if (taxRate < 0.00m || 100.00m < taxRate)
                                {
                                    // The range is inclusive: 0 and 100 are accepted, 100.5 is
                                    // not.
                                    throw new ArgumentOutOfRangeException();
                                }

                                this.m_nTaxRate = taxRate;
                            }
                            catch
                            {
                                // Any format or range error leaves m_nTaxRate null and only sets
                                // this flag; Run later turns it into a warning and a shutdown when
                                // /o is kept.
                                this.m_bIsInvalidTaxRate = true;
                            }
                        }
                        else if (args[i].StartsWith("ml-file-manager:///") == false && args[i].ToLower().Equals(Const.CommandLineArgs.CloudPrinter))
                        {
                            // クラウドプリンタ印刷出力オプションをセット
                            this.m_bIsPrintOutCloudPrinter = true;
                        }
                        else if (args[i].StartsWith("ml-file-manager:///") == false && args[i].ToLower().StartsWith(Const.CommandLineArgs.CloudPrinterAccountName))
                        {
                            // クラウドプリンタアカウント名オプションをセット
                            this.m_sCloudPrinterAccountName = args[i].Remove(0, Const.CommandLineArgs.CloudPrinterAccountName.Length);
                        }
                        else if (args[i].StartsWith("ml-file-manager:///") == false && args[i].ToLower().StartsWith(Const.CommandLineArgs.CloudPrinterDeviceID))
                        {
                            // クラウドプリンタデバイスIDオプションをセット
                            this.m_sCloudPrinterDeviceID = args[i].Remove(0, Const.CommandLineArgs.CloudPrinterDeviceID.Length);
                        }
                        else if (args[i].StartsWith("ml-file-manager:///") == false && args[i].ToLower().Equals(Const.CommandLineArgs.CloudPrinterReload))
                        {
                            // クラウドプリンタのプリンタリストを再取得オプションをセット
                            this.m_bIsCloudPrinterReload = true;
                        }
                        else if (!string.IsNullOrEmpty(args[i]) && 0 < args[i].Length && args[i][0] != '/')
                        {
                            // ターゲットファイルパスをセット
                            this.m_sTargetFilePath = args[i];

                            if (!string.IsNullOrWhiteSpace(this.m_sTargetFilePath) && this.m_sTargetFilePath.StartsWith("ml-file-manager:///") == true)
                            {
                                this.m_sTargetFilePath = this.FormatMLFileManagerFilePath(this.m_sTargetFilePath);
                            }
                        }
                    }

                }

                // 起動時オプションの場合はターゲットを空にする
                if (this.m_bIsStartupMode)
                {
                    // Startup mode discards every parsed option and the target; the startup flag
                    // itself, and the tax-rate error flag, are left as they are.
                    this.Init();
                    this.m_sTargetFilePath = string.Empty;
                }

                // 「変換条件のみでファイルが指定されていない場合」、以降の処理行わない
                if (string.IsNullOrEmpty(this.m_sTargetFilePath))
                {
                    // Without a target file every option is dropped, so options alone never cause
                    // printing, and Parse still reports success.
                    this.Init();
                    return true;
                }

                // 出力先指定オプションの状態チェック
                // 外部ファイルの場合
                if (this.m_bHasExternalFile)
                {
                    // From here the options are reconciled in a fixed order, and later rules rely
                    // on earlier ones. Example: for "a.mlp /g:in.csv /i:data /o /p /z:8" the
                    // internal data and the preview are dropped, while printing with tax rate 8 is
                    // kept.
                    this.m_bHasInternalData = false;
                    this.m_sInternalDataName = string.Empty;
                }

                // 印刷出力
                if (this.m_bIsPrintOut)
                {
                    // プレビューオプションが指定されていたらクリア
                    this.m_bIsPreview = false;
                }

                // プリンタドライバ指定オプションの状態チェック
                if (this.m_bHasDriver)
                {
                    // 出力先指定オプションをクリアする。
                    this.m_bHasDestinationFile = false;
                    // A named printer driver overrides a destination file, so only one way of
                    // choosing the printer reaches Run.
                    this.m_sDestinationFilePath = string.Empty;
                }

                // 外部ファイルも、内部ファイルも指定されていなかった場合
                if (!this.m_bHasExternalFile)
                {
                    // 印刷出力、プレビューオプションは無し
                    if (!this.m_bHasInternalData)
                    {
                        // Printing, preview and cloud printing need data read from /g or /i, so
                        // they are switched off when neither was given.
                        this.m_bIsPrintOut = false;
                        this.m_bIsPreview = false;
                        this.m_bIsPrintOutCloudPrinter = false;
                    }
                }

                // クラウドプリンタ印刷オプションが無い場合
                if (!this.m_bIsPrintOutCloudPrinter)
                {
                    // Account name, device id and list reload only mean something with /clp, so
                    // they are emptied when it is absent.
                    this.m_sCloudPrinterAccountName = string.Empty;
                    this.m_sCloudPrinterDeviceID = string.Empty;
                    this.m_bIsCloudPrinterReload = false;
                }

                // プレビューオプションが指定されていたら、クラウドプリンタ印刷オプションを解除
                if (this.m_bIsPrintOutCloudPrinter && this.m_bIsPreview)
                {
                    // A kept preview wins over cloud printing; since /o already cleared preview
                    // above, this only runs for /p with /clp and without /o.
                    this.m_bIsPrintOutCloudPrinter = false;
                    this.m_sCloudPrinterAccountName = string.Empty;
                    this.m_sCloudPrinterDeviceID = string.Empty;
                    this.m_bIsCloudPrinterReload = false;
                }

                // 印刷出力、プレビューオプションが無い場合
                if (!this.m_bIsPrintOut && !this.m_bIsPreview)
                {
                    // プリンタドライバ指定オプションをクリアする。
                    this.m_bHasDriver = false;
                    // Driver and destination choices only affect printing, so they are dropped
                    // when neither output mode remains.
                    this.m_sDriverName = string.Empty;
                    // 出力先指定オプションをクリアする。
                    this.m_bHasDestinationFile = false;
                    this.m_sDestinationFilePath = string.Empty;
                }

                // 印刷出力オプションが無い場合
                if (!this.m_bIsPrintOut)
                {
                    // The tax rate, its error flag and the /k option are kept only together with
                    // /o.
                    this.m_nTaxRate = null;
                    this.m_bIsInvalidTaxRate = false;
                    this.m_bIsReferOnly = false;
                }

                // 処理成功
                return true;
            }
            catch (Exception e)
            {
                // The exception text is wrapped into a start-up parse message for the caller; the
                // fields may be only partly filled at this point.
                sError = MessageBoxText.GetParseStartCommand(e.Message);
            }

            // 処理失敗
            return false;

        }
        #endregion

        #region コマンドライン引数解析結果反映
        /// <summary>
        /// 送りパス結果反映
        /// </summary>
        /// <param name="bShutdown">アプリケーション終了状態変数</param>
        public void Run(out bool bShutdown)
        {
            // Stays false on every path except an invalid tax rate, a failed target open or a
            // failed preview; load and print failures keep the application running.
            bShutdown = false;

            // 起動のみオプション指定のため、これ以降の処理を行わない。
            if (this.m_bIsStartupMode)
            {
                // m_bIsStartupMode survives the Init calls in Parse, so a /startup launch ends
                // here without opening anything.
                return;
            }

            // 不正な消費税率の指定 かつ 印刷出力指定
            if (this.m_bIsInvalidTaxRate && this.m_bIsPrintOut)
            {
                // Parse clears the invalid flag when /o is not kept, so this fires only for a
                // rejected /z value given together with a kept /o.
                MessageBoxBase.ShowWarnningLevelMessage(MLPrint.Manager.App.GetString("MessageBoxText.W_CommandLineInvalidTaxRate"), MessageBoxButton.OK);

                // アプリを終了させる
                bShutdown = true;
                return;
            }

            // 消費税設定　指定の有無初期化
            MLPrint.Manager.App.PrintTaxRateSettings.IsEnableArgumentTaxRate = this.m_nTaxRate != null;

            // 消費税設定のコマンドライン指定を初期化
            MLPrint.Manager.App.PrintTaxRateSettings.ArgumentTaxRate = (this.m_nTaxRate != null) ? this.m_nTaxRate.Value : 0.00m;

            // Shared out variable for error text from each manager call below; when it is empty
            // after a failure, the default warning text for that step is shown instead.
            var ret = string.Empty;

            // 指定ファイルが存在する
            if (!string.IsNullOrEmpty(this.m_sTargetFilePath))
            {
                // 印刷出力フラグをファイルオープンに渡す
                var isPrintOut = this.m_bIsPrintOut;

                // 指定ファイルのオープン
                if (MLPrint.Manager.File.Open(this.m_sTargetFilePath, EnumFileType.Unknown, isPrintOut, this.m_bIsReferOnly, out ret) != EnumResult.OK)
                {
                    // 指定ファイルオープン失敗

                    // 印刷出力のみオプション

                    // エラーメッセージが存在する場合
                    if (this.m_bIsPrintOut)
                    {
                        // A failed open is reported only in print-out mode; otherwise the
                        // application shuts down without a message.
                        if (string.IsNullOrEmpty(ret))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(MLPrint.Manager.App.GetString("MessageBoxText.W_CommandLineOpenFile"), MessageBoxButton.OK);
                        }
                        else
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(ret, MessageBoxButton.OK);
                        }
                    }

                    // アプリを終了させる
                    bShutdown = true;
                    return;
                }
            }
            else
            {
                // Without a target the parameterless Open is called and Run continues; since Parse
                // clears every option when the target is empty, the steps below then do nothing.
                MLPrint.Manager.File.Open();
            }

            // 指定ファイルが実行ファイル名から取得した外部ファイル
            if (this.m_bHasExternalFile)
            {
                // 指定した外部ファイルを読み込む
                if (MLPrint.Manager.Input.ReadFile(this.m_sExternalFilePath, out ret) == false)
                {
                    // 読み込み失敗
                    // ターゲットファイルまでは、開く・読み込むが成功しているのでメッセージボックスを表示してアプリは起動したままにする

                    // エラーメッセージが存在する場合
                    if (string.IsNullOrEmpty(ret))
                    {
                        // Load failures show a warning and stop the remaining steps but leave
                        // bShutdown false, so the opened target stays available.
                        MessageBoxBase.ShowWarnningLevelMessage(MLPrint.Manager.App.GetString("MessageBoxText.W_CommandLineLoadExternalFile"), MessageBoxButton.OK);
                    }
                    else
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(ret, MessageBoxButton.OK);
                    }

                    // アプリは終了させない
                    return;
                }
            }
            // 指定ファイルが実行ファイル名から取得した内部ファイル
            else if (this.m_bHasInternalData)
            {
                // 指定した内部ファイルを読み込む
                if (MLPrint.Manager.InternalData.ReadData(this.m_sInternalDataName, out ret) == false)
                {
                    // 読み込み失敗
                    // ターゲットファイルまでは、開く・読み込むが成功しているのでメッセージボックスを表示してアプリは起動したままにする

                    // エラーメッセージが存在する場合
                    if (string.IsNullOrEmpty(ret))
                    {
                        // Same handling as for the external file; this branch is only reached
                        // without /g, because Parse already drops internal data when /g is
                        // present.
                        MessageBoxBase.ShowWarnningLevelMessage(MLPrint.Manager.App.GetString("MessageBoxText.W_CommandLineLoadInternalFile"), MessageBoxButton.OK);
                    }
                    else
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(ret, MessageBoxButton.OK);
                    }

                    // アプリは終了させない
                    return;
                }
            }

            // クラウドプリンタ情報取得が必要かどうかを判断
            bool isGetCloudPrinterInformationEnabled = !this.m_bIsPrintOut && this.m_bIsPrintOutCloudPrinter;

            // プリンタへの出力オプション
            if (this.m_bIsPrintOut || this.m_bIsPrintOutCloudPrinter)
            {
                // Starting values for the print call, overwritten by GetPrintParameter in each
                // branch that passes them on; isGetCloudPrinterInformationEnabled above is true
                // only for /clp without /o.
                EnumPrintDestination destination = EnumPrintDestination.LocalPrinter;
                var printerName = string.Empty;
                var cloudPrinterName = string.Empty;
                // -1 is used throughout as the no-device-id value, matching the fallback in
                // GetPrintParameter and LoadDestinationFile.
                var cloudPrintDeviceId = -1;

                // 帳票
                if (MLPrint.Manager.File.FileType == EnumFileType.Layout)
                {
                    // ドライバ指定オプション

                    // ファイルの印刷プロパティを取得
                    if (this.m_bHasDriver)
                    {
                        // 印刷プロパティ取得処理
                        this.GetPrintParameter(out printerName, out destination, out cloudPrinterName, out cloudPrintDeviceId);

                        // プリントレイアウト
                        if (MLPrint.Manager.Print.PrintLayout(this.m_bIsReferOnly, printerName, destination, cloudPrinterName, string.Empty, cloudPrintDeviceId, this.m_bIsCloudPrinterReload, isGetCloudPrinterInformationEnabled, bNotSetPrintDestination: false, out ret) != EnumResult.OK)
                        {
                            // プリントレイアウト失敗

                            // エラーメッセージが存在する場合
                            if (string.IsNullOrEmpty(ret))
                            {
                                // Print failures show a warning and return without setting
                                // bShutdown, unlike a failed open or preview.
                                MessageBoxBase.ShowWarnningLevelMessage(MLPrint.Manager.App.GetString("MessageBoxText.W_CommandLineLayoutPrint"), MessageBoxButton.OK);
                            }
                            else
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(ret, MessageBoxButton.OK);
                            }
                            return;
                        }
                    }
                    // ファイル持ちの印刷プロパティを取得
                    else
                    {
                        // 印刷プロパティ取得処理 
                        this.GetPrintParameter(out printerName, out destination, out cloudPrinterName, out cloudPrintDeviceId);

                        // 既定値を保持する
                        var isPrintPropertyUpdateEnable = false;
                        // Unless cloud printing, the command line's printer choice is replaced by
                        // the file's own: empty printer name, the file's stored destination, and
                        // no device id.
                        if (!this.m_bIsPrintOutCloudPrinter)
                        {
                            printerName = string.Empty;
                            destination = MLPrint.Manager.File.MLFile.PrintDestination;
                            cloudPrinterName = string.Empty;
                            cloudPrintDeviceId = -1;
                            // True only when the file stores no default printer, no cloud printer
                            // name and device id -1; for example a file with a default printer of
                            // "P1" yields false.
                            isPrintPropertyUpdateEnable = string.IsNullOrEmpty(MLPrint.Manager.File.MLFile.DefaultPrinter) && string.IsNullOrEmpty(MLPrint.Manager.File.MLFile.CloudPrinterName) && MLPrint.Manager.File.MLFile.CloudPrinterDeviceID == -1;
                        }

                        // プリントレイアウト
                        if (MLPrint.Manager.Print.PrintLayout(this.m_bIsReferOnly, printerName, destination, cloudPrinterName, string.Empty, cloudPrintDeviceId, this.m_bIsCloudPrinterReload, isGetCloudPrinterInformationEnabled, isPrintPropertyUpdateEnable, out ret) != EnumResult.OK)
                        {
                            // プリントレイアウト失敗

                            // エラーメッセージが存在する場合
                            if (string.IsNullOrEmpty(ret))
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(MLPrint.Manager.App.GetString("MessageBoxText.W_CommandLineLayoutPrint"), MessageBoxButton.OK);
                            }
                            else
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(ret, MessageBoxButton.OK);
                            }
                            return;
                        }
                    }
                }
                // ソートデータ帳票
                else if (MLPrint.Manager.File.FileType == EnumFileType.Sort)
                {
                    // ドライバ指定オプション

                    // ファイルの印刷プロパティを取得
                    if (this.m_bHasDriver)
                    {
                        // With a driver, the sort print uses the /v printer, or the cloud settings
                        // under /clp, and passes false in the flag position before the out value.
                        this.GetPrintParameter(out printerName, out destination, out cloudPrinterName, out cloudPrintDeviceId);
                        // プリントソート
                        if (MLPrint.Manager.Print.PrintSort(this.m_bIsReferOnly, printerName, cloudPrinterName, string.Empty, cloudPrintDeviceId, destination, this.m_bIsCloudPrinterReload, isGetCloudPrinterInformationEnabled, bIsUseLayoutPrintDestination: false, out ret) != EnumResult.OK)
                        {
                            // プリントソート失敗
                            // エラーメッセージが存在する場合
                            if (string.IsNullOrEmpty(ret))
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(MLPrint.Manager.App.GetString("MessageBoxText.W_CommandLineSortPrint"), MessageBoxButton.OK);
                            }
                            else
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(ret, MessageBoxButton.OK);
                            }
                            return;
                        }
                    }
                    else if (this.m_bHasDestinationFile)
                    {
                        // 印刷出力先情報ファイルのロード処理
                        this.LoadDestinationFile(this.m_sDestinationFilePath, out var oDestination, out var oCloudPrintDestination);

                        // プリントソート
                        if (MLPrint.Manager.Print.PrintSort(this.m_bIsReferOnly, oDestination, oCloudPrintDestination, this.m_bIsCloudPrinterReload, isGetCloudPrinterInformationEnabled, out ret) != EnumResult.OK)
                        {
                            // プリントソート失敗

                            // エラーメッセージが存在する場合
                            if (string.IsNullOrEmpty(ret))
                            {
                                // The destination-file branch is reached only without /v, since
                                // Parse clears the destination file when a driver is given; it
                                // passes the per-key lists from LoadDestinationFile to the
                                // PrintSort overload that takes them.
                                MessageBoxBase.ShowWarnningLevelMessage(MLPrint.Manager.App.GetString("MessageBoxText.W_CommandLineSortPrint"), MessageBoxButton.OK);
                            }
                            else
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(ret, MessageBoxButton.OK);
                            }
                            return;
                        }
                    }
                    // ファイル持ちの印刷プロパティを取得
                    else
                    {
                        this.GetPrintParameter(out printerName, out destination, out cloudPrinterName, out cloudPrintDeviceId);

                        // 既定値を持ちとして保持する
                        var isPrintPropertyUpdateEnable = false;
                        // Unlike the layout case, the destination from GetPrintParameter is kept,
                        // so a non-cloud sort print goes to LocalPrinter with an empty printer
                        // name and the update flag set to true.
                        if (!this.m_bIsPrintOutCloudPrinter)
                        {
                            printerName = string.Empty;
                            cloudPrinterName = string.Empty;
                            cloudPrintDeviceId = -1;
                            isPrintPropertyUpdateEnable = true;
                        }

                        // プリントソート
                        if (MLPrint.Manager.Print.PrintSort(this.m_bIsReferOnly, printerName, cloudPrinterName, string.Empty, cloudPrintDeviceId, destination, this.m_bIsCloudPrinterReload, isGetCloudPrinterInformationEnabled, isPrintPropertyUpdateEnable, out ret) != EnumResult.OK)
                        {
                            // プリントソート失敗

                            // エラーメッセージが存在する場合
                            if (string.IsNullOrEmpty(ret))
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(MLPrint.Manager.App.GetString("MessageBoxText.W_CommandLineSortPrint"), MessageBoxButton.OK);
                            }
                            else
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(ret, MessageBoxButton.OK);
                            }
                            return;
                        }
                    }
                }
            }
            // プレビューオプション
            else if (this.m_bIsPreview && MLPrint.Manager.Preview.ShowPreview(bIsAutoPrint: true, out ret) == false)
            {
                // プレビューウィンドウ起動失敗
                // エラーメッセージが存在する場合
                if (string.IsNullOrEmpty(ret))
                {
                    // ShowPreview runs only when /p survived Parse and neither print mode is set,
                    // because of the else and the short-circuit &&; a failed preview is the only
                    // failure in this chain that also shuts the application down.
                    MessageBoxBase.ShowWarnningLevelMessage(MLPrint.Manager.App.GetString("MessageBoxText.W_CommandLinePreview"), MessageBoxButton.OK);
                }
                else
                {
                    MessageBoxBase.ShowWarnningLevelMessage(ret, MessageBoxButton.OK);
                }

                // アプリを終了させる
                bShutdown = true;
            }
        }
        #endregion

        #region コマンドライン引数メンバ
        /// <summary>
        /// コマンドライン引数解析情報の初期化
        /// </summary>
        private void Init()
        {
            // Resets every option except m_bIsStartupMode and m_bIsInvalidTaxRate, which keep
            // their values across calls.
            this.m_bIsReferOnly = false;
            this.m_bHasExternalFile = false;
            this.m_sExternalFilePath = string.Empty;
            this.m_bHasInternalData = false;
            this.m_sInternalDataName = string.Empty;
            this.m_bIsPrintOut = false;
            this.m_bIsPreview = false;
            this.m_bHasDriver = false;
            this.m_sDriverName = string.Empty;
            this.m_bHasDestinationFile = false;
            this.m_sDestinationFilePath = string.Empty;
            this.m_nTaxRate = null;
            this.m_sTargetFilePath = string.Empty;
            this.m_bIsPrintOutCloudPrinter = false;
            this.m_sCloudPrinterAccountName = string.Empty;
            this.m_sCloudPrinterDeviceID = string.Empty;
            this.m_bIsCloudPrinterReload = false;
        }

        /// <summary>
        /// 印刷出力先情報ファイルのロード
        /// </summary>
        /// <param name="sFilePath">印刷出力先情報ファイルのパス</param>
        /// <param name="oDestination">通常プリンタ 印刷カスタム情報</param>
        /// <param name="oCloudPrintDestination">クラウドプリンタ 印刷カスタム情報</param>
        public void LoadDestinationFile(string sFilePath, out SortedList<string, string> oDestination, out SortedList<string, AutoPrintCloudDstFileData> oCloudPrintDestination)
        {
            // Both lists are created before reading, so callers get lists rather than null when
            // the file is missing or unreadable.
            oDestination = new SortedList<string, string>();
            oCloudPrintDestination = new SortedList<string, AutoPrintCloudDstFileData>();

            try
            {
                // Each line is split on tabs with '"' as the quote character, so a quoted value
                // may contain tabs.
                using (var sr = new CustomStreamReader(sFilePath, Encoding.Default))
                {
                    // CSVファイルとして読み込みを行う
                    sr.DelimiteredCharacter = '\t';
                    sr.QuotedCharacter = '"';

                    // ファイルが終了するまで読み込み
                    while (!sr.EndOfData)
                    {
                        var fieldData = sr.ReadFields();
                        // Only rows of exactly two fields are used, the first as key and the
                        // second as printer or cloud setting; other rows are skipped. Example:
                        // "A<TAB>Printer1" gives oDestination["A"] = "Printer1", and
                        // "B<TAB>name=acct" gives a cloud entry for B with account name acct.
                        if (fieldData.Length == 2)
                        {
                            // クラウドプリンタ情報ではない場合
                            if (!string.IsNullOrEmpty(fieldData[1]) && !fieldData[1].ToLower().StartsWith(Const.CommandLineArgs.CloudPrinterAccountName) && !fieldData[1].ToLower().StartsWith(Const.CommandLineArgs.CloudPrinterDeviceID))
                            {
                                // The first row for a key wins; later duplicates are ignored
                                // instead of making SortedList.Add throw.
                                if (!oDestination.ContainsKey(fieldData[0]))
                                {
                                    oDestination.Add(fieldData[0], fieldData[1]);
                                }
                            }
                            // クラウドプリンタアカウント名が含まれている場合
                            else if (!string.IsNullOrEmpty(fieldData[1]) && fieldData[1].ToLower().StartsWith(Const.CommandLineArgs.CloudPrinterAccountName))
                            {
                                // A key gets at most one cloud entry, so the first of its name= or
                                // device_id= rows decides, and the entry holds an account name or
                                // a device id, not both.
                                if (!oCloudPrintDestination.ContainsKey(fieldData[0]))
                                {
                                    var oData = new AutoPrintCloudDstFileData();
                                    // The prefix is matched case-insensitively but removed by
                                    // length from the original text, so the account name keeps its
                                    // case.
                                    oData.AccountName = fieldData[1].Remove(0, Const.CommandLineArgs.CloudPrinterAccountName.Length);
                                    oCloudPrintDestination.Add(fieldData[0], oData);
                                }
                            }
                            // クラウドプリンタデバイスIDが含まれている場合
                            else if (!string.IsNullOrEmpty(fieldData[1]) && fieldData[1].ToLower().StartsWith(Const.CommandLineArgs.CloudPrinterDeviceID) && !oCloudPrintDestination.ContainsKey(fieldData[0]))
                            {
                                var oData = new AutoPrintCloudDstFileData();
                                try
                                {
                                    // For "device_id=12" this stores 12; text that int.Parse
                                    // cannot read stores -1 instead.
                                    oData.DeviceId = int.Parse(fieldData[1].Remove(0, Const.CommandLineArgs.CloudPrinterDeviceID.Length));
                                }
                                catch
                                {
                                    oData.DeviceId = -1;
                                }
                                oCloudPrintDestination.Add(fieldData[0], oData);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On any failure only the plain printer list is emptied; cloud entries read before
                // the error remain, and the exception goes to the application's handler with
                // false.
                oDestination.Clear();
                MLPrint.Manager.App.HandleException(e, false);
            }
        }

        /// <summary>
        /// 送りパスで 帳票ファイルのシステム共有領域上のパスを組み立てる
        /// </summary>
        /// <returns>送りパスで指定された帳票ファイルのシステム共有領域上のパスのパス文字列</returns>
        private string FormatMLFileManagerFilePath(string mlFileManagerFilePath)
        {
            // Input that does not start with the prefix is returned unchanged.
            var filePath = mlFileManagerFilePath;

            if (!string.IsNullOrWhiteSpace(filePath) && filePath.StartsWith("ml-file-manager:///") == true)
            {
                // ml-file-manager:///トップパスを排除する。
                filePath = filePath.Replace("ml-file-manager:///", string.Empty);

                // ローカル起動用にシステム共有領域(Cache\Temporary)に置換
                filePath = filePath.TrimStart('/').Replace('/', '\\');
                filePath = Path.Combine(CommonIO.CacheRootPath, filePath);

                // Only a missing cached copy triggers a download; an existing one is used as is,
                // and the cache path is returned whether or not the download produced the file.
                if (!System.IO.File.Exists(filePath))
                {
                    // ファイキャしてローカルに反映しておく。
                    this.Sync(filePath);
                }
            }

            return filePath;
        }

        /// <summary>
        /// 現在の開いているユーザ、ワークスペースが存在した場合の状況と指定したパスをサーバに送信して同期を取ります
        /// </summary>
        /// <param name="sPath">同期を取るファイル/ディレクトリのパス</param>
        private void Sync(string sPath)
        {
            // 参照/更新サービスインスタンス生成
            var client = FileManagerServiceClient.Create();

            // Open and Sync errors are not caught here and propagate to the caller; inside Parse
            // they turn into a false result with a message.
            try
            {
                client.Open();
                client.Sync(sPath, EnumSyncType.Download);
            }
            finally
            {
                // A client in the Faulted state is left without Close; a client in any other state
                // is closed after the call.
                if (client != null && client.State != CommunicationState.Faulted)
                {
                    client.Close();
                }
            }
        }

        /// <summary>
        /// 印刷プロパティ取得処理
        /// </summary>
        /// <param name="PrintName">プリンター名</param>
        /// <param name="PrintDestination">出力先</param>
        /// <param name="CloudPrinterName">クラウドプリンタ名</param>
        /// <param name="CloudPrintDeviceId">クラウドプリンタデバイスID</param>
        private void GetPrintParameter(out string PrintName, out EnumPrintDestination PrintDestination, out string CloudPrinterName, out int CloudPrintDeviceId)
        {
            // Every out value gets a default first, so each one is assigned whichever branch runs.
            PrintDestination = EnumPrintDestination.LocalPrinter;
            PrintName = string.Empty;
            CloudPrinterName = string.Empty;
            CloudPrintDeviceId = -1;

            // プリンタ印刷のとき
            if (!this.m_bIsPrintOutCloudPrinter)
            {
                // Without /clp the result is the local printer, named by /v if given, otherwise
                // with an empty name.
                PrintDestination = EnumPrintDestination.LocalPrinter;
                // ドライバ指定オプション
                if (this.m_bHasDriver)
                {
                    // 指定のドライバ名
                    PrintName = this.m_sDriverName;
                }
            }
            // クラウドプリンタ印刷のとき
            else
            {
                PrintDestination = EnumPrintDestination.CloudPrinter;
                CloudPrinterName = this.m_sCloudPrinterAccountName;

                try
                {
                    // An absent or non-numeric device id, such as empty text, makes int.Parse
                    // throw and yields -1.
                    CloudPrintDeviceId = int.Parse(this.m_sCloudPrinterDeviceID);
                }
                catch
                {
                    CloudPrintDeviceId = -1;
                }
                // アカウント名とデバイスIDが同時指定されていた場合
                if (!string.IsNullOrEmpty(this.m_sCloudPrinterAccountName) && !string.IsNullOrEmpty(this.m_sCloudPrinterDeviceID))
                {
                    // When both name= and device_id= were given, the account name is kept and the
                    // id dropped: name=acct with device_id=5 gives name acct and id -1, while
                    // device_id=5 alone gives id 5 and an empty name.
                    CloudPrintDeviceId = -1;
                }
            }
        }
        #endregion
    }
}
