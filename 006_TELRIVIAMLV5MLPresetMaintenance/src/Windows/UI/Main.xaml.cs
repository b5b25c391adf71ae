/*
 * Main window code-behind for the preset maintenance tool. It puts views owned by the Manager into
 * docking panels, keeps ribbon check buttons bound to panel and view-model state, and reacts to
 * application mode, recent-file and preview changes. UpdateOpenedScreen and UpdateClosedScreen
 * reset the panels; on open, the saved docking layout is restored, or default positions are used
 * when it cannot be. Ribbon and quick access settings go to a separate XML file when the window
 * closes and come back through RestoreRibbonDesign, and every read or write of the layout and
 * settings files runs under one named mutex. The window also joins the Win32 clipboard viewer
 * chain to report clipboard changes, and gives numbered key tips to quick access items and recent
 * files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Documents;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Linq;
using System.Threading;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.Layout.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI.View;
using TELRIVIA.MLV5.MLPresetMaintenance.App;
using static TELRIVIA.MLV5.MLPresetMaintenance.App.Manager;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preview;
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.Common.Windows.UI.View;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLPresetMaintenance.Manager;
    using EnumOperationMode = TELRIVIA.MLV5.MLPresetMaintenance.App.EnumOperationMode;

    /// <summary>
    /// メインウインドウ
    /// </summary>
    public partial class Main : ThemedWindow
    {
        #region "Static variable"

        /// <summary>
        /// ミューテックス
        /// </summary>
        private static Mutex m_oMutexObject;

        /// <summary>
        /// Shiftキーの押下状態管理用フラグを取得または設定
        /// </summary>
        private bool m_bIsPressingShift;

        #endregion

        #region "Win32"

        /// <summary>
        /// クリップボード ビューワのチェーンにウィンドウを追加します。
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetClipboardViewer")]
        private static extern IntPtr SetClipboardViewer(IntPtr hWnd);

        /// <summary>
        /// クリップボード ビューワのチェーンからウィンドウを取り除きます。
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ChangeClipboardChain")]
        private static extern int ChangeClipboardChain(IntPtr hWnd, IntPtr hWndNext);

        /// <summary>
        /// ウィンドウにメッセージを送信します。
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

        #endregion

        #region "Member variable"

        /// <summary>
        /// クイックアクセス ツールバーのメニュー文字列
        /// </summary>
        private readonly Dictionary<RibbonControlStringId, string> m_dictQuickAccessToolBarString = new Dictionary<RibbonControlStringId, string>();

        /// <summary>
        /// 次のクリップボード ビューワのハンドル
        /// </summary>
        private IntPtr m_hViewerHandle = IntPtr.Zero;

        /// <summary>
        /// クリップボード ビューワとして登録したウィンドウのハンドル
        /// </summary>
        private IntPtr m_hInstalledHandle = IntPtr.Zero;

        /// <summary>
        /// 最近使ったファイルのメニュー項目
        /// </summary>
        private BarItemCollection m_oRecentlyFiles = new BarItemCollection();

        /// <summary>
        /// ウィンドウ定義ファイルのバージョンが一致しないかどうか
        /// </summary>
        private bool m_bIsUnmatchWindowConfigVersion = true;

        #endregion

        /// <summary>
        /// <see cref="Main"/> の新しいインスタンスを生成します。
        /// </summary>
        public Main()
        {
            this.InitializeComponent();

            // ミューテックスオブジェクトの生成
            m_oMutexObject = new Mutex(false, Main.Const.MLPresetMaintenanceMutexName);

            // クイックアクセス ツールバーのメニュー文字列を登録
            m_dictQuickAccessToolBarString.Add(RibbonControlStringId.QATAddCommand, RibbonControlLocalizer.GetString(RibbonControlStringId.QATAddCommand));
            m_dictQuickAccessToolBarString.Add(RibbonControlStringId.QATMinimizeRibbon, RibbonControlLocalizer.GetString(RibbonControlStringId.QATMinimizeRibbon));
            m_dictQuickAccessToolBarString.Add(RibbonControlStringId.QATRemoveCommand, RibbonControlLocalizer.GetString(RibbonControlStringId.QATRemoveCommand));
            m_dictQuickAccessToolBarString.Add(RibbonControlStringId.QATShowAboveRibbon, RibbonControlLocalizer.GetString(RibbonControlStringId.QATShowAboveRibbon));
            m_dictQuickAccessToolBarString.Add(RibbonControlStringId.QATShowBelowRibbon, RibbonControlLocalizer.GetString(RibbonControlStringId.QATShowBelowRibbon));

            // The handler attached here compares the text of the first customization menu entry
            // with the localizer strings collected just above, so it can tell which built-in entry
            // is showing and replace its text.
            this.dxrRibbon.ToolbarCustomizationMenuShowing += new ToolbarCustomizationMenuShowingEventHandler(dxrRibbon_ToolbarCustomizationMenuShowing);

            // レイアウトのバージョンを設定
            DXSerializer.SetLayoutVersion(this.dxdLayoutManager, WindowConfigurationFileAppVersion.ToString(4));

            // レイアウトアップグレードイベント
            DXSerializer.AddLayoutUpgradeHandler(this.dxdLayoutManager, new LayoutUpgradeEventHandler(this.dxdLayoutManager_LayoutUpgrade));

            // 状態変更イベント
            Manager.App.StatusChanged += this.App_StatusChanged;

            // 最近使ったファイル変更イベント
            Manager.File.RecentFilesChanged += this.File_RecentFilesChanged;

            // プリセット データ ビューモデルの変更イベント
            Manager.Preset.PresetDataViewModel.PropertyChanged += this.PresetDataViewModel_PropertyChanged;

            // プレビュー ビューモデルの変更イベント
            Manager.Preview.ViewModel.PropertyChanged += this.PreviewViewModel_PropertyChanged;

            // プレビュー ボタンの切り返し
            this.ChangePreviewButton();

            // ドッキング コンテンツの切り替え
            this.dxdPresetDataViewPanel.Content = Manager.Preset.View;
            // Each docking panel hosts a view owned by the Manager. The preset panel's content is
            // assigned again in PresetDataViewModel_PropertyChanged whenever the data view type
            // switches, because Manager.Preset.View is read again at that point.
            this.dxdPreviewViewPanel.Content = Manager.Preview.PreviewView;
            this.dxdLayoutListPanel.Content = Manager.Preset.LayoutListView;
            this.dxdSortListPanel.Content = Manager.Preset.SortListView;

            // ツールバーのショートカットキー初期化
            this.SetToolBarKeyTip(null);
            // CollectionChanged is hooked only after the first key-tip pass. From then on, each
            // toolbar customization (adding, removing or hiding a command) renumbers the key tips
            // through SetToolBarKeyTip.
            this.dxrRibbon.RuntimeCustomizations.CollectionChanged += new NotifyCollectionChangedEventHandler(this.RuntimeCustomizations_CollectionChanged);
        }

        #region  "Property"

        /// <summary>
        /// フレームワーク構成を保存するファイルパスを取得します。
        /// </summary>
        private static string WindowConfigurationFilePath
        {
            // The fixed file name is combined with the shared data folder. SaveWindowDesign and
            // RestoreWindowDesign both use this one path, which is why both take the mutex.
            get
            {
                return System.IO.Path.Combine(Common.App.ManagerBase.DataFolder, "MLPresetMaintenance.Window.xml");
            }
        }

        /// <summary>
        /// ワークスペースを保存する際のバージョン情報を取得します。
        /// </summary>
        private static Version WindowConfigurationFileAppVersion
        {
            get
            {
                return new Version(
                    TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI.Main.Const.WindowLayoutAppVersion.Major,
                    TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI.Main.Const.WindowLayoutAppVersion.Minor,
                    0,
                    0);
            }
        }

        /// <summary>
        /// Ribbonバンドの表示状態を保存するファイルパスを取得します。
        /// </summary>
        private static string ApplicationSettingsFilePath
        {
            get
            {
                // A separate file from the docking layout; it holds the ribbon XML that
                // SaveRibbonDesign writes and RestoreRibbonDesign reads.
                return System.IO.Path.Combine(Common.App.ManagerBase.DataFolder, "MLPresetMaintenance.AplicationSettings.xml");
            }
        }

        /// <summary>
        /// Ribbonバンドの表示状態を保存する際のバージョン情報を取得します。
        /// </summary>
        private static Version ApplicationSettingsFilenAppVersion
        {
            get
            {
                // Its four-part string form is what SaveRibbonDesign writes into the FileVersion
                // element; RestoreRibbonDesign compares only the Major part.
                return new Version(
                    TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI.Main.Const.ApplicationSettingsAppVersion.Major,
                    TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI.Main.Const.ApplicationSettingsAppVersion.Minor,
                    0,
                    0);
            }
        }

        /// <summary>
        /// ビューモデルを取得します。
        /// </summary>
        private MainViewModel ViewModel
        {
            get
            {
                // The as-cast yields null when the DataContext is not a MainViewModel.
                // UpdateRecentlyFile dereferences the result without a check, so the DataContext
                // must be set before the window loads.
                return this.DataContext as MainViewModel;
            }
        }

        /// <summary>
        /// キーガイダンスの表示ビューモデルを取得します。
        /// </summary>
        private View.KeyGuidanceViewModel KeyGuidanceViewModel
        {
            get
            {
                // Null unless the key guidance control's DataContext is a KeyGuidanceViewModel;
                // ShowGuidance and CloseGuidance use it without a null check.
                return this.ctrlKeyGuidance.DataContext as View.KeyGuidanceViewModel;
            }
        }

        /// <summary>
        /// ステータス バーのコンテキストを取得します。
        /// </summary>
        private StatusBarViewModel StatusBarViewModel
        {
            get
            {
                // Null unless the status bar's DataContext is a StatusBarViewModel. ShowStatus,
                // CloseStatus and both Update...Screen methods dereference it directly.
                return this.StatusBar.DataContext as StatusBarViewModel;
            }
        }

        /// <summary>
        /// 画面のレイアウトを取得します。
        /// </summary>
        private LayoutGroup RootGroup
        {
            get
            {
                // Root group of the docking tree. Panels docked Left, Right or Bottom against it
                // end up at those edges of the window's layout.
                return this.dxdLayoutManager.LayoutRoot;
            }
        }

        /// <summary>
        /// レイアウト定義ファイルの一覧ビューか印刷データ作成ファイル定義ファイルの一覧ビューを持つ隠しタブ グループを取得します。
        /// </summary>
        private AutoHideGroup DefaultListViewGroup
        {
            get
            {
                // Looks for an auto-hide group docked at the bottom that already holds either list
                // panel. ShowListWindow puts the other list panel into that group so they share
                // it. A group whose item list is null is skipped before Contains is called.
                IEnumerable<AutoHideGroup> oFindResult =
                    this.dxdLayoutManager.AutoHideGroups.Where(
                        (oGroup) => LayoutItemsHelper.GetItems(oGroup) != null
                        && oGroup.DockType == Dock.Bottom
                        && (LayoutItemsHelper.GetItems(oGroup).Contains(this.dxdLayoutListPanel)
                         || LayoutItemsHelper.GetItems(oGroup).Contains(this.dxdSortListPanel)));

                if (oFindResult != null
                 && oFindResult.Count() > 0)
                {
                    // When several bottom groups qualify, the first one wins. A null result makes
                    // ShowListWindow fall back to docking the panel itself.
                    return oFindResult.First();
                }

                return null;
            }
        }

        #endregion

        #region "Public mathod"

        /// <summary>
        /// 画面の表示状態を終了状態にします。
        /// </summary>
        /// <remarks>新規作成、保存、閉じる、開く（失敗）が行われた際にアプリケーションが通知するために使用します。</remarks>
        public void UpdateClosedScreen()
        {
            try
            {
                // BeginInit and EndInit bracket the title and panel changes. EndInit sits in
                // finally, so an exception in between never leaves the window in the initializing
                // state. WPF's FrameworkElement does not allow a nested BeginInit, so this method
                // and UpdateOpenedScreen must not call each other.
                this.BeginInit();

                // ウインドウタイトルを更新
                this.UpdateTitile();

                // プリセット データ ウィンドウを閉じる
                this.ClosePresetDataWindow();

                // プレビュー ウィンドウを閉じる
                this.ClosePreviewWindow();

                // レイアウト名称を非表示にする
                if (this.StatusBarViewModel.IsLayoutNameVisible)
                {
                    this.StatusBarViewModel.IsLayoutNameVisible = false;
                }

                // レイアウトカスタマイズを無効にする
                this.dxdLayoutManager.AllowCustomization = false;
            }
            finally
            {
                this.EndInit();
            }
        }

        /// <summary>
        /// 画面の表示状態を開始状態にします。
        /// </summary>
        /// <remarks>新規作成、開く（成功）が行われた際にアプリケーションが通知するために使用します。</remarks>
        public void UpdateOpenedScreen()
        {
            try
            {
                // Both main panels are closed first. RestoreWindowDesign then starts from a known
                // state, and the fallback below can dock each panel fresh.
                this.BeginInit();

                // ウインドウタイトルを更新
                this.UpdateTitile();

                // プリセット データ ウィンドウを閉じる
                this.ClosePresetDataWindow();

                // プレビュー ウィンドウを閉じる
                this.ClosePreviewWindow();

                // レイアウト名称を非表示にする
                if (this.StatusBarViewModel.IsLayoutNameVisible)
                {
                    this.StatusBarViewModel.IsLayoutNameVisible = false;
                }

                // ウィンドウデザインを復元する
                if (!this.RestoreWindowDesign())
                {
                    // The default layout is used when RestoreWindowDesign returns false: the file
                    // is missing, the major version differs, or the restore threw. The preset
                    // panel goes on the left, the preview on the right, and then the two list
                    // panels at the bottom. ShowListWindow explains how the second list panel
                    // joins the first.
                    this.ShowPresetDataWindow();
                    this.ShowPreviewWindow();

                    this.ShowListWindow(EnumListWindow.LayoutList);
                    this.ShowListWindow(EnumListWindow.SortList);
                }

                // プリセット データ ウィンドウをアクティブ
                this.ActivePresetDataWindow();

                // ウィンドウ表示名の更新
                this.ResetWindowCaption();
            }
            finally
            {
                this.EndInit();
            }
        }

        /// <summary>
        /// アプリケーション、ファイルの状態からタスクバー タイトルを更新します。
        /// </summary>
        public void UpdateTitile()
        {
            // Any exception, including the InvalidOperationException for an unknown file type, is
            // only logged (bShowMessage is false) and leaves the current Title unchanged.
            try
            {
                // オフラインモードの表示制御
                this.OfflineMode.Visibility = Manager.App.IsStartOffline ? Visibility.Visible : Visibility.Collapsed;

                if (Manager.File == null
                 || !Manager.File.IsOpened)
                {
                    // The format arguments for "Title.FileClosed" are the edition name and then
                    // the app name. If formatting fails, GetString returns null, and because null
                    // concatenated with a string yields the string, the title becomes only the
                    // evaluation suffix.
                    this.Title = this.GetString(
                        "Title.FileClosed",
                        Manager.App.OperateEditionName,
                        Manager.App.Name) + Common.App.ManagerBase.EvaluationTitle;
                }
                else
                {
                    // Only the file name is kept, without its folder: "data\a.xml" gives "a.xml".
                    string sFileName = System.IO.Path.GetFileName(Manager.File.FilePath);
                    string sFileType;
                    switch (Manager.File.FileType)
                    {
                        case EnumFileType.Layout:
                            sFileType = TELRIVIA.MLV5.Manager.GetString("FileType.Layout");
                            break;

                        case EnumFileType.Sort:
                            sFileType = TELRIVIA.MLV5.Manager.GetString("FileType.Sort");
                            break;

                        default:
                            throw new InvalidOperationException();
                    }

                    // Stays empty unless the file has unsaved edits, so the edit-mark slot in the
                    // title format collapses to nothing.
                    string sEdited = string.Empty;
                    if (Manager.File.IsEditingPresetDataFile)
                    {
                        sEdited = this.GetString("EditingMark.Text");
                    }

                    // Format arguments, in order: file name, file type text, edit mark, edition
                    // name, app name.
                    this.Title = this.GetString(
                        "Title.FileOpened",
                        sFileName,
                        sFileType,
                        sEdited,
                        Manager.App.OperateEditionName,
                        Manager.App.Name) + Common.App.ManagerBase.EvaluationTitle;
                }
            }
            catch (Exception oException)
            {
                this.HandleException(oException, false);
            }
        }

        /// <summary>
        /// プリセット データ ウィンドウをアクティブにします。
        /// </summary>
        public void ActivePresetDataWindow()
        {
            // Docks the panel on the left first if it is closed, so the check below normally finds
            // it open and only has to activate it.
            this.ShowPresetDataWindow();

            LayoutPanel oPresetDataViewPanel = this.dxdPresetDataViewPanel;
            if (!oPresetDataViewPanel.IsClosed
             && !oPresetDataViewPanel.IsActive)
            {
                this.ActivateDockPanel(oPresetDataViewPanel);
            }
        }

        /// <summary>
        /// プレビュー ウィンドウをアクティブにします。
        /// </summary>
        public void ActivePreviewWindow()
        {
            // ShowPreviewWindow docks the panel on the right if it is closed and also makes sure
            // the View button's binding exists before activation.
            this.ShowPreviewWindow();

            if (!this.dxdPreviewViewPanel.IsClosed
             && !this.dxdPreviewViewPanel.IsActive)
            {
                this.ActivateDockPanel(this.dxdPreviewViewPanel);
            }
        }

        /// <summary>
        /// プレビュー ウィンドウを閉じます。
        /// </summary>
        public void ClosePreviewWindow()
        {
            // DockController.Close is called only when the panel is open. The binding reset
            // afterwards keeps the View button's check mark following IsClosed, even if the button
            // was never bound before.
            if (!this.dxdPreviewViewPanel.IsClosed)
            {
                this.dxdLayoutManager.DockController.Close(this.dxdPreviewViewPanel);
            }

            this.ResetPreviewViewButtonBinding();
        }

        /// <summary>
        /// 一覧ウィンドウをアクティブにします。
        /// </summary>
        /// <param name="eListWindow">ウィンドウ種別を指定。</param>
        public void ActiveListWindow(EnumListWindow eListWindow)
        {
            // GetListWindow throws InvalidOperationException for any value other than LayoutList
            // and SortList, here and in CloseListWindow.
            this.ShowListWindow(eListWindow);

            LayoutPanel oPanel = GetListWindow(eListWindow);
            if (!oPanel.IsClosed
             && !oPanel.IsActive)
            {
                this.ActivateDockPanel(oPanel);
            }
        }

        /// <summary>
        /// 一覧ウィンドウを閉じます。
        /// </summary>
        /// <param name="eListWindow">ウィンドウ種別を指定。</param>
        public void CloseListWindow(EnumListWindow eListWindow)
        {
            LayoutPanel oPanel = GetListWindow(eListWindow);
            if (!oPanel.IsClosed)
            {
                this.dxdLayoutManager.DockController.Close(oPanel);
            }

            // Rebinding after the close keeps the matching View button unchecked through its
            // inverted IsClosed binding.
            switch (eListWindow)
            {
                case EnumListWindow.LayoutList:
                    this.ResetLayoutListViewButtonBinding();
                    break;

                case EnumListWindow.SortList:
                    this.ResetSortListViewButtonBinding();
                    break;
            }
        }

        /// <summary>
        /// キーガイダンスを表示します。
        /// </summary>
        public void ShowGuidance()
        {
            // Only the view-model flag is changed here. The View button is bound to the control's
            // own IsVisible instead, and that binding is created on first use by the reset call
            // below.
            if (this.KeyGuidanceViewModel.IsVisible == false)
            {
                this.KeyGuidanceViewModel.IsVisible = true;
            }

            this.ResetKeyGuidanceViewButtonBinding();
        }

        /// <summary>
        /// キーガイダンスを非表示にします。
        /// </summary>
        public void CloseGuidance()
        {
            if (this.KeyGuidanceViewModel.IsVisible == true)
            {
                this.KeyGuidanceViewModel.IsVisible = false;
            }

            this.ResetKeyGuidanceViewButtonBinding();
        }

        /// <summary>
        /// ステータス バーを表示します。
        /// </summary>
        public void ShowStatus()
        {
            // Same pattern as ShowGuidance: the flag is set only when it differs, and the button
            // binding follows the status bar control's IsVisible.
            if (this.StatusBarViewModel.IsVisible == false)
            {
                this.StatusBarViewModel.IsVisible = true;
            }

            this.ResetStatusBarViewButtonBinding();
        }

        /// <summary>
        /// ステータス バーを非表示にします。
        /// </summary>
        public void CloseStatus()
        {
            if (this.StatusBarViewModel.IsVisible == true)
            {
                this.StatusBarViewModel.IsVisible = false;
            }

            this.ResetStatusBarViewButtonBinding();
        }

        #endregion

        #region "Private method"

        #region サブルーチン

        /// <summary>
        /// リソースから対応する文字列を取得します。
        /// </summary>
        /// <param name="sKey">キー文字列を指定。</param>
        /// <returns>文字列を返す。失敗した場合はnull。</returns>
        private string GetString(string sKey)
        {
            // FindResource searches this window's resources, then its ancestors and the
            // application; a missing key throws rather than returning null. A resource that exists
            // but is not a string reaches ConvertEscapeSequence as null. A call with only a key
            // resolves to this overload, not the params one.
            return LibString.ConvertEscapeSequence(this.FindResource(sKey) as string);
        }

        /// <summary>
        /// リソースから対応する文字列を取得する。
        /// </summary>
        /// <param name="sKey">キー文字列を指定してください。</param>
        /// <param name="oArgs">文字列置換パラメータの配列を指定してください。</param>
        /// <returns>文字列を返す。失敗した場合はnull。</returns>
        private string GetString(string sKey, params object[] oArgs)
        {
            // Null or empty text returns null before any formatting. string.Format throws
            // FormatException when a placeholder index goes past the arguments, for example "{2}"
            // with two values, and that case also becomes null.
            string sResult = this.GetString(sKey);
            if (string.IsNullOrEmpty(sResult))
            {
                return null;
            }

            try
            {
                return string.Format(sResult, oArgs);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 例外内容をメッセージ出力する。
        /// </summary>
        /// <param name="sTextKey">メッセージテキストのキーを指定。</param>
        /// <param name="oException">発生した例外情報を指定。</param>
        private void ShowExceptionMessage(string sTextKey, Exception oException)
        {
            // [メッセージボックスに出す]メッセージ処理を行う
            bool bGeneral = false;

            // A null or empty key means there is no leading text, and a failed lookup leaves sText
            // empty. Whatever the lookup does, bGeneral stays false, so the message block below
            // always runs.
            string sText = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(sTextKey))
                {
                    sText = string.Empty;
                }
                else
                {
                    sText = this.GetString(sTextKey);
                }
            }
            catch
            {
                bGeneral = false;
            }

            if (!bGeneral)
            {
                // The message is the resource text on its own line, followed by the exception
                // message. With neither present, the box shows empty text.
                StringBuilder oMessage = new StringBuilder();
                if (!string.IsNullOrEmpty(sText))
                {
                    oMessage.AppendLine(sText);
                }

                if (oException != null)
                {
                    oMessage.Append(oException.Message);
                }

                MessageBoxBase.ShowErrorLevelMessage(
                    oMessage.ToString(),
                    MessageBoxButton.OK,
                    null,
                    "#AppName#");
            }
        }

        /// <summary>
        /// 例外を処理する。
        /// </summary>
        /// <param name="oException">発生した例外情報。</param>
        /// <param name="bShowMessage">メッセージを出力するかどうか。</param>
        /// <remarks>例外の出力と、メッセージ出力する処理</remarks>
        private void HandleException(Exception oException, bool bShowMessage)
        {
            // The empty key means that any message shown consists of the exception text only.
            this.HandleException(string.Empty, oException, bShowMessage);
        }

        /// <summary>
        /// 例外を処理する。
        /// </summary>
        /// <param name="sTextKey">リソースに登録したメッセージキー。</param>
        /// <param name="oException">発生した例外情報。</param>
        /// <param name="bShowMessage">説明文が取得できない場合にメッセージを出力するかどうか。</param>
        /// <remarks>例外内容のプロセスを行い、テキストリソースからメッセージ内容の文言を取得してメッセージ出力する</remarks>
        private void HandleException(string sTextKey, Exception oException, bool bShowMessage)
        {
            // 例外のログ出力
            Manager.App.OutputExceptionLog(oException);

            // 必要ならテキストを加えてメッセージを出す
            if (bShowMessage)
            {
                // Logging always happens first; the dialog appears only on request. UpdateTitile
                // passes false, so title failures are logged silently.
                this.ShowExceptionMessage(sTextKey, oException);
            }
        }

        /// <summary>
        /// 最近使ったファイルの一覧を更新する。
        /// </summary>
        private void UpdateRecentlyFile()
        {
            // すでに登録されているMRUアイテムを削除します
            foreach (BarItem Item in this.m_oRecentlyFiles)
            {
                // Items added by the previous call are removed from the bar manager before the
                // list is cleared, so repeated refreshes do not leave stale items in
                // dxbManager.Items.
                this.dxbManager.Items.Remove(Item);
            }
            this.m_oRecentlyFiles.Clear();
            this.dxbspbFileRecent.ItemLinks.Clear();

            List<string> oFilePathList = Manager.File.GetRecentFiles();

            // ファイルパスからMRUメニューの構成要素を作成する
            List<BarItemLink> oLinkList = new List<BarItemLink>();
            // CreateRecentItemLinks fills oLinkList through its out parameter, replacing the empty
            // list created above. Each link is then cast to BarButtonItemLink, and any other link
            // type would throw InvalidCastException.
            Manager.App.CreateRecentItemLinks(oFilePathList, this.ViewModel.FileCommand.FileOpenRecentCommand, out oLinkList, true, true);

            int iTipNo = 1;
            // 作成した要素をバーアイテムコレクションに追加する
            foreach (BarItemLink oLink in oLinkList)
            {
                BarItem Item = ((BarButtonItemLink)oLink).Item;
                // Key tips 1 to 9 come from hex formatting ("1".."9"). From 10 on, 55 is added to
                // reach letters: the 10th file gets 'A' (65), the 12th gets 'C', and the 35th gets
                // 'Z'.
                if (iTipNo < 10)
                {
                    Item.KeyTip = Convert.ToString(iTipNo, 16);
                }
                else
                {
                    Item.KeyTip = Convert.ToChar(iTipNo + 55).ToString();
                }
                iTipNo++;

                // 画面の管理情報に追加
                this.m_oRecentlyFiles.Add(Item);

                // ribbonの管理情報に追加
                this.dxbManager.Items.Add(Item);
                // Each item must be in dxbManager.Items as well as in the submenu links.
                // m_oRecentlyFiles remembers them so that the next call can remove them.
                this.dxbspbFileRecent.ItemLinks.Add(Item);
            }
        }

        /// <summary>
        /// ツールバーのボタンに数値アクセスキーを設定する。
        /// </summary>
        /// <param name="oNewItems">カスタマイズ要素。</param>
        private void SetToolBarKeyTip(IList oNewItems)
        {
            // The counter is shared, through the closure, by the immediate loop below and by the
            // deferred action. Items moved in from CustomizedItems therefore continue numbering
            // after the existing toolbar links.
            int iKeyTipNo = 1;

            // 番号順にキーチップを設定する
            Action<BarItemLinkBase> oSetKeyTip = delegate(BarItemLinkBase oLink)
            {
                // Example: 1 to 9 give "1".."9"; 10 gives "0A" and 35 gives "0Z". 36 gives "00A",
                // because (36-10)/26 = 1 adds a second "0" and (26 % 26)+65 is 'A'. Each further
                // block of 26 adds another leading "0".
                if (iKeyTipNo < 10)
                {
                    oLink.KeyTip = iKeyTipNo.ToString();
                }
                else
                {
                    // 10個以上のデータは "0" + 英字で表す
                    string sKeyTip = string.Empty;
                    for (int iIndex = 0; iIndex <= (iKeyTipNo - 10) / 26; iIndex++)
                    {
                        sKeyTip += "0";
                    }

                    sKeyTip += char.ConvertFromUtf32((iKeyTipNo - 10) % 26 + 65);
                    oLink.KeyTip = sKeyTip;
                }

                iKeyTipNo++;
            };

            // Queued on the dispatcher, so it runs after this method returns and after the
            // existing links have received their key tips.
            Action oAction = delegate
            {
                // 10個以上のデータに対応するため、DevExpressの処理を一部利用する
                CustomizedBarItemLinkCollection CustomItems = this.dxrRibbon.Toolbar.CustomizedItems;
                // Links in the toolbar's CustomizedItems receive the next numbers and are moved
                // into ToolbarItemLinks. The customized list is then cleared, so the same links
                // are not added again on the next call.
                if (CustomItems != null && CustomItems.Any())
                {
                    foreach (var Link in CustomItems)
                    {
                        oSetKeyTip(Link);
                        this.dxrRibbon.ToolbarItemLinks.Add(Link);
                    }

                    CustomItems.Clear();
                }

                if (oNewItems != null)
                {
                    // Only two kinds of customization lead to a removal: a
                    // RemoveRibbonLinkCustomization, or a RuntimePropertyCustomization that sets
                    // IsVisible to false. Anything else is skipped, including IsVisible set to
                    // true or to a non-bool value.
                    foreach (object Custom in oNewItems)
                    {
                        // ツールバーから消された場合以外は、非表示にされた場合のみ対象とする
                        if (!(Custom is RemoveRibbonLinkCustomization))
                        {
                            RuntimePropertyCustomization oCustom = Custom as RuntimePropertyCustomization;
                            if (oCustom == null || oCustom.PropertyName != "IsVisible")
                            {
                                continue;
                            }

                            object oIsVisible = oCustom.NewValue;
                            if (!(oIsVisible is bool) || (bool)oIsVisible)
                            {
                                continue;
                            }
                        }

                        string sTargetName = string.Empty;
                        if (Custom is RemoveRibbonLinkCustomization)
                        {
                            sTargetName = ((RemoveRibbonLinkCustomization)Custom).TargetName;
                        }
                        else if (Custom is RuntimePropertyCustomization)
                        {
                            sTargetName = ((RuntimePropertyCustomization)Custom).TargetName;
                        }

                        // Targets are matched by substring: the first link whose BarItemName
                        // occurs in the target name is removed. The break also stops the
                        // enumeration before the modified collection would be iterated again.
                        foreach (BarItemLinkBase Item in this.dxrRibbon.ToolbarItemLinks)
                        {
                            if (sTargetName.Contains(Item.BarItemName))
                            {
                                this.dxrRibbon.ToolbarItemLinks.Remove(Item);
                                break;
                            }
                        }
                    }
                }
            };

            // Existing links are numbered right away, in toolbar order, starting from 1.
            foreach (BarItemLink Link in this.dxrRibbon.ToolbarItemLinks)
            {
                oSetKeyTip(Link);
            }

            this.Dispatcher.BeginInvoke((Action)(() => oAction()));
            // Switching AllowKeyTips off and back on resets the ribbon's key tip handling after
            // the values above have changed.
            this.dxrRibbon.AllowKeyTips = false;
            this.dxrRibbon.AllowKeyTips = true;
        }

        /// <summary>
        /// ページ数テキストボックスの値をもとにプリセット データ ウィンドウのページを移動します。
        /// </summary>
        private void MovePageWithPageNumberText()
        {
            // カーソルが移動した場合に 0 になってしまう場合があるため、ここで再取得
            string sPageText = Manager.Preset.PresetDataViewModel.FocusedRecordNumberString;
            // Empty text, or text int.TryParse rejects (such as "3a" or a number beyond int
            // range), does nothing. "12" runs the page command with 12. Range checking is left to
            // PageNumber_Validate and to the command itself.
            if (string.IsNullOrEmpty(sPageText))
            {
                return;
            }

            int iPage = 0;
            if (!int.TryParse(sPageText, out iPage))
            {
                return;
            }

            // ページ移動コマンド
            Manager.Preset.PresetDataViewModel.PageCommand.Execute(iPage);
        }

        /// <summary>
        /// プレビューボタンの表示を切り替える。
        /// </summary>
        private void ChangePreviewButton()
        {
            // Only one of the two preview buttons is visible at a time. A PreviewType other than
            // Manual or RealTime leaves both as they were.
            switch (Manager.Preview.ViewModel.PreviewType)
            {
                case EnumPreviewType.Manual:
                    this.dxbbtnPreviewManualStart.IsVisible = true;
                    this.dxbbtnPreviewRealtimeOpenPage.IsVisible = false;
                    break;

                case EnumPreviewType.RealTime:
                    this.dxbbtnPreviewManualStart.IsVisible = false;
                    this.dxbbtnPreviewRealtimeOpenPage.IsVisible = true;
                    break;
            }
        }

        /// <summary>
        /// 編集中のオプション データを保存する。
        /// </summary>
        private void SaveSearchPopupLayout()
        {
            // 編集中なら保存する
            if (Manager.App.OptionData != null
             && Manager.App.OptionData.IsEditing)
            {
                // Saves only when option data exists and is being edited, passing null to
                // SaveOptionData.
                Manager.App.SaveOptionData(null);
            }
        }

        /// <summary>
        /// ウィンドウデザインを保存する。
        /// </summary>
        public void SaveWindowDesign()
        {
            // WaitOne blocks until any other holder of the named mutex releases it, so this write
            // cannot overlap a read or write of the layout and settings files by another instance.
            // ReleaseMutex in finally gives up ownership on both success and failure.
            try
            {
                // mutextオブジェクトを取得を待機する
                m_oMutexObject.WaitOne();

                string sTempFilePath = Main.WindowConfigurationFilePath;
                string sFolderPath = Path.GetDirectoryName(sTempFilePath);
                // The data folder is created on the first save if it does not exist yet.
                if (!Directory.Exists(sFolderPath))
                {
                    Directory.CreateDirectory(sFolderPath);
                }

                // 最大化された浮動パネルのサイズを戻してから保存する
                this.RestoreFloatingPanelSizeFromMaximized();

                // レイアウトを保存する。
                this.dxdLayoutManager.SaveLayoutToXml(sTempFilePath);
            }
            catch (Exception oException)
            {
                // The failure is logged without a second dialog, a warning built from the
                // exception is shown, and the window keeps running with the layout unsaved.
                Manager.Window.HandleException(oException, false);
                MessageBoxBase.ShowWarnningLevelMessage(
                    TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetSaveWindowFailed(oException),
                    MessageBoxButton.OK,
                    null,
                    "#AppName#");
            }
            finally
            {
                // mutexオブジェクトの使用権を解放する
                m_oMutexObject.ReleaseMutex();
            }
        }

        /// <summary>
        /// ウィンドウデザインを復元する。
        /// </summary>
        /// <returns>処理結果。</returns>
        private bool RestoreWindowDesign()
        {
            try
            {
                // mutextオブジェクトを取得を待機する
                m_oMutexObject.WaitOne();

                // The flag is cleared before the restore because the LayoutUpgrade handler
                // registered in the constructor may set it during RestoreLayoutFromXml when the
                // saved major version differs.
                this.m_bIsUnmatchWindowConfigVersion = false;

                bool bReturn = false;
                // レイアウトを設定ファイルを探す。
                string sTempFilePath = Main.WindowConfigurationFilePath;
                if (System.IO.File.Exists(sTempFilePath))
                {
                    // 設定ファイルを読み込む。
                    this.dxdLayoutManager.RestoreLayoutFromXml(sTempFilePath);
                    bReturn = !this.m_bIsUnmatchWindowConfigVersion;
                }

                // レイアウト定義のチェック
                this.DoValidateWindowConfiguration();
                return bReturn;
            }
            catch (Exception oException)
            {
                // An exception anywhere, including a malformed file, shows a warning and falls
                // through to return false, which makes UpdateOpenedScreen build the default
                // layout.
                Manager.Window.HandleException(oException, false);
                MessageBoxBase.ShowWarnningLevelMessage(
                    TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetRestoreWindowFailed(oException),
                    MessageBoxButton.OK,
                    null,
                    "#AppName#");
            }
            finally
            {
                // mutexオブジェクトの使用権を解放する
                m_oMutexObject.ReleaseMutex();
            }

            return false;
        }

        /// <summary>
        /// Ribbonバンドの表示状態を保存する。
        /// </summary>
        private void SaveRibbonDesign()
        {
            try
            {
                // mutextオブジェクトを取得を待機する
                m_oMutexObject.WaitOne();

                string sTempFilePath = Main.ApplicationSettingsFilePath;
                string sFolderPath = Path.GetDirectoryName(sTempFilePath);
                if (!Directory.Exists(sFolderPath))
                {
                    Directory.CreateDirectory(sFolderPath);
                }

                // XML生成
                using (MemoryStream oStream = new MemoryStream())
                {
                    // The document is built in memory as UTF-16, with one element per setting
                    // under a RibbonControl root. Each element's content is a XAML fragment from
                    // XamlWriter.Save, and RestoreRibbonDesign parses the element's first child
                    // back into a value.
                    XmlWriter oXmlWriter = new XmlTextWriter(oStream, Encoding.Unicode);
                    oXmlWriter.WriteStartDocument();

                    // Element：RibbonControl
                    oXmlWriter.WriteStartElement(Main.Const.ApplicationDesignFile.XmlElement.RibbonControl);

                    #region サブ要素

                    // FileVersion
                    oXmlWriter.WriteStartElement(Main.Const.ApplicationDesignFile.XmlElement.RibbonControlElement.FileVersion);

                    // 値
                    XamlWriter.Save(ApplicationSettingsFilenAppVersion.ToString(4), oXmlWriter);

                    oXmlWriter.WriteEndElement();

                    // ToolbarItemLinks
                    oXmlWriter.WriteStartElement(Main.Const.ApplicationDesignFile.XmlElement.RibbonControlElement.ToolbarItemLinks);

                    // 値
                    foreach (BarItemLinkBase Item in this.dxrRibbon.ToolbarItemLinks)
                    {
                        // Every quick access link is serialized in its current order, and
                        // RestoreRibbonDesign adds the links back in that same order.
                        XamlWriter.Save(Item, oXmlWriter);
                    }

                    oXmlWriter.WriteEndElement();

                    // ToolbarShowMode
                    oXmlWriter.WriteStartElement(Main.Const.ApplicationDesignFile.XmlElement.RibbonControlElement.ToolbarShowMode);

                    // 値
                    XamlWriter.Save(this.dxrRibbon.ToolbarShowMode, oXmlWriter);

                    oXmlWriter.WriteEndElement();

                    // IsMinimized
                    oXmlWriter.WriteStartElement(Main.Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsMinimized);

                    // 値
                    XamlWriter.Save(this.dxrRibbon.IsMinimized, oXmlWriter);

                    oXmlWriter.WriteEndElement();

                    // IsKeyGuidanceVisible
                    oXmlWriter.WriteStartElement(Main.Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsKeyGuidanceVisible);

                    // 値
                    XamlWriter.Save(this.ctrlKeyGuidance.IsVisible, oXmlWriter);

                    oXmlWriter.WriteEndElement();

                    // IsStatusBarVisible
                    oXmlWriter.WriteStartElement(Main.Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsStatusBarVisible);

                    // 値
                    XamlWriter.Save(this.StatusBar.IsVisible, oXmlWriter);

                    oXmlWriter.WriteEndElement();

                    #endregion

                    // Element：RibbonControl
                    oXmlWriter.WriteEndDocument();
                    // WriteEndDocument closes the still-open RibbonControl element. Flush moves
                    // the writer's buffered output into the stream, and the seek rewinds it; both
                    // are needed before XDocument.Load can read the complete document.
                    oXmlWriter.Flush();

                    oStream.Seek(0, SeekOrigin.Begin);
                    var oXDocument = XDocument.Load(oStream);

                    string sErrorMessage;
                    // Writing the file is left to the shared SaveFile helper with FileShare.Read,
                    // and any error text comes back through sErrorMessage.
                    TELRIVIA.MLV5.Common.File.Library.SaveFile(sTempFilePath, oXDocument, out sErrorMessage, FileShare.Read);
                }
            }
            catch (Exception oException)
            {
                Manager.Window.HandleException(oException, false);
                MessageBoxBase.ShowWarnningLevelMessage(
                    TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetSaveApplicationSettingFailed(oException),
                    MessageBoxButton.OK,
                    null,
                    "#AppName#");
            }
            finally
            {
                // mutexオブジェクトの使用権を解放する
                m_oMutexObject.ReleaseMutex();
            }
        }

        /// <summary>
        /// Ribbonバンドの表示状態を復元する。
        /// </summary>
        /// <returns>処理結果。</returns>
        public bool RestoreRibbonDesign()
        {
            try
            {
                // mutextオブジェクトを取得を待機する
                m_oMutexObject.WaitOne();

                // 設定ファイルを探す。
                string sTempFilePath = Main.ApplicationSettingsFilePath;
                // Without a file there is nothing to restore. This return inside try still runs
                // finally, so the mutex is released.
                if (!System.IO.File.Exists(sTempFilePath))
                {
                    return false;
                }

                // These defaults apply to any element that is missing or of the wrong type:
                // Default show mode, not minimized, and key guidance and status bar hidden.
                bool bGetFileVersion = false;

                List<BarItemLinkBase> lsToolbarItemLink = new List<BarItemLinkBase>();
                RibbonQuickAccessToolbarShowMode eToolbarShowMode = RibbonQuickAccessToolbarShowMode.Default;
                bool bIsMinimized = false;
                bool bIsKeyGuidanceVisible = false;
                bool bIsStatusBarVisible = false;

                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(sTempFilePath);

                foreach (XmlNode oNode in xmlDocument.DocumentElement.ChildNodes)
                {
                    // FileVersion
                    if (oNode.Name == Main.Const.ApplicationDesignFile.XmlElement.RibbonControlElement.FileVersion)
                    {
                        string sTemp = XamlReader.Parse(oNode.FirstChild.OuterXml) as string;
                        if (string.IsNullOrEmpty(sTemp)
                         || new Version(sTemp).Major != ApplicationSettingsFilenAppVersion.Major)
                        {
                            break;
                        }

                        bGetFileVersion = true;
                    }

                    // ToolbarItemLinks
                    if (oNode.Name == Main.Const.ApplicationDesignFile.XmlElement.RibbonControlElement.ToolbarItemLinks)
                    {
                        foreach (XmlNode oToolbarItemLinkNode in oNode.ChildNodes)
                        {
                            // Each saved link is parsed back and kept only when the bar manager
                            // still has a BarItem with the same name, so links to items that no
                            // longer exist are dropped. Parsed objects that are not BarItemLink
                            // are ignored.
                            object oItem = XamlReader.Parse(oToolbarItemLinkNode.OuterXml);
                            BarItemLink oBarItemLink = oItem as BarItemLink;
                            if (oBarItemLink != null)
                            {
                                IEnumerable<BarItem> oFindResult = from oBarItem
                                                                   in this.dxbManager.Items
                                                                   where oBarItem.Name == oBarItemLink.BarItemName
                                                                   select oBarItem;

                                if (oFindResult != null
                                 && oFindResult.Count() >= 1)
                                {
                                    lsToolbarItemLink.Add(oBarItemLink);
                                }
                            }
                        }

                        continue;
                    }

                    // ToolbarShowMode
                    if (oNode.Name == Main.Const.ApplicationDesignFile.XmlElement.RibbonControlElement.ToolbarShowMode)
                    {
                        // A parsed value of the wrong type leaves the default in place; the same
                        // holds for the three bool settings below.
                        object oItem = XamlReader.Parse(oNode.FirstChild.OuterXml);
                        if (oItem is RibbonQuickAccessToolbarShowMode)
                        {
                            eToolbarShowMode = (RibbonQuickAccessToolbarShowMode)oItem;
                        }
                    }

                    // IsMinimized
                    else if (oNode.Name == Main.Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsMinimized)
                    {
                        object oItem = XamlReader.Parse(oNode.FirstChild.OuterXml);
                        if (oItem is bool)
                        {
                            bIsMinimized = (bool)oItem;
                        }
                    }

                    // IsKeyGuidanceVisible
                    else if (oNode.Name == Main.Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsKeyGuidanceVisible)
                    {
                        object oItem = XamlReader.Parse(oNode.FirstChild.OuterXml);
                        if (oItem is bool)
                        {
                            bIsKeyGuidanceVisible = (bool)oItem;
                        }
                    }

                    // IsStatusBarVisible
                    else if (oNode.Name == Main.Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsStatusBarVisible)
                    {
                        object oItem = XamlReader.Parse(oNode.FirstChild.OuterXml);
                        if (oItem is bool)
                        {
                            bIsStatusBarVisible = (bool)oItem;
                        }
                    }
                }

                // Nothing is applied unless a FileVersion element with a matching major was read.
                if (!bGetFileVersion)
                {
                    return false;
                }

                // ToolbarItemLink
                this.dxrRibbon.ToolbarItemLinks.Clear();
                // The toolbar is cleared and refilled only after the whole file has been parsed,
                // so a parse failure leaves the current toolbar untouched.
                foreach (var Item in lsToolbarItemLink)
                {
                    this.dxrRibbon.ToolbarItemLinks.Add(Item);
                }

                // ToolbarShowMode
                this.dxrRibbon.ToolbarShowMode = eToolbarShowMode;

                // IsMinimized
                this.dxrRibbon.IsMinimized = bIsMinimized;

                // IsKeyGuidanceVisible
                if (bIsKeyGuidanceVisible)
                {
                    // Using the Show and Close helpers, rather than setting flags directly, also
                    // creates the View button bindings the first time.
                    this.ShowGuidance();
                }
                else
                {
                    this.CloseGuidance();
                }

                // IsStatusBarVisible
                if (bIsStatusBarVisible)
                {
                    this.ShowStatus();
                }
                else
                {
                    this.CloseStatus();
                }

                return true;
            }
            catch (Exception oException)
            {
                Manager.Window.HandleException(oException, false);
                MessageBoxBase.ShowWarnningLevelMessage(
                    TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetRestoreApplicationSettingFailed(oException),
                    MessageBoxButton.OK,
                    null,
                    "#AppName#");
            }
            finally
            {
                // mutexオブジェクトの使用権を解放する
                m_oMutexObject.ReleaseMutex();
            }

            return false;
        }

        /// <summary>
        /// レイアウトの状態により復元されなかった浮動パネルのサイズを調整します。
        /// </summary>
        private void RestoreFloatingPanelSizeFromMaximized()
        {
            // Called before the layout is saved. Each maximized floating group gets a concrete
            // size and position, so the saved layout records them instead of the maximized state.
            if (this.dxdLayoutManager.FloatGroups == null)
            {
                return;
            }

            foreach (FloatGroup oGroup in this.dxdLayoutManager.FloatGroups)
            {
                if (oGroup == null)
                {
                    continue;
                }

                if (!oGroup.IsMaximized)
                {
                    continue;
                }

                // The size comes from the first item with a non-zero FloatSize (either dimension
                // being non-zero counts), or 200×200 if no item has one. The location is the
                // group's top-left corner in layout manager coordinates.
                Size oTemp = new Size(200, 200);
                Point oTargetPoint = oGroup.TranslatePoint(new Point(0, 0), this.dxdLayoutManager);
                if (oGroup.Items != null)
                {
                    foreach (BaseLayoutItem oTempItem in oGroup.Items)
                    {
                        if (oTempItem == null)
                        {
                            continue;
                        }

                        if (oTempItem.FloatSize.Height == 0
                         && oTempItem.FloatSize.Width == 0)
                        {
                            continue;
                        }

                        oTemp = oTempItem.FloatSize;
                        break;
                    }
                }

                oGroup.FloatSize = oTemp;
                oGroup.FloatLocation = oTargetPoint;
            }
        }

        /// <summary>
        /// ウィンドウデザインが有効なバージョンかチェックします。
        /// </summary>
        /// <returns>有効な値かどうかを返す。有効ならtrue。</returns>
        private bool DoValidateWindowConfiguration()
        {
            bool bValue;

            // True only when the preset panel exists and is open. Comparing with bExpectValue =
            // true gives the same result as returning bValue.
            bValue = this.dxdPresetDataViewPanel != null && !this.dxdPresetDataViewPanel.IsClosed;
            bool bExpectValue = true;

            if (bValue != bExpectValue)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ウィンドウ表示名称を再設定します。
        /// </summary>
        private void ResetWindowCaption()
        {
            // Captions are reloaded from resources every time a file is opened, after the layout
            // has been restored or rebuilt.
            this.dxdPresetDataViewPanel.Caption = this.GetString("Title.Preset.Caption");
            this.dxdPreviewViewPanel.Caption = this.GetString("Title.Preview.Caption");
            this.dxdLayoutListPanel.Caption = this.GetString("Title.Layout.Caption");
            this.dxdLayoutListPanel.Caption = this.GetString("Title.Layout.Caption");
            this.dxdSortListPanel.Caption = this.GetString("Title.Sort.Caption");
        }

        /// <summary>
        /// プリセット データ ウィンドウを表示します。
        /// </summary>
        private void ShowPresetDataWindow()
        {
            // A closed panel is docked on the left of the root group; an open panel is left where
            // it is.
            LayoutPanel oPresetDataViewPanel = this.dxdPresetDataViewPanel;
            if (oPresetDataViewPanel.IsClosed)
            {
                this.DockPanel(oPresetDataViewPanel, this.RootGroup, DockType.Left);
            }
        }

        /// <summary>
        /// プリセット データ ウィンドウを閉じます。
        /// </summary>
        private void ClosePresetDataWindow()
        {
            if (!this.dxdPresetDataViewPanel.IsClosed)
            {
                this.dxdLayoutManager.DockController.Close(this.dxdPresetDataViewPanel);
            }
        }

        /// <summary>
        /// プレビュー ウィンドウを表示します。
        /// </summary>
        private void ShowPreviewWindow()
        {
            if (this.dxdPreviewViewPanel.IsClosed)
            {
                // A closed preview panel is docked on the right of the root group. The button
                // binding below is set up whether or not docking happened.
                this.DockPanel(this.dxdPreviewViewPanel, this.RootGroup, DockType.Right);
            }

            // プレビュー表示ウインドウボタンのバインド設定
            this.ResetPreviewViewButtonBinding();
        }

        /// <summary>
        /// 一覧ウィンドウ（パネル）を取得します。
        /// </summary>
        /// <param name="eWindow">ウィンドウ種別を指定。</param>
        /// <returns>ウィンドウ（パネル）を返す。</returns>
        private LayoutPanel GetListWindow(EnumListWindow eWindow)
        {
            // Maps the enum to its panel. Any other value throws InvalidOperationException, which
            // also stops ActiveListWindow, CloseListWindow and ShowListWindow.
            switch (eWindow)
            {
                case EnumListWindow.LayoutList:
                    return this.dxdLayoutListPanel;

                case EnumListWindow.SortList:
                    return this.dxdSortListPanel;

                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 一覧ウィンドウを表示します。
        /// </summary>
        /// <param name="eListWindow">ウィンドウ種別を指定。</param>
        private void ShowListWindow(EnumListWindow eListWindow)
        {
            // Placement when the panel is closed: into the bottom auto-hide group that holds a
            // list panel (Fill); otherwise into whichever list panel is open (Fill); otherwise at
            // the bottom of the root group and then hidden. For example, on a fresh open both
            // panels are closed, so LayoutList takes the last path and SortList then finds that
            // hidden group through DefaultListViewGroup and joins it.
            LayoutPanel oTargetPanel = GetListWindow(eListWindow);
            if (oTargetPanel.IsClosed)
            {
                AutoHideGroup oFindGroup = this.DefaultListViewGroup;
                if (oFindGroup != null)
                {
                    this.DockPanel(oTargetPanel, oFindGroup, DockType.Fill);
                }
                else
                {
                    BaseLayoutItem oTargetTabGroup = null;
                    bool bIsHidden = false;
                    DockType eDockType = DockType.Fill;

                    if (!this.dxdLayoutListPanel.IsClosed)
                    {
                        oTargetTabGroup = this.dxdLayoutListPanel;
                    }
                    else if (!this.dxdSortListPanel.IsClosed)
                    {
                        oTargetTabGroup = this.dxdSortListPanel;
                    }
                    else
                    {
                        oTargetTabGroup = this.RootGroup;
                        bIsHidden = true;
                        eDockType = DockType.Bottom;
                    }

                    this.DockPanel(oTargetPanel, oTargetTabGroup, eDockType);
                    if (bIsHidden)
                    {
                        // Hiding right after docking at the bottom is what creates the bottom
                        // auto-hide group that DefaultListViewGroup looks for later.
                        this.dxdLayoutManager.DockController.Hide(oTargetPanel);
                    }
                }
            }

            // 一覧ウィンドウ拡張ボタンのバインド設定
            switch (eListWindow)
            {
                case EnumListWindow.LayoutList:
                    this.ResetLayoutListViewButtonBinding();
                    break;

                case EnumListWindow.SortList:
                    this.ResetSortListViewButtonBinding();
                    break;
            }
        }

        /// <summary>
        /// パネルにドッキングを実行します。
        /// </summary>
        /// <param name="Panel">対象パネル。</param>
        /// <param name="Target">ドッキング対象のコントロール。</param>
        /// <param name="DockType">ドッキング位置。</param>
        /// <returns>ドッキングできたかどうか。</returns>
        private bool DockPanel(BaseLayoutItem Panel, BaseLayoutItem Target, DockType DockType)
        {
            // Returns whether the DockController accepted the dock of Panel against Target at the
            // given position.
            return this.dxdLayoutManager.DockController.Dock(Panel, Target, DockType);
        }

        /// <summary>
        /// ドッキングされているパネルをアクティブにします。
        /// </summary>
        /// <param name="Panel">アクティブ対象のパネル。</param>
        private void ActivateDockPanel(BaseLayoutItem Panel)
        {
            // A closed panel is docked again with DockController's single-argument Dock before it
            // is made the active dock item.
            if (Panel.IsClosed)
            {
                this.dxdLayoutManager.DockController.Dock(Panel);
            }

            if (!Panel.IsActive)
            {
                this.dxdLayoutManager.ActiveDockItem = Panel;
            }
        }

        #endregion

        #region バインド

        /// <summary>
        /// プリセットデータビューボタンのバインド設定を再設定する。
        /// </summary>
        private void ResetPresetDataviewTypeButtonBinding()
        {
            // Each binding is created only once: IsDataBound prevents replacing an existing
            // binding, and UpdateTarget pushes the current source value right away. The relative
            // path resolves against the button's DataContext. EnumMatchToBooleanConverter receives
            // DataViewType, with "PageView" as the parameter here and "ListView" below.
            if (!BindingOperations.IsDataBound(this.dxbbtnDataViewTypePage, BarCheckItem.IsCheckedProperty))
            {
                Binding oStatusCode = new Binding();
                oStatusCode.Path = new PropertyPath("PresetDataViewModel.DataViewType");
                oStatusCode.Mode = BindingMode.OneWay;
                oStatusCode.Converter = new EnumMatchToBooleanConverter();
                oStatusCode.ConverterParameter = "PageView";

                this.dxbbtnDataViewTypePage.SetBinding(BarCheckItem.IsCheckedProperty, oStatusCode);

                BindingExpression oBindingStatusCode = this.dxbbtnDataViewTypePage.GetBindingExpression(BarCheckItem.IsCheckedProperty);
                if (oBindingStatusCode != null)
                {
                    oBindingStatusCode.UpdateTarget();
                }
            }

            if (!BindingOperations.IsDataBound(this.dxbbtnDataViewTypeList, BarCheckItem.IsCheckedProperty))
            {
                Binding oStatusCode = new Binding();
                oStatusCode.Path = new PropertyPath("PresetDataViewModel.DataViewType");
                oStatusCode.Mode = BindingMode.OneWay;
                oStatusCode.Converter = new EnumMatchToBooleanConverter();
                oStatusCode.ConverterParameter = "ListView";

                this.dxbbtnDataViewTypeList.SetBinding(BarCheckItem.IsCheckedProperty, oStatusCode);

                BindingExpression oBindingStatusCode = this.dxbbtnDataViewTypeList.GetBindingExpression(BarCheckItem.IsCheckedProperty);
                if (oBindingStatusCode != null)
                {
                    oBindingStatusCode.UpdateTarget();
                }
            }
        }

        /// <summary>
        /// ページ数の表示のバインド設定を再設定する。
        /// </summary>
        private void ResetPageNumberBinding()
        {
            // 入力したページ数でページ移動
            if (!BindingOperations.IsDataBound(this.dxbedtPageSet, BarEditItem.EditValueProperty))
            {
                // TwoWay with an Explicit trigger: typed values never flow back to
                // FocusedRecordNumber on their own. Moving to a page goes through
                // MovePageWithPageNumberText instead.
                Binding oStatusCode = new Binding();
                oStatusCode.Path = new PropertyPath("PresetDataViewModel.FocusedRecordNumber");
                oStatusCode.Mode = BindingMode.TwoWay;
                oStatusCode.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;

                this.dxbedtPageSet.SetBinding(BarEditItem.EditValueProperty, oStatusCode);
            }

            // Unlike the other reset methods, UpdateTarget runs on every call, so each
            // FocusedRecordNumber change refreshes the box even when the binding already exists.
            BindingExpression oBindingStatusCode = this.dxbedtPageSet.GetBindingExpression(BarEditItem.EditValueProperty);
            if (oBindingStatusCode != null)
            {
                oBindingStatusCode.UpdateTarget();
            }
        }

        /// <summary>
        /// リアルタイムページオープンボタンのバインド設定を再設定する。
        /// </summary>
        private void ResetPreviewRealtimeOpenPageButtonBinding()
        {
            if (!BindingOperations.IsDataBound(this.dxbbtnPreviewRealtimeOpenPage, BarCheckItem.IsCheckedProperty))
            {
                Binding oStatusCode = new Binding();
                // The source is set to the preview view model explicitly instead of coming from
                // the DataContext.
                oStatusCode.Source = Manager.Preview.ViewModel;
                oStatusCode.Path = new PropertyPath("IsRealtimeOpenPage");
                oStatusCode.Mode = BindingMode.OneWay;

                this.dxbbtnPreviewRealtimeOpenPage.SetBinding(BarCheckItem.IsCheckedProperty, oStatusCode);

                BindingExpression oBindingStatusCode = this.dxbbtnPreviewRealtimeOpenPage.GetBindingExpression(BarCheckItem.IsCheckedProperty);
                if (oBindingStatusCode != null)
                {
                    oBindingStatusCode.UpdateTarget();
                }
            }
        }

        /// <summary>
        /// プレビュー表示ウインドウボタンのバインド設定を再設定する。
        /// </summary>
        private void ResetPreviewViewButtonBinding()
        {
            if (!BindingOperations.IsDataBound(this.dxbbtnViewPreview, BarCheckItem.IsCheckedProperty))
            {
                Binding oStatusCode = new Binding();
                // An ElementName binding on the panel's IsClosed, inverted, so the button is
                // checked while the panel is open. The panel's Name must be set and be found in
                // the window's name scope. The layout and sort list buttons below follow the same
                // pattern.
                oStatusCode.ElementName = this.dxdPreviewViewPanel.Name;
                oStatusCode.Path = new PropertyPath("IsClosed");
                oStatusCode.Mode = BindingMode.OneWay;
                oStatusCode.Converter = new InverseBooleanConverter();

                this.dxbbtnViewPreview.SetBinding(BarCheckItem.IsCheckedProperty, oStatusCode);

                BindingExpression oBindingStatusCode = this.dxbbtnViewPreview.GetBindingExpression(BarCheckItem.IsCheckedProperty);
                if (oBindingStatusCode != null)
                {
                    oBindingStatusCode.UpdateTarget();
                }
            }
        }

        /// <summary>
        /// レイアウト定義ファイル表示ウインドウボタンのバインド設定を再設定する。
        /// </summary>
        private void ResetLayoutListViewButtonBinding()
        {
            if (!BindingOperations.IsDataBound(this.dxbbtnViewLayoutFile, BarCheckItem.IsCheckedProperty))
            {
                Binding oStatusCode = new Binding();
                oStatusCode.ElementName = this.dxdLayoutListPanel.Name;
                oStatusCode.Path = new PropertyPath("IsClosed");
                oStatusCode.Mode = BindingMode.OneWay;
                oStatusCode.Converter = new InverseBooleanConverter();

                this.dxbbtnViewLayoutFile.SetBinding(BarCheckItem.IsCheckedProperty, oStatusCode);

                BindingExpression oBindingStatusCode = this.dxbbtnViewLayoutFile.GetBindingExpression(BarCheckItem.IsCheckedProperty);
                if (oBindingStatusCode != null)
                {
                    oBindingStatusCode.UpdateTarget();
                }
            }
        }

        /// <summary>
        /// ソート定義ファイル表示ウインドウボタンのバインド設定を再設定する。
        /// </summary>
        private void ResetSortListViewButtonBinding()
        {
            if (!BindingOperations.IsDataBound(this.dxbbtnViewSortFile, BarCheckItem.IsCheckedProperty))
            {
                Binding oStatusCode = new Binding();
                oStatusCode.ElementName = this.dxdSortListPanel.Name;
                oStatusCode.Path = new PropertyPath("IsClosed");
                oStatusCode.Mode = BindingMode.OneWay;
                oStatusCode.Converter = new InverseBooleanConverter();

                this.dxbbtnViewSortFile.SetBinding(BarCheckItem.IsCheckedProperty, oStatusCode);

                BindingExpression oBindingStatusCode = this.dxbbtnViewSortFile.GetBindingExpression(BarCheckItem.IsCheckedProperty);
                if (oBindingStatusCode != null)
                {
                    oBindingStatusCode.UpdateTarget();
                }
            }
        }

        /// <summary>
        /// キーガイダンス表示ボタンのバインド設定を再設定する。
        /// </summary>
        private void ResetKeyGuidanceViewButtonBinding()
        {
            if (!BindingOperations.IsDataBound(this.dxbbtnViewKeyGuidance, BarCheckItem.IsCheckedProperty))
            {
                Binding oStatusCode = new Binding();
                // Bound to the control's own IsVisible, which is read-only, hence OneWay. It
                // reflects whether the control is actually shown, ancestors included, rather than
                // the view-model flag.
                oStatusCode.ElementName = this.ctrlKeyGuidance.Name;
                oStatusCode.Path = new PropertyPath("IsVisible");
                oStatusCode.Mode = BindingMode.OneWay;

                this.dxbbtnViewKeyGuidance.SetBinding(BarCheckItem.IsCheckedProperty, oStatusCode);

                BindingExpression oBindingStatusCode = this.dxbbtnViewKeyGuidance.GetBindingExpression(BarCheckItem.IsCheckedProperty);
                if (oBindingStatusCode != null)
                {
                    oBindingStatusCode.UpdateTarget();
                }
            }
        }

        /// <summary>
        /// ステータス バー表示ボタンのバインド設定を再設定する。
        /// </summary>
        private void ResetStatusBarViewButtonBinding()
        {
            if (!BindingOperations.IsDataBound(this.dxbbtnViewStatusBar, BarCheckItem.IsCheckedProperty))
            {
                Binding oStatusCode = new Binding();
                oStatusCode.ElementName = this.StatusBar.Name;
                oStatusCode.Path = new PropertyPath("IsVisible");
                oStatusCode.Mode = BindingMode.OneWay;

                this.dxbbtnViewStatusBar.SetBinding(BarCheckItem.IsCheckedProperty, oStatusCode);

                BindingExpression oBindingStatusCode = this.dxbbtnViewStatusBar.GetBindingExpression(BarCheckItem.IsCheckedProperty);
                if (oBindingStatusCode != null)
                {
                    oBindingStatusCode.UpdateTarget();
                }
            }
        }

        #endregion

        #region イベント

        /// <summary>
        /// アプリケーションの状態変更の際に、通知を受ける。
        /// </summary>
        /// <remarks>アプリケーション管理領域ではプロパティ登録のない操作のため、そのまま利用できない。</remarks>
        private void App_StatusChanged(
            EnumOperationMode eOldOperationMode,
            EnumApplicationStatus eOldApplicationStatus,
            EnumOperationMode eNewOperationMode,
            EnumApplicationStatus eNewApplicationStatus)
        {
            // 状態の変更の場合
            if (eOldApplicationStatus != eNewApplicationStatus)
            {
                // 通常状態の場合のみ、ページ数を編集可能
                this.dxbedtPageSet.IsEnabled = eNewApplicationStatus == EnumApplicationStatus.Default;
            }

            // モードの変更の場合
            if (eOldOperationMode != eNewOperationMode)
            {
                // Mode rules: moving from Closed to layout or sort maintenance enables the page
                // box; moving from either maintenance mode to Closed disables it; switching
                // between the two maintenance modes leaves it alone. This check runs after the
                // status check, so when both change in one call the mode rule wins. For example,
                // status returning to Default while the mode becomes Closed ends disabled.
                switch (eOldOperationMode)
                {
                    case EnumOperationMode.Closed:
                        switch (eNewOperationMode)
                        {
                            // なし→一覧、なし→ページの場合は、ページ数を編集可能
                            case EnumOperationMode.PresetLayoutMaintenance:
                            case EnumOperationMode.PresetSortMaintenance:
                                this.dxbedtPageSet.IsEnabled = true;
                                break;
                        }

                        break;

                    case EnumOperationMode.PresetLayoutMaintenance:
                    case EnumOperationMode.PresetSortMaintenance:
                        switch (eNewOperationMode)
                        {
                            // 一覧またはページ→なしの場合は、ページ数を編集不可
                            case EnumOperationMode.Closed:
                                this.dxbedtPageSet.IsEnabled = false;
                                break;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// ウィンドウのソースが初期化された時に発生します。
        /// </summary>
        private void dxrMainWindow_SourceInitialized(object sender, EventArgs e)
        {
            // メインウインドウからハンドルを取得し、ビューワを設定する
            HwndSource oSource = PresentationSource.FromVisual(this) as HwndSource;
            // Registration needs the HWND, which exists from SourceInitialized on.
            // SetClipboardViewer returns the next window in the chain (zero if there is none),
            // which is kept so messages can be forwarded to it. AddHook sends this window's
            // messages to HwndSourceHook.
            if (oSource != null)
            {
                this.m_hInstalledHandle = oSource.Handle;
                this.m_hViewerHandle = Main.SetClipboardViewer(this.m_hInstalledHandle);
                oSource.AddHook(this.HwndSourceHook);
            }
        }

        /// <summary>
        /// プロシージャを拾うためのフック
        /// <paramref name="hwnd">hwnd</paramref>
        /// <paramref name="msg">msg</paramref>
        /// <paramref name="wParam">wParam</paramref>
        /// <paramref name="lParam">lParam</paramref>
        /// <returns>ハンドル。</returns>
        /// </summary>
        private IntPtr HwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // On WM_DRAWCLIPBOARD the Manager is notified and the message is passed on to the next
            // viewer. On WM_CHANGECBCHAIN, wParam is the window leaving and lParam the one after
            // it; if the leaving window is the stored next viewer, lParam takes its place. Either
            // message is forwarded whenever a next viewer exists. handled stays false and zero is
            // returned, so WPF's own processing continues.
            switch (msg)
            {
                // クリップボードの内容に変更があったら知らせる
                case Main.Const.WM_DRAWCLIPBOARD:
                    Manager.Window.NotifyClipboardChanged();
                    if (this.m_hViewerHandle != IntPtr.Zero)
                    {
                        SendMessage(this.m_hViewerHandle, msg, wParam, lParam);
                    }

                    break;

                // ビューワウィンドウが削除された
                case Main.Const.WM_CHANGECBCHAIN:
                    if (this.m_hViewerHandle == wParam)
                    {
                        this.m_hViewerHandle = lParam;
                    }

                    if (this.m_hViewerHandle != IntPtr.Zero)
                    {
                        SendMessage(this.m_hViewerHandle, msg, wParam, lParam);
                    }

                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// ウィンドウがロードされた時に発生します。
        /// </summary>
        private void dxrMainWindow_Load(object sender, RoutedEventArgs e)
        {
            // Splash画面が存在する場合は閉じる
            if (DXSplashScreen.IsActive)
            {
                // Closes the splash screen only if it is shown; Activate then brings the main
                // window to the front.
                DXSplashScreen.Close();
                this.Activate();
            }

            // The recent-files submenu is first built here, and File_RecentFilesChanged rebuilds
            // it later.
            this.UpdateRecentlyFile();
        }

        /// <summary>
        /// ウィンドウが閉じられる時に発生します。
        /// </summary>
        private void dxrMainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 動作中
            if (Manager.App.ApplicationStatus != EnumApplicationStatus.Default)
            {
                // ウィンドウ終了に失敗
                MessageBoxBase.ShowWarnningLevelMessage(
                        GetString("MessageBoxText.W_WarnClosingMainWindow"),
                        MessageBoxButton.OK,
                        null,
                        "#AppName#");

                // キャンセル
                e.Cancel = true;
                return;
            }
            else if (Manager.File.IsOpened)
            {
                // 各機能の終了
                EnumResult eResult = Manager.File.Close();
                // Closing continues only when closing the file returns neither Cancel nor Error.
                // Only then do the remaining steps run: saving option data and ribbon settings,
                // and leaving the clipboard chain with the stored next viewer, so the windows
                // before and after this one stay linked.
                if (eResult == EnumResult.Cancel
                 || eResult == EnumResult.Error)
                {
                    // キャンセル
                    e.Cancel = true;
                    return;
                }
            }

            // 検索条件ボトムポップアップバーの入力中データを確定する。
            this.SaveSearchPopupLayout();

            // Ribbonバンドの表示状態を保存する。
            this.SaveRibbonDesign();

            // ビューワウィンドウを取り除く
            Main.ChangeClipboardChain(this.m_hInstalledHandle, this.m_hViewerHandle);
            Marshal.GetLastWin32Error();
        }

        /// <summary>
        /// ウィンドウがリソースを解放した時に発生します。
        /// </summary>
        private void dxrMainWindow_Closed(object sender, EventArgs e)
        {
            // Cleared once the window is closed, so the hook's forwarding checks see zero.
            this.m_hViewerHandle = IntPtr.Zero;
            this.m_hInstalledHandle = IntPtr.Zero;
        }

        /// <summary>
        /// キーボードのキーが押下された時に発生します。
        /// </summary>
        private void dxrMainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The first key-down with Shift held switches key guidance to its Shift display. The
            // flag stops auto-repeated key-downs from switching it again.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                if (!m_bIsPressingShift)
                {
                    ctrlKeyGuidance.ChangeDisplayCommand(true);
                }

                m_bIsPressingShift = true;
            }

            // Alt, Ctrl, Winキーが押されていなければキーガイドのハンドラーに委譲する。
            if (Keyboard.Modifiers == ModifierKeys.None
                || Keyboard.Modifiers == ModifierKeys.Shift)
            {
                // Only unmodified or Shift-only keys are offered to the key guidance, for example
                // F5 or Shift+F5 but not Ctrl+S. The event is marked handled only when a command
                // ran.
                var key = e.Key;

                // AltキーとF10キーに関する不具合の回避
                if (e.SystemKey == Key.F10)
                {
                    // WPF reports F10 as Key.System, with the real key in SystemKey, so it is
                    // mapped back before the lookup.
                    key = Key.F10;
                }

                if (Manager.Window.KeyGuidanceViewModel.ExecuteKeyCommand(key, m_bIsPressingShift))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// キーボードのキーが離された時に発生します。
        /// </summary>
        private void dxrMainWindow_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Once Shift is no longer held, the guidance display switches back, and only if it had
            // been switched.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
            {
                if (m_bIsPressingShift)
                {
                    ctrlKeyGuidance.ChangeDisplayCommand(false);
                }

                m_bIsPressingShift = false;
            }
        }

        /// <summary>
        /// ウィンドウがアクティブになる時に発生します。
        /// </summary>
        private void dxrMainWindow_Activated(object sender, EventArgs e)
        {
            // On activation, the flag is brought back in line with the real keyboard state, since
            // Shift may have been pressed or released while another window had focus.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                if (!m_bIsPressingShift)
                {
                    ctrlKeyGuidance.ChangeDisplayCommand(true);
                }

                this.m_bIsPressingShift = true;
            }
            else
            {
                if (this.m_bIsPressingShift)
                {
                    ctrlKeyGuidance.ChangeDisplayCommand(false);
                }

                this.m_bIsPressingShift = false;
            }
        }

        /// <summary>
        /// Quick Access ツールバーのBarButtonItemの右クリックメニュー
        /// </summary>
        private void dxrRibbon_RibbonPopupMenuShowing(object sender, RibbonPopupMenuShowingEventArgs e)
        {
            // Items without a BarItem are left alone. In the quick access toolbar, only
            // dxbspbFileOpen has its first menu entry hidden. Elsewhere, the four page toolbar
            // items have their first entry hidden, and every other item keeps its menu unchanged.
            if (e.BarItem == null)
            {
                return;
            }

            // QuckAccessツールバーの場合
            if (e.IsLinkInToolbar)
            {
                if (e.BarItem == this.dxbspbFileOpen)
                {
                    if (e.Menu.ItemLinks.Count > 0)
                    {
                        e.Menu.ItemLinks[0].IsVisible = false;
                    }

                    return;
                }
            }
            else
            {
                // ページツールバーの設定項目は削除する
                if (e.BarItem == this.dxbstcPageSet
                 || e.BarItem == this.dxbedtPageSet
                 || e.BarItem == this.dxbstcTotalPage
                 || e.BarItem == this.dxbstcPadding)
                {
                    if (e.Menu.ItemLinks.Count > 0)
                    {
                        e.Menu.ItemLinks[0].IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// ツールバーのカスタマイズメニューの直前に発生するイベント
        /// ツールバーのメニューを日本語化する
        /// </summary>
        private void dxrRibbon_ToolbarCustomizationMenuShowing(object sender, ToolbarCustomizationMenuShowingEventArgs e)
        {
            // This expects the menu to have at least one item whose first link is a
            // BarButtonItemLink; otherwise indexing or the cast throws. The link's displayed text
            // is compared with the localizer strings captured in the constructor, and on a match
            // UserContent replaces it with the application's own resource text. With no match, the
            // entry stays as it is.
            BarButtonItemLink listItemLink = (BarButtonItemLink)e.Menu.ItemLinks[0].Links[0];
            foreach (KeyValuePair<RibbonControlStringId, string> item in this.m_dictQuickAccessToolBarString)
            {
                if (item.Value.Equals(listItemLink.ActualContent.ToString()))
                {
                    switch (item.Key)
                    {
                        case RibbonControlStringId.QATMinimizeRibbon:
                            listItemLink.UserContent = TELRIVIA.MLV5.Manager.GetString("RibbonPopup.Minimize");
                            break;

                        case RibbonControlStringId.QATAddCommand:
                            listItemLink.UserContent = TELRIVIA.MLV5.Manager.GetString("RibbonPopup.AddToToolbar");
                            break;

                        case RibbonControlStringId.QATRemoveCommand:
                            listItemLink.UserContent = TELRIVIA.MLV5.Manager.GetString("RibbonPopup.RemoveFromToolbar");
                            break;

                        case RibbonControlStringId.QATShowAboveRibbon:
                            listItemLink.UserContent = TELRIVIA.MLV5.Manager.GetString("RibbonPopup.ShowQuickAccessToolbarAboveTheRibbon");
                            break;

                        case RibbonControlStringId.QATShowBelowRibbon:
                            listItemLink.UserContent = TELRIVIA.MLV5.Manager.GetString("RibbonPopup.ShowQuickAccessToolbarBelowTheRibbon");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// ツールバーの右クリックメニューの動作を監視する
        /// </summary>
        private void RuntimeCustomizations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // For a Remove or Reset change, NewItems is null, so this call only renumbers. The
            // second, deferred call renumbers again after the current event has finished.
            this.SetToolBarKeyTip(e.NewItems);

            // メニュー消去時はキーチップを削除する動作が動かないので、本処理を追加しました。
            this.Dispatcher.BeginInvoke((Action)(() => this.SetToolBarKeyTip(null)));
        }

        /// <summary>
        /// 最近使ったファイルが変更された際に発生するイベント
        /// </summary>
        private void File_RecentFilesChanged(object sender, EventArgs e)
        {
            // Rebuilds the whole recent-files submenu from Manager.File's current list.
            this.UpdateRecentlyFile();
        }

        /// <summary>
        /// ページ数の設定値が変更された場合に検証結果を行う。
        /// </summary>
        private void PageNumber_Validate(object sender, ValidationEventArgs e)
        {
            // The value is accepted without checking when there is no app, when the operation mode
            // is Closed, or when there is no window manager.
            int iMinValue = 1;
            string sErrorText = string.Empty;

            if (Manager.App == null)
            {
                e.IsValid = true;
                return;
            }

            // 動作モードが “なし” の場合は処理無し
            if (Manager.App.OperationMode == EnumOperationMode.Closed)
            {
                e.IsValid = true;
                return;
            }

            // Manager.Windowがnullの場合は処理無し
            if (Manager.Window == null)
            {
                e.IsValid = true;
                return;
            }

            // 登録済みページ数 + 新規ページ分
            int iTotalRecordEntryCount = Manager.Preset.PresetDataViewModel.RecordEntryCount;
            // Example: with 5 records and a pending new record, the check uses 1 as the lower
            // bound and 6 as the upper bound, so "7" or "0" fails with the warning text from
            // ValidateNumber.
            if (Manager.Preset.PresetDataViewModel.HasNewRecord)
            {
                iTotalRecordEntryCount++;
            }

            EnumValidateResult eResult = LibUI.ValidateNumber(
                e.Value,
                iMinValue,
                null,
                iMinValue,
                iTotalRecordEntryCount,
                GetString("ItemName.PageNumber"),
                out sErrorText);

            // 型変換エラー・値域上限エラー・値域下限エラー
            if (eResult != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sErrorText, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// ページ数編集ボックスのキーが押された際のイベント
        /// </summary>
        private void dxbedtPageSet_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Managerが無い
            if (Manager.Preset == null
             || Manager.Preset.PresetDataViewModel == null)
            {
                return;
            }

            // Enter
            if (e.Key == Key.Return)
            {
                // エラーが発生してる場合は途中で止める
                if (sender is TextEdit && ((TextEdit)sender).HasValidationError)
                {
                    // Enter with a validation error is left unhandled, so the invalid number is
                    // not applied.
                    return;
                }

                // ページ指定がされていたら画面の再描画を行う
                this.MovePageWithPageNumberText();

                e.Handled = true;
                return;
            }

            // Escape
            if (e.Key == Key.Escape)
            {
                // 表示をもとに戻す
                int? iRecordNumber = Manager.Preset.PresetDataViewModel.FocusedRecordNumber;
                // Escape throws away the typed text and shows the current record number again, or
                // "0" when there is none.
                Manager.Preset.PresetDataViewModel.FocusedRecordNumberString = iRecordNumber.HasValue ? iRecordNumber.Value.ToString() : "0";

                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// ページ数編集ボックスからフォーカスを失う時に発生するイベント
        /// </summary>
        private void dxbedtPageSet_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // ページ指定がされていたら画面の再描画を行う
            this.MovePageWithPageNumberText();
        }

        /// <summary>
        /// パネルのドラック操作が開始される時
        /// </summary>
        private void dxdLayoutManager_ShowingDockHints(object sender, DevExpress.Xpf.Docking.Base.ShowingDockHintsEventArgs e)
        {
            // プリセットデータ作成ウインドウを移動しない
            if (object.Equals(e.DraggingTarget, this.dxdPresetDataViewPanel))
            {
                // The Center hint is removed only while one of the four main panels is being
                // dragged; all other hints stay available.
                e.Disable(DockHint.Center);
            }

            // プレビューウインドウを移動しない
            if (object.Equals(e.DraggingTarget, this.dxdPreviewViewPanel))
            {
                e.Disable(DockHint.Center);
            }

            // レイアウト定義ファイルウインドウを移動しない
            if (object.Equals(e.DraggingTarget, this.dxdLayoutListPanel))
            {
                e.Disable(DockHint.Center);
            }

            // 印刷データ作成ファイルウインドウを移動しない
            if (object.Equals(e.DraggingTarget, this.dxdSortListPanel))
            {
                e.Disable(DockHint.Center);
            }
        }

        /// <summary>
        /// レイアウトアップグレードイベント
        /// </summary>
        private void dxdLayoutManager_LayoutUpgrade(object sender, LayoutUpgradeEventArgs e)
        {
            try
            {
                // 保存されているウインドウ定義ファイルのバージョンが古い場合
                Version oRestoredVersion = new Version(e.RestoredVersion);

                if (oRestoredVersion.Major != Main.WindowConfigurationFileAppVersion.Major)
                {
                    this.m_bIsUnmatchWindowConfigVersion = true;
                }
            }
            catch
            {
                this.m_bIsUnmatchWindowConfigVersion = true;
            }
        }

        /// <summary>
        /// 一覧の入ったパネルロードイベント
        /// </summary>
        private void ListViewGroupItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the two list panels are handled, and only once they are inside a TabbedGroup.
            BaseLayoutItem oLayoutItem = sender as BaseLayoutItem;
            if (oLayoutItem == null)
            {
                return;
            }

            if (oLayoutItem.Parent == null)
            {
                return;
            }

            // 対象ウインドウではない場合は無視する
            if (!oLayoutItem.Equals(this.dxdLayoutListPanel)
             && !oLayoutItem.Equals(this.dxdSortListPanel))
            {
                return;
            }

            // 一覧ウインドウが固定ウインドウ、タブで展開されて
            // いる場合は右クリック メニューを表示しない
            if (oLayoutItem.Parent is TabbedGroup)
            {
                TabbedGroup oTabGroup = oLayoutItem.Parent as TabbedGroup;

                // Eight permission and display properties of the tab group are bound OneWay to
                // ListViewGroupSettings.* on the group's DataContext. Each is bound once, and
                // UpdateTarget applies the current value at once.
                if (!BindingOperations.IsDataBound(oTabGroup, DevExpress.Xpf.Docking.BaseLayoutItem.AllowContextMenuProperty))
                {
                    Binding oBinding = new Binding("ListViewGroupSettings.AllowContextMenu");
                    oBinding.Mode = BindingMode.OneWay;
                    oTabGroup.SetBinding(DevExpress.Xpf.Docking.BaseLayoutItem.AllowContextMenuProperty, oBinding);

                    BindingExpression oBindingStatusCode = oTabGroup.GetBindingExpression(DevExpress.Xpf.Docking.BaseLayoutItem.AllowContextMenuProperty);
                    if (oBindingStatusCode != null)
                    {
                        oBindingStatusCode.UpdateTarget();
                    }
                }

                if (!BindingOperations.IsDataBound(oTabGroup, DevExpress.Xpf.Docking.BaseLayoutItem.AllowCloseProperty))
                {
                    Binding oBinding = new Binding("ListViewGroupSettings.AllowClose");
                    oBinding.Mode = BindingMode.OneWay;
                    oTabGroup.SetBinding(DevExpress.Xpf.Docking.BaseLayoutItem.AllowCloseProperty, oBinding);

                    BindingExpression oBindingStatusCode = oTabGroup.GetBindingExpression(DevExpress.Xpf.Docking.BaseLayoutItem.AllowCloseProperty);
                    if (oBindingStatusCode != null)
                    {
                        oBindingStatusCode.UpdateTarget();
                    }
                }

                if (!BindingOperations.IsDataBound(oTabGroup, DevExpress.Xpf.Docking.BaseLayoutItem.AllowDockProperty))
                {
                    Binding oBinding = new Binding("ListViewGroupSettings.AllowDock");
                    oBinding.Mode = BindingMode.OneWay;
                    oTabGroup.SetBinding(DevExpress.Xpf.Docking.BaseLayoutItem.AllowDockProperty, oBinding);

                    BindingExpression oBindingStatusCode = oTabGroup.GetBindingExpression(DevExpress.Xpf.Docking.BaseLayoutItem.AllowDockProperty);
                    if (oBindingStatusCode != null)
                    {
                        oBindingStatusCode.UpdateTarget();
                    }
                }

                if (!BindingOperations.IsDataBound(oTabGroup, DevExpress.Xpf.Docking.BaseLayoutItem.AllowDragProperty))
                {
                    Binding oBinding = new Binding("ListViewGroupSettings.AllowDrag");
                    oBinding.Mode = BindingMode.OneWay;
                    oTabGroup.SetBinding(DevExpress.Xpf.Docking.BaseLayoutItem.AllowDragProperty, oBinding);

                    BindingExpression oBindingStatusCode = oTabGroup.GetBindingExpression(DevExpress.Xpf.Docking.BaseLayoutItem.AllowDragProperty);
                    if (oBindingStatusCode != null)
                    {
                        oBindingStatusCode.UpdateTarget();
                    }
                }

                if (!BindingOperations.IsDataBound(oTabGroup, DevExpress.Xpf.Docking.BaseLayoutItem.AllowFloatProperty))
                {
                    Binding oBinding = new Binding("ListViewGroupSettings.AllowFloat");
                    oBinding.Mode = BindingMode.OneWay;
                    oTabGroup.SetBinding(DevExpress.Xpf.Docking.BaseLayoutItem.AllowFloatProperty, oBinding);

                    BindingExpression oBindingStatusCode = oTabGroup.GetBindingExpression(DevExpress.Xpf.Docking.BaseLayoutItem.AllowFloatProperty);
                    if (oBindingStatusCode != null)
                    {
                        oBindingStatusCode.UpdateTarget();
                    }
                }

                if (!BindingOperations.IsDataBound(oTabGroup, DevExpress.Xpf.Docking.BaseLayoutItem.AllowHideProperty))
                {
                    Binding oBinding = new Binding("ListViewGroupSettings.AllowHide");
                    oBinding.Mode = BindingMode.OneWay;
                    oTabGroup.SetBinding(DevExpress.Xpf.Docking.BaseLayoutItem.AllowHideProperty, oBinding);

                    BindingExpression oBindingStatusCode = oTabGroup.GetBindingExpression(DevExpress.Xpf.Docking.BaseLayoutItem.AllowHideProperty);
                    if (oBindingStatusCode != null)
                    {
                        oBindingStatusCode.UpdateTarget();
                    }
                }

                if (!BindingOperations.IsDataBound(oTabGroup, DevExpress.Xpf.Docking.BaseLayoutItem.AllowMoveProperty))
                {
                    Binding oBinding = new Binding("ListViewGroupSettings.AllowMove");
                    oBinding.Mode = BindingMode.OneWay;
                    oTabGroup.SetBinding(DevExpress.Xpf.Docking.BaseLayoutItem.AllowMoveProperty, oBinding);

                    BindingExpression oBindingStatusCode = oTabGroup.GetBindingExpression(DevExpress.Xpf.Docking.BaseLayoutItem.AllowMoveProperty);
                    if (oBindingStatusCode != null)
                    {
                        oBindingStatusCode.UpdateTarget();
                    }
                }

                if (!BindingOperations.IsDataBound(oTabGroup, DevExpress.Xpf.Docking.BaseLayoutItem.ShowCloseButtonProperty))
                {
                    Binding oBinding = new Binding("ListViewGroupSettings.ShowCloseButton");
                    oBinding.Mode = BindingMode.OneWay;
                    oTabGroup.SetBinding(DevExpress.Xpf.Docking.BaseLayoutItem.ShowCloseButtonProperty, oBinding);

                    BindingExpression oBindingStatusCode = oTabGroup.GetBindingExpression(DevExpress.Xpf.Docking.BaseLayoutItem.ShowCloseButtonProperty);
                    if (oBindingStatusCode != null)
                    {
                        oBindingStatusCode.UpdateTarget();
                    }
                }
            }
        }

        /// <summary>
        /// プリセット データ ビューモデルの変更イベント
        /// </summary>
        private void PresetDataViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // On a view type switch, the button bindings are checked, the panel content is
            // replaced because Manager.Preset.View is read again, and the page box is enabled only
            // in PageView.
            if (e.PropertyName == "DataViewType")
            {
                // データビュー種別の切り替えボタンのバインド設定を再設定
                this.ResetPresetDataviewTypeButtonBinding();

                // プリセット データ ウインドウの表示リソースを 変更
                this.dxdPresetDataViewPanel.Content = Manager.Preset.View;

                // ページ数編集ボックス
                this.dxbedtPageSet.IsEnabled = (Manager.Preset.PresetDataViewModel.DataViewType == EnumDataView.PageView) ? true : false;
            }
            else if (e.PropertyName == "FocusedRecordNumber")
            {
                // Keeps the page number box in step with the focused record.
                this.ResetPageNumberBinding();
            }
        }

        /// <summary>
        /// プレビュー ビューモデルの変更イベント
        /// </summary>
        private void PreviewViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A PreviewType change swaps the visible preview button. An IsRealtimeOpenPage change
            // makes sure its check binding exists.
            if (e.PropertyName == "PreviewType")
            {
                // プレビュー ボタンの切り返し
                this.ChangePreviewButton();
            }
            else if (e.PropertyName == "IsRealtimeOpenPage")
            {
                // プレビューの表示オプションを反映
                this.ResetPreviewRealtimeOpenPageButtonBinding();
            }
        }

        #endregion

        #endregion
    }
}
