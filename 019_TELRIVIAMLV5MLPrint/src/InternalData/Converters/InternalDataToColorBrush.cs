/*
 * Multi-value converter that paints a grid row light pink when its item is marked as last read and
 * transparent otherwise; as a markup extension it returns itself, so XAML can use it inline.
 */
using System;
using TELRIVIA.MLV5.Common.InternalData.Data;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;
using DevExpress.Xpf.Grid;
using System.Windows.Markup;

namespace TELRIVIA.MLV5.MLPrint.InternalData.Converters
{
  /// <summary>
  /// <see cref="InternalDataToColorBrush"/>
  /// </summary>
  public class InternalDataToColorBrush : MarkupExtension, IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      var rowdata = values[0] as RowData;
      var rData = rowdata?.Row as InternalDataItem;

      // Anything other than DevExpress RowData wrapping an InternalDataItem falls through to
      // Transparent.
      if (rData != null)
      if (rData.IsLastRead == true)
        return Brushes.LightPink;
      return Brushes.Transparent;
    }

    public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
    {
      return null;
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      return this;
    }
  }
}
