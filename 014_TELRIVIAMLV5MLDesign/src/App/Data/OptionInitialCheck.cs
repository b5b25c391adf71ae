/*
 * Stores the start-up check state: a format version, the build version string of the last run, and
 * whether to show the default-file-version update dialog first. A new instance records the version
 * of the running assembly, so only a deserialized instance can carry an older LastMLVersion for
 * callers to compare. Clone copies all three values through the public setters.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.MLDesign.App.Data
{
    /// <summary>
    /// 初期起動チェック項目の保存情報です。
    /// </summary>
    [Serializable]
    public class OptionInitialCheck : ICloneable
    {
        #region 定数

        /// <summary>
        /// 応用ファイルバージョン番号を表す定数
        /// </summary>
        public const int ConstFileVersion = 1;
        #endregion

        #region フィールド
        /// <summary>
        /// Starts at ConstFileVersion (1).
        /// </summary>
        private int m_nFileVersion;                         // オプションファイルバージョン
        /// <summary>
        /// Despite the o prefix this is a string; a deserialized value replaces the constructor's
        /// assembly version.
        /// </summary>
        private string m_oLastMLVersion;                   // 最後に版数解析を行ったときのMLVersion
        /// <summary>
        /// Starts false, so a new instance does not ask to show the dialog first.
        /// </summary>
        private bool m_bShowUpdateDefaultFileVersionDialog; // デフォルトのファイルバージョンを更新するダイアログを最初に表示するかどうか. 

        #endregion

        #region プロパティ
        /// <summary>
        /// ファイルバージョン
        /// </summary>
        public int FileVersion
        {
            get { return m_nFileVersion; }
            set
            {
                // The comparison before assigning has no side effect; the result is the same as a
                // plain assignment.
                if (m_nFileVersion != value)
                {
                    m_nFileVersion = value;
                }
            }
        }
        /// <summary>
        /// LastMLVersionを設定/取得する
        /// LastMLVersionが異なる場合は異なるバージョンで起動したことになる
        /// </summary>
        public string LastMLVersion
        {
            get { return m_oLastMLVersion; }
            set
            {
                // The static String.Equals handles null on either side, so assigning null over a
                // value (or a value over null) takes effect without throwing.
                if (!String.Equals(m_oLastMLVersion, value))
                {
                    m_oLastMLVersion = value;
                }
            }
        }
        /// <summary>
        /// デフォルトのファイルバージョンを更新するかを設定/取得する.
        /// </summary>
        public bool ShowUpdateDefaultFileVersionDialog
        {
            get { return m_bShowUpdateDefaultFileVersionDialog; }
            set
            {
                if (m_bShowUpdateDefaultFileVersionDialog != value)
                {
                    m_bShowUpdateDefaultFileVersionDialog = value;
                }
            }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// OptionInitialCheckクラスのインスタンスを初期化します。
        /// </summary>
        public OptionInitialCheck()
        {
            m_nFileVersion = OptionInitialCheck.ConstFileVersion;
            // Takes the version of the executing assembly as a string, so a freshly built instance
            // looks as if it was last run by the current build.
            m_oLastMLVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            m_bShowUpdateDefaultFileVersionDialog = false;
        }

        #endregion

        #region パブリック メソッド

        /// <summary>
        /// クローン作成後のオプションクラスを返します。
        /// </summary>
        /// <returns>クローン作成後のオプションクラス</returns>
        public Object Clone()
        {
            // All three members are values or an immutable string, so the clone shares nothing
            // that can change under it.
            return new OptionInitialCheck()
                {
                    FileVersion = m_nFileVersion,
                    LastMLVersion = m_oLastMLVersion,
                    ShowUpdateDefaultFileVersionDialog = m_bShowUpdateDefaultFileVersionDialog, 
                };
        }

        #endregion
    }
}
