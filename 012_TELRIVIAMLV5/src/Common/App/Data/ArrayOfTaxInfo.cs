using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 税率情報の一覧（税区分番号は 1 から、この並び順）
    /// </summary>
    [Serializable]
    public class ArrayOfTaxInfo : MLDataCollectionBase<TaxInfo>
    {
        public override object Clone()
        {
            ArrayOfTaxInfo oClone = new ArrayOfTaxInfo();
            foreach (TaxInfo oItem in this)
            {
                // This is a deep copy. Null entries stay null at the same position, so tax class
                // numbers keep matching.
                oClone.Add(oItem == null ? null : oItem.Clone() as TaxInfo);
            }
            return oClone;
        }
    }
}
