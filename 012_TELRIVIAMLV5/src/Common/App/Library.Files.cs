namespace TELRIVIA.MLV5.Common.App
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// ライブラリです。（フォルダ内のファイル列挙）
    /// </summary>
    public partial class Library
    {
        #region ファイル列挙

        /// <summary>
        /// フォルダ内のファイルを列挙する。
        /// <para>
        /// Directory.EnumerateFiles と違い、読めないフォルダ（アクセス権なし、列挙中に削除された等）は
        /// 飛ばして列挙を続ける。列挙は遅延実行で、呼び出し側が途中でやめられる。
        /// </para>
        /// </summary>
        /// <param name="sFolder">検索するフォルダ</param>
        /// <param name="sSearchPattern">ファイル名のパターン（例: "*.*"）</param>
        /// <param name="eSearchOption">サブフォルダも検索するか</param>
        /// <returns>見つかったファイルのフルパス</returns>
        public static IEnumerable<string> EnumerateFiles(string sFolder, string sSearchPattern, SearchOption eSearchOption)
        {
            if (string.IsNullOrEmpty(sFolder))
            {
                yield break;
            }

            var oFolders = new Stack<string>();
            oFolders.Push(sFolder);

            while (oFolders.Count > 0)
            {
                string sCurrent = oFolders.Pop();

                string[] arrayFiles = GetEntriesOrEmpty(() => Directory.GetFiles(sCurrent, sSearchPattern, SearchOption.TopDirectoryOnly));
                foreach (string sFile in arrayFiles)
                {
                    yield return sFile;
                }

                if (eSearchOption == SearchOption.AllDirectories)
                {
                    string[] arrayFolders = GetEntriesOrEmpty(() => Directory.GetDirectories(sCurrent));
                    // Pushed in reverse so that sub folders are visited in name order.
                    for (int i = arrayFolders.Length - 1; i >= 0; i--)
                    {
                        oFolders.Push(arrayFolders[i]);
                    }
                }
            }
        }

        /// <summary>
        /// フォルダの読み取りに失敗した場合は空の配列を返す。
        /// </summary>
        private static string[] GetEntriesOrEmpty(Func<string[]> fGetEntries)
        {
            try
            {
                return fGetEntries();
            }
            catch (UnauthorizedAccessException)
            {
                return new string[0];
            }
            catch (DirectoryNotFoundException)
            {
                return new string[0];
            }
            catch (IOException)
            {
                return new string[0];
            }
        }

        #endregion
    }
}
