/*
 * Maps a reservation record status to a background brush for the status bar. New, NewEditing and
 * NewEditingModified get a light cyan brush (192, 255, 255), ReservedEditingModified gets a light
 * red brush (255, 192, 192), and every other input stays transparent, including null and non-enum
 * objects. ConvertBack throws, so the converter only works one way.
 */
using TELRIVIA.MLV5.Common.Preset;
using System.Windows.Data;
using System;
using System.Globalization;
using System.Windows.Media;

namespace TELRIVIA.MLV5.MLPresetPrint.Windows.Converters
{
    public class StatusBarRecordStatusColorConverter : IValueConverter
    {
		/// <summary>
		/// Source To Target
		/// </summary>
		/// <param name="value">EnumReserveRecordStatus</param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns>背景色(Brush)</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Brush oBrush = Brushes.Transparent;

			//単一選択ではなく、EnumRecordStatusで無い場合は透過色
			if (!(value is EnumReserveRecordStatus))
			{
				return oBrush;
			}

			EnumReserveRecordStatus eRecordStatus = (EnumReserveRecordStatus)value;

			switch (eRecordStatus)
			{
				case EnumReserveRecordStatus.New:       //新規レコード (新規作成)
				case EnumReserveRecordStatus.NewEditingModified://新規レコード (新規追加)
				case EnumReserveRecordStatus.NewEditing://新規レコード (編集中)
					oBrush = new SolidColorBrush(Color.FromRgb(192, 255, 255));
					break;
				case EnumReserveRecordStatus.ReservedEditingModified://編集レコード (編集中)
					oBrush = new SolidColorBrush(Color.FromRgb(255, 192, 192));
					break;
				case EnumReserveRecordStatus.Reserved://予約済みレコード (未編集)
				case EnumReserveRecordStatus.ReservedModified://予約済みレコード (編集済み)
					// Reserved and ReservedModified keep the transparent brush set at the start,
					// as does any enum value not listed here.
					break;
			}
			return oBrush;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
