/*
 * Turns a bound input field into the localized section label shown in the sort condition grid:
 * header, row, or print-number row. The text comes from the sort Manager's resource lookup, using
 * keys held in the nested Const class. A value that is not an Input, or any exception during
 * lookup, yields an empty string, and the exception is passed to the Manager's handler.
 */
using System;
using System.Text;
using System.Windows.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.MLSort;
using TELRIVIA.MLV5.MLSort.Sort;

namespace TELRIVIA.MLV5.MLSort.Sort.Converters
{
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;
    /// <summary>
    /// 検索条件の行と区分の文言ひ変換を行う。
    /// </summary>
    public class SortItemSectionTextConverter : IValueConverter
    {
        /// <summary>Manager</summary>
        private Manager MyManager
        {
            // The getter reads Manager.Sort on every access, so each conversion uses the instance
            // current at that moment rather than one captured when the converter was created.
            get { return MLSort.Manager.Sort; }
        }

        #region IValueConverter メンバ

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Stays empty when the value is not an Input or the lookup throws, so the binding
            // shows blank text.
            string rstr = string.Empty;

            try
            {
                // 現フィールド設定
                if (value is Input)
                {
                    Input input = value as Input;

                    // 当該Inputは行情報か？
                    if (input.IsRow)
                    {
                        // 当該入力欄が印字数量欄か？
                        if (input.IsPrintNumber)
                        {
                            rstr = MyManager.GetString(Const.ResourceKeys.Section.PrintNumber);
                        }
                        // それ以外
                        else
                        {
                            rstr = MyManager.GetString(Const.ResourceKeys.Section.Row);
                        }
                    }
                    else
                    {
                        rstr = MyManager.GetString(Const.ResourceKeys.Section.Header);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is handed to the Manager rather than propagating into the binding
                // engine, and the empty string is still returned.
                MyManager.HandleException(ex, false);
            }

            return rstr;
        }

        /// <summary>
        /// 未使用。
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Returns null instead of throwing, so a two-way binding would write null back rather
            // than fail.
            return null;
        }

        #endregion

        /// <summary>
        /// 定数 
        /// </summary>
        private class Const
        {
            /// <summary>リソースキー</summary>
            public struct ResourceKeys
            {
                /// <summary>区分</summary>
                public struct Section
                {
                    /// <summary>ヘッダ</summary>
                    public const string Header = "Section.Header";
                    /// <summary>行</summary>
                    public const string Row = "Section.Row";
                    /// <summary>印字数量</summary>
                    public const string PrintNumber = "Section.PrintNumber";
                }
            }
        }
    }
}
