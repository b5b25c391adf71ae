/*
 * Holds optional-feature switches and a memory threshold, read from an XML file that sits beside
 * the executing assembly. Load opens that file read-only and lets XmlSerializer rebuild an
 * instance. XmlSerializer runs the public parameterless constructor first, so any element missing
 * from the file keeps the constructor default: false, zero, or the current application file
 * version. IsFileExists checks the same path, so calling it first avoids the exception Load raises
 * on a missing file. FileVersion is serialized, while the static ApplicationFileVersion gives the
 * program's own version for comparison. Clone copies every setting into a separate instance.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 付加機能設定クラスです
    /// </summary>
    [XmlRoot(Namespace= "http://www.telrivia.co.jp/MLV5/AppendixSettings.xsd", IsNullable=false)]
    public class AppendixSettings : MLDataBase
    {
        #region 内部定数クラス

        /// <summary>
        /// 内部定数クラスです
        /// </summary>
        private static class Const
        {
            /// <summary>
            /// 付加機能設定データファイルパスを取得します
            /// </summary>
            public static readonly string FilePath = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath), "AppendixSettings.xml");

            /// <summary>
            /// プログラム用ファイルバージョンを取得します
            /// </summary>
            public static readonly int ApplicationFileVersion = 4;
        }

        #endregion

        #region 内部変数

        /// <summary>
        /// ファイルバージョンを格納します
        /// </summary>
        private int m_nFileVersion;

        /// <summary>
        /// Excel報告書出力を許可するかどうかを格納します
        /// </summary>
        private bool m_bAllowExcelAutomation;

        /// <summary>
        /// ML用SATOドライバを許可するかどうかを格納します
        /// </summary>
        private bool m_bAllowPrivateFeatures;

        /// <summary>
        /// メモリ負荷量の監視をするかどうかを格納します
        /// </summary>
        private bool m_bIsEnableGcCollectForced;

        /// <summary>
        /// メモリの負荷量閾値を格納します
        /// </summary>
        private int m_nGcCollectForcedThreshold;

        /// <summary>
        /// 表示不正回避のためのフォールバックフォントを使用するかどうかを格納します
        /// </summary>
        private bool m_bIsEnableFallBackFont;

        /// <summary>
        /// 印刷シーケンス単位の GC 処理を有効化するかどうかを格納します
        /// </summary>
        private bool m_bIsEnableOnlyOnceGcCollect;

        #endregion

        #region 公開プロパティ

        /// <summary>
        /// ファイルバージョンを設定します
        /// </summary>
        public int FileVersion {
            get { return m_nFileVersion; }
            // The comparison only skips a redundant write; the field ends with the same value a
            // plain assignment would give.
            set { if (m_nFileVersion != value) { m_nFileVersion = value; } }
        }

        /// <summary>
        /// プログラム用ファイルバージョンを設定します
        /// </summary>
        [XmlIgnore()]
        public static int ApplicationFileVersion {
            // This never comes from the file; it is the fixed value the constructor writes into
            // FileVersion on every new instance.
            get { return Const.ApplicationFileVersion; }
        }

        /// <summary>
        /// Excel報告書出力を許可するかどうかを設定します
        /// </summary>
        public bool AllowExcelAutomation {
            get { return m_bAllowExcelAutomation; }
            set { if (m_bAllowExcelAutomation != value) { m_bAllowExcelAutomation = value; } }
        }

        /// <summary>
        /// ML用SATOドライバを許可するかどうかを設定します
        /// </summary>
        public bool AllowPrivateFeatures {
            get { return m_bAllowPrivateFeatures; }
            set { if (m_bAllowPrivateFeatures != value) { m_bAllowPrivateFeatures = value; } }
        }

        /// <summary>
        /// メモリ負荷量の監視を行うかどうかを設定します
        /// </summary>
        public bool IsEnableGcCollectForced {
            get { return m_bIsEnableGcCollectForced; }
            set { if (m_bIsEnableGcCollectForced != value) { m_bIsEnableGcCollectForced = value; } }
        }

        /// <summary>
        /// メモリの負荷量閾値を設定します
        /// </summary>
        public int GcCollectForcedThreshold {
            get { return m_nGcCollectForcedThreshold; }
            set { if (m_nGcCollectForcedThreshold != value) { m_nGcCollectForcedThreshold = value; } }
        }

        /// <summary>
        /// 表示不正回避のためのフォールバックフォントを使用するかどうかを設定します
        /// </summary>
        public bool IsEnableFallBackFont {
            get { return m_bIsEnableFallBackFont; }
            set { if (m_bIsEnableFallBackFont != value) { m_bIsEnableFallBackFont = value; } }
        }

        /// <summary>
        /// 印刷シーケンス単位の GC 処理を有効化するかどうかを設定します
        /// </summary>
        public bool IsEnableOnlyOnceGcCollect {
            get { return m_bIsEnableOnlyOnceGcCollect; }
            set { if (m_bIsEnableOnlyOnceGcCollect != value) { m_bIsEnableOnlyOnceGcCollect = value; } }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 付加機能設定クラスのコンストラクタです
        /// </summary>
        public AppendixSettings() {
            // An instance built in code counts as current, while Load replaces this with the
            // file's FileVersion element when one is present.
            this.m_nFileVersion = Const.ApplicationFileVersion;
            // All switches start off and the threshold at zero; these are also the values left for
            // any element absent from the loaded file.
            this.m_bAllowExcelAutomation = false;
            this.m_bAllowPrivateFeatures = false;
            this.m_bIsEnableGcCollectForced = false;
            this.m_nGcCollectForcedThreshold = 0;
            this.m_bIsEnableFallBackFont = false;
            this.m_bIsEnableOnlyOnceGcCollect = false;
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// ファイルが存在するかどうかを確認します
        /// </summary>
        /// <returns>
        /// true が返ると、ファイルが存在しています
        /// </returns>
        public static bool IsFileExists() {
            // The path is computed once from the executing assembly's location, so it does not
            // depend on the current working directory.
            return System.IO.File.Exists(Const.FilePath);
        }

        /// <summary>
        /// ファイルから付加機能設定をロードします
        /// </summary>
        /// <returns>
        /// ロードした付加機能設定が返ります。<br />
        /// ファイルが存在しないか、ロードに失敗すると例外が発生します
        /// </returns>
        public static AppendixSettings Load() {
            // FileMode.Open throws when the file is missing, and FileShare.Read lets other readers
            // open it at the same time but not writers; the using block closes the stream even
            // when deserialization throws.
            using (Stream fsStream = new FileStream(Const.FilePath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                XmlSerializer xSerializer = new XmlSerializer(typeof(AppendixSettings));
                // Malformed XML makes Deserialize throw InvalidOperationException, while the as
                // cast yields null instead of throwing if the root is some other type.
                return xSerializer.Deserialize(fsStream) as AppendixSettings;
            }
        }

        #endregion

        #region オーバーライドメソッド

        /// <summary>
        /// この付加機能設定情報をクローンし、情報が共有されない付加機能設定情報を新規作成して返却します
        /// </summary>
        /// <returns>クローンされた情報を保持する新規参照が返ります</returns>
        public override object Clone() {
            // Every member is a value type, so copying through the setters leaves nothing shared;
            // a setting added to the class must also be added here, or clones will carry its
            // constructor default.
            return new AppendixSettings() {
                FileVersion = this.FileVersion,
                AllowExcelAutomation = this.AllowExcelAutomation,
                AllowPrivateFeatures = this.AllowPrivateFeatures,
                IsEnableGcCollectForced = this.IsEnableGcCollectForced,
                GcCollectForcedThreshold = this.GcCollectForcedThreshold,
                IsEnableFallBackFont = this.IsEnableFallBackFont,
                IsEnableOnlyOnceGcCollect = this.IsEnableOnlyOnceGcCollect
            };
        }

        #endregion
    }
}
