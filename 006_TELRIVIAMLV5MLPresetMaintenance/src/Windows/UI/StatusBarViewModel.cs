/*
 * Holds the preset record status and the selected row number shown in the status bar, raising a
 * change notification only when a value actually changes.
 */
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Windows.UI;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI
{
    /// <summary>
    /// ステータスバー ビューモデル。
    /// </summary>
    public
    class StatusBarViewModel : StatusBarViewModelBase
    {
        #region プライベートメンバ

        /// <summary>
        /// Null means no record status is known; the status bar converters then show NullText and a
        /// transparent background.
        /// </summary>
        private EnumPresetRecordStatus? m_eRecordStatus;
        private int? m_nSelectedRecordNumber;

        #endregion

        #region プロパティ

        /// <summary>
        /// プリセットレコードのステータス
        /// </summary>
        public
        EnumPresetRecordStatus?     RecordStatus
        {
            get
            {
                return (m_eRecordStatus);
            }
            set
            {
                // The lifted comparison treats two nulls as equal and null versus a value as
                // different. So going from null to Entry notifies, while setting null twice does
                // not.
                if(m_eRecordStatus != value)
                {
                    m_eRecordStatus = value;
                    NotifyPropertyChanged(() =>  RecordStatus);
                }
            }
        }

        /// <summary>
        /// プリセットレコードで選択しているレコード番号
        /// </summary>
        public
        int?                        SelectedRecordNumber
        {
            get
            {
                return (m_nSelectedRecordNumber);
            }
            set
            {
                // The same rule applies as for RecordStatus, so changing only the row number also
                // notifies.
                if(m_nSelectedRecordNumber != value)
                {
                    m_nSelectedRecordNumber = value;
                    NotifyPropertyChanged(() =>  SelectedRecordNumber);
                }
            }
        }

        #endregion
    }
}
