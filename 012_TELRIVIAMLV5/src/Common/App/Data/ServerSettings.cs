namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 保守・設定のサーバー（ファイル管理）設定
    /// </summary>
    public class ServerSettings : MLDataBase
    {
        private EnumServerType m_eServerType = EnumServerType.None;
        private string m_sHomeFolder = string.Empty;
        private bool m_bUseFileManager;
        private bool m_bDisableOfflineAccess;
        private SyncSettings m_oSyncSettings = new SyncSettings();
        private string m_sPublishPassword = string.Empty;
        private string m_sAdminModePassword = string.Empty;

        /// <summary>
        /// サーバー種別
        /// </summary>
        public EnumServerType ServerType
        {
            get { return m_eServerType; }
            set
            {
                if (m_eServerType == value) return;
                m_eServerType = value;
                base.NotifyPropertyChanged("ServerType");
            }
        }

        /// <summary>
        /// ホームフォルダ
        /// </summary>
        public string HomeFolder
        {
            get { return m_sHomeFolder; }
            set
            {
                if (m_sHomeFolder == value) return;
                // Null is stored as an empty string, so readers of HomeFolder never see null.
                m_sHomeFolder = value ?? string.Empty;
                base.NotifyPropertyChanged("HomeFolder");
            }
        }

        /// <summary>
        /// ファイル管理を使うか
        /// </summary>
        public bool UseFileManager
        {
            get { return m_bUseFileManager; }
            set
            {
                if (m_bUseFileManager == value) return;
                m_bUseFileManager = value;
                base.NotifyPropertyChanged("UseFileManager");
            }
        }

        /// <summary>
        /// オフライン時のアクセスを禁止するか
        /// </summary>
        public bool DisableOfflineAccess
        {
            get { return m_bDisableOfflineAccess; }
            set
            {
                if (m_bDisableOfflineAccess == value) return;
                m_bDisableOfflineAccess = value;
                base.NotifyPropertyChanged("DisableOfflineAccess");
            }
        }

        /// <summary>
        /// フォルダ同期設定
        /// </summary>
        public SyncSettings SyncSettings
        {
            get { return m_oSyncSettings; }
            set
            {
                // There is no equality check here: every assignment replaces the object and
                // notifies. Null becomes a new empty SyncSettings, which lets Clone call
                // m_oSyncSettings.Clone without a null check.
                m_oSyncSettings = value ?? new SyncSettings();
                base.NotifyPropertyChanged("SyncSettings");
            }
        }

        /// <summary>
        /// 公開パスワード（保守・設定のサーバーページで設定する。空なら未設定）
        /// </summary>
        public string PublishPassword
        {
            get { return m_sPublishPassword; }
            set
            {
                if (m_sPublishPassword == value) return;
                // An empty string means "no password set", so null is normalized to empty. The
                // admin mode password follows the same rule.
                m_sPublishPassword = value ?? string.Empty;
                base.NotifyPropertyChanged("PublishPassword");
            }
        }

        /// <summary>
        /// 管理者モード切替パスワード（保守・設定のサーバーページで設定する。空なら未設定）
        /// </summary>
        public string AdminModePassword
        {
            get { return m_sAdminModePassword; }
            set
            {
                if (m_sAdminModePassword == value) return;
                m_sAdminModePassword = value ?? string.Empty;
                base.NotifyPropertyChanged("AdminModePassword");
            }
        }

        public override object Clone()
        {
            // SyncSettings is deep-copied, so editing the clone's folder options leaves the
            // original untouched. The other members are values or immutable strings.
            return new ServerSettings
            {
                PublishPassword = m_sPublishPassword,
                AdminModePassword = m_sAdminModePassword,
                ServerType = m_eServerType,
                HomeFolder = m_sHomeFolder,
                UseFileManager = m_bUseFileManager,
                DisableOfflineAccess = m_bDisableOfflineAccess,
                SyncSettings = m_oSyncSettings.Clone() as SyncSettings,
            };
        }
    }
}
