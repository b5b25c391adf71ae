/*
 * Converts a source layout's sequence (counter), symbol and system variables, and their edit
 * parameters, into target VariableItem and EditParameter objects. Each ConvertVariableX method
 * looks up the target number and name by the source variable No in two prebuilt SortedLists, so
 * both lists must already hold that No or the indexer throws KeyNotFoundException. Small static
 * switch helpers map source enums to target enums and throw MLConverterErrorException for any
 * unmapped value. CanEditParameter decides whether ConvertEditParameter applies.
 * ConvertEditParameter then fills each sub-settings object in turn, and the table step reads the
 * m_eConvertFileType and m_oLogoutItemInfo fields to pick a reference kind and log warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telrivia.MultiLabelist.LayoutFile;
using TELRIVIA.MLV5.Common;
using Variable = TELRIVIA.MLV5.Common.Variable;

namespace TELRIVIA.MLV5.MLConvert.MLConvert {
    /// <summary>
    /// ML4層フォーマットファイル変換クラス
    /// </summary>
    public partial class MLFileConverter {

        /// <summary>
        /// 日付変換フォーマットの変換
        /// </summary>
        /// <param name="eVariableDateTimeParts">変数の編集で日付の表示する要素</param>
        /// <returns>日付フォーマット語句</returns>
        private string ConvertDateTimeFormat(VariableDateTimeParts eVariableDateTimeParts) {
            // Maps a single date part to its %-wrapped token. All is the concatenation of the
            // Year4, Month, Day, Hour and Minute tokens in that order. Any other value, including
            // DayOfWeek combinations, throws.
            switch (eVariableDateTimeParts) {
                case VariableDateTimeParts.Year4:
                    return "%YYYY%";
                case VariableDateTimeParts.Year2:
                    return "%YY%";
                case VariableDateTimeParts.Month:
                    return "%0M%";
                case VariableDateTimeParts.Day:
                    return "%0D%";
                case VariableDateTimeParts.Hour:
                    return "%02H%";
                case VariableDateTimeParts.Minute:
                    return "%0F%";
                case VariableDateTimeParts.DayOfWeek:
                    return "%W%";
                case VariableDateTimeParts.All:
                    return "%YYYY%%0M%%0D%%02H%%0F%";
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertDateTimeFormat");
            }
        }

        /// <summary>
        /// 日付変換フォーマットの変換
        /// </summary>
        /// <param name="sDateTimeFormat">変数の編集で日付の書式</param>
        /// <returns>日付フォーマット語句</returns>
        private string ConvertDateTimeFormat(string sDateTimeFormat) {
            // Wraps each known %-prefixed token in a closing % using two passes through single
            // control-character placeholders. A single pass would corrupt output: turning %YYYY
            // into %YYYY% and then applying the %YY rule would match inside it and give %YY%YY%.
            // Longer tokens are replaced before their prefixes (%YYYY before %YY) so a long token
            // is not split. Example: "%YYYY/%0M" becomes "\x01/\x05", then "%YYYY%/%0M%". A
            // closing % is added even if one is already there, so "%YYYY%" becomes "%YYYY%%".
            string sConvertData = sDateTimeFormat;
            sConvertData = sConvertData.Replace("%YYYY", "\x01");
            sConvertData = sConvertData.Replace("%YY", "\x02");
            sConvertData = sConvertData.Replace("%XX", "\x03");
            sConvertData = sConvertData.Replace("%MM", "\x04");
            sConvertData = sConvertData.Replace("%0M", "\x05");
            sConvertData = sConvertData.Replace("%DD", "\x06");
            sConvertData = sConvertData.Replace("%0D", "\x07");
            sConvertData = sConvertData.Replace("%WW", "\x08");
            sConvertData = sConvertData.Replace("%ww", "\x09");
            sConvertData = sConvertData.Replace("%HH", "\x0A");
            sConvertData = sConvertData.Replace("%0H", "\x0B");
            sConvertData = sConvertData.Replace("%2H", "\x0C");
            sConvertData = sConvertData.Replace("%02H", "\x0D");
            sConvertData = sConvertData.Replace("%FF", "\x0E");
            sConvertData = sConvertData.Replace("%0F", "\x0F");
            sConvertData = sConvertData.Replace("%AP", "\x10");
            sConvertData = sConvertData.Replace("%ap", "\x11");
            sConvertData = sConvertData.Replace("%SN", "\x12");

            // Second pass: each placeholder expands back to its token with a trailing %. Any
            // control characters 0x01 to 0x12 already present in the input also become tokens
            // here.
            sConvertData = sConvertData.Replace("\x01", "%YYYY%");
            sConvertData = sConvertData.Replace("\x02", "%YY%");
            sConvertData = sConvertData.Replace("\x03", "%XX%");
            sConvertData = sConvertData.Replace("\x04", "%MM%");
            sConvertData = sConvertData.Replace("\x05", "%0M%");
            sConvertData = sConvertData.Replace("\x06", "%DD%");
            sConvertData = sConvertData.Replace("\x07", "%0D%");
            sConvertData = sConvertData.Replace("\x08", "%WW%");
            sConvertData = sConvertData.Replace("\x09", "%ww%");
            sConvertData = sConvertData.Replace("\x0A", "%HH%");
            sConvertData = sConvertData.Replace("\x0B", "%0H%");
            sConvertData = sConvertData.Replace("\x0C", "%2H%");
            sConvertData = sConvertData.Replace("\x0D", "%02H%");
            sConvertData = sConvertData.Replace("\x0E", "%FF%");
            sConvertData = sConvertData.Replace("\x0F", "%0F%");
            sConvertData = sConvertData.Replace("\x10", "%AP%");
            sConvertData = sConvertData.Replace("\x11", "%ap%");
            sConvertData = sConvertData.Replace("\x12", "%SN%");

            return sConvertData;
        }

        #region 連番変数

        /// <summary>
        /// 変数の変換（連番）
        /// </summary>
        /// <param name="oVariable">変換元の変数情報</param>
        /// <param name="oConvertedVariableNum">変換済の変数番号（変換元の番号、変換先の番号）</param>
        /// <param name="oConvertedVariableName">変換済の変数の物理名（変換元の番号、変換先の物理名）</param>
        /// <returns>変換先の変数情報</returns>
        private Variable.Data.VariableItem ConvertVariableSequence(
            VariableObject oVariable,
            SortedList<string, Variable.Data.VariableNumber> oConvertedVariableNum,
            SortedList<string, string> oConvertedVariableName) {
            // 変数の基本情報
            Variable.Data.VariableItem oVariableItem = new Variable.Data.VariableItem(Variable.EnumVariableType.Sequence) {
                Number = oConvertedVariableNum[oVariable.No],
                Name = oConvertedVariableName[oVariable.No],
                Length = (int)oVariable.Length,
            };

            // Only the branch of settings matching the sequence type is filled. The other two are
            // set to null, so later code can tell the kind by which object is non-null.
            Variable.Data.SequenceSettings oSequenceSettings = oVariableItem.SequenceSettings;

            // 連番の種別
            oSequenceSettings.SequenceType = ConvertSequenceType(oVariable.CounterType);

            // 入力の有無
            oSequenceSettings.IsInput = oVariable.VariableType == VariableTypes.Input;

            #region 連番種別の設定

            // 連番種別
            switch (oSequenceSettings.SequenceType) {
                // Internal counters reach this branch, because ConvertSequenceType maps them to
                // Layout.
                case Variable.EnumSequenceType.Layout:
                    Variable.Data.SequenceLayoutSettings oSequenceLayoutSettings = new Variable.Data.SequenceLayoutSettings();
                    ConvertSequenceLayoutSettings(oVariable, ref oSequenceLayoutSettings);
                    oSequenceSettings.SequenceLayoutSettings = oSequenceLayoutSettings;
                    oSequenceSettings.SequencePrinterSettings = null;
                    oSequenceSettings.SequenceCharSettings = null;
                    break;
                // Command counters reach this branch. For them, detail settings are skipped below,
                // and CanEditParameter excludes them from edit parameters.
                case Variable.EnumSequenceType.Printer:
                    Variable.Data.SequencePrinterSettings oSequencePrinterSettings = new Variable.Data.SequencePrinterSettings();
                    ConvertSequencePrinterSettings(oVariable, ref oSequencePrinterSettings);
                    oSequenceSettings.SequenceLayoutSettings = null;
                    oSequenceSettings.SequencePrinterSettings = oSequencePrinterSettings;
                    oSequenceSettings.SequenceCharSettings = null;
                    break;
                case Variable.EnumSequenceType.Char:
                    Variable.Data.SequenceCharSettings oSequenceCharSettings = new Variable.Data.SequenceCharSettings();
                    ConvertSequenceCharSettings(oVariable, ref oSequenceCharSettings);
                    oSequenceSettings.SequenceLayoutSettings = null;
                    oSequenceSettings.SequencePrinterSettings = null;
                    oSequenceSettings.SequenceCharSettings = oSequenceCharSettings;
                    break;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertVariableSequence");
            }

            #endregion

            #region 連番詳細設定

            // プリンタ式の連番種別の場合は、連番詳細設定は使用しない
            if (oSequenceSettings.SequenceType != Variable.EnumSequenceType.Printer) {
                // The detail settings object already belongs to the item. The helper fills it
                // through the ref local rather than assigning a new one.
                Variable.Data.SequenceDetailSettings oSequenceDetailSettings = oSequenceSettings.SequenceDetailSettings;
                ConvertSequenceDetailSettings(oVariable, ref oSequenceDetailSettings);
            }

            // 連番の保存値の設定
            if (oSequenceSettings.SequenceDetailSettings.SaveMethod == Variable.EnumSequenceSaveMethod.None) {
                // 連番を保存しない
                oSequenceSettings.SaveValue = string.Empty;
                // With no saving, every saved-value field is cleared, so a loaded file starts with
                // no carried-over counter.
                oSequenceSettings.SaveValueTemp = string.Empty;
                oSequenceSettings.SaveValueDate = null;
                oSequenceSettings.SaveValueLastCharIndexes = null;
                oSequenceSettings.SaveValueTempLastCharIndexes = null;
            } else {
                // 連番を保存する
                oSequenceSettings.SaveValue = oVariable.CounterSaveValue;
                // The saved value is copied from the source as text, and the save date is stamped
                // with the time of conversion, not a date from the source.
                oSequenceSettings.SaveValueTemp = string.Empty;
                oSequenceSettings.SaveValueDate = DateTime.Now;
                oSequenceSettings.SaveValueLastCharIndexes = null;
                if (oSequenceSettings.SequenceType == Variable.EnumSequenceType.Char) {
                    // 保存値の各文字が連番文字の何番目かを求める
                    List<int> oCharIndexes = new List<int>();
                    // For character sequences, each character of the saved value is matched to its
                    // first position in SequenceChars. Example: SequenceChars A, B, C and saved
                    // value "CA" give [2, 0]. An empty saved value gives an empty array. A value
                    // holding a character outside the set, such as "CX", leaves
                    // SaveValueLastCharIndexes null.
                    string sSaveValue = oSequenceSettings.SaveValue;
                    for (int i = 0; i < sSaveValue.Length; i++) {
                        bool bFound = false;
                        // The search stops at the first matching entry, so if SequenceChars
                        // contains a duplicate, only its lower index is recorded.
                        for (int j = 0; j < oSequenceSettings.SequenceCharSettings.SequenceChars.Count() && !bFound; j++) {
                            if (oSequenceSettings.SequenceCharSettings.SequenceChars[j] == sSaveValue.Substring(i, 1)) {
                                oCharIndexes.Add(j);
                                bFound = true;
                            }
                        }
                        if (!bFound) {
                            // 連番文字に含まれない文字がある場合は設定しない
                            oCharIndexes = null;
                            break;
                        }
                    }
                    if (oCharIndexes != null) {
                        oSequenceSettings.SaveValueLastCharIndexes = oCharIndexes.ToArray();
                    }
                }
                oSequenceSettings.SaveValueTempLastCharIndexes = null;
            }

            #endregion

            return oVariableItem;
        }

        /// <summary>
        /// 連番の変数の種別の変換
        /// </summary>
        /// <param name="eCounterTypes">連番の変数情報</param>
        /// <returns>変換後の連番の変数情報</returns>
        private static Variable.EnumSequenceType ConvertSequenceType(CounterTypes eCounterTypes) {
            // Internal counters become layout sequences, command counters printer sequences and
            // AnyString counters character sequences.
            switch (eCounterTypes) {
                // Internal counters become layout sequences, Command counters printer sequences
                // and AnyString counters character sequences. Any other counter type throws.
                case CounterTypes.Internal:
                    return Variable.EnumSequenceType.Layout;
                case CounterTypes.Command:
                    return Variable.EnumSequenceType.Printer;
                case CounterTypes.AnyString:
                    return Variable.EnumSequenceType.Char;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertSequenceType");
            }
        }

        #region レイアウト式

        /// <summary>
        /// レイアウト式の連番設定の編集
        /// </summary>
        /// <param name="oVariable">変換元の変数情報</param>
        /// <param name="oSettings">変換先のレイアウト式連番情報</param>
        private void ConvertSequenceLayoutSettings(VariableObject oVariable, ref Variable.Data.SequenceLayoutSettings oSettings) {

            // レイアウト式の連番の編集
            oSettings.BaseType = ConvertSequenceBaseType(oVariable.CounterNotationSystemType);
            // The raw base number is copied even when the base type is not Other.
            oSettings.OtherBaseType = (int)oVariable.CounterNotationSystemBase;
            // A blank or whitespace-only start, end or increment becomes 0. Other text goes
            // through int.Parse, which throws FormatException for non-integer text and
            // OverflowException outside the int range. Each Expansion field receives the same
            // parsed value as its base field.
            oSettings.StartRange = string.IsNullOrWhiteSpace(oVariable.CounterStart) ? 0 : int.Parse(oVariable.CounterStart);
            oSettings.StartRangeExpansion = string.IsNullOrWhiteSpace(oVariable.CounterStart) ? 0 : int.Parse(oVariable.CounterStart);
            oSettings.EndRange = string.IsNullOrWhiteSpace(oVariable.CounterEnd) ? 0 : int.Parse(oVariable.CounterEnd);
            oSettings.EndRangeExpansion = string.IsNullOrWhiteSpace(oVariable.CounterEnd) ? 0 : int.Parse(oVariable.CounterEnd);
            // 増分値：正の値以外に負の値も指定可能になっていたため、入力できるよう変更した
            oSettings.Increments = string.IsNullOrWhiteSpace(oVariable.CounterAdditionalValue) ? 0 : int.Parse(oVariable.CounterAdditionalValue);
            oSettings.IncrementsExpansion = string.IsNullOrWhiteSpace(oVariable.CounterAdditionalValue) ? 0 : int.Parse(oVariable.CounterAdditionalValue);
            oSettings.IsLoop = oVariable.CounterLoopBack;
        }

        #endregion

        #region プリンタ式

        /// <summary>
        /// プリンタ式の連番設定の編集
        /// </summary>
        /// <param name="oVariable">変換元の変数情報</param>
        /// <param name="oSettings">変換先のプリンタ式連番情報</param>
        private void ConvertSequencePrinterSettings(VariableObject oVariable, ref Variable.Data.SequencePrinterSettings oSettings) {
            // 基数
            oSettings.BaseType = ConvertSequenceBaseType(oVariable.CounterNotationSystemType);
            // 増分値
            oSettings.Increments = string.IsNullOrWhiteSpace(oVariable.CounterAdditionalValue) ? 0 : int.Parse(oVariable.CounterAdditionalValue);
            // 同一値の印字数
            oSettings.SameValuePrintNumber = (int)oVariable.CounterCommandCopyCount;
            // 開始値、終了値のヘキサデシマルの場合、#付きの数値が設定されているため、10進数に変換された値を取得する
            int iStart;
            // The bool result of DoValidateStartValue is ignored. Only the decimal value in the
            // out parameters is used, to compare start and end whatever the base.
            Variable.Data.SequencePrinterSettings.DoValidateStartValue(oSettings.BaseType, oVariable.CounterStart, out iStart);
            int iEnd;
            Variable.Data.SequencePrinterSettings.DoValidateStartValue(oSettings.BaseType, oVariable.CounterEnd, out iEnd);

            // 開始値
            if (oSettings.Increments >= 0) {
                // With a zero or positive increment, the start value is whichever of the source
                // start and end texts has the smaller decimal value. Example: start "10", end "1",
                // increment 1 gives "1". The source text is kept as is, not the parsed number.
                oSettings.StartValue = (iStart <= iEnd) ? oVariable.CounterStart : oVariable.CounterEnd;
            } else {
                // With a negative increment, the larger of the two is chosen instead. Example:
                // start "10", end "1", increment -1 gives iEnd 1 >= 10 false, so "10". When start
                // and end are equal, the end text is used.
                oSettings.StartValue = (iEnd >= iStart) ? oVariable.CounterEnd : oVariable.CounterStart;
            }

            // バージョン差分補正対応
            oSettings.ExecuteForwardCompatible();
        }
        #endregion

        #region 文字列式

        /// <summary>
        /// 文字列式の連番設定の変換
        /// </summary>
        /// <param name="oVariable">変換元の変数情報</param>
        /// <param name="oSettings">変換先の文字列式連番情報</param>
        private void ConvertSequenceCharSettings(VariableObject oVariable, ref Variable.Data.SequenceCharSettings oSettings) {
            // 連番文字
            oSettings.SequenceCharText = oVariable.CounterAnyString;
        }
        #endregion

        #region 連番詳細設定

        /// <summary>
        /// 連番の詳細情報の編集
        /// </summary>
        /// <param name="oVariable">変換元の変数情報</param>
        /// <param name="oSettings">変換先の連番詳細情報</param>
        private void ConvertSequenceDetailSettings(VariableObject oVariable, ref Variable.Data.SequenceDetailSettings oSettings) {
            // 連番増分条件
            oSettings.IncrementsCondition = ConvertIncrementsCondition(oVariable.CounterMode);

            // 印字ごとの増分の場合は、印字回数を設定する
            if (oSettings.IncrementsCondition == Variable.EnumIncrementsCondition.PrintNumber) {
                // The copy count is applied only for per-print increments. For other conditions
                // PrintNumber keeps whatever value the object already had.
                oSettings.PrintNumber = (int)oVariable.CounterCommandCopyCount;
            }

            // 保存方法
            oSettings.SaveMethod = ConvertSaveMathod(oVariable.CounterSaveType);

            // 初期値設定
            oSettings.InitialValueTiming = Variable.EnumSequenceInitialValueTiming.None;

            // 判定値設定
            Variable.Data.JudgeValueSettings oJudgeValueSettings = oSettings.JudgeValueSettings;
            // 判定値設定は、保存方法＝判定値の保存の場合のみ
            if (oSettings.SaveMethod == Variable.EnumSequenceSaveMethod.CondtionItem) {
                // Judge settings are converted only when the save method is CondtionItem, which
                // comes from a Discriminant source save type. Otherwise JudgeValueSettings keeps
                // its existing contents.
                ConvertJudgeValueSettings(oVariable, ref oJudgeValueSettings);
            }
        }

        /// <summary>
        /// 連番の基本モードの変換
        /// </summary>
        /// <param name="eCounterNotationSystemTypes">連番の基本モードの情報</param>
        /// <returns>連番の基本モードの情報</returns>
        private static Variable.EnumSequenceBaseType ConvertSequenceBaseType(CounterNotationSystemTypes eCounterNotationSystemTypes) {
            // Base10, Base16 and Base36 map one to one. BaseAny becomes Other, whose base number
            // is copied separately into OtherBaseType. Any other value throws.
            switch (eCounterNotationSystemTypes) {
                case CounterNotationSystemTypes.Base10:
                    return Variable.EnumSequenceBaseType.Base10;
                case CounterNotationSystemTypes.Base16:
                    return Variable.EnumSequenceBaseType.Base16;
                case CounterNotationSystemTypes.Base36:
                    return Variable.EnumSequenceBaseType.Base36;
                case CounterNotationSystemTypes.BaseAny:
                    return Variable.EnumSequenceBaseType.Other;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertSequenceBaseType");
            }
        }

        /// <summary>
        /// 連番の増加条件の変数の種別の変換
        /// </summary>
        /// <param name="eCounterModes">連番の増加条件の種別の情報</param>
        /// <returns>変換後の連番の増加条件の種別の情報</returns>
        private static Variable.EnumIncrementsCondition ConvertIncrementsCondition(CounterModes eCounterModes) {
            // SpecifiedSheetCount becomes PrintNumber, which is the only condition for which
            // ConvertSequenceDetailSettings copies the copy count. Row becomes Operation, and
            // Interlock becomes Link.
            switch (eCounterModes) {
                case CounterModes.SpecifiedSheetCount:
                    return Variable.EnumIncrementsCondition.PrintNumber;
                case CounterModes.Row:
                    return Variable.EnumIncrementsCondition.Operation;
                case CounterModes.Item:
                    return Variable.EnumIncrementsCondition.Item;
                case CounterModes.Interlock:
                    return Variable.EnumIncrementsCondition.Link;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertIncrementsCondition");
            }
        }

        /// <summary>
        /// 連番の保存の条件の変数の種別の変換
        /// </summary>
        /// <param name="eCounterSaveTypes">連番の保存の条件の種別の情報</param>
        /// <returns>変換後の連番の保存の条件の種別の情報</returns>
        private static Variable.EnumSequenceSaveMethod ConvertSaveMathod(CounterSaveTypes eCounterSaveTypes) {
            // NoSave becomes None, which makes ConvertVariableSequence clear every saved value.
            // Discriminant becomes CondtionItem, the only method for which judge settings are
            // converted.
            switch (eCounterSaveTypes) {
                case CounterSaveTypes.NoSave:
                    return Variable.EnumSequenceSaveMethod.None;
                case CounterSaveTypes.Save:
                    return Variable.EnumSequenceSaveMethod.SingleItem;
                case CounterSaveTypes.Discriminant:
                    return Variable.EnumSequenceSaveMethod.CondtionItem;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertSaveMathod");
            }
        }

        #region 判定値設定

        /// <summary>
        /// 判定値設定情報の変換
        /// </summary>
        /// <param name="oVariable">変換元の連番情報</param>
        /// <param name="oSettings">変換先の判定値設定情報</param>
        private void ConvertJudgeValueSettings(VariableObject oVariable, ref Variable.Data.JudgeValueSettings oSettings) {
            // 判定値の条件
            for (int i = 0; i < 3; i++) {
                // Exactly three judge slots are processed, so JudgeItems and VariableNo must each
                // have at least three entries. A slot is enabled only when its source variable
                // number passes IsValidVariableNo.
                oSettings.JudgeItems[i].IsEnabled = IsValidVariableNo(oVariable.JudgeCounterItems.VariableNo[i]);
                if (oSettings.JudgeItems[i].IsEnabled) {
                    // ML4層側の判定条件と、ML5層側の判定条件が逆の意味になっているため
                    switch (oVariable.JudgeCounterItems.KeyType) {
                        // Number keys map to a numeric judgement, and every other key type to a
                        // character judgement.
                        case TableKeyTypes.Number:
                            // Each enabled slot gets the same condition, because KeyType belongs
                            // to the whole judge set, not to a slot. Number keys give Numeric, and
                            // every other key type gives Char.
                            oSettings.JudgeItems[i].Condition = Variable.EnumJudgeCondition.Numeric;
                            break;
                        default:
                            oSettings.JudgeItems[i].Condition = Variable.EnumJudgeCondition.Char;
                            break;
                    }
                    // Converted as a local reference, without looking it up in the
                    // converted-number list.
                    oSettings.JudgeItems[i].Variable = ConvertVariableNumber(ReferenceLocationTypes.Local, oVariable.JudgeCounterItems.VariableNo[i]);
                }
            }

            // 判定値
            foreach (JudgeCounter oJudgeCounter in oVariable.JudgeCounterItems.Items) {
                // Every source judge row becomes one target row, in order, with its first three
                // judge data copied and no temporary saved value.
                Variable.Data.JudgeValue oJudgeValue = new Variable.Data.JudgeValue();
                for (int i = 0; i < 3; i++) {
                    oJudgeValue.Values[i] = oJudgeCounter.JudgeData[i];
                }
                oJudgeValue.SaveValue = oJudgeCounter.CounterValue;
                oJudgeValue.SaveValueTemp = string.Empty;
                oSettings.JudgeValues.Add(oJudgeValue);
            }
        }

        #endregion

        #endregion

        #endregion

        #region 記号変換

        /// <summary>
        /// 変数の変換（記号）
        /// </summary>
        /// <param name="oVariable">変換元の変数情報</param>
        /// <param name="oConvertedVariableNum">変換済の変数番号（変換元の番号、変換先の番号）</param>
        /// <param name="oConvertedVariableName">変換済の変数の物理名（変換元の番号、変換先の物理名）</param>
        /// <returns>変換先の変数情報</returns>
        private Variable.Data.VariableItem ConvertVariableSymbol(
            VariableObject oVariable,
            SortedList<string, Variable.Data.VariableNumber> oConvertedVariableNum,
            SortedList<string, string> oConvertedVariableName) {
            // 変数の基本情報
            Variable.Data.VariableItem oVariableItem = new Variable.Data.VariableItem(Variable.EnumVariableType.Symbol) {
                Number = oConvertedVariableNum[oVariable.No],
                Name = oConvertedVariableName[oVariable.No],
                Length = (int)oVariable.Length,
            };

            // Every symbol variable becomes an AI symbol with a GS1-128 barcode, whatever its
            // source, and only the AI template choice depends on the source GS1 format.
            Variable.Data.SymbolSettings oSymbolSettings = oVariableItem.SymbolSettings;

            // 記号の種別
            oSymbolSettings.SymbolType = Variable.EnumSymbolType.AI;
            // バーコードウィザードは未サポート 
            oSymbolSettings.IsSymbolWizard = false;

            // バーコード種別
            oSymbolSettings.BarcodeType = Common.Printer.EnumSymbolTypes.Gs1_128;

            // GS1フォーマットの変換
            switch (oVariable.GS1Format) {
                // The five fixed GS1 formats map in order to AITemplate0 to AITemplate4. Custom
                // switches to manual AI entry with no configuration name.
                case GS1FormatTypes.MedicalBatchNumber:
                    // The five fixed GS1 formats map in order to AITemplate0 to AITemplate4 with
                    // manual entry turned off.
                    oSymbolSettings.AIParameter.IsManual = false;
                    oSymbolSettings.AIParameter.ConfigurationName = "AITemplate0";
                    break;
                case GS1FormatTypes.MedicalSerialNumber:
                    oSymbolSettings.AIParameter.IsManual = false;
                    oSymbolSettings.AIParameter.ConfigurationName = "AITemplate1";
                    break;
                case GS1FormatTypes.MeatStandardBase:
                    oSymbolSettings.AIParameter.IsManual = false;
                    oSymbolSettings.AIParameter.ConfigurationName = "AITemplate2";
                    break;
                case GS1FormatTypes.MeatStandardSub:
                    oSymbolSettings.AIParameter.IsManual = false;
                    oSymbolSettings.AIParameter.ConfigurationName = "AITemplate3";
                    break;
                case GS1FormatTypes.MeatStandardDetail:
                    oSymbolSettings.AIParameter.IsManual = false;
                    oSymbolSettings.AIParameter.ConfigurationName = "AITemplate4";
                    break;
                default:
                    // Any other GS1 format, including Custom, switches to manual AI entry with an
                    // empty configuration name.
                    oSymbolSettings.AIParameter.IsManual = true;
                    oSymbolSettings.AIParameter.ConfigurationName = "";
                    break;
            }

            return oVariableItem;
        }

        #endregion

        #region システム変換

        /// <summary>
        /// 変数の変換（システム）
        /// </summary>
        /// <param name="oVariable">変換元の変数情報</param>
        /// <param name="oConvertedVariableNum">変換済の変数番号（変換元の番号、変換先の番号）</param>
        /// <param name="oConvertedVariableName">変換済の変数の物理名（変換元の番号、変換先の物理名）</param>
        /// <returns>変換先の変数情報</returns>
        private Variable.Data.VariableItem ConvertVariableSystem(
            VariableObject oVariable,
            SortedList<string, Variable.Data.VariableNumber> oConvertedVariableNum,
            SortedList<string, string> oConvertedVariableName) {
            // 変数の基本情報
            Variable.Data.VariableItem oVariableItem = new Variable.Data.VariableItem(Variable.EnumVariableType.System) {
                Number = oConvertedVariableNum[oVariable.No],
                Name = oConvertedVariableName[oVariable.No],
                Length = (int)oVariable.Length,
            };

            // Every system variable becomes a print-number system variable. No other source field
            // besides number, name and length is read.
            Variable.Data.SystemSettings oSystemSettings = oVariableItem.SystemSettings;

            // システムの種別
            oSystemSettings.SystemType = Variable.EnumSystemType.PrintNumber;

            return oVariableItem;
        }
        #endregion

        #region 編集パラメータ変換

        /// <summary>
        /// 編集パラメータが変換対象かを判定する
        /// </summary>
        /// <param name="oVariableObject">変数情報</param>
        /// <returns>False:変換対象でない、True:変換対象である</returns>
        private static bool CanEditParameter(VariableObject oVariableObject) {
            // Returns true only for Input variables of String, DateTime, Binary or Data type,
            // Input or Counter variables whose counter is not Command, and DateTime variables.
            // Graphic, Eudc and any unlisted type return false.
            switch (oVariableObject.VariableType) {
                case VariableTypes.Input:
                    switch (oVariableObject.InputType) {
                        case VariableInputTypes.String:
                        case VariableInputTypes.DateTime:
                        case VariableInputTypes.Binary:
                        case VariableInputTypes.Data:
                            break;
                        case VariableInputTypes.Counter:
                            // プリンタ式の連番の時は、対象外
                            if (oVariableObject.CounterType == CounterTypes.Command) {
                                return false;
                            }
                            break;
                        case VariableInputTypes.Graphic:
                        case VariableInputTypes.Eudc:
                            return false;    // 変換対象外
                        default:
                            return false;    // 漏れ
                    }
                    break;
                case VariableTypes.DateTime:
                    break;    // 変換対象
                case VariableTypes.Counter:
                    // プリンタ式の連番の時は、対象外
                    if (oVariableObject.CounterType == CounterTypes.Command) {
                        return false;
                    }
                    break;
                default:
                    return false;    // 漏れ
            }
            return true;
        }

        /// <summary>
        /// 編集パラメータの編集
        /// </summary>
        /// <param name="oVariableObject">変換元の変数情報</param>
        /// <param name="oConvertedVariableNum">変換済の変数番号（変換元の番号、変換先の番号）</param>
        /// <param name="oEditParameter">変換先の編集情報</param>
        private void ConvertEditParameter(VariableObject oVariableObject, SortedList<string, Variable.Data.VariableNumber> oConvertedVariableNum, ref Variable.Data.EditParameter oEditParameter) {
            // Each sub-settings object is read from oEditParameter, and the matching helper fills
            // it in place. The steps are independent except that table conversion needs the
            // converted-number list to resolve its key variable.
            Variable.Data.TableConvertSettings oTableConvertSettings = oEditParameter.TableConvertSettings;
            ConvertTableConvertSettings(oVariableObject, oConvertedVariableNum, ref oTableConvertSettings);

            // 改行除去
            oEditParameter.RemoveLineFeed = oVariableObject.TrimCrLf;

            // 削除対象文字
            oEditParameter.RemoveCharacterSettings.IsEnabled = oVariableObject.TrimSpecifiedCharacter;
            // FormatRemoveCharacter runs only after both the flag and the character are assigned,
            // so it sees the new values.
            oEditParameter.RemoveCharacterSettings.RemoveChar = oVariableObject.TrimmedCharacter;
            oEditParameter.RemoveCharacterSettings.FormatRemoveCharacter();

            Common.Input.Data.TaxEditSettings oTaxEditSettings = oEditParameter.TaxEditSettings;
            ConvertTaxEditSettings(oVariableObject, ref oTaxEditSettings);

            // カンマ編集
            oEditParameter.CommaEdit = ConvertCommaEdit(oVariableObject.CommaEdit, oVariableObject.CommaCharacterType);

            Common.Input.Data.PriceSymbolSettings oPriceSymbolSettings = oEditParameter.PriceSymbolSettings;
            ConvertPriceSymbolSettings(oVariableObject, ref oPriceSymbolSettings);

            Variable.Data.AddCharacterSettings oAddCharacterSettings = oEditParameter.AddCharacterSettings;
            ConvertAddCharacterSettings(oVariableObject, ref oAddCharacterSettings);

            // 配置
            oEditParameter.Alignment = ConvertAlignmentEdit(oVariableObject.AlignmentType);

            Variable.Data.ReplaceSettings oReplaceSettings = oEditParameter.ReplaceSettings;
            ConvertReplaceSettings(oVariableObject, ref oReplaceSettings);

            // ゼロ埋め
            oEditParameter.ZeroFilling = oVariableObject.PadLeftWithZero;

            Variable.Data.SpecialEditSettings oSpecialEditSettings = oEditParameter.SpecialEditSettings;
            ConvertSpecialEditSettings(oVariableObject, ref oSpecialEditSettings);
        }

        /// <summary>
        /// テーブル変換設定の編集
        /// </summary>
        /// <param name="oVariableObject">変換元の変数情報</param>
        /// <param name="oConvertedVariableNum">変換済の変数番号（変換元の番号、変換先の番号）</param>
        /// <param name="oSettings">変換先のテーブル変換設定情報</param>
        private void ConvertTableConvertSettings(VariableObject oVariableObject, SortedList<string, Variable.Data.VariableNumber> oConvertedVariableNum, ref Variable.Data.TableConvertSettings oSettings) {
            // The remaining table fields are set only when table conversion is on. Otherwise they
            // keep the values the object already had.
            oSettings.IsEnabled = oVariableObject.TableConversion;
            if (oSettings.IsEnabled) {

                // For Sort files the reference is always Global. Otherwise the reference is Local
                // only when the source table type is Local, and Global for any other type.
                if (m_eConvertFileType == EnumConvertFileType.Sort) {
                    // 分類Formatでは共通テーブのみ選択されているため、グローバルで固定

                    oSettings.TableReference = Common.Table.EnumTableReference.Global;
                } else {
                    // テーブル
                    if (oVariableObject.TableType == Telrivia.MultiLabelist.LayoutFile.ReferenceLocationTypes.Local) {
                        oSettings.TableReference = Common.Table.EnumTableReference.Local;
                    } else {
                        oSettings.TableReference = Common.Table.EnumTableReference.Global;
                    }
                }
                // The table file and name are resolved from the absolute path of the source file
                // name whatever reference was chosen.
                oSettings.GlobalTableFile = ConvertTablePath(oVariableObject.TableType, GetAbsolutePath(oVariableObject.TableFileName));

                oSettings.TableName = ConvertTableName(oVariableObject.TableType, GetAbsolutePath(oVariableObject.TableFileName), oVariableObject.TableNo);
                oSettings.TableCell = ConvertTableCell(oVariableObject.TableCell);

                // 変換キー元変数
                if (!IsValidVariableNo(oVariableObject.TableSourceVariableNo)) {
                    // With no valid key variable, ConvertKey is left unchanged. A valid one must
                    // be present in the converted-number list, or the lookup throws
                    // KeyNotFoundException.
                    oSettings.IsKeyItemEnabled = false;
                } else {
                    oSettings.IsKeyItemEnabled = true;
                    oSettings.ConvertKey = oConvertedVariableNum[oVariableObject.TableSourceVariableNo];
                }

                if (m_eConvertFileType == EnumConvertFileType.Sort) {
                    // テーブル名が指定されていない場合、ログを出力する
                    if (string.IsNullOrEmpty(oSettings.TableName)) {
                        // For Sort files only a missing table name is logged, since the reference
                        // is always Global there and the file is not checked.
                        OutputWarningLog(string.Format(GetString("W_TableConvertSettings.log"), m_oLogoutItemInfo.VariableName));
                    }
                } else {
                    // グローバル指定の場合でテーブルファイルが指定されていない、
                    // もしくはテーブル名が指定されていない場合、ログを出力する
                    if ((oSettings.TableReference == Common.Table.EnumTableReference.Global && string.IsNullOrEmpty(oSettings.GlobalTableFile)) ||
                        string.IsNullOrEmpty(oSettings.TableName)) {
                        // For other files, a warning is logged either when a Global table has no
                        // file or when any table has no name. Conversion continues after the
                        // warning.
                        OutputWarningLog(string.Format(GetString("W_TableConvertSettings.log"), m_oLogoutItemInfo.VariableName));
                    }
                }
            }
        }

        /// <summary>
        /// 税金編集の編集
        /// </summary>
        /// <param name="oVariableObject">変換元の変数情報</param>
        /// <param name="oSettings">変換先の税金編集情報</param>
        private void ConvertTaxEditSettings(VariableObject oVariableObject, ref Common.Input.Data.TaxEditSettings oSettings) {
            // 税金編集
            oSettings.IsEnabled = oVariableObject.TaxCalculationType != TaxCalculationTypes.None;

            // The detail fields are set only when a tax calculation is chosen. This also keeps
            // ConvertTaxType from seeing None, which it does not map and would throw on.
            if (oSettings.IsEnabled) {
                // 計算方法
                oSettings.Type = ConvertTaxType(oVariableObject.TaxCalculationType);
                // 端数処理
                oSettings.RoundType = ConvertTaxRoundType(oVariableObject.TaxRoundingType);
                // 四捨五入位置
                oSettings.RoundPoint = ConvertTaxRoundPoint(oVariableObject.TaxRoundingPointType);
                // ML4層では特掲税はなかったので、固有の設定はない
                oSettings.IsFixed = false;
                // ML4層の計算方法では機能しないが固定値を設定する
                oSettings.TaxSelectionType = Common.Input.EnumTaxSelectionType.User;
                // 計算範囲
                oSettings.TaxSelectionNumber = oVariableObject.TaxRateType == TaxRateTypes.TaxRate1 ? 1 : 2;    // 税率１以外は税率２と判断
            }
        }

        /// <summary>
        /// 税金計算方式の変換
        /// </summary>
        /// <param name="eTaxCalculationTypes">税金計算方式情報</param>
        /// <returns>変換後の税金計算方式情報</returns>
        private static Common.Input.EnumTaxType ConvertTaxType(TaxCalculationTypes eTaxCalculationTypes) {
            // Each of the four tax calculation types maps to exactly one target type. None and any
            // other value reach default and throw.
            switch (eTaxCalculationTypes) {
                case TaxCalculationTypes.TaxIncludedPrice:
                    return Common.Input.EnumTaxType.Included;            // 税込み金額
                case TaxCalculationTypes.TaxExcludedPrice:
                    return Common.Input.EnumTaxType.Excluded;         // 税抜き金額
                case TaxCalculationTypes.ExcludedTax:           // 税込み金額から税金を分離
                    return Common.Input.EnumTaxType.Outside;
                case TaxCalculationTypes.IncludedTax:                  // 消費税
                    return Common.Input.EnumTaxType.Inside;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertTaxType");
            }
        }

        /// <summary>
        /// 端数処理方式の変換
        /// </summary>
        /// <param name="eTaxRoundingTypes">端数処理方式情報</param>
        /// <returns>変換後の端数処理方式情報</returns>
        private static Common.Input.EnumTaxRoundType ConvertTaxRoundType(TaxRoundingTypes eTaxRoundingTypes) {
            // The names mean what RoundingTypes' same names mean: RoundUp rounds up, and
            // RoundUpNearest rounds half up. For example, 12.5 gives 12, 13 and 13, and
            // RoundDownNearest (banker's rounding) gives 12.
            switch (eTaxRoundingTypes) {
                // Each of the four rounding types maps to one target type. Any other value throws.
                case TaxRoundingTypes.RoundDown:
                    return Common.Input.EnumTaxRoundType.RoundDown;          // 切り捨て
                case TaxRoundingTypes.RoundUp:
                    return Common.Input.EnumTaxRoundType.RoundUp;            // 切り上げ
                case TaxRoundingTypes.RoundUpNearest:
                    return Common.Input.EnumTaxRoundType.RoundedNearest;         // 四捨五入
                case TaxRoundingTypes.RoundDownNearest:
                    return Common.Input.EnumTaxRoundType.RoundedEnhance;  // 偶数取り
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertTaxRoundType");
            }
        }
        #endregion
    }
}
