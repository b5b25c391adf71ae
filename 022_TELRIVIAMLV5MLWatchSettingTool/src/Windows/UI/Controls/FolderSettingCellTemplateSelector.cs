/*
 * Chooses the editor template for each cell of a DevExpress grid of FolderInfo rows, first by the
 * column's Name and, for the two detail columns, by the row's file setting type and destination
 * settings. Each template is looked up by resource key through TryFindResource on the cell's
 * container, so every key must be reachable from that element; a missing key yields null instead
 * of throwing.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.MLWatchLibrary.Application;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls
{
    internal class FolderSettingCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(item is EditGridCellData cellData && container is FrameworkElement frameworkElement)
            {
                // The as cast leaves folderInfo null when the row is not a FolderInfo; only the
                // two detail columns check for this and fall back to SimpleEditor.
                var folderInfo = cellData.RowData.Row as FolderInfo;

                // Columns are matched by their Name string, so renaming a column in XAML without
                // changing it here sends that column to the SimpleEditor default at the end.
                if(cellData.Column.Name == "colNumber")
                { return frameworkElement.TryFindResource("NumberLabel") as DataTemplate; }

                if(cellData.Column.Name == "colFolderPath")
                { return frameworkElement.TryFindResource("FolderPathEdit") as DataTemplate; }

                if(cellData.Column.Name == "colDataFileName")
                { return frameworkElement.TryFindResource("DataFileNameEdit") as DataTemplate; }

                if(cellData.Column.Name == "colMLFileSettingType")
                { return frameworkElement.TryFindResource("MLFileSettingTypeEdit") as DataTemplate; }

                // If MLFileSettingType is neither Fixed nor Data, this block returns nothing and
                // control falls through the remaining name checks, none of which match, to
                // SimpleEditor at the end.
                if(cellData.Column.Name == "colMLFileSettingDetail")
                {
                    if(folderInfo is null)
                    { return frameworkElement.TryFindResource("SimpleEditor") as DataTemplate; }

                    if(folderInfo.MLFileSettingType == EnumMLFileSettingType.Fixed)
                    { return frameworkElement.TryFindResource("FixedMLFilePathEdit") as DataTemplate; }

                    if(folderInfo.MLFileSettingType == EnumMLFileSettingType.Data)
                    { return frameworkElement.TryFindResource("DataMLFilePathEdit") as DataTemplate; }
                }

                if(cellData.Column.Name == "colPrintConfiguration")
                { return frameworkElement.TryFindResource("PrintConfigurationEdit") as DataTemplate; }

                if(cellData.Column.Name == "colDestinationSettings")
                { return frameworkElement.TryFindResource("DestinationEdit") as DataTemplate; }

                if(cellData.Column.Name == "colDestinationDetail")
                {
                    if(folderInfo is null)
                    { return frameworkElement.TryFindResource("SimpleEditor") as DataTemplate; }

                    // A row without destination settings cannot be sorted by destination type, so
                    // it gets the plain editor.
                    if(folderInfo.DestinationSettings is null)
                    { return frameworkElement.TryFindResource("SimpleEditor") as DataTemplate; }

                    // A Data destination also depends on the file setting type. Data reuses
                    // the same template as the Data case of the file column.
                    if(folderInfo.DestinationSettings.Type == EnumDestinationType.Data)
                    {
                        // With a Data destination, a Fixed file setting uses DataDestinationEdit.
                        if(folderInfo.MLFileSettingType == EnumMLFileSettingType.Fixed)
                        { return frameworkElement.TryFindResource("DataDestinationEdit") as DataTemplate; }

                        if(folderInfo.MLFileSettingType == EnumMLFileSettingType.Data)
                        { return frameworkElement.TryFindResource("DataMLFilePathEdit") as DataTemplate; }

                        return frameworkElement.TryFindResource("SimpleEditor") as DataTemplate;
                    }
                    else if(folderInfo.DestinationSettings.Type == EnumDestinationType.CloudPrinter)
                    { return frameworkElement.TryFindResource("MLFileDestinationEditForCloudPrinter") as DataTemplate; }

                    // Every destination type other than Data and CloudPrinter gets this editor.
                    return frameworkElement.TryFindResource("MLFileDestinationEdit") as DataTemplate;
                }

                // This is the default for every column not named above.
                return frameworkElement.TryFindResource("SimpleEditor") as DataTemplate;
            }

            // Callers get null for any item that is not grid cell data or any container that is
            // not a FrameworkElement.
            return null;
        }
    }
}
