using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Print
{
    // 【機能】プリント処理に用いるプリンタコマンドを生成するクラス
    public partial class CreatePrinterCommandProc
    {
        #region メソッド

        #region その他のメソッド

        #region プリンタコマンド生成処理のステップ用のメソッド

        /// <summary>
        /// 【メソッド】 可変記録領域のパス終了時刻に関する変数の値取得処理
        /// </summary>
        /// <param name="eVariableReference">可変記録領域の参照先ファイルの種別</param>
        /// <param name="sDateTimeVariableName">編集対象の日時変数の名称</param>
        /// <param name="oPassTimeVariableNumber">パス時間変数の位置情報</param>
        /// <param name="oVariables">可変記録領域リスト</param>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <param name="sPassTimeVariableData">パス終了時刻の値</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool GetPassTimeVariableData(EnumPrintVariableReference eVariableReference, string sDateTimeVariableName, VariableNumber oPassTimeVariableNumber, ArrayOfVariable oVariables, string[] oVariableData, out string sPassTimeVariableData)
        {
            // The out value is set to empty first, so both the "not configured" return and the
            // error return leave the caller a defined value.
            sPassTimeVariableData = string.Empty;
            // An invalid position means no pass-time variable is configured for this date-time
            // variable. That is not an error: the method reports success with an empty value.
            if (!oPassTimeVariableNumber.IsValid)
            {
                return true;
            }
            // The lookup searches the list passed in, which holds the variables of a single
            // reference. A null result is an error, and the message names the date-time variable
            // being edited rather than the missing pass-time variable.
            VariableItem oPassTimeVariable = oVariables.GetVariable(oPassTimeVariableNumber);
            if (oPassTimeVariable == null)
            {
                ShowError(@"Err06020102", sDateTimeVariableName);
                return false;
            }
            // The value is read from the record array for this reference in the same way as every
            // other variable read in this file.
            sPassTimeVariableData = GetDataFromVariableRecord(eVariableReference, oPassTimeVariable, oVariables, oVariableData);
            return true;
        }
        
        #region Step.7 可変データを設定する

        #region Step.7-4 複製を行う

        /// <summary>
        /// 【メソッド】 可変データへ複製データを設定する
        /// </summary>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetTotalPrintNumber(ref string[] oVariableData)
        {
            // レイアウトファイルの可変データに設定する
            if (!SetTotalPrintNumber(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                // A layout failure ends the step before global, head or tail are touched. Every
                // step wrapper in this file uses this order: layout is always processed, the other
                // three only when their file field is set.
                return false;
            }

            // グローバルファイルの可変データに設定する
            if (m_oGlobalFile != null && !SetTotalPrintNumber(EnumPrintVariableReference.Global, ref oVariableData))
            {
                // The && short-circuits, so with no global file the overload is never called and
                // the step carries on to the head file.
                return false;
            }

            // ヘッドファイルの可変データに設定する
            if (m_oHeadFile != null && !SetTotalPrintNumber(EnumPrintVariableReference.Head, ref oVariableData))
            {
                // Same rule as for the global file: a missing head file is skipped, not treated as
                // a failure.
                return false;
            }

            // テールファイルの可変データに設定する
            if (m_oTailFile != null && !SetTotalPrintNumber(EnumPrintVariableReference.Tail, ref oVariableData))
            {
                // A tail failure still returns false, but by then the earlier references have
                // already been written into oVariableData and are not rolled back.
                return false;
            }

            // Reaching here means every reference that exists was processed without a false
            // return.
            return true;
        }

        /// <summary>
        /// 【メソッド】 複製データを設定する
        /// </summary>
        /// <param name="eReference">参照先</param>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetTotalPrintNumber(EnumPrintVariableReference eReference, ref string[] oVariableData)
        {
            // 対象変数リストを取得する
            ArrayOfVariable oVariables = GetVariables(eReference);

            // 編集対象の変数
            foreach (VariableItem oVariable in oVariables.Where(oItem => oItem.Type == EnumVariableType.System &&
                                                                         oItem.SystemSettings.SystemType == EnumSystemType.TotalPrintNumber &&
                                                                         !oItem.IsChild))
            {
                // Only non-child system variables of type TotalPrintNumber reach this point, and
                // CanEdit narrows them further to those marked editable for this reference. The
                // value written is element 2 of the data array, taken as is.
                if (m_oTargetVariableInfos.CanEdit(eReference, oVariable.Number))
                {
                    // 出力値を作成する
                    string sEditedValue = oVariableData[2];
                    // MLComponentの場合の処理
                    if (IsMLComponent && m_oMLComponentPrintInfo.TotalQtyCaption > 0)
                    {
                        // The caption number replaces element 2 only in ML component mode and only
                        // when it is greater than zero. A caption of 0 or a negative value keeps
                        // the array value.
                        sEditedValue = m_oMLComponentPrintInfo.TotalQtyCaption.ToString();
                    }

                    // 可変データに値を設定する
                    SetDataToVariableRecord(sEditedValue, EnumVariableEditDataModify.TrimAndPadding, false, eReference, oVariable, oVariables, ref oVariableData);

                    // 参照先の可変データの設定を行う
                    if (!SetReferencedChildData(eReference, oVariable, oVariables, ref oVariableData))
                    {
                        // Children are updated right after the parent is written, so they splice
                        // in the new total. A child failure aborts the whole step.
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion

        #region Step.7-6 仮想変数データの値設定を行う

        /// <summary>
        /// 【メソッド】 仮想変数データの値設定を行う
        /// </summary>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetChildDataAll(ref string[] oVariableData)
        {
            // レイアウトファイルに対して値設定を行う
            if (!SetChildDataAll(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                // The layout is always processed first. Later references are processed only when
                // their file is loaded.
                return false;
            }

            // グローバルファイルに対して値設定を行う
            if (m_oGlobalFile != null && !SetChildDataAll(EnumPrintVariableReference.Global, ref oVariableData))
            {
                // Global is skipped when m_oGlobalFile is null, not reported.
                return false;
            }

            // ヘッドファイルに対して値設定を行う
            if (m_oHeadFile != null && !SetChildDataAll(EnumPrintVariableReference.Head, ref oVariableData))
            {
                // The head reference follows the same null-skip rule.
                return false;
            }

            // テールファイルに対して値設定を行う
            if (m_oTailFile != null && !SetChildDataAll(EnumPrintVariableReference.Tail, ref oVariableData))
            {
                // The tail reference follows the same null-skip rule.
                return false;
            }

            // Every loaded reference has had its children re-spliced.
            return true;
        }

        /// <summary>
        /// 【メソッド】 仮想変数データの値設定を行う
        /// </summary>
        /// <param name="eReference">参照先</param>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetChildDataAll(EnumPrintVariableReference eReference, ref string[] oVariableData)
        {
            // 対象変数リストを取得する
            ArrayOfVariable oVariables = GetVariables(eReference);

            // 編集対象の変数
            foreach (VariableItem oVariable in oVariables)
            {
                // 参照先の可変データの設定を行う
                if (!SetReferencedChildData(eReference, oVariable, oVariables, ref oVariableData))
                {
                    // Every variable is passed in, whatever its type. SetReferencedChildData
                    // returns true at once for non-editable variables and does nothing for
                    // variables without children, so the full scan is harmless.
                    return false;
                }
            }

            // No variable's child propagation failed.
            return true;
        }

        /// <summary>
        /// 【メソッド】 参照先の可変データの設定を行う
        /// </summary>
        /// <param name="eReference">参照先</param>
        /// <param name="oSourceVariable">変数</param>
        /// <param name="oVariableList">可変画面の変数リスト</param>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetReferencedChildData(EnumPrintVariableReference eReference, VariableItem oSourceVariable, ArrayOfVariable oVariableList, ref string[] oVariableData)
        {
            // The local alias is what the Where lambda below captures when it matches children by
            // parent number.
            VariableItem oVariableItem = oSourceVariable;

            // 設定項目確認
            if (!m_oTargetVariableInfos.CanEdit(eReference, oVariableItem.Number))
            {
                // A variable that may not be edited here is not propagated. This counts as
                // success, so the callers keep going.
                return true;
            }

            // Matches direct children whose ParentVariable number equals this variable's number.
            // With no such child the loop never runs and the method returns true. Grandchildren
            // are not reached here; they are updated when their own parent passes through this
            // method.
            foreach (VariableItem oVariable in oVariableList.Where(oItem => oItem.IsChild && oItem.ParentVariable != null && oItem.ParentVariable.Number == oVariableItem.Number))
            {
                // 変数データを取得する
                string sSourceValue = GetDataFromVariableRecord(eReference, oVariableItem, oVariableList, oVariableData);

                // 編集する文字列
                string sStr;
                // When the source is a top-level variable, its value is first stored into the
                // child's own record with Padding and then read back, so the splice uses the
                // child's stored form. When the source is itself a child, its value is spliced in
                // directly.
                if (!(oVariableItem.IsChild))
                {
                    // 対象の変数を編集する
                    SetDataToVariableRecord(sSourceValue, EnumVariableEditDataModify.Padding, false, eReference, oVariable, oVariableList, ref oVariableData);

                    // 変数データを取得する
                    sStr = GetDataFromVariableRecord(eReference, oVariable, oVariableList, oVariableData);
                }
                else
                {
                    // 文字列を設定する
                    sStr = sSourceValue;
                }

                // 参照先の親の変数を取得する
                VariableItem oParentVariable = oVariableList.GetParentVariables(oVariable.Number);
                // The parent used for the splice is looked up through the list from the child's
                // number and is not taken from ParentVariable. If none is found, the error names
                // the child.
                if (oParentVariable == null)
                {
                    ShowError(@"Err06050101", oVariable.Name);
                    return false;
                }

                // 参照先の親の変数データを取得する
                string sParentVariableData = GetDataFromVariableRecord(eReference, oParentVariable, oVariableList, oVariableData);

                // 参照先の親の変数の位置情報を取得する
                List<VariableItem> oVariableItemList = oVariableList.GetChildVariables(oParentVariable.Number);
                // The parent's child list supplies the order and lengths that decide where this
                // child sits inside the parent's text.
                if (oVariableItemList == null)
                {
                    ShowError(@"Err06050102", oParentVariable.Name);
                    return false;
                }

                // 参照先変数の開始位置と文字数を取得する
                int nStartPos = 0;
                // Start offset and length both start at 0. If the child is not found in the list,
                // the start ends up as the sum of all child lengths and the length stays 0.
                int nLength = 0;
                // The start is the sum of the lengths of the children listed before this one.
                // Example: children of lengths 4, 2 and 3, target is the third, so nStartPos = 4 +
                // 2 = 6 and nLength = 3.
                foreach (VariableItem oTempVariableItem in oVariableItemList)
                {
                    if (oTempVariableItem.Number.Equals(oVariable.Number))
                    {
                        nLength = oVariable.Length;
                        break;
                    };
                    nStartPos = nStartPos + oTempVariableItem.Length;
                }

                // The slice must fit inside the parent. With the example above and a parent of
                // length 8: 6 + 3 = 9 > 8, so it is an error. A parent of length 9 or more passes.
                if (nStartPos + nLength > oParentVariable.Length)
                {
                    ShowError(@"Err06050103", oParentVariable.Name);
                    return false;
                }

                // The new parent text has three parts. First the LeftB prefix of nStartPos
                // characters, put through GetLengthString with nStartPos. Then the child's string.
                // Then the parent text from MidB position nStartPos + nLength + 1 onward, which
                // with the example values is position 10. The builder is a shared field, so it is
                // cleared before use.
                m_oStringBuilder.Clear();
                // 開始位置の前に文字データを追加する
                m_oStringBuilder.Append(m_oMLEdit.GetLengthString(m_oMLEncoding.LeftB(sParentVariableData, nStartPos), nStartPos));
                // 変数の値を追加する
                m_oStringBuilder.Append(sStr);
                // 終了位置の後に文字データを追加する
                m_oStringBuilder.Append(m_oMLEncoding.MidB(sParentVariableData, nStartPos + nLength + 1));

                // 参照先の親変数の状態を設定する
                SetDataToVariableRecord(m_oStringBuilder.ToString(), EnumVariableEditDataModify.Padding, false, eReference, oParentVariable, oVariableList, ref oVariableData);
                // Cleared again after writing the parent, so the next child, or the next caller of
                // m_oStringBuilder, starts empty.
                m_oStringBuilder.Clear();
            }
            // Every direct child has been spliced into its parent, or there were none.
            return true;
        }
        #endregion

        #region Step.7-7 日時データを設定する

        /// <summary>
        /// 【メソッド】 日時データを設定する
        /// </summary>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetDateTimeData(ref string[] oVariableData)
        {
            // レイアウトファイルの可変データに設定する
            if (!SetDateTimeData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                // This wrapper uses the same order and null-skip rules as the other step wrappers.
                return false;
            }

            // グローバルファイルの可変データに設定する
            if (m_oGlobalFile != null && !SetDateTimeData(EnumPrintVariableReference.Global, ref oVariableData))
            {
                // A missing global file is skipped silently.
                return false;
            }

            // ヘッドファイルの可変データに設定する
            if (m_oHeadFile != null && !SetDateTimeData(EnumPrintVariableReference.Head, ref oVariableData))
            {
                // A missing head file is skipped silently.
                return false;
            }

            // テールファイルの可変データに設定する
            if (m_oTailFile != null && !SetDateTimeData(EnumPrintVariableReference.Tail, ref oVariableData))
            {
                // A missing tail file is skipped silently.
                return false;
            }

            // Date-time values are set for every loaded reference.
            return true;
        }

        /// <summary>
        /// 【メソッド】 日時データを設定する
        /// </summary>
        /// <param name="eReference">参照先</param>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetDateTimeData(EnumPrintVariableReference eReference, ref string[] oVariableData)
        {
            // 対象変数リストを取得する
            ArrayOfVariable oVariables = GetVariables(eReference);

            // 編集対象の変数
            foreach (VariableItem oVariable in oVariables.Where(oItem => oItem.Type == EnumVariableType.DateTime &&
                                                                        !oItem.DateTimeSettings.IsInput &&
                                                                        !oItem.IsChild))
            {
                // Only computed date-times are handled here: DateTime variables that are not input
                // and not children. Input date-times are handled by the week and input-date steps.
                if (m_oTargetVariableInfos.CanEdit(eReference, oVariable.Number))
                {
                    // 加工を行うかどうか
                    bool bIsEdit = true;

                    // 加工を行った結果の文字列
                    string sEditedValue = string.Empty;

                    // 値設定
                    string sTimeVariable1 = string.Empty;
                    // All five pass-time slots stay empty unless
                    // IsNeedPassDateTimeVariableForVariable says these settings need them. In that
                    // case the five-value GetPassTimeVariableData overload fills them.
                    string sTimeVariable2 = string.Empty;
                    string sTimeVariable3 = string.Empty;
                    string sTimeVariable4 = string.Empty;
                    string sTimeVariable5 = string.Empty;

                    // パス終了時刻に使用する時刻変数の値を取得する
                    if (m_oMLEdit.IsNeedPassDateTimeVariableForVariable(oVariable.DateTimeSettings) &&
                        !GetPassTimeVariableData(eReference, oVariable, oVariables, oVariableData,
                                                 out sTimeVariable1, out sTimeVariable2, out sTimeVariable3, out sTimeVariable4, out sTimeVariable5))
                    {
                        // A failed lookup of a pass-time variable always aborts, whatever the
                        // error setting.
                        return false;
                    }

                    // 日時データの形式が未設定である場合
                    if (!oVariable.DateTimeSettings.DateTimeFormatSettings.IsValid)
                    {
                        // 日時取得失敗時の動作の設定に応じて動作を変更する
                        if (m_oPrintOperationSettings.ErrorSettings.IsGetDateTimeEdit)
                        {
                            // エラーとする
                            ShowError(@"Err06020101", oVariable.Name);
                            // In strict mode a missing date format stops generation.
                            return false;
                        }
                        else
                        {
                            // 警告の記録処理を行い、ブランクで変数を設定する
                            ShowError(@"Wrn06020101", oVariable.Name);
                            // In lenient mode the variable is blanked. bIsEdit = false also skips
                            // the reference-date lookup and the edit below, but the empty value is
                            // still written and children are still updated.
                            sEditedValue = string.Empty;
                            bIsEdit = false;
                        }
                    }

                    // 参照先日付
                    DateTime dtReferedDate = default(DateTime);

                    // 参照先日付を取得する
                    bool bIsError;
                    // A reference date is looked up only for Variable-type settings that are still
                    // being edited. Otherwise dtReferedDate stays default(DateTime) and is passed
                    // to the edit as is.
                    if (oVariable.DateTimeSettings.DateTimeType == EnumDateTimeType.Variable && 
                        bIsEdit && 
                        !GetReferenceDateTimeData(oVariable, eReference, oVariableData, out dtReferedDate, out bIsError))
                    {
                        // bIsError tells the two false results apart. When it is true the problem
                        // was a hard error and generation stops. When it is false,
                        // GetReferenceDateTimeData has already logged a warning and the variable
                        // is written blank.
                        if (bIsError)
                        {
                            return false;
                        }
                        else
                        {
                            // The variable is left blank and children are still propagated below.
                            bIsEdit = false;
                        }
                    }

                    // The edit combines the settings, the five pass-time values, the base time,
                    // the system time and the reference date into the final text.
                    if (bIsEdit)
                    {
                        // 日時データの加工を行う
                        try
                        {
                            // Any DateTimeEditException from the edit is handled by the same
                            // strict or lenient rule as the missing-format case.
                            m_oMLEdit.DateEditForNonInput(oVariable.DateTimeSettings,
                                                sTimeVariable1, sTimeVariable2, sTimeVariable3, sTimeVariable4, sTimeVariable5,
                                                m_dtBaseTime, m_dtSystemTime, dtReferedDate, out sEditedValue);
                        }
                        catch (DateTimeEditException)
                        {
                            // 日時取得失敗時の動作の設定に応じて動作を変更する
                            if (m_oPrintOperationSettings.ErrorSettings.IsGetDateTimeEdit)
                            {
                                // エラーとする
                                ShowError(@"Err06020103", oVariable.Name);
                                // In strict mode the variable's name is reported and the step
                                // returns false.
                                return false;
                            }
                            else
                            {
                                // 警告の記録処理を行い、ブランクで変数を設定する
                                ShowError(@"Wrn06020103", oVariable.Name);
                                // In lenient mode a warning is logged and the value is forced back
                                // to empty, whatever the edit may have assigned.
                                bIsEdit = false;
                                // The empty value is still written below so the record does not
                                // keep stale text.
                                sEditedValue = string.Empty;
                            }
                        }
                    }

                    // 可変データに値を設定する
                    SetDataToVariableRecord(sEditedValue, EnumVariableEditDataModify.TrimAndPadding, false, eReference, oVariable, oVariables, ref oVariableData);

                    // 参照先の可変データの設定を行う
                    if (!SetReferencedChildData(eReference, oVariable, oVariables, ref oVariableData))
                    {
                        // Children are re-spliced after the parent's new value is stored, so they
                        // reflect the edited date.
                        return false;
                    }
                }
            }
            // Every editable computed date-time in this reference has been written.
            return true;
        }

        /// <summary>
        /// 【メソッド】 参照先日付データを取得する
        /// </summary>
        /// <param name="oReferDateVariable">日付変数情報</param>
        /// <param name="eReference">参照先ファイルの種別</param>
        /// <param name="oVariableData">可変変数データ</param>
        /// <param name="dtDateTime">参照先日付データ</param>
        /// <param name="bIsError">エラーとして扱うかどうか</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool GetReferenceDateTimeData(VariableItem oReferDateVariable, EnumPrintVariableReference eReference, string[] oVariableData, out DateTime dtDateTime, out bool bIsError)
        {
            // The out date defaults to default(DateTime), and bIsError starts true. So every early
            // false return is a hard error except the lenient date-check path, which clears the
            // flag.
            dtDateTime = default(DateTime);
            bIsError = true;
            // 基準時刻変数の位置情報
            VariableNumber oReferdVariableNumber = oReferDateVariable.DateTimeSettings.ReferencedVariable;
            // A null or invalid reference number means the variable has nothing to refer to.
            if (oReferdVariableNumber == null || !oReferdVariableNumber.IsValid)
            {
                ShowError(@"Err06020104", oReferDateVariable.Name);
                return false;
            }

            // The referenced variable is looked up among the variables of the same reference only.
            ArrayOfVariable oVariableList = GetVariables(eReference);
            // Matching compares the inner Number values, and FirstOrDefault takes the first hit if
            // several match.
            VariableItem oReferPointReference = oVariableList.FirstOrDefault(oVariable => oVariable.Number.Number == oReferdVariableNumber.Number);
            // The target must exist and must itself be a date-time variable. Otherwise it is the
            // same Err06020104 as a missing reference.
            if (oReferPointReference == null || oReferPointReference.Type != EnumVariableType.DateTime)
            {
                ShowError(@"Err06020104", oReferDateVariable.Name);
                return false;
            }

            // 参照先日付変数が入力変数である場合
            if (oReferPointReference.DateTimeSettings.IsInput)
            {
                // 参照先変数の日付形式を処理できない場合
                if (!oReferPointReference.DateTimeSettings.DateTimeFormatSettings.IsValid ||
                    oReferPointReference.DateTimeSettings.DateTimeFormatSettings.IsWeekOnly)
                {
                    // A referenced input variable must have a valid format that is not week-only,
                    // or no date can be taken from it.
                    ShowError(@"Err06020105", oReferDateVariable.Name);
                    return false;
                }

                // 日付時刻変数から年月日と時刻のデータを取り出す
                string sSourceDateTime = GetDataFromVariableRecord(eReference, oReferPointReference, oVariableList, oVariableData);

                // 日付の入力チェック
                EnumInputCheckDateResult eResult;
                // The referenced variable's current text is checked against its own format before
                // it is parsed.
                if (!m_oMLCheck.IsDate(sSourceDateTime, oReferPointReference.DateTimeSettings.DateTimeFormatSettings, false, out eResult))
                {
                    // 日付入力チェックのエラー発生時の動作の設定に応じて動作を変更する
                    if (m_oPrintOperationSettings.ErrorSettings.IsGetDateTimeEdit)
                    {
                        // エラーとして扱う
                        ShowError("Err06020106", oReferDateVariable.Name);
                        // In strict mode a bad referenced input date stops generation.
                        return false;
                    }
                    else
                    {
                        // 警告の記録処理を行い、ブランクで変数を設定する
                        ShowError("Wrn06020106", oReferDateVariable.Name);
                        // In lenient mode a warning is logged and bIsError is cleared, so the
                        // caller blanks the referring variable instead of aborting.
                        bIsError = false;
                        // This still returns false so the caller skips the date edit.
                        return false;
                    }
                }

                // 日付変数から年月日、時刻を切り出す
                InputTime oInputTime = InputTime.GetInputTime(sSourceDateTime, oReferPointReference.DateTimeSettings.DateTimeFormatSettings.Format, false);
                // A parse failure after a passing IsDate check is always a hard error, even in
                // lenient mode.
                if (oInputTime == null)
                {
                    ShowError("Err06020106", oReferDateVariable.Name);
                    return false;
                }

                // 参照先変数の示す日時を取得する
                dtDateTime = oInputTime.GetDateTime(m_dtSystemTime);
            }
            else if (oReferPointReference.DateTimeSettings.DateTimeType == EnumDateTimeType.Base)
            {
                // A Base-type reference resolves to the shared base time.
                dtDateTime = m_dtBaseTime;
            }
            else if (oReferPointReference.DateTimeSettings.DateTimeType == EnumDateTimeType.System)
            {
                // A System-type reference resolves to the shared system time.
                dtDateTime = m_dtSystemTime;
            }
            else if (oReferPointReference.DateTimeSettings.DateTimeType == EnumDateTimeType.Variable)
            {
                // A reference that is itself Variable-type is rejected, so only one level of
                // reference is followed.
                ShowError(@"Err06020104", oReferDateVariable.Name);
                return false;
            }

            // DateTimeType values not matched above leave dtDateTime at its default and still
            // report success.
            bIsError = false;
            return true;
        }

        #endregion

        #region Step.7-8 複製する

        /// <summary>
        /// 【メソッド】 可変データに編集前の複製を行う
        /// </summary>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetCopyDataBeforeEdit(ref string[] oVariableData)
        {
            // レイアウトファイルの可変データに設定する
            if (!SetCopyDataBeforeEdit(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                // Before-edit copies use the same layout, global, head, tail order and stop rule
                // as the other steps.
                return false;
            }

            // グローバルファイルの可変データに設定する
            if (m_oGlobalFile != null && !SetCopyDataBeforeEdit(EnumPrintVariableReference.Global, ref oVariableData))
            {
                // A missing global file is skipped silently.
                return false;
            }

            // ヘッドファイルの可変データに設定する
            if (m_oHeadFile != null && !SetCopyDataBeforeEdit(EnumPrintVariableReference.Head, ref oVariableData))
            {
                // A missing head file is skipped silently.
                return false;
            }

            // テールファイルの可変データに設定する
            if (m_oTailFile != null && !SetCopyDataBeforeEdit(EnumPrintVariableReference.Tail, ref oVariableData))
            {
                // A missing tail file is skipped silently.
                return false;
            }

            // Before-edit copies are done for every loaded reference.
            return true;
        }

        /// <summary>
        /// 【メソッド】 可変データに編集前の複製を行う
        /// </summary>
        /// <param name="eReference">参照先</param>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetCopyDataBeforeEdit(EnumPrintVariableReference eReference, ref string[] oVariableData)
        {
            // 対象変数リストを取得する
            ArrayOfVariable oVariables = GetVariables(eReference);

            // 編集対象の変数
            foreach (VariableItem oVariable in oVariables.Where(oItem => oItem.Type == EnumVariableType.Copy &&
                                                                        oItem.CopySettings.Timing == EnumCopyTiming.Before && 
                                                                        !oItem.IsChild))
            {
                // Only non-child Copy variables with Before timing are handled here. The value is
                // a slice of the source variable's current data: MidB from StartPos for EndPos -
                // StartPos + 1 characters, so StartPos 3 and EndPos 7 copy 5 characters.
                if (m_oTargetVariableInfos.CanEdit(eReference, oVariable.Number))
                {
                    // 複製元の変数を取得する
                    VariableItem oSourceVariable = oVariables.GetVariable(oVariable.CopySettings.CopyVariable);
                    // The source is looked up in the same reference's list. A missing source
                    // aborts the step.
                    if (oSourceVariable == null)
                    {
                        ShowError(@"Err06030101", oVariable.Name);
                        return false;
                    }
                    // 複製元のデータを取得する
                    string sSourceValue = GetDataFromVariableRecord(eReference, oSourceVariable, oVariables, oVariableData);

                    // 対象のデータを加工し、出力に使用する値を取得する
                    string sEditedValue = m_oMLEncoding.MidB(sSourceValue,
                                                             oVariable.CopySettings.StartPos,
                                                             oVariable.CopySettings.EndPos - oVariable.CopySettings.StartPos + 1);

                    // 可変データに値を設定する
                    SetDataToVariableRecord(sEditedValue, EnumVariableEditDataModify.TrimAndPadding, false, eReference, oVariable, oVariables, ref oVariableData);

                    // 参照先の可変データの設定を行う
                    if (!SetReferencedChildData(eReference, oVariable, oVariables, ref oVariableData))
                    {
                        // The copy's children are updated from the copied value right after it is
                        // written.
                        return false;
                    }
                }
            }

            // Every editable before-edit copy in this reference has been written.
            return true;
        }
        #endregion

        #region Step.7-9 曜日入力変数の値設定を行う

        /// <summary>
        /// 【メソッド】 曜日入力変数の値設定を行う
        /// </summary>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetInputWeekData(ref string[] oVariableData)
        {
            // レイアウトファイルに対して値設定を行う
            if (!SetInputWeekData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                // Week-only input variables are processed per reference in the same order as the
                // other steps.
                return false;
            }

            // グローバルファイルに対して値設定を行う
            if (m_oGlobalFile != null && !SetInputWeekData(EnumPrintVariableReference.Global, ref oVariableData))
            {
                // A missing global file is skipped silently.
                return false;
            }

            // ヘッドファイルに対して値設定を行う
            if (m_oHeadFile != null && !SetInputWeekData(EnumPrintVariableReference.Head, ref oVariableData))
            {
                // A missing head file is skipped silently.
                return false;
            }

            // テールファイルに対して値設定を行う
            if (m_oTailFile != null && !SetInputWeekData(EnumPrintVariableReference.Tail, ref oVariableData))
            {
                // A missing tail file is skipped silently.
                return false;
            }

            // Week-only input values are set for every loaded reference.
            return true;
        }

        /// <summary>
        /// 【メソッド】 曜日入力変数の値設定を行う
        /// </summary>
        /// <param name="eReference">参照先</param>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetInputWeekData(EnumPrintVariableReference eReference, ref string[] oVariableData)
        {
            // 対象変数リストを取得する
            ArrayOfVariable oVariables = GetVariables(eReference);

            // 編集対象の変数
            foreach (VariableItem oVariable in oVariables.Where(oItem => oItem.Type == EnumVariableType.DateTime &&
                                                                        oItem.DateTimeSettings.IsInput &&
                                                                        oItem.DateTimeSettings.DateTimeFormatSettings.IsWeekOnly &&
                                                                        !oItem.IsChild))
            {
                // Handles only input date-time variables whose format is week-only. All other
                // input date-times go to SetInputDataTimeData.
                if (m_oTargetVariableInfos.CanEdit(eReference, oVariable.Number))
                {
                    // 日付時刻変数の時刻項目が指定されていない場合
                    if (!oVariable.DateTimeSettings.DateTimeFormatSettings.IsValid)
                    {
                        // 日時取得失敗時の動作の設定に応じて動作を変更する
                        if (m_oPrintOperationSettings.ErrorSettings.IsGetDateTimeEdit)
                        {
                            // エラーとする
                            ShowError("Err06020201", oVariable.Name);
                            // In strict mode an invalid format stops generation.
                            return false;
                        }
                        else
                        {
                            // 警告の記録処理を行い、コマンド生成を継続する
                            ShowError("Wrn06020201", oVariable.Name);
                            // In lenient mode the variable is skipped completely: its record keeps
                            // its current text and its children are not updated. SetDateTimeData
                            // instead writes a blank.
                            continue;
                        }
                    }

                    // 日付時刻変数から年月日と時刻のデータを取り出す
                    string sSourceDateTime = GetDataFromVariableRecord(eReference, oVariable, oVariables, oVariableData);

                    // 日付の入力チェック
                    EnumInputCheckDateResult eResult;
                    // The variable's own current text is validated against its format before it is
                    // edited.
                    if (!m_oMLCheck.IsDate(sSourceDateTime, oVariable.DateTimeSettings.DateTimeFormatSettings, false, out eResult))
                    {
                        // 日付入力チェックのエラー発生時の動作の設定に応じて動作を変更する
                        if (m_oPrintOperationSettings.ErrorSettings.IsGetDateTimeEdit)
                        {
                            // エラーとして扱う
                            ShowError("Err06020202", oVariable.Name);
                            // In strict mode a failed date check stops generation.
                            return false;
                        }
                        else
                        {
                            // 警告の記録処理を行い、コマンド生成を継続する
                            ShowError("Wrn06020202", oVariable.Name);
                            // In lenient mode the variable is skipped like the invalid-format
                            // case, so its text is left as entered.
                            continue;
                        }
                    }

                    // 値設定

                    string sTimeVariable1 = string.Empty;
                    // Pass-time slots stay empty unless the settings need pass-time variables.
                    string sTimeVariable2 = string.Empty;
                    string sTimeVariable3 = string.Empty;
                    string sTimeVariable4 = string.Empty;
                    string sTimeVariable5 = string.Empty;

                    // パス終了時刻に使用する時刻変数の値を取得する
                    if (m_oMLEdit.IsNeedPassDateTimeVariableForVariable(oVariable.DateTimeSettings) &&
                        !GetPassTimeVariableData(eReference, oVariable, oVariables, oVariableData,
                                                 out sTimeVariable1, out sTimeVariable2, out sTimeVariable3, out sTimeVariable4, out sTimeVariable5))
                    {
                        // A failed pass-time lookup aborts even in lenient mode.
                        return false;
                    }

                    // 曜日入力の日時データの加工を行う
                    string sEditedValue = string.Empty;
                    // The edit derives the output from the entered text, the settings and the five
                    // pass-time values. No base or system time is passed.
                    try
                    {
                        // A DateTimeEditException from this call is handled by the strict or
                        // lenient rule below.
                        m_oMLEdit.DateEditForInputWeek(sSourceDateTime,
                                            oVariable.DateTimeSettings,
                                            sTimeVariable1, sTimeVariable2, sTimeVariable3, sTimeVariable4, sTimeVariable5, out sEditedValue);
                    }
                    catch (DateTimeEditException)
                    {
                        // 日時取得失敗時の動作の設定に応じて動作を変更する
                        if (m_oPrintOperationSettings.ErrorSettings.IsGetDateTimeEdit)
                        {
                            // エラーとする
                            ShowError("Err06020204", oVariable.Name);
                            // In strict mode the step returns false.
                            return false;
                        }
                        else
                        {
                            // 警告の記録処理を行い、コマンド生成を継続する
                            ShowError("Wrn06020204", oVariable.Name);
                        }
                    }

                    // 可変データに値を設定する
                    SetDataToVariableRecord(sEditedValue, EnumVariableEditDataModify.TrimAndPadding, false, eReference, oVariable, oVariables, ref oVariableData);

                    // 参照先の可変データの設定を行う
                    if (!SetReferencedChildData(eReference, oVariable, oVariables, ref oVariableData))
                    {
                        // In lenient mode only a warning is logged and there is no continue, so
                        // the write above and this child update both still run.
                        return false;
                    }
                }
            }

            // Every editable week-only input variable in this reference has been handled.
            return true;
        }

        #endregion

        #region Step.7-10 入力日時変数の値設定を行う

        /// <summary>
        /// 【メソッド】 入力日時変数の値設定を行う
        /// </summary>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetInputDataTimeData(ref string[] oVariableData)
        {
            // レイアウトファイルに対して値設定を行う
            if (!SetInputDataTimeData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                // Input date-times are processed per reference in the same order as the other
                // steps.
                return false;
            }

            // グローバルファイルに対して値設定を行う
            if (m_oGlobalFile != null && !SetInputDataTimeData(EnumPrintVariableReference.Global, ref oVariableData))
            {
                // A missing global file is skipped silently.
                return false;
            }

            // ヘッドファイルに対して値設定を行う
            if (m_oHeadFile != null && !SetInputDataTimeData(EnumPrintVariableReference.Head, ref oVariableData))
            {
                // A missing head file is skipped silently.
                return false;
            }

            // テールファイルに対して値設定を行う
            if (m_oTailFile != null && !SetInputDataTimeData(EnumPrintVariableReference.Tail, ref oVariableData))
            {
                // A missing tail file is skipped silently.
                return false;
            }

            // Input date-times are set for every loaded reference.
            return true;
        }

        /// <summary>
        /// 【メソッド】 入力日時変数の値設定を行う
        /// </summary>
        /// <param name="eReference">参照先</param>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetInputDataTimeData(EnumPrintVariableReference eReference, ref string[] oVariableData)
        {
            // 対象変数リストを取得する
            ArrayOfVariable oVariables = GetVariables(eReference);

            // 処理対象の入力日時変数情報のリスト
            List<InputDateTimeEditInfo> oEditVariableInfos = new List<InputDateTimeEditInfo>();

            // 編集対象の変数
            foreach (VariableItem oVariable in oVariables.Where(oItem => oItem.Type == EnumVariableType.DateTime &&
                                                                        oItem.DateTimeSettings.IsInput &&
                                                                        !oItem.DateTimeSettings.DateTimeFormatSettings.IsWeekOnly &&
                                                                        !oItem.IsChild))
            {
                // Gathers the editable, non-child, non-week-only input date-times that pass the
                // format and date checks. Variables dropped in lenient mode never reach
                // oEditVariableInfos.
                if (m_oTargetVariableInfos.CanEdit(eReference, oVariable.Number))
                {
                    // 日付時刻変数の時刻項目が指定されていない場合
                    if (!oVariable.DateTimeSettings.DateTimeFormatSettings.IsValid)
                    {
                        // 日時取得失敗時の動作の設定に応じて動作を変更する
                        if (m_oPrintOperationSettings.ErrorSettings.IsGetDateTimeEdit)
                        {
                            // エラーとする
                            ShowError("Err06020301", oVariable.Name);
                            // In strict mode an invalid format stops the step.
                            return false;
                        }
                        else
                        {
                            // 警告の記録処理を行い、コマンド生成を継続する
                            ShowError("Wrn06020301", oVariable.Name);
                            // In lenient mode the variable is not collected, so its text stays as
                            // entered.
                            continue;
                        }
                    }

                    // 日付時刻変数から年月日と時刻のデータを取り出す
                    string sSourceDateTime = GetDataFromVariableRecord(eReference, oVariable, oVariables, oVariableData);

                    // 日付の入力チェック
                    EnumInputCheckDateResult eResult;
                    // Only variables whose current text passes IsDate are collected.
                    if (!m_oMLCheck.IsDate(sSourceDateTime, oVariable.DateTimeSettings.DateTimeFormatSettings, false, out eResult))
                    {
                        // 日付入力チェックのエラー発生時の動作の設定に応じて動作を変更する
                        if (m_oPrintOperationSettings.ErrorSettings.IsGetDateTimeEdit)
                        {
                            // エラーとして扱う
                            ShowError("Err06020302", oVariable.Name);
                            // In strict mode a failed date check stops the step.
                            return false;
                        }
                        else
                        {
                            // 警告の記録処理を行い、コマンド生成を継続する
                            ShowError("Wrn06020302", oVariable.Name);
                            // In lenient mode a failing variable is not collected, and it is then
                            // also unavailable to chains that reach it.
                            continue;
                        }
                    }

                    // 入力日時編集用情報を追加する
                    oEditVariableInfos.Add(new InputDateTimeEditInfo(oVariable.Number));

                    // 日時増加変数が設定されているが、変数情報リストに情報が存在しない場合
                    if (oVariable.DateTimeSettings.IncreaseVariable != null &&
                        oVariable.DateTimeSettings.IncreaseVariable.IsValid &&
                        oVariables.GetVariable(oVariable.DateTimeSettings.IncreaseVariable) == null)
                    {
                        // A configured increase variable that cannot be found in this reference is
                        // a hard error. The edit info has already been added at this point, but
                        // the false return ends the step anyway.
                        ShowError("Err06020306", oVariable.Name);
                        return false;
                    }
                }
            }

            // The level overload runs five passes, for levels 0 through 4. A pass starts chains
            // from collected variables whose MaxLevel is at most that level and that are not yet
            // edited, so a variable with MaxLevel 1 is started in pass 1 unless an earlier chain
            // already covered it.
            if (!SetInputDataTimeData(eReference, 0, oEditVariableInfos, oVariables, ref oVariableData))
            {
                return false;
            }

            // Level 1 pass. Variables marked edited in earlier passes are skipped.
            if (!SetInputDataTimeData(eReference, 1, oEditVariableInfos, oVariables, ref oVariableData))
            {
                return false;
            }

            // Level 2 pass.
            if (!SetInputDataTimeData(eReference, 2, oEditVariableInfos, oVariables, ref oVariableData))
            {
                return false;
            }

            // Level 3 pass.
            if (!SetInputDataTimeData(eReference, 3, oEditVariableInfos, oVariables, ref oVariableData))
            {
                return false;
            }

            // Level 4 pass, the highest level the passes cover.
            if (!SetInputDataTimeData(eReference, 4, oEditVariableInfos, oVariables, ref oVariableData))
            {
                return false;
            }

            // Children are updated only after all five passes, so each parent's value is final
            // before it is spliced into children.
            foreach (InputDateTimeEditInfo oEditVariableInfo in oEditVariableInfos)
            {
                VariableItem oVariable = oVariables.GetVariable(oEditVariableInfo.VariableNumber);
                if (oVariable == null)
                {
                    // A collected number that no longer resolves is reported with a generic
                    // message and no variable name.
                    ShowError("Err06020303");
                    return false;
                }

                // 参照先の可変データの設定を行う
                if (!SetReferencedChildData(eReference, oVariable, oVariables, ref oVariableData))
                {
                    // A child failure aborts the remaining propagation.
                    return false;
                }
            }

            // All collected input date-times in this reference have been written and propagated.
            return true;
        }

        /// <summary>
        /// 【メソッド】 入力日時変数の値設定を行う
        /// </summary>
        /// <param name="eReference">参照先</param>
        /// <param name="nCurrentLevel">現在入力済みのレベル</param>
        /// <param name="oEditVariableInfos">入力日時編集情報リスト</param>
        /// <param name="oVariableList">参照先の変数リスト</param>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetInputDataTimeData(EnumPrintVariableReference eReference, 
                                          int nCurrentLevel, 
                                          List<InputDateTimeEditInfo> oEditVariableInfos, 
                                          ArrayOfVariable oVariableList,
                                          ref string[] oVariableData)
        {
            // Infos are walked in the order they were collected, so among chains eligible at the
            // same level, the earlier-collected variable starts first.
            for (int i = 0; i < oEditVariableInfos.Count; i++)
            {
                InputDateTimeEditInfo oTemp = oEditVariableInfos[i];
                VariableItem oTempVariable = oVariableList.GetVariable(oTemp.VariableNumber);
                // Each collected entry must still resolve to a date-time variable.
                if (oTempVariable == null || oTempVariable.Type != EnumVariableType.DateTime)
                {
                    ShowError("Err06020303");
                    return false;
                }

                // 日時データの日時項目が、現在の判定レベルで終了する場合
                if (oTempVariable.DateTimeSettings.DateTimeFormatSettings.MaxLevel <= nCurrentLevel && !oTemp.IsEdited)
                {
                    // oVariableList2 holds the chain: the starting variable, then each variable
                    // reached through IncreaseVariable, in link order.
                    List<VariableItem> oVariableList2 = new List<VariableItem>();
                    VariableNumber oTempVariableNumber = oTemp.VariableNumber;

                    // 変数の連結状況を参照先から辿って取得する
                    do
                    {
                        // Each link is re-resolved and re-validated. Its format must be valid, and
                        // its MaxLevel and MinLevel must be within the checks below, before it
                        // joins the chain.
                        oTempVariable = oVariableList.GetVariable(oTempVariableNumber);
                        if (oTempVariable == null || oTempVariable.Type != EnumVariableType.DateTime)
                        {
                            ShowError("Err06020303");
                            return false;
                        }

                        // 日時データ中の、形式指定の確認
                        if (oTempVariable.DateTimeSettings.DateTimeFormatSettings.MaxLevel < 0 ||
                            oTempVariable.DateTimeSettings.DateTimeFormatSettings.MaxLevel > 4 ||
                            oTempVariable.DateTimeSettings.DateTimeFormatSettings.MinLevel < 0 ||
                            oTempVariable.DateTimeSettings.DateTimeFormatSettings.MaxLevel > 4 ||
                            !oTempVariable.DateTimeSettings.DateTimeFormatSettings.IsValid)
                        {
                            // A link with an out-of-range level or an invalid format aborts with
                            // the format error naming that link.
                            ShowError("Err06020301", oTempVariable.Name);
                            return false;
                        }

                        // A link is added only after it passes every check.
                        oVariableList2.Add(oTempVariable);

                        // 編集済みフラグを立てる
                        IEnumerable<InputDateTimeEditInfo> oEditInfos = oEditVariableInfos.Where(oItem => oItem.VariableNumber.Equals(oTempVariable.Number));
                        // Every link must match exactly one collected info. A chain that reaches a
                        // variable that was not collected, such as a non-editable one or one
                        // dropped in lenient mode, is an error.
                        if (oEditInfos == null || oEditInfos.Count() != 1)
                        {
                            ShowError("Err06020303");
                            return false;
                        }
                        // Marking the link edited keeps later passes and later iterations from
                        // starting a new chain at it.
                        oEditInfos.First().IsEdited = true;

                        // 日時増加変数を設定している場合はその先も取得する
                        if (oTempVariable.DateTimeSettings.IncreaseVariable == null ||
                            !oTempVariable.DateTimeSettings.IncreaseVariable.IsValid)
                        {
                            // The chain ends at the first variable without a valid increase link.
                            break;
                        }

                        // Otherwise the walk continues with the linked variable.
                        oTempVariableNumber = oTempVariable.DateTimeSettings.IncreaseVariable;
                    }
                    while (true);

                    // 対象が存在しない場合
                    if (oVariableList2 == null || oVariableList2.Count < 1)
                    {
                        continue;
                    }

                    // リンクしている日付時刻変数から入力情報作成用の情報を取得する（変数リストの逆順に取得）
                    InputTime oInputTime = null;
                    // Parsing starts from the last link and works toward the first. The last
                    // link's InputTime is the base, and each earlier one is merged into it. For a
                    // chain A→B→C: start with C, merge B, then merge A.
                    for (int j = oVariableList2.Count - 1; j >= 0; j--)
                    {
                        VariableItem oTempVariableItem = oVariableList2[j];
                        InputTime oTempInputTime = InputTime.GetInputTime(GetDataFromVariableRecord(eReference, oTempVariableItem, oVariableList, oVariableData), 
                                                                          oTempVariableItem.DateTimeSettings.DateTimeFormatSettings.Format, false);
                        // Any link whose text cannot be parsed with its own format aborts.
                        if (oTempInputTime == null)
                        {
                            ShowError("Err06020308", oTempVariableItem.Name);
                            return false;
                        }

                        // The first parsed link becomes the base object, and later ones are merged
                        // into it.
                        if (oInputTime == null)
                        {
                            oInputTime = oTempInputTime;
                        }
                        else
                        {
                            // Merge is called on the same object each time, so it builds up the
                            // combined date-time.
                            oInputTime.Merge(oTempInputTime);
                        }
                    }

                    // 編集日時を取得する
                    DateTime dtEditedDateTime = oInputTime.GetDateTime(m_dtSystemTime);

                    // パス終了時刻を加算する
                    foreach (VariableItem oTempVariableItem in oVariableList2)
                    {
                        // Pass times are applied in chain order, each on top of the previous
                        // result. For A→B→C, A's pass time is added first, then B's, then C's.
                        string sTimeVariable1 = string.Empty;
                        string sTimeVariable2 = string.Empty;
                        string sTimeVariable3 = string.Empty;
                        string sTimeVariable4 = string.Empty;
                        string sTimeVariable5 = string.Empty;

                        // パス終了時刻に使用する時刻変数の値を取得する
                        if (m_oMLEdit.IsNeedPassDateTimeVariableForVariable(oTempVariableItem.DateTimeSettings) &&
                            !GetPassTimeVariableData(eReference, oTempVariableItem, oVariableList, oVariableData,
                                                     out sTimeVariable1, out sTimeVariable2, out sTimeVariable3, out sTimeVariable4, out sTimeVariable5))
                        {
                            // A failed pass-time lookup aborts.
                            return false;
                        }

                        // 日時データの加工を行う
                        try
                        {
                            // The running date-time is replaced by the value returned after this
                            // link's pass time is added.
                            dtEditedDateTime = oTempVariableItem.DateTimeSettings.PassTimeSettings.AddPassTimeToDateTime(dtEditedDateTime,
                                                                                sTimeVariable1, sTimeVariable2, sTimeVariable3, sTimeVariable4, sTimeVariable5);
                        }
                        catch (DateTimeEditException)
                        {                            
                            // Pass-time errors here always stop generation. There is no lenient
                            // path.
                            ShowError("Err06020305", oTempVariableItem.Name);
                            return false;
                        }
                    }

                    // 入力日時変数に編集後の日時を設定する
                    foreach (VariableItem oTempVariableItem in oVariableList2)
                    {
                        // Every link is rewritten from the same final date-time. Each uses its own
                        // format, with its current text passed to DateEditForInput.
                        string sSourceValue = GetDataFromVariableRecord(eReference, oTempVariableItem, oVariableList, oVariableData);
                        try
                        {
                            m_oMLEdit.DateEditForInput(sSourceValue, dtEditedDateTime, oTempVariableItem.DateTimeSettings.DateTimeFormatSettings.Format, out sSourceValue);
                        }
                        catch (DateTimeEditException)
                        {
                            // A failed rewrite aborts the step and names the link.
                            ShowError("Err06020308", oTempVariableItem.Name);
                            return false;
                        }

                        // 可変データに値を設定する
                        SetDataToVariableRecord(sSourceValue, EnumVariableEditDataModify.TrimAndPadding, false, eReference, oTempVariableItem, oVariableList, ref oVariableData);
                    }
                }
            }

            // Every chain that ends at this level has been computed and written.
            return true;
        }

        #endregion

        #region Step.7-12 テーブル変換データを設定する

        /// <summary>
        /// 【メソッド】 テーブル変換データを設定する
        /// </summary>
        /// <param name="eMode">動作モード</param>
        /// <param name="oVariableData">可変記録領域データリスト</param>
        /// <returns>処理を継続するかどうか</returns>
        private bool SetTableConvertData(EnumTableConvertMode eMode, ref string[] oVariableData)
        {
            // レイアウトファイルの可変データに値設定を行う
            if (!SetTableConvertData(EnumPrintVariableReference.Layout, 0, true, eMode, ref oVariableData))
            {
                // Each reference gets its own integer and flag, while eMode is passed through
                // unchanged: layout 0 and true, global -1 and false, head 1 and true, tail 2 and
                // true.
                return false;
            }

            // グローバルファイルの可変データに値設定を行う
            if (m_oGlobalFile != null && !SetTableConvertData(EnumPrintVariableReference.Global, -1, false, eMode, ref oVariableData))
            {
                // A missing global file is skipped, and a failure stops head and tail from
                // running.
                return false;
            }

            // ヘッドファイルの可変データに値設定を行う
            if (m_oHeadFile != null && !SetTableConvertData(EnumPrintVariableReference.Head, 1, true, eMode, ref oVariableData))
            {
                // A missing head file is skipped silently.
                return false;
            }

            // テールファイルの可変データに値設定を行う
            if (m_oTailFile != null && !SetTableConvertData(EnumPrintVariableReference.Tail, 2, true, eMode, ref oVariableData))
            {
                // A missing tail file is skipped silently.
                return false;
            }

            // Table conversion has run for every loaded reference.
            return true;
        }

        #endregion

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
