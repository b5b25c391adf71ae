/*
 * Keeps a collection of input items in step with the variables they are bound to.
 * SetVariableSettingStatic compares one Input with its VariableItem and uses three flags to decide
 * three things: whether settings must be copied, whether the stored input length must follow, and
 * whether the item must be resized. It returns whether anything was copied. Each CreateInputItems
 * overload runs the same sequence over a collection: remove items whose variable is gone and
 * renumber, create items for new variables, resync the rest, then rebuild expression tokens that
 * no longer match their target's name. The instance overload handles local and global variables on
 * its own InputSettings and records each step in an undo object; the static overload changes an
 * MLFile's settings, handles only global variables and records no undo.
 */
namespace TELRIVIA.MLV5.Common.InputSetting
{
    using System.Collections.Generic;
    using System.Linq;

    using TELRIVIA.MLV5.Common.Input;
    using TELRIVIA.MLV5.Common.Input.Data;
    using TELRIVIA.MLV5.Common.Variable;
    using TELRIVIA.MLV5.Common.Variable.Data;
    using ConditionSettings = TELRIVIA.MLV5.Common.Input.Data.ConditionSettings;
    using InputSettings = TELRIVIA.MLV5.Common.Input.Data.InputSettings;

    public abstract partial class ManagerBase : TELRIVIA.MLV5.Common.Input.ManagerBase
    {
        #region 変数の設定
        /// <summary>
        /// Syncs oInput to oVariableItem and returns true when settings were copied. bAll true is
        /// passed for a freshly created input, so price-edit and input-check defaults are filled
        /// from the variable. bAll false is passed when refreshing an existing input: price edit is
        /// copied only if CanTransPriceEditStatic allows it, and input-check settings are left
        /// alone. eVariableReference selects the table file path resolver and the reference given
        /// to GetObjectID.
        /// </summary>
        private static bool SetVariableSettingStatic(InputSettings oInputSettings, Input oInput,
                                                     EnumVariableReference eVariableReference,
                                                     VariableItem oVariableItem, bool bAll)
        {
            // bInputChange requests a resize at the end, bEditChange requests the copy step, and
            // bLengthChange allows InputLength to be overwritten. Every branch that sets
            // bInputChange also sets bEditChange, so a resize never happens without a copy.
            bool bInputChange = false;
            bool bEditChange = false;
            bool bLengthChange = false;

            // 対象変数番号の変更
            if (!oInput.Name.Equals(oVariableItem.Name))
            {
                // A different name changes what is displayed, so it needs both a copy and a
                // resize.
                bInputChange = true;
                bEditChange = true;
            }
            // 入力桁数の変更
            if (oInput.InputLength != oVariableItem.InputLength)
            {
                // A length the user has not shortened, one equal to the maximum, follows the
                // variable. Example: InputLength 10, InputMaxLength 10 and variable length 8 give
                // InputLength 8 after the copy.
                if (oInput.InputLength == oInput.InputMaxLength)
                {
                    bInputChange = true;
                    bEditChange = true;
                    bLengthChange = true;
                }
                else if (oInput.InputLength > oVariableItem.InputLength)
                {
                    // A shortened length is kept unless it no longer fits. Example: InputLength 5,
                    // max 10 and variable 8 set no flag here, but the maximum check below still
                    // copies, so InputMaxLength becomes 8 while InputLength stays 5. With
                    // InputLength 9 and variable 8, the result is 8.
                    bInputChange = true;
                    bEditChange = true;
                    bLengthChange = true;
                }
            }
            // データ上の桁数の変更
            if (oInput.VariableLength != oVariableItem.Length)
            {
                // VariableLength is compared with Length, the same value it is later set from.
                bInputChange = true;
                bEditChange = true;
            }
            // 入力タイプの変更
            if (oInput.IsHex != oVariableItem.IsHex)
            {
                // A hex flag change alters only the copied settings, not the size.
                bEditChange = true;
            }
            // ファイル属性の変更
            if (oInput.IsGraphic != oVariableItem.IsGraphic)
            {
                bEditChange = true;

                // A change of graphic flag resizes only when IsShownGraphicList(false) is true for
                // this input.
                if (oInput.IsShownGraphicList(false) == true)
                {
                    bInputChange = true;
                }
            }
            else if (oInput.IsGraphic == true && oVariableItem.IsGraphic == true &&
                     oInput.IsPathGraphic != oVariableItem.IsPathGraphic())
            {
                // Both sides are graphic but the path kind differs, so the item is both copied and
                // resized.
                bEditChange = true;
                bInputChange = true;
            }
            // 日時入力の変更
            if (oInput.IsInputDateTime != oVariableItem.IsInputDateTime)
            {
                // Date-time changes resize only when IsShownCalendar(false) is true. A format
                // change on an input that stays a date-time input is handled the same way in the
                // next branch.
                bEditChange = true;

                if (oInput.IsShownCalendar(false) == true)
                {
                    bInputChange = true;
                }
            }
            else if (oInput.IsInputDateTime == true && oVariableItem.IsInputDateTime == true &&
                     oInput.InputDateTimeFormat != oVariableItem.InputDateTimeFormat)
            {
                bEditChange = true;

                if (oInput.IsShownCalendar(false) == true)
                {
                    bInputChange = true;
                }
            }
            // 入力最大桁数の変更
            if (oInput.InputMaxLength != oVariableItem.InputLength)
            {
                // Every copy sets InputMaxLength from the variable's InputLength, so any gap here
                // forces a copy even when InputLength itself is kept.
                bEditChange = true;
            }
            // 変数変換テーブルの有無
            if (oInput.HasVariableTable != oVariableItem.HasTableSettings)
            {
                // Gaining or losing a table changes what is shown, so it resizes as well as
                // copies.
                bEditChange = true;
                bInputChange = true;
            }
            else if (oVariableItem.HasTableSettings == true)
            {
                // 主キー選択の変更
                if (oVariableItem.HasTableSettings == true &&
                    (oInput.TableDisplaySettings.TableReference != oVariableItem.EditParameter.TableConvertSettings.TableReference ||
                    oVariableItem.HasTableSettings == true &&
                    oInput.TableDisplaySettings.TableName != oVariableItem.EditParameter.TableConvertSettings.TableName ||
                    (oVariableItem.HasTableSettings == true &&
                    oInput.TableDisplaySettings.TableCell != oVariableItem.EditParameter.TableConvertSettings.TableCell) ||
                    (oVariableItem.HasTableSettings == true &&
                    oInput.TableDisplaySettings.IsConverKey != oVariableItem.EditParameter.TableConvertSettings.IsKeyItemEnabled) ||
                    (oVariableItem.HasTableSettings == true &&
                    oInput.TableDisplaySettings.ConvertObjectID != oInputSettings.InputObjects.GetObjectID(eVariableReference, oVariableItem.EditParameter.TableConvertSettings.ConvertKey))))
                {
                    // A difference in table reference, name, cell, key flag, or the object ID that
                    // GetObjectID resolves from ConvertKey triggers a copy.
                    bEditChange = true;
                }
                // テーブルファイルのパスの変更
                else if (eVariableReference == EnumVariableReference.Local)
                {
                    // The input's stored table path is always resolved with GetLoadSaveFilePath.
                    // The variable's path is resolved with GetLoadSaveFilePath for a local
                    // reference and with GetGlobalLoadSaveFilePath otherwise, the same resolvers
                    // the copy step uses when storing it.
                    if (Manager.File.GetLoadSaveFilePath(oInput.TableDisplaySettings.GlobalTableFile) !=
                        Manager.File.GetLoadSaveFilePath(oVariableItem.EditParameter.TableConvertSettings.GlobalTableFile))
                    {
                        bEditChange = true;
                    }
                }
                else
                {
                    if (Manager.File.GetLoadSaveFilePath(oInput.TableDisplaySettings.GlobalTableFile) !=
                        Manager.File.GetGlobalLoadSaveFilePath(oVariableItem.EditParameter.TableConvertSettings.GlobalTableFile))
                    {
                        bEditChange = true;
                    }
                }
            }
            // 価格系編集の変更
            if (bEditChange == false)
            {
                // The price and input-check tests run only when no other field has already forced
                // a copy. A copy applies those settings on its own conditions further down.
                if (bAll == true)
                {
                    // For a new input, any price-related edit on the variable (tax, comma, symbol,
                    // alignment or zero filling) forces a copy when the input has no edit display
                    // of its own.
                    if (oInput.EditDisplaySettings.IsEditDisplay == false &&
                        (oVariableItem.EditParameter.TaxEditSettings.IsEnabled == true ||
                        oVariableItem.EditParameter.CommaEdit != TELRIVIA.MLV5.Common.Variable.EnumCommaEdit.None ||
                        oVariableItem.EditParameter.PriceSymbolSettings.IsEnabled == true ||
                        oVariableItem.EditParameter.Alignment != TELRIVIA.MLV5.Common.Variable.EnumAlignmentEdit.None ||
                        oVariableItem.EditParameter.ZeroFilling == true))
                    {
                        bEditChange = true;
                    }
                }
                else if (CanTransPriceEditStatic(oInput, oVariableItem) == true)
                {
                    // For an existing input, only CanTransPriceEditStatic decides whether price
                    // edit must be copied.
                    bEditChange = true;
                }
            }
            // 入力チェック設定の変更
            if (bEditChange == false)
            {
                // Input-check defaults are considered only for a new input whose own input check
                // is off. Each of the three cases below is one that the copy step turns into an
                // InputTypeCheck.
                if (bAll == true && oInput.InputCheckSettings.IsInputCheck == false)
                {
                    // 入力制限の変更
                    if (oVariableItem.Type == EnumVariableType.Input &&
                        oVariableItem.InputSettings.InputType == EnumVariableInputType.Hex)
                    {
                        bEditChange = true;
                    }

                    // 連番の印刷枚数の変更
                    if (oVariableItem.Type == EnumVariableType.Sequence)
                    {
                        if (oVariableItem.SequenceSettings.SequenceType == EnumSequenceType.Layout ||
                            oVariableItem.SequenceSettings.SequenceType == EnumSequenceType.Printer)
                        {
                            bEditChange = true;
                        }
                    }

                    // 日時の入力制限の変更
                    if (oVariableItem.Type == EnumVariableType.DateTime && oVariableItem.DateTimeSettings.IsInput == true)
                    {
                        bEditChange = true;
                    }
                }
            }
            // 変更の反映
            if (bEditChange == true)
            {
                // The copy overwrites the compared fields together, whichever check set
                // bEditChange.
                oInput.Name = oVariableItem.Name;

                if (bLengthChange == true)
                {
                    // InputLength is overwritten only in the two cases decided above; otherwise a
                    // user-shortened length survives the copy.
                    oInput.InputLength = oVariableItem.InputLength;
                }
                oInput.InputMaxLength = oVariableItem.InputLength;
                oInput.VariableLength = oVariableItem.Length;
                oInput.IsHex = oVariableItem.IsHex;
                oInput.IsGraphic = oVariableItem.IsGraphic;
                oInput.IsPathGraphic = oVariableItem.IsPathGraphic();
                oInput.IsInputDateTime = oVariableItem.IsInputDateTime;

                // A variable that is not a date-time input leaves the input with an empty format
                // string.
                if (oVariableItem.IsInputDateTime == true)
                {
                    oInput.InputDateTimeFormat = oVariableItem.DateTimeSettings.DateTimeFormatSettings.Format;
                }
                else
                {
                    oInput.InputDateTimeFormat = string.Empty;
                }

                oInput.HasVariableTable = oVariableItem.HasTableSettings;
                // Table display settings are written only when the variable has a table; otherwise
                // the earlier values stay on the input, with HasVariableTable false.
                if (oInput.HasVariableTable == true)
                {
                    oInput.TableDisplaySettings.TableReference = oVariableItem.EditParameter.TableConvertSettings.TableReference;
                    oInput.TableDisplaySettings.TableName = oVariableItem.EditParameter.TableConvertSettings.TableName;

                    if (eVariableReference == EnumVariableReference.Local)
                    {
                        // A null or empty table file path is stored as empty rather than resolved;
                        // otherwise the resolved path is stored, using the same local or global
                        // resolver as the comparison above.
                        if (string.IsNullOrEmpty(oVariableItem.EditParameter.TableConvertSettings.GlobalTableFile))
                        {
                            oInput.TableDisplaySettings.GlobalTableFile = string.Empty;
                        }
                        else
                        {
                            oInput.TableDisplaySettings.GlobalTableFile =
                                Manager.File.GetLoadSaveFilePath(oVariableItem.EditParameter.TableConvertSettings.GlobalTableFile);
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
                            oInput.TableDisplaySettings.GlobalTableFile =
                                Manager.File.GetGlobalLoadSaveFilePath(oVariableItem.EditParameter.TableConvertSettings.GlobalTableFile);
                        }
                    }

                    oInput.TableDisplaySettings.TableCell = oVariableItem.EditParameter.TableConvertSettings.TableCell;
                    oInput.TableDisplaySettings.IsConverKey = oVariableItem.EditParameter.TableConvertSettings.IsKeyItemEnabled;

                    // The object ID is looked up only when key conversion is on and
                    // ConvertKey.IsValid is true; otherwise it is set to empty.
                    if (oInput.TableDisplaySettings.IsConverKey == true &&
                        oVariableItem.EditParameter.TableConvertSettings.ConvertKey.IsValid == true)
                    {
                        oInput.TableDisplaySettings.ConvertObjectID =
                            oInputSettings.InputObjects.GetObjectID(
                                eVariableReference, oVariableItem.EditParameter.TableConvertSettings.ConvertKey);
                    }
                    else
                    {
                        oInput.TableDisplaySettings.ConvertObjectID = string.Empty;
                    }
                }

                // Price edit is rebuilt when bAll is set or CanTransPriceEditStatic allows it.
                // This test is separate from bEditChange, which a copy triggered by any other
                // field also satisfies.
                if (bAll == true || CanTransPriceEditStatic(oInput, oVariableItem) == true)
                {
                    // The changes are made on the object returned by Clone and assigned back to
                    // the input once it is complete.
                    var oEditDisplaySettings = oInput.EditDisplaySettings.Clone() as EditDisplaySettings;
                    PriceSettings oPriceSettings;
                    // An existing PriceSettings on the clone is reused, so fields not set below
                    // keep their values; any other edit type is replaced by a new PriceSettings.
                    if (oEditDisplaySettings.EditTypeSettings is PriceSettings == true)
                    {
                        oPriceSettings = (PriceSettings)oEditDisplaySettings.EditTypeSettings;
                    }
                    else
                    {
                        oPriceSettings = new PriceSettings();
                    }

                    // EditType is forced to Price here; IsEditDisplay is not assigned by this
                    // block.
                    oEditDisplaySettings.EditType = EnumEditType.Price;
                    oPriceSettings.TaxEditSettings = oVariableItem.EditParameter.TaxEditSettings.Clone() as TaxEditSettings;
                    // The Variable and Input namespaces each define their own comma and alignment
                    // enums, so values are mapped case by case. A value not listed leaves that
                    // field as it was on the price settings.
                    switch (oVariableItem.EditParameter.CommaEdit)
                    {
                        case TELRIVIA.MLV5.Common.Variable.EnumCommaEdit.None:
                            oPriceSettings.CommaEdit = TELRIVIA.MLV5.Common.Input.EnumCommaEdit.None;
                            break;

                        case TELRIVIA.MLV5.Common.Variable.EnumCommaEdit.Half:
                            oPriceSettings.CommaEdit = TELRIVIA.MLV5.Common.Input.EnumCommaEdit.Half;
                            break;

                        case TELRIVIA.MLV5.Common.Variable.EnumCommaEdit.Full:
                            oPriceSettings.CommaEdit = TELRIVIA.MLV5.Common.Input.EnumCommaEdit.Full;
                            break;
                    }
                    oPriceSettings.PriceSymbolSettings = oVariableItem.EditParameter.PriceSymbolSettings.Clone() as PriceSymbolSettings;
                    switch (oVariableItem.EditParameter.Alignment)
                    {
                        case TELRIVIA.MLV5.Common.Variable.EnumAlignmentEdit.None:
                            oPriceSettings.Alignment = TELRIVIA.MLV5.Common.Input.EnumAlignmentEdit.None;
                            break;

                        case TELRIVIA.MLV5.Common.Variable.EnumAlignmentEdit.Left:
                            oPriceSettings.Alignment = TELRIVIA.MLV5.Common.Input.EnumAlignmentEdit.Left;
                            break;

                        case TELRIVIA.MLV5.Common.Variable.EnumAlignmentEdit.Right:
                            oPriceSettings.Alignment = TELRIVIA.MLV5.Common.Input.EnumAlignmentEdit.Right;
                            break;

                        case TELRIVIA.MLV5.Common.Variable.EnumAlignmentEdit.Center:
                            oPriceSettings.Alignment = TELRIVIA.MLV5.Common.Input.EnumAlignmentEdit.Center;
                            break;
                    }
                    oPriceSettings.ZeroFilling = oVariableItem.EditParameter.ZeroFilling;
                    oEditDisplaySettings.EditTypeSettings = oPriceSettings;
                    oInput.EditDisplaySettings = oEditDisplaySettings;
                }

                // 入力チェック設定の変更
                if (bAll == true)
                {
                    // Input-check defaults are applied only while the input's own check is off,
                    // the same condition tested above.
                    if (oInput.InputCheckSettings.IsInputCheck == false)
                    {
                        // The three cases below test different EnumVariableType values, so at most
                        // one of them assigns InputTypeCheck.
                        var oInputCheckSettings = oInput.InputCheckSettings.Clone() as InputCheckSettings;
                        // 入力制限の反映
                        if (oVariableItem.Type == EnumVariableType.Input &&
                            oVariableItem.InputSettings.InputType == EnumVariableInputType.Hex)
                        {
                            oInputCheckSettings.InputTypeCheck = EnumInputTypeCheck.Hex;
                        }
                        // 連番の印刷数の反映
                        if (oVariableItem.Type == EnumVariableType.Sequence)
                        {
                            if (oVariableItem.SequenceSettings.SequenceType == EnumSequenceType.Layout ||
                                oVariableItem.SequenceSettings.SequenceType == EnumSequenceType.Printer)
                            {
                                oInputCheckSettings.InputTypeCheck = EnumInputTypeCheck.Numeric;
                            }
                        }
                        // 日付の入力制限の反映
                        if (oVariableItem.Type == EnumVariableType.DateTime && oVariableItem.DateTimeSettings.IsInput == true)
                        {
                            oInputCheckSettings.InputTypeCheck = EnumInputTypeCheck.Date;
                        }

                        // The modified clone replaces the input's check settings; IsInputCheck
                        // itself keeps its previous value.
                        oInput.InputCheckSettings = oInputCheckSettings;
                    }
                }
            }
            // 表示情報の変更
            if (bInputChange == true)
            {
                // Freely placed items are auto-sized as a whole; row items resize their input
                // column and their edit display column instead.
                if (oInput.IsRow == false)
                {
                    AutoSizeInputObjectStatic(oInput, true);
                }
                else
                {
                    SetInputColumnSize(oInput, true);
                    SetInputEditDisplayColumnSize(oInput, true);
                }
            }

            // The result reports only whether settings were copied, and a resize above happens
            // only together with a copy.
            return bEditChange;
        }
        #endregion

        /// <summary>
        /// 入力項目の作成
        /// </summary>
        /// <param name="oUndo">アンドゥ用情報</param>
        /// <returns>true:入力項目を作成した,false:それ以外</returns>
        protected bool CreateInputItems(UndoObject oUndo)
        {
            // bCreateTarget becomes true on any removal, creation or setting change; rebuilding
            // expression tokens alone does not set it.
            bool bCreateTarget = false;
            // TargetInputItems built without arguments supplies the local and global variable
            // lists that the items are compared against.
            var oInputItem = new TargetInputItems();

            // MLAの削除、変更により入力ファイルから消えた入力情報を検出、削除する
            var aRemoveInputItems = new List<Input>();
            var aInputItems = InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All);

            foreach (var oInput in aInputItems)
            {
                // Print-number items are skipped, so this check never removes them.
                if (oInput.IsPrintNumber == true)
                {
                    continue;
                }
                // A local input is looked up among local variables and any other reference among
                // global ones, by VariableNumber; no match marks it for removal.
                if (oInput.VariableReference == EnumVariableReference.Local)
                {
                    if (oInputItem.LocalVariables.GetVariable(oInput.VariableNumber) == null)
                    {
                        aRemoveInputItems.Add(oInput);
                    }
                }
                else
                {
                    if (oInputItem.GlobalVariables.GetVariable(oInput.VariableNumber) == null)
                    {
                        aRemoveInputItems.Add(oInput);
                    }
                }
            }

            // Removals are applied only after the scan over all items has finished.
            if (aRemoveInputItems.Count > 0)
            {
                bCreateTarget = true;

                foreach (Input oInput in aRemoveInputItems)
                {
                    // Each removal is recorded in the undo object just before the item leaves the
                    // collection.
                    oUndo.Add(EnumObjectEditType.Remove, oInput);
                    InputSettings.InputObjects.Remove(oInput);
                }

                // Z order and input order are renumbered once for the whole batch after removal,
                // closing the gaps the removed items left.
                InputSettings.InputObjects.RenumberZOrder();
                InputSettings.InputObjects.RenumberInputOrder();
            }

            // MLAに追加された変数を作成する
            var oInputs = new List<Input>();
            // Local variables are processed before global ones, so new local items are created and
            // positioned first.
            foreach (var oVariable in oInputItem.LocalVariables)
            {
                // An item is matched to a variable by reference kind and variable number; no match
                // means the variable is new.
                var oInput = InputSettings.InputObjects.GetInputItem(EnumVariableReference.Local, oVariable.Number);
                if (oInput == null)
                {
                    bCreateTarget = true;

                    // A new item gets a fresh object ID, is filled with bAll true, then sized and
                    // positioned before AddNewObject places it in the collection.
                    oInput = new Input(InputSettings.InputObjects.GetNewObjectID(), EnumVariableReference.Local, oVariable);
                    SetVariableSetting(oInput, EnumVariableReference.Local, oVariable, true, oUndo);
                    AutoSizeInputObject(oInput, true);
                    SetAutoPosition(oInput);
                    InputSettings.InputObjects.AddNewObject(oInput);
                    // oInputs remembers the items created in this call so the update passes below
                    // skip them.
                    oInputs.Add(oInput);

                    // The Add is recorded after the item is already in the collection.
                    oUndo.Add(EnumObjectEditType.Add, oInput);
                }
            }
            foreach (var oVariable in oInputItem.GlobalVariables)
            {
                var oInput = InputSettings.InputObjects.GetInputItem(EnumVariableReference.Global, oVariable.Number);
                if (oInput == null)
                {
                    bCreateTarget = true;

                    oInput = new Input(InputSettings.InputObjects.GetNewObjectID(), EnumVariableReference.Global, oVariable);
                    SetVariableSetting(oInput, EnumVariableReference.Global, oVariable, true, oUndo);
                    AutoSizeInputObject(oInput, true);
                    SetAutoPosition(oInput);
                    InputSettings.InputObjects.AddNewObject(oInput);
                    oInputs.Add(oInput);

                    oUndo.Add(EnumObjectEditType.Add, oInput);
                }
            }

            // MLAの変更を反映する
            // ローカル変数
            foreach (var oVariable in oInputItem.LocalVariables)
            {
                var oInput = InputSettings.InputObjects.GetInputItem(EnumVariableReference.Local, oVariable.Number);
                if (oInput != null)
                {
                    if (oInputs.Contains(oInput) == false)
                    {
                        // Existing items are resynced with bAll false, so their input checks are
                        // left as they are and their price edit changes only when
                        // CanTransPriceEditStatic allows it. A true result marks the call as
                        // having changed something.
                        if (SetVariableSetting(oInput, EnumVariableReference.Local, oVariable, false, oUndo) == true)
                        {
                            bCreateTarget = true;
                        }
                    }
                }
            }
            // グローバル変数
            foreach (var oVariable in oInputItem.GlobalVariables)
            {
                var oInput = InputSettings.InputObjects.GetInputItem(EnumVariableReference.Global, oVariable.Number);
                if (oInput != null)
                {
                    if (oInputs.Contains(oInput) == false)
                    {
                        if (SetVariableSetting(oInput, EnumVariableReference.Global, oVariable, false, oUndo) == true)
                        {
                            bCreateTarget = true;
                        }
                    }
                }
            }

            // 式、計数選択式、入力チェック設定条件式に、MLAの変更により不正になったトークンがあれば修正する
            var oChanged = InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All);
            // The scan runs over every item after all removals, additions and renames, so each
            // expression is checked against current names.
            foreach (var oInput in oChanged)
            {
                // 式
                if (oInput.EditDisplaySettings != null &&
                    oInput.EditDisplaySettings.IsEditDisplay == true &&
                    oInput.EditDisplaySettings.EditType == EnumEditType.Expression)
                {
                    var oSettings = oInput.EditDisplaySettings.EditTypeSettings as ExpressionSettings;
                    if (oSettings != null)
                    {
                        // A VARIABLE token is stale when its Key names an Input whose current form
                        // [Name,SPos,EPos] differs from the stored token. For example, a target
                        // renamed from A to B leaves [A,1,3] where [B,1,3] is expected. Keys that
                        // do not resolve to an Input never count as stale.
                        if (oSettings.Operators.Any(o => o.TokenClass == EnumTokenClass.VARIABLE &&
                             InputSettings.InputObjects.GetObject(o.Key as string) is Input oTarget &&
                             o.Token != string.Format("[{0},{1},{2}]", oTarget.Name, o.SPos, o.EPos)))
                        {
                            // The edit is recorded before CreateExpression rebuilds the operators
                            // from the current item list.
                            oUndo.Add(EnumObjectEditType.Edit, oInput);
                            oSettings.CreateExpression(oChanged);
                        }
                    }
                }
                // 計数選択式
                if (oInput.IsPrintNumber == true && oInput.IsUsingPrintNumberSettings == true)
                {
                    // Print-number expressions are checked only on print-number items that use
                    // their own print-number settings.
                    var oSettings = oInput.PrintNumberSettings;
                    if (oSettings != null)
                    {
                        if (oSettings.Operators.Any(o => o.TokenClass == EnumTokenClass.VARIABLE &&
                            InputSettings.InputObjects.GetObject(o.Key as string) is Input oTarget &&
                            o.Token != string.Format("[{0},{1},{2}]", oTarget.Name, o.SPos, o.EPos)))
                        {
                            oUndo.Add(EnumObjectEditType.Edit, oInput);
                            oSettings.CreateExpression(oChanged);
                        }
                    }
                }

                // 入力チェック設定条件式
                if (oInput.InputCheckSettings != null &&
                    oInput.InputCheckSettings.IsInputCheck == true &&
                    oInput.InputCheckSettings.OtherCheckType == EnumOtherCheckType.Condition)
                {
                    // Condition-type input checks are the third expression kind; they are checked
                    // only while input check is on.
                    var oSettings = oInput.InputCheckSettings.OtherCheckTypeSettings as ConditionSettings;
                    if (oSettings != null)
                    {
                        if (oSettings.Operators.Any(o => o.TokenClass == EnumTokenClass.VARIABLE &&
                             InputSettings.InputObjects.GetObject(o.Key as string) is Input oTarget &&
                             o.Token != string.Format("[{0},{1},{2}]", oTarget.Name, o.SPos, o.EPos)))
                        {
                            oUndo.Add(EnumObjectEditType.Edit, oInput);
                            oSettings.CreateExpression(oChanged);
                        }
                    }
                }
            }

            return bCreateTarget;
        }

        /// <summary>
        /// 入力項目の作成
        /// </summary>
        /// <param name="oMLFile">MLファイル</param>
        /// <param name="sMLFileBasePath">MLファイルの基準フォルダーのパス</param>
        /// <returns>true:入力項目を作成した,false:それ以外</returns>
        private static bool CreateInputItems(MLV5.Common.File.Data.MLFile oMLFile, string sMLFileBasePath)
        {
            bool bCreateTarget = false;

            // Returns false without changing anything when the file, its settings or its object
            // collection is null, or the base path is null, empty or whitespace.
            if (oMLFile == null ||
                oMLFile.InputSettings == null ||
                oMLFile.InputSettings.InputObjects == null ||
                string.IsNullOrWhiteSpace(sMLFileBasePath))
            {
                return bCreateTarget;
            }

            // aInputs comes from the collection's Clone, taken before the removals and additions
            // below; it is the list the update pass walks.
            var aInputs = (oMLFile.InputSettings.InputObjects.Clone() as ArrayOfInputObject)?.GetInputItems(EnumGetInputItemsMask.All);
            bool bGetFile = false;
            // TargetInputItems reports through bGetFile whether it could obtain the variables for
            // this file; if not, nothing is changed and false is returned.
            var oInputItem = new TargetInputItems(oMLFile, sMLFileBasePath, ref bGetFile);
            if (bGetFile == false)
            {
                return bCreateTarget;
            }

            // MLAの削除、変更により入力ファイルから消えた入力情報を検出、削除する
            var aRemoveInputItems = new List<Input>();
            foreach (var oInput in oMLFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All))
            {
                // Only non-print-number items whose reference is not Local are checked, so this
                // overload never removes local items.
                if (oInput.IsPrintNumber == false && oInput.VariableReference != EnumVariableReference.Local)
                {
                    if (oInputItem.GlobalVariables.GetVariable(oInput.VariableNumber) == null)
                    {
                        aRemoveInputItems.Add(oInput);
                    }
                }
            }

            if (aRemoveInputItems.Count > 0)
            {
                bCreateTarget = true;

                foreach (Input oInput in aRemoveInputItems)
                {
                    // No undo is recorded here; the file's collection is changed directly.
                    oMLFile.InputSettings.InputObjects.Remove(oInput);
                }

                // As in the instance overload, both orders are renumbered once after the batch of
                // removals.
                oMLFile.InputSettings.InputObjects.RenumberZOrder();
                oMLFile.InputSettings.InputObjects.RenumberInputOrder();
            }

            // MLAに追加された変数を作成する
            var oInputSettings = oMLFile.InputSettings;
            var oInputs = new List<Input>();
            // Only global variables get new items here, built with the static helpers and with the
            // file's own settings supplying IDs and positions.
            foreach (var oVariable in oInputItem.GlobalVariables)
            {
                var oInput = oInputSettings.InputObjects.GetInputItem(EnumVariableReference.Global, oVariable.Number);
                if (oInput == null)
                {
                    bCreateTarget = true;

                    oInput = new Input(oInputSettings.InputObjects.GetNewObjectID(), EnumVariableReference.Global, oVariable);
                    SetVariableSettingStatic(
                        oInputSettings, oInput, EnumVariableReference.Global, oVariable, true);
                    AutoSizeInputObjectStatic(oInput, true);
                    SetAutoPositionStatic(oInputSettings, oInput);
                    oInputSettings.InputObjects.AddNewObject(oInput);
                    oInputs.Add(oInput);
                }
            }

            // MLAの変更を反映する
            // グローバル変数
            foreach (var oVariable in oInputItem.GlobalVariables)
            {
                // For each global variable, the first global item in aInputs with the same
                // variable number is resynced with bAll false, and the search stops at that first
                // match.
                foreach (var oInput in aInputs)
                {
                    if (oInput.VariableNumber.Equals(oVariable.Number) == true &&
                        oInput.VariableReference == EnumVariableReference.Global)
                    {
                        // Items created above in this call are skipped, as in the instance
                        // overload.
                        if (oInputs.Contains(oInput) == true)
                        {
                            break;
                        }

                        if (SetVariableSettingStatic(
                            oInputSettings, oInput, EnumVariableReference.Global, oVariable, false) == true)
                        {
                            bCreateTarget = true;
                        }
                        break;
                    }
                }
            }

            // 式、計数選択式、入力チェック設定条件式に、MLAの変更により不正になったトークンがあれば修正する
            var oChanged = oInputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All);
            // Runs the same stale-token check as the instance overload, against the file's
            // collection and without undo records.
            foreach (var oInput in oChanged)
            {
                if (oInput.EditDisplaySettings != null &&
                    oInput.EditDisplaySettings.IsEditDisplay == true &&
                    oInput.EditDisplaySettings.EditType == EnumEditType.Expression)
                {
                    var oSettings = oInput.EditDisplaySettings.EditTypeSettings as ExpressionSettings;
                    if (oSettings != null)
                    {
                        if (oSettings.Operators.Any(o => o.TokenClass == EnumTokenClass.VARIABLE &&
                             oInputSettings.InputObjects.GetObject(o.Key as string) is Input oTarget &&
                             o.Token != string.Format("[{0},{1},{2}]", oTarget.Name, o.SPos, o.EPos)))
                        {
                            oSettings.CreateExpression(oChanged);
                        }
                    }
                }
                if (oInput.IsPrintNumber == true && oInput.IsUsingPrintNumberSettings == true)
                {
                    var oSettings = oInput.PrintNumberSettings;
                    if (oSettings != null)
                    {
                        if (oSettings.Operators.Any(o => o.TokenClass == EnumTokenClass.VARIABLE &&
                            oInputSettings.InputObjects.GetObject(o.Key as string) is Input oTarget &&
                            o.Token != string.Format("[{0},{1},{2}]", oTarget.Name, o.SPos, o.EPos)))
                        {
                            oSettings.CreateExpression(oChanged);
                        }
                    }
                }
                if (oInput.InputCheckSettings != null &&
                    oInput.InputCheckSettings.IsInputCheck == true &&
                    oInput.InputCheckSettings.OtherCheckType == EnumOtherCheckType.Condition)
                {
                    var oSettings = oInput.InputCheckSettings.OtherCheckTypeSettings as ConditionSettings;
                    if (oSettings != null)
                    {
                        if (oSettings.Operators.Any(o => o.TokenClass == EnumTokenClass.VARIABLE &&
                             oInputSettings.InputObjects.GetObject(o.Key as string) is Input oTarget &&
                             o.Token != string.Format("[{0},{1},{2}]", oTarget.Name, o.SPos, o.EPos)))
                        {
                            oSettings.CreateExpression(oChanged);
                        }
                    }
                }
            }

            // As in the instance overload, rebuilding tokens alone does not make the result true.
            return bCreateTarget;
        }
    }
}
