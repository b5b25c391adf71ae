using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Common.Windows.UI.View
{
    /// <summary>
    /// キーガイダンス（ファンクションキーと操作の対応）のビューモデル
    /// </summary>
    /// <remarks>
    /// F1～F12（Shift 併用を含む）に割り当てた操作のコマンドを実行する。
    /// 操作ごとの活性状態は RefreshCanExecute で指定でき、未指定ならコマンドの CanExecute に従う。
    /// </remarks>
    public abstract class KeyGuidanceViewModelBase : INotifyPropertyChanged
    {
        #region フィールド

        private bool m_bIsVisible = true;
        private readonly Dictionary<EnumKeyOperation, bool> m_dicCanExecute = new Dictionary<EnumKeyOperation, bool>();

        #endregion

        #region プロパティ

        /// <summary>キーガイダンスの表示</summary>
        public bool IsVisible
        {
            get { return m_bIsVisible; }
            set { if (m_bIsVisible != value) { m_bIsVisible = value; NotifyPropertyChanged("IsVisible"); } }
        }

        /// <summary>F1～F12 の操作（添字 0 が F1）</summary>
        protected abstract EnumKeyOperation[] FunctionKeysDefaultOperation { get; }

        /// <summary>Shift+F1～F12 の操作（添字 0 が Shift+F1）</summary>
        protected abstract EnumKeyOperation[] ShiftFunctionKeysDefaultOperation { get; }

        #endregion

        #region メソッド

        /// <summary>
        /// F1～F12（bIsShift が true なら Shift+F1～F12）に割り当てた操作を返す（キーガイダンスの表示用）
        /// </summary>
        public EnumKeyOperation[] GetKeyOperations(bool bIsShift)
        {
            return bIsShift ? ShiftFunctionKeysDefaultOperation : FunctionKeysDefaultOperation;
        }

        /// <summary>
        /// 操作のコマンドを返す（無ければ null）
        /// </summary>
        protected abstract ICommand GetCommand(EnumKeyOperation eKeyOperation);

        /// <summary>
        /// 操作の活性状態を指定する（null は指定を解除してコマンドの判定に戻す）
        /// </summary>
        public void RefreshCanExecute(EnumKeyOperation eKeyOperation, bool? bCanExecute)
        {
            if (bCanExecute.HasValue)
            {
                m_dicCanExecute[eKeyOperation] = bCanExecute.Value;
            }
            else
            {
                m_dicCanExecute.Remove(eKeyOperation);
            }
            NotifyPropertyChanged(string.Empty);
        }

        /// <summary>
        /// ファンクションキーに割り当てた操作を実行する
        /// </summary>
        /// <returns>実行したら true</returns>
        public bool ExecuteKeyCommand(Key eKey, bool bIsShift)
        {
            int nIndex = eKey - Key.F1;
            if (nIndex < 0 || nIndex > Key.F12 - Key.F1)
            {
                return false;
            }
            EnumKeyOperation[] arrOperation = bIsShift ? ShiftFunctionKeysDefaultOperation : FunctionKeysDefaultOperation;
            if (arrOperation == null || nIndex >= arrOperation.Length || arrOperation[nIndex] == EnumKeyOperation.None)
            {
                return false;
            }
            EnumKeyOperation eOperation = arrOperation[nIndex];
            ICommand oCommand = GetCommand(eOperation);
            if (oCommand == null)
            {
                return false;
            }
            bool bCanExecute;
            if (!m_dicCanExecute.TryGetValue(eOperation, out bCanExecute))
            {
                bCanExecute = oCommand.CanExecute(null);
            }
            if (!bCanExecute)
            {
                return false;
            }
            oCommand.Execute(null);
            return true;
        }

        #endregion

        #region プロパティ変更通知

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string sPropertyName)
        {
            PropertyChangedEventHandler oHandler = PropertyChanged;
            if (oHandler != null)
            {
                oHandler(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }

        #endregion
    }
}
