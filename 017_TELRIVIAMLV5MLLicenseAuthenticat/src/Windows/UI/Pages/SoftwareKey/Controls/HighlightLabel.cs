using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey.Controls
{
    /// <summary>
    /// 認証・無効化の手順の見出し。現在の手順（IsHighlighted）は太字で表示する。
    /// </summary>
    public class HighlightLabel : Label
    {
        /// <summary>
        /// The callback runs only on a change. A new label keeps its styled FontWeight until
        /// IsHighlighted first changes, and after that the local value overrides the style.
        /// </summary>
        public static readonly DependencyProperty IsHighlightedProperty = DependencyProperty.Register(
            "IsHighlighted", typeof(bool), typeof(HighlightLabel),
            new PropertyMetadata(false, (d, e) => ((HighlightLabel)d).FontWeight = (bool)e.NewValue ? FontWeights.Bold : FontWeights.Normal));

        public bool IsHighlighted
        {
            get { return (bool)GetValue(IsHighlightedProperty); }
            set { SetValue(IsHighlightedProperty, value); }
        }
    }
}
