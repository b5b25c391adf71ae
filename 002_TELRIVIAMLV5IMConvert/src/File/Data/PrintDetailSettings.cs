/*
 * Print detail options: speed and depth, each held as a string with a flag beside it, plus a depth
 * range, vertical and horizontal offsets, label gaps, sheet direction, sorting mark cut type and a
 * print count. These are plain auto-properties with no change notification. Clone builds a new
 * default instance and copies all thirteen properties.
 */
using System;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.IMConvert.File.Data
{
    [Serializable]
    public class PrintDetailSettings : MLDataBase
    {
        #region Constructor
        public PrintDetailSettings()
            : base()
        {
            HasSpeed = false;
            Speed = string.Empty;
            HasDepth = false;
            Depth = string.Empty;
            DepthRange = "A";
            OffsetV = 0;
            OffsetH = 0;
            LabelGapV = 0;
            LabelGapL = 0;
            LabelGapR = 0;
            SheetDirection = EnumSheetDirection.Forward;
            SortingMarkCutType = EnumSortingMarkCutType.Page;
            PrintNumber = 1;
        }
        #endregion

        #region Public Property
        public Boolean HasSpeed
        {
            get;
            set;
        }
        public string Speed
        {
            get;
            set;
        }
        public Boolean HasDepth
        {
            get;
            set;
        }
        public string Depth
        {
            get;
            set;
        }
        public string DepthRange
        {
            get;
            set;
        }
        public int OffsetV
        {
            get;
            set;
        }
        public int OffsetH
        {
            get;
            set;
        }
        public int LabelGapV
        {
            get;
            set;
        }
        public int LabelGapL
        {
            get;
            set;
        }
        public int LabelGapR
        {
            get;
            set;
        }
        public EnumSheetDirection SheetDirection
        {
            get;
            set;
        }
        public EnumSortingMarkCutType SortingMarkCutType
        {
            get;
            set;
        }
        public int PrintNumber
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
            // Strings are copied by reference, which keeps the copy independent because strings
            // are immutable. Every other property is a value type.
            PrintDetailSettings clone = new PrintDetailSettings();

            clone.HasSpeed = this.HasSpeed;
            clone.Speed = this.Speed;
            clone.HasDepth = this.HasDepth;
            clone.Depth = this.Depth;
            clone.DepthRange = this.DepthRange;
            // OffsetH is copied before OffsetV. The order does not matter because both are
            // independent auto-properties.
            clone.OffsetH = this.OffsetH;
            clone.OffsetV = this.OffsetV;
            clone.LabelGapV = this.LabelGapV;
            clone.LabelGapL = this.LabelGapL;
            clone.LabelGapR = this.LabelGapR;
            clone.SheetDirection = this.SheetDirection;
            clone.SortingMarkCutType = this.SortingMarkCutType;
            clone.PrintNumber = this.PrintNumber;

            return clone;
        }
        #endregion
    }
}
