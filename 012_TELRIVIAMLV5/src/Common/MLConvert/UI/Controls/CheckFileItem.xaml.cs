/*
 * A user control showing an icon, a caption and a description, with each property reading and
 * writing straight through to its named child element (imgIcon, txtCaption, txtDescription), so
 * nothing is stored outside those elements.
 */
namespace TELRIVIA.MLV5.Common.MLConvert.UI.Controls
{
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// CheckFileItem.xaml の相互作用ロジック
    /// </summary>
    public partial class CheckFileItem: UserControl
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CheckFileItem()
        {
            // This must run first because it creates imgIcon, txtCaption and txtDescription; the
            // property accessors dereference those elements and would fail before it.
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// 画像
        /// </summary>
        public ImageSource Image
        {
            get
            {
                return this.imgIcon.Source;
            }
            set
            {
                this.imgIcon.Source = value;
            }
        }

        /// <summary>
        /// 分類
        /// </summary>
        public string Caption
        {
            get
            {
                return this.txtCaption.Text;
            }
            set
            {
                this.txtCaption.Text = value;
            }
        }

        /// <summary>
        /// 説明
        /// </summary>
        public string Description
        {
            get
            {
                return this.txtDescription.Text;
            }
            set
            {
                this.txtDescription.Text = value;
            }
        }
        #endregion Properties
    }
}
