/*
 * Describes one column of an ODBC source: its table field number, column name, maximum length and
 * SQL data type. Each setter stores a value only when it differs from the current one and then
 * raises a property-change notification named after the property. Clone builds a new instance
 * holding the same four values; since they are enums, an int and an immutable string, the copy
 * shares no mutable state with the original.
 */
using System;

namespace TELRIVIA.MLV5.Common.Table.Data
{
    [Serializable]
    public class OdbcFieldItem : MLDataBase
    {
        public OdbcFieldItem()
        {
        }

        #region private member 

        private EnumTableFieldNumber m_eNumber;
        private string m_sFieldName = string.Empty;
        private int m_nMaxLength;
        private EnumSqlDataType m_eSqlDataType;
        #endregion

        public EnumTableFieldNumber Number
        {
            get { return m_eNumber; }
            set
            {
                if (value != m_eNumber)
                {
                    m_eNumber = value;
                    NotifyPropertyChanged("Number");
                }
            }
        }

        public string FieldName
        {
            get { return m_sFieldName; }
            set
            {
                // Ordinal comparison, so a change only in letter case still counts as a change.
                if (value != m_sFieldName)
                {
                    m_sFieldName = value;
                    NotifyPropertyChanged("FieldName");
                }
            }
        }

        public int MaxLength
        {
            get { return m_nMaxLength; }
            set
            {
                if (value != m_nMaxLength)
                {
                    m_nMaxLength = value;
                    NotifyPropertyChanged("MaxLength");
                }
            }
        }

        public EnumSqlDataType SqlDataType
        {
            get { return m_eSqlDataType; }
            set
            {
                if (value != m_eSqlDataType)
                {
                    m_eSqlDataType = value;
                    NotifyPropertyChanged("SqlDataType");
                }
            }
        }

        public override object Clone()
        {
            // The initializer runs each setter on the new object, so a notification is raised
            // there for every value that differs from its default.
            OdbcFieldItem oOdbcFieldItem = new OdbcFieldItem()
            {
                FieldName = this.FieldName,
                MaxLength = this.MaxLength,
                Number = this.Number,
                SqlDataType = this.SqlDataType,
            };
            return oOdbcFieldItem;
        }
    }
}
