/*
 * Extends the DevExpress SpinEdit so its bound value is committed at chosen moments: Enter, a
 * spin-button change and focus loss each run DoValidate and then UpdateSource. UpdateSource finds
 * the binding on Value, or on EditValue, and keeps a SourceValue property bound through a binding
 * derived from it, refreshed on every call. It writes only when there is no validation error and
 * ExplicitBindingUpdate.CanUpdate accepts the Value/SourceValue pair, raising Updating before the
 * write and Updated after it. On a validation error it can show the message and reload the value
 * from the source instead. The class also builds an input mask from MaxValue and DecimalPlaces,
 * and offers a filter that turns a source-update exception into a validation message, preferring
 * the inner exception's text.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// SpinEditをコントロール化
    /// </summary>
    /// <remarks>
    /// バインディング(UpdateSourceTrigger)を明示的かつ条件付で更新できるようにDPを拡張。
    /// Validate失敗時のメッセージ表示、戻し表示をリッチに拡張。
    /// 固定小数点書式を標準でサポート。
    /// </remarks>
    public class SpinEditBase : SpinEdit, IExplicitBindingUpdate<decimal>, IValidationMessage
    {
        /// <summary>
        /// SpinEditBaseのソースとなるバインド元のSourceValueの依存関係プロパティ。
        /// </summary>
        public static readonly DependencyProperty SourceValueProperty =
            DependencyProperty.Register("SourceValue", typeof(decimal), typeof(SpinEditBase),
                                        new PropertyMetadata(0m));

        /// <summary>
        /// Number of fractional digits appended to the auto mask when IsFloatValue is true.
        /// </summary>
        private int m_nDecimalPlaces;               // 小数部桁数
        /// <summary>
        /// Auto mask is on by default, so a mask is built as soon as MaxValue is set.
        /// </summary>
        private bool m_bIsAutoMask = true;          // 自動書式設定モード
        /// <summary>
        /// Created from the target binding on first use, or supplied by SetSorceValueBinding.
        /// </summary>
        private Binding m_SourceValueBinding;       // ソースとなるバインド設定(外部コントロールの可能性があるのでProperty制約に縛らないよう自身のインスタンスを保持)
        /// <summary>
        /// Set by a spin-button press and consumed by the next EditValueChanged, which commits that
        /// change.
        /// </summary>
        private bool m_bIsSpined;                    // スピンフラグ
        /// <summary>
        /// True only while the LostFocus handler is calling UpdateSource.
        /// </summary>
        private bool m_bIsLostFocusUpdateSource;       // フォーカスを失った時のUpdateSourceの更新イベント

        /// <summary>
        /// ソースを明示で更新した直後に発生するイベント。
        /// </summary>
        public event EventHandler Updating;

        /// <summary>
        /// ソースを明示で更新した後に発生するイベント。
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// 値のバインディングでソース更新時の例外を検証エラーにするフィルタ（例外のメッセージをエラー内容にする）。
        /// </summary>
        public static readonly UpdateSourceExceptionFilterCallback ValueValidationExceptionFilter =
            (oBindExpression, oException) => (oException.InnerException ?? oException).Message;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public SpinEditBase()
            : base()
        {
            // Invalid input keeps the user in the editor; with this setting, Enter neither shows
            // nor restores on an error.
            InvalidValueBehavior = InvalidValueBehavior.WaitForValidValue;
            AllowRoundOutOfRangeValue = true;
            this.KeyDown += new KeyEventHandler(SpinEditBase_KeyDown);
            Spin += new SpinEventHandler(SpinEditBase_Spin);
            EditValueChanged += new EditValueChangedEventHandler(SpinEditBase_EditValueChanged);
            LostFocus += new RoutedEventHandler(SpinEditBase_LostFocus);
        }

        #region プロパティ
        /// <summary>
        /// 書式自動設定モードを設定、取得します。
        /// </summary>
        public bool IsAutoMask
        {
            get { return m_bIsAutoMask; }
            set
            {
                m_bIsAutoMask = value;
                // Turning it on rebuilds the mask from the current MaxValue; turning it off leaves
                // the existing Mask as it was.
                this.SetAutoMask(this.MaxValue);
            }
        }

        /// <summary>
        /// フォーカスを失った際にソースを自動更新するフラグを取得します
        /// </summary>
        public bool IsLostFocusUpdateSource
        {
            get { return m_bIsLostFocusUpdateSource; }
        }

        /// <summary>
        /// 小数部表示での桁数を設定取得します。
        /// 0の場合は整数値されます。
        /// </summary>
        /// <remarks>
        /// 例えば2桁を設定すると、123.45678表示が123.45になります。
        /// ただし、99.999が100にarrowUpなどで増減値でRoundする分は問題ありません。
        /// 単純に数値として丸められた値が123.46表示となります（丸めのためソースはブレない）。
        /// ※当関数でIsFloatValueは設定しておりません。そのため、手動でIsFloatValueをTrueにする必要が
        /// ございます（小数部を表示するため）
        /// </remarks>
        public int DecimalPlaces
        {
            get { return m_nDecimalPlaces; }
            set
            {
                m_nDecimalPlaces = value;
                // Rebuilds the mask from the current MaxValue. For example, DecimalPlaces 2 with
                // IsFloatValue true and MaxValue 99 gives "#0.##".
                this.SetAutoMask(this.MaxValue);
            }
        }

        /// <summary>
        /// Valueの依存関係のないプロパティ。明示的に更新することを目的としておりますので
        /// こちらの依存値は更新イベントのタイミング以外に意味をもちません。
        /// 更新イベント時は常にValueプロパティの入力内容が格納されることをお約束します。
        /// </summary>
        public decimal SourceValue
        {
            // Defaults to 0, and is refreshed from the source at the start of each UpdateSource
            // and UpdateTarget.
            get { return (decimal)GetValue(SourceValueProperty); }
            set { SetValue(SourceValueProperty, value); }
        }
        #endregion

        #region IExplicitBindingUpdate<decimal>メンバ
        /// <summary>
        /// 依存関係プロパティ(Value)のバインディングで明示的に更新する場合、
        /// この関数を使用することで事前、事後にイベントが発生します。
        /// </summary>
        /// <param name="IsShownValidationError">更新前にValidationの結果、エラーが発生していた場合メッセージを表示する指定。</param>
        /// <param name="IsRestoreOnValidationError">更新前にValidationの結果、エラーが発生していた場合内容を戻す指定。</param>
        /// <remarks>
        /// ValidationRuleオブジェクトで、対象プロパティのバインディングで設定されていることが前提となります。
        /// </remarks>
        public virtual void UpdateSource(bool IsShownValidationError = false, bool IsRestoreOnValidationError = false)
        {
            // Valueプロパティのバインディング内容を取得(実質設定済出会っても取得可能)
            BindingExpression oTargetValueBinding = GetTargetValueBinding();
            // With no binding on Value or EditValue there is nothing to push, so the call does
            // nothing and raises neither event.
            if (oTargetValueBinding == null) { return; }

            // Valueプロパティのソースなるバインド内容を取得
            BindingExpression oSourceValueBinding = GetSourceValueBinding(oTargetValueBinding);
            // Nothing happens either if no SourceValue binding expression can be obtained.
            if (oSourceValueBinding == null) { return; }

            // ソースを互換(Validate設定されていればしていれば、SourceValueプロパティもエラー判定となる)
            oSourceValueBinding.UpdateTarget();

            // バリデーションエラー有無判定
            if (HasValidationError)
            {
                // エラー発生時のメッセージ表示オプションが設定されていれば表示
                if (IsShownValidationError)
                {
                    // Message and restore are independent, so either, both or neither can happen;
                    // the source is never written on an error.
                    this.ShowMessageBox();
                }

                // エラー時にValueプロパティを戻すオプションが設定されていれば戻す
                if (IsRestoreOnValidationError)
                {
                    // Value/SourceValue更新。EditCoreも更新する。
                    UpdateTarget(oTargetValueBinding);
                }
            }
            else
            {
                // 更新判定が非可なら処理無しリターン(更新判定はコントロールで判定するものではなく外部で判定される)
                if (!ExplicitBindingUpdate.CanUpdate(Value, SourceValue)) { return; }

                // 明示更新
                NotifyUpdating();           // 更新前イベントを処理
                // Updating and Updated fire only around an actual write; when CanUpdate refuses,
                // the method returns without either event.
                oTargetValueBinding.UpdateSource();
                NotifyUpdated();            // 更新後イベントを処理
            }
        }

        /// <summary>
        /// これまでの入力内容をEditValueプロパティとValueプロパティに設定。
        /// </summary>
        public virtual void UpdateTarget()
        {
            // Valueプロパティのバインディング内容を取得(ここまで実施してnullならバインド内容無)
            BindingExpression oTargetValueBinding = GetTargetValueBinding();
            // Reloads Value from the source and discards unsaved input, whether or not there is a
            // validation error.
            if (oTargetValueBinding == null) { return; }

            // Valueプロパティのソースなるバインド内容を取得
            BindingExpression oSourceValueBinding = GetSourceValueBinding(oTargetValueBinding);
            if (oSourceValueBinding == null) { return; }

            // ソースを互換(Validate設定されていればしていれば、SourceValueプロパティもエラー判定となる)
            oSourceValueBinding.UpdateTarget();

            // ターゲット更新(Value/SourceValue更新。EditCoreも更新する)
            UpdateTarget(oTargetValueBinding);
        }

        /// <summary>
        /// ソースを定義するバインド情報を設定します。
        /// </summary>
        /// <param name="oNewBinding"></param>
        public void SetSorceValueBinding(Binding oNewBinding)
        {
            // バインド情報を保持
            m_SourceValueBinding = oNewBinding;

            // ソースバインド設定
            BindingOperations.SetBinding(this, SourceValueProperty, m_SourceValueBinding);
        }
        #endregion

        #region IValidationメンバ
        /// <summary>
        /// エラー内容を取得します。
        /// </summary>
        /// <param name="sError">エラー内容</param>
        /// <returns>trueの場合エラーあり</returns>
        public bool GetError(out string sError)
        {
            sError = String.Empty;
            // The error text is the ErrorContent of the current ValidationError, such as the
            // message produced by ValueValidationExceptionFilter.
            if (this.HasValidationError == true)
            {
                sError = this.ValidationError.ErrorContent.ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// エラー内容を表示します。
        /// </summary>
        /// <returns>trueの場合エラーあり</returns>
        public bool ShowMessageBox()
        {
            string errMsg;
            if (this.GetError(out errMsg) == true)
            {
                MessageBoxBase.ShowWarnningLevelMessage(errMsg);

                // エラー後、再フォーカスを認めるかの判定
                if (this.InvalidValueBehavior != InvalidValueBehavior.AllowLeaveEditor)
                {
                    // Focus returns to the editor after the message unless the editor lets the
                    // user leave on invalid input.
                    this.Focus();
                }
                return true;
            }
            return false;
        }
        #endregion

        #region プロテクト関数
        /// <summary>
        /// 更新前イベントを発生
        /// </summary>
        protected void NotifyUpdating()
        {
            // The delegate is copied first so the null check and the call use the same subscriber
            // list.
            EventHandler oUpdating = this.Updating;

            // 更新完了イベントが設定されていれば発生
            if (oUpdating != null)
            {
                oUpdating(this, new EventArgs());
            }
        }

        protected void NotifyUpdated()
        {
            // Same pattern as NotifyUpdating, raised after the write.
            EventHandler oUpdated = this.Updated;

            // 更新完了イベントが設定されていれば発生
            if (oUpdated != null)
            {
                oUpdated(this, new EventArgs());
            }
        }

        protected override EditStrategyBase CreateEditStrategy()
        {
            return new CustomSpinEditStrategy(this);
        }
        #endregion

        #region プライベートメンバ関数
        /// <summary>
        /// Value依存関係プロパティのバインディングを取得します。
        /// Valueがバインドされていない場合はEditValueのバインディングを取得します。
        /// </summary>
        /// <returns></returns>
        private BindingExpression GetTargetValueBinding()
        {
            // A binding on Value takes precedence; the EditValue binding is used only when Value
            // has none.
            return GetBindingExpression(ValueProperty) ?? GetBindingExpression(EditValueProperty);
        }

        /// <summary>
        /// ソースとなるSourceValueプロパティのバインディングを取得します。
        /// SourceValueプロパティのバインディングが設定されていない場合は当関数内で自動生成します。
        /// </summary>
        /// <param name="TargetValueBinding"></param>
        /// <returns></returns>
        private BindingExpression GetSourceValueBinding(BindingExpression TargetValueBinding)
        {
            // SourceValueプロパティのバインド未設定の場合は、Valueから取得して生成
            if (m_SourceValueBinding == null)
            {
                // The first call derives the SourceValue binding from the target binding and
                // attaches it; later calls reuse it, so a target binding replaced afterwards is
                // not picked up.
                m_SourceValueBinding = ExplicitBindingUpdate.CreateSourceValueBinding(TargetValueBinding);

                // SourceValueプロパティにソースとなるバインディング情報を設定する
                BindingOperations.SetBinding(this, SourceValueProperty, m_SourceValueBinding);
            }

            return GetBindingExpression(SourceValueProperty);
        }

        /// <summary>
        /// 最大値から書式を設定する。
        /// </summary>
        /// <param name="nMaxValue">この値から書式を決定する</param>
        private void SetAutoMask(decimal? nMaxValue)
        {
            // With auto mask off, Mask is left untouched.
            if (this.IsAutoMask == true)
            {
                if (nMaxValue == null)
                {
                    // No maximum means no mask.
                    this.Mask = null;
                    return;
                }

                // 0を先行編集できる(#で画面表示で省かれていようが入力したことにより表示も保たれる)
                // でもValueで数値として評価されるため、数値としては正確だけど、
                // 画面場では左にゼロがある数値を見るのが嫌ならM5等、別画面だと先行書式が設定されているため、
                // 本スピンコントロールも明示的に書式を定義したほうが無難かもしれない。
                StringBuilder sbMask = new StringBuilder();

                // 最大値から書式先頭を決定(8なら0で十分だけど、9なら[#][0])
                if (Math.Floor(nMaxValue.Value).ToString().Length > 0)
                {
                    // Example: MaxValue 250 with DecimalPlaces 4 and IsFloatValue true floors to
                    // "250", which is 3 characters, giving "##", then "0", then ".####", so the
                    // mask is "##0.####". A negative maximum counts its minus sign, so -5 yields
                    // "#0".
                    sbMask.Append(new string('#', Math.Floor(nMaxValue.Value).ToString().Length - 1));
                }

                // 整数部
                sbMask.Append(new string('0', 1));

                // 小数部
                if (DecimalPlaces > 0 && IsFloatValue)
                {
                    sbMask.Append(".");
                    sbMask.Append(new string('#', DecimalPlaces));
                }

                // 差異判定
                if (Mask == null)
                {
                    // マスクが生成されていれば設定
                    if (!string.IsNullOrEmpty(sbMask.ToString()))
                    {
                        Mask = sbMask.ToString();
                    }
                }
                else
                {
                    // マスクが生成対象無しの場合は初期化
                    if (string.IsNullOrEmpty(sbMask.ToString()))
                    {
                        Mask = null;
                    }
                    else
                    {
                        // Mask is assigned only when the text differs, so recomputing an unchanged
                        // mask does not reassign it.
                        if (!Mask.Equals(sbMask.ToString()))
                        {
                            Mask = sbMask.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Value依存関係プロパティ。ソースとなるバインディング情報で明示的に更新することを目的
        /// </summary>
        /// <param name="TargetValueBinding">Valueプロパティのバインディング</param>
        private void UpdateTarget(BindingExpression TargetValueBinding)
        {
            // ソースを元にターゲットに転写
            TargetValueBinding.UpdateTarget();

            // TextBoxになっている場合は確実に更新しないと移動による文字取得でValueとのズレが生じる可能性がある為
            if (EditCore is TextBox)
            {
                ((TextBox)EditCore).Text = this.Text;
            }
            else if (EditCore is TextBlock)
            {
                ((TextBlock)EditCore).Text = this.Text;
            }

            // EditValueを更新
            this.EditValue = Value;
        }
        #endregion

        #region 仮想関数
        protected override void OnMaxValueChanged(decimal? value)
        {
            base.OnMaxValueChanged(value);
            // Keeps the mask in step with every MaxValue change, including those made by
            // CoordinateSpinEdit.
            SetAutoMask(value);
        }
        #endregion

        #region イベントハンドラ
        private void SpinEditBase_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter validates and commits. Showing the message and restoring on error are
            // requested only when InvalidValueBehavior is AllowLeaveEditor, so under
            // WaitForValidValue an invalid entry simply stays in the editor.
            if (e.Key == Key.Return) // Enter
            {
                this.DoValidate();
                UpdateSource((InvalidValueBehavior == InvalidValueBehavior.AllowLeaveEditor) ? true : false,
                             (InvalidValueBehavior == InvalidValueBehavior.AllowLeaveEditor) ? true : false);
            }
        }

        private void SpinEditBase_Spin(object sender, SpinEventArgs e)
        {
            // Spin changes are marked here and committed in EditValueChanged once the new value is
            // applied; typed edits never set the flag and wait for Enter or focus loss.
            m_bIsSpined = true;
        }

        private void SpinEditBase_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (m_bIsSpined)
            {
                m_bIsSpined = false;
                this.DoValidate();
                // Commits without message or restore.
                UpdateSource(false, false);
            }
        }

        void SpinEditBase_LostFocus(object sender, RoutedEventArgs e)
        {
            // TOPされて意図しないコントロールにフォーカスされた場合は自動で入力反映は行わない
            if (!IsKeyboardFocused)
            {
                // Runs only when keyboard focus is no longer on this element. The flag is raised
                // around UpdateSource so an override can tell a focus-loss commit apart.
                this.DoValidate();
                m_bIsLostFocusUpdateSource = true;
                UpdateSource(false, false);
                m_bIsLostFocusUpdateSource = false;
            }
        }
        #endregion
    }
}
