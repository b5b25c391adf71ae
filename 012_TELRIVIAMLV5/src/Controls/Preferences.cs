using System.Windows;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 画面共通の表示設定（枠線・リボン風の帯・表の見出しなど、XAML から Preferences.Current で参照する値）
    /// </summary>
    public class Preferences
    {
        /// <summary>表示書式の既定の小数桁数（0 埋め）</summary>
        public const int DefaultDisplayFormatDigitsZ = 4;

        /// <summary>現在の設定</summary>
        public static Preferences Current { get; } = new Preferences();

        /// <summary>外枠の色</summary>
        public Brush OuterBorderBrush { get; set; } = SystemColors.ActiveBorderBrush;
        /// <summary>外枠の太さ</summary>
        public Thickness OuterBorderThickness { get; set; } = new Thickness(1);
        /// <summary>リボン風の帯の背景</summary>
        public Brush RibbonBackground { get; set; } = SystemColors.ControlBrush;
        /// <summary>リボン風の帯の高さ（NaN は内容に合わせる）</summary>
        public double RibbonHeight { get; set; } = double.NaN;
        /// <summary>位置の見出し</summary>
        public string PositionTitle { get; set; } = "Position";
        /// <summary>表の番号列の見出し</summary>
        public string TableGrid_Number_Header { get; set; } = "No.";
        /// <summary>表の名前列の見出し</summary>
        public string TableGrid_Name_Header { get; set; } = "Name";
        /// <summary>表のY座標列の見出し</summary>
        public string TableGrid_PosY_Header { get; set; } = "Y";
        /// <summary>表のX座標列の見出し</summary>
        public string TableGrid_PosX_Header { get; set; } = "X";
    }
}
