/*
 * Abstract base holding the DialogStyle choice, Xp or Vista7, that CustomOpenFileDialog.Create
 * uses to pick an implementation.
 */
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Controls
{
    public abstract class CustomDialogBase
    {
        #region 公開クラス

        public enum DialogStyle
        {
            Xp,
            Vista7,
        }
        #endregion

        #region 非公開メソッド
        protected CustomDialogBase() { }
        #endregion
    }
}
