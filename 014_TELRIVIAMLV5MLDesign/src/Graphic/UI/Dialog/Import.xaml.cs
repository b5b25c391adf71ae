/*
 * Lets the user pick tables, check tables or graphics from another file and bring them into the
 * design held by MLDesign.Manager. The kind is fixed when the dialog is constructed. Choosing or
 * typing a path runs IsValidImportSourceFileName through the editor's validation.
 * bteImportFile_Updated then opens the file, rebuilds ImportList with one ImportItem row per
 * source object, and checks every row's target name against the other rows and the names already
 * in the design. The import command first runs ShowMessageBox as a gate, which also clones each
 * selected source object into its row, and then starts a BackgroundWorker that sends one
 * ImportProgressChangedEventArgs per selected row. On the UI thread, ImportTask_ProgressChanged
 * raises ImportProgressChanged for each one, and the subscriber can write back a failure. The
 * opened file and its stream stay in ImportSourceFile and ImportSourceFileStream until another
 * file is opened, the window closes or Dispose runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Grid;
using DevExpress.XtraEditors.DXErrorProvider;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Controls;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    using CheckTable = TELRIVIA.MLV5.Common.CheckTable.Data.CheckTable;
    using Graphic = TELRIVIA.MLV5.Common.Graphic.Data.Graphic;
    using Table = TELRIVIA.MLV5.Common.Table.Data.Table;

    /// <summary>
    /// テーブルまたはチェックテーブルまたはリソースを統合するダイアログクラスです。
    /// </summary>
    public partial class Import : ThemedWindowBase, IDisposable
    {
        #region Delegate

        /// <summary>
        /// 進捗情報の変更通知のイベントメソッドを表すデリゲートです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">進捗情報の変更通知デリゲートのイベント情報</param>
        public delegate void ImportProgressChangedEventHandler(object sender, ImportProgressChangedEventArgs e);

        /// <summary>
        /// 進捗情報の変更通知
        /// </summary>
        public ImportProgressChangedEventHandler ImportProgressChanged;
        #endregion Delegate

        #region Const・Enum

        /// <summary>
        /// Resource keys and help IDs used by this dialog; groups such as HelpID, FileDialog and
        /// ImportObject hold one entry per import kind, chosen by the switches on ImportObject.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// ヘルプに関して
            /// </summary>
            public struct HelpID
            {
                /// <summary>
                /// テーブルを統合時のヘルプID
                /// </summary>
                public const String Table = "MLDesign_Dialog_Table_Import";

                /// <summary>
                /// チェックテーブルを統合時のヘルプID
                /// </summary>
                public const String CheckTable = "MLDesign_Dialog_CheckTable_Import";

                /// <summary>
                /// リソースを統合時のヘルプID
                /// </summary>
                public const String Graphic = "MLDesign_Dialog_Graphic_Import";
            }

            /// <summary>
            /// リソースキーに関して
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// ファイルダイアログに関して
                /// </summary>
                public struct FileDialog
                {
                    /// <summary>
                    /// チェックテーブルに関して
                    /// </summary>
                    public struct CheckTable
                    {
                        /// <summary>
                        /// タイトル
                        /// </summary>
                        public const String Title = "FileDialog.CheckTable.Title";
                    }

                    /// <summary>
                    /// リソースに関して
                    /// </summary>
                    public struct Graphic
                    {
                        /// <summary>
                        /// タイトル
                        /// </summary>
                        public const String Title = "FileDialog.Graphic.Title";
                    }

                    /// <summary>
                    /// テーブルに関して
                    /// </summary>
                    public struct Table
                    {
                        /// <summary>
                        /// タイトル
                        /// </summary>
                        public const String Title = "FileDialog.Table.Title";
                    }
                }

                /// <summary>
                /// 統合するデータの種類に関して
                /// </summary>
                public struct ImportObject
                {
                    /// <summary>
                    /// テーブル
                    /// </summary>
                    public const String Table = "ImportObject.Table";

                    /// <summary>
                    /// チェックテーブル
                    /// </summary>
                    public const String CheckTable = "ImportObject.CheckTable";

                    /// <summary>
                    /// リソース
                    /// </summary>
                    public const String Graphic = "ImportObject.Graphic";
                }

                /// <summary>
                /// 項目名に関して
                /// </summary>
                public struct ItemName
                {
                    /// <summary>
                    /// ファイル名
                    /// </summary>
                    public const String FileName = "ItemName.FileName";

                    /// <summary>
                    /// インポート先の名称
                    /// </summary>
                    public const String TargetName = "ItemName.TargetName";
                }

                /// <summary>
                /// メッセージボックスに関して
                /// </summary>
                public struct MessageBoxText
                {
                    /// <summary>
                    /// 統合ファイルのバージョンが異なります。続行しますか。
                    /// </summary>
                    public const String Q_VersionNotEquel = "MessageBoxText.Q_VersionNotEquel";

                    /// <summary>
                    /// グローバルテーブルの読み込み時にエラーが発生しました。{0}
                    /// </summary>
                    public const String W_CannotGlobalTable = "MessageBoxText.W_CannotGlobalTable";

                    /// <summary>
                    /// グローバルチェックテーブルの読み込み時にエラーが発生しました。{0}
                    /// </summary>
                    public const String W_CannotGlobalCheckTable = "MessageBoxText.W_CannotGlobalCheckTable";

                    /// <summary>
                    /// グローバルリソースの読み込み時にエラーが発生しました。{0}
                    /// </summary>
                    public const String W_CannotGlobalInformation = "MessageBoxText.W_CannotGlobalInformation";

                    /// <summary>
                    /// 取り込むファイルが指定されていません。
                    /// </summary>
                    public const String W_NotInputPath = "MessageBoxText.W_NotInputPath";

                    /// <summary>
                    /// 統合する{0}が選択されていません。
                    /// </summary>
                    public const String W_NotSelectImportItem = "MessageBoxText.W_NotSelectImportItem";

                    /// <summary>
                    /// 統合先に{0}が存在しますが、さらに統合してもよろしいですか。統合先に設定できる{0}の残数は{1}件です。
                    /// </summary>
                    public const String W_OverTargetMaxCount = "MessageBoxText.W_OverTargetMaxCount";

                    /// <summary>
                    /// 統合先に{0}が存在しますが、さらに統合してもよろしいですか。統合先に設定できる{0}の残数は{1}件です。
                    /// </summary>
                    public const String W_OverTargetGroupMaxCount = "MessageBoxText.W_OverTargetGroupMaxCount";

                    /// <summary>
                    /// 統合が完了しました。
                    /// </summary>
                    public const String I_CompleteImport = "MessageBoxText.I_CompleteImport";

                    /// <summary>
                    /// ユーザーによって、統合が中止されました。
                    /// </summary>
                    public const String W_CancelImport = "MessageBoxText.W_CancelImport";

                    /// <summary>
                    /// {0}の統合中にエラーが発生しました。
                    /// </summary>
                    public const String W_ErrorImport = "MessageBoxText.W_ErrorImport";
                }

                /// <summary>
                /// ステータスに関して
                /// </summary>
                public struct Status
                {
                    /// <summary>
                    /// 統合しています
                    /// </summary>
                    public const String Importing = "Status.Importing";

                    /// <summary>
                    /// エラー：{0}
                    /// </summary>
                    public const String Error = "Status.Error";

                    /// <summary>
                    /// 統合完了
                    /// </summary>
                    public const String Complete = "Status.Complete";

                    /// <summary>
                    /// ユーザーによって、統合が中止されました。
                    /// </summary>
                    public const String Cancel = "Status.Cancel";
                }

                /// <summary>
                /// 検証に関して
                /// </summary>
                public struct Validate
                {
                    /// <summary>
                    /// 入力された{0}の名称は使用できません。
                    /// </summary>
                    public const String InvalidName = "Validate.InvalidName";
                    /// <summary>
                    /// 名前が{0}の統合先は、すでに存在しています。
                    /// </summary>
                    public const String ExistedName = "Validate.ExistedName";
                    /// <summary>
                    /// 名前が{0}の統合先は、統合する際に指定されています。
                    /// </summary>
                    public const String MultipleName = "Validate.MultipleName";
                    /// <summary>
                    /// 選択された統合元は、グローバルテーブルが格納されていないファイルです。
                    /// </summary>
                    public const String InvalidGlobalTable = "Validate.InvalidGlobalTable";
                    /// <summary>
                    /// 選択された統合元は、グローバルチェックテーブルが格納されていないファイルです。
                    /// </summary>
                    public const String InvalidGlobalCheckTable = "Validate.InvalidGlobalCheckTable";
                    /// <summary>
                    /// 選択された統合元は、グローバルリソースが格納されていないファイルです。
                    /// </summary>
                    public const String InvalidGlobalInformation = "Validate.InvalidGlobalInformation";
                }

                /// <summary>
                /// ウィンドウに関して
                /// </summary>
                public struct Window
                {
                    /// <summary>
                    /// タイトル
                    /// </summary>
                    public const String Title = "Window.Title";

                    /// <summary>
                    /// 統合の設定を行ってくださいのラベル(テーブル、チェックテーブル用)
                    /// </summary>
                    public const String LabelImportSetting = "LblImportSetting.Content";

                    /// <summary>
                    /// 統合の設定を行ってくださいのラベル(リソース用)
                    /// </summary>
                    public const String LabelImportSettingGraphic = "LblImportSettingGraphic.Content";

                    /// <summary>
                    /// 統合元の名称のカラム
                    /// </summary>
                    public const String ColumnSourceName = "ColSourceName.Header";

                    /// <summary>
                    /// 統合先の名称のカラム
                    /// </summary>
                    public const String ColumnTargetName = "ColTargetName.Header";
                }
            }
        }

        /// <summary>
        /// 統合するデータの種類を表す列挙型です
        /// </summary>
        public enum EnumImportObject
        {
            /// <summary>
            /// テーブル
            /// </summary>
            Table,

            /// <summary>
            /// チェックテーブル
            /// </summary>
            CheckTable,

            /// <summary>
            /// リソース
            /// </summary>
            Graphic,
        }
        #endregion Const・Enum

        #region ClassMember

        /// <summary>
        /// すべてを選択するコマンドです。 
        /// </summary>
        public static RoutedCommand SelectAllCommand = new RoutedCommand();

        /// <summary>
        /// すべてを解除するコマンドです。 
        /// </summary>
        public static RoutedCommand ClearAllCommand = new RoutedCommand();

        /// <summary>
        /// 統合を実行するコマンドです。 
        /// </summary>
        public static RoutedCommand ImportCommand = new RoutedCommand();

        /// <summary>
        /// 閉じるコマンドです。 
        /// </summary>
        public static RoutedCommand CloseCommand = new RoutedCommand();

        /// <summary>
        /// 統合するデータの種類
        /// </summary>
        private static readonly DependencyProperty ImportObjectProperty = DependencyProperty.Register(
            "ImportObject", typeof(EnumImportObject), typeof(Import),
            new PropertyMetadata(EnumImportObject.Table));

        /// <summary>
        /// 種類のコンボ一覧
        /// </summary>
        private static readonly DependencyProperty GroupItemsProperty = DependencyProperty.Register(
            "GroupItems", typeof(List<string>), typeof(Import),
            new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// 統合するファイルのパス
        /// </summary>
        private static readonly DependencyProperty ImportFilePathProperty = DependencyProperty.Register(
            "ImportFilePath", typeof(string), typeof(Import),
            new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// インポートする一覧
        /// </summary>
        private static readonly DependencyProperty ImportListProperty = DependencyProperty.Register(
            "ImportList", typeof(ObservableCollection<ImportItem>), typeof(Import),
            new PropertyMetadata((PropertyChangedCallback)null));
        #endregion ClassMember

        #region Constructor

        /// <summary>
        /// Importクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="ImportObject">統合するオブジェクト</param>
        public Import(EnumImportObject ImportObject)
        {
            // InitializeComponent has to come first, because the ImportObject setter below calls
            // SetResource, which writes to lblImportSetting and the grid column headers that only
            // exist after the XAML is loaded.
            this.InitializeComponent();
            this.ImportObject = ImportObject;

            // GroupItems holds the display strings of EnumGroup; grdView_ShownEditor gives this
            // list to the group combo box and grdCtrl_CustomUnboundColumnData maps a chosen string
            // back to the enum.
            this.GroupItems = DisplayStringAttributeGraphic.CreateStringsForEnum(typeof(EnumGroup));
            // An exception the window's dispatcher leaves unhandled releases the opened source
            // file through Dispatcher_UnhandledException.
            base.Dispatcher.UnhandledException += this.Dispatcher_UnhandledException;
            // One worker is created per dialog and reused for every import run; CreateImportTask
            // wires its three handlers.
            this.CreateImportTask();
            // An empty list is bound at once so the grid has a source before any file is chosen;
            // the list builders later replace both the collection and the grid binding.
            this.ImportList =  new ObservableCollection<ImportItem>();
            this.grdCtrl.ItemsSource = this.ImportList;
            // This must follow the ImportObject assignment, since the existing names are read from
            // the manager collection of the chosen kind.
            this.SetExistedNameList();
        }

        ~Import()
        {
            // The finalizer path also closes the source file, because Dispose(bool) only checks
            // the Disposed flag and never reads bDisposing.
            this.Dispose(false);
        }
        #endregion Constructor

        #region プロパティ

        /// <summary>
        /// インポートされたテーブル情報を取得します。
        /// </summary>
        public ArrayOfTable ImportRequestedTables { get; private set; }

        /// <summary>
        /// インポートされたチェックテーブル情報を取得します。
        /// </summary>
        public ArrayOfCheckTable ImportRequestedCheckTables { get; private set; }

        /// <summary>
        /// インポートされたリソース情報を取得します。
        /// </summary>
        public ArrayOfGraphic ImportRequestedGraphics { get; private set; }

        /// <summary>
        /// 統合するファイルの初期読込の有無を取得または設定します
        /// </summary>
        private bool InitialLoad { get; set; }

        /// <summary>
        /// 統合するオブジェクトを取得または設定します
        /// </summary>
        private EnumImportObject ImportObject
        {
            get { return (EnumImportObject)GetValue(ImportObjectProperty); }
            set
            {
                // Storing a new kind also refreshes the help ID, title, label and column headers
                // through SetResource, so the stored kind and the shown texts change together.
                base.SetValue(ImportObjectProperty, value);
                this.SetResource();
            }
        }

        /// <summary>
        /// 統合するオブジェクトの文字列を取得または設定します
        /// </summary>
        private String ImportObjectString { get; set; }

        /// <summary>
        /// 統合先のグループの種類を取得または設定します
        /// </summary>
        private List<string> GroupItems
        {
            get { return base.GetValue(GroupItemsProperty) as List<string>; }
            set { base.SetValue(GroupItemsProperty, value); }
        }

        /// <summary>
        /// 統合元のファイルパスを取得または設定します
        /// </summary>
        private String ImportFilePath
        {
            get { return base.GetValue(ImportFilePathProperty) as String; }
            set { base.SetValue(ImportFilePathProperty, value); }
        }

        /// <summary>
        /// ファイルパスの変更前の値を取得または設定します
        /// </summary>
        private String OldFilePath { get; set; }

        /// <summary>
        /// ファイルパスの変更前の検証エラーを取得または設定します
        /// </summary>
        private String OldFilePathValidationError { get; set; }

        /// <summary>
        /// 統合する一覧を取得または設定します
        /// </summary>
        private ObservableCollection<ImportItem> ImportList { get; set;  }

        /// <summary>
        /// 既存の名称リストを取得または設定します
        /// </summary>
        private List<string> ExistedNameList { get; set; }

        /// <summary>
        /// 統合元のファイルストリームを取得または設定します
        /// </summary>
        private FileStream ImportSourceFileStream { get; set; }

        /// <summary>
        /// 統合元のファイルを取得または設定し
        /// </summary>
        private MLFile ImportSourceFile { get; set; }

        /// <summary>
        /// Disposeが実行済みであるかを取得または設定し
        /// </summary>
        private bool Disposed { get; set; }

        /// <summary>
        /// 統合時に実行するタスクを取得または設定します
        /// </summary>
        private BackgroundWorker ImportTask { get; set; }
        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// 使用中のすべてのリソースを解放します。
        /// </summary>
        public void Dispose()
        {
            // Suppressing finalization after an explicit Dispose keeps the finalizer from calling
            // Dispose(false) later.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 使用中のすべてのリソースを解放します。
        /// </summary>
        /// <param name="bDisposing">マネージリソースが破棄される場合 true、破棄されない場合は false。</param>
        protected virtual void Dispose(Boolean bDisposing)
        {
            // Only the first call closes the source file; later calls from the finalizer or a
            // repeated Dispose find Disposed set and do nothing.
            if (!this.Disposed)
            {
                this.CloseImportSourceFile();
            }
            this.Disposed = true;
        }

        /// <summary>
        /// リソースを設定
        /// </summary>
        private void SetResource()
        {
            // ImportObjectString, set in each case, is the localized kind name that fills the {0}
            // placeholder of most validation and message texts, so it has to be set before any row
            // is validated.
            switch (this.ImportObject)
            {
                case EnumImportObject.Table:
                    this.HelpId = Const.HelpID.Table;
                    this.ImportObjectString = this.GetString(Const.ResourceKeys.ImportObject.Table);
                    this.lblImportSetting.Content = this.GetString(Const.ResourceKeys.Window.LabelImportSetting, this.ImportObjectString);
                    break;

                case EnumImportObject.CheckTable:
                    this.HelpId = Const.HelpID.CheckTable;
                    this.ImportObjectString = this.GetString(Const.ResourceKeys.ImportObject.CheckTable);
                    this.lblImportSetting.Content = this.GetString(Const.ResourceKeys.Window.LabelImportSetting, this.ImportObjectString);
                    break;

                case EnumImportObject.Graphic:
                    this.HelpId = Const.HelpID.Graphic;
                    this.ImportObjectString = this.GetString(Const.ResourceKeys.ImportObject.Graphic);
                    // Graphics use their own label key, while tables and check tables share
                    // LabelImportSetting.
                    this.lblImportSetting.Content = this.GetString(Const.ResourceKeys.Window.LabelImportSettingGraphic, this.ImportObjectString);
                    break;

                default:
                    // A value outside the three kinds throws; the same guard appears in most
                    // switches on ImportObject in this class.
                    throw new InvalidOperationException();
            }

            // The window title and both column headers embed the kind name set above.
            this.Title = this.GetString(Const.ResourceKeys.Window.Title, this.ImportObjectString);
            this.colSourceName.Header = this.GetString(Const.ResourceKeys.Window.ColumnSourceName, this.ImportObjectString);
            this.colTargetName.Header = this.GetString(Const.ResourceKeys.Window.ColumnTargetName, this.ImportObjectString);
        }

        /// <summary>
        /// 統合時に実行するタスクを作成します
        /// </summary>
        private void CreateImportTask()
        {
            this.ImportTask = new BackgroundWorker();
            // Progress reporting carries both the per-row refreshes and the import events, so it
            // must stay enabled; cancellation support is what lets CancellationPending in
            // ImportTask_DoWork become true.
            this.ImportTask.WorkerReportsProgress = true;
            this.ImportTask.WorkerSupportsCancellation = true;
            this.ImportTask.DoWork += this.ImportTask_DoWork;
            this.ImportTask.RunWorkerCompleted += this.ImportTask_RunWorkerCompleted;
            this.ImportTask.ProgressChanged += this.ImportTask_ProgressChanged;
        }

        /// <summary>
        /// 統合元のデータファイルを開きます
        /// </summary>
        /// <returns>実行結果</returns>
        private EnumResult OpenImportSourceFile()
        {
            // eResult starts as Error, so an empty ImportFilePath skips loading, leaves
            // ImportSourceFile null and returns Error without showing any message.
            EnumResult eResult = EnumResult.Error;
            String sMessage;
            FileStream oFS = null;
            MLFile oMLFile = null;
            try
            {
                // The previous source is released before anything else, so at most one source
                // stream is held and a failed load leaves no earlier source behind.
                this.CloseImportSourceFile();
                if (!string.IsNullOrEmpty(this.ImportFilePath))
                {
                    String sPath = this.ImportFilePath;
                    // A server path is turned into its local form before loading;
                    // IsValidImportSourceFileName does the same conversion, so both look at the
                    // same file.
                    if (CommonIO.IsServerPath(sPath))
                    {
                        sPath = CommonIO.GetLocalPathFromServerPath(sPath);
                    }

                    switch (this.ImportObject)
                    {
                        case EnumImportObject.Table:
                            // Each loader returns the stream and the parsed file through out
                            // parameters; on failure its message is wrapped in a kind-specific
                            // text naming the global file that could not be read.
                            eResult = MLDesign.Manager.File.LoadGlobalTableFile(sPath, out oFS, out oMLFile, out sMessage);
                            if (eResult != EnumResult.OK)
                            {
                                sMessage = this.GetString(Const.ResourceKeys.MessageBoxText.W_CannotGlobalTable, sMessage);
                            }
                            break;

                        case EnumImportObject.CheckTable:
                            eResult = MLDesign.Manager.File.LoadGlobalCheckTableFile(sPath, out oFS, out oMLFile, out sMessage);
                            if (eResult != EnumResult.OK)
                            {
                                sMessage = this.GetString(Const.ResourceKeys.MessageBoxText.W_CannotGlobalCheckTable, sMessage);
                            }
                            break;

                        case EnumImportObject.Graphic:
                            eResult = MLDesign.Manager.File.LoadGlobalInformationFile(sPath, out oFS, out oMLFile, out sMessage);
                            if (eResult != EnumResult.OK)
                            {
                                sMessage = this.GetString(Const.ResourceKeys.MessageBoxText.W_CannotGlobalInformation, sMessage);
                            }
                            break;

                        default:
                            throw new InvalidOperationException();
                    }

                    // On a load failure the warning is shown here and the method returns, and the
                    // finally block then closes any stream the loader had opened.
                    if (eResult != EnumResult.OK)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
                        return eResult;
                    }

                    // The version check depends on the creator: MLV5 files compare FileVersion and
                    // MLV6 files compare MLFileVersion, each against this application's value, and
                    // files from any other creator skip the question; answering OK keeps the file.
                    if ((oMLFile.CreatorProductName == EnumMLFileFormat.MLV5.ToString() && oMLFile.FileVersion != MLFile.ApplicationFileVersion)
                        || (oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString() && oMLFile.MLFileVersion != MLFile.ApplicationFileVersionMLV6))
                    {
                        if (MessageBoxBase.ShowQuestionLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.Q_VersionNotEquel), MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }
                    }
                }
                // On success the stream and parsed file become the dialog's source until the next
                // CloseImportSourceFile; on the empty-path branch both are stored as null.
                this.ImportSourceFile = oMLFile;
                this.ImportSourceFileStream = oFS;
                return eResult;
            }
            catch (Exception eX)
            {
                // An exception is passed to HandleException and shown as a warning; eResult keeps
                // its value, and the finally block closes the stream when that value is not OK.
                this.HandleException(eX, false);
                MessageBoxBase.ShowWarnningLevelMessage(eX.Message, MessageBoxButton.OK, null, "#AppName#");
                return eResult;
            }
            finally
            {
                // The local stream is closed here when the result is not OK, e.g. when a loader
                // opened the file but returned an error.
                if (eResult != EnumResult.OK)
                {
                    if (oFS != null)
                    {
                        Library.CloseMLFile(oFS);
                        oFS = null;
                    }
                    if (oMLFile != null)
                    {
                        oMLFile = null;
                    }
                }
            }
        }

        /// <summary>
        /// 統合元のデータファイルを閉じる
        /// </summary>
        private void CloseImportSourceFile()
        {
            // The stream is closed through Library.CloseMLFile, and both references are cleared so
            // later null checks see no open source.
            if (this.ImportSourceFileStream != null)
            {
                Library.CloseMLFile(this.ImportSourceFileStream);
                this.ImportSourceFileStream = null;
            }

            if (this.ImportSourceFile != null)
            {
                this.ImportSourceFile = null;
            }
        }

        /// <summary>
        /// 統合する一覧を設定する
        /// </summary>
        private void SetImportList()
        {
            // Dispatches to the builder for the current kind; each builder replaces ImportList
            // with a new collection and rebinds the grid.
            switch (this.ImportObject)
            {
                case EnumImportObject.Table:
                    this.SetImportTableList();
                    break;

                case EnumImportObject.CheckTable:
                    this.SetImportCheckTableList();
                    break;

                case EnumImportObject.Graphic:
                    this.SetImportGraphicList();
                    break;

                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 統合するテーブルの一覧を設定する
        /// </summary>
        private void SetImportTableList()
        {
            // Each builder throws when called for another kind, so the switch in SetImportList and
            // these guards must stay in step.
            if (this.ImportObject != EnumImportObject.Table)
            {
                throw new InvalidOperationException();
            }

            // While the path editor shows an error, the old list and its binding stay untouched.
            if (this.bteImportFile.HasValidationError)
            {
                return;
            }
            // A new collection replaces the old one instead of clearing it, which is why the
            // finally block must rebind grdCtrl; otherwise the grid would keep showing the
            // previous list.
            this.ImportList = new ObservableCollection<ImportItem>();
            try
            {
                // No source, a file of another type, or a file with no tables all leave the new
                // list empty; e.g. a file holding only check tables yields zero rows here.
                if (this.ImportSourceFile == null || this.ImportSourceFile.FileType != EnumFileType.GlobalTable || (this.ImportSourceFile.Tables == null || this.ImportSourceFile.Tables.Count < 1))
                {
                    return;
                }
                foreach (Table oTable in this.ImportSourceFile.Tables)
                {
                    // Each row starts unselected with its target name equal to the source name, so
                    // ticking a row whose name already exists in the design flags it in
                    // DoValidateImportItem until it is renamed.
                    ImportItem oImportItem = new ImportItem();
                    oImportItem.IsSelect = false;
                    oImportItem.SourceName = oTable.Name;
                    oImportItem.TargetName = oTable.Name;
                    oImportItem.Status = string.Empty;
                    this.ImportList.Add(oImportItem);
                }
            }
            finally
            {
                this.grdCtrl.ItemsSource = this.ImportList;
            }
        }

        /// <summary>
        /// 統合するチェックテーブルの一覧を設定する
        /// </summary>
        private void SetImportCheckTableList()
        {
            if (this.ImportObject != EnumImportObject.CheckTable)
            {
                throw new InvalidOperationException();
            }

            if (this.bteImportFile.HasValidationError)
            {
                return;
            }
            this.ImportList = new ObservableCollection<ImportItem>();
            try
            {
                // Same rules as the table list, but the file must be a GlobalCheckTable and supply
                // CheckTables.
                if (this.ImportSourceFile == null || this.ImportSourceFile.FileType != EnumFileType.GlobalCheckTable || (this.ImportSourceFile.CheckTables == null || this.ImportSourceFile.CheckTables.Count < 1))
                {
                    return;
                }
                foreach (CheckTable oCheckTable in this.ImportSourceFile.CheckTables)
                {
                    ImportItem oImportItem = new ImportItem();
                    oImportItem.IsSelect = false;
                    oImportItem.SourceName = oCheckTable.Name;
                    oImportItem.TargetName = oCheckTable.Name;
                    oImportItem.Status = string.Empty;
                    this.ImportList.Add(oImportItem);
                }
            }
            finally
            {
                this.grdCtrl.ItemsSource = this.ImportList;
            }
        }

        /// <summary>
        /// 統合するリソースの一覧を設定する
        /// </summary>
        private void SetImportGraphicList()
        {
            if (this.ImportObject != EnumImportObject.Graphic)
            {
                throw new InvalidOperationException();
            }

            if (this.bteImportFile.HasValidationError)
            {
                return;
            }
            this.ImportList = new ObservableCollection<ImportItem>();
            try
            {
                // Graphics come from files of type Global, the same type the local file dialog
                // filters for.
                if (this.ImportSourceFile == null || this.ImportSourceFile.FileType != EnumFileType.Global || (this.ImportSourceFile.Graphics == null || this.ImportSourceFile.Graphics.Count < 1))
                {
                    return;
                }
                foreach (Graphic oGraphic in this.ImportSourceFile.Graphics)
                {
                    ImportItem oImportItem = new ImportItem();
                    oImportItem.IsSelect = false;
                    oImportItem.SourceName = oGraphic.Name;
                    // Only graphic rows use a target group, starting at Group0;
                    // IsValidImportAfterCount and CreateImportObjectFromSettings both read it.
                    oImportItem.TargetGroup = EnumGroup.Group0;
                    oImportItem.TargetName = oGraphic.Name;
                    oImportItem.Status = string.Empty;
                    this.ImportList.Add(oImportItem);
                }                
            }
            finally
            {
                this.grdCtrl.ItemsSource = this.ImportList;
            }
        }

        /// <summary>
        /// MessageBoxを表示するかを確認します
        /// </summary>
        /// <returns>true:表示する false:表示しない</returns>
        private Boolean ShowMessageBox()
        {
            // Commits the path editor's current text before the checks below read the path.
            this.bteImportFile.UpdateSource(false, false);
            // A true result from this method means the import must not start; here it is returned
            // when the editor itself reports a problem.
            if (this.bteImportFile.ShowMessageBox())
            {
                return true;
            }

            // An empty path passes file-name validation, which treats Empty as valid, so the empty
            // case is caught here instead.
            if (string.IsNullOrEmpty(this.ImportFilePath))
            {
                MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_NotInputPath), MessageBoxButton.OK, null, "#AppName#");
                this.bteImportFile.Focus();
                return true;
            }

            // 入力された一覧が無効
            this.DoValidateImportList();
            String sMesage;
            ImportItem oInvalidItem;
            // The rows were revalidated just above, so names are judged against the current list
            // and the existing names rather than against an earlier edit.
            if (!this.IsValidImportList(out sMesage, out oInvalidItem))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMesage, MessageBoxButton.OK, null, "#AppName#");
                if (oInvalidItem != null)
                {
                    // Focus moves to the first selected row that has a name error, so the user
                    // lands on the cell to change.
                    this.grdView.SetGridFocus(oInvalidItem);
                }
                return true;
            }

            // 統合先の数が無効
            if (!this.IsValidImportAfterCount(out sMesage))
            {
                // Capacity is checked only after the names are valid, because
                // IsValidImportAfterCount counts only rows without a name error.
                MessageBoxBase.ShowWarnningLevelMessage(sMesage, MessageBoxButton.OK, null, "#AppName#");
                return true;
            }

            // 統合するオブジェクトを作成
            if (!this.CreateImportObjectFromSettings(out sMesage))
            {
                // Cloning comes last, so a rejected run builds no objects; a failure here, such as
                // running out of free numbers, is shown like the other checks.
                MessageBoxBase.ShowWarnningLevelMessage(sMesage, MessageBoxButton.OK, null, "#AppName#");
                return true;
            }
            // false: every check passed and each selected row now holds its ImportObject.
            return false;
        }

        /// <summary>
        /// 統合元のファイル名が使用可能であるかを判断します
        /// </summary>
        /// <param name="sNewFilePath">チェックする値</param>
        /// <param name="sInvalidMessage">複写できないメッセージ</param>
        /// <returns>true：有効 false：無効</returns>
        private Boolean IsValidImportSourceFileName(String sNewFilePath, out String sInvalidMessage)
        {
            sInvalidMessage = string.Empty;
            // The path goes through the manager's relative form and back to absolute before it is
            // compared with OldFilePath.
            String sRelativePath = MLDesign.Manager.File.GetRelativeFilePath(sNewFilePath);
            String sAbsolutePath = MLDesign.Manager.File.GetAbsoluteFilePath(sRelativePath);
            // OldFilePath is overwritten before validation, so a repeated call for the same path
            // reuses OldFilePathValidationError instead of loading the file again.
            bool bEquelOldFilePath = sAbsolutePath.EqualsFilePath(this.OldFilePath);
            this.OldFilePath = sAbsolutePath;

            String sLocalPath;
            // The length range runs from 0 to the editor's MaxLength, so an empty path is allowed
            // and comes back as Empty.
            EnumValidateResult eValidation = sAbsolutePath.ValidateString(false, 0, this.bteImportFile.MaxLength, EnumValidateType.FilePath, this.GetString(Const.ResourceKeys.ItemName.FileName), out sLocalPath);
            switch (eValidation)
            {
                case EnumValidateResult.OK:
                    // For the same path as last time, the cached outcome is returned: valid when
                    // no error was stored, otherwise that error.
                    if (bEquelOldFilePath)
                    {
                        if (string.IsNullOrEmpty(this.OldFilePathValidationError))
                        {
                            return true;
                        }
                        sInvalidMessage = this.OldFilePathValidationError;
                        return false;
                    }
                    this.OldFilePathValidationError = string.Empty;

                    String sPath = sAbsolutePath;
                    if (CommonIO.IsServerPath(sPath))
                    {
                        sPath = CommonIO.GetLocalPathFromServerPath(sPath);
                    }

                    String sMessage;
                    // The loaded file is only inspected for its FileType here; the source actually
                    // used for the list is opened later by OpenImportSourceFile.
                    MLFile oMLFile = Library.LoadMLFile(sPath, out sMessage);
                    switch (this.ImportObject)
                    {
                        case EnumImportObject.Table:
                            // A null result and a file of the wrong type give the same
                            // kind-specific message, which is also cached for the next call on
                            // this path.
                            if (oMLFile == null || oMLFile.FileType != EnumFileType.GlobalTable)
                            {
                                this.OldFilePathValidationError = this.GetString(Const.ResourceKeys.Validate.InvalidGlobalTable);
                                sInvalidMessage = this.OldFilePathValidationError;
                                return false;
                            }
                            return true;

                        case EnumImportObject.CheckTable:
                            if (oMLFile == null || oMLFile.FileType != EnumFileType.GlobalCheckTable)
                            {
                                this.OldFilePathValidationError = this.GetString(Const.ResourceKeys.Validate.InvalidGlobalCheckTable);
                                sInvalidMessage = this.OldFilePathValidationError;
                                return false;
                            }
                            return true;

                        case EnumImportObject.Graphic:
                            if (oMLFile == null || oMLFile.FileType != EnumFileType.Global)
                            {
                                this.OldFilePathValidationError = this.GetString(Const.ResourceKeys.Validate.InvalidGlobalInformation);
                                sInvalidMessage = this.OldFilePathValidationError;
                                return false;
                            }
                            return true;

                        default:
                            throw new InvalidOperationException();
                    }

                // An empty path is valid here; ShowMessageBox and ImportCommandCanExecute deal
                // with the empty case.
                case EnumValidateResult.Empty:
                    this.OldFilePathValidationError = string.Empty;
                    return true;

                default:
                    // For any other validator result, the text it handed back through sLocalPath
                    // is cached and returned as the error.
                    this.OldFilePathValidationError = sLocalPath;
                    sInvalidMessage = this.OldFilePathValidationError;
                    return false;
            }
        }

        /// <summary>
        /// 統合する一覧がすべて有効かを判断します
        /// </summary>
        /// <param name="sInvalidMessage">無効なメッセージ</param>
        /// <param name="oInvalidItem">検証に失敗した項目</param>
        /// <returns>true：有効 false：無効</returns>
        private Boolean IsValidImportList(out String sInvalidMessage, out ImportItem oInvalidItem)
        {
            sInvalidMessage = string.Empty;
            oInvalidItem = null;

            // Only selected, non-null rows count; e.g. three rows with none ticked give the
            // W_NotSelectImportItem message.
            IEnumerable<ImportItem> oSelectedImportList = this.ImportList.Where(oItem => oItem != null && oItem.IsSelect);
            if (oSelectedImportList == null || oSelectedImportList.Count() < 1)
            {
                sInvalidMessage = this.GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectImportItem, this.ImportObjectString);
                return false;
            }

            // This reads InvalidNameMessage as last set by DoValidateImportItem, so callers must
            // validate first for a current answer; the first flagged selected row is reported.
            IEnumerable<ImportItem> oInvalidItemList = oSelectedImportList.Where(oItem => oItem != null && !string.IsNullOrEmpty(oItem.InvalidNameMessage));
            if (oInvalidItemList != null && oInvalidItemList.Count() > 0)
            {
                oInvalidItem = oInvalidItemList.First();
                sInvalidMessage = oInvalidItem.InvalidNameMessage;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 統合する数を実行したとき、上限を超えていないかを判定する
        /// </summary>
        /// <param name="sValidMessage">検証メッセージ</param>
        /// <returns><c>true</c> 検証成功 <c>false</c>検証失敗</returns>
        private Boolean IsValidImportAfterCount(out String sValidMessage)
        {
            sValidMessage = string.Empty;

            Int32 iSelectedTotalCount = 0;

            Int32 iSelectedGroupCount0 = 0;
            Int32 iSelectedGroupCount1 = 0;
            Int32 iSelectedGroupCount2 = 0;

            foreach (ImportItem oItem in this.ImportList)
            {
                // Rows with a name error are left out, so the totals count only rows that would
                // actually be imported.
                if (oItem != null && oItem.IsSelect && string.IsNullOrEmpty(oItem.InvalidNameMessage))
                {
                    iSelectedTotalCount++;
                    // Per-group counts are kept only for graphics; for tables and check tables
                    // only the total is used.
                    if (this.ImportObject == EnumImportObject.Graphic)
                    {
                        switch (oItem.TargetGroup)
                        {
                            case EnumGroup.Group0:
                                iSelectedGroupCount0++;
                                break;

                            case EnumGroup.Group1:
                                iSelectedGroupCount1++;
                                break;

                            case EnumGroup.Group2:
                                iSelectedGroupCount2++;
                                break;

                            default:
                                // A group outside Group0 to Group2 throws instead of being
                                // counted.
                                throw new InvalidOperationException();
                        }
                    }
                }
            }

            // An empty count gives the same message as IsValidImportList.
            if (iSelectedTotalCount < 1)
            {
                sValidMessage = this.GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectImportItem, this.ImportObjectString);
                return false;
            }

            switch (this.ImportObject)
            {
                case EnumImportObject.Table:
                    // The limit applies to selected plus existing; e.g. with a maximum of 50 and
                    // 48 existing tables, 3 selected give 51 and are refused, and the message
                    // reports 50 - 48 = 2 remaining.
                    if (iSelectedTotalCount + MLDesign.Manager.Table.GetTables().Count > Manager.Table.MaxTableCount)
                    {
                        sValidMessage = this.GetString(Const.ResourceKeys.MessageBoxText.W_OverTargetMaxCount, this.ImportObjectString, (MLDesign.Manager.Table.MaxTableCount - MLDesign.Manager.Table.GetTables().Count));
                        return false;
                    }
                    break;

                case EnumImportObject.CheckTable:
                    // Check tables follow the same sum-against-maximum rule with their own limit.
                    if (iSelectedTotalCount + MLDesign.Manager.CheckTable.GetCheckTables().Count > Manager.CheckTable.MaxCheckTableCount)
                    {
                        sValidMessage = this.GetString(Const.ResourceKeys.MessageBoxText.W_OverTargetMaxCount, this.ImportObjectString, (MLDesign.Manager.CheckTable.MaxCheckTableCount - MLDesign.Manager.CheckTable.GetCheckTables().Count));
                        return false;
                    }
                    break;

                case EnumImportObject.Graphic:
                    // Each group is checked on its own against MaxGraphicCountPerGroup; the first
                    // group that would overflow is reported with its display name and remaining
                    // room, and later groups are not checked.
                    if (iSelectedGroupCount0 + MLDesign.Manager.Graphic.GetGraphics().GetGraphics(EnumGroup.Group0).Count > Manager.Graphic.MaxGraphicCountPerGroup)
                    {
                        sValidMessage = this.GetString(Const.ResourceKeys.MessageBoxText.W_OverTargetGroupMaxCount, this.ImportObjectString, DisplayStringAttributeGraphic.GetEnumDisplayString(typeof(EnumGroup), EnumGroup.Group0), (Manager.Graphic.MaxGraphicCountPerGroup - MLDesign.Manager.Graphic.GetGraphics().GetGraphics(EnumGroup.Group0).Count));
                        return false;
                    }

                    if (iSelectedGroupCount1 + MLDesign.Manager.Graphic.GetGraphics().GetGraphics(EnumGroup.Group1).Count > Manager.Graphic.MaxGraphicCountPerGroup)
                    {
                        sValidMessage = this.GetString(Const.ResourceKeys.MessageBoxText.W_OverTargetGroupMaxCount, this.ImportObjectString, DisplayStringAttributeGraphic.GetEnumDisplayString(typeof(EnumGroup), EnumGroup.Group1), (Manager.Graphic.MaxGraphicCountPerGroup - MLDesign.Manager.Graphic.GetGraphics().GetGraphics(EnumGroup.Group1).Count));
                        return false;
                    }

                    if (iSelectedGroupCount2 + MLDesign.Manager.Graphic.GetGraphics().GetGraphics(EnumGroup.Group2).Count > Manager.Graphic.MaxGraphicCountPerGroup)
                    {
                        sValidMessage = this.GetString(Const.ResourceKeys.MessageBoxText.W_OverTargetGroupMaxCount, this.ImportObjectString, DisplayStringAttributeGraphic.GetEnumDisplayString(typeof(EnumGroup), EnumGroup.Group2), (Manager.Graphic.MaxGraphicCountPerGroup - MLDesign.Manager.Graphic.GetGraphics().GetGraphics(EnumGroup.Group2).Count));
                        return false;
                    }
                    break;

                default:
                    throw new InvalidOperationException();
            }

            return true;
        }

        /// <summary>
        /// インポートする一覧を検証します
        /// </summary>
        private void DoValidateImportList()
        {
            // An empty or missing list leaves nothing to mark.
            if (this.ImportList == null || this.ImportList.Count < 1)
            {
                return;
            }

            // Every row is revalidated, not just an edited one, because one row's name change can
            // create or clear a duplicate on another row.
            foreach (ImportItem oItem in this.ImportList)
            {
                this.DoValidateImportItem(oItem);
            }
        }

        /// <summary>
        /// インポートする項目を検証します
        /// </summary>
        /// <param name="oItem">検証対象の値</param>
        private void DoValidateImportItem(ImportItem oItem)
        {
            if (oItem == null)
            {
                return;
            }

            // Unselected rows carry no error, so clearing a checkbox also clears the warning on
            // that row's target name.
            if (!oItem.IsSelect)
            {
                oItem.InvalidNameMessage = string.Empty;
                return;
            }

            String sMessage;
            // Target names must be 1 to 128 characters; the validator's message is stored as it
            // is.
            EnumValidateResult eValidResult = oItem.TargetName.ValidateString(false, 1, 128, EnumValidateType.None, this.GetString(Const.ResourceKeys.ItemName.TargetName, this.ImportObjectString), out sMessage);
            if (eValidResult != EnumValidateResult.OK)
            {
                oItem.InvalidNameMessage = sMessage;
                return;
            }

            if (!string.IsNullOrEmpty(oItem.TargetName) && string.IsNullOrEmpty(oItem.TargetName.Trim(new char[] { ' ' }).Trim(new char[] { '　' })))
            {
                oItem.InvalidNameMessage = this.GetString(Const.ResourceKeys.Validate.InvalidName, this.ImportObjectString);
                return;
            }

            // 重複チェック
            if (this.ImportList != null && this.ImportList.Count > 0 && this.ImportList.Where(oImportItem => oImportItem.TargetName == oItem.TargetName).Count() > 1)
            {
                // The duplicate count runs over every row, selected or not, with exact string
                // comparison; e.g. two selected rows both named "A" are each flagged, since the
                // count for each is 2.
                oItem.InvalidNameMessage = this.GetString(Const.ResourceKeys.Validate.MultipleName, this.ImportObjectString);
                return;
            }

            if (this.ExistedNameList != null && this.ExistedNameList.Count > 0 && this.ExistedNameList.Contains(oItem.TargetName))
            {
                // Names already in the design, gathered by SetExistedNameList, are matched exactly
                // with Contains, and this message shows the name itself instead of the kind.
                oItem.InvalidNameMessage = this.GetString(Const.ResourceKeys.Validate.ExistedName, oItem.TargetName);
                return;
            }

            // A row that passes every check has its warning cleared.
            oItem.InvalidNameMessage = string.Empty;
        }

        /// <summary>
        /// インポートする一覧内のオブジェクトを作成する
        /// </summary>
        /// <param name="sInvalidMessage">無効なメッセージ</param>
        /// <returns><c>true</c> 成功 <c>false</c> 失敗</returns>
        private Boolean CreateImportObjectFromSettings(out String sInvalidMessage)
        {
            sInvalidMessage = string.Empty;

            // Any exception while building is caught and its text returned, so ShowMessageBox
            // shows it instead of starting the worker.
            try
            {
                List<Int32> iEmptyNumberOfGroup0;
                List<Int32> iEmptyNumberOfGroup1;
                List<Int32> iEmptyNumberOfGroup2;

                foreach (ImportItem oImportItem in this.ImportList)
                {
                    // Clearing every row first drops objects left from an earlier attempt, so no
                    // old clone is sent.
                    oImportItem.ImportObject = null;
                }
                // The free-number lists are fetched once and consumed in row order, so two rows
                // going to the same group get different numbers.
                iEmptyNumberOfGroup0 = MLDesign.Manager.Graphic.GetGraphics().GetNonUsedShortNumbersOfGroup0();
                iEmptyNumberOfGroup1 = MLDesign.Manager.Graphic.GetGraphics().GetNonUsedShortNumbersOfGroup1();
                iEmptyNumberOfGroup2 = MLDesign.Manager.Graphic.GetGraphics().GetNonUsedShortNumbersOfGroup2();

                // Only selected rows get a fresh clone here, so unselected rows use up no free
                // number. Only selected rows are later handed to ImportProgressChanged by the worker.
                foreach (ImportItem oImportItem in this.ImportList)
                {
                    oImportItem.ImportObject = null;
                    if (!oImportItem.IsSelect)
                    {
                        continue;
                    }
                    switch (this.ImportObject)
                    {
                        case EnumImportObject.Table:
                            // Each selected row gets a clone of its source object, so renaming and
                            // renumbering never change the loaded source file.
                            Table oImportTable = this.ImportSourceFile.Tables.GetTable(oImportItem.SourceName).Clone() as Table;
                            // Renaming the clone to TargetName is what applies the name the user
                            // edited in the grid.
                            oImportTable.Name = oImportItem.TargetName;
                            // For comma and tab tables, the referenced file name is
                            // passed through GetLoadSaveFilePath. Other table types keep their
                            // settings as they are.
                            if (oImportTable.Type == EnumTableType.Comma || oImportTable.Type == EnumTableType.Tab)
                            {
                                oImportTable.FieldSettings.FileName = MLDesign.Manager.File.GetLoadSaveFilePath(oImportTable.FieldSettings.FileName);
                            }
                            oImportItem.ImportObject = oImportTable;
                            break;

                        case EnumImportObject.CheckTable:
                            // Check tables only get the rename, with no file setting or number to
                            // adjust.
                            CheckTable oImportCheckTable = this.ImportSourceFile.CheckTables.GetCheckTable(oImportItem.SourceName).Clone() as CheckTable;
                            oImportCheckTable.Name = oImportItem.TargetName;
                            oImportItem.ImportObject = oImportCheckTable;
                            break;

                        case EnumImportObject.Graphic:
                            Graphic oImportGraphic = this.ImportSourceFile.Graphics.GetGraphic(oImportItem.SourceName).Clone() as Graphic;
                            // The graphic clone is renamed first and then numbered from its target
                            // group's free list.
                            oImportGraphic.Name = oImportItem.TargetName;
                            switch (oImportItem.TargetGroup)
                            {
                                case EnumGroup.Group0:
                                    // Number is the group's integer value times 1000 plus the
                                    // first free number; e.g. a group whose value is 2 with a
                                    // first free number of 5 gives 2005. That number is then
                                    // removed from the list; an empty list makes the index throw,
                                    // which the catch below reports.
                                    oImportGraphic.Number = ((Int32)oImportItem.TargetGroup * 1000) + iEmptyNumberOfGroup0[0];
                                    iEmptyNumberOfGroup0.RemoveAt(0);
                                    break;

                                case EnumGroup.Group1:
                                    // The same numbering as Group0, taken from Group1's free list.
                                    oImportGraphic.Number = ((Int32)oImportItem.TargetGroup * 1000) + iEmptyNumberOfGroup1[0];
                                    iEmptyNumberOfGroup1.RemoveAt(0);
                                    break;
                                case EnumGroup.Group2:
                                    // The same numbering, taken from Group2's free list.
                                    oImportGraphic.Number = ((Int32)oImportItem.TargetGroup * 1000) + iEmptyNumberOfGroup2[0];
                                    iEmptyNumberOfGroup2.RemoveAt(0);
                                    break;

                                default:
                                    throw new InvalidOperationException();
                            }
                            oImportItem.ImportObject = oImportGraphic;
                            break;

                        default:
                            throw new InvalidOperationException();
                    }
                }
                return true;
            }
            catch (Exception eX)
            {
                sInvalidMessage = eX.Message;
                return false;
            }
        }

        /// <summary>
        /// 既存の名称リストを設定する
        /// </summary>
        private void SetExistedNameList()
        {
            // The list is reloaded after each finished import, so names just imported count as
            // existing in the next validation.
            this.ExistedNameList = new List<string>();
            switch (this.ImportObject)
            {
                case EnumImportObject.Table:
                    this.ExistedNameList = MLDesign.Manager.Table.GetTables().GetNames();
                    break;

                case EnumImportObject.CheckTable:
                    this.ExistedNameList = MLDesign.Manager.CheckTable.GetCheckTables().GetNames();
                    break;

                case EnumImportObject.Graphic:
                    this.ExistedNameList = MLDesign.Manager.Graphic.GetGraphics().GetNames();
                    break;

                default:
                    throw new InvalidOperationException();
            }
        }
        #endregion メソッド

        #region イベントハンドラー

        /// <summary>
        /// ウィンドウの初期化が完了した際に発生するイベント
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">ルーティングされたイベント情報</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The InitialLoad flag limits this setup to the first Loaded event, and it is set in
            // finally even if a step throws.
            if (!this.InitialLoad)
            {
                try
                {
                    // Fits the checkbox column to its content.
                    this.grdView.BestFitColumn(this.colIsSelect);

                    if (this.ImportObject == EnumImportObject.Graphic)
                    {
                        // For graphics, when the design already has a global file, its absolute
                        // path is filled in and committed, so the dialog starts with that file
                        // instead of an empty path.
                        if (MLDesign.Manager.File.HasGlobal)
                        {
                            this.bteImportFile.EditValue = MLDesign.Manager.File.GetAbsoluteFilePath(MLDesign.Manager.Design.Settings.GlobalInformationFile);
                            this.bteImportFile.UpdateSource(false, false);
                        }
                    }

                    this.bteImportFile.Focus();
                }
                finally
                {
                    this.InitialLoad = true;
                }
            }
        }

        /// <summary>
        /// 捕捉されない例外をキャッチします
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">ディスパッチャなどの例外情報</param>
        private void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Releases the source stream on an unhandled dispatcher exception; Handled is not set
            // here.
            this.CloseImportSourceFile();
        }

        /// <summary>
        /// ウィンドウを閉じる前に発生するイベント
        /// </summary>
        /// <param name="e">イベント情報</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing is refused while the worker runs, since the progress and completion handlers
            // still write to the grid and the rows.
            if (this.ImportTask != null && this.ImportTask.IsBusy)
            {
                e.Cancel = true;
                return;
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// ウィンドウを閉じたときに発生するイベント
        /// </summary>
        /// <param name="e">イベント情報</param>
        protected override void OnClosed(EventArgs e)
        {
            // Releases the source after the window has closed, whichever path closed it.
            this.CloseImportSourceFile();
            base.OnClosed(e);
        }

        /// <summary>
        /// 取込みファイルをチェックする時に呼び出されます
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント情報</param>
        private void bteImportFile_Validate(object sender, ValidationEventArgs e)
        {
            // Before the window is loaded, validation is skipped and the event arguments are left
            // as they are.
            if (!this.IsLoaded)
            {
                return;
            }

            String sInvalidMessage;
            if (this.IsValidImportSourceFileName(e.Value as String, out sInvalidMessage))
            {
                // A valid result also clears the cached error, so the next check of this path
                // starts from valid.
                e.IsValid = true;
                this.OldFilePathValidationError = string.Empty;
            }
            else
            {
                e.IsValid = false;
                // The error is shown as a warning on the editor; HasValidationError then blocks
                // the Updated handler and ImportCommandCanExecute.
                e.SetError(sInvalidMessage, ErrorType.Warning);
            }
        }

        /// <summary>
        /// 取込みファイルが更新されたときに呼び出されます
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント情報</param>
        private void bteImportFile_Updated(object sender, EventArgs e)
        {
            // A path that failed validation opens nothing and leaves the previous rows in place.
            if (this.bteImportFile.HasValidationError)
            {
                return;
            }
            // The order is open, rebuild rows, then validate them; the open result is not checked
            // because a failed open leaves ImportSourceFile null and the builder then yields an
            // empty list.
            this.OpenImportSourceFile();
            this.SetImportList();
            this.DoValidateImportList();
        }

        /// <summary>
        /// デフォルトのボタンをクリックするときに呼び出されます
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント情報</param>
        private void bteImportFile_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            String sFile = string.Empty;
            EnumFileReferenceLocation eLocation;
            // The file reference location decides the picker: a local file dialog or the manager's
            // server browser.
            MLDesign.Manager.File.GetFileReferenceLocation(out eLocation);

            switch (eLocation)
            {
                case EnumFileReferenceLocation.Local:
                    CustomOpenFileDialog oDialog;
                    switch (this.ImportObject)
                    {
                        case EnumImportObject.Table:
                            oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectGlobalTable);
                            oDialog.Title = this.GetString(Const.ResourceKeys.FileDialog.Table.Title);
                            oDialog.Filter = Library.GetFilter(EnumFileType.GlobalTable);
                            break;

                        case EnumImportObject.CheckTable:
                            oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectGlobalCheckTable);
                            oDialog.Title = this.GetString(Const.ResourceKeys.FileDialog.CheckTable.Title);
                            oDialog.Filter = Library.GetFilter(EnumFileType.GlobalCheckTable);
                            break;

                        case EnumImportObject.Graphic:
                            oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectGlobal);
                            oDialog.Title = this.GetString(Const.ResourceKeys.FileDialog.Graphic.Title);
                            oDialog.Filter = Library.GetFilter(EnumFileType.Global);
                            break;

                        default:
                            throw new InvalidOperationException();
                    }
                    // The dialog requires an existing file, and cancelling it returns with the
                    // current path unchanged.
                    oDialog.IsCheckFileExists = true;
                    if (oDialog.ShowDialog(this) != EnumResult.OK)
                    {
                        return;
                    }
                    sFile = oDialog.FileName;

                    break;

                case EnumFileReferenceLocation.Server:
                    EnumFileType eMLGType = EnumFileType.Unknown;
                    switch (this.ImportObject)
                    {
                        case EnumImportObject.Table:
                            eMLGType = EnumFileType.GlobalTable;
                            break;

                        case EnumImportObject.CheckTable:
                            eMLGType = EnumFileType.GlobalCheckTable;
                            break;

                        case EnumImportObject.Graphic:
                            eMLGType = EnumFileType.Global;
                            break;
                    }
                    // OpenFromServer returns a result and a path as a pair, and only an OK result
                    // supplies sFile.
                    var Result = MLDesign.Manager.File.OpenFromServer(eMLGType, false, false);
                    if (Result.Item1 == EnumResult.OK)
                    {
                        sFile = Result.Item2;
                        sFile = CommonIO.GetServerPath(sFile); //サーバー上でパスを取得できなかった場合のバグの対応
                    }

                    break;
            }

            // The picked path is written to the editor and committed as the new path; for the
            // server picker, a result other than OK leaves sFile empty, and that empty value is
            // written too.
            this.bteImportFile.EditValue = sFile;
            this.bteImportFile.UpdateSource(false, false);
        }

        /// <summary>
        /// 未結合列データが提供されるときに呼び出されます
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント情報</param>
        private void grdCtrl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // The group column is unbound, so its values are read from and written to the row
            // found by list index.
            ImportItem oItem = this.grdCtrl.GetRowByListIndex(e.ListSourceRowIndex) as ImportItem;

            if (e.Column == this.colTargetGroup && e.IsGetData)
            {
                if (oItem == null)
                {
                    e.Value = string.Empty;
                    return;
                }

                // Get: the group enum is shown as its display string.
                e.Value = DisplayStringAttributeGraphic.GetEnumDisplayString(typeof(EnumGroup), oItem.TargetGroup);
            }
            else if (e.Column == this.colTargetGroup && e.IsSetData)
            {
                if (oItem == null || !(e.Value is String))
                {
                    return;
                }

                // Set: the chosen display string is mapped back to an EnumGroup and stored on the
                // row.
                oItem.TargetGroup = (EnumGroup)DisplayStringAttributeGraphic.GetEnumValue(typeof(EnumGroup), (String)e.Value);
            }
        }

        /// <summary>
        /// セル内の値が変更されるとすぐに発生するときに呼び出されます
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント情報</param>
        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Returns early when nothing really changed: the same reference, or values equal when
            // compared from either side, which also covers a null on one side.
            if (e.Row == null || !(e.Row is ImportItem) || e.Value == e.OldValue)
            {
                return;
            }
            if (e.OldValue != null && e.OldValue.Equals(e.Value))
            {
                return;
            }
            if (e.Value != null && e.Value.Equals(e.OldValue))
            {
                return;
            }

            // PostEditor writes the value being edited into the row first, so validation sees the
            // new checkbox state or name instead of the old one.
            this.grdView.PostEditor();
            // All rows are revalidated because a rename can affect duplicates elsewhere;
            // RefreshData redraws the warnings.
            this.DoValidateImportList();
            this.grdCtrl.RefreshData();
        }

        /// <summary>
        /// エディタが作成および表示されるときに呼び出されます
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント情報</param>
        private void grdView_ShownEditor(object sender, EditorEventArgs e)
        {
            if (e.Column == null || e.Editor == null)
            {
                return;
            }

            // Only the group column's combo box gets GroupItems as its choices.
            if (e.Column == this.colTargetGroup && e.Editor is ComboBoxEdit)
            {
                (e.Editor as ComboBoxEdit).ItemsSource = this.GroupItems;
                return;
            }
        }

        /// <summary>
        /// インポート処理を実行する
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント情報</param>
        private void ImportTask_DoWork(object sender, DoWorkEventArgs e)
        {
            // Copying the UI thread's cultures to this worker thread makes GetString return the
            // same language as the window.
            Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

            // The argument carries the kind and the same ImportList object the grid is bound to,
            // so row indexes here match ImportList in ImportTask_ProgressChanged.
            ImportTaskArg oArg = e.Argument as ImportTaskArg;
            BackgroundWorker oWorker = sender as BackgroundWorker;

            // ステータスの初期化
            for (Int32 iCount = 0; iCount < oArg.ImportList.Count; iCount++)
            {
                // Cancellation is checked before each row in both passes.
                if (oWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                ImportItem oItem = oArg.ImportList[iCount];
                if (oItem != null)
                {
                    // The first pass blanks every row's status and sends the row index as the
                    // progress value, so ImportTask_ProgressChanged refreshes just that row.
                    oItem.Status = string.Empty;
                    oWorker.ReportProgress(iCount);
                }
            }

            // インポート
            for (Int32 iCount = 0; iCount < oArg.ImportList.Count; iCount++)
            {
                if (oWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                ImportItem oItem = oArg.ImportList[iCount];
                // The second pass handles only selected rows, so unselected rows keep an empty
                // status.
                if (oItem != null && oItem.IsSelect)
                {
                    // The Importing status is shown, followed by a 100 ms pause before the event
                    // is sent.
                    oItem.Status = this.GetString(Const.ResourceKeys.Status.Importing);
                    oWorker.ReportProgress(iCount);                    
                    Thread.Sleep(100);

                    ImportProgressChangedEventArgs oEvent;
                    switch (oArg.ImportObject)
                    {
                        case EnumImportObject.Table:
                            // ImportObject holds the clone made by CreateImportObjectFromSettings;
                            // the kind decides which constructor of ImportProgressChangedEventArgs
                            // wraps it.
                            oEvent = new ImportProgressChangedEventArgs(oItem.ImportObject as Table);
                            break;

                        case EnumImportObject.CheckTable:
                            oEvent = new ImportProgressChangedEventArgs(oItem.ImportObject as CheckTable);
                            break;

                        case EnumImportObject.Graphic:
                            oEvent = new ImportProgressChangedEventArgs(oItem.ImportObject as Graphic);
                            break;

                        default:
                            throw new InvalidOperationException();
                    }
                    // The event travels as UserState to the UI thread, where
                    // ImportTask_ProgressChanged raises ImportProgressChanged; ReportProgress does
                    // not wait for that, so Complete is set here whatever the subscriber reports.
                    oWorker.ReportProgress(iCount, oEvent);              
                    // RunWorkerCompleted later rewrites Status for rows whose ImportResult is not
                    // OK.
                    oItem.Status = this.GetString(Const.ResourceKeys.Status.Complete);
                }
            }
            Thread.Sleep(100);
        }

        /// <summary>
        /// インポートの進捗状況が変化していることを伝えるときに呼び出されます
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント情報</param>
        private void ImportTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage holds a row index, not a percentage, and the matching grid row is
            // refreshed for both passes.
            this.grdCtrl.RefreshRow(this.grdCtrl.GetRowHandleByListIndex(e.ProgressPercentage));
            // Status-only reports carry no UserState and stop after the refresh.
            if (e.UserState == null || !(e.UserState is ImportProgressChangedEventArgs))
            {
                return;
            }
            ImportProgressChangedEventArgs oArg = e.UserState as ImportProgressChangedEventArgs;

            if (this.ImportProgressChanged != null)
            {
                // Subscribers receive the object and may set ImportResult and ErrorMessage on the
                // args to report a failure.
                this.ImportProgressChanged.Invoke(this, oArg);
            }

            // A failure written by the subscriber is copied onto the row at the same index, where
            // RunWorkerCompleted turns it into the row's status.
            if (oArg.ImportResult != EnumResult.OK)
            {
                ImportItem oItem = this.ImportList[e.ProgressPercentage];
                oItem.ImportResult = oArg.ImportResult;
                oItem.ImportError = oArg.ErrorMessage;
            }
        }

        /// <summary>
        /// インポート処理が完了したとき呼び出されます
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント情報</param>
        private void ImportTask_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            String sMessage = string.Empty;
            EnumResult eResult = EnumResult.Error;
            try
            {
                // The worker's outcome: an exception takes precedence over cancellation, and
                // otherwise the run is OK.
                if (e.Error != null)
                {
                    sMessage = e.Error.Message;
                    eResult = EnumResult.Error;
                }
                else if (e.Cancelled)
                {
                    sMessage = this.GetString(Const.ResourceKeys.Status.Cancel);
                    eResult = EnumResult.Cancel;
                }
                else
                {
                    eResult = EnumResult.OK;
                }

                foreach (ImportItem oItem in this.ImportList)
                {
                    if (oItem != null)
                    {
                        // The clone references are dropped from every row once the run ends.
                        oItem.ImportObject = null;

                        if (oItem.IsSelect)
                        {
                            // A row with a failure reported by a subscriber shows that error with
                            // its line breaks removed, so it fits one grid cell.
                            if (oItem.ImportResult != EnumResult.OK && !string.IsNullOrEmpty(oItem.ImportError))
                            {
                                oItem.Status = this.GetString(Const.ResourceKeys.Status.Error, oItem.ImportError.Replace("\r", "").Replace("\n", ""));
                            }

                            // If the whole run failed or was cancelled, that outcome replaces each
                            // selected row's status; e.g. after a cancel, every selected row shows
                            // the cancel text.
                            if (eResult != EnumResult.OK)
                            {
                                if (eResult == EnumResult.Cancel)
                                {
                                    oItem.Status = sMessage;
                                }
                                else
                                {
                                    oItem.Status = this.GetString(Const.ResourceKeys.Status.Error, sMessage.Replace("\r", "").Replace("\n", ""));
                                }
                            }
                        }
                    }
                }

                // A run that finished still counts as an error when any row has a reported
                // failure, and the first such row's message goes into the final warning.
                if (eResult == EnumResult.OK)
                {
                    IEnumerable<ImportItem> oErrorItemList = this.ImportList.Where(oItem => oItem != null && oItem.ImportResult != EnumResult.OK && !string.IsNullOrEmpty(oItem.ImportError));
                    if (oErrorItemList != null && oErrorItemList.Count() > 0)
                    {
                        eResult = EnumResult.Error;
                        sMessage = oErrorItemList.First().ImportError;
                    }
                }
                // After the refresh, existing names are reloaded and rows revalidated, so selected
                // rows whose names were just imported now show the ExistedName warning.
                this.grdCtrl.RefreshData();
                this.SetExistedNameList();
                this.DoValidateImportList();

                switch (eResult)
                {
                    case EnumResult.OK:
                        MessageBoxBase.ShowInformationLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.I_CompleteImport), MessageBoxButton.OK, null, "#AppName#");
                        break;

                    case EnumResult.Cancel:
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_CancelImport), MessageBoxButton.OK, null, "#AppName#");
                        break;

                    default:
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_ErrorImport, sMessage), MessageBoxButton.OK, null, "#AppName#");
                        break;
                }
            }
            finally
            {
                // Re-enables the path editor and cell navigation that ImportCommandExecuted turned
                // off, even if showing a message throws.
                this.bteImportFile.IsEnabled = true;
                this.grdView.NavigationStyle = GridViewNavigationStyle.Cell;
            }
        }

        /// <summary>
        /// すべてを選択するときのイベント
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">ルーティングされたイベント情報</param>
        private void SelectAllCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // With no rows there is nothing to select.
            if (this.ImportList == null || this.ImportList.Count < 1)
            {
                return;
            }

            foreach (ImportItem oItem in this.ImportList)
            {
                if (oItem != null)
                {
                    oItem.IsSelect = true;
                }
            }

            // Newly selected rows need validation, since unselected rows had their messages
            // cleared.
            this.DoValidateImportList();
            this.grdCtrl.RefreshData();
        }

        /// <summary>
        /// すべてを選択するボタンを実行できるか調べる時のイベント
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">ルーティングされたイベント情報</param>
        private void SelectAllCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only after loading, while no import runs, and when there are rows.
            e.CanExecute = false;
            if (!this.IsLoaded)
            {
                return;
            }

            if (this.ImportTask == null || this.ImportTask.IsBusy)
            {
                return;
            }

            if (this.ImportList == null || this.ImportList.Count < 1)
            {
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// すべてを解除するときのイベント
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">ルーティングされたイベント情報</param>
        private void ClearAllCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.ImportList == null || this.ImportList.Count < 1)
            {
                return;
            }

            foreach (ImportItem oItem in this.ImportList)
            {
                if (oItem != null)
                {
                    oItem.IsSelect = false;
                }
            }

            // Clearing the selection also clears every row's name warning through
            // DoValidateImportItem.
            this.DoValidateImportList();
            this.grdCtrl.RefreshData();
        }

        /// <summary>
        /// すべてを解除するボタンを実行できるか調べる時のイベント
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">ルーティングされたイベント情報</param>
        private void ClearAllCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same conditions as Select All: loaded, no import running, and at least one row.
            e.CanExecute = false;
            if (!this.IsLoaded)
            {
                return;
            }

            if (this.ImportTask == null || this.ImportTask.IsBusy)
            {
                return;
            }

            if (this.ImportList == null || this.ImportList.Count < 1)
            {
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// 統合を実行するタスクをを実行するときのイベント
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">ルーティングされたイベント情報</param>
        private void ImportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // ShowMessageBox returns true when a check failed and a message was shown, and
                // then nothing is started.
                if (this.ShowMessageBox())
                {
                    return;
                }

                // The path editor is disabled and navigation switched to whole rows while the
                // worker runs; RunWorkerCompleted restores both.
                this.bteImportFile.IsEnabled = false;
                this.grdView.NavigationStyle = GridViewNavigationStyle.Row;
                foreach (ImportItem oItem in this.ImportList)
                {
                    if (oItem != null)
                    {
                        // Results from the previous run are reset, so only failures from this run
                        // are reported at completion.
                        oItem.ImportError = string.Empty;
                        oItem.ImportResult = EnumResult.OK;
                        oItem.Status = string.Empty;
                    }
                }

                try
                {
                    // The live ImportList is passed to the worker, which reads and writes its
                    // rows.
                    ImportTaskArg oArg = new ImportTaskArg(this.ImportObject, this.ImportList);
                    this.ImportTask.RunWorkerAsync(oArg);
                }
                catch
                {
                    // If starting the worker throws, for instance when RunWorkerAsync is called
                    // while it is still busy, the controls are restored here because
                    // RunWorkerCompleted will not run for this attempt.
                    this.bteImportFile.IsEnabled = true;
                    this.grdView.NavigationStyle = GridViewNavigationStyle.Cell;
                }
            }
            catch (Exception eX)
            {
                // Exceptions from the checks are passed to HandleException and shown with the
                // W_ErrorImport text.
                this.HandleException(eX, false);
                MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_ErrorImport, eX.Message), MessageBoxButton.OK, null, "#AppName#");
            }
        }

        /// <summary>
        /// 統合を実行するボタンを実行できるか調べる時のイベント
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">ルーティングされたイベント情報</param>
        private void ImportCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only after loading, while idle, with a path free of errors, a non-empty path
            // and a valid selection; IsValidImportList uses the row messages from the last
            // validation pass.
            e.CanExecute = false;
            if (!this.IsLoaded)
            {
                return;
            }

            if (this.ImportTask == null || this.ImportTask.IsBusy)
            {
                return;
            }

            if (this.bteImportFile.HasValidationError)
            {
                return;
            }

            if (string.IsNullOrEmpty(this.ImportFilePath))
            {
                return;
            }

            String sMessage;
            ImportItem oInvalidItem;
            if (!this.IsValidImportList(out sMessage, out oInvalidItem))
            {
                return;
            }

            e.CanExecute = true;
        }

        /// <summary>
        /// 閉じるボタンを実行したとき
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">ルーティングされたイベント情報</param>
        private void CloseCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The source is released before DialogResult is set to false and the window closes.
            this.CloseImportSourceFile();
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// 閉じるボタンを実行できるか調べる時のイベント
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">ルーティングされたイベント情報</param>
        private void CloseCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Closing through the command is blocked while the worker runs, in line with
            // OnClosing.
            e.CanExecute = false;
            if (!this.IsLoaded)
            {
                return;
            }

            if (this.ImportTask == null || this.ImportTask.IsBusy)
            {
                return;
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// ヘルプボタンをクリック
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">ルーティングされたイベント情報</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId was chosen by SetResource for the current kind.
                MLDesign.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception eX)
            {
                this.HandleException(eX, true);
            }
        }
        #endregion イベントハンドラー

        #region Nested Type : ImportItem

        /// <summary>
        /// One grid row: a source object's name, the user's target name and group, the selection,
        /// the name-check message, and the status and result of the last run; it also holds the
        /// clone to send while a run is prepared.
        /// </summary>
        private class ImportItem : IDXDataErrorInfo, INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            private Boolean m_bIsSelect;
            public Boolean IsSelect
            {
                get { return this.m_bIsSelect; }
                set
                {
                    // Each setter raises PropertyChanged only when the value actually changes, so
                    // assigning the same value raises nothing.
                    if (value != this.m_bIsSelect)
                    {
                        this.m_bIsSelect = value;
                        this.NotifyPropertyChanged("IsSelect");
                    }
                }
            }

            private String m_sSourceName = string.Empty;
            public String SourceName
            {
                get { return this.m_sSourceName; }
                set
                {
                    if (value != this.m_sSourceName)
                    {
                        this.m_sSourceName = value;
                        this.NotifyPropertyChanged("SourceName");
                    }
                }
            }

            private EnumGroup m_eTargetGroup;
            public EnumGroup TargetGroup
            {
                get { return this.m_eTargetGroup; }
                set
                {
                    if (value != this.m_eTargetGroup)
                    {
                        this.m_eTargetGroup = value;
                        this.NotifyPropertyChanged("TargetGroup");
                    }
                }
            }

            private String m_sTargetName = string.Empty;
            public String TargetName
            {
                get { return this.m_sTargetName; }
                set
                {
                    if (value != this.m_sTargetName)
                    {
                        this.m_sTargetName = value;
                        this.NotifyPropertyChanged("TargetName");
                    }
                }
            }

            private String m_sInvalidNameMessage = string.Empty;
            public String InvalidNameMessage
            {
                get { return this.m_sInvalidNameMessage; }
                set
                {
                    if (value != this.m_sInvalidNameMessage)
                    {
                        this.m_sInvalidNameMessage = value;
                        this.NotifyPropertyChanged("InvalidNameMessage");
                    }
                }
            }

            private String m_sStatus = string.Empty;
            public String Status
            {
                get { return this.m_sStatus; }
                set
                {
                    if (value != this.m_sStatus)
                    {
                        this.m_sStatus = value;
                        this.NotifyPropertyChanged("Status");
                    }
                }
            }

            private EnumResult m_eImportResult;
            public EnumResult ImportResult
            {
                get { return this.m_eImportResult; }
                set
                {
                    if (value != this.m_eImportResult)
                    {
                        this.m_eImportResult = value;
                        this.NotifyPropertyChanged("ImportResult");
                    }
                }
            }

            private String m_sImportError = string.Empty;
            public String ImportError
            {
                get { return this.m_sImportError; }
                set
                {
                    if (value != this.m_sImportError)
                    {
                        this.m_sImportError = value;
                        this.NotifyPropertyChanged("ImportError");
                    }
                }
            }

            /// <summary>
            /// Holds a Table, CheckTable or Graphic matching the current kind; it is set by
            /// CreateImportObjectFromSettings and cleared when a run completes.
            /// </summary>
            private Object m_oImportObject;
            public Object ImportObject
            {
                get { return this.m_oImportObject; }
                set
                {
                    // The comparison is by reference, so assigning a new clone always notifies.
                    if (value != this.m_oImportObject)
                    {
                        this.m_oImportObject = value;
                        this.NotifyPropertyChanged("ImportObject");
                    }
                }
            }

            #region IDXDataErrorInfo メンバ
            void IDXDataErrorInfo.GetPropertyError(string propertyName, ErrorInfo info)
            {
                // Only TargetName can show an error, as a warning carrying InvalidNameMessage; an
                // empty message shows none.
                if (propertyName == "TargetName" && !string.IsNullOrEmpty(this.InvalidNameMessage))
                {
                    this.SetErrorInfo(info, this.InvalidNameMessage, ErrorType.Warning);
                }
            }

            /// <summary>
            /// No row-level error is reported.
            /// </summary>
            void IDXDataErrorInfo.GetError(ErrorInfo info)
            {
            }

            private void SetErrorInfo(ErrorInfo info, String errorText, ErrorType errorType)
            {
                info.ErrorText = errorText;
                info.ErrorType = errorType;
            }
            #endregion IDXDataErrorInfo メンバ

            #region INotifyPropertyChanged メンバ
            protected void NotifyPropertyChanged(String sPropertyName)
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
                }
            }
            #endregion INotifyPropertyChanged メンバ
        }
        #endregion Nested Type : ImportItem

        #region Nested Type : ImportProgressChangedEventArgs

        /// <summary>
        /// 進捗情報の変更通知イベントのデータを保持するクラスです。
        /// </summary>
        public class ImportProgressChangedEventArgs : RoutedEventArgs
        {
            /// <summary>
            /// ImportProgressChangedEventArgs クラスの新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="ImportTable">インポートされたテーブル</param>
            public ImportProgressChangedEventArgs(Table ImportTable)
            {
                // Every constructor starts with OK and an empty message; a subscriber to
                // ImportProgressChanged changes them to report a failure.
                this.ImportItem = ImportTable;
                this.ImportResult = EnumResult.OK;
                this.ErrorMessage = string.Empty;
            }

            /// <summary>
            /// ImportProgressChangedEventArgs クラスの新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="ImportCheckTable">インポートされたチェックテーブル</param>
            public ImportProgressChangedEventArgs(CheckTable ImportCheckTable)
            {
                this.ImportItem = ImportCheckTable;
                this.ImportResult = EnumResult.OK;
                this.ErrorMessage = string.Empty;
            }

            /// <summary>
            /// ImportProgressChangedEventArgs クラスの新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="ImportGraphic">インポートされたリソース</param>
            public ImportProgressChangedEventArgs(Graphic ImportGraphic)
            {
                this.ImportItem = ImportGraphic;
                this.ImportResult = EnumResult.OK;
                this.ErrorMessage = string.Empty;
            }

            /// <summary>
            /// 進捗情報の変更通知デリゲートの第一引数に渡す値
            /// </summary>
            public object ImportItem { get; set; }

            /// <summary>
            /// 実行結果
            /// </summary>
            public EnumResult ImportResult { get; set; }

            /// <summary>
            /// エラーメッセージ
            /// </summary>
            public String ErrorMessage { get; set; }
        }
        #endregion Nested Type : ImportProgressChangedEventArgs

        #region Nested Type : ImportTaskArg

        /// <summary>
        /// The bundle handed to RunWorkerAsync: the kind plus the row list the worker walks and
        /// updates.
        /// </summary>
        private class ImportTaskArg
        {
            public ImportTaskArg(EnumImportObject ImportObject, IList<ImportItem> ImportList)
            {
                this.ImportObject = ImportObject;
                this.ImportList = ImportList;
            }

            /// <summary>
            /// 統合するオブジェクト
            /// </summary>
            public EnumImportObject ImportObject { get; set; }

            /// <summary>
            /// 統合する一覧
            /// </summary>
            public IList<ImportItem> ImportList { get; set; }
        }
        #endregion Nested Type : ImportTaskArg
    }
}
