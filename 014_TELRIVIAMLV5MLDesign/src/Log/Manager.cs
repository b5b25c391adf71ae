/*
 * Configures the shared log manager base for this application: a log limit of 2000, creator output
 * always on, and a command-enabled flag that starts false. Initialize sets IsInitialized only
 * after the base initialization succeeds. On failure the flag stays false and sError is passed
 * back.
 */
using TELRIVIA.MLV5.Common.Log;

namespace TELRIVIA.MLV5.MLDesign.Log
{
    public class Manager : ManagerBase
    {
        #region Public 定数

        public override int LogMax
        {
            get { return 2000; }
        }
        public override bool IsCommandEnabled
        {
            get { return this.m_bIsCommandEnabled; }
        }
        public override bool IsCreatorOutput
        {
            get { return true; }
        }

        #endregion Public 定数

        #region Private 変数

        private bool m_bIsCommandEnabled;

        #endregion Private 変数

        #region Public コンストラクタ

        public Manager()
        {
            this.IsInitialized = false;
            this.m_bIsCommandEnabled = false;
        }

        #endregion Public コンストラクタ

        #region Public メソッド

        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }
            this.IsInitialized = true;
            return true;
        }

        /// <summary>
        /// No other code in this class changes the flag, so IsCommandEnabled stays false until this
        /// is called.
        /// </summary>
        public void SetCommandEnabled(bool bIsCommandEnabled)
        {
            this.m_bIsCommandEnabled = bIsCommandEnabled;
        }
        #endregion Public メソッド
    }
}
