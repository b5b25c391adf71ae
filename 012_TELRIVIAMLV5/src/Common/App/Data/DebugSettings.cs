/*
 * Holds three debug switches: the LogSASAPICalls logging flag, lifting restrictions on online
 * license functions, and logging of license authentication. Both logging switches are on by
 * default and the restriction switch is off. Each setter returns early when the value is unchanged
 * and otherwise notifies, and Clone copies all three through those setters.
 */
namespace TELRIVIA.MLV5.Common.App.Data
{
    public class DebugSettings : MLDataBase
    {
        private bool _logSASAPICalls = true;
        /// <summary>
        /// Has no initializer, so it starts false, with the unrestricted mode off.
        /// </summary>
        private bool _NoOnlineAuthRestrictions; // ライセンスオンライン機能無制限フラグ
        private bool m_bLogLicenseAuthentication = true; // ライセンス認証ログ

        #region プロパティ
        public bool LogSASAPICalls
        {
            get { return _logSASAPICalls; }
            set
            {
                if (_logSASAPICalls == value)
                    return;
                _logSASAPICalls = value;
                NotifyPropertyChanged("LogSASAPICalls");
            }
        }

        public bool NoOnlineAuthRestrictions
        {
            get { return _NoOnlineAuthRestrictions; }
            set
            {
                if (_NoOnlineAuthRestrictions == value)
                    return;
                _NoOnlineAuthRestrictions = value;
                NotifyPropertyChanged("NoOnlineAuthRestrictions");
            }
        }

        public bool LogLicenseAuthentication
        {
            get { return m_bLogLicenseAuthentication; }
            set
            {
                if (m_bLogLicenseAuthentication == value)
                    return;

                m_bLogLicenseAuthentication = value;
                NotifyPropertyChanged("LogLicenseAuthentication");
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// A new instance starts with the field defaults, so copying a false LogSASAPICalls or
        /// LogLicenseAuthentication raises a notification, while copying true does not.
        /// </summary>
        public override object Clone()
        {
            return new DebugSettings
            {
                LogSASAPICalls = LogSASAPICalls,
                NoOnlineAuthRestrictions = NoOnlineAuthRestrictions,
                LogLicenseAuthentication = LogLicenseAuthentication
            };
        }
        #endregion
    }
}
