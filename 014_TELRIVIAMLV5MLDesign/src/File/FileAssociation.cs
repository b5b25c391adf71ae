using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.MLDesign.File
{
    /// <summary>
    /// ファイル作成時に呼び出されるイベントハンドラ
    /// </summary>
    /// <param name="eFileType">ファイル種類</param>
    /// <param name="oMLFile">管理ファイル</param>
    public delegate void CreatedEventHandler(EnumFileType eFileType, MLFile oMLFile);

    /// <summary>
    /// ファイルオープン時に呼び出されるイベントハンドラ
    /// </summary>
    /// <param name="sFilePath">ファイルパス</param>
    /// <param name="eFileType">ファイル種類</param>
    /// <param name="oMLFile">管理ファイル</param>
    public delegate void OpenedEventHandler(string sFilePath, EnumFileType eFileType, MLFile oMLFile);

    /// <summary>
    /// ファイル保存時に呼び出されるイベントハンドラ
    /// </summary>
    /// <param name="sFilePath">保存ファイルパス</param>
    /// <param name="oMLFile">管理ファイル</param>
    public delegate void SavedEventHandler(string sFilePath, MLFile oMLFile);

    /// <summary>
    /// 名前を付けて保存時に呼び出されるイベントハンドラ
    /// </summary>
    /// <param name="sOldFilePath">元ファイルパス</param>
    /// <param name="sNewFilePath">新規ファイルパス</param>
    /// <param name="oMLFile">管理ファイル</param>
    public delegate void SavedAsEventHandler(string sOldFilePath, string sNewFilePath, MLFile oMLFile);


    /// <summary>
    /// ファイル破棄時に呼び出されるイベントハンドラ
    /// </summary>
    /// <param name="oMLFile">管理ファイル</param>
    public delegate void ClosedEventHandler(MLFile oMLFile);
}
