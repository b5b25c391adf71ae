/*
 * Holds the settings and working state for converting ML files, and declares the native Unlha
 * entry point in UNLHA32.DLL. The constructor stores the background worker, the option
 * information, two callbacks (one that builds an output full path from two strings and a file
 * type, one that maps a path to an output action), the internal-data and preset-data flags and the
 * converted-files information. The other fields hold per-run data: sort and layout input files,
 * local and global graphic names, variable numbers and names, input item lists, printer objects,
 * error causes, warnings and the exception header. They start as null, empty or false. Read-only
 * properties expose the input items, the stop cause, the error message and the warning and
 * converted flags.
 */
namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Text;
    using System.Windows;    
    using DevExpress.Xpf.Core;
    using TELRIVIA.MLV5.Common.File;
    using TELRIVIA.MLV5.Common.File.Data;
    using TELRIVIA.MLV5.Common.MLConvert;
    using TELRIVIA.MLV5.Common.Printer;
    using TELRIVIA.MLV5.Common.Variable;
    using TELRIVIA.MLV5.Common.Variable.Data;
    using TELRIVIA.MLV5.MLConvert.App.Data;
    using Telrivia.MultiLabelist;
    using Telrivia.MultiLabelist.LayoutFile;
    using Telrivia.MultiLabelist.PrinterFile;

    public partial class MLFileConverter
    {
        /// <summary>
        /// The command line is marshalled as an ANSI LPStr, so characters outside the system ANSI
        /// code page cannot reach the native side unchanged. The StringBuilder is passed as a
        /// writable buffer that the native call can fill, and the int result is handed back as
        /// returned.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("UNLHA32.DLL", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private static extern int Unlha(IntPtr hwnd, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] string szCmdLine, StringBuilder szOutput, int dwSize);

        #region メンバ変数

        /// <summary>
        /// 旧バージョン構成パターン
        /// </summary>
        private string m_sConvertOldPath = string.Empty;
        /// <summary>
        /// 新バージョン構成パターン
        /// </summary>
        private string m_sConvertNewPath = string.Empty;
        /// <summary>
        /// 対象ワーカー
        /// </summary>
        private BackgroundWorker m_oWorker = null;

        /// <summary>
        /// オプション情報
        /// </summary>
        private Option m_oOption = null;

        /// <summary>
        /// 出力名称返却メソッド（親）
        /// </summary>
        private Func<string, string, TELRIVIA.MLV5.EnumFileType, string> m_fOutputFileFullPath = null;

        /// <summary>
        /// ファイルアクセスチェック返却メソッド
        /// </summary>
        private Func<string, EnumOutputAction> m_fCheckFile = null;

        /// <summary>
        /// 内蔵データ情報
        /// </summary>
        private bool m_bIsInternalDataConvert = false;

        /// <summary>
        /// プリセット情報
        /// </summary>
        private bool m_bIsPresetDataConvert = false;

        /// <summary>
        /// 進捗の停止エラー理由
        /// </summary>
        private EnumProgressErrorCause m_eProgressErrorCause;

        /// <summary>
        /// 変換エラーメッセージ
        /// </summary>
        private string m_sConvertErrorMessage = string.Empty;

        /// <summary>
        /// グローバルテーブルファイル情報
        /// </summary>
        private List<GlobalFileInfo> m_oGlobalTableInfos = new List<GlobalFileInfo>();

        /// <summary>
        /// グローバルチェックファイル情報
        /// </summary>
        private List<GlobalFileInfo> m_oGlobalCheckInfos = new List<GlobalFileInfo>();

        /// <summary>
        /// ワーニングメッセージ情報
        /// </summary>
        private List<string> m_oWarningMessageInfos = new List<string>();

        /// <summary>
        /// 出力先パス
        /// </summary>
        private string m_sSortPath = string.Empty;

        /// <summary>
        /// Holds a target path string and, like m_sSortPath, starts as an empty string rather than
        /// null, so string operations on it do not need a null check before it is set.
        /// </summary>
        private string m_sTargetPath = string.Empty;

        /// <summary>
        /// プリンター情報
        /// </summary>
        private Printer m_oPrinter = null;

        /// <summary>
        /// PrinterObject
        /// </summary>
        private PrinterObject m_oPrinterObject = null;

        /// <summary>
        /// 速度と濃度を変換フラグ
        /// </summary>
        private bool m_bIsConvertSpeedAndDepth = false;

        /// <summary>
        /// 変換ファイル形式
        /// </summary>
        private EnumConvertFileType m_eConvertFileType;

        /// <summary>
        /// ファイルを入力する設定変換モード
        /// </summary>
        private EnumConvertFileMode m_eConvertFileMode;

        /// <summary>
        /// 分類ファイル情報(入力)
        /// </summary>
        private MLFile m_oSortFile = null;

        /// <summary>
        /// 配置ファイル情報(入力)
        /// </summary>
        private MLFile m_oLayoutFile = null;

        /// <summary>
        /// ローカル図形名称情報
        /// </summary>
        private SortedList<string, string> m_oLocalGraphicNameInfos = null;

        /// <summary>
        /// グローバル図形名称情報
        /// </summary>
        private SortedList<string, string> m_oGlobalGraphicNameInfos = null;

        /// <summary>
        /// ローカル変数番号情報
        /// </summary>
        private SortedList<string, VariableNumber> m_oLocalVariableNum = null;

        /// <summary>
        /// グローバル変数番号情報
        /// </summary>
        private SortedList<string, VariableNumber> m_oGlobalVariableNum = null;

        /// <summary>
        /// ローカル変数名情報
        /// </summary>
        private SortedList<string, string> m_oLocalVariableName = null;

        /// <summary>
        /// グローバル変数名情報
        /// </summary>
        private SortedList<string, string> m_oGlobalVariableName = null;

        /// <summary>
        /// 現在変換している分類ファイルのメインデータ
        /// </summary>
        private FuriwakeMainData m_oCurrentSortMainData = null;

        /// <summary>
        /// 現在変換している配置ファイルのメインデータ
        /// </summary>
        private LayoutMainData m_oCurrentLayoutMainData = null;

        /// <summary>
        /// 現在変換しているグローバルファイルのメインデータ
        /// </summary>
        private LayoutMainData m_oCurrentGlobalMainData = null;

        /// <summary>
        /// 現在変換しているファイルの配置オブジェクトデータ
        /// </summary>
        private IList<LayoutObject> m_oCurrentLayoutObjects = null;

        /// <summary>
        /// 現在変換しているファイルの入力アイテム情報（グローバルファイル分含む）
        /// </summary>
        private List<InputItemInfo> m_oCurrentInputItemInfos = null;

        /// <summary>
        /// 分類ファイルで使用している入力アイテム分の情報
        /// </summary>
        private List<SortInputItemInfo> m_oSortInputItemInfos = null;

        /// <summary>
        /// 参照ファイルで発生したエラー
        /// </summary>
        private EnumProgressErrorCause? m_eReferFileProgressErrorCause = null;

        /// <summary>
        /// usp2フォルダのログアウトのみのアイテム情報
        /// </summary>
        private LogoutItemInfo m_oLogoutItemInfo = new LogoutItemInfo();

        /// <summary>
        /// ワーニングが発生しているか
        /// </summary>
        private bool m_bIsWarning = false;

        /// <summary>
        /// 変換が実行されているか
        /// </summary>
        private bool m_bConverted = false; // true：変換を実施した場合

        /// <summary>
        /// ML3Theseusで作成したpmlファイルの情報
        /// </summary>
        private ConvertedFiles m_oConvertedFiles = null;

        /// <summary>
        /// クラウド変換用ヘッダ情報をセットしているか
        /// </summary>
        private bool m_bIsSetMLConvertExceptionHeader = false;

        /// <summary>
        /// ml3theseus変換用ヘッダ内容
        /// </summary>
        private string m_sMLConvertExceptionHeader = string.Empty;

        #endregion

        #region プロパティ

        /// <summary>
        /// 入力アイテム情報
        /// </summary>
        public List<InputItemInfo> InputItemInfos
        {
            // Returns the field's list reference itself, not a copy, so a caller that changes the
            // list changes the converter's own data.
            get
            {
                // The field starts as null, so this returns null until a list has been assigned to
                // m_oCurrentInputItemInfos.
                return m_oCurrentInputItemInfos;
            }
        }

        /// <summary>
        /// 進捗の停止エラー理由
        /// </summary>
        public EnumProgressErrorCause ProgressErrorCause
        {
            // The field has no initializer, so until it is set this returns the enum's default,
            // the member whose underlying value is 0.
            get
            {
                return m_eProgressErrorCause;
            }
        }

        /// <summary>
        /// 変換エラーメッセージ
        /// </summary>
        public string ConvertErrorMessage
        {
            // Starts as an empty string, so callers can test the length without guarding against
            // null.
            get
            {
                return m_sConvertErrorMessage;
            }
        }

        /// <summary>
        /// Warning発生
        /// </summary>
        public bool IsWarning
        {
            // False until m_bIsWarning is set, so it also reads false if nothing has run yet.
            get
            {
                return m_bIsWarning;
            }
        }
        
        /// <summary>
        /// 変換を行ったか
        /// </summary>
        public bool IsConverted
        {
            // Reads the field only; nothing in this getter triggers a conversion, and the value
            // stays false until the field is set.
            get { return m_bConverted; }
        }

        #endregion


        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oWorker">対象ワーカー</param>
        /// <param name="oOption">オプション情報</param>
        /// <param name="fOutPutFileFullPath">出力パスチェック情報</param>
        /// <param name="fCheckFile">ファイルチェック情報</param>
        /// <param name="bIsInternalDataConvert">内蔵データ変換</param>
        /// <param name="oConvertedFiles">変換済みファイル情報</param>
        /// <param name="bIsPresetDataConvert">プリセットデータ変換</param>
        public MLFileConverter(BackgroundWorker oWorker, Option oOption, Func<string, string, TELRIVIA.MLV5.EnumFileType, string> fOutPutFileFullPath
                                , Func<string, EnumOutputAction> fCheckFile, bool bIsInternalDataConvert, ConvertedFiles oConvertedFiles, bool bIsPresetDataConvert)
        {
            // The constructor only copies its arguments into fields with no null checks. A null
            // worker, option or callback is stored as is and fails only where it is later used.
            m_oWorker = oWorker;
            m_oOption = oOption;
            // The parameter is spelled fOutPutFileFullPath but is stored in m_fOutputFileFullPath,
            // the field the output-name callback is read from.
            m_fOutputFileFullPath = fOutPutFileFullPath;
            // The file-check callback takes one path string and yields an EnumOutputAction. Its
            // result depends entirely on the caller that supplied it.
            m_fCheckFile = fCheckFile;
            // The internal-data and preset-data flags are set once here. No shown code changes
            // them after construction.
            m_bIsInternalDataConvert = bIsInternalDataConvert;
            // The converted-files information is stored as received. Its initializer is null, so a
            // null argument leaves it null.
            m_oConvertedFiles = oConvertedFiles;
            m_bIsPresetDataConvert = bIsPresetDataConvert;
        }

        #endregion
    }
}
