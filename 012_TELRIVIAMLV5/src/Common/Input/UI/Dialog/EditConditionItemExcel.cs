/*
 * Holds one editable extraction-condition row with seven values. Each property setter stores a new
 * value and calls NotifyPropertyChanged with the property's name, but only when the value really
 * changes. Clone writes the fields directly and produces an independent copy. The grid's template
 * selector reads CompareTarget to choose the editor for the compare-data cell.
 */
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    public class EditConditionItemExcel : MLDataBase
    {
        #region Field

        private string m_sFieldName = string.Empty;
        /// <summary>
        /// A new row starts as a Char field with an empty name.
        /// </summary>
        private EnumExcelFieldType m_eFieldType = EnumExcelFieldType.Char;
        /// <summary>
        /// This field has no initializer, so it starts at the enum member whose value is 0.
        /// </summary>
        private EnumRelationalOperator m_eCompareType;
        /// <summary>
        /// A new row starts as Fixed, so its compare-data cell gets the txtFixedData editor until
        /// the target is changed to Input.
        /// </summary>
        private EnumExcelCompareTarget m_eCompareTarget = EnumExcelCompareTarget.Fixed;
        private string m_sFixedData = string.Empty;
        private string m_sObjectID = string.Empty;
        private string m_sItemName = string.Empty;

        #endregion

        #region Property

        public string FieldName
        {
            get
            {
                return m_sFieldName;
            }
            set
            {
                // Strings are compared by value. Setting the same text again raises no
                // notification, while changing "A" to "B" raises one.
                if (value != m_sFieldName)
                {
                    m_sFieldName = value;

                    NotifyPropertyChanged("FieldName");
                }
            }
        }

        public EnumExcelFieldType FieldType
        {
            get
            {
                return m_eFieldType;
            }
            set
            {
                if (value != m_eFieldType)
                {
                    m_eFieldType = value;

                    NotifyPropertyChanged("FieldType");
                }
            }
        }

        public EnumRelationalOperator CompareType
        {
            get
            {
                return m_eCompareType;
            }
            set
            {
                if (value != m_eCompareType)
                {
                    m_eCompareType = value;

                    NotifyPropertyChanged("CompareType");
                }
            }
        }

        public EnumExcelCompareTarget CompareTarget
        {
            get
            {
                return m_eCompareTarget;
            }
            set
            {
                if (value != m_eCompareTarget)
                {
                    m_eCompareTarget = value;

                    NotifyPropertyChanged("CompareTarget");
                }
            }
        }

        public string FixedData
        {
            get
            {
                return m_sFixedData;
            }
            set
            {
                if (value != m_sFixedData)
                {
                    m_sFixedData = value;

                    NotifyPropertyChanged("FixedData");
                }
            }
        }

        /// <summary>
        /// ContainsObjectID checks this value only on rows whose target is Input.
        /// </summary>
        public string ObjectID
        {
            get
            {
                return m_sObjectID;
            }
            set
            {
                if (value != m_sObjectID)
                {
                    m_sObjectID = value;

                    NotifyPropertyChanged("ObjectID");
                }
            }
        }

        public string ItemName
        {
            get
            {
                return m_sItemName;
            }
            set
            {
                if (value != m_sItemName)
                {
                    m_sItemName = value;

                    NotifyPropertyChanged("ItemName");
                }
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// The initializer sets private fields, not properties, so building the copy calls
        /// NotifyPropertyChanged zero times. All seven fields are copied.
        /// </summary>
        public override object Clone()
        {
            return new EditConditionItemExcel()
            {
                m_sFieldName = this.m_sFieldName,
                m_eFieldType = this.m_eFieldType,
                m_eCompareType = this.m_eCompareType,
                m_eCompareTarget = this.m_eCompareTarget,
                m_sFixedData = this.m_sFixedData,
                m_sObjectID = this.m_sObjectID,
                m_sItemName = this.m_sItemName,
            };
        }

        #endregion
    }
}
