/*
 * Edits the date-time settings of the VariableItem held in DataContext, with a date tab for fixed
 * values and input and edit-parameter tabs for input mode. DataContextChanged creates missing
 * DateTimeSettings and repeats the Loaded setup when the data arrives after loading. Loaded hands
 * the item to the edit-parameter panel and picks the tabs once, and later chkInput changes pick
 * them again. ShowMessageBox asks only the pages that belong to the saved mode. Updating and
 * Updated wrap each edit in an undo backup and commit.
 */
using static TELRIVIA.MLV5.Common.MLDataBase;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.SettingPanels
{
    /// <summary>
    /// 日時-データ設定画面
    /// </summary>
    public partial class SetDateTime : LingualUserControl
    {
        #region #01 メンバプロパティ

        /// <summary>初期ロードフラグ</summary>
        public bool m_bInitialLoad = false;

        #endregion // メンバプロパティ

        #region MyData
        /// <summary>
        /// <see cref="VariableItem"/>オブジェクト取得用独自プロパティ
        /// </summary>
        private VariableItem MyData
        {
            // Gives null whenever DataContext is not a VariableItem, which is why the handlers
            // test it before use.
            get { return this.DataContext as VariableItem; }
        }
        #endregion //MyData

        #region #04 メソッド

        /// <summary>
        /// タブ制御
        /// </summary>
        private void ShowTab()
        {
            // IsChecked is a nullable bool, so an indeterminate (null) state falls to the else
            // branch and shows the input tabs.
            if (chkInput.IsChecked == false)
            {
                this.tabItemDate.Visibility = Visibility.Visible;
                this.tabItemInput.Visibility = Visibility.Collapsed;
                this.tabItemEditPram.Visibility = Visibility.Collapsed;
                // Selecting the visible tab keeps the selection off a tab that has just been
                // collapsed.
                tabCtrl.SelectedItem = tabItemDate;
            }
            else
            {
                this.tabItemDate.Visibility = Visibility.Collapsed;
                this.tabItemInput.Visibility = Visibility.Visible;
                this.tabItemEditPram.Visibility = Visibility.Visible;
                tabCtrl.SelectedItem = tabItemInput;
            }
        }

        /// <summary>
        /// messagebox表示
        /// </summary>
        public bool ShowMessageBox()
        {
            // Chooses by the saved IsInput value, not by the checkbox. It stops at the first page
            // that returns true, so the later pages are not asked.
            if (MyData.DateTimeSettings.IsInput)
            {
                if (SetDateTimeInputPage.ShowMessageBox()) { return true; }
                if (SetEditParameter.ShowMessageBox()) { return true; }
            }
            else
            {
                if (SetDateTimePage.ShowMessageBox()) { return true; }
            }
            return false;
        }
        #endregion // メソッド

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetDateTime()
        {
            InitializeComponent();

            // The eight edit-parameter options are switched off in the constructor, before any
            // data is bound.
            if (MLDesign.Manager.App.IsBasicMode) // 小バイト以外なら設定を無効化させる
            {
                SetEditParameter.IsRemoveLineFeed = false;
                SetEditParameter.IsRemoveCharacter = false;
                SetEditParameter.IsTaxEdit = false;
                SetEditParameter.IsCommaEdit = false;
                SetEditParameter.IsPriceSymbolEdit = false;
                SetEditParameter.IsAddCharacter = false;
                SetEditParameter.IsReplace = false;
                SetEditParameter.IsZeroFilling = false;
            }
        }

        #region #08 イベントハンドラ
        /// <summary>
        /// UserControl Loaded イベントハンドラ
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setup runs only once. The finally block marks the load as done once MyData is
                // available, even when an exception is thrown.
                if (!m_bInitialLoad)
                {
                    if (MyData == null) return;

                    // The panel receives the object type paired with the item it edits.
                    SetEditParameter.ThisItem = new object[] { EnumEditObjectType.Variable, MyData };

                    ShowTab();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                // The flag is set only when data exists, so a Loaded with no DataContext leaves
                // setup for DataContextChanged.
                if (MyData != null) m_bInitialLoad = true;
            }
        }

        /// <summary>
        /// UserControl DataContextChanged イベントハンドラ
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (MyData == null) return;

                // A default object gives the bindings and ShowMessageBox something to read for new
                // items.
                if (MyData.DateTimeSettings == null) MyData.DateTimeSettings = new DateTimeSettings();

                // Runs the setup that Loaded skipped when the data arrived after loading.
                if (!m_bInitialLoad && this.IsLoaded) UserControl_Loaded(this, null);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// 入力モード
        /// </summary>
        private void chkInput_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Events raised while the first data binds are ignored, because Loaded calls
                // ShowTab itself.
                if (!m_bInitialLoad) return;

                ShowTab();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void Updating(object sender, System.EventArgs e)
        {
            // Backup must come before the change and Commit after it, so that the pair brackets
            // one undo step.
            DialogUndoRedoManager.Backup(this);
        }

        private void Updated(object sender, System.EventArgs e)
        {
            DialogUndoRedoManager.Commit(this);
        }
        #endregion // #08 イベントハンドラ
        #endregion // コンストラクタ
    }
}
