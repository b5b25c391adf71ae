using System;
using System.Windows.Media.Imaging;

namespace TELRIVIA.MLV5.Common.Printer.Data
{
    /// <summary>
    /// 프린터 항목 데이터를 나타내는 클래스
    /// </summary>
    public class PrinterItem : MLDataBase
    {
        /// <summary>
        /// The image is never null after the parameterized constructor runs, because it falls back
        /// to the default icon.
        /// </summary>
        private BitmapImage m_oImage;
        private string m_sName;
        private string m_sDriverName;
        private string m_sPortName;

        /// <summary>
        /// 새 인스턴스 생성
        /// </summary>
        public PrinterItem()
        {
            this.m_oImage       = null;
            this.m_sName        = string.Empty;
            this.m_sDriverName  = string.Empty;
            this.m_sPortName    = string.Empty;
        }

        // 새 인스턴스 생성
        public PrinterItem(string sName, string sDriverName, string sPortName, bool bIsDriverIcon)
        {
            this.m_sName        = sName;
            this.m_sDriverName  = sDriverName;
            this.m_sPortName    = sPortName;

            
            // The driver-specific icon is looked up only when the caller asks for it. Driver-list
            // entries pass false and always get the default icon.
            if (bIsDriverIcon)
            {
                var oPrinter = Manager.Printer.Printers.FindPrinter(m_sDriverName);
                if (oPrinter != null)
                {
                    m_oImage = oPrinter.PrinterImage;
                }
            }

            if (m_oImage == null)
            {
                m_oImage = LibResource.GetBitmapImage("Print/DefaultPrinter_64.png");
            }
            
        }
        /// <summary>
        /// 프린터 아이콘을 가져오거나 설정
        /// </summary>
        public BitmapImage Image
        {
            get
            {
                return this.m_oImage;
            }
            set
            {
                if (value != this.m_oImage)
                {
                    this.m_oImage = value;
                    this.NotifyPropertyChanged("Image");
                }
            }
        }
        /// <summary>
        /// 프린터 이름을 가져오거나 설정
        /// </summary>
        public string Name
        {
            get
            {
                return this.m_sName;
            }
            set
            {
                if (value != this.m_sName)
                {
                    this.m_sName = value;
                    this.NotifyPropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// 프린트 드라이버 이름을 가져오거나 설정
        /// </summary>
        public string DriverName
        {
            get
            {
                return this.m_sDriverName;
            }
            set
            {
                if (value != this.m_sDriverName)
                {
                    this.m_sDriverName = value;
                    this.NotifyPropertyChanged("DriverName");
                }
            }
        }
        /// <summary>
        /// 프린터 포트 이름을 가져오거나 설정
        /// </summary>
        public string PortName
        {
            get
            {
                return this.m_sPortName;
            }
            set
            {
                if (value != this.m_sPortName)
                {
                    this.m_sPortName = value;
                    this.NotifyPropertyChanged("PortName");
                }
            }
        }
        /// <summary>
        /// 항목 데이터를 복제
        /// </summary>
        /// <returns>항목 데이터를 복제한 객체를 반환</returns>
        public override object Clone()
        {
            // The clone shares the same BitmapImage instance; only the reference is copied.
            return new PrinterItem
            {
                m_oImage = this.m_oImage,
                m_sName = this.m_sName,
                m_sDriverName = this.m_sDriverName,
                m_sPortName   = this.m_sPortName
            };
        }
        /// <summary>
        /// 현재 항목 데이터와 업력된 항목 데이터의 같음을 비교
        /// </summary>
        /// <param name="oItem">PrinterItem 형식</param>
        /// <returns>업력된 항목 데이터와 현재 항목 데이터가 같을 때 true 반환, 그외 false 반환</returns>
        public override bool Equals(object oItem)
        {
            // Equality is by Name only, so the same printer name with a different driver or port
            // compares equal.
            var oTarget = oItem as PrinterItem;
            if (oTarget != null)
            {
                if ((this.Name.Equals(oTarget.Name) == true))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Uses reference-based hashing while Equals compares by name, so equal items may hash
        /// differently in dictionaries or sets.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
