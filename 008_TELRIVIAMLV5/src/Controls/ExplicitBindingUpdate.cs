/*
 * Helpers for writing a bound value back to its source only when it differs from what the source
 * holds. CreateSourceValueBinding clones an existing binding into a OneTime binding, which
 * ListBoxEditBase attaches to its SourceValue property and re-reads on demand. CanUpdate then
 * compares that snapshot with the control's own value.
 */
using System.Windows.Data;

namespace TELRIVIA.MLV5.Controls
{
    /* -------------------------------------------------------------- */
    public static class ExplicitBindingUpdate
    {
        /// <summary>
        /// A WPF Binding may have only one of Source, RelativeSource and ElementName set, so only
        /// the ones present on the original are copied. With none set, the clone resolves against
        /// the DataContext of the element it is attached to.
        /// </summary>
        public static Binding CreateSourceValueBinding(BindingExpression oTargetBindingExpression)
        {
            Binding b = new Binding();

            /* -------------------------------------------------- */
            // Source
            if (oTargetBindingExpression.ParentBinding.Source != null)
            {
                b.Source = oTargetBindingExpression.ParentBinding.Source;
            }

            /* -------------------------------------------------- */
            // RelativeSource
            if (oTargetBindingExpression.ParentBinding.RelativeSource != null)
            {
                b.RelativeSource = oTargetBindingExpression.ParentBinding.RelativeSource;
            }

            /* -------------------------------------------------- */
            // ElementName
            if (!string.IsNullOrEmpty(oTargetBindingExpression.ParentBinding.ElementName))
            {
                b.ElementName = oTargetBindingExpression.ParentBinding.ElementName;
            }

            /* -------------------------------------------------- */
            // Path
            b.Path = oTargetBindingExpression.ParentBinding.Path;

            /* -------------------------------------------------- */
            // Mode
            b.Mode = BindingMode.OneTime;

            /* -------------------------------------------------- */
            // Converter
            b.Converter = oTargetBindingExpression.ParentBinding.Converter;
            // Culture and parameter are copied together with the converter so the snapshot is in
            // the same converted form as the control's value.
            b.ConverterCulture = oTargetBindingExpression.ParentBinding.ConverterCulture;
            b.ConverterParameter = oTargetBindingExpression.ParentBinding.ConverterParameter;

            return b;
        }
        /* -------------------------------------------------- */
        public static bool CanUpdate<T>(T oTargetValue, T oSourceValue)
        {
            /* -------------------------------------------------- */
            // null
            /* -------------------------------------------------- */
            if (oTargetValue == null) 
            {
                // Both null means nothing to update, while exactly one null counts as a change:
                // target null with source "A" gives true.
                if (oSourceValue != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (oSourceValue == null)
                {
                    return true;
                }
            }
            /* -------------------------------------------------- */
            // 一致
            /* -------------------------------------------------- */
            if (oTargetValue.Equals(oSourceValue) == true) 
            {
                // Otherwise the target's Equals decides: "A" against "A" returns false, and "A"
                // against "B" returns true.
                return false;
            }
            /* -------------------------------------------------- */
            // Update
            /* -------------------------------------------------- */
            else 
            {
                return true;
            }
        }
    }
}
