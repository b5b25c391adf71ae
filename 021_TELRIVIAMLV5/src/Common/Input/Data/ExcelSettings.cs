/*
 * Gathers the settings for reading data from a spreadsheet: where to read, which fields and
 * conditions apply, how results are sorted and extracted, and when reading starts automatically.
 * Each setter, including those for the four collections, calls NotifyPropertyChanged only when the
 * assigned value is != the stored one; items added to or removed from a collection do not pass
 * through these setters. Clone copies the scalar fields directly into a new instance and then
 * clones each collection separately, so the copy can be edited without touching the original.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// Excel設定 クラス
    /// </summary>
    [Serializable]
    public class ExcelSettings
        : MLDataBase
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        private string m_sFileName = string.Empty;

        /// <summary>
        /// シート名/セル名
        /// </summary>
        private string m_sTableName = string.Empty;

        /// <summary>
        /// ｻｰﾝﾄ項目系統ﾃﾞｰﾀのﾌｨｰﾙﾄﾞ名ｾｯﾄ
        /// </summary>
        private bool m_bSetFirstRowDataAsFieldName;

        /// <summary>
        /// ﾌｨｰﾙﾄﾞ配列
        /// </summary>
        private ArrayOfExcelField m_oExcelFields = new ArrayOfExcelField();

        /// <summary>
        /// 取得対象
        /// </summary>
        private EnumExcelTargetSelection m_eTargetSelection;

        /// <summary>
        /// 条件タイプ設定
        /// </summary>
        private EnumExcelConditionType m_eConditionType;

        /// <summary>
        /// 条件項目配列
        /// </summary>
        private ArrayOfExcelConditionItem m_oExcelConditionItems = new ArrayOfExcelConditionItem();

        /// <summary>
        /// 自動取得
        /// </summary>
        private bool m_bIsAutoRead;

        /// <summary>
        /// Backs AutoReadOnLaunch and starts false, so reading at launch is off until the property
        /// is set.
        /// </summary>
        private bool m_bAutoReadOnLaunch;

        /// <summary>
        /// 取得トリガー
        /// </summary>
        private string m_sAutoReadObjectID = string.Empty;

        // 2021/08/06 #11568 Start
        /// <summary>
        /// 是否无视MLV6的2.34之前的版本的序列化的标志
        /// </summary>
        private bool m_bIsIgnoreSerializationMLV6Ver3;
        /// <summary>
        /// 是否无视MLV6的2.34之前的版本的序列化的标志
        /// </summary>
        [XmlIgnore]
        public bool IsIgnoreSerializationMLV6Ver3
        {
            // [XmlIgnore] keeps XmlSerializer from writing or reading this property, so XML-saved
            // settings never carry it and it is false after an XML load; binary serialization
            // still includes the backing field, because the class is [Serializable] and the field
            // is not marked otherwise.
            get { return m_bIsIgnoreSerializationMLV6Ver3; }
            set
            {
                if (this.m_bIsIgnoreSerializationMLV6Ver3 != value)
                {
                    this.m_bIsIgnoreSerializationMLV6Ver3 = value;
                    NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver3");
                }
            }
        }
        // 2021/08/06 #11568 end

        /// <summary>
        /// 取出项配列
        /// </summary>
        private ArrayOfExtractionItem m_oExtractionItems = new ArrayOfExtractionItem();

        /// <summary>
        /// Sort項目配列
        /// </summary>
        private ArrayOfExcelSortItem m_oExcelSortItems = new ArrayOfExcelSortItem();

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName
        {
            // Strings are compared by value, so assigning the same path again, even from a
            // different string instance, raises no notification.
            get { return m_sFileName; }
            set
            {
                if (value != m_sFileName)
                {
                    m_sFileName = value;
                    NotifyPropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// シート名/セル名
        /// </summary>
        public string TableName
        {
            // No validation is done here, so any text, including null, is stored and announced.
            get { return m_sTableName; }
            set
            {
                if (value != m_sTableName)
                {
                    m_sTableName = value;
                    NotifyPropertyChanged("TableName");
                }
            }
        }

        /// <summary>
        /// ｻｰﾝﾄ項目系統ﾃﾞｰﾀのﾌｨｰﾙﾄﾞ名ｾｯﾄ
        /// </summary>
        public bool SetFirstRowDataAsFieldName
        {
            get { return m_bSetFirstRowDataAsFieldName; }
            set
            {
                if (value != m_bSetFirstRowDataAsFieldName)
                {
                    m_bSetFirstRowDataAsFieldName = value;
                    NotifyPropertyChanged("SetFirstRowDataAsFieldName");
                }
            }
        }

        /// <summary>
        /// ﾌｨｰﾙﾄﾞ配列
        /// </summary>
        public ArrayOfExcelField ExcelFields
        {
            // The collection setters accept null; Clone below copes with a null collection by
            // leaving the copy's collection null too.
            get { return m_oExcelFields; }
            set
            {
                if (value != m_oExcelFields)
                {
                    m_oExcelFields = value;
                    NotifyPropertyChanged("ExcelFields");
                }
            }
        }

        /// <summary>
        /// 取得対象
        /// </summary>
        public EnumExcelTargetSelection TargetSelection
        {
            // TargetSelection and ConditionType have no initializer, so they start at their enum's
            // zero value.
            get { return m_eTargetSelection; }
            set
            {
                if (value != m_eTargetSelection)
                {
                    m_eTargetSelection = value;
                    NotifyPropertyChanged("TargetSelection");
                }
            }
        }

        /// <summary>
        /// 条件タイプ設定
        /// </summary>
        public EnumExcelConditionType ConditionType
        {
            get { return m_eConditionType; }
            set
            {
                if (value != m_eConditionType)
                {
                    m_eConditionType = value;
                    NotifyPropertyChanged("ConditionType");
                }
            }
        }

        /// <summary>
        /// 条件項目配列
        /// </summary>
        public ArrayOfExcelConditionItem ExcelConditionItems
        {
            get { return m_oExcelConditionItems; }
            set
            {
                if (value != m_oExcelConditionItems)
                {
                    m_oExcelConditionItems = value;
                    NotifyPropertyChanged("ExcelConditionItems");
                }
            }
        }

        /// <summary>
        /// 自動取得
        /// </summary>
        public bool IsAutoRead
        {
            // IsAutoRead and AutoReadOnLaunch are separate flags; setting one does not change the
            // other.
            get { return m_bIsAutoRead; }
            set
            {
                if (value != m_bIsAutoRead)
                {
                    m_bIsAutoRead = value;
                    NotifyPropertyChanged("IsAutoRead");
                }
            }
        }

        /// <summary>
        /// 取得トリガー
        /// </summary>
        public string AutoReadObjectID
        {
            // Starts as an empty string rather than null.
            get { return m_sAutoReadObjectID; }
            set
            {
                if (value != m_sAutoReadObjectID)
                {
                    m_sAutoReadObjectID = value;
                    NotifyPropertyChanged("AutoReadObjectID");
                }
            }
        }

        /// <summary>
        /// 取出項配列
        /// </summary>
        public ArrayOfExtractionItem ExtractionItems
        {
            // Extraction items start as an empty ArrayOfExtractionItem, so readers can enumerate
            // them without a null check unless null has been assigned.
            get { return m_oExtractionItems; }
            set
            {
                if (value != m_oExtractionItems)
                {
                    m_oExtractionItems = value;
                    NotifyPropertyChanged("ExtractionItems");
                }
            }
        }
        /// <summary>
        /// Sort項目配列
        /// </summary>
        public ArrayOfExcelSortItem ExcelSortItems
        {
            get { return m_oExcelSortItems; }
            set
            {
                if (value != m_oExcelSortItems)
                {
                    m_oExcelSortItems = value;
                    NotifyPropertyChanged("ExcelSortItems");
                }
            }
        }

        /// <summary>
        /// ソフト起動時に自動取得する
        /// </summary>
        public bool AutoReadOnLaunch
        {
            get { return this.m_bAutoReadOnLaunch; }
            set
            {
                if (this.m_bAutoReadOnLaunch != value)
                {
                    this.m_bAutoReadOnLaunch = value;
                    NotifyPropertyChanged("AutoReadOnLaunch");
                }
            }
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override object Clone()
        {
            // The object initializer assigns fields directly, so building the copy raises no
            // notifications; all values copied here are value types or immutable strings.
            ExcelSettings oMLDbExcel = new ExcelSettings()
            {
                m_sFileName = this.m_sFileName,
                m_sTableName = this.m_sTableName,
                m_bSetFirstRowDataAsFieldName = this.m_bSetFirstRowDataAsFieldName,
                m_eTargetSelection = this.m_eTargetSelection,
                m_eConditionType = this.m_eConditionType,
                m_bIsAutoRead = this.m_bIsAutoRead,
                m_sAutoReadObjectID = this.m_sAutoReadObjectID,
                m_bAutoReadOnLaunch = this.m_bAutoReadOnLaunch
            };

            // Each collection is cloned rather than shared, so edits to the copy's fields,
            // conditions, extraction or sort items do not show up in the original.
            if (this.m_oExcelFields != null)
            {
                oMLDbExcel.m_oExcelFields = this.m_oExcelFields.Clone() as ArrayOfExcelField;
            }
            else
            {
                // Overwrites the empty list the field initializer created, so a null collection in
                // the source stays null in the copy instead of turning into an empty one.
                oMLDbExcel.m_oExcelFields = null;
            }

            if (this.m_oExcelConditionItems != null)
            {
                oMLDbExcel.m_oExcelConditionItems = this.m_oExcelConditionItems.Clone() as ArrayOfExcelConditionItem;
            }
            else
            {
                oMLDbExcel.m_oExcelConditionItems = null;
            }
            // Extraction items are cloned under the same null rule as the other collections.
            if (this.m_oExtractionItems != null)
            {
                oMLDbExcel.m_oExtractionItems = this.m_oExtractionItems.Clone() as ArrayOfExtractionItem;
            }
            else
            {
                oMLDbExcel.m_oExtractionItems = null;
            }
          
            // Sort items follow the same rule: cloned when present, left null when the source has
            // none.
            if (this.m_oExcelSortItems!=null)
            {
                oMLDbExcel.m_oExcelSortItems = this.m_oExcelSortItems.Clone() as ArrayOfExcelSortItem;
            }
            else
            {
                oMLDbExcel.m_oExcelSortItems = null;
            }
            // The returned object holds no reference to any of this instance's collections.
            return oMLDbExcel;
        }
    }
}
