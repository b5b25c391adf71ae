/*
 * Keeps the ordered list of conversion rows, builds each row from a file path with timestamps read
 * from disk, and copies the list row by row.
 */
using TELRIVIA.MLV5.Common.MLConvert;
using System.IO;

namespace TELRIVIA.MLV5.IMConvert.IMConvert.Data
{
    public class IMConvertItemCollection : TELRIVIA.MLV5.Common.MLDataCollectionBase<IMConvertItem>
    {
        public void AddItem(string sFileFullPath)
        {
            var info = new FileInfo(sFileFullPath);


            // Numbering follows the current count, so the first row gets 1; the FileInfo
            // constructor throws for an empty or malformed path.
            var item = new IMConvertItem
            {
                No = this.Count + 1,
                FileFullPath = sFileFullPath,
                CreateDateTime = info.CreationTime.ToString("yyyy/MM/dd HH:mm:ss"),
                UpdateDateTime = info.LastWriteTime.ToString("yyyy/MM/dd HH:mm:ss"),
                ConvertStatus = EnumConvertStatus.BeforeConvert
            };
            this.Add(item);
        }
        public override object Clone()
        {
            IMConvertItemCollection obj = new IMConvertItemCollection();
            obj.Clear();
            // Each row is cloned, so the copy shares no row objects.
            foreach (IMConvertItem item in this)
            {
                obj.Add(item.Clone() as IMConvertItem);
            }
            return obj;
        }
    }
}
