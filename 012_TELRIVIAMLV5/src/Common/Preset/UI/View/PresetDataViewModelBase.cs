/*
 * Defines an abstract view model for preset data screens that exposes ribbon commands for focus,
 * view switching, fetching call data, committing, editing (cut, copy, paste, delete, select all)
 * and paging. The constructor runs RibbonCommandInitialize, which pairs each command with an
 * abstract execute method and can-execute check and adds it to the inherited Commands collection.
 * A concrete subclass therefore supplies all the behaviour by implementing those abstract methods,
 * along with CloseContextMenu. DataViewType identifies the screen and only subclasses can set it.
 * SearchViewPopupHeight and SearchViewPopupWidth size the search result popover, and all three
 * properties raise NotifyPropertyChanged only when the value actually changes.
 */
namespace TELRIVIA.MLV5.Common.Preset.UI.View
{
    using System;
    using System.Windows;

    using TELRIVIA.MLV5.Common;

    public abstract class PresetDataViewModelBase : WorkWindowViewModelBase
    {
        #region DataViewType 속성
        /// <summary>
        /// [ View > ViewModel 참조 ]
		/// </summary>
        private EnumDataView m_eDataViewType;

		/// <summary>
		/// PresetTool에서 각 화면을 식별하기 위한 뷰 타입
		/// </summary>
        public EnumDataView DataViewType
        {
            get { return this.m_eDataViewType; }

            // Only subclasses can change the view type. Assigning the value already held is
            // ignored, so setting the same EnumDataView value twice raises the DataViewType
            // notification only once.
            protected set
            {
                if (this.m_eDataViewType != value)
                {
                    this.m_eDataViewType = value;
                    this.NotifyPropertyChanged("DataViewType");
                }
            }
        }
		#endregion

        #region 초기화 처리 메서드

        public PresetDataViewModelBase()
        {
            // This runs before any derived constructor body, so every command property is already
            // filled in when a subclass constructor starts. The delegates created from the
            // abstract methods dispatch to the most derived overrides, so they run subclass code.
            this.RibbonCommandInitialize();
        }

        #endregion


        #region 리본 커멘드

        /// <summary>
        /// 포커스 이동 커멘드
        /// </summary>
        /// <remarks>Ribbon에서 사용됩니다.</remarks>
        public RibbonCommand SetFocusCommand
        {
            // This is backed by a dependency property so the ribbon can bind to it. The instance
            // is created in RibbonCommandInitialize, and assigning a different one later does not
            // add it to Commands.
            get { return this.GetValue(SetFocusCommandProperty) as RibbonCommand; }
            set { this.SetValue(SetFocusCommandProperty, value); }
        }
        public static DependencyProperty SetFocusCommandProperty =
            DependencyProperty.Register("SetFocusCommand", typeof(RibbonCommand), typeof(PresetDataViewModelBase));

        /// <summary>
        /// Each subclass implements this pair, which RibbonCommandInitialize wraps in
        /// SetFocusCommand. The check decides whether the command is available, and the execute
        /// method receives the command parameter.
        /// </summary>
        protected abstract bool SetFocusCommandCanExecute();
        protected abstract void SetFocusCommandExecute(object oParameter);
        
        /// <summary>
        /// 화면 전환 커멘드
        /// </summary>
        /// <remarks>Ribbon 에서 사용하기 위한 프로퍼티 </remarks>
        public RibbonCommand ChangeViewCommand
        {
            get { return this.GetValue(ChangeViewCommandProperty) as RibbonCommand; }
            set { this.SetValue(ChangeViewCommandProperty, value); }
        }
        public static DependencyProperty ChangeViewCommandProperty =
            DependencyProperty.Register("ChangeViewCommand", typeof(RibbonCommand), typeof(PresetDataViewModelBase));

        /// <summary>
        /// ChangeViewCommand calls this pair. How the parameter describes the target view is left
        /// entirely to the subclass.
        /// </summary>
        protected abstract bool ChangeViewCommandCanExecute();
        protected abstract void ChangeViewCommandExecute(object oParameter);

        
        /// <summary>
        /// Call Data를 가져오는 커멘드
        /// </summary>
        /// <remarks>Ribbon에서 사용하기 위한 프로퍼티</remarks>
        public RibbonCommand CallCommand
        {
            get { return this.GetValue(CallCommandProperty) as RibbonCommand; }
            set { this.SetValue(CallCommandProperty, value); }
        }
        public static DependencyProperty CallCommandProperty =
            DependencyProperty.Register("CallCommand", typeof(RibbonCommand), typeof(PresetDataViewModelBase));

        /// <summary>
        /// Like most checks here, this one takes no argument, so CallCommand's availability can
        /// depend only on the view model's own state and not on the command parameter.
        /// </summary>
        protected abstract bool CallCommandCanExecute();
        protected abstract void CallCommandExecute(object oParameter);

        /// <summary>
        /// Data를 커밋하는 커멘드
        /// </summary>
        /// <remarks>Ribbon에서 사용하기 위한 프로퍼티</remarks>
        public RibbonCommand CommitCommand
        {
            get { return this.GetValue(CommitCommandProperty) as RibbonCommand; }
            set { this.SetValue(CommitCommandProperty, value); }
        }
        public static DependencyProperty CommitCommandProperty =
            DependencyProperty.Register("CommitCommand", typeof(RibbonCommand), typeof(PresetDataViewModelBase));

        /// <summary>
        /// CommitCommand runs these two methods, and the subclass decides both when committing is
        /// allowed and what it writes.
        /// </summary>
        protected abstract bool CommitCommandCanExecute();
        protected abstract void CommitCommandExecute(object oParameter);


        #endregion

        #region 상황에 따른 PopOver 조정

        /// <summary>
        /// Preset 조회내용이 검색되어 나오는 PopOver 높이를 설정합니다.
        /// </summary>
        private double m_nSearchViewPopupHeight = 600;
        /// <summary>
        /// The height defaults to 600, as does the width. The setter compares with != so assigning
        /// the current size does nothing and raises no notification, while a change from 600 to 400
        /// raises SearchViewPopupHeight once.
        /// </summary>
        public double SearchViewPopupHeight
        {
            get { return this.m_nSearchViewPopupHeight; }
            set
            {
                if (this.m_nSearchViewPopupHeight != value)
                {
                    this.m_nSearchViewPopupHeight = value;
                    this.NotifyPropertyChanged("SearchViewPopupHeight");
                }
            }
        }

        /// <summary>
        /// Preset 조회내용이 검색되어 나오는 PopOver의 넓이를 설정합니다.
        /// </summary>
        private double m_nSearchViewPopupWidth = 600;
        /// <summary>
        /// This uses the same change-only notification as the height. The two sizes are
        /// independent, so resizing both raises two separate notifications.
        /// </summary>
        public double SearchViewPopupWidth
        {
            get { return this.m_nSearchViewPopupWidth; }
            set
            {
                if (this.m_nSearchViewPopupWidth != value)
                {
                    this.m_nSearchViewPopupWidth = value;
                    this.NotifyPropertyChanged("SearchViewPopupWidth");
                }
            }
        }

        #endregion

        #region 편집 메뉴 (컨텍스트 메뉴가 아닌)

        // 오려두기
        protected abstract bool CutCommandCanExecute();
        /// <summary>
        /// The five edit pairs in this region have no RibbonCommand property declared in this
        /// class. RibbonCommandInitialize assigns them to the inherited CutCommand, CopyCommand,
        /// PasteCommand, DeleteCommand and SelectAllCommand.
        /// </summary>
        protected abstract void CutCommandExecute(object oParameter);

        // 복사
        protected abstract bool CopyCommandCanExecute();
        protected abstract void CopyCommandExecute(object oParameter);

        // 붙여넣기
        protected abstract bool PasteCommandCanExecute();
        protected abstract void PasteCommandExecute(object oParameter);

        // 지우기
        protected abstract bool DeleteCommandCanExecute();
        protected abstract void DeleteCommandExecute(object oParameter);

        // 모두선택
        protected abstract bool SelectAllCommandCanExecute();
        protected abstract void SelectAllCommandExecute(object oParameter);

        /// <summary>
        /// 첫 페이지로 이동
        /// </summary>
        /// <remarks>Ribbon에서 사용하기 위한 프로퍼티</remarks>
        public RibbonCommand TopPageCommand
        {
            // The Top, Prev, Next and Last navigation commands share one shape: a dependency
            // property holding the RibbonCommand, plus a parameterless check and an execute
            // method, all wired in RibbonCommandInitialize.
            get { return this.GetValue(TopPageCommandProperty) as RibbonCommand; }
            set { this.SetValue(TopPageCommandProperty, value); }
        }
        public static DependencyProperty TopPageCommandProperty =
            DependencyProperty.Register("TopPageCommand", typeof(RibbonCommand), typeof(PresetDataViewModelBase));

        protected abstract bool TopPageCommandCanExecute();
        protected abstract void TopPageCommandExecute(object oParameter);
        
        /// <summary>
        /// 이전 페이지로 이동
        /// </summary>
        /// <remarks>Ribbon에서 사용하기 위한 프로퍼티</remarks>
        public RibbonCommand PrevPageCommand
        {
            get { return this.GetValue(PrevPageCommandProperty) as RibbonCommand; }
            set { this.SetValue(PrevPageCommandProperty, value); }
        }
        public static DependencyProperty PrevPageCommandProperty =
            DependencyProperty.Register("PrevPageCommand", typeof(RibbonCommand), typeof(PresetDataViewModelBase));

        protected abstract bool PrevPageCommandCanExecute();
        protected abstract void PrevPageCommandExecute(object oParameter);
        

        /// <summary>
        /// 다음 페이지로 이동
        /// </summary>
        /// <remarks>Ribbon에서 사용하기 위한 프로퍼티</remarks>
        public RibbonCommand NextPageCommand
        {
            get { return this.GetValue(NextPageCommandProperty) as RibbonCommand; }
            set { this.SetValue(NextPageCommandProperty, value); }
        }
        public static DependencyProperty NextPageCommandProperty =
            DependencyProperty.Register("NextPageCommand", typeof(RibbonCommand), typeof(PresetDataViewModelBase));

        protected abstract bool NextPageCommandCanExecute();
        protected abstract void NextPageCommandExecute(object oParameter);


        /// <summary>
        /// 마지막 페이지로 이동
        /// </summary>
        /// <remarks>Ribbon에서 사용하기 위한 프로퍼티</remarks>
        public RibbonCommand LastPageCommand
        {
            get { return this.GetValue(LastPageCommandProperty) as RibbonCommand; }
            set { this.SetValue(LastPageCommandProperty, value); }
        }
        public static DependencyProperty LastPageCommandProperty =
            DependencyProperty.Register("LastPageCommand", typeof(RibbonCommand), typeof(PresetDataViewModelBase));

        protected abstract bool LastPageCommandCanExecute();
        protected abstract void LastPageCommandExecute(object oParameter);
        
        
        /// <summary>
        /// 새 페이지
        /// </summary>
        /// <remarks>Ribbon에서 사용하기 위한 프로퍼티</remarks>
        public RibbonCommand NewPageCommand
        {
            get { return this.GetValue(NewPageCommandProperty) as RibbonCommand; }
            set { this.SetValue(NewPageCommandProperty, value); }
        }
        public static DependencyProperty NewPageCommandProperty =
            DependencyProperty.Register("NewPageCommand", typeof(RibbonCommand), typeof(PresetDataViewModelBase));

        /// <summary>
        /// NewPageCommand follows the navigation pattern. Its check takes no argument, and its
        /// execute method receives the command parameter.
        /// </summary>
        protected abstract bool NewPageCommandCanExecute();
        protected abstract void NewPageCommandExecute(object oParameter);
        
        
        /// <summary>
        /// 지정한 페이지로 이동
        /// </summary>
        /// <remarks>Ribbon에서 사용하기 위한 프로퍼티</remarks>
        public RibbonCommand PageCommand
        {
            get { return this.GetValue(PageCommandProperty) as RibbonCommand; }
            set { this.SetValue(PageCommandProperty, value); }
        }
        public static DependencyProperty PageCommandProperty =
            DependencyProperty.Register("PageCommand", typeof(RibbonCommand), typeof(PresetDataViewModelBase));

        /// <summary>
        /// Unlike every other check in this class, this one receives the command parameter, so
        /// whether a jump is allowed can depend on the page that was requested.
        /// </summary>
        protected abstract bool PageCommandCanExecute(Object Parameter);
        protected abstract void PageCommandExecute(Object Parameter);
        #endregion




        /// <summary>
        /// 리본 방식(Ribbon 인터페이스에서 Command를 사용하기 위한)초기화를 처리하는 메서드
        /// </summary>

        private void RibbonCommandInitialize()
        {
            // 포커스 이동 커멘드를 생성
            this.SetFocusCommand = new RibbonCommand(this.SetFocusCommandExecute, this.SetFocusCommandCanExecute);
            // Each property is assigned before it is added because Add reads the value back
            // through the property getter. Swapping the two lines would pass the previous value,
            // which is null during construction, to Commands.Add.
            this.Commands.Add(this.SetFocusCommand);

            // 화면 변경 커멘드를 생성
            this.ChangeViewCommand = new RibbonCommand(this.ChangeViewCommandExecute, this.ChangeViewCommandCanExecute);
            this.Commands.Add(this.ChangeViewCommand);
            
            //조회 커멘드 생성
            this.CallCommand = new RibbonCommand(this.CallCommandExecute, this.CallCommandCanExecute);
            this.Commands.Add(this.CallCommand);

            // 커밋 커멘드를 생성
            this.CommitCommand = new RibbonCommand(this.CommitCommandExecute, this.CommitCommandCanExecute);
            this.Commands.Add(this.CommitCommand);

            // 오리기 커멘드를 생성
            this.CutCommand = new RibbonCommand(this.CutCommandExecute, this.CutCommandCanExecute);
            // CutCommand through SelectAllCommand are inherited properties, and this class
            // supplies only their handlers.
            this.Commands.Add(this.CutCommand);

            // 복사 커멘드를 생성
            this.CopyCommand = new RibbonCommand(this.CopyCommandExecute, this.CopyCommandCanExecute);
            this.Commands.Add(this.CopyCommand);

            // 붙여넣기 커멘드를 생성
            this.PasteCommand = new RibbonCommand(this.PasteCommandExecute, this.PasteCommandCanExecute);
            this.Commands.Add(this.PasteCommand);

            // 지우기 커멘드를 생성
            this.DeleteCommand = new RibbonCommand(this.DeleteCommandExecute, this.DeleteCommandCanExecute);
            // This DeleteCommand is the ribbon edit delete, and its handlers are the abstract
            // DeleteCommandExecute and DeleteCommandCanExecute declared above.
            this.Commands.Add(this.DeleteCommand);

            // 모두선택 커멘드를 생성
            this.SelectAllCommand = new RibbonCommand(this.SelectAllCommandExecute, this.SelectAllCommandCanExecute);
            this.Commands.Add(this.SelectAllCommand);

            // 페이지 이동 처리용 커멘드 생성
            this.TopPageCommand = new RibbonCommand(this.TopPageCommandExecute, this.TopPageCommandCanExecute);
            this.Commands.Add(this.TopPageCommand);
            
            this.PrevPageCommand = new RibbonCommand(this.PrevPageCommandExecute, this.PrevPageCommandCanExecute);
            this.Commands.Add(this.PrevPageCommand);

            this.NextPageCommand = new RibbonCommand(this.NextPageCommandExecute, this.NextPageCommandCanExecute);
            this.Commands.Add(this.NextPageCommand);

            this.LastPageCommand = new RibbonCommand(this.LastPageCommandExecute, this.LastPageCommandCanExecute);
            this.Commands.Add(this.LastPageCommand);

            this.NewPageCommand = new RibbonCommand(this.NewPageCommandExecute, this.NewPageCommandCanExecute);
            this.Commands.Add(this.NewPageCommand);

            // PageCommand is created last. After this call all fifteen commands are in Commands,
            // in the order they are listed in this method.
            this.PageCommand = new RibbonCommand(this.PageCommandExecute, this.PageCommandCanExecute);
            this.Commands.Add(this.PageCommand);
        }
        #region 커멘드 처리 메서드 (유틸)

        /// <summary>
        /// 컨텍스트 메뉴를 닫는다
        /// </summary>
        protected abstract void CloseContextMenu();

        #endregion

    }
}
