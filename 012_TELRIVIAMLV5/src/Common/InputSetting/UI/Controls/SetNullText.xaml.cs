/*
 * Backs a popup control bound to an InputGuideSettings object, with the same error-message and
 * OK-enabled dependency properties for the host. The m_bInitialLoad field records that the load
 * handler has run once, and only that first load is skipped when no data is bound. The load
 * handler and the data source update handler both call SetPopupError, which takes GetError's
 * result and writes its message into PopupContentError. GetError makes no real checks: it enables
 * OK when data is present, and without data it reports an error with an empty message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using static TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.CommonDetail;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
    /// <summary>印刷データ設定値ポップアップコンテント</summary>
    public partial class SetNullText : LingualUserControl, IPopupContent
    {
        /// <summary>初回読み込み済みかどうか</summary>
        private bool m_bInitialLoad = false;


        #region 依存関係プロパティ

        /// <summary>エラーメッセージ依存関係プロパティ</summary>
        public static readonly DependencyProperty PopupContentErrorProperty =
            DependencyProperty.Register("PopupContentError", typeof(string), typeof(SetNullText), new PropertyMetadata(string.Empty));

        /// <summary>OKボタン有効化の依存関係プロパティ</summary>
        public static readonly DependencyProperty CanOkButtonProperty =
            DependencyProperty.Register("CanOkButton", typeof(bool), typeof(SetNullText), new PropertyMetadata(false));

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
        private InputGuideSettings MyData
        {
            get { return DataContext as InputGuideSettings; }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 初期化付きコンストラクタ
        /// </summary>
        public SetNullText()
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

            //データがNullの場合はエラーチェックを行わない
            if (MyData == null) return true;

            // Nothing in this class sets the flag back to false, so once it is enabled here it
            // stays enabled for this instance.
            CanOkButton = true;

            // 正常
            return false;
        }
  
        /// <summary>
        ///  エラーメッセージを設定
        /// </summary>
        private void SetPopupError()
        {
            string sError;

            // エラーチェック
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
            try
            {
                // データが存在しない場合は処理を行わない
                if (m_bInitialLoad == false && MyData == null)
                {
                    return;
                }

                LibUI.SetFocusByHwnSource(this);

                // Queued rather than run now, so chkVisible receives focus after SetPopupError
                // below has run.
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        this.chkVisible.Focus();
                    }));
                // エラーチェック
                SetPopupError();
            }
            finally
            {
                m_bInitialLoad = true;
            }
        }

        /// <summary>
        /// データコンテキスト変更時処理
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.m_bInitialLoad == false)
            {
                if (MyData == null)
                    return;
            }
            else
            {
                return;
            }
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
