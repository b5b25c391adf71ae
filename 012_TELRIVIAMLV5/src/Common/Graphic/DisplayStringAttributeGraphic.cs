using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Common.Graphic
{
    /// <summary>
    /// グラフィック関連の列挙型の表示文字列を扱うクラス
    /// </summary>
    public class DisplayStringAttributeGraphic
    {
        #region 変数

        /// <summary>
        /// Holds the loaded dictionary. It stays null until a load succeeds, and null is then
        /// passed as is to every DisplayStringAttribute helper below.
        /// </summary>
        private static FrameworkElement m_oResource = null;

        #endregion

        #region メソッド

        /// <summary>
        /// 表示文字列のリソースを読み込む（一度だけ。失敗時は次回に再試行）
        /// </summary>
        public static void LoadResource()
        {
            if (m_oResource == null)
            {
                // The holder is assigned before the load so that any exception resets it to null
                // below, and the next call tries again.
                m_oResource = new FrameworkElement();
                try
                {
                    ResourceDictionary oResourceDictionary = new ResourceDictionary();
                    oResourceDictionary.Source = new Uri(Const.ItemsSource.Path);
                    m_oResource.Resources = oResourceDictionary;
                }
                catch (Exception)
                {
                    // If the dictionary cannot be loaded, the field is left null so the load is
                    // retried later; until then the helpers receive null.
                    m_oResource = null;
                }
            }
        }

        /// <summary>
        /// 列挙型の表示文字列の一覧を返す
        /// </summary>
        public static List<string> CreateStringsForEnum(Type oType)
        {
            // If this is called before LoadResource succeeds, m_oResource is still null and is
            // passed on as is.
            return DisplayStringAttribute.CreateStringsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// 列挙型の表示文字列のコンボボックス項目一覧を返す
        /// </summary>
        public static List<ComboBoxEditItem> CreateComboBoxEditItemsForEnum(Type oType)
        {
            return DisplayStringAttribute.CreateComboBoxEditItemsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// 表示文字列に対応する列挙型の値を返す
        /// </summary>
        public static object GetEnumValue(Type oType, string sDisplayString)
        {
            return DisplayStringAttribute.GetEnumValue(m_oResource, oType, sDisplayString);
        }

        /// <summary>
        /// 列挙型の値の表示文字列を返す
        /// </summary>
        public static string GetEnumDisplayString(Type oType, object oValue)
        {
            return DisplayStringAttribute.GetEnumDisplayString(m_oResource, oType, oValue);
        }

        #endregion

        #region 定数クラス

        private class Const
        {
            internal class ItemsSource
            {
                /// <summary>
                /// This is a pack URI into the MLCommon assembly. A wrong path only shows up as the
                /// exception caught in LoadResource.
                /// </summary>
                internal const string Path = "pack://application:,,,/MLCommon;component/Common/Graphic/DisplayStringAttributeGraphic.xaml";
            }
        }

        #endregion
    }
}
