/*
 * Dialog that lets the user show or hide the five Value and five Range columns of a check table.
 * The constructor copies the given ColumnSelection into a private view model that serves as
 * DataContext, and GetData builds a new ColumnSelection from that view model. The V and H keys and
 * the two routed commands set the flags of the selected, enabled list items. The view model's
 * change notifications go to a handler that, once the window has loaded, keeps each Range column
 * hidden whenever its Value column is hidden. OK closes with a true result only if at least one
 * Value column is visible; Cancel closes with false.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using TELRIVIA.MLV5.Common.CheckTable.Data;
using DevExpress.Xpf.Editors;
using ColumnSelection = TELRIVIA.MLV5.Common.CheckTable.Data.ColumnSelection;


namespace TELRIVIA.MLV5.MLDesign.CheckTable.UI.Dialog
{
    /// <summary>
    /// 列の表示設定ウィンドウ
    /// </summary>
    public partial class SetColumnVisibility : ThemedWindowBase
    {
        /// <summary>
        /// 列の表示・非表示を行うコマンド
        /// </summary>
        public static RoutedCommand SetVisibleCommand = new RoutedCommand();

        /// <summary>
        /// 列の表示・非表示を行うコマンド
        /// </summary>
        public static RoutedCommand SetHiddenCommand = new RoutedCommand();

        /// <summary>
        /// OKボタンが押されたときの処理
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();

        /// <summary>
        /// Cancelボタンが押されたときの処理
        /// </summary>
        public static RoutedCommand CancelCommand = new RoutedCommand();

        #region リソースキー定数宣言
        /// <summary>
        /// リソースキー定数アクセス用クラス
        /// </summary>
        private class Const
        {
            #region 公開定数の構造体宣言

            /// <summary>
            /// Keys passed to GetString to look up localized text, grouped by where the text is
            /// used.
            /// </summary>
            public struct ResourceKeys
            {
                public struct Window
                {
                    /// <summary>
                    /// 「Window.Title」
                    /// </summary>
                    public const string Title = "Window.Title";
                }

                public struct MessageBoxText
                {
                    /// <summary>
                    /// 「MessageBoxText.W_NotSelectedValue」
                    /// </summary>
                    public const string W_NotSelectedValue = "MessageBoxText.W_NotSelectedValue";
                }
            }

                #endregion
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetColumnVisibility(ColumnSelection Data)
        {
            // コンポーネントの初期化
            InitializeComponent();

            // setting IsInitialLoaded = false; for
            // window size will be updated
            // CommandBindings CanExecute Method will be executed
            IsInitialLoaded = false;


            // ウィンドウタイトルの設定
            this.Title = GetString(Const.ResourceKeys.Window.Title);

            // 表示設定の初期化
            ColumnVisibilitySettings = new ViewModel(Data);
            // Bindings in the window resolve against the view model, so checkbox edits write
            // straight into its IsVisible flags.
            this.DataContext = ColumnVisibilitySettings;

            // チェックが変化したらリストの表示も更新
            ColumnVisibilitySettings.PropertyChanged += new PropertyChangedEventHandler(ColumnVisibilitySettings_PropertyChanged);
        }

        /// <summary>
        /// Window Loading完了後はtrue
        /// </summary>
        private bool IsInitialLoaded { get; set; }

        /// <summary>
        /// 列編集対象のデータ
        /// </summary>
        private ViewModel ColumnVisibilitySettings { get; set; }

        #region publicメソッド
        /// <summary>
        /// コントローラーデータ取得処理
        /// </summary>
        /// <returns></returns>
        public ColumnSelection GetData()
        {
            // Guard only; the constructor always sets the view model, so this returns a
            // default-constructed selection only if it was cleared.
            if (ColumnVisibilitySettings == null)
            {
                return new ColumnSelection();
            }

            // GetValue builds a fresh ColumnSelection from the ten flags, so the object given to
            // the constructor is never written back.
            return ColumnVisibilitySettings.GetValue();
        }

        #endregion


        /// <summary>
        /// 選択項目リストボックスの選択状態を返す
        /// </summary>
        /// <returns>true:なにか選択されている false:選択されていない</returns>
        private bool IsSelectedColumnItems()
        {
            // Serves as CanExecute for both the visible and the hidden command, so they are
            // enabled only while an enabled item is selected.
            List<ListBoxEditItem> listSelectedItem = GetSelectedColumnItems();

            if (listSelectedItem == null || listSelectedItem.Count < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ListBoxEditItem項目のあるリストから、選択されているListBoxEditItem項目のリストを取得する。
        /// </summary>
        /// <returns>選択されているListBoxEditItem項目のリスト</returns>
        private List<ListBoxEditItem> GetSelectedColumnItems()
        {
            // An empty list, never null, is returned when there is no view model or the list box
            // has no items.
            List<ListBoxEditItem> selectedListBoxEditItems = new List<ListBoxEditItem>();

            if (ColumnVisibilitySettings == null)
            {
                return selectedListBoxEditItems;
            }

            if (lstColumnVisibility.Items == null)
            {
                return selectedListBoxEditItems;
            }

            // An item counts only if it is a ListBoxEditItem that is both selected and enabled; a
            // selected but disabled item is skipped.
            foreach (object itemObject in lstColumnVisibility.Items)
            {
                ListBoxEditItem listBoxEditItem = itemObject as ListBoxEditItem;

                if (listBoxEditItem != null
                    && listBoxEditItem.IsSelected == true
                    && listBoxEditItem.IsEnabled == true)
                {
                    selectedListBoxEditItems.Add(listBoxEditItem);
                }
            }

            return selectedListBoxEditItems;
        }

        /// <summary>
        /// 選択された列の表示・非表示を変更
        /// </summary>
        /// <param name="bIsVisible">表示・非表示フラグ true:表示する false:表示しない</param>
        private void ChangeColumnVisibility(bool bIsVisible)
        {
            // Each selected item is matched by reference to one of the ten named list items, and
            // the matching flag is set. Items that match none of them change nothing.
            List<ListBoxEditItem> selectedListBoxEditItems = GetSelectedColumnItems();

            if (selectedListBoxEditItems == null || selectedListBoxEditItems.Count < 1)
            {
                return;
            }

            foreach (ListBoxEditItem selectedListBoxEditItem in selectedListBoxEditItems)
            {
                if (selectedListBoxEditItem != null
                    && selectedListBoxEditItem.IsSelected == true 
                    && selectedListBoxEditItem.IsEnabled == true)
                {
                    // Each setter raises PropertyChanged, and the coupling handler then runs. For
                    // example, hiding Value1 while Range1 is visible also hides Range1, and
                    // showing Range2 also shows Value2.
                    if (selectedListBoxEditItem == this.lstItemValue1)
                    {
                        ColumnVisibilitySettings.IsVisibleValue1 = bIsVisible;
                    }
                    else if (selectedListBoxEditItem == this.lstItemRange1)
                    {
                        ColumnVisibilitySettings.IsVisibleRange1 = bIsVisible;
                    }
                    else if (selectedListBoxEditItem == this.lstItemValue2)
                    {
                        ColumnVisibilitySettings.IsVisibleValue2 = bIsVisible;
                    }
                    else if (selectedListBoxEditItem == this.lstItemRange2)
                    {
                        ColumnVisibilitySettings.IsVisibleRange2 = bIsVisible;
                    }
                    else if (selectedListBoxEditItem == this.lstItemValue3)
                    {
                        ColumnVisibilitySettings.IsVisibleValue3 = bIsVisible;
                    }
                    else if (selectedListBoxEditItem == this.lstItemRange3)
                    {
                        ColumnVisibilitySettings.IsVisibleRange3 = bIsVisible;
                    }
                    else if (selectedListBoxEditItem == this.lstItemValue4)
                    {
                        ColumnVisibilitySettings.IsVisibleValue4 = bIsVisible;
                    }
                    else if (selectedListBoxEditItem == this.lstItemRange4)
                    {
                        ColumnVisibilitySettings.IsVisibleRange4 = bIsVisible;
                    }
                    else if (selectedListBoxEditItem == this.lstItemValue5)
                    {
                        ColumnVisibilitySettings.IsVisibleValue5 = bIsVisible;
                    }
                    else if (selectedListBoxEditItem == this.lstItemRange5)
                    {
                        ColumnVisibilitySettings.IsVisibleRange5 = bIsVisible;
                    }
                }
            }
        }

        /// <summary>
        /// 設定の妥当性を検証するためのメソッド
        /// </summary>
        /// <returns>true:OK false:NG</returns>
        private bool DoValidate()
        {
            // 一つでもチェックされているかチェック
            if (ColumnVisibilitySettings.IsVisibleValue1)
            {
                // Only the five Value flags count, and the first visible one passes. Range flags
                // are not looked at, so at least one Value column must stay visible for OK to
                // succeed.
                return true;
            }
            if (ColumnVisibilitySettings.IsVisibleValue2)
            {
                return true;
            }
            if (ColumnVisibilitySettings.IsVisibleValue3)
            {
                return true;
            }
            if (ColumnVisibilitySettings.IsVisibleValue4)
            {
                return true;
            }
            if (ColumnVisibilitySettings.IsVisibleValue5)
            {
                return true;
            }

            // チェックされている項目がなければ該当エラーメッセージを表示してNG
            MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectedValue), MessageBoxButton.OK, null, "#AppName#");

            // The warning has already been shown; returning false keeps the dialog open with the
            // user's edits intact.
            return false;
        }

        #region イベントリスナ

        /// <summary>
        /// Loaded時のイベント処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once. The flag makes the minimum-size capture run only on
            // the first load.
            if (IsInitialLoaded == true) return;

            // retain the initial value(xaml Width/Height) for Window.MinWidth/Height
            if (!double.IsNaN(this.ActualHeight))
            {
                // The first laid-out size becomes the minimum, so the user can enlarge the window
                // but not shrink it below its design size.
                this.MinHeight = this.ActualHeight;
            }
            if (!double.IsNaN(this.ActualWidth))
            {
                this.MinWidth = this.ActualWidth;
            }

            // From here on, ColumnVisibilitySettings_PropertyChanged applies the Value/Range
            // coupling, and the command bindings are no longer in their initial state.
            IsInitialLoaded = true;
        }

        /// <summary>
        /// Key Down時リスト部分に指定したキーが押されたことを感知する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstColumnVisibility_KeyDown(object sender, KeyEventArgs e)
        {
            // V キー押下時
            if (e.Key == Key.V)
            {
                // The command is raised with the list box as target, so it goes through the same
                // Executed and CanExecute handlers as other callers of SetVisibleCommand.
                SetVisibleCommand.Execute(null, lstColumnVisibility);
                // Marking the key handled stops the V keystroke from reaching other handlers, such
                // as the list's own text search.
                e.Handled = true;
                return;
            }

            // H キー押下時
            if (e.Key == Key.H)
            {
                // Same path as the V key, but the selected columns are hidden instead of shown.
                SetHiddenCommand.Execute(null, lstColumnVisibility);
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// チェックボックスの値変更通知の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColumnVisibilitySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Before the first load, no coupling is applied, so flags set during construction stay
            // exactly as they came from the data.
            if (IsInitialLoaded == false) return;

            if (ColumnVisibilitySettings == null)
            {
                return;
            }

            // Keeps the rule that a Range column can be visible only while its Value column is
            // visible. The setters notify only on a real change, so each chained assignment
            // re-enters this handler once and then stops. For example, checking Range1 sets Value1
            // true; the Value1 case sees true and does nothing.
            switch (e.PropertyName)
            {
                // Hiding a Value column hides its Range column, but showing it leaves the Range
                // flag as it was.
                case "IsVisibleValue1":
                    if (!ColumnVisibilitySettings.IsVisibleValue1)
                    {
                        ColumnVisibilitySettings.IsVisibleRange1 = false;
                    }
                    break;

                // Showing a Range column forces its Value column visible, but hiding it leaves the
                // Value flag as it was.
                case "IsVisibleRange1":
                    if (ColumnVisibilitySettings.IsVisibleRange1)
                    {
                        ColumnVisibilitySettings.IsVisibleValue1 = true;
                    }
                    break;

                case "IsVisibleValue2":
                    if (!ColumnVisibilitySettings.IsVisibleValue2)
                    {
                        ColumnVisibilitySettings.IsVisibleRange2 = false;
                    }
                    break;

                case "IsVisibleRange2":
                    if (ColumnVisibilitySettings.IsVisibleRange2)
                    {
                        ColumnVisibilitySettings.IsVisibleValue2 = true;
                    }
                    break;

                case "IsVisibleValue3":
                    if (!ColumnVisibilitySettings.IsVisibleValue3)
                    {
                        ColumnVisibilitySettings.IsVisibleRange3 = false;
                    }
                    break;

                case "IsVisibleRange3":
                    if (ColumnVisibilitySettings.IsVisibleRange3)
                    {
                        ColumnVisibilitySettings.IsVisibleValue3 = true;
                    }
                    break;

                case "IsVisibleValue4":
                    if (!ColumnVisibilitySettings.IsVisibleValue4)
                    {
                        ColumnVisibilitySettings.IsVisibleRange4 = false;
                    }
                    break;

                case "IsVisibleRange4":
                    if (ColumnVisibilitySettings.IsVisibleRange4)
                    {
                        ColumnVisibilitySettings.IsVisibleValue4 = true;
                    }
                    break;

                // Pair 5 follows the same two-way rule as pairs 1 to 4.
                case "IsVisibleValue5":
                    if (!ColumnVisibilitySettings.IsVisibleValue5)
                    {
                        ColumnVisibilitySettings.IsVisibleRange5 = false;
                    }
                    break;

                case "IsVisibleRange5":
                    if (ColumnVisibilitySettings.IsVisibleRange5)
                    {
                        ColumnVisibilitySettings.IsVisibleValue5 = true;
                    }
                    break;
            }
        }


        /// <summary>
        /// Shows every selected, enabled column. The matching CanExecute disables this when nothing
        /// is selected.
        /// </summary>
        private void SetVisibleCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.ChangeColumnVisibility(true);
        }

        private void SetVisibleCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // WPF requeries this as focus and selection change, which enables or disables the
            // command and its V key shortcut.
            e.CanExecute = this.IsSelectedColumnItems();
        }

        private void SetHiddenCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.ChangeColumnVisibility(false);
        }

        private void SetHiddenCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.IsSelectedColumnItems();
        }

        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Validation happens only here, on execute, because OkCommandCanExecute always enables
            // the button.
            if (this.DoValidate() != true)
            {
                return;
            }

            // A true DialogResult tells the ShowDialog caller that the user accepted the settings.
            this.DialogResult = true;
            this.Close();
        }

        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // False signals that the edits were rejected. GetData would still return the edited
            // flags if it is called.
            this.DialogResult = false;
            this.Close();
        }

        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// ヘルプボタンをクリックしたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Any failure while opening help is passed to HandleException instead of escaping the
            // click handler.
            try
            {
                // ヘルプファイルの表示を行う
                MLDesign.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception helpException)
            {
                this.HandleException(helpException, true);
            }
        }
        #endregion

        /// <summary>
        /// 列編集用のビューモデル
        /// </summary>
        private class ViewModel : DependencyObject, INotifyPropertyChanged
        {
            /// <summary>
            /// The dialog subscribes to this event after construction, so the notifications raised
            /// by SetValue in the constructor reach no one.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// All flags start true, so a null ColumnSelection, which SetValue ignores, leaves all
            /// ten columns visible.
            /// </summary>
            private bool m_bIsVisibleValue1 = true;
            private bool m_bIsVisibleRange1 = true;
            private bool m_bIsVisibleValue2 = true;
            private bool m_bIsVisibleRange2 = true;
            private bool m_bIsVisibleValue3 = true;
            private bool m_bIsVisibleRange3 = true;
            private bool m_bIsVisibleValue4 = true;
            private bool m_bIsVisibleRange4 = true;
            private bool m_bIsVisibleValue5 = true;
            private bool m_bIsVisibleRange5 = true;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public ViewModel(ColumnSelection Data)
            {
                // This goes through the property setters, so a flag is only notified when the data
                // makes it false, since all flags start true.
                SetValue(Data);
            }

            public bool IsVisibleValue1
            {
                get { return m_bIsVisibleValue1; }
                set
                {
                    // The equality check suppresses notifications for unchanged values. This is
                    // what ends the coupling chain in the dialog's handler.
                    if (value != m_bIsVisibleValue1)
                    {
                        m_bIsVisibleValue1 = value;
                        NotifyPropertyChanged("IsVisibleValue1");
                    }
                }
            }

            public bool IsVisibleRange1
            {
                get { return m_bIsVisibleRange1; }
                set
                {
                    if (value != m_bIsVisibleRange1)
                    {
                        m_bIsVisibleRange1 = value;
                        NotifyPropertyChanged("IsVisibleRange1");
                    }
                }
            }

            public bool IsVisibleValue2
            {
                get { return m_bIsVisibleValue2; }
                set
                {
                    if (value != m_bIsVisibleValue2)
                    {
                        m_bIsVisibleValue2 = value;
                        NotifyPropertyChanged("IsVisibleValue2");
                    }
                }
            }

            public bool IsVisibleRange2
            {
                get { return m_bIsVisibleRange2; }
                set
                {
                    if (value != m_bIsVisibleRange2)
                    {
                        m_bIsVisibleRange2 = value;
                        NotifyPropertyChanged("IsVisibleRange2");
                    }
                }
            }

            public bool IsVisibleValue3
            {
                get { return m_bIsVisibleValue3; }
                set
                {
                    if (value != m_bIsVisibleValue3)
                    {
                        m_bIsVisibleValue3 = value;
                        NotifyPropertyChanged("IsVisibleValue3");
                    }
                }
            }

            public bool IsVisibleRange3
            {
                get { return m_bIsVisibleRange3; }
                set
                {
                    if (value != m_bIsVisibleRange3)
                    {
                        m_bIsVisibleRange3 = value;
                        NotifyPropertyChanged("IsVisibleRange3");
                    }
                }
            }

            public bool IsVisibleValue4
            {
                get { return m_bIsVisibleValue4; }
                set
                {
                    if (value != m_bIsVisibleValue4)
                    {
                        m_bIsVisibleValue4 = value;
                        NotifyPropertyChanged("IsVisibleValue4");
                    }
                }
            }

            public bool IsVisibleRange4
            {
                get { return m_bIsVisibleRange4; }
                set
                {
                    if (value != m_bIsVisibleRange4)
                    {
                        m_bIsVisibleRange4 = value;
                        NotifyPropertyChanged("IsVisibleRange4");
                    }
                }
            }

            public bool IsVisibleValue5
            {
                get { return m_bIsVisibleValue5; }
                set
                {
                    if (value != m_bIsVisibleValue5)
                    {
                        m_bIsVisibleValue5 = value;
                        NotifyPropertyChanged("IsVisibleValue5");
                    }
                }
            }

            public bool IsVisibleRange5
            {
                get { return m_bIsVisibleRange5; }
                set
                {
                    if (value != m_bIsVisibleRange5)
                    {
                        m_bIsVisibleRange5 = value;
                        NotifyPropertyChanged("IsVisibleRange5");
                    }
                }
            }

            /// <summary>
            /// 列の表示設定を読み込む
            /// </summary>
            public void SetValue(ColumnSelection Data)
            {
                // With null data, the defaults set in the field initializers are kept.
                if (Data == null)
                {
                    return;
                }

                // Each flag is read from the data separately. Loaded values are not made to follow
                // the Value/Range rule, because the dialog's handler is not attached yet.
                IsVisibleValue1 = Data.GetColumnVisibility(EnumCheckTableDataColumn.Value1);
                IsVisibleRange1 = Data.GetColumnVisibility(EnumCheckTableDataColumn.Range1);
                IsVisibleValue2 = Data.GetColumnVisibility(EnumCheckTableDataColumn.Value2);
                IsVisibleRange2 = Data.GetColumnVisibility(EnumCheckTableDataColumn.Range2);
                IsVisibleValue3 = Data.GetColumnVisibility(EnumCheckTableDataColumn.Value3);
                IsVisibleRange3 = Data.GetColumnVisibility(EnumCheckTableDataColumn.Range3);
                IsVisibleValue4 = Data.GetColumnVisibility(EnumCheckTableDataColumn.Value4);
                IsVisibleRange4 = Data.GetColumnVisibility(EnumCheckTableDataColumn.Range4);
                IsVisibleValue5 = Data.GetColumnVisibility(EnumCheckTableDataColumn.Value5);
                IsVisibleRange5 = Data.GetColumnVisibility(EnumCheckTableDataColumn.Range5);
            }

            /// <summary>
            /// 列の表示設定を取得する
            /// </summary>
            public ColumnSelection GetValue()
            {
                // A new object is built on every call, so repeated GetData calls return
                // independent selections.
                ColumnSelection columnSelection = new ColumnSelection();

                columnSelection.SetColumnVisibility(EnumCheckTableDataColumn.Value1, IsVisibleValue1);
                columnSelection.SetColumnVisibility(EnumCheckTableDataColumn.Range1, IsVisibleRange1);
                columnSelection.SetColumnVisibility(EnumCheckTableDataColumn.Value2, IsVisibleValue2);
                columnSelection.SetColumnVisibility(EnumCheckTableDataColumn.Range2, IsVisibleRange2);
                columnSelection.SetColumnVisibility(EnumCheckTableDataColumn.Value3, IsVisibleValue3);
                columnSelection.SetColumnVisibility(EnumCheckTableDataColumn.Range3, IsVisibleRange3);
                columnSelection.SetColumnVisibility(EnumCheckTableDataColumn.Value4, IsVisibleValue4);
                columnSelection.SetColumnVisibility(EnumCheckTableDataColumn.Range4, IsVisibleRange4);
                columnSelection.SetColumnVisibility(EnumCheckTableDataColumn.Value5, IsVisibleValue5);
                columnSelection.SetColumnVisibility(EnumCheckTableDataColumn.Range5, IsVisibleRange5);

                return columnSelection;
            }

            /// <summary>
            /// プロパティ変更通知
            /// </summary>
            protected void NotifyPropertyChanged(string sPropertyName)
            {
                // The handler is copied to a local first, so it cannot become null between the
                // check and the call if the last subscriber detaches.
                PropertyChangedEventHandler propertyChanged = PropertyChanged;
                if (propertyChanged != null)
                {
                    propertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
                }
            }
        }
    }
}
