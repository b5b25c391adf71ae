/*
 * Validates a comma-separated list of single characters for a free sequence number setting and
 * hooks that editor's changes into dialog undo/redo. ShowMessageBox runs the checks in a fixed
 * order: the text box's own check, then empty text, comma structure, per-item length and
 * duplicates, and finally the nested detail control's check. It returns true as soon as one check
 * stops the flow, after showing a warning and, for this control's checks, focusing the text box.
 * Updating and Updated bracket each edit with a backup and a commit.
 */
using System.Windows;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
    /// <summary>
    /// SetSequenceCharacter.xaml の相互作用ロジック
    /// </summary>
    public partial class SetSequenceCharacter : LingualUserControl
    {
        /// <summary>
        /// リソースキー定数
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソースキーのパスを定義する構造体
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// 項目名
                /// </summary>
                public struct ItemName
                {
                    /// <summary>
                    /// 自由連番
                    /// </summary>
                    public const string SequenceCharText = "ItemName.SequenceCharText";  // 自由連番
                }

                /// <summary>
                /// メッセージ
                /// </summary>
                public struct MessageBoxText
                {
                    public const string W_SequenceChar = "MessageBoxText.W_SequenceChar";  // 自由連番を入力してください
                    public const string W_CommaError = "MessageBoxText.W_CommaError";  // カンマの数が不正です。
                    public const string W_SequenceCharLength = "MessageBoxText.W_SequenceCharLength";  // 入力可能な最大文字数は1文字です。
                    public const string Q_SequenceCharDuplication = "MessageBoxText.Q_SequenceCharDuplication";  // 同じ文字が登録されています。

                }
            }
        }

        /// <summary>
        /// 自由連番設定情報のデータ
        /// </summary>
        private Common.Variable.Data.SequenceCharSettings MyData { get { return DataContext as Common.Variable.Data.SequenceCharSettings; } }

        /// <summary>
        /// 連続シリアル番号設定情報
        /// </summary>
        public Common.Variable.Data.SequenceDetailSettings SequenceDetailSettings
        {
            // Stored through GetValue and SetValue so bindings can supply the detail settings; the
            // registered default is null.
            get { return (Common.Variable.Data.SequenceDetailSettings)GetValue(SequenceDetailSettingsProperty); }
            set { SetValue(SequenceDetailSettingsProperty, value); }
        }

        /// <summary>
        /// 依存関係プロパティ
        /// </summary>
        public static readonly DependencyProperty SequenceDetailSettingsProperty =
           DependencyProperty.Register("SequenceDetailSettings", typeof(Common.Variable.Data.SequenceDetailSettings), typeof(SetSequenceCharacter), new PropertyMetadata(null));



        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetSequenceCharacter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ｺﾝﾄﾛｰﾙ値のﾁｪｯｸ
        /// </summary>
        /// <returns>OK?(True)/NG?(False)</returns>
        public bool ShowMessageBox()
        {
            // A true result from the text box's own check ends validation at once, without further
            // messages from this method.
            if (txtSequenceCharText.ShowMessageBox()) return true;

            // MyData is the DataContext cast with "as", so this line expects the DataContext to be
            // a SequenceCharSettings; any other object makes MyData null.
            if (string.IsNullOrEmpty(MyData.SequenceCharText))
            {
                // 自由連番を入力してください
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SequenceChar), MessageBoxButton.OK, null, "#AppName#");
                txtSequenceCharText.Focus();
                return true;
            }

            // For example, "A,B,C" splits into three items and "A,B," into "A", "B" and a trailing
            // empty item.
            string[] charList = MyData.SequenceCharText.Split(',');

            //カンマが含まれていない場合はエラー
            if (charList.Length <= 1)
            {
                // カンマの数が不正です。
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_CommaError), MessageBoxButton.OK, null, "#AppName#");
                txtSequenceCharText.Focus();
                return true;
            }

            // An empty item is accepted only in the last position, so a single trailing comma
            // passes: "A,,B" fails at index 1, and "A,B,," fails at index 2 because two empty
            // items follow.
            for (int i = 0; i < charList.Length; i++)
            {
                if (string.IsNullOrEmpty(charList[i]))
                {
                    if (i != charList.Length - 1)
                    {
                        // カンマの数が不正です。
                        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_CommaError), MessageBoxButton.OK, null, "#AppName#");
                        txtSequenceCharText.Focus();
                        return true;
                    }
                }
                else
                {
                    //1文字じゃなかったらエラー
                    if (charList[i].Length != 1)
                    {
                        // 入力可能な最大文字数は1文字です。
                        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SequenceCharLength), MessageBoxButton.OK, null, "#AppName#");
                        txtSequenceCharText.Focus();
                        return true;
                    }
                }
            }

            // 重複確認
            bool check = false;
            // The outer loop ends once a duplicate is found, and the inner break stops the current
            // scan, so one match is enough. At most one empty item can reach here, so an empty
            // item never matches another. For "A,B,A", i = 0 matches j = 2.
            for (int i = 0; i < charList.Length && !check; i++)
            {
                for (int j = 0; j < charList.Length; j++)
                {
                    if (i == j)
                    {
                        continue;
                    }

                    if (charList[i].Equals(charList[j]))
                    {
                        check = true;
                        break;
                    }
                }
            }

            if (check)
            {
                // Duplicates are a question rather than an error: OK continues to the detail check
                // and Cancel stops here with focus on the text box.
                if (MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.Q_SequenceCharDuplication), MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
                {
                    txtSequenceCharText.Focus();
                    return true;
                }
            }

            // The nested detail settings are checked only after every check on the character list
            // has passed.
            if (SetSequenceDetail.ShowMessageBox())
            {
                return true;
            }
            
            // False means every check passed, or the user accepted the duplicate warning with OK.
            return false;
        }

        #region コントロールのﾊﾞﾘﾃﾞｰｼｮﾝ

        /// <summary>
        /// 自由連番
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSequenceCharText_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // ﾊﾞﾘﾃﾞｰｼｮﾝの実施
            EnumValidateResult result = LibUI.ValidateString(
                e.Value,  // ﾊﾞﾘﾃﾞｰｼｮﾝ対象値
                true,  // 必須入力ﾁｪｯｸ(true):実施する, (false):実施しない
                1,  // 指定文字数以下か?(null:ﾁｪｯｸしない)
                null,  // 指定文字数以上か?(null:ﾁｪｯｸしない)
                EnumValidateType.SequenceChar,  // 文字ﾊﾞﾘﾃﾞｰｼｮﾝ種別
                this.GetString(Const.ResourceKeys.ItemName.SequenceCharText),  // 項目名
                out string errMessage);  // ﾃｷｽﾄﾎﾞｯｸｽにｾｯﾄするｴﾗｰﾒｯｾｰｼﾞ
            // EmptyOK counts as valid alongside OK; any other result marks the editor invalid with
            // a warning-level error carrying the message from ValidateString.
            if (result != EnumValidateResult.OK && result != EnumValidateResult.EmptyOK)
            {
                e.IsValid = false;
                e.SetError(errMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }
            e.IsValid = true;
        }
        #endregion

        /// <summary>
        /// ｺﾝﾄﾛｰﾙの更新前ｲﾍﾞﾝﾄﾊﾝﾄﾞﾗｰ
        /// </summary>
        private void Updating( object sender, System.EventArgs e )
        {
            // Runs before the control changes, so the state saved here is the one the undo manager
            // can return to.
            DialogUndoRedoManager.Backup( this );
        }

        /// <summary>
        /// ｺﾝﾄﾛｰﾙの更新後ｲﾍﾞﾝﾄﾊﾝﾄﾞﾗｰ
        /// </summary>
        private void Updated( object sender, System.EventArgs e )
        {
            // Pairs with the Backup in Updating; calling Commit without a matching Backup leaves
            // the undo step unbracketed.
            DialogUndoRedoManager.Commit( this );
        }
    }
}
