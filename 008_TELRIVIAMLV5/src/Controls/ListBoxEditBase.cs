/*
 * WPF list box editor whose bound SelectedValue is the Tag of the selected ListBoxEditItem, and
 * which writes that value to its binding source explicitly and only when it differs. SelectedValue
 * and SelectedItem are kept in step both ways by the property-changed callback and the selection
 * override, and an ItemsSource change resyncs the selection. On a selection change, on Enter, or
 * on loss of focus, the control validates and calls UpdateSource. UpdateSource refreshes the
 * SourceValue snapshot through a lazily built OneTime copy of the SelectedValue binding, compares
 * it with CanUpdate, and raises Updating and Updated around the write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Controls
{
    public class ListBoxEditBase : ListBoxEdit, IExplicitBindingUpdate<object>, IValidationMessage
    {
        /* -------------------------------------------------- */

        public static readonly DependencyProperty SelectedValueProperty = 
            DependencyProperty.Register("SelectedValue",
                                        typeof(object),
                                        typeof(ListBoxEditBase),
                                        new FrameworkPropertyMetadata((object)null,
                                                                      new PropertyChangedCallback(SelectedValueChanged)));

        /// <summary>
        /// Holds the source value as last read through m_SourceValueBinding; it is compared with
        /// SelectedValue before every write.
        /// </summary>
        public static readonly DependencyProperty SourceValueProperty = 
            DependencyProperty.Register("SourceValue",
                                        typeof(object),
                                        typeof(ListBoxEditBase),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Created on first use from the SelectedValue binding, or supplied through
        /// SetSorceValueBinding, and reused afterwards. Later changes to the SelectedValue binding
        /// are therefore not picked up.
        /// </summary>
        private Binding m_SourceValueBinding;

        /* -------------------------------------------------- */
        // IExplicitBindingUpdate<T>
        /* -------------------------------------------------- */
        #region IExplicitBindingUpdate<T>の実装
        /* -------------------------------------------------- */

        // Event

        public event EventHandler Updating;
        /// <summary>
        /// Updating and Updated bracket the write in UpdateSource. They fire only when the value
        /// differs from the source and no validation error is present.
        /// </summary>
        public event EventHandler Updated;

        /* -------------------------------------------------- */
        // コンストラクタ
        /* -------------------------------------------------- */

        public ListBoxEditBase()
        {
            // With WaitForValidValue, pressing Enter on an invalid value neither reports it nor
            // restores the source value, and ShowMessageBox sends focus back to this editor.
            this.InvalidValueBehavior =
                DevExpress.Xpf.Editors.Validation.InvalidValueBehavior.WaitForValidValue;

            this.AllowItemHighlighting = true;

            /* -------------------------------------------------- */
            // イベントの追加
            /* -------------------------------------------------- */
            this.KeyDown += ListBoxEditBase_KeyDown;
            // LostFocus covers leaving the control and KeyDown covers confirming with Enter; both
            // validate and then push the value.
            this.LostFocus += ListBoxEditBaseLostFocus;
        }

        /* -------------------------------------------------- */
        /// <summary>
        /// PropertyValue
        /// </summary>
        public object SelectedValue
        {
            get { return this.GetValue(SelectedValueProperty); }
            set { this.SetValue(SelectedValueProperty, value); }
        }

        /* -------------------------------------------------- */
        /// <summary>
        /// SourceValue
        /// </summary>
        public object SourceValue
        {
            get { return this.GetValue(SourceValueProperty); }
            set { this.SetValue(SourceValueProperty, value); }
        }

        /* -------------------------------------------------- */
        /// <summary>
        /// ValidationError
        /// </summary>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool GetError(out string sError)
        {
            sError = string.Empty;

            if (this.HasValidationError == true)
            {
                // ErrorContent is turned into text with ToString, so a non-string error object
                // shows whatever its ToString returns.
                sError = this.ValidationError.ErrorContent.ToString();

                return true;
            }

            return false;
        }

        /* -------------------------------------------------- */
        public bool ShowMessageBox()
        {
            string sError;

            if (GetError(out sError) == true)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError, System.Windows.MessageBoxButton.OK);

                // Unless leaving the editor is allowed, focus returns to this control so the value
                // is corrected before moving on.
                if (this.InvalidValueBehavior != DevExpress.Xpf.Editors.Validation.InvalidValueBehavior.AllowLeaveEditor)
                {
                    this.Focus();
                }

                return true;
            }

            return false;
        }

        /* -------------------------------------------------- */
        public virtual void UpdateSource(bool IsShownValidationError = false,
                                         bool IsRestoreOnValidationError = false)
        {
            /* -------------------------------------------------- */
            // コントロールがバインドしているValueのBindingを取得
            /* -------------------------------------------------- */
            BindingExpression oTargetValueBinding = this.GetTargetValueBinding();

            // Without a binding on SelectedValue there is no source to compare with or write to,
            // so nothing happens.
            if (oTargetValueBinding == null)
            {
                return;
            }
            /* -------------------------------------------------- */
            // Valueの比較データのBindingを取得
            /* -------------------------------------------------- */
            BindingExpression oSourceValueBinding = this.GetSourceValueBinding(oTargetValueBinding);

            // The next step re-reads the source into SourceValue; because that binding is OneTime,
            // this explicit refresh is what makes the snapshot current before the comparison.
            if (oSourceValueBinding == null)
            {
                return;
            }
            /* -------------------------------------------------- */
            // SourceValueを更新
            /* -------------------------------------------------- */
            oSourceValueBinding.UpdateTarget();
            /* -------------------------------------------------- */
            // hasValidationError状態のチェック
            /* -------------------------------------------------- */
            if (this.HasValidationError == true)
            {
                // On a validation error nothing is written. Showing the message and restoring the
                // source value into SelectedValue are each opt-in, and Enter turns both on only
                // under AllowLeaveEditor.
                if (IsShownValidationError == true)
                {
                    this.ShowMessageBox();
                }

                /* -------------------------------------------------- */
                // 無効値を元に戻す
                /* -------------------------------------------------- */
                if (IsRestoreOnValidationError == true)
                {
                    this.UpdateTarget(oTargetValueBinding);
                }

                return;
            }
            // Example: SelectedValue 2 with source 2 returns here without raising events.
            // SelectedValue 3 with source 2, or null with source 2, goes on to the write.
            if (ExplicitBindingUpdate.CanUpdate<object>(this.SelectedValue,
                                                             this.SourceValue) == false)
            {
                return;
            }
            /* -------------------------------------------------- */
            // Updateの通知
            /* -------------------------------------------------- */
            NotifyUpdating();
            /* -------------------------------------------------- */
            // 値を更新
            /* -------------------------------------------------- */
            oTargetValueBinding.UpdateSource();
            /* -------------------------------------------------- */
            // Updateの通知
            /* -------------------------------------------------- */
            NotifyUpdated();
        }

        /* -------------------------------------------------- */

        /// <summary>
        /// PropertyValueの更新
        /// </summary>
        public void UpdateTarget()
        {
            /* -------------------------------------------------- */
            // コントロールがバインドしているValueのBindingを取得
            /* -------------------------------------------------- */
            BindingExpression oTargetValueBinding = this.GetTargetValueBinding();

            // The reverse direction: the snapshot is refreshed and the source value is pulled into
            // SelectedValue, with no comparison and no events.
            if (oTargetValueBinding == null)
            {
                return;
            }
            /* -------------------------------------------------- */
            // Valueの比較データのBindingを取得
            /* -------------------------------------------------- */
            BindingExpression oSourceValueBinding = this.GetSourceValueBinding(oTargetValueBinding);

            if (oSourceValueBinding == null)
            {
                return;
            }
            /* -------------------------------------------------- */
            // SourceValueを更新
            /* -------------------------------------------------- */
            oSourceValueBinding.UpdateTarget();
            /* -------------------------------------------------- */
            // 値を更新
            /* -------------------------------------------------- */
            this.UpdateTarget(oTargetValueBinding);
        }

        /* -------------------------------------------------- */
        /// <summary>
        /// SourceValueのBindingを設定
        /// </summary>
        public void SetSorceValueBinding(Binding oNewBinding)
        {
            // Attaching the binding at once means GetSourceValueBinding no longer derives one from
            // the SelectedValue binding.
            this.m_SourceValueBinding = oNewBinding;
            this.SetBinding(SourceValueProperty, this.m_SourceValueBinding);
        }
        #endregion
        /* -------------------------------------------------- */
        #region ExplicitBindingUpdateから
        /* -------------------------------------------------- */
        private void NotifyUpdating()
        {
            // Copying the delegate to a local first keeps the null check and the call on the same
            // handler list.
            var oEventDelegate = Updating;

            if (oEventDelegate != null)
            {
                oEventDelegate(this, new EventArgs());
            }
        }

        private void NotifyUpdated()
        {
            var oEventDelegate = Updated;

            if (oEventDelegate != null)
            {
                oEventDelegate(this, new EventArgs());
            }
        }
        /* -------------------------------------------------- */
        /// <summary>
        /// コントロールがバインドしているValueのBindingを取得
        /// </summary>
        /// <returns></returns>
        private BindingExpression GetTargetValueBinding()
        {
            // Null when SelectedValue has no binding, which makes UpdateSource and UpdateTarget
            // return early.
            return this.GetBindingExpression(SelectedValueProperty);
        }

        /* -------------------------------------------------- */
        #region PropertyValueの比較Valueのバインディング付　取得
        /// <summary>
        /// PropertyValueの比較DataのBindingを取得
        /// </summary>
        /// <param name="TargetValueBinding"></param>
        /// <returns></returns>
        private BindingExpression GetSourceValueBinding(BindingExpression TargetValueBinding)
        {
            // データ比較用のBindingを生成
            if (this.m_SourceValueBinding == null)
            {
                // SourceValueにバインディング
                this.m_SourceValueBinding
                        = ExplicitBindingUpdate.CreateSourceValueBinding(TargetValueBinding);
                // Attached only on the first call; later calls just return the existing expression
                // on SourceValue.
                this.SetBinding(SourceValueProperty, this.m_SourceValueBinding);
            }

            return this.GetBindingExpression(SourceValueProperty);
        }
        #endregion
        /* -------------------------------------------------- */
        private void UpdateTarget(BindingExpression TargetValueBinding)
        {
            TargetValueBinding.UpdateTarget();
        }

        /* -------------------------------------------------- */
        #endregion
        /* -------------------------------------------------- */
        #region override Function
        /* -------------------------------------------------- */
        protected override void OnSelectedItemChanged(object oldValue, object newValue)
        {
            base.OnSelectedItemChanged(oldValue, newValue);

            // Only a ListBoxEditItem supplies a Tag; any other selected object, or no selection,
            // sets SelectedValue to null. Setting it runs SelectedValueChanged, which finds this
            // item already selected when its Tag is unique and changes nothing further.
            if (newValue is ListBoxEditItem)
            {
                this.SelectedValue = ((ListBoxEditItem)newValue).Tag;
            }
            else
            {
                this.SelectedValue = null;
            }

            // Validation runs first so that HasValidationError reflects the new selection when
            // UpdateSource checks it.
            this.DoValidate();
            this.UpdateSource();
        }

        #region OnItemsSourceChanged

        protected override void OnItemsSourceChanged(object oldValue, object itemsSource)
        {
            base.OnItemsSourceChanged(oldValue, itemsSource);

            // The resync works only when ItemsSource is a List<ListBoxEditItem>; with any other
            // source, SelectedValue is not mapped to an item.
            if (this.ItemsSource is List<ListBoxEditItem>)
            {
                // Same matching as SelectedValueChanged, but against the current SelectedValue.
                // The first item whose Tag equals it becomes SelectedItem unless already selected,
                // and a null Tag matches a null value. If no item matches, the selection stays as
                // the base class left it.
                foreach (ListBoxEditItem oEditItem in itemsSource as IEnumerable)
                {
                    /* -------------------------------------------------- */
                    // TagにNullが入ってる扱い
                    /* -------------------------------------------------- */
                    if (oEditItem.Tag == null)
                    {
                        if (this.SelectedValue != null) 
                        {
                            continue;
                        }

                        if (oEditItem.Equals(this.SelectedItem) == true)
                        {
                            break;
                        }
                    }
                    /* -------------------------------------------------- */
                    // Tagに値が入ってる
                    /* -------------------------------------------------- */
                    else 
                    {
                        if (oEditItem.Tag.Equals(this.SelectedValue) == true)
                        {
                            if (oEditItem.Equals(this.SelectedItem) == true)
                            {
                                break;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // Viewのを更新
                    this.SelectedItem = oEditItem;

                    return;
                }
            }
        }

        /* -------------------------------------------------- */
        private static void SelectedValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every SelectedValue change, including one through its binding, and moves
            // SelectedItem to the first item whose Tag matches. Example: with Tags null, 1, 2, new
            // value 2 skips two items and selects the third. New value null selects the null-Tag
            // item, and new value 5 leaves the selection unchanged.
            ListBoxEditBase senders = (ListBoxEditBase)sender;

            if (senders.ItemsSource is List<ListBoxEditItem>)
            {
                foreach (ListBoxEditItem oEditItem in senders.ItemsSource)
                {
                    /* -------------------------------------------------- */
                    // TagにNullが入ってる扱い
                    /* -------------------------------------------------- */
                    if (oEditItem.Tag == null)
                    {
                        if (e.NewValue != null) 
                        {
                            continue;
                        }
                        else 
                        {
                            if (oEditItem.Equals(senders.SelectedItem) == true)
                            {
                                // The matching item is already selected, so setting SelectedItem
                                // again, which would rerun OnSelectedItemChanged, is skipped.
                                break;
                            }
                        }

                    }
                    /* -------------------------------------------------- */
                    // Tagに値が入ってる
                    /* -------------------------------------------------- */
                    else
                    {
                        if (oEditItem.Tag.Equals(e.NewValue) == true)
                        {
                            if (oEditItem.Equals(senders.SelectedItem) == true)
                            {
                                break;
                            }

                        }
                        else
                        {
                            continue;
                        }
                    }

                    // Viewのを更新
                    senders.SelectedItem = oEditItem;

                    return;
                }
            }
        }
        #endregion

        private void ListBoxEditBaseLostFocus(object sender, RoutedEventArgs e)
        {
            // The update runs only once the control itself no longer has keyboard focus.
            if (this.IsKeyboardFocused == false)
            {
                this.DoValidate();
                this.UpdateSource();
            }
        }

        /// <summary>
        /// Enterキーで入力が決定するとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxEditBase_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.DoValidate();
                // Both flags follow AllowLeaveEditor. With it, an invalid value is reported and
                // replaced by the source value. Under the WaitForValidValue set in the
                // constructor, neither happens and the invalid value stays in the editor.
                this.UpdateSource(this.InvalidValueBehavior == DevExpress.Xpf.Editors.Validation.InvalidValueBehavior.AllowLeaveEditor,
                                  this.InvalidValueBehavior == DevExpress.Xpf.Editors.Validation.InvalidValueBehavior.AllowLeaveEditor);
            }
        }

        #endregion
        /* -------------------------------------------------- */
    }
}
