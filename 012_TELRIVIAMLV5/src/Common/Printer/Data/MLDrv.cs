/*
 * XML-serializable record of a file version number and a list of printer driver names. New
 * instances start at version 1 with an empty list. Clone copies the version and fills a separate
 * list with the same names.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer.Data
{
    [Serializable]
    public class MLDrv : MLDataBase
    {
        #region 클래스 선언

        private class Const
        {
            public const int ApplicationFileVersion = 1;
        }
        #endregion

        /// <summary>
        /// XmlSerializer overwrites this default with the file's value when it reads one.
        /// </summary>
        private int m_nFileVersion = Const.ApplicationFileVersion;
        List<string> m_oPrinterDrivers = new List<string>();

        public MLDrv()
        {
        }

        [XmlElement(IsNullable = false)]
        public int FileVersion
        {
            get
            {
                return this.m_nFileVersion;
            }
            set
            {
                if (value != this.m_nFileVersion)
                {
                    this.m_nFileVersion = value;
                    this.NotifyPropertyChanged("FileVersion");
                }
            }
        }

        /// <summary>
        /// Each string is written as a "Name" element inside the Drivers array element.
        /// </summary>
        [XmlArrayItem(Type = typeof(string), ElementName = "Name")]
        public List<string> Drivers
        {
            get
            {
                return this.m_oPrinterDrivers;
            }
            set
            {
                // This is a reference comparison, so only assigning a different list instance
                // notifies; adding to or removing from the current list raises nothing.
                if (value != this.m_oPrinterDrivers)
                {
                    this.m_oPrinterDrivers = value;
                    this.NotifyPropertyChanged("PrinterDrivers");
                }
            }
        }

        public override object Clone()
        {
            var result = new MLDrv();
            result.FileVersion = this.FileVersion;
            // The clone gets its own list, so later edits to either object's drivers do not reach
            // the other.
            result.Drivers.Clear();
            foreach (var oDriver in this.Drivers)
            {
                result.Drivers.Add(oDriver);
            }         

            return result;
        }
    }
}
