/*
 * Moves keyboard focus in the input view between header objects (buttons, input fields, edit
 * fields) and grid cells. MoveFocusWithKey first commits the value of the control being left. It
 * closes its editor or popup, fills an initial value or a copy of the row above when the field is
 * empty, or else converts, notifies and refreshes dependent edit fields. It then optionally checks
 * that value and records an error flag, and finally focuses the target and fills its got-focus
 * initial value. The header search helpers return the nearest focusable, tab-stoppable header
 * object by InputOrder, forwards or backwards. IsMovingFocus stays true for the whole move and is
 * reset in a finally block.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint.App;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static TELRIVIA.MLV5.MLPrint.Manager;
using WindowsApplication = System.Windows.Application;

namespace TELRIVIA.MLV5.MLPrint.Input.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    using InputData = TELRIVIA.MLV5.Common.Input.Data.InputData;
    public partial class InputView : WorkWindowView
    {
        #region ړ tL[w肵ĈړꍇOR [vʂݒ, w᎞OR GgǉƃtH[Xt
        /// <summary>
        /// tʒüړ
        /// ړy[WSSł݈̂\BсAړOGgړ̂O[v݈̂\BOR [vъOR Gg藈.
        /// </summary>
        /// <param name="oSourceObject">ړOORGg</param>
        /// <param name="nSourceRowVisibleIndex">ړOORGgsCfbNX</param>
        /// <param name="oTargetObject">ړORGg</param>
        /// <param name="nTargetRowVisibleIndex">ړORGgsCfbNX</param>
        /// <returns>(true:ƎȖ,false:s)</returns>
        private bool MoveFocusWithKey(EnumFocusTrigger eTrigger, IInputViewControl oSourceObject, IInputViewControl oTargetObject, int nSourceRowVisibleIndex, int nTargetRowVisibleIndex)
        {
            // When ProhibitMoveFocusByFullLength is set, the move is refused with false before the
            // try block. IsMovingFocus is never raised, and no commit, check or focus change
            // happens.
            if (ProhibitMoveFocusByFullLength == true)
            {//(ʂCTu)
                return false;
            }

            // fResult becomes true only when a SetKeyboardFocus call for the target succeeds.
            // Every early return inside the try yields false, and the finally block still runs for
            // it.
            bool fResult = false;
            try
            {
                // Held true for the whole move so other handlers in this view can tell that focus
                // is being changed by this method. The finally block clears it on every exit path,
                // including exceptions.
                IsMovingFocus = true;

                // Read once, before the source is committed. It decides whether the committed
                // source value is passed to CheckInputData further down.
                bool fIsInFullLength = Manager.Input.GetPrintOperationSettings().InputOperationSettings.IsInputCheck;

                // R[hĂty͕pO oŌ
                if (oSourceObject is HeaderInputControl)
                {
                    // ʍXVȂA锻菈KpƂftHgނՓ˂͂ƂtHR[XoɈ^ꂽlŔf̂
                    // Ȃ̂ŁAŏ̈ŊmƂ
                    HeaderInputControl oSourceControl = oSourceObject as HeaderInputControl;
                    // UpdateSource is called before anything reads the stored header value, so
                    // that GetHeaderValue below is evaluated after the field has been updated. An
                    // open popup is closed so it does not remain open once focus leaves the field.
                    oSourceControl.InputField.UpdateSource();
                    if (oSourceControl.InputField.IsPopupOpen == true)
                    {
                        oSourceControl.InputField.ClosePopup();
                    }

                    // Up imڊOɏӂɐݒ肷鏉l
                    if (Manager.Input.HasInitialValueOnLostFocus(oSourceControl.InputItem) == true && string.IsNullOrEmpty(Manager.Input.GetHeaderValue(ViewModel.CurrentPageInfo, oSourceControl.InputItem.ObjectID)) == true)
                    {
                        Manager.Input.SetInitialHeaderValue(ViewModel.CurrentPageInfo, oSourceControl.InputItem.ObjectID, true);
                    }
                    else
                    {
                        // Direct-table conversion applies only to direct-table items whose
                        // IsConverKey is false. Row index 0 is passed because a header value is
                        // not tied to a grid row.
                        if (oSourceControl.InputItem.IsDirectTable == true && oSourceControl.InputItem.TableDisplaySettings.IsConverKey == false)
                        {//tʒuړOfĂԂڂ̍e͈ړ̂Ōl͂Ă邩Ȃo͂
                            Manager.Input.SetDirectTableConvertedValue(ViewModel.CurrentPageInfo, ViewModel.CurrentFieldInfos, oSourceControl.InputItem, 0, false);
                        }

                        // ʍXVRėNɌ͒lύXʒmꍇS[ύXʒm܂
                        Manager.Input.NotifyInputValueChanging(ViewModel.CurrentPageInfo, ViewModel.CurrentFieldInfos, oSourceControl.InputItem, 0, true);

                        // C[edʍXV
                        if (oSourceControl.InputItem.IsInsideEditDisplayFiled == true)
                        {
                            // IsInsideEditDisplayFiled and IsEditDisplayFiled lead to the same
                            // refresh. The else-if keeps it from running twice when both flags are
                            // set.
                            RefreshHeaderInputEditField(oSourceControl.InputItem);
                        }
                        // C[egidʍXV
                        else if (oSourceControl.InputItem.IsEditDisplayFiled == true)
                        {
                            RefreshHeaderInputEditField(oSourceControl.InputItem);
                        }
                    }
                }
                else if (oSourceObject is ColumnInputControl)
                {
                    // fIsChangedListIndex marks that the source row gets a value filled in on
                    // leaving. Whenever it is set, exactly one of the two flags below is also set:
                    // a lost-focus initial value or a copy from the row above.
                    bool fIsChangedListIndex = false; 
                    bool fHasInitialValueOnGotFocus = false;
                    bool fHasAutomaticSettingOnCurrentRow  = false;

                    ColumnInputControl oSourceControl = oSourceObject as ColumnInputControl;

                    // IsSkipRealtimePreview is raised only when the move changes rows. It is
                    // cleared straight after CloseEditor and the list-index lookup, so it covers
                    // only the closing of the editor.
                    if (nSourceRowVisibleIndex != nTargetRowVisibleIndex)
                    {
                        IsSkipRealtimePreview = true;
                    }

                    // Closes the grid's active editor so the cell value is committed before the
                    // stored row value is read below.
                    grdViewRow.CloseEditor();

                    // Ȃ݂Ɏ̎sIf
                    int nListIndex = grdCtrlRow.GetListIndexByRowHandle(grdCtrlRow.GetRowHandleByVisibleIndex(nSourceRowVisibleIndex));
                    
                    // nListIndex is the position of the source row in RowValues. It is obtained
                    // from the visible index through the row handle, because visible order and
                    // list order are separate indices in the grid.
                    IsSkipRealtimePreview = false;

                    // s̃Gge͂̒lifsƂāA
                    // ƂڂɎorŌƂڂit́̂݁j
                    // (Lĩtfto̖ŌGgǉƂ悤Ƃ悤Ȃꍇ́AړOszŌ̂݋Lǉ
                    //  Aꎖɋ߂čs
                    if (ViewModel.CurrentPageInfo.RowValues[nListIndex] == null || string.IsNullOrEmpty(Manager.Input.GetRowValue(ViewModel.CurrentPageInfo, nListIndex, oSourceControl.InputItem.ObjectID)) == true)
                    {
                        // A value is filled only on the Enter key and only when the source cell is
                        // empty, meaning its row object is missing or its value is empty. A
                        // lost-focus initial value wins. Otherwise the value is copied from the
                        // visible row above when that row holds a value. Example: leaving an empty
                        // cell at visible row 3 with Enter, no initial value, row 2 holding "A"
                        // gives the copy path.
                        if (eTrigger == EnumFocusTrigger.EnterKey)
                        {
                            if (Manager.Input.HasInitialValueOnLostFocus(oSourceControl.InputItem) == true)
                            {
                                fIsChangedListIndex = true;
                                fHasInitialValueOnGotFocus = true;
                            }
                            else
                            {
                                // On visible row 0 there is no row above, so no copy is made. The
                                // row above is resolved visible index to row handle to list index,
                                // the same way as the source row.
                                if (nSourceRowVisibleIndex > 0)
                                {
                                    if (string.IsNullOrEmpty(Manager.Input.GetRowValue(ViewModel.CurrentPageInfo, grdCtrlRow.GetListIndexByRowHandle(grdCtrlRow.GetRowHandleByVisibleIndex(nSourceRowVisibleIndex - 1)), oSourceControl.InputItem.ObjectID)) == false)
                                    {
                                        fIsChangedListIndex = true;
                                        fHasAutomaticSettingOnCurrentRow  = true;
                                    }
                                }
                            }
                        }
                    }

                    // A row object is created only when a value is about to be filled into it, and
                    // that row is then selected. Leaving an empty row without a fill keeps
                    // RowValues[nListIndex] null.
                    if (ViewModel.CurrentPageInfo.RowValues[nListIndex] == null)
                    {
                        if (fIsChangedListIndex == true)
                        {// ݂̍sɏ󔒂傤lݒǉ
                            Manager.Input.AddInitialRowValueItem(ViewModel.CurrentPageInfo, ViewModel.CurrentFieldInfos, nListIndex);
                            grdViewRow.ClearSelection();
                            grdViewRow.SelectRow(grdCtrlRow.GetRowHandleByListIndex(nListIndex));
                        }
                    }

                    // GgGLɐݒ肷鏉lܑs̒l⓯l̏(ނcq/[ʁ`Y)̒lݒ
                    if (fIsChangedListIndex == true)
                    {
                        // The editor is shown if needed only to obtain it as IByteLengthLimit,
                        // then closed before the value is written. oEditor stays null when the
                        // editor is absent or does not implement that interface, and the value is
                        // still written in that case.
                        if (grdViewRow.ActiveEditor == null)
                        {
                            grdViewRow.ShowEditor();
                        }

                        IByteLengthLimit oEditor = grdViewRow.ActiveEditor as IByteLengthLimit;
                        if (grdViewRow.ActiveEditor != null)
                        {
                            grdViewRow.CloseEditor();
                        }

                        // While the initial value is written, the editor's TextChangingTrigger is
                        // set to SetAutoValue and the previous trigger is restored afterwards. The
                        // editor therefore sees this change as an automatic value, not typing.
                        if (fHasInitialValueOnGotFocus == true)
                        {
                            // Gge͂ꂽꍇAȉAԓły[WToNǍs邩OR Ggv
                            // ΏۂftHge͋zȂĂˑĉCion Enter R[hɂtHJXƂĉCita̍sfOR o[hȂ߃hCA[邫o)ٓ̏͂ݒl
                            EnumTextChangingTrigger eTextChangingTriggerForOriginalObject = EnumTextChangingTrigger.None;
                            if (oEditor != null)
                            {
                                eTextChangingTriggerForOriginalObject = oEditor.TextChangingTrigger;
                                oEditor.TextChangingTrigger = EnumTextChangingTrigger.SetAutoValue;
                            }

                            Manager.Input.SetInitialRowValue(ViewModel.CurrentPageInfo, nListIndex, oSourceControl.InputItem.ObjectID, true);
                            
                            if (oEditor != null)
                            {
                                oEditor.TextChangingTrigger = eTextChangingTriggerForOriginalObject;
                            }
                        }
                        else if(fHasAutomaticSettingOnCurrentRow == true)
                        {
                            // L[ꍇAȉAԓły[WToNǍs邩OR Ggv
                            // ΏۂftHge͋zȂĂˑĉCion Enter R[hɂtHJXƂĉCita̍sfOR o[hȂ߃hCA[邫o)ٓ̏͂ݒl
                            EnumTextChangingTrigger eTextChangingTriggerForOriginalObject = EnumTextChangingTrigger.None;
                            if (oEditor != null)
                            {
                                eTextChangingTriggerForOriginalObject = oEditor.TextChangingTrigger;
                                // A copied value gets its own trigger kind, SetAutoValue,
                                // which differs from the one used for an initial value.
                                oEditor.TextChangingTrigger = EnumTextChangingTrigger.SetAutoValue;
                            }

                            // The row above is looked up again here as the copy source. The
                            // nSourceRowVisibleIndex > 0 guard that set this flag keeps
                            // nSourceRowVisibleIndex - 1 from going negative.
                            Manager.Input.SetAutomaticRowValue(ViewModel.CurrentPageInfo, nListIndex, grdCtrlRow.GetListIndexByRowHandle(grdCtrlRow.GetRowHandleByVisibleIndex(nSourceRowVisibleIndex - 1)), oSourceControl.InputItem.ObjectID, true);

                            if (oEditor != null)
                            {
                                oEditor.TextChangingTrigger = eTextChangingTriggerForOriginalObject;
                            }
                        }

                        // The editor is reopened after the fill. A preview refresh is queued only
                        // when realtime preview is configured, the mode is PrintLayout and no
                        // realtime page opening is running.
                        if(grdViewRow.ActiveEditor == null)
                        {
                            grdViewRow.ShowEditor();

                            // ^C}[Rōł
                            if (MLPrint.Manager.App.OptionData.PrintSettings.PreviewType == TELRIVIA.MLV5.Common.Preview.EnumPreviewType.RealTime &&
                                Manager.App.OperationMode == App.EnumOperationMode.PrintLayout &&
                                Manager.Preview.IsRunRealTimeOpenPage == false)
                            {
                                // ԐVsړregVsêꍇAړAvrM͐VsɂÃvrӏՓ˂邽߁A
                                // ȂāAړꂽŐVsvrӏՓ˂悤AȂԏłAvrーԂɂ
                                int nTargetListIndex = grdCtrlRow.GetListIndexByRowHandle(grdCtrlRow.GetRowHandleByVisibleIndex(nTargetRowVisibleIndex));
                                // The force-change flag is true when the target is a valid visible
                                // index whose row has no list entry (negative list index) or no
                                // row object yet, meaning the move goes into a new empty row.
                                // Example: target visible index 5 with list index -1 gives true.
                                // The source visible index is stored alongside.
                                if (nTargetRowVisibleIndex >= 0 && (nTargetListIndex < 0 || ViewModel.CurrentPageInfo.RowValues[nTargetListIndex] == null))
                                {
                                    IsRealtimePreviewForceChangeRow = true;
                                }
                                else
                                {
                                    IsRealtimePreviewForceChangeRow = false;
                                }
                                RealtimePreviewForceChangeRowHandle = nSourceRowVisibleIndex;

                                // The preview is queued at Render priority through the dispatcher,
                                // so ShowRealtimePreviewLayout runs after this method has returned
                                // rather than in the middle of the focus change.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                    System.Windows.Threading.DispatcherPriority.Render,
                                    new Action(() =>
                                    {
                                        Manager.Preview.ShowRealtimePreviewLayout();
                                    }));
                            }
                        }
                    }
                    else
                    {
                        // IPK:ʂ֔f悤sfOR o[hd\悤ɂ邽߁AORÑCedɐtlݒ肷悤Ƃ
                        // ႦԂ荇vZ@\̎sꍇȂ(FKhԂ递ʂɒʉHX͈͂̔Ĉݒℓ)͂߂̒lݒ肵ĂȂƗ邽߁A
                        // ォ̏ł̃Œǉƕړł̔jĂĂ̂ŁA
                        // ULԂɒʉHX͈͂̔Ɉlݒ肷悤Ɍ݁AړꂽɒlݒAēxȉjĂ邱ozۂ߂̏ǉ
                        if (oSourceControl.InputItem.IsDirectTable == true && oSourceControl.InputItem.TableDisplaySettings.IsConverKey == false)
                        {//tʒuړOfĂԂڂ̍e͈ړ̂Ōl͂Ă邩Ȃo͂
                            // No fill took place, so the committed cell value goes through the
                            // same conversion, notification and refresh as a header value, but for
                            // list index nListIndex.
                            Manager.Input.SetDirectTableConvertedValue(ViewModel.CurrentPageInfo, ViewModel.CurrentFieldInfos, oSourceControl.InputItem, nListIndex, false);
                        }

                        // ʍXVRėNɌ͒lύXʒmꍇS[ύXʒm܂
                        Manager.Input.NotifyInputValueChanging(ViewModel.CurrentPageInfo, ViewModel.CurrentFieldInfos, oSourceControl.InputItem, nListIndex, true);

                        // C[edʍXV
                        if (oSourceControl.InputItem.IsInsideEditDisplayFiled == true)
                        {
                            // The two flags give the same refresh; the extra true arguments are
                            // passed only on this row path.
                            RefreshRowInputEditField(nListIndex, oSourceControl.InputItem, true, true);
                        }
                        // C[egidʍXV
                        else if (oSourceControl.InputItem.IsEditDisplayFiled == true)
                        {
                            RefreshRowInputEditField(nListIndex, oSourceControl.InputItem, true, true);
                        }

                        // ^C}[Rōł
                        if (MLPrint.Manager.App.OptionData.PrintSettings.PreviewType == TELRIVIA.MLV5.Common.Preview.EnumPreviewType.RealTime &&
                            Manager.App.OperationMode == App.EnumOperationMode.PrintLayout &&
                            Manager.Preview.IsRunRealTimeOpenPage == false)
                        {
                            // ԐVsړregVsêꍇAړAvrM͐VsɂÃvrӏՓ˂邽߁A
                            // ȂāAړꂽŐVsvrӏՓ˂悤AȂԏłAvrーԂɂ
                            int nTargetListIndex = grdCtrlRow.GetListIndexByRowHandle(grdCtrlRow.GetRowHandleByVisibleIndex(nTargetRowVisibleIndex));
                            // Same new-row test as in the fill branch, so the preview handling
                            // does not depend on whether a value was filled in.
                            if (nTargetRowVisibleIndex >= 0 && (nTargetListIndex < 0 || ViewModel.CurrentPageInfo.RowValues[nTargetListIndex] == null))
                            {
                                IsRealtimePreviewForceChangeRow = true;
                            }
                            else
                            {
                                IsRealtimePreviewForceChangeRow = false;
                            }
                            RealtimePreviewForceChangeRowHandle = nSourceRowVisibleIndex;

                            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                    System.Windows.Threading.DispatcherPriority.Render,
                                    new Action(() =>
                                    {
                                        Manager.Preview.ShowRealtimePreviewLayout();
                                    }));
                        }
                    }
                }

                // IPK()
                //   _mF~bZ[Wɑ̓pfBO~bZ[W\ȑΉ
                if (fIsInFullLength == true)
                {
                    // The check covers only header input and column input sources, so buttons and
                    // edit controls are never checked. The value checked is taken from the live
                    // field or editor, not from stored page data, and a null EditValue becomes an
                    // empty string.
                    if (oSourceObject is HeaderInputControl || oSourceObject is ColumnInputControl)
                    {
                        string strInputValue = string.Empty;
                        TELRIVIA.MLV5.Common.Input.Data.Input oSourceInputItem = null;
                        int nRowIndex = 0;

                        if (oSourceObject is HeaderInputControl)
                        {
                            HeaderInputControl oSourceControl = oSourceObject as HeaderInputControl;
                            oSourceInputItem = oSourceControl.InputItem;

                            // A header control without an InputField aborts the whole move with
                            // false, and the target is not focused.
                            if (oSourceControl.InputField == null)
                            {
                                return false;
                            }

                            if (oSourceControl.InputField.EditValue == null)
                            {
                                strInputValue = string.Empty;
                            }
                            else
                            {
                                strInputValue = oSourceControl.InputField.EditValue.ToString();
                            }
                        }
                        else if (oSourceObject is ColumnInputControl)
                        {
                            ColumnInputControl oSourceControl = oSourceObject as ColumnInputControl;
                            oSourceInputItem = oSourceControl.InputItem;

                            // nRowIndex is the list index of the source row. The check receives
                            // nRowIndex + 1 as the row number, and nCheckTarget is 0 for a header
                            // and nRowIndex + 1 for a column. Example: list index 4 passes 5 for
                            // both.
                            nRowIndex = grdCtrlRow.GetListIndexByRowHandle(grdCtrlRow.GetRowHandleByVisibleIndex(nSourceRowVisibleIndex));

                            // The editor was closed by the commit steps above, so it is shown
                            // again to read its value. If it still cannot be obtained, the move
                            // fails with false.
                            BaseEdit oWorkEditor = grdViewRow.ActiveEditor;
                            if (oWorkEditor == null)
                            {
                                grdViewRow.ShowEditor();
                                oWorkEditor = grdViewRow.ActiveEditor;
                                if (oWorkEditor == null)
                                {
                                    return false;
                                }
                            }

                            if (oWorkEditor.EditValue == null)
                            {
                                strInputValue = string.Empty;
                            }
                            else
                            {
                                strInputValue = oWorkEditor.EditValue.ToString();
                            }
                        }
                        else
                        {
                            return false;
                        }

                        DateTime dtBaseDateTime = new DateTime();
                        DateTime dtNow = new DateTime();
                        // Supplies the base date passed to CheckInputData; dtNow is obtained but
                        // not passed on.
                        Manager.Date.GetDateTimeForBaseDateAndNow(out dtBaseDateTime, out dtNow);
                        int nCheckTarget = (oSourceObject is HeaderInputControl) ? 0 : nRowIndex + 1;
                        string strErrorMessage = "";
                        string strErrorMessageData;
                        // On failure a warning is shown only in PrintLayout and PrintSort modes.
                        // The field's HasInputErrors entry is then set to "1" and false is
                        // returned, so focus does not move to the target. On success the entry is
                        // reset to "0".
                        if (Manager.Input.CheckInputData(strInputValue, oSourceInputItem, Manager.File.MLFile, Manager.File.GlobalFile, ViewModel.CurrentFieldInfos, ViewModel.CurrentPageInfo, nRowIndex + 1, dtBaseDateTime, nCheckTarget, out strErrorMessageData, out strErrorMessage) == false)
                        {
                            switch (Manager.App.OperationMode)
                            {
                                case EnumOperationMode.PrintLayout:
                                    MessageBoxBase.ShowWarnningLevelMessage(strErrorMessageData);
                                    break;
                                case EnumOperationMode.PrintSort:
                                    MessageBoxBase.ShowWarnningLevelMessage(strErrorMessageData);
                                    break;
                            }
                            // ch ݏマŏ
                            if (oSourceObject is HeaderInputControl)
                            {
                                HeaderInputControl oSourceControl = oSourceObject as HeaderInputControl;
                                // Each error-flag write is guarded: the field info must exist,
                                // FieldIndex must be non-negative and within HasInputErrors, and
                                // the header values must exist. Otherwise nothing is recorded.
                                if (ViewModel.CurrentFieldInfos.TryGetValue(oSourceControl.InputItem.ObjectID, out InputData.FieldInfo oFieldInfo) == true)
                                {
                                    if (ViewModel.CurrentPageInfo.HeaderValues != null && oFieldInfo.FieldIndex >= 0)
                                    {
                                        if (ViewModel.CurrentPageInfo.HeaderValues.HasInputErrors.Count > oFieldInfo.FieldIndex)
                                        {
                                            ViewModel.CurrentPageInfo.HeaderValues.HasInputErrors[oFieldInfo.FieldIndex] = "1";
                                        }
                                    }
                                }
                            }
                            else if (oSourceObject is ColumnInputControl)
                            {
                                ColumnInputControl oSourceControl = oSourceObject as ColumnInputControl;
                                if (ViewModel.CurrentFieldInfos.TryGetValue(oSourceControl.InputItem.ObjectID, out InputData.FieldInfo oFieldInfo) == true)
                                {
                                    // A row that was never filled has a null row object, and then
                                    // no error flag is stored for it.
                                    if (ViewModel.CurrentPageInfo.RowValues[nRowIndex] != null && oFieldInfo.FieldIndex >= 0)
                                    {
                                        if (ViewModel.CurrentPageInfo.RowValues[nRowIndex].HasInputErrors.Count > oFieldInfo.FieldIndex)
                                        {
                                            ViewModel.CurrentPageInfo.RowValues[nRowIndex].HasInputErrors[oFieldInfo.FieldIndex] = "1";
                                        }
                                    }
                                }
                            }

                            return false;
                        }
                        else
                        {
                            // Passing the check clears any earlier "1" for this field with the
                            // same guards, so the flag reflects only the latest check.
                            if (oSourceObject is HeaderInputControl)
                            {
                                HeaderInputControl oSourceControl = oSourceObject as HeaderInputControl;
                                if (ViewModel.CurrentFieldInfos.TryGetValue(oSourceControl.InputItem.ObjectID, out InputData.FieldInfo oFieldInfo) == true)
                                {
                                    if (ViewModel.CurrentPageInfo.HeaderValues != null && oFieldInfo.FieldIndex >= 0)
                                    {
                                        if (ViewModel.CurrentPageInfo.HeaderValues.HasInputErrors.Count > oFieldInfo.FieldIndex)
                                        {
                                            ViewModel.CurrentPageInfo.HeaderValues.HasInputErrors[oFieldInfo.FieldIndex] = "0";
                                        }
                                    }
                                }
                            }
                            else if (oSourceObject is ColumnInputControl)
                            {
                                ColumnInputControl oSourceControl = oSourceObject as ColumnInputControl;
                                if (ViewModel.CurrentFieldInfos.TryGetValue(oSourceControl.InputItem.ObjectID, out InputData.FieldInfo oFieldInfo) == true)
                                {
                                    if (ViewModel.CurrentPageInfo.RowValues[nRowIndex] != null && oFieldInfo.FieldIndex >= 0)
                                    {
                                        if (ViewModel.CurrentPageInfo.RowValues[nRowIndex].HasInputErrors.Count > oFieldInfo.FieldIndex)
                                        {
                                            ViewModel.CurrentPageInfo.RowValues[nRowIndex].HasInputErrors[oFieldInfo.FieldIndex] = "0";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // ^̌想ʐݒ
                if (oTargetObject is HeaderButtonControl)
                {
                    // Each target type is focused through the matching SetKeyboardFocus helper.
                    // fResult follows its result, and a target of any other type leaves it false.
                    if (SetKeyboardFocusToHeaderObject(oTargetObject) == true)
                    {
                        fResult = true;
                    }
                }
                else if (oTargetObject is HeaderInputControl)
                {
                    if (SetKeyboardFocusToHeaderObject(oTargetObject) == true)
                    {
                        fResult = true;
                    }

                    // Gge͂ꂽꍇAȉAԓły[WToNǍs邩OR Ggv
                    // ΏۂftHge͋zȂĂˑĉCion Enter R[hɂtHJXƂĉCita̍sfOR o[hȂ߃hCA[邫o)ٓ̏͂ݒl
                    if (fResult == true)
                    {
                        // The got-focus initial value is applied only after focus succeeded and
                        // only when the header value is empty. The trigger is switched to
                        // SetAutoValue around the write and restored.
                        HeaderInputControl oHeaderInputControl = oTargetObject as HeaderInputControl;
                        if (Manager.Input.HasInitialValueOnGotFocus(oHeaderInputControl.InputItem) == true && string.IsNullOrEmpty(Manager.Input.GetHeaderValue(ViewModel.CurrentPageInfo, oHeaderInputControl.InputItem.ObjectID)) == true)
                        {
                            EnumTextChangingTrigger eTextChangingTriggerForOriginalObject = oHeaderInputControl.InputField.TextChangingTrigger;
                            oHeaderInputControl.InputField.TextChangingTrigger = EnumTextChangingTrigger.SetAutoValue;
                            Manager.Input.SetInitialHeaderValue(ViewModel.CurrentPageInfo, oHeaderInputControl.InputItem.ObjectID, true);
                            oHeaderInputControl.InputField.TextChangingTrigger = eTextChangingTriggerForOriginalObject;
                        }

                        // []X^ΏۂȂsq
                        if (oHeaderInputControl.InputItem.CanShownAutoTableList(false) == true)
                        {
                            // Called directly for a header target, whereas a column target queues
                            // ShowListWindow on the dispatcher.
                            ShowListWindow();
                        }
                    }
                }
                else if (oTargetObject is HeaderInputEditControl)
                {
                    if (SetKeyboardFocusToHeaderObject(oTargetObject) == true)
                    {
                        fResult = true;
                    }
                }
                else if (oTargetObject is ColumnInputControl)
                {
                    bool fHasInitialValueOnGotFocus = false;

                    ColumnInputControl oTargetControl = oTargetObject as ColumnInputControl;
                    bool isToColumnOfFirstRow = false;
                    // Set when no header object can take focus, the target is the first focusable
                    // column and the target is visible row 0. In that case a got-focus initial
                    // value also applies when the move was not caused by the Enter key. The out
                    // variable is reused for the column lookup.
                    if (GetFirstFocusableHeaderObjectWithKey(EnumFocusTrigger.EnterKey, out IInputViewControl oTargetObjectForFirstHeaderObject) == false && GetFirstFocusableColumnWithKey(out oTargetObjectForFirstHeaderObject) == true && oTargetControl == oTargetObjectForFirstHeaderObject && nTargetRowVisibleIndex == 0)
                    {
                        isToColumnOfFirstRow = true;
                    }

                    int nSourceListIndex = grdCtrlRow.GetListIndexByRowHandle(grdCtrlRow.GetRowHandleByVisibleIndex(nSourceRowVisibleIndex));

                    int nRowCount = grdCtrlRow.VisibleRowCount;
                    // The valid target range is 0 to nRowCount inclusive, where nRowCount means
                    // one past the last visible row. Example: 10 rows allows 10 and throws
                    // InvalidOperationException for 11 or -1; the finally block still resets the
                    // flags.
                    if (nRowCount < 1 || nTargetRowVisibleIndex < 0 || nRowCount < nTargetRowVisibleIndex)
                    {
                        throw new InvalidOperationException();
                    }

                     // Ŝs̉̍sɃtH[Xgꍇɂ́As񏉊l`~Xmۂ邽߂̏sǉ
                    if (nTargetRowVisibleIndex == nRowCount)
                    {
                        // When moving one past the last row, AddInitialRowValueItem is called with
                        // the source list index before the target's list index is resolved below.
                        Manager.Input.AddInitialRowValueItem(ViewModel.CurrentPageInfo, ViewModel.CurrentFieldInfos, nSourceListIndex);
                    }

                    int nNowListIndex = grdCtrlRow.GetListIndexByRowHandle(grdCtrlRow.GetRowHandleByVisibleIndex(nTargetRowVisibleIndex));

                    // Focus is set first, and the got-focus value below depends on this
                    // succeeding.
                    if (SetKeyboardFocusToRowObject(oTargetControl, nTargetRowVisibleIndex) == true)
                    {
                        fResult = true;
                    }

                    // Gge͂ꂽꍇAȉAԓły[WToNǍs邩OR Ggv
                    // ΏۂftHge͋zȂĂˑĉCion Enter R[hɂtHJXƂĉCita̍sfOR o[hȂ߃hCA[邫o)ٓ̏͂ݒl
                    if (ViewModel.CurrentPageInfo.RowValues[nNowListIndex] == null || string.IsNullOrEmpty(Manager.Input.GetRowValue(ViewModel.CurrentPageInfo, nNowListIndex, oTargetControl.InputItem.ObjectID)) == true)
                    {
                        // Same emptiness test as on the source side, but for the target row and
                        // item. It applies on the Enter key or on the first-row case found above.
                        if (eTrigger == EnumFocusTrigger.EnterKey || isToColumnOfFirstRow)
                        {
                            if (fResult == true && Manager.Input.HasInitialValueOnGotFocus(oTargetControl.InputItem) == true)
                            {
                                fHasInitialValueOnGotFocus = true;
                            }
                        }
                    }

                    if (ViewModel.CurrentPageInfo.RowValues[nNowListIndex] == null)
                    {
                        if (fHasInitialValueOnGotFocus == true)
                        {// ݂̍sɏ󔒂傤lݒǉ
                            // The row object is created only when a got-focus value is going to be
                            // written into it.
                            Manager.Input.AddInitialRowValueItem(ViewModel.CurrentPageInfo, ViewModel.CurrentFieldInfos, nNowListIndex);
                        }
                    }

                    if (fResult == true && fHasInitialValueOnGotFocus == true)
                    {
                        // The focused cell's editor is captured and closed, the value is written
                        // with the trigger switched, then focus is set again. The second
                        // SetKeyboardFocusToRowObject reopens the target cell with the new value.
                        // A failure there does not reset fResult.
                        IByteLengthLimit oEditor = grdViewRow.ActiveEditor as IByteLengthLimit;
                        if (grdViewRow.ActiveEditor != null)
                        {
                            grdViewRow.CloseEditor();
                        }

                        // Gge͂ꂽꍇAȉAԓły[WToNǍs邩OR Ggv
                        // ΏۂftHge͋zȂĂˑĉCion Enter R[hɂtHJXƂĉCita̍sfOR o[hȂ߃hCA[邫o)ٓ̏͂ݒl
                        EnumTextChangingTrigger eTextChangingTriggerForOriginalObject = EnumTextChangingTrigger.None;
                        if (oEditor != null)
                        {
                            eTextChangingTriggerForOriginalObject = oEditor.TextChangingTrigger;
                            oEditor.TextChangingTrigger = EnumTextChangingTrigger.SetAutoValue;
                        }
                        
                            Manager.Input.SetInitialRowValue(ViewModel.CurrentPageInfo, nNowListIndex, oTargetControl.InputItem.ObjectID, true);

                        if (oEditor != null)
                        {
                            oEditor.TextChangingTrigger = eTextChangingTriggerForOriginalObject;
                        }

                        if (SetKeyboardFocusToRowObject(oTargetControl, nTargetRowVisibleIndex) == true)
                        {
                            fResult = true;
                        }
                    }
                    
                    // []X^ΏۂȂsq
                    if (fResult == true && oTargetControl.InputItem.CanShownAutoTableList(false) == true)
                    {
                        // Queued at Background priority, after the focus change and pending
                        // rendering have been handled by the dispatcher.
                        this.Dispatcher.BeginInvoke(new Action(ShowListWindow), System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
                else if (oTargetObject is ColumnInputEditControl)
                {
                    // Edit controls in rows are only focused; no value handling runs for them.
                    if (SetKeyboardFocusToRowObject(oTargetObject, nTargetRowVisibleIndex) == true)
                    {
                        fResult = true;
                    }
                }
            }
            finally
            {
                // Both flags are reset whatever path left the try block.
                // IsRealtimePreviewForceChangeRow is therefore already false by the time a queued
                // preview action runs.
                IsMovingFocus = false;

                IsRealtimePreviewForceChangeRow = false;
            }

            return fResult;
        }

        /// <summary>
        /// 擪̓{^RgɑĂy[WToNǍs邩OR Ggv
        /// </summary>
        /// <returns>(true:ƎȖ,false:s)</returns>
        private bool GetFirstFocusableHeaderObjectWithKey(EnumFocusTrigger eTrigger, out IInputViewControl oTargetObject)
        {
            // Uses 0 as the start, and the search below keeps only objects with InputOrder
            // strictly greater than the start. An object with InputOrder 0 is therefore never
            // returned as the first one.
            return GetNextFocusableHeaderObjectWithKey(eTrigger, 0, out oTargetObject);
        }

        /// <summary>
        /// w肳ꂽIPKI͒lGgIyGde
        /// {^RgɑĂȎyʂɑOƂđ
        /// </summary>
        /// <param name="nStartInputOrder">IPKI͒lJnInputOrder(ʒuԂCJnGgȂʒuԂ)</param>
        /// <param name="oTargetObject">tʒüړOʒuŎĂGgC^tFCXI͒lGgIyGde)</param>
        /// <returns>(true:ƎȖ,false:s)</returns>
        private bool GetNextFocusableHeaderObjectWithKey(EnumFocusTrigger eTrigger, int nStartInputOrder, out IInputViewControl oTargetObject)
        {
            // oTargetObject is null whenever false is returned.
            oTargetObject = null;

            // A negative start order is rejected with ArgumentException rather than treated as
            // "from the beginning".
            if (nStartInputOrder < 0)
            {
                throw new ArgumentException();
            }

            // The && operators bind tighter than ||, so each line is a separate condition. A
            // button qualifies when it lies after the start and its command exists and
            // CanExecute(null) is true. An input qualifies when it lies after the start and can be
            // displayed and input.
            var oInputObjects = from oItem in HeaderInputObjects
                                where oItem is HeaderButtonControl && oItem.InputObject.InputOrder > nStartInputOrder && (oItem as HeaderButtonControl).ButtonControl.Command != null && (oItem as HeaderButtonControl).ButtonControl.Command.CanExecute(null) ||
                                oItem is HeaderInputControl && oItem.InputObject.InputOrder > nStartInputOrder && (oItem as HeaderInputControl).InputItem.CanDisplay && (oItem as HeaderInputControl).InputItem.CanInput
                                select oItem;
            if (oInputObjects == null || oInputObjects.Count() < 1)
            {// w肳ꂽ͂y[WɑȈꍇFAƂOԂ
                return false;
            }
            
            // The tab-stop filter runs after the executable/inputable filter. A candidate that
            // cannot take a tab stop is skipped, not returned.
            var oTabStopObjects = from oItem in oInputObjects
                                  where oItem is HeaderButtonControl && (oItem as HeaderButtonControl).InputButton.CanTabStop || oItem is HeaderInputControl && (oItem as HeaderInputControl).InputItem.CanTabStop
                                  select oItem;
            if (oTabStopObjects == null || oTabStopObjects.Count() < 1)
            {// w肳ꂽɃtH[XƂgȉʈꍇg}͕̂ꍇ̗pĈFAƂOԂ
                return false;
            }

            // The lowest InputOrder above the start wins. Example: orders 2, 5 and 7 with start 5
            // return the object at 7, and start 7 returns false. OrderBy is stable, so equal
            // orders keep HeaderInputObjects order.
            var oOrderdTabStopObjects = oTabStopObjects.OrderBy(oItem => oItem.InputObject.InputOrder);

            oTargetObject = oOrderdTabStopObjects.First();

            return true;
        }
        #endregion ړ 

        #region ړ wiL[ړOGgt[_Eɂt@OR [vʂݒ
        /// <summary>
        /// ړOGgt[_EɂĂȂꍇɒړGgɐݒ
        /// </summary>
        /// <param name="oTargetObject">ړGg(true:ƎȖ,false:s)</param>
        /// <returns></returns>
        private bool GetPrevFocusableHeaderObjectWithKey(EnumFocusTrigger eTrigger, int nStartInputOrder, out IInputViewControl oTargetObject)
        {
            // Mirror of the forward search: oTargetObject is null on false, and a negative start
            // throws.
            oTargetObject = null;

            if (nStartInputOrder < 0)
            {
                throw new ArgumentException();
            }

            // Same filters as the forward search, but only InputOrder strictly below the start
            // qualifies.
            var oInputObjects = from oItem in HeaderInputObjects
                                where oItem is HeaderButtonControl && oItem.InputObject.InputOrder < nStartInputOrder && (oItem as HeaderButtonControl).ButtonControl.Command != null && (oItem as HeaderButtonControl).ButtonControl.Command.CanExecute(null) ||
                                oItem is HeaderInputControl && oItem.InputObject.InputOrder < nStartInputOrder && (oItem as HeaderInputControl).InputItem.CanDisplay && (oItem as HeaderInputControl).InputItem.CanInput
                                select oItem;
            if (oInputObjects == null || oInputObjects.Count() < 1)
            {// w肳ꂽ͂y[WɑȈꍇFAƂOԂ
                return false;
            }
            
            var oTabStopObjects = from oItem in oInputObjects
                                  where oItem is HeaderButtonControl && (oItem as HeaderButtonControl).InputButton.CanTabStop || oItem is HeaderInputControl && (oItem as HeaderInputControl).InputItem.CanTabStop
                                  select oItem;
            if (oTabStopObjects == null || oTabStopObjects.Count() < 1)
            {// w肳ꂽɃtH[XƂgȉʈꍇg}͕̂ꍇ̗pĈFAƂOԂ
                return false;
            }

            // Descending order picks the highest InputOrder below the start. Example: orders 2, 5
            // and 7 with start 5 return the object at 2; start 2 returns false unless a lower
            // order exists.
            var oOrderdTabStopObjects = oTabStopObjects.OrderByDescending(oItem => oItem.InputObject.InputOrder);

            oTargetObject = oOrderdTabStopObjects.First();

            return true;
        }
        #endregion ړ 
    }
}
