/*
 * Holds a local printer's image, name, driver name and port name as a bindable item whose setters
 * notify only when the value changes. Equality is by printer name alone, and Clone builds a new
 * item from the same four field values.
 */
using System;
using TELRIVIA.MLV5.Common.ManageData;
using System.Windows.Media.Imaging;

namespace TELRIVIA.MLV5.Common.Printer.Data
{
    public class PrinterItem : MLDataBase
    {
        private BitmapImage m_oImage;
        private string m_sName;
        private string m_sDriverName;
        private string m_sPortName;

        /// <summary>
        /// The parameterless form leaves Image null, unlike the four-argument form.
        /// </summary>
        public PrinterItem()
        {
            m_oImage = null;
            m_sName = string.Empty;
            m_sDriverName = string.Empty;
            m_sPortName = string.Empty;
        }
        /// <summary>
        /// The image field is still null here, so this constructor always loads the default printer
        /// icon from the library resources.
        /// </summary>
        public PrinterItem(string sName, string sDriverName, string sPortName, bool bIsDriverIcon)
        {
            m_sName = sName;
            m_sDriverName = sDriverName;
            m_sPortName = sPortName;
            if (m_oImage == null)
            {
                m_oImage = LibResource.GetBitmapImage("Print/DefaultPrinter_64.png");
            }
        }

        #region Property
        public BitmapImage Image
        {
            get { return m_oImage; }
            set
            {
                // Compares image references, so assigning the same BitmapImage instance raises no
                // notification.
                if (value != m_oImage)
                {
                    m_oImage = value;
                    NotifyPropertyChanged("Image");
                }
            }
        }

        public string Name
        {
            get { return m_sName; }
            set
            {
                if (value != m_sName)
                {
                    m_sName = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }
        public string DriverName
        {
            get { return m_sDriverName; }
            set
            {
                if (value != m_sDriverName)
                {
                    m_sDriverName = value;
                    NotifyPropertyChanged("DriverName");
                }
            }
        }

        public string PortName
        {
            get { return m_sPortName; }
            set
            {
                if (value != m_sPortName)
                {
                    m_sPortName = value;
                    NotifyPropertyChanged("PortName");
                }
            }
        }

        #endregion

        public override object Clone()
        {
            // Only the image reference is assigned, so the copy shares the same BitmapImage
            // instance as the original; the fields are set directly, so no notifications are
            // raised.
            var oObj = new PrinterItem()
            {
                m_oImage = m_oImage,
                m_sName = m_sName,
                m_sDriverName = m_sDriverName,
                m_sPortName = m_sPortName,
            };
            return oObj;
        }

        public override bool Equals(object oItem)
        {
            var oPrinterItem = oItem as PrinterItem;

            // String.Equals here is ordinal and case-sensitive; driver, port and image are not
            // compared.
            if ((oPrinterItem != null) && Name.Equals(oPrinterItem.Name))
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
