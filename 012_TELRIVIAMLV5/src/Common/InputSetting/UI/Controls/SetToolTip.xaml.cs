/*
 * Popup panel for editing tooltip settings, bound through its DataContext to a ToolTipSettings
 * object. On load, and whenever a bound value is written back to its source, it re-runs a
 * validation step. That step publishes an error string through PopupContentError and enables the
 * OK button once data is present. Loading also pins focus to the popup and moves keyboard focus to
 * the visibility check box.
 */
using static TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.CommonDetail;

using System.Windows;
using System.Windows.Threading;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
    /// <summary>
    /// SetToolTip.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SetToolTip : MLV5.Controls.LingualUserControl, MLV5.Controls.IPopupContent
    {
        #region [Properties]
        // 이 예외 사항 표시
        public string PopupContentError
        {
            get { return GetValue(PopupContentErrorProperty) as string; }
            set { SetValue(PopupContentErrorProperty, value); }
        }
        public static readonly DependencyProperty PopupContentErrorProperty =
           DependencyProperty.Register("PopupContentError", typeof(string), typeof(SetToolTip), new PropertyMetadata(string.Empty));
        // Ok 버튼 활성화 여부
        public bool CanOkButton { get { return (bool)GetValue(CanOkButtonProperty); } set { SetValue(CanOkButtonProperty, value); } }
        public static readonly DependencyProperty CanOkButtonProperty =
           DependencyProperty.Register("CanOkButton", typeof(bool), typeof(SetToolTip), new PropertyMetadata(false));

        /// <summary>
        /// Yields null whenever DataContext is missing or is not a ToolTipSettings, which the
        /// checks below treat as having no data.
        /// </summary>
        private ToolTipSettings MyData { get { return DataContext as ToolTipSettings; } }
        #endregion
       
        #region [Initialization]
        private bool m_bInitialLoad;
        public SetToolTip()
        {
            InitializeComponent();
        }
        #endregion
        #region [Event]
        private bool GetError(out string sError)
        {
            sError = string.Empty;
            // Missing data counts as an error but with an empty message, so PopupContentError
            // still ends up empty and CanOkButton is left unchanged.
            if (MyData == null) return true;
            CanOkButton = true;
            return false;
        }
        private void SetPopupError()
        {
            if (GetError(out string sMsg))
                PopupContentError = sMsg;
            else
                PopupContentError = string.Empty;
        }
        // Load
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // 코팅이 최초 Load와 DataContext가 Refresh이 되지 않은 경우에는 Skip.
                if (!m_bInitialLoad && MyData == null) return;

                // 포커스 고정
                LibUI.SetFocusByHwnSource(this);
                // Queued on the dispatcher rather than called directly, so the check box gets
                // focus only after the Loaded handling returns.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(() => chkVisible.Focus()));
                SetPopupError();
            }
            finally
            {
                // Runs even after the early return, so any later Loaded event goes through
                // regardless of DataContext.
                m_bInitialLoad = true;
            }
        }
        // Context
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (m_bInitialLoad == false) { var x = MyData; return; }
        }
        // Target Update
        private void MyDataSourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            SetPopupError();
        }
        #endregion
    }
}
