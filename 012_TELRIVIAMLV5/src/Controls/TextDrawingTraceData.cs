using static TELRIVIA.MLV5.Win32APIs.GDI32;
using System;
using System.Windows;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// テキスト描画トレースを記録します。
    /// </summary>
	[Serializable]
    public class TextDrawingTraceData
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public TextDrawingTraceData() {}

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="Offset">DrawingContext Translate</param>
        /// <param name="Text">文字列</param>
        /// <param name="oParam">TextDrawingParam クラスのインスタンス</param>
        public TextDrawingTraceData(Point Offset, string Text, TextDrawingParam oParam)
        {
            // The font settings are captured as strings and values at construction, so later
            // changes to oParam do not affect the trace.
            this.Offset = Offset;
            this.Text = Text;
            this.SetFontValue(oParam);
        }

        /// <summary>
        /// DrawingContext Translate を取得または設定.
        /// </summary>
        public Point Offset { get; set; }

        /// <summary>
        /// 文字列を取得または設定.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// フォントサイズを取得または設定.
        /// </summary>
        public double FontSize { get; set; }
        
		/// <summary>
        /// フォントファミリを文字列で取得または設定.
        /// </summary>
        public string FontFamily { get; set; }
        
		/// <summary>
        /// Win32 フォント名を文字列で取得または設定.
        /// </summary>
        public string Win32FamilyName { get; set; }

        /// <summary>
        /// フォントスタイル(斜体度)を文字列で取得または設定.
        /// </summary>
        public string FontStyle { get; set; }

        /// <summary>
        /// フォントウエイト(太さ)を文字列で取得または設定.
        /// </summary>
        public string FontWeight { get; set; }

        /// <summary>
        /// フォントストレッチ(幅)を文字列で取得または設定.
        /// </summary>
        public string FontStretch { get; set; }

        /// <summary>
        /// 文字描画でシャープによる PIXEL ART を使用するかどうか設定を表す
        /// System.Windows.Media.TextFormattingMode 列挙型の値を取得または設定.
        /// </summary>
        public TextFormattingMode TextFormattingMode { get; set; }

        /// <summary>
        /// 文字描画で右から左に文字の座標系を更新したか。 
        /// </summary>
        public FlowDirection FlowDirection { get; set; }

        /// <summary>
        /// 合字・字形調整設定を行ったかどうか取得または設定.
        /// </summary>
        public bool IsGlyphRun { get; set; }

        /// <summary>
        /// 文字列サイドウェイ指定を行うかどうか取得または設定.
        /// </summary>
        public bool IsSideway { get; set; }

        /// <summary>
        ///  [GDI] 描画する字形の配列を取得または設定.
        /// </summary>
        public ushort[] GlyphIndices { get; set; }

        /// <summary>
        /// [GDI] 描画する字による描画オフセットの配列を取得または設定.
        /// </summary>
        public Point[] GlyphOffsets { get; set; }

        /// <summary>
        /// [GDI] 描画する字の描画位置を変更する配列を取得または設定.
        /// </summary>
        public double[] AdvanceWidths { get; set; }

        /// <summary>
		/// 現在のフォント設定を文字列情報として設定.
		/// NOTE: WPF のフォント関連の型を文字列で保持するための代替えメンバ。
        /// </summary>
        /// <param name="oParam">文字描画のパラメータセット</param>
        private void SetFontValue(TextDrawingParam oParam)
        {
            // Win32FamilyName reads through the getter, so under GDI drawing it holds
            // FontFamilySource as well.
            this.FontFamily = oParam.FontFamilySource;
            this.Win32FamilyName = oParam.Win32FamilyName;
            this.FontStyle = oParam.FontStyle.ToString();
            this.FontWeight = oParam.FontWeight.ToString();
            this.FontStretch = oParam.FontStretch.ToString();
            // Raw FontSize is stored, not the DPI-scaled or scalable size used for drawing.
            this.FontSize = oParam.FontSize;
            // The glyph, mode and direction fields record the values as derived from the sharp,
            // ligature, GDI and right-to-left settings at capture time.
            this.IsGlyphRun = oParam.IsEnabaleAlignGlyphSettings();
            this.IsSideway = oParam.IsSideway;
            this.TextFormattingMode = oParam.GetTextFormattingMode();
            this.FlowDirection = oParam.GetFlowDirection();
        }
    }
}
