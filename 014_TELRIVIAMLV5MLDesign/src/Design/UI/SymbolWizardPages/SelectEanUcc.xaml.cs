/*
 * Wizard page that lists the built-in AI templates followed by the user's own EAN/UCC templates,
 * and lets the user pick one or add, edit or delete custom entries. The shown list is rebuilt by
 * UpdateConfigurationView: first the templates from the common settings, then those from the
 * EAN/UCC setting. Each command handler changes the EAN/UCC setting, saves it, and refreshes the
 * list only if the save succeeds. Because the EAN/UCC entries always follow the common ones, a
 * list index maps to an EAN/UCC index by subtracting the count of common templates.
 */
using TELRIVIA.MLV5.Common.App.Data;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.UI.Dialog;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.SymbolWizardPages
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 合成シンボル構成選択ページ
    /// </summary>
    public partial class SelectEanUcc : LingualUserControl
    {
        #region メンバー変数
        /// <summary>
        /// Combined view list bound to lstTemplate; the same instance is cleared and refilled on
        /// every refresh.
        /// </summary>
        private ArrayOfAITemplateInfo m_oConfiguration = new ArrayOfAITemplateInfo();

        /// <summary>
        /// Shared by all instances; the matching Executed and CanExecute handlers below give each
        /// command its behavior.
        /// </summary>
        public static RoutedCommand AddCommand = new RoutedCommand();
        public static RoutedCommand EditCommand = new RoutedCommand();
        public static RoutedCommand DeleteCommand = new RoutedCommand();

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectEanUcc()
        {
            InitializeComponent();
            // Fill the list before selecting index 0, so the first template is selected when the
            // page opens.
            UpdateConfigurationView();
            lstTemplate.SelectedIndex = 0;
        }
        #endregion

        #region 公開関数
        /// <summary>
        /// 妥当性検証
        /// </summary>
        public bool Validate(out string sError)
        {
            // A choice is required before the wizard can move on.
            if (lstTemplate.SelectedItems.Count == 0)
            {
                sError = GetString("EanUccNotSelected.ValidationError");
                return false;
            }

            sError = string.Empty;
            return true;
        }

        /// <summary>
        /// 選択構成情報を取得
        /// </summary>
        public AITemplateInfo GetConfiguration()
        {
            // Returns null when nothing is selected or the selection is not an AITemplateInfo.
            if (lstTemplate.SelectedItem != null)
            {
                var ret = lstTemplate.SelectedItem as AITemplateInfo;
                if (ret != null) return ret;
            }
            return null;
        }
        #endregion

        #region プライベート関数
        /// <summary>
        /// コンフィグビューを更新する
        /// </summary>
        private void UpdateConfigurationView()
        {
            // Clear first so that repeated refreshes do not duplicate entries.
            m_oConfiguration.Clear();

            var oAITemplatesOrg = MLDesign.Manager.App.CommonSettings.AITemplateInfos;
            foreach (var oElement in oAITemplatesOrg)
            {
                m_oConfiguration.Add(oElement);
            }

            //EAN設定ファイルをロード
            MLDesign.Manager.App.LoadEanUccSetting();
            // Read only after LoadEanUccSetting, so the list reflects the freshly loaded setting.
            var oAITemplates = MLDesign.Manager.App.EanUccSetting.AITemplateInfos;
            foreach (var oElement in oAITemplates)
            {
                m_oConfiguration.Add(oElement);
            }

            // Reassigned on each refresh so the list control rebinds to the refilled collection.
            lstTemplate.ItemsSource = m_oConfiguration;
        }
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// ウィンドウが表示されたら呼ばれる
        /// </summary>
        private void LingualUserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Deferred through the dispatcher so focus is set after the Loaded processing
            // finishes, not during it.
            Dispatcher.BeginInvoke((Action)(() => { lstTemplate.Focus(); }), new object[] { });
        }

        private void AddCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A null argument opens the editor for a new entry.
                var oEditor = new RegistEanUcc(null);
                if (oEditor.ShowDialog() == EnumResult.OK)
                {
                    var oElement = oEditor.DataContext as AITemplateInfo;
                    if (oElement != null)
                    {
                        //設定を更新
                        MLDesign.Manager.App.EanUccSetting.AITemplateInfos.Add(oElement);

                        //設定ファイルを保存
                        if (MLDesign.Manager.App.SaveEanUccSetting())
                        {
                            UpdateConfigurationView();
                            // New entries are appended to the EAN/UCC list, which is shown last,
                            // so the new item is at the final index.
                            lstTemplate.SelectedIndex = m_oConfiguration.Count - 1;
                        }
                    }
                }
            }
            catch (Exception e2)
            {
                HandleException(e2, false);
            }
        }

        private void AddCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //カスタマイズ可能なエントリー数を求める
            int nCount = m_oConfiguration.Count(oElement => oElement.CanCustomize);
            // Adding stays enabled only while customizable entries number fewer than
            // MaxAiComposition; for example, with a limit of 5 and 5 custom entries, Add is
            // disabled.
            if (nCount < Manager.Design.MaxAiComposition)
            {
                e.CanExecute = true;
                return;
            }
            e.CanExecute = false;
        }

        private void EditCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var nIndex = lstTemplate.SelectedIndex;
                if (nIndex < 0) return;

                // The editor gets the selected template; on OK its DataContext holds the edited
                // result.
                var oEditor = new RegistEanUcc(m_oConfiguration[nIndex]);
                if (oEditor.ShowDialog() == EnumResult.OK)
                {
                    var oElement = oEditor.DataContext as AITemplateInfo;
                    if (oElement != null)
                    {
                        //設定を更新
                        int nEanUccOffset = nIndex - MLDesign.Manager.App.CommonSettings.AITemplateInfos.Count();

                         //リストを置き換える
                        MLDesign.Manager.App.EanUccSetting.AITemplateInfos.RemoveAt(nEanUccOffset);
                        // Remove then Insert at the same offset replaces the entry in place and
                        // keeps its position. For example, with 3 common templates and selected
                        // index 5, the offset is 2.
                        MLDesign.Manager.App.EanUccSetting.AITemplateInfos.Insert(nEanUccOffset, oElement);

                        //設定ファイルを保存
                        if (MLDesign.Manager.App.SaveEanUccSetting())
                        {
                            UpdateConfigurationView();
                            // The edited entry stays at the same list index, so the selection is
                            // restored to it.
                            lstTemplate.SelectedIndex = nIndex;
                        }
                    }
                }
            }
            catch (Exception e2)
            {
                HandleException(e2, false);
            }
        }

        private void EditCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (lstTemplate.SelectedItem != null)
            {
                var oElement = lstTemplate.SelectedItem as AITemplateInfo;
                if (oElement != null)
                {
                    // Only customizable entries can be edited.
                    e.CanExecute = oElement.CanCustomize;
                    return;
                }
            }

            e.CanExecute = false;
        }

        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                //システム付属のエントリーは削除しない
                if (lstTemplate.SelectedItem != null)
                {
                    var oElement = lstTemplate.SelectedItem as AITemplateInfo;
                    // Contains limits deletion to entries held in the EAN/UCC setting, so entries
                    // from the common settings are never removed.
                    if (oElement != null && MLDesign.Manager.App.EanUccSetting.AITemplateInfos.Contains(oElement))
                    {
                        //設定を更新
                        MLDesign.Manager.App.EanUccSetting.AITemplateInfos.Remove(oElement);

                        //設定ファイルを保存
                        if (MLDesign.Manager.App.SaveEanUccSetting())
                        {
                            UpdateConfigurationView();
                            // Clear the selection because the deleted item no longer exists.
                            lstTemplate.SelectedIndex = -1;
                        }
                    }
                }
            }
            catch (Exception e2)
            {
                HandleException(e2, false);
            }
        }

        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (lstTemplate.SelectedItem != null)
            {
                var oElement = lstTemplate.SelectedItem as AITemplateInfo;
                if (oElement != null)
                {
                    // The Delete command is enabled only for customizable entries.
                    e.CanExecute = oElement.CanCustomize;
                    return;
                }
            }

            e.CanExecute = false;
        }
        #endregion
    }
}
