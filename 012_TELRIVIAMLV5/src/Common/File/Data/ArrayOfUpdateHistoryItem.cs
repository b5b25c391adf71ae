namespace TELRIVIA.MLV5.Common.File.Data {

    /// <summary>
    /// ArrayOfUpdateHistoryItem is an array of serializable objects 
    /// </summary>   
    [System.Serializable()]
    public class ArrayOfUpdateHistoryItem : MLDataCollectionBase<UpdateHistoryItem> {
        #region Public Methods

        /// <summary>
        /// Override the ICloneable Clone method 
        /// </summary>
        /// <returns>a cloned copy </returns>
        public override object Clone() {
            ArrayOfUpdateHistoryItem arrayOfModelKeysToData = new ArrayOfUpdateHistoryItem();

            // Null entries are dropped from the copy, so the clone can hold fewer items than this
            // collection.
            foreach (UpdateHistoryItem udc in this) {
                if (udc != null) {
                    // Each entry is cloned so the copy and the original share no history items.
                    arrayOfModelKeysToData.Add((udc.Clone() as UpdateHistoryItem));
                }
            }

            return arrayOfModelKeysToData;
        }
        #endregion
    }
}
