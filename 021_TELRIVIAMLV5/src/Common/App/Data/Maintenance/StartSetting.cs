/*
 * Holds a single administrator password that calls NotifyPropertyChanged with its property name
 * whenever it actually changes, and that Clone copies into a new instance.
 */
namespace TELRIVIA.MLV5.Common.App.Data.Maintenance
{
    public class StartSetting : MLDataBase
    {
        private string m_sAdminPassword = string.Empty;

        /// <summary>
        /// 管理者パスワードを取得または設定します。
        /// </summary>
        public string AdminPassword
        {
            get
            {
                return m_sAdminPassword;
            }
            set
            {
                // Equal strings are skipped, so setting the same value again raises no change
                // notification.
                if (value != this.m_sAdminPassword)
                {
                    m_sAdminPassword = value;
                    this.NotifyPropertyChanged("AdminPassword");
                }
            }
        }

        public override object Clone()
        {
            StartSetting rObject = new StartSetting();
            rObject.AdminPassword = this.AdminPassword;

            return rObject;
        }

    }
}
