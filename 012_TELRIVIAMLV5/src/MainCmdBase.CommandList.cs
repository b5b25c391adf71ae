using System.Collections.Generic;
using System.Windows;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// コマンドの一覧とその実行可否の一括更新
    /// </summary>
    public abstract partial class MainCmdBase
    {
        #region フィールド

        /// <summary>
        /// Commands returns this same instance, not a copy. Anything added through it is what the
        /// loops below visit.
        /// </summary>
        private readonly List<RibbonCommand> m_arrCommand = new List<RibbonCommand>();

        #endregion

        #region プロパティ

        /// <summary>
        /// 登録済みのコマンド
        /// </summary>
        public List<RibbonCommand> Commands
        {
            get { return m_arrCommand; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 常に実行可
        /// </summary>
        public bool CanAlways()
        {
            return true;
        }

        /// <summary>
        /// 指定の依存プロパティに関連付けたコマンドの実行可否を再評価する
        /// </summary>
        public void UpdateCommands(DependencyProperty oProperty)
        {
            foreach (RibbonCommand oCommand in m_arrCommand)
            {
                // Null entries are skipped because the list is exposed and callers may add null.
                // Commands not tied to this property are left alone.
                if (oCommand != null && oCommand.IsDependentOn(oProperty))
                {
                    oCommand.UpdateCanExecute();
                }
            }
        }

        /// <summary>
        /// 全コマンドの無効化を解除し、実行可否を再評価する
        /// </summary>
        public void AllCommandCanExecute()
        {
            foreach (RibbonCommand oCommand in m_arrCommand)
            {
                if (oCommand != null)
                {
                    // The flag is cleared before the notification because CanExecute, which the
                    // notification makes the UI call, checks IsInvalid first.
                    oCommand.IsInvalid = false;
                    oCommand.UpdateCanExecute();
                }
            }
        }

        /// <summary>
        /// 全コマンドを実行不可にする
        /// </summary>
        public void AllCommandCanInvalid()
        {
            foreach (RibbonCommand oCommand in m_arrCommand)
            {
                if (oCommand != null)
                {
                    // Set before notifying, so the re-query sees the flag and reports false.
                    oCommand.IsInvalid = true;
                    oCommand.UpdateCanExecute();
                }
            }
        }

        /// <summary>
        /// プロパティの変更を通知する（プロパティを式 () => Property で指定する）
        /// </summary>
        protected void NotifyPropertyChanged<T>(System.Linq.Expressions.Expression<System.Func<T>> oProperty)
        {
            // Only a plain member access such as () => Name works. A method call or any other body
            // throws InvalidCastException.
            NotifyPropertyChanged(((System.Linq.Expressions.MemberExpression)oProperty.Body).Member.Name);
        }

        #endregion
    }
}
