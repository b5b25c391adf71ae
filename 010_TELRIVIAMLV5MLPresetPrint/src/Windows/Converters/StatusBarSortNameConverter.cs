/*
 * Shows the bound sort name in the status bar, or the sort-name null text when the value is null
 * or its ToString() is empty, one way only.
 */
using System.Windows.Data;
using System;
using System.Globalization;
using TELRIVIA.MLV5.Common.Windows;

namespace TELRIVIA.MLV5.MLPresetPrint.Windows.Converters
{
    public class StatusBarSortNameConverter : IValueConverter
    {
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string sValue = StringResource.StatusBar.SortNameNullText;

			if (value != null && !string.IsNullOrEmpty(value.ToString()))
			{
				// A non-string value with a non-empty ToString() becomes null here, not the
				// fallback text.
				sValue = value as string;
			}

			return sValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
