/*
 * Circle design object: a colored design object that adds outline, arc, background and size
 * properties. Clone runs up the chain through ColoredDesignObjectBase.Clone and
 * DesignObjectBase.Clone. The CreateInstance call at the bottom of that chain returns a new
 * Circle, so each level copies its own properties into the same instance.
 */
#region Using
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using System;
#endregion

namespace TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects
{
    #region class Circle
    [Serializable]
    public class Circle : ColoredDesignObjectBase
    {
        #region Constructor
        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public Circle()
            : base(EnumObjectType.Circle)
        {
            this.LineType = EnumLineType.Solid;
            this.BorderThickness = 2;
            this.Arc = EnumArc.FullCircle;
            this.IsBackground = false;
            this.Height = 80;
            this.Width = 80;
        }
        #endregion

        #region public
        #region Public Property
        public EnumLineType LineType
        {
            get;
            set;
        }

        public int BorderThickness
        {
            get;
            set;
        }

        public EnumArc Arc
        {
            get;
            set;
        }

        public bool IsBackground
        {
            get;
            set;
        }

        public int Height
        {
            get;
            set;
        }

        public int Width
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
            // The cast holds because CreateInstance returns a Circle. The base levels have already
            // copied ObjectType, Name, position, Rotation, PrintMode and PrintColor.
            Circle clone = (Circle)base.Clone();

            clone.LineType = this.LineType;
            clone.BorderThickness = this.BorderThickness;
            clone.Arc = this.Arc;
            clone.IsBackground = this.IsBackground;
            clone.Height = this.Height;
            clone.Width = this.Width;

            return clone;
        }

        /// <summary>
        /// Required by DesignObjectBase.Clone. Returning any other type would make the cast in
        /// Clone throw.
        /// </summary>
        protected override DesignObjectBase CreateInstance()
        {
            return new Circle();
        }
        #endregion

        #endregion
    }
    #endregion
}
