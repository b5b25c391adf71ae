/*
 * Provides a base view model for a list of preset ML files that wires five routed commands (Add,
 * Open, Delete, IsEnabeled and ShowHelp) into the inherited m_oCommandBindings collection. The
 * constructor sets the list type and editability, which cannot change afterwards, clears the
 * selection, and binds each command to a pair of virtual handlers. In this base every can-execute
 * handler reports false and every executed handler only closes the view's popups through
 * CloseContextMenu. A derived class must therefore override a command's can-execute handler before
 * that command becomes available. The View reference is optional: popup closing is skipped while
 * the view or its barManager is null.
 */
namespace TELRIVIA.MLV5.Common.Preset.UI.View
{
    using System.Windows;
    using System.Windows.Input;
    using TELRIVIA.MLV5.Controls;
    using TELRIVIA.MLV5.Common.Preset.Data;


    public class MLFileListViewModelBase : InfoWindowViewModelBase
    {

        /// <summary>
        /// The commands are created before the bindings below because each CommandBinding is built
        /// from the instance read back through the dependency property getter. A CommandBinding
        /// built from a null command throws ArgumentNullException.
        /// </summary>
        public MLFileListViewModelBase(EnumPresetMLFileList PresetMLFileList, bool IsEditable)
        {
            this.m_ePresetMLFileType = PresetMLFileList;
            this.m_bIsEditable = IsEditable;
            this.m_oSelectedMLFile = null;

            // 추가, 열기, 삭제, 사용 여부, 도움말 커멘드
            this.AddCommand = new RoutedCommand();
            this.OpenCommand = new RoutedCommand();
            this.DeleteCommand = new RoutedCommand();
            this.IsEnabeledCommand = new RoutedCommand();
            this.ShowHelpCommand = new RoutedCommand();

            // Each binding keeps the command instance that is current at this point. Assigning a
            // new RoutedCommand to AddCommand or one of the others later leaves these bindings
            // attached to the old instance.
            this.m_oCommandBindings.Add(new CommandBinding(AddCommand, new ExecutedRoutedEventHandler(AddCommandExecuted), new CanExecuteRoutedEventHandler(AddCommandCanExecute)));
            this.m_oCommandBindings.Add(new CommandBinding(OpenCommand, new ExecutedRoutedEventHandler(OpenCommandExecuted), new CanExecuteRoutedEventHandler(OpenCommandCanExecute)));
            this.m_oCommandBindings.Add(new CommandBinding(DeleteCommand, new ExecutedRoutedEventHandler(DeleteCommandExecuted), new CanExecuteRoutedEventHandler(DeleteCommandCanExecute)));
            this.m_oCommandBindings.Add(new CommandBinding(IsEnabeledCommand, new ExecutedRoutedEventHandler(IsEnabeledCommandExecuted), new CanExecuteRoutedEventHandler(IsEnabeledCommandCanExecute)));
            this.m_oCommandBindings.Add(new CommandBinding(ShowHelpCommand, new ExecutedRoutedEventHandler(ShowHelpCommandExecuted), new CanExecuteRoutedEventHandler(ShowHelpCommandCanExecute)));

        }

        #region 변수선언

        /// <summary>
        /// This is set once by the constructor and exposed read-only through PresetMLFileType.
        /// Because it is readonly, a derived class cannot change which list this instance
        /// represents.
        /// </summary>
        private readonly EnumPresetMLFileList m_ePresetMLFileType;

        /// <summary>
        /// 편집 가능 여부
        /// </summary>
        private readonly bool m_bIsEditable;

        #endregion

        #region 속성선언

        public EnumPresetMLFileList PresetMLFileType { get { return this.m_ePresetMLFileType; } }

        /// <summary>
        /// 편집 가능 여부
        /// </summary>
        public bool IsEditable { get { return this.m_bIsEditable; } }

        #endregion


        /// <summary>
        /// 이 ListView 윈도우의 참조
        /// </summary>
        public MLFileListView View { get; set; }

        /// <summary>
        /// View에 뿌릴 데이터 
        /// </summary>
        public ArrayOfPresetMLFile PresetMLFiles { get; set; }

        #region 켄텍스트 메뉴 처리

        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(MLFileListView), typeof(MLFileListViewModelBase));
        #endregion

        #region Add 커멘드 상속
        /// <summary>
        /// Add 커멘드
        /// </summary>
        public RoutedCommand AddCommand
        {
            get { return GetValue(AddCommandProperty) as RoutedCommand; }
            set { SetValue(AddCommandProperty, value); }
        }
        public static readonly DependencyProperty AddCommandProperty =
            DependencyProperty.Register("AddCommand", typeof(RoutedCommand), typeof(MLFileListViewModelBase));

        #endregion

        #region Open 커멘드 상속
        /// <summary>
        /// Open 커멘드
        /// </summary>
        public RoutedCommand OpenCommand
        {
            get { return GetValue(OpenCommandProperty) as RoutedCommand; }
            set { SetValue(OpenCommandProperty, value); }
        }
        public static readonly DependencyProperty OpenCommandProperty =
            DependencyProperty.Register("OpenCommand", typeof(RoutedCommand), typeof(MLFileListViewModelBase));
        #endregion

        #region Delete 커멘드 상속
        /// <summary>
        /// Delete 커멘드
        /// </summary>
        public RoutedCommand DeleteCommand
        {
            get { return GetValue(DeleteCommandProperty) as RoutedCommand; }
            set { SetValue(DeleteCommandProperty, value); }
        }
        public static readonly DependencyProperty DeleteCommandProperty =
            DependencyProperty.Register("DeleteCommand", typeof(RoutedCommand), typeof(MLFileListViewModelBase));
        #endregion

        #region ShowHelp 커멘드 상속
        /// <summary>
        /// ShowHelp 커멘드
        /// </summary>
        public RoutedCommand ShowHelpCommand
        {
            get { return GetValue(ShowHelpCommandProperty) as RoutedCommand; }
            set { SetValue(ShowHelpCommandProperty, value); }
        }
        public static readonly DependencyProperty ShowHelpCommandProperty =
            DependencyProperty.Register("ShowHelpCommand", typeof(RoutedCommand), typeof(MLFileListViewModelBase));
        #endregion

        #region IsEnabled 커멘드 상속
        /// <summary>
        /// IsEnabeled 커멘드
        /// </summary>
        public RoutedCommand IsEnabeledCommand
        {
            get { return GetValue(IsEnabeledCommandProperty) as RoutedCommand; }
            set { SetValue(IsEnabeledCommandProperty, value); }
        }
        public static readonly DependencyProperty IsEnabeledCommandProperty =
            DependencyProperty.Register("IsEnabeledCommand", typeof(RoutedCommand), typeof(MLFileListViewModelBase));
        #endregion


		/// <summary>
		/// 프리셋 리스트에서 선택된 항목
		/// </summary>
        protected PresetMLFile m_oSelectedMLFile;

        /// <summary>
        /// ListView에서 선택된 항목을 설정하거나 가져오기
        /// </summary>
        public PresetMLFile SelectedMLFile
        {
            // This is plain field access with no change notification, so a bound view is not told
            // when code assigns a new selection. Null means nothing is selected, which is the
            // state the constructor starts in, and derived classes may also use the protected
            // m_oSelectedMLFile directly.
            get { return this.m_oSelectedMLFile; }
            set { this.m_oSelectedMLFile = value; }
        }

        #region 기능 함수
        /// <summary>
        /// 프리셋 파일 설정을 저장하는 메서드
        /// </summary>
        public virtual void SavePresetSettings()
        {
        }
        #endregion

        #region 커멘드 함수

        /// <summary>
        /// Closes every popup owned by the view's barManager, such as an open context menu, so that
        /// a command invoked from that menu does not leave it on screen. It returns without doing
        /// anything when no view is attached or the view has no barManager.
        /// </summary>
        protected void CloseContextMenu()
        {
            if (this.View == null)
            {
                return;
            }

            if (this.View.barManager == null)
            {
                return;
            }

            this.View.barManager.CloseAllPopups();
        }
        /// <summary>
        /// A derived override that replaces this handler instead of calling it must call
        /// CloseContextMenu itself, or the menu that raised the command stays open.
        /// </summary>
        protected virtual void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
        }
        /// <summary>
        /// Reporting false keeps the Add command disabled in this base. WPF asks this handler
        /// through the binding, so a derived class enables the command by overriding the handler
        /// and setting CanExecute from its own state.
        /// </summary>
        protected virtual void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }

        protected virtual void OpenCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
        }
        protected virtual void OpenCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }

        protected virtual void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
        }
        protected virtual void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }

        protected virtual void IsEnabeledCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
        }
        protected virtual void IsEnabeledCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }

        /// <summary>
        /// Help follows the same disabled-by-default rule as the other four commands: none of the
        /// five bindings allows execution until its can-execute handler is overridden.
        /// </summary>
        protected virtual void ShowHelpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
        }
        protected virtual void ShowHelpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }

        #endregion
    }
}
