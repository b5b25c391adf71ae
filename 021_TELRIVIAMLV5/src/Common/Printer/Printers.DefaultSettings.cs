/*
 * Holds the printer and sheet size selected by default, read from the printer list through
 * serialization. Printers.ParameterText writes these three values into the root parameter file.
 */
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// 標準で選択しておく出力先プリンターの機種モデルを扱うクラス
    /// </summary>
    [System.Serializable]
    [XmlTypeAttribute(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterListSchema")]
    public class DefaultSettings
    {
        /// <summary>
        /// プリンタ名
        /// </summary>
        private string m_sPrinter;

        /// <summary>
        /// 初期値_用紙縦寸法値
        /// </summary>
        private decimal m_nSheetHeight;

        /// <summary>
        /// 初期値_用紙横寸法値
        /// </summary>
        private decimal m_nSheetWidth;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DefaultSettings()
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
            // Binary deserialization resets to the defaults first, so a value missing from the
            // stream stays an empty name or a zero size.
            this.Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected void Initialize()
        {
            m_sPrinter = string.Empty;
            // Zero is the unset value for both dimensions; this class does no range check and no
            // unit conversion.
            m_nSheetHeight = 0;
            m_nSheetWidth = 0;
        }

        /// <summary>
        /// プリンタ名
        /// </summary>         
        public string Printer
        {
            // The printer is held as a plain name, and nothing here checks it against the printer
            // list.
            get { return m_sPrinter; }
            set { m_sPrinter = value; }
        }

        /// <summary>
        /// 初期値_用紙縦寸法値
        /// </summary>         
        public decimal SheetHeight
        {
            get { return m_nSheetHeight; }
            set { m_nSheetHeight = value; }
        }

        /// <summary>
        /// 初期値_用紙横寸法値
        /// </summary>         
        public decimal SheetWidth
        {
            get { return m_nSheetWidth; }
            set { m_nSheetWidth = value; }
        }
    }
}
