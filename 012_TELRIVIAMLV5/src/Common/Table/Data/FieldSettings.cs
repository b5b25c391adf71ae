/*
 * Holds the per-field settings for reading a delimited or fixed-length file: the file path, its
 * text encoding, whether the first record is a header, and integer positions for the conversion
 * value, conversion range and condition fields plus ten value-field slots. Each setter stores a
 * value only when it differs from the current one and then raises a property-change notification
 * carrying the property name, so equal assignments stay silent. BindFileName is a second view of
 * the same stored path, converted through Manager.File for display and back for storage. Clone
 * copies every setting into a fresh instance with its own value-field array, and a static helper
 * maps a table type to its delimiter character.
 */
using TELRIVIA.MLV5.Common.Table.Data;
using System;
using System.IO;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Table.Data
{
    /// <summary>
    /// 固定長ファイル・CSVファイルフィールド毎の設定値を保持するクラスです。
    /// </summary>
    [Serializable]
    public class FieldSettings : MLDataBase
    {
        /// <summary>
        /// The parsing and writing choices are compile-time constants, so their values are copied
        /// into the code that reads them rather than looked up on an instance.
        /// </summary>
        public class Const
        {
            public struct FileFormat
            {
                /// <summary>
                /// フィールド開始・終了文字 = "
                /// </summary>
                [XmlIgnore]
                public const char QuotedChar = '"';

                /// <summary>
                /// すべてのフィールドに囲み文字ありで読み込む
                /// </summary>
                [XmlIgnore]
                public const bool HasFieldsEnclosedInQuotes = true;
                /// <summary>
                /// すべてのフィールドに囲み文字　無しで書き出す
                /// </summary>
                [XmlIgnore]
                public const bool AddQuateMarkAllField = false;

                /// <summary>
                /// フィールド値の先頭、末尾のスペース、TABは削除しない。
                /// </summary>
                [XmlIgnore]
                public const bool IsTrimSpaceTab = false;
            }
        }

        public FieldSettings()
        {

        }
        #region private member 

        private string m_sFileName = string.Empty;
        private EnumEncodingType m_eEncodingType;
        private bool m_bIsHeaderRecord;
        private int m_nConversionValueField;
        private int m_nConversionRangeField;
        private int m_nConditionField;
        /// <summary>
        /// Ten slots, each starting at -1 rather than the int default of 0 that the other field
        /// positions start with.
        /// </summary>
        private int[] m_oValueFields = new int[10] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

        #endregion

        public string FileName
        {
            get { return m_sFileName; }
            set
            {
                // String inequality here is ordinal, so a change only in letter case still counts
                // as a change and notifies.
                if (value != m_sFileName)
                {
                    m_sFileName = value;
                    NotifyPropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// Excluded from XML serialization because it holds no state of its own: only m_sFileName
        /// is stored, and FileName carries it.
        /// </summary>
        [XmlIgnore]
        public string BindFileName
        {
            get { return Manager.File.GetDisplayFilePath(m_sFileName); }
            set
            {
                // The input is converted before the comparison, so two inputs that convert to the
                // same stored path raise no notification.
                var path = Manager.File.GetLoadSaveFilePath(value);
                if (path != m_sFileName)
                {
                    m_sFileName = path;
                    NotifyPropertyChanged("FileName");
                    // Both names are raised because FileName and BindFileName read the same
                    // backing field.
                    NotifyPropertyChanged("BindFileName");
                }
            }
        }
        public EnumEncodingType EncodingType
        {
            get { return m_eEncodingType; }
            set
            {
                if (value != m_eEncodingType)
                {
                    m_eEncodingType = value;
                    NotifyPropertyChanged("EncodingType");
                }
            }
        }

        public bool IsHeaderRecord
        {
            get { return m_bIsHeaderRecord; }
            set
            {
                if (value != m_bIsHeaderRecord)
                {
                    m_bIsHeaderRecord = value;
                    NotifyPropertyChanged("IsHeaderRecord");
                }
            }
        }

        public int ConversionValueField
        {
            get { return m_nConversionValueField; }
            set
            {
                if (value != m_nConversionValueField)
                {
                    m_nConversionValueField = value;
                    NotifyPropertyChanged("ConversionValueField");
                }
            }
        }

        public int ConversionRangeField
        {
            get { return m_nConversionRangeField; }
            set
            {
                if (value != m_nConversionRangeField)
                {
                    m_nConversionRangeField = value;
                    NotifyPropertyChanged("ConversionRangeField");
                }
            }
        }

        public int ConditionField
        {
            get { return m_nConditionField; }
            set
            {
                if (value != m_nConditionField)
                {
                    m_nConditionField = value;
                    NotifyPropertyChanged("ConditionField");
                }
            }
        }

        public int[] ValueFields
        {
            get { return m_oValueFields; }
            set
            {
                // This is a reference comparison: editing elements of the current array in place
                // raises nothing, while assigning a new array with equal contents still notifies.
                if (value != m_oValueFields)
                {
                    m_oValueFields = value;
                    NotifyPropertyChanged("ValueFields");
                }
            }
        }

        public override object Clone()
        {
            var oFieldSettings = new FieldSettings()
            {
                ConditionField = this.ConditionField,
                ConversionRangeField = this.ConversionRangeField,
                ConversionValueField = this.ConversionValueField,
                FileName = this.FileName,
                IsHeaderRecord = this.IsHeaderRecord,
                EncodingType = this.EncodingType,
            };
            if (this.ValueFields != null)
            {
                // Array.Clone makes a new int array holding the same values, so later edits to the
                // clone's slots do not reach this instance.
                oFieldSettings.ValueFields = (this.ValueFields.Clone()) as int[];
            }
            else
            {
                // Needed because the new instance already has its own ten-slot array from the
                // field initializer; without this a null source would clone to a filled array.
                oFieldSettings.ValueFields = null;
            }
            return oFieldSettings;
        }

        /// <summary>
        /// Comma gives ',' and Tab gives '\t'; any other table type throws
        /// InvalidOperationException, so it should be called only with one of those two.
        /// </summary>
        public static char GetDelimiteredCharacter(EnumTableType TableType)
        {
            switch (TableType)
            {
                case EnumTableType.Comma:
                    return ',';
                case EnumTableType.Tab:
                    return '\t';
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
