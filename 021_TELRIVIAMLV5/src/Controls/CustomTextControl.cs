/*
 * Turns a text string and many layout options into a WPF DrawingGroup, or into a GDI bitmap,
 * either as a live control or through static entry points that take a TextDrawingParam. The text
 * is first split into lines: tags are parsed, newlines are kept or removed, and lines are broken
 * by byte count or by width. Each break point is narrowed in three steps, from an
 * average-character estimate to approximate widths and then to full layout sizes. Each line is
 * then drawn glyph by glyph, with rebuilt GlyphRuns that carry character pitch, fixed cells and
 * vertical forms, or as whole FormattedText parts. Lines are stacked, aligned and clipped to an
 * optional area, and an optional repeat draw compares rendered pixels to check that the output is
 * stable.
 */
using DalleTro.FontInfo;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Win32APIs;
using static TELRIVIA.MLV5.Win32APIs.GDI32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LOGFONT = TELRIVIA.MLV5.Win32APIs.GDI32.LOGFONT;


namespace TELRIVIA.MLV5.Controls {
    /// <summary>
    /// Measure and render share one cache. MeasureOverride builds the drawing and stores it,
    /// OnRender draws what is cached, and every layout setter clears the cache before calling
    /// InvalidateMeasure. The nested DrawingResult struct pairs a drawing with two bounds.
    /// StandardBound follows advance and alignment boxes, and ExtendedBound also takes in ink that
    /// hangs outside them. CreateDrawing and CreateDrawingGDI finish by setting both bounds to the
    /// final clip rect.
    /// </summary>
    public class CustomTextControl : Control {

        /// <summary>
        /// 描画結果
        /// </summary>
        private struct DrawingResult {
            /// <summary>
            /// 描画結果
            /// </summary>
            public DrawingGroup DrawingGroup;

            /// <summary>
            /// 描画結果の矩形
            /// </summary>
            public Rect StandardBound;

            /// <summary>
            /// 描画結果の矩形
            /// </summary>
            public Rect ExtendedBound;
        }
        /// <summary>
        /// One static lock shared by all instances. CreateDrawing holds it around the whole WPF
        /// drawing pass, and AlignGlyph takes it again around glyph map lookups. Monitor locks are
        /// reentrant, so the nested lock on the same thread does not block. On the paths shown, the
        /// static font-info cache at the end of the class is only reached while CreateDrawing holds
        /// this lock.
        /// </summary>
        private static object m_oStaticSync = new object();

        /// <summary>
        /// 描画結果のキャッシュ
        /// </summary>
        private DrawingGroup m_oDrawingGroup;

        /// <summary>
        /// 文字列が描画された時に発生します
        /// </summary>
        public event EventHandler TextUpdated;


        /// <summary>
        /// 例外を処理するか
        /// </summary>
        public bool IsHandleException { get; set; }

        /// <summary>
        /// 描画トレースをするか
        /// </summary>
        public bool IsTraceRendering { get; set; }


        /// <summary>
        /// 表示する文字列
        /// </summary>
        public string UserText {
            get {
                return m_sUserText;
            }
            // Setting the text drops the cached drawing and invalidates measure, so
            // MeasureOverride finds a null cache and rebuilds through GetDrawing. The other layout
            // setters repeat the same two steps. A new layout property needs both steps, because
            // GetDrawing returns any non-null cache unchanged.
            set {
                m_sUserText = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// Starts with a short non-empty sample string. Null or empty text makes PreProcessText
        /// return an empty line set.
        /// </summary>
        private string m_sUserText = "文字";

        /// <summary>
        /// FontFamilyのSource
        /// </summary>
        public string FontFamilySource { get; set; }

        /// <summary>
        /// Win32FontName DBから取ってきた文字列
        /// </summary>
        public string Win32FamilyName { get; set; }


        /// <summary>
        /// プリンタフォントか
        /// </summary>
        public bool IsPrinterFont { get; set; }

        /// <summary>
        /// プリンタ2バイトフォントか
        /// </summary>
        /// <remarks>
        /// カタカナ文字のプロポーショナルを描画する時に使用します。
        /// </remarks>
        public bool IsMultiBytePrinterFont { get; set; }

        /// <summary>
        /// 描画拡張ライブラリの使用フラグ
        /// </summary>
        public bool IsDrawGDI { get; set; }

        /// <summary>
        /// GDILogFont情報
        /// </summary>
        public LOGFONT GdiLogfont { get; set; }


        /// <summary>
        /// フォールバックフォント
        /// </summary>
        public FontFamily FallbackFont {
            get {
                return m_oFallbackFont;
            }
            set {
                m_oFallbackFont = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        private FontFamily m_oFallbackFont;

        /// <summary>
        /// 文字の幅
        /// </summary>
        public double FontWidth {
            get {
                return m_nFontWidth;
            }
            set {
                m_nFontWidth = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// Zero means the font's own character width. GetFontProp then uses only the width and
        /// height multiples, and the line-break estimates use the average character width instead
        /// of scaling FontWidth.
        /// </summary>
        private double m_nFontWidth;

        /// <summary>
        /// 文字幅倍率
        /// </summary>
        public double FontWidthMultiple {
            get {
                return m_nFontWidthMultiple;
            }
            set {
                m_nFontWidthMultiple = value;
            }
        }
        private double m_nFontWidthMultiple = 1.0;

        /// <summary>
        /// 文字高さ倍率
        /// </summary>
        public double FontHeightMultiple {
            get {
                return m_nFontHeightMultiple;
            }
            set {
                m_nFontHeightMultiple = value;
            }
        }
        private double m_nFontHeightMultiple = 1.0;

        /// <summary>
        /// 文字詰め
        /// </summary>
        public double FontProp {
            get {
                // Recomputed on every read from the current fields and never cached.
                // CreateTextDrawingParam copies it into the parameter, and the static entry points
                // recompute it on the parameter before drawing. It becomes the horizontal scale of
                // the drawing transform, or the vertical scale for sideways printer fonts.
                return GetFontProp(IsPrinterFont, FontFamilySource, FontSize, FontStyle, FontWeight, m_bUnderlineSpecified, m_bStrikethroughSpecified, m_eGdiCharSet, m_nFontWidth, m_nFontWidthMultiple, m_nFontHeightMultiple, IsDrawGDI, GdiLogfont, BaseFontWidth, BaseFontHeight, MLPROCompatible, PrinterDeviceDpm);
            }
        }

        /// <summary>
        /// フォントの固定
        /// </summary>
        public bool IsFontSizeFixed {
            get {
                return m_bIsFontSizeFixed;
            }
            set {
                m_bIsFontSizeFixed = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        private bool m_bIsFontSizeFixed;

        /// <summary>
        /// 縦書き
        /// </summary>
        public bool IsSideway {
            get {
                return m_bIsSideway;
            }
            set {
                m_bIsSideway = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// Sideways layout changes several steps. For printer fonts it moves the FontProp scale to
        /// the Y axis and swaps the fixed cell. ParseInlinePart splits text into runs of equal byte
        /// width, and AlignGlyph gives those runs one-em advances and vertical glyph forms.
        /// </summary>
        private bool m_bIsSideway;

        /// <summary>
        /// 下線
        /// </summary>
        public bool UnderlineSpecified {
            get {
                return m_bUnderlineSpecified;
            }
            set {
                m_bUnderlineSpecified = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        private bool m_bUnderlineSpecified;

        /// <summary>
        /// 取り消し線
        /// </summary>
        public bool StrikeThroughSpecified {
            get {
                return m_bStrikethroughSpecified;
            }
            set {
                m_bStrikethroughSpecified = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        private bool m_bStrikethroughSpecified;

        /// <summary>
        /// 改行
        /// </summary>
        public bool IsBreakLine {
            get {
                return m_bIsBreakLine;
            }
            set {
                m_bIsBreakLine = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// When this and CharacterWrap are both false, PreProcessText strips every newline. The
        /// text then becomes one line, and no width or byte wrapping runs.
        /// </summary>
        private bool m_bIsBreakLine;

        /// <summary>
        /// シャープ
        /// </summary>
        public bool IsSharp {
            get {
                return m_bIsSharp;
            }
            set {
                m_bIsSharp = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        private bool m_bIsSharp;

        /// <summary>
        /// 合字
        /// </summary>
        public bool IsLigature {
            get {
                return m_bIsLigature;
            }
            set {
                m_bIsLigature = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        private bool m_bIsLigature;

        /// <summary>
        /// 右書き
        /// </summary>
        public bool IsRightToLeft {
            get {
                return m_bIsRightToLeft;
            }
            set {
                m_bIsRightToLeft = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        private bool m_bIsRightToLeft;

        /// <summary>
        /// DPIの調整
        /// </summary>
        public bool IsDpiAwareness {
            get {
                return m_bIsDpiAwareness;
            }
            set {
                m_bIsDpiAwareness = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        private bool m_bIsDpiAwareness;

        /// <summary>
        /// 印刷用の文字コード
        /// </summary>
        public LogFontCharSet GdiCharSet {
            get {
                return m_eGdiCharSet;
            }
            set {
                m_eGdiCharSet = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// DEFAULT_CHARSET is the GDI value for the default character set. It is passed on to the
        /// System.Drawing font that supplies average character metrics.
        /// </summary>
        private LogFontCharSet m_eGdiCharSet = LogFontCharSet.DEFAULT_CHARSET;

        /// <summary>
        /// 文字で折り返す
        /// </summary>
        public bool CharacterWrap {
            get {
                return m_bCharacterWrap;
            }
            set {
                m_bCharacterWrap = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// Character wrap also turns on line processing. It makes SpecifiedSize.Width a forced wrap
        /// width, or the smaller of it and LineBreakWidth when both are set.
        /// </summary>
        private bool m_bCharacterWrap;

        /// <summary>
        /// ターゲットの文字内に収める
        /// </summary>
        public bool ScaleToFit {
            get {
                return m_bScaleToFit;
            }
            set {
                m_bScaleToFit = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// Takes effect only when both SpecifiedSize dimensions are positive. GetDrawing then
        /// stretches the natural drawing independently in X and Y to fill that size.
        /// </summary>
        private bool m_bScaleToFit;

        /// <summary>
        /// 字詰めをして固定幅、固定高さの指定に収める
        /// </summary>
        public bool ShrinkToFit {
            get {
                return m_bShrinkToFit;
            }
            set {
                m_bShrinkToFit = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        private bool m_bShrinkToFit;

        /// <summary>
        /// ターゲットの高さに収め、幅だけ文字詰めして指定の幅に収める
        /// </summary>
        public bool ShrinkWidthToFit {
            get {
                return m_bShrinkWidthToFit;
            }
            set {
                m_bShrinkWidthToFit = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        private bool m_bShrinkWidthToFit;

        /// <summary>
        /// 文字間
        /// </summary>
        public double CharPitch {
            get {
                return m_nCharPitch;
            }
            set {
                m_nCharPitch = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// Extra space between characters, given in output units. CreateDrawing maps it through the
        /// inverse drawing transform. It is applied only on the glyph-aligned path, and is added to
        /// approximate widths only when that path is enabled.
        /// </summary>
        private double m_nCharPitch;

        /// <summary>
        /// 行間
        /// </summary>
        public double LinePitch {
            get {
                return m_nLinePitch;
            }
            set {
                m_nLinePitch = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// Extra space between lines. CreateDrawing maps it through the inverse transform and adds
        /// it before every line after the first. The GDI path truncates it to a whole number of
        /// pixels.
        /// </summary>
        private double m_nLinePitch;

        /// <summary>
        /// 指定の幅で文字を改行する
        /// </summary>
        public double LineBreakWidth {
            get {
                return m_nLineBreakWidth;
            }
            set {
                m_nLineBreakWidth = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// A positive value is a forced wrap width, used when IsBreakLine or CharacterWrap is set.
        /// Zero leaves the limit to SpecifiedSize.Width, which is then used only to choose segment
        /// breaks.
        /// </summary>
        private double m_nLineBreakWidth;

        /// <summary>
        /// 指定の文字数で文字を改行する
        /// </summary>
        public int LineBreakCharCount {
            get {
                return m_nLineBreakCharCount;
            }
            set {
                m_nLineBreakCharCount = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// Used as a byte limit, not a character count. BreakLineInWidth hands it to
        /// SetSubstringWithinByteCount, which measures with Encoding. When positive it takes
        /// precedence over forced width wrapping.
        /// </summary>
        private int m_nLineBreakCharCount;

        /// <summary>
        /// 指定された文字を改行文字にする
        /// </summary>
        public string LineBreakChar {
            get {
                return m_sLineBreakChar;
            }
            set {
                m_sLineBreakChar = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// Empty turns it off. Otherwise, after ReplaceWhiteSpace, each occurrence becomes a
        /// newline before the explicit lines are split.
        /// </summary>
        private string m_sLineBreakChar = string.Empty;

        /// <summary>
        /// 指定された文字で改行する
        /// </summary>
        public string LineBreakableChar {
            get {
                return m_sLineBreakableChar;
            }
            set {
                m_sLineBreakableChar = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// Empty turns it off. Otherwise each line is cut into segments at these characters, so
        /// width wrapping prefers to break there. This happens only when the wrap width is
        /// positive.
        /// </summary>
        private string m_sLineBreakableChar = string.Empty;

        /// <summary>
        /// 水平方向の文字揃え
        /// </summary>
        public HorizontalAlignment HorizontalTextAlignment {
            get {
                return m_eHorizontalTextAlignment;
            }
            set {
                m_eHorizontalTextAlignment = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        private HorizontalAlignment m_eHorizontalTextAlignment;

        /// <summary>
        /// 垂直方向の文字揃え
        /// </summary>
        public VerticalAlignment VerticalTextAlignment {
            get {
                return m_eVerticalTextAlignment;
            }
            set {
                m_eVerticalTextAlignment = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        private VerticalAlignment m_eVerticalTextAlignment;

        /// <summary>
        /// 指定サイズ
        /// </summary>
        public Size SpecifiedSize {
            get {
                return m_oSpecifiedSize;
            }
            set {
                m_oSpecifiedSize = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// Size.Empty reports negative-infinity width and height, so every greater-than-zero test
        /// on it fails and it means no area. CreateDrawing also checks IsEmpty before copying it
        /// into the area rect.
        /// </summary>
        private Size m_oSpecifiedSize = Size.Empty;


        /// <summary>
        /// データをタグとして使用するか
        /// </summary>
        public bool IsUseDataAsTags {
            get {
                return m_bIsUseDataAsTags;
            }
            set {
                m_bIsUseDataAsTags = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        private bool m_bIsUseDataAsTags;

        /// <summary>
        /// 文字のバイト数計算に使用する文字コード
        /// </summary>
        public Encoding Encoding {
            get {
                return m_oEncoding;
            }
            set {
                m_oEncoding = value;
                m_oDrawingGroup = null;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// Used wherever the code counts bytes: byte-limit wrapping, sideways run splitting,
        /// cluster lengths for fixed cells and the ligature test in AlignGlyph. Encoding.Default
        /// depends on the runtime and the system, so these byte counts, and the layout that follows
        /// from them, can differ between machines.
        /// </summary>
        private Encoding m_oEncoding = Encoding.Default;

        /// <summary>
        /// 文字の描画にMLPROAPIと同じ計算式を使用する
        /// </summary>
        public bool MLPROCompatible { get; set; }

        /// <summary>
        /// ヘッドの密度
        /// </summary>
        public double PrinterDeviceDpm { get; set; }

        /// <summary>
        /// 等倍原寸
        /// </summary>
        public double BaseFontWidth { get; set; }

        /// <summary>
        /// 等倍原寸
        /// </summary>
        public double BaseFontHeight { get; set; }

        /// <summary>
        /// 回転角度
        /// </summary>
        public double FontAngle { get; set; }

        /// <summary>
        /// プリンタフォント 多言語フォントのプロポ＋合字フォントか
        /// </summary>
        public bool IsMultilingual { get; set; }

        /// <summary>
        /// プリンタフォント スケーラブルフォントのプロポ＋合字フォントか
        /// </summary>
        public bool IsScalableFont { get; set; }

        /// <summary>
        /// プリンタフォント プロポーショナルか
        /// </summary>
        public bool IsProportional { get; set; }

        /// <summary>
        /// スケーラブルの伸張率
        /// </summary>
        public double ScalableFontSize { get; set; }


        /// <summary>
        /// 文字列を描画する為のクラスのコンストラクタです。
        /// </summary>
        public CustomTextControl() {

            // By default exceptions raised during measure and render are swallowed, and the WPF
            // drawing path is chosen over GDI.
            IsHandleException = true;
            IsDrawGDI = false;
            MLPROCompatible = false;
        }

        /// <summary>
        /// 描画オブジェクトを取得します
        /// </summary>
        /// <param name="oParam">描画情報</param>
        /// <param name="oTraceLogs">トレース情報</param>
        /// <param name="oTraceBitmap">トレースBitmap情報</param>
        /// <param name="bIsEnableWinFontLog">トレースBitmapを収集可否</param>
        /// <param name="DrawingNumOfTimes">同一Bitmap検証回数</param>
        /// <param name="bIsWinFontCmpError">同一Bitmap一致検証結果</param>
        /// <returns>描画オブジェクト</returns>
        public static DrawingGroup GetDrawingGroup(TextDrawingParam oParam, out List<TextDrawingTraceData> oTraceLogs, out List<BitmapSource> oTraceBitmap, bool bIsEnableWinFontLog, int DrawingNumOfTimes, out bool bIsWinFontCmpError) {

            // The out values get defaults before the try. The calls below assign them again
            // through the same out references.
            oTraceLogs = new List<TextDrawingTraceData>();
            oTraceBitmap = new List<BitmapSource>();
            bIsWinFontCmpError = false;

            try {
                // FontProp is recomputed from the parameter itself, so any value the caller put
                // there is replaced before a measurement uses it.
                oParam.FontProp = GetFontProp(oParam.IsPrinterFont, oParam.FontFamilySource, oParam.FontSize, oParam.FontStyle, oParam.FontWeight, oParam.UnderlineSpecified, oParam.StrikeThroughSpecified, oParam.GdiCharSet, oParam.FontWidth, oParam.FontWidthMultiple, oParam.FontHeightMultiple, oParam.IsDrawGDI, oParam.GdiLogfont, oParam.BaseFontWidth, oParam.BaseFontHeight, oParam.MLPROCompatible, oParam.PrinterDeviceDpm);
                // No cache is passed, so the drawing is always built from scratch.
                return GetDrawing(null, oParam, out oTraceLogs, out oTraceBitmap, bIsEnableWinFontLog, DrawingNumOfTimes, out bIsWinFontCmpError);
            } catch {
                // With IsHandleException set, any failure returns the empty DrawingGroup below.
                // Its ClipGeometry is null.
                if (!oParam.IsHandleException)
                    throw;
            }

            return new DrawingGroup();
        }

        /// <summary>
        /// Bitmapを取得します
        /// </summary>
        /// <param name="oParam">描画情報</param>
        /// <param name="oTraceLogs">トレース情報</param>
        /// <param name="oTraceBitmap">トレースBitmap情報</param>
        /// <param name="bIsEnableWinFontLog">トレースBitmapを収集可否</param>
        /// <param name="DrawingNumOfTimes">同一Bitmap検証回数</param>
        /// <param name="bIsWinFontCmpError">同一Bitmap一致検証結果</param>
        /// <returns>Bitmapのソース</returns>
        public static BitmapSource GetBitmapSource(TextDrawingParam oParam, out List<TextDrawingTraceData> oTraceLogs, out List<BitmapSource> oTraceBitmap, bool bIsEnableWinFontLog, int DrawingNumOfTimes, out bool bIsWinFontCmpError) {

            oTraceLogs = new List<TextDrawingTraceData>();
            oTraceBitmap = new List<BitmapSource>();
            bIsWinFontCmpError = false;

            try {
                // Same FontProp refresh as GetDrawingGroup. The bitmap then comes only from the
                // GDI path.
                oParam.FontProp = GetFontProp(oParam.IsPrinterFont, oParam.FontFamilySource, oParam.FontSize, oParam.FontStyle, oParam.FontWeight, oParam.UnderlineSpecified, oParam.StrikeThroughSpecified, oParam.GdiCharSet, oParam.FontWidth, oParam.FontWidthMultiple, oParam.FontHeightMultiple, oParam.IsDrawGDI, oParam.GdiLogfont, oParam.BaseFontWidth, oParam.BaseFontHeight, oParam.MLPROCompatible, oParam.PrinterDeviceDpm);
                return GetDrawingBitmapSource(null, oParam, out oTraceLogs, out oTraceBitmap, bIsEnableWinFontLog, DrawingNumOfTimes, out bIsWinFontCmpError);
            } catch {
                if (!oParam.IsHandleException)
                    throw;
            }

            // Null is what callers get when an error was swallowed.
            return null;
        }

        /// <summary>
        /// 文字列の外郭枠を取得します。
        /// </summary>
        /// <param name="oParam">描画情報</param>
        /// <returns>矩形情報</returns>
        public static Size GetDrawingSize(TextDrawingParam oParam) {

            try {

                oParam.FontProp = GetFontProp(oParam.IsPrinterFont, oParam.FontFamilySource, oParam.FontSize, oParam.FontStyle, oParam.FontWeight, oParam.UnderlineSpecified, oParam.StrikeThroughSpecified, oParam.GdiCharSet, oParam.FontWidth, oParam.FontWidthMultiple, oParam.FontHeightMultiple, oParam.IsDrawGDI, oParam.GdiLogfont, oParam.BaseFontWidth, oParam.BaseFontHeight, oParam.MLPROCompatible, oParam.PrinterDeviceDpm);

                List<TextDrawingTraceData> aTraceLogs;
                List<BitmapSource> aTraceBitmap;
                int nDrawingNumOfTimes = 0;
                bool bIsEnableWinFontLog = false;
                bool bIsWinFontCompError = false;
                // A repeat count of 0 draws once, with no pixel comparison and no trace bitmaps.
                DrawingGroup oDrawingGroup = GetDrawingGroup(oParam, out aTraceLogs, out aTraceBitmap, bIsEnableWinFontLog, nDrawingNumOfTimes, out bIsWinFontCompError);
                // The clip is stored in the group's own coordinates, so its bounds are mapped
                // through Transform to get the covered size. If GetDrawingGroup swallowed an
                // error, its empty group has no ClipGeometry and this read throws. The catch below
                // then returns a zero size.
                Rect oBound = oDrawingGroup.ClipGeometry.Bounds;
                Transform oTransform = oDrawingGroup.Transform;
                if (oTransform != null)
                    oBound = oTransform.TransformBounds(oBound);

                return oBound.Size;
            } catch {
                if (!oParam.IsHandleException) {
                    throw;
                }
            }

            return default(Size);
        }


        /// <summary>
        /// 依存関係プロパティが変更されると呼び出されます。
        /// </summary>
        /// <param name="e">変更された依存関係プロパティに関する情報</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {

            // Only these inherited font and brush properties clear the cache. When the cache is
            // already null a rebuild is already pending, so no second InvalidateMeasure is issued.
            switch (e.Property.Name) {
                case nameof(FontFamily):
                case nameof(FontStyle):
                case nameof(FontWeight):
                case nameof(FontSize):
                case nameof(Foreground):
                    if (null != m_oDrawingGroup) {
                        m_oDrawingGroup = null;
                        InvalidateMeasure();
                    }
                    break;
                default:
                    break;
            }
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// 実際の表示サイズを表す Size を返します。
        /// <para>コンストレイントの表示サイズでフォントのサイズが収まらなくても、フォント本来の表示サイズを返却します。</para>
        /// </summary>
        /// <param name="oConstraint">表示サイズを決定するために入力可能な最大値の Size</param>
        /// <returns>コントロールの表示サイズとして使用する Size</returns>
        protected override Size MeasureOverride(Size oConstraint) {

            try {
                List<TextDrawingTraceData> aTraceLogs;
                List<BitmapSource> aTraceBitmap;
                int nDrawingNumOfTimes = 0;
                bool bIsEnableWinFontLog = false;
                bool bIsWinFontCompError = false;
                // Passing the cache lets GetDrawing return it untouched. The text is laid out
                // again only after a setter or OnPropertyChanged has cleared it, and the new
                // result is stored for OnRender.
                m_oDrawingGroup = GetDrawing(m_oDrawingGroup, CreateTextDrawingParam(), out aTraceLogs, out aTraceBitmap, bIsEnableWinFontLog, nDrawingNumOfTimes, out bIsWinFontCompError);
                Rect oBound = m_oDrawingGroup.ClipGeometry.Bounds;
                Transform oTransform = m_oDrawingGroup.Transform;
                if (oTransform != null)
                    oBound = oTransform.TransformBounds(oBound);

                return oBound.Size;
            } catch {
                if (!IsHandleException) {
                    throw;
                }
            }

            return default(Size);
        }

        /// <summary>
        /// 表示する時にカスタム描画コードを呼び出します。
        /// </summary>
        /// <param name="oDrawingContext">描画に使用する描画コンテキスト</param>
        protected override void OnRender(DrawingContext oDrawingContext) {
            try {
                List<TextDrawingTraceData> aTraceLogs;
                List<BitmapSource> aTraceBitmap;
                int nDrawingNumOfTimes = 0;
                bool bIsEnableWinFontLog = false;
                bool bIsWinFontCompError = false;
                TextDrawingParam oParam = CreateTextDrawingParam();
                // The result is not stored back. While the cache is null, each render builds its
                // own drawing until MeasureOverride stores one.
                Drawing oDrawing = GetDrawing(m_oDrawingGroup, oParam, out aTraceLogs, out aTraceBitmap, bIsEnableWinFontLog, nDrawingNumOfTimes, out bIsWinFontCompError);
                if (oDrawing != null) {
                    oDrawingContext.DrawDrawing(oDrawing);
                }
                // TextUpdated is raised after every render that did not throw, including renders
                // that reused the cached drawing.
                base.OnRender(oDrawingContext);

                //Xaml出力対応
                if (TextUpdated != null)
                    TextUpdated(this, new EventArgs());

            } catch {
                if (!IsHandleException) {
                    throw;
                }
            }
        }

        /// <summary>
        /// Copies the control's state into a new TextDrawingParam, so the static drawing code never
        /// reads the control. In GDI mode Win32FamilyName is replaced by FontFamilySource. FontProp
        /// is read through its getter, so it is computed at this point.
        /// </summary>
        TextDrawingParam CreateTextDrawingParam() {
            return new TextDrawingParam() {
                //基底クラスのメンバ
                IsHandleException = this.IsHandleException,
                IsTraceRendering = this.IsTraceRendering,
                IsPrinterFont = this.IsPrinterFont,
                IsMultiBytePrinterFont = this.IsMultiBytePrinterFont,
                FontFamilySource = this.FontFamilySource,
                Win32FamilyName = this.IsDrawGDI ? this.FontFamilySource : this.Win32FamilyName,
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
                GdiLogfont = this.GdiLogfont,
                BaseFontHeight = this.BaseFontHeight,
                BaseFontWidth = this.BaseFontWidth,
                MLPROCompatible = this.MLPROCompatible,
                PrinterDeviceDpm = this.PrinterDeviceDpm,
                FontAngle = this.FontAngle,
                IsMultilingual = this.IsMultilingual,
                IsScalableFont = this.IsScalableFont,
                IsProportional = this.IsProportional,
                ScalableFontSize = this.ScalableFontSize
            };
        }

        /// <summary>
        /// 描画オブジェクトを取得します
        /// </summary>
        /// <param name="oDrawingGroup">変更時は, nullを指定</param>
        /// <param name="oParam">描画情報</param>
        /// <param name="oTraceLogs">トレース情報</param>
        /// <param name="oTraceBitmap">トレースBitmap情報</param>
        /// <param name="bIsEnableWinFontLog">トレースBitmapを収集可否</param>
        /// <param name="DrawingNumOfTimes">同一Bitmap検証回数</param>
        /// <param name="bIsWinFontCmpError">同一Bitmap一致検証結果</param>
        /// <returns>描画オブジェクト</returns>
        static DrawingGroup GetDrawing(DrawingGroup oDrawingGroup, TextDrawingParam oParam, out List<TextDrawingTraceData> oTraceLogs, out List<BitmapSource> oTraceBitmap, bool bIsEnableWinFontLog, int DrawingNumOfTimes, out bool bIsWinFontCmpError) {
            // The out values are reset first. Whichever drawing branch runs below overwrites them
            // with the lists from its own call.
            oTraceLogs = new List<TextDrawingTraceData>();
            oTraceBitmap = new List<BitmapSource>();
            bIsWinFontCmpError = false;

            // A non-null group is returned as it is. That is how the control's cache stays valid
            // until something clears it.
            if (null == oDrawingGroup) {

                LineBreakBuilder oTextLines = PreProcessText(oParam);
                // Scale-to-fit draws at natural size with no area and top-left alignment, then
                // scales X and Y separately to the target. Example: a natural size of 200 by 50
                // and a target of 100 by 100 give ScaleX 0.5 and ScaleY 2.0.
                if (oParam.ScaleToFit && oParam.SpecifiedSize.Width > 0 && oParam.SpecifiedSize.Height > 0) {

                    //ターゲットサイズにスケールで収める
                    Rect oCalcBound;

                    oDrawingGroup = CreateDrawing(true, oTextLines, HorizontalAlignment.Left, VerticalAlignment.Top, Size.Empty, oParam, bIsEnableWinFontLog, DrawingNumOfTimes, out oTraceLogs, out oTraceBitmap, out bIsWinFontCmpError).DrawingGroup;
                    oCalcBound = oDrawingGroup.ClipGeometry.Bounds;
                    Transform oTransform = oDrawingGroup.Transform;
                    if (oTransform != null)
                        oCalcBound = oTransform.TransformBounds(oCalcBound);

                    // A zero-sized drawing would divide by zero, so it is left unscaled.
                    if (oCalcBound.Width > 0f && oCalcBound.Height > 0f) {
                        double nScaleX = oParam.SpecifiedSize.Width / oCalcBound.Width;
                        double nScaleY = oParam.SpecifiedSize.Height / oCalcBound.Height;

                        // TransformGroup applies its children in order. The fit scale therefore
                        // acts after the FontProp and DPI scale, on the transformed size the
                        // ratios were computed from.
                        ScaleTransform oScaleTransform = new ScaleTransform(nScaleX, nScaleY);
                        TransformGroup oTransformGroup = new TransformGroup();
                        if (oTransform != null)
                            oTransformGroup.Children.Add(oTransform);
                        oTransformGroup.Children.Add(oScaleTransform);
                        oDrawingGroup.Transform = oTransformGroup;
                    }

                } else if (oParam.IsShrinkToFit()) {

                    //字詰めをして固定幅、固定高さの指定に収める
                    Size oSpecifiedSize = new Size(0f, oParam.SpecifiedSize.Height);
                    {
                        // Shrink mode lays the text out with no width limit and the target height,
                        // left aligned. The natural width can then be compared with the target
                        // width before any squeezing.
                        oDrawingGroup = CreateDrawing(true, oTextLines, HorizontalAlignment.Left, oParam.VerticalTextAlignment, oSpecifiedSize, oParam, bIsEnableWinFontLog, DrawingNumOfTimes, out oTraceLogs, out oTraceBitmap, out bIsWinFontCmpError).DrawingGroup;
                    }
                    Rect oCalcBound = oDrawingGroup.ClipGeometry.Bounds;
                    Transform oTransform = oDrawingGroup.Transform;
                    if (oTransform != null)
                        oCalcBound = oTransform.TransformBounds(oCalcBound);

                    bool bIsTransformApply = false;
                    // Squeezing happens only when the natural width exceeds the target.
                    // GetShrinkScaleTransform derives the factors from the measured bounds.
                    if (0 < oCalcBound.Width) {
                        if (oParam.SpecifiedSize.Width < oCalcBound.Width) {
                            ScaleTransform oScaleTransform = oParam.GetShrinkScaleTransform(oCalcBound);
                            TransformGroup oTransformGroup = new TransformGroup();
                            if (oTransform != null)
                                oTransformGroup.Children.Add(oTransform);
                            oTransformGroup.Children.Add(oScaleTransform);
                            oDrawingGroup.Transform = oTransformGroup;

                            // Only a vertical factor changes the height, so the bounds are
                            // measured again below only in that case. After an X-only scale the
                            // pre-shrink height is still correct.
                            if (oScaleTransform.ScaleY != 1)
                                bIsTransformApply = true;
                        }
                    }

                    Rect oAfterBound = oCalcBound;
                    Transform oDrawingTransform = oDrawingGroup.Transform;
                    if (bIsTransformApply && (null != oDrawingTransform))
                        oAfterBound = oDrawingTransform.TransformBounds(oDrawingGroup.ClipGeometry.Bounds);

                    // Text that is still taller than the target is clipped rather than scaled. The
                    // clamped rect is in output coordinates, so it is mapped back through the
                    // inverse transform before it becomes the ClipGeometry, which lives in the
                    // group's own coordinates.
                    if (oParam.SpecifiedSize.Height < oAfterBound.Height) {
                        oAfterBound.Height = oParam.SpecifiedSize.Height;
                        if (null != oDrawingTransform)
                            oAfterBound = oDrawingTransform.Inverse.TransformBounds(oAfterBound);
                        oDrawingGroup.ClipGeometry = new RectangleGeometry(oAfterBound);
                    }
                } else {

                    //指定のサイズで文字列の調整 (オーバーする可能性有り)
                    oDrawingGroup = CreateDrawing(true, oTextLines, oParam.HorizontalTextAlignment, oParam.VerticalTextAlignment, oParam.SpecifiedSize, oParam, bIsEnableWinFontLog, DrawingNumOfTimes, out oTraceLogs, out oTraceBitmap, out bIsWinFontCmpError).DrawingGroup;
                }
            }

            return oDrawingGroup;
        }

        /// <summary>
        /// 描画オブジェクトを取得します
        /// </summary>
        /// <param name="oDrawingGroup">変更時は, nullを指定</param>
        /// <param name="oParam">描画情報</param>
        /// <param name="oTraceLogs">トレース情報</param>
        /// <param name="oTraceBitmap">トレースBitmap情報</param>
        /// <param name="bIsEnableWinFontLog">トレースBitmapを収集可否</param>
        /// <param name="DrawingNumOfTimes">同一Bitmap検証回数</param>
        /// <param name="bIsWinFontCmpError">同一Bitmap一致検証結果</param>
        /// <returns>描画オブジェクト</returns>
        static BitmapSource GetDrawingBitmapSource(DrawingGroup oDrawingGroup, TextDrawingParam oParam, out List<TextDrawingTraceData> oTraceLogs, out List<BitmapSource> oTraceBitmap, bool bIsEnableWinFontLog, int DrawingNumOfTimes, out bool bIsWinFontCmpError) {

            oTraceLogs = new List<TextDrawingTraceData>();
            oTraceBitmap = new List<BitmapSource>();
            bIsWinFontCmpError = false;

            BitmapSource rotated = null;

            if (null == oDrawingGroup) {

                LineBreakBuilder oTextLines = PreProcessText(oParam);
                // Always takes the GDI path with brush mode skipped. The rendered bitmap comes
                // back through the out parameter and the DrawingGroup is dropped. GetBitmapSource
                // passes a null group, so this always builds.
                oDrawingGroup = CreateDrawingGDI(true, oTextLines, oParam.HorizontalTextAlignment, oParam.VerticalTextAlignment, oParam.SpecifiedSize, oParam, bIsEnableWinFontLog, DrawingNumOfTimes, out oTraceLogs, out oTraceBitmap, out bIsWinFontCmpError,true, out rotated).DrawingGroup;
            }

            return rotated;
        }


        /// <summary>
        /// 描画結果をビットマップ化してピクセル情報を取得
        /// </summary>
        /// <param name="oDrawingResult"></param>
        /// <param name="oPixels"></param>
        /// <param name="oTraceBitmap"></param>
        private static void GetDrawingBitmapSimple(DrawingResult oDrawingResult, out byte[] oPixels, out List<BitmapSource> oTraceBitmap) {

            DrawingGroup oDrawingGroup = oDrawingResult.DrawingGroup;
            oTraceBitmap = new List<BitmapSource>();

            // 描画
            DrawingGroup group = new DrawingGroup();
            // The drawing is copied into a fresh group and wrapped in a DrawingBrush, so that
            // LibImage can render it into a bitmap.
            using (DrawingContext ctx = group.Open()) {
                ctx.DrawDrawing(oDrawingGroup);
            }
            DrawingBrush brush = new DrawingBrush(group);

            // 描画サイズ
            double height, width;
            height = oDrawingResult.StandardBound.Height;
            width = oDrawingResult.StandardBound.Width;
            // The bitmap size is the standard bound rounded up, then padded to a multiple of 8 in
            // each direction. Example: a width of 13.2 becomes 14, and 14 % 8 = 6 pads it to 16.
            height = (int)Math.Ceiling(height);
            if (height % 8 != 0) height = height + 8 - height % 8;
            width = (int)Math.Ceiling(width);
            if (width % 8 != 0) width = width + 8 - width % 8;

            // 画像化
            BitmapSource source = LibImage.BitmapSourceFromBrush(brush, oDrawingResult.StandardBound.Width, oDrawingResult.StandardBound.Height, (int)width, (int)height, 96);
            LibImage.CreatePrintGraphicWithSimple(source, true, out oPixels, 128);
            oTraceBitmap.Add(source);
        }


        /// <summary>
        /// 行データを作成
        /// </summary>
        /// <param name="oParam">描画情報</param>
        /// <returns>行情報</returns>
        static LineBreakBuilder PreProcessText(TextDrawingParam oParam) {

            // Null or empty text returns an empty line set before PreProcessTextSize is raised, so
            // the flag is not touched on that path.
            if (string.IsNullOrEmpty(oParam.UserText))
                return new LineBreakBuilder(false);

            LineBreakBuilder oAllLineFormat;

            // PreProcessTextSize stays true while lines are measured for wrapping. GetTextSize and
            // CreateDrawingGDI read it to turn off print sizing during this phase, and
            // CreateDrawingGDI also skips rotated bitmap sizing. It is set back to false just
            // before returning.
            oParam.PreProcessTextSize = true;

            //特殊制御文字前処理1
            string oText = oParam.ReplaceWhiteSpace(oParam.UserText, false);

            //フォーマットの解析
            TextFormatReader oTextFormatReader = new TextFormatReader(oParam.IsUseDataAsTags);
            // Whitespace control characters are replaced before the format reader parses tags.
            // IsUseDataAsTags is handed to the reader.
            oTextFormatReader.Parse(oText);

            //タグ解析
            List<TextFormat> oTextFormats = oTextFormatReader.GetFormats();

            //文字幅の制約に合わせて、意図した改行コードを入れる
            if (oParam.IsBreakLine || oParam.CharacterWrap) {
                // Keeping explicit breaks, or wrapping by character, goes through the breaking
                // path. Otherwise every newline is removed and the text becomes a single line.
                oAllLineFormat = GetAllLineFormatWithLineBreake(oParam, oTextFormats);
            } else {
                oAllLineFormat = GetAllLineFormatWithoutLineBreake(oTextFormats);
            }

            //プリンタフォント向けの置換処理
            if (oParam.IsMultiBytePrinterFont) {

                //ノーブレークスペースを半角スペースに変換
                TextFormat.ReplaceText(oAllLineFormat.AllLineFormat, "\x00A0", " ");
            }

            //プリンタフォント向けの置換処理 (カタカナ.ひらがなのみ)
            if (oParam.IsMultiBytePrinterFont) {

                //半角連なりスペースを全角スペースに変換
                TextFormat.ReplaceText(oAllLineFormat.AllLineFormat, "  ", "\x3000");

                //単独半角スペースを全角スペースに変換
                TextFormat.ReplaceText(oAllLineFormat.AllLineFormat, " ", "\x3000");
            }

            // Before this reset, multi-byte printer fonts have had no-break spaces turned into
            // plain spaces first. Runs of plain spaces were then turned into full-width spaces, so
            // former no-break spaces end up full-width as well.
            oParam.PreProcessTextSize = false;
            return oAllLineFormat;
        }

        /// <summary>
        /// 指定の改行および改行文字で文章の行データを作成
        /// </summary>
        /// <param name="oParam">描画情報</param>
        /// <param name="oTextFormats">行情報</param>
        /// <returns>指定の改行文章</returns>
        static LineBreakBuilder GetAllLineFormatWithLineBreake(TextDrawingParam oParam, List<TextFormat> oTextFormats) {

            //意図的な改行を置換
            TextFormat.ReplaceText(oTextFormats, "\r\n", "\n");

            //指定された改行文字を実際の改行に置換
            if (!string.IsNullOrEmpty(oParam.LineBreakChar)) {
                // The custom break string gets the same whitespace handling as LineBreakableChar,
                // and every occurrence becomes a newline. CRLF was already collapsed to a single
                // newline just above, so a Windows line end counts as one break.
                string sNewLineStr = oParam.ReplaceWhiteSpace(oParam.LineBreakChar, true);
                TextFormat.ReplaceText(oTextFormats, sNewLineStr, "\n");
            }

            //規定文字で改行を行い、解析を終える
            LineBreakBuilder oLineBreakBuilder = new LineBreakBuilder(false);
            // Splits at newlines into explicit lines. Each one is wrapped independently below.
            oLineBreakBuilder.Parse(oTextFormats, '\n', true);

            //指定した幅、文字数を基準に文
            double nLineWidth;
            bool bForce;
            // With no width, area or byte limit, the explicit lines are final.
            if (!IsLineBreakeInWidth(oParam, out nLineWidth, out bForce)) {
                return oLineBreakBuilder;
            }

            // One GDI context serves every measurement for every line and is disposed after the
            // loop. It is passed by ref down to the measuring helpers.
            GDIContext oGDIContext = new GDIContext(oParam.IsDrawGDI);
            LineBreakBuilder oBreakLineInWidth = new LineBreakBuilder(false);
            foreach (List<TextFormat> oInlineFormats in oLineBreakBuilder.AllLineFormat) {
                BreakLineInWidth(oBreakLineInWidth, oInlineFormats, oParam, oParam.LineBreakCharCount, nLineWidth, bForce, ref oGDIContext);
            }
            oGDIContext.Dispose();

            return oBreakLineInWidth;
        }

        /// <summary>
        /// 指定の改行無で文章の行データを作成
        /// </summary>
        /// <param name="aTextFormat">行情報</param>
        /// <returns>指定の改行無しの行情報</returns>
        static LineBreakBuilder GetAllLineFormatWithoutLineBreake(List<TextFormat> aTextFormat) {

            //改行を削除
            TextFormat.ReplaceText(aTextFormat, "\r\n", string.Empty);
            // CRLF is removed before a lone LF, so the pair leaves no CR behind. The result is one
            // line that holds every format.
            TextFormat.ReplaceText(aTextFormat, "\n", string.Empty);

            LineBreakBuilder oLineBreakBuilder = new LineBreakBuilder(false);
            oLineBreakBuilder.AddLine(aTextFormat);
            return oLineBreakBuilder;
        }

        /// <summary>
        /// 指定した文字または、指定したエリア幅に収まる場合はそのサイズ
        /// 指定されていない場合は、0
        /// </summary>
        /// <param name="oParam">設定情報</param>
        /// <returns>指定された正しい値</returns>
        static double GetLineBreakeMaxWidth(TextDrawingParam oParam) {

            // Example: LineBreakWidth 120 plus CharacterWrap with a specified width of 100 gives
            // 100. Without CharacterWrap the result is 120, and with neither set it is 0.
            double nLineWidth = 0;

            //左右最大間隔の指定がある場合は、許可
            if (oParam.LineBreakWidth > 0) {
                if (nLineWidth > 0) {
                    nLineWidth = Math.Min(nLineWidth, oParam.LineBreakWidth);
                } else {
                    nLineWidth = oParam.LineBreakWidth;
                }
            }

            //文字間隔に応じて描画する場合は、規定値を指定する
            if (oParam.CharacterWrap) {
                if (oParam.SpecifiedSize.Width > 0) {
                    if (nLineWidth > 0) {
                        nLineWidth = Math.Min(nLineWidth, oParam.SpecifiedSize.Width);
                    } else {
                        nLineWidth = oParam.SpecifiedSize.Width;
                    }
                }
            }

            return nLineWidth;
        }

        /// <summary>
        /// 行の折り返し方法を指定していれば返却
        /// </summary>
        /// <param name="oParam">設定情報</param>
        /// <param name="nLineBreakWidth">折り返しの文字の最大幅</param>
        /// <param name="bIsForcedLineBreakWidth">折り返しの文字数の指定は強制的に指定する</param>
        /// <returns>指定がある場合はTrue</returns>
        static bool IsLineBreakeInWidth(TextDrawingParam oParam, out double nLineBreakWidth, out bool bIsForcedLineBreakWidth) {
            double nLineWidth = GetLineBreakeMaxWidth(oParam);

            // Wrapping runs when there is a max width, a positive area width or a byte limit. Only
            // a max width from GetLineBreakeMaxWidth makes width wrapping forced. An area width
            // alone comes back unforced, so it only guides segment choice. A byte limit alone
            // returns SpecifiedSize.Width, which may be zero or negative infinity.
            if (0 < nLineWidth || oParam.SpecifiedSize.Width > 0 || oParam.LineBreakCharCount > 0) {
                if (0 < nLineWidth) {
                    nLineBreakWidth = nLineWidth;
                    bIsForcedLineBreakWidth = true;
                } else {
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
        /// 規定の文字で改行する
        /// </summary>
        /// <param name="oBreakLineInWidth">折り返しの文章の格納先</param>
        /// <param name="oInlineFormats">文字種毎の文の配列情報</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="nByteCount">折り返しの文字の最大バイト数 (0で無)</param>
        /// <param name="nLineWidth">折り返しの文字の最大幅 (0で無)</param>
        /// <param name="bForce">折り返しの文字の最大幅の強制指定</param>
        static void BreakLineInWidth(LineBreakBuilder oBreakLineInWidth, List<TextFormat> oInlineFormats, TextDrawingParam oParam, int nByteCount, double nLineWidth, bool bForce, ref GDIContext refContext) {

            // The line is cut at LineBreakableChar only when the wrap width is positive. Otherwise
            // it stays one segment.
            LineBreakBuilder oInlineText = SplitLineBreakableChar(oInlineFormats, oParam, nLineWidth);
            // Each pass picks a first chunk of segments, narrows it by byte count or forced width,
            // emits it as a line and removes it. This repeats until no segment is left.
            while (0 < oInlineText.LineCount) {

                //文字で改行できる先頭の文字のインデックスを取得し
                //行データを切り出します
                SetFirstBreakableLine(oInlineText, oParam, nLineWidth, ref refContext);

                // A byte limit takes priority. Narrowing by width runs only when the width is
                // forced and positive.
                if (nByteCount > 0) {

                    //バイト数を基準に文字列の開始位置と終了位置を取得し
                    //指定の行データを切り出します。
                    SetSubstringWithinByteCount(oInlineText, oParam, nByteCount);

                } else if (bForce && nLineWidth > 0) {

                    //文字列の幅を基準に文字列の開始位置と終了位置を取得し
                    //指定の行データを切り出します。
                    SetSubstringWithinWidth(oInlineText, oParam, nLineWidth, ref refContext);
                }

                // The selected part becomes an output line and is removed from the working text,
                // which is what lets the loop end.
                oBreakLineInWidth.AddLine(oInlineText.GetSeekInlineFormats());
                oInlineText.RemoveSeekInlineFormats();
            }
        }

        /// <summary>
        /// 折り返しの改行する文字列を作成
        /// </summary>
        /// <param name="oInlineFormats">文字種毎の文の配列情報</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="nLineWidth">折り返しの文字の最大幅 (0で無)</param>
        /// <returns>折り返しの改行する文字列の作成情報</returns>
        static LineBreakBuilder SplitLineBreakableChar(List<TextFormat> oInlineFormats, TextDrawingParam oParam, double nLineWidth) {
            LineBreakBuilder oInlineText = new LineBreakBuilder(true);

            // Splitting needs both a breakable-character string and a positive width. Without them
            // the whole line is one segment.
            bool bIsContainSample = true;
            if (string.IsNullOrEmpty(oParam.LineBreakableChar))
                bIsContainSample = false;
            else if (nLineWidth <= 0)
                bIsContainSample = false;

            if (!bIsContainSample) {
                oInlineText.AddLine(oInlineFormats);
                return oInlineText;
            }

            string sLineBreakableChar = oParam.ReplaceWhiteSpace(oParam.LineBreakableChar, true);
            oInlineText.Parse(oInlineFormats, sLineBreakableChar, false);

            return oInlineText;
        }

        /// <summary>
        /// 文字で改行できる先頭の文字のインデックスを取得し
        /// 行データを切り出します
        /// </summary>
        /// <param name="oInlineText">文字位置の格納先</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="nLineWidth">折り返しの文字の幅</param>
        static void SetFirstBreakableLine(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth, ref GDIContext refContext) {

            // With fewer than two segments there is no break to choose, so both early returns seek
            // to segment 0.
            if (oInlineText.LineCount < 1) {
                oInlineText.SeekLine(0);
                return;
            }

            // Two or more segments go through three passes below, each starting from where the
            // previous one left the seek. The first estimates from the average character width,
            // the second uses approximate text widths, and the third uses sizes from a full
            // layout.
            if (oInlineText.LineCount == 1) {
                oInlineText.SeekLine(0);
                return;
            }

            //フォントプロパティを使って
            //文字位置の概算を求める
            SetFirstBreakableLineWithFontProp(oInlineText, oParam, nLineWidth);

            //最初の文字位置の概算を求める
            SetFirstBreakableLineWithApploximateTextSize(oInlineText, oParam, nLineWidth, ref refContext);

            //最初の文字位置を確定する
            SetFirstBreakableLineWithActualTextSize(oInlineText, oParam, nLineWidth, ref refContext);
        }



        /// <summary>
        /// フォントプロパティを使って
        /// 文字位置を此処で指定するか、移動するかを求める。
        /// </summary>
        /// <param name="oInlineText">文字位置の格納先</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="nLineWidth">折り返しの文字の幅</param>
        static void SetFirstBreakableLineWithFontProp(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth) {

            // The average character size comes from the font's text metrics, or from the LOGFONT
            // when GDI drawing is on.
            Size oCharacterAverageSize = GetCharacterAverageSize(oParam.FontFamilySource, oParam.FontSize, oParam.FontStyle, oParam.FontWeight, oParam.UnderlineSpecified, oParam.StrikeThroughSpecified, oParam.GdiCharSet, oParam.IsDrawGDI, oParam.GdiLogfont, oParam.BaseFontHeight, oParam.MLPROCompatible, oParam.PrinterDeviceDpm);

            double nCharacterWidth;

            // With a set FontWidth, the width is scaled by the metric height over FontSize.
            // Example: FontWidth 10, average height 24 and FontSize 20 give 10 × 24 / 20 = 12 per
            // character.
            if (oParam.FontWidth == 0) {

                //フォント規定の文字幅を使用
                nCharacterWidth = oCharacterAverageSize.Width;
            } else {

                //プロパティを基に(規定値とプロパティ値の比率 * サイズ)で文字幅を決めます
                nCharacterWidth = oParam.FontWidth * oCharacterAverageSize.Height / oParam.FontSize;
            }

            // Estimated characters per line. Example: a width of 100 at 12 per character rounds
            // 8.33 down to 8.
            int nCharacterIndex = (int)Math.Round(nLineWidth / nCharacterWidth);

            int nFirstIndex = 0;
            int nLastIndex = 0;
            // Segments are accepted while their cumulative character count stays within the
            // estimate, and segment 0 is always taken. Example: lengths 3, 4 and 5 with an
            // estimate of 8 accept segments 0 and 1, ending at 3 and 7, and stop at segment 2,
            // ending at 12. The seek goes to segment 1.
            for (int i = 0; i < oInlineText.LineCount; i++) {
                int nTextLength = TextFormat.GetDrawingTextLength(oInlineText.AllLineFormat[i]);

                int nNewLastIndex = nLastIndex + nTextLength;
                if (0 < i) {
                    if (nCharacterIndex < nNewLastIndex) {
                        break;
                    }
                }

                nFirstIndex = i;
                nLastIndex = nNewLastIndex;
            }

            oInlineText.SeekLine(nFirstIndex);
        }


        /// <summary>
        /// 概算の幅から文字位置を求める
        /// </summary>
        /// <param name="oInlineText">文字位置の格納先</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="nLineWidth">折り返しの文字の幅</param>
        static void SetFirstBreakableLineWithApploximateTextSize(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth, ref GDIContext refContext) {

            //現在指定の文章の大体のサイズで改行するかどうかを判定する
            Size oApploximateTextSize = GetApproximateInlineTextSize(oInlineText, oParam, ref refContext);
            // When the current selection fits, segments are added one at a time until one
            // overflows, and the seek steps back to the last one that fitted. If every segment
            // fits, the seek stays on the last.
            if (oApploximateTextSize.Width <= nLineWidth) {

                //文字で改行できる文字列の長さが
                //文字列の幅を上回ったら、抜ける
                for (int i = oInlineText.LineIndex + 1; i < oInlineText.LineCount; i++) {
                    oInlineText.SeekLine(i);

                    Size oNewApploximateTextSize = GetApproximateInlineTextSize(oInlineText, oParam, ref refContext);
                    if (nLineWidth < oNewApploximateTextSize.Width) {
                        oInlineText.SeekLine(i - 1);
                        break;
                    }
                }

                return;
            }

            // When the selection is too wide, the seek moves back until a selection fits. If even
            // segment 0 is too wide, it stays at 0.
            if (nLineWidth != oApploximateTextSize.Width) {
                for (int i = oInlineText.LineIndex - 1; 0 <= i; i--) {
                    oInlineText.SeekLine(i);

                    Size oNewApploximateTextSize = GetApproximateInlineTextSize(oInlineText, oParam, ref refContext);
                    if (oNewApploximateTextSize.Width <= nLineWidth) {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 実際のサイズを基に現在の文字位置を求める
        /// </summary>
        /// <param name="oInlineText">文字位置の格納先</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="nLineWidth">折り返しの文字の幅</param>
        static void SetFirstBreakableLineWithActualTextSize(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth, ref GDIContext refContext) {

            //現在指定の文章の大体のサイズで改行するかどうかを判定する
            Size oActualTextSize = GetTextSize(oInlineText, oParam, true, true, ref refContext);
            // Same search as the approximate pass, but with GetTextSize, which lays the text out
            // with the drawing transform and normal style. The position this pass leaves decides
            // the segment break.
            if (oActualTextSize.Width <= nLineWidth) {

                //文字で改行できる文字列の長さが
                //文字列の幅を上回ったら、抜ける
                for (int i = oInlineText.LineIndex + 1; i < oInlineText.LineCount; i++) {
                    oInlineText.SeekLine(i);

                    Size oNewActualTextSize = GetTextSize(oInlineText, oParam, true, true, ref refContext);
                    if (nLineWidth < oNewActualTextSize.Width) {
                        oInlineText.SeekLine(i - 1);
                        break;
                    }
                }

                return;
            }

            if (nLineWidth != oActualTextSize.Width) {
                for (int i = oInlineText.LineIndex - 1; 0 <= i; i--) {
                    oInlineText.SeekLine(i);

                    Size oNewActualTextSize = GetTextSize(oInlineText, oParam, true, true, ref refContext);
                    if (oNewActualTextSize.Width <= nLineWidth) {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// バイト数を基準に文字列の開始位置と終了位置を取得し
        /// 指定の行データを切り出します。
        /// </summary>
        /// <param name="oInlineText">文字位置の格納先</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="nByteCount">折り返しの文字の最大バイト数</param>
        static void SetSubstringWithinByteCount(LineBreakBuilder oInlineText, TextDrawingParam oParam, int nByteCount) {
            // BreakLineInWidth only calls this with a positive limit.
            if (nByteCount <= 0)
                throw new ArgumentOutOfRangeException();

            //行データを一文字単位で切り出して
            //指定のバイト数を上回る前までを描画します
            string sDrawingText = oInlineText.GetSeekInlineDrawingText();
            if (string.IsNullOrEmpty(sDrawingText))
                return;

            // A single character is never split, so every line keeps at least one character even
            // when it alone exceeds the limit.
            if (sDrawingText.Length <= 1)
                return;

            //改行計測する文字が幅以内なら抜ける。
            if (oParam.Encoding.GetByteCount(sDrawingText) < nByteCount)
                return;

            //計測文字がバイト数より大きい場合、  
            //文字列の最大バイト分の文字列から最大幅を取得
            int nSubLength = (int)Math.Min(sDrawingText.Length, nByteCount);
            // Text under the limit was kept whole just above. The first guess takes as many
            // characters as the limit has bytes. That guess is exact for one-byte characters and
            // too long when some characters take more.
            string sSubstring = sDrawingText.Substring(0, nSubLength);
            int nWidthCharCount = oParam.Encoding.GetByteCount(sSubstring);
            oInlineText.SeekDrawingText(sSubstring.Length);

            // Too few bytes: step forward one character at a time and stop at the first position
            // whose byte count reaches or passes the limit.
            if (nWidthCharCount < nByteCount) {
                while (oInlineText.TrySeekNextCharacter()) {

                    nWidthCharCount = GetInlineTextByteCount(oInlineText, oParam);
                    if (nByteCount <= nWidthCharCount)
                        return;
                }
                return;
            } else if (nWidthCharCount == nByteCount) {
                return;
            }

            // Too many bytes: step back until the selection is under the limit, then step forward
            // once. Example, if every character takes 2 bytes and the limit is 10: the guess of 10
            // characters is 20 bytes. Stepping back reaches 4 characters, 8 bytes, and the final
            // step forward leaves 5 characters, exactly 10 bytes.
            while (true) {
                nWidthCharCount = GetInlineTextByteCount(oInlineText, oParam);
                if (nWidthCharCount < nByteCount) {
                    oInlineText.TrySeekNextCharacter();
                    return;
                }

                if (!oInlineText.TrySeekBackCharacter())
                    return;
            }
        }

        /// <summary>
        /// 文字列の幅を基準に文字列の開始位置と終了位置を取得し
        /// 指定の行データを切り出します。
        /// </summary>
        /// <param name="oInlineText">文字位置の格納先</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="nLineWidth">折り返しの文字の幅</param>
        static void SetSubstringWithinWidth(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth, ref GDIContext refContext) {
            // BreakLineInWidth only calls this when the forced width is positive.
            if (nLineWidth <= 0)
                throw new ArgumentOutOfRangeException();

            //行データを一文字単位で切り出して
            //幅を上回る前を最後に描画します
            string sDrawingText = oInlineText.GetSeekInlineDrawingText();
            if (string.IsNullOrEmpty(sDrawingText))
                return;

            // A single character is never split, so a line keeps at least one character.
            if (sDrawingText.Length <= 1)
                return;

            //改行計測する文字が幅以内なら抜ける。
            {
                // Text narrower than the width is kept whole. Otherwise three passes narrow the
                // character count, in the same way as the segment search.
                Size oSize = GetTextSize(oInlineText, oParam, true, true, ref refContext);
                if (oSize.Width < nLineWidth)
                    return;
            }

            //計測文字が指定の幅より大きい場合、
            //文字列の最大幅から最大文字数を取得
            SetSubstringWithinWidthFontProp(oInlineText, oParam, nLineWidth);

            //文字数の概算を求める
            SetSubstringWithinWidthApploximateTextSize(oInlineText, oParam, nLineWidth, ref refContext);

            //文字数を確定する
            SetSubstringWithinWidthActualTextSize(oInlineText, oParam, nLineWidth, ref refContext);
        }

        /// <summary>
        /// フォントプロパティを使って
        /// 指定最大文字数を求める。
        /// </summary>
        /// <param name="oInlineText">文字位置の格納先</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="nLineWidth">折り返しの文字の幅</param>
        static void SetSubstringWithinWidthFontProp(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth) {

            Size oCharacterAverageSize = GetCharacterAverageSize(oParam.FontFamilySource, oParam.FontSize, oParam.FontStyle, oParam.FontWeight, oParam.UnderlineSpecified, oParam.StrikeThroughSpecified, oParam.GdiCharSet, oParam.IsDrawGDI, oParam.GdiLogfont, oParam.BaseFontHeight, oParam.MLPROCompatible, oParam.PrinterDeviceDpm);

            double nCharacterWidth;
            // Same character width rule as the segment estimate: the font average, or FontWidth
            // scaled by the metric height over FontSize.
            if (oParam.FontWidth == 0) {

                //フォント規定の文字幅を使用
                nCharacterWidth = oCharacterAverageSize.Width;
            } else {

                //プロパティを基に(規定値とプロパティ値の比率 * サイズ)で文字幅を決めます
                nCharacterWidth = oParam.FontWidth * oCharacterAverageSize.Height / oParam.FontSize;
            }

            // Starting guess in characters. For example, 100 / 12 rounds to 8.
            int nCharacterIndex = (int)Math.Round(nLineWidth / nCharacterWidth);
            oInlineText.SeekDrawingText(nCharacterIndex);
        }

        /// <summary>
        /// 概算の文字位置を求める
        /// </summary>
        /// <param name="oInlineText">文字位置の格納先</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="nLineWidth">折り返しの文字の幅</param>
        static void SetSubstringWithinWidthApploximateTextSize(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth, ref GDIContext refContext) {

            //現在の文字位置の大体のサイズで改行するかどうかを判定する
            Size oApploximateTextSize = GetApproximateInlineTextSize(oInlineText, oParam, ref refContext);
            // If the guess fits, characters are added until the width is exceeded, and then one is
            // taken back. Otherwise characters are removed until the text fits or there is no
            // earlier position.
            if (oApploximateTextSize.Width <= nLineWidth) {

                //文字で改行できる文字列の長さが
                //文字列の幅を上回ったら、抜ける
                while (oInlineText.TrySeekNextCharacter()) {

                    oApploximateTextSize = GetApproximateInlineTextSize(oInlineText, oParam, ref refContext);
                    if (nLineWidth < oApploximateTextSize.Width) {
                        oInlineText.TrySeekBackCharacter();
                        return;
                    }
                }

                return;
            }

            if (nLineWidth != oApploximateTextSize.Width) {
                while (true) {

                    oApploximateTextSize = GetApproximateInlineTextSize(oInlineText, oParam, ref refContext);
                    if (oApploximateTextSize.Width <= nLineWidth) {
                        break;
                    } else {
                        if (!oInlineText.TrySeekBackCharacter())
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// 実際のサイズを基に現在の文字位置を求める
        /// </summary>
        /// <param name="oInlineText">文字位置の格納先</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="nLineWidth">折り返しの文字の幅</param>
        static void SetSubstringWithinWidthActualTextSize(LineBreakBuilder oInlineText, TextDrawingParam oParam, double nLineWidth, ref GDIContext refContext) {

            //現在の文字位置の大体のサイズで改行するかどうかを判定する
            Size oActualTextSize = GetTextSize(oInlineText, oParam, true, true, ref refContext);
            // Final pass using full layout sizes. The position it leaves is where BreakLineInWidth
            // cuts the line.
            if (oActualTextSize.Width <= nLineWidth) {

                //文字で改行できる文字列の長さが
                //文字列の幅を上回ったら、抜ける
                while (oInlineText.TrySeekNextCharacter()) {

                    oActualTextSize = GetTextSize(oInlineText, oParam, true, true, ref refContext);
                    if (nLineWidth < oActualTextSize.Width) {

                        oInlineText.TrySeekBackCharacter();
                        break;
                    }
                }

                return;
            }

            if (nLineWidth != oActualTextSize.Width) {
                while (true) {

                    oActualTextSize = GetTextSize(oInlineText, oParam, true, true, ref refContext);
                    if (oActualTextSize.Width <= nLineWidth) {
                        break;
                    } else {
                        if (!oInlineText.TrySeekBackCharacter())
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// 現在の文字列のバイト数を取得
        /// </summary>
        /// <param name="oInlineText">文字位置の格納先</param>
        /// <returns>指定のバイト数</returns>
        static int GetInlineTextByteCount(LineBreakBuilder oInlineText, TextDrawingParam oParam) {
            string sInlineText = oInlineText.GetSeekInlineDrawingText();
            // Byte count of the current selection in the parameter's Encoding.
            return oParam.Encoding.GetByteCount(sInlineText);
        }

        /// <summary>
        /// 現在の文字列の概算の文字列の幅を取得
        /// </summary>
        /// <param name="oInlineText">文字位置の格納先</param>
        /// <param name="oParam">設定情報</param>
        /// <returns>概算の文字列の幅</returns>
        static Size GetApproximateInlineTextSize(LineBreakBuilder oInlineText, TextDrawingParam oParam ,ref GDIContext refContext) {
            string sInlineText = oInlineText.GetSeekInlineDrawingText();
            // The approximate width is scaled by FontProp, so it can be compared with a width in
            // output units.
            return GetApproximateTextSize(oParam, sInlineText, true, oParam.FontProp, ref refContext);
        }

        /// <summary>
        /// 文章幅を求める
        /// </summary>
        /// <param name="oTextLines">行情報</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="bIsTransform">変換後の矩形を返却するか</param>
        /// <param name="bIsMeasureNormalStyle">通常サイズを返却するか</param>
        /// <returns>文章幅</returns>
        static Size GetTextSize(LineBreakBuilder oTextLines, TextDrawingParam oParam, bool bIsTransform, bool bIsMeasureNormalStyle, ref GDIContext refContext) {

            // GDI measurement measures each line separately and returns the size of the widest
            // one. The height is therefore one line's height, not the height of the whole block.
            if (oParam.IsDrawGDI) {
                Size oTextSize = new Size(0, 0);

                List<List<TextFormat>> aLineFormat = oTextLines.GetDrawingLines();

                int nLineCount = aLineFormat.Count;

                tagSIZE GdiMaxTextSize = new tagSIZE();

                for (int i = 0; i < nLineCount; i++) {

                    //描画する文字に変換
                    List<TextFormat> inlineFormats = TextFormat.MergeFormats(aLineFormat[i]);
                    string text = TextFormat.GetDrawingText(inlineFormats);

                    //GDIで、文字列の長さを取得
                    var GdiTextSize = new tagSIZE();

                    // Print sizing applies only when printing and not while text is being
                    // preprocessed.
                    FontService.GetTextSizeGDIRefContext(ref refContext, oParam, text, oParam.IsPrint && !oParam.PreProcessTextSize, !oParam.PreProcessTextSize, out GdiTextSize);

                    if (GdiTextSize.cx > GdiMaxTextSize.cx) {
                        GdiMaxTextSize = GdiTextSize;
                    }
                }

                oTextSize.Width = GdiMaxTextSize.cx;
                oTextSize.Height = GdiMaxTextSize.cy;

                return oTextSize;
            }
            else {
                // The clone, switched to normal style when bIsMeasureNormalStyle is set, is used
                // only on the glyph-aligned path. The ligature path measures with the parameter as
                // given.
                TextDrawingParam oAlignGlyphParam = oParam.Clone();
                if (bIsMeasureNormalStyle)
                    oAlignGlyphParam.FontStyle = FontStyles.Normal;

                if (oParam.IsEnabaleAlignGlyphSettings()) {
                    return GetTextSizeWithAlignGlyph(oTextLines, oAlignGlyphParam, bIsTransform);
                }
                else {
                    return GetTextSizeWithLigature(oTextLines, oParam, bIsTransform);
                }
            }
        }

        /// <summary>
        /// 文字毎に位置合わせした描画で文章幅を求める
        /// </summary>
        /// <param name="oTextLines">行情報</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="bIsTransform">変換後の矩形を返却するか</param>
        /// <returns>文字サイズ</returns>
        static Size GetTextSizeWithAlignGlyph(LineBreakBuilder oTextLines, TextDrawingParam oParam, bool bIsTransform) {
            List<TextDrawingTraceData> aTraceLogs;
            List<BitmapSource> aTraceBitmap;
            int nDrawingNumOfTimes = 0;
            bool bIsEnableWinFontLog = false;
            bool bIsWinFontCompError = false;
            // Measures by building the whole drawing with no area and top-left alignment. The
            // repeat count of zero means it is drawn once.
            DrawingGroup oDrawingGroup = CreateDrawing(true, oTextLines, HorizontalAlignment.Left, VerticalAlignment.Top, Size.Empty, oParam, bIsEnableWinFontLog, nDrawingNumOfTimes, out aTraceLogs, out aTraceBitmap, out bIsWinFontCompError).DrawingGroup;

            Rect oBound = oDrawingGroup.ClipGeometry.Bounds;

            if (bIsTransform) {
                Transform oTransform = oDrawingGroup.Transform;
                if (oTransform != null)
                    oBound = oTransform.TransformBounds(oBound);
            }

            return oBound.Size;
        }

        static Size GetTextSizeWithLigature(LineBreakBuilder oTextLines, TextDrawingParam oParam, bool bIsTransform) {
            List<TextDrawingTraceData> aTraceLogs;
            List<BitmapSource> aTraceBitmap;
            int nDrawingNumOfTimes = 0;
            bool bIsEnableWinFontLog = false;
            bool bIsWinFontCompError = false;
            // With bIsRenderText false no DrawingGroup is built, only bounds. No group exists to
            // carry the transform, so it is rebuilt from the parameter to map the bounds.
            Rect oBound = CreateDrawing(false, oTextLines, HorizontalAlignment.Left, VerticalAlignment.Top, Size.Empty, oParam, bIsEnableWinFontLog, nDrawingNumOfTimes, out aTraceLogs, out aTraceBitmap, out bIsWinFontCompError).ExtendedBound;

            if (bIsTransform) {
                Transform oTransform = CreateDrawingTransform(oParam);
                if (oTransform != null)
                    oBound = oTransform.TransformBounds(oBound);
            }

            return oBound.Size;
        }


        /// <summary>
        /// 概算の文字列の幅を取得
        /// </summary>
        /// <param name="oParam">設定情報</param>
        /// <param name="sText">文字種毎の文の配列情報</param>
        /// <param name="bIsActualRederingSize">実際の描画サイズを基に返却するか</param>
        /// <param name="nFontProp">1ドットあたりの文字サイズ</param>
        /// <returns>文字サイズ</returns>
        static Size GetApproximateTextSize(TextDrawingParam oParam, string sText, bool bIsActualRederingSize, double nFontProp, ref GDIContext refContext) {
            double nWidth = 0.0;
            double nHeight = 0.0;
            if (!oParam.IsDrawGDI) {
                // The WPF width includes trailing spaces and is multiplied by FontProp, the
                // horizontal scale that the drawing transform adds later.
                FormattedText oFormattedText = oParam.CreateFormattedText(sText);
                nWidth = oFormattedText.WidthIncludingTrailingWhitespace;
                nHeight = oFormattedText.Height;
                if (bIsActualRederingSize)
                    nWidth = (nWidth * (double)nFontProp);
            }
            else {
                tagSIZE sizeText = new tagSIZE();
                // If GDI measurement fails, the size stays 0 by 0.
                if (FontService.GetTextSizeGDIRefContext(ref refContext, oParam, sText, false, false, out sizeText)) {
                    nWidth = sizeText.cx;
                    nHeight = sizeText.cy;
                }
            }

            //処理上、予め加えられる文字幅を調整
            Size oApploximateTextSize = new Size(nWidth, nHeight);
            // On the glyph-aligned path the pitch sits between text elements. Example: four
            // letters with CharPitch 2 add 3 × 2 = 6. A zero or negative pitch adds nothing here,
            // and StringInfo counts a surrogate pair or a combining sequence as one element.
            if (oParam.IsEnabaleAlignGlyphSettings()) {

                if (oParam.CharPitch <= 0)
                    return oApploximateTextSize;

                StringInfo stringInfo = new StringInfo(sText);
                int InBetweenCount = stringInfo.LengthInTextElements - 1;
                if (InBetweenCount < 1)
                    return oApploximateTextSize;
                
                oApploximateTextSize.Width += (double)InBetweenCount * oParam.CharPitch;
            }

            return oApploximateTextSize;
        }


        /// <summary>
        /// 描画情報を作成
        /// </summary>
        /// <param name="bIsRenderText">文章を描画する場合True, しない場合False</param>
        /// <param name="oTextLines">文章の行情報</param>
        /// <param name="eHorizontalAlignment">水平揃え</param>
        /// <param name="eVerticalAlignment">垂直揃え</param>
        /// <param name="oSpecifiedSize">エリアの指定</param>
        /// <param name="oParam">設定情報</param>
        /// <returns>描画情報</returns>
        static DrawingResult CreateDrawing(bool bIsRenderText, LineBreakBuilder oTextLines, HorizontalAlignment eHorizontalAlignment, VerticalAlignment eVerticalAlignment, Size oSpecifiedSize, TextDrawingParam oParam, out List<TextDrawingTraceData> oTraceLogs) {

            // GDI drawing bypasses the lock and the WPF layout below.
            if (oParam.IsDrawGDI) {
                BitmapSource oTarget = null;
                return CreateDrawingGDI(bIsRenderText, oTextLines, oParam, out oTraceLogs, false, out oTarget);
            }

            // Held for the whole pass. Nested measuring calls reached from here enter it again on
            // the same thread.
            lock (m_oStaticSync) {
                oTraceLogs = new List<TextDrawingTraceData>();

                Size oActualTextSize = Size.Empty;

                DrawingGroup oDrawingGroup = null;
                if (bIsRenderText)
                    oDrawingGroup = new DrawingGroup();

                Rect oStandardBound = new Rect();
                Rect oExtendedBound = new Rect();

                List<List<TextFormat>> aLineFormat = oTextLines.GetDrawingLines();
                int nLineCount = aLineFormat.Count;

                Transform oDrawingTransform = CreateDrawingTransform(oParam);
                // The area, pitches and fixed cell are given in output units and are mapped
                // through the inverse into drawing units. Example: FontProp 0.5 halves X, so an
                // area 100 wide becomes 200 and a pitch of 4 becomes 8. A zero scale has no
                // inverse, and Transform.Inverse then returns null, so FontProp must be non-zero
                // here.
                GeneralTransform oDrawingInverse = oDrawingTransform.Inverse;

                if (null != oDrawingGroup)
                    oDrawingGroup.Transform = oDrawingTransform;

                //指定のサイズを描画座標系に変換
                Rect oSpecifiedBound = new Rect();
                if (!oSpecifiedSize.IsEmpty) {
                    oSpecifiedBound.Width = oSpecifiedSize.Width;
                    oSpecifiedBound.Height = oSpecifiedSize.Height;
                }

                Rect oSpecifiedRect = oDrawingInverse.TransformBounds(oSpecifiedBound);

                //文字ピッチの指定を描画向きに合わせて変更
                Point oNoTransformCharacterPitchAndLinePitch = new Point(oParam.CharPitch, oParam.LinePitch);
                Point oCharacterPitchAndLinePitch = oDrawingInverse.Transform(oNoTransformCharacterPitchAndLinePitch);

                //固定の文字サイズ設定を描画向きに合わせて変更
                Size oNoTransformFixedFontSize;
                // A fixed cell applies only with IsFontSizeFixed and a positive FontWidth. It
                // spans FontWidth by FontSize, swapped for sideways printer fonts, and becomes the
                // per-character cell in AlignGlyph.
                if (oParam.IsFontSizeFixed && 0 < oParam.FontWidth) {
                    Rect oFixedFontSize = new Rect(0, 0, oParam.FontWidth, oParam.FontSize);
                    if (oParam.IsSideway && oParam.IsPrinterFont)
                        oFixedFontSize = new Rect(0, 0, oParam.FontSize, oParam.FontWidth);
                    Rect oTransformFixedFontSize = oDrawingInverse.TransformBounds(oFixedFontSize);
                    oNoTransformFixedFontSize = oTransformFixedFontSize.Size;
                } else {
                    oNoTransformFixedFontSize = Size.Empty;
                }

                DrawingContext oDrawingContext = null;

                try {

                    if (null != oDrawingGroup) {
                        oDrawingContext = oDrawingGroup.Append();
                    }

                    //行ピッチ
                    double nCurrentLineSpacing = oCharacterPitchAndLinePitch.Y;

                    // Vertical alignment moves the block's start only when the text is taller than
                    // the area, and the clip folding below then hides the overflow. Example for
                    // Center: area 100 and text 140 give −20, so lines span −20 to 120, and after
                    // clipping the middle 100 shows. Bottom gives −40 and shows the last 100.
                    GDIContext oGDIContext = new GDIContext(false);
                    switch (eVerticalAlignment) {
                        case VerticalAlignment.Center:
                            if (oActualTextSize.IsEmpty) {
                                oActualTextSize = GetTextSize(oTextLines, oParam, false, false, ref oGDIContext);
                            }

                            double nStand = ((oSpecifiedRect.Height - oActualTextSize.Height) / 2.0);
                            if (nStand < 0) {
                                oStandardBound.Y = nStand;
                                oExtendedBound.Y = nStand;
                            }
                            break;
                        case VerticalAlignment.Bottom:
                            if (oActualTextSize.IsEmpty) {
                                oActualTextSize = GetTextSize(oTextLines, oParam, false, false, ref oGDIContext);
                            }

                            double nBottom = oSpecifiedRect.Height - oActualTextSize.Height;
                            if (nBottom < 0) {
                                oStandardBound.Y = nBottom;
                                oExtendedBound.Y = nBottom;
                            }
                            break;
                        // Stretch spreads spare height over the gaps between lines. Example: area
                        // 200, text 140 and 4 lines add 60 / 3 = 20 to each gap. A negative share
                        // adds nothing, and a single line is left alone.
                        case VerticalAlignment.Stretch:
                            if ((nLineCount - 1) > 0) {
                                if (oActualTextSize.IsEmpty) {
                                    oActualTextSize = GetTextSize(oTextLines, oParam, false, false, ref oGDIContext);
                                }

                                double nStretch = (oSpecifiedRect.Height - oActualTextSize.Height) / (nLineCount - 1);
                                nCurrentLineSpacing += Math.Max(nStretch, 0.0f);
                            }
                            break;
                        default:
                            break;
                    }
                    oGDIContext.Dispose();

                    GDIContext oGDIContext2 = new GDIContext(false);
                    for (int i = 0; i < nLineCount; i++) {
                        List<TextFormat> aTextformatLine = TextFormat.MergeFormats(aLineFormat[i]);
                        int nDrawinTextCount = TextFormat.GetDrawingText(aTextformatLine).Length;

                        // Each line starts at the bottom of everything drawn so far, and every
                        // line after the first adds the line spacing. A negative pitch cannot move
                        // a line above 0.
                        Point oLineOrigin = new Point(0, oStandardBound.Bottom);
                        if (i != 0) {
                            oLineOrigin.Y += nCurrentLineSpacing;
                            if (oLineOrigin.Y < 0)
                                oLineOrigin.Y = 0;
                        }

                        List<TextDrawingTraceData> aLineTraceLogs;
                        // Each line is first laid out at x 0. Alignment may then lay it out again
                        // at an offset, and the bounds of this first layout decide that offset.
                        CustomTextControl.DrawingResult oNoAlignedDrawing = CreateDrawingLine(bIsRenderText, aTextformatLine, oLineOrigin, oCharacterPitchAndLinePitch.X, oNoTransformFixedFontSize, oParam, out aLineTraceLogs);

                        DrawingResult oAlignedDrawing;
                        switch (eHorizontalAlignment) {
                            case HorizontalAlignment.Center:
                                if (oActualTextSize.IsEmpty) {
                                    oActualTextSize = GetTextSize(oTextLines, oParam, false, false, ref oGDIContext2);
                                }

                                double nCenterOffset;
                                if (0 < oSpecifiedRect.Width) {
                                    nCenterOffset = (Math.Min(oActualTextSize.Width, oSpecifiedRect.Width) - oNoAlignedDrawing.ExtendedBound.Width) / 2.0;
                                } else {
                                    nCenterOffset = (oActualTextSize.Width - oNoAlignedDrawing.ExtendedBound.Width) / 2.0;
                                }

                                if (0 < oNoAlignedDrawing.ExtendedBound.Width) {
                                    Point oAlignedLineOrigin = new Point(oLineOrigin.X + nCenterOffset, oLineOrigin.Y);
                                    oAlignedDrawing = CreateDrawingLine(bIsRenderText, aTextformatLine, oAlignedLineOrigin, oCharacterPitchAndLinePitch.X, oNoTransformFixedFontSize, oParam, out aLineTraceLogs);
                                } else {
                                    oAlignedDrawing = oNoAlignedDrawing;
                                }
                                break;
                            case HorizontalAlignment.Right:
                                if (oActualTextSize.IsEmpty) {
                                    oActualTextSize = GetTextSize(oTextLines, oParam, false, false, ref oGDIContext2);
                                }

                                double nRightOffset;
                                if (0 < oSpecifiedRect.Width) {
                                    // Right offset, for example 200 − 120 = 80. A zero offset
                                    // keeps the first layout.
                                    nRightOffset = Math.Min(oActualTextSize.Width, oSpecifiedRect.Width) - oNoAlignedDrawing.ExtendedBound.Width;
                                } else {
                                    nRightOffset = oActualTextSize.Width - oNoAlignedDrawing.ExtendedBound.Width;
                                }

                                if (0 < oNoAlignedDrawing.ExtendedBound.Width && nRightOffset != 0) {
                                    Point oAlignedLineOrigin = new Point(oLineOrigin.X + nRightOffset, oLineOrigin.Y);
                                    oAlignedDrawing = CreateDrawingLine(bIsRenderText, aTextformatLine, oAlignedLineOrigin, oCharacterPitchAndLinePitch.X, oNoTransformFixedFontSize, oParam, out aLineTraceLogs);
                                } else {
                                    oAlignedDrawing = oNoAlignedDrawing;
                                }
                                break;
                            case HorizontalAlignment.Stretch:
                                double nStretchSpace = oSpecifiedRect.Width - oNoAlignedDrawing.ExtendedBound.Width;
                                if (0 < oNoAlignedDrawing.ExtendedBound.Width && 0 < nStretchSpace && 0 < (nDrawinTextCount - 1)) {
                                    double nCurrentCharacterPitch = oCharacterPitchAndLinePitch.X + (nStretchSpace / (nDrawinTextCount - 1));

                                    oAlignedDrawing = CreateDrawingLine(bIsRenderText, aTextformatLine, oLineOrigin, nCurrentCharacterPitch, oNoTransformFixedFontSize, oParam, out aLineTraceLogs);
                                } else {
                                    oAlignedDrawing = oNoAlignedDrawing;
                                }
                                break;
                            default:
                                oAlignedDrawing = oNoAlignedDrawing;
                                break;
                        }

                        if (null != oDrawingContext)
                            oDrawingContext.DrawDrawing(oAlignedDrawing.DrawingGroup);

                        // The bounds of all lines are unioned. Trace logs come from the layout
                        // that was actually drawn.
                        oStandardBound.Union(oAlignedDrawing.StandardBound);
                        oExtendedBound.Union(oAlignedDrawing.ExtendedBound);
                        oTraceLogs.AddRange(aLineTraceLogs);
                    }
                    oGDIContext2.Dispose();

                } finally {
                    // Closing the context commits the appended drawings to the group.
                    if (null != oDrawingContext)
                        oDrawingContext.Close();
                }

                // The clip starts from the extended bound, so overhanging ink is kept. A negative
                // X or Y is folded into the size and the rect is moved to 0, so anything drawn
                // above or left of 0 falls outside the clip.
                Rect oClipRect = oExtendedBound;

                //マイナス部分を移動させないように座標補正
                if (oClipRect.X < 0) {
                    oClipRect.Width -= oClipRect.X;
                    oClipRect.X = 0;
                }
                if (oClipRect.Y < 0) {
                    oClipRect.Height -= oClipRect.Y;
                    oClipRect.Y = 0;
                }

                //指定エリアを超える場合は、シュリンク
                if (0 < oSpecifiedRect.Width && (oSpecifiedRect.Width < oClipRect.Width)) {
                    oClipRect.Width = oSpecifiedRect.Width;
                }
                if (0 < oSpecifiedRect.Height && (oSpecifiedRect.Height < oClipRect.Height)) {
                    oClipRect.Height = oSpecifiedRect.Height;
                }

                if (null != oDrawingGroup)
                    oDrawingGroup.ClipGeometry = new RectangleGeometry(oClipRect);

                // Both bounds get the clip rect, so callers see one rectangle in drawing units.
                CustomTextControl.DrawingResult oDrawingResult = new CustomTextControl.DrawingResult();
                oDrawingResult.DrawingGroup = oDrawingGroup;
                oDrawingResult.StandardBound = oClipRect;
                oDrawingResult.ExtendedBound = oClipRect;


                return oDrawingResult;
            }
        }

        /// <summary>
        /// Bitmap作成の描画情報を作成
        /// </summary>
        /// <param name="bIsRenderText">文章を描画する場合True, しない場合False</param>
        /// <param name="oTextLines">文章の行情報</param>
        /// <param name="eHorizontalAlignment">水平揃え</param>
        /// <param name="eVerticalAlignment">垂直揃え</param>
        /// <param name="oSpecifiedSize">エリアの指定</param>
        /// <param name="oParam">設定情報</param>
        /// <returns>Bitmap作成の描画情報を</returns>
        static DrawingResult CreateDrawing(bool bIsRenderText, LineBreakBuilder oTextLines, HorizontalAlignment eHorizontalAlignment, VerticalAlignment eVerticalAlignment, Size oSpecifiedSize, TextDrawingParam oParam, bool bIsEnableWinFontLog, int nDrawingCountout, out List<TextDrawingTraceData> oTraceLogs, out List<BitmapSource> oTraceBitmap, out bool bIsWinFontCompError) {

            bIsWinFontCompError = false;
            oTraceBitmap = new List<BitmapSource>();

            byte[] oPixels1, oPixels2;
            int nTryCount = 1;
            // Draws once, then optionally redraws to check that the output is stable. Printer
            // fonts and a count of 0 return the first drawing as it is. A count of 1 also records
            // one bitmap. Larger counts redraw until that many drawings exist or the pixels
            // differ. For example, with 3 the second and third drawings are each compared against
            // the first.
            DrawingResult oDrawingResult = CreateDrawing(bIsRenderText, oTextLines, eHorizontalAlignment, eVerticalAlignment, oSpecifiedSize, oParam, out oTraceLogs);

            // プリンタフォントの場合は繰り返し描画は行わない
            if (true == oParam.IsPrinterFont)
            {
                return  oDrawingResult;
            }

            if (nDrawingCountout == 0) return oDrawingResult;

            // Pixels of the first drawing are the reference for every later comparison, and its
            // bitmap is always kept in oTraceBitmap.
            GetDrawingBitmapSimple(oDrawingResult,out oPixels1, out oTraceBitmap);

            if (nDrawingCountout < 2) return oDrawingResult;
            while (true) {
                nTryCount++;
                List<TextDrawingTraceData> oLog1 = new List<TextDrawingTraceData>();
                List<BitmapSource> oTraceBitmap1 = new List<BitmapSource>();
                oDrawingResult = CreateDrawing(bIsRenderText, oTextLines, eHorizontalAlignment, eVerticalAlignment, oSpecifiedSize, oParam, out oLog1);
                GetDrawingBitmapSimple(oDrawingResult, out oPixels2, out oTraceBitmap1);

                //ログ1を回収
                if (bIsEnableWinFontLog) 
                { 
                    // Logs and bitmaps from repeat draws are collected only when
                    // bIsEnableWinFontLog is set. The first draw's logs are always kept.
                    oTraceLogs.AddRange(oLog1); 
                    oTraceBitmap.AddRange(oTraceBitmap1); 
                }

                // The first pixel difference sets bIsWinFontCompError and stops the loop. The
                // returned result is always the last drawing made.
                if (!oPixels1.SequenceEqual(oPixels2)) {
                    bIsWinFontCompError = true;
                    break;
                }

                if ((nDrawingCountout <= nTryCount))
                    break;
            }

            return oDrawingResult;
        }

        /// <summary>
        /// GDI描画情報を作成
        /// </summary>
        /// <param name="bIsRenderText">文章を描画する場合True, しない場合False</param>
        /// <param name="oTextLines">文章の行情報</param>
        /// <param name="eHorizontalAlignment">水平揃え</param>
        /// <param name="eVerticalAlignment">垂直揃え</param>
        /// <param name="oSpecifiedSize">エリアの指定</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="bIsEnableWinFontLog">バイナリ描画画像ログの取得</param>
        /// <param name="nDrawingCountout">比較回数</param>
        /// <param name="oTraceLogs">描画画像ログの格納先</param>
        /// <param name="oTraceBitmap">描画画像ログの格納先</param>
        /// <param name="bIsWinFontCompError">比較した回数が一致したかの判定先</param>
        /// <returns>Bitmap作成の描画情報を</returns>
        static DrawingResult CreateDrawingGDI(bool bIsRenderText, LineBreakBuilder oTextLines, HorizontalAlignment eHorizontalAlignment, VerticalAlignment eVerticalAlignment, Size oSpecifiedSize, TextDrawingParam oParam, bool bIsEnableWinFontLog, int nDrawingCountout, out List<TextDrawingTraceData> oTraceLogs, out List<BitmapSource> oTraceBitmap, out bool bIsWinFontCompError, bool bSkipBrushMode, out BitmapSource oOutBtimapSource) {

            bIsWinFontCompError = false;
            oTraceBitmap = new List<BitmapSource>();

            byte[] oPixels1, oPixels2;
            int nTryCount = 1;
            oOutBtimapSource = null;
            // Same repeat-and-compare scheme as CreateDrawing, using the GDI drawer. When brush
            // mode is skipped, oOutBtimapSource ends up holding the bitmap of the last drawing
            // made.
            DrawingResult oDrawingResult = CreateDrawingGDI(true, oTextLines, oParam, out oTraceLogs, bSkipBrushMode, out oOutBtimapSource);

            // プリンタフォントの場合は繰り返し描画は行わない
            if (true == oParam.IsPrinterFont)
            {
                return oDrawingResult;
            }
            if (nDrawingCountout == 0) return oDrawingResult;

            GetDrawingBitmapSimple(oDrawingResult, out oPixels1, out oTraceBitmap);

            if (nDrawingCountout < 2) return oDrawingResult;
            while (true) {
                nTryCount++;
                List<TextDrawingTraceData> oLog1 = new List<TextDrawingTraceData>();
                List<BitmapSource> oTraceBitmap1 = new List<BitmapSource>();
                oDrawingResult = CreateDrawingGDI(true, oTextLines, oParam, out oLog1, bSkipBrushMode, out oOutBtimapSource);
                GetDrawingBitmapSimple(oDrawingResult, out oPixels2, out oTraceBitmap1);

                //ログ1を回収
                if (bIsEnableWinFontLog)
                {
                    oTraceLogs.AddRange(oLog1);
                    oTraceBitmap.AddRange(oTraceBitmap1);
                }

                if (!oPixels1.SequenceEqual(oPixels2)) {
                    bIsWinFontCompError = true;
                    break;
                }

                if ((nDrawingCountout <= nTryCount))
                    break;
            }

            return oDrawingResult;
        }

        /// <summary>
        /// GDI描画情報を作成
        /// </summary>
        /// <param name="bIsRenderText">文章を描画する場合True, しない場合False</param>
        /// <param name="oTextLines">文章の行情報</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="oTraceLogs">描画画像ログの格納先</param>
        /// <returns>GDI描画情報 を</returns>
        static DrawingResult CreateDrawingGDI(bool bIsRenderText, LineBreakBuilder oTextLines, TextDrawingParam oParam, out List<TextDrawingTraceData> oTraceLogs, bool bSkipBrushMode, out BitmapSource oOutBtimapSource) {

            oTraceLogs = new List<TextDrawingTraceData>();

            DrawingGroup oDrawingGroup = null;
            if (bIsRenderText)
                oDrawingGroup = new DrawingGroup();

            Rect oStandardBound = new Rect();

            List<List<TextFormat>> aLineFormat = oTextLines.GetDrawingLines();
            int nLineCount = aLineFormat.Count;

            tagSIZE oTextSize = new tagSIZE();
            oOutBtimapSource = null;

            // The group transform is identity. Sizes come straight from the GDI bitmap.
            Transform oDrawingTransform = new ScaleTransform(1, 1);

            GeneralTransform oDrawingInverse = oDrawingTransform.Inverse;

            if (null != oDrawingGroup)
                oDrawingGroup.Transform = oDrawingTransform;

            DrawingContext oDrawingContext = null;

            try {
                if (null != oDrawingGroup) {
                    oDrawingContext = oDrawingGroup.Append();
                }

                //--- GDIで、文字列の長さを取得  
                GDITextObject oGDITextBitmapTarget = new GDITextObject();
                // The first pass measures each line with GDI to find the widest. Print sizing
                // applies only when printing and not during preprocessing.
                oGDITextBitmapTarget.BeginCalc(oParam, oParam.IsPrint && !oParam.PreProcessTextSize, !oParam.PreProcessTextSize);

                //最大文字列サイズを取得
                var CurGdiTextSize = new tagSIZE();

                for (int i = 0; i < nLineCount; i++) {

                    //描画する文字に変換
                    List<TextFormat> inlineFormats = TextFormat.MergeFormats(aLineFormat[i]);
                    string text = "";
                    foreach (var item in inlineFormats) {
                        text += item.DrawingText;
                    }

                    //GDIで、文字列の長さを取得
                    oGDITextBitmapTarget.GetTextSizeGDI(oParam, text, !oParam.PreProcessTextSize, out CurGdiTextSize);
                    if (CurGdiTextSize.cx > oTextSize.cx) {
                        oTextSize = CurGdiTextSize;
                    }
                }
                oGDITextBitmapTarget.EndCalc();

                tagSIZE SizeMax = new tagSIZE();
                SizeMax = oTextSize;

                // The block height is the widest line's height times the line count, plus the
                // truncated LinePitch for each gap. Example: a widest line of 180 × 24, 3 lines
                // and a pitch of 6 give 24 × 3 + 6 × 2 = 84.
                if (nLineCount > 0) {
                    SizeMax.cy = SizeMax.cy * nLineCount;
                    //行ピッチを描画サイズに反映
                    SizeMax.cy += ((int)oParam.LinePitch) * (nLineCount - 1);     
                }

                // The block size is stored on the parameter, which changes the caller's object.
                // The bitmap size and every line's start point below are derived from it.
                oParam.GdiMaxLineSize = new tagSIZE();
                oParam.GdiMaxLineSize = SizeMax;

                //ビットマップサイズの取得
                Size BitmapSize = new Size();
                Point StartPoint = new Point(0, 0);
                Point AddPoint = new Point(0, 0);
                // Outside preprocessing, the bitmap size is the block rotated by FontAngle,
                // adjusted by GetPrintSizeGDI when printing. StartPoint receives the position
                // where the rotated block begins.
                if (false == oParam.PreProcessTextSize) {
                    FontService.GetSizeToAngleGDI(oParam.FontAngle, new Size(oParam.GdiMaxLineSize.cx, oParam.GdiMaxLineSize.cy), out StartPoint, out BitmapSize);

                    if (oParam.IsPrint) {
                        BitmapSize = FontService.GetPrintSizeGDI(BitmapSize);
                    }
                }

                GDITextObject oGDITextBitmap = new GDITextObject();
                oGDITextBitmap.BeginDraw(oParam, (int)BitmapSize.Width, (int)BitmapSize.Height, bSkipBrushMode);

                // Degrees to radians. For example, 90 becomes about 1.5708.
                double Rad = oParam.FontAngle * 3.1415926535 / 180.0f;
                double Sine = Math.Sin(Rad);
                double Cosine = Math.Cos(Rad);

                for (int i = 0; i < nLineCount; i++) {

                    //描画する文字に変換
                    List<TextFormat> inlineFormats = ParseInlinePart(TextFormat.MergeFormats(aLineFormat[i]), oParam);

                    if (0 < i) {
                        int MovWidth = (oTextSize.cy + ((int)oParam.LinePitch)) * i;
                        AddPoint.X = ((int)(MovWidth * Sine));
                        AddPoint.Y = ((int)(MovWidth * Cosine));
                    }

                    // Outside preprocessing, the start point is recomputed from the block size for
                    // every line before that line's offset is added.
                    BitmapSize.Width = oParam.GdiMaxLineSize.cx;
                    BitmapSize.Height = oParam.GdiMaxLineSize.cy;
                    if (false == oParam.PreProcessTextSize) {
                        FontService.GetSizeToAngleGDI(oParam.FontAngle, BitmapSize, out StartPoint, out BitmapSize);
                    }
                    StartPoint.X += AddPoint.X;
                    StartPoint.Y += AddPoint.Y;

                    {
                        int nCount = inlineFormats.Count;
                        for (int j = 0; j < nCount; j++) {
                            string text = inlineFormats[j].DrawingText;
                            // Empty segments are drawn as a newline string, so each one still
                            // reaches DrawTextBitmap.
                            if (string.IsNullOrEmpty(text)) {
                                text = "\n";
                            }

                            //---- GDIで描画
                            oGDITextBitmap.DrawTextBitmap(text, (int)StartPoint.X, (int)StartPoint.Y);
                        }
                    }
                }

                BitmapSource oSource = null;
                // EndDraw yields the bitmap. It is drawn at 0,0 at its own size, its size becomes
                // the bounds, and when brush mode is skipped it is also handed out.
                if (oGDITextBitmap.EndDraw(oParam, out oSource, bSkipBrushMode)) {
                    if (null != oSource) {
                        if (null != oDrawingContext)
                        {
                            oDrawingContext.DrawImage(oSource, new Rect(0, 0, (int)oSource.Width, (int)oSource.Height));
                        }
                        oStandardBound.Width = oSource.Width;
                        oStandardBound.Height = oSource.Height;

                        if (bSkipBrushMode) 
                        {
                            oOutBtimapSource = oSource;
                        }
                    }
                }
            } catch (System.Exception) {
                // Any failure in this block surfaces as WindowsFontGDIException.
                throw new WindowsFontGDIException();
            } finally {
                if (null != oDrawingContext)
                {
                    oDrawingContext.Close();
                }
            }


            // Negative origins are folded the same way as in CreateDrawing. There is no area clamp
            // here.
            Rect oClipRect = oStandardBound;
            //マイナス部分を移動させないように座標補正
            if (oClipRect.X < 0) {
                oClipRect.Width -= oClipRect.X;
                oClipRect.X = 0;
            }
            if (oClipRect.Y < 0) {
                oClipRect.Height -= oClipRect.Y;
                oClipRect.Y = 0;
            }

            if (null != oDrawingGroup)
                oDrawingGroup.ClipGeometry = new RectangleGeometry(oClipRect);

            CustomTextControl.DrawingResult oDrawingResult = new CustomTextControl.DrawingResult();
            oDrawingResult.DrawingGroup = oDrawingGroup;
            oDrawingResult.StandardBound = oClipRect;
            oDrawingResult.ExtendedBound = oClipRect;

            return oDrawingResult;
        }


        /// <summary>
        /// 描画トランスフォーム情報を取得
        /// </summary>
        /// <param name="oParam">設定情報</param>
        /// <returns>描画トランスフォーム情報</returns>
        static Transform CreateDrawingTransform(TextDrawingParam oParam) {

            // FontProp scales X, or Y for sideways printer fonts. Example: FontProp 0.8 gives
            // (0.8, 1). With IsSharpDpiAwareness true and a DpiScaling of 1.25 the scale becomes
            // (1.0, 1.25).
            ScaleTransform oDrawingTransform = oParam.IsSideway && oParam.IsPrinterFont
                ? new ScaleTransform(1, oParam.FontProp)
                : new ScaleTransform(oParam.FontProp, 1);

            //GDI描画時は等倍で描画する
            if (oParam.IsDrawGDI) {
                // GDI drawings use identity whatever FontProp is.
                oDrawingTransform = new ScaleTransform(1, 1);
            } else {

                //DPIの影響を受けない
                if (oParam.IsSharpDpiAwareness()) {
                    double nDpiScaling = DpiResolver.DpiScaling;
                    oDrawingTransform.ScaleX *= nDpiScaling;
                    oDrawingTransform.ScaleY *= nDpiScaling;
                }
            }

            return oDrawingTransform;
        }

        /// <summary>
        /// 書式別の描画情報を作成
        /// </summary>
        /// <param name="bIsRenderText">文章を描画する場合True, しない場合False</param>
        /// <param name="oLineFormats">改行毎の書式別文章</param>
        /// <param name="oOrigin">描画パラメーターから切り出した文章に位置</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="oLineTraceLogs">トレース情報</param>
        /// <returns>書式別の描画情報</returns>
        static DrawingResult CreateDrawingLine(bool bIsRenderText, List<TextFormat> oLineFormats, Point oOrigin, double nCharacterPitch, Size oFixedFontSize, TextDrawingParam oParam, out List<TextDrawingTraceData> oLineTraceLogs) {

            //文字の種類別の部分文字列
            List<TextFormat> oLineParts = ParseInlinePart(oLineFormats, oParam);

            // The glyph-aligned path applies character pitch and fixed cells. Otherwise parts are
            // drawn as whole FormattedText, in order for left-to-right text or reversed for
            // right-to-left.
            if (oParam.IsEnabaleAlignGlyphSettings())
                return DrawLineWithGlyphRun(oLineParts, oOrigin, nCharacterPitch, oFixedFontSize, oParam, out oLineTraceLogs);

            if (!oParam.IsRightToLeft) {
                return DrawLineWithLigatureLeftToRight(bIsRenderText, oLineParts, oOrigin, oParam, out oLineTraceLogs);
            } else {
                return DrawLineWithLigatureRightToLeft(bIsRenderText, oLineParts, oOrigin, oParam, out oLineTraceLogs);
            }
        }


        /// <summary>
        /// 文字種毎の文の配列情報を行に分解
        /// </summary>
        /// <param name="oLineFormats">文字種毎の文の配列情報</param>
        /// <param name="oParam">設定情報</param>
        /// <returns>改行が合った文の配列情報</returns>
        static List<TextFormat> ParseInlinePart(List<TextFormat> oLineFormats, TextDrawingParam oParam) {
            List<TextFormat> oLineParts = new List<TextFormat>();

            //単語の分割
            foreach (TextFormat oTextFormat in oLineFormats) {
                string sText = oTextFormat.DrawingText;
                // An empty format becomes a newline part, so it still has a place in the part
                // list.
                if (string.IsNullOrEmpty(sText)) {
                    oLineParts.Add(oTextFormat.CreateNew("\n"));
                } else {
                    // Sideways text is split into runs in which every character has the same byte
                    // count in Encoding, measured one UTF-16 unit at a time. Example: if letters
                    // take 1 byte and kana take 2, two letters followed by two kana give two
                    // parts.
                    if (oParam.IsSideway) {

                        //バイト数の単位に行を分割

                        int nIndex = 0;
                        while (nIndex < sText.Length) {
                            int nStartIndex = nIndex;

                            int nBeforeCharacterByteCount = 0;
                            bool bIsEndLoop = false;
                            while (nIndex < sText.Length && false == bIsEndLoop) {
                                string newString = sText.Substring(nIndex, 1);
                                int nCharacterByteCount = oParam.Encoding.GetByteCount(newString);
                                // The first character of a run sets the byte count that the rest
                                // of the run must match.
                                if (0 >= nBeforeCharacterByteCount) {
                                    nBeforeCharacterByteCount = nCharacterByteCount;
                                }
                                if (nBeforeCharacterByteCount == nCharacterByteCount) {
                                    nIndex++;
                                }
                                else {
                                    bIsEndLoop = true;
                                }
                            }

                            string sElement = sText.Substring(nStartIndex, nIndex - nStartIndex);

                            if (string.IsNullOrEmpty(sElement)) {
                                oLineParts.Add(oTextFormat.CreateNew("\n"));
                            } else {
                                oLineParts.Add(oTextFormat.CreateNew(sElement));
                            }
                        }
                    } else {

                        //単語単位に行を分割

                        oLineParts.Add(oTextFormat.CreateNew(sText));
                    }
                }
            }

            return oLineParts;
        }

        /// <summary>
        /// 文字毎に位置合わせして文の描画情報を作成
        /// </summary>
        /// <param name="oLineParts">単語の分割配列情報</param>
        /// <param name="oOrigin">描画パラメーターから切り出した文章に位置</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="oLineTraceLogs">トレース情報</param>
        /// <returns>文の描画情報</returns>
        static DrawingResult DrawLineWithGlyphRun(List<TextFormat> oLineParts, Point oOrigin, double nCharacterPitch, Size oFixedFontSize, TextDrawingParam oParam, out List<TextDrawingTraceData> oLineTraceLogs) {

            Rect oStandardBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);
            Rect oExtendedBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);


            Rect oLastCharlocalRect = new Rect(oOrigin.X, oOrigin.Y, 0, 0);

            Point oDrawingOrigin = oStandardBound.TopRight;

            oLineTraceLogs = new List<TextDrawingTraceData>();

            DrawingGroup oDrawingGroup = new DrawingGroup();
            using (DrawingContext oDrawingContext = oDrawingGroup.Open()) {

                for (int i = 0; i < oLineParts.Count; i++) {

                    bool bIsFirstPartofLine = (0 == i) ? true : false;
                    bool bIsLastPartofLine = ((oLineParts.Count - 1) == i) ? true : false;

                    TextFormat oLinePart = oLineParts[i];
                    TextDrawingParam oDrawingParam = oParam.SetTextFormat(oLinePart);

                    // Each part is drawn into a throwaway DrawingVisual and its drawing is read
                    // back. WPF's own shaping therefore produces the glyph runs that AlignGlyph
                    // rebuilds.
                    FormattedText oFormattedText = oDrawingParam.CreateFormattedText(oLinePart.DrawingText);

                    //擬似文字列描画による文字位置情報の取得
                    DrawingVisual oDrawingVisual = new DrawingVisual();
                    using (DrawingContext oNewDrawingContext = oDrawingVisual.RenderOpen()) {

                        oNewDrawingContext.DrawText(oFormattedText, new Point(0, 0));
                    }

                    DrawingGroup oDrawingGroupAlignGlyph = VisualTreeHelper.GetDrawing(oDrawingVisual);

                    Rect oNoTransformTextBound = new Rect(0, 0, 0, 0);

                    //単語間隔描画
                    Thickness oMargin = new Thickness();
                    // Between parts the pitch moves the origin. If the previous character's width
                    // plus a negative pitch is below 0, the pitch is cut so the origin goes back
                    // at most that width. Example: width 10 and pitch −14 give −4, so the pitch
                    // becomes −10.
                    if (0 != i) {
                        double nConvertCharPitch = nCharacterPitch;

                        //マイナスの時に後退を調整
                        double nSubPitch = oLastCharlocalRect.Width;
                        nSubPitch += nConvertCharPitch;
                        if (nSubPitch < 0)
                            nConvertCharPitch -= nSubPitch;


                        oDrawingOrigin.X += nConvertCharPitch;
                        // The pitch that was applied goes in as the left margin, so AlignGlyph's
                        // bounds cover the gap before the part.
                        oMargin.Left = nConvertCharPitch;
                        oLastCharlocalRect = new Rect(oDrawingOrigin, new Size());
                    }

                    //プロポーショナルに応じて、文字サイズ、文字間を調整
                    List<TextDrawingTraceData> aPartTraceLogs;
                    CustomTextControl.DrawingResult oAlignGlyphResult = AlignGlyph(bIsFirstPartofLine, bIsLastPartofLine, oDrawingGroupAlignGlyph, oDrawingOrigin, oNoTransformTextBound, oMargin, nCharacterPitch, oFixedFontSize, oDrawingParam, ref oLastCharlocalRect, out aPartTraceLogs);
                    oDrawingContext.DrawDrawing(oAlignGlyphResult.DrawingGroup);
                    oLineTraceLogs.AddRange(aPartTraceLogs);

                    oStandardBound.Union(oAlignGlyphResult.StandardBound);
                    oExtendedBound.Union(oAlignGlyphResult.ExtendedBound);

                    // A part with no drawn height still takes its height from the FormattedText,
                    // so blank lines keep a line height.
                    if (oStandardBound.Height <= 0)
                        oStandardBound.Height = Math.Max(oStandardBound.Height, oFormattedText.Height);
                    oExtendedBound.Height = Math.Max(oExtendedBound.Height, oFormattedText.Height);

                    // AlignGlyph moved oLastCharlocalRect through ref, and the next part starts at
                    // its right edge.
                    oDrawingOrigin = oLastCharlocalRect.TopRight;
                }
            }

            CustomTextControl.DrawingResult oAlignedResult = new CustomTextControl.DrawingResult();
            oAlignedResult.DrawingGroup = oDrawingGroup;
            oAlignedResult.StandardBound = oStandardBound;
            oAlignedResult.ExtendedBound = oExtendedBound;

            return oAlignedResult;
        }

        /// <summary>
        /// 合字で描画する文の描画情報を作成
        /// </summary>
        /// <param name="bIsRenderText">文章を描画する場合True, しない場合False</param>
        /// <param name="oLineParts">単語の分割配列情報</param>
        /// <param name="oOrigin">描画パラメーターから切り出した文章に位置</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="oLineTraceLogs">トレース情報</param>
        /// <returns>文の描画情報</returns>
        static DrawingResult DrawLineWithLigatureLeftToRight(bool bIsRenderText, List<TextFormat> oLineParts, Point oOrigin, TextDrawingParam oParam, out List<TextDrawingTraceData> oLineTraceLogs) {

            Rect oStandardBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);
            Rect oExtendedBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);

            double nOverhangLeading = 0;
            double nOverhangTrailing = 0;

            oLineTraceLogs = new List<TextDrawingTraceData>();

            DrawingGroup oDrawingGroup = null;
            DrawingContext oDrawingContext = null;
            try {
                if (bIsRenderText) {
                    oDrawingGroup = new DrawingGroup();
                    oDrawingContext = oDrawingGroup.Open();
                }

                for (int i = 0; i < oLineParts.Count; i++) {

                    bool bIsFirstPartofLine = (0 == i) ? true : false;
                    bool bIsLastPartofLine = ((oLineParts.Count - 1) == i) ? true : false;

                    TextFormat oLinePart = oLineParts[i];
                    TextDrawingParam oDrawingParam = oParam.SetTextFormat(oLinePart);
                    FormattedText oFormattedText = oDrawingParam.CreateFormattedText(oLinePart.DrawingText);

                    // Widths are unscaled FormattedText widths that include trailing spaces. The
                    // drawing transform applies FontProp later.
                    Size oStandardTextSize = GetTextSizeWithoutAlignGlyph(oFormattedText, false, false, false, oDrawingParam.FontProp);

                    // Leading overhang comes from the first part and trailing overhang from the
                    // last. Both widen only the extended bound, at the end.
                    if (bIsFirstPartofLine) {
                        nOverhangLeading = GetOverhangLeading(oFormattedText);
                    }
                    if (bIsLastPartofLine) {
                        nOverhangTrailing = GetOverhangTrailing(oFormattedText);
                    }

                    // Parts are placed end to end at the current right edge of the standard bound.
                    Point oDrawingPoint = oStandardBound.TopRight;

                    oStandardBound.Union(new Rect(oDrawingPoint, oStandardTextSize));
                    oExtendedBound.Union(oStandardBound);

                    if (null != oDrawingContext) {
                        oDrawingContext.DrawText(oFormattedText, oDrawingPoint);

                        // Trace data is recorded only when drawing and when the part's own
                        // parameter asks for it.
                        if (oDrawingParam.IsTraceRendering) {
                            TextDrawingTraceData aTraceLog = new TextDrawingTraceData(oDrawingPoint, oFormattedText.Text, oDrawingParam);
                            oLineTraceLogs.Add(aTraceLog);
                        }
                    }

                    if (oStandardBound.Height <= 0)
                        oStandardBound.Height = Math.Max(oStandardBound.Height, oFormattedText.Height);
                    oExtendedBound.Height = Math.Max(oExtendedBound.Height, oFormattedText.Height);
                }
            } finally {
                if (null != oDrawingContext)
                    oDrawingContext.Close();
            }

            // Example: overhangs of 3 and 2 widen the extended bound by 5.
            oExtendedBound.Width += nOverhangLeading + nOverhangTrailing;

            CustomTextControl.DrawingResult oResult = new CustomTextControl.DrawingResult();
            oResult.DrawingGroup = oDrawingGroup;
            oResult.StandardBound = oStandardBound;
            oResult.ExtendedBound = oExtendedBound;

            return oResult;
        }

        /// <summary>
        /// ブロック解析したデータから合字が可能な部分を特定して可能な場合は合字で描画する文の描画情報を作成
        /// </summary>
        /// <param name="bIsRenderText">文章を描画する場合True, しない場合False</param>
        /// <param name="oLineParts">単語の分割配列情報</param>
        /// <param name="oOrigin">描画パラメーターから切り出した文章に位置</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="oLineTraceLogs">トレース情報</param>
        /// <returns>文の描画情報</returns>
        static DrawingResult DrawLineWithLigatureRightToLeft(bool bIsRenderText, List<TextFormat> oLineParts, Point oOrigin, TextDrawingParam oParam, out List<TextDrawingTraceData> oLineTraceLogs) {

            Rect oStandardBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);
            Rect oExtendedBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);

            double nOverhangLeading = 0;
            double nOverhangTrailing = 0;

            oLineTraceLogs = new List<TextDrawingTraceData>();

            DrawingGroup oDrawingGroup = null;
            DrawingContext oDrawingContext = null;
            try {
                if (bIsRenderText) {
                    oDrawingGroup = new DrawingGroup();
                    oDrawingContext = oDrawingGroup.Open();
                }

                // Parts are walked from last to first, so the last part takes the leftmost slot
                // and part 0 the rightmost. The first and last flags still use the original
                // indices.
                for (int i = oLineParts.Count - 1; 0 <= i; i--) {

                    bool bIsFirstPartofLine = (0 == i) ? true : false;
                    bool bIsLastPartofLine = ((oLineParts.Count - 1) == i) ? true : false;

                    TextFormat oLinePart = oLineParts[i];
                    TextDrawingParam oDrawingParam = oParam.SetTextFormat(oLinePart);
                    FormattedText oFormattedText = oDrawingParam.CreateFormattedText(oLinePart.DrawingText);

                    //スペースが前半に付着するので、スペースを置き換える
                    string sTargetString = oLinePart.DrawingText.Replace(" ", "\xA0");
                    FormattedText oFormattedTextDynamic = oDrawingParam.CreateFormattedText(sTargetString);

                    // Width and overhangs are measured on the no-break-space version, but the
                    // original text is what gets drawn.
                    Size oStandardTextSize = GetTextSizeWithoutAlignGlyph(oFormattedTextDynamic, false, false, false, oDrawingParam.FontProp);

                    if (bIsFirstPartofLine) {
                        nOverhangLeading = GetOverhangLeading(oFormattedTextDynamic);
                    }
                    if (bIsLastPartofLine) {
                        nOverhangTrailing = GetOverhangTrailing(oFormattedTextDynamic);
                    }

                    Point oDrawingPoint = oStandardBound.TopRight;

                    oStandardBound.Union(new Rect(oDrawingPoint, oStandardTextSize));
                    oExtendedBound.Union(oStandardBound);


                    // The draw point is moved to the right end of the slot just reserved before
                    // the text is drawn there.
                    oDrawingPoint.Offset(oStandardTextSize.Width, 0);
                    if (null != oDrawingContext) {
                        oDrawingContext.DrawText(oFormattedText, oDrawingPoint);

                        if (oDrawingParam.IsTraceRendering) {

                            TextDrawingTraceData aTraceLog = new TextDrawingTraceData(oDrawingPoint, oFormattedText.Text, oDrawingParam);
                            oLineTraceLogs.Add(aTraceLog);
                        }
                    }

                    if (oStandardBound.Height <= 0)
                        oStandardBound.Height = Math.Max(oStandardBound.Height, oFormattedText.Height);
                    oExtendedBound.Height = Math.Max(oExtendedBound.Height, oFormattedText.Height);
                }

            } finally {
                if (null != oDrawingContext)
                    oDrawingContext.Close();
            }

            oExtendedBound.Width += nOverhangLeading + nOverhangTrailing;

            CustomTextControl.DrawingResult oResult = new CustomTextControl.DrawingResult();
            oResult.DrawingGroup = oDrawingGroup;
            oResult.StandardBound = oStandardBound;
            oResult.ExtendedBound = oExtendedBound;

            return oResult;
        }

        /// <summary>
        /// プロポーショナル用の多言語文字の描画サイズ及び描画仕様期待値を指定
        /// </summary>
        /// <param name="bIsFirstPartofLine">行の最初如何</param>
        /// <param name="bIsLastPartofLine">行の最後如何</param>
        /// <param name="oDrawingGroup">描画情報</param>
        /// <param name="oOrigin">位置</param>
        /// <param name="oOtherRect">枠サイズ</param>
        /// <param name="oMargin">文字間隔</param>
        /// <param name="oParam">設定情報</param>
        /// <param name="oLastCharBound">前文字の位置情報</param>
        /// <param name="oLinePartTraceLogs">トレース情報</param>
        /// <returns></returns>
        static DrawingResult AlignGlyph(bool bIsFirstPartofLine, bool bIsLastPartofLine, DrawingGroup oDrawingGroup, Point oOrigin, Rect oOtherRect, Thickness oMargin, double nCharacterPitch, Size oFixedFontSize, TextDrawingParam oParam, ref Rect oLastCharBound, out List<TextDrawingTraceData> oLinePartTraceLogs) {

            // Rebuilds the drawing WPF produced for one part. Glyph runs are recreated with new
            // spacing and centring, images and nested groups are carried over with bounds grown,
            // and rectangle geometries are moved to span the text. Bounds start at oOrigin and
            // grow rightward.
            Rect oStandardBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);
            Rect oExtendedBound = new Rect(oOrigin.X, oOrigin.Y, 0, 0);

            //指定横幅は文字描画の位置を移動させないので、それ以外を考慮する

            oLinePartTraceLogs = new List<TextDrawingTraceData>();

            DrawingGroup oNewDrawingGroup = new DrawingGroup();

            using (DrawingContext oNewDrawingContext = oNewDrawingGroup.Open()) {

                for (int i = 0; i < oDrawingGroup.Children.Count; i++) {

                    Drawing oDrawing = oDrawingGroup.Children[i];
                    if (oDrawing is GlyphRunDrawing) {

                        //プロポーショナルの描画処理
                        GlyphRun oGlyphRun = (oDrawing as GlyphRunDrawing).GlyphRun;

                        char[] aCharacters = oGlyphRun.Characters.ToArray();

                        // Characters go to bytes and back through Encoding. The results feed the
                        // ligature test and the cluster lengths below.
                        byte[] aBytes = oParam.Encoding.GetBytes(aCharacters);

                        string sText = new string(aCharacters);
                        string sNewText = oParam.Encoding.GetString(aBytes);

                        // Text that is empty or only ASCII spaces keeps the run's own glyphs and
                        // cluster map. Unless it is sideways, it also keeps its own advances.
                        bool bIsEmptyString = true;
                        if (!string.IsNullOrEmpty(sText))
                            bIsEmptyString = string.IsNullOrEmpty(sText.Trim(' '));

                        IList<ushort> aGlyphIndices = new List<ushort>();
                        IList<ushort> aClusterMap = new List<ushort>();
                        List<int> aClusterMapLength = new List<int>();
                        if (!bIsEmptyString) {
                            // Other text is mapped again one code point at a time. A surrogate
                            // pair becomes one glyph with two cluster entries pointing at it. If
                            // the two units do not form a valid pair, both are still consumed and
                            // the first unit's code is looked up. The cluster length is the
                            // character's byte count in Encoding.
                            for (int ncount = 0; ncount < oGlyphRun.Characters.Count; ncount++) {
                                char chCharcode = oGlyphRun.Characters[ncount];
                                int nCharcode2 = (int)chCharcode;
                                List<char> undecodestr = new List<char>() { chCharcode };
                                bool isDoubleString = false;
                                if (Char.IsSurrogate(chCharcode) && ncount + 1 < oGlyphRun.Characters.Count) {
                                    char chCharcode2 = oGlyphRun.Characters[++ncount];
                                    isDoubleString = true;
                                    if (Char.IsSurrogatePair(chCharcode, chCharcode2)) {
                                        nCharcode2 = Char.ConvertToUtf32(chCharcode, chCharcode2);
                                    }
                                    undecodestr.Add(chCharcode2);
                                }

                                //　IsLegacyBoldItalic が true の時にGlyphTypefaceのプロパティにアクセスするとExceptionが発生することがあるので、
                                //　Glyph Typefaceを複数スレッドからアクセスしている可能性があるので泣く泣くロックする
                                bool isReadFontFace = false;
                                ushort nGlyphIndex = 0;
                                lock (m_oStaticSync) {
                                    isReadFontFace = oGlyphRun.GlyphTypeface.CharacterToGlyphMap.TryGetValue(nCharcode2, out nGlyphIndex);
                                }
                                if (isReadFontFace == true) {
                                    aGlyphIndices.Add(nGlyphIndex);
                                    aClusterMapLength.Add(oParam.Encoding.GetByteCount(undecodestr.ToArray()));
                                    ushort nSetCluster = (ushort)(aGlyphIndices.Count - 1);
                                    aClusterMap.Add(nSetCluster);
                                    if (isDoubleString == true) aClusterMap.Add(nSetCluster);
                                } else {
                                    // A character the font lacks gets glyph 0 and length 1. An
                                    // unmapped pair gets two such glyphs, one for each unit.
                                    aGlyphIndices.Add(0);
                                    aClusterMapLength.Add(1);
                                    ushort nSetCluster = (ushort)(aGlyphIndices.Count - 1);
                                    aClusterMap.Add(nSetCluster);
                                    if (isDoubleString == true) {
                                        aGlyphIndices.Add(0);
                                        aClusterMapLength.Add(1);
                                        nSetCluster = (ushort)(aGlyphIndices.Count - 1);
                                        aClusterMap.Add(nSetCluster);
                                    }
                                }
                            }
                        } else {
                            aGlyphIndices = oGlyphRun.GlyphIndices;
                            aClusterMap = oGlyphRun.ClusterMap;
                            for (int ncount = 0; ncount < aGlyphIndices.Count; ncount++) {
                                aClusterMapLength.Add(1);
                            }
                        }

                        Point oGlyphObject = oGlyphRun.BaselineOrigin;

                        //複数文字の合字があるかどうかを調べる
                        bool bIsIncludeMultipleCharacterLigature = aBytes.Length != aCharacters.Length || sText != sNewText;

                        //縦書きを有効にしている時、
                        // プリンタフォントならば常に適応
                        // Windowsフォントならば、合字を含む場合のみ
                        bool bIsSideway = false;
                        // The ligature flag is set when any character takes more than one byte or
                        // the text does not survive the byte round trip. Printer fonts follow
                        // IsSideway directly, while other fonts go sideways only for runs with
                        // that flag set.
                        if (oParam.IsPrinterFont) {
                            bIsSideway = oParam.IsSideway;
                        } else {
                            bIsSideway = oParam.IsSideway && bIsIncludeMultipleCharacterLigature;
                        }


                        IList<double> aNoTransformadvanceWidths;
                        if (bIsSideway) {

                            //縦字の描画の場合は、文字サイズをそろえる。
                            //無いと長さがバラバラなため
                            aNoTransformadvanceWidths = new List<double>();
                            // Sideways advances are all one em. The baseline is also raised by
                            // half the cap height. Example: an em of 20 and a CapsHeight of 0.7
                            // raise it by 0.7 × 20 / 2 = 7.
                            for (int k = 0; k < aGlyphIndices.Count; k++) {
                                aNoTransformadvanceWidths.Add(oGlyphRun.FontRenderingEmSize);
                            }

                            // 1行の中で描画するフォントサイズが可変するとき、
                            // フォントの縦中心を描画位置の縦中心に合わせる。
                            // しないと行方向にガタツキる。
                            oGlyphObject.Y -= oGlyphRun.GlyphTypeface.CapsHeight * oGlyphRun.FontRenderingEmSize / 2.0;

                        } else {
                            if (!bIsEmptyString) {
                                aNoTransformadvanceWidths = new List<double>();
                                foreach (ushort Glyph in aGlyphIndices) {
                                    // Advances come from the typeface, in em units times the em
                                    // size. A glyph missing from the table gets 0.
                                    if (oGlyphRun.GlyphTypeface.AdvanceWidths.ContainsKey(Glyph)) {
                                        double Width = oGlyphRun.GlyphTypeface.AdvanceWidths[Glyph];

                                        aNoTransformadvanceWidths.Add(Width * oGlyphRun.FontRenderingEmSize);
                                    }
                                    else {
                                        aNoTransformadvanceWidths.Add(0);
                                    }

                                }
                            }
                            else {
                                // Space-only runs keep their own advances. With a fixed cell, a
                                // space whose advance rounds to more than one cell counts as two.
                                // Example: cell 10 and advance 16 give 1.6, which rounds to 2, so
                                // the length is 2. An advance of 14 gives 1.
                                aNoTransformadvanceWidths = oGlyphRun.AdvanceWidths;
                                aClusterMapLength = new List<int>();
                                for (int ncount = 0; ncount < aNoTransformadvanceWidths.Count; ncount++) {
                                    if (oFixedFontSize.IsEmpty == false && oFixedFontSize.Width > 0) {
                                        double dAdvanceWidth = aNoTransformadvanceWidths[ncount];
                                        aClusterMapLength.Add((Math.Round(dAdvanceWidth / oFixedFontSize.Width) > 1) ? 2 : 1);
                                    }
                                    else {
                                        aClusterMapLength.Add(1);
                                    }
                                }
                            }
                        }

                        // The run's baseline starts at the right edge of what this call has placed
                        // so far, moved down by the bound's top.
                        oGlyphObject.X = oStandardBound.Right;
                        oGlyphObject.Y += oStandardBound.Top;

                        //文字の幅の調整をして、文字幅にスペースを挟む
                        double[] aArrayadvanceWidths = new double[aNoTransformadvanceWidths.Count];
                        double nOverhangAdjustment = 0;

                        List<Point> aGlyphOffsets = new List<Point>();
                        for (int j = 0; j < aNoTransformadvanceWidths.Count; j++) {

                            //フォントの文字幅よりも指定エリアの文字幅が大きい場合は、
                            //指定エリア - フォント文字サイズ 分の隙間を横にオフセットしつつ描画
                            double nOffset;
                            // With a fixed cell, each glyph is centred in cell width × cluster
                            // length, or in one cell when sideways. Example: cell 10, length 2 and
                            // advance 14 give an offset of 3.
                            if (oFixedFontSize.Width > 0) {
                                nOffset = (((bIsSideway == false) ? (oFixedFontSize.Width * aClusterMapLength[j]) : oFixedFontSize.Width) - aNoTransformadvanceWidths[j]) / 2.0;
                            }
                            else {
                                nOffset = 0;
                            }

                            // The offset is added to the running total both before and after the
                            // glyph's position is taken, so each glyph carries all earlier slack
                            // plus half of its own. Example: two glyphs with offset 3 and pitch p
                            // are moved by 3 and by p + 9, which centres both in 20-wide cells.
                            nOverhangAdjustment += nOffset;

                            //最初の文字は、エリア幅を広げる時しか指定しない
                            //そのため、単語間が狭くなる
                            double nCharacterSpace = 0;
                            // Every glyph except the very first glyph of the first child gets the
                            // pitch. The negative-pitch cut, here including the centring offset,
                            // stops a glyph from moving back past the previous glyph's start.
                            if (0 != i || 0 != j) {
                                //最初の文字の描画サイズを基に、文字間隔を移動させるため
                                //単語間隔にならないように調整

                                //余分な文字間を取ることで合字のような表現
                                nCharacterSpace = nCharacterPitch;

                                //マイナスの時に後退を調整
                                double nLastCharOffset = oLastCharBound.Width;
                                nLastCharOffset += nCharacterSpace;
                                nLastCharOffset += nOffset;
                                if (nLastCharOffset < 0)
                                    nCharacterSpace -= nLastCharOffset;

                            }
                            // This array holds the spacing for each glyph, not its advance. Its
                            // running sum is the pitch part of each glyph offset.
                            aArrayadvanceWidths[j] = nCharacterSpace;

                            Point nTexLastCharOrigin = new Point(aArrayadvanceWidths.Sum() + nOverhangAdjustment, 0.0);
                            aGlyphOffsets.Add(nTexLastCharOrigin);

                            nOverhangAdjustment += nOffset;

                            // The last-character rect moves on by the previous width plus this
                            // spacing, then takes this glyph's advance and em height. The next
                            // part's pitch check reads it.
                            oLastCharBound.X += (oLastCharBound.Width + aArrayadvanceWidths[j]);
                            oLastCharBound.Y = oStandardBound.Top;
                            oLastCharBound.Size = new Size(aNoTransformadvanceWidths[j], oGlyphRun.FontRenderingEmSize);
                        }

                        // Sideways runs swap glyphs for the vertical forms listed in the font
                        // file. The family name is taken in ja-JP if present, else the first name
                        // is used. Parsed info is cached per font path in the static fields,
                        // matched by full family name and then by family name, and only glyphs
                        // present in the table are replaced.
                        if (bIsSideway) {
                            //GlyphTypefaceから取得できない字形を使うと例外が発生するため、
                            //フォントファイルの縦書き字形変換表を使用する

                            string sFamilyName;
                            //文字列の言語を指定していないので、
                            //カルチャーを日本に固定します
                            CultureInfo oCultureInfo;
                            oCultureInfo = CultureInfo.GetCultureInfo("ja-JP");

                            if (oGlyphRun.GlyphTypeface.FamilyNames.ContainsKey(oCultureInfo)) {
                                sFamilyName = oGlyphRun.GlyphTypeface.FamilyNames[oCultureInfo];
                            } else {
                                sFamilyName = oGlyphRun.GlyphTypeface.FamilyNames.FirstOrDefault().Value;
                            }

                            if (null == m_oCacheFontInfo || m_sCacheFontPath != oGlyphRun.GlyphTypeface.FontUri.LocalPath) {
                                m_oCacheFontInfo = OpenTypeFontInfo.GetInfo(oGlyphRun.GlyphTypeface.FontUri.LocalPath, true);
                                m_sCacheFontPath = oGlyphRun.GlyphTypeface.FontUri.LocalPath;
                            }
                            if (null != m_oCacheFontInfo) {
                                OpenTypeFontInfo oFontInfo = m_oCacheFontInfo.FirstOrDefault(oElement => oElement.FullFamilyName == sFamilyName);
                                if (null == oFontInfo)
                                    oFontInfo = m_oCacheFontInfo.FirstOrDefault(oElement => oElement.FamilyName == sFamilyName);

                                if (null != oFontInfo && null != oFontInfo.VirticalConvertList) {
                                    for (int k = 0; k < aGlyphIndices.Count; k++) {
                                        ushort IndiceKey = aGlyphIndices[k];
                                        if (oFontInfo.VirticalConvertList.ContainsKey(IndiceKey)) {
                                            aGlyphIndices[k] = oFontInfo.VirticalConvertList[IndiceKey];
                                        }
                                    }
                                }
                            }
                        }

                        // The run is rebuilt with natural advances, and the spacing and centring
                        // travel in the glyph offsets. The original characters, caret stops,
                        // device font name and language are passed on unchanged.
                        GlyphRun oNewGlyphRun = new GlyphRun(
                            glyphTypeface: oGlyphRun.GlyphTypeface,
                            bidiLevel: oGlyphRun.BidiLevel,
                            isSideways: bIsSideway,
                            renderingEmSize: oGlyphRun.FontRenderingEmSize,
                            glyphIndices: aGlyphIndices,
                            baselineOrigin: oGlyphObject,
                            advanceWidths: aNoTransformadvanceWidths,
                            glyphOffsets: aGlyphOffsets,
                            characters: oGlyphRun.Characters,
                            deviceFontName: oGlyphRun.DeviceFontName,
                            clusterMap: aClusterMap,
                            caretStops: oGlyphRun.CaretStops,
                            language: oGlyphRun.Language
                        );

                        oNewDrawingContext.DrawGlyphRun(oParam.Foreground, oNewGlyphRun);

                        if (oParam.IsTraceRendering) {

                            TextDrawingTraceData aTraceLog = CreateTextDrawingTraceData(oStandardBound.TopRight, sText, oParam, oNewGlyphRun);
                            oLinePartTraceLogs.Add(aTraceLog);
                        }

                        // The alignment box gives the standard width and the ink box gives the
                        // extended width. Infinite values from the ink box are treated as 0 below.
                        Rect oStandardTextBound = oNewGlyphRun.ComputeAlignmentBox();
                        Rect oExtendedTextBound = oNewGlyphRun.ComputeInkBoundingBox();

                        //描画サイズ指定がある場合は、その描画した文字列幅に拡張する
                        if (0 < oFixedFontSize.Width) {

                            // With a fixed cell, the width grows by whole cells plus spacing.
                            // Example: cell 10, lengths 1 and 2, and spacing 0 and 2 add 30 + 2 =
                            // 32.
                            double nSepalateCount = bIsSideway == false ? (oFixedFontSize.Width * aClusterMapLength.Sum()) : (oFixedFontSize.Width * aClusterMapLength.Count());
                            double nPitch = nSepalateCount + aArrayadvanceWidths.Sum();

                            oStandardBound.Width = Math.Max(oStandardBound.Width + nPitch, 0);
                            oExtendedBound.Width = Math.Max(oExtendedBound.Width + nPitch, 0);

                        } else {

                            //元の文字サイズを基に、文字間隔を移動させるため
                            double nWidth = oStandardTextBound.Width + aArrayadvanceWidths.Sum();
                            // Otherwise the standard width grows by the alignment width plus
                            // spacing. The extended width becomes the larger of that and the ink
                            // width measured from the alignment box's left edge.
                            oStandardBound.Width = Math.Max(oStandardBound.Width + nWidth, 0);

                            double nExpectedWidth;
                            if (double.IsInfinity(oExtendedTextBound.Width) || double.IsInfinity(oExtendedTextBound.X)) {
                                nExpectedWidth = 0;
                            } else {
                                nExpectedWidth = Math.Max(oExtendedTextBound.Width + (oExtendedTextBound.X - oStandardTextBound.X), 0);
                            }

                            double nExtendedWidthAdjust = 1.0;
                            oExtendedBound.Width = Math.Max(oStandardBound.Width * nExtendedWidthAdjust, nExpectedWidth * nExtendedWidthAdjust);

                            int nGlpprunCount = oDrawingGroup.Children.OfType<GlyphRunDrawing>().Count();
                            // When the group holds several glyph runs, the first and last children
                            // also add ink that reaches past the text width, so the outer
                            // overhangs count.
                            if (nGlpprunCount > 1) {
                                if (0 == i || (nGlpprunCount - 1) == i) {
                                    double nExtendedTextWidth = oStandardTextBound.Width;
                                    if (0.0 != nCharacterPitch) {
                                        if (1 < aArrayadvanceWidths.Length) {
                                            nExtendedTextWidth += aArrayadvanceWidths.Skip(1).Sum();
                                        }
                                    }
                                    double nExtendedWidth = oExtendedTextBound.Width - nExtendedTextWidth;

                                    if (0 < nExtendedWidth) {
                                        oExtendedBound.Width = Math.Max(oExtendedBound.Width + nExtendedWidth, 0);
                                    }
                                }
                            }
                        }

                        // Height is the largest alignment height. The extended height is the
                        // larger of that and the ink bottom measured from the alignment box's top.
                        oStandardBound.Height = Math.Max(oStandardBound.Height, oStandardTextBound.Height);

                        double nHeight;
                        if (double.IsInfinity(oExtendedTextBound.Height) || double.IsInfinity(oExtendedTextBound.Y)) {
                            nHeight = 0;
                        } else {
                            nHeight = oExtendedTextBound.Height + (oExtendedTextBound.Y - oStandardTextBound.Y);
                        }

                        oExtendedBound.Height = Math.Max(oStandardBound.Height, nHeight);

                    } else if (oDrawing is ImageDrawing) {

                        ImageDrawing oImageDrawing = oDrawing as ImageDrawing;
                        oNewDrawingContext.DrawDrawing(oImageDrawing);

                        // Images add their full width and full height to both bounds.
                        oStandardBound.Width = Math.Max(oStandardBound.Width + oImageDrawing.Bounds.Width, 0);
                        oExtendedBound.Width = Math.Max(oExtendedBound.Width + oImageDrawing.Bounds.Width, 0);

                        oStandardBound.Height = Math.Max(oStandardBound.Height + oImageDrawing.Bounds.Height, 0);
                        oExtendedBound.Height = Math.Max(oExtendedBound.Height + oImageDrawing.Bounds.Height, 0);

                    } else if (oDrawing is DrawingGroup) {

                        System.Collections.Generic.List<TextDrawingTraceData> aTraceLogs;
                        // Nested groups are aligned recursively, with the bounds so far as the
                        // reference rect and the same last-character rect. Their bounds and logs
                        // are merged in.
                        CustomTextControl.DrawingResult oDrawingResult = AlignGlyph(bIsFirstPartofLine, bIsLastPartofLine, (DrawingGroup)oDrawing, oOrigin, oStandardBound, oMargin, nCharacterPitch, oFixedFontSize, oParam, ref oLastCharBound, out aTraceLogs);
                        oNewDrawingContext.DrawDrawing(oDrawingResult.DrawingGroup);

                        oStandardBound.Union(oDrawingResult.StandardBound);
                        oExtendedBound.Union(oDrawingResult.ExtendedBound);

                        oLinePartTraceLogs.AddRange(aTraceLogs);

                    } else if (oDrawing is GeometryDrawing) {

                        GeometryDrawing oGeometryDrawing = oDrawing as GeometryDrawing;
                        RectangleGeometry oTargetGeometry = oGeometryDrawing.Geometry as RectangleGeometry;
                        if (null != oTargetGeometry) {

                            // A rectangle geometry is moved to the current origin and pulled left
                            // by a positive margin. Its width is the larger of the extended width
                            // so far and the reference width, plus the margins. It is then trimmed
                            // so it does not pass the reference rect's right edge.
                            Rect oBound = oTargetGeometry.Rect;

                            //現在の文字の描画位置に合わせる
                            oBound.X = oOrigin.X;  //spacer補正

                            if (0 < oMargin.Left) {
                                oBound.X -= oMargin.Left;
                            }

                            oBound.Y += oOrigin.Y;

                            oBound.Width = Math.Max(oExtendedBound.Width, oOtherRect.Width) + oMargin.Right;

                            if (0 < oMargin.Left) {
                                oBound.Width += oMargin.Left;
                            }

                            if (oOtherRect.Right < oBound.Right) {
                                double nWidth = oBound.Width - (oBound.Right - oOtherRect.Right);
                                if (nWidth < 0)
                                    nWidth = 0;
                                oBound.Width = nWidth;
                            }

                            RectangleGeometry oBoundRect = new RectangleGeometry(oBound);

                            oNewDrawingContext.DrawGeometry(oGeometryDrawing.Brush, oGeometryDrawing.Pen, oBoundRect);
                        } else {
                            oNewDrawingContext.DrawDrawing(oDrawing);
                        }
                    } else {
                        oNewDrawingContext.DrawDrawing(oDrawing);
                    }
                }
            }

            // Final bounds are widened by the margin. For example, with a left margin of 4, a
            // bound at X 50 that is 30 wide becomes X 46 and 34 wide. Zero-size dimensions are
            // left alone.
            Rect oNewStandardBound = oStandardBound;
            if (0 != oNewStandardBound.Width) {
                oNewStandardBound.X -= oMargin.Left;
                oNewStandardBound.Width = Math.Max(oNewStandardBound.Width + oMargin.Left + oMargin.Right, 0);
            }
            if (0 != oNewStandardBound.Height) {
                oNewStandardBound.Y -= oMargin.Top;
                oNewStandardBound.Height += oMargin.Top + oMargin.Bottom;
            }

            Rect oNewExtendedBound = oExtendedBound;
            if (0 != oNewExtendedBound.Width) {
                oNewExtendedBound.X -= oMargin.Left;
                oNewExtendedBound.Width = Math.Max(oNewExtendedBound.Width + oMargin.Left + oMargin.Right, 0);
            }
            if (0 != oNewExtendedBound.Height) {
                oNewExtendedBound.Y -= oMargin.Top;
                oNewExtendedBound.Height += oMargin.Top + oMargin.Bottom;
            }

            CustomTextControl.DrawingResult oResult = new CustomTextControl.DrawingResult();
            oResult.DrawingGroup = oNewDrawingGroup;
            oResult.StandardBound = oNewStandardBound;
            oResult.ExtendedBound = oNewExtendedBound;

            return oResult;
        }

        /// <summary>
        /// トレースデータを作成
        /// </summary>
        /// <param name="oOffset">位置情報</param>
        /// <param name="oGlyphRun">字形情報</param>
        /// <returns>トレースデータ</returns>
        static TextDrawingTraceData CreateTextDrawingTraceData(Point oOffset, string Text, TextDrawingParam oParam, GlyphRun oGlyphRun)
        {
            // Copies the run's glyph indices, offsets and advances into arrays owned by the trace
            // data.
            TextDrawingTraceData oCreateInstance = new TextDrawingTraceData(oOffset, Text, oParam);
            oCreateInstance.GlyphIndices = new ushort[oGlyphRun.GlyphIndices.Count];
            oCreateInstance.GlyphOffsets = new Point[oGlyphRun.GlyphOffsets.Count];
            oCreateInstance.AdvanceWidths = new double[oGlyphRun.AdvanceWidths.Count];
            oGlyphRun.GlyphIndices.CopyTo(oCreateInstance.GlyphIndices, 0);
            oGlyphRun.GlyphOffsets.CopyTo(oCreateInstance.GlyphOffsets, 0);
            oGlyphRun.AdvanceWidths.CopyTo(oCreateInstance.AdvanceWidths, 0);
            return oCreateInstance;
        }

        /// <summary>
        /// プロポーショナルの多言語属性が指定された状態の文字サイズを取得
        /// (FontServiceがらのコピー)
        /// </summary>
        /// <param name="sFontFamilySource">フォントファミリー</param>
        /// <param name="nFontSize">フォント幅</param>
        /// <param name="oFontStyle">フォントスタイル</param>
        /// <param name="oFontWeight">フォントウェイト</param>
        /// <param name="bUnderlineSpecified">下線装飾」</param>
        /// <param name="bStrikeThroughSpecified">打ち消し線装飾</param>
        /// <param name="logFontCharSet">文字セット</param>
        /// <returns>文字サイズ</returns>
        static Size GetCharacterAverageSize(string sFontFamilySource, double nFontSize, FontStyle oFontStyle, FontWeight oFontWeight, bool bUnderlineSpecified, bool bStrikeThroughSpecified, LogFontCharSet logFontCharSet, bool isDrawGDI, LOGFONT oLogFont, double baseFontHeight, bool mlproCompatible, double headDensity) {

            if (isDrawGDI) {
                return GetCharacterAverageSizeGDI(oLogFont, baseFontHeight, mlproCompatible, headDensity);
            }

            TEXTMETRIC oTextMetric;
            // Pixels are converted to points at 96 per inch and multiplied by ten. Example: 32
            // becomes 32 × 72 / 96 × 10 = 240.
            float nFontSizeAdjust = (float)(nFontSize * 72 / 96.0 * 10.0);
            // The font is disposed as soon as its metrics have been read.
            using (System.Drawing.Font oFont = FontService.GetDrawingFont(sFontFamilySource, nFontSizeAdjust, System.Drawing.GraphicsUnit.Point, oFontStyle, oFontWeight, bUnderlineSpecified, bStrikeThroughSpecified, logFontCharSet)) {
                oTextMetric = FontService.GetTextMetrics(oFont, isDrawGDI);
            }
            return FontService.GetCharacterAverageSize(oTextMetric);
        }

        /// <summary>
        /// GDIのフォント情報から文字サイズを取得
        /// (FontServiceがらのコピー)
        /// </summary>
        /// <param name="oLogFont">GDIフォント情報</param>
        /// <param name="baseFontHeight">等倍原寸の高さ</param>
        /// <param name="mlproCompatible">MLPROAPIと同じ計算式を使用するか</param>
        /// <param name="headDensity">ヘッドの密度</param>
        /// <returns>文字サイズ</returns>
        static Size GetCharacterAverageSizeGDI(LOGFONT oLogFont, double baseFontHeight, bool mlproCompatible, double headDensity) {

            LOGFONT logfont = FontService.CloneLogFont(oLogFont);
            LOGFONT logfontToReturn = logfont;
            logfontToReturn.lfHeight = FontService.GetPrinterFontSizeGDI(logfontToReturn.lfHeight, baseFontHeight, mlproCompatible ? headDensity : -headDensity) * 10;
            // An lfWidth of 0 lets GDI choose the width that matches the height, so a set width
            // does not distort the average.
            logfont.lfWidth = 0;
            return FontService.GetCharacterAverageSize(FontService.GetTextMetricsGDI(logfont));
        }

        /// <summary>
        /// 文字詰め
        /// </summary>
        /// <param name="bIsPrinterFont">フォントがプリンタフォントか</param>
        /// <param name="sFontFamilySource">フォントファミリー</param>
        /// <param name="nFontSize">フォントサイズ　言語非依存ドットサイズ</param>
        /// <param name="oFontStyle">フォントスタイル</param>
        /// <param name="oFontWeight" >フォントウェイト</param>
        /// <param name="bUnderlineSpecified">下線装飾」</param>
        /// <param name="bStrikeThroughSpecified">打ち消し線装飾</param>
        /// <param name="logFontCharSet">文字セット</param>
        /// <param name="nFontWidth">文字の幅</param>
        /// <param name="nFontWidthMultiple">文字幅倍率</param>
        /// <param name="nFontHeightMultiple">文字高さ倍率</param>
        /// <returns>比率</returns>
        static double GetFontProp(bool bIsPrinterFont, string sFontFamilySource, double nFontSize, FontStyle oFontStyle, FontWeight oFontWeight, bool bUnderlineSpecified, bool bStrikeThroughSpecified, LogFontCharSet logFontCharSet, double nFontWidth, double nFontWidthMultiple, double nFontHeightMultiple ,bool isDrawGDI, LOGFONT oLogFont, double baseFontWidth, double baseFontHeight, bool mlproCompatible, double headDensity) {

            double nFontProp;
            // Printer fonts, or a FontWidth of 0, use the ratio of the multiples. Example: a width
            // multiple of 2 and a height multiple of 1 give 2.0.
            if (bIsPrinterFont || (0 == nFontWidth)) {

                //利用しない場合は、文字間を１ドットの調整にする

                nFontProp = (nFontWidthMultiple / nFontHeightMultiple);
            } else {

                //文字の平均サイズを取得。比率 = 文字幅の指定 ÷ 文字の幅　× 　(文字の大きさの規定サイズ　➗　文字の大きさ指定)　を求めます。
                //下記は日本語フォントの構造
                //  (1)QuarterWidth =	文字送り。文字と文字を詰めないで配置した時の水平方向の距離。
                //  (2)Height =	フォントサイズで指定されるサイズ
                Size oCharacterAverageSize = GetCharacterAverageSize(sFontFamilySource, nFontSize, oFontStyle, oFontWeight, bUnderlineSpecified, bStrikeThroughSpecified, logFontCharSet, isDrawGDI, oLogFont, baseFontHeight, mlproCompatible, headDensity);

                // Set width over average width, times average height over font size. Example:
                // FontWidth 12, average width 10, average height 24 and FontSize 20 give 1.2 × 1.2
                // = 1.44.
                nFontProp = (nFontWidth / oCharacterAverageSize.Width) * (oCharacterAverageSize.Height / nFontSize);

                if (isDrawGDI) 
                {
                    // GDI drawing replaces both set values with the base sizes. Example: base
                    // width 10, average width 8, average height 24 and base height 24 give 1.25.
                    nFontProp = (baseFontWidth / oCharacterAverageSize.Width) * (oCharacterAverageSize.Height / baseFontHeight);
                }
            }

            return nFontProp;
        }

        /// <summary>
        /// 左にはみ出さず、バインディングにローカライズすした文字位置の座標修正
        /// </summary>
        /// <param name="oFormattedText">書式付き文字列</param>
        /// <param name="oDrawingOrigin">描画スタート位置</param>
        static void SetOffsetDrawingTextPoint(FormattedText oFormattedText, ref Point oDrawingOrigin) {
            // A negative leading overhang means ink lies left of the origin, so the origin moves
            // right by that amount.
            double nLeft = oFormattedText.OverhangLeading;
            if (nLeft < 0)
                oDrawingOrigin.Offset(Math.Abs(nLeft), 0);
        }

        /// <summary>
        /// FormattedTextで文章幅を求める
        /// </summary>
        /// <param name="oFormattedText">書式付き文字列</param>
        /// <param name="bIsIncludeOverhangLeading">左にはみ出す文字幅を含める</param>
        /// <param name="bIsIncudeOverhangTrailing">右にはみ出す文字幅を含める</param>
        /// <param name="bIsActualRederingSize">実際の描画サイズを基に返却するか</param>
        /// <param name="nFontProp">1ドットあたりの文字サイズ</param>
        /// <returns>文字サイズ</returns>
        static Size GetTextSizeWithoutAlignGlyph(FormattedText oFormattedText, bool bIsIncludeOverhangLeading, bool bIsIncudeOverhangTrailing, bool bIsActualRederingSize, double nFontProp) {
            // The width includes trailing spaces, and it is scaled by FontProp only on request.
            double nTextWidth = (double)oFormattedText.WidthIncludingTrailingWhitespace;
            double nTextHeight = (double)oFormattedText.Height;
            if (bIsActualRederingSize)
                nTextWidth = (nTextWidth * (double)nFontProp);

            Size oTextSize = new Size(nTextWidth, nTextHeight);
            if (bIsIncludeOverhangLeading)
                oTextSize.Width += GetOverhangLeading(oFormattedText);
            if (bIsIncudeOverhangTrailing)
                oTextSize.Width += GetOverhangTrailing(oFormattedText);

            return oTextSize;
        }

        /// <summary>
        /// 左にはみ出ている文字の幅を求める
        /// </summary>
        /// <param name="oFormattedText">書式付き文字列</param>
        /// <returns>文字幅</returns>
        static double GetOverhangLeading(FormattedText oFormattedText) {
            double nWidth = 0;

            double nOverhangLeading = oFormattedText.OverhangLeading;
            // Only a negative overhang counts, and it is returned as a positive width: −2.5 gives
            // 2.5 and +1 gives 0.
            if (nOverhangLeading < 0) {
                nWidth += Math.Abs(nOverhangLeading);
            }

            return nWidth;
        }

        /// <summary>
        /// 右にはみ出ている文字の幅を求める
        /// </summary>
        /// <param name="oFormattedText">書式付き文字列</param>
        /// <returns>文字幅</returns>
        static double GetOverhangTrailing(FormattedText oFormattedText) {
            double nWidth = 0;
            double nOverhangTrailing = oFormattedText.OverhangTrailing;
            // Same rule on the trailing side: ink past the right end counts, and a positive value
            // gives 0.
            if (nOverhangTrailing < 0) {
                nWidth += Math.Abs(nOverhangTrailing);
            }

            return nWidth;
        }

        /// <summary>
        /// Font path and parsed OpenType info of the last sideways font, shared by all instances. A
        /// different path makes AlignGlyph load the info again.
        /// </summary>
        static string m_sCacheFontPath = string.Empty;
        static OpenTypeFontInfo[] m_oCacheFontInfo = null;

    }
}
