/*
 * Multi-binding converter that checks each bound bool against an expected value from the
 * parameter. It yields Visible only when every bound value is a bool equal to its expected value,
 * and Collapsed otherwise. It parses and matches the same way as MultiBooleanToInverseBoolean, so
 * with no parameter the element shows only when all inputs are true.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Converters
{
    /// <summary>
    /// マルチバインドで複数のBool型パラメータを処理して、Visibility型で返す。
    /// パラメータに読み込んだBoolリストと渡されたBoolリストを比較して、
    /// </summary>
    public class MultiBooleanToVisibility : IMultiValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values">boolean array</param>
        /// <param name="targetType">不使用</param>
        /// <param name="parameter">コンバートパラメータ文字列。Boolean値と@"\s;"区切りで記載する。</param>
        /// <param name="culture">不使用</param>
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            // No bound values means Collapsed.
            if (values == null) return Visibility.Collapsed;
            if (values.Count() < 1) return Visibility.Collapsed;

            bool[] oInputs = new bool[values.Count()];
            // Each position expects true until a parameter entry overrides it.
            for (int iCount = 0; iCount < oInputs.Count(); iCount++) oInputs[iCount] = true;

            #region Paramater解析
            if (parameter != null && parameter is string && !string.IsNullOrEmpty(parameter as string))
            {
                // Spaces are removed and the entries are split on semicolons, so "false ; true"
                // becomes the two expected values false and true.
                string sParam = (parameter as string).Replace(" ", "");
                sParam.ToLower();

                string[] oParams = sParam.Split(';');
                for (int iCount = 0; iCount < oParams.Count(); iCount++)
                {
                    bool bParam = true;
                    // Entries that TryParse cannot read, including empty ones, keep the expected
                    // value true.
                    if (oParams[iCount] == null || !bool.TryParse(oParams[iCount], out bParam)) bParam = true;

                    // Extra entries are dropped, and bound values with no entry keep expecting
                    // true.
                    if (oInputs.Count() <= iCount) break;
                    else oInputs[iCount] = bParam;
                }
            }
            #endregion

            #region 値に配置された値を比較
            for (int iCount = 0; iCount < oInputs.Count(); iCount++)
            {
                // A null or non-bool value at any position hides the element even if the rest
                // match. Example: the values {false, true} with the parameter "false" compare
                // false with false and true with the default true, and give Visible.
                if (!(values[iCount] is bool)) return Visibility.Collapsed;
                else if ((bool)values[iCount] != oInputs[iCount]) return Visibility.Collapsed;
            }
            #endregion

            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
