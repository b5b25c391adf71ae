using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 情報ウィンドウ（ログ、エラー、日付、一覧、プレビューなど）のビューモデルの基底
    /// </summary>
    /// <remarks>
    /// 派生クラスは m_oCommandBindings にコマンドを登録し、SetCommandBindings でビューへ移す。
    /// </remarks>
    public abstract class InfoWindowViewModelBase : MainCmdBase
    {
        /// <summary>
        /// ビューに登録するコマンドバインディング
        /// </summary>
        protected readonly CommandBindingCollection m_oCommandBindings = new CommandBindingCollection();

        /// <summary>
        /// コマンドバインディングをビューに登録する
        /// </summary>
        public void SetCommandBindings(UIElement oView)
        {
            // A null view is ignored.
            if (oView == null)
            {
                return;
            }
            foreach (CommandBinding oCommandBinding in m_oCommandBindings)
            {
                // The Contains check stops the same binding being added twice when this is called
                // again for the same view.
                if (!oView.CommandBindings.Contains(oCommandBinding))
                {
                    oView.CommandBindings.Add(oCommandBinding);
                }
            }
        }
    }
}
