using System;
using System.Collections.Generic;
using System.IO;

namespace TELRIVIA.MLV5.MLFileManager.Native.FileOperations
{
    /// <summary>
    /// ファイルとフォルダーのコピー。CopyItem で予約し、PerformOperations でまとめて実行する。
    /// 同じ名前がコピー先にあり、renameOnCollision のときは「名前 (2).拡張子」のように空いている名前でコピーする。
    /// コピーした項目(フォルダーの中身も)ごとに、進捗シンクへ PostCopyItem を知らせる。
    /// </summary>
    public class FileOperation : IDisposable
    {
        private readonly FileOperationProgressSink _sink;
        /// <summary>
        /// Each tuple is (source, destination folder, new name, renameOnCollision).
        /// </summary>
        private readonly List<Tuple<string, string, string, bool>> _copyItems = new List<Tuple<string, string, string, bool>>();

        public FileOperation(FileOperationProgressSink sink)
        {
            _sink = sink;
        }

        public void CopyItem(string source, string destinationFolder, string newName, bool renameOnCollision)
        {
            _copyItems.Add(System.Tuple.Create(source, destinationFolder, newName, renameOnCollision));
        }

        public void PerformOperations()
        {
            foreach (var item in _copyItems)
            {
                string destination = Path.Combine(item.Item2, item.Item3);
                // Only the top-level name is checked for a collision. The contents of a renamed
                // folder land in a new folder anyway.
                if (item.Item4 && (File.Exists(destination) || Directory.Exists(destination)))
                {
                    destination = GetFreeName(destination);
                }
                // Overwrite is the inverse of rename. Without rename, existing files are
                // overwritten and folders merge. With rename, the target name is already free.
                Copy(item.Item1, destination, !item.Item4);
            }
            // The queue is cleared only after every copy succeeds. An exception leaves the whole
            // queue in place.
            _copyItems.Clear();
        }

        public void Dispose()
        {
            _copyItems.Clear();
        }

        private void Copy(string source, string destination, bool overwrite)
        {
            if (Directory.Exists(source))
            {
                Directory.CreateDirectory(destination);
                // A folder is reported after it is created and before its contents.
                _sink?.PostCopyItem(Path.GetDirectoryName(destination), Path.GetFileName(destination));
                foreach (string entry in Directory.EnumerateFileSystemEntries(source))
                {
                    Copy(entry, Path.Combine(destination, Path.GetFileName(entry)), overwrite);
                }
            }
            else
            {
                File.Copy(source, destination, overwrite);
                _sink?.PostCopyItem(Path.GetDirectoryName(destination), Path.GetFileName(destination));
            }
        }

        /// <summary>
        /// "a.txt" becomes "a (2).txt", then "a (3).txt". A folder "v1.2" becomes "v1 (2).2"
        /// because GetExtension splits at the last dot. The loop has no upper bound.
        /// </summary>
        private static string GetFreeName(string path)
        {
            string folder = Path.GetDirectoryName(path);
            string name = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);
            for (int i = 2; ; i++)
            {
                string candidate = Path.Combine(folder, string.Format("{0} ({1}){2}", name, i, extension));
                if (!File.Exists(candidate) && !Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
        }
    }
}
