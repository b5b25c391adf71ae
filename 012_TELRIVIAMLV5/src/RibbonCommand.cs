using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// リボン・メニューの各項目のコマンド
    /// </summary>
    /// <remarks>
    /// 実行処理と実行可否判定を委譲で受け取る。実行可否は UpdateCanExecute で再評価を通知する。
    /// 関連する依存プロパティを指定すると、MainCmdBase.UpdateCommands でそのプロパティの変更時に再評価される。
    /// </remarks>
    public class RibbonCommand : ICommand
    {
        #region フィールド

        private readonly Action<object> m_oExecute;
        private readonly Func<bool> m_oCanExecute;
        private readonly Func<object, bool> m_oCanExecuteWithParameter;
        private readonly DependencyProperty[] m_arrDependencyProperty;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oExecute">実行処理</param>
        /// <param name="oCanExecute">実行可否判定</param>
        /// <param name="arrDependencyProperty">実行可否の再評価を行う依存プロパティ</param>
        public RibbonCommand(Action<object> oExecute, Func<bool> oCanExecute, params DependencyProperty[] arrDependencyProperty)
        {
            m_oExecute = oExecute;
            m_oCanExecute = oCanExecute;
            // With params, callers may pass nothing. An explicit null array also becomes empty, so
            // IsDependentOn never sees null.
            m_arrDependencyProperty = arrDependencyProperty ?? new DependencyProperty[0];
        }

        /// <summary>
        /// コンストラクタ(実行可否判定にもコマンドパラメータを渡す)
        /// </summary>
        /// <param name="oExecute">実行処理</param>
        /// <param name="oCanExecute">実行可否判定</param>
        /// <param name="arrDependencyProperty">実行可否の再評価を行う依存プロパティ</param>
        public RibbonCommand(Action<object> oExecute, Func<object, bool> oCanExecute, params DependencyProperty[] arrDependencyProperty)
            : this(oExecute, (Func<bool>)null, arrDependencyProperty)
        {
            // The cast in the chained call selects the Func<bool> constructor, leaving the
            // parameterless check null. This check then wins in CanExecute.
            m_oCanExecuteWithParameter = oCanExecute;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 無効化中（MainCmdBase.AllCommandCanInvalid で立ち、AllCommandCanExecute で戻る）
        /// </summary>
        public bool IsInvalid { get; set; }

        #endregion

        #region ICommand

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object oParameter)
        {
            // IsInvalid outranks both delegates, so AllCommandCanInvalid disables a command
            // whatever its own check says.
            if (this.IsInvalid)
            {
                return false;
            }
            if (m_oCanExecuteWithParameter != null)
            {
                return m_oCanExecuteWithParameter(oParameter);
            }
            // No check delegate at all means the command is always executable.
            return m_oCanExecute == null || m_oCanExecute();
        }

        public void Execute(object oParameter)
        {
            // A command built without an action does nothing when executed, rather than throwing.
            m_oExecute?.Invoke(oParameter);
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 実行可否の再評価を通知する
        /// </summary>
        public void UpdateCanExecute()
        {
            // Raised synchronously on the calling thread. Bound controls only re-query CanExecute
            // when this fires, so a missed call leaves the button state stale.
            this.CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 指定の依存プロパティで再評価されるコマンドか
        /// </summary>
        public bool IsDependentOn(DependencyProperty oProperty)
        {
            // An empty array means UpdateCommands never re-evaluates this command. Only
            // UpdateCanExecute, called directly or via the All methods, does.
            return m_arrDependencyProperty.Contains(oProperty);
        }

        #endregion
    }
}
