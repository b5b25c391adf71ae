using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// this is an collection of Design Object Item Names
    /// </summary>
    [Serializable]
    public class ArrayOfDesignItem : MLDataCollectionBase<String>
    {
        #region Implementation of IClonable
        /// <summary>
        /// Clone Object
        /// </summary>
        public override object Clone()
        {
            ArrayOfDesignItem oClone = new ArrayOfDesignItem();
            // Strings are immutable, so the copy has its own list while element values are
            // equivalent.
            foreach (String name in this)
                oClone.Add((String)name.Clone());
            return oClone;
        }
        #endregion //Implementation of IClonable
    }

}
