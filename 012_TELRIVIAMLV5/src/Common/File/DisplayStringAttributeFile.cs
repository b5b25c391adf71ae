/*
 * Loads a XAML resource dictionary once into a parentless FrameworkElement and hands that element
 * to DisplayStringAttribute's enum helpers, which build enum string lists and combo box items and
 * map between values and display strings. The four helper methods pass whatever the field holds,
 * which is null until LoadResource succeeds.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Common.File
{
	public class DisplayStringAttributeFile
	{
		private class Const
		{
			internal class ItemsSource
			{
				internal const string Path = "pack://application:,,,/MLCommon;component/Common/File/DisplayStringAttributeFile.xaml";
			}
		}

		private static FrameworkElement m_oResource;

		public static void LoadResource()
		{
			if (m_oResource == null)
			{
				m_oResource = new FrameworkElement();

				try
				{
					ResourceDictionary oDic = new ResourceDictionary();
					oDic.Source = new Uri(Const.ItemsSource.Path);
					m_oResource.Resources = oDic;
				}
				catch
				{
					// On any load failure the field is reset to null, so a later LoadResource call
					// tries again instead of keeping an empty element.
					m_oResource = null;
				}
			}
		}

		public static List<string> CreateStringsForEnum(Type oType)
		{
			return DisplayStringAttribute.CreateStringsForEnum(m_oResource, oType);
		}

		public static List<ComboBoxEditItem> CreateComboBoxEditItemsForEnum(Type oType)
		{
			return DisplayStringAttribute.CreateComboBoxEditItemsForEnum(m_oResource, oType);
		}

		public static object GetEnumValue(Type oType, string sDisplayString)
		{
			return DisplayStringAttribute.GetEnumValue(m_oResource, oType, sDisplayString);
		}

		public static string GetEnumDisplayString(Type oType, object oValue)
		{
			return DisplayStringAttribute.GetEnumDisplayString(m_oResource, oType, oValue);
		}
	}
}
