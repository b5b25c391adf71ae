/*
 * Holds one JudgeValueItem per judge value of a sequence, each recording its position so edited
 * values can be written back to the same slot of an ArrayOfJudgeValue.
 */
namespace TELRIVIA.MLV5.Common.Print.Data
{
    using System;
    using System.Xml.Serialization;
    using TELRIVIA.MLV5.Common.Variable.Data;

    public class ArrayOfJudgeValueItem : MLDataCollectionBase<JudgeValueItem>
    {
        public override object Clone()
        {
            ArrayOfJudgeValueItem o = new ArrayOfJudgeValueItem();

            foreach (var i in this)
            {
                o.Add(i.Clone() as JudgeValueItem);
            }
            return o;
        }

        /// <summary>
        /// Items get indexes 0, 1, 2, and so on, in oItems order. bTemp makes each item take
        /// SaveValueTemp instead of SaveValue.
        /// </summary>
        public static ArrayOfJudgeValueItem Create(int nBase, ArrayOfJudgeValue oItems, bool bTemp = false)
        {
            ArrayOfJudgeValueItem oArrayOfJudgeValueItem = new ArrayOfJudgeValueItem();

            int i = 0;

            foreach (JudgeValue oItem in oItems)
            {
                oArrayOfJudgeValueItem.Add(JudgeValueItem.Create(i, oItem, bTemp));
                i++;
            }
            return oArrayOfJudgeValueItem;
        }

        /// <summary>
        /// Writes by the stored Index, so oItems must keep the layout the collection was built
        /// from; a shorter array makes the indexer fail.
        /// </summary>
        public void SetSaveValue(ArrayOfJudgeValue oItems)
        {
            foreach (JudgeValueItem oItem in this)
            {
                oItems[oItem.Index].SaveValue = oItem.Value;
            }
        }
    }
}
