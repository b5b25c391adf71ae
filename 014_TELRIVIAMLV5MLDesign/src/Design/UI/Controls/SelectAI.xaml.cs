/*
 * Lists the application's AI settings in a grid inside a popup and reports the chosen row through
 * an EditData object held in DataContext. The constructor copies each setting's AINumber, Class
 * and DisplayFormat into a new AIEditItem row. Focusing a row, or a DataContext change while a row
 * is focused, writes that row into EditData.Data. A left double-click writes the row and then
 * raises a Click on the hosting popup's OK button. The popup host is reached through the templated
 * parent, and SetPopupError refreshes the PopupContentError and CanOkButton dependency properties
 * on load and on data updates.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;
using DevExpress.Xpf.Grid;
using System.Windows.Threading;
using RegistEanUcc = TELRIVIA.MLV5.MLDesign.Design.UI.Dialog.RegistEanUcc;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Controls
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public partial class SelectAI : LingualUserControl, IPopupContent
    {
        /// <summary>定数クラス</summary>
        private class Const
        {
        }

        /// <summary>Error Message Dependency Property</summary>
        public static readonly DependencyProperty PopupContentErrorProperty =
            DependencyProperty.Register("PopupContentError",
                                        typeof(string),
                                        typeof(SelectAI),
                                        new PropertyMetadata(string.Empty));
        /// <summary>OK Button Dependency Property</summary>
        public static readonly DependencyProperty CanOkButtonProperty =
            DependencyProperty.Register("CanOkButton",
                                        typeof(bool),
                                        typeof(SelectAI),
                                        new PropertyMetadata(false));

        /// <summary>エラーメッセージ</summary>
        public String PopupContentError
        {
            // The metadata default is string.Empty, so the getter returns an empty string rather
            // than null until another value is set.
            get { return GetValue(PopupContentErrorProperty) as String; }
            set { SetValue(PopupContentErrorProperty, value); }
        }
        /// <summary>OKボタン活性/非活性</summary>
        public bool CanOkButton
        {
            // Unboxes the stored value; the metadata default of false keeps the cast valid before
            // anything is set.
            get { return (bool)GetValue(CanOkButtonProperty); }
            set { SetValue(CanOkButtonProperty, value); }
        }

        /// <summary>Popupのルートパネルを含む親クラス</summary>
        private CustomPopupBase ParentControl
        {
            // Resolves the hosting popup on every read. It returns null when this control is not
            // the content of a PopupContentControl, or when that control's Editor is not a
            // CustomPopupBase, so callers must check it before using BtnOK or BtnCancel.
            get
            {
                //テンプレートパネル取得 (Get template panel)
                var templated = this.TemplatedParent as DevExpress.Xpf.Editors.Popups.PopupContentControl;
                if (templated == null) return null;
                return templated.Editor as CustomPopupBase;
            }
        }

        public SelectAI()
        {
            InitializeComponent();

            //AI情報をセット(Set AI information)
            List<RegistEanUcc.AIEditItem> AIList = new List<RegistEanUcc.AIEditItem>();
            // Creates one grid row per AISettingInfos entry, in the same order; the rows are new
            // AIEditItem objects, separate from the setting entries.
            foreach(var loopAI in Manager.App.CommonSettings.AISettingInfos)
            {
                RegistEanUcc.AIEditItem AI = new RegistEanUcc.AIEditItem()
                {
                    AINumber = loopAI.AINumber,
                    Class = loopAI.Class,
                    DisplayFormat = loopAI.DisplayFormat
                };
                AIList.Add(AI);
            }
            this.grdCtrl.ItemsSource = null;
            this.grdCtrl.ItemsSource = AIList;
        }

        /// <summary>入力エラーの確認</summary>
        /// <param name="sError">
        /// <para>出力用エラーメッセージ</para>
        /// <para>Error message for output</para>
        /// </param>
        /// <returns>
        /// <para>エラーの確認結果</para>
        /// <para>Check Error result</para>
        /// </returns>
        private bool GetError(out string sError)
        {
            // No condition is checked here: sError stays empty, CanOkButton is set to true, and
            // false (meaning no error) is returned.
            sError = string.Empty;
            //入力チェック(Input check)
            CanOkButton = true;
            return false;
        }
        /// <summary>エラーメッセージのバインディング</summary>
        private void SetPopupError()
        {
            string Error;
            // A true result from GetError publishes its message; otherwise the error text is
            // cleared, which with the current GetError happens on every call.
            if (GetError(out Error)) this.PopupContentError = Error;
            else this.PopupContentError = string.Empty;
        }

        #region EventHandler
        /// <summary>画面がロードされた時</summary>
        /// <param name="sender">ユーザーコントロール(User Control)</param>
        /// <param name="e"></param>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //フォーカスをセットする (Set the focus)
                LibUI.SetFocusByHwnSource(this);

                // Grid focus is queued on the dispatcher rather than set now, so it runs after the
                // current Loaded processing and the focus call above. An exception inside this
                // delegate is raised later and is not caught by this try block.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    this.grdCtrl.Focus();
                }));

                // Runs once on load, so CanOkButton and PopupContentError are set before any
                // input.
                SetPopupError();
            }
            catch (Exception Ex)
            {
                this.HandleException(Ex, true);
            }
        }
        /// <summary>入力コントロールにデータが入った時</summary>
        /// <param name="sender">入力コントロール</param>
        /// <param name="e"></param>
        private void MyDataSourceUpdated(object sender, DataTransferEventArgs e)
        {
            try
            {
                // Re-evaluates the error state each time a bound value is written back to its
                // source.
                SetPopupError();
            }
            catch (Exception Ex)
            {
                this.HandleException(Ex, true);
            }
        }

        /// <summary>グリッドでキー入力された時</summary>
        /// <param name="sender">グリッド(GridControl)</param>
        /// <param name="e"></param>
        private void grdCtrl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab handling needs the popup host; when ParentControl is null, the key is left
            // unhandled. Whether the key was consumed is taken from the result of
            // LibUI.MoveFocusTab.
            if (this.ParentControl != null)
                e.Handled = LibUI.MoveFocusTab(e, //飛び先コントロール配列(Flying destination array)
                                                    new UIElement[] { this.ParentControl.BtnOK },
                                                    //飛び元コントロール配列(Flying source array)
                                                    new UIElement[] { this.ParentControl.BtnCancel }
                                                    );
        }
        /// <summary>フォーカスする行が変わったとき</summary>
        /// <param name="sender">製造グリッド(MlTableView)</param>
        /// <param name="e">[read] e.Rowの値</param>
        private void MlTableView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            try
            {
                //フォーカスしている行を取得 
                if (e.NewRow is RegistEanUcc.AIEditItem)
                {
                    // The is check above means focusedRow is never null here. The row is written
                    // only when DataContext is an EditData; otherwise the focus change is ignored.
                    var focusedRow = e.NewRow as RegistEanUcc.AIEditItem;

                    //データチェック (Data check)
                    if (focusedRow != null && this.DataContext is EditData)
                        (this.DataContext as EditData).Data = focusedRow;
                }
            }
            catch (Exception Ex)
            {
                this.HandleException(Ex, true);
            }
        }

        /// <summary>製造グリッドをマウスでダブルクリックした時</summary>
        /// <param name="sender">製造グリッド(DataEditGrid)</param>
        /// <param name="e"></param>
        private void grdCtrl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button double-click selects a row; other buttons are ignored.
            if (e.ChangedButton != MouseButton.Left) return;

            // クリックした行を取得 (Get the clicked line)
            var nRowHandle = this.grdView.GetRowHandleByMouseEventArgs(e);

            //行を選択できる？ (Is it possible to select a line?)
            if (nRowHandle != DataControlBase.InvalidRowHandle)
            {
                // A row object that is not an AIEditItem gives null and the click is ignored.
                // Otherwise the row becomes EditData.Data and a Click is raised on the popup's OK
                // button, which runs its handlers as if the user had pressed it.
                var row = this.grdCtrl.GetRow(nRowHandle) as RegistEanUcc.AIEditItem;

                //一覧表示データの必要情報をチェック (Check the necessary information of the list display data)
                if (row != null)
                {
                    (this.DataContext as EditData).Data = row;

                    //OKボタンをクリック(Click OK button)
                    this.ParentControl.BtnOK.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
        }
        /// <summary>DataContextの値が変更された時に発生する</summary>
        /// <param name="sender">UserControl</param>
        /// <param name="e"></param>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Handles a DataContext that is set after a row is already focused, so EditData
            // receives the current row without waiting for another focus change. Nothing is
            // written if no row is focused or the new context is not an EditData.
            try
            {
                //EditDataにデータをセットする(Set data in EditData)
                if (this.DataContext is EditData && this.grdCtrl.GetFocusedRow()!=null)
                {
                    (this.DataContext as EditData).Data = this.grdCtrl.GetFocusedRow() as RegistEanUcc.AIEditItem;
                }
            }
            catch (Exception Ex)
            {
                this.HandleException(Ex, true);
            }
        }
        #endregion
    }

    /// <summary>
    /// Holder placed in DataContext; the grid handlers above overwrite Data with the focused or
    /// double-clicked AIEditItem.
    /// </summary>
    public class EditData
    {
        public RegistEanUcc.AIEditItem Data { get; set; }
    }
}
