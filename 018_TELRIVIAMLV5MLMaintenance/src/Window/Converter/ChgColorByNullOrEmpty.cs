using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLMaintenance.Window.Converter
{
	/// <summary>
	/// 発行日時文字列の色を変える
	/// </summary>
	public class ChgColorByNullOrEmpty : IValueConverter
	{
		/// <summary>
		/// ターゲットの値を（ソースの変換）
		/// </summary>
		/// <param name="value">ソース</param>
		/// <param name="targetType">結果</param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Transparent is the default. It stays only for non-empty text that has no comma.
			SolidColorBrush scb = Brushes.Transparent;
			if(value == null)
			{
				scb = Brushes.LightGray;
			}
			else
			{
				string str = value.ToString();
				// Text containing a comma is greyed. For example, "a,b" gives LightGray and "x"
				// gives Transparent.
				if(str.Contains(","))
				{
					scb = Brushes.LightGray;
				}
				else if(string.IsNullOrEmpty(str))
				{
					// Catches an empty result from ToString. Whitespace-only text is not greyed.
					scb = Brushes.LightGray;
				}
			}

			return scb;
		}
		/// <summary>
		/// ターゲットの値を元に戻します（結果を変換）。この変換はサポートしません。
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Only one-way binding is supported.
			throw new NotSupportedException();
		}
	}
}
