/*
 * Abstract base for design objects that carry a print color. PrintColor defaults to Black, and
 * Clone adds it to the copy that DesignObjectBase.Clone produces.
 */
#region Using
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using System;
#endregion

namespace TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects
{
    #region class ColoredDesignObjectBase
    [Serializable]
    public abstract class ColoredDesignObjectBase : DesignObjectBase
    {
        #region public
        #region Constructor
        protected ColoredDesignObjectBase(EnumObjectType eObjectType)
            : base(eObjectType)
        {
            this.PrintColor = EnumPrintColor.Black;
        }
        #endregion

        #region Public Property
        public EnumPrintColor PrintColor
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
            // The runtime type comes from the concrete class's CreateInstance, so the copy is of
            // the same subclass. Subclasses call this method and then copy their own properties.
            ColoredDesignObjectBase clone = (ColoredDesignObjectBase)base.Clone();

            clone.PrintColor = this.PrintColor;

            return clone;
        }
        #endregion
        #endregion
    }
    #endregion
}
