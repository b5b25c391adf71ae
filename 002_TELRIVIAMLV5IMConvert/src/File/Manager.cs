/*
 * File manager for this converter that reports no open file. OpenState is fixed at Closed, so
 * IsOpened is always false, and FilePath, Folder, FileType, MLFile and FormatIntermediateFile
 * return fixed empty, -1 or null values. Its own work is supplying the initial-folder file path
 * and version, and Initialize, which marks the manager initialized only after the base
 * initialization succeeds.
 */
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.IMConvert.File.Data;
using System.IO;

namespace TELRIVIA.MLV5.IMConvert.File
{
    public class Manager : ManagerBase
    {
        #region Constructor
        public Manager()
        {
            IsInitialized = false;
        }
        #endregion

        #region Public Property
        public override bool IsOpened
        {
            get
            {
                return OpenState != EnumOpenState.Closed;
            }
        }

        public override EnumOpenState OpenState
        {
            get
            {
                return EnumOpenState.Closed;
            }
        }

        public override string FilePath
        {
            get { return ""; }
        }

        public override EnumFileType FileType
        {
            get
            {
                // Returns the integer -1 cast to EnumFileType, whatever the state.
                return (EnumFileType)(-1);
            }
        }

        public override string Folder
        {
            get { return ""; }
        }

        public override Common.File.Data.MLFile MLFile
        {
            get { return null; }
        }

        public FormatIntermediateFile FormatIntermediateFile
        {
            get { return null; }
        }
        #endregion

        #region Protected Property
        protected override string RecentFilePath
        {
            get { return ""; }
        }

        protected override string InitialFolderFilePath
        {
            get
            {
                // Combines the shared application data folder with a fixed file name to give the
                // initial-folder file path.
                return Path.Combine(Common.App.ManagerBase.DataFolder, "PrinterConvert.InitialFolder.xml");
            }
        }

        protected override System.Version InitialFolderAppVersion
        {
            get { return new System.Version(1, 0, 0, 0); }
        }

        protected override string SavingFilePath { get; set; }

        protected override string SavingFolder
        {
            get { return ""; }
        }
        #endregion

        #region Public Function
        #region Initialize
        public override bool Initialize(out string sError)
        {
            // Base Class の実装の実行
            if (!base.Initialize(out sError))
            {
                // When the base fails, sError carries its message and IsInitialized keeps the
                // false value set by the constructor.
                return false;
            }
            
            IsInitialized = true;
            return true;
        }
        #endregion
        #endregion
    }
}
