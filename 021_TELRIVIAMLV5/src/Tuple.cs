/*
 * Holds one Id and Name pair from a localisation resource file. LocalizeStrings.Localize finds a
 * pair by Id and copies its Name into the string being localised. Both fields start empty through
 * Initialize, which is called from the constructor and from OnDeserializing for serializers that
 * honour that attribute.
 */
using System;
using System.Runtime.Serialization;	// OnDeserializing用

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// リソース読み込み部分
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "http://www.telrivia.example/MLV5/PrinterLanguageSchema")]
    public class Tuple
    {
        private string m_sId = string.Empty;
        private string m_sName = string.Empty;

        #region コンストラクタ
        /// <summary>
        /// Inside this namespace, the name Tuple refers to this class rather than System.Tuple.
        /// </summary>
        public Tuple()
        {
            Initialize();
        }	// end Tuple

        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }	// end OnDeserializing(

        protected void Initialize()
        {
            m_sId = string.Empty;
            m_sName = string.Empty;
        }	// end Initialize()
        #endregion


        #region プロパティ
        /// <summary>
        /// The lookup key; comparisons against it are ordinal and case-sensitive.
        /// </summary>
        public string Id
        {
            get { return m_sId; }
            set { m_sId = value; }
        }	// end Id{}
        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        #endregion
    }
}
