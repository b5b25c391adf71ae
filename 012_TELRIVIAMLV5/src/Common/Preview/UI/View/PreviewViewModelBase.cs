/*
 * Base view model for a preview window that keeps the current page, the maximum page, the zoom
 * state and the front and back design view models for binding. It also exposes seven routed
 * commands for page moves, detail moves and a return to 100 percent zoom. The constructor creates
 * each command and binds it to a pair of virtual handlers. The execute handlers forward to
 * Manager.Preview, but every can-execute handler here reports false, so a command only becomes
 * usable once a derived class overrides its can-execute handler. The commands are stored as
 * dependency properties, while the other properties raise change notifications for bindings.
 */
using System.Windows;
using System.Windows.Input;

using TELRIVIA.MLV5.Common.Design.UI.View;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Preview.UI.View
{
    public abstract class PreviewViewModelBase : InfoWindowViewModelBase
    {
        #region Dependency Property

        /// <summary>
        /// Registered without metadata, so each command property reads null until the constructor
        /// assigns a RoutedCommand.
        /// </summary>
        public static readonly DependencyProperty MoveTopPageCommandProperty =
            DependencyProperty.Register("MoveTopPageCommand",
            typeof(RoutedCommand),
            typeof(PreviewViewModelBase));

        public static readonly DependencyProperty MovePrevPageCommandProperty =
            DependencyProperty.Register("MovePrevPageCommand",
            typeof(RoutedCommand),
            typeof(PreviewViewModelBase));

        public static readonly DependencyProperty MovePrevDetailCommandProperty =
            DependencyProperty.Register("MovePrevDetailCommand",
            typeof(RoutedCommand),
            typeof(PreviewViewModelBase));

        public static readonly DependencyProperty MoveNextDetailCommandProperty =
            DependencyProperty.Register("MoveNextDetailCommand",
            typeof(RoutedCommand),
            typeof(PreviewViewModelBase));

        public static readonly DependencyProperty MoveNextPageCommandProperty =
            DependencyProperty.Register("MoveNextPageCommand",
            typeof(RoutedCommand),
            typeof(PreviewViewModelBase));

        public static readonly DependencyProperty MoveLastPageCommandProperty =
            DependencyProperty.Register("MoveLastPageCommand",
            typeof(RoutedCommand),
            typeof(PreviewViewModelBase));

        public static readonly DependencyProperty ZoomStandardCommandProperty =
            DependencyProperty.Register("ZoomStandardCommand",
            typeof(RoutedCommand),
            typeof(PreviewViewModelBase));
        #endregion
        /// <summary>
        /// Each command must be created before its CommandBinding is built, since the binding
        /// captures the command instance; replacing a command property later leaves the binding
        /// tied to the old instance.
        /// </summary>
        public PreviewViewModelBase()
        {
            MoveTopPageCommand = new RoutedCommand();
            MovePrevPageCommand = new RoutedCommand();

            MovePrevDetailCommand = new RoutedCommand();    // 미리보기창 이전쪽수
            MoveNextDetailCommand = new RoutedCommand();    // 미리보기창 다음쪽수

            MoveNextPageCommand = new RoutedCommand();
            MoveLastPageCommand = new RoutedCommand();
            ZoomStandardCommand = new RoutedCommand();

            // The bindings go into m_oCommandBindings, pairing each command with its execute and
            // can-execute handlers; because both handlers are virtual, a derived class can
            // override them without rebinding.
            m_oCommandBindings.Add(new System.Windows.Input.CommandBinding(MoveTopPageCommand, MoveTopPageCommandExecuted, MoveTopPageCommandCanExecute));
            m_oCommandBindings.Add(new System.Windows.Input.CommandBinding(MovePrevPageCommand, MovePrevPageCommandExecuted, MovePrevPageCommandCanExecute));

            m_oCommandBindings.Add(new System.Windows.Input.CommandBinding(MovePrevDetailCommand, MovePrevDetailCommandExecuted, MovePrevDetailCommandCanExecute));
            m_oCommandBindings.Add(new System.Windows.Input.CommandBinding(MoveNextDetailCommand, MoveNextDetailCommandExecuted, MoveNextDetailCommandCanExecute));

            m_oCommandBindings.Add(new System.Windows.Input.CommandBinding(MoveNextPageCommand, MoveNextPageCommandExecuted, MoveNextPageCommandCanExecute));
            m_oCommandBindings.Add(new System.Windows.Input.CommandBinding(MoveLastPageCommand, MoveLastPageCommandExecuted, MoveLastPageCommandCanExecute));
            m_oCommandBindings.Add(new System.Windows.Input.CommandBinding(ZoomStandardCommand, ZoomStandardCommandExecuted, ZoomStandardCommandCanExecute));
        }

        bool m_bIsPreview;
        /// <summary>
        /// 미리보기 화면 표시여부
        /// </summary>
        public bool IsPreview
        {
            get { return m_bIsPreview; }
            set
            {
                // IsPreview, Page, MaxPage, IsAutoZoom and ZoomRatio raise a notification only
                // when the value changes; FrontViewModel, BackViewModel, PreviewType and
                // IsRealtimeOpenPage raise one on every set.
                if (value != m_bIsPreview)
                {
                    m_bIsPreview = value;
                    NotifyPropertyChanged("IsPreview");
                }
            }
        }

        /// <summary>
        /// Neither setter compares Page with MaxPage, so keeping Page within range is up to the
        /// code that sets it.
        /// </summary>
        decimal m_nPage;
        /// <summary>
        /// 현재 화면에 보여지고 있는 페이지(DataBind)
        /// </summary>
        public decimal Page
        {
            get { return m_nPage; }
            set
            {
                if (value != m_nPage)
                {
                    m_nPage = value;
                    NotifyPropertyChanged("Page");
                }
            }
        }

        decimal m_nMaxPage;
        /// <summary>
        /// 최대페이지(DataBind)
        /// </summary>
        public decimal MaxPage
        {
            get { return m_nMaxPage; }
            set
            {
                if (value != m_nMaxPage)
                {
                    m_nMaxPage = value;
                    NotifyPropertyChanged("MaxPage");
                }
            }
        }

        /// <summary>
        /// MLPrintPreviewController reads this as its IsAutoZoom, alongside Scale and ZoomRatio, so
        /// these three values drive zoom on the print preview canvas.
        /// </summary>
        bool m_bIsAutoZoom;
        /// <summary>
        /// 자동확대체크(DataBind)
        /// </summary>
        public bool IsAutoZoom
        {
            get { return m_bIsAutoZoom; }
            set
            {
                if (m_bIsAutoZoom != value)
                {
                    m_bIsAutoZoom = value;
                    NotifyPropertyChanged("IsAutoZoom");
                }
            }
        }

        /// <summary>
        /// Starts at 100, so a new view model reports a Scale of 1.0.
        /// </summary>
        int m_nZoomRatio = 100;
        /// <summary>
        /// 배율(DataBind)
        /// </summary>
        public int ZoomRatio
        {
            get { return m_nZoomRatio; }
            set
            {
                // MLPrintPreviewController also writes ZoomRatio, truncating its double value to
                // int before the value reaches this setter.
                if (m_nZoomRatio != value)
                {
                    m_nZoomRatio = value;
                    NotifyPropertyChanged("ZoomRatio");
                }
            }
        }

        /// <summary>
        /// zoom 비율( x% -> x / 100 )
        /// </summary>
        public double Scale
        {
            // Computed on each read, with no notification of its own: ZoomRatio 150 gives 150 /
            // 100 = 1.5, and 75 gives 0.75; the double casts keep the fraction that integer
            // division would drop.
            get { return ((double)ZoomRatio / (double)100); }
        }

        DesignViewModelBase m_oFrontViewModel;
        /// <summary>
        /// 라벨정보의 앞면 DesignViewModel(DataBind)
        /// </summary>
        public DesignViewModelBase FrontViewModel
        {
            get { return m_oFrontViewModel; }
            set
            {
                // Assigns and notifies even when the same view model is set again, so bindings
                // always re-read it.
                m_oFrontViewModel = value;
                NotifyPropertyChanged("FrontViewModel");
            }
        }

        DesignViewModelBase m_oBackViewModel;
        /// <summary>
        /// 라벨정보의 뒷면 DesignViewModel(DataBind)
        /// </summary>
        public DesignViewModelBase BackViewModel
        {
            get { return m_oBackViewModel; }
            set
            {
                m_oBackViewModel = value;
                NotifyPropertyChanged("BackViewModel");
            }
        }

        /// <summary>
        /// Defaults to EnumPreviewType.Manual until a caller sets another type.
        /// </summary>
        EnumPreviewType m_ePreviewType = EnumPreviewType.Manual;
        /// <summary>
        /// 미리보기 타입
        /// </summary>
        public EnumPreviewType PreviewType { get { return m_ePreviewType; } set { m_ePreviewType = value; NotifyPropertyChanged("PreviewType"); } }

        bool m_bIsRealtimeOpenPage;
        /// <summary>
        /// Open Page 실시간 사용여부(Open Page창 실시간으로 변경가능)
        /// </summary>
        public bool IsRealtimeOpenPage { get { return m_bIsRealtimeOpenPage; } set { m_bIsRealtimeOpenPage = value; NotifyPropertyChanged("IsRealtimeOpenPage"); } }


        /// <summary>
        /// MoveTopPage에 대한 명령
        /// </summary>
        public RoutedCommand MoveTopPageCommand
        {
            // The command properties read and write through the dependency property store via
            // GetValue and SetValue rather than a backing field.
            get { return (RoutedCommand)this.GetValue(MoveTopPageCommandProperty); }
            set { SetValue(MoveTopPageCommandProperty, value); }
        }
        /// <summary>
        /// MovePrevPage에 대한 명령
        /// </summary>
        public RoutedCommand MovePrevPageCommand
        {
            get { return (RoutedCommand)this.GetValue(MovePrevPageCommandProperty); }
            set { SetValue(MovePrevPageCommandProperty, value); }
        }
        /// <summary>
        /// MovePrevDetail에 대한 명령
        /// </summary>
        public RoutedCommand MovePrevDetailCommand
        {
            get { return (RoutedCommand)this.GetValue(MovePrevDetailCommandProperty); }
            set { SetValue(MovePrevDetailCommandProperty, value); }
        }
        /// <summary>
        /// MoveNextDetail에 대한 명령
        /// </summary>
        public RoutedCommand MoveNextDetailCommand
        {
            get { return (RoutedCommand)this.GetValue(MoveNextDetailCommandProperty); }
            set { SetValue(MoveNextDetailCommandProperty, value); }
        }
        /// <summary>
        /// MoveNextPage에 대한 명령
        /// </summary>
        public RoutedCommand MoveNextPageCommand
        {
            get { return (RoutedCommand)this.GetValue(MoveNextPageCommandProperty); }
            set { SetValue(MoveNextPageCommandProperty, value); }
        }
        /// <summary>
        /// MoveLastPage에 대한 명령
        /// </summary>
        public RoutedCommand MoveLastPageCommand
        {
            get { return (RoutedCommand)this.GetValue(MoveLastPageCommandProperty); }
            set { SetValue(MoveLastPageCommandProperty, value); }
        }
        /// <summary>
        /// ZoomStandard에 대한 명령
        /// </summary>
        public RoutedCommand ZoomStandardCommand
        {
            get { return (RoutedCommand)this.GetValue(ZoomStandardCommandProperty); }
            set { SetValue(ZoomStandardCommandProperty, value); }
        }


        /// <summary>
        /// Forwards to Manager.Preview.MoveTopPage; unlike the detail moves, it does not notify
        /// Page.
        /// </summary>
        protected virtual void MoveTopPageCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Manager.Preview.MoveTopPage();
        }
        /// <summary>
        /// Always false in this class, so the bound control stays disabled and the execute handler
        /// is not reached through the binding until a derived class overrides this method.
        /// </summary>
        protected virtual void MoveTopPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }
        protected virtual void MovePrevPageCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Manager.Preview.MovePrevPage();
        }
        protected virtual void MovePrevPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }
        /// <summary>
        /// After Manager.Preview.MovePrevDetail, a Page notification is raised so bound controls
        /// re-read Page; only the two detail handlers do this.
        /// </summary>
        protected virtual void MovePrevDetailCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Manager.Preview.MovePrevDetail();
            NotifyPropertyChanged("Page");
        }
        protected virtual void MovePrevDetailCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }
        /// <summary>
        /// Same pattern as the previous-detail handler: move first, then notify Page.
        /// </summary>
        protected virtual void MoveNextDetailCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Manager.Preview.MoveNextDetail();
            NotifyPropertyChanged("Page");
        }
        protected virtual void MoveNextDetailCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }
        /// <summary>
        /// Forwards to Manager.Preview.MoveNextPage, with no page notification of its own.
        /// </summary>
        protected virtual void MoveNextPageCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Manager.Preview.MoveNextPage();
        }
        protected virtual void MoveNextPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }
        /// <summary>
        /// Forwards to Manager.Preview.MoveLastPage; its can-execute handler below is also false by
        /// default.
        /// </summary>
        protected virtual void MoveLastPageCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Manager.Preview.MoveLastPage();
        }
        protected virtual void MoveLastPageCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }
        /// <summary>
        /// Requests a zoom of 100 from Manager.Preview; ZoomRatio is not set here, so the bound
        /// ratio changes only if that call updates it.
        /// </summary>
        protected virtual void ZoomStandardCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Manager.Preview.UpdateZoom(100);
        }


        /// <summary>
        /// Like every other can-execute handler here, it reports false, so the standard-zoom
        /// command stays unavailable until a derived class overrides it.
        /// </summary>
        protected virtual void ZoomStandardCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
        }
    }
}
