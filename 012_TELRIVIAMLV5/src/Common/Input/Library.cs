/*
 * Static helpers for input settings. They rebuild the external-file field settings for delimited
 * (variable) and fixed-length layouts from the current input items, and they check those settings
 * for errors. They also fill value placeholders in an SQL text and move field metadata and values
 * between input items, a CSV file and page value tables. RefreshExternalFileSettings drives the
 * settings path: it joins input items with existing field items, computes an auto layout, applies
 * it when IsAuto is set, then refreshes InputOrder, CanExtract and IsExtract in that order,
 * because IsExtract reads CanExtract. The field-info helpers share one convention: FieldIndex
 * counts header and row items separately from zero, and CreatePageInfo sizes its value lists to
 * match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Text;

namespace TELRIVIA.MLV5.Common.Input {
    using TELRIVIA.MLV5.Common.Input.Data;

    /// <summary>
    /// Holds no fields. Each method works on its arguments, and the Refresh and CalculateAuto
    /// methods set flags, numbers or positions on the passed field items in place.
    /// </summary>
    public static class Library {

        /// <summary>
        /// Returns OK with a rebuilt settings object in oNewSettings, or Error as soon as any step
        /// fails. oNewSettings is assigned from oSettings.Clone() before any step runs, so on Error
        /// it holds a partly refreshed copy. The variable-length half and the fixed-length half run
        /// the same sequence: join, auto calculation, optional apply, per-item CanExtract, then
        /// IsExtract.
        /// </summary>
        public static EnumResult RefreshExternalFileSettings(
                ExternalFileSettings oSettings, ArrayOfInputObject oInputObjects, out ExternalFileSettings oNewSettings) {
            // eResult stays Error until the final step, so every early return below reports
            // failure.
            EnumResult eResult = EnumResult.Error;
            oNewSettings = oSettings.Clone() as ExternalFileSettings;

            // 可変長：入力項目と既存のフィールド設定を結合
            IEnumerable<VariableFieldItem> oVariableItems =
                from oInput in oInputObjects.GetInputItems(EnumGetInputItemsMask.All)
                join oOldItem in oNewSettings.VariableFileSettings.VariableFieldSettings.FieldItems
                    on oInput.ObjectID equals oOldItem.ObjectID into oJoinGroup
                from oJoin in oJoinGroup.DefaultIfEmpty(new VariableFieldItem() { ObjectID = oInput.ObjectID })
                orderby oInput.InputOrder
                select new VariableFieldItem() {
                    // This is a left join on ObjectID. An input item with no existing field item
                    // gets a fresh VariableFieldItem, so its FieldNumber is whatever that type
                    // starts with; a matched item keeps its old FieldNumber. Name and IsRow always
                    // come from the input item. If the existing items hold the same ObjectID
                    // twice, that input item produces two rows.
                    ObjectID = oInput.ObjectID,
                    IsRow = oInput.IsRow,
                    InputItemName = oInput.Name,
                    FieldNumber = oJoin.FieldNumber
                };
            if (oVariableItems == null) {
                return eResult;
            }
            // ToArrayFromList receives only rows built from input items, sorted by InputOrder; an
            // old field item whose ObjectID matches no input item produces no row.
            oNewSettings.VariableFileSettings.VariableFieldSettings.FieldItems.ToArrayFromList(oVariableItems.ToList());

            int nAutoHeaderItemCount, nAutoLineItemCount, nAutoLineCount;
            // The auto values are always computed, on a Clone of the collection, but they are
            // copied into the settings below only when IsAuto is set.
            ArrayOfVariableFieldItem oAutoVariableItems =
                (ArrayOfVariableFieldItem)oNewSettings.VariableFileSettings.VariableFieldSettings.FieldItems.Clone();
            if (CalculateAutoSettingOfVariableFileSettings(oAutoVariableItems,
                    out nAutoHeaderItemCount, out nAutoLineItemCount, out nAutoLineCount) != EnumResult.OK) {
                return eResult;
            }
            if (CalculateAutoSettingOfVariableFieldItems(oAutoVariableItems) != EnumResult.OK) {
                return eResult;
            }
            // Auto mode replaces the counts and the items wholesale and resets TargetSelection to
            // All, which turns off condition-based selection; the ConditionItems themselves are
            // not touched.
            if (oNewSettings.IsAuto) {
                oNewSettings.VariableFileSettings.HeaderItemCount = nAutoHeaderItemCount;
                oNewSettings.VariableFileSettings.LineItemCount = nAutoLineItemCount;
                oNewSettings.VariableFileSettings.LineCount = nAutoLineCount;
                oNewSettings.VariableFileSettings.VariableFieldSettings.FieldItems = oAutoVariableItems;
                oNewSettings.VariableFileSettings.VariableFieldSettings.TargetSelection = EnumExternalFileTargetSelection.All;
            }
            // Runs after the optional auto apply, so CanExtract is judged against the counts
            // actually in force. InputOrder is renumbered 1, 2, 3 in list order, which follows the
            // input items' InputOrder.
            for (int nIndex = 0; nIndex < oNewSettings.VariableFileSettings.VariableFieldSettings.FieldItems.Count; nIndex++) {
                VariableFieldItem oVariableFieldItem = oNewSettings.VariableFileSettings.VariableFieldSettings.FieldItems[nIndex];
                oVariableFieldItem.InputOrder = nIndex + 1;
                if (RefreshCanExtractOfVariableFieldItem(oNewSettings.VariableFileSettings.HeaderItemCount,
                        oNewSettings.VariableFileSettings.LineItemCount, oVariableFieldItem) != EnumResult.OK) {
                    return eResult;
                }
            }
            // Must come after the loop above, because an item can only get IsExtract when its
            // CanExtract is already true.
            if (RefreshIsExtractOfVariableFieldItems(oNewSettings.VariableFileSettings.VariableFieldSettings.TargetSelection,
                    oNewSettings.VariableFileSettings.VariableFieldSettings.ConditionItems,
                    oNewSettings.VariableFileSettings.VariableFieldSettings.FieldItems) != EnumResult.OK) {
                return eResult;
            }

            // 固定長：入力項目と既存のフィールド設定を結合
            IEnumerable<FixedFieldItem> oFixedItems =
                from oInput in oInputObjects.GetInputItems(EnumGetInputItemsMask.All)
                join oOldItem in oNewSettings.FixedFileSettings.FixedFieldSettings.FieldItems
                    on oInput.ObjectID equals oOldItem.ObjectID into oJoinGroup
                from oJoin in oJoinGroup.DefaultIfEmpty(new FixedFieldItem() { ObjectID = oInput.ObjectID })
                orderby oInput.InputOrder
                select new FixedFieldItem() {
                    // The same left join for fixed-length items. InputLength is refreshed from the
                    // input item, while StartPos and EndPos are carried over from a matched old
                    // item.
                    ObjectID = oInput.ObjectID,
                    IsRow = oInput.IsRow,
                    InputItemName = oInput.Name,
                    InputLength = oInput.InputLength,
                    StartPos = oJoin.StartPos,
                    EndPos = oJoin.EndPos
                };
            if (oFixedItems == null) {
                return eResult;
            }
            oNewSettings.FixedFileSettings.FixedFieldSettings.FieldItems.ToArrayFromList(oFixedItems.ToList());

            int nAutoHeaderSize, nAutoLineSize, nAutoFixedLineCount;
            // The auto HeaderSize and LineSize are sums of InputLength per side, and the auto
            // positions pack the fields back to back; both are computed on a Clone and applied
            // only in auto mode.
            ArrayOfFixedFieldItem oAutoFixedItems =
                (ArrayOfFixedFieldItem)oNewSettings.FixedFileSettings.FixedFieldSettings.FieldItems.Clone();
            if (CalculateAutoSettingOfFixedFileSettings(oNewSettings.FixedFileSettings.RecordSize,
                    oNewSettings.FixedFileSettings.IsRangeOverRead, oAutoFixedItems,
                    out nAutoHeaderSize, out nAutoLineSize, out nAutoFixedLineCount) != EnumResult.OK) {
                return eResult;
            }
            if (CalculateAutoSettingOfFixedFieldItems(oAutoFixedItems) != EnumResult.OK) {
                return eResult;
            }
            // As in the variable half, auto mode overwrites sizes, items and TargetSelection.
            if (oNewSettings.IsAuto) {
                oNewSettings.FixedFileSettings.HeaderSize = nAutoHeaderSize;
                oNewSettings.FixedFileSettings.LineSize = nAutoLineSize;
                oNewSettings.FixedFileSettings.LineCount = nAutoFixedLineCount;
                oNewSettings.FixedFileSettings.FixedFieldSettings.FieldItems = oAutoFixedItems;
                oNewSettings.FixedFileSettings.FixedFieldSettings.TargetSelection = EnumExternalFileTargetSelection.All;
            }
            // Renumbers InputOrder and checks each item's positions against the HeaderSize or
            // LineSize now in force.
            for (int nIndex = 0; nIndex < oNewSettings.FixedFileSettings.FixedFieldSettings.FieldItems.Count; nIndex++) {
                FixedFieldItem oFixedFieldItem = oNewSettings.FixedFileSettings.FixedFieldSettings.FieldItems[nIndex];
                oFixedFieldItem.InputOrder = nIndex + 1;
                if (RefreshCanExtractOfFixedFieldItem(oNewSettings.FixedFileSettings.HeaderSize,
                        oNewSettings.FixedFileSettings.LineSize, oFixedFieldItem) != EnumResult.OK) {
                    return eResult;
                }
            }
            // Depends on the CanExtract values set by the loop above.
            if (RefreshIsExtractOfFixedFieldItems(oNewSettings.FixedFileSettings.FixedFieldSettings.TargetSelection,
                    oNewSettings.FixedFileSettings.FixedFieldSettings.ConditionItems,
                    oNewSettings.FixedFileSettings.FixedFieldSettings.FieldItems) != EnumResult.OK) {
                return eResult;
            }

            eResult = EnumResult.OK;
            return eResult;
        }

        /// <summary>
        /// Counts header items (IsRow false) and row items. LineCount is 1 when any row item
        /// exists, else 0. Example: three header items and two row items give 3, 2 and 1; header
        /// items only give n, 0 and 0. Null or empty input gives zeros. Always returns OK.
        /// </summary>
        public static EnumResult CalculateAutoSettingOfVariableFileSettings(ArrayOfVariableFieldItem oFieldItems,
                out int nAutoHeaderItemCount, out int nAutoLineItemCount, out int nAutoLineCount) {
            nAutoHeaderItemCount = 0;
            nAutoLineItemCount = 0;
            nAutoLineCount = 0;
            if (oFieldItems == null || oFieldItems.Count < 1) {
                nAutoHeaderItemCount = 0;
                nAutoLineItemCount = 0;
                nAutoLineCount = 0;
            } else {
                nAutoHeaderItemCount = oFieldItems.Where(oRowItem => !oRowItem.IsRow).Count();
                nAutoLineItemCount = oFieldItems.Where(oLineItem => oLineItem.IsRow).Count();
                if (nAutoLineItemCount != 0) {
                    nAutoLineCount = 1;
                } else {
                    nAutoLineCount = 0;
                }
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// Numbers FieldNumber from 1 in list order, with separate counters for header and row
        /// items, so each side runs 1..n. Example: items H, R, H, R, R get 1, 1, 2, 2, 3. Null
        /// entries are skipped without using a number. Always returns OK.
        /// </summary>
        public static EnumResult CalculateAutoSettingOfVariableFieldItems(ArrayOfVariableFieldItem oFieldItems) {
            if (oFieldItems != null) {
                int nHeaderFieldNumber = 1;
                int nLineFieldNumber = 1;
                for (int nIndex = 0; nIndex < oFieldItems.Count; nIndex++) {
                    VariableFieldItem oFieldItem = oFieldItems[nIndex];
                    if (oFieldItem != null) {
                        if (!oFieldItem.IsRow) {
                            oFieldItem.FieldNumber = nHeaderFieldNumber;
                            nHeaderFieldNumber++;
                        } else {
                            oFieldItem.FieldNumber = nLineFieldNumber;
                            nLineFieldNumber++;
                        }
                    }
                }
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// Sets CanExtract to true only when FieldNumber lies in 1..count. The count is
        /// nHeaderItemCount for header items and nLineItemCount for row items. Example: with three
        /// header fields, FieldNumber 3 is extractable and 0 or 4 is not. Returns Error only for a
        /// null item, which is left unchanged.
        /// </summary>
        public static EnumResult RefreshCanExtractOfVariableFieldItem(int nHeaderItemCount, int nLineItemCount, VariableFieldItem oFieldItem) {
            EnumResult eResult = EnumResult.Error;
            bool bCanExtract = false;
            int nItemCount = 0;
            if (oFieldItem != null) {
                if (!oFieldItem.IsRow) {
                    nItemCount = nHeaderItemCount;
                } else {
                    nItemCount = nLineItemCount;
                }
                if (1 <= oFieldItem.FieldNumber && oFieldItem.FieldNumber <= nItemCount) {
                    bCanExtract = true;
                }
                oFieldItem.CanExtract = bCanExtract;
                eResult = EnumResult.OK;
            }
            return eResult;
        }

        /// <summary>
        /// IsExtract becomes true only when three things hold: the selection is Condition, the item
        /// is extractable, and some condition with a non-empty ObjectID names it. Under any other
        /// selection every item ends up false. A null item stops the pass with Error after the
        /// earlier items were already updated. oConditionItems is queried directly, so a null
        /// collection throws.
        /// </summary>
        public static EnumResult RefreshIsExtractOfVariableFieldItems(EnumExternalFileTargetSelection eTargetSelection,
                ArrayOfConditionItem oConditionItems, ArrayOfVariableFieldItem oFieldItems) {
            EnumResult eResult = EnumResult.Error;
            bool bIsExtract = false;
            // Distinct collapses repeated condition IDs. The sequence is lazy, so it is evaluated
            // again on each Contains call below.
            IEnumerable<string> oConditionFieldIds = oConditionItems
                                                        .Where(oConditionItem => !string.IsNullOrEmpty(oConditionItem.ObjectID))
                                                        .Select(oConditionItem => oConditionItem.ObjectID)
                                                        .Distinct();
            if (oConditionFieldIds != null && oFieldItems != null) {
                for (int nIndex = 0; nIndex < oFieldItems.Count; nIndex++) {
                    bIsExtract = false;
                    VariableFieldItem oFieldItem = oFieldItems[nIndex];
                    if (oFieldItem == null) {
                        return eResult;
                    }
                    if (eTargetSelection == EnumExternalFileTargetSelection.Condition &&
                        oFieldItem.CanExtract && oConditionFieldIds.Contains(oFieldItem.ObjectID)) {
                        bIsExtract = true;
                    }
                    oFieldItem.IsExtract = bIsExtract;
                }
                eResult = EnumResult.OK;
            }
            return eResult;
        }

        /// <summary>
        /// Returns true at the first bad field item. A null entry gives NullObject and leaves
        /// oInvalidItem null. A FieldNumber below 0 or above the header or line count gives
        /// OutOfRangeOnFieldNumber together with the item. FieldNumber 0 passes this check,
        /// although RefreshCanExtractOfVariableFieldItem marks it not extractable. An empty
        /// collection is valid.
        /// </summary>
        public static bool IsInvalidSettingOfVariableFieldItems(VariableFileSettings oVariableFileSettings,
                out EnumInvalidVariableFieldItem eEnumInvalidVariableFieldItem, out VariableFieldItem oInvalidItem) {
            oInvalidItem = null;
            eEnumInvalidVariableFieldItem = EnumInvalidVariableFieldItem.NullObject;
            if (oVariableFileSettings.VariableFieldSettings.FieldItems.Count > 0) {
                for (int nIndex = 0; nIndex < oVariableFileSettings.VariableFieldSettings.FieldItems.Count; nIndex++) {
                    VariableFieldItem oFieldItem = oVariableFileSettings.VariableFieldSettings.FieldItems[nIndex];
                    if (oFieldItem == null) {
                        return true;
                    }
                    int nItemCount = 0;
                    if (!oFieldItem.IsRow) {
                        nItemCount = oVariableFileSettings.HeaderItemCount;
                    } else {
                        nItemCount = oVariableFileSettings.LineItemCount;
                    }
                    // Example: with LineItemCount 2, a row item with FieldNumber 3 fails, while 2
                    // or 0 passes.
                    if (oFieldItem.FieldNumber < 0 || nItemCount < oFieldItem.FieldNumber) {
                        oInvalidItem = oFieldItem;
                        eEnumInvalidVariableFieldItem = EnumInvalidVariableFieldItem.OutOfRangeOnFieldNumber;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Conditions are checked only when TargetSelection is not All. A null entry returns true
        /// with NullObject, and an entry with an empty ObjectID is skipped. Otherwise its ObjectID
        /// must match at least one field item whose CanExtract is true, else InvalidInputItem. A
        /// Numeric condition's CompareData must also pass LibString.IsMaskedDecimal, else
        /// INvalidCompareData.
        /// </summary>
        public static bool IsInvalidSettingOfVariableConditionItems(VariableFileSettings oVariableFileSettings,
                out EnumInvalidConditionItem eEnumInvalidConditionItem, out ConditionItem oInvalidItem) {
            oInvalidItem = null;
            eEnumInvalidConditionItem = EnumInvalidConditionItem.NullObject;
            if (oVariableFileSettings.VariableFieldSettings.TargetSelection != EnumExternalFileTargetSelection.All &&
                    oVariableFileSettings.VariableFieldSettings.ConditionItems.Count > 0) {
                for (int nIndex = 0; nIndex < oVariableFileSettings.VariableFieldSettings.ConditionItems.Count; nIndex++) {
                    ConditionItem oConditionItem = oVariableFileSettings.VariableFieldSettings.ConditionItems[nIndex];
                    if (oConditionItem == null) {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(oConditionItem.ObjectID)) {
                        // Relies on CanExtract having been refreshed first. A condition on a field
                        // whose number is out of range therefore counts as naming no input item.
                        List<VariableFieldItem> oMatchItems = oVariableFileSettings.VariableFieldSettings.FieldItems
                            .Where(oFieldItem => oFieldItem.ObjectID == oConditionItem.ObjectID && oFieldItem.CanExtract)
                            .ToList();
                        if (oMatchItems == null || oMatchItems.Count < 1) {
                            oInvalidItem = oConditionItem;
                            eEnumInvalidConditionItem = EnumInvalidConditionItem.InvalidInputItem;
                            return true;
                        }
                        if (oConditionItem.DataType == EnumCaptureDataType.Numeric &&
                                !LibString.IsMaskedDecimal(oConditionItem.CompareData)) {
                            oInvalidItem = oConditionItem;
                            eEnumInvalidConditionItem = EnumInvalidConditionItem.INvalidCompareData;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies RefreshCanSortSettingOfVariableFieldItem to each non-null item with the same
        /// sort items; it stops at once when oFieldItems is null.
        /// </summary>
        public static EnumResult RefreshCanSortSettingOfVariableFieldItems(ArrayOfSortItem oSortItems, ArrayOfVariableFieldItem oFieldItems) {
            EnumResult eResult = EnumResult.Error;
            if (oFieldItems == null) {
                return eResult;
            }
            foreach (VariableFieldItem oFieldItem in oFieldItems) {
                if (oFieldItem != null) {
                    RefreshCanSortSettingOfVariableFieldItem(oSortItems, oFieldItem);
                }
            }
            return eResult;
        }

        /// <summary>
        /// CanSortSetting ends false only for header items, which also get Cancel; row items keep
        /// it true. A row item returns OK when there are no sort items. A null item is left alone
        /// and gives Error.
        /// </summary>
        public static EnumResult RefreshCanSortSettingOfVariableFieldItem(ArrayOfSortItem oSortItems, VariableFieldItem oFieldItem) {
            EnumResult eResult = EnumResult.Error;
            bool bCanSortSetting = true;
            if (oFieldItem != null) {
                if (!oFieldItem.IsRow) {
                    bCanSortSetting = false;
                    eResult = EnumResult.Cancel;
                } else if (oSortItems == null || oSortItems.Count == 0) {
                    bCanSortSetting = true;
                    eResult = EnumResult.OK;
                }
                oFieldItem.CanSortSetting = bCanSortSetting;
            }
            return eResult;
        }

        /// <summary>
        /// Sums InputLength over the header items for HeaderSize and over the row items for
        /// LineSize. LineCount is 1 when LineSize is positive, else 0. Example: header lengths 10
        /// and 5 with row lengths 8 and 4 give 15, 12 and 1. Null or empty input gives zeros.
        /// Always returns OK.
        /// </summary>
        public static EnumResult CalculateAutoSettingOfFixedFileSettings(int nRecordSize, bool bIsRangeOverRead,
                ArrayOfFixedFieldItem oFieldItems, out int nAutoHeaderSize, out int nAutoLineSize, out int nAutoLineCount) {
            nAutoHeaderSize = 0;
            nAutoLineSize = 0;
            nAutoLineCount = 0;
            if (oFieldItems == null || oFieldItems.Count < 1) {
                nAutoHeaderSize = 0;
                nAutoLineSize = 0;
                nAutoLineCount = 0;
            } else {
                // 共通部のサイズ
                List<FixedFieldItem> oHeaderItems = oFieldItems.Where(oRowItem => !oRowItem.IsRow).ToList();
                if (oHeaderItems != null && oHeaderItems.Count > 0) {
                    for (int nIndex = 0; nIndex < oHeaderItems.Count; nIndex++) {
                        FixedFieldItem oFieldItem = oHeaderItems[nIndex];
                        if (oFieldItem != null) {
                            nAutoHeaderSize = nAutoHeaderSize + oFieldItem.InputLength;
                        }
                    }
                }
                // 可変フィールド部のサイズ
                List<FixedFieldItem> oLineItems = oFieldItems.Where(oLineItem => oLineItem.IsRow).ToList();
                if (oLineItems != null && oLineItems.Count > 0) {
                    for (int nIndex = 0; nIndex < oLineItems.Count; nIndex++) {
                        FixedFieldItem oFieldItem = oLineItems[nIndex];
                        if (oFieldItem != null) {
                            nAutoLineSize = nAutoLineSize + oFieldItem.InputLength;
                        }
                    }
                }
                // A row side whose lengths add up to zero or less counts as having no lines.
                if (nAutoLineSize <= 0) {
                    nAutoLineCount = 0;
                } else {
                    nAutoLineCount = 1;
                }
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// Packs fields back to back with 1-based inclusive positions, keeping separate running
        /// ends for header and row items. An item with InputLength below 1 gets StartPos and EndPos
        /// 0 and does not move the running end. Example: header lengths 10, 0 and 5 give 1-10, 0-0
        /// and 11-15, so the last EndPos equals the HeaderSize that
        /// CalculateAutoSettingOfFixedFileSettings gets from the same lengths.
        /// </summary>
        public static EnumResult CalculateAutoSettingOfFixedFieldItems(ArrayOfFixedFieldItem oFieldItems) {
            if (oFieldItems != null) {
                int nHeaderEndPos = 0;
                int nLineEndPos = 0;
                for (int nIndex = 0; nIndex < oFieldItems.Count; nIndex++) {
                    FixedFieldItem oFieldItem = oFieldItems[nIndex];
                    if (oFieldItem != null) {
                        if (!oFieldItem.IsRow) {
                            if (oFieldItem.InputLength < 1) {
                                oFieldItem.StartPos = 0;
                                oFieldItem.EndPos = 0;
                            } else {
                                oFieldItem.StartPos = nHeaderEndPos + 1;
                                // EndPos is inclusive: a length of 5 starting at 11 ends at 15.
                                oFieldItem.EndPos = oFieldItem.StartPos + oFieldItem.InputLength - 1;
                                nHeaderEndPos = oFieldItem.EndPos;
                            }
                        } else if (oFieldItem.InputLength < 1) {
                            oFieldItem.StartPos = 0;
                            oFieldItem.EndPos = 0;
                        } else {
                            oFieldItem.StartPos = nLineEndPos + 1;
                            oFieldItem.EndPos = oFieldItem.StartPos + oFieldItem.InputLength - 1;
                            nLineEndPos = oFieldItem.EndPos;
                        }
                    }
                }
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// CanExtract is true only when 1 &lt;= StartPos &lt;= EndPos &lt;= size, where size is
        /// nHeaderSize for header items and nLineSize for row items. Example: with HeaderSize 15,
        /// positions 11-15 pass, while 0-0 (the zero-length case) and 11-16 fail. Returns Error
        /// only for a null item.
        /// </summary>
        public static EnumResult RefreshCanExtractOfFixedFieldItem(long nHeaderSize, long nLineSize, FixedFieldItem oFieldItem) {
            EnumResult eResult = EnumResult.Error;
            bool bCanExtract = false;
            long nSize = 0L;
            if (oFieldItem != null) {
                if (!oFieldItem.IsRow) {
                    nSize = nHeaderSize;
                } else {
                    nSize = nLineSize;
                }
                if (1 <= oFieldItem.StartPos && oFieldItem.StartPos <= oFieldItem.EndPos && oFieldItem.EndPos <= nSize) {
                    bCanExtract = true;
                }
                oFieldItem.CanExtract = bCanExtract;
                eResult = EnumResult.OK;
            }
            return eResult;
        }

        /// <summary>
        /// Same rule as the variable-length version: IsExtract is true only under Condition
        /// selection, for an extractable item named by a non-empty condition ObjectID.
        /// </summary>
        public static EnumResult RefreshIsExtractOfFixedFieldItems(EnumExternalFileTargetSelection eTargetSelection,
                ArrayOfConditionItem oConditionItems, ArrayOfFixedFieldItem oFieldItems) {
            EnumResult eResult = EnumResult.Error;
            bool bIsExtract = false;
            IEnumerable<string> oConditionFieldIds = oConditionItems
                                                        .Where(oConditionItem => !string.IsNullOrEmpty(oConditionItem.ObjectID))
                                                        .Select(oConditionItem => oConditionItem.ObjectID)
                                                        .Distinct();
            if (oConditionFieldIds != null && oFieldItems != null) {
                for (int nIndex = 0; nIndex < oFieldItems.Count; nIndex++) {
                    bIsExtract = false;
                    FixedFieldItem oFieldItem = oFieldItems[nIndex];
                    if (oFieldItem == null) {
                        return eResult;
                    }
                    if (eTargetSelection == EnumExternalFileTargetSelection.Condition &&
                        oFieldItem.CanExtract && oConditionFieldIds.Contains(oFieldItem.ObjectID)) {
                        bIsExtract = true;
                    }
                    oFieldItem.IsExtract = bIsExtract;
                }
                eResult = EnumResult.OK;
            }
            return eResult;
        }

        /// <summary>
        /// Returns true at the first bad fixed item; a null entry gives NullObject and no item. The
        /// pair 0-0 is accepted as an unset field. StartPos 0 with a non-zero EndPos gives
        /// InvalidValueOnEndPos. A non-zero StartPos below 1 or past the size gives
        /// OutOfRangeOnStartPos, and an EndPos before it gives StartPosOverEndPos. An EndPos past
        /// the size gives OutOfRangeOnEndPos.
        /// </summary>
        public static bool IsInvalidSettingOfFixedFieldItems(FixedFileSettings oFixedFileSettings,
                out EnumInvalidFixedFieldItem eEnumInvalidFixedFieldItem, out FixedFieldItem oInvalidItem) {
            oInvalidItem = null;
            eEnumInvalidFixedFieldItem = EnumInvalidFixedFieldItem.NullObject;
            if (oFixedFileSettings.FixedFieldSettings.FieldItems.Count > 0) {
                for (int nIndex = 0; nIndex < oFixedFileSettings.FixedFieldSettings.FieldItems.Count; nIndex++) {
                    FixedFieldItem oFieldItem = oFixedFileSettings.FixedFieldSettings.FieldItems[nIndex];
                    if (oFieldItem == null) {
                        return true;
                    }
                    long nSize = 0L;
                    if (!oFieldItem.IsRow) {
                        nSize = oFixedFileSettings.HeaderSize;
                    } else {
                        nSize = oFixedFileSettings.LineSize;
                    }
                    // Checked first, so a half-set pair reports the EndPos problem rather than a
                    // range error.
                    if (oFieldItem.StartPos == 0 && oFieldItem.EndPos != 0) {
                        oInvalidItem = oFieldItem;
                        eEnumInvalidFixedFieldItem = EnumInvalidFixedFieldItem.InvalidValueOnEndPos;
                        return true;
                    }
                    if (oFieldItem.StartPos != 0) {
                        if (oFieldItem.StartPos < 1 || nSize < oFieldItem.StartPos) {
                            oInvalidItem = oFieldItem;
                            eEnumInvalidFixedFieldItem = EnumInvalidFixedFieldItem.OutOfRangeOnStartPos;
                            return true;
                        }
                        if (oFieldItem.EndPos < oFieldItem.StartPos) {
                            oInvalidItem = oFieldItem;
                            eEnumInvalidFixedFieldItem = EnumInvalidFixedFieldItem.StartPosOverEndPos;
                            return true;
                        }
                    }
                    // Example: with LineSize 12, a row item at 9-13 passes the StartPos checks but
                    // fails here with OutOfRangeOnEndPos.
                    if (oFieldItem.EndPos < oFieldItem.StartPos || nSize < oFieldItem.EndPos) {
                        oInvalidItem = oFieldItem;
                        eEnumInvalidFixedFieldItem = EnumInvalidFixedFieldItem.OutOfRangeOnEndPos;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same checks as IsInvalidSettingOfVariableConditionItems, made against the fixed-length
        /// field items and their CanExtract flags.
        /// </summary>
        public static bool IsInvalidSettingOfFixedConditionItems(FixedFileSettings oFixedFileSettings,
                out EnumInvalidConditionItem eEnumInvalidConditionItem, out ConditionItem oInvalidItem) {
            oInvalidItem = null;
            eEnumInvalidConditionItem = EnumInvalidConditionItem.NullObject;
            if (oFixedFileSettings.FixedFieldSettings.TargetSelection != EnumExternalFileTargetSelection.All &&
                    oFixedFileSettings.FixedFieldSettings.ConditionItems.Count > 0) {
                for (int nIndex = 0; nIndex < oFixedFileSettings.FixedFieldSettings.ConditionItems.Count; nIndex++) {
                    ConditionItem oConditionItem = oFixedFileSettings.FixedFieldSettings.ConditionItems[nIndex];
                    if (oConditionItem == null) {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(oConditionItem.ObjectID)) {
                        List<FixedFieldItem> oMatchItems = oFixedFileSettings.FixedFieldSettings.FieldItems
                            .Where(oFieldItem => oFieldItem.ObjectID == oConditionItem.ObjectID && oFieldItem.CanExtract)
                            .ToList();
                        if (oMatchItems == null || oMatchItems.Count < 1) {
                            oInvalidItem = oConditionItem;
                            eEnumInvalidConditionItem = EnumInvalidConditionItem.InvalidInputItem;
                            return true;
                        }
                        if (oConditionItem.DataType == EnumCaptureDataType.Numeric &&
                                !LibString.IsMaskedDecimal(oConditionItem.CompareData)) {
                            oInvalidItem = oConditionItem;
                            eEnumInvalidConditionItem = EnumInvalidConditionItem.INvalidCompareData;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies RefreshCanSortSettingOfFixedFieldItem to each non-null item; it stops at once
        /// when oFieldItems is null.
        /// </summary>
        public static EnumResult RefreshCanSortSettingOfFixedFieldItems(ArrayOfSortItem oSortItems, ArrayOfFixedFieldItem oFieldItems) {
            EnumResult eResult = EnumResult.Error;
            if (oFieldItems == null) {
                return eResult;
            }
            foreach (FixedFieldItem oFieldItem in oFieldItems) {
                if (oFieldItem != null) {
                    RefreshCanSortSettingOfFixedFieldItem(oSortItems, oFieldItem);
                }
            }
            return eResult;
        }

        /// <summary>
        /// Same rule as the variable-length version: header items get CanSortSetting false and
        /// Cancel, and row items keep it true.
        /// </summary>
        public static EnumResult RefreshCanSortSettingOfFixedFieldItem(ArrayOfSortItem oSortItems, FixedFieldItem oFieldItem) {
            EnumResult eResult = EnumResult.Error;
            bool bCanSortSetting = true;
            if (oFieldItem != null) {
                if (!oFieldItem.IsRow) {
                    bCanSortSetting = false;
                    eResult = EnumResult.Cancel;
                } else if (oSortItems == null || oSortItems.Count == 0) {
                    bCanSortSetting = true;
                    eResult = EnumResult.OK;
                }
                oFieldItem.CanSortSetting = bCanSortSetting;
            }
            return eResult;
        }

        /// <summary>
        /// Replaces each extraction item's span in sBaseSQL with a literal taken from oValues by
        /// ObjectID. Spans are zero-based with EndPos exclusive: EndPos - StartPos characters are
        /// removed at StartPos and the literal is inserted there. Char fields become single-quoted
        /// text with inner quotes doubled. Other fields go in bare when the text parses as a
        /// decimal, and quoted otherwise. A missing or empty value becomes the empty literal ''.
        /// </summary>
        public static string CreateInputDataSQL(string sBaseSQL, ArrayOfExtractionItem oExtractionItems, SortedList<string, string> oValues) {
            string sSQL = sBaseSQL;
            // 位置がずれないよう後方の項目から置換する
            foreach (ExtractionItem oExtractionItem in oExtractionItems.OrderByDescending(oItem => oItem.StartPos)) {
                string sValue = "''";
                if (oExtractionItem.FieldType == EnumOdbcFieldType.Char) {
                    if (oValues.ContainsKey(oExtractionItem.ObjectID) && !string.IsNullOrEmpty(oValues[oExtractionItem.ObjectID])) {
                        // Example: O'Neil becomes 'O''Neil'.
                        sValue = string.Format("'{0}'", oValues[oExtractionItem.ObjectID].Replace("'", "''"));
                    }
                } else if (oValues.ContainsKey(oExtractionItem.ObjectID) && !string.IsNullOrEmpty(oValues[oExtractionItem.ObjectID])) {
                    decimal dNumber;
                    // The parse under NumberStyles.Float and the invariant culture is only a test.
                    // The original text is inserted, not the parsed decimal, so 1.5e3 stays 1.5e3.
                    // Text that fails the parse, such as 12,5, is quoted instead.
                    if (decimal.TryParse(oValues[oExtractionItem.ObjectID], NumberStyles.Float, CultureInfo.InvariantCulture, out dNumber)) {
                        sValue = string.Format("{0}", oValues[oExtractionItem.ObjectID]);
                    } else {
                        sValue = string.Format("'{0}'", oValues[oExtractionItem.ObjectID].Replace("'", "''"));
                    }
                }
                sSQL = sSQL.Remove(oExtractionItem.StartPos, oExtractionItem.EndPos - oExtractionItem.StartPos);
                sSQL = sSQL.Insert(oExtractionItem.StartPos, sValue);
            }
            return sSQL;
        }

        /// <summary>
        /// Maps the two start methods to the matching File path type; any other value throws
        /// ArgumentException.
        /// </summary>
        public static File.EnumPathType ChangeStartMethodToPathType(EnumStartMethod eType) {
            switch (eType) {
                case EnumStartMethod.Relative:
                    return File.EnumPathType.Relative;
                case EnumStartMethod.Absolute:
                    return File.EnumPathType.Absolute;
            }
            throw new ArgumentException();
        }

        /// <summary>
        /// Counts the row entries into nCountR and the header entries into nCountH; CreatePageInfo
        /// uses these counts to size its value lists.
        /// </summary>
        public static void ParseFieldInfos(SortedList<string, InputData.FieldInfo> oFieldInfos, out int nCountH, out int nCountR) {
            nCountH = 0;
            nCountR = 0;
            foreach (string sKey in oFieldInfos.Keys) {
                if (oFieldInfos[sKey].IsRow) {
                    nCountR = nCountR + 1;
                } else {
                    nCountH = nCountH + 1;
                }
            }
        }

        /// <summary>
        /// Fills oFieldInfos from FieldInfos.csv in sFolder, in the format SaveFieldInfos writes:
        /// ObjectID, IsRow as bool text, then FieldIndex. The passed list is cleared first, so
        /// after a failure it may hold only the records read before it. A record without exactly
        /// three fields returns false. A missing file, unparsable bool or int, or repeated ObjectID
        /// throws inside the try and also ends in false.
        /// </summary>
        public static bool LoadFieldInfos(string sFolder, SortedList<string, InputData.FieldInfo> oFieldInfos) {
            if (oFieldInfos == null) {
                oFieldInfos = new SortedList<string, InputData.FieldInfo>();
            } else {
                oFieldInfos.Clear();
            }
            try {
                using (CustomStreamReader oReader = new CustomStreamReader(Path.Combine(sFolder, "FieldInfos.csv"), Encoding.UTF8)) {
                    oReader.DelimiteredCharacter = ',';
                    oReader.QuotedCharacter = '"';
                    oReader.HasFieldsEnclosedInQuotes = true;
                    oReader.TrimWhiteSpace = false;
                    oReader.IsUseCrCodeNewLineOnReadFields = false;
                    while (!oReader.EndOfData) {
                        string[] sFields = oReader.ReadFields();
                        if (sFields.Length != 3) {
                            return false;
                        }
                        string sObjectId = sFields[0];
                        // bool.Parse accepts the True and False text that bool.ToString writes,
                        // without regard to case.
                        bool bIsRow = bool.Parse(sFields[1]);
                        int nFieldIndex = int.Parse(sFields[2]);
                        InputData.FieldInfo oFieldInfo = new InputData.FieldInfo() { IsRow = bIsRow, FieldIndex = nFieldIndex };
                        oFieldInfos.Add(sObjectId, oFieldInfo);
                    }
                }
                return true;
            } catch {
            }
            return false;
        }

        /// <summary>
        /// Writes FieldInfos.csv in sFolder, replacing any existing file. Each entry goes on its
        /// own line in key order as ObjectID, IsRow and FieldIndex, joined by
        /// LibString.MakeSeparatorText with comma and double quote. Any exception, such as a
        /// missing folder, returns false.
        /// </summary>
        public static bool SaveFieldInfos(string sFolder, SortedList<string, InputData.FieldInfo> oFieldInfos) {
            try {
                using (StreamWriter oWriter = new StreamWriter(Path.Combine(sFolder, "FieldInfos.csv"), false, Encoding.UTF8)) {
                    foreach (string sKey in oFieldInfos.Keys) {
                        List<string> oFields = new List<string>() { sKey };
                        oFields.Add(oFieldInfos[sKey].IsRow.ToString());
                        oFields.Add(oFieldInfos[sKey].FieldIndex.ToString());
                        string sLine = LibString.MakeSeparatorText<string>(oFields, ',', '"', true, true);
                        oWriter.WriteLine(sLine);
                    }
                }
                return true;
            } catch {
            }
            return false;
        }

        /// <summary>
        /// Maps each Input's ObjectID to its InputLength; other input object kinds are skipped. A
        /// repeated ObjectID makes SortedList.Add throw.
        /// </summary>
        public static SortedList<string, int> CreateJudgeInputInfos(ArrayOfInputObject oInputObjects) {
            SortedList<string, int> oJudgeInputInfos = new SortedList<string, int>();
            foreach (InputObject oInputObject in oInputObjects) {
                if (oInputObject is Input) {
                    Input oInput = oInputObject as Input;
                    oJudgeInputInfos.Add(oInput.ObjectID, oInput.InputLength);
                }
            }
            return oJudgeInputInfos;
        }

        /// <summary>
        /// Builds one value per distinct valid SortObjectID; the first valid judge item for an ID
        /// decides its value. A header field reads HeaderValues.Values at its FieldIndex. A row
        /// field reads row nRow of RowValues at its FieldIndex. An ID not in oFieldInfos gets an
        /// empty string. Always returns true.
        /// </summary>
        public static bool CreateJudgeValues(Sort.Data.ArrayOfJudgeItem oJudgeItems,
                SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRow,
                out SortedList<string, string> oJudgeValue) {
            oJudgeValue = new SortedList<string, string>();
            foreach (Sort.Data.JudgeItem oJudgeItem in oJudgeItems) {
                if (oJudgeItem.IsValid && !oJudgeValue.ContainsKey(oJudgeItem.SortObjectID)) {
                    string sValue = string.Empty;
                    if (oFieldInfos.ContainsKey(oJudgeItem.SortObjectID)) {
                        if (!oFieldInfos[oJudgeItem.SortObjectID].IsRow) {
                            int nIndex = oFieldInfos[oJudgeItem.SortObjectID].FieldIndex;
                            sValue = oPageInfo.HeaderValues.Values[nIndex];
                        } else {
                            // When nRow is past the last row, the ID gets no entry at all, unlike
                            // an unknown ID, which gets an empty string.
                            if (nRow >= oPageInfo.RowValues.Count) {
                                continue;
                            }
                            int nIndex = oFieldInfos[oJudgeItem.SortObjectID].FieldIndex;
                            sValue = oPageInfo.RowValues[nRow].Values[nIndex];
                        }
                    }
                    oJudgeValue.Add(oJudgeItem.SortObjectID, sValue);
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a blank page: one empty string per header field and a single row with one empty
        /// string per row field. Any FieldIndex from CreateInputDataFieldInfos for the same inputs
        /// therefore points inside the lists. Example: two header and three row entries give two
        /// header values and one row of three.
        /// </summary>
        public static InputData.PageInfo CreatePageInfo(SortedList<string, InputData.FieldInfo> oFieldInfos) {
            InputData.PageInfo oPageInfo = new InputData.PageInfo();
            int nCountH, nCountR;
            ParseFieldInfos(oFieldInfos, out nCountH, out nCountR);

            InputData.HeaderValues oHeaderValues = new InputData.HeaderValues();
            InputData.RowValueItem oRowValueItem = new InputData.RowValueItem();
            for (int nIndex = 0; nIndex < nCountH; nIndex++) {
                oHeaderValues.Values.Add(string.Empty);
            }
            for (int nIndex = 0; nIndex < nCountR; nIndex++) {
                oRowValueItem.Values.Add(string.Empty);
            }
            oPageInfo.HeaderValues = oHeaderValues;
            oPageInfo.RowValues.Add(oRowValueItem);
            return oPageInfo;
        }

        /// <summary>
        /// Assigns FieldIndex 0, 1, 2 in enumeration order, counting header and row Inputs
        /// separately. Example: inputs H1, R1, H2 get header 0, row 0 and header 1. Non-Input
        /// objects are skipped, and a repeated ObjectID throws.
        /// </summary>
        public static SortedList<string, InputData.FieldInfo> CreateInputDataFieldInfos(ArrayOfInputObject oInputObjects) {
            int nCountH = 0;
            int nCountR = 0;
            SortedList<string, InputData.FieldInfo> oFieldInfos = new SortedList<string, InputData.FieldInfo>();
            foreach (InputObject oInputObject in oInputObjects) {
                if (oInputObject is Input) {
                    Input oInput = oInputObject as Input;
                    if (oInput.IsRow) {
                        oFieldInfos.Add(oInput.ObjectID, new InputData.FieldInfo() { IsRow = oInput.IsRow, FieldIndex = nCountR });
                        nCountR++;
                    } else {
                        oFieldInfos.Add(oInput.ObjectID, new InputData.FieldInfo() { IsRow = oInput.IsRow, FieldIndex = nCountH });
                        nCountH++;
                    }
                }
            }
            return oFieldInfos;
        }

        /// <summary>
        /// Returns ObjectIDs keyed and sorted by InputOrder. true selects row items, false selects
        /// header items, and null selects all. Null oInputObjects gives an empty list. Two items
        /// with the same InputOrder make Add throw.
        /// </summary>
        public static SortedList<int, string> CreateSortedInputObjectIds(ArrayOfInputObject oInputObjects, bool? bIsRow) {
            SortedList<int, string> oSortedInputObjectIds = new SortedList<int, string>();
            if (oInputObjects == null) {
                return oSortedInputObjectIds;
            }
            EnumGetInputItemsMask eMask;
            if (bIsRow == true) {
                eMask = EnumGetInputItemsMask.Row;
            } else if (bIsRow == false) {
                eMask = EnumGetInputItemsMask.Head;
            } else {
                eMask = EnumGetInputItemsMask.All;
            }
            foreach (Input oInput in oInputObjects.GetInputItems(eMask)) {
                oSortedInputObjectIds.Add(oInput.InputOrder, oInput.ObjectID);
            }
            return oSortedInputObjectIds;
        }

        /// <summary>
        /// Same as CreateSortedInputObjectIds, but keeps only items with IsHistorySave set.
        /// </summary>
        public static SortedList<int, string> CreateSortedPrintHistoryInputObjectIds(ArrayOfInputObject oInputObjects, bool? bIsRow) {
            SortedList<int, string> oSortedInputObjectIds = new SortedList<int, string>();
            if (oInputObjects == null) {
                return oSortedInputObjectIds;
            }
            EnumGetInputItemsMask eMask;
            if (bIsRow == true) {
                eMask = EnumGetInputItemsMask.Row;
            } else if (bIsRow == false) {
                eMask = EnumGetInputItemsMask.Head;
            } else {
                eMask = EnumGetInputItemsMask.All;
            }
            foreach (Input oInput in oInputObjects.GetInputItems(eMask)) {
                if (oInput.IsHistorySave) {
                    oSortedInputObjectIds.Add(oInput.InputOrder, oInput.ObjectID);
                }
            }
            return oSortedInputObjectIds;
        }

        /// <summary>
        /// Trims the text, keeps what LibString.SpanIncluding returns for digits and '+', and
        /// splits off a leading '+' as the sign. It passes the rest through SpanIncluding for
        /// digits only, then parses sign plus digits with int.TryParse. Null counts as empty.
        /// Returns false when nothing parsable remains or the number is outside int range. '-' is
        /// in neither character set.
        /// </summary>
        public static bool TryParsePrintQuantity(string InputValue, out int PrintQuantity) {
            string sValue = InputValue;
            if (sValue == null) {
                sValue = string.Empty;
            }
            sValue = sValue.Trim();
            string sNumber = LibString.SpanIncluding(sValue, "0123456789+");
            string sSign = string.Empty;
            if (sNumber.StartsWith("+")) {
                sSign = sNumber.Substring(0, 1);
                sNumber = sNumber.Substring(1);
            }
            sNumber = LibString.SpanIncluding(sNumber, "0123456789");
            StringBuilder oBuilder = new StringBuilder();
            oBuilder.Append(sSign);
            oBuilder.Append(sNumber);
            return int.TryParse(oBuilder.ToString(), out PrintQuantity);
        }

        /// <summary>
        /// Returns the parsed count in canonical form: when the kept text is +007, int.TryParse
        /// gives 7 and PrintQuantity becomes 7. On failure PrintQuantity is the empty string.
        /// </summary>
        public static bool TryParsePrintQuantity(string InputValue, out string PrintQuantity) {
            PrintQuantity = string.Empty;
            int nPrintQuantity;
            if (!TryParsePrintQuantity(InputValue, out nPrintQuantity)) {
                return false;
            }
            PrintQuantity = nPrintQuantity.ToString();
            return true;
        }

        /// <summary>
        /// Switches every Button whose Operation is ExcelRead, ExcelSetting or DataClear to Open
        /// and sets its DataClearTarget to All; other objects are untouched. Null input is ignored.
        /// </summary>
        public static void ChangeButtonOperationToOpen(ArrayOfInputObject oInputObjects) {
            if (oInputObjects == null) {
                return;
            }
            IEnumerable<InputObject> oTargets = oInputObjects.Where(oInputObject => {
                if (oInputObject.InputObjectType == InputSetting.EnumInputObjectType.Button) {
                    Button oButton = oInputObject as Button;
                    if (oButton != null) {
                        return oButton.Operation == EnumOperation.ExcelRead ||
                               oButton.Operation == EnumOperation.ExcelSetting ||
                               oButton.Operation == EnumOperation.DataClear;
                    }
                }
                return false;
            });
            // The filter passes only objects that survived the as Button check, so the cast here
            // succeeds. Each element is tested before its Operation changes, so changing it during
            // the lazy enumeration does not alter which buttons are picked.
            foreach (Button oButton in oTargets) {
                oButton.Operation = EnumOperation.Open;
                oButton.DataClearTarget = EnumDataClearTarget.All;
            }
        }
    }
}
