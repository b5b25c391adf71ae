/*
 * Turns a join or AI-symbol variable's stored child variables into editable rows and, once editing
 * ends, turns those rows back into child variables. It also checks which variables date pass-time
 * settings refer to, maps pass-time variable numbers during import and export, and tracks the
 * variable list of a newly created file. BeginEdit fills JoinSettings.Items or
 * SymbolSettings.AIParameter.Items from m_oVariables.GetChildVariables. CommitEdit reads those
 * same row lists, returns the rebuilt children through its out list, clears the rows, and calls
 * DisableSetting and DisableEditParameter on the parent and every child. m_oVariables is assigned
 * in File_Created and is read by BeginEdit, CommitEdit, GetChildItems and CanSavePassTimeSettings.
 */
namespace TELRIVIA.MLV5.MLDesign.Variable
{
    using TELRIVIA.MLV5.Common;
    using TELRIVIA.MLV5.Common.App;
    using TELRIVIA.MLV5.Common.App.Data;
    using TELRIVIA.MLV5.Common.File;
    using TELRIVIA.MLV5.Common.File.Data;
    using TELRIVIA.MLV5.Common.Printer;
    using TELRIVIA.MLV5.Common.Variable;
    using TELRIVIA.MLV5.Common.Variable.Data;
    using TELRIVIA.MLV5.MLDesign.Design;
    using TELRIVIA.MLV5.MLDesign.Variable.UI.View;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows;
    using ManagerBase = TELRIVIA.MLV5.Common.Variable.ManagerBase;

    public partial class Manager : ManagerBase
    {
        #region バリアブル情報 編集開始・終了処理
        /// <summary>
        /// バリアブル情報 編集開始処理
        /// </summary>
        /// <param name="oVariableItem">[IN] バリアブル情報</param>
        /// <returns>
        /// <para>真 = 成功、偽 = 失敗</para>
        /// </returns>
        private bool BeginEdit(VariableItem oVariableItem)
        {
            // Only join variables and symbol variables whose SymbolType is AI get edit rows. Every
            // other type passes through unchanged and the method still returns true.
            if (EnumVariableType.Join == oVariableItem.Type)
            {   // 結合
                // The children of this variable, taken from the current file's list in the order
                // GetChildVariables returns them. Each child becomes one join row.
                List<VariableItem> oVariableItemList = m_oVariables.GetChildVariables(oVariableItem.Number);

                // The list is cleared first, so calling BeginEdit again rebuilds the rows instead
                // of appending a second copy of them.
                oVariableItem.JoinSettings.Items.Clear();

                foreach (VariableItem i in oVariableItemList)
                {
                    EditJoinItem oEditJoinItem = new EditJoinItem();

                    switch (i.Type)
                    {
                        case EnumVariableType.Fix:
                            // A Fix child with IsFixString set is a literal string piece and
                            // becomes a Fixed row. A Fix child without that flag is shown as a
                            // Variable row.
                            if (i.FixSettings.IsFixString)
                            {
                                // Each row holds a clone in exactly one of Fix, Variable and
                                // Character, matching ValueType, and the other two slots are
                                // nulled. CommitEdit reads only the slot that ValueType names.
                                oEditJoinItem.ValueType = EnumJoinValueType.Fixed;
                                oEditJoinItem.Fix = i.Clone() as VariableItem;

                                oEditJoinItem.Variable = null;
                                oEditJoinItem.Character = null;
                            }
                            else
                            {
                                oEditJoinItem.ValueType = EnumJoinValueType.Variable;
                                oEditJoinItem.Variable = i.Clone() as VariableItem;

                                oEditJoinItem.Fix = null;
                                oEditJoinItem.Character = null;
                            }
                            break;

                        case EnumVariableType.Character:
                            oEditJoinItem.ValueType = EnumJoinValueType.Character;
                            oEditJoinItem.Character = i.Clone() as VariableItem;

                            oEditJoinItem.Fix = null;
                            oEditJoinItem.Variable = null;
                            break;

                        // Any other child type, for example a Sequence or DateTime child, is
                        // edited as a Variable row.
                        default:
                            oEditJoinItem.ValueType = EnumJoinValueType.Variable;
                            oEditJoinItem.Variable = i.Clone() as VariableItem;

                            oEditJoinItem.Fix = null;
                            oEditJoinItem.Character = null;
                            break;
                    }

                    // OrgVariable holds the child object taken from the list itself, not a clone.
                    oEditJoinItem.OrgVariable = i;

                    oVariableItem.JoinSettings.Items.Add(oEditJoinItem);
                }
            }
            else if (EnumVariableType.Symbol == oVariableItem.Type && EnumSymbolType.AI == oVariableItem.SymbolSettings.SymbolType)
            {
                // For AI symbols the children form a flat sequence. An AI child opens a row, and
                // the next non-AI child becomes that row's data value.
                List<VariableItem> oVariableItemList = m_oVariables.GetChildVariables(oVariableItem.Number);

                oVariableItem.SymbolSettings.AIParameter.Items.Clear();

                // bAISetting is true while an AI row has been opened and has not yet received its
                // data child. oEditAIItem is the row under construction.
                bool bAISetting = false;

                EditAIItem oEditAIItem = null;

                // Worked example: children [AI a, literal Fix x, variable v, AI b] give three
                // rows. These are {AISetting a, Fixed x}, then {Variable v with no AISetting},
                // then {AISetting b with a placeholder Fix}, the last added after the loop.
                foreach (VariableItem i in oVariableItemList)
                {
                    switch (i.Type)
                    {
                        case EnumVariableType.Fix:
                            {
                                // A Fix child that follows an AI child fills in that AI child's
                                // row. Otherwise it gets a fresh row with no AISetting.
                                if(!bAISetting)
                                {
                                    oEditAIItem = new EditAIItem();
                                }

                                // Resetting the flag means the next AI child starts a new row
                                // instead of adding this finished row a second time.
                                bAISetting = false;

                                if (i.FixSettings.IsFixString)
                                {
                                    oEditAIItem.ValueType = EnumAIValueType.Fixed;
                                    oEditAIItem.Fix = i.Clone() as VariableItem;
                                    oEditAIItem.Variable = null;
                                    // OrgDataVariable receives its own clone of the data child,
                                    // separate from the clone stored in Fix.
                                    oEditAIItem.OrgDataVariable = i.Clone() as VariableItem;

                                    oVariableItem.SymbolSettings.AIParameter.Items.Add(oEditAIItem);
                                }
                                else
                                {
                                    oEditAIItem.ValueType = EnumAIValueType.Variable;
                                    oEditAIItem.Fix = null;
                                    oEditAIItem.Variable = i.Clone() as VariableItem;
                                    oEditAIItem.OrgDataVariable = i.Clone() as VariableItem;

                                    oVariableItem.SymbolSettings.AIParameter.Items.Add(oEditAIItem);
                                }
                            }
                            break;

                        case EnumVariableType.AI:
                            {
                                // Two AI children in a row mean the earlier one never got a data
                                // child. Its row is added as it stands, holding the placeholder
                                // Fix.
                                if (bAISetting)
                                {
                                    oVariableItem.SymbolSettings.AIParameter.Items.Add(oEditAIItem);
                                }

                                bAISetting = true;

                                oEditAIItem = new EditAIItem();

                                oEditAIItem.AISetting = i.Clone() as VariableItem;

                                // This placeholder Fix item stays in the row when no data child
                                // follows. A following Fix child overwrites it, and a following
                                // non-Fix child nulls it.
                                oEditAIItem.Fix = new VariableItem(EnumVariableType.Fix);
                                oEditAIItem.Variable = null;
                                oEditAIItem.OrgDataVariable = null;
                            }
                            break;

                        default:
                            {
                                // Same pairing as the Fix case: the row is reused when an AI child
                                // is waiting and created fresh otherwise.
                                if (!bAISetting)
                                {
                                    oEditAIItem = new EditAIItem();
                                }

                                bAISetting = false;

                                oEditAIItem.ValueType = EnumAIValueType.Variable;
                                oEditAIItem.Fix = null;
                                oEditAIItem.Variable = i.Clone() as VariableItem;
                                oEditAIItem.OrgDataVariable = i.Clone() as VariableItem;

                                oVariableItem.SymbolSettings.AIParameter.Items.Add(oEditAIItem);
                            }
                            break;
                    }
                }

                // A trailing AI child with no data child after it is still kept as a row.
                if (bAISetting)
                {
                    oVariableItem.SymbolSettings.AIParameter.Items.Add(oEditAIItem);
                }
            }
            // Always returns true, since no path here reports failure.
            return true;
        }

        /// <summary>
        /// バリアブル情報 編集終了処理
        /// </summary>
        /// <param name="oVariableItem">[IN] バリアブル情報</param>
        /// <param name="oChildItems">[OUT] 結合バリアブル情報</param>
        /// <returns>
        /// <para>真 = 成功、偽 = 失敗</para>
        /// </returns>
        private bool CommitEdit(VariableItem oVariableItem, out List<VariableItem> oChildItems)
        {
            // oChildItems stays empty for types other than join and AI symbol. For those two types
            // it receives the rebuilt children in row order.
            oChildItems = new List<VariableItem>();

            if (EnumVariableType.Join == oVariableItem.Type)
            {   // 結合
                // A null row is removed before the loops below, which dereference every row they
                // visit.
                if (oVariableItem.JoinSettings.Items.Contains(null))
                {
                    oVariableItem.JoinSettings.Items.Remove(null);
                }
            }
            else if (EnumVariableType.Calculate == oVariableItem.Type)
            {   // 計算
                // Only the CheckDigit calculation carries an item list that is cleaned here. Every
                // other calculation type passes unchanged.
                switch (oVariableItem.CalculateSettings.CalculateType)
                {
                    case EnumCalculateType.CheckDigit:
                        if (oVariableItem.CalculateSettings.CheckDigitSettings.Items.Contains(null))
                        {
                            oVariableItem.CalculateSettings.CheckDigitSettings.Items.Remove(null);
                        }
                        break;

                    default:
                        break;
                }
            }
            else if (EnumVariableType.Symbol == oVariableItem.Type && EnumSymbolType.AI == oVariableItem.SymbolSettings.SymbolType)
            {   // シンボル(AI)
                if (oVariableItem.SymbolSettings.AIParameter.Items.Contains(null))
                {
                    oVariableItem.SymbolSettings.AIParameter.Items.Remove(null);
                }
            }

            if (EnumVariableType.Join == oVariableItem.Type)
            {
                // SetVariableNumber is called on the rows with the parent's number before the rows
                // are converted into children.
                oVariableItem.JoinSettings.Items.SetVariableNumber(oVariableItem.Number);
            }
            else if (EnumVariableType.Symbol == oVariableItem.Type && EnumSymbolType.AI == oVariableItem.SymbolSettings.SymbolType)
            {
                oVariableItem.SymbolSettings.AIParameter.Items.SetVariableNumber(oVariableItem.Number);
            }

            // DisableSetting keeps JoinSettings on a join variable and SymbolSettings on a symbol
            // variable. The row lists read below therefore survive this call.
            DisableSetting(oVariableItem);

            if (EnumVariableType.Join == oVariableItem.Type)
            {   // 結合
                foreach (EditJoinItem i in oVariableItem.JoinSettings.Items)
                {
                    switch (i.ValueType)
                    {
                        case EnumJoinValueType.Fixed:
                            {
                                // Literal pieces are named from the SpecialName.FixString resource
                                // and have IsFixString forced to true, whatever the row held.
                                i.Fix.Name = GetString("SpecialName.FixString");
                                i.Fix.FixSettings.IsFixString = true;

                                oChildItems.Add(i.Fix);
                            }
                            break;

                        case EnumJoinValueType.Character:
                            {
                                // Character pieces are renamed from the SpecialName.Character
                                // resource.
                                i.Character.Name = GetString("SpecialName.Character");
                                oChildItems.Add(i.Character);
                            }
                            break;

                        default:
                            {
                                // Variable rows, and any other ValueType, pass on the clone held
                                // in Variable.
                                oChildItems.Add(i.Variable);
                            }
                            break;
                    }
                }

                // The rows are cleared once they are converted, so the parent keeps no edit rows.
                // BeginEdit rebuilds them the next time editing starts.
                oVariableItem.JoinSettings.Items.Clear();
            }
            else if (EnumVariableType.Symbol == oVariableItem.Type && EnumSymbolType.AI == oVariableItem.SymbolSettings.SymbolType)
            {   // シンボル(AI)
                foreach (EditAIItem i in oVariableItem.SymbolSettings.AIParameter.Items)
                {
                    // A row built without an AI child has a null AISetting and contributes only
                    // its data child.
                    if (null != i.AISetting)
                    {
                        // The AI child is named from AISettingInfo.Class and emitted before its
                        // data child. The output order is therefore AI child, then data child,
                        // which is the pairing BeginEdit reads back.
                        i.AISetting.Name = i.AISetting.AISettingInfo.Class;
                        oChildItems.Add(i.AISetting);
                    }

                    switch (i.ValueType)
                    {
                        case EnumAIValueType.Fixed:
                            {
                                i.Fix.Name = GetString("SpecialName.FixString");
                                i.Fix.FixSettings.IsFixString = true;

                                oChildItems.Add(i.Fix);
                            }
                            break;

                        case EnumAIValueType.Variable:
                            {
                                oChildItems.Add(i.Variable);
                            }
                            break;

                        // A row whose ValueType is neither Fixed nor Variable adds no data child,
                        // only its AI child if it has one.
                        default:
                            break;
                    }
                }

                oVariableItem.SymbolSettings.AIParameter.Items.Clear();

                // The names of all current variables plus the parent's own name, used in the
                // renaming pass below. That pass runs only in this AI-symbol branch, not for
                // joins.
                List<string> sVariableNameList = m_oVariables.GetNames();

                sVariableNameList.Add(oVariableItem.Name);

                foreach (VariableItem i in oChildItems)
                {
                    string sName;

                    // Only children flagged IsNewChild whose name is already taken are renamed,
                    // through GetPasteName with a limit of 128. Each new name joins the list, so a
                    // later new child is checked against it too. For example, two new literal
                    // children share the FixString name; if that name is already taken, both are
                    // renamed in turn.
                    if (i.IsNewChild && sVariableNameList.Contains(i.Name) && LibString.GetPasteName(sVariableNameList, i.Name, 128, out sName))
                    {
                        i.Name = sName;

                        sVariableNameList.Add(sName);
                    }
                }
            }

            // Edit parameters are trimmed on the parent and on each child. Each child also loses
            // every settings block that does not match its own type.
            DisableEditParameter(oVariableItem);

            foreach (VariableItem i in oChildItems)
            {
                DisableSetting(i);
                DisableEditParameter(i);
            }

            // Always returns true, since no path here reports failure.
            return true;
        }

        /// <summary>
        /// 設定無効化処理
        /// </summary>
        /// <param name="oVariableItem">[IN] バリアブル情報</param>
        private void DisableSetting(VariableItem oVariableItem)
        {
            // Each settings block is nulled unless the item's Type is the one that uses it, so at
            // most one of these blocks stays non-null. A type not listed here loses all of them.
            if (EnumVariableType.Input != oVariableItem.Type)
            {
                oVariableItem.InputSettings = null;
            }

            if (EnumVariableType.Fix != oVariableItem.Type)
            {
                oVariableItem.FixSettings = null;
            }

            if (EnumVariableType.Copy != oVariableItem.Type)
            {
                oVariableItem.CopySettings = null;
            }

            if (EnumVariableType.Join != oVariableItem.Type)
            {
                oVariableItem.JoinSettings = null;
            }

            if (EnumVariableType.Sequence != oVariableItem.Type)
            {
                oVariableItem.SequenceSettings = null;
            }

            if (EnumVariableType.DateTime != oVariableItem.Type)
            {
                oVariableItem.DateTimeSettings = null;
            }

            if (EnumVariableType.Calculate != oVariableItem.Type)
            {
                oVariableItem.CalculateSettings = null;
            }

            if (EnumVariableType.Condition != oVariableItem.Type)
            {
                oVariableItem.ConditionSettings = null;
            }

            if (EnumVariableType.Symbol != oVariableItem.Type)
            {
                oVariableItem.SymbolSettings = null;
            }

            if (EnumVariableType.System != oVariableItem.Type)
            {
                oVariableItem.SystemSettings = null;
            }

            if (EnumVariableType.Character != oVariableItem.Type)
            {
                oVariableItem.CharacterSettings = null;
            }

            if (EnumVariableType.AI != oVariableItem.Type)
            {
                oVariableItem.AISettingInfo = null;
            }

            if (EnumVariableType.RFID != oVariableItem.Type)
            {
                oVariableItem.RfidSettings = null;
            }
        }

        /// <summary>
        /// 編集パラメータ無効化処理
        /// </summary>
        /// <param name="oVariableItem">[IN] バリアブル情報</param>
        private void DisableEditParameter(VariableItem oVariableItem)
        {
            // EditParameterType decides which edit steps stay on. None turns off every listed
            // step. Table leaves table conversion as it was. Binary leaves table conversion, comma
            // edit, added characters, alignment and zero filling as they were.
            switch (oVariableItem.EditParameterType)
            {
                case EnumEditParameterType.None:
                    {
                        oVariableItem.EditParameter.TableConvertSettings.IsEnabled = false;
                        oVariableItem.EditParameter.RemoveLineFeed = false;
                        oVariableItem.EditParameter.RemoveCharacterSettings.IsEnabled = false;
                        oVariableItem.EditParameter.TaxEditSettings.IsEnabled = false;
                        oVariableItem.EditParameter.CommaEdit = EnumCommaEdit.None;
                        oVariableItem.EditParameter.PriceSymbolSettings.IsEnabled = false;
                        oVariableItem.EditParameter.AddCharacterSettings.IsEnabled = false;
                        oVariableItem.EditParameter.Alignment = EnumAlignmentEdit.None;
                        oVariableItem.EditParameter.ReplaceSettings.IsEnabled = false;
                        oVariableItem.EditParameter.ZeroFilling = false;
                    }
                    break;

                case EnumEditParameterType.Table:
                    {
                        oVariableItem.EditParameter.RemoveLineFeed = false;
                        oVariableItem.EditParameter.RemoveCharacterSettings.IsEnabled = false;
                        oVariableItem.EditParameter.TaxEditSettings.IsEnabled = false;
                        oVariableItem.EditParameter.CommaEdit = EnumCommaEdit.None;
                        oVariableItem.EditParameter.PriceSymbolSettings.IsEnabled = false;
                        oVariableItem.EditParameter.AddCharacterSettings.IsEnabled = false;
                        oVariableItem.EditParameter.Alignment = EnumAlignmentEdit.None;
                        oVariableItem.EditParameter.ReplaceSettings.IsEnabled = false;
                        oVariableItem.EditParameter.ZeroFilling = false;
                    }
                    break;

                case EnumEditParameterType.Binary:
                    {
                        oVariableItem.EditParameter.RemoveLineFeed = false;
                        oVariableItem.EditParameter.RemoveCharacterSettings.IsEnabled = false;
                        oVariableItem.EditParameter.TaxEditSettings.IsEnabled = false;
                        oVariableItem.EditParameter.PriceSymbolSettings.IsEnabled = false;
                        oVariableItem.EditParameter.ReplaceSettings.IsEnabled = false;
                    }
                    break;

                // Any other value leaves every edit step unchanged.
                case 0:
                default:
                    break;
            }

            // SpecialEditSettings may be null. When it is present, it is turned off whenever
            // CanSpecialEdit returns false, whatever EditParameterType is.
            if (null != oVariableItem.EditParameter.SpecialEditSettings)
            {
                if (!oVariableItem.CanSpecialEdit())
                {
                    oVariableItem.EditParameter.SpecialEditSettings.IsEnabled = false;
                }
            }
        }
        #endregion

        #region バリアブル情報 変数・パラメータ使用確認処理
        /// <summary>
        /// バリアブル情報 変数・パラメータ使用確認処理(子バリアブル考慮済み)
        /// </summary> 
        /// <returns>
        /// <para>バリアブル情報</para>
        /// </returns>
        /// <param name="oVariables">[IN] バリアブル情報リスト</param>
        /// <param name="bChild">[OUT] 子バリアブル取得有無</param>
        private List<VariableItem> GetChildItems(List<VariableItem> oVariables, out bool bChild)
        {
            // bChild becomes true as soon as one item is expanded into its relation group.
            bChild = false;

            List<VariableItem> oVariableItems = new List<VariableItem>();

            foreach (VariableItem i in oVariables)
            {
                // Join variables, symbol variables and child variables bring in their whole group
                // from GetRelationVariables. Any other item is added as itself. For example, [join
                // J, plain P] yields J's relation group followed by P, with bChild true.
                if (EnumVariableType.Join == i.Type
                 || EnumVariableType.Symbol == i.Type
                 || i.IsChild)
                {
                    bChild = true;

                    foreach (VariableItem j in m_oVariables.GetRelationVariables(i.Number))
                    {
                        // Contains keeps each variable once and in first-seen order, even when
                        // groups overlap or an item was already added.
                        if (!oVariableItems.Contains(j))
                        {
                            oVariableItems.Add(j);
                        }
                    }
                }
                else
                {
                    if (!oVariableItems.Contains(i))
                    {
                        oVariableItems.Add(i);
                    }
                }
            }

            return oVariableItems;
        }

        /// <summary>
        /// バリアブル情報番号リスト 格納処理
        /// </summary>
        /// <param name="oVariableNumberList">[IN/OUT] 格納先テーブル</param>
        /// <param name="oNumber">[IN] バリアブル番号</param>
        private void EntryVariableNumberList(List<VariableNumber> oVariableNumberList, VariableNumber oNumber)
        {
            // A number is added only if it is not already present, so the list stays free of
            // duplicates under VariableNumber's equality.
            if (!oVariableNumberList.Contains(oNumber))
            {
                oVariableNumberList.Add(oNumber);
            }
        }

        /// <summary>
        /// 経過時間 参照バリアブル情報取得処理
        /// </summary>
        /// <param name="oPassTimeSettings">[IN] 経過時間情報</param>
        /// <param name="nLevel">[IN] 階層</param>
        /// <param name="oVariables">[IN] Globalバリアブル情報リスト</param>
        /// <param name="oReferVariables">[IN/OUT] 参照バリアブル情報リスト</param>
        /// <param name="sError">[OUT] エラー内容</param>
        /// <returns>
        /// <para>真 = 成功、偽 = 失敗</para>
        /// </returns>
        private bool GetPassTimeSettingsReferVariable(PassTimeSettings oPassTimeSettings, int nLevel, ArrayOfVariable oVariables, List<VariableItem> oReferVariables, out string sError)
        {
            sError = string.Empty;

            // Only settings with IsPassTime on and Type set to Variable refer to other variables.
            // In every other case nothing is added and the result is true.
            if (!oPassTimeSettings.IsPassTime)
            {
                return true;
            }

            if (EnumPassTimeType.Variable != oPassTimeSettings.Type)
            {
                return true;
            }

            // Year, month, day, hour and minute can each name a variable. A slot whose number is
            // not valid is unused and is skipped.
            List<VariableNumber> oNumbers = new List<VariableNumber>();

            oNumbers.Add(oPassTimeSettings.VariableYear);
            oNumbers.Add(oPassTimeSettings.VariableMonth);
            oNumbers.Add(oPassTimeSettings.VariableDay);
            oNumbers.Add(oPassTimeSettings.VariableHour);
            oNumbers.Add(oPassTimeSettings.VariableMin);

            foreach (VariableNumber i in oNumbers)
            {
                if (i.IsValid)
                {
                    VariableItem oVariableItem = oVariables.GetVariable(i);
                    // A valid number that has no variable in oVariables fails the whole call with
                    // the W_PassTimeTargetVariableNotFound message.
                    if (null == oVariableItem)
                    {
                        sError = GetString("MessageBoxText.W_PassTimeTargetVariableNotFound");
                        return false;
                    }

                    // A variable already in oReferVariables is skipped, so several slots naming
                    // the same variable visit it once. Otherwise GetReferVariable walks it at
                    // nLevel, and a failure there ends the loop with that call's sError.
                    if (!oReferVariables.Contains(oVariableItem)
                     && !GetReferVariable(nLevel, oVariableItem, oVariables, oReferVariables, out sError))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 経過時間インポート結果 設定処理
        /// </summary>
        /// <param name="oImportVariableInfo"> ImportVariableInfo </param>
        /// <param name="oImportInfo"> ImportInformation </param>
        private void SetPassTimeSettingsImportResult(ImportVariableInfo oImportVariableInfo, ImportInformation oImportInfo)
        {
            // This method writes into the Local copy's pass-time settings, while the source
            // numbers are read from the Global copy.
            PassTimeSettings oImportVariableSettings = oImportVariableInfo.Local.DateTimeSettings.PassTimeSettings;
            PassTimeSettings oLocalVariableSettings = oImportVariableInfo.Global.DateTimeSettings.PassTimeSettings;

            // Only variable-based pass time holds numbers to translate, so the other cases return
            // with nothing changed.
            if (!oImportVariableSettings.IsPassTime)
            {
                return;
            }

            if (EnumPassTimeType.Variable != oImportVariableSettings.Type)
            {
                return;
            }

            // バリアブル年
            if (oImportVariableSettings.VariableYear.IsValid)
            {
                // Each valid slot in the Local copy is replaced by a clone of the local number
                // that GetLocalNumber maps from the same slot in the Global copy. Slots that are
                // not valid keep their value.
                VariableNumber oVariableLocalNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oLocalVariableSettings.VariableYear);

                oImportVariableSettings.VariableYear = oVariableLocalNumber.Clone() as VariableNumber;
            }

            // バリアブル月
            if (oImportVariableSettings.VariableMonth.IsValid)
            {
                VariableNumber oVariableLocalNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oLocalVariableSettings.VariableMonth);

                oImportVariableSettings.VariableMonth = oVariableLocalNumber.Clone() as VariableNumber;
            }

            // バリアブル日
            if (oImportVariableSettings.VariableDay.IsValid)
            {
                VariableNumber oVariableLocalNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oLocalVariableSettings.VariableDay);

                oImportVariableSettings.VariableDay = oVariableLocalNumber.Clone() as VariableNumber;
            }

            // バリアブル時
            if (oImportVariableSettings.VariableHour.IsValid)
            {
                VariableNumber oVariableLocalNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oLocalVariableSettings.VariableHour);

                oImportVariableSettings.VariableHour = oVariableLocalNumber.Clone() as VariableNumber;
            }

            // バリアブル分
            if (oImportVariableSettings.VariableMin.IsValid)
            {
                VariableNumber oVariableLocalNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oLocalVariableSettings.VariableMin);

                oImportVariableSettings.VariableMin = oVariableLocalNumber.Clone() as VariableNumber;
            }
        }

        /// <summary>
        /// 経過時間エクスポート結果 設定処理
        /// </summary>
        /// <param name="oExportVariableInfo"> ExportVariableInfo </param>
        /// <param name="oExportInfo"> ExportInformation </param>
        private void SetPassTimeSettingsExportResult(ExportVariableInfo oExportVariableInfo, ExportInformation oExportInfo)
        {
            // Export runs the other way. It writes into the Global copy, with numbers looked up
            // from the Local copy through GetGlobalNumber.
            PassTimeSettings oExportVariableSettings = oExportVariableInfo.Global.DateTimeSettings.PassTimeSettings;
            PassTimeSettings oLocalVariableSettings = oExportVariableInfo.Local.DateTimeSettings.PassTimeSettings;

            if (!oExportVariableSettings.IsPassTime)
            {
                return;
            }

            if (EnumPassTimeType.Variable != oExportVariableSettings.Type)
            {
                return;
            }

            // バリアブル年
            if (oExportVariableSettings.VariableYear.IsValid)
            {
                // Each valid slot gets a clone of the global number mapped from the Local copy's
                // matching slot. The other slots are left as they are.
                VariableNumber oVariableGlobalNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oLocalVariableSettings.VariableYear);

                oExportVariableSettings.VariableYear = oVariableGlobalNumber.Clone() as VariableNumber;
            }

            // バリアブル月
            if (oExportVariableSettings.VariableMonth.IsValid)
            {
                VariableNumber oVariableGlobalNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oLocalVariableSettings.VariableMonth);

                oExportVariableSettings.VariableMonth = oVariableGlobalNumber.Clone() as VariableNumber;
            }

            // バリアブル日
            if (oExportVariableSettings.VariableDay.IsValid)
            {
                VariableNumber oVariableGlobalNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oLocalVariableSettings.VariableDay);

                oExportVariableSettings.VariableDay = oVariableGlobalNumber.Clone() as VariableNumber;
            }

            // バリアブル時
            if (oExportVariableSettings.VariableHour.IsValid)
            {
                VariableNumber oVariableGlobalNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oLocalVariableSettings.VariableHour);

                oExportVariableSettings.VariableHour = oVariableGlobalNumber.Clone() as VariableNumber;
            }

            // バリアブル分
            if (oExportVariableSettings.VariableMin.IsValid)
            {
                VariableNumber oVariableGlobalNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oLocalVariableSettings.VariableMin);

                oExportVariableSettings.VariableMin = oVariableGlobalNumber.Clone() as VariableNumber;
            }
        }

        /// <summary>
        /// 経過時間設定保存可能情報 有効バリアブル確認処理
        /// </summary>
        /// <param name="oDateTimeVariable">[IN] 日付バリアブル情報</param>
        /// <param name="sError">[OUT] エラー内容</param>
        /// <returns>
        /// <para>真 = 成功、偽 = 失敗</para>
        /// </returns>
        private bool CanSavePassTimeSettings(VariableItem oDateTimeVariable, out string sError)
        {
            sError = string.Empty;

            // DateTimeSettings is dereferenced without a null check, so callers pass a date
            // variable here.
            PassTimeSettings oPassTimeSettings = oDateTimeVariable.DateTimeSettings.PassTimeSettings;

            if (!oPassTimeSettings.IsPassTime)
            {
                return true;
            }

            if (EnumPassTimeType.Variable != oPassTimeSettings.Type)
            {
                return true;
            }

            // These are the variables that GetAddVariable returns for this date variable in Edit
            // mode. Every variable named by a valid pass-time slot must be one of them.
            List<VariableItem> oAddVariables = GetAddVariable(EnumSetVariableType.Edit, oDateTimeVariable.Number);

            List<VariableNumber> oNumbers = new List<VariableNumber>();

            oNumbers.Add(oPassTimeSettings.VariableYear);
            oNumbers.Add(oPassTimeSettings.VariableMonth);
            oNumbers.Add(oPassTimeSettings.VariableDay);
            oNumbers.Add(oPassTimeSettings.VariableHour);
            oNumbers.Add(oPassTimeSettings.VariableMin);

            foreach (VariableNumber i in oNumbers)
            {
                if (i.IsValid)
                {
                    VariableItem oVariableItem = m_oVariables.GetVariable(i);
                    if (null == oVariableItem)
                    {
                        // A missing variable and a variable outside the allowed list give two
                        // different messages. Both are formatted with the date variable's name.
                        sError = string.Format(GetString("CanSaveMessage.W_AddVariableNoExist"), oDateTimeVariable.Name);
                        return false;
                    }

                    if (!oAddVariables.Contains(oVariableItem))
                    {
                        sError = string.Format(GetString("CanSaveMessage.W_AddVariableInvalid"), oDateTimeVariable.Name);
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion

        #region RFIDバーコード処理
        /// <summary>
        /// RFIDバーコード AIデータ変換処理
        /// </summary>
        /// <param name="oPrinter"> Printer </param>
        /// <param name="sAI"> 文字列化された AI </param>
        /// <returns>
        /// <para>変換後データ</para>
        /// </returns>
        private byte[] GetRfidBarcodeAIDataArray(Printer oPrinter, string sAI)
        {
            // The AI text is wrapped in parentheses, so "01" becomes "(01)". CodePageConvert then
            // turns the result into the byte array returned for this printer.
            StringBuilder sb = new StringBuilder();

            sb.Append("(");
            sb.Append(sAI);
            sb.Append(")");

            return CodePageConvert(oPrinter, sb.ToString());
        }
        #endregion

        #region 日付バリアブル設定情報 日付フォーマット確認処理
        /// <summary>
        /// 日付バリアブル情報 日付フォーマット確認処理
        /// </summary>
        /// <param name="oDateTimeSettings">[IN] 日付バリアブル情報</param>
        /// <returns>
        /// <para>真 = 有効、偽 = 無効</para>
        /// </returns>
        private bool CheckDateTimeReferencedVariableFormat(DateTimeSettings oDateTimeSettings)
        {
            // Null settings give false. The method returns true only when IsInput is set and the
            // format is either not valid or weekday-only. Every other combination returns false.
            if (null == oDateTimeSettings)
            {
                return false;
            }

            if (oDateTimeSettings.IsInput && !oDateTimeSettings.DateTimeFormatSettings.IsValid)
            {   // 無効なフォーマットの場合
                return true;
            }
            else if (oDateTimeSettings.IsInput && oDateTimeSettings.DateTimeFormatSettings.IsWeekOnly)
            {   // 曜日フォーマットオンリーの場合
                return true;
            }
            return false;
        }
        #endregion

        #region イベント処理
        /// <summary>
        /// ファイル作成完了イベント
        /// </summary>
        /// <param name="eFileType">ファイル種別</param>
        /// <param name="oMLFile">MLファイル</param>
        /// <remarks>
        /// <para>発火条件 : ファイルを作成が完了したとき</para>
        /// <para>イベント元 : ファイルマネージャー</para>
        /// </remarks>
        private void File_Created(EnumFileType eFileType, MLFile oMLFile)
        {
            // Any exception is passed to HandleException with false, so it does not leave the
            // event handler.
            try
            {
                // Layout, HeadTail and Global files supply their variable list. For any other file
                // type m_oVariables becomes null, and the view receives that null as well.
                if (EnumFileType.Layout == eFileType
                 || EnumFileType.HeadTail == eFileType
                 || EnumFileType.Global == eFileType)
                {
                    m_oVariables = oMLFile.Variables;
                }
                else
                {
                    m_oVariables = null;
                }

                // The view is given the same value that m_oVariables now holds.
                VariableInfoView.Instance.Variables = m_oVariables;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        #endregion
    }
}
