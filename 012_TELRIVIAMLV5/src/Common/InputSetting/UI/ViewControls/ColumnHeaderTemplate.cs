/*
 * Draws a column header title as a user control, using font settings taken from an
 * InputFontSettings object. Three dependency properties (foreground brush, font settings and
 * title) share one change callback. That callback rebuilds the inner text element txtContent by
 * copying the font values, setting its remaining text options to fixed values, measuring the text
 * at unlimited size and sizing grdMain and cnvText to match. Every property change redoes this
 * whole layout, and nothing is kept between calls.
 */
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    public partial class ColumnHeaderTemplate : LingualUserControl
    {
        /// <summary>
        /// Dependency Propertys
        /// </summary>
        public static readonly DependencyProperty HeaderForegroundProperty =
            DependencyProperty.Register("HeaderForeground", typeof(Brush), typeof(ColumnHeaderTemplate),
            new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Black), new PropertyChangedCallback(PropertyChanged)));

        /// <summary>
        /// The default InputFontSettings instance is created once in the metadata, so it is shared
        /// by every control that never sets this property. It is also what lets ShowContent read
        /// font values before any settings are bound.
        /// </summary>
        public static readonly DependencyProperty InputFontSettingsProperty =
            DependencyProperty.Register("InputFontSettings", typeof(InputFontSettings), typeof(ColumnHeaderTemplate),
            new FrameworkPropertyMetadata(new InputFontSettings(), new PropertyChangedCallback(PropertyChanged)));

        public static readonly DependencyProperty HeaderTitleProperty =
            DependencyProperty.Register("HeaderTitle", typeof(string), typeof(ColumnHeaderTemplate),
            new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(PropertyChanged)));

        public Brush HeaderForeground
        {
            get
            {
                // The property is registered with type Brush, so the "as" cast gives either the
                // stored brush or null.
                return GetValue(HeaderForegroundProperty) as Brush;
            }
            set
            {
                this.SetValue(HeaderForegroundProperty, value);
            }
        }

        public InputFontSettings InputFontSettings
        {
            get
            {
                return GetValue(InputFontSettingsProperty) as InputFontSettings;
            }
            set
            {
                this.SetValue(InputFontSettingsProperty, value);
            }
        }

        public string HeaderTitle
        {
            get
            {
                return (string)GetValue(HeaderTitleProperty);
            }
            set
            {
                this.SetValue(HeaderTitleProperty, value);
            }
        }

        /// <summary>
        /// After the XAML parts are created, the control is pinned to the top-left. Because
        /// ShowContent sizes the inner grid to the text, the header keeps its measured size instead
        /// of stretching to fill its column.
        /// </summary>
        public ColumnHeaderTemplate()
        {
            this.InitializeComponent();
            VerticalAlignment = VerticalAlignment.Top;
            VerticalContentAlignment = VerticalAlignment.Center;
            HorizontalAlignment = HorizontalAlignment.Left;
            HorizontalContentAlignment = HorizontalAlignment.Left;
        }

        /// <summary>
        /// Reads all three properties on every call, so the order in which they are set does not
        /// matter: the latest change always redraws with the full current state.
        /// </summary>
        private void ShowContent()
        {
            FontFamily fontFamily;
            double fontSize;
            FontStyle fontStyle;
            FontWeight fontWeight;
            FontStretch fontStretch;
            TextDecorationCollection textDecorations;
            // GetFontSetting converts the stored settings into WPF font values through out
            // parameters. The font name and Win32 family name are copied directly from the
            // settings in the lines below.
            InputFontSettings.GetFontSetting(out fontFamily, out fontSize, out fontStyle, out fontWeight, out fontStretch, out textDecorations);

            txtContent.FontFamilySource = InputFontSettings.FontName;
            txtContent.Win32FamilyName = InputFontSettings.Win32FamilyName;
            txtContent.FontFamily = fontFamily;
            txtContent.FontSize = fontSize;
            // From here on, the width, pitch, fitting and line-break options are set to the same
            // constant values on every call. Only the font, title and foreground change between
            // redraws.
            txtContent.FontWidth = 0;
            txtContent.IsFontSizeFixed = false;
            txtContent.FontWeight = fontWeight;
            txtContent.FontStyle = fontStyle;
            txtContent.FontStretch = fontStretch;
            txtContent.UnderlineSpecified = InputFontSettings.IsUnderLine;
            txtContent.StrikeThroughSpecified = InputFontSettings.IsStrikethrough;
            txtContent.IsSideway = InputFontSettings.IsVertical;
            txtContent.CharPitch = 0;
            txtContent.IsBreakLine = true;
            txtContent.IsSharp = false;
            txtContent.IsLigature = false;
            txtContent.IsRightToLeft = false;
            txtContent.IsDpiAwareness = false;
            txtContent.GdiCharSet = Win32APIs.GDI32.LogFontCharSet.DEFAULT_CHARSET;
            txtContent.CharacterWrap = false;
            txtContent.ScaleToFit = false;
            txtContent.ShrinkToFit = false;
            txtContent.ShrinkWidthToFit = false;
            txtContent.LinePitch = 0;
            txtContent.LineBreakWidth = 0;
            txtContent.LineBreakCharCount = 0;
            txtContent.LineBreakChar = @"\n";
            txtContent.LineBreakableChar = string.Empty;
            txtContent.UserText = this.HeaderTitle;
            txtContent.SpecifiedSize = Size.Empty;
           txtContent.IsUseDataAsTags = false;

            // Apply Size
            Size availableSizee = new Size(double.PositiveInfinity, double.PositiveInfinity);
            // Measuring with infinite width and height yields the text's natural size. For
            // example, a title measuring 80 by 20 makes both grdMain and cnvText 80 by 20.
            txtContent.Measure(availableSizee);

            Size desiredSize = txtContent.DesiredSize;
            grdMain.Height = desiredSize.Height;
            grdMain.Width = desiredSize.Width;
            cnvText.Height = desiredSize.Height;
            cnvText.Width = desiredSize.Width;
            cnvText.VerticalAlignment = VerticalAlignment.Top;
            cnvText.HorizontalAlignment = HorizontalAlignment.Left;

            txtContent.VerticalTextAlignment = VerticalAlignment.Top;
            txtContent.HorizontalTextAlignment = HorizontalAlignment.Left;
            txtContent.VerticalAlignment = VerticalAlignment.Top;
            txtContent.HorizontalAlignment = HorizontalAlignment.Left;

            // The foreground is applied after measuring because it does not affect the size.
            txtContent.Foreground = HeaderForeground;

            // Redraw
            txtContent.InvalidateVisual();
        }

        /// <summary>
        /// One static callback serves all three properties. The cast skips any sender that is not a
        /// ColumnHeaderTemplate.
        /// </summary>
        private static void PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ColumnHeaderTemplate tmpl = sender as ColumnHeaderTemplate;
            if (tmpl != null)
            {
                tmpl.ShowContent();
            }
        }
    }
}
