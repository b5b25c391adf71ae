/*
 * Two one-way WPF converters turn a bound value into a display string fetched from the input
 * manager by resource key. createContentReference puts an EnumVariableReference's display string
 * into a format resource. creatContentIsRow picks one of two resource strings for a boolean. Both
 * return an empty string for any other value and throw on ConvertBack.
 */
using System;

using System.Windows;
using System.Windows.Data;

using TELRIVIA.MLV5.Common;
using DevExpress.Xpf.Grid;

using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.Variable;

namespace TELRIVIA.MLV5.Common.Input.Converters
{
    class createContentReference : IValueConverter
    {
        private class Const
        {
            public struct ResourceKeys
            {
                public struct VariableReference
                {
                    /// <summary>
                    /// This resource is used as a composite format, with the enum's display string
                    /// passed as argument {0}.
                    /// </summary>
                    public const string FormatString = "InputOject.VariableReference";
                }
            }
        }

        /// <summary>
        /// Resolved on each access, so strings come from whatever Manager.Input holds at conversion
        /// time.
        /// </summary>
        ManagerBase MyManager => Manager.Input;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string data = string.Empty;

            // Null and non-enum values skip this block and produce the empty string, not
            // DependencyProperty.UnsetValue.
            if (value is EnumVariableReference)
            {
                EnumVariableReference variable =
                    (EnumVariableReference)value;

                data = string.Format(MyManager.GetBaseString(Const.ResourceKeys.VariableReference.FormatString),
                    DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableReference), variable));
            }

            return data;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class creatContentIsRow : IValueConverter
    {
        private class Const
        {
            public struct ResourceKeys
            {
                public struct IsRow
                {
                    public const string Header = "InputOject.IsRow.Header";
                    public const string Row = "InputOject.IsRow.Row";
                }
            }
        }

        ManagerBase MyManager => Manager.Input;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string data = "";

            if (value != null)
            {
                // This is an exact type check, so only a boxed bool matches. A string such as
                // "True" falls through and yields an empty string.
                if (typeof(bool) == value.GetType())
                {
                    // false maps to the Header resource and true to the Row resource.
                    if (false == (bool)value)
                    {
                        data = MyManager.GetBaseString(Const.ResourceKeys.IsRow.Header);
                    }
                    else
                    {
                        data = MyManager.GetBaseString(Const.ResourceKeys.IsRow.Row);
                    }
                }
            }
            return data;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
