using System.Collections.Generic;
using System.Windows;

using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// 入力仕様書（Excel）を作るためのレイアウトの情報
    /// </summary>
    public class InputInfo
    {
        /// <summary>レイアウトファイルのパス</summary>
        public string LayoutFilePath { get; set; }

        /// <summary>用紙設定</summary>
        public SheetSettings SheetSettings { get; set; }

        /// <summary>入力項目</summary>
        public List<Input.Data.Input> InputItems { get; set; }

        /// <summary>入力画面の画像ファイル</summary>
        public string ImageFilePath { get; set; }

        /// <summary>画像の水平 DPI</summary>
        public double ImageDpiX { get; set; }

        /// <summary>画像の垂直 DPI</summary>
        public double ImageDpiY { get; set; }

        /// <summary>入力項目の ObjectID ごとの画像上の位置（ピクセル）</summary>
        public SortedList<string, Point> RenderedPoints { get; set; }
    }
}
