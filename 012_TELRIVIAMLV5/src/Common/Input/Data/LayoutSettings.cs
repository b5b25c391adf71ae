using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 一覧（グリッド）の列幅の配置設定。オプションファイルに保存され、変更の有無を保存の要否に使う。
    /// </summary>
    [Serializable]
    public class LayoutSettings : MLDataBase
    {
        /// <summary>
        /// The list starts empty, but the Columns setter may put null here, and Clone keeps that
        /// null.
        /// </summary>
        private List<ColumnProperty> _columns = new List<ColumnProperty>();

        /// <summary>
        /// 前回保存（ClearDidFieldValuesChange）から列幅が変更されたか。保存しない。
        /// </summary>
        [XmlIgnore()]
        public bool DidFieldValuesChange { get; set; }

        /// <summary>
        /// カラム情報
        /// </summary>
        public List<ColumnProperty> Columns
        {
            get { return this._columns; }
            set { this._columns = value; }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローンデータ</returns>
        public override object Clone()
        {
            // The change flag is copied, so the copy reports the same need to save.
            LayoutSettings copy = new LayoutSettings { DidFieldValuesChange = this.DidFieldValuesChange };
            if (this._columns == null)
            {
                // A new LayoutSettings starts with an empty list, so null has to be set explicitly
                // to be kept.
                copy._columns = null;
            }
            else
            {
                foreach (ColumnProperty param in this._columns)
                {
                    // Each column is cloned. Null entries are kept at the same position, so
                    // indexes match the source.
                    copy._columns.Add(param == null ? null : param.Clone() as ColumnProperty);
                }
            }
            return copy;
        }

        /// <summary>
        /// 変更検出判定をクリア
        /// </summary>
        public void ClearDidFieldValuesChange()
        {
            this.DidFieldValuesChange = false;
        }
    }
}
