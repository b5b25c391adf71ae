using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// 振り分けの判定キーを比べる方法（大文字小文字の区別、前後の空白）
    /// </summary>
    [Serializable]
    public class CompareOption : MLDataBase
    {
        private bool m_bIsIgnoreCase;
        private bool m_bIsIgnoreLeadingAndTrailingWhiteSpace;

        /// <summary>大文字と小文字を区別しないか</summary>
        public bool IsIgnoreCase
        {
            get { return m_bIsIgnoreCase; }
            set { if (m_bIsIgnoreCase != value) { m_bIsIgnoreCase = value; NotifyPropertyChanged("IsIgnoreCase"); } }
        }

        /// <summary>前後の空白を無視するか</summary>
        public bool IsIgnoreLeadingAndTrailingWhiteSpace
        {
            get { return m_bIsIgnoreLeadingAndTrailingWhiteSpace; }
            set
            {
                if (m_bIsIgnoreLeadingAndTrailingWhiteSpace != value)
                {
                    m_bIsIgnoreLeadingAndTrailingWhiteSpace = value;
                    NotifyPropertyChanged("IsIgnoreLeadingAndTrailingWhiteSpace");
                }
            }
        }

        /// <summary>二つのキーがこの方法で等しいか</summary>
        public bool IsMatch(string sSettingKey, string sDataKey)
        {
            // Null keys count as empty, so a null key and "" match each other.
            string sLeft = sSettingKey ?? string.Empty;
            string sRight = sDataKey ?? string.Empty;
            if (m_bIsIgnoreLeadingAndTrailingWhiteSpace)
            {
                // Both sides are trimmed, so a key typed with stray spaces in the settings still
                // matches the data.
                sLeft = sLeft.Trim();
                sRight = sRight.Trim();
            }
            // Ordinal comparison, not culture-aware. " abc" and "ABC " match only when both
            // options are on.
            return string.Equals(sLeft, sRight, m_bIsIgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        public override object Clone()
        {
            // The copy goes through the setters, so it starts with the same two flags and shares
            // nothing with the original.
            return new CompareOption
            {
                IsIgnoreCase = m_bIsIgnoreCase,
                IsIgnoreLeadingAndTrailingWhiteSpace = m_bIsIgnoreLeadingAndTrailingWhiteSpace
            };
        }
    }
}
