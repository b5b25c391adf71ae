/*
 * Acts as the printer-convert tool's file manager. It gives the base class's abstract file members
 * fixed values because the tool holds no single open document. Its real state is
 * LayoutConvertSettings, read from XML during Initialize once base initialization succeeds, and
 * the initial-folder path, which joins the shared data folder with a tool-specific file name.
 * GetInitialFolderFilePath exposes that protected path to callers outside the class hierarchy.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Log.Data;
using TELRIVIA.MLV5.PrinterConvert.File.Data;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.PrinterConvert.File
{
    /// <summary>
    /// ファイル管理者
    /// </summary>
    public class Manager : Common.File.ManagerBase
    {
        #region InitialAndTerminate
        /// <summary>
        /// コンストラクター
        /// </summary>
        public Manager()
        {
            // Becomes true only at the end of a successful Initialize.
            base.IsInitialized = false;
        }
        #endregion InitialAndTerminate
        
        #region MLFile
        public override bool IsOpened
        {
            // OpenState is always Closed here, so IsOpened is always false. This tool reads
            // many files itself instead of opening one file through this manager.
            get { return (OpenState != EnumOpenState.Closed); }
        }

        public override EnumOpenState OpenState
        {
            get { return EnumOpenState.Closed; }
        }

        public override string FilePath
        {
            // Empty because no document is held; Folder, RecentFilePath and SavingFolder return
            // empty text for the same reason.
            get { return ""; }
        }

        public override EnumFileType FileType
        {
            // Reports -1 cast to the enum, since no document type applies.
            get { return (EnumFileType)(-1); }
        }

        public override string Folder
        {
            get { return ""; }
        }

        public override MLFile MLFile
        {
            // No document object is held, so callers get null and must check before use.
            get { return null; }
        }
        #endregion MLFile

        #region LayoutConvertSettings

        /// <summary>
        /// レイアウト変換設定
        /// </summary>
        public LayoutConvertSettings LayoutConvertSettings { get; set; }

        #endregion LayoutConvertSettings

        #region RecentFilePath
        /// <summary>
        /// Xmlファイルパスを返す
        /// </summary>
        protected override string RecentFilePath
        {
            get { return ""; }
        }
        #endregion RecentFilePath

        #region InitialFolderFilePath
        /// <summary>
        /// InitialFolderFilePath
        /// </summary>
        protected override string InitialFolderFilePath
        {
            get
            {
                // Gives <DataFolder>\PrinterConvert.InitialFolder.xml, so this tool's
                // initial-folder file lives under the shared data folder.
                return Path.Combine(Common.App.ManagerBase.DataFolder, "PrinterConvert.InitialFolder.xml");
            }
        }
        #endregion InitialFolderFilePath

        #region InitialFolderAppVersion
        /// <summary>
        /// InitialFolderAppVersion
        /// </summary>
        protected override System.Version InitialFolderAppVersion
        {
            get
            {
                // A literal version handed to the base class for the initial-folder file, not read
                // from the assembly.
                return new System.Version("1.0.0.0");
            }
        }
        #endregion InitialFolderAppVersion

        #region SavingFilePath
        /// <summary>
        /// 保存ファイルパス
        /// </summary>
        protected override string SavingFilePath { get; set; }
        #endregion SavingFilePath
        #region SavingFolder
        /// <summary>
        /// 保存フォルダ
        /// </summary>
        protected override string SavingFolder
        {
            get { return ""; }
        }
        #endregion SavingFolder

        #region LoadLayoutConvertSettings
        /// <summary>
        /// Load LayoutConvertSettings
        /// </summary>
        /// <returns></returns>
        public bool LoadLayoutConvertSettings()
        {
            // LayoutConvertSettings.Load already returns an empty object when the file is missing
            // or unreadable, so a false result needs an exception outside that handling.
            try
            {
                // ファイルパス取得
                LayoutConvertSettings = LayoutConvertSettings.Load();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion LoadLayoutConvertSettings

        #region Initialize
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="sError">エラー文字列</param>
        /// <returns>True:成功</returns>
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }

            // The result is ignored, so Initialize still succeeds when the settings file is
            // missing and LayoutConvertSettings then holds an empty object.
            LoadLayoutConvertSettings();

            base.IsInitialized = true;

            return true;
        }
        #endregion Initialize

        #region GetInitialFolderFilePath
        /// <summary>
        /// GetInitialFolderFilePath
        /// </summary>
        /// <returns></returns>
        public new string GetInitialFolderFilePath()
        {
            // The new modifier hides a base member of the same name, so a call through a
            // base-typed reference runs the base version, not this one.
            return InitialFolderFilePath;
        }
        #endregion GetInitialFolderFilePath
    }
}
