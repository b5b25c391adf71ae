/*
 * Shared controller base that holds the layout path, print data, tax rate and quantity settings,
 * and turns a layout plus delimited print data into print-file lines written into a memory-mapped
 * file. Property setters validate values and store null as an empty string. GetLayoutFile resolves
 * the layout path against the current directory, loads the file and caches it by path and
 * last-write time; IsColorPrinter and IsMLV5Layout read through that cache. CreatePrintFile opens
 * one view stream and calls WritePrintFile once per record. WritePrintFile parses the fields,
 * checks the quantity, adds to nTotalQty and ListDividePrintJobPrintQtys, and writes one line.
 * LoadPrinterManager sets static ManagerBase state before it creates the manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Printer;
using System.Diagnostics;
using EnumComponentType = TELRIVIA.MLV5.MLWatchLibrary.EnumComponentType;
using ManagerBase = TELRIVIA.MLV5.Common.Printer.ManagerBase;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>MLComponent, MLWebAPIおよびMLPreviewで共通のコントローラ処理を扱うクラス。</summary>
    /// <remarks><see cref="ComponentType"/>プロパティに応じて条件分岐を行う。</remarks>
    [Guid("47D27CDD-3F13-45CC-B4BB-5F36543BA004")]                          // COM公開用GUID
    [ComVisible(true)]
    internal abstract class ComponentControllerBase
    {
        #region 定数
        /// <summary>本クラスで使用する定数をまとめたクラス。</summary>
        class Const : TELRIVIA.MLV5.MLWatchLibrary.ConstBase
        {
        }

        /// <summary>レイアウト出力形式を表す列挙値。</summary>
        protected enum OutputTypes
        {
            /// <summary>すべての印刷データを出力。</summary>
            Layout = 0,

            /// <summary>ヘッドのみ出力。</summary>
            Header=1,

            /// <summary>テールのみ出力。</summary>
            Tail = 2
        }

        /// <summary>印刷データの形式を表す列挙値。</summary>
        protected enum PrnDataTypesBase
        {
            /// <summary>タブ区切り。</summary>
            Tsv = 0,

            /// <summary>カンマ区切り。</summary>
            Csv = 1,

            /// <summary>空白区切り。</summary>
            Prn = 2
        }
        #endregion



        #region メンバ変数
        /// <summary>ヘッド・テール継続設定フラグ。</summary>
        protected bool m_bHeaderTailSetting;

        /// <summary>印刷枚数補正値。</summary>
        protected int m_nTotalQtyCaption;

        /// <summary>レイアウト補正値。</summary>
        protected string m_sLayoutNameCaption = string.Empty;

        /// <summary>印刷データ。</summary>
        protected string m_sPrnData = string.Empty;

        /// <summary>印刷レイアウト名。</summary>
        protected string m_sLayoutFile = string.Empty;

        /// <summary>開いているレイアウトのパス。</summary>
        protected string m_sOpenLayout;

        /// <summary>開いているレイアウト。</summary>
        protected MLFile m_oLayoutFile;

        /// <summary>開いたレイアウトファイルの最終更新日時。</summary>
        protected DateTime? m_dtWriteTime;

        /// <summary>グローバルヘッドテールファイルの情報。</summary>
        protected ArrayOfMLFileInfo m_oGlobalHeadTailFileInfos;

        /// <summary>グローバルテーブルファイルの情報。</summary>
        protected ArrayOfMLFileInfo m_oGlobalTableFileInfos;

        /// <summary>グローバルチェックテーブルファイルの情報。</summary>
        protected ArrayOfMLFileInfo m_oGlobalCheckTableFileInfos;

        /// <summary>印刷時の税率。</summary>
        protected string m_sTaxRate = string.Empty;

        /// <summary>グローバル設定 (.mlCommonSettings) を読み込む書式の<see cref="TELRIVIA.MLV5.Common.File.FileFormat"/>メンバ。</summary>
        const FileFormat CommonSettingsSavedFormat = FileFormat.Binary;

        /// <summary>MLComponentの動作コンポーネントの種類を示すデータ情報。</summary>
        private readonly EnumComponentType m_eComponentType = EnumComponentType.MLComponent;

        /// <summary>XmlSerializerクラスの生成処理を排他制御するためのオブジェクト。</summary>
        protected static object m_oXmlSerializerSync = new object();

        /// <summary>XmlSerializerクラスを生成済か否か。</summary>
        protected static bool m_bXmlSerializerCreated = false;
        #endregion



        #region プロパティ
        /// <summary>印刷完了後の印刷枚数 (補正前の枚数) を取得する。</summary>
        /// <value>印刷完了後の印刷枚数を返す。例外累積または印刷枚数エラーが発生した場合は<see cref="Nullable"/>値を返す。</value>
        public int? LastPrintQty { get; protected set; }

        /// <summary>直前に発生したエラーを取得する。</summary>
        public Exception LastError { get; protected set; }

        /// <summary>直前に印刷を行ったシステム日時を取得する。</summary>
        /// <value>直前に印刷を行ったシステム日時を返す。LastPrintQtyプロパティがNullable値の場合はNullable値を返す。</value>
        public DateTime? LastPrintedSystemDateTime { get; protected set; }

        /// <summary>直前に印刷を行った基準日時を取得する。</summary>
        /// <value>直前に印刷を行った基準日時を返す。LastPrintQtyプロパティがNullable値の場合はNullable値を返す。</value>
        public DateTime? LastPrintedBaseDateTime { get; protected set; }

        /// <summary>印刷レイアウト名を取得または設定する。</summary>
        public virtual string LayoutFile
        {
            get
            {
                // Null and empty both read back as an empty string.
                return this.ConvertNullString(m_sLayoutFile);
            }
            set
            {
                // An unchanged value returns before validation, so assigning the current path
                // again never throws.
                if (m_sLayoutFile == value) return;

                // Rejects null, empty and any extension other than .mllayx, compared
                // case-insensitively through ToLower; for example "Sample.MLLAYX" passes and
                // "Sample.xml" throws. Assigning null throws even when no layout is set, because
                // the stored empty string is not equal to null.
                if ((String.IsNullOrEmpty(value) == true) || (global::System.IO.Path.GetExtension(value).ToLower() != ".mllayx"))
                {
                    throw (new ArgumentException("The value of LayoutFile property is invalid.", "LayoutFile"));
                }
  
                m_sLayoutFile = this.ConvertNullString(value);
            }
        }

        /// <summary>印刷データを取得または設定する。</summary>
        public virtual string PrnData
        {
            get
            {
                return this.ConvertNullString(m_sPrnData);
            }
            set
            {
                if (m_sPrnData == value) return;

                // Null is stored as an empty string; no format check is made here, since
                // WritePrintFile parses the text later according to the data type.
                m_sPrnData = this.ConvertNullString(value);
            }
        }

        /// <summary>ヘッド・テール継続設定フラグを取得または設定する。</summary>
        public virtual bool HeaderTailSetting
        {
            get
            {
                return m_bHeaderTailSetting;
            }
            set
            {
                if (m_bHeaderTailSetting == value) return;

                m_bHeaderTailSetting = value;
            }
        }

        /// <summary>レイアウト補正値を取得または設定する。</summary>
        public virtual string LayoutNameCaption
        {
            get
            {
                return this.ConvertNullString(m_sLayoutNameCaption);
            }
            set
            {
                if (m_sLayoutNameCaption == value) return;

                // Null is stored as empty; the text itself is not validated.
                m_sLayoutNameCaption = this.ConvertNullString(value);
            }
        }

        /// <summary>印刷枚数補正値を取得または設定する。</summary>
        public virtual int TotalQtyCaption
        {
            get
            {
                return m_nTotalQtyCaption;
            }
            set
            {
                if (m_nTotalQtyCaption == value) return;

                // Zero is allowed and only negative values throw, so this setter never leaves a
                // negative number in the field.
                if (value < 0)
                {
                    throw (new ArgumentOutOfRangeException("TotalQtyCaption", "The value of TotalQtyCaption property is invalid."));
                }

                m_nTotalQtyCaption = value;
            }
        }

        /// <summary>印刷時の税率を取得または設定する。</summary>
        public virtual string TaxRate
        {
            get
            {
                return this.ConvertNullString(m_sTaxRate);
            }
            set
            {
                // Null or empty skips every check and is stored as an empty string.
                if (m_sTaxRate == value) return;
                if (String.IsNullOrEmpty(value) == false)
                {
                    // The value is a comma-separated list of rates. At most 20 entries are
                    // accepted, and empty entries count toward that limit, so "8,,10" is three
                    // entries and the empty middle one is skipped.
                    string[] oTaxRates = value.Split(',');
                    if (oTaxRates.Length > 20)
                    {
                        throw (new ArgumentOutOfRangeException("TaxRate", "The value of TaxRate property is invalid."));
                    }
                    for (int i = 0; i < oTaxRates.Length; i++)
                    {
                        if (String.IsNullOrEmpty(oTaxRates[i]) == false)
                        {
                            // Each non-empty entry must pass four checks in turn: only digits and
                            // dots, at most one character after the first dot, parseable as a
                            // decimal, and within 0 to 99.9. For example "10" and "8.5" pass,
                            // "8.25" and "1.2.3" fail the fraction check, and "100" fails the
                            // range check.
                            decimal nTaxRate = 0m;
                            // 数値として解釈する部分を切る
                            string sAnalyzedText = LibString.SpanIncluding(oTaxRates[i], "0123456789.");

                            // 数値として解釈されなかった文字がある場合
                            if (oTaxRates[i] != sAnalyzedText)
                            {
                                throw (new ArgumentOutOfRangeException("TaxRate", "The value of TaxRate property is invalid. This property must be within the range from 0 to 99.9."));
                            }
                            // 小数点以下の値が2桁以上ある場合
                            int nIndexOfPoint = sAnalyzedText.IndexOf(".");
                            // Counts the characters after the first dot: "8.5" gives 3 - (1 + 1) =
                            // 1 and passes, while "8.50" gives 4 - 2 = 2 and throws.
                            if (nIndexOfPoint > -1 && sAnalyzedText.Length - (nIndexOfPoint + 1) > 1)
                            {
                                throw (new ArgumentOutOfRangeException("TaxRate", "The value of TaxRate property is invalid. This property must be within the range from 0 to 99.9."));
                            }
                            // Parsing uses the current thread's number format; a lone "." gets
                            // past the earlier checks and fails here.
                            if (decimal.TryParse(sAnalyzedText, out nTaxRate) == false)
                            {
                                throw (new ArgumentOutOfRangeException("TaxRate", "The value of TaxRate property is invalid. This property must be within the range from 0 to 99.9."));
                            }
                            if (nTaxRate < 0.0m || nTaxRate > 99.9m)
                            {
                                throw (new ArgumentOutOfRangeException("TaxRate", "The value of TaxRate property is invalid. This property must be within the range from 0 to 99.9."));
                            }
                        }
                    }
                }
                // Only reached when every entry passed, so a rejected assignment leaves the
                // previous rate unchanged.
                m_sTaxRate = this.ConvertNullString(value);
            }
        }

        /// <summary>印刷の分割処理を行って印刷マネージャに渡したジョブの印刷枚数配列を取得または設定する。</summary>
        public List<Int32> ListDividePrintJobPrintQtys { get; set; }

        /// <summary>印刷の分割処理を行った印刷データを取得または設定する。</summary>
        public List<DividePrintJobFilePrintData> ListDividePrintJobFilePrintData { get; set; }

        /// <summary>MLComponentおよびMLWebAPIの動作コンポーネントの種類を示す。</summary>
        protected EnumComponentType ComponentType
        {
            get
            {
                return m_eComponentType;
            }
        }
        #endregion
        #region コンストラクタ
        /// <summary>MLComponent, MLWebAPIおよびMLPreviewで共通のコントローラ処理を扱うクラスのインスタンスを生成する。</summary>
        /// <param name="ComponentType">動作コンポーネントの種類を示す<see cref="EnumComponentType"/>列挙型</param>
        public ComponentControllerBase(EnumComponentType ComponentType)
        {
            // Fixes the component type for this instance. LoadPrinterManager and WritePrintFile
            // branch on it and throw NotSupportedException for any value they do not list.
            m_eComponentType = ComponentType;
        }
        #endregion
        #region メソッド
        /// <summary>色付きプリンターが選択されているかどうか</summary>
        /// <returns>選択されている場合はtrue。選択されていない場合はfalse。</returns>
        public virtual bool IsColorPrinter()
        {
            bool returnVal = false;

            // When no layout is set, returns false without touching the layout cache. Otherwise
            // GetLayoutFile may reload the file if it changed on disk, and a missing or unreadable
            // file also gives false.
            if (!string.IsNullOrEmpty(LayoutFile))
            {
                MLFile layout = GetLayoutFile();

                if (layout != null && layout.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                {
                    returnVal = true;
                }
            }

            return returnVal;
        }

        /// <summary>MLV5レイアウトであるか</summary>
        /// <returns>
        /// <para>MLV5レイアウトである場合はtrue。</para>
        /// <para>MLV5レイアウトでない場合はfalse。</para>
        /// </returns>
        public virtual bool IsMLV5Layout()
        {
            bool returnVal = false;

            // Follows the same pattern as IsColorPrinter: no layout, a missing file or a failed
            // load all give false.
            if (!string.IsNullOrEmpty(LayoutFile))
            {
                MLFile Layout = GetLayoutFile();

                if (Layout != null && Layout.IsMLV5Layout())
                {
                    returnVal = true;
                }
            }

            return returnVal;
        }
        #endregion
        #region プロテクトメソッド
        /// <summary>グローバル設定のコンフィグファイルを読み込んで CommonSettings インスタンスを返す。</summary>
        /// <param name="sCommonSettingsPath">グローバル設定のコンフィグファイルパス文字列。</param>
        /// <param name="sLocalizeSettingsPath">多言語化設定のコンフィグファイルパス文字列。</param>
        /// <returns>グローバル設定のコンフィグファイルから読み込んだ CommonSettings インスタンス。</returns>
        protected CommonSettings LoadCommonSettings(string sCommonSettingsPath, string sLocalizeSettingsPath)
        {
            CommonSettings oCommonSettings = null;
            try
            {
                // sCommonSettingsPath names a manifest resource embedded in the executing
                // assembly, not a file on disk. It is read with StreamIO in the binary
                // CommonSettingsSavedFormat.
                using (Stream oFileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(sCommonSettingsPath))
                {
                    StreamIO oCommonSettingsReader;

                    oCommonSettingsReader = new StreamIO(oFileStream, typeof(CommonSettings), CommonSettingsSavedFormat);
                    oCommonSettings = oCommonSettingsReader.Deserialize() as CommonSettings;
                }
            }
            catch
            {
                // Any exception while opening or deserialising is swallowed and the result becomes
                // null, so callers must check for null.
                oCommonSettings = null;
            }
            if (oCommonSettings != null)
            {
                // Localisation is applied only when both the settings and the localisation
                // resource loaded. If only the localisation resource fails, the settings are still
                // returned without it.
                LocalizeStrings oLocalizeStrings = LoadLocalizeStrings(sLocalizeSettingsPath);
                if (oLocalizeStrings != null)
                {
                    oCommonSettings.Localize(oLocalizeStrings);
                }
            }

            return oCommonSettings;
        }

        /// <summary>多言語化設定のコンフィグファイルを読み込んで LocalizeStrings インスタンスを返す。</summary>
        /// <param name="sLocalizeSettingsPath">多言語化設定のコンフィグファイルパス文字列。</param>
        /// <returns>多言語化設定のコンフィグファイルから読み込んだ LocalizeStrings インスタンス。</returns>
        private LocalizeStrings LoadLocalizeStrings(string sLocalizeSettingsPath)
        {
            LocalizeStrings oLocalizeStrings = null;
            try
            {
                // Also reads an embedded manifest resource, deserialised as XML into
                // LocalizeStrings; a new XmlSerializer is built on each call.
                using (Stream oFileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(sLocalizeSettingsPath))
                {
                    XmlSerializer oLocalizeStringsReader = new XmlSerializer(typeof(LocalizeStrings));
                    oLocalizeStrings = oLocalizeStringsReader.Deserialize(oFileStream) as LocalizeStrings;
                }
            }
            catch
            {
                // A null result here tells LoadCommonSettings to skip localisation.
                oLocalizeStrings = null;
            }
            return oLocalizeStrings;
        }

        /// <summary>プリンタマネージャをロードする。</summary>
        /// <returns>成功した場合はプリンタマネージャインスタンスを返す。失敗した場合は<see langword="null"/>参照を返す。</returns>
        protected PrinterManager LoadPrinterManager()
        {
            PrinterManager oManager = null;

            // ManagerBase.ComponentType and the assembly fields are static, so this sets
            // process-wide state shared by every manager, and the last caller's type wins. It must
            // run before the PrinterManager below is created and initialised.
            switch (this.ComponentType)
            {
                case EnumComponentType.MLWatch:                // MLWatch内のライブラリ処理としてMLComponentを使用
                    ManagerBase.ComponentType = TELRIVIA.MLV5.Common.Printer.EnumComponentType.MLWatch;
                    break;

                case EnumComponentType.MLComponent:                     // MLComponent アプリケーション（やOCXコントロール）として使用する場合
                    ManagerBase.ComponentType = TELRIVIA.MLV5.Common.Printer.EnumComponentType.MLComponent;
                    // The executing assembly goes into the field that matches the component type;
                    // the MLWatch case records none.
                    ManagerBase.m_oMLComponentAssembly = Assembly.GetExecutingAssembly();
                    break;

                case EnumComponentType.MLWebComponent:              // MLWebApi公開クラスのライブラリ
                    ManagerBase.ComponentType = TELRIVIA.MLV5.Common.Printer.EnumComponentType.MLWebComponent;
                    ManagerBase.m_oMLWebComponentAssembly = Assembly.GetExecutingAssembly();
                    break;

                case EnumComponentType.MLPreviewComponent:              // MLPreview
                    ManagerBase.ComponentType = TELRIVIA.MLV5.Common.Printer.EnumComponentType.MLPreviewComponent;
                    ManagerBase.m_oMLPreviewComponentAssembly = Assembly.GetExecutingAssembly();
                    break;

                default:
                    throw new NotSupportedException();
            }
            try
            {
                String sError;

                // Errors are swallowed. If the constructor throws, the result is null. If
                // Initialize throws or returns false, the constructed manager is still returned,
                // and sError is discarded.
                oManager = new PrinterManager();
                oManager.Initialize(out sError);
            }
            catch
            {
            }
            return oManager;
        }

        /// <summary>現在のレイアウトファイルを返す。ファイルが存在しない等でレイアウトファイルを取得できなかった場合は <b>null</b> を返す。</summary>
        /// <returns>
        /// <para>レイアウトファイルが存在する場合はレイアウトファイルの<see cref="MLFile"/>インスタンスを返す。</para>
        /// <para>レイアウトファイルが存在しない場合は<b>null</b>参照を返す。</para>
        /// </returns>
        protected MLFile GetLayoutFile()
        {
            // The path is resolved against the current directory, so changing the working
            // directory between calls can point the same relative LayoutFile at another file and
            // miss the cache.
            string sLayoutFile = GetLayoutFullPath(m_sLayoutFile);
            DateTime? oLastFileWriteTime = File.Library.TryGetLastWriteTime(sLayoutFile);

            // 現在のインスタンスに保持しているキャッシュを返す
            if (File.Library.EqualsFilePath(m_sOpenLayout, sLayoutFile)
                && (m_oLayoutFile != null)
                && (m_dtWriteTime.HasValue)
                && (m_dtWriteTime.Equals(oLastFileWriteTime)))
            {
                // A cache hit needs four things: the same path by EqualsFilePath, a loaded layout,
                // a recorded write time, and that time equal to the file's current one. A layout
                // loaded while its write time could not be read is stored with a null time, so it
                // is reloaded on every call.
                return m_oLayoutFile;
            }

            // 標準レイアウトの属性セットを無効にする
            m_sOpenLayout = "";
            // The cache is cleared before loading, so any failure below leaves no cached layout
            // and the next call tries again.
            m_oLayoutFile = null;
            m_dtWriteTime = null;

            // グローバルファイルの情報を初期化する
            m_oGlobalHeadTailFileInfos = new ArrayOfMLFileInfo();
            // The three global file info lists are reset to empty on every cache miss, even when
            // the load then fails; this method does not fill them.
            m_oGlobalTableFileInfos = new ArrayOfMLFileInfo();
            m_oGlobalCheckTableFileInfos = new ArrayOfMLFileInfo();

            // ファイル読み込み
            FileStream oFileStream = null;
            try
            {
                // ファイル有無
                if (System.IO.File.Exists(sLayoutFile) == false)
                {
                    // A missing file returns null; the finally block runs but has no stream to
                    // close.
                    return null;
                }

                // オープン
                string sOpenMLFileError = string.Empty;
                // The file is opened in Refer mode. The error text is not kept, so a null stream
                // is the only sign of failure.
                oFileStream = File.Library.OpenMLFile(sLayoutFile, EnumOpenMode.Refer, out sOpenMLFileError);
                if (oFileStream == null)
                {
                    return null;
                }

                // 読み込み
                string sLoadMLFileError = string.Empty;
                MLFile oLayoutFile = File.Library.LoadMLFile(oFileStream, out sLoadMLFileError);
                if (oLayoutFile == null)
                {
                    return null;
                }

                // A readable file of any other MLFile type is rejected and not cached.
                if (oLayoutFile.FileType != EnumFileType.Layout)
                {
                    return null;
                }

                // The cache fields are set only after every check passes. They are keyed by the
                // resolved path and by the write time read before the file was opened.
                m_sOpenLayout = sLayoutFile;
                m_oLayoutFile = oLayoutFile;
                m_dtWriteTime = oLastFileWriteTime;

                return oLayoutFile;
            }
            finally
            {
                // Closes the stream on every exit path after a successful open, including the
                // early returns.
                if (oFileStream != null)
                {
                    File.Library.CloseMLFile(oFileStream);
                }
            }
        }

        /// <summary>レイアウトファイルのフルパスを返す。</summary>
        /// <param name="sPath">レイアウトファイルのパスを表す文字列。</param>
        /// <returns>sPathで指定したパスがすでにルートが付いている場合は、sPathをそのまま返す。ルートが付いていない場合は、現在のカレントフォルダにsPathを結合したパスを返す。</returns>
        /// <remarks>現在のカレントフォルダを基準にファイルのフルパスを返す。</remarks>
        protected static string GetLayoutFullPath(string sPath)
        {
            // Null or empty resolves to an empty string, which GetLayoutFile then treats as a
            // missing file.
            if (string.IsNullOrEmpty(sPath)) return string.Empty;

            if (Path.IsPathRooted(sPath))
            {
                return sPath;
            }
            else
            {
                // A relative path is combined with the process's current directory, not with any
                // folder tied to the layout or the assembly.
                return LibString.GetRootedPathFromBaseFolder(Directory.GetCurrentDirectory(), sPath);
            }
        }
        #endregion

        #region プライベートメソッド
        /// <summary>現在選択されているレイアウトに対して、印刷データファイル（.mlprn）を作成する。</summary>
        /// <param name="oMemoryMappedFile">書き込み対象ファイル</param>
        /// <param name="oLayoutFile">レイアウトファイル。<see cref="MLFile"/>型。</param>
        /// <param name="sPrnData">印刷データ</param>
        /// <param name="ePrnDataType">印刷データの形式。<see cref="PrnDataTypesBase"/>型。</param>
        /// <param name="bPrintQtyCheck">印刷枚数チェックを行う場合は<b>true</b>、そうでない場合は<b>false</b>。</param>
        /// <param name="nTotalQty">印刷枚数</param>
        /// <returns>処理結果を戻り値として返す。戻り値はエラーコード。処理に成功した場合は0を返す。</returns>
        /// <remarks>本メソッドを呼び出す時点で、LayoutプロパティおよびPrnDataプロパティにマクロ文字列を指定していないことを前提とする。</remarks>
        protected int CreatePrintFile(ref MemoryMappedFile oMemoryMappedFile, MLFile oLayoutFile, string sPrnData, PrnDataTypesBase ePrnDataType, bool bPrintQtyCheck, out int nTotalQty)
        {
            // 初期化
            nTotalQty = 0;
            // The list is replaced on every call. WritePrintFile appends each record's parsed
            // quantity, so afterwards the list holds one entry per processed record, including a
            // final zero when the quantity check stopped the run.
            ListDividePrintJobPrintQtys = new List<int>();
            try
            {
                // 印刷項目の定義情報
                PrintFieldInfos oPrintFieldInfos = PrintFieldInfos.Create(oLayoutFile.InputSettings.InputObjects);

                // 計算対象入力オブジェクトの定義情報
                int nHGroupCount;
                int nVGroupCount;
                // Only the horizontal and vertical group counts are used. Horizontal groups with
                // no vertical group select line number 0; any other combination, including no
                // groups at all, selects line number 1. Page is always 1.
                Input.Library.ParseFieldInfos(Input.Library.CreateInputDataFieldInfos(oLayoutFile.InputSettings.InputObjects), out nHGroupCount, out nVGroupCount);

                // 印刷枚数入力オブジェクト
                Input.Data.Input oPrintNumberInput = oLayoutFile.InputSettings.InputObjects.GetPrintNumberObject();
                // This is the position of the print-quantity field among the print fields;
                // WritePrintFile copies that field into the quantity column.
                int nPrintNumberIndex = oPrintFieldInfos.Fields[oPrintNumberInput.ObjectID];

                // 印刷ファイル作成
                MemoryMappedViewStream oMemoryMappedStream = null;
                try
                {
                    // One view stream serves every write. The mapped file and the stream are both
                    // passed by ref, so the callee may hand back different instances, and the
                    // finally closes whichever stream is current.
                    oMemoryMappedStream = oMemoryMappedFile.CreateViewStream();
                    // 出力対象項目の定義情報により処理を分岐
                    if ((nHGroupCount > 0) && (nVGroupCount == 0))
                    {
                        // 横グループの場合は、第1項目の印刷枚数を使用して、一度のみ書込み
                        int nLayoutHGroupResult = WritePrintFile(ref oMemoryMappedFile, ref oMemoryMappedStream, 1, 0,
                            nPrintNumberIndex, oPrintFieldInfos, sPrnData,
                            ePrnDataType, bPrintQtyCheck, true, ref nTotalQty);
                        // A non-zero code from WritePrintFile is returned unchanged, for example
                        // 57 for CSV that cannot be parsed or 802 for a zero quantity while the
                        // check is on; the finally still closes the stream.
                        if (nLayoutHGroupResult != 0)
                        {
                            return nLayoutHGroupResult;
                        }
                    }
                    else
                    {
                        // 上に該当しない場合
                        int nLayoutDefaultResult = WritePrintFile(ref oMemoryMappedFile, ref oMemoryMappedStream, 1, 1,
                            nPrintNumberIndex, oPrintFieldInfos, sPrnData,
                            ePrnDataType, bPrintQtyCheck, true, ref nTotalQty);

                        if (nLayoutDefaultResult != 0)
                        {
                            return nLayoutDefaultResult;
                        }
                    }
                }
                finally
                {
                    if (oMemoryMappedStream != null)
                    {
                        oMemoryMappedStream.Close();
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                // Any exception is stored in LastError and logged as a warning, and the method
                // returns 201. nTotalQty keeps whatever was summed before the failure.
                this.LastError = e;

                TELRIVIA.MLV5.MLWatchLibrary.EventLog.TryWriteEntry(this.LastError, EventLogEntryType.Warning);

                // ファイル作成に失敗しました
                return 201;
            }
        }

        /// <summary>指定のレイアウトに対して、印刷データファイル（.mlprn）を作成する。</summary>
        /// <param name="oMemoryMappedFile">書き込み対象ファイル</param>
        /// <param name="oLayoutFile">レイアウトファイル。<see cref="MLFile"/>型。</param>
        /// <param name="sPrnDataArray">印刷データの配列</param>
        /// <param name="ePrnDataType">印刷データの形式。<see cref="PrnDataTypesBase"/>型。</param>
        /// <param name="bPrintQtyCheck">印刷枚数チェックを行う場合は<b>true</b>、そうでない場合は<b>false</b>。</param>
        /// <param name="eOutputType">レイアウト出力形式。<see cref="OutputTypes"/>型。</param>
        /// <param name="nTotalQty">印刷枚数</param>
        /// <returns>処理結果を戻り値として返す。戻り値はエラーコード。処理に成功した場合は0を返す。</returns>
        /// <remarks>本メソッドを呼び出す時点で、LayoutプロパティおよびPrnDataプロパティにマクロ文字列を指定していないことを前提とする。</remarks>
        protected int CreatePrintFile(ref MemoryMappedFile oMemoryMappedFile, MLFile oLayoutFile, string[] sPrnDataArray, PrnDataTypesBase ePrnDataType, bool bPrintQtyCheck, OutputTypes eOutputType, out int nTotalQty)
        {
            // 初期化
            nTotalQty = 0;
            // Same setup as the single-record overload; here each array element is one record.
            ListDividePrintJobPrintQtys = new List<int>();

            try
            {
                // 印刷項目の定義情報
                PrintFieldInfos oPrintFieldInfos = PrintFieldInfos.Create(oLayoutFile.InputSettings.InputObjects);

                // 計算対象入力オブジェクトの定義情報
                int nHGroupCount;
                int nVGroupCount;
                Input.Library.ParseFieldInfos(Input.Library.CreateInputDataFieldInfos(oLayoutFile.InputSettings.InputObjects), out nHGroupCount, out nVGroupCount);

                // 印刷枚数入力オブジェクト
                Input.Data.Input oPrintNumberInput = oLayoutFile.InputSettings.InputObjects.GetPrintNumberObject();
                int nPrintNumberIndex = oPrintFieldInfos.Fields[oPrintNumberInput.ObjectID];

                // 印刷ファイル作成
                MemoryMappedViewStream oMemoryMappedStream = null;
                try
                {
                    oMemoryMappedStream = oMemoryMappedFile.CreateViewStream();
                    // Every element is parsed, and its quantity is added to nTotalQty and
                    // ListDividePrintJobPrintQtys, but bWrite limits which records are written:
                    // Header writes only index 0, Tail only the last index, Layout all of them.
                    // With three records and Tail, records 0 and 1 are counted but not written and
                    // record 2 is written, so nTotalQty is the sum of all three.
                    for (int i = 0; i < sPrnDataArray.Length; i++)
                    {
                        string sPrnData = sPrnDataArray[i];
                        bool bWrite = true;
                        // With a one-element array, both Header and Tail write that element.
                        if (eOutputType == OutputTypes.Header && i != 0)
                        {
                            bWrite = false;
                        }
                        else if (eOutputType == OutputTypes.Tail && i != sPrnDataArray.Length - 1)
                        {
                            bWrite = false;
                        }

                        // 出力対象項目の定義情報により処理を分岐
                        if ((nHGroupCount > 0) && (nVGroupCount == 0))
                        {
                            // 横グループの場合は、第1項目の印刷枚数を使用して、一度のみ書込み
                            int nResult = WritePrintFile(ref oMemoryMappedFile, ref oMemoryMappedStream, 1, 0,
                                nPrintNumberIndex, oPrintFieldInfos, sPrnData,
                                ePrnDataType, bPrintQtyCheck, bWrite, ref nTotalQty);
                            // The first failing record stops the loop and its code is returned;
                            // lines written for earlier records stay in the mapped file.
                            if (nResult != 0)
                            {
                                return nResult;
                            }
                        }
                        else
                        {
                            int nResult = WritePrintFile(ref oMemoryMappedFile, ref oMemoryMappedStream, 1, 1,
                                nPrintNumberIndex, oPrintFieldInfos, sPrnData,
                                ePrnDataType, bPrintQtyCheck, bWrite, ref nTotalQty);
                            if (nResult != 0)
                            {
                                return nResult;
                            }
                        }
                    }
                }
                finally
                {
                    if (oMemoryMappedStream != null)
                    {
                        oMemoryMappedStream.Close();
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                // Handled the same way as in the single-record overload: warning log and code 201.
                this.LastError = e;

                TELRIVIA.MLV5.MLWatchLibrary.EventLog.TryWriteEntry(this.LastError, EventLogEntryType.Warning);

                // ファイル作成に失敗しました
                return 201;
            }
        }

        /// <summary>印刷データファイル（.mlprn）を作成する。</summary>
        /// <param name="oMappedFile">書き込み対象ファイル</param>
        /// <param name="oWriter">書込みに使用するストリーム</param>
        /// <param name="nPage">印刷ページの指定を行う印刷枝番。1以上の印刷ページを使用すると印刷回数に印刷ページの数を掛けた印刷枚数となる。</param>
        /// <param name="nLine">印刷ライン。行単位で印刷を実行する場合は1以上を使用する。</param>
        /// <param name="nPrintNumberIndex">印刷枚数が入力されている印刷項目インデックス。印刷枚数の入力位置が分からない場合は-1を指定する。</param>
        /// <param name="oPrintFieldInfos">印刷項目の定義情報。</param>
        /// <param name="sPrnData">印刷データ</param>
        /// <param name="ePrnDataType">印刷データの形式。<see cref="PrnDataTypesBase"/>型。</param>
        /// <param name="bPrintQtyCheck">印刷枚数チェックを行う場合は<b>true</b>、そうでない場合は<b>false</b>。</param>
        /// <param name="bWrite">印刷データを出力するか</param>
        /// <param name="nTotalQty">印刷枚数</param>
        /// <returns>処理結果を戻り値として返す。処理に成功した場合は0を返す。</returns>
        protected int WritePrintFile(ref MemoryMappedFile oMappedFile, ref MemoryMappedViewStream oWriter, int nPage, int nLine, int nPrintNumberIndex, PrintFieldInfos oPrintFieldInfos, string sPrnData, PrnDataTypesBase ePrnDataType, bool bPrintQtyCheck, bool bWrite, ref int nTotalQty)
        {
            #region 印刷データ作成
            List<string> oFields = new List<string>();
            // Output record layout: column 0 holds the page, 1 the line, 2 the quantity, 3 the
            // literal False, then one column per print field. Columns for fields the data does not
            // supply stay null.
            oFields.AddRange(new string[4 + oPrintFieldInfos.Fields.Count]);

            oFields[0] = nPage.ToString();
            oFields[1] = nLine.ToString();
            oFields[2] = string.Empty;
            oFields[3] = bool.FalseString;

            string[] sPrnDataList = null;
            // Null or empty data leaves every field column null and the quantity column empty.
            if (!string.IsNullOrEmpty(sPrnData))
            {
                // Tsv and Prn split on a single character, so consecutive separators give empty
                // fields; for example "A\t\tB" yields three fields.
                if (ePrnDataType == PrnDataTypesBase.Tsv)
                {
                    // タブ区切り
                    sPrnDataList = sPrnData.Split('\t');
                }
                else if (ePrnDataType == PrnDataTypesBase.Csv)
                {
                    // カンマ区切り
                    try
                    {
                        // The text is encoded as UTF-16 and read back with the same encoding. Only
                        // the fields from a single ReadFields call are used, and any exception
                        // while reading returns code 57.
                        using (var stream = new System.IO.MemoryStream(System.Text.Encoding.Unicode.GetBytes(sPrnData)))
                        using (var csvReader = new CustomStreamReader(stream, System.Text.Encoding.Unicode))
                        {
                            csvReader.DelimiteredCharacter = ',';
                            csvReader.QuotedCharacter = '"';
                            csvReader.HasFieldsEnclosedInQuotes = true;
                            csvReader.TrimWhiteSpace = false;
                            csvReader.IsUseCrCodeNewLineOnReadFields = false;
                            sPrnDataList = csvReader.ReadFields();
                        }
                    }
                    catch
                    {
                        // 印刷データの解析に失敗した場合
                        return 57;
                    }
                }
                else if (ePrnDataType == PrnDataTypesBase.Prn)
                {
                    // 空白区切り
                    sPrnDataList = sPrnData.Split(' ');
                }
            }

            // Data fields beyond the number of print fields are ignored. For example, with 3 print
            // fields and the data A,B,C,D, columns 4 to 6 get A, B and C, and D is dropped.
            if (sPrnDataList != null && sPrnDataList.Length > 0)
            {
                int i = 0;
                foreach (string sFieldData in sPrnDataList)
                {
                    if (i < oPrintFieldInfos.Fields.Count)
                    {
                        // The quantity field is copied into column 2 as well as into its own data
                        // column. An nPrintNumberIndex of -1 never matches, so column 2 then stays
                        // empty.
                        if (i == nPrintNumberIndex)
                        {
                            // 印刷枚数
                            oFields[2] = sFieldData;
                        }
                        oFields[4 + i] = sFieldData;
                        i++;
                    }
                }
            }
            #endregion

            #region 印刷枚数チェック

            int nQty = 0;
            // The parsed value is recorded before any check: LastPrintQty and the quantity list
            // get it, 0 included, even when the record is then rejected with 802.
            Input.Library.TryParsePrintQuantity(oFields[2], out nQty);
            LastPrintQty = nQty;

            ListDividePrintJobPrintQtys.Add(nQty);

            if (nQty == 0)
            {
                // 印刷枚数が0枚（または印刷枚数が入力されていない）場合
                if (bPrintQtyCheck)
                {
                    // With the check on, a zero quantity stops this record before anything is
                    // added to nTotalQty or written.
                    return 802;
                }
                else
                {
                    // With the check off, the record counts as 1 sheet toward nTotalQty. The value
                    // written to column 2 depends on the component type: "0" for MLWatch,
                    // MLComponent and MLWebComponent, "1" for MLPreviewComponent.
                    nQty = 1;
                    switch (this.ComponentType)
                    {
                        case EnumComponentType.MLWatch:
                        case EnumComponentType.MLComponent:
                        case EnumComponentType.MLWebComponent:

                            oFields[2] = "0";           // 印刷枚数は0で出力

                            break;

                        case EnumComponentType.MLPreviewComponent:

                            oFields[2] = nQty.ToString();           // 印刷枚数は1で出力

                            break;

                        default:
                            throw new NotSupportedException();
                    }
                }
            }
            else
            {
                // A non-zero quantity is written back as nQty.ToString(), so column 2 holds the
                // parsed number rather than the raw field text.
                oFields[2] = nQty.ToString();               // 印刷枚数
            }

            #endregion

            // Added before the bWrite check, so header and tail records that are not written still
            // count. Example: quantities 2, 0 with the check off, and 3 give nTotalQty = 2 + 1 + 3
            // = 6.
            nTotalQty += nQty;

            if (!bWrite)
            {
                return 0;
            }

            // The columns are joined into one line with comma separators and '"' as the quote
            // character, then appended through MemoryMappedStreamController, which receives the
            // mapped file and the stream by ref.
            string sWriteLine = LibString.MakeSeparatorText(oFields, ',', '"', true, true);
            MemoryMappedStreamController.WriteLine(ref oMappedFile, ref oWriter, sWriteLine);

            return 0;
        }

        /// <summary>
        /// 指定文字列がnullだった場合、<see cref="String.Empty"/>を返す。<br />
        /// 文字列がnullでない場合はそのまま返す。
        /// </summary>
        /// <param name="sValue">文字列</param>
        /// <returns>指定した文字列。ただし、文字列がnullだった場合は、<see cref="String.Empty"/></returns>
        protected string ConvertNullString(string sValue)
        {
            // Empty input also maps to string.Empty, so the result is never null.
            if (string.IsNullOrEmpty(sValue)) return string.Empty;
            return sValue;
        }

        /// <summary>印刷データ印刷時に使用する税率の文字列を取得する。</summary>
        /// <param name="oComponentSettings">MLComponentの設定情報。Nullable。</param>
        /// <returns>MLComponentの設定情報が<see langword="null"/>でない場合は、<see cref="MLComponentSettingsBase.TaxRate"/>プロパティの値を返す。それ以外の場合は、<see cref="m_sTaxRate"/>の値を返す。</returns>
        protected String GetPrintTaxRate(MLComponentSettingsBase oComponentSettings)
        {
            // The settings' rate wins only when it is non-empty and is returned as it is. A null
            // settings object or an empty TaxRate falls back to the value accepted by this class's
            // TaxRate setter.
            if (oComponentSettings != null && !String.IsNullOrEmpty(oComponentSettings.TaxRate))
            {
                return ConvertNullString(oComponentSettings.TaxRate);
            }
            return ConvertNullString(m_sTaxRate);
        }

        /// <summary>区切り文字単位に文字配列を作成する。</summary>
        /// <param name="sTextData">区切られたテキストデータ</param>
        /// <param name="oSplitedData">解析された文字配列への参照</param>
        /// <returns>処理結果を戻り値として返す。処理に成功した場合は<b>true</b>を返す。</returns>
        protected bool AnalyzeDelimitedText(string sTextData, out string[] oSplitedData)
        {
            oSplitedData = null;
            List<string> listValue = new List<string>();
            // bIsEndQuotation is true while inside a quoted section; commas act as delimiters only
            // outside one.
            bool bIsEndQuotation = false;
            System.Text.StringBuilder sValue = new System.Text.StringBuilder();
            // Example: the input "x,y",z gives two values, "x,y" with its quotes kept, and z. The
            // comma inside the quotes stays literal because the opening quote came first in an
            // empty value.
            for (int i = 0; i < sTextData.Length; i++)
            {
                char cChar = sTextData[i];
                if (cChar == '\"')
                {
                    // A doubled quote is kept as two quote characters and skipped over, so it
                    // neither opens nor closes a quoted section. Quotes are never removed from the
                    // values.
                    if ((i + 1) < sTextData.Length && sTextData[i + 1] == '\"')
                    {
                        sValue.Append(cChar);
                        sValue.Append(cChar);
                        i++;
                    }
                    else
                    {
                        if (bIsEndQuotation)
                        {
                            // 囲いの終了
                            bIsEndQuotation = false;
                            sValue.Append(cChar);
                        }
                        else
                        {
                            // A quote opens a quoted section only if everything collected so far
                            // in this value is spaces or tabs; a quote after other text, as in
                            // ab"c, is plain content.
                            string sCheckValue = sValue.ToString();
                            bool bFindOther = false;
                            for (int j = 0; j < sCheckValue.Length; j++)
                            {
                                // space,tabでない文字がある場合は、値の内容として解釈
                                if (sCheckValue[j] != ' ' && sCheckValue[j] != '\t')
                                {
                                    bFindOther = true;
                                    break;
                                }
                            }
                            if (!bFindOther)
                            {
                                // 囲いの開始
                                bIsEndQuotation = true;
                            }
                            sValue.Append(cChar);
                        }
                    }
                }
                else if (cChar == ',')
                {
                    if (!bIsEndQuotation)
                    {
                        // デリミタの場合は、1項目の文字列格納
                        listValue.Add(sValue.ToString());
                        sValue.Clear();
                    }
                    else
                    {
                        // デリミタの場合は、囲いの中なら値の内容として解釈
                        sValue.Append(cChar);
                    }
                }
                else
                {
                    sValue.Append(cChar);
                }

                // 1行の最後に到達したら文字列配列に格納
                if (i == sTextData.Length - 1)
                {
                    // The last value is added only when the final character is processed. Empty
                    // input therefore gives an empty array, and a trailing comma gives a final
                    // empty value: "a," becomes a and an empty string.
                    listValue.Add(sValue.ToString());
                }
            }

            oSplitedData = listValue.ToArray();
            // There is no failure path, so the method always returns true; an unclosed quote
            // simply keeps the rest of the line in one value.
            return true;
        }

        /// <summary>文字列配列の文字列を連結する。</summary>
        /// <param name="oPrnData">文字列配列</param>
        /// <param name="ePrnDataType">印刷データの形式。<see cref="PrnDataTypesBase"/>型。</param>
        /// <returns>文字列配列を連結した文字列を作成して戻り値として返す。</returns>
        protected string ArrayToString(string[] oPrnData, PrnDataTypesBase ePrnDataType)
        {
            // A null or empty array gives an empty string.
            if (oPrnData != null && oPrnData.Length > 0)
            {
                // Tsv and any other value use a tab, Csv a comma, Prn a space. Values are appended
                // without quoting, so a and b with Csv become "a,b".
                string sDelimiter = "\t";
                if (ePrnDataType == PrnDataTypesBase.Csv)
                {
                    sDelimiter = ",";
                }
                else if (ePrnDataType == PrnDataTypesBase.Prn)
                {
                    sDelimiter = " ";
                }

                System.Text.StringBuilder sString = new System.Text.StringBuilder();
                bool bFirst = true;
                foreach (string sTextData in oPrnData)
                {
                    if (!bFirst)
                    {
                        sString.Append(sDelimiter);
                    }
                    else
                    {
                        bFirst = false;
                    }

                    sString.Append(sTextData);
                }
                return sString.ToString();
            }
            return string.Empty;
        }
        #endregion

    }
}
