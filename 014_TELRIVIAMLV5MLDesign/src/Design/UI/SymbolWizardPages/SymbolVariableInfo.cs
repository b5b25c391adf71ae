/*
 * Holds the row data for the symbol-variable grid and a collection of those rows. Each row has a
 * target flag, four display strings and the AIInfo it came from. Every setter except AIInfo raises
 * NotifyPropertyChanged, and only when the value actually changes, so the grid refreshes without
 * repeated notifications. The collection's Clone builds a new list from each row's own Clone.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.SymbolWizardPages
{
    /// <summary>シンボル生成時のシンボルバリュー変数情報クラス</summary>
    public class SymbolVariableItem : MLDataBase
	{
		#region メンバ

        /// <summary>
        /// New rows start out targeted, and the strings start empty rather than null, so the grid
        /// and comparisons never see a null default.
        /// </summary>
        private bool m_bIsTarget = true;
		private string m_sAINumber = string.Empty;
		private string m_sClass = string.Empty;
		private string m_sVariableName = string.Empty;
		private string m_sDisplayFormat = string.Empty;

		#endregion

		#region プロパティ

        /// <summary>対象かどうか ($SymbolValue{i}対象/対象外の設定値)</summary>
        public bool IsTarget
        {
            get
            {
                return this.m_bIsTarget;
            }
            set
            {
                // Setting the current value again raises no change notification. The string
                // setters behave the same way, and string != compares by value, so an equal but
                // separate string also raises nothing.
                if (value != this.m_bIsTarget)
                {
                    this.m_bIsTarget = value;
                    this.NotifyPropertyChanged("IsTarget");
                }
            }
        }

		/// <summary>AI番号 ($SymbolValue{i}AI番号の設定値)</summary>
		public string AINumber
		{
			get
			{
                return m_sAINumber;
			}
			set
			{
                if (value != m_sAINumber)
				{
                    m_sAINumber = value;
					NotifyPropertyChanged("AINumber");
				}
			}
		}

		/// <summary>クラス ($SymbolValue{i}クラスの設定値)</summary>
		public string Class
		{
			get
			{
                return m_sClass;
			}
			set
			{
                if (value != m_sClass)
				{
                    m_sClass = value;
					NotifyPropertyChanged("Class");
				}
			}
		}

		/// <summary>変数名 ($SymbolValue{i}変数名の設定値)</summary>
		public string VariableName
		{
			get
			{
                return m_sVariableName;
			}
			set
			{
                if (value != m_sVariableName)
				{
                    m_sVariableName = value;
					NotifyPropertyChanged("VariableName");
				}
			}
		}

		/// <summary>表示形式 ($SymbolValue{i}表示形式の設定値)</summary>
		public string DisplayFormat
		{
			get
			{
                return m_sDisplayFormat;
			}
			set
			{
                if (value != m_sDisplayFormat)
				{
                    m_sDisplayFormat = value;
					NotifyPropertyChanged("DisplayFormat");
				}
			}
		}

        /// <summary>AI情報 ($SymbolValue{i}AI番号の設定値)</summary>
        public AIInfo AIInfo { get; set; }

		#endregion

        #region メソッド

        /// <summary>値のコピーを作成する</summary>
        public override object Clone()
        {
            // Writes the five backing fields directly instead of going through the setters, so
            // building the copy raises no change notifications.
            var oSymbolVariableItem = new SymbolVariableItem();
            oSymbolVariableItem.m_bIsTarget = this.m_bIsTarget;
            oSymbolVariableItem.m_sAINumber = this.m_sAINumber;
            oSymbolVariableItem.m_sClass = this.m_sClass;
            oSymbolVariableItem.m_sVariableName = this.m_sVariableName;
            oSymbolVariableItem.m_sDisplayFormat = this.m_sDisplayFormat;
            return oSymbolVariableItem;
        }

        #endregion
	}

    /// <summary>シンボル生成時のシンボルバリュー変数情報クラスのリスト</summary>
    public class ArrayOfSymbolVariableItem : MLDataCollectionBase<SymbolVariableItem>
    {
        #region メソッド

        /// <summary>値のコピーを作成する</summary>
        public override object Clone()
        {
            // Each row is cloned into a new collection, so changing a row in the copy does not
            // change the matching row in this collection.
            ArrayOfSymbolVariableItem oArrayOfSymbolVariableItem = new ArrayOfSymbolVariableItem();
            foreach (SymbolVariableItem oSymbolVariableItem in this)
            {
                oArrayOfSymbolVariableItem.Add((SymbolVariableItem)oSymbolVariableItem.Clone());
            }
            return oArrayOfSymbolVariableItem;
        }

        #endregion
    }
}
