/*
 * Loads a XAML resource dictionary of check-table enum display strings once, and passes it to the
 * shared DisplayStringAttribute helpers for enum text, combo-box items and reverse lookups. Every
 * lookup method passes the static m_oResource. That field stays null until LoadResource succeeds,
 * so LoadResource has to run before lookups can use these resources.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.Converters;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Common.CheckTable
{
    public class DisplayStringAttributeCheckTable
    {
        #region Constant
        private class Const
        {
            internal class ItemsSource
            {
                internal const string Path = "pack://application:,,,/MLCommon;component/Common/CheckTable/DisplayStringAttributeCheckTable.xaml";
            }
        }
        #endregion

        private static FrameworkElement m_oResource;
        public static void LoadResource()
        {
            // Loading happens only while no resource is held, so repeated calls after a success do
            // nothing.
            if (m_oResource == null)
            {
                // The holder element is created before the dictionary is loaded. If loading fails,
                // the catch sets it back to null, so a later call tries again instead of keeping
                // an empty holder.
                m_oResource = new FrameworkElement();
                try
                {
                    ResourceDictionary oResourceDictionary = new ResourceDictionary();
                    // A pack URI into the MLCommon assembly. An invalid or missing dictionary
                    // throws here and ends in the catch.
                    oResourceDictionary.Source = new Uri(Const.ItemsSource.Path);
                    m_oResource.Resources = oResourceDictionary;
                }
                catch
                {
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
