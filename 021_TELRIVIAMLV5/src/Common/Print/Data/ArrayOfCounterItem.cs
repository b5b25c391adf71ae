/*
 * Builds the list of sequence counters for a print job and writes edited counter values back. It
 * first gathers the variable numbers used by the layout's design objects: the front side, the back
 * side when printing both sides, and the header and tail files when they are enabled. It then
 * expands those numbers to the top-level sequence variables they reach, and wraps each one that
 * has a saved value in a CounterItem. Layout-local and global variables stay apart throughout,
 * since AddVariableNumbers fills two lists and each list is resolved against its own file's
 * variables. SetMLFile goes the other way, copying counter and judge values into the matching
 * variables. Header and tail files come from a static cache of reference files, keyed by rooted
 * path and reloaded when the file's write time changes.
 */
namespace TELRIVIA.MLV5.Common.Print.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;
    using TELRIVIA.MLV5.Common.App;
    using TELRIVIA.MLV5.Common.File;
    using TELRIVIA.MLV5.Common.File.Data;
    using TELRIVIA.MLV5.Common.Input.Data;
    using TELRIVIA.MLV5.Common.Variable;
    using TELRIVIA.MLV5.Common.Variable.Data;

    /// <summary>
    /// Holds the counters in order: layout counters first, then global ones, each in the order its
    /// sequence variable was first reached.
    /// </summary>
    public class ArrayOfCounterItem : MLDataCollectionBase<CounterItem>
    {
        /// <summary>
        /// Each item is copied through CounterItem.Clone, so the new collection holds new
        /// CounterItem objects rather than sharing this collection's items.
        /// </summary>
        public override object Clone()
        {
            ArrayOfCounterItem o = new ArrayOfCounterItem();

            foreach (var i in this)
            {
                o.Add(i.Clone() as CounterItem);
            }
            return o;
        }

        /// <summary>
        /// Returns an empty collection when oLayout is null, because both number lists then stay
        /// empty. A null oGlobal, or a null Variables, only skips that half. sBaseFolder roots the
        /// header and tail file names. A non-null DesignSettings on the layout must carry
        /// FrontSettings with DesignObjects, and BackSettings likewise when PrinterBothSide is set,
        /// since these are dereferenced without checks.
        /// </summary>
        public static ArrayOfCounterItem Create(string sBaseFolder, MLFile oLayout, MLFile oGlobal)
        {
            var oItem = new ArrayOfCounterItem();

            // AddVariableNumbers fills both lists from every design object scanned below: one list
            // for numbers that refer to layout variables, one for global ones.
            List<VariableNumber> oLayoutVariableNumber = new List<VariableNumber>();
            List<VariableNumber> oGlobalVariableNumber = new List<VariableNumber>();

            ArrayOfVariable oVariables;

            if (oLayout != null)
            {
                if (oLayout.DesignSettings != null)
                {
                    // DesignSettings
                    oLayout.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(oLayoutVariableNumber, oGlobalVariableNumber);
                    // The back side is scanned only for double-sided layouts, so a counter used
                    // only on the back of a single-sided layout is not listed.
                    if (oLayout.DesignSettings.PrinterBothSide)
                    {
                        oLayout.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(oLayoutVariableNumber, oGlobalVariableNumber);
                    }
                }

                // InputSettings
                InputSettings oInputSettings = oLayout.InputSettings;
                if (oInputSettings != null)
                {
                    // The header file name is rooted against sBaseFolder before the cache lookup.
                    // GetReferFile returns null when no cached entry exists or the file could not
                    // be loaded; in that case the header contributes no numbers.
                    if (oInputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput)
                    {
                        // ヘッダ情報は外部ファイルを使用する場合があり、不整合の危険性があるため明示的に読み直す。
                        MLFile oHeaderFile = ForMLComponent.GetReferFile(LibString.GetRootedPathFromBaseFolder(sBaseFolder, oInputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName));
                        // Each part of the header file is checked for null before use, so a header
                        // without a back side or without design objects adds nothing instead of
                        // failing.
                        if (oHeaderFile != null && oHeaderFile.DesignSettings != null)
                        {
                            if (oHeaderFile.DesignSettings.FrontSettings != null && oHeaderFile.DesignSettings.FrontSettings.DesignObjects != null)
                            {
                                oHeaderFile.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(oLayoutVariableNumber, oGlobalVariableNumber);
                            }
                            if (oHeaderFile.DesignSettings.PrinterBothSide && oHeaderFile.DesignSettings.BackSettings != null && oHeaderFile.DesignSettings.BackSettings.DesignObjects != null)
                            {
                                oHeaderFile.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(oLayoutVariableNumber, oGlobalVariableNumber);
                            }
                        }
                    }
                    // The tail file's numbers go into the same two lists as the header's. A
                    // variable used in several places is not repeated later, because
                    // AddSequenceItem skips sequence variables it has already collected.
                    if (oInputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput)
                    {
                        // テール情報は外部ファイルを使用する場合があり、不整合の危険性があるため明示的に読み直す。
                        MLFile oTailFile = ForMLComponent.GetReferFile(LibString.GetRootedPathFromBaseFolder(sBaseFolder, oInputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName));
                        if (oTailFile != null && oTailFile.DesignSettings != null)
                        {
                            if (oTailFile.DesignSettings.FrontSettings != null && oTailFile.DesignSettings.FrontSettings.DesignObjects != null)
                            {
                                oTailFile.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(oLayoutVariableNumber, oGlobalVariableNumber);
                            }
                            if (oTailFile.DesignSettings.PrinterBothSide && oTailFile.DesignSettings.BackSettings != null && oTailFile.DesignSettings.BackSettings.DesignObjects != null)
                            {
                                oTailFile.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(oLayoutVariableNumber, oGlobalVariableNumber);
                            }
                        }
                    }
                }
            }

            // These lists hold the top-level sequence variables reached from the numbers above,
            // kept distinct and in first-seen order.
            List<VariableItem> oLayoutSequence = new List<VariableItem>();
            List<VariableItem> oGlobalSequence = new List<VariableItem>();

            if (oLayout != null)
            {
                oVariables = oLayout.Variables;

                if (oVariables != null)
                {
                    // Expansion is on only when the layout passes IsFileVersionAtLeast with these
                    // arguments; the flag is handed to CounterItem.Create for formatting the
                    // value.
                    bool bEnabledExpansion = oLayout.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6, true);

                    // Every number is expanded to its sequence variables before any filtering, so
                    // duplicates are gone before a single CounterItem is built.
                    foreach (VariableNumber v in oLayoutVariableNumber)
                    {
                        AddSequenceItem(v, oVariables, oLayoutSequence);
                    }

                    foreach (VariableItem v in oLayoutSequence)
                    {
                        // Sequences without a saved value are dropped, so the result can be
                        // shorter than oLayoutSequence.
                        if (v.HasSaveValue)
                        {
                            // CounterItem.Create calls state-changing methods on v before cloning
                            // it: it sets SaveValueTemp and may clear the sequence value.
                            oItem.Add(CounterItem.Create(EnumVariableReference.Local, v, GetJudgeItemName(v, oVariables), bEnabledExpansion));
                        }
                    }
                }
            }

            // Global counters are appended after all layout counters.
            if (oGlobal != null)
            {
                oVariables = oGlobal.Variables;

                if (oVariables != null)
                {
                    // Global counters get expansion only when both the layout and the global file
                    // pass the version check; with no layout, expansion is off.
                    bool bEnabledExpansion = (oLayout != null) ? oLayout.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6, true) : false;
                    bEnabledExpansion = bEnabledExpansion && oGlobal.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6, true);

                    foreach (VariableNumber v in oGlobalVariableNumber)
                    {
                        AddSequenceItem(v, oVariables, oGlobalSequence);
                    }

                    foreach (VariableItem v in oGlobalSequence)
                    {
                        if (v.HasSaveValue)
                        {
                            oItem.Add(CounterItem.Create(EnumVariableReference.Global, v, GetJudgeItemName(v, oVariables), bEnabledExpansion));
                        }
                    }
                }
            }

            return oItem;
        }

        /// <summary>
        /// Does the same gathering as Create but returns only global counters. Layout-local numbers
        /// are still collected, because AddVariableNumbers fills both lists, but they are never
        /// resolved. oLayout must be non-null, with DesignSettings, FrontSettings and DesignObjects
        /// set, because they are dereferenced without checks.
        /// </summary>
        public static ArrayOfCounterItem CreateGlobal(string sBaseFolder, MLFile oLayout, MLFile oGlobal)
        {
            var oItem = new ArrayOfCounterItem();

            List<VariableNumber> oLayoutVariableNumber = new List<VariableNumber>();
            List<VariableNumber> oGlobalVariableNumber = new List<VariableNumber>();

            // DesignSettings
            oLayout.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(oLayoutVariableNumber, oGlobalVariableNumber);
            if (oLayout.DesignSettings.PrinterBothSide)
            {
                oLayout.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(oLayoutVariableNumber, oGlobalVariableNumber);
            }

            // InputSettings
            InputSettings oInputSettings = oLayout.InputSettings;
            if (oInputSettings != null)
            {
                if (oInputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput)
                {
                    // ヘッダ情報は外部ファイルを使用する場合があり、不整合の危険性があるため明示的に読み直す。
                    MLFile oHeaderFile = ForMLComponent.GetReferFile(LibString.GetRootedPathFromBaseFolder(sBaseFolder, oInputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName));
                    if (oHeaderFile != null && oHeaderFile.DesignSettings != null)
                    {
                        if (oHeaderFile.DesignSettings.FrontSettings != null && oHeaderFile.DesignSettings.FrontSettings.DesignObjects != null)
                        {
                            oHeaderFile.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(oLayoutVariableNumber, oGlobalVariableNumber);
                        }
                        if (oHeaderFile.DesignSettings.PrinterBothSide && oHeaderFile.DesignSettings.BackSettings != null && oHeaderFile.DesignSettings.BackSettings.DesignObjects != null)
                        {
                            oHeaderFile.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(oLayoutVariableNumber, oGlobalVariableNumber);
                        }
                    }
                }
                if (oInputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput)
                {
                    // テール情報は外部ファイルを使用する場合があり、不整合の危険性があるため明示的に読み直す。
                    MLFile oTailFile = ForMLComponent.GetReferFile(LibString.GetRootedPathFromBaseFolder(sBaseFolder, oInputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName));
                    if (oTailFile != null && oTailFile.DesignSettings != null)
                    {
                        if (oTailFile.DesignSettings.FrontSettings != null && oTailFile.DesignSettings.FrontSettings.DesignObjects != null)
                        {
                            oTailFile.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(oLayoutVariableNumber, oGlobalVariableNumber);
                        }
                        if (oTailFile.DesignSettings.PrinterBothSide && oTailFile.DesignSettings.BackSettings != null && oTailFile.DesignSettings.BackSettings.DesignObjects != null)
                        {
                            oTailFile.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(oLayoutVariableNumber, oGlobalVariableNumber);
                        }
                    }
                }
            }

            // Only a global sequence list is needed here.
            List<VariableItem> oGlobalSequence = new List<VariableItem>();

            if (oGlobal != null)
            {
                var oVariables = oGlobal.Variables;

                if (oVariables != null)
                {
                    // Same rule as in Create: expansion needs both the layout and the global file
                    // to pass the version check.
                    bool bEnabledExpansion = (oLayout != null) ? oLayout.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6, true) : false;
                    bEnabledExpansion = bEnabledExpansion && oGlobal.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6, true);

                    foreach (VariableNumber v in oGlobalVariableNumber)
                    {
                        AddSequenceItem(v, oVariables, oGlobalSequence);
                    }

                    foreach (VariableItem v in oGlobalSequence)
                    {
                        if (v.HasSaveValue)
                        {
                            oItem.Add(CounterItem.Create(EnumVariableReference.Global, v, GetJudgeItemName(v, oVariables), bEnabledExpansion));
                        }
                    }
                }
            }

            return oItem;
        }

        /// <summary>
        /// Writes edited values back into the variables. Each counter's number is looked up in the
        /// global or layout file. SaveValue and each judge SaveValue are replaced where they
        /// differ, and SaveValueDate is set to the current time only if something changed. Every
        /// path shown returns true with sError empty.
        /// </summary>
        public bool SetMLFile(MLFile oLayout, MLFile oGlobal, out string sError, bool bSetToExternalFile)
        {
            int nIndex;

            sError = string.Empty;

            if ((oLayout.InputSettings != null) && (oLayout.InputSettings.PrintOperationSettings != null) && (oLayout.InputSettings.PrintOperationSettings.PrintSettings != null) &&
                (oLayout.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo))
            {
            }

            foreach (CounterItem oSequenceSettings in this)
            {
                VariableItem oVariableItem;

                // IsGlobal picks the file the number is resolved in. oGlobal must be non-null
                // whenever any item is global; oLayout is read unconditionally above.
                if (oSequenceSettings.IsGlobal)
                {
                    oVariableItem = oGlobal.Variables.GetVariable(oSequenceSettings.VariableItem.Number);
                }
                else
                {
                    oVariableItem = oLayout.Variables.GetVariable(oSequenceSettings.VariableItem.Number);
                }

                bool bModified = false;
                // Strings compare by value, so an unchanged value leaves bModified false and the
                // date below is not touched.
                if (oVariableItem.SequenceSettings.SaveValue != oSequenceSettings.Value)
                {
                    bModified = true;
                    oVariableItem.SequenceSettings.SaveValue = oSequenceSettings.Value;
                }

                // Judge values are written only for variables that report HasJudgeValue now,
                // matching the counter's JudgeValueItems by position.
                if (oVariableItem.HasJudgeValue)
                {
                    JudgeValueSettings oJudgeValueSettings = oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings;
                    // The loop indexes JudgeValueItems in step with the variable's JudgeValues, so
                    // the counter needs at least as many judge items as the variable has judge
                    // values. CounterItem.Create builds one per judge value, which keeps the
                    // counts equal while the variable's judge settings are unchanged.
                    for (nIndex = 0; nIndex < oJudgeValueSettings.JudgeValues.Count; nIndex++)
                    {
                        if (oJudgeValueSettings.JudgeValues[nIndex].SaveValue != oSequenceSettings.JudgeValueItems[nIndex].Value)
                        {
                            bModified = true;
                            oJudgeValueSettings.JudgeValues[nIndex].SaveValue = oSequenceSettings.JudgeValueItems[nIndex].Value;
                        }
                    }
                }
                // The timestamp is set once per variable even when several values changed, and not
                // at all for an unchanged variable.
                if (bModified)
                {
                    oVariableItem.SequenceSettings.SaveValueDate = DateTime.Now;
                }
            }

            return true;
        }

        /// <summary>
        /// Resolves one variable number and takes the variables that
        /// ArrayOfVariable.GetReferVariable yields for it. Of those, only sequence variables that
        /// are not child items and are not already in oSequenceVariables (by Contains) are
        /// appended. Example: numbers A and B both lead to sequence S, which is added once, while A
        /// is processed.
        /// </summary>
        private static void AddSequenceItem(VariableNumber oVariableNumber, ArrayOfVariable oVariables, List<VariableItem> oSequenceVariables)
        {
            var oVariableItem = oVariables.GetVariable(oVariableNumber);
            var oReferVariableItems = new List<VariableItem>();

            ArrayOfVariable.GetReferVariable(0, oVariableItem, oVariables, oReferVariableItems, -1, -1);
            foreach (var v in oReferVariableItems)
            {
                // IsChild entries are skipped, so only top-level sequences become counters.
                if (v.Type == EnumVariableType.Sequence && !v.IsChild && !oSequenceVariables.Contains(v))
                {
                    oSequenceVariables.Add(v);
                }
            }
        }

        /// <summary>
        /// Returns null when the variable has no judge value. Otherwise it returns one slot per
        /// judge item, in order, holding the name of the variable that item refers to. A judge item
        /// whose variable is not found leaves its slot null, but i still advances, so later names
        /// stay at their own index. Example: items on X, a missing variable, and Y give {"X", null,
        /// "Y"}.
        /// </summary>
        private static string[] GetJudgeItemName(VariableItem oVariableItem, ArrayOfVariable oVariables)
        {
            string[] ret = null;

            if (oVariableItem.HasJudgeValue)
            {
                int i = 0;
                ret = new string[oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems.Count()];

                foreach (var v in oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems)
                {
                    var oVariable = oVariables.GetVariable(v.Variable);
                    if (oVariable != null)
                    {
                        ret[i] = oVariable.Name;
                    }
                    i++;
                }
            }
            return ret;
        }

        /// <summary>
        /// A static cache shared by every caller in the process. Each ReferFileInfo pairs a rooted
        /// path with its open stream, its loaded MLFile and the write time recorded at load.
        /// </summary>
        private class ForMLComponent
        {
            /// <summary>
            /// Entries are added only by LoadReferFiles. GetReferFile never adds one, so a path not
            /// registered there yields null.
            /// </summary>
            private static List<ReferFileInfo> m_oReferFileInfos = new List<ReferFileInfo>();

            /// <summary>
            /// Returns the cached MLFile for the path. An entry not yet opened is opened in Refer
            /// mode and loaded; if the file is missing or the open or load fails, its file, stream
            /// and write time are reset to null, so null is returned. An opened entry is reloaded
            /// from its existing stream only when the current write time is known and differs from
            /// the stored one. A failed reload keeps the previous MLFile.
            /// </summary>
            public static MLFile GetReferFile(string sFilePath)
            {
                ReferFileInfo oInfo = GetReferOpenFileInfo(sFilePath);

                if (oInfo == null)
                {
                    return null;
                }

                string sError;

                string sLoadSaveFilePath = GetLoadSaveFilePath(oInfo.FilePath);
                // The time is read before opening, so the stored time matches the contents about
                // to be loaded, and a later write shows up as a different time on the next call.
                DateTime? nWriteTime = Library.TryGetLastWriteTime(sLoadSaveFilePath);

                if (!oInfo.IsOpened)
                {
                    if (!System.IO.File.Exists(sLoadSaveFilePath))
                    {
                        oInfo.MLFile = null;
                        oInfo.MLFileStream = null;
                        oInfo.WriteTime = null;
                    }
                    else
                    {
                        // The stream is kept in the entry so that the reload in the else branch
                        // can read from it again.
                        var oFileStream = Library.OpenMLFile(sLoadSaveFilePath, EnumOpenMode.Refer, out sError);
                        if (oFileStream == null)
                        {
                            oInfo.MLFile = null;
                            oInfo.MLFileStream = null;
                            oInfo.WriteTime = null;
                        }
                        else
                        {
                            var oMLFile = Library.LoadMLFile(oFileStream, out sError);
                            if (oMLFile == null)
                            {
                                // The stream is closed here because the entry is about to drop its
                                // reference to it.
                                Library.CloseMLFile(oFileStream);
                                oInfo.MLFile = null;
                                oInfo.MLFileStream = null;
                                oInfo.WriteTime = null;
                            }
                            else
                            {
                                oInfo.MLFile = oMLFile;
                                oInfo.MLFileStream = oFileStream;
                                oInfo.WriteTime = nWriteTime;
                            }
                        }
                    }
                }
                else
                {
                    // nWriteTime is null when the time cannot be read; the cached file is then
                    // kept as it is.
                    if (nWriteTime.HasValue && !nWriteTime.Equals(oInfo.WriteTime))
                    {
                        var oMLFile = Library.LoadMLFile(oInfo.MLFileStream, out sError);
                        if (oMLFile != null)
                        {
                            oInfo.MLFile = oMLFile;
                            oInfo.WriteTime = nWriteTime;
                        }
                    }
                }

                return oInfo.MLFile;
            }

            /// <summary>
            /// Does a linear search for the first entry whose path equals the rooted form of
            /// sFilePath, compared with Library.EqualsFilePath; returns null if there is none.
            /// </summary>
            private static ReferFileInfo GetReferOpenFileInfo(string sFilePath)
            {
                foreach (var oItem in m_oReferFileInfos.Where(oItem => Library.EqualsFilePath(oItem.FilePath, GetLoadSaveFilePath(sFilePath))))
                {
                    return oItem;
                }
                return null;
            }

            /// <summary>
            /// A rooted path is returned unchanged. A relative path is passed to
            /// GetRootedPathFromBaseFolder with its own directory part as the base.
            /// </summary>
            private static string GetLoadSaveFilePath(string sFilePath)
            {
                if (System.IO.Path.IsPathRooted(sFilePath))
                {
                    return sFilePath;
                }
                return LibString.GetRootedPathFromBaseFolder(System.IO.Path.GetDirectoryName(sFilePath), sFilePath);
            }

            /// <summary>
            /// Brings the cache in line with the reference files named by MLFile. A null MLFile
            /// disposes and clears every entry and reports TargetClosed. A null name list reports
            /// Error and leaves the cache untouched. Otherwise each named path gets an entry if it
            /// has none, unopened entries are opened and loaded as in GetReferFile, entries no
            /// longer named are disposed and removed, and OK is returned.
            /// </summary>
            private static EnumLoadResult LoadReferFiles(MLFile MLFile)
            {
                string sError;
                bool bError = false;

                if (MLFile == null)
                {
                    foreach (var oInfo in m_oReferFileInfos)
                    {
                        oInfo.Dispose();
                    }
                    m_oReferFileInfos.Clear();
                    return EnumLoadResult.TargetClosed;
                }

                List<string> oReferFilePaths = MLFile.GetReferFileNames(false);
                if (oReferFilePaths == null)
                {
                    return EnumLoadResult.Error;
                }

                foreach (string sReferFilePath in oReferFilePaths)
                {
                    // The lookup uses the rooted path, so two spellings that EqualsFilePath treats
                    // as equal share one entry.
                    ReferFileInfo oInfo = GetReferOpenFileInfo(sReferFilePath);
                    if (oInfo == null)
                    {
                        // The entry stores the rooted form, which is what GetReferOpenFileInfo
                        // compares against.
                        oInfo = new ReferFileInfo(GetLoadSaveFilePath(sReferFilePath));
                        m_oReferFileInfos.Add(oInfo);
                    }

                    // Entries that are already open are left alone here; GetReferFile picks up
                    // later edits through its write time check.
                    if (!oInfo.IsOpened)
                    {
                        string sLoadSaveFilePath = GetLoadSaveFilePath(oInfo.FilePath);
                        if (!System.IO.File.Exists(GetLoadSaveFilePath(sLoadSaveFilePath)))
                        {
                            oInfo.MLFile = null;
                            oInfo.MLFileStream = null;
                            oInfo.WriteTime = null;
                            continue;
                        }

                        // The write time is read before opening, as in GetReferFile.
                        DateTime? nWriteTime = Library.TryGetLastWriteTime(sLoadSaveFilePath);
                        var oFileStream = Library.OpenMLFile(sLoadSaveFilePath, EnumOpenMode.Refer, out sError);
                        if (oFileStream == null)
                        {
                            oInfo.MLFile = null;
                            oInfo.MLFileStream = null;
                            oInfo.WriteTime = null;
                            continue;
                        }

                        var oMLFile = Library.LoadMLFile(oFileStream, out sError);
                        if (oMLFile == null)
                        {
                            // A failed load closes the stream before clearing the entry; the entry
                            // itself stays in the list.
                            Library.CloseMLFile(oFileStream);
                            oInfo.MLFile = null;
                            oInfo.MLFileStream = null;
                            oInfo.WriteTime = null;
                            continue;
                        }

                        oInfo.MLFile = oMLFile;
                        oInfo.MLFileStream = oFileStream;
                        oInfo.WriteTime = nWriteTime;
                    }
                }

                // 参照されなくなった情報を削除する。
                List<ReferFileInfo> oDeleteInfos = new List<ReferFileInfo>();
                foreach (ReferFileInfo oInfo in m_oReferFileInfos)
                {
                    // Names are rooted before comparing, matching how entry paths were stored when
                    // the entries were created.
                    if (oReferFilePaths.Where((string sName) => { return Library.EqualsFilePath(GetLoadSaveFilePath(sName), oInfo.FilePath); }).Count() == 0)
                    {
                        oInfo.Dispose();
                        oDeleteInfos.Add(oInfo);
                    }
                }
                // Removal runs in a second loop because a List cannot be modified while a foreach
                // is enumerating it.
                foreach (var oInfo in oDeleteInfos)
                {
                    m_oReferFileInfos.Remove(oInfo);
                }

                if (bError)
                {
                    return EnumLoadResult.Warning;
                }
                else
                {
                    return EnumLoadResult.OK;
                }
            }
        }
    }
}
