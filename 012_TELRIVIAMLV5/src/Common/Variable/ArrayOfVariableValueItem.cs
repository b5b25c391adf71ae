/*
 * Holds a list of variable values and gives two operations on it: a deep copy and a lookup of one
 * value. Clone builds a new collection from each element's own Clone, so the copy shares no value
 * items with the source. GetItem finds an entry by reference kind together with its parent and
 * child number.
 */
using System.Linq;

using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 変数の値情報の配列を扱うクラスです
    /// </summary>
    public class ArrayOfVariableValueItem : MLDataCollectionBase<VariableValueItem>
    {
        #region Public メソッド
        /// <summary>
        /// クローンの作成を行います。
        /// </summary>
        /// <returns>複製したオブジェクト</returns>
        public override object Clone()
        {
            ArrayOfVariableValueItem oArrayOfVariableValueItem = new ArrayOfVariableValueItem();

            // Elements are cloned in enumeration order, so the copy keeps the same order; an empty
            // collection gives an empty copy.
            foreach (VariableValueItem oVariableValueItem in this)
            {
                oArrayOfVariableValueItem.Add(oVariableValueItem.Clone() as VariableValueItem);
            }

            return oArrayOfVariableValueItem;

        }

        /// <summary>
        /// 該当する変数の値の情報を返します。
        /// </summary>
        /// <param name="eReference">変数参照区分</param>
        /// <param name="oNumber">変数番号</param>
        /// <returns>変数の値の情報</returns>
        public VariableValueItem GetItem(
            EnumVariableReference eReference,
            VariableNumber oNumber
            )
        {
            // Number and Child are compared one by one rather than through VariableNumber
            // equality. oNumber and each item's Number must be non-null for these comparisons. The
            // first match in collection order is returned, so any duplicate after it is never
            // reached.
            foreach (VariableValueItem oVariableValueItem in
                this.Where(
                    oItem => oItem.Reference == eReference
                          && oItem.Number.Number == oNumber.Number
                          && oItem.Number.Child == oNumber.Child
                          )
                )
            {
                return oVariableValueItem;
            }
            // No match, including an empty collection, gives null, so callers must check the
            // result.
            return null;

        }
        #endregion

    }
}
