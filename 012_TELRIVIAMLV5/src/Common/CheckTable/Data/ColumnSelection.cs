using System;
using System.Linq;

namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
    /// <summary>
    /// チェック表の列表示選択（比較項目 1～5 の値・範囲の列）
    /// </summary>
    [Serializable]
    public class ColumnSelection : MLDataBase
    {
        /// <summary>比較項目の数</summary>
        private const int ItemCount = 5;

        /// <summary>比較項目ごとの表示選択（すべて表示で始まる）</summary>
        private ColumnSelectionItem[] m_oItems = Enumerable.Range(0, ItemCount).Select(i => new ColumnSelectionItem()).ToArray();

        /// <summary>比較項目ごとの表示選択</summary>
        public ColumnSelectionItem[] Items
        {
            get { return m_oItems; }
            set
            {
                // Compares references only; changing an item inside the array raises no Items
                // notification.
                if (value != m_oItems)
                {
                    m_oItems = value;
                    NotifyPropertyChanged("Items");
                }
            }
        }

        /// <summary>複製を作成</summary>
        public override object Clone()
        {
            // Deep copy that keeps a null array or null slots, so the copy fails in GetItem just
            // as the original would.
            return new ColumnSelection()
            {
                Items = (m_oItems != null) ? m_oItems.Select(oItem => oItem != null ? oItem.Clone() as ColumnSelectionItem : null).ToArray() : null,
            };
        }

        /// <summary>列を表示するか（条件の列は常に表示）</summary>
        public bool GetColumnVisibility(EnumCheckTableDataColumn Column)
        {
            EnumArrayOfCheckTableDataItemIndex Index;
            EnumCheckTableDataColumnType ColumnType;
            // Splits the column into the compared item's index and the column type (value, range
            // or condition).
            Library.GetColumnIndex(Column, out Index, out ColumnType);
            return GetColumnVisibility((int)Index, ColumnType);
        }

        /// <summary>比較項目（0 から）の値・範囲・条件の列を表示するか（条件の列は常に表示）</summary>
        public bool GetColumnVisibility(int ItemIndex, EnumCheckTableDataColumnType ColumnType)
        {
            // GetItem throws on a bad index before the type is checked, so even a condition column
            // can throw.
            ColumnSelectionItem oItem = GetItem(ItemIndex);
            switch (ColumnType)
            {
                case EnumCheckTableDataColumnType.Value: return oItem.IsValueVisibility;
                case EnumCheckTableDataColumnType.Range: return oItem.IsRangeVisibility;
                // Condition and any other column type are always visible.
                default: return true;
            }
        }

        /// <summary>列を表示するかを設定（条件の列は設定できない）</summary>
        public void SetColumnVisibility(EnumCheckTableDataColumn Column, bool IsVisible)
        {
            EnumArrayOfCheckTableDataItemIndex Index;
            EnumCheckTableDataColumnType ColumnType;
            Library.GetColumnIndex(Column, out Index, out ColumnType);
            ColumnSelectionItem oItem = GetItem((int)Index);
            // Condition columns and any other types are ignored without error.
            switch (ColumnType)
            {
                case EnumCheckTableDataColumnType.Value:
                    oItem.IsValueVisibility = IsVisible;
                    break;
                case EnumCheckTableDataColumnType.Range:
                    oItem.IsRangeVisibility = IsVisible;
                    break;
            }
        }

        private ColumnSelectionItem GetItem(int ItemIndex)
        {
            // A null array, an out-of-range index (for example 5 when there are five items) or a
            // null slot all throw.
            if (m_oItems == null || ItemIndex < 0 || m_oItems.Length <= ItemIndex || m_oItems[ItemIndex] == null)
            {
                throw new InvalidOperationException();
            }
            return m_oItems[ItemIndex];
        }
    }

    /// <summary>
    /// 比較項目 1 組の列表示選択
    /// </summary>
    [Serializable]
    public class ColumnSelectionItem : MLDataBase
    {
        /// <summary>
        /// Both default to true, so a new selection shows every column.
        /// </summary>
        private bool m_bIsValueVisibility = true;
        private bool m_bIsRangeVisibility = true;

        /// <summary>値の列を表示するか</summary>
        public bool IsValueVisibility
        {
            get { return m_bIsValueVisibility; }
            set
            {
                if (value != m_bIsValueVisibility)
                {
                    m_bIsValueVisibility = value;
                    NotifyPropertyChanged("IsValueVisibility");
                }
            }
        }

        /// <summary>範囲の列を表示するか</summary>
        public bool IsRangeVisibility
        {
            get { return m_bIsRangeVisibility; }
            set
            {
                if (value != m_bIsRangeVisibility)
                {
                    m_bIsRangeVisibility = value;
                    NotifyPropertyChanged("IsRangeVisibility");
                }
            }
        }

        public override object Clone()
        {
            // Goes through the setters, so the copy raises notifications only where a value
            // differs from true.
            return new ColumnSelectionItem() { IsValueVisibility = this.IsValueVisibility, IsRangeVisibility = this.IsRangeVisibility };
        }
    }
}
