/*
 * Defines a DevExpress grid column base whose header is a ColumnHeaderTemplate bound back to this
 * column's foreground, font settings and title, plus a small indicator in the header customization
 * area. OnPropertyChanged rebuilds that indicator whenever AutoFilterValue, IsFilterMark or
 * SortInputMark changes. The filter state counts as active when AutoFilterValue is a non-empty
 * string or IsFilterMark is true. When the filter is active, a 16x16 bitmap icon is picked by sort
 * direction; when only a sort is set, GetSortSymbol draws a triangle; otherwise the area is reset
 * to an empty template. Scale, IsSelected and Dispose are virtual placeholders that derived
 * columns can override.
 */
namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using DevExpress.Xpf.Grid;

    using TELRIVIA.MLV5.Common.Input;
    using TELRIVIA.MLV5.Common.Input.Data;

    using Polygon = System.Windows.Shapes.Polygon;
    using Shape = System.Windows.Shapes.Shape;
    using Image = System.Windows.Controls.Image;

    /// <summary>
    /// Base column type; its own Dispose does nothing, so any cleanup must come from an override.
    /// </summary>
    public class ColumnControlBase : GridColumn, System.IDisposable
    {
        /// <summary>
        /// Metadata defaults are shared, so every column that never sets HeaderForeground uses this
        /// same black brush instance.
        /// </summary>
        public static readonly DependencyProperty HeaderForegroundProperty = DependencyProperty.Register("HeaderForeground", typeof(Brush), typeof(ColumnControlBase), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        /// <summary>
        /// Defaults to EnumInputFieldType.Input; nothing in this class reads the value.
        /// </summary>
        public static DependencyProperty InputFieldTypeProperty = DependencyProperty.Register("InputFieldType", typeof(EnumInputFieldType), typeof(ColumnControlBase), new PropertyMetadata(EnumInputFieldType.Input as object));

        /// <summary>
        /// This one default InputFontSettings object is shared by every column that does not assign
        /// its own, so changing its members affects all such columns.
        /// </summary>
        public static readonly DependencyProperty InputFontSettingsProperty = DependencyProperty.Register("InputFontSettings", typeof(InputFontSettings), typeof(ColumnControlBase), new PropertyMetadata(new InputFontSettings()));

        public static readonly DependencyProperty HeaderTitleProperty = DependencyProperty.Register("HeaderTitle", typeof(string), typeof(ColumnControlBase), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Defaults to false; it is read only by OnPropertyChanged, because the CLR getter below is
        /// private.
        /// </summary>
        public static readonly DependencyProperty IsFilterMarkProperty = DependencyProperty.Register("IsFilterMark", typeof(bool), typeof(ColumnControlBase), new PropertyMetadata(false as object));

        /// <summary>
        /// Defaults to None, which means no sort triangle, and a sort-plus-filter icon only shows
        /// once a filter is active.
        /// </summary>
        public static readonly DependencyProperty SortInputMarkProperty = DependencyProperty.Register("SortInputMark", typeof(EnumSortOrderInput), typeof(ColumnControlBase), new PropertyMetadata(EnumSortOrderInput.None as object));

        /// <summary>
        /// Pack URIs to icons in the MLPrint assembly: the A and D variants are used when a filter
        /// is active with an ascending or descending sort, and IconFilter when a filter is active
        /// without a sort.
        /// </summary>
        private const string IconSortAFilter = "pack://application:,,,/MLPrint;component/Images/Input/SortAFilter_16.png";

        private const string IconSortDFilter = "pack://application:,,,/MLPrint;component/Images/Input/SortDFilter_16.png";

        private const string IconFilter = "pack://application:,,,/MLPrint;component/Images/Input/Filter_16.png";

        /// <summary>
        /// The base always reports 1 and discards assignments; only an override gives Scale
        /// meaning.
        /// </summary>
        public virtual double Scale
        {
            get
            {
                return 1;
            }
            set
            {
            }
        }

        /// <summary>
        /// The base always reports false and discards assignments.
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public Brush HeaderForeground
        {
            get
            {
                return GetValue(HeaderForegroundProperty) as Brush;
            }
            set
            {
                SetValue(HeaderForegroundProperty, value);
            }
        }

        public EnumInputFieldType InputFieldType
        {
            get
            {
                return (EnumInputFieldType)GetValue(InputFieldTypeProperty);
            }
            set
            {
                SetValue(InputFieldTypeProperty, value);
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
                SetValue(InputFontSettingsProperty, value);
            }
        }

        public string HeaderTitle
        {
            get { return (string)GetValue(HeaderTitleProperty); }
            set { SetValue(HeaderTitleProperty, value); }
        }

        public bool IsFilterMark
        {
            // Outside code may set the mark but cannot read it through this property.
            private get { return (bool)GetValue(IsFilterMarkProperty); }
            set { SetValue(IsFilterMarkProperty, value); }
        }

        public EnumSortOrderInput SortInputMark
        {
            get { return (EnumSortOrderInput)GetValue(SortInputMarkProperty); }
            set { SetValue(SortInputMarkProperty, value); }
        }

        public ColumnControlBase()
            : base()
        {
            // The header template is installed at construction, so the bindings to
            // HeaderForeground, InputFontSettings and HeaderTitle are live before any of them are
            // set.
            this.SetHeaderTemplate();
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Builds a DataTemplate whose root is a ColumnHeaderTemplate. Each binding uses Source =
        /// this, so it tracks this column's properties rather than the header's data context. For
        /// example, setting HeaderTitle updates the header text without rebuilding the template.
        /// </summary>
        private void SetHeaderTemplate()
        {
            var gridContent = new FrameworkElementFactory(typeof(ColumnHeaderTemplate));
            gridContent.SetBinding(ColumnHeaderTemplate.HeaderForegroundProperty, new System.Windows.Data.Binding("HeaderForeground") { Source = this });
            gridContent.SetBinding(ColumnHeaderTemplate.InputFontSettingsProperty, new System.Windows.Data.Binding("InputFontSettings") { Source = this });
            gridContent.SetBinding(ColumnHeaderTemplate.HeaderTitleProperty, new System.Windows.Data.Binding("HeaderTitle") { Source = this });

            var dataTemplate = new DataTemplate();
            dataTemplate.VisualTree = gridContent;

            this.HeaderTemplate = dataTemplate;
        }

        /// <summary>
        /// Returns a vertically centred StackPanel factory holding one 7-by-4 filled triangle.
        /// Ascending points up (base at y=4, apex at 3.5,0) and Descending points down (base at
        /// y=0, apex at 3.5,4). Any other value yields an empty StackPanel.
        /// </summary>
        private FrameworkElementFactory GetSortSymbol(EnumSortOrderInput eSortOrder)
        {
            var element = new FrameworkElementFactory(typeof(StackPanel));
            element.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            element.SetValue(Shape.SnapsToDevicePixelsProperty, true);

            if (eSortOrder == EnumSortOrderInput.Ascending)
            {
                var fillColor = new SolidColorBrush(System.Windows.Media.Color.FromScRgb(255, 0, 0, 0));
                var points = new PointCollection();
                points.Add(new System.Windows.Point(0, 4));
                points.Add(new System.Windows.Point(7, 4));
                points.Add(new System.Windows.Point(3.5, 0));

                var arrow = new FrameworkElementFactory(typeof(Polygon));
                arrow.SetValue(Shape.FillProperty, fillColor);
                arrow.SetValue(Shape.StrokeProperty, fillColor);
                // With a stroke thickness of 2 on a filled polygon, the drawn triangle is slightly
                // larger than its 7x4 point bounds.
                arrow.SetValue(Shape.StrokeThicknessProperty, 2.0);
                arrow.SetValue(Polygon.PointsProperty, points);
                element.AppendChild(arrow);

            }
            else if (eSortOrder == EnumSortOrderInput.Descending)
            {
                var fillColor = new SolidColorBrush(System.Windows.Media.Color.FromScRgb(255, 0, 0, 0));
                var points = new PointCollection();
                points.Add(new System.Windows.Point(0, 0));
                points.Add(new System.Windows.Point(7, 0));
                points.Add(new System.Windows.Point(3.5, 4));

                var arrow = new FrameworkElementFactory(typeof(Polygon));
                arrow.SetValue(Shape.FillProperty, fillColor);
                arrow.SetValue(Shape.StrokeProperty, fillColor);
                arrow.SetValue(Shape.StrokeThicknessProperty, 2.0);
                arrow.SetValue(Polygon.PointsProperty, points);
                element.AppendChild(arrow);
            }

            return element;
        }

        /// <summary>
        /// Base handling runs first. The incoming property is then matched by Name against the
        /// three properties that affect the indicator; all other properties leave the customization
        /// area untouched.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // AutoFilterValue changed. A non-empty string means the filter is active, so the icon
            // is chosen by the current SortInputMark: Ascending gives SortAFilter, Descending
            // gives SortDFilter, and anything else gives the plain Filter icon.
            if (e.Property.Name == AutoFilterValueProperty.Name)
            {
                if (e.NewValue != null &&
                    e.NewValue is string &&
                    !string.IsNullOrEmpty(e.NewValue as string))
                {
                    // A fresh DataTemplate replaces the previous indicator each time, instead of
                    // editing the old one.
                    this.HeaderCustomizationAreaTemplate = new DataTemplate();
                    var template = new FrameworkElementFactory(typeof(Image));
                    switch (this.SortInputMark)
                    {
                        case EnumSortOrderInput.Ascending:
                            template.SetValue(Image.SourceProperty, new BitmapImage(new System.Uri(IconSortAFilter, System.UriKind.Absolute)));
                            break;

                        case EnumSortOrderInput.Descending:
                            template.SetValue(Image.SourceProperty, new BitmapImage(new System.Uri(IconSortDFilter, System.UriKind.Absolute)));
                            break;

                        default:
                            template.SetValue(Image.SourceProperty, new BitmapImage(new System.Uri(IconFilter, System.UriKind.Absolute)));
                            break;
                    }
                    // The icon is fixed at 16x16 with Stretch.Fill, so the bitmap is scaled to
                    // exactly that box.
                    template.SetValue(FrameworkElement.HeightProperty, 16D);
                    template.SetValue(WidthProperty, 16D);
                    template.SetValue(Image.StretchProperty, System.Windows.Media.Stretch.Fill);

                    this.HeaderCustomizationAreaTemplate.VisualTree = template;
                }
                else
                {
                    // Filter text cleared or not a string. A set sort falls back to the triangle;
                    // with no sort and IsFilterMark false the area is emptied. With no sort and
                    // IsFilterMark true the current template is kept. For example, changing "abc"
                    // to "" with SortInputMark None and IsFilterMark true leaves the filter icon
                    // showing.
                    if (this.SortInputMark != EnumSortOrderInput.None)
                    {
                        this.HeaderCustomizationAreaTemplate = new DataTemplate();

                        // This Image factory is only a placeholder that GetSortSymbol replaces.
                        // Because SortInputMark is not None here, it survives only for some other
                        // enum value, leaving an Image with no source.
                        var template = new FrameworkElementFactory(typeof(Image));
                        switch (this.SortInputMark)
                        {
                            case EnumSortOrderInput.Ascending:
                                template = this.GetSortSymbol(EnumSortOrderInput.Ascending);
                                break;
                            case EnumSortOrderInput.Descending:
                                template = this.GetSortSymbol(EnumSortOrderInput.Descending);
                                break;
                            default:
                                break;
                        }
                        this.HeaderCustomizationAreaTemplate.VisualTree = template;
                    }
                    else
                    {
                        if (!this.IsFilterMark)
                        {
                            this.HeaderCustomizationAreaTemplate = new DataTemplate();
                        }
                    }
                }
            }
            else if (e.Property.Name == IsFilterMarkProperty.Name)
            {
                // IsFilterMark became true, so the filter icon is chosen by sort direction exactly
                // as in the AutoFilterValue branch.
                if (e.NewValue != null &&
                    e.NewValue is bool &&
                    e.NewValue.Equals(true))
                {
                    this.HeaderCustomizationAreaTemplate = new DataTemplate();
                    var template = new FrameworkElementFactory(typeof(Image));
                    switch (this.SortInputMark)
                    {
                        case EnumSortOrderInput.Ascending:
                            template.SetValue(Image.SourceProperty, new BitmapImage(new System.Uri(IconSortAFilter, System.UriKind.Absolute)));
                            break;

                        case EnumSortOrderInput.Descending:
                            template.SetValue(Image.SourceProperty, new BitmapImage(new System.Uri(IconSortDFilter, System.UriKind.Absolute)));
                            break;

                        default:
                            template.SetValue(Image.SourceProperty, new BitmapImage(new System.Uri(IconFilter, System.UriKind.Absolute)));
                            break;
                    }
                    template.SetValue(FrameworkElement.HeightProperty, 16D);
                    template.SetValue(WidthProperty, 16D);
                    template.SetValue(Image.StretchProperty, System.Windows.Media.Stretch.Fill);

                    this.HeaderCustomizationAreaTemplate.VisualTree = template;
                }
                else
                {
                    // IsFilterMark became false. This branch does not consult AutoFilterValue:
                    // with a sort it shows the triangle, and with SortInputMark None it empties
                    // the area even if an auto-filter string is still set.
                    if (this.SortInputMark != EnumSortOrderInput.None)
                    {
                        this.HeaderCustomizationAreaTemplate = new DataTemplate();

                        var template = new FrameworkElementFactory(typeof(Image));
                        switch (this.SortInputMark)
                        {
                            case EnumSortOrderInput.Ascending:
                                template = this.GetSortSymbol(EnumSortOrderInput.Ascending);
                                break;
                            case EnumSortOrderInput.Descending:
                                template = this.GetSortSymbol(EnumSortOrderInput.Descending);
                                break;
                            default:
                                break;
                        }
                        this.HeaderCustomizationAreaTemplate.VisualTree = template;
                    }
                    else
                    {
                        this.HeaderCustomizationAreaTemplate = new DataTemplate();
                    }
                }
            }
            else if (e.Property.Name == SortInputMarkProperty.Name)
            {
                // SortInputMark changed. Because && binds tighter than ||, the condition below
                // reads (AutoFilterValue is a non-empty string) || IsFilterMark, and that decides
                // between a filter icon and a plain sort triangle.
                if (e.NewValue != null &&
                    e.NewValue is EnumSortOrderInput)
                {
                    this.HeaderCustomizationAreaTemplate = new DataTemplate();

                    var template = new FrameworkElementFactory(typeof(Image));
                    if (this.AutoFilterValue != null &&
                        this.AutoFilterValue is string &&
                        !string.IsNullOrEmpty(this.AutoFilterValue as string) ||
                        this.IsFilterMark)
                    {
                        // The new value is taken from the event arguments, which match
                        // SortInputMark at this point. For example, with a filter active and a new
                        // value of None, the plain Filter icon is shown.
                        switch ((EnumSortOrderInput)e.NewValue)
                        {
                            case EnumSortOrderInput.Ascending:
                                template.SetValue(Image.SourceProperty, new BitmapImage(new System.Uri(IconSortAFilter, System.UriKind.Absolute)));
                                break;

                            case EnumSortOrderInput.Descending:
                                template.SetValue(Image.SourceProperty, new BitmapImage(new System.Uri(IconSortDFilter, System.UriKind.Absolute)));
                                break;

                            default:
                                template.SetValue(Image.SourceProperty, new BitmapImage(new System.Uri(IconFilter, System.UriKind.Absolute)));
                                break;
                        }
                        template.SetValue(FrameworkElement.HeightProperty, 16D);
                        template.SetValue(WidthProperty, 16D);
                        template.SetValue(Image.StretchProperty, System.Windows.Media.Stretch.Fill);
                    }
                    else
                    {
                        // No filter is active. Ascending or Descending draws a triangle, while
                        // None keeps the source-less Image placeholder, so nothing visible
                        // appears.
                        switch ((EnumSortOrderInput)e.NewValue)
                        {
                            case EnumSortOrderInput.Ascending:
                                template = this.GetSortSymbol(EnumSortOrderInput.Ascending);
                                break;
                            case EnumSortOrderInput.Descending:
                                template = this.GetSortSymbol(EnumSortOrderInput.Descending);
                                break;
                            default:
                                break;
                        }
                    }

                    // Attaches whichever factory the branches above produced, either the icon
                    // image or the triangle panel.
                    this.HeaderCustomizationAreaTemplate.VisualTree = template;
                }
                else
                {
                    this.HeaderCustomizationAreaTemplate = new DataTemplate();
                }
            }
        }

    }
}
