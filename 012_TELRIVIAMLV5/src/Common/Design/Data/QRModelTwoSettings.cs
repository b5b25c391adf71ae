/*
 * Adds a version choice of type EnumVersion to the QR model settings in BaseQRModelSettings. Both
 * constructors set it to Auto after the base constructor has run. Clone reuses the base clone and
 * then copies the version, the only field declared here.
 */
using System;
using TELRIVIA.MLV5.Common.Design.Data.Base;

namespace TELRIVIA.MLV5.Common.Design.Data
{
	/// <summary>
	/// QR Code Model 2 정보를 들고 있는 클래스
	/// </summary>
	[Serializable]
	public class QRModelTwoSettings : BaseQRModelSettings
	{

        public class ConstQRModelTwo
        {
            internal struct Version
            {
                internal const EnumVersion Default = EnumVersion.Auto;
            }
        }

		#region " Construct, Destruct & Initialize "

		/// <summary>
		/// 생성자
		/// </summary>
		public QRModelTwoSettings() :
            base()
		{            
            m_eVersion = ConstQRModelTwo.Version.Default;
		}

		/// <summary>
		/// 생성자
		/// </summary>
		public QRModelTwoSettings(int nDensity) :
            base(nDensity)
		{
            m_eVersion = ConstQRModelTwo.Version.Default;
		}

		#endregion

		#region " Property "

		EnumVersion m_eVersion;
        /// <summary>
		/// QRCode 버전 조절
		/// </summary>
		public EnumVersion Version
		{
			get 
			{
				return m_eVersion;
			}
			set
			{
				if (value != m_eVersion)
				{
					m_eVersion = value;					
					this.NotifyPropertyChanged("Version");					
				}
			}
		}
    
		#endregion		

        public static QRModelTwoSettings GetDefaultData(int nDensity)
        {
            return new QRModelTwoSettings(nDensity);
        }

        public override object Clone()
        {
            // The base clone is cast to this type with as. The version is then copied onto it,
            // because m_eVersion is private to this class and the base clone cannot set it.
            QRModelTwoSettings cloneData = base.Clone() as QRModelTwoSettings;
            cloneData.m_eVersion = this.Version;
            return cloneData;
        }

	}
}
