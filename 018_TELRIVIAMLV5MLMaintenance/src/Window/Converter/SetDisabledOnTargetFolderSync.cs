using TELRIVIA.MLV5.Common.App.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace TELRIVIA.MLV5.MLMaintenance.Window.Converter
{
	/// <summary>
	/// Sn-N0700_00006_№ サーバ-同期ユーザ[USER]に自サーバ[OWN]を設定できないこと -b のConverter
	/// </summary>
	public class SetDisabledOnTargetFolderSync : IValueConverter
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
			// The value must be a non-null FolderSync. Any other type throws InvalidCastException,
			// and null fails on .Item.
			FolderSync folderSync = (FolderSync)value;

			// User and Common items map to false. Every other item maps to true.
			if(folderSync.Item == FolderSyncItem.User || folderSync.Item == FolderSyncItem.Common)
			{
				return false;
			}

			return true;
		}
		/// <summary>
		/// ターゲットの値を元に戻します（結果を変換）。
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Passes the value back unchanged.
			return value;
		}
	}
}
