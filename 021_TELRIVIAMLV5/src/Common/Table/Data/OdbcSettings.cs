/*
 * Holds the connection and query settings for reading replacement values over ODBC: data source,
 * user name, password, a SQL text, a table name, a quoting string, an Excel flag and the list of
 * field mappings. Each property setter stores the value and raises NotifyPropertyChanged only when
 * it differs under the != operator. Table.SearchTableOdbc uses DataSource, UserName and Password
 * to build the connection string. It puts the search value into SqlCommand, names the result table
 * with TableName and picks the output column through OdbcFields. Clone gives a copy whose field
 * list comes from that list's own Clone rather than being shared.
 */
using System;
using TELRIVIA.MLV5.Common.System.IO.FileManagement;


namespace TELRIVIA.MLV5.Common.Table.Data
{
    /// <summary>
    /// ODBC設定
    /// </summary>
    [Serializable()]
    public class OdbcSettings : MLDataBase
    {
        #region 定数

        /// <summary>
        /// 定数の定義
        /// </summary>
        public static class Const
        {
            /// <summary>
            /// 引用符文字列
            /// </summary>
            public struct QuoteText
            {
                /// <summary>
                /// 二重引用符
                /// </summary>
                [NonSerialized]
                public const string DoubleQuotes = "\"";

                /// <summary>
                /// 大括弧【
                /// </summary>
                [NonSerialized]
                public const string Bracket = "[";
            }
        }

        #endregion

        #region メンバー

        /// <summary>
        /// データソース名
        /// </summary>
        private string m_sDataSource = string.Empty;

        /// <summary>
        /// ユーザー名
        /// </summary>
        private string m_sUserName = string.Empty;

        /// <summary>
        /// パスワード
        /// </summary>
        private string m_sPassword = string.Empty;

        /// <summary>
        /// テーブル名
        /// </summary>
        private string m_sTableName = string.Empty;

        /// <summary>
        /// 検索条件指定SQL文
        /// </summary>
        private string m_sSqlCommand = string.Empty;

        /// <summary>
        /// 引用符
        /// </summary>
        private string m_sQuoteText = string.Empty;

        /// <summary>
        /// 項目設定
        /// </summary>
        private ArrayOfOdbcFieldItem m_oOdbcFields = new ArrayOfOdbcFieldItem();

        /// <summary>
        /// エクセルファイル
        /// </summary>
        private bool m_bIsExcel;

        #endregion

        #region プロパティ

        /// <summary>
        /// データソース名
        /// </summary>
        public string DataSource
        {
            get
            {
                return this.m_sDataSource;
            }
            set
            {
                if (value != this.m_sDataSource)
                {
                    this.m_sDataSource = value;
                    this.NotifyPropertyChanged("DataSource");
                }
            }
        }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public string UserName
        {
            get
            {
                return this.m_sUserName;
            }
            set
            {
                if (value != this.m_sUserName)
                {
                    this.m_sUserName = value;
                    this.NotifyPropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// パスワード
        /// </summary>
        public string Password
        {
            get
            {
                return this.m_sPassword;
            }
            set
            {
                if (value != this.m_sPassword)
                {
                    this.m_sPassword = value;
                    this.NotifyPropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// テーブル名
        /// </summary>
        public string TableName
        {
            get
            {
                return this.m_sTableName;
            }
            set
            {
                if (value != this.m_sTableName)
                {
                    this.m_sTableName = value;
                    this.NotifyPropertyChanged("TableName");
                }
            }
        }

        /// <summary>
        /// 検索条件指定SQL文
        /// </summary>
        public string SqlCommand
        {
            get
            {
                return this.m_sSqlCommand;
            }
            set
            {
                // SearchTableOdbc replaces every %1 in this text with the search value after
                // doubling its single quotes. That doubling only keeps the value intact when %1
                // sits inside a quoted literal in the SQL.
                if (value != this.m_sSqlCommand)
                {
                    this.m_sSqlCommand = value;
                    this.NotifyPropertyChanged("SqlCommand");
                }
            }
        }

        /// <summary>
        /// 引用符
        /// </summary>
        public string QuoteText
        {
            get
            {
                return this.m_sQuoteText;
            }
            set
            {
                if (value != this.m_sQuoteText)
                {
                    this.m_sQuoteText = value;
                    this.NotifyPropertyChanged("QuoteText");
                }
            }
        }

        /// <summary>
        /// 項目設定
        /// </summary>
        public ArrayOfOdbcFieldItem OdbcFields
        {
            get
            {
                return this.m_oOdbcFields;
            }
            set
            {
                // A null list is accepted here, and Clone carries a null list over as null.
                if (value != this.m_oOdbcFields)
                {
                    this.m_oOdbcFields = value;
                    this.NotifyPropertyChanged("OdbcFields");
                }
            }
        }

        /// <summary>
        /// エクセルファイル
        /// </summary>
        public bool IsExcel
        {
            get
            {
                return this.m_bIsExcel;
            }
            set
            {
                if (value != this.m_bIsExcel)
                {
                    this.m_bIsExcel = value;
                    this.NotifyPropertyChanged("IsExcel");
                }
            }
        }
        #endregion

        #region パブリックメソッド

        /// <summary>
        /// クローンの作成
        /// </summary>
        /// <returns>作成したクローン</returns>
        public override object Clone()
        {
            // Strings are immutable, so copying their references is enough; only the field list is
            // given its own copy below.
            OdbcSettings odbcSetting = new OdbcSettings()
            {
                DataSource = this.DataSource,
                IsExcel = this.IsExcel,
                Password = this.Password,
                SqlCommand = this.SqlCommand,
                QuoteText = this.QuoteText,
                TableName = this.TableName,
                UserName = this.UserName
            };
            // The list is copied through its own Clone so the two settings objects do not share
            // one list. The as cast gives null if that Clone returns some other type.
            if (this.OdbcFields != null)
            {
                odbcSetting.OdbcFields = this.OdbcFields.Clone() as ArrayOfOdbcFieldItem;
            }
            else
            {
                odbcSetting.OdbcFields = null;
            }

            return odbcSetting;
        }

        #endregion
    }
}
