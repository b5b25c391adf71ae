/*
 * Edits the lower and upper date offset checks of a DateRangeSettings taken from DataContext, and
 * each offset is changed in its own popup editor. Opening a popup puts a clone of the stored
 * offset into it, and OK writes the popup's object back only when the popup reports no error. An
 * error on OK reopens the same popup, and the shared IsPopupDataInvalid flag tells the opening
 * handler to keep the rejected input instead of reloading it. Outside code calls ShowMessageBox to
 * check that the lower offset does not lie after the upper one.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.InputCheckPanels
{
    /// <summary>
    /// 日付範囲設定
    /// </summary>
    public partial class SetDateRange : LingualUserControl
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
                /// 「下限日時オフセットと上限日時オフセットの関係が不正です。」
                /// </summary>
                public const string W_OverUpperDateOffset = "MessageBoxText.W_OverUpperDateOffset";
            }
        }

        #endregion

        #region 依存関係プロパティ

        /// <summary>
        /// TargetDateItemsプロパティの依存関係プロパティです。
        /// </summary>
        public static readonly DependencyProperty TargetDateItemsProperty
           = DependencyProperty.Register(nameof(TargetDateItems), typeof(System.Collections.Generic.List<ComboBoxEditItem>), typeof(SetDateRange), new PropertyMetadata(null));

        #endregion

        #region プロパティ

        /// <summary>
        /// 日時項目リスト
        /// </summary>
        public System.Collections.Generic.List<ComboBoxEditItem> TargetDateItems
        {
            // Set only by UserControlLoaded from EnumTargetDateRange; null until the control has
            // loaded with a DateRangeSettings.
            get => GetValue(TargetDateItemsProperty) as System.Collections.Generic.List<ComboBoxEditItem>;
            private set => SetValue(TargetDateItemsProperty, value);
        }

        #endregion

        #region private変数

        /// <summary>
        /// Set by an OK handler when its popup reports an error, and cleared by the next popup
        /// opening or a successful OK; one flag serves both popups.
        /// </summary>
        private bool m_bIsPopupDataInvalid = false;
        /// <summary>
        /// Null whenever DataContext is not a DateRangeSettings; each event handler returns early
        /// in that case.
        /// </summary>
        private DateRangeSettings MyData => DataContext as DateRangeSettings;
        private bool IsPopupDataInvalid
        {
            get => this.m_bIsPopupDataInvalid;
            set
            {
                if (value != this.m_bIsPopupDataInvalid)
                {
                    this.m_bIsPopupDataInvalid = value;
                }
            }
        }

        #endregion

        #region public関数

        /// <summary>
        /// メッセージボックスを表示します。
        /// </summary>
        /// <returns></returns>
        public bool ShowMessageBox()
        {
            ///< 「チェックする」が ON の場合、値の相対関係が不正な場合
            if ( this.MyData.IsLower &&
                 this.MyData.IsUpper &&
                 this.MyData.LowerDateOffset.CompareTo( this.MyData.UpperDateOffset ) ==
                    EnumDateTimeCompareResult.Future )
            {
                // 下限日時オフセットと上限日時オフセットの関係が不正です。
                MessageBoxBase.ShowWarnningLevelMessage( this.GetString( ResourceKeys.MessageBoxText.W_OverUpperDateOffset ) , MessageBoxButton.OK );

                // 下限日時オフセットへ
                this.popLowerDateOffset.Focus();
                // 下限日時オフセット設定ダイアログを開く
                this.popLowerDateOffset.ShowPopup();

                // The check applies only when both limits are switched on, and CompareTo returning
                // Future for lower against upper means the order is wrong; the lower popup is then
                // focused and reopened for editing.
                return true;
            }

            // No warning: either a limit is off or the two offsets are in an accepted order.
            return false;
        }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetDateRange()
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
            // Returns without filling the list if DataContext is not a DateRangeSettings;
            // otherwise the list is built for every application type, unlike SetDate.
            if ( MyData == null )
            {
                return;
            }

            // 日時項目リスト
            this.TargetDateItems =
               DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum( typeof( EnumTargetDateRange ) );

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

            // Both offsets are created if missing, so the popups' Clone calls and the CompareTo in
            // ShowMessageBox have objects to work on.
            if ( MyData.LowerDateOffset == null )
            {
                MyData.LowerDateOffset = new DateOffsetSettings();
            }

            if ( MyData.UpperDateOffset == null )
            {
                MyData.UpperDateOffset = new DateOffsetSettings();
            }
        }

        /// <summary>
        /// オフセット(下限)のポップアップオープン時イベントハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popLowerDateOffsetPopupOpening( object sender , OpenPopupEventArgs e )
        {
            if ( MyData == null )
            {
                return;
            }

            // Worked case: OK with an error sets the flag and reopens the popup, so when this
            // handler runs it skips the clone and the rejected input stays on screen; clearing the
            // flag below lets the next normal opening reload from MyData.
            if ( this.IsPopupDataInvalid == false )
            {
                // A clone, so edits made in the popup are discarded unless OK writes them back.
                this.popLowerDateOffset.PopupContentData =
                    this.MyData.LowerDateOffset.Clone();
            }

            this.IsPopupDataInvalid = false;
        }

        /// <summary>
        /// オフセット(下限)のOKボタン押下時イベントハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popLowerDateOffsetOnOK( object sender , EventArgs e )
        {
            if ( MyData == null )
            {
                return;
            }

            // A non-empty PopupContentError means the popup's input is rejected: the message is
            // shown, the flag is set, the popup is reopened, and MyData is left unchanged.
            if ( string.IsNullOrEmpty( this.popLowerDateOffset.PopupContentError ) == false )
            {
                MessageBoxBase.ShowWarnningLevelMessage( this.popLowerDateOffset.PopupContentError , MessageBoxButton.OK );
                this.IsPopupDataInvalid = true;
                this.popLowerDateOffset.ShowPopup();
                return;
            }

            // Only a DateOffsetSettings is stored; any other content leaves the current offset in
            // place, and the popup still closes.
            if ( popLowerDateOffset.PopupContentData is DateOffsetSettings settings )
            {
                this.MyData.LowerDateOffset = settings;
            }

            this.IsPopupDataInvalid = false;
            this.popLowerDateOffset.ClosePopup();
        }


        /// <summary>
        /// オフセット(上限)のポップアップオープン時イベントハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popUpperDateOffsetPopupOpening( object sender , OpenPopupEventArgs e )
        {
            if ( MyData == null )
            {
                return;
            }

            // Same flag handling as the lower popup, using the same shared flag.
            if ( this.IsPopupDataInvalid == false )
            {
                this.popUpperDateOffset.PopupContentData =
                     this.MyData.UpperDateOffset.Clone();
            }

            this.IsPopupDataInvalid = false;
        }

        /// <summary>
        /// オフセット(上限)のOKボタン押下時イベントハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void popUpperDateOffsetOnOK( object sender , EventArgs e )
        {
            if ( MyData == null )
            {
                return;
            }

            // Same error path as for the lower offset: warn, set the flag, reopen, leave MyData
            // unchanged.
            if ( string.IsNullOrEmpty( this.popUpperDateOffset.PopupContentError ) == false )
            {
                MessageBoxBase.ShowWarnningLevelMessage( this.popUpperDateOffset.PopupContentError , MessageBoxButton.OK );
                this.IsPopupDataInvalid = true;
                this.popUpperDateOffset.ShowPopup();
                return;
            }

            // Same rule as for the lower offset: only a DateOffsetSettings replaces
            // UpperDateOffset.
            if ( popUpperDateOffset.PopupContentData is DateOffsetSettings settings )
            {
                this.MyData.UpperDateOffset = settings;
            }

            this.IsPopupDataInvalid = false;
            this.popUpperDateOffset.ClosePopup();
        }
    }
}
