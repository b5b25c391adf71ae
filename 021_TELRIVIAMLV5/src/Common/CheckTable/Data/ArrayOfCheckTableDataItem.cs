/*
 * Models one check table row as a list of data items. Clone copies each item through
 * CheckTableDataItem.Clone, so a copied row can be edited without touching the source.
 * CheckTable.SearchCheckTable reads item nConditionNumber - 1 from such a row.
 */
using System;

namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
    [Serializable]
    public class ArrayOfCheckTableDataItem : MLDataCollectionBase<CheckTableDataItem>
    {
        #region Public Methods

        /// <summary>
        /// このオブジェクトのディープコピーを実行します。
        /// </summary>
        /// <returns>このオブジェクトのディープコピー</returns>
        public override object Clone()
        {
            ArrayOfCheckTableDataItem result = new ArrayOfCheckTableDataItem();
            foreach (CheckTableDataItem item in this)
            {
                result.Add(item.Clone() as CheckTableDataItem);
            }
            return result;
        }

        /// <summary>
        /// ArrayOfCheckTableDataItem型のオブジェクトを作成(各プロパティーに初期値を設定)します
        /// </summary>
        public static ArrayOfCheckTableDataItem Create()
        {
            // Builds a row of five default items. Five is also the number of sets, Set1 to Set5,
            // that Library.GetColumnIndex can return.
            return new ArrayOfCheckTableDataItem()
                        {
                            new CheckTableDataItem(),
                            new CheckTableDataItem(),
                            new CheckTableDataItem(),
                            new CheckTableDataItem(),
                            new CheckTableDataItem(),
                        };
        }

        #endregion
    }
}
