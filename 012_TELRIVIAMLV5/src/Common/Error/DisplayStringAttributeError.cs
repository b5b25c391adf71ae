/*
 * Looks up display strings for the error enums through DisplayStringAttribute, reading them from
 * one resource dictionary that is loaded once into a static FrameworkElement. LoadResource must
 * succeed first; until then, or after a failed load, each lookup passes null as the resource
 * holder.
 */
using System;
using System.Windows;
using TELRIVIA.MLV5.Controls;
using DevExpress.Xpf.Editors;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Error
{
    /// <summary>
    /// エラー関連の列挙の文字列属性を扱うクラスです。
    /// </summary>
    public class DisplayStringAttributeError
    {
        //----------------------------------------
        // フィールド定義
        //----------------------------------------
        #region フィールド定義

        /// <summary>
        /// 文字列属性を読み込むリソースです。
        /// </summary>
        private static FrameworkElement m_oResource;

        #endregion

        //----------------------------------------
        // メソッド定義
        //----------------------------------------
        #region メソッド定義

        /// <summary>
        /// 文字列属性リソースを読み込む
        /// </summary>
        public static void LoadResource()
        {
            // The dictionary is loaded only once, so later calls do nothing while a holder exists.
            if (null == m_oResource)
            {
                // The holder is assigned before loading; on failure the catch resets it to null,
                // so the next LoadResource call tries again.
                m_oResource = new FrameworkElement();

                try
                {
                    ResourceDictionary oResource = new ResourceDictionary();
                    // Setting Source loads the XAML dictionary at once, so a missing or invalid
                    // resource throws here and is caught below.
                    oResource.Source = new Uri(Const.ItemsSource.Path);

                    // The dictionary lives in the element's Resources, and that element is what
                    // the lookup methods below hand to DisplayStringAttribute.
                    m_oResource.Resources = oResource;
                }
                catch
                {
                    m_oResource = null;
                }
            }
        }

        /// <summary>
        /// 指定された列挙型の各コードに対応する文字列のリストを作成する。
        /// </summary>
        /// <param name="oType">エラー列挙型。</param>
        /// <returns>列挙型表示文字列</returns>
        public static List<string> CreateStringsForEnum(Type oType)
        {
            // Each lookup passes the shared holder as it stands at call time.
            return DisplayStringAttribute.CreateStringsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// 指定された列挙型の各コードに対応するコンボボックス要素のリストを作成する。
        /// </summary>
        /// <param name="oType">エラー列挙型。</param>
        /// <returns>エラー列挙型のコンボボックスエディットアイテム</returns>
        public static List<ComboBoxEditItem> CreateComboBoxEditItemsForEnum(Type oType)
        {
            return DisplayStringAttribute.CreateComboBoxEditItemsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// 表示文字列に対応する列挙型オブジェクトを返す。
        /// </summary>
        /// <param name="oType">エラー列挙型。</param>
        /// <param name="sDisplayString">表示文字列</param>
        /// <returns>表示文字列に対応するエラー列挙型</returns>
        public static object GetEnumValue(Type oType, string sDisplayString)
        {
            return DisplayStringAttribute.GetEnumValue(m_oResource, oType, sDisplayString);
        }

        /// <summary>
        /// 指定された列挙型インスタンスにより表現されるコードに対応する文字列を取得します。
        /// </summary>
        /// <param name="oType">エラー列挙型。</param>
        /// <param name="oValue">エラー列挙型の値。</param>
        /// <returns>指定された値に対応する文字列</returns>
        public static string GetEnumDisplayString(Type oType, object oValue)
        {
            return DisplayStringAttribute.GetEnumDisplayString(m_oResource, oType, oValue);
        }

        #endregion

        #region 非公開クラス

        /// <summary>
        /// 定数定義
        /// </summary>
        private class Const
        {
            //----------------------------------------
            // プロパティ定義
            //----------------------------------------
            #region プロパティ定義

            /// <summary>
            /// パス
            /// </summary>
            internal class ItemsSource
            {
                /// <summary>
                /// This pack URI names a XAML resource built into the MLCommon assembly; loading
                /// fails if that assembly or resource cannot be found.
                /// </summary>
                internal const string Path = "pack://application:,,,/MLCommon;component/Common/Error/DisplayStringAttributeError.xaml";
            }

            #endregion
        }

        #endregion
    }
}
