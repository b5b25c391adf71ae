using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// UDP印字で使用するデータフォーマットの種別
    /// </summary>
    public enum DataType
    {
        /// <summary>印字なし</summary>
        None = 0,
        /// <summary>画像データ形式</summary>
        Image,
        /// <summary>DataURI形式</summary>
        DataURL
    }

    /// <summary>
    /// UDP印字で使用するデータフォーマットの拡張形式
    /// </summary>
    public enum DataURLType
    {
        /// <summary>ビットマップ形式</summary>
        Bmp,
        /// <summary>JPEG形式</summary>
        Jpg,
        /// <summary>PNG形式</summary>
        Png
    }
}
