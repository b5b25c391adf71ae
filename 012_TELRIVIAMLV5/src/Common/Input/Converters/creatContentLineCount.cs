/*
 * Builds a preview-row label from two bindings: values[0] holds a maximum row count and values[1]
 * an "all rows" flag. Both are parsed from their ToString text. The format placeholder gets "n"
 * when the flag is true and the count otherwise. Missing, null or unparsable inputs return
 * DependencyProperty.UnsetValue, so WPF uses the binding's fallback.
 */
using System;

using System.Windows;
using System.Windows.Data;
using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.Common.Input.Converters
{
    public class creatContentLineCount : IMultiValueConverter
    {
        private class Const
        {
            public struct ResourceKeys
            {
                public struct ExternalFileSetting
                {
                    public const string PreviewRow = "ExternalFileSetting.PreviewRow.Content";
                }
            }
        }

        private ManagerBase MyManager
        {
            get { return Manager.Input; }
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            /* 行数文字列
             */

            if (null == values ||
                0 == values.Length ||
                2 > values.Length ||
                null == values[0] ||
                null == values[1])
            {
                // The length-zero test is already covered by the length-below-two test. Extra
                // array entries beyond the first two are ignored.
                return DependencyProperty.UnsetValue;
            }

            bool bIsAll = false;
            // Going through ToString accepts either a bool or text like "True". The flag is
            // checked before the count, yet the count must parse even when the flag is true.
            if (false == Boolean.TryParse(values[1].ToString(), out bIsAll))
            {
                return DependencyProperty.UnsetValue;
            }

            Int32 nMaxRowCount = 0;
            if (false == Int32.TryParse(values[0].ToString(), out nMaxRowCount))
            {
                return DependencyProperty.UnsetValue;
            }

            /* ****************************************
             * フォーマット
             * ****************************************/

            string sMaxRow = string.Empty;

            // Example: values {100, false} give placeholder "100", while {100, true} give "n".
            if (true == bIsAll)
            {
                sMaxRow = "n";
            }
            else
            {
                sMaxRow = nMaxRowCount.ToString();
            }

            // The resource string serves as the format, with sMaxRow as argument {0}.
            return string.Format(MyManager.GetBaseString(Const.ResourceKeys.ExternalFileSetting.PreviewRow), sMaxRow);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
