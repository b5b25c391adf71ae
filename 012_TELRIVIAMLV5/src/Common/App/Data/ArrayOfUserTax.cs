namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// ユーザー定義税率の一覧
    /// </summary>
    public class ArrayOfUserTax : MLDataCollectionBase<UserTax>
    {
        public override object Clone()
        {
            ArrayOfUserTax oClone = new ArrayOfUserTax();
            foreach (UserTax oItem in this)
            {
                // Each entry is cloned rather than shared, and null entries are kept in place.
                oClone.Add(oItem == null ? null : oItem.Clone() as UserTax);
            }
            return oClone;
        }
    }
}
