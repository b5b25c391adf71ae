/*
 * Holds the Security QR options on top of BaseQRSettings: error correction level, cell size,
 * version, an encryption key and a separator string. Both constructors set the same defaults for
 * level, version, key and separator. They differ only in the cell size, which is either fixed at 1
 * or derived from a density. GetDefaultData uses the density form. Clone copies every field,
 * including the inherited input mode and data encoding, into a new instance.
 */
using System;
using TELRIVIA.MLV5.Common.Design.Data.Base;

namespace TELRIVIA.MLV5.Common.Design.Data
{
	/// <summary>
	/// Security QR Code 정보를 들고 있는 클래스
	/// </summary>
	[Serializable]
	public class SecurityQRSettings : BaseQRSettings
	{
        public class Const 
        {
            internal const int Density8 = 8;
            internal const int Density12 = 12;
            internal const int Density24 = 24;

            /// <summary>
            /// Both length bounds are 16; no setter in this class checks the key's length.
            /// </summary>
            public struct EncryptionKey
            {
                public const int MinLength = 16;
                public const int ManLength = 16;
                public const string Default = "0000000000000000";
            }

            /// <summary>
            /// The separator is stored as a string, so the constructors turn this char Default into
            /// a one-character string. The length bounds allow zero or one character.
            /// </summary>
            public struct SeparatorSymbol
            {
                public const int MinLength = 0;
                public const int ManLength = 1;
                public const char Default = '|';
            }

            internal struct ErrorCorrectionLevel
            {
                internal const EnumErrorCorrectionLevel Default = EnumErrorCorrectionLevel.L_7;
            }

            public struct CellSize
            {            
                public const int Min = 1;
                public const int Max = 99;
                internal const int Default = 1;
            }

            internal struct Version
            {
                internal const EnumVersion Default = EnumVersion.Auto;
            }
        }	

		#region " Construct, Destruct & Initialize "

		/// <summary>
		/// 생성자
		/// </summary>
		public SecurityQRSettings(): base()
		{            
	        m_eErrorCorrectionLevel = Const.ErrorCorrectionLevel.Default;
            m_eVersion = Const.Version.Default;
            m_nCellSize = Const.CellSize.Default;            
            m_sEncryptionKey = Const.EncryptionKey.Default;
            m_sSeparatorSymbol = Const.SeparatorSymbol.Default.ToString();
		}

        /// <summary>
        /// 생성자
        /// </summary>
        public SecurityQRSettings(double nDensity) :
            base()
        {
            m_eErrorCorrectionLevel = Const.ErrorCorrectionLevel.Default;
            m_eVersion = Const.Version.Default;           
            m_sEncryptionKey = Const.EncryptionKey.Default;
            m_sSeparatorSymbol = Const.SeparatorSymbol.Default.ToString();          

            // The density is a double compared against int constants, so only exactly 8.0, 12.0 or
            // 24.0 match. 8 or 12 gives cell size 2 and 24 gives 4. Anything else, such as 10.5,
            // leaves m_nCellSize at 0 rather than CellSize.Default.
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

		EnumErrorCorrectionLevel m_eErrorCorrectionLevel;
        /// <summary>
		/// QRCode 오류정정 비율 설정
		/// </summary>
		public EnumErrorCorrectionLevel ErrorCorrectionLevel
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

        /// <summary>
        /// Both constructors replace this empty initial value with the key default before any
        /// caller can read it.
        /// </summary>
        string m_sEncryptionKey = String.Empty;
        /// <summary>
		/// EncryptionKey
		/// </summary>
		public string EncryptionKey
		{
			get 
			{
				return m_sEncryptionKey;
			}
			set
			{
				if (value != m_sEncryptionKey)
				{
					m_sEncryptionKey = value;					
					this.NotifyPropertyChanged("EncryptionKey");					
				}
			}
		}

        string m_sSeparatorSymbol;
        /// <summary>
		/// 구분자
		/// </summary>
		public string SeparatorSymbol
		{
			get 
			{
				return m_sSeparatorSymbol;
			}
			set
			{
				if (value != m_sSeparatorSymbol)
				{
					m_sSeparatorSymbol = value;					
					this.NotifyPropertyChanged("SeparatorSymbol");					
				}
			}
		}

		#endregion

        #region " Method "

        /// <summary>
        /// The density is passed unchanged to the density constructor.
        /// </summary>
        public static SecurityQRSettings GetDefaultData(double nDensity)
        {
            return new SecurityQRSettings(nDensity);
        }

        /// <summary>
        /// 객체는 복사(Clone) 합니다.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Starts from the parameterless constructor and overwrites each field directly. The
            // copy raises no notifications and keeps this object's cell size rather than
            // recomputing it.
            SecurityQRSettings newData = new SecurityQRSettings();
            newData.m_eErrorCorrectionLevel = this.ErrorCorrectionLevel;
			newData.m_nCellSize = this.CellSize;
            newData.m_eInputMode = this.InputMode;            
			
			newData.m_eVersion = this.Version;
			newData.m_sEncryptionKey = this.EncryptionKey;
			newData.m_sSeparatorSymbol = this.SeparatorSymbol;
            newData.m_eDataEncoding = this.DataEncoding;
            return newData;
        }

        #endregion
	}
}
