using TELRIVIA.MLV5.Common.App;
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.MLDesign.Design
{
    #region ドキュメント Enum

    /// <summary>
    /// クリック時の操作を表します。
    /// </summary>
    public enum EnumMouseClickMode
    {
        /// <summary>
        /// The numbers are explicit; if these values are stored or compared as integers anywhere,
        /// keep each one unchanged when adding modes.
        /// </summary>
        Select = 0, // 選択
        // [挿入]-[テキスト]
        InsertTextPaste = 1, // テキスト（貼り付け）
        InsertTextInput = 2, // テキスト（直接入力）
        InsertTextSequence = 3,// テキスト（シーケンス番号）
        InsertTextDateTime = 4,// テキスト（日時）

        // [挿入]-[バーコード]
        InsertBarcodePaste = 5, // バーコード（貼り付け）
        InsertBarcodeInput = 6, // バーコード（直接入力）

        InsertBarcodeGS1Databar = 7,  // バーコード（GS1 DataBar）
        InsertBarcodeGS1_128 = 8,     // バーコード（GS1-128）
        InsertBarcodeCode128 = 9,     // バーコード（CODE128）

        // [挿入]-[2次元コード]
        InsertTwoDimensionCodePaste = 10, // 2次元コード（貼り付け）
        InsertTwoDimensionCodeInput = 11, // 2次元コード（直接入力）

        // [挿入]-[複合シンボル]
        InsertCompositeSymbolPaste = 12, // 複合シンボル（貼り付け）
        InsertCompositeSymbolInput = 13, // 複合シンボル（直接入力）

        // [挿入]-[図形]
        InsertGraphicPaste = 14, // 図形登録(貼り付け) 
        InsertGraphicCall = 15, // 図形呼び出し(ライブラリ呼び出し)
        InsertGraphicInput = 16, // 図形登録(直接入力)

        // [挿入]-[線・図形]
        InsertLine = 17, // 線
        InsertRectangle = 18, // 四角
        InsertTriangle = 19, // 三角
        InsertCircle = 20, // 円

        // [挿入]
        InsertTable = 21, // 表
        InsertReverse = 22, // 反転
        InsertRedArea = 23, // 朱書きエリア

        InsertCommand = 24, //コマンド
        InsertRfid = 25, //RFID
        /// <summary>
        /// The newest mode; add further modes after it with the next number.
        /// </summary>
        InsertSymbolWizard = 26,
    }

    /// <summary> MultiPrinter操作時のフォントタイプ</summary>
    public enum EnumMultiPrinterFontType
    {
        /// <summary>アウトラインフォント</summary>
        OutlineFont = 0,
        /// <summary>非アウトラインフォント</summary>
        NotOutlineFont = 1,
        /// <summary>多言語フォント</summary>
        MultilingualFont = 2,
        /// <summary>スケーラブルフォント</summary>
        ScalableFont = 3,
        /// <summary>その他</summary>
        Other = 4,
    }

    /// <summary>
    /// 切り貼りの操作を表します。
    /// </summary>
    public enum EnumAreaChangeMode
    {
        /// <summary>なし</summary>
        None = 0,
        /// <summary>デザインエリア外へ移動</summary>
        MoveToOutArea = 1,
        /// <summary>デザインエリアへ移動</summary>
        MoveToDesignArea = 2,
        /// <summary>デザインエリアへ移動（コンテキスト）</summary>
        MoveToDesignAreaContext = 3,
        /// <summary>エリア内で移動（エリア変更なし）</summary>
        MoveWithinArea = None,
    }

    #endregion

    #region レイアウト(バックグラウンド) Enum

    namespace Converters
    {
        /// <summary>
        /// 用紙サイズ種類を表す定数です。
        /// </summary>
        public enum EnumPaperSizeType
        {
            /// <summary>
            /// Only the first value is set explicitly; the others are spelled out as well so they
            /// can be matched to stored integers.
            /// </summary>
            HeightMax = 0,
            HeightMin = 1,
            WidthMax = 2,
            WidthMin = 3,
        }
    }
    #endregion
}
