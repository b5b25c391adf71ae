namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// ユーザーごとの設定（データフォルダの UserProfileSettings.xml）
    /// </summary>
    public class UserProfileSettings : MLDataBase
    {
        /// <summary>
        /// Defaults to false, so automation stays off until the user enables it.
        /// </summary>
        private bool m_bAllowExcelAutomation;

        /// <summary>
        /// Excel 連携（オートメーション）を許可するか
        /// </summary>
        public bool AllowExcelAutomation
        {
            get { return m_bAllowExcelAutomation; }
            set
            {
                if (m_bAllowExcelAutomation == value) return;
                m_bAllowExcelAutomation = value;
                base.NotifyPropertyChanged("AllowExcelAutomation");
            }
        }

        public override object Clone()
        {
            // A single value-type member, so this copy is independent of the original.
            return new UserProfileSettings { AllowExcelAutomation = m_bAllowExcelAutomation };
        }
    }
}
