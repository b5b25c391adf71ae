/*
 * Lets the user switch table columns between shown and hidden, and returns the result as a
 * ColumnSelection. The constructor copies the incoming ColumnSelection into a private ViewModel of
 * thirteen change-notifying flags, and that ViewModel becomes the DataContext that the list items
 * bind against. The show and hide routed commands can be raised by the V and H keys on the list or
 * by any other command source. They collect the selected, enabled list items and map each one by
 * reference onto its flag. OK closes with DialogResult true only if at least one of the ten value
 * columns is still visible. GetData builds a fresh ColumnSelection from whatever the flags hold
 * when it is called.
 */
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Controls;
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    /// <summary>
    /// 列表示設定ダイアログ
    /// </summary>
    public partial class SetColumnVisibility : ThemedWindowBase
    {
        #region private 定義
        #region 定数定義
        /// <summary>
        /// Groups the resource keys passed to GetString; the nested structs only act as namespaces
        /// for string constants.
        /// </summary>
        private class Const
        {
            #region リソースキー定義
            /// <summary>
            /// リソースキー定義クラス
            /// </summary>
            public struct ResourceKeys
            {
#pragma warning disable CS1591
                public struct MessageBoxText
                {
                    /// <summary>
                    /// Key for the warning text DoValidate shows when none of ValueA to ValueJ is
                    /// left visible.
                    /// </summary>
                    public const string W_NotSelectedValue = "MessageBoxText.W_NotSelectedValue";
                }

                public struct Window
                {
                    /// <summary>
                    /// Key for the window caption, resolved once in the constructor.
                    /// </summary>
                    public const string Title = "Window.Title";
                }
#pragma warning restore CS1591
            }
            #endregion リソースキー定義
        }
        #endregion 定数定義

        /// <summary>
        /// 画面表示のためのデータ管理クラス
        /// </summary>
        private class ViewModel : DependencyObject, INotifyPropertyChanged
        {
            #region Property Changed Event Handler
            /// <summary>
            /// Property Changed Event Handler
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
            #endregion

            #region コンストラクタ
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="Data">列選定クラス</param>
            public ViewModel(ColumnSelection Data)
            {
                // Copies the incoming flags straight away; because every backing field starts as
                // true, a null Data leaves all thirteen columns shown.
                SetValue(Data);
            }
            #endregion

            #region Property


            #region 変換値可視状態
            /// <summary>
            /// 変換値可視状態
            /// </summary>
            private bool m_bIsVisibleConversionValue = true;

            /// <summary>
            /// 変換値を表示するかを設定および取得します
            /// </summary>
            public bool IsVisibleConversionValue
            {
                get
                {
                    return m_bIsVisibleConversionValue;
                }
                // Assigning the value already held is ignored, so PropertyChanged fires only on a
                // real change; the other twelve flags follow the same pattern.
                set
                {
                    if (value != m_bIsVisibleConversionValue)
                    {
                        m_bIsVisibleConversionValue = value;
                        NotifyPropertyChanged("IsVisibleConversionValue");
                    }
                }
            }
            #endregion

            #region 変換値範囲可視状態
            /// <summary>
            /// 変換値範囲可視状態
            /// </summary>
            private bool m_bIsVisibleConversionRange = true;

            /// <summary>
            /// 変換値範囲を表示するかを設定および取得します
            /// </summary>
            public bool IsVisibleConversionRange
            {
                get
                {
                    return m_bIsVisibleConversionRange;
                }
                set
                {
                    if (value != m_bIsVisibleConversionRange)
                    {
                        m_bIsVisibleConversionRange = value;
                        NotifyPropertyChanged("IsVisibleConversionRange");
                    }
                }
            }
            #endregion

            #region 条件可視状態
            /// <summary>
            /// 条件可視状態
            /// </summary>
            private bool m_bIsVisibleCondition = true;

            /// <summary>
            /// 条件を表示するかを設定および取得します
            /// </summary>
            public bool IsVisibleCondition
            {
                get
                {
                    return m_bIsVisibleCondition;
                }
                set
                {
                    if (value != m_bIsVisibleCondition)
                    {
                        m_bIsVisibleCondition = value;
                        NotifyPropertyChanged("IsVisibleCondition");
                    }
                }
            }
            #endregion

            #region 値ＡＡ可視状態
            /// <summary>
            /// 値ＡＡ可視状態
            /// </summary>
            private bool m_bIsVisibleValueA = true;

            /// <summary>
            /// 値ＡＡを表示するかを設定および取得します
            /// </summary>
            public bool IsVisibleValueA
            {
                get
                {
                    return m_bIsVisibleValueA;
                }
                set
                {
                    if (value != m_bIsVisibleValueA)
                    {
                        m_bIsVisibleValueA = value;
                        NotifyPropertyChanged("IsVisibleValueA");
                    }
                }
            }
            #endregion

            #region 値ＢＢ可視状態
            /// <summary>
            /// 値ＢＢ可視状態
            /// </summary>
            private bool m_bIsVisibleValueB = true;

            /// <summary>
            /// 値ＢＢを表示するかを設定および取得します
            /// </summary>
            public bool IsVisibleValueB
            {
                get
                {
                    return m_bIsVisibleValueB;
                }
                set
                {
                    if (value != m_bIsVisibleValueB)
                    {
                        m_bIsVisibleValueB = value;
                        NotifyPropertyChanged("IsVisibleValueB");
                    }
                }
            }
            #endregion

            #region 値ＣＣ可視状態
            /// <summary>
            /// 値ＣＣ可視状態
            /// </summary>
            private bool m_bIsVisibleValueC = true;

            /// <summary>
            /// 値ＣＣを表示するかを設定および取得します
            /// </summary>
            public bool IsVisibleValueC
            {
                get
                {
                    return m_bIsVisibleValueC;
                }
                set
                {
                    if (value != m_bIsVisibleValueC)
                    {
                        m_bIsVisibleValueC = value;
                        NotifyPropertyChanged("IsVisibleValueC");
                    }
                }
            }
            #endregion

            #region 値ＤＤ可視状態
            /// <summary>
            /// 値ＤＤ可視状態
            /// </summary>
            private bool m_bIsVisibleValueD = true;

            /// <summary>
            /// 値ＤＤを表示するかを設定および取得します
            /// </summary>
            public bool IsVisibleValueD
            {
                get
                {
                    return m_bIsVisibleValueD;
                }
                set
                {
                    if (value != m_bIsVisibleValueD)
                    {
                        m_bIsVisibleValueD = value;
                        NotifyPropertyChanged("IsVisibleValueD");
                    }
                }
            }
            #endregion

            #region 値ＥＥ可視状態
            /// <summary>
            /// 値ＥＥ可視状態
            /// </summary>
            private bool m_bIsVisibleValueE = true;

            /// <summary>
            /// 値ＥＥを表示するかを設定および取得します
            /// </summary>
            public bool IsVisibleValueE
            {
                get
                {
                    return m_bIsVisibleValueE;
                }
                set
                {
                    if (value != m_bIsVisibleValueE)
                    {
                        m_bIsVisibleValueE = value;
                        NotifyPropertyChanged("IsVisibleValueE");
                    }
                }
            }
            #endregion

            #region 値ＦＦ可視状態
            /// <summary>
            /// 値ＦＦ可視状態
            /// </summary>
            private bool m_bIsVisibleValueF = true;

            /// <summary>
            /// 値ＦＦを表示するかを設定および取得します
            /// </summary>
            public bool IsVisibleValueF
            {
                get
                {
                    return m_bIsVisibleValueF;
                }
                set
                {
                    if (value != m_bIsVisibleValueF)
                    {
                        m_bIsVisibleValueF = value;
                        NotifyPropertyChanged("IsVisibleValueF");
                    }
                }
            }
            #endregion

            #region 値ＧＧ可視状態
            /// <summary>
            /// 値ＧＧ可視状態
            /// </summary>
            private bool m_bIsVisibleValueG = true;

            /// <summary>
            /// 値ＧＧを表示するかを設定および取得します
            /// </summary>
            public bool IsVisibleValueG
            {
                get
                {
                    return m_bIsVisibleValueG;
                }
                set
                {
                    if (value != m_bIsVisibleValueG)
                    {
                        m_bIsVisibleValueG = value;
                        NotifyPropertyChanged("IsVisibleValueG");
                    }
                }
            }
            #endregion

            #region 値ＨＨ可視状態
            /// <summary>
            /// 値ＨＨ可視状態
            /// </summary>
            private bool m_bIsVisibleValueH = true;

            /// <summary>
            /// 値ＨＨを表示するかを設定および取得します
            /// </summary>
            public bool IsVisibleValueH
            {
                get
                {
                    return m_bIsVisibleValueH;
                }
                set
                {
                    if (value != m_bIsVisibleValueH)
                    {
                        m_bIsVisibleValueH = value;
                        NotifyPropertyChanged("IsVisibleValueH");
                    }
                }
            }
            #endregion

            #region 値ＩＩ可視状態
            /// <summary>
            /// 値ＩＩ可視状態
            /// </summary>
            private bool m_bIsVisibleValueI = true;

            /// <summary>
            /// 値ＩＩを表示するかを設定および取得します
            /// </summary>
            public bool IsVisibleValueI
            {
                get
                {
                    return m_bIsVisibleValueI;
                }
                set
                {
                    if (value != m_bIsVisibleValueI)
                    {
                        m_bIsVisibleValueI = value;
                        NotifyPropertyChanged("IsVisibleValueI");
                    }
                }
            }
            #endregion

            #region 値ＪＪ可視状態
            /// <summary>
            /// 値ＪＪ可視状態
            /// </summary>
            private bool m_bIsVisibleValueJ = true;

            /// <summary>
            /// 値ＪＪを表示するかを設定および取得します
            /// </summary>
            public bool IsVisibleValueJ
            {
                get
                {
                    return m_bIsVisibleValueJ;
                }
                set
                {
                    if (value != m_bIsVisibleValueJ)
                    {
                        m_bIsVisibleValueJ = value;
                        NotifyPropertyChanged("IsVisibleValueJ");
                    }
                }
            }
            #endregion

            #endregion Property

            #region public メソッド
            /// <summary>
            /// 列選定クラスより、値を設定します
            /// </summary>
            /// <param name="Data">列選定クラス</param>
            public void SetValue(ColumnSelection Data)
            {
                // Null input returns without touching any flag, so the flags keep their current
                // values, which are all true right after construction.
                if (Data == null)
                {
                    return;
                }

                // Each flag is set through its property rather than its field, so a column whose
                // state differs from the current one raises PropertyChanged and refreshes whatever
                // is bound to it.
                IsVisibleConversionValue = Data.GetColumnVisibility(EnumTableDataColumn.ConversionValue);
                IsVisibleConversionRange = Data.GetColumnVisibility(EnumTableDataColumn.ConversionRange);
                IsVisibleCondition = Data.GetColumnVisibility(EnumTableDataColumn.Condition);

                // These ten value columns are the only ones DoValidate checks; at least one of
                // them must be true for OK to close the dialog.
                IsVisibleValueA = Data.GetColumnVisibility(EnumTableDataColumn.ValueA);
                IsVisibleValueB = Data.GetColumnVisibility(EnumTableDataColumn.ValueB);
                IsVisibleValueC = Data.GetColumnVisibility(EnumTableDataColumn.ValueC);
                IsVisibleValueD = Data.GetColumnVisibility(EnumTableDataColumn.ValueD);
                IsVisibleValueE = Data.GetColumnVisibility(EnumTableDataColumn.ValueE);
                IsVisibleValueF = Data.GetColumnVisibility(EnumTableDataColumn.ValueF);
                IsVisibleValueG = Data.GetColumnVisibility(EnumTableDataColumn.ValueG);
                IsVisibleValueH = Data.GetColumnVisibility(EnumTableDataColumn.ValueH);
                IsVisibleValueI = Data.GetColumnVisibility(EnumTableDataColumn.ValueI);
                IsVisibleValueJ = Data.GetColumnVisibility(EnumTableDataColumn.ValueJ);
            }

            /// <summary>
            /// ビューモデルの状態から列選定クラスを生成して返します
            /// </summary>
            /// <returns>ビューモデルの状態から生成した列選定クラス</returns>
            public ColumnSelection GetValue()
            {
                // A new ColumnSelection is created on every call, so the result shares no instance
                // with the object passed to the constructor or with earlier results.
                ColumnSelection ret = new ColumnSelection();

                // All thirteen columns are written explicitly, mirroring SetValue; any
                // EnumTableDataColumn value not listed here is not written by this method.
                ret.SetColumnVisibility(EnumTableDataColumn.ConversionValue, IsVisibleConversionValue);
                ret.SetColumnVisibility(EnumTableDataColumn.ConversionRange, IsVisibleConversionRange);
                ret.SetColumnVisibility(EnumTableDataColumn.Condition, IsVisibleCondition);
                ret.SetColumnVisibility(EnumTableDataColumn.ValueA, IsVisibleValueA);
                ret.SetColumnVisibility(EnumTableDataColumn.ValueB, IsVisibleValueB);
                ret.SetColumnVisibility(EnumTableDataColumn.ValueC, IsVisibleValueC);
                ret.SetColumnVisibility(EnumTableDataColumn.ValueD, IsVisibleValueD);
                ret.SetColumnVisibility(EnumTableDataColumn.ValueE, IsVisibleValueE);
                ret.SetColumnVisibility(EnumTableDataColumn.ValueF, IsVisibleValueF);
                ret.SetColumnVisibility(EnumTableDataColumn.ValueG, IsVisibleValueG);
                ret.SetColumnVisibility(EnumTableDataColumn.ValueH, IsVisibleValueH);
                ret.SetColumnVisibility(EnumTableDataColumn.ValueI, IsVisibleValueI);
                ret.SetColumnVisibility(EnumTableDataColumn.ValueJ, IsVisibleValueJ);

                return ret;
            }
            #endregion
            #region protect メソッド
            /// <summary>
            /// プロパティ変更イベントを発行
            /// </summary>
            /// <param name="sPropertyName">プロパティ名</param>
            protected void NotifyPropertyChanged(string sPropertyName)
            {
                // プロパティ変更イベントを呼出し
                if (PropertyChanged != null)
                {
                    // The name is passed as text, so it must match the property name exactly for a
                    // binding to pick up the change; the null check skips raising the event when
                    // nothing is subscribed.
                    PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
                }
            }
            #endregion
        }
        #endregion private 定義
        #region public コマンド

        /// <summary>
        /// 列表示コマンド
        /// </summary>
        public static RoutedCommand SetVisibleCommand = new RoutedCommand();

        /// <summary>
        /// 列非表示コマンド
        /// </summary>
        public static RoutedCommand SetHiddenCommand = new RoutedCommand();

        /// <summary>
        /// ＯＫボタンコマンド
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();

        /// <summary>
        /// キャンセルボタンコマンド
        /// </summary>
        public static RoutedCommand CancelCommand = new RoutedCommand();
        #endregion

        #region public メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="Data">列選定クラス</param>
        public SetColumnVisibility(ColumnSelection Data)
        {
            // InitializeComponent must run first so the named list and list items declared in the
            // markup exist before the title and DataContext are set.
            InitializeComponent();

            // 初期処理未処理
            IsInitialLoaded = false;

            // The caption is looked up by resource key through GetString rather than written as a
            // literal.
            Title = GetString(Const.ResourceKeys.Window.Title);

            // 画面レイアウト情報を初期化
            ColumnVisibilitySettings = new ViewModel(Data);
            // With the ViewModel as DataContext, data bindings resolve against its flags; the same
            // instance is what ChangeColumnVisibility, DoValidate and GetData read and write.
            DataContext = ColumnVisibilitySettings;
        }

        /// <summary>
        /// 列選定クラスを取得します
        /// </summary>
        /// <returns>列選定クラス</returns>
        public ColumnSelection GetData()
        {
            // Guard returns a ColumnSelection from its default constructor instead of null.
            if (ColumnVisibilitySettings == null)
            {
                return new ColumnSelection();
            }

            // GetData does not look at DialogResult, so after Cancel it still reflects any
            // toggling done before the window closed.
            return ColumnVisibilitySettings.GetValue();
        }

        #endregion
        #region private メソッド
        /// <summary>
        /// 選択されている可視・不可視設定項目があるかを判定します
        /// </summary>
        /// <returns>判定結果(true:あり、false:なし)</returns>
        private bool IsSelectedColumnItems()
        {
            // True when at least one selected, enabled ListBoxEditItem exists; this result drives
            // CanExecute for both the show and hide commands.
            var list = GetSelectedColumnItems();
            if (list != null && list.Count >= 1)
            {
                // 選択されている可視・不可視設定項目があり
                return true;
            }

            // 選択されている可視・不可視設定項目がない
            return false;
        }


        /// <summary>
        /// 選択されている設定対象項目アイテムを取得します
        /// </summary>
        /// <returns>取得結果リスト</returns>
        private List<ListBoxEditItem> GetSelectedColumnItems()
        {
            // A list is always returned, empty when there is no ViewModel or no item collection,
            // so callers only need to check its count.
            List<ListBoxEditItem> ret = new List<ListBoxEditItem>();

            if (ColumnVisibilitySettings == null)
            {
                return ret;
            }

            if (lstColumnVisibility.Items == null)
            {
                return ret;
            }

            // Walks every item of lstColumnVisibility in order; entries that are not
            // ListBoxEditItem, not selected or disabled are skipped, so a disabled column cannot
            // be toggled even while it is selected.
            foreach (var item in lstColumnVisibility.Items)
            {
                var listBoxEditItem = item as ListBoxEditItem;

                if (listBoxEditItem != null
                    && listBoxEditItem.IsSelected == true
                    && listBoxEditItem.IsEnabled == true)
                {
                    ret.Add(listBoxEditItem);
                }
            }

            return ret;
        }

        /// <summary>
        /// 選択中の列表示設定を変更する
        /// </summary>
        /// <param name="bIsVisible">true:可視/false:不可視</param>
        private void ChangeColumnVisibility(bool bIsVisible)
        {
            // An empty selection makes this a no-op, which also covers the V or H key being
            // pressed with nothing selected.
            var items = GetSelectedColumnItems();
            if (items == null || items.Count < 1)
            {
                return;
            }

            // Each selected item is matched by reference against the thirteen named items and sets
            // the matching flag; an item that matches none of them is ignored. Example: with
            // lstItemValueA and lstItemCondition selected and bIsVisible false, IsVisibleValueA
            // and IsVisibleCondition become false, and two PropertyChanged events fire if both
            // were true before.
            foreach (var listBoxEditItem in items)
            {
                if (listBoxEditItem != null
                    && listBoxEditItem.IsSelected == true
                    && listBoxEditItem.IsEnabled == true)
                {
                    if (listBoxEditItem == this.lstItemConversionValue)
                    {
                        this.ColumnVisibilitySettings.IsVisibleConversionValue = bIsVisible;
                    }
                    else if (listBoxEditItem == this.lstItemConversionRange)
                    {
                        this.ColumnVisibilitySettings.IsVisibleConversionRange = bIsVisible;
                    }
                    else if (listBoxEditItem == this.lstItemCondition)
                    {
                        this.ColumnVisibilitySettings.IsVisibleCondition = bIsVisible;
                    }
                    else if (listBoxEditItem == this.lstItemValueA)
                    {
                        this.ColumnVisibilitySettings.IsVisibleValueA = bIsVisible;
                    }
                    else if (listBoxEditItem == this.lstItemValueB)
                    {
                        this.ColumnVisibilitySettings.IsVisibleValueB = bIsVisible;
                    }
                    else if (listBoxEditItem == this.lstItemValueC)
                    {
                        this.ColumnVisibilitySettings.IsVisibleValueC = bIsVisible;
                    }
                    else if (listBoxEditItem == this.lstItemValueD)
                    {
                        this.ColumnVisibilitySettings.IsVisibleValueD = bIsVisible;
                    }
                    else if (listBoxEditItem == this.lstItemValueE)
                    {
                        this.ColumnVisibilitySettings.IsVisibleValueE = bIsVisible;
                    }
                    else if (listBoxEditItem == this.lstItemValueF)
                    {
                        this.ColumnVisibilitySettings.IsVisibleValueF = bIsVisible;
                    }
                    else if (listBoxEditItem == this.lstItemValueG)
                    {
                        this.ColumnVisibilitySettings.IsVisibleValueG = bIsVisible;
                    }
                    else if (listBoxEditItem == this.lstItemValueH)
                    {
                        this.ColumnVisibilitySettings.IsVisibleValueH = bIsVisible;
                    }
                    else if (listBoxEditItem == this.lstItemValueI)
                    {
                        this.ColumnVisibilitySettings.IsVisibleValueI = bIsVisible;
                    }
                    else if (listBoxEditItem == this.lstItemValueJ)
                    {
                        this.ColumnVisibilitySettings.IsVisibleValueJ = bIsVisible;
                    }
                }
            }
        }

        /// <summary>
        /// 列セレクタチェック
        /// </summary>
        /// <returns>チェック結果(true:OK / false:NG)</returns>
        private bool DoValidate()
        {
            // Only ValueA to ValueJ count here, and the first true flag ends the check.
            // ConversionValue, ConversionRange and Condition are ignored, so a state where only
            // Condition is shown still fails.
            if (this.ColumnVisibilitySettings.IsVisibleValueA == true)
            {
                return true;
            }
            if (this.ColumnVisibilitySettings.IsVisibleValueB == true)
            {
                return true;
            }
            if (this.ColumnVisibilitySettings.IsVisibleValueC == true)
            {
                return true;
            }
            if (this.ColumnVisibilitySettings.IsVisibleValueD == true)
            {
                return true;
            }
            if (this.ColumnVisibilitySettings.IsVisibleValueE == true)
            {
                return true;
            }
            if (this.ColumnVisibilitySettings.IsVisibleValueF == true)
            {
                return true;
            }
            if (this.ColumnVisibilitySettings.IsVisibleValueG == true)
            {
                return true;
            }
            if (this.ColumnVisibilitySettings.IsVisibleValueH == true)
            {
                return true;
            }
            if (this.ColumnVisibilitySettings.IsVisibleValueI == true)
            {
                return true;
            }
            if (this.ColumnVisibilitySettings.IsVisibleValueJ == true)
            {
                return true;
            }

            // Reached only when all ten value flags are false; the warning text is looked up by
            // resource key before false is returned.
            MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelectedValue));

            // The false result makes OkCommandExecuted return without closing.
            return false;
        }
        #endregion
        #region イベントハンドラ
        /// <summary>
        /// ウィンドウのロードイベントハンドラ
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // 初期処理実行済の場合は
            // 処理終了
            if (IsInitialLoaded == true)
            {
                // The flag makes the sizing below run only on the first Loaded event, so later
                // Loaded events do not overwrite the minimum size.
                return;
            }

            // 初期化処理
            if(!double.IsNaN(ActualHeight))
            {
                // 最少高

                this.MinHeight = this.ActualHeight;
            }

            // Using the first laid-out size as the minimum stops the user from shrinking the
            // window below the size it first rendered at; the height is handled the same way just
            // above, and each dimension is skipped if it is NaN.
            if (!double.IsNaN(ActualWidth))
            {
                // 最少幅

                this.MinWidth = this.ActualWidth;
            }

            // 初期処理実行済
            IsInitialLoaded = true;
        }


        #region 列表示切替リストボックスキー押下時
        /// <summary>
        /// 列表示切替リストボックスキー押下時
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void lstColumnVisibility_KeyDown(object sender, KeyEventArgs e)
        {
            // V and H are shortcuts for the show and hide commands. Executing them with
            // lstColumnVisibility as the target routes the command from the list, and marking the
            // event handled stops the key from reaching other handlers.
            if (e.Key == Key.V)
            {
                SetColumnVisibility.SetVisibleCommand.Execute(null, this.lstColumnVisibility);
                e.Handled = true;
            }
            else if (e.Key == Key.H)
            {
                SetColumnVisibility.SetHiddenCommand.Execute(null, this.lstColumnVisibility);
                e.Handled = true;
            }
        }

        #endregion

        #region ヘルプボタン押下時
        /// <summary>
        /// ヘルプボタン押下時
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId comes from the base window.
                MLDesign.Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                // Any exception raised while showing help goes to HandleException instead of
                // escaping the click handler.
                HandleException(ex, true);
            }
        }
        #endregion

        #region 表示

        /// <summary>
        /// 表示コマンド押下時
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void SetVisibleCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Shows every selected, enabled column; ChangeColumnVisibility does the item-to-flag
            // mapping.
            this.ChangeColumnVisibility(true);
        }

        /// <summary>
        /// 表示コマンド活性化チェック
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void SetVisibleCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Show is enabled only while at least one enabled item is selected.
            e.CanExecute = this.IsSelectedColumnItems();
        }

        #endregion

        #region 非表示

        /// <summary>
        /// 非表示コマンド押下時
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void SetHiddenCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Same path as the show command but with false, which hides the selected columns.
            this.ChangeColumnVisibility(false);
        }

        /// <summary>
        /// 非表示コマンド活性化チェック
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void SetHiddenCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Hide uses the same enabling rule as show.
            e.CanExecute = this.IsSelectedColumnItems();
        }

        #endregion

        #region OK

        /// <summary>
        /// OKコマンド押下時
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A failed check leaves the dialog open with its flags unchanged, so the user can
            // adjust the selection after the warning.
            if (this.DoValidate() == false)
            {
                return;
            }

            // ウィンドウをOKで閉じる
            DialogResult = true;
            // Setting DialogResult requires the window to have been opened with ShowDialog; true
            // marks the edited flags as accepted.
            Close();
        }

        /// <summary>
        /// OKコマンド活性化チェック
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // OK is always enabled; the value-column rule is enforced when OK runs, through
            // DoValidate, not by disabling the command.
            e.CanExecute = true;
        }

        #endregion

        #region キャンセル

        /// <summary>
        /// キャンセルコマンド押下時
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // ウィンドウをキャンセルで閉じる
            DialogResult = false;
            // Closing with false does not revert the ViewModel flags; the changes are discarded
            // only in the sense that DialogResult is false.
            Close();
        }

        /// <summary>
        /// キャンセルコマンド活性化チェック
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Cancel is always available.
            e.CanExecute = true;
        }

        #endregion



        #endregion イベントハンドラ
        #region private プロパティ


        /// <summary>
        /// 初期化処理実行済フラグを取得・設定します
        /// </summary>
        private bool IsInitialLoaded
        {
            // False from construction until the first Loaded event has finished.
            get;
            set;
        }


        /// <summary>
        /// 画面レイアウト情報を取得・設定します
        /// </summary>
        private ViewModel ColumnVisibilitySettings
        {
            // Assigned once in the constructor and used as the DataContext; the null checks
            // elsewhere guard against use before that assignment.
            get;
            set;
        }

        #endregion
    }
}
