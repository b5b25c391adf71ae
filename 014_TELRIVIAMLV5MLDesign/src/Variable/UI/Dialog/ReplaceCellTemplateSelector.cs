/*
 * Picks the editor template for each edit-grid cell by the cell's column name and looks the
 * template up by resource key from the cell's container. The number column gets a right-aligned
 * read-only editor, the before and after character columns get a text editor, and the direction
 * column gets a combo box. Any other column gets a left-aligned read-only editor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Linq.Expressions;
using DevExpress;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Ribbon;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog
{
    public class ReplaceCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData oDGCD = item as EditGridCellData;
            FrameworkElement oFE = container as FrameworkElement;
            // A template is chosen only when both the item and the container are of these types,
            // and TryFindResource yields null for a missing key.
            if (oDGCD != null && oFE != null)
            {
                // Matching is by column Name, so a renamed column falls through to the read-only
                // fallback.
                if (oDGCD.Column.Name == "colNumber")
                {
                    return oFE.TryFindResource("ReadOnlyTextEditRight") as DataTemplate;
                }
                else if (oDGCD.Column.Name == "colBeforeChar")
                {
                  return oFE.TryFindResource("TextEdit") as DataTemplate;
                }
                else if (oDGCD.Column.Name == "colAfterChar")
                {
                   return oFE.TryFindResource("TextEdit") as DataTemplate;
                }
                else if (oDGCD.Column.Name == "colDirection")
                {
                   return oFE.TryFindResource("ComboBoxEdit") as DataTemplate;
                }
                else
                {
                    return oFE.TryFindResource("ReadOnlyTextEditLeft") as DataTemplate;
                }
            }
            return null;
        }
    }
}
