/*
 * Draws a 16 by 16 status icon over the top-left corner of a design shape, and the attribute type
 * given at construction picks the picture. The constructor stores the type and the edit flag,
 * keeps the adorned element only when it is an AreaShapeBase, and requests a render. OnRender
 * reads the shape's object data, may skip drawing for pasted text while editing, and reloads the
 * icon from an embedded resource of the executing assembly on every render. The two
 * property-changed handlers do nothing but request a new render.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Windows.Media.Effects;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Controls
{
    /// <summary>
    /// オブジェクトの状態マークを表示するAdorner
    /// </summary>
    public class ObjectStatusAdorner : Adorner
    {
        /// <summary>
        /// Null when the adorned element is not an AreaShapeBase, and OnRender then returns without
        /// drawing anything.
        /// </summary>
        private AreaShapeBase m_oShape;
        private Shapes.EnumAttributeType m_eAttributeType;
        /// <summary>
        /// Fixed at construction and read only for pasted text objects in OnRender.
        /// </summary>
        private bool m_bIsEditing;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oAdornedElement"></param>
        /// <param name="eAttributeType"></param>
        /// <param name="oDisplaySettings"></param>
        public ObjectStatusAdorner(UIElement oAdornedElement, Shapes.EnumAttributeType eAttributeType, DisplaySettings oDisplaySettings, bool bIsEditing)
            : base(oAdornedElement)
        {
            this.m_eAttributeType = eAttributeType;
            this.m_bIsEditing = bIsEditing;
            if (oAdornedElement is AreaShapeBase)
            {
                this.m_oShape = oAdornedElement as AreaShapeBase;
            }
            // Requests a render pass, which runs OnRender.
            this.InvalidateVisual();
        }

        /// <summary>
        /// アトリビュートグループ
        /// </summary>
        public Shapes.EnumAttributeType AttributeType
        {
            get { return this.m_eAttributeType; }
        }

        /// <summary>
        /// 表示の設定が変更された
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void oDisplaySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only item-setting and zoom changes lead to a new render; any other property name is
            // ignored.
            switch (e.PropertyName)
            {
                case "ItemSettings":
                case "ZoomRatio":
                    this.InvalidateVisual();
                    break;
            }
        }

        /// <summary>
        /// オブジェクト設定が変更された
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void oObj_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// 表示メソッド
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Without a shape there is no object data to inspect, so nothing is drawn.
            if (this.m_oShape == null)
                return;

            // 文字オブジェクトの場合
            if (this.m_oShape.ObjectData.ObjectType == EnumObjectType.Text)
            {
                Text oText = this.m_oShape.ObjectData as Text;
                if (oText != null)
                {
                    // A pasted text object in edit mode gets no status icon; outside edit mode, or
                    // for any other data type, the icon is drawn as for other objects.
                    if (oText.DataType == EnumDataType.Paste
                     && this.m_bIsEditing)
                    {
                        // 編集時は描画しない
                        return;
                    }
                }
            }

            // アイコン用イメージの作製
            BitmapImage oBitmapImage;
            string sAssemblyName = string.Empty;
            sAssemblyName = "TELRIVIA.MLV5.MLWatchLibrary";

            // Composite format: the assembly name fills {0} and the PNG file name fills {1},
            // giving the manifest resource name looked up below.
            string sResourcePath = "{0}.Common.Images.Design.{1}";
            string sPNGFileName = "Error_64.png";
            // Error, NotPrint and Global each pick their own picture; any other attribute type
            // keeps the Error picture set as the default above.
            switch (this.m_eAttributeType)
            {
                case EnumAttributeType.Error:
                    sPNGFileName = "Error_64.png";
                    break;

                case EnumAttributeType.NotPrint:
                    sPNGFileName = "NotPrint_64.png";
                    break;

                case EnumAttributeType.Global:
                    sPNGFileName = "Global_64.png";
                    break;
            }
            string sImagePath = string.Format(sResourcePath, sAssemblyName, sPNGFileName);

            oBitmapImage = new BitmapImage();
            oBitmapImage.BeginInit();
            // The stream is read from the executing assembly's manifest, so the picture must be
            // embedded in the same assembly as this class under the composed name.
            oBitmapImage.StreamSource = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(sImagePath);
            oBitmapImage.EndInit();
            // Freezing makes the image read-only before it is handed to the drawing context.
            if (oBitmapImage.CanFreeze)
            {
                oBitmapImage.Freeze();
            }

            Point oPoint = new Point(0, 0);

            // Drawn at the adorner's origin at a fixed 16 by 16 size, whatever the pixel size of
            // the PNG.
            drawingContext.DrawImage(oBitmapImage, new Rect(oPoint.X, oPoint.Y, 16, 16));
        }

        /// <summary>
        /// 表示用の矩形のサイズを指定
        /// </summary>
        /// <param name="constraint"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size constraint)
        {
            return base.MeasureOverride(constraint);
        }
    }
}
