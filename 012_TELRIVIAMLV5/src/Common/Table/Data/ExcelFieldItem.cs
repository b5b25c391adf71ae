/*
 * Data item that pairs a table field number with the name of the Excel column that supplies it.
 * Each setter raises PropertyChanged only on a real change, and Clone returns a new item with both
 * values copied.
 */
using System;

namespace TELRIVIA.MLV5.Common.Table.Data
{
    /// <summary>Excel項目情報</summary>
    [Serializable]
    public class ExcelFieldItem : MLDataBase
    {
        #region "Fields"
        private EnumTableFieldNumber m_eNumber;
        #endregion

        #region "Properties"
        /// <summary>項目番号</summary>
        public EnumTableFieldNumber Number
        {
            get { return m_eNumber; }
            set
            {
                if (value != m_eNumber)
                {
                    m_eNumber = value;
                    this.NotifyPropertyChanged("Number");
                }
            }
        }

        /// <summary>項目名</summary>
        public string FieldName
        {
            get { return m_sFieldName; }
            set
            {
                if (value != m_sFieldName)
                {
                    m_sFieldName = value;
                    this.NotifyPropertyChanged("FieldName");
                }
            }
        }

        /// <summary>
        /// While this stays empty, GetTableItemFromDataTable skips the field.
        /// </summary>
        private string m_sFieldName = string.Empty;

        #endregion


        #region [ENSURE : MLDataBase/IDataBase]
        /// <summary>複製を作成</summary>
        public override Object Clone()
        {
            // Both members are an enum and an immutable string, so copying them gives a fully
            // independent item.
            return new ExcelFieldItem()
            {
                FieldName = this.FieldName,
                Number = this.Number,
            };
        }

        #endregion
    }
}
