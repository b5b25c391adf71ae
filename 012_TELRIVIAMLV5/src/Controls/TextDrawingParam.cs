using System;
using System.Windows;
using System.Windows.Media;
using System.Text;
using TELRIVIA.MLV5.Common.Design;
using static TELRIVIA.MLV5.Win32APIs.GDI32;
using FontWeight = System.Windows.FontWeight;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// テキスト描画パラメータです。
    /// </summary>
    public class TextDrawingParam
	{
		#region Private メンバ

		/// <summary>
		/// string 型の代替えメンバ。WPF 非対応のフォント名などを格納するメンバを提供します。
		/// </summary>
		private string _win32FamilyName = String.Empty;

		#endregion Private メンバ

		#region 静的メソッド
		/// <summary>
		/// Threshold compared in IsEnableSharpFontSize after dividing by DpiResolver.DpiScaling, so
		/// sharp display mode stops at a smaller em size on scaled displays.
		/// </summary>
		private static class Const
		{
			/// <summary>
			/// 文字をシャープで描画できないと判断するフォントサイズ[ポイント]です。
			/// </summary>
			public const double IsEnableSharpEmSizeThreshold = 100;
		}
		#endregion 静的メソッド

		#region インスタンスメソッド

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public TextDrawingParam()
        {
            // Exceptions are handled by default. Size pre-measurement is off until a caller turns
            // it on.
            this.IsHandleException = true;
			this.PreProcessTextSize = false;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 例外をハンドルするかどうか取得または設定します。
        /// </summary>
        /// <value>例外ハンドル フラグ [ true | false | False ]</value>
        /// <remarks></remarks>
        public bool IsHandleException { get; set; }

        /// <summary>
        /// DrawingContext 描画結果を記録するかどうか取得または設定します。
        /// </summary>
        /// <value>レンダリング記録 フラグ [ true/非0 | false/0 | False ]</value>
        /// <remarks></remarks>
        public bool IsTraceRendering { get; set; }

        /// <summary>
        /// プリンタ常駐フォントによる印字をするかどうか取得または設定します。
        /// </summary>
        /// <value>プリンタ常駐フォント フラグ [ true | false | False ]</value>
        /// <remarks></remarks>
        public bool IsPrinterFont { get; set; }

        /// <summary>
        /// プリンタ常駐フォントの多バイト系フォントによる印字をするかどうか取得または設定します。
        /// </summary>
        /// <value>プリンタ常駐フォントの多バイト系フォント フラグ [ true | false | False ]</value>
        /// <remarks></remarks>
        public bool IsMultiBytePrinterFont { get; set; }

        /// <summary>
        /// WPF フォントファミリを指定して取得または設定します。
        /// </summary>
        /// <value>WPFフォントファミリ</value>
        /// <remarks></remarks>
        public FontFamily FontFamily { get; set; }

        /// <summary>
        /// WPF フォント ファミリを文字列で取得または設定します。
        /// </summary>
        /// <value>WPFフォント ファミリ</value>
        /// <remarks></remarks>
        public string FontFamilySource { get; set; }

        /// <summary>
        /// GDI フォント名を文字列で取得または設定します。
        /// </summary>
        /// <value>GDI (Win32)フォント名</value>
        /// <remarks></remarks>
        public string Win32FamilyName
        {
            get
			{
                // When drawing with GDI, the stored Win32 name is ignored and FontFamilySource is
                // returned instead, so setting Win32FamilyName has no visible effect while
                // IsDrawGDI is true.
                if (IsDrawGDI)
				{
                    // GDI で描画する場合は、フォントファミリ源をそのまま返す。
                    return this.FontFamilySource;
				}
				else
				{
                    return _win32FamilyName;
				}
            }
            set
			{
                _win32FamilyName = value;
            }
        }

        /// <summary>
        /// フォントスタイルのを取得または設定します。
        /// </summary>
        /// <value>フォントスタイル(斜体度)</value>
        /// <remarks></remarks>
        public FontStyle FontStyle { get; set; }

        /// <summary>
        /// フォントウエイト(太さ)を取得または設定します。
        /// </summary>
        /// <value>フォントウエイト</value>
        /// <remarks></remarks>
        public FontWeight FontWeight { get; set; }

        /// <summary>
        /// フォントストレッチ(幅)を取得または設定します。
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public FontStretch FontStretch { get; set; }

        /// <summary>
        /// フォントのサイズを取得または設定します。
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public double FontSize { get; set; }

        /// <summary>
        /// フォント(前景)色を取得または設定します。
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public Brush Foreground { get; set; }

        /// <summary>
        /// 描画する文字列を取得または設定します。
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public string UserText { get; set; }

        /// <summary>
        /// 指定されたフォントが使用できない場合に代わりに使用するフォントのリストを取得または設定します。
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public FontFamily FallbackFont { get; set; }

        /// <summary>
        /// [未使用] コンポーネントの原本の実装を残しています。 ジャスト幅の取得または設定が可能です。
        /// </summary>
        public double FontWidth { get; set; }

        /// <summary>
        /// [未使用] コンポーネントの原本の実装を残しています。 基本フォントの幅の取得または設定を行います。
        /// </summary>
        public double BaseFontWidth { get; set; }

        /// <summary>
        /// [未使用] コンポーネントの原本の実装を残しています。 基本フォントの高さの取得または設定を行います。
        /// </summary>
        public double BaseFontHeight { get; set; }

        /// <summary>
        /// [未使用] コンポーネントの原本の実装を残しています。 設定フォントと基本フォントとのサイズの比の取得または設定を行います。
        /// </summary>
        public double FontProp { get; set; }

        /// <summary>
        /// [未使用] コンポーネントの原本の実装を残しています。 文字倍幅の幅の取得または設定を行います。
        /// </summary>
        public double FontWidthMultiple { get; set; }

        /// <summary>
        /// [未使用] コンポーネントの原本の実装を残しています。 文字倍率 高さの取得または設定を行います。
        /// </summary>
        public double FontHeightMultiple { get; set; }

        /// <summary>
        /// フォントの固定指定を行います。
        /// </summary>
        /// <value>true の場合は固定指定、false の場合はプロポーショナル指定</value>
        /// <remarks></remarks>
        public bool IsFontSizeFixed { get; set; }

        /// <summary>
        /// 文字列サイドウェイ指定を行うかどうかを取得または設定します。
        /// </summary>
        /// <value>文字列サイドウェイ指定を行うかどうか</value>
        /// <remarks></remarks>
        public bool IsSideway { get; set; }

        /// <summary>
        /// テキスト下線指定を行うかどうかを取得または設定します。
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public bool UnderlineSpecified { get; set; }

        /// <summary>
        /// テキスト取り消し線指定を行うかどうかを取得または設定します。
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public bool StrikeThroughSpecified { get; set; }

        /// <summary>
        /// テキスト改行表示を行うかどうかを取得または設定します。
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public bool IsBreakLine { get; set; }

        /// <summary>
        /// 文字描画でシャープによる PIXEL ART を使用するかどうかを取得または設定します。
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public bool IsSharp { get; set; }

        /// <summary>
        /// 合字描画を使用するかどうかを取得または設定します。
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public bool IsLigature { get; set; }

        /// <summary>
        /// 右から左に描画する言語(アラビア文字など)の描画を有効にするかどうかを取得または設定します。
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public bool IsRightToLeft { get; set; }

        /// <summary>
        /// OS の DPI 設定に関係なく解像度調整を行うかどうかを取得または設定します。
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public bool IsDpiAwareness { get; set; }

        /// <summary>
        /// GDI の文字セットを取得または設定します。
        /// </summary>
        public LogFontCharSet GdiCharSet { get; set; }

        /// <summary>
        /// 描画する文字をブロック幅で文字列途中で改行を入れるかどうか取得または設定します。
        /// </summary>
        public bool CharacterWrap { get; set; }

        /// <summary>
        /// Scale to Fit機能(文字幅横倍・高さ倍)有効かどうか取得または設定します。
        /// </summary>
        public bool ScaleToFit { get; set; }

        /// <summary>
        /// Shrinks both width and height to fit the block width. It takes precedence over
        /// ShrinkWidthToFit in GetShrinkScaleTransform and only applies when SpecifiedSize.Width is
        /// above zero.
        /// </summary>
        public bool ShrinkToFit { get; set; }

        /// <summary>
        /// 文字(列)の幅が文字ブロックの領域に収まるように文字の幅(と文字((間)ピッチ))を調整するかどうか取得または設定します。
        /// </summary>
        public bool ShrinkWidthToFit { get; set; }

        /// <summary>
        /// 文字送りのキャラクタピッチ [DOT] を取得または設定します。
        /// </summary>
        public double CharPitch { get; set; }

        /// <summary>
        /// 文字送りのラインピッチ [DOT] を取得または設定します。
        /// </summary>
        public double LinePitch { get; set; }

        /// <summary>
        /// 文字ブロックの指定された幅で改行する幅 [DOT] の数値を取得または設定します。
        /// </summary>
        public double LineBreakWidth { get; set; }

        /// <summary>
        /// 文字ブロックの指定された文字数で改行する文字数の数値を取得または設定します。
        /// </summary>
        public int LineBreakCharCount { get; set; }

        /// <summary>
        /// 文字ブロックの指定された文字で改行する文字列を取得または設定します。
        /// </summary>
        public string LineBreakChar { get; set; }

        /// <summary>
        /// 文字ブロックの指定された改行する文字列内で改行できる文字列を取得または設定します。
        /// </summary>
        public string LineBreakableChar { get; set; }

        /// <summary>
        /// 文字ブロックの水平の文字位置指定を取得または設定します。
        /// </summary>
        public HorizontalAlignment HorizontalTextAlignment { get; set; }

        /// <summary>
        /// 文字ブロックの垂直の文字位置指定を取得または設定します。
        /// </summary>
        public VerticalAlignment VerticalTextAlignment { get; set; }

        /// <summary>
        /// 文字ブロックの幅 [DOT] を取得または設定します。
        /// </summary>
        public Size SpecifiedSize { get; set; }

        /// <summary>
        /// 対象の文字列が埋め込み情報なのかどうか取得または設定します。
        /// </summary>
        public bool IsUseDataAsTags { get; set; }

        /// <summary>
        /// 文字の文字コードを取得または設定します。
        /// </summary>
        public Encoding Encoding { get; set; }

        /// <summary>
        /// [GDI] 描画を行うかどうか (プリンタフォント印字有効の設定に基づく)を取得または設定します。
        /// </summary>
        public bool IsDrawGDI { get; set; }

        /// <summary>
        /// [GDI] GDI の LOGFONT 構造体を取得または設定します。
        /// </summary>
        public LOGFONT GdiLogfont { get; set; }

        /// <summary>
        /// [GDI] 最大行幅の SIZE 構造体を取得または設定します。
        /// </summary>
        public tagSIZE GdiMaxLineSize { get; set; }

        /// <summary>
        /// ML-PRO 互換かどうか取得または設定します。
        /// </summary>
        public bool MLPROCompatible { get; set; }

        /// <summary>
        /// 印字プリンタの解像度 [DOT/メートル] を取得または設定します。
        /// </summary>
        public double PrinterDeviceDpm { get; set; }

        /// <summary>
        /// 文字描画の角度を取得または設定します。
        /// </summary>
        public double FontAngle { get; set; }

        /// <summary>
        /// [GDI] 印字時の描画を行うかどうか取得または設定します。
        /// </summary>
        public bool IsPrint { get; set; }

        /// <summary>
        /// テキストの描画サイズ計測を実行するかどうか。
        /// </summary>
        public bool PreProcessTextSize { get; set; }

        
        /// <summary>
        /// Flags below are plain settings, none of them read inside this class except
        /// IsScalableFont.
        /// </summary>
        public bool IsMultilingual { get; set; }
        
        public bool IsScalableFont { get; set; }
        
        public bool IsProportional { get; set; }
        
        /// <summary>
        /// Used as the em size instead of FontSize when IsScalableFont is true, see
        /// GetScalingFontSize.
        /// </summary>
        public double ScalableFontSize { get; set; } // 伸縮フォントのサイズ (dot)


		#endregion

		#region クローン

		/// <summary>
		/// 複製されたインスタンスを返します。
		/// </summary>
		/// <remarks>
		/// 浅いコピー (Shallow Copy) です。
		/// </remarks>
		/// <returns>複製されたインスタンス</returns>
		public TextDrawingParam Clone()
		{
			// Shallow copy: reference members such as FontFamily, Foreground, FallbackFont and
			// Encoding are shared with the source, so mutate them only after replacing them.
			return this.MemberwiseClone() as TextDrawingParam;
		}

		#endregion クローン

		#region Formatted Text

		/// <summary>
		/// Formatted Text を生成します。
		/// </summary>
		/// <param name="sText">描画する文字列</param>
		/// <remarks>
		/// 入力されたテキストに書式を付与した Formatted Text を返します。
		/// </remarks>
		public FormattedText CreateFormattedText(string sText)
		{
			// FormattedText is given a newline for null or empty input, so measuring an empty
			// value still yields one line height rather than zero.
			if (String.IsNullOrEmpty(sText))
			{
				sText = "\n";
			}
			NumberSubstitution oNumberSubstitution = new NumberSubstitution();

			// Mode, direction and em size all come from the sharp, DPI and GDI settings, so
			// changing one of those settings also changes measurement results.
			TextFormattingMode oTextFormattingMode = this.GetTextFormattingMode();
			FlowDirection oFlowDirection = this.GetFlowDirection();

			Typeface oTypeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch, FallbackFont);
			Double nEmSize = this.GetScalingFontSize();

			FormattedText oFormattedText = new FormattedText(
				sText, 
				System.Globalization.CultureInfo.CurrentUICulture, 
				oFlowDirection, 
				oTypeface, 
				nEmSize, 
				Foreground,
				oNumberSubstitution, 
				oTextFormattingMode);

			// Decorations are attached only when requested. Both use the font's recommended
			// thickness and position, and the pen is null so the text brush is used.
			if (UnderlineSpecified || StrikeThroughSpecified)
			{
				TextDecorationCollection oTextDecorations = new TextDecorationCollection();

				if (UnderlineSpecified)
				{
					TextDecoration oUnderLine = new TextDecoration(
						TextDecorationLocation.Underline,
						null,
						0,
						TextDecorationUnit.FontRecommended,
						TextDecorationUnit.FontRecommended);
					oTextDecorations.Add(oUnderLine);

				}

				if (StrikeThroughSpecified)
				{
					TextDecoration oStrikeThrough = new TextDecoration(
						TextDecorationLocation.Strikethrough,
						null,
						0,
						TextDecorationUnit.FontRecommended,
						TextDecorationUnit.FontRecommended);
					oTextDecorations.Add(oStrikeThrough);

				}

				oFormattedText.SetTextDecorations(oTextDecorations);
			}

			return oFormattedText;
		}

		#endregion Formatted Text

		#region TextFormat
		/// <summary>
		/// テキストの書式情報を基に、テキスト描画パラメータを取得します。
		/// </summary>
		/// <param name="oTextFormat">テキストの書式情報</param>
		/// <returns>テキスト描画パラメータ</returns>
		/// <remarks></remarks>
		public TextDrawingParam SetTextFormat(TextFormat oTextFormat)
		{
			// Works on a clone so the caller's parameter is left unchanged; the result is a new
			// instance.
			TextDrawingParam oParam = this.Clone();

			// A bold or italic request switches to the matching Win32 typeface, found by name,
			// rather than letting WPF synthesize the style. Existing bold (weight above 400) or
			// italic is kept in the lookup.
			if (oTextFormat.IsBold || oTextFormat.IsItalic)
			{
				// 太字、斜体の場合は該当する Win32 フォント名を注入する。

				bool oFontWeightIsBold = (oParam.FontWeight.ToOpenTypeWeight() > 400);
				bool oTextFormatIsItalic = (oParam.FontStyle != FontStyles.Normal);

				bool oIsBold = (oFontWeightIsBold || oTextFormat.IsBold);
				bool oIsItalic = (oTextFormatIsItalic || oTextFormat.IsItalic);

                TypeFaceItem oTypeFaceItem =
                    WindowsFontTypeFaces.GetInstance()
                    .GetTypeFaceFromWin32Family(oParam.Win32FamilyName, oIsBold, oIsItalic, false)
                    ;

				// If no matching typeface exists, the family stays unchanged and the bold or
				// italic request is dropped; only the underline below still applies.
				if (oTypeFaceItem != null)
				{
					oParam.FontFamilySource = oTypeFaceItem.Typeface.FontFamily.Source;
					oParam.FontFamily = new FontFamily(
						WindowsEudcSettings.GetInstance().GetFontFamilyNameWithFallbackFont(oParam.FontFamilySource));
					oParam.FontStretch = FontStretch.FromOpenTypeStretch(oTypeFaceItem.FontStretch);

					// Weight and style are overwritten only when the format adds them, so an
					// already bold or italic setting is not replaced by the typeface's value.
					if (!oFontWeightIsBold && oTextFormat.IsBold)
					{
						oParam.FontWeight = FontWeight.FromOpenTypeWeight(oTypeFaceItem.FontWeight);
					}

					if (!oTextFormatIsItalic && oTextFormat.IsItalic)
					{
						oParam.FontStyle = oTypeFaceItem.FontStyle;
					}
				}
			}

			if (oTextFormat.IsUnderLine)
			{
				oParam.UnderlineSpecified = true;
			}

			// Clone already copied these. They are reassigned explicitly from this instance.
			oParam.GdiLogfont = this.GdiLogfont;
			oParam.MLPROCompatible = this.MLPROCompatible;
			oParam.PrinterDeviceDpm = this.PrinterDeviceDpm;

			return oParam;
		}

		#endregion TextFormat

		#region 文字列操作

		/// <summary>
		/// 文字列の半角スペースを置き換えが必要か。
		/// </summary>
		/// <returns>置き換えが必要か</returns>
		public bool IsNeedReplaceWhiteSpace()
		{
			// Printer fonts and GDI drawing take the text unchanged; only WPF drawing needs spaces
			// turned into non-breaking spaces.
			if (IsPrinterFont)
			{
				return false;
			}

			if (IsDrawGDI)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 文字列の半角スペースを置き換えます。
		/// </summary>
		/// <param name="RawValue">プレーンな文字列</param>
		/// <param name="SkipReplace">置き換えをスキップするか</param>
		/// <returns>半角スペースを置き換えた文字列</returns>
		public string ReplaceWhiteSpace(string RawValue, bool SkipReplace = false)
		{
			// Null and empty are returned as is, so the result can be null.
			if (String.IsNullOrEmpty(RawValue))
			{
				return RawValue;
			}

			if (!IsNeedReplaceWhiteSpace())
			{
				return RawValue;
			}

			// By default every space becomes NBSP so WPF keeps runs of spaces and does not break
			// lines at them.
			string sResult = RawValue.Replace(@" ", "\u00A0"); // NBSP
		
			// 右から左に描画する言語で、シャープまたは合字描画を行う場合は、
			// 先頭と末尾の半角スペースのみを置き換える。

			if (IsRightToLeft)
			{
				// For right-to-left text drawn sharp or with ligatures, only leading and trailing
				// spaces become NBSP and inner spaces stay as plain spaces. For the four listed
				// fonts the full replacement above is kept.
				if (IsSharp || IsLigature)
				{
					if (!SkipReplace)
					{
						// 以下のフォントは対象外。
						if ((FontFamilySource != "PUDGoDpMt") &&
							(FontFamilySource != "PUD新ゴシック表示-M") &&
							(FontFamilySource != "PUDGoDpRt") &&
							(FontFamilySource != "PUD新ゴシック表示-R"))
						{
							// 先頭から連続する半角スペースをノーブレークスペースに置き換える。
							var oReplacedText = RawValue.ToCharArray();
							// Both loops stop at the first non-space. An all-space string is fully
							// converted by the first loop, and the second loop then stops at once.
							for (int i = 0; i < oReplacedText.Length; i++)
							{
								char oReplacedCharacter = oReplacedText[i];
								if (!oReplacedCharacter.Equals(' '))
								{
									break;
								}

								oReplacedText[i] = '\u00A0'; // NBSP
							}

							// 末尾から連続する半角スペースをノーブレークスペースに置き換える。
							for (int i = oReplacedText.Length - 1; i >= 0; i--)
							{
								char oReplacedCharacter = oReplacedText[i];
								if (!oReplacedCharacter.Equals(' '))
								{
									break;
								}

								oReplacedText[i] = '\u00A0'; // NBSP
							}

							sResult = new string(oReplacedText);
						}
					}
				}
			}

			// With SkipReplace in the same right-to-left sharp or ligature case, the raw text is
			// returned as a copy and no replacement is kept at all.
			if ((IsRightToLeft && (IsSharp || IsLigature)) & SkipReplace)
			{
				sResult = new string(RawValue.ToCharArray());
			}

			return sResult;
		}
		#endregion

		#region フォント描画解像度 設定 (文字のシャープ設定等)

		/// <summary>
		///  文字制御のシャープによる PIXEL ART 設定に応じて文字の合字と字形調整設定を有効にできるか判定します。
		/// </summary>
		/// <param name="IsSharp">シャープ設定</param>
		/// <returns>試行結果</returns>
		public static bool CanChangeLigatureSettings(bool? IsSharp)
		{
			// Unknown (null) sharp setting is treated as not allowed.
			if (!IsSharp.HasValue)
			{
				return false; // 不明
			}

			if (IsSharp == true)
			{
				// true の場合は不可: 値が false のみ可能.
				return false;
			}

			return true;
		}

		/// <summary>
		/// 文字の描画結果に連字と字形調整を適用したアラビア文字の描画結果。
		/// </summary>
		/// <returns></returns>
		public bool IsEnabaleAlignGlyphSettings()
		{
			return IsEnabaleAlignGlyphSettings(this.IsSharp, this.IsLigature);
		}

		/// <summary>
		/// 指定した シャープ PIXEL ART 描画設定、合字描画設定を有効にして描画するか。
		/// </summary>
		/// <param name="IsSharp">シャープ PIXEL ART による描画であるか</param>
		/// <param name="IsLigature">合字描画を行うか</param>
		/// <returns></returns>
		public static bool IsEnabaleAlignGlyphSettings(bool? IsSharp, bool? IsLigature)
		{
			// Returns true only when both settings are known and both are false.
			if (!IsSharp.HasValue)
			{
				return false;
			}

			if (IsSharp.Value)
			{
				// true の場合は不可: 値が false のみ可能.
				return false;
			}

			if (!IsLigature.HasValue)
			{
				return false;
			}

			if (IsLigature.Value)
			{
				// true の場合は不可: 値が false のみ可能.
				return false;
			}

			return true;
		}

		/// <summary>
		/// 文字描画のシャープ設定がシャープ化の下限である値(100)を下回っているか。
		/// </summary>
		/// <returns></returns>
		public bool IsEnableSharpFontSize()
		{
			return IsEnableSharpFontSize(this.FontSize);
		}

		/// <summary>
		/// 文字描画のシャープ設定がシャープ化の下限である値(100)を下回っているか。
		/// </summary>
		/// <param name="EmSize">設定フォントのサイズ [ポイント]</param>
		/// <returns></returns>
		public static bool IsEnableSharpFontSize(double EmSize)
		{
			// Example: with DpiScaling 1.25 the limit is 100 / 1.25 = 80, so an em size of 79
			// qualifies and 80 does not.
			if (EmSize < (Const.IsEnableSharpEmSizeThreshold / DpiResolver.DpiScaling))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 描画 OS 解像度に基づく描画処理方法を取得する。
		/// </summary>
		/// <returns></returns>
		public TextFormattingMode GetTextFormattingMode()
		{
			return GetTextFormattingMode(this.IsSharp, this.FontSize, this.IsDrawGDI);
		}

		/// <summary>
		/// 文字描画のシャープ設定に基づく GDI の描画方式に基づく処理方法を取得する。
		/// </summary>
		/// <param name="IsSharp">文字描画のシャープ設定</param>
		/// <param name="EmSize">文字のサイズ [ポイント]</param>
		/// <param name="IsDrawGDI">GDI で描画するかどうか</param>
		/// <returns></returns>
		public static TextFormattingMode GetTextFormattingMode(bool IsSharp, double EmSize, bool IsDrawGDI)
		{
			// GDI always uses Display mode. Otherwise Display is chosen only for sharp text below
			// the size limit, and everything else gets Ideal.
			if (IsDrawGDI)
			{
				return TextFormattingMode.Display;
			}

			if (!IsSharp)
			{
				return TextFormattingMode.Ideal;
			}

			// シャープ化の下限以上のサイズでは Ideal に切り替える。
			if (!IsEnableSharpFontSize(EmSize))
			{
				return TextFormattingMode.Ideal;
			}

			return TextFormattingMode.Display;
		}

		/// <summary>
		/// OS の DPI 設定を有効にしてシャープ描画を行うか。
		/// </summary>
		/// <returns>フォント描画解像度独立制御</returns>
		public bool IsSharpDpiAwareness()
		{
			return IsSharpDpiAwareness(this.IsSharp, this.FontSize, this.IsDpiAwareness, this.IsDrawGDI);
		}

		/// <summary>
		/// OS の DPI 設定を有効にしてシャープ描画を行うか。
		/// </summary>
		/// <param name="IsSharp">文字描画のシャープ設定</param>
		/// <param name="EmSize">文字のサイズ [ポイント]</param>
		/// <param name="IsDpiAwareness">文字描画の DPI 依存設定</param>
		/// <param name="IsDrawGDI">GDI で描画するかどうか</param>
		/// <returns>フォント描画解像度独立制御</returns>
		public static bool IsSharpDpiAwareness(bool IsSharp, double EmSize, bool IsDpiAwareness, bool IsDrawGDI)
		{
			// DPI awareness matters only when Display mode is in effect.
			if (GetTextFormattingMode(IsSharp, EmSize, IsDrawGDI) != TextFormattingMode.Display)
			{
				return false;
			}
			return IsDpiAwareness;
		}

		/// <summary>
		/// OS の フォント描画の DPI 設定を有効にしてシャープ描画を行った場合に拡縮調整するフォントサイズを取得する。
		/// </summary>
		/// <returns></returns>
		public double GetScalingFontSize()
		{
			double oEmSize = this.FontSize;
			// The scalable size replaces FontSize before the mode check, so the size limit is
			// tested against ScalableFontSize.
			if (this.IsScalableFont){
				oEmSize = this.ScalableFontSize;
			}

			return GetScalingFontSize(this.IsSharp, oEmSize, this.IsDpiAwareness, this.IsDrawGDI);
		}

		/// <summary>
		/// OS の フォント描画の DPI 設定を有効にしてシャープ描画を行った場合に拡縮調整するフォントサイズを取得する。
		/// </summary>
		/// <returns></returns>
		public static double GetScalingFontSize(bool IsSharp, double EmSize, bool IsDpiAwareness, bool IsDrawGDI)
		{
			double nEmSize = EmSize;

			if (IsSharpDpiAwareness(IsSharp, nEmSize, IsDpiAwareness, IsDrawGDI))
			{
				// Example: em size 20 at DpiScaling 1.5 becomes about 13.33, so the glyphs keep
				// their physical size after the display scales them.
				nEmSize = nEmSize / DpiResolver.DpiScaling;
			}

			return nEmSize;
		}

		/// <summary>
		/// 文字描画の座標系を取得する。
		/// </summary>
		/// <returns></returns>
		public FlowDirection GetFlowDirection()
		{
			// When neither sharp nor ligature is set, text is always laid out left to right, even
			// if IsRightToLeft is true.
			if (IsEnabaleAlignGlyphSettings())
			{
				return FlowDirection.LeftToRight;
			}

			if (IsRightToLeft)
			{
				return FlowDirection.RightToLeft;
			}

			return FlowDirection.LeftToRight;
		}

		#endregion フォント描画解像度 設定 (文字のシャープ設定等)

		#region フォントサイズを縮める設定

		/// <summary>
		/// 文字列を縮めるかどうか。
		/// </summary>
		/// <returns>縮める場合は true</returns>
		public bool IsShrinkToFit()
		{
			// SpecifiedSize の幅 > 0 の場合は文字ブロックによる描画。
			if (SpecifiedSize.Width <= 0) return false;
			return this.ShrinkToFit || this.ShrinkWidthToFit;
		}

		/// <summary>
		/// 文字列を縮める拡大倍率を取得します。
		/// </summary>
		/// <param name="oBounds"></param>
		/// <returns></returns>
		public ScaleTransform GetShrinkScaleTransform(Rect oBounds)
		{
			// Example: a block width of 100 with bounds 125 wide gives 0.8. Zero bounds width
			// gives infinity. Callers should first check IsShrinkToFit; with neither flag set this
			// throws.
			double nRatio = SpecifiedSize.Width / oBounds.Width;

			if (ShrinkToFit)
			{
				return new ScaleTransform(nRatio, nRatio);
			}
			
			if (ShrinkWidthToFit)
			{
				return new ScaleTransform(nRatio, 1);
			}

			throw new InvalidOperationException();
		}

        #endregion フォントサイズを縮める設定
    }
}
