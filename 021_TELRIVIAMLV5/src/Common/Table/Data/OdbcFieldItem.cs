/*
 * Holds one field mapping for the ODBC lookup: a table field number, the column name to read, a
 * maximum length and a SQL data type. Each is a property whose setter raises NotifyPropertyChanged
 * only when the assigned value differs from the stored one. Clone builds a separate instance with
 * the same four values.
 */
using System;
using TELRIVIA.MLV5.Common.Table.Data;


namespace TELRIVIA.MLV5.Common.Table.Data
{
    /// <summary>
    /// データベースフィールド情報
    /// </summary>
    [Serializable()]
    public class OdbcFieldItem : MLDataBase
    {
        #region メンバー

        /// <summary>
        /// 番号
        /// </summary>
        private EnumTableFieldNumber m_eNumber;

        /// <summary>
        /// フィールド名
        /// </summary>
        private string m_sFieldName = string.Empty;

        /// <summary>
        /// 最大長
        /// </summary>
        private int m_nMaxLength;

        /// <summary>
        /// データ型
        /// </summary>
        private EnumSqlDataType m_eSqlDataType;

        #endregion

        #region プロパティ
        
        /// <summary>
        /// 番号
        /// </summary>
        public EnumTableFieldNumber Number
        {
            get
            {
                return this.m_eNumber;
            }
            set
            {
                // The inequality guard means assigning the current value again sends no change
                // notification; only a real change reaches NotifyPropertyChanged.
                if (value != this.m_eNumber)
                {
                    this.m_eNumber = value;
                    this.NotifyPropertyChanged("Number");
                }
            }
        }

        /// <summary>
        /// フィールド名
        /// </summary>
        public string FieldName
        {
            get
            {
                return this.m_sFieldName;
            }
            set
            {
                // Strings compare by value here, so assigning an equal string held in a different
                // instance sends no notification.
                if (value != this.m_sFieldName)
                {
                    this.m_sFieldName = value;
                    this.NotifyPropertyChanged("FieldName");
                }
            }
        }

        /// <summary>
        /// 最大長
        /// </summary>
        public int MaxLength
        {
            get
            {
                return this.m_nMaxLength;
            }
            set
            {
                if (value != this.m_nMaxLength)
                {
                    this.m_nMaxLength = value;
                    this.NotifyPropertyChanged("MaxLength");
                }
            }
        }

        /// <summary>
        /// データ型
        /// </summary>
        public EnumSqlDataType SqlDataType
        {
            get
            {
                return this.m_eSqlDataType;
            }
            set
            {
                if (value != this.m_eSqlDataType)
                {
                    this.m_eSqlDataType = value;
                    this.NotifyPropertyChanged("SqlDataType");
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
            // The copy is filled through the public setters, so the new object raises its own
            // notifications for each value that differs from its defaults; the source object sends
            // none.
            return new OdbcFieldItem()
            {
                FieldName = this.FieldName,
                MaxLength = this.MaxLength,
                Number = this.Number,
                SqlDataType = this.SqlDataType
            };
        }

        #endregion
    }
}
