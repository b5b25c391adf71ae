namespace TELRIVIA.MLV5.Common.Table;

/// <summary>
/// 検索結果のENUM値を保持するEnumクラス
/// </summary>
public enum EnumSearchResult
{
    /// <summary>一致</summary>
    Match = 0,
    /// <summary>不一致</summary>
    Unmatch = 1,
    /// <summary>エラー・ODBC</summary>
    ErrorODBC = 2,
    /// <summary>エラー・Excel</summary>
    ErrorExcel = 3,
    /// <summary>テーブル未検出</summary>
    NotExistTable = 4,
    /// <summary>エラー</summary>
    Error = 5,

}
