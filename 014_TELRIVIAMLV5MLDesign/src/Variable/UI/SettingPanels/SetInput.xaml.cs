/*
 * Drives the settings panel for how a variable gets its input. When built, it hides radio buttons
 * and options according to the file type and the edition. On the first load with a VariableItem as
 * DataContext, it fills the input-type combo, disabling or hiding entries by edition and add type,
 * and shows the tab matching the selected type. DataContextChanged makes sure InputSettings exists
 * and replays that setup when the data arrives after loading; m_bInitialLoad limits the setup to
 * one run and blocks tab switching until it is done. ShowMessageBox hands format checking to the
 * child editor for the current type, and Updating and Updated wrap each edit in an undo backup and
 * commit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.File;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.SettingPanels
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetInput.xaml の相互作用ロジック
    /// </summary>
    public partial class SetInput : LingualUserControl
    {
        #region 定数

        /// <summary>
        /// Holds resource keys for localized messages; btnNewAdd_Click resolves the key below
        /// through GetString together with the error detail.
        /// </summary>
        private class Const
        {
            #region 文字列リソースキー
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const string W_StartMLDesign = "MessageBoxText.W_StartMLDesign"; /// <summary>MLDesignの起動に失敗しました。しばらく経ってから再度お試しください。<br/>Could not start MLDesign. Please try again after a while.<br/>错误发生，请稍候以及再试。</summary>
                }
            }
            #endregion
        }
        #endregion

        #region メンバー変数

        /// <summary>
        /// 初回ロード完了フラグ
        /// </summary>
        public bool m_bInitialLoad;

        /// <summary>
        /// Set by the owner through VariableAddType and read only during the first load, so a Color
        /// value must be in place before then to hide the Graphic input type; changing it later
        /// does not rebuild the items.
        /// </summary>
        EnumVariableAddType m_oVariableAddType;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetInput()
        {
            InitializeComponent();

            #region デザイン時以外
            // Everything below reads application and file state through Manager, so it is skipped
            // when the control is hosted in a designer.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // 「フォームファイル」タイプ
                if (Manager.File.FileType == EnumFileType.FormFile)
                {
                    // 登録共有ファイル
                    lblLocal.Visibility = Visibility.Hidden;
                    rdoLocal.Visibility = Visibility.Hidden;

                    // 登録グローバルファイル
                    lblGlobal.Visibility = Visibility.Hidden;
                    rdoGlobal.Visibility = Visibility.Hidden;

                    // 新規追加
                    btnNewAdd.Visibility = Visibility.Hidden;
                }
                // 「図形画像プロパティファイル」
                else
                {
                    // 登録図形画像（MLDesign管理対象リソース）ファイル
                    lblGraphic.Visibility = Visibility.Hidden;
                    rdoGraphic.Visibility = Visibility.Hidden;
                }

               
                //開発向けのバージョン
                if (Manager.App.IsBasicMode)      
                {
                    // Basic mode turns off the line-feed removal, character removal, character
                    // addition and replace options on the character edit panel; compact edition
                    // alone does not reach this branch.
                    SetEditParameter.IsRemoveLineFeed = false;
                    SetEditParameter.IsRemoveCharacter = false;
                    SetEditParameter.IsAddCharacter = false;
                    SetEditParameter.IsReplace = false;
                    
                }
            }
            #endregion
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 各エディション適用フラグ
        /// </summary>
        public bool IsCompactOrBasic
        {
            get
            {
                // True when compact edition or basic mode is active; Loaded uses it to disable the
                // Hex and Graphic input types, while the constructor restricts edit options only
                // for basic mode.
                if (Manager.App.IsCompactEdition)
                {
                    return true;
                }
                if (Manager.App.IsBasicMode)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 追加種別
        /// </summary>
        public EnumVariableAddType VariableAddType
        {
            get
            {
                return m_oVariableAddType;
            }
            set
            {
                m_oVariableAddType = value;
            }
        }
        #endregion

        #region 依存プロパティ

        /// <summary>
        /// Stays null until the first completed load assigns the list built from the enum; the
        /// private setter means only this control replaces it.
        /// </summary>
        public static readonly DependencyProperty InputTypeItemsProperty = DependencyProperty.Register("InputTypeItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetInput), new PropertyMetadata(null));

        /// <summary>
        /// 入力タイプ項目リスト
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> InputTypeItems
        {
            get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)base.GetValue(InputTypeItemsProperty); }
            private set { base.SetValue(InputTypeItemsProperty, value); }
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
                // Yields null both when no DataContext is set and when it is some other type, so
                // each null check here covers both cases.
                return this.DataContext as VariableItem;
            }
        }

        #endregion

        #region パブリック関数

        /// <summary>
        /// 入力設定の書式チェック
        /// </summary>
        /// <returns>
        /// true：チェック結果OK ,false：チェック結果NG
        /// </returns>
        public bool ShowMessageBox()
        {
            // 編集パラメータ
            if (MyData.InputSettings.InputType == EnumVariableInputType.Char)
            {
                // MyData and its InputSettings must be non-null when this is called;
                // DataContextChanged creates InputSettings once a VariableItem is bound. Only Char
                // and Graphic have a check, so Hex and any other type fall through to false.
                if (SetEditParameter.ShowMessageBox() == true)
                {
                    return true;
                }
            }
            // 図形画像
            else if (MyData.InputSettings.InputType == EnumVariableInputType.Graphic)
            {
                if (SetEditParameterGraphic.ShowMessageBox() == true)
                {
                    return true;
                }
            }
            return false;
        }


        #endregion

        #region 内部関数

        /// <summary>
        /// タブを表示する
        /// </summary>
        void ShowTab()
        {
            // With nothing selected, or before the items are bound, SelectedValue is not an
            // input-type value and the tabs are left as they are.
            if (!(cmbInputType.SelectedValue is EnumVariableInputType))
            {
                return;
            }

            EnumVariableInputType oEnumVariableInputType = (EnumVariableInputType)cmbInputType.SelectedValue;

            // Each known type shows exactly one of the three tabs, hides the other two and selects
            // it; switching from Char to Hex, for example, hides the edit-parameter tab and shows
            // the binary one.
            switch (oEnumVariableInputType)
            {
                // 編集パラメータ
                case EnumVariableInputType.Char:

                    //画像タブ非表示
                    tabItemGraphic.Visibility = Visibility.Hidden;
                    //バイナリ入力タブ非表示
                    tabItemBinary.Visibility = Visibility.Hidden;
                    //編集パラメータタブが選択されるように設定
                    tabItemEditPram.Visibility = Visibility.Visible;
                    tabCtrl.SelectedItem = tabItemEditPram;
                    break;

                // バイナリ
                case EnumVariableInputType.Hex:
                    //画像タブ非表示
                    tabItemGraphic.Visibility = Visibility.Hidden;
                    
                    //バイナリ入力タブが選択されるように設定
                    tabItemBinary.Visibility = Visibility.Visible;
                    //編集パラメータタブ非表示
                    tabItemEditPram.Visibility = Visibility.Hidden;
                    tabCtrl.SelectedItem = tabItemBinary;
                    break;

                // 画像
                case EnumVariableInputType.Graphic:
                    //画像タブが選択されるように設定
                    tabItemGraphic.Visibility = Visibility.Visible;
                    //バイナリ入力タブ非表示
                    tabItemBinary.Visibility = Visibility.Hidden;
                    //編集パラメータタブ非表示
                    tabItemEditPram.Visibility = Visibility.Hidden;
                    tabCtrl.SelectedItem = tabItemGraphic;
                    break;
                default:
                    break;
            }
        }

        #endregion 

        #region イベントハンドラ

        /// <summary>
        /// コントロールロード
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setup runs at most once per control instance, and only once a VariableItem is
                // present.
                if(!m_bInitialLoad)
                {
                    // コントロールにバインドしているデータの取得
                    if (this.MyData == null)
                    {
                        // The flag stays unset while the DataContext is null, so the setup runs
                        // from DataContextChanged once the data is assigned.
                        return;
                    }

                    // デザイン時以外
                    if (!DesignerProperties.GetIsInDesignMode(this))
                    {
                        // 入力タイプ
                        InputTypeItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumVariableInputType));

                        // The list is freshly built just above, so these adjustments apply only to
                        // it; in compact or basic mode Hex and Graphic stay listed but cannot be
                        // chosen.
                        if (IsCompactOrBasic == true)
                        {
                            LibUI.SetIsEnabledItemSource(this.InputTypeItems, EnumVariableInputType.Hex, false);
                            LibUI.SetIsEnabledItemSource(this.InputTypeItems, EnumVariableInputType.Graphic, false);
                        }

                        if (VariableAddType == EnumVariableAddType.Color)
                        {
                            LibUI.SetVisibilityItemSource(this.InputTypeItems, EnumVariableInputType.Graphic, Visibility.Hidden);
                        }
                    }
                    // Gives the character edit panel its target as a pair of object kind and the
                    // bound VariableItem; this happens outside the design-mode check.
                    SetEditParameter.ThisItem = new object[] { EnumEditObjectType.Variable, this.MyData };
                    //タブの表示
                    ShowTab();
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
                    // Set even when setup threw and HandleException ran, as long as data is bound,
                    // so a failed setup is not retried on later loads or data changes.
                    m_bInitialLoad = true;
                }
            }

        }

        /// <summary>
        ///  画面表示時、表示データ変更時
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

                // Creates empty input settings before bound controls and ShowMessageBox read
                // InputType from them.
                if (this.MyData.InputSettings == null)
                {
                    this.MyData.InputSettings = new InputSettings();
                }

                // Runs the setup that Loaded skipped when the data arrived after loading.
                if (!m_bInitialLoad && this.IsLoaded)
                {
                    // Null event args are passed because Loaded does not use them; when the
                    // control is not yet loaded, the setup is left to UserControl_Loaded.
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
        /// 入力タイプ　変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cmbInputType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Selection changes raised while items and bindings are first set up are ignored;
            // Loaded ends with its own ShowTab call to set the initial tab.
            if (!m_bInitialLoad)
            {
                return;
            }
            //タブの表示
            ShowTab();
        }

        /// <summary>
        /// 新規追加　クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnNewAdd_Click(object sender, RoutedEventArgs e)
        {
            string sErrorDetail;
            // Requests a new graphic with empty string arguments and no extra object; only
            // EnumResult.Error is reported, with the error detail formatted into the localized
            // message.
            EnumResult result = Manager.File.StartMLDesign(File.EnumStartMLDesignType.CreateGraphic, "", null, "", out sErrorDetail);

            if (result == EnumResult.Error)
            {
                MessageBoxBase.ShowErrorLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_StartMLDesign, sErrorDetail));
            }
        }

        void Updating(object sender, EventArgs e)
        {
            // Backup is taken before an edit and Commit in Updated after it, so the two must fire
            // in that order for each change.
            DialogUndoRedoManager.Backup(this);
        }

        void Updated(object sender, EventArgs e)
        {
            DialogUndoRedoManager.Commit(this);
        }

        #endregion


    }
}
