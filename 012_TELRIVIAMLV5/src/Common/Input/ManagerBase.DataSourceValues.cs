/*
 * Converts rows of an Excel table into paged work files in a new temporary folder, and normalizes
 * input values on pages and on preset records. ReadExcel loads the table through LibExcelReader
 * and can filter it with a DataTable.Select expression. It maps each row's configured columns into
 * a one-row PageInfo and passes that through ReplaceDataSourceValue. It then appends the row to
 * the current page or, when CanJointHeaderValue refuses the join, saves that page and starts a new
 * one. ReplaceDataSourceValue runs fixed stages in InputOrder: date replacement, table conversion,
 * initial values (page overload only), byte-length truncation, then change notification.
 * NotifyInputValueChanging reconverts dependent inputs recursively, and pushing and popping
 * NotifyingInputValueItems around each step lets IsNotifyingInputValue skip targets already being
 * handled.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;



using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.Data.InputData;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

#endregion

namespace TELRIVIA.MLV5.Common.Input
{
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;

    public partial class ManagerBase : CommonManagerBase
    {
        #region Read Excel

        /// <summary>
        /// 指定した Excel から PageInfo を作成し、一時フォルダに保存します。
        /// </summary>
        /// <param name="oWorker">バックグラウンドワーカー</param>
        /// <param name="oFieldInfos">FieldInfos</param>
        /// <param name="oCurrentPageInfo">現在のページ情報</param>
        /// <param name="oReplaceInfo">指定日時変換情報</param>
        /// <param name="oLocalVariables">ローカル変数</param>
        /// <param name="oGlobalVariables">グローバル変数</param>
        /// <param name="sNewDataFolder">保存されたフォルダ</param>
        /// <param name="sError">エラー内容</param>
        /// <returns>成功したか</returns>
        public EnumResult ReadExcel(
            BackgroundWorker oWorker, SortedList<string, FieldInfo> oFieldInfos, PageInfo oCurrentPageInfo, ReplaceDateTime oReplaceInfo,
            ArrayOfVariable oLocalVariables, ArrayOfVariable oGlobalVariables,
            out string sNewDataFolder, out string sError)
        {
            // The out values are set first so every early return leaves them defined. IsCompleted
            // stays false until a successful exit, so the finally block deletes any partly written
            // temp folder.
            sNewDataFolder = string.Empty;
            sError = string.Empty;
            bool IsCompleted = false;
            // The table is disposed in the finally block whether reading succeeds or not.
            DataTable dtSource = new DataTable();

            try
            {
                // Missing settings or an empty file name stop here, before any folder is created.
                // sNewDataFolder is still empty, so the finally block has nothing to delete.
                ExcelSettings oExcelSetting = Manager.Input.InputSettings.ExcelSettings;
                if (oExcelSetting == null || string.IsNullOrEmpty(oExcelSetting.FileName))
                {
                    sError = string.Format(base.GetBaseString("MessageBoxText.W_ExcelSetting"));
                    return EnumResult.Error;
                }
                // The configured name is turned into an absolute path before the existence check,
                // and that path is also the one the reader opens.
                string sFilePath = Manager.File.GetAbsoluteFilePath(oExcelSetting.FileName);
                if (!System.IO.File.Exists(sFilePath))
                {
                    // The message comes from a new FileNotFoundException, so the caller gets the
                    // framework's standard "file not found" text.
                    sError = new System.IO.FileNotFoundException().Message;
                    return EnumResult.Error;
                }

                // The sort items are captured here but applied only to the last page, just before
                // it is saved at the end.
                ArrayOfSortItem oArrayOfSortItem = ArrayOfSortItem.CastToArrayOfSortItem(oExcelSetting.ExcelSortItems);

                // These counts split FieldInfos into header fields and row fields, and they size
                // the HeaderValues and RowValueItem of every row. For example, 3 header fields and
                // 2 row fields give each row header slots sized from 3 and row slots sized from 2,
                // so each FieldIndex must fit within its own side's count.
                int nHeaderFieldCount = 0;
                int nRowFieldColumnCount = 0;
                foreach (string keyDesign in oFieldInfos.Keys)
                {
                    if (oFieldInfos[keyDesign].IsRow)
                        nRowFieldColumnCount++;
                    else
                        nHeaderFieldCount++;
                }

                StringBuilder oBuilder = null;

                // The folder is created before the table is read. From here on, any error, cancel
                // or exception leaves IsCompleted false, and the finally block removes the folder
                // together with any page files already saved.
                sNewDataFolder = File.Library.GetNewTempFolder();
                if (!File.Library.CreateFolder(sNewDataFolder, out sError))
                {
                    return EnumResult.Error;
                }

                #region テーブルデータ読み込み
                try
                {
                    // A missing table gets its own message. Any other exception is passed to
                    // HandleException, and its message is returned as the error.
                    dtSource = LibExcelReader.GetDataTable(sFilePath, oExcelSetting.TableName, oExcelSetting.SetFirstRowDataAsFieldName);
                }
                catch (ExcelTableNotFoundException)
                {
                    sError = string.Format(base.GetBaseString("MessageBoxText.W_ExcelTableNotFound"));
                    return EnumResult.Error;
                }
                catch (Exception ex)
                {
                    base.HandleException(ex, false);
                    sError = ex.Message;
                    return EnumResult.Error;
                }

                // Even when reading does not throw, the returned table's name must equal the
                // configured one, or the read counts as a failure.
                if (!string.Equals(dtSource.TableName, oExcelSetting.TableName))
                {
                    sError = base.GetBaseString("MessageBoxText.W_ExcelGetTableData");
                    return EnumResult.Error;
                }
                #endregion

                #region 検索条件作成
                // The builder stays empty unless the selection mode is Condition, and only that
                // mode looks at it below.
                oBuilder = new StringBuilder();

                if (oExcelSetting.TargetSelection == EnumExcelTargetSelection.Condition)
                {
                    // The lambda resolves an object ID to its Input item for the filter builder.
                    // It returns whatever GetInputItem put in its out value, without checking the
                    // boolean result. GetInputValue is passed so that conditions can refer to
                    // current input values.
                    oBuilder = LibExcelReader.BuildFilterExpression(oExcelSetting.ExcelConditionItems, oExcelSetting.ConditionType, oFieldInfos, oCurrentPageInfo, sObjectID =>
                        {
                            Input oItem;
                            this.GetInputItem(sObjectID, out oItem);
                            return oItem;
                        }, this.GetInputValue);
                }
                #endregion

                #region テーブル読み込み（検索条件に該当するレコード）

                // By default every row is read, in table order.
                DataRow[] rows = dtSource.Select();
                if (oExcelSetting.TargetSelection == EnumExcelTargetSelection.Condition)
                {
                    // In Condition mode an empty filter expression means no row is read.
                    if (oBuilder.Length > 0)
                    {
                        rows = dtSource.Select(oBuilder.ToString());
                    }
                    else
                    {
                        // Marking completion keeps the empty temp folder, so the caller gets OK
                        // and a folder with no page files.
                        IsCompleted = true;
                        return EnumResult.OK;
                    }
                }

                // nPageCount numbers the pages created so far, oPageInfo is the page being filled,
                // and nTotalRowCount drives progress reports.
                int nPageCount = 0;
                PageInfo oPageInfo = null;
                long nTotalRowCount = 0;
                foreach (DataRow dr in rows)
                {
                    // Cancellation is checked once per source row. Returning Cancel leaves
                    // IsCompleted false, so pages already saved are deleted with the folder.
                    if (oWorker != null && oWorker.CancellationPending)
                    {
                        return EnumResult.Cancel;
                    }

                    #region データをPageInfo形式に変換
                    // Each Excel row first becomes a temporary PageInfo holding one HeaderValues
                    // and exactly one RowValueItem, both sized from the counts above. Slots with
                    // no mapped column keep whatever the Create methods put there.
                    PageInfo oTempPageInfo = new PageInfo();
                    HeaderValues oHeaderValue = new HeaderValues();
                    oHeaderValue = HeaderValues.CreateHeaderValues(nHeaderFieldCount);
                    RowValueItem oRowValueItem = new RowValueItem();

                    oTempPageInfo.HeaderValues = oHeaderValue;

                    oTempPageInfo.RowValues = new ObservableCollection<RowValueItem>();
                    oRowValueItem = RowValueItem.CreateRowValueItem(nRowFieldColumnCount);
                    oTempPageInfo.RowValues.Add(oRowValueItem);

                    
                    #region 項目の数だけ
                    // An ExcelField is used only when its ObjectID is in oFieldInfos and it names
                    // a column. Other ExcelFields are skipped without error.
                    foreach (ExcelField oExcelField in oExcelSetting.ExcelFields)
                    {
                        if (!oFieldInfos.ContainsKey(oExcelField.ObjectID))
                            continue;
                        if (string.IsNullOrEmpty(oExcelField.FieldName))
                            continue;

                        bool IsColumnOk = false;
                        // The column is looked up three ways, in order: the exact name, then the
                        // name with CRLF changed to LF, then each table column compared after the
                        // same change. A setting "A\r\nB" finds table column "A\nB" in the second
                        // step. A setting "A\nB" finds table column "A\r\nB" in the third step,
                        // which keeps the table's own spelling in sOrgColumnName.
                        string sReplacedColumnName = !string.IsNullOrEmpty(oExcelField.FieldName) ? oExcelField.FieldName.Replace("\r\n", "\n") : string.Empty;
                        string sOrgColumnName = oExcelField.FieldName;

                        if (dtSource.Columns.Contains(oExcelField.FieldName))            // 指定カラム名
                        {
                            sOrgColumnName = oExcelField.FieldName;
                            IsColumnOk = true;
                        }
                        else if (dtSource.Columns.Contains(sReplacedColumnName))        // 改行変換したカラム名（バージョンアップ前のセーブデータのための対策）
                        {
                            sOrgColumnName = sReplacedColumnName;
                            IsColumnOk = true;
                        }
                        else
                        {
                            foreach (var oColumn in dtSource.Columns)                    // 改行変換したカラム名を比較したカラム名（バージョンアップ前のセーブデータのための対策）
                            {
                                string sColumnNameFromTable = oColumn.ToString();
                                if ((!string.IsNullOrEmpty(sColumnNameFromTable) ? sColumnNameFromTable.Replace("\r\n", "\n") : string.Empty).Equals(sReplacedColumnName))
                                {
                                    sOrgColumnName = sColumnNameFromTable;
                                    IsColumnOk = true;
                                    break;
                                }
                            }
                        }

                        if (IsColumnOk)
                        {
                            // Every mapped column needs a companion column whose name is the
                            // column name plus the "___#FormatString#___" suffix, because
                            // DataRow's string indexer throws ArgumentException for an unknown
                            // column. Empty cells come back as DBNull, whose ToString gives an
                            // empty string.
                            var oValue = dr[sOrgColumnName];
                            var oFormatString = dr[sOrgColumnName + "___#FormatString#___"];

                            // The raw cell text is the stored value unless one of the formats
                            // below replaces it.
                            string sFormatString   = oValue != null      ? oValue.ToString()       : null;
                            string sFormatFromExcel = oFormatString != null ? oFormatString.ToString() : null;

                            // Get Display Format
                            Input oInput;
                            // When no Input item matches the object ID, the raw cell text is kept
                            // unformatted.
                            if (GetInputItem(oExcelField.ObjectID, out oInput))
                            {
                                bool IsDateTimeFormatted = false;
                                // For date-time inputs, text that DateTime.TryParse accepts under
                                // the current culture is rewritten with the input's own date
                                // format and the file's code page. That format takes priority over
                                // Excel's format string.
                                if (oInput.IsInputDateTime)                 // 入力項目の日時フォーマット
                                {
                                    DateTime dtValueOfField;
                                    if (DateTime.TryParse(oValue != null ? oValue.ToString() : null, out dtValueOfField))
                                    {
                                        sFormatString = DateTimeFormat.GetValue(oInput.InputDateTimeFormat, dtValueOfField, new MLEncoding(Manager.File.CodePageName), false);
                                        IsDateTimeFormatted = true;
                                    }
                                }
                                // Excel's own display format is applied only when no date format
                                // was used and the companion column holds non-blank format text.
                                if (!IsDateTimeFormatted && !string.IsNullOrWhiteSpace(sFormatFromExcel))
                                {
                                    sFormatString = LibExcelReader.GetFormattedValue(oValue, sFormatFromExcel);
                                }
                            }

                            // The value goes to the header array or to the temporary page's single
                            // row item, at FieldIndex, depending on IsRow.
                            FieldInfo oFieldInfo = oFieldInfos[oExcelField.ObjectID];

                            if (!oFieldInfo.IsRow)
                                oTempPageInfo.HeaderValues.Values[oFieldInfo.FieldIndex] = sFormatString;
                            else
                                oRowValueItem.Values[oFieldInfo.FieldIndex] = sFormatString;
                        }
                    }
                    #endregion
                    #endregion

                    // The temporary page goes through the full replacement pipeline before
                    // grouping. The join test below therefore compares header values after date
                    // replacement, initial values and truncation, not the raw cells.
                    ReplaceDataSourceValue(oTempPageInfo, oFieldInfos, oReplaceInfo, true, true, oLocalVariables, oGlobalVariables);

                        // 新規ページワークファイル作成
                        if (oPageInfo == null || !CanJointHeaderValue(nRowFieldColumnCount, oPageInfo.HeaderValues, oTempPageInfo.HeaderValues))
                        {
                            // A new page starts for the first row, or when CanJointHeaderValue
                            // refuses to join the row to the current page's header. The current
                            // page is saved before the counter moves. For example, row 1 makes
                            // page 1 without saving; a row that cannot join then saves page 1
                            // under number 1 and raises the counter to 2. The last page is saved
                            // after the loop under the final count.
                            if (oPageInfo != null)
                            {
                                try
                                {
                                    // Pages saved here skip SortExecuteLoadData. Only the final
                                    // page is sorted, at the end.
                                    SavePageInfoFile(sNewDataFolder, nPageCount, oFieldInfos, oPageInfo, true);
                                }
                                catch (Exception ex)
                                {
                                    sError = ex.Message;
                                    return EnumResult.Error;
                                }
                            }

                            oPageInfo = new PageInfo();
                            // The new page takes the temporary page's HeaderValues object itself,
                            // and its rows are appended in the block below.
                            oPageInfo.HeaderValues = oTempPageInfo.HeaderValues;
                            nPageCount++;
                            // Creating more than 350000 pages stops the read with an error, and
                            // the temp folder is deleted.
                            if (nPageCount > 350000)
                            {
                                sError = base.GetBaseString("MessageBoxText.W_OverPageCount");
                                return EnumResult.Error;
                            }
                        }
                        // 必要に応じて行データを結合
                        if (nRowFieldColumnCount > 0 && oTempPageInfo.RowValues != null)
                        {
                            foreach (RowValueItem oRowValues in oTempPageInfo.RowValues)
                            {
                                oPageInfo.RowValues.Add(oRowValues);

                                // The cap is per page: adding the 350001st row to one page fails
                                // the whole read.
                                if (oPageInfo.RowValues.Count > 350000)
                                {
                                    sError = base.GetBaseString("MessageBoxText.W_OverRowCount");
                                    return EnumResult.Error;
                                }
                            }
                        }

                    // Progress goes out as the running 1-based row count in UserState, and the
                    // percentage argument is always 0.
                    long nProgress = nTotalRowCount + 1;
                    if (oWorker != null)
                    {
                        oWorker.ReportProgress(0, nProgress);
                    }
                    nTotalRowCount++;
                }
                #endregion

                // A null page means no row was processed, because the table or the filtered result
                // was empty. No file is written, and the result is still OK with an empty folder.
                if (oPageInfo != null)
                {
                    try
                    {
                        // The page is passed by ref, so the sort may replace the page object
                        // before it is saved.
                        SortExecuteLoadData(oArrayOfSortItem, oFieldInfos, ref oPageInfo);
                        SavePageInfoFile(sNewDataFolder, nPageCount, oFieldInfos, oPageInfo, true);
                    }
                    catch (Exception ex)
                    {
                        sError = ex.Message;
                        return EnumResult.Error;
                    }
                }

                IsCompleted = true;
                return EnumResult.OK;
            }
            finally
            {
                // The finally block runs on every exit, including OK. The folder is deleted only
                // when the method did not reach one of the two points that set IsCompleted.
                if (!IsCompleted && !string.IsNullOrEmpty(sNewDataFolder))
                {
                    File.Library.DeleteFolder(sNewDataFolder);
                }
                if (dtSource != null)
                {
                    dtSource.Dispose();
                }
            }
        }

        #endregion

        #region Replace values of source data

        /// <summary>
        /// 指定ページのデータの値の置換処理を行います。
        /// </summary>
        /// <param name="Page">対象ページ</param>
        /// <param name="FieldInfos">対象フィールド情報</param>
        /// <param name="ReplaceInfo">指定日時変換情報</param>
        /// <param name="IsSetTableConvert">テーブル変換を行う場合true</param>
        /// <param name="IsSetInitialValue">初期値割付処理を行う場合true</param>
        public void ReplaceDataSourceValue(PageInfo Page, SortedList<string, FieldInfo> FieldInfos, ReplaceDateTime ReplaceInfo, bool IsSetTableConvert, bool IsSetInitialValue,
            ArrayOfVariable LocalVariables, ArrayOfVariable GlobalVariables)
        {
            // Every stage below walks all input items in InputOrder, so later items see values
            // written by earlier ones. With no input items the page is left untouched.
            IOrderedEnumerable<Input> oInputItems = GetInputItems(EnumGetInputItemsMask.All).OrderBy(oItem => oItem.InputOrder);
            if (oInputItems == null || oInputItems.Count() < 1)
            {
                return;
            }

            // This one encoding, built from the file's code page, is used both for date formatting
            // and for byte-length truncation.
            MLEncoding oEncoding = new MLEncoding(Manager.File.CodePageName);

            // A page with no rows still gets exactly one pass, with nRowIndex 0, so header fields
            // are processed. Otherwise there is one pass per row: 0 rows give index 0 only, 3 rows
            // give 0, 1 and 2. If the pass on an empty page writes a row field, a row item is
            // added, Count becomes 1, and the loop then stops. Header fields are processed again
            // on every pass of a multi-row page.
            for (int nRowIndex = 0; Page.RowValues.Count == 0 && nRowIndex < 1 || Page.RowValues.Count > 0 && nRowIndex < Page.RowValues.Count; nRowIndex++)
            {
                #region 日時変換
                foreach (Input oInput in oInputItems)
                {
                    // The FieldInfos indexer throws KeyNotFoundException for a missing key, so
                    // every input item needs an entry in FieldInfos.
                    FieldInfo oFieldInfo = FieldInfos[oInput.ObjectID];
                    // When replacement is on, every date-time input is overwritten with the
                    // replacement date in its own format, whatever value came from the source.
                    if (oInput.IsInputDateTime && ReplaceInfo.IsReplaceDateTime)
                    {
                        string sReplacedValue = DateTimeFormat.GetValue(oInput.InputDateTimeFormat, ReplaceInfo.GetReplaceDateTime(), oEncoding, false);
                        if (oFieldInfo.IsRow == false)
                        {
                            Page.HeaderValues.Values[oFieldInfo.FieldIndex] = sReplacedValue;
                        }
                        else
                        {
                            // A row slot that is missing or null is created with initial values
                            // before the write, so writing a row field can add a row.
                            if (nRowIndex >= Page.RowValues.Count || Page.RowValues[nRowIndex] == null)
                            {
                                AddInitialRowValueItem(Page, FieldInfos, nRowIndex);
                            }
                            Page.RowValues[nRowIndex].Values[oFieldInfo.FieldIndex] = sReplacedValue;
                        }
                    }
                }
                #endregion

                #region テーブル変換
                foreach (Input oInput in oInputItems)
                {
                    // Here only direct-table items with IsConverKey false are converted, and a
                    // miss leaves the value unchanged. Items with IsConverKey true are converted
                    // only when a source item notifies them.
                    if (oInput.IsDirectTable)
                    {
                        if (oInput.TableDisplaySettings.IsConverKey == false)
                        {
                            SetDirectTableConvertedValue(Page, FieldInfos, oInput, nRowIndex, false);
                        }
                    }
                    // Every item then notifies its dependents, so conversions driven by keys
                    // follow the value that was just set.
                    NotifyInputValueChanging(Page, FieldInfos, oInput, nRowIndex, false);
                }
                #endregion

                #region 初期値
                foreach (Input oInput in oInputItems)
                {
                    // Initial values only fill fields that are blank: null, empty or whitespace. A
                    // row field whose row does not exist yet counts as blank.
                    if (!string.IsNullOrEmpty(oInput.InitialValueSettings.InitialValue))
                    {
                        FieldInfo oFieldInfo = FieldInfos[oInput.ObjectID];
                        string sInputValue = string.Empty;
                        if (oFieldInfo.IsRow == false)
                        {
                            sInputValue = Page.HeaderValues.Values[oFieldInfo.FieldIndex];
                        }
                        else if (nRowIndex < Page.RowValues.Count && Page.RowValues[nRowIndex] != null)
                        {
                            sInputValue = Page.RowValues[nRowIndex].Values[oFieldInfo.FieldIndex];
                        }

                        if (string.IsNullOrWhiteSpace(sInputValue))
                        {
                            // IsTrimLength is false here because the next stage truncates every
                            // value anyway.
                            string sInitialValue = GetInputInitialValue(oInput, ReplaceInfo.SystemDateTime, ReplaceInfo.BaseDateTime, LocalVariables, GlobalVariables, false, oEncoding);

                            if (oFieldInfo.IsRow == false)
                            {
                                Page.HeaderValues.Values[oFieldInfo.FieldIndex] = sInitialValue;
                            }
                            else
                            {
                                if (nRowIndex >= Page.RowValues.Count || Page.RowValues[nRowIndex] == null)
                                {
                                    AddInitialRowValueItem(Page, FieldInfos, nRowIndex);
                                }
                                Page.RowValues[nRowIndex].Values[oFieldInfo.FieldIndex] = sInitialValue;
                            }
                        }
                    }
                }
                #endregion

                #region 最大桁数
                // Values are cut to InputLength in bytes under the file encoding. This runs after
                // initial values so that those are cut too.
                foreach (Input oInput in oInputItems)
                {
                    FieldInfo oFieldInfo = FieldInfos[oInput.ObjectID];
                    string sInputValue = string.Empty;

                    if (oFieldInfo.IsRow == false)
                    {
                        sInputValue = Page.HeaderValues.Values[oFieldInfo.FieldIndex];
                    }
                    else if (nRowIndex < Page.RowValues.Count && Page.RowValues[nRowIndex] != null)
                    {
                        sInputValue = Page.RowValues[nRowIndex].Values[oFieldInfo.FieldIndex];
                    }

                    // Empty values are skipped. For row fields, a non-empty value means the row
                    // slot exists, so the write below has a target.
                    if (!string.IsNullOrEmpty(sInputValue))
                    {
                        string sValue = oEncoding.LeftB(sInputValue, oInput.InputLength);
                        if (oFieldInfo.IsRow == false)
                        {
                            Page.HeaderValues.Values[oFieldInfo.FieldIndex] = sValue;
                        }
                        else
                        {
                            Page.RowValues[nRowIndex].Values[oFieldInfo.FieldIndex] = sValue;
                        }
                    }
                }
                #endregion

                #region Nofity Input Value Changing
                // A second round of notification runs after initial values and truncation, so
                // dependents see the final values of this row.
                foreach (Input oInput in oInputItems)
                {
                    NotifyInputValueChanging(Page, FieldInfos, oInput, nRowIndex, false);
                }
                #endregion
            }
        }

        /// <summary>
        /// 指定プリセットレコードのデータの値の置換処理を行います。
        /// </summary>
        /// <param name="RecordIndex">対象レコードのインデックス</param>
        /// <param name="PresetFieldSettings">対象プリセットフィールド設定</param>
        /// <param name="PresetInputValues">対象レコードの入力値配列</param>
        /// <param name="ReplaceInfo">指定日時変換情報</param>
        /// <param name="IsSetTableConvert">テーブル変換を行う場合true</param>
        /// <param name="IsSetInitialValue">初期値割付処理を行う場合true</param>
        public void ReplaceDataSourceValue(int RecordIndex, FieldSettings PresetFieldSettings, ArrayOfString PresetInputValues, ReplaceDateTime ReplaceInfo, bool IsSetTableConvert, bool IsSetInitialValue,
            ArrayOfVariable LocalVariables, ArrayOfVariable GlobalVariables)
        {
            // Runs the same stages as the page overload on one flat preset record, but without the
            // initial-value stage. Each value is addressed through the InputValuesIndex that the
            // preset settings give for the input's object ID.
            IOrderedEnumerable<Input> oInputItems = GetInputItems(EnumGetInputItemsMask.All).OrderBy(oItem => oItem.InputOrder);
            if (oInputItems == null || oInputItems.Count() < 1)
            {
                return;
            }

            MLEncoding oEncoding = new MLEncoding(Manager.File.CodePageName);

            #region 日時変換
            foreach (Input oInput in oInputItems)
            {
                // The field information is used without a null check, so every input item must be
                // described in the preset field settings.
                FieldInformation PresetFieldInformation = PresetFieldSettings.FieldInformations.GetFieldInformation(oInput.ObjectID);
                if (oInput.IsInputDateTime && ReplaceInfo.IsReplaceDateTime)
                {
                    string sReplacedValue = DateTimeFormat.GetValue(oInput.InputDateTimeFormat, ReplaceInfo.GetReplaceDateTime(), oEncoding, false);
                    // When replacement is on, date-time inputs are overwritten whatever the record
                    // held.
                    PresetInputValues[PresetFieldInformation.InputValuesIndex] = sReplacedValue;
                }
            }
            #endregion
            #region テーブル変換
            // Table conversion and notification work as in the page overload: IsConverKey false
            // items convert here, and key-driven items convert when notified.
            foreach (Input oInput in oInputItems)
            {
                if (oInput.IsDirectTable)
                {
                    if (oInput.TableDisplaySettings.IsConverKey == false)
                    {
                        SetDirectTableConvertedValue(PresetFieldSettings, PresetInputValues, oInput, false);
                    }
                }
                NotifyInputValueChanging(PresetFieldSettings, PresetInputValues, oInput, RecordIndex, false);
            }
            #endregion

            #region 最大桁数
            // Non-empty values are cut to InputLength bytes under the file encoding, after
            // conversion so converted text is cut as well.
            foreach (Input oInput in oInputItems)
            {
                FieldInformation PresetFieldInformation = PresetFieldSettings.FieldInformations.GetFieldInformation(oInput.ObjectID);
                string sInputValue = PresetInputValues[PresetFieldInformation.InputValuesIndex];

                if (!string.IsNullOrEmpty(sInputValue))
                {
                    string sValue = oEncoding.LeftB(sInputValue, oInput.InputLength);
                    PresetInputValues[PresetFieldInformation.InputValuesIndex] = sValue;
                }
            }
            #endregion

            #region Nofity Input Value Changing
            // The final notification round lets dependents react to the truncated values.
            foreach (Input oInput in oInputItems)
            {
                NotifyInputValueChanging(PresetFieldSettings, PresetInputValues, oInput, RecordIndex, false);
            }
            #endregion
        }

        /// <summary>
        /// 入力項目に割り付けられた初期値を取得します。
        /// </summary>
        /// <param name="InputItem">対象入力項目</param>
        /// <param name="SystemDateTime">システム日時</param>
        /// <param name="LocalVariables">対象ローカル変数</param>
        /// <param name="GlobalVariables">対象グローバル変数</param>
        /// <param name="IsTrimLength">最大桁数で値をトリムする場合true</param>
        /// <param name="Encoding">MLEncoding</param>
        /// <returns></returns>
        public string GetInputInitialValue(Input InputItem, DateTime SystemDateTime, DateTime BaseDateTime, ArrayOfVariable LocalVariables, ArrayOfVariable GlobalVariables, bool IsTrimLength, MLEncoding Encoding)
        {
            // nStart is the scan position. nFound and nFoundEnd hold the opening and closing
            // percent signs of the current token.
            int nStart = 0;
            int nFound = -1;
            int nFoundEnd = -1;
            string sInputValue = null;
            // Month abbreviations are fixed English text, independent of the current culture.
            string[] sMonthStrings = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

            StringBuilder oBuilder = new StringBuilder();

            // A null item or null settings gives an empty string right away, with no trimming
            // step.
            if (InputItem == null || InputItem.InitialValueSettings == null)
            {
                return string.Empty;
            }

            // A null or empty initial value skips expansion and returns the empty builder, trimmed
            // if asked.
            string sInitialValue = InputItem.InitialValueSettings.InitialValue;

            if (!string.IsNullOrEmpty(sInitialValue))
            {
                // The base date or the system date is chosen, then the offset is applied as years,
                // then months, then days, each subtracted when the direction is not Future.
                // AddMonths clamps to the end of a shorter month, so a day added after that counts
                // from the clamped day.
                DateTime dt = (InputItem.InitialValueSettings.BaseDate == EnumBaseDate.Base ? BaseDateTime : SystemDateTime);

                // With no offset the chosen date is used unchanged.
                if (InputItem.InitialValueSettings.DateOffset != null)
                {
                    try
                    {
                        if (InputItem.InitialValueSettings.DateOffset.InputPastOrFuture == EnumInputPastOrFuture.Future)
                        {
                            dt = dt.AddYears(InputItem.InitialValueSettings.DateOffset.Year);
                            dt = dt.AddMonths(InputItem.InitialValueSettings.DateOffset.Month);
                            dt = dt.AddDays(InputItem.InitialValueSettings.DateOffset.Day);
                        }
                        else
                        {
                            dt = dt.AddYears(-InputItem.InitialValueSettings.DateOffset.Year);
                            dt = dt.AddMonths(-InputItem.InitialValueSettings.DateOffset.Month);
                            dt = dt.AddDays(-(InputItem.InitialValueSettings.DateOffset.Day));
                        }
                    }
                    catch (ArgumentOutOfRangeException e)
                    {
                        // An offset that pushes the date outside DateTime's range throws
                        // ArgumentOutOfRangeException. The exception is handled here and the whole
                        // initial value becomes empty.
                        base.HandleException(e, false);
                        return string.Empty;
                    }
                }

                // Text before each percent sign is copied as is, and a pair of percent signs forms
                // one token. Known tokens are replaced, unknown ones are copied with both signs,
                // and a final unpaired sign copies the rest of the text. For "x%X%y%": "x" is
                // copied, "%X%" stays as it is, "y" is copied, then the last "%" is copied, giving
                // "x%X%y%".
                while (true)
                {
                    nFound = sInitialValue.IndexOf("%", nStart);

                    if (nFound != -1 && nFound < sInitialValue.Length)
                    {
                        if (nFound > nStart)
                        {
                            oBuilder.Append(sInitialValue.Substring(nStart, nFound - nStart));
                        }

                        nFoundEnd = sInitialValue.IndexOf("%", nFound + 1);
                        if (nFoundEnd != -1)
                        {
                            // The token includes both percent signs, which is why every case label
                            // has them.
                            sInputValue = sInitialValue.Substring(nFound, nFoundEnd - nFound + 1);
                            switch (sInputValue)
                            {
                                case "%YYYY%":
                                    oBuilder.Append(dt.ToString("yyyy"));
                                    break;
                                case "%YY%":
                                    oBuilder.Append(dt.ToString("yy"));
                                    break;
                                // "%YYYY%" is the full year and "%YY%" the zero-padded two-digit
                                // year. "%_Y%" pads the short year with a leading space to width
                                // 2, so a year ending in 05 gives " 5", and "%Y%" is only the
                                // year's last digit.
                                case "%_Y%":
                                    // The "%" prefix makes a one-letter pattern a custom
                                    // specifier; a plain "y" would be read as a standard format
                                    // string.
                                    oBuilder.Append(string.Format("{0, 2}", dt.ToString("%y")));
                                    break;
                                case "%Y%":
                                    oBuilder.Append(dt.Year % 10);
                                    break;
                                // "%MM%" is the unpadded month, "%0M%" the zero-padded month,
                                // "%_M%" the space-padded month and "%MMM%" the English
                                // abbreviation. Month 3 gives "3", "03", " 3" and "Mar".
                                case "%MM%":
                                    oBuilder.Append(dt.ToString("%M"));
                                    break;
                                case "%0M%":
                                    oBuilder.Append(dt.ToString("MM"));
                                    break;
                                case "%_M%":
                                    oBuilder.Append(string.Format("{0, 2}", dt.ToString("%M")));
                                    break;
                                case "%MMM%":
                                    oBuilder.Append(sMonthStrings[dt.Month - 1]);
                                    break;
                                // Day tokens follow the month pattern: day 7 gives "7" for "%DD%",
                                // "07" for "%0D%" and " 7" for "%_D%".
                                case "%DD%":
                                    oBuilder.Append(dt.ToString("%d"));
                                    break;
                                case "%0D%":
                                    oBuilder.Append(dt.ToString("dd"));
                                    break;
                                case "%_D%":
                                    oBuilder.Append(string.Format("{0, 2}", dt.ToString("%d")));
                                    break;
                                // "%WW%" emits a one-character Japanese weekday name, and "%ww%"
                                // emits a three-letter English name.
                                case "%WW%":
                                    switch (dt.DayOfWeek)
                                    {
                                        case DayOfWeek.Sunday:
                                            oBuilder.Append("日");
                                            break;
                                        case DayOfWeek.Monday:
                                            oBuilder.Append("月");
                                            break;
                                        case DayOfWeek.Tuesday:
                                            oBuilder.Append("火");
                                            break;
                                        case DayOfWeek.Wednesday:
                                            oBuilder.Append("水");
                                            break;
                                        case DayOfWeek.Thursday:
                                            oBuilder.Append("木");
                                            break;
                                        case DayOfWeek.Friday:
                                            oBuilder.Append("金");
                                            break;
                                        case DayOfWeek.Saturday:
                                            oBuilder.Append("土");
                                            break;
                                    }
                                    break;
                                case "%ww%":
                                    switch (dt.DayOfWeek)
                                    {
                                        case DayOfWeek.Sunday:
                                            oBuilder.Append("Sun");
                                            break;
                                        case DayOfWeek.Monday:
                                            oBuilder.Append("Mon");
                                            break;
                                        case DayOfWeek.Tuesday:
                                            oBuilder.Append("Tue");
                                            break;
                                        case DayOfWeek.Wednesday:
                                            oBuilder.Append("Wed");
                                            break;
                                        case DayOfWeek.Thursday:
                                            oBuilder.Append("Thu");
                                            break;
                                        case DayOfWeek.Friday:
                                            oBuilder.Append("Fri");
                                            break;
                                        case DayOfWeek.Saturday:
                                            oBuilder.Append("Sat");
                                            break;
                                    }
                                    break;
                                // The "H" tokens without 2 use the 12-hour clock and emit no AM or
                                // PM marker. The "2H" tokens use the 24-hour clock. At 14:05,
                                // "%HH%" gives "2", "%0H%" gives "02", "%_H%" gives " 2", "%2H%"
                                // gives "14" and "%02H%" gives "14".
                                case "%HH%":
                                    oBuilder.Append(dt.ToString("%h"));
                                    break;
                                case "%0H%":
                                    oBuilder.Append(dt.ToString("hh"));
                                    break;
                                case "%_H%":
                                    oBuilder.Append(string.Format("{0, 2}", dt.ToString("%h")));
                                    break;
                                case "%2H%":
                                    oBuilder.Append(dt.ToString("%H"));
                                    break;
                                case "%02H%":
                                    oBuilder.Append(dt.ToString("HH"));
                                    break;
                                case "%_2H%":
                                    oBuilder.Append(string.Format("{0, 2}", dt.ToString("%H")));
                                    break;
                                // The "F" tokens are minutes: at 14:05 they give "5", "05" and "
                                // 5".
                                case "%FF%":
                                    oBuilder.Append(dt.ToString("%m"));
                                    break;
                                case "%0F%":
                                    oBuilder.Append(dt.ToString("mm"));
                                    break;
                                case "%_F%":
                                    oBuilder.Append(string.Format("{0, 2}", dt.ToString("%m")));
                                    break;
                                // "%SS%" inserts the initial value of the sequence variable
                                // selected by the item's VariableReference and VariableNumber.
                                case "%SS%":
                                    VariableItem VariableItem = null;
                                    switch (InputItem.VariableReference)
                                    {
                                        case EnumVariableReference.Local:
                                            if (LocalVariables != null)
                                            {
                                                VariableItem = LocalVariables.GetVariable(InputItem.VariableNumber);
                                            }
                                            break;
                                        case EnumVariableReference.Global:
                                            if (GlobalVariables != null)
                                            {
                                                VariableItem = GlobalVariables.GetVariable(InputItem.VariableNumber);
                                            }
                                            break;
                                    }

                                    // With no matching variable, a variable that is not a
                                    // Sequence, or no sequence settings, the token produces
                                    // nothing at all.
                                    if (VariableItem == null || VariableItem.Type != EnumVariableType.Sequence || VariableItem.SequenceSettings == null)
                                    {
                                        break;
                                    }


                                    // The multitask flag is true only when a file is loaded and
                                    // the file version check passes.
                                    bool IsMultiTask = Manager.File != null && Manager.File.IsMLFileVersionAtLeast(7, EnumMLFileFormat.MLV6);
                                
                                    oBuilder.Append(VariableItem.GetInitSequenceValue(false,false,IsMultiTask));
                                    break;
                                default:
                                    oBuilder.Append(sInputValue);
                                    break;
                            }

                            // Scanning resumes just after the closing percent sign, so adjacent
                            // tokens like "%YY%%0M%" are both recognized.
                            nStart = nFoundEnd + 1;
                        }
                        else
                        {
                            // A percent sign with no partner ends the scan, and the rest of the
                            // text from that sign is copied literally.
                            if (sInitialValue.Length - nFound > 0)
                            {
                                oBuilder.Append(sInitialValue.Substring(nFound, sInitialValue.Length - nFound));
                            }
                            break;
                        }
                    }
                    else
                    {
                        // With no percent sign left, the remaining text is copied and the loop
                        // ends.
                        if (sInitialValue.Length - nStart > 0)
                        {
                            oBuilder.Append(sInitialValue.Substring(nStart, sInitialValue.Length - nStart));
                        }
                        break;
                    }
                }
            }
            // Trimming cuts by bytes under the supplied encoding, which is used only on this path.
            if (IsTrimLength)
            {
                return Encoding.LeftB(oBuilder.ToString(), InputItem.InputLength);
            }
            return oBuilder.ToString();
        }

        #endregion

        #region Set Converted Value

        /// <summary>
        /// テーブル変換が「直接変換」であるField項目に対して、テーブル変換処理を行います。
        /// </summary>
        /// <param name="Page">PageInfo</param>
        /// <param name="FieldInfos">Fieldの定義情報</param>
        /// <param name="InputItem">Input要素</param>
        /// <param name="RowIndex">行インデックス</param>
        /// <param name="EmptyOnUnmatch">変換できなかった場合に空文字を設定するか</param>
        /// <returns>成功したか</returns>
        public bool SetDirectTableConvertedValue(PageInfo Page, SortedList<string, FieldInfo> FieldInfos, Input InputItem, int RowIndex, bool EmptyOnUnmatch)
        {
            // Items that are not direct-table return false and are left untouched.
            if (InputItem.IsDirectTable == false)
            {
                return false;
            }

            // The MLEdit built from the file's code page is used both for the table lookup and for
            // the byte-length cut.
            MLEdit oEdit = new MLEdit(Manager.File.CodePageName);

            string sInputValue = string.Empty;
            FieldInfo oFieldInfo = FieldInfos[InputItem.ObjectID];

            // A row field whose row is missing or null is looked up with an empty string as its
            // key.
            if (oFieldInfo.IsRow == false)
            {
                sInputValue = Page.HeaderValues.Values[oFieldInfo.FieldIndex];
            }
            else if (RowIndex < Page.RowValues.Count && Page.RowValues[RowIndex] != null)
            {
                sInputValue = Page.RowValues[RowIndex].Values[oFieldInfo.FieldIndex];
            }

            string sTableConvertedText;
            // On any result other than Match, EmptyOnUnmatch decides the outcome. False leaves the
            // field as it was and returns false. True writes an empty value and returns true, so
            // true does not guarantee that a match was found.
            if (GetTableConvertText(oEdit, sInputValue, InputItem, Manager.File.FilePath, Manager.File.MLFile, FieldInfos, Page, RowIndex, false, out sTableConvertedText) != Table.EnumSearchResult.Match)
            {
                if (!EmptyOnUnmatch)
                    return false;
                sTableConvertedText = string.Empty;
            }
            try
            {
                // While the value is written, this item is pushed as an InputValue entry on
                // NotifyingInputValueItems. The pop in finally removes it even if the write
                // throws.
                this.NotifyingInputValueItems.Push(new NotifyingInfo(InputItem.ObjectID, EnumNotifyingTargetType.InputValue));
                // Converted text is cut to InputLength bytes before it is stored.
                string sReplacedValue = oEdit.MLEncoding.LeftB(sTableConvertedText, InputItem.InputLength);

                if (oFieldInfo.IsRow == false)
                {
                    Page.HeaderValues.Values[oFieldInfo.FieldIndex] = sReplacedValue;
                }
                else
                {
                    // A missing or null row slot is created with initial values so that the
                    // converted value has somewhere to go.
                    if (RowIndex >= Page.RowValues.Count || Page.RowValues[RowIndex] == null)
                    {
                        AddInitialRowValueItem(Page, FieldInfos, RowIndex);
                    }
                    Page.RowValues[RowIndex].Values[oFieldInfo.FieldIndex] = sReplacedValue;
                }

                return true;
            }
            finally
            {
                this.NotifyingInputValueItems.Pop();
            }
        }

        /// <summary>
        /// テーブル変換が「直接変換」であるField項目に対して、テーブル変換処理を行います。
        /// </summary>
        /// <param name="PresetFieldSettings">プリセットフィールド設定情報</param>
        /// <param name="PresetInputValues">プリセットの入力値</param>
        /// <param name="InputItem">Input要素</param>
        /// <param name="EmptyOnUnmatch">変換できなかった場合に空文字を設定するか</param>
        /// <returns>成功したか</returns>
        public bool SetDirectTableConvertedValue(FieldSettings PresetFieldSettings, ArrayOfString PresetInputValues, Input InputItem, bool EmptyOnUnmatch)
        {
            // Same as the page version, but it works on the flat preset array. The value's
            // position comes from GetInputValueIndex for the item's object ID, for both the read
            // and the write.
            if (InputItem.IsDirectTable == false)
            {
                return false;
            }

            MLEdit oEdit = new MLEdit(Manager.File.CodePageName);

            string sInputValue = PresetInputValues[PresetFieldSettings.FieldInformations.GetInputValueIndex(InputItem.ObjectID)];

            string sTableConvertedText;
            // The lookup gets the preset settings and values, so the conversion can depend on
            // other fields of the same record.
            if (GetTableConvertText(oEdit, sInputValue, InputItem, Manager.File.FilePath, Manager.File.MLFile, PresetFieldSettings, PresetInputValues, false, out sTableConvertedText) != Table.EnumSearchResult.Match)
            {
                if (!EmptyOnUnmatch)
                {
                    return false;
                }

                sTableConvertedText = string.Empty;
            }

            // The push and pop bracket only the write, as in the page version, and the finally
            // block keeps the stack balanced.
            try
            {
                this.NotifyingInputValueItems.Push(new NotifyingInfo(InputItem.ObjectID, EnumNotifyingTargetType.InputValue));

                string sReplacedValue = oEdit.MLEncoding.LeftB(sTableConvertedText, InputItem.InputLength);

                PresetInputValues[PresetFieldSettings.FieldInformations.GetInputValueIndex(InputItem.ObjectID)] = sReplacedValue;

                return true;
            }
            finally
            {
                this.NotifyingInputValueItems.Pop();
            }
        }

        #endregion

        #region Notifying Input Value

        /// <summary>
        /// 指定入力項目の入力値が変更されたとき、指定ページで入力値変更通知が必要な要素に変更を通知します。
        /// </summary>
        /// <param name="Page">PageInfo</param>
        /// <param name="FieldInfos">Fieldの定義情報</param>
        /// <param name="SourceInputItem">通知元のInput要素</param>
        /// <param name="SourceRowIndex">通知元のInputの行インデックス</param>
        /// <param name="IsNofityToView">画面への通知を行う場合true</param>
        public void NotifyInputValueChanging(PageInfo Page, SortedList<string, FieldInfo> FieldInfos, Input SourceInputItem, int SourceRowIndex, bool IsNofityToView)
        {
            // Each dependent registered on the source item is visited in turn. Entries that
            // IsNotifyingInputValue reports as already in progress are skipped, which stops
            // circular chains of conversions.
            foreach (KeyValuePair<int, NotifyingInfo> oNotifyingInfo in SourceInputItem.InputValueNotifiedItems)
            {
                // Check current objectID
                if (IsNotifyingInputValue(oNotifyingInfo.Value))
                    continue;

                // The entry is pushed before processing, and the finally block pops it on every
                // path, including the continue statements inside the try.
                this.NotifyingInputValueItems.Push(oNotifyingInfo.Value);

                try
                {
                    // TargetのObjectIDから対象の入力項目の定義情報を取得
                    Input oItem;
                    // Target IDs with no Input item are skipped, and the finally block still pops
                    // their entry.
                    if (!this.GetInputItem(oNotifyingInfo.Value.TargetObjectID, out oItem))
                        continue;

                    #region Table Variable
                    // InputValue targets are reconverted only if they are direct-table items with
                    // IsConverKey true.
                    if (oNotifyingInfo.Value.TargetType == EnumNotifyingTargetType.InputValue)
                    {
                        // 対象の定義情報が変更検知対象かどうか
                        if (oItem.IsDirectTable == false)
                            continue;

                        if (oItem.TableDisplaySettings.IsConverKey == false)
                            continue;

                        // EmptyOnUnmatch is true here, so a failed lookup clears the target. The
                        // target then notifies its own dependents on the same row index, with the
                        // view flag passed down.
                        SetDirectTableConvertedValue(Page, FieldInfos, oItem, SourceRowIndex, true);
                        NotifyInputValueChanging(Page, FieldInfos, oItem, SourceRowIndex, IsNofityToView);

                        // 画面表示を更新
                        if (IsNofityToView)
                        {
                            // Refresh Text.
                            if (!oItem.IsRow)
                            {
                                RefreshHeaderInputField(oItem);
                            }
                            else
                            {
                                // Before a row field is refreshed on screen, a null row slot is
                                // replaced with an initial item.
                                if (Page.RowValues[SourceRowIndex] == null)
                                {
                                    AddInitialRowValueItem(Page, FieldInfos, SourceRowIndex);
                                }
                                RefreshRowInputField(SourceRowIndex, oItem);
                            }
                        }
                    }
                    #endregion
                    #region Editable Text Variable
                    else if (oNotifyingInfo.Value.TargetType == EnumNotifyingTargetType.EditDisplay && IsNofityToView)
                    {
                        // EditDisplay targets change no values and are refreshed only when the
                        // view is notified. Both header cases call the same refresh.
                        if (!oItem.IsRow)
                        {
                            if (oItem.IsInsideEditDisplayFiled)
                            {
                                RefreshHeaderInputEditField(oItem);
                            }
                            else if (oItem.IsEditDisplayFiled)
                            {
                                RefreshHeaderInputEditField(oItem);
                            }
                        }
                        else
                        {
                            if (Page.RowValues[SourceRowIndex] == null)
                            {
                                AddInitialRowValueItem(Page, FieldInfos, SourceRowIndex);
                            }
                            RefreshRowInputEditField(SourceRowIndex, oItem);
                        }
                    }
                    #endregion
                }
                finally
                {
                    this.NotifyingInputValueItems.Pop();
                }
            }
        }

        #endregion
    }
}
