/*
 * Moves check-table rows between the grid, clipboard or drag data objects, and delimited text
 * files, and also handles row deletion with undo, menu check state and grid column visibility.
 * Writing and reading share one rule: only the columns that MyData.ColumnSelection marks visible
 * are handled, always in the fixed order Value1, Range1, Condition1 through Value5, Range5,
 * Condition5. The header writer, the row writer and the field parser each follow that order, so a
 * saved or copied text reads back into the same columns only while the visible set is unchanged.
 * Clipboard text is tab-delimited and has no header, while text files get a header line that
 * loading skips, and loading stops once the table's maximum record count is passed. Deletion
 * records each removal for undo inside a batched grid update, then restores focus and registers
 * the undo buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.CheckTable.UI.Dialog
{
    #region Partial Class

    public partial class SetCheckTable : ThemedWindowBase, IDialogUndoRedo
    {
        #region Private Methods

        /// <summary>
        /// 行の削除
        /// </summary>
        private void DeleteRow(List<ArrayOfCheckTableDataItem> oRemoveItems)
        {
            // 入力フォーカス初期値
            ArrayOfCheckTableDataItem FormerRow = null;
            // Focus is restored only when the grid's focused handle is a data row; otherwise
            // FormerRow stays null.
            if (MlGridView.IsDataRowHandle(grdView.FocusedRowHandle))
            {
                // The loop uses this list index directly as an index into MyData.DataRows,
                // starting at the focused row itself.
                var iIndex = grdCtrl.GetListIndexByRowHandle(grdView.FocusedRowHandle);

                // Looks for the first row, at or after the focused one, that will survive the
                // deletion. If every row from there to the end is being removed, FormerRow stays
                // null.
                for (var i = iIndex; i < MyData.DataRows.Count; i++)
                {
                    if (oRemoveItems.Contains(MyData.DataRows[i]))
                        continue;

                    FormerRow = MyData.DataRows[i];
                    break;
                }
            }

            // A new info list is made on each call, so the undo buffer only describes the removals
            // made by this call.
            m_oUndoDataRowItemInfos = new ArrayOfUndoDataRowItemInfo();
            BufferItem oDataBufferItem;
            // The buffer item is created before any row changes, and it is filled and registered
            // only after the removals and the grid refresh have finished.
            CreateUndoBuffre(out oDataBufferItem);

            try
            {
                // Batches the grid update so the removals are not redrawn one by one. The matching
                // EndDataUpdate is in the finally block, so the grid leaves update mode even if a
                // removal throws.
                grdCtrl.BeginDataUpdate();

                foreach (var oRemove in oRemoveItems)
                {
                    // The index is looked up just before each removal, so each recorded index
                    // reflects the list after the earlier removals in this loop. For example,
                    // removing the rows at 2 and 3, in that order, records 2 and then 2 again. An
                    // item that is not in DataRows gives -1, and the indexer then throws.
                    var iListIndex = MyData.DataRows.IndexOf(oRemove);
                    // The removed row object is stored together with its index and the Remove edit
                    // type, so the undo data can put the same object back at that position.
                    m_oUndoDataRowItemInfos.Add(UndoDataRowItemInfo.Create(
                        EnumObjectEditType.Remove, iListIndex, MyData.DataRows[iListIndex]));
                    MyData.DataRows.RemoveAt(iListIndex);
                }
            }
            finally
            {
                // Runs in the finally block before EndDataUpdate, so it belongs to the same
                // batched update and runs even when a removal failed.
                AddNullRowToCheckTableData();
                // RefreshData follows EndDataUpdate, so the grid redraws from the final list,
                // which already contains the result of AddNullRowToCheckTableData.
                grdCtrl.EndDataUpdate();
                grdCtrl.RefreshData();
            }

            // 入力フォーカス再設定
            grdView.ClearSelection();

            // FormerRow is passed as it is, including null when no surviving row was found at or
            // after the old focus.
            grdView.SetGridFocus(FormerRow);


            // The buffer is tagged as a DataRowItem change and then registered, after the data and
            // the grid are already updated.
            SetUndoBuffre(EnumBufferType.DataRowItem, oDataBufferItem);
            RegisterUndoBufferItem(oDataBufferItem);
        }

        /// <summary>
        /// Parses the text on a clipboard or drag data object into rows. Unlike LoadTextFile, it
        /// skips no header line and applies no record limit, so every line, including the first,
        /// becomes a row. A null object, or one without text, raises ArgumentException.
        /// </summary>
        private void LoadDataObject(IDataObject oDataObject, out ArrayOfDataRow oDataRows)
        {
            oDataRows = new ArrayOfDataRow();

            var sDataText = string.Empty;
            // CanSaveDataObject returns false for a null object or one with neither text format,
            // and that is turned into ArgumentException here.
            if (CanSaveDataObject(oDataObject) == false)
            {
                // ファイル形式をチェックします。
                throw new ArgumentException();
            }

            // Unicode text is preferred. Plain text is read only when Unicode text is absent.
            if (oDataObject.GetDataPresent(DataFormats.UnicodeText))
            {
                sDataText = oDataObject.GetData(DataFormats.UnicodeText).ToString();
            }
            else if (oDataObject.GetDataPresent(DataFormats.Text))
            {
                sDataText = oDataObject.GetData(DataFormats.Text).ToString();
            }
            else
            {
                // ファイル形式をチェックします。
                throw new ArgumentException();
            }

            // Empty text leaves oDataRows as an empty list and does not raise an exception.
            if (string.IsNullOrEmpty(sDataText)) return;

            // The string is encoded as UTF-16 bytes so that the reader, which decodes with
            // Encoding.Unicode, gets back the same characters.
            using (var memoryStream = new MemoryStream(Encoding.Unicode.GetBytes(sDataText)))
            {
                memoryStream.Seek(0, SeekOrigin.Begin);

                // Tab delimiters, double-quote enclosure and untrimmed whitespace match the
                // arguments that SaveDataObject passes to ToStringCheckTableRowItem. A copy
                // followed by a paste therefore round-trips while the visible columns stay the
                // same.
                using (
                    var iStream = new CustomStreamReader(memoryStream, Encoding.Unicode)
                    {
                        DelimiteredCharacter = '\t',
                        QuotedCharacter = '"',
                        HasFieldsEnclosedInQuotes = true,
                        TrimWhiteSpace = false,
                    })
                {
                    while (!iStream.EndOfData)
                    {
                        // Each record read becomes one row. Its fields are mapped onto the
                        // currently visible columns by ParseChackTableRowItem.
                        oDataRows.Add(ParseChackTableRowItem(iStream.ReadFields()));
                    }
                }
            }
        }

        /// <summary>
        /// テキストファイルを読み込む
        /// </summary>
        public void LoadTextFile(string sFilePath, char cDelimitedChar, Encoding eEncoding, out ArrayOfDataRow oDataRows)
        {
            // oDataRows is assigned first. If the method throws, the caller gets the exception and
            // not a partly filled list.
            oDataRows = new ArrayOfDataRow();

            using (
                var oStream = new CustomStreamReader(sFilePath, eEncoding)
                {
                    DelimiteredCharacter = cDelimitedChar,
                    QuotedCharacter = '"',
                    HasFieldsEnclosedInQuotes = true,
                    TrimWhiteSpace = false,
                })
            {
                // Counts every record, including the header, so the limit check below compares
                // against MaxRecordCount + 1.
                var iRecordCount = 0;
                while (!oStream.EndOfData)
                {
                    iRecordCount++;
                    // The first record is the header that SaveTextFile writes. It is read and
                    // discarded without being checked against the column names.
                    if (iRecordCount == 1)
                    {
                        // ヘッダーはスキップ
                        oStream.ReadFields();
                    }

                    else
                    {
                        // 1行のリストデータ
                        if (iRecordCount > MLDesign.Manager.Table.MaxRecordCount + 1)
                        {
                            // テーブル件数(上限)を超えた
                            throw new FileFormatException(
                                GetString("MessageBoxText.W_OverMaxRecord", MLDesign.Manager.Table.MaxRecordCount));
                        }
                        // Data records are mapped to columns by position only, following the
                        // visible-column order at the time of loading.
                        oDataRows.Add(ParseChackTableRowItem(oStream.ReadFields()));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the text placed on the clipboard or in a drag operation. Rows are tab-delimited
        /// and separated by Environment.NewLine, with no header and no trailing line break. For
        /// example, three rows produce two line breaks.
        /// </summary>
        private void SaveDataObject(IEnumerable<ArrayOfCheckTableDataItem> oDataRows, out DataObject oDataObject)
        {
            oDataObject = new DataObject();

            var oText = new StringBuilder();
            foreach (var data in oDataRows)
            {
                if (oText.Length > 0)
                    oText.Append(Environment.NewLine);

                oText.Append(ToStringCheckTableRowItem(data, '\t', '"', true, false));
            }

            // The same text is set as both Unicode text and plain text, so a target reading either
            // format gets the data. LoadDataObject reads it back with the Unicode format first.
            oDataObject.SetText(oText.ToString(), TextDataFormat.UnicodeText);
            oDataObject.SetText(oText.ToString(), TextDataFormat.Text);
        }

        /// <summary>
        /// オブジェクトに格納された文字列データをテーブルに読み込む事が出来るかチェックします
        /// </summary>
        /// <param name="oDataObject">システム クリップボードまたはドラッグ操作によってデータのやり取りを行うために使用されるデータオブジェクト</param>
        private bool CanSaveDataObject(IDataObject oDataObject)
        {
            // A null object is reported as unreadable and not passed on. A true result only means
            // that one of the two text formats is present; the content is not checked.
            if (oDataObject == null) return false;

            //Unicode テキスト
            if (oDataObject.GetDataPresent(DataFormats.UnicodeText)) return true;
            //テキスト
            if (oDataObject.GetDataPresent(DataFormats.Text)) return true;
            return false;
        }

        /// <summary>
        /// Overwrites the file, since append is false, with the given encoding. It writes a header
        /// line and then one line per row, skipping null rows. LoadTextFile expects exactly this
        /// layout and skips the first line.
        /// </summary>
        public void SaveTextFile(string sFilePath, char cDelimitedChar, Encoding eEncoding, ArrayOfDataRow oDataRows)
        {
            using (var oStreamWriter = new StreamWriter(sFilePath, false, eEncoding))
            {
                // The header lists only the visible columns, so it lines up with the row lines
                // written by ToStringCheckTableRowItem.
                oStreamWriter.WriteLine(
                    ToStringCheckTableHeader(cDelimitedChar, '"', true, false));
                foreach (var oRow in oDataRows)
                {
                    if (oRow == null) continue;
                    oStreamWriter.WriteLine(
                        ToStringCheckTableRowItem(oRow, cDelimitedChar, '"', true, false));
                }
            }
        }
        
        /// <summary>
        /// 画面上の ヘッダーを文字列にて取得
        /// </summary>
        /// <param name="cDelimitedChar">区切り文字</param>
        /// <param name="cQuotedChar">引用符</param>
        /// <param name="bHasFieldsEnclosedInQuotes">項目が引用符で囲まれているかどうか</param>
        /// <param name="bAddQuateMarkAllField">全項目に引用符を付加するかどうか</param>
        private string ToStringCheckTableHeader(char cDelimitedChar, char cQuotedChar, bool bHasFieldsEnclosedInQuotes,
            bool bAddQuateMarkAllField)
        {
            // Collects the display names of the visible columns in the fixed column order. This
            // order must stay the same as in ToStringCheckTableRowItem and ParseChackTableRowItem,
            // or the header and the fields will not line up.
            var oList = new List<string>();
            // 1列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value1))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Value1));
            }
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range1))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Range1));
            }
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition1))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Condition1));
            }
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value2))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Value2));
            }
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range2))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Range2));
            }
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition2))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Condition2));
            }
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value3))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Value3));
            }
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range3))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Range3));
            }
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition3))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Condition3));
            }
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value4))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Value4));
            }
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range4))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Range4));
            }
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition4))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Condition4));
            }
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value5))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Value5));
            }
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range5))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Range5));
            }
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition5))
            {
                oList.Add(DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableDataColumn),
                    EnumCheckTableDataColumn.Condition5));
            }

            // Every caller in this file passes true and false for the two quoting flags, meaning
            // that, per the parameter docs, fields may be quoted but not all of them are forced
            // into quotes.
            return LibString.MakeSeparatorText(oList, cDelimitedChar, cQuotedChar, bHasFieldsEnclosedInQuotes,
                bAddQuateMarkAllField);
        }
        
        /// <summary>
        /// データの項目をファイル書き出し用の文字列に変換する
        /// </summary>
        private string ToStringCheckTableRowItem(ArrayOfCheckTableDataItem oRowItem, char cDelimitedChar, char cQuotedChar,
            bool bHasFieldsEnclosedInQuotes, bool bAddQuateMarkAllField)


        {
            // Takes the values of the visible columns only, in the same fixed order as the header.
            // Hidden columns add no field, so the field count equals the number of visible
            // columns.
            var oList = new List<string>();
            // 1列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value1))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Value1));
            }

            // 2列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range1))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Range1));
            }

            // 3列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition1))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Condition1));
            }

            // 4列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value2))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Value2));
            }

            // 5列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range2))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Range2));
            }

            // 6列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition2))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Condition2));
            }
            // 7列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value3))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Value3));
            }

            // 8列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range3))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Range3));
            }

            // 9列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition3))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Condition3));
            }

            // 10列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value4))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Value4));
            }

            // 11列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range4))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Range4));
            }

            // 12列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition4))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Condition4));
            }

            // 13列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value5))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Value5));
            }

            // 14列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range5))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Range5));
            }

            // 15列目の場合
            if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition5))
            {
                oList.Add(oRowItem.GetStringValue(EnumCheckTableDataColumn.Condition5));
            }
            // Uses the same joining helper and flags as the header, so header and row lines follow
            // one quoting rule.
            return LibString.MakeSeparatorText(oList, cDelimitedChar, cQuotedChar, bHasFieldsEnclosedInQuotes,
                bAddQuateMarkAllField);
        }

        /// <summary>
        /// Maps fields by position onto the visible columns only. The next field is used only when
        /// a visible column is reached, and hidden columns keep the values given by Create.
        /// </summary>
        private ArrayOfCheckTableDataItem ParseChackTableRowItem(string[] oFields)
        {
            // iIndex advances only when a field is assigned. Once it reaches oFields.Length, every
            // later column is skipped. For example, with only Value1 and Condition1 visible, the
            // fields "10" and "x" set Value1 to "10" and Condition1 to "x". A third field would be
            // ignored, and a single field would leave Condition1 untouched.
            var iIndex = 0;
            var oItem = ArrayOfCheckTableDataItem.Create();

            // A null field array yields a freshly created item with no values set from the input.
            if (oFields == null) return oItem;

            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value1))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Value1, oFields[iIndex]);
                iIndex++;
            }
            
            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range1))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Range1, oFields[iIndex]);
                iIndex++;
            }
            
            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition1))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Condition1, oFields[iIndex]);
                iIndex++;
            }
            
            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value2))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Value2, oFields[iIndex]);
                iIndex++;
            }
            
            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range2))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Range2, oFields[iIndex]);
                iIndex++;
            }
            
            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition2))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Condition2, oFields[iIndex]);
                iIndex++;
            }
            
            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value3))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Value3, oFields[iIndex]);
                iIndex++;
            }
            
            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range3))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Range3, oFields[iIndex]);
                iIndex++;
            }
            
            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition3))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Condition3, oFields[iIndex]);
                iIndex++;
            }
            
            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value4))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Value4, oFields[iIndex]);
                iIndex++;
            }
            
            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range4))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Range4, oFields[iIndex]);
                iIndex++;
            }
            
            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition4))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Condition4, oFields[iIndex]);
                iIndex++;
            }
            
            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value5))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Value5, oFields[iIndex]);
                iIndex++;
            }

            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range5))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Range5, oFields[iIndex]);
                iIndex++;
            }

            if (iIndex < oFields.Length && MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition5))
            {
                oItem.SetStringValue(EnumCheckTableDataColumn.Condition5, oFields[iIndex]);
                iIndex++;
            }

            return oItem;
        }
        
        /// <summary>
        /// 入力タイプに合わせてメニューのチェック状態を更新する
        /// </summary>
        private void NotifyMenuItemInputTypeChanged()
        {
            // Sets only the menu item that matches the current input type, and only when it is not
            // already checked. This method never unchecks the other item, and input types other
            // than Numeric and Char change nothing.
            if (MyData != null)
            {
                switch (MyData.InputType)
                {
                    case EnumInputType.Numeric:
                        if (MenuItemNumeric.IsChecked != true)
                            MenuItemNumeric.IsChecked = true;
                        break;
                    case EnumInputType.Char:
                        if (MenuItemString.IsChecked != true)
                            MenuItemString.IsChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// 列の表示・非表示設定
        /// </summary>
        private void UpdateColumnVisibility()
        {
            // Does nothing until both the data and its column selection exist.
            if (MyData == null) return;
            if (MyData.ColumnSelection == null) return;

            try
            {
                // Column changes are wrapped in BeginInit and EndInit, so the grid applies them
                // together. EndInit is in the finally block so the grid leaves init mode even on
                // an exception.
                grdCtrl.BeginInit();

                // iIndex is the next free visible position. It advances only when a column was
                // actually shown, so visible indexes stay contiguous. For example, with Value1
                // hidden and Range1 shown, colNumber gets 0, col1Value gets -1 and col1Range gets
                // 1.
                var iIndex = 0;

                // The number column is always requested as visible and takes position 0 when it
                // exists.
                if (UpdateColumnVisibility(colNumber, true, iIndex)) iIndex++;
                if (UpdateColumnVisibility(col1Value, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value1),
                        iIndex)) iIndex++;
                if (UpdateColumnVisibility(col1Range, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range1),
                        iIndex)) iIndex++;
                if (UpdateColumnVisibility(col1Condition, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition1),
                        iIndex)) iIndex++;
                if (UpdateColumnVisibility(col2Value, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value2),
                        iIndex)) iIndex++;
                if (UpdateColumnVisibility(col2Range, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range2),
                        iIndex)) iIndex++;
                if (UpdateColumnVisibility(col2Condition, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition2),
                        iIndex)) iIndex++;
                if (UpdateColumnVisibility(col3Value, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value3),
                        iIndex)) iIndex++;
                if (UpdateColumnVisibility(col3Range, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range3),
                        iIndex)) iIndex++;
                if (UpdateColumnVisibility(col3Condition, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition3),
                        iIndex)) iIndex++;
                if (UpdateColumnVisibility(col4Value, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value4),
                        iIndex)) iIndex++;
                if (UpdateColumnVisibility(col4Range, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range4),
                        iIndex)) iIndex++;
                if (UpdateColumnVisibility(col4Condition, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition4),
                        iIndex)) iIndex++;
                if (UpdateColumnVisibility(col5Value, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value5),
                        iIndex)) iIndex++;
                if (UpdateColumnVisibility(col5Range, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range5),
                        iIndex)) iIndex++;
                if (UpdateColumnVisibility(col5Condition, MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition5),
                        iIndex)) iIndex++;
            }
            finally
            {
                grdCtrl.EndInit();
            }
        }

        /// <summary>
        /// グリッド列の表示・非表示設定
        /// </summary>
        /// <returns>列が表示に設定された場合はTrue,それ以外はFalse</returns>
        private bool UpdateColumnVisibility(GridColumn ColumnObject, bool IsVisible, int VisibleIndex)
        {
            // A null column returns false, so the caller's position counter does not advance for
            // it.
            if (ColumnObject == null) return false;

            ColumnObject.Visible = IsVisible;
            // A hidden column gets VisibleIndex -1, so it does not take a position among the shown
            // columns.
            ColumnObject.VisibleIndex = ColumnObject.Visible ? VisibleIndex : -1;
            // Returns the column's Visible value after assignment, which the caller uses to decide
            // whether to advance the position counter.
            return ColumnObject.Visible;
        }
        #endregion
    }
    #endregion
}
