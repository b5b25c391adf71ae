/*
 * Groups the settings of one input screen: print operation, external file, ODBC, Excel, display
 * and preview settings, plus the array of input objects. Each of these is held in a field that
 * starts as a new empty instance. Each main property raises NotifyPropertyChanged only when a
 * different instance is assigned, so replacing a whole sub-object is reported, but changes made
 * inside a sub-object are not reported by this class. The Old* properties are plain XmlIgnore
 * slots that serialization skips and Clone does not copy. ShouldSerializeExcelSettings decides
 * from the loaded file whether ExcelSettings is written, and Clone builds a member-by-member deep
 * copy.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 入力オブジェクト情報を定義します。
    /// </summary>
    [Serializable]
    public class InputSettings : MLDataBase
    {
        /// <summary>
        /// 印刷操作設定のデータ情報を取得もしくは設定します。
        /// </summary>
        private PrintOperationSettings m_oPrintOperationSettings = new PrintOperationSettings();
        /// <summary>
        /// 外部ファイルのデータ情報を取得もしくは設定します。
        /// </summary>
        private ExternalFileSettings m_oExternalFileSettings = new ExternalFileSettings();
        /// <summary>
        /// ODBC設定のデータ情報を取得もしくは設定します。
        /// </summary>
        private OdbcSettings m_oOdbcSettings = new OdbcSettings();
        /// <summary>
        /// Excel設定のデータ情報を取得もしくは設定します。
        /// </summary>
        private ExcelSettings m_oExcelSettings = new ExcelSettings();
        /// <summary>
        /// 画面表示設定のデータ情報を取得もしくは設定します。
        /// </summary>
        private DisplaySettings m_oDisplaySettings = new DisplaySettings();
        /// <summary>
        /// 入力オブジェクト情報配列を取得もしくは設定します。
        /// </summary>
        private ArrayOfInputObject m_oInputObjects = new ArrayOfInputObject();
        /// <summary>
        /// プレビューのデータ情報を取得もしくは設定します。
        /// </summary>
        private PreviewSettings m_oPreviewSettings = new PreviewSettings();

        #region 初期化

        /// <summary>
        /// 入力オブジェクト情報を定義します。
        /// </summary>
        public InputSettings()
        {

        }

        #endregion
        #region プロパティ

        /// <summary>
        /// 印刷操作設定のデータ情報を取得する独自プロパティです。
        /// ※ XmlSerializerでのシリアライズを無視します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public PrintOperationSettings OldPrintOperationSettings { get; set; }
        /// <summary>
        /// 印刷操作設定のデータ情報を取得もしくは設定します。
        /// </summary>
        public PrintOperationSettings PrintOperationSettings
        {
            // The getter returns the held instance itself, so callers edit the live settings
            // object rather than a copy.
            get
            {
                return m_oPrintOperationSettings;
            }
            set
            {
                // The comparison uses !=, so assigning the instance already held raises no
                // notification; the same compare-then-notify pattern is used by every main
                // property below.
                if (m_oPrintOperationSettings != value)
                {
                    m_oPrintOperationSettings = value;
                    // The string must match the property name exactly for bindings to pick up the
                    // change.
                    NotifyPropertyChanged("PrintOperationSettings");
                }
            }
        }
        /// <summary>
        /// 外部ファイルのデータ情報を取得する独自プロパティです。
        /// ※ XmlSerializerでのシリアライズを無視します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ExternalFileSettings OldExternalFileSettings { get; set; }
        /// <summary>
        /// 外部ファイルのデータ情報を取得もしくは設定します。
        /// </summary>
        public ExternalFileSettings ExternalFileSettings
        {
            get
            {
                return m_oExternalFileSettings;
            }
            set
            {
                if (m_oExternalFileSettings != value)
                {
                    m_oExternalFileSettings = value;
                    NotifyPropertyChanged("ExternalFileSettings");
                }
            }
        }
        /// <summary>
        /// ODBC設定のデータ情報を取得する独自プロパティです。
        /// ※ XmlSerializerでのシリアライズを無視します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public OdbcSettings OldOdbcSettings { get; set; }
        /// <summary>
        /// ODBC設定のデータ情報を取得もしくは設定します。
        /// </summary>
        public OdbcSettings OdbcSettings
        {
            get
            {
                return m_oOdbcSettings;
            }
            set
            {
                if (m_oOdbcSettings != value)
                {
                    m_oOdbcSettings = value;
                    NotifyPropertyChanged("OdbcSettings");
                }
            }
        }

        /// <summary>
        /// Excel情報の取得の独自プロパティです。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ExcelSettings OldExcelSettings { get; set; }

        /// <summary>
        /// Excel情報の取得の独自プロパティです。
        /// </summary>
        public ExcelSettings ExcelSettings
        {
            get
            {
                return m_oExcelSettings;
            }
            set
            {
                if (m_oExcelSettings != value)
                {
                    m_oExcelSettings = value;
                    NotifyPropertyChanged("ExcelSettings");
                }
            }
        }
        /// <summary>
        /// ExcelSettingsVar3の読み込みが失敗しない場合に、
        /// SerializationRepositoryのシリアライズ対象にしない。(MLV6Ver3対応)
        /// </summary>
        public bool ShouldSerializeExcelSettings()
        {
            // Named after the ShouldSerialize<Property> pattern, so a serializer that honors it
            // asks this method before writing ExcelSettings: true keeps the element, false omits
            // it. The file whose version is tested is chosen first, then its version or the Excel
            // flag decides.
            try
            {
                // MLV6判定
                TELRIVIA.MLV5.Common.File.Data.MLFile obMLFile = Manager.File.MLFile;
                // When the application type is MLPresetPrint, the version check is made against
                // MLPresetPrintMLFile instead of MLFile.
                if (Manager.App.ApplicationType == TELRIVIA.MLV5.Common.App.EnumApplicationType.MLPresetPrint)
                {
                    obMLFile = Manager.File.MLPresetPrintMLFile;
                }
                if (obMLFile != null)
                {
                    // With a file loaded, ExcelSettings is written only if IsFileVersionAtLeast
                    // reports that file as version 3 or later of the MLV6 format.
                    return obMLFile.IsFileVersionAtLeast(3, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6, false);
                }
                else
                {
                    // Here obMLFile is already known to be null, so the result comes from
                    // IsIgnoreSerializationMLV6Ver3 alone: false when that flag is set, true
                    // otherwise.
                    return !this.ExcelSettings.IsIgnoreSerializationMLV6Ver3 && obMLFile == null;
                }
            }
            catch
            {
                // Any exception thrown while reading the manager state or the Excel flag makes the
                // answer false, so ExcelSettings is left out instead of the serialization failing.
                return false;
            }
        }
        /// <summary>
        /// 画面表示設定のデータ情報を取得もしくは設定します。
        /// </summary>
        public DisplaySettings DisplaySettings
        {
            get
            {
                return m_oDisplaySettings;
            }
            set
            {
                if (m_oDisplaySettings != value)
                {
                    m_oDisplaySettings = value;
                    NotifyPropertyChanged("DisplaySettings");
                }
            }
        }
        /// <summary>
        /// 入力オブジェクトの情報配列を取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(Input))]
        [System.Xml.Serialization.XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(Text))]
        [System.Xml.Serialization.XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(Image))]
        [System.Xml.Serialization.XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(Button))]
        [System.Xml.Serialization.XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(Line))]
        [System.Xml.Serialization.XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(Triangle))]
        [System.Xml.Serialization.XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(Rectangle))]
        [System.Xml.Serialization.XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Input.Data", Type = typeof(Circle))]
        public ArrayOfInputObject InputObjects
        {
            get
            {
                return m_oInputObjects;
            }
            set
            {
                if (m_oInputObjects != value)
                {
                    m_oInputObjects = value;
                    NotifyPropertyChanged("InputObjects");
                }
            }
        }
        /// <summary>
        /// ラベルプレビューのデータ情報を取得もしくは設定します。
        /// </summary>
        public PreviewSettings PreviewSettings
        {
            get
            {
                return m_oPreviewSettings;
            }
            set
            {
                if(m_oPreviewSettings != value)
                {
                    m_oPreviewSettings = value;
                    NotifyPropertyChanged("PreviewSettings");
                }
            }
        }

        #endregion
        #region メソッド

        /// <summary>
        /// オブジェクトの複製を作成します。
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override object Clone()
        {
            // A fresh instance already holds new default sub-objects. Each one below is replaced
            // either with a clone of this object's member or with null. Each replacement goes
            // through the property setter, so the copy raises one change notification per member.
            // The Old* properties stay null in the copy.
            InputSettings obj = new InputSettings();

            if (this.PrintOperationSettings != null)
            {
                // The as cast yields null if Clone returns some other type, and the copy then
                // holds null for that member.
                obj.PrintOperationSettings = this.PrintOperationSettings.Clone() as PrintOperationSettings;
            }
            else
            {
                obj.PrintOperationSettings = null;
            }
            if (this.ExternalFileSettings != null)
            {
                obj.ExternalFileSettings = this.ExternalFileSettings.Clone() as ExternalFileSettings;
            }
            else
            {
                obj.ExternalFileSettings = null;
            }
            if (this.OdbcSettings != null)
            {
                obj.OdbcSettings = this.OdbcSettings.Clone() as OdbcSettings;
            }
            else
            {
                obj.OdbcSettings = null;
            }
            if (this.ExcelSettings != null)
            {
                obj.ExcelSettings = this.ExcelSettings.Clone() as ExcelSettings;
            }
            else
            {
                obj.ExcelSettings = null;
            }
            if (this.DisplaySettings != null)
            {
                obj.DisplaySettings = this.DisplaySettings.Clone() as DisplaySettings;
            }
            else
            {
                obj.DisplaySettings = null;
            }
            // How deeply the individual input objects are copied is decided by
            // ArrayOfInputObject's own Clone.
            if (this.InputObjects != null)
            {
                obj.InputObjects = this.InputObjects.Clone() as ArrayOfInputObject;
            }
            else
            {
                obj.InputObjects = null;
            }
            if (this.PreviewSettings != null)
            {
                obj.PreviewSettings = this.PreviewSettings.Clone() as PreviewSettings;
            }
            else
            {
                obj.PreviewSettings = null;
            }
          
            return obj;
        }

        #endregion
    }
}
