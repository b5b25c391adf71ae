using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// Serialized as XML text, with Localize and Id as attributes, so the default text lives in the
    /// element body.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.telrivia.example/MLV5/CommonSchema")]
    public class LocalizeString
    {
        private bool m_bLocalize=false;                 // ローカライズ対象
        private string m_sId = string.Empty;            // ローカライズID
        private string m_sValue = string.Empty;         // ローカライズしていない値
    
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LocalizeString()
        {
            Initialize();
        }	// end LocalizeString() 

        /// <summary>
        /// デシリアライズ開始時にメンバを初期化する
        /// </summary>
        /// <param name="context"></param>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            // Fields are reset before binary deserialization fills them, so missing members stay
            // false or empty rather than null.
            Initialize();
        }	// end OnDeserializing()         

        /// <summary>
        /// メンバを初期化するための関数群
        /// </summary>
        protected void Initialize()
        {
            m_bLocalize = false;
            m_sId = string.Empty;
            m_sValue = string.Empty;
        }	// end Initialise()
		#endregion

        #region プロパティ

        [XmlAttribute]
        public bool Localize
        {
            set
            {
                m_bLocalize = value;
            }
            get
            {
                return m_bLocalize;
            }
        }	// end Localize{}

        [XmlAttribute]
        public string Id
        {
            set
            {
                m_sId = value;
            }
            get
            {
                return m_sId;
            }
        }
        [XmlText]
        public string Value
        {
            set
            {
                m_sValue = value;
            }
            get
            {
                return m_sValue;
            }
        }
		#endregion

        #region オーバーライド操作用のメソッド
        /// <summary>
        /// Compares with a string or another LocalizeString by value: any other argument throws
        /// InvalidCastException, and null compares equal only when the value is null.
        /// </summary>
        public override bool Equals(object o)
        {
            LocalizeString other = o as LocalizeString;
            if (other != null)
            {
                return (other.m_sValue == this.m_sValue);
            }
            return ( (string) o == this.m_sValue);
        }	// end Equal()

        /// <summary>
        /// オーバーライドをした場合に必須となる操作
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash stays reference-based, so two instances that Equals treats as equal can
            // hash differently; do not use them as dictionary keys.
            return base.GetHashCode();
        }	// end GetHashcode()

        public override string ToString()
        {
            return m_sValue;
        }	// end ToString()
		#endregion
    }
}
