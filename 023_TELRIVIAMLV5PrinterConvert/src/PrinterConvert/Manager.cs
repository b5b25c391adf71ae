/*
 * Label conversion manager that, when constructed, attaches the strings from
 * PrinterConvert/String.xaml to a throwaway FrameworkElement and hands that element to the base
 * class; Initialize only forwards to the base.
 */
using System;

using TELRIVIA.MLV5.Common.MLConvert;
using System.Windows;

namespace TELRIVIA.MLV5.PrinterConvert.PrinterConvert
{
    /// <summary>
    /// ラベル変換マネージャクラスです。
    /// </summary>
    public class Manager : ManagerBase
    {
        #region コンストラクタ・デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            // The element serves only as a holder for the resource dictionary that is passed to
            // SetRecource.
            FrameworkElement dElement = new FrameworkElement();
            // GetDictionary returns null if the XAML cannot be loaded, and that null is assigned
            // as it is.
            dElement.Resources = LibResource.GetDictionary("PrinterConvert/String.xaml");
            this.SetRecource(dElement);

        }

        #endregion

        #region 外部メソッド

        #region 基本動作

        /// <summary>
        /// ラベル変換マネージャを初期化します。
        /// </summary>
        /// <param name="sError">エラー文</param>
        /// <returns>成功：true、失敗：false</returns>
        public override bool Initialize(out string sError)
        {
            // The out parameter is assigned first; the base call below overwrites it.
            sError = string.Empty;

            //親クラスの処理を呼び出す
            if (!base.Initialize(out sError)) { return false; }

            return true;
        }

        #endregion

        #endregion
    }
}
