using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using TELRIVIA.MLV5.Common.Preview;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Controls;
using TableListInputData = TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput.Table.TableListInputData;
using DateTimeStringToDateTime = TELRIVIA.MLV5.Controls.PopupCalendarContent.DateTimeStringToDateTime;

namespace TELRIVIA.MLV5.MLPrint.Input.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;

    /// <summary>
    /// 入力画面：ヘッダー入力フィールドとビューモデルのイベント処理
    /// </summary>
    public partial class InputView
    {
        #region ヘッダー入力フィールドのイベント

        /// <summary>
        /// 満桁まで入力されたら Enter キーと同じくフォーカスを次へ移す
        /// </summary>
        private void InputField_InputFullLength(object sender, EventArgs e)
        {
            // When this flag is set, a full-length entry leaves focus in the field.
            if (this.ProhibitMoveFocusByFullLength)
            {
                return;
            }

            this.MoveFocusWithKey(EnumFocusTrigger.EnterKey);
        }

        /// <summary>
        /// 入力値がページデータへ書き込まれた後：リアルタイムプレビューを更新する
        /// （変換・変更通知・編集表示の更新はフォーカス移動時に行う）
        /// </summary>
        private void InputField_Updated(object sender, EventArgs e)
        {
            // Updates raised while the code itself is refreshing the edit display fields must not
            // start a preview.
            if (this.IsRefreshingInsideEditFieldValue)
            {
                return;
            }

            // The preview runs only in real-time preview mode and print-layout mode, and not while
            // a real-time page open is already in progress.
            if (Manager.App.OptionData.PrintSettings.PreviewType != EnumPreviewType.RealTime
                || Manager.Preview.IsRunRealTimeOpenPage
                || Manager.App.OperationMode != App.EnumOperationMode.PrintLayout)
            {
                return;
            }

            // This is queued at Render priority so the preview is drawn after the current input is
            // handled. Each update queues its own call.
            Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Render, new Action(() => { Manager.Preview.ShowRealtimePreviewLayout(); }));
        }

        /// <summary>
        /// ポップアップを開く前：項目の種類に応じたポップアップの内容データを設定する
        /// </summary>
        private void InputField_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            CustomPopupBase oPopup = sender as CustomPopupBase;
            // A row cell's editor (the row templates of InputView.xaml) is the row grid's active editor, in the focused column.
            Common.Input.Data.Input oInputItem = this.GetHeaderInputItem(oPopup)
                ?? (object.ReferenceEquals(this.grdViewRow.ActiveEditor, oPopup) ? (this.grdViewRow.FocusedColumn as ColumnInputControl)?.InputItem : null);
            // An unknown sender, or a field with no input setting, never opens a popup.
            if (oPopup == null || oInputItem == null)
            {
                e.Cancel = true;
                return;
            }

            // カレンダー
            if (oInputItem.IsShownCalendar(true))
            {
                oPopup.PopupContentData = new DateTimeStringToDateTime(oPopup.Text, oInputItem.InputDateTimeFormat, Manager.File.CodePageName);
                return;
            }

            // グラフィック一覧
            if (oInputItem.IsShownGraphicList(true))
            {
                EnumGraphicRegistration eRegistration = EnumGraphicRegistration.Local;
                // An item uses the global graphic registrations if it is itself a global graphic
                // or references global variables.
                if (oInputItem.IsGlobalGraphic || oInputItem.VariableReference == EnumVariableReference.Global)
                {
                    eRegistration = EnumGraphicRegistration.Global;
                }
                oPopup.PopupContentData = eRegistration;
                return;
            }

            // テーブル一覧
            if (oInputItem.IsShownTableList(true))
            {
                // TableListInputData sets the popup's content and layout itself. The callback
                // marks the file as edited.
                new TableListInputData().DefinePopUpWithLayoutFromTableDisplaySettings(oInputItem, oPopup, () => Manager.File.UpdateEdit());
                return;
            }

            e.Cancel = true;
        }

        /// <summary>
        /// ポップアップを閉じた後：テーブル一覧の表示設定を反映する
        /// </summary>
        private void InputField_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            CustomPopupBase oPopup = sender as CustomPopupBase;
            if (oPopup == null)
            {
                return;
            }

            // Only table-list popups carry a follow-up action. Calendar and graphic-list content
            // is ignored here.
            TableListInputData oTableListInputData = oPopup.PopupContentData as TableListInputData;
            if (oTableListInputData != null && oTableListInputData.UpdatePopUpLayoutSettings != null)
            {
                oTableListInputData.UpdatePopUpLayoutSettings.Invoke();
            }
        }

        /// <summary>
        /// カレンダーで日付が選ばれた：入力フィールドの値にする
        /// </summary>
        private void InputField_PopupContentDataChanged(object Sender, object OldValue, object NewValue)
        {
            CustomPopupBase oPopup = Sender as CustomPopupBase;
            // Content changes that arrive while the editor is not loaded are ignored.
            if (oPopup == null || !oPopup.IsLoaded)
            {
                return;
            }

            DateTimeStringToDateTime oDateTime = NewValue as DateTimeStringToDateTime;
            if (oDateTime == null)
            {
                return;
            }

            // The value is written as a string in the item's date format, not as a DateTime.
            oPopup.EditValue = oDateTime.DateTimeStirng;
        }

        /// <summary>
        /// 編集表示するヘッダー項目（入力欄内の編集表示）の表示文字列（ヘッダーは行 0 として扱う）
        /// </summary>
        private void InputField_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            Common.Input.Data.Input oInputItem = this.GetHeaderInputItem(sender);
            if (oInputItem == null || !oInputItem.IsInsideEditDisplayFiled)
            {
                return;
            }

            // A null EditValue is treated as an empty string.
            string sPureString = (e.EditValue == null) ? string.Empty : e.EditValue.ToString();

            DateTime dtBaseDate;
            DateTime dtNow;
            Manager.Date.GetDateTimeForBaseDateAndNow(out dtBaseDate, out dtNow);

            e.DisplayText = Manager.Input.GetEditDisplayText(Manager.Input.MLEdit,
                                                             sPureString,
                                                             oInputItem,
                                                             Manager.File.FilePath,
                                                             Manager.File.MLFile,
                                                             Manager.File.GlobalFile,
                                                             this.ViewModel.CurrentFieldInfos,
                                                             this.ViewModel.CurrentPageInfo,
                                                             0,
                                                             dtBaseDate);
            // Without Handled, the editor would show its own formatting instead of DisplayText.
            e.Handled = true;
        }

        #endregion

        #region ビューモデルのイベント

        /// <summary>
        /// 表示中のページが替わった：バインドを持たない編集表示欄を作り直す
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of CurrentPageInfo counts. A change to null leaves the fields as they
            // are.
            if (e.PropertyName != "CurrentPageInfo" || this.ViewModel.CurrentPageInfo == null)
            {
                return;
            }

            // Edit display fields have no binding, so they must be refreshed explicitly for the
            // new page.
            this.RefreshAllHeaderInputEditField();
            this.RefreshAllRowInputEditField();
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 入力フィールドを持つヘッダー項目の入力設定を返す
        /// </summary>
        private Common.Input.Data.Input GetHeaderInputItem(object oInputField)
        {
            // The match is by reference. Row-cell editors are not in HeaderInputObjects, so they
            // give null here.
            HeaderInputControl oControl = this.HeaderInputObjects
                .OfType<HeaderInputControl>()
                .FirstOrDefault(oItem => object.ReferenceEquals(oItem.InputField, oInputField));
            return (oControl != null) ? oControl.InputItem : null;
        }

        #endregion
    }
}
