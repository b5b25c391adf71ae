/*
 * Holds a group id together with the design objects to be grouped under it, and raises change
 * notifications through MLDataBase when either value changes. It can also produce a copy that has
 * its own object collection.
 */
using System;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View
{
    /// <summary>
    /// 그룹 선택 아이템 입니다.
    /// </summary>
    public class SelectGroupItem : MLDataBase
    {
        #region Private Fields
        private Int32 m_nGroupId;
        private ArrayOfDesignObject m_nDesignObjects;
        #endregion

        #region Public Properties
        /// <summary>
        /// 그룹 ID 값을 가져오거나 설정합니다.
        /// </summary>
        public Int32 GroupId
        {
            get { return this.m_nGroupId; }
            set
            {
                // Notification is raised only on an actual change, so assigning the same id again
                // raises nothing.
                if (this.m_nGroupId != value)
                {
                    this.m_nGroupId = value;
                    this.NotifyPropertyChanged("GroupId");
                }
            }
        }

        /// <summary>
        /// 그룹으로 묶을 오브젝트 들을 정의합니다.
        /// </summary>
        public ArrayOfDesignObject DesignObjects
        {
            get { return this.m_nDesignObjects; }
            set 
            {
                if (this.m_nDesignObjects != value)
                {
                    this.m_nDesignObjects = value;
                    this.NotifyPropertyChanged("DesignObjects");
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// 해당 오브젝트를 복사하여 리턴합니다.
        /// </summary>
        public override object Clone()
        {
            // Clone writes the backing fields directly, so building the copy raises no change
            // notifications.
            SelectGroupItem oItem = new SelectGroupItem();
            oItem.m_nGroupId = this.GroupId;

            if (this.DesignObjects != null)
            {
                // The collection is cloned, not shared. If its Clone result is not an
                // ArrayOfDesignObject, the as cast leaves the copy's collection null.
                oItem.m_nDesignObjects = this.DesignObjects.Clone() as ArrayOfDesignObject;
            }
            else
            {
                oItem.m_nDesignObjects = null;
            }

            return oItem;
        }
        #endregion
    }
}
