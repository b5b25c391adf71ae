/*
 * Holds an observable list of int values. Clone copies the values in order into a new list.
 * ExchangeDpm rewrites every element in place through Library.ExchangeDpm.
 */
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Design;


namespace TELRIVIA.MLV5.Common
{
    [System.Serializable]
    public class ArrayOfInt : MLDataCollectionBase<int>
    {
        public override object Clone()
        {
            ArrayOfInt oResult = new ArrayOfInt();
            
            foreach (int nItem in this)
            {
                oResult.Add(nItem);
            }

            return oResult;
        }

        /// <summary>
        /// Replaces each element by index with Library.ExchangeDpm's result for that element and
        /// the two given values. Each indexer assignment raises a Replace change unless collection
        /// events have been disabled on this list.
        /// </summary>
        public void ExchangeDpm(double nOldDpm, double nNewDpm)
        {
            int nCount = this.Count;
            for (int i = 0; i < nCount; i++)
            {
                this[i] = TELRIVIA.MLV5.Common.Design.Library.ExchangeDpm(this[i], nOldDpm, nNewDpm);
            }
        }
    }
}
