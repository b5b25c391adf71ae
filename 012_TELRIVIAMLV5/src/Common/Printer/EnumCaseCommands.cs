using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer;

/// <summary>
/// 予約コマンド種別
/// </summary>
[XmlType(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterInfoSchema")]
public enum EnumCaseCommands
{
    /// <summary>
    /// 必須コマンド
    /// </summary>
    Required,
    /// <summary>
    /// SPEED
    /// </summary>
    Speed,
    /// <summary>
    /// DARKNESS
    /// </summary>
    Darkness,
    /// <summary>
    /// SHEETCUT
    /// </summary>
    SheetCut,
    /// <summary>
    /// SIZE:R
    /// </summary>
    SizeReset,
    /// <summary>
    /// MILLER
    /// </summary>
    Miller,
    /// <summary>
    /// EJECT
    /// </summary>
    Eject,
    /// <summary>
    /// ML内部コマンドの実行
    /// </summary>
    PreSend,
    /// <summary>
    /// ML内部コマンドの実行
    /// </summary>
    PostSend,
    /// <summary>
    /// コードページCP932対応コマンド
    /// </summary>
    JisToSJis,
    /// <summary>
    /// センサー種別指定
    /// </summary>
    SensorType,
    /// <summary>
    /// ラベル終了位置指定
    /// </summary>
    EndPosition
}
