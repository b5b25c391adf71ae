using System;

namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
    /// <summary>
    /// チェック表の比較項目（1 組の値・範囲・条件）
    /// </summary>
    [Serializable()]
    public class CheckTableDataItem : MLDataBase
    {
        #region メンバー
        /// <summary>比較値</summary>
        private string m_sValue = string.Empty;
        /// <summary>比較値の範囲（空なら値との一致）</summary>
        private string m_sRange = string.Empty;
        /// <summary>条件</summary>
        private EnumCheckTableCondition m_eCondition;
        #endregion

        #region プロパティ
        /// <summary>比較値</summary>
        public string Value
        {
            get { return this.m_sValue; }
            set
            {
                // Notifies only on an actual change; strings compare by value.
                if (value != this.m_sValue)
                {
                    this.m_sValue = value;
                    this.NotifyPropertyChanged("Value");
                }
            }
        }

        /// <summary>比較値の範囲（空なら値との一致）</summary>
        public string Range
        {
            get { return this.m_sRange; }
            set
            {
                if (value != this.m_sRange)
                {
                    this.m_sRange = value;
                    this.NotifyPropertyChanged("Range");
                }
            }
        }

        /// <summary>条件</summary>
        public EnumCheckTableCondition Condition
        {
            get { return this.m_eCondition; }
            set
            {
                if (value != this.m_eCondition)
                {
                    this.m_eCondition = value;
                    this.NotifyPropertyChanged("Condition");
                }
            }
        }
        #endregion

        #region パブリックメソッド
        public override object Clone()
        {
            // Goes through the setters, so the new object raises a notification for each value
            // that differs from its defaults.
            return new CheckTableDataItem()
            {
                Value = this.Value,
                Range = this.Range,
                Condition = this.Condition,
            };
        }

        /// <summary>
        /// 比較値・範囲の最長サイズ（置換テーブルと同じ、半角英数記号 9999 文字）を取得
        /// </summary>
        public static int GetMaxByteLength()
        {
            // The limit is the replacement table's; changing TableItem changes it here as well.
            return Table.Data.TableItem.GetMaxByteLength();
        }
        #endregion
    }
}
