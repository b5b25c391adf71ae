using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 文字が空の間は Content を文字として表示するテキストボックス（読み取り専用の見出しにも使う）
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
        /// <summary>Content の依存関係プロパティ</summary>
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(WatermarkTextBox),
            new PropertyMetadata(null, (d, e) => ((WatermarkTextBox)d).ShowContent(e.OldValue)));

        /// <summary>空のときに表示する内容</summary>
        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        private void ShowContent(object oOldContent)
        {
            // 空か、前の Content を表示していたときだけ置き換える
            if (string.IsNullOrEmpty(Text) || Text == oOldContent?.ToString())
            {
                // A null Content clears the text. Text the user typed is kept, unless it equals
                // the old Content's string.
                Text = Content?.ToString() ?? string.Empty;
            }
        }
    }
}
