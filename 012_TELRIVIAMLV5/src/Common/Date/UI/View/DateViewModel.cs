/*
 * Backs the date view. It holds the base date, the user-input and system-date flags, and the popup
 * and dialog sizes, and it exposes the maintenance base-date settings (time input, password
 * protection, lower and upper limit offsets) that ManagerBase uses for its range checks. The
 * constructor creates two routed commands with their bindings and, when time input is allowed,
 * starts a one-second timer that moves the base date to the clock at each new minute. One command
 * opens the settings dialog, behind a password prompt when protection is set. The other resets to
 * the system date. A dialog accepted with OK copies its result back and stops or restarts the
 * timer.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Date.Data;
using TELRIVIA.MLV5.Common.Date.UI.Dialog;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Date.UI.View
{
    /// <summary>
    /// ビューモデルクラス
    /// </summary>
    public class DateViewModel : InfoWindowViewModelBase
    {
        #region DependencyProperty定義

        /// <summary>
        /// Registered as dependency properties so the view can bind to them; they are read and
        /// written through GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(DateViewModel));

        public static readonly DependencyProperty IsTimeInputSetProperty =
            DependencyProperty.Register("IsTimeInputSet", typeof(bool), typeof(DateViewModel));

        public static readonly DependencyProperty SetSystemDateCommandProperty =
            DependencyProperty.Register("SetSystemDateCommand", typeof(RoutedCommand), typeof(DateViewModel));

        public static readonly DependencyProperty OpenDateTimeSettingDialogCommandProperty =
            DependencyProperty.Register("OpenDateTimeSettingDialogCommand", typeof(RoutedCommand), typeof(DateViewModel));
        #endregion

        #region Constructors

        public class Const
        {
            /// <summary>
            /// NaN popup sizes mean automatic sizing when bound to a WPF Width or Height; the
            /// dialog sizes are the first-open size before any resize is remembered.
            /// </summary>
            public const double DefaultPopupWidth = double.NaN;
            public const double DefaultPopupHeight = double.NaN;
            public const double DefaultDialogWidth = 580;
            public const double DefaultDialogHeight = 548;
        }

        public DateViewModel()
        {
            // Runs after the field initializers, so m_oSettings has already been read from
            // Manager.App.
            Initialize();
        }
        #endregion

        #region Fields
        /// <summary>
        /// Set when the instance is created; in time-input mode Initialize sets it again to the
        /// current time.
        /// </summary>
        private DateTime m_dtBaseDate = DateTime.Now;
        private bool m_bHasUserInput;
        private bool m_bIsUsingSystemDate;
        private DispatcherTimer m_oTimer;
        /// <summary>
        /// Read once when the instance is created; the derived properties below read this field on
        /// each access.
        /// </summary>
        private MaintenanceSettings m_oSettings = Manager.App.MaintenanceSettings;
        private bool m_bIsEnabledShowPopup = false;   // ポップアップを表示可能かどうか
        #endregion

        #region Properties
        /// <summary>
        /// 基準日付
        /// </summary>
        public DateTime BaseDate
        {
            get
            {
                return m_dtBaseDate;
            }
            set
            {
                // CompareTo compares ticks, so setting the same instant raises no notification.
                // Each timer update at a new minute differs from the previous value, so it always
                // notifies.
                if (this.m_dtBaseDate.CompareTo(value) != 0)
                {
                    m_dtBaseDate = value;
                    NotifyPropertyChanged("BaseDate");
                }
            }
        }

        /// <summary>
        /// 表示設定が有効かどうか
        /// </summary>
        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        /// <summary>
        /// ポップアップを表示可能かどうか
        /// </summary>
        public bool IsEnabledShowPopup
        {
            get
            {
                return m_bIsEnabledShowPopup;
            }
            // Stored without notification. ShowDateTimeCalendar clears it after each call, so it
            // must be set to true again before each show.
            set
            {
                m_bIsEnabledShowPopup = value;
            }
        }

        private double m_nPopupWidth = Const.DefaultPopupWidth;

        /// <summary>
        /// ポップアップウィンドウの幅
        /// </summary>
        public double PopupWidth
        {
            get
            {
                return m_nPopupWidth;
            }
            set
            {
                // NaN never equals itself, so assigning NaN always passes this guard and notifies
                // even when the width is already NaN.
                if (value == this.m_nPopupWidth)
                {
                    return;
                }
                this.m_nPopupWidth = value;
                this.NotifyPropertyChanged("PopupWidth");
            }
        }

        private double m_nPopupHeight = Const.DefaultPopupHeight;

        /// <summary>
        /// ポップアップウィンドウの高さ
        /// </summary>
        public double PopupHeight
        {
            get
            {
                return m_nPopupHeight;
            }
            set
            {
                // Same NaN behaviour as PopupWidth: assigning NaN always notifies.
                if (value == this.m_nPopupHeight)
                {
                    return;
                }
                this.m_nPopupHeight = value;
                this.NotifyPropertyChanged("PopupHeight");
            }
        }

        private double m_nDialogWidth = DateViewModel.Const.DefaultDialogWidth;

        /// <summary>
        /// ダイアログウィンドウの幅
        /// </summary>
        public double DialogWidth
        {
            get
            {
                return m_nDialogWidth;
            }
            set
            {
                if (value == this.m_nDialogWidth)
                {
                    return;
                }
                this.m_nDialogWidth = value;
                this.NotifyPropertyChanged("DialogWidth");
            }
        }

        private double m_nDialogHeight = DateViewModel.Const.DefaultDialogHeight;

        /// <summary>
        /// ダイアログウィンドウの高さ
        /// </summary>
        public double DialogHeight
        {
            get
            {
                return m_nDialogHeight;
            }
            set
            {
                if (value == this.m_nDialogHeight)
                {
                    return;
                }
                this.m_nDialogHeight = value;
                this.NotifyPropertyChanged("DialogHeight");
            }
        }

        /// <summary>
        /// ユーザー入力のあったかどうか
        /// </summary>
        public bool HasUserInput
        {
            get
            {
                return m_bHasUserInput;
            }
            set
            {
                if (value != this.m_bHasUserInput)
                {
                    m_bHasUserInput = value;
                    NotifyPropertyChanged("HasUserInput");
                }
            }
        }

        /// <summary>
        /// 時刻入力を許可するかどうか
        /// </summary>
        public bool IsTimeInputSet => m_oSettings.BaseDateSetting.AllowSpecifyTime;

        /// <summary>
        /// 基準日付にシステム日付を使用するかどうか
        /// </summary>
        public bool IsUsingSystemDate
        {
            get
            {
                return m_bIsUsingSystemDate;
            }
            set
            {
                // Unlike HasUserInput, this notifies on every assignment, even when the value does
                // not change.
                m_bIsUsingSystemDate = value;
                NotifyPropertyChanged("IsUsingSystemDate");
            }
        }

        /// <summary>
        /// 「基準日付設定」がポップアップに入力できる状態ではないとき
        /// </summary>
        public Visibility IsEitherBaseDateSettingsActive
        {
            // Collapsed in popup mode and Visible in dialog mode, so elements bound to this show
            // only when the popup calendar cannot be used.
            get
            {
                // 表示可能な設定が有効かどうか
                if (IsPopupCalendarUsable)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 「基準日付設定」の[ポップアップ]状態に遷移するか
        /// </summary>
        public bool IsPopupCalendarUsable
        {
            get
            {
                // 表示可能な設定が有効かどうか
                if ((m_oSettings.BaseDateSetting.AllowSpecifyTime == true) ||       // 時刻入力を許可する
                    (m_oSettings.BaseDateSetting.AllowPasswordProtection == true))  // 「基準日付設定」にパスワードが設定されているか
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// パスワードが設定されているかどうか
        /// </summary>
        public bool IsPasswordSet
        {
            get
            {
                // パスワードが設定されているかどうか
                return m_oSettings.BaseDateSetting.AllowPasswordProtection;
            }
        }

        /// <summary>
        /// 日時入力のマスク値を設定
        /// </summary>
        public string DateTimeMaskValue
        {
            get
            {
                // "d" and "g" are the standard .NET format strings for a short date, and for a
                // short date with a short time.
                if (this.IsTimeInputSet == false)
                {
                    // 短い日付
                    return "d";
                }

                // 短い日付と短い時刻
                return "g";
            }
        }

        /// <summary>
        /// タイマーが有効かどうか
        /// </summary>
        public bool IsTimerEnabled
        {
            get
            {
                // No timer exists until StartTimer has run in time-input mode.
                if (m_oTimer == null)
                {
                    return false;
                }
                return m_oTimer.IsEnabled;
            }
        }

        /// <summary>
        /// 設定
        /// </summary>
        public MaintenanceSettings Settings
        {
            get
            {
                return m_oSettings;
            }
            set
            {
                // No notification is raised and the timer is left as it is; the derived properties
                // pick up the new settings on their next read.
                m_oSettings = value;
            }
        }
        #endregion

        #region Timer

        /// <summary>
        /// タイマーを作成する
        /// </summary>
        public void StartTimer()
        {
            // Nothing happens when time input is not allowed. Each call stops the previous timer
            // before creating a new one.
            if (this.IsTimeInputSet)
            {
                // The previous timer is stopped first, because its handler still holds this
                // instance and would keep updating BaseDate alongside the new one.
                this.StopTimer();
                // The timer runs on the dispatcher thread at Send, the highest dispatcher
                // priority, so the tick can set a bound property directly.
                this.m_oTimer = new DispatcherTimer(DispatcherPriority.Send)
                {
                    Interval = TimeSpan.FromSeconds(1)
                };

                m_oTimer.Tick += delegate (object sender, EventArgs args)
                {
                    // Ticks come every second, but BaseDate only changes when the clock's second
                    // is 0, so the shown time advances once a minute.
                    if (System.DateTime.Now.Second == 0)
                    {
                        this.BaseDate = System.DateTime.Now;
                    }
                };

                this.m_oTimer.Start();
            }
        }

        /// <summary>
        /// タイマーを停止する
        /// </summary>
        public void StopTimer()
        {
            // The stopped instance is kept, so IsTimerEnabled reports false; before any timer
            // exists this does nothing.
            if (this.m_oTimer != null)
            {
                this.m_oTimer.Stop();
            }
        }
        #endregion

        #region Properties for BaseDateSetting

        /// <summary>
        /// 基準日付の下限のチェックボックスのONOFF設定値を返却する
        /// </summary>
        public bool IsBaseDateLowerLimit
        {
            get
            {
                // The limit flags and offsets are read fresh from the settings each time, so
                // ManagerBase's range checks always use the current settings.
                return m_oSettings.BaseDateSetting.AllowBaseTimeLowerLimit;
            }
        }

        /// <summary>
        /// [年] 基準日付の下限値の設定値を返却する
        /// </summary>
        public int BaseTimeLowerLimitYearValue
        {
            get
            {
                return m_oSettings.BaseDateSetting.BaseTimeLowerLimitYear;
            }
        }

        /// <summary>
        /// [月] 基準日付の下限値の設定値を返却する
        /// </summary>
        public int BaseTimeLowerLimitMonthValue
        {
            get
            {
                return m_oSettings.BaseDateSetting.BaseTimeLowerLimitMonth;
            }
        }

        /// <summary>
        /// [日] 基準日付の下限値の設定値を返却する
        /// </summary>
        public int BaseTimeLowerLimitDayValue
        {
            get
            {
                return m_oSettings.BaseDateSetting.BaseTimeLowerLimitDay;
            }
        }

        /// <summary>
        /// [年] 基準日付の上限値の設定値を返却する
        /// </summary>
        public int BaseTimeUpperLimitYearValue
        {
            get
            {
                return m_oSettings.BaseDateSetting.BaseTimeUpperLimitYear;
            }
        }

        /// <summary>
        /// 基準日付の上限のチェックボックスのONOFF設定値を返却する
        /// </summary>
        public bool IsBaseDateUpperLimit
        {
            get
            {
                return m_oSettings.BaseDateSetting.AllowBaseTimeUpperLimit;
            }
        }

        /// <summary>
        /// [月] 基準日付の上限値の設定値を返却する
        /// </summary>
        public int BaseTimeUpperLimitMonthValue
        {
            get
            {
                return m_oSettings.BaseDateSetting.BaseTimeUpperLimitMonth;
            }
        }

        /// <summary>
        /// [日] 基準日付の上限値の設定値を返却する
        /// </summary>
        public int BaseTimeUpperLimitDayValue
        {
            get
            {
                return m_oSettings.BaseDateSetting.BaseTimeUpperLimitDay;
            }
        }
        #endregion

        #region Commands

        public RoutedCommand SetSystemDateCommand
        {
            get => GetValue(SetSystemDateCommandProperty) as RoutedCommand;
            set => SetValue(SetSystemDateCommandProperty, value);
        }

        public RoutedCommand OpenDateTimeSettingDialogCommand
        {
            get => GetValue(OpenDateTimeSettingDialogCommandProperty) as RoutedCommand;
            set => SetValue(OpenDateTimeSettingDialogCommandProperty, value);
        }
        #endregion

        #region Command methods decalared

        /// <summary>
        /// ポップアップを表示させる
        /// </summary>
        public void ShowDateTimeCalendar()
        {
            // 表示が不許可の場合
            if (!this.IsEnabledShowPopup)
            {
                return;
            }

            // Popup mode goes to the view's popup calendar; otherwise the settings dialog opens,
            // after a password check when protection is on.
            if (this.IsPopupCalendarUsable)
            {
                // ポップアップカレンダーの場合
                // ポップアップ以外の有効な設定が無い場合
                if (Manager.Date.DateView != null)
                {
                    Manager.Date.DateView.ShowPopupCalendar();
                }
            }
            else
            {
                // ダイアログ設定の場合
                // 「基準日付設定(ダイアログ)」を開く
                OpenDateTimeSettingsDialogWithPasswordCheck();
            }

            // 表示許可を禁止
            IsEnabledShowPopup = false;
        }

        /// <summary>
        /// 基準日付をシステム日付に変更する
        /// </summary>
        public void SetBaseDateToSystemDate()
        {
            // BaseDate is written through Manager.Date, which forwards to the manager's own view
            // model. The flags are set both here and on the manager so the two agree even when
            // they are different instances.
            Manager.Date.BaseDate = DateTime.Now;
            this.IsUsingSystemDate = true;
            this.HasUserInput = false;
            Manager.Date.HasUserInput = false;
            Manager.Date.IsUsingSystemDate = true;
        }
        #endregion

        #region Functions

        /// <summary>
        /// 初期処理
        /// </summary>
        private void Initialize()
        {
            // Both commands are bound through m_oCommandBindings; ManagerBase.CreateUIElement
            // hands them to the view through SetCommandBindings.
            this.SetSystemDateCommand = new RoutedCommand();
            this.m_oCommandBindings.Add(new CommandBinding(this.SetSystemDateCommand,
                 this.SetSystemDateCommandExecuted, this.SetSystemDateCommandCanExecute));

            this.OpenDateTimeSettingDialogCommand = new RoutedCommand();
            this.m_oCommandBindings.Add(new CommandBinding(this.OpenDateTimeSettingDialogCommand,
                 this.OpenDateTimeSettingDialogCommandExecuted, this.OpenDateTimeSettingDialogCommandCanExecute));

            // The timer runs only in time-input mode. The null check covers a missing
            // MaintenanceSettings, but BaseDateSetting is dereferenced without one.
            if (this.m_oSettings != null && this.m_oSettings.BaseDateSetting.AllowSpecifyTime == true)
            {
                this.m_dtBaseDate = System.DateTime.Now;

                // 「時刻入力を許可する」が有効な場合、タイマーを作成する
                this.StartTimer();
            }
        }

        /// <summary>
        /// システム日付ボタンクリックイベント
        /// </summary>
        private void SetSystemDateCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SetBaseDateToSystemDate();
        }

        /// <summary>
        /// システム日付ボタンIsEnabledイベント
        /// </summary>
        private void SetSystemDateCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // False when no manager is registered; otherwise the manager decides. ManagerBase
            // returns false unless a subclass overrides IsCommandEnabled.
            e.CanExecute = false;
            if (Manager.Date != null)
            {
                e.CanExecute = Manager.Date.IsCommandEnabled;
            }
        }

        /// <summary>
        /// 基準日付設定ボタンクリックイベント
        /// </summary>
        private void OpenDateTimeSettingDialogCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 「基準日付設定」を開く
            OpenDateTimeSettingsDialogWithPasswordCheck();
        }

        /// <summary>
        /// パスワード入力画面を開くか確認して、基準日付設定を開く
        /// </summary>
        private void OpenDateTimeSettingsDialogWithPasswordCheck()
        {
            // Any result other than OK aborts without opening the dialog; an exception from the
            // prompt is passed to the manager's handler with true.
            if (IsPasswordSet)
            {
                // 正規のパスワードでなかった場合
                if (new PromptPassword().ShowDialog(out Exception ex) != EnumResult.OK)
                {
                    // 例外があった場合
                    if (ex != null)
                    {
                        Manager.Date.HandleException(ex, true);
                    }

                    return;
                }
            }

            // 「基準日付設定」を開く
            OpenDateTimeSettingDialog();
        }

        /// <summary>
        /// 基準日付設定を開く
        /// </summary>
        private void OpenDateTimeSettingDialog()
        {
            // 基準日付設定ウィンドウを開く
            SetDateTime dialog = new SetDateTime(this.BaseDate);
            dialog.ShowInTaskbar = false;

            // 前回表示時のサイズを設定する
            dialog.Width = DialogWidth;
            dialog.Height = DialogHeight;

            dialog.ShowDialog();

            // 今回表示時のサイズを変数に保存する
            DialogWidth = dialog.Width;
            DialogHeight = dialog.Height;

            // 基準日付設定のOKボタンをクリックした場合
            bool? blResult = dialog.DialogResult;
            if (blResult == true)
            {
                // DataContextを取得する
                Data.Default oData = dialog.DataContext as Data.Default;

                // On OK, the flags and date are copied from the dialog's Data.Default context;
                // BaseDate notifies only when the date actually changed.
                this.HasUserInput = oData.HasUserInput;
                this.IsUsingSystemDate = oData.IsUsingSystemDate;
                this.BaseDate = oData.BaseDate;

                // ユーザー入力が有り、システム日付を使用しない場合
                if (this.HasUserInput && !this.IsUsingSystemDate)
                {
                    // タイマーを停止する
                    this.StopTimer();
                }
                else
                {
                    // タイマーを再開する
                    this.StartTimer();
                }
            }
        }

        private void OpenDateTimeSettingDialogCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Opening the settings dialog is always allowed; the password check happens when the
            // command runs.
            e.CanExecute = true;
        }
        #endregion
    }
}
