/*
 * Describes ASCII characters by name, hex code and note, and provides typed, entry-by-entry
 * cloning collections for ASCII, CODE128 and SYMBOL character entries. CharacterAscii resets its
 * strings through Initialize, both on construction and before binary deserialization, and converts
 * its hex code to bytes on every read of Values. Each collection clones by cloning its entries one
 * at a time in order. Each writes its parameter lines by calling every entry's OutputParam in
 * turn.
 */
using System;

using System.Runtime.Serialization;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// キャラクタ(ASCII)情報クラス .
    /// </summary>
    [Serializable]
    public class CharacterAscii : MLDataBase
        , ICloneable
    {
        /// <summary>
        /// 属性：キャラクタ名 を取得、設定します。
        /// </summary>
        private string m_sChar;
        /// <summary>
        /// 属性：16進文字コード を取得、設定します。
        /// </summary>
        private string m_sHexCode;
        /// <summary>
        /// 属性：補足 を取得、設定します。
        /// </summary>
        private string m_sNote;
        /// <summary>
        /// 属性：補足(ローカライズ用) を取得、設定します。
        /// </summary>
        private LocalizeString m_oLocalizeNote;

        #region プロパティ

        /// <summary>
        /// 属性：キャラクタ名 を取得、設定します。
        /// </summary>
        public string Char
        {
            get 
            {
                return m_sChar;
            }
            set
            {
                // Strings compare by value, so reassigning equal text raises no notification.
                if (value != m_sChar)
                {
                    m_sChar = value;
                    NotifyPropertyChanged("Char");
                }
            }
        }

        /// <summary>
        /// 属性：16進文字コード を取得、設定します。
        /// </summary>
        public string HexCode
        {
            get 
            {
                return m_sHexCode;
            }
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
        /// 属性：補足 を取得、設定します。
        /// </summary>
        public string Note
        {
            get 
            {
                return m_sNote;
            }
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
        /// 属性：補足(ローカライズ用) を取得、設定します。
        /// </summary>
        public LocalizeString LocalizeNote
        {
            get
            {
                return m_oLocalizeNote;
            }
            set
            {
                // No change notification is raised for the localized note, and Initialize does not
                // reset it, so a new instance holds null here.
                m_oLocalizeNote = value;
            }
        }

        /// <summary>
        /// 属性：Values を取得します。
        /// </summary>
        public byte[] Values
        {
            get
            {
                // Recomputed from the stored hex string by LibString.ToBytesFromHexString on every
                // read, so it always follows the current HexCode. The property has no backing
                // field, so nothing is cached.
                return LibString.ToBytesFromHexString(m_sHexCode);
            }
        }

        #endregion

        #region メソッド (Protected)
        /// <summary>
        /// メソッド：デシリアライズ時の処理を実行します。
        /// </summary>
        /// <param name="context">StreamingContext</param>
        /// <returns>処理なし</returns>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            // Runs before the formatter restores fields, so any field absent from the stream
            // remains an empty string.
            Initialize();
        }
        #endregion
        #region メソッド (Private)
        /// <summary>
        /// メソッド：初期化を実行します。
        /// </summary>
        /// <param name="なし">処理なし</param>
        /// <returns>処理なし</returns>
        protected void Initialize()
        {
            // Only the three plain strings are reset here; the localized note keeps its default.
            m_sChar = string.Empty;
            m_sHexCode = string.Empty;
            m_sNote = string.Empty;
        }
        #endregion

        #region コンストラクタ/デストラクタ
        /// <summary>
        /// 初期化を行います.
        /// </summary>
        public CharacterAscii()
        {
            // Shared with OnDeserializing so that both creation paths start from the same empty
            // strings.
            Initialize();
        }
        #endregion
        #region ICloneable メンバ (Public)
        /// <summary>
        /// メソッド：クローンを作成します。
        /// </summary>
        /// <returns>CharacterAsciiのクローンインスタンス。</returns>
        public override object Clone()
        {
            // The localized note is copied by reference.
            CharacterAscii oCharacterAscii = new CharacterAscii
            {
                Char = this.Char,
                HexCode = this.HexCode,
                Note = this.Note,
                LocalizeNote = this.LocalizeNote,
            };
            return oCharacterAscii;
        }
        #endregion
        /// <summary>
        /// パラメータを出力します
        /// </summary>
        /// <param name="stream">出力先のストリーム</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Writes four quoted, tab-separated label/value lines. HexCode is written as stored
            // rather than as the converted Values bytes, and a null localized note yields empty
            // quotes.
            stream.WriteLine("\"キャラクタ名\"\t\"{0}\"", this.Char);
            stream.WriteLine("\"16進文字コード\"\t\"{0}\"", this.HexCode);
            stream.WriteLine("\"補足\"\t\"{0}\"", this.Note);
            stream.WriteLine("\"補足(ローカライズ用)\"\t\"{0}\"", this.LocalizeNote);
        }
    }
    /// <summary>
    /// キャラクタ(ASCII)情報クラス .
    /// </summary>
    [Serializable]
    public class ArrayOfCharacterAscii : MLDataCollectionBase<CharacterAscii>
        , ICloneable
    {
        #region ICloneable メンバ
        /// <summary>
        /// クローンを作成します。
        /// </summary>
        /// <returns>ArrayOfCharacterAsciiのクローンインスタンス。</returns>
        public override object Clone()
        {
            // Fills a new collection with a clone of each entry in enumeration order. The clones
            // still share their LocalizeNote objects with the source entries, because
            // CharacterAscii.Clone copies that reference.
            ArrayOfCharacterAscii oArrayOfCharacterAscii = new ArrayOfCharacterAscii();
            foreach (CharacterAscii oTmpCharacterAscii in this)
            {
                oArrayOfCharacterAscii.Add((oTmpCharacterAscii.Clone() as CharacterAscii));
            }
            return oArrayOfCharacterAscii;
        }
        #endregion ICloneable メンバ
        /// <summary>
        /// パラメータを出力します
        /// </summary>
        /// <param name="stream">出力先のストリーム</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Entries are written back to back in enumeration order, with no separator line.
            foreach (CharacterAscii oCharacterAscii in this)
            {
                oCharacterAscii.OutputParam(stream);
            }
        }
    }
    /// <summary>
    /// キャラクタ(CODE128)情報クラス .
    /// </summary>
    [Serializable]
    public class ArrayOfCharacterCode128 : MLDataCollectionBase<CharacterCode128>
        , ICloneable
    {
        #region ICloneable メンバ
        /// <summary>
        /// クローンを作成します。
        /// </summary>
        /// <returns>ArrayOfCharacterCode128のクローンインスタンス。</returns>
        public override object Clone()
        {
            // Calls Clone on each CharacterCode128 entry and adds the result in the same order;
            // how much each entry's clone copies is decided by that element type.
            ArrayOfCharacterCode128 oArrayOfCharacterCode128 = new ArrayOfCharacterCode128();
            foreach (CharacterCode128 oTmpCharacterCode128 in this)
            {
                oArrayOfCharacterCode128.Add((oTmpCharacterCode128.Clone() as CharacterCode128));
            }
            return oArrayOfCharacterCode128;
        }
        #endregion ICloneable メンバ
        /// <summary>
        /// パラメータを出力します
        /// </summary>
        /// <param name="stream">出力先のストリーム</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Delegates each entry's output to that entry's own OutputParam, in enumeration order.
            foreach (CharacterCode128 oCharacterCode128 in this)
            {
                oCharacterCode128.OutputParam(stream);
            }
        }
    }
    /// <summary>
    /// キャラクタ(SYMBOL)情報クラス .
    /// </summary>
    [Serializable]
    public class ArrayOfCharacterSymbol : MLDataCollectionBase<CharacterSymbol>
        , ICloneable
    {
        #region ICloneable メンバ
        /// <summary>
        /// クローンを作成します。
        /// </summary>
        /// <returns>ArrayOfCharacterSymbolのクローンインスタンス。</returns>
        public override object Clone()
        {
            // Uses the same entry-by-entry cloning as the other collections, applied to
            // CharacterSymbol items.
            ArrayOfCharacterSymbol oArrayOfCharacterSymbol = new ArrayOfCharacterSymbol();
            foreach (CharacterSymbol oTmpCharacterSymbol in this)
            {
                oArrayOfCharacterSymbol.Add((oTmpCharacterSymbol.Clone() as CharacterSymbol));
            }
            return oArrayOfCharacterSymbol;
        }
        #endregion ICloneable メンバ
        /// <summary>
        /// パラメータを出力します
        /// </summary>
        /// <param name="stream">出力先のストリーム</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Writes every CharacterSymbol entry through its own OutputParam, in enumeration
            // order.
            foreach (CharacterSymbol oCharacterSymbol in this)
            {
                oCharacterSymbol.OutputParam(stream);
            }
        }
    }
}
