/*
 * Backs a dialog that lists the AIDetail entries of the ArrayOfAIDetail held in DataContext in a
 * grid, where the user checks entries and moves the selected one up or down. The caller sets
 * CanChangeSelect and CanChangeOrder before showing it. The first decides, on the first Loaded
 * event, whether the check column can be edited. The second gates both move commands, which close
 * popups and any open cell editor before passing the selected item to the list's Up or Down. OK
 * closes with DialogResult true only when at least one entry is checked.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Variable.Data;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog
{
    public partial class SetAIDetail
    {
        /// <summary>
        /// Holds resource keys passed to GetString; W_NotSelected is the warning btnOK_Click shows
        /// when nothing is checked.
        /// </summary>
        class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const string W_NotSelected = "MessageBoxText.W_NotSelected";
                }
            }
        }

        /// <summary>
        /// Set in the finally of ThemedWindowBase_Loaded, so the grid is set up only on the first
        /// Loaded event, even if that attempt threw or found no data; later Loaded events do
        /// nothing.
        /// </summary>
        public bool m_bInitialLoad;
        public static RoutedCommand MoveUpCommand = new RoutedCommand();
        public static RoutedCommand MoveDownCommand = new RoutedCommand();

        /// <summary>
        /// Defaults to false, so unless the caller sets it, the check column is not editable.
        /// </summary>
        public static readonly DependencyProperty CanChangeSelectProperty =
            DependencyProperty.Register("CanChangeSelect", typeof(bool), typeof(SetAIDetail),
                                                           new PropertyMetadata(false));
        /// <summary>
        /// Defaults to false, so both move commands stay disabled unless the caller enables
        /// ordering.
        /// </summary>
        public static readonly DependencyProperty CanChangeOrderProperty =
            DependencyProperty.Register("CanChangeOrder", typeof(bool), typeof(SetAIDetail),
                                                          new PropertyMetadata(false));
        public bool CanChangeSelect
        {
            get { return (bool)GetValue(CanChangeSelectProperty); }
            set { SetValue(CanChangeSelectProperty, value); }
        }
        public bool CanChangeOrder
        {
            get { return (bool)GetValue(CanChangeOrderProperty); }
            set { SetValue(CanChangeOrderProperty, value); }
        }

        #region ### プロパティ ###
        // メインデータ
        private ArrayOfAIDetail MyData
        {
            // Null when DataContext is unset or of another type; the Loaded and OK handlers return
            // early in that case.
            get { return this.DataContext as ArrayOfAIDetail; }
        }
        #endregion

        #region ### コンストラクタ ###
        public SetAIDetail()
        {
            InitializeComponent();

            // タイトル設定
            this.Title = GetString("Window.Title");
        }
        #endregion

        private void CloseContextMenu()
         {
             // Runs before each move command so no popup stays open over rows that change place.
             dxbManager.CloseAllPopups();
         }

        #region ### イベントハンドラ ###
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!m_bInitialLoad)
                {
                    // With no data the grid stays unbound, and since the finally still sets
                    // m_bInitialLoad, a later Loaded event will not bind it either.
                    if (this.MyData == null) return;

                    // 選択式の場合
                    if (this.CanChangeSelect)
                    {
                        colCheck.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                    }
                    else
                    {
                        colCheck.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                    }
                    // The column's editing flag is set before binding, so the grid shows the rows
                    // with the right check-column mode from the start.
                    grdCtrl.ItemsSource = this.MyData;

                    grdCtrl.Focus();
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
            finally
            {
                m_bInitialLoad = true;
            }
        }
        #endregion

        #region ### 記述した実行処理に対してのイベント ###
        private void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.CloseContextMenu();
                // An open cell editor is closed first so the edit ends before the item changes
                // position.
                if (grdView.ActiveEditor != null)
                {
                    grdView.CloseEditor();
                }

                object oSelectedItem;
                if (grdView.GetSelectedItem(out oSelectedItem))
                {
                    // The as cast gives null if the selected item is not an AIDetail; how Up
                    // handles that is left to ArrayOfAIDetail.
                    this.MyData.Up(oSelectedItem as AIDetail);
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
        #endregion

        #region ### 記述した実行条件に対してのイベント ###
        private void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                if (!this.CanChangeOrder)
                {
                    e.CanExecute = false;
                    return;
                }
                // When the selected row and the focused row differ, the handler returns with
                // CanExecute left at its WPF default of false.
                if (!grdView.IsEqualSelectedRowFocusedRow()) return;

                object oSelectedItem;
                // The first item cannot move up: with items A, B, C, selecting A gives false and
                // selecting B gives true.
                if (grdView.GetSelectedItem(out oSelectedItem)
                 && oSelectedItem != null
                 && !oSelectedItem.Equals(this.MyData[0]))
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                e.CanExecute = false;
            }
        }
        #endregion

        #region ### 記述した実行処理に対してのイベント ###
        private void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.CloseContextMenu();
                if (grdView.ActiveEditor != null)
                {
                    grdView.CloseEditor();
                }

                object oSelectedItem;
                if (grdView.GetSelectedItem(out oSelectedItem))
                {
                    this.MyData.Down(oSelectedItem as AIDetail);
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
        #endregion

        #region ### 記述した実行条件に対してのイベント ###
        private void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                if (!this.CanChangeOrder)
                {
                    e.CanExecute = false;
                    return;
                }
                if (!grdView.IsEqualSelectedRowFocusedRow()) return;

                object oSelectedItem;
                // Mirrors the move-up check against the last item: with A, B, C, selecting C gives
                // false and selecting B gives true.
                if (grdView.GetSelectedItem(out oSelectedItem)
                 && oSelectedItem != null
                 && this.MyData.Count >= 1    // ★ 1個以下なら下矢印は発動しない
                 && !oSelectedItem.Equals(this.MyData[this.MyData.Count - 1]))
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
                e.CanExecute = false;
            }
        }
        #endregion

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.MyData == null) return;

                // 選択が
                if (this.MyData.Where(oItem => oItem.IsChecked).Count() <= 0)
                {
                    // 選択なし
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelected),
                                                            MessageBoxButton.OK);
                    grdCtrl.Focus();
                    return;
                }

                // Setting DialogResult makes the caller's ShowDialog return true.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shows help for this window's HelpId through the application manager.
                MLDesign.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
    }
}
