/*
 * Serializable red-area design object holding a length and the side it is drawn from, which
 * default to 1 and LeftSide; Clone copies both onto the base-class clone.
 */
using System;
using System.Windows.Markup;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects
{
    /// <summary>
    /// RedArea クラス
    /// </summary>
    [Serializable]
    public class RedArea : DesignObjectBase
    {
        #region フィールド
        
        /// <summary>
        /// 横フィードで伸びる長さ
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// どの位置から描くか
        /// </summary>
        public EnumHeadBlock HeadBlock { get; set; }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// <para>公開プロパティに既定値を設定します</para>
        /// </summary>
        public RedArea()
            : base(EnumObjectType.RedArea)
        {
            Height = 1;
            HeadBlock = EnumHeadBlock.LeftSide;
        }
        #endregion

        #region Method
        public override object Clone()
        {
            // The cast requires base.Clone to return a RedArea; this class derives from
            // DesignObjectBase rather than ColoredDesignObjectBase.
            RedArea oItem = (RedArea)base.Clone();

            // 長さ
            oItem.Height = this.Height;

            // どこから描画するか
            oItem.HeadBlock = this.HeadBlock;

            return oItem;
        }

        protected override DesignObjectBase CreateInstance()
        {
            return new RedArea();
        }
        #endregion 
    }
}
