/*
 * Renders an Image input object on a designer canvas, either as a static ImageSource or as an
 * animated GIF in a separate element. The constructor subscribes to the object's changes and loads
 * from file when the entry method is Path, passing any failure to HandleException. It then calls
 * ShowAll to show the image and apply the Z-order and mouse flag. LoadImage frees the previously
 * held GDI+ image, picks the animated or static source, and hands off to ShowImage, which shows
 * one of the two elements or a placeholder. Dispose stops the animation, removes the control from
 * the canvas, unsubscribes and frees the held image.
 */
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Image = TELRIVIA.MLV5.Common.Input.Data.Image;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    /// <summary>
    /// ヘッダー画像のビューコントロール
    /// </summary>
    public partial class HeaderImageControl : HeaderSelectionShapeBase, IInputViewControl
    {
        #region フィールド

        // デザイナCanvas
        private Canvas m_oCanvas;

        // 画像クローン
        private Image m_oInputObject;

        // アニメーションGIF
        private bool m_bGifAnimate;

        // 画像
        private System.Drawing.Image m_oImage;
        /// <summary>
        /// The static image. Switching to a GIF does not clear it, and ShowImage ignores it while
        /// m_bGifAnimate is true.
        /// </summary>
        private ImageSource m_oImageSource;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HeaderImageControl(Canvas oCanvas, InputObject oInputObject)
            : base(oCanvas)
        {
            InitializeComponent();

            this.m_oCanvas = oCanvas;

            // Setup input object clone
            this.m_oInputObject = oInputObject as Image;
            // Set with an as cast, so a non-Image input leaves the field null and the subscription
            // that follows throws.
            this.DataContext = this.m_oInputObject;

            this.m_oInputObject.PropertyChanged += PropertyChanged;

            // PathのときのみLoadImage-->画像読み込んだときに画像の値を保持しにくい
            if (this.m_oInputObject.EntryMethod == EnumEntryMethod.Path)
            {
                // A load failure goes to HandleException with false and construction continues to
                // ShowAll.
                try
                {
                    string sMessage;
                    this.m_oInputObject.LoadImage(out sMessage, null);
                }
                catch (Exception oEx)
                {
                    HandleException(oEx, false);
                }
            }
            ShowAll();
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 画像を取得します。
        /// </summary>
        public Image Image
        {
            get
            {
                return this.m_oInputObject;
            }
            set
            {
                // Only replaces the field: the PropertyChanged subscription stays on the previous
                // object and nothing is redrawn.
                this.m_oInputObject = value;
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// マウス操作開始判定範囲を返します。
        /// </summary>
        public override Rect GetRect()
        {
            // Rotated bounds of the input object; empty once Dispose has cleared it.
            if (this.m_oInputObject == null)
                return Rect.Empty;
            return new Rect(this.m_oInputObject.RotatedLeft, this.m_oInputObject.RotatedTop, this.m_oInputObject.RotatedWidth, this.m_oInputObject.RotatedHeight);
        }

        /// <summary>
        /// ドロップした画像ファイルを画像オブジェクトに割り当てます
        /// </summary>
        public void AssignDropImageToObject()
        {
            // 画像を割り当てる
            LoadImage();
        }
        /// <summary>
        /// 表示設定
        /// </summary>
        private void ShowAll()
        {
            if (this.m_oInputObject == null)
            {
                // オブジェクト削除
                this.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Load image
                LoadImage();

                // ZOrder設定
                SetZOrder();

                // マウス操作抑止
                this.CanMouseOperation = this.m_oInputObject.CanMouseOperation;
            }
        }
        /// <summary>
        /// Stops any running animation and disposes the previously held GDI+ image before taking a
        /// new one, so repeated reloads don't keep old images alive.
        /// </summary>
        private void LoadImage()
        {
            this.m_bGifAnimate = false;

            imgAnimated.StopAnimate();

            // Release image
            if (this.m_oImage != null)
            {
                this.m_oImage.Dispose();
                this.m_oImage = null;
            }

            if (this.m_oInputObject.HasAnimatedGif)
            {
                this.m_bGifAnimate = true;

                // Gifの設定
                this.m_oImage = this.m_oInputObject.AnimatedImageData;
            }
            else
            {
                // 画像ファイルが設定されているかどうか
                this.m_oImageSource = this.m_oInputObject.ImageData;
            }

            // Show latest image
            ShowImage();
        }

        private void ShowImage()
        {
            if (this.m_bGifAnimate)
            {
                // With no image, the packed NoImage.png resource is shown stretched in the static
                // element.
                if (this.m_oImage == null)
                {
                    this.imgMain.Visibility = Visibility.Visible;
                    this.imgAnimated.Visibility = Visibility.Collapsed;
                    this.imgMain.Stretch = System.Windows.Media.Stretch.Fill;
                    this.imgMain.Source = new BitmapImage(new Uri(@"/MLCommon;component/Images/Input/NoImage.png", UriKind.Relative));
                }
                else
                {
                    this.imgMain.Visibility = Visibility.Collapsed;
                    this.imgAnimated.Visibility = Visibility.Visible;
                    this.imgMain.Source = null;
                    // The cast requires AnimatedImageData to be a Bitmap; any other Image type
                    // throws InvalidCastException.
                    this.imgAnimated.AnimatedBitmap = (System.Drawing.Bitmap)m_oImage;
                }
            }
            else
            {
                if (this.m_oImageSource == null)
                {
                    this.imgMain.Visibility = Visibility.Visible;
                    this.imgAnimated.Visibility = Visibility.Collapsed;
                    this.imgMain.Stretch = System.Windows.Media.Stretch.Fill;
                    this.imgMain.Source = new BitmapImage(new Uri(@"/MLCommon;component/Images/Input/NoImage.png", UriKind.Relative));
                }
                else
                {
                    this.imgMain.Visibility = Visibility.Visible;
                    this.imgAnimated.Visibility = Visibility.Collapsed;
                    this.imgMain.Source = this.m_oImageSource;
                    // Clears the animated element so it no longer holds the previous GIF.
                    this.imgAnimated.AnimatedBitmap = null;
                }
            }
        }

        /// <summary>
        /// ZOrder設定
        /// </summary>
        private void SetZOrder()
        {
            Panel.SetZIndex(this, this.m_oInputObject.ZOrder);
        }
        #endregion

        #region イベント
        /// <summary>
        /// プロパティ変更通知
        /// </summary>
        private void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Size and aspect changes only re-run ShowImage on the images already held; only
            // EntryMethod, FileName and ImageUpdated reload them.
            switch (e.PropertyName)
            {
                case "EntryMethod":      // format .ml4などの設定でentrymethod=pathのときに処理。
                case "FileName":
                case "ImageUpdated":
                    LoadImage();
                    break;

                case "BindFileName":
                    break;              // 何もしない

                case "IsFinenessRatio":
                    this.ShowImage();
                    break;

                case "Height":
                case "Width":
                    this.ShowImage();
                    break;

                case "ZOrder":
                    // ZOrder
                    SetZOrder();
                    break;

                case "RotatedLeft":
                case "RotatedTop":
                case "RotatedWidth":
                case "RotatedHeight":
                    break;

                case "CanMouseOperation":
                    this.CanMouseOperation = this.m_oInputObject.CanMouseOperation;
                    break;
            }
        }
        #endregion

        #region I入力ビューコントロール メンバ

        /// <summary>
        /// Both IsHead and IsMain are constant true for this control.
        /// </summary>
        public bool IsHead { get { return true; } }

        /// <summary> 入力設定領域のビューコントロールであるかを取得します。</summary>
        /// <returns>入力設定領域のビューコントロールである場合はtrue 、それ以外はfalse 。</returns>
        public bool IsMain
        {
            get { return true; }
        }

        /// <summary>インプットオブジェクトを取得します。</summary>
        /// <returns>インプットオブジェクト。</returns>
        public InputObject InputObject { get { return this.m_oInputObject; } }

        #endregion

        #region IDisposable メンバ

        /// <summary>
        /// Stops the animation before freeing the image it draws from. After the fields are nulled,
        /// a second call only stops the animation again.
        /// </summary>
        public void Dispose()
        {
            // Dispose images
            imgAnimated.StopAnimate();

            // キャンバスから削除
            if (this.m_oCanvas != null && this.m_oCanvas.Children.Contains(this))
            {
                this.m_oCanvas.Children.Remove(this);
            }

            if (this.m_oInputObject != null)
            {
                // イベント削除
                this.m_oInputObject.PropertyChanged -= PropertyChanged;
            }

            if (this.m_oImage != null)
            {
                this.m_oImage.Dispose();
            }

            this.m_oCanvas = null;
            this.m_oInputObject = null;
            this.m_oImage = null;
            this.m_oImageSource = null;
        }
        #endregion
    }
}
