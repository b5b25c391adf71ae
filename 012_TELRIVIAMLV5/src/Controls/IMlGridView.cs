namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// Grid helper contract. Row handles are integers, and the row-handle methods follow the grid's
    /// own numbering. IsSelectedDataRow(false) reports true only when a data row is selected;
    /// passing true also accepts a new row on its own. The Get methods report success through their
    /// bool result, so read the out values only when that result is true.
    /// </summary>
    public interface IMlGridView
    {
        /// <summary>
        /// Gridのフォーカスを設定します。
        /// </summary>
        /// <param name="FocusedItem">データ</param>
        /// <returns>設定結果</returns> 
        bool SetGridFocus(object FocusedItem);

        /// <summary>
        /// GridのFocusedRowHandleと選択行が同じか判定します。
        /// </summary>
        /// <returns>判定値</returns>
        bool IsEqualSelectedRowFocusedRow();

        /// <summary>
        /// GridのFocusedRowHandleが有効か判定します。
        /// </summary>
        /// <param name="IsNullRowValid">新規行単独でTrueを返す</param>
        /// <returns>判定結果(True:データ行が選択されている)</returns>
        bool IsSelectedDataRow(bool IsNullRowValid = false);
        
        /// <summary>
        /// Gridのフォーカス行情報を取得します。
        /// </summary>
        /// <param name="RowHandle">行インデックス</param>
        /// <param name="FocusedItem">取得項目</param>
        /// <returns>取得結果</returns> 
        bool GetFocusedItem(out int RowHandle, out object FocusedItem);
        
        /// <summary>
        /// Gridの選択行情報を取得します。
        /// </summary>
        /// <param name="SelectedItem">行情報</param>
        /// <returns>取得結果</returns> 
        bool GetSelectedItem(out object SelectedItem);

        /// <summary>
        /// Gridのフォーカス行の行番号を取得します。
        /// </summary>
        /// <returns>行番号</returns>
        /// <remarks>ReturnValue = DevEx.GetFocusedRowHandle()</remarks>
        int GetFocusedRowHandle();
        
        /// <summary>
        /// Gridのフォーカスを初期化します
        /// </summary>
        void InitializeFocus();
    }
}
