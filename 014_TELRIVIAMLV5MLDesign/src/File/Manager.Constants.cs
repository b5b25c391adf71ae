/*
 * Holds the constants of the Manager class, the undo entry type for file information, and the
 * handler that runs when a background server-file task finishes. The constants are resource keys
 * in the same "Group.Name" form this handler passes to GetString, format strings for temporary
 * file names, and command-line argument fragments, some with a {0} placeholder for String.Format.
 * MyUndoRedoItem wraps file-info settings in a tagged item and returns them in the list form an
 * undo buffer entry takes. When the worker ends, SasDialog_RunWorkerCompleted closes the progress
 * message and reports cancellation or errors. Otherwise it reads the worker result and shows a
 * SasDialog that either opens a server file or saves the current file to the server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.UI.Dialog;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.File
{
    /// <summary>
    /// <para>クラス名 : フレームワークファイル制御クラス</para>
    /// </summary>
    public partial class Manager : ManagerBase
    {
        /// <summary>定数定義</summary>
        private class Const
        {
            /// <summary>文字列リソース ファイルパス</summary>
            public const string ResourceFilePath = "File/String.xaml";

            /// <summary>一時保存ファイルの作成フォーマット[0:対象ファイル名][1:親ファイル名][2:日付][3:元ファイル拡張子]</summary>
            public const string TempFileFormat = "{0}({1})-{2}.{3}";

            /// <summary>一次保存ファイルの作成フォーマット（日付）</summary>
            public const string TempFileDateFormat = "MM-dd HH-mm";

            /// <summary>SASファイル保存パス</summary>
            public const string SasFileSavePath = @"C:\TELRIVIA\MLV6\SAS\Home";

            /// <summary>
            /// <para>バックアップファイル処理中用[2] 文字列</para>
            /// <para>一括印刷機能で拡張子がRYの物に変更する為、「!!」等に。</para>
            /// </summary>
            public const string BakFileProcessingExtension = "!!";

            /// <summary>コマンドライン文字列</summary>
            public struct CommandLine
            {
                /// <summary>レイアウト エディタ</summary>
                public const string Layout = "/t:Layout /s";

                /// <summary>サンプル レイアウト</summary>
                public const string SampleLayout = "{0} /t:SampleLayout /s";

                /// <summary>開始/終了 エディタ</summary>
                public const string HeadTail = "/t:HeadTail /s";

                /// <summary>共通情報 エディタ</summary>
                public const string Global = "/t:Global /s";

                /// <summary>表データ エディタ</summary>
                public const string GlobalTable = "/t:GlobalTable /s";

                /// <summary>チェック文字設定 エディタ</summary>
                public const string GlobalCheck = "/t:GlobalCheck /s";

                /// <summary>ファイルを開く</summary>
                public const string Open = "{0} /s";

                /// <summary>一覧印刷（変数）</summary>
                public const string ListVariable = "{0} /s /t:GlobalList /gt:Val";

                /// <summary>一覧印刷（グラフィック）</summary>
                public const string ListGraphic = "{0} /s /t:GlobalList /gt:Gph";

                /// <summary>グラフィック一覧ファイル作成</summary>
                public const string CreateGraphic = "/t:Global /s /gt:Gph";

                /// <summary>白紙条件[ 文字列 :補正高さ]</summary>
                public const string Hl = " /hl:{0}";

                /// <summary>[ 文字列 :白紙条件をＯＮにする]</summary>
                public const string HgOn = " /hg:On";

                /// <summary>[ 文字列 :白紙条件をＯＦＦにする]</summary>
                public const string HgOff = " /hg:Off";

                /// <summary>送り長[ 文字列 :送り長]</summary>
                public const string Hf = " /hf:{0}";

                /// <summary>高さモード[ 文字列 :相対モード]</summary>
                public const string HrRelative = " /hr:Relative";

                /// <summary>高さモード[ 文字列 :絶対モード]</summary>
                public const string HrAbsolute = " /hr:Absolute";

                /// <summary>コンパクト</summary>
                public const string IsCompact = " /IsCompact";
            }

            /// <summary>リソース キー</summary>
            public struct ResourceKey
            {
                /// <summary>ファイル ダイアログ タイトル</summary>
                public struct FileDialogTitle
                {
                    /// <summary>ファイルを開く</summary>
                    public const string Open = "FileDialogTitle.Open";

                    /// <summary>レイアウト エディタ ファイルを開く</summary>
                    public const string OpenLayout = "FileDialogTitle.OpenLayout";

                    /// <summary>開始/終了 エディタ ファイルを開く</summary>
                    public const string OpenHeadTail = "FileDialogTitle.OpenHeadTail";

                    /// <summary>共通情報 エディタ ファイルを開く</summary>
                    public const string OpenGlobal = "FileDialogTitle.OpenGlobal";

                    /// <summary>表データ エディタ ファイルを開く</summary>
                    public const string OpenGlobalTable = "FileDialogTitle.OpenGlobalTable";

                    /// <summary>チェック文字設定 エディタ ファイルを開く</summary>
                    public const string OpenGlobalCheckTable = "FileDialogTitle.OpenGlobalCheckTable";

                    /// <summary>SASからファイルを開く</summary>
                    public const string OpenFromSas = "FileDialogTitle.OpenFromSas";

                    /// <summary>共通情報 エディタ ファイルを選択して下さい</summary>
                    public const string SelectGlobal = "FileDialogTitle.SelectGlobal";
                }

                /// <summary>メッセージ</summary>
                public struct MessageBoxText
                {
                    /// <summary>起動</summary>
                    public const string E_StartE_StartMLDesign = "MessageBoxText.E_StartMLDesign";

                    /// <summary>バックアップファイル「[0]」を開きますか？</summary>
                    public const string Q_LoadBackupUpFile = "MessageBoxText.Q_LoadBackupUpFile";

                    /// <summary>W0101:バックアップファイル[0]から復旧しました。</summary>
                    public const string W_LoadBackupFile = "MessageBoxText.W_LoadBackupFile";

                    /// <summary>W0144:コンパクト ファイル[0]から復旧しました。</summary>
                    public const string W_Compact = "MessageBoxText.W_Compact";

                    /// <summary>レイアウトの一時保存</summary>
                    public const string E_LayoutTemporarySave = "MessageBoxText.E_LayoutTemporarySave";

                    /// <summary>レイアウトの一時呼出</summary>
                    public const string E_LayoutTemporaryLoad = "MessageBoxText.E_LayoutTemporaryLoad";

                    /// <summary>開始/終了データの変換</summary>
                    public const string E_ConvertHeadTail = "MessageBoxText.E_ConvertHeadTail";

                    /// <summary>W002:オプションの情報を取得できません。</summary>
                    public const string W_GetOptionData = "MessageBoxText.W_GetOptionData";

                    /// <summary>W0150:体験版モードでのファイルの作成、保存はできません。</summary>
                    public const string W_Trial = "MessageBoxText.W_Trial";

                    /// <summary>W0145: ML-V4ファイル「[0]」以降は変換ソフトを使用して開いてください。または、編集中のデータファイルで、ファイル→エクスポートを実行後、MLDesignシリーズ上でMLV5ファイルを開いてください。</summary>
                    public const string W_MLV4File = "MessageBoxText.W_MLV4File";

                    /// <summary>W0136: ファイル「[0]」 を開けません。</summary>
                    public const string W_FileNotFound = "MessageBoxText.W_FileNotFound";

                    /// <summary>I0102:ファイルをロックできませんでした。読み取り専用ファイルとして、開きますか。ファイルを閉じたときに編集内容を保存したい場合には、【名前を付けて保存】 を選択してください。</summary>
                    public const string Q_OpenReadOnly = "MessageBoxText.Q_OpenReadOnly";

                    /// <summary>W0102:開こうとしている「[0]」モデルを含む他のデザインが使用中のため、変更を保存できません。参照専用ファイルとして、開きますか。ファイルを閉じたときに編集内容を保存したい場合には、【名前を付けて保存】 を選択してください。</summary>
                    public const string Q_OpenReferOnly = "MessageBoxText.Q_OpenReferOnly";

                    /// <summary>W0103:前回異常終了時のオートバックアップファイルがあります。オートバックアップファイルでファイルを開きますか？</summary>
                    public const string Q_OpenAutoBackup = "MessageBoxText.Q_OpenAutoBackup";

                    /// <summary>E0101:オートバックアップファイルのコピー中にエラーが発生しました。[0]</summary>
                    public const string E_CopyAutoBackup = "MessageBoxText.E_CopyAutoBackup";

                    /// <summary>E004:ファイルを読み込めませんでした。[0]</summary>
                    public const string E_OpenError = "MessageBoxText.E_OpenError";

                    /// <summary>E005:ファイルの読み込みに失敗しました。[0]</summary>
                    public const string E_LoadError = "MessageBoxText.E_LoadError";

                    /// <summary>Q0119:ファイル[0]を[1]として取り扱います。よろしいですか？</summary>
                    public const string Q_FileTypeMismatch = "MessageBoxText.Q_FileTypeMismatch";

                    /// <summary>W0151: コンパクト ファイル「[0]」読み取り専用ファイルとして、開きますか。ファイルを閉じたときに編集内容を保存したい場合には、[名前を付けて保存] を選択してください。</summary>
                    public const string W_CompactOpen = "MessageBoxText.W_CompactOpen";

                    /// <summary>W0169:データ作成時使用していたプリンタを使用できません。[0]を使用しますか？</summary>
                    public const string W_UnknownPrinter = "MessageBoxText.W_UnknownPrinter";

                    /// <summary>W16101:共通情報ファイル「[0]」が存在しません。共通情報ファイル設定を解除しても良いですか？</summary>
                    public const string Q_GlobalFileNotFound = "MessageBoxText.Q_GlobalFileNotFound";

                    /// <summary>W016:共通情報ファイル「[0]」が存在しません。</summary>
                    public const string W_GlobalFileNotFound = "MessageBoxText.W_GlobalFileNotFound";

                    /// <summary>W17102:表データファイル「[0]」が存在しません。</summary>
                    public const string W_GlobalTableFileNotFound = "MessageBoxText.W_GlobalTableFileNotFound";

                    /// <summary>W0115: 共通情報ファイル「[0]」を開けませんでした。[1]</summary>
                    public const string W_GlobalOpen = "MessageBoxText.W_GlobalOpen";

                    /// <summary>W0115: 共通情報ファイル「[0]」を開けませんでした。[1]</summary>
                    public const string W_GlobalLoad = "MessageBoxText.W_GlobalLoad";

                    /// <summary>Q0120:設定されているモデルと共通情報ファイルのモデルが一致しません。共通情報ファイルを再選択してください。</summary>
                    public const string W_GlobalMismatch = "MessageBoxText.W_GlobalMismatch";

                    /// <summary>Q0124:開いているファイルは上級モードです。上級モードに変更しますか？</summary>
                    public const string Q_ForceAdvanceMode = "MessageBoxText.Q_ForceAdvanceMode";

                    /// <summary>W0125:このファイルは上級モードで作成されています。基本モードでは一部の編集が出来ません。基本モードを使用しますか？はい：このまま基本モードで編集する。いいえ：上級モードに変更して編集する。</summary>
                    public const string W_ChangeAdvanceMode = "MessageBoxText.W_ChangeAdvanceMode";

                    /// <summary>W0122:共通情報を変更したため、表データの設定を解除しました。</summary>
                    public const string W_GlobalTableMismatch = "MessageBoxText.W_GlobalTableMismatch";

                    /// <summary>W0122:共通情報を変更したため、チェック文字設定の設定を解除しました。</summary>
                    public const string W_GlobalCheckTableMismatch = "MessageBoxText.W_GlobalCheckTableMismatch";

                    /// <summary>W0123:共通情報ファイルの内容が更新されています。印刷印字結果に反映したい場合は、ファイルを開き直してください。</summary>
                    public const string I_GlobalChanged = "MessageBoxText.I_GlobalChanged";

                    /// <summary>E020:開始/終了データコンバートのＥＸ＿ＣＵＳＴを起動することができません。[0]をインストールしましたか？</summary>
                    public const string E_StartMLConvert = "MessageBoxText.E_StartMLConvert";

                    /// <summary>開始/終了データコンバートのＥＸ＿ＣＵＳＴを起動することができません。</summary>
                    public const string E_MLConvertStartup = "MessageBoxText.E_MLConvertStartup";

                    /// <summary>開始/終了データコンバートのＥＸ＿ＣＵＳＴでエラーが発生しました。</summary>
                    public const string E_MLConvertUnknown = "MessageBoxText.E_MLConvertUnknown";

                    /// <summary>開いていません。</summary>
                    public const string W_NotOpened = "MessageBoxText.W_NotOpened";

                    /// <summary>編集できません。</summary>
                    public const string W_NotEditable = "MessageBoxText.W_NotEditable";

                    /// <summary>I0105:ファイルを固定で開いています。編集中の内容を上書き保存しますか？【いいえ】を選択した場合、編集中の内容は破棄されます。</summary>
                    public const string Q_FixedFileSave = "MessageBoxText.Q_FixedFileSave";

                    /// <summary>I0107:このファイルは参照専用で開いています。上書き保存での編集中内容の保存は行われません。</summary>
                    public const string Q_OpenedReferOnly = "MessageBoxText.Q_OpenedReferOnly";

                    /// <summary>E007:ファイルへのアクセスに失敗しました。ファイルが他のアプリケーションで使用されていないか確認し、再度実施してください。問題が解決しない場合、[リソースモニタ]でこのアプリケーションが使用しているファイルを確認し、アプリケーションを再起動してください。[リソースモニタ]は、以下の方法で起動できます。[Windowsキー]+[R]押下し、[ファイル名を指定して実行]を開き、[resmon.exe]と入力し[OK]。</summary>
                    public const string W_LockError = "MessageBoxText.W_LockError";

                    /// <summary>E009:ファイルの保存に失敗しました。[0]ファイルが他のアプリケーションで使用されていないか確認し、再度実施してください。問題が解決しない場合は、保存先パスに対して、管理者権限にてアプリケーションを実行してください。</summary>
                    public const string E_SaveError = "MessageBoxText.E_SaveError";

                    /// <summary>I0108:編集中の内容を保存しますか？【いいえ】を選択した場合、編集中の内容は破棄されます。</summary>
                    public const string Q_EditSave = "MessageBoxText.Q_EditSave";

                    /// <summary>Q0307:設計ファイルを表示中です。編集した内容を保存しますか。予約前に編集した内容を保存してください。</summary>
                    public const string Q_EditSaveDesignFileBeforePublish = "MessageBoxText.Q_EditSaveDesignFileBeforePublish";

                    /// <summary>Q0304:設計ファイルを表示中です。編集した内容を保存しますか。</summary>
                    public const string Q_EditSaveDesignFile = "MessageBoxText.Q_EditSaveDesignFile";

                    /// <summary>Q0305:公開ファイルの一括変換設定機能はサポートしていません。編集した内容を保存しますか。予約前に編集した内容を保存してください。</summary>
                    public const string Q_EditSavePublicFile = "MessageBoxText.Q_EditSavePublicFile";

                    /// <summary>W0128:設定されているモデルでは基本モードが使用できない、または設定されているテンプレートで使用している要素が基本モードでは使用できないため、上級モードでファイルを作成しました。（使用できないモデルやテンプレート）作成中のファイルを上級モードで使用する場合は、そのまま作業を継続してください。何かしらのモデルやテンプレートを使用できる状態であれば、基本モードへ変更できる可能性があります。共通情報ファイル設定にて、モデルの設定を確認してください。（ツール-オプション-共通情報設定）または、作業を継続し名前を付けて保存時に基本モードへ変更してください。</summary>
                    public const string W_ChangeBasicMode = "MessageBoxText.W_ChangeBasicMode";

                    /// <summary>W040：共通情報ファイルを開いていません。先に共通情報ファイルを開いてください。</summary>
                    public const string W_LoadGlobalNotOpend = "MessageBoxText.W_LoadGlobalNotOpend";

                    /// <summary>W041：共通情報ファイルからの読み込みに対応していないファイルです。</summary>
                    public const string W_LoadGlobalFileType = "MessageBoxText.W_LoadGlobalFileType";

                    /// <summary>W042：共通情報ファイルから読み込むことが出来ませんでした。</summary>
                    public const string W_LoadGlobalFile = "MessageBoxText.W_LoadGlobalFile";

                    /// <summary>W043：共通情報ファイルを設定していません。共通情報ファイルを設定してください。</summary>
                    public const string W_SaveGlobalNotOpend = "MessageBoxText.W_SaveGlobalNotOpend";

                    /// <summary>W044：共通情報ファイルへの保存に対応していないファイルです。</summary>
                    public const string W_SaveGlobalFileType = "MessageBoxText.W_SaveGlobalFileType";

                    /// <summary>W045：共通情報ファイルへ書き出すことが出来ませんでした。</summary>
                    public const string W_SaveGlobalFile = "MessageBoxText.W_SaveGlobalFile";

                    /// <summary>W045：表データファイルへ書き出すことが出来ませんでした。</summary>
                    public const string W_SaveGlobalTableFile = "MessageBoxText.W_SaveGlobalTableFile";

                    /// <summary>W045：チェック文字設定ファイルへ書き出すことが出来ませんでした。</summary>
                    public const string W_SaveGlobalCheckTableFile = "MessageBoxText.W_SaveGlobalCheckTableFile";
                }

                /// <summary>アンドゥ操作名</summary>
                public struct UndoOperation
                {
                    /// <summary>[アクティブなドキュメントの]ファイル情報を閉じる</summary>
                    public const string UpdateFileInfo = "UndoOperation.UpdateFileInfo";
                }
            }
        }

        // アンドゥ用データ
        private class MyUndoRedoItem
        {
            /// <summary>
            /// Tag telling which kind of payload Data holds; CreateBufferItem always sets it to
            /// EnumBufferType.FileInfoSettings.
            /// </summary>
            public EnumBufferType Type { get; set; }
            /// <summary>
            /// The payload is typed as Object, so a reader has to check Type before casting it
            /// back, for example to FileInfoSettings.
            /// </summary>
            public Object Data { get; set; }

            /// <summary>
            /// Builds the list of buffer entries for one undo step on the file information; the
            /// returned list always holds exactly one MyUndoRedoItem. A null argument throws
            /// NullReferenceException at the Clone call, before anything is added.
            /// </summary>
            public static List<Object> CreateBufferItem(FileInfoSettings oFileInfoSettings)
            {
                var result = new List<object>();
                // The entry stores the object returned by Clone, not the oFileInfoSettings
                // instance the caller passed in.
                var MyUndoRedoFileInfoSettings = new MyUndoRedoItem()
                {
                    Type = EnumBufferType.FileInfoSettings,
                    Data = oFileInfoSettings.Clone()
                };
                result.Add(MyUndoRedoFileInfoSettings);
                return result;
            }
        }

        #region SasDialog
        /// <summary>
        /// SasDialog:RunWorkerCompleted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SasDialog_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Every path, including the early returns, runs inside this try, so an exception from
            // the dialogs, the file loading or the upload goes to HandleException instead of
            // escaping the completion event.
            try
            {
                // Closed first, before any check, so the progress message is gone on cancellation,
                // on every error branch, and before any SasDialog or message box appears.
                m_oProgressMessage.Close();

                // A cancelled run ends here silently: no message is shown and e.Result is never
                // read.
                if (e.Cancelled)
                {
                    return;
                }

                // アカウントエラー 及び　ファイルサーバーへの接続設定チェック
                if (e.Error != null)
                {
                    // A SasException shows its Message and DetailMessage, and any other error
                    // except a connection failure shows its Message. Both then fall through to the
                    // question about opening the settings; only CannotConnectToServerException
                    // skips that question.
                    if (e.Error is SasException)
                    {
                        SasException eError = e.Error as SasException;
                        // The resource text takes two placeholders, {0} for the message and {1}
                        // for the details. InvariantCulture keeps the formatting the same whatever
                        // the user's locale.
                        MessageBoxBase.ShowWarnningLevelMessage(
                            String.Format(CultureInfo.InvariantCulture, this.GetString("MessageBoxText.W_SasAuthenticationFailedWithDetails"), eError.Message, eError.DetailMessage),
                            MessageBoxButton.OK);
                    }
                    else if (e.Error is CannotConnectToServerException)
                    {
                        // When the server cannot be reached, the user is offered a local save
                        // instead; a No answer simply ends the handler.
                        if (MessageBoxBase.ShowQuestionLevelMessage(this.GetString("MessageBoxText.Q_CannotConnectToServerSaveFileToLocal"),
                             MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            // Calls SaveAs with null and false arguments, the form used here to
                            // fall back to a local save after the server path failed.
                            SaveAs(null, null, null, null, false, false, false, false);
                        }

                        // Returns so that a connection failure never leads to the settings
                        // question, unlike the other errors.
                        return;
                    }
                    // ユーザー認証に失敗しました。ファイルサーバー設定のアカウント情報の入力内容をご確認ください。
                    else if (e.Error != null)
                    {
                        // Covers every other exception type, such as a failed authentication,
                        // showing only its Message.
                        MessageBoxBase.ShowWarnningLevelMessage(
                            String.Format(CultureInfo.InvariantCulture, this.GetString("MessageBoxText.W_SasAuthenticationFailed"), e.Error.Message),
                            MessageBoxButton.OK);
                    }

                    // Reached after either of the two other error messages. Yes opens the settings
                    // through OpenSasSettings; No leaves everything as it is.
                    if (MessageBoxBase.ShowQuestionLevelMessage(
                        this.GetString("MessageBoxText.Q_SasConfirmOpenSasSettings"),
                        MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        OpenSasSettings();
                    }

                    // Ends here after any error, so e.Result is never read when e.Error is set.
                    // With an error set, reading RunWorkerCompletedEventArgs.Result would throw
                    // anyway.
                    return;
                }

                // 指定された引数は想定するものか？
                ServerFileComponentArgs eArgs = e.Result as ServerFileComponentArgs;

                // The result must be a ServerFileComponentArgs. Anything else, including null,
                // throws here, and the outer catch hands it to HandleException.
                if (eArgs == null)
                {
                    throw new InvalidOperationException();
                }

                // 指定された引数によって、SAS接続ファイルダイアログを開く
                String sSasHomeFolder = TELRIVIA.MLV5.MLDesign.Manager.App.MaintenanceSettings.ServerSettings.HomeFolder;
                // Assigned inside each case below; a DialogType that matches neither case shows no
                // dialog and the handler ends quietly.
                SasDialog oSasDialog;

                // DialogType picks the flow. Open shows a file chooser and loads the chosen file;
                // Save shows a folder and name chooser and uploads the current file.
                switch (eArgs.DialogType)
                {
                    // サーバーからファイルを開く場合
                    case SasDialogType.Open:

                        // The Open flow requires the more specific ServerOpenFileArgs, so a plain
                        // ServerFileComponentArgs carrying the Open type is rejected as invalid.
                        if (!(e.Result is ServerOpenFileArgs))
                        {
                            throw new InvalidOperationException();
                        }
                        // The dialog starts in the directory remembered from the last successful
                        // open. It also receives the home folder, the file list the worker
                        // fetched, and the publish flag from the worker result.
                        oSasDialog = new SasDialog(SasDialogType.Open, eArgs.SasFiles,
                            TELRIVIA.MLV5.MLDesign.Manager.App.ServerDialogSettings.InitialDirectory, sSasHomeFolder, eArgs.IsPublishFile, TELRIVIA.MLV5.MLDesign.Manager.App.ApplicationType, false);

                        // ShowDialog blocks until the user closes it; only a Result of
                        // EnumResult.OK leads to any change.
                        oSasDialog.ShowDialog();

                        if (oSasDialog.Result == EnumResult.OK)
                        {
                            // Remembers the parent folder of the chosen file so the next open
                            // dialog starts there; on cancel the remembered folder stays
                            // unchanged.
                            TELRIVIA.MLV5.MLDesign.Manager.App.ServerDialogSettings.InitialDirectory = oSasDialog.SelectedSasFile.Parent.FullDirectory;
                            // Loads the chosen server file. This runs after the folder is stored,
                            // so the remembered folder is updated even if the open then throws.
                            OpenFileFromSas(oSasDialog.SelectedSasFile);
                        }
                        break;

                    // サーバーにファイルを保存する場合
                    case SasDialogType.Save:
                        // Save requires ServerSaveFileArgs because its IsPublishFile value is the
                        // one later passed to SaveFileToServer.
                        ServerSaveFileArgs eSaveArgs = e.Result as ServerSaveFileArgs;
                        if (eSaveArgs == null)
                        {
                            // As in the Open case, a wrong result type is treated as an internal
                            // error and reaches HandleException through the outer catch.
                            throw new InvalidOperationException();
                        }

                        // The default starting directory is empty. It is replaced only when a file
                        // is loaded and metadata exists for m_sFilePath.
                        String sSaveDirectory = String.Empty;
                        // Reads the metadata stored for the local file path so its Directory can
                        // serve as the save dialog's starting folder.
                        MLFileMetadata oMLFileInfo = MLFileMetadata.Load(m_sFilePath);
                        // Both checks are needed: a null MLFile means no file is loaded, and a
                        // null metadata result means no directory is known.
                        if (this.MLFile != null && oMLFileInfo != null)
                        {
                            sSaveDirectory = oMLFileInfo.Directory;
                        }

                        // ２．SAS ファイルの保存ダイアログを開く
                        oSasDialog = new SasDialog(SasDialogType.Save, eArgs.SasFiles,
                            sSaveDirectory, Path.GetFileName(m_sFilePath), eArgs.IsPublishFile, TELRIVIA.MLV5.MLDesign.Manager.App.ApplicationType, false);

                        // グラフィック一覧の場合
                        var fileNameFromSys = Path.GetFileName(this.FilePath);
                        // In list-print state the name held in FilePath has been altered for
                        // printing. It is trimmed back here before being offered as the save name.
                        if ((this.OpenState == EnumOpenState.ListPrint))
                        {
                            // ファイル名がリストプリント印刷時に書き換えられているため
                            // ファイル名をシステムファイルから参照して書き換え
                            string[] aFileNameSplit = fileNameFromSys.Split('-');
                            // The extension is taken separately because after the split it is
                            // still attached to the last part, which is dropped.
                            string sExtension = Path.GetExtension(this.FilePath);
                            try
                            {
                                // Keeps the first three dash-separated parts and appends the
                                // extension. For example, "A-B-C-D.ml" splits into A, B, C and
                                // D.ml and becomes "A-B-C.ml". A name with fewer than three parts
                                // throws IndexOutOfRangeException; the empty catch swallows it, so
                                // the unmodified name is used.
                                fileNameFromSys = aFileNameSplit[0] + "-" + aFileNameSplit[1] + "-" + aFileNameSplit[2] + sExtension;
                            }
                            catch (Exception)
                            {
                                // 何もしない
                            }
                        }
                        // ファイル名をシステムファイルから参照し書き換え
                        oSasDialog.SetFileName(fileNameFromSys);

                        // The file name was set before ShowDialog, so the user sees the restored
                        // name as the default and may still change it.
                        oSasDialog.ShowDialog();

                        // Only OK saves; any other result leaves both the remembered directory and
                        // the server unchanged.
                        if (oSasDialog.Result == EnumResult.OK)
                        {
                            // アプリケーション設定を更新する
                            TELRIVIA.MLV5.MLDesign.Manager.App.ServerDialogSettings.InitialDirectory = oSasDialog.GetSelectedDirectory();
                            string sMessage;
                            // Uploads the open MLFile from its local FilePath to the chosen
                            // directory, under the name the user finally confirmed, which may
                            // differ from the suggested one. The publish flag comes from the
                            // worker's save arguments.
                            SaveFileToServer(this.MLFile, this.FilePath, oSasDialog.GetSelectedDirectory(), oSasDialog.FileName, out sMessage, eSaveArgs.IsPublishFile);
                        }
                        break;
                }
            }
            // 致命的な例外が発生した
            catch (Exception eException)
            {
                // Receives every exception raised in this handler, including the
                // InvalidOperationException thrown for an unexpected worker result, always with
                // the flag set to true.
                HandleException(eException, true);
            }
        }
        #endregion
    }
}
