/*
 * A dialog that edits the OdbcSettings object found in DataContext. It connects to an ODBC data
 * source, lets the user pick a table, maps each table field number to a DB column, and sets the
 * quote character. The connect command either reuses the stored data source after a CanConnect
 * test or opens OdbcDriverDialog. It then fills TableNameItems, chooses or asks for a table, sets
 * IsConnect and loads the column schema into DbFieldNameItems and DbFieldInfoItems. Preview,
 * ShowSql and OK all validate through ShowMessageBox first; OK also copies column length and type
 * into the mapped fields before closing. m_bInitialLoad is set by the Loaded handler and stops
 * schema refreshes from running before the window has loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.Common.Input.UI.Dialog;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// DB 항목 설정 창 코드 비하인드 입니다.
    /// </summary>
    public partial class SetODBCField
        : ThemedWindowBase
    {
        #region Static Resource Keys
        /// <summary>
        /// Holds the resource keys passed to GetString for the window caption, the table name item
        /// and the message box texts; some texts take format arguments, such as the connect error
        /// text or field display names.
        /// </summary>
        private class Const
        {
            #region ResourceKeys 
            public struct ResourceKeys
            {
                #region Window
                public struct Window
                {
                    public const string Title = "Window.Title";
                }
                #endregion

                #region ItemName
                public struct ItemName
                {
                    public const string TableName = "ItemName.TableName";
                }
                #endregion

                #region MessageBoxText
                public struct MessageBoxText
                {
                    public const string Q_NewConnection = "MessageBoxText.Q_NewConnection";
                    public const string W_ConnetFailed = "MessageBoxText.W_ConnetFailed";
                    public const string Q_TableNameManualInput = "MessageBoxText.Q_TableNameManualInput";
                    public const string W_TableDataGetError = "MessageBoxText.W_TableDataGetError";
                    public const string W_DataSourceNoSelect = "MessageBoxText.W_DataSourceNoSelect";
                    public const string W_NotConnect = "MessageBoxText.W_NotConnect";
                    public const string W_TableNoSelect = "MessageBoxText.W_TableNoSelect";
                    public const string W_DbFieldNoConversionValue = "MessageBoxText.W_DbFieldNoConversionValue";
                    public const string W_DbFieldNoValues = "MessageBoxText.W_DbFieldNoValues";
                    public const string W_QuoteTextEmpty = "MessageBoxText.W_QuoteTextEmpty";
                }
                #endregion
            }
            #endregion

        }
        #endregion

        #region Nested Types
        /// <summary>
        /// DB 컬럼의 이름, 타입, 길이 정보
        /// </summary>
        private class OdbcFieldInfo
        {
            public string FieldName { get; set; }

            public EnumSqlDataType SqlDataType { get; set; }

            public int MaxLength { get; set; }
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Backs QuoteTextItems; the constructor assigns a fresh two-item list, so each window
        /// replaces the registered default with its own list.
        /// </summary>
        private static readonly DependencyProperty QuoteTextItemsProperty =
            DependencyProperty.Register("QuoteTextItems",
            typeof(List<ComboBoxContent>),
            typeof(SetODBCField),
            new PropertyMetadata(new List<ComboBoxContent>()));
        #endregion

        #region Properties
        /// <summary>
        /// 로딩을 스킵하기 위해 씁니다.
        /// </summary>
        private Boolean m_bInitialLoad = false;

        /// <summary>
        /// 테이블 목록을 불러 오기 위한 Quote 문자 목록
        /// </summary>
        private List<ComboBoxContent> QuoteTextItems
        {
            get { return GetValue(QuoteTextItemsProperty) as List<ComboBoxContent>; }
            set { SetValue(QuoteTextItemsProperty, value); }
        }

        /// <summary>
        /// Each command has an Executed and CanExecute handler pair named after it further down;
        /// Preview and ShowSql are enabled only while IsConnect is true, and Connect, OK and Cancel
        /// are always enabled.
        /// </summary>
        public static RoutedCommand ConnectCommand = new RoutedCommand();
        public static RoutedCommand ShowSqlCommand = new RoutedCommand();
        public static RoutedCommand PreviewCommand = new RoutedCommand();
        public static RoutedCommand OkCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();

        /// <summary>
        /// 프리뷰 데이터 목록
        /// </summary>
        ArrayOfTableItem m_oPreviewData = new ArrayOfTableItem();

        /// <summary>
        /// Preview 버튼의 보이기 여부 속성
        /// </summary>
        public static readonly DependencyProperty IsShowDataProperty =
            DependencyProperty.Register("IsShowData",
            typeof(Boolean),
            typeof(SetODBCField),
            new PropertyMetadata(false));

        /// <summary>
        /// Preview 버튼의 보이기 여부 속성
        /// </summary>
        public Boolean IsShowData
        {
            get { return (Boolean)GetValue(IsShowDataProperty); }
            private set { SetValue(IsShowDataProperty, value); }
        }

        /// <summary>
        /// 입력 타입
        /// </summary>
        public static readonly DependencyProperty InputTypeProperty =
            DependencyProperty.Register("InputType",
            typeof(EnumInputType),
            typeof(SetODBCField),
            new PropertyMetadata(EnumInputType.Numeric));

        /// <summary>
        /// 입력 타입
        /// </summary>
        public EnumInputType InputType
        {
            // The getter is private, so outside code can only set it; the value, Numeric by
            // default, is read only when ShowSql and OK build MyData.SqlCommand through
            // CreateQueryStringForTableSerch.
            private get { return (EnumInputType)GetValue(InputTypeProperty); }
            set { SetValue(InputTypeProperty, value); }
        }
        /// <summary>
        /// Post 받은 데이터와 바인딩 되는 데이터 입니다.
        /// </summary>
        private OdbcSettings MyData
        {
            // Returns null when DataContext is not an OdbcSettings; only the Loaded handler checks
            // for that, and every other handler uses MyData directly, so DataContext must hold
            // OdbcSettings before any command runs.
            get { return DataContext as OdbcSettings; }
        }

        /// <summary>
        /// 연결 비트
        /// </summary>
        private Boolean IsConnect
        {
            // Becomes true only at the end of a successful ConnectCommandExecuted and is reset by
            // ConnectFailed; it drives the Preview and ShowSql CanExecute handlers and the first
            // check in ShowMessageBox.
            get { return (Boolean)GetValue(IsConnectProperty); }
            set { SetValue(IsConnectProperty, value); }
        }
        private static readonly DependencyProperty IsConnectProperty =
            DependencyProperty.Register("IsConnect",
            typeof(Boolean),
            typeof(SetODBCField),
            new PropertyMetadata(false));

        /// <summary>
        /// 데이터 연결 문자열
        /// </summary>
        private String DataSourceName
        {
            // Display name taken from the connection string by LibOdbc.GetDataSourceName, set on
            // load when a data source is already stored and again after each connect.
            get { return GetValue(DataSourceNameProperty) as String; }
            set { SetValue(DataSourceNameProperty, value); }
        }
        private static readonly DependencyProperty DataSourceNameProperty =
            DependencyProperty.Register("DataSourceName",
            typeof(String),
            typeof(SetODBCField),
            new PropertyMetadata(String.Empty));

        /// <summary>
        /// 테이블 이름 목록
        /// </summary>
        private List<string> TableNameItems
        {
            // Always replaced by a whole new list rather than edited in place; ConnectFailed sets
            // it to null, which the null check after CreateTableNames in ConnectCommandExecuted
            // covers.
            get { return GetValue(TableNameItemsProperty) as List<string>; }
            set { SetValue(TableNameItemsProperty, value); }
        }
        private static readonly DependencyProperty TableNameItemsProperty =
            DependencyProperty.Register("TableNameItems",
            typeof(List<string>),
            typeof(SetODBCField),
            new PropertyMetadata(new List<string>()));

        /// <summary>
        /// DB 컬럼이름 목록
        /// </summary>
        private List<string> DbFieldNameItems
        {
            // Column names of the selected table in schema order; grdViewField_ShownEditor hands
            // this list to the DB column combo box each time the editor opens.
            get { return GetValue(DbFieldNameItemsProperty) as List<string>; }
            set { SetValue(DbFieldNameItemsProperty, value); }
        }
        private static readonly DependencyProperty DbFieldNameItemsProperty =
            DependencyProperty.Register("DbFieldNameItems",
            typeof(List<string>),
            typeof(SetODBCField),
            new PropertyMetadata(new List<string>()));

        /// <summary>
        /// Built in the same pass and order as DbFieldNameItems, adding each column's length and
        /// SQL type; OkCommandExecuted looks entries up by FieldName to fill the mapped fields.
        /// </summary>
        private List<OdbcFieldInfo> DbFieldInfoItems
        {
            get { return GetValue(DbFieldInfoItemsProperty) as List<OdbcFieldInfo>; }
            set { SetValue(DbFieldInfoItemsProperty, value); }
        }
        private static readonly DependencyProperty DbFieldInfoItemsProperty =
            DependencyProperty.Register("DbFieldInfoItems",
            typeof(List<OdbcFieldInfo>),
            typeof(SetODBCField),
            new PropertyMetadata(new List<OdbcFieldInfo>()));

        #endregion

        #region Constructors
        /// <summary>
        /// 기본 생성자
        /// </summary>
        public SetODBCField()
        {
            // Builds the controls declared in XAML; the two quote choices use the same text for
            // display and value, a double quote and an opening square bracket.
            InitializeComponent();

            // Quote 콤보박스 초기화
            QuoteTextItems = new List<ComboBoxContent>
            {
                new ComboBoxContent("\"", "\""),  // 인용부호(") 
                new ComboBoxContent("[", "["), // 대괄호([)
            };

            // 창 캡션 초기화
            Title = this.GetString(Const.ResourceKeys.Window.Title);
        }
        #endregion

        #region Validation
        /// <summary>
        /// 메시지 표시 여부를 반환합니다.
        /// </summary>
        private Boolean ShowMessageBox()
        {
            // Returns true when a warning was shown and the caller must stop. Checks run in a
            // fixed order: connection, data source, table name, field mapping, quote text. Only
            // the first failure is reported, and focus moves to the control to fix where there is
            // one.
            String sMessage = string.Empty;

            //연결 여부 확인
            if (!IsConnect)
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                    this.GetString(Const.ResourceKeys.MessageBoxText.W_NotConnect),
                    MessageBoxButton.OK, null, "#AppName#");
                return true;
            }

            //데이터원본 선택 여부 확인
            if (String.IsNullOrEmpty(MyData.DataSource))
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                    this.GetString(Const.ResourceKeys.MessageBoxText.W_DataSourceNoSelect),
                    MessageBoxButton.OK, null, "#AppName#");
                Keyboard.Focus(btnConnect);
                return true;
            }

            //테이블 선택 여부 확인
            if (String.IsNullOrEmpty(MyData.TableName))
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                    this.GetString(Const.ResourceKeys.MessageBoxText.W_TableNoSelect),
                    MessageBoxButton.OK, null, "#AppName#");
                Keyboard.Focus(drpTableName);
                return true;
            }

            //필드 설정 에러 있는지 확인
            if (HasErrorDbFieldSetting(out sMessage))
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                    sMessage,
                    MessageBoxButton.OK, null, "#AppName#");
                return true;
            }

            //Quote 문자 비어있는지 확인
            if (String.IsNullOrEmpty(MyData.QuoteText))
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                    this.GetString(Const.ResourceKeys.MessageBoxText.W_QuoteTextEmpty),
                    MessageBoxButton.OK, null, "#AppName#");
                Keyboard.Focus(cmbQuoteText);
                return true;
            }

            return false;

        }


        /// <summary>
        /// Odbc 필드 배열에 에러가 있는지 반환합니다.
        /// </summary>
        private Boolean HasErrorDbFieldSetting(out String sMessage)
        {
            // sMessage stays empty when false is returned. Example: ConversionValue mapped to
            // column "ID" and ValueA to "Name" gives a count of 1 in both queries, so false. If
            // ValueA is also cleared, the second count is 0 and the values message is returned.
            sMessage = String.Empty;

            //번호 열거에 있는 객체들이 없는 컬럼이 없으면 통과
            var oNo = MyData.OdbcFields.Where(oItem => oItem.Number == EnumTableFieldNumber.ConversionValue && !string.IsNullOrEmpty(oItem.FieldName));
            // Exactly one ConversionValue field must have a DB column. Zero or two or more both
            // fail with the same message, so duplicate key mappings are rejected.
            if (oNo == null || oNo.Count() != 1)
            {
                //에러 메시지는 
                //{0} 필드는(은) 1개만 선택되어야 합니다.
                sMessage = this.GetString(
                    Const.ResourceKeys.MessageBoxText.W_DbFieldNoConversionValue,
                    DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableFieldNumber), EnumTableFieldNumber.ConversionValue));
                return true;
            }

            //열거에 있는 값들이 비어있는 컬럼이 있는지 확인합니다.
            var oValues = MyData.OdbcFields.Where(
                oItem => oItem.Number != EnumTableFieldNumber.ConversionValue
                && oItem.Number != EnumTableFieldNumber.ConversionRange
                && !string.IsNullOrEmpty(oItem.FieldName));
            // At least one field other than ConversionValue and ConversionRange must have a column.
            // ConversionRange is excluded, so mapping only those two still fails.
            if (oValues == null || oValues.Count() < 1)
            {
                //에러 메시지는 
                //{0} 필드는(은) 최소 1개 이상 선택되어야 합니다.
                sMessage = this.GetString(
                    Const.ResourceKeys.MessageBoxText.W_DbFieldNoValues,
                    DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableFieldNumber), EnumTableFieldNumber.ValueA), DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableFieldNumber), EnumTableFieldNumber.ValueJ));
                // The values message takes the display strings of ValueA and ValueJ as its two
                // format arguments, naming the first and last value fields.
                return true;
            }
            return false;

        }
        #endregion

        #region Methods

        /// <summary>
        /// 연결 실패시 초기화 합니다
        /// </summary>
        private void ConnectFailed()
        {
            // Leaves MyData untouched and only drops the connected flag and the table list, which
            // disables Preview and ShowSql until the next successful connect.
            IsConnect = false;
            TableNameItems = null;
        }

        /// <summary>
        /// 지정된 데이터 연결에 있는 테이블 이름 목록을 만듭니다.
        /// </summary>
        /// <param name="bIsExcel"></param>
        private void CreateTableNames(Boolean bIsExcel)
        {
            //데이터 연결에 있는 테이블 이름 목록을 반환합니다.
            List<string> sTableNames;
            try
            {
                // The Excel form of the table listing is used only when the user's IsExcel setting
                // and the bIsExcel flag from CanConnect are both true. Example: IsExcel checked
                // but the driver reports a non-Excel source, so false is passed.
                if (MyData.IsExcel && bIsExcel)
                {
                    LibOdbc.GetTableNameListFromDataSource
                       (LibOdbc.CreateConnectionString(MyData.DataSource, MyData.UserName, MyData.Password), true, out sTableNames);
                }
                else
                {
                    LibOdbc.GetTableNameListFromDataSource
                        (LibOdbc.CreateConnectionString(MyData.DataSource, MyData.UserName, MyData.Password), false, out sTableNames);
                }
            }
            catch (Exception ex)
            {
                // A failed listing is handled and turned into an empty list, so
                // ConnectCommandExecuted goes on to offer manual table name entry instead of
                // failing.
                HandleException(ex);
                sTableNames = new List<string>();
            }

            // 반환된 결과가 있으면
            if (sTableNames != null && sTableNames.Count > 0)
            {
                // 참조하는 DB 테이블의 목록을 연결매체에 열려있는 테이블 목록으로 갱신합니다.
                TableNameItems = sTableNames;
            }
            else
            {
                // A null or empty result is stored as a new empty list, never null, so callers
                // only need the Count check.
                TableNameItems = new List<string>();
            }
        } 

        /// <summary>
        /// 선택한 테이블에서 미리보기 데이터를 가져옵니다.
        /// </summary>
        private EnumResult GetTableDataSet(string sDataSourceConnetString, string sSelectedTableName, ArrayOfOdbcFieldItem oSettings, out DataSet oSelectedTableData)
        {
            // The out DataSet is never null. Cancel is returned only after a warning has been
            // shown. The query comes from Library.CreateQueryStringForPreview using the current
            // field mapping, Excel flag and quote text. The limit of 3 passed to
            // GetRowsDistinctColumns equals the number of preview slots made on load.
            oSelectedTableData = new DataSet();
            // The using block disposes the connection whether the read succeeds or throws.
            using (var oSqlConnection = new System.Data.Odbc.OdbcConnection(sDataSourceConnetString))
            {
                try
                {
                    System.Data.Odbc.OdbcCommand oCommand = new System.Data.Odbc.OdbcCommand(Library.CreateQueryStringForPreview(sSelectedTableName, oSettings, MyData.IsExcel, MyData.QuoteText), oSqlConnection);
                    oSqlConnection.Open();
                    System.Data.Odbc.OdbcDataReader reader = oCommand.ExecuteReader(CommandBehavior.SequentialAccess);
                    var dtRows = LibOdbc.GetRowsDistinctColumns(reader, MyData.TableName, 3);
                    oSelectedTableData.Tables.Add(dtRows);
                    reader.Close();
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                    MessageBoxBase.ShowWarnningLevelMessage(
                        this.GetString(Const.ResourceKeys.MessageBoxText.W_TableDataGetError),
                        MessageBoxButton.OK, null, "#AppName#");

                    // Resets the output so the caller never gets a partly filled DataSet after an
                    // error.
                    oSelectedTableData = new DataSet();
                    return EnumResult.Cancel;
                }
            }

            // 테이블 선택 여부 확인
            if (oSelectedTableData.Tables.Count < 1)
            {
                // Covers a run that finished without any table in the DataSet; the output is reset
                // and Cancel returned, as in the exception path.
                MessageBoxBase.ShowWarnningLevelMessage(
                    this.GetString(Const.ResourceKeys.MessageBoxText.W_TableDataGetError),
                    MessageBoxButton.OK, null, "#AppName#");

                oSelectedTableData = new DataSet();
                return EnumResult.Cancel;
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// 프리뷰 그리드에 초기 데이터를 반영합니다.
        /// </summary>
        private void InitializePreview()
        {
            // Clears each slot to null but keeps the count, so the preview grid keeps its fixed
            // rows and its unbound columns show blanks.
            for (int i = 0; i < m_oPreviewData.Count; i++)
            {
                m_oPreviewData[i] = null;
            }
        }

        /// <summary>
        /// DB Field 컬럼 목록 초기화
        /// </summary>
        private void RefreshFieldNameItems()
        {
            // Returns until the Loaded handler has set m_bInitialLoad, so table-name events raised
            // while bindings first load do not query the database.
            if (!this.m_bInitialLoad)
                return;

              // 컬럼이름 목록 초기화
            DbFieldNameItems = new List<string>();
            // Both lists are replaced up front, so the old table's columns disappear even when no
            // table is named or the schema read fails and the loop adds nothing.
            DbFieldInfoItems = new List<OdbcFieldInfo>();

            DataTable oSchemaTable = new DataTable();
            if (!string.IsNullOrEmpty(MyData.TableName))
            {
                try
                {
                    // 컬럼이름 목록 받아오기
                    LibOdbc.GetSchemaTableFromDataSource
                        (LibOdbc.CreateConnectionString(MyData.DataSource, MyData.UserName, MyData.Password),
                         MyData.TableName, MyData.IsExcel, out oSchemaTable);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                    oSchemaTable = new DataTable();
                }
            }

            // Each schema row gives ColumnName, ColumnSize and DataType; the name goes into both
            // lists at the same position, keeping DbFieldNameItems and DbFieldInfoItems aligned.
            foreach (DataRow row in oSchemaTable.Rows)
            {
                OdbcFieldInfo oItem = new OdbcFieldInfo()
                {
                    FieldName = row["ColumnName"].ToString(),
                    MaxLength = (int)row["ColumnSize"],
                    SqlDataType = LibOdbc.GetOdbcColumnDataType(row["DataType"])
                };

                // 컬럼이름 항목 만들기
                DbFieldNameItems.Add(oItem.FieldName);

                //타입, 길이 항목 만들기
                DbFieldInfoItems.Add(oItem);
            }

            // Rows previewed from the old table no longer match the new columns, so the slots are
            // cleared and the grid redrawn.
            InitializePreview();
            grdCtrlPreview.RefreshData();

        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Preview 실행 커맨드
        /// </summary>
        private void PreviewCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {

            // Validation includes the connection, table and mapping checks, so RefreshPreview only
            // runs with a complete setup.
            if (this.ShowMessageBox())
                return;
                
            RefreshPreview();
        }
        /// <summary>
        /// Clears the slots first so any early return leaves blank rows rather than stale ones.
        /// Then it fills slot i from row i of the fetched table. Example: a table yields 2 rows, so
        /// slots 0 and 1 are filled, the check at i = 2 returns, and slot 2 stays null.
        /// </summary>
        void RefreshPreview()
        {
            String message = String.Empty;
            this.InitializePreview();

            // 필드 설정 에러 있는지 확인
            if (HasErrorDbFieldSetting(out message))
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                    message,
                    MessageBoxButton.OK, null, "#AppName#");
                return;
            }

            try
            {
                //선택한 테이블의 쿼리 데이터를 가져옵니다.
                DataSet oSelectedTableData;
                if (this.GetTableDataSet(LibOdbc.CreateConnectionString(MyData.DataSource, MyData.UserName, MyData.Password),
                                         MyData.TableName, MyData.OdbcFields, out oSelectedTableData) != EnumResult.OK)
                    return;

                // 데이터 그리드에 레코드의 필드 정보를 입력
                for (int i = 0; i < m_oPreviewData.Count; i++)
                {
                    if (oSelectedTableData.Tables[0].Rows.Count < i + 1)
                        return;

                    TableItem oScheduleData = null;
                    // Turns row i into a TableItem according to the field-number-to-column mapping
                    // in MyData.OdbcFields.
                    Manager.Table.GetTableItemFromDataTable(oSelectedTableData.Tables[0], i, MyData.OdbcFields, out oScheduleData);

                    this.m_oPreviewData[i] = oScheduleData;

                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                MessageBoxBase.ShowWarnningLevelMessage(
                    this.GetString(Const.ResourceKeys.MessageBoxText.W_TableDataGetError),
                    MessageBoxButton.OK, null, "#AppName#");
            }
        }

        /// <summary>
        /// 로드된 이벤트 핸들러
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The finally block sets m_bInitialLoad even after the early return for a null MyData
            // or an exception, so this setup runs at most once per window.
            try
            {
                // 로딩시 반복되지 않도록 검사 합니다.
                if (!m_bInitialLoad)
                {
                    if (MyData == null)
                        return;

                    // 목적지 설정 도구상자의 Path, Name 조합이 데이터원본이 되므로 잘라서 할당합니다.
                    if (!string.IsNullOrEmpty(MyData.DataSource))
                    {
                        // Only a stored data source gives a name here; a new settings object
                        // leaves DataSourceName empty until the first connect.
                        DataSourceName =
                            LibOdbc.GetDataSourceName(LibOdbc.CreateConnectionString(MyData.DataSource, MyData.UserName, MyData.Password));
                    }

                    // 테이블 이름 초기화 할당
                    TableNameItems = new List<string>();

                    // A missing or empty field list is replaced by the default sequence of table
                    // field numbers, so the field grid always has rows to map.
                    if (MyData.OdbcFields == null || MyData.OdbcFields.Count == 0)
                    {
                        // Odbc 필드 시퀀스 생성 할당 
                        MyData.OdbcFields = ArrayOfOdbcFieldItem.CreateItemsOfTableFieldNumbers();
                    }

                    grdViewField.BestFitColumns();

                    // Quote 기본값 설정
                    if (String.IsNullOrEmpty(MyData.QuoteText))
                    {
                        // Defaults to the double quote, the first entry of QuoteTextItems, so the
                        // quote check in ShowMessageBox passes unless the user clears it.
                        MyData.QuoteText = "\"";
                    }

                    // 미리보기 데이터 할당
                    m_oPreviewData = new ArrayOfTableItem();
                    // Three null slots fix the preview at three rows; InitializePreview and
                    // RefreshPreview work through these slots by index and never change their
                    // count.
                    m_oPreviewData.Add(null);
                    m_oPreviewData.Add(null);
                    m_oPreviewData.Add(null);

                    grdCtrlPreview.ItemsSource = m_oPreviewData;

                    grdViewPreview.BestFitColumn(colPreviewNo);
                    grdViewField.BestFitColumn(colFieldNo);
                    grdViewPreview.BestFitColumn(colPreviewNo);
                    // Connecting is the first step, since preview, SQL and the field columns all
                    // depend on it.
                    btnConnect.Focus();
                }
            }
            finally
            {
                m_bInitialLoad = true;
            }

        }
        private void drpTableName_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Both table-name events lead here; the m_bInitialLoad guard inside makes calls before
            // load harmless.
            RefreshFieldNameItems();

        }
        private void drpTableName_Updated(object sender, EventArgs e)
        {
            RefreshFieldNameItems();
        }

        /// <summary>
        /// 필드 그리드의 값이 변경될때 셀 이벤트
        /// </summary>
        private void grdViewField_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Edits raised before the window has loaded are ignored.
            if (!IsLoaded)
                return;

            if (e.Row != null && (e.Row is OdbcFieldItem))
            {
                // 필드 칼럼이 바뀐 경우
                if (e.Column == colFieldDbFieldName && e.Value != e.OldValue)
                {
                    // The != above compares object references, so two different string instances
                    // holding the same column name would pass it; these Equals checks return when
                    // the values match by content.
                    if (e.OldValue != null)
                    {
                        if (e.OldValue.Equals(e.Value))
                            return;
                    }
                    if (e.Value != null)
                    {
                        if (e.Value.Equals(e.OldValue))
                            return;
                    }
                    // Commits the editor value to the row at once, then redraws that row so its
                    // unbound DB column cell shows the new FieldName.
                    this.grdViewField.PostEditor();
                    grdCtrlField.RefreshRow(e.RowHandle);
                }
            }
        }

        /// <summary>
        /// 필드 그리드의 값이 변경될때 셀 이벤트
        /// </summary>
        private void grdViewField_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
        }

        /// <summary>
        /// 비우만 칼럼 데이터를 채워주는 이벤트
        /// </summary>
        private void grdCtrlField_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // 그리드에서 필드 항목 개체로 형변환

            OdbcFieldItem oItem =
                grdCtrlField.GetRowByListIndex(e.ListSourceRowIndex) as OdbcFieldItem;

            // 비우만 섹션 칼럼인지 확인
            // 순번 칼럼이면
            if (e.Column.Name == "colFieldNo" && e.IsGetData)
            {
                // The number is the row's visible index plus one, so it follows the grid's current
                // sort and filter: the first visible row shows 1.
                e.Value = grdCtrlField.GetRowVisibleIndexByHandle(grdCtrlField.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
            }
            else if (e.Column.Name == colFieldTableNumber.Name && e.IsGetData)
            {
                // Shows the display string of the row's table field number.
                e.Value = DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableFieldNumber), oItem.Number);
            }
            else if (e.Column.Name == colFieldDbFieldName.Name && e.IsGetData && oItem != null)
            {
                // 리스트에서 읽을떼
                e.Value = oItem.FieldName;
            }
        }

        /// <summary>
        /// DB란목 그리드의 편집기가 보일때
        /// </summary>
        private void grdViewField_ShownEditor(object sender, EditorEventArgs e)
        {
            // The combo box gets DbFieldNameItems each time it is shown, so it always lists the
            // columns of the latest refresh, even after the list has been replaced.
            if (e.Column == null || e.Editor == null)
                return;


            //DB 컬럼이름 콤보박스 편집기의 완성된 아이템 소스 지정
            if (e.Column.Name == colFieldDbFieldName.Name && e.Editor is DevExpress.Xpf.Editors.ComboBoxEdit)
                (e.Editor as DevExpress.Xpf.Editors.ComboBoxEdit).ItemsSource = DbFieldNameItems;
        }

        /// <summary>
        /// Preview 그리드에 제어값을 출력하는 경우 데이터를 처리하는 이벤트에
        ///  여기서 데이터를 비우만 칼럼에 채워줍니다.
        /// </summary>
        private void grdCtrlPreview_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Every branch returns null for an empty slot, so unused preview rows stay blank.
            // ValueA to ValueJ read Values at indexes 0 to 9, and an index past the array's end
            // also gives null. Example: a row with 3 values shows A to C and leaves D to J blank.
            TableItem oItem =
                grdCtrlPreview.GetRowByListIndex(e.ListSourceRowIndex) as TableItem;

            // 비우만 섹션 순번 칼럼이면
            if (e.Column.Name == "colPreviewNo" && e.IsGetData)
            {
                if (oItem != null)
                    e.Value = grdCtrlPreview.GetRowVisibleIndexByHandle(grdCtrlPreview.GetRowHandleByListIndex(e.ListSourceRowIndex)) + 1;
                else
                    e.Value = null;
            }

            else if (e.Column.Name == "colPreviewConversionValue" && e.IsGetData)
            {
                if (oItem != null)
                    e.Value = oItem.ConversionValue;
                else
                    e.Value = null;

            }
            else if (e.Column.Name == "colPreviewConversionRange" && e.IsGetData)
            {
                if (oItem != null)
                    e.Value = oItem.ConversionRange;
                else
                    e.Value = null;

            }
            else if (e.Column.Name == "colPreviewCondition" && e.IsGetData)
            {
                // A filled row always shows the display string of EnumTableCondition.Equal,
                // whatever data the row holds.
                if (oItem != null)
                    e.Value = DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableCondition), EnumTableCondition.Equal);
                else
                    e.Value = null;
            }
            else if (e.Column.Name == "colPreviewValueA" && e.IsGetData)
            {
                int index = 0;

                if (oItem != null && oItem.Values != null && oItem.Values.Length > index)
                    e.Value = oItem.Values[index];
                else
                    e.Value = null;

            }
            else if (e.Column.Name == "colPreviewValueB" && e.IsGetData)
            {
                int index = 1;

                if (oItem != null && oItem.Values != null && oItem.Values.Length > index)
                    e.Value = oItem.Values[index];
                else
                    e.Value = null;

            }
            else if (e.Column.Name == "colPreviewValueC" && e.IsGetData)
            {
                int index = 2;

                if (oItem != null && oItem.Values != null && oItem.Values.Length > index)
                    e.Value = oItem.Values[index];
                else
                    e.Value = null;

            }
            else if (e.Column.Name == "colPreviewValueD" && e.IsGetData)
            {
                int index = 3;

                if (oItem != null && oItem.Values != null && oItem.Values.Length > index)
                    e.Value = oItem.Values[index];
                else
                    e.Value = null;

            }
            else if (e.Column.Name == "colPreviewValueE" && e.IsGetData)
            {
                int index = 4;

                if (oItem != null && oItem.Values != null && oItem.Values.Length > index)
                    e.Value = oItem.Values[index];
                else
                    e.Value = null;

            }
            else if (e.Column.Name == "colPreviewValueF" && e.IsGetData)
            {
                int index = 5;

                if (oItem != null && oItem.Values != null && oItem.Values.Length > index)
                    e.Value = oItem.Values[index];
                else
                    e.Value = null;

            }
            else if (e.Column.Name == "colPreviewValueG" && e.IsGetData)
            {
                int index = 6;

                if (oItem != null && oItem.Values != null && oItem.Values.Length > index)
                    e.Value = oItem.Values[index];
                else
                    e.Value = null;

            }
            else if (e.Column.Name == "colPreviewValueH" && e.IsGetData)
            {
                int index = 7;

                if (oItem != null && oItem.Values != null && oItem.Values.Length > index)
                    e.Value = oItem.Values[index];
                else
                    e.Value = null;

            }
            else if (e.Column.Name == "colPreviewValueI" && e.IsGetData)
            {
                int index = 8;

                if (oItem != null && oItem.Values != null && oItem.Values.Length > index)
                    e.Value = oItem.Values[index];
                else
                    e.Value = null;

            }
            else if (e.Column.Name == "colPreviewValueJ" && e.IsGetData)
            {
                int index = 9;

                if (oItem != null && oItem.Values != null && oItem.Values.Length > index)
                    e.Value = oItem.Values[index];
                else
                    e.Value = null;
            }

        }

        /// <summary>
        /// 미리보기 그리드 속성 트랙
        /// </summary>
        private void grdCtrlPreview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // e.Handled takes the result of MoveFocusTab, given the OK and Cancel buttons as one
            // group and the preview, field grid, check boxes, ShowSql and Connect controls as the
            // other.
            e.Handled = e.MoveFocusTab(new UIElement[] { btnOK, btnCancel },
                                       new UIElement[] { btnPreview,
                                    grdCtrlField, chkIsShowData, chkIsExcel, btnShowSql,btnConnect});
        }

        /// <summary>
        /// Preview 실행할 수 있을 때
        /// </summary>
        private void PreviewCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Preview needs a live connection, so it stays disabled until a connect succeeds.
            e.CanExecute = IsConnect;
        }
        #endregion

        #region Command Event Handlers
        /// <summary>
        /// When a data source is stored, the user is asked: No reuses it after a CanConnect test,
        /// Yes opens the driver dialog, and Cancel aborts. Then the data source name and table list
        /// are refreshed. An empty list leads to manual entry, and a stored table name missing from
        /// the list is replaced by the first listed table. Then IsConnect is set and the columns
        /// are loaded.
        /// </summary>
        private void ConnectCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 데이터원본 목적지 설정 유무
            Boolean bNewConnect = true;

            // 엑셀 체크여부
            Boolean bIsExcel = false;

            // 데이터원본 설정이 있으면
            if (!string.IsNullOrEmpty(MyData.DataSource))
            {
                MessageBoxResult oRet = MessageBoxBase.ShowQuestionLevelMessage(
                    this.GetString(Const.ResourceKeys.MessageBoxText.Q_NewConnection),
                    MessageBoxButton.YesNoCancel, null, "#AppName#");

                // No keeps the current connection, but only if it still connects; CanConnect also
                // reports whether the source is Excel. Yes falls through with bNewConnect still
                // true.
                if (oRet == MessageBoxResult.No)
                {
                    string sMessage;
                    if (!LibOdbc.CanConnect(LibOdbc.CreateConnectionString(MyData.DataSource, MyData.UserName, MyData.Password), out bIsExcel, out sMessage))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(
                            Const.ResourceKeys.MessageBoxText.W_ConnetFailed, sMessage),
                            MessageBoxButton.OK, null, "#AppName#");
                        ConnectFailed();
                        return;
                    }
                    bNewConnect = false;
                }
                else if (oRet == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            //새로 연결에 들어가면
            if (bNewConnect)
            {
                EnumResult oRet = EnumResult.Cancel;

                //odbc 연결창 띄우기
                OdbcDriverDialog dlgSetting = new OdbcDriverDialog();
                try
                {
                    // An exception from the driver dialog counts as a cancel and ends in the
                    // no-data-source warning.
                    oRet = dlgSetting.ShowDialog(this);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                    oRet = EnumResult.Cancel;
                }

                // The connection chosen in the dialog is tested before it is stored, so a failure
                // leaves MyData with its previous data source and credentials.
                if (oRet == EnumResult.OK)
                {
                    // 연결 버튼을 눌렀고 창이 통과 되면 DataSource 검사 시도 후 테이블 이룸을 받음
                    string sMessage;

                    //연결 여부 확인(이때 엑섹 선택여부 받아옴)

                    if (!LibOdbc.CanConnect(LibOdbc.CreateConnectionString(dlgSetting.SecureConnectionString, dlgSetting.SecureUserID, dlgSetting.SecurePassword), out bIsExcel, out sMessage))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(
                            Const.ResourceKeys.MessageBoxText.W_ConnetFailed, sMessage),
                            MessageBoxButton.OK, null, "#AppName#");
                        this.ConnectFailed();
                        return;
                    }
                }
                else
                {
                    MessageBoxBase.ShowWarnningLevelMessage(
                        this.GetString(Const.ResourceKeys.MessageBoxText.W_DataSourceNoSelect),
                        MessageBoxButton.OK, null, "#AppName#");
                    this.ConnectFailed();
                    return;
                }


                // 설정 도구상자에 DB칸에 경로 설정
                MyData.DataSource = dlgSetting.SecureConnectionString;
                // The connection string and credentials are written to MyData only after the test
                // passed.
                MyData.UserName = dlgSetting.SecureUserID;
                MyData.Password = dlgSetting.SecurePassword;
            }

            // 목적지 설정 도구상자의 Path, Name 조합이 데이터원본이 되므로 잘라서 할당합니다.
            DataSourceName =
                LibOdbc.GetDataSourceName(LibOdbc.CreateConnectionString(MyData.DataSource, MyData.UserName, MyData.Password));

            // 갱신되는 테이블 이름 목록 할당
            CreateTableNames(bIsExcel);

            //내용이 없으면 테이블 유무 확인
            if (TableNameItems == null || TableNameItems.Count < 1)
            {
                // With no tables listed, the user may type a table name; Cancel here, or anything
                // other than OK in the entry dialog, ends in ConnectFailed.
                if (MessageBoxBase.ShowQuestionLevelMessage(
                        this.GetString(Const.ResourceKeys.MessageBoxText.Q_TableNameManualInput),
                        MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
                {
                    this.ConnectFailed();
                    return;
                }

                //수동 입력 대화창 띄우기
                SetODBCTableName dlgTable = new SetODBCTableName(this.MyData.TableName) { Owner = this };

                //성공하지 못했으면
                if (dlgTable.ShowDialog() != EnumResult.OK)
                {
                    this.ConnectFailed();
                    return;
                }
                // The entry dialog returns the name through its DataContext, read here as a
                // String.
                MyData.TableName = dlgTable.DataContext as String;
            }

            //대화창 반환값에 테이블 이름이 TableNameItems에 포함되지 않으면
            else if (!TableNameItems.Contains(MyData.TableName))
            {
                // 해당 테이블 이름 목록의 첫번째 값을 할당
                MyData.TableName = TableNameItems[0];
            }

            // 연결되었다면
            IsConnect = true;

            // Resets the focus of the field grid before its column choices are reloaded.
            this.grdViewField.InitializeFocus();

            // Runs after MyData.TableName is final, so the column list matches the chosen table.
            RefreshFieldNameItems();
        }

        /// <summary>
        /// DataSource Connect 실행할 수 있을 때
        /// </summary>
        private void ConnectCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Connecting is always allowed, including reconnecting to change the source.
            e.CanExecute = true;
        }

        /// <summary>
        /// ShowSql 실행 커맨드
        /// </summary>
        private void ShowSqlCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The generated query is stored on MyData here too, so it stays on the bound object
            // even if the dialog is later cancelled.
            if (ShowMessageBox())
                return;

            /// 엑스포트 전에 SqlCommand 확인
            MyData.SqlCommand = Library.CreateQueryStringForTableSerch(MyData.TableName, MyData.OdbcFields, MyData.IsExcel, InputType, MyData.QuoteText);

            // 메시지 박스로 Sql 출력
            MessageBoxBase.ShowNormalLevelMessage(MyData.SqlCommand,
                                                  MessageBoxButton.OK, null, "#AppName#");
        }

        /// <summary>
        /// ShowSql 실행 할 수 있을 때
        /// </summary>
        private void ShowSqlCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsConnect;
        }


        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // After validation the query is rebuilt, then each mapped field takes MaxLength and
            // SqlDataType from the first schema entry with the same column name. Fields with no
            // match keep their previous values. Example: a field mapped to "ID" copies the length
            // and type read for "ID".
            if (ShowMessageBox())
                return;

            /// 엑스포트 전에 SqlCommand 확인
            MyData.SqlCommand = Library.CreateQueryStringForTableSerch(MyData.TableName, MyData.OdbcFields, MyData.IsExcel, InputType, MyData.QuoteText);

            foreach (var oItem in MyData.OdbcFields)
            {
                var matchedItem = DbFieldInfoItems.Where(oInfo => oInfo.FieldName == oItem.FieldName);
                if (matchedItem != null && matchedItem.Count() >= 1)
                {
                    var fieldInfo = matchedItem.First();
                    oItem.MaxLength = fieldInfo.MaxLength;
                    oItem.SqlDataType = fieldInfo.SqlDataType;
                }
            }

            //대화창 반환
            this.DialogResult = true;
            this.Close();
        }

        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Closes with false; this handler does not undo changes that bindings have already
            // written to MyData.
            this.DialogResult = false;

            this.Close();
        }

        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        #endregion

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens help for this window's HelpId; any exception is passed to HandleException
                // with its flag set to true.
                MLDesign.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
    }
}
