/*
 * A WPF popup editor for cross-check settings: a chkIsEnabled control, two numeric editors for
 * conversion position and character count, and a combo box for the comparison variable, all
 * working on a CrossCheckSettings DataContext. While the setting is disabled, each editor's
 * Validate handler accepts any value; otherwise it checks the value. The editors'
 * HasValidationError flags feed NotifyHasValidationError, whose change callback calls
 * SetPopupError, as do the Loaded, DataContextChanged and SourceUpdated handlers. SetPopupError
 * asks the editors for their first error, publishes it as PopupContentError and sets CanOkButton.
 * The comparison list is built from Manager.Variable each time the control loads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using DevExpress.Xpf.Editors;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetCrossCheck.xaml の相互作用ロジック
    /// </summary>
    public partial class SetCrossCheck : LingualUserControl, IPopupContent
    {
        #region Const

        /// <summary>
        /// Resource keys for the item names used in number-validation messages and for the
        /// missing-comparison-variable error, resolved through GetString.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                #region ItemName

                public struct ItemName
                {
                    public const string ConvertPos = "ItemName.ConvertPos";
                    public const string ConvertChar = "ItemName.ConvertChar";
                }

                #endregion

                #region ErrorText

                public struct ErrorText
                {
                    public const string NotSelectedCompareVariable = "ErrorText.NotSelectedCompareVariable";
                }

                #endregion
            }
        }

        #endregion

        #region DependencyProperty

        /// <summary>
        /// 設定用変数定義種別
        /// </summary>
        public static readonly DependencyProperty SetVariableTypeProperty =
            DependencyProperty.Register( "SetVariableType",
                                         typeof( EnumSetVariableType ),
                                         typeof( SetCrossCheck ),
                                         new PropertyMetadata( default( EnumSetVariableType ) ) );
        /// <summary>
        /// 設定中の変数番号
        /// </summary>
        public static readonly DependencyProperty EditVariableNumberProperty =
            DependencyProperty.Register( "EditVariableNumber",
                                         typeof( VariableNumber ),
                                         typeof( SetCrossCheck ),
                                         new PropertyMetadata( null ) );
        /// <summary>
        /// 比較用変数リスト
        /// </summary>
        public static readonly DependencyProperty CompareVariableItemsProperty =
            DependencyProperty.Register( "CompareVariableItems",
                                         typeof( List<ComboBoxEditItem> ),
                                         typeof( SetCrossCheck ),
                                         new PropertyMetadata( null ) );

        /// <summary>
        /// ユーザコントロールの入力内容の有効性変化時の通知
        /// </summary>
        public static readonly DependencyProperty NotifyHasValidationErrorProperty =
            DependencyProperty.Register( "NotifyHasValidationError",
                                         typeof( bool ), 
                                         typeof( SetCrossCheck ),
                                         new FrameworkPropertyMetadata( false, NotifyHasValidationError_Changed ) );
        /// <summary>
        /// ポップアップ通知用エラーメッセージ
        /// </summary>
        public static readonly DependencyProperty PopupContentErrorProperty =
            DependencyProperty.Register( "PopupContentError", typeof( string ), typeof( SetCrossCheck ), new PropertyMetadata( string.Empty ) );

        /// <summary>
        /// OKボタンを有効にするかの情報
        /// </summary>
        public static readonly DependencyProperty CanOkButtonProperty =
            DependencyProperty.Register( "CanOkButton", typeof( bool ), typeof( SetCrossCheck ), new PropertyMetadata( false ) );

        /// <summary>
        /// 設定用変数定義種別
        /// </summary>
        public EnumSetVariableType SetVariableType
        {
            get
            { 
                // Together with EditVariableNumber, this is passed to
                // Manager.Variable.GetCrossCheckCompareVariable when the control loads; changing
                // either one afterwards does not rebuild CompareVariableItems.
                return ( EnumSetVariableType )GetValue( SetVariableTypeProperty );
            }

            set
            {
                SetValue( SetVariableTypeProperty, value );
            }
        }

        /// <summary>
        /// 設定中の変数番号
        /// </summary>
        public VariableNumber EditVariableNumber
        {
            get
            {
                return ( VariableNumber )GetValue( EditVariableNumberProperty );
            }
            set
            {
                SetValue( EditVariableNumberProperty, value );
            }
        }

        /// <summary>
        /// 比較用変数リスト
        /// </summary>
        public List<ComboBoxEditItem> CompareVariableItems
        {
            get
            {
                return (List<ComboBoxEditItem>)GetValue( CompareVariableItemsProperty );
            }
            // The setter is private: only UserControlLoaded replaces the list, and it supplies an
            // empty list if building it fails.
            private set
            {
                SetValue( CompareVariableItemsProperty, value );
            }
        }

        /// <summary>
        /// ユーザコントロールの入力内容の有効性変化時の通知
        /// </summary>
        public bool NotifyHasValidationError
        {
            get
            {
                return ( bool )GetValue( NotifyHasValidationErrorProperty );
            }
            set
            {
                // Normally driven by the multi binding set up in the constructor; assigning a
                // local value directly would replace that one-way binding.
                SetValue( NotifyHasValidationErrorProperty, value );
            }
        }

        /// <summary>
        /// 表示用エラーメッセージ
        /// </summary>
        public string PopupContentError
        {
            get
            {
                return ( string )GetValue( PopupContentErrorProperty );
            }
            set
            {
                // Holds the message of the first failing editor, or an empty string when all
                // editors are valid; SetPopupError is the only place that sets it.
                SetValue( PopupContentErrorProperty, value );
            }
        }

        /// <summary>
        /// OKボタンを有効にするかの情報
        /// </summary>
        public bool CanOkButton
        {
            get
            {
                // Recomputed on each GetError call: false when any editor reports an error, true
                // otherwise.
                return ( bool )GetValue( CanOkButtonProperty );
            }
            set
            {
                SetValue( CanOkButtonProperty, value );
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 紐付けられたオブジェクトを取得する
        /// </summary>
        private CrossCheckSettings MyData
        {
            // Null when DataContext is not a CrossCheckSettings; the Loaded and DataContextChanged
            // handlers return early in that case.
            get { return DataContext as CrossCheckSettings; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetCrossCheck()
            :
            base()
        {
            InitializeComponent();

            // One multi binding routes the three child editors' HasValidationError into
            // NotifyHasValidationError (true while any of them has an error), whose change
            // callback refreshes the popup error text and CanOkButton; this relies on the named
            // elements existing, so it must stay after InitializeComponent.
            var oBinding = new MultiBinding()
                           {
                               Converter = new TELRIVIA.MLV5.Common.Converters.MultiBooleanToInverseBoolean(),
                               ConverterParameter = "False;False;False",
                               Mode = BindingMode.OneWay
                           };

            // ElementName is read from each control's Name property instead of a literal string,
            // so renaming an element in XAML keeps these bindings pointing at it.
            oBinding.Bindings.Add(
                        new Binding( "HasValidationError" )
                        {
                            ElementName = spnConvertPos.Name,
                            Mode = BindingMode.OneWay
                        } );

            oBinding.Bindings.Add(
                        new Binding( "HasValidationError" )
                        {
                            ElementName = spnConvertChar.Name,
                            Mode = BindingMode.OneWay
                        } );

            oBinding.Bindings.Add(
                        new Binding( "HasValidationError" )
                        {
                            ElementName = cmbCompareVariable.Name,
                            Mode = BindingMode.OneWay
                        } );

            // The change callback fires only when the combined flag changes value, so moving from
            // one editor's error to another's while the flag stays set does not reach
            // SetPopupError through this path.
            SetBinding( NotifyHasValidationErrorProperty, oBinding );
        }

        #endregion

        #region リスナー
        
        /// <summary>
        /// ユーザコントロールの入力内容の有効性が変化した時の呼び出し処理
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント引数</param>
        private static void NotifyHasValidationError_Changed( DependencyObject sender, DependencyPropertyChangedEventArgs e )
        {
            // The callback is static, so the sender is the control whose property changed; the
            // pattern match recovers that instance to refresh.
            if( sender is SetCrossCheck control )
            {
                control.SetPopupError();
            }
        }

        #endregion

        #region Mehod

        /// <summary>
        /// 入力内容にエラーがあるかの判定
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>[true : エラー][false : 正常]</returns>
        private bool GetError( out string sError )
        {
            // The editors are asked in a fixed order (position, character count, comparison
            // variable), and the first one reporting an error wins, so only one message shows at a
            // time.
            sError = string.Empty;

            if( spnConvertPos.GetError( out sError ) )
            {
                CanOkButton = false;
                return true;
            }

            if( spnConvertChar.GetError( out sError ) )
            {
                CanOkButton = false;
                return true;
            }

            if( cmbCompareVariable.GetError( out sError ) )
            {
                CanOkButton = false;
                return true;
            }

            // Reaching here means none of the three editors reports an error; sError then holds
            // whatever the last GetError call returned, which SetPopupError ignores.
            CanOkButton = true;
            return false;
        }

        /// <summary>
        /// 比較用変数リストを取得
        /// </summary>
        /// <returns>比較用変数リスト</returns>
        private List<ComboBoxEditItem> GetCompareVariableItems()
        {
            var ret = new List<ComboBoxEditItem>();

            try
            {
                // Each entry's Tag stores the value returned by item.Number.Clone(), and its
                // Content shows item.Name.
                foreach( var item in Manager.Variable.GetCrossCheckCompareVariable( SetVariableType, EditVariableNumber ) )
                {
                    ret.Add( new ComboBoxEditItem()
                             {
                                 Tag = item.Number.Clone(),
                                 Content = item.Name
                             } );
                }
            }
            catch( Exception ex )
            {
                // Partial results are dropped, so a failure yields an empty list rather than a
                // half-filled one; the exception goes to HandleException with false.
                ret.Clear();
                HandleException( ex, false );
            }

            return ret;
        }

        /// <summary>
        /// 表示用エラーメッセージを設定する
        /// </summary>
        public void SetPopupError()
        {
            // Called from the validation-change callback and from the load, data-context and
            // source-update handlers, so PopupContentError and CanOkButton stay in step with the
            // editors.
            if( GetError( out string sError ) )
            {
                PopupContentError = sError;
                return;
            }

            PopupContentError = string.Empty;
        }

        #endregion

        #region イベント

        /// <summary>
        /// ユーザコントロール読込み処理
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント引数</param>
        private void UserControlLoaded( object sender, RoutedEventArgs e )
        {
            try
            {
                // Without a CrossCheckSettings DataContext, nothing is set up: the comparison list
                // is not built, and no focus or error refresh happens.
                if( MyData == null )
                {
                    return;
                }

                LibUI.SetFocusByHwnSource( this );

                // Focus is queued on the dispatcher rather than set directly, so it runs after the
                // current Loaded handling has finished.
                Application.Current.Dispatcher.BeginInvoke( System.Windows.Threading.DispatcherPriority.Normal,
                                                            new Action( () => {
                                                                this.chkIsEnabled.Focus();
                                                            } ) );

                // Rebuilt on every Loaded event, using the SetVariableType and EditVariableNumber
                // values current at that moment.
                CompareVariableItems = GetCompareVariableItems();

                // Sets the initial popup message and OK button state for the newly loaded data.
                SetPopupError();
            }
            catch( Exception ex )
            {
                HandleException( ex, false );
            }
        }

        /// <summary>
        /// ユーザコントロールデータ内容変更時処理
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント引数</param>
        private void UserControlDataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            try
            {
                if( MyData == null )
                {
                    return;
                }

                // A new settings object can carry different values, so the message and OK state
                // are recomputed for it.
                SetPopupError();
            }
            catch( Exception ex )
            {
                HandleException( ex, false );
            }
        }

        /// <summary>
        /// 比較ＮＧを停止するかのチェックチェンジ処理
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント引数</param>
        private void chkIsEnabled_Checked( object sender, RoutedEventArgs e )
        {
            // Re-runs validation on all three editors, because their rules depend on
            // MyData.IsEnabled: when it is false, every value is accepted.
            spnConvertPos.DoValidate();
            spnConvertChar.DoValidate();
            cmbCompareVariable.DoValidate();
        }

        /// <summary>
        /// 変換開始位置の入力チェック
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント引数</param>
        private void spnConvertPos_Validate( object sender, ValidationEventArgs e )
        {
            // nMin and nMax are passed to LibUI.ValidateNumber along with the editor's own
            // MinValue and MaxValue; any result other than OK marks the value invalid with the
            // message produced there.
            const int nMin = 1;
            const int nMax = 2;
            // Before the control is loaded, no validity is set here, so the editor keeps its
            // current state.
            if( IsLoaded )
            {
                try
                {
                    // With the cross check disabled, the position is accepted whatever its value.
                    if( MyData.IsEnabled )
                    {
                        if( LibUI.ValidateNumber( e.Value,
                                                  nMin,
                                                  nMax,
                                                  spnConvertPos.MinValue,
                                                  spnConvertPos.MaxValue,
                                                  GetString( Const.ResourceKeys.ItemName.ConvertPos ),
                                                  out string sError ) != EnumValidateResult.OK )
                        {
                            e.IsValid = false;
                            e.SetError( sError );
                            return;
                        }
                    }

                    e.IsValid = true;
                }
                catch( Exception ex )
                {
                    // The exception is reported through HandleException and also shown as the
                    // editor's error message, so a failure here leaves the value marked invalid.
                    HandleException( ex, false );
                    e.IsValid = false;
                    e.SetError( ex.Message );
                }
            }
        }

        /// <summary>
        /// 変換文字数の入力チェック
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント引数</param>
        private void spnConvertChar_Validate( object sender, ValidationEventArgs e )
        {
            const int nMin = 1;
            if( IsLoaded )
            {
                try
                {
                    // Same rule as the position editor: the value is checked only while the cross
                    // check is enabled, and the message uses the ConvertChar item name.
                    if( MyData.IsEnabled )
                    {
                        if( LibUI.ValidateNumber( e.Value,
                                                  nMin,
                                                  nMin,
                                                  spnConvertChar.MinValue,
                                                  spnConvertChar.MaxValue,
                                                  GetString( Const.ResourceKeys.ItemName.ConvertChar ),
                                                  out string sError ) != EnumValidateResult.OK )
                        {
                            e.IsValid = false;
                            e.SetError( sError );
                            return;
                        }
                    }

                    e.IsValid = true;
                }
                catch( Exception ex )
                {
                    HandleException( ex, false );
                    e.IsValid = false;
                    e.SetError( ex.Message );
                }
            }
        }


        /// <summary>
        /// 比較変数の入力チェック
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント引数</param>
        private void cmbCompareVariable_Validate( object sender, ValidationEventArgs e )
        {
            if( IsLoaded )
            {
                try
                {
                    if( MyData.IsEnabled )
                    {
                        // A null value, or one whose text form is empty, counts as no comparison
                        // variable selected.
                        if( e.Value == null ||
                            ( string.IsNullOrEmpty( e.Value.ToString() ) ) )
                        {
                            e.IsValid = false;
                            e.SetError( GetString( Const.ResourceKeys.ErrorText.NotSelectedCompareVariable ) );
                            return;
                        }
                    }

                    // Also reached when the cross check is disabled, so an empty selection is then
                    // accepted.
                    e.IsValid = true;
                }
                catch( Exception ex )
                {
                    HandleException( ex, false );
                    e.IsValid = false;
                    e.SetError( ex.Message );
                }
            }
        }

        /// <summary>
        /// データ内容更新完了時のイベント
        /// </summary>
        /// <param name="sender">イベント発行元</param>
        /// <param name="e">イベント引数</param>
        private void MyData_SourceUpdated( object sender, DataTransferEventArgs e )
        {
            // Runs when a bound value has been written back to its source, so the popup message
            // and OK state follow the edited data.
            SetPopupError();
        }
        #endregion
    }
}
