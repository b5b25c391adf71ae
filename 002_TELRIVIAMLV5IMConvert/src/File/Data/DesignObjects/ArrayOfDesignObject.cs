/*
 * A typed collection of design objects. Its Clone builds a new collection and adds a clone of each
 * element in enumeration order, so the copy shares no design object with the source.
 */
using System;
using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects
{
    [Serializable]
    public class ArrayOfDesignObject : MLDataCollectionBase<DesignObjectBase>
    {
        #region Copy
        /// <summary>
        /// オブジェクトの複製を生成する。
        /// </summary>
        /// <returns>複製生成されたオブジェクト</returns>
        public override object Clone()
        {
            ArrayOfDesignObject clone = new ArrayOfDesignObject();
            foreach (DesignObjectBase obj in this)
            {
                DesignObjectBase data = obj.Clone() as DesignObjectBase;
                clone.Add(data);
            }
            return clone;
        }
        #endregion
    }
}
