/*
 * Backs a popup control bound to a DateOffsetSettings object, where year, month and day values are
 * edited in three spin editors. Each editor's validate handler checks its value against that
 * editor's own MinValue and MaxValue and uses a localized item name in the message. Separately,
 * GetError asks each editor for its current error in year, month, day order. SetPopupError
 * publishes the first message found and updates CanOkButton, and it runs on load and on data
 * source update. The OK button is enabled only when all three editors report no error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
    /// <summary>印刷データ設定値ポップアップコンテント</summary>
    public partial class SetOffsetDate : LingualUserControl, IPopupContent
    {
        /// <summary>
        /// Holds resource keys that GetString turns into the item names shown in the validation
        /// messages.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                /// <summary>項目名</summary>
                public struct ItemName
                {
                    /// <summary>年</summary>
                    public const string Year = "ItemName.Year";

                    /// <summary>月</summary>
                    public const string Month = "ItemName.Month";

                    /// <summary>日</summary>
                    public const string Day = "ItemName.Day";
                }
            }
        }

        #region Dependency Properties

        /// <summary>エラーメッセージ依存関係プロパティ</summary>
        public static readonly DependencyProperty PopupContentErrorProperty =
            DependencyProperty.Register("PopupContentError", typeof(string), typeof(SetOffsetDate), new PropertyMetadata(string.Empty));

        /// <summary>OKボタン有効化の依存関係プロパティ</summary>
        public static readonly DependencyProperty CanOkButtonProperty =
            DependencyProperty.Register("CanOkButton", typeof(bool), typeof(SetOffsetDate), new PropertyMetadata(false));


        #endregion

        #region プロパティ

        /// <summary>エラーメッセージ</summary>
        public string PopupContentError
        {
            get
            {
                return GetValue(PopupContentErrorProperty) as string;
            }
            set
            {
                SetValue(PopupContentErrorProperty, value);
            }
        }

        /// <summary>OKボタン使用可能フラグ</summary>
        public bool CanOkButton
        {
            get
            {
                return (bool)GetValue(CanOkButtonProperty);
            }
            set
            {
                SetValue(CanOkButtonProperty, value);
            }
        }

        #endregion

        #region privateプロパティ

        /// <summary>このコンテントにバインドされているデータ</summary>
        private DateOffsetSettings MyData
        {
            get { return DataContext as DateOffsetSettings; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 初期化付きコンストラクタ
        /// </summary>
        public SetOffsetDate()
        {
            InitializeComponent();
        }

        #endregion

        #region 画面チェック処理


        /// <summary>
        /// エラーチェック
        /// </summary>
        /// <param name="sError">エラー内容</param>
        /// <returns>True:チェックエラー、False:正常</returns>
        private bool GetError(out string sError)
        {
            sError = string.Empty;

            // Disabled before the checks, so an early return on any failure leaves OK off.
            CanOkButton = false;

            // Checks stop at the first editor that reports an error. For example, if spnMonth
            // fails, spnDay is never asked, OK stays false and the month message becomes
            // PopupContentError.
            if (spnYear.GetError(out sError)) return true;
            if (spnMonth.GetError(out sError)) return true;
            if (spnDay.GetError(out sError)) return true;

            // Reached only when all three editors report no error.
            CanOkButton = true;
            return false;
        }

        /// <summary>
        ///  エラーメッセージを設定
        /// </summary>
        private void SetPopupError()
        {
            string sError;

            //入力チェック
            if (GetError(out sError))
            {
                PopupContentError = sError;
            }
            else
            {
                PopupContentError = string.Empty;
            }
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// コンテント読み込み時処理
        /// </summary>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // データが存在しない場合は処理を行わない
            if (MyData == null) return;

            LibUI.SetFocusByHwnSource(this);

            // Queued rather than run now, so rdoFuture receives focus after SetPopupError below
            // has run.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                this.rdoFuture.Focus();
            }));

            //エラーチェック
            SetPopupError();
        }

        /// <summary>
        /// データコンテキスト変更時処理
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (MyData == null) return;
        }

        #region 入力項目のチェック（1回目）

        /// <summary>
        /// 年テキストボックスの入力チェック動作
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント発生時の引数</param>
        private void spnYearValidate(object sender, ValidationEventArgs e)
        {
            // Before the control is loaded, or while no data is bound, the handler returns without
            // setting IsValid or an error, so the event args stay as they arrived.
            if (this.IsLoaded == false) return;
            if (this.MyData == null) return;

            string sError = string.Empty;

            // Any nonzero result from ValidateNumber counts as a failure. The range comes from the
            // spin editor itself, so changing its MinValue or MaxValue changes this check.
            if ((int)LibUI.ValidateNumber(e.Value, null, null, spnYear.MinValue, spnYear.MaxValue, GetString(Const.ResourceKeys.ItemName.Year), out sError) != 0)
            {
                e.IsValid = false;
                // Reported as a warning, with the message that ValidateNumber built using the year
                // item name.
                e.SetError(sError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// 月テキストボックスの入力チェック動作
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント発生時の引数</param>
        private void spnMonthValidate(object sender, ValidationEventArgs e)
        {
            if (this.IsLoaded == false) return;
            if (this.MyData == null) return;

            string sError = string.Empty;

            // Same rule as the year check, with spnMonth's own range and the month item name.
            if ((int)LibUI.ValidateNumber(e.Value, null, null, spnMonth.MinValue, spnMonth.MaxValue, GetString(Const.ResourceKeys.ItemName.Month), out sError) != 0)
            {
                e.IsValid = false;
                e.SetError(sError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// 日テキストボックスの入力チェック動作
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント発生時の引数</param>
        private void spnDayValidate(object sender, ValidationEventArgs e)
        {
            if (this.IsLoaded == false) return;
            if (this.MyData == null) return;

            string sError = string.Empty;

            // Same rule again for the day editor; the three handlers differ only in the editor and
            // the resource key they use.
            if ((int)LibUI.ValidateNumber(e.Value, null, null, spnDay.MinValue, spnDay.MaxValue, GetString(Const.ResourceKeys.ItemName.Day), out sError) != 0)
            {
                e.IsValid = false;
                e.SetError(sError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// データのソースが更新された時の動作
        /// </summary>
        private void MyDataSourceUpdated(object sender, DataTransferEventArgs e)
        {
            //エラーチェック
            SetPopupError();
        }

        #endregion
        #endregion
    }
}
