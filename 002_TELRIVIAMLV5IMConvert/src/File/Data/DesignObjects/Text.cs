/*
 * Serializable text design object and its Windows font settings. Text holds the pasted string, an
 * area definition with size, alignment, character control and border, and a font settings object
 * typed as MLDataBase but created and cloned as WindowsFontSettings. A new WindowsFontSettings
 * takes its typeface and height from the shared WindowsFontTypeFaces instance, so its defaults
 * follow whatever design typeface and size that instance holds at construction time. Cloning a
 * Text copies its scalars and, when the font settings are WindowsFontSettings, gives the copy a
 * separate font object.
 */
using System;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects
{
    #region Text

    /// <summary>
    /// Text クラス
    /// </summary>
    [Serializable]
    public class Text : ColoredDesignObjectBase
    {
        #region プロパティ

        /// <summary>
        /// 貼り付けテキスト
        /// </summary>
        public string PasteText { get; set; }

        /// <summary>
        /// 文字列フォント設定（ Windows準拠 ）
        /// </summary>
        [XmlElement(ElementName = @"WindowsFontSettings", Type = typeof(WindowsFontSettings))]
        public MLDataBase FontTypeSettings { get; set; }

        // GIE-009 Add Start

        /// <summary>
        /// エリア定義有無
        /// <para>(true：有り／false：無し)</para>
        /// </summary>
        public bool HasAreaDefinition { get; set; }

        /// <summary>
        /// エリアサイズ（高さ）
        /// </summary>
        public int AreaSizeHeight { get; set; }

        /// <summary>
        /// エリアサイズ（幅）
        /// </summary>
        public int AreaSizeWidth { get; set; }

        /// <summary>
        /// エリア内垂直方向配置
        /// </summary>
        public EnumAreaVerticalAlignment AreaVerticalAlignment { get; set; }

        /// <summary>
        /// エリア内水平方向配置
        /// </summary>
        public EnumAreaHorizontalAlignment AreaHorizontalAlignment { get; set; }

        /// <summary>
        /// 文字制御
        /// </summary>
        public EnumCharControl CharControl { get; set; }

        /// <summary>
        /// 外枠線
        /// </summary>
        public EnumBorderLineType BorderLineType { get; set; }

        /// <summary>
        /// 外枠線幅
        /// </summary>
        public int BorderThickness { get; set; }

        // GIE-009 Add End

        #endregion

        /// <summary>
        /// コンストラクタ
        /// <para>公開プロパティに既定値を設定します</para>
        /// </summary>
        public Text()
            : base(EnumObjectType.Text)
        {
            // Empty rather than null, so code reading PasteText gets a string even before any text
            // is pasted.
            this.PasteText = String.Empty;

            // Each Text gets its own settings object, whose constructor reads the current design
            // typeface and size from WindowsFontTypeFaces.
            this.FontTypeSettings = new WindowsFontSettings();

            // GIE-009 Add Start
            // エリア定義
            this.HasAreaDefinition = false;                                                                 // エリア定義有無
            // Area defaults are definition off, a 2 by 2 area, top-left alignment, Shrink
            // character control and no border; these values are set regardless of
            // HasAreaDefinition.
            this.AreaSizeHeight = 2;                                                                        // エリアサイズ（高さ）
            this.AreaSizeWidth = 2;                                                                         // エリアサイズ（幅）
            this.AreaVerticalAlignment = EnumAreaVerticalAlignment.Top;                                     // エリア内垂直方向配置
            this.AreaHorizontalAlignment = EnumAreaHorizontalAlignment.Left;                                // エリア内水平方向配置
            this.CharControl = EnumCharControl.Shrink;                                       // 文字制御
            this.BorderLineType = EnumBorderLineType.None;                                                  // 外枠線
            // The border width starts at 2 even though BorderLineType is None, so switching the
            // line type on later finds a width of 2 already set.
            this.BorderThickness = 2;                                                                       // 外枠線幅
            // GIE-009 Add End
        }


        #region Method

        public override object Clone()
        {
            // The cast relies on base.Clone returning a Text, the type CreateInstance below
            // produces.
            Text oItem = (Text)base.Clone();

            // 貼り付けテキスト
            oItem.PasteText = this.PasteText;

            // The type test keeps any other MLDataBase in FontTypeSettings out of the
            // WindowsFontSettings cast; for such a value the copy keeps whatever base.Clone left
            // in that property.
            if (this.FontTypeSettings is WindowsFontSettings)
            {
                // Cloning instead of sharing the reference means later font edits on the copy
                // leave the source untouched, and the other way round.
                oItem.FontTypeSettings = (MLDataBase)((WindowsFontSettings)this.FontTypeSettings).Clone();
            }

            // The eight area properties are value types, so plain assignment gives the copy
            // independent values.
            oItem.HasAreaDefinition = this.HasAreaDefinition;
            oItem.AreaSizeHeight = this.AreaSizeHeight;
            oItem.AreaSizeWidth = this.AreaSizeWidth;
            oItem.AreaVerticalAlignment = this.AreaVerticalAlignment;
            oItem.AreaHorizontalAlignment = this.AreaHorizontalAlignment;
            oItem.CharControl = this.CharControl;
            oItem.BorderLineType = this.BorderLineType;
            oItem.BorderThickness = this.BorderThickness;

            return oItem;
        }

        protected override DesignObjectBase CreateInstance()
        {
            // Factory override giving a Text with the constructor defaults, including a fresh
            // WindowsFontSettings.
            return new Text();
        }
        #endregion
    }
    #endregion

    #region WindowsFontSettings

    /// <summary>
    /// WindowsFont フォント設定クラス
    /// </summary>
    [Serializable]
    public class WindowsFontSettings : MLDataBase
    {
        #region フィールド

        /// <summary>
        /// フォント 固有名
        /// </summary>
        public string Win32FamilyName { get; set; }

        /// <summary>
        /// フォントサイズ（ 縦（高さ）サイズ[mm] ）
        /// </summary>
        public double FontHeight { get; set; }

        /// <summary>
        /// フォントサイズ（ 横（幅）サイズ[mm] ）
        /// </summary>
        public double FontWidth { get; set; }

        /// <summary>
        /// フォントサイズ「自動設定」の可否
        /// </summary>
        public bool IsAutoFontWidth { get; set; }

        /// <summary>
        /// フォント 太さ（ 太字）
        /// <para>※ True: 太字に設定</para>
        /// </summary>
        public bool IsBold { get; set; }

        /// <summary>
        /// フォント 書体（ 斜体 ）
        /// <para>※ True: 斜体に設定</para>
        /// </summary>
        public bool IsItalic { get; set; }

        /// <summary>
        /// 下線
        /// </summary>
        public bool IsUnderLine { get; set; }

        /// <summary>
        /// 取消線
        /// </summary>
        public bool IsStrikethrough { get; set; }

        /// <summary>
        /// 文字列印刷方向（ 文字回転 ）
        /// </summary>
        public bool IsVertical { get; set; }

        /// <summary>
        /// 改行表示
        /// </summary>
        public bool IsLineFeed { get; set; }

        /// <summary>
        /// 文字修飾設定（ 文字修飾 ）
        /// </summary>
        public bool IsSharp { get; set; }

        /// <summary>
        /// 文字（連字）
        /// </summary>
        public bool IsLigature { get; set; }

        /// <summary>
        /// GDIのCharSetの型
        /// </summary>
        public EnumFontCharSetTypes GdiCharSet { get; set; }

        /// <summary>
        /// 等ピッチ文字間隔 [Dot]
        /// </summary>
        public int FixedPitch { get; set; }

        /// <summary>
        /// 改行文字間隔 [Dot]
        /// </summary>
        public int LineFeedPitch { get; set; }

        /// <summary>
        /// 改行文字へ置き換える文字数
        /// </summary>
        public int LineFeedCharLength { get; set; }

        /// <summary>
        /// 改行文字として扱う文字
        /// </summary>
        public string LineFeedSymbol { get; set; }

        /// <summary>
        /// 改行する文字
        /// </summary>
        public string LineFeedableSymbol { get; set; }

        /// <summary>
        /// 文字列の回転角度
        /// </summary>
        public int Angle { get; set; }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// <para>公開プロパティに既定値を設定します</para>
        /// </summary>
        public WindowsFontSettings()
            : base()
        {
            // WindowsFont
            WindowsFontTypeFaces oWindowsFontTypeFaces = WindowsFontTypeFaces.GetInstance();

            // DesignTypeface may be null; then Win32FamilyName stays null and IsBold and IsItalic
            // stay false, while the size below is still taken.
            TypeFaceItem oSelectedObj = oWindowsFontTypeFaces.DesignTypeface;

            if (oSelectedObj != null)
            {
                // IsBold and IsItalic are asked of WindowsFontTypeFaces with the typeface's
                // family, style, weight and stretch, so both flags start out matching that
                // typeface as the instance judges it.
                this.Win32FamilyName = oSelectedObj.Win32FamilyName;

                // 太字に変更
                this.IsBold = oWindowsFontTypeFaces.IsBold( oSelectedObj.FontFamilyName, oSelectedObj.FontStyle, oSelectedObj.FontWeight, oSelectedObj.FontStretch );
                // イタリックに変更
                this.IsItalic = oWindowsFontTypeFaces.IsItalic( oSelectedObj.FontFamilyName, oSelectedObj.FontStyle, oSelectedObj.FontWeight, oSelectedObj.FontStretch );
            }

            // FontHeight comes from the shared DesignFontSize; the width starts at 0 with
            // IsAutoFontWidth set.
            this.FontHeight = oWindowsFontTypeFaces.DesignFontSize;
            this.FontWidth = 0;
            this.IsAutoFontWidth = true;

            this.IsUnderLine = false;
            this.IsStrikethrough = false;

            this.IsVertical = false;
            this.IsLineFeed = false;
            // Of the flags set in this group, only IsSharp starts true; underline, strikethrough,
            // vertical, line feed and ligature all start false.
            this.IsSharp = true;
            this.IsLigature = false;

            // The pitch, line-feed and angle values all start at 0 or an empty string.
            this.GdiCharSet = EnumFontCharSetTypes.Default;
            this.FixedPitch = 0;
            this.LineFeedPitch = 0;
            this.LineFeedCharLength = 0;                // 改行文字位置へ置き換える文字長は[0]とする。 ⇒ 改行文字は表示しないようにする。
            this.LineFeedSymbol = string.Empty;
            this.LineFeedableSymbol = string.Empty;

            this.Angle = 0;
        }

        #region Method

        /// <summary>
        /// オブジェクトの複製
        /// </summary>
        /// <returns>複製結果</returns>
        public override object Clone()
        {
            // Starts from a new instance, whose constructor reads WindowsFontTypeFaces again, then
            // overwrites every property declared in this class, so the result does not depend on
            // the current design typeface.
            WindowsFontSettings toReturn = new WindowsFontSettings();

            toReturn.Win32FamilyName = this.Win32FamilyName;
            toReturn.FontHeight = this.FontHeight;
            toReturn.FontWidth = this.FontWidth;
            // IsAutoFontWidth is copied from the source.
            toReturn.IsAutoFontWidth = this.IsAutoFontWidth;

            toReturn.IsBold = this.IsBold;
            toReturn.IsItalic = this.IsItalic;

            toReturn.IsUnderLine = this.IsUnderLine;
            toReturn.IsStrikethrough = this.IsStrikethrough;

            toReturn.IsVertical = this.IsVertical;
            toReturn.IsLineFeed = this.IsLineFeed;
            toReturn.IsSharp = this.IsSharp;
            toReturn.IsLigature = this.IsLigature;

            toReturn.GdiCharSet = this.GdiCharSet;
            toReturn.FixedPitch = this.FixedPitch;
            toReturn.LineFeedPitch = this.LineFeedPitch;
            toReturn.LineFeedCharLength = this.LineFeedCharLength;
            // Sharing the string references still leaves source and copy independent, since
            // strings cannot be changed in place.
            toReturn.LineFeedSymbol = this.LineFeedSymbol;
            toReturn.LineFeedableSymbol = this.LineFeedableSymbol;

            toReturn.Angle = this.Angle;

            return toReturn;
        }

        #endregion
    }
    #endregion
}
