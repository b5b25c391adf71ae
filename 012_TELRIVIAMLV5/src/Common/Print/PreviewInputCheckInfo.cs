/*
 * Carries a print-data folder path and a list of page numbers between callers; both start
 * non-null, as an empty string and an empty list.
 */
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Print
{
    public class PreviewInputCheckInfo
    {
        #region ﾌﾟﾛﾊﾟﾃｨ

        /// <summary>
        /// 印字ﾃﾞｰﾀﾌｫﾙﾀﾞﾊﾟｽ
        /// </summary>
        public string PrintDataFolder
        {
            get { return m_sPrintDataFolder; }
            set { m_sPrintDataFolder = value; }
        }

        /// <summary>
        /// 印字ﾍﾟｰｼﾞ情報
        /// </summary>
        public List<int> PageNumberInfo
        {
            get { return m_lstPageNumberInfo; }
            // The setter replaces the list reference itself.
            set { m_lstPageNumberInfo = value; }
        }

        #endregion //  ﾌﾟﾛﾊﾟﾃｨ

        #region ﾒﾝﾊﾞ

        private string m_sPrintDataFolder = string.Empty;
        private List<int> m_lstPageNumberInfo = new List<int>();

        #endregion //  ﾒﾝﾊﾞ
    }
}
