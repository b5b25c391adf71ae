/*
 * Holds input objects in a serializable collection, with a check for input items that refer to
 * global variables and a cloning routine; the lookup, counting and renumbering helpers are in the
 * other part of the class.
 */
using System;
using System.Linq;
using TELRIVIA.MLV5.Utility;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 入力オブジェクトデータ配列
    /// </summary>
    [global::System.Serializable()]
    public partial class ArrayOfInputObject : MLDataCollectionBase<InputObject>
    {
        #region パブリック メソッド

        /// <summary>
        /// グローバル変数の有無
        /// </summary>
        public bool HasGlocal()
        {
            // Only objects tagged Input are cast and tested, so other object types never count as
            // global.
            return this.Where(oObject => oObject.InputObjectType == EnumInputObjectType.Input
                && ((Input)oObject).VariableReference == EnumVariableReference.Global).Count() > 0;
        }
        #endregion

        #region クローン生成

        /// <summary>
        /// Builds a new collection from each element's own Clone result, in the same order.
        /// </summary>
        public override object Clone()
        {
            var items = new ArrayOfInputObject();

            foreach (var item in this)
            {
                items.Add(item.Clone() as InputObject);
            }

            return items;
        }
        #endregion
    }
}
