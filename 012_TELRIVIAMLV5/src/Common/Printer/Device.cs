/*
 * Describes a printer's hardware: model name, head density in dots per millimetre, base point,
 * sensor position and a set of capability flags. Initialize resets the fields on construction and
 * before formatter deserialization, using a density of 8 and the Center and Top enum defaults.
 * Once deserialization finishes, the two enum fields are passed to
 * EnumValidation.DoValidateDefinedEnumValue. The conversion methods forward the current Dpm to
 * Common.Design.Library, so every dot, millimetre, inch and pixel result depends on this
 * instance's density, and changing Dpm changes all later results. TitleText and ParameterText give
 * a nine-column, tab-separated export.
 */
using TELRIVIA.MLV5.Common.File;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタのデバイス情報の定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.telrivia.example/MLV5/PrinterInfoSchema")]
    public class Device
    {
        #region フィールド

        private String m_sModel; //モデル名
        /// <summary>
        /// Passed unchanged as the first argument of every conversion method below; no range check
        /// is made on it here.
        /// </summary>
        private Double m_nDpm; //ヘッド密度
        private EnumBasePointTypes m_eBasePoint; //基点
        /// <summary>
        /// The remaining flags only record capabilities; nothing in this class branches on them.
        /// </summary>
        private Boolean m_bA1Command; //A1コマンドサポート
        private EnumIMarkSensorPosTypes m_eIMarkSensorPos; //アイマークセンサー位置
        private Boolean m_bBothSide; //両面印刷サポート
        private Boolean m_bMirrorImage; //ミラーイメージサポート
        private Boolean m_bRightFeed; //右流れサポート
        private Boolean m_bSensorTypeCommand; //センサタイプ設定コマンドサポート

        #endregion

        #region 生成

        public Device()
        {
            Initialize();
        }

        #endregion

        #region デシリアライズにおける初期化・確認処理

        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        /// <summary>
        /// Runs after every field is restored, so both checks see the loaded base point and sensor
        /// position, not the Center and Top defaults.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            EnumValidation.DoValidateDefinedEnumValue(m_eBasePoint);
            EnumValidation.DoValidateDefinedEnumValue(m_eIMarkSensorPos);
        }

        protected void Initialize()
        {
            m_sModel = string.Empty;
            // This density default remains in effect whenever a stored definition supplies no Dpm
            // value.
            m_nDpm = 8d;
            m_eBasePoint = EnumBasePointTypes.Center;
            m_bA1Command = false;
            m_eIMarkSensorPos = EnumIMarkSensorPosTypes.Top;
            m_bBothSide = false;
            m_bMirrorImage = false;
            m_bRightFeed = false;
            m_bSensorTypeCommand = false;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 設定：モデル名<br />
        /// </summary>
        public String Model { get { return m_sModel; } set { m_sModel = value; } }
        /// <summary>
        /// 設定：ヘッド密度（dpm）<br />
        /// <code>1mmあたりの印字可能な最大ドット数</code>
        /// </summary>
        public Double Dpm { get { return m_nDpm; } set { m_nDpm = value; } }
        /// <summary>
        /// 設定：基点
        /// </summary>
        public EnumBasePointTypes BasePoint { get { return m_eBasePoint; } set { m_eBasePoint = value; } }
        /// <summary>
        /// 設定：A1コマンドサポート
        /// </summary>
        public Boolean A1Command { get { return m_bA1Command; } set { m_bA1Command = value; } }
        /// <summary>
        /// 設定：アイマークセンサー位置
        /// </summary>
        public EnumIMarkSensorPosTypes IMarkSensorPos { get { return m_eIMarkSensorPos; } set { m_eIMarkSensorPos = value; } }
        /// <summary>
        /// 設定：両面印刷サポート<br />
        /// </summary>
        public Boolean BothSide { get { return m_bBothSide; } set { m_bBothSide = value; } }
        /// <summary>
        /// 設定：ミラーイメージサポート<br />
        /// </summary>
        public Boolean MirrorImage { get { return m_bMirrorImage; } set { m_bMirrorImage = value; } }
        /// <summary>
        /// 設定：右流れサポート<br />
        /// </summary>
        public Boolean RightFeed { get { return m_bRightFeed; } set { m_bRightFeed = value; } }
        /// <summary>
        /// 設定：センサタイプ設定コマンドサポート<br />
        /// </summary>
        public Boolean SensorTypeCommand { get { return m_bSensorTypeCommand; } set { m_bSensorTypeCommand = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"\t\"{7}\"\t\"{8}\"",
                    "モデル名", "ヘッド密度", "基点", "A1コマンドサポート", "アイマークセンサー位置", "両面印刷サポート", "ミラーイメージサポート", "右流れサポート", "センサタイプコマンドサポート");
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
                // string.Format formats Dpm with the current culture, so a density such as 11.8
                // may appear with a comma as the decimal separator. The enums appear by name.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"\t\"{7}\"\t\"{8}\"",
                    m_sModel, m_nDpm, m_eBasePoint, m_bA1Command, m_eIMarkSensorPos, m_bBothSide, m_bMirrorImage, m_bRightFeed, m_bSensorTypeCommand);
            }
        }

        #endregion

        #region 単位変換（ドット数と各単位）

        /// <summary>
        /// ドット→mm 単位の変換
        /// </summary>
        /// <param name="nDot"></param>
        /// <returns></returns>
        public Double Dot2MM(Int32 nDot)
        {
            // The Int32 and Decimal overloads pass the same density and differ only in numeric
            // type, so callers can keep decimal precision from end to end.
            return Common.Design.Library.DotToMm(m_nDpm, nDot);
        }

        /// <summary>
        /// ドット→mm 単位の変換
        /// </summary>
        /// <param name="nDot"></param>
        /// <returns></returns>
        public Decimal Dot2MM(Decimal nDot)
        {
            return Common.Design.Library.DotToMm(m_nDpm, nDot);
        }

        /// <summary>
        /// mm→ドット 単位の変換
        /// </summary>
        /// <param name="nMM"></param>
        /// <returns></returns>
        public Int32 MM2Dot(Double nMM)
        {
            // Every millimetre-to-dot overload returns Int32, so any fractional dot is resolved
            // inside the library rather than here.
            return Common.Design.Library.MmToDot(m_nDpm, nMM);
        }

        /// <summary>
        /// mm→ドット 単位の変換
        /// </summary>
        /// <param name="nMM"></param>
        /// <returns></returns>
        public Int32 MM2Dot(Decimal nMM)
        {
            return Common.Design.Library.MmToDot(m_nDpm, nMM);
        }

        /// <summary>
        /// mm→ドット 単位の変換
        /// </summary>
        /// <param name="oMM"></param>
        /// <returns></returns>
        public Int32 MM2Dot(Object oMM)
        {
            // This overload hands the boxed value to the library unchanged and leaves it to
            // interpret the runtime type.
            return Common.Design.Library.MmToDot(m_nDpm, oMM);
        }

        /// <summary>
        /// mm→ドット 単位の変換（GDI使用）
        /// </summary>
        /// <param name="nMM"></param>
        /// <returns></returns>
        public Int32 MM2DotGDI(Double nMM)
        {
            // Calls a separate library entry point for the GDI variant of the millimetre-to-dot
            // conversion; only a Double overload exists for it.
            return Common.Design.Library.MmToDotGDI(m_nDpm, nMM);
        }

        /// <summary>
        /// ドット→インチ 単位の変換
        /// </summary>
        /// <param name="nDot"></param>
        /// <returns></returns>
        public Double Dot2Inch(Int32 nDot)
        {
            return Common.Design.Library.DotToInch(m_nDpm, nDot);
        }

        /// <summary>
        /// インチ→ドット 単位の変換
        /// </summary>
        /// <param name="nInch"></param>
        /// <returns></returns>
        public Int32 Inch2Dot(Double nInch)
        {
            return Common.Design.Library.InchToDot(m_nDpm, nInch);
        }

        /// <summary>
        /// ドット→pixel 単位の変換
        /// </summary>
        /// <param name="nDot"></param>
        /// <param name="nDPI"></param>
        /// <returns></returns>
        public Double Dot2Pixel(Int32 nDot, Single nDPI)
        {
            // Pixel conversions need the display resolution as well as the printer density, so the
            // caller supplies nDPI on each call.
            return Common.Design.Library.DotToPixel(m_nDpm, nDot, nDPI);
        }

        /// <summary>
        /// pixel→ドット 単位の変換
        /// </summary>
        /// <param name="nPixel"></param>
        /// <param name="nDPI"></param>
        /// <returns></returns>
        public Int32 Pixel2Dot(Double nPixel, Single nDPI)
        {
            // This is the inverse of Dot2Pixel and takes the same density and DPI inputs; the
            // Int32 result comes directly from the library.
            return Common.Design.Library.PixelToDot(m_nDpm, nPixel, nDPI);
        }

        #endregion
    }
}
