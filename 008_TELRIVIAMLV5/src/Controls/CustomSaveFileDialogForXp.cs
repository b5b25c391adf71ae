/*
 * Shows a Win32 save dialog through GetSaveFileName in comdlg32. In Encoding or ImageCompensation
 * mode, a hook procedure adds a label and a drop-down list to it. ShowDialog allocates an
 * unmanaged file-name buffer and fills OPENFILENAME through SetDataToOpenFileNameStructure, which
 * also builds the filter and default-extension strings. It then repeats the dialog until the
 * chosen name passes IsValidFileNames. HookProc acts on three dialog messages: WM_INITDIALOG
 * centres and enlarges the dialog and creates the controls, WM_NOTIFY with CDN_FILEOK reads the
 * combo selection back into EncodeType or ImageCompensation, and WM_DESTROY destroys the controls.
 * ShowDialog and the hook share the instance fields m_LpstrFile, m_ActiveScreen and the two
 * control handles.
 */
using TELRIVIA.MLV5.Common.File;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Screen = System.Windows.Forms.Screen;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// ファイル保存ダイアログクラス(XP用)
    /// </summary>
    public class CustomSaveFileDialogForXp : CustomSaveFileDialog
    {
        #region 定数定義
        /// <summary>
        /// 定数クラス
        /// </summary>
        private class Const
        {
            /// <summary>ファイル種類選択の有効フラグ</summary>
            public const int OFN_ENABLEHOOK = 0x00020;
            /// <summary>エクスプローラでダイアログボックスを表示させるフラグ</summary>
            public const int OFN_EXPLORER = 0x00080000;
            /// <summary>ファイル名が存在すること</summary>
            public const int OFN_FILEMUSTEXIST = 0x00001000;
            /// <summary>「読み取り専用」チェックボックス非表示フラグ</summary>
            public const int OFN_HIDEREADONLY = 0x00000004;
            /// <summary>
            /// ファイルが存在しない時は、作成を促す。
            /// </summary>
            public const int OFN_CREATEPROMPT = 0x00002000;
            /// <summary>
            /// システムに以下のチェックを実行しないように指示する
            /// 「ファイルの存在」「ファイルが読み込み専用」
            /// </summary>
            public const int OFN_NOTESTFILECREATE = 0x00010000;
            /// <summary>
            /// 取得されたファイル名で指定されたファイルが既に存在する場合は、ファイルの上書きを確認するメッセージボックスを表示する
            /// </summary>
            public const int OFN_OVERWRITEPROMPT = 0x00000002;
            /// <summary>ファイル名のパスが存在すること</summary>
            public const int OFN_PATHMUSTEXIST = 0x00000800;
            /// <summary>ダイアログボックスに「サイザ」が表示される</summary>
            public const int OFN_ENABLESIZING = 0x00800000;
            /// <summary>複数ファイル選択有効フラグ</summary>
            public const int OFN_ALLOWMULTISELECT = 0x00000200;
            /// <summary>
            /// 読取専用ファイル、および書き込み禁止ディレクトリのファイルを返さない
            /// </summary>
            public const int OFN_NOREADONLYRETURN = 0x8000;

            /// <summary>ウィンドウ配置情報変更時使用定数 サイズ変更無し</summary>
            public const int SWP_NOSIZE = 0x0001;
            /// <summary>ウィンドウ配置情報変更時使用定数 表示位置の変更無し</summary>
            public const int SWP_NOMOVE = 0x0002;
            /// <summary>ウィンドウ配置情報変更時使用定数 Zオーダーの変更無し</summary>
            public const int SWP_NOZORDER = 0x0004;

            /// <summary>ウィンドウ初期化メッセージ</summary>
            public const int WM_INITDIALOG = 0x0110;
            /// <summary>ウィンドウ破棄メッセージ</summary>
            public const int WM_DESTROY = 0x0002;
            /// <summary>フォント設定メッセージ</summary>
            public const int WM_SETFONT = 0x0030;
            /// <summary>フォント取得メッセージ</summary>
            public const int WM_GETFONT = 0x0031;
            /// <summary>Windows通知メッセージ</summary>
            public const int WM_NOTIFY = 0x004E;

            /// <summary>コンボボックススタイル：設定固定リスト</summary>
            public const int CBS_DROPDOWNLIST = 3;
            /// <summary>コンボボックススタイル：入力値使用可</summary>
            public const int CBS_HASSTRINGS = 0x0200;

            /// <summary>コンボボックス：項目追加</summary>
            public const int CB_ADDSTRING = 0x0143;
            /// <summary>コンボボックス：項目選択</summary>
            public const int CB_SETCURSEL = 0x014E;
            /// <summary>コンボボックス：選択値取得</summary>
            public const int CB_GETCURSEL = 0x0147;

            /// <summary>ウィンドウ表示状態の有効フラグ</summary>
            public const uint WS_VISIBLE = 0x10000000;
            /// <summary>ウィンドウ親子関係：子に定義</summary>
            public const uint WS_CHILD = 0x40000000;
            /// <summary>ウィンドウ選択（TAB)で次のフォーカス制御可</summary>
            public const uint WS_TABSTOP = 0x00010000;

            /// <summary>ファイル保存ダイアログの指定ファイルでOKボタンが押された時のイベント</summary>
            public const int CDN_FILEOK = -606;

        }
        #endregion

        #region 構造体定義
        /// <summary>
        /// OPENFILENAME(ファイル選択ダイアログボックス)構造体クラス
        /// http://msdn.microsoft.com/en-us/library/ms646839(VS.85).aspx
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct OPENFILENAME
        {
            /// <summary>構造体サイズ</summary>
            public int lStructSize;
            /// <summary>ダイアログボックスを所有しているウィンドウハンドル</summary>
            public IntPtr hwndOwner;
            /// <summary>ダイアログボックス作成に使われているインスタンスハンドル</summary>
            public int hInstance;
            /// <summary>ファイルフィルター</summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrFilter;
            /// <summary>カスタムフィルター</summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrCustomFilter;
            /// <summary>カスタムフィルターの用バッファサイズ</summary>
            public int nMaxCustFilter;
            /// <summary>選択中のファイルフィルターのインデックス</summary>
            public int nFilterIndex;
            /// <summary>選択したパスが保存される。初期ファイル名指定可</summary>
            public IntPtr lpstrFile;
            /// <summary>取得に使われるロケーションバッファのサイズ</summary>
            public int nMaxFile;
            /// <summary>取得したファイルのファイル名(拡張子抜き)</summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrFileTitle;
            /// <summary>ファイル名取得バッファサイズ</summary>
            public int nMaxFileTitle;
            /// <summary>初期化ディレクトリ指定："null"でカレントディレクトリ</summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrInitialDir;
            /// <summary>ダイアログボックスのタイトル、"null"でデフォルトが使用される</summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrTitle;
            /// <summary>様々なフラグ</summary>
            public int Flags;
            /// <summary>取得したファイルのファイル名(パス付き)を数字で返される</summary>
            public short nFileOffset;
            /// <summary>ファイル拡張子の始まりを示す部分を、文字で返される</summary>
            public short nFileExtension;
            /// <summary>デフォルトの拡張子・指定なければ"Skip"選択時にも拡張子付かずに保存される</summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrDefExt;
            /// <summary>フック関数でアプリケーションに渡される値</summary>
            public int lCustData;
            /// <summary>フック関数型設定</summary>
            public OFNHookProcDelegate lpfnHook;
            /// <summary>ダイアログボックスを作成するための名前</summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpTemplateName;
            /// <summary>予約：使用されていない設定不要</summary>
            public int pvReserved;
            /// <summary>使用予定：現在使われていない、"0"で呼び出し時、初期化すべき</summary>
            public int dwReserved;
            /// <summary>使用予定：拡張フラグのようだが使われていない</summary>
            public int FlagsEx;
        };
        #endregion

        #region DLL importsプロパティ
        /// <summary>取得と保管するダイアログが使っているエラーコードのディレクテープ</summary>
        /// <returns>現在使用不可の機能に拡張エラーが表示される場合もある(XP以降）</returns>
        [DllImport("Comdlg32.dll")]
        private static extern int CommDlgExtendedError();
        /// <summary>ファイル名取得ダイアログボックス</summary>
        /// <returns>戻り値はダイアログがOKされた場合"true"それ以外 "false"</returns>
        [DllImport("Comdlg32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool GetSaveFileName([In, Out] ref OPENFILENAME lpofn);
        /// <summary>ファイル名取得ダイアログボックス</summary>
        /// <returns>戻り値はダイアログがOKされた場合"true"それ以外 "false"</returns>
        [DllImport("Comdlg32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool GetOpenFileName([In, Out] ref OPENFILENAME lpofn);
        /// <summary>ウィンドウのサイズ及び位置の 変更する関数 </summary>
        /// <param name="hWnd">対象とするウィンドウのハンドル</param>
        /// <param name="hWndInsertAfter">Zオーダー指定ウィンドウハンドル</param>
        /// <param name="X">クライアント領域の左端を基準とするＢＯＸの左端の位置</param>
        /// <param name="Y">クライアント領域の底を基準とするＢＯＸの底の位置</param>
        /// <param name="cx">ＢＯＸの幅</param>
        /// <param name="cy">ＢＯＸの高さ</param>
        /// <param name="uFlags">ウィンドウ配置オプション</param>
        /// <returns>戻り値："true"はそれ以外 "false"</returns>
        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(int hWnd, // window handle
            int hWndInsertAfter, // placement-order handle
            int X, // horizontal position
            int Y, // vertical position
            int cx, // width
            int cy, // height
            uint uFlags); // window-positioning options
        /// <summary>ウィンドウのサイズ及び位置を返す」関数</summary>
        /// <param name="hWnd">対象とするウィンドウのハンドル</param>
        /// <param name="lpRect">ウィンドウの四隅の座標が返る</param>
        /// <returns>戻り値："true"はそれ以外 "false"</returns>
        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(
            int hWnd, // handle of window
            ref RECT lpRect); // address of structure for window coordinates
        /// <summary>
        /// 親ウィンドウのハンドルを返す関数
        /// </summary>
        /// <param name="hWnd">対象とするウィンドウのハンドル</param>
        /// <returns>親ウィンドウのハンドルが返る</returns>
        [DllImport("user32.dll")]
        private static extern int GetParent(int hWnd);
        /// <summary>ウィンドウのテキストを変更できる関数</summary>
        /// <param name="hWnd">対象とするウィンドウのハンドル</param>
        /// <param name="lpString">指定したウィンドウのテキストへのポインタ</param>
        /// <returns>戻り値："true"はそれ以外 "false"</returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool SetWindowText(int hWnd, string lpString);
        /// <summary>
        /// ウィンドウメッセージを定義する関数(但し数値を指定するタイプ
        /// </summary>
        /// <param name="hWnd">対象とするウィンドウのハンドル</param>
        /// <param name="Msg">メッセージタイプ（WIN APIで使うのを流用）</param>
        /// <param name="wParam">１つ目の値　互換性向けで保存されている</param>
        /// <param name="lParam">２つ目の値　構造体などの場合もあり</param>
        /// <returns>WIN API仕様の戻り値が返る</returns>
        [DllImport("user32.dll")]
        private static extern int SendMessage(
            int hWnd, // handle to the window
            int Msg, // message
            int wParam, // first message parameter
            int lParam); // second message parameter
        /// <summary>
        /// ウィンドウメッセージを定義する関数(但し文字列を指定するタイプ
        /// </summary>
        /// <param name="hWnd">対象とするウィンドウのハンドル</param>
        /// <param name="Msg">メッセージタイプ（WIN APIで使うのを流用）</param>
        /// <param name="wParam">１つ目の値　互換性向けで保存されている</param>
        /// <param name="lParam">２つ目の値　文字列指定する設定</param>
        /// <returns>WIN API仕様の戻り値が返る</returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(
            int hWnd, // handle to the window
            int Msg, // message
            int wParam, // first message parameter
            string lParam); // second message parameter
        /// <summary>ウィンドウ破棄処理関数</summary>
        /// <param name="hwnd">対象とするウィンドウのハンドル</param>
        /// <returns>戻り値："true"はそれ以外 "false"</returns>
        [DllImport("user32.dll")]
        private static extern bool DestroyWindow(int hwnd);
        /// <summary>ウィンドウのハンドルを返す</summary>
        /// <param name="hDlg">親のウィンドウハンドル</param>
        /// <param name="nIDDlgItem">対象とするウィンドウのハンドル</param>
        /// <returns>指定したハンドル値が返る</returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int GetDlgItem(int hDlg, int nIDDlgItem);
        /// <summary>
        /// ウィンドウ生成関数
        /// </summary>
        /// <param name="dwExStyle">拡張ウィンドウスタイル</param>
        /// <param name="lpClassName">ウィンドウクラス名を示すNULL終端文字列へのポインタ</param>
        /// <param name="lpWindowName">ウィンドウ名を示すNULL終端文字列へのポインタ</param>
        /// <param name="dwStyle">作成するウィンドウスタイル</param>
        /// <param name="x">ウィンドウの左上のＸ座標</param>
        /// <param name="y">ウィンドウの左上のＹ座標</param>
        /// <param name="nWidth">ウィンドウの幅</param>
        /// <param name="nHeight">ウィンドウの高さ</param>
        /// <param name="hWndParent">作成ウィンドウの親または持ち主のウィンドウハンドル</param>
        /// <param name="hMenu">作成ウィンドウメニューのハンドル,または子ウィンドウ識別</param>
        /// <param name="hInstance">ウィンドウに関連づけるモジュールのインスタンスハンドル</param>
        /// <param name="lpParam">ウィンドウ作成データ構造体へのポインタサイズ変更'0'とか</param>
        /// <returns>作成したウィンドウのハンドルが返る</returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int CreateWindowEx(
            int dwExStyle,
            string lpClassName,
            string lpWindowName,
            uint dwStyle,
            int x,
            int y,
            int nWidth,
            int nHeight,
            int hWndParent,
            int hMenu,
            int hInstance,
            int lpParam);
        /// <summary>
        /// 画面座標を表示位置を返す
        /// </summary>
        /// <param name="hWnd">パラメータ：ウィンドウのハンドル</param>
        /// <param name="lpPoint">変更対象の画面座標</param>
        /// <returns>戻り値："true"はそれ以外 "false"</returns>
        [DllImport("user32.dll")]
        private static extern bool ScreenToClient(int hWnd, ref POINT lpPoint);

        /// <summary>構造体「POINT]設定座標位置定義</summary>
        private struct POINT
        {
            /// <summary>左端</summary>
            public int X;
            /// <summary>上端</summary>
            public int Y;
        };
        /// <summary>構造体「RECT]設定座標位置定義</summary>       
        private struct RECT
        {
            /// <summary>左端</summary>
            public int Left;
            /// <summary>上端</summary>
            public int Top;
            /// <summary>右端</summary>
            public int Right;
            /// <summary>底</summary>
            public int Bottom;
        };

        /// <summary>構造体「NMHDR]設定座標位置定義</summary>       
        private struct NMHDR
        {
            /// <summary>
            /// 通知を送信したコントロールのウィンドウハンドル
            /// </summary>
            public int HwndFrom;
            /// <summary>対象となっているコントロールの識別子</summary>
            public int IdFrom;
            /// <summary>
            /// 通知コードを含むWindows定義の値
            /// WIN APIの定義値：CDN_FILEOKが返る → -606が入ってきた
            /// </summary>
            public int Code;
        };
        #endregion

        /// <summary> ダイアログボックス構造体配列：最大サイズ 文字列型の最大値64k</summary>
        private const int m_MaxLen = 65536;
        /// <summary>ダイアログ表示タイプ</summary>
        private EnumFileDialogType m_eFileDialogType;
        /// <summary>ダイアログに貼り付けるハンドル値一覧</summary>
        private int m_LabelHandle, m_ComboHandle;
        /// <summary>モニタオブジェクト「ユニバーサルモニタ対策をしている</summary>
        private Screen m_ActiveScreen;
        /// <summary>ファイル置き場ポインタ</summary>
        private IntPtr m_LpstrFile;

        #region ハンドラデリゲード定義
        /// <summary>OPENFILENAME構造体で用いるフック。WIN API側のメッセージを使用する設定に使う</summary>
        private delegate int OFNHookProcDelegate(
            int hdlg,
            int msg,
            int wParam,
            int lParam);
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eFileDialogType">ファイル選択のダイアログ種類</param>
        public CustomSaveFileDialogForXp(EnumFileDialogType eFileDialogType)
        {
            // Only the dialog type is taken at construction. Filter, file name, check flags and
            // custom mode are set through the properties before ShowDialog is called.
            m_eFileDialogType = eFileDialogType;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 拡張子設定プロパティ(overrideメソッド）
        /// </summary>
        public override string DefaultExtension
        {
            // An empty value lets SetDefautltExtensionToFileNameStructure take the extension from
            // the filter entry that FilterIndex selects.
            get
            {
                return m_sDefaultExtension;
            }
            set
            {
                m_sDefaultExtension = value;
            }
        }
        /// <summary>
        /// ファイルフィルター設定プロパティ(overrideメソッド）
        /// </summary>
        public override string Filter
        {
            // Expected as '|'-separated pairs: description|pattern|description|pattern. Both the
            // filter builder and the default-extension logic split on '|' and read the pieces in
            // pairs.
            get
            {
                return m_sFilter;
            }
            set
            {
                m_sFilter = value;
            }
        }
        /// <summary>
        /// ファイル拡張子フィルターのインデックス設定プロパティ(overrideメソッド）
        /// </summary>
        public override uint FilterIndex
        {
            get
            {
                return m_nFilterIndex;
            }
            set
            {
                // The index is 1-based to match nFilterIndex. Because the type is uint, 0 is the
                // only value below 1, and it is stored as 1.
                if (value < 1)
                {
                    m_nFilterIndex = 1;
                }
                else
                {
                    m_nFilterIndex = value;
                }
            }
        }
        /// <summary>
        /// ファイル名プロパティ(overrideメソッド）
        /// </summary>
        public override string FileName
        {
            // Before the dialog opens, SetDataToOpenFileNameStructure moves any folder part into
            // InitialDirectory and keeps only the file name here. After OK, GetSelectedFileName
            // replaces the value with the full path the dialog returned.
            set
            {
                m_sFileName = value;
            }
            get
            {
                return m_sFileName;
            }
        }
        /// <summary>
        /// カスタマイズ設定プロパティ(overrideメソッド）
        /// </summary>
        public override EnumFileDialogCustomFuncion CustomFuncion
        {
            get
            {
                // Only Encoding and ImageCompensation make HookProc add the label and combo. Any
                // other value leaves the dialog as the system draws it.
                return m_eCustomFuncion;
            }
            set
            {
                m_eCustomFuncion = value;
            }
        }
        /// <summary>
        /// エンコード種別設定プロパティ(overrideメソッド）
        /// </summary>
        public override EnumEncodingType EncodeType
        {
            get
            {
                // Its integer value is the combo index selected when the dialog opens, and on OK
                // it is overwritten from CB_GETCURSEL. The enum order must therefore match the
                // order the items are added: Ansi, Unicode, Utf8.
                return m_eEncodingType;
            }
            set
            {
                m_eEncodingType = value;
            }
        }
        /// <summary>
        /// 画像補正種別設定プロパティ(overrideメソッド）
        /// </summary>
        public override EnumImageCompensation ImageCompensation
        {
            get
            {
                // Uses the same index mapping as EncodeType, with the items SimpleBinarization and
                // Halftone in that order.
                return m_eImageCompensation;
            }
            set
            {
                m_eImageCompensation = value;
            }
        }
        /// <summary>
        /// タイトル設定プロパティ(overrideメソッド）
        /// </summary>
        public override string Title
        {
            get
            {
                return m_sTitle;
            }
            set
            {
                m_sTitle = value;
            }
        }
        /// <summary>
        /// 初期ディレクトリ設定プロパティ(overrideメソッド）
        /// </summary>
        public override string InitialDirectory
        {
            get
            {
                // Changed around each dialog. Before it opens, FileName's folder overrides this
                // value and a folder that doesn't exist clears it. After OK it becomes the chosen
                // file's folder, so the next ShowDialog starts there.
                return m_sInitialDirectory;
            }
            set
            {
                m_sInitialDirectory = value;
            }
        }
        /// <summary>
        /// パス存在確認フラグ設定プロパティ(overrideメソッド）
        /// </summary>
        public override bool IsCheckPathExists
        {
            get
            {
                // This flag and the three below are read only in SetDataToOpenFileNameStructure.
                // Each one ORs a single OFN_ flag into Ofn.Flags, so a change takes effect at the
                // next ShowDialog.
                return m_bIsCheckPathExists;
            }
            set
            {
                m_bIsCheckPathExists = value;
            }
        }
        /// <summary>
        /// ファイル生成確認フラグ設定プロパティ(overrideメソッド）
        /// </summary>
        public override bool IsCheckCreateFile
        {
            get
            {
                return m_bIsCheckCreateFile;
            }
            set
            {
                m_bIsCheckCreateFile = value;
            }
        }
        /// <summary>
        /// 読込専用チェック設定プロパティ(overrideメソッド）
        /// </summary>
        public override bool IsCheckReadOnly
        {
            get
            {
                return m_bIsCheckReadOnly;
            }
            set
            {
                m_bIsCheckReadOnly = value;
            }
        }
        /// <summary>
        /// 上書確認チェック設定プロパティ(overrideメソッド）
        /// </summary>
        public override bool IsCheckOverWrite
        {
            get
            {
                return m_bIsCheckOverWrite;
            }
            set
            {
                m_bIsCheckOverWrite = value;
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// ファイル保存ダイアログ表示メソッド(overrideメソッド）
        /// </summary>
        /// <param name="OwnerWindow">親ウィンドウ</param>
        /// <returns>ファイル選択状態を示す結果</returns>
        public override EnumResult ShowDialog(Window OwnerWindow)
        {
            // ファイル名確保
            m_LpstrFile = Marshal.AllocHGlobal(m_MaxLen);

            // The m_MaxLen-byte buffer allocated just above is freed in the finally block, so it
            // is valid only during this call. The same buffer is reused on each pass of the loop
            // below.
            try
            {
                // The loop reopens the dialog after the warning whenever IsValidFileNames rejects
                // the name. Only cancel, an extended error or an accepted name leave it. Each pass
                // rebuilds ofn, and because FileName then holds the rejected full path, the dialog
                // reopens in that folder with that name filled in.
                do
                {
                    OPENFILENAME ofn = new OPENFILENAME();


                    // OwnerWindow must be connected to a presentation source. Otherwise FromVisual
                    // returns null and reading Handle throws.
                    IntPtr iptrHandle = ((System.Windows.Interop.HwndSource)(
                        PresentationSource.FromVisual(OwnerWindow))).Handle;

                    // OpenFileNameに値設定
                    SetDataToOpenFileNameStructure(iptrHandle, ref ofn);

                    // ファイル名取得ダイアログ
                    string sErrMsg;

                    // ダイアログキャンセルされた場合
                    if (!GetSaveFileName(ref ofn))
                    {
                        // GetSaveFileName returns false both on cancel and on failure. An extended
                        // error code of 0 means the user cancelled, and any other code is thrown
                        // as an InvalidOperationException whose message is the number.
                        int nCode = CommDlgExtendedError();

                        //内部エラーが発生した時のみ例外を投げる
                        if (nCode != 0)
                        {
                            throw new InvalidOperationException(nCode.ToString());
                        }
                        return EnumResult.Cancel;
                    }
                    // Parses the buffer the dialog filled into FileName as a full path.
                    GetSelectedFileName(ofn.lpstrFile);

                    // ファイル名チェック
                    if (IsValidFileNames(out sErrMsg) == EnumValidateResult.OK)
                    {
                        // Only a result of EnumValidateResult.OK ends the loop.
                        break;
                    }

                    // 警告メッセージ表示
                    MessageBoxBase.ShowWarnningLevelMessage(
                        sErrMsg,
                        MessageBoxButton.OK,
                        null,
                        "#AppName#");

                } while (true);

                // GetDirectoryName exceptions are swallowed, which leaves the previous
                // InitialDirectory in place.
                if (!string.IsNullOrEmpty(FileName))
                {
                    try
                    {
                        InitialDirectory = Path.GetDirectoryName(FileName);
                    }
                    catch (Exception)
                    {
                    }
                }

                // By this point, HookProc has already copied the combo choice into EncodeType or
                // ImageCompensation on CDN_FILEOK.
                return EnumResult.OK;
            }
            finally
            {
                Marshal.FreeHGlobal(m_LpstrFile);
            }
        }
        /// <summary>
        /// ファイルのダイアログ表示関数
        /// </summary>
        /// <param name="hdlg">ダイアログボックスのウィンドウハンドル</param>
        /// <param name="msg">メッセージ番号</param>
        /// <param name="wParam">パラメータ値１</param>
        /// <param name="lParam">パラメータ値２</param>
        /// <returns>戻り値</returns>
        private int HookProc(int hdlg, int msg, int wParam, int lParam)
        {
            // The hook returns 0 for every message, so the dialog still does its default
            // processing, including accepting OK. This hook only adds to that processing.
            switch (msg)
            {
                // 初期化メッセージ
                case Const.WM_INITDIALOG:
                    // カスタマイズ領域にコンボボックスとラベルを貼り付ける
                    if ((CustomFuncion == EnumFileDialogCustomFuncion.Encoding)
                        || (CustomFuncion == EnumFileDialogCustomFuncion.ImageCompensation))
                    {
                        // 描画領域
                        System.Drawing.Rectangle ScreenSize;
                        // m_ActiveScreen was taken from the owner's handle, so the dialog is
                        // centred on the owner's monitor.
                        ScreenSize = m_ActiveScreen.Bounds;
                        RECT rectWork = new RECT();
                        int hParent;
                        // With OFN_EXPLORER, hdlg is a child of the visible dialog. The parent
                        // handle is therefore used for positioning and for finding the standard
                        // controls.
                        hParent = GetParent(hdlg);
                        GetWindowRect(hParent, ref rectWork);
                        int w, h;
                        // Example: screen Left 0 and Right 1920 with a dialog 600 wide gives x =
                        // (1920 + 0 - 600) / 2 = 660. A second monitor at Left 1920 and Right 3840
                        // gives 2580, which is again 660 px into that monitor. y is computed the
                        // same way from Top and Bottom.
                        w = (ScreenSize.Right + ScreenSize.Left - (rectWork.Right - rectWork.Left)) / 2;
                        h = (ScreenSize.Bottom + ScreenSize.Top - (rectWork.Bottom - rectWork.Top)) / 2;
                        // The height grows by 32 px to make room for the label and combo placed
                        // below. SWP_NOZORDER keeps the stacking order while both position and
                        // size change.
                        SetWindowPos(hParent, 0, w, h, rectWork.Right - rectWork.Left, rectWork.Bottom - rectWork.Top + 32, Const.SWP_NOZORDER);

                        #region コード選択コンボボックス
                        // ウィンドウの取得領域（ファイル名の次にパス指定ウィンドウ）
                        int hFilenameEdit;
                        // The control with ID 0x0441 anchors the label. Its bottom-left corner is
                        // converted to client coordinates of the dialog, and the label is placed
                        // 12 px below it.
                        hFilenameEdit = GetDlgItem(hParent, 0x0441);
                        RECT rectFilenameEdit = new RECT();
                        GetWindowRect(hFilenameEdit, ref rectFilenameEdit);
                        POINT ptFilenameEdit = new POINT();
                        ptFilenameEdit.X = rectFilenameEdit.Left;
                        ptFilenameEdit.Y = rectFilenameEdit.Bottom;
                        ScreenToClient(hParent, ref ptFilenameEdit);

                        // ラベル
                        int iLabelTitleHandle;
                        // Creates a STATIC child of the dialog, 200 by 100 px, with placeholder
                        // text that SetWindowText replaces. Its handle is kept so WM_DESTROY can
                        // remove it.
                        iLabelTitleHandle = CreateWindowEx(
                                               0,
                                               "STATIC",
                                               "mylabel",
                                               Const.WS_TABSTOP | Const.WS_CHILD | Const.WS_VISIBLE,
                                               ptFilenameEdit.X,
                                               ptFilenameEdit.Y + 12,
                                               200,
                                               100,
                                               hParent,
                                               0,
                                               0,
                                               0);

                        // ラベルの表示値を設定
                        if (CustomFuncion == EnumFileDialogCustomFuncion.Encoding)
                        {
                            SetWindowText(iLabelTitleHandle, CustomFileDialogBase.EncodingControlString.Label);
                        }
                        else if (CustomFuncion == EnumFileDialogCustomFuncion.ImageCompensation)
                        {
                            SetWindowText(iLabelTitleHandle, CustomFileDialogBase.ImageCompensationControlString.Label);
                        }

                        // フォントをファイルメニューのフォントと同じに
                        int hFont;
                        // Copies that control's font to the new label so the text matches the
                        // dialog.
                        hFont = SendMessage(hFilenameEdit, Const.WM_GETFONT, 0, 0);
                        SendMessage(iLabelTitleHandle, Const.WM_SETFONT, hFont, 0);

                        // ファイルのダブルボックス値取得
                        int hFileCmb;
                        // The control with ID 0x0470 sets the combo's left edge and top, taken
                        // from its bottom-left corner, and its width, taken from its right edge
                        // minus its left edge. Both corners are converted to client coordinates;
                        // for example, a converted left of 100 and right of 400 gives a width of
                        // 300.
                        hFileCmb = GetDlgItem(hParent, 0x0470);
                        RECT rectFileCmb = new RECT();
                        GetWindowRect(hFileCmb, ref rectFileCmb);
                        POINT ptFileCmb = new POINT();
                        ptFileCmb.X = rectFileCmb.Left;
                        ptFileCmb.Y = rectFileCmb.Bottom;
                        ScreenToClient(hParent, ref ptFileCmb);
                        POINT ptFileCmb2 = new POINT();
                        ptFileCmb2.X = rectFileCmb.Right;
                        ptFileCmb2.Y = rectFileCmb.Top;
                        ScreenToClient(hParent, ref ptFileCmb2);

                        // コンボボックス
                        int iComboBoxHandle;
                        // CBS_DROPDOWNLIST allows selection only, with no typing. The 100 px
                        // height includes the drop-down list, and the combo sits 8 px below the
                        // anchor control.
                        iComboBoxHandle = CreateWindowEx(
                                             0,
                                             "ComboBox",
                                             "mycombobox",
                                             Const.WS_TABSTOP | Const.WS_CHILD | Const.WS_VISIBLE | Const.CBS_DROPDOWNLIST | Const.CBS_HASSTRINGS,
                                             ptFileCmb.X,
                                             ptFileCmb.Y + 8,
                                             (ptFileCmb2.X - ptFileCmb.X),
                                             100,
                                             hParent,
                                             0,
                                             0,
                                             0);

                        // フォント
                        SendMessage(iComboBoxHandle, Const.WM_SETFONT, hFont, 0);

                        #region 項目追加
                        // Items are added in enum order, so the combo index and the enum's integer
                        // value are interchangeable.
                        if (CustomFuncion == EnumFileDialogCustomFuncion.Encoding)
                        {
                            // 表示値をコンボボックスに登録 
                            SendMessage(iComboBoxHandle, Const.CB_ADDSTRING, 0, CustomFileDialogBase.EncodingControlString.Ansi);
                            SendMessage(iComboBoxHandle, Const.CB_ADDSTRING, 0, CustomFileDialogBase.EncodingControlString.Unicode);
                            SendMessage(iComboBoxHandle, Const.CB_ADDSTRING, 0, CustomFileDialogBase.EncodingControlString.Utf8);
                            // Preselects the item whose index equals EncodeType. A value outside
                            // the three indexes leaves the list with no selection.
                            SendMessage(iComboBoxHandle, Const.CB_SETCURSEL, (int)this.EncodeType, 0);
                        }
                        else if (CustomFuncion == EnumFileDialogCustomFuncion.ImageCompensation)
                        {
                            // 表示値をコンボボックスに登録 
                            SendMessage(iComboBoxHandle, Const.CB_ADDSTRING, 0, CustomFileDialogBase.ImageCompensationControlString.SimpleBinarization);
                            SendMessage(iComboBoxHandle, Const.CB_ADDSTRING, 0, CustomFileDialogBase.ImageCompensationControlString.Halftone);
                            // Preselects the item whose index equals ImageCompensation.
                            SendMessage(iComboBoxHandle, Const.CB_SETCURSEL, (int)this.ImageCompensation, 0);
                        }
                        #endregion
                        // ハンドル取得
                        m_LabelHandle = iLabelTitleHandle;
                        // The handles are stored so that WM_DESTROY and CDN_FILEOK can reach the
                        // controls after this message returns.
                        m_ComboHandle = iComboBoxHandle;
                        #endregion
                    }
                    break;

                // ダイアログ破棄
                case Const.WM_DESTROY:
                    // The handles are zero unless WM_INITDIALOG created the controls, so dialogs
                    // in other modes skip this step.
                    if (m_ComboHandle != 0)
                    {
                        DestroyWindow(m_ComboHandle);
                    }

                    if (m_LabelHandle != 0)
                    {
                        DestroyWindow(m_LabelHandle);
                    }
                    break;

                case Const.WM_NOTIFY:

                    // For WM_NOTIFY, lParam points to a notification header. Only the custom modes
                    // read it, and only its Code field is examined.
                    if (CustomFuncion == EnumFileDialogCustomFuncion.Encoding
                        || (CustomFuncion == EnumFileDialogCustomFuncion.ImageCompensation))
                    {
                        // OK処理
                        NMHDR Notify = new NMHDR();

                        Notify.Code = 0;
                        Notify.HwndFrom = 0;
                        Notify.IdFrom = 0;

                        // Copies the header from unmanaged memory, replacing the zeroed values set
                        // above.
                        Notify = (NMHDR)Marshal.PtrToStructure(new IntPtr(lParam), typeof(NMHDR));
                        // If OK button in File/save dialog is pressed CDN_FILEOK
                        if (Notify.Code == Const.CDN_FILEOK)
                        {
                            // Reads the selected index at OK time and casts it straight to the
                            // enum, relying on the add order used at WM_INITDIALOG.
                            if (CustomFuncion == EnumFileDialogCustomFuncion.Encoding)
                            {
                                // コンボボックスからエンコーディングを取得する
                                this.EncodeType = (EnumEncodingType)SendMessage(m_ComboHandle, Const.CB_GETCURSEL, 0, 0);
                            }
                            else if (CustomFuncion == EnumFileDialogCustomFuncion.ImageCompensation)
                            {
                                // コンボボックスから画像補正種別を取得する
                                this.ImageCompensation = (EnumImageCompensation)SendMessage(m_ComboHandle, Const.CB_GETCURSEL, 0, 0);
                            }
                        }
                    }
                    break;
            }

            // カスタムロジック
            return 0;
        }
        /// <summary>
        ///  OPENFILENAME構造体を設定を可変にする
        /// </summary>
        private void SetDataToOpenFileNameStructure(IntPtr iptrHandle, ref OPENFILENAME Ofn)
        {
            // FileName
            Ofn.lStructSize = Marshal.SizeOf(Ofn);

            // Builds the NUL-separated filter list the dialog expects from the '|' form of Filter.
            Ofn.lpstrFilter = SetFiltersToOpenFileNamesStructure();      // ファイルフィルター   
            // FilterIndex is already at least 1 because of its setter.
            Ofn.nFilterIndex = (int)FilterIndex;               // ファイルフィルター指定

            // 初期ディレクトリ存在チェック
            if (!string.IsNullOrEmpty(FileName))
            {
                // When FileName includes a folder, that folder takes precedence over
                // InitialDirectory. A path that GetDirectoryName rejects is ignored.
                try
                {
                    string sDirectory = Path.GetDirectoryName(FileName);
                    if (!string.IsNullOrEmpty(sDirectory))
                    {
                        InitialDirectory = sDirectory;
                    }
                }
                catch (Exception)
                {
                }
            }

            // Directory.Exists is false for a missing, empty or null path, and any of these
            // becomes an empty string. The dialog then chooses its own start folder.
            if (!Directory.Exists(InitialDirectory))
            {
                InitialDirectory = string.Empty;
            }

            // ファイル名が渡されたら、パスを抜かして渡す
            if (!string.IsNullOrEmpty(FileName))
            {
                try
                {
                    // Keeps only the name part, so the dialog's name box shows it without the
                    // folder.
                    this.FileName = Path.GetFileName(this.FileName);
                }
                catch (Exception)
                {
                    FileName = string.Empty;
                }
            }
            else
            {
                FileName = string.Empty;
            }

            byte[] buf = new byte[m_MaxLen];
            // Encoding.Unicode gives two bytes per UTF-16 character, matching the wide-character
            // buffer used on NT.
            buf = Encoding.Unicode.GetBytes(FileName);

            // The dialog reads the initial name from this buffer and writes the chosen path back
            // into it.
            Ofn.lpstrFile = m_LpstrFile;

            // ポインタをintポインタに変換
            int intPtr = (int)Ofn.lpstrFile;
            // ファイル名初期化
            for (int nCnt = 0; nCnt < m_MaxLen; nCnt++)
            {
                // Zeroing all 65536 bytes ensures the initial name is NUL-terminated. It also
                // clears text left over from an earlier pass of the ShowDialog loop.
                Marshal.WriteByte((IntPtr)(intPtr + nCnt), 0x00);
            }
            // FileNameのバイト数分、ファイル名で初期化している
            for (int nCnt = 0; nCnt < FileName.Length * 2; nCnt++)
            {
                // Copies FileName.Length * 2 bytes. Example: "a.txt" writes 10 bytes, and the
                // zeroed bytes after them end the string.
                Marshal.WriteByte((IntPtr)(intPtr + nCnt), buf[nCnt]);
            }

            // nMaxFile is given here as the size of the buffer in wide characters.
            Ofn.nMaxFile = m_MaxLen / 2;
            // Pads the title with m_MaxLen spaces. For "a.txt" that gives 5 + 65536 = 65541
            // characters, which becomes nMaxFileTitle.
            Ofn.lpstrFileTitle = Path.GetFileName(FileName) + new string(' ', m_MaxLen);
            Ofn.nMaxFileTitle = Ofn.lpstrFileTitle.Length;
            Ofn.lpstrTitle = Title;         // ダイアログのタイトル  
            // The extension is returned without a leading dot, or empty when none applies.
            Ofn.lpstrDefExt = SetDefautltExtensionToFileNameStructure();    // ファイルの既定拡張子設定
            Ofn.lpstrInitialDir = InitialDirectory; // 指定が無い場所ではデスクトップフォルダが表示される        
            Ofn.hwndOwner = iptrHandle;         // 親ウィンドウのハンドル設定
            // Stores the owner's monitor for the centring step in HookProc.
            m_ActiveScreen = Screen.FromHandle(iptrHandle);  // モニタの取得（マルチモニタ対策）

            // The five base flags are distinct bits, so adding them equals ORing them. The
            // optional flags below are ORed in.
            Ofn.Flags = Const.OFN_EXPLORER        // OSのファイル選択画面を使用する使用するためのフラグ
                + Const.OFN_ENABLEHOOK        // ファイルの選択ダイアログ（コールバックする場合
                + Const.OFN_NOTESTFILECREATE  // ファイル作成テストを行わないフラグ
                + Const.OFN_ENABLESIZING      // サイズ変更可能
                + Const.OFN_HIDEREADONLY      // 「読み取り専用」チェックボックス非表示
                        ;
            // パス存在確認フラグ
            if (IsCheckPathExists)
            {
                Ofn.Flags = Ofn.Flags |
                            Const.OFN_PATHMUSTEXIST;
            }

            // ファイル作成確認フラグ
            if (IsCheckCreateFile)
            {
                Ofn.Flags = Ofn.Flags |
                            Const.OFN_CREATEPROMPT;
            }

            // 読み取り専用フラグ
            if (IsCheckReadOnly)
            {
                // IsCheckReadOnly maps to OFN_NOREADONLYRETURN.
                Ofn.Flags = Ofn.Flags | Const.OFN_NOREADONLYRETURN;
            }

            // 上書きフラグ
            if (IsCheckOverWrite)
            {
                Ofn.Flags = Ofn.Flags |
                            Const.OFN_OVERWRITEPROMPT;
            }

            // １つしか作れないのでインスタンスのデリゲートさせて使う
            Ofn.lpfnHook = new OFNHookProcDelegate(HookProc);

            // OSバージョンチェック 古いWindows設定には通用しない
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                // Outside Win32NT, the size passed drops by 12 bytes, the size of the three
                // trailing int fields pvReserved, dwReserved and FlagsEx.
                Ofn.lStructSize = Ofn.lStructSize - 12;
            }
        }

        /// <summary>
        /// ファイル選択後の処理
        /// </summary>
        /// <param name="lpstrFile">バッファアドレス</param>
        private void GetSelectedFileName(IntPtr lpstrFile)
        {
            // (絶対パス + 拡張子)が返る
            FileName = string.Empty;

            // ダイアログがキャンセルされなければ、ファイル名取得
            byte[] buf = new byte[m_MaxLen];
            // ポインタをintポインタに変換
            int intPtr = (int)lpstrFile;
            // ファイル名の文字列の長さ分読み込む
            for (int nCnt = 0; nCnt < m_MaxLen; nCnt++)
            {
                // Copies all m_MaxLen bytes out of the unmanaged buffer before it is freed in
                // ShowDialog.
                buf[nCnt] = Marshal.ReadByte((IntPtr)(intPtr + nCnt), 0);
            }

            string stringBufAnsi;

            // Code page 1200 is UTF-16 little-endian, so the 65536 bytes decode to 32768
            // characters, with NULs after the path.
            stringBufAnsi = Encoding.GetEncoding(1200/*Unicode*/).GetString(buf);

            if (!string.IsNullOrEmpty(stringBufAnsi))
            {
                int nStartPos = 0;
                int nEndPos = 0;

                // The path ends at the first NUL. The buffer was zeroed before the dialog opened,
                // so a terminator follows the returned path.
                nEndPos = stringBufAnsi.IndexOf('\0', nStartPos);
                string stringFilenameWork = stringBufAnsi.Substring(nStartPos, nEndPos - nStartPos);

                // An empty first segment leaves FileName empty.
                if (!string.IsNullOrEmpty(stringFilenameWork))
                {
                    // The text between the first and second NUL is read into stringFileExtWork.
                    // Only the first segment becomes FileName.
                    nStartPos = nEndPos + 1;
                    nEndPos = stringBufAnsi.IndexOf('\0', nStartPos);
                    string stringFileExtWork = stringBufAnsi.Substring(nStartPos, nEndPos - nStartPos);

                    FileName = stringFilenameWork;
                }
            }
        }

        /// <summary>
        /// ファイルフィルター分割メソッド
        /// </summary>
        /// <returns></returns>
        private string SetFiltersToOpenFileNamesStructure()
        {
            // フィルター未指定時は空文字を返す
            if (String.IsNullOrEmpty(Filter))
            {
                // An empty string means no filter is passed to the dialog.
                return "";
            }

            // ファイルフィルタ前部後部で分割された配列でフィルター複数保存
            string[] workString = Filter.Split('|');

            StringBuilder filter = new StringBuilder();

            // StringBuilderを複数回使用されても安全に動作するようにClear()で初期化
            filter.Clear();

            // まずは全てのパラメータをくっつけて記載
            for (int nFilterCnt = 0;
                nFilterCnt < (workString.Count<string>());
                nFilterCnt = nFilterCnt + 2)
            {
                // Each description|pattern pair becomes "description (pattern)\0pattern\0". For
                // example, "Text|*.txt|All|*.*" gives "Text (*.txt)\0*.txt\0All (*.*)\0*.*\0", and
                // string marshalling adds the final terminator. A Filter with an odd number of
                // pieces makes workString[nFilterCnt + 1] throw.
                filter.Append(workString[nFilterCnt]);
                filter.Append(" (");
                filter.Append(workString[nFilterCnt + 1]);
                filter.Append(")");
                filter.Append('\0');
                filter.Append(workString[nFilterCnt + 1]);
                filter.Append('\0');
            }

            // WIN API向けの文字列に変更して返す
            return filter.ToString();
        }

        /// <summary>
        /// 拡張子を設定を可変にする
        /// </summary>
        /// <returns></returns>
        private string SetDefautltExtensionToFileNameStructure()
        {
            string stringWorkExt = "";
            // 拡張子がからで、フィルターが指定可なら振り分け
            if (string.IsNullOrEmpty(DefaultExtension) && !string.IsNullOrEmpty(Filter))
            {
                // Takes the pattern of the entry FilterIndex selects, clamped to the pairs that
                // exist, and keeps its first ';' part. With "Text|*.txt;*.log|All|*.*",
                // FilterIndex 1 gives "*.txt", and FilterIndex 5 clamps index 4 down to 1, giving
                // "*.*".
                try
                {
                    // フィルターを分割して拡張子を確保
                    string[] tmpFilter = Filter.Split('|');

                    // フィルターインデックスで参照しているファイル拡張子を取り出す
                    int index = (int)FilterIndex - 1;
                    // 項目数を超えているなら項目分を更新し直す
                    if (index > (tmpFilter.Count()) / 2 - 1) { index = (tmpFilter.Count()) / 2 - 1; }
                    if (index < 0) { index = 0; }

                    // 拡張子一の配列をもとにフィルター更新
                    stringWorkExt = tmpFilter[(index * 2) + 1].Split(';')[0];
                }
                catch (Exception)
                {
                    // On any exception, the first '|' piece up to its first ';' is used. For
                    // example, a Filter of "*.csv" with no '|' makes tmpFilter[1] throw, and the
                    // fallback gives "*.csv".
                    stringWorkExt = Filter.Split('|')[0].Split(';')[0];
                }
            }
            else
            {
                // An explicit DefaultExtension still goes through the ".*" check and the
                // dot-stripping below, so ".txt" becomes "txt".
                stringWorkExt = DefaultExtension;
            }

            // 拡張子に".*"が含まれる場合は既定の拡張子を設定しない
            if (stringWorkExt.Contains(".*"))
            {
                // A wildcard extension such as "*.*" yields no default extension.
                stringWorkExt = "";
            }

            // Returns the text after the last '.', so "*.txt" gives "txt". With no dot,
            // LastIndexOf returns -1 and the whole string is returned; an empty string stays
            // empty.
            return stringWorkExt.Substring(stringWorkExt.LastIndexOf('.') + 1);
        }
        #endregion
    }
}
