/*
 * Code-behind for a popup that edits an AlignmentJoinSettings data context, with a check box and a
 * list of alignment choices built from EnumJoinAlignment. It exposes the same PopupContentError
 * and CanOkButton pair as SetAddCharacter, but its GetError never reports an error. So each call
 * to SetPopupError clears the error text and enables OK. The NotifyHasValidationError change
 * callback, load, data-context changes and source updates all lead into SetPopupError.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Data;

using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;

using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
    public partial class SetAlignmentJoin : LingualUserControl, IPopupContent
    {
        #region DependencyProperty

        /// <summary>
        /// 配置アイテム
        /// </summary>
        public static readonly DependencyProperty AlignmentItemsProperty =
            DependencyProperty.Register("AlignmentItems", typeof(List<ComboBoxEditItem>), typeof(SetAlignmentJoin), new PropertyMetadata(null));

        /// <summary>
        /// ValidationError状態変更通知
        /// </summary>
        public static readonly DependencyProperty NotifyHasValidationErrorProperty =
            DependencyProperty.Register("NotifyHasValidationError", typeof(bool), typeof(SetAlignmentJoin), new FrameworkPropertyMetadata(false, NotifyHasValidationError_Changed));

        /// <summary>
        /// ポップアップ時のエラー内容
        /// </summary>
        public static readonly DependencyProperty PopupContentErrorProperty =
            DependencyProperty.Register("PopupContentError", typeof(string), typeof(SetAlignmentJoin), new PropertyMetadata(string.Empty));

        /// <summary>
        /// OKボタン可能かどうか？
        /// </summary>
        public static readonly DependencyProperty CanOkButtonProperty =
            DependencyProperty.Register("CanOkButton", typeof(bool), typeof(SetAlignmentJoin), new PropertyMetadata(false));

        #endregion

        #region Properties

        /// <summary>
        /// 配置アイテム
        /// </summary>
        public List<ComboBoxEditItem> AlignmentItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(AlignmentItemsProperty); }
            // The setter is private. The list is filled once, in the constructor.
            private set { SetValue(AlignmentItemsProperty, value); }
        }

        /// <summary>
        /// ValidationError状態変更通知
        /// </summary>
        public bool NotifyHasValidationError
        {
            get { return (bool)GetValue(NotifyHasValidationErrorProperty); }
            set { SetValue(NotifyHasValidationErrorProperty, value); }
        }

        /// <summary>
        /// ポップアップ時のエラー内容
        /// </summary>
        public string PopupContentError
        {
            get { return (string)GetValue(PopupContentErrorProperty); }
            set { SetValue(PopupContentErrorProperty, value); }
        }

        /// <summary>
        /// OKボタン可能かどうか？
        /// </summary>
        public bool CanOkButton
        {
            get { return (bool)GetValue(CanOkButtonProperty); }
            set { SetValue(CanOkButtonProperty, value); }
        }

        /// <summary>
        /// Null whenever DataContext is not an AlignmentJoinSettings. The load and data-context
        /// handlers return early in that case.
        /// </summary>
        private AlignmentJoinSettings MyData
        {
            get { return this.DataContext as AlignmentJoinSettings; }
        }
        #endregion

        #region Constructor

        public SetAlignmentJoin()
        {
            // Unlike SetAddCharacter, the choice list is built here, before any data context
            // exists. This constructor also sets no binding for NotifyHasValidationError.
            InitializeComponent();

            // 配置アイテム設定
            this.AlignmentItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumJoinAlignment));
        }
        #endregion

        #region Methods

        /// <summary>
        /// ValidationError状態変更通知が変更された時に呼び出される
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void NotifyHasValidationError_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The static callback gets the changed control as sender and refreshes its popup
            // error.
            SetAlignmentJoin layout = sender as SetAlignmentJoin;
            if (layout != null)
            {
                layout.SetPopupError();
            }
        }

        /// <summary>
        /// エラー内容を返します
        /// </summary>
        /// <param name="sError"></param>
        /// <returns></returns>
        private bool GetError(out string sError)
        {
            // Clears sError and enables OK every time. It keeps the same signature as
            // SetAddCharacter.GetError so that SetPopupError reads the same in both controls.
            sError = string.Empty;

            //  OKボタンを許可する
            this.CanOkButton = true;
            return false;
        }

        /// <summary>
        /// ポップアップ時のエラー内容を設定します
        /// </summary>
        public void SetPopupError()
        {
            string strError;
            // Because GetError returns false here, this branch is never taken and the error text
            // is always reset to empty.
            if (GetError(out strError))
            {
                PopupContentError = strError;
                return;
            }

            PopupContentError = string.Empty;
        }
        #endregion

        #region Events
        /// <summary>
        /// 画面がロードされた時に呼び出される
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // Exceptions are passed to HandleException so they do not escape the Loaded event.
            try
            {
                // DataConetxtが無ければ何もしない
                if (this.MyData == null)
                {
                    return;
                }

                //////////////////////////////////////////////////////////////
                // UIが開いた時にフォーカスを移動する対象を取得し移動する
                //////////////////////////////////////////////////////////////
                LibUI.SetFocusByHwnSource(this);
                // The focus on chkAlignment is queued on the dispatcher at Normal priority, so it
                // runs after the current Loaded handling.
                Application.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                    new Action(
                        delegate
                        {
                            this.chkAlignment.Focus();
                        }
                    )
                );
                
                //  ポップアップ時のエラーを通知する
                this.SetPopupError();
            }
            catch (Exception ex)
            {
                base.HandleException(ex);
            }

        }

        /// <summary>
        /// DataContextが変わった時に呼ばれる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Refreshes the error state for the new settings object. It does nothing when the new
            // DataContext is not an AlignmentJoinSettings.
            try
            {
                // DataConetxtが無ければ何もしない
                if (this.MyData == null)
                {
                    return;
                }

                //  ポップアップ時のエラーを通知する
                this.SetPopupError();
            }
            catch (Exception ex)
            {
                base.HandleException(ex);
            }

        }
        /// <summary>
        /// ポップアップ時のエラーを発生させる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyData_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Runs after a binding writes back to the settings. With this GetError, it only
            // re-clears the error text and re-enables OK.
            this.SetPopupError();
        }
        #endregion
    }
}
