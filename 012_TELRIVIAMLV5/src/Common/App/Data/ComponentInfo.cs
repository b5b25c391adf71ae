using System;
using System.Diagnostics;
using System.IO;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 製品を構成するプログラム（バージョン情報に表示する）
    /// </summary>
    public class ComponentInfo
    {
        private readonly string m_sNameKey;
        private readonly string m_sFileName;
        private readonly bool m_bIsSupportLite;
        private readonly bool m_bIsSupportDesigner;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sNameKey">表示名の文字列リソースキー</param>
        /// <param name="sFileName">プログラムのファイル名（インストールフォルダ内）</param>
        /// <param name="bIsSupportLite">Lite エディションに含まれるか</param>
        /// <param name="bIsSupportDesigner">Designer エディションに含まれるか</param>
        public ComponentInfo(string sNameKey, string sFileName, bool bIsSupportLite, bool bIsSupportDesigner)
        {
            m_sNameKey = sNameKey;
            m_sFileName = sFileName;
            m_bIsSupportLite = bIsSupportLite;
            m_bIsSupportDesigner = bIsSupportDesigner;
        }

        /// <summary>
        /// 表示名
        /// </summary>
        public string Name
        {
            // GetBaseString can return null here; the raw file name is then shown, so the list
            // never shows an empty name for a component.
            get { return Manager.App.GetBaseString(m_sNameKey) ?? m_sFileName; }
        }

        /// <summary>
        /// プログラムのファイル名
        /// </summary>
        public string FileName
        {
            get { return m_sFileName; }
        }

        /// <summary>
        /// 稼働中のエディションに含まれるか（Lite・Designer 以外はすべて含む）
        /// </summary>
        public bool IsSupportEdition
        {
            get
            {
                // The two flags matter only in the Lite and Designer editions. Every other edition
                // lists all components, whatever the flags say.
                switch (Manager.App.OperateEdition)
                {
                    case EnumOperateEdition.Lite: return m_bIsSupportLite;
                    case EnumOperateEdition.Designer: return m_bIsSupportDesigner;
                    default: return true;
                }
            }
        }

        /// <summary>
        /// プログラムのファイルバージョン（ファイルがなければ空文字）
        /// </summary>
        public string GetVersion()
        {
            // Resolved against the application base directory, not the current working directory,
            // so a relative file name is looked up in the install folder.
            string sPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, m_sFileName);
            if (!System.IO.File.Exists(sPath))
            {
                return string.Empty;
            }
            // FileVersion is null for a file without a version resource. Mapping it to empty gives
            // the same result as a missing file.
            return FileVersionInfo.GetVersionInfo(sPath).FileVersion ?? string.Empty;
        }
    }
}
