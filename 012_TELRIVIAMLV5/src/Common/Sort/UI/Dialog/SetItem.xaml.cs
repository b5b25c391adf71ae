/*
 * Runs a dialog that sets the name and section (header or row) of a new input item, then fills in
 * the Input object bound as its DataContext. The constructor sets a suggested name and uses the
 * sort mode to preset the section dropdown, locking it in the fixed modes. The Loaded handler
 * focuses the name box and selects its text. On OK the name must pass two checks before the Input
 * gets its lengths, IsRow flag and new object ID and the dialog closes with a true result.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using static TELRIVIA.MLV5.Manager;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Sort.UI.Dialog
{
    /// <summary>
    /// SetItem.xaml の相互作用ロジック
    /// </summary>
    public partial class SetItem : ThemedWindowBase
    {
        #region "コンストラクタ"

        /// <summary>
        /// アイテムの登録を行なう。
        /// </summary>
        /// <param name="eRegistSortMode">登録並び替えモード</param>
        public SetItem(EnumRegistSortMode eRegistSortMode, ArrayOfInputObject oInputObjects)
        {
            InitializeComponent();
            this.Title = this.GetString(Const.ResourceKey.Window.Title);
            //未設定名の独自の名前は初期表示とは関係なく設定する
            string strDefValue = this.GetString(Const.ResourceKey.Default.Name);
            // The suggested name comes from InputSetting.GetCreatedNewName, given the default-name
            // resource and the existing input objects. It is set whatever the sort mode.
            this.txtName.Text = TELRIVIA.MLV5.Manager.InputSetting.GetCreatedNewName(strDefValue, oInputObjects);


            // 登録区分
            switch (eRegistSortMode)
            {
                // The user may choose either section. The dropdown starts on the first entry.
                case EnumRegistSortMode.HeaderOrRow:
                    this.drpSection.SelectedIndex = 0;
                    this.drpSection.IsEnabled = true;
                    break;
                // The first entry is forced, and disabling the dropdown keeps it that way.
                case EnumRegistSortMode.HeaderFixed:
                    this.drpSection.SelectedIndex = 0;
                    this.drpSection.IsEnabled = false;
                    break;
                // The second entry is forced and locked. Any other enum value skips the switch,
                // leaving the dropdown as the markup defines it.
                case EnumRegistSortMode.RowFixed:
                    this.drpSection.SelectedIndex = 1;
                    this.drpSection.IsEnabled = false;
                    break;
            }
        }

        #endregion

        #region "イベントメソッド(ダイアログ)"
        /// <summary>
        /// 画面ロードされた時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // 編集フォームにフォーカスを設定する。
            if (this.txtName.Focus())
            {
                // 名称エディタ内の文字列を選択状態にする。
                this.txtName.SelectAll();
            }
        }
        #endregion

        #region "イベントメソッド(ボタン)"

        /// <summary>
        /// OKボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //入力チェック
            string strMessage;
            // The name is checked against the editor's MaxLength and the other fixed arguments. On
            // failure the returned message is shown and the handler returns, so the dialog stays
            // open and the DataContext is untouched.
            if (LibUI.ValidateString(this.txtName.Text, false, 1, this.txtName.MaxLength, EnumValidateType.None,
                    this.GetString(Const.ResourceKey.ItemName.ObjectName), out strMessage) != EnumValidateResult.OK)
            {
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(strMessage, MessageBoxButton.OK);
                return;
            }
            // This second check runs only after the first passes. A true result means the name is
            // rejected, with its own message.
            if (TELRIVIA.MLV5.Manager.Input.IsSpaceObjectName(this.txtName.Text, out strMessage))
            {
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(strMessage, MessageBoxButton.OK);
                return;
            }

            // If the DataContext is not an Input, none of the fields below are set, but the dialog
            // still closes with a true result.
            TELRIVIA.MLV5.Common.Input.Data.Input tInput = this.DataContext as TELRIVIA.MLV5.Common.Input.Data.Input;
            if (tInput != null)
            {
                //可変データの切り出し最大桁は入力長と同じにする
                tInput.InputMaxLength = tInput.InputLength;
                //可変データのバッファサイズも入力長と同じにする
                //ひとまず、切り出し最大桁と同じにしておく
                tInput.VariableLength = tInput.InputLength;
                // With no selected item, IsRow keeps whatever value the Input already had.
                ComboBoxEditItem tDataTypeItem = this.drpSection.SelectedItem as ComboBoxEditItem;
                if (tDataTypeItem != null)
                {
                    // Only the header entry gives a header (IsRow false). Any other selected entry
                    // makes the item a row.
                    if (this.drpItemHeader.Equals(tDataTypeItem))
                    {
                        tInput.IsRow = false;
                    }
                    else
                    {
                        tInput.IsRow = true;
                    }
                }
                // The new object ID is requested only after both name checks pass, so a rejected
                // attempt never asks for one.
                tInput.ObjectID = TELRIVIA.MLV5.Manager.Input.GetInputObjects().GetNewObjectID();

            }

            // ダイアログの返値を設定する。
            this.DialogResult = true;
        }

        /// <summary>
        /// ヘルプボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The help topic comes from this window's HelpId.
                TELRIVIA.MLV5.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                // Any failure while showing help goes to HandleException rather than out of the
                // click handler.
                this.HandleException(ex, true);
            }
         }
        #endregion

        /// <summary>
        /// リソースキーのクラスです。
        /// </summary>
        private class Const
        {
            /// <summary>
            /// メッセージリソースキー定数。
            /// </summary>
            public struct ResourceKey
            {
                /// <summary>既定値リソースキー定数</summary>
                public struct Default
                {
                    /// <summary>
                    /// 項目名
                    /// </summary>
                    public const string Name = "Default.Name";
                }

                /// <summary>項目名リソースキー定数</summary>
                public struct ItemName
                {
                    /// <summary>
                    /// オブジェクト名
                    /// </summary>
                    public const string ObjectName = "ItemName.ObjectName";
                }

                /// <summary>ウィンドウリソースキー定数</summary>
                public struct Window
                {
                    /// <summary>
                    /// タイトル
                    /// </summary>
                    public const string Title = "Window.Title";
                }
            }
        }
    }
}
