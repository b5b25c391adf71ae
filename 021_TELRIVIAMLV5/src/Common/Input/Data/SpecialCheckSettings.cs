/*
 * Holds one free-form parameter string for a special validation; it starts empty and notifies only
 * when it changes. Clone copies it into a new instance.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 特殊検証用設定クラス
    /// </summary>
    [Serializable]
    public class SpecialCheckSettings : MLDataBase
    {
        #region メンバ変数

        /// <summary>パラメータ</summary>
        string m_sParameter = string.Empty;

        #endregion

        #region プロパティ

        /// <summary>
        /// パラメータ
        /// </summary>
        public string Parameter
        {
            get
            {
                return m_sParameter;
            }
            set
            {
                // Strings compare by value here, so assigning equal text held in another string
                // object raises no notification.
                if (value != m_sParameter)
                {
                    m_sParameter = value;
                    NotifyPropertyChanged("Parameter");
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
            SpecialCheckSettings oSerial = new SpecialCheckSettings()
            {
                Parameter = this.Parameter,
            };

            return oSerial;
        }
        #endregion
    }
}
