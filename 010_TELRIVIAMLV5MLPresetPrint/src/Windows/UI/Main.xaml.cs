/*
 * Hosts the main window of the preset print tool. It puts the views exposed by Manager into
 * docking panels and keeps the ribbon check buttons in step with panel and bar visibility. It also
 * saves and restores the docking layout and the ribbon state as XML files under
 * ManagerBase.DataFolder. The two restore methods are public, the two save methods run from the
 * Closing handler, and all four wait on one named Mutex before touching their file. The window
 * joins the Win32 clipboard viewer chain when its handle is created and leaves it while closing,
 * and it tells Manager.Window about each clipboard change. Keyboard handlers track Shift to switch
 * the key guidance display and pass keys to the key guidance view model, while quick access
 * toolbar changes trigger renumbering of key tips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Ribbon;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLPresetPrint.Windows.UI {
    using Manager = TELRIVIA.MLV5.MLPresetPrint.Manager;

    /// <summary>
    /// メインウインドウクラスです。
    /// </summary>
    public partial class Main : ThemedWindow {
        /// <summary>
        /// ウインドウ設定ファイルのバージョン不一致
        /// </summary>
        private bool _isUnmatchWindowConfigVersion = true;

        /// <summary>
        /// 排他制御用ミューテックスオブジェクト
        /// </summary>
        private static Mutex _oMutexObject;

        /// <summary>
        /// クイックアクセスツールバー追加メニュー表示文字列
        /// </summary>
        private readonly Dictionary<RibbonControlStringId, string> m_dictQuickAccessToolBarString = new Dictionary<RibbonControlStringId, string>();

        /// <summary>
        /// Shift押下中
        /// </summary>
        private bool m_bIsPressingShift;

        /// <summary>
        /// クリップボードのハンドル
        /// </summary>
        private IntPtr m_hViewerHandle = IntPtr.Zero;

        /// <summary>
        /// 登録されたハンドル
        /// </summary>
        private IntPtr m_hInstalledHandle = IntPtr.Zero;

        #region Clipboard Monitoring Support
        /// <summary>
        /// 指定されたウィンドウを、クリップボード ビューアの一覧の先頭に追加
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetClipboardViewer")]
        private static extern IntPtr SetClipboardViewer(IntPtr hWnd);

        /// <summary>
        /// クリップボード ビューアのチェーンから、指定したウィンドウを削除
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ChangeClipboardChain")]
        private static extern int ChangeClipboardChain(IntPtr hWnd, IntPtr hWndNext);

        /// <summary>
        /// メッセージを送信
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam); 
        #endregion

        #region constructor and properties

        /// <summary>
        /// コンストラクタです
        /// </summary>
        public Main( ) {

            this.InitializeComponent( );

            // The Mutex is created unowned under a fixed Global-prefixed name, so every process
            // that opens the same name shares it. SaveWindowDesign, RestoreWindowDesign,
            // SaveRibbonDesign and RestoreRibbonDesign each wait on it before touching their XML
            // file and release it in their finally block.
            _oMutexObject = new Mutex( false, Const.MLPresetPrintMutexName );

            //日本語化したため、オリジナルの日本語文字列を文字列リストに再登録する。
            m_dictQuickAccessToolBarString.Add(RibbonControlStringId.Menu_Add_ToQuickAccessToolbar, RibbonControlLocalizer.GetString(RibbonControlStringId.Menu_Add_ToQuickAccessToolbar));
            // Each entry keeps the text that RibbonControlLocalizer returns for one quick access
            // toolbar menu command at construction time. dxrRibbon_ToolbarCustomizationMenuShowing
            // compares menu captions against these stored values to find out which command a menu
            // item stands for.
            m_dictQuickAccessToolBarString.Add(RibbonControlStringId.Menu_Minimize_Ribbon, RibbonControlLocalizer.GetString(RibbonControlStringId.Menu_Minimize_Ribbon));
            m_dictQuickAccessToolBarString.Add(RibbonControlStringId.Menu_Remove_FromQuickAccessToolbar, RibbonControlLocalizer.GetString(RibbonControlStringId.Menu_Remove_FromQuickAccessToolbar));
            m_dictQuickAccessToolBarString.Add(RibbonControlStringId.Menu_ShowQuickAccessToolbarAboveRibbon, RibbonControlLocalizer.GetString(RibbonControlStringId.Menu_ShowQuickAccessToolbarAboveRibbon));
            m_dictQuickAccessToolBarString.Add(RibbonControlStringId.Menu_ShowQuickAccessToolbarBelowRibbon, RibbonControlLocalizer.GetString(RibbonControlStringId.Menu_ShowQuickAccessToolbarBelowRibbon));

            //ツールバーに関するイベントを登録
            this.dxrRibbon.ToolbarCustomizationMenuShowing += new ToolbarCustomizationMenuShowingEventHandler(this.dxrRibbon_ToolbarCustomizationMenuShowing);

            //--- Dokingのレイアウトの保存バージョンを指定する。
            DXSerializer.SetLayoutVersion( this.dxdLayoutManager, WindowConfigurationFileAppVersion.ToString( 4 ) );

            //--- Dokingのレイアウトのバージョンが違うときのイベント
            DXSerializer.AddLayoutUpgradeHandler( this.dxdLayoutManager, this.dxdLayoutManager_LayoutUpgrade );

            //--- イベントをハンドル。
            Manager.App.StatusChanged += this.App_StatusChanged;
            // From here on, changes to DataViewType, FocusedRecordNumber, PreviewType and
            // IsRealtimeOpenPage on the two view models re-run the matching button and binding
            // helpers of this window.
            Manager.Preset.PresetDataViewModel.PropertyChanged += this.PresetDataViewModel_PropertyChanged;
            Manager.Preview.ViewModel.PropertyChanged += this.PreviewViewModel_PropertyChanged;

            // Called once here so that the manual-start and realtime-open preview buttons already
            // match the current preview type before any PreviewType change notification arrives.
            this.ChangePreviewButton();

            //--- 各コントロールとテーブルを割り当てる。
            this.dxdPresetDataViewPanel.Content = Manager.Preset.View;
            // Each docking panel shows a view object owned by Manager. The preset data panel is
            // the exception that gets its Content set again later:
            // PresetDataViewModel_PropertyChanged reassigns it on each DataViewType change,
            // because Manager.Preset.View is read again at that point.
            this.dxdDateViewPanel.Content = Manager.Date.DateView;
            this.dxdPreviewViewPanel.Content = Manager.Preview.PreviewView;
            this.dxdLayoutListPanel.Content = Manager.Preset.LayoutListView;
            this.dxdSortListPanel.Content = Manager.Preset.SortListView;
            this.dxdLogViewPanel.Content = Manager.Log.LogView;
            this.dxdErrorViewPanel.Content = Manager.Error.ErrorView;
            this.dxdNumericKeyViewPanel.Content = Manager.NumericKey.NumericKeyView;

            // キーヒントの設定
            this.SetToolBarKeyTip( null );

            // Subscribed after the first SetToolBarKeyTip pass. From then on, each change to the
            // ribbon's runtime customizations calls SetToolBarKeyTip with the new items, and then
            // calls it again with null through the dispatcher so that the numbering restarts from
            // 1.
            this.dxrRibbon.RuntimeCustomizations.CollectionChanged += this.RuntimeCustomizations_CollectionChanged;
        }

        /// <summary>
        /// ウインドウ設定ファイルパスのプロパティ値を取得します。
        /// </summary>
        private static string WindowConfigurationFilePath {
            get {
                // Combined with ManagerBase.DataFolder on every read, so the path follows that
                // folder. SaveWindowDesign creates the folder when it is missing, while
                // RestoreWindowDesign returns false when the file does not exist.
                return Path.Combine(ManagerBase.DataFolder, "MLPresetPrint.Window.xml");
            }
        }

        /// <summary>
        /// ウインドウ設定ファイルアプリバージョンのプロパティ値を取得します。
        /// </summary>
        private static Version WindowConfigurationFileAppVersion {
            get {
                // Only Major and Minor come from Const.WindowLayoutAppVersion, so with the current
                // constants this is 1.0.0.0. The constructor stores its four-part text as the
                // docking layout version, and dxdLayoutManager_LayoutUpgrade compares only its
                // Major part with the version found in a restored file.
                return new Version(Const.WindowLayoutAppVersion.Major, Const.WindowLayoutAppVersion.Minor, 0, 0);
            }
        }

        /// <summary>
        /// アプリケーション設定ファイルパスのプロパティ値を取得します。
        /// </summary>
        private static string ApplicationSettingsFilePath {
            get {
                // Path of the ribbon state file, also under ManagerBase.DataFolder.
                // SaveRibbonDesign writes it and RestoreRibbonDesign reads it, both while holding
                // the shared Mutex.
                return Path.Combine(ManagerBase.DataFolder, "MLPresetPrint.AplicationSettings.xml");
            }
        }

        /// <summary>
        /// アプリケーション設定ファイルアプリバージョンのプロパティ値を取得します。
        /// </summary>
        private static Version ApplicationSettingsFilenAppVersion {
            get {
                return new Version(Const.ApplicationSettingsAppVersion.Major, Const.ApplicationSettingsAppVersion.Minor, 0, 0);
            }
        }

        /// <summary>
        /// メイン ビューモデル。
        /// </summary>
        private MainViewModel ViewModel {
            get {
                // The as cast yields null when DataContext is unset or holds another type, so
                // callers get null rather than an exception.
                return this.DataContext as MainViewModel;
            }
        }

        /// <summary>
        /// キーガイダンス ビューモデル。
        /// </summary>
        private View.KeyGuidanceViewModel KeyGuidanceViewModel {
            get {
                // ShowGuidance and CloseGuidance read and set IsVisible through this cast, so they
                // need the key guidance control's DataContext to be a KeyGuidanceViewModel.
                return this.ctrlKeyGuidance.DataContext as View.KeyGuidanceViewModel;
            }
        }

        /// <summary>
        /// ステータス バー ビューモデル。
        /// </summary>
        private StatusBarViewModel StatusBarViewModel {
            get {
                // ShowStatus and CloseStatus depend on this cast in the same way, so the status
                // bar's DataContext must be a StatusBarViewModel.
                return this.StatusBar.DataContext as StatusBarViewModel;
            }
        }

        /// <summary>
        /// レイアウト ルート。
        /// </summary>
        private LayoutGroup RootGroup {
            get {
                // Root group of the docking manager. It is the dock target whenever a panel is
                // opened against an edge of the window rather than next to another panel.
                return this.dxdLayoutManager.LayoutRoot;
            }
        }

        /// <summary>
        /// デフォルトのリスト画面グループ。
        /// </summary>
        private AutoHideGroup DefaultListViewGroup {
            get {
                IEnumerable<AutoHideGroup> lstGroup = null;

                // Keeps only auto-hide groups docked at the bottom whose items include the layout
                // list panel or the sort list panel. A group whose GetItems returns null is
                // rejected before any Contains call is made on it.
                lstGroup = this.dxdLayoutManager.AutoHideGroups.Where(
                    (oGroup) => {
                            if (oGroup.GetItems() == null) {
                                return false;
                            }

                            if (! (oGroup.DockType == System.Windows.Controls.Dock.Bottom)) {
                                return false;
                            }

                            return
                                oGroup.GetItems().Contains(this.dxdLayoutListPanel) ||
                                oGroup.GetItems().Contains(this.dxdSortListPanel);
                        });

                // Returns the first matching group, or null when there is none. On null,
                // ShowListWindow falls back to docking next to an open list panel or at the bottom
                // of the root. The Where result is lazy, so Count and First each run the filter
                // again.
                if ((lstGroup != null) && (lstGroup.Count() > 0)) {
                    return lstGroup.First();
                }

                return null;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// タイトルを更新をします
        /// </summary>
        public void UpdateTitile( ) {
            try {
                // GetString returns null when the title resource is empty or cannot be formatted,
                // and null joined with EvaluationTitle leaves only EvaluationTitle as the title.
                // For example, a template of the form "{0} {1}" with edition name A and
                // application name B gives "A B", followed by EvaluationTitle.
                this.Title = this.GetString( "TitleBar.Title", Manager.App.OperateEditionName, Manager.App.Name ) + ManagerBase.EvaluationTitle;

                //--- オフラインモード表示
                this.OfflineMode.Visibility = ( Manager.App.IsStartOffline ) ? Visibility.Visible : Visibility.Collapsed;
            }
            catch ( Exception ex ) {
                // Failures here are only logged. bShowMessage is false, so no message box appears
                // while the title is being updated.
                this.HandleException( ex, false );
            }
        }

        /// <summary>
        /// プリセットデータウインドウをアクティブかつ最前に出す
        /// </summary>
        public void ActivePresetDataWindow( ) {
            // ShowPresetDataWindow docks the panel on the left of the root if it was closed. The
            // activation below runs only when the panel is open but not active, so an already
            // active panel is left alone.
            this.ShowPresetDataWindow( );

            if ( this.dxdPresetDataViewPanel.IsClosed == false &&
                this.dxdPresetDataViewPanel.IsActive == false ) {
                this.ActivateDockPanel( this.dxdPresetDataViewPanel );
            }
        }

        /// <summary>
        /// プレビューウインドウをアクティブかつ最前に出す
        /// </summary>
        public void ActivePreviewWindow( ) {
            // ShowPreviewWindow also rebinds the preview view button, so its check state follows
            // the panel's IsClosed again before the panel is brought forward.
            this.ShowPreviewWindow( );

            if ( this.dxdPreviewViewPanel.IsClosed == false &&
                this.dxdPreviewViewPanel.IsActive == false ) {
                this.ActivateDockPanel( this.dxdPreviewViewPanel );
            }
        }

        /// <summary>
        /// 日付基本設定ウインドウをアクティブかつ最前に出す
        /// </summary>
        public void ActiveDateWindow( ) {
            // ShowDateWindow picks where to dock a closed date panel from the preview panel's
            // state, and it rebinds the date view button before the activation check below.
            this.ShowDateWindow( );

            if ( this.dxdDateViewPanel.IsClosed == false &&
                this.dxdDateViewPanel.IsActive == false ) {
                this.ActivateDockPanel( this.dxdDateViewPanel );
            }
        }

        /// <summary>
        /// 日付ウインドウを閉じる
        /// </summary>
        public void CloseDateWindow( ) {
            // Closing through the dock controller sets the panel's IsClosed to true. The rebinding
            // afterwards lets the ribbon check button follow IsClosed again even if a click had
            // replaced its binding.
            if ( this.dxdDateViewPanel.IsClosed == false ) {

                this.dxdLayoutManager.DockController.Close( this.dxdDateViewPanel );
            }

            this.ResetDateViewButtonBinding( );
        }

        /// <summary>
        /// プレビューウインドウを閉じる
        /// </summary>
        public void ClosePreviewWindow( ) {
            if ( this.dxdPreviewViewPanel.IsClosed == false ) {

                this.dxdLayoutManager.DockController.Close( this.dxdPreviewViewPanel );
            }

            this.ResetPreviewViewButtonBinding( );
        }

        /// <summary>
        /// NumericKeyウィンドウをアクティブかつ最前に出す
        /// </summary>
        public void ActiveNumericKeyWindow( ) {
            // ShowNumericKeyWindow docks a closed panel on the right of the root and rebinds the
            // numeric key view button, in the same way as the preview panel.
            this.ShowNumericKeyWindow( );

            if ( this.dxdNumericKeyViewPanel.IsClosed == false &&
                this.dxdNumericKeyViewPanel.IsActive == false ) {
                this.ActivateDockPanel( this.dxdNumericKeyViewPanel );
            }
        }

        /// <summary>
        /// NumericKeyウインドウを閉じる
        /// </summary>
        public void CloseNumericKeyWindow( ) {
            if ( this.dxdNumericKeyViewPanel.IsClosed == false ) {

                this.dxdLayoutManager.DockController.Close( this.dxdNumericKeyViewPanel );
            }

            this.ResetNumericKeyViewButtonBinding( );
        }

        /// <summary>
        /// リストビューをアクティブかつ最前に出す
        /// </summary>
        /// <param name="eListWindow">リストビューウインドウ種別</param>
        public void ActiveListWindow( EnumListWindow eListWindow ) {
            // ShowListWindow opens the panel if needed and rebinds its button. An eListWindow
            // value outside the four list kinds throws InvalidOperationException from
            // GetListWindow inside that call, before any activation happens.
            this.ShowListWindow( eListWindow );

            LayoutPanel oLayoutPanel = this.GetListWindow( eListWindow );
				
            if(oLayoutPanel.IsClosed == false &&
                oLayoutPanel.IsActive == false) {
                ActivateDockPanel( oLayoutPanel );
            }
        }

        /// <summary>
        /// リストビューを閉じる
        /// </summary>
        /// <param name="eListWindow">リストビューウインドウ種別</param>
        public void CloseListWindow( EnumListWindow eListWindow ) {
            // An unknown kind throws here and nothing is closed. For the four known kinds, the
            // switch below rebinds the matching view button after the panel has been closed.
            LayoutPanel oLayoutpanel = this.GetListWindow( eListWindow );

            if ( oLayoutpanel.IsClosed == false ) {
                this.dxdLayoutManager.DockController.Close( oLayoutpanel );
            }

            switch ( eListWindow ) {
                case EnumListWindow.LayoutList:
                    this.ResetLayoutListViewButtonBinding( );
                    break;
                case EnumListWindow.SortList:
                    this.ResetSortListViewButtonBinding( );
                    break;
                case EnumListWindow.Log:
                    this.ResetLogViewButtonBinding( );
                    break;
                case EnumListWindow.Error:
                    this.ResetErrorViewButtonBinding( );
                    break;
            }
        }

        /// <summary>
        /// 説明画面を開く
        /// </summary>
        public void ShowGuidance( ) {
            //--- キーガイダンスの表示
            if ( this.KeyGuidanceViewModel.IsVisible == false ) {
                this.KeyGuidanceViewModel.IsVisible = true;
            }

            // The rebinding runs whether or not the visibility changed, so a check button whose
            // binding a click had replaced follows the control's IsVisible again.
            this.ResetKeyGuidanceViewButtonBinding( );
        }

        /// <summary>
        /// 説明画面を閉じる
        /// </summary>
        public void CloseGuidance( ) {
            //--- キーガイダンスの非表示
            if ( this.KeyGuidanceViewModel.IsVisible == true ) {
                this.KeyGuidanceViewModel.IsVisible = false;
            }

            this.ResetKeyGuidanceViewButtonBinding( );
        }

        /// <summary>
        /// ステータス画面を開く
        /// </summary>
        public void ShowStatus( ) {
            //--- ステータスバーの表示
            if ( this.StatusBarViewModel.IsVisible == false ) {
                this.StatusBarViewModel.IsVisible = true;
            }

            // The same rebinding as for the key guidance: the status bar check button gets its
            // IsVisible binding back even when the visibility was already as requested.
            this.ResetStatusBarViewButtonBinding( );
        }

        /// <summary>
        /// ステータス画面を閉じる
        /// </summary>
        public void CloseStatus( ) {
            //--- ステータスバーの非表示
            if ( this.StatusBarViewModel.IsVisible == true ) {
                this.StatusBarViewModel.IsVisible = false;
            }

            this.ResetStatusBarViewButtonBinding( );
        }

        /// <summary>
        /// Windowのキャプションを再割り当てする。
        /// </summary>
        public void ResetWindowCaption( ) {

            // The captions are read from the window resources on every call, so calling this after
            // the resources change refreshes the captions of all eight docking panels.
            this.dxdPresetDataViewPanel.Caption = this.GetString( "Title.Preset.Caption" );
            this.dxdDateViewPanel.Caption = this.GetString( "Title.Date.Caption" );
            this.dxdPreviewViewPanel.Caption = this.GetString( "Title.Preview.Caption" );
            this.dxdLayoutListPanel.Caption = this.GetString( "Title.Layout.Caption" );
            this.dxdLayoutListPanel.Caption = this.GetString( "Title.Layout.Caption" );
            this.dxdSortListPanel.Caption = this.GetString( "Title.Sort.Caption" );
            this.dxdLogViewPanel.Caption = this.GetString( "Title.Log.Caption" );
            this.dxdErrorViewPanel.Caption = this.GetString( "Title.Error.Caption" );
            this.dxdNumericKeyViewPanel.Caption = this.GetString( "Title.NumericKey.Caption" );
        }

        #endregion

        #region private methods

        /// <summary>
        /// 文字列リソースから文字列を取得します
        /// </summary>
        /// <param name="sKey">文字列リソースのキー文字列</param>
        /// <returns>変換後の文字列。(Properties/Resources参照)対象の文字列が存在しなかった場合は null。</returns>
        private string GetString( string sKey ) {
            // FindResource searches the resources of this window and the resources above it. A
            // resource that is not a string becomes null through the as cast before it goes to
            // LibString.ConvertEscapeSequence.
            return LibString.ConvertEscapeSequence( this.FindResource( sKey ) as string );
        }

        /// <summary>
        /// 文字列リソースから文字列を取得します
        /// </summary>
        /// <param name="sKey">文字列リソースのキー文字列</param>
        /// <param name="oArgs">string.Format メソッドの引数リストで使用する可変パラメータ</param>
        /// <returns>変換後の文字列。(Properties/Resources参照)対象の文字列が存在しなかった場合は null。</returns>
        private string GetString( string sKey, params object[ ] oArgs ) {
            // string.Format needs a template, so a missing or empty template returns null before
            // formatting is tried.
            string sText = this.GetString( sKey );

            if ( string.IsNullOrEmpty( sText ) ) {
                return null;
            }

            try {
                // A template whose placeholders do not match the arguments makes string.Format
                // throw, and the bare catch below turns that into null. For example, "{0} {1}"
                // with a single argument returns null instead of throwing.
                return string.Format( sText, oArgs );
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// エラーメッセージとして例外メッセージを表示します
        /// </summary>
        /// <param name="sTextKey">メッセージテキストキー文字列</param>
        /// <param name="oException">例外情報</param>
        private void ShowExceptionMessage( string sTextKey, Exception oException ) {
            bool bSuccess = false;
            string sText = string.Empty;

            //--- 前詰のエラーメッセージを決める
            try {
                // An empty key means no leading line. Otherwise the text comes from GetString, and
                // if that lookup throws, the catch leaves sText at its initial empty value.
                if ( string.IsNullOrEmpty( sTextKey ) ) {
                    //--- 前詰の指定なし
                    sText = string.Empty;
                }
                else {
                    sText = this.GetString( sTextKey );
                }

            }
            catch {
                bSuccess = false;
            }

            if ( bSuccess == false ) {
                StringBuilder oBuilder = new StringBuilder();

                // Any resource text goes on its own line before the exception message. For
                // example, the text "Save failed" and an exception message "Access denied" give
                // those two lines in that order.
                if ( string.IsNullOrEmpty( sText ) == false ) {
                    oBuilder.AppendLine( sText );
                }


                if ( oException != null ) {
                    //--- 例外の情報を付け加える（とりあえずメッセージだけ）
                    oBuilder.Append( oException.Message );
                }

                // Shown through MessageBoxBase as an error-level message with a single OK button
                // and "#AppName#" passed as the caption argument.
                MessageBoxBase.ShowErrorLevelMessage( oBuilder.ToString( ), MessageBoxButton.OK, null, "#AppName#" );
            }
        }

        /// <summary>
        /// 例外を扱います
        /// </summary>
        /// <param name="oException">捕捉した例外</param>
        /// <param name="bShowMessage">エラーメッセージを表示するなら true を指定</param>
        private void HandleException( Exception oException, bool bShowMessage ) {
            // Passes an empty text key, so any message that gets shown carries only the exception
            // text.
            this.HandleException( "", oException, bShowMessage );
        }

        /// <summary>
        /// 例外を扱います
        /// </summary>
        /// <param name="sTextKey">エラーメッセージ表示前にログに出力するメッセージのテキストキー文字列</param>
        /// <param name="oException">捕捉した例外</param>
        /// <param name="bShowMessage">エラーメッセージを表示するなら true を指定</param>
        private void HandleException( string sTextKey, Exception oException, bool bShowMessage ) {
            //--- 例外ログを出力する
            Manager.App.OutputExceptionLog( oException );

            // Logging through Manager.App always happens first. The message box is optional and
            // appears only when the caller passes true.
            if ( bShowMessage ) {
                //--- エラーメッセージの表示
                this.ShowExceptionMessage( sTextKey, oException );
            }
        }

        /// <summary>
        /// アイテムのキーヒントを設定する
        /// </summary>
        /// <param name="oNewItems"></param>
        private void SetToolBarKeyTip(IList oNewItems)
        {
           //--- キーヒントの番号
           int iKeyTipIndex = 1;

           //--- アイテムのバーリンクにキーヒントを設定する
           Action<BarItemLinkBase> setKeyTip = (oItem) =>
           {
               // The lambda captures iKeyTipIndex, so numbering continues across the immediate
               // pass and the dispatcher pass below instead of restarting. Indexes 1 to 9 become
               // the digits 1 to 9.
               if (iKeyTipIndex < 10)
               {
                   oItem.KeyTip = iKeyTipIndex.ToString();
               }
               else
               {
                   string sKeyTip = string.Empty;
                   // From 10 on, a tip is a run of zeros followed by a letter. The number of zeros
                   // is (index - 10) / 26 + 1, and the letter steps through A to Z by (index - 10)
                   // % 26. For example, 10 gives 0A, 35 gives 0Z, 36 gives 00A, 61 gives 00Z and
                   // 62 gives 000A.
                   for (int iCount = 0; iCount <= (iKeyTipIndex - 10) / 26; iCount++)
                   {
                       sKeyTip += "0";
                   }
                   sKeyTip += char.ConvertFromUtf32((iKeyTipIndex - 10) % 26 + 65);
                   oItem.KeyTip = sKeyTip;
               }

               // Incremented after each link, so the tips follow the order in which links are
               // visited: existing toolbar links first, then links moved in from the customized
               // collection.
               iKeyTipIndex++;
           };

           //--- 現在のツールバーのバーリンクにキーヒントを設定する
           foreach (BarItemLink Item in this.dxrRibbon.ToolbarItemLinks)
           {
               // The first pass numbers the links already in ToolbarItemLinks, starting from 1.
               setKeyTip(Item);
           }

           //--- アイテムのバーリンクのキー文字を格納推します
           this.Dispatcher.BeginInvoke(new Action(() =>
           {
               //クイックアクセスツールバーからカスタム化のバーリンクコレクションを取得する
               CustomizedBarItemLinkCollection customizedBarItemLinks = this.dxrRibbon.Toolbar.CustomizedItems;

               //---　カスタマイズがあれば、それをカスタマイズ前にして格納する
               if (customizedBarItemLinks != null
                   && customizedBarItemLinks.Any())
               {
                   // This block runs later from the dispatcher queue. Each link found in
                   // Toolbar.CustomizedItems gets the next key tip and is added to
                   // ToolbarItemLinks, and the customized collection is then cleared, so those
                   // links remain only in ToolbarItemLinks.
                   foreach (BarItemLinkBase Item in customizedBarItemLinks)
                   {
                       setKeyTip(Item);
                       //--- カスタマイズ前に追加
                       this.dxrRibbon.ToolbarItemLinks.Add(Item);
                   }

                   // カスタマイズ後は削除
                   customizedBarItemLinks.Clear();
               }

               //--- 実行時のアイテムのバーリンクがあれば格納する
               if (oNewItems != null)
               {
                   //--- 実行時のアイテムのバーリンクのカスタマイズのリストを処理する
                   foreach (object runtimeCustomization in oNewItems)
                   {
                       // Only two kinds of runtime customization count as a removal: a
                       // RemoveRibbonLinkCustomization, and a RuntimePropertyCustomization that
                       // sets IsVisible to false. Every other kind is skipped by the continue
                       // below.
                       bool bIsRemoved = false;
                       string customizationName = string.Empty;

                       //--- アイテムのバーリンクリムーブ状態の場合
                       if (runtimeCustomization is RemoveRibbonLinkCustomization)
                       {
                           bIsRemoved = true;
                           customizationName = ((RemoveRibbonLinkCustomization)runtimeCustomization).TargetName;
                       }
                       //--- アイテムのバーリンク非表示状態の場合
                       else if (runtimeCustomization is RuntimePropertyCustomization)
                       {
                           RuntimePropertyCustomization propertyCustomization = (RuntimePropertyCustomization)runtimeCustomization;

                           // The type test on NewValue comes before the cast, so an IsVisible
                           // customization whose new value is not a bool is not treated as a
                           // removal.
                           if (propertyCustomization.PropertyName == "IsVisible"
                               && propertyCustomization.NewValue is bool
                               && !(bool)propertyCustomization.NewValue)
                           {
                               bIsRemoved = true;
                               customizationName = propertyCustomization.TargetName;
                           }
                       }

                       if (!bIsRemoved)
                       {
                           continue;
                       }

                       //--- それに一致するアイテムのバーリンクを削除する
                       foreach (BarItemLinkBase Item in this.dxrRibbon.ToolbarItemLinks)
                       {
                           // Matching is by substring: the customization's TargetName only has to
                           // contain the link's BarItemName, and only the first such link is
                           // removed. Breaking right after Remove keeps the foreach from going on
                           // over the changed collection.
                           if (customizationName.Contains(Item.BarItemName))
                           {
                               this.dxrRibbon.ToolbarItemLinks.Remove(Item);
                               break;
                           }
                       }
                   }
               }
           }));

           //--- キーヒントを反映させる
           this.dxrRibbon.AllowKeyTips = false;
           // The toggle runs at the end of the immediate pass, which is before the queued
           // dispatcher block above. RuntimeCustomizations_CollectionChanged queues a second call
           // with null after the first, so links moved in by the dispatcher block are numbered
           // again from 1 in that later call.
           this.dxrRibbon.AllowKeyTips = true;
        }
        /// <summary>
        /// 次のページをキーの押下で行う。
        /// </summary>
        private void MovePageWithPageNumberText( ) {
            int iPageNumber;
            // Reads the text form of the record number rather than FocusedRecordNumber itself.
            // Empty or non-integer text is ignored and the page stays the same. For example, "3"
            // executes PageCommand with 3, while "3a" does nothing.
            string sPageNumber = Manager.Preset.PresetDataViewModel.FocusedRecordNumberString;

            if ( string.IsNullOrEmpty( sPageNumber ) ) {
                return;
            }

            if ( !int.TryParse( sPageNumber, out iPageNumber ) ) {
                return;
            }

            Manager.Preset.PresetDataViewModel.PageCommand.Execute( iPageNumber );
        }

        /// <summary>
        /// Previewの処理をします。
        /// </summary>
        private void ChangePreviewButton( ) {
            // For RealTime and Manual, exactly one of the two preview buttons is visible. Any
            // other PreviewType value leaves both buttons as they were.
            switch ( Manager.Preview.ViewModel.PreviewType ) {
                case Common.Preview.EnumPreviewType.RealTime:
                    this.dxbbtnPreviewManualStart.IsVisible = false;
                    this.dxbbtnPreviewRealtimeOpenPage.IsVisible = true;
                    break;
                case Common.Preview.EnumPreviewType.Manual:
                    this.dxbbtnPreviewManualStart.IsVisible = true;
                    this.dxbbtnPreviewRealtimeOpenPage.IsVisible = false;
                    break;
            }
        }

        /// <summary>
        /// 編集中のオプションデータを保存する
        /// </summary>
        private void SaveSearchPopupLayout( ) {

            // OptionData is saved only while it is flagged as being edited, and a null OptionData
            // skips the save.
            if ( Manager.App.OptionData != null && Manager.App.OptionData.IsEditing ) {

                Manager.App.SaveOptionData( null );
            }
        }

        /// <summary>
        /// ウインドウ状態を保存します
        /// </summary>
        private void SaveWindowDesign( ) {
            try {

                // WaitOne has no timeout. The release in finally runs on every exit path,
                // including the error path after the warning message.
                _oMutexObject.WaitOne( );

                string sSaveFilePath = WindowConfigurationFilePath;

                //--- フォルダの存在チェック （なければ作る）
                string sDirectory = Path.GetDirectoryName( sSaveFilePath );
                // The data folder is created on demand, so a first save with no folder still
                // succeeds. Before the layout is written, RestoreFloatingPanelSizeFromMaximized
                // gives maximized float groups a stored size and position.
                if ( !Directory.Exists( sDirectory ) ) {
                    Directory.CreateDirectory( sDirectory );
                }

                //Maximizedされている場合元のサイズに戻す
                this.RestoreFloatingPanelSizeFromMaximized( );

                //--- ファイルに保存する
                this.dxdLayoutManager.SaveLayoutToXml( sSaveFilePath );
            }
            catch ( Exception ex ) {
                // A failure is logged without the generic error box and then reported as a
                // warning, built from the exception by the shared message text helper.
                TELRIVIA.MLV5.MLPresetPrint.Manager.Window.HandleException( ex, false );
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage( TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetSaveWindowFailed( ex ), MessageBoxButton.OK, null, "#AppName#" );
            }
            finally {
                _oMutexObject.ReleaseMutex( );
            }
        }

        /// <summary>
        /// ウインドウ状態を復元する
        /// </summary>
        /// <returns>復元したら true を返す。未登録などで復元されなかったら false</returns>
        public bool RestoreWindowDesign( ) {
            try {

                _oMutexObject.WaitOne( );

                // The flag is cleared just before restoring. RestoreLayoutFromXml raises the
                // layout upgrade event registered in the constructor when the stored version
                // differs, and that handler sets the flag back to true on a major mismatch or an
                // unreadable version.
                this._isUnmatchWindowConfigVersion = false;

                string sSaveFilePath = WindowConfigurationFilePath;

                //--- ファイルがない場合
                if ( !System.IO.File.Exists( sSaveFilePath ) ) {
                    // With no file, false is returned before RestoreLayoutFromXml is called, so
                    // the current docking layout is left unchanged.
                    return false;
                }

                // 状態を復元する
                this.dxdLayoutManager.RestoreLayoutFromXml( sSaveFilePath );

                if ( this._isUnmatchWindowConfigVersion ) {
                    //--- バージョンアップ後 復元失敗の場合は、falseを返す
                    return false;
                }

                //--- ウインドウの状態の整合チェック
                this.DoValidateWindowConfiguration( );

                //--- ウインドウの状態を復元出来た場合は、trueを返す
                return true;
            }
            catch ( Exception ex ) {
                TELRIVIA.MLV5.MLPresetPrint.Manager.Window.HandleException( ex, false );
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage( TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetRestoreWindowFailed( ex ), MessageBoxButton.OK, null, "#AppName#" );
                // Any exception, such as malformed XML in the layout file, ends here with logging,
                // a warning message and false. The finally block still releases the Mutex.
                return false;
            }
            finally {
                _oMutexObject.ReleaseMutex( );
            }
        }


        #region Ribbonのデザインキットの保存や復元をしている

        /// <summary>
        /// Ribbonコントロールの状態を保存します
        /// </summary>
        private void SaveRibbonDesign( ) {

            try {

                _oMutexObject.WaitOne( );

                string sSaveFilePath = ApplicationSettingsFilePath;

                //--- フォルダの存在チェック （なければ作る）
                var sDirectory = Path.GetDirectoryName( sSaveFilePath );
                if ( !Directory.Exists( sDirectory ) ) {
                    Directory.CreateDirectory( sDirectory );
                }

                // The document is assembled in a MemoryStream, read back as an XDocument and only
                // then handed to Common.File.Library.SaveFile, so an exception while writing
                // elements happens before SaveFile is reached.
                using ( MemoryStream ms = new MemoryStream( ) ) {
                    
                    // XmlTextWriter over the memory stream with Encoding.Unicode.
                    // WriteStartDocument adds the XML declaration, and one root element holds one
                    // child element per saved value.
                    XmlWriter writer = new XmlTextWriter( ms, Encoding.Unicode );

                    writer.WriteStartDocument( );

                    // アプリケーション設定ファイル出力開始
                    writer.WriteStartElement( Const.ApplicationDesignFile.XmlElement.RibbonControl );
                    
                    // ファイルバージョン要素開始
                    writer.WriteStartElement( Const.ApplicationDesignFile.XmlElement.RibbonControlElement.FileVersion );
                    XamlWriter.Save( ApplicationSettingsFilenAppVersion.ToString( 4 ), writer );
                    // ファイルバージョン要素終了
                    writer.WriteEndElement( );

                    // ToolbarItemLinks要素開始
                    writer.WriteStartElement( Const.ApplicationDesignFile.XmlElement.RibbonControlElement.ToolbarItemLinks );
                    // Every quick access toolbar link is saved as its own fragment in toolbar
                    // order, and RestoreRibbonDesign adds them back in that same order.
                    foreach ( BarItemLinkBase oBarItemLink in this.dxrRibbon.ToolbarItemLinks ) {
                        XamlWriter.Save( oBarItemLink, writer );
                    }
                    // ToolbarItemLinks要素終了
                    writer.WriteEndElement( );

                    // ToolbarShowMode要素開始
                    writer.WriteStartElement( Const.ApplicationDesignFile.XmlElement.RibbonControlElement.ToolbarShowMode );
                    XamlWriter.Save( this.dxrRibbon.ToolbarShowMode, writer );
                    // ToolbarShowMode要素終了
                    writer.WriteEndElement( );

                    // IsMinimized要素開始
                    writer.WriteStartElement( Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsMinimized );
                    XamlWriter.Save( this.dxrRibbon.IsMinimized, writer );
                    // IsMinimized要素終了
                    writer.WriteEndElement( );

                    // IsKeyGuidanceVisible要素開始
                    writer.WriteStartElement( Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsKeyGuidanceVisible );
                    XamlWriter.Save( this.ctrlKeyGuidance.IsVisible, writer );
                    // IsKeyGuidanceVisible要素終了
                    writer.WriteEndElement( );

                    // IsStatusBarVisible要素開始
                    writer.WriteStartElement( Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsStatusBarVisible );
                    XamlWriter.Save( this.StatusBar.IsVisible, writer );
                    // IsStatusBarVisible要素終了
                    writer.WriteEndElement( );

                    // ドキュメント終了
                    writer.WriteEndDocument( );
                    // Flush pushes the buffered writer output into the stream, and Seek then
                    // rewinds it to position 0 so that XDocument.Load reads the whole document.
                    writer.Flush( );

                    ms.Seek( 0, SeekOrigin.Begin );

                    string sFilePath;
                    XDocument xmlDocument = XDocument.Load( ms );

                    // The parsed document is written through the shared file helper with
                    // FileShare.Read.
                    Common.File.Library.SaveFile( sSaveFilePath, xmlDocument, out sFilePath, FileShare.Read );
                }
            }
            catch (Exception ex) {
                TELRIVIA.MLV5.MLPresetPrint.Manager.Window.HandleException( ex, false );
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage( TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetSaveApplicationSettingFailed( ex ), MessageBoxButton.OK, null, "#AppName#" );
            }
            finally {
                _oMutexObject.ReleaseMutex( );
            }
        }

        /// <summary>
        /// Ribbonコントロールの状態を復元する
        /// </summary>
        /// <returns>復元したらtrueを返す。未登録などで復元されなかったらfalse</returns>
        public bool RestoreRibbonDesign( ) {

            try {

                _oMutexObject.WaitOne( );

                string sSaveFilePath = ApplicationSettingsFilePath;

                //--- ファイルがない場合
                if ( !System.IO.File.Exists( sSaveFilePath ) ) {
                    return false;
                }

                // Parsed values are first gathered in locals and applied only after the whole file
                // has been read and the version accepted, so a rejected file leaves the ribbon
                // unchanged.
                bool bIsVersionCompatible = false;
                List<BarItemLinkBase> lstBarItemLink = new List<BarItemLinkBase>( );
                RibbonQuickAccessToolbarShowMode eToolbarShowMode = default( RibbonQuickAccessToolbarShowMode );
                bool bIsMinimized = false;
                bool bIsKeyGuidanceVisible = false;
                bool bIsStatusBarVisible = false;

                // XmlDocument.Load throws on malformed XML, and the catch below turns that into a
                // warning and false.
                XmlDocument m_xmlDocument = new XmlDocument( );
                m_xmlDocument.Load( sSaveFilePath );

                //--- アプリケーション設定ファイル解析
                foreach ( XmlNode oNode in m_xmlDocument.DocumentElement.ChildNodes ) {

                    //--- ファイルバージョン要素
                    if ( oNode.Name == Const.ApplicationDesignFile.XmlElement.RibbonControlElement.FileVersion ) {
                        // コンテンツを文字列にして、バージョンのチェック
                        string sVersion = XamlReader.Parse( oNode.FirstChild.OuterXml ) as string;
                        if ( string.IsNullOrEmpty( sVersion ) ||
                            ( new Version( sVersion ).Major != ApplicationSettingsFilenAppVersion.Major ) ) {
                            // バージョンが一致しない場合はスキップ
                            break;
                        }
                        else {
                            // The version only has to be seen somewhere among the children.
                            // Elements read before it are still used, because the compatibility
                            // test happens after the loop.
                            bIsVersionCompatible = true;
                        }
                    }

                    //--- ToolbarItemLinks要素
                    if ( oNode.Name == Const.ApplicationDesignFile.XmlElement.RibbonControlElement.ToolbarItemLinks ) {
                        // リスト格納後ツールバーに格納するバーリンクのリストに追加する
                        foreach ( XmlNode oChildNode in oNode.ChildNodes ) {
                            // Each child node is one XAML fragment of a bar item link. A fragment
                            // that does not parse to a BarItemLink is dropped silently.
                            object item = XamlReader.Parse( oChildNode.OuterXml );
                            if ( item is BarItemLink ) {
                                BarItemLink oBarItemLink = item as BarItemLink;
                                //--- 保存されているバーリンクのリストが、今のアイテムのリストに存在する場合
                                if ( this.dxbManager.Items.Where( oItem => oItem.Name == oBarItemLink.BarItemName ).Count( ) >= 1 ) {
                                    lstBarItemLink.Add( oBarItemLink );
                                }
                            }
                        }
                    }

                    //--- ToolbarShowMode要素
                    else if ( oNode.Name == Const.ApplicationDesignFile.XmlElement.RibbonControlElement.ToolbarShowMode ) {
                        // A value of an unexpected type leaves the local at its starting value:
                        // the enum default for the show mode, or false for the three flags.
                        object oObj = XamlReader.Parse( oNode.FirstChild.OuterXml );
                        if ( oObj is RibbonQuickAccessToolbarShowMode ) {
                            eToolbarShowMode = (RibbonQuickAccessToolbarShowMode)oObj;
                        }
                    }
                    //--- IsMinimized要素
                    else if ( oNode.Name == Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsMinimized ) {
                        object oObj = XamlReader.Parse( oNode.FirstChild.OuterXml );
                        if ( oObj is bool ) {
                            bIsMinimized = (bool)oObj;
                        }
                    }
                    //--- IsKeyGuidanceVisible要素
                    else if ( oNode.Name == Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsKeyGuidanceVisible ) {
                        object oObj = XamlReader.Parse( oNode.FirstChild.OuterXml );
                        if ( oObj is bool ) {
                            bIsKeyGuidanceVisible = (bool)oObj;
                        }
                    }
                    //--- IsStatusBarVisible要素
                    else if ( oNode.Name == Const.ApplicationDesignFile.XmlElement.RibbonControlElement.IsStatusBarVisible ) {
                        object oObj = XamlReader.Parse( oNode.FirstChild.OuterXml );
                        if ( oObj is bool ) {
                            bIsStatusBarVisible = (bool)oObj;
                        }
                    }
                }

                //--- バージョン互換不整合な場合は復元を中止して標準に戻す
                if ( !bIsVersionCompatible ) {
                    // Reached when no FileVersion element was found or the loop stopped on a
                    // mismatch. Nothing has been applied to the ribbon at this point.
                    return false;
                }

                //--- ツールバーのバーリンクを削除
                this.dxrRibbon.ToolbarItemLinks.Clear( );

                //--- アプリケーション設定から復元したものを設定する
                foreach ( BarItemLinkBase oBarItemLink in lstBarItemLink ) {
                    // The toolbar was emptied just before this and is refilled in stored order, so
                    // links present before the restore are replaced by the saved ones.
                    this.dxrRibbon.ToolbarItemLinks.Add( oBarItemLink );
                }

                this.dxrRibbon.ToolbarShowMode = eToolbarShowMode;

                this.dxrRibbon.IsMinimized = bIsMinimized;

                // ShowGuidance and CloseGuidance also rebind the ribbon's check button, so its
                // check state matches the restored visibility.
                if ( bIsKeyGuidanceVisible ) {
                    this.ShowGuidance( );
                }
                else {
                    this.CloseGuidance( );
                }

                if ( bIsStatusBarVisible ) {
                    this.ShowStatus( );
                }
                else {
                    this.CloseStatus( );
                }

                // true means every parsed value has been applied. Values whose elements were
                // missing were applied as their defaults: no links, the enum default and false.
                return true;
            }
            catch ( Exception ex ) {
                TELRIVIA.MLV5.MLPresetPrint.Manager.Window.HandleException( ex, false );
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage( TELRIVIA.MLV5.Common.Windows.StringResource.MessageBoxText.GetRestoreApplicationSettingFailed( ex ), MessageBoxButton.OK, null, "#AppName#" );
                return false;
            }
            finally {
                _oMutexObject.ReleaseMutex( );
            }
        }

        #endregion

        /// <summary>
        /// Maximizedなプロパティの場合ウインドウサイズを復元させる
        /// </summary>
        private void RestoreFloatingPanelSizeFromMaximized( ) {
            // With no float groups there is nothing to adjust. Null entries inside the collection
            // are skipped one by one.
            if ( null == this.dxdLayoutManager.FloatGroups ) {
                return;
            }

            foreach ( FloatGroup oFloatGrp in this.dxdLayoutManager.FloatGroups ) {

                if ( null == oFloatGrp ) {
                    continue;
                }

                // Only maximized float groups are changed. All other groups keep their own
                // FloatSize and FloatLocation.
                if ( oFloatGrp.IsMaximized ) {
                    // 200 by 200 is used when no item in the group has a non-zero FloatSize.
                    Size stSize = new Size( 200, 200 );
                    // The location is the group's top-left corner translated into dxdLayoutManager
                    // coordinates.
                    Point ptPosition = oFloatGrp.TranslatePoint( new Point( ), this.dxdLayoutManager );
                    if ( null != oFloatGrp.Items ) {
                        foreach ( BaseLayoutItem oItem in oFloatGrp.Items ) {

                            if ( null == oItem ) {
                                continue;
                            }

                            // An item is skipped only when both its height and its width are 0.
                            // For example, items sized 0 x 0 and then 400 x 300 give the group 400
                            // x 300, and an item with width 0 and height 250 is used as it is.
                            if ( 0 == oItem.FloatSize.Height ) {
                                if ( 0 == oItem.FloatSize.Width ) {
                                    continue;
                                }
                            }

                            stSize = oItem.FloatSize;
                            break;
                        }
                    }

                    // The group's float size and location are overwritten with the chosen values,
                    // so the layout saved afterwards records these instead of the maximized
                    // bounds.
                    oFloatGrp.FloatSize = stSize;
                    oFloatGrp.FloatLocation = ptPosition;
                }
            }
        }

        /// <summary>
        /// ウインドウ状態の整合チェック
        /// </summary>
        /// <returns>整合性がOBKの場合true NGの場合false</returns>
        private bool DoValidateWindowConfiguration( ) {
            // 最低入力欄が戻れているかのチェック
            if ( !( null != this.dxdPresetDataViewPanel && !this.dxdPresetDataViewPanel.IsClosed ) ==
                ( true ) ) {
                //--- まともに保存に入ってなかった場合はここにくる。
                return false;
            }

            // Reached only when the preset data panel exists and is open.
            return true;
        }

        /// <summary>
        /// Docks the preset data panel on the left edge of the root only when it is closed. An open
        /// panel stays wherever the user placed it.
        /// </summary>
        private void ShowPresetDataWindow( ) {
            LayoutPanel oLayoutPanel = this.dxdPresetDataViewPanel;

            if ( oLayoutPanel.IsClosed == true ) {
                //--- 閉じていたら開く
                this.DockPanel( oLayoutPanel, this.RootGroup, DevExpress.Xpf.Layout.Core.DockType.Left );
            }
        }

        /// <summary>
        /// Closes through the dock controller only when the panel is open. Unlike the public close
        /// methods, this one does not rebind any button.
        /// </summary>
        private void ClosePresetDataWindow( ) {
            if ( this.dxdPresetDataViewPanel.IsClosed == false ) {

                this.dxdLayoutManager.DockController.Close( this.dxdPresetDataViewPanel );
            }
        }

        /// <summary>
        /// A closed preview, or a preview inside an auto-hide or float group, sends the date panel
        /// to the right edge of the root. A preview docked in the layout gets the date panel above
        /// it.
        /// </summary>
        private void ShowDateWindow( ) {
            if ( this.dxdDateViewPanel.IsClosed == true ) {

                if ( this.dxdPreviewViewPanel.IsClosed == true ) {
                    //--- プレビューが閉じていたら右
                    this.DockPanel( this.dxdDateViewPanel, this.RootGroup, DevExpress.Xpf.Layout.Core.DockType.Right );
                }
                else {
                    if ( ( this.dxdPreviewViewPanel.Parent is AutoHideGroup ) ||
                         ( this.dxdPreviewViewPanel.Parent is FloatGroup ) ) {
                        //--- プレビューがフロート上か自動非表示の場合は右
                        this.DockPanel( this.dxdDateViewPanel, this.RootGroup, DevExpress.Xpf.Layout.Core.DockType.Right );
                    }
                    else {
                        //--- プレビューにくっつける
                        this.DockPanel( this.dxdDateViewPanel, this.dxdPreviewViewPanel, DevExpress.Xpf.Layout.Core.DockType.Top );
                    }
                }
            }

            // The rebinding runs whether or not the panel was closed, so the date view button gets
            // its binding back even when the panel was already open.
            this.ResetDateViewButtonBinding( );
        }

        /// <summary>
        /// An open preview panel stays where it is. Only a closed one is docked on the right edge
        /// of the root.
        /// </summary>
        private void ShowPreviewWindow( ) {
            if ( this.dxdPreviewViewPanel.IsClosed == true ) {
                //--- 画面右側に開く
                this.DockPanel( this.dxdPreviewViewPanel, this.RootGroup, DevExpress.Xpf.Layout.Core.DockType.Right );
            }

            this.ResetPreviewViewButtonBinding( );
        }

        /// <summary>
        /// Same pattern as the preview panel: a closed panel docks on the right of the root, and
        /// the numeric key button is rebound in either case.
        /// </summary>
        private void ShowNumericKeyWindow( ) {
            if ( this.dxdNumericKeyViewPanel.IsClosed == true ) {
                //--- 画面右側に開く
                this.DockPanel( this.dxdNumericKeyViewPanel, this.RootGroup, DevExpress.Xpf.Layout.Core.DockType.Right );
            }

            this.ResetNumericKeyViewButtonBinding( );
        }

        /// <summary>
        /// リストビューパネルを取得する
        /// </summary>
        /// <param name="eWindow">リストビューウインドウ種別</param>
        /// <returns>リストビューパネルを返す</returns>
        private LayoutPanel GetListWindow( EnumListWindow eWindow ) {
            // Maps the four list kinds to their panels. Any other value throws
            // InvalidOperationException, which reaches the public ActiveListWindow and
            // CloseListWindow callers.
            switch ( eWindow ) {
                case EnumListWindow.LayoutList:
                    return this.dxdLayoutListPanel;
                case EnumListWindow.SortList:
                    return this.dxdSortListPanel;
                case EnumListWindow.Log:
                    return this.dxdLogViewPanel;
                case EnumListWindow.Error:
                    return this.dxdErrorViewPanel;
                default:
                    throw new InvalidOperationException( );
            }
        }

        /// <summary>
        /// リストビューを開き最前に出す
        /// </summary>
        /// <param name="eListWindow">リストビューウインドウ種別</param>
        private void ShowListWindow( EnumListWindow eListWindow ) {

            LayoutPanel oLayoutpanel = this.GetListWindow( eListWindow );

            if ( oLayoutpanel.IsClosed == true ) {
                // A closed list panel first tries to fill the bottom auto-hide group that already
                // holds the layout list or the sort list.
                AutoHideGroup oDefaultListViewGroup = this.DefaultListViewGroup;

                if ( oDefaultListViewGroup != null ) {
                    this.DockPanel( oLayoutpanel, oDefaultListViewGroup, DevExpress.Xpf.Layout.Core.DockType.Fill );
                }
                else {
                    BaseLayoutItem oBaseLayoutItem = null;
                    bool bIsJoin = false;
                    DevExpress.Xpf.Layout.Core.DockType eDockType = DevExpress.Xpf.Layout.Core.DockType.Fill;

                    // Without such a group, the panel fills in next to an open layout list panel,
                    // or else next to an open sort list panel, checked in that order.
                    if ( this.dxdLayoutListPanel.IsClosed == false ) {

                        oBaseLayoutItem = this.dxdLayoutListPanel;

                    }
                    else if ( this.dxdSortListPanel.IsClosed == false ) {

                        oBaseLayoutItem = this.dxdSortListPanel;

                    }
                    else {
                        //--- 上記がない場合は下にくっつける
                        oBaseLayoutItem = this.RootGroup;
                        // With neither list panel open, the panel is docked at the bottom of the
                        // root, and bIsJoin marks it to be hidden right after.
                        bIsJoin = true;
                        eDockType = DevExpress.Xpf.Layout.Core.DockType.Bottom;
                    }

                    this.DockPanel( oLayoutpanel, oBaseLayoutItem, eDockType );

                    //--- くっつけた場合はくっつけたウインドウを自動的に開くのでそれは閉じさせる
                    if ( bIsJoin == true ) {
                        // Hide runs only in the bottom-of-root case, straight after the dock call.
                        // In the other cases the panel stays where Dock placed it.
                        this.dxdLayoutManager.DockController.Hide( oLayoutpanel );
                    }
                }
            }

            // Each kind rebinds its own view button, the same mapping as the switch in
            // CloseListWindow.
            switch ( eListWindow ) {
                case EnumListWindow.LayoutList:
                    this.ResetLayoutListViewButtonBinding( );
                    break;
                case EnumListWindow.SortList:
                    this.ResetSortListViewButtonBinding( );
                    break;
                case EnumListWindow.Log:
                    this.ResetLogViewButtonBinding( );
                    break;
                case EnumListWindow.Error:
                    this.ResetErrorViewButtonBinding( );
                    break;
            }
        }


        /// <summary>
        /// 指定したパネルをドッキングします。
        /// </summary>
        /// <param name="Panel">ドッキングするパネル</param>
        /// <param name="Target">ドッキング対象</param>
        /// <param name="DockType">ドッキング方法</param>
        private bool DockPanel( BaseLayoutItem Panel, BaseLayoutItem Target, DevExpress.Xpf.Layout.Core.DockType DockType ) {
            // Passes the panel, the target and the dock type to DockController.Dock and returns
            // that call's result.
            return this.dxdLayoutManager.DockController.Dock( Panel, Target, DockType );
        }

        /// <summary>
        /// 指定したパネルをアクティブにします。 
        /// </summary>
        /// <param name="Panel">アクティブにするパネル</param>
        private void ActivateDockPanel( BaseLayoutItem Panel ) {

            // A closed panel is first docked back with the controller's default placement, so
            // ActiveDockItem is never set to a closed panel.
            if ( true == Panel.IsClosed ) {

                this.dxdLayoutManager.DockController.Dock( Panel );
            }

            // Setting ActiveDockItem makes the panel the active item. This is skipped when it
            // already is.
            if ( !Panel.IsActive ) {

                this.dxdLayoutManager.ActiveDockItem = Panel;
            }
        }

        /// <summary>
        /// プリセットデータビューのボタンの割り当てを再割り当てする。
        /// </summary>
        private void ResetPresetDataviewTypeButtonBinding( ) {

            // In WPF, giving a dependency property a local value, as a click on a check item can,
            // replaces a OneWay binding. IsDataBound lets these reset methods recreate a binding
            // only after it has been lost.
            if ( !BindingOperations.IsDataBound( this.dxbbtnDataViewTypePage, BarCheckItem.IsCheckedProperty ) ) {
                Binding oBinding = new Binding( );
                oBinding.Path = new PropertyPath( "PresetDataViewModel.DataViewType" );
                oBinding.Mode = BindingMode.OneWay;
                // EnumMatchToBooleanConverter with "PageView" checks this button for that
                // DataViewType, and the list button below uses "ListView". With no Source, the
                // path resolves against the button's DataContext.
                oBinding.Converter = new TELRIVIA.MLV5.Common.Converters.EnumMatchToBooleanConverter( );
                oBinding.ConverterParameter = "PageView";
                this.dxbbtnDataViewTypePage.SetBinding( BarCheckItem.IsCheckedProperty, oBinding );
                var expression = this.dxbbtnDataViewTypePage.GetBindingExpression( BarCheckItem.IsCheckedProperty );
                if ( expression != null ) {
                    // UpdateTarget pulls the current value at once instead of waiting for the next
                    // change notification.
                    expression.UpdateTarget( );
                }
            }

            if ( !BindingOperations.IsDataBound( this.dxbbtnDataViewTypeList, BarCheckItem.IsCheckedProperty ) ) {
                Binding oBinding = new Binding( );
                oBinding.Path = new PropertyPath( "PresetDataViewModel.DataViewType" );
                oBinding.Mode = BindingMode.OneWay;
                oBinding.Converter = new TELRIVIA.MLV5.Common.Converters.EnumMatchToBooleanConverter( );
                oBinding.ConverterParameter = "ListView";
                this.dxbbtnDataViewTypeList.SetBinding( BarCheckItem.IsCheckedProperty, oBinding );
                var expression = this.dxbbtnDataViewTypeList.GetBindingExpression( BarCheckItem.IsCheckedProperty );
                if ( expression != null ) {
                    expression.UpdateTarget( );
                }
            }
        }

        /// <summary>
        /// Binds the page box's EditValue TwoWay to FocusedRecordNumber with an Explicit update
        /// trigger, so typed text is not written back to the view model by the binding. Page moves
        /// go through MovePageWithPageNumberText.
        /// </summary>
        private void ResetPageNumberBinding( ) {

            if ( !BindingOperations.IsDataBound( this.dxbedtPageSet, BarEditItem.EditValueProperty ) ) {

                Binding oBinding = new Binding( );
                oBinding.Path = new PropertyPath( "PresetDataViewModel.FocusedRecordNumber" );
                oBinding.Mode = BindingMode.TwoWay;
                oBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
                this.dxbedtPageSet.SetBinding( BarEditItem.EditValueProperty, oBinding );
            }

            // Unlike the other reset methods, this refreshes the target on every call, new binding
            // or not, so the box shows the current record number after each FocusedRecordNumber
            // change.
            var expression = this.dxbedtPageSet.GetBindingExpression( BarEditItem.EditValueProperty );
            if ( expression != null ) {
                expression.UpdateTarget( );
            }
        }

        /// <summary>
        /// ボタンの割り当てを再割り当てする。
        /// </summary>
        private void ResetPreviewRealtimeOpenPageButtonBinding( ) {
            if ( !BindingOperations.IsDataBound( this.dxbbtnPreviewRealtimeOpenPage, BarCheckItem.IsCheckedProperty ) ) {
                Binding oBinding = new Binding( );
                // The source is set explicitly to Manager.Preview.ViewModel, so this button does
                // not depend on its DataContext.
                oBinding.Source = Manager.Preview.ViewModel;
                oBinding.Path = new PropertyPath( "IsRealtimeOpenPage" );
                oBinding.Mode = BindingMode.OneWay;
                this.dxbbtnPreviewRealtimeOpenPage.SetBinding( BarCheckItem.IsCheckedProperty, oBinding );
                var expression = this.dxbbtnPreviewRealtimeOpenPage.GetBindingExpression( BarCheckItem.IsCheckedProperty );
                if ( expression != null ) {
                    expression.UpdateTarget( );
                }
            }
        }

        /// <summary>
        /// ボタンの割り当てを再割り当てする。
        /// </summary>
        private void ResetDateViewButtonBinding( ) {
            if ( !BindingOperations.IsDataBound( this.dxbbtnViewDate, BarCheckItem.IsCheckedProperty ) ) {
                Binding oBinding = new Binding( );
                // ElementName ties the check state to the date panel's IsClosed, and
                // InverseBooleanConverter turns a closed panel into an unchecked button. The
                // preview, numeric key, layout list, sort list, log and error buttons below follow
                // the same pattern.
                oBinding.ElementName = this.dxdDateViewPanel.Name;
                oBinding.Path = new PropertyPath( "IsClosed" );
                oBinding.Mode = BindingMode.OneWay;
                oBinding.Converter = new TELRIVIA.MLV5.Common.Converters.InverseBooleanConverter( );
                this.dxbbtnViewDate.SetBinding( BarCheckItem.IsCheckedProperty, oBinding );
                var expression = this.dxbbtnViewDate.GetBindingExpression( BarCheckItem.IsCheckedProperty );
                if ( expression != null ) {
                    expression.UpdateTarget( );
                }
            }
        }

        /// <summary>
        /// ボタンの割り当てを再割り当てする。
        /// </summary>
        private void ResetPreviewViewButtonBinding( ) {
            if ( !BindingOperations.IsDataBound( this.dxbbtnViewPreview, BarCheckItem.IsCheckedProperty ) ) {
                Binding oBinding = new Binding( );
                oBinding.ElementName = this.dxdPreviewViewPanel.Name;
                oBinding.Path = new PropertyPath( "IsClosed" );
                oBinding.Mode = BindingMode.OneWay;
                oBinding.Converter = new TELRIVIA.MLV5.Common.Converters.InverseBooleanConverter( );
                this.dxbbtnViewPreview.SetBinding( BarCheckItem.IsCheckedProperty, oBinding );
                var expression = this.dxbbtnViewPreview.GetBindingExpression( BarCheckItem.IsCheckedProperty );
                if ( expression != null ) {
                    expression.UpdateTarget( );
                }
            }
        }

        /// <summary>
        /// ボタンの割り当てを再割り当てする。
        /// </summary>
        private void ResetNumericKeyViewButtonBinding( ) {
            if ( !BindingOperations.IsDataBound( this.dxbbtnViewNumericKey, BarCheckItem.IsCheckedProperty ) ) {
                Binding oBinding = new Binding( );
                oBinding.ElementName = this.dxdNumericKeyViewPanel.Name;
                oBinding.Path = new PropertyPath( "IsClosed" );
                oBinding.Mode = BindingMode.OneWay;
                oBinding.Converter = new TELRIVIA.MLV5.Common.Converters.InverseBooleanConverter( );
                this.dxbbtnViewNumericKey.SetBinding( BarCheckItem.IsCheckedProperty, oBinding );
                var expression = this.dxbbtnViewNumericKey.GetBindingExpression( BarCheckItem.IsCheckedProperty );
                if ( expression != null ) {
                    expression.UpdateTarget( );
                }
            }
        }

        /// <summary>
        /// ボタンの割り当てを再割り当てする。
        /// </summary>
        private void ResetLayoutListViewButtonBinding( ) {
            if ( !BindingOperations.IsDataBound( this.dxbbtnViewLayoutFile, BarCheckItem.IsCheckedProperty ) ) {
                Binding oBinding = new Binding( );
                oBinding.ElementName = this.dxdLayoutListPanel.Name;
                oBinding.Path = new PropertyPath( "IsClosed" );
                oBinding.Mode = BindingMode.OneWay;
                oBinding.Converter = new TELRIVIA.MLV5.Common.Converters.InverseBooleanConverter( );
                this.dxbbtnViewLayoutFile.SetBinding( BarCheckItem.IsCheckedProperty, oBinding );
                var expression = this.dxbbtnViewLayoutFile.GetBindingExpression( BarCheckItem.IsCheckedProperty );
                if ( expression != null ) {
                    expression.UpdateTarget( );
                }
            }
        }

        /// <summary>
        /// ボタンの割り当てを再割り当てする。
        /// </summary>
        private void ResetSortListViewButtonBinding( ) {
            if ( !BindingOperations.IsDataBound( this.dxbbtnViewSortFile, BarCheckItem.IsCheckedProperty ) ) {
                Binding oBinding = new Binding( );
                oBinding.ElementName = this.dxdSortListPanel.Name;
                oBinding.Path = new PropertyPath( "IsClosed" );
                oBinding.Mode = BindingMode.OneWay;
                oBinding.Converter = new TELRIVIA.MLV5.Common.Converters.InverseBooleanConverter( );
                this.dxbbtnViewSortFile.SetBinding( BarCheckItem.IsCheckedProperty, oBinding );
                var expression = this.dxbbtnViewSortFile.GetBindingExpression( BarCheckItem.IsCheckedProperty );
                if ( expression != null ) {
                    expression.UpdateTarget( );
                }
            }
        }

        /// <summary>
        /// ボタンの割り当てを再割り当てする。
        /// </summary>
        private void ResetLogViewButtonBinding( ) {
            if ( !BindingOperations.IsDataBound( this.dxbbtnViewLog, BarCheckItem.IsCheckedProperty ) ) {
                Binding oBinding = new Binding( );
                oBinding.ElementName = this.dxdLogViewPanel.Name;
                oBinding.Path = new PropertyPath( "IsClosed" );
                oBinding.Mode = BindingMode.OneWay;
                oBinding.Converter = new TELRIVIA.MLV5.Common.Converters.InverseBooleanConverter( );
                this.dxbbtnViewLog.SetBinding( BarCheckItem.IsCheckedProperty, oBinding );
                var expression = this.dxbbtnViewLog.GetBindingExpression( BarCheckItem.IsCheckedProperty );
                if ( expression != null ) {
                    expression.UpdateTarget( );
                }
            }
        }

        /// <summary>
        /// ボタンの割り当てを再割り当てする。
        /// </summary>
        private void ResetErrorViewButtonBinding( ) {
            if ( !BindingOperations.IsDataBound( this.dxbbtnViewError, BarCheckItem.IsCheckedProperty ) ) {
                Binding oBinding = new Binding( );
                oBinding.ElementName = this.dxdErrorViewPanel.Name;
                oBinding.Path = new PropertyPath( "IsClosed" );
                oBinding.Mode = BindingMode.OneWay;
                oBinding.Converter = new TELRIVIA.MLV5.Common.Converters.InverseBooleanConverter( );
                this.dxbbtnViewError.SetBinding( BarCheckItem.IsCheckedProperty, oBinding );
                var expression = this.dxbbtnViewError.GetBindingExpression( BarCheckItem.IsCheckedProperty );
                if ( expression != null ) {
                    expression.UpdateTarget( );
                }
            }
        }

        /// <summary>
        /// キーガイドビュー ボタンのバインドを再設定する
        /// </summary>
        private void ResetKeyGuidanceViewButtonBinding( ) {
            // The key guidance and status bar buttons bind straight to the control's IsVisible,
            // with no converter, because a visible control means checked.
            if ( !BindingOperations.IsDataBound( this.dxbbtnViewKeyGuidance, BarCheckItem.IsCheckedProperty ) ) {
                Binding oBinding = new Binding( );
                oBinding.ElementName = this.ctrlKeyGuidance.Name;
                oBinding.Path = new PropertyPath( "IsVisible" );
                oBinding.Mode = BindingMode.OneWay;
                this.dxbbtnViewKeyGuidance.SetBinding( BarCheckItem.IsCheckedProperty, oBinding );
                var expression = this.dxbbtnViewKeyGuidance.GetBindingExpression( BarCheckItem.IsCheckedProperty );
                if ( expression != null ) {
                    expression.UpdateTarget( );
                }
            }
        }

        /// <summary>
        /// ステータスバービュー ボタンのバインドを再設定する
        /// </summary>
        private void ResetStatusBarViewButtonBinding( ) {
            if ( !BindingOperations.IsDataBound( this.dxbbtnViewStatusBar, BarCheckItem.IsCheckedProperty ) ) {
                Binding oBinding = new Binding( );
                oBinding.ElementName = this.StatusBar.Name;
                oBinding.Path = new PropertyPath( "IsVisible" );
                oBinding.Mode = BindingMode.OneWay;
                this.dxbbtnViewStatusBar.SetBinding( BarCheckItem.IsCheckedProperty, oBinding );
                var expression = this.dxbbtnViewStatusBar.GetBindingExpression( BarCheckItem.IsCheckedProperty );
                if ( expression != null ) {
                    expression.UpdateTarget( );
                }
            }
        }

        #endregion

        #region event handler methods

        /// <summary>
        /// アプリケーション状態の変更に伴うイベントハンドラメソッド
        /// </summary>
        /// <param name="eOldApplicationStatus">変更された直前の状態</param>
        /// <param name="eNewApplicationStatus">変更された直後の状態</param>
        private void App_StatusChanged( TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus eOldApplicationStatus, TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus eNewApplicationStatus ) {
            //ページ変更用のテキストボックスは操作不可能にする
            this.dxbedtPageSet.IsEnabled = ( eNewApplicationStatus == TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus.Default ) ? true : false;
        }

        #region ウインドウの全般に関連する処理
        /// <summary>
        /// WindowハンドラをHwndSourceに登録する
        /// </summary>
        private void dxrMainWindow_SourceInitialized( object sender, EventArgs e ) {

            // The HwndSource exists only once the Win32 window has been created, which is why this
            // work happens in SourceInitialized.
            HwndSource source = PresentationSource.FromVisual( this ) as HwndSource;

            if ( null != source ) {
                this.m_hInstalledHandle = source.Handle;
                // SetClipboardViewer returns the next viewer in the chain, or zero if there is
                // none. It is kept so that chain messages can be passed on, and the hook added
                // next receives those messages.
                m_hViewerHandle = SetClipboardViewer( m_hInstalledHandle );
                source.AddHook( this.HwndSourceHook );
            }
        }

        /// <summary>
        /// Clipboardイベントハンドラ
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr HwndSourceHook( IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled ) {

            // handled is never set, so every message still reaches the window's normal processing,
            // and the hook always returns zero.
            switch ( msg ) {

            // http://msdn2.microsoft.com/ja-jp/library/ms649022.aspx
            case Const.WM_DRAWCLIPBOARD:
                    // On a clipboard change, Manager.Window is notified first, and the message is
                    // then passed to the next viewer when one is stored.
                    TELRIVIA.MLV5.MLPresetPrint.Manager.Window.NotifyClipboardChanged( );
                    if ( m_hViewerHandle != IntPtr.Zero ) {
                        SendMessage( m_hViewerHandle, msg, wParam, lParam );
                    }

                    break;

            // http://msdn2.microsoft.com/ja-jp/library/ms649013.aspx
            case Const.WM_CHANGECBCHAIN:
                    // When the window leaving the chain is the stored next viewer (wParam), its
                    // successor (lParam) becomes the next viewer. The message is then forwarded to
                    // whatever next viewer is now stored, if it is non-zero.
                    if ( m_hViewerHandle == wParam ) {
                        m_hViewerHandle = lParam;
                    }
                    if ( m_hViewerHandle != IntPtr.Zero ) {
                        SendMessage( m_hViewerHandle, msg, wParam, lParam );
                    }

                    break;
            }


            return IntPtr.Zero;
        }

        /// <summary>
        /// ウインドウが閉じられる時のイベント
        /// </summary>
        private void dxrMainWindow_Closing( object sender, System.ComponentModel.CancelEventArgs e ) {

            // Closing is refused with a warning, and e.Cancel is set, while the application status
            // is anything other than Default.
            if ( TELRIVIA.MLV5.MLPresetPrint.Manager.App.ApplicationStatus != TELRIVIA.MLV5.MLPresetPrint.App.EnumApplicationStatus.Default ) {
                //--- どれかが完了されてないときは終了しない
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage( GetString( "MessageBoxText.W_WarnClosingMainWindow" ), MessageBoxButton.OK, null, "#AppName#" );
                e.Cancel = true;
            }
            else {

                if ( TELRIVIA.MLV5.MLPresetPrint.Manager.File.IsOpened ) {

                    // An open file is closed first. Cancel or Error from Close keeps the window
                    // open and skips every step below. Otherwise the steps run in order: option
                    // data, the closed preset data view, the preview, the ribbon file, the layout
                    // file, window settings, and finally leaving the clipboard chain.
                    EnumResult eResult = TELRIVIA.MLV5.MLPresetPrint.Manager.File.Close( );

                    if ( ( eResult == EnumResult.Cancel ) ||
                        ( eResult == EnumResult.Error ) ) {
                        e.Cancel = true;
                        return;
                    }
                }

                //--- 編集中のオプションデータを保存する
                this.SaveSearchPopupLayout( );

                //--- Closed状態のプリセットデータビューを更新する
                TELRIVIA.MLV5.MLPresetPrint.Manager.Preset.UpdateClosedPresetDataView( );

                //--- クリア プレビュー
                if ( Manager.Preview != null ) {
                    // The preview is cleared only when Manager.Preview exists.
                    Manager.Preview.Clear( );
                }

                //--- アプリケーション状態を保存する
                this.SaveRibbonDesign( );

                //--- ウインドウ状態を保存する
                this.SaveWindowDesign( );

                //--- アプリケーション環境設定の編集中の場合は保存する
                if ( TELRIVIA.MLV5.MLPresetPrint.Manager.App.WindowSettings.IsEditing == true ) {
                    // Window settings are written only while they are flagged as being edited.
                    TELRIVIA.MLV5.MLPresetPrint.Manager.App.SaveWindowSettings( );
                }

                //--- ハンドルを解放
                ChangeClipboardChain( this.m_hInstalledHandle, this.m_hViewerHandle );
                Marshal.GetLastWin32Error( );
            }
        }

        /// <summary>
        /// ウインドウがClosedされる時のイベント
        /// </summary>
        private void dxrMainWindow_Closed( object sender, EventArgs e ) {
            // Only the stored handles are cleared here. Leaving the clipboard chain has already
            // happened in the Closing handler.
            this.m_hViewerHandle = IntPtr.Zero;
            this.m_hInstalledHandle = IntPtr.Zero;
        }

        #endregion

        #region シフトキーが押されたときに説明画面に関連する名前を表示を表示する処理

        /// <summary>
        /// キーダウン前処理イベント
        /// </summary>        
        private void ThemedWindow_PreviewKeyDown( object sender, KeyEventArgs e ) {

            // m_bIsPressingShift records whether the guidance display has already been switched
            // on, so holding Shift, which repeats key-down events, calls
            // ChangeDisplayCommand(true) only once.
            if ( ( Keyboard.Modifiers & ModifierKeys.Shift ) == ModifierKeys.Shift ) {

                if ( !m_bIsPressingShift ) {
                    this.ctrlKeyGuidance.ChangeDisplayCommand( true );
                }

                m_bIsPressingShift = true;
            }

            // Keys are handled only with no modifier or with Shift alone. Combinations with Ctrl
            // or Alt pass through untouched.
            if ( ( Keyboard.Modifiers == ModifierKeys.None ) || ( Keyboard.Modifiers == ModifierKeys.Shift ) ) {

                var eKey = e.Key;

                // In WPF, F10 arrives as Key.System with SystemKey set to F10, so it is mapped
                // back to F10 for the checks below.
                if ( e.SystemKey == Key.F10 ) {
                    eKey = Key.F10;
                }

                //--- F3 ログの次検索
                if ( eKey == Key.F3 ) {

                    //--- 何も押されていないときに実行できる
                    if ( ( Keyboard.Modifiers == ModifierKeys.None ) && Manager.Log.LogView.ViewModel.SearchNextCommand.CanExecute( null, null ) ) {
                        //--- 検索実行
                        Manager.Log.LogView.ViewModel.SearchNextCommand.Execute( null, null );

                        // F3 searches the log forward without modifiers and backward with Shift.
                        // It returns without setting e.Handled, so the key keeps its normal
                        // routing.
                        return;
                    }
                    else if ( ( Keyboard.Modifiers == ModifierKeys.Shift ) && Manager.Log.LogView.ViewModel.SearchPrevCommand.CanExecute( null, null ) ) {
                        //--- 検索実行
                        Manager.Log.LogView.ViewModel.SearchPrevCommand.Execute( null, null );

                        return;
                    }
                }

                // Reached by every allowed key that the log search did not take, including F3 when
                // its search command cannot run. e.Handled is set only when the key guidance view
                // model reports that it ran a command for this key and Shift state.
                if ( Manager.Window.KeyGuidanceViewModel.ExecuteKeyCommand( eKey, m_bIsPressingShift ) ) {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// キーアップの前処理イベント
        /// </summary>
        private void ThemedWindow_PreviewKeyUp( object sender, KeyEventArgs e ) {

            // The guidance display is switched off once Shift is no longer held, and only if it
            // had been switched on.
            if ( ( Keyboard.Modifiers & ModifierKeys.Shift ) != ModifierKeys.Shift ) {

                if ( m_bIsPressingShift ) {
                    this.ctrlKeyGuidance.ChangeDisplayCommand( false );
                }

                m_bIsPressingShift = false;
            }
        }

        /// <summary>
        /// ウインドウフォーカスのONOFFを管理を行うイベント
        /// </summary>
        private void ThemedWindow_Activated( object sender, EventArgs e ) {

            // On activation the flag is synced with the real Shift state, since a Shift release
            // while another window had focus may not have reached the key-up handler.
            if ( ( Keyboard.Modifiers & ModifierKeys.Shift ) == ModifierKeys.Shift ) {

                if ( !m_bIsPressingShift ) {
                    this.ctrlKeyGuidance.ChangeDisplayCommand( true );
                }

                m_bIsPressingShift = true;

            }
            else {

                if ( m_bIsPressingShift ) {
                    this.ctrlKeyGuidance.ChangeDisplayCommand( false );
                }

                m_bIsPressingShift = false;
            }
        }

        #endregion

        /// <summary>
        /// アイテムのQAT追加メニューが発生する
        /// </summary>
        private void dxrRibbon_RibbonPopupMenuShowing( object sender, RibbonPopupMenuShowingEventArgs e ) {

            // Menus that come without a bar item are left untouched.
            if ( e.BarItem == null )
                return;

            // Applies only to menus for links outside the quick access toolbar. For the page set,
            // total page and padding items and the page number editor, the first menu entry is
            // hidden.
            if ( !e.IsLinkInToolbar ) {
                
                //--- キーガイド対象外のアイテムは、「プロパティ」メニューを表示できないようにする
                if ( ( e.BarItem == this.dxbstcPageSet ) || ( e.BarItem == this.dxbedtPageSet ) || ( e.BarItem == this.dxbstcTotalPage ) || ( e.BarItem == this.dxbstcPadding ) ) {
                    
                    // The count check keeps an empty menu from being indexed.
                    if ( e.Menu.ItemLinks.Count > 0 ) {
                        e.Menu.ItemLinks[0/*0:プロパティ */].IsVisible = false;
                    }
                }
            }

        }

        /// <summary>
        /// クイックアクセスツールバーメニューが発生する
        /// </summary>
        private void dxrRibbon_ToolbarCustomizationMenuShowing( object sender, ToolbarCustomizationMenuShowingEventArgs e ) {

            // Only the first link inside the first menu item is examined, and its displayed text
            // is the value that gets matched.
            BarButtonItemLink oBarButtonItem = ( BarButtonItemLink )e.Menu.ItemLinks[0].Links[0];

            foreach ( KeyValuePair<RibbonControlStringId, string> sString in m_dictQuickAccessToolBarString ) {

                // The caption is matched against the localizer text stored in the constructor. On
                // a match, UserContent is replaced with the application's own resource string for
                // that command, looked up by key through Manager.GetString.
                if ( sString.Value.Equals( oBarButtonItem.ActualContent.ToString( ) ) ) {

                    switch ( sString.Key ) {
                        //--- 「リボンを最小化」,Menu_Minimize_Ribbon
                        case RibbonControlStringId.Menu_Minimize_Ribbon:
                            oBarButtonItem.UserContent = TELRIVIA.MLV5.Manager.GetString( "RibbonPopup.Minimize" );
                            break;

                        //--- 「クイック アクセス ツール バーに追加」,Menu_Add_ToQuickAccessToolbar
                        case RibbonControlStringId.Menu_Add_ToQuickAccessToolbar:
                            oBarButtonItem.UserContent = TELRIVIA.MLV5.Manager.GetString( "RibbonPopup.AddToToolbar" );
                            break;

                        //--- 「クイック アクセス ツール バーから削除」,Menu_Remove_FromQuickAccessToolbar
                        case RibbonControlStringId.Menu_Remove_FromQuickAccessToolbar:
                            oBarButtonItem.UserContent = TELRIVIA.MLV5.Manager.GetString( "RibbonPopup.RemoveFromToolbar" );
                            break;

                        //--- 「リボンの上にクイック アクセス ツール バーを表示」,Menu_ShowQuickAccessToolbarAboveRibbon
                        case RibbonControlStringId.Menu_ShowQuickAccessToolbarAboveRibbon:
                            oBarButtonItem.UserContent = TELRIVIA.MLV5.Manager.GetString( "RibbonPopup.ShowQuickAccessToolbarAboveTheRibbon" );
                            break;

                        //--- 「リボンの下にクイック アクセス ツール バーを表示」,Menu_ShowQuickAccessToolbarBelowRibbon
                        case RibbonControlStringId.Menu_ShowQuickAccessToolbarBelowRibbon:
                            oBarButtonItem.UserContent = TELRIVIA.MLV5.Manager.GetString( "RibbonPopup.ShowQuickAccessToolbarBelowTheRibbon" );
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// ツールバーのカスタマイズが変更された時に発生する
        /// </summary>
        private void RuntimeCustomizations_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e ) {
            // カスタマイズ化の処理をさせる
            this.SetToolBarKeyTip( e.NewItems );    //Newitemと現行のツールバーを比較して、カスタマイズかする

            // カスタマイズ化の処理を終えたら、カスタマイズを空にする
            this.Dispatcher.BeginInvoke( new Action( ( ) => {
                //カスタマイズ化後リセットさせる
                this.SetToolBarKeyTip( null );
            } ) );
        }

        /// <summary>
        /// ページ番号のValidateのイベントを処理する。
        /// </summary>
        private void PageNumber_Validate( object sender, ValidationEventArgs e ) {

            // 1 is passed to the validator as the lowest page number, and the upper limit is
            // computed below.
            int iSelectedPageNumber = 1;
            string sMessage = string.Empty;

            // Validation passes without any check when Manager.App or Manager.Window is null.
            if ( null == Manager.App ) {
                e.IsValid = true;
                return;
            }

            if ( null == Manager.Window ) {
                e.IsValid = true;
                return;
            }

            // The upper limit is ReserveCount, plus one when a new record row exists. For example,
            // a ReserveCount of 5 with a new record allows pages up to 6.
            int iMaxPageNumber = Manager.Preset.PresetDataViewModel.ReserveCount;

            //--- 「新規行」が存在する場合
            if ( Manager.Preset.PresetDataViewModel.HasNewRecord ) {
                iMaxPageNumber += 1;
            }

            // Any result other than OK marks the input invalid and shows the validator's message
            // on the editor as a warning-level error.
            if ( EnumValidateResult.OK !=
                LibUI.ValidateNumber( e.Value, iSelectedPageNumber, null, iSelectedPageNumber, iMaxPageNumber, this.GetString( "DataValidation.ItemName.PageNumber" ), out sMessage ) ) {

                e.IsValid = false;
                e.SetError( sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning );
            }
            else {
                e.IsValid = true;
            }
        }

        /// <summary>
        /// ページ変更用のテキストボックスでキーが押された時の処理
        /// </summary>
        private void dxbedtPageSet_PreviewKeyDown( object sender, KeyEventArgs e ) {

            // Without the preset manager or its view model there is nothing to move, so keys pass
            // through unhandled.
            if ( ( null == Manager.Preset ) || ( null == Manager.Preset.PresetDataViewModel ) ) {
                return;
            }

            // Enter is ignored, and left unhandled, while the TextEdit shows a validation error,
            // so an out-of-range value does not move the page. Otherwise the typed page is applied
            // and the key is consumed.
            if ( e.Key == Key.Return ) {
                //エラーでも値変更が出来てしまうのを防ぐ
                if ( ( sender is TextEdit ) && ( sender as TextEdit ).HasValidationError ) {
                    return;
                }

                //現在表示しているページを確認する
                MovePageWithPageNumberText( );
                e.Handled = true;
            }
            else if ( e.Key == Key.Escape ) {
                // Escape resets the text to the current record number, or to "0" when there is
                // none, discarding what was typed.
                int? iNumber = Manager.Preset.PresetDataViewModel.FocusedRecordNumber;
                //編集中の値を「現在表示しているページ」に戻す
                Manager.Preset.PresetDataViewModel.FocusedRecordNumberString = iNumber != null ? iNumber.Value.ToString( ) : "0";
                e.Handled = true;
            }
        }

        /// <summary>
        /// ページ変更用のテキストボックスでフォーカスが離れた時の処理
        /// </summary>
        private void dxbedtPageSet_LostKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e ) {
            // Leaving the box applies the typed page the same way Enter does, but without the
            // check for a validation error.
            this.MovePageWithPageNumberText( );
        }

        /// <summary>
        /// ページ変更用のテキストボックスでフォーカスが来た時の処理
        /// </summary>
        private void dxbedtPageSet_GotFocus( object sender, RoutedEventArgs e ) {
            // Records the page box as the application's last focused element when it receives
            // focus.
            Manager.App.LastFocusedElement = sender as FrameworkElement;
        }

        /// <summary>
        /// 各パネルのドッキングヒントで中央へのドッキングを無効にする
        /// </summary>
        private void dxdLayoutManager_ShowingDockHints( object sender, DevExpress.Xpf.Docking.Base.ShowingDockHintsEventArgs e ) {

            // The center dock hint is disabled whenever the DraggingTarget is one of the eight
            // panels.
            if ( object.Equals( e.DraggingTarget, this.dxdPresetDataViewPanel ) )
                e.Disable( DockHint.Center );
            if ( object.Equals( e.DraggingTarget, this.dxdDateViewPanel ) )
                e.Disable( DockHint.Center );
            if ( object.Equals( e.DraggingTarget, this.dxdPreviewViewPanel ) )
                e.Disable( DockHint.Center );
            if ( object.Equals( e.DraggingTarget, this.dxdLayoutListPanel ) )
                e.Disable( DockHint.Center );
            if ( object.Equals( e.DraggingTarget, this.dxdSortListPanel ) )
                e.Disable( DockHint.Center );
            if ( object.Equals( e.DraggingTarget, this.dxdLogViewPanel ) )
                e.Disable( DockHint.Center );
            if ( object.Equals( e.DraggingTarget, this.dxdErrorViewPanel ) )
                e.Disable( DockHint.Center );
            if ( object.Equals( e.DraggingTarget, this.dxdNumericKeyViewPanel ) )
                e.Disable( DockHint.Center );
        }

        /// <summary>
        /// ドッキングレイアウトの保存バージョンが異なるとき発生します。
        /// </summary>
        private void dxdLayoutManager_LayoutUpgrade( object sender, DevExpress.Xpf.Core.Serialization.LayoutUpgradeEventArgs e ) {
            try {
                // RestoredVersion is the layout version stored in the file. Text that Version
                // cannot parse goes to the catch and counts as a mismatch.
                Version oVer = new Version(e.RestoredVersion);
                if (oVer.Major != WindowConfigurationFileAppVersion.Major) {
                    this._isUnmatchWindowConfigVersion = true;
                }
            }
            catch {
                this._isUnmatchWindowConfigVersion = true;
            }
        }

        /// <summary>
        /// リストビューグループバインドイベントハンドラ
        /// </summary>
        private void ListViewGroupItem_Loaded( object sender, RoutedEventArgs e ) {
            // Items that are not BaseLayoutItem, have no parent yet, or are not one of the four
            // list panels are ignored.
            BaseLayoutItem oListViewLayoutGropuItem = sender as BaseLayoutItem;

            if ( null == oListViewLayoutGropuItem ) {
                return;
            }

            //--- 親要素が未確定のとき
            if ( null == oListViewLayoutGropuItem.Parent ) {
                return;
            }

            if ( ( !oListViewLayoutGropuItem.Equals( this.dxdLayoutListPanel ) ) &&
                 ( !oListViewLayoutGropuItem.Equals( this.dxdSortListPanel ) ) &&
                 ( !oListViewLayoutGropuItem.Equals( this.dxdLogViewPanel ) ) &&
                 ( !oListViewLayoutGropuItem.Equals( this.dxdErrorViewPanel ) )
                ) {
                return;
            }

            // Only a parent TabbedGroup is bound. Its permissions and close button visibility are
            // bound OneWay to ListViewGroupSettings on the group's DataContext. Each binding is
            // added only when missing, because several list panels in the same group each raise
            // Loaded.
            if ( oListViewLayoutGropuItem.Parent is TabbedGroup ) {
                TabbedGroup oGroup = oListViewLayoutGropuItem.Parent as TabbedGroup;

                if ( !BindingOperations.IsDataBound( oGroup, BaseLayoutItem.AllowContextMenuProperty ) ) {
                    Binding oBinding = new Binding( "ListViewGroupSettings.AllowContextMenu" );
                    oBinding.Mode = BindingMode.OneWay;
                    oGroup.SetBinding( BaseLayoutItem.AllowContextMenuProperty, oBinding );
                    var expression = oGroup.GetBindingExpression( BaseLayoutItem.AllowContextMenuProperty );
                    if ( expression != null ) {
                        expression.UpdateTarget( );
                    }
                }

                if ( !BindingOperations.IsDataBound( oGroup, BaseLayoutItem.AllowCloseProperty ) ) {
                    Binding oBinding = new Binding( "ListViewGroupSettings.AllowClose" );
                    oBinding.Mode = BindingMode.OneWay;
                    oGroup.SetBinding( BaseLayoutItem.AllowCloseProperty, oBinding );
                    var expression = oGroup.GetBindingExpression( BaseLayoutItem.AllowCloseProperty );
                    if ( expression != null ) {
                        expression.UpdateTarget( );
                    }
                }

                if ( !BindingOperations.IsDataBound( oGroup, BaseLayoutItem.AllowDockProperty ) ) {
                    Binding oBinding = new Binding( "ListViewGroupSettings.AllowDock" );
                    oBinding.Mode = BindingMode.OneWay;
                    oGroup.SetBinding( BaseLayoutItem.AllowDockProperty, oBinding );
                    var expression = oGroup.GetBindingExpression( BaseLayoutItem.AllowDockProperty );
                    if ( expression != null ) {
                        expression.UpdateTarget( );
                    }
                }

                if ( !BindingOperations.IsDataBound( oGroup, BaseLayoutItem.AllowDragProperty ) ) {
                    Binding oBinding = new Binding( "ListViewGroupSettings.AllowDrag" );
                    oBinding.Mode = BindingMode.OneWay;
                    oGroup.SetBinding( BaseLayoutItem.AllowDragProperty, oBinding );
                    var expression = oGroup.GetBindingExpression( BaseLayoutItem.AllowDragProperty );
                    if ( expression != null ) {
                        expression.UpdateTarget( );
                    }
                }

                if ( !BindingOperations.IsDataBound( oGroup, BaseLayoutItem.AllowFloatProperty ) ) {
                    Binding oBinding = new Binding( "ListViewGroupSettings.AllowFloat" );
                    oBinding.Mode = BindingMode.OneWay;
                    oGroup.SetBinding( BaseLayoutItem.AllowFloatProperty, oBinding );
                    var expression = oGroup.GetBindingExpression( BaseLayoutItem.AllowFloatProperty );
                    if ( expression != null ) {
                        expression.UpdateTarget( );
                    }
                }

                if ( !BindingOperations.IsDataBound( oGroup, BaseLayoutItem.AllowHideProperty ) ) {
                    Binding oBinding = new Binding( "ListViewGroupSettings.AllowHide" );
                    oBinding.Mode = BindingMode.OneWay;
                    oGroup.SetBinding( BaseLayoutItem.AllowHideProperty, oBinding );
                    var expression = oGroup.GetBindingExpression( BaseLayoutItem.AllowHideProperty );
                    if ( expression != null ) {
                        expression.UpdateTarget( );
                    }
                }

                if ( !BindingOperations.IsDataBound( oGroup, BaseLayoutItem.AllowMoveProperty ) ) {
                    Binding oBinding = new Binding( "ListViewGroupSettings.AllowMove" );
                    oBinding.Mode = BindingMode.OneWay;
                    oGroup.SetBinding( BaseLayoutItem.AllowMoveProperty, oBinding );
                    var expression = oGroup.GetBindingExpression( BaseLayoutItem.AllowMoveProperty );
                    if ( expression != null ) {
                        expression.UpdateTarget( );
                    }
                }

                if ( !BindingOperations.IsDataBound( oGroup, BaseLayoutItem.ShowCloseButtonProperty ) ) {
                    Binding oBinding = new Binding( "ListViewGroupSettings.ShowCloseButton" );
                    oBinding.Mode = BindingMode.OneWay;
                    oGroup.SetBinding( BaseLayoutItem.ShowCloseButtonProperty, oBinding );
                    var expression = oGroup.GetBindingExpression( BaseLayoutItem.ShowCloseButtonProperty );
                    if ( expression != null ) {
                        expression.UpdateTarget( );
                    }
                }
            }
        }

        /// <summary>
        /// プリセットデータビューモデルのプロパティの変更を促すイベントハンドラメソッド。
        /// </summary>
        private void PresetDataViewModel_PropertyChanged( object sender, PropertyChangedEventArgs e ) {
            //--- データビュー種別
            if ( e.PropertyName == "DataViewType" ) {
                // The check buttons are rebound, the panel Content is reassigned from
                // Manager.Preset.View, and the page box is enabled only for PageView. This also
                // overwrites whatever enabled state App_StatusChanged last set.
                this.ResetPresetDataviewTypeButtonBinding( );

                //--- 割り付けしなおし
                this.dxdPresetDataViewPanel.Content = Manager.Preset.View;

                //--- ページ変更テキストボックスの操作可能不可能の制御
                this.dxbedtPageSet.IsEnabled = ( Manager.Preset.PresetDataViewModel.DataViewType == Common.Preset.EnumDataView.PageView ) ? true : false;
            }

            //--- 現在表示しているページ
            else if ( e.PropertyName == "FocusedRecordNumber" ) {
                // A new current record refreshes the page box from the view model through
                // ResetPageNumberBinding.
                this.ResetPageNumberBinding( );
            }
        }

        /// <summary>
        /// プレビュ－ビューモデルのプロパティの変更を促すイベントハンドラメソッド。
        /// </summary>
        private void PreviewViewModel_PropertyChanged( object sender, PropertyChangedEventArgs e ) {
            // A type change swaps which preview button is visible. A change of IsRealtimeOpenPage
            // only restores the realtime button's check binding.
            if ( e.PropertyName == "PreviewType" ) {
                this.ChangePreviewButton( );
            }

            else if ( e.PropertyName == "IsRealtimeOpenPage" ) {
                this.ResetPreviewRealtimeOpenPageButtonBinding( );
            }
        }

        #endregion

        #region constants

        /// <summary>
        /// 定数定義
        /// </summary>
        private static class Const {
            /// <summary>
            /// クリップボードの内容変更メッセージ
            /// </summary>
            public const int WM_DRAWCLIPBOARD = 776;

            /// <summary>
            /// クリップボードビューアチェーン変更メッセージ
            /// </summary>
            public const int WM_CHANGECBCHAIN = 781;

            /// <summary>
            /// 排他制御用ミューテックス名
            /// </summary>
            public const string MLPresetPrintMutexName = "Global\\WindowMLPresetPrint";

            /// <summary>
            /// アプリケーション設定ファイル
            /// </summary>
            public static class ApplicationDesignFile {
                /// <summary>
                /// XML要素名
                /// </summary>
                public static class XmlElement {
                    /// <summary>
                    /// Root element name of the ribbon settings file. The child names below are the
                    /// element names that SaveRibbonDesign writes and that RestoreRibbonDesign
                    /// matches by exact Name.
                    /// </summary>
                    public const string RibbonControl = "RibbonControl";

                    /// <summary>
                    /// RibbonControl要素の子要素名
                    /// </summary>
                    public static class RibbonControlElement {
                        public const string FileVersion = "FileVersion";
                        public const string ToolbarItemLinks = "ToolbarItemLinks";
                        public const string ToolbarShowMode = "ToolbarShowMode";
                        public const string IsMinimized = "IsMinimized";
                        public const string IsKeyGuidanceVisible = "IsKeyGuidanceVisible";
                        public const string IsStatusBarVisible = "IsStatusBarVisible";
                    }
                }
            }

            /// <summary>
            /// アプリケーション設定ファイルのアプリバージョン
            /// </summary>
            public static class ApplicationSettingsAppVersion {
                /// <summary>
                /// Only Major is compared when the ribbon file is read, so raising Major makes
                /// RestoreRibbonDesign return false for earlier files, while raising Minor does
                /// not.
                /// </summary>
                public const int Major = 1;
                public const int Minor = 0;
            }

            /// <summary>
            /// リソースキー
            /// </summary>
            public struct ResourceKeys {
                /// <summary>
                /// メッセージボックステキスト
                /// </summary>
                public struct MessageBoxText {
                    /// <summary>
                    /// Same text as the key used in dxrMainWindow_Closing for the warning shown
                    /// when closing is refused.
                    /// </summary>
                    public const string W_WarnClosingMainWindow = "MessageBoxText.W_WarnClosingMainWindow";
                }
            }

            /// <summary>
            /// ウインドウレイアウトファイルのアプリバージョン
            /// </summary>
            public static class WindowLayoutAppVersion {
                /// <summary>
                /// Major is compared with the Major of the layout version stored in the window
                /// layout file. A different Major makes RestoreWindowDesign return false.
                /// </summary>
                public const int Major = 1;
                public const int Minor = 0;
            }
        }

        #endregion
    }
}
