/*
 * Holds a single digit-count setting for checking the rounding of a price string; the count
 * defaults to 1 and notifies only when it changes. Clone returns a new instance with the same
 * count.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// price文字列のラウンド値チェック用設定クラス
    /// </summary>
    [Serializable]
    public class PriceRoundCheckSettings : MLDataBase
    {
        #region メンバ変数

        /// <summary>桁数</summary>
        int m_nLength = 1;

        #endregion

        #region プロパティ

        /// <summary>
        /// 桁数
        /// </summary>
        public int Length
        {
            get
            {
                return m_nLength;
            }
            set
            {
                if (value != m_nLength)
                {
                    m_nLength = value;
                    NotifyPropertyChanged("Length");
                }
            }
        }

        #endregion

        #region オーバーライドメソッド

        /// <summary>
        /// クローンを生成します。
        /// </summary>
        /// <returns>クローンによって作られたオブジェクト</returns>
        public override object Clone()
        {
            // The new instance starts at 1, so copying a count of 1 raises no notification on the
            // clone.
            PriceRoundCheckSettings oSerial = new PriceRoundCheckSettings()
            {
                Length = this.Length,
            };

            return oSerial;
        }
        #endregion
    }
}
