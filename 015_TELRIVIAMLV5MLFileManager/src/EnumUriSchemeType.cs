using System;
using System.ComponentModel;

namespace TELRIVIA.MLV5.MLFileManager
{
    /// <summary>
    /// キャッシュの項目を指す URI のスキーム("ml-file-manager:///相対パス"。ショートカットとプロパティの場所に使う)
    /// </summary>
    public enum EnumUriSchemeType
    {
        /// <summary>
        /// The Description text is the scheme name read by ToDescription. Renaming the member does
        /// not change the URI.
        /// </summary>
        [Description("ml-file-manager")]
        ml_file_manager,
    }

    public static class EnumUriSchemeTypeExtensions
    {
        /// <summary>スキーム名("ml-file-manager")</summary>
        public static string ToDescription(this EnumUriSchemeType scheme)
        {
            // Without a Description the member name is returned, with its underscore.
            DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(typeof(EnumUriSchemeType).GetField(scheme.ToString()), typeof(DescriptionAttribute));
            return attribute != null ? attribute.Description : scheme.ToString();
        }

        /// <summary>スキーム名の後ろ、相対パスの前に付く区切り(":///")</summary>
        public static string ToUriString(this EnumUriSchemeType scheme)
        {
            // The same separator is used for every scheme. A full URI is ToDescription() +
            // ToUriString() + relative path.
            return ":///";
        }
    }
}
