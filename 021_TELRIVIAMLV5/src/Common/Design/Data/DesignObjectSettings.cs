/*
 * Bundles a template's design objects with the group data that ties them together, so both are
 * serialized and cloned as one unit. The XmlArrayItem attributes tell XmlSerializer which concrete
 * object types may appear in DesignObjects and which namespace each uses. Group entries are
 * written as Group elements in the same namespace. Clone deep-copies both collections through
 * their own Clone methods.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// this container is used within template file
    /// </summary>
    [Serializable]
    public class DesignObjectSettings : MLDataBase
    {
        #region Fields
        /// <summary>
        /// Both collections start empty rather than null, so a new settings object can take objects
        /// and create groups at once.
        /// </summary>
        private ArrayOfDesignObject m_oDesignObjects = new ArrayOfDesignObject();
        private ArrayOfDesignGroup m_oDesignGroups = new ArrayOfDesignGroup();
        #endregion //Fields

        #region Properties
        /// <summary>
        /// Design Objects
        /// </summary>
        [XmlArrayItem(Type = typeof(Text), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
        [XmlArrayItem(Type = typeof(Barcode), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
        [XmlArrayItem(Type = typeof(TwoDimensionCode), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
        [XmlArrayItem(Type = typeof(CompositeSymbol), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
        [XmlArrayItem(Type = typeof(Graphic), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
        [XmlArrayItem(Type = typeof(Line), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
        [XmlArrayItem(Type = typeof(Rectangle), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
        [XmlArrayItem(Type = typeof(Triangle), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
        [XmlArrayItem(Type = typeof(Circle), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
        [XmlArrayItem(Type = typeof(AutoShape), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
        [XmlArrayItem(Type = typeof(Table), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
        [XmlArrayItem(Type = typeof(Reverse), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
        [XmlArrayItem(Type = typeof(RedArea), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
        [XmlArrayItem(Type = typeof(Command), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
        [XmlArrayItem(Type = typeof(Rfid), Namespace = "TELRIVIA.MLV5.Common.Design.Data")]    
        public ArrayOfDesignObject DesignObjects
        {
            // XmlSerializer can only read or write objects in this list whose types are among
            // those named by the XmlArrayItem attributes above.
            get { return m_oDesignObjects; }
            set
            {
                if (value != m_oDesignObjects)
                {
                    m_oDesignObjects = value;
                    NotifyPropertyChanged("DesignObjects");
                }
            }
        }
        /// <summary>
        /// Design Group Information
        /// </summary>
        [XmlArrayItem(Type = typeof(DesignGroupItem), Namespace = "TELRIVIA.MLV5.Common.Design.Data", ElementName = "Group")]
        public ArrayOfDesignGroup DesignGroups
        {
            get { return m_oDesignGroups; }
            set
            {
                if (value != m_oDesignGroups)
                {
                    m_oDesignGroups = value;
                    NotifyPropertyChanged("DesignGroups");
                }
            }
        }
        #endregion //Properties

        #region Implementation of IClonable
        /// <summary>
        /// Unlike DesignGroupItem.Clone, the copies are assigned through the property setters, so
        /// the clone's change check runs and may raise change notices. A null collection in the
        /// source is carried over as null.
        /// </summary>
        public override object Clone()
        {
            DesignObjectSettings oClone = new DesignObjectSettings();
            if (this.DesignObjects != null)
                oClone.DesignObjects = this.DesignObjects.Clone() as ArrayOfDesignObject;
            else oClone.DesignObjects = null;
            if (this.DesignGroups != null)
                oClone.DesignGroups = this.DesignGroups.Clone() as ArrayOfDesignGroup;
            else oClone.DesignGroups = null;

            return oClone;
        }
        #endregion

    }
}
