/*
 * Carries one print job row for a device: a numeric device ID and job number, plus document name,
 * status, requester, page count, size and reception time, all kept as strings. Each setter stores
 * the value and calls the inherited NotifyPropertyChanged with the property's name, but only when
 * the value differs. Bound listeners therefore hear only about real changes. Clone builds a fresh
 * instance and copies every property through those setters.
 */
using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// PrinterDetailItem
    /// </summary>
    [Serializable()]
    public class PrinterDetailItem : MLDataBase
    {
        #region データ メンバー
        private int m_nDeviceId;
        private string m_sDocumentName;
        private string m_sStatus;
        private string m_sUserName;
        /// <summary>
        /// Page count, size and reception time are stored as text exactly as assigned; nothing here
        /// parses or validates them.
        /// </summary>
        private string m_sPageNum;
        private string m_sSize;
        private string m_sReceptionTime;
        private int m_nJobNo;
        #endregion

        #region パブリック プロパティ
        /// <summary>
        /// デバイスID
        /// </summary>
        public int DeviceId
        {
            get { return this.m_nDeviceId; }
            set
            {
                // Skipping equal values keeps repeated assignments, such as refreshing a row with
                // the same data, from raising change notifications.
                if (value != m_nDeviceId)
                {
                    m_nDeviceId = value;

                    // The string passed must match the property name exactly, or listeners bound
                    // to DeviceId will not see the change.
                    NotifyPropertyChanged("DeviceId");
                }
            }
        }

        /// <summary>
        /// ジョブ名
        /// </summary>
        public string DocumentName
        {
            get { return this.m_sDocumentName; }
            set
            {
                // For strings != compares contents, so assigning an equal but separate string
                // raises nothing; switching between null and a value does notify.
                if (value != m_sDocumentName)
                {
                    m_sDocumentName = value;

                    NotifyPropertyChanged("DocumentName");
                }
            }
        }

        /// <summary>
        /// ステータス
        /// </summary>
        public string Status
        {
            get { return this.m_sStatus; }
            set
            {
                if (value != m_sStatus)
                {
                    m_sStatus = value;

                    NotifyPropertyChanged("Status");
                }
            }
        }

        /// <summary>
        /// 依頼者
        /// </summary>
        public string UserName
        {
            get { return this.m_sUserName; }
            set
            {
                if (value != m_sUserName)
                {
                    m_sUserName = value;

                    NotifyPropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// ページ数
        /// </summary>
        public string PageNum
        {
            get { return this.m_sPageNum; }
            set
            {
                if (value != m_sPageNum)
                {
                    m_sPageNum = value;

                    NotifyPropertyChanged("PageNum");
                }
            }
        }

        /// <summary>
        /// サイズ
        /// </summary>
        public string Size
        {
            get { return this.m_sSize; }
            set
            {
                if (value != m_sSize)
                {
                    m_sSize = value;

                    NotifyPropertyChanged("Size");
                }
            }
        }

        /// <summary>
        /// 受付時刻
        /// </summary>
        public string ReceptionTime
        {
            get { return this.m_sReceptionTime; }
            set
            {
                if (value != m_sReceptionTime)
                {
                    m_sReceptionTime = value;

                    NotifyPropertyChanged("ReceptionTime");
                }
            }
        }

        /// <summary>
        /// ジョブ番号
        /// </summary>
        public int JobNo
        {
            get { return this.m_nJobNo; }
            set
            {
                if (value != m_nJobNo)
                {
                    m_nJobNo = value;

                    NotifyPropertyChanged("JobNo");
                }
            }
        }
        #endregion

        #region パブリック メソッド
        /// <summary>
        /// 複製する
        /// </summary>
        /// <returns>インスタンス</returns>
        public override object Clone()
        {
            // A new instance starts with 0 and null fields, so copying goes through the setters: a
            // source DeviceId of 5 raises DeviceId on the copy, while a null DocumentName raises
            // nothing.
            PrinterDetailItem oReturn = new PrinterDetailItem();

            // Strings are shared rather than copied; as they are immutable, later edits to either
            // item cannot affect the other.
            oReturn.DeviceId = this.DeviceId;
            oReturn.DocumentName = this.DocumentName;
            oReturn.Status = this.Status;
            oReturn.UserName = this.UserName;
            oReturn.PageNum = this.PageNum;
            oReturn.Size = this.Size;
            oReturn.ReceptionTime = this.ReceptionTime;
            oReturn.JobNo = this.JobNo;

            return oReturn;
        }
        #endregion
    }

}
