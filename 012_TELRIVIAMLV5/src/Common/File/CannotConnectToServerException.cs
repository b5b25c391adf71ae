using System;

namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// MLPrintServerに接続できない例外を表します。
    /// </summary>
    public class CannotConnectToServerException : Exception
    {
        /// <summary>
        /// 既定のコンストラクタ。
        /// </summary>
        public CannotConnectToServerException()
            : base()
        {

        }
    }
}
