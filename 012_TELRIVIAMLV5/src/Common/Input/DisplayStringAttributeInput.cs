/*
 * Keeps one lazily built FrameworkElement whose resources come from a ResourceDictionary loaded
 * from a pack URI, and hands it to DisplayStringAttribute helpers that turn enum values into
 * display strings and back. LoadResource must run before the other methods, or they pass a null
 * element.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Input
{
    public class DisplayStringAttributeInput
    {
        static FrameworkElement m_oResource;

        public static void LoadResource()
        {
            // Repeated calls keep the first element, so the XAML dictionary is read only once.
            if (m_oResource == null)
            {
                m_oResource = new FrameworkElement();

                var oDictionary = new ResourceDictionary();
                // This pack URI names a XAML resource compiled into the MLCommon assembly.
                oDictionary.Source = new Uri(Const.ItemsSource.Path);

                m_oResource.Resources = oDictionary;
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

        class Const
        {
            internal class ItemsSource
            {
                internal const string Path = "pack://application:,,,/MLCommon;component/Common/Input/DisplayStringAttributeInput.xaml";
            }
        }
    }
}
