using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.MLPrint.File
{
    /// <summary>
    /// ファイルが開かれた通知を受け取るイベントハンドラ型
    /// </summary>
    /// <param name="sFilePath">開かれたファイルのパス(ファイル名含む)</param>
    /// <param name="eFileType">ファイルの種類</param>
    /// <param name="oMLFile">開かれたファイルのオブジェクト</param>
    public delegate void OpenedEventHandler(string sFilePath, EnumFileType eFileType, MLFile oMLFile);
}
