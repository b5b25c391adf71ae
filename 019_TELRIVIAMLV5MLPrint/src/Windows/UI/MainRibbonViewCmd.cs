using System;
using System.Windows;

namespace TELRIVIA.MLV5.MLPrint.Windows.UI
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;

    /// <summary>
    /// 表示タブの画面操作クラス（各ウィンドウ・キーガイダンス・ステータスバーの表示／非表示）
    /// </summary>
    public class MainRibbonViewCmd : MainCmdBase
    {
        #region 依存関係プロパティ

        /// <summary>
        /// These also default to null until CreateToggle or the constructor assigns a command.
        /// </summary>
        public static readonly DependencyProperty DateViewCommandProperty = DependencyProperty.Register("DateViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));
        public static readonly DependencyProperty PreviewViewCommandProperty = DependencyProperty.Register("PreviewViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));
        public static readonly DependencyProperty NumericKeyViewCommandProperty = DependencyProperty.Register("NumericKeyViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));
        public static readonly DependencyProperty LayoutListViewCommandProperty = DependencyProperty.Register("LayoutListViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));
        public static readonly DependencyProperty InternalDataViewCommandProperty = DependencyProperty.Register("InternalDataViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));
        public static readonly DependencyProperty LogViewCommandProperty = DependencyProperty.Register("LogViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));
        public static readonly DependencyProperty ErrorViewCommandProperty = DependencyProperty.Register("ErrorViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));
        public static readonly DependencyProperty GuidanceViewCommandProperty = DependencyProperty.Register("GuidanceViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));
        public static readonly DependencyProperty StatusViewCommandProperty = DependencyProperty.Register("StatusViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));
        public static readonly DependencyProperty ShowStatusViewCommandProperty = DependencyProperty.Register("ShowStatusViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));
        public static readonly DependencyProperty CloseStatusViewCommandProperty = DependencyProperty.Register("CloseStatusViewCommand", typeof(RibbonCommand), typeof(MainRibbonViewCmd));

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainRibbonViewCmd()
        {
            // 各ウィンドウは閉じていれば表示し、表示中なら閉じる
            this.DateViewCommand = this.CreateToggle(() => Manager.Window.IsDateViewPanelClosed, () => Manager.Window.ActiveDateWindow(), () => Manager.Window.CloseDateWindow());
            // The arguments follow the same order in every call: is-closed check, show action,
            // close action.
            this.PreviewViewCommand = this.CreateToggle(() => Manager.Window.IsPreviewViewPanelClosed, () => Manager.Window.ActivePrevieWindow(), () => Manager.Window.ClosePreviewWindow());
            this.NumericKeyViewCommand = this.CreateToggle(() => Manager.Window.IsNumericKeyViewPanelClosed, () => Manager.Window.ActiveNumericKeyWindow(), () => Manager.Window.CloseNumericKeyWindow());
            this.LayoutListViewCommand = this.CreateToggle(() => Manager.Window.IsLayoutListViewPanelClosed, () => Manager.Window.ActiveListWindow(EnumListWindow.LayoutList), () => Manager.Window.CloseListWindow(EnumListWindow.LayoutList));
            this.InternalDataViewCommand = this.CreateToggle(() => Manager.Window.IsInternalDataViewPanelClosed, () => Manager.Window.ActiveListWindow(EnumListWindow.InternalData), () => Manager.Window.CloseListWindow(EnumListWindow.InternalData));
            this.LogViewCommand = this.CreateToggle(() => Manager.Window.IsLogViewPanelClosed, () => Manager.Window.ActiveListWindow(EnumListWindow.Log), () => Manager.Window.CloseListWindow(EnumListWindow.Log));
            this.ErrorViewCommand = this.CreateToggle(() => Manager.Window.IsErrorViewPanelClosed, () => Manager.Window.ActiveListWindow(EnumListWindow.Error), () => Manager.Window.CloseListWindow(EnumListWindow.Error));

            // キーガイダンス・ステータスバーは表示中なら閉じ、非表示なら表示する
            this.GuidanceViewCommand = this.CreateToggle(() => !Manager.Window.IsKeyGuidanceVisible, () => Manager.Window.ShowGuidance(), () => Manager.Window.CloseGuidance());
            // CreateToggle expects "is closed", so visibility is negated here. Dropping the !
            // would invert the toggle.
            this.StatusViewCommand = this.CreateToggle(() => !Manager.Window.IsStatusBarVisible, () => Manager.Window.ShowStatus(), () => Manager.Window.CloseStatus());

            // These two are one-way. Calling one twice leaves the same state. They are enabled
            // only while the main window exists.
            this.ShowStatusViewCommand = new RibbonCommand(oParameter => Manager.Window.ShowStatus(), this.HasWindow);
            this.Commands.Add(this.ShowStatusViewCommand);
            this.CloseStatusViewCommand = new RibbonCommand(oParameter => Manager.Window.CloseStatus(), this.HasWindow);
            this.Commands.Add(this.CloseStatusViewCommand);
        }

        #endregion

        #region プロパティ

        /// <summary>日付ウィンドウ 表示/非表示</summary>
        public RibbonCommand DateViewCommand
        {
            get { return this.GetValue(DateViewCommandProperty) as RibbonCommand; }
            set { this.SetValue(DateViewCommandProperty, value); }
        }

        /// <summary>プレビューウィンドウ 表示/非表示</summary>
        public RibbonCommand PreviewViewCommand
        {
            get { return this.GetValue(PreviewViewCommandProperty) as RibbonCommand; }
            set { this.SetValue(PreviewViewCommandProperty, value); }
        }

        /// <summary>テンキーウィンドウ 表示/非表示</summary>
        public RibbonCommand NumericKeyViewCommand
        {
            get { return this.GetValue(NumericKeyViewCommandProperty) as RibbonCommand; }
            set { this.SetValue(NumericKeyViewCommandProperty, value); }
        }

        /// <summary>レイアウト一覧 表示/非表示</summary>
        public RibbonCommand LayoutListViewCommand
        {
            get { return this.GetValue(LayoutListViewCommandProperty) as RibbonCommand; }
            set { this.SetValue(LayoutListViewCommandProperty, value); }
        }

        /// <summary>内部データ一覧 表示/非表示</summary>
        public RibbonCommand InternalDataViewCommand
        {
            get { return this.GetValue(InternalDataViewCommandProperty) as RibbonCommand; }
            set { this.SetValue(InternalDataViewCommandProperty, value); }
        }

        /// <summary>ログ 表示/非表示</summary>
        public RibbonCommand LogViewCommand
        {
            get { return this.GetValue(LogViewCommandProperty) as RibbonCommand; }
            set { this.SetValue(LogViewCommandProperty, value); }
        }

        /// <summary>エラー 表示/非表示</summary>
        public RibbonCommand ErrorViewCommand
        {
            get { return this.GetValue(ErrorViewCommandProperty) as RibbonCommand; }
            set { this.SetValue(ErrorViewCommandProperty, value); }
        }

        /// <summary>キーガイダンス 表示/非表示</summary>
        public RibbonCommand GuidanceViewCommand
        {
            get { return this.GetValue(GuidanceViewCommandProperty) as RibbonCommand; }
            set { this.SetValue(GuidanceViewCommandProperty, value); }
        }

        /// <summary>ステータスバー 表示/非表示</summary>
        public RibbonCommand StatusViewCommand
        {
            get { return this.GetValue(StatusViewCommandProperty) as RibbonCommand; }
            set { this.SetValue(StatusViewCommandProperty, value); }
        }

        /// <summary>ステータスバー 表示</summary>
        public RibbonCommand ShowStatusViewCommand
        {
            get { return this.GetValue(ShowStatusViewCommandProperty) as RibbonCommand; }
            set { this.SetValue(ShowStatusViewCommandProperty, value); }
        }

        /// <summary>ステータスバー 非表示</summary>
        public RibbonCommand CloseStatusViewCommand
        {
            get { return this.GetValue(CloseStatusViewCommandProperty) as RibbonCommand; }
            set { this.SetValue(CloseStatusViewCommandProperty, value); }
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// メイン画面があれば使用できる
        /// </summary>
        private bool HasWindow()
        {
            // Both the window manager and its Main can be null, and both must exist before any
            // Window call.
            return (Manager.Window != null && Manager.Window.Main != null);
        }

        /// <summary>
        /// 表示/非表示を切り替えるコマンドを作成し、コマンド一覧に加える
        /// </summary>
        /// <param name="oIsClosed">現在非表示かどうか</param>
        /// <param name="oShow">表示処理</param>
        /// <param name="oClose">非表示処理</param>
        private RibbonCommand CreateToggle(Func<bool> oIsClosed, Action oShow, Action oClose)
        {
            // Each call adds its command to Commands, so call CreateToggle once per command.
            RibbonCommand oCommand = new RibbonCommand(
                oParameter =>
                {
                    // Execute can be reached without CanExecute being consulted. Checking again
                    // keeps oIsClosed from reading a null Window.
                    if (!this.HasWindow()) return;
                    // The state is read at run time, not stored, so the toggle stays correct if
                    // the panel was closed some other way.
                    if (oIsClosed()) oShow(); else oClose();
                },
                this.HasWindow);
            this.Commands.Add(oCommand);
            return oCommand;
        }

        #endregion
    }
}
