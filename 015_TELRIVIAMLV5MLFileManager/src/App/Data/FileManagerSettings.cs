/*
 * Holds the file manager's last accessed path and its card/grid view style, and stores them as an
 * XML file in the user's application-data folder. Load deserializes that file with XmlSerializer
 * when it exists, or else returns a new instance whose path is the directory separator followed by
 * "Home". Save writes the instance through the shared file library, but skips writing when
 * CommonIO reports the file locked. The LastAccessedPath setter removes the cache root prefix, so
 * paths under the cache folder are kept relative to it.
 */
using TELRIVIA.MLV5.Common.MLFileManager;
using System;
using System.IO;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.MLFileManager.App.Data
{
    ///<summary>
    /// 文件管理器设置
    /// </summary>
    public class FileManagerSettings : Common.MLDataBase
    {
        #region 属性

        /// <summary>
        /// 保存设置的文件夹路径
        /// </summary>
        private static string DataFolder => Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"TELRIVIA\MLV6");

        /// <summary>
        /// 文件管理器设置保存的文件夹路径
        /// </summary>
        private static string CacheRootPath => Path.Combine(FileManagerSettings.DataFolder, "Cache");

        /// <summary>
        /// 设置文件的全路径
        /// </summary> 
        private static string FilePath => Path.Combine(FileManagerSettings.DataFolder, @"MLFileManager.Settings.xml");

        /// <summary>
        /// 该静态字段指定启动为快速访问样式
        /// </summary>
        public static string Home = "Home";

        /// <summary>
        /// 默认启动路径
        /// </summary>
        public static string DefaultLastAccessedPath = $"{Path.DirectorySeparatorChar}{FileManagerSettings.Home}";

        /// <summary>
        /// 上次访问的路径
        /// </summary>
        private string _lastAccessedPath = DefaultLastAccessedPath;

        /// <summary>
        /// 上次访问的路径
        /// </summary>
        public string LastAccessedPath
        {
            get { return _lastAccessedPath; }
            set
            {
                // Paths under the cache root lose that prefix:
                // "<AppData>\TELRIVIA\MLV6\Cache\Docs\a" is stored as "\Docs\a". Null, blank and
                // other paths are stored unchanged. Replace removes every occurrence of the root
                // string, not only the leading one.
                if (!string.IsNullOrWhiteSpace(value) && value.StartsWith(CacheRootPath)) _lastAccessedPath = value.Replace(CacheRootPath, string.Empty);
                else _lastAccessedPath = value;
            }
        }

        /// <summary>
        /// 查看风格 Card/Grid
        /// </summary>
        public ViewStyle ViewStyle { get; set; }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public FileManagerSettings() : base() { }

        /// <summary>
        /// 检查设置文件是否存在
        /// </summary>
        /// <returns></returns>
        public static bool Exists()
        {
            // This only tests that the file is present, so Load can still fail afterwards if the
            // file cannot be opened or parsed.
            return System.IO.File.Exists(FileManagerSettings.FilePath);
        }

        /// <summary>
        /// 从设置文件里加载基本设置
        /// </summary>
        /// <returns>FileManagerSettings</returns>
        public static FileManagerSettings Load()
        {
            if (FileManagerSettings.Exists())
            {
                // FileShare.Read lets other readers open the file while it loads, but blocks
                // writers.
                using (System.IO.FileStream stream = new System.IO.FileStream(FileManagerSettings.FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.Read))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(FileManagerSettings));
                    // XmlSerializer assigns each property through its setter, so a stored
                    // LastAccessedPath passes through the cache-root stripping again. Malformed
                    // XML makes Deserialize throw instead of returning defaults.
                    return serializer.Deserialize(stream) as FileManagerSettings;
                }
            }
            else
            {
                // With no settings file, the path defaults to DefaultLastAccessedPath and
                // ViewStyle to its enum's zero value.
                return new FileManagerSettings();
            }
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        public void Save()
        {
            // A locked file makes Save return quietly without saving and without throwing.
            if (CommonIO.IsFileLocked(new FileInfo(FilePath))) return;

            // Any result other than OK becomes an IOException carrying the library's error
            // text.
            if (Common.File.Library.SaveFile(FilePath, this, out string error, System.IO.FileShare.ReadWrite) != Common.File.EnumSaveResult.OK)
                throw new System.IO.IOException(error);
        }
        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns>object</returns>
        public override object Clone()
        {
            // The copy's path goes through the setter again. Because the value is already
            // stripped, it normally stays unchanged.
            return new FileManagerSettings()
            {
                LastAccessedPath = this.LastAccessedPath,
                ViewStyle = this.ViewStyle,
            };
        }
    }
}
