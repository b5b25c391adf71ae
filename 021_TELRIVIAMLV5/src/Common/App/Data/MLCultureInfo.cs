/*
 * Lists the cultures the application can use, each as three names: a culture name, a language name
 * and a code page name. Culture and UICulture build new CultureInfo objects from the first two
 * names on every read, and both are left out of XML serialization. Unlike the other data classes
 * here, these setters raise no change notification. Initialize supplies the default names on
 * construction and before deserialization, and OutputParam dumps the three names.
 */
using System;
using System.Xml.Serialization;        // XmlSerializer
using System.Runtime.Serialization;    // DataContractSerializer, DataMember
using System.Globalization;
namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// カルチャ情報リスト
    /// </summary>
    [Serializable]
    public class ArrayOfMLCultureInfo : MLDataCollectionBase<MLCultureInfo>
    {
        public override object Clone()
        {
            // Copies each entry through MLCultureInfo.Clone, keeping list order.
            ArrayOfMLCultureInfo oClone = new ArrayOfMLCultureInfo();
            foreach (MLCultureInfo oItem in this)
            {
                oClone.Add(oItem.Clone() as MLCultureInfo);
            }
            return oClone;
        }
        /// <summary>
        /// パラメータ情報出力
        /// </summary>
        /// <param name="stream">StreamWriterクラスのオブジェクト</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            foreach (MLCultureInfo oItem in this)
            {
                oItem.OutputParam(stream);
            }
        }
    }


    /// <summary>
    /// カルチャ情報
    /// </summary>
    [Serializable]
    public class MLCultureInfo : MLDataBase
    {
        #region フィールド
        /// <summary>
        /// カルチャ名
        /// </summary>
        private string m_sCultureName;
        /// <summary>
        /// 言語コード
        /// </summary>
        private string m_sLanguageName;
        /// <summary>
        /// コードページ名
        /// </summary>
        private string m_sCodePageName;

        #endregion

        #region プロパティ
        public string CultureName
        {
            get { return m_sCultureName; }
            // Plain assignment with no comparison and no change notification; the name is not
            // checked against known cultures here.
            set { m_sCultureName = value; }
        }
        public string LanguageName
        {
            get { return m_sLanguageName; }
            set { m_sLanguageName = value; }
        }
        public string CodePageName
        {
            get { return m_sCodePageName; }
            set { m_sCodePageName = value; }
        }
        [XmlIgnore()]
        public CultureInfo Culture
        {
            // Builds a new CultureInfo on every read, with no caching. A name that .NET does not
            // recognise throws CultureNotFoundException here, not when CultureName is set.
            get { return new CultureInfo(CultureName); }
        }
        [XmlIgnore()]
        public CultureInfo UICulture
        {
            // Built from LanguageName rather than CultureName, so the UI language can differ from
            // the culture used for formatting.
            get { return new CultureInfo(LanguageName); }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MLCultureInfo()
        {
            this.Initialize();
        }
        #endregion
        #region パブリックメソッド
        /// <summary>
        /// Strings are copied by reference, which gives an independent copy because strings are
        /// immutable.
        /// </summary>
        public override object Clone()
        {
            MLCultureInfo oClone = new MLCultureInfo
            {
                CultureName = this.CultureName,
                LanguageName = this.LanguageName,
                CodePageName = this.CodePageName
            };
            return oClone;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        protected void Initialize()
        {
            this.m_sCultureName = string.Empty;
            this.m_sLanguageName = string.Empty;
            this.m_sCodePageName = string.Empty;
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
            // Deserialization bypasses the constructor, so this sets the defaults before the
            // stored names are read.
            this.Initialize();
        }
        /// <summary>
        /// パラメータ情報出力
        /// </summary>
        /// <param name="stream">StreamWriterクラスのオブジェクト</param>
        public void OutputParam(System.IO.StreamWriter stream)
        {
            // Only the three stored names are written, never Culture or UICulture. An unrecognised
            // name therefore appears in the dump without throwing.
            stream.WriteLine("\"カルチャ名\"\t\"{0}\"", this.CultureName);
            stream.WriteLine("\"言語コード\"\t\"{0}\"", this.LanguageName);
            stream.WriteLine("\"コードページ名\"\t\"{0}\"", this.CodePageName);
        }
        #endregion
    }
}
