/*
 * Defines the XML-serialisable model of a localisation resource file and loads it from disk. The
 * root LocalizeStrings holds History records and Id/Name Tuple pairs. One Load overload reads
 * through StreamIO in a chosen format and lets exceptions propagate. The other picks a culture
 * folder, deserialises with XmlSerializer and reports failure through an error string. Localize
 * looks up a LocalizeString's Id among the tuples and overwrites its Value with the matching Name.
 * Each class resets its fields in Initialize, which is called from both the constructor and an
 * OnDeserializing callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// History
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.telrivia.example/MLV5/CommonSchema")]
    public class History
    {
        string m_sVersion;// XMLファイルバージョン
        LocalizeString m_lsTitle;// タイトル
        DateTime m_dateDate;// 作成日
        LocalizeString m_lsPerson;// 担当者
        LocalizeString m_lsComment;// 変更内容
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public History()
        {
            Initialize();
        }



        /// <summary>
        /// デシリアライズ開始時にメンバを初期化する
        /// </summary>
        /// <param name="context"></param>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }	// end OnDeserializing()         

        /// <summary>
        /// メンバを初期化するための関数群
        /// </summary>
        protected void Initialize()
        {
            m_sVersion = string.Empty;
            m_lsTitle = null;
            // Date starts as the current local time. A History read without a Date element
            // therefore keeps the moment the object was constructed.
            m_dateDate = DateTime.Now;
            // Title, Person and Comment stay null until they are set. In ParameterText,
            // string.Format renders those null arguments as empty fields.
            m_lsPerson = null;
            m_lsComment = null;
        }

        /// <summary>
        /// XMLファイルバージョン
        /// </summary>
        public string Version
        {
            get { return m_sVersion; }
            set { m_sVersion = value; }
        }
        /// <summary>
        /// タイトル
        /// </summary>
        public LocalizeString Title
        {
            get { return m_lsTitle; }
            set { m_lsTitle = value; }
        }
        /// <summary>
        /// 作成日
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime Date
        {
            get { return m_dateDate; }
            set { m_dateDate = value; }
        }
        /// <summary>
        /// 担当者
        /// </summary>
        public LocalizeString Person
        {
            get { return m_lsPerson; }
            set { m_lsPerson = value; }
        }
        /// <summary>
        /// 変更内容
        /// </summary>
        public LocalizeString Comment
        {
            get { return m_lsComment; }
            set { m_lsComment = value; }
        }

        /// <summary>
        /// history表のタイトル行を出力するための値
        /// </summary>
        [XmlIgnore]
        public string TitleText
        {
            get
            {
                // Header row with the same five columns, in the same order, as ParameterText.
                return string.Format("{0},{1},{2},{3},{4}", "バージョン", "タイトル", "変更日付", "担当者", "変更内容");
            }
        }
        /// <summary>
        /// history表の各行に出力する値
        /// </summary>
        [XmlIgnore]
        public string ParameterText
        {
            get
            {
                // The LocalizeString arguments are formatted through their ToString, which returns
                // Value. This gives one comma-separated row per History.
                return string.Format("{0},{1},{2},{3},{4}",
                                        m_sVersion,
                                        m_lsTitle,
                                        m_dateDate.ToString("yyyy/MM/dd"),
                                        m_lsPerson,
                                        m_lsComment);
            }
        }
    }


    [Serializable]
    [XmlRoot(Namespace = "http://www.telrivia.example/MLV5/PrinterLanguageSchema", IsNullable = false)]
    public class LocalizeStrings
    {
        /// <summary>
        /// Both arrays stay null until the deserialiser or a caller assigns them.
        /// </summary>
        History[] m_arrayHistory;
        Tuple[] m_arrayTuple;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LocalizeStrings()
        {
            Initialize();
        }

        /// <summary>
        /// メンバを初期化するための関数群
        /// </summary>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        /// <summary>
        /// メンバを初期化するための関数群
        /// </summary>
        protected void Initialize()
        {
            m_arrayHistory = null;
            m_arrayTuple = null;
        }
        /// <summary>
        /// XmlElement on an array writes each History as a repeated sibling "Historys" element with
        /// no wrapping element.
        /// </summary>
        [XmlElement("Historys")]
        public History[] Historys
        {
            get { return m_arrayHistory; }
            set { m_arrayHistory = value; }
        }

        /// <summary>
        /// Tupleの配列
        /// </summary>
        [XmlElement("Tuple")]
        public Tuple[] Tuple
        {
            get { return m_arrayTuple; }
            set { m_arrayTuple = value; }
        }

        /// <summary>
        /// XMLデータを読み込む
        /// </summary>
        /// <param name="path"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static LocalizeStrings Load(string path, FileFormat format)
        {
            LocalizeStrings oLocalizeStrings = null;
            // FileShare.Read lets other readers open the file at the same time. The using block
            // closes the stream even when deserialising throws, and that exception reaches the
            // caller.
            using (FileStream oStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                StreamIO oStreamIO = new StreamIO(oStream, typeof(LocalizeStrings), format);
                // The "as" cast gives null if StreamIO returns something that is not a
                // LocalizeStrings.
                oLocalizeStrings = oStreamIO.Deserialize() as LocalizeStrings;
            }

            return oLocalizeStrings;
        }

        /// <summary>
        /// 引数（LocalizeString）を元にローカライズを行う
        /// </summary>
        /// <param name="localizeString">ローカライズ対象の文字列</param>
        /// <returns>ローカライズ済み文字列</returns>
        public bool Localize(LocalizeString localizeString)
        {
            // Strings that are null or not marked for localisation are left untouched and reported
            // as false.
            if (localizeString == null)
                return false;
            if (localizeString.Localize == false)
                return false;

            // Matching on Id is ordinal and case-sensitive. When several tuples share an Id, the
            // first one in file order wins.
            IEnumerable<Tuple> qTuple = from tuple in this.Tuple
                                        where tuple.Id == localizeString.Id
                                        select tuple;

            // 指定されたIDが見つからなかった場合はローカライズ指定をしていない値（デフォルト）をそのまま返す
            if (qTuple.Count() <= 0)
                return false;
            // Overwrites the caller's object in place: with a tuple ("T1", "Print"), Value becomes
            // "Print". Id and Localize are unchanged, so calling again gives the same result.
            localizeString.Value = qTuple.First().Name;

            return true;
        }
        /// <summary>
        /// XMLファイルからリソースデータを読み込む
        /// </summary>
        /// <param name="sFileName">XMLファイル名</param>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>読み込んだリソース</returns>
        public static LocalizeStrings Load(string sFolder, string sCulture, string sFileName, out string sError)
        {
            // The error message stays empty on success, so callers can check it or test the result
            // for null.
            sError = string.Empty;
            LocalizeStrings localizeStrings = null;
            FileStream oFileStream = null;
            try
            {
                string sFullPath;

                // LibCulture chooses a folder name from these arguments, and it is placed between
                // the base folder and the file name.
                string sCultureFolder = LibCulture.GetCultureFolderName(sFolder, sCulture, sFileName);

                // For example, the base folder "C:\Res", a returned folder "ja" and the file
                // "Strings.xml" combine to C:\Res\ja\Strings.xml.
                sFullPath = System.IO.Path.Combine(sFolder, sCultureFolder, sFileName);
                oFileStream = new FileStream(sFullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                // This overload always reads plain XML through XmlSerializer; it does not use
                // StreamIO.
                var xmlSerializer = new XmlSerializer(typeof(LocalizeStrings));
                localizeStrings = (LocalizeStrings)xmlSerializer.Deserialize(oFileStream);
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file or malformed XML, returns null, with the
                // exception's message in sError.
                sError = ex.Message;
            }
            finally
            {
                // The stream is closed here whether or not deserialising succeeded.
                if (oFileStream != null)
                    oFileStream.Close();
            }

            return localizeStrings;
        }
    }

}
