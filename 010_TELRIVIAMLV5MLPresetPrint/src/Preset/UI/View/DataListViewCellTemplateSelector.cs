/*
 * Picks the editor template for each grid cell from its column name, looking up keyed DataTemplate
 * resources through the cell's container element. Most columns map straight to one fixed key. The
 * print-quantity column depends on the row's record: the code switches the manager's current ML
 * file to the record's file, asks the input manager for the print-number item, and picks a
 * template from that item's display flags. It then restores the previous current file.
 */
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Preset.Data;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLPresetPrint.Preset.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPresetPrint.Manager;
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;

    public class DataListViewCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The grid calls this for each cell. TryFindResource returns null when the key is not
        /// found, and the cast gives null when the resource is not a DataTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject? container)
        {
            // A template is chosen only when the item is an EditGridCellData and the container is
            // a FrameworkElement; otherwise the method returns null.
            EditGridCellData? x = item as EditGridCellData;
            FrameworkElement? element = container as FrameworkElement;
            if (x != null && element != null)
            {
                //No
                if (x.Column != null && x.Column.Name == "colRowNumber")
                {
                    //文字列
                    return element.TryFindResource("NumberTextEdit") as DataTemplate;
                }
                //LayoutFileName
                else if (x.Column.Name == "colLayoutFileName"
                        || x.Column.Name == "colSortFileName"
                        || x.Column.Name == "colCutQuantity")
                {
                    //文字列
                    return element.TryFindResource("SimpleTextEdit") as DataTemplate;
                }
                else if (x.Column.Name == "colCallKey"
                        || x.Column.Name == "colSearchKey")
                {
                    return element.TryFindResource("SearchViewEdit") as DataTemplate;
                }
                //PrintQuantity
                else if (x.Column.Name == "colPrintQuantity")
                {
                    // Rows that are not a ReserveRecord have no ML file path to consult, so they
                    // get the plain text editor.
                    ReserveRecord? baseData = x.RowData.Row as ReserveRecord;
                    if (baseData == null)
                    {
                        return element.TryFindResource("SimpleTextEdit") as DataTemplate;
                    }
                    //カレントのファイルパスを保存。
                    string currentFilePath = Manager.File.FilePath;
                    // The finally block restores the saved file path on every return and on
                    // exceptions, so choosing a template does not leave the shared manager pointed
                    // at this row's file.
                    try
                    {
                        //カレントを設定。
                        Manager.File.ChangeCurrentMLFile(baseData.MLFilePath);

                        Input? resinput;
                        //印字数項目を取得
                        Manager.Input.GetPrintNumberItem(out resinput);
                        // When the file has no print-number item, the cell falls back to plain
                        // text.
                        if (resinput == null)
                        {
                            //通常
                            return element.TryFindResource("SimpleTextEdit") as DataTemplate;
                        }
                        //カレンダー
                        if (resinput.IsShownCalendar(true))
                        {
                            //カレンダー
                            return element.TryFindResource("CalendarEdit") as DataTemplate;
                        }
                        //リストグラフィック
                        if (resinput.IsShownGraphicList(true))
                        {
                            //リストグラフィック
                            return element.TryFindResource("GraphicListEdit") as DataTemplate;
                        }
                        //リストテーブル
                        if (resinput.IsShownTableList(true))
                        {
                            //リストテーブル
                            return element.TryFindResource("TableListEdit") as DataTemplate;
                        }
                        // The checks run in a fixed order. A calendar wins over a graphic list,
                        // which wins over a table list, and a date-time mask comes last. For
                        // example, an item that reports both a calendar and a table list gets
                        // CalendarEdit.
                        if (resinput.IsInputDateTime)
                        {
                            //マスク
                            return element.TryFindResource("MaskedTextEdit") as DataTemplate;
                        }
                        //通常
                        return element.TryFindResource("SimpleTextEdit") as DataTemplate;
                    }
                    finally
                    {
                        //カレントファイルを戻す。
                        Manager.File.ChangeCurrentMLFile(currentFilePath);
                    }
                }
                else
                {
                    //文字列
                    return element.TryFindResource("SimpleTextEdit") as DataTemplate;
                }
            }
            else
            {
                return null;
            }
        }
    }
}
