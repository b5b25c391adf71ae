/*
 * A WPF control that lays out a dialog body as a guide header, a content grid and a footer, using
 * a ControlTemplate parsed from XAML text in the constructor. After applying the template, the
 * constructor finds the named parts and stores them. The properties act directly on those stored
 * parts. Contents is the ContentProperty, so children written inside DialogContent in XAML go into
 * the middle grid. FooterContents fills the DevExpress LayoutControl in the footer.
 */
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// DialogContentクラス
    /// </summary>
    [ContentProperty("Contents")]
    public class DialogContent : Control
    {
        /// <summary>ガイドヘッド領域Border</summary>
        private Border m_oHeadBorder;
        /// <summary>ガイドテキスト領域</summary>
        private TextBlock m_oHeadText;
        /// <summary>コンテンツ領域Grid</summary>
        private Grid m_oContentGrid;
        /// <summary>フッター領域LayoutControl</summary>
        private DevExpress.Xpf.LayoutControl.LayoutControl m_oFooterControl;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DialogContent()
        {
            // The control itself takes no focus, so Tab moves through its child elements instead.
            Focusable = false;

            // An implicit Button style in this control's resources gives every Button inside a
            // minimum width of 85 and padding of 10,4.
            Style style = new Style(typeof(Button));
            style.Setters.Add(new Setter(Button.MinWidthProperty, 85.0));
            style.Setters.Add(new Setter(Button.PaddingProperty, new Thickness(10, 4, 10, 4)));
            this.Resources.Add(typeof(Button), style);

            // Encoding.ASCII is enough here because the template text contains only ASCII
            // characters.
            MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(
                "<ControlTemplate\txmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'" + 
                "\txmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'" + 
                 "\txmlns:dxlc='http://schemas.devexpress.com/winfx/2008/xaml/layoutcontrol'>" + 
                "\t<Grid x:Uid='grdRoot' Name='grdRoot'>" + 
                "\t\t<Grid.RowDefinitions>" + 
                "\t\t\t<RowDefinition Name='rowHeader' Height='Auto' />" + 
                "\t\t\t<RowDefinition Name='rowContent' Height='*' />" + 
                "\t\t\t<RowDefinition Name='rowFooter' Height='Auto' />" + 
                "\t\t</Grid.RowDefinitions>" + 
                "\t\t<Border Grid.Row='0' Name='brdGuide' Background='#FFF0F0F0' BorderBrush='Silver' BorderThickness='1'>" + 
                "\t\t\t<TextBlock Name='txtGuide' Text='' Margin='6' TextWrapping='Wrap' />" + 
                "\t\t</Border>" + 
                "\t\t<Grid Grid.Row='1' Margin='8' Name='grdContent' />" + 
                "\t\t<Border Grid.Row='2' Name='brdFooter' Background='#FFF0F0F0' BorderBrush='Silver' BorderThickness='1'>" + 
                "\t\t\t<dxlc:LayoutControl x:Name='dxlFooter' ItemSpace='8' Orientation='Horizontal'/>" + 
                "\t\t</Border>" + 
                "\t</Grid></ControlTemplate>"));
                 
            this.Template = (ControlTemplate)XamlReader.Load(ms);
            // The template is applied here so that FindName can find its parts in the constructor,
            // before any layout pass.
            this.ApplyTemplate();

            // An "as" cast gives null if a name or type doesn't match the template, and the
            // properties that use that part would then throw.
            m_oHeadBorder = Template.FindName("brdGuide", this) as Border;
            m_oHeadText = Template.FindName("txtGuide", this) as TextBlock;
            m_oContentGrid = Template.FindName("grdContent", this) as Grid;
            m_oFooterControl = Template.FindName("dxlFooter", this) as DevExpress.Xpf.LayoutControl.LayoutControl;
        }

        /// <summary>
        /// ガイドヘッド領域の表示状態アクセサ
        /// </summary>
        public bool IsGuideVisible
        {
            get
            {
                // IsVisible is false until the control is shown in a visible tree, even when
                // Visibility is Visible. Reading this property just after setting it to true can
                // therefore return false.
                return m_oHeadBorder.IsVisible;
            }

            set
            {
                if (value)
                {
                    m_oHeadBorder.Visibility = Visibility.Visible;
                }
                else
                {
                    // Collapsed frees the header row's space, and the content row with star height
                    // takes it.
                    m_oHeadBorder.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// フッター領域の表示状態アクセサ
        /// </summary>
        public bool IsFooterVisible
        {
            get
            {
                // Only the LayoutControl inside the footer is shown or hidden. The brdFooter
                // border around it stays in the layout.
                return m_oFooterControl.IsVisible;
            }

            set
            {
                if (value)
                {
                    m_oFooterControl.Visibility = Visibility.Visible;
                }
                else
                {
                    m_oFooterControl.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// ガイドテキストの文字列アクセサ
        /// </summary>
        public string GuideText
        {
            get
            {
                return m_oHeadText.Text;
            }

            set
            {
                m_oHeadText.Text = value;
            }
        }

        /// <summary>
        /// コンテンツのUIコレクションアクセサ
        /// </summary>
        public UIElementCollection Contents
        {
            get
            {
                // Elements are added to a single grid. Unless they set Grid row or column values,
                // they overlap in the same cell.
                return m_oContentGrid.Children;
            }
        }

        /// <summary>
        /// フッターのUIコレクションアクセサ
        /// </summary>
        public UIElementCollection FooterContents
        {
            get
            {
                // Buttons placed here get the implicit style set in the constructor and are spaced
                // 8 px apart horizontally.
                return m_oFooterControl.Children;
            }
        }
    }
}
