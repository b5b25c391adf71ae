/*
 * Converter manager that loads its strings from the IMConvert/String.xaml dictionary when
 * constructed and adds nothing to the base class's initialization.
 */
using System;
using System.Windows;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.IMConvert.IMConvert
{
    public class Manager : TELRIVIA.MLV5.Common.MLConvert.ManagerBase
    {
        #region 初期化処理
        public Manager()
        {
            // GetDictionary returns null on failure, so the element may carry no resources;
            // creating a FrameworkElement needs an STA thread.
            FrameworkElement oBaseElement = new FrameworkElement() { Resources = LibResource.GetDictionary(@"IMConvert/String.xaml") };
            this.SetRecource(oBaseElement);
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>エラー有無</returns>
        public override bool Initialize(out string sError)
        {
            sError = string.Empty;

            if(base.Initialize(out sError) == false)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
