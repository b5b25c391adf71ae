/*
 * Holds a list of input values with a copy that clones each item and a lookup that finds an item
 * by its object ID.
 */
using System.Linq;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 入力値クラスコレクション
    /// </summary>
    public class ArrayOfInputValueItem : MLDataCollectionBase<InputValueItem>
    {
        /// <summary>
        ///     Implements a deep copy
        /// </summary>
        public override object Clone()
        {
            ArrayOfInputValueItem newCopy = new ArrayOfInputValueItem();
            foreach (InputValueItem oInputValue in this)
                newCopy.Add((InputValueItem)oInputValue.Clone());
            return newCopy;
        }

        /// <summary>
        /// 入力値のObjectIDから入力値を取得します。
        /// </summary>
        /// <param name="sObjectID">物体ID</param>
        /// <returns>存在しない場合は、nullを返します。</returns>
        public InputValueItem GetItem(string sObjectID)
        {
            // Matches with ordinal, case-sensitive string equality and returns the first hit, so
            // with duplicate IDs later items are never returned; no match gives null.
            return (from oItem in this where oItem.ObjectID == sObjectID select oItem).FirstOrDefault();
        }

    }
}
