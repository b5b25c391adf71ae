using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// this is an collection of Design Group Ids
    /// </summary>
    [Serializable]
    public class ArrayOfGroupItem : MLDataCollectionBase<int>
    {
        #region Implementation of IClonable
        /// <summary>
        /// Clone Object
        /// </summary>
        public override object Clone()
        {
            // Ids are value types, so copying each gives a fully independent list.
            ArrayOfGroupItem oClone = new ArrayOfGroupItem();
            foreach (int id in this)
                oClone.Add(id);
            return oClone;
        }
        #endregion //Implementation of IClonable
    }
}
