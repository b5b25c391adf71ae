/*
 * Describes one input field: whether it belongs to detail rows or to the page header, and its
 * position in the matching value list, raising change notifications when either changes.
 */
using TELRIVIA.MLV5.Common.Input.Data.InputData;

namespace TELRIVIA.MLV5.Common.Input.Data.InputData
{
    /// <summary>フィールド情報を保持するクラス</summary>
    public class FieldInfo : MLDataBase
    {

        #region メンバ変数

        private bool m_bIsRow;
        /// <summary>
        /// A new field starts at index 1, not 0.
        /// </summary>
        private int m_nFieldIndex = 1;

        #endregion

        #region プロパティ

        /// <summary>行単位の項目かどうか</summary>
        public bool IsRow
        {
            get { return this.m_bIsRow; }
            set
            {
                if (value == this.m_bIsRow) { return; }
                this.m_bIsRow = value;
                this.NotifyPropertyChanged("IsRow");
            }
        }

        /// <summary>フィールドのインデックス</summary>
        public int FieldIndex
        {
            get { return this.m_nFieldIndex; }
            set
            {
                if (value == this.m_nFieldIndex) { return; }
                this.m_nFieldIndex = value;
                this.NotifyPropertyChanged("FieldIndex");
            }
        }

        #endregion

        #region メソッド

        /// <summary>クローンを作成する</summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // Copies both values into a fresh instance; because of the setters' equality guards, a
            // copied false IsRow or index 1 raises no notification.
            return new FieldInfo
            {
                IsRow = this.IsRow,
                FieldIndex = this.FieldIndex
            };
        }

        #endregion
    }
}
