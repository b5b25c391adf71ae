/*
 * Describes one Code 128 character row: its number, its symbol in code sets A, B and C, a data
 * string, and a hex string that Values turns into bytes when read. Initialize gives every string
 * an empty default, both on construction and before deserialization fills the fields. Clone copies
 * the six strings into a new instance, and OutputParam writes them as quoted, tab-separated label
 * and value lines.
 */
using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// Code 128文字情報
    /// </summary>
    [Serializable]
    public class CharacterCode128 : MLDataBase
    {
        #region フィールド
        /// <summary>
        /// 数値
        /// </summary>
        private string m_sNumber;

        /// <summary>
        /// CODE A
        /// </summary>
        private string m_sCodeA;

        /// <summary>
        /// CODE B
        /// </summary>
        private string m_sCodeB;

        /// <summary>
        /// CODE C
        /// </summary>
        private string m_sCodeC;

        /// <summary>
        /// データ
        /// </summary>
        private string m_sData;

        /// <summary>
        /// 16進文字コード
        /// </summary>
        private string m_sHexCode;

        #endregion

        #region プロパティ
        public string Number
        {
            get { return m_sNumber; }
            set
            {
                // String != compares content, so setting an equal string again raises no
                // notification. The same holds for the other five string properties.
                if (value != m_sNumber)
                {
                    m_sNumber = value;
                    NotifyPropertyChanged("Number");
                }
            }
        }
        public string CodeA
        {
            get { return m_sCodeA; }
            set
            {
                if (value != m_sCodeA)
                {
                    m_sCodeA = value;
                    NotifyPropertyChanged("CodeA");
                }
            }
        }

        public string CodeB
        {
            get { return m_sCodeB; }
            set
            {
                if (value != m_sCodeB)
                {
                    m_sCodeB = value;
                    NotifyPropertyChanged("CodeB");
                }
            }
        }
        public string CodeC
        {
            get { return m_sCodeC; }
            set
            {
                if (value != m_sCodeC)
                {
                    m_sCodeC = value;
                    NotifyPropertyChanged("CodeC");
                }
            }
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
        /// バーコードデータ
        /// </summary>
        public byte[] Values
        {
            // Decoded from HexCode on every read rather than stored, so it always reflects the
            // current HexCode. No notification is raised under the name Values when HexCode
            // changes.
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
            // Deserialization skips the constructor, so this sets the empty-string defaults before
            // the stored values are written over them.
            this.Initialize();
        }
        
        /// <summary>
        /// 初期化処理
        /// </summary>
        protected void Initialize()
        {
            this.m_sNumber = string.Empty;
            this.m_sCodeA = string.Empty;
            this.m_sCodeB = string.Empty;
            this.m_sCodeC = string.Empty;
            this.m_sData = string.Empty;
            this.m_sHexCode = string.Empty;
        }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CharacterCode128()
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
            // Strings are immutable, so copying the references gives an independent copy. The
            // setters run on the new object and notify only for values that differ from its empty
            // defaults.
            CharacterCode128 oClone = new CharacterCode128
            {
                Number = this.Number,
                CodeA = this.CodeA,
                CodeB = this.CodeB,
                CodeC = this.CodeC,
                Data = this.Data,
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
            // Uses the same quoted label, tab and quoted value layout as the other OutputParam
            // methods, one line per field in field order.
            stream.WriteLine("\"数値\"\t\"{0}\"", this.Number);
            stream.WriteLine("\"CODE A\"\t\"{0}\"", this.CodeA);
            stream.WriteLine("\"CODE B\"\t\"{0}\"", this.CodeB);
            stream.WriteLine("\"CODE C\"\t\"{0}\"", this.CodeC);
            stream.WriteLine("\"データ\"\t\"{0}\"", this.Data);
            stream.WriteLine("\"16進文字コード\"\t\"{0}\"", this.HexCode);
        }

        #endregion
    }
}
