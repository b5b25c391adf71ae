using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.MLSort.File
{
    /// <summary>
    /// 編集中のファイルの自動保存。オプションで自動保存が有効なとき、その間隔で自動バックアップファイルへ書く。
    /// </summary>
    public class AutoSave : AutoSaveBase
    {
        private readonly Manager m_oFileManager;

        public AutoSave(Manager oFileManager)
        {
            m_oFileManager = oFileManager;
        }

        protected override bool CanAutoSave
        {
            // An interval of zero or less turns auto save off even when it is enabled.
            get { return m_oFileManager.IsAutoSave && m_oFileManager.AutoSaveInterval > 0; }
        }

        protected override int AutoSaveInterval
        {
            get { return m_oFileManager.AutoSaveInterval; }
        }
    }
}
