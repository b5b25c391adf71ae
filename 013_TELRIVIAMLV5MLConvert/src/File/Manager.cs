/*
 * Supplies the converter's file-manager settings to the shared base. It never reports an open
 * file: IsOpened is always false, and path, folder, type and MLFile come back empty, unknown or
 * null. Only the initial-folder settings carry real values: an MLConvert.InitialFolder.xml file in
 * the shared data folder, stamped with version 1.0.0.0. IsInitialized becomes true only after the
 * base initialization succeeds.
 */
using System;

namespace TELRIVIA.MLV5.MLConvert.File
{
    /// <summary>
    /// [説明]ファイルマネージャクラス
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.File.ManagerBase
    {
        #region コンストラクタ
        /// <summary>
        /// [説明]コンストラクタ
        /// </summary>
        public Manager()
        {
            IsInitialized = false;
        }
        #endregion

        #region パブリック プロパティ
        /// <summary>
        /// [説明]ファイルオープン済みフラグ
        /// </summary>
        public override bool IsOpened
        {
            // OpenState is fixed at NotOpen below, so this always returns false.
            get { return (OpenState != MLV5.Common.File.EnumOpenState.NotOpen); }
        }

        /// <summary>
        /// [説明]ファイルオープン状態
        /// </summary>
        public override MLV5.Common.File.EnumOpenState OpenState
        {
            get
            {
                return MLV5.Common.File.EnumOpenState.NotOpen;
            }
        }

        /// <summary>
        /// [説明]ファイルパス
        /// </summary>
        public override string FilePath
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// [説明]ファイルタイプ
        /// </summary>
        public override EnumFileType FileType
        {
            get { return EnumFileType.Unknown; }
        }

        /// <summary>
        /// [説明]ファイルフォルダ
        /// </summary>
        public override string Folder
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// [説明]MLFile
        /// </summary>
        public override MLV5.Common.File.Data.MLFile MLFile
        {
            get
            {
                return null;                
            }
        }
        #endregion

        #region オーバーライド フィールド
        /// <summary>
        /// [説明]最近使ったファイル保存ファイルパス
        /// </summary>
        protected override string RecentFilePath
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// [説明]初期フォルダ保存ファイルパス
        /// </summary>
        protected override string InitialFolderFilePath
        {
            // Stored in the same DataFolder as the option file, e.g.
            // C:\Data\MLConvert.InitialFolder.xml when DataFolder is C:\Data.
            get { return System.IO.Path.Combine(MLV5.Common.App.ManagerBase.DataFolder, "MLConvert.InitialFolder.xml"); }
        }

        /// <summary>
        /// [説明]初期フォルダ保存時アプリケーションバージョン
        /// </summary>
        protected override Version InitialFolderAppVersion
        {
            // Every read returns a new Version object with the fixed value 1.0.0.0.
            get { return new Version(1, 0, 0, 0); }
        }

        /// <summary>
        /// [説明]登録ファイルパス
        /// </summary>
        protected override string SavingFilePath
        {
            // Unlike the other overrides, this path is stored. It starts as null and keeps
            // whatever value is assigned to it.
            get;
            set;
        }

        /// <summary>
        /// [説明]登録フォルダ
        /// </summary>
        protected override string SavingFolder
        {
            get { return string.Empty; }
        }
        #endregion

        #region パブリック メソッド
        /// <summary>
        /// [説明]初期化処理
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>成功：true,失敗：false</returns>
        public override bool Initialize(out string sError)
        {
            // If the base initialization fails, IsInitialized stays false as the constructor left
            // it.
            if (!base.Initialize(out sError)) { return false; }

            IsInitialized = true;
            return true;
        }
        #endregion
    }
}
