/*
 * A bindable filter entry for one printer group, holding its id, name and display name. Each
 * setter raises a change notification only when the value actually changes. Two entries count as
 * equal when their id and name match, whatever their display names are.
 */
using System;
using System.Windows;

namespace TELRIVIA.MLV5.Common.CloudPrinter.Data
{
    public class GroupFilterItem : MLDataBase
    {
        #region Constant
        public class Const
        {
            public struct GroupFilter
            {
                /// <summary>
                /// AllGroups is the group name that ArrayOfGroupFilterItem gives to its leading
                /// "All" entry.
                /// </summary>
                public const string AllGroups = "(ALL_Groups)";
                public const string OwnGroup = "(Own_Group)";

                // Column名
                public const string GroupName = "GroupName";
                public const string DisplayGroupName = "DisplayGroupName";
            }
        }
        #endregion

        #region フィールド
        private string m_sGroupId;
        private string m_sGroupName;
        private string m_sDisplayGroupName;

        #endregion

        

        #region コンストラクタ

        /// <summary>
        /// Starts with empty strings, not null, so the Equals comparison on GroupId has a value to
        /// call on.
        /// </summary>
        public GroupFilterItem()
		{
            m_sGroupId = string.Empty;
            m_sGroupName = string.Empty;
            m_sDisplayGroupName = string.Empty;
		}


        public GroupFilterItem(string sGroupId, string sGroupName, string sDisplayGroupName)
        {
            m_sGroupId = sGroupId;
            m_sGroupName = sGroupName;
            m_sDisplayGroupName = sDisplayGroupName;
        }

        #endregion

        #region プロパティ
        public string GroupId
        {
            get
            {
                return m_sGroupId;
            }
            set
            {
                if (value != m_sGroupId)
                {
                    m_sGroupId = value;
                    NotifyPropertyChanged("GroupId");
                }
            }
        }

        public string GroupName
        {
            get
            {
                return m_sGroupName;
            }
            set
            {
                if (value != m_sGroupName)
                {
                    m_sGroupName = value;
                    NotifyPropertyChanged("GroupName");
                }
            }
        }

        public string DisplayGroupName {
            get {
                return m_sDisplayGroupName;
            }
            set {
                if (value != m_sDisplayGroupName) {
                    m_sDisplayGroupName = value;
                    NotifyPropertyChanged("DisplayGroupName");
                }
            }
        }

        #endregion
        #region メソッド

        /// <summary>
        /// Copies the fields directly, so building a clone raises no change notifications.
        /// </summary>
        public override object Clone()
        {
            return new GroupFilterItem() { m_sGroupId = this.m_sGroupId, m_sGroupName = this.m_sGroupName, m_sDisplayGroupName = this.m_sDisplayGroupName };
        }

        /// <summary>
        /// DisplayGroupName is left out of the comparison, so an own-group entry and a plain entry
        /// with the same id and name count as equal.
        /// </summary>
        public override bool Equals(object oItem)
        {
            var result = oItem as GroupFilterItem;
            if (result != null && GroupId.Equals(result.GroupId) && GroupName.Equals(result.GroupName)) {
                return true;
            } else {
                return false;
            }

        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
