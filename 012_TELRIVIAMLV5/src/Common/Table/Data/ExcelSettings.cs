/*
 * Settings for reading a table from an Excel file: the file name, the table name, whether the
 * first row holds field names, and the ExcelFieldItem collection linking table fields to columns.
 * Every setter raises PropertyChanged only when the value changes. Clone deep-copies the field
 * collection, so the copy's field links can be edited on their own.
 */
using System;
using System.Windows;


namespace TELRIVIA.MLV5.Common.Table.Data
{
    /// <summary>Excel設定</summary>
    [Serializable]
    public class ExcelSettings : MLDataBase
    {
        #region "Properties"
        /// <summary>ファイル</summary>
        public string FileName
        {
            get { return m_sFileName; }
            set
            {
                if (value != m_sFileName)
                {
                    m_sFileName = value;
                    this.NotifyPropertyChanged("FileName");
                }
            }
        }

        /// <summary>テーブル名</summary>
        public string TableName
        {
            get { return m_sTableName; }
            set
            {
                if (value != m_sTableName)
                {
                    m_sTableName = value;
                    this.NotifyPropertyChanged("TableName");
                }
            }
        }


        /// <summary>フィールド設定</summary>
        public ArrayOfExcelFieldItem ExcelFields
        {
            get { return m_oExcelFields; }
            set
            {
                // Compares references, so only assigning a different collection notifies. Adding
                // or editing items inside the collection does not pass through here.
                if (value != m_oExcelFields)
                {
                    m_oExcelFields = value;
                    this.NotifyPropertyChanged("ExcelFields");
                }
            }
        }

        public bool SetFirstRowDataAsFieldName
        {
            get { return m_bSetFirstRowDataAsFieldName; }
            set
            {
                if (value != m_bSetFirstRowDataAsFieldName)
                {
                    m_bSetFirstRowDataAsFieldName = value;
                    this.NotifyPropertyChanged("SetFirstRowDataAsFieldName");
                }
            }
        }

        #endregion

        #region "Field"
        private string m_sFileName = string.Empty;
        private string m_sTableName = string.Empty;
        /// <summary>
        /// Starts as an empty collection, not the twelve-entry set from
        /// CreateItemsOfTableFieldNumbers, so entries must be added before any GetFieldItem lookup
        /// finds them.
        /// </summary>
        private ArrayOfExcelFieldItem m_oExcelFields = new ArrayOfExcelFieldItem();
        private bool m_bSetFirstRowDataAsFieldName = true;
        #endregion


        #region [ENSURE : MLDataBase/IDataBase]
        /// <summary>複製を作成</summary>
        public override Object Clone()
        {
            // The field collection is cloned item by item, and a null collection stays null
            // instead of becoming empty.
            return new ExcelSettings()
            {
                FileName = this.FileName,
                TableName = this.TableName,
                SetFirstRowDataAsFieldName = this.SetFirstRowDataAsFieldName,
                ExcelFields = (this.ExcelFields == null) ? (null) : (this.ExcelFields.Clone() as ArrayOfExcelFieldItem),
            };
        }
        #endregion
    }
}
