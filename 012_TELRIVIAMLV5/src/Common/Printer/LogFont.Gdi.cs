using System;
using System.Runtime.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// 画面表示フォントの GDI の LOGFONT 項目（バーコードの注釈文字を描くときに読む）。
    /// フォント一覧ファイルに無くても読めるよう、どれも省略可能（省略時は 0）。
    /// </summary>
    public partial class LogFont
    {
        /// <summary>文字送りの角度(0.1度)</summary>
        [field: OptionalField]
        public Int32 Escapement { get; set; }
        /// <summary>文字の角度(0.1度)</summary>
        [field: OptionalField]
        public Int32 Orientation { get; set; }
        /// <summary>太さ(0～1000)</summary>
        [field: OptionalField]
        public Int32 Weight { get; set; }
        /// <summary>斜体</summary>
        [field: OptionalField]
        public Byte Italic { get; set; }
        /// <summary>下線</summary>
        [field: OptionalField]
        public Byte Underline { get; set; }
        /// <summary>取り消し線</summary>
        [field: OptionalField]
        public Byte StrikeOut { get; set; }
        /// <summary>文字セット</summary>
        [field: OptionalField]
        public Byte CharSet { get; set; }
        /// <summary>出力精度</summary>
        [field: OptionalField]
        public Byte OutPrecision { get; set; }
        /// <summary>クリッピング精度</summary>
        [field: OptionalField]
        public Byte ClipPrecision { get; set; }
        /// <summary>出力品質</summary>
        [field: OptionalField]
        public Byte Quality { get; set; }
        /// <summary>ピッチとファミリ</summary>
        [field: OptionalField]
        public Byte PitchAndFamily { get; set; }
    }
}
