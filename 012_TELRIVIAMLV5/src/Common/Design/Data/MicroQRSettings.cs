/*
 * Holds the Micro QR options (error correction level, cell size and version) on top of the shared
 * QR settings in BaseQRSettings. The constructor that takes a density picks the starting cell size
 * from it, and GetDefaultData goes through that constructor. Clone rebuilds the object field by
 * field, including the input mode and data encoding inherited from the base class.
 */
using System;
using TELRIVIA.MLV5.Common.Design.Data.Base;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// MicroQR Code 정보를 들고 있는 클래스
    /// </summary>
    [Serializable]
    public class MicroQRSettings : BaseQRSettings
    {
        public class Const
        {            
            /// <summary>
            /// Densities recognised by the density constructor; Density8 and Density12 map to the
            /// same cell size.
            /// </summary>
            internal const int Density8 = 8;
            internal const int Density12 = 12;
            internal const int Density24 = 24;

            public struct CellSize
            {
                public const int Min = 1;
                public const int Max = 99;
                internal const int Default = 1;
            }

            internal struct MicroQRErrorCorrectionLevel
            {
                internal const EnumMicroQRErrorCorrectionLevel Default = EnumMicroQRErrorCorrectionLevel.L_7;
            }

            internal struct Version
            {
                internal const EnumMicroVersion Default = EnumMicroVersion.Auto;
            }
        }

		#region " Construct, Destruct & Initialize "

		/// <summary>
		/// 생성자
		/// </summary>
		public MicroQRSettings()
        {
            m_eErrorCorrectionLevel = Const.MicroQRErrorCorrectionLevel.Default;
            m_eVersion = Const.Version.Default;
            // The parameterless form starts the cell size at CellSize.Default, which is 1,
            // regardless of any density.
            m_nCellSize = Const.CellSize.Default;
        }

        public MicroQRSettings(int nDensity)
		{
            m_eErrorCorrectionLevel = Const.MicroQRErrorCorrectionLevel.Default;
            m_eVersion = Const.Version.Default;            

            // Density 8 or 12 gives cell size 2 and density 24 gives 4, e.g. new
            // MicroQRSettings(12).CellSize is 2. Any other density skips both branches and leaves
            // m_nCellSize at the int default of 0 rather than CellSize.Default.
            if (nDensity == Const.Density8 || nDensity == Const.Density12)
            {
                m_nCellSize = 2;
            }
            else if (nDensity == Const.Density24)
            {
                m_nCellSize = 4;
            }
            
		}
		#endregion


		#region " Property "

		EnumMicroQRErrorCorrectionLevel m_eErrorCorrectionLevel;
        /// <summary>
		/// QRCode 오류정정 비율 설정
		/// </summary>
		public EnumMicroQRErrorCorrectionLevel ErrorCorrectionLevel
		{
			get 
			{
				return m_eErrorCorrectionLevel;
			}
			set
			{
				if (value != m_eErrorCorrectionLevel)
				{
					m_eErrorCorrectionLevel = value;					
					this.NotifyPropertyChanged("ErrorCorrectionLevel");					
				}
			}
		}
   
        int m_nCellSize;
        /// <summary>
		/// QRCode 단위 설정
		/// </summary>
		public int CellSize
		{
			get 
			{
				return m_nCellSize;
			}
			set
			{
				if (value != m_nCellSize)
				{
					m_nCellSize = value;					
					this.NotifyPropertyChanged("CellSize");					
				}
			}
		}

        EnumMicroVersion m_eVersion;
        /// <summary>
        /// QRCode 버전 조절
        /// </summary>
        public EnumMicroVersion Version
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

        #region " Method "

        public static MicroQRSettings GetDefaultData(int nDensity)
        {
            return new MicroQRSettings(nDensity);
        }

        /// <summary>
        /// 객체는 복사(Clone) 합니다.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Built with the parameterless constructor and then every field is overwritten. The
            // copy therefore keeps this object's cell size whatever density created it, and the
            // direct field writes raise no notifications.
            MicroQRSettings newData = new MicroQRSettings();
			newData.m_eErrorCorrectionLevel = this.ErrorCorrectionLevel;
			newData.m_nCellSize = this.CellSize;
            newData.m_eInputMode = this.InputMode;
            newData.m_eDataEncoding = this.DataEncoding;
            newData.m_eVersion = this.Version;
            return newData;
        }

        #endregion
	}
}
