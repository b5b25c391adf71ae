/*
 * Code-behind for the ODBC settings dialog. It edits the OdbcSettings object set as DataContext,
 * reached through MyData, using three grids: field mappings, search conditions and sort
 * conditions. It uses LibOdbc to connect and to list tables and columns. The constructor copies
 * the stored field, condition and sort lists into editable collections; the condition and sort
 * lists each keep one null entry at the end as the grid's new-entry row. IsConnect becomes true
 * only after a connection succeeds, and it gates the SQL preview, OK and every list-editing
 * command. OK checks the edits and writes them back into MyData; unless the SQL was edited by
 * hand, it then regenerates the SQL text, whose @S/@D placeholders refer to field numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using System.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    /// <summary>
    /// ODBC設定ダイアログ
    /// </summary>
    public partial class SetODBC : ThemedWindowBase
    {
        #region Private定数
        /// <summary>
        /// Row limits and resource-key strings used only inside this dialog; each key is passed to
        /// GetString to fetch the localized text shown in titles and message boxes.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 検索条件の最大数
            /// </summary>
            public const int MaxConditionItem = 100;

            /// <summary>
            /// ソート条件の最大数
            /// </summary>
            public const int MaxSortItem = 100;

            #region Resource Key
            /// <summary>
            /// The nested structs only group the keys by the part of the dialog that uses them;
            /// they hold no data of their own.
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// Texts for the column/row flag of a field mapping. GetStringIsRowContent returns
                /// them, and its output is also the sort key for the IsRow column, so that column's
                /// sort order follows these localized strings.
                /// </summary>
                public struct IsRowString
                {
                    public const string Header = "IsRowString.Header";
                    public const string Row = "IsRowString.Row";
                }

                public struct Window
                {
                    public const string Title = "Window.Title";
                }

                public struct ItemName
                {
                    public const string TableName = "ItemName.TableName";
                }

                /// <summary>
                /// The prefix of each key matches the MessageBoxBase method it is shown with: Q_
                /// with a question box, I_ with an information box, E_ with an error box and W_
                /// with a warning box.
                /// </summary>
                public struct MessageBoxText
                {
                    public const string Q_NewConnection = "MessageBoxText.Q_NewConnection";

                    public const string I_SQLManualOrAuto = "MessageBoxText.I_SQLMaualOrAuto";

                    public const string E_OdbcDriver = "MessageBoxText.E_OdbcDriver";

                    /// <summary>
                    /// Passed to GetString together with the error text from LibOdbc.CanConnect, so
                    /// the warning can include the driver's own message.
                    /// </summary>
                    public const string W_ConnetFailed = "MessageBoxText.W_ConnetFailed";

                    public const string W_DataSourceNoSelect = "MessageBoxText.W_DataSourceNoSelect";

                    public const string Q_TableNameManualInput = "MessageBoxText.Q_TableNameManualInput";

                    public const string W_NotConnect = "MessageBoxText.W_NotConnect";

                    public const string W_TableNoSelect = "MessageBoxText.W_TableNoSelect";

                    public const string W_FieldNoSelect = "MessageBoxText.W_FieldNoSelect";

                    public const string W_FieldNameEmpty = "MessageBoxText.W_FieldNameEmpty";

                    public const string W_InputItemInValid = "MessageBoxText.W_InputItemInValid";

                    public const string W_FieldNameEmptySort = "MessageBoxText.W_FieldNameEmptySort";

                    public const string W_AutoReadItemInValid = "MessageBoxText.W_AutoReadItemInValid";

                    //QuoteTextがnullの場合のチェック
                    public const string W_QuoteText = "MessageBoxText.W_QuoteTextEmpty";

                }
            }

            #endregion

        }
        #endregion

        #region Private列挙型
        /// <summary>
        /// 項目設定リストのソートキー
        /// </summary>
        private enum EnumFieldListSortKey
        {
            /// <summary>
            /// NO.
            /// </summary>
            Number,

            /// <summary>
            /// 検索対象
            /// </summary>
            IsExtract,

            /// <summary>
            /// 列/行
            /// </summary>
            IsRow,

            /// <summary>
            /// データ名
            /// </summary>
            ItemName,

            /// <summary>
            /// 項目名
            /// </summary>
            FieldName,
        }
        #endregion

        #region Privateフィールド

        private ArrayOfEditFieldItem m_oFieldItems = null;

        /// <summary>
        /// Editable search conditions, bound to grdCtrlExtract. A single trailing null stands for
        /// the grid's new-entry row (shown with '*'), and every loop here that reads the list skips
        /// it.
        /// </summary>
        private ArrayOfEditConditionItem m_oConditionItems = null;

        /// <summary>
        /// Editable sort conditions, bound to grdCtrlSort. It uses the same trailing-null
        /// convention as m_oConditionItems.
        /// </summary>
        private ArrayOfEditSortItem m_oSortItems = null;

        #endregion

        /***************************************************************************
        * ウィンドウコマンド
        ***************************************************************************/
        #region コマンド

        /// <summary>
        /// 接続コマンド
        /// </summary>
        public static RoutedCommand ConnectCommand = new RoutedCommand();

        /// <summary>
        /// SQL表示コマンド
        /// </summary>
        public static RoutedCommand ShowSqlCommand = new RoutedCommand();

        /// <summary>
        /// 追加コマンド
        /// </summary>
        public static RoutedCommand AddCommand = new RoutedCommand();

        /// <summary>
        /// 削除コマンド
        /// </summary>
        public static RoutedCommand DeleteCommand = new RoutedCommand();

        /// <summary>
        /// 上へ移動コマンド
        /// </summary>
        public static RoutedCommand MoveUpCommand = new RoutedCommand();

        /// <summary>
        /// 下へ移動コマンド
        /// </summary>
        public static RoutedCommand MoveDownCommand = new RoutedCommand();

        /// <summary>
        /// 追加コマンド（ソート用）
        /// </summary>
        public static RoutedCommand Sort_AddCommand = new RoutedCommand();

        /// <summary>
        /// 削除コマンド（ソート用）
        /// </summary>
        public static RoutedCommand Sort_DeleteCommand = new RoutedCommand();

        /// <summary>
        /// 上へ移動コマンド（ソート用）
        /// </summary>
        public static RoutedCommand Sort_MoveUpCommand = new RoutedCommand();

        /// <summary>
        /// 下へ移動コマンド（ソート用）
        /// </summary>
        public static RoutedCommand Sort_MoveDownCommand = new RoutedCommand();

        /// <summary>
        /// OKコマンド
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();

        #endregion

        /***************************************************************************
        * ウィンドウ DependencyPropery
        ***************************************************************************/
        #region DependencyProperty

        #region IsConnect
        private static readonly DependencyProperty IsConnectProperty =
            DependencyProperty.Register(
                                        nameof(IsConnect),
                                        typeof(bool),
                                        typeof(SetODBC),
                                        new PropertyMetadata(false)
            );

        /// <summary>
        /// True only after ConnectCommandExecuted has listed tables and columns; ConnectFailed sets
        /// it back to false. Most CanExecute handlers, the OK checks and CreateAutoReadItems read
        /// it, so it gates editing and saving.
        /// </summary>
        private bool IsConnect
        {
            get { return (bool)GetValue(IsConnectProperty); }
            set { SetValue(IsConnectProperty, value); }
        }
        #endregion

        #region QuoteTextItems
        /// <summary>
        /// The metadata default list is one instance shared by every dialog. The constructor
        /// assigns a list of its own, so nothing is ever added to the shared default.
        /// </summary>
        private static readonly DependencyProperty QuoteTextItemsProperty =
            DependencyProperty.Register(
                                        nameof(QuoteTextItems),
                                        typeof(List<ComboBoxContent>),
                                        typeof(SetODBC),
                                        new PropertyMetadata(new List<ComboBoxContent>())
            );

        /// <summary>
        /// Choices for MyData.QuoteText, the quoting string passed to
        /// LibOdbc.ConvertFieldNameForQuery when column names are written into the SQL.
        /// </summary>
        private List<ComboBoxContent> QuoteTextItems
        {
            get { return GetValue(QuoteTextItemsProperty) as List<ComboBoxContent>; }
            set { SetValue(QuoteTextItemsProperty, value); }
        }

        #endregion

        #region TableNameItems
        /// <summary>
        /// Like the other list defaults, this instance is shared. CreateTableNames and
        /// ConnectFailed always assign a whole new value rather than adding to the current list.
        /// </summary>
        private static readonly DependencyProperty TableNameItemsProperty =
            DependencyProperty.Register(
                                        nameof(TableNameItems),
                                        typeof(List<string>),
                                        typeof(SetODBC),
                                        new PropertyMetadata(new List<string>())
            );

        /// <summary>
        /// Tables or sheets found in the data source. ConnectFailed sets it to null.
        /// CreateTableNames sets an empty list when listing fails or finds nothing, and
        /// ConnectCommandExecuted then offers manual table-name entry.
        /// </summary>
        private List<string> TableNameItems
        {
            get { return GetValue(TableNameItemsProperty) as List<string>; }
            set { SetValue(TableNameItemsProperty, value); }
        }
        #endregion

        #region DataSourceName
        /// <summary>
        /// Registered with an empty-string default, so the label bound to it shows nothing until a
        /// data source is known.
        /// </summary>
        private static readonly DependencyProperty DataSourceNameProperty =
            DependencyProperty.Register(
                                        nameof(DataSourceName),
                                        typeof(string),
                                        typeof(SetODBC),
                                        new PropertyMetadata(string.Empty)
            );

        /// <summary>
        /// Display name derived from a full connection string. It is set in the constructor when
        /// the settings already hold a data source, and again after a new driver has been chosen
        /// and tested.
        /// </summary>
        private string DataSourceName
        {
            get { return GetValue(DataSourceNameProperty) as string; }
            set { SetValue(DataSourceNameProperty, value); }
        }
        #endregion

        #region FieldItems
        /// <summary>
        /// Default list shared across instances; CreateFieldItems replaces it with a fresh list
        /// before adding any name.
        /// </summary>
        private static readonly DependencyProperty FieldItemsProperty =
            DependencyProperty.Register(
                                        nameof(FieldItems),
                                        typeof(List<string>),
                                        typeof(SetODBC),
                                        new PropertyMetadata(new List<string>())
            );

        /// <summary>
        /// Column names of MyData.TableName read by CreateFieldItems. The field, condition and sort
        /// grids hand this list to their field-name combo editors each time an editor opens, so a
        /// reconnect or table change is picked up on the next edit.
        /// </summary>
        private List<string> FieldItems
        {
            get { return GetValue(FieldItemsProperty) as List<string>; }
            set { SetValue(FieldItemsProperty, value); }
        }
        #endregion

        #region ConditionTypeItems
        /// <summary>
        /// Registered with no default value, so the property stays null until the constructor fills
        /// it.
        /// </summary>
        private static readonly DependencyProperty ConditionTypeItemsProperty =
            DependencyProperty.Register(
                                        nameof(ConditionTypeItems),
                                        typeof(List<ComboBoxEditItem>),
                                        typeof(SetODBC),
                                        new PropertyMetadata((PropertyChangedCallback)null)
            );

        /// <summary>
        /// Display items for the AND/OR choice, built from EnumOdbcConditionType; CreateSqlCommand
        /// joins WHERE terms with the chosen operator.
        /// </summary>
        private List<ComboBoxEditItem> ConditionTypeItems
        {
            get { return GetValue(ConditionTypeItemsProperty) as List<ComboBoxEditItem>; }
            set { SetValue(ConditionTypeItemsProperty, value); }
        }
        #endregion

        #region FieldTypeItems
        /// <summary>
        /// Registered without a default, so the property stays null until the constructor assigns
        /// it.
        /// </summary>
        private static readonly DependencyProperty FieldTypeItemsProperty =
            DependencyProperty.Register(
                                        nameof(FieldTypeItems),
                                        typeof(List<string>),
                                        typeof(SetODBC),
                                        new PropertyMetadata((PropertyChangedCallback)null)
            );

        /// <summary>
        /// Display strings of EnumOdbcFieldType. The unbound FieldType columns of the condition and
        /// sort grids convert between these strings and the enum values.
        /// </summary>
        private List<string> FieldTypeItems
        {
            get { return GetValue(FieldTypeItemsProperty) as List<string>; }
            set { SetValue(FieldTypeItemsProperty, value); }
        }
        #endregion

        #region CompareTypeItems
        /// <summary>
        /// Registered without a default value; the constructor fills it from
        /// EnumRelationalOperator.
        /// </summary>
        private static readonly DependencyProperty CompareTypeItemsProperty =
            DependencyProperty.Register(
                                        nameof(CompareTypeItems),
                                        typeof(List<string>),
                                        typeof(SetODBC),
                                        new PropertyMetadata((PropertyChangedCallback)null)
            );

        /// <summary>
        /// Display strings of EnumRelationalOperator; CreateSqlCommand turns the chosen operator
        /// into =, &gt;, &gt;=, &lt;, &lt;= or LIKE.
        /// </summary>
        private List<string> CompareTypeItems
        {
            get { return GetValue(CompareTypeItemsProperty) as List<string>; }
            set { SetValue(CompareTypeItemsProperty, value); }
        }
        #endregion

        #region CompareTargetItems
        /// <summary>
        /// Registered without a default value; the constructor fills it from EnumOdbcCompareTarget.
        /// </summary>
        private static readonly DependencyProperty CompareTargetItemsProperty =
            DependencyProperty.Register(
                                        nameof(CompareTargetItems),
                                        typeof(List<string>),
                                        typeof(SetODBC),
                                        new PropertyMetadata((PropertyChangedCallback)null)
            );

        /// <summary>
        /// Display strings of EnumOdbcCompareTarget. The chosen target decides whether the
        /// compare-data cell holds an input item or fixed text.
        /// </summary>
        private List<string> CompareTargetItems
        {
            get { return GetValue(CompareTargetItemsProperty) as List<string>; }
            set { SetValue(CompareTargetItemsProperty, value); }
        }
        #endregion

        #region InputNameItems
        /// <summary>
        /// Registered without a default value; the constructor fills it from the input objects.
        /// </summary>
        private static readonly DependencyProperty InputNameItemsProperty =
            DependencyProperty.Register(
                                        nameof(InputNameItems),
                                        typeof(List<ComboBoxContent>),
                                        typeof(SetODBC),
                                        new PropertyMetadata((PropertyChangedCallback)null)
            );

        /// <summary>
        /// Pairs of object ID and name for input objects, offered in the compare-data column. The
        /// set path of the unbound column reads GetValue() as the ObjectID and ToString() as the
        /// ItemName.
        /// </summary>
        private List<ComboBoxContent> InputNameItems
        {
            get { return GetValue(InputNameItemsProperty) as List<ComboBoxContent>; }
            set { SetValue(InputNameItemsProperty, value); }
        }
        #endregion

        #region CanAutoRead
        /// <summary>
        /// Defaults to false, so auto-read stays unavailable until CreateAutoReadItems finds a
        /// usable condition while connected.
        /// </summary>
        private static readonly DependencyProperty CanAutoReadProperty =
            DependencyProperty.Register(
                                        nameof(CanAutoRead),
                                        typeof(bool),
                                        typeof(SetODBC),
                                        new PropertyMetadata(false)
            );

        /// <summary>
        /// Recomputed by CreateAutoReadItems. OK clears MyData.IsAutoRead and AutoReadObjectID
        /// whenever this is false.
        /// </summary>
        private bool CanAutoRead
        {
            get { return (bool)GetValue(CanAutoReadProperty); }
            set { SetValue(CanAutoReadProperty, value); }
        }
        #endregion

        #region AutoReadItems
        /// <summary>
        /// Registered without a default value; CreateAutoReadItems assigns a new list each time it
        /// runs.
        /// </summary>
        private static readonly DependencyProperty AutoReadItemsProperty =
            DependencyProperty.Register(
                                        nameof(AutoReadItems),
                                        typeof(List<ComboBoxEditItem>),
                                        typeof(SetODBC),
                                        new PropertyMetadata((PropertyChangedCallback)null)
            );

        /// <summary>
        /// Input items that conditions compare against; the choices offered for the auto-read
        /// object.
        /// </summary>
        private List<ComboBoxEditItem> AutoReadItems
        {
            get { return GetValue(AutoReadItemsProperty) as List<ComboBoxEditItem>; }
            set { SetValue(AutoReadItemsProperty, value); }
        }
        #endregion

        #region SortOrderTypeStringItems
        /// <summary>
        /// The field is named SortOdrderTypeProperty but is registered under the name
        /// SortOrderTypeStringItems, and bindings use that registered name.
        /// </summary>
        private static readonly DependencyProperty SortOdrderTypeProperty =
            DependencyProperty.Register(
                                        nameof(SortOrderTypeStringItems),
                                        typeof(List<string>),
                                        typeof(SetODBC),
                                        new PropertyMetadata((PropertyChangedCallback)null)
            );

        /// <summary>
        /// Display strings of EnumSortOrderInput, given to the sort-order combo editor and
        /// converted back by grdCtrlSort_CustomUnboundColumnData.
        /// </summary>
        private List<string> SortOrderTypeStringItems
        {
            get { return GetValue(SortOdrderTypeProperty) as List<string>; }
            set { SetValue(SortOdrderTypeProperty, value); }
        }

        #endregion


        #region CanSort
        /// <summary>
        /// Defaults to false; the constructor sets it from the file format version of the file
        /// being edited.
        /// </summary>
        private static readonly DependencyProperty CanSortProperty =
            DependencyProperty.Register(
                                        nameof(CanSort),
                                        typeof(bool),
                                        typeof(SetODBC),
                                        new PropertyMetadata(false)
            );

        /// <summary>
        /// True when the file being edited is at least the format version that supports sorting.
        /// Sort items are still loaded, edited and saved by OK when it is false.
        /// </summary>
        private bool CanSort
        {
            get { return (bool)GetValue(CanSortProperty); }
            set { SetValue(CanSortProperty, value); }
        }
        #endregion

        #endregion

        /***************************************************************************
        * 画面遷移
        ***************************************************************************/
        #region コンストラクタ・デストラクタ

        public SetODBC(OdbcSettings oSettings, ArrayOfInputObject oInputObjects)
            : base()
        {
            // Must run first: every grid, column and tab referenced below is created by it.
            InitializeComponent();

            //縦幅の算出
            int dbScreenHeight = (int)( System.Windows.Forms.Screen.FromHandle( new System.Windows.Interop.WindowInteropHelper( Manager.App.MainWindow ).Handle ).WorkingArea.Height / DpiResolver.DpiScaling );
            //ダイアログの初期サイズ
            int dbWindowMaxHeihgt = 810;
            //スクリーンの高さが、初期値より小さい場合
            if ( dbWindowMaxHeihgt > dbScreenHeight )
            {
                // Caps the dialog at the DPI-adjusted working area of the main window's screen.
                // Example: a 1040-pixel working area at DpiScaling 1.5 gives 693, which replaces
                // the 810 default; at 1.25 it gives 832, so 810 stays.
                dbWindowMaxHeihgt = dbScreenHeight;
            }

            // Only MaxHeight is set; the actual height is still left to the window's layout.
            MaxHeight = dbWindowMaxHeihgt;

            //ウィンドウタイトル
            Title = GetString( Const.ResourceKeys.Window.Title );

            //設定内容
            DataContext = oSettings;

            // MyData reads DataContext, so this must come after that assignment. With a stored
            // data source only the display name is derived here; no connection is attempted, so
            // IsConnect stays false until the user runs Connect.
            if (!string.IsNullOrEmpty(MyData.DataSource))
            {
                //接続文字列
                string sConnectionString = LibOdbc.CreateConnectionString(
                                                                         MyData.DataSource,
                                                                         MyData.UserName,
                                                                         MyData.Password
                    );

                // The connection string is rebuilt from the stored data source, user and password
                // only to derive this name.
                DataSourceName = LibOdbc.GetDataSourceName(sConnectionString);
            }
            //入出力項目リスト
            m_oFieldItems = ArrayOfEditFieldItem.Create(oSettings.OdbcFields, oInputObjects);

            // Bound before UpdateIsExtract and UpdateSQLCommand run, both of which read
            // m_oFieldItems.
            grdCtrlField.ItemsSource = m_oFieldItems;

            //検索条件リスト
            m_oConditionItems = ArrayOfEditConditionItem.Create(oSettings.OdbcConditionItems, oInputObjects);

            // Adds the trailing null before the list is bound, so the grid opens with its
            // new-entry row.
            AddNullRowToConditionItems();

            // Bound after the null row exists, so the null row is the grid's last entry from the
            // start.
            grdCtrlExtract.ItemsSource = m_oConditionItems;

            //検索対象の更新
            UpdateIsExtract();

            //ソート条件リスト
            m_oSortItems = ArrayOfEditSortItem.Create(oSettings.OdbcSortItems, oInputObjects);

            // The sort list gets its new-entry row the same way, before binding.
            AddNullRowToSortItems();

            // Bound after its null row has been appended.
            grdCtrlSort.ItemsSource = m_oSortItems;


            // Decided by the format version of the file being edited, not by the connection.
            CanSort = Manager.File.IsMLFileVersionAtLeast(3, Common.App.EnumMLFileFormat.MLV6);

            // Enables or disables the sort tab header for that format version; the grid data
            // itself is still loaded either way.
            if (CanSort)
            {
                //[ソート順]設定する
                Manager.App.SetUIComponentEnabled(txtTabSortHeader, 3, Common.App.EnumMLFileFormat.MLV6);
            }
            else
            {
                //[ソート順] バージョンを超えるため、使用不可とする
                Manager.App.SetUIComponentDisabled(txtTabSortHeader, 3, Common.App.EnumMLFileFormat.MLV6);
            }

            // 検索条件の種類
            ConditionTypeItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumOdbcConditionType));

            // 項目種別
            FieldTypeItems = DisplayStringAttributeInput.CreateStringsForEnum(typeof(EnumOdbcFieldType));

            // 比較条件
            CompareTypeItems = DisplayStringAttributeInput.CreateStringsForEnum(typeof(EnumRelationalOperator));

            // 比較対象
            CompareTargetItems = DisplayStringAttributeInput.CreateStringsForEnum(typeof(EnumOdbcCompareTarget));

            // ソート順プロパティ
            SortOrderTypeStringItems = DisplayStringAttributeInput.CreateStringsForEnum(typeof(EnumSortOrderInput));

            // データ項目一覧
            InputNameItems = oInputObjects
                .Where(oObj => oObj.InputObjectType == InputSetting.EnumInputObjectType.Input && !oObj.IsRow)
                .OrderBy(oObj => oObj.InputOrder)
                .Select(oObj => new ComboBoxContent(oObj.ObjectID, oObj.Name))
                .ToList();

            // Two quoting choices: a double quote and an opening bracket. The Loaded handler fills
            // in the double quote when QuoteText is empty.
            QuoteTextItems = new List<ComboBoxContent>() { new ComboBoxContent("\"", "\""), new ComboBoxContent("[", "[") };

            // Renumbers the placeholders in the stored SQL to the current field numbers. It needs
            // m_oFieldItems, which is why it runs after the lists are built.
            UpdateSQLCommand();

            // IsConnect is still false here, so this fills AutoReadItems but leaves CanAutoRead
            // false.
            CreateAutoReadItems();
        }
        #endregion

        #region Private Property

        /// <summary>
        /// Every method here relies on the constructor having set DataContext to an OdbcSettings;
        /// it yields null for any other DataContext.
        /// </summary>
        private OdbcSettings MyData
        {
            get { return DataContext as OdbcSettings; }
        }

        #endregion

        #region Private Method

        /// <summary>
        /// 接続処理に失敗した場合の対応
        /// </summary>
        private void ConnectFailed()
        {
            // Cleared first so that CreateAutoReadItems below sees the disconnected state and
            // turns CanAutoRead off.
            IsConnect = false;

            // Null, unlike the empty list CreateTableNames produces, so the table selector is
            // emptied after a failed connect.
            TableNameItems = null;

            // Recomputes the auto-read list and availability for the disconnected state.
            CreateAutoReadItems();
        }

        /// <summary>
        /// テーブル名一覧の作成
        /// </summary>
        private void CreateTableNames(bool bIsExcel)
        {
            // bIsExcel is what CanConnect reported for the live connection. Sheet names are
            // requested only when both it and the stored MyData.IsExcel are true; in every other
            // case the data source's tables are listed.
            List<string> oTableNames;

            // The connection string is rebuilt from MyData on each call, so whatever data source
            // ConnectCommandExecuted last stored is used.
            try
            {
                // Excel形式の場合はtrue
                if (MyData.IsExcel && bIsExcel)
                {
                    // データソース内のシート名一覧を取得
                    LibOdbc.GetTableNameListFromDataSource(
                                                          LibOdbc.CreateConnectionString(
                                                                                        MyData.DataSource,
                                                                                        MyData.UserName,
                                                                                        MyData.Password
                                                          ),
                                                          true,
                                                          out oTableNames
                    );
                }
                else
                {
                    // データソース内のテーブル一覧を取得
                    LibOdbc.GetTableNameListFromDataSource(
                                                          LibOdbc.CreateConnectionString(
                                                                                        MyData.DataSource,
                                                                                        MyData.UserName,
                                                                                        MyData.Password
                                                          ),
                                                          false,
                                                          out oTableNames
                    );
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a bad connection string, ends here. Later code then sees
                // the same result as a source with no tables.
                oTableNames = null;
                // The false argument is passed on every call here except the help button.
                HandleException(ex, false);
            }

            // A null or empty result both end as an empty list, never null, so the caller only has
            // to test Count.
            if (oTableNames != null && oTableNames.Count > 0)
            {
                TableNameItems = oTableNames;
            }
            else
            {
                // An empty list, never null, so ConnectCommandExecuted's null-or-empty test covers
                // both a failure and a source with no tables.
                TableNameItems = new List<string>();
            }
        }

        /// <summary>
        /// 項目名一覧の作成
        /// </summary>
        private void CreateFieldItems()
        {
            // A fresh list replaces the bound property on every call and is filled afterwards;
            // combo editors receive the new instance when they next open.
            FieldItems = new List<string>();

            // Starts empty, so with no table chosen the loop below adds nothing and FieldItems
            // stays empty.
            DataTable schema = new DataTable();

            // No schema read is attempted without a table name.
            if (!string.IsNullOrEmpty(MyData.TableName))
            {
                try
                {
                    // The schema table has one row per column of the table or sheet; its
                    // ColumnName cell supplies the name added below.
                    LibOdbc.GetSchemaTableFromDataSource(
                                                        LibOdbc.CreateConnectionString(
                                                                                      MyData.DataSource,
                                                                                      MyData.UserName,
                                                                                      MyData.Password
                                                        ), MyData.TableName, MyData.IsExcel, out schema );
                }
                catch (Exception ex)
                {
                    // Failures are reported through HandleException and do not abort the dialog.
                    HandleException(ex, false);
                    // A failed read yields an empty column list instead of keeping the names of a
                    // previous table.
                    schema = new DataTable();
                }
            }

            // One name per schema row, in the order the data source returns the columns.
            foreach (DataRow r in schema.Rows)
            {
                FieldItems.Add(r["ColumnName"].ToString());
            }
        }

        /// <summary>
        /// 項目設定リストの検索対象の更新
        /// </summary>
        private void UpdateIsExtract()
        {
            // Does nothing if the field list has not been created.
            if (m_oFieldItems != null)
            {
                foreach (EditFieldItem oItem in m_oFieldItems)
                {
                    // A field is marked as a search target only in Condition mode, and only if
                    // some condition references its ObjectID; in All mode every flag is cleared.
                    // Example: conditions on objects A and C mark fields A and C, and field B is
                    // set to false.
                    if (MyData.TargetSelection == EnumOdbcTargetSelection.Condition
                    && m_oConditionItems != null
                    && m_oConditionItems.ContainsObjectID(oItem.ObjectID))
                    {
                        oItem.IsExtract = true;
                    }
                    else
                    {
                        oItem.IsExtract = false;
                    }
                }
            }
        }

        /// <summary>
        /// 自動読込に使用可能なデータ項目の一覧を作成
        /// </summary>
        private void CreateAutoReadItems()
        {
            // Always a new list, so binding sees a replacement rather than a change to the old
            // list.
            List<ComboBoxEditItem> oAutoReadItems = new List<ComboBoxEditItem>();

            if (m_oConditionItems != null && m_oConditionItems.Count > 0)
            {
                foreach (EditConditionItem oItem in m_oConditionItems)
                {
                    // Only conditions that compare against an input item and carry an object ID
                    // qualify; fixed-value conditions and the null new-entry row are skipped.
                    // Duplicates are not filtered, so two conditions on the same input give two
                    // entries.
                    if (oItem != null && oItem.CompareTarget == EnumOdbcCompareTarget.Input && !string.IsNullOrEmpty(oItem.ObjectID))
                    {
                        oAutoReadItems.Add(new ComboBoxEditItem
                        {
                            Tag = oItem.ObjectID,
                            Content = new ComboBoxContent(oItem.ObjectID, oItem.ItemName)
                        });
                    }
                }
            }

            // Saved before AutoReadItems is replaced and written back after, so the stored
            // selection survives any reset the bound selector makes when its item list changes.
            string sSelectedObjectID = MyData.AutoReadObjectID;

            AutoReadItems = oAutoReadItems;

            MyData.AutoReadObjectID = sSelectedObjectID;

            // Auto-read needs three things at once: a connection, Condition mode and at least one
            // qualifying input condition.
            if (IsConnect && MyData.TargetSelection == EnumOdbcTargetSelection.Condition && AutoReadItems.Count > 0)
            {
                CanAutoRead = true;
            }
            else
            {
                CanAutoRead = false;
            }
        }

        /// <summary>
        /// 検索条件リストにnullを追加
        /// </summary>
        /// <returns>追加できたかどうか</returns>
        private bool AddNullRowToConditionItems()
        {
            // Keeps at most one null, adding nothing if one is already there. The null counts
            // toward MaxConditionItem, so the list never exceeds 100 entries; with 100 real
            // conditions no new-entry row is added and false is returned.
            if (m_oConditionItems != null && !m_oConditionItems.Contains(null))
            {
                if (m_oConditionItems.Count < Const.MaxConditionItem)
                {
                    m_oConditionItems.Add(null);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 検索条件リストからnullを削除
        /// </summary>
        /// <returns>削除できたかどうか</returns>
        private bool DeleteNullRowFromConditionItems()
        {
            // Remove drops only the first null, which is enough because the add methods never
            // create a second one.
            if (m_oConditionItems != null && m_oConditionItems.Contains(null))
            {
                if (m_oConditionItems.Remove(null))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ソート条件に設定されたデータ項目の一覧を作成
        /// </summary>
        private void CreateSorttems()
        {
            List<ComboBoxEditItem> oSortItems = new List<ComboBoxEditItem>();

            if (m_oSortItems != null && m_oSortItems.Count > 0)
            {
                foreach (EditSortItem oItem in m_oSortItems)
                {
                    if (oItem != null && !string.IsNullOrEmpty(oItem.ObjectID))
                    {
                        oSortItems.Add(new ComboBoxEditItem
                        {
                            Tag = oItem.ObjectID,
                            Content = new ComboBoxContent(oItem.ObjectID, oItem.ItemName)
                        });
                    }
                }
            }
        }

        /// <summary>
        /// ソート条件リストにnullを追加
        /// </summary>
        /// <returns>追加できたかどうか</returns>
        private bool AddNullRowToSortItems()
        {
            // Adds the null row whenever none exists, with no count check. The grid handlers and
            // Sort_AddCommandExecuted enforce the sort row limit instead.
            if (m_oSortItems != null && !m_oSortItems.Contains(null))
            {
                m_oSortItems.Add(null);

                return true;
            }

            return false;
        }

        /// <summary>
        /// ソート条件リストからnullを削除
        /// </summary>
        /// <returns>削除できたかどうか</returns>
        private bool DeleteNullRowFromSortItems()
        {
            // Mirrors the condition version: removes the single new-entry null if present and
            // reports whether it did.
            if (m_oSortItems != null && m_oSortItems.Contains(null))
            {
                if (m_oSortItems.Remove(null))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ソート条件一覧を最新の状態に更新する
        /// </summary>
        private void UpdateSortItems()
        {
            // Nothing to reconcile for an empty list.
            if (m_oSortItems == null || m_oSortItems.Count == 0)
            {
                return;
            }

            // Runs just before OK saves the sort items, so each one's ObjectID and ItemName match
            // the current field mappings.
            foreach (EditSortItem oSortItem in m_oSortItems)
            {
                // Skips the trailing null row.
                if (oSortItem != null)
                {
                    EditFieldItem oFieldItem = null;

                    // 項目名が合致するオブジェクトを取得
                    oFieldItem = m_oFieldItems.Where(oItem => oItem.FieldName == oSortItem.FieldName).FirstOrDefault();

                    // オブジェクトIDが合致するオブジェクトを取得
                    if (oFieldItem == null)
                    {
                        // Used only when no field item has the sort item's column name.
                        oFieldItem = m_oFieldItems.Where(oItem => oItem.ObjectID == oSortItem.ObjectID).FirstOrDefault();
                    }

                    // When neither lookup finds a field item, the sort item is left exactly as it
                    // is.
                    if (oFieldItem != null)
                    {
                        // Example: a sort item on column Price with ObjectID obj1, where obj1 is
                        // now mapped to Cost and obj2 to Price. The first lookup finds obj2 by
                        // name; its ID differs, so the sort item takes obj2's ID and name. If no
                        // field uses Price but obj1 still exists, the second lookup finds obj1,
                        // and the sort item's ID and name are cleared below.
                        if (oFieldItem.FieldName != oSortItem.FieldName || oFieldItem.ObjectID != oSortItem.ObjectID)
                        {
                            // The column name wins: the item is re-linked to whichever field item
                            // now uses that column, if any.
                            EditFieldItem oTempObj = m_oFieldItems.Where(oItem => oItem.FieldName == oSortItem.FieldName).FirstOrDefault();
                            if (oTempObj == null)
                            {
                                // The column name is kept while the link to an input item is
                                // removed.
                                oSortItem.ObjectID = string.Empty;
                                oSortItem.ItemName = string.Empty;
                            }
                            else
                            {
                                // Re-links the sort item to the field item that now holds its
                                // column.
                                oSortItem.ObjectID = oTempObj.ObjectID;
                                oSortItem.ItemName = oTempObj.ItemName;

                            }


                        } 
                    }
                }
            }
        }

        /// <summary>
        /// 列/行に該当する文字列を返す
        /// </summary>
        /// <param name="bIsRow">列/行</param>
        /// <returns>列/行に該当する文字列</returns>
        private string GetStringIsRowContent(bool bIsRow)
        {
            // False means a column mapping (Header text), true a row mapping (Row text).
            if (!bIsRow)
            {
                // 列
                return GetString(Const.ResourceKeys.IsRowString.Header);
            }
            else
            {
                // 行
                return GetString(Const.ResourceKeys.IsRowString.Row);
            }
        }

        /// <summary>
        /// ColumnNameをソートキーに変換する
        /// </summary>
        /// <param name="sName">列の名称</param>
        /// <returns>ソートキー</returns>
        private EnumFieldListSortKey ColumnNameToSortKey(string sName)
        {
            // Maps the grid column names to sort keys; the names must match the column Name values
            // in the markup.
            switch (sName)
            {
                case "clmFldNumber":
                    return EnumFieldListSortKey.Number;

                case "clmFldIsExtract":
                    return EnumFieldListSortKey.IsExtract;

                case "clmFldIsRow":
                    return EnumFieldListSortKey.IsRow;

                case "clmFldItemName":
                    return EnumFieldListSortKey.ItemName;

                case "clmFldFieldName":
                    return EnumFieldListSortKey.FieldName;

                default:
                    // Unknown columns fall back to sorting by number.
                    return EnumFieldListSortKey.Number;
            }
        }

        /// <summary>
        /// ソートの実行
        /// </summary>
        /// <param name="eOldOrder">以前のソート順</param>
        /// <param name="eOldKey">以前のソートキー</param>
        /// <param name="eNewOrder">新しく行うソート順</param>
        /// <param name="eNewKey">新しく行うソートキー</param>
        /// <returns>ソートの結果</returns>
        private EnumResult Sort(EnumSortOrder eOldOrder, EnumFieldListSortKey eOldKey, EnumSortOrder eNewOrder, EnumFieldListSortKey eNewKey)
        {
            // An empty or missing field list returns Error without showing a message.
            if (m_oFieldItems == null || m_oFieldItems.Count <= 0)
            {
                // 取得できそうもなさそうなので
                return EnumResult.Error;
            }

            bool bAscending = true; //昇順

            // Only eNewOrder and eNewKey decide the result. None returns Error before anything is
            // reordered.
            switch (eNewOrder)
            {
                case EnumSortOrder.None:
                    return EnumResult.Error;

                case EnumSortOrder.Ascending:
                    bAscending = true;
                    break;

                case EnumSortOrder.Descending:
                    bAscending = false;
                    break;
            }

            string sMessage;
            // A warning appears only when SortExecute reports failure, and the text comes from
            // that failure.
            if (!SortExecute(bAscending, eNewKey, out sMessage))
            {
                // The application name placeholder is passed as the box caption, as with every
                // message box in this dialog.
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                return EnumResult.Error;
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// ソートの実行
        /// </summary>
        /// <param name="bAscending">昇順</param>
        /// <param name="eNewKey">新しく行うソートキー</param>
        /// <param name="sMessage">ソートに失敗した際のエラーメッセージ</param>
        /// <returns>ソートに成功したかどうか</returns>
        private bool SortExecute(bool bAscending, EnumFieldListSortKey eNewKey, out string sMessage)
        {
            // Empty unless the collection's Sort reports a problem.
            sMessage = string.Empty;

            bool bResult = true;

            // Each branch builds an ordered copy with LINQ and passes it to m_oFieldItems.Sort,
            // whose result and message go back to Sort.
            if (eNewKey == EnumFieldListSortKey.Number)
            {
                if (bAscending)
                {
                    // NO.       昇順
                    var items = m_oFieldItems.OrderBy(oItem => oItem.Number);
                    // ToList materializes the ordering before it is handed over, so the query no
                    // longer reads from the collection it is reordering.
                    bResult = m_oFieldItems.Sort(items.ToList(), out sMessage);
                }
                else
                {
                    // NO.       降順
                    var items = m_oFieldItems.OrderByDescending(oItem => oItem.Number);
                    bResult = m_oFieldItems.Sort(items.ToList(), out sMessage);
                }
            }
            else if (eNewKey == EnumFieldListSortKey.IsExtract)
            {
                if (bAscending)
                {
                    // 検索対象  昇順
                    var items = m_oFieldItems.OrderBy(oItem => oItem.IsExtract);
                    // Booleans order false before true, so ascending lists non-target fields
                    // first.
                    bResult = m_oFieldItems.Sort(items.ToList(), out sMessage);
                }
                else
                {
                    // 検索対象  降順
                    var items = m_oFieldItems.OrderByDescending(oItem => oItem.IsExtract);
                    bResult = m_oFieldItems.Sort(items.ToList(), out sMessage);
                }
            }
            else if (eNewKey == EnumFieldListSortKey.IsRow)
            {
                if (bAscending)
                {
                    // 列/行     昇順
                    var items = m_oFieldItems.OrderBy(oItem => GetStringIsRowContent(oItem.IsRow));
                    // Sorted by the localized Header/Row text, so the order of column and row
                    // mappings depends on the resource strings.
                    bResult = m_oFieldItems.Sort(items.ToList(), out sMessage);
                }
                else
                {
                    // 列/行     降順
                    var items = m_oFieldItems.OrderByDescending(oItem => GetStringIsRowContent(oItem.IsRow));
                    bResult = m_oFieldItems.Sort(items.ToList(), out sMessage);
                }
            }
            else if (eNewKey == EnumFieldListSortKey.ItemName)
            {
                if (bAscending)
                {
                    // データ名   昇順
                    var items = m_oFieldItems.OrderBy(oItem => oItem.ItemName);
                    // Default string comparison of the current culture decides the order of data
                    // names.
                    bResult = m_oFieldItems.Sort(items.ToList(), out sMessage);
                }
                else
                {
                    // データ名   降順
                    var items = m_oFieldItems.OrderByDescending(oItem => oItem.ItemName);
                    bResult = m_oFieldItems.Sort(items.ToList(), out sMessage);
                }
            }
            else if (eNewKey == EnumFieldListSortKey.FieldName)
            {
                if (bAscending)
                {
                    // 項目       昇順
                    var items = m_oFieldItems.OrderBy(oItem => oItem.FieldName);
                    // Rows with no column name have a null or empty FieldName and sort before
                    // named ones when ascending.
                    bResult = m_oFieldItems.Sort(items.ToList(), out sMessage);
                }
                else
                {
                    // 項目       降順
                    var items = m_oFieldItems.OrderByDescending(oItem => oItem.FieldName);
                    bResult = m_oFieldItems.Sort(items.ToList(), out sMessage);
                }
            }

            // Stays true if eNewKey matches none of the branches.
            return bResult;
        }

        /// <summary>
        /// SQLコマンドを作成してMyData.SqlCommandを更新
        /// </summary>
        public void UpdateSQLCommand()
        {
            // Rebuilds MyData.SqlCommand with each recorded placeholder span replaced by a
            // placeholder that uses the field's current number. Example: "WHERE a = @S'2'" with a
            // span from 10 to 15, where that field is now number 3, becomes "WHERE a = @S'3'".
            StringBuilder sbExtractedSqlCommand = new StringBuilder();

            // Position in the old SQL up to which text has already been copied.
            int nFrom = 0;

            // Spans are processed in StartPos order, so the copying only moves forward through the
            // old text; the spans are assumed not to overlap.
            foreach (ExtractionItem oItem in MyData.ExtractionItems.OrderBy(oItem => oItem.StartPos))
            {
                // Copies the untouched text between the end of the previous span and the start of
                // this one.
                sbExtractedSqlCommand.Append(MyData.SqlCommand.Substring(nFrom, oItem.StartPos - nFrom));

                string sNumberIndicator;

                if (oItem.FieldType == EnumOdbcFieldType.Char)
                {
                    // Char fields get @S, every other field type gets @D; '?' is used when the
                    // object no longer has a field mapping.
                    sNumberIndicator = string.Format("@S'{0}'", "?");

                    if (m_oFieldItems.ContainsObjectID(oItem.ObjectID))
                    {
                        // The number comes from the field list's current numbering, not from the
                        // old SQL text.
                        sNumberIndicator = string.Format("@S'{0}'", m_oFieldItems.GetNumber(oItem.ObjectID));
                    }
                }
                else
                {
                    sNumberIndicator = string.Format("@D'{0}'", "?");

                    if (m_oFieldItems.ContainsObjectID(oItem.ObjectID))
                    {
                        sNumberIndicator = string.Format("@D'{0}'", m_oFieldItems.GetNumber(oItem.ObjectID));
                    }
                }

                // Replaces the whole old span, whatever it contained.
                sbExtractedSqlCommand.Append(sNumberIndicator);

                // The next copy starts after the old span, so the old placeholder text is dropped.
                nFrom = oItem.EndPos;
            }

            // Appends whatever follows the last span; with no spans, this copies the whole text.
            if (nFrom < MyData.SqlCommand.Length)
            {
                sbExtractedSqlCommand.Append(MyData.SqlCommand.Substring(nFrom, MyData.SqlCommand.Length - nFrom));
            }

            // The ExtractionItems collection itself is not changed here.
            MyData.SqlCommand = sbExtractedSqlCommand.ToString();
        }

        /// <summary>
        /// SQLコマンドを作成
        /// </summary>
        /// <param name="oExtractionItems">文字・数値指定に該当する箇所の情報</param>
        /// <returns>作成したSQLコマンド</returns>
        private string CreateSqlCommand(out ArrayOfExtractionItem oExtractionItems)
        {
            // Receives one entry per placeholder written for an input comparison, giving its exact
            // character range in the returned text so UpdateSQLCommand and SetSQL can locate it
            // later.
            oExtractionItems = new ArrayOfExtractionItem();

            // Example output with fields Code (No 1) and Name (No 2), table Items, AND, and
            // conditions Code = input field 1 (Char) and Qty > fixed 5: SELECT, then "  Code,
            // Name", FROM, "  Items", WHERE, then "  Code = @S'1' AND Qty > 5". Each part is on
            // its own line, and names are written through LibOdbc.
            StringBuilder sbSqlCommand = new StringBuilder();

            // SELECT 取得対象の項目名
            sbSqlCommand.AppendLine("SELECT");

            //対象の項目名を結合してSQLに追加
            bool bIsFirst = false;
            // Only fields with a column name are selected, ordered by their Number, which is the
            // same numbering the placeholders use.
            foreach (EditFieldItem oItem in m_oFieldItems.Where(oItem=>!string.IsNullOrEmpty(oItem.FieldName)).OrderBy(oItem => oItem.Number))
            {
                // The flag is false before the first column, which gets a two-space indent; each
                // later column is preceded by ", ".
                if (bIsFirst)
                {
                    sbSqlCommand.Append(", ");
                }
                else
                {
                    sbSqlCommand.Append("  ");
                }

                // Quoting and table or sheet qualification of each column name are left to
                // LibOdbc, using the table name, Excel flag and QuoteText.
                sbSqlCommand.Append(LibOdbc.ConvertFieldNameForQuery(oItem.FieldName, MyData.TableName, MyData.IsExcel, MyData.QuoteText));

                bIsFirst = true;
            }
            // Ends the select list's line.
            sbSqlCommand.AppendLine();
            sbSqlCommand.AppendLine("FROM");
            // FROM 取得対象のテーブル名、sheet名

            sbSqlCommand.Append("  ");
            // The table or sheet name is also converted by LibOdbc, using the Excel flag but not
            // QuoteText.
            sbSqlCommand.AppendLine(LibOdbc.ConvertTableNameForQuery(MyData.TableName, MyData.IsExcel));

            // A WHERE clause is written only in Condition mode and only when the list has items.
            if (MyData.TargetSelection == EnumOdbcTargetSelection.Condition && m_oConditionItems != null && m_oConditionItems.HasItem)
            {
                sbSqlCommand.AppendLine("WHERE");
                // WHERE 検索タイプ別（AND / OR）の条件式
                //       一致以外は不等号を入力

                // 条件式にて使用される項目

                bool bIsNotFirst = true;

                // Conditions without a column name and the null new-entry row are left out of the
                // clause.
                foreach (EditConditionItem oItem in m_oConditionItems.Where(oItem => oItem != null && !string.IsNullOrEmpty(oItem.FieldName)))
                {
                    // Despite its name, bIsNotFirst is true only before the first condition, which
                    // gets the indent; later conditions are joined with AND or OR.
                    if (bIsNotFirst)
                    {
                        bIsNotFirst = false;

                        sbSqlCommand.Append("  ");
                    }
                    else
                    {
                        switch (MyData.ConditionType)
                        {
                            case EnumOdbcConditionType.AND:
                                sbSqlCommand.Append(" AND ");
                                break;

                            case EnumOdbcConditionType.OR:
                                sbSqlCommand.Append(" OR ");
                                break;
                        }
                    }

                    // The same name conversion as in the select list, so the WHERE clause refers
                    // to the columns the same way.
                    sbSqlCommand.Append(LibOdbc.ConvertFieldNameForQuery(oItem.FieldName, MyData.TableName, MyData.IsExcel, MyData.QuoteText));

                    // Each operator is written with surrounding spaces.
                    switch (oItem.CompareType)
                    {
                        case EnumRelationalOperator.Equal:
                            sbSqlCommand.Append(" = ");
                            break;

                        case EnumRelationalOperator.GreaterThan:
                            sbSqlCommand.Append(" > ");
                            break;

                        case EnumRelationalOperator.GreaterThanOrEqual:
                            sbSqlCommand.Append(" >= ");
                            break;

                        case EnumRelationalOperator.LessThan:
                            sbSqlCommand.Append(" < ");
                            break;

                        case EnumRelationalOperator.LessThanOrEqual:
                            sbSqlCommand.Append(" <= ");
                            break;

                        case EnumRelationalOperator.Like:
                            sbSqlCommand.Append(" LIKE ");
                            break;
                    }

                    switch (oItem.CompareTarget)
                    {
                        case EnumOdbcCompareTarget.Input:

                            // Only an input item that has a field mapping gets a numbered
                            // placeholder and an extraction entry.
                            if (m_oFieldItems.ContainsObjectID(oItem.ObjectID))
                            {
                                string sNumberIndicator;

                                if (oItem.FieldType == EnumOdbcFieldType.Char)
                                {
                                    // The field number is what identifies the value at run time.
                                    sNumberIndicator = string.Format("@S'{0}'", m_oFieldItems.GetNumber(oItem.ObjectID));
                                }
                                else
                                {
                                    sNumberIndicator = string.Format("@D'{0}'", m_oFieldItems.GetNumber(oItem.ObjectID));
                                }

                                // StartPos is the builder length before the placeholder is
                                // appended, and EndPos adds its length. Example: builder length
                                // 120 with @S'12' gives a span from 120 to 126.
                                ExtractionItem oExtractionItem = new ExtractionItem
                                {
                                    ObjectID = oItem.ObjectID,
                                    FieldType = oItem.FieldType,
                                    StartPos = sbSqlCommand.Length,
                                    EndPos = sbSqlCommand.Length + sNumberIndicator.Length
                                };

                                // Recorded before the append, while the builder length still marks
                                // where the placeholder will start.
                                oExtractionItems.Add(oExtractionItem);

                                sbSqlCommand.Append(sNumberIndicator);
                            }
                            else
                            {
                                // An unmapped input gets a '?' placeholder with no extraction
                                // entry, so UpdateSQLCommand never renumbers it.
                                if (oItem.FieldType == EnumOdbcFieldType.Char)
                                {
                                    sbSqlCommand.Append(string.Format("@S'{0}'", "?"));
                                }
                                else
                                {
                                    sbSqlCommand.Append(string.Format("@D'{0}'", "?"));
                                }
                            }
                            break;

                        case EnumOdbcCompareTarget.Fixed:

                            if (oItem.FieldType == EnumOdbcFieldType.Char)
                            {
                                // Single quotes inside the text are doubled and the value is
                                // wrapped in quotes, so O'Brien becomes 'O''Brien'; null FixedData
                                // gives ''.
                                sbSqlCommand.Append(string.Format("'{0}'", oItem.FixedData?.Replace("'", "''")));
                            }
                            else
                            {
                                // Non-text values are inserted exactly as typed, without quoting
                                // or escaping.
                                sbSqlCommand.Append(string.Format("{0}", oItem.FixedData));
                            }
                            break;
                    }
                }
            }

            // The text is returned to the caller; nothing in MyData is changed here.
            return sbSqlCommand.ToString();
        }
        #endregion

        #region Private Event


        /// <summary>
        /// コンテキストメニューを閉じる
        /// </summary>
        private void CloseContextMenu()
        {
            // Called first by every list-editing command, so no context menu or popup is left open
            // over a grid that is about to change.
            dxbManager.CloseAllPopups();
        }

        /// <summary>
        /// Column widths are fitted once the window is loaded and the field grid has its data.
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // 列幅の自動調整
            grdViewField.BestFitColumns();

            // An empty quote setting defaults to a double quote, so OK's quote check passes unless
            // the user clears it.
            if (string.IsNullOrEmpty(MyData.QuoteText))
            {
                MyData.QuoteText = "\"";
            }

            // Focus starts on the Connect button, because no editing command is enabled until a
            // connection exists.
            btnConnect.Focus();
        }

        private void drpTableName_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Binding updates that fire while the window is still being built are ignored.
            if (!IsLoaded)
                return;

            // Changing the table reloads the column names offered by the field-name editors.
            CreateFieldItems();

            // A new table invalidates hand-written SQL, so the next preview and OK regenerate it.
            MyData.IsManual = false;
        }

        /// <summary>
        /// Connects in three stages: choose or keep a data source and test it, list its tables or
        /// ask for a table name, then read the columns. Any failure or cancel ends in
        /// ConnectFailed, except Cancel on the first question, which changes nothing.
        /// </summary>
        private void ConnectCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // True means a new data source must be picked through OdbcDriverDialog. Answering No
            // below tests the stored source instead and clears this flag.
            bool bCanConnect = true;

            // Filled by LibOdbc.CanConnect, which runs on every path that reaches
            // CreateTableNames.
            bool bIsExcel = false;

            if (!string.IsNullOrEmpty(MyData.DataSource))
            {
                // Asked only when a data source is already stored: Yes picks a new one, No
                // reconnects to the stored one, and Cancel returns with nothing changed.
                MessageBoxResult eAnswer = MessageBoxBase.ShowQuestionLevelMessage(
                                                          GetString(Const.ResourceKeys.MessageBoxText.Q_NewConnection),
                                                          MessageBoxButton.YesNoCancel,
                                                          null,
                                                          "#AppName#"
                );

                // No tests the stored connection before reusing it.
                if (MessageBoxResult.No == eAnswer)
                {
                    string sConnectionString = LibOdbc.CreateConnectionString(
                                                                             MyData.DataSource,
                                                                             MyData.UserName,
                                                                             MyData.Password
                    );

                    string sErrorMessage;

                    // A failed test of the stored source warns and drops the connected state, but
                    // keeps the stored settings.
                    if (!LibOdbc.CanConnect(sConnectionString, out bIsExcel, out sErrorMessage))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(
                                                               GetString(Const.ResourceKeys.MessageBoxText.W_ConnetFailed, sErrorMessage),
                                                               MessageBoxButton.OK,
                                                               null,
                                                               "#AppName#"
                        );

                        ConnectFailed();

                        return;
                    }

                    // The stored source passed its test, so the driver dialog is skipped.
                    bCanConnect = false;
                }
                else if (MessageBoxResult.Cancel == eAnswer)
                {
                    // Cancel returns before any state changes, unlike every other exit, which
                    // calls ConnectFailed.
                    return;
                }
            }

            // Reached when there was no stored source or the user answered Yes.
            if (bCanConnect)
            {
                // A new driver dialog is created for each connect.
                OdbcDriverDialog oOdbcDriverDialog = new OdbcDriverDialog();

                EnumResult eResult = EnumResult.Error;

                try
                {
                    // An exception from the driver dialog is reported twice: once through
                    // HandleException and once as an E_OdbcDriver error box. It then ends as a
                    // failed connection.
                    eResult = oOdbcDriverDialog.ShowDialog(this);
                }
                catch (Exception ex)
                {
                    HandleException(ex, false);

                    MessageBoxBase.ShowErrorLevelMessage(
                                                        GetString(Const.ResourceKeys.MessageBoxText.E_OdbcDriver),
                                                        MessageBoxButton.OK,
                                                        null,
                                                        "#AppName#"
                    );

                    ConnectFailed();

                    return;
                }

                // Any result other than OK counts as no data source selected.
                if (eResult == EnumResult.OK)
                {
                    // The candidate connection is tested before anything is stored, so a failed
                    // test leaves MyData's data source, user and password unchanged.
                    string sConnectionString = LibOdbc.CreateConnectionString(
                                                                             oOdbcDriverDialog.SecureConnectionString,
                                                                             oOdbcDriverDialog.SecureUserID,
                                                                             oOdbcDriverDialog.SecurePassword
                    );

                    string sErrorMessage;

                    if (!LibOdbc.CanConnect(sConnectionString, out bIsExcel, out sErrorMessage))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(
                                                               GetString(Const.ResourceKeys.MessageBoxText.W_ConnetFailed, sErrorMessage),
                                                               MessageBoxButton.OK,
                                                               null,
                                                               "#AppName#"
                        );

                        ConnectFailed();

                        return;
                    }

                    // Stored only after the test succeeded.
                    MyData.DataSource = oOdbcDriverDialog.SecureConnectionString;

                    MyData.UserName = oOdbcDriverDialog.SecureUserID;

                    MyData.Password = oOdbcDriverDialog.SecurePassword;

                    // The display name is rebuilt from the values just stored.
                    DataSourceName = LibOdbc.GetDataSourceName(
                                                              LibOdbc.CreateConnectionString(
                                                                                            MyData.DataSource,
                                                                                            MyData.UserName,
                                                                                            MyData.Password
                                                              )
                    );
                }
                else
                {
                    // Closing the driver dialog without OK warns and ends as a failed connection.
                    MessageBoxBase.ShowWarnningLevelMessage(
                                                           GetString(Const.ResourceKeys.MessageBoxText.W_DataSourceNoSelect),
                                                           MessageBoxButton.OK,
                                                           null,
                                                           "#AppName#"
                    );

                    ConnectFailed();

                    return;
                }
            }

            // テーブル名一覧の作成
            CreateTableNames(bIsExcel);

            // テーブル名の設定が取得したテーブル名一覧に存在しないときの処理
            if (TableNameItems == null || TableNameItems.Count <= 0)
            {
                // No tables could be listed: OK opens manual table-name entry, and Cancel ends as
                // a failed connection.
                if (MessageBoxResult.Cancel
                == MessageBoxBase.ShowQuestionLevelMessage(
                                                          GetString(Const.ResourceKeys.MessageBoxText.Q_TableNameManualInput),
                                                          MessageBoxButton.OKCancel,
                                                          null,
                                                          "#AppName#"
                ))
                {
                    ConnectFailed();

                    return;
                }

                // The dialog opens with the current table name.
                SetODBCTableName oSetODBCTableName = new SetODBCTableName(MyData.TableName) { Owner = this };

                // Closing it without OK also ends as a failed connection.
                if (oSetODBCTableName.ShowDialog() != EnumResult.OK)
                {
                    ConnectFailed();

                    return;
                }

                // The entered name is read back from the dialog's DataContext.
                MyData.TableName = oSetODBCTableName.DataContext as string;
            }
            else if (!TableNameItems.Contains(MyData.TableName))
            {
                // A stored table name that the source does not list is replaced by the first
                // listed one. Example: with tables Sheet1$ and Orders, a stored name Old becomes
                // Sheet1$.
                MyData.TableName = TableNameItems[0];
            }

            // 項目名一覧の作成
            CreateFieldItems();

            // Set only after the table and columns are in place; this enables every command gated
            // on IsConnect.
            IsConnect = true;

            // グリッドビューの初期化
            grdViewField.InitializeFocus();

            // Runs after IsConnect is set, so CanAutoRead can now become true.
            CreateAutoReadItems();
        }

        private void ConnectCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Connecting is always allowed, including reconnecting while already connected.
            e.CanExecute = true;
        }

        /// <summary>
        /// Previews and edits the SQL in SetSQL. MyData takes back the SQL text, its placeholder
        /// spans and the manual flag only if SetSQL ends with OK.
        /// </summary>
        private void ShowSqlCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ArrayOfExtractionItem oExtractionItems;

            // Generated from the current grids even when the stored SQL was written by hand, so
            // SetSQL always has the automatic version available.
            string sSqlCommand = CreateSqlCommand(out oExtractionItems);

            bool bIsNew = false;

            // When the stored SQL was hand-edited, Yes keeps it and any other answer replaces it
            // with the generated text. When it was not hand-edited, the generated text is always
            // used.
            if (MyData.IsManual)
            {
                if (MessageBoxResult.Yes
                != MessageBoxBase.ShowInformationLevelMessage(
                                                             GetString(Const.ResourceKeys.MessageBoxText.I_SQLManualOrAuto),
                                                             MessageBoxButton.YesNo,
                                                             null,
                                                             "#AppName#"
                ))
                {
                    bIsNew = true;
                }
            }
            else
            {
                bIsNew = true;
            }

            // Works on a clone, so closing SetSQL without OK leaves MyData untouched.
            OdbcSettings oSettings = MyData.Clone() as OdbcSettings;

            if (bIsNew)
            {
                oSettings.SqlCommand = sSqlCommand;

                oSettings.ExtractionItems = oExtractionItems;

                oSettings.IsManual = false;
            }

            // SetSQL gets the settings, both editable lists and the generated text, whichever text
            // was chosen above.
            SetSQL oSetSQL = new SetSQL(oSettings, m_oFieldItems, m_oConditionItems, sSqlCommand) { Owner = this };

            // SetSQL's DataContext must be a SetSQLParam; otherwise nothing is copied back, even
            // after OK.
            if (oSetSQL.ShowDialog() == EnumResult.OK && oSetSQL.DataContext is SetSQLParam oParam)
            {
                MyData.IsManual = oParam.IsManual;

                MyData.SqlCommand = oParam.SqlCommand;

                MyData.ExtractionItems = oParam.ExtractionItems;
            }
        }

        private void ShowSqlCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The preview needs a connection, because the SQL refers to the table and columns read
            // while connecting.
            e.CanExecute = IsConnect;
        }

        /// <summary>
        /// The quote string changes how column names are written, so any hand-written SQL stops
        /// counting as current.
        /// </summary>
        private void cmbQuoteText_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            MyData.IsManual = false;
        }

        private void chkIsExcel_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // The Excel flag changes how names are written and which listing is used, so the SQL
            // is regenerated next time.
            MyData.IsManual = false;
        }

        /// <summary>
        /// The column-name editor of the field grid gets the current column list each time it
        /// opens.
        /// </summary>
        private void grdViewField_ShownEditor(object sender, EditorEventArgs e)
        {
            if (e.Column.Name == "clmFldFieldName")
            {
                ComboBoxEdit oEditor = e.Editor as ComboBoxEdit;
                if (oEditor != null)
                {
                    oEditor.ItemsSource = FieldItems;
                }
            }
        }

        /// <summary>
        /// Commits column-name changes in the field grid at once and marks the SQL for
        /// regeneration.
        /// </summary>
        private void grdViewField_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (!IsLoaded)
                return;

            if (e.Column.Name == "clmFldFieldName")
            {
                if (e.Row != null && e.Row is EditFieldItem)
                {
                    // セルの値が変更されていれば更新
                    if (e.OldValue != e.Value)
                    {
                        // OldValue != Value compares references, so boxed values that are equal
                        // also get this far. The two Equals checks drop such changes, and only a
                        // real change is posted and the row refreshed.
                        if (e.OldValue != null && e.OldValue.Equals(e.Value))
                        {
                            return;
                        }

                        if (e.Value != null && e.Value.Equals(e.OldValue))
                        {
                            return;
                        }

                        // Posting the editor value makes the row's FieldName current before the
                        // row is refreshed.
                        grdViewField.PostEditor();

                        grdCtrlField.RefreshRow(e.RowHandle);
                    }
                }

                // Reached for any edit of the column-name cell, even when the value did not
                // change.
                MyData.IsManual = false;
            }

        }

        /// <summary>
        /// Turns the grid's sort request into column keys. A missing column or a None order leaves
        /// the key at Number.
        /// </summary>
        private void grdViewField_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            EnumFieldListSortKey eOldSortKey = EnumFieldListSortKey.Number;
            EnumFieldListSortKey eNewSortKey = EnumFieldListSortKey.Number;

            // キーの取得
            if (eOldSortOrder != EnumSortOrder.None)
            {
                // The type test also rejects a null column.
                if (oOldSortedColumn is MlGridColumn)
                {
                    eOldSortKey = ColumnNameToSortKey(oOldSortedColumn.Name);
                }
            }

            // キーの取得
            if (eNewSortOrder != EnumSortOrder.None)
            {
                if (oNewSortedColumn is MlGridColumn)
                {
                    eNewSortKey = ColumnNameToSortKey(oNewSortedColumn.Name);
                }
            }

            // ソートの実行
            Sort(eOldSortOrder, eOldSortKey, eNewSortOrder, eNewSortKey);
        }

        /// <summary>
        /// Switching between All and Condition mode changes the WHERE clause, which fields are
        /// search targets and whether auto-read is possible.
        /// </summary>
        private void TargetSelection_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            MyData.IsManual = false;

            UpdateIsExtract();

            CreateAutoReadItems();
        }

        /// <summary>
        /// The AND/OR choice changes how conditions are joined, so the SQL is regenerated; updates
        /// during construction are ignored.
        /// </summary>
        private void drpAndOr_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            if (!IsLoaded)
                return;

            MyData.IsManual = false;
        }

        /// <summary>
        /// On the null new-entry row only the column-name cell can be edited. Typing there is what
        /// creates a real condition in grdViewExtract_CellValueChanging.
        /// </summary>
        private void grdViewExtract_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // 新しい行が未選択
            if (e.Row == null)
            {
                // 入力項目以外を入力不可とする
                if (e.Column.Name != "clmExtFieldName")
                {
                    // Cancelling the editor keeps the other cells of the new-entry row read-only.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Each condition column gets its choice list when its editor opens; other columns keep the
        /// editors they already have.
        /// </summary>
        private void grdViewExtract_ShownEditor(object sender, EditorEventArgs e)
        {
            if (e.Column.Name == "clmExtFieldName")
            {
                ComboBoxEdit oEditor = e.Editor as ComboBoxEdit;
                if (oEditor != null)
                {
                    oEditor.ItemsSource = FieldItems;

                    return;
                }
            }
            else if (e.Column.Name == "clmExtFieldType")
            {
                ComboBoxEdit oEditor = e.Editor as ComboBoxEdit;
                if (oEditor != null)
                {
                    oEditor.ItemsSource = FieldTypeItems;

                    return;
                }
            }
            else if (e.Column.Name == "clmExtCompareType")
            {
                ComboBoxEdit oEditor = e.Editor as ComboBoxEdit;
                if (oEditor != null)
                {
                    oEditor.ItemsSource = CompareTypeItems;

                    return;
                }
            }
            else if (e.Column.Name == "clmExtCompareTarget")
            {
                ComboBoxEdit oEditor = e.Editor as ComboBoxEdit;
                if (oEditor != null)
                {
                    oEditor.ItemsSource = CompareTargetItems;

                    return;
                }
            }
            else if (e.Column.Name == "clmExtCompareData")
            {
                ComboBoxEdit oEditor = e.Editor as ComboBoxEdit;
                if (oEditor != null)
                {
                    // Input items are offered here even when the compare target is Fixed; the
                    // cell's set path then stores the typed text instead.
                    oEditor.ItemsSource = InputNameItems;

                    return;
                }
            }
        }

        /// <summary>
        /// Turns the first entry in the new-entry row into a real condition, commits real changes,
        /// and marks the SQL for regeneration.
        /// </summary>
        private void grdViewExtract_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (!IsLoaded)
                return;

            // 新しい行を追加する可能性あり
            if (e.OldValue == null && e.Value != null && e.Row == null
                && m_oConditionItems != null && grdCtrlExtract.ItemsSource is ArrayOfEditConditionItem)
            {
                // focusの位置が最終行の時
                if (grdViewExtract.FocusedRowHandle >= (grdCtrlExtract.VisibleRowCount - 1))
                {
                    // 行を追加
                    if (grdCtrlExtract.VisibleRowCount < Const.MaxConditionItem)
                    {
                        // Inserting at Count - 1 keeps the null last. Example: [c1, c2, null]
                        // becomes [c1, c2, new, null].
                        m_oConditionItems.Insert(m_oConditionItems.Count - 1, new EditConditionItem());

                        grdViewExtract.ClearSelection();

                        // Selects the row just above the new-entry row, where the inserted item
                        // sits.
                        grdViewExtract.SelectRow(grdCtrlExtract.VisibleRowCount - 2);
                    }
                    else
                    {
                        // nullの削除
                        if (m_oConditionItems.Contains(null))
                        {
                            // At the limit no new-entry row remains: the null is removed and a
                            // real item takes its place, so the list holds MaxConditionItem real
                            // conditions.
                            m_oConditionItems.Remove(null);

                            m_oConditionItems.Add(new EditConditionItem());

                            grdViewExtract.ClearSelection();

                            // With no null row left, the new real item is the last visible row.
                            grdViewExtract.SelectRow(grdCtrlExtract.VisibleRowCount - 1);
                        }

                    }
                }
            }

            // These are the condition columns whose changes are committed at once.
            if (e.Column.Name == "clmExtFieldName" || e.Column.Name == "clmExtFieldType" || e.Column.Name == "clmExtCompareType"
            || e.Column.Name == "clmExtCompareTarget" || e.Column.Name == "clmExtCompareData")
            {
                if (e.Row != null && e.Row is EditConditionItem)
                {
                    // セルの値が変更されていれば更新
                    if (e.OldValue != e.Value)
                    {
                        if (e.OldValue != null && e.OldValue.Equals(e.Value))
                        {
                            return;
                        }

                        if (e.Value != null && e.Value.Equals(e.OldValue))
                        {
                            return;
                        }

                        grdViewExtract.PostEditor();

                        grdCtrlExtract.RefreshRow(e.RowHandle);
                    }
                }
            }

            // Any edit except an unchanged value marks the SQL as no longer hand-written; the
            // early returns above skip this step.
            MyData.IsManual = false;
        }

        /// <summary>
        /// Only changes to the compare target or compare data affect which fields are search
        /// targets and which inputs can be auto-read.
        /// </summary>
        private void grdViewExtract_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (!IsLoaded)
                return;

            if (e.Column.Name == "clmExtCompareTarget" || e.Column.Name == "clmExtCompareData")
            {
                UpdateIsExtract();

                CreateAutoReadItems();
            }
        }

        /// <summary>
        /// Delete removes the selected conditions unless a cell is being edited. Return on the last
        /// column moves the selection down one row.
        /// </summary>
        private void grdViewExtract_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                // 編集中は削除しない
                if (grdViewExtract.ActiveEditor != null)
                {
                    return;
                }

                // Runs the same command as the delete button, with the grid as both parameter and
                // target.
                DeleteCommand.Execute(grdCtrlExtract, grdCtrlExtract);
                e.Handled = true;
            }
            else if (e.Key == System.Windows.Input.Key.Return)
            {
                // Uses the view that raised the event to read the focus and column state.
                MlTableView oGridView = sender as MlTableView;

                // フォーカスセルが最終列で末行以外の場合は、次にフォーカスが当たるセルを最末行の最終列にする
                if (oGridView != null)
                {
                    // Applies only when the focused cell is in the last visible column and is not
                    // in the last row.
                    if (oGridView.VisibleColumns.Last() == oGridView.Grid.CurrentColumn
                    && oGridView.Grid.VisibleRowCount != oGridView.FocusedRowHandle + 1)
                    {
                        grdViewExtract.ClearSelection();

                        grdViewExtract.SelectRow(oGridView.FocusedRowHandle + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Supplies and stores the values of the condition grid's unbound columns, converting
        /// between display strings and the enum values on each item.
        /// </summary>
        private void grdCtrlExtract_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Maps the grid's source row back to its item; for the null row this gives null, and
            // only the number cell gets a value.
            EditConditionItem oItem = grdCtrlExtract.GetRowByListIndex(e.ListSourceRowIndex) as EditConditionItem;

            if (e.Column.Name == "clmExtNumber" && e.IsGetData)
            {
                if (oItem != null)
                {
                    // Shows the 1-based visible position, so numbers follow what the user sees
                    // after a move or grid sort.
                    e.Value = grdCtrlExtract.GetRowVisibleIndexByHandle(grdCtrlExtract.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
                }
                else
                {
                    // The new-entry row is numbered '*'.
                    e.Value = "*";
                }
            }
            else if (e.Column.Name == "clmExtFieldType" && e.IsGetData)
            {
                if (oItem != null)
                {
                    e.Value = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOdbcFieldType), oItem.FieldType);
                }
            }
            else if (e.Column.Name == "clmExtFieldType" && e.IsSetData)
            {
                if (oItem != null)
                {
                    // The display string is turned back into an enum value; e.Value is expected to
                    // be one of the strings from FieldTypeItems.
                    oItem.FieldType = (EnumOdbcFieldType)DisplayStringAttributeInput.GetEnumValue(typeof(EnumOdbcFieldType), e.Value as string);
                }
            }
            else if (e.Column.Name == "clmExtCompareType" && e.IsGetData)
            {
                if (oItem != null)
                {
                    // Shows the operator's display string rather than the enum name.
                    e.Value = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumRelationalOperator), oItem.CompareType);
                }
            }
            else if (e.Column.Name == "clmExtCompareType" && e.IsSetData)
            {
                if (oItem != null)
                {
                    // The chosen display string is converted back to the operator enum stored on
                    // the item.
                    oItem.CompareType = (EnumRelationalOperator)DisplayStringAttributeInput.GetEnumValue(typeof(EnumRelationalOperator), e.Value as string);
                }
            }
            else if (e.Column.Name == "clmExtCompareTarget" && e.IsGetData)
            {
                if (oItem != null)
                {
                    // Shows whether the condition compares against an input item or fixed data.
                    e.Value = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOdbcCompareTarget), oItem.CompareTarget);
                }
            }
            else if (e.Column.Name == "clmExtCompareTarget" && e.IsSetData)
            {
                if (oItem != null)
                {
                    // Changing the target does not clear the other kind of data; both ObjectID and
                    // FixedData stay on the item.
                    oItem.CompareTarget = (EnumOdbcCompareTarget)DisplayStringAttributeInput.GetEnumValue(typeof(EnumOdbcCompareTarget), e.Value as string);
                }
            }
            else if (e.Column.Name == "clmExtCompareData" && e.IsGetData)
            {
                if (oItem != null)
                {
                    switch (oItem.CompareTarget)
                    {
                        case EnumOdbcCompareTarget.Input:
                            // For input targets the cell shows the item's name; for fixed targets
                            // it shows the fixed text.
                            e.Value = oItem.ItemName;
                            break;
                        case EnumOdbcCompareTarget.Fixed:
                            e.Value = oItem.FixedData;
                            break;
                    }
                }
            }
            else if (e.Column.Name == "clmExtCompareData" && e.IsSetData)
            {
                if (oItem != null)
                {
                    switch (oItem.CompareTarget)
                    {
                        case EnumOdbcCompareTarget.Input:

                            // For input targets the value is taken from the selected combo item
                            // rather than from e.Value, so both the ObjectID and the name can be
                            // stored.
                            if (grdViewExtract.ActiveEditor is ComboBoxEdit)
                            {
                                ComboBoxEdit oEditor = grdViewExtract.ActiveEditor as ComboBoxEdit;
                                if (oEditor != null && oEditor.SelectedIndex >= 0 && oEditor.SelectedItem is ComboBoxContent)
                                {
                                    ComboBoxContent oContent = oEditor.SelectedItem as ComboBoxContent;

                                    // GetValue holds the ObjectID and ToString the name, matching
                                    // how InputNameItems was built.
                                    oItem.ObjectID = oContent.GetValue() as string;

                                    oItem.ItemName = oContent.ToString();
                                }
                            }

                            break;
                        case EnumOdbcCompareTarget.Fixed:
                            // Fixed data is stored as typed; CreateSqlCommand quotes and escapes
                            // it only for Char fields.
                            oItem.FixedData = e.Value as string;
                            break;
                    }
                }
            }
        }
        private void grdViewSort_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// On the sort grid's new-entry row only the column-name cell can be edited; columns are
        /// compared by their Name values.
        /// </summary>
        private void grdViewSort_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // 新しい行が未選択
            if (e.Row == null)
            {
                // 入力項目以外を入力不可とする
                if (e.Column.Name != clmSrtFieldName.Name)
                {
                    // The other cells of the new-entry row stay read-only until the row becomes a
                    // real sort item.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Gives each sort column its choice list when its editor opens.
        /// </summary>
        private void grdViewSort_ShownEditor(object sender, EditorEventArgs e)
        {
            if (e.Column.Name == clmSrtFieldName.Name)
            {
                ComboBoxEdit oEditor = e.Editor as ComboBoxEdit;
                if (oEditor != null)
                {
                    oEditor.ItemsSource = FieldItems;

                    return;
                }
            }
            else if (e.Column.Name == clmSrtSortOrder.Name)
            {
                ComboBoxEdit oEditor = e.Editor as ComboBoxEdit;
                if (oEditor != null)
                {
                    oEditor.ItemsSource = SortOrderTypeStringItems;

                    return;
                }
            }
            else if (e.Column.Name == clmSrtFieldType.Name)
            {
                ComboBoxEdit oEditor = e.Editor as ComboBoxEdit;
                if (oEditor != null)
                {
                    oEditor.ItemsSource = FieldTypeItems;
                }
            }
        }

        /// <summary>
        /// Does the same new-entry-row promotion and commit as the condition grid, with MaxSortItem
        /// as the limit, but does not change MyData.IsManual.
        /// </summary>
        private void grdViewSort_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (!IsLoaded)
                return;

            // 新しい行を追加する可能性あり
            if (e.OldValue == null && e.Value != null && e.Row == null
                && m_oSortItems != null && grdCtrlSort.ItemsSource is ArrayOfEditSortItem)
            {
                // focusの位置が最終行の時
                if (grdViewSort.FocusedRowHandle >= (grdCtrlSort.VisibleRowCount - 1))
                {
                    // 行を追加
                    if (grdCtrlSort.VisibleRowCount < Const.MaxSortItem)
                    {
                        // Keeps the null last by inserting a new sort item just before it.
                        m_oSortItems.Insert(m_oSortItems.Count - 1, new EditSortItem());

                        grdViewSort.ClearSelection();

                        grdViewSort.SelectRow(grdCtrlSort.VisibleRowCount - 2);
                    }
                    else
                    {
                        // nullの削除
                        if (m_oSortItems.Contains(null))
                        {
                            // At the limit, the null row becomes the last real sort item and no
                            // new-entry row remains.
                            m_oSortItems.Remove(null);

                            m_oSortItems.Add(new EditSortItem());

                            grdViewSort.ClearSelection();

                            grdViewSort.SelectRow(grdCtrlSort.VisibleRowCount - 1);
                        }

                    }
                }
            }

            // Real changes to these sort columns are posted and the row refreshed; equal values
            // return early.
            if (e.Column.Name == clmSrtFieldName.Name || e.Column.Name == clmSrtSortOrder.Name || e.Column.Name == clmSrtFieldType.Name)
            {
                if (e.Row != null && e.Row is EditSortItem)
                {
                    // セルの値が変更されていれば更新
                    if (e.OldValue != e.Value)
                    {
                        if (e.OldValue != null && e.OldValue.Equals(e.Value))
                        {
                            return;
                        }

                        if (e.Value != null && e.Value.Equals(e.OldValue))
                        {
                            return;
                        }

                        grdViewSort.PostEditor();

                        grdCtrlSort.RefreshRow(e.RowHandle);
                    }
                }
            }
        }

        private void grdViewSort_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (!IsLoaded)
                return;
        }

        /// <summary>
        /// Delete and Return behave as in the condition grid, but route to the sort commands.
        /// </summary>
        private void grdViewSort_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                // 編集中は削除しない
                if (grdViewSort.ActiveEditor != null)
                {
                    return;
                }

                // Routes through the sort delete command, which restores the null row afterwards.
                Sort_DeleteCommand.Execute(grdCtrlSort, grdCtrlSort);
                e.Handled = true;
            }
            else if (e.Key == System.Windows.Input.Key.Return)
            {
                MlTableView oGridView = sender as MlTableView;

                // フォーカスセルが最終列で末行以外の場合は、次にフォーカスが当たるセルを最末行の最終列にする
                if (oGridView != null)
                {
                    // Moves the selection down one row when Return is pressed in the last column
                    // above the last row.
                    if (oGridView.VisibleColumns.Last() == oGridView.Grid.CurrentColumn
                    && oGridView.Grid.VisibleRowCount != oGridView.FocusedRowHandle + 1)
                    {
                        grdViewSort.ClearSelection();

                        grdViewSort.SelectRow(oGridView.FocusedRowHandle + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Unbound sort columns: the number, the field type and the sort order, converted between
        /// display strings and enums.
        /// </summary>
        private void grdCtrlSort_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            EditSortItem oItem = grdCtrlSort.GetRowByListIndex(e.ListSourceRowIndex) as EditSortItem;

            if (e.Column.Name == "clmSrtListNumber" && e.IsGetData)
            {
                if (oItem != null)
                {
                    // 1-based visible position, with '*' for the null new-entry row.
                    e.Value = grdCtrlSort.GetRowVisibleIndexByHandle(grdCtrlSort.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
                }
                else
                {
                    e.Value = "*";
                }
            }
            else if (e.Column.Name == "clmSrtFieldType" && e.IsGetData)
            {
                if (oItem != null)
                {
                    e.Value = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOdbcFieldType), oItem.FieldType);
                }
            }
            else if (e.Column.Name == "clmSrtFieldType" && e.IsSetData)
            {
                if (oItem != null)
                {
                    oItem.FieldType = (EnumOdbcFieldType)DisplayStringAttributeInput.GetEnumValue(typeof(EnumOdbcFieldType), e.Value as string);
                }
            }
            else if (e.Column.Name == "clmSrtSortOrder" && e.IsGetData)
            {
                if (oItem != null)
                {
                    // Shows the display string of the item's sort order.
                    e.Value = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumSortOrderInput), oItem.SortOrderType);
                }
            }
            else if (e.Column.Name == "clmSrtSortOrder" && e.IsSetData)
            {
                if (oItem != null)
                {
                    // The chosen display string is converted back to an EnumSortOrderInput value.
                    oItem.SortOrderType = (EnumSortOrderInput)DisplayStringAttributeInput.GetEnumValue(typeof(EnumSortOrderInput), e.Value as string);
                }
            }
        }

        /// <summary>
        /// Adds a condition row, or at the limit turns the new-entry row into a real condition.
        /// </summary>
        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //編集中のセルがあるときは、すべてCancleにして取り消す
            CloseContextMenu();

            // 項目名の編集中
            if (grdViewExtract.ActiveEditor != null)
            {
                // An open editor is closed first, so a half-typed value is not left in a row that
                // is about to move.
                grdViewExtract.CloseEditor();
            }

            // When the grid shows every entry, the null row is included in VisibleRowCount.
            // Example: 99 conditions plus the null make 100 rows, so this branch is skipped and
            // the else branch turns the null into the 100th condition.
            if (grdCtrlExtract.VisibleRowCount < Const.MaxConditionItem)
            {
                EditConditionItem oItem = new EditConditionItem();

                // Where the inserted row lands is decided by MlTableView.InsertRow.
                grdViewExtract.InsertRow(MlTableView.EnumNewRowType.TextInput, MlTableView.EnumInsertRowTrigger.Insert, oItem);

                MyData.IsManual = false;
            }
            else if (m_oConditionItems.Contains(null))
            {
                // 確定行の削除
                m_oConditionItems.Remove(null);

                // 新確定行の追加
                m_oConditionItems.Add(new EditConditionItem());

                // Both branches change the condition list, so the SQL is regenerated next time.
                MyData.IsManual = false;
            }
        }

        /// <summary>
        /// Disabled unless the selected row is the focused row, the condition tab is shown, the
        /// dialog is connected, Condition mode is active and the grid is bound to the condition
        /// list.
        /// </summary>
        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (!grdViewExtract.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            if (!tabExtract.IsSelected)
            {
                return;
            }

            if (!IsLoaded || !IsConnect || m_oConditionItems == null || MyData == null || MyData.TargetSelection == EnumOdbcTargetSelection.All
            || !(grdCtrlExtract.ItemsSource is ArrayOfEditConditionItem))
            {
                e.CanExecute = false;
            }
            else
            {
                // With the null present, up to MaxConditionItem entries including it still allow
                // one more add, which converts the null. Without it, adding needs fewer than
                // MaxConditionItem items.
                if (m_oConditionItems.Contains(null))
                {
                    if (m_oConditionItems.Count <= Const.MaxConditionItem)
                    {
                        e.CanExecute = true;
                    }
                }
                else
                {
                    if (m_oConditionItems.Count < Const.MaxConditionItem)
                    {
                        e.CanExecute = true;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected conditions, then always restores the null row, the focus and the
        /// dependent state.
        /// </summary>
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //編集中のセルがあるときは、すべてCancleにして取り消す
            CloseContextMenu();

            // 項目名の編集中
            if (grdViewExtract.ActiveEditor != null)
            {
                grdViewExtract.CloseEditor();
            }


            object oOldFocus = null;
            // A placeholder value for GetFocusedItem's out parameter; only oOldFocus is used
            // afterwards.
            int nResult = int.MinValue;

            try
            {
                List<EditConditionItem> oItems = new List<EditConditionItem>();
                // Null entries in the selection are dropped, so the new-entry row itself is never
                // deleted.
                foreach (EditConditionItem oItem in grdViewExtract.SelectedRows)
                {
                    if (oItem != null)
                    {
                        oItems.Add(oItem);
                    }
                }
                grdViewExtract.DeleteRow(oItems);

                // Captures the focused item after the deletion, so focus can be put back once the
                // null row is restored.
                grdViewExtract.GetFocusedItem(out nResult, out oOldFocus);
            }
            finally
            {
                // 不定行の追加
                AddNullRowToConditionItems();
                // Because this runs in finally, the null row and focus are restored even if the
                // deletion throws.
                grdViewExtract.SetGridFocus(oOldFocus);

                if (oOldFocus == null)
                {
                    // With nothing to refocus, the focused column is cleared and set back, which
                    // raises two changes of FocusedColumn instead of none.
                    GridColumn tmpCol = grdViewExtract.FocusedColumn;
                    grdViewExtract.FocusedColumn = null;
                    grdViewExtract.FocusedColumn = tmpCol;
                }

                // Deleting conditions changes the WHERE clause, so hand-written SQL is dropped
                // next time.
                MyData.IsManual = false;

                // A deleted condition may have been the only reference to a field or input, so the
                // search-target flags and auto-read choices are recomputed.
                UpdateIsExtract();

                CreateAutoReadItems();
            }
        }

        /// <summary>
        /// Deletion needs the condition tab, a connection, Condition mode and a selected data row.
        /// </summary>
        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (!tabExtract.IsSelected)
            {
                return;
            }

            if (!IsLoaded || !IsConnect || m_oConditionItems == null || MyData == null || MyData.TargetSelection == EnumOdbcTargetSelection.All
            || !(grdCtrlExtract.ItemsSource is ArrayOfEditConditionItem) || grdViewExtract.SelectedRows == null)
            {
                return;
            }

            // The selection must contain a data row, not only the new-entry row.
            if (!grdViewExtract.IsSelectedDataRow(false))
            {
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// Moves the selected condition one place up and redraws, so the visible numbers are
        /// recomputed.
        /// </summary>
        private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //編集中のセルがあるときは、すべてCancleにして取り消す
            CloseContextMenu();

            // 項目名の編集中
            if (grdViewExtract.ActiveEditor != null)
            {
                grdViewExtract.CloseEditor();
            }

            object oItem;

            // Does nothing when no item is selected.
            if (grdViewExtract.GetSelectedItem(out oItem))
            {
                // The reordered list changes the order of the WHERE terms, so the SQL is marked
                // for regeneration.
                m_oConditionItems.Up(oItem as EditConditionItem);

                MyData.IsManual = false;

                grdCtrlExtract.RefreshData();
            }
        }

        /// <summary>
        /// Same gates as adding, plus a selected item that is not already first.
        /// </summary>
        private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (!grdViewExtract.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            if (!tabExtract.IsSelected)
            {
                return;
            }

            object oItem;

            if (!IsLoaded || !IsConnect || m_oConditionItems == null || MyData == null || MyData.TargetSelection == EnumOdbcTargetSelection.All
            || !(grdCtrlExtract.ItemsSource is ArrayOfEditConditionItem) || !grdViewExtract.GetSelectedItem(out oItem))
            {
                return;
            }

            if (oItem == null)
            {
                return;
            }

            // The first item cannot move up.
            if (!oItem.Equals(m_oConditionItems[0]))
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Moves the selected condition one place down; the CanExecute handler keeps it from
        /// passing the null row.
        /// </summary>
        private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //編集中のセルがあるときは、すべてCancleにして取り消す
            CloseContextMenu();

            // 項目名の編集中
            if (grdViewExtract.ActiveEditor != null)
            {
                grdViewExtract.CloseEditor();
            }

            object oItem;

            if (grdViewExtract.GetSelectedItem(out oItem))
            {
                m_oConditionItems.Down(oItem as EditConditionItem);

                MyData.IsManual = false;

                grdCtrlExtract.RefreshData();
            }
        }

        /// <summary>
        /// Same gates as moving up, plus a selected item that is not already the last real one.
        /// </summary>
        private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (!grdViewExtract.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            if (!tabExtract.IsSelected)
            {
                return;
            }

            object oItem;

            if (!IsLoaded || !IsConnect || m_oConditionItems == null || MyData == null || MyData.TargetSelection == EnumOdbcTargetSelection.All
           || !(grdCtrlExtract.ItemsSource is ArrayOfEditConditionItem) || !grdViewExtract.GetSelectedItem(out oItem))
            {
                return;
            }

            if (oItem == null)
            {
                return;
            }

            // With the trailing null, the last real item is at Count - 2 and cannot move down.
            // Example: in [a, b, null] the command is disabled for b. Count >= 2 covers a list
            // holding only the null.
            if (m_oConditionItems.Contains(null))
            {
                if (m_oConditionItems.Count >= 2 && !oItem.Equals(m_oConditionItems[m_oConditionItems.Count - 2]))
                {
                    e.CanExecute = true;
                }
            }
            else
            {
                // Without a null row, the last item is the last real one.
                if (!oItem.Equals(m_oConditionItems[m_oConditionItems.Count - 1]))
                {
                    e.CanExecute = true;
                }
            }
        }

       
        /// <summary>
        /// Adds a sort row, or at MaxSortItem turns the new-entry row into a real sort item. Unlike
        /// the condition commands, it leaves MyData.IsManual unchanged.
        /// </summary>
        private void Sort_AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //編集中のセルがあるときは、すべてCancleにして取り消す
            CloseContextMenu();

            // 項目名の編集中
            if (grdViewSort.ActiveEditor != null)
            {
                grdViewSort.CloseEditor();
            }

            // VisibleRowCount includes the new-entry row, as in the condition grid.
            if (grdCtrlSort.VisibleRowCount < Const.MaxSortItem)
            {
                EditSortItem oItem = new EditSortItem();

                grdViewSort.InsertRow(MlTableView.EnumNewRowType.TextInput, MlTableView.EnumInsertRowTrigger.Insert, oItem);
            }
            else if (m_oSortItems.Contains(null))
            {
                // 確定行の削除
                m_oSortItems.Remove(null);

                // 新確定行の追加
                m_oSortItems.Add(new EditSortItem());
            }
        }

        /// <summary>
        /// Unlike the condition commands, sort editing does not depend on Condition mode; it needs
        /// the sort tab and a connection.
        /// </summary>
        private void Sort_AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (!tabSort.IsSelected)
            {
                return;
            }

            if (!grdViewSort.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            if (!IsLoaded || !IsConnect || m_oSortItems == null || MyData == null
            || !(grdCtrlSort.ItemsSource is ArrayOfEditSortItem))
            {
                e.CanExecute = false;
            }
            else
            {
                // Same count rule as for conditions: the null row counts toward MaxSortItem.
                if (m_oSortItems.Contains(null))
                {
                    if (m_oSortItems.Count <= Const.MaxSortItem)
                    {
                        e.CanExecute = true;
                    }
                }
                else
                {
                    if (m_oSortItems.Count < Const.MaxSortItem)
                    {
                        e.CanExecute = true;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected sort items and restores the null row and focus, even if deletion
        /// throws.
        /// </summary>
        private void Sort_DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //編集中のセルがあるときは、すべてCancleにして取り消す
            CloseContextMenu();

            // 項目名の編集中
            if (grdViewSort.ActiveEditor != null)
            {
                grdViewSort.CloseEditor();
            }

            object oOldFocus = null;
            int nResult = int.MinValue;

            try
            {
                List<EditSortItem> oItems = new List<EditSortItem>();
                foreach (EditSortItem oItem in grdViewSort.SelectedRows)
                {
                    if (oItem != null)
                    {
                        oItems.Add(oItem);
                    }
                }
                grdViewSort.DeleteRow(oItems);

                grdViewSort.GetFocusedItem(out nResult, out oOldFocus);
            }
            finally
            {
                // 不定行の追加
                AddNullRowToSortItems();
                // Restores focus after the null row is back; with no item to refocus, the column
                // is cleared and reset below.
                grdViewSort.SetGridFocus(oOldFocus);

                if (oOldFocus == null)
                {
                    GridColumn tmpCol = grdViewSort.FocusedColumn;
                    grdViewSort.FocusedColumn = null;
                    grdViewSort.FocusedColumn = tmpCol;
                }
            }
        }

        /// <summary>
        /// Needs the sort tab, a connection and a selected data row.
        /// </summary>
        private void Sort_DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (!tabSort.IsSelected)
            {
                return;
            }

            if (!IsLoaded || !IsConnect || m_oSortItems == null || MyData == null
            || !(grdCtrlSort.ItemsSource is ArrayOfEditSortItem) || grdViewSort.SelectedRows == null)
            {
                return;
            }

            if (!grdViewSort.IsSelectedDataRow(false))
            {
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// Moves the selected sort item up one place and redraws the grid.
        /// </summary>
        private void Sort_MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //編集中のセルがあるときは、すべてCancleにして取り消す
            CloseContextMenu();

            // 項目名の編集中
            if (grdViewSort.ActiveEditor != null)
            {
                grdViewSort.CloseEditor();
            }

            object oItem;

            if (grdViewSort.GetSelectedItem(out oItem))
            {
                m_oSortItems.Up(oItem as EditSortItem);

                grdCtrlSort.RefreshData();
            }
        }

        /// <summary>
        /// Enabled only for a selected item other than the first.
        /// </summary>
        private void Sort_MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (!grdViewSort.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            if (!tabSort.IsSelected)
            {
                return;
            }

            object oItem;

            if (!IsLoaded || !IsConnect || m_oSortItems == null || MyData == null
            || !(grdCtrlSort.ItemsSource is ArrayOfEditSortItem) || !grdViewSort.GetSelectedItem(out oItem))
            {
                return;
            }

            if (oItem == null)
            {
                return;
            }

            // The first sort item cannot move further up.
            if (!oItem.Equals(m_oSortItems[0]))
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// Moves the selected sort item down one place; CanExecute keeps it from passing the null
        /// row.
        /// </summary>
        private void Sort_MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //編集中のセルがあるときは、すべてCancleにして取り消す
            CloseContextMenu();

            // 項目名の編集中
            if (grdViewSort.ActiveEditor != null)
            {
                grdViewSort.CloseEditor();
            }

            object oItem;

            if (grdViewSort.GetSelectedItem(out oItem))
            {
                m_oSortItems.Down(oItem as EditSortItem);

                grdCtrlSort.RefreshData();
            }
        }

        /// <summary>
        /// Enabled only for a selected item that is not the last real sort item.
        /// </summary>
        private void Sort_MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (!grdViewSort.IsEqualSelectedRowFocusedRow())
            {
                return;
            }

            if (!tabSort.IsSelected)
            {
                return;
            }

            object oItem;

            if (!IsLoaded || !IsConnect || m_oSortItems == null || MyData == null
           || !(grdCtrlSort.ItemsSource is ArrayOfEditSortItem) || !grdViewSort.GetSelectedItem(out oItem))
            {
                return;
            }

            if (oItem == null)
            {
                return;
            }

            // With the trailing null, the last real item is at Count - 2, as in the condition
            // grid.
            if (m_oSortItems.Contains(null))
            {
                if (m_oSortItems.Count >= 2 && !oItem.Equals(m_oSortItems[m_oSortItems.Count - 2]))
                {
                    e.CanExecute = true;
                }
            }
            else
            {
                if (!oItem.Equals(m_oSortItems[m_oSortItems.Count - 1]))
                {
                    e.CanExecute = true;
                }
            }
        }

        /// <summary>
        /// Checks the edits in order: connection, table, at least one named field, quote string,
        /// conditions, sort items and auto-read. Each failed check shows a warning and returns with
        /// the dialog still open. Once all checks pass, it saves and closes with a true
        /// DialogResult.
        /// </summary>
        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Repeats the CanExecute gate, so the warning can still appear if the command is
            // invoked another way.
            if (!IsConnect)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotConnect),
                                                        MessageBoxButton.OK,
                                                        null,
                                                        "#AppName#"
                );
                return;
            }

            // A table name is required, because every generated query reads from it.
            if (string.IsNullOrEmpty(MyData.TableName))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_TableNoSelect),
                                                        MessageBoxButton.OK,
                                                        null,
                                                        "#AppName#"
                );
                return;
            }

            // Set when at least one field has a column name; fields without one are still written
            // to OdbcFields.
            bool bFieldHasObjectID = false;

            // The saved lists are cleared and rebuilt before the later checks. A warning after
            // this point leaves MyData with the rebuilt field list, and with the condition and
            // sort lists as far as they were rebuilt, while the dialog stays open.
            MyData.OdbcFields.Clear();

            foreach (EditFieldItem oItem in m_oFieldItems)
            {
                if (!string.IsNullOrEmpty(oItem.FieldName))
                {
                    bFieldHasObjectID = true;
                }

                MyData.OdbcFields.Add(OdbcField.Create(oItem.ObjectID, oItem.FieldName));
            }

            // Saving with no mapped column at all is refused.
            if (!bFieldHasObjectID)
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                                                       GetString(Const.ResourceKeys.MessageBoxText.W_FieldNoSelect),
                                                       MessageBoxButton.OK,
                                                       null,
                                                       "#AppName#"
                );
                return;
            }

            // The quote string must not be empty, because it is used to write column names into
            // the SQL.
            if (String.IsNullOrEmpty(MyData.QuoteText))
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                                                       GetString(Const.ResourceKeys.MessageBoxText.W_QuoteText),
                                                       MessageBoxButton.OK,
                                                       null,
                                                       "#AppName#"
                );
                return;
            }

            // In All mode the saved condition list stays empty, so conditions edited in the grid
            // are dropped on save.
            MyData.OdbcConditionItems.Clear();

            // 整合性チェック
            if (MyData.TargetSelection == EnumOdbcTargetSelection.Condition)
            {
                // In Condition mode every real condition is checked and saved in grid order.
                foreach (EditConditionItem oItem in m_oConditionItems)
                {
                    if (oItem != null)
                    {
                        // Every real condition needs a column name; the null new-entry row is
                        // skipped.
                        if (string.IsNullOrEmpty(oItem.FieldName))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(
                                                           GetString(Const.ResourceKeys.MessageBoxText.W_FieldNameEmpty),
                                                           MessageBoxButton.OK,
                                                           null,
                                                           "#AppName#"
                            );
                            return;
                        }

                        // 入力名
                        if (oItem.CompareTarget == EnumOdbcCompareTarget.Input
                        && !m_oFieldItems.ContainsObjectID(oItem.ObjectID))
                        {
                            // A condition that compares against an input must refer to an object
                            // that still has a field mapping.
                            MessageBoxBase.ShowWarnningLevelMessage(
                                                       GetString(Const.ResourceKeys.MessageBoxText.W_InputItemInValid),
                                                       MessageBoxButton.OK,
                                                       null,
                                                       "#AppName#"
                            );
                            return;
                        }

                        // Saved with both FixedData and ObjectID, whichever target is selected.
                        MyData.OdbcConditionItems.Add(OdbcConditionItem.Create(oItem.FieldName, oItem.FieldType, oItem.CompareType, oItem.CompareTarget, oItem.FixedData, oItem.ObjectID));
                    }
                }
            }
            // Re-links sort items to the current field mappings before they are checked and saved.
            UpdateSortItems();

            // Sort items are saved whether or not CanSort is true.
            MyData.OdbcSortItems.Clear();

            foreach (EditSortItem oItem in m_oSortItems)
            {
                if (oItem != null)
                {
                    // Every real sort item needs a column name.
                    if (string.IsNullOrEmpty(oItem.FieldName))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(
                                                               GetString(Const.ResourceKeys.MessageBoxText.W_FieldNameEmptySort),
                                                               MessageBoxButton.OK,
                                                               null,
                                                               "#AppName#"
                        );
                        return;
                    }

                    // Saved in the grid order, which is the order in which sorting is applied.
                    MyData.OdbcSortItems.Add(OdbcSortItem.Create(oItem.FieldName, oItem.FieldType, oItem.SortOrderType, oItem.ObjectID));
                }
            }


            // 自動読込
            if (!CanAutoRead || !MyData.IsAutoRead)
            {
                // Auto-read is dropped silently when it is unavailable or unchecked. Only an
                // enabled auto-read whose object has no field mapping blocks saving.
                MyData.IsAutoRead = false;

                MyData.AutoReadObjectID = string.Empty;
            }
            else if (!m_oFieldItems.ContainsObjectID(MyData.AutoReadObjectID))
            {
                // The auto-read object must still be mapped to a field; otherwise saving stops
                // with a warning.
                MessageBoxBase.ShowWarnningLevelMessage(
                                                       GetString(Const.ResourceKeys.MessageBoxText.W_AutoReadItemInValid),
                                                       MessageBoxButton.OK,
                                                       null,
                                                       "#AppName#"
                );

                return;
            }

            // Hand-written SQL is kept as typed. Otherwise the SQL and its placeholder spans are
            // rebuilt from the lists just saved.
            if (!MyData.IsManual)
            {
                ArrayOfExtractionItem oExtractionItems;

                // The spans returned here are saved together with the text, so the two always
                // match when generated.
                MyData.SqlCommand = CreateSqlCommand(out oExtractionItems);

                MyData.ExtractionItems = oExtractionItems;
            }

            // Setting DialogResult to true is what tells the caller that the settings were
            // accepted.
            DialogResult = true;

            Close();
        }

        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Only the connection is checked here; the other checks run when OK is executed.
            e.CanExecute = IsConnect;
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Failures in showing help are passed to HandleException with true, unlike the
                // other calls in this dialog.
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
        #endregion

    }
}
