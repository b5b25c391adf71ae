/*
 * Builds the printable image of a text shape. It turns the shape's font settings into a
 * TextDrawingParam and has CustomTextControl render it. GetBrush accepts three kinds of font
 * settings: Windows font, printer built-in font and Windows GDI font. It then rotates, aligns,
 * backs and frames the rendered drawing and returns it as a DrawingBrush. GetBitmapSource accepts
 * only GDI font settings and returns the rendered bitmap with no area handling. The Set*Parameter
 * methods fill the shared parameter object first, because GetBrush then reads IsSideway from it to
 * pick the glyph angle and to swap the area size and alignments.
 */
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GDI32 = TELRIVIA.MLV5.Win32APIs.GDI32;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
	/// <summary>
	/// テキストシェイプ描画
	/// </summary>
	public sealed class TextShapeDrawing
	{
		/// <summary>
		/// シェイプからBrush取得
		/// (印刷データは、ユーザーテキストにて編集した変換済みテキスト)
		/// </summary>
		/// <param name="oText">テキストオブジェクト</param>
		/// <param name="oPrinter">プリンタクラス</param>
		/// <param name="sTextData">印刷データ</param>	
		/// <param name="nAreaWidth">テキストエリアの横幅</param>
		/// <param name="nAreaHeight">テキストエリアの縦幅</param>
		/// <param name="oOnColor">黒表示色</param>
		/// <param name="oOffColor">白表示色</param>
		/// <param name="bIsTraceLog">トレースログ取得フラグ</param>
		/// <param name="oTraceLogs">トレースログ</param>
		/// <param name="oTraceBitmap">トレースビットマップ</param>
		/// <param name="bIsEnableWinFontLog">Windowsフォントログ取得フラグ</param>
		/// <param name="bIsPrint">印刷時かどうか</param>
		/// <param name="bIsWinFontCmpError">Direct Writeで警告があったか</param>
		/// <param name="DrawingNumOfTimes">描画回数</param>
		/// <returns>DrawingBrush</returns>
		public static System.Windows.Media.Brush GetBrush( Text oText, Printer.Printer oPrinter, string sTextData, out double nAreaWidth, out double nAreaHeight, Color oOnColor, Color oOffColor, bool bIsTraceLog, out List<TextDrawingTraceData> oTraceLogs, out List<BitmapSource> oTraceBitmap, bool bIsEnableWinFontLog, int DrawingNumOfTimes, bool bIsPrint, out bool bIsWinFontCmpError )
		{
			// The out values get defaults first, so every early `return null` leaves them defined:
			// zero size, empty trace lists and no warning. On the normal path,
			// CustomTextControl.GetDrawingGroup replaces the trace lists and the warning flag.
			nAreaWidth = 0;
			nAreaHeight = 0;
			oTraceLogs = new List<TextDrawingTraceData>();
			oTraceBitmap = new List<BitmapSource>();
			bIsWinFontCmpError = false;
			// oParam is the one parameter object that the Set*Parameter helpers below fill and
			// CustomTextControl reads. GdiLogfont is created here because
			// SetWindowsFontGDIParameter writes into its fields without creating it.
			TextDrawingParam oParam = new TextDrawingParam();
			oParam.IsHandleException = false;
			oParam.IsTraceRendering = bIsTraceLog;
			oParam.GdiLogfont     = new GDI32.LOGFONT();

			// Encoding.GetEncoding throws for a code page number it does not know or support. The
			// catch then falls back to Encoding.Default, so a bad printer code page never stops
			// the drawing.
			try
			{
				oParam.Encoding = Encoding.GetEncoding( oPrinter.BasicInfo.Codepage );	// エンコーディング変換プロパティを設定する
			}
			catch
			{
				// 無い場合は既定のエンコーディングが入る(Shift-JIS)
				oParam.Encoding = Encoding.Default;
			}

			// These two angles are added into nAllRotation later. Each font branch below assigns
			// nFontRotation, and any other settings type returns early.
			double nGlyphsRotation;
			double nFontRotation;

			// システムフォント
			// プリプリンタフォント
			// Windowsフォントの設定

			// システムフォント
			if ( oText.FontTypeSettings is WindowsFontSettings )
			{
				/**/// スケーラブル	回転角度はGlyphsRotationで回転		0°は0として設定
				WindowsFontSettings oFontSettings = oText.FontTypeSettings as WindowsFontSettings;
				// Passing false makes the helper size the font in printer device dots rather than
				// 96-dpi display pixels.
				SetWindowsFontParameter( new FontFamily( oText.FontName ), oText, oPrinter, oParam, false );

				// Nestedにする場合は0として設定する。エリアで回すので、そのほうが引数が少ない
				if ( oText.HasAreaDefinition )
				{
					// With an area, the font angle is set to 0 here. Without one, the negated
					// Angle becomes a drawing rotation; WPF rotates clockwise for positive
					// degrees, so Angle 30 gives -30, a 30 degree turn counterclockwise.
					nFontRotation = 0;
				}
				else
				{
					nFontRotation = -oFontSettings.Angle;
				}
			}
			// プリンタ内蔵フォント
			else if ( oText.FontTypeSettings is PrinterFontSettings )
			{
				PrinterFontSettings oFontSettings = oText.FontTypeSettings as PrinterFontSettings;
				// These delegates let SetPrinterFontParameter fetch the face, the text and its
				// byte length on demand. The text and length delegates are called only on its
				// proportional pitch path.
				Func<bool, TELRIVIA.MLV5.Common.Printer.Font, FontFamily> fGetPrinterFontFamily = ( bIsProportional, oFont ) =>
				{
					// 描画の場合は通常のFontFamilyを返す
					return GetPrinterFontFamilyPrint( bIsProportional, oFont );
				};
				Func<string> fGetTextData = () =>
				{
					return sTextData;
				};
				// Counts bytes in the printer encoding, not characters. A character that takes two
				// bytes in a double-byte code page adds 2 to the result.
				Func<int> fGetVariableLength = () => 
				{
					// 本来は、Text.GetTextObjectDataLength を使いたいが
					// プリンタプリンタフォントの時だけ、印刷時の%を0パディングしたいので、カスタム
					return oParam.Encoding.GetByteCount( sTextData );
				};

				/**/// アウトライン	回転角度はFrameRotationで回転	0°は90°として設定
				/**/// ビットマップ	回転角度はFrameRotationで回転	0°は90°として設定
				/**/// デフォルト	回転角度はFrameRotationで回転	0°は90°として設定

				string sPitchData = string.Empty;
				// sPitchData starts empty and changes only through the helper's ref parameter.
				// When the helper filled it, that text replaces sTextData, so UserText below
				// carries the pitch-adjusted data.
				SetPrinterFontParameter( oText, oPrinter, fGetPrinterFontFamily, fGetTextData, fGetVariableLength, oParam, ref sPitchData );
				if ( !string.IsNullOrEmpty( sPitchData ) )
				{
					sTextData = sPitchData;
				}
				// Printer fonts get no font rotation here. Only IsSideway can still add the 90
				// degree glyph turn below.
				nFontRotation = 0;
			}
			// Windowsフォント（GDIタイプ）の設定
			else if( oText.FontTypeSettings is WindowsFontGDISettings )
			{
				/**/// スケーラブル	回転角度はGlyphsRotationで回転		0°は0として設定
				WindowsFontGDISettings oFontSettings = oText.FontTypeSettings as WindowsFontGDISettings;
				// The GDI setter forces IsSideway off and stores the angle in oParam.FontAngle, so
				// GetBrush applies no rotation for GDI fonts.
				SetWindowsFontGDIParameter( oText.FontName, oText, oPrinter, oParam, false );

				// Nestedにする場合は0として設定する。エリアで回すので、そのほうが引数が少ない
				nFontRotation = 0;

				// 互換モードをセットする
				oParam.MLPROCompatible = oFontSettings.IsCompatibility;
				// 印刷時か確認用表示時かをセットする
				oParam.IsPrint = bIsPrint;
			}
			else
			{
				// Reached for any other settings type, and also when FontTypeSettings is null,
				// since `is` is false for null. The out values keep their defaults.
				return null;
			}
			
			// この時点で最終的な表示データ
			// VariableWidth用の加工の可能性があるので、Param.UserTextには、外側に置くこと
			oParam.UserText = sTextData;


			// アングル
			double nGlyphsRotationValue = 0 ;
			// IsSideway was set by the font setter above. It adds a 90 degree turn to the font
			// angle: a sideways Windows font without an area and with Angle 30 gives nAllRotation
			// = 90 + (-30) = 60.
			if ( oParam.IsSideway )
			{
				nGlyphsRotationValue = 90;
			}
			nGlyphsRotation = nGlyphsRotationValue;

			// コンテンツエリア外枠の線幅の設定
			double nFrameLineWidth = 0;
			// A frame width counts only when the shape has an area, a border type other than None
			// and a positive thickness; otherwise it stays 0 and no frame is drawn.
			if ( oText.HasAreaDefinition )
			{
				if ( oText.BorderLineType != EnumBorderLineType.None )
				{
					if ( oText.BorderThickness > 0 )
					{
						nFrameLineWidth = oText.BorderThickness;
					}
				}

				if ( oParam.IsSideway )
				{
					// Sideways text is laid out before its 90 degree turn, so the area's width and
					// height swap. The frame width is taken off both sides: an area of 200x100
					// with border 2 gives 96x196 here, or 196x96 when not sideways.
					oParam.SpecifiedSize = new Size( oText.AreaSizeHeight - nFrameLineWidth * 2, oText.AreaSizeWidth - nFrameLineWidth * 2 );
				}
				else
				{
					oParam.SpecifiedSize = new Size( oText.AreaSizeWidth - nFrameLineWidth * 2, oText.AreaSizeHeight - nFrameLineWidth * 2 );
				}

				//縦横アライメント切り替え
				if ( oParam.IsSideway )
				{
					// For the same reason the alignments cross over: the area's vertical alignment
					// drives the text's horizontal alignment through the cross-type overloads at
					// the end of the class.
					oParam.HorizontalTextAlignment = ConvertToHorizontalAlignment( oText.AreaVerticalAlignment );
					oParam.VerticalTextAlignment = ConvertToVerticalAlignment( oText.AreaHorizontalAlignment );
				}
				else
				{
					oParam.HorizontalTextAlignment = ConvertToHorizontalAlignment( oText.AreaHorizontalAlignment );
					oParam.VerticalTextAlignment = ConvertToVerticalAlignment( oText.AreaVerticalAlignment );
				}

				// CharControl selects at most one of the four fitting modes; any other value
				// leaves all four false.
				oParam.CharacterWrap = (oText.CharControl == EnumCharControl.Wrap);
				oParam.ScaleToFit = (oText.CharControl == EnumCharControl.Area);
				oParam.ShrinkToFit = (oText.CharControl == EnumCharControl.Shrink);
				oParam.ShrinkWidthToFit = (oText.CharControl == EnumCharControl.ShrinkWidth);
			}
			else
			{
				// Without an area the text is unbounded, anchored top-left and never wrapped or
				// fitted.
				oParam.SpecifiedSize = System.Windows.Size.Empty;
				oParam.VerticalTextAlignment = VerticalAlignment.Top;
				oParam.HorizontalTextAlignment = HorizontalAlignment.Left;
				oParam.CharacterWrap = false;
				oParam.ScaleToFit = false;
				oParam.ShrinkToFit = false;
				oParam.ShrinkWidthToFit = false;
			}

			
			// 文字列
			double nAllRotation = nGlyphsRotation + nFontRotation;
			
			// Foreground gets its own brush instance, separate from oOnBrush, which is used for
			// the frame pen.
			oParam.Foreground				= new SolidColorBrush( oOnColor );	

			SolidColorBrush oOnBrush		= new SolidColorBrush( oOnColor );
			SolidColorBrush oOffBrush	= new SolidColorBrush( oOffColor );

			// カスタムテキストを作る
			DrawingGroup oDrawing = CustomTextControl.GetDrawingGroup( oParam, out oTraceLogs, out oTraceBitmap, bIsEnableWinFontLog, DrawingNumOfTimes, out bIsWinFontCmpError );

			// 範囲
			Rect oBounds = oDrawing.ClipGeometry.Bounds;


			// 文字位置のトランスフォーム
			TransformGroup oDrawingTransforms = new TransformGroup();

			// 1.バウンドの計算
			Transform oDrawingTransform = oDrawing.Transform;
			// Any transform the renderer already set is kept as the first child, so the rotation
			// and shifts added later apply after it. The bounds are mapped through it so the
			// rotation centre uses the transformed size.
			if ( oDrawingTransform != null )
			{
				// 元から設定されているトランスフォームを内部に保存する
				oDrawingTransforms.Children.Add( oDrawingTransform );

				// 元からあったトランスフォームを反映したRectを取得できる
				oBounds = oDrawingTransform.TransformBounds( oBounds );
			}
			// 後にバウンドが変わるので再セットする
			oDrawing.Transform = oDrawingTransforms;

			// 2.回転
			if ( nAllRotation != 0 )
			{
				// 第2引数と第3引数により1回目の回転時の回転中心位置が変わる
				var oRotateTransform = new RotateTransform( nAllRotation, oBounds.Width / 2, oBounds.Height / 2 );
				// Rotates about the centre of the current bounds. Then the rotated bounds are
				// taken: bounds 0,0,100x20 turned 90 degrees about (50,10) give
				// Rect(40,-40,20,100).
				oDrawingTransforms.Children.Add( oRotateTransform );

				// 回転後のTransformを反映する
				oBounds = oRotateTransform.TransformBounds( oBounds );
				
				// 回転後に、正しい位置に来るような補正を行っている
				// 横書きエリア内の縦書き文字列を表示させようとすると、うまく表示できない
				var oTranslateTransform = new TranslateTransform() {X = -oBounds.X, Y = -oBounds.Y};
				// Shifts the rotated drawing back to the origin. In the example above, the shift
				// is (-40,40), which gives Rect(0,0,20,100), so later alignment offsets start from
				// 0,0.
				oDrawingTransforms.Children.Add( oTranslateTransform );

				// 自動補正されたRectを取得
				oBounds = oTranslateTransform.TransformBounds( oBounds );
			}

			// 描画数の計算
			Rect oDrawingCheckDraw = Rect.Empty;
			// The pen and frame geometry stay null unless there is an area and a positive frame
			// width; a null frame skips the DrawGeometry call below.
			Pen oDrawingFramePen = null;
			RectangleGeometry oDrawingFrame = null;
			if ( oText.HasAreaDefinition )
			{
				// Starts as the full area size, frame included. The checks below may enlarge it
				// when the text overflows.
				oDrawingCheckDraw = new Rect( 0, 0, oText.AreaSizeWidth, oText.AreaSizeHeight );
				
				// 移動量を計算する
				double nTranslateX = 0;
				double nTranslateY = 0;

				// oBounds is already rotated into area coordinates, so the area's own alignment is
				// used, not the swapped one. For width 200 and text width 51: centred gives
				// floor(149/2) = 74, and right with frame 2 gives floor(200-51-2) = 147. Left, and
				// any other value, starts at the frame width.
				switch ( ConvertToHorizontalAlignment( oText.AreaHorizontalAlignment ) )
				{
					// 中央と伸張の場合
					case HorizontalAlignment.Center:
					case HorizontalAlignment.Stretch:
						nTranslateX = Math.Floor((oDrawingCheckDraw.Width - oBounds.Width)/2);
						break;
					// 右寄せの場合
					case HorizontalAlignment.Right:
						nTranslateX = Math.Floor(oDrawingCheckDraw.Width - oBounds.Width - nFrameLineWidth);
						break;
					// 左寄せの場合
					default:
						nTranslateX = nFrameLineWidth;
						break;
				}

				// Same placement on the vertical axis. Bottom keeps the text inside the bottom
				// frame line, and top starts it at the frame width.
				switch ( ConvertToVerticalAlignment( oText.AreaVerticalAlignment ) )
				{
					// 中央と伸張の場合
					case VerticalAlignment.Center:
					case VerticalAlignment.Stretch:
						nTranslateY = Math.Floor((oDrawingCheckDraw.Height - oBounds.Height)/2);
						break;
					// 下寄せの場合
					case VerticalAlignment.Bottom:
						nTranslateY = Math.Floor(oDrawingCheckDraw.Height - oBounds.Height - nFrameLineWidth);
						break;
					// 上寄せの場合
					default:
						nTranslateY = nFrameLineWidth;
						break;
				}

				// Oversized text would get a negative offset: width 250 centred in 200 gives
				// floor(-25) = -25. The clamp turns this into 0, so the text starts at the edge
				// and runs past the other side.
				nTranslateX = Math.Max(0, nTranslateX);
				nTranslateY = Math.Max(0, nTranslateY);

				// 実際の文字列を書き込むエリアを含める
				oDrawingTransforms.Children.Add(new TranslateTransform(nTranslateX,nTranslateY));

				// クリッピングサイズを再計算
				oDrawingCheckDraw.Width  = Math.Max(oDrawingCheckDraw.Width, nTranslateX + oBounds.Width);
				// Both sides grow to hold the shifted text. In the overflow example, the width
				// becomes max(200, 0+250) = 250, so the background and frame cover the whole text.
				oDrawingCheckDraw.Height = Math.Max(oDrawingCheckDraw.Height, nTranslateY + oBounds.Height);

				// 外枠が必要か
				if ( nFrameLineWidth > 0 )
				{
					// The pen strokes along the centre of the geometry, so the rectangle is inset
					// by half the line width. With width 2 and area 200x100, Rect(1,1,198,98)
					// gives a stroke that covers exactly 0..200 and 0..100.
					oDrawingFramePen = new Pen( oOnBrush, nFrameLineWidth );
					oDrawingFramePen.DashStyle = ConvertLineStyle( oText.BorderLineType );
					oDrawingFrame = new RectangleGeometry( new Rect( nFrameLineWidth / 2, nFrameLineWidth / 2, oDrawingCheckDraw.Width - nFrameLineWidth, oDrawingCheckDraw.Height - nFrameLineWidth ) );
				}
			}
			else
			{
				// 文字の回転を考慮して描画範囲を取得する
				oDrawingCheckDraw = oDrawing.ClipGeometry.Bounds;

				// Without an area, the clip bounds are mapped through the transform group assigned
				// above (original transform, rotation and shift), giving the final extent of the
				// rotated text.
				Transform oTransform = oDrawing.Transform;

				if (oTransform != null)
				{
					oDrawingCheckDraw = oTransform.TransformBounds(oDrawingCheckDraw);
				}
			}
			
			// 背景等
			DrawingGroup oDrawingMakeBack = new DrawingGroup();
			// Drawing order sets the layering: the off-colour background first, then the text,
			// then the frame on top.
			using ( DrawingContext dc = oDrawingMakeBack.Open() )
			{
				dc.DrawRectangle( oOffBrush, null, oDrawingCheckDraw );
				dc.DrawDrawing( oDrawing );

				if(oDrawingFrame != null)
				{
					dc.DrawGeometry( null , oDrawingFramePen , oDrawingFrame);
				}
			}

			// 外部取得用
			nAreaWidth = oDrawingCheckDraw.Width;
			// The caller receives the possibly enlarged area size, not the size it set on the
			// shape.
			nAreaHeight = oDrawingCheckDraw.Height;

			// The brush wraps the composed group, so background, text and frame are painted as one
			// unit.
			DrawingBrush oBrush = new DrawingBrush( oDrawingMakeBack);
			return oBrush;
		}

		/// <summary>
		/// シェイプからBitmapSource取得（シェイプをBitmapSourceに描画して取得）
		/// (印刷データは、ユーザーテキストにて編集した変換済みテキスト)
		/// </summary>
		/// <param name="oText">テキストオブジェクト</param>
		/// <param name="oPrinter">プリンタクラス</param>
		/// <param name="sTextData">印刷データ</param>	
		/// <param name="nAreaWidth">テキストエリアの横幅</param>
		/// <param name="nAreaHeight">テキストエリアの縦幅</param>
		/// <param name="oOnColor">黒表示色</param>
		/// <param name="oOffColor">白表示色</param>
		/// <param name="bIsTraceLog">トレースログ取得フラグ</param>
		/// <param name="oTraceLogs">トレースログ</param>
		/// <param name="oTraceBitmap">トレースビットマップ</param>
		/// <param name="bIsEnableWinFontLog">Windowsフォントログ取得フラグ</param>
		/// <param name="bIsPrint">印刷かどうか</param>
		/// <param name="bIsWinFontCmpError">Direct Writeで警告があったか</param>
		/// <param name="DrawingNumOfTimes">描画回数</param>
		public static BitmapSource GetBitmapSource(Text oText,
		                                           Printer.Printer oPrinter,
		                                           string sTextData,
												   out double nAreaWidth,
		                                           out double nAreaHeight,
		                                           Color oOnColor,
		                                           Color oOffColor,
		                                           bool bIsTraceLog,
		                                           out List<TextDrawingTraceData> oTraceLogs,
		                                           out List<BitmapSource> oTraceBitmap,
		                                           bool bIsEnableWinFontLog,
		                                           int DrawingNumOfTimes,
												   bool bIsPrint,
												   out bool bIsWinFontCmpError)
		{
			// Same defaults as GetBrush, so the early `return null` leaves every out value
			// defined.
			nAreaWidth = 0;
			nAreaHeight = 0;
			oTraceLogs = new List<TextDrawingTraceData>();
			oTraceBitmap = new List<BitmapSource>();
			bIsWinFontCmpError = false;

			TextDrawingParam oParam = new TextDrawingParam();
			oParam.IsHandleException = false;
			oParam.IsTraceRendering = bIsTraceLog;
			oParam.GdiLogfont     = new GDI32.LOGFONT();

			try
			{
				// An unknown code page falls back to Encoding.Default here as well.
				oParam.Encoding = Encoding.GetEncoding( oPrinter.BasicInfo.Codepage );	// エンコーディング変換プロパティを設定する
			}
			catch
			{
				// 無い場合は既定のエンコーディングが入る(Shift-JIS)
				oParam.Encoding = Encoding.Default;
			}

			// Only GDI font settings are rendered here. Windows and printer built-in fonts return
			// null, with the out values at their defaults.
			if (oText.FontTypeSettings is WindowsFontGDISettings)
			{
				// *****************************************************************************
				// ** WindowsフォントGDIにおいての処理                                          **
				// ***************************************************************************** 

				WindowsFontGDISettings oFontSettings = oText.FontTypeSettings as WindowsFontGDISettings;

				// EMF画像の作成にはテンプレートビューのパラメータを設定し
				// 実行プレビューには実行プレビューのパラメータを設定する。
				SetWindowsFontGDIParameter(oText.FontName, oText, oPrinter, oParam, false);

				// 互換モードをセットする
				oParam.MLPROCompatible = oFontSettings.IsCompatibility;

				// 印刷時か確認用表示時かをセットする
				oParam.IsPrint = bIsPrint;
			}
			else
			{
				return null;
			}

			// この時点で最終的な表示データ
			// VariableWidth用の加工の可能性があるので、Param.UserTextには、外側に置くこと
			oParam.UserText = sTextData;

			// パラメータを整形する。描画箇所を初期化する
			oParam.SpecifiedSize = System.Windows.Size.Empty;
			// There is no area handling on this path: unbounded size, top-left, no wrapping or
			// fitting, and no rotation or frame as in GetBrush.
			oParam.VerticalTextAlignment = VerticalAlignment.Top;
			oParam.HorizontalTextAlignment = HorizontalAlignment.Left;
			oParam.CharacterWrap = false;
			oParam.ScaleToFit = false;
			oParam.ShrinkToFit = false;
			oParam.ShrinkWidthToFit = false;

			// 文字列の描画領域を作る
			oParam.Foreground = new SolidColorBrush(oOnColor);
			SolidColorBrush oOnBrush = new SolidColorBrush(oOnColor);
			SolidColorBrush oOffBrush = new SolidColorBrush(oOffColor);

			// テキストの描画イメージを作成する
			BitmapSource oTextBitmap = CustomTextControl.GetBitmapSource(
				oParam,
				out oTraceLogs,
				out oTraceBitmap,
				bIsEnableWinFontLog,
				DrawingNumOfTimes,
				out bIsWinFontCmpError);

			// 外部取得用
			nAreaWidth = oTextBitmap.PixelWidth;
			// These are the bitmap's pixel counts, unlike GetBrush, which reports the size of the
			// drawing.
			nAreaHeight = oTextBitmap.PixelHeight;
			return oTextBitmap;
		}

		/// <summary>
		/// プリンタフォント情報クラスからシステムフォント・プリンタ内蔵フォントに共通の描画パラメータを設定
		/// </summary>
		public static void SetWindowsFontParameter( FontFamily oFamily, Text oText, Printer.Printer oPrinter, TextDrawingParam oParam, bool bIsRenderedDisplayResolution )
		{
			// Callers pass a Text whose FontTypeSettings is WindowsFontSettings; for any other
			// type the as cast gives null.
			WindowsFontSettings oFontSettings = oText.FontTypeSettings as WindowsFontSettings;
			// The size formula below treats this as printer dots per millimetre, with 25.4 turning
			// inches into millimetres.
			double nPrinterDeviceDPM = oPrinter.PrinterInfo.Device.Dpm;     // プリンタのデバイスDPM

			// 使用FontFamilyを取得
			Typeface oTypeface = TELRIVIA.MLV5.Common.App.Data.WindowsFontTypeFaces.GetInstance().GetDrawingTypeFaceName( oFamily, oFontSettings.FontStyle, oFontSettings.Weight, oFontSettings.Stretch );
			// The typeface is matched first by family, style, weight and stretch, then by stored
			// names. When both lookups fail, the method returns without setting any font fields,
			// and the caller goes on with whatever oParam already holds.
			if ( oTypeface == null )
			{
				// 突合できなかった時は425のもののほうで再度突合する
				oTypeface = TELRIVIA.MLV5.Common.App.Data.WindowsFontTypeFaces.GetInstance().GetSystemTypeFace( oFontSettings.FontName, oFontSettings.Win32FamilyName, oFontSettings.Win32FamilyNameCulture );
				if ( oTypeface == null )
				{
					return;
				}
			}

			// FontFamilyの設定
			System.Windows.Media.FontFamily oDrawingFontFamily = oTypeface.FontFamily;
			// FontStretch.FromOpenTypeStretch takes the OpenType stretch scale of 1 to 9.
			oParam.FontStretch = FontStretch.FromOpenTypeStretch( oFontSettings.Stretch );
			oParam.IsPrinterFont = false;
			oParam.IsMultiBytePrinterFont = false;
			oParam.FontFamilySource = oDrawingFontFamily.Source;
			oParam.Win32FamilyName = oFontSettings.Win32FamilyName;
			// FontFamilySource keeps the plain family source. FontFamily is built from the name
			// that WindowsEudcSettings extends with a fallback font.
			oParam.FontFamily = new System.Windows.Media.FontFamily( TELRIVIA.MLV5.Common.App.Data.WindowsEudcSettings.GetInstance().GetFontFamilyNameWithFallbackFont( oParam.FontFamilySource ) );

			// フォントサイズ
			oParam.FontSize                = bIsRenderedDisplayResolution ? oFontSettings.FontHeight * 96 / 72 : oFontSettings.FontHeight * 25.4 * nPrinterDeviceDPM / 72;
			// In display mode the sizes are points * 96 / 72, so 12 pt gives 16 px. Otherwise they
			// are points * 25.4 * dpm / 72 printer dots: 12 pt at dpm 8 gives about 33.87, with no
			// rounding, unlike the GDI path.
			oParam.FontWidth               = bIsRenderedDisplayResolution ? oFontSettings.FontWidth * 96 / 72 : oFontSettings.FontWidth * 25.4 * nPrinterDeviceDPM / 72;

			// Multiples stay 1 because the full scaling is already in FontSize and FontWidth.
			oParam.FontHeightMultiple      = 1;
			oParam.FontWidthMultiple       = 1;

			oParam.IsFontSizeFixed         = false;

			// FontWeight.FromOpenTypeWeight takes the OpenType weight scale of 1 to 999.
			oParam.FontWeight              = FontWeight.FromOpenTypeWeight( oFontSettings.Weight );
			oParam.FontStyle               = oFontSettings.FontStyle;
			oParam.UnderlineSpecified      = oFontSettings.IsUnderLine;
			oParam.StrikeThroughSpecified  = oFontSettings.IsStrikethrough;
			oParam.IsSideway               = oFontSettings.IsVertical;
			oParam.IsSharp                 = oFontSettings.IsSharp;
			oParam.IsLigature              = oFontSettings.IsLigature;
			oParam.IsRightToLeft           = oFontSettings.IsRightToLeft;
			oParam.IsDpiAwareness          = oFontSettings.IsDpiAwareness;

			// The stored charset number is cast straight to the GDI charset enum.
			oParam.GdiCharSet              = (GDI32.LogFontCharSet)oFontSettings.GdiCharSet;

			// 文字間
			if ( oFontSettings.IsVertical )
			{
				// For vertical text, characters advance downward. When the area's vertical
				// alignment is Even, the pitch is 0 so the drawing engine spaces them evenly.
				// Otherwise FixedPitch is used, converted from printer dots to display pixels only
				// in display mode.
				if ( oText.HasAreaDefinition && oText.AreaVerticalAlignment == EnumAreaVerticalAlignment.Even )
				{
					oParam.CharPitch = 0;																				// 垂直等間隔の場合は0をセットする
				}
				else
				{
					oParam.CharPitch = ( bIsRenderedDisplayResolution ) ? Library.DotToPixel( nPrinterDeviceDPM, oFontSettings.FixedPitch, LibImage.DpiX ) : oFontSettings.FixedPitch;
				}
			}
			else
			{
				// For horizontal text, the same rule applies on the horizontal axis.
				if ( oText.HasAreaDefinition && oText.AreaHorizontalAlignment == EnumAreaHorizontalAlignment.Even )
				{
					oParam.CharPitch = 0; //描画エンジンがデフォルトを使うフラグ(Width属性で使われていた）
				}
				else
				{
					oParam.CharPitch = (bIsRenderedDisplayResolution) ? Library.DotToPixel(nPrinterDeviceDPM, oFontSettings.FixedPitch, LibImage.DpiX) : oFontSettings.FixedPitch;
				}
			}

			// 改行
			oParam.IsBreakLine             = oFontSettings.IsLineFeed;

			// 改行ピッチ
			if ( oFontSettings.IsVertical )
			{
				// Lines advance across the character direction, so vertical text checks the
				// horizontal Even alignment before zeroing the line pitch, and horizontal text
				// checks the vertical one.
				if ( oText.HasAreaDefinition && oText.AreaHorizontalAlignment == EnumAreaHorizontalAlignment.Even )
				{
					oParam.LinePitch = 0;																				// 水平等間隔の場合は0をセットする
				}
				else
				{
					oParam.LinePitch = (bIsRenderedDisplayResolution) ? Library.DotToPixel(nPrinterDeviceDPM, oFontSettings.LineFeedPitch, LibImage.DpiY) : oFontSettings.LineFeedPitch;
				}
			}
			else
			{
				// Horizontal text gets lines stacked vertically, so the vertical Even alignment
				// zeroes the line pitch.
				if ( oText.HasAreaDefinition && oText.AreaVerticalAlignment == EnumAreaVerticalAlignment.Even )
				{
					oParam.LinePitch = 0;																				// 垂直等間隔の場合は0をセットする
				}
				else
				{
					oParam.LinePitch = (bIsRenderedDisplayResolution) ? Library.DotToPixel(nPrinterDeviceDPM, oFontSettings.LineFeedPitch, LibImage.DpiY) : oFontSettings.LineFeedPitch;
				}
			}

			// 改行動作1.CharLength
			oParam.LineBreakWidth          = (bIsRenderedDisplayResolution) ? Library.DotToPixel(nPrinterDeviceDPM, oFontSettings.LineFeedCharLength, LibImage.DpiY) : oFontSettings.LineFeedCharLength;

			// 改行動作2.改行文字数＋改行文字列
			oParam.LineBreakCharCount      = 0;
			// The break character count stays 0 on this path, so only the symbol and the width set
			// above drive line breaks.
			oParam.LineBreakChar           = oFontSettings.LineFeedSymbol;

			// 改行の禁則文字
			oParam.LineBreakableChar       = oFontSettings.LineFeedableSymbol;

			// Bindingの表示方法
			oParam.IsUseDataAsTags = oText.GetUseDataAsTags();
		}
		/// <summary>
		///  プリンタフォント情報クラスからWindowsフォント(GDI)に共通の描画パラメータを設定
		/// </summary>
		/// <param name="oText"></param>
		/// <param name="oPrinter"></param>
		/// <param name="oParam"></param>
		/// <param name="bIsRenderedDisplayResolution"></param>
		public static void SetWindowsFontGDIParameter ( string oFontName, Text oText, Printer.Printer oPrinter, TextDrawingParam oParam, bool bIsRenderedDisplayResolution )
		{
			// Callers pass a Text whose FontTypeSettings is WindowsFontGDISettings; for any other
			// type the as cast gives null.
			WindowsFontGDISettings oFontSettings = oText.FontTypeSettings as WindowsFontGDISettings;
			
			double nPrinterDeviceDPM = oPrinter.PrinterInfo.Device.Dpm;     // プリンタのデバイスDPM

			// フォントファミリは色んな箇所で使用するのでLOGFONTではなくデフォルトのものを使用する
			// FontFamilyの設定
			oParam.FontStretch = System.Windows.FontStretches.Normal;
			oParam.IsPrinterFont = false;
			oParam.IsMultiBytePrinterFont = false;
			oParam.FontFamilySource = oFontName;
			// The family comes from the given font name plus the EUDC fallback, not from the
			// LOGFONT face name set below.
			oParam.FontFamily = new System.Windows.Media.FontFamily( TELRIVIA.MLV5.Common.App.Data.WindowsEudcSettings.GetInstance().GetFontFamilyNameWithFallbackFont( oParam.FontFamilySource ) );

			// フォントサイズ
			// 実際に小数値のフォントを使用するかどうかはLOGFONTクラスでの判断になる
			// ここでは、プレビューと印刷で計算値を変えている
			oParam.FontSize                = (bIsRenderedDisplayResolution) ? oFontSettings.FontHeight * 96 / 72 : Math.Round(oFontSettings.FontHeight * 25.4 * nPrinterDeviceDPM / 72);
			// The print path rounds to whole dots, and display mode does not round: 10.5 pt at dpm
			// 8 gives 10.5*25.4*8/72 ≈ 29.63, which rounds to 30 dots, while the display value is
			// 14 px.
			oParam.FontWidth               = (bIsRenderedDisplayResolution) ? oFontSettings.FontWidth * 96 / 72 : Math.Round(oFontSettings.FontWidth * 25.4 * nPrinterDeviceDPM / 72);

			oParam.BaseFontHeight          = oFontSettings.FontHeight;
			oParam.BaseFontWidth           = oFontSettings.FontWidth;

			oParam.FontHeightMultiple      = 1;
			oParam.FontWidthMultiple       = 1;
			oParam.IsFontSizeFixed         = false;
			oParam.UnderlineSpecified      = oFontSettings.IsUnderLine;
			oParam.StrikeThroughSpecified  = oFontSettings.IsStrikethrough;
			// These features are forced off for GDI fonts, so GetBrush never adds the 90 degree
			// sideways turn on this path.
			oParam.IsSideway               = false;
			oParam.IsSharp                 = false;
			oParam.IsLigature              = false;
			oParam.IsRightToLeft           = false;
			oParam.IsDpiAwareness          = true;	// GDIのフォントは常時オンにしておく


			// 文字間
			{
				// Pitch is converted from printer dots to display pixels only in display mode, the
				// same as the Windows-font path, but with no Even-alignment case.
				oParam.CharPitch	= ( bIsRenderedDisplayResolution ) ? Library.DotToPixel( nPrinterDeviceDPM, oFontSettings.FixedPitch, LibImage.DpiX ) : oFontSettings.FixedPitch;
			}

			// 改行
			oParam.IsBreakLine             = oFontSettings.IsLineFeed;

			// 改行ピッチ
			{
				// Line pitch follows the same rule, with no Even-alignment case.
				oParam.LinePitch	= ( bIsRenderedDisplayResolution ) ? Library.DotToPixel( nPrinterDeviceDPM, oFontSettings.LineFeedPitch, LibImage.DpiY ) : oFontSettings.LineFeedPitch;
			}

			// 改行動作1.CharLength
			oParam.LineBreakWidth          = ( bIsRenderedDisplayResolution ) ? Library.DotToPixel( nPrinterDeviceDPM, oFontSettings.LineFeedCharLength, LibImage.DpiY ) : oFontSettings.LineFeedCharLength;

			// 改行動作2.改行文字数＋改行文字列
			oParam.LineBreakCharCount      = 0;
			// GDI fonts get no break symbol and no forbidden break characters, so only the break
			// width can trigger a line break.
			oParam.LineBreakChar           = string.Empty;

			// 改行の禁則文字
			oParam.LineBreakableChar       = string.Empty;

			// Bindingの表示方法
			oParam.IsUseDataAsTags = oText.GetUseDataAsTags();

			// GDIの描画かどうか
			oParam.IsDrawGDI = true;

			// GDIのフォントパラメータ
			oParam.GdiLogfont.lfCharSet         = (GDI32.LogFontCharSet)oFontSettings.LFCharSet;
			// The LOGFONT fields are copied from the stored LF values with enum casts. For italic,
			// strike-out and underline, only the value 1 counts as true. GdiLogfont must already
			// exist, as GetBrush and GetBitmapSource ensure.
			oParam.GdiLogfont.lfClipPrecision   = (GDI32.FontClipPrecision)oFontSettings.LFClipPrecision;
			oParam.GdiLogfont.lfEscapement      = oFontSettings.LFEscapement;
			oParam.GdiLogfont.lfFaceName        = oFontSettings.LFFaceName;
			oParam.GdiLogfont.lfHeight          = oFontSettings.LFHeight;
			oParam.GdiLogfont.lfItalic          = (oFontSettings.LFItalic == 1) ? true : false;
			oParam.GdiLogfont.lfOrientation     = oFontSettings.LFOrientation;
			oParam.GdiLogfont.lfOutPrecision    = (GDI32.FontPrecision)oFontSettings.LFOutPrecision;
			oParam.GdiLogfont.lfPitchAndFamily  = (GDI32.FontPitchAndFamily)oFontSettings.LFPitchAndFamily;
			oParam.GdiLogfont.lfQuality         = (GDI32.FontQuality)oFontSettings.LFQuality;
			oParam.GdiLogfont.lfStrikeOut       = (oFontSettings.LFStrikeOut == 1) ? true : false;
			oParam.GdiLogfont.lfUnderline       = (oFontSettings.LFUnderline == 1) ? true : false;
			oParam.GdiLogfont.lfWeight          = (GDI32.FontWeight)oFontSettings.LFWeight;
			oParam.GdiLogfont.lfWidth           = oFontSettings.LFWidth;

			// GdiCharSet mirrors lfCharSet, so both charset fields agree.
			oParam.GdiCharSet                   = (GDI32.LogFontCharSet)oFontSettings.LFCharSet;

			// 互換モードをセットする
			oParam.MLPROCompatible              = oFontSettings.IsCompatibility;

			// プリンタの解像度を追加
			oParam.PrinterDeviceDpm             = nPrinterDeviceDPM;
			// 色々とピクセル換算していて分かりにくくなってしまうので大事な数値は別変数で持たせておく
			//  oParam.FontSizeのような変数はプレビューと実行プレビューではピクセル換算に差がありピクセル数も変わる
			//   プレビューパラメータでセットしたbaseFontSizeはツールチップ表示にも使用される
			//    baseFontSizeの値はレンダライズの方でFontSizeと共にピクセル変換する
			oParam.FontAngle                    = oFontSettings.Angle;
		}

		/// <summary>
		/// プリンタフォント情報クラスからプリンタ内蔵フォントに共通の描画パラメータを設定
		/// </summary>
		public static void SetPrinterFontParameter( Text oText, Printer.Printer oPrinter, Func<bool, TELRIVIA.MLV5.Common.Printer.Font, FontFamily> fGetPrinterFontFamily, Func<string> fGetTextData, Func<int> fGetVariableLength, TextDrawingParam oParam, ref string sPitchData )
		{
			// Callers pass a Text whose FontTypeSettings is PrinterFontSettings; for any other
			// type the as cast gives null.
			PrinterFontSettings oFontSettings = oText.FontTypeSettings as PrinterFontSettings;

			double nPrinterDeviceDPM = oPrinter.PrinterInfo.Device.Dpm;     // プリンタのデバイスDPM

			// ターゲットの名前からプリンタフォントカタログの射影検索
			Printer.Font oPrinterFont = null;
			// A linear search of the printer's font catalog for a Model equal to the setting's
			// FontName. The first match wins, and no match leaves oPrinterFont null.
			foreach ( var cFont in oPrinter.PrinterInfo.Fonts )
			{
				if ( cFont.FontBasic.Model == oFontSettings.FontName )
				{
					oPrinterFont = cFont;
					break;
				}
			}

			// フォントタイプによって文字幅・文字高さを設定
			oParam.IsPrinterFont = true;
			// These flags stay false when no catalog font is found, so bold, proportional,
			// sideways and italic are then all off.
			bool bIsBoldAjust = false;
			bool bIsProportionalAjust = false;
			bool bIsSidewayAjust = false;
			bool bIsItalicAjust = false;
			if ( oPrinterFont == null )
			{
				// フォントの描画テスト用の処理
				oParam.IsMultiBytePrinterFont = false;

				// Fontがないときはデフォルト値を使うはず。MLV4を参考
				CustomTextControl oCustomText = new CustomTextControl();

				// With no catalog font, the family and size come from a new CustomTextControl's
				// defaults, with width 0 and no EUDC fallback name.
				oParam.FontFamilySource = oCustomText.FontFamily.Source;
				oParam.Win32FamilyName = string.Empty;
				oParam.FontFamily = new System.Windows.Media.FontFamily( TELRIVIA.MLV5.Common.App.Data.WindowsEudcSettings.GetInstance().GetFontFamilyName( oParam.FontFamilySource ) );

				oParam.FontSize = oCustomText.FontSize;
				oParam.FontWidth = 0;

				oParam.IsFontSizeFixed = false;

				oParam.FontHeightMultiple = 1;
				oParam.FontWidthMultiple = 1;
			}
			else
			{
				oParam.IsMultiBytePrinterFont = oPrinterFont.Attribute.MultiByte;

				// Bold is allowed if either the size-specific CanBold overload or the plain one
				// says yes.
				bool bIsFontHeightPitchTable  = oPrinter.PrinterInfo.CanBold( oPrinterFont.FontBasic.Model, oFontSettings.FontWidth, oFontSettings.FontHeight );
				bool bIsBold                  = oPrinter.PrinterInfo.CanBold( oPrinterFont.FontBasic.Model );
				bool bIsProportional          = oPrinter.PrinterInfo.CanProportional( oPrinterFont.FontBasic.Model );
				bool bIsVertical              = oPrinter.PrinterInfo.CanVertical( oPrinterFont.FontBasic.Model );
				bool bIsItalic                = oPrinter.PrinterInfo.CanItalic( oPrinterFont.FontBasic.Model );

				// Each adjusted flag requires both the printer's capability and the user's
				// setting; for example, IsProportional without printer support stays off.
				bIsBoldAjust                  = (bIsFontHeightPitchTable | bIsBold) && oFontSettings.IsBold;	// 強調
				bIsProportionalAjust          = bIsProportional && oFontSettings.IsProportional;			// 可変ピッチ
				bIsSidewayAjust               = bIsVertical && oFontSettings.IsVertical;					// 縦倍
				bIsItalicAjust                = bIsItalic && oFontSettings.IsItalic;						// 斜体

				// The delegate from GetBrush picks the proportional face name or the regular one
				// from the catalog font.
				oParam.FontFamilySource       = fGetPrinterFontFamily( bIsProportionalAjust , oPrinterFont ).Source;
				oParam.Win32FamilyName		  = string.Empty;
				oParam.FontFamily = new System.Windows.Media.FontFamily( TELRIVIA.MLV5.Common.App.Data.WindowsEudcSettings.GetInstance().GetFontFamilyName( oParam.FontFamilySource ) );
			}

			// サイズ
			{
				// 一応Printerでかえた場合を考慮して" != null"でチェック
				if ( oPrinterFont != null )
				{
					// アウトラインフォント
					if ( oPrinterFont.IsOutlineFont )
					{
						// フォントドットサイズをディスプレイのピクセルサイズに変換
						double nOutlineFontHeight    = Library.DotToPixel( nPrinterDeviceDPM , (double)oFontSettings.FontOutlineHeight, LibImage.DpiY );
						// Outline sizes are stored in printer dots and converted to display
						// pixels; the width is halved. The Multiple fields keep the raw dot
						// settings. A proportional font gets width 0 so its glyphs keep their
						// natural widths.
						double nOutlineFontWidth     = Library.DotToPixel( nPrinterDeviceDPM , (double)oFontSettings.FontOutlineWidth, LibImage.DpiX ) / 2.0;

						// TextConverter.ConvertDotDataToPixelDataに変更
						oParam.FontSize              = nOutlineFontHeight;
						oParam.FontWidth             = bIsProportionalAjust ? 0 : nOutlineFontWidth;
						oParam.FontHeightMultiple    = oFontSettings.FontOutlineHeight;
						oParam.FontWidthMultiple     = oFontSettings.FontOutlineWidth;

						// Italic is used only for the Italic and Reverse_Shade_Italic outline
						// shapes; every other shape is upright.
						if ( oFontSettings.OutlineShape == EnumOutlineShape.Italic || oFontSettings.OutlineShape == EnumOutlineShape.Reverse_Shade_Italic )
						{
							oParam.FontStyle    = FontStyles.Italic;
						}
						else
						{
							oParam.FontStyle    = FontStyles.Normal;
						}
					}
					// バーコード（TrueTypeフォント）
					else if ( oPrinterFont.IsMultilingualFont || oPrinterFont.IsScalableFont )
					{
						// プレビュー用
						double ScalableFontHeight;
						double ScalableFontWidth;
						// A multilingual font that is not scalable uses the stored sizes as they
						// are. A scalable font first rounds odd sizes up to even: a width of 25
						// becomes 26, so the halved width is 13 whole dots.
						if ( oPrinterFont.IsScalableFont == false )
						{
							ScalableFontHeight = Library.DotToPixel( nPrinterDeviceDPM, (double)oFontSettings.FontOutlineHeight, LibImage.DpiY );
							ScalableFontWidth = Library.DotToPixel( nPrinterDeviceDPM, (double)oFontSettings.FontOutlineWidth, LibImage.DpiX ) / 2.0;
						}
						// 少数が残る場合を考慮して切り上げ
						else
						{
							int nFontOutlineHeight = (oFontSettings.FontOutlineHeight % 2 == 0) ? oFontSettings.FontOutlineHeight : oFontSettings.FontOutlineHeight + 1;
							int nFontOutlineWidth = (oFontSettings.FontOutlineWidth % 2 == 0) ? oFontSettings.FontOutlineWidth : oFontSettings.FontOutlineWidth + 1;
							ScalableFontHeight = Library.DotToPixel( nPrinterDeviceDPM, (double)nFontOutlineHeight, LibImage.DpiY );
							ScalableFontWidth = Library.DotToPixel( nPrinterDeviceDPM, (double)nFontOutlineWidth, LibImage.DpiX ) / 2.0;
						}

						// TextConverter.ConvertDotDataToPixelDataに変更
						// プレビュー用
						oParam.FontSize = ScalableFontHeight;
						// The multilingual, non-scalable case gets width 0. Only scalable fonts
						// also store ScalableFontSize.
						oParam.FontWidth = ( oPrinterFont.IsScalableFont == false ) ? 0 : ScalableFontWidth;
						oParam.FontHeightMultiple = oFontSettings.FontOutlineHeight;
						oParam.FontWidthMultiple = oFontSettings.FontOutlineWidth;
						// 詳細は、描画処理にて
						if ( oPrinterFont.IsScalableFont )
						{
							// 印刷用
							oParam.ScalableFontSize = ScalableFontHeight;
						}

						// Italic is shown as Oblique on this path, and Outline fonts use
						// FontStyles.Italic instead.
						if ( bIsItalicAjust )
						{
							oParam.FontStyle = FontStyles.Oblique;		// 斜体
						}
						else
						{
							oParam.FontStyle = FontStyles.Normal;		// 斜体
						}
					}
					// ビットマップフォント
					else
					{
						// フォントドットサイズをディスプレイのピクセルサイズに変換
						// LOGFONTはマイナス値で幅も存在する
						double nBitmapFontHeight = Library.DotToPixel( nPrinterDeviceDPM , Math.Abs((double)oPrinterFont.LogFont.Height), LibImage.DpiY );
						// Bitmap sizes come from the catalog LogFont, whose height is taken as an
						// absolute value, and are scaled by the setting's multipliers. For
						// example, a LogFont height of -24 dots with FontHeight 2 gives twice the
						// pixel size of 24 dots.
						double nBitmapFontWidth  = Library.DotToPixel( nPrinterDeviceDPM , (double)oPrinterFont.LogFont.Width, LibImage.DpiX );

						// TextConverter.ConvertDotDataToPixelDataに変更
						oParam.FontSize           = nBitmapFontHeight * oFontSettings.FontHeight;
						oParam.FontWidth          = bIsProportionalAjust ? 0 : nBitmapFontWidth * oFontSettings.FontWidth;
						oParam.FontHeightMultiple = oFontSettings.FontHeight;
						oParam.FontWidthMultiple  = oFontSettings.FontWidth;
						oParam.FontStyle          = FontStyles.Normal;
					}
				}
			}

			// 固定サイズ
			{
				// フォントタイプによって文字幅・文字高さを設定
				oParam.IsFontSizeFixed = true;
			}

			// 強調
			{
				// Bold depends only on the adjusted flag, so a missing catalog font is always
				// drawn normal weight.
				if ( bIsBoldAjust )
				{
					oParam.FontWeight = FontWeights.Bold;
				}
				else
				{
					oParam.FontWeight = FontWeights.Normal;
				}
			}

			// 強調の上に囲線を表示
			{
				// Underline and strike-through are always off for printer fonts, whatever the
				// settings hold.
				oParam.UnderlineSpecified = false;
			}

			// 強調の上に斜線を表示
			{
				oParam.StrikeThroughSpecified = false;
			}

			// 縦倍
			{
				// Only this flag can make GetBrush add its 90 degree turn for a printer font.
				oParam.IsSideway = bIsSidewayAjust;
			}

			// 鮮鋭
			{
				oParam.IsSharp = false;
			}

			// 合字
			{
				oParam.IsLigature = false;
			}

			// 文字列の進む方向
			{
				oParam.IsRightToLeft = false;
			}

			// DPI 対応（論理→物理解像度変換）
			{
				// Sharp, ligature and right-to-left are off, and DPI awareness is on, for every
				// printer font.
				oParam.IsDpiAwareness = true;
			}

			// Printer fonts use the default GDI charset instead of a stored one.
			oParam.GdiCharSet = GDI32.LogFontCharSet.DEFAULT_CHARSET;

			// Without a catalog font, both flags are false.
			oParam.IsMultilingual = (oPrinterFont == null) ? false : oPrinterFont.IsMultilingualFont;
			oParam.IsScalableFont = (oPrinterFont == null) ? false : oPrinterFont.IsScalableFont;

			oParam.IsProportional = bIsProportionalAjust;

			// 文字間
			{
				// 自動もしくは手動の場合
				if ( oFontSettings.CharPitchType == EnumCharPitchType.Fixed )
				{
					// A fixed pitch is converted to pixels and scaled by the width multiplier. If
					// FixedPitch comes to 3 px and FontWidth is 2, CharPitch is 6.
					double nPitch = Library.DotToPixel( nPrinterDeviceDPM, oFontSettings.FixedPitch, LibImage.DpiX );
					oParam.CharPitch = nPitch * oFontSettings.FontWidth;
				}
				else
				{
					// Every branch below overwrites this -1. The value 0 is used for line-fed
					// text, variable data and a missing catalog font.
					int nPitchTemp = -1;

					// 改行ありの場合
					if ( oFontSettings.IsLineFeed )
					{
						nPitchTemp = 0;	// return
					}
					// 可変項目の場合
					else if ( oText.DataType == EnumDataType.Variable )
					{
						nPitchTemp = 0;	// return
					}
					// フォントがカタログに無い場合
					else if ( oPrinterFont == null )
					{
						nPitchTemp = 0;	// return
					}
					else
					{
						// MLV5では実際に入っているデータの判定をしていた、UnicodeのESCで特別対応必要
						MLEncoding oEncoding = new MLEncoding( oPrinter.BasicInfo.Codepage );	// エンコーディング変換プロパティを設定する
						// Only here are the text and its byte length read through the delegates,
						// so GetBrush's text is used only for automatic pitch.
						string sText = fGetTextData();
						int nVarLength = fGetVariableLength();
						// LibUI turns the byte length into the object's maximum length, which the
						// next check compares against a byte count.
						int nMaxVarLength = LibUI.GetTextObjectDataLength( oText, nVarLength, oEncoding.Encoding );

						// Trailing spaces are trimmed before counting. If the text already fills
						// the maximum, no pitch is worked out and CharPitch becomes 0.
						if ( oEncoding.Encoding.GetByteCount( sText.TrimEnd() ) >= nMaxVarLength )
						{
							nPitchTemp = 0; // return
						}
						else
						{
							// 印刷データを取得してパディングする
							sText = oEncoding.PadRightB( sText, nMaxVarLength );

							// アウトラインフォント、プロポーショナルフォント
							if ( oPrinterFont.FontBasic.Type == TELRIVIA.MLV5.Common.Printer.EnumFontTypes.Outline ||
								 oPrinterFont.FontBasic.Type == TELRIVIA.MLV5.Common.Printer.EnumFontTypes.OutlineKanji ||
								 oPrinterFont.FontBasic.Type == TELRIVIA.MLV5.Common.Printer.EnumFontTypes.Multilingual ||
								 oPrinterFont.FontBasic.Type == TELRIVIA.MLV5.Common.Printer.EnumFontTypes.Scalable )
							{
								// Outline, outline kanji, multilingual and scalable fonts pass the
								// outline width into the pitch calculation. Other fonts pass 0 and
								// multiply the result by FontWidth. Either call may fill
								// sPitchData, which GetBrush then draws in place of the text.
								nPitchTemp = LibUI.GetProportionalPitch( oPrinterFont, sText, oPrinter.PrinterInfo.FontCommand.PitchMax, ref sPitchData, oFontSettings.FontOutlineWidth, oEncoding.Encoding );
							}
							else
							{
								nPitchTemp = LibUI.GetProportionalPitch( oPrinterFont, sText, oPrinter.PrinterInfo.FontCommand.PitchMax, ref sPitchData, 0, oEncoding.Encoding );
								nPitchTemp *= oFontSettings.FontWidth;
							}
						}
					}
					// The pitch from any branch is converted from printer dots to display pixels.
					oParam.CharPitch = Library.DotToPixel( nPrinterDeviceDPM, nPitchTemp, LibImage.DpiX );
				}
			}

			// 改行
			{
				oParam.IsBreakLine = oFontSettings.IsLineFeed;
			}

			// 改行ピッチ
			{
				// This path has no display-mode flag, so line pitch is always converted from dots
				// to pixels.
				oParam.LinePitch = Library.DotToPixel( nPrinterDeviceDPM, oFontSettings.LineFeedPitch, LibImage.DpiY );
			}

			// Multilingual and scalable catalog fonts can be drawn proportionally; the two rules
			// below depend on this.
			bool bIsProportionalFontDrawbable = (oPrinterFont == null) ? false : (oPrinterFont.IsMultilingualFont || oPrinterFont.IsScalableFont);

			// 改行動作1.CharLength
			{
				// A break width is set only for proportional text on a font that can't be drawn
				// proportionally; otherwise LineBreakWidth keeps its previous value.
				if (bIsProportionalAjust && bIsProportionalFontDrawbable == false)
				{
					oParam.LineBreakWidth = Library.DotToPixel( nPrinterDeviceDPM, oFontSettings.LineFeedCharLength, LibImage.DpiY );
				}
			}

			// 改行動作2
			{
				// 改行動作2.改行文字数＋改行文字列
				if ( bIsProportionalAjust == false || bIsProportionalFontDrawbable )
				{
					// The break character count is applied in every other case; the break string
					// is always copied.
					oParam.LineBreakCharCount = oFontSettings.LineFeedCharNumber;
				}
				oParam.LineBreakChar = oFontSettings.LineFeedString;
			}

			// 改行の禁則文字
			{
				// Printer fonts get no forbidden break characters.
				oParam.LineBreakableChar = string.Empty;
			}

			// Bindingの表示方法
			oParam.IsUseDataAsTags = oText.GetUseDataAsTags();
		}

		/// <summary>
		/// プリンタ内蔵フォントの描画用FontFamilyを取得
		/// </summary>
		/// <param name="bIsProportional"></param>
		/// <param name="oFont"></param>
		/// <returns></returns>
		public static FontFamily GetPrinterFontFamilyPrint( bool bIsProportional, Printer.Font oFont )
		{
			// The catalog font holds two face names, and the proportional flag picks between them.
			if ( bIsProportional ) { return new System.Windows.Media.FontFamily( oFont.LogFont.FaceNameProportional ); }
			return new System.Windows.Media.FontFamily( oFont.LogFont.FaceName );
		}

		/// <summary>
		/// コンテンツエリア外枠の線種取得
		/// </summary>
		/// <param name="eBorderLineType"></param>
		/// <returns></returns>
		public static DashStyle ConvertLineStyle( EnumBorderLineType eBorderLineType )
		{
			// Solid is the default for any value not listed. None also maps to Solid, though
			// GetBrush draws no frame for None.
			DashStyle oDashStyle = DashStyles.Solid;
			switch ( eBorderLineType )
			{
				case EnumBorderLineType.None:
					oDashStyle = DashStyles.Solid;
					break;
				case EnumBorderLineType.Solid:
					oDashStyle = DashStyles.Solid;
					break;
				case EnumBorderLineType.Dot:
					oDashStyle = DashStyles.Dot;
					break;
				case EnumBorderLineType.Dash:
					oDashStyle = DashStyles.Dash;
					break;
				case EnumBorderLineType.Chain:
					oDashStyle = DashStyles.DashDot;
					break;
				case EnumBorderLineType.ChainDouble:
					oDashStyle = DashStyles.DashDotDot;
					break;
			}
			return oDashStyle;
		}
		/// <summary>
		/// コンテンツエリア位置取得
		/// エリアの縦横アライメントを取得
		/// </summary>
		/// <param name="eAreaVerticalAlignment"></param>
		public static VerticalAlignment ConvertToVerticalAlignment( EnumAreaVerticalAlignment eAreaVerticalAlignment )
		{
			// Middle maps to Center. Even maps to Stretch, which GetBrush places centred like
			// Center. Any unlisted value stays Top.
			VerticalAlignment vert = VerticalAlignment.Top;
			switch ( eAreaVerticalAlignment )
			{
				case EnumAreaVerticalAlignment.Top:
					vert = VerticalAlignment.Top;
					break;
				case EnumAreaVerticalAlignment.Middle:
					vert = VerticalAlignment.Center;
					break;
				case EnumAreaVerticalAlignment.Bottom:
					vert = VerticalAlignment.Bottom;
					break;
				case EnumAreaVerticalAlignment.Even:
					vert = VerticalAlignment.Stretch;
					break;
			}
			return vert;
		}
		/// <summary>
		/// Used for sideways text, where the area's horizontal axis becomes the text's vertical
		/// axis: Left maps to Top, Right to Bottom, and Even to Stretch.
		/// </summary>
		public static VerticalAlignment ConvertToVerticalAlignment( EnumAreaHorizontalAlignment eAreaHorizontalAlignment )
		{
			VerticalAlignment vert = VerticalAlignment.Top;
			switch ( eAreaHorizontalAlignment )
			{
				case EnumAreaHorizontalAlignment.Left:
					vert = VerticalAlignment.Top;
					break;
				case EnumAreaHorizontalAlignment.Center:
					vert = VerticalAlignment.Center;
					break;
				case EnumAreaHorizontalAlignment.Right:
					vert = VerticalAlignment.Bottom;
					break;
				case EnumAreaHorizontalAlignment.Even:
					vert = VerticalAlignment.Stretch;
					break;
			}
			return vert;
		}
		/// <summary>
		/// A direct mapping, with Even mapped to Stretch and any unlisted value left as Left.
		/// </summary>
		public static HorizontalAlignment ConvertToHorizontalAlignment( EnumAreaHorizontalAlignment eAreaHorizontalAlignment )
		{
			HorizontalAlignment hor = HorizontalAlignment.Left;
			switch ( eAreaHorizontalAlignment )
			{
				case EnumAreaHorizontalAlignment.Left:
					hor = HorizontalAlignment.Left;
					break;
				case EnumAreaHorizontalAlignment.Center:
					hor = HorizontalAlignment.Center;
					break;
				case EnumAreaHorizontalAlignment.Right:
					hor = HorizontalAlignment.Right;
					break;
				case EnumAreaHorizontalAlignment.Even:
					hor = HorizontalAlignment.Stretch;
					break;
			}
			return hor;
		}
		/// <summary>
		/// Used for sideways text, where the area's vertical axis becomes the text's horizontal
		/// axis: Top maps to Left, Bottom to Right, and Even to Stretch.
		/// </summary>
		public static HorizontalAlignment ConvertToHorizontalAlignment( EnumAreaVerticalAlignment eAreaVerticalAlignment )
		{
			HorizontalAlignment hor = HorizontalAlignment.Left;
			switch ( eAreaVerticalAlignment )
			{
				case EnumAreaVerticalAlignment.Top:
					hor = HorizontalAlignment.Left;
					break;
				case EnumAreaVerticalAlignment.Middle:
					hor = HorizontalAlignment.Center;
					break;
				case EnumAreaVerticalAlignment.Bottom:
					hor = HorizontalAlignment.Right;
					break;
				case EnumAreaVerticalAlignment.Even:
					hor = HorizontalAlignment.Stretch;
					break;
			}
			return hor;
		}
	}
}
