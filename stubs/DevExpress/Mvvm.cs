// Stand-in for the DevExpress WPF library v21.2 (not the real one): DevExpress.Mvvm,
// DevExpress.Mvvm.UI and DevExpress.Mvvm.UI.Interactivity, as far as the suite uses them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace DevExpress.Mvvm
{
    /// <summary>Holds property values by name and raises PropertyChanged when one changes.</summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected T GetValue<T>([CallerMemberName] string propertyName = null)
        {
            object value;
            return values.TryGetValue(propertyName, out value) ? (T)value : default(T);
        }

        protected bool SetValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            return SetValue(value, null, propertyName);
        }

        protected bool SetValue<T>(T value, Action changedCallback, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(GetValue<T>(propertyName), value))
                return false;
            values[propertyName] = value;
            RaisePropertyChanged(propertyName);
            changedCallback?.Invoke();
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>A view model that also hands out services (here the dispatcher service).</summary>
    public abstract class ViewModelBase : BindableBase
    {
        private readonly Dispatcher dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
        private IDispatcherService dispatcherService;

        protected T GetService<T>() where T : class
        {
            if (typeof(T) == typeof(IDispatcherService))
                return (T)(dispatcherService ?? (dispatcherService = new DispatcherService(dispatcher)));
            return null;
        }

        private sealed class DispatcherService : IDispatcherService
        {
            private readonly Dispatcher dispatcher;
            public DispatcherService(Dispatcher dispatcher) { this.dispatcher = dispatcher; }
            public Task BeginInvoke(Action action) { return dispatcher.BeginInvoke(action).Task; }
            public void Invoke(Action action) { dispatcher.Invoke(action); }
        }
    }

    /// <summary>Runs actions on the thread of the view.</summary>
    public interface IDispatcherService
    {
        Task BeginInvoke(Action action);
        void Invoke(Action action);
    }

    /// <summary>A command that runs an action.</summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) { return canExecute == null || canExecute(); }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter)) execute();
        }
    }

    /// <summary>A command that runs an asynchronous action, one run at a time, and can be cancelled.</summary>
    public class AsyncCommand<T> : ICommand
    {
        private readonly Func<T, Task> execute;
        private readonly Func<T, bool> canExecute;
        private CancellationTokenSource cancellation;

        public AsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
            CancelCommand = new DelegateCommand(() => cancellation?.Cancel(), () => IsExecuting);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// IsExecuting raises no PropertyChanged in this stub, unlike DevExpress, whose
        /// AsyncCommand notifies bindings when IsExecuting changes, so a binding to it here only
        /// sees the value it read first.
        /// </summary>
        public bool IsExecuting { get; private set; }
        public bool IsCancellationRequested { get { return cancellation != null && cancellation.IsCancellationRequested; } }
        public ICommand CancelCommand { get; }

        public bool CanExecute(object parameter)
        {
            return !IsExecuting && (canExecute == null || canExecute(parameter is T ? (T)parameter : default(T)));
        }

        public async void Execute(object parameter)
        {
            if (!CanExecute(parameter)) return;
            cancellation = new CancellationTokenSource();
            IsExecuting = true;
            CommandManager.InvalidateRequerySuggested();
            try
            {
                await execute(parameter is T ? (T)parameter : default(T));
            }
            finally
            {
                IsExecuting = false;
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }

    /// <summary>An <see cref="AsyncCommand{T}"/> without a parameter.</summary>
    public class AsyncCommand : AsyncCommand<object>
    {
        public AsyncCommand(Func<Task> execute, Func<bool> canExecute)
            : base(p => execute(), canExecute == null ? (Func<object, bool>)null : p => canExecute())
        {
        }
    }
}

namespace DevExpress.Mvvm.UI.Interactivity
{
    /// <summary>A piece of behaviour attached to an element.</summary>
    public abstract class Behavior : Freezable
    {
        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject obj)
        {
            AssociatedObject = obj;
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }

        protected override Freezable CreateInstanceCore() { return (Freezable)Activator.CreateInstance(GetType()); }
    }

    /// <summary>The behaviours attached to an element.</summary>
    public sealed class BehaviorCollection : ObservableCollection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner) { this.owner = owner; }

        /// <summary>
        /// Only insertion is handled here: a behaviour removed from or replaced in this stub's
        /// collection stays attached to its element, whereas DevExpress detaches it.
        /// </summary>
        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(owner);
        }
    }

    /// <summary>Attaches behaviours to elements (attached property Behaviors).</summary>
    public static class Interaction
    {
        public static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "Behaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}

namespace DevExpress.Mvvm.UI
{
    using DevExpress.Mvvm.UI.Interactivity;

    /// <summary>Runs <see cref="Command"/> when <see cref="KeyGesture"/> is pressed on the element it is attached to.</summary>
    public class KeyToCommand : Behavior
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(KeyToCommand));
        public static readonly DependencyProperty KeyGestureProperty = DependencyProperty.Register(
            "KeyGesture", typeof(KeyGesture), typeof(KeyToCommand));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public KeyGesture KeyGesture
        {
            get { return (KeyGesture)GetValue(KeyGestureProperty); }
            set { SetValue(KeyGestureProperty, value); }
        }

        protected override void OnAttached()
        {
            var element = AssociatedObject as UIElement;
            if (element != null) element.AddHandler(Keyboard.KeyDownEvent, new KeyEventHandler(OnKeyDown));
            var content = AssociatedObject as ContentElement;
            if (content != null) content.AddHandler(Keyboard.KeyDownEvent, new KeyEventHandler(OnKeyDown));
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (KeyGesture == null || !KeyGesture.Matches(sender, e)) return;
            if (Command != null && Command.CanExecute(null))
            {
                Command.Execute(null);
                e.Handled = true;
            }
        }
    }

    /// <summary>True when the value equals the enum member named by the converter parameter.</summary>
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && parameter != null && string.Equals(value.ToString(), parameter.ToString(), StringComparison.Ordinal);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && (bool)value && parameter != null)
                return Enum.Parse(targetType, parameter.ToString());
            return Binding.DoNothing;
        }
    }
}
