using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.MLSort.File.Data;

namespace TELRIVIA.MLV5.MLSort.File
{
    /// <summary>新規作成時に呼ばれるイベントのデリゲート</summary> 
    /// <param name="eFileType">対象の開いた種類</param>
    /// <param name="oMLFile">作成したMLFile(結果がTrueだった場合のみ利用する)</param>
    public delegate void CreatedEventHandler(EnumFileType eFileType, MLFile oMLFile);


    /// <summary>開いたファイルパスが渡されるイベントのデリゲート</summary> 
    /// <param name="sFilePath">開いたファイルパス</param>
    /// <param name="eFileType">対象となる入力データファイルを開いた時のファイルの種類</param>
    /// <param name="oMLFile">開いたMLFile(結果がTrueだった場合のみ利用する)</param>
    public delegate void OpenedEventHandler(string sFilePath, EnumFileType eFileType, MLFile oMLFile);

    /// <summary>名前を付けて保存時に呼ばれるイベントのデリゲート</summary> 
    /// <param name="sOldFilePath">変更前の開いていたファイルパス</param>
    /// <param name="sNewFilePath">変更後のファイルパス</param>
    /// <param name="oMLFile">保存されたMLFile</param>
    public delegate void SavedAsEventHandler(string sOldFilePath, string sNewFilePath, MLFile oMLFile);

    /// <summary>保存時に呼ばれるイベントのデリゲート</summary> 
    /// <param name="sFilePath">開いていたファイルパス</param>
    /// <param name="oMLFile">保存されたMLFile</param>
    public delegate void SavedEventHandler(string sFilePath, MLFile oMLFile);

    /// <summary>ファイルが閉じられたときに呼ばれるイベントのデリゲート</summary> 
    /// <param name="oMLFile">閉じられたMLFile</param>
    public delegate void ClosedEventHandler(MLFile oMLFile);
}
