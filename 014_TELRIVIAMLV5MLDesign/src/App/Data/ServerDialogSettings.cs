/*
 * Keeps the folder a server dialog opens in and stores it as XML in a fixed file under the data
 * folder of ManagerBase. Save writes the current instance and turns any result other than OK into
 * an IOException. Load gives defaults when no file exists, but null when the file exists and
 * cannot be read, so callers must handle both outcomes.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.App.Data.Log;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.MLDesign.App.Data
{
    /// <summary>
    /// サーバーダイアログの設定を保存するクラス
    /// </summary>
    public class ServerDialogSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        #region プロパティ

        /// <summary>
        /// ダイアログが参照を始めるフォルダを取得または設定する
        /// </summary>
        public string InitialDirectory
        {
            // Starts as an empty string, not null, so a default instance has no starting folder.
            get;
            set;
        } = string.Empty;
        #endregion
        #region コンストラクタ

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        public ServerDialogSettings()
        {
        }
        #endregion
        #region パブリックメソッド

        /// <summary>
        /// 設定をファイルに保存する
        /// </summary>
        /// <exception cref="System.IO.IOException">保存に失敗した時</exception>
        public void Save()
        {
            string errorMessage;
            // Any result other than OK throws with the error message returned by SaveFile, so
            // callers see a failed save only as an IOException.
            if (Library.SaveFile(s_FilePath, this, out errorMessage, FileShare.Read) != Common.File.EnumSaveResult.OK)
            {
                throw new IOException(errorMessage);
            }
        }
        #endregion

        #region クラスメソッド
        /// <summary>
        /// 設定をファイルから読み込む
        /// </summary>
        /// <returns>読み込んだ設定。読み込みに失敗した場合はnull</returns>
        public static ServerDialogSettings Load()
        {
            // Having no saved file is normal, and a default instance is returned, never null.
            if (System.IO.File.Exists(s_FilePath) == false)
            {
                // 設定が保存されていない場合はここ
                return new ServerDialogSettings();
            }
            ServerDialogSettings oAppSettings;
            try
            {
                using (FileStream oFileStream = new FileStream(s_FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var oXmlSerializer = new XmlSerializer(typeof(ServerDialogSettings));
                    // The as cast yields null if the XML holds another type.
                    oAppSettings = oXmlSerializer.Deserialize(oFileStream) as ServerDialogSettings;
                }
            }
            catch (Exception)
            {
                // Any read or parse error is swallowed and turned into null, with no logging here;
                // this is the only way Load returns null.
                oAppSettings = null;
            }
            return oAppSettings;
        }
        #endregion

        #region パブリックメソッド

        /// <summary>
        /// クローンを作成する。
        /// </summary>
        /// <returns>作成したインスタンスへの参照</returns>
        public override object Clone()
        {
            // Only InitialDirectory is copied; being a string, it is safe to share.
            return new ServerDialogSettings
            {
                InitialDirectory = InitialDirectory,
            };
        }
        #endregion

        #region 非公開

        /// <summary>
        /// シリアライズするファイルのパスを持つ。
        /// </summary>
        private static readonly string s_FilePath = Path.Combine(Common.App.ManagerBase.DataFolder, @"MLDesign.AplicationSettings.ServerDialogSettings.xml");
        #endregion
    }
}
