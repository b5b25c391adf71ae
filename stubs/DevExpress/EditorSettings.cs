// Stand-in for the DevExpress WPF library v21.2 (not the real one): DevExpress.Xpf.Editors.Settings,
// the editor settings that grid columns and bar edit items hold; each makes the editor it describes.
using System.Collections;
using System.Windows;
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Editors.Settings
{
    /// <summary>Settings of an editor shown in a grid cell or a bar.</summary>
    public abstract class BaseEditSettings : FrameworkContentElement
    {
        /// <summary>Makes the editor these settings describe, set up from them; a grid cell or a bar item binds its EditValue to its value.</summary>
        public virtual BaseEdit CreateEditor() { return new TextEdit(); }
    }

    public class TextEditSettings : BaseEditSettings
    {
        public static readonly DependencyProperty IsReadOnlyProperty = Dp.Register<TextEditSettings, bool>("IsReadOnly");
        public static readonly DependencyProperty NullTextProperty = Dp.Register<TextEditSettings, string>("NullText");

        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnlyProperty); } set { SetValue(IsReadOnlyProperty, value); } }
        public string NullText { get { return (string)GetValue(NullTextProperty); } set { SetValue(NullTextProperty, value); } }

        public override BaseEdit CreateEditor() { return Apply(new TextEdit()); }

        protected T Apply<T>(T editor) where T : TextEdit
        {
            editor.IsReadOnly = IsReadOnly;
            editor.NullText = NullText;
            return editor;
        }
    }

    public class ButtonEditSettings : TextEditSettings
    {
        public static readonly DependencyProperty AllowDefaultButtonProperty = Dp.Register<ButtonEditSettings, bool>("AllowDefaultButton", true);

        public ButtonEditSettings() { Buttons = new ButtonInfoCollection(); }

        public bool AllowDefaultButton { get { return (bool)GetValue(AllowDefaultButtonProperty); } set { SetValue(AllowDefaultButtonProperty, value); } }
        public ButtonInfoCollection Buttons { get; }

        public override BaseEdit CreateEditor() { return ApplyButtons(new ButtonEdit()); }

        protected T ApplyButtons<T>(T editor) where T : ButtonEdit
        {
            Apply(editor);
            editor.AllowDefaultButton = AllowDefaultButton;
            foreach (ButtonInfo button in Buttons) editor.Buttons.Add(button);
            return editor;
        }
    }

    public class ComboBoxEditSettings : ButtonEditSettings
    {
        public static readonly DependencyProperty IsTextEditableProperty = Dp.Register<ComboBoxEditSettings, bool?>("IsTextEditable", true);
        public static readonly DependencyProperty DisplayMemberProperty = Dp.Register<ComboBoxEditSettings, string>("DisplayMember");
        public static readonly DependencyProperty ItemsSourceProperty = Dp.Register<ComboBoxEditSettings, IEnumerable>("ItemsSource");

        public bool? IsTextEditable { get { return (bool?)GetValue(IsTextEditableProperty); } set { SetValue(IsTextEditableProperty, value); } }
        public string DisplayMember { get { return (string)GetValue(DisplayMemberProperty); } set { SetValue(DisplayMemberProperty, value); } }
        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }

        public override BaseEdit CreateEditor()
        {
            ComboBoxEdit editor = ApplyButtons(new ComboBoxEdit());
            editor.IsTextEditable = IsTextEditable;
            editor.DisplayMember = DisplayMember;
            editor.ItemsSource = ItemsSource;
            return editor;
        }
    }

    public class SpinEditSettings : ButtonEditSettings
    {
        public static readonly DependencyProperty IsFloatValueProperty = Dp.Register<SpinEditSettings, bool>("IsFloatValue", true);
        public static readonly DependencyProperty DisplayFormatProperty = Dp.Register<SpinEditSettings, string>("DisplayFormat");
        public static readonly DependencyProperty MinValueProperty = Dp.Register<SpinEditSettings, decimal?>("MinValue");
        public static readonly DependencyProperty MaxValueProperty = Dp.Register<SpinEditSettings, decimal?>("MaxValue");

        public bool IsFloatValue { get { return (bool)GetValue(IsFloatValueProperty); } set { SetValue(IsFloatValueProperty, value); } }
        public string DisplayFormat { get { return (string)GetValue(DisplayFormatProperty); } set { SetValue(DisplayFormatProperty, value); } }
        public decimal? MinValue { get { return (decimal?)GetValue(MinValueProperty); } set { SetValue(MinValueProperty, value); } }
        public decimal? MaxValue { get { return (decimal?)GetValue(MaxValueProperty); } set { SetValue(MaxValueProperty, value); } }

        public override BaseEdit CreateEditor()
        {
            SpinEdit editor = ApplyButtons(new SpinEdit());
            editor.IsFloatValue = IsFloatValue;
            editor.DisplayFormatString = DisplayFormat;
            editor.MinValue = MinValue;
            editor.MaxValue = MaxValue;
            return editor;
        }
    }

    public class CheckEditSettings : BaseEditSettings
    {
        public override BaseEdit CreateEditor() { return new CheckEdit(); }
    }

    public class ProgressBarEditSettings : BaseEditSettings
    {
        public static readonly DependencyProperty MinimumProperty = Dp.Register<ProgressBarEditSettings, double>("Minimum");
        public static readonly DependencyProperty MaximumProperty = Dp.Register<ProgressBarEditSettings, double>("Maximum", 100d);

        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }

        public override BaseEdit CreateEditor() { return new ProgressBarEdit { Minimum = Minimum, Maximum = Maximum }; }
    }

    public class TrackBarEditSettings : BaseEditSettings
    {
        public static readonly DependencyProperty MinimumProperty = Dp.Register<TrackBarEditSettings, double>("Minimum");
        public static readonly DependencyProperty MaximumProperty = Dp.Register<TrackBarEditSettings, double>("Maximum", 10d);
        public static readonly DependencyProperty StyleSettingsProperty = Dp.Register<TrackBarEditSettings, BaseEditStyleSettings>("StyleSettings");

        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public BaseEditStyleSettings StyleSettings { get { return (BaseEditStyleSettings)GetValue(StyleSettingsProperty); } set { SetValue(StyleSettingsProperty, value); } }

        /// <summary>
        /// This stub gives a plain RangeBaseEdit and drops StyleSettings, unlike DevExpress, whose
        /// TrackBarEditSettings makes a TrackBarEdit and applies its StyleSettings to it.
        /// </summary>
        public override BaseEdit CreateEditor() { return new RangeBaseEdit { Minimum = Minimum, Maximum = Maximum }; }
    }
}
