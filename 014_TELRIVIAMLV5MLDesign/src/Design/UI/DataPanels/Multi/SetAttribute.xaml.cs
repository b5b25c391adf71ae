/*
 * Attribute section for a multi-selection, reading its data as a MultiObject from DataContext.
 * ShowInitial shows or hides the rotation row, the mouse-operation toggle and the position group
 * according to whether the selection has an inside object. OnDataPropertyChanged reacts to a
 * MultiCondition change by enabling the print-detail button only in Condition mode and then
 * checking every object's print-condition settings for errors.
 */
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi
{
    /// <summary>
    /// 属性設定コントロール
    /// </summary>
    public class SetAttribute : Base.AttributeBase
    {
        #region PrivateVal
        /// <summary>
        /// データ
        /// </summary>
        protected ArrayOfDesignObject m_oDatas;
        #endregion

        #region Constructor
        /// <summary>
        /// 初期化
        /// </summary>
        public SetAttribute(bool bIsFocusable = false)
        {
        }
        #endregion

        #region PublicMethod
        /// <summary>
        /// フォーカスを回転のDropdownに設定する
        /// </summary>
        public void SetFocus()
        {
            // Panel.Show calls this when the color section is absent, so focus lands on the
            // rotation dropdown.
            drpRotation.Focus();
        }
        #endregion

        #region ProtectedMethod
        /// <summary>
        /// 画面内容を初期化する
        /// </summary>
        protected override void ShowInitial()
        {
            //各共通項目の初期値設定
            base.ShowInitial();

            // Any DataContext that is not a MultiObject gives null here, and the rows below then
            // keep their current layout.
            MultiObject oData = DataContext as MultiObject;
            if (oData != null)
            {
                //回転、マウスモードにON/OFF
                if (oData.DesignObjects.HasInsideObject)
                {
                    // The parameterless GridLength has unit type Auto, so the rotation row sizes
                    // to its content; GridLength(0) in the other branch collapses it to zero
                    // pixels.
                    rowRotate.Height = new GridLength();
                    lblCanMouseOperation.Visibility = Visibility.Visible;
                    tglCanMouseOperation.Visibility = Visibility.Visible;
                    grpPosition.Visibility = Visibility.Visible;
                }
                else
                {
                    rowRotate.Height = new GridLength(0);
                    lblCanMouseOperation.Visibility = Visibility.Collapsed;
                    tglCanMouseOperation.Visibility = Visibility.Collapsed;
                    grpPosition.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// プロパティが変更された時に呼び出される
        /// </summary>
        /// <param name="sPropertyName">変更されたプロパティ名</param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            //データ設定
            base.OnDataPropertyChanged(sPropertyName);

            // Print detail can only be edited when the combined print mode is Condition.
            if (sPropertyName == "MultiCondition")
            {
                //取消線等の印字詳細が可能か切り替え
                MultiObject oData = DataContext as MultiObject;
                // The button is enabled only when MultiCondition equals EnumPrintMode.Condition;
                // any other mode disables it and skips the error check below.
                if (oData != null)
                {
                    //入力項目
                    btnPrintDetail.IsEnabled = (oData.MultiCondition == EnumPrintMode.Condition);
                    //ポップアップダイアログを閉じる
                    if (btnPrintDetail.IsEnabled)
                    {
                        //エラーチェック
                        bool bIsError = false;
                        // Stops at the first object whose print-condition settings fail
                        // CheckError; with three objects and an error in the second, the third is
                        // never checked.
                        foreach (var item in oData.DesignObjects)
                        {
                            //タブ「印字条件」
                            if (CheckError(item.PrintConditionSettings))
                            {
                                //タブ「印字条件」にエラー有りの場合
                                bIsError = true;
                                break;
                            }
                        }

                        //NGの場合はここまで
                        if (bIsError)
                        {
                            // One failing object is enough to call SetPrintConditionDialog(false);
                            // with no errors the dialog state is left as it is.
                            SetPrintConditionDialog(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// アプリケーション設定が変更された時のイベント
        /// </summary>
        /// <param name="sPropertyName">プロパティ名</param>
        public override void OnDesignSettingsChanged(string sPropertyName)
        {
            // Adds nothing to the base handling; Panel.OnDesignSettingsChanged reaches the base
            // through this override.
            base.OnDesignSettingsChanged(sPropertyName);
        }
        #endregion
    }
}
