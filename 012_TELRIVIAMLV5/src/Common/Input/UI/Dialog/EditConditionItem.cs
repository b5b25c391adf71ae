/*
 * Builds the condition rows shown in the settings screen. Create turns each stored ODBC condition
 * into an editable EditConditionItem and looks up a display name for the linked input object. The
 * collection then answers existence queries over those rows. Each row raises a property-change
 * notification only when a setter receives a different value, so bindings see real edits and not
 * repeated assignments. Clone copies the list item by item, and each item copies its fields
 * directly, so the copy has the same values without passing through the setters.
 */
using System;
using System.Linq;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    /// <summary>
    /// Ordered list of condition rows; each query below skips null entries.
    /// </summary>
    public class ArrayOfEditConditionItem : MLDataCollectionBase<EditConditionItem>
    {
        #region <<< public method >>>
        /// <summary>
        /// Builds a new list holding a Clone of each item in the same order, so edits on the copy
        /// leave the original rows unchanged.
        /// </summary>
        public override object Clone()
        {
            ArrayOfEditConditionItem oCloned = new ArrayOfEditConditionItem();
            foreach (EditConditionItem oItem in this)
            {
                oCloned.Add(oItem.Clone() as EditConditionItem);
            }

            return oCloned;
        }

        /// <summary>
        /// True when at least one non-null item exists; an empty list, or one holding only nulls,
        /// gives false.
        /// </summary>
        public bool HasItem
        {
            get
            {
                return (this.Where(oItem => oItem != null).Count() > 0);
            }
        }
        /// <summary>
        /// フィールド名の存在チェック
        /// </summary>
        /// <param name="sFieldName"></param>
        /// <returns></returns>
        public bool ContainsFieldName(string sFieldName)
        {
            // Compares with the string == operator, which is an exact, case-sensitive ordinal
            // match; null entries are skipped.
            return this.Where(oItem => oItem != null && oItem.FieldName == sFieldName).Count() > 0;
        }

        /// <summary>
        /// オブジェクトIDの存在チェック
        /// </summary>
        /// <param name="sObjectID"></param>
        /// <returns></returns>
        public bool ContainsObjectID(string sObjectID)
        {
            // Only rows whose CompareTarget is Input count, so a Fixed row carrying the same
            // ObjectID is ignored.
            return this.Where(oItem => oItem != null && oItem.CompareTarget == EnumOdbcCompareTarget.Input && oItem.ObjectID == sObjectID).Count() > 0;
        }

        /// <summary>
        /// Produces one row per stored condition, in the same order, copying each setting and
        /// resolving ItemName through oObjects.GetName with the condition's ObjectID. Unlike Clone,
        /// the values go through the property setters.
        /// </summary>
        public static ArrayOfEditConditionItem Create(ArrayOfOdbcConditionItem oConditionItems, ArrayOfInputObject oObjects)
        {
            ArrayOfEditConditionItem oEditConditionItem = new ArrayOfEditConditionItem();
            foreach (OdbcConditionItem oItem in oConditionItems)
            {
                EditConditionItem oLocalItem = new EditConditionItem()
                {
                    FieldName = oItem.FieldName,
                    FieldType = oItem.FieldType,
                    CompareTarget = oItem.CompareTarget,
                    CompareType = oItem.CompareType,
                    FixedData = oItem.FixedData,
                    ObjectID = oItem.ObjectID,
                    ItemName = oObjects.GetName(oItem.ObjectID)
                };

                oEditConditionItem.Add(oLocalItem);
            }
            return oEditConditionItem;
        }
        #endregion

        #region <<< private method >>>

        #endregion
    }

    /// <summary>
    /// Conditionの情報（設定画面表示用）
    /// </summary>
    public class EditConditionItem:MLDataBase
    {
        /// <summary>
        /// Backing fields: strings start empty, the field type starts as Char and the compare
        /// target as Fixed; m_eCompareType has no initializer, so it starts at the enum's zero
        /// value.
        /// </summary>
        private string m_sFieldName = string.Empty;
        private EnumOdbcFieldType m_eFieldType = EnumOdbcFieldType.Char;
        private EnumRelationalOperator m_eCompareType;
        private EnumOdbcCompareTarget m_eCompareTarget = EnumOdbcCompareTarget.Fixed;
        private string m_sFixedData = string.Empty;
        private string m_sObjectID = string.Empty;
        private string m_sItemName = string.Empty;

        #region <<< public property >>>
        /// <summary>
        /// Each setter in this region compares first and notifies only on a real change; assigning
        /// the same value raises nothing.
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

        public EnumRelationalOperator CompareType
        {
            get { return m_eCompareType; }
            set
            {
                if (value != m_eCompareType)
                {
                    m_eCompareType = value;
                    NotifyPropertyChanged("CompareType");
                }
            }
        }

        public EnumOdbcCompareTarget CompareTarget
        {
            get { return m_eCompareTarget; }
            set
            {
                if (value != m_eCompareTarget)
                {
                    m_eCompareTarget = value;
                    NotifyPropertyChanged("CompareTarget");
                }
            }
        }

        public string FixedData
        {
            get { return m_sFixedData; }
            set
            {
                if (value != m_sFixedData)
                {
                    m_sFixedData = value;
                    NotifyPropertyChanged("FixedData");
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
        /// Assigns the private fields in the initializer, which is allowed because the code is
        /// inside the class, so the copy is built without any NotifyPropertyChanged calls.
        /// </summary>
        public override object Clone()
        {
            return new EditConditionItem()
            {
                m_sFieldName = this.m_sFieldName,
                m_eFieldType = this.m_eFieldType,
                m_eCompareType = this.m_eCompareType,
                m_eCompareTarget = this.m_eCompareTarget,
                m_sFixedData = this.m_sFixedData,
                m_sObjectID = this.m_sObjectID,
                m_sItemName = this.m_sItemName
            };
        }
        #endregion

    }
}
