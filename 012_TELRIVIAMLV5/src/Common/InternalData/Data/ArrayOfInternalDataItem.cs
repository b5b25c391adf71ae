/*
 * Holds the list of saved internal data entries shown to the user, with a deep Clone, a lookup by
 * data name and a helper that marks exactly which entry was last read.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.InternalData.Data
{
    /// <summary>
    /// 内部データ情報リスト
    /// </summary>
    public class ArrayOfInternalDataItem : MLDataCollectionBase<InternalDataItem>
    { 
        #region Clone
        public override object Clone()
        {
            ArrayOfInternalDataItem arr = new ArrayOfInternalDataItem();

            foreach (InternalDataItem item in this)
            {
                arr.Add(item.Clone() as InternalDataItem);
            }

            return arr;
        }
        #endregion

        #region Public Member

        public InternalDataItem GetItem(string sDataName)
        {
            // Returns the first entry whose DataName equals the argument, using case-sensitive
            // comparison, or null when none matches.
            return this.Where(oItem => oItem.DataName.Equals(sDataName)).FirstOrDefault();
        }

        /// <summary>
        /// Every entry whose name matches is set true and every other entry false, so after the
        /// call only the named data is flagged.
        /// </summary>
        public void SetIsLastRead(string sDataName)
        {
            foreach (InternalDataItem oItem in this)
            {
                if (sDataName.Equals(oItem.DataName))
                {
                    oItem.IsLastRead = true;
                }
                else
                {
                    oItem.IsLastRead = false;
                }
            }
        }
        #endregion
    }
}
