/*
 * Edits the SELECT statement used as a data import source, validates it, and can run it once
 * against the configured ODBC data source so the user can preview up to three result rows. The
 * constructor builds one unbound preview column per edit field item and sets a SetSQLParam as
 * DataContext. The Test and OK commands then share the same two checks: ChkSQLCommand, then
 * CreateExtractionItem, which turns @S'n' / @D'n' markers in the SQL into ExtractionItem
 * positions. Test asks for condition values when markers exist, substitutes them, runs the query
 * inside a transaction it rolls back if rows were affected, and keeps the result in m_oTestData.
 * The grid's unbound-data handler reads that DataSet.
 */
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;
using System;
using System.Data;
using System.Data.Odbc;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    /// <summary>
    /// データ取込元SQL設定ダイアログ
    /// </summary>
    public partial class SetSQL : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {
        #region コマンド

        /// <summary>
        /// アイテムリスト表示コマンド
        /// </summary>
        public static RoutedCommand ShowListCommand = new RoutedCommand();

        /// <summary>
        /// 確認用クエリー実行コマンド
        /// </summary>
        public static RoutedCommand TestCommand = new RoutedCommand();

        /// <summary>
        /// OKボタン押下
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();

        #endregion

        #region メンバー変数

        /// <summary>
        /// ODBC設定
        /// </summary>
        private OdbcSettings m_oSettings;

        /// <summary>
        /// 編集アイテムリスト
        /// </summary>
        private ArrayOfEditFieldItem m_oFieldItems;

        /// <summary>
        /// 編集アイテム条件リスト
        /// </summary>
        private ArrayOfEditConditionItem m_oConditionItems;

        /// <summary>
        /// SQLコマンド初期値
        /// </summary>
        private string m_sSqlCommadOriginal;

        /// <summary>
        /// 確認用クエリー実行時の結果データ
        /// </summary>
        private DataSet m_oTestData;
        /// <summary>
        /// カスタマイズSQLメッセージ表示
        /// </summary>
        private bool m_bIsShowPromptCustomizedSQL;
        #endregion

        #region 依存関係プロパティ

        /// <summary>
        /// データソース名
        /// </summary>
        private static readonly DependencyProperty DataSourceNameProperty =
           DependencyProperty.Register("DataSourceName",
                                       typeof(string),
                                       typeof(SetSQL),
                                       new PropertyMetadata(string.Empty));

        #endregion

        #region 定数

        /// <summary>
        /// 内部使用の定数
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソースキー
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// ウィンドウタイトル
                /// </summary>
                public struct Window
                {
                    /// <summary>
                    /// 画面タイトル
                    /// </summary>
                    public const string Title = "Window.Title";
                }

                /// <summary>
                /// メッセージボックステキスト
                /// </summary>
                public struct MessageBoxText
                {
                    /// <summary>
                    /// SQLコマンドエラーメッセージ
                    /// </summary>
                    public const string W_SQLError = "MessageBoxText.W_SQLError";
                    /// <summary>
                    /// カスタマイズされたＳＱＬメッセージ
                    /// </summary>
                    public const string W_IsCustomizedSQL = "MessageBoxText.W_IsCustomizedSQL";
                    /// <summary>
                    /// 抽出アイテムエラーメッセージ
                    /// </summary>
                    public const string W_ExtractionError = "MessageBoxText.W_ExtractionError";
                    /// <summary>
                    /// 確認用クエリー実行失敗
                    /// </summary>
                    public const string W_TestFailed = "MessageBoxText.W_TestFailed";
                }
            }
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// データ
        /// </summary>
        private SetSQLParam MyData
        {
            // Returns null until the constructor assigns DataContext, and also if DataContext is
            // later replaced by another type; handlers that read MyData assume the constructor has
            // finished.
            get { return DataContext as SetSQLParam; }
        }

        /// <summary>
        /// データソース名
        /// </summary>
        private string DataSourceName
        {
            // The dependency property is registered privately with an empty-string default, so
            // this stays empty when no data source is configured.
            get { return GetValue(DataSourceNameProperty) as string; }
            set { SetValue(DataSourceNameProperty, value); }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oSettings">ODBC設定</param>
        /// <param name="oFieldItems">編集アイテムリスト</param>
        /// <param name="oConditionItems">編集条件アイテムリスト</param>
        /// <param name="sSqlCommadOriginal">SQLコマンド元値</param>
        public SetSQL(OdbcSettings oSettings, ArrayOfEditFieldItem oFieldItems, ArrayOfEditConditionItem oConditionItems, string sSqlCommadOriginal)
        {
            InitializeComponent();

            m_oSettings = oSettings;
            m_oFieldItems = oFieldItems;
            m_oConditionItems = oConditionItems;
            m_sSqlCommadOriginal = sSqlCommadOriginal;
            Title = GetString(Const.ResourceKeys.Window.Title);

            // The display name is resolved only when a data source is set; the connection string
            // is built from the same three settings that the test query uses.
            if (!string.IsNullOrEmpty(oSettings.DataSource))
            {
                DataSourceName = LibOdbc.GetDataSourceName(LibOdbc.CreateConnectionString(oSettings.DataSource, oSettings.UserName, oSettings.Password));
            }

            // Columns are created in Number order over a sorted copy, and the item list grid shows
            // that same copy, so both grids list items in one order.
            List<EditFieldItem> oItems = m_oFieldItems.OrderBy(oItem => oItem.Number).ToList();
            grdCtrlList.ItemsSource = oItems;
            int Index = 0;
            foreach (EditFieldItem oItem in oItems)
            {
                Index = Index + 1;
                // Names are 1-based positions in the sorted list, not item numbers: the third item
                // in Number order gets colCustomData3 whatever its Number is. The cell value is
                // found through Tag, not through this name.
                string sColumnName = string.Format("colCustomData{0}", Index.ToString());
                MlGridColumn oColumn = new MlGridColumn()
                {
                    Name = sColumnName,
                    FieldName = sColumnName,
                    Header = oItem.ItemName,
                    AllowEditing = DevExpress.Utils.DefaultBoolean.False,
                    UnboundType = DevExpress.Data.UnboundColumnType.String,
                    Tag = oItem
                };
                grdCtrlTestResult.Columns.Add(oColumn);
            };
            // Three placeholder rows give the preview grid three fixed rows before any query runs.
            // Each cell is filled by grdCtrlTestResult_CustomUnboundColumnData using the row's
            // list index, which matches the 3 passed to GetRowsDistinctColumns.
            grdCtrlTestResult.ItemsSource = new List<object>() { null, null, null };

            // From here on MyData is non-null; it must come after the grid setup only in that
            // nothing above reads MyData.
            DataContext = new SetSQLParam(oSettings);

            // The item list's float group starts closed; ShowListCommandExecuted docks the list
            // back into it on demand.
            dxdLayoutManager.DockController.Close(dxdFloatGroup);
        }

        #endregion

        #region メソッド

        /// <summary>
        /// SQLコマンドチェック
        /// </summary>
        /// <returns>True:OK False:NG</returns>
        private bool ChkSQLCommand()
        {
            // The statement must have at least 6 characters and begin with SELECT in any letter
            // case; leading whitespace fails the check, for example " SELECT a FROM t" is rejected
            // because its first six characters are " SELEC".
            if (string.IsNullOrEmpty(MyData.SqlCommand) || MyData.SqlCommand.Length < 6 || MyData.SqlCommand.Substring(0, 6).ToUpper() != "SELECT")
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SQLError), MessageBoxButton.OK);
                return false;
            }
            // The customized-SQL warning is shown only once after each edit that leaves the text
            // different from the original; txtSQL_SourceUpdated re-arms the flag.
            if (MyData.IsManual == true && m_bIsShowPromptCustomizedSQL == true)
            {
                MessageBoxResult oResult = MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_IsCustomizedSQL), MessageBoxButton.OKCancel);
                // The flag is cleared before the answer is checked, so after Cancel a second Test
                // or OK press goes through without the prompt unless the text is edited again.
                m_bIsShowPromptCustomizedSQL = false;
                if (oResult == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 抽出アイテム情報を作成
        /// </summary>
        /// <param name="oExtractionItems">抽出アイテム情報</param>
        /// <returns>True:OK False:NG</returns>
        private bool CreateExtractionItem(out ArrayOfExtractionItem oExtractionItems)
        {
            // On a false return the out list still holds the items parsed before the error;
            // callers return without using it.
            oExtractionItems = new ArrayOfExtractionItem();
            int StartIndex = 0;
            EnumOdbcFieldType eOdbcFieldType = EnumOdbcFieldType.Char;
            while (true)
            {
                // Each pass searches from StartIndex for both marker kinds and takes the one that
                // comes first; @S' yields a Char item and @D' a Numeric item. The loop ends when
                // neither marker remains after StartIndex.
                int iCharPos = MyData.SqlCommand.IndexOf("@S'", StartIndex);
                int iNumericPos = MyData.SqlCommand.IndexOf("@D'", StartIndex);
                int iEndPos = 0;
                if (iCharPos == -1 && iNumericPos == -1)
                {
                    break;
                }
                else if (iCharPos == -1)
                {
                    iEndPos = iNumericPos;
                    eOdbcFieldType = EnumOdbcFieldType.Numeric;
                }
                else if (iNumericPos == -1)
                {
                    iEndPos = iCharPos;
                    eOdbcFieldType = EnumOdbcFieldType.Char;
                }
                else if (iCharPos < iNumericPos)
                {
                    iEndPos = iCharPos;
                    eOdbcFieldType = EnumOdbcFieldType.Char;
                }
                else
                {
                    iEndPos = iNumericPos;
                    eOdbcFieldType = EnumOdbcFieldType.Numeric;
                }
                // Takes the text after the three-character marker and reads up to the next single
                // quote. A marker with no closing quote fails the whole parse.
                string s = MyData.SqlCommand.Substring(iEndPos + 3);
                int iEndQuotePos = s.IndexOf("'");
                if (iEndQuotePos == -1)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ExtractionError), MessageBoxButton.OK);
                    return false;
                }
                s = s.Substring(0, iEndQuotePos);
                int iSelectionNo;
                // The text between the quotes must parse to an item number. A nonzero return from
                // TryParse or the -1 fallback value is treated as invalid, so -1 itself can never
                // be used as a number.
                if (LibString.TryParse(s, -1, out iSelectionNo) != 0 || iSelectionNo == -1)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ExtractionError), MessageBoxButton.OK);
                    return false;
                }
                // The number is looked up among the edit field items. Unknown numbers and row-flag
                // items cannot act as extraction conditions.
                EditFieldItem oEditFieldItem = m_oFieldItems.GetItem(iSelectionNo);
                // 見つからなかった場合,または行フラグアイテムはエラー
                if (oEditFieldItem == null || oEditFieldItem.IsRow == true)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_ExtractionError), MessageBoxButton.OK);
                    return false;
                }
                // StartPos is the index of '@' and EndPos is one past the closing quote. For
                // "SELECT * FROM T WHERE A=@S'12'", '@' is at 24, the quote after "12" is at
                // offset 2 in s, so EndPos = 24+3+2+1 = 30 and the span covers "@S'12'". Items are
                // added in text order.
                oExtractionItems.Add(new ExtractionItem() { ObjectID = oEditFieldItem.ObjectID, FieldType = eOdbcFieldType, StartPos = iEndPos, EndPos = iEndPos + 3 + iEndQuotePos + 1 });
                // Resuming after the closing quote keeps the same marker from being found again
                // and keeps the item list in ascending position order.
                StartIndex = iEndPos + 3 + iEndQuotePos + 1;
            }
            return true;
        }

        #endregion

        #region イベントハンドラ

        #region ウィンドウ

        /// <summary>
        /// ウィンドウLoaded
        /// </summary>
        /// <param name="sender">this</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts initial keyboard focus on the item list button.
            this.btnItemList.Focus();
        }

        /// <summary>
        /// ウィンドウUnloaded
        /// </summary>
        /// <param name="sender">this</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ThemedWindowBase_Unloaded(object sender, RoutedEventArgs e)
        {
            // Releases the last preview result when the window goes away; it may be null if no
            // test ran or the last test failed.
            if (m_oTestData != null)
            {
                m_oTestData.Dispose();
            }
        }

        #endregion

        #region データソース

        /// <summary>
        /// データ更新（SQL文）
        /// </summary>
        /// <param name="sender">txtSQL</param>
        /// <param name="e">DataTransferEventArgs</param>
        private void txtSQL_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Any difference from the original command marks the SQL as manually customized and
            // arms the one-time warning in ChkSQLCommand.
            if (MyData.SqlCommand != m_sSqlCommadOriginal)
            {
                MyData.IsManual = true;
                m_bIsShowPromptCustomizedSQL = true;
                return;
            }
            // Editing the text back to exactly the original string clears the manual mark and the
            // pending warning.
            MyData.IsManual = false;
            m_bIsShowPromptCustomizedSQL = false;
        }

        #endregion

        #region アイテムリスト

        /// <summary>
        /// GridアイテムリストLoaded
        /// </summary>
        /// <param name="sender">grdCtrlList</param>
        /// <param name="e">RoutedEventArgs</param>
        private void grdCtrlList_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// ドッキングヒント表示時
        /// </summary>
        /// <param name="sender">dxdLayoutManager</param>
        /// <param name="e">ShowingDockHintsEventArgs</param>
        private void dxdLayoutManager_ShowingDockHints(object sender, DevExpress.Xpf.Docking.Base.ShowingDockHintsEventArgs e)
        {
            // アイテムリストのドラッグ時はヒントを表示しない
            if (object.Equals(e.DraggingSource, dxdItemList))
            {
                // Dock hints are suppressed only while the item list pane is dragged; other panes
                // keep normal hints.
                e.HideAll();
                return;
            }
        }

        #endregion

        #region コマンド

        /// <summary>
        /// アイテムリスト表示コマンド実行時
        /// </summary>
        /// <param name="sender">btnItemList</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void ShowListCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Does nothing if the list pane is already open.
            if (dxdItemList.IsClosed)
            {
                // The float group is re-added to FloatGroups only when there are no auto-hide
                // groups, before the list is docked into it.
                if (dxdLayoutManager.AutoHideGroups.Count == 0)
                {
                    dxdLayoutManager.FloatGroups.Add(dxdFloatGroup);
                }
                // Docks the list into the float group with Fill, then sizes its columns to the
                // content.
                dxdLayoutManager.DockController.Dock(dxdItemList, dxdFloatGroup, DevExpress.Xpf.Layout.Core.DockType.Fill);
                grdViewList.BestFitColumns();
            }
        }

        /// <summary>
        /// アイテムリスト表示コマンド実行可能か
        /// </summary>
        /// <param name="sender">btnItemList</param>
        /// <param name="e">CanExecuteRoutedEventArgs</param>
        private void ShowListCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is enabled in every state, so the button stays active while the list is
            // open; Executed then has no effect.
            e.CanExecute = true;
            if (IsLoaded == true && !dxdItemList.IsClosed)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// 確認用クエリー実行コマンド実行時
        /// </summary>
        /// <param name="sender">btnTest</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void TestCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The early returns below still pass through the finally block, so the preview grid is
            // refreshed even when validation fails or the condition dialog is cancelled.
            try
            {
                // 確認用クエリー実行する前に、SQLチェックが必要
                if (ChkSQLCommand() == false)
                {
                    return;
                }

                // 抽出コマンドにて、抽出アイテムを作成すること
                ArrayOfExtractionItem oExtractionItems;
                if (CreateExtractionItem(out oExtractionItems) == false)
                {
                    return;
                }

                // Without extraction markers the SQL is executed exactly as typed.
                string sContents = MyData.SqlCommand;

                if (oExtractionItems.Count > 0)
                {
                    // 抽出条件項目が存在する場合、ユーザに抽出条件値を入力をさせる
                    SetExtractionConditionValueParam oSetExtractionConditionValueParam = SetExtractionConditionValueParam.Create(oExtractionItems, m_oFieldItems);
                    // The condition dialog is shown only when Create yields edit field items;
                    // otherwise the markers stay in the SQL text unchanged.
                    if (oSetExtractionConditionValueParam.EditFieldItems.Count > 0)
                    {
                        SetExtractionConditionValue oSetExtractionConditionValue = new SetExtractionConditionValue(oSetExtractionConditionValueParam);
                        if (oSetExtractionConditionValue.ShowDialog() == EnumResult.OK && oSetExtractionConditionValue.DataContext is SetExtractionConditionValueParam)
                        {
                            oSetExtractionConditionValueParam = oSetExtractionConditionValue.DataContext as SetExtractionConditionValueParam;
                            // EditFiledItem中の抽出条件が含まれているものをかき集める
                            var oExtractionConditionItems = new SortedList<string, string>();
                            // Values are keyed by ObjectID in a SortedList. A duplicate ObjectID
                            // makes Add throw, and the outer catch reports it as a failed test.
                            foreach (EditFieldItem oEditFieldItem in oSetExtractionConditionValueParam.EditFieldItems)
                            {
                                oExtractionConditionItems.Add(oEditFieldItem.ObjectID, oEditFieldItem.ConditionValue);
                            }
                            // The markers in the SQL are replaced using the positions from
                            // CreateExtractionItem and the entered values keyed by ObjectID.
                            sContents = Library.CreateInputDataSQL(sContents, oExtractionItems, oExtractionConditionItems);
                        }
                        else
                        {
                            // 抽出条件値の入力が中止された場合
                            return;
                        }
                    }
                }

                // The previous result is disposed before each run, so the preview only ever shows
                // the latest query.
                if (m_oTestData != null)
                {
                    m_oTestData.Dispose();
                }
                m_oTestData = new DataSet();
                using (OdbcConnection oOdbcConnection = new OdbcConnection(LibOdbc.CreateConnectionString(m_oSettings.DataSource, m_oSettings.UserName, m_oSettings.Password)))
                {
                    // IsRollback records whether the work should be undone; the finally block
                    // below acts on it only when a transaction was actually started.
                    System.Data.Odbc.OdbcTransaction oOdbcTransaction = null;
                    bool IsRollback = false;
                    try
                    {
                        OdbcCommand oOdbcCommand = new OdbcCommand(sContents, oOdbcConnection);
                        oOdbcConnection.Open();
                        try
                        {
                            // A driver that cannot start a transaction makes BeginTransaction
                            // throw; the empty catch lets the query run without one, and then
                            // nothing can be rolled back.
                            oOdbcTransaction = oOdbcConnection.BeginTransaction();
                            oOdbcCommand.Transaction = oOdbcTransaction;
                        }
                        catch { }
                        // Reads through the reader with sequential access; at most 3 rows are
                        // taken into a table named after the configured TableName, which the
                        // unbound-data handler looks up by that name.
                        System.Data.Odbc.OdbcDataReader oReader = oOdbcCommand.ExecuteReader(CommandBehavior.SequentialAccess);
                        DataTable oDataTable = LibOdbc.GetRowsDistinctColumns(oReader, m_oSettings.TableName, 3);
                        m_oTestData.Tables.Add(oDataTable);
                        // RecordsAffected is -1 for a plain SELECT; any other value means the
                        // statement changed data, so the transaction is rolled back to keep the
                        // preview free of side effects.
                        if (oReader.RecordsAffected != -1)
                        {
                            IsRollback = true;
                        }
                        oReader.Close();
                    }
                    catch
                    {
                        // A failure during execution also rolls back; the rethrow sends the error
                        // to the outer catch for the message.
                        IsRollback = true;
                        throw;
                    }
                    finally
                    {
                        if (IsRollback == true && oOdbcTransaction != null)
                        {
                            oOdbcTransaction.Rollback();
                        }
                    }
                }
            }
            catch (Exception oException)
            {
                // Clearing the result makes every preview cell render empty after a failure; the
                // message includes the exception text.
                m_oTestData = null;
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_TestFailed, oException.Message), MessageBoxButton.OK);
            }
            finally
            {
                // Re-queries the unbound cells so the grid shows the new result, or blanks after a
                // failure.
                grdCtrlTestResult.RefreshData();
            }
        }

        /// <summary>
        /// 確認用クエリー実行コマンド実行可能か
        /// </summary>
        /// <param name="sender">btnTest</param>
        /// <param name="e">CanExecuteRoutedEventArgs</param>
        private void TestCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Test is available only once the window has loaded.
            e.CanExecute = false;
            if (IsLoaded == true)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// OKコマンド実行時
        /// </summary>
        /// <param name="sender">btnOk</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // OKボタンを押下する前に、データ取込元設定のＳＱＬコマンド文法をチェックする必要がある
            if (ChkSQLCommand() == false)
            {
                return;
            }

            // ＳＱＬコマンド文から抽出コマンドを作成すること
            ArrayOfExtractionItem oExtractionItems;
            // OK applies the same validation and marker parsing as Test but never runs the query.
            if (CreateExtractionItem(out oExtractionItems) == false)
            {
                return;
            }
            // OKボタン、設定を記録する必要がある
            MyData.ExtractionItems = oExtractionItems;
            // The parsed extraction items are stored on the DataContext before the dialog closes
            // with a true result, for the caller to read.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// OKコマンド実行可能か
        /// </summary>
        /// <param name="sender">btnOk</param>
        /// <param name="e">CanExecuteRoutedEventArgs</param>
        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // OK is available only once the window has loaded.
            e.CanExecute = false;
            if (IsLoaded == true)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// ヘルプボタンクリック
        /// </summary>
        /// <param name="sender">btnHelp</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Failures while opening help are passed to HandleException instead of escaping
                // the click handler.
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception oException)
            {
                HandleException(oException, true);
            }
        }

        #endregion

        #region 確認

        /// <summary>
        /// Grid確認計Loaded
        /// </summary>
        /// <param name="sender">grdCtrlTestResult</param>
        /// <param name="e">RoutedEventArgs</param>
        private void grdCtrlTestResult_Loaded(object sender, RoutedEventArgs e)
        {
            // Fits columns to their header text, since the preview rows are still empty when the
            // grid loads.
            grdViewTestResult.BestFitColumns();
        }

        /// <summary>
        /// Grid確認テーブルセル新建時
        /// </summary>
        /// <param name="sender">grdCtrlTestResult</param>
        /// <param name="e">GridColumnDataEventArgs</param>
        private void grdCtrlTestResult_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column.Name == "colTestResultNumber" && e.IsGetData)
            {
                // The number column shows the 1-based visible position of the row, so it follows
                // sorting rather than list order.
                e.Value = grdCtrlTestResult.GetRowVisibleIndexByHandle(grdCtrlTestResult.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
                return;
            }
            else if (e.Column.Tag is EditFieldItem && e.IsGetData)
            {
                EditFieldItem oEditFieldItem = e.Column.Tag as EditFieldItem;
                // A cell is filled only when a result exists, the configured table is in it, the
                // table has a row at this index and contains the item's FieldName column;
                // otherwise the cell stays empty, for example rows 2 and 3 when the query returned
                // one row.
                if (m_oTestData != null && m_oSettings != null &&
                    !string.IsNullOrEmpty(m_oSettings.TableName) &&
                    !string.IsNullOrEmpty(oEditFieldItem.FieldName) &&
                    m_oTestData.Tables.Contains(m_oSettings.TableName) &&
                    m_oTestData.Tables[m_oSettings.TableName].Rows.Count > e.ListSourceRowIndex &&
                    m_oTestData.Tables[m_oSettings.TableName].Columns.Contains(oEditFieldItem.FieldName))
                {
                    // Reads the raw value by the item's FieldName, not by the generated column
                    // name.
                    e.Value = m_oTestData.Tables[m_oSettings.TableName].Rows[e.ListSourceRowIndex][oEditFieldItem.FieldName];
                }
            }
        }

        #endregion

        #endregion
    }
}
