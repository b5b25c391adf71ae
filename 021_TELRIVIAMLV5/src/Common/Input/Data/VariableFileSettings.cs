/*
 * Holds the settings for reading a variable data file: encoding, file format, separator,
 * first-line skipping, quote removal, item counts for header and data lines, the line count,
 * field-end reading, input checking and nested field-variable settings. Every setter except the
 * serialization flag's stores a value only when it changes and then raises NotifyPropertyChanged
 * with the property name. Clone copies the scalar settings through the setters and clones the
 * nested field settings.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 可変対象ファイル設定
    /// </summary>
    [Serializable()]
    public class VariableFileSettings : MLDataBase
    {
        #region フィールド

        /// <summary>
        /// Has no initializer, so it starts at the enum's zero value, as does the file format
        /// below.
        /// </summary>
        private EnumEncodingType m_eEncodingType;

        private EnumVariableFileFormat m_eFileFormat;

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        private string m_sSeparator = string.Empty;

        /// <summary>
        /// False by default, so the first line is read unless this is enabled.
        /// </summary>
        private bool m_bIsSkipFirstLine;

        /// <summary>
        /// Quote removal starts enabled, with a single double-quote character as the mark to
        /// remove.
        /// </summary>
        private bool m_bIsRemoveQuateMark = true;

        private string m_sQuateMark = "\"";

        /// <summary>
        /// The header item, line item and line counts all start at 0, and their setters apply no
        /// range checks.
        /// </summary>
        private int m_nHeaderItemCount;

        private int m_nLineItemCount;

        private int m_nLineCount;

        /// <summary>
        /// Starts true, as does the input check below.
        /// </summary>
        private bool m_bIsReadFieldEnd = true;

        /// <summary>
        /// Each new object owns its own empty field settings, so VariableFieldSettings is not null
        /// unless null is assigned.
        /// </summary>
        private VariableFieldSettings m_oVariableFieldSettings = new VariableFieldSettings();

        private bool m_bIsInputCheck = true;

        /// <summary>Ver6以降のプロパティ保存時にシリアライズする</summary>
        private bool m_bIsIgnoreSerializationMLV6Ver3 = false;

        #endregion

        #region プロパティ

        /// <summary>
        /// 文字コード種別
        /// </summary>
        public EnumEncodingType EncodingType
        {
            get
            {
                return this.m_eEncodingType;
            }
            set
            {
                if (value != this.m_eEncodingType)
                {
                    this.m_eEncodingType = value;
                    this.NotifyPropertyChanged("EncodingType");
                }
            }
        }

        /// <summary>
        /// ファイルフォーマット
        /// </summary>
        public EnumVariableFileFormat FileFormat
        {
            get
            {
                return this.m_eFileFormat;
            }
            set
            {
                if (value != this.m_eFileFormat)
                {
                    this.m_eFileFormat = value;
                    this.NotifyPropertyChanged("FileFormat");
                }
            }
        }

        /// <summary>
        /// 区切り文字
        /// </summary>
        public string Separator
        {
            get
            {
                return this.m_sSeparator;
            }
            set
            {
                // String != compares contents, so reassigning an equal separator raises no
                // notification.
                if (value != this.m_sSeparator)
                {
                    this.m_sSeparator = value;
                    this.NotifyPropertyChanged("Separator");
                }
            }
        }

        /// <summary>
        /// 先頭行スキップ
        /// </summary>
        public bool IsSkipFirstLine
        {
            get
            {
                return this.m_bIsSkipFirstLine;
            }
            set
            {
                if (value != this.m_bIsSkipFirstLine)
                {
                    this.m_bIsSkipFirstLine = value;
                    this.NotifyPropertyChanged("IsSkipFirstLine");
                }
            }
        }

        /// <summary>
        /// " "を削除するなど、削除文字の編集を行う
        /// </summary>
        public bool IsRemoveQuateMark
        {
            get
            {
                return this.m_bIsRemoveQuateMark;
            }
            set
            {
                if (value != this.m_bIsRemoveQuateMark)
                {
                    this.m_bIsRemoveQuateMark = value;
                    this.NotifyPropertyChanged("IsRemoveQuateMark");
                }
            }
        }

        /// <summary>
        /// " "を削除するなど、削除文字
        /// </summary>
        public string QuateMark
        {
            get
            {
                return this.m_sQuateMark;
            }
            set
            {
                if (value != this.m_sQuateMark)
                {
                    this.m_sQuateMark = value;
                    this.NotifyPropertyChanged("QuateMark");
                }
            }
        }

        /// <summary>
        /// データ項目数（ヘッダ行）
        /// </summary>
        public int HeaderItemCount
        {
            get
            {
                return this.m_nHeaderItemCount;
            }
            set
            {
                if (value != this.m_nHeaderItemCount)
                {
                    this.m_nHeaderItemCount = value;
                    this.NotifyPropertyChanged("HeaderItemCount");
                }
            }
        }

        /// <summary>
        /// データ項目数（データ行）
        /// </summary>
        public int LineItemCount
        {
            get
            {
                return this.m_nLineItemCount;
            }
            set
            {
                if (value != this.m_nLineItemCount)
                {
                    this.m_nLineItemCount = value;
                    this.NotifyPropertyChanged("LineItemCount");
                }
            }
        }

        /// <summary>
        /// 行数
        /// </summary>
        public int LineCount
        {
            get
            {
                return this.m_nLineCount;
            }
            set
            {
                if (value != this.m_nLineCount)
                {
                    this.m_nLineCount = value;
                    this.NotifyPropertyChanged("LineCount");
                }
            }
        }

        /// <summary>
        /// 区切り文字までの取込を行う
        /// </summary>
        public bool IsReadFieldEnd
        {
            get
            {
                return this.m_bIsReadFieldEnd;
            }
            set
            {
                if (value != this.m_bIsReadFieldEnd)
                {
                    this.m_bIsReadFieldEnd = value;
                    this.NotifyPropertyChanged("IsReadFieldEnd");
                }
            }
        }

        /// <summary>
        /// フィールド可変設定
        /// </summary>
        public VariableFieldSettings VariableFieldSettings
        {
            get
            {
                return this.m_oVariableFieldSettings;
            }
            set
            {
                if (value != this.m_oVariableFieldSettings)
                {
                    this.m_oVariableFieldSettings = value;
                    this.NotifyPropertyChanged("VariableFieldSettings");
                }
            }
        }

        /// <summary>
        /// データチェック(形式が変わるため、XMLにシリアライズしない)
        /// </summary>
        public bool IsInputCheck
        {
            get { return this.m_bIsInputCheck; }
            set
            {
                if (this.m_bIsInputCheck != value)
                {
                    this.m_bIsInputCheck = value;
                    this.NotifyPropertyChanged("IsInputCheck");
                }
            }
        }

        /// <summary>
        /// Ver6以降のプロパティ保存時にシリアライズする
        /// </summary>
        [XmlIgnore()]
        public bool IsIgnoreSerializationMLV6Ver3
        {
            // Unlike the other setters, this one stores the value without raising
            // NotifyPropertyChanged; XmlIgnore keeps it out of XML serialization, and Clone does
            // not copy it.
            get { return this.m_bIsIgnoreSerializationMLV6Ver3; }
            set { this.m_bIsIgnoreSerializationMLV6Ver3 = value; }
        }
        #endregion

        #region クローン生成

        public override object Clone()
        {
            // The initializer runs each setter on the new object, so only values that differ from
            // its defaults raise notifications there. Example: a source with IsRemoveQuateMark
            // false raises a notification on the copy, while one with the default true does not.
            VariableFileSettings oSetting = new VariableFileSettings()
            {
                EncodingType = this.EncodingType,

                FileFormat = this.FileFormat,

                Separator = this.Separator,

                IsSkipFirstLine = this.IsSkipFirstLine,

                IsRemoveQuateMark = this.IsRemoveQuateMark,

                QuateMark = this.QuateMark,

                HeaderItemCount = this.HeaderItemCount,

                LineItemCount = this.LineItemCount,

                LineCount = this.LineCount,

                IsReadFieldEnd = this.IsReadFieldEnd,

                IsInputCheck = this.IsInputCheck,
            };

            // The nested settings are copied through VariableFieldSettings.Clone, which clones its
            // own collections in turn; a null source replaces the copy's default instance with
            // null.
            if(this.VariableFieldSettings != null)
            {
                oSetting.VariableFieldSettings = this.VariableFieldSettings.Clone() as VariableFieldSettings;
            }
            else
            {
                oSetting.VariableFieldSettings = null;
            }

            return oSetting;
        }
        #endregion
    }
}
