/*
 * Backs the log window: a view model that holds the log list, publishes it as one text block
 * through LogText, and exposes search, clear, wrapping and save commands as dependency properties.
 * The constructor creates each RoutedCommand and binds it to a pair of private handlers. The
 * can-execute handlers read flags from Manager.Log, and the execute handlers pass the work to
 * Manager.Log or its LogView. Logs and LogText are set separately: assigning Logs only notifies
 * and scrolls, and ShowLog must be called to turn the list into text.
 */
using DevExpress.Xpf.Core;
using TELRIVIA.MLV5.Common.Log.Data;
using System;
using System.Windows;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.Log;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Log.UI.View
{
    public class LogViewModel : InfoWindowViewModelBase
    {
        #region 맴버 변수

        /// <summary>
        /// 로그 데이터 리스트
        /// </summary>
        private ArrayOfLogData m_oLogs = null;

        #endregion


        #region 생성자
        public LogViewModel()
        {
            // The commands must exist before the bindings below, since each CommandBinding takes
            // the command instance it routes.
            SearchCommand = new RoutedCommand();
            SearchPrevCommand = new RoutedCommand();
            SearchNextCommand = new RoutedCommand();
            ClearCommand = new RoutedCommand();
            WrappingCommand = new RoutedCommand();
            SaveCommand = new RoutedCommand();

            // Each command is paired with an execute handler and a can-execute handler in
            // m_oCommandBindings.
            m_oCommandBindings.Add(new CommandBinding(SearchCommand, SearchCommandExecuted, SearchCommandCanExecute));
            m_oCommandBindings.Add(new CommandBinding(SearchPrevCommand, SearchPrevCommandExecuted, SearchPrevCommandCanExecute));
            m_oCommandBindings.Add(new CommandBinding(SearchNextCommand, SearchNextCommandExecuted, SearchNextCommandCanExecute));
            m_oCommandBindings.Add(new CommandBinding(ClearCommand, ClearCommandExecuted, ClearCommandCanExecute));
            m_oCommandBindings.Add(new CommandBinding(WrappingCommand, WrappingCommandExecuted, WrappingCommandCanExecute));
            m_oCommandBindings.Add(new CommandBinding(SaveCommand, SaveCommandExecuted, SaveCommandCanExecute));
        }

        #endregion


        #region 프로퍼티

        public ArrayOfLogData Logs
        {
            get
            {
                return m_oLogs;
            }
            set
            {
                // Assigning a new list does not rebuild LogText; ShowLog has to run for the text
                // to change. The scroll is skipped when no LogView is registered on Manager.Log.
                m_oLogs = value;
                NotifyPropertyChanged("Logs");
                if (Manager.Log.LogView != null)
                {
                    Manager.Log.LogView.ScrollToBottom();
                }
            }
        }

        /// <summary>
        /// 여기다가 그냥 로그 쭉 넣자!
        /// </summary>
        public static readonly DependencyProperty LogTextProperty =
                DependencyProperty.Register("LogText", typeof(string), typeof(LogViewModel));

        /// <summary>
        /// 여기다가 그냥 로그 쭉 넣자!
        /// </summary>
        public string LogText
        {
            get
            {
                return GetValue(LogTextProperty) as string;
            }
            set
            {
                SetValue(LogTextProperty, value);
            }
        }

        public static readonly DependencyProperty SearchCommandProperty =
            DependencyProperty.Register("SearchCommand", typeof(RoutedCommand), typeof(LogViewModel));

        public RoutedCommand SearchCommand
        {
            get
            {
                return GetValue(SearchCommandProperty) as RoutedCommand;
            }
            set
            {
                SetValue(SearchCommandProperty, value);
            }
        }

        public static readonly DependencyProperty SearchTextProperty =
            DependencyProperty.Register("SearchText", typeof(string), typeof(LogViewModel));

        public string SearchText
        {
            get
            {
               return GetValue(SearchTextProperty) as string;
            }
            set
            {
                SetValue(SearchTextProperty, value);
            }
        }

        public static readonly DependencyProperty SearchPrevCommandProperty =
            DependencyProperty.Register("SearchPrevCommand", typeof(RoutedCommand), typeof(LogViewModel));

        public RoutedCommand SearchPrevCommand
        {
            get
            {
                return GetValue(SearchPrevCommandProperty) as RoutedCommand;
            }
            set
            {
                SetValue(SearchPrevCommandProperty, value);
            }
        }

        public static readonly DependencyProperty SearchNextCommandProperty =
            DependencyProperty.Register("SearchNextCommand", typeof(RoutedCommand), typeof(LogViewModel));

        public RoutedCommand SearchNextCommand
        {
            get
            {
                return GetValue(SearchNextCommandProperty) as RoutedCommand;
            }
            set
            {
                SetValue(SearchNextCommandProperty, value);
            }
        }

        public static readonly DependencyProperty ClearCommandProperty =
            DependencyProperty.Register("ClearCommand", typeof(RoutedCommand), typeof(LogViewModel));

        public RoutedCommand ClearCommand
        {
            get
            {
                return GetValue(ClearCommandProperty) as RoutedCommand;
            }
            set
            {
                SetValue(ClearCommandProperty, value);
            }
        }

        public static readonly DependencyProperty WrappingCommandProperty =
            DependencyProperty.Register("WrappingCommand", typeof(RoutedCommand), typeof(LogViewModel));

        public RoutedCommand WrappingCommand
        {
            get
            {
                return GetValue(WrappingCommandProperty) as RoutedCommand;
            }
            set
            {
                SetValue(WrappingCommandProperty, value);
            }
        }

        public static readonly DependencyProperty SaveCommandProperty =
            DependencyProperty.Register("SaveCommand", typeof(RoutedCommand), typeof(LogViewModel));

        public RoutedCommand SaveCommand
        {
            get
            {
                return GetValue(SaveCommandProperty) as RoutedCommand;
            }
            set
            {
                SetValue(SaveCommandProperty, value);
            }
        }

        /// <summary>
        /// Starts as Wrap. Only WrappingCommandExecuted changes it, since the setter is private.
        /// </summary>
        public static readonly DependencyProperty LogTextWrappingProperty =
            DependencyProperty.Register("LogTextWrapping", typeof(TextWrapping), typeof(LogViewModel), 
                new PropertyMetadata(TextWrapping.Wrap));
        public TextWrapping LogTextWrapping
        {
            get
            {
                return (TextWrapping)GetValue(LogTextWrappingProperty);
            }
            private set
            {
                SetValue(LogTextWrappingProperty, value);
            }
        }
        #endregion


        #region Public

        /// <summary>
        /// 로그 보여주기
        /// </summary>
        public void ShowLog()
        {
            // With no list assigned, the call does nothing and LogText keeps its old value.
            // Otherwise the whole text is regenerated from every entry rather than appended.
            if(m_oLogs != null)
            {
                LogText = m_oLogs.GetLogText();

                if (Manager.Log.LogView != null)
                {
                    Manager.Log.LogView.ScrollToBottom();
                }
            }
        }

        #endregion


        #region Private

        /// <summary>
        /// Every execute handler calls this before its action, so any open popup of the LogView's
        /// bar manager is closed first. Without a LogView it returns at once.
        /// </summary>
        private void CloseContextMenu()
        {
            if(Manager.Log.LogView == null)
            {
                return;
            }

            Manager.Log.LogView.barManager.CloseAllPopups();
        }

        private void SearchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Returns without closing menus or moving focus when no LogView is registered.
            if (Manager.Log.LogView == null)
            {
                return;
            }

            CloseContextMenu();
            Manager.Log.LogView.MoveSeachFocus();
        }
        private void SearchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts false and becomes true only when Manager.Log.IsCommandEnabled is set. Unlike
            // the prev/next commands, it needs neither log content nor search text.
            e.CanExecute = false;
            if (Manager.Log.IsCommandEnabled)
            {
                e.CanExecute = true;
            }
        }

        private void SearchPrevCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if(Manager.Log.LogView == null)
            {
                return;
            }

            CloseContextMenu();
            Manager.Log.LogView.SearchPrev();
        }
        private void SearchPrevCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // All three conditions must hold: commands enabled, a log present and non-empty
            // SearchText. For example, with a log shown but an empty search box, this stays false.
            // The final value is passed to Manager.Log through RfreshSearchPrevCanExecute whether
            // it is true or false.
            e.CanExecute = false;
            if (Manager.Log.IsCommandEnabled && Manager.Log.HasLog)
            {
                if (!String.IsNullOrEmpty(SearchText))
                {
                    e.CanExecute = true;
                }
            }

            Manager.Log.RfreshSearchPrevCanExecute(e.CanExecute);
        }

        private void SearchNextCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (Manager.Log.LogView == null)
            {
                return;
            }
            CloseContextMenu();
            Manager.Log.LogView.SearchNext();
        }
        private void SearchNextCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same rule as SearchPrevCommandCanExecute, with the result reported through
            // RfreshSearchNextCanExecute.
            e.CanExecute = false;
            if (Manager.Log.IsCommandEnabled && Manager.Log.HasLog)
            {
                if (!String.IsNullOrEmpty(SearchText))
                {
                    e.CanExecute = true;
                }
            }

            Manager.Log.RfreshSearchNextCanExecute(e.CanExecute);
        }

        private void ClearCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (Manager.Log.LogView == null)
            {
                return;
            }

            CloseContextMenu();
            // Clearing goes through Manager.Log.ClearLog rather than through this view model's own
            // fields.
            Manager.Log.ClearLog();
        }
        private void ClearCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            // Needs both enabled commands and an existing log, so the command is disabled while
            // there is no log.
            if (Manager.Log.IsCommandEnabled && Manager.Log.HasLog)
            {
                e.CanExecute = true;
            }
        }

        private void WrappingCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();
            // Toggles between two states: NoWrap becomes Wrap, and both Wrap and WrapWithOverflow
            // become NoWrap. Starting from WrapWithOverflow, one toggle gives NoWrap and the next
            // gives Wrap.
            switch (LogTextWrapping)
            {
                case TextWrapping.NoWrap:
                    LogTextWrapping = TextWrapping.Wrap;
                    break;
                case TextWrapping.Wrap:
                case TextWrapping.WrapWithOverflow:
                    LogTextWrapping = TextWrapping.NoWrap;
                    break;
            }
        }
        private void WrappingCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Depends only on IsCommandEnabled, so wrapping can be toggled even when there is no
            // log.
            e.CanExecute = Manager.Log.IsCommandEnabled;
        }

        private void SaveCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Unlike the search and clear handlers, there is no LogView check here.
            // CloseContextMenu handles a missing view itself, and Save is called either way.
            CloseContextMenu();
            Manager.Log.Save();
        }
        private void SaveCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Depends only on Manager.Log.CanSave, not on IsCommandEnabled.
            e.CanExecute = Manager.Log.CanSave;
        }

        #endregion
    }
}
