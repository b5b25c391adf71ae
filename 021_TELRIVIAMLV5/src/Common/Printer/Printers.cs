/*
 * Root object of the printer list file, holding the change history, the language file name, the
 * default settings and the array of Printer entries. Load and Save move the whole list through
 * StreamIO in the chosen format, and Localize passes its display strings to LocalizeStrings once
 * per instance. Most other members are queries over m_arrayPrinter that filter by Enable, Country,
 * EndOfSupport, the reserved model name "PrinterDriver", a file-format version or a driver name;
 * they need m_arrayPrinter to be set, since Where on a null array throws ArgumentNullException.
 * CreateRootParamFile and CreateParamFile write tab-separated text from the TitleText and
 * ParameterText members of this class, of each Printer and of its PrinterInfo.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// M-Lシリーズ対応プリンタの情報を扱うクラス
    /// </summary>
    [System.Serializable]
    [XmlRoot(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterListSchema", IsNullable = false)]
    public class Printers
    {
        /// <summary>
        /// 変更履歴情報コレクション
        /// </summary>
        private History[] m_arrayHistory;

        /// <summary>
        /// 言語ファイル
        /// </summary>
        private string m_sLanguageFile;

        /// <summary>
        /// 標準で選択しておく出力先プリンターの機種モデル
        /// </summary>
        private DefaultSettings m_oDefaultSettings;

        /// <summary>
        /// プリンタ情報
        /// </summary>
        private Printer[] m_arrayPrinter;

        /// <summary>
        /// ローカライズ処理済み
        /// </summary>
        [System.NonSerialized]
        private bool m_bLocalized;

        /// <summary>
        /// 日本語判定用の文字列
        /// </summary>
        [System.NonSerialized]
        private const string m_csJa = "ja";

        /// <summary>
        /// 海外判定用の文字列
        /// </summary>
        [System.NonSerialized]
        private const string m_csForeign = "foreign";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Printers()
        {
            this.Initialize();
        }

        /// <summary>
        /// 逆シリアル化された際に呼び出されるメソッド
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserializing]
        protected void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Binary deserialization first resets every field, so m_bLocalized is false on each
            // freshly loaded list and Localize can run once on it.
            this.Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected void Initialize()
        {
            m_arrayHistory = null;
            m_sLanguageFile = string.Empty;
            m_oDefaultSettings = null;
            m_arrayPrinter = null;
            m_bLocalized = false;
        }

        /// <summary>
        /// プリンタの変更履歴情報コレクション
        /// </summary>
        [XmlElement("Historys")]
        public History[] Historys
        {
            get { return m_arrayHistory; }
            // XmlElement on the array makes each entry a repeated Historys element directly under
            // the root, with no wrapper element.
            set { m_arrayHistory = value; }
        }

        /// <summary>
        /// 言語ファイル
        /// </summary>
        public string LanguageFile
        {
            get { return m_sLanguageFile; }
            set { m_sLanguageFile = value; }
        }

        /// <summary>
        /// 標準で選択しておく出力先プリンターの機種モデル
        /// </summary>
        public DefaultSettings DefaultSettings
        {
            get { return m_oDefaultSettings; }
            set { m_oDefaultSettings = value; }
        }

        /// <summary>
        /// プリンタ情報
        /// </summary>
        [XmlElement("Printer")]
        public Printer[] Printer
        {
            get { return m_arrayPrinter; }
            // Same XmlElement layout as Historys: each Printer is a repeated Printer element
            // directly under the root.
            set { m_arrayPrinter = value; }
        }

        /// <summary>
        /// M-Lシリーズ対応ファイルを読み込みオブジェクトを作成して返す
        /// </summary>
        /// <param name="path">M-Lシリーズ対応ファイルのパス</param>
        /// <param name="format">ファイルのフォーマット</param>
        /// <returns>プリンタ管理情報</returns>
        public static Printers Load( string path, TELRIVIA.MLV5.Common.File.FileFormat format )
        {
            Printers oPrinters = null;
            // The file is opened read-only with FileShare.Read, so other readers can share it; a
            // missing file throws FileNotFoundException to the caller.
            using (var stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                var io = new TELRIVIA.MLV5.Common.File.StreamIO(stream, typeof(Printers), format);
                // A stream holding some other type yields null through the as cast instead of an
                // exception.
                oPrinters = io.Deserialize() as Printers;
            }
            return oPrinters;            
        }


        /// <summary>
        /// M-Lシリーズ対応リストファイルを保存する
        /// </summary>
        /// <param name="path">M-Lシリーズ対応リストファイルのパス</param>
        /// <param name="format">ファイルのフォーマット</param>
        /// <param name="overwrite">上書きを許可する ( true または false )。</param>
        public void Save(string path, TELRIVIA.MLV5.Common.File.FileFormat format, bool overwrite = true)
        {
            // With overwrite true, FileMode.Create truncates an existing file; with false,
            // CreateNew throws IOException when the file already exists.
            System.IO.FileMode nMode = (overwrite == true) ? System.IO.FileMode.Create : System.IO.FileMode.CreateNew;
            // FileShare.None keeps other processes from opening the file while it is being
            // written.
            using( var stream = new System.IO.FileStream( path, nMode, System.IO.FileAccess.Write, System.IO.FileShare.None) )
            {
                var io = new TELRIVIA.MLV5.Common.File.StreamIO( stream, this.GetType(), format );
                io.Serialize( this );
            }
        }

        /// <summary>
        /// ローカライズ
        /// </summary>
        /// <param name="localizeStrings">ローカライズ文字列</param>
        /// <returns>自分</returns>
        internal Printers Localize(LocalizeStrings localizeStrings)
        {
            if (m_bLocalized == true)
            {
                // Once localized, repeated calls return at once, so no string is passed through
                // Localize twice.
                return this;
            }

            // With null localizeStrings the flag stays false, so a later call with real strings
            // still localizes.
            if ( localizeStrings != null )
            {
                // 変更履歴情報
                if ( this.m_arrayHistory != null )
                {
                    foreach (History oItem in this.m_arrayHistory)
                    {
                        // Return values are not used; only the history Title, Person and Comment
                        // and each printer's Name and Description are handed to Localize.
                        localizeStrings.Localize(oItem.Title);
                        localizeStrings.Localize(oItem.Person);
                        localizeStrings.Localize(oItem.Comment);
                    }
                }
                // プリンタ情報
                if ( this.m_arrayPrinter != null )
                {
                    foreach (Printer oItem in this.m_arrayPrinter)
                    {
                        // Every Printer needs a BasicInfo here, or this loop throws
                        // NullReferenceException and the flag stays false.
                        localizeStrings.Localize(oItem.BasicInfo.Name);
                        localizeStrings.Localize(oItem.BasicInfo.Description);
                    }
                }

                m_bLocalized = true;
            }

            return this;
        }

        /// <summary>
        /// プリンタ情報
        /// </summary>
        [XmlIgnore]
        public Printer this[int nIndex]
        {
            get
            {
                // The index is used as given; a value outside 0 to Length-1 throws
                // IndexOutOfRangeException instead of yielding null.
                return this.Printer[nIndex];
            }
        }

        /// <summary>
        /// プリンタ情報
        /// </summary>
        [XmlIgnore]
        public Printer this[string sModel]
        {
            get
            {
                // Matches Model exactly and case-sensitively among enabled entries only. With
                // duplicates the first in array order wins, and no match gives null.
                return this.m_arrayPrinter.Where((Printer printer) => printer.BasicInfo.Model == sModel && printer.BasicInfo.Enable).FirstOrDefault();
            }
        }

        /// <summary>
        /// プリンタ情報
        /// </summary>
        public PrinterInfo PrinterInfo(int nIndex)
        {
            var oPrinter = this[nIndex];
            // The null check only catches a null array entry. Reading PrinterInfo may load the
            // printer's file and yields null when that load fails.
            return oPrinter != null ? oPrinter.PrinterInfo : null;
        }

        /// <summary>
        /// プリンタ情報
        /// </summary>
        public PrinterInfo PrinterInfo(string sModel)
        {
            var oPrinter = this[sModel];
            // Here null also comes from an unknown or disabled model, since the string indexer
            // returns null for both.
            return oPrinter != null ? oPrinter.PrinterInfo : null;
        }

        /// <summary>
        /// プリンタドライバ設定画面で利用するプリンタ ドライバ情報テーブルを作成して返す
        /// </summary>
        public List<Printer> SlectablePrinterDrivers()
        {
            var arrayObject = new List<Printer>();
            // AddRange copies the references into a new list, so the removal below leaves
            // m_arrayPrinter unchanged.
            arrayObject.AddRange(m_arrayPrinter);
            // The last array entry is always left out. With an empty array Count-1 is -1 and
            // RemoveAt throws ArgumentOutOfRangeException, and a null array already throws in
            // AddRange.
            arrayObject.RemoveAt(arrayObject.Count-1);
            return arrayObject;
        }

        /// <summary>
        /// 有効なプリンタ情報を返す
        /// </summary>
        /// <returns>有効なプリンタ情報</returns>
        public Printer[] ValidatePrinters()
        {
            // The tests run left to right with &&, so PrinterInfo, which may load each printer's
            // file, is read only for enabled entries whose Model is not "PrinterDriver". If that
            // load fails, PrinterInfo is null and reading Device throws NullReferenceException.
            return this.m_arrayPrinter.Where(printer => printer.BasicInfo.Enable == true && !printer.BasicInfo.Model.Equals("PrinterDriver") && !LibString.IsEmpty(printer.PrinterInfo.Device.Model)).ToArray();
        }
        /// <summary>
        /// サポート終了していない有効なプリンタ情報を返す
        /// </summary>
        /// <returns>有効なプリンタ情報</returns>
        public Printer[] ValidateNonEndOfSupportPrinters()
        {
            // Same as ValidatePrinters with one more test: entries marked EndOfSupport are dropped
            // before their PrinterInfo is ever loaded.
            return this.m_arrayPrinter.Where(printer => printer.BasicInfo.Enable == true && printer.BasicInfo.EndOfSupport == false && !printer.BasicInfo.Model.Equals("PrinterDriver") && !LibString.IsEmpty(printer.PrinterInfo.Device.Model)).ToArray();
        }

        /// <summary>
        /// 日本地向けプリンタプロパティ
        /// </summary>
        [XmlIgnore]
        public Printer[] JaPrinters
        {
            get
            {
                // Country must equal "ja" exactly. GetPrinters never reads PrinterInfo, so these
                // lists cause no file loads.
                return GetPrinters(m_csJa);
            }
        }

        /// <summary>
        /// 日本地向けサポート終了していない有効なプリンタプロパティ
        /// </summary>
        [XmlIgnore]
        public Printer[] JaNonEndOfSupportPrinters
        {
            get
            {
                return GetNonEndOfSupportPrinters(m_csJa);
            }
        }

        /// <summary>
        /// 海外向けプリンタプロパティ
        /// </summary>
        [XmlIgnore]
        public Printer[] ForeignPrinters
        {
            get
            {
                // Foreign entries are those whose Country is literally "foreign", so any other
                // country value appears in neither the ja list nor the foreign list.
                return GetPrinters(m_csForeign);
            }
        }

        /// <summary>
        /// 海外向けサポート終了していない有効なプリンタプロパティ
        /// </summary>
        [XmlIgnore]
        public Printer[] ForeignNonEndOfSupportPrinters
        {
            get
            {
                return GetNonEndOfSupportPrinters(m_csForeign);
            }
        }

        /// <summary>
        /// 指定された仕向地にあったプリンタ情報
        /// </summary>
        /// <param name="sCountry">仕向地</param>
        /// <returns>仕向地にあったプリンタ情報</returns>
        private Printer[] GetPrinters(string sCountry)
        {
            // Unlike ValidatePrinters, this does not require a loaded device model.
            return m_arrayPrinter.Where(printer => printer.BasicInfo.Country == sCountry && printer.BasicInfo.Enable == true && !printer.BasicInfo.Model.Equals("PrinterDriver")).ToArray();
        }

        /// <summary>
        /// 指定された仕向地にあったサポート終了していない有効なプリンタ情報
        /// </summary>
        /// <param name="sCountry">仕向地</param>
        /// <returns>仕向地にあったプリンタ情報</returns>
        private Printer[] GetNonEndOfSupportPrinters(string sCountry)
        {
            // Adds the EndOfSupport == false test to the GetPrinters filter; everything else
            // matches.
            return m_arrayPrinter.Where(printer => printer.BasicInfo.Country == sCountry && printer.BasicInfo.Enable == true && printer.BasicInfo.EndOfSupport == false && !printer.BasicInfo.Model.Equals("PrinterDriver")).ToArray();
        }

        /// <summary>
        /// 指定された基本情報ファイルバージョンにあったプリンタ情報
        /// </summary>
        /// <param name="oPrinters">プリンタ情報</param>
        /// <param name="nFormatVersion">基本情報ファイル形式</param>
        /// <param name="nFileVersion">基本情報ファイルバージョン値</param>
        /// <returns>基本情報ファイルバージョンにあったプリンタ情報</returns>
        public Printer[] GetPrintersLimitedByFileVersion(Printer[] oPrinters, EnumMLFileFormat nFormatVersion, int nFileVersion)
        {
            try
            {
                // Example: MLV6 with file version 7 yields the ten names of the second block, and
                // every printer whose Model is one of them is removed from the result.
                string[] oPrinterNameList = GetPrintersNotCompatible(nFormatVersion, nFileVersion);
                return oPrinters.Where(printer => !oPrinterNameList.Contains(printer.BasicInfo.Model)).ToArray();
            }
            catch
            {
                // Any exception, such as a null array or an entry without BasicInfo, returns the
                // input unfiltered, and a null input comes back as null.
                return oPrinters;
            }
        }

        /// <summary>
        /// ファイルバージョンで互換性のなくなってしまうプリンタ一覧を返却する。
        /// </summary>
        /// <param name="nFormatVersion">ファイル形式</param>
        /// <param name="nFileVersion">ファイルバージョン値</param>
        /// <returns>プリンタ一覧配列</returns>
        public static string[] GetPrintersNotCompatible(EnumMLFileFormat nFormatVersion, int nFileVersion)
        {
            var oPrinters = new List<string>();

            // The comparisons follow the enum's underlying values. Formats before MLV6 get all
            // thirteen names, MLV6 below version 5 also gets all thirteen, version 5 to 9 gets the
            // ten below, and version 10 or any later format gets none.
            if ((nFormatVersion < EnumMLFileFormat.MLV6) || ((nFormatVersion == EnumMLFileFormat.MLV6) && (nFileVersion < 5)))
            {
                oPrinters.Add("LR4NX-FA 08");
                oPrinters.Add("LR4NX-FA 12");
                oPrinters.Add("LR4NX-FA 24");
            }
            if ((nFormatVersion < EnumMLFileFormat.MLV6) || ((nFormatVersion == EnumMLFileFormat.MLV6) && (nFileVersion < 10)))
            {
                oPrinters.Add("CL4-SXR-J TT203");
                oPrinters.Add("CL4-SXR-J TT305");
                oPrinters.Add("CL4-SXR-J TT609");
                oPrinters.Add("CL6-SXR-J TT203");
                oPrinters.Add("CL6-SXR-J TT305");
                oPrinters.Add("CL4-SXR TT203");
                oPrinters.Add("CL4-SXR TT305");
                oPrinters.Add("CL4-SXR TT609");
                oPrinters.Add("CL6-SXR TT203");
                oPrinters.Add("CL6-SXR TT305");
            }

            return oPrinters.ToArray();
        }

        /// <summary>
        /// プリンタ ドライバ名よりプリンタ情報を返す
        /// </summary>
        /// <param name="sDriverName">プリンタ ドライバ名</param>
        /// <returns>プリンタ情報</returns>
        public Printer FindPrinter(string sDriverName)
        {
            // Tries the exact driver name among enabled entries first. A Printer without
            // DriverInfo makes this throw NullReferenceException.
            var oPrinters = m_arrayPrinter.Where(printer => printer.DriverInfo.DriverName == sDriverName && printer.BasicInfo.Enable == true);
            // Count enumerates the query once, and FirstOrDefault below enumerates it again.
            if (oPrinters.Count() == 0)
            {
                // Fallback: each stored driver name is mapped to its newer name and compared, so a
                // stored "TELRIVIA CL4NX 203dpi" matches a requested "TELRIVIA CL4NX Plus 203dpi".
                oPrinters = m_arrayPrinter.Where(printer => ConvertPrinterNameAddPlus(printer.DriverInfo.DriverName) == sDriverName && printer.BasicInfo.Enable == true);
            }
            // Returns the first match in array order, or null when neither pass finds one.
            return oPrinters.FirstOrDefault();
        }
        private string ConvertPrinterNameAddPlus(string sDriverName)
        {
            // A name with no mapping comes back unchanged, so for that entry the fallback repeats
            // the exact comparison; a null name throws at the first Equals.
            var sModelName = sDriverName;
            if (sDriverName.Equals("TELRIVIA CL4NX-J 203dpi")) { sModelName = "TELRIVIA CL4NX-J Plus 203dpi"; }
            else if (sDriverName.Equals("TELRIVIA CL4NX-J 305dpi")) { sModelName = "TELRIVIA CL4NX-J Plus 305dpi"; }
            else if (sDriverName.Equals("TELRIVIA CL4NX-J 609dpi")) { sModelName = "TELRIVIA CL4NX-J Plus 609dpi"; }
            else if (sDriverName.Equals("TELRIVIA CL6NX-J 203dpi")) { sModelName = "TELRIVIA CL6NX-J Plus 203dpi"; }
            else if (sDriverName.Equals("TELRIVIA CL6NX-J 305dpi")) { sModelName = "TELRIVIA CL6NX-J Plus 305dpi"; }
            else if (sDriverName.Equals("TELRIVIA CL4NX 203dpi")) { sModelName = "TELRIVIA CL4NX Plus 203dpi"; }
            else if (sDriverName.Equals("TELRIVIA CL4NX 305dpi")) { sModelName = "TELRIVIA CL4NX Plus 305dpi"; }
            else if (sDriverName.Equals("TELRIVIA CL4NX 609dpi")) { sModelName = "TELRIVIA CL4NX Plus 609dpi"; }
            else if (sDriverName.Equals("TELRIVIA CL6NX 203dpi")) { sModelName = "TELRIVIA CL6NX Plus 203dpi"; }
            else if (sDriverName.Equals("TELRIVIA CL6NX 305dpi")) { sModelName = "TELRIVIA CL6NX Plus 305dpi"; }
            else if (sDriverName.Equals("TELRIVIA PW208")) { sModelName = "TELRIVIA PW208m"; }
            else if (sDriverName.Equals("TELRIVIA ST308R")) { sModelName = "TELRIVIA ST308R Plus"; }
            else if (sDriverName.Equals("TELRIVIA ST312R")) { sModelName = "TELRIVIA ST312R Plus"; }
            return sModelName;
        }

        #region パーサファイル出力用

        /// <summary>
        /// テキスト出力用（パラメータ ヘッダ情報テキスト）
        /// </summary>
        [XmlIgnore]
        public string TitleText
        {
            get
            {
                // Five quoted headers joined by tabs, in the same order as the five values of
                // ParameterText.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"", 
                                    "変更履歴",
                                    "言語ファイル(ローカライズファイル)",
                                    "デフォルトプリンター",
                                    "デフォルト用紙サイズ縦",
                                    "デフォルト用紙サイズ横"
                    );
            }
        }

        /// <summary>
        /// テキスト出力用（パラメータ 変更履歴ヘッダ情報テキスト）
        /// </summary>
        [XmlIgnore]
        private string TitleHistoryText
        {
            get
            {
                // Uses the Historys property, which returns the same array as m_arrayHistory.
                if ( Historys == null )
                {
                    return string.Empty;
                }

                var sParameter = string.Empty;

                int i = 0;
                foreach (var varItem in Historys)
                {
                    if (sParameter != string.Empty)
                    {
                        sParameter += "|";
                    }

                    // Labels start at 1 and are joined by pipes without outer quotes; two history
                    // entries give 変更履歴1|変更履歴2.
                    sParameter += string.Format("変更履歴{0}", ++i);
                }
                return sParameter;
            }
        }

        /// <summary>
        /// テキスト出力用（パラメータ 変更履歴情報テキスト）
        /// </summary>
        [XmlIgnore]
        private string ParameterHistoryText
        {
            get
            {
                if (Historys == null)
                {
                    return string.Empty;
                }

                var sParameter = string.Empty;

                foreach (var varItem in Historys)
                {
                    if (sParameter != string.Empty)
                    {
                        sParameter += "|";
                    }
                    // Each history entry adds its own ParameterText. ParameterText of this class
                    // then puts the whole joined text inside one quoted column.
                    sParameter += varItem.ParameterText;
                }
                return sParameter;
            }
        }

        /// <summary>
        /// テキスト出力用（パラメータ情報テキスト）
        /// </summary>
        [XmlIgnore]
        public string ParameterText
        {
            get
            {
                // The first column holds every history entry joined by pipes. DefaultSettings must
                // be set, or this throws NullReferenceException.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"",
                                    ParameterHistoryText,
                                    this.m_sLanguageFile, 
                                    this.DefaultSettings.Printer, 
                                    this.DefaultSettings.SheetHeight, 
                                    this.DefaultSettings.SheetWidth
                    );
            }
        }

        /// <summary>
        /// 基本情報ファイルを作成する
        /// </summary>
        /// <param name="sParamFile">出力先ファイルパス</param>
        public void CreateRootParamFile(string sParamFile, Encoding Encoding)
        {
            // append is false, so an existing file is overwritten, and the file gets exactly two
            // lines: the header, then the values.
            using (var sw = new StreamWriter(sParamFile, false, Encoding))
            {
                var oTitle = new StringBuilder();
                var oParam = new StringBuilder();

                // ヘッダ情報
                oTitle.Append(this.TitleText);

                sw.WriteLine(oTitle.ToString());

                // パラメータ情報
                oParam.Append(this.ParameterText);

                sw.WriteLine(oParam.ToString());
            }
        }


        /// <summary>
        /// プリンタ情報ファイルを作成する
        /// </summary>
        /// <param name="sParamFile">出力先ファイルパス</param>
        public void CreateParamFile(string sParamFile, Encoding Encoding)
        {
            using (var sw = new StreamWriter(sParamFile, false, Encoding))
            {
                var oTitle = new StringBuilder();
                var oParam = new StringBuilder();

                // Each printer adds one data line, but the header comes from the first printer
                // only, so the columns of later printers are written under that header.
                foreach (var oPrinter in this.m_arrayPrinter)
                {
                    // Reading PrinterInfo loads and localizes this printer's info. When the load
                    // fails it is null, and the Append calls below throw NullReferenceException,
                    // leaving only the lines written so far.
                    var oPrinterInfo = oPrinter.PrinterInfo;

                    // ヘッダ情報が出力済みでなければ
                    if (oTitle.Length == 0)
                    {
                        // ヘッダ情報
                        oTitle.Append(oPrinter.TitleText);
                        // The tab joins the printer list columns and the printer info columns into
                        // one header row.
                        oTitle.Append("\t");
                        oTitle.Append(oPrinterInfo.TitleText);

                        sw.WriteLine(oTitle.ToString());
                    }

                    // パラメータ情報
                    oParam.Clear();
                    // oParam is cleared just before this, so each line holds only the current
                    // entry.
                    oParam.Append(oPrinter.ParameterText);
                    oParam.Append("\t");
                    oParam.Append(oPrinterInfo.ParameterText);

                    sw.WriteLine(oParam.ToString());
                }
            }
        }
        #endregion

        /// <summary>
        /// 拡張子を書き換える(フォームオーバレイ登録機能用)
        /// </summary>
        public void ChangeExtension(string ext)
        {
            // Each PathInfo changes in place. A Printer whose PrinterInfo is already cached keeps
            // it, because both loaders return m_oPrinterInfo before reading PathInfo.
            foreach (var oPrinter in this.m_arrayPrinter)
            {
                oPrinter.PathInfo.ChangeExtension(ext);
            }
        }
    }
}
