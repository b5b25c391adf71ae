/*
 * Edits the date display settings of a DateSettings object taken from DataContext, while the
 * format itself is edited in a separate SetDateFormat dialog. When the DataContext changes, and
 * again before the dialog opens, a missing DateTimeFormatSettings is replaced by a new one, so
 * later reads need no null check. The dialog works on a clone, and its result replaces the stored
 * settings only on OK. Outside code calls ShowMessageBox to check the format, warn about the first
 * problem found and move focus to the format button; on load the target-date list is filled unless
 * the application is MLSort.
 */
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.Dialog;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.EditDisplayPanels
{
    /// <summary>
    /// 日付の詳細設定
    /// </summary>
    public partial class SetDate : LingualUserControl
    {
        #region 定数

        /// <summary>
        /// リソースキー
        /// </summary>
        private struct ResourceKeys
        {
            /// <summary>
            /// メッセージボックスのリソースキー
            /// </summary>
            public struct MessageBoxText
            {
                /// <summary>
                /// 「書式が１文字も未設定です。書式を設定してください。」
                /// </summary>
                public const string W_FormatEmptyError = "MessageBoxText.W_FormatEmptyError";

                /// <summary>
                /// 「書式が２文字以上設定されています。」
                /// </summary>
                public const string W_FormatCountError = "MessageBoxText.W_FormatCountError";

                /// <summary>
                /// 「書式を認識できませんでした。」
                /// </summary>
                public const string W_FormatInvalidError = "MessageBoxText.W_FormatInvalidError";
            }
        }

        #endregion

        #region 依存関係プロパティ

        /// <summary>
        /// IsDateTimeVariableプロパティの依存関係プロパティです。
        /// </summary>
        public static readonly DependencyProperty IsDateTimeVariableProperty
           = DependencyProperty.Register(nameof(IsDateTimeVariable), typeof(bool), typeof(SetDate), new PropertyMetadata(false));

        /// <summary>
        /// DateTimeVariableFormatプロパティの依存関係プロパティです。
        /// </summary>
        public static readonly DependencyProperty DateTimeVariableFormatProperty
            = DependencyProperty.Register(nameof(DateTimeVariableFormat), typeof(DateTimeFormatSettings), typeof(SetDate), new PropertyMetadata(null));

        /// <summary>
        /// TargetDateItemsプロパティの依存関係プロパティです。
        /// </summary>
        public static readonly DependencyProperty TargetDateItemsProperty
           = DependencyProperty.Register(nameof(TargetDateItems), typeof(System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetDate), new PropertyMetadata(null));

        #endregion

        #region プロパティ

        /// <summary>
        /// 日時可変書式か
        /// </summary>
        public bool IsDateTimeVariable
        {
            // Outside code can only set this; it is read here or through the dependency property,
            // which defaults to false.
            private get => (bool)GetValue(IsDateTimeVariableProperty);
            set => SetValue(IsDateTimeVariableProperty, value);
        }

        /// <summary>
        /// 日時可変入力の際の日時書式
        /// </summary>
        public DateTimeFormatSettings DateTimeVariableFormat
        {
            // Same pattern as IsDateTimeVariable: settable from outside, readable only inside,
            // default null.
            private get => GetValue(DateTimeVariableFormatProperty) as DateTimeFormatSettings;
            set => SetValue(DateTimeVariableFormatProperty, value);
        }

        /// <summary>
        /// 日時項目リスト
        /// </summary>
        public System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem> TargetDateItems
        {
            // Readable from outside but set only by UserControlLoaded; it stays null before load,
            // and also when running as MLSort.
            get => GetValue(TargetDateItemsProperty) as System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem>;
            private set => SetValue(TargetDateItemsProperty, value);
        }

        #endregion

        #region private変数

        /// <summary>
        /// Null whenever DataContext is not a DateSettings; each event handler checks this first
        /// and returns early.
        /// </summary>
        private DateSettings MyData => DataContext as DateSettings;

        #endregion

        #region public関数

        /// <summary>
        /// メッセージボックスを表示します。
        /// </summary>
        /// <returns></returns>
        public bool ShowMessageBox()
        {
            //書式が設定されていないとき
            if ( string.IsNullOrEmpty( this.MyData.DateTimeFormatSettings.Format ) )
            {
                // 書式が１文字も未設定です。書式を設定してください。
                MessageBoxBase.ShowWarnningLevelMessage( this.GetString( ResourceKeys.MessageBoxText.W_FormatEmptyError ) , MessageBoxButton.OK );
                // 書式へ
                this.betFormat.Focus();
                // True means a warning was shown and focus moved to the format button; the checks
                // run in order and stop at the first failure, so at most one message appears per
                // call.
                return true;
            }
            //書式が２文字以上設定されているとき
            if ( this.MyData.DateTimeFormatSettings.FormCount == 0 )
            {
                // 書式が２文字以上設定されています。
                MessageBoxBase.ShowWarnningLevelMessage( this.GetString( ResourceKeys.MessageBoxText.W_FormatCountError ) , MessageBoxButton.OK );
                // 書式へ
                this.betFormat.Focus();
                // A FormCount of zero is reported with the count message; the empty-text case has
                // already returned above.
                return true;
            }
            //書式が不正であるとき
            if ( this.MyData.DateTimeFormatSettings.IsValid == false )
            {
                // 書式を認識できませんでした。
                MessageBoxBase.ShowWarnningLevelMessage( this.GetString( ResourceKeys.MessageBoxText.W_FormatInvalidError ) , MessageBoxButton.OK );
                // 書式へ
                this.betFormat.Focus();
                // IsValid is only consulted once the text is known to be non-empty and FormCount
                // non-zero.
                return true;
            }
            //書式が入力できない形式であるとき
            if ( this.MyData.DateTimeFormatSettings.CanInput == false )
            {
                // 書式を認識できませんでした。
                MessageBoxBase.ShowWarnningLevelMessage( this.GetString( ResourceKeys.MessageBoxText.W_FormatInvalidError ) , MessageBoxButton.OK );
                // 書式へ
                this.betFormat.Focus();
                // CanInput false uses the same unrecognised-format message as IsValid false, so
                // the user sees no difference between the two.
                return true;
            }

            // Reached only when all four checks pass.
            return false;
        }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetDate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ロード時イベントハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlLoaded( object sender , RoutedEventArgs e )
        {
            // Returns without building the list when DataContext is not a DateSettings, so
            // TargetDateItems keeps whatever it held before.
            if ( MyData == null )
            {
                return;
            }

            // MLSortでは時間を使うことが無い
            if ( Manager.App.ApplicationType != EnumApplicationType.MLSort )
            {
                // 日時項目リスト
                this.TargetDateItems =
                   DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum( typeof( EnumTargetDate ) );
            }

        }

        /// <summary>
        /// DataContext変更時イベントハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlDataContextChanged( object sender , DependencyPropertyChangedEventArgs e )
        {
            if ( MyData == null )
            {
                return;
            }

            // Makes sure a settings object exists so ShowMessageBox and the format button can read
            // its members; an existing object is kept as it is.
            if ( MyData.DateTimeFormatSettings == null )
            {
                MyData.DateTimeFormatSettings = new DateTimeFormatSettings();
            }
        }

        /// <summary>
        /// 日時書式のクリック時イベントハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void betFormat_Click( object sender , RoutedEventArgs e )
        {
            if ( MyData == null )
            {
                return;
            }

            // Same guard as on DataContext change, so the Clone call below always has an object to
            // copy.
            if ( MyData.DateTimeFormatSettings == null )
            {
                MyData.DateTimeFormatSettings = new DateTimeFormatSettings();
            }

            // 書式設定ダイアログ
            var dialog = new SetDateFormat()
            {
                DataContext = MyData.DateTimeFormatSettings.Clone()
            };
            // Owner ties the dialog to the window hosting this control, so it is shown over that
            // window.
            dialog.Owner = Window.GetWindow( this );

            //OK押下時
            if ( dialog.ShowDialog() == EnumResult.OK )
            {
                // The dialog edited a clone, so cancelling leaves the stored settings untouched;
                // on OK the clone replaces them, and if the dialog's DataContext is no longer a
                // DateTimeFormatSettings the as-cast stores null.
                MyData.DateTimeFormatSettings = ( dialog.DataContext as DateTimeFormatSettings );
            }

            return;
        }

    }
}
