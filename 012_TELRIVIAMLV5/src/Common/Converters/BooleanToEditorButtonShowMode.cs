/*
 * Maps a bool binding value to a DevExpress EditorButtonShowMode: true gives the mode named by the
 * converter parameter, and false always gives ShowOnlyInEditor. Conversion runs one way only,
 * because ConvertBack throws, so a binding that writes back to its source cannot use this class.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.Common.Converters
{
    /// <summary>
    /// DXGridView ShowMode設定用 Boolean値とEditorButtonShowModeの変換を行います。
    /// </summary>
    public class BooleanToEditorButtonShowMode : IValueConverter
    {
        /// <summary>
        /// Change BooleanToEditorButtonShowMode
        /// </summary>
        /// <param name="value">BooleanValue</param>
        /// <param name="targetType">Not Use</param>
        /// <param name="parameter">Default Value:ShowAlways</param>
        /// <param name="culture">Not Use</param>
        /// <returns>EditorButtonShowMode</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ShowAlways is kept when the parameter is missing, not a string, empty, or names none
            // of the three modes.
            EditorButtonShowMode eType = EditorButtonShowMode.ShowAlways;
            if (parameter is string && !string.IsNullOrEmpty(parameter as string))
            {
                // Each comparison ignores case against the mode's enum name, so
                // "showforfocusedcell" selects ShowForFocusedCell.
                if (string.Compare(parameter as string, EditorButtonShowMode.ShowAlways.ToString(), true) == 0) eType = EditorButtonShowMode.ShowAlways;
                else if (string.Compare(parameter as string, EditorButtonShowMode.ShowForFocusedCell.ToString(), true) == 0) eType = EditorButtonShowMode.ShowForFocusedCell;
                else if (string.Compare(parameter as string, EditorButtonShowMode.ShowForFocusedRow.ToString(), true) == 0) eType = EditorButtonShowMode.ShowForFocusedRow;
            }

            // The parameter is read before the value is checked, but a non-bool value, including
            // null, still yields UnsetValue, so the binding uses its fallback.
            if (!(value is bool)) return DependencyProperty.UnsetValue;
            if ((bool)value == true) return eType;
            // False ignores the parameter entirely.
            return EditorButtonShowMode.ShowOnlyInEditor;
        }

        /// <summary>
        /// Not Use
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
