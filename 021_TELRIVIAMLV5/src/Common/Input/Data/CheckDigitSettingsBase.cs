/*
 * Holds the parameters of a check-digit calculation, such as modulus, weight, complement,
 * replacement and repeat, together with a CheckDigitType naming a preset.
 * SetCheckDigitTypeDefaultValue writes the preset parameters for the current type, and
 * SetCheckDigitType works the other way, finding the preset whose parameters equal the current
 * ones. Compare, which ignores CheckDigitType itself, links the two. Clone builds an instance of
 * the runtime type, so subclasses can extend it.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.Data
{
	/// <summary>
	/// チエックデジット設定情報を格納するクラス
	/// </summary>
	[Serializable()]
	public class CheckDigitSettingsBase : MLDataBase
	{
		/// <summary>
		/// プロパティ（CheckDigitType）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private EnumCheckDigitType m_eCheckDigitType;
		public EnumCheckDigitType CheckDigitType
		{
			get { return m_eCheckDigitType; }
			set
			{
				if (value != m_eCheckDigitType)
				{
					m_eCheckDigitType = value;
					NotifyPropertyChanged("CheckDigitType");
				}
			}
		}
		/// <summary>
		/// プロパティ（AddType）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private EnumCheckDigitAddType m_eAddType = EnumCheckDigitAddType.Batch;
		public EnumCheckDigitAddType AddType
		{
			get { return m_eAddType; }
			set
			{
				if (value != m_eAddType)
				{
					m_eAddType = value;
					NotifyPropertyChanged("AddType");
				}
			}
		}
		/// <summary>
		/// プロパティ（Modulus）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private int m_nModulus = 10;
		public int Modulus
		{
			get { return m_nModulus; }
			set
			{
				if (value != m_nModulus)
				{
					m_nModulus = value;
					NotifyPropertyChanged("Modulus");
				}
			}
		}
		/// <summary>
		/// プロパティ（IsComplement）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private bool m_bIsComplement = true;
		public bool IsComplement
		{
			get { return m_bIsComplement; }
			set
			{
				if (value != m_bIsComplement)
				{
					m_bIsComplement = value;
					NotifyPropertyChanged("IsComplement");
				}
			}
		}
		/// <summary>
		/// プロパティ（ReplaceType）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private EnumCheckDigitReplaceType m_eReplaceType;
		public EnumCheckDigitReplaceType ReplaceType
		{
			get { return m_eReplaceType; }
			set
			{
				if (value != m_eReplaceType)
				{
					m_eReplaceType = value;
					NotifyPropertyChanged("ReplaceType");
				}
			}
		}
		/// <summary>
		/// プロパティ（Weight）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private string m_sWeight = "13";
		/// <summary>
		/// The initial field values (Batch, modulus 10, complement on, weight "13", repeat on)
		/// equal the JAN_EAN_MOD10 preset apart from ReplaceType, which starts at its enum default.
		/// </summary>
		public string Weight
		{
			get { return m_sWeight; }
			set
			{
				if (value != m_sWeight)
				{
					m_sWeight = value;
					NotifyPropertyChanged("Weight");
				}
			}
		}
		/// <summary>
		/// プロパティ（IsRepeat）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private bool m_bIsRepeat = true;
		public bool IsRepeat
		{
			get { return m_bIsRepeat; }
			set
			{
				if (value != m_bIsRepeat)
				{
					m_bIsRepeat = value;
					NotifyPropertyChanged("IsRepeat");
				}
			}
		}

		public override object Clone()
		{
		    // Activator.CreateInstance on the runtime type requires a public parameterless
		    // constructor in every subclass and returns that subclass, which lets
		    // CheckDigitSettingsInput cast the result of base.Clone.
		    CheckDigitSettingsBase newData = Activator.CreateInstance(this.GetType()) as CheckDigitSettingsBase;
			newData.CheckDigitType = this.CheckDigitType;
			newData.AddType = this.AddType;
			newData.Modulus = this.Modulus;
			newData.IsComplement = this.IsComplement;
			newData.ReplaceType = this.ReplaceType;
			newData.Weight = this.Weight;
			newData.IsRepeat = this.IsRepeat;

			return newData;
		}

		/// <summary>
		/// Only the listed types are changed; any other value, CUSTOM included, leaves every
		/// parameter as it was.
		/// </summary>
		public void SetCheckDigitTypeDefaultValue()
		{
			switch (this.CheckDigitType)
			{
				// JAN_EAN_MOD10 and UPC_E_MOD10 write identical parameters, which matters for
				// SetCheckDigitType: the parameters alone cannot tell them apart.
				case EnumCheckDigitType.JAN_EAN_MOD10:
					this.AddType = EnumCheckDigitAddType.Batch;
					this.Modulus = 10;
					this.IsComplement = true;
					this.ReplaceType = EnumCheckDigitReplaceType.TenAndElevenToZero;
					this.Weight = "13";
					this.IsRepeat = true;
					break;
				case EnumCheckDigitType.JAN_EAN_MOD11:
					this.AddType = EnumCheckDigitAddType.Batch;
					this.Modulus = 11;
					this.IsComplement = true;
					this.ReplaceType = EnumCheckDigitReplaceType.TenAndElevenToZero;
					this.Weight = "13";
					this.IsRepeat = true;
					break;
				case EnumCheckDigitType.UPC_E_MOD10:
					this.AddType = EnumCheckDigitAddType.Batch;
					this.Modulus = 10;
					this.IsComplement = true;
					this.ReplaceType = EnumCheckDigitReplaceType.TenAndElevenToZero;
					this.Weight = "13";
					this.IsRepeat = true;
					break;
				case EnumCheckDigitType.CODABAR_NW7_MOD16:
					this.AddType = EnumCheckDigitAddType.Batch;
					this.Modulus = 16;
					this.IsComplement = true;
					this.ReplaceType = EnumCheckDigitReplaceType.TenAndElevenToZero;
					this.Weight = "1";
					this.IsRepeat = true;
					break;
				case EnumCheckDigitType.CODABAR_NW7_7DR:
					// The CODABAR_NW7 7 and 9 variants switch to Numeric addition with an empty
					// weight, and differ from each other only in modulus and IsComplement.
					this.AddType = EnumCheckDigitAddType.Numeric;
					this.Modulus = 7;
					this.IsComplement = false;
					this.ReplaceType = EnumCheckDigitReplaceType.TenAndElevenToZero;
					this.Weight = string.Empty;
					this.IsRepeat = true;
					break;
				case EnumCheckDigitType.CODABAR_NW7_7DSR:
					this.AddType = EnumCheckDigitAddType.Numeric;
					this.Modulus = 7;
					this.IsComplement = true;
					this.ReplaceType = EnumCheckDigitReplaceType.TenAndElevenToZero;
					this.Weight = string.Empty;
					this.IsRepeat = true;
					break;
				case EnumCheckDigitType.CODABAR_NW7_9DR:
					this.AddType = EnumCheckDigitAddType.Numeric;
					this.Modulus = 9;
					this.IsComplement = false;
					this.ReplaceType = EnumCheckDigitReplaceType.TenAndElevenToZero;
					this.Weight = string.Empty;
					this.IsRepeat = true;
					break;
				// IsRepeat is assigned in this preset like in every other preset.
				case EnumCheckDigitType.CODABAR_NW7_9DSR:
					this.AddType = EnumCheckDigitAddType.Numeric;
					this.Modulus = 9;
					this.IsComplement = true;
					this.ReplaceType = EnumCheckDigitReplaceType.TenAndElevenToZero;
					this.Weight = string.Empty;
					this.IsRepeat = true;
					break;
				case EnumCheckDigitType.CODE39_MOD43:
					this.AddType = EnumCheckDigitAddType.Batch;
					this.Modulus = 43;
					this.IsComplement = false;
					this.ReplaceType = EnumCheckDigitReplaceType.TenAndElevenToZero;
					this.Weight = "1";
					this.IsRepeat = true;
					break;
				case EnumCheckDigitType.QRParity:
					this.AddType = EnumCheckDigitAddType.Division;
					// QRParity is the one preset using Division, with a modulus of 1.
					this.Modulus = 1;
					this.IsComplement = false;
					this.ReplaceType = EnumCheckDigitReplaceType.TenAndElevenToZero;
					this.Weight = string.Empty;
					this.IsRepeat = true;
					break;
				default:
					break;
			}
		}

		public void SetCheckDigitType(bool CanQRParity)
		{
			// A fresh instance serves as a scratch preset, so writing defaults into it never
			// touches this object.
			CheckDigitSettingsBase sampledata = new CheckDigitSettingsBase();
			sampledata.CheckDigitType = this.CheckDigitType;
			sampledata.SetCheckDigitTypeDefaultValue();
			// Keeps the current type when its own preset still matches; without this, a
			// UPC_E_MOD10 setting would be renamed to whichever of it and JAN_EAN_MOD10 the enum
			// lists first, since both presets are equal.
			if (this.CheckDigitType != EnumCheckDigitType.CUSTOM && this.Compare(this, sampledata))
			{
				return;
			}
			Array arrCheckDigitType = Enum.GetValues(typeof(EnumCheckDigitType));
			// Tries every enum value in declaration order and takes the first preset that matches;
			// QRParity is skipped unless CanQRParity is true.
			for (int cnt = 0; cnt < arrCheckDigitType.Length; cnt++)
			{
				sampledata.CheckDigitType = (EnumCheckDigitType)arrCheckDigitType.GetValue(cnt);

				if (!CanQRParity && sampledata.CheckDigitType == EnumCheckDigitType.QRParity)
				{
					continue;
				}

				sampledata.SetCheckDigitTypeDefaultValue();
				if (this.Compare(this, sampledata))
				{
					this.CheckDigitType = (EnumCheckDigitType)arrCheckDigitType.GetValue(cnt);
					return;
				}
			}
			// No preset matched the parameters, so the type becomes CUSTOM; for example, modulus
			// 10 with weight "31" matches none of the presets above.
			this.CheckDigitType = EnumCheckDigitType.CUSTOM;
		}

		private bool Compare(CheckDigitSettingsBase oSetting1, CheckDigitSettingsBase oSetting2)
		{
			// All six parameters must be equal; CheckDigitType is not compared, and Weight is
			// compared as a string, so "13" and " 13" differ.
			if (oSetting1.AddType == oSetting2.AddType &&
				oSetting1.Modulus == oSetting2.Modulus &&
				oSetting1.IsComplement == oSetting2.IsComplement &&
				oSetting1.ReplaceType == oSetting2.ReplaceType &&
				oSetting1.Weight == oSetting2.Weight &&
				oSetting1.IsRepeat == oSetting2.IsRepeat)
			{
				return true;
			}
			return false;
		}
	}
}
