/*
 * ODBC helper routines built on System.Data.Odbc. AnalyzeConnectionString moves the uid and pwd
 * keys out of a connection string into Base64 strings, producing a credential-free string plus two
 * encoded values that CreateConnectionString recombines. The other methods open short-lived
 * connections to probe a data source, list its tables, and read column schemas and row counts, and
 * they build SELECT text. Table and field names pass through ConvertTableNameForQuery and
 * ConvertFieldNameForQuery, which add backquotes when the caller's bIsExcel flag is set.
 * Connection and query exceptions reach the caller, except in CanConnect.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common.Table;

namespace TELRIVIA.MLV5
{
    /// <summary>ODBCライブラリ</summary>
    public class LibOdbc
    {
        /// <summary>ユーザIDとパスワードを隠した接続文字列とユーザIDとパスワードを秘匿文字化したものを取得する。</summary>
        /// <param name="sRawConnectionString">指定したODBC接続文字列</param>
        /// <param name="SecureConnectionString">ユーザIDとパスワードを隠した接続文字列</param>
        /// <param name="sSecureUserId">秘匿文字化したユーザID</param>
        /// <param name="sSecurePassword">秘匿文字化したPassword</param>
        public static void AnalyzeConnectionString(string sRawConnectionString, out string SecureConnectionString, out string sSecureUserId, out string sSecurePassword)
        {
            // All three outputs start empty, so a null or empty input string returns three empty
            // strings without parsing.
            SecureConnectionString = string.Empty;
            sSecureUserId = string.Empty;
            sSecurePassword = string.Empty;
            if (!string.IsNullOrEmpty(sRawConnectionString))
            {
                // The builder parses the string into key/value pairs and throws an
                // ArgumentException for a malformed string. Keys match regardless of case, so
                // "UID" and "uid" are the same entry.
                OdbcConnectionStringBuilder oOdbcConnectionStringBuilder = new OdbcConnectionStringBuilder(sRawConnectionString);
                // ユーザＩＤの秘匿値の作成
                if (oOdbcConnectionStringBuilder.ContainsKey("uid"))
                {
                    // ユーザ名をBASE64文字列に変換する
                    sSecureUserId = Convert.ToBase64String(Encoding.Unicode.GetBytes(oOdbcConnectionStringBuilder["uid"].ToString()));
                    // The value is encoded as Base64 of its UTF-16 (Encoding.Unicode) bytes and
                    // then removed, so the returned connection string no longer carries the user
                    // id. CreateConnectionString decodes with the same encoding.
                    oOdbcConnectionStringBuilder.Remove("uid");
                }

                // パスワードの秘匿値の作成
                if (oOdbcConnectionStringBuilder.ContainsKey("pwd"))
                {
                    // パスワードをBASE64文字列に変換する
                    sSecurePassword = Convert.ToBase64String(Encoding.Unicode.GetBytes(oOdbcConnectionStringBuilder["pwd"].ToString()));
                    // The password gets the same treatment: encode it, then remove it from the
                    // builder before the remaining keys are written out.
                    oOdbcConnectionStringBuilder.Remove("pwd");
                }

                // ユーザIDとパスワードを秘匿した接続文字列作成
                SecureConnectionString = oOdbcConnectionStringBuilder.ConnectionString;
            }
        }

        /// <summary>ユーザIDとパスワードの秘匿値から接続文字列を作成する</summary>
        /// <param name="SecureConnectionString">ユーザIDとパスワードを隠した接続文字列</param>
        /// <param name="sSecureUserId">秘匿文字化したユーザID</param>
        /// <param name="sSecurePassword">秘匿文字化したPassword</param>
        /// <returns>ODBC接続文字列</returns>
        public static string CreateConnectionString(string SecureConnectionString, string sSecureUserId, string sSecurePassword)
        {
            // Reverse of AnalyzeConnectionString: uid and pwd are decoded from Base64 into UTF-16
            // text and added only when the secure string lacks them. A key already present wins
            // over the encoded argument.
            OdbcConnectionStringBuilder oOdbcConnectionStringBuilder = new OdbcConnectionStringBuilder(SecureConnectionString);
            // ＢＡＳＥ64文字列からユーザＩＤを復号化する
            if (!oOdbcConnectionStringBuilder.ContainsKey("uid"))
            {
                // Convert.FromBase64String throws on null or on text that is not valid Base64, and
                // the exception is not caught here.
                oOdbcConnectionStringBuilder["uid"] = Encoding.Unicode.GetString(Convert.FromBase64String(sSecureUserId));
            }
            // ＢＡＳＥ64文字列からパスワードを復号化する
            if (!oOdbcConnectionStringBuilder.ContainsKey("pwd"))
            {
                oOdbcConnectionStringBuilder["pwd"] = Encoding.Unicode.GetString(Convert.FromBase64String(sSecurePassword));
            }
            // The builder writes all keys, including the ones just added, back out as one
            // connection string.
            return oOdbcConnectionStringBuilder.ToString();
        }

        public static bool CanConnect(string sDataSourceConnetString, out bool bIsExcel, out string sError)
        {
            // Tests reachability with a real open; true means the open succeeded. On any exception
            // the message goes into sError and false is returned, with bIsExcel left false.
            sError = string.Empty;
            bIsExcel = false;
            try
            {
                // データソースに接続確認する
                using (var oConnection = new OdbcConnection(sDataSourceConnetString))
                {
                    oConnection.Open();
                    // Exact, case-sensitive comparison of the driver-reported DataSource with
                    // "EXCEL"; GetTableNameListFromDataSource instead looks for the text anywhere
                    // and ignores case.
                    if (oConnection.DataSource == "EXCEL")
                    {
                        bIsExcel = true;
                    }
                    oConnection.Close();
                }
                return true;
            }
            catch (Exception e)
            {
                sError = e.Message;
            }
            return false;
        }

        /// <summary>ODBC接続文字列からペアのキーの値を取得する</summary>
        /// <param name="sDataSourceConnetString">指定したODBC接続文字列</param>
        /// <returns>ODBCデータソース名</returns>
        public static string GetDataSourceName(string sDataSourceConnetString)
        {
            // Reads the dsn key first, and the filedsn key only when dsn is absent or empty, then
            // reduces either to its file-name part. With neither key, an empty string is returned.
            string sDataSourceName = string.Empty;
            var oDataSource = new OdbcConnectionStringBuilder(sDataSourceConnetString);
            // ＤＳＮ名からファイルパスを取得する
            if (oDataSource.ContainsKey("dsn"))
            {
                sDataSourceName = oDataSource["dsn"].ToString();
            }
            if (string.IsNullOrEmpty(sDataSourceName))
            {
                // ファイルから指定されるＤＳＮ名からファイルパスを取得する
                if (oDataSource.ContainsKey("filedsn"))
                {
                    sDataSourceName = oDataSource["filedsn"].ToString();
                }
            }
            // Path.GetFileName drops any directory, so a filedsn value of folder\sales.dsn becomes
            // sales.dsn and a bare DSN name passes through unchanged.
            if (!string.IsNullOrEmpty(sDataSourceName))
            {
                // ファイルパスからファイル名を分解する
                sDataSourceName = System.IO.Path.GetFileName(sDataSourceName);
            }
            return sDataSourceName;
        }

        /// <summary>データソースから使用するデータベース名を取得する</summary>
        /// <param name="sDataSourceConnetString">指定したODBC接続文字列</param>
        /// <returns>データベース名</returns>
        public static string GetDataBaseName(string sDataSourceConnetString)
        {
            // Opens a connection only to read the database the driver reports as current. Open
            // failures are not caught, and the using block disposes the connection.
            string sDataBaseName = string.Empty;
            using (var oConnection = new OdbcConnection(sDataSourceConnetString))
            {
                // DSNの接続文字列に「Initial Catalog」が設定されているものから使用データベース名を取得する
                oConnection.Open();
                sDataBaseName = oConnection.Database;
            }
            return sDataBaseName;
        }

        /// <summary>指定した接続文字列のODBCデータソースから全テーブル名一覧を取得する</summary>
        /// <param name="sConnectionString">指定したODBC接続文字列</param>
        /// <param name="bIsExcel">Excelファイルのシートの場合true、それ以外false（指定なしの場合、ODBCから自動取得）</param>
        /// <param name="oNameList">データベースの取得したテーブル名一覧</param>
        public static void GetTableNameListFromDataSource(string sConnectionString, bool bIsExcel, out List<string> oNameList)
        {
            // Collects table names from the driver's "Tables" schema collection. Sheet filtering
            // applies only when the caller passes bIsExcel and the driver's DataSource contains
            // "EXCEL" in any case. Otherwise only rows whose TABLE_TYPE is TABLE are kept, which
            // drops views and system tables.
            oNameList = new List<string>();
            bool bExcel = false;
            DataSet oDataSet = new DataSet();

            // サーバのＯＤＢＣデータソースに接続してテーブル名一覧を取得する
            using (OdbcConnection oConnection = new OdbcConnection(sConnectionString))
            {
                oConnection.Open();
                // Case-insensitive substring test on the driver-reported DataSource, looser than
                // the exact match in CanConnect.
                if (oConnection.DataSource.IndexOf("EXCEL", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    bExcel = true;
                }
                // テーブル名一覧の取得
                DataTable oDataTable = oConnection.GetSchema("Tables", null);
                // A copy of the schema table goes into the DataSet so the rows can be walked after
                // the connection is disposed.
                oDataSet.Tables.Add(oDataTable.Copy());
            }

            // 使用できるテーブル名一覧
            foreach (DataRow oRow in oDataSet.Tables[0].Rows)
            {
                // Rows with an empty TABLE_NAME are skipped in both modes.
                string sTableName = oRow["TABLE_NAME"].ToString();
                string sTableType = oRow["TABLE_TYPE"].ToString();
                if (!string.IsNullOrEmpty(sTableName))
                {
                    // Excelの場合、テーブル指定は除外してシートを取得する
                    if (bIsExcel && bExcel)
                    {
                        // A name wrapped in single quotes has its trailing quotes trimmed before
                        // the check, because the "$" then sits before the quote: 'Sheet 1$'
                        // becomes 'Sheet 1$ and passes. Names not ending in "$" are skipped, and a
                        // lone quote trims to empty and is skipped too.
                        string sWorkingName = sTableName;
                        if (sWorkingName.StartsWith("'", StringComparison.InvariantCultureIgnoreCase) &&
                            sWorkingName.EndsWith("'", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // 末尾の「'」を除去する
                            sWorkingName = sWorkingName.TrimEnd(new char[] { '\'' });
                        }

                        // Excelシートはテーブル名が「$」で終わっているものをテーブル名として設定する。
                        if (string.IsNullOrEmpty(sWorkingName) || (sWorkingName[sWorkingName.Length - 1] != '$'))
                        {
                            continue;
                        }
                    }
                    // ODBCの場合、使用テーブル以外は除外する
                    else if (!string.Equals(sTableType, "TABLE", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Outside the sheet case, any TABLE_TYPE other than TABLE, compared
                        // ignoring case, is left out.
                        continue;
                    }
                    // The original TABLE_NAME, quotes included, goes into the list; the trimmed
                    // form serves only for the check.
                    oNameList.Add(sTableName);
                }
            }
        }

        /// <summary>指定したデータソースから、表示データの取得</summary>
        /// <param name="sDataSourceConnetString">指定したODBC接続文字列</param>
        /// <param name="sSelectedTableName">指定テーブル名</param>
        /// <param name="bIsExcel">Excelファイルのシートの場合true、それ以外false（指定なしの場合、ODBCから自動取得）</param>
        /// <param name="oSchemaTable">テーブルスキーマ情報</param>
        public static void GetSchemaTableFromDataSource(string sDataSourceConnetString, string sSelectedTableName, bool bIsExcel, out DataTable oSchemaTable)
        {
            // Reads column metadata by executing SELECT * against the table and asking the reader
            // for its schema; no data rows are read.
            oSchemaTable = new DataTable();
            using (OdbcConnection oConnection = new OdbcConnection(sDataSourceConnetString))
            {
                oConnection.Open();
                // The query text comes from CreateQueryStringForAllField, so sheet names get
                // backquotes when bIsExcel is set.
                OdbcCommand oCommand = new OdbcCommand(CreateQueryStringForAllField(sSelectedTableName, bIsExcel), oConnection);
                // 列定義情報取得の際はKeyInfoに設定する
                using (OdbcDataReader oReader = oCommand.ExecuteReader(CommandBehavior.KeyInfo))
                {
                    // With KeyInfo the provider is asked to fill in key and base-column details as
                    // well; the schema table has one row per result column.
                    oSchemaTable = oReader.GetSchemaTable();
                }
            }
        }

        /// <summary>指定したデータソースから、データの行数の取得</summary>
        /// <param name="sConnectionString">指定したODBC接続文字列</param>
        /// <param name="sTableName">指定テーブル名</param>
        /// <param name="bIsExcel">Excelファイルのシートの場合true、それ以外false（指定なしの場合、ODBCから自動取得）</param>
        public static int GetTableDataRowCount(string sConnectionString, string sTableName, bool bIsExcel)
        {
            // oValue stays null if the command returns nothing, and the count is then 0.
            object oValue = null;
            // サーバのODBCデータソースに接続してテーブル行数を取得する

            using (OdbcConnection oConnection = new OdbcConnection(sConnectionString))
            {
                oConnection.Open();
                StringBuilder sqlBuild = new StringBuilder();
                // The table name passes through ConvertTableNameForQuery, giving e.g. SELECT
                // COUNT(*) FROM `Sheet1$` for Excel.
                sqlBuild.Append("SELECT COUNT(*) FROM ");
                sqlBuild.Append(ConvertTableNameForQuery(sTableName, bIsExcel));

                // コマンドの発行
                OdbcCommand oCommand = new OdbcCommand(sqlBuild.ToString(), oConnection);
                // ExecuteScalar returns the first column of the first row, which here is the
                // count.
                oValue = oCommand.ExecuteScalar();
                oConnection.Close();
            }
            int nRowCount = 0;
            if (oValue != null)
            {
                // The count is parsed from its text form. A DBNull, any non-integer text or a
                // count above int.MaxValue leaves nRowCount at 0.
                int.TryParse(oValue.ToString(), out nRowCount);
            }
            return nRowCount;
        }

        /// <summary>指定データ項目取得用SQL文の作成。</summary>
        /// <param name="sTableName">指定テーブル名</param>
        /// <param name="bIsExcel">Excelファイルのシートの場合true、それ以外false（指定なしの場合、ODBCから自動取得）</param>
        public static string CreateQueryStringForAllField(string sTableName, bool bIsExcel)
        {
            // Produces "SELECT * FROM " plus the converted table name, e.g. SELECT * FROM
            // `Sheet1$` for Excel or SELECT * FROM Orders otherwise.
            StringBuilder sqlBuild = new StringBuilder();

            sqlBuild.Append("SELECT * FROM ");
            sqlBuild.Append(ConvertTableNameForQuery(sTableName, bIsExcel));

            return sqlBuild.ToString();
        }

        public static string ConvertTableNameForQuery(string sTableName, bool bIsExcel)
        {
            StringBuilder sTableNameString = new StringBuilder();
            // A null or empty name yields an empty string.
            if (!string.IsNullOrEmpty(sTableName))
            {
                // $マークを含んだEXCELテーブル名称を指定するためにバッククオートで囲む。
                if (bIsExcel)
                {
                    // Backquotes let Excel sheet names containing "$" or spaces serve as table
                    // names: Sheet1$ becomes `Sheet1$`.
                    sTableNameString.Append("`");
                    sTableNameString.Append(sTableName);
                    sTableNameString.Append("`");
                }
                else
                {
                    // EXCEL以外は何もしない
                    sTableNameString.Append(sTableName);
                }
            }
            return sTableNameString.ToString();
        }

        public static string ConvertFieldNameForQuery(string sFieldName, string sTableName, bool bIsExcel, string sQuoteText)
        {
            // Null or empty field names produce an empty string.
            StringBuilder sFieldNameString = new StringBuilder();
            if (!string.IsNullOrEmpty(sFieldName))
            {
                // For Excel the field is always qualified by its table, so with no table name
                // nothing is appended and the result is empty. Example: table Sheet1$ and field
                // Amount give `Sheet1$`.`Amount`.
                if (bIsExcel)
                {
                    // Excelはテーブル名が省略できないため。
                    if (!string.IsNullOrEmpty(sTableName))
                    {
                        // Excelのテーブル名に囲まれて記載し、さらにバッククオートで囲む。
                        sFieldNameString.Append(ConvertTableNameForQuery(sTableName, bIsExcel));
                        sFieldNameString.Append(".");
                        sFieldNameString.Append("`");
                        sFieldNameString.Append(sFieldName);
                        sFieldNameString.Append("`");
                    }
                }
                else
                {
                    // データベースは囲み文字で囲う
                    string sFieldQuoteStart = sQuoteText;
                    // The same quote text closes the name, except "[", which is closed with "]". A
                    // double-quote character wraps Amount in double quotes, while "[" gives
                    // [Amount]. A null sQuoteText appends nothing, leaving the bare field name.
                    string sFieldQuoteEnd = sQuoteText;
                    if(sQuoteText == "[")
                    {
                        sFieldQuoteEnd = "]";
                    }
                    sFieldNameString.Append(sFieldQuoteStart);
                    sFieldNameString.Append(sFieldName);
                    sFieldNameString.Append(sFieldQuoteEnd);
                }
            }
            return sFieldNameString.ToString();
        }

        /// <summary>指定したODBCのスキーマのデータ型からデータ型一覧用のデータ型取得。</summary>
        /// <param name="oDataType">指定したODBCのスキーマのデータ型</param>
        public static EnumSqlDataType GetOdbcColumnDataType(Type oDataType)
        {
            // Maps a CLR type to a coarse category. All signed and unsigned integer types, plus
            // float, double and decimal, are Numeric; string is String; DateTime is DateTime.
            // Everything else, such as bool, byte[], Guid or a null Type, is Other.
            if (oDataType == typeof(sbyte))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oDataType == typeof(short))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oDataType == typeof(int))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oDataType == typeof(long))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oDataType == typeof(byte))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oDataType == typeof(ushort))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oDataType == typeof(uint))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oDataType == typeof(ulong))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oDataType == typeof(float))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oDataType == typeof(double))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oDataType == typeof(decimal))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oDataType == typeof(string))
            {
                return EnumSqlDataType.String;
            }
            else if (oDataType == typeof(DateTime))
            {
                return EnumSqlDataType.DateTime;
            }
            return EnumSqlDataType.Other;
        }

        /// <summary>指定したODBCのスキーマのデータ型からデータ型一覧用のデータ型取得。</summary>
        /// <param name="oDataType">指定したODBCのスキーマのデータ型</param>
        public static EnumSqlDataType GetOdbcColumnDataType(object oDataType)
        {
            // Accepts a loosely typed value such as a schema-table DataType cell. Anything that is
            // not a Type, including null and DBNull, maps to Other; a Type goes through the same
            // table as the Type overload.
            if (!(oDataType is Type))
            {
                return EnumSqlDataType.Other;
            }

            Type oType = (Type)oDataType;
            if (oType == typeof(sbyte))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oType == typeof(short))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oType == typeof(int))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oType == typeof(long))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oType == typeof(byte))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oType == typeof(ushort))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oType == typeof(uint))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oType == typeof(ulong))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oType == typeof(float))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oType == typeof(double))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oType == typeof(decimal))
            {
                return EnumSqlDataType.Numeric;
            }
            else if (oType == typeof(string))
            {
                return EnumSqlDataType.String;
            }
            else if (oType == typeof(DateTime))
            {
                return EnumSqlDataType.DateTime;
            }
            return EnumSqlDataType.Other;
        }

        /// <summary>指定したリーダーからテーブルの列名重複のないデータテーブル形式で行を取得する。</summary>
        /// <param name="oReader">データベースから取得したODBCデータリーダー</param>
        /// <param name="sTableName">作成するDataTableテーブル名</param>
        public static DataTable GetRowsDistinctColumns(OdbcDataReader oReader, string sTableName, int nRowCount)
        {
            // MLのテーブルスキーマがそのため、重複していない名称から作られる
            DataTable oDataTable = new DataTable(sTableName);

            // マクロのテーブルは列の重複した名称が作られる
            // そのため、マルチリンクのテーブルの仕様に準拠して、列の重複を除去する。
            Dictionary<int, string> oColumns = new Dictionary<int, string>();
            // Each schema row describes one result column. Only the first column with a given name
            // is kept (names compared exactly), and later duplicates are dropped from both the
            // table and the values read.
            foreach (DataRow row in oReader.GetSchemaTable().Rows)
            {
                // テーブル列名の重複のチェック
                if (!oColumns.Values.Contains(row["ColumnName"].ToString()))
                {
                    int nFieldNum;
                    // The column ordinal is recorded so values are later read by position,
                    // skipping the ordinals of dropped duplicates; e.g. columns A, B, A keep
                    // ordinals 0 and 1 only.
                    int.TryParse(row["ColumnOrdinal"].ToString(), out nFieldNum);
                    oColumns.Add(nFieldNum, row["ColumnName"].ToString());
                    // The column type is rebuilt from the schema's DataType text, such as
                    // System.Int32, via Type.GetType.
                    oDataTable.Columns.Add(
                        new DataColumn(row["ColumnName"].ToString(),
                        Type.GetType(row["DataType"].ToString())));
                }
            }

            // 列がある場合、データの行の取得
            if ((oColumns.Count > 0) && oReader.HasRows)
            {
                // Reading starts only if at least one column was kept and the reader reports rows.
                int nReadCount = 0;
                while (oReader.Read())
                {
                    List<object> oFieldString = new List<object>();
                    foreach (int nColumnNo in oColumns.Keys)
                    {
                        // GetValue returns DBNull for SQL NULL, so null cells land in the
                        // DataTable as DBNull.
                        var oFieldData = oReader.GetValue(nColumnNo);
                        oFieldString.Add(oFieldData);
                    }
                    oDataTable.Rows.Add(oFieldString.ToArray());
                    // An nRowCount of 0 or less reads every row. A positive value stops after that
                    // many rows; e.g. 10 stops once the tenth row is added.
                    if (nRowCount > 0)
                    {
                        nReadCount++;
                        if (nReadCount >= nRowCount)
                        {
                            break;
                        }
                    }
                }
            }
            // The reader is neither closed nor disposed here, so the caller keeps ownership of it.
            // It may still hold unread rows when a limit stopped the loop.
            return oDataTable;
        }
    }
}
