/*
 * Adds nothing to WindowViewBase; its constructor only calls the base one.
 */
namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 作業ウインドウのビューに使用する基本クラス。
    /// </summary>
    public class WorkWindowView : WindowViewBase
    {
        public WorkWindowView()
            : base()
        {
        }
    }
}
