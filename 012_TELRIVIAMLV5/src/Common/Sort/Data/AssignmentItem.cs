/*
 * One assignment linking an object ID to a sort-setting object ID over a span from a start to an
 * end column number. Each property setter raises a change notification only when the new value
 * differs from the stored one, so bindings update once per real change. The IDs start as empty
 * strings and both column numbers start at 1. Clone copies the four values into a fresh item, so a
 * copy can be edited without touching the original.
 */
using System;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Sort.Data
{
	/// <summary>
	/// 割当設定
	/// </summary>
	[Serializable()]
	public class AssignmentItem : MLDataBase
	{
		/// <summary>
		/// アサインされたオブジェクトID。
		/// </summary>
		private string m_sObjectID = string.Empty;

		/// <summary>
		/// 整列設定アサインされたオブジェクトID。
		/// </summary>
		private string m_sSortObjectID = string.Empty;

		/// <summary>
		/// 開始列番号
		/// </summary>
		private int m_nStartPos = 1;

        /// <summary>
        /// 終了列番号
        /// </summary>
        private int m_nEndPos = 1;

        /// <summary>
        /// アサインされたオブジェクトID。
        /// </summary>
        public string ObjectID
        {
            get { return m_sObjectID; }
            set
            {
                if (value != m_sObjectID)
                {
                    m_sObjectID = value;
                    this.NotifyPropertyChanged(nameof(ObjectID));
                }
            }
        }

        /// <summary>
        /// 整列設定アサインされたオブジェクトID。
        /// </summary>
        public string SortObjectID
        {
            get { return m_sSortObjectID; }
            set
            {
                if (value != m_sSortObjectID)
                {
                    m_sSortObjectID = value;
                    this.NotifyPropertyChanged(nameof(SortObjectID));
                }
            }
        }

        /// <summary>
        /// 開始列番号
        /// </summary>
        public int StartPos
        {
            get { return m_nStartPos; }
            set
            {
                if (value != m_nStartPos)
                {
                    m_nStartPos = value;
                    this.NotifyPropertyChanged(nameof(StartPos));
                }
            }
        }

        /// <summary>
        /// 終了列番号
        /// </summary>
        public int EndPos
        {
            get { return m_nEndPos; }
            set
            {
                if (value != m_nEndPos)
                {
                    m_nEndPos = value;
                    this.NotifyPropertyChanged(nameof(EndPos));
                }
            }
        }

        /// <summary>
        /// 複製を作成する。
        /// </summary>
        /// <returns>オブジェクトの複製。</returns>
        public override object Clone()
        {
            // The fresh item starts from the defaults, so the setters below notify only for values
            // that differ from those defaults; strings are immutable, so sharing them with the
            // original is harmless.
            var oItem = new AssignmentItem();

			oItem.ObjectID = this.ObjectID;
			oItem.SortObjectID = this.SortObjectID;
			oItem.StartPos = this.StartPos;
			oItem.EndPos = this.EndPos;

            return oItem;
        }
    }
}
