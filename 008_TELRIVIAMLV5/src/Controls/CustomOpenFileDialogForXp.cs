/*
 * Shows the Win32 open-file dialog through GetOpenFileName and returns the chosen paths. It can
 * add a label and a drop-down list to pick a text encoding or an image compensation mode.
 * ShowDialog allocates an unmanaged name buffer and has SetDataToOpenFileNameStructure fill
 * OPENFILENAME from the properties. It then runs the dialog and passes the buffer to
 * GetSelectedFileNames, reopening the dialog after a warning when IsValidFileNames rejects the
 * result. While the dialog is open, HookProc builds the extra controls on WM_INITDIALOG, copies
 * the list choice back on CDN_FILEOK and destroys the controls on WM_DESTROY. The buffer, control
 * handles and target screen are fields shared by these steps.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;

namespace TELRIVIA.MLV5.Controls
{
    using System.Windows;
    using System.IO;
    using System.Windows.Forms;
    using System.Windows.Interop;
    using System.Windows.Media;

    using TELRIVIA.MLV5.Common;
    using TELRIVIA.MLV5.Common.File;

    /// <summary>
    /// Class definition of the CustomOpenFileDialogForXp class.<br></br>
    /// -for Open the document with a specified file name<br></br>
    /// 指定したファイル名を使用してドキュメントを開く為のクラスです。<br></br>
    /// </summary>
    public class CustomOpenFileDialogForXp : CustomOpenFileDialog
    {
        /// <summary>
        /// Constant.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Win32 values used by the calls below: OFN_* values are combined into
            /// OPENFILENAME.Flags, WM_*, CB_* and CDN_FILEOK are sent or compared as message codes,
            /// and WS_* with CBS_* form the style of the controls built in HookProc.
            /// </summary>
            public const int OFN_ENABLEHOOK = 0x00000020;
            public const int OFN_EXPLORER = 0x00080000;
            public const int OFN_FILEMUSTEXIST = 0x00001000;
            public const int OFN_HIDEREADONLY = 0x00000004;
            public const int OFN_CREATEPROMPT = 0x00002000;
            public const int OFN_NOTESTFILECREATE = 0x00010000;
            public const int OFN_OVERWRITEPROMPT = 0x00000002;
            public const int OFN_PATHMUSTEXIST = 0x00000800;
            public const int OFN_ENABLESIZING = 0x00800000;
            public const int OFN_ALLOWMULTISELECT = 0x00000200;
            public const int OFN_NOREADONLYRETURN = 0x00008000;
            public const int SWP_NOSIZE = 0x0001;
            public const int SWP_NOMOVE = 0x0002;
            public const int SWP_NOZORDER = 0x0004;
            public const int WM_INITDIALOG = 0x0110;
            public const int WM_DESTROY = 0x0002;
            public const int WM_SETFONT = 0x0030;
            public const int WM_GETFONT = 0x0031;
            public const int CBS_DROPDOWNLIST = 0x0003;
            public const int CBS_HASSTRINGS = 0x0200;
            public const int CB_ADDSTRING = 0x0143;
            public const int CB_SETCURSEL = 0x014E;
            public const int CB_GETCURSEL = 0x0147;
            public const UInt32 WS_VISIBLE = 0x10000000;
            public const UInt32 WS_CHILD = 0x40000000;
            public const UInt32 WS_TABSTOP = 0x00010000;
            /// <summary>
            /// CDN_FILEOK arrives in NMHDR.Code of a WM_NOTIFY when the user accepts a name; it is
            /// negative, so it is compared against the signed Int32 field.
            /// </summary>
            public const int CDN_FILEOK = -606;
            public const int WM_NOTIFY = 0x004e;
        }

        /// <summary>
        /// Uses the event manager. Structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NMHDR
        {
            /// <summary>
            /// Read from the lParam of WM_NOTIFY in HookProc; only Code is checked, and the fields
            /// must keep this order for PtrToStructure to read them correctly.
            /// </summary>
            public Int32 HwndFrom;
            public Int32 IdFrom;
            public Int32 Code;
        }

        /// <summary>
        /// Openfile name. Structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct OPENFILENAME
        {
            /// <summary>
            /// Sequential layout means the field order must match the native structure exactly;
            /// lStructSize receives Marshal.SizeOf of this struct, and CharSet.Auto selects
            /// wide-character strings on NT platforms.
            /// </summary>
            public int lStructSize;
            public IntPtr hwndOwner;
            public int hInstance;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrFilter;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrCustomFilter;
            public int nMaxCustFilter;
            public int nFilterIndex;
            /// <summary>
            /// Kept as a raw pointer rather than a string so the dialog writes into caller-owned
            /// memory; ShowDialog points it at m_LpstrFile, which may come back holding several
            /// null-separated names.
            /// </summary>
            public IntPtr lpstrFile;
            public int nMaxFile;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrFileTitle;
            public int nMaxFileTitle;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrInitialDir;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrTitle;
            public int Flags;
            public short nFileOffset;
            public short nFileExtension;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpstrDefExt;
            public int lCustData;
            /// <summary>
            /// Marshaled as a function pointer to HookProc; the delegate must stay reachable while
            /// GetOpenFileName runs, which holds because the OPENFILENAME local in ShowDialog is
            /// passed by reference for the whole call.
            /// </summary>
            public OFNHookProcDelegate lpfnHook;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpTemplateName;
            /// <summary>
            /// These last three Int32 fields are cut from the reported size on non-NT platforms,
            /// where SetDataToOpenFileNameStructure subtracts 3 × 4 = 12 bytes from lStructSize.
            /// </summary>
            public Int32 pvReserved;
            public Int32 dwReserved;
            public Int32 FlagsEx;
        }

        /// <summary>
        /// Point structure.
        /// </summary>
        private struct POINT
        {
            /// <summary>
            /// Filled from a RECT corner and converted by ScreenToClient in HookProc, so a
            /// control's screen position becomes a position inside the dialog frame.
            /// </summary>
            public int X;
            public int Y;
        }

        /// <summary>
        /// Rectangle structure.
        /// </summary>
        private struct RECT
        {
            /// <summary>
            /// Receives GetWindowRect results in screen coordinates; width is Right minus Left and
            /// height is Bottom minus Top.
            /// </summary>
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Gets the extended error code of the common dialog.
        /// </summary>
        /// <returns>Int32.</returns>
        [DllImport("Comdlg32.dll")]
        private static extern Int32 CommDlgExtendedError();

        /// <summary>
        /// Openfile name.
        /// </summary>
        /// <param name="lpofn">OPENFILENAMEで定義した開くファイルダイアログボックスを作成するのに必要な情報を持つ構造体へのポインタ</param>
        /// <returns>Boolean.</returns>
        [DllImport("Comdlg32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Boolean GetOpenFileName(ref OPENFILENAME lpofn);

        /// <summary>
        /// Save file name.
        /// </summary>
        /// <param name="lpofn">OPENFILENAMEで定義した開くファイルダイアログボックスを作成するのに必要な情報を持つ構造体へのポインタ</param>
        /// <returns>Boolean.</returns>
        [DllImport("Comdlg32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Boolean GetSaveFileName(ref OPENFILENAME lpofn);

        /// <summary>
        /// Set window position.
        /// </summary>
        /// <param name="hWnd">ウィンドウのハンドル</param>
        /// <param name="hWndInsertAfter">Zオーダーでのメンバウィンドウの位置決め</param>
        /// <param name="X">ウィンドウの新しい左端の座標</param>
        /// <param name="Y">ウィンドウの新しい上端の座標</param>
        /// <param name="cx">ウィンドウの新しい幅（ピクセル数）</param>
        /// <param name="cy">ウィンドウの新しい高さ（ピクセル数）</param>
        /// <param name="uFlags">ウィンドウ・サイズ変更および位置決めのオプション</param>
        /// <returns>Boolean.</returns>
        [DllImport("user32.dll")]
        private static extern Boolean SetWindowPos(Int32 hWnd,
                                                   Int32 hWndInsertAfter,
                                                   Int32 X,
                                                   Int32 Y,
                                                   Int32 cx,
                                                   Int32 cy,
                                                   UInt32 uFlags);

        /// <summary>
        /// Get window area.
        /// </summary>
        /// <param name="hWnd">ウィンドウのハンドル</param>
        /// <param name="lpRect">ウィンドウの座標が、返却されるバッファへのポインタ</param>
        /// <returns>Boolean.</returns>
        [DllImport("user32.dll")]
        private static extern Boolean GetWindowRect(Int32 hWnd,
                                                    ref RECT lpRect);

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <param name="hWnd">ウィンドウのハンドル</param>
        /// <returns>Int32.</returns>
        [DllImport("user32.dll")]
        private static extern Int32 GetParent(Int32 hWnd);

        /// <summary>
        /// Sets a window text.
        /// </summary>
        /// <param name="hWnd">ウィンドウのハンドルまたはコントロールのハンドル</param>
        /// <param name="lpString">指定するテキスト</param>
        /// <returns>Boolean.</returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern Boolean SetWindowText(Int32 hWnd,
                                                    String lpString);

        /// <summary>
        /// Send message.
        /// </summary>
        /// <param name="hWnd">ウィンドウのハンドル</param>
        /// <param name="Msg">送信されるメッセージ。Constで事前定義して使用する。</param>
        /// <param name="wParam">追加のメッセージ固有の情報</param>
        /// <param name="lParam">追加のメッセージ固有の情報</param>
        /// <returns>Int32.</returns>
        [DllImport("user32.dll")]
        private static extern Int32 SendMessage(Int32 hWnd,
                                                Int32 Msg,
                                                Int32 wParam,
                                                Int32 lParam);

        /// <summary>
        /// Send message.
        /// </summary>
        /// <param name="hWnd">ウィンドウのハンドル</param>
        /// <param name="Msg">送信されるメッセージ。Constで事前定義して使用する。</param>
        /// <param name="wParam">追加のメッセージ固有の情報</param>
        /// <param name="lParam">追加のメッセージ固有の情報</param>
        /// <returns>Int32.</returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern Int32 SendMessage(Int32 hWnd,
                                                Int32 Msg,
                                                Int32 wParam,
                                                String lParam);

        /// <summary>
        /// Destroy window.
        /// </summary>
        /// <param name="hwnd">ウィンドウのハンドル</param>
        /// <returns>Boolean.</returns>
        [DllImport("user32.dll")]
        private static extern Boolean DestroyWindow(Int32 hwnd);

        /// <summary>
        /// Get a control handle within the dialog box.
        /// </summary>
        /// <param name="hDlg">コントロールを持っているダイアログ ボックスのハンドル</param>
        /// <param name="nIDDlgItem">所得したいコントロールの整数ID</param>
        /// <returns>Int32.</returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern Int32 GetDlgItem(Int32 hDlg,
                                               Int32 nIDDlgItem);

        /// <summary>
        /// Create window.
        /// </summary>
        /// <returns>Int32.</returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern Int32 CreateWindowEx(Int32 dwExStyle,
                                                   String lpClassName,
                                                   String lpWindowName,
                                                   UInt32 dwStyle,
                                                   Int32 x,
                                                   Int32 y,
                                                   Int32 nWidth,
                                                   Int32 nHeight,
                                                   Int32 hWndParent,
                                                   Int32 hMenu,
                                                   Int32 hInstance,
                                                   Int32 lpParam);

        /// <summary>
        /// Converts a point in a screen coordinates to client coordinates.
        /// </summary>
        /// <param name="hWnd">ウィンドウのハンドル</param>
        /// <param name="lpPoint">クライアント座標系に変換したい点</param>
        /// <returns>Boolean.</returns>
        [DllImport("user32.dll")]
        private static extern Boolean ScreenToClient(Int32 hWnd,
                                                     ref POINT lpPoint);

        /// <summary>
        /// フック関数デリゲート
        /// </summary>
        private delegate Int32 OFNHookProcDelegate(Int32 hdlg,
                                                   Int32 msg,
                                                   Int32 wParam,
                                                   Int32 lParam);

        /// <summary>
        /// Max file length.
        /// </summary>
        private const Int32 m_MaxLen = 65536; // メモリは、Win32 APIが使われている間は、ファイル名の一覧を保持しなければならない。

        /// <summary>
        /// ファイルダイアログの種別（オプション指定用）
        /// </summary>
        EnumFileDialogType m_eFileDialogType;

        /// <summary>
        /// Handle of the STATIC label created on WM_INITDIALOG; it is zero until then and destroyed
        /// on WM_DESTROY when nonzero.
        /// </summary>
        private Int32 m_LabelHandle;

        /// <summary>
        /// Handle of the drop-down list created on WM_INITDIALOG; its selection is read on
        /// CDN_FILEOK to set EncodeType or ImageCompensation, and it is destroyed on WM_DESTROY.
        /// </summary>
        private Int32 m_ComboHandle;

        /// <summary>
        /// 自動画面位置修正のために表示先のスクリーン情報を保存
        /// </summary>
        private System.Windows.Forms.Screen m_ActiveScreen;

        /// <summary>
        /// Unmanaged buffer of m_MaxLen bytes shared by ShowDialog, SetDataToOpenFileNameStructure,
        /// the dialog and GetSelectedFileNames; it is allocated at the start of each ShowDialog
        /// call and freed in its finally block, so it is valid only while ShowDialog runs.
        /// </summary>
        private IntPtr m_LpstrFile;

        /// <summary>
        /// CustomOpenFileDialogForXpのコンストラクタ<br></br>
        /// </summary>
        /// <param name="eFileDialogType">[in] ファイルダイアログの種類</param>
        public CustomOpenFileDialogForXp(EnumFileDialogType eFileDialogType)
        {
            // Only the dialog type is taken here; every other setting comes through the properties
            // before ShowDialog.
            m_eFileDialogType = eFileDialogType;
        }

        /// <summary>
        /// 拡張子を取得・設定する
        /// </summary>
        public override string DefaultExtension
        {
            get
            {
                // Stored exactly as set; the text after the last dot is taken only when
                // SetDefautltExtensionToFileNameStructure builds lpstrDefExt, and a set value
                // takes priority over the filter.
                return m_sDefaultExtension;
            }
            set
            {
                m_sDefaultExtension = value;
            }
        }

        /// <summary>
        /// フィルターを取得・設定する<br></br>
        /// Title1|ext1|Title2|ext2|Title3|ext3などのように指定します。
        /// </summary>
        public override string Filter
        {
            get
            {
                return m_sFilter;
            }
            set
            {
                // Stored as given; it is split into title and pattern pairs only when the dialog
                // is built, both for the file-type list and for the default extension.
                m_sFilter = value;
            }
        }

        /// <summary>
        /// フィルターインデックスを取得・設定する<br></br>
        /// 1を指定した場合は、FilterプロパティーのTitle1|Ext1に対応し、
        /// 2を指定した場合は、FilterプロパティーのTitle2|Ext2に対応します。
        /// </summary>
        public override uint FilterIndex
        {
            get
            {
                return m_nFilterIndex;
            }
            set
            {
                // FilterIndex is 1-based, so 0, the only value below 1 a uint can hold, is stored
                // as 1 and selects the first Title|ext pair.
                if (value < 1)
                {
                    m_nFilterIndex = 1;
                    return;
                }
                m_nFilterIndex = value;
            }
        }

        /// <summary>
        /// ファイル名を取得・設定する
        /// </summary>
        public override string FileName
        {
            get
            {
                // Before ShowDialog it may hold a full path whose folder becomes the start folder;
                // after a successful dialog it holds the first selected full path.
                return m_sFileName;
            }
            set
            {
                m_sFileName = value;
            }
        }

        /// <summary>
        /// カスタムファンクションを取得・設定する
        /// </summary>
        public override EnumFileDialogCustomFuncion CustomFuncion
        {
            get
            {
                // Only Encoding and ImageCompensation make HookProc add a label and list; any
                // other value leaves the dialog without extra controls and skips the CDN_FILEOK
                // handling.
                return m_eCustomFuncion;
            }
            set
            {
                m_eCustomFuncion = value;
            }
        }

        /// <summary>
        /// エンコード種類を取得・設定する
        /// </summary>
        public override EnumEncodingType EncodeType
        {
            get
            {
                // Gives the initial list selection in Encoding mode and is overwritten from the
                // list index when the user accepts a name.
                return m_eEncodingType;
            }
            set
            {
                m_eEncodingType = value;
            }
        }

        /// <summary>
        /// 画像補正を取得・設定する
        /// </summary>
        public override EnumImageCompensation ImageCompensation
        {
            get
            {
                // Gives the initial list selection in ImageCompensation mode and is overwritten
                // from the list when the user accepts a name; a list with no selection leaves it
                // unchanged.
                return m_eImageCompensation;
            }
            set
            {
                m_eImageCompensation = value;
            }
        }

        /// <summary>
        /// ダイアログで「画像補正無し」の表示指定を取得・設定する
        /// </summary>
        /// <value>true: 「画像補正無し」を表示、false: 「画像補正無し」は表示しない</value>
        public override bool IsNoImageCompensation
        {
            get
            {
                // Decides whether the list starts with a None entry, which shifts the indexes used
                // both when the list is filled and when its selection is read back.
                return m_bIsNoImageCompensation;
            }
            set
            {
                m_bIsNoImageCompensation = value;
            }
        }

        /// <summary>
        /// ダイアログのタイトルを取得・設定する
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
        /// ダイアログを開く初期ディレクトリを取得・設定する
        /// </summary>
        public override string InitialDirectory
        {
            get
            {
                // Replaced by the folder of FileName when one is present, cleared to empty when it
                // does not exist, and set to the folder of the first chosen file after a
                // successful dialog.
                return m_sInitialDirectory;
            }
            set
            {
                m_sInitialDirectory = value;
            }
        }

        /// <summary>
        /// 存在しないパスが指定された場合のチェックを実施するかの指定を
        /// 取得・設定する
        /// </summary>
        public override bool IsCheckPathExists
        {
            get
            {
                // When true, OFN_PATHMUSTEXIST is added to the dialog flags.
                return m_bIsCheckPathExists;
            }
            set
            {
                m_bIsCheckPathExists = value;
            }
        }

        /// <summary>
        /// CreatePromptフラグの指定を取得・設定する<br></br>
        /// 保存先が開くファイル名ダイヤログであるときは、存在しないファイルが指定された場合に作成を確認するか、<br></br>
        /// 保存先が保存ファイル名ダイアログであるときは、書き込み不可能なファイルが指定された場合に上書きを確認するかの指定を行う
        /// </summary>
        public override bool IsCheckCreateFile
        {
            get
            {
                // When true, OFN_CREATEPROMPT is added to the dialog flags.
                return m_bIsCheckCreateFile;
            }
            set
            {
                m_bIsCheckCreateFile = value;
            }
        }

        /// <summary>
        /// ファイル名のリストを取得する
        /// </summary>
        public override IEnumerable<string> FileNames
        {
            get
            {
                // Reads whichever collection m_FileNames holds when enumeration starts;
                // GetSelectedFileNames replaces that collection after each accepted dialog, so a
                // caller must enumerate again to see a new selection.
                foreach (var value in m_FileNames)
                {
                    yield return value;
                }
            }
        }

        /// <summary>
        /// 複数選択を取得・設定する
        /// </summary>
        public override bool IsMultiSelect
        {
            get
            {
                // When true, OFN_ALLOWMULTISELECT is added, and the buffer may then return a
                // folder followed by several file names.
                return m_bIsMultiSelect;
            }
            set
            {
                m_bIsMultiSelect = value;
            }
        }

        /// <summary>
        /// 存在しないファイルが指定された場合のチェックを実施するかの指定を
        /// 取得・設定する
        /// </summary>
        public override bool IsCheckFileExists
        {
            get
            {
                // When true, OFN_FILEMUSTEXIST is added to the dialog flags.
                return m_bIsCheckFileExists;
            }
            set
            {
                m_bIsCheckFileExists = value;
            }
        }

        /// <summary>
        /// ダイアログを表示する
        /// </summary>
        /// <returns>ダイアログボックスの戻り値</returns>
        public override EnumResult ShowDialog(System.Windows.Window OwnerWindow)
        {
            // The buffer is allocated once per call and reused by every pass of the retry loop;
            // the finally block frees it on success, on cancel and when an exception is thrown.
            try
            {
                // パスサイズ分のメモリを確保する
                this.m_LpstrFile = Marshal.AllocHGlobal(m_MaxLen);

                // Each pass rebuilds OPENFILENAME from the current properties and shows the dialog
                // again. The loop ends only on cancel, on an error code, or when the selected
                // names pass IsValidFileNames.
                while (true)
                {
                    // Windowsのファイルダイアログに設定するプロパティーを作成する
                    OPENFILENAME Ofn = new OPENFILENAME();

                    // Set the data-structure OpenFilename.
                    IntPtr iptrHandle = (PresentationSource.FromVisual(OwnerWindow) as HwndSource).Handle;
                    // Must run before GetOpenFileName: it stores m_ActiveScreen, which HookProc
                    // reads on WM_INITDIALOG, and zeroes the shared buffer so the later parse
                    // finds its terminators. OwnerWindow needs a window handle already, because
                    // FromVisual returns null otherwise and reading Handle then throws.
                    this.SetDataToOpenFileNameStructure(iptrHandle, ref Ofn);

                    // Create the file-dialog.
                    if (!GetOpenFileName(ref Ofn))
                    {
                        // Get error code.
                        Int32 iCode = CommDlgExtendedError();
                        // If there is an error, throw the exception.
                        if (iCode != 0)
                        {
                            // A false return with a nonzero CommDlgExtendedError is a dialog
                            // failure, thrown with the numeric code as its message; a zero code
                            // means the user cancelled.
                            throw new InvalidOperationException(iCode.ToString());
                        }
                        // If you pushed the cancel button.
                        return EnumResult.Cancel;
                    }

                    // Get selected file names.
                    this.GetSelectedFileNames(Ofn.lpstrFile);

                    string sErrorMessage = string.Empty;
                    // A failed check shows its message and continues the loop, reopening the
                    // dialog; the next pass splits the full path just parsed into FileName back
                    // into a start folder and a bare name.
                    var result = this.IsValidFileNames(out sErrorMessage);
                    if (result != EnumValidateResult.OK)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage, MessageBoxButton.OK, null, "#AppName#");
                        continue;
                    }
                    break;
                }

                // The save the directory.
                if (!string.IsNullOrEmpty(this.FileName))
                {
                    // Remembers the folder of the first selected file so the next ShowDialog
                    // starts there; a path GetDirectoryName rejects leaves InitialDirectory as it
                    // was.
                    try
                    {
                        this.InitialDirectory = Path.GetDirectoryName(this.FileName);
                    }
                    catch (Exception)
                    {
                    }
                }

                // OK.
                return EnumResult.OK;
            }
            finally
            {
                // Release resource.
                Marshal.FreeHGlobal(this.m_LpstrFile);
            }
        }

        /// <summary>
        /// ファイルダイアログのフック関数
        /// </summary>
        /// <param name="hdlg">ダイアログのハンドル</param>
        /// <param name="msg">メッセージ</param>
        /// <param name="wParam">追加のメッセージ固有の情報</param>
        /// <param name="lParam">追加のメッセージ固有の情報</param>
        /// <returns>常に0</returns>
        private Int32 HookProc(Int32 hdlg,
                               Int32 msg,
                               Int32 wParam,
                               Int32 lParam)
        {
            // The explorer-style dialog calls this for its hook child window, so hdlg is that
            // child and GetParent gives the visible dialog frame; returning 0 leaves every message
            // to default processing.
            switch (msg)
            {
                // Removes the label and list made on WM_INITDIALOG; when no extra controls were
                // added the handles are zero and nothing is destroyed.
                case Const.WM_DESTROY:
                    if (this.m_ComboHandle != 0)
                    {
                        DestroyWindow(this.m_ComboHandle);
                    }
                    if (this.m_LabelHandle != 0)
                    {
                        DestroyWindow(this.m_LabelHandle);
                    }
                    break;

                case Const.WM_NOTIFY:
                    // Only the Encoding and ImageCompensation modes have an added list to read, so
                    // notifications in any other mode are ignored.
                    if (this.CustomFuncion == EnumFileDialogCustomFuncion.Encoding ||
                        this.CustomFuncion == EnumFileDialogCustomFuncion.ImageCompensation)
                    {
                        NMHDR nmhdr = new NMHDR();
                        nmhdr.Code = 0;
                        nmhdr.HwndFrom = 0;
                        nmhdr.IdFrom = 0;
                        // lParam is the address of the notification header sent by the dialog;
                        // only its Code is compared below.
                        nmhdr = (NMHDR)Marshal.PtrToStructure(new IntPtr(lParam), typeof(NMHDR));
                        // CDN_FILEOK comes when the user accepts a name, before the dialog closes,
                        // so the list still exists and its selection can be read.
                        if (nmhdr.Code == Const.CDN_FILEOK)
                        {
                            if (this.CustomFuncion == EnumFileDialogCustomFuncion.Encoding)
                            {
                                // The list index is cast straight to EnumEncodingType, so the
                                // enum's values must follow the order Ansi, Unicode, Utf8 in which
                                // WM_INITDIALOG adds the strings; index 2 becomes the value 2.
                                this.EncodeType = (EnumEncodingType)SendMessage(this.m_ComboHandle, Const.CB_GETCURSEL, 0, 0);
                            }
                            else if (this.CustomFuncion == EnumFileDialogCustomFuncion.ImageCompensation)
                            {
                                // Index meaning depends on m_bIsNoImageCompensation: when true the
                                // list is None, SimpleBinarization, Halftone (0 to 2); when false
                                // it is SimpleBinarization, Halftone (0 and 1). Index 1 thus gives
                                // SimpleBinarization in the first case and Halftone in the second,
                                // and -1 for no selection matches no case and leaves
                                // ImageCompensation unchanged.
                                switch (SendMessage(this.m_ComboHandle, Const.CB_GETCURSEL, 0, 0))
                                {
                                    case 0:
                                        if (this.m_bIsNoImageCompensation)
                                        {
                                            this.ImageCompensation = EnumImageCompensation.None;
                                        }
                                        else
                                        {
                                            this.ImageCompensation = EnumImageCompensation.SimpleBinarization;
                                        }
                                        break;

                                    case 1:
                                        if (this.m_bIsNoImageCompensation)
                                        {
                                            this.ImageCompensation = EnumImageCompensation.SimpleBinarization;
                                        }
                                        else
                                        {
                                            this.ImageCompensation = EnumImageCompensation.Halftone;
                                        }
                                        break;

                                    case 2:
                                        // Index 2 exists only when the None entry was added, so it
                                        // needs no check of the flag.
                                        this.ImageCompensation = EnumImageCompensation.Halftone;
                                        break;
                                }
                            }
                        }
                    }
                    break;

                case Const.WM_INITDIALOG:
                    // Extra controls are built only for the two modes that use them; in other
                    // modes m_LabelHandle and m_ComboHandle stay zero.
                    if (this.CustomFuncion == EnumFileDialogCustomFuncion.Encoding ||
                        this.CustomFuncion == EnumFileDialogCustomFuncion.ImageCompensation)
                    {
                        RECT FdRect = new RECT();
                        FdRect.Left = 0;
                        FdRect.Top = 0;
                        FdRect.Right = 0;
                        FdRect.Bottom = 0;
                        RECT DecValdRect = new RECT();
                        DecValdRect.Left = 0;
                        DecValdRect.Top = 0;
                        DecValdRect.Right = 0;
                        DecValdRect.Bottom = 0;

                        // m_ActiveScreen is the screen of the owner window, stored by
                        // SetDataToOpenFileNameStructure before the dialog opened.
                        System.Drawing.Rectangle scrn = m_ActiveScreen.Bounds;
                        int x;
                        int y;

                        // Set window position to the center of the screen.
                        // Get the height of ambient.
                        Int32 iHwnd = GetParent(hdlg);
                        // GetParent moves from the hook child to the dialog frame, whose screen
                        // rectangle gives the frame's current size.
                        GetWindowRect(iHwnd, ref FdRect);
                        // Calculate the center position of the screen.
                        x = (scrn.Right + scrn.Left - (FdRect.Right - FdRect.Left)) / 2;
                        // Centers the frame on the owner's screen: for a screen from Left 0 to
                        // Right 1920 and a frame 600 wide, x = (1920 + 0 − 600) / 2 = 660, and y
                        // is found the same way from Top and Bottom. SetWindowPos then moves the
                        // frame there, keeps its width and adds 32 pixels to its height.
                        y = (scrn.Bottom + scrn.Top - (FdRect.Bottom - FdRect.Top)) / 2;

                        // Set window position.
                        SetWindowPos(iHwnd, 0, x, y, FdRect.Right - FdRect.Left, FdRect.Bottom - FdRect.Top + 32, Const.SWP_NOZORDER);

                        // Set encode control and label.
                        Int32 iControlHwnd = GetDlgItem(iHwnd, 0x441);
                        // The bottom-left corner of dialog item 0x441 is converted to client
                        // coordinates of the frame; the new label goes 12 pixels below it and
                        // takes that item's font.
                        GetWindowRect(iControlHwnd, ref DecValdRect);
                        // Converts a point in a screen coordinates to client coordinates.
                        POINT ScreenPoint = new POINT();
                        ScreenPoint.X = DecValdRect.Left;
                        ScreenPoint.Y = DecValdRect.Bottom;
                        ScreenToClient(iHwnd, ref ScreenPoint);

                        // Create encode label.
                        Int32 iEncodeLabel;
                        // A visible STATIC child of the frame, 200 by 100 pixels, whose caption is
                        // replaced right after by the label text of the active mode.
                        iEncodeLabel = CreateWindowEx(0, // extended style
                                                      "STATIC", // window class name
                                                      "mylabel", // window caption
                                                      Const.WS_VISIBLE | Const.WS_CHILD | Const.WS_TABSTOP, // window style
                                                      ScreenPoint.X, // starting x position
                                                      ScreenPoint.Y + 12, // starting y position
                                                      200, // window width
                                                      100,// window height
                                                      iHwnd, // parent.windows handle
                                                      0, // control id
                                                      0, // form static
                                                      0 // param
                                                      );
                        if (this.CustomFuncion == EnumFileDialogCustomFuncion.Encoding)
                        {
                            SetWindowText(iEncodeLabel, CustomFileDialogBase.EncodingControlString.Label);
                        }
                        else if (this.CustomFuncion == EnumFileDialogCustomFuncion.ImageCompensation)
                        {
                            SetWindowText(iEncodeLabel, CustomFileDialogBase.ImageCompensationControlString.Label);
                        }

                        // WM_GETFONT returns the font handle of item 0x441, which WM_SETFONT hands
                        // to the new label so both use the same font.
                        Int32 iFont = SendMessage(iControlHwnd, Const.WM_GETFONT, 0, 0);
                        SendMessage(iEncodeLabel, Const.WM_SETFONT, iFont, 0);

                        // Create combo box.
                        Int32 iEncodeControlHwnd = GetDlgItem(iHwnd, 0x470);
                        DecValdRect = new RECT();
                        // Item 0x470 fixes the list placement: its bottom-left corner in client
                        // coordinates gives the start, 8 pixels below it, and its top-right corner
                        // gives the right edge, so the list is as wide as that item.
                        GetWindowRect(iEncodeControlHwnd, ref DecValdRect);
                        // Converts a point in a screen coordinates to client coordinates.
                        ScreenPoint = new POINT();
                        ScreenPoint.X = DecValdRect.Left;
                        ScreenPoint.Y = DecValdRect.Bottom;
                        ScreenToClient(iHwnd, ref ScreenPoint);
                        // Converts a point in a screen coordinates to client coordinates.
                        POINT ScreenPoint2 = new POINT();
                        ScreenPoint2.X = DecValdRect.Right;
                        ScreenPoint2.Y = DecValdRect.Top;
                        ScreenToClient(iHwnd, ref ScreenPoint2);

                        Int32 iComboHandle;
                        // A drop-down list that holds strings; the 100-pixel height passed here
                        // includes its opened list area.
                        iComboHandle = CreateWindowEx(0, // extended style
                                                      "ComboBox", // window class name
                                                      "mycombobox", // window caption
                                                      Const.WS_CHILD | Const.WS_VISIBLE | Const.CBS_DROPDOWNLIST | Const.CBS_HASSTRINGS | Const.WS_TABSTOP, // window style
                                                      ScreenPoint.X, // starting x position
                                                      ScreenPoint.Y + 8, // starting y position
                                                      ScreenPoint2.X - ScreenPoint.X, // window width
                                                      100,// window height
                                                      iHwnd, // parent.windows handle
                                                      0, // control id
                                                      0, // form static
                                                      0 // param
                                                      );
                        // Uses the same font handle read from item 0x441, matching the new label.
                        SendMessage(iComboHandle, Const.WM_SETFONT, iFont, 0);
                        if (this.CustomFuncion == EnumFileDialogCustomFuncion.Encoding)
                        {
                            SendMessage(iComboHandle, Const.CB_ADDSTRING, 0, CustomFileDialogBase.EncodingControlString.Ansi);
                            SendMessage(iComboHandle, Const.CB_ADDSTRING, 0, CustomFileDialogBase.EncodingControlString.Unicode);
                            SendMessage(iComboHandle, Const.CB_ADDSTRING, 0, CustomFileDialogBase.EncodingControlString.Utf8);
                            // The initial selection is the current EncodeType cast to an index,
                            // the reverse of the cast made on CDN_FILEOK.
                            SendMessage(iComboHandle, Const.CB_SETCURSEL, (Int32)EncodeType, 0);
                        }
                        else if (this.CustomFuncion == EnumFileDialogCustomFuncion.ImageCompensation)
                        {
                            // The None entry is added first and only when m_bIsNoImageCompensation
                            // is set, which moves the other two entries down one index.
                            if (m_bIsNoImageCompensation)
                            {
                                SendMessage(iComboHandle, Const.CB_ADDSTRING, 0, CustomFileDialogBase.ImageCompensationControlString.None);
                            }
                            SendMessage(iComboHandle, Const.CB_ADDSTRING, 0, CustomFileDialogBase.ImageCompensationControlString.SimpleBinarization);
                            SendMessage(iComboHandle, Const.CB_ADDSTRING, 0, CustomFileDialogBase.ImageCompensationControlString.Halftone);

                            int iElementNumber = 0;
                            // Maps the current ImageCompensation to an index under the same
                            // layout: Halftone gives 2 with the None entry and 1 without. None
                            // gives 0 either way, which without the None entry selects
                            // SimpleBinarization.
                            switch (this.ImageCompensation)
                            {
                                case EnumImageCompensation.None:
                                    iElementNumber = 0;
                                    break;

                                case EnumImageCompensation.SimpleBinarization:
                                    if (m_bIsNoImageCompensation)
                                    {
                                        iElementNumber = 1;
                                    }
                                    else
                                    {
                                        iElementNumber = 0;
                                    }
                                    break;

                                case EnumImageCompensation.Halftone:
                                    if (m_bIsNoImageCompensation)
                                    {
                                        iElementNumber = 2;
                                    }
                                    else
                                    {
                                        iElementNumber = 1;
                                    }
                                    break;

                            }
                            SendMessage(iComboHandle, Const.CB_SETCURSEL, iElementNumber, 0);
                        }
                        // The handles are stored only after both controls exist, for CDN_FILEOK to
                        // read and WM_DESTROY to destroy.
                        this.m_LabelHandle = iEncodeLabel;
                        this.m_ComboHandle = iComboHandle;
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Set data to openfile name.
        /// </summary>
        /// <param name="iptrHandle">Ptr handle.</param>
        private void SetDataToOpenFileNameStructure(IntPtr iptrHandle,
                                                    ref OPENFILENAME Ofn)
        {
            // Structure size.
            Ofn.lStructSize = Marshal.SizeOf(Ofn);

            // Set filter.
            Ofn.lpstrFilter = this.SetFiltersToOpenFileNamesStructure();

            // フィルターインデックス
            Ofn.nFilterIndex = (int)this.FilterIndex;

            // The save the directory.
            if (!string.IsNullOrEmpty(this.FileName))
            {
                // When FileName carries a folder, that folder becomes InitialDirectory and only
                // the bare name stays in FileName below; C:\work\a.txt gives InitialDirectory
                // C:\work and FileName a.txt. A path GetDirectoryName rejects is ignored here.
                try
                {
                    string sDirectory = Path.GetDirectoryName(this.FileName);
                    if (!string.IsNullOrEmpty(sDirectory))
                    {
                        this.InitialDirectory = sDirectory;
                    }
                }
                catch (Exception)
                {
                }
            }

            // Check the directory.
            if (!Directory.Exists(this.InitialDirectory))
            {
                // Directory.Exists is false for a missing folder and also for null or empty, so
                // any start folder that cannot be used becomes an empty string.
                this.InitialDirectory = string.Empty;
            }

            // The save the file name.
            if (!string.IsNullOrEmpty(this.FileName))
            {
                try
                {
                    // Keeps only the name part; a FileName that Path rejects becomes empty, and
                    // null becomes empty in the else branch, so FileName is not null from here on.
                    this.FileName = Path.GetFileName(this.FileName);
                }
                catch (Exception)
                {
                    this.FileName = string.Empty;
                }
            }
            else
            {
                this.FileName = string.Empty;
            }

            // Set file name.
            byte[] data = new byte[m_MaxLen];
            // Encoding.Unicode gives two bytes per character, so the second loop below copies
            // FileName.Length * 2 bytes; for a.txt that is 10 bytes.
            data = Encoding.Unicode.GetBytes(this.FileName);

            Ofn.lpstrFile = this.m_LpstrFile;
            int iptrFile = (Int32)Ofn.lpstrFile;
            // Zeroes the whole shared buffer first, so the copied name ends in a null character
            // and every region the dialog leaves unwritten reads as terminators in
            // GetSelectedFileNames.
            for (int index = 0; index < m_MaxLen; index++)
            {
                Marshal.WriteByte(new IntPtr(iptrFile + index), 0x00);
            }
            for (int index = 0; index < this.FileName.Length * 2; index++)
            {
                Marshal.WriteByte(new IntPtr(iptrFile + index), data[index]);
            }
            // nMaxFile is given here as the size of the buffer in wide characters.
            Ofn.nMaxFile = m_MaxLen / 2;

            // Set title.
            Ofn.lpstrFileTitle = Path.GetFileName(this.FileName) + new string(' ', m_MaxLen);
            // lpstrFileTitle is the name followed by m_MaxLen spaces, and nMaxFileTitle is that
            // full length; for a.txt that is 5 + 65536 = 65541 characters.
            Ofn.nMaxFileTitle = Ofn.lpstrFileTitle.Length;

            // Set dialog title.
            Ofn.lpstrTitle = this.Title;

            // Set default extension.
            Ofn.lpstrDefExt = this.SetDefautltExtensionToFileNameStructure();

            // Set initial directory.
            Ofn.lpstrInitialDir = this.InitialDirectory;

            // Set Window handle.
            Ofn.hwndOwner = iptrHandle;

            // 表示スクリーン情報を取得
            m_ActiveScreen = Screen.FromHandle(iptrHandle);

            // Flags.
            Ofn.Flags = Const.OFN_HIDEREADONLY | Const.OFN_NOTESTFILECREATE | Const.OFN_EXPLORER | Const.OFN_ENABLEHOOK | Const.OFN_ENABLESIZING | Const.OFN_OVERWRITEPROMPT;
            // The fixed flags, set just above, give an explorer-style, resizable dialog that calls
            // HookProc, hides the read-only box and prompts on overwrite; each property checked
            // below adds one more flag.
            if (this.IsCheckPathExists)
            {
                Ofn.Flags = Ofn.Flags | Const.OFN_PATHMUSTEXIST;
            }
            if (this.IsCheckCreateFile)
            {
                Ofn.Flags = Ofn.Flags | Const.OFN_CREATEPROMPT;
            }
            if (this.IsMultiSelect)
            {
                Ofn.Flags = Ofn.Flags | Const.OFN_ALLOWMULTISELECT;
            }
            if (this.IsCheckFileExists)
            {
                Ofn.Flags = Ofn.Flags | Const.OFN_FILEMUSTEXIST;
            }

            // Set hook proc delegate.
            Ofn.lpfnHook = this.HookProc;

            // Takes into account 32-bit or 64-bit operating system.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                // On non-NT platforms the reported size leaves out pvReserved, dwReserved and
                // FlagsEx, the three Int32 fields at the end of the struct.
                Ofn.lStructSize = Ofn.lStructSize - (sizeof(Int32) * 3);
            }
        }

        /// <summary>
        /// Get selected file names.
        /// </summary>
        /// <param name="lpstrFile"></param>
        private void GetSelectedFileNames(IntPtr lpstrFile)
        {
            // FileName and the list are reset before parsing, so no name from an earlier pass of
            // the retry loop remains.
            this.FileName = string.Empty;
            this.m_FileNames = new Collection<string>();

            byte[] data = new byte[m_MaxLen];
            Int32 iValuePtr = (Int32)lpstrFile;
            for (int index = 0; index < m_MaxLen; index++)
            {
                data[index] = Marshal.ReadByte(new IntPtr(iValuePtr + index), 0);
            }
            // The full buffer is decoded, not just up to the first null, because a multiple
            // selection holds several null-separated entries.
            string sValue = Encoding.GetEncoding(1200).GetString(data);

            if (!string.IsNullOrEmpty(sValue))
            {
                int index = 0;
                int indexEnd = 0;

                // 1st reading.
                indexEnd = sValue.IndexOf('\0', index);
                // The buffer holds either one full path followed by an empty entry, or a folder
                // followed by file names, each ending in a null, with an empty entry closing the
                // list; C:\d, a.txt, b.txt, empty gives C:\d\a.txt and C:\d\b.txt.
                string sBeforePath = sValue.Substring(index, indexEnd - index);
                // An empty first entry means the dialog wrote nothing, which leaves FileName empty
                // and FileNames with no items.
                if (!string.IsNullOrEmpty(sBeforePath))
                {
                    // 2nd reading.
                    index = indexEnd + 1;
                    indexEnd = sValue.IndexOf('\0', index);
                    string sAfterPath = sValue.Substring(index, indexEnd - index);
                    // An empty second entry marks a single selection, so the first entry is
                    // already the full path.
                    if (string.IsNullOrEmpty(sAfterPath))
                    {
                        this.m_FileNames.Add(sBeforePath);
                        this.FileName = sBeforePath;
                    }
                    else
                    {
                        StringBuilder sbAddFileName1 = new StringBuilder();
                        sbAddFileName1.Clear();
                        sbAddFileName1.Append(sBeforePath);
                        sbAddFileName1.Append(@"\");
                        sbAddFileName1.Append(sAfterPath);
                        this.m_FileNames.Add(sbAddFileName1.ToString());
                        // FileName gets only the first joined path; the loop below adds the
                        // remaining ones to m_FileNames without changing FileName.
                        this.FileName = sbAddFileName1.ToString();

                        sbAddFileName1.Clear();

                        while (true)
                        {
                            // subsequent readings.
                            index = indexEnd + 1;
                            indexEnd = sValue.IndexOf('\0', index);
                            sAfterPath = sValue.Substring(index, indexEnd - index);
                            // Two null characters in a row give an empty entry, which ends the
                            // list.
                            if (string.IsNullOrEmpty(sAfterPath))
                            {
                                break;
                            }

                            sbAddFileName1.Append(sBeforePath);
                            sbAddFileName1.Append(@"\");
                            sbAddFileName1.Append(sAfterPath);
                            this.m_FileNames.Add(sbAddFileName1.ToString());

                            // The builder is cleared after each name so the next one starts again
                            // from the folder.
                            sbAddFileName1.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set filters to openfile names.
        /// </summary>
        /// <returns>System.String.</returns>
        private string SetFiltersToOpenFileNamesStructure()
        {
            // An empty or null filter returns an empty string without splitting.
            if (string.IsNullOrEmpty(this.Filter))
            {
                return "";
            }

            // Split the filter value.
            string[] arrFilter = this.Filter.Split('|');

            // Set the filter char to the buffer.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Clear();

            // Filter is read as title and pattern pairs, so it must split into an even number of
            // parts; an odd count makes arrFilter[index + 1] run past the end and throw.
            // Text|*.txt gives Text (*.txt), null, *.txt, null, and the null added by string
            // marshaling closes the list.
            for (int index = 0; index < arrFilter.Count(); index = index + 2)
            {
                stringBuilder.Append(arrFilter[index]);
                stringBuilder.Append(" (");
                stringBuilder.Append(arrFilter[index + 1]);
                stringBuilder.Append(")");
                stringBuilder.Append('\0');
                stringBuilder.Append(arrFilter[index + 1]);
                stringBuilder.Append('\0');
            }

            // Return the buffer.
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Set the default extension to openfile name.
        /// </summary>
        /// <returns>System.String.</returns>
        private string SetDefautltExtensionToFileNameStructure()
        {
            string sDefautExtension = "";
            // A set DefaultExtension takes priority; otherwise the extension comes from the filter
            // pair chosen by FilterIndex.
            if (string.IsNullOrEmpty(this.DefaultExtension) && !string.IsNullOrEmpty(this.Filter))
            {
                string[] arrFilter;
                int index = 0;
                try
                {
                    // フィルターはAA|*.XXXX|BB|*.YYYY|  のようなデータが複数あり
                    // その文字列から、拡張子：XXXX などを取得する必要があります。
                    // CustomOpenFileDialog.Filter は、AA|*.XXXX|BB|*.YYYY| のように
                    // 文字列が格納される仕組みになっています。
                    arrFilter = this.Filter.Split('|');

                    // CustomOpenFileDialog.FilterIndex には、
                    // AA = 1 BB = 2 CC = 3 、というように 1 オリジンとして格納されています。
                    index = (int)this.FilterIndex - 1;
                    // Clamps the 0-based pair index to the pairs that exist: for
                    // Text|*.txt;*.log|Image|*.png (two pairs) and FilterIndex 5, index 4 drops to
                    // 1 and picks *.png.
                    if (index > (arrFilter.Count() / 2 - 1))
                    {
                        index = (arrFilter.Count() / 2 - 1);
                    }
                    if (index < 0)
                    {
                        index = 0;
                    }
                    // Only the pattern before the first semicolon is used, so *.txt;*.log yields
                    // *.txt.
                    sDefautExtension = arrFilter[(index * 2) + 1].Split(';')[0];
                }
                catch (Exception)
                {
                    // If the indexing above throws, the first part of the filter, cut at its first
                    // semicolon, is used instead.
                    sDefautExtension = this.Filter.Split('|')[0].Split(';')[0];
                }
            }
            else
            {
                sDefautExtension = this.DefaultExtension;
            }
            if (sDefautExtension.Contains(".*"))
            {
                // A wildcard extension such as *.* gives no default extension.
                sDefautExtension = "";
            }
            // Returns the text after the last dot: *.txt gives txt. With no dot LastIndexOf is −1
            // and the whole string is returned, and an empty string stays empty.
            return sDefautExtension.Substring(sDefautExtension.LastIndexOf('.') + 1);
        }
    }
}
