/*
 * Groups the three character tables (ASCII, Code 128 and symbols) into one object. All three start
 * null, both after construction and before deserialization, so each exists only once it is
 * assigned or read from the stream. Clone deep-copies each table that is present, and OutputParam
 * dumps the three tables one after another.
 */
using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 文字情報
    /// </summary>
    [Serializable]
    public class CharacterInfo : MLDataBase
    {
        #region フィールド
        /// <summary>
        /// ASCII コード文字
        /// </summary>
        private ArrayOfCharacterAscii m_oCharacterAscii;

        /// <summary>
        /// Code 128
        /// </summary>
        private ArrayOfCharacterCode128 m_oCharacterCode128;

        /// <summary>
        /// 記号
        /// </summary>
        private ArrayOfCharacterSymbol m_oCharacterSymbol;
        
        #endregion

        #region プロパティ
        public ArrayOfCharacterAscii CharacterAscii
        {
            get { return m_oCharacterAscii; }
            set
            {
                // Reference comparison: only assigning a different instance, or null, raises the
                // notification.
                if ((object)value != (object)m_oCharacterAscii)
                {
                    m_oCharacterAscii = value;
                    NotifyPropertyChanged("CharacterAscii");
                }
            }
        }
        public ArrayOfCharacterCode128 CharacterCode128
        {
            get { return m_oCharacterCode128; }
            set
            {
                if ((object)value != (object)m_oCharacterCode128)
                {
                    m_oCharacterCode128 = value;
                    NotifyPropertyChanged("CharacterCode128");
                }
            }
        }
        public ArrayOfCharacterSymbol CharacterSymbol
        {
            get { return m_oCharacterSymbol; }
            set
            {
                if ((object)value != (object)m_oCharacterSymbol)
                {
                    m_oCharacterSymbol = value;
                    NotifyPropertyChanged("CharacterSymbol");
                }
            }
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
            this.Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected void Initialize()
        {
            // The tables start as null rather than empty lists, so callers must check before use.
            // OutputParam expects all three to be set.
            this.m_oCharacterAscii = null;
            this.m_oCharacterCode128 = null;
            this.m_oCharacterSymbol = null;
        }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CharacterInfo()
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
            // Each non-null table is cloned so the copy shares no list with this object; a null
            // table stays null on the copy.
            CharacterInfo oClone = new CharacterInfo
            {
            };

            if (this.CharacterAscii != null)
            { oClone.CharacterAscii = this.CharacterAscii.Clone() as ArrayOfCharacterAscii; }
            else
            { oClone.CharacterAscii = null; }

            if (this.CharacterCode128 != null)
            { oClone.CharacterCode128 = this.CharacterCode128.Clone() as ArrayOfCharacterCode128; }
            else
            { oClone.CharacterCode128 = null; }

            if (this.CharacterSymbol != null)
            { oClone.CharacterSymbol = this.CharacterSymbol.Clone() as ArrayOfCharacterSymbol; }
            else
            { oClone.CharacterSymbol = null; }

            return oClone;
        }
        /// <summary>
        /// パラメータ情報出力
        /// </summary>
        /// <param name="stream">StreamWriterクラスのオブジェクト</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Writes ASCII first, then Code 128, then symbols. Each table must be non-null here,
            // or the call throws a NullReferenceException.
            this.CharacterAscii.OutputParam(stream);
            this.CharacterCode128.OutputParam(stream);
            this.CharacterSymbol.OutputParam(stream);
        }
        #endregion
    }
}
