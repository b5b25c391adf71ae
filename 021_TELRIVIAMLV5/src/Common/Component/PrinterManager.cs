/*
 * Thin subclass of ManagerBase whose Initialize forwards to the base method and returns its result
 * and error text. ComponentControllerBase.LoadPrinterManager sets ManagerBase's static component
 * type before it constructs this class.
 */
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>プリンタマネージャクラス。</summary>
    public class PrinterManager : ManagerBase
    {
        #region コンストラクタ
        /// <summary>既定のインスタンスを初期化する。</summary>
        public PrinterManager()
            : base()
        {
        }
        #endregion

        #region メソッド
        /// <summary>プリンタマネージャの初期化処理を行う。</summary>
        /// <param name="sError">エラー文字列</param>
        /// <returns>処理結果を戻り値として返す。処理に成功した場合は<b>true</b>を返す。</returns>
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }
            return true;
        }
        #endregion

    }
}
