/*
 * Settings holder that adds print-log, Windows Font trace-log, graphic-command conversion and SAS
 * address options to the shared MLComponentSettingsBase values. The base constructor runs first,
 * then this one sets every added option to off, empty or zero. Setters store values as given, with
 * no validation, so null folder names or negative counts are kept.
 */
namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>MLComponentの設定情報の一覧を定義したクラス。</summary>
    public class MLComponentSettings : MLComponentSettingsBase
    {
        #region メンバ変数
        /// <summary>印刷ログファイルを出力するか否か。</summary>
        private bool m_bIsLog;

        /// <summary>印刷ログファイルを出力するフォルダ名。</summary>
        private string m_sLogFolder;

        /// <summary>WindowsFontログファイルを出力するか否か。</summary>
        private bool m_bIsWindowsFontLog;

        /// <summary>WindowsFontログファイルを出力するフォルダ名。</summary>
        private string m_sWindowsFontLogFolder;

        /// <summary>WindowsFontログ出力対象の回数（0からの繰り返し回数）</summary>
        private int m_nWinFontLogDrawingNumOfTimes;

        /// <summary>Graphicコマンド変換をするか</summary>
        private bool m_bIsGraphicCommandConvert;

        /// <summary>SAS連携アドレス</summary>
        private string m_sSasAddress;
        #endregion
        #region コンストラクタ
        /// <summary>既定のインスタンスを初期化する。</summary>
        public MLComponentSettings()
            : base()
        {
            #region 印刷ログファイル
            {
                // Logging starts off with no folder, so the two fields agree until a caller sets
                // them.
                m_bIsLog = false;
                m_sLogFolder = string.Empty;
            }
            #endregion

            #region Graphicコマンド変換
            m_bIsGraphicCommandConvert = false;
            #endregion

            #region Windows Fontに関するログ
            {
                m_bIsWindowsFontLog = false;
                m_sWindowsFontLogFolder = string.Empty;
                // The trace-log count starts at 0, together with the trace-log flag off and an
                // empty folder.
                m_nWinFontLogDrawingNumOfTimes = 0;
            }
            #endregion
            {
                // An empty address is the default; the setter never replaces a null with empty.
                m_sSasAddress = string.Empty;
            }
        }
        #endregion

        #region プロパティ
        /// <summary>印刷ログファイルを出力するか否かを表す既定値を取得または設定する。</summary>
        public bool IsLog
        {
            get
            {
                return m_bIsLog;
            }
            set
            {
                // Enabling logging does not check LogFolder; the flag and the folder are
                // independent fields.
                m_bIsLog = value;
            }
        }

        /// <summary>印刷ログファイルを出力するフォルダ名を取得または設定する。</summary>
        public string LogFolder
        {
            get
            {
                return m_sLogFolder;
            }
            set
            {
                m_sLogFolder = value;
            }
        }

        /// <summary>WindowsFontログファイルを出力するか否かを表す既定値を取得または設定する。</summary>
        public bool IsWindowsFontTraceLog
        {
            get
            {
                return m_bIsWindowsFontLog;
            }
            set
            {
                // Like IsLog, the flag is stored apart from its folder; neither setter checks the
                // other.
                m_bIsWindowsFontLog = value;
            }
        }

        /// <summary>Windows Fontログファイルを出力するフォルダ名を取得または設定する。</summary>
        public string WindowsFontTraceLogFolder
        {
            get
            {
                return m_sWindowsFontLogFolder;
            }
            set
            {
                m_sWindowsFontLogFolder = value;
            }
        }

        /// <summary>Windows Font描画情報出力対象（出力開始）回数を取得または設定する。</summary>
        public int WindowsFontDrawingNumberOfTimes
        {
            get
            {
                return m_nWinFontLogDrawingNumOfTimes;
            }
            set
            {
                // Any int is accepted, including negative values; the setter does no range check.
                m_nWinFontLogDrawingNumOfTimes = value;
            }
        }

        /// <summary>Graphicコマンド変換をするかを表す既定値を取得または設定する。</summary>
        public virtual bool IsGraphicCommandConvert
        {
            // This is the only virtual property in the class, so a derived class can override its
            // behaviour.
            get
            {
                return m_bIsGraphicCommandConvert;
            }
            set
            {
                m_bIsGraphicCommandConvert = value;
            }
        }

        /// <summary>SAS連携アドレスを取得または設定する。</summary>
        public string SasAddress
        {
            get
            {
                return m_sSasAddress;
            }
            set
            {
                // Stored as given; null is kept as null.
                m_sSasAddress = value;
            }
        }
        #endregion
    }
}
