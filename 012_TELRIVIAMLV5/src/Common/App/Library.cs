/*
 * Writes an unexpected exception to the log through ExceptionLog. It returns OK whenever OutPut
 * returns normally, so the result does not reflect the write itself.
 */
using System;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.App.Data.Log;

namespace TELRIVIA.MLV5.Common.App
{
    public partial class Library
    {
        /// <summary>
        /// 予期せぬ例外のログを出力する
        /// </summary>
        /// <param name="oException">アプリケーション全体で予期せぬ発生した例外情報</param>
        /// <returns>ログ出力が成功したかどうか</returns>
        public static EnumResult OutputExceptionLog( Exception oException )
        {
            ExceptionLog.OutPut( oException );
            return EnumResult.OK;
        }
    }
}
