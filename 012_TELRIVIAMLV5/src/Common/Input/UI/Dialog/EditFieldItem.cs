/*
 * Builds the field rows of the settings screen from the configured input objects and an ODBC or
 * Excel field list, then lets callers find a row by its display number or its object ID. Create
 * walks the input objects in InputOrder, keeps only those of type Input, and numbers them 1, 2, 3
 * in that sequence. Each row's FieldName comes from the field list through the object's ID. Number
 * links the two lookups: GetNumber maps an object ID to it and GetItem(int) maps it back. Rows
 * notify bindings only on real value changes, and Clone copies the list row by row.
 */
using System;
using System.Linq;
using System.Windows;
using TELRIVIA.MLV5.Common.Input.Data;
using DevExpress.Data;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    public class ArrayOfEditFieldItem : MLDataCollectionBase<EditFieldItem>
    {
        #region <<< public method >>>
        /// <summary>
        /// Returns a new list holding a clone of each row in the same order.
        /// </summary>
        public override object Clone()
        {
            ArrayOfEditFieldItem oCloned = new ArrayOfEditFieldItem();
            foreach (EditFieldItem oItem in this)
            {
                oCloned.Add(oItem.Clone() as EditFieldItem);
            }

            return oCloned;
        }

        /// <summary>
        /// ODBC variant. OrderBy is stable, so objects with equal InputOrder keep their original
        /// relative order. Example: objects with InputOrder 1 (Input), 2 (another type) and 3
        /// (Input) yield rows numbered 1 and 2; the second object is skipped and uses up no number.
        /// </summary>
        public static ArrayOfEditFieldItem Create(ArrayOfOdbcField oFields, ArrayOfInputObject oInputObjects)
        {
            ArrayOfEditFieldItem oItems = new ArrayOfEditFieldItem();
            int nNumber = 0;

            foreach (InputObject oInput in oInputObjects.OrderBy(oObj => oObj.InputOrder))
            {
                if (oInput.InputObjectType == InputSetting.EnumInputObjectType.Input)
                {
                    // Incremented only for kept objects, so numbers start at 1 and stay
                    // consecutive with no gaps.
                    ++nNumber;
                    // Every row starts not marked for extraction and with an empty condition
                    // value.
                    EditFieldItem oItem = new EditFieldItem()
                    {
                        Number = nNumber,
                        ObjectID = oInput.ObjectID,
                        FieldName = oFields.GetFieldName(oInput.ObjectID),
                        IsRow = oInput.IsRow,
                        IsExtract = false,
                        ItemName = oInput.Name,
                        InputLength = oInput.InputLength,
                        ConditionValue = string.Empty
                    };

                    oItems.Add(oItem);
                }
            }

            return oItems;
        }

        /// <summary>
        /// Excel variant; it matches the ODBC overload except that field names come from the Excel
        /// field list.
        /// </summary>
        public static ArrayOfEditFieldItem Create(ArrayOfExcelField oFields, ArrayOfInputObject oInputObjects)
        {
            ArrayOfEditFieldItem oItems = new ArrayOfEditFieldItem();
            int nNumber = 0;

            foreach (InputObject oInput in oInputObjects.OrderBy(oObj => oObj.InputOrder))
            {
                if (oInput.InputObjectType == InputSetting.EnumInputObjectType.Input)
                {
                    ++nNumber;
                    EditFieldItem oItem = new EditFieldItem()
                    {
                        Number = nNumber,
                        ObjectID = oInput.ObjectID,
                        FieldName = oFields.GetFieldName(oInput.ObjectID),
                        IsRow = oInput.IsRow,
                        IsExtract = false,
                        ItemName = oInput.Name,
                        InputLength = oInput.InputLength,
                        ConditionValue = string.Empty
                    };

                    oItems.Add(oItem);
                }
            }

            return oItems;
        }

        /// <summary>
        /// フィールド名の存在チェック
        /// </summary>
        /// <param name="sFieldName"></param>
        /// <returns></returns>
        public bool ContainsFieldName(string sFieldName)
        {
            // Exact, case-sensitive match; null entries are skipped.
            return this.Where(oItem => oItem != null && oItem.FieldName == sFieldName).Count() > 0;
        }

        /// <summary>
        /// オブジェクトIDの存在チェック
        /// </summary>
        /// <param name="sObjectID"></param>
        /// <returns></returns>
        public bool ContainsObjectID(string sObjectID)
        {
            // Unlike the condition list, this ignores no rows by type: any non-null row with the
            // ID counts.
            return this.Where(oItem => oItem != null && oItem.ObjectID == sObjectID).Count() > 0;
        }

        /// <summary>
        /// Returns 0 when no row has the ID. Create never assigns 0, so for rows built by Create, 0
        /// can be read as not found.
        /// </summary>
        public int GetNumber(string sObjectID)
        {
            EditFieldItem oItem = GetItem(sObjectID);
            
            if(oItem == null)
            {
                return 0;
            }
            
            return oItem.Number;
        }

        /// <summary>
        /// Returns the first row with the number, or null when there is none; duplicates after the
        /// first are never returned.
        /// </summary>
        public EditFieldItem GetItem(int nNumber)
        {
            return this.Where(oItem => oItem != null && oItem.Number == nNumber).FirstOrDefault();
        }

        /// <summary>
        /// Returns the first row with the ID, or null; GetNumber relies on this null to return 0.
        /// </summary>
        public EditFieldItem GetItem(string sObjectID)
        {
            return this.Where(oItem => oItem != null && oItem.ObjectID == sObjectID).FirstOrDefault();
        }
    #endregion

    #region <<< private method >>>

    #endregion
    }

    /// <summary>
    /// Field情報（設定画面表示用）
    /// </summary>
    public class EditFieldItem : MLDataBase
    {
        /// <summary>
        /// Backing fields: numbers start at 0, flags at false and strings empty.
        /// </summary>
        private int m_nNumber = 0;
        private string m_sObjectID = string.Empty;
        private string m_sFieldName = string.Empty;
        private bool m_bIsRow = false;
        private bool m_bIsExtract = false;
        private string m_sItemName = string.Empty;
        private int m_nInputLength = 0;
        private string m_sConditionValue = string.Empty;

        #region <<< public property >>>
        /// <summary>
        /// Like every property here, the setter notifies only when the value actually changes.
        /// </summary>
        public int Number
        {
            get { return m_nNumber; }
            set
            {
                if (value != m_nNumber)
                {
                    m_nNumber = value;
                    NotifyPropertyChanged("Number");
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

        public bool IsRow
        {
            get { return m_bIsRow; }
            set
            {
                if (value != m_bIsRow)
                {
                    m_bIsRow = value;
                    NotifyPropertyChanged("IsRow");
                }
            }
        }
        public bool IsExtract
        {
            get { return m_bIsExtract; }
            set
            {
                if (value != m_bIsExtract)
                {
                    m_bIsExtract = value;
                    NotifyPropertyChanged("IsExtract");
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
        public int InputLength
        {
            get { return m_nInputLength; }
            set
            {
                if (value != m_nInputLength)
                {
                    m_nInputLength = value;
                    NotifyPropertyChanged("InputLength");
                }
            }
        }

        public string ConditionValue
        {
            get { return m_sConditionValue; }
            set
            {
                if (value != m_sConditionValue)
                {
                    m_sConditionValue = value;
                    NotifyPropertyChanged("ConditionValue");
                }
            }
        }
        #endregion

        #region <<< constructor >>>

        #endregion

        #region <<< public method >>>
        /// <summary>
        /// Copies the fields directly, bypassing the setters. m_nNumber is read through the Number
        /// getter, which returns the same field.
        /// </summary>
        public override object Clone()
        {
            return new EditFieldItem()
            {
                m_nNumber = this.Number,
                m_sObjectID = this.m_sObjectID,
                m_sFieldName = this.m_sFieldName,
                m_bIsRow = this.m_bIsRow,
                m_bIsExtract = this.m_bIsExtract,
                m_sItemName = this.m_sItemName,
                m_nInputLength = this.m_nInputLength,
                m_sConditionValue = this.m_sConditionValue
            };
        }
        #endregion

        #region <<< private method >>>

        #endregion
    }
}
