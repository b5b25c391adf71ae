/*
 * Extends the combo box so that a bindable SelectedValue follows the Tag of the selected
 * ComboBoxEditItem, and commits through SelectedValue when the list is not text editable.
 * Selecting an item writes its Tag into SelectedValue. Setting SelectedValue, or supplying a new
 * List<ComboBoxEditItem>, selects the first item whose Tag matches. UpdateSource and UpdateTarget
 * repeat the base explicit-commit flow with this class's own binding lookup, sharing the inherited
 * m_SourceValueBinding and SourceValue. After a commit, and each time the popup opens, stale
 * IsSelected flags on items are cleared.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpf.Editors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Automation.Peers;
using System.Collections;

namespace TELRIVIA.MLV5.Controls
{
    public class ComboBoxEditEx : CustomComboBox
    {
        /***********************public メソッド***********************/
        public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register( "SelectedValue", typeof( object), typeof( ComboBoxEditEx), new FrameworkPropertyMetadata( null, new PropertyChangedCallback( SelectedValue_Changed ) ) );
        /// <summary>
        /// Holds the Tag of the selected item, or null when nothing or a non-ComboBoxEditItem is
        /// selected; every change runs SelectedValue_Changed.
        /// </summary>
        public object SelectedValue
        {
            get { return GetValue( SelectedValueProperty ); }
            set { SetValue( SelectedValueProperty, value ); }
        }

        /// <summary>
        /// ソースの値を更新する
        /// </summary>
        /// <param name="IsShownValidationError">独自に検証エラーメッセージを表示する</param>
        /// <param name="IsRestoreOnValidationError">検証エラー時にターゲットの値を復帰させる</param>
        public override void UpdateSource( bool IsShownValidationError = false,bool IsRestoreOnValidationError = false)
        {
            // When text is editable the bound value is EditValue; otherwise it is SelectedValue,
            // so the binding looked up here depends on IsTextEditable. A list bound by EditValue
            // alone updates as CustomComboBox does.
            BindingExpression oTargetValueBinding = GetTargetValueBinding();
            // Without a target binding the base commit runs instead, which works from the
            // EditValue binding.
            if ( oTargetValueBinding == null ) { base.UpdateSource( IsShownValidationError, IsRestoreOnValidationError ); return; }

            BindingExpression oSourceValueBinding = GetSourceValueBinding( oTargetValueBinding );
            // Returns without committing when no source binding exists; otherwise SourceValue is
            // refreshed next, so the comparison below uses the source's current value.
            if ( oSourceValueBinding == null ) { return; }

            // セレクトの値を更新
            oSourceValueBinding.UpdateTarget();
            
            // While the control holds a validation error the source is never written; the two
            // flags only choose whether to warn and whether to put the source value back on
            // screen.
            if ( HasValidationError)
            {
                // 検証エラー時はメッセージを表示する
                if ( IsShownValidationError == true )
                {
                    ShowMessageBox();
                }

                // 検証エラー時はターゲットの値を復帰させる
                if ( IsRestoreOnValidationError == true )
                {
                    UpdateTarget( oTargetValueBinding );
                }

                return;
            }

            // ソースの値を更新
            if ( ! ExplicitBindingUpdate.CanUpdate( IsTextEditable == true ? EditValue : SelectedValue, SourceValue ) ) { return; }
            // Updating is raised just before the write and Updated just after it; a skipped commit
            // raises neither.
            NotifyUpdating();
            oTargetValueBinding.UpdateSource();
            NotifyUpdated();
            // After the write, items whose Tag no longer equals SelectedValue lose their
            // IsSelected flag.
            UpdateComboBoxEditItem();
        }
        public override void UpdateTarget()
        {
            BindingExpression oTargetValueBinding = GetTargetValueBinding();
            // As in UpdateSource, an unbound value property hands the work to the base class.
            if ( oTargetValueBinding == null ) { base.UpdateTarget(); return; }
            BindingExpression oSourceValueBinding = GetSourceValueBinding( oTargetValueBinding );
            if ( oSourceValueBinding == null ) { return; }

            // ソースの値を更新
            // SelectedValueからSelectedItemに設定されるまで
            oSourceValueBinding.UpdateTarget();

            // ターゲットの値を更新
            UpdateTarget( oTargetValueBinding );
        }
        /// <summary>
        /// Only clears IsSelected and never sets it; nothing happens when ItemsSource or
        /// SelectedValue is null, and entries that are not ComboBoxEditItem are skipped. Example:
        /// SelectedValue 2 with items tagged 1, 2 and 3 leaves items 1 and 3 unselected, and item 2
        /// keeps whatever flag it had.
        /// </summary>
        private void UpdateComboBoxEditItem()
        {
            if(this.ItemsSource == null)
            {
                return;
            }

            foreach( object oEach in this.ItemsSource as IEnumerable)
            {
                ComboBoxEditItem oComboBoxEditItem = oEach as ComboBoxEditItem;
                if (oComboBoxEditItem != null)
                {
                    if (SelectedValue != null)
                    {
                        if( ! SelectedValue.Equals( oComboBoxEditItem.Tag ) )
                        {
                            if(oComboBoxEditItem.IsSelected == true)
                            {
                                oComboBoxEditItem.IsSelected = false;
                            }
                        }
                    }
                }
            }
            
        }
        
        /***********************private メソッド***********************/
        private static void SelectedValue_Changed(DependencyObject sender,DependencyPropertyChangedEventArgs e)
        {
            // Matching runs only when ItemsSource is a List<ComboBoxEditItem>; any other source,
            // or a value that no item carries, leaves SelectedItem unchanged.
            ComboBoxEditEx oControl = ( ComboBoxEditEx ) sender;
            if ( oControl.ItemsSource is List<ComboBoxEditItem>)
            {
                foreach ( ComboBoxEditItem oComboBoxEditItem in oControl.ItemsSource as IEnumerable )
                {
                    // The first item whose Tag equals the new value wins, and a null value matches
                    // the first item with a null Tag; the loop stops there. Example: Tags 1, 2, 2
                    // with new value 2 select the second item.
                    if ( oComboBoxEditItem.Tag != null )
                    {
                        if ( oComboBoxEditItem.Tag.Equals( e.NewValue ) )
                        {
                            // SelectedItem is assigned only when a different item is selected;
                            // OnSelectedItemChanged then writes that item's Tag back into
                            // SelectedValue.
                            if ( !oComboBoxEditItem.Equals( oControl.SelectedItem ) )
                            {
                                oControl.SelectedItem = oComboBoxEditItem;
                            }
                            break;
                        }
                    }
                    else
                    {
                        if ( e.NewValue == null )
                        {
                            if ( !oComboBoxEditItem.Equals( oControl.SelectedItem ) )
                            {
                                oControl.SelectedItem = oComboBoxEditItem;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /***********************override メソッド***********************/
        private BindingExpression GetTargetValueBinding()
        {
            // Returns null when the chosen property has no binding, which sends callers to the
            // base class.
            if ( IsTextEditable == true )
            {
                return GetBindingExpression( BaseEdit.EditValueProperty );
            }
            else
            {
                return GetBindingExpression( SelectedValueProperty );
            }
        }
        private BindingExpression GetSourceValueBinding(BindingExpression TargetValueBinding)
        {
            // The source binding is built once, from the first target binding passed in, unless
            // SetSorceValueBinding already supplied one. It is reused afterwards, whatever binding
            // later calls pass.
            if (m_SourceValueBinding == null)
            {
                m_SourceValueBinding = ExplicitBindingUpdate.CreateSourceValueBinding(TargetValueBinding);
                this.SetBinding(SourceValueProperty, m_SourceValueBinding);
            }
            return GetBindingExpression(SourceValueProperty);
        }
        private void UpdateTarget(BindingExpression TargetValueBinding)
        {
            // 編集値の更新
            TargetValueBinding.UpdateTarget();
            
            // Copying Text into the inner TextBox or TextBlock makes the shown text follow the
            // value just read from the source; other editor cores are left as they are.
            if (EditCore is TextBox)
            {
                ( ( TextBox ) EditCore).Text = this.Text;
            }
            else if ( EditCore is TextBlock)
            {
                ( ( TextBlock ) EditCore).Text = this.Text;
            }
        }
        protected override void OnSelectedItemChanged( object oldValue, object newValue )
        {
            base.OnSelectedItemChanged( oldValue, newValue );
            // A selected object that is not a ComboBoxEditItem, or no selection at all, sets
            // SelectedValue to null.
            if ( newValue is ComboBoxEditItem )
            {
                SelectedValue = ( ( ComboBoxEditItem ) newValue ).Tag;
            }
            else
            {
                SelectedValue = null;
            }
        }
        protected override void OnItemsSourceChanged( object oldValue, object itemsSource )
        {
            base.OnItemsSourceChanged( oldValue, itemsSource );
            // Re-applies the current SelectedValue to a newly supplied list, so a value set before
            // the items arrived still selects its item; matching follows the same rules as
            // SelectedValue_Changed.
            if ( ItemsSource is List<ComboBoxEditItem>)
            {
                foreach ( ComboBoxEditItem oComboBoxEditItem in ItemsSource as IEnumerable )
                {
                    if ( oComboBoxEditItem.Tag != null )
                    {
                        if ( oComboBoxEditItem.Tag.Equals( SelectedValue ) )
                        {
                            if ( !oComboBoxEditItem.Equals( SelectedItem ) )
                            {
                                SelectedItem = oComboBoxEditItem;
                            }
                            break;
                        }
                    }
                    else
                    {
                        if ( SelectedValue == null )
                        {
                            if ( !oComboBoxEditItem.Equals( SelectedItem ) )
                            {
                                SelectedItem = oComboBoxEditItem;
                            }
                            break;
                        }
                    }
                }
            }
        }
        protected override void OnPopupOpened()
        {
            base.OnPopupOpened();
            // Opening the popup clears IsSelected on items that no longer match SelectedValue.
            UpdateComboBoxEditItem();
        }
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Supplies the control's own automation peer type in place of the base one.
            return new ComboBoxEditAutomationPeerEx( this );
        }

    }
}
