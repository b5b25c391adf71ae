using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタのバーコード・2次元コードコマンドの定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.labelprinter.example/MLV5/PrinterInfoSchema")]
    public class SymbolCommand
    {
        #region フィールド

        private Int32 m_nBarcodeHeightMax; // バーコード高さ上限(dot)
        private Int32 m_nBarcodeZoomMax; // バーコード拡大率上限(倍)
        private Int32 m_nRatioMax; // 任意比率の上限(0:任意比率非対応)
        private Int32 m_nCompositeHeightMax; // 合成シンボル高さ上限(dot)
        private EnumGuardbarHeightTypes m_eGuardbarHeightType; // ガードバー高さの扱い
        private Boolean m_bQRCodeVersionSupport; // QRコードの型番指定サポート
        private Boolean m_bDataMatrixCellSupport; // データマトリックスのセルサイズ指定サポート
        private Int32 m_nTwoDCodeQRCodeCellSizeMax; // QRコードのセルサイズ上限(dot)
        private Int32 m_nTwoDCodeSecurityQRCellSizeMax; // セキュリティQRのセルサイズ上限(dot)
        private Int32 m_nTwoDCodeDataMatrixCellSizeMax; // データマトリックスのセルサイズ上限(dot)
        private Int32 m_nTwoDCodePDFModuleWidthMax; // PDF417のモジュール幅上限(dot)
        private Int32 m_nTwoDCodePDFModulePitchMax; // PDF417のモジュールピッチ上限(dot)

        #endregion

        #region 生成

        public SymbolCommand()
        {
            Initialize();
        }

        /// <summary>
        /// Formatter deserialization skips the constructor, so these defaults apply to every limit
        /// missing from the stream.
        /// </summary>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        protected void Initialize()
        {
            m_nBarcodeHeightMax = 0;
            // Zoom max starts at 1, not 0, so a printer whose definition omits it still allows 1x;
            // every other limit starts at 0.
            m_nBarcodeZoomMax = 1;
            // 0 means arbitrary ratios are not supported, per the field comment.
            m_nRatioMax = 0;
            m_nCompositeHeightMax = 0;
            // Changing this default changes every printer whose definition omits the guard bar
            // entry.
            m_eGuardbarHeightType = EnumGuardbarHeightTypes.Include;
            m_bQRCodeVersionSupport = false;
            m_bDataMatrixCellSupport = false;
            m_nTwoDCodeQRCodeCellSizeMax = 0;
            m_nTwoDCodeSecurityQRCellSizeMax = 0;
            m_nTwoDCodeDataMatrixCellSizeMax = 0;
            m_nTwoDCodePDFModuleWidthMax = 0;
            m_nTwoDCodePDFModulePitchMax = 0;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// バーコード高さ上限(dot)
        /// </summary>
        public Int32 BarcodeHeightMax { get { return m_nBarcodeHeightMax; } set { m_nBarcodeHeightMax = value; } }
        /// <summary>
        /// バーコード拡大率上限(倍)
        /// </summary>
        public Int32 BarcodeZoomMax { get { return m_nBarcodeZoomMax; } set { m_nBarcodeZoomMax = value; } }
        /// <summary>
        /// 任意比率の上限(0:任意比率非対応)
        /// </summary>
        public Int32 RatioMax { get { return m_nRatioMax; } set { m_nRatioMax = value; } }
        /// <summary>
        /// 合成シンボル高さ上限(dot)
        /// </summary>
        public Int32 CompositeHeightMax { get { return m_nCompositeHeightMax; } set { m_nCompositeHeightMax = value; } }
        /// <summary>
        /// ガードバー高さの扱い
        /// </summary>
        public EnumGuardbarHeightTypes GuardbarHeightType { get { return m_eGuardbarHeightType; } set { m_eGuardbarHeightType = value; } }
        /// <summary>
        /// QRコードの型番指定サポート
        /// </summary>
        public Boolean QRCodeVersionSupport { get { return m_bQRCodeVersionSupport; } set { m_bQRCodeVersionSupport = value; } }
        /// <summary>
        /// データマトリックスのセルサイズ指定サポート
        /// </summary>
        public Boolean DataMatrixCellSupport { get { return m_bDataMatrixCellSupport; } set { m_bDataMatrixCellSupport = value; } }
        /// <summary>
        /// QRコードのセルサイズ上限(dot)
        /// </summary>
        public Int32 TwoDCodeQRCodeCellSizeMax { get { return m_nTwoDCodeQRCodeCellSizeMax; } set { m_nTwoDCodeQRCodeCellSizeMax = value; } }
        /// <summary>
        /// セキュリティQRのセルサイズ上限(dot)
        /// </summary>
        public Int32 TwoDCodeSecurityQRCellSizeMax { get { return m_nTwoDCodeSecurityQRCellSizeMax; } set { m_nTwoDCodeSecurityQRCellSizeMax = value; } }
        /// <summary>
        /// データマトリックスのセルサイズ上限(dot)
        /// </summary>
        public Int32 TwoDCodeDataMatrixCellSizeMax { get { return m_nTwoDCodeDataMatrixCellSizeMax; } set { m_nTwoDCodeDataMatrixCellSizeMax = value; } }
        /// <summary>
        /// PDF417のモジュール幅上限(dot)
        /// </summary>
        public Int32 TwoDCodePDFModuleWidthMax { get { return m_nTwoDCodePDFModuleWidthMax; } set { m_nTwoDCodePDFModuleWidthMax = value; } }
        /// <summary>
        /// PDF417のモジュールピッチ上限(dot)
        /// </summary>
        public Int32 TwoDCodePDFModulePitchMax { get { return m_nTwoDCodePDFModulePitchMax; } set { m_nTwoDCodePDFModulePitchMax = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                // Placeholder count must match the argument count; fewer arguments than
                // placeholders makes string.Format throw FormatException.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"\t\"{7}\"\t\"{8}\"\t\"{9}\"\t\"{10}\"\t\"{11}\"",
                    "バーコード高さ上限(dot)", "バーコード拡大率上限(倍)", "任意比率の上限(0:任意比率非対応)", "合成シンボル高さ上限(dot)", "ガードバー高さの扱い", "QRコードの型番指定サポート", "データマトリックスのセルサイズ指定サポート", "QRコードのセルサイズ上限(dot)", "セキュリティQRのセルサイズ上限(dot)", "データマトリックスのセルサイズ上限(dot)", "PDF417のモジュール幅上限(dot)", "PDF417のモジュールピッチ上限(dot)");
            }
        }

        /// <summary>
        /// 【参照のみ】パラメータ行のテキスト
        /// </summary>
        [XmlIgnore]
        public String ParameterText
        {
            get
            {
                // Twelve columns in TitleText order; a new field must take the same index in both
                // format strings. With defaults the row is "0" "1" "0" "0" "Include" "False"
                // "False" "0" "0" "0" "0" "0", tab-separated.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"\t\"{7}\"\t\"{8}\"\t\"{9}\"\t\"{10}\"\t\"{11}\"",
                    m_nBarcodeHeightMax, m_nBarcodeZoomMax, m_nRatioMax, m_nCompositeHeightMax, m_eGuardbarHeightType, m_bQRCodeVersionSupport, m_bDataMatrixCellSupport, m_nTwoDCodeQRCodeCellSizeMax, m_nTwoDCodeSecurityQRCellSizeMax, m_nTwoDCodeDataMatrixCellSizeMax, m_nTwoDCodePDFModuleWidthMax, m_nTwoDCodePDFModulePitchMax);
            }
        }

        #endregion
    }
}
