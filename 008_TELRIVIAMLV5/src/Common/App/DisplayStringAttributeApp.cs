/*
 * Turns enum members into display text and DevExpress combo-box items, using each member's
 * DisplayStringAttribute: either its literal Value or a string looked up by ResourceKey. Text is
 * looked up in a XAML resource dictionary that LoadResource loads once into a shared, hidden
 * FrameworkElement. The Type-only overloads all read that shared element, so LoadResource should
 * run before them. The overloads that take a FrameworkElement do the work: the combo-box builder
 * calls GetEnumDisplayString once for each enum member.
 */
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

namespace TELRIVIA.MLV5.Common.App
{
    public class DisplayStringAttributeApp
    {
        private class Const
        {
            internal class ItemsSource
            {
                internal const string Path = "pack://application:,,,/MLCommon;component/Common/App/DisplayStringAttributeApp.xaml";
            }
        }
        /// <summary>
        /// Holds the loaded dictionary and is shared by every static call; it stays null until
        /// LoadResource succeeds.
        /// </summary>
        private static FrameworkElement m_oResource;
        public static void LoadResource()
        {
            // Loading happens only while the field is null, so repeat calls are cheap and a failed
            // load can be retried.
            if (m_oResource == null)
            {
                m_oResource = new FrameworkElement();

                try
                {
                    ResourceDictionary oResourceDictionary = new ResourceDictionary();
                    // Setting Source loads the XAML at once, so a bad path or broken dictionary
                    // throws here and is caught below.
                    oResourceDictionary.Source = new Uri(Const.ItemsSource.Path);
                    m_oResource.Resources = oResourceDictionary;
                }
                catch
                {
                    // Reset so that a half-built element is never kept and the next LoadResource
                    // call tries again.
                    m_oResource = null;
                }
            }
        }

        public static List<string> CreateStringsForEnum(Type oType)
        {
            // Passes the shared element, which is null if LoadResource has not run or has failed.
            return TELRIVIA.MLV5.DisplayStringAttribute.CreateStringsForEnum(m_oResource, oType);
        }
        public static List<ComboBoxEditItem> CreateComboBoxEditItemsForEnum(Type oType)
        {
            return CreateComboBoxEditItemsForEnum(m_oResource, oType);
        }

        public static object GetEnumValue(Type oType, string sDisplayString)
        {
            return TELRIVIA.MLV5.DisplayStringAttribute.GetEnumValue(m_oResource, oType, sDisplayString);
        }

        public static string GetEnumDisplayString(Type oType, object oValue)
        {
            return TELRIVIA.MLV5.DisplayStringAttribute.GetEnumDisplayString(m_oResource, oType, oValue);
        }

        /// <summary>
        /// Builds one item for each enum member, in the order GetFields returns them, with the
        /// member's value as Tag and its display text as Content. A non-enum type gives an empty
        /// list.
        /// </summary>
        public static List<ComboBoxEditItem> CreateComboBoxEditItemsForEnum(FrameworkElement oResource, Type oType)
        {
            List<ComboBoxEditItem> arrComboBoxEditItem = new List<ComboBoxEditItem>();
            if (oType.IsEnum)
            {
                // For an enum, the public static fields are exactly its named members; the
                // instance field that holds the value is skipped.
                FieldInfo[] arrFieldInfo = oType.GetFields(BindingFlags.Public | BindingFlags.Static);
                foreach (FieldInfo oFieldInfo in arrFieldInfo)
                {
                    ComboBoxEditItem oComboBoxEditItem = new ComboBoxEditItem
                    {
                        Tag = oFieldInfo.GetValue(null),
                        Content = GetEnumDisplayString(oResource, oType, oFieldInfo.GetValue(null)),
                    };
                    arrComboBoxEditItem.Add(oComboBoxEditItem);
                }
                // The list is complete at this point, so spare capacity is released.
                arrComboBoxEditItem.TrimExcess();
            }
            return arrComboBoxEditItem;
        }

        /// <summary>
        /// Finds the member whose value equals oValue and returns its attribute text. If nothing
        /// matches, the member has no attribute, or any step throws (null oValue, null oResource
        /// with a ResourceKey, a missing resource), it returns string.Empty.
        /// </summary>
        public static string GetEnumDisplayString(FrameworkElement oResource, Type oType, object oValue)
        {
            try
            {
                if (oType.IsEnum)
                {
                    FieldInfo[] arrFieldInfo = oType.GetFields(BindingFlags.Public | BindingFlags.Static);
                    foreach (FieldInfo oFieldInfo in arrFieldInfo)
                    {
                        if (oValue.Equals(oFieldInfo.GetValue(null)))
                        {
                            // Only the first attribute found is used; inherit is false, so
                            // attributes on base declarations are ignored.
                            DisplayStringAttribute[] arrDisplayStringAttribute = oFieldInfo.GetCustomAttributes(typeof(DisplayStringAttribute), false) as DisplayStringAttribute[];
                            if (arrDisplayStringAttribute == null || arrDisplayStringAttribute.Length == 0)
                            {
                                // A matching member with no attribute stops the search and gives
                                // the empty string.
                                break;
                            }
                            else
                            {
                                // With no ResourceKey, the literal Value is returned:
                                // [DisplayString(Value = "Red")] gives "Red". With ResourceKey
                                // "Color.Red", the text comes from the dictionary.
                                if (string.IsNullOrEmpty(arrDisplayStringAttribute[0].ResourceKey))
                                {
                                    return arrDisplayStringAttribute[0].Value;
                                }
                                else
                                {
                                    // FindResource throws when the key is missing, which the catch
                                    // turns into the empty string; a resource that is not a string
                                    // gives null.
                                    return oResource.FindResource(arrDisplayStringAttribute[0].ResourceKey) as string;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return string.Empty;
        }
    }
}
