/*
 * Root object of the intermediate format file, serialized by XmlSerializer as the
 * FormatIntermediateFile element in its own namespace. It records the creator product, the type,
 * version and printer of the converted file, the encoding name, file information and design
 * settings. Each setter stores its value and raises NotifyPropertyChanged only when the value
 * changes. Clone assigns every property through those setters and deep-copies both nested settings
 * objects. The public xmlspace field writes xml:space="preserve" on the root element, and Clone
 * does not copy it.
 */
#region Using
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File.Data;
using System.Xml;
using System.Xml.Serialization;
#endregion

namespace TELRIVIA.MLV5.IMConvert.File.Data
{
    #region class FormatIntermediateFile
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.labelmaker.example/FormatIntermediateFile", ElementName = "FormatIntermediateFile")]
    [System.Serializable]
    public class FormatIntermediateFile : MLDataBase
    {
        #region Constructor
        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public FormatIntermediateFile()
            : base()
        {
        }
        #endregion
        #region file version
        /// <summary>
        /// Exposes the private Const value, so the version number is defined in one place. The
        /// property is static and excluded from XML, and it supplies the starting FileVersion of
        /// each new instance.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public static int ApplicationFileVersion
        {
            get { return Const.ApplicationFileVersion; }
        }
        #endregion

        #region private
        /// <summary>
        /// This field has no initializer, so FileType starts at the enum's zero value.
        /// </summary>
        private EnumFileType m_eFileType;
        private string       m_sCreatorProductName = string.Empty;
        private string       m_sCreatorProductVersion = string.Empty;
        /// <summary>
        /// A new file is stamped with the current application file version, 7. When the XML
        /// contains a FileVersion element, deserialization replaces that value.
        /// </summary>
        private int          m_nFileVersion = ApplicationFileVersion;
        private string       m_sDefaultPrinter = string.Empty;
        /// <summary>
        /// The encoding name used when a file does not set CodePageName.
        /// </summary>
        private string m_sCodePageName = "Shift_JIS";

        private FileInfoSettings   m_oFileInfoSettings = new FileInfoSettings();
        private DesignSettings     m_oDesignSettings = new DesignSettings();

        #endregion

        #region public

        #region Property
        /// <summary>xml宣言 属性</summary>
        [System.Xml.Serialization.XmlAttribute(AttributeName="xml:space")]
        public string xmlspace = "preserve";
        /// <summary>生成元プロダクト名</summary>
        [System.Xml.Serialization.XmlElement(IsNullable = false)]
        public string CreatorProductName
        {
            get
            {
                return m_sCreatorProductName;
            }
            set
            {
                // String != compares contents, so assigning an equal string raises no
                // notification.
                if (value != m_sCreatorProductName)
                {
                    m_sCreatorProductName = value;
                    NotifyPropertyChanged("CreatorProductName");
                }
            }
        }

        /// <summary>生成元プロダクトバージョン</summary>
        [System.Xml.Serialization.XmlElement(IsNullable = false)]
        public string CreatorProductVersion
        {
            get
            {
                return m_sCreatorProductVersion;
            }
            set
            {
                if (value != m_sCreatorProductVersion)
                {
                    m_sCreatorProductVersion = value;
                    NotifyPropertyChanged("CreatorProductVersion");
                }
            }
        }

        /// <summary>変換対象ファイルタイプ</summary>
        [System.Xml.Serialization.XmlElement(IsNullable = false)]
        public EnumFileType FileType
        {
            get
            {
                return m_eFileType;
            }
            set
            {
                if (value != m_eFileType)
                {
                    m_eFileType = value;
                    NotifyPropertyChanged("FileType");
                }
            }
        }
        
        /// <summary>変換対象ファイルバージョン</summary>
        [System.Xml.Serialization.XmlElement(IsNullable = false)]
        public int FileVersion
        {
            get
            {
                return m_nFileVersion;
            }
            set
            {
                if (value != m_nFileVersion)
                {
                    m_nFileVersion = value;
                    NotifyPropertyChanged("FileVersion");
                }
            }
        }

        /// <summary>変換対象ファイルの機種名</summary>
        [System.Xml.Serialization.XmlElement(IsNullable = false)]
        public string DefaultPrinter
        {
            get
            {
                return m_sDefaultPrinter;
            }
            set
            {
                if (value != m_sDefaultPrinter)
                {
                    m_sDefaultPrinter = value;
                    NotifyPropertyChanged("DefaultPrinter");
                }
            }
        }

        /// <summary> S//P コード変換に利用する文字エンコード名</summary>
        [System.Xml.Serialization.XmlElement(IsNullable = false)]
        public string CodePageName
        {
            get
            {
                return m_sCodePageName;
            }
            set
            {
                if (value != m_sCodePageName)
                {
                    m_sCodePageName = value;
                    NotifyPropertyChanged("CodePageName");
                }
            }
        }

        [System.Xml.Serialization.XmlElement(IsNullable = false)]
        public FileInfoSettings FileInfoSettings
        {
            get
            {
                return m_oFileInfoSettings;
            }
            set
            {
                // Replacing the object with a different instance raises FileInfoSettings.
                // Assigning the instance already held does nothing.
                if (value != m_oFileInfoSettings)
                {
                    m_oFileInfoSettings = value;
                    NotifyPropertyChanged("FileInfoSettings");
                }
            }
        }

        /// <summary>外観設計情報</summary>
        [System.Xml.Serialization.XmlElement(IsNullable = false)]
        public DesignSettings DesignSettings
        {
            get
            {
                return m_oDesignSettings;
            }
            set
            {
                if (value != m_oDesignSettings)
                {
                    m_oDesignSettings = value;
                    NotifyPropertyChanged("DesignSettings");
                }
            }
        }
        #endregion

        #region Function
        /// <summary>
        /// オブジェクトの複製を生成する。
        /// </summary>
        /// <returns>複製生成されたオブジェクト</returns>
        public override object Clone()
        {
            // The new instance starts with FileVersion 7, empty strings, Shift_JIS and new nested
            // settings. The assignments below overwrite these, and each value that differs raises
            // a notification on the clone.
            FormatIntermediateFile clone = new FormatIntermediateFile();

            clone.CreatorProductName = this.CreatorProductName;
            clone.CreatorProductVersion = this.CreatorProductVersion;
            clone.FileType = this.FileType;
            clone.FileVersion = this.FileVersion;
            clone.DefaultPrinter = this.DefaultPrinter;
            clone.CodePageName = this.CodePageName;
            // Nested settings are deep-copied. A null source stays null rather than keeping the
            // constructor's default instance.
            if (this.FileInfoSettings != null)
            {
                clone.FileInfoSettings = this.FileInfoSettings.Clone() as FileInfoSettings;
            }
            else
            {
                clone.FileInfoSettings = null;
            }
            if (this.DesignSettings != null)
            {
                // DesignSettings.Clone recurses into the sheet, layout, print, front design and
                // display settings, so the whole design tree is copied.
                clone.DesignSettings = this.DesignSettings.Clone() as DesignSettings;
            }
            else
            {
                clone.DesignSettings = null;
            }
            
            return clone;
        }
        #endregion

        #endregion

        #region private class
        /// <summary>
        /// Holds the file-format version constant. Changing 7 here changes the version stamped on
        /// every newly created file.
        /// </summary>
        private static class Const
        {
            public const int ApplicationFileVersion = 7;
        }
        #endregion
    }
    #endregion
}
