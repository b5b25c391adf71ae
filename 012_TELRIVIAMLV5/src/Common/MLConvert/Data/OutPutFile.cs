/*
 * Holds a conversion's output settings: what to do with the output file, its full path, and
 * whether every referred file is output too. Clone produces an independent copy.
 */
namespace TELRIVIA.MLV5.Common.MLConvert.Data
{
    /// <summary>
    /// 変換出力ファイル情報クラス
    /// </summary>
    public class OutPutFile
    {
        /// <summary>
        /// プロパティ初期化クラス
        /// </summary>
        public OutPutFile()
        {
            // New instances overwrite by default and output only the main file; OutPutFileFullPath
            // starts null.
            OutPutAction = EnumOutputAction.OverWrite;
            IsOutPutAllFile = false;
        }
        #region プロパティ

        /// <summary>
        /// 主契約変換時の出力アクションを取得または設定します。
        /// </summary>
        public EnumOutputAction OutPutAction { get; set; }

        /// <summary>
        /// 主契約変換時の出力ファイルのフルパスを取得または設定します。
        /// </summary>
        public string OutPutFileFullPath { get; set; }

        /// <summary>
        /// 参照ファイルをすべて出力するかどうかを取得または設定します。
        /// </summary>
        public bool IsOutPutAllFile { get; set; }

        #endregion

        /// <summary>
        /// All three properties are immutable values or strings, so changing the clone never
        /// affects this instance.
        /// </summary>
        public OutPutFile Clone()
        {
            return new OutPutFile
            {
                OutPutAction = this.OutPutAction,
                OutPutFileFullPath = this.OutPutFileFullPath,
                IsOutPutAllFile = this.IsOutPutAllFile
            };
        }
    }
}
