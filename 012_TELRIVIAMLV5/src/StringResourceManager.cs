/*
 * Loads display strings for every Common module in one call by invoking each module's loader in a
 * fixed sequence: StringResource.Load for some modules, DisplayStringAttribute*.LoadResource for
 * others, and both for several. UniqueList is a generic List that skips items already present and
 * prints its contents one item per line.
 */
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Error;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preview;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Sort;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Windows;
namespace TELRIVIA.MLV5
{
    public static class StringResourceManager
    {
        /// <summary>
        /// Langファイルからメッセージを読み込む
        /// </summary>
        public static void Load()
        { 
            // Where a module has both loaders (App, File, Preset, Preview, Windows), its
            // StringResource.Load call comes just before its DisplayStringAttribute loader;
            // CloudPrinter, Print and Transfer have only StringResource.Load here.
            Common.App.StringResource.Load();
            DisplayStringAttributeApp.LoadResource();
            DisplayStringAttributeCheckTable.LoadResource();
            Common.CloudPrinter.StringResource.Load();
            DisplayStringAttributeDesign.LoadResource();
            DisplayStringAttributeError.LoadResource();
            Common.File.StringResource.Load();
            DisplayStringAttributeFile.LoadResource();
            DisplayStringAttributeGraphic.LoadResource();
            DisplayStringAttributeInput.LoadResource();
            DisplayStringAttributeInputSetting.LoadResource();
            DisplayStringAttributeMLConvert.LoadResource();
            DisplayStringAttributeMLFileManager.LoadResource();
            Common.Preset.StringResource.Load();
            DisplayStringAttributePreset.LoadResource();
            Common.Preview.StringResource.Load();
            DisplayStringAttributePreview.LoadResource();
            Common.Print.StringResource.Load();
            DisplayStringAttributeSort.LoadResource();
            DisplayStringAttributeTable.LoadResource();
            Common.Transfer.StringResource.Load();
            DisplayStringAttributeVariable.LoadResource();
            Common.Windows.StringResource.Load();
            DisplayStringAttributeWindows.LoadResource();
        }
    }
    /// <summary>
    /// 重複しないようにAddするList.
    /// </summary>
    public class UniqueList<T> : System.Collections.Generic.List<T>
    {
        /// <summary>
        /// Contains scans the list with the default equality comparer, so each call costs time
        /// linear in Count; an item equal to one already stored is dropped without notice.
        /// </summary>
        public void AddItem(T oItem)
        {
            //同内容があったら追加しない
            if (!Contains(oItem))
            {
                Add(oItem);
            }
        }
        /// <summary>
        /// Joins the items with newlines between them and none after the last; for items a, b, c
        /// the result is "a", newline, "b", newline, "c". An empty list gives an empty string.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder oLog = new System.Text.StringBuilder();

            int cnt = 1;
            int sumRecord = this.Count;
            foreach (T item in this)
            {
                // cnt starts at 1, so it equals sumRecord only on the last item, which is appended
                // without a line break.
                if (cnt != sumRecord)
                    oLog.AppendLine(item.ToString());
                else
                    oLog.Append(item.ToString());
                cnt++;
            }

            return oLog.ToString();
        }

    }
}
