using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Controls;
using System.Windows;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    /// <summary>
    /// Implemented by the header and row input lines on the design canvas. The nScale argument is
    /// the canvas zoom, so hit tests and bounds compare positions at that scale.
    /// </summary>
    public interface IInputHeaderSelection
    {
        /// <summary>
        /// 見出し入力行・行入力行に対するマウス操作可否を取得・設定します。
        /// </summary>
        bool CanMouseOperation { get; set; }

        /// <summary>
        /// 見出し入力行・行入力行のハンドル上にマウスがある状態を取得します。
        /// </summary>
        bool IsHandleMouseOver { get; }

        /// <summary>
        /// 見出し入力行・行入力行の選択区画描画を行います。
        /// </summary>
        /// <param name="nScale"></param>
        /// <param name="eRotation"></param>
        /// <param name="bMultiSelect">複数選択時の描画を行う場合 True</param>
        void ShowSelectedAdorner(double nScale, EnumRotation eRotation, bool bMultiSelect);

        /// <summary>
        /// 見出し入力行・行入力行の選択区画描画を行います。
        /// </summary>
        /// <param name="nScale"></param>
        /// <param name="eRotation"></param>
        /// <param name="eHandle">ハンドル調整中の場合、操作しているハンドルの情報</param>
        void ShowSelectedAdorner(double nScale, EnumRotation eRotation, EnumResizeHandle eHandle);

        /// <summary>
        /// 見出し入力行・行入力行の選択区画描画を削除します。
        /// </summary>
        void HideSelectedAdorner();

        /// <summary>
        /// 見出し入力行・行入力行の移動中区画描画を行います。
        /// </summary>
        /// <param name="oVector"></param>
        void ShowMovingAdorner(Vector oVector, double nScale);

        /// <summary>
        /// 見出し入力行・行入力行の移動中区画描画を削除します。
        /// </summary>
        void HideMovingAdorner();

        /// <summary>
        /// 見出し入力行・行入力行に該当区画に含まれるか確認する処理 
        /// </summary>
        /// <returns>含まれる:true 含まれない:false</returns>
        bool IsHitTest(Point oPoint, double nScale);

        /// <summary>
        /// 見出し入力行の入力項目が範囲内に含まれているかを返却する。
        /// </summary>
        /// <param name="oRect"></param>
        /// <returns>true:含む false:含まない</returns>
        bool Within(Rect oRect, double nScale);
    }
}
