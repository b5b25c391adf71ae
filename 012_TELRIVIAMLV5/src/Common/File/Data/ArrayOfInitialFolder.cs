namespace TELRIVIA.MLV5.Common.File.Data {
    using System.Linq;
    using System;

    /// <summary>
    /// ArrayOfInitialFolder is a serializable collection of InitialFolder items,
    /// holding at most one item per file dialog type
    /// </summary>   
    [Serializable()]
    public class ArrayOfInitialFolder : MLDataCollectionBase<InitialFolder> {
        #region Public Methods

        /// <summary>
        /// Override the ICloneable Clone method 
        /// </summary>
        /// <returns>a cloned copy </returns>
        public override object Clone() {
            // Each item is cloned rather than shared, so edits to the copy never reach the items
            // of this collection.
            ArrayOfInitialFolder arrayOfInitialFolder = new ArrayOfInitialFolder();
            foreach (InitialFolder item in this) {
                arrayOfInitialFolder.Add((item.Clone() as InitialFolder));
            }
            return arrayOfInitialFolder;
        }

        /// <summary>
        /// Add an item to the end of the collection 
        /// Removes any existing item with the same file dialog type from the collection 
        /// </summary>
        /// <param name="oItem">item to be added</param>
        public new void Add(InitialFolder oItem) {
            // The matches are copied with ToList before removing, because removing while the query
            // still enumerates this collection would fail.
            foreach (InitialFolder oInfo in (from oInfo in this where oInfo.FileDialogType == oItem.FileDialogType select oInfo).ToList()) {
                Remove(oInfo);
            }

            // Adding always goes through the removal first, so at most one folder is kept per
            // dialog type, and the newest one wins.
            base.Add(oItem);
        }
        #endregion
    }
}
