/*
 * Holds one process-wide resource element built from a XAML dictionary and hands it to the
 * DevExpress DisplayStringAttribute helpers. This lets enum values map to and from display strings
 * and combo-box items.
 */
namespace TELRIVIA.MLV5.Common.MLConvert
{
    using System;
    using System.Windows;
    using System.Collections.Generic;

    using DevExpress.Xpf.Editors;

    /// <summary>
    /// DislayString Attribute 처리 클래스
    /// Enum값을 콘트롤 출력용 문자열로 변환
    /// </summary>
    public class DisplayStringAttributeMLConvert
    { 
        /// <summary>
        /// Shared by every call; it stays null until LoadResource succeeds.
        /// </summary>
        private static FrameworkElement m_oResource;

        /// <summary>
        /// For using DevExpress DisplayString Attribute in MLConvert
        /// </summary>
        public static void LoadResource()
        {
            // Loads only once; after a successful load, later calls do nothing.
            if (m_oResource == null)
            {
                m_oResource = new FrameworkElement();
                try
                {
                    ResourceDictionary resourceDictionary = new ResourceDictionary();
                    resourceDictionary.Source = new Uri(Const.ItemsSource.Path, UriKind.Absolute);
                    m_oResource.Resources = resourceDictionary;
                }
                catch
                {
                    // On any failure the field goes back to null, so the helpers receive null and
                    // a later LoadResource call tries again.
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

        private class Const
        {
            public class ItemsSource
            {
                /// <summary>
                /// This is an absolute pack URI into the MLCommon assembly, which is why
                /// UriKind.Absolute is used when the dictionary Source is set.
                /// </summary>
                public const string Path = "pack://application:,,,/MLCommon;component/Common/MLConvert/DisplayStringAttributeMLConvert.xaml";
            }
        }
    }
}
