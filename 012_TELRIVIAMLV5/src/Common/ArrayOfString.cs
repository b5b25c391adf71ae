/*
 * Holds an observable list of strings. Clone adds the same string references, in order, to a new
 * list; strings are immutable, so the copy cannot change the original.
 */
using System.Xml.Serialization;


namespace TELRIVIA.MLV5.Common
{
    [System.Serializable]
    public class ArrayOfString : MLDataCollectionBase<string>
    {
        public override object Clone()
        {
            ArrayOfString oResult = new ArrayOfString();
            
            foreach (string sItem in this)
            {
                oResult.Add(sItem);
            }

            return oResult;
        }
    }
}
