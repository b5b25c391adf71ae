/*
 * Loads one ResourceDictionary from a XAML file in the MLCommon assembly into a static
 * FrameworkElement. That element is handed to the DisplayStringAttribute helpers, which map enum
 * values to display strings and back. LoadResource fills the shared cache once, and the other
 * methods only forward the cached element. The element is null until a load succeeds, so what the
 * helpers return depends on LoadResource having run first. All callers share the one cached
 * element.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Common.MLFileManager
{
    /// <summary>
    /// 列挙型にあるDisplayStringAttributeを管理するクラス。
    /// </summary>
    /// <remarks>
    /// 汎用的に使用するために列挙型の定義されているコンポーネントとは分離しました。<br />
    /// リソースは一回読み込み、全てのパネルが共通で使用します。<br />
    /// </remarks>
    public class DisplayStringAttributeMLFileManager
    {
        #region 定数クラス
        /// <summary>
        /// 定数クラス
        /// </summary>
        private class Const
        {
            /// <summary>
            /// ResouceDictionaryで使用する定数
            /// </summary>
            internal class ItemsSource
            {
                /// <summary>
                /// Xamlファイルのフルパス
                /// </summary>
                internal const string Path = "pack://application:,,,/MLCommon;component/Common/MLFileManager/DisplayStringAttributeMLFileManager.xaml";
            }
        }
        #endregion

        #region メンバ変数
        /// <summary>
        /// リソースのあるFrameworkElementクラス
        /// </summary>
        /// <remarks>
        /// 空のFrameworkElementを生成し、XamlからResourceDictionaryを読み込みます。
        /// </remarks>
        private static FrameworkElement m_oResource = null;
        #endregion

        #region パブリック メソッド
        /// <summary>
        /// リソースの読み込み
        /// </summary>
        public static void LoadResource()
        {
            //ResourceDictionaryの読み込み
            if (m_oResource == null)
            {
                // The field is filled before loading, so while the attempt runs the cache is
                // non-null. The catch below clears it again if loading fails.
                m_oResource = new FrameworkElement();
                try
                {
                    // デザイナで開いた場合は、ここでExceptionが発生する
                    ResourceDictionary oDic = new ResourceDictionary();
                    // Setting Source loads and parses the XAML at the pack URI right away, which
                    // is where a load failure surfaces.
                    oDic.Source = new System.Uri(Const.ItemsSource.Path);
                    // The element, not the dictionary itself, is what the helper methods below
                    // receive.
                    m_oResource.Resources = oDic;
                }
                catch
                {
                    // Clearing the cache on failure lets a later LoadResource call try again,
                    // instead of keeping an element with no resources.
                    m_oResource = null;
                }
            }
        }

        /// <summary>
        /// 指定されたType、列挙型インスタンスからDisplayStringAttributeのDisplayString文字列を作ります<br />
        /// DisplayStringを入力補助で使用できるようにしました。
        /// </summary>
        /// <param name="oType">型</param>
        /// <returns>DisplayString文字列、無い場合は何も表示しない文字列</returns>
        public static List<string> CreateStringsForEnum(Type oType)
        {
            // The cached element is forwarded as it is at call time; before a successful load,
            // null is passed on.
            return DisplayStringAttribute.CreateStringsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// 指定されたType、列挙型インスタンスからDisplayStringAttributeのDisplayString文字列を作ります<br />
        /// </summary>
        /// <param name="oType">型</param>
        /// <returns>ComboBoxEditItemのリスト</returns>
        public static List<ComboBoxEditItem> CreateComboBoxEditItemsForEnum(Type oType)
        {
            // Builds DevExpress combo box items from the same cached resources used for the plain
            // string list.
            return DisplayStringAttribute.CreateComboBoxEditItemsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// 指定されたType、DisplayStringの検索文字列を指定して<br />
        /// 列挙型を取得する
        /// </summary>
        /// <param name="oType">型</param>
        /// <param name="sDisplayString">DisplayString</param>
        /// <returns>指定したDisplayStringの文字列があれば列挙型、無ければnullを返す</returns>
        public static object GetEnumValue(Type oType, string sDisplayString)
        {
            // Reverse lookup: a display string shown to the user is matched back to an enum value
            // of the given type.
            return DisplayStringAttribute.GetEnumValue(m_oResource, oType, sDisplayString);
        }

        /// <summary>
        /// 指定されたTypeと列挙型値を指定して<br />
        /// DisplayStringを取得する
        /// </summary>
        /// <param name="oType">型</param>
        /// <param name="oValue">列挙値</param>
        /// <returns>指定したValueのDisplayString、無ければstringのEmptyを返す</returns>
        public static string GetEnumDisplayString(Type oType, object oValue)
        {
            // Uses the same cached element as GetEnumValue, so both directions of the mapping read
            // from one set of resources.
            return DisplayStringAttribute.GetEnumDisplayString(m_oResource, oType, oValue);
        }
        #endregion
    }
}
