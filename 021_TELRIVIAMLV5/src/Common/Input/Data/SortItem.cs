/*
 * Defines a source-neutral sort key, SortItem, holding an object ID, sort order and capture data
 * type, together with its list type ArrayOfSortItem. Static conversion methods turn ODBC and
 * spreadsheet sort items, singly or as whole lists, into SortItem objects, reducing each source's
 * field type to Char or Numeric. SortItem.Clone copies through the property setters and
 * ArrayOfSortItem.Clone clones each element, so copies share no items with the original.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    [Serializable]
    public class SortItem
        : MLDataBase
    {
        /// <summary>
        /// 項目ID
        /// </summary>
        private string m_sObjectID = string.Empty;

        /// <summary>
        /// ソート順
        /// </summary>
        private EnumSortOrderInput m_eSortOrderType;

        /// <summary>
        /// Defaults to Char, the same type the conversions fall back to for field types other than
        /// Numeric.
        /// </summary>
        private EnumCaptureDataType m_eDataType = EnumCaptureDataType.Char;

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

        public EnumCaptureDataType DataType
        {
            get { return this.m_eDataType; }
            set
            {
                if (this.m_eDataType != value)
                {
                    this.m_eDataType = value;
                    NotifyPropertyChanged("DataType");
                }
            }
        }

        public override object Clone()
        {
            // There is no field name in SortItem; only ObjectID, order and data type are copied.
            return new SortItem()
            {
                ObjectID = ObjectID,
                SortOrderType = SortOrderType,
                DataType = DataType
            };
        }

        public static SortItem CastToSortItem(OdbcSortItem oOdbcSortItem)
        {
            // Only Numeric maps to Numeric; Char and any other value, including one outside the
            // named members, end up as Char. e.g. an OdbcSortItem with FieldType Numeric and
            // ObjectID "ID1" becomes a SortItem with DataType Numeric and ObjectID "ID1".
            EnumCaptureDataType eDataType = EnumCaptureDataType.Char;

            // A null argument throws NullReferenceException here, before any SortItem is created.
            switch (oOdbcSortItem.FieldType)
            {
                case EnumOdbcFieldType.Char:
                    eDataType = EnumCaptureDataType.Char;
                    break;

                case EnumOdbcFieldType.Numeric:
                    eDataType = EnumCaptureDataType.Numeric;
                    break;

                default:
                    eDataType = EnumCaptureDataType.Char;
                    break;
            }

            return new SortItem()
            {
                ObjectID = oOdbcSortItem.ObjectID,
                SortOrderType = oOdbcSortItem.SortOrderType,
                DataType = eDataType
            };
        }

        /// <summary>
        /// Spreadsheet overload with the same mapping: Numeric stays Numeric, everything else
        /// becomes Char, and FieldName is dropped.
        /// </summary>
        public static SortItem CastToSortItem(ExcelSortItem oExcelSortItem)
        {
            EnumCaptureDataType eDataType = EnumCaptureDataType.Char;

            switch (oExcelSortItem.FieldType)
            {
                case EnumExcelFieldType.Char:
                    eDataType = EnumCaptureDataType.Char;
                    break;

                case EnumExcelFieldType.Numeric:
                    eDataType = EnumCaptureDataType.Numeric;
                    break;

                default:
                    eDataType = EnumCaptureDataType.Char;
                    break;
            }

            return new SortItem()
            {
                ObjectID = oExcelSortItem.ObjectID,
                SortOrderType = oExcelSortItem.SortOrderType,
                DataType = eDataType
            };
        }
    }

    /// <summary>
    /// List of SortItem whose static methods convert a whole ODBC or spreadsheet sort list in one
    /// call.
    /// </summary>
    [Serializable]
    public class ArrayOfSortItem
        : MLDataCollectionBase<SortItem>
    {
        public override object Clone()
        {
            // Each element is cloned, so changing an item in the copy leaves the original list's
            // item untouched.
            ArrayOfSortItem oArray = new ArrayOfSortItem();

            foreach (SortItem oItem in this)
            {
                oArray.Add(oItem.Clone() as SortItem);
            }

            return oArray;
        }

        public static ArrayOfSortItem CastToArrayOfSortItem(ArrayOfOdbcSortItem oArrayOfOdbcSortItem)
        {
            ArrayOfSortItem oArray = new ArrayOfSortItem();

            // Elements are converted one by one in enumeration order, so positions in the result
            // match the input; an empty input yields an empty list.
            foreach (OdbcSortItem oItem in oArrayOfOdbcSortItem)
            {
                oArray.Add(SortItem.CastToSortItem(oItem));
            }

            return oArray;
        }

        public static ArrayOfSortItem CastToArrayOfSortItem(ArrayOfExcelSortItem oArrayOfExcelSortItem)
        {
            ArrayOfSortItem oArray = new ArrayOfSortItem();

            // Same per-element conversion for spreadsheet sort items; a null list argument throws
            // once enumeration starts.
            foreach (ExcelSortItem oItem in oArrayOfExcelSortItem)
            {
                oArray.Add(SortItem.CastToSortItem(oItem));
            }

            return oArray;
        }
    }
}
