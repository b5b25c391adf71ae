/*
 * Chooses which image dimension is given explicitly when sizing an image.
 */
namespace TELRIVIA.MLV5.Common.InputSetting
{
    public enum EnumAdjustImageSize
    {
        Width = 0,         //画像幅指定（高さは元画像のサイズより）
        Height = 1,        //高さ指定（幅は元画像のサイズより）
        Default = 2        //上記以外（両値とも元サイズより）
    }
}
