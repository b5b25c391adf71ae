/*
 * Builds and caches one process-wide catalog of WPF typefaces, each wrapped as a TypeFaceItem
 * named for a single configured culture, and answers font lookups against it. Setting stores the
 * culture, the design and input font names and sizes, and a fallback flag once. GetInstance fills
 * any unset values with defaults, truncates the sizes and constructs the single instance. The
 * constructor registers PUDHinban fonts found through the registry, loads the system message font
 * family, and then resolves the system, alternative, design and input typefaces. Lookup methods
 * load missing families on demand, which appends to m_oTypeFaceItems and rebuilds m_oFontFamilies,
 * then filter the catalog with LINQ and narrow the candidates through GetTypeFace. Most members
 * serialize on one static lock object; nested calls re-enter it on the same thread because Monitor
 * locks are reentrant.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.App.Data.Log;
using Microsoft.Win32;

namespace TELRIVIA.MLV5.Common.App.Data
{
    public class WindowsFontTypeFaces
    {
        #region Public Constants

        /// <summary>
        /// Fallback point size that GetInstance uses when a design or input size is zero or
        /// negative.
        /// </summary>
        public const double DefaultFontSize = 9.0;

        /// <summary>
        /// Design font family name that GetInstance uses when Setting supplied null or an empty
        /// string, or was never called.
        /// </summary>
        public const string DefaultDesignFontName = "ＭＳ ゴシック";

        /// <summary>
        /// Input font family name that GetInstance uses when Setting supplied null or an empty
        /// string, or was never called.
        /// </summary>
        public const string DefaultInputFontName = "メイリオ";

        #endregion Public Constants

        #region Internal Structures

        /// <summary>
        /// Holds two family names, one per culture. GetPUDHinbanFontFromFromReg matches registry
        /// value names against either of them and keeps a font file only when its family name
        /// equals the one for the catalog culture.
        /// </summary>
        internal struct PUDHinban
        {
            public const string M_FontFamilyNameJaJP = "■ＰＵＤ品番用";
            public const string M_FontFamilyNameEnUS = "PUDHinban";
        }

        #endregion Internal Structures

        #region Privates Member Fields

        /// <summary>
        /// Guards the static settings, the creation of the singleton and the instance's lists.
        /// Public lookups take it and then call other locking members, which re-enter it on the
        /// same thread without blocking.
        /// </summary>
        private static object m_oStaticLockObject = new object();

        //設定メソッドを重複実行しないためのフラグ.
        private static bool m_bIsExecuteSettingMethod = false;

        /// <summary>
        /// Static settings written by Setting and completed with defaults by GetInstance. The
        /// constructor reads them only once, while it builds the single instance, so changes made
        /// afterwards would not re-resolve the typefaces.
        /// </summary>
        private static string m_sDesignFontName = null;
        private static double m_dDesignFontSize = 0.0;
        private static string m_sInputFontName = null;
        private static double m_dInputFontSize = 0.0;
        /// <summary>
        /// Only stored and exposed through IsEnableFallbackFont; nothing here changes lookups
        /// because of it.
        /// </summary>
        private static bool m_bIsEnableFallbackFont = false;
        /// <summary>
        /// Culture name that selects the names of every TypeFaceItem. GetWindowsFontName also uses
        /// it as the "current" language in its third search step.
        /// </summary>
        private static string m_sTypeFaceCultureName = null;

        /// <summary>
        /// The single instance. GetInstance creates it lazily inside the lock, and nothing replaces
        /// it afterwards.
        /// </summary>
        private static WindowsFontTypeFaces m_oWindowsFontTypeFaces;

        /// <summary>
        /// Growing catalog of every loaded typeface, real or virtual. Items are only appended,
        /// never removed, so the query methods filter it instead of indexing it. It is non-null
        /// once construction has started.
        /// </summary>
        private List<TypeFaceItem> m_oTypeFaceItems;

        //タイプフェースを生成するカルチャー.
        private CultureInfo m_oTypeFaceCulutureInfo;

        //取得するフォント名を検索する際の言語順.
        private List<XmlLanguage> m_oCultureSearchList;

        /// <summary>
        /// Distinct font families of m_oTypeFaceItems, sorted by ToString. UpdateFontFamilies
        /// rebuilds it after each load, and IsLoadedFontFamily uses it as the index of families
        /// that are already loaded.
        /// </summary>
        private List<FontFamily> m_oFontFamilies;

        /// <summary>
        /// Windows システム フォント.
        /// </summary>
        private TypeFaceItem m_oSystemTypeface;

        /// <summary>
        /// デザイン フォント.
        /// </summary>
        private TypeFaceItem m_oDesignTypeface;
        /// <summary>
        /// Typeface resolved from m_sInputFontName. When that name matches nothing, it is
        /// m_oAlternativeTypeface instead, which can itself be null.
        /// </summary>
        private TypeFaceItem m_oInputTypeface;

        /// <summary>
        /// Typeface of the installed family whose name matches the Windows Forms default control
        /// font, with that font's size in points. It stays null when no installed family matches.
        /// </summary>
        private TypeFaceItem m_oAlternativeTypeface;
        private double m_nAlternativeFontSize;

        /// <summary>
        /// Distinct family names of the items added by the registry scan. LoadTypeFace skips any
        /// later typeface with one of these names, so ordinary system-font loading does not add
        /// those families a second time.
        /// </summary>
        private List<string> m_oPUDHinbanFamilyNames;

        #endregion Privates Member Fields

        #region Private Constructors

        /// <summary>
        /// The order of steps matters. The registry scan must run first so that the skip list
        /// exists before LoadTypeFace sees those families. The message family must be loaded before
        /// GetDefaultTypeFace, which throws when it finds none. The alternative typeface must be
        /// resolved before the design and input typefaces, which fall back to it.
        /// </summary>
        private WindowsFontTypeFaces
        (
            string sSettingsCultureName
        )
        {
            // The capacity is taken from the system typeface count, but the list starts empty and
            // fills only as families are loaded on demand.
            m_oTypeFaceItems = new List<TypeFaceItem>(Fonts.SystemTypefaces.Count);

            m_oPUDHinbanFamilyNames = new List<string>();

            //指定カルチャー.
            m_oTypeFaceCulutureInfo = new CultureInfo(sSettingsCultureName);

            //カルチャー情報.
            m_oCultureSearchList = new List<XmlLanguage>();

            // Search order used by GetWin32FamilyName after an exact culture match fails: the
            // configured culture first, then en-us.
            m_oCultureSearchList.Add(XmlLanguage.GetLanguage(sSettingsCultureName));
            m_oCultureSearchList.Add(XmlLanguage.GetLanguage("en-us"));

            //PUD品番用フォントの取得
            GetPUDHinbanFontFromFromReg();

            // At this point every item came from the registry scan. Their distinct family names
            // therefore become the skip list that LoadTypeFace checks from now on.
            if (0 < m_oTypeFaceItems.Count)
            {
                m_oPUDHinbanFamilyNames = m_oTypeFaceItems.Select((typeface) =>
                {
                    return typeface.FontFamilyName;
                }).Distinct().ToList();
            }
            //端末上に存在する TypeFaceItem(TypeFaceCulutureInfo により FamilyName を決定) を生成
            foreach (System.Windows.Media.Typeface typeface in SystemFonts.MessageFontFamily.GetTypefaces())
            {
                LoadTypeFace(typeface);
            }
            // Adds synthetic Normal, Bold, Italic and Bold Italic entries for any of these
            // combinations that the message family does not define itself.
            LoadVirtualTypeFace(SystemFonts.MessageFontFamily);

            //Windows システム フォント取得.
            m_oSystemTypeface = GetDefaultTypeFace();

            //代替システムフォントを取得
            GetAlternativeTypeface();
            //デザインタイプフェース取得.
            var tmpDesignTypeface = GetTypeFaceFromWin32Family(m_sDesignFontName, false, false, true);
            // With bIsIgnoreCulture set, a name is matched against each entry of an item's
            // Win32FamilyNames, not only the one for the catalog culture. A configured name
            // written in another language can therefore still resolve.
            var tmpInputTypeface = GetTypeFaceFromWin32Family(m_sInputFontName, false, false, true);

            // A name that resolves to nothing falls back to the alternative typeface, so these
            // properties can still be null if that fallback also failed.
            m_oDesignTypeface = (tmpDesignTypeface != null) ? tmpDesignTypeface : m_oAlternativeTypeface;
            m_oInputTypeface = (tmpInputTypeface != null) ? tmpInputTypeface : m_oAlternativeTypeface;

            //FontFamily の一覧を保持するリストを生成
            UpdateFontFamilies();
        }

        #endregion Private Constructors

        #region Public Static methodss

        /// <summary>
        /// Records the configuration only once. Later calls return without changing anything, and
        /// so do calls made after GetInstance has run, because GetInstance sets the same flag. No
        /// values are checked here; GetInstance applies the defaults and the truncation.
        /// </summary>
        public static void Setting(
        string sSettingsCultureName,
        string designFontName,
        double designFontSize,
        string inputFontName,
        double inputFontSize,
        bool isEnableFallbackFont)
        {
            lock (m_oStaticLockObject)
            {
                if (m_bIsExecuteSettingMethod) //既に、メソッドが実行されている場合は、処理終了
                {
                    return;
                }

                m_sTypeFaceCultureName = sSettingsCultureName;
                m_sDesignFontName = designFontName;
                m_dDesignFontSize = designFontSize;
                m_sInputFontName = inputFontName;
                m_dInputFontSize = inputFontSize;
                m_bIsEnableFallbackFont = isEnableFallbackFont;

                // Once this flag is set, every later call returns at the top of the method.
                m_bIsExecuteSettingMethod = true;

            }
        }

        /// <summary>
        /// Windows システム フォント情報を取得
        /// </summary>
        /// <returns></returns>
        public static WindowsFontTypeFaces GetInstance()
        {
            // Creating the instance inside the lock means concurrent first callers all receive the
            // same instance. If the constructor throws, the field stays null and the next call
            // tries again.
            lock (m_oStaticLockObject)
            {
                if (null == m_oWindowsFontTypeFaces)
                {
                    // Culture name falls back to the default ML culture when empty.
                    if (string.IsNullOrEmpty(m_sTypeFaceCultureName)) //引数が未設定の場合
                    {
                        m_sTypeFaceCultureName = LibCulture.GetMLDefaultCultureName(); //システムのデフォルトを使用.
                    }

                    if (string.IsNullOrEmpty(m_sDesignFontName)) //引数が未設定の場合
                    {
                        m_sDesignFontName = DefaultDesignFontName; //デフォルトを使用.
                    }

                    if (string.IsNullOrEmpty(m_sInputFontName)) //引数が未設定の場合
                    {
                        m_sInputFontName = DefaultInputFontName; //デフォルトを使用.
                    }

                    // Sizes of zero or below count as unset and take DefaultFontSize.
                    if (m_dDesignFontSize <= 0) //引数が未設定の場合
                    {
                        m_dDesignFontSize = DefaultFontSize; //デフォルトを使用.
                    }

                    if (m_dInputFontSize <= 0) //引数が未設定の場合
                    {
                        m_dInputFontSize = DefaultFontSize; //デフォルトを使用.
                    }

                    //UI上のフォントサイズ入力を縛る為に小数点第2位以下を切り捨てします
                    m_dDesignFontSize = (double)(Math.Floor((decimal)m_dDesignFontSize * 10) / 10);
                    //UI上のフォントサイズ入力を縛る為に小数点以下を切り捨てします
                    m_dInputFontSize = (double)Math.Floor((decimal)m_dInputFontSize);

                    //切り捨てて0以下になる場合は1にする
                    if (m_dDesignFontSize <= 0)
                    {
                        // Covers tiny positive inputs that truncation reduces to zero. For
                        // example, a design size of 0.05 becomes 0.0 and an input size of 0.5
                        // becomes 0, and both are raised to 1.
                        m_dDesignFontSize = 1;
                    }

                    if (m_dInputFontSize <= 0)
                    {
                        m_dInputFontSize = 1;
                    }


                    // Marks the settings as consumed, so a Setting call after the instance exists
                    // cannot rewrite values that the instance has already used.
                    m_bIsExecuteSettingMethod = true;

                    // Construction uses only the culture name as an argument; the font names are
                    // read from the static fields completed above.
                    m_oWindowsFontTypeFaces = new WindowsFontTypeFaces(m_sTypeFaceCultureName);
                }

                return m_oWindowsFontTypeFaces;
            }
        }

        #endregion Public Static methodss

        #region Public Properties

        /// <summary>
        /// Returns the static culture name, which GetInstance has already filled with the default
        /// if it was empty.
        /// </summary>
        public string CultureName
        {
            get { return m_sTypeFaceCultureName; }
        }

        /// <summary>
        /// FontTypeFaceItem 一覧を取得
        /// </summary>
        public List<TypeFaceItem> FontTypeFaces
        {
            get
            {
                lock (m_oStaticLockObject)
                {
                    if (null == m_oTypeFaceItems)
                    {
                        return null;
                    }

                    // Returns the live list itself. It keeps growing as later lookups load more
                    // families.
                    return m_oTypeFaceItems;
                }
            }
        }

        /// <summary>
        /// FontFamily のリスト を取得.
        /// </summary>
        public List<FontFamily> FontFamilies
        {
            get
            {
                lock (m_oStaticLockObject)
                {
                    // UpdateFontFamilies assigns a new list on each rebuild instead of changing
                    // the old one. A reference returned here therefore keeps the contents it had
                    // at that moment.
                    return m_oFontFamilies;
                }
            }
        }

        /// <summary>
        /// Windows システム フォント を取得.
        /// </summary>
        public TypeFaceItem SystemTypeface
        {
            get { return m_oSystemTypeface; }
        }

        /// <summary>
        /// デザイン フォント を取得.
        /// </summary>
        public TypeFaceItem DesignTypeface
        {
            get { return m_oDesignTypeface; }
        }

        /// <summary>
        /// デザインフォントサイズ を取得.
        /// </summary>
        public double DesignFontSize
        {
            // Already truncated to one decimal digit and at least 1, because an instance exists
            // only after GetInstance has normalised the size.
            get { return m_dDesignFontSize; }
        }

        public TypeFaceItem InputTypeface
        {
            get { return m_oInputTypeface; }
        }
        public double InputFontSize
        {
            // A whole number of at least 1, after GetInstance's truncation.
            get { return m_dInputFontSize; }
        }

        public bool IsEnableFallbackFont
        {
            get { return m_bIsEnableFallbackFont; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// フォント名が合致するもののリストを取得
        /// </summary>
        /// <param name="sFamilyName"></param>
        /// <returns>合致するタイプフェースのリスト</returns>
        public List<TypeFaceItem> GetTypefaces(string sFamilyName)
        {
            // Loads the family if needed, then returns the items whose FontFamilyName equals the
            // argument exactly. Both real and virtual faces are included.
            lock (m_oStaticLockObject)
            {
                if (null == m_oTypeFaceItems)
                {
                    return null;
                }

                LoadedFontFamily(sFamilyName);

                var matchItems = from typeface in m_oTypeFaceItems
                                 where typeface.FontFamilyName == sFamilyName
                                 select typeface;

                // A LINQ query result is never null, so this branch is always taken and the list
                // returned may be empty.
                if (matchItems != null)
                {
                    return matchItems.ToList();
                }

                return null;
            }
        }

        /// <summary>
        /// メンバの検索
        /// </summary>
        /// <param name="sFontName">メンバ名</param>
        /// <param name="sFontNameCulture">メンバ名のカルチャー</param>
        /// <param name="isBold">ボールドを指定している場合は、trueを設定します。</param>
        /// <param name="isItalic">イタリックが指定されている場合は、trueを指定します。</param>
        /// <returns>メンバのオブジェクト、見つからない場合はnull</returns>
        public TypeFaceItem GetTypeFaceFromFontFamily(string sFontName, string sFontNameCulture, bool bIsBold, bool bIsItalic)
        {
            // Resolves the caller's name through GetWindowsFontName before matching. This lets a
            // name given in another culture find the items, which are named in the catalog
            // culture.
            lock (m_oStaticLockObject)
            {
                if (null == m_oTypeFaceItems)
                {
                    return null;
                }

                //項目が未読込の場合は読込を実施
                LoadedFontFamily(sFontName);

                //TypeFaceCulture毎のフォント名設定値を取得します。(指定したいffonからではフォント名が取れないので。)
                //例)
                //en-US当たりだと真崎ゴシックがMisakiGohick
                //ja-JPだと真崎ゴシックが真崎ゴシック
                var sFontFamilyName = GetWindowsFontName(sFontName, sFontNameCulture);

                // When the name cannot be resolved, no item normally compares equal, and the count
                // check below then returns null.
                var matchItems = from typeface in m_oTypeFaceItems
                                 where typeface.FontFamilyName == sFontFamilyName
                                 select typeface;
                if (matchItems == null)
                {
                    return null;
                }

                var matchItemsList = matchItems.ToList();

                if (matchItemsList == null || matchItemsList.Count < 1)
                {
                    return null;
                }

                //PUD品番用フォントの場合は返却しない
                var PUDHinbanItems = from typeface in matchItemsList
                                     where typeface.PUDHinbanType != TypeFaceItem.EnumPUDHinbanType.None
                                     select typeface;

                // If any face of the matched family is a PUDHinban one, the whole lookup returns
                // null. Those fonts can be reached only through GetDefaultPUDHinban.
                if (PUDHinbanItems != null && PUDHinbanItems.Count() > 0)
                {
                    return null;
                }

                // Always true here, because empty lists have already returned.
                if (0 < matchItemsList.Count)
                {
                    //stretchがNormalが指定されている場合
                    //displayプロパティには Narrow, Normal, Wide としか表示されない為
                    //Normal以外が選ばれてしまわないように絞る
                    var stretchNormalItems = from typeface in matchItemsList
                                             where typeface.Typeface.Stretch == FontStretches.Normal
                                             select typeface;
                    // Keeps only the Normal-stretch faces when there are any. For example, a
                    // family with Condensed, Normal and Expanded faces passes only its Normal ones
                    // to GetTypeFace. A family with no Normal-stretch face keeps its full list.
                    if (stretchNormalItems != null && stretchNormalItems.Count() > 0)
                    {
                        matchItemsList = stretchNormalItems.ToList();
                    }
                }

                //キャッシュから値を取得
                return GetTypeFace(matchItemsList, bIsBold, bIsItalic);
            }
        }

        /// <summary>
        /// Windows32フォント名からの取得
        /// </summary>
        /// <param name="sWin32FamilyName">Win32FamilyName</param>
        /// <param name="isBold">ボールドを指定している場合は、trueを設定します。</param>
        /// <param name="isItalic">イタリックが指定されている場合は、trueを指定します。</param>
        /// <returns>該当するメンバフォント名称</returns>
        public TypeFaceItem GetTypeFaceFromWin32Family(string sWin32FamilyName, bool bIsBold, bool bIsItalic, bool bIsIgnoreCulture = false)
        {
            // Matches on the Win32 family name instead of the WPF family name. The family is
            // loaded first, with the same culture rule used for the match.
            lock (m_oStaticLockObject)
            {
                if (null == m_oTypeFaceItems)
                {
                    return null;
                }

                // A null or empty name returns null before anything is loaded.
                if (string.IsNullOrEmpty(sWin32FamilyName))
                {
                    return null;
                }

                //項目が未読込の場合は読込を実施
                LoadedWin32Family(sWin32FamilyName, bIsIgnoreCulture);

                // Without bIsIgnoreCulture, only the catalog-culture Win32 name must equal the
                // argument. With it, the argument may equal the item's name in any culture.
                var matchItems = from typeface in m_oTypeFaceItems
                                 where ((!bIsIgnoreCulture && typeface.Win32FamilyName == sWin32FamilyName) || (bIsIgnoreCulture && typeface.Win32FamilyNames.Contains(sWin32FamilyName)))
                                 select typeface;

                if (matchItems == null || matchItems.Count() == 0)
                {
                    return null;
                }


                var matchItemsList = matchItems.ToList();

                //キャッシュから値を取得
                return GetTypeFace(matchItemsList, bIsBold, bIsItalic);
            }
        }

        /// <summary>
        /// 太字のフォント判定
        /// </summary>
        /// <param name="sFontFamilyName">判定するフォント名</param>
        /// <param name="oFontStyle">判定するFontStyle</param>
        /// <param name="nOpenTypeWeight">判定するOpenTypeWeight</param>
        /// <param name="nOpenTypeStretch">判定するOpenTypeStrech</param>
        /// <returns></returns>
        public bool IsBold(
            string sFontFamilyName,
            FontStyle oFontStyle,
            int nOpenTypeWeight,
            int nOpenTypeStretch)
        {
            // Decides whether the exact face (family, style, weight and stretch) counts as bold.
            // It compares that face against the other faces that share its Win32 family name,
            // using OpenType weight 400 as the line between normal and bold.
            lock (m_oStaticLockObject)
            {
                Boolean bResult = false;

                if (null == m_oTypeFaceItems) //未読込判定
                {
                    return bResult;
                }

                //項目が未読込の場合は読込を実施
                LoadedFontFamily(sFontFamilyName);

                //選択しているタイプフェースを特定する
                var matchItems = from typeface in m_oTypeFaceItems
                                 where ((typeface.FontFamilyName == sFontFamilyName) && //FontFamilyのMatch
                                 (typeface.Typeface.Style == oFontStyle) && //FontStyleのMatch
                                 (typeface.Typeface.Weight.ToOpenTypeWeight() == nOpenTypeWeight) && //FontWeightのMatch
                                 (typeface.Typeface.Stretch.ToOpenTypeStretch() == nOpenTypeStretch)) //FontStretchのMatch
                                 select typeface; //判定するタイプフェースの特定
                // No exact face means the answer is false.
                if (matchItems == null || matchItems.Count() == 0)
                {
                    return bResult;
                }

                //特定したタイプフェースから、表示名称を取得する。
                string winFontFamilyName = matchItems.FirstOrDefault().Win32FamilyName;
                // The Win32 name of the first exact match defines the group of faces that is
                // compared.
                if (string.IsNullOrEmpty(winFontFamilyName))
                {
                    return bResult;
                }

                //表示名称が同じの時から、WeightのListを取得する。
                //WeightBoldはStyleがNormalの時もBoldになります。
                var weightList = from typeface in m_oTypeFaceItems
                                 where typeface.Win32FamilyName == winFontFamilyName
                                 select typeface;

                // The group contains the matched face itself, so it is not empty at this point.
                if (weightList == null || weightList.Count() == 0)
                {
                    return bResult;
                }

                //OpenTypeWeightで昇順ソート
                var weightOrderList = weightList.OrderBy((typeface) => { return typeface.Typeface.Weight.ToOpenTypeWeight(); });
                if (weightOrderList == null || weightOrderList.Count() == 0)
                {
                    return bResult;
                }

                // The faces are sorted by ascending OpenType weight; the final loop below relies
                // on this order.
                var weightFilter = weightOrderList.ToList();

                //weightList の中から400より大きいものを weightBoldList に入れる。
                SortedSet<int> weightBoldList = new SortedSet<int>();
                Boolean isNormal = false;
                Boolean isBold = false;

                // Splits the group at weight 400. Weights above 400 go into a distinct sorted set
                // and set isBold; any weight of 400 or below sets isNormal.
                foreach (var weightItem in weightFilter)
                {
                    var openTypeWeight = weightItem.Typeface.Weight.ToOpenTypeWeight();
                    if (openTypeWeight > 400)
                    {
                        isBold = true;
                        if (!weightBoldList.Contains(openTypeWeight))
                        {
                            weightBoldList.Add(openTypeWeight);
                        }
                    }
                    else
                    {
                        isNormal = true;
                    }
                }

                //400より大きいWeightがない時は処理を終了する。
                if (!isBold)
                {
                    // A group with only weights of 400 or below has no bold face. For example,
                    // faces of 300 and 400 give false.
                    return bResult;
                }

                //400より大きいWeightと400以内のWeightのが両方ともある時、
                //選択した項目の中に400より大きいなら、ボールドと判定する。
                if (isNormal && isBold)
                {
                    // A mixed group decides by the queried face's own weight alone. For example,
                    // with faces of 400 and 700, querying 700 gives true and querying 400 gives
                    // false.
                    var judgeItem = matchItems.FirstOrDefault();
                    if (judgeItem.Typeface.Weight.ToOpenTypeWeight() > 400)
                    {
                        bResult = true;
                    }
                    return bResult;
                }


                //400より大きいWeightが１つしかない時、
                if (weightBoldList.Count == 1)
                {
                    //weightBoldList の 値と MatchItems から特定したWeightの数値が一緒かつ、
                    //IsBoldSimulated が TRUE の時
                    if (weightBoldList.First() == matchItems.FirstOrDefault().Typeface.Weight.ToOpenTypeWeight()
                        && matchItems.FirstOrDefault().Typeface.IsBoldSimulated)
                    {
                        // Every face is above 400 and all share one weight. The face counts as
                        // bold only if it is a bold simulation of that weight; for example, a
                        // simulated 600 among faces that are all 600.
                        return true;
                    }
                }

                //------------------上に処理が終わらなかった場合------------------
                //weightBoldListのから、相対的にWeightが低い項目で、
                //matchItemsの中にあるか探す
                TypeFaceItem lowWeight = null;
                // Remaining case: every weight is above 400, with several distinct weights or a
                // single weight without simulation. lowWeight stays on the lightest face, so the
                // face is bold when it is heavier than the lightest one and is the matched face.
                // For example, with weights of 500 and 800, querying 800 gives true and 500 gives
                // false.
                foreach (var typefaceitem in weightFilter)
                {
                    if (lowWeight == null)
                    {
                        lowWeight = typefaceitem;
                    }
                    else
                    {
                        if (typefaceitem.Typeface.Weight.ToOpenTypeWeight() > lowWeight.Typeface.Weight.ToOpenTypeWeight())
                        {
                            //相対的にボールドの項目を見つけてもMatchItemsの(一個だけ)の中にある場合に
                            //ボールドと判定する。
                            if (matchItems.FirstOrDefault() == typefaceitem)
                            {
                                bResult = true;
                                break;
                            }
                        }
                    }

                }

                // False when no heavier face equals the matched one, including when the queried
                // face is itself the lightest.
                return bResult;
            }
        }

        /// <summary>
        /// 斜体のフォント判定
        /// </summary>
        /// <param name="sFontFamilyName">判定するフォント名</param>
        /// <param name="oFontStyle">判定するFontStyle</param>
        /// <param name="nOpenTypeWeight">判定するOpenTypeWeight</param>
        /// <param name="nOpenTypeStretch">判定するOpenTypeStrech</param>
        /// <returns></returns>
        public bool IsItalic(
            string sFontFamilyName,
            FontStyle oFontStyle,
            int nOpenTypeWeight,
            int nOpenTypeStretch)
        {
            // Finds the faces that exactly match family, style, weight and stretch. A non-Normal
            // requested style therefore yields italic, and a Normal one yields italic only if one
            // of the matches is oblique-simulated.
            lock (m_oStaticLockObject)
            {
                if (null == m_oTypeFaceItems) //未読込判定
                {
                    return false;
                }

                //項目が未読込の場合は読込を実施
                LoadedFontFamily(sFontFamilyName);

                var matchItems = from typeface in m_oTypeFaceItems
                                 where ((typeface.FontFamilyName == sFontFamilyName) && //FontFamilyのMatch
                                 (typeface.Typeface.Style == oFontStyle) && //FontStyleのMatch
                                 (typeface.Typeface.Weight.ToOpenTypeWeight() == nOpenTypeWeight) && //FontWeightのMatch
                                 (typeface.Typeface.Stretch.ToOpenTypeStretch() == nOpenTypeStretch)) //FontStretchのMatch
                                 select typeface;

                if (matchItems == null || matchItems.Count() == 0)
                {
                    return false;
                }

                //Styleが通常の座体が存在するか
                var normalCount = matchItems.ToList().Count(c => c.Typeface.Style == FontStyles.Normal);
                // Because the match already fixed the style, a count above zero means the
                // requested style was Normal.
                if (0 < normalCount)
                {
                    //斜体シミュレーションが実行されているかどうか
                    var simulateCount = matchItems.ToList().Count(c => c.Typeface.IsObliqueSimulated);
                    if (0 < simulateCount)
                    {
                        return true;
                    }
                    return false;
                }
                else //Normalの座体がない場合は、斜体設定されているため、Trueを返す。
                {
                    // The matches all have the requested Italic or Oblique style, so the face is
                    // slanted by design.
                    return true;
                }
            }
        }

        /// <summary>
        /// 指定した要素で定義されているフェイス名を返す。
        /// </summary>
        /// <param name="sFontFamilyName">能力情報から取得したフォント名称</param>
        /// <param name="sWin32FamilyName">能力情報から取得したWin32Familyの名称</param>
        /// <param name="sWin32FamilyNameCulture">Win32Familyのカルチャ</param>
        /// <returns>システムで定義されているフォントフェイス名称</returns>
        public string GetWin32FamilyName(string sFontFamilyName, string sWin32FamilyName, string sWin32FamilyNameCulture)
        {
            // Resolves a Win32 family name in three steps. First it looks for an exact match on
            // family, Win32 name and culture. Then it tries the same family and name under each
            // culture in m_oCultureSearchList. Last, it takes any Win32 name of the family. It
            // returns string.Empty when the catalog is missing or the family has no items.
            lock (m_oStaticLockObject)
            {
                if (null == m_oTypeFaceItems) //未読込判定
                {
                    return string.Empty;
                }

                //項目が未読込の場合は読込を実施
                LoadedFontFamily(sFontFamilyName);
                var matchItems = from typeface in m_oTypeFaceItems
                                 where ((typeface.FontFamilyName == sFontFamilyName) && //FontFamilyのMatch
                                 (typeface.Win32FamilyName == sWin32FamilyName) && //Win32FamilyNameのMatch
                                 (typeface.Win32FamilyNameCulture == sWin32FamilyNameCulture)) //Win32FamilyNameのCultureのMatch
                                 select typeface;

                //完全一致が見つかった場合は終了
                if (matchItems != null && matchItems.Count() > 0)
                {
                    return matchItems.FirstOrDefault().Win32FamilyName;
                }

                // Tries the configured culture and then en-us, returning at the first culture
                // whose tag equals an item's Win32FamilyNameCulture.
                foreach (var cultureInfo in m_oCultureSearchList)
                {
                    var matchItemsTmp = from typeface in m_oTypeFaceItems
                                        where ((typeface.FontFamilyName == sFontFamilyName) && //FontFamilyのMatch
                                        (typeface.Win32FamilyName == sWin32FamilyName) && //Win32FamilyNameのMatch
                                        (typeface.Win32FamilyNameCulture == cultureInfo.IetfLanguageTag)) //Win32FamilyNameのCultureのMatch
                                        select typeface;

                    //Culture一致が見つかった場合は終了
                    if (matchItemsTmp != null && matchItemsTmp.Count() > 0)
                    {
                        return matchItemsTmp.FirstOrDefault().Win32FamilyName;
                    }

                }

                //FontFamilyのみ一致するものを検索
                var matchItemsList = from typeface in m_oTypeFaceItems
                                     where ((typeface.FontFamilyName == sFontFamilyName)) //FontFamilyのMatch
                                     select typeface;

                if (matchItemsList != null && matchItemsList.Count() > 0)
                {
                    // The last step ignores the requested Win32 name entirely and returns the
                    // Win32 name of the family's first item.
                    return matchItemsList.FirstOrDefault().Win32FamilyName;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// フォントファミリー名, フォントファミリー名カルチャから定義されているフォントファミリーUI名, フォントファミリーUI名カルチャを取得
        /// </summary>
        /// <param name="sFontFamilyName">検索するフォントファミリー名称</param>
        /// <param name="sFontFamilyNameCulture">検索するフォントファミリーカルチャ</param>
        /// <param name="sFontFamilyUIName">検索結果のフォントファミリーUI名称</param>
        /// <param name="sFontFamilyUINameCulture">検索結果のフォントファミリーUI名称カルチャ</param>
        /// <returns>判定結果</returns>
        public bool TryGetFontFamilyUIName(string sFontFamilyName, string sFontFamilyNameCulture, out string sFontFamilyUIName, out string sFontFamilyUINameCulture)
        {
            // Both out values are set to empty before the search, so a false result leaves them
            // empty. A match needs both the family name and its culture to be equal.
            lock (m_oStaticLockObject)
            {
                LoadedFontFamily(sFontFamilyName);

                sFontFamilyUIName = string.Empty;
                sFontFamilyUINameCulture = string.Empty;

                var matchItems = from oFontTypeFace in m_oTypeFaceItems
                                 where (oFontTypeFace.FontFamilyName == sFontFamilyName && oFontTypeFace.FontFamilyNameCulture == sFontFamilyNameCulture)
                                 select oFontTypeFace;

                if (matchItems != null && matchItems.Count() > 0)
                {
                    var matchItemsFirst = matchItems.First();

                    sFontFamilyUIName = matchItemsFirst.FontFamilyUIName;
                    sFontFamilyUINameCulture = matchItemsFirst.FontFamilyUINameCulture;

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Win32フォントファミリー名, Win32フォントファミリー名カルチャから定義されているWin32フォントファミリーUI名, Win32フォントファミリーUI名カルチャを取得
        /// </summary>
        /// <param name="sWin32FamilyName">検索するWin32フォントファミリー名称</param>
        /// <param name="sWin32FamilyNameCulture">検索するWin32フォントファミリーカルチャ</param>
        /// <param name="sWin32FamilyUIName">検索結果のWin32フォントファミリーUI名称</param>
        /// <param name="sWin32FamilyUINameCulture">検索結果のWin32フォントファミリーUI名称カルチャ</param>
        /// <returns>判定結果</returns>
        public bool TryGetWin32FamilyUIName(string sWin32FamilyName, string sWin32FamilyNameCulture, out string sWin32FamilyUIName, out string sWin32FamilyUINameCulture)
        {
            // Loads with the catalog-culture rule, then matches the Win32 name and its culture
            // exactly. A false result leaves both out values empty.
            lock (m_oStaticLockObject)
            {
                LoadedWin32Family(sWin32FamilyName);

                sWin32FamilyUIName = string.Empty;
                sWin32FamilyUINameCulture = string.Empty;

                var matchItems = from oFontTypeFace in m_oTypeFaceItems
                                 where (oFontTypeFace.Win32FamilyName == sWin32FamilyName && oFontTypeFace.Win32FamilyNameCulture == sWin32FamilyNameCulture)
                                 select oFontTypeFace;

                if (matchItems != null && matchItems.Count() > 0)
                {
                    var matchItemsFirst = matchItems.First();

                    sWin32FamilyUIName = matchItemsFirst.Win32FamilyUIName;
                    sWin32FamilyUINameCulture = matchItemsFirst.Win32FamilyUINameCulture;

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 指定した要素が使えるフォントかどうか
        /// </summary>
        /// <param name="sFontFamilyName">フォント名称</param>
        /// <param name="nOpenTypeWeight">Weight値</param>
        /// <param name="nOpenTypeStretch">Stretch値</param>
        /// <param name="sStyle">Style文字列</param>
        /// <returns></returns>
        public bool IsEnableFont(string sFontFamilyName, int nOpenTypeWeight, int nOpenTypeStretch, string sStyle)
        {
            // Checks that the family has at least one loaded face, that the weight is 1 to 999,
            // that the stretch is 1 to 9, and that the style string names Italic, Oblique or
            // Normal. Weight, stretch and style are checked only for range and spelling, not
            // against the family's actual faces.
            lock (m_oStaticLockObject)
            {
                LoadedFontFamily(sFontFamilyName);

                var fontFamilies = GetTypefaces(sFontFamilyName);

                if (fontFamilies.Count == 0)
                {
                    return false;
                }

                // For example, a weight of 1000 or 0 gives false even when the family exists.
                if (!(nOpenTypeWeight > 0 && nOpenTypeWeight <= 999))
                {
                    return false;
                }

                if (!(nOpenTypeStretch > 0 && nOpenTypeStretch <= 9))
                {
                    return false;
                }

                // The comparison uses the exact text of FontStyles.X.ToString() with ordinal,
                // case-sensitive equality.
                if (!sStyle.Equals(FontStyles.Italic.ToString()))
                {
                    if (!sStyle.Equals(FontStyles.Oblique.ToString()))
                    {
                        if (!sStyle.Equals(FontStyles.Normal.ToString()))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Systemのタイプフェースから標準的なフォントを取得
        /// </summary>
        /// <param name="sFontFamilyName">フォント名称</param>
        /// <param name="sWin32FamilyName">Win32Family名称</param>
        /// <param name="sWin32FamilyNameCulture">Win32FamilyNameのカルチャ</param>
        /// <returns></returns>
        public Typeface GetSystemTypeFace(string sFontFamilyName, string sWin32FamilyName, string sWin32FamilyNameCulture)
        {
            // First normalises the Win32 name through GetWin32FamilyName. It then returns the
            // first face that matches both the family and that name, or failing that the Win32
            // name alone, or failing that the family alone. If none match, it returns null.
            lock (m_oStaticLockObject)
            {
                var win32Name = GetWin32FamilyName(sFontFamilyName, sWin32FamilyName, sWin32FamilyNameCulture);

                var matchItems = from typeface in m_oTypeFaceItems
                                 where ((typeface.FontFamilyName == sFontFamilyName) && (typeface.Win32FamilyName == win32Name))
                                 select typeface;

                if (matchItems.Count() > 0)
                {
                    return matchItems.FirstOrDefault().Typeface;
                }

                var executeMatchingWin32Item = from typeface in m_oTypeFaceItems
                                               where (typeface.Win32FamilyName == win32Name)
                                               select typeface;
                if (executeMatchingWin32Item.Count() > 0)
                {
                    return executeMatchingWin32Item.FirstOrDefault().Typeface;
                }

                var executeMatchingFontItems = from typeface in m_oTypeFaceItems
                                               where (typeface.FontFamilyName == sFontFamilyName)
                                               select typeface;

                if (executeMatchingFontItems.Count() > 0)
                {
                    return executeMatchingFontItems.FirstOrDefault().Typeface;
                }
                return null;
            }
        }


        /// <summary>
        /// 指定したフォント情報からタイプフェースアイテムを取得
        /// </summary>
        /// <param name="sFontFamilyName">フォント名称</param>
        /// <returns></returns>
        public TypeFaceItem GetTypeFaceItem(string sFontFamilyName, FontStyle oFontStyle, int nOpenTypeWeight, int nOpenTypeStretch)
        {
            // Looks up one face by the item's own OpenType-number properties and returns the first
            // match or null. Virtual faces qualify too, because they carry the synthetic style and
            // weight they were made with.
            lock (m_oStaticLockObject)
            {
                //項目が未読込の場合は読込を実施
                LoadedFontFamily(sFontFamilyName);

                //選択しているタイプフェースを特定する
                var matchItems = from oTypeFaceItem in m_oTypeFaceItems
                                 where (sFontFamilyName == oTypeFaceItem.FontFamilyName
                                 && oTypeFaceItem.FontStyle == oFontStyle
                                 && oTypeFaceItem.FontWeight == nOpenTypeWeight
                                 && oTypeFaceItem.FontStretch == nOpenTypeStretch)
                                 select oTypeFaceItem;

                return matchItems.FirstOrDefault(); //表示用に与えられた Typeface で設定されている FontFamilyName に従う
            }
        }

        /// <summary>
        /// 描画用タイプフェースを取得
        /// </summary>
        /// <param name="oTargetFamily">検索対象のFontFamily</param>
        /// <param name="oFontStyle">フォントスタイル</param>
        /// <param name="nOpenTypeWeight">OpenTypeウェイト</param>
        /// <param name="nOpenTypeStretch">OpenTypeストレッチ</param>
        /// <returns></returns>
        public System.Windows.Media.Typeface GetDrawingTypeFaceName(FontFamily oTargetFamily, FontStyle oFontStyle, int nOpenTypeWeight, int nOpenTypeStretch)
        {
            // Searches the given FontFamily's own typefaces directly, not the catalog, for an
            // exact style, weight and stretch match. A virtual combination the family lacks
            // therefore gives null, as does any PUDHinban family.
            lock (m_oStaticLockObject)
            {
                System.Windows.Media.Typeface tfTarget = null;

                if (IsPUDHinban(oTargetFamily))
                {
                    return null;
                }

                foreach (System.Windows.Media.Typeface tf in oTargetFamily.GetTypefaces())
                {
                    if (tf.Style == oFontStyle)
                    {
                        if (tf.Weight.ToOpenTypeWeight() == nOpenTypeWeight)
                        {
                            if (tf.Stretch.ToOpenTypeStretch() == nOpenTypeStretch)
                            {
                                tfTarget = tf;
                                break;
                            }
                        }
                    }
                }

                return tfTarget;
            }
        }

        /// <summary>
        /// PUD品番用フォント名の取得。
        /// </summary>
        /// <returns>検索できない場合、string.empty。</returns>
        public string GetPUDHinbanFamilyName()
        {
            // Returns the family name of the first item that has a PUDHinban type, or string.Empty
            // when none was registered.
            lock (m_oStaticLockObject)
            {
                var ItemList = from typeface in m_oTypeFaceItems
                               where typeface.PUDHinbanType != TypeFaceItem.EnumPUDHinbanType.None
                               select typeface.FontFamilyName;
                if (ItemList == null || ItemList.Count() == 0)
                {
                    return string.Empty;
                }

                return ItemList.FirstOrDefault();
            }
        }

        /// <summary>
        /// デフォルトのPUD品番用フォント取得。
        /// </summary>
        /// <param name="isBold">ボールドを指定している場合は、trueを設定します。</param>
        /// <param name="isItalic">イタリックが指定されている場合は、trueを指定します。</param>
        /// <returns>PUD品番用フォントが登録されていた場合は、trueを返却。</returns>
        public bool GetDefaultPUDHinban(bool bIsBold, bool bIsItalic, out TypeFaceItem oTypeFaceItem)
        {
            oTypeFaceItem = null;
            // Works on a FontFamily built locally from the registered name; only the final catalog
            // query below takes the lock.
            FontFamily oPUDFamily = new FontFamily(GetPUDHinbanFamilyName());
            TypeFaceItem.EnumPUDHinbanType PUDType = TypeFaceItem.EnumPUDHinbanType.None;

            GlyphTypeface glyph;
            // Classifies the family as M or R from the first Win32 family name that contains one
            // of the marker strings, checking the M strings first. The scan stops at the first
            // face and language that produce a classification.
            foreach (var typeface in oPUDFamily.GetTypefaces())
            {
                foreach (XmlLanguage xml in typeface.FaceNames.Keys)
                {
                    CultureInfo cultureInfo = new CultureInfo(xml.IetfLanguageTag);
                    string win32FamilyName;
                    // The glyph typeface is fetched once per face-name language; faces with no
                    // glyph typeface are skipped.
                    if (!typeface.TryGetGlyphTypeface(out glyph))
                    {
                        continue;
                    }
                    if (!glyph.Win32FamilyNames.TryGetValue(cultureInfo, out win32FamilyName))
                    {
                        continue;
                    }
                    if (win32FamilyName.Contains("■ＰＵＤ品番用 M")
                        || win32FamilyName.Contains("PUDHinban M"))
                    {
                        PUDType = TypeFaceItem.EnumPUDHinbanType.M;
                        break;
                    }
                    if (win32FamilyName.Contains("■ＰＵＤ品番用 R")
                        || win32FamilyName.Contains("PUDHinban R"))
                    {
                        PUDType = TypeFaceItem.EnumPUDHinbanType.R;
                        break;
                    }
                }

                if (PUDType != TypeFaceItem.EnumPUDHinbanType.None)
                {
                    break;
                }
            }

            // Without a classification, the method returns false and oTypeFaceItem stays null.
            if (PUDType != TypeFaceItem.EnumPUDHinbanType.None)
            {
                lock (m_oStaticLockObject)
                {
                    var ItemList = from typeface in m_oTypeFaceItems
                                   where typeface.PUDHinbanType == PUDType
                                   select typeface;

                    if (ItemList != null && ItemList.Count() > 0)
                    {
                        // Among the catalog items of that PUDHinban type, GetTypeFace picks by the
                        // bold and italic flags.
                        oTypeFaceItem = GetTypeFace(ItemList.ToList(), bIsBold, bIsItalic);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 表示用の、フォント名を取得する。
        /// </summary>
        /// <param name="sFontFamilyName">取得するフォント名</param>
        /// <returns>表示用の名称、取得できない場合はnullを返します。</returns>
        public string GetWindowsFontName(string sFontFamilyName, string sFontFamilyNameCulture)
        {
            // Runs four searches over m_oFontFamilies and returns the first hit, or null. Steps
            // one and three return the input text itself when found, so they act as existence
            // checks. Steps two and four return the family's Source.
            lock (m_oStaticLockObject)
            {
                //項目が未読込の場合は読込を実施
                LoadedFontFamily(sFontFamilyName);

                XmlLanguage oSetLanguage = null; //取得言語.
                // An invalid culture string throws from GetLanguage. It is caught and treated as
                // "no culture", so the first search step is skipped.
                try
                {
                    if (!string.IsNullOrEmpty(sFontFamilyNameCulture))
                    {
                        oSetLanguage = XmlLanguage.GetLanguage(sFontFamilyNameCulture);
                    }
                }
                catch
                {
                    oSetLanguage = null;
                }

                XmlLanguage oNowLanguage = null; //PC設定言語.
                List<FontFamily> oFamilyNames = null; //FontFamilyの一覧.

                oNowLanguage = XmlLanguage.GetLanguage(m_sTypeFaceCultureName);
                oFamilyNames = m_oFontFamilies;

                //////////////////////////////////////////////////////////////////////////
                //渡されたカルチャーより、該当するフォント名を検索する。
                //見つからない場合は、渡されたフォント名で
                //登録されているフォントを検索する。
                //////////////////////////////////////////////////////////////////////////
                //////////////////////////////////////////////////////////////////////////
                //指定したカルチャーで、指定したフォント名を保持していたら見つける。
                //////////////////////////////////////////////////////////////////////////
                var fontName = string.Empty;

                if (null != oSetLanguage)
                {
                    // First step: a family whose name in the requested culture equals the input.
                    fontName = (from oItem in oFamilyNames
                                where oItem.FamilyNames.ContainsKey(oSetLanguage) && oItem.FamilyNames[oSetLanguage].Equals(sFontFamilyName)
                                select oItem.FamilyNames[oSetLanguage]).FirstOrDefault();
                }
                /////////////////////////////////////////////////////////////////////////
                //指定したフォント名より、登録されているフォント名で検索する。
                //指定したフォント名のカルチャーが登録されている
                //フォント名のカルチャーに含まれない場合、特に日本語を指定した場合に
                //フォント名を日本語でごり押すと、日本語以外のOSで起動の場合に
                //文字化けを起こしてしまう(Calibri等)可能性があるため、
                //英語(他言語)を優先
                /////////////////////////////////////////////////////////////////////////
                if (string.IsNullOrEmpty(fontName))
                {
                    // Second step: a family whose Source equals the input exactly, with
                    // case-sensitive comparison.
                    fontName = (from oItem in oFamilyNames
                                where oItem.Source.Equals(sFontFamilyName)
                                select oItem.Source).FirstOrDefault();
                }
                /////////////////////////////////////////////////////////////////////////
                //指定したフォント名でやっぱり見つからないときは、フォント名が見つからないもしくは
                //フォント名から渡してきているから見つからないの２種類ある、
                //指定したカルチャーで、フォント名を検索する。
                /////////////////////////////////////////////////////////////////////////
                if (string.IsNullOrEmpty(fontName))
                {
                    // Third step: a family whose name in the catalog culture equals the input.
                    fontName = (from oItem in oFamilyNames
                                where oItem.FamilyNames.ContainsKey(oNowLanguage) && oItem.FamilyNames[oNowLanguage].Equals(sFontFamilyName)
                                select oItem.FamilyNames[oNowLanguage]).FirstOrDefault();
                }
                /////////////////////////////////////////////////////////////////////////
                //指定したフォント名を文字列に含んでいるフォント名で検索する。
                /////////////////////////////////////////////////////////////////////////
                if (string.IsNullOrEmpty(fontName))
                {
                    // Last step: the input matches a family name in any culture. The family's
                    // Source is returned, so a localised name maps to the source name used for
                    // loading.
                    fontName = (from oItem in oFamilyNames
                                where oItem.FamilyNames.Values.Contains(sFontFamilyName)
                                select oItem.Source).FirstOrDefault();
                }

                return fontName;
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// System FontFamily のロード
        /// </summary>
        public void LoadSystemTypefaces()
        {
            // Loads every system family not yet indexed, identified by the first value in its
            // FamilyNames, and rebuilds the family list once at the end instead of once per
            // family.
            lock (m_oStaticLockObject)
            {
                foreach (FontFamily fontFamily in Fonts.SystemFontFamilies)
                {
                    // The check reads m_oFontFamilies, which this loop does not rebuild until it
                    // finishes. It therefore detects families loaded before this call, not ones
                    // added during it.
                    if (IsLoadedFontFamily(fontFamily.FamilyNames.Values.FirstOrDefault())) //未読込判定
                    {
                        continue;
                    }

                    foreach (Typeface typeface in fontFamily.GetTypefaces())
                    {
                        LoadTypeFace(typeface);
                    }

                    LoadVirtualTypeFace(fontFamily);
                }

                //FontFamily の一覧を保持するリストを生成
                UpdateFontFamilies();
            }
        }

        /// <summary>
        /// 以前に読込済みか確認を行う処理
        /// </summary>
        /// <param name="sFontFamilyName"></param>
        /// <returns></returns>
        private bool IsLoadedFontFamily(string sFontFamilyName)
        {
            // !!! not lock !!!

            if (null == m_oFontFamilies) //未読込判定
            {
                return false;
            }

            // A family counts as loaded when any known family carries the name in any culture.
            // Callers must already hold the lock.
            var familys = from oFontFamily in m_oFontFamilies
                          where oFontFamily.FamilyNames.Values.Contains(sFontFamilyName)
                          select oFontFamily;

            if (familys == null || familys.Count() < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 未読込のFontの場合は読込を実施
        /// </summary>
        /// <param name="sFontFamilyName"></param>
        private void LoadedFontFamily(string sFontFamilyName)
        {
            // Loads every system family that carries the name in any culture, adding their real
            // faces and then the virtual ones. An unknown name adds nothing, but the family list
            // is still rebuilt.
            if (IsLoadedFontFamily(sFontFamilyName))
            {
                return;
            }


            //項目が未読込の場合は読込を実施
            var familys = from oFontFamily in Fonts.SystemFontFamilies
                          where oFontFamily.FamilyNames.Values.Contains(sFontFamilyName)
                          select oFontFamily;

            if (familys == null)
            {
                return;
            }

            foreach (FontFamily fontFamily in familys)
            {
                foreach (Typeface typeface in fontFamily.GetTypefaces())
                {
                    LoadTypeFace(typeface);
                }

                LoadVirtualTypeFace(fontFamily);
            }

            //FontFamily の一覧を保持するリストを生成
            UpdateFontFamilies();
        }

        /// <summary>
        /// Reports whether any catalog item already has the Win32 name, using the same culture rule
        /// as the query that follows the load. Callers must already hold the lock.
        /// </summary>
        private bool IsLoadedWin32Family(string sWin32FamilyName, bool bIsIgnoreCulture = false)
        {
            // !!! not lock !!!

            if (null == m_oTypeFaceItems) //未読込判定
            {
                return false;
            }

            var typefaceItems = from oTypeface in m_oTypeFaceItems
                                where ((!bIsIgnoreCulture && oTypeface.Win32FamilyName == sWin32FamilyName) || (bIsIgnoreCulture && oTypeface.Win32FamilyNames.Contains(sWin32FamilyName)))
                                select oTypeface;

            if (typefaceItems == null || typefaceItems.Count() < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Scans the system typefaces for one whose glyph typeface lists the name in any culture.
        /// It then loads that typeface's whole family, rebuilds the family list and stops at the
        /// first hit.
        /// </summary>
        private void LoadedWin32Family(string sWin32FamilyName, bool bIsIgnoreCulture = false)
        {
            if (IsLoadedWin32Family(sWin32FamilyName, bIsIgnoreCulture))
            {
                return;
            }

            foreach (var window32FamilyName in Fonts.SystemTypefaces)
            {
                GlyphTypeface glyphTypeface;
                // Typefaces with no glyph typeface are skipped, because they have no Win32 names
                // to compare.
                if (!window32FamilyName.TryGetGlyphTypeface(out glyphTypeface))
                {
                    continue;
                }
                //項目が未読込の場合は読込を実施
                if (glyphTypeface.Win32FamilyNames.Values.Contains(sWin32FamilyName))
                {
                    foreach (var typeface in window32FamilyName.FontFamily.GetTypefaces())
                    {
                        LoadTypeFace(typeface);
                    }

                    LoadVirtualTypeFace(window32FamilyName.FontFamily);

                    //FontFamily の一覧を保持するリストを生成
                    UpdateFontFamilies();

                    break;
                }

            }
        }

        /// <summary>
        /// 仮想タイプフェースアイテムを生成
        /// </summary>
        /// <param name="oFontFamily"></param>
        private void LoadVirtualTypeFace(FontFamily oFontFamily)
        {
            // Selects the items whose family names contain the family's first language–name pair;
            // both the language and the name must be equal.
            var equalFontTypeFaceItems = from oTypeFaceItem in m_oTypeFaceItems
                                         where oTypeFaceItem.Typeface.FontFamily.FamilyNames.Contains(oFontFamily.FamilyNames.First())
                                         select oTypeFaceItem;

            // A family with no loaded items, for example one whose faces all failed or were
            // skipped, gets no virtual entries.
            if (equalFontTypeFaceItems == null || !equalFontTypeFaceItems.Any())
            {
                return;
            }

            LoadVirtualTypeFace(
                oFontFamily,
                equalFontTypeFaceItems,
                FontStyles.Normal,
                FontWeights.Normal,
                FontStretches.Normal);

            LoadVirtualTypeFace(
                oFontFamily,
                equalFontTypeFaceItems,
                FontStyles.Normal,
                FontWeights.Bold,
                FontStretches.Normal);

            LoadVirtualTypeFace(
                oFontFamily,
                equalFontTypeFaceItems,
                FontStyles.Italic,
                FontWeights.Normal,
                FontStretches.Normal);

            LoadVirtualTypeFace(
                oFontFamily,
                equalFontTypeFaceItems,
                FontStyles.Italic,
                FontWeights.Bold,
                FontStretches.Normal);
        }

        /// <summary>
        /// Adds one synthetic Typeface, marked not defined, only when no item in the family already
        /// has that style with the same OpenType weight and stretch. For example, a family with
        /// only Regular and Bold gains virtual Italic and Bold Italic entries.
        /// </summary>
        private void LoadVirtualTypeFace(
            FontFamily oFontFamily,
            IEnumerable<TypeFaceItem> oEaualFontTypeFaceItems,
            FontStyle oStyle,
            FontWeight oWeight,
            FontStretch oStretch)
        {
            if (oEaualFontTypeFaceItems == null || !oEaualFontTypeFaceItems.Any())
            {
                return;
            }

            var typefaceItem = oEaualFontTypeFaceItems.Where(oTypeFaceItem =>
                oTypeFaceItem.FontStyle == oStyle &&
                oTypeFaceItem.FontWeight == oWeight.ToOpenTypeWeight() &&
                oTypeFaceItem.FontStretch == oStretch.ToOpenTypeStretch());

            if (typefaceItem != null && typefaceItem.Any())
            {
                return;
            }

            Typeface typeface = new Typeface(oFontFamily, oStyle, oWeight, oStretch);

            // The false flag tells TypeFaceItem that the face is a synthesized combination and not
            // one the family defines.
            LoadTypeFace(typeface, false);
        }

        /// <summary>
        /// TypeFaceItem を生成してリストに追加
        /// </summary>
        /// <param name="typeface"></param>
        private void LoadTypeFace(System.Windows.Media.Typeface oTypeface, bool bIsDefined = true)
        {
            // Wraps the typeface in a TypeFaceItem named for the catalog culture. No duplicate
            // check is made here.
            try
            {
                TypeFaceItem oItem = new TypeFaceItem(m_oTypeFaceCulutureInfo, oTypeface, bIsDefined);

                // Families named in the PUDHinban skip list are dropped, because the registry scan
                // adds those items itself.
                if (m_oPUDHinbanFamilyNames != null && m_oPUDHinbanFamilyNames.Contains(oItem.FontFamilyName))
                {
                    return;
                }

                m_oTypeFaceItems.Add(oItem);
            }
            catch (Exception exception)
            {
                // The wrapped exception and the original are both logged. A failure while logging
                // is also swallowed, so one bad font never stops a load loop.
                try
                {
                    var info = new Exception(string.Format("When font name is {0}, the below exception has been thrown in the constructor of TELRIVIA.MLV5.Common.App.Data.TypeFaceItem class.", oTypeface.FontFamily.Source), exception);
                    ExceptionLog.OutPut(info);
                    ExceptionLog.OutPut(exception);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// 項目の中から条件に危惧する陰済み品を取得
        /// </summary>
        /// <param name="oTypeFaceList"></param>
        /// <param name="isBold"></param>
        /// <param name="isItalic"></param>
        /// <returns></returns>
        private TypeFaceItem GetTypeFace(List<TypeFaceItem> oTypeFaceList, bool bIsBold, bool bIsItalic)
        {
            //重複するタイプフェースがない場合は、終了
            if (oTypeFaceList.Count == 1)
            {
                // A single candidate is returned whatever the bold and italic flags say. The
                // narrowing below needs at least two candidates to make any difference.
                return oTypeFaceList.First();
            }

            /* 
             * 同一FontFamilyが返却された場合は、まずStyleで絞る
             */
            List<TypeFaceItem> oTypeFaceItems = new List<TypeFaceItem>();

            // Italic accepts any non-Normal style, Italic or Oblique. Otherwise only Normal is
            // kept.
            if (bIsItalic)
            {
                var styleList = from typeface in oTypeFaceList
                                where typeface.Typeface.Style != FontStyles.Normal
                                select typeface; //！！Normal以外

                if (styleList == null)
                {
                    return null;
                }

                oTypeFaceItems = styleList.ToList();
            }
            else
            {
                var styleList = from typeface in oTypeFaceList
                                where typeface.Typeface.Style == FontStyles.Normal
                                select typeface; //Normal

                if (styleList == null)
                {
                    return null;
                }

                oTypeFaceItems = styleList.ToList();
            }

            // styleで絞ったら一つになった場合は終了
            if (oTypeFaceItems.Count == 1)
            {
                return oTypeFaceItems.FirstOrDefault();
            }

            //どちらも絞れない場合は、元のタイプフェースを参考値として利用する。
            if (oTypeFaceItems.Count == 0)
            {
                // If no face has the wanted style, the whole input list goes on to the weight
                // step.
                oTypeFaceItems = oTypeFaceList;
            }


            /*
             * 同一FontStyleが返却された場合は、FontWeightの上下(Bold/Normal)により絞る
             */
            List<TypeFaceItem> weightTypeFaceItems = new List<TypeFaceItem>();

            // Bold keeps weights above 400 in ascending order, so the lightest bold comes first;
            // for example, 600, 700 and 900 put 600 first. Non-bold keeps weights of 400 or below
            // in descending order, so 400, 300 and 100 put 400 first.
            if (bIsBold)    //ボールドの場合は登録数値が "401～" のものを選択
            {
                //ソート前の値を使用しているので、ソート後の昇順で取得されてしまう
                var weightList = from typeface in oTypeFaceItems
                                 orderby typeface.Typeface.Weight.ToOpenTypeWeight() ascending
                                 select typeface;

                if (weightList == null)
                {
                    return null;
                }

                foreach (var typefaceitem in weightList.ToList())
                {
                    if (typefaceitem.Typeface.Weight.ToOpenTypeWeight() > 400)
                    {
                        weightTypeFaceItems.Add(typefaceitem);
                    }
                }
            }
            else //ボールドでない場合は登録数値が "400以下" のものを選択
            {
                //ソート前の値を使用しているので、ソート後の昇順で取得されてしまう
                var weightList = from typeface in oTypeFaceItems
                                 orderby typeface.Typeface.Weight.ToOpenTypeWeight() descending
                                 select typeface;

                if (weightList == null)
                {
                    return null;
                }

                foreach (var typefaceitem in weightList.ToList())
                {
                    if (typefaceitem.Typeface.Weight.ToOpenTypeWeight() <= 400)
                    {
                        weightTypeFaceItems.Add(typefaceitem);
                    }
                }
            }
            // weightで絞ったら一つになった場合は終了
            if (weightTypeFaceItems.Count == 1)
            {
                // The weight filter left a single face, so it is the answer.
                return weightTypeFaceItems.First();
            }
            //weightで絞れない場合は、style で絞れたタイプフェースを参考値として利用する。
            if (weightTypeFaceItems.Count == 0)
            {
                // If no face is on the wanted side of 400, the style-filtered list is used
                // instead.
                weightTypeFaceItems = oTypeFaceItems;
            }


            /*
             * 字体のすべてのパターンが用意されていたとしても、
             * Family名が同じと、Style/Weightから取得した字体が重複する場合がある。
             * weightで絞ったら一つになった場合は終了
             */
            //重複するタイプフェースのリストも作成(まだ、いるかどうか判断できない。)
            var duplicationTypeFaceItems = from typeface in weightTypeFaceItems
                                           where typeface.Typeface.Style != FontStyles.Oblique
                                           && typeface.Typeface.IsObliqueSimulated == false
                                           select typeface;

            //重複するタイプフェースがない場合は、そのまま返却
            if (duplicationTypeFaceItems.Count() == 0)
            {
                // If every remaining face is Oblique by style or oblique-simulated, the first of
                // them is returned.
                return weightTypeFaceItems.FirstOrDefault();
            }


            //重複するタイプフェースが１つならば、終了
            if (duplicationTypeFaceItems.Count() == 1)
            {
                // Exactly one face is neither oblique nor oblique-simulated, so it is chosen.
                return duplicationTypeFaceItems.FirstOrDefault();
            }

            // Among several such faces, one without bold simulation is preferred. For example, a
            // real Bold beats a virtual bold-simulated Bold; when every face is simulated, the
            // first is returned.
            var noBoldList = from typeface in duplicationTypeFaceItems
                             where typeface.Typeface.IsBoldSimulated == false
                             select typeface;

            if (noBoldList.Count() == 0)
            {
                return duplicationTypeFaceItems.First();
            }

            return noBoldList.First();
        }

        /// <summary>
        /// Windowsのstyle/Weightから取得した字体の中からデフォルトの物を取得する。
        /// </summary>
        /// <returns>デフォルトの文字用字体の情報</returns>
        private TypeFaceItem GetDefaultTypeFace()
        {
            // Chooses among the faces of the message font family. It prefers a face with the
            // message style and weight, then one with only the message style, then any of them.
            var typeface = from typeface1 in m_oTypeFaceItems
                           where SystemFonts.MessageFontFamily.FamilyNames.Values.Contains(typeface1.FontFamilyName) == true
                           select typeface1;

            if (typeface == null || typeface.Count() < 1)
            {
                // With no message-family faces the constructor fails, so GetInstance propagates
                // the exception and leaves the singleton unset.
                throw new InvalidOperationException();
            }

            var typeface2 = from typeface3 in typeface
                            where typeface3.FontStyle == SystemFonts.MessageFontStyle
                            select typeface3;

            if (typeface2 != null && typeface2.Count() > 0)
            {
                var typeface4 = from typeface5 in typeface2
                                where typeface5.FontWeight == SystemFonts.MessageFontWeight.ToOpenTypeWeight()
                                select typeface5;

                if (typeface4 != null && typeface4.Count() > 0)
                {
                    return typeface4.First();
                }

                return typeface2.First();
            }

            return typeface.First();
        }

        /// <summary>
        /// OSの設定に応じて使用するフォントを検索する。
        /// </summary>
        private void GetAlternativeTypeface()
        {
            // Uses System.Drawing and Windows Forms. It finds the installed family whose name in
            // the current culture equals the default control font's name and records that font's
            // size in points.
            System.Drawing.Text.InstalledFontCollection oInstalledFont = new System.Drawing.Text.InstalledFontCollection();
            System.Drawing.FontFamily[] fontFamilyArray = oInstalledFont.Families;

            //OSのカレントカルチャで.LCIDを取得
            CultureInfo culture = System.Windows.Forms.Application.CurrentCulture;

            //デフォルトフォント名.
            var defaultFontName = System.Windows.Forms.Control.DefaultFont.Name;
            m_nAlternativeFontSize = System.Windows.Forms.Control.DefaultFont.SizeInPoints;


            foreach (System.Drawing.FontFamily fontFamily in fontFamilyArray)
            {
                if (defaultFontName == fontFamily.GetName(culture.LCID))
                {
                    CultureInfo cultureInfo = LibCulture.GetMLDefaultCulture();
                    var fontFamilyName = fontFamily.GetName(cultureInfo.LCID);

                    // GetTypeFaceFromFontFamily loads on demand, so this lookup can add items to
                    // the catalog. It first tries the family's name in the default ML culture.
                    m_oAlternativeTypeface = GetTypeFaceFromFontFamily(fontFamilyName, cultureInfo.Name, false, false);

                    if (m_oAlternativeTypeface != null)
                    {
                        return;
                    }

                    // If that fails, it retries with the family's en-US name and keeps the result
                    // even if it is null.
                    cultureInfo = new CultureInfo("en-US");
                    fontFamilyName = fontFamily.GetName(cultureInfo.LCID);

                    m_oAlternativeTypeface = GetTypeFaceFromFontFamily(fontFamilyName, cultureInfo.Name, false, false);
                    return;
                }
            }
        }

        private void UpdateFontFamilies()
        {
            // Replaces m_oFontFamilies with a new list of distinct families ordered by ToString.
            // Lists handed out earlier are left as they were.
            var fontFamilies = from itm in m_oTypeFaceItems
                               select itm.Typeface.FontFamily;

            m_oFontFamilies = fontFamilies.Distinct().OrderBy(n => n.ToString()).ToList();
        }


        /// <summary>
        /// PUD品番用フォントファミリーをレジストから取得する。
        /// </summary>
        private void GetPUDHinbanFontFromFromReg()
        {
            // Reads the machine font registry and checks each font file whose value name contains
            // either PUDHinban constant. A file is added only when its family name in the catalog
            // culture equals the constant for that culture. Its faces are added directly, without
            // going through LoadTypeFace. Errors on one value skip that value; any other error,
            // including a missing key, ends the scan with nothing further added.
            try
            {
                string szPUD = string.Empty;
                // Only "ja-JP" selects the Japanese constant; every other culture, en-US included,
                // uses the English one.
                switch (m_oTypeFaceCulutureInfo.Name)
                {
                    case "ja-JP":
                        szPUD = PUDHinban.M_FontFamilyNameJaJP;
                        break;
                    case "en-US":
                    default:
                        szPUD = PUDHinban.M_FontFamilyNameEnUS;
                        break;
                }

                var strFontFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Fonts);

                // FontName, FontFile をレジストリから読出し表示する
                using (RegistryKey subKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Fonts"))
                {
                    foreach (string keyName in subKey.GetValueNames())
                    {
                        try
                        {
                            if (string.IsNullOrEmpty(keyName))
                            {
                                continue;
                            }

                            // The value-name filter is a plain substring test on either constant,
                            // whatever the culture. Files are then narrowed by the family-name
                            // test below.
                            if (keyName.IndexOf(PUDHinban.M_FontFamilyNameJaJP) < 0 && keyName.IndexOf(PUDHinban.M_FontFamilyNameEnUS) < 0)
                            {
                                continue;
                            }

                            string fontFileName = subKey.GetValue(keyName) as string;
                            if (string.IsNullOrEmpty(fontFileName))
                            {
                                continue;
                            }

                            string fontPath;
                            // Relative file names are taken to be in the Windows Fonts folder;
                            // rooted paths are used as they are.
                            if (System.IO.Path.IsPathRooted(fontFileName))
                            {
                                fontPath = fontFileName;
                            }
                            else
                            {
                                fontPath = System.IO.Path.Combine(strFontFolder, fontFileName);
                            }

                            if (!System.IO.File.Exists(fontPath))
                            {
                                continue;
                            }

                            string name;
                            var uri = new Uri("file://" + fontPath);
                            if (uri == null)
                            {
                                continue;
                            }

                            GlyphTypeface fontFile = new GlyphTypeface(uri);

                            // The family name is read in the catalog culture, and a file without a
                            // name in that culture is skipped.
                            if (!fontFile.FamilyNames.TryGetValue(m_oTypeFaceCulutureInfo, out name))
                            {
                                continue; ;
                            }

                            if (szPUD != name)
                            {
                                continue;
                            }

                            // The WPF family reference has the form "location#family name", so the
                            // family is built straight from the font file instead of from the
                            // installed set.
                            FontFamily pudFontFamily = new FontFamily(string.Format("{0}#{1}", uri, name));
                            foreach (var typeface in pudFontFamily.GetTypefaces())
                            {
                                TypeFaceItem pudTypeFaceItem = new TypeFaceItem(m_oTypeFaceCulutureInfo, typeface, true);

                                m_oTypeFaceItems.Add(pudTypeFaceItem);
                            }

                            // Fills in the missing Normal, Bold, Italic and Bold Italic
                            // combinations for the PUDHinban family as well.
                            LoadVirtualTypeFace(pudFontFamily);
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// FontFamilyがPUD品番用フォントかどうかの判定
        /// </summary>
        /// <param name="oFamily"></param>
        /// <returns></returns>
        private bool IsPUDHinban(FontFamily oFamily)
        {
            //フォントファミリーリストのpudHinbanかどうかの判定
            var itemList = from typeface in m_oTypeFaceItems
                           where typeface.PUDHinbanType != TypeFaceItem.EnumPUDHinbanType.None
                           select typeface;

            // With no registered PUDHinban items, no family can count as PUDHinban.
            if (itemList == null || itemList.Count() == 0)
            {
                return false;
            }

            var fontFamilyName = itemList.FirstOrDefault().FontFamilyName;
            // The given family matches when any of its names, in any culture, equals the family
            // name of the first PUDHinban item.
            foreach (var name in oFamily.FamilyNames.Values)
            {
                if (name.Equals(fontFamilyName))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion Private Methods
    }
}
