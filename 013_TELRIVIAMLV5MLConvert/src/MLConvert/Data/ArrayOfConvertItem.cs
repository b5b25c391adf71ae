/*
 * Holds the list of files queued for conversion. AddItem accepts a path, numbers it after the
 * current items, and fills in its type and its creation and update times from the file system.
 * Clone builds a new list of copied items.
 */
using TELRIVIA.MLV5.Common.MLConvert;
using System;
using System.IO;

namespace TELRIVIA.MLV5.MLConvert.MLConvert.Data
{
    public class ArrayOfConvertItem : TELRIVIA.MLV5.Common.MLDataCollectionBase<ConvertItem>
    {
        public ArrayOfConvertItem() { }

        #region AddItem

        public bool AddItem(string sFileFullPath)
        {

            ConvertItem oItem = new ConvertItem();
            oItem.IsSelect = false;
            // Numbering uses the count before the add, so the first item gets 1 and a list of
            // three items gives the new one 4.
            oItem.No = Count + 1; //ここのカウントは、実際の個数の為、連番がつけられる。
            oItem.FileFullPath   = sFileFullPath;

            //ファイルタイプを設定
            FileInfo oFileInfo = new FileInfo(oItem.FileFullPath);
            // Only .mllay (Layout) and .mlden (Sort) are accepted, matched case-insensitively
            // through ToLower. Any other extension returns false and nothing is added.
            if (oFileInfo.Extension.ToLower() == ".mllay")
            {
                oItem.FileType = MLV5.Common.MLConvert.EnumFileType.Layout;
            }
            else if (oFileInfo.Extension.ToLower() == ".mlden")
            {
                oItem.FileType = MLV5.Common.MLConvert.EnumFileType.Sort;
            }
            else { return false; }

            // Times are stored as text in the yyyy/MM/dd HH:mm:ss pattern. In .NET format strings
            // the / is replaced by the current culture's date separator.
            oItem.CreateDateTime = oFileInfo.CreationTime.ToString("yyyy/MM/dd HH:mm:ss");
            oItem.UpdateDateTime = oFileInfo.LastWriteTime.ToString("yyyy/MM/dd HH:mm:ss");
            oItem.ConvertStatus = EnumConvertStatus.BeforeConvert;
            Add(oItem);


            return true;
        }

        #endregion

        #region IDataClone メンバ

        public override object Clone()
        {
            ArrayOfConvertItem oPackArray = new ArrayOfConvertItem();
            oPackArray.Clear();

            foreach (ConvertItem oItem in this)
            {
                // Each item is cloned, so changing an item in the copy leaves this list's items
                // untouched.
                oPackArray.Add(oItem.Clone() as ConvertItem);
            }

            return oPackArray; //object型で取得
        }

        #endregion
    }
}
