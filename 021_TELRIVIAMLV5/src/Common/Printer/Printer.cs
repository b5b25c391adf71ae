/*
 * Describes one entry of the printer list and loads that printer's detailed PrinterInfo on demand.
 * BasicInfo, PathInfo, ConvertInfo and DriverInfo are serialized, while m_oPrinterInfo is an
 * unserialized cache. GetPrinterInfo picks a loader from ManagerBase.IsEmbeddedResource: either a
 * binary file under ManagerBase.m_sPrinterFolder or a manifest resource of
 * ManagerBase.ComponentAssembly. Both loaders return the cached object once it is set, and on
 * every request the loaded object is passed through Localize with ManagerBase.m_oLocalizeStrings.
 * TitleText and ParameterText give the header and data columns of this entry for the parser file
 * output.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタ情報クラス
    /// </summary>
    [System.Serializable]
    [XmlTypeAttribute(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterListSchema")]
    public class Printer
    {
        /// <summary>
        /// 基本情報
        /// </summary>
        private BasicInfo m_oBasicInfo;

        /// <summary>
        /// ファイルパス情報
        /// </summary>
        private PathInfo m_oPathInfo;

        /// <summary>
        /// 旧プリンタ番号情報
        /// </summary>
        private ConvertInfo m_oConvertInfo;

        /// <summary>
        /// プリンタ ドライバ情報
        /// </summary>
        private DriverInfo m_oDriverInfo;

        /// <summary>
        /// プリンタ情報
        /// </summary>
        [NonSerialized]
        private PrinterInfo m_oPrinterInfo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Printer()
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
            // Runs before binary deserialization fills fields, and m_oPrinterInfo is never in the
            // stream, so it starts null and the first request loads it again.
            this.Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected void Initialize()
        {
            this.m_oBasicInfo = null;
            this.m_oPathInfo = null;
            this.m_oConvertInfo = null;
            this.m_oDriverInfo = null;
            this.m_oPrinterInfo = null;
        }

        /// <summary>
        /// プリンタ情報の基本情報
        /// </summary>
        public BasicInfo BasicInfo
        {
            get { return m_oBasicInfo; }
            set { m_oBasicInfo = value; }
        }

        /// <summary>
        /// プリンタ情報のファイルパス情報
        /// </summary>
        public PathInfo PathInfo
        {
            get { return m_oPathInfo; }
            set { m_oPathInfo = value; }
        }

        /// <summary>
        /// プリンタ情報の旧プリンタ番号情報
        /// </summary>
        public ConvertInfo ConvertInfo
        {
            get { return m_oConvertInfo; }
            set { m_oConvertInfo = value; }
        }

        /// <summary>
        /// プリンタ情報のプリンタ ドライバ情報
        /// </summary>
        public DriverInfo DriverInfo
        {
            get { return m_oDriverInfo; }
            set { m_oDriverInfo = value; }
        }

        /// <summary>
        /// プリンタ情報プロパティ
        /// </summary>
        [XmlIgnore]
        public PrinterInfo PrinterInfo
        {
            get
            {
                string sError;
                // Every read goes through GetPrinterInfo, so a first read may touch the disk or
                // the assembly resources, and the error text is discarded; a caller that needs it
                // must call GetPrinterInfo directly.
                return this.GetPrinterInfo(out sError);
            }
        }

        /// <summary>
        /// プリンタ情報を保持しているか
        /// </summary>
        [XmlIgnore]
        public bool HasPrinterInfo
        {
            get
            {
                // Forces a load when nothing is cached yet, so a false result can mean the load
                // failed; the reason is not kept.
                return (this.PrinterInfo != null);
            }
        }

        /// <summary>
        /// プリンタ情報のロード
        /// </summary>
        /// <param name="sError">エラー文字列</param>
        /// <returns>プリンタ情報</returns>
        /// <remarks>
        /// ファイルフォーマットは固定でバイナリ
        /// </remarks>
        public PrinterInfo GetPrinterInfo(out string sError)
        {
            if (ManagerBase.IsEmbeddedResource == false)
            {
                // The loader's return value is only tested for null. What is returned is
                // m_oPrinterInfo.Localize with the shared strings, evaluated on every call, even
                // when the object came from the cache.
                return LoadPrinterInfo(out sError) != null ? m_oPrinterInfo.Localize(ManagerBase.m_oLocalizeStrings) : null;
            }
            else
            {
                return LoadPrinterInfoForMLComponent(out sError) != null ? m_oPrinterInfo.Localize(ManagerBase.m_oLocalizeStrings) : null;
            }
        }

        /// <summary>
        /// プリンタ情報のロード
        /// </summary>
        /// <param name="sError">エラー文字列</param>
        /// <returns>プリンタ情報</returns>
        /// <remarks>
        /// ファイルフォーマットは固定でバイナリ
        /// </remarks>
        private PrinterInfo LoadPrinterInfo(out string sError)
        {
            // sError is cleared on every call, so a cache hit always reports no error.
            sError = string.Empty;

            // 保持していたら
            if (m_oPrinterInfo != null)
            {
                return m_oPrinterInfo;
            }

            try
            {
                // PathInfo.PrinterInfo is joined to the printer folder. A null PathInfo or a
                // missing file throws inside the try and ends up in sError with a null result.
                var sFileName = Path.Combine(ManagerBase.m_sPrinterFolder, this.PathInfo.PrinterInfo);

                m_oPrinterInfo = PrinterInfo.Load(sFileName, FileFormat.Binary);
            }
            catch (Exception e)
            {
                // A failed load caches nothing, so the next request reads the file again.
                m_oPrinterInfo = null;
                sError = e.Message;
            }

            return m_oPrinterInfo;
        }

        /// <summary>
        /// プリンタ情報のロード
        /// </summary>
        /// <param name="sError">エラー文字列</param>
        /// <returns>プリンタ情報</returns>
        /// <remarks>
        /// ファイルフォーマットは固定でバイナリ
        /// </remarks>
        private PrinterInfo LoadPrinterInfoForMLComponent(out string sError)
        {
            sError = string.Empty;

            // 保持していたら
            if (m_oPrinterInfo != null)
            {
                return m_oPrinterInfo;
            }
            
            System.IO.Stream stream = null;
            // Manifest resource names use dots as separators, so backslashes in the relative path
            // become dots; folder value A.Printers and path Sub\P.dat give A.Printers.Sub.P.dat.
            // This line sits outside the try, so a null PathInfo or path throws to the caller
            // instead of becoming sError.
            var sFileName = string.Format("{0}.{1}", ManagerBase.m_sPrinterFolder, this.PathInfo.PrinterInfo.Replace("\\", "."));

            try
            {
                // 埋め込みリソースから該当するプリンタ実装パラメーターファイルのストリームを読み込み
                stream = ManagerBase.ComponentAssembly.GetManifestResourceStream(sFileName);
                // The result is cast with as, so a stream holding another type leaves
                // m_oPrinterInfo null without any error message.
                var io = new StreamIO(stream, typeof(PrinterInfo), FileFormat.Binary);
                m_oPrinterInfo = io.Deserialize() as PrinterInfo;
            }
            catch (Exception e)
            {
                // m_oPrinterInfo keeps its value, which is null here because a cached object
                // returns earlier.
                sError = e.Message;
            }
            finally
            {
                if(stream != null)
                {
                    // The stream is closed whether deserialization succeeded or threw.
                    stream.Close();
                }
            }

            return m_oPrinterInfo;
        }

        /// <summary>
        /// プリンタアイコン
        /// </summary>
        [XmlIgnore]
        public BitmapImage PrinterImage
        {
            get
            {
                // プリンタ アイコンのパスを作成する
                var sIconPath = Path.Combine(ManagerBase.m_sPrinterFolder, this.PathInfo.PrinterIcon);
                
                // 指定されたファイルが存在すれば
                BitmapImage oBitmapImage = null;
                // Checking existence first makes a missing icon give null instead of handing a
                // missing path to BitmapImage. A new BitmapImage is built on every read, and
                // nothing is cached.
                if (System.IO.File.Exists(sIconPath) == true)
                {
                    oBitmapImage = new BitmapImage(new Uri(sIconPath));
                }
                return oBitmapImage;
            }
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
                // Eleven quoted headers joined by tabs; their order matches the eleven values of
                // ParameterText.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"\t\"{7}\"\t\"{8}\"\t\"{9}\"\t\"{10}\"", 
                                    "モデル名",
                                    "プリンタ名",
                                    "解説",
                                    "国コード", 
                                    "コードページ", 
                                    "有効/無効",
                                    "サポート終了",
                                    "プリンタ情報パス", 
                                    "プリンタアイコンパス", 
                                    "旧プリンタ番号",
                                    "ドライバ名"
                    );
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
                // Name and Description are LocalizeString objects formatted through their
                // ToString, and Enable and EndOfSupport print as True or False. BasicInfo,
                // PathInfo, ConvertInfo and DriverInfo must all be set, or this throws
                // NullReferenceException.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"\t\"{7}\"\t\"{8}\"\t\"{9}\"\t\"{10}\"",
                                    this.BasicInfo.Model, 
                                    this.BasicInfo.Name, 
                                    this.BasicInfo.Description, 
                                    this.BasicInfo.Country,                                    
                                    this.BasicInfo.Codepage, 
                                    this.BasicInfo.Enable,
                                    this.BasicInfo.EndOfSupport,
                                    this.PathInfo.PrinterInfo, 
                                    this.PathInfo.PrinterIcon, 
                                    this.ConvertInfo.OldPrinterNo,
                                    this.DriverInfo.DriverName
                    );
            }
        }

        #endregion

        /// <summary>
        /// インスタンスを表す文字列表現を返す
        /// </summary>
        /// <returns>インスタンスを表す文字列表現</returns>
        public override string ToString()
        {
            // Gives the printer name as text. BasicInfo and its Name must be non-null.
            return this.BasicInfo.Name.ToString();
        }
    }
}
