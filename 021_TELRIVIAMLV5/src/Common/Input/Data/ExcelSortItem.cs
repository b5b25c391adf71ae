/*
 * Describes one sort key for spreadsheet data: the field name, its type, the sort order and the
 * related object ID. Setters notify only on change, and Clone and Create build the new object
 * through those setters rather than writing the fields directly.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// Excel Sort設定
    /// </summary>
    [Serializable]
    public class ExcelSortItem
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
        /// ソート順
        /// </summary>
        private EnumSortOrderInput m_eSortOrderType;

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
            // FieldType starts as Char; SortOrderType has no initializer and starts at its enum's
            // zero value.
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
        /// ソート順
        /// </summary>
        public EnumSortOrderInput SortOrderType
        {
            get { return m_eSortOrderType; }
            set
            {
                if (value != m_eSortOrderType)
                {
                    m_eSortOrderType = value;
                    NotifyPropertyChanged("SortOrderType");
                }
            }
        }

        /// <summary>
        /// 項目ID
        /// </summary>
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

        /// <summary>
        /// Clone
        /// </summary>
        public override object Clone()
        {
            // Because this goes through the setters, NotifyPropertyChanged runs on the new object
            // for each value that differs from its default; e.g. copying FieldName "Qty" notifies,
            // while copying FieldType Char does not, since Char is already the default.
            return new ExcelSortItem()
            {
                FieldName = FieldName,
                SortOrderType = SortOrderType,
                FieldType = FieldType,
                ObjectID = ObjectID
            };
        }

        /// <summary>
        /// Create
        /// </summary>
        public static ExcelSortItem Create(string sFieldName, EnumExcelFieldType eFieldType, EnumSortOrderInput eSortOrderType, string sObjectID)
        {
            // Each argument passes through its setter in the same way, so an empty field name or
            // Char type raises nothing and null strings are stored as given.
            // SortItem.CastToSortItem later reduces FieldType to Char or Numeric and carries
            // ObjectID and SortOrderType across.
            return new ExcelSortItem() { FieldName = sFieldName, FieldType = eFieldType, SortOrderType = eSortOrderType, ObjectID = sObjectID };
        }
    }
}
