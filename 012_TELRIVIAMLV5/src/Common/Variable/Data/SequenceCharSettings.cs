/*
 * Stores the characters of a character-based sequence as one comma-separated string, which is what
 * gets serialized, and exposes it split into an array.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// 連番設定（文字設定）データクラス
    /// </summary>
    [Serializable]
    public class SequenceCharSettings : MLDataBase
    {
        #region Fields
        private string m_sSequenceCharText = String.Empty;
        #endregion

        #region Properties
        /// <summary>
        /// 連番文字
        /// </summary>
        public string SequenceCharText
        {
            get
            {
                return m_sSequenceCharText;
            }
            set
            {
                if (value != m_sSequenceCharText)
                {
                    m_sSequenceCharText = value;
                    NotifyPropertyChanged("SequenceCharText");
                }
            }
        }
        /// <summary>
        /// 連番文字配列
        /// </summary>
        [XmlIgnore]
        public string[] SequenceChars
        {
            get
            {
                // Splits on each comma with no trimming: "A,B,C" gives three entries, "A, B" gives
                // "A" and " B", and an empty text gives one empty entry. The array is built anew
                // on each read, so changes made to it are not kept.
                return m_sSequenceCharText.Split(',');
            }
        }
        #endregion

        #region MLData メンバ

        /// <summary>
        ///     クローンを作成する
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            return new SequenceCharSettings() { SequenceCharText = this.SequenceCharText };
        }
        #endregion
    }
}
