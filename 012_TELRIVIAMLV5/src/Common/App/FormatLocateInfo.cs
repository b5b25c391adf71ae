using System.Text;
using System.Windows;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using PrinterInfo = TELRIVIA.MLV5.Common.Printer.PrinterInfo;

namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// レイアウト仕様書・位置仕様書（Excel）を作るためのレイアウトの情報
    /// </summary>
    public class FormatLocateInfo
    {
        /// <summary>レイアウトファイルのパス</summary>
        public string LayoutFilePath { get; set; }

        /// <summary>両面印刷か</summary>
        public bool IsPirntBothSide { get; set; }

        /// <summary>表面のデザイン部品</summary>
        public ArrayOfDesignObject FrontDesignObjects { get; set; }

        /// <summary>裏面のデザイン部品</summary>
        public ArrayOfDesignObject BackDesignObjects { get; set; }

        /// <summary>ローカル変数</summary>
        public ArrayOfVariable LocalVariables { get; set; }

        /// <summary>グローバル変数</summary>
        public ArrayOfVariable GlobalVariables { get; set; }

        /// <summary>用紙設定</summary>
        public SheetSettings SheetSettings { get; set; }

        /// <summary>表示単位</summary>
        public EnumCoordinateUnit CoordinateUnit { get; set; }

        /// <summary>カット位置（ドット）</summary>
        public int CutPosition { get; set; }

        /// <summary>プリンタ情報</summary>
        public PrinterInfo PrinterInfo { get; set; }

        /// <summary>プリンタのドット密度（ドット/mm）</summary>
        public double PrinterDpm { get; set; }

        /// <summary>プリンタのエンコーディング</summary>
        public Encoding PrinterEncoding { get; set; }

        /// <summary>表面の画像ファイル</summary>
        public string FrontImageFilePath { get; set; }

        /// <summary>裏面の画像ファイル</summary>
        public string BackImageFilePath { get; set; }

        /// <summary>画像の水平 DPI</summary>
        public double ImageDpiX { get; set; }

        /// <summary>画像の垂直 DPI</summary>
        public double ImageDpiY { get; set; }

        /// <summary>表面の画像での用紙の位置（ピクセル）</summary>
        public Point FrontImageSheetPoint { get; set; }

        /// <summary>裏面の画像での用紙の位置（ピクセル）</summary>
        public Point BackImageSheetPoint { get; set; }

        /// <summary>ミラー回転か</summary>
        public bool IsMirrorRotation { get; set; }
    }
}
