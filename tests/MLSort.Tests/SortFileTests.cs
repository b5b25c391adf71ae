using System;
using System.Collections.Generic;
using System.IO;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Sort;
using TELRIVIA.MLV5.Common.Sort.Data;
using Xunit;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace MLSort.Tests
{
    /// <summary>
    /// The sort file's judge rules and layout assignments. MLSort's managers and a whole sort file (MLFile)
    /// hold WPF objects and cannot be built under Mono, so these tests take the sort settings that MLSort's
    /// assign and judge dialogs write (SortSettings.LayoutInfos, SortSettings.LayoutJudgeInfo) through the
    /// file library's save and load (Library.OpenMLFile, SaveFile, XmlCorrectingDeserializer, as Library.SaveMLFile
    /// and LoadMLFile do for File.Manager.Save and Open), and the rule test of the TestJudge dialog
    /// (LayoutJudgeInfo.JudgeLayout with an MLEdit of the file's code page and the input lengths by object ID).
    /// </summary>
    public class SortFileTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "MLSort.Tests." + Guid.NewGuid().ToString("N"));

        public SortFileTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Two layouts assigned, and a judge rule for each on the first two characters of the sort item "ITEM1":
        /// "10" prints Small.mllayx, "20" prints Large.mllayx.
        /// </summary>
        private SortSettings CreateSortSettings()
        {
            var settings = new SortSettings(true);
            foreach (string name in new[] { "Small.mllayx", "Large.mllayx" })
            {
                var layout = new LayoutInfo { FileName = Path.Combine(folder, name) };
                layout.AssignmentItems.Add(new AssignmentItem { ObjectID = "LAYOUT-INPUT", SortObjectID = "ITEM1", StartPos = 1, EndPos = 4 });
                settings.LayoutInfos.Add(layout);
            }
            JudgeItem item = settings.LayoutJudgeInfo.JudgeItems[0];
            item.SortObjectID = "ITEM1";
            item.StartPos = 1;
            item.EndPos = 2;
            item.ItemType = EnumItemType.Char;
            foreach (var rule in new[] { ("Small.mllayx", "10"), ("Large.mllayx", "20") })
            {
                var value = new LayoutJudgeValue(true) { FileName = Path.Combine(folder, rule.Item1) };
                value.Values[0].Value = rule.Item2;
                value.Values[0].Condition = EnumCondition.Equal;
                settings.LayoutJudgeInfo.JudgeValues.Add(value);
            }
            return settings;
        }

        [Fact]
        public void SortFileWithTwoJudgeRulesSavedAndOpenedAgainKeepsThem()
        {
            string path = Path.Combine(folder, "Sort.mldenx");
            using (FileStream stream = Library.OpenMLFile(path, EnumOpenMode.Edit, out string error))
            {
                Assert.Equal(EnumSaveResult.OK, Library.SaveFile(stream, CreateSortSettings(), out error));
            }

            SortSettings loaded;
            using (FileStream stream = Library.OpenMLFile(path, EnumOpenMode.Refer, out string error))
            {
                loaded = (SortSettings)new XmlCorrectingDeserializer(typeof(SortSettings)).Deserialize(stream);
            }

            Assert.Equal(new[] { Path.Combine(folder, "Small.mllayx"), Path.Combine(folder, "Large.mllayx") },
                new[] { loaded.LayoutInfos[0].FileName, loaded.LayoutInfos[1].FileName });
            Assert.Equal("ITEM1", loaded.LayoutInfos[1].AssignmentItems[0].SortObjectID);
            Assert.Equal(4, loaded.LayoutInfos[1].AssignmentItems[0].EndPos);
            Assert.Equal(1, loaded.LayoutJudgeInfo.GetValidJudgeItems());
            Assert.Equal(new[] { 1, 2 }, new[] { loaded.LayoutJudgeInfo.JudgeItems[0].StartPos, loaded.LayoutJudgeInfo.JudgeItems[0].EndPos });
            Assert.Equal(2, loaded.LayoutJudgeInfo.JudgeValues.Count);
            Assert.Equal(new[] { "10", "20" }, new[] { loaded.LayoutJudgeInfo.JudgeValues[0].Values[0].Value, loaded.LayoutJudgeInfo.JudgeValues[1].Values[0].Value });
            Assert.Equal(EnumCondition.Equal, loaded.LayoutJudgeInfo.JudgeValues[1].Values[0].Condition);
            Assert.Equal(Path.Combine(folder, "Large.mllayx"), loaded.LayoutJudgeInfo.JudgeValues[1].FileName);
        }

        [Fact]
        public void RuleTestedOnARecordPicksItsLayoutAndARecordNoRuleMatchesIsReported()
        {
            LayoutJudgeInfo rules = CreateSortSettings().LayoutJudgeInfo;
            var inputLengths = new SortedList<string, int> { { "ITEM1", 4 } };
            var edit = new MLEdit("Shift_JIS");

            Assert.True(rules.JudgeLayout(edit, inputLengths, new SortedList<string, string> { { "ITEM1", "20AB" } }, out string layout));
            Assert.Equal(Path.Combine(folder, "Large.mllayx"), layout);

            Assert.False(rules.JudgeLayout(edit, inputLengths, new SortedList<string, string> { { "ITEM1", "30AB" } }, out layout));
            Assert.Equal(string.Empty, layout);
        }

        [Fact]
        public void RuleWhoseItemsAllAcceptAnyValueMatchesNoRecord()
        {
            // A rule with every valid item set to "no condition" (Non) is not a match, so the next rule decides.
            SortSettings settings = CreateSortSettings();
            settings.LayoutJudgeInfo.JudgeValues[0].Values[0].Condition = EnumCondition.Non;
            var inputLengths = new SortedList<string, int> { { "ITEM1", 4 } };

            Assert.True(settings.LayoutJudgeInfo.JudgeLayout(new MLEdit("Shift_JIS"), inputLengths, new SortedList<string, string> { { "ITEM1", "20AB" } }, out string layout));
            Assert.Equal(Path.Combine(folder, "Large.mllayx"), layout);
        }
    }
}
