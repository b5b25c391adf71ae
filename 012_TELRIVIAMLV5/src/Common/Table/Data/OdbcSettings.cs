/*
 * Holds the connection and query settings for an ODBC source: data source, user name, password,
 * table name, SQL command, quote text, an Excel flag and the list of column descriptions. Each
 * setter stores a value only when it differs from the current one and then raises a
 * property-change notification named after the property. Clone copies the scalar settings directly
 * and asks the column list to clone itself, keeping a null list null. The nested constants hold
 * the two preset quote strings.
 */
using System;

namespace TELRIVIA.MLV5.Common.Table.Data
{
    [Serializable]
    public class OdbcSettings : MLDataBase
    {
        public static class Const
        {
            /// <summary>
            /// Preset values for QuoteText: a double-quote character, or an opening square bracket
            /// alone; the default QuoteText is an empty string, which matches neither.
            /// </summary>
            public struct QuoteText
            {
                /// <summary>
                /// 引用符""
                /// <see cref="QuoteText"/>
                /// </summary>
                [NonSerialized]
                public const string DoubleQuotes = "\"";

                /// <summary>
                /// 引用符[]
                /// <see cref="QuoteText"/>
                /// </summary>
                [NonSerialized]
                public const string Bracket = "[";
            }
        }


        public OdbcSettings()
        {
        }

        #region private member 

        private string m_sDataSource = string.Empty;
        private string m_sUserName = string.Empty;
        private string m_sPassword = string.Empty;
        private string m_sTableName = string.Empty;
        private string m_sSqlCommand = string.Empty;
        private string m_sQuoteText = string.Empty;
        /// <summary>
        /// A new instance starts with an empty, non-null column list rather than null.
        /// </summary>
        private ArrayOfOdbcFieldItem m_oOdbcFields = new ArrayOfOdbcFieldItem();
        private bool m_bIsExcel;

        #endregion

        public string DataSource
        {
            get { return m_sDataSource; }
            set
            {
                if (value != m_sDataSource)
                {
                    m_sDataSource = value;
                    NotifyPropertyChanged("DataSource");
                }
            }
        }

        public string UserName
        {
            get { return m_sUserName; }
            set
            {
                if (value != m_sUserName)
                {
                    m_sUserName = value;
                    NotifyPropertyChanged("UserName");
                }
            }
        }

        public string Password
        {
            get { return m_sPassword; }
            set
            {
                if (value != m_sPassword)
                {
                    m_sPassword = value;
                    NotifyPropertyChanged("Password");
                }
            }
        }

        public string TableName
        {
            get { return m_sTableName; }
            set
            {
                if (value != m_sTableName)
                {
                    m_sTableName = value;
                    NotifyPropertyChanged("TableName");
                }
            }
        }

        public string SqlCommand
        {
            get { return m_sSqlCommand; }
            set
            {
                if (value != m_sSqlCommand)
                {
                    m_sSqlCommand = value;
                    NotifyPropertyChanged("SqlCommand");
                }
            }
        }

        public string QuoteText
        {
            get { return m_sQuoteText; }
            set
            {
                if (value != m_sQuoteText)
                {
                    m_sQuoteText = value;
                    NotifyPropertyChanged("QuoteText");
                }
            }
        }

        public ArrayOfOdbcFieldItem OdbcFields
        {
            get { return m_oOdbcFields; }
            set
            {
                // This is a reference comparison: adding or editing items in the current list
                // raises nothing, and only assigning a different list object notifies.
                if (value != m_oOdbcFields)
                {
                    m_oOdbcFields = value;
                    NotifyPropertyChanged("OdbcFields");
                }
            }
        }

        public bool IsExcel
        {
            get { return m_bIsExcel; }
            set
            {
                if (value != m_bIsExcel)
                {
                    m_bIsExcel = value;
                    NotifyPropertyChanged("IsExcel");
                }
            }
        }

        public override object Clone()
        {
            // The initializer runs each setter on the new object, so a notification is raised
            // there for every value that differs from the empty or false default.
            var oOdbcSettings = new OdbcSettings()
            {
                DataSource = this.DataSource,
                IsExcel = this.IsExcel,
                Password = this.Password,
                SqlCommand = this.SqlCommand,
                QuoteText = this.QuoteText,
                TableName = this.TableName,
                UserName = this.UserName,
            };
            if (this.OdbcFields != null)
            {
                // How independent the copied list is depends on ArrayOfOdbcFieldItem.Clone; the as
                // cast yields null if that Clone returns an object of another type.
                oOdbcSettings.OdbcFields = (this.OdbcFields.Clone()) as ArrayOfOdbcFieldItem;
            }
            else
            {
                // Needed because the constructor already gives the new instance an empty list;
                // without this a null source would clone to an empty list instead of null.
                oOdbcSettings.OdbcFields = null;
            }
            return oOdbcSettings;
        }
    }
}
