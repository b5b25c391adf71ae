/*
 * Maps enum values of the variable module to display strings and back, using a resource dictionary
 * loaded from a XAML file in the MLCommon assembly. LoadResource builds a FrameworkElement whose
 * Resources hold that dictionary. Each lookup method passes this shared element, together with the
 * enum type, to the matching TELRIVIA.MLV5.DisplayStringAttribute method. LoadResource has to run
 * before the lookups, because until then, or after a failed load, they receive a null element.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using DevExpress.Xpf.Editors;



namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 箱クラス
    /// </summary>
    public class DisplayStringAttributeVariable
    {


        #region 内部クラス
        /// <summary>
        /// 定数クラス
        /// </summary>
        private class Const
        {
            /// <summary>
            /// ItemsSource に関する定義クラス
            /// </summary>
            internal class ItemsSource
            {
                /// <summary>
                /// Pack URI of the resource dictionary that holds the display strings for this
                /// module's enums.
                /// </summary>
                internal const string Path = "pack://application:,,,/MLCommon;component/Common/Variable/DisplayStringAttributeVariable.xaml";
            }
        }
        #endregion

        #region クラス変数
        /// <summary>
        /// Shared by every lookup in this class; it stays null until LoadResource succeeds.
        /// </summary>
        private static FrameworkElement m_oResource;
        #endregion



        /// <summary>
        /// リソース読込
        /// </summary>
        public static void LoadResource()
        {
            // The load happens only once; while the holder exists, later calls do nothing.
            if (m_oResource == null)
            {
                // A plain FrameworkElement serves only as the owner of the Resources property that
                // the shared helpers read.
                m_oResource = new FrameworkElement();

                try
                {
                    ResourceDictionary oResource = new ResourceDictionary();
                    // Setting Source loads and parses the dictionary, so a missing or malformed
                    // resource throws here rather than later.
                    oResource.Source = new Uri(Const.ItemsSource.Path);

                    m_oResource.Resources = oResource;
                }
                catch
                {
                    // On any failure the holder goes back to null, so the next call to
                    // LoadResource tries the load again.
                    m_oResource = null;
                }
            }
        }

        /// <summary>
        /// 指定した列挙型情報の表示文字列を保持するリストを取得する
        /// </summary>
        /// <param name="oType">列挙型のタイプ</param>
        /// <returns>表示文字列のリスト</returns>
        public static List<string> CreateStringsForEnum(Type oType)
        {
            // Each lookup hands over whatever m_oResource holds at call time, null included.
            return TELRIVIA.MLV5.DisplayStringAttribute.CreateStringsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// 指定した列挙型情報の表示文字列を保持する ComboBoxEditItem コレクションを取得する
        /// </summary>
        /// <param name="oType">列挙型のタイプ</param>
        /// <returns>表示文字列のリスト</returns>
        public static List<ComboBoxEditItem> CreateComboBoxEditItemsForEnum(Type oType)
        {
            return TELRIVIA.MLV5.DisplayStringAttribute.CreateComboBoxEditItemsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// 変換文字で指定される列挙型を取得する
        /// </summary>
        /// <param name="oType">列挙型のタイプ</param>
        /// <param name="sDisplayString">変換文字</param>
        /// <returns>変換文字に対応する列挙型の値。変換文字に一致する列挙型の値がない場合はnull</returns>
        public static object GetEnumValue(Type oType, string sDisplayString)
        {
            // Per the contract above, a display string that matches no enum value gives null, so
            // callers must check before casting.
            return TELRIVIA.MLV5.DisplayStringAttribute.GetEnumValue(m_oResource, oType, sDisplayString);
        }

        /// <summary>
        /// 指定した列挙型情報の表示文字列を取得する
        /// </summary>
        /// <param name="oType">列挙型のタイプ</param>
        /// <param name="oValue">列挙型の値</param>
        /// <returns>列挙型の表示文字列。変換文字に一致する値がない場合は空文字列</returns>
        public static string GetEnumDisplayString(Type oType, object oValue)
        {
            // Per the contract above, a value with no matching display string gives an empty
            // string, not null.
            return TELRIVIA.MLV5.DisplayStringAttribute.GetEnumDisplayString(m_oResource, oType, oValue);
        }
    }
}
