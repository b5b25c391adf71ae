using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Common.Windows.UI.View
{
    /// <summary>
    /// キーガイダンス：F1～F12 に割り当てた操作を一行に並べて表示し、押されたボタンの操作を実行する。
    /// 表示する操作は DataContext（KeyGuidanceViewModelBase）から取得する。
    /// </summary>
    public class KeyGuidance : UserControl
    {
        #region フィールド

        private readonly Button[] m_arrButton = new Button[12];
        private bool m_bIsShift;

        #endregion

        #region コンストラクタ

        public KeyGuidance()
        {
            var oGrid = new Grid();
            for (int nIndex = 0; nIndex < m_arrButton.Length; nIndex++)
            {
                oGrid.ColumnDefinitions.Add(new ColumnDefinition());
                var oButton = new Button { Focusable = false, Tag = nIndex };
                oButton.Click += Button_Click;
                Grid.SetColumn(oButton, nIndex);
                oGrid.Children.Add(oButton);
                m_arrButton[nIndex] = oButton;
            }
            Content = oGrid;
            DataContextChanged += (sender, e) => Refresh();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 表示を Shift 併用の操作に切り替える（false で通常の操作に戻す）
        /// </summary>
        public void ChangeDisplayCommand(bool bIsShift)
        {
            m_bIsShift = bIsShift;
            Refresh();
        }

        /// <summary>
        /// ボタンの表示を割り当てた操作で更新する
        /// </summary>
        private void Refresh()
        {
            var oViewModel = DataContext as KeyGuidanceViewModelBase;
            EnumKeyOperation[] arrOperation = oViewModel != null ? oViewModel.GetKeyOperations(m_bIsShift) : null;
            for (int nIndex = 0; nIndex < m_arrButton.Length; nIndex++)
            {
                EnumKeyOperation eOperation = (arrOperation != null && nIndex < arrOperation.Length) ? arrOperation[nIndex] : EnumKeyOperation.None;
                string sText = eOperation == EnumKeyOperation.None ? string.Empty : DisplayStringAttributeWindows.GetEnumDisplayString(typeof(EnumKeyOperation), eOperation);
                m_arrButton[nIndex].Content = string.Format("F{0} {1}", nIndex + 1, sText);
                m_arrButton[nIndex].IsEnabled = eOperation != EnumKeyOperation.None;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var oViewModel = DataContext as KeyGuidanceViewModelBase;
            if (oViewModel != null)
            {
                oViewModel.ExecuteKeyCommand(Key.F1 + (int)((Button)sender).Tag, m_bIsShift);
            }
        }

        #endregion
    }
}
