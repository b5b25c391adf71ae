/*
 * Serializable line design object. The constructor sets up a free-direction solid line with no
 * start or end markers. Clone copies each line-specific property onto the object returned by the
 * base-class clone, and CreateInstance gives the base class a fresh Line.
 */
using System;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects
{
    #region Line
    /// <summary>
    /// Line クラス
    /// </summary>
    [Serializable]
    public class Line : ColoredDesignObjectBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Line()
            : base(EnumObjectType.Line)
        {
            // 線方向
            this.Direction = EnumDirection.Free;

            // The same Library.MmToDot(8.0, 10.0) result d is used for the length and for both end
            // offsets, so a line starting at (X, Y) gets a default end of (X + d, Y + d).
            this.LineLength = Library.MmToDot(8.0, 10.0);

            // EndX and EndY read X and Y as the base constructor left them; they are stored
            // values, so changing the start later does not move this end point.
            this.EndX = this.X + Library.MmToDot(8.0, 10.0);
            this.EndY = this.Y + Library.MmToDot(8.0, 10.0);

            this.LineType = EnumLineType.Solid;

            this.StrokeThickness = Library.MmToDot(8.0, 1.0);

            this.StartPointType = EnumStartPointType.None;
            this.EndPointType = EnumEndPointType.None;
        }


        #region プロパティ

        /// <summary>
        /// 線方向を表す値
        /// </summary>
        public EnumDirection Direction { get; set; }
        /// <summary>
        /// 線の長さ
        /// </summary>
        public int LineLength { get; set; }
        /// <summary>
        /// 線終点 X
        /// </summary>
        public int EndX { get; set; }
        /// <summary>
        /// 線終点 Y
        /// </summary>
        public int EndY { get; set; }
        /// <summary>
        /// 線種類
        /// </summary>
        public EnumLineType LineType { get; set; }
        /// <summary>
        /// 線の幅
        /// </summary>
        public int StrokeThickness { get; set; }
        /// <summary>
        /// 始点の線の形態
        /// </summary>
        public EnumStartPointType StartPointType { get; set; }
        /// <summary>
        /// 終点の線の形態
        /// </summary>
        public EnumEndPointType EndPointType { get; set; }

        #endregion


        #region Method

        public override object Clone()
        {
            // The cast requires base.Clone to return a Line; the assignments that follow copy the
            // eight properties declared in this class.
            Line oItem = (Line)base.Clone();

            oItem.Direction = this.Direction;
            oItem.LineLength = this.LineLength;
            oItem.EndX = this.EndX;
            oItem.EndY = this.EndY;
            oItem.LineType = this.LineType;
            oItem.StrokeThickness = this.StrokeThickness;
            oItem.StartPointType = this.StartPointType;
            oItem.EndPointType = this.EndPointType;

            return oItem;
        }


        protected override DesignObjectBase CreateInstance()
        {
            return new Line();
        }

        #endregion
    }
    #endregion
}
