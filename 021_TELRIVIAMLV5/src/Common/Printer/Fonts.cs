/*
 * Holds a font list read from or written to a file: an array of change-history entries and an
 * array of Font entries, mapped to XML elements under a fixed schema namespace. Load and Save hand
 * a FileStream to StreamIO, which serializes in the requested format. Localize passes the history
 * texts and each font name to a LocalizeStrings instance once per object, guarded by a flag that
 * is not persisted. CreateRootParamFile and CreateParamFile write text lines built from the
 * TitleText and ParameterText properties here and on each Font.
 */
#region Using Directives
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
#endregion // Using Directives

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// フォント情報クラス
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://www.printvendor.example/MLV5/FontListSchema", IsNullable = false)]
    public class Fonts
    {
        #region Private Members
		private History[] m_arrayHistory;
        private Font[] m_arrayFont;
        /// <summary>
        /// Records whether Localize has already run. [NonSerialized] keeps it out of formatter
        /// output, so every loaded instance starts at false.
        /// </summary>
        [NonSerialized]
        private bool m_bLocalized;
        #endregion // Private Members

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public Fonts()
        {
            // The XML serializer builds instances through this public parameterless constructor,
            // so these defaults hold for any element missing from the file.
            this.Initialize();
        }

        /// <summary>
        /// デシリアライズ時に呼ばれる初期化メソッド
        /// </summary>
        /// <param name="context">Serialize context.</param>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            // Formatter-based deserialization skips the constructor, so this callback applies the
            // same null/false defaults before the field values are restored.
            this.Initialize();
        }

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        protected void Initialize()
        {
            this.m_arrayHistory = null;
            this.m_arrayFont = null;
            this.m_bLocalized = false;
        }
        #endregion // Constructors

        #region Public Properties
        /// <summary>
        /// 変更履歴情報への参照／設定
        /// </summary>
        [XmlElement("Historys")]
        public History[] Historys
        {
            get
            {
                return this.m_arrayHistory;
            }
            set
            {
                this.m_arrayHistory = value;
            }
        }

        /// <summary>
        /// フィールド情報への参照／設定
        /// </summary>
        [XmlElement("Font")]
        public Font[] Font
        {
            get
            {
                return this.m_arrayFont;
            }
            set
            {
                this.m_arrayFont = value;
            }
        }
        #endregion // Public Properties

        #region Public Methods
        /// <summary>
        /// XMLファイルの読み込み（静的メソッド）
        /// </summary>
        /// <param name="path">XMLファイルのパス</param>
        /// <param name="format">ファイルのフォーマット</param>
        /// <returns>FontFormat へのインスタンス／null：読み込みに失敗</returns>
        public static Fonts Load(string path, TELRIVIA.MLV5.Common.File.FileFormat format)
        {
            // Stays null if the stream content is not a Fonts object, because of the as cast
            // below; a missing file throws from FileMode.Open instead of returning null.
            Fonts oResult = null;
            using(System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open
                , System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                TELRIVIA.MLV5.Common.File.StreamIO io = new TELRIVIA.MLV5.Common.File.StreamIO(fs, typeof(Fonts), format);
                oResult = io.Deserialize() as Fonts;
            }
            return oResult;
        }

        /// <summary>
        /// ファイルの書き込み
        /// </summary>
        /// <param name="path">XMLファイルのパス</param>
        /// <param name="format">ファイルのフォーマット</param>
		/// <param name="overwrite">上書き保存（true:上書き, false:新規）</param>
        public void Save(string path, TELRIVIA.MLV5.Common.File.FileFormat format, bool overwrite = true)
        {
            // overwrite true maps to FileMode.Create, which truncates an existing file; false maps
            // to CreateNew, which throws an IOException when the file already exists.
            System.IO.FileMode mode = overwrite ? System.IO.FileMode.Create : System.IO.FileMode.CreateNew;
            using (System.IO.FileStream fs = new System.IO.FileStream(path, mode
                , System.IO.FileAccess.Write, System.IO.FileShare.None))
            {
                TELRIVIA.MLV5.Common.File.StreamIO io = new TELRIVIA.MLV5.Common.File.StreamIO(fs, this.GetType(), format);
                io.Serialize(this);
            }
        }
        #endregion // Public Methods

        #region Internal Methods
        /// <summary>
        /// パラメータのローカライズを実行する。
        /// </summary>
        /// <param name="localizeStrings">ローカライズ文字列定義情報クラス</param>
        /// <returns></returns>
        internal Fonts Localize(LocalizeStrings localizeStrings)
        {
            // Returns at once on repeat calls so that no text is passed to LocalizeStrings twice.
            if (this.m_bLocalized)
            {   // ローカライズ済み
                return this;
            }
            // With a null localizeStrings nothing happens and the flag stays false, so a later
            // call with real strings still localizes.
            if (localizeStrings != null)
            {   // ローカライズ文字列有り
                // 変更履歴
                if (m_arrayHistory != null)
                {
                    foreach (History history in m_arrayHistory)
                    {
                        // Title, Person and Comment of each history entry go through the same
                        // LocalizeStrings instance; a null entry in the array would throw here.
                        localizeStrings.Localize(history.Title);
                        localizeStrings.Localize(history.Person);
                        localizeStrings.Localize(history.Comment);
                    }
                }
                // フォント情報
                if (m_arrayFont != null)
                {
                    foreach (Font font in m_arrayFont)
                    {
                        // Only the name inside each font's FontBasic is passed on, so each font
                        // needs a non-null FontBasic.
                        localizeStrings.Localize(font.FontBasic.Name);
                    }
                }
                // Set only after both arrays were walked, so an exception partway leaves the
                // object marked as not localized.
                this.m_bLocalized = true;
            }
            return this;
        }
        #endregion // Internal Methods

        #region Filter Parameter Table Properties
        /// <summary>
        /// フィルタ設定テーブル作成用の指定機能列情報への参照
        /// </summary>
        [XmlIgnore]
        public string TitleText
        {
            get
            {
                // Yields the one quoted column label whatever the number of history entries.
                return string.Format( "\"{0}\"", "変更履歴");
            }
        }

        /// <summary>
        /// フィルタ設定テーブル作成用の選択機能情報への参照
        /// </summary>
        [XmlIgnore]
        private string TitleHistoryText
        {
            get
            {
                if (this.Historys == null)
                {
                    return string.Empty;
                }
                // Builds a pipe-separated list of numbered labels, one per history entry: two
                // entries give 変更履歴1|変更履歴2.
                string retstr = string.Empty;
                int i = 0;
                foreach (History history in this.Historys)
                {
                    if (retstr != string.Empty)
                    {
                        retstr += "|";
                    }
                    retstr += string.Format(  "変更履歴{0}", ++i );
                }
                return retstr;
            }
        }

        /// <summary>
        /// フィルタ設定テーブル作成用の選択機能情報への参照
        /// </summary>
        [XmlIgnore]
        private string ParameterHistoryText
        {
            get
            {
                if (this.Historys == null)
                {
                    return string.Empty;
                }
                // Joins each history's ParameterText with pipes; an empty text adds nothing, and
                // while nothing has been added yet no separator is written.
                string retstr = string.Empty;
                foreach (History history in this.Historys)
                {
                    if (retstr != string.Empty)
                    {
                        retstr += "|";
                    }
                    retstr += history.ParameterText;
                }
                return retstr;
            }
        }
        /// <summary>
        /// フィルタ設定テーブル作成用の選択機能情報への参照
        /// </summary>
        [XmlIgnore]
        public string ParameterText
        {
            get
            {
                // Wraps the joined history texts in one pair of double quotes, so entries with
                // texts A and B give "A|B", and a null or empty history array gives "".
                return string.Format("\"{0}\"", this.ParameterHistoryText);
            }
        }

        /// <summary>
        /// フィルタ設定テーブルファイルの作成（VER.7ラベル編集）
        /// </summary>
        /// <param name="sParamFile"></param>
        /// <param name="Encoding"></param>
        public void CreateRootParamFile(string sParamFile, Encoding Encoding)
        {
            // append false makes StreamWriter replace any existing file, which then holds two
            // lines: the TitleText line first and the ParameterText line second.
            using (System.IO.StreamWriter oWriter
                = new System.IO.StreamWriter(sParamFile, false, Encoding))
            {
                StringBuilder sbTitle = new StringBuilder();
                StringBuilder sbParam = new StringBuilder();

                // 「機能設定情報」→タイトル
                sbTitle.Append(this.TitleText);
                oWriter.WriteLine(sbTitle.ToString());
                // 「機能設定情報」→パラメータ
                sbParam.Append(this.ParameterText);
                oWriter.WriteLine(sbParam.ToString());
            }
        }

        /// <summary>
        /// フィルタ設定テーブルファイルの作成（フォント情報）
        /// </summary>
        /// <param name="sParamFile"></param>
        /// <param name="Encoding"></param>
        public void CreateParamFile(string sParamFile, Encoding Encoding)
        {
            using (System.IO.StreamWriter oWriter
                = new System.IO.StreamWriter(sParamFile, false, Encoding))
            {
                StringBuilder sbTitle = new StringBuilder();
                StringBuilder sbParam = new StringBuilder();
                // A null font array is treated as empty, so the file is still created but holds no
                // lines.
                foreach( Font font in this.m_arrayFont ?? new Font[0] )
                {
                    // The title line comes from the first font; if that TitleText is empty the
                    // builder stays empty and the next font writes a title line again.
                    if (sbTitle.Length == 0)
                    {   // タイトル
                        sbTitle.Append(font.TitleText);
                        oWriter.WriteLine(sbTitle.ToString());
                    }
                    // パラメータ
                    sbParam.Clear();
                    // The builder is cleared before each append, so each line holds only the
                    // current font's ParameterText.
                    sbParam.Append(font.ParameterText);
                    oWriter.WriteLine(sbParam.ToString());
                }
            }
        }
        #endregion // Filter Parameter Table Properties
    }
}
