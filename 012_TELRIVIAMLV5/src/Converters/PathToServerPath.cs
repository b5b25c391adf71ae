/*
 * A one-way converter: a rooted string path that CommonIO reports as being on the server becomes
 * CommonIO's server path, and every other value is returned as given.
 */
using System;
using System.IO;
using System.Windows.Data;
using TELRIVIA.MLV5.Common.MLFileManager;

namespace TELRIVIA.MLV5.Converters
{
	public class PathToServerPath : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if(!(value is string)) return value;
			string sFilePath = value as string;
			try
			{
				if(!Path.IsPathRooted(sFilePath)) return value;
			}
			catch(ArgumentException)
			{
				// A path that makes IsPathRooted throw ArgumentException is passed through
				// unchanged.
				return value;
			}
			if(CommonIO.IsItemInServer(sFilePath)) return CommonIO.GetServerPath(sFilePath);

			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// ConvertBack throws, so bindings using this converter must not write back.
			throw new NotSupportedException();
		}
	}
}
