/*
 * Holds the editable judge values of one counter. Create wraps each JudgeValue together with its
 * position as Index, and SetSaveValue later uses that Index to write each Value back into the same
 * position of a judge value array.
 */
using System;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print.Data
{
    /// <summary>
    /// 配列データを取り扱う
    /// </summary>
    public class ArrayOfJudgeValueItem : MLDataCollectionBase<JudgeValueItem>
    {
        /// <summary>
        /// コピー
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            ArrayOfJudgeValueItem obj = new ArrayOfJudgeValueItem();
            foreach (JudgeValueItem item in this)
            {
                obj.Add((JudgeValueItem)item.Clone());
            }
            return obj;
        }

        /// <summary>
        /// 生成する
        /// </summary>
        /// <returns></returns>
        public static ArrayOfJudgeValueItem Create(int nBase, ArrayOfJudgeValue oItems, Boolean bTemp = false)
        {
            // Index counts from 0 in enumeration order, so the n-th item pairs with oItems[n]. An
            // empty oItems gives an empty list.
            ArrayOfJudgeValueItem oJudgeValueItems = new ArrayOfJudgeValueItem();

            int nIndex = 0;
            foreach (JudgeValue item in oItems)
            {
                oJudgeValueItems.Add(JudgeValueItem.Create(nIndex, item, bTemp));

                nIndex++;
            }

            return oJudgeValueItems;
        }

        /// <summary>
        /// 保存値を更新する
        /// </summary>
        /// <param name="oItems"></param>
        public void SetSaveValue(ArrayOfJudgeValue oItems)
        {
            foreach (JudgeValueItem item in this)
            {
                // The target array needs an entry for every stored Index; for example, an item
                // with Index 2 writes oItems[2].SaveValue.
                oItems[item.Index].SaveValue = item.Value;
            }
        }
    }
}
