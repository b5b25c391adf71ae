using System;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// プリセットグラフィック定義ファイル（共通データフォルダ\PresetGraphic\&lt;カルチャ&gt;\PresetGraphicSettings.xml）。
    /// Read by ManagerBase.LoadPresetGraphicSettings; names must be unique within the file.
    /// </summary>
    [Serializable]
    [XmlRoot("PresetGraphicSettings")]
    public class PresetGraphicSettings
    {
        /// <summary>定義ファイルのフォルダ名（共通データフォルダの下）</summary>
        public const string FolderName = "PresetGraphic";

        /// <summary>定義ファイル名</summary>
        public const string SettingsFileName = "PresetGraphicSettings.xml";

        public PresetGraphicSettings()
        {
            // The list starts empty, so a definition file without a PresetGraphics element still
            // yields a non-null list.
            this.PresetGraphics = new ArrayOfPresetGraphic();
        }

        /// <summary>プリセットグラフィックの一覧</summary>
        [XmlArray("PresetGraphics")]
        [XmlArrayItem("PresetGraphic")]
        public ArrayOfPresetGraphic PresetGraphics { get; set; }
    }

    /// <summary>
    /// プリセットグラフィックの一覧。
    /// </summary>
    [Serializable]
    public class ArrayOfPresetGraphic : MLDataCollectionBase<PresetGraphic>
    {
        /// <summary>名前でプリセットグラフィックを参照する（無ければ null）</summary>
        public PresetGraphic GetPresetGraphic(string sName)
        {
            // A null or empty name never matches, even an item whose Name is null or empty.
            if (string.IsNullOrEmpty(sName))
            {
                return null;
            }
            // The first match wins, so a later item with a duplicate name cannot be reached by
            // name. The == comparison is ordinal and case-sensitive, and null items are skipped.
            return this.FirstOrDefault(oItem => oItem != null && oItem.Name == sName);
        }

        public override object Clone()
        {
            ArrayOfPresetGraphic oClone = new ArrayOfPresetGraphic();
            foreach (PresetGraphic oItem in this)
            {
                // Null entries stay null so that positions in the copy match the source.
                oClone.Add(oItem == null ? null : oItem.Clone() as PresetGraphic);
            }
            return oClone;
        }
    }

    /// <summary>
    /// プリセットグラフィック 1 件。
    /// The definition names an image file (relative to the definition file's folder unless it is
    /// a full path). The image is read on first use and binarized with the simple method at the
    /// default threshold; the 1bpp data is what a graphic object that calls the preset prints.
    /// </summary>
    [Serializable]
    public class PresetGraphic : MLDataBase
    {
        private string m_sName;
        private string m_sUse;
        private string m_sResolution;
        private string m_sComment;
        private string m_sSize;
        private string m_sFileName;

        /// <summary>
        /// These cache fields are not persisted. A newly read definition loads its image on first
        /// access.
        /// </summary>
        [NonSerialized]
        private BitmapSource m_oSimpleBinarizationBitmap;
        [NonSerialized]
        private byte[] m_oSimpleBinarizationBinaryData;
        [NonSerialized]
        private bool m_bIsLoaded;

        /// <summary>名前（呼出名）</summary>
        public string Name
        {
            get { return m_sName; }
            set
            {
                if (value != m_sName)
                {
                    m_sName = value;
                    NotifyPropertyChanged("Name");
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

        /// <summary>解像度（表示用の文字列）</summary>
        public string Resolution
        {
            get { return m_sResolution; }
            set
            {
                if (value != m_sResolution)
                {
                    m_sResolution = value;
                    NotifyPropertyChanged("Resolution");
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

        /// <summary>サイズ（表示用の文字列）</summary>
        public string Size
        {
            get { return m_sSize; }
            set
            {
                if (value != m_sSize)
                {
                    m_sSize = value;
                    NotifyPropertyChanged("Size");
                }
            }
        }

        /// <summary>画像ファイル名</summary>
        public string FileName
        {
            get { return m_sFileName; }
            set
            {
                if (value != m_sFileName)
                {
                    m_sFileName = value;
                    // Changing the file discards the cached image and print data, so the next
                    // access loads the new file.
                    m_bIsLoaded = false;
                    m_oSimpleBinarizationBitmap = null;
                    m_oSimpleBinarizationBinaryData = null;
                    NotifyPropertyChanged("FileName");
                }
            }
        }

        /// <summary>画像ファイルのフルパス</summary>
        [XmlIgnore]
        public string FullPath
        {
            // Relative names resolve against the definition file's path. Before Manager.App is
            // set, null is passed as that path.
            get { return CommonDataFile.GetFullPath(m_sFileName, Manager.App != null ? Manager.App.PresetGraphicSettingsFilePath : null); }
        }

        /// <summary>簡易 2 値化した画像（読めない場合は null）</summary>
        [XmlIgnore]
        public BitmapSource SimpleBinarizationBitmap
        {
            get
            {
                this.Load();
                return m_oSimpleBinarizationBitmap;
            }
        }

        /// <summary>簡易 2 値化した 1bpp の印字データ（読めない場合は null）</summary>
        [XmlIgnore]
        public byte[] SimpleBinarizationBinaryData
        {
            get
            {
                this.Load();
                return m_oSimpleBinarizationBinaryData;
            }
        }

        /// <summary>画像のピクセルサイズ（読めない場合は 0x0）</summary>
        [XmlIgnore]
        public IntSize BitmapSize
        {
            get
            {
                BitmapSource oBitmap = this.SimpleBinarizationBitmap;
                // A failed load gives 0x0 instead of null, so callers can read the size without a
                // null check.
                return oBitmap == null ? new IntSize(0, 0) : new IntSize(oBitmap.PixelWidth, oBitmap.PixelHeight);
            }
        }

        public override object Clone()
        {
            PresetGraphic oClone = new PresetGraphic();
            oClone.Name = this.Name;
            oClone.Use = this.Use;
            oClone.Resolution = this.Resolution;
            oClone.Comment = this.Comment;
            oClone.Size = this.Size;
            // Setting FileName clears the clone's cache, so the cache fields must be copied after
            // this line.
            oClone.FileName = this.FileName;
            // The loaded image is shared: it is frozen, and the print data is never changed.
            oClone.m_bIsLoaded = this.m_bIsLoaded;
            oClone.m_oSimpleBinarizationBitmap = this.m_oSimpleBinarizationBitmap;
            oClone.m_oSimpleBinarizationBinaryData = this.m_oSimpleBinarizationBinaryData;
            return oClone;
        }

        private void Load()
        {
            if (m_bIsLoaded)
            {
                return;
            }
            // The object is marked loaded before the attempt, so a missing or unreadable file is
            // tried only once. The null results stay until FileName changes.
            m_bIsLoaded = true;
            try
            {
                string sPath = this.FullPath;
                // A missing file is not treated as an error: nothing is logged and both results
                // stay null.
                if (string.IsNullOrEmpty(sPath) || !System.IO.File.Exists(sPath))
                {
                    return;
                }
                BitmapSource oSource = LibImage.GetBitmapSource(sPath);
                byte[] oPixels;
                // If the image cannot be read or binarized, both results stay null.
                if (oSource == null || !LibImage.CreatePrintGraphicWithSimple(oSource, true, out oPixels, Design.Data.DesignObject.SimpleGraphic.Default))
                {
                    return;
                }
                m_oSimpleBinarizationBinaryData = oPixels;
                // The preview is rebuilt from the 1bpp data at the source's pixel size, so it
                // shows exactly the pixels that get printed.
                m_oSimpleBinarizationBitmap = LibImage.GetBitmapSourceFrom1bppPixels(oSource.PixelWidth, oSource.PixelHeight, oPixels);
            }
            catch (Exception ex)
            {
                // Both results are cleared because the print data may already be set when building
                // the bitmap throws. This keeps print data from existing without its bitmap.
                Manager.App?.OutputExceptionLog(ex);
                m_oSimpleBinarizationBitmap = null;
                m_oSimpleBinarizationBinaryData = null;
            }
        }
    }
}
