/*
 * Reads the layout conversion settings from an XML file that sits beside the executing assembly. A
 * missing file, or an exception while reading it, yields a new object whose ConvertSettings is
 * null, so callers must handle an unset array. Each Convert element pairs a Setting attribute with
 * its text value.
 */
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.PrinterConvert.File.Data
{
    /// <summary>
    /// プリンタ変換設定
    /// </summary>
    [Serializable]
    public class LayoutConvertSettings
    {
        #region FilePath

        /// <summary>
        /// ファイルパス
        /// </summary>
        public static string FilePath => Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath),
            "PrinterConvert.LayoutConvertSettings.xml" );

        #endregion FilePath

        /// <summary>
        /// 変換設定
        /// </summary>
        [XmlElement(ElementName = "Convert")]
        public Convert[] ConvertSettings { get; set; }

        #region Exists
        /// <summary>
        /// ファイルが存在するか
        /// </summary>
        /// <returns></returns>
        public static bool Exists()
        {
            // Checks the path built from the assembly's local directory, not the working
            // directory.
            return System.IO.File.Exists(FilePath);
        }
        #endregion Exists

        public static LayoutConvertSettings Load()
        {
            var obj = new LayoutConvertSettings();
            try
            {
                // A missing file is not an error; the empty settings object is returned.
                if (!Exists())
                {
                    return obj;
                }

                var serializer = new XmlCorrectingDeserializer(typeof(LayoutConvertSettings));
                // The file is opened read-only with FileShare.Read, so other readers can open it
                // at the same time.
                using (FileStream fs = System.IO.File.Open(FilePath,
                    FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // xmlファイルから読み込んで復元する
                    obj = serializer.Deserialize(fs) as LayoutConvertSettings;
                    return obj;
                }
            }
            catch (Exception)
            {
                // Any exception, including malformed XML, falls back to the object created before
                // the try, with ConvertSettings unset.
                return obj;
            }
        }
    }

    public class Convert
    {
        /// <summary>
        /// Maps the Setting attribute of a Convert element, as in &lt;Convert
        /// Setting="x"&gt;text&lt;/Convert&gt;, while Value takes the element text.
        /// </summary>
        [XmlAttribute]
        public string Setting { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
