/*
 * Provides enum display strings for the sort area from a XAML resource dictionary held on one
 * shared static FrameworkElement. LoadResource is meant to run before the helpers: it builds the
 * element once and loads the dictionary from a pack URI. If loading throws, the field is set back
 * to null. Every other helper passes that element to the matching DisplayStringAttribute method,
 * so before a successful load they pass null.
 */
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Common.Sort
{
	public class DisplayStringAttributeSort
	{
		#region Method::重載(Overload)

		/// <summary>
		/// 取得資源
		/// </summary>
		public static void LoadResource()
		{
			// The resource loads only once, and a failed load leaves the field null, so a later
			// call tries again.
			if (m_oResource == null)
			{
				m_oResource = new FrameworkElement();
				try
				{
					var oResourceDictionary = new ResourceDictionary();
					oResourceDictionary.Source = new System.Uri(Const.ItemsSource.Path);
					m_oResource.Resources = oResourceDictionary;
				}
				catch
				{
					// Any exception while loading, such as a missing or malformed resource, is
					// swallowed here, and callers see no error.
					m_oResource = null;
				}
			}
		}

		/// <summary>
		/// 請求Enum內所指定的文字列表
		/// </summary>
		/// <param name="oType">是System.Type的執行個體，請指定Enum。</param>
		public static List<string> CreateStringsForEnum(System.Type oType)
		{
			return DisplayStringAttribute.CreateStringsForEnum(m_oResource, oType);
		}

		public static List<ComboBoxEditItem> CreateComboBoxEditItemsForEnum(System.Type oType)
		{
			return DisplayStringAttribute.CreateComboBoxEditItemsForEnum(m_oResource, oType);
		}


		/// <summary>
		/// 使用指定的程式顯示名稱取得對應的Enum欄位名稱。
		/// </summary>
		/// <param name="oType">Enum的型態。</param>
		/// <param name="sDisplayString">程式顯示名稱。</param>
		public static object GetEnumValue(System.Type oType, string sDisplayString)
		{
			return DisplayStringAttribute.GetEnumValue(m_oResource, oType, sDisplayString);
		}

		/// <summary>
		/// 依指定的Enum值來取得程式顯示文字。
		/// </summary>
		/// <param name="oType">Enum的類別。</param>
		/// <param name="oValue">Enum值。</param>
		public static string GetEnumDisplayString(System.Type oType, object oValue)
		{
			return DisplayStringAttribute.GetEnumDisplayString(m_oResource, oType, oValue);
		}

		#endregion

		#region Inner Classes

		// 常數定義
		private class Const
		{
			/// <summary>
			/// 項目用
			/// </summary>
			internal class ItemsSource
			{
				/// <summary>
				/// Pack URI of a XAML resource compiled into the MLCommon assembly.
				/// </summary>
				internal const string Path = "pack://application:,,,/MLCommon;component/Common/Sort/DisplayStringAttributeSort.xaml";
			}
		}
		#endregion

		#region Field

		/// <summary>
		/// 與本規格相關的DisplayString資源。
		/// </summary>
		private static FrameworkElement m_oResource;
		#endregion
	}
}
