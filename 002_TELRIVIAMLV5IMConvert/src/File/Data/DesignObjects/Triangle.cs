/*
 * Serializable triangle design object with a line type, one border width, a background flag and a
 * size. It defaults to a solid 80 by 80 outline of width 2, and Clone copies these five properties
 * onto the base-class clone.
 */
using System;

using TELRIVIA.MLV5.Common.Design;


namespace TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects
{
    /// <summary>
    /// Triangle クラス
    /// </summary>
    [Serializable]
    public class Triangle : ColoredDesignObjectBase
    {
        #region フィールド

        /// <summary>
        /// 線 種類
        /// </summary>
        public EnumLineType LineType { get; set; }
        /// <summary>
        /// 線 幅
        /// </summary>
        public int BorderThickness { get; set; }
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
        public Triangle()
            : base(EnumObjectType.Triangle)
        {
            this.LineType = EnumLineType.Solid;
            this.BorderThickness = 2;
            this.IsBackground = false;

            Height = 80;
            Width = 80;
        }


        #region Method

        public override object Clone()
        {
            // The cast requires base.Clone to return a Triangle; there is a single BorderThickness
            // here rather than separate vertical and horizontal widths.
            Triangle oItem = (Triangle)base.Clone();

            oItem.LineType = this.LineType;
            oItem.BorderThickness = this.BorderThickness;
            oItem.IsBackground = this.IsBackground;

            oItem.Height = this.Height;
            oItem.Width = this.Width;

            return oItem;
        }

        protected override DesignObjectBase CreateInstance()
        {
            // Factory override returning a Triangle with the constructor defaults.
            return new Triangle();
        }

        #endregion
    }
}
