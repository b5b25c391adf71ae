/*
 * Static wrapper that loads a WPF resource dictionary from the MLCommon assembly into a hidden
 * FrameworkElement and passes that element to DisplayStringAttribute for each enum display-string
 * lookup. LoadResource must run before the other methods, which read m_oResource as it stands and
 * pass it on unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Common.Windows
{
    /// <summary>
    /// wpf用
    /// </summary>
    public class DisplayStringAttributeWindows
    {
        /// <summary>
        /// リソースを保持する要素
        /// </summary>
        private static FrameworkElement m_oResource;

        /// <summary>
        /// リソースを読み込む。
        /// </summary>
        public static void LoadResource()
        {
            // Loading happens once, and later calls do nothing. The element is assigned before the
            // dictionary source is set, so if loading throws, m_oResource stays non-null and a
            // later call will not try again.
            if (m_oResource == null)
            {
                m_oResource = new FrameworkElement();

                // リソースを設定
                var oDictionary = new ResourceDictionary();
                // Setting Source loads the dictionary from the pack URI at once, and a missing or
                // unreadable resource file throws here.
                oDictionary.Source = new Uri(Const.ItemsSource.Path);
                m_oResource.Resources = oDictionary;
            }
        }

        /// <summary>
        /// 列挙から文字列表示のリストを作る
        /// </summary>
        public static List<string> CreateStringsForEnum(Type oType)
        {
            // Each method below only passes the call on, supplying the shared element as the first
            // argument to the DisplayStringAttribute method of the same name.
            return DisplayStringAttribute.CreateStringsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// 列挙から文字列表示のリストを作る
        /// </summary>
        public static List<ComboBoxEditItem> CreateComboBoxEditItemsForEnum(Type oType)
        {
            return DisplayStringAttribute.CreateComboBoxEditItemsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// 文字列から、enumの値を取得する
        /// </summary>
        public static object GetEnumValue(Type oType, string sDisplayString)
        {
            return DisplayStringAttribute.GetEnumValue(m_oResource, oType, sDisplayString);
        }

        /// <summary>
        /// enumから文字列を取得する
        /// </summary>
        public static string GetEnumDisplayString(Type oType, object oValue)
        {
            return DisplayStringAttribute.GetEnumDisplayString(m_oResource, oType, oValue);
        }

        /// <summary>
        /// 定数
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソース用のパス
            /// </summary>
            public class ItemsSource
            {
                /// <summary>
                /// Pack URI that names DisplayStringAttributeWindows.xaml compiled into the
                /// MLCommon assembly.
                /// </summary>
                internal const string Path = "pack://application:,,,/MLCommon;component/Common/Windows/DisplayStringAttributeWindows.xaml";
            }
        }
    }
}
