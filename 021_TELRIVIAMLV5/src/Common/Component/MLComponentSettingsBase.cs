/*
 * Base settings holder for the options shared by component settings: sheet-count error, tax rate,
 * alternative font, forward-compatibility check, forced garbage collection and fallback font. The
 * constructor sets the defaults; only IsSheetCountError and IsFileForwardCompatibleError start
 * true, and everything else starts off, empty or zero. The properties are plain field accessors
 * with no validation. TaxRate in particular is stored as given, and
 * ComponentControllerBase.GetPrintTaxRate returns it in preference to the controller's own rate
 * whenever it is non-empty.
 */
namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>MLComponentの設定情報を定義したクラス。</summary>
    public class MLComponentSettingsBase
    {
        #region メンバ変数
        /// <summary>印刷枚数エラーとするか否か。</summary>
        protected bool m_bIsSheetCountError;

        /// <summary>印刷時の税率。</summary>
        protected string m_sTaxRate;

        /// <summary>代替フォントを使用するか否か。</summary>
        protected bool m_bAlternativeFont;

        /// <summary>代替フォント有効時、WYSIWYGで使用するフォント名。</summary>
        protected string m_sDesignDefaultWindowsFontName;

        /// <summary>代替フォント有効時、WYSIWYGで使用するフォントサイズ。</summary>
        protected double m_nDesignDefaultWindowsFontSize;

        /// <summary>初期値。ファイルフォーマット前方適正チェックの挙動</summary>
        protected bool m_bIsFileForwardCompatibleError;

        /// <summary>初期値。GC.Collect強制呼び出しを有効／無効にするか</summary>
        protected bool m_bIsEnableGcCollectForced;

        /// <summary>初期値。GC.Collect強制呼び出し時のヒープメモリのしきい値</summary>
        protected int m_nGcCollectForcedThreshold;

        /// <summary>初期値。フォールバックフォント処理を強制的に適用するか</summary>
        protected bool m_bIsEnableFallBackFont;

        /// <summary>初期値。Page描画時に一度でもGC.Collectを呼び出すか(Force無効時のみ)</summary>
        protected bool m_bIsEnableOnlyOnceGcCollect;
        #endregion
        #region コンストラクタ
        /// <summary>既定のインスタンスを初期化する。</summary>
        public MLComponentSettingsBase()
        {
            m_bIsSheetCountError = true;
            // Empty means no override: GetPrintTaxRate then falls back to the controller's own
            // TaxRate.
            m_sTaxRate = string.Empty;
            m_bAlternativeFont = false;
            m_sDesignDefaultWindowsFontName = string.Empty;
            // A size of 0.0 and the empty font name together form the unset default.
            m_nDesignDefaultWindowsFontSize = 0.0;
            m_bIsFileForwardCompatibleError = true;
            m_bIsEnableGcCollectForced = false;
            // A threshold of 0 goes with forced collection being off by default.
            m_nGcCollectForcedThreshold = 0;
            m_bIsEnableFallBackFont = false;
            m_bIsEnableOnlyOnceGcCollect = false;
        }
        #endregion

        #region プロパティ
        /// <summary>印刷枚数エラーとするか否かを表す既定値を取得または設定する。</summary>
        public bool IsSheetCountError
        {
            get
            {
                return m_bIsSheetCountError;
            }
            set
            {
                m_bIsSheetCountError = value;
            }
        }
        
        /// <summary>印刷時の税率を取得または設定する。</summary>
        public string TaxRate
        {
            get
            {
                return m_sTaxRate;
            }
            set
            {
                // No range or format check is made here, whereas the controller's TaxRate setter
                // accepts at most 20 comma-separated rates between 0 and 99.9.
                m_sTaxRate = value;
            }
        }

        /// <summary>代替フォントを使用するか否かを表す既定値を取得または設定する。</summary>
        public bool AlternativeFont
        {
            get
            {
                return m_bAlternativeFont;
            }
            set
            {
                m_bAlternativeFont = value;
            }
        }

        /// <summary>代替フォント有効時、WYSIWYGで使用するフォント名を取得または設定する。</summary>
        public string DesignDefaultWindowsFontName
        {
            get
            {
                return m_sDesignDefaultWindowsFontName;
            }
            set
            {
                m_sDesignDefaultWindowsFontName = value;
            }
        }

        /// <summary>代替フォント有効時、WYSIWYGで使用するフォントサイズ取得または設定する。</summary>
        public double DesignDefaultWindowsFontSize
        {
            get
            {
                return m_nDesignDefaultWindowsFontSize;
            }
            set
            {
                // Any double is accepted, including zero and negative sizes.
                m_nDesignDefaultWindowsFontSize = value;
            }
        }
        /// <summary> ファイルフォーマット前方適正チェックの挙動を取得または設定する。</summary>
        public bool IsFileForwardCompatibleError
        {
            get
            {
                return m_bIsFileForwardCompatibleError;
            }
            set
            {
                m_bIsFileForwardCompatibleError = value;
            }
        }

        /// <summary>GC.Collect強制呼び出しを有効／無効にするか取得または設定する。</summary>
        public bool IsEnableGcCollectForced
        {
            get
            {
                return m_bIsEnableGcCollectForced;
            }
            set
            {
                m_bIsEnableGcCollectForced = value;
            }
        }

        /// <summary>GC.Collect強制呼出し時のヒープメモリのしきい値取得または設定する。</summary>
        public int GcCollectForcedThreshold
        {
            get
            {
                return m_nGcCollectForcedThreshold;
            }
            set
            {
                // Any int is accepted, including zero and negative values.
                m_nGcCollectForcedThreshold = value;
            }
        }

        /// <summary>フォールバックフォント処理を強制的に適用するかを取得または設定する。</summary>
        public bool IsEnableFallBackFont
        {
            get
            {
                return m_bIsEnableFallBackFont;
            }
            set
            {
                m_bIsEnableFallBackFont = value;
            }
        }

        /// <summary>Page描画時に一度でもGC.Collectを呼び出すか(Force無効時のみ)を取得または設定する。</summary>
        public bool IsEnableOnlyOnceGcCollect
        {
            get
            {
                return m_bIsEnableOnlyOnceGcCollect;
            }
            set
            {
                m_bIsEnableOnlyOnceGcCollect = value;
            }
        }
        #endregion
    }
}
