/*
 * Multi-binding converter that compares each bound bool with an expected value read from the
 * parameter. It returns false only when every bound value is a bool equal to its expected value,
 * and true otherwise. Expected values default to true, so with no parameter the result is the
 * negated AND of all inputs.
 */
using System.Globalization;
using System.Windows.Data;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Converters
{
    /// <summary>
    /// マルチバインドで複数のBool型パラメータを処理して、Bool型で返す。
    /// パラメータに読み込んだBoolリストと渡されたBoolリストを比較して、
    /// それぞれをANDでつないだものの反対の値を返す。
    /// </summary>
    public class MultiBooleanToInverseBoolean : IMultiValueConverter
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
            // Null or empty input counts as no match and gives true.
            if (values == null) return true;
            if (values.Count() < 1) return true;

            bool[] oInputs = new bool[values.Count()];
            // Every position expects true until the parameter says otherwise.
            for (int iCount = 0; iCount < oInputs.Count(); iCount++) oInputs[iCount] = true;

            #region Paramater解析
            if (parameter != null && parameter is string && !string.IsNullOrEmpty(parameter as string))
            {
                string sParam = (parameter as string).Replace(" ", "");
                sParam.ToLower();

                // Example: the parameter "true; false" becomes "true;false" once spaces are
                // removed and splits into two expected values.
                string[] oParams = sParam.Split(';');
                for (int iCount = 0; iCount < oParams.Count(); iCount++)
                {
                    bool bParam = true;
                    // An entry that bool.TryParse rejects, such as the empty one after a trailing
                    // semicolon, leaves the expected value true; TryParse ignores letter case.
                    if (oParams[iCount] == null || !bool.TryParse(oParams[iCount], out bParam)) bParam = true;

                    // Entries beyond the number of bound values are ignored, and bound values with
                    // no entry keep expecting true.
                    if (oInputs.Count() <= iCount) break;
                    else oInputs[iCount] = bParam;
                }
            }
            #endregion

            #region 値に配置された値を比較
            for (int iCount = 0; iCount < oInputs.Count(); iCount++)
            {
                // Example: the values {true, false} with the parameter "true;false" match at both
                // positions and give false. With the parameter "true", the second position expects
                // true, does not match, and gives true.
                if (!(values[iCount] is bool)) return true;
                else if ((bool)values[iCount] != oInputs[iCount]) return true;
            }
            #endregion

            return false;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
