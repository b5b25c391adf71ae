/*
 * A WPF dialog that edits an AI template: its display name, its description and an ordered list of
 * AI entries shown in a grid. The constructor copies an incoming template into the text boxes and
 * into m_oArrayOfAIEditItem, resolving each AI number through the common settings. While the list
 * is below Manager.Design.MaxAiItems it keeps a null placeholder row; the add, delete and popup
 * handlers each restore or consume that placeholder. Routed command handlers add, delete and
 * reorder rows, and the popup editor handlers fill a row from the popup's EditData. On OK,
 * Validate runs, the placeholder is dropped, and a new AITemplateInfo is set as DataContext with
 * DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELRIVIA.MLV5.Common;
using MsgBox = TELRIVIA.MLV5.Controls.MessageBoxBase;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public partial class RegistEanUcc : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {
        /// <summary>
        /// 資料クラス
        /// </summary>        
        public class AIEditItem : MLDataBase
        {
            /// <summary>
            /// Each property setter below raises NotifyPropertyChanged with its own name, but only
            /// when the new string differs from the stored one, so assigning an equal value sends
            /// no notification.
            /// </summary>
            private string m_sAINumber = string.Empty;
            public string AINumber { get { return m_sAINumber; } set { if (value != m_sAINumber) { m_sAINumber = value; NotifyPropertyChanged("AINumber"); } } }
            private string m_sClass = string.Empty;
            public string Class { get { return m_sClass; } set { if (value != m_sClass) { m_sClass = value; NotifyPropertyChanged("Class"); } } }
            private string m_sDisplayFormat = string.Empty;
            public string DisplayFormat { get { return m_sDisplayFormat; } set { if (value != m_sDisplayFormat) { m_sDisplayFormat = value; NotifyPropertyChanged("DisplayFormat"); } } }

            public override object Clone()
            {
                // The copy's backing fields are written directly, so filling the copy raises no
                // change notifications.
                var oCloneElement = new AIEditItem();
                oCloneElement.m_sAINumber = AINumber;
                oCloneElement.m_sClass = Class;
                oCloneElement.m_sDisplayFormat = DisplayFormat;
                return oCloneElement;
            }
        }

        /// <summary>
        /// AI情報配列クラス
        /// </summary>        
        public class ArrayOfAIEditItem : MLDataCollectionBase<AIEditItem>
        {
            public override object Clone()
            {
                var oClone = new ArrayOfAIEditItem();
                // Each element is cloned as well, so the copy and the original share no AIEditItem
                // objects.
                foreach (var o in this) oClone.Add((AIEditItem)o.Clone());
                return oClone;
            }
        }

        #region フィールド
        /// <summary>
        /// Static routed commands handled by the matching Executed and CanExecute methods below;
        /// DeleteCommand is also raised directly from grdView_PreviewKeyDown.
        /// </summary>
        public static RoutedCommand AddCommand = new RoutedCommand();
        public static RoutedCommand DeleteCommand = new RoutedCommand();
        public static RoutedCommand MoveUpCommand = new RoutedCommand();
        public static RoutedCommand MoveDownCommand = new RoutedCommand();
        /// <summary>
        /// Name of the template being edited, or empty for a new one. Validate skips EanUcc
        /// templates with this name, so saving without renaming does not count as a clash with the
        /// template itself.
        /// </summary>
        string m_sOriginalDisplayName = string.Empty;
        /// <summary>
        /// Written by the popup handlers: true when the active editor or its popup data is
        /// rejected, false after PART_Editor_OnOK finishes normally.
        /// </summary>
        bool m_bIsPopupDataInvalid = false;
        /// <summary>
        /// Rows bound to the grid. It may end with a null element that acts as the blank entry row
        /// while the count is below MaxAiItems.
        /// </summary>
        ArrayOfAIEditItem m_oArrayOfAIEditItem = new ArrayOfAIEditItem();
        #endregion フィールド

        #region 初期化

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oAITemplateInfo">AITemplateInfo</param>
        public RegistEanUcc(AITemplateInfo oAITemplateInfo)
        {
            // Must run first, because the named controls used below (txtDisplayName, grdCtrl and
            // others) are created here.
            InitializeComponent();

            Title = GetString(@"Window.Title");

            if (oAITemplateInfo == null)
            {
                m_sOriginalDisplayName = string.Empty;
            }
            else
            {
                m_sOriginalDisplayName = oAITemplateInfo.DisplayName;
                txtDisplayName.Text = oAITemplateInfo.DisplayName;
                txtDescription.Text = oAITemplateInfo.Description;
                if (oAITemplateInfo.AIInfos != null)
                {
                    foreach (var aiItem in oAITemplateInfo.AIInfos)
                    {
                        // Each AI number is looked up in the common settings, and entries with no
                        // matching setting are dropped. Class and DisplayFormat therefore come
                        // from the settings, not the template; a template listing three numbers,
                        // one of them unknown, yields two rows.
                        var oAISettingInfo = Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo(aiItem.AINumber);
                        if (oAISettingInfo != null) m_oArrayOfAIEditItem.Add(new AIEditItem() { AINumber = oAISettingInfo.AINumber, Class = oAISettingInfo.Class, DisplayFormat = oAISettingInfo.DisplayFormat });
                    }
                }
            }

            // Appends the placeholder only when there is room. With MaxAiItems 10, loading 10
            // entries adds no placeholder, while loading 4 gives 5 rows, the last one null.
            if(m_oArrayOfAIEditItem.Count < Manager.Design.MaxAiItems) m_oArrayOfAIEditItem.Add(null);
            // The grid is bound to this same collection instance, so later Insert, Remove, Up and
            // Down calls on it are what the grid shows.
            grdCtrl.ItemsSource = m_oArrayOfAIEditItem;
        }
        #endregion 

        #region プロパティ
        bool IsPopupDataInvalid
        {
            get { return m_bIsPopupDataInvalid; }
            // Only stores the value; no change notification is raised.
            set { if (value != m_bIsPopupDataInvalid) { m_bIsPopupDataInvalid = value; } }
        }
        #endregion プロパティ

        #region メソッド
        /// <summary>
        /// OKボタンクリック時のバリデートを行う
        /// </summary>
        /// <param name="sError">エラーした場合はエラーメッセージが返る</param>
        /// <returns>OKボタンクリック時のバリデートの結果</returns>
        bool Validate(out string sError)
        {
            #region 表示名のバリデート
            // A name that is empty or only whitespace is rejected before the duplicate check.
            if (string.IsNullOrWhiteSpace(txtDisplayName.Text))
            {
                sError = GetString(@"DisplayNameIsEmpty.ValidationError");
                return false;
            }
            // Common-settings templates are checked with no exclusion, and EanUcc templates are
            // checked except the one carrying the original name. Editing "A" and keeping "A"
            // passes, but renaming it to an existing EanUcc "B" fails. The comparison is exact and
            // case-sensitive.
            if (Manager.App.CommonSettings.AITemplateInfos.Any(n => n.DisplayName == txtDisplayName.Text) ||
                Manager.App.EanUccSetting.AITemplateInfos.Where(n => n.DisplayName != m_sOriginalDisplayName).Any(n => n.DisplayName == txtDisplayName.Text))
            {
                sError = GetString(@"DisplayNameIsOverlap.ValidationError");
                return false;
            }
            #endregion 表示名のバリデート

            #region AIのバリデート
            // Null placeholder rows and rows with an empty AINumber are ignored, so at least one
            // row with a real AI number is required.
            if (m_oArrayOfAIEditItem.Where(oElement => oElement != null).Count(oElement => !string.IsNullOrEmpty(oElement.AINumber)) == 0)
            {
                sError = GetString(@"AIEditItemIsEmpty.ValidationError");
                return false;
            }
            #endregion AIのバリデート
            sError = string.Empty;
            return true;
        }

        #region コンテキストメニュー、ショートカットキー関連

        /// <summary>
        /// コンテキストメニューを閉じる
        /// </summary>
        void CloseContextMenu()
        {
            dxbManager.CloseAllPopups();
        }

        /// <summary>
        /// GridView PreviewKeyDown
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        void grdView_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only the Delete key is handled. While a cell editor is open, the key is left to the
            // editor so it edits text instead of removing rows.
            if (e.Key != Key.Delete) return;
            if (grdView.ActiveEditor != null)
            {
                return;
            }

            // The key is marked handled after deletion so the grid does not process it again.
            DeleteCommand.Execute(grdCtrl, grdCtrl);
            e.Handled = true;
        }

        /// <summary>
        /// 追加に関するExecutedRoutedEventハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Closes the menu and commits any open cell edit before inserting, so the new row
                // is not added while another edit is still pending.
                CloseContextMenu();
                if (grdView.ActiveEditor != null)
                {
                    grdView.CloseEditor();
                }

                AIEditItem oData = new AIEditItem();
                grdView.InsertRow(TELRIVIA.MLV5.Controls.MlTableView.EnumNewRowType.TextInput, TELRIVIA.MLV5.Controls.MlTableView.EnumInsertRowTrigger.Insert, oData);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// 追加に関するCanExecuteRoutedEventハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // NOTE：
                // (1)グリッドコントロールにバウンドする配列が存在しない場合は実行不可に設定しています。
                // (2)フォーカスされている行が選択行ではない場合は、実行不可に設定しています。
                // (3)配列の数がMaxAiItemsを超過している場合は、実行不可に設定しています。
                if (!(grdCtrl.ItemsSource is ArrayOfAIEditItem))
                {
                    // Without the expected collection bound, adding is disabled.
                    e.CanExecute = false;
                    return;
                }
                if (!grdView.IsEqualSelectedRowFocusedRow())
                {
                    // Returning here leaves CanExecute at its default of false.
                    return;
                }
                // The count includes the null placeholder. With MaxAiItems 10, nine entries plus
                // the placeholder make 10, so adding is disabled.
                if (m_oArrayOfAIEditItem.Count < Manager.Design.MaxAiItems)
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
                HandleException(ex, false);
                e.CanExecute = true;
                return;
            }
        }

        /// <summary>
        /// 削除に関するExecutedRoutedEventハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseContextMenu();

                if (grdView.ActiveEditor != null)
                {
                    grdView.CloseEditor();
                }

                // Selected rows are copied into a separate list first, so DeleteRow does not work
                // on the live selection it changes.
                List<AIEditItem> oItemList = new List<AIEditItem>();
                foreach (AIEditItem oItem in grdView.SelectedRows)
                {
                    oItemList.Add(oItem);
                }

                grdView.DeleteRow(oItemList);

                // Restores the placeholder after deletion if it is missing and there is room. A
                // full list of MaxAiItems entries with no placeholder drops to MaxAiItems - 1
                // after one delete, and the null row returns.
                if (!m_oArrayOfAIEditItem.Contains(null) &&
                        m_oArrayOfAIEditItem.Count < Manager.Design.MaxAiItems)
                {
                    m_oArrayOfAIEditItem.Add(null);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// 削除に関するCanExecuteRoutedEventハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // 行が選択されていない場合は、処理を抜けます。
                if (!grdView.IsSelectedDataRow(false))
                {
                    return;
                }

                e.CanExecute = true;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                e.CanExecute = false;
                return;
            }
        }

        /// <summary>
        /// 上へに関するExecutedRoutedEventハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        void MoveUpCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseContextMenu();

                if (grdView.ActiveEditor != null)
                {
                    grdView.CloseEditor();
                }

                object oFocusRow;
                // Moves the selected entry one position toward the start through the collection's
                // Up method; nothing happens if no item is selected.
                if (grdView.GetSelectedItem(out oFocusRow)) m_oArrayOfAIEditItem.Up((AIEditItem)oFocusRow);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// 上へに関するCanExecuteRoutedEventハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        void MoveUpCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // フォーカスされている行が選択行ではない場合は、処理を抜けます。
                if (!grdView.IsEqualSelectedRowFocusedRow())
                {
                    return;
                }

                object oFocusRow;
                // Disabled when the selected row is null (the placeholder) or is already the first
                // element.
                if (grdView.GetSelectedItem(out oFocusRow) && oFocusRow != null && !oFocusRow.Equals(m_oArrayOfAIEditItem[0]))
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
                HandleException(ex, false);
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// 下へに関するExecutedRoutedEventハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        void MoveDownCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseContextMenu();

                if (grdView.ActiveEditor != null)
                {
                    grdView.CloseEditor();
                }
                object oFocusRow;
                if (grdView.GetSelectedItem(out oFocusRow)) m_oArrayOfAIEditItem.Down((AIEditItem)oFocusRow);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// 下へに関するCanExecuteRoutedEventハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        void MoveDownCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // フォーカスされている行が選択行ではない場合は、処理を抜けます。
                if (!grdView.IsEqualSelectedRowFocusedRow())
                {
                    return;
                }

                object oFocusRow;
                if (grdView.GetSelectedItem(out oFocusRow) && oFocusRow != null)
                {
                    // With a trailing placeholder, the last entry that can move down is the one
                    // just before it. For [A, B, null], Count - 2 points at B, so only A may move
                    // down. The Count >= 2 guard keeps the index from going negative when the list
                    // is just [null].
                    if (m_oArrayOfAIEditItem.Contains(null))
                    {
                        if (m_oArrayOfAIEditItem.Count >= 2 && !oFocusRow.Equals(m_oArrayOfAIEditItem[m_oArrayOfAIEditItem.Count - 2]))
                        {
                            e.CanExecute = true;
                            return;
                        }
                    }
                    else
                    {
                        // Without a placeholder, only the final element is blocked.
                        if (!oFocusRow.Equals(m_oArrayOfAIEditItem[m_oArrayOfAIEditItem.Count - 1]))
                        {
                            e.CanExecute = true;
                            return;
                        }
                    }
                }

                // Reached whenever no enabling case matched above.
                e.CanExecute = false;
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
                e.CanExecute = false;
            }
        }

        #endregion コンテキストメニュー、ショートカットキー関連
        #endregion メソッド

        #region イベントハンドラ

        /// <summary>
        /// OKボタンをクリックしたら実行されるクイックハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string sError;
            if (!Validate(out sError))
            {
                MsgBox.ShowWarnningLevelMessage(sError);
                return;
            }

            // The placeholder is removed before the result is built; Remove drops only the first
            // null it finds.
            if (m_oArrayOfAIEditItem.Contains(null)) m_oArrayOfAIEditItem.Remove(null);

            AITemplateInfo oAITemplateInfo = new AITemplateInfo();
            // Only AINumber is copied into each AIInfo. Class and DisplayFormat are not carried
            // into the result.
            foreach (var oAIEditItem in m_oArrayOfAIEditItem) oAITemplateInfo.AIInfos.Add(new AIInfo() { AINumber = oAIEditItem.AINumber });
            oAITemplateInfo.DisplayName = txtDisplayName.Text;
            oAITemplateInfo.Description = txtDescription.Text;
            // The saved template gets fixed flags: selection and order are locked, and customizing
            // is allowed.
            oAITemplateInfo.CanChangeSelect = false;
            oAITemplateInfo.CanChangeOrder = false;
            oAITemplateInfo.CanCustomize = true;

            // The result is returned through DataContext. Setting DialogResult to true closes a
            // window shown with ShowDialog.
            DataContext = oAITemplateInfo;
            DialogResult = true;
        }
        #endregion イベントハンドラ

        /// <summary>
        /// ポップアップでOKをクリックした時
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        private void PART_Editor_OnOK(object sender, EventArgs e)
        {
            try
            {
                TELRIVIA.MLV5.Controls.CustomPopupBase editor = null;
                // If the active editor is not the custom popup, the data is marked invalid and
                // nothing else changes.
                if (!(grdCtrl.View.ActiveEditor is TELRIVIA.MLV5.Controls.CustomPopupBase))
                {
                    IsPopupDataInvalid = true;
                    return;
                }
                editor = (TELRIVIA.MLV5.Controls.CustomPopupBase)grdCtrl.View.ActiveEditor; // Editorを上書き

                // If the popup reports an error, a warning is shown and the popup is reopened so
                // the user can correct the entry.
                if (!string.IsNullOrEmpty(editor.PopupContentError))
                {
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(editor.PopupContentError);

                    IsPopupDataInvalid = true;
                    editor.ShowPopup();
                    return;
                }

                if (editor.PopupContentData is Controls.EditData)
                {
                    UI.Controls.EditData oEditData = editor.PopupContentData as UI.Controls.EditData;
                    if (oEditData != null && oEditData.Data != null)
                    {
                        // oNewAIEditItem is a separate copy, so the popup's own data object is
                        // never placed in the list.
                        AIEditItem oAIEditItem = oEditData.Data;
                        AIEditItem oNewAIEditItem = new AIEditItem();
                        oNewAIEditItem.AINumber = oAIEditItem.AINumber;
                        oNewAIEditItem.Class = oAIEditItem.Class;
                        oNewAIEditItem.DisplayFormat = oAIEditItem.DisplayFormat;

                        // Three cases follow. A real focused row is updated in place through its
                        // notifying setters. Otherwise, if there is room, the new item is inserted
                        // just before the last element, which is the placeholder. Otherwise a
                        // present placeholder is replaced. With MaxAiItems 3, [A, null] becomes
                        // [A, N, null]; the next add finds Count 3, removes the null, and ends as
                        // [A, N, N2], so the list never exceeds the limit.
                        AIEditItem oRefreshAIEditItem = grdView.FocusedRow as AIEditItem;
                        if (oRefreshAIEditItem != null)
                        {
                            oRefreshAIEditItem.AINumber = oAIEditItem.AINumber;
                            oRefreshAIEditItem.Class = oAIEditItem.Class;
                            oRefreshAIEditItem.DisplayFormat = oAIEditItem.DisplayFormat;
                        }
                        else if (m_oArrayOfAIEditItem.Count < Manager.Design.MaxAiItems)
                        {
                            m_oArrayOfAIEditItem.Insert(m_oArrayOfAIEditItem.Count - 1, oNewAIEditItem);
                        }
                        else if (m_oArrayOfAIEditItem.Contains(null))
                        {
                            m_oArrayOfAIEditItem.Remove(null);
                            m_oArrayOfAIEditItem.Add(oNewAIEditItem);
                        }

                        // Reopens the cell editor and sets the captured editor's EditValue to the
                        // chosen AI number, so the cell shows the new value.
                        grdCtrl.View.ShowEditor();

                        editor.EditValue = oAIEditItem.AINumber;
                    }                          
                }

                // Also reached when the popup data is not EditData or has no Data; the popup then
                // closes and the list is left unchanged.
                IsPopupDataInvalid = false;
                editor.ClosePopup();
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// Popup表示前のタイミング
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        private void PART_Editor_PopupOpening(object sender, DevExpress.Xpf.Editors.OpenPopupEventArgs e)
        {
            // Opening is cancelled unless the active editor is the custom popup. Otherwise each
            // opening gets a fresh EditData wrapping an empty AIEditItem, so the popup starts
            // blank rather than showing the row's current values.
            if (!(grdCtrl.View.ActiveEditor is TELRIVIA.MLV5.Controls.CustomPopupBase))
            {
                IsPopupDataInvalid = true;                
                e.Cancel = true;
                return;
            }

            ((TELRIVIA.MLV5.Controls.CustomPopupBase)grdCtrl.View.ActiveEditor).PopupContentData = new UI.Controls.EditData { Data = new AIEditItem() };
        }

        /// <summary>
        /// 名前ダイアログが表示されたときに実行
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The existing name is selected only if the text box actually received focus.
            if (txtDisplayName.Focus()) txtDisplayName.SelectAll();
        }

        /// <summary>
        /// ヘルプボタンクリック時
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId is not set in this class; its value comes from the base window.
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
    }

    /// <summary>
    /// CellTemplateSelector クラス
    /// </summary>
    public class CellTemplateSelectorOnRegistEanUcc : DataTemplateSelector
    {
        /// <summary>
        /// セルのエディターを動的に切り替える
        /// </summary>
        /// <param name="item">セルのデータ</param>
        /// <param name="container">ContentPresenter.ContentTemplate</param>
        /// <returns>戻り値は選択されたエディターに基づいて変更されます</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only cells of the AINumber column get the "AiEditor" template, looked up from the
            // container's resources. Other columns, items that are not grid cell data, and a
            // missing resource all return null, so the default template applies.
            DevExpress.Xpf.Grid.EditGridCellData oCellData = item as DevExpress.Xpf.Grid.EditGridCellData;
            FrameworkElement oElement = container as FrameworkElement;
            if (oCellData != null && oElement != null)
            {
                // ポップアップの場合リソース取得
                if (oCellData.Column.FieldName == @"AINumber")
                {
                    return oElement.TryFindResource(@"AiEditor") as DataTemplate;
                }
            }
            return null;
        }
    }
}
