/*
 * Holds the status-bar state: the sort name, whether it is visible, and the selected record's
 * status and number. Each setter raises a change notice only when the assigned value differs, so
 * bound targets update only on real changes.
 */
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.Common.Windows.UI;


namespace TELRIVIA.MLV5.MLPresetPrint.Windows.UI
{
    public class StatusBarViewModel : StatusBarViewModelBase
    {
		#region メンバー変数...
		/// <summary>
		/// Starts empty rather than null; StatusBarSortNameConverter treats an empty value the same
		/// as null and shows its null text.
		/// </summary>
		private string m_sSortName = string.Empty;
		private bool m_bIsSortNameVisible;
		/// <summary>
		/// Nullable so that the absence of a status can be stored. When null reaches the status
		/// converters, they fall back to the null text and a transparent brush.
		/// </summary>
		private EnumReserveRecordStatus? m_eRecordStatus;
		private int? m_nSelectedRecordNumber;
		#endregion メンバー変数

		public bool IsSortNameVisible
		{
			get
			{
				return m_bIsSortNameVisible;
			}
			set
			{
				if (m_bIsSortNameVisible != value)
				{
					m_bIsSortNameVisible = value;

					NotifyPropertyChanged("IsSortNameVisible");
				}
			}
		}

		/// <summary>
		/// ソート名
		/// </summary>
		public string SortName
		{
			get
			{
				return m_sSortName;
			}
			set
			{
				if (m_sSortName != value)
				{
					m_sSortName = value;

					NotifyPropertyChanged("SortName");
				}
			}
		}

		/// <summary>
		/// 選択レコードのステータス
		/// </summary>
		public EnumReserveRecordStatus? RecordStatus
		{
			get
			{
				return m_eRecordStatus;
			}
			set
			{
				if (m_eRecordStatus != value)
				{
					m_eRecordStatus = value;

					NotifyPropertyChanged("RecordStatus");
				}
			}
		}

		/// <summary>
		/// 選択されているレコード番号
		/// </summary>
		public int? SelectedRecordNumber
		{
			get
			{
				return m_nSelectedRecordNumber;
			}
			set
			{
				if (m_nSelectedRecordNumber != value)
				{
					m_nSelectedRecordNumber = value;

					NotifyPropertyChanged("SelectedRecordNumber");
				}
			}
		}
	}
}
