/*
 * Keeps a file version and a list of printer driver names for XML serialization, with change
 * notification on both properties and a copy that builds its own driver list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.IO;


namespace TELRIVIA.MLV5.Common.Printer.Data
{
    [Serializable]
    public class MLDrv : MLDataBase
    {
        // File Version
        private class Const
        {
            public const int ApplicationFileVersion = 1;
        }
        
        private int m_nFileVersion = 1;
        private List<string> m_oPrinterDrivers = new List<string>();

        //-------------------Public Method-------------------
	
        public MLDrv()
        {
        }

        [XmlElement(IsNullable = false)]
        public int FileVersion
        {
            get
            {
                return m_nFileVersion;
            }
            set
            {
                if (value != m_nFileVersion)
                {
                    m_nFileVersion = value;
                    NotifyPropertyChanged("FileVersion");
                }
            }
        }

        /// <summary>
        /// Each driver name is written as a Name element inside the Drivers array element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute(Type=typeof(string), ElementName="Name")]
        public List<string> Drivers
        {
            get
            {
                return m_oPrinterDrivers;
            }
            set
            {
                // Compares list references, so editing the current list's contents or assigning
                // the same list raises no notification.
                if (m_oPrinterDrivers != value)
                {
                    m_oPrinterDrivers = value;
                    NotifyPropertyChanged("PrinterDrivers");
                }
            }
        }

        /// <summary>
        ///     Implements a deep copy
        /// </summary>
        public override object Clone()
        {
            MLDrv newCopy = new MLDrv();

            // FileVersion
            newCopy.FileVersion = this.FileVersion;
            
            // PrinterDrivers
            newCopy.Drivers.Clear();
            // Filling a new list gives the copy its own list, so adding or removing drivers later
            // does not affect the original.
            foreach (string oDriversInfo in this.Drivers)
                newCopy.Drivers.Add(oDriversInfo);
            
            return newCopy;
        }
    }
}
