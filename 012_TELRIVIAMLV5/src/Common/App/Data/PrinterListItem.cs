/*
 * Describes one printer in a list: a numeric device ID; printer and device names, serial number,
 * group name and ID, status, job count, login ID, last login time, pause status and device status
 * as strings; and a flag telling whether the entry is a parent group. Every setter follows one
 * pattern: it stores the value and raises NotifyPropertyChanged with the property's own name, but
 * only when the value differs from the current one. Clone makes a new item and copies all thirteen
 * properties through those setters, giving a copy independent of the source.
 */
using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// PrinterListItem
    /// </summary>
    [Serializable()]
    public class PrinterListItem : MLDataBase
    {
        #region データ メンバー
        private int m_nDeviceId;
        private string m_sPrinterName;
        private string m_sDeviceName;
        private string m_sDeviceSerialNo;
        private string m_sGroupName;
        private string m_sStatus;
        /// <summary>
        /// The job count, group ID and last login time are held as strings, not numbers or dates,
        /// so they keep whatever text was assigned with no parsing or range check.
        /// </summary>
        private string m_sJobNum;
        private string m_sGroupId;
        private string m_sLoginId;
        private string m_sLastLoginAt;
        private string m_sPauseStatus;
        private string m_sDeviceStatus;
        /// <summary>
        /// Defaults to false, so an item is not a parent group until IsParentGroup is set.
        /// </summary>
        private bool m_bIsParentGroup;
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
                // Only a real change is stored and announced; assigning the current value leaves
                // the item and its listeners untouched.
                if (value != m_nDeviceId)
                {
                    m_nDeviceId = value;

                    NotifyPropertyChanged("DeviceId");
                }
            }
        }

        /// <summary>
        /// プリンター名
        /// </summary>
        public string PrinterName
        {
            get { return this.m_sPrinterName; }
            set
            {
                // String != compares contents, so a new string with the same text counts as
                // unchanged, while null versus empty text counts as a change.
                if (value != m_sPrinterName)
                {
                    m_sPrinterName = value;

                    // The name passed has to match the property name exactly for bindings on
                    // PrinterName to refresh.
                    NotifyPropertyChanged("PrinterName");
                }
            }
        }

        /// <summary>
        /// デバイス名
        /// </summary>
        public string DeviceName
        {
            get { return this.m_sDeviceName; }
            set
            {
                if (value != m_sDeviceName)
                {
                    m_sDeviceName = value;

                    NotifyPropertyChanged("DeviceName");
                }
            }
        }

        /// <summary>
        /// シリアルNo.
        /// </summary>
        public string DeviceSerialNo
        {
            get { return this.m_sDeviceSerialNo; }
            set
            {
                if (value != m_sDeviceSerialNo)
                {
                    m_sDeviceSerialNo = value;

                    NotifyPropertyChanged("DeviceSerialNo");
                }
            }
        }

        /// <summary>
        /// グループ名
        /// </summary>
        public string GroupName
        {
            get { return this.m_sGroupName; }
            set
            {
                if (value != m_sGroupName)
                {
                    m_sGroupName = value;

                    NotifyPropertyChanged("GroupName");
                }
            }
        }

        /// <summary>
        /// 状態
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
        /// ジョブ数
        /// </summary>
        public string JobNum
        {
            get { return this.m_sJobNum; }
            set
            {
                if (value != m_sJobNum)
                {
                    m_sJobNum = value;

                    NotifyPropertyChanged("JobNum");
                }
            }
        }

        /// <summary>
        /// グループID
        /// </summary>
        public string GroupId
        {
            get { return this.m_sGroupId; }
            set
            {
                if (value != m_sGroupId)
                {
                    m_sGroupId = value;

                    NotifyPropertyChanged("GroupId");
                }
            }
        }

        /// <summary>
        /// ログインID
        /// </summary>
        public string LoginId
        {
            get { return this.m_sLoginId; }
            set
            {
                if (value != m_sLoginId)
                {
                    m_sLoginId = value;

                    NotifyPropertyChanged("LoginId");
                }
            }
        }

        /// <summary>
        /// 最終ログイン日時
        /// </summary>
        public string LastLoginAt
        {
            get { return this.m_sLastLoginAt; }
            set
            {
                // Like the other string fields, the last login time is compared as text; two
                // differently formatted strings for the same moment count as a change.
                if (value != m_sLastLoginAt)
                {
                    m_sLastLoginAt = value;

                    NotifyPropertyChanged("LastLoginAt");
                }
            }
        }

        /// <summary>
        /// 一時停止状態
        /// </summary>
        public string PauseStatus
        {
            get { return this.m_sPauseStatus; }
            set
            {
                if (value != m_sPauseStatus)
                {
                    m_sPauseStatus = value;

                    NotifyPropertyChanged("PauseStatus");
                }
            }
        }

        /// <summary>
        /// デバイス状態
        /// </summary>
        public string DeviceStatus
        {
            get { return this.m_sDeviceStatus; }
            set
            {
                if (value != m_sDeviceStatus)
                {
                    m_sDeviceStatus = value;

                    NotifyPropertyChanged("DeviceStatus");
                }
            }
        }

        /// <summary>
        /// 親グループフラグ
        /// </summary>
        public bool IsParentGroup
        {
            get { return this.m_bIsParentGroup; }
            set
            {
                // Bool comparison means only a true-to-false or false-to-true flip raises
                // IsParentGroup.
                if (value != m_bIsParentGroup)
                {
                    m_bIsParentGroup = value;

                    NotifyPropertyChanged("IsParentGroup");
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
            // The fresh item starts with 0, null and false, so each setter below raises its
            // notification on the copy only for source values that differ from those defaults.
            PrinterListItem oReturn = new PrinterListItem();

            // Strings are shared by reference; being immutable, they cannot be changed through
            // either item, so the copy stays independent.
            oReturn.DeviceId = this.DeviceId;
            oReturn.PrinterName = this.PrinterName;
            oReturn.DeviceName = this.DeviceName;
            oReturn.DeviceSerialNo = this.DeviceSerialNo;
            oReturn.GroupName = this.GroupName;
            oReturn.Status = this.Status;
            oReturn.JobNum = this.JobNum;
            oReturn.GroupId = this.GroupId;
            oReturn.LoginId = this.LoginId;
            oReturn.LastLoginAt = this.LastLoginAt;
            oReturn.PauseStatus = this.PauseStatus;
            oReturn.DeviceStatus = this.DeviceStatus;
            // Example: a source with IsParentGroup true yields a copy with true and one
            // IsParentGroup notification on the copy; false copies silently.
            oReturn.IsParentGroup = this.IsParentGroup;

            return oReturn;
        }
        #endregion
    }

}
