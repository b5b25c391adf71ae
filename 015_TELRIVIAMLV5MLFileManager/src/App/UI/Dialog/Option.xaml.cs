using System;
using System.Windows;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLFileManager.App.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLFileManager.Manager;

    /// <summary>
    /// オプション(外観: 最近同期したファイルの表示のしきい値)。渡された Option をそのまま編集し、しきい値が正しいときだけ OK で閉じる。
    /// </summary>
    public partial class Option : ThemedWindowBase
    {
        /// <summary>
        /// The passed Option becomes the DataContext and is edited as is. Null is rejected here so
        /// btnOK_Click can cast it back without a check.
        /// </summary>
        public Option(Data.Option option)
        {
            InitializeComponent();
            DataContext = option ?? throw new ArgumentNullException(nameof(option));
            Title = GetString("Window.Title");
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Data.Option option = DataContext as Data.Option;
            // A null View skips validation and closes with OK. Only invalid thresholds keep the
            // dialog open.
            if (option.View != null && !option.View.ValidateThresholdValues())
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_InvalidThresholdValues"));
                return;
            }
            // Setting DialogResult closes a dialog shown with ShowDialog and returns true to the
            // caller.
            DialogResult = true;
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
    }
}
