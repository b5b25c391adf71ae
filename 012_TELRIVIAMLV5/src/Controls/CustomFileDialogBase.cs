/*
 * Declares the settings that file dialog implementations expose (extension, filter, file name,
 * encoding, image compensation, title, folder and check options) as abstract properties. It gives
 * protected fields with defaults to back them, and ShowDialog returning an EnumResult. Nested
 * helpers supply localized captions: resource-key constants grouped in nested structs, and two
 * static classes that look those keys up through Manager.GetString once, on first use.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// ＸＰ/Ｖｉｓｔａのファイルダイアログ共通処理の定義。
    /// </summary>
    public abstract class CustomFileDialogBase : CustomDialogBase
    {
        public abstract string DefaultExtension { get; set; }
        public abstract string Filter { get; set; }
        public abstract uint FilterIndex { get; set; }
        public abstract string FileName { get; set; }
        public abstract EnumFileDialogCustomFuncion CustomFuncion { get; set; }
        public abstract EnumEncodingType EncodeType { get; set; }
        public abstract EnumImageCompensation ImageCompensation { get; set; }
        public abstract string Title { get; set; }
        public abstract string InitialDirectory { get; set; }
        public abstract bool IsCheckPathExists { get; set; }
        public abstract bool IsCheckCreateFile { get; set; }
        /// <summary>
        /// The only concrete property here; an auto-property that defaults to false.
        /// </summary>
        public bool IgnoreInitialDirectory { get; set; }
        public abstract EnumResult ShowDialog(Window OwnerWindow);

        protected string m_sDefaultExtension = "";
        protected string m_sFilter = "";
        /// <summary>
        /// Filter index starts at 1, matching the 1-based filter index of Windows file dialogs.
        /// </summary>
        protected uint m_nFilterIndex = 1;
        protected string m_sFileName = "";
        protected string m_sTitle = "";
        /// <summary>
        /// Image compensation defaults to SimpleBinarization, while the custom function and
        /// encoding fields keep their enums' default values.
        /// </summary>
        protected EnumImageCompensation m_eImageCompensation = EnumImageCompensation.SimpleBinarization;
        protected string m_sInitialDirectory;
        protected EnumFileDialogCustomFuncion m_eCustomFuncion;
        protected EnumEncodingType m_eEncodingType;
        /// <summary>
        /// Checking that the path exists is on by default; the file-creation check is off.
        /// </summary>
        protected bool m_bIsCheckPathExists = true;
        protected bool m_bIsCheckCreateFile;

        /// <summary>
        /// 共通で使用する処理区分
        /// </summary>
        protected enum FileAction
        {
            Open,
            Save
        }

        /// <summary>
        /// 共通の文字列を保持する
        /// </summary>
        protected static class EncodingControlString
        {
            public static readonly string Label;
            public static readonly string Ansi;
            public static readonly string Unicode;
            public static readonly string Utf8;

            /// <summary>
            /// The static constructor runs once, before the first access to any of these fields, so
            /// the captions are resolved at first use and stay fixed afterwards.
            /// </summary>
            static EncodingControlString()
            {
                Label = Manager.GetString(ConstBase.ResourceKeys.FileDialog.Encoding.Content);
                Ansi = Manager.GetString(ConstBase.ResourceKeys.FileDialog.Encoding.Ansi);
                Unicode = Manager.GetString(ConstBase.ResourceKeys.FileDialog.Encoding.Unicode);
                Utf8 = Manager.GetString(ConstBase.ResourceKeys.FileDialog.Encoding.Utf8);
            }
        }

        protected static class ImageCompensationControlString
        {
            public static readonly string Label;
            public static readonly string None;
            public static readonly string SimpleBinarization;
            public static readonly string Halftone;

            /// <summary>
            /// Same pattern as the encoding captions: one lookup per key, done once.
            /// </summary>
            static ImageCompensationControlString()
            {
                Label = Manager.GetString(ConstBase.ResourceKeys.FileDialog.ImageCompensation.Content);
                None = Manager.GetString(ConstBase.ResourceKeys.FileDialog.ImageCompensation.None);
                SimpleBinarization = Manager.GetString(ConstBase.ResourceKeys.FileDialog.ImageCompensation.SimpleBinarization);
                Halftone = Manager.GetString(ConstBase.ResourceKeys.FileDialog.ImageCompensation.Halftone);
            }
        }

        /// <summary>
        /// The nested structs only group constants; each key string repeats its nesting path.
        /// </summary>
        protected class ConstBase
        {
            public struct ResourceKeys
            {
                public struct FileDialog
                {
                    public struct Encoding
                    {
                        public const string Content = "FileDialog.Encoding.Content";
                        public const string Ansi = "FileDialog.Encoding.Ansi";
                        public const string Unicode = "FileDialog.Encoding.Unicode";
                        public const string Utf8 = "FileDialog.Encoding.Utf8";
                    }

                    public struct ImageCompensation
                    {
                        public const string Content = "FileDialog.ImageCompensation.Content";
                        public const string None = "FileDialog.ImageCompensation.None";
                        public const string SimpleBinarization = "FileDialog.ImageCompensation.SimpleBinarization";
                        public const string Halftone = "FileDialog.ImageCompensation.Halftone";
                    }

                    public struct Validation
                    {
                        /// <summary>
                        /// Item name that CustomOpenFileDialog passes to file-path validation for
                        /// its messages.
                        /// </summary>
                        public const string ItemName = "FileDialog.Validation.ItemName";
                    }
                }
            }
        }
    }
}
