using TELRIVIA.MLV5.Common;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.MLConvert.App.Data
{
    /// <summary>
    /// 프린터 항목
    /// </summary>
    public class PrinterItem : MLDataBase
    {
        private uint m_nV4PrinterNumber;              // V4 프린터 모델 넘버
        private string m_sV4PrinterModel;              // V4 프린터 모델
        private string m_sV5PrinterModel;              // V5 프린터 모델
        /// <summary>
        /// Decides whether print speed and darkness are carried over for this printer mapping.
        /// </summary>
        private bool m_bIsConvertSpeedAndDepth;              // 변환기 속도 및 농도 설정 유무

        #region Proeprty

        /// <summary>
        /// V4 프린터 모델 넘버
        /// </summary>
        public uint V4PrinterNumber
        {
            get { return m_nV4PrinterNumber; }
            // Each setter raises change notification even when the value is the same, so bound
            // views refresh on every assignment.
            set { m_nV4PrinterNumber = value; NotifyPropertyChanged("V4PrinterNumber");}
        }

        /// <summary>
        /// V4 프린터 모델
        /// </summary>
        [XmlIgnore]
        public string V4PrinterModel
        {
            // XmlIgnore means a loaded item has a null model name until code fills it again from
            // V4PrinterNumber.
            get { return m_sV4PrinterModel; }
            set { m_sV4PrinterModel = value; NotifyPropertyChanged("V4PrinterModel");}
        }

        /// <summary>
        /// V5 프린터 모델
        /// </summary>
        public string V5PrinterModel
        {
            get { return m_sV5PrinterModel; }
            set { m_sV5PrinterModel = value; NotifyPropertyChanged("V5PrinterModel");}
        }

        /// <summary>
        /// 변환기 속도 및 농도 설정 유무
        /// </summary>
        public bool IsConvertSpeedAndDepth
        {
            get { return m_bIsConvertSpeedAndDepth; }
            set { m_bIsConvertSpeedAndDepth = value; NotifyPropertyChanged("IsConvertSpeedAndDepth"); }
        }

        #endregion

        public override object Clone()
        {
            // Copies V4PrinterModel too; it is not serialized, but it is kept between in-memory
            // copies.
            PrinterItem oClone = new PrinterItem()
            {
                V4PrinterNumber = this.V4PrinterNumber,
                V4PrinterModel = this.V4PrinterModel,
                V5PrinterModel = this.V5PrinterModel,
                IsConvertSpeedAndDepth = this.IsConvertSpeedAndDepth
            };

            return oClone;
        }
    }
}
