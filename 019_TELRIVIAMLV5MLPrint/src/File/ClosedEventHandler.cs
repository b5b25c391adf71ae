using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.MLPrint.File
{
    /// <summary>
    /// ファイルが閉じられた通知を受け取るイベントハンドラ型
    /// </summary>
    /// <param name="oMLFile">閉じられたファイルのオブジェクト</param>
    public delegate void ClosedEventHandler(MLFile oMLFile);
}
