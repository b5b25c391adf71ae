/*
 * Shows one variable as a row with an icon, a name and a toggle button that raises a bubbling
 * Expanded event for containers to handle. Every registered dependency property funnels its
 * changes into one static callback that reruns ShowData, so the icon and the toggle's visibility
 * follow property changes. ShowData does nothing until the control is initialized, so values set
 * earlier only take effect on a later property change. The toggle handler updates the button's +/-
 * text before raising Expanded, so listeners see the new text.
 */
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Controls;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
    /// <summary>
    /// VariableNameOfView.xaml 的互動邏輯
    /// </summary>
    public partial class VariableNameOfView : LingualUserControl
    {
        #region Public Event(s)
        /// <summary>
        /// Bubble routing lets a parent list or tree catch Expanded from any row without
        /// subscribing to each control.
        /// </summary>
        public static RoutedEvent ExpandedEvent = EventManager.RegisterRoutedEvent("Expanded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(VariableNameOfView));
        public event RoutedEventHandler Expanded
        {
            add
            {
                this.AddHandler(ExpandedEvent, value);
            }

            remove
            {
                this.RemoveHandler(ExpandedEvent, value);
            }
        }
        #endregion

        #region Public Property(ies)
        /// <summary>
        /// All five properties default to false, Input or empty, and share CustomProperty_Changed,
        /// so changing any one of them refreshes the whole display rather than only its own part.
        /// </summary>
        public static readonly DependencyProperty IsChildProperty = DependencyProperty.Register("IsChild", typeof(bool), typeof(VariableNameOfView), new FrameworkPropertyMetadata(false, CustomProperty_Changed));
        public bool IsChild
        {
            get { return (bool)GetValue(IsChildProperty); }
            set { SetValue(IsChildProperty, value); }
        }

        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(VariableNameOfView), new FrameworkPropertyMetadata(false, CustomProperty_Changed));
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public static readonly DependencyProperty VariableTypeProperty = DependencyProperty.Register("VariableType", typeof(EnumVariableType), typeof(VariableNameOfView), new FrameworkPropertyMetadata(EnumVariableType.Input, CustomProperty_Changed));
        public EnumVariableType VariableType
        {
            get { return (EnumVariableType)GetValue(VariableTypeProperty); }
            set { SetValue(VariableTypeProperty, value); }
        }

        public static readonly DependencyProperty VariableNameProperty = DependencyProperty.Register("VariableName", typeof(string), typeof(VariableNameOfView), new FrameworkPropertyMetadata(string.Empty, CustomProperty_Changed));
        public string VariableName
        {
            get { return (string)GetValue(VariableNameProperty); }
            set { SetValue(VariableNameProperty, value); }
        }

        /// <summary>
        /// Only matters when VariableType is Fix, where it picks the string icon over the plain Fix
        /// icon.
        /// </summary>
        public static readonly DependencyProperty IsFixStringProperty = DependencyProperty.Register("IsFixString", typeof(bool), typeof(VariableNameOfView), new FrameworkPropertyMetadata(false, CustomProperty_Changed));
        public bool IsFixString
        {
            get { return (bool)GetValue(IsFixStringProperty); }
            set { SetValue(IsFixStringProperty, value); }
        }
        #endregion

        #region Constructor(s)
        public VariableNameOfView()
        {
            InitializeComponent();
        }
        #endregion

        #region Private Method(s)
        private void ShowData()
        {
            // Property callbacks can fire while XAML is still loading, before named elements such
            // as tglExpanded are ready, so the method skips until then.
            if (!IsInitialized)
                return;

            ShowIsChecked();

            // Hidden rather than Collapsed keeps the button's space, so child rows stay lined up
            // under their parent's toggle.
            if (IsChild)
                tglExpanded.Visibility = Visibility.Hidden;
            else
            {
                // Only top-level Join and Symbol variables get an expand toggle; every other type
                // collapses it, which frees its space.
                if (this.VariableType == EnumVariableType.Join || this.VariableType == EnumVariableType.Symbol)
                    tglExpanded.Visibility = Visibility.Visible;
                else
                    tglExpanded.Visibility = Visibility.Collapsed;
            }

            // Each case loads a 16-pixel image from the Variable folder. A type with no case
            // leaves whatever icon was set before unchanged.
            switch (this.VariableType)
            {
                case EnumVariableType.Input:
                    imgVariableIcon.Source = LibResource.GetBitmapImage("Variable/Input_16.png");
                    break;
                // For example, VariableType Fix with IsFixString true loads FixString_16.png; with
                // it false, Fix_16.png.
                case EnumVariableType.Fix:
                    if (!IsFixString)
                        imgVariableIcon.Source = LibResource.GetBitmapImage("Variable/Fix_16.png");
                    else
                        imgVariableIcon.Source = LibResource.GetBitmapImage("Variable/FixString_16.png");
                    break;
                case EnumVariableType.Copy:
                    imgVariableIcon.Source = LibResource.GetBitmapImage("Variable/Copy_16.png");
                    break;
                case EnumVariableType.Join:
                    imgVariableIcon.Source = LibResource.GetBitmapImage("Variable/Join_16.png");
                    break;
                case EnumVariableType.Sequence:
                    imgVariableIcon.Source = LibResource.GetBitmapImage("Variable/Sequence_16.png");
                    break;
                case EnumVariableType.DateTime:
                    imgVariableIcon.Source = LibResource.GetBitmapImage("Variable/DateTime_16.png");
                    break;
                case EnumVariableType.Calculate:
                    imgVariableIcon.Source = LibResource.GetBitmapImage("Variable/Calculate_16.png");
                    break;
                case EnumVariableType.Condition:
                    imgVariableIcon.Source = LibResource.GetBitmapImage("Variable/Condition_16.png");
                    break;
                case EnumVariableType.Symbol:
                    imgVariableIcon.Source = LibResource.GetBitmapImage("Variable/Symbol_16.png");
                    break;
                case EnumVariableType.System:
                    imgVariableIcon.Source = LibResource.GetBitmapImage("Variable/System_16.png");
                    break;
                case EnumVariableType.Character:
                    imgVariableIcon.Source = LibResource.GetBitmapImage("Variable/Character_16.png");
                    break;
                case EnumVariableType.AI:
                    imgVariableIcon.Source = LibResource.GetBitmapImage("Variable/AI_16.png");
                    break;
                case EnumVariableType.RFID:
                    imgVariableIcon.Source = LibResource.GetBitmapImage("Variable/RFID_16.png");
                    break;
            }
        }

        /// <summary>
        /// Only a checked state of true counts as checked; false and null both show "-". Note that
        /// a checked toggle reads "+" and an unchecked one "-".
        /// </summary>
        private void ShowIsChecked()
        {
            if (tglExpanded.IsChecked == true)
                tglExpanded.Content = "+";
            else
                tglExpanded.Content = "-";
        }
        #endregion

        #region Private Event(s)
        /// <summary>
        /// Shared by every dependency property of this class; the type check guards against the
        /// callback being handed any other object.
        /// </summary>
        private static void CustomProperty_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is VariableNameOfView varNameControl)
                varNameControl.ShowData();
        }

        private void tglExpanded_Checked(object sender, RoutedEventArgs e)
        {
            // Skips both the text update and the event during initialization, so setting the
            // toggle's state while loading raises no Expanded event.
            if (!IsInitialized)
                return;

            ShowIsChecked();

            // Each call raises a new Expanded event with this control as source.
            this.RaiseEvent(new RoutedEventArgs(ExpandedEvent));
        }
        #endregion
    }
}
