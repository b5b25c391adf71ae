/*
 * Keeps the input items bound to global variables in step with the current global variable list,
 * and records each change in an undo object. CreateGlobalInputItems removes input items whose
 * global variable is gone, adds items for new variables, and pushes changed variable settings into
 * existing items through SetVariableSetting. It then rebuilds any stored expression whose variable
 * tokens no longer match the referenced item's name. CanTransPriceEdit decides when price
 * formatting has to be carried over. A caller opens an UndoObject with Begin, passes it to these
 * methods so each edit is logged before the object changes, and finishes with Commit.
 */
using DevExpress.Xpf.Grid.TreeList;
using DevExpress.Xpf.Ribbon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.InputSetting
{
    public abstract partial class ManagerBase : TELRIVIA.MLV5.Common.Input.ManagerBase
    {
        /// <summary>
        /// Runs in four passes: remove, add, update settings, refresh expressions.
        /// oBackupInputItems is the set of items to compare against the global variables in
        /// targetInputItems. Returns true if any item was removed, added or had its variable
        /// settings changed. Expression rebuilds in the last pass are logged to oUndo but do not
        /// affect the return value.
        /// </summary>
        protected bool CreateGlobalInputItems(UndoObject oUndo, List<Input.Data.Input> oBackupInputItems)
        {
            bool bRet = false;
            // Its GlobalVariables list is the reference for every pass below: items are matched to
            // variables by variable number.
            TargetInputItems targetInputItems = new TargetInputItems();

            //----------------------------------------------------------
            // 削除
            //----------------------------------------------------------
            List<Input.Data.Input> oRemoveInputItems = new List<Input.Data.Input>();
            // Print-number items never count as orphans, even if their variable number has no
            // global variable.
            foreach (Input.Data.Input input in oBackupInputItems)
            {
                // 連番以外で
                // グローバルスコープ
                // 変数情報がない
                if ((!input.IsPrintNumber) &&
                    (input.VariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global) &&
                    (targetInputItems.GlobalVariables.GetVariable(input.VariableNumber) == null))
                {
                    oRemoveInputItems.Add(input);
                }
            }
            if (oRemoveInputItems.Count > 0)
            {
                bRet = true;

                // Each orphan may match several live items in InputSettings.InputObjects, so all
                // live Input items with the same number and Global reference are collected.
                List<Input.Data.Input> oSearchItems = new List<Input.Data.Input>();
                foreach (Input.Data.Input input in oRemoveInputItems)
                {
                    foreach (Input.Data.InputObject inputObject in InputSettings.InputObjects)
                    {
                        if (inputObject is Input.Data.Input)
                        {
                            Input.Data.Input inp = inputObject as Input.Data.Input;
                            if (input.VariableNumber.Equals(inp.VariableNumber) &&
                                (inp.VariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global))
                            {
                                oSearchItems.Add(inp);
                                // The undo entry stores the backup item at the index the live item
                                // holds now. It has to be written before the removal below,
                                // because the index is looked up in the live collection when Add
                                // is called.
                                oUndo.Add(ManagerBase.EnumObjectEditType.Remove, input, inp);
                            }
                        }
                    }
                }
                // Removal waits for a separate pass so InputObjects is not changed while the loop
                // above is enumerating it.
                foreach (Input.Data.Input input in oSearchItems)
                {
                    InputSettings.InputObjects.Remove(input);
                }
                // Z-order and input order are recomputed only when something was removed, so the
                // remaining objects get their order values back over the shorter collection.
                InputSettings.InputObjects.RenumberZOrder();
                InputSettings.InputObjects.RenumberInputOrder();
            }

            //----------------------------------------------------------
            // 追加
            //----------------------------------------------------------
            List<Input.Data.Input> oIgnoreRemoveItems = new List<Input.Data.Input>();
            // Any global variable without a live Global input item gets a new item with a fresh
            // object ID.
            foreach (Variable.Data.VariableItem v in targetInputItems.GlobalVariables)
            {
                // グローバルスコープ
                Input.Data.Input input = InputSettings.InputObjects.GetInputItem(Variable.EnumVariableReference.Global, v.Number);
                if (input == null)
                {
                    bRet = true;
                    input = new Input.Data.Input(
                        InputSettings.InputObjects.GetNewObjectID(),
                        TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global,
                        v);

                    // bAll is true, so a new item also takes the variable's price formatting and
                    // input-check defaults (see SetVariableSetting).
                    SetVariableSetting(input, TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global, v, true, oUndo);
                    AutoSizeInputObject(input, true);
                    SetAutoPosition(input);
                    // The object is sized and placed before it joins the collection.
                    InputSettings.InputObjects.AddNewObject(input);

                    // Remembered so the settings pass does not apply the variable a second time to
                    // an item created just now.
                    oIgnoreRemoveItems.Add(input);

                    // Logged after AddNewObject so that IndexOf finds the new object's position.
                    oUndo.Add(ManagerBase.EnumObjectEditType.Add, input);
                }
            }

            //----------------------------------------------------------
            // 設定変更
            //----------------------------------------------------------
            foreach (Variable.Data.VariableItem v in targetInputItems.GlobalVariables)
            {
                // Only the first backup item that matches each global variable is considered,
                // because both outcomes below end with break.
                foreach (Input.Data.Input input in oBackupInputItems)
                {
                    // グローバルスコープ
                    if (input.VariableNumber.Equals(v.Number) && (input.VariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global))
                    {
                        // A false result from SetVariableSetting means nothing differed, so bRet
                        // is left as it was.
                        if (oIgnoreRemoveItems.Contains(input) || !SetVariableSetting(input, TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global, v, false, oUndo))
                        {
                            break;
                        }
                        bRet = true;
                        break;
                    }
                }
            }

            // This pass works on every input item. Renamed or re-created items can leave stale
            // names in the expression tokens of other items.
            List<Input.Data.Input> oInputs = InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All);
            foreach (Input.Data.Input input in oInputs)
            {
                if (input.EditDisplaySettings != null)
                {
                    if (input.EditDisplaySettings.IsEditDisplay &&
                        (input.EditDisplaySettings.EditType == EnumEditType.Expression))
                    {
                        ExpressionSettings es = input.EditDisplaySettings.EditTypeSettings as ExpressionSettings;
                        if (es != null)
                        {
                            // bEdit becomes true at the first variable token that is out of date.
                            // One stale token is enough to rebuild the whole expression.
                            bool bEdit = false;
                            foreach (Input.Data.MLCalculateOperator o in es.Operators)
                            {
                                if (o.TokenClass == EnumTokenClass.VARIABLE)
                                {
                                    // A variable operator's Key holds the object ID of the item it
                                    // refers to. Tokens whose item cannot be resolved are not
                                    // treated as stale.
                                    Input.Data.Input oConvertInput = InputSettings.InputObjects.GetObject(o.Key as string) as Input.Data.Input;
                                    if (oConvertInput != null)
                                    {
                                        // A token is stale when its text differs from
                                        // "[Name,SPos,EPos]". For example, the token "[Price,0,3]"
                                        // becomes stale once the referenced item is renamed to
                                        // "Cost", because the expected text is now "[Cost,0,3]".
                                        if (o.Token != string.Format("[{0},{1},{2}]", oConvertInput.Name, o.SPos, o.EPos))
                                        {
                                            bEdit = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (bEdit)
                            {
                                // The input is logged before CreateExpression rewrites its
                                // settings, so undo can restore the old expression.
                                oUndo.Add(ManagerBase.EnumObjectEditType.Edit, input);
                                es.CreateExpression(oInputs);
                            }
                        }
                    }
                }
                // The same staleness check, applied to the print-number expression. It runs only
                // while that expression is in use.
                if (input.IsPrintNumber &&
                    input.IsUsingPrintNumberSettings)
                {
                    ExpressionSettings es = input.PrintNumberSettings;
                    if (es != null)
                    {
                        bool bEdit = false;
                        foreach (Input.Data.MLCalculateOperator o in es.Operators)
                        {
                            if (o.TokenClass == EnumTokenClass.VARIABLE)
                            {
                                Input.Data.Input oConvertInput = InputSettings.InputObjects.GetObject(o.Key as string) as Input.Data.Input;
                                if (oConvertInput != null)
                                {
                                    if (o.Token != string.Format("[{0},{1},{2}]", oConvertInput.Name, o.SPos, o.EPos))
                                    {
                                        bEdit = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (bEdit)
                        {
                            oUndo.Add(ManagerBase.EnumObjectEditType.Edit, input);
                            es.CreateExpression(oInputs);
                        }
                    }
                }
                // The same check again, for the condition expression used by the input check.
                if ((input.InputCheckSettings != null) &&
                    input.InputCheckSettings.IsInputCheck &&
                    (input.InputCheckSettings.OtherCheckType == EnumOtherCheckType.Condition))
                {
                    ConditionSettings cs = input.InputCheckSettings.OtherCheckTypeSettings as ConditionSettings;
                    if (cs != null)
                    {
                        bool bEdit = false;
                        foreach (Input.Data.MLCalculateOperator o in cs.Operators)
                        {
                            if (o.TokenClass == EnumTokenClass.VARIABLE)
                            {
                                Input.Data.Input oConvertInput = InputSettings.InputObjects.GetObject(o.Key as string) as Input.Data.Input;
                                if (oConvertInput != null)
                                {
                                    if (o.Token != string.Format("[{0},{1},{2}]", oConvertInput.Name, o.SPos, o.EPos))
                                    {
                                        bEdit = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (bEdit)
                        {
                            oUndo.Add(ManagerBase.EnumObjectEditType.Edit, input);
                            cs.CreateExpression(oInputs);
                        }
                    }
                }
            }

            // bRet reflects removals, additions and settings updates only.
            return bRet;
        }

        /// <summary>
        /// Decides whether the variable's price formatting should be copied into the item. When
        /// edit display is on, only an edit type of Price qualifies. When it is off, any price
        /// option on the variable qualifies: tax, comma, price symbol, alignment or zero filling.
        /// Failing that, the same options in a PriceSettings object the item still holds also
        /// qualify.
        /// </summary>
        protected bool CanTransPriceEdit(Input.Data.Input oInput, Variable.Data.VariableItem oVariableItem)
        {
            // With edit display on and a non-Price edit type, control falls through to return
            // false.
            if (oInput.EditDisplaySettings.IsEditDisplay)
            {
                if (oInput.EditDisplaySettings.EditType == EnumEditType.Price)
                {
                    return true;
                }
            }
            else
            {
                if (oVariableItem.EditParameter.TaxEditSettings.IsEnabled ||
                    (oVariableItem.EditParameter.CommaEdit != Variable.EnumCommaEdit.None) ||
                    oVariableItem.EditParameter.PriceSymbolSettings.IsEnabled ||
                    (oVariableItem.EditParameter.Alignment != Variable.EnumAlignmentEdit.None) ||
                    oVariableItem.EditParameter.ZeroFilling)
                {
                    return true;
                }
                // EditTypeSettings can still hold a PriceSettings object from earlier even while
                // edit display is off.
                PriceSettings ps = oInput.EditDisplaySettings.EditTypeSettings as PriceSettings;
                if (ps != null)
                {
                    if (ps.TaxEditSettings.IsEnabled ||
                        (ps.CommaEdit != EnumCommaEdit.None) ||
                        ps.PriceSymbolSettings.IsEnabled ||
                        (ps.Alignment != EnumAlignmentEdit.None) ||
                        ps.ZeroFilling)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compares one input item with its variable and, if anything differs, copies the
        /// variable's settings into the item. The item is logged to oUndo first when oUndo is not
        /// null. Returns whether the item changed. The local bRet only marks differences that
        /// affect the item's size and triggers a resize at the end. Every place that sets bRet also
        /// sets bChanged, so a resize always follows an applied change. bAll adds the price and
        /// input-check defaults and is meant for items being set up.
        /// </summary>
        protected bool SetVariableSetting(Input.Data.Input oInput, Variable.EnumVariableReference eVariableReference, Variable.Data.VariableItem oVariableItem, bool bAll, UndoObject oUndo)
        {
            bool bRet = false;      // 追加/削除が必要の場合はtrue
            bool bChanged = false;  // 各項目が変更されてくる場合はtrue
            bool bInputLengthChanged = false;   // InputLengthを変更した場合はtrue
            
            //【名称】
            if (!oInput.Name.Equals(oVariableItem.Name))
            {
                bRet = true;
                bChanged = true;
            }
            //【入力桁数】
            if (oInput.InputLength != oVariableItem.InputLength)
            {
                // The new length is adopted only if the user never narrowed it or it would now
                // exceed the limit. For example, length 10 with max 10 and a variable length of 8
                // becomes 8. Length 5 with max 10 and a variable length of 3 becomes 3. Length 5
                // with max 10 and a variable length of 8 stays 5.
                if (oInput.InputLength == oInput.InputMaxLength)
                {
                    // 上限が同じ
                    bRet = true;
                    bChanged = true;
                    bInputLengthChanged = true;
                }
                else if (oInput.InputLength > oVariableItem.InputLength)
                {
                    // 上限値が小さくなる
                    bRet = true;
                    bChanged = true;
                    bInputLengthChanged = true;
                }
            }
            //【変数の桁数】
            if (oInput.VariableLength != oVariableItem.Length)
            {
                bRet = true;
                bChanged = true;
            }
            //【16進数】
            if (oInput.IsHex != oVariableItem.IsHex)
            {
                // The hex flag changes content only, so it does not trigger a resize.
                bChanged = true;
            }
            //【グラフィック】
            if (oInput.IsGraphic != oVariableItem.IsGraphic)
            {
                bChanged = true;
                // A change in the graphic flag forces a resize only when the item currently shows
                // a graphic list.
                if (oInput.IsShownGraphicList(false))
                {
                    // 画像表示タイプだった場合は追加/削除が必要
                    bRet = true;
                }
            }
            else if (oInput.IsGraphic && oVariableItem.IsGraphic && (oInput.IsPathGraphic != oVariableItem.IsPathGraphic()))
            {
                // Switching between path-based and other graphics while both sides are graphic
                // always needs a resize.
                bChanged = true;
                bRet = true;
            }
            //【日時入力】
            if (oInput.IsInputDateTime != oVariableItem.IsInputDateTime)
            {
                bChanged = true;
                // A change in the date-time flag resizes only if a calendar is shown. A changed
                // format (next branch) follows the same rule.
                if (oInput.IsShownCalendar(false))
                {
                    // カレンダー表示タイプだった場合は追加/削除が必要
                    bRet = true;
                }
            }
            else if (oInput.IsInputDateTime && oVariableItem.IsInputDateTime && oInput.InputDateTimeFormat != oVariableItem.InputDateTimeFormat)
            {
                bChanged = true;
                if (oInput.IsShownCalendar(false))
                {
                    // カレンダー表示タイプだった場合は追加/削除が必要
                    bRet = true;
                }
            }
            //【テーブル選択する】
            if (oInput.InputMaxLength != oVariableItem.InputLength)
            {
                // This also covers the case where the length above was kept. For example, length 5
                // with max 10 and a variable length of 8 still changes the maximum to 8.
                bChanged = true;
            }
            //------------------------------------------------------------------------------------
            //【テーブル変換する】
            if (oInput.HasVariableTable != oVariableItem.HasTableSettings)
            {
                // Gaining or losing table conversion changes the item's layout, so it also
                // resizes.
                bChanged = true;
                bRet = true;
            }
            else if (oVariableItem.HasTableSettings)
            {
                // The convert key is compared as an object ID, resolved with the same variable
                // reference as the item.
                if (
                    (oVariableItem.HasTableSettings && oInput.TableDisplaySettings.TableReference != oVariableItem.EditParameter.TableConvertSettings.TableReference) ||
                    (oVariableItem.HasTableSettings && oInput.TableDisplaySettings.TableName != oVariableItem.EditParameter.TableConvertSettings.TableName) ||
                    (oVariableItem.HasTableSettings && oInput.TableDisplaySettings.TableCell != oVariableItem.EditParameter.TableConvertSettings.TableCell) ||
                    (oVariableItem.HasTableSettings && oInput.TableDisplaySettings.IsConverKey != oVariableItem.EditParameter.TableConvertSettings.IsKeyItemEnabled) ||
                    (oVariableItem.HasTableSettings && oInput.TableDisplaySettings.ConvertObjectID != InputSettings.InputObjects.GetObjectID(eVariableReference, oVariableItem.EditParameter.TableConvertSettings.ConvertKey))
                )
                {
                    bChanged = true;
                }
                else
                {
                    // Only checked once all other table fields agree. For global variables, both
                    // paths go through GetLoadSaveFilePath. Otherwise, the variable's file is
                    // resolved with GetGlobalLoadSaveFilePath, the same way it is stored at the
                    // apply step below.
                    if (eVariableReference == Variable.EnumVariableReference.Global)
                    {
                        if (Manager.File.GetLoadSaveFilePath(oInput.TableDisplaySettings.GlobalTableFile) != Manager.File.GetLoadSaveFilePath(oVariableItem.EditParameter.TableConvertSettings.GlobalTableFile))
                        {
                            bChanged = true;
                        }
                    }
                    else
                    {
                        if (Manager.File.GetLoadSaveFilePath(oInput.TableDisplaySettings.GlobalTableFile) != Manager.File.GetGlobalLoadSaveFilePath(oVariableItem.EditParameter.TableConvertSettings.GlobalTableFile))
                        {
                            bChanged = true;
                        }
                    }
                }
            }
            //------------------------------------------------------------------------------------

            //【編集可能】
            if (!bChanged)
            {
                // Price formatting is compared only when nothing else differs, because any other
                // change already copies it below. With bAll, an item qualifies only while its edit
                // display is off and the variable has some price option.
                if (bAll)
                {
                    if (!oInput.EditDisplaySettings.IsEditDisplay &&
                        (oVariableItem.EditParameter.TaxEditSettings.IsEnabled ||
                        (oVariableItem.EditParameter.CommaEdit != Variable.EnumCommaEdit.None) ||
                        oVariableItem.EditParameter.PriceSymbolSettings.IsEnabled ||
                        (oVariableItem.EditParameter.Alignment != Variable.EnumAlignmentEdit.None) ||
                        oVariableItem.EditParameter.ZeroFilling))
                    {
                        bChanged = true;
                    }
                }
                else
                {
                    if (CanTransPriceEdit(oInput, oVariableItem))
                    {
                        bChanged = true;
                    }
                }
            }

            //【入力チェックの設定】
            if (!bChanged)
            {
                if (bAll)
                {
                    // An item whose input check is already on keeps its own check settings. Only
                    // items without a check take the variable's defaults.
                    if (!oInput.InputCheckSettings.IsInputCheck)
                    {
                        //【文字種】
                        if ((oVariableItem.Type == Variable.EnumVariableType.Input) && (oVariableItem.InputSettings.InputType == Variable.EnumVariableInputType.Hex))
                        {
                            bChanged = true;
                        }
                        //【変数】採番
                        if (oVariableItem.Type == Variable.EnumVariableType.Sequence)
                        {
                            if ((oVariableItem.SequenceSettings.SequenceType == Variable.EnumSequenceType.Layout) ||
                                (oVariableItem.SequenceSettings.SequenceType == Variable.EnumSequenceType.Printer))
                            {
                                bChanged = true;
                            }
                        }
                        //【変数】日時取得
                        if ((oVariableItem.Type == Variable.EnumVariableType.DateTime) &&
                            oVariableItem.DateTimeSettings.IsInput)
                        {
                            bChanged = true;
                        }
                    }
                }
            }

            if (bChanged)
            {
                if (oUndo != null)
                {
                    // Logged before any property is overwritten, so the undo entry captures the
                    // old state.
                    oUndo.Add(ManagerBase.EnumObjectEditType.Edit, oInput);
                }
                oInput.Name = oVariableItem.Name;
                if (bInputLengthChanged)
                {
                    // InputLength is adopted only when the length rules above asked for it, which
                    // keeps a user's narrower length.
                    oInput.InputLength = oVariableItem.InputLength;
                }
                oInput.InputMaxLength = oVariableItem.InputLength;
                oInput.VariableLength = oVariableItem.Length;
                oInput.IsHex = oVariableItem.IsHex;
                oInput.IsGraphic = oVariableItem.IsGraphic;
                oInput.IsPathGraphic = oVariableItem.IsPathGraphic();
                oInput.IsInputDateTime = oVariableItem.IsInputDateTime;
                if (oVariableItem.IsInputDateTime)
                {
                    oInput.InputDateTimeFormat = oVariableItem.DateTimeSettings.DateTimeFormatSettings.Format;
                }
                else
                {
                    // A non-date-time variable clears the format instead of leaving a stale one.
                    oInput.InputDateTimeFormat = string.Empty;
                }

                oInput.HasVariableTable = oVariableItem.HasTableSettings;
                // When the variable has no table, the item's old TableDisplaySettings values are
                // left as they are and only HasVariableTable is cleared.
                if (oInput.HasVariableTable)
                {
                    oInput.TableDisplaySettings.TableReference = oVariableItem.EditParameter.TableConvertSettings.TableReference;
                    oInput.TableDisplaySettings.TableName = oVariableItem.EditParameter.TableConvertSettings.TableName;
                    if (eVariableReference == Variable.EnumVariableReference.Global)
                    {
                        if (string.IsNullOrEmpty(oVariableItem.EditParameter.TableConvertSettings.GlobalTableFile))
                        {
                            // An empty table file stays empty rather than being passed through
                            // path resolution.
                            oInput.TableDisplaySettings.GlobalTableFile = string.Empty;
                        }
                        else
                        {
                            oInput.TableDisplaySettings.GlobalTableFile = Manager.File.GetLoadSaveFilePath(oVariableItem.EditParameter.TableConvertSettings.GlobalTableFile);
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(oVariableItem.EditParameter.TableConvertSettings.GlobalTableFile))
                        {
                            oInput.TableDisplaySettings.GlobalTableFile = string.Empty;
                        }
                        else
                        {
                            oInput.TableDisplaySettings.GlobalTableFile = Manager.File.GetGlobalLoadSaveFilePath(oVariableItem.EditParameter.TableConvertSettings.GlobalTableFile);
                        }
                    }
                    oInput.TableDisplaySettings.TableCell = oVariableItem.EditParameter.TableConvertSettings.TableCell;
                    oInput.TableDisplaySettings.IsConverKey = oVariableItem.EditParameter.TableConvertSettings.IsKeyItemEnabled;
                    // ConvertObjectID is only looked up when key conversion is on and the
                    // variable's key is valid. Otherwise it is cleared.
                    if (oInput.TableDisplaySettings.IsConverKey && oVariableItem.EditParameter.TableConvertSettings.ConvertKey.IsValid)
                    {
                        oInput.TableDisplaySettings.ConvertObjectID = InputSettings.InputObjects.GetObjectID(eVariableReference, oVariableItem.EditParameter.TableConvertSettings.ConvertKey);
                    }
                    else
                    {
                        oInput.TableDisplaySettings.ConvertObjectID = string.Empty;
                    }
                }
                // bAll always applies price formatting. Otherwise, CanTransPriceEdit has to agree.
                if (bAll || CanTransPriceEdit(oInput, oVariableItem))
                {
                    // The work is done on a clone, and the clone replaces EditDisplaySettings in a
                    // single assignment at the end. An existing PriceSettings from the clone is
                    // reused so options not set here keep their values.
                    EditDisplaySettings eds = oInput.EditDisplaySettings.Clone() as EditDisplaySettings;
                    PriceSettings qs;
                    if (eds.EditTypeSettings is PriceSettings)
                    {
                        qs = (PriceSettings)eds.EditTypeSettings;
                    }
                    else
                    {
                        qs = new PriceSettings();
                    }
                    // The edit type is set to Price, while IsEditDisplay is left as it was.
                    eds.EditType = EnumEditType.Price;
                    qs.TaxEditSettings = oVariableItem.EditParameter.TaxEditSettings.Clone() as TaxEditSettings;
                    // The variable-side and input-side enums are separate types, so each value is
                    // mapped by name. A value not listed leaves qs.CommaEdit unchanged.
                    switch (oVariableItem.EditParameter.CommaEdit)
                    {
                        case Variable.EnumCommaEdit.None:
                            qs.CommaEdit = EnumCommaEdit.None;
                            break;
                        case Variable.EnumCommaEdit.Half:
                            qs.CommaEdit = EnumCommaEdit.Half;
                            break;
                        case Variable.EnumCommaEdit.Full:
                            qs.CommaEdit = EnumCommaEdit.Full;
                            break;
                    }
                    qs.PriceSymbolSettings = oVariableItem.EditParameter.PriceSymbolSettings.Clone() as PriceSymbolSettings;
                    // Same mapping for alignment. An unlisted value keeps qs.Alignment as it was.
                    switch (oVariableItem.EditParameter.Alignment)
                    {
                        case Variable.EnumAlignmentEdit.None:
                            qs.Alignment = EnumAlignmentEdit.None;
                            break;
                        case Variable.EnumAlignmentEdit.Left:
                            qs.Alignment = EnumAlignmentEdit.Left;
                            break;
                        case Variable.EnumAlignmentEdit.Right:
                            qs.Alignment = EnumAlignmentEdit.Right;
                            break;
                        case Variable.EnumAlignmentEdit.Center:
                            qs.Alignment = EnumAlignmentEdit.Center;
                            break;
                    }
                    qs.ZeroFilling = oVariableItem.EditParameter.ZeroFilling;
                    eds.EditTypeSettings = qs;
                    oInput.EditDisplaySettings = eds;
                }
                if (bAll)
                {
                    if (!oInput.InputCheckSettings.IsInputCheck)
                    {
                        // Cloned and assigned back, like the edit settings. IsInputCheck itself is
                        // not switched on here.
                        InputCheckSettings ics = oInput.InputCheckSettings.Clone() as InputCheckSettings;
                        //【文字種】
                        if ((oVariableItem.Type == Variable.EnumVariableType.Input) && (oVariableItem.InputSettings.InputType == Variable.EnumVariableInputType.Hex))
                        {
                            // The three conditions test different variable types, so at most one
                            // of them sets InputTypeCheck.
                            ics.InputTypeCheck = EnumInputTypeCheck.Hex;
                        }
                        //【変数】採番
                        if (oVariableItem.Type == Variable.EnumVariableType.Sequence)
                        {
                            if ((oVariableItem.SequenceSettings.SequenceType == Variable.EnumSequenceType.Layout) ||
                                (oVariableItem.SequenceSettings.SequenceType == Variable.EnumSequenceType.Printer))
                            {
                                ics.InputTypeCheck = EnumInputTypeCheck.Numeric;
                            }
                        }
                        //【変数】日時取得
                        if ((oVariableItem.Type == Variable.EnumVariableType.DateTime) &&
                            oVariableItem.DateTimeSettings.IsInput)
                        {
                            ics.InputTypeCheck = EnumInputTypeCheck.Date;
                        }
                        oInput.InputCheckSettings = ics;
                    }
                }
            }

            // 入力ボックスの幅と高さを更新する
            if (bRet)
            {
                // Row items are sized as columns, for both the input column and the edit-display
                // column. Other items are auto-sized as free objects.
                if (!oInput.IsRow)
                {
                    AutoSizeInputObject(oInput, true);
                }
                else
                {
                    SetInputColumnSize(oInput, true);
                    SetInputEditDisplayColumnSize(oInput, true);
                }
            }
            // Returns bChanged, not bRet. A settings change that needs no resize still counts as a
            // change.
            return bChanged;
        }

        /// <summary>
        /// Checks an item's name and input length, resets its print-number expression, and resizes
        /// it. The undo entry is written before the checks, so it exists even when the method
        /// returns false.
        /// </summary>
        protected bool SetSortSetting(Input.Data.Input oInput, UndoObject oUndo, bool bIsLimitSize = false)
        {
            if (oUndo != null)
            {
                oUndo.Add(ManagerBase.EnumObjectEditType.Edit, oInput);
            }

            // 入力項目の名称は空欄にはできない
            if (LibString.IsEmpty(oInput.Name))
            {
                // An empty name, as judged by LibString.IsEmpty, rejects the item with no other
                // change made.
                return false;
            }
            // 入力桁数は0にはできない
            if (oInput.InputLength <= 0)
            {
                return false;
            }

            // Any previous print-number expression is discarded and replaced by a new, empty
            // ExpressionSettings.
            oInput.PrintNumberSettings = new ExpressionSettings();

            // Sizing follows the same row/non-row split as in SetVariableSetting, with
            // bIsLimitSize passed through.
            if (!oInput.IsRow)
            {
                AutoSizeInputObject(oInput, bIsLimitSize);
            }
            else
            {
                SetInputColumnSize(oInput, bIsLimitSize);
                SetInputEditDisplayColumnSize(oInput, bIsLimitSize);
            }

            return true;
        }

        /// <summary>
        /// Fixed limits, margins, default object sizes and resource-key strings shared by the input
        /// setting code.
        /// </summary>
        public class Const
        {
            /// <summary>
            /// Upper bounds on object counts: MaxObject for objects in general and MaxSortObject
            /// for sort objects, going by their names.
            /// </summary>
            public const Int32 MaxObject = 999;
            public const Int32 MaxSortObject = 9999;
            public const Int32 MaxFontSize = 1638;

            public const int HeaderSplitterBottomMargin = 100;

            public const int InputObjectInitialMaxWidthHeader = 900;

            public const int InputObjectInitialMaxWidthRow = 300;

            public struct ObjectName
            {
                public const Int32 MaxLength = 128;
            }

            public struct Canvas
            {
                /// <summary>
                /// The canvas is capped at 9999 in each direction. The margins are offsets from its
                /// edge.
                /// </summary>
                public const Int32 MaxWidth = 9999;
                public const Int32 MaxHeight = 9999;
                public const Double MarginX = 10;
                public const Double MarginY = 10;
            }

            public struct Block
            {
                public const Double Height = 50;
                public const Double MarginX = 10;
                public const Double MarginY = 5;
            }

            public struct Column
            {
                public const Double MarginX = 12;
                public const Double MarginY = 10;
            }

            public struct ObjectDefaultSize
            {
                public struct Button
                {
                    public const Int32 W = 20;
                    public const Int32 H = 20;
                }
                public struct Circle
                {
                    public const Int32 W = 20;
                    public const Int32 H = 20;
                }
                public struct Image
                {
                    public const Int32 W = 16;
                    public const Int32 H = 16;
                }
                public struct Line
                {
                    public const Int32 W = 5;
                    public const Int32 H = 5;
                }
                public struct Rectangle
                {
                    public const Int32 W = 20;
                    public const Int32 H = 20;
                }
                public struct Text
                {
                    public const Int32 W = 20;
                    public const Int32 H = 20;
                }
                public struct Triangle
                {
                    public const Int32 W = 20;
                    public const Int32 H = 20;
                }
            }

            public struct ShowObject
            {
                public const int RightMargin = 30;
                public const int BottomMargin = 30;
            }

            public struct TextBox
            {
                public const Double MarginX = 12;
                public const Double MarginY = 10;
                public const int DropdownButtonWidth = 16;
            }

            public struct Zoom
            {
                //ズームの下限と上限を設定
                public const Int32 Min = 10;
                /// <summary>
                /// Zoom limits are percentages as integers, so the range is 10 to 200.
                /// </summary>
                public const Int32 Max = 200;
            }

            public struct CheckDigit
            {
                public const int ItemMax = 100;
                public const int VariableSelectMax = 10;
                public const int InputSelectMax = 10;
            }

            #region ResourceKeys
            /// <summary>
            /// Each key string is its struct name, a dot and the member name, for example
            /// "MessageBoxText.W_LoadImage". Adding a key means keeping that pattern in line with
            /// the resources it names.
            /// </summary>
            public struct ResourceKeys
            {
                #region MessageBoxText
                public struct MessageBoxText
                {
                    public const string W_ObjectOverError = "MessageBoxText.W_ObjectOverError";
                    public const string W_LoadImage = "MessageBoxText.W_LoadImage";
                    public const string W_SetClipboardError = "MessageBoxText.W_SetClipboardError";
                    public const string W_GetClipboardError = "MessageBoxText.W_GetClipboardError";
                    public const string W_PasteInputItemError = "MessageBoxText.W_PasteInputItemError";
                    public const string W_GetPasteNameError = "MessageBoxText.W_GetPasteNameError";
                    public const string W_PasteButtonOperationError = "MessageBoxText.W_PasteButtonOperationError";
                    public const string W_CopyInputItemError = "MessageBoxText.W_CopyInputItemError";
                    public const string W_ObjectPositionLimitError = "MessageBoxText.W_ObjectPositionLimitError";
                    public const string W_ZoomRangeMinOverError = "MessageBoxText.W_ZoomRangeMinOverError";
                    public const string W_ZoomRangeMaxOverError = "MessageBoxText.W_ZoomRangeMaxOverError";

                    public const string E_ArrangeBringObjectError = "MessageBoxText.E_ArrangeBringObjectError";
                }
                #endregion MessageBoxText

                #region SelectImageFileDialog
                public struct SelectImageFileDialog
                {
                    public const string Title = "SelectImageFileDialog.Title";
                }
                #endregion SelectImageFileDialog

                #region UndoOperation
                /// <summary>
                /// Operation names passed to UndoObject.Begin to label an undo step.
                /// </summary>
                public struct UndoOperation
                {
                    public const string DisplaySettings = "UndoOperation.DisplaySettings";
                    public const string AddObject = "UndoOperation.AddObject";
                    public const string CutObject = "UndoOperation.CutObject";
                    public const string PasteObject = "UndoOperation.PasteObject";
                    public const string RemoveObject = "UndoOperation.RemoveObject";
                    public const string SettingChanged = "UndoOperation.SettingChanged";
                    public const string MoveObjectMouse = "UndoOperation.MoveObjectMouse";
                    public const string CopyObjectMouse = "UndoOperation.CopyObjectMouse";
                    public const string MoveObjectKey = "UndoOperation.MoveObjectKey";
                    public const string ResizeMouse = "UndoOperation.ResizeMouse";

                    public const string ArrangeInpMoveToRow = "UndoOperation.ArrangeInpMoveToRow";
                    public const string ArrangeInpMoveRowToRow = "UndoOperation.ArrangeInpMoveRowToRow";
                    public const string ArrangeInpMoveToHeader = "UndoOperation.ArrangeInpMoveToHeader";

                    public const string AlignmentLeft = "UndoOperation.AlignmentLeft";
                    public const string AlignmentHorizontalCenter = "UndoOperation.AlignmentHorizontalCenter";
                    public const string AlignmentRight = "UndoOperation.AlignmentRight";
                    public const string AlignmentHorizontalUniform = "UndoOperation.AlignmentHorizontalUniform";
                    public const string AlignmentTop = "UndoOperation.AlignmentTop";
                    public const string AlignmentVerticalCenter = "UndoOperation.AlignmentVerticalCenter";
                    public const string AlignmentBottom = "UndoOperation.AlignmentBottom";
                    public const string AlignmentVerticalUniform = "UndoOperation.AlignmentVerticalUniform";
                    public const string SendToTopLayer = "UndoOperation.SendToTopLayer";
                    public const string SendToFrontLayer = "UndoOperation.SendToFrontLayer";
                    public const string SendToLowestLayer = "UndoOperation.SendToLowestLayer";
                    public const string SendToBackLayer = "UndoOperation.SendToBackLayer";
                    public const string ZoomUp = "UndoOperation.ZoomUp";
                    public const string ZoomDown = "UndoOperation.ZoomDown";
                    public const string UpdateZoom = "UndoOperation.UpdateZoom";
                    public const string ShowAllObject = "UndoOperation.ShowAllObject";
                    public const string AutoInputOrder = "UndoOperation.AutoInputOrder";
                    public const string ShowInputOrder = "UndoOperation.ShowInputOrder";

                    public const string EnableMouseOperation = "UndoOperation.EnableMouseOperation";
                    public const string DisableMouseOperation = "UndoOperation.DisableMouseOperation";

                    public const string SetRowAreaFont = "UndoOperation.SetRowAreaFont";
                    public const string GlobalSettings = "UndoOperation.GlobalSettings";
                }
                #endregion UndoOperation

                #region ItemName
                public struct ItemName
                {
                    public const string PrintNumber = "ItemName.PrintNumber";
                }
                #endregion ItemName
            }
            #endregion
        }

        /// <summary>
        /// Gathers everything one undoable operation changes. Begin takes the "before" state:
        /// buffer, selection, input order, z-order and canvas size. Add logs each object edit.
        /// Commit hands the whole set to the undo/redo buffer. All lookups go through
        /// Manager.InputSetting rather than the enclosing instance.
        /// </summary>
        protected class UndoObject
        {
            public Common.UndoRedo.Data.BufferItem Buffer
            {
                get;
                set;
            }

            public List<UndoSelectedInfo> UndoSelectedInfos
            {
                get;
                set;
            }

            public SortedList<string, int> UndoInputOrderInfos
            {
                get;
                set;
            }
            public SortedList<string, int> UndoZOrderInfos
            {
                get;
                set;
            }
            public double CanvasWidth
            {
                get;
                set;
            }
            public double CanvasHeight
            {
                get;
                set;
            }

            public ArrayOfUndoObjectInfo UndoObjectInfos
            {
                get;
                set;
            }

            /// <summary>
            /// The index is looked up in the live collection at call time. For a removal that means
            /// calling before the object is removed, and for an addition after it is inserted.
            /// </summary>
            public void Add(ManagerBase.EnumObjectEditType eType, TELRIVIA.MLV5.Common.Input.Data.InputObject oObject)
            {
                int nIndex = Manager.InputSetting.InputSettings.InputObjects.IndexOf(oObject);
                Add(eType, nIndex, oObject);
            }

            /// <summary>
            /// Logs oAddObject at the position of oSearchObject. CreateGlobalInputItems uses this
            /// to store a backup item at its live item's index.
            /// </summary>
            public void Add(ManagerBase.EnumObjectEditType eType, TELRIVIA.MLV5.Common.Input.Data.InputObject oAddObject, TELRIVIA.MLV5.Common.Input.Data.InputObject oSearchObject)
            {
                int nIndex = Manager.InputSetting.InputSettings.InputObjects.IndexOf(oSearchObject);
                Add(eType, nIndex, oAddObject);
            }

            public void Add(ManagerBase.EnumObjectEditType eType, int nIndex, TELRIVIA.MLV5.Common.Input.Data.InputObject oObject)
            {
                // Each call appends a new entry, so logging the same object twice gives two
                // entries.
                UndoObjectInfos.Add(ManagerBase.UndoObjectInfo.Create(eType, nIndex, oObject));
            }

            /// <summary>
            /// Has to be called before any change is made, because the selection, order and canvas
            /// values captured here are the state undo returns to.
            /// </summary>
            public static ManagerBase.UndoObject Begin(string sOperation)
            {
                UndoObject oRet = new UndoObject();
                oRet.Buffer = Manager.InputSetting.CreateBufferItem(Manager.InputSetting.TypeName, sOperation);
                oRet.UndoSelectedInfos = Manager.InputSetting.CreateUndoSelectedInfos();
                oRet.UndoInputOrderInfos = Manager.InputSetting.CreateUndoInputOrderInfos();
                oRet.UndoObjectInfos = new ManagerBase.ArrayOfUndoObjectInfo();
                oRet.UndoZOrderInfos = Manager.InputSetting.CreateUndoZOrderInfos();

                Common.Input.Data.DisplaySettings oDisplaySettings = Manager.InputSetting.GetDisplaySettings();
                oRet.CanvasWidth = oDisplaySettings.CanvasW;
                oRet.CanvasHeight = oDisplaySettings.CanvasH;

                return oRet;
            }

            /// <summary>
            /// Packs the collected entries with the current IsInputActive flag into the buffer and
            /// registers it. Call this once, after the last Add for the operation.
            /// </summary>
            public static void Commit(ManagerBase.UndoObject oUndoObject)
            {
                oUndoObject.Buffer.SetBufferItems(Manager.InputSetting.TypeName,
                    TELRIVIA.MLV5.Common.Input.ManagerBase.MyUndoRedoItem.CreateBufferItem(
                        oUndoObject.UndoObjectInfos,
                        Manager.InputSetting.IsInputActive,
                        oUndoObject.UndoSelectedInfos,
                        oUndoObject.UndoInputOrderInfos,
                        oUndoObject.UndoZOrderInfos,
                        oUndoObject.CanvasWidth,
                        oUndoObject.CanvasHeight));
                Manager.InputSetting.RegisterUndoBufferItem(oUndoObject.Buffer);
            }
        }
    }
}
