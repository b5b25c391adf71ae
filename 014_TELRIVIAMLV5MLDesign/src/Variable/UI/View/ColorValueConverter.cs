/*
 * Multi-value converter that picks a row background brush for a grid of variables. For a child
 * variable it looks up the parent through Manager and tints the row by whether the parent is
 * DateTime or Calculate. Every other row gets opaque white. ProvideValue returns the instance
 * itself, so it can be written inline in XAML.
 */
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.View
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public class ColorValueConverter : MarkupExtension, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects values[0] to be a RowData; any other binding source makes rowData null
            // and the row falls back to white.
            RowData rowData = values[0] as RowData;
            VariableItem rowVar = (rowData != null ? rowData.Row : null) as VariableItem;
            // Non-child rows and children whose parent is null or of another type fall through to
            // white.
            if (rowVar != null && rowVar.IsChild)
            {
                //親を探す
                VariableItem parent = Manager.Variable.GetVariables().GetParentVariables(rowVar.Number);
                //項目なら親のタイプで色分け
                if (parent != null)
                {
                    if (parent.Type == EnumVariableType.DateTime)
                        return new SolidColorBrush(Color.FromArgb(255, 255, 255, 208));
                    else if (parent.Type == EnumVariableType.Calculate)
                        return new SolidColorBrush(Color.FromArgb(255, 255, 208, 255));
                }
            }
            // A new brush is created on every call.
            return new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        }

        /// <summary>
        /// One-way only; no values are sent back to the source.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
