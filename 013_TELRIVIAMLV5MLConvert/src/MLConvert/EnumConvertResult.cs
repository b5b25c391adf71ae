/*
 * Possible results of a single conversion, numbered from OK at 0 to Error at 5.
 */
namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    public enum EnumConvertResult
    {
        OK = 0,                // 変換成功
        Stop = 1,              // 変換開始に失敗
        Skip = 2,              // スキップ
        SkipHeadTail = 3,      // 先頭以降の同一ページスキップ
        Cancel = 4,            // ユーザキャンセル
        Error = 5,             // エラー
    }
}
