/*
 * A WPF user control for editing a PriceRoundSettings object held in its DataContext. When it
 * loads, it fills two dependency-property lists with combo box items built from the
 * EnumInputExponentPos and EnumInputRoundType enums, so the XAML can bind to them. The length spin
 * edit is checked in its Validate handler. Callers then use ShowMessageBox to ask that spin edit
 * whether its value is acceptable.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.EditDisplayPanels
{
    /// <summary>
    /// 桁指定丸め設定の設定内容を編集するユーザコントロール
    /// </summary>
    public partial class SetPriceRound : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        //------------------------------------------------------------
        #region		定数
        private class Const
        {
            public struct ResourceKeys
            {
                public struct ItemName
                {
                    /// <summary>
                    /// Resource key passed to GetString in spnLengthValidate, so the error message
                    /// names the length item in the current language.
                    /// </summary>
                    public const string Length = "ItemName.Length";
                }
            }
        }
        #endregion	定数

        //------------------------------------------------------------
        #region		インスタンス変数
        #endregion	インスタンス変数

        //------------------------------------------------------------
        #region		プロパティ
        /// <summary>
        /// 小数点以下の丸める桁位置の選択肢用アイテムのリストを取得する
        /// </summary>
        public List<ComboBoxEditItem> InputExponentPosItems
        {
            // Holds null until UserControlLoaded assigns a list, because the registered default is
            // null.
            get { return GetValue(InputExponentPosItemsProperty) as List<ComboBoxEditItem>; }
            // The setter is private, so the list can only be assigned from inside this control, in
            // UserControlLoaded.
            private set { SetValue(InputExponentPosItemsProperty, value); }
        }
        public static readonly DependencyProperty InputExponentPosItemsProperty =
            DependencyProperty.Register("InputExponentPosItems", typeof(List<ComboBoxEditItem>), typeof(SetPriceRound), new PropertyMetadata(null));

        /// <summary>
        /// 丸め方法の選択肢用アイテムのリストを取得する
        /// </summary>
        public List<ComboBoxEditItem> InputRoundTypeItems
        {
            get { return GetValue(InputRoundTypeItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(InputRoundTypeItemsProperty, value); }
        }
        public static readonly DependencyProperty InputRoundTypeItemsProperty =
            DependencyProperty.Register("InputRoundTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetPriceRound), new PropertyMetadata(null));

        /// <summary>
        /// Yields null when DataContext is unset or is not a PriceRoundSettings, and each handler
        /// then returns early.
        /// </summary>
        private PriceRoundSettings MyData
        {
            get { return (DataContext as PriceRoundSettings); }
        }
        #endregion	プロパティ

        //------------------------------------------------------------
        #region		コンストラクタ
        public SetPriceRound()
        {
            // Builds the XAML tree, including spnLength, which ShowMessageBox and the Validate
            // handler read.
            InitializeComponent();
        }
        #endregion	コンストラクタ

        //------------------------------------------------------------
        #region		パブリックメソッド

        /// <summary>
        /// エラーチェックを行い、エラーがあればエラー内容を表示する
        /// </summary>
        /// <returns>true : チェックＯＫ、false : チェックＮＧ</returns>
        public bool ShowMessageBox()
        {
            // 長さスピンエディットのチェック
            if (spnLength.ShowMessageBox())
            {
                // Only the length spin edit is checked, so its result alone decides the outcome.
                return true;
            }

            return false;
        }
        #endregion	パブリックメソッド

        //------------------------------------------------------------
        #region		プライベートメソッド
        #endregion	プライベートメソッド


        //------------------------------------------------------------
        #region		イベントハンドラ

        /// <summary>
        /// コントロールロード完了後
        /// </summary>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // DataContext未設定時は何もしない
            if (MyData == null) return;

            // 小数点以下の丸める桁位置の選択肢用アイテムのリストを取得
            InputExponentPosItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumInputExponentPos));

            // 丸め方法の選択肢用アイテムのリストを取得
            InputRoundTypeItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumInputRoundType));
        }

        /// <summary>
        /// 長さスピンエディットのチェック処理
        /// </summary>
        private void spnLengthValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // 最小値＝最大値＝1で固定
            const int defaultExponentLength = 1;

            // DataContext未設定時は何もしない
            if (MyData == null) return;

            // 入力必須項目、数値、入力範囲のチェック
            if (LibUI.ValidateNumber(e.Value, defaultExponentLength, defaultExponentLength,
                                     spnLength.MinValue, spnLength.MaxValue,
                                     GetString(Const.ResourceKeys.ItemName.Length),
                                     out string errorMes) != EnumValidateResult.OK)
            {
                // Marking the value invalid with the Warning error type shows errorMes on the spin
                // edit. The return leaves IsValid false.
                e.IsValid = false;
                e.SetError(errorMes, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }

            // This is reached only when ValidateNumber returns EnumValidateResult.OK.
            e.IsValid = true;
        }
        #endregion	イベントハンドラ
    }
}
