/*
 * Plain data holder for the cloud destination file used by automatic printing. It holds an account
 * name and a device id, with no change notification.
 */
using System;

namespace TELRIVIA.MLV5.Common.Print.Data
{
    /// <summary>
    /// 自動印刷と連携する、クラウド転送先となるファイルのデータ
    /// <para/> 自動印刷は転送先になるクラウドファイルの情報を取得するために、このデータ構造を利用する。
    /// </summary>
    public class AutoPrintCloudDstFileData
    {
        #region メンバー

        /// <summary>アカウント名</summary>
        private String m_sAccountName;

        /// <summary>ID</summary>
        private int m_nDeviceId;

        public AutoPrintCloudDstFileData()
        {
            // A new instance starts with an empty account name and a DeviceId of -1 until a value
            // is assigned.
            m_sAccountName = string.Empty;
            m_nDeviceId = -1;
        }

        #endregion


        #region プロパティ

        /// <summary>
        /// アカウント名
        /// </summary>
        public String AccountName
        {
            get { return m_sAccountName; }
            set { m_sAccountName = value; }
        }

        /// <summary>
        /// ID
        /// </summary>
        public int DeviceId
        {
            get { return m_nDeviceId; }
            set { m_nDeviceId = value; }
        }

        #endregion
    }
}
