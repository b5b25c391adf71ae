namespace TELRIVIA.MLV5.Common
{
    /// <summary>
    /// Fixed limits and file name patterns shared by input and printing. These are const values, so
    /// callers in other assemblies compile them in and must be rebuilt when one changes. Row, page
    /// and record counts share the same upper bound of 350000, and a field count may go up to 1998.
    /// The per-page file names take the page as {0} in string.Format, so "Header_{0}.csv" with 3
    /// gives "Header_3.csv". The Temp names have no placeholder, so there is one such file at a
    /// time and each write replaces the last. Print numbers run from 1 to 999999. CalculateError is
    /// 0, below MinValue, so it can never be mistaken for a valid print number. The quoting flags
    /// stay fixed because the check files quote every field.
    /// </summary>
    public static class StaticConst
    {
        /// <summary>
        /// 入力データに関する静的定数
        /// </summary>
        public struct InputData
        {
            #region 定数
            /// <summary>
            /// フィールド数最大値
            /// </summary>
            public const int MaxFieldCount = 1998;

            /// <summary>
            /// 行数最大値
            /// </summary>
            public const int MaxRowCount = 350000;

            /// <summary>
            /// ページ数最大値
            /// </summary>
            public const int MaxPageCount = 350000;

            /// <summary>
            /// 印刷枚数最大値
            /// </summary>
            public const int MaxRecordCount = 350000;

            /// <summary>
            /// 印刷切り指定枚数の最大値
            /// </summary>
            public const int MaxSpecifiedQtyCut = 9999;

            /// <summary>
            /// 区切り文字
            /// </summary>
            public const char DelimitedChar = ',';

            /// <summary>
            /// 列データを囲む文字
            /// </summary>
            public const char QuotedChar = '\"';

            /// <summary>
            /// フィールドを引用符で囲むかどうか
            /// 固定でtrueにする。
            /// 本定数で参照される合致性、禁則文字、重複チェック文字列用のファイルは
            /// 各項目をすべて引用符で囲んでいるため
            /// </summary>
            public const bool HasFieldsEnclosedInQuotes = true;

            /// <summary>
            /// 全てのフィールドを引用符で囲むかどうか
            /// 固定でtrueにする。
            /// サンプルの合致性、禁則文字、重複チェック文字列用のファイルは各項目をすべて引用符で囲んで
            /// あるため
            /// </summary>
            public const bool AddQuateMarkAllField = true;

            /// <summary>
            /// 末尾に付加されたスペースとタブをトリムするかどうか
            /// 固定でfalseにする。
            /// サンプルの合致性、禁則文字、重複チェック文字列用のファイルは各項目をすべて引用符で囲んでいるため
            /// </summary>
            public const bool IsTrimSpaceTab = false;

            /// <summary>
            /// ページ単位出力ヘッダファイル名享受形式文字列
            /// </summary>
            public const string PageHeaderFileNameBase = "Header_{0}.csv";

            /// <summary>
            /// ページ単位出力行ファイル名享受形式文字列
            /// </summary>
            public const string PageRowFileNameBase = "Row_{0}.csv";

            /// <summary>
            /// ページ単位出力一時編集ヘッダファイル名享受形式文字列
            /// </summary>
            public const string PageTempHeaderFileNameBase = "TempHeader.csv";

            /// <summary>
            /// ページ単位出力一時編集行ファイル名享受形式文字列
            /// </summary>
            public const string PageTempRowFileNameBase = "TempRow.csv";

            /// <summary>
            /// ページ単位出力合致性チェックヘッダファイル名
            /// </summary>
            public const string PageInputCheckHeaderFileNameBase = "InputCheckHeader_{0}.csv";

            /// <summary>
            /// ページ単位出力合致性チェック行ファイル名
            /// </summary>
            public const string PageInputCheckRowFileNameBase = "InputCheckRow_{0}.csv";

            /// <summary>
            /// ページ単位出力合致性チェック一時編集ヘッダファイル名
            /// </summary>
            public const string PageTempInputCheckHeaderFileNameBase = "TempInputCheckHeader.csv";

            /// <summary>
            /// ページ単位出力合致性チェック一時編集行ファイル名
            /// </summary>
            public const string PageTempInputCheckRowFileNameBase = "TempInputCheckRow.csv";

            #endregion
        }

        /// <summary>
        /// 印刷番号に関する静的定数
        /// </summary>
        public struct PrintNumber
        {
            #region 定数
            /// <summary>
            /// 印刷番号の最小値
            /// </summary>
            public const int MinValue = 1;

            /// <summary>
            /// 印刷番号の最大値
            /// </summary>
            public const int MaxValue = 999999;

            /// <summary>
            /// 印刷番号の算出エラーとして扱う値
            /// </summary>
            public const int CalculateError = 0;

            #endregion
        }
    }
}
