/*
 * Holds the QR version choice for a GS1 QR code on top of the shared QR model settings. Both
 * constructors start the version at the nested default. The Version setter raises a change
 * notification only when the value actually differs.
 */
namespace TELRIVIA.MLV5.Common.Design.Data
{
	using System;
	using System.Xml.Serialization;
	using TELRIVIA.MLV5.Common.Design.Data.Base;

	[Serializable()]
	public class GS1QRSettings : BaseQRModelSettings
	{
		public class ConstGS1QR
		{	
			public ConstGS1QR()
			{ }

			internal struct Version
			{ 
				internal const EnumVersion Default = EnumVersion.Auto;
			}
		}

		private EnumVersion m_eVersion;

		public GS1QRSettings()
		{
			this.m_eVersion = ConstGS1QR.Version.Default;
		}

		public GS1QRSettings(int nDensity)
			: base(nDensity)
		{
			this.m_eVersion = ConstGS1QR.Version.Default;
		}

		public EnumVersion Version
		{
			get
			{
				return this.m_eVersion;
			}
			set
			{
				if (value != this.m_eVersion)
				{					
					this.m_eVersion = value;

					this.NotifyPropertyChanged("Version");
				}
			}
		}

		public static GS1QRSettings GetDefaultData(int nDensity)
		{
			return new GS1QRSettings(nDensity);
		}

		#region ICloneable

		public override object Clone()
		{
			// Expects the base clone to come back as a GS1QRSettings. The version is then written
			// to the field directly, so the copy raises no change notification.
			GS1QRSettings oObject = base.Clone() as GS1QRSettings;

			oObject.m_eVersion = this.Version;

			return oObject;
		}

		#endregion ICloneable
	}
}
