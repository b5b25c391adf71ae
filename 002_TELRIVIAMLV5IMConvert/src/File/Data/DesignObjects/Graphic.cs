/*
 * Graphic design object: a file name and optional image bytes, with sizing, ratio, alignment,
 * binarization and stretch options and an inherited print color. The constructor sets defaults
 * with no image data. Clone extends ColoredDesignObjectBase.Clone and relies on CreateInstance to
 * supply a Graphic. It copies the byte array, so each object owns its own image data.
 */
#region Using
using System;
using System.IO;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
#endregion

namespace TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects
{
    #region class Graphic
    [Serializable]
    public class Graphic : ColoredDesignObjectBase
    {
        #region Constructor
        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public Graphic()
            : base(EnumObjectType.Graphic)
        {
            this.FileName = string.Empty;
            // GraphicData starts null, so any code that reads it, Clone included, must handle the
            // case with no image bytes.
            this.GraphicData = null;
            this.EntryMethod = EnumEntryMethod.Path;
            this.PrintMethod = EnumPrintMethod.Area;
            this.IsFinenessRatio = true;
            this.SizeHeight = 0;
            this.SizeWidth = 0;
            this.RatioHeight = 100.0d;
            this.RatioWidth = 100.0d;
            this.PastePixelHeight = 0;
            this.PastePixelWidth = 0;
            this.AreaVerticalAlignment = EnumAreaVerticalAlignment.Top;
            this.AreaHorizontalAlignment = EnumAreaHorizontalAlignment.Left;
            this.ConvertMethod = EnumConvertMethod.HalfTone;
            this.StretchMode = EnumStretchMode.GDI;
        }
        #endregion

        #region public
        #region Public Property
        public string FileName
        {
            get;
            set;
        }

        public byte[] GraphicData
        {
            get;
            set;
        }

        public EnumEntryMethod EntryMethod
        {
            get;
            set;
        }

        public EnumPrintMethod PrintMethod
        {
            get;
            set;
        }

        public bool IsFinenessRatio
        {
            get;
            set;
        }

        public int SizeHeight
        {
            get;
            set;
        }

        public int SizeWidth
        {
            get;
            set;
        }

        public double RatioHeight
        {
            get;
            set;
        }

        public double RatioWidth
        {
            get;
            set;
        }

        public int PastePixelHeight
        {
            get;
            set;
        }

        public int PastePixelWidth
        {
            get;
            set;
        }

        public EnumAreaVerticalAlignment AreaVerticalAlignment
        {
            get;
            set;
        }

        public EnumAreaHorizontalAlignment AreaHorizontalAlignment
        {
            get;
            set;
        }
        /// <summary>
        /// 2値化方式
        /// </summary>
        public EnumConvertMethod ConvertMethod
        {
            get;
            set;
        }

        /// <summary>
        /// 伸縮方式
        /// </summary>
        public EnumStretchMode StretchMode
        {
            get;
            set;
        }
        #endregion

        #region Function
        /// <summary>
        /// オブジェクトの複製を生成する。
        /// </summary>
        /// <returns>複製生成されたオブジェクト</returns>
        public override object Clone()
        {
            // base.Clone creates the instance through CreateInstance and copies ObjectType, Name,
            // X, Y, Rotation, PrintMode and PrintColor before the lines below run.
            Graphic clone = (Graphic)base.Clone();
            clone.FileName = this.FileName;
            // Array.Clone copies the bytes into a new array, so changing one object's image bytes
            // leaves the other's unchanged. A null array stays null. For example, a 1024-byte
            // source gives the clone its own 1024-byte array with the same contents.
            clone.GraphicData = (this.GraphicData != null ? (byte[])this.GraphicData.Clone() : null);
            clone.EntryMethod = this.EntryMethod;
            clone.PrintMethod = this.PrintMethod;
            clone.IsFinenessRatio = this.IsFinenessRatio;
            clone.SizeHeight = this.SizeHeight;
            clone.SizeWidth = this.SizeWidth;
            clone.RatioHeight = this.RatioHeight;
            clone.RatioWidth = this.RatioWidth;
            clone.PastePixelHeight = this.PastePixelHeight;
            clone.PastePixelWidth = this.PastePixelWidth;
            clone.AreaVerticalAlignment = this.AreaVerticalAlignment;
            clone.AreaHorizontalAlignment = this.AreaHorizontalAlignment;
            clone.ConvertMethod = this.ConvertMethod;
            clone.StretchMode = this.StretchMode;

            return clone;
        }

        /// <summary>
        /// Supplies the Graphic instance that DesignObjectBase.Clone fills, which makes the cast at
        /// the top of Clone valid.
        /// </summary>
        protected override DesignObjectBase CreateInstance()
        {
            return new Graphic();
        }
        #endregion
        #endregion
    }
    #endregion
}
