using System;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// オブジェクトバーの項目
    ///   内容(アイコン・名称)の右に、詳細選択のポップアップを開くボタンを持つ。
    ///   ボタンはPopupVisibilityで表示・非表示を切り替え、押されるとPopupOpenedを発生させる。
    /// </summary>
    public class ObjectBarItem : ContentControl
    {
        /// <summary>ポップアップボタンの表示</summary>
        public static readonly DependencyProperty PopupVisibilityProperty = DependencyProperty.Register("PopupVisibility", typeof(Visibility), typeof(ObjectBarItem), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>ポップアップボタンが押された</summary>
        public event EventHandler PopupOpened;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ObjectBarItem()
        {
            // The list item holding this control takes the keyboard focus and the selection.
            this.Focusable = false;

            FrameworkElementFactory oButton = new FrameworkElementFactory(typeof(Button));
            oButton.SetValue(ContentControl.ContentProperty, "\u25B6");
            oButton.SetValue(Control.PaddingProperty, new Thickness(2, 0, 2, 0));
            // The button never takes focus, so clicking it leaves the focus where it was.
            oButton.SetValue(UIElement.FocusableProperty, false);
            // The button is appended first and docked right. The ContentPresenter, as the last
            // child, fills the rest of the panel.
            oButton.SetValue(DockPanel.DockProperty, Dock.Right);
            // Through the templated parent, PopupVisibility shows and hides the button. It is
            // collapsed by default.
            oButton.SetBinding(UIElement.VisibilityProperty, new System.Windows.Data.Binding("PopupVisibility") { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            oButton.AddHandler(Button.ClickEvent, new RoutedEventHandler(this.PopupButton_Click));

            FrameworkElementFactory oPanel = new FrameworkElementFactory(typeof(DockPanel));
            oPanel.AppendChild(oButton);
            oPanel.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));

            // The template is set locally in code, so it takes precedence over a template set by a
            // style.
            this.Template = new ControlTemplate(typeof(ObjectBarItem)) { VisualTree = oPanel };
        }

        /// <summary>ポップアップボタンの表示</summary>
        public Visibility PopupVisibility
        {
            get { return (Visibility)GetValue(PopupVisibilityProperty); }
            set { SetValue(PopupVisibilityProperty, value); }
        }

        private void PopupButton_Click(object sender, RoutedEventArgs e)
        {
            // The click is always marked handled, even when no event is raised.
            e.Handled = true;
            // PopupOpened is raised only while the item is enabled and the button is visible.
            if (this.IsEnabled && this.PopupVisibility == Visibility.Visible)
            {
                this.PopupOpened?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
