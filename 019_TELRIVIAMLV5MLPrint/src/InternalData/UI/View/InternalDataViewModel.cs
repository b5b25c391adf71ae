/*
 * Implements the WPF view model behind the internal-data panel, exposing six routed commands:
 * search, previous match, next match, read, save and delete. The constructor creates each command
 * and adds a CommandBinding for it to the inherited m_oCommandBindings collection. Each execute
 * handler closes open popups and then delegates to the InternalData object reached through the
 * static import of Manager, or to its InternalDataView. Each can-execute handler first requires
 * that the operation mode is not RemoteCommmand and the application status is Default, then checks
 * the view, the list and the selection as each action needs. The previous-match and next-match
 * handlers also push their result to the function-key state of Window while the internal-data
 * panel is the active panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint.Windows;
using TELRIVIA.MLV5.Common.InternalData.Data;

namespace TELRIVIA.MLV5.MLPrint.InternalData.UI.View
{
    using static TELRIVIA.MLV5.MLPrint.Manager;

    /// <summary>
    /// Derives from InfoWindowViewModelBase, which supplies m_oCommandBindings,
    /// NotifyPropertyChanged and the dependency-object storage used by GetValue and SetValue.
    /// </summary>
    public class InternalDataViewModel : InfoWindowViewModelBase
    {
        /// <summary>
        /// Backing store for InternalDataItems, which is a plain CLR property and not a dependency
        /// property.
        /// </summary>
        private ArrayOfInternalDataItem m_oInternalDataItems;

        /// <summary>
        /// Each CommandBinding captures the command instance that exists when the constructor runs,
        /// so the commands are created before the bindings; assigning a new command to one of these
        /// properties later leaves its binding attached to the old instance.
        /// </summary>
        public InternalDataViewModel() : base()
        {
            this.SearchCommand = new RoutedCommand();
            this.SearchPrevCommand = new RoutedCommand();
            this.SearchNextCommand = new RoutedCommand();
            this.ReadCommand = new RoutedCommand();
            this.SaveCommand = new RoutedCommand();
            this.DeleteCommand = new RoutedCommand();

            this.m_oCommandBindings.Add(new CommandBinding(this.SearchCommand, this.SearchCommandExecuted, this.SearchCommandCanExecute));
            this.m_oCommandBindings.Add(new CommandBinding(this.SearchPrevCommand, this.SearchPrevCommandExecuted, this.SearchPrevCommandCanExecute));
            this.m_oCommandBindings.Add(new CommandBinding(this.SearchNextCommand, this.SearchNextCommandExecuted, this.SearchNextCommandCanExecute));
            this.m_oCommandBindings.Add(new CommandBinding(this.ReadCommand, this.ReadCommandExecuted, this.ReadCommandCanExecute));
            this.m_oCommandBindings.Add(new CommandBinding(this.SaveCommand, this.SaveCommandExecuted, this.SaveCommandCanExecute));
            this.m_oCommandBindings.Add(new CommandBinding(this.DeleteCommand, this.DeleteCommandExecuted, this.DeleteCommandCanExecute));
        }

        public ArrayOfInternalDataItem InternalDataItems
        {
            get { return this.m_oInternalDataItems; }
            set
            {
                this.m_oInternalDataItems = value;
                // Raised on every assignment, including when the same instance is assigned again,
                // so bindings reread the list.
                this.NotifyPropertyChanged("InternalDataItems");
            }
        }

        /// <summary>
        /// The `as` cast returns null if the stored value is not a RoutedCommand.
        /// </summary>
        public RoutedCommand SearchCommand
        {
            get { return this.GetValue(InternalDataViewModel.SearchCommandProperty) as RoutedCommand; }

            set { this.SetValue(InternalDataViewModel.SearchCommandProperty, value); }
        }

        /// <summary>
        /// Search text bound from the view; a null or empty value keeps the previous-match and
        /// next-match commands disabled.
        /// </summary>
        public string SearchText
        {
            get { return this.GetValue(InternalDataViewModel.SearchTextProperty) as string; }

            set { this.SetValue(InternalDataViewModel.SearchTextProperty, value); }
        }

        public RoutedCommand SearchPrevCommand
        {
            get { return this.GetValue(InternalDataViewModel.SearchPrevCommandProperty) as RoutedCommand; }

            set { this.SetValue(InternalDataViewModel.SearchPrevCommandProperty, value); }
        }

        public RoutedCommand SearchNextCommand
        {
            get { return this.GetValue(InternalDataViewModel.SearchNextCommandProperty) as RoutedCommand; }

            set { this.SetValue(InternalDataViewModel.SearchNextCommandProperty, value); }
        }

        public RoutedCommand ReadCommand
        {
            get { return this.GetValue(InternalDataViewModel.ReadCommandProperty) as RoutedCommand; }

            set { this.SetValue(InternalDataViewModel.ReadCommandProperty, value); }
        }

        public RoutedCommand SaveCommand
        {
            get { return this.GetValue(InternalDataViewModel.SaveCommandProperty) as RoutedCommand; }

            set { this.SetValue(InternalDataViewModel.SaveCommandProperty, value); }
        }

        public RoutedCommand DeleteCommand
        {
            get { return this.GetValue(InternalDataViewModel.DeleteCommandProperty) as RoutedCommand; }

            set { this.SetValue(InternalDataViewModel.DeleteCommandProperty, value); }
        }

        private void SearchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The view can be absent, so every execute handler returns early in that case before
            // touching it.
            if (InternalData.InternalDataView == null) { return; }

            // Popups are closed before focus moves, so an open menu does not keep focus or cover
            // the search box.
            this.CloseContextMenu();

            InternalData.InternalDataView.MoveSeachFocus();
        }

        private void SearchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts disabled; only the nested checks below can enable the command.
            e.CanExecute = false;

            // Every command is blocked while the application runs in RemoteCommmand mode or while
            // its status is anything other than Default.
            if (App.OperationMode != MLPrint.App.EnumOperationMode.RemoteCommmand &&
                App.ApplicationStatus == MLPrint.App.EnumApplicationStatus.Default)
            {
                // Searching only needs a view, not a loaded list or any search text.
                if (InternalData.InternalDataView != null)
                {
                    e.CanExecute = true;
                }
            }
        }

        private void SearchPrevCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (InternalData.InternalDataView == null) { return; }

            this.CloseContextMenu();

            InternalData.InternalDataView.SearchPrev();
        }

        private void SearchPrevCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (App.OperationMode != MLPrint.App.EnumOperationMode.RemoteCommmand &&
                App.ApplicationStatus == MLPrint.App.EnumApplicationStatus.Default)
            {
                // Stepping between matches needs both a loaded list (HasList) and a view.
                if (InternalData.HasList && InternalData.InternalDataView != null)
                {
                    // With no search text there is nothing to match against, so the command stays
                    // disabled.
                    if (!string.IsNullOrEmpty(this.SearchText))
                    {
                        e.CanExecute = true;
                    }
                }
            }

            //ファンクションキーの制御。
            if (Window.ActivePanelType == EnumWindowType.InternalData)
            {
                // Runs whether CanExecute ended up true or false, so the function key is disabled
                // as well as enabled; it runs only while the internal-data panel is the active
                // panel.
                Window.RefreshCanExecute(EnumKeyOperation.SearchPrev, e.CanExecute);
            }
        }

        private void SearchNextCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (InternalData.InternalDataView == null) { return; }

            this.CloseContextMenu();

            // A null parameter means false; a non-null parameter must be a boxed bool, otherwise
            // the cast throws. For example, a parameter of true passes bIsHold = true to
            // SearchNext.
            bool bIsHold = (e.Parameter != null ? (bool)e.Parameter : false);

            InternalData.InternalDataView.SearchNext(bIsHold);
        }

        private void SearchNextCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (App.OperationMode != MLPrint.App.EnumOperationMode.RemoteCommmand &&
                App.ApplicationStatus == MLPrint.App.EnumApplicationStatus.Default)
            {
                if (InternalData.HasList && InternalData.InternalDataView != null)
                {
                    if (!String.IsNullOrEmpty(this.SearchText))
                    {
                        e.CanExecute = true;
                    }
                }
            }

            //ファンクションキーの制御。
            if (Window.ActivePanelType == EnumWindowType.InternalData)
            {
                // Mirrors the previous-match handler and keeps the next-match function key in step
                // with the command state.
                Window.RefreshCanExecute(EnumKeyOperation.SearchNext, e.CanExecute);
            }
        }

        private void ReadCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (InternalData.InternalDataView == null) { return; }

            this.CloseContextMenu();

            // ReadData takes no argument, so the need for a selected item is enforced only in
            // ReadCommandCanExecute.
            InternalData.ReadData();
        }

        private void ReadCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (App.OperationMode != MLPrint.App.EnumOperationMode.RemoteCommmand &&
                App.ApplicationStatus == MLPrint.App.EnumApplicationStatus.Default)
            {
                if (InternalData.HasList && InternalData.InternalDataView != null)
                {
                    // Reading is enabled only while the view reports a selected item.
                    if (InternalData.InternalDataView.GetSelectedInternalDataItem() != null)
                    {
                        e.CanExecute = true;
                    }
                }
            }
        }

        private void SaveCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (InternalData.InternalDataView == null) { return; }

            this.CloseContextMenu();

            // The view's layout is refreshed right after ShowSaveData returns, so any layout
            // settings changed during the save step are applied.
            InternalData.ShowSaveData();
            InternalData.InternalDataView.UpdateViewFromLayoutSettings();
        }

        private void SaveCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (App.OperationMode != MLPrint.App.EnumOperationMode.RemoteCommmand &&
                App.ApplicationStatus == MLPrint.App.EnumApplicationStatus.Default)
            {
                // Saving needs only a view; unlike read and delete, it does not check HasList or
                // the selection.
                if (InternalData.InternalDataView != null)
                {
                    e.CanExecute = true;
                }
            }
        }

        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (InternalData.InternalDataView == null) { return; }

            this.CloseContextMenu();

            // The selection is read again at execute time because it may have changed since the
            // last can-execute query; with no selection, nothing is deleted.
            InternalDataItem item = InternalData.InternalDataView.GetSelectedInternalDataItem();
            if (item != null)
            {
                // Deletion is keyed by the item's DataName, not by the item object.
                InternalData.DeleteData(item.DataName);
            }
        }

        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (App.OperationMode != MLPrint.App.EnumOperationMode.RemoteCommmand &&
                App.ApplicationStatus == MLPrint.App.EnumApplicationStatus.Default)
            {
                if (InternalData.HasList && InternalData.InternalDataView != null)
                {
                    // Deletion is enabled only while an item is selected, the same rule that
                    // ReadCommandCanExecute applies.
                    if (InternalData.InternalDataView.GetSelectedInternalDataItem() != null)
                    {
                        e.CanExecute = true;
                    }
                }
            }
        }

        /// <summary>
        /// Every execute handler calls this method first; it closes all popups owned by the view's
        /// barManager and does nothing when there is no view.
        /// </summary>
        private void CloseContextMenu()
        {
            if (InternalData.InternalDataView == null) { return; }

            InternalData.InternalDataView.barManager.CloseAllPopups();
        }

        // Using a DependencyProperty as the backing store for SearchCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SearchCommandProperty =
            DependencyProperty.Register("SearchCommand", typeof(RoutedCommand), typeof(InternalDataViewModel));

        // Using a DependencyProperty as the backing store for SearchText.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SearchTextProperty =
            DependencyProperty.Register("SearchText", typeof(string), typeof(InternalDataViewModel));


        // Using a DependencyProperty as the backing store for SearchPrevCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SearchPrevCommandProperty =
            DependencyProperty.Register("SearchPrevCommand", typeof(RoutedCommand), typeof(InternalDataViewModel));


        // Using a DependencyProperty as the backing store for SearchNextCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SearchNextCommandProperty =
            DependencyProperty.Register("SearchNextCommand", typeof(RoutedCommand), typeof(InternalDataViewModel));


        // Using a DependencyProperty as the backing store for ReadCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ReadCommandProperty =
            DependencyProperty.Register("ReadCommand", typeof(RoutedCommand), typeof(InternalDataViewModel));


        // Using a DependencyProperty as the backing store for SaveCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SaveCommandProperty =
            DependencyProperty.Register("SaveCommand", typeof(RoutedCommand), typeof(InternalDataViewModel));


        // Using a DependencyProperty as the backing store for DeleteCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DeleteCommandProperty =
            DependencyProperty.Register("DeleteCommand", typeof(RoutedCommand), typeof(InternalDataViewModel));

    }
}
