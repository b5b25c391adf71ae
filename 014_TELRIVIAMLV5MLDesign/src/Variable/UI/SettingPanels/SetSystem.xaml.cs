/*
 * Drives the settings panel for system variables, where a type combo chooses between print count,
 * print step count and layout name, and one tab per type is shown. On the first load with a
 * VariableItem as DataContext, it fills the combo from the system-type enum, shows the matching
 * tab and restricts the items and table conversion by file type. DataContextChanged creates
 * SystemSettings when it is absent and replays that setup when the data arrives after loading,
 * with m_bInitialLoad limiting it to one run. When the type combo changed, Updated recalculates
 * the editable variable length before committing the undo step begun in Updating.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.File;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.SettingPanels
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetSystem.xaml の相互作用ロジック
    /// </summary>
    public partial class SetSystem : LingualUserControl
    {
        #region メンバー変数
        /// <summary>
        /// 初回ロード完了フラグ
        /// </summary>
        public bool m_bInitialLoad;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetSystem()
        {
            InitializeComponent();

            //開発向けのバージョン
            if (Manager.App.IsBasicMode)
            {
                // Basic mode turns off the same four edit options on both counter panels; unlike
                // SetInput, this constructor has no design-mode check around the Manager access.
                SetEditParameterPrintCnt.IsRemoveLineFeed = false;
                SetEditParameterPrintCnt.IsRemoveCharacter = false;
                SetEditParameterPrintCnt.IsAddCharacter = false;
                SetEditParameterPrintCnt.IsReplace = false;
                SetEditParameterPrintNum.IsRemoveLineFeed = false;
                SetEditParameterPrintNum.IsRemoveCharacter = false;
                SetEditParameterPrintNum.IsAddCharacter = false;
                SetEditParameterPrintNum.IsReplace = false;

            }
        }
        #endregion

        #region 依存プロパティ

        /// <summary>
        /// Stays null until the first completed load assigns the list built from the enum; only
        /// this control can replace it.
        /// </summary>
        public static readonly DependencyProperty SystemTypeItemsProperty = DependencyProperty.Register("SystemTypeItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetSystem), new PropertyMetadata(null));

        /// <summary>
        /// システム種別項目リスト
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> SystemTypeItems
        {
            get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)base.GetValue(SystemTypeItemsProperty); }
            private set { base.SetValue(SystemTypeItemsProperty, value); }
        }
        #endregion

        #region 内部プロパティ

        /// <summary>
        /// 各コントロールにバインドしているデータの取得
        /// </summary>
        VariableItem MyData
        {
            get
            {
                // Null when DataContext is missing or is not a VariableItem, and every null check
                // here relies on that.
                return this.DataContext as VariableItem;
            }
        }

        #endregion

        #region パブリック関数

        /// <summary>
        /// システム設定の書式チェック
        /// </summary>
        /// <returns>
        /// true：チェック結果OK ,false：チェック結果NG
        /// </returns>
        public bool ShowMessageBox()
        {
            // プリント枚数カウント値　or　プリント刻み枚数カウント値
            switch (MyData.SystemSettings.SystemType)
            {
                // プリント枚数カウント値
                case EnumSystemType.PrintNumber:
                    // MyData and its SystemSettings must be set before this is called;
                    // DataContextChanged creates SystemSettings once a VariableItem is bound.
                    if (SetEditParameterPrintCnt.ShowMessageBox() == true)
                    {
                        return true;
                    }
                    break;
                // プリント刻み枚数カウント値
                case EnumSystemType.TotalPrintNumber:
                    if (SetEditParameterPrintNum.ShowMessageBox() == true)
                    {
                        return true;
                    }
                    break;

            }
            // Reached for LayoutName, for any other type, and when the chosen panel's check does
            // not return true.
            return false;
        }

        #endregion

        #region 内部関数

        /// <summary>
        /// タブを表示する
        /// </summary>
        void ShowTab()
        {
            // Nothing changes while no system-type value is selected.
            if (!(cmbSystemType.SelectedValue is EnumSystemType))
            {
                return;
            }
            EnumSystemType oEnumSystemType = (EnumSystemType)cmbSystemType.SelectedValue;

            // Each of the three types shows its own tab, hides the other two and selects it; there
            // is no default, so other values leave the tabs untouched.
            switch (oEnumSystemType)
            {
                // プリント枚数カウント値
                case EnumSystemType.PrintNumber:
                    tabItemPrintCnt.Visibility = Visibility.Visible;
                    tabItemPrintNum.Visibility = Visibility.Hidden;
                    tabItemLayoutName.Visibility = Visibility.Hidden;
                    tabCtrl.SelectedItem = tabItemPrintCnt;
                    break;

                // プリント刻み枚数カウント値
                case EnumSystemType.TotalPrintNumber:
                    tabItemPrintCnt.Visibility = Visibility.Hidden;
                    tabItemPrintNum.Visibility = Visibility.Visible;
                    tabItemLayoutName.Visibility = Visibility.Hidden;
                    tabCtrl.SelectedItem = tabItemPrintNum;
                    break;

                // レイアウト名称
                case EnumSystemType.LayoutName:
                    tabItemPrintCnt.Visibility = Visibility.Hidden;
                    tabItemPrintNum.Visibility = Visibility.Hidden;
                    tabItemLayoutName.Visibility = Visibility.Visible;
                    tabCtrl.SelectedItem = tabItemLayoutName;
                    break;
            }
        }

        #endregion


        #region イベントハンドラ

        /// <summary>
        /// ユーザーコントロールロード
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // This runs only once. If the DataContext is null, the flag stays unset and
                // DataContextChanged runs the setup once the data is assigned.
                if (!m_bInitialLoad)
                {
                    // コントロールにバインドしているデータの取得
                    if (this.MyData == null)
                    {
                        return;
                    }

                    // システム種別
                    SystemTypeItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumSystemType));

                    // システム種別　初期化
                    ShowTab();

                    // フォームファイル
                    if (Manager.File.FileType == EnumFileType.FormFile)
                    {
                        // Form files keep only PrintNumber selectable, while TotalPrintNumber and
                        // LayoutName stay in the list but disabled; this runs after ShowTab, so
                        // the tab already shown is not changed.
                        LibUI.SetIsEnabledItemSource(this.SystemTypeItems, EnumSystemType.TotalPrintNumber, false);
                        LibUI.SetIsEnabledItemSource(this.SystemTypeItems, EnumSystemType.LayoutName, false);
                    }

                    // 図形ファイル
                    if (Manager.File.FileType == EnumFileType.GraphicFile)
                    {
                        // Graphic files turn off table conversion on both counter panels.
                        SetEditParameterPrintCnt.IsTableConvert = false;
                        SetEditParameterPrintNum.IsTableConvert = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // 捕捉した例外の処理
                this.HandleException(ex);
            }
            finally
            {
                //初期化が完了した場合
                if (this.MyData != null)
                {
                    // Set even after a caught exception, as long as data is bound, so a failed
                    // setup is not retried.
                    m_bInitialLoad = true;
                }
            }
        }

        /// <summary>
        /// 画面表示時、表示データ変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // コントロールにバインドしているデータの取得
                if (this.MyData == null)
                {
                    return;
                }

                // システム情報　未設定時
                if (this.MyData.SystemSettings == null)
                {
                    // Creates empty system settings before bound controls and ShowMessageBox read
                    // SystemType.
                    this.MyData.SystemSettings = new SystemSettings();
                }

                // Runs the setup that Loaded skipped when the data arrived after loading.
                if (!m_bInitialLoad && this.IsLoaded)
                {
                    // Null event args are fine because Loaded ignores them; when the control is
                    // not yet loaded, the setup is left to UserControl_Loaded.
                    UserControl_Loaded(this, null);
                }
            }
            catch (Exception ex)
            {
                // 捕捉した例外の処理
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// システム種別　変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cmbSystemType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Selection changes raised during the initial binding are ignored; Loaded calls
            // ShowTab itself.
            if (!m_bInitialLoad)
            {
                return;
            }
            //タブの表示
            ShowTab();
        }

        void Updating(object sender, EventArgs e)
        {
            // Backup precedes each edit, and Commit in Updated follows it.
            DialogUndoRedoManager.Backup(this);
        }

        void Updated(object sender, EventArgs e)
        {

            //テーブル参照又は固定値参照でシステム変数を使用した際、印字可能文字数を正しく判定できるように変更 
            if (cmbSystemType.Equals(sender) == true)
            {
                // Only changes raised by the system-type combo trigger the length recalculation,
                // and it runs before Commit, so it falls between the Backup and the Commit.
                Manager.Variable.SetEditVariableLength(this);
            }
            
            DialogUndoRedoManager.Commit(this);
        }

        #endregion
    }
}
