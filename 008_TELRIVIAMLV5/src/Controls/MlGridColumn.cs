/*
 * DevExpress grid column that switches off the grid's own sorting and carries a custom sort state
 * instead: MlSortOrder, plus plain AllowMlSorting and MlSortType values. The built-in sorting
 * properties are hidden by new members that report and enforce the disabled state. Each change of
 * MlSortOrder rebuilds the header customization template to draw an up or down triangle, or an
 * empty panel for None.
 */
using DevExpress.Xpf.Grid;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TELRIVIA.MLV5.Controls
{
    public class MlGridColumn : GridColumn
    {
        /* -------------------------------------------------- */
        private bool m_bAllowMlSorting = false;

        private EnumSortType m_eMlSortType;
        
        /// <summary>
        /// Static factory rebuilt on every MlSortOrder change of any column, then assigned as that
        /// column's template visual tree.
        /// </summary>
        private static FrameworkElementFactory m_SortSymbol;

        /* -------------------------------------------------- */
        /// <summary>  
        /// MlSortOrderProperty
        /// </summary>  
        public static DependencyProperty MlSortOrderProperty
            = DependencyProperty.Register("MlSortOrder",
                                          typeof(EnumSortOrder),
                                          typeof(MlGridColumn),
                                          new PropertyMetadata(EnumSortOrder.None,
                                                               new PropertyChangedCallback(OnMlSortOrderChanged)));
        
        /* -------------------------------------------------- */
        public MlGridColumn()
        {
            // Base sorting is disabled when the column is constructed, and the new members below
            // report these same fixed values.
            base.AllowSorting = DevExpress.Utils.DefaultBoolean.False;
            base.SortOrder = DevExpress.Data.ColumnSortOrder.None;
            base.SortIndex = -1;
        }
        #region Base sorting
        /// <summary>
        /// Hiding with new applies only when the column is accessed as MlGridColumn; through a
        /// GridColumn reference the base properties stay visible. The getters return the disabled
        /// values and the setters write them whatever value is passed.
        /// </summary>
        public new DevExpress.Utils.DefaultBoolean AllowSorting
        {
            get { return DevExpress.Utils.DefaultBoolean.False; }
            private set { base.AllowSorting = DevExpress.Utils.DefaultBoolean.False; }
        }
        public new DevExpress.Data.ColumnSortOrder SortOrder
        {
            get { return DevExpress.Data.ColumnSortOrder.None; }
            private set { base.SortOrder = DevExpress.Data.ColumnSortOrder.None; }
        }
        public new int SortIndex
        {
            get { return -1; }
            private set { base.SortIndex = -1; }
        }
        public new DevExpress.XtraGrid.ColumnSortMode SortMode
        {
            get { return DevExpress.XtraGrid.ColumnSortMode.Default; }
            protected set { base.SortMode = DevExpress.XtraGrid.ColumnSortMode.Default; }
        }
        #endregion

        /// <summary>
        /// Plain CLR properties cannot be binding targets and raise no change notification, unlike
        /// MlSortOrder.
        /// </summary>
        public bool AllowMlSorting
        {
            get { return this.m_bAllowMlSorting; }
            set { this.m_bAllowMlSorting = value; }
        }



        public EnumSortOrder MlSortOrder
        {
            get { return (EnumSortOrder)GetValue(MlSortOrderProperty); }
            set { SetValue(MlSortOrderProperty, value); }
        }

        public EnumSortType MlSortType
        {
            get { return this.m_eMlSortType; }
            set { this.m_eMlSortType = value; }
        }

        /// <summary>  
        /// MlSortOrderPropertyが変更されたとき
        /// </summary>  
        /// <param name="sender"></param>  
        /// <param name="e"></param>  
        private static void OnMlSortOrderChanged(DependencyObject sender,
                                                 DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // The exact type match excludes subclasses of MlGridColumn, and the catch below
                // swallows any exception raised while building the template.
                if (typeof(MlGridColumn) == sender.GetType()
                    && typeof(EnumSortOrder) == e.NewValue.GetType())
                {
                    /* -------------------------------------------------- */
                    MlGridColumn senderMlGridColumn = sender as MlGridColumn;

                    // A fresh template on each change means the header shows only the symbol for
                    // the latest order.
                    senderMlGridColumn.HeaderCustomizationAreaTemplate = new DataTemplate();

                    m_SortSymbol = new FrameworkElementFactory(typeof(System.Windows.Controls.StackPanel));
                    m_SortSymbol.SetValue(FrameworkElement.VerticalAlignmentProperty,
                                          VerticalAlignment.Center);
                    m_SortSymbol.SetValue(FrameworkElement.SnapsToDevicePixelsProperty,
                                          true);

                    EnumSortOrder eNewValue = (EnumSortOrder)e.NewValue;

                    if (eNewValue == EnumSortOrder.Ascending)
                    {
                        // Ascending draws a triangle 7 wide and 4 high with its apex at (3.5, 0),
                        // pointing up; Descending mirrors it with the apex at (3.5, 4). Fill and
                        // stroke share one black brush, and the 2.0 stroke thickens the outline.
                        SolidColorBrush color = new SolidColorBrush(Color.FromScRgb(255, 0x00, 0x00, 0x00));
                        PointCollection points = new PointCollection();
                        points.Add(new Point() { X = 0, Y = 4 });
                        points.Add(new Point() { X = 7, Y = 4 });
                        points.Add(new Point() { X = 3.5, Y = 0 });

                        FrameworkElementFactory dre = new FrameworkElementFactory(typeof(Polygon));

                        dre.SetValue(Shape.FillProperty, color);
                        dre.SetValue(Shape.StrokeProperty, color);
                        dre.SetValue(Shape.StrokeThicknessProperty, 2.0);
                        dre.SetValue(Polygon.PointsProperty, points);

                        m_SortSymbol.AppendChild(dre);
                    }
                    else if (EnumSortOrder.Descending == eNewValue)
                    {
                        SolidColorBrush color = new SolidColorBrush(Color.FromScRgb(255, 0x00, 0x00, 0x00));
                        PointCollection points = new PointCollection();
                        points.Add(new Point() { X = 0, Y = 0 });
                        points.Add(new Point() { X = 7, Y = 0 });
                        points.Add(new Point() { X = 3.5, Y = 4 });

                        FrameworkElementFactory dre = new FrameworkElementFactory(typeof(Polygon));

                        dre.SetValue(Shape.FillProperty, color);
                        dre.SetValue(Shape.StrokeProperty, color);
                        dre.SetValue(Shape.StrokeThicknessProperty, 2.0);
                        dre.SetValue(Polygon.PointsProperty, points);

                        m_SortSymbol.AppendChild(dre);
                    }

                    // For None neither branch runs, so the template holds an empty StackPanel.
                    senderMlGridColumn.HeaderCustomizationAreaTemplate.VisualTree = m_SortSymbol;
                }

            }
            catch (Exception)
            { 
            }
        }
    }
}
