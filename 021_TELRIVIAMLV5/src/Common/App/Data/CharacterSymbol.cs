/*
 * Describes one entry of the symbol table: a class name, the character, its data, a note, an input
 * flag, and a hex string that Values decodes into bytes. Class, Char and Note each have a
 * LocalizeString companion kept as a plain field without change notification. Initialize resets
 * only the plain fields, so the companions start null. Clone copies all nine values but shares the
 * LocalizeString objects, and OutputParam writes every value as quoted, tab-separated lines.
 */
using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 記号文字情報
    /// </summary>
    [Serializable]
    public class CharacterSymbol : MLDataBase
    {
        #region フィールド
        /// <summary>
        /// 分類名
        /// </summary>
        private string m_sClass;
        /// <summary>
        /// 分類名(ローカライズ)
        /// </summary>
        private LocalizeString m_oLocalizeClass;
        /// <summary>
        /// キャラクタ
        /// </summary>
        private string m_sChar;
        /// <summary>
        /// キャラクタ(ローカライズ用)
        /// </summary>
        private LocalizeString m_oLocalizeChar;
        /// <summary>
        /// データ
        /// </summary>
        private string m_sData;
        /// <summary>
        /// 補足情報
        /// </summary>
        private string m_sNote;
        /// <summary>
        /// 補足情報(ローカライズ用)
        /// </summary>
        private LocalizeString m_oLocalizeNote;
        /// <summary>
        /// 入力有無の有無
        /// </summary>
        private bool m_bIsInput;
        /// <summary>
        /// 16進文字コード
        /// </summary>
        private string m_sHexCode;

        #endregion

        #region プロパティ
        /// <summary>
        /// String != compares content, so setting the same class name again raises no notification.
        /// </summary>
        public string Class
        {
            get { return m_sClass; }
            set
            {
                if (value != m_sClass)
                {
                    m_sClass = value;
                    NotifyPropertyChanged("Class");
                }
            }
        }
        /// <summary>
        /// 分類名(ローカライズ)
        /// </summary>
        public LocalizeString LocalizeClass
        {
            get { return m_oLocalizeClass; }
            // This value is stored without comparison and raises no change notification, unlike
            // Class.
            set { m_oLocalizeClass = value; }
        }
        public string Char
        {
            get { return m_sChar; }
            set
            {
                if (value != m_sChar)
                {
                    m_sChar = value;
                    NotifyPropertyChanged("Char");
                }
            }
        }
        /// <summary>
        /// キャラクタ(ローカライズ用)
        /// </summary>
        public LocalizeString LocalizeChar
        {
            get { return m_oLocalizeChar; }
            set { m_oLocalizeChar = value; }
        }

        public string Data
        {
            get { return m_sData; }
            set
            {
                if (value != m_sData)
                {
                    m_sData = value;
                    NotifyPropertyChanged("Data");
                }
            }
        }
        /// <summary>
        /// 補足情報
        /// </summary>
        public string Note
        {
            get { return m_sNote; }
            set
            {
                if (value != m_sNote)
                {
                    m_sNote = value;
                    NotifyPropertyChanged("Note");
                }
            }
        }
        /// <summary>
        /// 補足情報(ローカライズ用)
        /// </summary>
        public LocalizeString LocalizeNote
        {
            get { return m_oLocalizeNote; }
            set { m_oLocalizeNote = value; }
        }
        /// <summary>
        /// 入力有無の有無
        /// </summary>
        public bool IsInput
        {
            get { return m_bIsInput; }
            set
            {
                // A notification is raised only when the flag actually flips.
                if (value != m_bIsInput)
                {
                    m_bIsInput = value;
                    NotifyPropertyChanged("IsInput");
                }
            }
        }
        public string HexCode
        {
            get { return m_sHexCode; }
            set
            {
                if (value != m_sHexCode)
                {
                    m_sHexCode = value;
                    NotifyPropertyChanged("HexCode");
                }
            }
        }
        /// <summary>
        /// 記号データ
        /// </summary>
        public byte[] Values
        {
            // Decoded from HexCode on each read instead of being stored, so it follows HexCode. No
            // notification is raised under the name Values.
            get { return LibString.ToBytesFromHexString(m_sHexCode); }
        }

        #endregion

        #region メソッド
        /// <summary>
        /// デシリアライズ時に呼び出されるメソッド
        /// </summary>
        /// <param name="context">コンテキスト</param>
        [System.Runtime.Serialization.OnDeserializing]
        protected void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Runs before the stored fields are read, because deserialization skips the
            // constructor. Fields absent from the stream keep these defaults.
            this.Initialize();
        }
        /// <summary>
        /// 初期化処理
        /// </summary>
        protected void Initialize()
        {
            // The three LocalizeString fields are left as they are, which is null on a new or
            // deserializing object.
            this.m_sClass = string.Empty;
            this.m_sChar = string.Empty;
            this.m_sData = string.Empty;
            this.m_sNote = string.Empty;
            this.m_bIsInput = false;
            this.m_sHexCode = string.Empty;
        }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CharacterSymbol()
        {
            this.Initialize();
        }

        #endregion

        #region パブリックメソッド
        /// <summary>
        /// クローン作成
        /// </summary>
        /// <returns>複製したオブジェクト</returns>
        public override object Clone()
        {
            // LocalizeClass, LocalizeChar and LocalizeNote are shared by reference with the copy.
            CharacterSymbol oClone = new CharacterSymbol
            {
                Class = this.Class,
                LocalizeClass = this.LocalizeClass,
                Char = this.Char,
                LocalizeChar = this.LocalizeChar,
                Data = this.Data,
                Note = this.Note,
                LocalizeNote = this.LocalizeNote,
                IsInput = this.IsInput,
                HexCode = this.HexCode
            };
            return oClone;
        }

        /// <summary>
        /// パラメータ情報出力
        /// </summary>
        /// <param name="stream">StreamWriterクラスのオブジェクト</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // The labels written here are shorter than some field comments; for example, the class
            // and input-flag labels drop words. Anything that parses this dump must match these
            // exact strings.
            stream.WriteLine("\"分類\"\t\"{0}\"", this.Class);
            stream.WriteLine("\"分類(ローカライズ用)\"\t\"{0}\"", this.LocalizeClass);
            stream.WriteLine("\"キャラクタ\"\t\"{0}\"", this.Char);
            stream.WriteLine("\"キャラクタ(ローカライズ用)\"\t\"{0}\"", this.LocalizeChar);
            stream.WriteLine("\"データ\"\t\"{0}\"", this.Data);
            stream.WriteLine("\"補足\"\t\"{0}\"", this.Note);
            stream.WriteLine("\"補足(ローカライズ用)\"\t\"{0}\"", this.LocalizeNote);
            // The boolean prints as True or False.
            stream.WriteLine("\"入力有無\"\t\"{0}\"", this.IsInput);
            stream.WriteLine("\"16進文字コード\"\t\"{0}\"", this.HexCode);
        }
        #endregion
    }
}
