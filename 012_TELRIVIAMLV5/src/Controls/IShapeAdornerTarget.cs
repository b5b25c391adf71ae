using System.Windows;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// アドナーを表示するコントロールのインターフェース
    /// </summary>
    public interface IShapeAdornerTarget
    {
        /// <summary>
        /// オブジェクトのピクセル単位サイズ
        /// </summary>
        Size PixelSize { get; }

        /// <summary>
        /// オブジェクトのピクセル位置とサイズ
        /// </summary>
        Rect PixelRect { get; }

        /// <summary>
        /// アドナーによるオブジェクトのリサイズ
        /// </summary>
        /// <param name="oNewRect">アドナーによる新しい矩形</param>
        /// <param name="eHandle">操作したハンドルの種類</param>
        void Resize( Rect oNewRect, EnumResizeHandle eHandle );
    }
}
