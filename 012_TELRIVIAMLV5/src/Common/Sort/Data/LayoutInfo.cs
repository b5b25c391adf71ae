/*
 * One layout file's entry in the sort settings, holding its file path and the assignment items
 * placed on it. It also carries a print ticket and a dpm value that are marked XmlIgnore, so XML
 * serialization does not write them. FullPath resolves the stored name through the file manager on
 * every read. Clone deep-copies the name and the assignments but not the ticket or the dpm value,
 * so a copy starts with a null ticket and 0.
 */
using System;
using System.Printing;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.Sort.Data
{
	/// <summary>
	/// 割当リスト
	/// </summary>
	[Serializable()]
	public class LayoutInfo : MLDataBase
	{
		/// <summary>
		/// レイアウトのファイルパス。
		/// </summary>
		private string m_sFileName = string.Empty;

		/// <summary>
		/// 割当ゾーンリスト。
		/// </summary>
		private ArrayOfAssignmentItem m_oAssignmentItems = new ArrayOfAssignmentItem();

		/// <summary>
		/// 印刷設定。
		/// </summary>
		private PrintTicket m_oPrintTicket;

		/// <summary>
		/// 印刷倍率。
		/// </summary>
		private double m_nLayoutOriginalDpm;

		/// <summary>
		/// レイアウトのファイルパス。
		/// </summary>
		public string FileName
		{
			get
			{
				return m_sFileName;
			}
            set
            {
                if (value != m_sFileName)
                {
                    m_sFileName = value;
                    this.NotifyPropertyChanged(nameof(FileName));
                }
            }
		}

		/// <summary>
		/// 割当ゾーンリスト。
		/// </summary>
		public ArrayOfAssignmentItem AssignmentItems
		{
			get
			{
				return m_oAssignmentItems;
			}
            set
            {
                // The lists are compared by reference, so assigning a different list with the same
                // content still raises the notification.
                if (value != m_oAssignmentItems)
                {
                    m_oAssignmentItems = value;
                    this.NotifyPropertyChanged(nameof(AssignmentItems));
                }
            }
        }

        /// <summary>
        /// ファイルのフルパス。
        /// </summary>
        [XmlIgnore()]
        public string FullPath
        {
            // The stored name may be relative; the file manager turns it into an absolute path
            // each time this is read.
            get { return Manager.File.GetAbsoluteFilePath(m_sFileName); }
        }

        /// <summary>
        /// 印刷設定。
        /// </summary>
        [XmlIgnore()]
        public PrintTicket PrintTicket
        {
            get { return m_oPrintTicket; }
            set { m_oPrintTicket = value; }
        }

        /// <summary>
        /// 印刷倍率。
        /// </summary>
        [XmlIgnore()]
        public double LayoutOriginalDpm
        {
            get { return m_nLayoutOriginalDpm; }
            set { m_nLayoutOriginalDpm = value; }
        }

        /// <summary>
        /// 複製を作成する。
        /// </summary>
        /// <returns>オブジェクトの複製。</returns>
        public override object Clone()
        {
            var oItem = new LayoutInfo();

            oItem.FileName = this.FileName;
            // A null list is carried over as null rather than replaced by an empty one.
            if (this.AssignmentItems != null)
            {
                oItem.AssignmentItems = this.AssignmentItems.Clone() as ArrayOfAssignmentItem;
            }
            else
            {
                oItem.AssignmentItems = null;
            }

            return oItem;
        }
    }
}
