using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 列挙型メンバーの表示文字列を指定する属性
    /// </summary>
    /// <remarks>
    /// ResourceKey が指定されていればリソースのその文字列を、無ければ Value をそのまま表示文字列とする。
    /// DisplayStringAttributeApp などが自分のリソース辞書を保持する FrameworkElement を渡して呼ぶ。
    /// </remarks>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class DisplayStringAttribute : Attribute
    {
        #region プロパティ

        /// <summary>
        /// 表示文字列（ResourceKey が無いときに使う）
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 表示文字列のリソースキー
        /// </summary>
        public string ResourceKey { get; set; }

        #endregion

        #region コンストラクタ

        public DisplayStringAttribute()
        {
        }

        public DisplayStringAttribute(string sValue)
        {
            this.Value = sValue;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 列挙型の表示文字列の一覧を宣言順に返す（DisplayStringAttribute を持つメンバーのみ）
        /// </summary>
        public static List<string> CreateStringsForEnum(FrameworkElement oResource, Type oType)
        {
            List<string> arrString = new List<string>();
            if (oType != null && oType.IsEnum)
            {
                // The public static fields are the enum members; the instance field that holds the
                // value is excluded.
                foreach (FieldInfo oFieldInfo in oType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    DisplayStringAttribute oAttribute = GetAttribute(oFieldInfo);
                    // Members without the attribute are skipped, so a position in the result need
                    // not match the member's position in the enum.
                    if (oAttribute != null)
                    {
                        arrString.Add(oAttribute.GetDisplayString(oResource));
                    }
                }
            }
            return arrString;
        }

        /// <summary>
        /// 列挙型の表示文字列のコンボボックス項目一覧を返す（Tag に値、Content に表示文字列）
        /// </summary>
        public static List<ComboBoxEditItem> CreateComboBoxEditItemsForEnum(FrameworkElement oResource, Type oType)
        {
            List<ComboBoxEditItem> arrItem = new List<ComboBoxEditItem>();
            if (oType != null && oType.IsEnum)
            {
                foreach (FieldInfo oFieldInfo in oType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    DisplayStringAttribute oAttribute = GetAttribute(oFieldInfo);
                    if (oAttribute != null)
                    {
                        // Tag holds the boxed enum value itself, so a selected item maps back to
                        // its value without looking up the display string.
                        arrItem.Add(new ComboBoxEditItem
                        {
                            Tag = oFieldInfo.GetValue(null),
                            Content = oAttribute.GetDisplayString(oResource),
                        });
                    }
                }
            }
            return arrItem;
        }

        /// <summary>
        /// 表示文字列に対応する列挙型の値を返す（該当なしは null）
        /// </summary>
        public static object GetEnumValue(FrameworkElement oResource, Type oType, string sDisplayString)
        {
            if (oType != null && oType.IsEnum && sDisplayString != null)
            {
                foreach (FieldInfo oFieldInfo in oType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    DisplayStringAttribute oAttribute = GetAttribute(oFieldInfo);
                    // The first member whose display string matches wins, so duplicate display
                    // strings always resolve to the earliest such field. Resources are looked up
                    // again on every comparison.
                    if (oAttribute != null && oAttribute.GetDisplayString(oResource) == sDisplayString)
                    {
                        return oFieldInfo.GetValue(null);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 列挙型の値の表示文字列を返す（該当なし・属性なしは空文字列）
        /// </summary>
        public static string GetEnumDisplayString(FrameworkElement oResource, Type oType, object oValue)
        {
            if (oType != null && oType.IsEnum && oValue != null)
            {
                foreach (FieldInfo oFieldInfo in oType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    // oValue must be the boxed enum value. An integer with the same number does
                    // not match, because Equals also compares the type.
                    if (oValue.Equals(oFieldInfo.GetValue(null)))
                    {
                        DisplayStringAttribute oAttribute = GetAttribute(oFieldInfo);
                        // The loop stops at the first field whose value matches. For members that
                        // share a value, only that first field's attribute is used.
                        return oAttribute == null ? string.Empty : oAttribute.GetDisplayString(oResource);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// フィールドの DisplayStringAttribute を返す
        /// </summary>
        private static DisplayStringAttribute GetAttribute(FieldInfo oFieldInfo)
        {
            // Only an attribute placed on the field itself counts (inherit is false).
            return Attribute.GetCustomAttribute(oFieldInfo, typeof(DisplayStringAttribute), false) as DisplayStringAttribute;
        }

        /// <summary>
        /// この属性の表示文字列を返す
        /// </summary>
        /// <remarks>
        /// リソースは渡された要素から探し、無ければアプリケーションのリソースから探す。
        /// </remarks>
        private string GetDisplayString(FrameworkElement oResource)
        {
            // With no ResourceKey, Value is used, and a null Value becomes an empty string.
            if (string.IsNullOrEmpty(this.ResourceKey))
            {
                return this.Value ?? string.Empty;
            }
            object oString = null;
            // When an element is given, application resources are not searched separately here.
            // TryFindResource on the element walks up the tree and reaches them itself.
            if (oResource != null)
            {
                oString = oResource.TryFindResource(this.ResourceKey);
            }
            else if (Application.Current != null)
            {
                oString = Application.Current.TryFindResource(this.ResourceKey);
            }
            // A missing key, or a resource that is not a string, gives an empty string rather than
            // the key.
            return (oString as string) ?? string.Empty;
        }

        #endregion
    }
}
