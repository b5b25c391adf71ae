using System.Collections.Generic;

namespace TELRIVIA.MLV5.MLFileManager.Windows
{
    /// <summary>
    /// 2个List<FileViewModel> 对比用
    /// </summary>
    public class FileViewModelComparer : IEqualityComparer<FileViewModel>
    {
        /// <summary>
        /// 判定是否相等
        /// </summary>
        /// <param name="x">FileViewModel</param>
        /// <param name="y">FileViewModel</param>
        /// <returns>ture/false</returns>
        public bool Equals(FileViewModel x, FileViewModel y)
        {
            // Equality and hashing both defer to FileViewModel itself; a null x throws here.
            return x.Equals(y);
        }

        /// <summary>
        /// 获取HashCode
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int GetHashCode(FileViewModel obj)
        {
            return obj.GetHashCode();
        }
    }
}
