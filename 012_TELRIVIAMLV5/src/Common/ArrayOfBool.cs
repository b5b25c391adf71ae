/*
 * Holds an observable list of bool values. Clone builds a new list and adds each value in order,
 * so later changes to either list do not affect the other.
 */
using System.Xml.Serialization;


namespace TELRIVIA.MLV5.Common
{
    [System.Serializable]
    public class ArrayOfBool : MLDataCollectionBase<bool>
    {
        public override object Clone()
        {
            ArrayOfBool oResult = new ArrayOfBool();
            
            foreach (bool bItem in this)
            {
                oResult.Add(bItem);
            }

            return oResult;
        }
    }
}
