using ExcelDataReader;
using Newtonsoft.Json;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Management;
using System.Text;
using EnumCommaEdit = TELRIVIA.MLV5.Common.Variable.EnumCommaEdit;

namespace TELRIVIA.MLV5.Common.Print
{
    public partial class CreatePrinterCommandProc
    {
        #region メソッド(private)

        /// <summary>テーブル参照変換</summary>
        /// <param name="eReference"></param>
        /// <param name="nLayoutType">0= Layout, 1 = RegistLayout</param>
        /// <param name="bLocal"></param>
        /// <param name="eMode"></param>
        /// <param name="oVariableData"></param>
        /// <returns></returns>
        private bool SetTableConvertData(EnumPrintVariableReference eReference, int nLayoutType, bool bLocal, EnumTableConvertMode eMode, ref string[] oVariableData)
        {
            // Both the variables and the local tables are chosen by eReference. The local tables
            // are fetched once here and reused for every item whose table reference is Local.
            var oVariableItems = GetVariables(eReference);
            var oTablesItems = GetLocalTables(eReference);
            // Only items that IsExecuteTableConvert accepts for eMode are visited. This lets the
            // same method serve the pass for non-calculated items (Other) and the pass for
            // calculated items (Expresion).
            foreach (var oVariableItem in oVariableItems.Where(oItem => IsExecuteTableConvert(eMode, oItem)))
            {
                // An item that m_oTargetVariableInfos rejects for this reference keeps its current
                // value, and its child references are not rewritten either.
                if (!m_oTargetVariableInfos.CanEdit(eReference, oVariableItem.Number))
                {
                    continue;
                }
                string[] arrayVariableData;
                if (oVariableItem.IsItemSequenceItem())
                {
                    arrayVariableData = GetDataFromVariableRecord(eReference, oVariableItem, oVariableItems, oVariableData).Split('\u0006');
                }
                else
                {
                    arrayVariableData = new[] { GetDataFromVariableRecord(eReference, oVariableItem, oVariableItems, oVariableData) };
                }

                for (int nIndex = 0; nIndex < arrayVariableData.Length; nIndex++)
                {
                    //フラグ設定
                    bool bIsActive = true;
                    // sSearchKey starts as the piece itself. It ends as the converted value, as an
                    // empty string for a blank miss, or unchanged when the lookup fails without
                    // raising an error.
                    var sSearchKey = arrayVariableData[nIndex];

                    //検索キー取得
                    string sKeyValue;
                    {
                        // Without a key item, the piece is its own lookup key. With a key item,
                        // the key is the whole value of the item named by ConvertKey, so every
                        // piece of a sequence item is looked up with that same key.
                        if (!oVariableItem.EditParameter.TableConvertSettings.IsKeyItemEnabled)
                        {
                            sKeyValue = sSearchKey;
                        }
                        else
                        {
                            //検索キー項目
                            //リンク先の項目を取得
                            VariableItem oVariableItem_ = oVariableItems.GetVariable(oVariableItem.EditParameter.TableConvertSettings.ConvertKey);
                            // A ConvertKey that names no variable in this reference stops the
                            // whole conversion with Err06010101; the item is not just skipped.
                            if (oVariableItem_ == null)
                            {
                                //Err06010101：#1にリファレンスされている項目が存在しません。
                                ShowError("Err06010101", oVariableItem.Name);
                                return false;
                            }
                            //リンク先のデータ取得
                            sKeyValue = GetDataFromVariableRecord(eReference, oVariableItem_, oVariableItems, oVariableData);
                        }
                    }

                    //テーブルデータ取得
                    var sTableFilePath = string.Empty;
                    // GetTableValue receives both oTables and sTableFilePath, so each branch below
                    // must set both of them.
                    ArrayOfTable oTables = null;
                    {
                        //全体参照／局所参照
                        if (oVariableItem.EditParameter.TableConvertSettings.TableReference == EnumTableReference.Local)
                        {
                            // A Local reference uses the tables loaded for eReference, with the
                            // base path that nLayoutType selects.
                            oTables = oTablesItems;
                            sTableFilePath = GetBasePathFromLayoutType(nLayoutType);
                        }
                        else
                        {
                            //参照帳票
                            MLFile oTableFile = null;
                            {
                                // A global reference loads the table file named in
                                // GlobalTableFile, resolved with nLayoutType and bLocal. Its full
                                // path is then computed with the same three arguments.
                                oTableFile = GetTableFile(nLayoutType, bLocal, oVariableItem.EditParameter.TableConvertSettings.GlobalTableFile);
                                // A table file that cannot be found is fatal for the whole call;
                                // the message names the item and the table.
                                if (oTableFile == null)
                                {
                                    //Err06010102 #1の全体参照をしている#2という名前の帳票ファイルが、見つかりません。
                                    ShowError("Err06010102", oVariableItem.Name, oVariableItem.EditParameter.TableConvertSettings.TableName);
                                    bIsActive = false;
                                    return false;
                                }
                            }
                            //テーブル
                            oTables = oTableFile.Tables;

                            //ファイルパス
                            sTableFilePath = GetFullPath(nLayoutType, bLocal, oVariableItem.EditParameter.TableConvertSettings.GlobalTableFile);
                        }
                    }

                    //テーブル検索
                    if (bIsActive)
                    {
                        string sConvertData;
                        // GetTableValue reports its outcome as an EnumSearchResult. On Match,
                        // sConvertData holds the value taken from the cell chosen by TableCell.
                        var eType = m_oMLEdit.GetTableValue(sKeyValue, sTableFilePath, oVariableItem.EditParameter.TableConvertSettings.TableName, oTables, oVariableItem.EditParameter.TableConvertSettings.TableCell, out sConvertData);
                        if (eType == EnumSearchResult.Match)
                        {
                            sSearchKey = sConvertData;
                        }
                        else
                        {
                            // NotExistTable and Error always fail. ErrorODBC and ErrorExcel fail
                            // only when their ErrorSettings flag is on; otherwise the piece keeps
                            // its unconverted value. Unmatch is handled the same way through
                            // IsTableConvert, except for the blank case below.
                            if (eType == EnumSearchResult.NotExistTable)
                            {
                                //Err06010102 #1の全体参照をしている#2という名前の帳票ファイルが、見つかりません。
                                ShowError("Err06010102", oVariableItem.Name, oVariableItem.EditParameter.TableConvertSettings.TableName);
                                return false;
                            }
                            else if (eType == EnumSearchResult.Unmatch)
                            {
                                if (m_oPrintOperationSettings.ErrorSettings.IsTableConvert)
                                {
                                    // A blank key together with a blank result counts as an empty
                                    // field rather than a miss, so the piece becomes empty instead
                                    // of raising Err06010103. For example, an unfilled key item
                                    // yields empty output even when the error flag is on.
                                    if (string.IsNullOrWhiteSpace(sKeyValue) && string.IsNullOrWhiteSpace(sConvertData))
                                    {
                                        sSearchKey = string.Empty;
                                    }
                                    else
                                    {
                                        //Err06010103 テーブル参照変換中に一致するデータが見つかりませんでした。（#1のテーブルリファレンス(#2））
                                        ShowError("Err06010103", oVariableItem.Name, oVariableItem.EditParameter.TableConvertSettings.TableName);
                                        return false;
                                    }
                                }
                            }
                            else if (eType == EnumSearchResult.ErrorODBC)
                            {
                                if (m_oPrintOperationSettings.ErrorSettings.IsOdbcTableConvert)
                                {
                                    //Err06010104 ODBCテーブルのオープンで失敗しました。#1、#2
                                    ShowError("Err06010104", oVariableItem.Name, oVariableItem.EditParameter.TableConvertSettings.TableName);
                                    return false;
                                }
                            }
                            else if (eType == EnumSearchResult.ErrorExcel)
                            {
                                if (m_oPrintOperationSettings.ErrorSettings.IsExcelTableConvert)
                                {
                                    //Err06010106 EXCELテーブルのオープンで失敗しました。#1、#2
                                    ShowError("Err06010106", oVariableItem.Name, oVariableItem.EditParameter.TableConvertSettings.TableName);
                                    return false;
                                }
                            }
                            else if (eType == EnumSearchResult.Error)
                            {
                                //Err06010105 テーブル参照変換中に異常事態が発生しました。（#1のテーブルリファレンス(#2））
                                ShowError("Err06010105", oVariableItem.Name, oVariableItem.EditParameter.TableConvertSettings.TableName);
                                return false;
                            }
                        }
                    }

                    //LeftB
                    sSearchKey = m_oMLEncoding.LeftB(sSearchKey, oVariableItem.Length);
                    //GetLengthString
                    sSearchKey = m_oMLEdit.GetLengthString(sSearchKey, oVariableItem.Length);
                    // The piece has just been passed through LeftB and GetLengthString with the
                    // item's Length, so the stored value is fitted to the field whether or not it
                    // was converted.
                    arrayVariableData[nIndex] = sSearchKey;
                }

                //設定
                {
                    if (arrayVariableData.Length > 1)
                    {
                        SetDataToVariableRecord(
                            LibString.MakeSeparatorText(arrayVariableData, new string('\u0006', 1))
                            , EnumVariableEditDataModify.Padding
                            , false
                            , eReference
                            , oVariableItem
                            , oVariableItems
                            , ref oVariableData);
                    }
                    else
                    {
                        SetDataToVariableRecord(
                            arrayVariableData[0]
                            , EnumVariableEditDataModify.TrimAndPadding
                            , false
                            , eReference
                            , oVariableItem
                            , oVariableItems
                            , ref oVariableData);
                    }
                }

                //子項目にリファレンスしている場合、そちらにも対象値を書き込む
                if (!SetReferencedChildData(eReference, oVariableItem, oVariableItems, ref oVariableData))
                {
                    // A failure while writing to child items ends the conversion, but items
                    // already processed keep their new values in oVariableData.
                    return false;
                }
            }
            // Reached only after every selected item in this reference has been converted or
            // skipped.
            return true;
        }

        /// <summary>テーブル参照変換</summary>
        /// <param name="eMode"></param>
        /// <param name="oVariable"></param>
        /// <returns></returns>
        private bool IsExecuteTableConvert(EnumTableConvertMode eMode, VariableItem oVariable)
        {
            // An item without table settings is never converted, whatever the mode.
            if (!oVariable.HasTableSettings)
            {
                return false;
            }

            // Other selects non-calculated items and Expresion selects calculated ones, so the two
            // modes split the items with table settings between them. Any other mode value selects
            // nothing.
            if (eMode == EnumTableConvertMode.Other)
            {
                if (oVariable.Type != EnumVariableType.Calculate)
                {
                    return true;
                }
            }
            else if (eMode == EnumTableConvertMode.Expresion)
            {
                if (oVariable.Type == EnumVariableType.Calculate)
                {
                    return true;
                }
            }
            else
            {
                return false;
            }

            // Reached when the mode is valid but the item type belongs to the other mode.
            return false;
        }

        /// <summary>特殊変換</summary>
        /// <param name="eMode"></param>
        /// <param name="oVariableData"></param>
        /// <returns></returns>
        private bool SetSpecialEditData(EnumSpecialEditMode eMode, ref string[] oVariableData)
        {
            //帳票関連参照
            if (!this.SetSpecialEditData(EnumPrintVariableReference.Layout, eMode, ref oVariableData))
            {
                // A failure in the layout's own variables stops the stage before Global, Head or
                // Tail variables are touched.
                return false;
            }

            //リンク先帳票参照有
            {
                // The Global, Head and Tail passes run only when their file is loaded, in that
                // order. Each one reads whatever the earlier passes wrote into oVariableData.
                if (this.m_oGlobalFile != null)
                {
                    if (!this.SetSpecialEditData(EnumPrintVariableReference.Global, eMode, ref oVariableData))
                    {
                        return false;
                    }
                }
            }

            //標準変数参照
            if (this.m_oHeadFile != null)
            {
                if (!this.SetSpecialEditData(EnumPrintVariableReference.Head, eMode, ref oVariableData))
                {
                    return false;
                }
            }
            //標準変数参照
            if (this.m_oTailFile != null)
            {
                if (!this.SetSpecialEditData(EnumPrintVariableReference.Tail, eMode, ref oVariableData))
                {
                    return false;
                }
            }
            // True when every pass that ran succeeded.
            return true;
        }

        /// <summary>特殊変換</summary>
        /// <param name="eMode"></param>
        /// <param name="oVariableData"></param>
        /// <returns></returns>
        private bool SetSpecialEditData(EnumPrintVariableReference eReference, EnumSpecialEditMode eMode, ref string[] oVariableData)
        {
            // Only items that pass IsExecuteSpecialEdit for eMode are visited. Its checks ensure
            // that EditParameter, SpecialEditSettings, LibraryName and ClassName are all present
            // for each item reached here.
            var oVariableItems = GetVariables(eReference);
            foreach (var oVariableItem in oVariableItems.Where(oItem => IsExecuteSpecialEdit(eMode, oItem)))
            {
                if (!m_oTargetVariableInfos.CanEdit(eReference, oVariableItem.Number))
                {
                    continue;
                }

                //メソッドに渡す引数
                string sEditData = oVariableItem.EditParameter.SpecialEditSettings.Argument;
                //変数リファレンス
                if (!string.IsNullOrEmpty(sEditData) && sEditData.Substring(0, 1) == "K")
                {
                    // An Argument that starts with K names another variable, and that variable's
                    // current value replaces the literal argument. For example "K12" becomes
                    // variable number 12 with Child 0. int.Parse throws if the text after K is not
                    // an integer.
                    VariableNumber oVariableNumber = new VariableNumber { Number = int.Parse(sEditData.Substring(1)), Child = 0 };
                    VariableItem oVariableItem2 = oVariableItems.GetVariable(oVariableNumber);
                    // A referenced variable that is missing fails with Err06011101, the same code
                    // used below for a failed edit.
                    if (oVariableItem2 == null)
                    {
                        //Err06011101 #1にリファレンスされている項目が存在しません。
                        ShowError("Err06011101", oVariableItem.Name);
                        return false;
                    }
                    // The referenced value is read within the same reference as the item, so a K
                    // argument looks up variables of this file only.
                    sEditData = GetDataFromVariableRecord(eReference, oVariableItem2, oVariableItems, oVariableData);
                }

                string sPrintData;
                string sErrorString;

                // SpecialEdit.Run receives the item's current value, the configured library and
                // class names and the resolved argument, and it returns the new value in
                // sPrintData.
                var eResult = SpecialEdit.Run(GetDataFromVariableRecord(eReference, oVariableItem, oVariableItems, oVariableData)
                                                            , oVariableItem.EditParameter.SpecialEditSettings.LibraryName
                                                            , oVariableItem.EditParameter.SpecialEditSettings.ClassName
                                                            , sEditData
                                                            , out sPrintData
                                                            , out sErrorString);

                // Any result other than OK is fatal. No ErrorSettings flag lowers this failure to
                // a warning, unlike price rounding.
                if (eResult != EnumSpecialEditResult.OK)
                {
                    //Err06011101 #1に対し、エラーが発生しました。
                    ShowError("Err06011101", oVariableItem.Name);
                    return false;
                }

                //設定
                SetDataToVariableRecord(
                    sPrintData
                    , EnumVariableEditDataModify.TrimAndPadding
                    , false
                    , eReference
                    , oVariableItem
                    , oVariableItems
                    , ref oVariableData);

                //子項目にリファレンスしている場合、そちらにも対象値を書き込む
                if (!SetReferencedChildData(eReference, oVariableItem, oVariableItems, ref oVariableData))
                {
                    // A failure while copying to child items stops the pass; items already
                    // processed keep their edited values.
                    return false;
                }
            }
            return true;
        }

        /// <summary>カスタム変換</summary>
        /// <param name="eMode"></param>
        /// <param name="oVariable"></param>
        /// <returns></returns>
        private bool IsExecuteSpecialEdit(EnumSpecialEditMode eMode, VariableItem oVariable)
        {
            // Each guard rejects the item. Only items that allow special edits, have enabled
            // settings and name both a library and a class reach the mode check. The null checks
            // come before the member reads, and that order is what protects those reads.
            if (!oVariable.CanSpecialEdit())
            {
                return false;
            }
            if (oVariable.EditParameter == null)
            {
                return false;
            }
            if (oVariable.EditParameter.SpecialEditSettings == null)
            {
                return false;
            }
            if (!oVariable.EditParameter.SpecialEditSettings.IsEnabled)
            {
                return false;
            }
            if (string.IsNullOrEmpty(oVariable.EditParameter.SpecialEditSettings.LibraryName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(oVariable.EditParameter.SpecialEditSettings.ClassName))
            {
                return false;
            }

            // As with table conversion, Other targets non-calculated items and Expresion targets
            // calculated ones, and any other mode selects nothing.
            if (eMode == EnumSpecialEditMode.Other)
            {
                if (oVariable.Type != EnumVariableType.Calculate)
                {
                    return true;
                }
            }
            else if (eMode == EnumSpecialEditMode.Expresion)
            {
                if (oVariable.Type == EnumVariableType.Calculate)
                {
                    return true;
                }
            }
            else
            {
                return false;
            }

            return false;
        }

        /// <summary>金額丸め自動計算</summary>
        /// <param name="bIsTaxAfter"></param>
        /// <param name="oVariableData"></param>
        /// <returns></returns>
        private bool SetPriceRoundData(bool bIsTaxAfter, ref string[] oVariableData)
        {
            //帳票関連参照
            if (!SetPriceRoundData(EnumPrintVariableReference.Layout, bIsTaxAfter, ref oVariableData))
            {
                // Layout variables are rounded first, and a failure there skips the remaining
                // references.
                return false;
            }

            //リンク先帳票参照有
            {
                // Each later pass uses the same bIsTaxAfter, so only rounding items of the
                // matching stage run in the Global, Head and Tail files.
                if (this.m_oGlobalFile != null)
                {
                    if (!this.SetPriceRoundData(EnumPrintVariableReference.Global, bIsTaxAfter, ref oVariableData))
                    {
                        return false;
                    }
                }
            }
            //標準変数参照
            {
                if (this.m_oHeadFile != null)
                {
                    if (!this.SetPriceRoundData(EnumPrintVariableReference.Head, bIsTaxAfter, ref oVariableData))
                    {
                        return false;
                    }
                }
            }
            //標準変数参照
            {
                if (this.m_oTailFile != null)
                {
                    if (!this.SetPriceRoundData(EnumPrintVariableReference.Tail, bIsTaxAfter, ref oVariableData))
                    {
                        return false;
                    }
                }
            }

            // True when every pass that ran succeeded.
            return true;
        }

        /// <summary>金額丸め自動計算</summary>
        /// <param name="bIsTaxAfter"></param>
        /// <param name="oVariableData"></param>
        /// <returns></returns>
        private bool SetPriceRoundData(EnumPrintVariableReference eReference, bool bIsTaxAfter, ref string[] oVariableData)
        {
            var oVariableItems = GetVariables(eReference);
            // IsExecutePriceRound keeps only calculated PriceRound items whose IsAfterEditTax
            // equals bIsTaxAfter. A call with false and a call with true therefore touch separate
            // sets of items.
            foreach (var oVariableItem in oVariableItems.Where(oItem => IsExecutePriceRound(bIsTaxAfter, oItem)))
            {
                if (!m_oTargetVariableInfos.CanEdit(eReference, oVariableItem.Number))
                {
                    continue;
                }

                //実行フラグ
                var sPrintData = string.Empty;

                //消費税編集後以外は通常処理を行う
                //消費税編集後は消費税編集が有効化されている時のみ実行する
                if (!oVariableItem.CalculateSettings.PriceRoundSettings.IsAfterEditTax || bIsTaxAfter)
                {
                    //消費税編集前は消費税編集後でない時のみ実行する
                    //消費税編集前は通常処理以降の編集と重複する場合の処理
                    if (oVariableItem.CalculateSettings.PriceRoundSettings.IsAfterEditTax || !oVariableItem.CalculateSettings.PriceRoundSettings.IsAfterEditTax && !bIsTaxAfter)
                    {
                        // When IsAfterEditTax equals bIsTaxAfter, as the filter requires, both
                        // enclosing tests hold. With false/false, the first test passes through
                        // !IsAfterEditTax and the second through !IsAfterEditTax && !bIsTaxAfter.
                        // With true/true, both pass through their other operand. The source item
                        // comes from PriceRoundSettings.VariableNumber.
                        VariableItem oVariableItem_ = oVariableItems.GetVariable(oVariableItem.CalculateSettings.PriceRoundSettings.VariableNumber);
                        if (oVariableItem_ == null)
                        {
                            //Err06040101 #1にリファレンスされている項目が存在しません。
                            ShowError("Err06040101", oVariableItem.Name);
                            return false;
                        }

                        // The source value is read from the current record, so it reflects any
                        // earlier stage or item that already rewrote that variable.
                        string sData = GetDataFromVariableRecord(eReference, oVariableItem_, oVariableItems, oVariableData);

                        // MidB takes a start and a count, and a count of EndPos − StartPos + 1
                        // makes both ends inclusive. For example, StartPos 3 and EndPos 7 pass a
                        // count of 5.
                        sData = m_oMLEncoding.MidB(
                            sData
                            ,oVariableItem.CalculateSettings.PriceRoundSettings.StartPos
                            ,oVariableItem.CalculateSettings.PriceRoundSettings.EndPos - oVariableItem.CalculateSettings.PriceRoundSettings.StartPos + 1);

                        // CalculateMarume rounds the extracted text using Length, RoundType,
                        // IsReverse and ExponentPos and returns the result in sPrintData. A false
                        // return takes the error path.
                        if (!m_oMLEdit.CalculateMarume(
                            sData
                            ,oVariableItem.CalculateSettings.PriceRoundSettings.Length
                            ,oVariableItem.CalculateSettings.PriceRoundSettings.RoundType
                            ,oVariableItem.CalculateSettings.PriceRoundSettings.IsReverse
                            ,oVariableItem.CalculateSettings.PriceRoundSettings.ExponentPos, out sPrintData))
                        {
                            // With IsPriceRound on, the failure is fatal. Otherwise a warning is
                            // shown and the field is filled with the error character.
                            if (m_oPrintOperationSettings.ErrorSettings.IsPriceRound)
                            {
                                //Err06040102 #1の計算結果が正常に実行できませんでした。
                                ShowError("Err06040102", oVariableItem.Name);
                                return false;
                            }
                            //Wrn06040102 #1の計算結果が正常に実行できませんでした。
                            ShowError("Wrn06040102", oVariableItem.Name);

                            m_oStringBuilder.Clear();
                            // The placeholder is ErrorChar repeated Length + 1 times; for example,
                            // Length 6 gives 7 characters. The shared m_oStringBuilder is cleared
                            // before and after use so no other caller sees leftover text.
                            for (int i = 0; i < oVariableItem.CalculateSettings.PriceRoundSettings.Length + 1; i++)
                            {
                                m_oStringBuilder.Append(oVariableItem.CalculateSettings.PriceRoundSettings.ErrorChar);
                            }

                            sPrintData = m_oStringBuilder.ToString();
                            m_oStringBuilder.Clear();
                        }

                        // Real results and placeholders are stored the same way: trimmed and
                        // padded to the item.
                        SetDataToVariableRecord(
                            sPrintData
                            , EnumVariableEditDataModify.TrimAndPadding
                            , false
                            , eReference
                            , oVariableItem
                            , oVariableItems
                            , ref oVariableData);

                        //子項目にリファレンスしている場合、そちらにも対象値を書き込む
                        if (!SetReferencedChildData(eReference, oVariableItem, oVariableItems, ref oVariableData))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>金額丸め自動計算</summary>
        /// <param name="bIsTaxAfter"></param>
        /// <param name="oVariable"></param>
        /// <returns></returns>
        private bool IsExecutePriceRound(bool bIsTaxAfter, VariableItem oVariable)
        {
            // Items that are not calculated, and calculated items of other types, never go through
            // rounding.
            if (oVariable.Type != EnumVariableType.Calculate)
            {
                return false;
            }
            if (oVariable.CalculateSettings.CalculateType != EnumCalculateType.PriceRound)
            {
                return false;
            }
            // The stage check ties each item to exactly one of the two calls: before tax editing
            // (false) or after it (true).
            if (oVariable.CalculateSettings.PriceRoundSettings.IsAfterEditTax != bIsTaxAfter)
            {
                return false;
            }
            return true;
        }

        /// <summary>数式自動計算</summary>
        /// <param name="oVariableData"></param>
        /// <returns></returns>
        private bool SetExpressionData(ref string[] oVariableData)
        {
            //帳票関連参照
            if (!SetExpressionData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                // Expressions in the layout's own variables are evaluated first; a failure there
                // skips the other references.
                return false;
            }

            //リンク先帳票参照有
            {
                // Expression items in the Global, Head and Tail files are evaluated only when
                // those files are loaded.
                if (this.m_oGlobalFile != null)
                {
                    if (!this.SetExpressionData(EnumPrintVariableReference.Global, ref oVariableData))
                    {
                        return false;
                    }
                }
            }
            //標準変数参照
            {
                if (this.m_oHeadFile != null)
                {
                    if (!this.SetExpressionData(EnumPrintVariableReference.Head, ref oVariableData))
                    {
                        return false;
                    }
                }
            }
            //標準変数参照
            {
                if (this.m_oTailFile != null)
                {
                    if (!this.SetExpressionData(EnumPrintVariableReference.Tail, ref oVariableData))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>数式自動計算</summary>
        /// <param name="oVariableData"></param>
        /// <returns></returns>
        private bool SetExpressionData(EnumPrintVariableReference eReference, ref string[] oVariableData)
        {
            //帳票関連参照以外は定数、連番以外の項目を対象範囲とする
            bool bIsLocalRange = false;
            // The layout file's version test sets bIsLocalRange for every reference, not only for
            // Layout. With no layout file the flag stays false.
            if (m_oLayoutFile != null)
            {
                bIsLocalRange = m_oLayoutFile.IsFileVersionAtLeast(6, EnumMLFileFormat.MLV6, true);
            }

            var oVariableItems = GetVariables(eReference);
            // Only top-level calculated items of the Expression type are evaluated; child items
            // are left out of this loop.
            foreach (var oVariableItem in oVariableItems.Where(
                oItem => oItem.Type == EnumVariableType.Calculate
                    && oItem.CalculateSettings.CalculateType == EnumCalculateType.Expression
                    && !oItem.IsChild))
            {
                if (!m_oTargetVariableInfos.CanEdit(eReference, oVariableItem.Number))
                {
                    continue;
                }

                //項目リスト生成
                var oArray = new ArrayOfVariableValueItem();
                // The value list is rebuilt for every expression item, so each expression sees the
                // results written by expressions evaluated before it in this loop.
                foreach (var oVariableItem2 in oVariableItems)
                {
                    // Items of a Global reference are tagged Global, while Layout, Head and Tail
                    // items are all tagged Local. Each value is the item's current text from the
                    // record.
                    oArray.Add(new VariableValueItem()
                    {
                        Number = oVariableItem2.Number
                        , InputLength = oVariableItem2.Length
                        , Reference = eReference == EnumPrintVariableReference.Global ? EnumVariableReference.Global : EnumVariableReference.Local
                        , Value = GetDataFromVariableRecord(eReference, oVariableItem2, oVariableItems, oVariableData)
                    });
                }

                string sPrintData, sErrorString;
                // The calculator receives the expression text, all variables of this reference,
                // the encoding's WebName and the range flag. It evaluates against the value list
                // passed to Run.
                var oMLCalculateVariable = new MLCalculateVariable(
                    oVariableItem.CalculateSettings.ExpressionSettings.Expression
                    , oVariableItems.ToList()
                    , m_oMLEncoding.Encoding.WebName
                    , bIsLocalRange);

                // A failed evaluation is fatal when IsNumericalExpression is on. Otherwise the
                // item gets Length zeros; for example, a length of 4 stores "0000".
                if (!oMLCalculateVariable.Run(oArray, out sPrintData, out sErrorString))
                {
                    if (m_oPrintOperationSettings.ErrorSettings.IsNumericalExpression)
                    {
                        //Err06040201 #1の数式が不正です。
                        ShowError("Err06040201", oVariableItem.Name);
                        return false;
                    }

                    //Wrn06040202 #1の数式が不正です。
                    ShowError("Wrn06040202", oVariableItem.Name);
                    sPrintData = new string('0', oVariableItem.Length);
                }
                // The result replaces the item's value, trimmed and padded, and later expression
                // items see it through their rebuilt value list.
                SetDataToVariableRecord(
                    sPrintData
                    , EnumVariableEditDataModify.TrimAndPadding
                    , false
                    , eReference
                    , oVariableItem
                    , oVariableItems
                    , ref oVariableData);

                //子項目にリファレンスしている場合、そちらにも対象値を書き込む
                if (!SetReferencedChildData(eReference, oVariableItem, oVariableItems, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>金額チェックコード計算</summary>
        /// <param name="bIsTaxAfter"></param>
        /// <param name="oVariableData"></param>
        /// <returns></returns>
        private bool SetPriceCDData(bool bIsTaxAfter, ref string[] oVariableData)
        {
            //帳票関連参照
            if (!SetPriceCDData(EnumPrintVariableReference.Layout, bIsTaxAfter, ref oVariableData))
            {
                // Check-code passes follow the same Layout, Global, Head, Tail order as the other
                // stages and stop at the first failure.
                return false;
            }

            //リンク先帳票参照有
            {
                if (this.m_oGlobalFile != null)
                {
                    if (!this.SetPriceCDData(EnumPrintVariableReference.Global, bIsTaxAfter, ref oVariableData))
                    {
                        return false;
                    }
                }
            }
            //標準変数参照
            {
                if (this.m_oHeadFile != null)
                {
                    if (!this.SetPriceCDData(EnumPrintVariableReference.Head, bIsTaxAfter, ref oVariableData))
                    {
                        return false;
                    }
                }
            }
            //標準変数参照
            {
                if (this.m_oTailFile != null)
                {
                    if (!this.SetPriceCDData(EnumPrintVariableReference.Tail, bIsTaxAfter, ref oVariableData))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>金額チェックコード計算</summary>
        /// <param name="bIsTaxAfter"></param>
        /// <param name="oVariableData"></param>
        /// <returns></returns>
        private bool SetPriceCDData(EnumPrintVariableReference eReference, bool bIsTaxAfter, ref string[] oVariableData)
        {
            var oVariableItems = GetVariables(eReference);
            // IsExecutePriceCD matches the rounding filter: calculated PriceCheckCode items whose
            // IsAfterEditTax equals bIsTaxAfter.
            foreach (var oVariableItem in oVariableItems.Where(oItem => IsExecutePriceCD(bIsTaxAfter, oItem)))
            {
                if (!m_oTargetVariableInfos.CanEdit(eReference, oVariableItem.Number))
                {
                    continue;
                }

                //消費税編集後以外は通常処理を行う
                //消費税編集後は消費税編集が有効化されている時のみ実行する
                if (!oVariableItem.CalculateSettings.PriceCheckCodeSettings.IsAfterEditTax || bIsTaxAfter)
                {
                    //消費税編集前は消費税編集後でない時のみ実行する
                    //消費税編集前は通常処理以降の編集と重複する場合の処理
                    if (oVariableItem.CalculateSettings.PriceCheckCodeSettings.IsAfterEditTax || (!oVariableItem.CalculateSettings.PriceCheckCodeSettings.IsAfterEditTax && !bIsTaxAfter))
                    {
                        // As with rounding, both nested tests pass for every item the filter
                        // admits. The source item is PriceCheckCodeSettings.VariableNumber, and if
                        // it is missing the pass fails with Err06040301.
                        VariableItem oVariableItem_ = oVariableItems.GetVariable(oVariableItem.CalculateSettings.PriceCheckCodeSettings.VariableNumber);
                        if (oVariableItem_ == null)
                        {
                            //Err06040301 #1にリファレンスされている項目が存在しません。
                            ShowError("Err06040301", oVariableItem.Name);
                            return false;
                        }

                        string sData = GetDataFromVariableRecord(eReference, oVariableItem_, oVariableItems, oVariableData);

                        // The same inclusive range rule applies here; for example, StartPos 1 and
                        // EndPos 10 give a count of 10.
                        sData = m_oMLEncoding.MidB(
                            sData
                            , oVariableItem.CalculateSettings.PriceCheckCodeSettings.StartPos
                            , oVariableItem.CalculateSettings.PriceCheckCodeSettings.EndPos - oVariableItem.CalculateSettings.PriceCheckCodeSettings.StartPos + 1);

                        string sChecCode = string.Empty;
                        // CalculatePriceCd derives a check code from the extracted text. On
                        // failure, either Err06040302 stops the pass (when IsPriceCheck is on) or
                        // a warning is shown and ErrorChar becomes the stored code.
                        if (!m_oMLEdit.CalculatePriceCd(sData, out sChecCode))
                        {
                            if (m_oPrintOperationSettings.ErrorSettings.IsPriceCheck)
                            {
                                //Err06040302 #1の計算結果が正常に実行できませんでした。
                                ShowError("Err06040302", oVariableItem.Name);
                                return false;
                            }
                            //Wrn06040302 #1の計算結果が正常に実行できませんでした。
                            ShowError("Wrn06040302", oVariableItem.Name);
                            sChecCode = oVariableItem.CalculateSettings.PriceCheckCodeSettings.ErrorChar;
                        }

                        // Stored trimmed and padded, like the other calculated results.
                        SetDataToVariableRecord(
                            sChecCode
                            , EnumVariableEditDataModify.TrimAndPadding
                            , false
                            , eReference
                            , oVariableItem
                            , oVariableItems
                            , ref oVariableData);

                        //子項目にリファレンスしている場合、そちらにも対象値を書き込む
                        if (!SetReferencedChildData(eReference, oVariableItem, oVariableItems, ref oVariableData))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>金額チェックコード計算</summary>
        /// <param name="bIsTaxAfter"></param>
        /// <param name="oVariable"></param>
        /// <returns></returns>
        private bool IsExecutePriceCD(bool bIsTaxAfter, VariableItem oVariable)
        {
            if (oVariable.Type != EnumVariableType.Calculate)
            {
                return false;
            }
            // Items of another calculation type or of the other tax stage are left to their own
            // pass.
            if (oVariable.CalculateSettings.CalculateType != EnumCalculateType.PriceCheckCode)
            {
                return false;
            }
            if (oVariable.CalculateSettings.PriceCheckCodeSettings.IsAfterEditTax != bIsTaxAfter)
            {
                return false;
            }
            return true;
        }

        /// <summary>文字編集</summary>
        /// <param name="oVariableData"></param>
        /// <returns></returns>
        private bool SetEditStringData(ref string[] oVariableData)
        {
            //帳票関連参照
            if (!SetEditStringData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                return false;
            }

            //リンク先帳票参照有
            {
                // String edits for Global, Head and Tail run after the layout's own edits, each
                // only when its file is loaded.
                if (this.m_oGlobalFile != null)
                {
                    if (!this.SetEditStringData(EnumPrintVariableReference.Global, ref oVariableData))
                    {
                        return false;
                    }
                }
            }
            //標準変数参照
            {
                if (this.m_oHeadFile != null)
                {
                    if (!this.SetEditStringData(EnumPrintVariableReference.Head, ref oVariableData))
                    {
                        return false;
                    }
                }
            }
            //標準変数参照
            {
                if (this.m_oTailFile != null)
                {
                    if (!this.SetEditStringData(EnumPrintVariableReference.Tail, ref oVariableData))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>文字編集</summary>
        /// <param name="oVariableData"></param>
        /// <returns></returns>
        private bool SetEditStringData(EnumPrintVariableReference eReference, ref string[] oVariableData)
        {
            var oVariableItems = GetVariables(eReference);
            // String edits apply to top-level items whose EditParameterType is Parameter or
            // Binary; child items are left out.
            foreach (var oVariableItem in oVariableItems.Where(
                oItem => (oItem.EditParameterType == EnumEditParameterType.Parameter || oItem.EditParameterType == EnumEditParameterType.Binary)
                && !oItem.IsChild))
            {
                if (!m_oTargetVariableInfos.CanEdit(eReference, oVariableItem.Number))
                {
                    continue;
                }

                string[] arrayVariableData;
                if (oVariableItem.IsItemSequenceItem())
                {
                    arrayVariableData = GetDataFromVariableRecord(eReference, oVariableItem, oVariableItems, oVariableData).Split('\u0006');
                }
                else
                {
                    arrayVariableData = new[] { GetDataFromVariableRecord(eReference, oVariableItem, oVariableItems, oVariableData) };
                }

                //フラグ設定
                for (int nIndex = 0; nIndex < arrayVariableData.Length; nIndex++)
                {
                    // bIsActive tracks whether the chain is still running for this piece. Once a
                    // failure lowered to a warning empties the text, the later comma, currency,
                    // added-character, alignment, replacement and zero-fill steps pass the empty
                    // text through unchanged.
                    bool bIsActive = true;
                    var sPrintData = string.Empty;
                    var sEditData = arrayVariableData[nIndex];

                    //改行の除去
                    //印刷データの文中に改行コードが記載されている場合には、
                    //問答無用で削除する。
                    string sEditData1;
                    // Each step reads the previous step's output, from sEditData1 through
                    // sEditData9. The order is fixed: line feeds, removed characters, tax, comma,
                    // currency symbol, added characters, alignment, replacement and zero filling.
                    if (!oVariableItem.EditParameter.RemoveLineFeed)
                    {
                        sEditData1 = sEditData;
                    }
                    else
                    {
                        sEditData1 = m_oMLEdit.PackNewLine(sEditData, false);
                    }
                    string sEditData2;
                    if (!oVariableItem.EditParameter.RemoveCharacterSettings.IsEnabled)
                    {
                        sEditData2 = sEditData1;
                    }
                    else
                    {
                        // A failure while removing characters is always fatal; no ErrorSettings
                        // flag covers it.
                        if (!m_oMLEdit.PackString(sEditData1, oVariableItem.EditParameter.RemoveCharacterSettings.RemoveChar, false, out sEditData2))
                        {
                            //Err06010301 #1が指定文字の除去に失敗しました。
                            ShowError("Err06010301", oVariableItem.Name);
                            return false;
                        }
                    }
                    string sEditData3;
                    if (!oVariableItem.EditParameter.TaxEditSettings.IsEnabled)
                    {
                        sEditData3 = sEditData2;
                    }
                    else
                    {
                        //消費税変数が参照する数値
                        VariableItem oVariableItemTax = null;
                        // Only Input, Calculate, Sequence and Copy items look up a tax variable,
                        // and only when TaxSelectionType is Variable and both a reference and a
                        // selection number are set. In all other cases oVariableItemTax stays
                        // null.
                        if (oVariableItem.Type == EnumVariableType.Input ||
                            oVariableItem.Type == EnumVariableType.Calculate ||
                            oVariableItem.Type == EnumVariableType.Sequence ||
                            oVariableItem.Type == EnumVariableType.Copy)
                        {
                            if (oVariableItem.EditParameter.TaxEditSettings.TaxSelectionType == EnumTaxSelectionType.Variable)
                            {
                                if (oVariableItem.EditParameter.TaxEditSettings.TaxVariableReference.HasValue &&
                                    oVariableItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber != null)
                                {
                                    if (oVariableItem.EditParameter.TaxEditSettings.TaxVariableReference.Value == EnumVariableReference.Global)
                                    {
                                        // For a Global reference, the search runs over
                                        // m_oGlobalFile's variables and compares only the number
                                        // part; the first match wins.
                                        if (this.m_oGlobalFile != null && this.m_oGlobalFile.Variables != null)
                                        {
                                            foreach (var oItem in this.m_oGlobalFile.Variables)
                                            {
                                                if (oItem.Number.Number == oVariableItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber.Number)
                                                {
                                                    oVariableItemTax = oItem;
                                                    // The found variable's own TaxVariableReference is
                                                    // set so that the read below knows which record to
                                                    // take its value from. This writes into that
                                                    // variable's settings object.
                                                    oVariableItemTax.EditParameter.TaxEditSettings.TaxVariableReference = EnumVariableReference.Global;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if (oVariableItem.EditParameter.TaxEditSettings.TaxVariableReference.Value == EnumVariableReference.Local)
                                    {
                                        // For a Local reference, the search runs over this
                                        // reference's variables, again by number, and the first
                                        // match wins.
                                        foreach (var oItem in oVariableItems)
                                        {
                                            if (oItem.Number.Number == oVariableItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber.Number)
                                            {
                                                oVariableItemTax = oItem;
                                                oVariableItemTax.EditParameter.TaxEditSettings.TaxVariableReference = EnumVariableReference.Local;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        decimal dTaxValue = 0;
                        string sBaseTaxValue = string.Empty;
                        // Any exception while reading the base value leaves it empty, so dTaxValue
                        // stays 0 and GetTaxString receives zero.
                        try
                        {
                            if (oVariableItemTax != null && oVariableItemTax.EditParameter.TaxEditSettings.TaxVariableReference.HasValue)
                            {
                                if (oVariableItemTax.EditParameter.TaxEditSettings.TaxVariableReference.Value == EnumVariableReference.Global)
                                {
                                    sBaseTaxValue = GetDataFromVariableRecord(EnumPrintVariableReference.Global, oVariableItemTax, this.m_oGlobalFile.Variables, oVariableData);
                                }
                                else
                                {
                                    sBaseTaxValue = GetDataFromVariableRecord(eReference, oVariableItemTax, oVariableItems, oVariableData);
                                }
                            }
                            else
                            {
                                // This branch also runs when oVariableItemTax is null; the catch
                                // below turns any exception into an empty base value.
                                sBaseTaxValue = GetDataFromVariableRecord(eReference, oVariableItemTax, oVariableItems, oVariableData);
                            }
                        }
                        catch (Exception)
                        {
                            sBaseTaxValue = string.Empty;
                        }
                        // Blank text is not parsed at all, and decimal.TryParse leaves 0 for text
                        // that is not a number, such as "abc".
                        if (sBaseTaxValue.Length > 0 && !string.IsNullOrWhiteSpace(sBaseTaxValue))
                        {
                            decimal.TryParse(sBaseTaxValue, out dTaxValue);
                        }
                        // GetTaxString applies the tax settings and dTaxValue to the text left
                        // after character removal. A failure is fatal with IsTaxEdit; otherwise
                        // the piece becomes empty and the rest of the chain is bypassed.
                        if (!m_oMLEdit.GetTaxString(sEditData2, oVariableItem.EditParameter.TaxEditSettings, out sEditData3, dTaxValue))
                        {
                            if (m_oPrintOperationSettings.ErrorSettings.IsTaxEdit)
                            {
                                //Err06010401 #1の消費税編集に失敗しました。
                                ShowError("Err06010401", oVariableItem.Name);
                                return false;
                            }
                            //Wrn06010401 #1の消費税編集に失敗しました。
                            ShowError("Wrn06010401", oVariableItem.Name);

                            sEditData3 = string.Empty;
                            bIsActive = false;
                        }
                    }
                    // Only the comma step fills bError, which is then passed to the currency
                    // symbol step. When the comma step is skipped, bError stays false.
                    bool bError = false;
                    string sEditData4;
                    if (!bIsActive || oVariableItem.EditParameter.CommaEdit == EnumCommaEdit.None)
                    {
                        sEditData4 = sEditData3;
                    }
                    else
                    {
                        // Half passes true to SupplyStringComma; any other setting besides None
                        // passes false.
                        if (!m_oMLEdit.SupplyStringComma(sEditData3, (oVariableItem.EditParameter.CommaEdit == EnumCommaEdit.Half) ? true : false, out sEditData4, out bError))
                        {
                            if (m_oPrintOperationSettings.ErrorSettings.IsYenCommaEdit)
                            {
                                //Err06010501 #1のカンマ編集に失敗しました。
                                ShowError("Err06010501", oVariableItem.Name);
                                return false;
                            }
                            //Wrn06010501 #1のカンマ編集に失敗しました。
                            ShowError("Wrn06010501", oVariableItem.Name);

                            sEditData4 = string.Empty;
                            bIsActive = false;
                        }
                    }
                    string sEditData5;
                    if (!bIsActive || !oVariableItem.EditParameter.PriceSymbolSettings.IsEnabled)
                    {
                        sEditData5 = sEditData4;
                    }
                    else
                    {
                        // The currency symbol step is governed by IsYenCommaEdit, the same flag as
                        // the comma step. IsZeroToEmpty is passed along with the symbol.
                        if (!m_oMLEdit.SupplyStringPriceSymbol(bError, sEditData4, oVariableItem.EditParameter.PriceSymbolSettings.PriceSymbol, oVariableItem.EditParameter.PriceSymbolSettings.IsZeroToEmpty, out sEditData5))
                        {
                            if (m_oPrintOperationSettings.ErrorSettings.IsYenCommaEdit)
                            {
                                //Err06010601 #1の通貨記号編集に失敗しました。
                                ShowError("Err06010601", oVariableItem.Name);
                                return false;
                            }
                            //Wrn06010601 #1の通貨記号編集に失敗しました。
                            ShowError("Wrn06010601", oVariableItem.Name);

                            sEditData5 = string.Empty;
                            bIsActive = false;
                        }
                    }
                    string sEditData6;
                    if (!bIsActive || !oVariableItem.EditParameter.AddCharacterSettings.IsEnabled)
                    {
                        sEditData6 = sEditData5;
                    }
                    else
                    {
                        // AddChar is added at Position, and a failure is fatal only when IsAddChar
                        // is on.
                        if (!m_oMLEdit.SupplyString(sEditData5, oVariableItem.EditParameter.AddCharacterSettings.AddChar, oVariableItem.EditParameter.AddCharacterSettings.Position, out sEditData6))
                        {
                            if (m_oPrintOperationSettings.ErrorSettings.IsAddChar)
                            {
                                //Err06010701 #1の文字追加に失敗しました。
                                ShowError("Err06010701", oVariableItem.Name);
                                return false;
                            }
                            //Wrn06010701 #1の文字追加に失敗しました。
                            ShowError("Wrn06010701", oVariableItem.Name);

                            sEditData6 = string.Empty;
                            bIsActive = false;
                        }
                    }
                    string sEditData7;
                    if (!bIsActive || oVariableItem.EditParameter.Alignment == Variable.EnumAlignmentEdit.None)
                    {
                        sEditData7 = sEditData6;
                    }
                    else
                    {
                        // Alignment, replacement and zero filling have no warning mode: any
                        // failure ends the whole pass with that step's Err code.
                        if (!m_oMLEdit.JustifyString(sEditData6, oVariableItem.EditParameter.Alignment, out sEditData7))
                        {
                            //Err06010801 #1の文字列寄せに失敗しました。
                            ShowError("Err06010801", oVariableItem.Name);
                            return false;
                        }
                    }
                    string sEditData8;
                    if (!bIsActive || !oVariableItem.EditParameter.ReplaceSettings.IsEnabled)
                    {
                        sEditData8 = sEditData7;
                    }
                    else
                    {
                        if (!m_oMLEdit.ReplaceString(sEditData7, oVariableItem.EditParameter.ReplaceSettings, out sEditData8))
                        {
                            //Err06010901 #1の文字列置換に失敗しました。
                            ShowError("Err06010901", oVariableItem.Name);
                            return false;
                        }
                    }
                    string sEditData9;
                    if (!bIsActive || !oVariableItem.EditParameter.ZeroFilling)
                    {
                        sEditData9 = sEditData8;
                    }
                    else
                    {
                        if (!m_oMLEdit.SpaceToZero(sEditData8, out sEditData9))
                        {
                            //Err06011001 #1のゼロ埋めに失敗しました。
                            ShowError("Err06011001", oVariableItem.Name);
                            return false;
                        }
                    }

                    //文字列の切り出し
                    int nInputLength = 0;
                    // Binary items allow twice the item length; for example, Length 8 gives 16.
                    // Other items use Length as it is.
                    if (oVariableItem.IsBinaryData)
                    {
                        nInputLength = oVariableItem.Length * 2;
                    }
                    else
                    {
                        nInputLength = oVariableItem.Length;
                    }
                    // The text is measured against nInputLength only here, after every edit has
                    // run.
                    sPrintData = m_oMLEncoding.LeftB(sEditData9, nInputLength);
                    //GetLengthString
                    sPrintData = m_oMLEdit.GetLengthString(sPrintData, nInputLength);
                    arrayVariableData[nIndex] = sPrintData;
                }
                {
                    if (arrayVariableData.Length > 1)
                    {
                        SetDataToVariableRecord(
                            LibString.MakeSeparatorText(arrayVariableData, new string('\u0006', 1))
                            , EnumVariableEditDataModify.Padding
                            , false
                            , eReference
                            , oVariableItem
                            , oVariableItems
                            , ref oVariableData);
                    }
                    else
                    {
                        SetDataToVariableRecord(
                            arrayVariableData[0]
                            , EnumVariableEditDataModify.TrimAndPadding
                            , oVariableItem.IsBinaryData
                            , eReference
                            , oVariableItem
                            , oVariableItems
                            , ref oVariableData);
                    }
                }

                //子項目にリファレンスしている場合、そちらにも対象値を書き込む
                if (!SetReferencedChildData(eReference, oVariableItem, oVariableItems, ref oVariableData))
                {
                    // A failure while copying to child items ends the pass; earlier items keep
                    // their edited values.
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
