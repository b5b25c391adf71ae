/*
 * Holds one design group: its ID, the names of design items placed directly in it, and the IDs of
 * the groups nested inside it. ArrayOfDesignGroup follows these nested IDs to build its group
 * tree. Each setter raises a property change notice only when the assigned value differs from the
 * current one, and Clone deep-copies both lists.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// this container is used within template file/ designer object
    /// </summary>
    [Serializable]
    public class DesignGroupItem : MLDataBase
    {
        #region Fields 
        private int m_sGroupId;
        /// <summary>
        /// Both lists start empty rather than null, so a new group can be searched straight away.
        /// Only the setters or Clone can leave them null.
        /// </summary>
        private ArrayOfDesignItem m_oItems = new ArrayOfDesignItem();
        private ArrayOfGroupItem m_oGroups = new ArrayOfGroupItem();
        #endregion //Fields

        #region Constructors
        public DesignGroupItem()
            : base()
        {
        }
        #endregion //Constructors

        #region Properties
        public int GroupID
        {
            get { return m_sGroupId; }
            set
            {
                if (value != m_sGroupId)
                {
                    m_sGroupId = value;
                    NotifyPropertyChanged("GroupID");
                }
            }
        }
        /// <summary>
        /// XmlSerializer writes each name in Items as an ItemName element.
        /// </summary>
        [XmlArrayItem(ElementName = "ItemName")]
        public ArrayOfDesignItem Items
        {
            get { return m_oItems; }
            set
            {
                if (value != m_oItems)
                {
                    m_oItems = value;
                    NotifyPropertyChanged("Items");
                }
            }
        }
        /// <summary>
        /// XmlSerializer writes each nested group ID as a GroupName element.
        /// </summary>
        [XmlArrayItem(ElementName = "GroupName")]
        public ArrayOfGroupItem Groups
        {
            get { return m_oGroups; }
            set
            {
                if (value != m_oGroups)
                {
                    m_oGroups = value;
                    NotifyPropertyChanged("Groups");
                }
            }
        }
        #endregion

        #region Implementation of IClonable
        public override object Clone()
        {
            DesignGroupItem oClone = new DesignGroupItem();
            // Fields are set directly rather than through the setters, so the clone raises no
            // change notices while it is built. Lists that are null in the source stay null in the
            // clone.
            oClone.m_sGroupId = this.GroupID;
            if (this.Items != null)
                oClone.m_oItems = this.Items.Clone() as ArrayOfDesignItem;
            else oClone.m_oItems = null;
            if (this.Groups != null)
                oClone.m_oGroups = this.Groups.Clone() as ArrayOfGroupItem;
            else oClone.m_oGroups = null;
            return oClone;
        }
        #endregion

    }
}
