/*
 * Holds the settings for an RFID tag: EPC and USER data sources (pasted text or a variable), band
 * and IC chip, input format, lock modes, passwords and paper transport. The stored setters save
 * the value and raise change notifications only when it differs. Some setters also announce
 * derived read-only properties so bound views re-read them. Changing ICChip drives the derived
 * state: the enable flags, the tooltip text, IsMonzaR6 and IsDisableUSER. VariableChanged drops
 * local variable links that no longer exist, and Clone builds a separate instance with its own
 * VariableNumber copies.
 */
namespace TELRIVIA.MLV5.Common.Design.Data
{
	using System;
	using System.Xml.Serialization;
	using TELRIVIA.MLV5.Common.Variable;
	using TELRIVIA.MLV5.Common.Variable.Data;
	using TELRIVIA.MLV5.Common.Log;

	[Serializable()]
	public class UHFSettings : MLDataBase
	{
		/// <summary>
		/// Nested constants supply constructor defaults. Password also carries a length bound of 8
		/// for both MinLength and ManLength.
		/// </summary>
		public class Const
		{
			public Const() { }

			internal struct IsRemoveTrailingSpaces
			{
				internal const bool Default = true;
			}

			public struct Password
			{
				public const int MinLength = 8;
				public const int ManLength = 8;
				public const string Default = "00000000";
			}
		}

		/// <summary>
		/// The EPC and USER areas each keep a parallel trio of pasted text, reference kind and
		/// VariableNumber.
		/// </summary>
		private EnumDataType m_eDataTypeUHF;
		private EnumCommunicationBand m_eCommunicationBand;
		private EnumICChip m_eICChip;
		private string m_sPasteDataEPC;
		private string m_sPasteDataUSER;
		private EnumVariableReference m_eVariableReferenceEPC;
		private VariableNumber m_oVariableNumberEPC;

		private EnumVariableReference m_eVariableReferenceUSER;
		private VariableNumber m_oVariableNumberUSER;

		private bool m_bIsRemoveTrailingSpaces;
		private EnumInputFormat m_eInputFormat;
		private int m_nUserStartBlock;
		private bool m_bICTagDataProtection;
		private EnumDataProtectionLock m_eDataProtectionLockEPC;
		private EnumDataProtectionLock m_eDataProtectionLockUSER;
		private string m_sAccessPassword;
		private EnumDataProtectionLock m_eDataProtectionLock;
		private bool m_bICTagDisablePassword;
		private string m_sKillPassword;
		private EnumKillCodeLock m_eKillCodeLock;


		private bool m_bDisablePaperTransport;
		/// <summary>
		/// The tooltip, IsMonzaR6 and IsDisableUSER fields are derived from ICChip in its setter,
		/// and their properties are XmlIgnore, so they are not written to XML.
		/// </summary>
		private string m_sDisableTooltip;

		private bool m_bIsMonzaR6;
		private bool m_bIsDisableUSER;

		/// <summary>
		/// Fields are assigned directly, so construction fires no notifications. Both
		/// VariableNumber objects are created here, so a new instance never returns null from their
		/// getters.
		/// </summary>
		public UHFSettings()
		{
			m_eDataTypeUHF = EnumDataType.Paste;
			m_sPasteDataEPC = string.Empty;

			m_eVariableReferenceEPC = EnumVariableReference.Local;
			m_oVariableNumberEPC = new VariableNumber();

			m_sPasteDataUSER = string.Empty;
			m_eVariableReferenceUSER = EnumVariableReference.Local;
			m_oVariableNumberUSER = new VariableNumber();
		
			m_eCommunicationBand = EnumCommunicationBand.UHF;
			m_eICChip = EnumICChip.None;
			
			m_bIsRemoveTrailingSpaces = Const.IsRemoveTrailingSpaces.Default;
			m_eInputFormat = EnumInputFormat.ASCII;
			m_nUserStartBlock = 0;
			m_bICTagDataProtection = false;

			m_eDataProtectionLockEPC = EnumDataProtectionLock.Mask;
			m_eDataProtectionLockUSER = EnumDataProtectionLock.Mask;


			m_sAccessPassword = Const.Password.Default;
			m_eDataProtectionLock = EnumDataProtectionLock.Mask;
			m_bICTagDisablePassword = false;
			m_sKillPassword = Const.Password.Default;
			m_eKillCodeLock = EnumKillCodeLock.PasswordLock;

			m_bDisablePaperTransport = false;
			m_sDisableTooltip = string.Empty;

			m_bIsMonzaR6 = false;

			m_bIsDisableUSER = false;
		}

		public EnumDataType DataTypeUHF
		{
			get
			{
				return this.m_eDataTypeUHF;
			}
			set
			{
				// A same-value assignment returns without notifying. Every stored setter in this
				// class follows this compare-then-notify pattern.
				if (value != this.m_eDataTypeUHF)
				{
					this.m_eDataTypeUHF = value;

					this.NotifyPropertyChanged("DataTypeUHF");
				}
			}
		}

		public string PasteDataEPC
		{
			get
			{
				return this.m_sPasteDataEPC;
			}
			set
			{
				// String != compares content, so assigning an equal string raises nothing.
				if (value != this.m_sPasteDataEPC)
				{					
					this.m_sPasteDataEPC = value;

					this.NotifyPropertyChanged("PasteDataEPC");
				}
			}
		}

		public EnumVariableReference VariableReferenceEPC
		{
			get
			{
				return this.m_eVariableReferenceEPC;
			}
			set
			{
				if (value != this.m_eVariableReferenceEPC)
				{					
					this.m_eVariableReferenceEPC = value;

					this.NotifyPropertyChanged("VariableReferenceEPC");
				}
			}
		}

		public VariableNumber VariableNumberEPC
		{
			get
			{
				return this.m_oVariableNumberEPC;
			}
			set
			{
				// The name is derived from the number, so VariableNameEPC is announced too.
				// Changing Number inside the same object does not pass through here, which is why
				// VariableChanged notifies explicitly.
				if (value != this.m_oVariableNumberEPC)
				{
					this.m_oVariableNumberEPC = value;

					this.NotifyPropertyChanged("VariableNumberEPC");
					this.NotifyPropertyChanged("VariableNameEPC");
				}
			}
		}

		public string PasteDataUSER
		{
			get
			{
				return this.m_sPasteDataUSER;
			}
			set
			{
				if (value != this.m_sPasteDataUSER)
				{
					this.m_sPasteDataUSER = value;

					this.NotifyPropertyChanged("PasteDataUSER");
				}
			}
		}

		public EnumVariableReference VariableReferenceUSER
		{
			get
			{
				return this.m_eVariableReferenceUSER;
			}
			set
			{
				if (value != this.m_eVariableReferenceUSER)
				{
					this.m_eVariableReferenceUSER = value;

					this.NotifyPropertyChanged("VariableReferenceUSER");
				}
			}
		}

		public VariableNumber VariableNumberUSER
		{
			get
			{
				return this.m_oVariableNumberUSER;
			}
			set
			{
				if (value != this.m_oVariableNumberUSER)
				{
					this.m_oVariableNumberUSER = value;

					this.NotifyPropertyChanged("VariableNumberUSER");
					this.NotifyPropertyChanged("VariableNameUSER");
				}
			}
		}

		/// <summary>
		/// Looked up through Manager.Variable on every read and excluded from XML, so no name is
		/// ever stored alongside the number.
		/// </summary>
		[XmlIgnore]
		public string VariableNameEPC
		{
			get
			{
				string sEPC;
				Manager.Variable.GetVariableName(this.VariableNumberEPC, out sEPC);
				return sEPC;
			}
		}

		[XmlIgnore]
		public string VariableNameUSER
		{
			get
			{
				string sUSER;
				Manager.Variable.GetVariableName(this.VariableNumberUSER, out sUSER);
				return sUSER;
			}
		}

		public EnumCommunicationBand CommunicationBand
		{
			get
			{
				return this.m_eCommunicationBand;
			}
			set
			{
				if (value != this.m_eCommunicationBand)
				{
					this.m_eCommunicationBand = value;

					this.NotifyPropertyChanged("CommunicationBand");
				}
			}
		}

		public EnumICChip ICChip
		{
			get
			{
				return this.m_eICChip;
			}
			set
			{
				if (value != this.m_eICChip)
				{
					// The field is stored before the derived updates below, because the tooltip
					// text and IsEnableUSER both read the new ICChip.
					this.m_eICChip = value;

					this.NotifyPropertyChanged("ICChip");
					this.NotifyPropertyChanged("IsEnableEPC");
					this.NotifyPropertyChanged("IsEnableUSER");

					// The chip name passed here serves only as the change test; the DisableTooltip
					// setter builds the actual text itself.
					this.DisableTooltip = this.m_eICChip.ToString();
					this.IsMonzaR6 = (this.m_eICChip == EnumICChip.MonzaR6);

					// Example: switching from None to any chip other than None or M750 makes
					// IsEnableUSER false, so IsDisableUSER becomes true.
					this.IsDisableUSER = (this.IsEnableUSER == false);
				}
			}
		}

		public bool IsRemoveTrailingSpaces
		{
			get
			{
				return this.m_bIsRemoveTrailingSpaces;
			}
			set
			{
				if (value != this.m_bIsRemoveTrailingSpaces)
				{					
					this.m_bIsRemoveTrailingSpaces = value;

					this.NotifyPropertyChanged("IsRemoveTrailingSpaces");
				}
			}
		}

		public EnumInputFormat InputFormat
		{
			get
			{
				return this.m_eInputFormat;
			}
			set
			{
				if (value != this.m_eInputFormat)
				{
					this.m_eInputFormat = value;

					this.NotifyPropertyChanged("InputFormat");
				}
			}
		}

		public int UserStartBlock
		{
			get
			{
				return this.m_nUserStartBlock;
			}
			set
			{
				if (value != this.m_nUserStartBlock)
				{
					this.m_nUserStartBlock = value;

					this.NotifyPropertyChanged("UserStartBlock");
				}
			}
		}

		public bool ICTagDataProtection
		{
			get
			{
				return this.m_bICTagDataProtection;
			}
			set
			{
				if (value != this.m_bICTagDataProtection)
				{					
					this.m_bICTagDataProtection = value;

					this.NotifyPropertyChanged("ICTagDataProtection");
					// IsEnableAccessPassword is not stored, so this setter and both lock setters
					// announce it to make bound controls re-read it.
					this.NotifyPropertyChanged("IsEnableAccessPassword");
				}
			}
		}

		public EnumDataProtectionLock DataProtectionLockEPC
		{
			get
			{
				return this.m_eDataProtectionLockEPC;
			}
			set
			{
				if (value != this.m_eDataProtectionLockEPC)
				{					
					this.m_eDataProtectionLockEPC = value;

					this.NotifyPropertyChanged("DataProtectionLockEPC");
					this.NotifyPropertyChanged("IsEnableAccessPassword");
				}
			}
		}

		public EnumDataProtectionLock DataProtectionLockUSER
		{
			get
			{
				return this.m_eDataProtectionLockUSER;
			}
			set
			{
				if (value != this.m_eDataProtectionLockUSER)
				{					
					this.m_eDataProtectionLockUSER = value;

					this.NotifyPropertyChanged("DataProtectionLockUSER");
					this.NotifyPropertyChanged("IsEnableAccessPassword");
				}
			}
		}

		public string AccessPassword
		{
			get
			{
				return this.m_sAccessPassword;
			}
			set
			{
				if (value != this.m_sAccessPassword)
				{					
					this.m_sAccessPassword = value;

					this.NotifyPropertyChanged("AccessPassword");
				}
			}
		}

		public EnumDataProtectionLock DataProtectionLock
		{
			get
			{
				return this.m_eDataProtectionLock;
			}
			set
			{
				if (value != this.m_eDataProtectionLock)
				{					
					this.m_eDataProtectionLock = value;

					this.NotifyPropertyChanged("DataProtectionLock");
				}
			}
		}

		public bool ICTagDisablePassword
		{
			get
			{
				return this.m_bICTagDisablePassword;
			}
			set
			{
				if (value != this.m_bICTagDisablePassword)
				{					
					this.m_bICTagDisablePassword = value;

					this.NotifyPropertyChanged("ICTagDisablePassword");
				}
			}
		}

		public string KillPassword
		{
			get
			{
				return this.m_sKillPassword;
			}
			set
			{
				if (value != this.m_sKillPassword)
				{					
					this.m_sKillPassword = value;

					this.NotifyPropertyChanged("KillPassword");
				}
			}
		}

		public EnumKillCodeLock KillCodeLock
		{
			get
			{
				return this.m_eKillCodeLock;
			}
			set
			{
				if (value != this.m_eKillCodeLock)
				{					
					this.m_eKillCodeLock = value;

					this.NotifyPropertyChanged("KillCodeLock");
				}
			}
		}

		public bool DisablePaperTransport
		{
			get
			{
				return this.m_bDisablePaperTransport;
			}
			set
			{
				if (value != this.m_bDisablePaperTransport)
				{					
					this.m_bDisablePaperTransport = value;

					this.NotifyPropertyChanged("DisablePaperTransport");
				}
			}
		}

		/// <summary>
		/// True when either the EPC or the USER lock is PasswordLock. For example, EPC Mask with
		/// USER PasswordLock gives true, and both Mask gives false.
		/// </summary>
		[XmlIgnore]
		public bool IsEnableAccessPassword
		{
			get
			{
				bool bIsEnable = false;
				if (this.DataProtectionLockEPC == EnumDataProtectionLock.PasswordLock || this.DataProtectionLockUSER == EnumDataProtectionLock.PasswordLock)
				{
					bIsEnable = true;
				}
				return bIsEnable;
			}
		}

		[XmlIgnore]
		public string DisableTooltip
		{
			get
			{
				return this.m_sDisableTooltip;
			}
			set
			{
				if (value != this.m_sDisableTooltip)
				{
					// Without Manager.Design nothing changes and the old text stays. The stored
					// text is the base string for Tooltip.NotSupportRFIDFunction with the current
					// chip name, not the incoming value.
					if (Manager.Design != null)
					{					
						this.m_sDisableTooltip = Manager.Design.GetBaseString("Tooltip.NotSupportRFIDFunction", this.ICChip.ToString());

						this.NotifyPropertyChanged("DisableTooltip");
					}
				}
			}
		}

		[XmlIgnore]
		public bool IsMonzaR6
		{
			get
			{
				return this.m_bIsMonzaR6;
			}
			set
			{
				if (value != this.m_bIsMonzaR6)
				{					
					this.m_bIsMonzaR6 = value;

					this.NotifyPropertyChanged("IsMonzaR6");
				}
			}
		}

		[XmlIgnore]
		public bool IsDisableUSER
		{
			get
			{
				return this.m_bIsDisableUSER;
			}
			set
			{
				if (value != this.m_bIsDisableUSER)
				{					
					this.m_bIsDisableUSER = value;

					this.NotifyPropertyChanged("IsDisableUSER");
				}
			}
		}

		[XmlIgnore]
		public bool IsEnableEPC
		{
			get
			{
				bool bIsUserData = false;
				// Enabled when the chip's underlying enum value is 0 to 3 inclusive: a value of 2
				// gives true, while 4 or -1 give false. Reordering EnumICChip members changes this
				// result.
				int nICChip = (int)this.ICChip;
				if (nICChip >= 0 && nICChip <= 3)
				{
					bIsUserData = true;
				}
				return bIsUserData;
			}
		}

		[XmlIgnore]
		public bool IsEnableUSER
		{
			get
			{
				bool bIsUserData = false;
				// Only None and M750 allow USER data; every other chip gives false.
				switch (this.ICChip)
				{
					case EnumICChip.None:
					case EnumICChip.M750:
						bIsUserData = true;
						break;
				}
				return bIsUserData;
			}
		}

		/// <summary>
		/// Reconciles the variable links after the variable set changes. A local EPC or USER
		/// reference whose variable no longer exists is reset by setting Number to 0 on the
		/// existing object. Because that bypasses the setters, all variable-related properties and
		/// DataString are announced afterwards, whether or not anything was reset.
		/// </summary>
		public void VariableChanged()
		{
			// Only Local references are checked; other reference kinds are left as they are.
			if (this.VariableReferenceEPC == EnumVariableReference.Local)
			{
				if (Manager.Variable.HasVariable(this.VariableNumberEPC) == false)
				{
					this.VariableNumberEPC.Number = 0;
				}
			}

			if (this.VariableReferenceUSER == EnumVariableReference.Local)
			{
				if (Manager.Variable.HasVariable(this.VariableNumberUSER) == false)
				{
					this.VariableNumberUSER.Number = 0;
				}
			}

			this.NotifyPropertyChanged("VariableNumberEPC");
			this.NotifyPropertyChanged("VariableNameEPC");
			this.NotifyPropertyChanged("VariableReferenceEPC");

			this.NotifyPropertyChanged("VariableNumberUSER");
			this.NotifyPropertyChanged("VariableNameUSER");
			this.NotifyPropertyChanged("VariableReferenceUSER");
			
			this.NotifyPropertyChanged("DataString");
		}

		#region ICloneable

		/// <summary>
		/// Starts from a fresh default instance and copies every setting across.
		/// </summary>
		public override object Clone()
		{
			UHFSettings oObject = new UHFSettings();

			oObject.m_eDataTypeUHF = this.DataTypeUHF;

			// Setters used on the new object raise notifications only on the clone; fields
			// assigned directly raise none.
			oObject.PasteDataEPC = this.PasteDataEPC;

			oObject.PasteDataUSER = this.PasteDataUSER;

			oObject.VariableReferenceEPC = this.VariableReferenceEPC;
			// The VariableNumber is cloned so edits to one copy do not reach the other, and a null
			// source stays null.
			if (this.VariableNumberEPC != null)
			{
				oObject.m_oVariableNumberEPC = this.VariableNumberEPC.Clone() as VariableNumber;
			}
			else
			{
				oObject.m_oVariableNumberEPC = null;
			}

			oObject.VariableReferenceUSER = this.VariableReferenceUSER;
			if (this.VariableNumberUSER != null)
			{
				oObject.m_oVariableNumberUSER = this.VariableNumberUSER.Clone() as VariableNumber;
			}
			else
			{
				oObject.m_oVariableNumberUSER = null;
			}

			oObject.CommunicationBand = this.CommunicationBand;
			// ICChip goes through its setter, which rederives the tooltip, IsMonzaR6 and
			// IsDisableUSER. The direct field copies below then overwrite those with the source's
			// values, so this order must be kept.
			oObject.ICChip = this.ICChip;

			oObject.IsRemoveTrailingSpaces = this.IsRemoveTrailingSpaces;
			oObject.InputFormat = this.InputFormat;
			oObject.m_nUserStartBlock = this.UserStartBlock;
			oObject.m_bICTagDataProtection = this.ICTagDataProtection;

			oObject.m_eDataProtectionLockEPC = this.DataProtectionLockEPC;
			oObject.m_eDataProtectionLockUSER = this.DataProtectionLockUSER;

			oObject.m_sAccessPassword = this.AccessPassword;
			oObject.m_eDataProtectionLock = this.DataProtectionLock;

			oObject.m_bICTagDisablePassword = this.ICTagDisablePassword;

			oObject.m_sKillPassword = this.KillPassword;
			oObject.m_eKillCodeLock = this.KillCodeLock;

			oObject.m_bDisablePaperTransport = this.DisablePaperTransport;
			// The tooltip is copied as the source's finished text rather than rebuilt, so the
			// clone matches even when Manager.Design is unavailable.
			oObject.m_sDisableTooltip = this.DisableTooltip;
			oObject.m_bIsMonzaR6 = this.IsMonzaR6;

			oObject.m_bIsDisableUSER = this.IsDisableUSER;

			return oObject;
		}

		#endregion ICloneable
	}
}
