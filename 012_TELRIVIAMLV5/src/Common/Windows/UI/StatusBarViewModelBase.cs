using System.ComponentModel;

namespace TELRIVIA.MLV5.Common.Windows.UI
{
    /// <summary>
    /// メイン画面のステータスバーのビューモデル（各項目は値が変わったときだけ変更を通知する）
    /// </summary>
    public class StatusBarViewModelBase : INotifyPropertyChanged
    {
        #region フィールド

        /// <summary>
        /// The bar starts visible while the other flags start hidden, and strings start empty
        /// rather than null.
        /// </summary>
        private bool m_bIsVisible = true;
        private bool m_bIsProgressBarVisible;
        private bool m_bIsSavingTextVisible;
        private bool m_bIsLayoutNameVisible;
        private string m_sLayoutName = string.Empty;
        private string m_sDeviceType = string.Empty;
        private string m_sPrinterModel = string.Empty;
        private string m_sDriverName = string.Empty;
        private string m_sPaperSensorSize = string.Empty;
        private int? m_nVisibleRowCount;

        #endregion

        #region プロパティ

        /// <summary>ステータスバーの表示</summary>
        public bool IsVisible
        {
            get { return m_bIsVisible; }
            // Raising the event only on a real change keeps repeated assignments from triggering
            // redundant binding updates.
            set { if (m_bIsVisible != value) { m_bIsVisible = value; NotifyPropertyChanged("IsVisible"); } }
        }

        /// <summary>進捗バーの表示</summary>
        public bool IsProgressBarVisible
        {
            get { return m_bIsProgressBarVisible; }
            set { if (m_bIsProgressBarVisible != value) { m_bIsProgressBarVisible = value; NotifyPropertyChanged("IsProgressBarVisible"); } }
        }

        /// <summary>保存中表示</summary>
        public bool IsSavingTextVisible
        {
            get { return m_bIsSavingTextVisible; }
            set { if (m_bIsSavingTextVisible != value) { m_bIsSavingTextVisible = value; NotifyPropertyChanged("IsSavingTextVisible"); } }
        }

        /// <summary>レイアウト名の表示</summary>
        public bool IsLayoutNameVisible
        {
            get { return m_bIsLayoutNameVisible; }
            set { if (m_bIsLayoutNameVisible != value) { m_bIsLayoutNameVisible = value; NotifyPropertyChanged("IsLayoutNameVisible"); } }
        }

        /// <summary>レイアウト名</summary>
        public string LayoutName
        {
            get { return m_sLayoutName; }
            // String != compares contents, so assigning an equal string raises no notification;
            // null differs from the empty initial value and does notify.
            set { if (m_sLayoutName != value) { m_sLayoutName = value; NotifyPropertyChanged("LayoutName"); } }
        }

        /// <summary>デバイス種別</summary>
        public string DeviceType
        {
            get { return m_sDeviceType; }
            set { if (m_sDeviceType != value) { m_sDeviceType = value; NotifyPropertyChanged("DeviceType"); } }
        }

        /// <summary>プリンタ機種</summary>
        public string PrinterModel
        {
            get { return m_sPrinterModel; }
            set { if (m_sPrinterModel != value) { m_sPrinterModel = value; NotifyPropertyChanged("PrinterModel"); } }
        }

        /// <summary>ドライバ名</summary>
        public string DriverName
        {
            get { return m_sDriverName; }
            set { if (m_sDriverName != value) { m_sDriverName = value; NotifyPropertyChanged("DriverName"); } }
        }

        /// <summary>用紙・センサー・サイズ</summary>
        public string PaperSensorSize
        {
            get { return m_sPaperSensorSize; }
            set { if (m_sPaperSensorSize != value) { m_sPaperSensorSize = value; NotifyPropertyChanged("PaperSensorSize"); } }
        }

        /// <summary>表示行数</summary>
        public int? VisibleRowCount
        {
            get { return m_nVisibleRowCount; }
            // Lifted nullable comparison treats null and 0 as different, so going from null to 0
            // raises a notification.
            set { if (m_nVisibleRowCount != value) { m_nVisibleRowCount = value; NotifyPropertyChanged("VisibleRowCount"); } }
        }

        #endregion

        #region プロパティ変更通知

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string sPropertyName)
        {
            // Copying the handler to a local first means a subscriber that detaches between the
            // null check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler oHandler = PropertyChanged;
            if (oHandler != null)
            {
                oHandler(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }

        /// <summary>
        /// プロパティの変更を通知する（プロパティを式 () => Property で指定する）
        /// </summary>
        protected void NotifyPropertyChanged<T>(System.Linq.Expressions.Expression<System.Func<T>> oProperty)
        {
            // The lambda body must be a plain member access such as () => LayoutName; a method
            // call or any other body makes this cast throw InvalidCastException.
            NotifyPropertyChanged(((System.Linq.Expressions.MemberExpression)oProperty.Body).Member.Name);
        }

        #endregion
    }
}
