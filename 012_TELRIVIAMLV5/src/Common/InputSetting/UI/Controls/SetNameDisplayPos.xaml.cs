/*
 * Backs a popup control bound to a NameDisplaySettings object. It exposes an error message and an
 * OK-enabled flag as dependency properties that the host can bind to. On load, on data context
 * change and on data source update, SetPopupError calls GetError and copies its message into
 * PopupContentError. GetError makes no checks here, so every call clears the message and turns
 * CanOkButton on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using static TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Input.SetBasic;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
    /// <summary>印刷データ設定値ポップアップコンテント</summary>
    public partial class SetNameDisplayPos : LingualUserControl, IPopupContent
    {
        #region 依存関係プロパティ

        /// <summary>エラーメッセージ依存関係プロパティ</summary>
        public static readonly DependencyProperty PopupContentErrorProperty =
            DependencyProperty.Register("PopupContentError", typeof(string), typeof(SetNameDisplayPos), new PropertyMetadata(string.Empty));

        /// <summary>OKボタン有効化の依存関係プロパティ</summary>
        public static readonly DependencyProperty CanOkButtonProperty =
            DependencyProperty.Register("CanOkButton", typeof(bool), typeof(SetNameDisplayPos), new PropertyMetadata(false));

        #endregion

        #region プロパティ

        /// <summary>エラーメッセージ</summary>
        public string PopupContentError
        {
            get
            {
                // The as cast returns null instead of throwing when the stored value is not a
                // string; the registered default is an empty string.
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
                // Unboxes the stored value; the registered default is false, so the OK flag starts
                // off until GetError runs.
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
        private NameDisplaySettings MyData
        {
            // Null when no DataContext is set or it is of another type; the handlers use this null
            // to skip their work.
            get { return DataContext as NameDisplaySettings; }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 初期化付きコンストラクタ
        /// </summary>
        public SetNameDisplayPos()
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

            // The flag is cleared first and then set to true with no checks in between, so any
            // call leaves the OK button enabled.
            this.CanOkButton = false;

            //チェックなし
            this.CanOkButton = true;
            // False means no error, so SetPopupError writes an empty message.
            return false;
        }

        /// <summary>
        ///  エラーメッセージを設定
        /// </summary>
        private void SetPopupError()
        {
            string sError = string.Empty;

            //入力チェック
            if (GetError(out sError))
            {
                this.PopupContentError = sError;
            }
            else
            {
                this.PopupContentError = string.Empty;
            }
        }
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// コンテント読み込み時処理
        /// </summary>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // Without bound data nothing below runs: no focus change and no error check, so
            // CanOkButton keeps its current value.
            if (this.MyData == null) return;

            LibUI.SetFocusByHwnSource(this);

            // BeginInvoke only queues the focus change, so it runs after this handler has
            // finished, including the error check below.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
              {
                  this.chkShowItemName.Focus();
              }));

            //エラーチェック
            SetPopupError();
        }

        /// <summary>
        /// データコンテキスト変更時処理
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A context change to a value that is not NameDisplaySettings leaves the message and
            // OK flag as they were.
            if (this.MyData == null) return;

            //エラーチェック
            SetPopupError();
        }

        #region 入力項目のチェック（1回目）

        /// <summary>
        /// データのソースが更新された時の動作
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント発生時の引数</param>
        private void MyDataSourceUpdated(object sender, DataTransferEventArgs e)
        {
            //エラーチェック
            this.SetPopupError();
        }
        #endregion

        #endregion
    }
}
