using System;
using System.Windows;
using System.Resources;
using System.Collections.Generic;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Common.Table
{
    /// <summary>
    /// Define the localized string of enum that uses DisplayStringAttributeTable.xaml as a ResourceDictionary.
    /// </summary>
    public class DisplayStringAttributeTable
    {
        #region constant
        /// <summary>
        /// Constant class.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Fixed value to use for the definition of the localized string.
            /// </summary>
            internal class ItemsSource
            {
                /// <summary>
                /// URI of the path to the <see cref="DisplayStringAttributeTable"/> class definition file.
                /// </summary>
                internal const string Path = "pack://application:,,,/MLCommon;component/Common/Table/DisplayStringAttributeTable.xaml";
            }
        }
        #endregion

        #region Static variable
        /// <summary>
        /// Class in which the resource of localized string is defined.
        /// </summary>
        private static FrameworkElement m_oResource = null;
        #endregion

        #region method
        /// <summary>
        /// Read the resource that defines the localized string.
        /// </summary>
        public static void LoadResource()
        {
            // If you do not read the resource, read it.
            if (m_oResource == null)
            {
                // The element only exists to hold the dictionary so that the lookup helpers have a
                // resource owner to search.
                m_oResource = new FrameworkElement();
                try
                {
                    // Localized string definition class.
                    ResourceDictionary resource = new ResourceDictionary();
                    // The pack URI points at the MLCommon assembly, so this fails if that assembly
                    // or its XAML resource cannot be found.
                    resource.Source = new Uri(Const.ItemsSource.Path);

                    // Set the resource to the control.
                    m_oResource.Resources = resource;
                }
                catch
                {
                    // On failure the field goes back to null so the next call tries to load again;
                    // until then the lookups get a null resource.
                    m_oResource = null;
                }
            }
        }

        /// <summary>
        /// Create the localized string corresponding to the value of the passed in enum.
        /// </summary>
        /// <param name="oType">Type of enum for which you want to create an localized string.</param>
        /// <returns>List of localized strings.</returns>
        public static List<string> CreateStringsForEnum(Type oType)
        {
            // This does not call LoadResource itself, so LoadResource must run first or a null
            // resource is passed.
            return DisplayStringAttribute.CreateStringsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// Create a <see cref="ComboBoxEditItem"/> class for the combo box corresponding to the value of the passed in enum.
        /// </summary>
        /// <param name="oType">Type of enum for which you want to create an localized string.</param>
        /// <returns>List of <see cref="ComboBoxEditItem"/>.</returns>
        public static List<ComboBoxEditItem> CreateComboBoxEditItemsForEnum(Type oType)
        {
            return DisplayStringAttribute.CreateComboBoxEditItemsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// Return the value of enum corresponding to the localized string.
        /// </summary>
        /// <param name="oType">Type of enum.</param>
        /// <param name="sDisplayString">Localized string.</param>
        /// <returns>Value of enum.</returns>
        public static object GetEnumValue(Type oType, string sDisplayString)
        {
            return DisplayStringAttribute.GetEnumValue(m_oResource, oType, sDisplayString);
        }

        /// <summary>
        /// Return the localized string corresponding to the value of enum.
        /// </summary>
        /// <param name="oType">Type of enum.</param>
        /// <param name="oValue">Value of enum.</param>
        /// <returns>Localized string.</returns>
        public static string GetEnumDisplayString(Type oType, object oValue)
        {
            return DisplayStringAttribute.GetEnumDisplayString(m_oResource, oType, oValue);
        }

        #endregion
    }
}
