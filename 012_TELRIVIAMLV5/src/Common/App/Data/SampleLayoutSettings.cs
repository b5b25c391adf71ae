using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// サンプルレイアウト定義ファイル（共通データフォルダ\SampleLayout\&lt;カルチャ&gt;\SampleLayoutSettings.xml）。
    /// Read by ManagerBase.LoadSampleLayoutSettings; titles must be unique within the file.
    /// </summary>
    [Serializable]
    [XmlRoot("SampleLayoutSettings")]
    public class SampleLayoutSettings
    {
        /// <summary>定義ファイルのフォルダ名（共通データフォルダの下）</summary>
        public const string FolderName = "SampleLayout";

        /// <summary>定義ファイル名</summary>
        public const string SettingsFileName = "SampleLayoutSettings.xml";

        /// <summary>
        /// XmlSerializer calls this constructor before reading. Creating the list here means a file
        /// without a SampleLayouts element gives an empty list, not null.
        /// </summary>
        public SampleLayoutSettings()
        {
            this.SampleLayouts = new ArrayOfSampleLayout();
        }

        /// <summary>サンプルレイアウトの一覧</summary>
        [XmlArray("SampleLayouts")]
        [XmlArrayItem("SampleLayout")]
        public ArrayOfSampleLayout SampleLayouts { get; set; }
    }

    /// <summary>
    /// サンプルレイアウトの一覧。
    /// </summary>
    [Serializable]
    public class ArrayOfSampleLayout : MLDataCollectionBase<SampleLayout>
    {
        /// <summary>
        /// This is a deep copy: every layout is cloned. Null entries stay null, so the count and
        /// the positions match the source.
        /// </summary>
        public override object Clone()
        {
            ArrayOfSampleLayout oClone = new ArrayOfSampleLayout();
            foreach (SampleLayout oItem in this)
            {
                oClone.Add(oItem == null ? null : oItem.Clone() as SampleLayout);
            }
            return oClone;
        }
    }

    /// <summary>
    /// サンプルレイアウト 1 件。
    /// The layout file is named relative to the definition file's folder unless it is a full
    /// path.
    /// </summary>
    [Serializable]
    public class SampleLayout : MLDataBase
    {
        /// <summary>
        /// Unlike the other settings classes, these fields start as null. A layout whose XML lacks
        /// an element keeps null for that property.
        /// </summary>
        private string m_sTitle;
        private string m_sUse;
        private string m_sPrinterModel;
        private string m_sPaperSize;
        private string m_sComment;
        private string m_sFileName;

        /// <summary>タイトル</summary>
        public string Title
        {
            get { return m_sTitle; }
            set
            {
                if (value != m_sTitle)
                {
                    m_sTitle = value;
                    NotifyPropertyChanged("Title");
                }
            }
        }

        /// <summary>用途</summary>
        public string Use
        {
            get { return m_sUse; }
            set
            {
                if (value != m_sUse)
                {
                    m_sUse = value;
                    NotifyPropertyChanged("Use");
                }
            }
        }

        /// <summary>プリンタの機種（プリンタ情報の Model）</summary>
        public string PrinterModel
        {
            get { return m_sPrinterModel; }
            set
            {
                if (value != m_sPrinterModel)
                {
                    m_sPrinterModel = value;
                    NotifyPropertyChanged("PrinterModel");
                }
            }
        }

        /// <summary>用紙サイズ（表示用の文字列）</summary>
        public string PaperSize
        {
            get { return m_sPaperSize; }
            set
            {
                if (value != m_sPaperSize)
                {
                    m_sPaperSize = value;
                    NotifyPropertyChanged("PaperSize");
                }
            }
        }

        /// <summary>コメント</summary>
        public string Comment
        {
            get { return m_sComment; }
            set
            {
                if (value != m_sComment)
                {
                    m_sComment = value;
                    NotifyPropertyChanged("Comment");
                }
            }
        }

        /// <summary>レイアウトファイル名</summary>
        public string FileName
        {
            get { return m_sFileName; }
            set
            {
                if (value != m_sFileName)
                {
                    m_sFileName = value;
                    NotifyPropertyChanged("FileName");
                    // FullPath is derived from FileName, so bindings on it are told to refresh
                    // whenever FileName changes.
                    NotifyPropertyChanged("FullPath");
                }
            }
        }

        /// <summary>レイアウトファイルのフルパス</summary>
        [XmlIgnore]
        public string FullPath
        {
            // The path is resolved again on every read, against the definition file's path. When
            // Manager.App is null, null is passed as that base. [XmlIgnore] keeps this derived
            // value out of the file.
            get { return CommonDataFile.GetFullPath(m_sFileName, Manager.App != null ? Manager.App.SampleLayoutSettingsFilePath : null); }
        }

        /// <summary>
        /// FullPath is not copied; the clone derives it from its own FileName.
        /// </summary>
        public override object Clone()
        {
            SampleLayout oClone = new SampleLayout();
            oClone.Title = this.Title;
            oClone.Use = this.Use;
            oClone.PrinterModel = this.PrinterModel;
            oClone.PaperSize = this.PaperSize;
            oClone.Comment = this.Comment;
            oClone.FileName = this.FileName;
            return oClone;
        }
    }
}
