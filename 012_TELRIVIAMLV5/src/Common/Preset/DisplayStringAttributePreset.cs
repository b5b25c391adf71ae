using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Common.Preset
{
    /// <summary>
    /// Static wrapper that passes one shared resource holder to every DisplayStringAttribute call,
    /// so display strings for enum values are resolved from the resource dictionary in this
    /// assembly.
    /// </summary>
    public class DisplayStringAttributePreset
    {
        static class Const
        {
            public static class ItemsSource
            {
                public const string Path = "pack://application:,,,/MLCommon;component/Common/Preset/DisplayStringAttributePreset.xaml";
            }
        }

        /// <summary>
        /// Stays null until LoadResource runs, and all four lookups below pass it on unchanged, so
        /// LoadResource has to be called first.
        /// </summary>
        static FrameworkElement m_oResource = null;

        public static void LoadResource()
        {
            // Loads only once; later calls keep the first dictionary.
            if (m_oResource == null)
            {
                m_oResource = new FrameworkElement();

                ResourceDictionary oResourceDictionary = new ResourceDictionary();

                // Pack URI into the MLCommon assembly; the resource has to stay at this path
                // inside that assembly.
                oResourceDictionary.Source = new Uri(Const.ItemsSource.Path, UriKind.RelativeOrAbsolute);

                m_oResource.Resources = oResourceDictionary;
            }
        }

        /// <summary>
        /// EnumType으로부터 문자열 리스트를 생성한다.
        /// (DisplayString Attribute 지원)
        /// </summary>
        /// <param name="oType">EnumType</param>
        /// <returns>문자열 리스트</returns>
        public static List<string> CreateStringsForEnum(Type oType)
        {
            return DisplayStringAttribute.CreateStringsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// EnumType으로부터 ComboBoxItem 리스트를 생성한다.
        /// (DisplayString Attribute 지원)
        /// </summary>
        /// <param name="oType">EnumType</param>
        /// <returns>ComboBoxItem 리스트</returns>
        public static List<ComboBoxEditItem> CreateComboBoxEditItemsForEnum(Type oType)
        {
            return DisplayStringAttribute.CreateComboBoxEditItemsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// DisplayString에 대응되는 Enum 값을 리턴한다. 
        /// </summary>
        /// <param name="oType">EnumType</param>
        /// <param name="sDisplayString">표시 문자열</param>
        /// <returns>Enum value</returns>
        public static object GetEnumValue(Type oType, string sDisplayString)
        {
            return DisplayStringAttribute.GetEnumValue(m_oResource, oType, sDisplayString);
        }

        /// <summary>
        /// Enum 값에 대응되는 DisplayString을 리턴한다.
        /// </summary>
        /// <param name="oType">EnumType</param>
        /// <param name="oValue">Enum 값</param>
        /// <returns>표시 문자열</returns>
        public static string GetEnumDisplayString(Type oType, object oValue)
        {
            return DisplayStringAttribute.GetEnumDisplayString(m_oResource, oType, oValue);
        }
    }
}
