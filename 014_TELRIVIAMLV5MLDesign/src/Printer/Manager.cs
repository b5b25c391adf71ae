/*
 * Printer manager for this application: Initialize runs the base initialization and sets
 * IsInitialized only when it succeeds, leaving it false and passing sError back otherwise.
 */
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.MLDesign.Printer
{
    public class Manager : ManagerBase
    {
        #region Public コンストラクタ

        public Manager()
        {
            this.IsInitialized = false;
        }
        #endregion Public コンストラクタ

        #region Public メソッド

        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }
            this.IsInitialized = true;
            return true;
        }

        #endregion Public メソッド
    }
}
