/*
 * Holds the settings for one print condition and reports each change through
 * NotifyPropertyChanged. Each setter stores a new value and raises a notification named after its
 * property only when the value differs from the current one. Clone builds an independent copy that
 * does not share the VariableNumber instance with the source.
 */
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;

namespace TELRIVIA.MLV5.Common.Design.Data {
	[Serializable]
	public class PrintConditionSettings : MLDataBase {
		/// <summary>
		/// Starting values: the condition data type is Variable, the condition type is Exist and
		/// the condition number is 1. Both string fields start empty, not null.
		/// </summary>
		private EnumCoditionDataType? m_eConditionDataType = new EnumCoditionDataType?(EnumCoditionDataType.Variable);
		private EnumVariableReference m_eVariableReference;
		private VariableNumber m_oVariableNumber = new VariableNumber();
		private EnumConditionType? m_eConditionType = new EnumConditionType?(EnumConditionType.Exist);
		private string m_sGlobalCheckFileName = string.Empty;
		private string m_sCheckTableName = string.Empty;
		private int? m_nConditionNumber = 1;

		public EnumCoditionDataType? ConditionDataType {
			get { return m_eConditionDataType; }
			set {
				// The lifted != on nullable enums counts null against a value as a change, so
				// clearing the property to null also raises the notification.
				if (value != m_eConditionDataType) {
					m_eConditionDataType = value;
					NotifyPropertyChanged("ConditionDataType");
				}
			}
		}

		public EnumVariableReference VariableReference {
			get { return m_eVariableReference; }
			set {
				if (m_eVariableReference != value) {
					m_eVariableReference = value;
					NotifyPropertyChanged("VariableReference");
				}
			}
		}

		public VariableNumber VariableNumber {
			get { return m_oVariableNumber; }
			set {
				if (m_oVariableNumber != value) {
					m_oVariableNumber = value;
					NotifyPropertyChanged("VariableNumber");
				}
			}
		}

		public EnumConditionType? ConditionType {
			get { return m_eConditionType; }
			set {
				if (value != m_eConditionType) {
					m_eConditionType = value;
					NotifyPropertyChanged("ConditionType");
				}
			}
		}

		public string GlobalCheckFileName {
			get { return m_sGlobalCheckFileName; }
			set {
				if (value != m_sGlobalCheckFileName) {
					m_sGlobalCheckFileName = value;
					NotifyPropertyChanged("GlobalCheckFileName");
				}
			}
		}

		public string CheckTableName {
			get { return m_sCheckTableName; }
			set {
				if (value != m_sCheckTableName) {
					m_sCheckTableName = value;
					NotifyPropertyChanged("CheckTableName");
				}
			}
		}

		public int? ConditionNumber {
			get { return m_nConditionNumber; }
			set {
				if (value != m_nConditionNumber) {
					m_nConditionNumber = value;
					NotifyPropertyChanged("ConditionNumber");
				}
			}
		}

		/// <summary>
		/// Clone writes the backing fields directly, so the new object raises no change
		/// notifications. VariableNumber is copied through its own Clone, and a null source value
		/// stays null in the copy.
		/// </summary>
		public override object Clone() {
			PrintConditionSettings result = new PrintConditionSettings();

			result.m_eConditionDataType = ConditionDataType;
			result.m_eVariableReference = VariableReference;
			result.m_eConditionType = ConditionType;
			result.m_sGlobalCheckFileName = GlobalCheckFileName;
			result.m_sCheckTableName = CheckTableName;
			result.m_nConditionNumber = ConditionNumber;
			if (VariableNumber != null) {
				result.m_oVariableNumber = VariableNumber.Clone() as VariableNumber;
			} else {
				result.m_oVariableNumber = null;
			}

			return result;
		}
	}
}
