/*
 * Defines the serializable settings for reading data over ODBC. OdbcSettings holds the connection
 * values, the table name or manual SQL text, the quote text and several flags, plus four
 * collections: field mappings, condition items, extraction items and sort items. Every item and
 * collection type keeps its values behind setters that raise a change notification only on an
 * actual change. Each type overrides Clone, so cloning OdbcSettings copies its scalars and
 * deep-copies each collection element by element. ShouldSerializeOdbcSortItems decides from the
 * loaded file's version whether XmlSerializer writes the sort items.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    #region ArrayOfExtractionItem

    /// <summary>
    /// The three collection classes differ only in element type; each Clone builds a new collection
    /// of the same class and adds a clone of every element in order.
    /// </summary>
    [Serializable]
    public class ArrayOfExtractionItem : MLDataCollectionBase<ExtractionItem>
    {
        public override object Clone()
        {
            ArrayOfExtractionItem oNewItems = new ArrayOfExtractionItem();
            foreach (ExtractionItem oItem in this)
            {
                // Because each element is cloned, the copy shares no items with the original; the
                // as cast yields null for any element whose Clone returns another type.
                oNewItems.Add(oItem.Clone() as ExtractionItem);
            }
            return oNewItems;
        }
    }

    #endregion

    #region ArrayOfOdbcConditionItems

    [Serializable]
    public class ArrayOfOdbcConditionItem : MLDataCollectionBase<OdbcConditionItem>
    {
        public override object Clone()
        {
            ArrayOfOdbcConditionItem oNewItems = new ArrayOfOdbcConditionItem();
            foreach (OdbcConditionItem oItem in this)
            {
                oNewItems.Add(oItem.Clone() as OdbcConditionItem);
            }
            return oNewItems;
        }
    }

    #endregion

    #region ArrayOfOdbcField

    [Serializable]
    public class ArrayOfOdbcField : MLDataCollectionBase<OdbcField>
    {
        public override object Clone()
        {
            ArrayOfOdbcField oNewItems = new ArrayOfOdbcField();
            foreach (OdbcField oItem in this)
            {
                oNewItems.Add(oItem.Clone() as OdbcField);
            }
            return oNewItems;
        }

        /// <summary>
        /// 指定したオブジェクトIDのフィールド名を取得する。
        /// </summary>
        /// <param name="sObjectID"></param>
        /// <returns></returns>
        public string GetFieldName(string sObjectID)
        {
            // string.Equals is ordinal and case-sensitive; the first match wins if IDs repeat, and
            // null is returned when none matches. Because OdbcField.ObjectID starts as null,
            // passing null matches any field whose ID was never set.
            return this.Where(oItem => string.Equals(oItem.ObjectID, sObjectID))
                       .Select(oItem => oItem.FieldName)
                       .FirstOrDefault();
        }
    }
    #endregion

    #region ExtractionItem

    /// <summary>
    /// Pairs an object ID and field type with integer start and end positions, all stored exactly
    /// as given.
    /// </summary>
    [Serializable]
    public class ExtractionItem : MLDataBase
    {
        #region プロパティ
        public string ObjectID
        {
            get { return m_sObjectID; }
            set
            {
                if (value != m_sObjectID)
                {
                    m_sObjectID = value;
                    this.NotifyPropertyChanged("ObjectID");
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
                    this.NotifyPropertyChanged("FieldType");
                }
            }
        }

        private int m_nStartPos;
        public int StartPos
        {
            get { return m_nStartPos; }
            set
            {
                if (value != m_nStartPos)
                {
                    m_nStartPos = value;
                    this.NotifyPropertyChanged("StartPos");
                }
            }
        }

        private int m_nEndPos;
        public int EndPos
        {
            get { return m_nEndPos; }
            set
            {
                if (value != m_nEndPos)
                {
                    m_nEndPos = value;
                    this.NotifyPropertyChanged("EndPos");
                }
            }
        }
        #endregion
        /// <summary>
        /// Clone assigns the backing fields directly, so the copy raises no change notifications.
        /// </summary>
        public override object Clone()
        {
            return new ExtractionItem()
            {
                m_sObjectID = this.m_sObjectID,
                m_eFieldType = this.m_eFieldType,
                m_nStartPos = this.m_nStartPos,
                m_nEndPos = this.m_nEndPos
            };
        }

        /// <summary>
        /// A newly constructed item therefore has an empty ID and the Char field type.
        /// </summary>
        private string m_sObjectID = string.Empty;
        private EnumOdbcFieldType m_eFieldType = EnumOdbcFieldType.Char;
    }
    #endregion

    #region OdbcConditionItem

    /// <summary>
    /// Groups the values of one condition (field name and type, CompareType, CompareTarget, fixed
    /// data and object ID) as independent settable values with no checks between them.
    /// </summary>
    [Serializable]
    public class OdbcConditionItem : MLDataBase
    {
        #region プロパティ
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

        public EnumOdbcFieldType FieldType
        {
            get { return m_eFieldType; }
            set
            {
                if (value != m_eFieldType)
                {
                    m_eFieldType = value;
                    this.NotifyPropertyChanged("FieldType");
                }
            }
        }

        /// <summary>
        /// The two enum fields have no initializer, so they start at their zero value.
        /// </summary>
        private EnumRelationalOperator m_eCompareType;
        public EnumRelationalOperator CompareType
        {
            get { return m_eCompareType; }
            set
            {
                if (value != m_eCompareType)
                {
                    m_eCompareType = value;
                    this.NotifyPropertyChanged("CompareType");
                }
            }
        }

        private EnumOdbcCompareTarget m_eCompareTarget;
        public EnumOdbcCompareTarget CompareTarget
        {
            get { return m_eCompareTarget; }
            set
            {
                if (value != m_eCompareTarget)
                {
                    m_eCompareTarget = value;
                    this.NotifyPropertyChanged("CompareTarget");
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
                    this.NotifyPropertyChanged("FixedData");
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
                    this.NotifyPropertyChanged("ObjectID");
                }
            }
        }
        #endregion
        public override object Clone()
        {
            return new OdbcConditionItem()
            {
                m_sFieldName = this.m_sFieldName,
                m_eFieldType = this.m_eFieldType,
                m_eCompareTarget = this.m_eCompareTarget,
                m_eCompareType = this.m_eCompareType,
                m_sFixedData = this.m_sFixedData,
                m_sObjectID = this.m_sObjectID
            };
        }
        /// <summary>
        /// Create fills the fields directly, bypassing the setters, so building an item this way
        /// raises no notifications; null strings are stored as passed, replacing the empty-string
        /// defaults.
        /// </summary>
        public static OdbcConditionItem Create(string sFieldName, EnumOdbcFieldType eFieldType, EnumRelationalOperator eCompareType, EnumOdbcCompareTarget eCompareTarget, string sFixedData, string sObjectID)
        {
            OdbcConditionItem oOdbcConditionItem = new OdbcConditionItem();
            oOdbcConditionItem.m_sFieldName = sFieldName;
            oOdbcConditionItem.m_eFieldType = eFieldType;
            oOdbcConditionItem.m_eCompareType = eCompareType;
            oOdbcConditionItem.m_eCompareTarget = eCompareTarget;
            oOdbcConditionItem.m_sFixedData = sFixedData;
            oOdbcConditionItem.m_sObjectID = sObjectID;

            return oOdbcConditionItem;
        }

        private string m_sFieldName = string.Empty;
        private EnumOdbcFieldType m_eFieldType = EnumOdbcFieldType.Char;
        private string m_sFixedData = string.Empty;
        private string m_sObjectID = string.Empty;
    }
    #endregion

    #region OdbcField

    /// <summary>
    /// Maps one object ID to a field name; ArrayOfOdbcField.GetFieldName searches these pairs.
    /// </summary>
    [Serializable]
    public class OdbcField : MLDataBase
    {
        /// <summary>
        /// Unlike FieldName, the object ID has no initializer and starts as null.
        /// </summary>
        private string m_sObjectID;
        #region プロパティ

        public string ObjectID
        {
            get { return m_sObjectID; }
            set
            {
                if (value != m_sObjectID)
                {
                    m_sObjectID = value;
                    this.NotifyPropertyChanged("ObjectID");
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
                    this.NotifyPropertyChanged("FieldName");
                }
            }
        }
        #endregion
        #region メソッド
        /// <summary>
        /// クローン作成。
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new OdbcField()
            {
                m_sObjectID = this.m_sObjectID,
                m_sFieldName = this.m_sFieldName,
            };
        }

        /// <summary>
        /// Like OdbcConditionItem.Create, this writes the fields directly and raises no
        /// notifications.
        /// </summary>
        public static OdbcField Create(string sObjectID, string sFieldName)
        {
            OdbcField oOdbcField = new OdbcField();
            oOdbcField.m_sObjectID = sObjectID;
            oOdbcField.m_sFieldName = sFieldName;

            return oOdbcField;
        }
        #endregion

        private string m_sFieldName = string.Empty;
    }
    #endregion

    #region OdbcSettings

    /// <summary>
    /// Every string here starts empty and every collection starts as a new empty instance, so a
    /// fresh object holds no nulls until one is assigned; enums start at zero and flags at false.
    /// </summary>
    [Serializable]
    public class OdbcSettings : MLDataBase
    {
        #region プロパティ
        private string m_sDataSource = string.Empty;
        public string DataSource
        {
            get { return m_sDataSource; }
            set
            {
                if (value != m_sDataSource)
                {
                    m_sDataSource = value;
                    this.NotifyPropertyChanged("DataSource");
                }
            }
        }

        private string m_sUserName = string.Empty;
        public string UserName
        {
            get { return m_sUserName; }
            set
            {
                if (value != m_sUserName)
                {
                    m_sUserName = value;
                    this.NotifyPropertyChanged("UserName");
                }
            }
        }

        private string m_sPassword = string.Empty;
        public string Password
        {
            get { return m_sPassword; }
            set
            {
                if (value != m_sPassword)
                {
                    m_sPassword = value;
                    this.NotifyPropertyChanged("Password");
                }
            }
        }

        private string m_sTableName = string.Empty;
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

        private bool m_bIsManual;
        public bool IsManual
        {
            get { return m_bIsManual; }
            set
            {
                if (value != m_bIsManual)
                {
                    m_bIsManual = value;
                    this.NotifyPropertyChanged("IsManual");
                }
            }
        }

        private string m_sSqlCommand = string.Empty;
        public string SqlCommand
        {
            get { return m_sSqlCommand; }
            set
            {
                if (value != m_sSqlCommand)
                {
                    m_sSqlCommand = value;
                    this.NotifyPropertyChanged("SqlCommand");
                }
            }
        }

        private string m_sQuoteText = string.Empty;
        public string QuoteText
        {
            get { return m_sQuoteText; }
            set
            {
                if (value != m_sQuoteText)
                {
                    m_sQuoteText = value;
                    this.NotifyPropertyChanged("QuoteText");
                }
            }
        }

        private bool m_bIsExcel;
        public bool IsExcel
        {
            get { return m_bIsExcel; }
            set
            {
                if (value != m_bIsExcel)
                {
                    m_bIsExcel = value;
                    this.NotifyPropertyChanged("IsExcel");
                }
            }
        }

        private ArrayOfOdbcField m_oOdbcFields = new ArrayOfOdbcField();
        public ArrayOfOdbcField OdbcFields
        {
            get { return m_oOdbcFields; }
            set
            {
                // Collection setters compare references, so assigning the same instance does
                // nothing, while a different instance with equal contents still raises a
                // notification; null may be assigned, and Clone carries a null through.
                if (value != m_oOdbcFields)
                {
                    m_oOdbcFields = value;
                    this.NotifyPropertyChanged("OdbcFields");
                }
            }
        }

        private EnumOdbcTargetSelection m_eTargetSelection;
        public EnumOdbcTargetSelection TargetSelection
        {
            get { return m_eTargetSelection; }
            set
            {
                if (value != m_eTargetSelection)
                {
                    m_eTargetSelection = value;
                    this.NotifyPropertyChanged("TargetSelection");
                }
            }
        }

        private EnumOdbcConditionType m_eConditionType;
        public EnumOdbcConditionType ConditionType
        {
            get { return m_eConditionType; }
            set
            {
                if (value != m_eConditionType)
                {
                    m_eConditionType = value;
                    this.NotifyPropertyChanged("ConditionType");
                }
            }
        }

        private ArrayOfOdbcConditionItem m_oOdbcConditionItems = new ArrayOfOdbcConditionItem();
        public ArrayOfOdbcConditionItem OdbcConditionItems
        {
            get { return m_oOdbcConditionItems; }
            set
            {
                if (value != m_oOdbcConditionItems)
                {
                    m_oOdbcConditionItems = value;
                    this.NotifyPropertyChanged("OdbcConditionItems");
                }
            }
        }

        private bool m_bIsAutoRead = false;
        public bool IsAutoRead
        {
            get { return m_bIsAutoRead; }
            set
            {
                if (value != m_bIsAutoRead)
                {
                    m_bIsAutoRead = value;
                    this.NotifyPropertyChanged("IsAutoRead");
                }
            }
        }

        private string m_sAutoReadObjectID = string.Empty;
        public string AutoReadObjectID
        {
            get { return m_sAutoReadObjectID; }
            set
            {
                if (value != m_sAutoReadObjectID)
                {
                    m_sAutoReadObjectID = value;
                    this.NotifyPropertyChanged("AutoReadObjectID");
                }
            }
        }

        private ArrayOfExtractionItem m_oExtractionItems = new ArrayOfExtractionItem();
        public ArrayOfExtractionItem ExtractionItems
        {
            get { return m_oExtractionItems; }
            set
            {
                if (value != m_oExtractionItems)
                {
                    m_oExtractionItems = value;
                    this.NotifyPropertyChanged("ExtractionItems");
                }
            }
        }

        /// <summary>
        /// OdbcSortItemsの保存可不可。
        /// バージョンがMLV6.Ver3以降でなければ、OdbcSortItemsの読込/保存はスルーする。
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeOdbcSortItems()
        {
            // The version test runs only when IsIgnoreSerializationMLV6Ver3 is set or a main file
            // is loaded; otherwise the method returns true and the sort items are written.
            if (m_bIsIgnoreSerializationMLV6Ver3 || Manager.File.MLFile != null)
            {
                // In the preset-print application the version comes from MLPresetPrintMLFile, and
                // in every other application type from MLFile; if the chosen file is null or fails
                // IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false), the method returns false
                // and XmlSerializer leaves OdbcSortItems out.
                if ((Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint && Manager.File.MLPresetPrintMLFile != null && Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false))
                    || (Manager.App.ApplicationType != EnumApplicationType.MLPresetPrint && Manager.File.MLFile != null && Manager.File.MLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false)))
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// XmlSerializer finds ShouldSerializeOdbcSortItems by its name, so that method decides
        /// whether this property is written.
        /// </summary>
        private ArrayOfOdbcSortItem m_oOdbcSortItems = new ArrayOfOdbcSortItem();
        public ArrayOfOdbcSortItem OdbcSortItems
        {
            get { return m_oOdbcSortItems; }
            set
            {
                if (value != m_oOdbcSortItems)
                {
                    m_oOdbcSortItems = value;
                    this.NotifyPropertyChanged("OdbcSortItems");
                }
            }
        }

        /// <summary>
        /// XmlIgnore keeps this flag out of the serialized settings; ShouldSerializeOdbcSortItems
        /// reads it when deciding whether to write the sort items.
        /// </summary>
        private bool m_bIsIgnoreSerializationMLV6Ver3 = false;
        [XmlIgnore]
        public bool IsIgnoreSerializationMLV6Ver3
        {
            get { return m_bIsIgnoreSerializationMLV6Ver3; }
            set
            {
                if (value != m_bIsIgnoreSerializationMLV6Ver3)
                {
                    m_bIsIgnoreSerializationMLV6Ver3 = value;
                    this.NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver3");
                }
            }
        }

        #endregion
        /// <summary>
        /// Scalar fields are copied directly, and strings are shared because they are immutable;
        /// the four collections are then cloned one by one below.
        /// </summary>
        public override object Clone()
        {
            OdbcSettings oOdbcSettings = new OdbcSettings()
            {
                m_sDataSource = this.m_sDataSource,
                m_sUserName = this.m_sUserName,
                m_sPassword = this.m_sPassword,
                m_sTableName = this.m_sTableName,
                m_bIsManual = this.m_bIsManual,
                m_sSqlCommand = this.m_sSqlCommand,
                m_sQuoteText = this.m_sQuoteText,
                m_bIsExcel = this.m_bIsExcel,
                m_eTargetSelection = this.m_eTargetSelection,
                m_eConditionType = this.m_eConditionType,
                m_bIsAutoRead = this.m_bIsAutoRead,
                m_sAutoReadObjectID = this.m_sAutoReadObjectID,
            };
            // A collection that is present is cloned element by element, and a null collection
            // stays null in the copy instead of becoming an empty one.
            if (this.m_oOdbcFields != null)
            {
                oOdbcSettings.m_oOdbcFields = this.m_oOdbcFields.Clone() as ArrayOfOdbcField;
            }
            else
            {
                oOdbcSettings.m_oOdbcFields = null;
            }
            if (this.m_oOdbcConditionItems != null)
            {
                oOdbcSettings.m_oOdbcConditionItems = this.m_oOdbcConditionItems.Clone() as ArrayOfOdbcConditionItem;
            }
            else
            {
                oOdbcSettings.m_oOdbcConditionItems = null;
            }
            if (this.m_oExtractionItems != null)
            {
                oOdbcSettings.m_oExtractionItems = this.m_oExtractionItems.Clone() as ArrayOfExtractionItem;
            }
            else
            {
                oOdbcSettings.m_oExtractionItems = null;
            }
            if (this.m_oOdbcSortItems != null)
            {
                oOdbcSettings.m_oOdbcSortItems = this.m_oOdbcSortItems.Clone() as ArrayOfOdbcSortItem;
            }
            else
            {
                oOdbcSettings.m_oOdbcSortItems = null;
            }

            return oOdbcSettings;
        }
        #region メンバー変数
        /// <summary>
        /// 定数
        /// </summary>
        public static class Const
        {
            public struct QuoteText
            {
                /// <summary>
                /// The verbatim literal doubles the quote, so DoubleQuotes is one double-quote
                /// character and Bracket is one opening square bracket.
                /// </summary>
                [NonSerialized]
                public const string DoubleQuotes = @"""";
                [NonSerialized]
                public const string Bracket = @"[";
            }
        }
        #endregion
    }
    #endregion
}
