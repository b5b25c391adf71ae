/*
 * Builds the status-bar text for the selected record from two bound values: a reservation record
 * status and an int. Input that is null, shorter than two values or of the wrong type falls back
 * to the preset-record null text from StringResource. Otherwise the status picks a fixed string
 * for the new-record states, or a string built from the int for the reserved states. ConvertBack
 * throws NotSupportedException, so the multi-binding only works one way.
 */
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Windows;
using System.Windows.Data;
using System;
using System.Globalization;
using System.Linq;

namespace TELRIVIA.MLV5.MLPresetPrint.Windows.Converters
{
    using StringResource = TELRIVIA.MLV5.Common.Windows.StringResource;

    public class StatusBarRecordStatusConverter : IMultiValueConverter
    {
		/// <summary>
		/// Source To Target
		/// </summary>
		/// <param name="values">EnumReserveRecordStatus, SelectedIndex</param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns>表示名(string)</returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			string sValue = StringResource.StatusBar.PresetRecord.NullText;

			// Count() is the LINQ extension over the array. Any values after the first two are
			// ignored.
			if (values == null || values.Count() < 2)
			{
				return sValue;
			}

			//EnumReserveRecordStatus
			if (!(values[0] is EnumReserveRecordStatus))
			{
				return sValue;
			}

			//SelectedIndex
			if (!(values[1] is int))
			{
				return sValue;
			}

			//単一選択ではなく、EnumRecordStatusで無い場合はNullText
			EnumReserveRecordStatus eRecordStatus = (EnumReserveRecordStatus)values[0];

			// Only the Reserved, ReservedModified and ReservedEditingModified cases pass this int
			// on; the new-record cases ignore it.
			int nCount = (int)values[1];

			switch (eRecordStatus)
			{
				case EnumReserveRecordStatus.New:       //新規レコード (新規作成)
					sValue = StringResource.StatusBar.ReserveRecord.New;
					break;
				case EnumReserveRecordStatus.NewEditingModified://新規レコード (新規追加)
				case EnumReserveRecordStatus.NewEditing://新規レコード (編集中)
					sValue = StringResource.StatusBar.ReserveRecord.NewEditing;
					break;
				case EnumReserveRecordStatus.Reserved:  //予約済みレコード (未編集)
					sValue = StringResource.StatusBar.ReserveRecord.GetReserved(nCount);
					break;
				case EnumReserveRecordStatus.ReservedModified://予約済みレコード (編集済み)
					sValue = StringResource.StatusBar.ReserveRecord.GetReservedModified(nCount);
					break;
				case EnumReserveRecordStatus.ReservedEditingModified://編集レコード (編集中)
					sValue = StringResource.StatusBar.ReserveRecord.GetReservedEditing(nCount);
					break;
			}
			// An enum value not listed in the switch keeps the null text.
			return sValue;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
