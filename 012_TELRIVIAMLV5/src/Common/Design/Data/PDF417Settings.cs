/*
 * Holds the PDF417 options: module width and pitch, security level, data codeword count and line
 * count with an automatic flag for each count, and a truncation flag. The constructor fills every
 * field from the matching Const default. Each setter raises a change notification only on an
 * actual change, and Clone copies all eight fields into a new instance.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
	/// <summary>
	/// PDF417 정보를 들고 있는 클래스
	/// </summary>
	[Serializable]
	public class PDF417Settings : MLDataBase
	{
		public class Const
		{
			public struct MinModuleWidth
			{
				public const int Min = 1;
				public const int Max = 9;
				internal const int Default = 1;
			}

			public struct MinModulePitch
			{
				public const int Min = 1;
				public const int Max = 24;
				internal const int Default = 1;
			}

			public struct SecurityLevel
			{
				public const int Min = 0;
				public const int Max = 8;
				internal const int Default = 0;
			}

			/// <summary>
			/// Both automatic flags default to true and truncation defaults to false. Nothing in
			/// this class ties a flag to its count, so DataCodeWord and SymbolLineCount keep their
			/// values whatever the flags hold.
			/// </summary>
			public struct IsAutoDataCodeWord
			{
				internal const bool Default = true;
			}

			public struct DataCodeWord
			{
				public const int Min = 1;
				public const int Max = 30;
				internal const int Default = 1;
			}

			public struct IsAutoSymbolLineCount
			{
				internal const bool Default = true;
			}

            public struct IsTruncationPrint
			{
				internal const bool Default = false;
			}

			public struct SymbolLineCount
			{
				public const int Min = 3;
				public const int Max = 90;
				internal const int Default = 3;
			}
		}

		#region " Construct, Destruct & Initialize "

		public PDF417Settings()
		{
			m_nMinModuleWidth = Const.MinModuleWidth.Default;
			m_nMinModulePitch = Const.MinModulePitch.Default;
			m_nSecurityLevel = Const.SecurityLevel.Default;
			m_bIsAutoDataCodeWord = Const.IsAutoDataCodeWord.Default;
			m_nDataCodeWord = Const.DataCodeWord.Default;
			m_bIsAutoSymbolLineCount = Const.IsAutoSymbolLineCount.Default;
			m_nSymbolLineCount = Const.SymbolLineCount.Default;
			m_bIsTruncationPrint = Const.IsTruncationPrint.Default;			
		}

		#endregion

		#region " Property "

		private int m_nMinModuleWidth;
		public int MinModuleWidth
		{
			get => m_nMinModuleWidth;
			set
			{
				if (value != m_nMinModuleWidth)
				{
					m_nMinModuleWidth = value;					
					NotifyPropertyChanged("MinModuleWidth");					
				}
			}
		}

		private int m_nMinModulePitch;
		public int MinModulePitch
		{
			get =>m_nMinModulePitch;
			set
			{
				if (value != m_nMinModulePitch)
				{
					m_nMinModulePitch = value;					
					NotifyPropertyChanged("MinModulePitch");					
				}
			}
		}

		private int m_nSecurityLevel;
		public int SecurityLevel
		{
			get =>m_nSecurityLevel;
			set
			{
				if (value != m_nSecurityLevel)
				{
					m_nSecurityLevel = value;					
					NotifyPropertyChanged("SecurityLevel");					
				}
			}
		}

		private bool m_bIsAutoDataCodeWord;
		public bool IsAutoDataCodeWord
		{
			get =>m_bIsAutoDataCodeWord;
			set
			{
				if (value != m_bIsAutoDataCodeWord)
				{
					m_bIsAutoDataCodeWord = value;					
					NotifyPropertyChanged("IsAutoDataCodeWord");					
				}
			}
		}

		private int m_nDataCodeWord;
		public int DataCodeWord
		{
			get =>m_nDataCodeWord;
			set
			{
				if (value != m_nDataCodeWord)
				{
					m_nDataCodeWord = value;					
					NotifyPropertyChanged("DataCodeWord");					
				}
			}
		}

		private bool m_bIsAutoSymbolLineCount;
		public bool IsAutoSymbolLineCount
		{
			get =>m_bIsAutoSymbolLineCount;
			set
			{
				if (value != m_bIsAutoSymbolLineCount)
				{
					m_bIsAutoSymbolLineCount = value;					
					NotifyPropertyChanged("IsAutoSymbolLineCount");					
				}
			}
		}

		private int m_nSymbolLineCount;
		public int SymbolLineCount
		{
			get =>m_nSymbolLineCount;
			set
			{
				if (value != m_nSymbolLineCount)
				{
					m_nSymbolLineCount = value;					
					NotifyPropertyChanged("SymbolLineCount");					
				}
			}
		}

		private bool m_bIsTruncationPrint;
		public bool IsTruncationPrint
		{
			get =>m_bIsTruncationPrint;
			set
			{
				if (value != m_bIsTruncationPrint)
				{
					m_bIsTruncationPrint = value;
					// nameof produces the same string, "IsTruncationPrint", that the other setters
					// spell out by hand, and it follows the property if it is renamed.
					NotifyPropertyChanged(nameof(IsTruncationPrint));
				}
			}
		}
		#endregion

		public static PDF417Settings GetDefaultData()
		{
			// Returns a new instance on each call, so callers never share the default object.
			return new PDF417Settings();
		}

		public override object Clone()
		{
			// Copies through the backing fields, so the new object raises no change notifications
			// while it is filled in.
			PDF417Settings newData = new PDF417Settings();
			newData.m_nMinModuleWidth = this.MinModuleWidth;
			newData.m_nMinModulePitch = this.MinModulePitch;
			newData.m_nSecurityLevel = this.SecurityLevel;
			newData.m_bIsAutoDataCodeWord = this.IsAutoDataCodeWord;
			newData.m_nDataCodeWord = this.DataCodeWord;
			newData.m_bIsAutoSymbolLineCount = this.IsAutoSymbolLineCount;
			newData.m_nSymbolLineCount = this.SymbolLineCount;
			newData.m_bIsTruncationPrint = this.IsTruncationPrint;
			return newData;
		}
	}

}
