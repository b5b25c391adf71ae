/*
 * Holds one editable sort row: field name, field type, sort order, ObjectID and display name. Each
 * setter updates its field and calls NotifyPropertyChanged with the property name, but only when
 * the value changes. Clone copies the fields directly into a new instance.
 */
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    public class EditSortItemExcel : MLDataBase
    {
        #region Field

        private string m_sFieldName = string.Empty;
        /// <summary>
        /// A new row defaults to a Char field with an empty name.
        /// </summary>
        private EnumExcelFieldType m_eFieldType = EnumExcelFieldType.Char;
        /// <summary>
        /// This field has no initializer, so the sort order starts at the enum member whose value
        /// is 0.
        /// </summary>
        private EnumSortOrderInput m_eSortOrderType;
        private string m_sObjectID = string.Empty;
        private string m_sItemName = string.Empty;

        #endregion

        #region Property

        public string FieldName
        {
            get
            {
                return m_sFieldName;
            }
            set
            {
                if (value != m_sFieldName)
                {
                    m_sFieldName = value;

                    NotifyPropertyChanged("FieldName");
                }
            }
        }

        public EnumExcelFieldType FieldType
        {
            get
            {
                return m_eFieldType;
            }
            set
            {
                // The enum values are compared directly, so assigning the current type raises no
                // notification.
                if (value != m_eFieldType)
                {
                    m_eFieldType = value;

                    NotifyPropertyChanged("FieldType");
                }
            }
        }

        /// <summary>
        /// In the sort grid this value is edited in the "CustomOrderType" column, which
        /// SetSortCellTemplateSelectorOnSetExcel gives the drpCompareType template.
        /// </summary>
        public EnumSortOrderInput SortOrderType
        {
            get
            {
                return m_eSortOrderType;
            }
            set
            {
                if (value != m_eSortOrderType)
                {
                    m_eSortOrderType = value;

                    NotifyPropertyChanged("SortOrderType");
                }
            }
        }

        public string ObjectID
        {
            get
            {
                return m_sObjectID;
            }
            set
            {
                if (value != m_sObjectID)
                {
                    m_sObjectID = value;

                    NotifyPropertyChanged("ObjectID");
                }
            }
        }

        public string ItemName
        {
            get
            {
                return m_sItemName;
            }
            set
            {
                if (value != m_sItemName)
                {
                    m_sItemName = value;

                    NotifyPropertyChanged("ItemName");
                }
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Private fields are assigned directly, so creating the copy raises no change
        /// notifications. All five values are copied.
        /// </summary>
        public override object Clone()
        {
            return new EditSortItemExcel()
            {
                m_sFieldName = this.m_sFieldName,
                m_eFieldType = this.m_eFieldType,
                m_eSortOrderType = this.m_eSortOrderType,
                m_sObjectID = this.m_sObjectID,
                m_sItemName = this.m_sItemName,
            };
        }

        #endregion
    }
}
