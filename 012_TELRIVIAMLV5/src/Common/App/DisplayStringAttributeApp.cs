/*
 * Loads a XAML resource dictionary once into a static host element, then hands that element to
 * every DisplayStringAttribute call. Enum display strings, combo box items and reverse lookups
 * from display string to value are therefore all resolved against the same resources. LoadResource
 * has to run first for those resources to be present. Before that, or after a failed load, the
 * null field is passed through as it stands.
 */
using System;
using DevExpress.Xpf.Editors;
using System.Windows;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.App
{
    public class DisplayStringAttributeApp
    {
        #region 変数

        /// <summary>
        /// Holds the loaded dictionary. Null means it is not loaded yet or the load failed, and a
        /// later LoadResource call will try again.
        /// </summary>
        private static FrameworkElement m_oResource = null;

        #endregion

        #region メソッド

        public static void LoadResource()
        {
            if (m_oResource == null) {
                m_oResource = new FrameworkElement();
                try {
                    ResourceDictionary oResourceDictionary = new ResourceDictionary();
                    oResourceDictionary.Source = new Uri(Const.ItemsSource.Path);
                    m_oResource.Resources = oResourceDictionary;
                }
                catch (Exception) {
                    // Resetting to null on any load error means the next call retries instead of
                    // keeping a host element with no dictionary attached.
                    m_oResource = null;
                }
            }
        }

        /// <summary>
        /// 列挙型の表示文字列の一覧を返す
        /// </summary>
        public static List<string> CreateStringsForEnum( Type oType )
        {
            return DisplayStringAttribute.CreateStringsForEnum( m_oResource, oType );
        }

        /// <summary>
        /// 列挙型の表示文字列のコンボボックス項目一覧を返す
        /// </summary>
        public static List<ComboBoxEditItem> CreateComboBoxEditItemsForEnum( Type oType )
        {
            return DisplayStringAttribute.CreateComboBoxEditItemsForEnum( m_oResource, oType );
        }

        /// <summary>
        /// 列挙型の説明文で指定した値の列挙型を返す
        /// </summary>
        public static object GetEnumValue( Type oType, string sDisplayString )
        {
            return DisplayStringAttribute.GetEnumValue( m_oResource, oType, sDisplayString );
        }

        /// <summary>
        /// 列挙型の値の表示文字列を返す
        /// </summary>
        public static string GetEnumDisplayString( Type oType, object oValue )
        {
            return DisplayStringAttribute.GetEnumDisplayString( m_oResource, oType, oValue );
        }
        #endregion

        #region 定数クラス

        private class Const
        {
            #region XAMLファイル情報
            internal class ItemsSource
            {
                internal const string Path = "pack://application:,,,/MLCommon;component/Common/App/DisplayStringAttributeApp.xaml";
            }
            #endregion
        }

        #endregion
    }
}
