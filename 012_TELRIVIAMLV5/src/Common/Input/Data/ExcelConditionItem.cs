/*
 * Holds the settings of one comparison condition: the field to test, its type, the relational
 * operator, what the field is compared against, a fixed value and an object ID. Each property
 * setter stores a new value and reports it by name through NotifyPropertyChanged, but skips both
 * steps when the value equals the current one. Clone and Create fill the private fields directly
 * instead of going through the setters, so neither raises change notifications while building the
 * object.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>ExcelConditionItem</summary>
    /// <remarks>2025.04.03</remarks>
    [Serializable]
    public class ExcelConditionItem : MLDataBase
    {        
        /// <summary>
        /// String fields start empty rather than null, but the setters and Create store null as
        /// given, so callers cannot assume a non-null value.
        /// </summary>
        private string m_sFieldName = string.Empty; // 필드명
        private EnumExcelFieldType m_eFieldType = EnumExcelFieldType.Char; // 필드 타입
        /// <summary>
        /// No initializer, so the operator and the compare target start at their enums' zero value
        /// until set.
        /// </summary>
        private EnumRelationalOperator m_eCompareType; // 비교 연산 타입
        private string m_sFixedData = string.Empty; // 고정 데이터
        private string m_sObjectID = string.Empty; // Object ID (추가 Output Data용 ID)
        private EnumExcelCompareTarget m_eCompareTarget; // 비교 대상

        #region Properties

        /// <summary>필드명</summary>
        /// <remarks>2025.04.03</remarks>
        public string FieldName
        {
            get { return m_sFieldName; }
            set
            {
                // String inequality compares by value: assigning "A" when FieldName is already "A"
                // stores nothing and raises no notification, while assigning null over the initial
                // empty string does notify.
                if (value != m_sFieldName)
                {
                    m_sFieldName = value;
                    NotifyPropertyChanged("FieldName");
                }
            }
        }

        /// <summary>필드 타입</summary>
        /// <remarks>2025.04.03</remarks>
        public EnumExcelFieldType FieldType
        {
            get { return m_eFieldType; }
            set
            {
                // Same guard for the enum properties: setting the current value again is a no-op
                // and sends no notification.
                if (value != m_eFieldType)
                {
                    m_eFieldType = value;
                    NotifyPropertyChanged("FieldType");
                }
            }
        }

        /// <summary>비교 연산 타입</summary>
        /// <remarks>2025.04.03</remarks>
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

        /// <summary>비교 대상</summary>
        /// <remarks>2025.04.03</remarks>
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

        /// <summary>고정 데이터</summary>
        /// <remarks>2025.04.03</remarks>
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

        /// <summary>Object ID</summary>
        /// <remarks>2025.04.03</remarks>
        public string ObjectID
        {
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

        #endregion

        #region Public Methods

        /// <summary>Clone</summary>
        /// <remarks>2025.04.03</remarks>
        public override object Clone()
        {
            // Strings are immutable and the enums are value types, so copying these six fields
            // leaves nothing shared that either object could change for the other; assigning
            // fields rather than properties means the new object raises no notifications.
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

        /// <summary>생성</summary>
        /// <remarks>2025.04.03</remarks>
        public static ExcelConditionItem Create(string sFieldName, EnumExcelFieldType eFieldType, 
            EnumRelationalOperator eCompareType, EnumExcelCompareTarget eCompareTarget, string sFixedData, string sObjectID)
        {
            // Arguments are stored without any checks, so null strings or enum values outside the
            // defined members pass straight through.
            return new ExcelConditionItem()
            {
                m_sFieldName = sFieldName,
                m_eFieldType = eFieldType,
                m_eCompareTarget = eCompareTarget,
                m_eCompareType = eCompareType,
                m_sFixedData = sFixedData,
                m_sObjectID = sObjectID
            };
        }

        #endregion
    }
}
