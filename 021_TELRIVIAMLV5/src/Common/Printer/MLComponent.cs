/*
 * Carries per-model values for a printer of this series: a cut command string and the USB vendor
 * and product ID strings, all kept as plain text. Serialization fills them through the properties,
 * and TitleText and ParameterText render them as one tab-separated header row and one data row for
 * the parser file output.
 */
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// M-Lシリーズプリンタの実装差分要素の情報を扱うクラス
    /// </summary>
    [System.Serializable]
    [XmlTypeAttribute(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterInfoSchema")]
    public class MLComponent
    {
        /// <summary>
        /// カットコマンド文字列
        /// </summary>
        private string m_sCutCommand;

        /// <summary>
        /// USBのベンダーID文字列
        /// </summary>
        private string m_sUSBVendorID;
        /// <summary>
        /// USBのプロダクトID文字列
        /// </summary>
        private string m_sUSBProductID;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MLComponent()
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
            // Binary deserialization calls this before restoring fields, so any value absent from
            // the stream stays an empty string, as after construction.
            this.Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected void Initialize()
        {
            // All three start as empty strings, so an unset value prints as an empty quoted field
            // in ParameterText.
            this.m_sCutCommand = string.Empty;
            this.m_sUSBVendorID = string.Empty;
            this.m_sUSBProductID = string.Empty;
        }

        /// <summary>
        /// カットコマンド文字列プロパティ
        /// </summary>
        public string CutCommand
        {
            get { return m_sCutCommand; }
            set { m_sCutCommand = value; }
        }
        /// <summary>
        /// USBのベンダーID文字列プロパティ
        /// </summary>
        public string USBVendorID
        {
            get { return m_sUSBVendorID; }
            set { m_sUSBVendorID = value; }
        }
        /// <summary>
        /// USBのプロダクトID文字列プロパティ
        /// </summary>
        public string USBProductID
        {
            get { return m_sUSBProductID; }
            set { m_sUSBProductID = value; }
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
                // Three quoted headers joined by tabs, in the same order as the values of
                // ParameterText, so column n of the header names column n of the data row.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"",
                                    "カットコマンド",
                                    "USBのベンダーID",
                                    "USBのプロダクトID"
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
                // Each value is wrapped in double quotes and the three are joined by tabs. With
                // the defaults, the row is three empty quoted fields separated by two tabs.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"",
                                    m_sCutCommand,
                                    m_sUSBVendorID,
                                    m_sUSBProductID
                    );
            }
        }

        #endregion
    }
}
