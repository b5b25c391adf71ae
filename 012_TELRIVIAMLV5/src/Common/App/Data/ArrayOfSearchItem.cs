/*
 * Builds a list of SearchItem entries from file paths. AddItem derives each entry's number, type,
 * size in kilobytes and timestamps from the file on disk. It rejects paths whose extension is not
 * one of the recognised ones. Clone returns a deep copy, built by cloning each item in order.
 */
using System;
using System.IO;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 検索クラスです
    /// </summary>
    public class ArrayOfSearchItem : MLDataCollectionBase<SearchItem>
    {
        #region コンストラクタ

        /// <summary>
        /// 検索クラスのコンストラクタです
        /// </summary>
        public ArrayOfSearchItem()
            :base() { }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// 検索結果の追加を行います。
        /// </summary>
        /// <param name="sFileFullPath">ファイルのフルパスを格納します</param>
        /// <returns>追加に失敗するとfalseが返ります</returns>
        public bool AddItem(string sFileFullPath)
        {
            SearchItem item = new SearchItem();
            // Numbers are one-based from the count at insertion time, so the first item added to
            // an empty list gets 1.
            item.No = Count + 1;
            item.FileFullPath = sFileFullPath;
            // The extension test runs before any property that reads the disk, so an unrecognised
            // extension returns false even for a path that does not exist.
            FileInfo fi = new FileInfo(sFileFullPath);
            // Lower-casing makes the match case-insensitive, and Extension takes only the last dot
            // segment, so "a.b.MLLAY" maps to V4Layout.
            if (fi.Extension.ToLower() == ".mllayx") { item.FileType = EnumSearchFileType.Layout; }
            else if (fi.Extension.ToLower() == ".mlhtlx") { item.FileType = EnumSearchFileType.HeaderTail; }
            else if (fi.Extension.ToLower() == ".mlglex") { item.FileType = EnumSearchFileType.Grobal; }
            else if (fi.Extension.ToLower() == ".mltblx") { item.FileType = EnumSearchFileType.GrobalTable; }
            else if (fi.Extension.ToLower() == ".mlchkx") { item.FileType = EnumSearchFileType.GrobalCheckTable; }
            else if (fi.Extension.ToLower() == ".mldenx") { item.FileType = EnumSearchFileType.Sort; }
            else if (fi.Extension.ToLower() == ".mlpslx") { item.FileType = EnumSearchFileType.PresetLayout; }
            else if (fi.Extension.ToLower() == ".mlpsfx") { item.FileType = EnumSearchFileType.PresetSort; }
            else if (fi.Extension.ToLower() == ".mllay") { item.FileType = EnumSearchFileType.V4Layout; }
            else if (fi.Extension.ToLower() == ".mlgle") { item.FileType = EnumSearchFileType.V4Grobal; }
            else if (fi.Extension.ToLower() == ".mltbl") { item.FileType = EnumSearchFileType.V4GrobalTable; }
            else if (fi.Extension.ToLower() == ".mlchk") { item.FileType = EnumSearchFileType.V4GrobalCheckTable; }
            else if (fi.Extension.ToLower() == ".mlden") { item.FileType = EnumSearchFileType.V4Sort; }
            else if (fi.Extension.ToLower() == ".mlpsl") { item.FileType = EnumSearchFileType.V4PresetLayout; }
            else if (fi.Extension.ToLower() == ".mlpsf") { item.FileType = EnumSearchFileType.V4PresetSort; }
            else { return false; }

            // Length throws if the file does not exist, so a recognised extension on a missing
            // path raises an exception instead of returning false.
            long nFileSize = fi.Length;
            if (nFileSize > 0)
            {
                // Rounds up to whole kilobytes: 1 byte gives 1, 1024 gives 1, and 1025 gives 2.
                bool bHasRemainder = nFileSize % 1024 != 0;
                nFileSize /= 1024;
                if (bHasRemainder)
                {
                    ++nFileSize;
                }
                item.DataSize = nFileSize;
            }
            else {
                // A zero-byte file keeps a size of 0 rather than being rounded up to 1.
                item.DataSize = nFileSize;
            }
            // Both times are local; "/" in a custom format is the culture's date separator, so the
            // text can differ by culture.
            item.CreateDateTime = fi.CreationTime.ToString("yyyy/MM/dd HH:mm:ss");
            item.UpdateDateTime = fi.LastWriteTime.ToString("yyyy/MM/dd HH:mm:ss");

            // The item is added only after every field is set, and the rejection path returns
            // before this, leaving the list unchanged.
            Add(item);
            return true;
        }

        /// <summary>
        /// このインスタンスをクローンして新しい情報を保持するオブジェクトとして返します
        /// </summary>
        /// <returns>クローンされた情報を保持する新規参照が返ります</returns>
        public override object Clone()
        {
            ArrayOfSearchItem items = new ArrayOfSearchItem();
            items.Clear();
            foreach (SearchItem item in this)
            {
                // Cloning each item keeps edits to the copy's items from reaching the originals,
                // and enumeration order preserves each item's number and position.
                items.Add(item.Clone() as SearchItem);
            }
            return items;
        }

        #endregion
    }
}
