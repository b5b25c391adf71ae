/*
 * Adds a Model 1 version choice to the QR model settings in BaseQRModelSettings. Both constructors
 * set the version to Auto after the base constructor has run. Clone reuses the base clone and then
 * copies the version, the only field declared here.
 */
using System;
using TELRIVIA.MLV5.Common.Design.Data.Base;

namespace TELRIVIA.MLV5.Common.Design.Data
{
	/// <summary>
	/// QR Code Model 1 정보를 들고 있는 클래스
	/// </summary>
	[Serializable]
	public class QRModelOneSettings : BaseQRModelSettings
	{
        public class ConstQRModelOne
        {
            internal struct Version
            {
                internal const EnumModel1Version Default = EnumModel1Version.Auto;
            }
        }

		#region " Construct, Destruct & Initialize "

		/// <summary>
		/// 생성자
		/// </summary>
		public QRModelOneSettings() :
            base()
		{            
            m_eVersion = ConstQRModelOne.Version.Default;
		}

		/// <summary>
		/// 생성자
		/// </summary>
		public QRModelOneSettings(int nDensity) :
            base(nDensity)
		{
            m_eVersion = ConstQRModelOne.Version.Default;
		}

		#endregion

		#region " Property "

		EnumModel1Version m_eVersion;
        /// <summary>
		/// QRCode 버전 조절
		/// </summary>
		public EnumModel1Version Version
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

        public static QRModelOneSettings GetDefaultData(int nDensity)
        {
            return new QRModelOneSettings(nDensity);
        }

        public override object Clone()
        {
            // The base clone is cast to this type with as. The version is then copied onto it,
            // because m_eVersion is private to this class and the base clone cannot set it.
            QRModelOneSettings cloneData = base.Clone() as QRModelOneSettings;
            cloneData.m_eVersion = this.Version;
            return cloneData;
        }

      
	}
}
