/*
 * Base for a window's inner views: four empty virtual hooks for open, close, activation and
 * deactivation, each doing nothing unless overridden.
 */
namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// ウインドウの内部ビューの基本クラス。
    /// </summary>
    public class WindowViewBase : LingualUserControl
    {
        public virtual void OnOpend() { }
        public virtual void OnClosed() { }
        public virtual void OnActivated() { }
        public virtual void OnDeactivated() { }
    }
}
