/*
 * Serializable rectangle design object. It has a line type, separate vertical and horizontal
 * border widths, a corner radius, a background flag and a size. The constructor sets defaults, and
 * Clone copies all seven properties onto the base-class clone.
 */
using System;

using TELRIVIA.MLV5.Common.Design;


namespace TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects
{
    /// <summary>
    /// Rectangle クラス
    /// </summary>
    [Serializable]
    public class Rectangle : ColoredDesignObjectBase
    {
        #region フィールド

        /// <summary>
        /// 線 種類
        /// </summary>
        public EnumLineType LineType { get; set; }
        /// <summary>
        /// 縦線 幅
        /// </summary>
        public int BorderThicknessV { get; set; }
        /// <summary>
        /// 横線 幅
        /// </summary>
        public int BorderThicknessH { get; set; }
        /// <summary>
        /// 角丸半径
        /// </summary>
        public int CornerRadius { get; set; }
        /// <summary>
        /// 背景印字用
        /// </summary>
        public bool IsBackground { get; set; }

        /// <summary>
        /// 高さ
        /// </summary>
        public int Height { get; set; }
        /// <summary>
        /// 幅
        /// </summary>
        public int Width { get; set; }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// <para>公開プロパティに既定値を設定します</para>
        /// </summary>
        public Rectangle()
            : base(EnumObjectType.Rectangle)
        {
            // Defaults give an 80 by 80 solid square with square corners and both border widths at
            // 2.
            this.LineType = EnumLineType.Solid;
            this.BorderThicknessV = 2;
            this.BorderThicknessH = 2;
            this.CornerRadius = 0;
            this.IsBackground = false;

            Height = 80;
            Width = 80;
        }


        #region Method

        public override object Clone()
        {
            // The cast relies on base.Clone returning a Rectangle, the type CreateInstance
            // creates; the seven assignments then copy this class's own properties.
            Rectangle oItem = (Rectangle)base.Clone();

            oItem.LineType = this.LineType;
            oItem.BorderThicknessV = this.BorderThicknessV;
            oItem.BorderThicknessH = this.BorderThicknessH;
            oItem.CornerRadius = this.CornerRadius;
            oItem.IsBackground = this.IsBackground;

            oItem.Height = this.Height;
            oItem.Width = this.Width;

            return oItem;
        }

        protected override DesignObjectBase CreateInstance()
        {
            // Overrides the base factory so that base-class code asking for an instance gets a
            // Rectangle carrying the defaults above.
            return new Rectangle();
        }

        #endregion
    }
}
