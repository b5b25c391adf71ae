/*
 * Serializable reverse design object that stores only a size, 80 by 80 by default, and derives
 * from DesignObjectBase directly rather than from the colored base.
 */
using System;
using System.Windows.Markup;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects
{
    /// <summary>
    /// Reverse クラス
    /// </summary>
    [Serializable]
    public class Reverse : DesignObjectBase
    {
        #region フィールド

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
        public Reverse()
            : base(EnumObjectType.Reverse)
        {
            Height = 80;
            Width = 80;
        }

        #region Method

        public override object Clone()
        {
            // The cast relies on base.Clone returning a Reverse, the type CreateInstance below
            // creates; only Height and Width are copied here.
            Reverse oItem = (Reverse)base.Clone();

            oItem.Height = this.Height;
            oItem.Width = this.Width;

            return oItem;
        }

        protected override DesignObjectBase CreateInstance()
        {
            return new Reverse();
        }
        #endregion 
    }
}
