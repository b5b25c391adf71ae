/*
 * Base class for converters that map enum values to strings and back, where each subclass supplies
 * the mapping through GetString and GetValue. Convert and ConvertBack only screen the binding
 * input, returning UnsetValue for anything unusable, and then pass the enum Type from the
 * converter parameter to the subclass. The parameter therefore has to be the enum's Type in both
 * directions.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Common.Converters
{
    /// <summary>
    /// enum 用
    /// </summary>
    public abstract class EnumToStringConverter : IValueConverter
    {
        /// <summary>
        /// 指定したEnum型の値から裏付けとなる文字列を取得します.
        /// </summary>
        /// <param name="oType">Enum型のType.</param>
        /// <param name="oValue">Enum型の値.</param>
        /// <returns>裏付けとなる文字列.</returns>
        public abstract string GetString(Type oType, object oValue);

        /// <summary>
        /// 指定したEnm型と文字列に対応する値を取得します.
        /// </summary>
        /// <param name="oType">Enum型のType.</param>
        /// <param name="sValue">文字列.</param>
        /// <returns>Enm型の値.</returns>
        public abstract object GetValue(Type oType, string sValue);

        /// <summary>
        /// 指定の値を対応する文字列に変換します.
        /// </summary>
        /// <param name="value">指定の値.</param>
        /// <param name="targetType">処理結果としてターゲットプロパティに渡ってほしいと期待する Type.</param>
        /// <param name="parameter">この処理で指定された値.</param>
        /// <param name="culture">変換処理に渡されるカルチャ情報.</param>
        /// <returns>変換結果.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // 無効な値が渡されたら変換しない. 
            if (value == null)
            {
                // A null source value gives UnsetValue, so the target keeps its fallback.
                return DependencyProperty.UnsetValue;
            }

            // 変換対象がenum型かチェック.
            if (!(parameter is Type))
            {
                return DependencyProperty.UnsetValue;
            }

            // The value's own runtime type must be an enum that declares the value, so combined
            // flag values that are not declared members are rejected before GetString runs.
            if (!value.GetType().IsEnum)
            {
                return DependencyProperty.UnsetValue;
            }

            // Enum型に定義されているかチェック.
            if (!Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }

            // GetString receives the parameter's Type, not the value's type, and the two are not
            // compared.
            var type = (Type)parameter;

            // Whatever GetString returns, including null, goes straight to the binding target.
            return GetString(type, value);
        }

        /// <summary>
        /// 指定の文字列を対応する値に変換します.
        /// </summary>
        /// <param name="value">指定の文字列.</param>
        /// <param name="targetType">処理結果としてターゲットプロパティに渡ってほしいと期待する Type.</param>
        /// <param name="parameter">この処理で指定された値.</param>
        /// <param name="culture">変換処理に渡されるカルチャ情報.</param>
        /// <returns>変換結果.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // 無効な値が渡されたら変換しない.
            if (!(value is string))
            {
                return DependencyProperty.UnsetValue;
            }

            // 変換対象がEnum型かチェック.
            if (!(parameter is Type))
            {
                return DependencyProperty.UnsetValue;
            }

            var type = (Type)parameter;

            // Unlike Convert, this checks that the parameter type itself is an enum, because there
            // is no enum value here to inspect.
            if (!type.IsEnum)
            {
                return DependencyProperty.UnsetValue;
            }

            // Any string passes, including an empty one; GetValue decides whether it names a
            // member, and its result is returned unchanged.
            var strValue = (string)value;
            return GetValue(type, strValue);
        }
    }
}
