/*
 * Units for dividing a print job: layout, file, record or copy count.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 印刷ジョブ分割のタイプを指定する
    /// </summary>
    public enum EnumMLWatchDividePrintJob
    {
        Layout = 0,
        File = 1,
        Record =2,
        CopyCount = 3
    }
}
