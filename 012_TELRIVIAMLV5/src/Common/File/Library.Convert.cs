namespace TELRIVIA.MLV5.Common.File
{
    using System;
    using System.Globalization;
    using Microsoft.Win32;

    using TELRIVIA.MLV5.Common.MLConvert.Data;

    /// <summary>
    /// ライブラリです。（拡張子・OS名と、旧形式ファイル変換 MLConvert とのプロセス間メッセージ）
    /// </summary>
    /// <remarks>
    /// MLConvert.exe（変換側）と呼び出し元（MLDesign）は ProcessCommunication でタブ区切りの文字列を送り合う。
    /// 先頭の項目がコマンド名:
    /// <list type="bullet">
    /// <item>LOG　日時、イベント名、補足、イベント種類、補足（変換側 → 呼び出し元）</item>
    /// <item>OUT　出力先ファイルのフルパス（変換側 → 呼び出し元: 既に在るファイルの扱いを問う）</item>
    /// <item>OUT　結果、出力アクション、すべてのファイルに適用するか（1/0）、フルパス（呼び出し元 → 変換側の応答）</item>
    /// </list>
    /// 結果と出力アクションは列挙値の数値で送る。
    /// </remarks>
    public partial class Library
    {
        #region 定数

        /// <summary>ログ出力コマンド</summary>
        private const string ProcessCommandLog = "LOG";

        /// <summary>出力先チェックコマンド（問い合わせと応答）</summary>
        private const string ProcessCommandOutput = "OUT";

        /// <summary>項目の区切り</summary>
        private const char ProcessCommandSeparator = '\t';

        #endregion

        #region 拡張子・OS

        /// <summary>
        /// ファイル種別の拡張子（先頭の "." なし）を取得する。表にない種別は空文字。
        /// </summary>
        public static string GetFileExt(EnumFileType eFileType)
        {
            FileTypeInfo oInfo;
            // A table entry with a null Ext still gives an empty string, so callers never get
            // null.
            return FileTypeInfo.GetEqualFileTypeInfo(eFileType, out oInfo) ? (oInfo.Ext ?? string.Empty) : string.Empty;
        }

        /// <summary>
        /// ファイル種別の表示名（変換エラーの見出し用）を取得する。
        /// </summary>
        public static string GetMLFileTypeString(EnumFileType eFileType)
        {
            return GetFileTypeName(eFileType);
        }

        /// <summary>
        /// 動作している OS の名称（例: "Windows 10 Pro"）を取得する。版数は Environment.OSVersion が別に持つ。
        /// 名称を読めない場合はプラットフォーム名。
        /// </summary>
        public static string GetOSString()
        {
            try
            {
                using (RegistryKey oKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    // OpenSubKey gives null for a missing key, and "as string" gives null for a
                    // value that is not a string; both fall through to the platform name.
                    string sName = (oKey != null) ? oKey.GetValue("ProductName") as string : null;
                    if (!string.IsNullOrEmpty(sName))
                    {
                        return sName;
                    }
                }
            }
            catch (Exception)
            {
                // The registry may be unreadable; the platform name stands in.
            }
            // The enum name of the platform, e.g. "Win32NT".
            return Environment.OSVersion.Platform.ToString();
        }

        #endregion

        #region MLConvert とのメッセージ

        /// <summary>
        /// ログ出力コマンドを作る。
        /// </summary>
        public static string CreateLogCommand(string sDateTime, string sEventName, string sEventNameRemarks, string sEventType, string sEventTypeRemarks)
        {
            return JoinProcessCommand(ProcessCommandLog, sDateTime, sEventName, sEventNameRemarks, sEventType, sEventTypeRemarks);
        }

        /// <summary>
        /// 出力先チェックの問い合わせを作る。
        /// </summary>
        public static string CreateFilenameCheckCommand(string sFullPath)
        {
            return JoinProcessCommand(ProcessCommandOutput, sFullPath);
        }

        /// <summary>
        /// 出力先チェックの応答を作る。
        /// </summary>
        /// <param name="eResult">確認ダイアログの結果</param>
        /// <param name="oOutPutFile">選ばれた出力方法（null は既定: 上書き、このファイルのみ）</param>
        public static string CreateFilenameCheckResponse(EnumResult eResult, OutPutFile oOutPutFile)
        {
            // A null choice is sent as a default OutPutFile rather than failing.
            OutPutFile oFile = oOutPutFile ?? new OutPutFile();
            // Field order is OUT, result, action, all-files flag, path. ParseFilenameCheckResponse
            // reads the same positions, so both must change together.
            return JoinProcessCommand(ProcessCommandOutput,
                ((int)eResult).ToString(CultureInfo.InvariantCulture),
                ((int)oFile.OutPutAction).ToString(CultureInfo.InvariantCulture),
                oFile.IsOutPutAllFile ? "1" : "0",
                oFile.OutPutFileFullPath);
        }

        /// <summary>
        /// 出力先チェックの応答を読む。
        /// </summary>
        /// <param name="sFullPath">問い合わせたファイルのフルパス</param>
        /// <param name="sMessage">受け取った応答</param>
        /// <param name="eResult">確認ダイアログの結果。応答を読めない、又は別のファイルへの応答の場合は Error</param>
        /// <param name="oOutPutFile">選ばれた出力方法（読めない場合は null）</param>
        public static void ParseFilenameCheckResponse(string sFullPath, string sMessage, out EnumResult eResult, out OutPutFile oOutPutFile)
        {
            eResult = EnumResult.Error;
            oOutPutFile = null;

            if (string.IsNullOrEmpty(sMessage))
            {
                return;
            }

            // Split keeps empty items, so a reply with an empty path still has five items.
            string[] arrayItems = sMessage.Split(ProcessCommandSeparator);
            int nResult;
            int nAction;
            // Fewer than five items is rejected; items after the fifth are ignored.
            if (arrayItems.Length < 5
                || arrayItems[0] != ProcessCommandOutput
                || !int.TryParse(arrayItems[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out nResult)
                || !int.TryParse(arrayItems[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out nAction)
                || !Enum.IsDefined(typeof(EnumResult), nResult)
                || !Enum.IsDefined(typeof(MLConvert.EnumOutputAction), nAction))
            {
                return;
            }

            // The query sent the path with tabs turned into spaces, so the same cleaning is
            // applied here. The comparison ignores case. A reply meant for another file leaves the
            // result as Error.
            if (!string.Equals(arrayItems[4], CleanProcessCommandItem(sFullPath), StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            eResult = (EnumResult)nResult;
            oOutPutFile = new OutPutFile
            {
                OutPutAction = (MLConvert.EnumOutputAction)nAction,
                IsOutPutAllFile = (arrayItems[3] == "1"),
                OutPutFileFullPath = arrayItems[4],
            };
        }

        /// <summary>
        /// コマンド名と項目をタブで区切って並べる。
        /// </summary>
        private static string JoinProcessCommand(string sCommand, params string[] arrayItems)
        {
            string[] arrayAll = new string[arrayItems.Length + 1];
            arrayAll[0] = sCommand;
            for (int i = 0; i < arrayItems.Length; i++)
            {
                // Null items go out as empty fields, so the field count never changes.
                arrayAll[i + 1] = CleanProcessCommandItem(arrayItems[i]);
            }
            // Example: CreateFilenameCheckCommand(path) gives "OUT", a tab, then the path.
            return string.Join(ProcessCommandSeparator.ToString(), arrayAll);
        }

        /// <summary>
        /// 項目の中のタブは区切りと紛れるので空白にする。
        /// </summary>
        private static string CleanProcessCommandItem(string sItem)
        {
            return (sItem ?? string.Empty).Replace(ProcessCommandSeparator, ' ');
        }

        #endregion
    }
}
