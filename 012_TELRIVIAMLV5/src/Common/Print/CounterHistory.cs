/*
 * Collects counter values issued during printing, one CounterHistory per pair of global flag and
 * variable number. SetCounterHistory looks the pair up with SearchCounterHistory. It appends the
 * value to the existing entry, or starts a new entry that also keeps the item name. Entries and
 * their values stay in the order first added, and callers read them back by index through
 * GetCounterHistory and GetCounterValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Variable.Data;
namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// カウンター値の履歴クラス
    /// </summary>
    public class CounterHistory
    {
        /// <summary>
        /// ｸﾞﾛｰﾊﾞﾙﾌﾗｸﾞ
        /// </summary>
        public bool m_bGlobal;
        /// <summary>
        ///  項目名(履歴取得用ﾃﾞｰﾀ)
        /// </summary>
        public string m_sItemName = string.Empty;
        /// <summary>
        /// 変数ID(履歴取得用ﾃﾞｰﾀ)
        /// </summary>
        public VariableNumber m_oVariableNumber = null;
        /// <summary>
        /// ｶｳﾝﾀｰ値配列(履歴用ﾃﾞｰﾀ)
        /// </summary>
        public List<string> m_arrayCounterValue = new List<string>();
        /// <summary>
        /// ｸﾞﾛｰﾊﾞﾙﾌﾗｸﾞ
        /// </summary>
        public bool IsGlobal
        {
            get
            {
                return (m_bGlobal);
            }
        }
        /// <summary>
        /// 履歴項目名
        /// </summary>
        public string ItemName
        {
            get
            {
                return (m_sItemName);
            }
        }
        /// <summary>
        /// 履歴情報個数取得
        /// </summary>
        /// <returns></returns>
        public int GetValueCount()
        {
            return (m_arrayCounterValue.Count());
        }
        /// <summary>
        /// 履歴値ﾊﾟﾀｰﾝ取得
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public string GetCounterValue(int nIndex)
        {
            // An out-of-range index gives an empty string instead of an exception, so an empty
            // result can mean either no value or a stored empty value.
            if (nIndex < 0 || nIndex >= m_arrayCounterValue.Count())
            {
                return (string.Empty);
            }
            return (m_arrayCounterValue.ElementAt(nIndex));
        }
    }

    /// <summary>
    /// ｶｳﾝﾀｰ値履歴配列クラス
    /// </summary>
    /// <remarks>
    /// - 以下の制約が有る
    /// 絶対ｶｳﾝﾀｽﾃｰﾀｽｺﾏﾝﾄﾞによる履歴対象は一つで
    /// その始まりから終わりまでの期間とする
    /// （ｸﾞﾛｰﾊﾞﾙ履歴はその期間に発生した複数回発行分の値）
    /// </remarks>
    public class CounterHistoryArray
    {
        /// <summary>
        /// Each pair of m_bGlobal and m_oVariableNumber appears at most once, because
        /// SetCounterHistory adds an entry only when the search finds none.
        /// </summary>
        private List<CounterHistory> m_arrayCounterHistory = new List<CounterHistory>();

        /// <summary>
        /// 履歴値の登録処置
        /// </summary>
        /// <param name="bGlobal"></param>
        /// <param name="oVariableNumber"></param>
        /// <param name="sItemName"></param>
        /// <param name="sCounterValue"></param>
        /// <returns></returns>
        public bool SetCounterHistory(bool bGlobal,
                                        VariableNumber oVariableNumber, string sItemName, string sCounterValue)
        {
            // For an existing entry only the value is appended and this call's sItemName is
            // ignored, so the name stays as the first call gave it. Two calls for the same
            // variable with names "A" then "B" leave one entry named "A" holding two values.
            CounterHistory oCounterHistory = SearchCounterHistory(bGlobal, oVariableNumber);
            if (oCounterHistory != null)
            {
                oCounterHistory.m_arrayCounterValue.Add(sCounterValue);
                return (true);
            }
            // A new entry starts with this value as its first element. The method returns true on
            // both paths.
            CounterHistory oNewCounterHistory = new CounterHistory();
            oNewCounterHistory.m_bGlobal = bGlobal;
            oNewCounterHistory.m_oVariableNumber = oVariableNumber;
            oNewCounterHistory.m_sItemName = sItemName;
            oNewCounterHistory.m_arrayCounterValue.Add(sCounterValue);
            m_arrayCounterHistory.Add(oNewCounterHistory);
            return true;
        }
        /// <summary>
        /// 履歴情報検索
        /// </summary>
        /// <param name="bGlobal"></param>
        /// <param name="oVariableNumber"></param>
        /// <returns></returns>
        private CounterHistory SearchCounterHistory(bool bGlobal, VariableNumber oVariableNumber)
        {
            foreach(var item in m_arrayCounterHistory)
            {
                // The flag is part of the match, so a local and a global counter with equal
                // variable numbers are kept as separate entries.
                if (item.m_bGlobal == bGlobal && item.m_oVariableNumber.Equals(oVariableNumber))
                {
                    return (item);
                }
            }
            return (null);
        }
        /// <summary>
        /// 履歴情報個数取得
        /// </summary>
        /// <returns></returns>
        public int GetCounterHistoryCount()
        {
            return (m_arrayCounterHistory.Count());
        }
        /// <summary>
        /// 履歴情報取得
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public CounterHistory GetCounterHistory(int nIndex)
        {
            // Out-of-range indices give null rather than throwing.
            if (nIndex < 0 || nIndex >= m_arrayCounterHistory.Count())
            {
                return (null);
            }
            return (m_arrayCounterHistory.ElementAt(nIndex));
        }
    }
}
