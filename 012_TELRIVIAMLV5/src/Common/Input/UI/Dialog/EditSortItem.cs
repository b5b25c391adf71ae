/*
 * Builds the sort rows of the settings screen. Create turns each stored ODBC sort item into an
 * editable EditSortItem, copying its field, type, order and object ID, and resolves a display name
 * for the linked input object. Each row notifies bindings only when a setter receives a different
 * value. Clone copies the list item by item, and each item copies its fields directly, giving a
 * separate row with the same values.
 */
using System;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    public class ArrayOfEditSortItem : MLDataCollectionBase<EditSortItem>
    {
        #region <<< public method >>>
        /// <summary>
        /// Returns a new list holding a clone of each row in the same order.
        /// </summary>
        public override object Clone()
        {
            ArrayOfEditSortItem oCloned = new ArrayOfEditSortItem();
            foreach (EditSortItem oItem in this)
            {
                oCloned.Add(oItem.Clone() as EditSortItem);
            }

            return oCloned;
        }

        /// <summary>
        /// Produces one row per stored sort item, in the stored order, so the sequence of sort keys
        /// is kept. ItemName is looked up through oObjects.GetName with the item's ObjectID. Values
        /// go through the property setters, so each assignment that differs from the default raises
        /// a notification.
        /// </summary>
        public static ArrayOfEditSortItem Create(ArrayOfOdbcSortItem oSortItems, ArrayOfInputObject oObjects)
        {
            ArrayOfEditSortItem oEditSortItem = new ArrayOfEditSortItem();
            foreach (OdbcSortItem oItem in oSortItems)
            {
                EditSortItem oLocalItem = new EditSortItem()
                {
                    FieldName = oItem.FieldName,
                    FieldType = oItem.FieldType,
                    SortOrderType = oItem.SortOrderType,
                    ObjectID = oItem.ObjectID,
                    ItemName = oObjects.GetName(oItem.ObjectID)
                };

                oEditSortItem.Add(oLocalItem);
            }

            return oEditSortItem;
        }
        #endregion

        #region <<< private method >>>

        #endregion
    }

    /// <summary>
    /// SortItemの情報（設定画面表示用）
    /// </summary>
    public class EditSortItem : MLDataBase
    {
        /// <summary>
        /// Strings start empty and the field type starts as Char; m_eSortOrderType has no
        /// initializer, so it starts at the enum's zero value.
        /// </summary>
        private string m_sFieldName = string.Empty;
        private EnumOdbcFieldType m_eFieldType = EnumOdbcFieldType.Char;
        private EnumSortOrderInput m_eSortOrderType;
        private string m_sObjectID = string.Empty;
        private string m_sItemName = string.Empty;

        #region <<< public property >>>
        /// <summary>
        /// Notifies only on a real change, as every setter in this class does.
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

        public EnumOdbcFieldType FieldType
        {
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
        /// Sort direction for this key, copied from the stored sort item by Create.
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

        public string ItemName
        {
            get { return m_sItemName; }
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

        #region <<< constructor >>>

        #endregion

        #region <<< public method >>>
        /// <summary>
        /// Assigns the private fields directly, so the copy is built without property-change
        /// notifications.
        /// </summary>
        public override object Clone()
        {
            return new EditSortItem()
            {
                m_sFieldName = this.m_sFieldName,
                m_eFieldType = this.m_eFieldType,
                m_eSortOrderType = this.m_eSortOrderType,
                m_sObjectID = this.m_sObjectID,
                m_sItemName = this.m_sItemName
            };
        }
        #endregion

    }
}
