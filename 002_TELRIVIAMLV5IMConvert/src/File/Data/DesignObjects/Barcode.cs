/*
 * Defines the barcode design object and the font settings for its character description. The
 * Barcode constructor gives every property a default and creates new nested settings objects.
 * Clone gets a Barcode with its base fields already copied through DesignObjectBase.Clone and
 * CreateInstance, then copies the scalar values and deep-copies the three nested settings objects.
 * CharDescriptionFontSettings reads its default family, weight, slant and height from the
 * WindowsFontTypeFaces instance, so building one, including during each clone, queries that shared
 * instance.
 */
using System;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects
{
    [Serializable]
    public class Barcode : DesignObjectBase
    {
        #region Constructor
        /// <summary>
        /// The base call sets ObjectType to Barcode. ObjectType is excluded from XML, so a
        /// deserialized barcode gets its type from this constructor.
        /// </summary>
        public Barcode()
            : base(EnumObjectType.Barcode)
        {
            PasteData = string.Empty;
            BarcodeType = EnumSymbolTypes.Code128;
            AddCharDescription = EnumAddCharDescription.None;
            // The nested settings start as new instances rather than null. Building
            // CharDescriptionFontSettings here runs the font lookup in its constructor.
            CharDescriptionTypeSettings = new CharDescriptionTypeSettings();
            CharDescriptionFontSettings = new CharDescriptionFontSettings();
            BarHeight = 1;
            Magnification = 1;
            BarRatio = EnumBarRatio.AnyRatio;
            NarrowSpace = 2;
            WideSpace = 4;
            NarrowBar = 1;
            WideBar = 3;
            CharSet = EnumCharSet.CodeB;
            CdAutomaticSettings = new CdAutomaticSettings();
            CheckDigitType = EnumCheckDigitType.None;
            StartChar = string.Empty;
            StopChar = string.Empty;
            Segment = 22;
        }
        #endregion

        #region Public Property
        public string PasteData
        {
            get; set;
        }
        public EnumSymbolTypes BarcodeType
        {
            get; set;
        }
        public EnumAddCharDescription AddCharDescription
        {
            get; set;
        }
        public CharDescriptionTypeSettings CharDescriptionTypeSettings
        {
            get; set;
        }
        public CharDescriptionFontSettings CharDescriptionFontSettings
        {
            get; set;
        }
        public int BarHeight
        {
            get; set;
        }

        public int Magnification
        {
            get; set;
        }
        public EnumBarRatio BarRatio
        {
            get; set;
        }
        public int NarrowSpace
        {
            get; set;
        }
        public int WideSpace
        {
            get; set;
        }
        public int NarrowBar
        {
            get; set;
        }
        public int WideBar
        {
            get; set;
        }
        public EnumCharSet CharSet
        {
            get; set;
        }
        public CdAutomaticSettings CdAutomaticSettings
        {
            get; set;
        }
        public EnumCheckDigitType CheckDigitType
        {
            get; set;
        }
        public string StartChar
        {
            get; set;
        }
        public string StopChar
        {
            get; set;
        }
        public int Segment
        {
            get; set;
        }
        #endregion

        #region Function
        /// <summary>
        /// オブジェクトの複製を生成する。
        /// </summary>
        /// <returns>複製生成されたオブジェクト</returns>
        public override object Clone()
        {
            // base.Clone calls CreateInstance, which runs this class's constructor, so the cast
            // holds. The result arrives with its defaults plus the copied ObjectType, Name, X, Y,
            // Rotation and PrintMode, and each line below overwrites one of those defaults.
            Barcode clone = (Barcode)base.Clone();

            // Strings are immutable, so copying the reference keeps the clone independent.
            clone.PasteData = PasteData;
            clone.BarcodeType = BarcodeType;
            clone.AddCharDescription = AddCharDescription;
            // Each nested settings object is cloned, not shared. A null source is copied as null,
            // and the explicit null assignment replaces the non-null default that the constructor
            // created.
            if (CharDescriptionTypeSettings != null)
            {
                clone.CharDescriptionTypeSettings = CharDescriptionTypeSettings.Clone() as CharDescriptionTypeSettings;
            }
            else
            {
                clone.CharDescriptionTypeSettings = null;
            }
            if (CharDescriptionFontSettings != null)
            {
                clone.CharDescriptionFontSettings = CharDescriptionFontSettings.Clone() as CharDescriptionFontSettings;
            }
            else
            {
                clone.CharDescriptionFontSettings = null;
            }
            clone.BarHeight = BarHeight;
            clone.Magnification = Magnification;
            clone.BarRatio = BarRatio;
            clone.NarrowSpace = NarrowSpace;
            clone.WideSpace = WideSpace;
            clone.NarrowBar = NarrowBar;
            clone.WideBar = WideBar;
            clone.CharSet = CharSet;
            if (CdAutomaticSettings != null)
            {
                clone.CdAutomaticSettings = CdAutomaticSettings.Clone() as CdAutomaticSettings;
            }
            else
            {
                clone.CdAutomaticSettings = null;
            }
            clone.CheckDigitType = CheckDigitType;
            clone.StartChar = StartChar;
            clone.StopChar = StopChar;
            clone.Segment = Segment;

            return clone;
        }

        /// <summary>
        /// Factory that DesignObjectBase.Clone fills. It must return a Barcode, or the cast at the
        /// start of Clone throws.
        /// </summary>
        protected override DesignObjectBase CreateInstance()
        {
            return new Barcode();
        }
        #endregion
    }

    /// <summary>
    /// Font settings for the barcode's character description. The class derives from MLDataBase
    /// directly, so its Clone builds the copy itself instead of going through CreateInstance.
    /// </summary>
    [Serializable]
    public class CharDescriptionFontSettings : MLDataBase
    {
        #region Constructor
        public CharDescriptionFontSettings()
            : base()
        {
            FontType = EnumFontType.Windows;
            // The default typeface and size come from the shared WindowsFontTypeFaces instance.
            // Bold and italic are derived from the typeface's family, style, weight and stretch.
            WindowsFontTypeFaces wftf = WindowsFontTypeFaces.GetInstance();
            TypeFaceItem tfi = wftf.DesignTypeface;
            // Without a design typeface, Win32FamilyName keeps its default of null and both style
            // flags stay false. The height is still taken from DesignFontSize.
            if (tfi != null)
            {
                Win32FamilyName = tfi.Win32FamilyName;
                IsWindowsFontBold = wftf.IsBold(tfi.FontFamilyName, tfi.FontStyle, tfi.FontWeight, tfi.FontStretch);
                IsWindowsFontItalic = wftf.IsItalic(tfi.FontFamilyName, tfi.FontStyle, tfi.FontWeight, tfi.FontStretch);
            }
            WindowsFontHeight = wftf.DesignFontSize;
            IsWindowsFontUnderLine = false;
            IsWindowsFontStrikethrough = false;
            VerticalInterval = 10;
            HorizontalOffset = 0;
            FontCharPitch = 0;
        }
        #endregion

        #region Public Property
        public EnumFontType FontType
        {
            get; set;
        }
        public string Win32FamilyName
        {
            get; set;
        }
        public double WindowsFontHeight
        {
            get; set;
        }
        public bool IsWindowsFontBold
        {
            get; set;
        }
        public bool IsWindowsFontItalic
        {
            get; set;
        }
        public bool IsWindowsFontUnderLine
        {
            get; set;
        }
        public bool IsWindowsFontStrikethrough
        {
            get; set;
        }
        public int VerticalInterval
        {
            get; set;
        }
        public int HorizontalOffset
        {
            get; set;
        }
        /// <summary>
        /// フォントピッチ
        /// </summary>
        public int FontCharPitch
        {
            get; set;
        }
        #endregion

        #region Function

        /// <summary>
        /// オブジェクトの複製を生成する。
        /// </summary>
        /// <returns>複製生成されたオブジェクト</returns>
        public override object Clone()
        {
            // The new instance runs the constructor's font lookup, but every property is then
            // overwritten. The copy therefore matches the source, even where the source's family
            // name is null.
            CharDescriptionFontSettings clone = new CharDescriptionFontSettings();

            clone.FontType = FontType;
            clone.Win32FamilyName = Win32FamilyName;
            clone.WindowsFontHeight = WindowsFontHeight;
            clone.IsWindowsFontBold = IsWindowsFontBold;
            clone.IsWindowsFontItalic = IsWindowsFontItalic;
            clone.IsWindowsFontUnderLine = IsWindowsFontUnderLine;
            clone.IsWindowsFontStrikethrough = IsWindowsFontStrikethrough;
            clone.VerticalInterval = VerticalInterval;
            clone.HorizontalOffset = HorizontalOffset;
            clone.FontCharPitch = FontCharPitch;

            return clone;
        }
        #endregion
    }
}
