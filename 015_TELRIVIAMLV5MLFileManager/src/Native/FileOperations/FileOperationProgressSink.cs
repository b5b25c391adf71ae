using AppManager = TELRIVIA.MLV5.MLFileManager.Manager;

namespace TELRIVIA.MLV5.MLFileManager.Native.FileOperations
{
    /// <summary>
    /// FileOperation の進捗を受け、Manager.Windows.FileOperationResults に積む。
    /// 呼び出し側は PerformOperations のあとでそこから結果(コピー先の名前)を取り出す。
    /// </summary>
    public class FileOperationProgressSink
    {
        /// <summary>
        /// Virtual so a subclass can report elsewhere. Each call adds one result, including one per
        /// created folder.
        /// </summary>
        public virtual void PostCopyItem(string parentFolder, string newName)
        {
            AppManager.Windows.FileOperationResults.Push(new FileOperationResult
            {
                Event = FileOperationProgress.PostCopyItem,
                Item = newName,
                Parent = parentFolder,
            });
        }
    }
}
