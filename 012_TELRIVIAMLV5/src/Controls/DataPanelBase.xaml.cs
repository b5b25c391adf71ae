/*
 * Builds a settings panel at run time from a XAML template string: a title row with a help button,
 * a scrollable stack of four collapsible sections, a draggable splitter and a description area at
 * the bottom. The constructor loads the template, applies it and caches the named elements. The
 * public and protected properties then read and write those cached elements directly, so none of
 * them is usable before the constructor finishes. Derived panels fill the sections through the
 * protected content properties and show hints through ShowDescription, which fits the description
 * row to its text while the auto-size flag is on. Dragging the splitter turns that flag off,
 * double-clicking it turns it back on, and F1 and the help button both pass HelpId to the
 * application's help display.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// データパネル基底クラス
    /// </summary>
    public class DataPanelBase : LingualUserControl
    {
        #region フィールド
        /// <summary>基本設定Expander</summary>
        private Expander m_expBasic;
        /// <summary>色指定Expander</summary>
        private Expander m_expColor;
        /// <summary>詳細設定Expander</summary>
        private Expander m_expDetail;
        /// <summary>属性設定Expander</summary>
        private Expander m_expAttribute;
        /// <summary>パネルタイトル</summary>
        private TextBlock m_lblTitle;
        /// <summary>ヘルプボタン</summary>
        private Button m_btnShowHelp;
        /// <summary>(説明)タイトルテキスト</summary>
        private TextBlock m_lblDescriptionTitle;
        /// <summary>説明テキスト</summary>
        private TextBlock m_lblDescription;
        /// <summary>ヘルプファイルのID</summary>
        private string m_sHelpId;
        #endregion フィールド

        #region コンストラクタ
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public DataPanelBase()
        {
            // このコントロールにキー入力(ショートカットキー)が渡されないようにしておく
            this.Focusable = false;

            // Assigning Resources replaces this control's local dictionary instead of merging into
            // it. Every FindResource call below depends on the keys it holds, including the
            // section headers and the help-button hint, and FindResource throws if a key is
            // missing.
            Resources = LibResource.GetDictionary("Controls/DataPanelString.xaml");

            // Grid rows are title (Auto), sections (*), splitter (Auto) and description (*).
            // Because the sections row and the description row both start at 1*, the space left
            // after the title and splitter is split evenly until SetAutoSizeDescriptionArea or the
            // splitter changes it. Element names here are looked up by string below, so renaming
            // one means changing the matching FindName call.
            string sTemplate = @"<ControlTemplate
	xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'
	xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>
	<Grid Name='grdRoot'>
		<Grid.RowDefinitions>
			<RowDefinition Name='RowHeightTitle' Height='Auto' />
			<RowDefinition Name='RowHeightMain' Height='*' />
			<RowDefinition Name='RowHeightSplitter' Height='Auto' />
			<RowDefinition Name='RowHeightDescription' Height='*' />
		</Grid.RowDefinitions>
		<Grid Grid.Row='0' Name='grdTitle'>
           <Grid.RowDefinitions>
				<RowDefinition Height='Auto' />
				<RowDefinition Height='*' />
			</Grid.RowDefinitions>
			<Grid.ColumnDefinitions>
				<ColumnDefinition Width='*'/>
				<ColumnDefinition Width='Auto'/>
			</Grid.ColumnDefinitions>
			<TextBlock Grid.Row='0' Grid.Column='0' Name='lblTitle' Text='!Label' Margin='6,0' VerticalAlignment='Center' />
			<Button Grid.Row='0' Grid.Column='1' Name='btnShowHelp' Height='24' HorizontalAlignment='Right' Margin='0,1,2,1' VerticalAlignment='Center' Width='24'>
				<Image Name='imgDescription' Source='/MLCommon;component/Images/App/Help_24.png' />
			</Button>
			<Separator Grid.Row='1' Grid.ColumnSpan='2' Margin='0' />
		</Grid>
		<ScrollViewer Grid.Row='1' VerticalScrollBarVisibility='Auto' >
			<Grid>
				<Grid.RowDefinitions>
					<RowDefinition Height='Auto' />
					<RowDefinition Height='Auto' />
					<RowDefinition Height='Auto' />
					<RowDefinition Height='Auto' />
					<RowDefinition Height='Auto' />
				</Grid.RowDefinitions>
				<Expander Name='expBasic' Grid.Row='0' Header='!基本設定' Background='#FFE3EFFF' Margin='0,0,0,1' />
				<Expander Name='expColor' Grid.Row='1' Header='!色指定' Background='#FFE3EFFF' Margin='0,0,0,1' />
				<Expander Name='expDetail' Grid.Row='2' Header='!詳細設定' Background='#FFE3EFFF' Margin='0,0,0,1' />
				<Expander Name='expAttribute' Grid.Row='3' Header='!属性設定' Background='#FFE3EFFF' Margin='0,0,0,1' />
				<Border Grid.Row='4' Height='4' />
			</Grid>
		</ScrollViewer>
		<GridSplitter Grid.Row='2' Name='grdSplitter' HorizontalAlignment='Stretch' VerticalAlignment='Center' Height='4' ResizeDirection='Rows' Background='LightGray' BorderThickness='1' BorderBrush='SlateGray'  Margin='0'/>
		<StackPanel Grid.Row='3' Name='stpDescription' Orientation='Vertical' Background='LightGray'>
			<TextBlock Name='lblDescriptionTitle' FontWeight='Bold' Text='!タイトル' Margin='4,0' />
			<TextBlock Name='lblDescription' Text='(!説明を表示します。)' Margin='4,0' TextWrapping='Wrap' />
		</StackPanel>
	</Grid></ControlTemplate>";
            // Parses the string as XAML. The namespace declarations on the root element are what
            // let the reader resolve Grid, Expander and the other element names.
            ControlTemplate template = (ControlTemplate)XamlReader.Load(new System.IO.MemoryStream(System.Text.Encoding.ASCII.GetBytes(sTemplate)));

            // Assigning Template alone does not build the elements. The following ApplyTemplate
            // creates them for this instance so that Template.FindName can return them.
            this.Template = template;

            // アプリケーションメッセージ文言のローカライズ
            this.ApplyTemplate();

            // FindName returns null if a name is absent from the template, and the Header
            // assignment on the next line then throws. Each header is taken from the loaded
            // resources, which overrides the Header text written in the template string.
            m_expBasic = this.Template.FindName("expBasic", this) as Expander;
            m_expBasic.Header = this.FindResource("ExpBasic.Header") as string;

            m_expColor = this.Template.FindName("expColor", this) as Expander;
            m_expColor.Header = this.FindResource("ExpColor.Header") as string;

            m_expDetail = this.Template.FindName("expDetail", this) as Expander;
            m_expDetail.Header = this.FindResource("ExpDetail.Header") as string;

            m_expAttribute = this.Template.FindName("expAttribute", this) as Expander;
            m_expAttribute.Header = this.FindResource("ExpAttr.Header") as string;

            // These four elements are cached for the property accessors and event handlers below,
            // which use them without null checks.
            m_btnShowHelp = this.Template.FindName("btnShowHelp", this) as Button;
            m_lblTitle = this.Template.FindName("lblTitle", this) as TextBlock;
            m_lblDescriptionTitle = this.Template.FindName("lblDescriptionTitle", this) as TextBlock;
            m_lblDescription = this.Template.FindName("lblDescription", this) as TextBlock;

            // The root grid, its row definitions and the splitter are kept for
            // SetAutoSizeDescriptionArea, which measures and resizes these rows.
            RootGrid = this.Template.FindName("grdRoot", this) as Grid;
            RowHeightTitle = this.Template.FindName("RowHeightTitle", this) as RowDefinition;
            RowHeightMain = this.Template.FindName("RowHeightMain", this) as RowDefinition;
            RowHeightSplitter = this.Template.FindName("RowHeightSplitter", this) as RowDefinition;
            RowHeightDescription = this.Template.FindName("RowHeightDescription", this) as RowDefinition;
            DescriptionSplitter = this.Template.FindName("grdSplitter", this) as GridSplitter;

            // Auto-sizing starts on, so the first ShowDescription or ClearDescription fits the
            // description row to its text.
            IsAutoSizeDescriptinArea = true;
            DescriptionSplitter.MouseDoubleClick += DescriptionSplitter_MouseDoubleClick;
            DescriptionSplitter.DragCompleted += DescriptionSplitter_DragCompleted;

            // 色指定Expanderの項目指定
            m_expColor.Visibility = Visibility.Collapsed;

            // ヘルプボタンのイベント指定
            m_btnShowHelp.Click += btnShowHelp_Click;
            // When keyboard focus enters or leaves the help button, the description area switches
            // to the button's own hint and then back.
            m_btnShowHelp.IsKeyboardFocusWithinChanged += btnShowHelp_IsKeyboardFocusWithinChanged;
        }
        #endregion コンストラクタ

        /// <summary>
        /// パネルタイトル
        /// </summary>
        public string Title
        {
            // Title and the other public properties below forward to the cached template elements
            // and hold no state of their own, so setting one changes the displayed control
            // immediately.
            get
            {
                return m_lblTitle.Text;
            }
            set
            {
                m_lblTitle.Text = value;
            }
        }

        /// <summary>
        /// ヘルプボタンを使用可能かを示す値を取得または設定
        /// </summary>
        public bool IsHelpEnabled
        {
            get
            {
                return m_btnShowHelp.IsEnabled;
            }
            set
            {
                m_btnShowHelp.IsEnabled = value;
            }
        }

        /// <summary>
        /// ヘルプファイルのID
        /// </summary>
        public string HelpId
        {
            // The help ID is only stored here. It is read when F1 is pressed or the help button is
            // clicked, and it is passed to ShowHelp unchanged, including when it is null.
            get { return m_sHelpId; }
            set { m_sHelpId = value; }
        }

        #region 基本設定
        /// <summary>
        /// 基本設定Expanderの表示を示す値を取得または設定
        /// </summary>
        public Visibility BasicVisibility
        {
            get
            {
                return m_expBasic.Visibility;
            }
            set
            {
                // The section rows are Auto-sized, so Collapsed removes the section's space
                // entirely, while Hidden keeps it.
                m_expBasic.Visibility = value;
            }
        }

        /// <summary>
        /// 基本設定Expanderのコンテンツ
        /// </summary>
        protected object BasicContent
        {
            // This property is protected so that derived panels can place their own editing
            // controls inside the section; the Expander shows whatever object is assigned.
            get
            {
                return m_expBasic.Content;
            }
            set
            {
                m_expBasic.Content = value;
            }
        }

        /// <summary>
        /// 基本設定Expanderを展開させているか示す値を取得または設定
        /// </summary>
        public bool BasicExpanded
        {
            // Closing a section keeps its content assigned but does not display it.
            get
            {
                return m_expBasic.IsExpanded;
            }
            set
            {
                m_expBasic.IsExpanded = value;
            }
        }
        #endregion 基本設定

        #region 色指定
        /// <summary>
        /// 色指定Expanderの表示を示す値を取得または設定
        /// </summary>
        public Visibility ColorVisibility
        {
            get
            {
                return m_expColor.Visibility;
            }
            set
            {
                // The constructor collapses this section, so it stays invisible until a derived
                // panel sets ColorVisibility to Visible.
                m_expColor.Visibility = value;
            }
        }

        /// <summary>
        /// 色指定Expanderのコンテンツ
        /// </summary>
        protected object ColorContent
        {
            get
            {
                return m_expColor.Content;
            }
            set
            {
                m_expColor.Content = value;
            }
        }

        /// <summary>
        /// 色指定Expanderを展開させているか示す値を取得または設定
        /// </summary>
        public bool ColorExpanded
        {
            get
            {
                return m_expColor.IsExpanded;
            }
            set
            {
                m_expColor.IsExpanded = value;
            }
        }

        #endregion 色指定

        #region 詳細設定
        /// <summary>
        /// 詳細設定Expanderの表示を示す値を取得または設定
        /// </summary>
        public Visibility DetailVisibility
        {
            get
            {
                return m_expDetail.Visibility;
            }
            set
            {
                m_expDetail.Visibility = value;
            }
        }

        /// <summary>
        /// 詳細設定Expanderのコンテンツ
        /// </summary>
        protected object DetailContent
        {
            get
            {
                return m_expDetail.Content;
            }
            set
            {
                m_expDetail.Content = value;
            }
        }

        /// <summary>
        /// 詳細設定Expanderを展開させているか示す値を取得または設定
        /// </summary>
        public bool DetailExpanded
        {
            get
            {
                return m_expDetail.IsExpanded;
            }
            set
            {
                m_expDetail.IsExpanded = value;
            }
        }
        #endregion 詳細設定

        #region 属性設定
        /// <summary>
        /// 属性設定Expanderの表示を示す値を取得または設定
        /// </summary>
        public Visibility AttributeVisibility
        {
            get
            {
                return m_expAttribute.Visibility;
            }
            set
            {
                m_expAttribute.Visibility = value;
            }
        }

        /// <summary>
        /// 属性設定Expanderのコンテンツ
        /// </summary>
        protected object AttributeContent
        {
            get
            {
                return m_expAttribute.Content;
            }
            set
            {
                // Like the other content properties, this one can only be reached from derived
                // classes.
                m_expAttribute.Content = value;
            }
        }

        /// <summary>
        /// 属性設定Expanderを展開させているか示す値を取得または設定
        /// </summary>
        public bool AttributeExpanded
        {
            get
            {
                return m_expAttribute.IsExpanded;
            }
            set
            {
                m_expAttribute.IsExpanded = value;
            }
        }

        #endregion 属性設定

        #region 説明文
        /// <summary>
        /// (説明)タイトル
        /// </summary>
        public string DescriptionTitle
        {
            get
            {
                return m_lblDescriptionTitle.Text;
            }
            // A direct set changes neither the TextBlock's visibility nor the row height.
            // ShowDescription does both.
            set
            {
                m_lblDescriptionTitle.Text = value;
            }
        }

        /// <summary>
        /// (説明)
        /// </summary>
        public string Description
        {
            get
            {
                return m_lblDescription.Text;
            }
            // If the new text needs more lines, a direct set still leaves the description row at
            // its current height.
            set
            {
                m_lblDescription.Text = value;
            }
        }
        #endregion 説明文

        /// <summary>
        /// ルートグリッド
        /// </summary>
        private Grid RootGrid { get; set; }

        /// <summary>
        /// タイトルの行
        /// </summary>
        private RowDefinition RowHeightTitle { get; set; }

        /// <summary>
        /// メインの行
        /// </summary>
        private RowDefinition RowHeightMain { get; set; }

        /// <summary>
        /// 梯子の行
        /// </summary>
        private RowDefinition RowHeightSplitter { get; set; }

        /// <summary>
        /// 下部説明領域の行
        /// </summary>
        private RowDefinition RowHeightDescription { get; set; }

        /// <summary>
        /// 梯子コントローラ
        /// </summary>
        private GridSplitter DescriptionSplitter { get; set; }

        /// <summary>
        /// 下部の説明エリアを自動的に調整するか指定する値を取得または設定
        /// </summary>
        private bool IsAutoSizeDescriptinArea { get; set; }

        #region メソッド
        /// <summary>
        /// (説明)を表示
        /// </summary>
        /// <param name="sTitle">タイトル</param>
        /// <param name="sText">説明内容</param>
        public void ShowDescription(string sTitle, string sText)
        {
            // A null or empty title collapses its TextBlock, so the title adds no height to the
            // measurement in SetAutoSizeDescriptionArea. The text is still assigned afterwards.
            if (string.IsNullOrEmpty(sTitle))
            {
                // (説明)タイトルを隠す
                m_lblDescriptionTitle.Visibility = Visibility.Collapsed;
            }
            else
            {
                // (説明)タイトルを表示
                m_lblDescriptionTitle.Visibility = Visibility.Visible;
            }
            m_lblDescriptionTitle.Text = sTitle;

            // The body text follows the same rule. For example, ShowDescription("Color", null)
            // shows only the bold title line, and the auto-size then fits the row to that single
            // line.
            if (string.IsNullOrEmpty(sText))
            {
                // (説明)を隠す
                m_lblDescription.Visibility = Visibility.Collapsed;
            }
            else
            {
                // (説明)を表示
                m_lblDescription.Visibility = Visibility.Visible;
            }
            m_lblDescription.Text = sText;

            // This step is skipped after the user has dragged the splitter, so the user's chosen
            // split survives later hints.
            if (this.IsAutoSizeDescriptinArea)
            {
                // 説明エリアのサイズを自動調整
                SetAutoSizeDescriptionArea();
            }
        }

        /// <summary>
        /// (説明)をクリア
        /// </summary>
        public void ClearDescription()
        {
            // Only the text is cleared. Each TextBlock keeps the Visibility that the last
            // ShowDescription gave it.
            m_lblDescriptionTitle.Text = string.Empty;
            m_lblDescription.Text = string.Empty;

            if (this.IsAutoSizeDescriptinArea)
            {
                // 説明エリアのサイズを自動調整
                SetAutoSizeDescriptionArea();
            }
        }

        /// <summary>
        /// (説明)を表示
        /// </summary>
        public virtual void ShowDescription()
        {
        }

        /// <summary>
        /// 対象コントロールをフォーカスする
        /// </summary>
        public virtual void SelectedFocus()
        {
        }

        /// <summary>
        /// 下部の説明エリアのサイズを自動調整する
        /// </summary>
        public virtual void SetAutoSizeDescriptionArea()
        {
            // DesiredSize取得のため、レイアウト再計算
            this.UpdateLayout();

            // タイトル、説明文の表示領域のオーバー分を計算します
            System.Windows.Size titleSize = m_lblDescriptionTitle.DesiredSize;
            // A collapsed TextBlock has a DesiredSize of zero, so a hidden title or body adds
            // nothing to the total.
            System.Windows.Size descriptionSize = m_lblDescription.DesiredSize;
            double nDescriptionHeight = titleSize.Height + descriptionSize.Height;

            // ルートのGridの高さから余計な表示分を計算し、メイン領域に割り当てるだけの領域を確保する
            if (nDescriptionHeight <= 0)
            {
                // When there is nothing visible to fit, for example after ShowDescription(null,
                // null), the rows keep their current heights instead of the description row
                // shrinking to zero.
                return;
            }

            // This is the height left for the sections after the title row, the splitter row and
            // the measured text are taken out of the root grid's actual height.
            double nMainHeight = RootGrid.ActualHeight - RowHeightTitle.ActualHeight - RowHeightSplitter.ActualHeight - nDescriptionHeight;
            if (nMainHeight <= 0)
            {
                // The panel is shorter than the title, splitter and text together, or it has not
                // been laid out yet and ActualHeight is 0, so the rows are left unchanged.
                return;
            }

            // Both rows are star-sized with the two pixel heights as weights, so they share the
            // leftover space in that ratio and keep that ratio when the panel is resized. Example:
            // root 600, title 30, splitter 4 and text 40 give main 526; the 566 star pixels split
            // 526:40, so the description row gets exactly 40.
            RowHeightMain.Height = new GridLength(nMainHeight, GridUnitType.Star);
            RowHeightDescription.Height = new GridLength(nDescriptionHeight, GridUnitType.Star);
        }
        #endregion メソッド

        #region 標準イベント
        /// <summary>
        /// キー押下
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // This handler runs on the tunnelling preview event, so the panel sees F1 before the
            // child control that has focus.
            base.OnPreviewKeyDown(e);
            if (e.Key == Key.F1)
            {
                Manager.App.ShowHelp(m_sHelpId);
                // Marking the event handled stops further routing, so neither the focused child
                // nor the bubbling KeyDown handlers also act on F1.
                e.Handled = true;
            }
        }
        #endregion 標準イベント

        #region コントロールイベント
        /// <summary>
        /// ヘルプボタンクリック
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント</param>
        private void btnShowHelp_Click(object sender, RoutedEventArgs e)
        {
            // This makes the same call as the F1 path, so both entry points open help for the same
            // ID.
            Manager.App.ShowHelp(m_sHelpId);
        }

        /// <summary>
        /// 説明領域とフォームの領域の仕切り線のダブルクリック
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント情報</param>
        private void DescriptionSplitter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Right-button and middle-button double-clicks are ignored.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            // Turning the flag back on and resizing at once restores the fitted layout after a
            // manual drag. Later ShowDescription calls then keep fitting the row.
            this.IsAutoSizeDescriptinArea = true;
            this.SetAutoSizeDescriptionArea();
        }

        /// <summary>
        /// 説明領域とフォームの領域の仕切り線を移動完了した後動作するイベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント情報</param>
        private void DescriptionSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // A drag that ends where it started leaves auto-sizing on. Any vertical movement means
            // the user chose a split, which later descriptions must not overwrite.
            if (e.VerticalChange != 0)
            {
                this.IsAutoSizeDescriptinArea = false;
            }
        }

        /// <summary>
        /// ヘルプボタンがフォーカスを得たor失った場合
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント情報</param>
        private void btnShowHelp_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is true when keyboard focus enters the button or any element inside it, and
            // false when focus leaves.
            if ((bool)e.NewValue)
            {
                try
                {
                    // FindResource throws if either key is missing from the loaded dictionary. The
                    // catch logs the exception instead of letting it escape the event handler.
                    string sTitle = FindResource("BtnShowHelp.DescriptionTitle") as string;
                    string sContent = FindResource("BtnShowHelp.DescriptionContent") as string;
                    this.ShowDescription(sTitle, sContent);
                }
                catch (Exception ex)
                {
                    Manager.App.OutputExceptionLog(ex);
                }
            }
            else
            {
                // Losing focus calls the parameterless overload, which is empty here. Derived
                // panels override it to put their own description back.
                this.ShowDescription();
            }
        }
        #endregion コントロールイベント

        #region Constクラス
        /// <summary>
        /// 定数クラス
        /// </summary>
        protected class Const
        {
            /// <summary>
            /// The nested structs group resource-key constants into dotted paths such as
            /// Const.Description.Default.Title for derived panels.
            /// </summary>
            public struct Description
            {
                public struct Default
                {
                    /// <summary>
                    /// These constants use the same Name.DescriptionTitle and
                    /// Name.DescriptionContent form as the help-button keys passed to FindResource
                    /// above.
                    /// </summary>
                    public const string Title = "Default.DescriptionTitle";
                    public const string Content = "Default.DescriptionContent";
                }
            }
        }
        #endregion Constクラス
    }

    /// <summary>
    /// ドッキングウィンドウ表示クラス
    /// </summary>
    /// <remarks>
    /// WindowViewBase基底クラスの拡張
    /// </remarks>
    public class DockWindowView : WindowViewBase
    {
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public DockWindowView()
            : base()
        {
        }
    }
}
