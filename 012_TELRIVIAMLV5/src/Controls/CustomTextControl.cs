/*
 * Lays out user text for a WPF label control and produces either a clipped, transformed
 * DrawingGroup or, on the GDI route, a rendered bitmap. Every entry point (the static
 * GetDrawingGroup, GetBitmapSource and GetDrawingSize, or MeasureOverride and OnRender) sets or
 * snapshots FontProp first. GetDrawing then runs PreProcessText to parse tags and split or wrap
 * lines, and CreateDrawing to place each line by glyph alignment, ligature layout or GDI
 * rasterizing. A measured size is the group's ClipGeometry bounds mapped through its Transform.
 * Layout setters drop the cached group and invalidate measure; static state is one lock and a
 * one-entry font-info cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TELRIVIA.MLV5.Win32APIs;
using System.Windows.Media.Imaging;
using System.Text;
using DalleTro.FontInfo;

namespace TELRIVIA.MLV5.Controls
{
	/// <summary>
	/// 独自のテキスト をレンダリング する コントロール を表します。
	/// </summary>
	public class CustomTextControl : Control
	{
		#region インスタンス変数

		/// <summary>静的処理の同期オブジェクト</summary>
		private static object m_oStaticSync;

		/// <summary>ユーザーの設定した文字列を取得、設定します。</summary>
		private string m_sUserText = "文字";

		/// <summary>文字の幅倍率を取得、設定します。</summary>
		private double m_nFontWidthMultiple = 1.0;
		
		/// <summary>文字の高さ倍率を取得、設定します。</summary>
		private double m_nFontHeightMultiple = 1.0;

		/// <summary>文字に固定幅フォントを使用するかを取得、設定</summary>
		private double m_nFontWidth = 0;

		/// <summary>文字のフォントサイズを固定にするか取得、設定</summary>
		private bool m_bIsFontSizeFixed = false;

		/// <summary>文字を変形（全角半角変換）させるかを取得、設定</summary>
		private bool m_bIsSideway = false;

		/// <summary>下線の指定を取得、設定します。</summary>
		private bool m_bUnderlineSpecified = false;

		/// <summary>打消し線の指定を取得、設定します。</summary>
		private bool m_bStrikethroughSpecified = false;

		/// <summary>改行コードで改行するかを取得、設定します。</summary>
		private bool m_bIsBreakLine = false;

		/// <summary>設定フォントが未インストールの時にシステムフォールバック機能を使用して代替フォントを取得、設定します。</summary>
		private bool m_bIsSharp = false;

		/// <summary>合字機能を使用しているかを取得、設定します。</summary>
		private bool m_bIsLigature = false;

		/// <summary>右から左へ出力するかを取得、設定します。</summary>
		private bool m_bIsRightToLeft = false;

		/// <summary>DPI対応を取得、設定します。</summary>
		private bool m_bIsDpiAwareness = false;

		/// <summary>GDIの文字コードセットを取得、設定します。</summary>
		private Win32APIs.GDI32.LogFontCharSet m_eGdiCharSet = Win32APIs.GDI32.LogFontCharSet.DEFAULT_CHARSET;
		
		/// <summary>指定幅で折り返すかを取得、設定します。</summary>
		private bool m_bCharacterWrap = false;

		/// <summary>有効テキストの幅をボックスの幅と等しくするか取得、設定します。</summary>
		private bool m_bScaleToFit = false;

		/// <summary>ボックスにあわせて有効テキストの高さ、幅を縮小するかを取得、設定します。</summary>
		private bool m_bShrinkToFit = false;

		/// <summary>ボックスにあわせて有効テキストの幅を縮小するかを取得、設定します。</summary>
		private bool m_bShrinkWidthToFit = false;

		/// <summary>文字間隔を取得、設定します。</summary>
		private double m_nCharPitch = 0;
		
		/// <summary>行間隔を取得、設定します。</summary>
		private double m_nLinePitch = 0;

		/// <summary>指定幅で折り返す横幅を取得、設定します。</summary>
		private double m_nLineBreakWidth = 0;

		/// <summary>指定バイト毎で折り返すかを取得、設定します。</summary>
		private int m_nLineBreakCharCount = 0;

		/// <summary>強制改行文字を取得、設定します。</summary>
		private string m_sLineBreakChar = string.Empty;
		
		/// <summary>改行文字を取得、設定します。</summary>
		private string m_sLineBreakableChar = string.Empty;

		/// <summary>指定横幅を取得、設定します。</summary>
		private Size m_oSpecifiedSize = Size.Empty;
		
		/// <summary>横方向の文字位置を取得、設定します。</summary>
		private HorizontalAlignment m_eHorizontalTextAlignment = HorizontalAlignment.Left;

		/// <summary>縦方向の文字位置を取得、設定します。</summary>
		private VerticalAlignment m_eVerticalTextAlignment = VerticalAlignment.Top;

		/// <summary>タグを使用するかを取得、設定します。</summary>
		private bool m_bIsUseDataAsTags = false;

		/// <summary>システムフォールバック機能が有効時に使用するフォントを取得、設定します。</summary>
		private FontFamily m_oFallbackFont = null;

		/// <summary>文字を描画するために DrawingGroup オブジェクトを取得、設定します。</summary>
		private DrawingGroup m_oDrawingGroup = null;

		/// <summary>文字コードを取得、設定します。</summary>
		private Encoding m_oEncoding = Encoding.Default;

		/// <summary>キャッシュするフォントパス</summary>
		private static string m_sCacheFontPath = string.Empty;

		/// <summary>キャッシュするフォントデータ</summary>
		private static OpenTypeFontInfo[] m_oCacheFontInfo = null;

		#endregion

		/// <summary>
		/// CustomTextControl クラスの static コンストラクタです。
		/// </summary>
		static CustomTextControl()
		{
			// Statics are reset here so m_oStaticSync exists before the first CreateDrawing or
			// glyph-map lookup locks on it, and so the font-info cache starts empty and the first
			// sideways glyph run loads font info from its font file.
			m_sCacheFontPath = string.Empty;
			m_oCacheFontInfo = null;
			m_oStaticSync = new object();
        }

        /// <summary>
        /// CustomTextControlクラスのコンストラクタです。
        /// </summary>
        public CustomTextControl()
		{
            // New controls swallow layout exceptions, so a failure makes MeasureOverride return a
            // zero size and OnRender draw nothing. IsDrawGDI false selects the WPF glyph route.
            // MLPROCompatible false makes the GDI height correction receive PrinterDeviceDpm
            // negated.
            this.IsHandleException = true;
			this.IsDrawGDI = false;
			this.MLPROCompatible = false;
		}

        /// <summary>
        /// 描画例外が発生した場合に例外を捕捉して無視するか取得、設定します
        /// </summary>
        public Boolean IsHandleException { get; set; }

        /// <summary>
        /// 描画のトレースログを出力するか取得、設定します。
        /// </summary>
        public Boolean IsTraceRendering { get; set; }

        /// <summary>
        /// ユーザーの設定した文字列を取得、設定します。
        /// </summary>
        public string UserText
		{
			get { return this.m_sUserText; }
			// Like every layout setter below, this drops the cached DrawingGroup before
			// InvalidateMeasure. GetDrawing builds only when it is handed a null group, so without
			// the reset MeasureOverride would report the old text's size and OnRender would draw
			// the old drawing.
			set
			{
				// 文字を設定
				this.m_sUserText = value;

				// DrawingGroup を解除
				this.m_oDrawingGroup = null;
				
				// コントロールのレイアウト サイズが変更されります
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 書体名を取得、設定します。
		/// </summary>
		public string FontFamilySource { get; set; }

		/// <summary>
		/// Win32API用の書体名を取得、設定します。
		/// </summary>
		public string Win32FamilyName { get; set; }

		/// <summary>
		/// プリンタフォントかを取得、設定します。
		/// </summary>
		public bool IsPrinterFont { get; set; }

		/// <summary>
		/// 2byte系プリンタフォントかを取得、設定します。
		/// </summary>
		public bool IsMultiBytePrinterFont { get; set; }

		/// <summary>
		/// GDI描画かを取得、設定します。
		/// </summary>
		public bool IsDrawGDI { get; set; }

        /// <summary>
        /// GDIのフォントを取得、設定します。
        /// </summary>
        public Win32APIs.GDI32.LOGFONT GdiLogfont { get; set; }

		/// <summary>
		/// システムフォールバック機能が有効時に使用するフォントを取得、設定します。
		/// </summary>
		public FontFamily FallbackFont
		{
			get { return this.m_oFallbackFont; }
			// The fallback font reaches layout only through the TextDrawingParam snapshot. The
			// cache reset here is what makes a new font appear at the next measure.
			set
			{
				// フォントを設定
				this.m_oFallbackFont = value;

				// DrawingGroup を解除
				this.m_oDrawingGroup = null;

				// コントロールのレイアウト サイズが変更されます
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 文字ごと または 文字列全体の幅を取得、設定します。
		/// </summary>
		public double FontWidth
		{
			get { return this.m_nFontWidth; }
			// Zero means no explicit character width. GetFontProp then uses the width/height
			// multiple ratio, and wrap estimates use the font's average character width. A
			// positive value also enables the fixed character cell in CreateDrawing when
			// IsFontSizeFixed is set.
			set
			{
				// 文字の幅を設定
				this.m_nFontWidth = value;

				// DrawingGroup を解除
				this.m_oDrawingGroup = null;

				// コントロールのレイアウト サイズが変更されます
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 文字の幅と高さの比を取得、設定します。
		/// </summary>
		public double FontProp
		{
			get
			{
				// FontProp is recomputed on every read, never stored. When FontWidth is nonzero
				// and the font is not a printer font, each read builds a font and queries its text
				// metrics, so CreateTextDrawingParam pays this cost once per snapshot.
				return GetFontProp(
					this.IsPrinterFont,
					this.FontFamilySource,
					this.FontSize,
					this.FontStyle,
					this.FontWeight,
					this.m_bUnderlineSpecified,
					this.m_bStrikethroughSpecified,
					this.m_eGdiCharSet,
					this.m_nFontWidth,
					this.m_nFontWidthMultiple,
					this.m_nFontHeightMultiple,
					this.IsDrawGDI,
					this.GdiLogfont,
					BaseFontWidth,
					BaseFontHeight,
					MLPROCompatible,
					PrinterDeviceDpm);
			}
		}

		/// <summary>
		/// 文字の幅の倍率を取得、設定します。
		/// </summary>
		public double FontWidthMultiple
		{
			get { return this.m_nFontWidthMultiple; }
			// Unlike most setters here, this neither clears the cached DrawingGroup nor
			// invalidates measure. The new multiple is read only when FontProp is next computed
			// during a rebuild triggered by something else.
			set { this.m_nFontWidthMultiple = value; }
		}

		/// <summary>
		/// 文字の高さの倍率を取得、設定します。
		/// </summary>
		public double FontHeightMultiple
		{
			get { return this.m_nFontHeightMultiple; }
			// As with the width multiple, this change waits for the next rebuild. Example: width
			// multiple 2 over height multiple 1 gives FontProp 2 when FontWidth is zero.
			set { this.m_nFontHeightMultiple = value; }
		}

		/// <summary>
		/// 文字の固定を取得、設定します。
		/// </summary>
		public bool IsFontSizeFixed
		{
			get { return this.m_bIsFontSizeFixed; }
			// Takes effect in CreateDrawing only together with a positive FontWidth. Each
			// character cell is then fixed to FontWidth by FontSize, swapped to FontSize by
			// FontWidth for sideways printer fonts.
			set
			{
				// 文字の固定を設定
				this.m_bIsFontSizeFixed = value;

				// DrawingGroup を解除
				this.m_oDrawingGroup = null;

				// コントロールのレイアウト サイズが変更されます
				this.InvalidateMeasure();
			}
		}


		/// <summary>
		/// 文字変形を取得、設定します。
		/// </summary>
		public bool IsSideway
		{
			get { return this.m_bIsSideway; }
			// Sideways text changes splitting and drawing. ParseInlinePart cuts each run where the
			// encoded byte width per character changes, and AlignGlyph draws runs as sideways
			// glyphs. For printer fonts, CreateDrawingTransform applies FontProp vertically
			// instead of horizontally.
			set
			{
				// 文字の幅を設定
				this.m_bIsSideway = value;

				// DrawingGroup を解除
				this.m_oDrawingGroup = null;

				// コントロールのレイアウト サイズが変更されます
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 下線の指定を取得、設定します。
		/// </summary>
		public bool UnderlineSpecified
		{
			get { return this.m_bUnderlineSpecified; }
			// Underline and strikethrough also go into GetCharacterAverageSize when the font is
			// built for metrics, so they can change the average character size used for FontProp
			// and for wrap estimates.
			set
			{
				// 下線の指定を設定
				this.m_bUnderlineSpecified = value;

				// DrawingGroup を解除
				this.m_oDrawingGroup = null;

				// コントロールのレイアウト サイズが変更されます
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 打消し線の指定を取得、設定します。
		/// </summary>
		public bool StrikeThroughSpecified
		{
			get { return this.m_bStrikethroughSpecified; }
			set
			{
				// 打消し線の指定を設定
				this.m_bStrikethroughSpecified = value;

				// DrawingGroup を解除
				this.m_oDrawingGroup = null;

				// コントロールのレイアウト サイズが変更されます
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 改行コードで改行するかを取得、設定します。
		/// </summary>
		public bool IsBreakLine
		{
			get { return this.m_bIsBreakLine; }
			set
			{
				// When this or CharacterWrap is true, PreProcessText splits text at line feeds and
				// may wrap it. When both are false, every CR and LF is removed and the text
				// becomes a single line.
				this.m_bIsBreakLine = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 設定フォントが未インストールの時にシステムフォールバック機能を使用して代替フォントを取得、設定します。
		/// </summary>
		public bool IsSharp
		{
			get { return this.m_bIsSharp; }
			set
			{
				this.m_bIsSharp = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 合字の指定を取得、設定します。
		/// </summary>
		public bool IsLigature
		{
			get { return this.m_bIsLigature; }
			set
			{
				this.m_bIsLigature = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 右から左へ出力するかを取得、設定します。
		/// </summary>
		public bool IsRightToLeft
		{
			get { return this.m_bIsRightToLeft; }
			set
			{
				// CreateDrawingLine checks this only after ruling out the glyph-alignment case, so
				// it changes layout only on the ligature route.
				this.m_bIsRightToLeft = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// DPI対応を取得、設定します。
		/// </summary>
		public bool IsDpiAwareness
		{
			get { return this.m_bIsDpiAwareness; }
			set
			{
				this.m_bIsDpiAwareness = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// GDIの文字コードセットを取得、設定します。
		/// </summary>
		public Win32APIs.GDI32.LogFontCharSet GdiCharSet
		{
			get { return this.m_eGdiCharSet; }
			set
			{
				// The character set is handed to the font built for average-size metrics, so it
				// affects FontProp and wrap estimates on the WPF route.
				this.m_eGdiCharSet = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 指定幅で折り返すかを取得、設定します。
		/// </summary>
		public bool CharacterWrap
		{
			get { return this.m_bCharacterWrap; }
			set
			{
				// With a positive SpecifiedSize.Width, the wrap width becomes the smaller of
				// LineBreakWidth and that width (see GetLineBreakeMaxWidth). The flag also turns
				// on line splitting even when IsBreakLine is false.
				this.m_bCharacterWrap = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 有効テキストの幅をボックスの幅と等しくするか取得、設定します。
		/// </summary>
		public bool ScaleToFit
		{
			get { return this.m_bScaleToFit; }
			set
			{
				// ScaleToFit acts only when both SpecifiedSize dimensions are positive. It then
				// takes precedence over shrinking and over the alignment settings, because
				// GetDrawing draws at natural size and stretches the result.
				this.m_bScaleToFit = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// ボックスにあわせて有効テキストの高さ、幅を縮小するかを取得、設定します。
		/// </summary>
		public bool ShrinkToFit
		{
			get { return this.m_bShrinkToFit; }
			set
			{
				// GetDrawing consults shrinking through TextDrawingParam.IsShrinkToFit, and only
				// when ScaleToFit has not already been applied.
				this.m_bShrinkToFit = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// ボックスにあわせて有効テキストの幅を縮小するかを取得、設定します。
		/// </summary>
		public bool ShrinkWidthToFit
		{
			get { return this.m_bShrinkWidthToFit; }
			set
			{
				this.m_bShrinkWidthToFit = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 文字間隔を取得、設定します。
		/// </summary>
		/// <remarks>
		/// ドットで指定
		/// </remarks>
		public double CharPitch
		{
			get { return this.m_nCharPitch; }
			set
			{
				// The pitch is in dots after transformation. CreateDrawing maps it back through
				// the inverse transform. Example: FontProp 0.5 turns a pitch of 2 into 4 before
				// the horizontal scale halves it again.
				this.m_nCharPitch = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}
		
		/// <summary>
		/// 行間隔を取得、設定します。
		/// </summary>
		/// <remarks>
		/// ドットで指定
		/// </remarks>
		public double LinePitch
		{
			get { return this.m_nLinePitch; }
			set
			{
				// Added between consecutive lines. On the GDI route it is truncated to an int
				// before use, so 4.7 acts as 4.
				this.m_nLinePitch = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 指定幅で折り返す横幅を取得、設定します。
		/// </summary>
		public double LineBreakWidth
		{
			get { return this.m_nLineBreakWidth; }
			set
			{
				// Combined with the specified width by GetLineBreakeMaxWidth. A positive value
				// forces mid-segment wrapping in BreakLineInWidth.
				this.m_nLineBreakWidth = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 指定バイト毎で折り返すかを取得、設定します。
		/// </summary>
		public int LineBreakCharCount
		{
			get { return this.m_nLineBreakCharCount; }
			set
			{
				// A positive count makes byte-count wrapping take priority over width wrapping in
				// BreakLineInWidth. Bytes are counted with the Encoding property.
				this.m_nLineBreakCharCount = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 強制改行文字を取得、設定します。
		/// </summary>
		public string LineBreakChar
		{
			get { return this.m_sLineBreakChar; }
			set
			{
				// Each occurrence, after whitespace normalization, becomes a line feed. This
				// happens only on the IsBreakLine/CharacterWrap route.
				this.m_sLineBreakChar = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 改行文字を取得、設定します。
		/// </summary>
		public string LineBreakableChar
		{
			get { return this.m_sLineBreakableChar; }
			set
			{
				// Marks places where wrapping may break. SplitLineBreakableChar ignores it unless
				// the wrap width is positive.
				this.m_sLineBreakableChar = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 横方向の文字位置を取得、設定します。
		/// </summary>
		public HorizontalAlignment HorizontalTextAlignment
		{
			get { return this.m_eHorizontalTextAlignment; }
			set
			{
				// Used only by the normal drawing path. The scale and shrink paths in GetDrawing
				// draw left-aligned and then transform.
				this.m_eHorizontalTextAlignment = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 縦方向の文字位置を取得、設定します。
		/// </summary>
		public VerticalAlignment VerticalTextAlignment
		{
			get { return this.m_eVerticalTextAlignment; }
			set
			{
				// Center and Bottom only move text up when it is taller than the box. Stretch
				// spreads spare height between lines.
				this.m_eVerticalTextAlignment = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 指定横幅を取得、設定します。
		/// </summary>
		public Size SpecifiedSize
		{
			get { return this.m_oSpecifiedSize; }
			set
			{
				// Size.Empty by default. When set, it supplies the clip, the wrap width and the
				// scale or shrink target.
				this.m_oSpecifiedSize = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// タグを使用するかを取得、設定します。
		/// </summary>
		public bool IsUseDataAsTags
		{
			get { return m_bIsUseDataAsTags; }
			set
			{
				// Passed to TextFormatReader, which decides from it whether tags in UserText are
				// parsed into formats.
				m_bIsUseDataAsTags = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// 文字コードを取得、設定します。
		/// </summary>
		public Encoding Encoding
		{
			get { return this.m_oEncoding; }
			set
			{
				// Every byte count uses this encoding: byte-count wrapping, the sideways run
				// split, the cluster widths and the multibyte test in AlignGlyph. The default,
				// Encoding.Default, follows the platform's default code page.
				this.m_oEncoding = value;
				this.m_oDrawingGroup = null;
				this.InvalidateMeasure();
			}
		}

		/// <summary>
		/// MLPROで作成したLabelBoxかを取得、設定します
		/// </summary>
		public bool MLPROCompatible
		{
			// These auto-properties do not drop the cached drawing. A change shows only after a
			// setter above, or a font property change, forces a rebuild.
			get;
			set;
		}

		/// <summary>
		/// プリンタのdot/mm
		/// </summary>
		public double PrinterDeviceDpm
		{
			// Used as the head density in GDI height correction. It is passed positive when
			// MLPROCompatible is true and negated otherwise.
			get;
			set;
		}

		/// <summary>
		/// 文字幅補正の基準となる文字幅
		/// </summary>
		public double BaseFontWidth
		{
			// On the GDI route, FontProp is BaseFontWidth over the average width, times the
			// average height over BaseFontHeight.
			get;
			set;
		}

		/// <summary>
		/// 文字高さ補正の基準となる文字高さ
		/// </summary>
		public double BaseFontHeight
		{
			get;
			set;
		}

		/// <summary>
		/// 文字列描画の角度
		/// </summary>
		public double FontAngle
		{
			// Degrees. Read only by CreateDrawingGDI, where it rotates the bitmap canvas size and
			// the direction in which lines advance.
			get;
			set;
		}

		/// <summary>
		/// 多言語フォントを使用するか
		/// </summary>
		public bool IsMultilingual
		{
			get;
			set;
		}

		/// <summary>
		/// プリンタフォントの高さ等比率を設定する
		/// </summary>
		/// <remarks>
		/// スケーラブルフォント用
		/// </remarks>
		public bool IsScalableFont
		{
			get;
			set;
		}

		/// <summary>
		/// プリンタフォントの高さ等比率を設定する
		/// </summary>
		/// <remarks>
		/// スケーラブルフォント用
		/// </remarks>
		public bool IsProportional
		{
			get;
			set;
		}

		/// <summary>
		/// プリンタフォントの高さ等比率を設定する
		/// </summary>
		/// <remarks>
		/// スケーラブルフォント用
		/// </remarks>
		public double ScalableFontSize
		{
			get;
			set;
		}

		#region メソッド

		/// <summary>
		/// 静的に描画を行います。
		/// </summary>
		/// <param name="oParam">描画情報を取得、設定</param>
		/// <param name="oTraceLogs">描画ログを取得、設定</param>
		public static DrawingGroup GetDrawingGroup(TextDrawingParam oParam, out List<TextDrawingTraceData> oTraceLogs, out List<BitmapSource> oTraceBitmap, bool bIsEnableWinFontLog, int DrawingNumOfTimes, out bool bIsWinFontCmpError)
		{
			// The outs are assigned before the try so callers receive empty lists and false even
			// when an exception is swallowed below.
			oTraceLogs = new List<TextDrawingTraceData>();
			oTraceBitmap = new List<BitmapSource>();
			bIsWinFontCmpError = false;

			// FontProp is written into oParam before layout because wrap estimates,
			// GetApproximateTextSize and CreateDrawingTransform all read oParam.FontProp rather
			// than recomputing it. GetDrawing is passed a null group, so a new drawing is always
			// built.
			try
			{
				// フォント幅を設定
				oParam.FontProp = GetFontProp(
					oParam.IsPrinterFont,
					oParam.FontFamilySource,
					oParam.FontSize,
					oParam.FontStyle,
					oParam.FontWeight,
					oParam.UnderlineSpecified,
					oParam.StrikeThroughSpecified,
					oParam.GdiCharSet,
					oParam.FontWidth,
					oParam.FontWidthMultiple,
					oParam.FontHeightMultiple,
					oParam.IsDrawGDI,
					oParam.GdiLogfont,
					oParam.BaseFontWidth,
					oParam.BaseFontHeight,
					oParam.MLPROCompatible,
					oParam.PrinterDeviceDpm);

				// 指定された描画情報から描画グループを取得
				return GetDrawing(null, oParam, out oTraceLogs, out oTraceBitmap, bIsEnableWinFontLog, DrawingNumOfTimes, out bIsWinFontCmpError);
			}
			catch
			{
				// 失敗した場合は設定に基づいて無視する
				if (!oParam.IsHandleException)
				{
					// A bare throw keeps the original stack. When exceptions are handled, the
					// empty DrawingGroup returned instead has no ClipGeometry.
					throw;
				}

				// 空のオブジェクトを返す
				return new DrawingGroup();
			}
		}

		/// <summary>
		/// 静的に描画を行います。
		/// </summary>
		/// <param name="oParam">描画情報を取得、設定</param>
		/// <param name="oTraceLogs">描画ログを取得、設定</param>
		public static BitmapSource GetBitmapSource(TextDrawingParam oParam, out List<TextDrawingTraceData> oTraceLogs, out List<BitmapSource> oTraceBitmap, bool bIsEnableWinFontLog, int DrawingNumOfTimes, out bool bIsWinFontCmpError)
		{
			// Always goes through the GDI bitmap route, whatever IsDrawGDI says. A swallowed
			// failure yields null rather than an empty bitmap.
			oTraceLogs = new List<TextDrawingTraceData>();
			oTraceBitmap = new List<BitmapSource>();
			bIsWinFontCmpError = false;

			try
			{
				// フォント幅を設定
				oParam.FontProp = GetFontProp(
					oParam.IsPrinterFont,
					oParam.FontFamilySource,
					oParam.FontSize,
					oParam.FontStyle,
					oParam.FontWeight,
					oParam.UnderlineSpecified,
					oParam.StrikeThroughSpecified,
					oParam.GdiCharSet,
					oParam.FontWidth,
					oParam.FontWidthMultiple,
					oParam.FontHeightMultiple,
					oParam.IsDrawGDI,
					oParam.GdiLogfont,
					oParam.BaseFontWidth,
					oParam.BaseFontHeight,
					oParam.MLPROCompatible,
					oParam.PrinterDeviceDpm);

				// 指定された描画情報から描画グループを取得
				return GetDrawingBitmapSource(null, oParam, out oTraceLogs, out oTraceBitmap, bIsEnableWinFontLog, DrawingNumOfTimes, out bIsWinFontCmpError);
			}
			catch
			{
				// 失敗した場合は設定に基づいて無視する
				if (!oParam.IsHandleException)
				{
					// Rethrows with the original stack when the caller asked not to swallow
					// failures.
					throw;
				}

				// 空のオブジェクトを返す
				return null;
			}
		}

		/// <summary>
		/// 実際の有効領域を取得
		/// </summary>
		/// <param name="oParam">描画情報を取得、設定</param>
		/// <returns>実際の有効領域</returns>
		public static Size GetDrawingSize(TextDrawingParam oParam)
		{
			// Measures by building a full drawing and reading its clip bounds. Layout and
			// measurement therefore agree, at the cost of one complete layout per call.
			try
			{
				// フォント幅を設定
				oParam.FontProp = GetFontProp(
					oParam.IsPrinterFont,
					oParam.FontFamilySource,
					oParam.FontSize,
					oParam.FontStyle,
					oParam.FontWeight,
					oParam.UnderlineSpecified,
					oParam.StrikeThroughSpecified,
					oParam.GdiCharSet,
					oParam.FontWidth,
					oParam.FontWidthMultiple,
					oParam.FontHeightMultiple,
					oParam.IsDrawGDI,
					oParam.GdiLogfont,
					oParam.BaseFontWidth,
					oParam.BaseFontHeight,
					oParam.MLPROCompatible,
					oParam.PrinterDeviceDpm);
				// 指定された描画情報から描画グループを取得
				List<TextDrawingTraceData> oTraceLogs;
				List<BitmapSource> oTraceBitmap;
				int DrawingNumOfTimes = 0;
				bool bIsEnableWinFontLog = false;
				bool bIsWinFontCmpError = false;
				// GetDrawingGroup applies the same exception policy. If it swallowed a failure,
				// its empty group has no ClipGeometry, the Bounds read below throws, and the catch
				// returns a zero size.
				DrawingGroup oDrawingGroup = GetDrawingGroup(oParam, out oTraceLogs, out oTraceBitmap, bIsEnableWinFontLog, DrawingNumOfTimes, out bIsWinFontCmpError);

				// 有効描画範囲を取得
				Rect oDrawingBounds = oDrawingGroup.ClipGeometry.Bounds;

				// DrawingGroupのTransformを有効描画範囲に適用する
				Transform oDrawingTransform = oDrawingGroup.Transform;
				// The clip is stored in untransformed coordinates. Example: a 100×20 clip under
				// ScaleTransform(0.5, 1) reports 50×20.
				if (oDrawingTransform != null)
				{
					oDrawingBounds = oDrawingTransform.TransformBounds(oDrawingBounds);
				}

				// 印刷幅と等しい大きさの矩形を返す
				return oDrawingBounds.Size;
			}
			catch
			{
				// 失敗した場合は設定に基づいて無視する
				if (!oParam.IsHandleException)
				{
					throw;
				}

				// ゼロの矩形を返す
				return new Size();
			}
		}

		/// <summary>
		/// OnPropertyChangedを実行する
		/// </summary>
		/// <param name="e">引数</param>
		protected override void OnPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e)
		{
			// Inherited font and brush properties are matched by name. They are not routed through
			// the custom setters, so this is the only place their changes drop the cached drawing.
			switch (e.Property.Name)
			{
				// FontFamilyのプロパティ変更した場合
				case "FontFamily":
				// FontStyleのプロパティ変更した場合
				case "FontStyle":
				// FontWeightのプロパティ変更した場合
				case "FontWeight":
				// FontSizeのプロパティ変更した場合
				case "FontSize":
				// Foregroundのプロパティ変更した場合
				case "Foreground":
					// Skipped when no drawing is cached, because the next measure builds one
					// anyway and another InvalidateMeasure would add nothing.
					if (this.m_oDrawingGroup != null)
					{
						// DrawingGroup を初期化する
						this.m_oDrawingGroup = null;

						// コントロールのレイアウト サイズが変更されます
						this.InvalidateMeasure();
					}
					break;
			}

			// Called after the cache reset, so any layout pass that base handling starts already
			// sees a null cache.
			base.OnPropertyChanged(e);
		}

		/// <summary>
		/// MeasureOverrideを実行する
		/// </summary>
		/// <param name="oConstraint">引数</param>
		protected override Size MeasureOverride(Size oConstraint)
		{
			// The constraint is ignored and the control asks for its natural drawing size.
			// GetDrawing builds only when m_oDrawingGroup is null, and the result is kept here as
			// the cache that OnRender reuses.
			try
			{
				List<TextDrawingTraceData> oTraceLogs;
				List<BitmapSource> oTraceBitmap;
				int DrawingNumOfTimes = 0;
				bool bIsEnableWinFontLog = false;
				bool bIsWinFontCmpError = false;
				// 描画情報を構築します
				m_oDrawingGroup = GetDrawing(m_oDrawingGroup, this.CreateTextDrawingParam(), out oTraceLogs, out oTraceBitmap, bIsEnableWinFontLog, DrawingNumOfTimes, out bIsWinFontCmpError);

				// 有効描画範囲を取得
				Rect oDrawingBounds = m_oDrawingGroup.ClipGeometry.Bounds;

				// DrawingGroupのTransformを有効描画範囲に適用する
				Transform oDrawingTransform = m_oDrawingGroup.Transform;
				// Same bounds rule as GetDrawingSize. Example: clip 120×30 under
				// ScaleTransform(0.8, 1) measures as 96×30.
				if (oDrawingTransform != null)
				{
					oDrawingBounds = oDrawingTransform.TransformBounds(oDrawingBounds);
				}

				// 印刷幅と等しい大きさの矩形を返す
				return oDrawingBounds.Size;
			}
			catch
			{
				// 失敗した場合は設定に基づいて無視する
				if (!this.IsHandleException)
				{
					// The trace and compare outs are discarded here. Only the size matters to
					// layout.
					throw;

				}

				// ゼロの矩形を返す
				return new Size();
			}
		}

		/// <summary>
		/// OnRenderを実行する
		/// </summary>
		/// <param name="oDrawingContext">引数</param>
		protected override void OnRender(DrawingContext oDrawingContext)
		{
			try
			{
				List<TextDrawingTraceData> oTraceLogs;
				List<BitmapSource> oTraceBitmap;
				int DrawingNumOfTimes = 0;
				bool bIsEnableWinFontLog = false;
				bool bIsWinFontCmpError = false;
				// 描画情報を構築
				TextDrawingParam oParam = this.CreateTextDrawingParam();
				// Reuses the group built by MeasureOverride. If the cache was cleared after
				// measure, a drawing is built from a fresh snapshot and drawn, but it is not
				// stored.
				Drawing oDrawing = GetDrawing(m_oDrawingGroup, oParam, out oTraceLogs, out oTraceBitmap, bIsEnableWinFontLog, DrawingNumOfTimes, out bIsWinFontCmpError);

				// 描画を行う
				if (oDrawing != null)
				{
					// Guards the draw call, although GetDrawing as shown always returns a group.
					oDrawingContext.DrawDrawing(oDrawing);
				}

				// コントロールを描画する
				base.OnRender(oDrawingContext);

				// TextUpdated is raised only after a render that did not throw, and after
				// base.OnRender has run.
				if (this.TextUpdated != null)
				{
					this.TextUpdated(this, new EventArgs());
				}
			}
			catch
			{
				// 失敗した場合は設定に基づいて無視する
				if (!this.IsHandleException)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// TextDrawingParamを作成
		/// </summary>
		/// <returns>描画情報</returns>
		private TextDrawingParam CreateTextDrawingParam()
		{
			// Takes a snapshot of every setting so the static layout code never touches the
			// control. FontProp is evaluated here through its getter. On the GDI route
			// Win32FamilyName is replaced by FontFamilySource.
			return new TextDrawingParam
			{
				IsHandleException = this.IsHandleException,
				IsTraceRendering = this.IsTraceRendering,

				IsPrinterFont = this.IsPrinterFont,
				IsMultiBytePrinterFont = this.IsMultiBytePrinterFont,
				FontFamilySource = this.FontFamilySource,
				Win32FamilyName = (IsDrawGDI) ? this.FontFamilySource : this.Win32FamilyName,
				FontFamily = this.FontFamily,
				FontStyle = this.FontStyle,
				FontWeight = this.FontWeight,
				FontStretch = this.FontStretch,
				FontSize = this.FontSize,
				Foreground = this.Foreground,
				UserText = this.UserText,
				FallbackFont = this.FallbackFont,
				FontWidth = this.FontWidth,
				FontProp = this.FontProp,
				FontWidthMultiple = this.FontWidthMultiple,
				FontHeightMultiple = this.FontHeightMultiple,
				IsDrawGDI = this.IsDrawGDI,

				IsFontSizeFixed = this.m_bIsFontSizeFixed,
				IsSideway = this.m_bIsSideway,
				UnderlineSpecified = this.m_bUnderlineSpecified,
				StrikeThroughSpecified = this.m_bStrikethroughSpecified,
				IsBreakLine = this.m_bIsBreakLine,
				IsSharp = this.m_bIsSharp,
				IsLigature = this.m_bIsLigature,
				IsRightToLeft = this.m_bIsRightToLeft,
				IsDpiAwareness = this.m_bIsDpiAwareness,
				GdiCharSet = this.m_eGdiCharSet,

				CharacterWrap = this.m_bCharacterWrap,
				ScaleToFit = this.m_bScaleToFit,
				ShrinkToFit = this.m_bShrinkToFit,
				ShrinkWidthToFit = this.m_bShrinkWidthToFit,
				CharPitch = this.m_nCharPitch,
				LinePitch = this.m_nLinePitch,
				LineBreakWidth = this.m_nLineBreakWidth,
				LineBreakCharCount = this.m_nLineBreakCharCount,
				LineBreakChar = this.m_sLineBreakChar,
				LineBreakableChar = this.m_sLineBreakableChar,
				HorizontalTextAlignment = this.m_eHorizontalTextAlignment,
				VerticalTextAlignment = this.m_eVerticalTextAlignment,
				SpecifiedSize = this.m_oSpecifiedSize,

				IsUseDataAsTags = this.m_bIsUseDataAsTags,
				Encoding = this.m_oEncoding,
				GdiLogfont = GdiLogfont,

				BaseFontHeight = this.BaseFontHeight,
				BaseFontWidth = this.BaseFontWidth,
				MLPROCompatible = this.MLPROCompatible,
				PrinterDeviceDpm = this.PrinterDeviceDpm,
				FontAngle = this.FontAngle,
				IsMultilingual = this.IsMultilingual,
				IsScalableFont = this.IsScalableFont,
				IsProportional = this.IsProportional,
				ScalableFontSize = this.ScalableFontSize,
	   };
		}

		/// <summary>
		/// 指定した書式から描画情報を取得
		/// /// UserDataが空以外の時だけ、呼ぶ
		/// </summary>
		/// <param name="oParam">描画情報を取得、設定</param>
		/// <param name="oTraceLogs">描画ログを取得、設定</param>
		/// <returns>描画情報</returns>
		private static DrawingGroup GetDrawing(
			DrawingGroup oDrawingGroup,
			TextDrawingParam oParam,
			out List<TextDrawingTraceData> oTraceLogs,
			out List<BitmapSource> oTraceBitmap,
			bool bIsEnableWinFontLog,
			int DrawingNumOfTimes,
			out bool bIsWinFontCmpError)
		{
			// When a group is passed in, it is returned unchanged and the outs stay empty. Only a
			// null group triggers preprocessing and layout.
			oTraceLogs = new List<TextDrawingTraceData>();
			oTraceBitmap = new List<BitmapSource>();
			// There are three layout strategies. ScaleToFit stretches a natural-size drawing to
			// the box. Shrink-to-fit draws at natural width, then shrinks and clips height.
			// Otherwise the drawing is laid out directly with the alignments and the specified
			// size.
			bIsWinFontCmpError = false;
			// 描画情報がない場合のみ構築
			if (oDrawingGroup == null)
			{
				// テキストフォーマットを受け取る
				LineBreakBuilder oTextLines = PreProcessText(oParam);

				// 独自設定から描画グループを作成する
				if (oParam.ScaleToFit && oParam.SpecifiedSize.Width > 0 && oParam.SpecifiedSize.Height > 0)
				{
					// 初期値で描画
					oDrawingGroup = CreateDrawing(true, oTextLines, HorizontalAlignment.Left, VerticalAlignment.Top, Size.Empty, oParam, out oTraceLogs).DrawingGroup;

					// 描画した有効描画範囲からスケールを計算
					Rect oDrawingBounds = oDrawingGroup.ClipGeometry.Bounds;
					// The natural bounds are measured after the group's own transform, because the
					// scale must map what is actually shown onto the box.
					Transform oDrawingTransform = oDrawingGroup.Transform;
					if (oDrawingTransform != null)
					{
						oDrawingBounds = oDrawingTransform.TransformBounds(oDrawingBounds);
					}
					// Empty text yields zero bounds. This guard keeps the scale from dividing by
					// zero, so such text stays unscaled.
					if (oDrawingBounds.Width > 0 && oDrawingBounds.Height > 0)
					{
						// Non-uniform scale. Example: natural 200×40 into a 100×30 box gives
						// ScaleX 0.5 and ScaleY 0.75, and natural 50×20 into 100×20 gives 2 and 1.
						double nScaleX = oParam.SpecifiedSize.Width / oDrawingBounds.Width;
						double nScaleY = oParam.SpecifiedSize.Height / oDrawingBounds.Height;
						ScaleTransform oTransform = new ScaleTransform(nScaleX, nScaleY);

						// Children apply in order, so the existing FontProp/DPI transform runs
						// first and the fit scale is applied to its output.
						TransformGroup oTransformGroup = new TransformGroup();
						if (oDrawingTransform != null)
						{
							oTransformGroup.Children.Add(oDrawingTransform);
						}
						oTransformGroup.Children.Add(oTransform);

						oDrawingGroup.Transform = oTransformGroup;
					}
				}
				else if (oParam.IsShrinkToFit())
				{
					// A zero width stops CreateDrawing from clipping horizontally, so the full
					// natural width can be measured and shrunk. The height is kept for vertical
					// alignment and clipping.
					Size oSpecifiedSize = new Size(0, oParam.SpecifiedSize.Height);
					oDrawingGroup = CreateDrawing(true, oTextLines, HorizontalAlignment.Left, oParam.VerticalTextAlignment, oSpecifiedSize, oParam, out oTraceLogs).DrawingGroup;

					Rect oDrawingBounds = oDrawingGroup.ClipGeometry.Bounds;
					Transform oDrawingTransform = oDrawingGroup.Transform;
					if (oDrawingTransform != null)
					{
						oDrawingBounds = oDrawingTransform.TransformBounds(oDrawingBounds);
					}

					// Records whether the shrink changed the vertical scale, in which case the
					// height measured before shrinking is stale.
					bool bIsExpandHeight = false;
					if (oDrawingBounds.Width > 0)
					{
						// Only text wider than the box is transformed. Narrower text keeps its
						// natural size and is not stretched.
						if (oParam.SpecifiedSize.Width < oDrawingBounds.Width)
						{
							// 縮小描画する
							ScaleTransform oTransform = oParam.GetShrinkScaleTransform(oDrawingBounds);

							TransformGroup oTransformGroup = new TransformGroup();
							if (oDrawingTransform != null)
							{
								oTransformGroup.Children.Add(oDrawingTransform);
							}
							oTransformGroup.Children.Add(oTransform);
							oDrawingGroup.Transform = oTransformGroup;

							// Y方向に拡大した場合は高さが変わるので描画範囲を取得し直す
							if (oTransform.ScaleY != 1)
							{
								// The flag makes the code below re-measure the clip through the
								// combined transform.
								bIsExpandHeight = true;
							}
						}
					}

					// (仮)Y方向に拡大した場合は高さが変わるので描画範囲を取得し直す
					Rect oShrinkDrawingBounds = oDrawingBounds;
					// Without a vertical change, the pre-shrink bounds still describe the height
					// correctly.
					Transform oTestDrawingTransform = oDrawingGroup.Transform;
					if (bIsExpandHeight && oTestDrawingTransform != null)
					{
						oShrinkDrawingBounds = oTestDrawingTransform.TransformBounds(oDrawingGroup.ClipGeometry.Bounds);
					}

					// 指定した領域以上に描画される場合はサイズを拡大しない（クリッピングを行うため）
					if (oParam.SpecifiedSize.Height < oShrinkDrawingBounds.Height)
					{
						// Height beyond the box is cut off by a clip instead of further scaling.
						oShrinkDrawingBounds.Height = oParam.SpecifiedSize.Height;

						Rect oClipBounds = oShrinkDrawingBounds;
						if (oTestDrawingTransform != null)
						{
							// ClipGeometry is applied in the group's untransformed space, as the
							// bounds reads above assume, so the capped on-screen rect is mapped
							// back through the inverse transform.
							oClipBounds = oTestDrawingTransform.Inverse.TransformBounds(oClipBounds);
						}

						oDrawingGroup.ClipGeometry = new RectangleGeometry(oClipBounds);
					}
				}
				else
				{
					// 通常描画
					oDrawingGroup = CreateDrawing(true, oTextLines, oParam.HorizontalTextAlignment, oParam.VerticalTextAlignment, oParam.SpecifiedSize, oParam, out oTraceLogs).DrawingGroup;
				}
			}
			// 完成した DrawingGroup を返します
			return oDrawingGroup;
		}

		/// <summary>
		/// 指定した書式から描画情報を取得
		/// /// UserDataが空以外の時だけ、呼ぶ
		/// </summary>
		/// <param name="oParam">描画情報を取得、設定</param>
		/// <param name="oTraceLogs">描画ログを取得、設定</param>
		/// <returns>描画情報</returns>
		private static BitmapSource GetDrawingBitmapSource(DrawingGroup oDrawingGroup, TextDrawingParam oParam, out List<TextDrawingTraceData> oTraceLogs, out List<BitmapSource> oTraceBitmap,
			bool bIsEnableWinFontLog, int DrawingNumOfTimes, out bool bIsWinFontCmpError)
		{
			// Runs only the GDI drawing, with the bitmap handed back. The DrawingGroup built
			// alongside is discarded and only the bitmap is returned, or null when a group was
			// passed in.
			oTraceLogs = new List<TextDrawingTraceData>();
			oTraceBitmap = new List<BitmapSource>();
			bIsWinFontCmpError = false;
			BitmapSource oOutBitmapSource = null;
			// 描画情報がない場合のみ構築
			if (oDrawingGroup == null)
			{
				// テキストフォーマットを受け取る
				LineBreakBuilder oTextLines = PreProcessText(oParam);

				// 独自設定から描画グループを作成する
				oDrawingGroup = CreateDrawingGDI(true, oTextLines, oParam, out oTraceLogs, true, out oOutBitmapSource).DrawingGroup;
			}
			// 完成した DrawingGroup を返します
			return oOutBitmapSource;
		}

		/// <summary>
		/// 指定した書式から描画情報を取得
		/// 比較用に簡易印刷イメージを取得
		/// </summary>
		/// <param name="oDrawingResult">描画結果</param>
		/// <param name="oTraceBitmap">描画結果の画像</param>
		/// <returns>描画情報</returns>
		private static void GetDrawingBitmapSimple(DrawingResult oDrawingResult, out byte[] oPixels, out List<BitmapSource> oTraceBitmap)
		{
			// Rasterizes a finished drawing for pixel comparison. The trace list holds the single
			// bitmap produced.
			DrawingGroup oDrawingGroup = oDrawingResult.DrawingGroup;
			oTraceBitmap = new List<BitmapSource>();

			// The drawing is wrapped in a fresh group so a DrawingBrush can paint it without
			// taking ownership of the original, which stays in use by the caller.
			DrawingGroup oDrawingGroupWk = new DrawingGroup();
			using (DrawingContext oDrawingContentWk = oDrawingGroupWk.Open())
			{
				oDrawingContentWk.DrawDrawing(oDrawingGroup);
			}

			var oDrawingWk = new DrawingBrush(oDrawingGroupWk);

			double height = oDrawingResult.StandardBound.Height;
			double width = oDrawingResult.StandardBound.Width;

			// Pixel dimensions are rounded up to a multiple of 8. Example: a height of 13.2
			// becomes 14, then 14 % 8 = 6 adds 2 to give 16, while 24.0 stays 24.
			height = (int)Math.Ceiling(height);
			if ((height % 8) != 0)
			{
				height = height + (8 - (height % 8));
			}
			width = (int)Math.Ceiling(width);
			if ((width % 8) != 0)
			{
				width = width + (8 - (width % 8));
			}
			// The brush is painted over the unpadded StandardBound size onto the padded pixel size
			// at 96 DPI, so padding adds blank space instead of stretching the text.
			BitmapSource bs = LibImage.BitmapSourceFromBrush(oDrawingWk, oDrawingResult.StandardBound.Width, oDrawingResult.StandardBound.Height, (int)width, (int)height, 96);
			// LibImage turns the bitmap into the byte array that the compare loops test with
			// SequenceEqual.
			LibImage.CreatePrintGraphicWithSimple(bs, true, out oPixels, 128);
			oTraceBitmap.Add(bs);
		}

		/// <summary>
		/// 描画前の文字を修正し、描画に必要な形にする
		/// タグ解析
		/// プロポーショナルフォントで&#x0A000A0で半角スペースの代わりに、全角スペースが描かれる不具合の回避
		/// </summary>
		/// <param name="oParam">描画情報</param>
		/// <returns>テキストの断片</returns>
		private static LineBreakBuilder PreProcessText(TextDrawingParam oParam)
		{
			// Null or empty text returns an empty builder before any flag is touched. Callers then
			// draw nothing, and every measured size becomes zero.
			string sUserText = oParam.UserText;
			if (string.IsNullOrEmpty(sUserText))
			{
				// The flag set below stays true only during preprocessing. GDI measuring reads it
				// through !PreProcessTextSize to choose its measurement mode while lines are being
				// wrapped.
				return new LineBreakBuilder(false);
			}

			// 全角スペース展開を有効に
			oParam.PreProcessTextSize = true;
			// 入力用文字列はシステムが用意している半角スペースを置換する必要がある
			sUserText = oParam.ReplaceWhiteSpace(sUserText, false);

			// 固定長の文字列を出力フラグを見て、複数の行に分けて出力フラグに設定する
			TextFormatReader oTextReader = new TextFormatReader(oParam.IsUseDataAsTags);
			// The reader splits the text into formatted runs. Tags are parsed only when
			// IsUseDataAsTags is set, and later steps work on these runs, never on raw text.
			oTextReader.Parse(sUserText);
			List<TextFormat> oTextFormats = oTextReader.GetFormats();

			// 入力された文字列を文字の幅で折り返して、複数の行に分けて配列に設定する
			LineBreakBuilder oLines = null;
			// Either flag enables splitting at line feeds and optional wrapping. Otherwise every
			// line break is removed.
			if (oParam.IsBreakLine || oParam.CharacterWrap)
			{
				oLines = GetAllLineFormatWithLineBreake(oParam, oTextFormats);
			}
			else
			{
				oLines = GetAllLineFormatWithoutLineBreake(oTextFormats);
			}

			// プロポーショナルフォントで&#x0A000A0で半角スペースの代わりに、全角スペースが描かれる不具合の回避
			if (oParam.IsMultiBytePrinterFont)
			{
				// Replacement order matters for multibyte printer fonts. Example: "A" + no-break
				// space + space + "B" first becomes "A  B", then the pair becomes one ideographic
				// space, giving "A" + U+3000 + "B". A lone space becomes U+3000 as well.
				TextFormat.ReplaceText(oLines.AllLineFormat, "\u00A0", " ");
				TextFormat.ReplaceText(oLines.AllLineFormat, "  ", "\u3000");
				TextFormat.ReplaceText(oLines.AllLineFormat, " ", "\u3000");
			}

			// 全角スペース展開 判定終了
			oParam.PreProcessTextSize = false;

			// The flag is cleared before returning, so later drawing and measuring use their
			// normal mode.
			return oLines;
		}

		/// <summary>
		/// 入力された文字列を文字の幅で折り返して、複数の行に分けて配列に設定する
		/// </summary>
		/// <param name="oTextFormats">テキストフォーマットを取得、設定します。</param>
		/// <param name="oDispenseLine">設定を取得、設定します。</param>
		private static LineBreakBuilder GetAllLineFormatWithLineBreake(TextDrawingParam oParam, List<TextFormat> oTextFormats)
		{
			// 改行コードから改行コードに置き換える
			TextFormat.ReplaceText(oTextFormats, "\r\n", "\n");

			// 強制改行文字を置換する
			if (!string.IsNullOrEmpty(oParam.LineBreakChar))
			{
				// プロポーショナルフォントの考慮もここで行う
				string sLineBreakChar = oParam.ReplaceWhiteSpace(oParam.LineBreakChar, true);

				// 印刷用の改行文字に置換する
				TextFormat.ReplaceText(oTextFormats, sLineBreakChar, "\n");
			}

			// 改行コードから格納する
			LineBreakBuilder oLines = new LineBreakBuilder(false);
			// By now, CRLF has been folded to LF and each LineBreakChar, normalized like user
			// text, has become LF. Parsing on LF therefore yields one builder line per hard line.
			oLines.Parse(oTextFormats, '\n', true);

			// Filled by IsLineBreakeInWidth. They decide the wrap width and whether wrapping
			// inside a segment is forced.
			double nLineBreakWidth;
			bool bIsForcedLineBreakWidth;

			// 早期リターン
			if (!IsLineBreakeInWidth(oParam, out nLineBreakWidth, out bIsForcedLineBreakWidth))
			{
				// Without a width or byte limit, only the hard lines are returned and no GDI
				// context is created.
				return oLines;
			}

			// One measuring context is shared by every hard line and disposed once at the end,
			// instead of one per measurement.
			GDIContext oContext = new GDIContext(oParam.IsDrawGDI);

			// 指定の文字の幅で折り返して、複数の行に分けて配列に設定する
			LineBreakBuilder oDispenseLine = new LineBreakBuilder(false);
			foreach (List<TextFormat> oInlineFormats in oLines.AllLineFormat)
			{
				// Each hard line is cut into as many output lines as it needs. They are appended
				// to oDispenseLine in order.
				BreakLineInWidth(oDispenseLine, oInlineFormats, oParam, oParam.LineBreakCharCount, nLineBreakWidth, bIsForcedLineBreakWidth, ref oContext);
			}

			oContext.Dispose();
			return oDispenseLine;
		}

		/// <summary>
		/// 入力された文字列をそのまま格納する
		/// </summary>
		/// <param name="oTextFormats">テキストフォーマットを取得、設定します。</param>
		/// <returns>Line break builder</returns>
		private static LineBreakBuilder GetAllLineFormatWithoutLineBreake(List<TextFormat> oTextFormats)
		{
			// 改行コードを削除
			TextFormat.ReplaceText(oTextFormats, "\r\n", string.Empty);
			// Line breaks are deleted, not turned into spaces. Example: "AB\r\nCD" becomes "ABCD"
			// on one line.
			TextFormat.ReplaceText(oTextFormats, "\n", string.Empty);

			// 改行コードから格納する
			LineBreakBuilder oLines = new LineBreakBuilder(false);
			oLines.AddLine(oTextFormats);
			return oLines;
		}

		/// <summary>
		/// 入力された文字列を文字の幅で折り返して、複数の行に分けて配列に設定する
		/// プロポーショナル文字列対応
		/// １バイト目の文字で計算した文字の位置より手前で折り返す
		/// </summary>
		/// <param name="oParam">設定を取得、設定</param>
		/// <returns>try get line break width</returns>
		private static double GetLineBreakeMaxWidth(TextDrawingParam oParam)
		{
			// The result is LineBreakWidth when positive. With CharacterWrap and a positive
			// specified width, it is the smaller of the two. Example: 120 and 100 give 100, and 0
			// and 100 give 100.
			double nLineBreakWidth = 0;

			if (oParam.LineBreakWidth > 0)
			{
				if (nLineBreakWidth > 0)
				{
					nLineBreakWidth = System.Math.Min(nLineBreakWidth, oParam.LineBreakWidth);
				}
				else
				{
					nLineBreakWidth = oParam.LineBreakWidth;
				}
			}

			if (oParam.CharacterWrap)
			{
				if (oParam.SpecifiedSize.Width > 0)
				{
					if (nLineBreakWidth > 0)
					{
						nLineBreakWidth = System.Math.Min(nLineBreakWidth, oParam.SpecifiedSize.Width);
					}
					else
					{
						nLineBreakWidth = oParam.SpecifiedSize.Width;
					}
				}
			}

			// Zero means neither source sets a width limit.
			return nLineBreakWidth;
		}

		/// <summary>
		/// 指定の文字の幅で折り返して、複数の行に分けて配列に設定する場合はtrue
		/// </summary>
		/// <param name="oParam">設定を取得、設定</param>
		/// <param name="nLineBreakWidth">指定幅で折り返す横幅を取得、設定</param>
		/// <param name="bIsForcedLineBreakWidth">指定幅で折り返す横幅を取得、設定</param>
		/// <returns>line break in width</returns>
		private static bool IsLineBreakeInWidth(TextDrawingParam oParam, out double nLineBreakWidth, out bool bIsForcedLineBreakWidth)
		{
			// Wrapping is needed when there is a positive wrap width, a specified width or a byte
			// count.
			double nParamLineBreakWidth = GetLineBreakeMaxWidth(oParam);
			if (nParamLineBreakWidth > 0 || ((oParam.SpecifiedSize.Width > 0) || (oParam.LineBreakCharCount > 0)))
			{
				if (nParamLineBreakWidth > 0)
				{
					nLineBreakWidth = nParamLineBreakWidth;
					bIsForcedLineBreakWidth = true;
				}
				else
				{
					// Only the specified width is known here, so it is used for segment fitting
					// but not forced. Example: IsBreakLine alone with SpecifiedSize.Width 100
					// gives width 100 with bForce false, so segments are placed by width but not
					// cut inside.
					nLineBreakWidth = oParam.SpecifiedSize.Width;
					bIsForcedLineBreakWidth = false;
				}

				return true;
			}

			nLineBreakWidth = 0;
			bIsForcedLineBreakWidth = false;
			return false;
		}

		/// <summary>
		/// サブメソッド  改行計算を行い、配列に入れていく
		/// </summary>
		/// <param name="oBreakLineInWidth">改行計算結果を格納するセット先 swap from oDispenseLine</param>
		/// <param name="oInlineFormats">改行計算する文字列</param>
		/// <param name="oParam">設定を取得、設定</param>
		/// <param name="nByteCount">指定バイト毎で折り返すかを取得、設定</param>
		/// <param name="nLineWidth">指定の文字の幅で折り返して、複数の行に分けて配列に設定する</param>
		/// <param name="bForce">設定を取得、設定</param>
		/// <param name="refContext">GDI描画コンテクスト</param>
		private static void BreakLineInWidth(
			LineBreakBuilder oBreakLineInWidth,
			List<TextFormat> oInlineFormats,
			TextDrawingParam oParam,
			int nByteCount,
			double nLineWidth,
			bool bForce,
			ref GDIContext refContext)
		{
			/*
			 * UserText="abcdefghij[N]"
			 * Name.L="ABC"
			 * LineBreakableChar="[N]"
			 * UserText.Width="200"
			 * LineBreakableCharを区切りとして、１つの印刷データにするメソッドを呼び出し
			 * 　j[N]は例えばこの区切り方になる
			 */
			LineBreakBuilder oLineSplit = SplitLineBreakableChar(oInlineFormats, oParam, nLineWidth);
			// Each pass chooses how many breakable segments fit, cuts inside them by bytes or
			// width when required, emits the chosen part as one line and removes it. The loop ends
			// when no segment is left.
			while (1 <= oLineSplit.LineCount)
			{
				// 印刷データの分割を行う
				SetFirstBreakableLine(oLineSplit, oParam, nLineWidth, ref refContext);

				// A byte count takes priority. Width cutting runs only when no byte count is set
				// and the width is forced.
				if (0 < nByteCount)
				{
					// 決められたバイト毎で改行する
					SetSubstringWithinByteCount(oLineSplit, oParam, nByteCount);
				}
				else if (bForce && 0 < nLineWidth)
				{
					// 指定の文字の幅で折り返して、複数の行に分けて配列に設定する
					SetSubstringWithinWidth(oLineSplit, oParam, nLineWidth, ref refContext);
				}

				// 折り返しを格納する
				oBreakLineInWidth.AddLine(oLineSplit.GetSeekInlineFormats());

				// 格納したデータを除去する
				oLineSplit.RemoveSeekInlineFormats();
			}
		}

		/// <summary>
		/// 改行文字を区切りとして１つの印刷データとし、印刷データで一番長い文字列のセッティング
		/// </summary>
		/// <param name="oInlineFormats">印刷データ for all line component</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="nLineWidth">指定のライン幅</param>
		/// <returns>印刷データ</returns>
		private static LineBreakBuilder SplitLineBreakableChar(List<TextFormat> oInlineFormats, TextDrawingParam oParam, double nLineWidth)
		{
			// テキストの断片
			LineBreakBuilder oDispenseText = new LineBreakBuilder(true);

			// 改行文字の区切りが指定されているか
			bool bIsLineBreakableChar = true;
			// Splitting at breakable characters needs both a breakable string and a positive
			// width. Otherwise the whole line is one segment.
			if (string.IsNullOrEmpty(oParam.LineBreakableChar))
			{
				bIsLineBreakableChar = false;
			}

			// 印刷幅が指定されているか
			if (nLineWidth <= 0)
			{
				bIsLineBreakableChar = false;
			}

			// 改行文字の区切りが指定されていない場合は区切らない
			if (!bIsLineBreakableChar)
			{
				// As a single segment, SetFirstBreakableLine seeks to it directly, and only byte
				// or width cutting can shorten the line.
				oDispenseText.AddLine(oInlineFormats);
				return oDispenseText;
			}

			// プロポーショナルフォントの考慮もここで行う
			string sLineBreakableChar = oParam.ReplaceWhiteSpace(oParam.LineBreakableChar, true);

			// 改行文字で改行する
			oDispenseText.Parse(oInlineFormats, sLineBreakableChar, false);

			return oDispenseText;
		}

		/// <summary>
		/// SetFirstBreakableLineWithFontProp => SetFirstBreakableLineWithApploximateTextSize => SetFirstBreakableLineWithActualTextSize
		/// 改行文字を区切りとして１つの印刷データとした中で、折り返しができる箇所を特定（文字間隔を含めた真下からの位置で比較する）
		/// </summary>
		/// <param name="oInlineText">印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="nLineWidth">指定のライン幅</param>
		/// <param name="refContext">GDI描画コンテクスト</param>
		private static void SetFirstBreakableLine(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth, ref GDIContext refContext)
		{
			// With zero or one segment there is nothing to choose, so the seek goes to the first
			// one. Otherwise three passes refine the choice: a character-count estimate, an
			// approximate measurement, then an exact measurement.
			if (oInlineText.LineCount < 1)
			{
				oInlineText.SeekLine(0);
				return;
			}
			else if (oInlineText.LineCount == 1)
			{
				oInlineText.SeekLine(0);
				return;
			}

			// 狙った場所から概算する
			SetFirstBreakableLineWithFontProp(oInlineText, oParam, nLineWidth);
			// 直前で概算する
			SetFirstBreakableLineWithApploximateTextSize(oInlineText, oParam, nLineWidth, ref refContext);
			// 折り返しの位置を補正する
			SetFirstBreakableLineWithActualTextSize(oInlineText, oParam, nLineWidth, ref refContext);
		}

		// ======================================================================

		/// <summary>
		/// 文字の数から概算する
		/// 額縁の高さを50mmまで対応するために、整数計算をやめる
		/// </summary>
		/// <param name="oInlineText">印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="nLineWidth">指定のライン幅</param>
		private static void SetFirstBreakableLineWithFontProp(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth)
		{
			// 文字列の平均の大きさを取得
			Size oCharacterAverageSize = GetCharacterAverageSize(
				oParam.FontFamilySource,
				oParam.FontSize,
				oParam.FontStyle,
				oParam.FontWeight,
				oParam.UnderlineSpecified,
				oParam.StrikeThroughSpecified,
				oParam.GdiCharSet,
				oParam.IsDrawGDI,
				oParam.GdiLogfont,
				oParam.BaseFontHeight,
				oParam.MLPROCompatible,
				oParam.PrinterDeviceDpm);

			// 1 文字あたりの幅を求める
			double nCharacterWidth = 
				(oParam.FontWidth == 0) ? 
				(oCharacterAverageSize.Width) : 
				(oParam.FontWidth * oCharacterAverageSize.Height / oParam.FontSize);

			// 概算で、１行に何文字出せるか
			int nDrawableCount = (int)Math.Round(nLineWidth / nCharacterWidth);

			// The estimate divides the line width by the average character width, or by FontWidth
			// × average height / FontSize when FontWidth is set. Example: average width 10 and
			// width 96 give Math.Round(9.6) = 10 characters.
			int nAllLineFormatCount = 0;	// 全体での前の行のタグ抜き文字数
			int nRowCounter = 0;			// 再帰数
			for (int nLineCounter = 0; nLineCounter < oInlineText.LineCount; nLineCounter++)
			{
				// その行の数
				int nLineCount = TextFormat.GetDrawingTextLength(oInlineText.AllLineFormat[nLineCounter]);

				// 行数を加算した総文字数
				int nTotal = nAllLineFormatCount + nLineCount;

				// The first segment is always accepted even if too long. Example: lengths 4, 4, 4
				// with 10 allowed give totals 4, 8 and 12, so the seek stops at index 1.
				if (0 < nLineCounter)
				{
					// 文字数で簡易的に判定。行跨ぎを求めるだけだから、簡易で良いと思った
					if (nDrawableCount < nTotal)
					{
						break;
					}
				}

				// 初期値
				nRowCounter = nLineCounter;

				// 加算
				nAllLineFormatCount = nTotal;
			}
			// This is only a starting point. The measurement passes below move the seek forward or
			// back.
			oInlineText.SeekLine(nRowCounter);
		}

		/// <summary>
		/// 要素の始めの行から概算する
		/// </summary>
		/// <param name="oInlineText">印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="nLineWidth">指定のライン幅</param>
		/// <param name="refContext">GDI描画コンテクスト</param>
		private static void SetFirstBreakableLineWithApploximateTextSize(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth, ref GDIContext refContext)
		{
			// If the current choice fits, later segments are added one at a time until one
			// overflows, then the seek steps back one. If it does not fit, segments are dropped
			// until it fits or index 0 is reached.
			Size oLineSize = GetApproximateInlineTextSize(oInlineText, oParam, ref refContext);
			if (oLineSize.Width <= nLineWidth)
			{
				for (int nLineCounter = oInlineText.LineIndex + 1; nLineCounter < oInlineText.LineCount; nLineCounter++)
				{
					oInlineText.SeekLine(nLineCounter);
					Size oNextSize = GetApproximateInlineTextSize(oInlineText, oParam, ref refContext);
					if (nLineWidth < oNextSize.Width)
					{
						// The seek stays on the last segment that fitted. If every segment fits,
						// the loop ends with the seek on the last segment.
						oInlineText.SeekLine(nLineCounter - 1);
						return;
					}
				}
			}
			else
			{
				// An exact match keeps the current choice. Otherwise the backward search may end
				// at index 0 even if that segment is still too wide.
				if (nLineWidth != oLineSize.Width)
				{
					for (int nLineCounter = oInlineText.LineIndex - 1; 0 <= nLineCounter; nLineCounter--)
					{
						oInlineText.SeekLine(nLineCounter);
						Size oBackSize = GetApproximateInlineTextSize(oInlineText, oParam, ref refContext);
						if (oBackSize.Width <= nLineWidth)
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// 要素の始めの行から正確な描画サイズで比較して調整する
		/// </summary>
		/// <param name="oInlineText">印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="nLineWidth">指定のライン幅</param>
		/// <param name="refContext">GDI描画コンテクスト</param>
		private static void SetFirstBreakableLineWithActualTextSize(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth, ref GDIContext refContext)
		{
			// Same search as the approximate pass, but with GetTextSize, which performs real
			// layout. Starting near the answer keeps the number of these costly calls small.
			Size oLineSize = GetTextSize(oInlineText, oParam, true, true, ref refContext);
			if (oLineSize.Width <= nLineWidth)
			{
				for (int nLineCounter = oInlineText.LineIndex + 1; nLineCounter < oInlineText.LineCount; nLineCounter++)
				{
					oInlineText.SeekLine(nLineCounter);
					Size oNextSize = GetTextSize(oInlineText, oParam, true, true, ref refContext);
					if (nLineWidth < oNextSize.Width)
					{
						oInlineText.SeekLine(nLineCounter - 1);
						return;
					}
				}
			}
			else
			{
				if (nLineWidth != oLineSize.Width)
				{
					for (int nLineCounter = oInlineText.LineIndex - 1; nLineCounter >= 0; nLineCounter--)
					{
						oInlineText.SeekLine(nLineCounter);
						Size oBackSize = GetTextSize(oInlineText, oParam, true, true, ref refContext);
						if (oBackSize.Width <= nLineWidth)
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// 指定バイト毎で改行する
		/// 簡易計算は現在の行の文字列を指定バイト数で切って、近似値を割り出す
		/// FirstBreakableLineのような横幅による実寸比較は行わない
		/// </summary>
		/// <param name="oInlineText">印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="nByteCount">指定バイト毎で改行する</param>
		private static void SetSubstringWithinByteCount(LineBreakBuilder oInlineText, TextDrawingParam oParam, int nByteCount)
		{
			// A non-positive count is rejected because the search below would never reach a cut
			// point.
			if (nByteCount <= 0)
			{
				throw new ArgumentOutOfRangeException();
			}

			// The text up to the current seek. Empty or single-character text cannot be cut.
			string sText = oInlineText.GetSeekInlineDrawingText();
			if (string.IsNullOrEmpty(sText))
			{
				return;
			}
			if (sText.Length <= 1)
			{
				return;
			}

			// Text shorter than the byte limit is left whole.
			if (oParam.Encoding.GetByteCount(sText) < nByteCount)
			{
				return;
			}

			// The first candidate is at most nByteCount characters, since each character takes at
			// least one byte in the encodings used here. The steps below adjust it by bytes.
			int nApprovedLength = Math.Min(sText.Length, nByteCount);
			string sApprovedText = sText.Substring(0, nApprovedLength);
			int nApprovedByteCount = oParam.Encoding.GetByteCount(sApprovedText);

			// 開始位置は固定
			oInlineText.SeekDrawingText(sApprovedText.Length);

			#region 要求バイト数より小さい場合は、次の文字に拡張する再試験に入る

			// Too few bytes: the seek extends one character at a time until the byte count reaches
			// the limit.
			if (nApprovedByteCount < nByteCount)
			{
				// 正の方向に拡張して試験する
				while (oInlineText.TrySeekNextCharacter())
				{
					nApprovedByteCount = GetInlineTextByteCount(oInlineText, oParam);

					if (nByteCount <= nApprovedByteCount)
					{
						break;
					}
				}

				// The seek stays where the limit was first reached, so the cut may exceed the
				// limit by part of one multibyte character.
				return;
			}

			// バイト数は同じ場合は処理終了
			if (nApprovedByteCount == nByteCount)
			{
				return;
			}

			#endregion

			#region 要求バイト数以上の場合は、手前に下がって再試験に入る

			// Too many bytes: the seek steps back until under the limit, then forward one. The
			// result is the shortest prefix with at least nByteCount bytes. Example: four two-byte
			// characters with limit 5 give 8, 6, 4, then a final cut of 3 characters and 6 bytes.
			while (true)
			{
				nApprovedByteCount = GetInlineTextByteCount(oInlineText, oParam);

				if (nApprovedByteCount < nByteCount)
				{
					// Moving forward again restores the last position that met the limit.
					oInlineText.TrySeekNextCharacter();
					return;
				}

				// １つ手前に移動してみる
				if (!oInlineText.TrySeekBackCharacter())
				{
					break;
				}
			}

			#endregion
		}

		/// <summary>
		///  指定幅で折り返す場合の横幅を取得、設定するを行う
		/// </summary>
		/// <param name="oInlineText">印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="nLineWidth">指定のライン幅</param>
		/// <param name="refContext">GDI描画コンテクスト</param>
		private static void SetSubstringWithinWidth(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth, ref GDIContext refContext)
		{
			// A non-positive width would make every string too wide, so it is rejected.
			if (nLineWidth <= 0)
			{
				throw new ArgumentOutOfRangeException();
			}

			// 改行文字で改行する 印刷データを取得
			// 改行幅が指定されていない場合は処理しない
			string sText = oInlineText.GetSeekInlineDrawingText();
			// Empty or single-character text is kept whole so at least one character goes on each
			// line.
			if (string.IsNullOrEmpty(sText))
			{
				return;
			}
			if (sText.Length <= 1)
			{
				return;
			}

			// 指定領域内に収まる場合は処理しない
			if (GetTextSize(oInlineText, oParam, true, true, ref refContext).Width < nLineWidth)
			{
				// Text strictly narrower than the width needs no cut. Text exactly as wide goes
				// through the refinement below.
				return;
			}

			// ここから折り返しの最適な箇所を再確認する
			// 狙った場所から概算する
			SetSubstringWithinWidthFontProp(oInlineText, oParam, nLineWidth);
			// 直前で概算する
			SetSubstringWithinWidthApploximateTextSize(oInlineText, oParam, nLineWidth, ref refContext);
			// 折り返しの位置を補正する
			SetSubstringWithinWidthActualTextSize(oInlineText, oParam, nLineWidth, ref refContext);
		}

		// ======================================================================

		/// <summary>
		/// 文字の数から概算する
		/// 額縁の高さを50mmまで対応するために、整数計算をやめる
		/// </summary>
		/// <param name="oInlineText">印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="nLineWidth">指定のライン幅</param>
		private static void SetSubstringWithinWidthFontProp(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth)
		{
			// 文字列の平均の大きさを取得
			Size oCharacterAverageSize = GetCharacterAverageSize(
				oParam.FontFamilySource,
				oParam.FontSize,
				oParam.FontStyle,
				oParam.FontWeight,
				oParam.UnderlineSpecified,
				oParam.StrikeThroughSpecified,
				oParam.GdiCharSet,
				oParam.IsDrawGDI,
				oParam.GdiLogfont,
				oParam.BaseFontHeight,
				oParam.MLPROCompatible,
				oParam.PrinterDeviceDpm);

			// 1 文字あたりの幅を求める
			double nCharacterWidth =
				(oParam.FontWidth == 0) ?
				(oCharacterAverageSize.Width) :
				(oParam.FontWidth * oCharacterAverageSize.Height / oParam.FontSize);

			// 概算で、１行に何文字出せるか
			int nDrawableCount = (int)Math.Round(nLineWidth / nCharacterWidth);
			// The seek goes to the estimated character count. Example: FontWidth 8, average height
			// 20 and FontSize 20 give width 8 per character, and a 96-wide line gives 12.
			oInlineText.SeekDrawingText(nDrawableCount);
		}

		/// <summary>
		/// 直前のポジションで概算する
		/// </summary>
		/// <param name="oInlineText">印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="nLineWidth">指定のライン幅</param>
		/// <param name="refContext">GDI描画コンテクスト</param>
		private static void SetSubstringWithinWidthApploximateTextSize(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth, ref GDIContext refContext)
		{
			// Grows while text fits and steps back once on overflow, or shrinks until it fits. A
			// cheap measurement gets close before the exact pass.
			Size oLineSize = GetApproximateInlineTextSize(oInlineText, oParam, ref refContext);
			if (oLineSize.Width <= nLineWidth)
			{
				while (oInlineText.TrySeekNextCharacter())
				{
					oLineSize = GetApproximateInlineTextSize(oInlineText, oParam, ref refContext);
					if (nLineWidth < oLineSize.Width)
					{
						// Restores the last character position that still fitted.
						oInlineText.TrySeekBackCharacter();
						return;
					}
				}
			}
			else
			{
				if (nLineWidth != oLineSize.Width)
				{
					while (oInlineText.TrySeekBackCharacter())
					{
						oLineSize = GetApproximateInlineTextSize(oInlineText, oParam, ref refContext);
						if (oLineSize.Width <= nLineWidth)
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// 直前のポジションで正確な描画サイズで比較して調整する
		/// </summary>
		/// <param name="oInlineText">印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="nLineWidth">指定のライン幅</param>
		/// <param name="refContext">GDI描画コンテクスト</param>
		private static void SetSubstringWithinWidthActualTextSize(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth, ref GDIContext refContext)
		{
			// Final exact correction with full layout. Because the approximate pass started
			// nearby, only a few characters are usually tested.
			Size oLineSize = GetTextSize(oInlineText, oParam, true, true, ref refContext);
			if (oLineSize.Width <= nLineWidth)
			{
				while (oInlineText.TrySeekNextCharacter())
				{
					oLineSize = GetTextSize(oInlineText, oParam, true, true, ref refContext);
					if (nLineWidth < oLineSize.Width)
					{
						oInlineText.TrySeekBackCharacter();
						return;
					}
				}
			}
			else
			{
				if (nLineWidth != oLineSize.Width)
				{
					while (oInlineText.TrySeekBackCharacter())
					{
						oLineSize = GetTextSize(oInlineText, oParam, true, true, ref refContext);
						if (oLineSize.Width <= nLineWidth)
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// 印刷データのバイト数を取得
		/// </summary>
		/// <param name="oInlineText">印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <returns>印刷データの文字数</returns>
		private static int GetInlineTextByteCount(LineBreakBuilder oInlineText, TextDrawingParam oParam)
		{
			// Bytes of the text up to the seek, in the configured encoding.
			string sSplitText = oInlineText.GetSeekInlineDrawingText();
			return oParam.Encoding.GetByteCount(sSplitText);
		}

		/// <summary>
		/// 概算で印刷サイズを取得
		/// sText が空白の場合も瞬時に返してくる
		/// </summary>
		/// <param name="oInlineText">印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="refContext">GDI描画コンテクスト</param>
		/// <returns>概算の印刷サイズ</returns>
		private static Size GetApproximateInlineTextSize(LineBreakBuilder oInlineText, TextDrawingParam oParam, ref GDIContext refContext)
		{
			// Relies on oParam.FontProp already being set, which every public entry point does
			// before layout.
			string sText = oInlineText.GetSeekInlineDrawingText();
			return GetApproximateTextSize(oParam, sText, true, oParam.FontProp, ref refContext);
		}

		/// <summary>
		/// 印刷サイズを取得
		/// </summary>
		/// <param name="oTextLines">行毎の印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="bIsTransform">回転を有効にするか</param>
		/// <param name="bIsMeasureNormalStyle">斜体解除を有効にするか</param>
		/// <param name="refContext">GDI描画コンテクスト</param>
		/// <returns>印刷サイズ</returns>
		private static Size GetTextSize(
			LineBreakBuilder oTextLines,
			TextDrawingParam oParam,
			bool bIsTransform,
			bool bIsMeasureNormalStyle,
			ref GDIContext refContext)
		{
			// On the GDI route each line is measured with FontService, and the size of the widest
			// line is kept. Its height is that line's height, not the sum of all lines.
			if (oParam.IsDrawGDI)
			{
				Size size = new Size(0, 0);
				List<List<TextFormat>> oLines = oTextLines.GetDrawingLines();
				int nLines = oLines.Count;
				Win32APIs.GDI32.tagSIZE oStrSize = new Win32APIs.GDI32.tagSIZE();
				for (int i = 0; i < nLines; i++)
				{
					string sText = TextFormat.GetDrawingText(TextFormat.MergeFormats(oLines[i]));
					Win32APIs.GDI32.tagSIZE subSize = new Win32APIs.GDI32.tagSIZE();
					// The print and size flags are turned off while PreProcessTextSize is set, so
					// wrapping measures differently from final drawing.
					bool bRet = FontService.GetTextSizeGDIRefContext(ref refContext, oParam, sText, oParam.IsPrint && !oParam.PreProcessTextSize, !oParam.PreProcessTextSize, out subSize);
					if (subSize.cx > oStrSize.cx) oStrSize = subSize;
				}

				size.Width = oStrSize.cx;
				size.Height = oStrSize.cy;
				return size;
			}
			// 描画用のパラメータを複製する
			TextDrawingParam oXpsTextParam = oParam.Clone();

			// body.Normalフォント以外の文字の大きさを取得する際の文字斜体を解除する。
			if (bIsMeasureNormalStyle)
			{
				// A clone is changed so the caller's style is kept. This override applies only to
				// the glyph-alignment branch, since the ligature branch receives the original
				// oParam.
				oXpsTextParam.FontStyle = System.Windows.FontStyles.Normal;
			}

			// 文字整形を行うか
			if (oParam.IsEnabaleAlignGlyphSettings())
			{
				// With glyph alignment, the width includes pitch and fixed cells, so only a full
				// drawing gives the true size.
				return GetTextSizeWithAlignGlyph(oTextLines, oXpsTextParam, bIsTransform);
			}
			else
			{
				// The ligature route measures without building a drawing.
				return GetTextSizeWithLigature(oTextLines, oParam, bIsTransform);
			}
		}

		/// <summary>
		/// 文字整形を行っている場合
		/// </summary>
		/// <param name="oTextLines">行毎の印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="bIsTransform">回転を有効にするか</param>
		/// <returns>文字整形された印刷サイズ</returns>
		private static Size GetTextSizeWithAlignGlyph(LineBreakBuilder oTextLines, TextDrawingParam oParam, bool bIsTransform)
		{
			// Builds a complete left/top drawing without a box, so no width clip applies, and
			// reads its clip bounds.
			List<TextDrawingTraceData> oTraceLogs;

			// 描画して描画範囲を求める
			DrawingGroup oDrawingGroup = CreateDrawing(
				true,
				oTextLines,
				HorizontalAlignment.Left,
				VerticalAlignment.Top,
				Size.Empty,
				oParam,
				out oTraceLogs).DrawingGroup;

			// 有効描画範囲を取得
			Rect oDrawingBounds = oDrawingGroup.ClipGeometry.Bounds;

			// DrawingGroupのTransformを有効描画範囲に適用する
			if (bIsTransform)
			{
				Transform oDrawingTransform = oDrawingGroup.Transform;
				if (oDrawingTransform != null)
				{
					oDrawingBounds = oDrawingTransform.TransformBounds(oDrawingBounds);
				}
			}

			// 印刷する範囲を返す
			return oDrawingBounds.Size;
		}

		/// <summary>
		/// リガチャ機能を行っている場合
		/// [_abc{{:-1]fg
		/// </summary>
		/// <param name="oTextLines">行毎の印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="bIsTransform">回転を有効にするか</param>
		/// <returns>文字整形された印刷サイズ</returns>
		private static Size GetTextSizeWithLigature(LineBreakBuilder oTextLines, TextDrawingParam oParam, bool bIsTransform)
		{
			// bIsRenderText false makes CreateDrawing compute bounds without a DrawingGroup, so
			// the transform is rebuilt here instead of read from a group.
			List<TextDrawingTraceData> oTraceLogs;

			// リガチャが活性な描画をした場合の単純な幅を出力する場合
			Rect oDrawingBounds = CreateDrawing(
				false,
				oTextLines,
				HorizontalAlignment.Left,
				VerticalAlignment.Top,
				Size.Empty,
				oParam,
				out oTraceLogs).ExtendedBound;

			// DrawingGroupのTransformを有効描画範囲に適用する
			if (bIsTransform)
			{
				// The same FontProp and DPI scale the drawing would carry, so the measured size
				// matches what would be drawn.
				var oDrawingTransform = CreateDrawingTransform(oParam);
				if (oDrawingTransform != null)
				{
					oDrawingBounds = oDrawingTransform.TransformBounds(oDrawingBounds);
				}
			}

			// 印刷する範囲を返す
			return oDrawingBounds.Size;
		}

		/// <summary>
		/// 概算の印刷サイズを取得
		/// GDI描画は指定された描画領域を取得し、返却する
		/// </summary>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="sText">印刷データのsSplitText</param>
		/// <param name="bIsActualRederingSize">回転を有効にするか</param>
		/// <param name="nFontProp">回転倍率</param>
		/// <param name="refContext">GDI描画コンテクスト</param>
		/// <returns>概算の印刷サイズ</returns>
		private static Size GetApproximateTextSize(TextDrawingParam oParam, string sText, bool bIsActualRederingSize, double nFontProp, ref GDIContext refContext)
		{
			// On the WPF route the width is FormattedText's width including trailing spaces, times
			// FontProp. On the GDI route it comes from FontService, and a failed query leaves 0×0.
			double nWidth = 0;
			double nHeight = 0;
			if (!oParam.IsDrawGDI)
			{
				// 画面上で補正した大きさを計算する
				FormattedText oText = oParam.CreateFormattedText(sText);
				// Trailing spaces are counted so lines ending in spaces are not measured short.
				nWidth = oText.WidthIncludingTrailingWhitespace;
				nHeight = oText.Height;
				if (bIsActualRederingSize)
				{
					nWidth *= nFontProp;
				}
			}
			else
			{
				Win32APIs.GDI32.tagSIZE sizeSTR = new Win32APIs.GDI32.tagSIZE();
				// The GDI size is in device units and is not scaled by FontProp.
				bool bRet = FontService.GetTextSizeGDIRefContext(ref refContext, oParam, sText, false, false, out sizeSTR);
				if (bRet)
				{
					nWidth = sizeSTR.cx;
					nHeight = sizeSTR.cy;
				}
			}

			Size oSize = new Size(nWidth, nHeight);
			// 文字整形を行うか
			if (!oParam.IsEnabaleAlignGlyphSettings())
			{
				return oSize;
			}

			if (oParam.CharPitch <= 0)
			{
				return oSize;
			}

			// Pitch is added once between each pair of text elements. Example: "ABCD" with pitch 2
			// gains 3 × 2 = 6. A surrogate pair counts as one element.
			StringInfo oInfo = new StringInfo(sText);
			int nAdjustedCount = oInfo.LengthInTextElements - 1;
			if (nAdjustedCount < 1)
			{
				return oSize;
			}

			// 文字整形して印刷する場合は整形で止められ分の幅を広げる
			oSize.Width += (nAdjustedCount * oParam.CharPitch);
			return oSize;
		}

		/// <summary>
		/// sizeの範囲でDrawingGroupを作成
		/// </summary>
		/// <param name="bIsRenderText">描画用のテキストを出力するか</param>
		/// <param name="oTextLines">行毎の印刷データ</param>
		/// <param name="eHorizontalAlignment">文字の横寄せ</param>
		/// <param name="eVerticalAlignment">文字の縦寄せ</param>
		/// <param name="oSpecifiedSize">指定の描画Size</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="oTraceLogs">トレースログ</param>
		/// <returns>描画結果を返します</returns>
		private static DrawingResult CreateDrawing(
			bool bIsRenderText,
			LineBreakBuilder oTextLines,
			HorizontalAlignment eHorizontalAlignment,
			VerticalAlignment eVerticalAlignment,
			Size oSpecifiedSize,
			TextDrawingParam oParam,
			out List<TextDrawingTraceData> oTraceLogs)
		{
			// The GDI route has no text-align logic here. It delegates to CreateDrawingGDI and
			// throws the bitmap away.
			if (oParam.IsDrawGDI)
			{
				BitmapSource dmy;
				return CreateDrawingGDI(bIsRenderText, oTextLines, oParam, out oTraceLogs, false, out dmy);
			}

			// The lock is re-entrant on the same thread. Nested measuring through GetTextSize,
			// which can call CreateDrawing again, does not deadlock.
			lock (m_oStaticSync)
			{
				oTraceLogs = new List<TextDrawingTraceData>();

				// 出力用の DrawingGroup を初期化します
				DrawingGroup oDrawingGroup = null;
				if (bIsRenderText)
				{
					// 描画用の DrawingGroup を構築する場合のみ
					oDrawingGroup = new DrawingGroup();
				}

				// 全体の描画範囲
				Rect oStandardBound = new Rect();
				// new Rect() is a zero-size rect at the origin, not Rect.Empty, so every Union
				// below keeps (0,0) inside the bounds.
				Rect oExtendedBound = new Rect();

				// 全体の表示サイズ
				Size oDrawingTextSize = Size.Empty;

				// 行を分けます
				List<List<TextFormat>> oLineFormat = oTextLines.GetDrawingLines();
				int nLineCount = oLineFormat.Count;

				// 変形を保持
				Transform oSidewayTransform = CreateDrawingTransform(oParam);
				// The inverse maps box sizes and pitches into pre-transform space, where lines are
				// laid out.
				GeneralTransform oInverseTransform = oSidewayTransform.Inverse; // 計算なので、一時退避

				// DrawingGroupに変形を設定
				if (oDrawingGroup != null)
				{
					oDrawingGroup.Transform = oSidewayTransform;
				}

				// コントロールのサイズ指定と文字固定指定とコントロールのサイズ指定がある場合
				Rect oSpecifiedSizeBefor = new Rect();
				if (!oSpecifiedSize.IsEmpty)
				{
					oSpecifiedSizeBefor.Width = oSpecifiedSize.Width;
					oSpecifiedSizeBefor.Height = oSpecifiedSize.Height;
				}

				// Example: FontProp 0.5 gives ScaleTransform(0.5, 1), so a 100×30 box becomes
				// 200×30 here, and after the transform the text fills the real 100.
				Rect oSpecifiedSizeRect = oInverseTransform.TransformBounds(oSpecifiedSizeBefor);

				// 指定文字位置を変形し、変形前の位置に変換する
				Point oTransformPitch = new Point(oParam.CharPitch, oParam.LinePitch);
				// CharPitch 2 becomes 4 and LinePitch stays unchanged under that transform. For
				// sideways printer fonts the vertical pitch is scaled instead.
				Point oPitch = oInverseTransform.Transform(oTransformPitch);
				if (oParam.IsFontSizeFixed && oParam.FontWidth > 0)
				{
					// The fixed cell becomes the per-character size. When set, alignment also
					// treats it as the text size, instead of measuring all lines.
					Rect oFixedFontSizeBefor =
						(!oParam.IsSideway || !oParam.IsPrinterFont) ?
						(new Rect(0, 0, oParam.FontWidth, oParam.FontSize)) :
						(new Rect(0, 0, oParam.FontSize, oParam.FontWidth));
					Rect oFixedFontSizeAfter = oInverseTransform.TransformBounds(oFixedFontSizeBefor);
					oDrawingTextSize = oFixedFontSizeAfter.Size;
				}
				else
				{
					oDrawingTextSize = Size.Empty;
				}

				DrawingContext oDrawingContext = null;
				try
				{
					// その行を描画するContextを取得する
					if (oDrawingGroup != null)
					{
						// Append adds to the group's existing, still-empty content. The finally
						// block below closes the context so the group is committed even on
						// failure.
						oDrawingContext = oDrawingGroup.Append();
					}

					// 等間で揃える
					double nUnitedVerticalPitch = oPitch.Y;

					// A WPF measuring context used only for the alignment calculations. It is
					// disposed before line drawing starts.
					GDIContext oContext = new GDIContext(false);
					switch (eVerticalAlignment)
					{
						// Center only shifts up. Example: box height 20 and text 30 give (20−30)/2
						// = −5. Text 10 tall would give +5, which is ignored, so the text starts
						// at 0.
						case VerticalAlignment.Center:
							// サイズの計算がされていない場合
							if (oDrawingTextSize.IsEmpty)
							{
								oDrawingTextSize = GetTextSize(oTextLines, oParam, false, false, ref oContext);
							}

							// 縦方向の中央位置のまま描画すると、描画領域の範囲外になる場合
							double nCenterOffsetTop = (oSpecifiedSizeRect.Height - oDrawingTextSize.Height) / 2d;
							// A negative offset moves the first line up so overflow is split above
							// and below.
							if (0 > nCenterOffsetTop)
							{
								oStandardBound.Y = nCenterOffsetTop;
								oExtendedBound.Y = nCenterOffsetTop;
							}

							break;
						case VerticalAlignment.Bottom:
							// サイズの計算がされていない場合
							if (oDrawingTextSize.IsEmpty)
							{
								oDrawingTextSize = GetTextSize(oTextLines, oParam, false, false, ref oContext);
							}

							// 縦方向の下寄せ位置のまま描画すると、描画領域の範囲外になる場合
							double nBottomOffsetTop = oSpecifiedSizeRect.Height - oDrawingTextSize.Height;
							// Example: box 20, text 30 gives −10, so the last line ends at the box
							// bottom and overflow is above.
							if (0 > nBottomOffsetTop)
							{
								oStandardBound.Y = nBottomOffsetTop;
								oExtendedBound.Y = nBottomOffsetTop;
							}

							break;
						case VerticalAlignment.Stretch:
							// Spare height is shared among the gaps. Example: box 100, text 70, 4
							// lines add 30 / 3 = 10 to each line pitch. Negative spare height adds
							// nothing.
							if (1 < nLineCount)
							{
								// サイズの計算がされていない場合
								if (oDrawingTextSize.IsEmpty)
								{
									oDrawingTextSize = GetTextSize(oTextLines, oParam, false, false, ref oContext);
								}

								// 更新
								double nCalcedVerticalOffset = (oSpecifiedSizeRect.Height - oDrawingTextSize.Height) / (nLineCount - 1);
								nUnitedVerticalPitch += Math.Max(nCalcedVerticalOffset, 0);
							}
							break;
					}

					// 等間隔を求める時だけ、計算する絶対値
					oContext.Dispose();
					// A separate context serves horizontal alignment inside the line loop. It is
					// disposed after the last line.
					GDIContext dc = new GDIContext(false);

					// 行毎に文字整形をする
					for (int nLineCounter = 0; nLineCounter < nLineCount; nLineCounter++)
					{
						// Adjacent runs with equal formatting are merged, and the length counts
						// UTF-16 units for horizontal stretch.
						List<TextFormat> oInlineFormats = TextFormat.MergeFormats(oLineFormat[nLineCounter]);
						int nInlineTextLength = TextFormat.GetDrawingText(oInlineFormats).Length;

						// その行を描画する位置に移動する
						Point oActualDrawingOrigin = new Point(0, 0);		// 原点(開始位置)
						oActualDrawingOrigin.Y = oStandardBound.Bottom;	// 原点 - 右下隅を計算する

						// ignore on first line
						if (0 < nLineCounter)
						{
							// add linepitch
							oActualDrawingOrigin.Y = oActualDrawingOrigin.Y + nUnitedVerticalPitch;

							// ignore minus of drawing
							if (oActualDrawingOrigin.Y < 0)
							{
								// A negative line pitch cannot move a line above zero. Later lines
								// may overlap but never move above the top.
								oActualDrawingOrigin.Y = 0;
							}
						}

						// その行を描画して描画範囲を取得
						DrawingResult oInlineResult = CreateDrawingLine(
							bIsRenderText,
							oInlineFormats,
							oActualDrawingOrigin,
							oPitch.X, // 補正済の数値 変形していない時は補正しない
							oDrawingTextSize, // 補正済の数値 変形していない時は補正しない
							oParam,
							out List<TextDrawingTraceData> oLineTraceLogs);

						// Each line is first drawn at the left, then drawn again at its aligned
						// origin when its width leaves room to move.
						switch (eHorizontalAlignment)
						{
							case HorizontalAlignment.Center:
								// サイズの計算がされていない場合
								if (oDrawingTextSize.IsEmpty)
								{
									oDrawingTextSize = GetTextSize(oTextLines, oParam, false, false, ref dc);
								}

								double nCenterOffsetLeft;
								if (0 < oSpecifiedSizeRect.Width)
								{
									// 行の幅が描画領域より小さい場合は計算を行わない
									nCenterOffsetLeft = (Math.Min(oDrawingTextSize.Width, oSpecifiedSizeRect.Width) - oInlineResult.ExtendedBound.Width) / 2;
								}
								else
								{
									// 指定サイズが無い場合は文字の大きさを基準にする
									nCenterOffsetLeft = (oDrawingTextSize.Width - oInlineResult.ExtendedBound.Width) / 2;
								}

								// Empty lines have zero width and are not redrawn.
								if (0 < oInlineResult.ExtendedBound.Width)
								{
									// textFormat.DrawingTextが無い場合は再度描画する必要がない
									Point oExactDrawingOrigin = new Point(oActualDrawingOrigin.X + nCenterOffsetLeft, oActualDrawingOrigin.Y);
									DrawingResult oCenterAdjustedResult =
										CreateDrawingLine(
											bIsRenderText,
											oInlineFormats,
											oExactDrawingOrigin,
											oPitch.X,
											oDrawingTextSize,
											oParam,
											out oLineTraceLogs);
									oInlineResult = oCenterAdjustedResult;
								}
								break;
							case HorizontalAlignment.Right:
								// サイズの計算がされていない場合
								if (oDrawingTextSize.IsEmpty)
								{
									oDrawingTextSize = GetTextSize(oTextLines, oParam, false, false, ref dc);
								}

								double nRightOffsetLeft;
								if (0 < oSpecifiedSizeRect.Width)
								{
									// 指定サイズより描画領域が小さい場合
									nRightOffsetLeft = Math.Min(oDrawingTextSize.Width, oSpecifiedSizeRect.Width) - oInlineResult.ExtendedBound.Width;
								}
								else
								{
									// 描画領域が小さい場合は文字の大きさを基準にする
									nRightOffsetLeft = oDrawingTextSize.Width - oInlineResult.ExtendedBound.Width;
								}

								// A zero offset means the line already sits flush right, so the
								// redraw is skipped.
								if (oInlineResult.ExtendedBound.Width > 0 && 0 != nRightOffsetLeft)
								{
									// textFormat.DrawingTextが無い場合は再度描画する必要がない
									Point oExactDrawingOrigin = new Point(oActualDrawingOrigin.X + nRightOffsetLeft, oActualDrawingOrigin.Y);
									DrawingResult oRightAdjustedResult =
										CreateDrawingLine(
											bIsRenderText,
											oInlineFormats,
											oExactDrawingOrigin,
											oPitch.X,
											oDrawingTextSize,
											oParam,
											out oLineTraceLogs);
									oInlineResult = oRightAdjustedResult;
								}
								break;
							case HorizontalAlignment.Stretch:
								double nCalcedRightOffsetLeft = oSpecifiedSizeRect.Width - oInlineResult.ExtendedBound.Width;

								// 印刷データがあるし、描画領域はまだある、一文字以上ある
								if (0 < oInlineResult.ExtendedBound.Width
									&& 0 < nCalcedRightOffsetLeft
									&& 1 < nInlineTextLength)
								{
									double nCalcedPitchX = oPitch.X + (nCalcedRightOffsetLeft / (nInlineTextLength - 1));

									// textFormat.DrawingTextが無い場合は再度描画する必要がない
									DrawingResult oRightAdjustedResult =
										CreateDrawingLine(
											bIsRenderText,
											oInlineFormats,
											oActualDrawingOrigin,
											nCalcedPitchX,
											oDrawingTextSize,
											oParam,
											out oLineTraceLogs);
									oInlineResult = oRightAdjustedResult;
								}
								break;
						}

						// 新しい Drawing を出力します
						if (oDrawingContext != null)
						{
							// Only the final, aligned drawing of each line is added.
							oDrawingContext.DrawDrawing(oInlineResult.DrawingGroup);
						}

						// 新しい行の描画結果を出力します
						oStandardBound.Union(oInlineResult.StandardBound);
						oExtendedBound.Union(oInlineResult.ExtendedBound);

						// 再描画ログ、あるいは描画ログを加算する
						oTraceLogs.AddRange(oLineTraceLogs);
					}

					// 描画を終えたので、解放
					dc.Dispose();
				}
				finally
				{
					if (oDrawingContext != null)
					{
						// Close commits the appended content. It runs even when a line throws.
						oDrawingContext.Close();
					}
				}

				// 有効描画範囲を取得
				Rect oClipBounds = oExtendedBound;

				// マイナス域を描かないようにして、その分、大きさを調整する
				// リサイズはしない修正
				if (0 > oClipBounds.X)
				{
					// Negative coordinates are cut off and the width is extended by the same
					// amount. Example: X −5 and width 50 become X 0 and width 55.
					oClipBounds.Width -= oClipBounds.X;
					oClipBounds.X = 0;
				}

				if (0 > oClipBounds.Y)
				{
					oClipBounds.Height -= oClipBounds.Y;
					oClipBounds.Y = 0;
				}

				// 指定Sizeがあるとき
				if (0 < oSpecifiedSizeRect.Width)
				{
					// The clip never exceeds the mapped box. Text beyond it is hidden rather than
					// shrunk.
					if (oSpecifiedSizeRect.Width < oClipBounds.Width)
					{
						oClipBounds.Width = oSpecifiedSizeRect.Width;
					}
				}

				// 指定Sizeがあるとき
				if (0 < oSpecifiedSizeRect.Height)
				{
					if (oSpecifiedSizeRect.Height < oClipBounds.Height)
					{
						oClipBounds.Height = oSpecifiedSizeRect.Height;
					}
				}

				// 有効描画範囲を初期値に設定
				if (oDrawingGroup != null)
				{
					// Both returned bounds are the clip, so callers measure what is visible.
					oDrawingGroup.ClipGeometry = new RectangleGeometry(oClipBounds);
				}

				// 描画した Drawing を返します
				return new DrawingResult { DrawingGroup = oDrawingGroup, StandardBound = oClipBounds, ExtendedBound = oClipBounds };
			}
		}

		/// <summary>
		/// sizeの範囲でDrawingGroupを作成
		/// </summary>
		/// <param name="bIsRenderText">描画用のテキストを出力するか</param>
		/// <param name="oTextLines">行毎の印刷データ</param>
		/// <param name="eHorizontalAlignment">文字の横寄せ</param>
		/// <param name="eVerticalAlignment">文字の縦寄せ</param>
		/// <param name="oSpecifiedSize">指定の描画Size</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="bIsEnableWinFontLog">Wインストールフォント比較ログ出力有効</param>
		/// <param name="nDrawingCountout">印刷イメージの比較回数</param>
		/// <param name="oTraceLogs">トレースログ</param>
		/// <param name="oTraceBitmap">出力イメージ</param>
		/// <param name="bIsWinFontCompError">比較結果</param>
		/// <returns>描画結果を返します</returns>
		private static DrawingResult CreateDrawing(
			bool bIsRenderText,
			LineBreakBuilder oTextLines,
			HorizontalAlignment eHorizontalAlignment,
			VerticalAlignment eVerticalAlignment,
			Size oSpecifiedSize,
			TextDrawingParam oParam,
			bool bIsEnableWinFontLog,
			int nDrawingCountout,
			out List<TextDrawingTraceData> oTraceLogs,
			out List<BitmapSource> oTraceBitmap,
			out bool bIsWinFontCompError)
		{
			// Draws once, then optionally redraws and compares raster bytes to detect unstable
			// results. Printer fonts and a count of 0 skip comparison entirely.
			bIsWinFontCompError = false;
			oTraceBitmap = new List<BitmapSource>();

			byte[] PixelsBase;
			byte[] PixelsNew;

			int count = 1;
			DrawingResult oDrawingResult = CreateDrawing(bIsRenderText, oTextLines, eHorizontalAlignment, eVerticalAlignment, oSpecifiedSize, oParam, out oTraceLogs);
			// Printer-font layout returns the first drawing unchanged.
			if (oParam.IsPrinterFont)
			{
				// プリンタフォント出力兼、描画幅決定ロジック中なので処理終了
				return oDrawingResult;
			}

			// Zero disables comparison, so no rasterizing cost is paid.
			if (nDrawingCountout == 0)
			{
				return oDrawingResult;
			}

			// The first raster is the baseline every later draw is compared with.
			GetDrawingBitmapSimple(oDrawingResult, out PixelsBase, out oTraceBitmap);

			// One draw leaves nothing to compare.
			if (nDrawingCountout < 2)
			{
				return oDrawingResult;
			}

			// Count N means up to N − 1 redraws. Example: 3 allows two comparisons, and the first
			// mismatch sets the error and stops.
			while (count < nDrawingCountout)
			{
				count++;
				List<TextDrawingTraceData> oTraceLogsWk = new List<TextDrawingTraceData>();
				List<BitmapSource> oTraceBitmapWk = new List<BitmapSource>();
				oDrawingResult = CreateDrawing(bIsRenderText, oTextLines, eHorizontalAlignment, eVerticalAlignment, oSpecifiedSize, oParam, out oTraceLogsWk);
				GetDrawingBitmapSimple(oDrawingResult, out PixelsNew, out oTraceBitmapWk);

				// Logs and bitmaps from redraws are kept only when logging is enabled.
				if (bIsEnableWinFontLog)
				{
					oTraceLogs.AddRange(oTraceLogsWk);
					oTraceBitmap.AddRange(oTraceBitmapWk);
				}

				// Any pixel difference from the baseline counts as an inconsistency.
				if (!PixelsBase.SequenceEqual(PixelsNew))
				{
					bIsWinFontCompError = true;
					break;
				}
			}
			// 描画した Drawing を返します
			return oDrawingResult;
		}

		/// <summary>
		/// sizeの範囲でDrawingGroupを作成
		/// </summary>
		/// <param name="bIsRenderText">描画用のテキストを出力するか</param>
		/// <param name="oTextLines">行毎の印刷データ</param>
		/// <param name="eHorizontalAlignment">文字の横寄せ</param>
		/// <param name="eVerticalAlignment">文字の縦寄せ</param>
		/// <param name="oSpecifiedSize">指定の描画Size</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="bIsEnableWinFontLog">Wインストールフォント比較ログ出力有効</param>
		/// <param name="nDrawingCountout">印刷イメージの比較回数</param>
		/// <param name="oTraceLogs">トレースログ</param>
		/// <param name="oTraceBitmap">出力イメージ</param>
		/// <param name="bIsWinFontCompError">比較結果</param>
		/// <returns>描画結果を返します</returns>
		private static DrawingResult CreateDrawingGDI(
			bool bIsRenderText,
			LineBreakBuilder oTextLines,
			HorizontalAlignment eHorizontalAlignment,
			VerticalAlignment eVerticalAlignment,
			Size oSpecifiedSize,
			TextDrawingParam oParam,
			bool bIsEnableWinFontLog,
			int nDrawingCountout,
			out List<TextDrawingTraceData> oTraceLogs,
			out List<BitmapSource> oTraceBitmap,
			out bool bIsWinFontCompError,
			bool bSkipBrushMode,
			out BitmapSource oOutBtimapSource)
		{
			// Same compare loop as the WPF overload, but every draw uses the GDI route with
			// rendering on and the caller's brush-skip mode.
			bIsWinFontCompError = false;
			oTraceBitmap = new List<BitmapSource>();

			byte[] PixelsBase;
			byte[] PixelsNew;

			int count = 1;
			oOutBtimapSource = null;
			DrawingResult oDrawingResult = CreateDrawingGDI(true, oTextLines, oParam, out oTraceLogs, bSkipBrushMode, out oOutBtimapSource);
			if (oParam.IsPrinterFont)
			{
				// プリンタフォント出力兼、描画幅決定ロジック中なので処理終了
				return oDrawingResult;
			}

			if (nDrawingCountout == 0)
			{
				return oDrawingResult;
			}

			GetDrawingBitmapSimple(oDrawingResult, out PixelsBase, out oTraceBitmap);

			if (nDrawingCountout < 2)
			{
				return oDrawingResult;
			}

			while (count < nDrawingCountout)
			{
				count++;
				List<TextDrawingTraceData> oTraceLogsWk = new List<TextDrawingTraceData>();
				List<BitmapSource> oTraceBitmapWk = new List<BitmapSource>();
				oDrawingResult = CreateDrawingGDI(true, oTextLines, oParam, out oTraceLogs, bSkipBrushMode, out oOutBtimapSource);
				GetDrawingBitmapSimple(oDrawingResult, out PixelsNew, out oTraceBitmapWk);

				if (bIsEnableWinFontLog)
				{
					oTraceLogs.AddRange(oTraceLogsWk);
					oTraceBitmap.AddRange(oTraceBitmapWk);
				}

				if (!PixelsBase.SequenceEqual(PixelsNew))
				{
					bIsWinFontCompError = true;
					break;
				}
			}
			// 描画した Drawing を返します
			return oDrawingResult;
		}

		/// <summary>
		/// sizeの範囲でDrawingGroupを作成
		/// </summary>
		/// <param name="bIsRenderText">描画用のテキストを出力するか</param>
		/// <param name="oTextLines">行毎の印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="oTraceLogs">トレースログ</param>
		/// <returns>描画結果を返します</returns>
		private static DrawingResult CreateDrawingGDI(
			bool bIsRenderText,
			LineBreakBuilder oTextLines,
			TextDrawingParam oParam,
			out List<TextDrawingTraceData> oTraceLogs,
			bool bSkipBrushMode,
			out BitmapSource oOutBtimapSource)
		{
			// The lines are measured first to find the widest one and total height. The canvas
			// size is then computed for the rotation, and each line is drawn into a GDI bitmap
			// that is placed in the group.
			oTraceLogs = new List<TextDrawingTraceData>();

			// 出力用の DrawingGroup を初期化します
			DrawingGroup oDrawingGroup = null;
			if (bIsRenderText)
			{
				// 描画用の DrawingGroup を構築する場合のみ
				oDrawingGroup = new DrawingGroup();
			}

			// 全体の描画範囲
			Rect oDrawingBounds = new Rect();

			// 行を分けます
			List<List<TextFormat>> oLineFormat = oTextLines.GetDrawingLines();
			int nLineCount = oLineFormat.Count;
			Win32APIs.GDI32.tagSIZE oMaxLineSize = new Win32APIs.GDI32.tagSIZE();

			// ビットマップの回転は今のところ無し
			oOutBtimapSource = null;

			// GDI output is never scaled by a WPF transform. Identity keeps clip and bounds in
			// bitmap pixels.
			Transform oDummyTransform = new ScaleTransform(1, 1);
			GeneralTransform oSidewayTransformBefor = oDummyTransform.Inverse; // 計算なので、一時退避

			// DrawingGroupに変形を設定
			if (oDrawingGroup != null)
			{
				oDrawingGroup.Transform = oDummyTransform;
			}

			DrawingContext oDrawingContext = null;
			try
			{
				// DrawingContextを取得する
				if (oDrawingGroup != null)
				{
					oDrawingContext = oDrawingGroup.Append();
				}

				// Measuring uses its own object between BeginCalc and EndCalc, separate from the
				// drawing object below.
				GDITextObject oGDITextObject = new GDITextObject();
				// 一行ずつ描画上に配置していく
				oGDITextObject.BeginCalc(oParam, oParam.IsPrint && !oParam.PreProcessTextSize, !oParam.PreProcessTextSize);
				Win32APIs.GDI32.tagSIZE result = new Win32APIs.GDI32.tagSIZE();
				// 各行ごとにサイズを取得して最大の行サイズを求める
				for (int iLine = 0; iLine < nLineCount; iLine++)
				{
					List<TextFormat> oInlineFormats = TextFormat.MergeFormats(oLineFormat[iLine]);
					string sText = string.Empty;
					foreach (TextFormat iTextFormat in oInlineFormats)
					{
						sText += iTextFormat.DrawingText;
					}
					Win32APIs.GDI32.tagSIZE strSize = new Win32APIs.GDI32.tagSIZE();
					// Lines are measured after runs are joined, and the widest one supplies both
					// width and single-line height.
					oGDITextObject.GetTextSizeGDI(oParam, sText, !oParam.PreProcessTextSize, out strSize);
					// 最も幅の広い行のサイズを保持する
					if (strSize.cx > oMaxLineSize.cx) oMaxLineSize = strSize;
				}
				oGDITextObject.EndCalc();
				Win32APIs.GDI32.tagSIZE calcedMaxLineSize = new Win32APIs.GDI32.tagSIZE();
				calcedMaxLineSize = oMaxLineSize;
				// Total height = line height × lines + truncated pitch × gaps. Example: height 20,
				// 3 lines, pitch 4.7 give 60 + 4 × 2 = 68.
				if (nLineCount > 0)
				{
					calcedMaxLineSize.cy = (calcedMaxLineSize.cy * nLineCount) + ((int)oParam.LinePitch * (nLineCount - 1));
				}

				// Stored on the shared parameter so later steps read the same maximum, which means
				// the call changes oParam.
				oParam.GdiMaxLineSize = new Win32APIs.GDI32.tagSIZE();
				oParam.GdiMaxLineSize = calcedMaxLineSize;

				Size oSize = new Size();
				Point p = new Point(0, 0);
				Point pp = new Point(0, 0);

				// 回転を考慮した描画全体の大きさを出す
				if (!oParam.PreProcessTextSize)
				{
					// Outside preprocessing, the canvas is the rotated bounding size of the text
					// block. When printing it is converted to print size.
					FontService.GetSizeToAngleGDI((double)oParam.FontAngle, new Size(oParam.GdiMaxLineSize.cx, oParam.GdiMaxLineSize.cy), out p, out oSize);
					if (oParam.IsPrint)
					{
						oSize = FontService.GetPrintSizeGDI(oSize);
					}
				}

				GDITextObject oGDITextObject2 = new GDITextObject();
				// The canvas is sized once for all lines.
				oGDITextObject2.BeginDraw(oParam, (int)oSize.Width, (int)oSize.Height, bSkipBrushMode);
				// 各行は回転方向に沿って並べられていく

				double rad = oParam.FontAngle * 3.1415926535 / 180d;
				// Lines advance perpendicular to the text. Example: at 0° sin is 0 and cos is 1,
				// so lines move straight down. At 90° they move along x.
				double rx = Math.Sin(rad);
				double ry = Math.Cos(rad);

				for (int iLine = 0; iLine < nLineCount; iLine++)
				{
					// Inline parts are expanded as in WPF, including the sideways byte-width
					// split.
					List<TextFormat> oInlineFormats = ParseInlinePart(TextFormat.MergeFormats(oLineFormat[iLine]), oParam);

					if (iLine != 0)
					{
						int lineQuantity = (oMaxLineSize.cy + (int)oParam.LinePitch) * iLine;

						// 行の送り量を回転方向に分解する
						pp.X = (int)((double)(lineQuantity) * rx);
						pp.Y = (int)((double)(lineQuantity) * ry);
					}

					// Each line starts from the rotated start point of the full block, plus its
					// own line offset.
					oSize.Width = oParam.GdiMaxLineSize.cx;
					oSize.Height = oParam.GdiMaxLineSize.cy;

					// 回転を考慮した描画開始位置を出す
					if (!oParam.PreProcessTextSize)
					{
						FontService.GetSizeToAngleGDI((double)oParam.FontAngle, oSize, out p, out oSize);
					}

					// The offset adds to the rotated start, so every line shares the same anchor.
					p.X = p.X + pp.X;
					p.Y = p.Y + pp.Y;

					// GDIフォントは通常の矩形描画を行う。

					{
						int iFormatcount = oInlineFormats.Count;
						for (int iFormat = 0; iFormat < iFormatcount; iFormat++)
						{
							// for all in part of line
							string sText = oInlineFormats[iFormat].DrawingText;
                            if (string.IsNullOrEmpty(sText))
                            {
                                // Empty parts are drawn as a line feed so every part still makes
                                // one draw call.
                                sText = "\n";
                            }
							// 一行ずつ回転描画
							oGDITextObject2.DrawTextBitmap(sText, (int)p.X, (int)p.Y);
						}

					}

				}
				BitmapSource outBitmapSource = null;
				// A successful EndDraw places the bitmap at the origin at its own size, and the
				// bitmap size becomes the clip.
				if (oGDITextObject2.EndDraw(oParam, out outBitmapSource, bSkipBrushMode))
				{
					if (outBitmapSource != null)
					{
						oDrawingContext.DrawImage(outBitmapSource, new Rect(0, 0, (int)outBitmapSource.Width, (int)outBitmapSource.Height));
						oDrawingBounds.Width = outBitmapSource.Width;
						oDrawingBounds.Height = outBitmapSource.Height;
						// The bitmap is passed out only in brush-skip mode, which GetBitmapSource
						// uses.
						if (bSkipBrushMode)
						{
							oOutBtimapSource = outBitmapSource;
						}
					}
				}
			}
			catch (Exception)
			{
				// Any GDI failure is reported as WindowsFontGDIException. The finally block still
				// closes the drawing context.
				throw new WindowsFontGDIException();
			}
			finally
			{
				if (oDrawingContext != null)
				{
					oDrawingContext.Close();
				}
			}


			// マイナス域を描かないようにして、その分、大きさを調整する
			if (0 > oDrawingBounds.X)
			{
				// Same rule as the WPF clip: negative space is cut off and the size grows to
				// match.
				oDrawingBounds.Width -= oDrawingBounds.X;
				oDrawingBounds.X = 0;
			}

			if (0 > oDrawingBounds.Y)
			{
				oDrawingBounds.Height -= oDrawingBounds.Y;
				oDrawingBounds.Y = 0;
			}

            // 有効描画範囲を初期値に設定
            if (oDrawingGroup != null)
            {
                oDrawingGroup.ClipGeometry = new RectangleGeometry(oDrawingBounds);
            }

			// 描画した Drawing を返します
			DrawingResult oDrawingResult = new DrawingResult
			{
				DrawingGroup = oDrawingGroup,
				StandardBound = oDrawingBounds,
				ExtendedBound = oDrawingBounds
			};

			return oDrawingResult;
		}

		/// <summary>
		/// TransFormを作る ExtGlyph回転=横向き / 印刷物でのExtGlyph縦書き=ExtGlyph回転(+90度)+横方向に拡大
		/// </summary>
		/// <param name="oParam">描画用のパラメータ</param>
		/// <returns>テキストの回転結果を返します。</returns>
		private static Transform CreateDrawingTransform(TextDrawingParam oParam)
		{
			// 回転準備
			ScaleTransform oSidewayTransform =
				(!oParam.IsSideway || !oParam.IsPrinterFont) ?
				(new ScaleTransform(oParam.FontProp, 1)) :
				(new ScaleTransform(1, oParam.FontProp));

			// GDIの場合は変形はしない（前工程の「文字の拡大縮小」機能でのみ拡縮できる）
            if (oParam.IsDrawGDI)
            {
                // GDI drawing is never scaled here. Character scaling for GDI happens only in the
                // earlier font setup.
                oSidewayTransform = new ScaleTransform(1, 1);
                return oSidewayTransform;
            }

            // DPI対応の倍率補正
            if (oParam.IsSharpDpiAwareness())
			{
				// The DPI factor scales both axes on top of FontProp.
				double nDpiScaling = DpiResolver.DpiScaling;
				oSidewayTransform.ScaleX *= nDpiScaling;
				oSidewayTransform.ScaleY *= nDpiScaling;
			}

			// Horizontal text scales X by FontProp, and sideways printer fonts scale Y. Example:
			// FontProp 0.8 with DPI factor 1.25 gives X 1.0 and Y 1.25.
			return oSidewayTransform;
		}

		/// <summary>
		/// 一行分の印刷データを整形して描画します。
		/// </summary>
		/// <param name="bIsRenderText">描画用のテキストを出力*する*か</param>
		/// <param name="oLineFormats">各行の印刷データ</param>
		/// <param name="oOrigin">描画開始位置</param>
		/// <param name="nCharacterPitch">文字間隔を取得、設定</param>
		/// <param name="oFixedFontSize">指定幅で折り返す場合の横幅（固定文字単位時に使用するかはoParam.IsFontSizeFixedに依存する）</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="oLineTraceLogs">でバッグ画像の取得用のNew DrawLogs</param>
		/// <returns>解析した文字列を描画する DrawingGroup を返します</returns>
		private static DrawingResult CreateDrawingLine(
			bool bIsRenderText,
			List<TextFormat> oLineFormats,
			Point oOrigin,
			double nCharacterPitch,
			Size oFixedFontSize,
			TextDrawingParam oParam,
			out List<TextDrawingTraceData> oLineTraceLogs)
		{
			// タグの修正のため、タグを展開する
			List<TextFormat> oLineParts = ParseInlinePart(oLineFormats, oParam);

			// 指定領域を超えた場合に調整処理を行うか
			if (oParam.IsEnabaleAlignGlyphSettings())
			{
				// 文字間隔で、GlyphTypefaceを整理する
				return DrawLineWithGlyphRun(oLineParts, oOrigin, nCharacterPitch, oFixedFontSize, oParam, out oLineTraceLogs);
			}

			// From Left To Right
			// 右寄せは別メソッドで処理
			if (!oParam.IsRightToLeft)
			{
				// Glyph alignment is checked first. Otherwise, text is laid out left to right
				// unless IsRightToLeft is set.
				return DrawLineWithLigatureLeftToRight(bIsRenderText, oLineParts, oOrigin, oParam, out oLineTraceLogs);
			}

			// From Right To Left
			// 左寄せは別メソッドで処理
			return DrawLineWithLigatureRightToLeft(bIsRenderText, oLineParts, oOrigin, oParam, out oLineTraceLogs);
		}

		/// <summary>
		/// タグ を含む文字列に適用されるスタイル情報を解析
		/// </summary>
		/// <param name="oLineFormats">各行の印刷データ</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <returns>解析した Inline 文字列</returns>
		private static List<TextFormat> ParseInlinePart(List<TextFormat> oLineFormats, TextDrawingParam oParam)
		{
			// Each run becomes one or more parts. Empty runs become a line feed part so every run
			// gives at least one part.
			List<TextFormat> oLineParts = new List<TextFormat>();

			// 行内で解析を行い、解析済のデータを追加していく
			foreach (TextFormat oInlineFormat in oLineFormats)
			{
				string sText = oInlineFormat.DrawingText;
				if (string.IsNullOrEmpty(sText))
				{
					// 改行コードのみ
					oLineParts.Add(oInlineFormat.CreateNew("\n"));
					// A line feed part keeps empty runs present in the line.
					continue;
				}

				// 文字変形が発生する場合です
				if (oParam.IsSideway)
				{
					// 前の位置を保持しておいて、有効なデータの取得を行う
					int nTempPosition = 0;
					// Sideways text is split where byte width changes. Example: with one-byte
					// Latin and two-byte kanji, "ab漢字cd" becomes "ab", "漢字" and "cd".
					while (nTempPosition < sText.Length)
					{
						// 開始位置を保持
						int nStratCount = nTempPosition;

						// 前のバイト数を保持しておいて、同じバイト数の文字でポジションを進める
						int nPrevByte = 0;
						bool isNextByte = false;

						// 前のバイト数と現在のバイト数が異なったタイミングでループを抜ける
						while ((nTempPosition < sText.Length) && (!isNextByte))
						{
							// 次の文字のバイト数を調査
							string sCheckChar = sText.Substring(nTempPosition, 1);
							// Bytes are counted per UTF-16 unit, so each half of a surrogate pair
							// is tested alone.
							int nCurrentNextByte = oParam.Encoding.GetByteCount(sCheckChar);

							// 初期時は次のバイト数をセットして先に進む
							if (nPrevByte <= 0)
							{
								// The first character sets the byte width that the rest of the
								// part must match.
								nPrevByte = nCurrentNextByte;
							}

							// バイト数が同じ場合は有効な文字なのでポジションを進める
							if (nPrevByte == nCurrentNextByte)
							{
								nTempPosition++; // 次の世代へ
								continue;
							}

							// バイト数が異なった場合
							isNextByte = true;
						}

						// 有効な文字と見做して、カウントして文字を作る
						string sSplitText = sText.Substring(nStratCount, nTempPosition - nStratCount);

						// 文字列が取得出来なかった場合は空白文字で送信
						if (string.IsNullOrEmpty(sSplitText))
						{
							oLineParts.Add(oInlineFormat.CreateNew("\n"));
						}
						else
						{
							oLineParts.Add(oInlineFormat.CreateNew(sSplitText));
						}
					}

					// Skips the plain-copy step, since sideways parts were already added.
					continue;
				}

				// 解析済 Inline を作成する
				oLineParts.Add(oInlineFormat.CreateNew(sText));
			}

			return oLineParts;
		}

		/// <summary>
		/// GlyphRun を整形し大きさを取得
		/// </summary>
		/// <param name="oLineParts">各行の印刷データ</param>
		/// <param name="oOrigin">描画開始位置</param>
		/// <param name="nCharacterPitch">文字間隔を取得、設定</param>
		/// <param name="oFixedFontSize">指定幅で折り返す場合の横幅</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="oLineTraceLogs">でバッグ画像の取得用のNew DrawLogs</param>
		/// <returns>解析した文字列を描画する DrawingGroup を返します</returns>
		private static DrawingResult DrawLineWithGlyphRun(
			List<TextFormat> oLineParts,
			Point oOrigin,
			double nCharacterPitch,
			Size oFixedFontSize,
			TextDrawingParam oParam,
			out List<TextDrawingTraceData> oLineTraceLogs)
		{
			// 描画領域
			Rect oStandardBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);
			// Standard bounds follow layout widths, and extended bounds include ink overhang. Both
			// start at the line origin with zero size.
			Rect oExtendedBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);
			Rect oLastCharBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);

			// 今回処理文字列の開始位置を求める
			Point oDrawingOrigin = oStandardBound.TopRight;

			// Each part is drawn once with FormattedText to capture its glyph runs, then those
			// runs are rebuilt with custom spacing by AlignGlyph.
			oLineTraceLogs = new List<TextDrawingTraceData>();

			// 解析した文字を描画する DrawingGroup を準備
			DrawingGroup oDrawingGroup = new DrawingGroup();

			// 文字列を分解して、GlyphRunを作成して描画
			using (DrawingContext oDrawingContext = oDrawingGroup.Open())
			{
				// 行の文字数分ループを回す
				for (int i = 0; i < oLineParts.Count; i++)
				{
					// 文字列を展開する場合、描画関係の処理は１回だけ通すようにする
					bool bIsFirstPartofLine = (i == 0);
					// Marks the first and last parts for AlignGlyph's overhang handling.
					bool bIsLastPartofLine = (i == oLineParts.Count - 1);

					// 行を部分的に描画するための準備
					TextFormat oInlineFormat = oLineParts[i];
					// A parameter per part, with that part's formatting.
					TextDrawingParam oInlineFontParam = oParam.SetTextFormat(oInlineFormat);
					// 描画サイズを求める

					// １文字列単位でフォーマットを作成する
					FormattedText oFormattedText = oInlineFontParam.CreateFormattedText(oInlineFormat.DrawingText);

					// 一文字列単位での Drawing を作成する
					DrawingVisual oDrawingTextVisual = new DrawingVisual();
					// Drawn at the origin so the glyph runs have local positions, which AlignGlyph
					// then moves.
					using (DrawingContext oDrawingTextContext = oDrawingTextVisual.RenderOpen())
					{
						// 相対位置に描画するには、まず座標をゼロに設定する、描画情報を収集してから移動する
						oDrawingTextContext.DrawText(oFormattedText, new Point(0, 0));
					}

					// 印刷イメージを取得する
					DrawingGroup oTextDrawing = VisualTreeHelper.GetDrawing(oDrawingTextVisual);

					// AlignGlyphの引数になるmargin
					Rect oOtherRect = new Rect(0, 0, 0, 0);
					Thickness oMargin = new Thickness();

					// ２文字目以降は前の座標から文字間隔の補正を含めた位置が描画開始位置になる
					if (i != 0)
					{
						// 比較用に取っておいた位置と自分の位置との隙間を取得する
						double nCurrentCharEndPoint = oDrawingOrigin.X;

						// 通常時は指定の文字間隔を元に次の開始位置を取得する
						double nCalcedPitch = nCharacterPitch;

						// 文字間隔の指定がマイナスなどで、文字が重なった場合
						double nOffsetPitch = oLastCharBound.Width + nCharacterPitch;
						// A negative pitch cannot move a part before the start of the previous
						// character. Example: width 10 and pitch −15 give −5, so the pitch becomes
						// −10 and the part starts on the previous character's left edge.
						if (nOffsetPitch < 0)
						{
							// 文字幅 - 間隔幅で、間隔を０にする
							nCalcedPitch -= nOffsetPitch;
						}

						// 次の文字の開始位置を調整する
						oDrawingOrigin.X = nCurrentCharEndPoint + nCalcedPitch;

						// 計算に使用したmargin
						oMargin.Left = nCalcedPitch;

						// ２文字目以降の情報は１文字目に加算する
						oLastCharBound = new Rect(oDrawingOrigin, new Size());
					}

					// 文字整形して描画を開始
					DrawingResult oResult = AlignGlyph(
						bIsFirstPartofLine,
						bIsLastPartofLine,
						oTextDrawing,
						oDrawingOrigin,
						oOtherRect,
						oMargin,
						nCharacterPitch,
						oFixedFontSize,
						oInlineFontParam,
						ref oLastCharBound,
						out List<TextDrawingTraceData> oLinePartTraceLogs);
					// Each aligned part is added to the line's group.
					oDrawingContext.DrawDrawing(oResult.DrawingGroup);

					// 一文字単位の描画範囲を出力する
					oStandardBound.Union(oResult.StandardBound);
					oExtendedBound.Union(oResult.ExtendedBound);
					// Parts without ink or width still get height from their FormattedText.
					if (oStandardBound.Height <= 0)
					{
						oStandardBound.Height = Math.Max(oStandardBound.Height, oFormattedText.Height);
					}

					// Extended height is at least the text height.
					oExtendedBound.Height = Math.Max(oExtendedBound.Height, oFormattedText.Height);

					// 次の文字座標を次の文字に引き継ぐ
					oDrawingOrigin = oLastCharBound.TopRight;

					// 再描画ログ、あるいは描画ログを加算する
					oLineTraceLogs.AddRange(oLinePartTraceLogs);
				}
			}

			// 一行単位の描画情報とサイズ情報
			return new DrawingResult
			{
				DrawingGroup = oDrawingGroup,
				StandardBound = oStandardBound,
				ExtendedBound = oExtendedBound
			};
		}

		/// <summary>
		/// 左寄せで文字を整形し大きさを取得
		/// </summary>
		/// <param name="bIsRenderText">描画用のテキストを出力するか</param>
		/// <param name="oLineParts">各行の印刷データ</param>
		/// <param name="oOrigin">描画開始位置</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="oLineTraceLogs">でバッグ画像の取得用のNew DrawLogs</param>
		/// <returns>解析した文字列を描画する DrawingGroup を返します</returns>
		private static DrawingResult DrawLineWithLigatureLeftToRight(
			bool bIsRenderText,
			List<TextFormat> oLineParts,
			Point oOrigin,
			TextDrawingParam oParam,
			out List<TextDrawingTraceData> oLineTraceLogs)
		{
			// 描画領域
			Rect oStandardBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);
			// Parts are placed left to right by layout width. Overhang of the first and last parts
			// widens only the extended bound.
			Rect oExtendedBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);
			double nMasOffsetOutputMarginLeft = 0;
			double nMasOffsetOutputMarginRight = 0;

			// Logging is active only when rendering and tracing are both on.
			oLineTraceLogs = new List<TextDrawingTraceData>();

			// 解析した文字を描画する DrawingGroup を準備
			DrawingGroup oDrawingGroup = null;
			DrawingContext oDrawingContext = null;

			try
			{
				if (bIsRenderText)
				{
					oDrawingGroup = new DrawingGroup();
					oDrawingContext = oDrawingGroup.Open();
				}

				// 文字列を分解して、FormattedText を作成して描画
				for (int i = 0; i < oLineParts.Count; i++)
				{
					// 文字列を展開する場合、描画関係の処理は１回だけ通すようにする
					bool bIsFirstPartofLine = (0 == i);
					bool bIsLastPartofLine = (oLineParts.Count - 1 == i);

					// 行を部分的に描画するための準備
					TextFormat oInlineFormat = oLineParts[i];

					// Per-part parameter, as in the glyph route.
					TextDrawingParam oInlineFontParam = oParam.SetTextFormat(oInlineFormat);

					FormattedText oFormattedText = oInlineFontParam.CreateFormattedText(oInlineFormat.DrawingText);
					// Width including trailing spaces, without FontProp, so the transform does the
					// scaling.
					Size oCharacterSize = GetTextSizeWithoutAlignGlyph(oFormattedText, false, false, false, oInlineFontParam.FontProp);

					// 最初の文字は前のマージン情報を用意する
					if (bIsFirstPartofLine)
					{
						// Ink before the first part and after the last are the only overhangs
						// added.
						nMasOffsetOutputMarginLeft = GetOverhangLeading(oFormattedText);
					}
					if (bIsLastPartofLine)
					{
						nMasOffsetOutputMarginRight = GetOverhangTrailing(oFormattedText);
					}

					// ２文字目以降は前の座標から、領域の大きさを位置に変換する
					// actual = 現行
					// actualBound -> 描画現行線
					// oStandardBound -> 今履歴
					Point oActualDrawingOrigin = oStandardBound.TopRight;
					// Each part starts at the current right edge, so parts sit side by side.
					oStandardBound.Union(new Rect(oActualDrawingOrigin, oCharacterSize));
					oExtendedBound.Union(oStandardBound);

					// 全体を出力する
					if (oDrawingContext != null)
					{
						// 描画する
						oDrawingContext.DrawText(oFormattedText, oActualDrawingOrigin);

						// 描画ログを加算する
						if (oInlineFontParam.IsTraceRendering)
						{
							// Logs the position and text of every drawn part.
							TextDrawingTraceData oTextDrawingTraceData = new TextDrawingTraceData(oActualDrawingOrigin, oFormattedText.Text, oInlineFontParam);
							oLineTraceLogs.Add(oTextDrawingTraceData);
						}
					}

					if (oStandardBound.Height <= 0)
					{
						oStandardBound.Height = Math.Max(oStandardBound.Height, oFormattedText.Height);
					}

					oExtendedBound.Height = Math.Max(oExtendedBound.Height, oFormattedText.Height);
				}
			}
			finally
			{
				// Closing commits the group even if a part throws.
				if (oDrawingContext != null)
				{
					oDrawingContext.Close();
				}
			}

			// 一行単位の印刷上の文字の大きさ
			oExtendedBound.Width += nMasOffsetOutputMarginLeft + nMasOffsetOutputMarginRight;

			// 一行単位の印刷上の文字の大きさ
			return new DrawingResult
			{
				DrawingGroup = oDrawingGroup,
				StandardBound = oStandardBound,
				ExtendedBound = oExtendedBound
			};
		}

		/// <summary>
		/// 右寄せで文字を整形し大きさを取得
		/// </summary>
		/// <param name="bIsRenderText">描画用のテキストを出力するか</param>
		/// <param name="oLineParts">各行の印刷データ</param>
		/// <param name="oOrigin">描画開始位置</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="oLineTraceLogs">でバッグ画像の取得用のNew DrawLogs</param>
		/// <returns>解析した文字列を描画する DrawingGroup を返します</returns>
		private static DrawingResult DrawLineWithLigatureRightToLeft(
			bool bIsRenderText,
			List<TextFormat> oLineParts,
			Point oOrigin,
			TextDrawingParam oParam,
			out List<TextDrawingTraceData> oLineTraceLogs)
		{
			// 描画領域
			Rect oStandardBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);
			// Parts are visited last to first and placed left to right, so the last part of the
			// line ends up leftmost.
			Rect oExtendedBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);
			double nMasOffsetOutputMarginLeft = 0;
			double nMasOffsetOutputMarginRight = 0;

			oLineTraceLogs = new List<TextDrawingTraceData>();

			// 解析した文字を描画する DrawingGroup を準備
			DrawingGroup oDrawingGroup = null;
			DrawingContext oDrawingContext = null;

			try
			{
				if (bIsRenderText)
				{
					oDrawingGroup = new DrawingGroup();
					oDrawingContext = oDrawingGroup.Open();
				}

				// 文字列を分解して、FormattedText を作成して描画
				// Replace処理を追加（文字を横に重ねないため
				for (int i = oLineParts.Count - 1; 0 <= i; i--)
				{
					// 文字列を展開する場合、描画関係の処理は１回だけ通すようにする
					bool bIsFirstPartofLine = (0 == i);
					bool bIsLastPartofLine = (oLineParts.Count - 1 == i);

					// 行を部分的に描画するための準備
					TextFormat oInlineFormat = oLineParts[i];

					TextDrawingParam oInlineFontParam = oParam.SetTextFormat(oInlineFormat);

					FormattedText oFormattedText = oInlineFontParam.CreateFormattedText(oInlineFormat.DrawingText);

					// Measuring with no-break spaces keeps spaces in the width, so parts do not
					// overlap.
					string sCmpText = oInlineFormat.DrawingText.Replace(" ", "\u00A0");
					FormattedText oCmpFormattedText = oInlineFontParam.CreateFormattedText(sCmpText);
					// The layout width comes from the comparison text, but the drawn text is the
					// original.
					Size oCharacterSize = GetTextSizeWithoutAlignGlyph(oCmpFormattedText, false, false, false, oInlineFontParam.FontProp);

					// 最初の文字は前のマージン情報を用意する
					if (bIsFirstPartofLine)
					{
						nMasOffsetOutputMarginLeft = GetOverhangLeading(oCmpFormattedText);
					}
					if (bIsLastPartofLine)
					{
						nMasOffsetOutputMarginRight = GetOverhangTrailing(oCmpFormattedText);
					}

					// ２文字目以降は前の座標から、領域の大きさを位置に変換する
					// actual = 現行
					// actualBound -> 描画現行線
					// oStandardBound -> 今履歴
					Point oActualDrawingOrigin = oStandardBound.TopRight;
					oStandardBound.Union(new Rect(oActualDrawingOrigin, oCharacterSize));
					oExtendedBound.Union(oStandardBound);
					// Each part is drawn from the right edge of its slot instead of its left edge.
					oActualDrawingOrigin.Offset(oCharacterSize.Width, 0);

					// 全体を出力する
					if (oDrawingContext != null)
					{
						// 描画する(OverhangLeading＝左マージン)
						oDrawingContext.DrawText(oFormattedText, oActualDrawingOrigin);

						// 描画ログを加算する
						if (oInlineFontParam.IsTraceRendering)
						{
							TextDrawingTraceData oTextDrawingTraceData = new TextDrawingTraceData(oActualDrawingOrigin, oFormattedText.Text, oInlineFontParam);
							oLineTraceLogs.Add(oTextDrawingTraceData);
						}
					}

					if (oStandardBound.Height <= 0)
					{
						oStandardBound.Height = Math.Max(oStandardBound.Height, oFormattedText.Height);
					}

					oExtendedBound.Height = Math.Max(oExtendedBound.Height, oFormattedText.Height);
				}
			}
			finally
			{
				if (oDrawingContext != null)
				{
					oDrawingContext.Close();
				}
			}

			// 一行単位の印刷上の文字の大きさ
			oExtendedBound.Width += nMasOffsetOutputMarginLeft + nMasOffsetOutputMarginRight;

			// 一行単位の印刷上の文字の大きさ
			return new DrawingResult
			{
				DrawingGroup = oDrawingGroup,
				StandardBound = oStandardBound,
				ExtendedBound = oExtendedBound
			};
		}

		/// <summary> 
		/// 文字整形を行います。
		/// </summary>
		/// <param name="bIsFirstPartofLine">行の最初の文字列かの取得、設定</param>
		/// <param name="bIsLastPartofLine">行の最後の文字列かの取得、設定</param>
		/// <param name="oDrawingGroup">描画パーツを取得</param>
		/// <param name="oOrigin">描画開始位置</param>
		/// <param name="oOtherRect">アンチエイリアス調整用の描画矩形</param>
		/// <param name="oMargin">アンチエイリアス調整用の余白</param>
		/// <param name="nCharacterPitch">文字間隔を取得、設定</param>
		/// <param name="oFixedFontSize">指定幅で折り返す場合の横幅</param>
		/// <param name="oParam">文字整形に必要なデータ</param>
		/// <param name="oLastCharBound">直前に並べた文字の描画範囲</param>
		/// <param name="oLinePartTraceLogs">でバッグ画像の取得用のNew DrawLogs</param>
		/// <returns>整形した結果を返します。</returns>
		private static DrawingResult AlignGlyph(
			bool bIsFirstPartofLine,
			bool bIsLastPartofLine,
			DrawingGroup oDrawingGroup,
			Point oOrigin,
			Rect oOtherRect,
			Thickness oMargin,
			double nCharacterPitch,
			Size oFixedFontSize,
			TextDrawingParam oParam,
			ref Rect oLastCharBound,
			out List<TextDrawingTraceData> oLinePartTraceLogs)
		{
			// 描画領域
			Rect oStandardBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);
			// Rebuilds each glyph run from a FormattedText drawing with custom glyphs, spacing,
			// fixed cells and sideways glyphs. Other drawings are copied, adjusted or recursed.
			// oLastCharBound tracks the last placed character across calls.
			Rect oExtendedBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);
			oLinePartTraceLogs = new List<TextDrawingTraceData>();

			// 再文字列整形した DrawingGroup を作成
			DrawingGroup oResultDrawingGroup = new DrawingGroup();
			using (DrawingContext oResultContext = oResultDrawingGroup.Open())
			{
				//--------------------------------------------------------
				// GlyphRun
				//--------------------------------------------------------
				// GlyphRun に対してキャラクタ間隔を適用する
				for (int iDrawing = 0; iDrawing < oDrawingGroup.Children.Count; iDrawing++)
				{
					// Children are processed in order so glyph runs and decorations stay aligned
					// with each other.
					Drawing oDrawing = oDrawingGroup.Children[iDrawing];

					// GlyphRun の場合
					if (oDrawing is GlyphRunDrawing)
					{
						// Only GlyphRunDrawing is rebuilt. Other kinds are handled further down.
						var oDrawingGlyphRun = (oDrawing as GlyphRunDrawing).GlyphRun;

						//--------------------------------------------------------------------------------
						char[] chrs = oDrawingGlyphRun.Characters.ToArray();
						// A round trip through the encoding shows whether characters are multibyte
						// or unrepresentable.
						byte[] src = oParam.Encoding.GetBytes(chrs);
						string sCharacters = new string(chrs);
						string dst = oParam.Encoding.GetString(src);
						bool bIsVariationSelectorsEndChar = true;
						if (!string.IsNullOrEmpty(sCharacters))
						{
							// Empty or all-space runs keep their original glyphs. Any other text
							// has its glyphs looked up again from character codes.
							bIsVariationSelectorsEndChar =
							 string.IsNullOrEmpty(sCharacters.Trim(new char[] { ' ' }))
							 ? true
							 : false;
						}
						//
						// 文字列（文字変形をサポート）
						var oGlyphIndices = new List<ushort>();
						// Three parallel lists: glyph indices, UTF-16 to glyph cluster map, and
						// per-glyph byte width.
						var oCluterMap = new List<ushort>();
						var oClusterMapList = new List<int>();

						// 文字コードからグリフを取得し直す場合
						if (!bIsVariationSelectorsEndChar)
						{
							// グリフを格納する
							int i = 0;
							// Walks characters, joining surrogate pairs into one code point per
							// glyph.
							while (i < oDrawingGlyphRun.Characters.Count)
							{
								// 描画文字列
								var character = oDrawingGlyphRun.Characters[i];
								int codePoint = character;
								i++;

								var characters = new List<char> { character };

								// サロゲートペアの場合は次の文字を取得する
								bool isSurrogatePair = false;
								// A high surrogate takes the next unit. Only a valid pair becomes
								// one code point, and the pair stays as two units in the cluster
								// map.
								if (Char.IsSurrogate(character) && i < oDrawingGlyphRun.Characters.Count)
								{
									var nextChar = oDrawingGlyphRun.Characters[i];
									i++;

									isSurrogatePair = true;
									if (char.IsSurrogatePair(character, nextChar))
									{
										// 文字列データからGlyphに設定するUTF32を生成する
										codePoint = Char.ConvertToUtf32(character, nextChar);
									}

									// 文字列データへ格納しておく
									characters.Add(nextChar);
								}

								// 文字のコードからグリフを取得する
								ushort glyphIndex;

								bool bIsGetGlyph = false;
								// Glyph maps are read under the shared lock, like the rest of WPF
								// layout here.
								lock (m_oStaticSync)
								{
									bIsGetGlyph = oDrawingGlyphRun.GlyphTypeface.CharacterToGlyphMap.TryGetValue(codePoint, out glyphIndex);
								}

								if (bIsGetGlyph)
								{
									// グリフを入れる
									oGlyphIndices.Add(glyphIndex);

									// キャラ列
									oClusterMapList.Add(oParam.Encoding.GetByteCount(characters.ToArray()));

									// キャラクタマッピング
									var clusterIndex = (ushort)(oGlyphIndices.Count - 1);
									// Each UTF-16 unit maps to its glyph. A surrogate pair maps
									// both units to the same glyph.
									oCluterMap.Add(clusterIndex);
									// サロゲートペアの場合は１文字加算する
									if (isSurrogatePair)
									{
										// サロゲートペアの場合は自分自身を２回入れる
										oCluterMap.Add(clusterIndex);
									}
								}
								else
								{
									// グリフが無い場合は 0 で登録する
									oGlyphIndices.Add(0);

									// キャラ列
									oClusterMapList.Add(1);

									// キャラクタマッピング
									var clusterIndex = (ushort)(oGlyphIndices.Count - 1);
									oCluterMap.Add(clusterIndex);

									// サロゲートペアの場合は１文字加算する
									if (isSurrogatePair)
									{
										// A missing pair gets two zero glyphs, one per unit, so
										// the cluster map stays in step.
										oGlyphIndices.Add(0);
										oClusterMapList.Add(1);

										// サロゲートペアの場合は自分自身を２回入れる
										clusterIndex = (ushort)(oGlyphIndices.Count - 1);
										oCluterMap.Add(clusterIndex);
									}
								}
							}
						}
						else
						{
							// Spaces keep the original glyphs and cluster map, and each glyph
							// counts as one unit.
							foreach (ushort iGlyphIndex in oDrawingGlyphRun.GlyphIndices)
							{
								oGlyphIndices.Add(iGlyphIndex);
							}

							foreach (ushort iClusterMap in oDrawingGlyphRun.ClusterMap)
							{
								oCluterMap.Add(iClusterMap);
							}

							for (int i = 0; i < oGlyphIndices.Count; i++)
							{
								oClusterMapList.Add(1);
							}
						}
						//--------------------------------------------------------------------------------

						// 書式文字から文字幅を取得して、調整を行います
						Point oGlyphRunOrigin = oDrawingGlyphRun.BaselineOrigin;

						// Example: "abc" in a single-byte code page gives 3 bytes for 3 characters
						// and the same text back, so the result is false. "aあ" in a double-byte
						// page gives 3 bytes for 2 characters, so it is true.
						bool bIsFontProp = (src.Length != chrs.Length) || (sCharacters != dst);
						bool bUseSideway;
						// Printer fonts go sideways whenever requested. Other fonts go sideways
						// only for multibyte or unrepresentable text.
						if (oParam.IsPrinterFont)
						{
							bUseSideway = oParam.IsSideway;
						}
						else
						{
							bUseSideway = oParam.IsSideway && bIsFontProp;
						}

						IList<double> nGlyphRunAdvanceWidths;
						if (bUseSideway)
						{
							// 文字変形された文字は文字の高さと文字幅が反転するので、文字高さの配列を作っておく
							List<double> nCalcedGlyphRunAdvanceWidths = new List<double>();
							// Sideways glyphs advance by the em size, since height and width swap.
							for (int i = 0; i < oGlyphIndices.Count; i++)
							{
								nCalcedGlyphRunAdvanceWidths.Add(oDrawingGlyphRun.FontRenderingEmSize);
							}
							// 縦向きにした分の位置を調整する
							oGlyphRunOrigin.Y -=
								(oDrawingGlyphRun.GlyphTypeface.CapsHeight * oDrawingGlyphRun.FontRenderingEmSize / 2);
							// The baseline is raised by half the cap height so sideways glyphs sit
							// centered on the line.
							nGlyphRunAdvanceWidths = nCalcedGlyphRunAdvanceWidths;
						}
						else
						{
							//--------------------------------------------------------------------------------
							if (!bIsVariationSelectorsEndChar)
							{
								var lAdvanceWidths = new List<double>();
								foreach (ushort i in oGlyphIndices)
								{
									// Advances come from the typeface in em units times the em
									// size. A glyph with no advance adds 0.
									if (oDrawingGlyphRun.GlyphTypeface.AdvanceWidths.ContainsKey(i))
									{
										double nAdvanceWidths = oDrawingGlyphRun.GlyphTypeface.AdvanceWidths[i];
										lAdvanceWidths.Add(nAdvanceWidths * oDrawingGlyphRun.FontRenderingEmSize);
									}
									else
									{
										// 送り幅が無いグリフは 0 とする
										lAdvanceWidths.Add(0);
									}
								}
								nGlyphRunAdvanceWidths = lAdvanceWidths;
							}
							else
							{
								nGlyphRunAdvanceWidths = oDrawingGlyphRun.AdvanceWidths;
								var clusterMapList = new List<int>();
								for (int i = 0; i < nGlyphRunAdvanceWidths.Count; i++)
								{
									if (!oFixedFontSize.IsEmpty && oFixedFontSize.Width > 0)
									{
										// 文字を固定する値が入っている場合は、値を使う
										var nAdvanceWidthTemp = nGlyphRunAdvanceWidths[i];
										// A fixed cell counts wide glyphs as two units. Example:
										// cell 10 with advance 18 gives 2, and advance 14 gives 1.
										clusterMapList.Add(
											Math.Round(nAdvanceWidthTemp / oFixedFontSize.Width) > 1 ? 2 : 1);
									}
									else
									{
										// 文字を固定する値がない場合は、一文字としてカウントしておく
										clusterMapList.Add(1);
									}
								}
								oClusterMapList = clusterMapList;
							}
							//--------------------------------------------------------------------------------
						}

						// Per-glyph extra offsets are filled in the loop below.
						var nGlyphRunAdvanceOffsets = new double[nGlyphRunAdvanceWidths.Count];

						double nMarginTop = 0;
						var oGlyphRunPosition = new List<Point>();

						for (int i = 0; i < nGlyphRunAdvanceWidths.Count; i++)
						{
							//--------------------------------------------------------------------------------
							// 文字を突き合わせて表示するために、文字の幅分移動する
							double nOffsetPokeWidth;
							if (0 < oFixedFontSize.Width)
							{
								// Centers each glyph in its cell. Example: cell 10, 2 units,
								// advance 16 gives (20 − 16) / 2 = 2 of padding on each side.
								nOffsetPokeWidth =
									(((bUseSideway) ?
									(oFixedFontSize.Width) :
									(oFixedFontSize.Width * oClusterMapList[i])) - nGlyphRunAdvanceWidths[i]) / 2;
							}
							else
							{
								nOffsetPokeWidth = 0;
							}
							// Padding is added once before the glyph and once after it.
							nMarginTop += nOffsetPokeWidth;
							//--------------------------------------------------------------------------------

							double nAdvanceOffset = 0;
							// The first glyph of the first child gets no pitch. Space between
							// parts comes from DrawLineWithGlyphRun.
							if ((0 == iDrawing) && (0 == i))
							{
								// 最初の文字は間隔を調整しない
							}
							else
							{
								// 通常時は指定の文字間隔を元に次の開始位置を取得する
								nAdvanceOffset = nCharacterPitch;

								// アンチエイリアス表示の関係で文字が切れた場合は補正してオフセットを調整する
								if (oFixedFontSize.Width > 0)
								{
									// 文字固定の指定がある場合はそれを補正する
									double nOffsetPitch = oLastCharBound.Width + nCharacterPitch + nOffsetPokeWidth;
									// Overlap cannot exceed the previous character. Example: width
									// 6, pitch −10 and padding 0 give −4, so the offset becomes
									// −6.
									if (nOffsetPitch < 0)
									{
										// 文字の平均値 - 間隔幅で、間隔を０にする
										nAdvanceOffset -= nOffsetPitch;
									}
								}
								else
								{
									// 固定文字での文字幅の指定がない場合は自動で計算する
									double nOffsetPitch = oLastCharBound.Width + nCharacterPitch;
									if (nOffsetPitch < 0)
									{
										// 文字の平均値 - 間隔幅で、間隔を０にする
										nAdvanceOffset -= nOffsetPitch;
									}
								}
							}
							nGlyphRunAdvanceOffsets[i] = nAdvanceOffset;

							// 文字の描画位置
							Point oGlyphOffset = new Point(
								(nGlyphRunAdvanceOffsets.Sum() + nMarginTop),
								0);
							// GlyphOffsets are relative to each glyph's advance position. Example:
							// advance 6, pitch 2 and padding 2 put glyph 1 at 6 + 2 + 6 = 14,
							// inside its cell from 12 to 22.
							oGlyphRunPosition.Add(oGlyphOffset);

							// 文字の右側の余白分を加算する
							nMarginTop += nOffsetPokeWidth;

							// Advances the last-character box, which the next glyph and the next
							// part use for overlap checks.
							oLastCharBound.X = oLastCharBound.X + oLastCharBound.Width + nGlyphRunAdvanceOffsets[i] + 0;
							oLastCharBound.Y = oStandardBound.Top;
							oLastCharBound.Size = new Size(nGlyphRunAdvanceWidths[i], oDrawingGlyphRun.FontRenderingEmSize);
						}

						// 行頭に開始位置を付ける
						oGlyphRunOrigin.X = oStandardBound.Right;
						// The run starts at the current right edge of this part, and the part's
						// top is added.
						oGlyphRunOrigin.Y = oGlyphRunOrigin.Y + oStandardBound.Top;

						//--------------------------------------------------------------------------------
						if (bUseSideway)
						{
							// 元の文字フォントから縦書き用のグリフを取得して文字変形を調整する
							{
								string sFamilyName;

								// UI言語のフォント名を優先して取得する
								System.Globalization.CultureInfo oCultureInfo =
									System.Globalization.CultureInfo.GetCultureInfo(Manager.App.CultureName);

								// The UI culture's family name is tried first, then the first
								// available name.
								if (oDrawingGlyphRun.GlyphTypeface.FamilyNames.ContainsKey(oCultureInfo))
								{
									sFamilyName = oDrawingGlyphRun.GlyphTypeface.FamilyNames[oCultureInfo];
								}
								else
								{
									// 最初のフォント名を取得する
									sFamilyName = oDrawingGlyphRun.GlyphTypeface.FamilyNames.FirstOrDefault().Value;
								}

								// フォント情報をキャッシュする
								if (null == m_oCacheFontInfo
									|| m_sCacheFontPath != oDrawingGlyphRun.GlyphTypeface.FontUri.LocalPath)
								{
									// A single static entry keyed by font file path. A new path
									// replaces it, so text that alternates fonts reloads each
									// time.
									m_oCacheFontInfo =
										OpenTypeFontInfo.GetInfo(
											oDrawingGlyphRun.GlyphTypeface.FontUri.LocalPath,
											true);
									m_sCacheFontPath = oDrawingGlyphRun.GlyphTypeface.FontUri.LocalPath;
								}

								// 一致するフォント名があるか
								if (m_oCacheFontInfo != null)
								{
									// Matches the full family name first, then the family name.
									OpenTypeFontInfo oFontInfo = m_oCacheFontInfo.FirstOrDefault(
										(oElement) => { return oElement.FullFamilyName == sFamilyName; });

									if (oFontInfo == null)
									{
										// ないならファミリー名で検索
										oFontInfo = m_oCacheFontInfo.FirstOrDefault(
											(oElement) => { return oElement.FamilyName == sFamilyName; });
									}

									// 一致するフォントが見つかれば
									if (oFontInfo != null
										&& oFontInfo.VirticalConvertList != null)
									{
										// Each glyph with a vertical form is replaced by it.
										for (int i = 0; i < oGlyphIndices.Count; i++)
										{
											ushort glyphIndex = oGlyphIndices[i];
											if (oFontInfo.VirticalConvertList.ContainsKey(glyphIndex))
											{
												oGlyphIndices[i] = oFontInfo.VirticalConvertList[glyphIndex];
											}
										}
									}
								}
							}
						}

						// 印刷イメージの作成する
						var oWorkDrawingGlyphRun = new GlyphRun(
							oDrawingGlyphRun.GlyphTypeface,
							oDrawingGlyphRun.BidiLevel,
							bUseSideway,
							oDrawingGlyphRun.FontRenderingEmSize,
							oGlyphIndices,
							oGlyphRunOrigin,
							nGlyphRunAdvanceWidths,
							oGlyphRunPosition,
							oDrawingGlyphRun.Characters,
							oDrawingGlyphRun.DeviceFontName,
							oCluterMap,
							oDrawingGlyphRun.CaretStops,
							oDrawingGlyphRun.Language);

						//--------------------------------------------------------------------------------

						// 描画する
						oResultContext.DrawGlyphRun(oParam.Foreground, oWorkDrawingGlyphRun);

						// 描画ログを加算する
						if (oParam.IsTraceRendering)
						{
							TextDrawingTraceData oTextDrawingTraceData =
								CreateTextDrawingTraceData(oStandardBound.TopRight, sCharacters, oParam, oWorkDrawingGlyphRun);
							oLinePartTraceLogs.Add(oTextDrawingTraceData);
						}

						// 描画されている結果を取得する
						Rect oBoundingRect = oWorkDrawingGlyphRun.ComputeAlignmentBox();

						// The rebuilt run, with new glyphs, advances and offsets, has just been
						// drawn in Foreground. Its alignment and ink boxes now give the bounds.
						Rect oInkBoundRect = oWorkDrawingGlyphRun.ComputeInkBoundingBox();

						// 文字を固定するサイズが入っている場合
						if (0 < oFixedFontSize.Width)
						{
							// 変形文字の場合は文字数で、それ以外はキャラ列で文字幅を計算する
							double nCalcedSumOffsetWidth1 =
								(bUseSideway) ?
								oFixedFontSize.Width * oClusterMapList.Count :
								oFixedFontSize.Width * oClusterMapList.Sum();
							// Fixed cells make width exact. Example: cell 10, units [1, 2] and
							// offsets [0, 2] give 30 + 2 = 32.
							double nCalcedSumOffsetWidth2 = nGlyphRunAdvanceOffsets.Sum();
							double nCalcedSumOffsetWidth = nCalcedSumOffsetWidth1 + nCalcedSumOffsetWidth2;

							// 文字固定時は描画文字列サイズは決まっているのでそれを使う
							oStandardBound.Width = Math.Max((oStandardBound.Width + nCalcedSumOffsetWidth), 0);
							oExtendedBound.Width = Math.Max((oExtendedBound.Width + nCalcedSumOffsetWidth), 0);
						}
						else
						{
							// 文字固定ではない場合は自動で描画文字列サイズを計算する
							oStandardBound.Width =
								Math.Max(
									(oStandardBound.Width +
									oBoundingRect.Width +
									nGlyphRunAdvanceOffsets.Sum()),
									0);

							// インクの描画範囲の幅を求める
							double nInkBoundWidth;
							// An empty ink box reports infinite values and is treated as zero
							// width.
							if (double.IsInfinity(oInkBoundRect.Width) || double.IsInfinity(oInkBoundRect.X))
							{
								nInkBoundWidth = 0;
							}
							else
							{
								// 対象側の判定処理
								nInkBoundWidth =
									Math.Max(
										(oInkBoundRect.Width + (oInkBoundRect.X - oBoundingRect.X)),
										0);
							}

							// Extended width is the larger of layout width and ink width.
							double nProportion = 1; // オフセット
							oExtendedBound.Width =
								Math.Max(
									(oStandardBound.Width * nProportion),
									(nInkBoundWidth * nProportion));

							// 最初と最後の文字は、オフセットの値を調整して、印刷上の文字列幅を修正する
							int nDrawingTextLength =
								oDrawingGroup.Children.OfType<GlyphRunDrawing>().Count();
							// Only the first and last runs of a multi-run part get their ink
							// overflow added.
							if (1 < nDrawingTextLength)
							{
								if (iDrawing == 0
									|| (iDrawing == (nDrawingTextLength - 1)))
								{
									// Pitch after the first glyph counts as used width, so only
									// real ink beyond the layout is added.
									double nInkBoundUsedWidth = oBoundingRect.Width;
									if (nCharacterPitch != 0
										&& 1 < nGlyphRunAdvanceOffsets.Length)
									{
										nInkBoundUsedWidth += nGlyphRunAdvanceOffsets.Skip(1).Sum();
									}

									// インクの描画幅が文字幅を超えている場合は補正する
									double nCalcedInkBoundOffsetWidth = oInkBoundRect.Width - nInkBoundUsedWidth;
									// Only positive overflow widens the bounds.
									if (0 < nCalcedInkBoundOffsetWidth)
									{
										oExtendedBound.Width =
											Math.Max((oExtendedBound.Width + nCalcedInkBoundOffsetWidth), 0);
									}
								}
							}
						}

						// 高さを取得する
						oStandardBound.Height = Math.Max(oStandardBound.Height, oBoundingRect.Height);

						// Ink below the layout box raises the extended height.
						double nCalcedInkBoundOffsetHeight;
						if (double.IsInfinity(oInkBoundRect.Height) || double.IsInfinity(oInkBoundRect.Y))
						{
							nCalcedInkBoundOffsetHeight = 0;
						}
						else
						{
							nCalcedInkBoundOffsetHeight =
									Math.Max(
										(oInkBoundRect.Height + (oInkBoundRect.Y - oBoundingRect.Y)),
										0);
						}
						// Extended height is never less than layout height.
						oExtendedBound.Height = Math.Max(oStandardBound.Height, nCalcedInkBoundOffsetHeight);
					}
					else if (oDrawing is ImageDrawing)
					{
						// イメージをそのサイズで出力する
						var oImageDrawing = oDrawing as ImageDrawing;

						// Drawing 情報取得
						oResultContext.DrawDrawing(oImageDrawing);

						// ２文字目以降の場合は文字の末尾に追加する
						oStandardBound.Width = Math.Max(oStandardBound.Width + oImageDrawing.Bounds.Width, 0);
						// Images are appended to the right. Their height is added, not maximized.
						oExtendedBound.Width = Math.Max(oExtendedBound.Width + oImageDrawing.Bounds.Width, 0);

						// 高さも同じようにする
						oStandardBound.Height = Math.Max(oStandardBound.Height + oImageDrawing.Bounds.Height, 0);
						oExtendedBound.Height = Math.Max(oExtendedBound.Height + oImageDrawing.Bounds.Height, 0);
					}
					else if (oDrawing is DrawingGroup)
					{
						// 再帰処理で描画する
						DrawingResult oResult =
							AlignGlyph(
								bIsFirstPartofLine,
								bIsLastPartofLine,
								(DrawingGroup)oDrawing,
								oOrigin,
								oStandardBound,
								oMargin,
								nCharacterPitch,
								oFixedFontSize,
								oParam,
								ref oLastCharBound,
								out List<TextDrawingTraceData> oLineTraceLogsWk);

						// 新しい Drawing を出力します
						oResultContext.DrawDrawing(oResult.DrawingGroup);

						// Nested groups recurse with the current bounds as oOtherRect, and their
						// results are merged.
						oStandardBound.Union(oResult.StandardBound);
						oExtendedBound.Union(oResult.ExtendedBound);

						// 再描画ログ、あるいは描画ログを加算する
						oLinePartTraceLogs.AddRange(oLineTraceLogsWk);
					}
					// GeometryDrawing の場合
					else if (oDrawing is GeometryDrawing)
					{
						// 枠線情報なので、長さを変更する
						var oGeometryDrawing = oDrawing as GeometryDrawing;

						// Rectangles are resized to the new layout. Other geometry is drawn
						// unchanged.
						var oBoundGeometory = oGeometryDrawing.Geometry as RectangleGeometry;

						// 矩形以外はそのまま描画する
						if (null == oBoundGeometory)
						{
							oResultContext.DrawDrawing(oDrawing);
						}
						else
						{
							// 元の矩形を取得しておく
							Rect oCurrentRect = oBoundGeometory.Rect;
							// 描画位置を原点に変更する
							oCurrentRect.X = oOrigin.X;

							// 印刷上、左マージンの計算をする
							if (0 < oMargin.Left)
							{
								// A positive left margin extends the rectangle left over the
								// inter-part gap.
								oCurrentRect.X -= oMargin.Left;
							}

							// Yオフセットで補正
							oCurrentRect.Y = oCurrentRect.Y + oOrigin.Y;

							// 長方形の最大の長さを出力する
							oCurrentRect.Width =
								Math.Max(oExtendedBound.Width, oOtherRect.Width)
								+ oMargin.Right;

							if (0 < oMargin.Left)
							{
								oCurrentRect.Width = oCurrentRect.Width + oMargin.Left;
							}
							// A rectangle past oOtherRect's right edge is trimmed so its right
							// edge lands on it. The width never goes below zero.
							if (oOtherRect.Right < oCurrentRect.Right)
							{
								double nExpandWidth = oCurrentRect.Width - (oCurrentRect.Right - oOtherRect.Right);
								if (nExpandWidth < 0)
								{
									nExpandWidth = 0;
								}
								oCurrentRect.Width = nExpandWidth;
							}

							// Drawn with the original brush and pen.
							var oRectangleGeometory = new RectangleGeometry(oCurrentRect);

							// 調整した矩形を描画する
							oResultContext.DrawGeometry(
								oGeometryDrawing.Brush,
								oGeometryDrawing.Pen,
								oRectangleGeometory);
						}
					}
					// それ以外の場合
					else
					{
						// 描画する
						oResultContext.DrawDrawing(oDrawing);
					}
				}
			}

			// 左側のマージンを考慮した領域にする
			Rect oBoundCalcedCalcedMarginLeft = oStandardBound;
			// Zero-width results get no margin. Otherwise the left margin is added. Example: X 20,
			// width 30, margin 2 give X 18, width 32.
			if (0 != oBoundCalcedCalcedMarginLeft.Width)
			{
				oBoundCalcedCalcedMarginLeft.X -= oMargin.Left;
				oBoundCalcedCalcedMarginLeft.Width =
					Math.Max((oBoundCalcedCalcedMarginLeft.Width + oMargin.Left + oMargin.Right), 0);
			}

			if (0 != oBoundCalcedCalcedMarginLeft.Height)
			{
				oBoundCalcedCalcedMarginLeft.Y = oBoundCalcedCalcedMarginLeft.Y - oMargin.Top;
				oBoundCalcedCalcedMarginLeft.Height =
					oBoundCalcedCalcedMarginLeft.Height + oMargin.Top + oMargin.Bottom;
			}

			// UpまたはRightのマージンを考慮した領域にする
			Rect oExBoundCalcedCalcedMarginUpOrRight = oExtendedBound;

			// Extended bounds get the same margin, so both bounds include the gap before the part.
			if (0 != oExBoundCalcedCalcedMarginUpOrRight.Width)
			{
				oExBoundCalcedCalcedMarginUpOrRight.X -= oMargin.Left;
				oExBoundCalcedCalcedMarginUpOrRight.Width =
					Math.Max(
						(oExBoundCalcedCalcedMarginUpOrRight.Width + oMargin.Left + oMargin.Right),
						0);
			}

			if (0 != oExBoundCalcedCalcedMarginUpOrRight.Height)
			{
				oExBoundCalcedCalcedMarginUpOrRight.Y = oExBoundCalcedCalcedMarginUpOrRight.Y - oMargin.Top;
				oExBoundCalcedCalcedMarginUpOrRight.Height =
					oExBoundCalcedCalcedMarginUpOrRight.Height + oMargin.Top + oMargin.Bottom;
			}

			// 文字整形されたGlyphRunを再整形してDrawingGroupにして返送する
			return new DrawingResult
			{
				DrawingGroup = oResultDrawingGroup,
				StandardBound = oBoundCalcedCalcedMarginLeft,
				ExtendedBound = oExBoundCalcedCalcedMarginUpOrRight
			};
		}

		/// <summary>
		/// GlyphRun の描画ログを作成します。
		/// </summary>
		/// <param name="oOffset">描画位置</param>
		/// <param name="Text">描画文字列</param>
		/// <param name="oParam">描画に必須なコンテキスト</param>
		/// <param name="oGlyphRun">描画した GlyphRun</param>
		private static TextDrawingTraceData CreateTextDrawingTraceData(
			Point oOffset,
			string Text,
			TextDrawingParam oParam,
			GlyphRun oGlyphRun)
		{
			// Glyph arrays are copied into new arrays, so the log stores the indices, offsets and
			// advances that were drawn.
			TextDrawingTraceData oTextDrawingTraceData = new TextDrawingTraceData(oOffset, Text, oParam);
			oTextDrawingTraceData.GlyphIndices = new ushort[oGlyphRun.GlyphIndices.Count];
			oTextDrawingTraceData.GlyphOffsets = new Point[oGlyphRun.GlyphOffsets.Count];
			oTextDrawingTraceData.AdvanceWidths = new double[oGlyphRun.AdvanceWidths.Count];

			oGlyphRun.GlyphIndices.CopyTo(oTextDrawingTraceData.GlyphIndices, 0);
			oGlyphRun.GlyphOffsets.CopyTo(oTextDrawingTraceData.GlyphOffsets, 0);
			oGlyphRun.AdvanceWidths.CopyTo(oTextDrawingTraceData.AdvanceWidths, 0);

			return oTextDrawingTraceData;
		}

		/// <summary>
		/// 書体から文字の平均の大きさを取得
		/// </summary>
		/// <param name="sFontFamilySource">書体名を取得、設定</param>
		/// <param name="nFontSize">文字サイズ</param>
		/// <param name="oFontStyle">文字のスタイル</param>
		/// <param name="oFontWeight">文字の太さ</param>
		/// <param name="bUnderlineSpecified">下線の指定を取得、設定</param>
		/// <param name="bStrikeThroughSpecified">打消し線の指定を取得、設定</param>
		/// <param name="logFontCharSet">GDIの文字コードセットを取得、設定</param>
		/// <param name="isDrawGDI">GDI描画か取得、設定</param>
		/// <param name="oLogFont">GDIのフォントを取得、設定</param>
		/// <param name="baseFontHeight">文字高さ補正の基準となる文字高さ</param>
		/// <param name="mlproCompatible">MLPROで作成したLabelBoxか</param>
		/// <param name="headDensity">プリンタのdot/mm</param>
		/// <returns>Drawing size</returns>
		private static Size GetCharacterAverageSize(
			string sFontFamilySource,
			double nFontSize,
			FontStyle oFontStyle,
			FontWeight oFontWeight,
			bool bUnderlineSpecified,
			bool bStrikeThroughSpecified,
			Win32APIs.GDI32.LogFontCharSet logFontCharSet,
			bool isDrawGDI,
			Win32APIs.GDI32.LOGFONT oLogFont,
			double baseFontHeight,
			bool mlproCompatible,
			double headDensity)
		{
			// GDI uses the LOGFONT. WPF builds a font from settings and reads its metrics.
			if (isDrawGDI)
			{
				return GetCharacterAverageSizeGDI(oLogFont, baseFontHeight, mlproCompatible, headDensity);
			}
			else
			{
				Win32APIs.GDI32.TEXTMETRIC oTm;
				// Pixels become points, times 10. Example: FontSize 16 gives 12 pt and 120.
				float nSize = (float)((nFontSize * 72d / 96d) * 10.0);
				using (System.Drawing.Font oFont = FontService.GetDrawingFont(
					sFontFamilySource,
					nSize,
					System.Drawing.GraphicsUnit.Point,
					oFontStyle,
					oFontWeight,
					bUnderlineSpecified,
					bStrikeThroughSpecified,
					logFontCharSet))
				{
					oTm = FontService.GetTextMetrics(oFont, isDrawGDI);
				}

				return FontService.GetCharacterAverageSize(oTm);
			}
		}

		/// <summary>
		/// GDIフォントの文字の平均の大きさを取得
		/// </summary>
		/// <param name="oLogFont">描画に使用する GDI のフォント</param>
		/// <param name="baseFontHeight">文字幅補正の基準となる文字高さ</param>
		/// <returns></returns>
		private static Size GetCharacterAverageSizeGDI(Win32APIs.GDI32.LOGFONT oLogFont, double baseFontHeight, bool mlproCompatible, double headDensity)
		{
			// Works on a clone so the caller's LOGFONT stays unchanged.
			Win32APIs.GDI32.LOGFONT oLogTempFont = FontService.CloneLogFont(oLogFont);

			// 縦倍率補正は同じ割合でやるのか
			Win32APIs.GDI32.LOGFONT oLogFontCorrect = oLogTempFont;
			// The height correction passes the density signed by MLPROCompatible.
			oLogFontCorrect.lfHeight = (FontService.GetPrinterFontSizeGDI(oLogFontCorrect.lfHeight, baseFontHeight, mlproCompatible ? headDensity : -headDensity) * 10);
			// 横倍率補正は縦を使ったら、同じ割合
			oLogTempFont.lfWidth = 0;

			// Width 0 lets the font use its natural width, so the average does not include
			// stretching.
			return FontService.GetCharacterAverageSize(FontService.GetTextMetricsGDI(oLogTempFont));
		}

		/// <summary>
		/// 文字の幅と高さの比を取得
		/// </summary>
		/// <param name="bIsPrinterFont">プリンタフォントか</param>
		/// <param name="sFontFamilySource">書体名</param>
		/// <param name="nFontSize">文字サイズ</param>
		/// <param name="oFontStyle">文字のスタイル</param>
		/// <param name="oFontWeight">文字の太さ</param>
		/// <param name="bUnderlineSpecified">下線の指定を取得、設定</param>
		/// <param name="bStrikeThroughSpecified">打消し線の指定を取得、設定</param>
		/// <param name="logFontCharSet">GDIの文字コードセットを取得、設定</param>
		/// <param name="nFontWidth">文字幅</param>
		/// <param name="nFontWidthMultiple">文字の幅の倍率</param>
		/// <param name="nFontHeightMultiple">文字の高さの倍率</param>
		/// <param name="isDrawGDI">GDI描画か取得、設定</param>
		/// <param name="oLogFont">GDIのフォントを取得、設定</param>
		/// <param name="baseFontWidth">文字幅補正の基準となる文字幅</param>
		/// <param name="baseFontHeight">文字高さ補正の基準となる文字高さ</param>
		/// <returns>文字の幅と高さの比を返します</returns>
		private static double GetFontProp(
			bool bIsPrinterFont,
			string sFontFamilySource,
			double nFontSize,
			FontStyle oFontStyle,
			FontWeight oFontWeight,
			bool bUnderlineSpecified,
			bool bStrikeThroughSpecified,
			Win32APIs.GDI32.LogFontCharSet logFontCharSet,
			double nFontWidth,
			double nFontWidthMultiple,
			double nFontHeightMultiple,
			bool isDrawGDI,
			Win32APIs.GDI32.LOGFONT oLogFont,
			double baseFontWidth,
			double baseFontHeight,
			bool mlproCompatible,
			double headDensity)
		{
			// 文字の幅と高さの比
			double nCalcedFontProp = 1.0;
			// 文字幅の指定がない場合は倍率の比とする
			if (bIsPrinterFont || nFontWidth == 0)
			{
				// Without a width, FontProp is the ratio of multiples. Example: 2 / 1 = 2.
				nCalcedFontProp = (nFontWidthMultiple / nFontHeightMultiple);
			}
			else
			{
				// 文字の平均の大きさから比率を求める
				Size oCharacterAverageSize =
					GetCharacterAverageSize(sFontFamilySource, nFontSize, oFontStyle, oFontWeight,
					bUnderlineSpecified, bStrikeThroughSpecified, logFontCharSet,
					isDrawGDI, oLogFont, baseFontHeight, mlproCompatible, headDensity);
				// Example: FontWidth 8, average width 10, average height 20, FontSize 20 give 8 /
				// 10 × 20 / 20 = 0.8.
				nCalcedFontProp = nFontWidth / oCharacterAverageSize.Width
					* (oCharacterAverageSize.Height / nFontSize);
				// GDI描画の場合は基準の文字幅、文字高さから求める
				if (isDrawGDI)
				{
					// Example: base width 12, average width 10, average height 24, base height 24
					// give 1.2.
					nCalcedFontProp = baseFontWidth  / oCharacterAverageSize.Width
						* (oCharacterAverageSize.Height / baseFontHeight);
				}
			}
			return nCalcedFontProp;
		}

		/// <summary>
		/// Draw offset
		/// </summary>
		/// <param name="oFormattedText">Formatted text type.</param>
		/// <param name="oDrawingOrigin">描画開始文字座標</param>
		private static void SetOffsetDrawingTextPoint(FormattedText oFormattedText, ref Point oDrawingOrigin)
		{
			// Only negative overhang shifts the origin right, by its magnitude, so ink is not
			// clipped at the left.
			double nOverhangLeading = oFormattedText.OverhangLeading;
			if (nOverhangLeading < 0)
			{
				oDrawingOrigin.Offset(Math.Abs(nOverhangLeading), 0);
			}
		}

		/// <summary>
		/// 文字整形せずに印刷文字列幅等を取得する
		/// </summary>
		/// <param name="oFormattedText"></param>
		/// <param name="bIsIncludeOverhangLeading">左側のはみ出しを含めるか</param>
		/// <param name="bIsIncudeOverhangTrailing">右側のはみ出しを含めるか</param>
		/// <param name="bIsActualRederingSize">文字の比率を適用するか</param>
		/// <param name="nFontProp">文字の幅と高さの比</param>
		/// <returns>印刷文字列幅等を返します</returns>
		private static Size GetTextSizeWithoutAlignGlyph(
			FormattedText oFormattedText,
			bool bIsIncludeOverhangLeading,
			bool bIsIncudeOverhangTrailing,
			bool bIsActualRederingSize,
			double nFontProp)
		{
			// 通常のWindows文字列幅を取得
			double nWidth = oFormattedText.WidthIncludingTrailingWhitespace;
			// Width includes trailing spaces. FontProp and overhangs are applied only when
			// requested.
			double nHeight = oFormattedText.Height;

			// 文字の比率を適用する
			if (bIsActualRederingSize)
			{
				nWidth *= nFontProp;
			}

			Size oSize = new Size(nWidth, nHeight);

			// 左側のはみ出しを加算する
			if (bIsIncludeOverhangLeading)
			{
				oSize.Width += GetOverhangLeading(oFormattedText);
			}

			// 右側のはみ出しを加算する
			if (bIsIncudeOverhangTrailing)
			{
				oSize.Width += GetOverhangTrailing(oFormattedText);
			}

			return oSize;
		}

		/// <summary>
		/// Margin判定
		/// </summary>
		/// <param name="oFormattedText">Formatted text type.</param>
		/// <returns>左側のはみ出し幅を返します。</returns>
		private static double GetOverhangLeading(FormattedText oFormattedText)
		{
			// Format of text.
			double nResult = 0;

			// Negative overhang means ink before the start. Example: −1.5 gives 1.5, and 0.8 gives
			// 0.
			double nOverhangLeading = oFormattedText.OverhangLeading;
			if (nOverhangLeading < 0)
			{
				nResult += Math.Abs(nOverhangLeading);
			}

			return nResult;
		}

		/// <summary>
		///  Margin判定
		/// </summary>
		/// <param name="oFormattedText">FormattedText型</param>
		/// <returns></returns>
		private static double GetOverhangTrailing(FormattedText oFormattedText)
		{
			// Format of text.
			double nResult = 0;

			// Same rule at the right edge: only ink past the end counts.
			double nOverhangTrailing = oFormattedText.OverhangTrailing;
			if (nOverhangTrailing < 0)
			{
				nResult += Math.Abs(nOverhangTrailing);
			}

			return nResult;
		}

		/// <summary> 
		/// 描画結果を格納する型。
		/// </summary>
		private struct DrawingResult
		{
			/// <summary>
			/// 描画グループ
			/// </summary>
			public DrawingGroup DrawingGroup;

			/// <summary>
			/// 標準の描画範囲
			/// </summary>
			public Rect StandardBound;

			/// <summary>
			/// 返り引き数用の描画範囲
			/// </summary>
			public Rect ExtendedBound;
		}

        /// <summary>
        /// TextUpdated
        /// </summary>
        public event EventHandler TextUpdated;
		#endregion
	}
}
