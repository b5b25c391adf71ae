/*
 * Describes one filter condition: a field name and type, a relational operator, what it compares
 * against, a fixed value and the ID of the item it belongs to. Every setter stores a new value and
 * calls NotifyPropertyChanged only when the value actually changes, so assigning the current value
 * is silent. Clone and the static Create factory write the backing fields directly, so neither
 * raises a notification while building the object.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 条件項目設定
    /// </summary>
    [Serializable]
    public class ExcelConditionItem
        : MLDataBase
    {
        /// <summary>
        /// フィールド名
        /// </summary>
        private string m_sFieldName = string.Empty;

        /// <summary>
        /// フィールド種別
        /// </summary>
        private EnumExcelFieldType m_eFieldType = EnumExcelFieldType.Char;

        /// <summary>
        /// 比較演算子
        /// </summary>
        private EnumRelationalOperator m_eCompareType;

        /// <summary>
        /// 比較対象
        /// </summary>
        private EnumExcelCompareTarget m_eCompareTarget;

        /// <summary>
        /// 固定データ
        /// </summary>
        private string m_sFixedData = string.Empty;

        /// <summary>
        /// 項目ID
        /// </summary>
        private string m_sObjectID = string.Empty;

        /// <summary>
        /// フィールド名
        /// </summary>
        public string FieldName
        {
            get { return m_sFieldName; }
            set
            {
                // Strings are compared by value, so assigning an equal string, even a different
                // instance, neither stores it nor notifies; null is accepted.
                if (value != m_sFieldName)
                {
                    m_sFieldName = value;
                    NotifyPropertyChanged("FieldName");
                }
            }
        }

        /// <summary>
        /// フィールド種別
        /// </summary>
        public EnumExcelFieldType FieldType
        {
            // FieldType starts as Char, while CompareType and CompareTarget have no initializer
            // and start at their enum's zero value.
            get { return m_eFieldType; }
            set
            {
                if (value != m_eFieldType)
                {
                    m_eFieldType = value;
                    NotifyPropertyChanged("FieldType");
                }
            }
        }

        /// <summary>
        /// 比較演算子
        /// </summary>
        public EnumRelationalOperator CompareType
        {
            get { return m_eCompareType; }
            set
            {
                if (value != m_eCompareType)
                {
                    m_eCompareType = value;
                    NotifyPropertyChanged("CompareType");
                }
            }
        }

        /// <summary>
        /// 比較対象
        /// </summary>
        public EnumExcelCompareTarget CompareTarget
        {
            get { return m_eCompareTarget; }
            set
            {
                if (value != m_eCompareTarget)
                {
                    m_eCompareTarget = value;
                    NotifyPropertyChanged("CompareTarget");
                }
            }
        }

        /// <summary>
        /// 固定データ
        /// </summary>
        public string FixedData
        {
            get { return m_sFixedData; }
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
        /// 項目ID
        /// </summary>
        public string ObjectID
        {
            // ObjectID starts as an empty string rather than null, unlike ExcelField.ObjectID.
            get { return m_sObjectID; }
            set
            {
                if (value != m_sObjectID)
                {
                    m_sObjectID = value;
                    NotifyPropertyChanged("ObjectID");
                }
            }
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override object Clone()
        {
            // Copies all six backing fields; the values are strings and enums, so the copy shares
            // nothing mutable with the original.
            return new ExcelConditionItem()
            {
                m_sFieldName = m_sFieldName,
                m_eFieldType = m_eFieldType,
                m_eCompareTarget = m_eCompareTarget,
                m_eCompareType = m_eCompareType,
                m_sFixedData = m_sFixedData,
                m_sObjectID = m_sObjectID
            };
        }

        /// <summary>
        /// Get Item
        /// </summary>
        public static ExcelConditionItem Create(string sFieldName, EnumExcelFieldType eFieldType, EnumRelationalOperator eCompareType, EnumExcelCompareTarget eCompareTarget, string sFixedData, string sObjectID)
        {
            // Writes the fields directly in parameter order, so a null argument leaves a null
            // field and no notification is raised; e.g. Create("Qty", EnumExcelFieldType.Char, op,
            // target, "10", "ID1") gives the same end state as setting those six properties on a
            // new object, without the events.
            return new ExcelConditionItem() { m_sFieldName = sFieldName, m_eFieldType = eFieldType, m_eCompareType = eCompareType, m_eCompareTarget = eCompareTarget, m_sFixedData = sFixedData, m_sObjectID = sObjectID };
        }
    }
}
