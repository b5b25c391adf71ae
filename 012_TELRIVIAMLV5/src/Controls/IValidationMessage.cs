using System;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Controls
{
    #region 入力確定メッセージ表示　
    /// <summary>
    /// 入力確定メッセージ表示インターフェース
    /// </summary>
    public interface IValidationMessage
    {
        /// <summary>
        /// オーナー所属のUI要素に設定されているBindingStatusErrorを取得
        /// </summary>
        /// <param name="sError">入力アイテムの名称とエラーメッセージ</param>
        /// <returns>
        ///　true:エラー有り
        ///　false:エラー無し
        /// </returns>
        /// <remarks>{アイテム名称 : エラーメッセージ}</remarks>
        bool GetError(out String sError);

        /// <summary>
        /// オーナー所属のUI要素に設定されているMessageBoxを表示
        /// </summary>
        /// <returns>
        /// true:表示実行
        /// false:表示無し
        /// </returns>
        bool ShowMessageBox();
    }
}
#endregion
