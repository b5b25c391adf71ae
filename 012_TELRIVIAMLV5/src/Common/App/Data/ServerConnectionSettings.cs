/*
 * Holds how the program connects to its server: a file version, a server type, a
 * connection-settings object and proxy settings. These are stored as an XML file directly under a
 * TELRIVIA folder in the machine-wide application data folder. Load reads that file with
 * XmlSerializer or returns a default instance when it is absent. Save writes it through
 * File.Library.SaveFile and then adjusts the file's access rules. Clone copies nested settings by
 * cloning them, and Equals compares two instances by converting both to JSON token trees with
 * Newtonsoft.Json.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Net.NetworkInformation;
using System.Management;
using System.Runtime.CompilerServices;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// サーバー接続情報
    /// </summary>
    [Serializable()]
    public class ServerConnectionSettings : MLDataBase, IEquatable<ServerConnectionSettings>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ServerConnectionSettings()
            : base()
        {
            // Defaults: version 1, SAS server type, and fresh SAS connection and proxy settings,
            // so a missing file still yields usable, non-null nested objects.
            this.m_nFileVersion = 1;
            this.m_eServerType = EnumServerType.SAS;
            this.m_oConnectionSettings = new SASConnectionSettings();
            this.m_oProxyInfoSettings = new ProxyInfoSettings();
        }

        #region パブリック プロパティ
        private int m_nFileVersion;

        /// <summary>
        /// ファイルバージョン
        /// </summary>
        public int FileVersion
        {
            get { return this.m_nFileVersion; }
            set
            {
                if (value != this.m_nFileVersion)
                {
                    this.m_nFileVersion = value;

                    NotifyPropertyChanged("FileVersion");
                }
            }
        }

        private EnumServerType m_eServerType;

        /// <summary>
        /// サーバータイプ
        /// </summary>
        public EnumServerType ServerType
        {
            get { return this.m_eServerType; }
            set
            {
                if (this.m_eServerType != value)
                {
                    this.m_eServerType = value;

                    NotifyPropertyChanged("ServerType");
                }
            }
        }

        /// <summary>
        /// Typed as object; the XmlElement attribute tells XmlSerializer to write and read this
        /// element as SASConnectionSettings in the given namespace.
        /// </summary>
        private object m_oConnectionSettings;

        /// <summary>
        /// 接続設定
        /// </summary>
        [XmlElement(Namespace = "TELRIVIA.MLV5.Common.App.Data", Type = typeof(SASConnectionSettings))]
        public object ConnectionSettings
        {
            get { return this.m_oConnectionSettings; }
            set
            {
                if (this.m_oConnectionSettings != value)
                {
                    this.m_oConnectionSettings = value;

                    NotifyPropertyChanged("ConnectionSettings");
                }
            }
        }

        private ProxyInfoSettings m_oProxyInfoSettings = new ProxyInfoSettings();

        /// <summary>
        /// プロキシ設定
        /// </summary>
        public ProxyInfoSettings ProxyInfoSettings
        {
            get { return this.m_oProxyInfoSettings; }
            set
            {
                // Reference comparison: assigning a different object with identical values still
                // raises ProxyInfoSettings.
                if (this.m_oProxyInfoSettings != value)
                {
                    this.m_oProxyInfoSettings = value;

                    NotifyPropertyChanged("ProxyInfoSettings");
                }
            }
        }
        #endregion

        #region 静的関数

        /// <summary>
        /// FolderPath
        /// </summary>
        private static string FolderPath
        {
            get { return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA"); }
        }

        /// <summary>
        /// 設定ファイルの場所を返す
        /// </summary>
        private static string FilePath
        {
            // This path sits one level above the MLV6 subfolder used by the SAS printer files.
            get { return System.IO.Path.Combine(FolderPath, "MLV6.ServerConnectionSettings.xml"); }
        }

        /// <summary>
        /// 設定ファイルが存在しているかを確認する
        /// </summary>
        /// <returns></returns>
        public static bool IsFileExists()
        {
            return System.IO.File.Exists(ServerConnectionSettings.FilePath);
        }

        /// <summary>
        /// XMLファイルよりデシリアライズして情報クラスを返す
        /// </summary>
        /// <returns></returns>
        public static ServerConnectionSettings Load()
        {
            ServerConnectionSettings oReturn = null;

            try
            {
                // Without a file the finally block returns the constructor defaults; an exception
                // from opening or deserializing propagates to the caller.
                if (IsFileExists())
                {
                    using (Stream oStream = new FileStream(ServerConnectionSettings.FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                    {
                        XmlSerializer oTempSettings = new System.Xml.Serialization.XmlSerializer(typeof(ServerConnectionSettings));
                        oReturn = oTempSettings.Deserialize(oStream) as ServerConnectionSettings;
                    }
                }
            }
            finally
            {
                if (oReturn == null)
                {
                    oReturn = new ServerConnectionSettings();
                }
            }
            return oReturn;
        }

        /// <summary>
        /// XMLファイルに保存する
        /// </summary>
        public void Save()
        {
            try
            {
                string sError;
                // A non-OK result throws before any permission change, so access rules are applied
                // only to a file that was just written.
                if (File.Library.SaveFile(ServerConnectionSettings.FilePath, this, out sError, FileShare.Read) != File.EnumSaveResult.OK)
                {
                    throw new System.IO.IOException(sError);
                }

                // ファイルにアクセス権を付与する
                File.Library.AddFileSecurity(FilePath, "Users", FileSystemRights.FullControl, AccessControlType.Allow);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 複製する
        /// </summary>
        /// <returns>インスタンス</returns>
        public override object Clone()
        {
            ServerConnectionSettings oReturn = new ServerConnectionSettings();

            oReturn.FileVersion = this.FileVersion;
            oReturn.ServerType = this.ServerType;
            // A null ProxyInfoSettings stays null in the copy; otherwise it is cloned rather than
            // shared.
            oReturn.ProxyInfoSettings = this.ProxyInfoSettings != null ? this.ProxyInfoSettings.Clone() as ProxyInfoSettings : null;
            // Only SASConnectionSettings is cloned; for any other value, including null, the copy
            // keeps the new SASConnectionSettings its constructor created, so a source with null
            // ConnectionSettings yields a copy with a non-null one.
            if (this.ConnectionSettings is SASConnectionSettings)
            {
                oReturn.ConnectionSettings = (this.ConnectionSettings as SASConnectionSettings).Clone() as SASConnectionSettings;
            }

            return oReturn;
        }

        /// <summary>
        /// 同値性を比較する
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(ServerConnectionSettings other)
        {
            // Both instances are turned into JSON token trees from their serialized members and
            // compared structurally, so two separate objects with the same version, type and
            // nested values compare equal even though their references differ.
            return JToken.DeepEquals(JToken.FromObject(this), JToken.FromObject(other));
        }
        #endregion
    }
}
