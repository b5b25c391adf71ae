/*
 * Maps an item's object ID to a spreadsheet field name; setters notify only on an actual change,
 * while Clone and Create write the fields directly without notifying.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// Excel項目設定
    /// </summary>
    [Serializable]
    public class ExcelField
        : MLDataBase
    {
        /// <summary>
        /// 項目ID　
        /// </summary>
        private string m_sObjectID;

        /// <summary>
        /// フィールド名
        /// </summary>
        private string m_sFieldName = string.Empty;

        /// <summary>
        /// 項目ID
        /// </summary>
        public string ObjectID
        {
            // ObjectID has no initializer, so a new ExcelField starts with a null ID while
            // FieldName starts empty.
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
        /// フィールド名
        /// </summary>
        public string FieldName
        {
            get { return m_sFieldName; }
            set
            {
                if (value != m_sFieldName)
                {
                    m_sFieldName = value;
                    NotifyPropertyChanged("FieldName");
                }
            }
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override object Clone()
        {
            // Both fields are strings, so this field-by-field copy is enough to make the clone
            // independent.
            return new ExcelField() { m_sObjectID = this.m_sObjectID, m_sFieldName = this.m_sFieldName };
        }

        /// <summary>
        /// Create
        /// </summary>
        public static ExcelField Create(string sObjectID, string sFieldName)
        {
            // Create("ID1", "Qty") gives ObjectID "ID1" and FieldName "Qty"; the parameter order
            // is ID first, name second.
            return new ExcelField() { m_sObjectID = sObjectID, m_sFieldName = sFieldName };
        }
    }
}
