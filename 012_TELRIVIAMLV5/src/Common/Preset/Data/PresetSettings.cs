/*
 * Keeps the preset configuration: the registered preset layout and sort file paths, a maximum
 * count for each list, and a file version. These are serialised as XML to one fixed file under the
 * common application data folder. Callers open that file with GetFileStream, whose access mode
 * depends on the running application type, and pass the stream to Load to get an instance. They
 * change the instance through AddLayout and AddSort and write it back with Save on a writable
 * stream. Setters notify only on a real change, and XmlIgnore members such as IsEditing never
 * reach the file.
 */
namespace TELRIVIA.MLV5.Common.Preset.Data
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// プリセット用設定値を格納するクラスを定義します。
    /// </summary>
    public class PresetSettings : MLDataBase
    {
        #region Constants

        /// <summary>
        /// PresetSettingsクラスの定数を提供します。
        /// </summary>
        private static class StaticConst
        {
            /// <summary>設定ファイル名</summary>
            [XmlIgnore()]
            public const string SettingsFileName = "PresetSettings.xml";

            /// <summary>アプリケーションのファイルバージョン</summary>
            [XmlIgnore()]
            public const int ApplicationFileVersion = 1;

            /// <summary>プリセットレイアウトファイルの最大登録数</summary>
            [XmlIgnore()]
            public const int PresetLayoutFileMaxCount = 9999;

            /// <summary>プリセットソートファイルの最大登録数</summary>
            [XmlIgnore()]
            public const int PresetSortFileMaxCount = 9999;
        }

        #endregion

        #region 変数宣言

        /// <summary>
        /// このクラスのFileVersionプロパティの値を格納するフィールドを表します。
        /// </summary>
        private int m_nFileVersion;

        /// <summary>
        /// このクラスのPresetLayoutFileMaxCountプロパティの値を格納するフィールドを表します。
        /// </summary>
        private int m_nPresetLayoutFileMaxCount;

        /// <summary>
        /// このクラスのPresetLayoutFilesプロパティの値を格納するフィールドを表します。
        /// </summary>
        private ArrayOfPresetMLFile m_oPresetLayoutFiles;

        /// <summary>
        /// このクラスのPresetSortFileMaxCountプロパティの値を格納するフィールドを表します。
        /// </summary>
        private int m_nPresetSortFileMaxCount;

        /// <summary>
        /// このクラスのPresetSortFilesプロパティの値を格納するフィールドを表します。
        /// </summary>
        private ArrayOfPresetMLFile m_oPresetSortFiles;

        /// <summary>
        /// このクラスのIsEditingプロパティの値を格納するフィールドを表します。
        /// </summary>
        private bool m_bIsEditing;

        #endregion

        #region Constructor

        /// <summary>
        /// TELRIVIA.MLV5.Common.Preset.Data.PresetSettingsクラスのデフォルトのコンストラクタです。
        /// </summary>
        public PresetSettings()
            : base()
        {
            // FileVersion starts at the application version and both limits start at 9999. A new
            // instance, or one loaded without those elements, therefore accepts up to 9999 layout
            // paths and 9999 sort paths.
            this.m_nFileVersion = ApplicationFileVersion;
            // Both lists start empty rather than null, so Count and HasFile work on a fresh
            // instance without checks.
            this.m_oPresetLayoutFiles = new ArrayOfPresetMLFile();
            this.m_oPresetSortFiles = new ArrayOfPresetMLFile();
            this.m_nPresetLayoutFileMaxCount = StaticConst.PresetLayoutFileMaxCount;
            this.m_nPresetSortFileMaxCount = StaticConst.PresetSortFileMaxCount;

            return;
        }

        #endregion

        #region プロパティアクセサ

        /// <summary>
        /// プリセット用設定ファイルのファイルパスを取得します。
        /// </summary>
        [XmlIgnore()]
        public static string FilePath
        {
            get
            {
                // The result is CommonApplicationData\TELRIVIA\MLV6\PresetSettings.xml, one file
                // shared by all users of the machine.
                return (Path.Combine(
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TELRIVIA\\MLV6"),
                    StaticConst.SettingsFileName));
            }
        }

        /// <summary>
        /// このクラスのファイルバージョンを取得、又は設定します。
        /// </summary>
        public int FileVersion
        {
            get
            {
                return this.m_nFileVersion;
            }
            set
            {
                // Notification is skipped when the value is unchanged, so Save stamping an already
                // current version raises nothing.
                if (value == this.m_nFileVersion)
                {
                    return;
                }

                this.m_nFileVersion = value;

                this.NotifyPropertyChanged("FileVersion");

                return;
            }
        }

        /// <summary>
        /// アプリケーションのファイルバージョンを取得します。
        /// </summary>
        [XmlIgnore()]
        public static int ApplicationFileVersion
        {
            get
            {
                return StaticConst.ApplicationFileVersion;
            }
        }

        /// <summary>
        /// プリセットレイアウトファイルの最大登録数を取得、又は設定します。
        /// </summary>
        public int PresetLayoutFileMaxCount
        {
            get
            {
                return this.m_nPresetLayoutFileMaxCount;
            }
            set
            {
                if (value == this.m_nPresetLayoutFileMaxCount)
                {
                    return;
                }

                this.m_nPresetLayoutFileMaxCount = value;

                this.NotifyPropertyChanged("PresetLayoutFileMaxCount");

                return;
            }
        }

        /// <summary>
        /// プリセットレイアウトファイルの一覧を取得、又は設定します。
        /// </summary>
        public ArrayOfPresetMLFile PresetLayoutFiles
        {
            get
            {
                return this.m_oPresetLayoutFiles;
            }
            set
            {
                // This is a reference comparison. Assigning a different list with equal contents
                // still replaces the list and raises the notification.
                if (value == this.m_oPresetLayoutFiles)
                {
                    return;
                }

                this.m_oPresetLayoutFiles = value;

                this.NotifyPropertyChanged("PresetLayoutFiles");

                return;
            }
        }

        /// <summary>
        /// プリセットソートファイルの最大登録数を取得、又は設定します。
        /// </summary>
        public int PresetSortFileMaxCount
        {
            get
            {
                return this.m_nPresetSortFileMaxCount;
            }
            set
            {
                if (value == this.m_nPresetSortFileMaxCount)
                {
                    return;
                }

                this.m_nPresetSortFileMaxCount = value;

                this.NotifyPropertyChanged("PresetSortFileMaxCount");

                return;
            }
        }

        /// <summary>
        /// プリセットソートファイルの一覧を取得、又は設定します。
        /// </summary>
        public ArrayOfPresetMLFile PresetSortFiles
        {
            get
            {
                return this.m_oPresetSortFiles;
            }
            set
            {
                if (value == this.m_oPresetSortFiles)
                {
                    return;
                }

                this.m_oPresetSortFiles = value;

                this.NotifyPropertyChanged("PresetSortFiles");

                return;
            }
        }

        /// <summary>
        /// このクラスが編集中か否かを示す値を取得、又は設定します。
        /// </summary>
        [XmlIgnore()]
        public bool IsEditing
        {
            get
            {
                return this.m_bIsEditing;
            }
            set
            {
                if (value == this.m_bIsEditing)
                {
                    return;
                }

                this.m_bIsEditing = value;

                this.NotifyPropertyChanged("IsEditing");

                return;
            }
        }

        /// <summary>
        /// プリセットレイアウトファイルを追加できるか否かを示す値を取得します。
        /// </summary>
        [XmlIgnore()]
        public bool IsAbleToAddLayout
        {
            get
            {
                // True while strictly fewer paths are registered than the limit. With the default
                // of 9999, a list of 9998 paths allows one more add, and at 9999 paths further
                // adds are refused.
                return (this.m_oPresetLayoutFiles.Count < this.m_nPresetLayoutFileMaxCount);
            }
        }

        /// <summary>
        /// プリセットソートファイルを追加できるか否かを示す値を取得します。
        /// </summary>
        [XmlIgnore()]
        public bool IsAbleToAddSort
        {
            get
            {
                return (this.m_oPresetSortFiles.Count < this.m_nPresetSortFileMaxCount);
            }
        }

        /// <summary>
        /// プリセット用設定ファイルを新規作成するか否かを示す値を取得します。
        /// </summary>
        public static bool IsCreateNew
        {
            get
            {
                // True only for the maintenance and convert application types, and only while the
                // file does not exist. For every other application type it is false.
                return ((Manager.App.ApplicationType == TELRIVIA.MLV5.Common.App.EnumApplicationType.MLPresetMaintenance
                    || Manager.App.ApplicationType == TELRIVIA.MLV5.Common.App.EnumApplicationType.MLConvert)
                    && !IsFileExists());
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// このクラスの複製を作成します。
        /// </summary>
        /// <returns>
        /// このクラスの複製を格納したSATO.MLV5.Common.Preset.Data.PresetSettingsクラスのインスタンス。
        /// </returns>
        public override object Clone()
        {
            // Only the version and copies of the two lists are carried over, and a null list stays
            // null. The maximum counts come from the constructor constants, and IsEditing starts
            // as false in the copy.
            return (new PresetSettings()
            {
                FileVersion = this.FileVersion,
                PresetLayoutFiles = ((this.PresetLayoutFiles != null) ? (this.PresetLayoutFiles.Clone() as ArrayOfPresetMLFile) : null),
                PresetSortFiles = ((this.PresetSortFiles != null) ? (this.PresetSortFiles.Clone() as ArrayOfPresetMLFile) : null),
            });
        }

        /// <summary>
        /// アプリケーションの種類に応じて、プリセット用設定ファイルのファイルストリームを開きます。
        /// </summary>
        /// <returns>
        /// 開いたファイルストリーム。又はファイルが存在しない場合にnull参照（Nothing）。
        /// </returns>
        /// <exception cref="System.InvalidOperationException">
        /// 対応していないアプリケーションの種類。
        /// </exception>
        public static FileStream GetFileStream()
        {
            FileStream oFileStream = null;

            // Maintenance and convert open the file for reading and writing. FileShare.Read lets
            // other processes read the file, but not write to it, until the stream is closed.
            if (Manager.App.ApplicationType == TELRIVIA.MLV5.Common.App.EnumApplicationType.MLPresetMaintenance
                || Manager.App.ApplicationType == TELRIVIA.MLV5.Common.App.EnumApplicationType.MLConvert)
            {
                if (IsFileExists())
                {
                    oFileStream = new FileStream(FilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                }
                else
                {
                    // OpenOrCreate creates an empty file at this point. The folder must already
                    // exist, otherwise FileStream throws DirectoryNotFoundException.
                    oFileStream = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                }
            }
            else if (Manager.App.ApplicationType == TELRIVIA.MLV5.Common.App.EnumApplicationType.MLPresetPrint)
            {
                // The print type only reads the file, and a missing file yields a null stream
                // rather than an exception.
                if (System.IO.File.Exists(FilePath))
                {
                    oFileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
            }
            else
            {
                // Any other application type gets InvalidOperationException, and no stream is
                // opened.
                throw new InvalidOperationException();
            }

            return oFileStream;
        }

        /// <summary>
        /// 指定のファイルストリームからプリセット用設定値を読み込みます。
        /// </summary>
        /// <param name="oFileStream">読み込むファイルストリーム。</param>
        /// <returns>
        /// 読み込んだプリセット用設定値。ファイルが存在しない場合は新規のインスタンス。
        /// </returns>
        /// <exception cref="System.IO.FileLoadException">読み込みに失敗した場合。</exception>
        public static PresetSettings Load(FileStream oFileStream)
        {
            PresetSettings oPresetSettings = null;

            try
            {
                // Existence is checked on FilePath, not on the stream. When the file is missing
                // nothing is read, so the stream passed in may be null.
                if (IsFileExists())
                {
                    XmlSerializer oSerializer = new XmlSerializer(typeof(PresetSettings));
                    // XmlSerializer builds the object through the default constructor and then
                    // sets only the elements found in the file, so missing elements keep the
                    // constructor values. A file that exists but is empty fails here and ends in
                    // FileLoadException.
                    oPresetSettings = oSerializer.Deserialize(oFileStream) as PresetSettings;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including malformed XML, is rethrown as FileLoadException with the
                // original message built into its text. The finally block still runs, but its
                // fallback instance is not returned when this exception is thrown.
                throw new FileLoadException(StringResource.MessageBoxText.GetLoadPresetSettingsFailed(ex.Message));
            }
            finally
            {
                if (oPresetSettings == null)
                {
                    // Reached without an exception when the file does not exist, so callers get a
                    // default instance instead of null.
                    oPresetSettings = new PresetSettings();
                }
            }

            return oPresetSettings;
        }

        /// <summary>
        /// プリセット用設定ファイルが存在するか否かを判断します。
        /// </summary>
        /// <returns>存在する場合にtrue、それ以外はfalse。</returns>
        public static bool IsFileExists()
        {
            return System.IO.File.Exists(FilePath);
        }

        /// <summary>
        /// プリセットレイアウトファイルを追加します。
        /// </summary>
        /// <param name="sFilePath">追加するファイルのパス。</param>
        /// <param name="bIsLoadFile">追加前にファイルを読み込んで確認する場合にtrue。</param>
        /// <returns>追加した場合にEnumResult.OK、既に登録済みの場合にEnumResult.Cancel。</returns>
        public EnumResult AddLayout(string sFilePath, bool bIsLoadFile)
        {
            // The duplicate check runs first. Re-adding a registered path returns Cancel even when
            // the list is full, and changes nothing.
            if (this.PresetLayoutFiles.HasFile(sFilePath))
            {
                return EnumResult.Cancel;
            }

            if (!this.IsAbleToAddLayout)
            {
                // Reaching the limit is reported with a plain Exception whose message includes the
                // limit, not with an EnumResult value.
                throw new Exception(StringResource.MessageBoxText.GetCannotEntryOutOfRangeLayout(this.m_nPresetLayoutFileMaxCount));
            }

            if (bIsLoadFile)
            {
                // The file is opened and loaded to check it before it is registered. If either
                // call throws, the using block disposes the resource, the exception propagates and
                // the path is not added.
                using (TELRIVIA.MLV5.Common.File.PresetFileResource oResource = new TELRIVIA.MLV5.Common.File.PresetFileResource(sFilePath, EnumFileType.Layout))
                {
                    oResource.OpenMLFile();
                    oResource.LoadMLFile();
                }
            }

            // Only the path string is stored. The loaded file content is discarded with the
            // resource.
            this.PresetLayoutFiles.Add(sFilePath);

            return EnumResult.OK;
        }

        /// <summary>
        /// プリセットソートファイルを追加します。
        /// </summary>
        /// <param name="sFilePath">追加するファイルのパス。</param>
        /// <param name="bIsLoadFile">追加前にファイルを読み込んで確認する場合にtrue。</param>
        /// <returns>追加した場合にEnumResult.OK、既に登録済みの場合にEnumResult.Cancel。</returns>
        public EnumResult AddSort(string sFilePath, bool bIsLoadFile)
        {
            // Follows the same order as AddLayout: duplicate check, limit check, optional load,
            // then add.
            if (this.PresetSortFiles.HasFile(sFilePath))
            {
                return EnumResult.Cancel;
            }

            if (!this.IsAbleToAddSort)
            {
                throw new Exception(StringResource.MessageBoxText.GetCannotEntryOutOfRangeSort(this.m_nPresetSortFileMaxCount));
            }

            if (bIsLoadFile)
            {
                using (TELRIVIA.MLV5.Common.File.PresetFileResource oResource = new TELRIVIA.MLV5.Common.File.PresetFileResource(sFilePath, EnumFileType.Sort))
                {
                    oResource.OpenMLFile();
                    oResource.LoadMLFile();
                }
            }

            this.PresetSortFiles.Add(sFilePath);

            return EnumResult.OK;
        }

        /// <summary>
        /// このクラスの値を指定のファイルストリームに保存します。
        /// </summary>
        /// <param name="oStream">保存先のファイルストリーム。</param>
        /// <exception cref="System.IO.IOException">保存に失敗した場合。</exception>
        public void Save(FileStream oStream)
        {
            // The version is stamped before writing, so a file read with another version number is
            // saved as the application version.
            this.FileVersion = ApplicationFileVersion;

            string sErrorMessage;

            // Writing is delegated to the shared SaveFile helper. Any result other than OK becomes
            // an IOException whose message includes the helper's error text.
            if (TELRIVIA.MLV5.Common.File.Library.SaveFile(oStream, this, out sErrorMessage) != TELRIVIA.MLV5.Common.File.EnumSaveResult.OK)
            {
                throw new IOException(StringResource.MessageBoxText.GetSavePresetDataFailed(sErrorMessage));
            }

            return;
        }

        /// <summary>
        /// このクラスの値が指定のプリセット用設定値と等しいか否かを判断します。
        /// </summary>
        /// <param name="presetSettings">比較するプリセット用設定値。</param>
        /// <returns>XMLとしての内容が等しい場合にtrue、それ以外はfalse。</returns>
        public bool IsEquals(PresetSettings presetSettings)
        {
            // Equality is decided on the serialised XML text, so only serialised members count.
            // IsEditing and the other XmlIgnore properties are ignored, and the order of entries
            // in the lists matters.
            XmlSerializer oSerializer = new XmlSerializer(typeof(PresetSettings));

            using (StringWriter oThisWriter = new StringWriter())
            using (StringWriter oOtherWriter = new StringWriter())
            {
                oSerializer.Serialize(oThisWriter, this);
                oSerializer.Serialize(oOtherWriter, presetSettings);

                return (oThisWriter.ToString() == oOtherWriter.ToString());
            }
        }

        #endregion
    }
}
