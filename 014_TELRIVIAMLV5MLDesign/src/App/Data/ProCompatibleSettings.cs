/*
 * Loads the setting that suppresses the ProCompatible warning message, from an XML file in a fixed
 * folder under the user's application data. Load returns defaults when the file is absent, and
 * also when reading fails, in which case it reports the failure through its out parameters. The
 * class also carries a format version and a Clone that copies both values.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace TELRIVIA.MLV5.MLDesign.App.Data
{
    /// <summary>
    /// ProCompatibleモード下の警告設定を保存するクラス
    /// </summary>
    [Serializable]
    public class ProCompatibleSettings
    {
        #region 定数
        /// <summary>
        /// Holds the private constant behind the ApplicationFileVersion property and the field
        /// initializer.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// The format version written into every newly constructed instance.
            /// </summary>
            public const int ApplicationFileVersion = 1;
        }
        #endregion

        /// <summary>
        /// ファイルバージョンを返します
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public static int ApplicationFileVersion
        {
            get { return Const.ApplicationFileVersion; }
        }
        /// <summary>
        /// インスタンスを初期化します
        /// </summary>
        public ProCompatibleSettings()
        {
            // Warnings are shown by default; only a loaded file or a caller can turn them off.
            this.m_bDisableWarningMessage = false;
        }
        #region フィールド
        /// <summary>
        /// The initializer runs before the constructor body, so every instance starts at the
        /// current format version until deserialization sets a stored one.
        /// </summary>
        private int m_nFileVersion = ProCompatibleSettings.Const.ApplicationFileVersion;    // ファイルバージョン
        private bool m_bDisableWarningMessage;                                              // 警告メッセージを表示しない

        #endregion

        #region プロパティ
        /// <summary>
        /// ファイルバージョンを取得または設定します
        /// </summary>
        public int FileVersion
        {
            get { return m_nFileVersion; }
            set
            {
                if (m_nFileVersion != value)
                {
                    m_nFileVersion = value;
                }
            }
        }

        /// <summary>
        /// 警告メッセージを表示しない。
        /// </summary>
        public bool DisableWarningMessage
        {
            get { return m_bDisableWarningMessage; }
            set { m_bDisableWarningMessage = value; }
        }

        /// <summary>
        /// settingファイルの保存場所を取得する。
        /// </summary>
        private static string DataFolder
        {
            // Roaming application data folder combined with a fixed vendor and product subfolder.
            get { return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),  @"TELRIVIA\MLV6"); }
        }

        /// <summary>
        /// settingファイルの保存先のパスを取得する。
        /// </summary>
        private static string FilePath
        {
            // The single file that Load reads; nothing in this class writes it.
            get { return System.IO.Path.Combine(DataFolder, @"MLDesign.ProCompatibleSettings.xml"); }
        }
        #endregion

        #region パブリック メソッド

        /// <summary>
        /// 起動に必要な情報を復元する。
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <param name="bIsSuccess">起動に必要な情報の復元は成功したか</param>
        /// <returns>復元した設定</returns>
        public static ProCompatibleSettings Load(out string sError, out bool bIsSuccess)
        {
            // Starts null so the finally block can tell whether a setting was read.
            ProCompatibleSettings oSetting = null;
            sError = string.Empty;
            // Success is assumed up front, so a missing file counts as success with defaults.
            bIsSuccess = true;

            try
            {
                // Missing file: no exception, no error text, and defaults are returned.
                if (System.IO.File.Exists(FilePath) == true)
                {
                    ////読み取り専用でファイルストリームを開く
                    using (Stream oFileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        //モードパラメータクラスのインスタンスを初期化する
                        XmlSerializer oXmlSerializer = new XmlSerializer(typeof(ProCompatibleSettings));
                        //モードパラメータクラスのインスタンスを格納する
                        oSetting = oXmlSerializer.Deserialize(oFileStream) as ProCompatibleSettings;
                        ////オブジェクトが空の場合は後で、初期化される。
                    }
                }
            }
            catch (Exception ex)
            {
                // The user-facing message is built from the exception text, and the full exception
                // goes to the log.
                sError = TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.GetLoadProCompatibleSettingsFile(ex.Message);
                TELRIVIA.MLV5.Common.App.Data.Log.ExceptionLog.OutPut(ex);
                // Reports failure while still returning a usable default instance.
                bIsSuccess = false;
            }
            finally
            {
                // Runs on success and failure alike, so Load never returns null.
                if (oSetting == null)
                {
                    ////空なら初期化する
                    oSetting = new ProCompatibleSettings();

                }
            }
            return oSetting;
        }

        /// <summary>
        /// クローンを作成します。
        /// </summary>
        /// <returns>作成したインスタンスへの参照</returns>
        public ProCompatibleSettings Clone()
        {
            // Set through the public setters; both values are plain types, so the copy is
            // independent.
            return new ProCompatibleSettings
            {
                FileVersion = this.FileVersion,
                DisableWarningMessage = this.DisableWarningMessage
            };
        }
        #endregion
    }
}
