/*
 * Extends the Windows font settings with bold, italic, underline, strikethrough and vertical
 * flags, and turns the combined settings into the values WPF text drawing needs. GetFontSetting
 * resolves a typeface from the stored family, style, weight and stretch through the shared
 * WindowsFontTypeFaces instance. If that fails, it falls back to a system typeface found by Win32
 * family name, and it routes the family name through the EUDC settings before returning it.
 * SetFont writes the font through the base class and can then derive IsBold and IsItalic from the
 * chosen typeface. Clone and IsEqual extend the base versions with the five flags.
 */
using System;

using System.Windows;
using System.Windows.Media;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// フォント設定用の入力データ
    /// </summary>
    [Serializable]
    public class InputFontSettings : WindowsFontSettings
    {
        #region Constクラス

        /// <summary>
        /// 定数クラス
        /// </summary>
        public class Const
        {
            /// <summary>
            /// 文字列潰し
            /// </summary>
            public const bool IsSharp = false;
            /// <summary>
            /// 合字処理
            /// </summary>
            public const bool IsLigature = false;
            /// <summary>
            /// 左右反転するか
            /// </summary>
            public const bool IsRightToLeft = false;

            /// <summary>
            /// DPI対応するか
            /// </summary>
            /// <remarks>DPI対応しない場合は常にPPI96でレンダリング</remarks>
            public const bool IsDpiAwareness = false;

            public const bool IsUseDataAsTags = false;

            /// <summary>
            /// GDIフォント描画時の文字コードセット
            /// </summary>
            public const EnumFontCharSetTypes GdiCharSet = EnumFontCharSetTypes.Default;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Backing fields for the five flags; they start false, and Clone copies them and IsEqual
        /// compares them.
        /// </summary>
        private bool m_bIsBold;

        private bool m_bIsItalic;

        private bool m_bIsUnderLine;

        private bool m_bIsStrikethrough;

        private bool m_bIsVertical;

        #endregion

        #region プロパティ

        /// <summary>
        /// 太字入力
        /// </summary>
        /// <remarks>WPFの<see cref="System.Windows.TextElement.FontWeight"/>（文字の太さ）プロパティにマッピングされる</remarks>
        public bool IsBold
        {
            get
            {
                return m_bIsBold;
            }
            set
            {
                if(value != m_bIsBold)
                {
                    m_bIsBold = value;
                    NotifyPropertyChanged("IsBold");
                }
            }
        }

        /// <summary>
        /// イタリック
        /// </summary>
        /// <remarks>WPFの<see cref="System.Windows.TextElement.FontStyle"/>（文字の傾き）プロパティにマッピングされる</remarks>
        public bool IsItalic
        {
            get
            {
                return m_bIsItalic;
            }
            set
            {
                if(value != m_bIsItalic)
                {
                    m_bIsItalic = value;
                    NotifyPropertyChanged("IsItalic");
                }
            }
        }

        /// <summary>
        /// 下線
        /// </summary>
        /// <remarks>WPFの<see cref="System.Windows.Documents.Inline.TextDecorations"/>（装飾）プロパティにマッピングされる</remarks>
        public bool IsUnderLine
        {
            get
            {
                return m_bIsUnderLine;
            }
            set
            {
                if(value != m_bIsUnderLine)
                {
                    m_bIsUnderLine = value;
                    NotifyPropertyChanged("IsUnderLine");
                }
            }
        }

        /// <summary>
        /// 取消線
        /// </summary>
        /// <remarks>WPFの<see cref="System.Windows.Documents.Inline.TextDecorations"/>（装飾）プロパティにマッピングされる</remarks>
        public bool IsStrikethrough
        {
            get
            {
                return m_bIsStrikethrough;
            }
            set
            {
                if(value != m_bIsStrikethrough)
                {
                    m_bIsStrikethrough = value;
                    NotifyPropertyChanged("IsStrikethrough");
                }
            }
        }

        /// <summary>
        /// 縦字出力
        /// </summary>
        public bool IsVertical
        {
            get
            {
                return m_bIsVertical;
            }
            set
            {
                if(value != m_bIsVertical)
                {
                    m_bIsVertical = value;
                    NotifyPropertyChanged("IsVertical");
                }
            }
        }
        #endregion

        #region オーバライド
        /// <summary>
        /// クローンを生成します。
        /// </summary>
        /// <returns>クローンによって作られたオブジェクト</returns>
        public override object Clone()
        {
            // The base Clone creates an instance of the runtime type, so the cast to
            // InputFontSettings holds for this class and its subclasses; only the five flags
            // remain to be copied.
            InputFontSettings oSerial = (InputFontSettings)base.Clone();

            oSerial.IsBold = this.IsBold;
            oSerial.IsItalic = this.IsItalic;
            oSerial.IsUnderLine = this.IsUnderLine;
            oSerial.IsStrikethrough = this.IsStrikethrough;
            oSerial.IsVertical = this.IsVertical;

            return oSerial;
        }
        #endregion

        #region 汎用メソッド

        /// <summary>
        /// 設定の値を比較する
        /// </summary>
        /// <param name="Data">比較する対象</param>
        /// <returns>値が等しい場合はTrue</returns>
        public new bool IsEqual(object Data)
        {
            // IsEqual is declared with new, so it runs only when called through a reference typed
            // as InputFontSettings. Through a WindowsFontSettings reference, the base comparison
            // runs and the flags are ignored.
            InputFontSettings oSetting = Data as InputFontSettings;

            if (oSetting == null)
            {
                return false;
            }

            // プロパティ値が等しい
            if (!base.IsEqual(oSetting))
            {
                return false;
            }
            // Base values are compared first and then each flag; the first difference returns
            // false.
            if (this.IsBold != oSetting.IsBold)
            {
                return false;
            }
            if (this.IsItalic != oSetting.IsItalic)
            {
                return false;
            }
            if (this.IsUnderLine != oSetting.IsUnderLine)
            {
                return false;
            }
            if (this.IsStrikethrough != oSetting.IsStrikethrough)
            {
                return false;
            }
            if (this.IsVertical != oSetting.IsVertical)
            {
                return false;
            }
            return true;
        }

        #region WPF文字列描画時のプロパティ獲得メソッド

        /// <summary>
        /// WPF文字列描画時の「フォントサイズ px」を取得する
        /// WPF文字列描画時の TextBlock.FontSize プロパティ 値
        /// </summary>
        /// <returns>フォントサイズ px</returns>
        public double GetPixelFontSize()
        {
            // The converter parses the size with a pt suffix and returns device-independent pixels
            // at 96 per inch; for example, 12 points gives 12 × 96 / 72 = 16 pixels.
            FontSizeConverter oFontSizeConverter = new FontSizeConverter();
            return (double)oFontSizeConverter.ConvertFromString(string.Format("{0}pt", FontSize));
        }

        /// <summary>
        /// WPF文字列描画時の各プロパティに適用する値を取得する
        /// </summary>
        /// <param name="oFontFamily">Drawing.TextBlock.FontFamily プロパティの設定用係数</param>
        /// <param name="nFontSize">Drawing.TextBlock.FontSize プロパティの設定用係数</param>
        /// <param name="oFontStyle">Drawing.TextBlock.FontStyle プロパティの設定用係数</param>
        /// <param name="oFontWeight">Drawing.TextBlock.FontWeight プロパティの設定用係数</param>
        /// <param name="oFontStretch">Drawing.TextBlock.FontStretch プロパティの設定用係数</param>
        /// <param name="oTextDecorationCollection">Drawing.TextBlock.TextDecorations プロパティの設定用係数</param>
        public void GetFontSetting(out FontFamily oFontFamily, out double nFontSize, out FontStyle oFontStyle, out FontWeight oFontWeight, out FontStretch oFontStretch, out TextDecorationCollection oTextDecorationCollection)
        {
            // WPFの文字列描画は下記のプロパティを利用
            // 1.Drawing.TextBlock.FontFamily プロパティ
            // 2.Drawing.TextBlock.FontSize プロパティ
            // 3.Drawing.TextBlock.FontStyle プロパティ
            // 4.Drawing.TextBlock.TextDecorations プロパティ
            // 5.Drawing.TextBlock.FontWeight プロパティ
            // 6.Drawing.TextBlock.FontStretch プロパティ

            // 1.WPF文字列描画時の「Drawing.TextBlock.FontFamily プロパティ」を取得する
            oFontFamily = new FontFamily(FontName);

            // The size is converted before the typeface lookup, so it is set even on the
            // early-return path below.
            nFontSize = GetPixelFontSize();

            // A typeface matching the stored style, weight and stretch is looked up first. When
            // none is found, a system typeface is looked up by font name and Win32 family, and its
            // family replaces the one built from FontName.
            Typeface oItem = WindowsFontTypeFaces.GetInstance().GetDrawingTypeFaceName(oFontFamily, FontStyle, Weight, Stretch);
            if (oItem == null)
            {
                oItem = WindowsFontTypeFaces.GetInstance().GetSystemTypeFace(FontName, Win32FamilyName, Win32FamilyNameCulture);
                // When neither lookup succeeds, the method returns the family built from FontName
                // and the converted size, with normal style, weight and stretch and null
                // decorations. This path skips the EUDC step and the flag-based decorations.
                if (oItem == null)
                {
                    oFontStyle = System.Windows.FontStyles.Normal;
                    oFontWeight = System.Windows.FontWeights.Normal;
                    oFontStretch = System.Windows.FontStretches.Normal;
                    oTextDecorationCollection = null;
                    return;
                }
                oFontFamily = oItem.FontFamily;
            }

            // 5.、6.Drawing.TextBlock.FontWeight プロパティ/ Drawing.TextBlock.FontStretch プロパティ
            oFontFamily = new FontFamily(WindowsEudcSettings.GetInstance().GetFontFamilyName(oFontFamily.Source)); // EUDC対応経由

            // Stretch and weight are stored as OpenType numbers and converted here; for example,
            // weight 700 gives Bold, weight 400 gives Normal, and stretch 5 gives Normal.
            oFontStretch = FontStretch.FromOpenTypeStretch(Stretch);
            oFontWeight = FontWeight.FromOpenTypeWeight(Weight);

            // 2.WPF文字列描画時の「System.Windows.TextElement.FontStyle プロパティ」を取得する
            oFontStyle = FontStyle;

            // 4.WPF文字列描画時の「Drawing.TextBlock.TextDecorations プロパティ」を取得する
            oTextDecorationCollection = new TextDecorationCollection();
            // Decorations come from the flags, not from the typeface. With both flags false an
            // empty collection is returned, unlike the null of the fallback path.
            if (IsUnderLine)
            {
                oTextDecorationCollection.Add(TextDecorations.Underline);
            }
            if (IsStrikethrough)
            {
                oTextDecorationCollection.Add(TextDecorations.Strikethrough);
            }
        }
        #endregion

        /// <summary>
        /// フォントを設定する
        /// </summary>
        /// <param name="sFontName">ファミリ名</param>
        /// <param name="sFontNameCulture">ファミリ名の言語IDまたはNull</param>
        /// <param name="oStyle">Typefaceのスタイル</param>
        /// <param name="nWeight">Typefaceのウェイト値</param>
        /// <param name="nStretch">Typefaceのストレッチ値</param>
        /// <param name="sWin32FamilyName">Win32ファミリ名</param>
        /// <param name="sWin32FamilyNameCulture">Win32ファミリ名の言語IDまたはNull</param>
        /// <param name="bUpdateBoldItalic">BOLDとITALICの表示を変更するか</param>
        public override void SetFont(string sFontName, string sFontNameCulture, FontStyle oStyle, int nWeight, int nStretch, string sWin32FamilyName, string sWin32FamilyNameCulture, bool bUpdateBoldItalic = true)
        {
            // 指定内容のWindowsフォント名と Win32フォント名を書き込む
            base.SetFont(sFontName, sFontNameCulture, oStyle, nWeight, nStretch, sWin32FamilyName, sWin32FamilyNameCulture);

            // IsBold and IsItalic are recomputed from the typeface lookup only when the flag is
            // true; with false, the existing bold and italic values are kept.
            if (bUpdateBoldItalic)
            {
                IsBold = WindowsFontTypeFaces.GetInstance().IsBold(sFontName, oStyle, nWeight, nStretch);
                IsItalic = WindowsFontTypeFaces.GetInstance().IsItalic(sFontName, oStyle, nWeight, nStretch);
            }


        }

        #region Win32FamilyUINameのカルチャを取得
        /// <summary>
        /// Win32FamilyUINameのカルチャを取得
        /// </summary>
        public string GetWin32FamilyCurrentUICultureName()
        {
            // The typeface is looked up by Win32 family and the current bold and italic flags, so
            // those flags decide which face's display name is returned; with no match the result
            // is an empty string.
            TypeFaceItem oItem = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(Win32FamilyName, IsBold, IsItalic, false);
            if (oItem != null)
            {
                return oItem.Win32FamilyUIName;
            }
            return string.Empty;
        }
        #endregion

        #endregion
    }
}
