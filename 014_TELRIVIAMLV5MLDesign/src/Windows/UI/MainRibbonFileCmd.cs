/*
 * Builds the application and file commands for the ribbon and exposes each one as a WPF dependency
 * property. Each command pairs an execute handler with a can-execute check. The constructor runs
 * the two initializers, which create every RibbonCommand and add it to the inherited Commands
 * collection, and then subscribes to the Created, Opened and Closed events of Manager.File. Those
 * event handlers set IsFileOpened. Its change callback passes IsFileIsOpenedProperty to
 * UpdateCommands, the same property that the Save and Save As commands are constructed with. Most
 * execute handlers call Manager.Window.SaveWindowDesign and then delegate to Manager.File, and the
 * open handlers choose a local or server route from the file reference location. The save, server,
 * publish and backup checks look at edition, license, file format version and open state, and some
 * of them also change tooltips or the enabled state of buttons on the main window.
 */
using System.Windows;
using DevExpress.Xpf.Ribbon;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;
using System.Threading.Tasks;

namespace TELRIVIA.MLV5.MLDesign.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    using App = TELRIVIA.MLV5.Common.App;
    using MLFileManager = TELRIVIA.MLV5.Common.MLFileManager;
    using CommonFile = TELRIVIA.MLV5.Common.File;

    /// <summary>
    /// The static DependencyProperty fields at the end of the class are initialized before the
    /// first instance is constructed, so the property getters and setters used by the constructor
    /// already have registered keys.
    /// </summary>
    public class MainRibbonFileCmd : MainCmdBase
    {
        //1234567890123456789012345678901234567890123456789012345678901234567890123456789
        //        10        20        30        40        50        60        70        80

        /// <summary>初期化</summary>
        private void MainCmdAppInitialize()
        {
            //オプションコマンド
            AppEditOptionCommand = new RibbonCommand(AppEditOptionExecute, CanAlways);
            // Each App command is added to Commands right after it is created. All seven App
            // commands use CanAlways, so none of them depends on whether a file is open.
            this.Commands.Add(AppEditOptionCommand);

            //ヘルプコマンド
            AppShowHelpCommand = new RibbonCommand(AppShowHelpExecute, CanAlways);
            this.Commands.Add(AppShowHelpCommand);

            //環境情報コマンド
            AppShowEnvCommand = new RibbonCommand(AppShowEnvExecute, CanAlways);
            this.Commands.Add(AppShowEnvCommand);

            //ファイル検索コマンド
            AppShowFileSearchCommand = new RibbonCommand(AppShowFileSearchExecute, CanAlways);
            this.Commands.Add(AppShowFileSearchCommand);

            //バージョン情報コマンド
            AppShowVersionCommand = new RibbonCommand(AppShowVersionExecute, CanAlways);
            this.Commands.Add(AppShowVersionCommand);

            //ダウンロードサイトの表示コマンド
            AppShowDownloadSiteCommand = new RibbonCommand(AppShowDownloadSiteExecute, CanAlways);
            this.Commands.Add(AppShowDownloadSiteCommand);

            //終了コマンド
            AppExitCommand = new RibbonCommand(AppExitExecute, CanAlways);
            this.Commands.Add(AppExitCommand);
        }

        /// <summary>オプション設定コマンド</summary>
        public RibbonCommand AppEditOptionCommand
        {
            // The property was registered without metadata, so this getter returns null until
            // MainCmdAppInitialize assigns the command. The same holds for every command property
            // below before its initializer runs.
            get { return (RibbonCommand)GetValue(AppEditOptionCommandProperty); }
            set { SetValue(AppEditOptionCommandProperty, value); }
        }

        /// <summary>ヘルプコマンド</summary>
        public RibbonCommand AppShowHelpCommand
        {
            get { return (RibbonCommand)GetValue(AppShowHelpCommandProperty); }
            set { SetValue(AppShowHelpCommandProperty, value); }
        }

        /// <summary>環境情報表示コマンド</summary>
        public RibbonCommand AppShowEnvCommand
        {
            get { return (RibbonCommand)GetValue(AppShowEnvCommandProperty); }
            set { SetValue(AppShowEnvCommandProperty, value); }
        }

        /// <summary>ファイル検索ダイアログ表示コマンド</summary>
        public RibbonCommand AppShowFileSearchCommand
        {
            get { return (RibbonCommand)GetValue(AppShowFileSearchCommandProperty); }
            set { SetValue(AppShowFileSearchCommandProperty, value); }
        }

        /// <summary>バージョン表示コマンド</summary>
        public RibbonCommand AppShowVersionCommand
        {
            get { return (RibbonCommand)GetValue(AppShowVersionCommandProperty); }
            set { SetValue(AppShowVersionCommandProperty, value); }
        }

        /// <summary>ダウンロードサイトの表示コマンド</summary>
        public RibbonCommand AppShowDownloadSiteCommand
        {
            get { return (RibbonCommand)GetValue(AppShowDownloadSiteCommandProperty); }
            set { SetValue(AppShowDownloadSiteCommandProperty, value); }
        }

        /// <summary>アプリケーション終了コマンド</summary>
        public RibbonCommand AppExitCommand
        {
            get { return (RibbonCommand)GetValue(AppExitCommandProperty); }
            set { SetValue(AppExitCommandProperty, value); }
        }

        /// <summary>オプション設定コマンド実行時</summary>
        public void AppEditOptionExecute(object oParameter)
        {
            // Passes straight through to Manager.App and ignores the command parameter, as do the
            // other App handlers.
            Manager.App.EditOption();
        }

        /// <summary>ヘルプコマンド実行時</summary>
        public void AppShowHelpExecute(object oParameter)
        {
            Manager.App.ShowHelp();
        }

        /// <summary>環境情報表示コマンド実行時</summary>
        public void AppShowEnvExecute(object oParameter)
        {
            Manager.App.ShowEnvironment();
        }

        /// <summary>ファイル検索ダイアログ表示コマンド実行時</summary>
        public void AppShowFileSearchExecute(object oParameter)
        {
            // Passes five true flags followed by three false ones. What each position means is
            // defined by ShowFileSearch.
            Manager.App.ShowFileSearch(true, true, true, true, true, false, false, false);
        }

        /// <summary>バージョン表示コマンド実行時</summary>
        public void AppShowVersionExecute(object oParameter)
        {
            Manager.App.ShowVersion();
        }

        /// <summary>ダウンロードサイトの表示コマンド実行時</summary>
        public void AppShowDownloadSiteExecute(object oParameter)
        {
            // Hands the URL string to Process.Start, which on .NET Framework opens it through the
            // shell. Nothing here catches an exception, so a failed start propagates to whoever
            // invoked the command.
            System.Diagnostics.Process.Start(Manager.App.DownloadSiteURL);
        }

        /// <summary>アプリケーション終了コマンド実行時</summary>
        public void AppExitExecute(object oParameter)
        {
            // Unlike the file create, open and close handlers, exit does not call SaveWindowDesign
            // first.
            Manager.App.Exit();
        }

        //1234567890123456789012345678901234567890123456789012345678901234567890123456789
        //        10        20        30        40        50        60        70        80

        /// <summary>初期化</summary>
        private void MainCmdFileInitialize()
        {
            //新規作成コマンド
            FileCreateCommand = new RibbonCommand(FileCreateLayoutExecute, CanAlways);
            // FileCreateCommand and FileCreateLayoutCommand are both built on
            // FileCreateLayoutExecute, so either one creates a layout file.
            this.Commands.Add(FileCreateCommand);

            //新規レイアウトファイル作成コマンド
            FileCreateLayoutCommand = new RibbonCommand(FileCreateLayoutExecute, CanAlways);
            this.Commands.Add(FileCreateLayoutCommand);

            //演習用レイアウトファイル作成コマンド
            FileCreateLayoutFromSampleCommand = new RibbonCommand(FileCreateLayoutFromSampleExecute, CanAlways);
            this.Commands.Add(FileCreateLayoutFromSampleCommand);

            //新規帳票ファイル作成コマンド
            FileCreateHeadTailCommand = new RibbonCommand(FileCreateHeadTailExecute, CanAlways);
            this.Commands.Add(FileCreateHeadTailCommand);

            //新規ＤＢ連携定義ファイル作成コマンド
            FileCreateGlobalCommand = new RibbonCommand(FileCreateGlobalExecute, CanAlways);
            this.Commands.Add(FileCreateGlobalCommand);

            //新規ＤＢ連動表定義ファイル作成コマンド
            FileCreateTableCommand = new RibbonCommand(FileCreateTableExecute, CanAlways);
            this.Commands.Add(FileCreateTableCommand);

            //新規チェック帳票ＤＢ連動表定義ファイル作成コマンド
            FileCreateCheckTableCommand = new RibbonCommand(FileCreateCheckTableExecute, CanAlways);
            this.Commands.Add(FileCreateCheckTableCommand);

            //ファイルを開くコマンド
            FileOpenCommand = new RibbonCommand(FileOpenExecute, CanAlways);
            this.Commands.Add(FileOpenCommand);

            //レイアウトファイルを開くコマンド
            FileOpenLayoutCommand = new RibbonCommand(FileOpenLayoutExecute, CanAlways);
            this.Commands.Add(FileOpenLayoutCommand);

            //帳票ファイルを開くコマンド
            FileOpenHeadTailCommand = new RibbonCommand(FileOpenHeadTailExecute, CanAlways);
            this.Commands.Add(FileOpenHeadTailCommand);

            //定義ファイルを開くコマンド
            FileOpenGlobalCommand = new RibbonCommand(FileOpenGlobalExecute, CanAlways);
            this.Commands.Add(FileOpenGlobalCommand);

            //ＤＢ連動表定義ファイルを開くコマンド
            FileOpenTableCommand = new RibbonCommand(FileOpenGlobalTableExecute, CanAlways);
            // The table and check-table open commands use handlers named
            // FileOpenGlobalTableExecute and FileOpenGlobalCheckTableExecute, which differ from
            // the pattern of the command names.
            this.Commands.Add(FileOpenTableCommand);

            //チェック帳票ＤＢ連動表定義ファイルを開くコマンド
            FileOpenCheckTableCommand = new RibbonCommand(FileOpenGlobalCheckTableExecute, CanAlways);
            this.Commands.Add(FileOpenCheckTableCommand);

            //ファイルを最近使ったファイルから開くコマンド
            FileOpenRecentCommand = new RibbonCommand(FileOpenRecentExecute, FileOpenRecentCanExecute);
            // This is the only open command with its own enablement check: it stays disabled while
            // the recent-file list is empty.
            this.Commands.Add(FileOpenRecentCommand);

            //ファイルを保存コマンド
            FileSaveCommand = new RibbonCommand(FileSaveExecute, FileSaveCanExecute, IsFileIsOpenedProperty);
            // Save and Save As receive IsFileIsOpenedProperty as a third argument. That is the
            // property that IsFileIsOpenedPropertyChanged passes to UpdateCommands when the open
            // state flips.
            this.Commands.Add(FileSaveCommand);
            
            //ファイルを名前を付けて保存コマンド
            FileSaveAsCommand = new RibbonCommand(FileSaveAsExecute, FileSaveAsCanExecute, IsFileIsOpenedProperty);
            this.Commands.Add(FileSaveAsCommand);

            //ファイル情報コマンド
            FileShowInfoCommand = new RibbonCommand(FileShowInfoExecute, IsFileIsOpened);
            // Info and Close use the IsFileIsOpened method directly as their check and are not
            // given the property the way Save and Save As are.
            this.Commands.Add(FileShowInfoCommand);

            //ファイルを閉じるコマンド
            FileCloseCommand = new RibbonCommand(FileCloseExecute, IsFileIsOpened);
            this.Commands.Add(FileCloseCommand);

            // サーバーファイルを開くコマンド
            FileOpenFromSasCommand = new RibbonCommand(FileOpenFromSasExecuted, FileOpenFromSasCanExecute);
            // The server open and server settings commands use checks that always return true.
            // Server save, publish and restore have real conditions, shown further down.
            this.Commands.Add(FileOpenFromSasCommand);

            // サーバーファイルとして保存するコマンド
            FileSaveToSasCommand = new RibbonCommand(FileSaveToSasExecuted, FileSaveToSasCanExecute);
            this.Commands.Add(FileSaveToSasCommand);

            // サーバー設定を変更するコマンド
            FileOpenSasSettingsCommand = new RibbonCommand(FileOpenSasSettingsExecuted, FileOpenSasSettingsCanExecute);
            this.Commands.Add(FileOpenSasSettingsCommand);

            // 社内共有フォルダに公開コマンド
            FilePublishToPublicFolderCommand = new RibbonCommand(FilePublishToPublicFolderExecuted, FilePublishToPublicFolderCanExecute);
            this.Commands.Add(FilePublishToPublicFolderCommand);

            // バックアップファイルから復元コマンド
            FileRestoreBackupCommand = new RibbonCommand(FileRestoreFromBackupExecuted, FileRestoreFromBackupCanExecute);
            this.Commands.Add(FileRestoreBackupCommand);
        }

        /// <summary>新規ファイル作成コマンド</summary>
        public RibbonCommand FileCreateCommand
        {
            // Like the App command properties, these file command properties only wrap GetValue
            // and SetValue on their registered keys, and they hold null until
            // MainCmdFileInitialize runs.
            get { return (RibbonCommand)GetValue(FileCreateCommandProperty); }
            set { SetValue(FileCreateCommandProperty, value); }
        }

        /// <summary>新規レイアウトファイル作成コマンド</summary>
        public RibbonCommand FileCreateLayoutCommand
        {
            get { return (RibbonCommand)GetValue(FileCreateLayoutCommandProperty); }
            set { SetValue(FileCreateLayoutCommandProperty, value); }
        }

        /// <summary>演習用レイアウトファイル作成コマンド</summary>
        public RibbonCommand FileCreateLayoutFromSampleCommand
        {
            get { return (RibbonCommand)GetValue(FileCreateLayoutFromSampleCommandProperty); }
            set { SetValue(FileCreateLayoutFromSampleCommandProperty, value); }
        }

        /// <summary>新規帳票ファイル作成コマンド</summary>
        public RibbonCommand FileCreateHeadTailCommand
        {
            get { return (RibbonCommand)GetValue(FileCreateHeadTailCommandProperty); }
            set { SetValue(FileCreateHeadTailCommandProperty, value); }
        }

        /// <summary>新規ＤＢ連携定義ファイル作成コマンド</summary>
        public RibbonCommand FileCreateGlobalCommand
        {
            get { return (RibbonCommand)GetValue(FileCreateGlobalCommandProperty); }
            set { SetValue(FileCreateGlobalCommandProperty, value); }
        }

        /// <summary>新規ＤＢ連動表定義ファイル作成コマンド</summary>
        public RibbonCommand FileCreateTableCommand
        {
            get { return (RibbonCommand)GetValue(FileCreateTableCommandProperty); }
            set { SetValue(FileCreateTableCommandProperty, value); }
        }

        /// <summary>新規チェック帳票ＤＢ連動表定義ファイル作成コマンド</summary>
        public RibbonCommand FileCreateCheckTableCommand
        {
            get { return (RibbonCommand)GetValue(FileCreateCheckTableCommandProperty); }
            set { SetValue(FileCreateCheckTableCommandProperty, value); }
        }

        /// <summary>ファイルを開くコマンド</summary>
        public RibbonCommand FileOpenCommand
        {
            get { return (RibbonCommand)GetValue(FileOpenCommandProperty); }
            set { SetValue(FileOpenCommandProperty, value); }
        }

        /// <summary>レイアウトファイルを開くコマンド</summary>
        public RibbonCommand FileOpenLayoutCommand
        {
            get { return (RibbonCommand)GetValue(FileOpenLayoutCommandProperty); }
            set { SetValue(FileOpenLayoutCommandProperty, value); }
        }

        /// <summary>帳票ファイルを開くコマンド</summary>
        public RibbonCommand FileOpenHeadTailCommand
        {
            get { return (RibbonCommand)GetValue(FileOpenHeadTailCommandProperty); }
            set { SetValue(FileOpenHeadTailCommandProperty, value); }
        }

        /// <summary>定義ファイルを開くコマンド</summary>
        public RibbonCommand FileOpenGlobalCommand
        {
            get { return (RibbonCommand)GetValue(FileOpenGlobalCommandProperty); }
            set { SetValue(FileOpenGlobalCommandProperty, value); }
        }

        /// <summary>ＤＢ連動表定義ファイルを開くコマンド</summary>
        public RibbonCommand FileOpenTableCommand
        {
            get { return (RibbonCommand)GetValue(FileOpenTableCommandProperty); }
            set { SetValue(FileOpenTableCommandProperty, value); }
        }

        /// <summary>チェック帳票ＤＢ連動表定義ファイルを開くコマンド</summary>
        public RibbonCommand FileOpenCheckTableCommand
        {
            get { return (RibbonCommand)GetValue(FileOpenCheckTableCommandProperty); }
            set { SetValue(FileOpenCheckTableCommandProperty, value); }
        }

        /// <summary>最近使用したファイルを開くコマンド</summary>
        public RibbonCommand FileOpenRecentCommand
        {
            get { return (RibbonCommand)GetValue(FileOpenRecentCommandProperty); }
            set { SetValue(FileOpenRecentCommandProperty, value); }
        }

        /// <summary>「ファイルを保存」コマンド</summary>
        public RibbonCommand FileSaveCommand
        {
            get { return (RibbonCommand)GetValue(FileSaveCommandProperty); }
            set { SetValue(FileSaveCommandProperty, value); }
        }

        /// <summary>「ファイルを名前を付けて保存」コマンド</summary>
        public RibbonCommand FileSaveAsCommand
        {
            get { return (RibbonCommand)GetValue(FileSaveAsCommandProperty); }
            set { SetValue(FileSaveAsCommandProperty, value); }
        }

        /// <summary>「ファイル情報を開く」コマンド</summary>
        public RibbonCommand FileShowInfoCommand
        {
            get { return (RibbonCommand)GetValue(FileShowInfoCommandProperty); }
            set { SetValue(FileShowInfoCommandProperty, value); }
        }

        /// <summary>「ファイルを閉じる」コマンド</summary>
        public RibbonCommand FileCloseCommand
        {
            get { return (RibbonCommand)GetValue(FileCloseCommandProperty); }
            set { SetValue(FileCloseCommandProperty, value); }
        }

        /// <summary>サーバーファイルを開く</summary>
        public RibbonCommand FileOpenFromSasCommand
        {
            get { return (RibbonCommand)GetValue(FileOpenFromSasCommandProperty); }
            set { SetValue(FileOpenFromSasCommandProperty, value); }
        }

        /// <summary>サーバーファイルとして保存</summary>
        public RibbonCommand FileSaveToSasCommand
        {
            get { return (RibbonCommand)GetValue(FileSaveToSasCommandProperty); }
            set { SetValue(FileSaveToSasCommandProperty, value); }
        }

        /// <summary>サーバー設定を変更するコマンド</summary>
        public RibbonCommand FileOpenSasSettingsCommand
        {
            get { return (RibbonCommand)GetValue(FileOpenSasSettingsCommandProperty); }
            set { SetValue(FileOpenSasSettingsCommandProperty, value); }
        }

        /// <summary>社内共有フォルダに公開コマンド</summary>
        public RibbonCommand FilePublishToPublicFolderCommand
        {
            get { return (RibbonCommand)GetValue(FilePublishToPublicFolderCommandProperty); }
            set { SetValue(FilePublishToPublicFolderCommandProperty, value); }
        }

        /// <summary>バックアップファイルから復元コマンド</summary>
        public RibbonCommand FileRestoreBackupCommand
        {
            get { return (RibbonCommand)GetValue(FileRestoreBackupCommandProperty); }
            set { SetValue(FileRestoreBackupCommandProperty, value); }
        }

        //-------------------------------------------------------------------------------

        /// <summary>新規レイアウトファイル作成コマンド実行時</summary>
        public void FileCreateLayoutExecute(object oParameter)
        {
            // SaveWindowDesign is called before every create, open and close handler in this class
            // delegates to Manager.File, so it always runs while the previous file is still
            // loaded.
            Manager.Window.SaveWindowDesign();
            // The false flag is passed as given. FileCreateLayoutFromSampleExecute instead calls
            // CreateLayoutFromSample with null.
            Manager.File.CreateLayout(false);
        }

        /// <summary>演習用レイアウトファイル作成コマンド実行時</summary>
        public void FileCreateLayoutFromSampleExecute(object oParameter)
        {
            Manager.Window.SaveWindowDesign();
            // Null is passed as the argument, and the sample is chosen inside
            // CreateLayoutFromSample.
            Manager.File.CreateLayoutFromSample(null);
        }

        /// <summary>新規帳票ファイル作成コマンド実行時</summary>
        public void FileCreateHeadTailExecute(object oParameter)
        {
            Manager.Window.SaveWindowDesign();
            // Each create handler here maps to one Manager.File create method; only the layout
            // create takes an argument.
            Manager.File.CreateHeadTail();
        }

        /// <summary>新規ＤＢ連携定義ファイル作成コマンド実行時</summary>
        public void FileCreateGlobalExecute(object oParameter)
        {
            Manager.Window.SaveWindowDesign();
            Manager.File.CreateGlobal();
        }

        /// <summary>新規ＤＢ連動表定義ファイル作成コマンド実行時</summary>
        public void FileCreateTableExecute(object oParameter)
        {
            Manager.Window.SaveWindowDesign();
            Manager.File.CreateGlobalTable();
        }

        /// <summary>新規チェック帳票ＤＢ連動表定義ファイル作成コマンド実行時</summary>
        public void FileCreateCheckTableExecute(object oParameter)
        {
            Manager.Window.SaveWindowDesign();
            Manager.File.CreateGlobalCheckTable();
        }

        /// <summary>自動でファイルを開くコマンド実行時</summary>
        public void FileOpenExecute(object oParameter)
        {
            // The location is only an out value filled by GetFileReferenceLocation. It is read
            // before the window design is saved.
            App.EnumFileReferenceLocation oFileOpenLocation;
            Manager.File.GetFileReferenceLocation(out oFileOpenLocation);

            // SaveWindowDesign runs whatever the location is. If the location is neither Local nor
            // Server, the design is saved but no file is opened, because neither branch below
            // matches.
            Manager.Window.SaveWindowDesign();
            if (oFileOpenLocation == App.EnumFileReferenceLocation.Local)
            {
                // A local open passes the location through to Open with false as the first flag.
                Manager.File.Open(false, oFileOpenLocation);
            }
            else if (oFileOpenLocation == App.EnumFileReferenceLocation.Server)
            {
                // A server open uses EnumFileType.Unknown here. The typed handlers below pass
                // their own type instead, for example Layout or HeadTail.
                Manager.File.OpenFromSas(EnumFileType.Unknown);
            }
        }

        /// <summary>レイアウトファイルを開くコマンド実行時</summary>
        public void FileOpenLayoutExecute(object oParameter)
        {
            // Uses the same location branching as FileOpenExecute, but the local branch calls the
            // layout-specific OpenLayout.
            App.EnumFileReferenceLocation oFileOpenLocation;
            Manager.File.GetFileReferenceLocation(out oFileOpenLocation);

            Manager.Window.SaveWindowDesign();
            if (oFileOpenLocation == App.EnumFileReferenceLocation.Local)
            {
                Manager.File.OpenLayout();
            }
            else if (oFileOpenLocation == App.EnumFileReferenceLocation.Server)
            {
                Manager.File.OpenFromSas(EnumFileType.Layout);
            }
        }

        /// <summary>帳票ファイルを開くコマンド実行時</summary>
        public void FileOpenHeadTailExecute(object oParameter)
        {
            // Uses the same branching again; a server open passes EnumFileType.HeadTail.
            App.EnumFileReferenceLocation oFileOpenLocation;
            Manager.File.GetFileReferenceLocation(out oFileOpenLocation);

            Manager.Window.SaveWindowDesign();
            if (oFileOpenLocation == App.EnumFileReferenceLocation.Local)
            {
                Manager.File.OpenHeadTail();
            }
            else if (oFileOpenLocation == App.EnumFileReferenceLocation.Server)
            {
                Manager.File.OpenFromSas(EnumFileType.HeadTail);
            }
        }

        /// <summary>定義ファイルを開くコマンド実行時</summary>
        public void FileOpenGlobalExecute(object oParameter)
        {
            // Local opens go to OpenGlobal, and server opens pass EnumFileType.Global.
            App.EnumFileReferenceLocation oFileOpenLocation;
            Manager.File.GetFileReferenceLocation(out oFileOpenLocation);

            Manager.Window.SaveWindowDesign();
            if (oFileOpenLocation == App.EnumFileReferenceLocation.Local)
            {
                Manager.File.OpenGlobal();
            }
            else if (oFileOpenLocation == App.EnumFileReferenceLocation.Server)
            {
                Manager.File.OpenFromSas(EnumFileType.Global);
            }
        }

        /// <summary>ＤＢ連動表定義ファイルを開くコマンド実行時</summary>
        public void FileOpenGlobalTableExecute(object oParameter)
        {
            // Local opens go to OpenGlobalTable, and server opens pass EnumFileType.GlobalTable.
            App.EnumFileReferenceLocation oFileOpenLocation;
            Manager.File.GetFileReferenceLocation(out oFileOpenLocation);

            Manager.Window.SaveWindowDesign();
            if (oFileOpenLocation == App.EnumFileReferenceLocation.Local)
            {
                Manager.File.OpenGlobalTable();
            }
            else if (oFileOpenLocation == App.EnumFileReferenceLocation.Server)
            {
                Manager.File.OpenFromSas(EnumFileType.GlobalTable);
            }
        }

        /// <summary>チェック帳票ＤＢ連動表定義ファイルを開くコマンド実行時</summary>
        public void FileOpenGlobalCheckTableExecute(object oParameter)
        {
            // Local opens go to OpenGlobalCheckTable, and server opens pass
            // EnumFileType.GlobalCheckTable.
            App.EnumFileReferenceLocation oFileOpenLocation;
            Manager.File.GetFileReferenceLocation(out oFileOpenLocation);

            Manager.Window.SaveWindowDesign();
            if (oFileOpenLocation == App.EnumFileReferenceLocation.Local)
            {
                Manager.File.OpenGlobalCheckTable();
            }
            else if (oFileOpenLocation == App.EnumFileReferenceLocation.Server)
            {
                Manager.File.OpenFromSas(EnumFileType.GlobalCheckTable);
            }
        }

        /// <summary>最近使用したファイルを開くコマンドが可能か返す</summary>
        public bool FileOpenRecentCanExecute()
        {
            // With an empty list Count is 0 and the command is disabled; one or more recent files
            // enables it.
            if (Manager.File.GetRecentFiles().Count > 0)
                return true;
            else
                return false;
        }
        
        /// <summary>最近使用したファイルを開くコマンド実行時</summary>
        public void FileOpenRecentExecute(object oParameter)
        {
            // The parameter carries the file path and is cast to string. A null parameter does
            // nothing at all, not even SaveWindowDesign, and a parameter that is not a string
            // would throw at the cast.
            if (oParameter != null)
            {
                Manager.Window.SaveWindowDesign();
                Manager.File.Open((string)oParameter);
            }
        }

        /// <summary>「ファイルを保存」コマンドが可能か返す</summary>
        public bool FileSaveCanExecute()
        {
            // When no file is open the check returns early. It first clears ShowOnDisabled on the
            // Save button so that no tooltip shows while the button is disabled.
            if (!IsFileIsOpened())
            {
                //ファイル非オープンの場合は常にツールチップは表示しない。
                ToolTipService.SetShowOnDisabled(Manager.Window.Main.dxbbtnFileSave, false);
                return false;
            }

            // The try covers the license check, the public-folder check and both tooltip updates.
            // If any of them throws, the catch falls through to return true, so the command ends
            // up enabled.
            try
            {
                //マルチログインの完全版認証で社内共有フォルダにあるファイルを開いていたら、
                //保存できない旨のツールチップを表示。
                if (Manager.App.LicenseAuthenticationSettings.License
                    == App.Data.LicenseAuthenticationType.Online
                    && MLFileManager.CommonIO.IsItemInPublicFolder(Manager.File.FilePath))
                {
                    // Save is blocked only when both hold: the license type is Online and the
                    // current FilePath lies in the public folder. The disabled button then shows
                    // its explanatory tooltip.
                    ToolTipService.SetShowOnDisabled(Manager.Window.Main.dxbbtnFileSave, true);
                    // The tooltip text comes from the main window, and it is set on the same
                    // button whose ShowOnDisabled was just turned on.
                    ToolTipService.SetToolTip(Manager.Window.Main.dxbbtnFileSave, Manager.Window.Main.GetCannotUseSaveTooltipString());
                    return false;
                }

                //ツールチップのみ初期化して返す
                ToolTipService.SetShowOnDisabled(Manager.Window.Main.dxbbtnFileSave, false);
                // In the allowed case both tooltip settings are reset, so a message left from an
                // earlier blocked state is removed.
                ToolTipService.SetToolTip(Manager.Window.Main.dxbbtnFileSave, null);
            }
            catch
            {
                // 例えば管理者パス入力中などである可能性がある
            }

            // Reached after a successful check, or after any exception in the try block.
            return true;
        }

        /// <summary>「ファイルを保存」コマンド実行時</summary>
        public void FileSaveExecute(object oParameter)
        {
            // バックアップファイルが開かれている
            if (Manager.File.BackupFileStateManager != null && Manager.File.BackupFileStateManager.IsOpened)
            {
                // A backup opened through BackupFileStateManager takes priority over the server
                // and local cases. Save then starts the restore instead of a normal save. Because
                // RestoreFromBackupAsync is async void, this handler returns before the restore
                // finishes.
                RestoreFromBackupAsync();
                return;
            }

            // サーバーファイルを開いている
            if (Manager.File.IsSavedOnServer)
            {
                // A file that lives on the server is overwritten there with false as the flag.
                // RestoreFromBackupAsync passes true for the same call.
                Manager.File.OverwriteServerFile(false);
                return;
            }

            // This is the local save for every other case. Both flags are false, whereas the
            // restore path passes true as the second one.
            Manager.File.Save(false, false);
        }

        /// <summary>「ファイルを名前を付けて保存」コマンドが可能か返す</summary>
        public bool FileSaveAsCanExecute()
        {
            // The edition is checked before the open state, so Save As stays disabled in the trial
            // edition even while a file is open.
            if (Manager.App.IsTrialEdition)
            {
                // トライアル版ではユーザーが名前を付けて保存はできない
                return false;
            }

            return Manager.File.IsOpened;
        }

        /// <summary>「ファイルを名前を付けて保存」コマンド実行時</summary>
        public void FileSaveAsExecute(object oParameter)
        {
            // SaveAsNew is called without reading the command parameter.
            Manager.File.SaveAsNew();
        }

        /// <summary>ファイル情報表示コマンド実行時</summary>
        public void FileShowInfoExecute(object oParameter)
        {
            Manager.File.ShowInfo();
        }

        /// <summary>ファイルを閉じるコマンド実行時</summary>
        public void FileCloseExecute(object oParameter)
        {
            // Close first resets the end-of-support printer flag and the previous test print
            // parameters, then saves the window design, and only then closes the file.
            Manager.App.TemporaryEnableEndOfSupportPrinter = false;
            Manager.Print.ResetPreviousTestPrintParam();
            Manager.Window.SaveWindowDesign();
            Manager.File.Close();
        }

        /// <summary>「サーバーファイルを開く」コマンドが可能か返す</summary>
        public bool FileOpenFromSasCanExecute()
        {
            // Always true, so opening from the server does not depend on an open file or on the
            // edition.
            return true;
        }

        /// <summary>「サーバーファイルを開く」コマンド実行時</summary>
        public void FileOpenFromSasExecuted(object oParameter)
        {
            Manager.File.OpenFromSas(EnumFileType.Unknown);
        }

        /// <summary>「サーバーファイルとして保存」コマンドが可能か返す</summary>
        public bool FileSaveToSasCanExecute()
        {
            // Saving to the server checks the edition first, then whether a file is open, then
            // its file format.
            if (Manager.App.IsTrialEdition)
            {
                // トライアル版では共有ファイルは使用できない
                return false;
            }

            // The version of a file can only be read while one is open.
            if (!Manager.File.IsOpened)
            {
                return false;
            }

            // Any result other than true disables the command. The values 1 and MLV6 are the same
            // pair used by the publish and backup checks.
            if (Manager.File.IsMLFileVersionAtLeast(1, App.EnumMLFileFormat.MLV6) != true)
            {
                // 形式が最新ではない場合、共有フォルダ関連の機能は使用できない
                return false;
            }

            return Manager.File.IsOpened;
        }

        /// <summary>「サーバーファイルとして保存」コマンド実行時</summary>
        public void FileSaveToSasExecuted(object oParameter)
        {
            // SaveToSas takes no arguments, and the file it saves is whatever Manager.File
            // currently holds.
            Manager.File.SaveToSas();
        }

        /// <summary>「サーバー設定を変更する」コマンドが可能か返す</summary>
        public bool FileOpenSasSettingsCanExecute()
        {
            // Always true, like the server open check above.
            return true;
        }

        /// <summary>「サーバー設定を変更する」コマンド実行時</summary>
        public void FileOpenSasSettingsExecuted(object oParameter)
        {
            Manager.File.OpenSasSettings();
        }

        /// <summary>「社内共有フォルダに公開」コマンドが可能か返す</summary>
        public bool FilePublishToPublicFolderCanExecute()
        {
            // With no file open, this returns before the button's enabled state is touched, so the
            // publish button keeps whatever state an earlier evaluation left on it.
            if (!Manager.File.IsOpened)
            {
                // ファイルが開かれていない
                return false;
            }

            // The version check runs before the license checks, so an older format disables the
            // button through SetUIComponentDisabled whatever the license is.
            if (Manager.File.IsMLFileVersionAtLeast(1, App.EnumMLFileFormat.MLV6) != true)
            {
                // The same version pair is given to SetUIComponentDisabled here and to
                // SetUIComponentEnabled just below.
                Manager.App.SetUIComponentDisabled(Manager.Window.Main.dxbbtnFilePublishToPublicFolder,
                    1, App.EnumMLFileFormat.MLV6);
                return false;
            }

            // This runs only once the format passes the version check, and it happens before the
            // license and offline checks. So for a current-format file with an offline or
            // non-Online license, this call runs but the check still returns false.
            Manager.App.SetUIComponentEnabled(Manager.Window.Main.dxbbtnFilePublishToPublicFolder,
                1, App.EnumMLFileFormat.MLV6);

            // Requires an online license after the format check has passed.
            if (!Manager.App.IsOnlineLicense)
            {
                // 完全版ではない
                return false;
            }

            // Even with an online license, a session that started offline keeps publishing
            // disabled.
            if (Manager.App.IsStartOffline)
            {
                // オフラインの場合は使用できない
                return false;
            }

            // Reached only with an open file in the required format, an online license and a
            // session that did not start offline.
            return true;
        }

        /// <summary>「社内共有フォルダに公開」コマンド実行時</summary>
        public void FilePublishToPublicFolderExecuted(object oParameter)
        {
            // PublishToPublicFolder is called without the command parameter.
            Manager.File.PublishToPublicFolder();
        }

        /// <summary>「バックアップファイルから復元」コマンドが可能か返す</summary>
        public bool FileRestoreFromBackupCanExecute()
        {
            // The check looks at FilePath rather than IsOpened. A null, empty or whitespace-only
            // path disables restore before the format is examined.
            if (string.IsNullOrWhiteSpace(Manager.File.FilePath))
            {
                return false;
            }

            // A format older than the required version disables both the button and the command.
            if (Manager.File.IsMLFileVersionAtLeast(1, App.EnumMLFileFormat.MLV6) != true)
            {
                // 形式が最新ではない場合、バックアップ関連の機能は使用できない
                Manager.App.SetUIComponentDisabled(Manager.Window.Main.dxbbtnFileRestoreBackup,
                    1, App.EnumMLFileFormat.MLV6);
                return false;
            }

            // Any open state other than OpenedEditOK returns false without calling
            // SetUIComponentDisabled or SetUIComponentEnabled, so the button keeps whatever state
            // it had before.
            if (Manager.File.OpenState != CommonFile.EnumOpenState.OpenedEditOK)
            {
                // 最新のファイルを開いていない場合
                // 過去版の復元はサポート外のため
                return false;
            }

            // The button is enabled only after the path, format and open-state checks all pass,
            // but the command can still end up false if no backups exist.
            Manager.App.SetUIComponentEnabled(Manager.Window.Main.dxbbtnFileRestoreBackup,
                1, App.EnumMLFileFormat.MLV6);

            // The command is enabled only if at least one backup exists for this path and login
            // ID. The third argument is passed as false, and with an empty result Any returns
            // false.
            return CommonFile.MLFileBackupUtility.GetBackupFiles(Manager.File.FilePath, Manager.File.LoginId, false).Any();
        }

        /// <summary>「バックアップファイルから復元」コマンド実行時</summary>
        public void FileRestoreFromBackupExecuted(object oParameter)
        {
            // RestoreFromBackup is the dialog-driven route. RestoreFromBackupAsync is the one Save
            // uses while a backup is open.
            Manager.File.RestoreFromBackup();
        }

        /// <summary>ファイルを開いているかどうかを返す</summary>
        public bool IsFileIsOpened()
        {
            // This is shared by Info, Close and FileSaveCanExecute, and it reads Manager.File
            // directly instead of the IsFileOpened dependency property.
            return Manager.File.IsOpened;
        }

        /// <summary>コマンド一覧</summary>
        private List<RibbonCommand> m_oCommands = new List<RibbonCommand>();

        /// <summary>コンストラクタ</summary>
        public MainRibbonFileCmd()
        {
            // The App commands are created first, then the File commands. Both run before the
            // event subscriptions, so the commands exist before any open or close can update
            // IsFileOpened.
            MainCmdAppInitialize();
            MainCmdFileInitialize();

            // The handlers are attached to Manager.File events, so Manager.File keeps a reference
            // to this instance for as long as they stay attached.
            Manager.File.Closed += File_Closed;
            Manager.File.Opened += File_Opened;
            Manager.File.Created += File_Created;
        }

        /// <summary>ファイルを開いているか</summary>
        public bool IsFileOpened
        {
            // Reads the value stored under IsFileIsOpenedProperty. Its default is false until a
            // Created or Opened event sets it.
            get { return (bool)GetValue(IsFileIsOpenedProperty); }
            set
            {
                // SetValue is skipped when the value is unchanged. For example, opening a second
                // file while one is already open leaves true as true, and this setter triggers no
                // update.
                if (!value.Equals((bool)GetValue(IsFileIsOpenedProperty)))
                {
                    SetValue(IsFileIsOpenedProperty, value);
                }
            }
        }

        /// <summary>ファイルを開いているかが変更された時</summary>
        private static void IsFileIsOpenedPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            (o as MainRibbonFileCmd).UpdateCommands(IsFileIsOpenedProperty);
        }

        /// <summary>ファイル作成時</summary>
        private void File_Created(EnumFileType eFileType, CommonFile.Data.MLFile oMLFile)
        {
            // Creating a file counts as opening one, so Save, Save As, Info and Close can
            // re-evaluate.
            IsFileOpened = true;
        }

        /// <summary>ファイルを開いた時</summary>
        private void File_Opened(string sFilePath, EnumFileType eFileType, CommonFile.Data.MLFile oMLFile)
        {
            // The path, type and file arguments are ignored; only the open state is recorded.
            IsFileOpened = true;
        }

        /// <summary>ファイルを閉じた時</summary>
        private void File_Closed(CommonFile.Data.MLFile oMLFile)
        {
            // Resetting to false on close is what later sends the change through
            // IsFileIsOpenedPropertyChanged to UpdateCommands.
            IsFileOpened = false;
        }

        //-------------------------------------------------------------------------------

        public static readonly DependencyProperty AppEditOptionCommandProperty =
            DependencyProperty.Register("AppEditOptionCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        /// <summary>
        /// Each command property is registered with only a name, a type and an owner, with no
        /// metadata, so its default value is null.
        /// </summary>
        public static readonly DependencyProperty AppShowHelpCommandProperty =
            DependencyProperty.Register("AppShowHelpCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppShowEnvCommandProperty =
            DependencyProperty.Register("AppShowEnvCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppShowFileSearchCommandProperty =
            DependencyProperty.Register("AppShowFileSearchCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppShowVersionCommandProperty =
            DependencyProperty.Register("AppShowVersionCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppShowDownloadSiteCommandProperty =
            DependencyProperty.Register("AppShowDownloadSiteCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty AppExitCommandProperty =
            DependencyProperty.Register("AppExitCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileCreateCommandProperty =
            DependencyProperty.Register("FileCreateCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileCreateLayoutCommandProperty =
            DependencyProperty.Register("FileCreateLayoutCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileCreateLayoutFromSampleCommandProperty =
            DependencyProperty.Register("FileCreateLayoutFromSampleCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileCreateHeadTailCommandProperty =
            DependencyProperty.Register("FileCreateHeadTailCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileCreateGlobalCommandProperty =
            DependencyProperty.Register("FileCreateGlobalCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileCreateTableCommandProperty =
            DependencyProperty.Register("FileCreateTableCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileCreateCheckTableCommandProperty =
            DependencyProperty.Register("FileCreateCheckTableCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileOpenCommandProperty =
            DependencyProperty.Register("FileOpenCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileOpenLayoutCommandProperty =
            DependencyProperty.Register("FileOpenLayoutCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileOpenHeadTailCommandProperty =
            DependencyProperty.Register("FileOpenHeadTailCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileOpenGlobalCommandProperty =
            DependencyProperty.Register("FileOpenGlobalCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileOpenTableCommandProperty =
            DependencyProperty.Register("FileOpenTableCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileOpenCheckTableCommandProperty =
            DependencyProperty.Register("FileOpenCheckTableCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileOpenRecentCommandProperty =
            DependencyProperty.Register("FileOpenRecentCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileSaveCommandProperty =
            DependencyProperty.Register("FileSaveCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileSaveAsCommandProperty =
            DependencyProperty.Register("FileSaveAsCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileShowInfoCommandProperty =
            DependencyProperty.Register("FileShowInfoCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileCloseCommandProperty =
            DependencyProperty.Register("FileCloseCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileOpenFromSasCommandProperty =
            DependencyProperty.Register("FileOpenFromSasCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileSaveToSasCommandProperty =
            DependencyProperty.Register("FileSaveToSasCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileOpenSasSettingsCommandProperty =
            DependencyProperty.Register("FileOpenSasSettingsCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FilePublishToPublicFolderCommandProperty =
            DependencyProperty.Register("FilePublishToPublicFolderCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        public static readonly DependencyProperty FileRestoreBackupCommandProperty =
            DependencyProperty.Register("FileRestoreBackupCommand", typeof(RibbonCommand), typeof(MainRibbonFileCmd));
        /// <summary>
        /// This is the only registration with metadata: it defaults to false and installs the
        /// change callback that refreshes the commands. The registered name differs from the CLR
        /// wrapper IsFileOpened.
        /// </summary>
        public static readonly DependencyProperty IsFileIsOpenedProperty =
            DependencyProperty.Register("IsFileIsOpened", typeof(bool), typeof(MainRibbonFileCmd),
                new PropertyMetadata(false, IsFileIsOpenedPropertyChanged));

        /// <summary>バックアップファイルが開かれた時のコマンド実行時</summary>
        internal static async void RestoreFromBackupAsync()
        {
            // The finally block closes the restore progress message whether the background work
            // completes or throws.
            try
            {
                // The save and restore run on a thread-pool thread through Task.Run, and the await
                // returns to the caller's context before the finally runs.
                await Task.Run(() =>
                {
                    //ファイルに変更があったら上書き保存してから開く
                    if (Manager.File.IsSavedOnServer)
                    {
                        // Here true is passed to OverwriteServerFile, unlike the false that
                        // FileSaveExecute passes for an ordinary server save.
                        Manager.File.OverwriteServerFile(true);
                    }
                    else
                    {
                        // For local files, Save receives true as its second flag. The ordinary
                        // Save command passes false, false.
                        Manager.File.Save(false, true);
                    }

                    // The main file is restored only after the save call returns. If the save
                    // throws, the restore is skipped, but the progress message is still closed.
                    Manager.File.RestoreMainMLFile();
                });
            }
            finally
            {
                // This runs after the await, so it executes on the context that called the method
                // rather than on the thread-pool thread.
                Manager.File.Close_RestoreProgressMessage();
            }
        }
    }
}
