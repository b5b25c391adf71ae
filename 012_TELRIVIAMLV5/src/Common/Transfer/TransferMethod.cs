/*
 * Lists transfer operations; Unknown is 0, so an unset value reads as Unknown.
 */
namespace TELRIVIA.MLV5.Common.Transfer
{
    public enum TransferMethod
    {
        /// <summary>不明</summary>
        Unknown,
        /// <summary>一覧取得</summary>
        List,
        /// <summary>削除</summary>
        DeleteFile,
        /// <summary>アップロード</summary>
        Upload
    }
}
