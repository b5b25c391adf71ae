/*
 * Renders a barcode design element as a WPF shape and builds print elements from it. Symbol data
 * is turned into a symbol object, drawn into a GDI bitmap, recoloured and converted into a
 * BitmapSource for baseSymbolImage, with an annotation text control laid out beside it. The
 * central path is Show(): CreateSymbol, or a fallback built from GetDefaultValue or preview text,
 * then SetAnnotation, then Show(symbol, ...), which rewrites the model's area size, builds the
 * bitmap, then updates overlays and print position. OptimizeSymbolSize runs before Show when the
 * type or area size changes, fitting bar width and height into the area. m_oDrawingSymbol is
 * shared state that doubles as a re-entrancy guard: while it is non-null, Show and
 * OptimizeSymbolSize return at once, because their writes to the model raise property changes that
 * lead back into them. GetPrintUIElement renders a temporary instance and moves its image and
 * annotation into a DockPanel for printing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Win32APIs;

using LanbeVo.Designer.Drawing;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// バーコードオブジェクトの表示を行うクラスを提供します。
    /// </summary>
    public partial class BarcodeShape : AreaShapeBase
    {
        #region 静的フィールド
        /// <summary>
        /// オブジェクトロック
        /// </summary>
        private static object m_oLockObject;
        #endregion

        #region フィールド
        /// <summary>
        /// 図形シンボルオブジェクト
        /// </summary>
        private object m_oDrawingSymbol = null;
        /// <summary>
        /// シンボル描画ビットマップ
        /// </summary>
        private System.Drawing.Bitmap m_oSymbolBitmap = null;
        /// <summary>
        /// シンボルビットマップの左上と実際のドットの左上との相対位置
        /// </summary>
        private System.Drawing.Point m_xDotOffset = System.Drawing.Point.Empty;
        /// <summary>
        /// 表裏反転状態。
        /// 右クリックメニューでの表裏切り替えによるフラグの違いで判定する。
        /// </summary>
        private bool m_bReverse = false;
        /// <summary>
        /// 赤色描画形状オブジェクト
        /// </summary>
        private BarcodeShape m_oRedBarcode = null;
        /// <summary>
        /// 赤色エラー描画形状オブジェクト
        /// </summary>
        private BarcodeShape m_oRedErrorBarcode = null;
        /// <summary>
        /// エラー詳細表示用リスト
        /// </summary>
        private UniqueList<string> m_oErrorList = new UniqueList<string>();
        /// <summary>
        /// 印刷用要素として作成されたかどうかを示す値
        /// </summary>
        protected bool m_bIsPrintUIElement;
        /// <summary>
        /// 配置要素がレンダリングされたかどうかを取得、または設定します。
        /// </summary>
        private bool IsPrintRendered { get; set; }
        #endregion

        #region インポート
        /// <summary>
        /// GDIオブジェクトを解放します。
        /// </summary>
        /// <param name="hObject">GDIオブジェクトへのハンドル</param>
        /// <returns>解放に成功した場合はtrue、解放に失敗した場合はfalse</returns>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);
        #endregion

        #region クラス生成
        /// <summary>
        /// 静的なインスタンスを初期化します
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static BarcodeShape()
        {
            // Created once for the whole class; every instance locks on this same object, so no
            // two instances load their XAML at the same time.
            m_oLockObject = new object();
        }
        #endregion

        #region 初期化
        /// <summary>
        /// バーコードオブジェクトの表示クラスを生成します。
        /// </summary>
        /// <param name="oBarcodeViewModel">要素のビューモデル</param>
        /// <param name="oViewModel">帳票のビューモデル</param>
        /// <param name="oEffectType">エフェクトの種類</param>
        /// <exception cref="InvalidOperationException">シンボルライブラリが未定義である</exception>
        public BarcodeShape(BarcodeViewModelBase oBarcodeViewModel, DesignViewModelBase oViewModel, EnumEffectType oEffectType = EnumEffectType.None)
            : base(EnumShapeType.Barcode, oBarcodeViewModel, oViewModel, oEffectType)
        {
            //シンボルライブラリの有無を確認する
            if (!Library.CanCreateSymbolObject())
            {
                // Thrown before any component or field is set up, so a caller never receives a
                // shape that cannot draw a symbol.
                throw new InvalidOperationException();
            }
         
            // XAML loading is serialized across all instances by the shared static lock.
            lock (m_oLockObject)
            {
                InitializeComponent();
            }

            // ViewModel reads this DataContext back through a cast, so it must be set before
            // anything below calls ViewModel, including UpdateResizeHandle.
            this.DataContext = oBarcodeViewModel;

            // m_oDrawingSymbol must start as null; while it is non-null, Show and
            // OptimizeSymbolSize return without drawing.
            m_oDrawingSymbol = null;
            m_xDotOffset = System.Drawing.Point.Empty;
            m_bReverse = false;

            //初期設定
            CanDropVariable = true;
            // A barcode can be moved horizontally and rotated, and variables can be dropped onto
            // it.
            CanMoveX = true;
            CanRotate = true;

            //選択ハンドルの設定
            UpdateResizeHandle();
        }
        #endregion

        #region プロパティ（パブリック）
        /// <summary>
        /// バーコードのビューモデルを取得します。
        /// </summary>
        new public BarcodeViewModelBase ViewModel
        {
            get
            {
                // The 'as' cast yields null if DataContext holds anything other than a
                // BarcodeViewModelBase; every other member dereferences the result without a
                // check.
                return this.DataContext as BarcodeViewModelBase;
            }
        }

        /// <summary>
        /// このオブジェクトの使用可否を示す値を取得します
        /// </summary>
        public override bool IsEnableObject
        {
            // In edit mode the element counts as usable whatever its data; otherwise
            // MyData.CanPreview decides. Show collapses the shape and GetAreaShapeBrush returns
            // null when this is false.
            get
            {
                // 編集モード、または可変登録時には変数の値に関わらず表示する
                return ViewModel.IsEditMode || ViewModel.MyData.CanPreview; 
            }
        }

        /// <summary>
        /// レンダリングしたビットマップを取得します。
        /// </summary>
        public System.Drawing.Bitmap SymbolBitmap
        {
            get
            {
                return m_oSymbolBitmap;
            }
            // Only Dispose assigns through this setter; Show writes the backing field directly.
            private set
            {
                m_oSymbolBitmap = value;
            }
        }

        /// <summary>
        /// シンボルイメージの相対X座標（ドット単位）を取得します。
        /// </summary>
        public override int DotXOffset
        {
            get
            {
                // Set by Show from the plain barcode symbol's BarRelativePosition. It stays empty
                // for composite symbols and whenever no bitmap is drawn, which makes DotX and DotY
                // equal the base values.
                return m_xDotOffset.X;
            }
        }

        /// <summary>
        /// シンボルイメージのX座標（ドット単位）を取得します。
        /// </summary>
        public override int DotX
        {
            get
            {
                //Xからバーの左位置の差分を減算する
                int nX = base.DotX;
                int nDotWidthOffset = this.DotXOffset;
                int nDotHeightOffset = this.DotYOffset;
                // The offset is removed along whichever label axis the symbol's X or Y runs after
                // rotation. Example with base DotX 100 and offsets (8, 3): Rotation0 gives 100 − 8
                // = 92, Rotation90 gives 100 − 3 = 97, Rotation180 gives 108, Rotation270 gives
                // 103. Unknown rotations leave the base value unchanged.
                switch (base.Rotation)
                {
                    case EnumRotation.Rotation0:
                        nX -= nDotWidthOffset;
                        break;

                    case EnumRotation.Rotation90:
                        nX -= nDotHeightOffset;
                        break;

                    case EnumRotation.Rotation180:
                        nX += nDotWidthOffset;
                        break;

                    case EnumRotation.Rotation270:
                        nX += nDotHeightOffset;
                        break;
                    default:
                        break;
                }

                return nX;
            }
        }

        /// <summary>
        /// シンボルイメージの相対Y座標（ドット単位）を取得します。
        /// </summary>
        public override int DotYOffset
        {
            get
            {
                return m_xDotOffset.Y;
            }
        }

        /// <summary>
        /// バーコードのラベル上のY座標（ドット単位）を取得します。
        /// </summary>
        public override int DotY
        {
            get
            {
                //Yからバーの上位置の差分を減算する
                int nY = base.DotY;
                int nDotWidthOffset = this.DotXOffset;
                int nDotHeightOffset = this.DotYOffset;
                // This mirrors DotX with the axes swapped. With base DotY 50 and offsets (8, 3):
                // Rotation0 gives 50 − 3 = 47, Rotation90 gives 50 + 8 = 58, Rotation180 gives 53,
                // Rotation270 gives 42.
                switch (base.Rotation)
                {
                    case EnumRotation.Rotation0:
                        nY -= nDotHeightOffset;
                        break;

                    case EnumRotation.Rotation90:
                        nY += nDotWidthOffset;
                        break;

                    case EnumRotation.Rotation180:
                        nY += nDotHeightOffset;
                        break;

                    case EnumRotation.Rotation270:
                        nY -= nDotWidthOffset;
                        break;
                    default:
                        break;
                }

                return nY;
            }
        }
        #endregion

        #region メソッド（パブリック）
        /// <summary>
        /// 印刷用オブジェクトを取得します。
        /// </summary>
        /// <param name="oDesignViewModel">帳票デザインのビューモデル</param>
        /// <param name="bIsSheetRotated">ラベルが印刷時に180度回転しているかどうかを示す値</param>
        /// <param name="bIsMirrorRotated">ラベルが印刷時に左右反転回転しているかどうかを示す値</param>
        /// <param name="ObjectData">取得対象のオブジェクト</param>
        /// <param name="bIsRevision">寸法補正を行うかどうかを示す値</param>
        /// <param name="oUI">印刷用オブジェクト</param>
        /// <param name="oRelativeShapePlace">左上が(0,0)で、印刷時は(0,0)から+側で配置されるような相対位置</param>
        public static void GetPrintUIElement(DesignViewModelBase oDesignViewModel, bool bIsSheetRotated, bool bIsMirrorRotated, Design.Data.Barcode ObjectData, bool bIsRevision, out UIElement oUI, out IntPoint oRelativeShapePlace)
        {
            // A temporary shape is built only to render the data. The using block disposes it, and
            // its SymbolBitmap with it, once the result panel has been assembled, so every value
            // needed from it must be read inside this block.
            using (BarcodeShape oBarcodeShape = new BarcodeShape(new BarcodeViewModelBase(ObjectData), oDesignViewModel, EnumEffectType.None))
            {
                // 印刷用要素フラグを立てる
                oBarcodeShape.m_bIsPrintUIElement = true;

                // バーコード作成用のデータを取得する。
                byte[] baTempData = ObjectData.GetPreviewDataByte(false);

                // データの先頭一桁を削除する属性があって、データ種別が可変のとき
                if (LibUI.IsRemoveLastByte(ObjectData) && ObjectData.DataType == EnumDataType.Variable)
                {
                    // エンコードの取得
                    Encoding oEncoding;
                    // The printer's code page decides how the bytes are read as text. A missing
                    // design model or printer, or any failure in GetEncoding, falls back to
                    // Encoding.Default.
                    try
                    {
                        if (oDesignViewModel == null || oDesignViewModel.Printer == null)
                        {
                            oEncoding = Encoding.Default;
                        }
                        else
                        {
                            oEncoding = Encoding.GetEncoding(oDesignViewModel.Printer.BasicInfo.Codepage);
                        }
                    }
                    catch
                    {
                        oEncoding = Encoding.Default;
                    }

                    var PositionFunctionID = baTempData[0];

                    var TemporaryString = oEncoding.GetString(baTempData);
                    // Only a 16-character value beginning with "01" (AI 01) is shortened. Bytes 2
                    // to 14 are kept: "0104912345678904" becomes "0491234567890", which drops the
                    // AI and the final digit. Any other value passes through unchanged.
                    if (!string.IsNullOrEmpty(TemporaryString) && TemporaryString.Length == 16 && TemporaryString.StartsWith("01"))
                    {
                        byte[] baData = new byte[13];
                        Array.Copy(baTempData, 2, baData, 0, 13);
                        baTempData = baData;
                    }
                }

                // The data is checked before anything is drawn; anything this call raises
                // propagates out of GetPrintUIElement.
                LibUI.ValidateSymbolData(baTempData, ObjectData.Name, ObjectData, ObjectData.PreviewDataEncoding, false);

                // The shape is placed at the origin with the element's own rectangle and rotation,
                // and OnRefresh then runs Show, which fills baseSymbolImage and
                // baseAnnotationCanvas that are read below.
                oBarcodeShape.Place(new Point(), ObjectData.AreaShapeRect, ObjectData.Rotation);
                oBarcodeShape.OnRefresh();

                // The relative place is taken before the revision shrink below, so the shrink
                // changes the element's size but not its position.
                oRelativeShapePlace = oBarcodeShape.GetPrintUIElementPlace(bIsSheetRotated, bIsMirrorRotated);

                double nRevisionValue = 0;
                if (bIsRevision)
                {
                    // The revision value derived from the device's dots per mm is subtracted from
                    // both dimensions of the shape, and later from the image as well.
                    nRevisionValue = AreaShapeBase.GetRevisionValue(oDesignViewModel.Dpm);
                    oBarcodeShape.Height -= nRevisionValue;
                    oBarcodeShape.Width -= nRevisionValue;
                }

                // The total rotation is the sheet's 180 degrees, if any, plus the element's
                // rotation, with 90 and 270 swapped. Example: a rotated sheet and Rotation90 give
                // 180 + 270 = 450, reduced modulo 360 to 90.
                int nRotation = (bIsSheetRotated ? 180 : 0);

                switch (ObjectData.Rotation)
                {
                    case EnumRotation.Rotation90:
                        nRotation += 270;
                        break;

                    case EnumRotation.Rotation180:
                        nRotation += 180;
                        break;

                    case EnumRotation.Rotation270:
                        nRotation += 90;
                        break;

                    case EnumRotation.Rotation0:
                        break;
                    default:
                        break;
                }
                nRotation %= 360;

                // The panel takes the rotated pixel bounds of the shape, so its width and height
                // are already swapped for 90 and 270 degree elements.
                DockPanel oResultObject = new DockPanel
                {
                    Height = oBarcodeShape.PixelRectWithRotation.Height,
                    Width = oBarcodeShape.PixelRectWithRotation.Width
                };

                // Children and dock settings are applied between BeginInit and EndInit, so the
                // panel is initialized once with its final content.
                oResultObject.BeginInit();

                // バーコードシンボルと印字文字を合成する前に、回転を反映させておく（Dock=Topの文字が180度回転のとき、画像の上下と入れ替わる）
                var oBitmapSource = Library.GetBitmapSourceFromGDI(bIsSheetRotated, bIsMirrorRotated, ObjectData.Rotation, oBarcodeShape.SymbolBitmap);

                // バーコードシンボルのバーをつくる
                Image oImage = new Image
                {
                    Stretch = Stretch.Fill
                };
                // The library maps the on-screen image size and margin into the rotated and
                // mirrored print frame.
                Size oImageSize;
                Thickness oImageMargin;
                Library.GetPrintUIElementSizeMargin(bIsSheetRotated, bIsMirrorRotated, ObjectData.Rotation,
                    new Size(oBarcodeShape.baseSymbolImage.Width, oBarcodeShape.baseSymbolImage.Height),
                    oBarcodeShape.baseSymbolImage.Margin,
                    out oImageSize, out oImageMargin);

                HorizontalAlignment oImageHorizontalAlignment;
                VerticalAlignment oImageVerticalAlignment;
                Library.GetPrintUIElementAlignment(bIsSheetRotated, bIsMirrorRotated, ObjectData.Rotation,
                    oBarcodeShape.baseSymbolImage.HorizontalAlignment, oBarcodeShape.baseSymbolImage.VerticalAlignment,
                    out oImageHorizontalAlignment, out oImageVerticalAlignment);
                // With revision on, the image shrinks by the same amount as the shape; otherwise
                // it keeps the mapped size.
                if (bIsRevision)
                {
                    //寸法補正
                    oImage.Height = oImageSize.Height - nRevisionValue;
                    oImage.Width = oImageSize.Width - nRevisionValue;
                }
                else
                {
                    oImage.Height = oImageSize.Height;
                    oImage.Width = oImageSize.Width;
                }
                oImage.Margin = oImageMargin;
                oImage.HorizontalAlignment = oImageHorizontalAlignment;
                oImage.VerticalAlignment = oImageVerticalAlignment;
                // Nothing reaches this point after a failed render: Show rethrows on a print
                // element, so the source is the freshly drawn bitmap.
                oImage.Source = oBitmapSource;

                // OCR文字をつくる
                Canvas oAnnotationCanvas = oBarcodeShape.baseAnnotationCanvas;

                Size oAnnotationCanvasSize;
                Thickness oAnnotationCanvasMargin;
                Library.GetPrintUIElementSizeMargin(bIsSheetRotated, bIsMirrorRotated, ObjectData.Rotation,
                    new Size(oBarcodeShape.baseAnnotationCanvas.Width, oBarcodeShape.baseAnnotationCanvas.Height),
                    oBarcodeShape.baseAnnotationCanvas.Margin,
                    out oAnnotationCanvasSize, out oAnnotationCanvasMargin);

                HorizontalAlignment oAnnotationCanvasHorizontalAlignment;
                VerticalAlignment oAnnotationCanvasVerticalAlignment;
                Library.GetPrintUIElementAlignment(bIsSheetRotated, bIsMirrorRotated, ObjectData.Rotation,
                    oBarcodeShape.baseAnnotationCanvas.HorizontalAlignment, oBarcodeShape.baseAnnotationCanvas.VerticalAlignment,
                    out oAnnotationCanvasHorizontalAlignment, out oAnnotationCanvasVerticalAlignment);

                // Only the mapped margin and alignments are applied to the canvas; its own width
                // and height stay as Show measured them.
                oAnnotationCanvas.Margin = oAnnotationCanvasMargin;
                oAnnotationCanvas.HorizontalAlignment = oAnnotationCanvasHorizontalAlignment;
                oAnnotationCanvas.VerticalAlignment = oAnnotationCanvasVerticalAlignment;

                // Rotation comes first and the mirror flip after it. The group is used as a
                // LayoutTransform, so the DockPanel measures the canvas in its rotated size.
                TransformGroup oTransformGroup = new TransformGroup();

                if (oBarcodeShape.RenderTransform != null)
                {
                    oTransformGroup.Children.Add(oBarcodeShape.LayoutTransform);
                }

                oTransformGroup.Children.Add(new RotateTransform(nRotation));

                if (bIsMirrorRotated)
                {
                    // A horizontal flip by scale −1 on X, applied after the rotation.
                    oTransformGroup.Children.Add(new ScaleTransform(-1, 1));
                }

                oAnnotationCanvas.LayoutTransform = oTransformGroup;

                // Forces a layout pass so the new transform is reflected in the canvas's measured
                // size before it is docked.
                oAnnotationCanvas.UpdateLayout();

                // Clears any overlay copies held in the temporary shape's contents.
                oBarcodeShape.ShapeContents.Clear();

                //2つのインスタンスを格納する
                oBarcodeShape.baseStackPanel.Children.Clear();

                // The annotation goes on the side where the text's bottom edge points after
                // rotation and mirroring. At 0 degrees the image is on top and the annotation
                // below; at 180 degrees they swap. At 90 degrees unmirrored, or 270 mirrored, the
                // annotation is on the left; at 270 unmirrored, or 90 mirrored, it is on the
                // right. The image is always added first, so under DockPanel's default
                // LastChildFill the annotation canvas takes the remaining space.
                if (nRotation == 90 && !bIsMirrorRotated
                    || nRotation == 270 && bIsMirrorRotated)
                {
                    // The canvas is detached from baseStackPanel just above, because a WPF element
                    // can have only one parent.
                    oResultObject.Children.Add(oImage);
                    oResultObject.Children.Add(oAnnotationCanvas);
                    DockPanel.SetDock(oAnnotationCanvas, Dock.Left);
                    DockPanel.SetDock(oImage, Dock.Right);
                }
                else if (nRotation == 90 && bIsMirrorRotated
                    || nRotation == 270 && !bIsMirrorRotated)
                {
                    oResultObject.Children.Add(oImage);
                    oResultObject.Children.Add(oAnnotationCanvas);
                    DockPanel.SetDock(oImage, Dock.Left);
                    DockPanel.SetDock(oAnnotationCanvas, Dock.Right);
                }
                else if (nRotation == 180)
                {
                    oResultObject.Children.Add(oImage);
                    oResultObject.Children.Add(oAnnotationCanvas);
                    DockPanel.SetDock(oAnnotationCanvas, Dock.Top);
                    DockPanel.SetDock(oImage, Dock.Bottom);
                }
                else
                {
                    oResultObject.Children.Add(oImage);
                    oResultObject.Children.Add(oAnnotationCanvas);
                    DockPanel.SetDock(oImage, Dock.Top);
                    DockPanel.SetDock(oAnnotationCanvas, Dock.Bottom);
                }

                oResultObject.EndInit();

                // The panel outlives the disposed temporary shape and holds the image and the
                // moved annotation canvas.
                oUI = oResultObject;
            }
        }

        /// <summary>
        /// オーバーレイ図形を表示します。
        /// </summary>
        /// <param name="bBack">背面オブジェクトを背面表示させるかどうかを示す値</param>
        /// <param name="bFrontReverse">前面反転オブジェクトを反転表示させるかどうかを示す値</param>
        public override void ShowOverlay(bool bBack, bool bFrontReverse)
        {
            // 表示上、非表示
            baseStackPanel.Clip = null;
            // Both red overlays are removed and disposed at the start of every call, so the calls
            // below always build them anew with the current clips.
            HideRedOverlay();
            HideRedErrorOverlay();

            Geometry oShapeClip;
            Geometry oBlackWhiteShapeClip;
            Geometry oRedClip;
            Geometry oRedErrorClip;
            Geometry oEffectClip;
            // The base class supplies five clips: the shape itself, the black-and-white reverse
            // copy, the red overlay, the red error overlay, and the printable-area effect clip.
            // Any of them may be null.
            GetOverlayClip(out oShapeClip, out oBlackWhiteShapeClip, out oRedClip, out oRedErrorClip, out oEffectClip);
            baseStackPanel.Clip = oShapeClip;

            // 白黒表示のとき, 反転オブジェクトを作成
            if (oBlackWhiteShapeClip != null)
            {
                // A previous reverse copy is disposed before a new one is made, so only one exists
                // at a time.
                if (m_oBlackWhiteShape != null)
                {
                    m_oBlackWhiteShape.Dispose();
                    m_oBlackWhiteShape = null;
                }

                // The reverse copy shares this element's view model, so it renders the same data
                // with the Reverse effect.
                m_oBlackWhiteShape = new BarcodeShape(ViewModel, this.m_oViewModel, EnumEffectType.Reverse);
                (m_oBlackWhiteShape as BarcodeShape).InitializeOverlay();
                (m_oBlackWhiteShape as BarcodeShape).Show();
                m_oBlackWhiteShape.Clip = oBlackWhiteShapeClip;
            }

            // 赤色表示/赤色エラー表示のとき, 赤線オブジェクトを作成
            if (m_oEffectType == EnumEffectType.None)
            {
                // Red overlays are created only on a shape whose effect is None. The overlay
                // copies themselves have the Red or Reverse effect, so their own ShowOverlay calls
                // never spawn further copies.
                if (oRedClip != null)
                {
                    if (oShapeClip == null)
                    {
                        ShowRedOverlay(oRedClip);
                    }
                    else
                    {
                        // When the shape has its own clip, the red overlay is limited to the area
                        // the two clips have in common.
                        PathGeometry oClip = Geometry.Combine(oShapeClip, oRedClip, GeometryCombineMode.Intersect, null);
                        ShowRedOverlay(oClip);
                    }
                }

                if (oRedErrorClip != null)
                {
                    if (oShapeClip == null)
                    {
                        ShowRedErrorOverlay(oRedErrorClip);
                    }
                    else
                    {
                        PathGeometry oClip = Geometry.Combine(oShapeClip, oRedErrorClip, GeometryCombineMode.Intersect, null);
                        ShowRedErrorOverlay(oClip);
                    }
                }
            }

            // The checks below apply only when the design targets a color printer.
            bool bIsColorPrinter = (this.m_oViewModel.Settings.DeviceType == EnumDeviceType.ColorPrinter);

            //カラーならば検査実施
            if (ObjectViewModel.IsEditMode && bIsColorPrinter)
            {
                // In edit mode the color printer's usage conditions are checked, and the result is
                // stored in the error list and tooltip.
                CheckValidOverlayColorPrinter();
            }

            // Outside edit mode the shape is clipped to the printable area instead; the clip may
            // be null.
            if (!ObjectViewModel.IsEditMode && bIsColorPrinter)
            {
                // 描画可能領域外判定を行う
                this.Clip = oEffectClip;
            }

            //背面オブジェクトを背面表示させるとき
            if (bBack)
            {
                // The back-object overlay is shown only when asked for; Show passes true here
                // whenever the reverse state is on now or was on at the previous render.
                ShowBackObjectsOverlay();
            }

            //反転オブジェクトを前面表示させるとき
            if (bFrontReverse)
            {
                ShowFrontReverseObjects();
            }
        }

        /// <summary>
        /// バーコードオブジェクト図形の表示に使用するブラシを取得します。
        /// </summary>
        /// <returns>
        /// バーコードオブジェクト図形の表示に使用するブラシ、使用するブラシがない場合はnull
        /// </returns>
        public override Brush GetAreaShapeBrush()
        {
            // Returns null for a disabled element and for the two modes that print an annotation.
            // Every other mode gets an ImageBrush over the current symbol image, whose source may
            // be null.
            Brush oResult = null;

            // 使用不可のオブジェクトの場合はブラシを使用しない
            if (!this.IsEnableObject)
            {
                return oResult;
            }

            switch (this.ViewModel.MyData.AddCharDescription)
            {
                case EnumAddCharDescription.Exist:
                case EnumAddCharDescription.GuardbarDisabled:
                    // バーコードの付加文字印字
                    break;

                default:
                    oResult = new ImageBrush(this.baseSymbolImage.Source);
                    break;
            }

            return oResult;
        }

        /// <summary>
        /// 実際の印刷結果のように表示します
        /// </summary>
        public void ShowPrintRendered()
        {
            // The flag is set before Show and is never cleared. From then on Show runs even when
            // the shape is not placed, symbols are built without start/stop characters or check
            // digits, and rendering failures are thrown to the caller.
            this.IsPrintRendered = true;
            this.Show();
        }

        /// <summary>
        /// レンダリングされた要素の相対位置をドット単位で取得します
        /// </summary>
        /// <param name="BarcodeRelativeLeftTop">バーコードの左上の相対位置</param>
        /// <param name="AnnotationRelativeLeftTop">付加文字の左上の相対位置</param>
        public void GetRenderedRelativePosition(out IntPoint BarcodeRelativeLeftTop, out IntPoint AnnotationRelativeLeftTop)
        {
            BarcodeRelativeLeftTop = default(IntPoint);
            AnnotationRelativeLeftTop = default(IntPoint);
            // Both points are measured from this shape's top-left in device-independent pixels,
            // converted to dots with the design's dots per mm and the screen DPI, and added to the
            // element's X and Y. Example: a symbol image 12 pixels right of the shape's origin
            // that converts to 20 dots, with element X 100, gives X 120.
            Point oSymbolRelativePosition = this.baseSymbolImage.TranslatePoint(new Point(), this);
            Point oAnnotationRelativePosition = this.baseAnnotation.TranslatePoint(new Point(), this);
            BarcodeRelativeLeftTop.X = this.ViewModel.MyData.X + Library.PixelToDot(this.m_oViewModel.Dpm, oSymbolRelativePosition.X, LibImage.DpiX);
            BarcodeRelativeLeftTop.Y = this.ViewModel.MyData.Y + Library.PixelToDot(this.m_oViewModel.Dpm, oSymbolRelativePosition.Y, LibImage.DpiY);
            AnnotationRelativeLeftTop.X = this.ViewModel.MyData.X + Library.PixelToDot(this.m_oViewModel.Dpm, oAnnotationRelativePosition.X, LibImage.DpiX);
            AnnotationRelativeLeftTop.Y = this.ViewModel.MyData.Y + Library.PixelToDot(this.m_oViewModel.Dpm, oAnnotationRelativePosition.Y, LibImage.DpiY);
        }

        /// <summary>
        /// レンダリングしたOCR文字列を取得します
        /// </summary>
        /// <returns>OCR文字列</returns>
        public string GetRenderedAnnotation()
        {
            // Check digits and start/stop characters are included only when the shape is not in
            // print-rendered mode, matching how Show builds the annotation in that state.
            return this.GetSymbolData(DataTypes.Annotation, !this.IsPrintRendered);
        }
        #endregion

        #region メソッド（オーバーライド）
        /// <summary>
        /// 選択枠の表示とオブジェクトの縮小率、回転状態を設定する。
        /// </summary>
        /// <param name="nScale">縮小率</param>
        /// <param name="eRotation">オブジェクトの回転状態</param>
        /// <param name="eHandle">操作可能な選択枠の種類</param>
        public override void ShowSelectedAdorner(double nScale, EnumRotation eRotation, EnumResizeHandle eHandle)
        {
            base.ShowSelectedAdorner(nScale, eRotation, eHandle);
            // After the base adorner is shown, its print position is moved by the symbol's dot
            // offset so that it marks where the bars actually print.
            UpdateSelectedAdornerPosition();
        }

        /// <summary>
        /// 超高密度プリンタでの使用条件をチェックします。
        /// </summary>
        public override void CheckValidOverlayColorPrinter()
        {
            // When a render error is being shown, the overlay check is skipped and the error state
            // already on screen is left in place.
            if (ShowRenderErrorStatus(false))
            {
                return;
            }

            bool bRefresh = false;
            bool bIsValid = false;
            string sErrorMessage;

            //超高密度プリンタでの使用条件以外でエラーがでているか
            bIsValid = IsValidOverlayColorPrinter(out sErrorMessage);

            //エラーリストに登録しているエラーID
            if (m_oErrorList.Count > 0 && m_oErrorList.Contains(ERROR_COLOR_OVERLAY))
            {
                //エラー解消
                if (bIsValid)
                {
                    // The stored color-overlay entry is removed once the condition is met again,
                    // and a redraw is needed.
                    m_oErrorList.Remove(ERROR_COLOR_OVERLAY);
                    bRefresh = true;
                }
            }
            //エラーリストに未登録
            if (!bIsValid)
            {
                // The current message is added on every failing check, so the tooltip and color
                // are refreshed on each call while the error lasts.
                m_oErrorList.AddItem(sErrorMessage);
                bRefresh = true;
            }

            //変化が無い際は終了
            if (!bRefresh)
            {
                return;
            }

            bool bError;

            // The tooltip is cleared when no errors remain; otherwise it lists every entry, and
            // the object attribute follows the error state.
            if (m_oErrorList.Count <= 0)
            {
                ViewModel.ToolTip = null;
                bError = false;
            }
            else
            {
                ViewModel.ToolTip = CreateErrorTip(m_oErrorList.ToString());
                bError = true;
            }

            // The attribute combines the error flag with whether the data references global
            // information, and it decides the display color.
            EnumAttributeType oAttribute = GetObjectAttribute(bError, ViewModel.MyData.HasGlobalInfoReference);

            //画面表示色決定
            DisplayColorObjectStatus(oAttribute, false, false);
        }

        /// <summary>
        /// オブジェクトに関連するリソースを開放します
        /// </summary>
        public override void Dispose()
        {
            // The GDI bitmap is released first and the reference cleared, so the SymbolBitmap
            // getter returns null after disposal.
            if (this.SymbolBitmap != null)
            {
                this.SymbolBitmap.Dispose();
                this.SymbolBitmap = null;
            }

            base.Dispose();
        }
        #endregion

        #region メソッド（オーバーライド、プロテクト）
        /// <summary>
        /// レンダリングエラーの解消処理を実行します
        /// </summary>
        /// <param name="bIsEditing">編集中かどうか</param>
        protected override void ClearRenderErrorStatus(bool bIsEditing)
        {
            base.ClearRenderErrorStatus(bIsEditing);
            // The annotation is made visible again when an error clears; Show collapses it
            // afterwards for modes that print no annotation.
            baseAnnotation.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// レンダリングエラー時の対応を行います
        /// </summary>
        /// <param name="oException">レンダリングエラーの例外情報</param>
        protected override void SetRenderErrorStatus(Exception oException)
        {
            base.SetRenderErrorStatus(oException);
            // In the error state the annotation is hidden and its canvas shrunk to zero, so only
            // the error display remains.
            baseAnnotation.Visibility = Visibility.Collapsed;

            // The same layout reset SetAnnotation applies for modes with no annotation: centered
            // image, a zero-size canvas and empty text.
            try
            {
                baseSymbolImage.HorizontalAlignment = HorizontalAlignment.Center;
                baseAnnotationCanvas.HorizontalAlignment = HorizontalAlignment.Center;
                baseAnnotationCanvas.Width = 0;
                baseAnnotationCanvas.Height = 0;
                this.baseAnnotation.UserText = string.Empty;
            }
            catch
            {
                //失敗しても続行できるのでとりあえず握りつぶす
            }
        }

        /// <summary>
        /// 配置された直後に実行される処理です。
        /// </summary>
        /// <param name="bCreatingNew">新規作成時に実行されたかを示す値</param>
        /// <exception cref="InvalidOperationException">コードページの取得に失敗した場合に発生する、データエンコード時の予期せぬエラー</exception>
        protected override void OnPlaced(bool bCreatingNew)
        {
            // Defaults are applied only when a new element is created. BeginInit sets
            // IsBeginingInit, so the model changes below return early in Show instead of redrawing
            // each time.
            if (bCreatingNew)
            {
                this.ViewModel.MyData.BeginInit();
                try
                {
                    // 固定値だった場合は、デフォルトを設定する
                    if (this.ViewModel.MyData.DataType == EnumDataType.Paste)
                    {
                        // Fixed data starts as a zero-filled value sized from the current data's
                        // byte count, so a symbol can be drawn at once.
                        int nDataCnt = GetInputDataByteCount();
                        this.ViewModel.MyData.PasteData = GetDefaultValue(nDataCnt);
                    }

                    // dpm is dots per millimetre and is used to size the element in millimetres.
                    double dpm = this.m_oViewModel.Dpm;

                    // +++ バーコードの縦幅
                    if (this.ViewModel.MyData.AreaShapeHeight <= 0 || this.ViewModel.MyData.AreaShapeWidth <= 0)
                    {
                        // 初期配置
                        int nHeight = (int)(dpm * 10);
                        // With no area yet, the bar height is set to 10 mm. Example: dpm 8 gives
                        // 80 dots and dpm 12 gives 120.
                        this.ViewModel.MyData.BarHeight = nHeight;
                    }
                    else
                    {
                        // An existing area makes the bar width and height fit it instead; the call
                        // returns at once while the shape is unplaced.
                        this.OptimizeSymbolSize(true, true);
                    }

                    // ++ サイズ
                    if (this.ViewModel.MyData.AreaShapeHeight <= 0 || this.ViewModel.MyData.AreaShapeWidth <= 0)
                    {
                        // 初期配置
                        int nWidth = (int)Math.Round(dpm * 0.25, 0, MidpointRounding.AwayFromZero);
                        // The module width becomes 0.25 mm, rounded with midpoints away from zero.
                        // Example: dpm 8 gives 2 dots, dpm 12 gives 3 and dpm 24 gives 6.
                        this.ViewModel.MyData.Magnification = nWidth;
                    }
                    else
                    {
                        // An existing magnification is clamped to at least 1, so the symbol never
                        // has a zero bar width.
                        this.ViewModel.MyData.Magnification = Math.Max(this.ViewModel.MyData.Magnification, 1);
                    }

                }
                finally
                {
                    // EndInit runs even if a default fails, so the model never stays in its init
                    // state.
                    this.ViewModel.MyData.EndInit();
                }
            }

            // A single render with all defaults applied, then the base placement handling.
            this.Show();
            base.OnPlaced(bCreatingNew);
        }

        /// <summary>
        /// プリンタ一時変更時に実行される処理です。
        /// </summary>
        protected override void OnPrinterChanged()
        {
            // バーコードはプリンタ設定の依存度が高いため、プリンタが変更されたときは書き直す。
            if (this.m_oViewModel != null && this.m_oViewModel.Printer != null)
            {
                // Without a printer nothing is redrawn, since the code page, fonts and symbol
                // limits all come from it.
                this.Show();
            }

            base.OnPrinterChanged();
        }

        /// <summary>
        /// 階層の変更に伴うリフレッシュ処理
        /// </summary>
        public override void OnRefresh()
        {
            // A refresh is a full re-render through Show.
            this.Show();
        }
        #endregion

        #region メソッド（オーバーライド、プロテクト仮想）

        /// <summary>
        /// 赤色中間調オーバーレイ図形を表示します。中間調が必要ない場合は、オブジェクトを更新しません。
        /// </summary>
        /// <param name="oClip">オーバーレイ図形をクリッピングするための図形</param>
        protected override void ShowRedOverlay(Geometry oClip)
        {
            // In a multiple-output layout the overlay is only hidden, not removed, and no clip is
            // applied.
            if (this.m_oViewModel.Settings.MultipleSettings.IsMultiple)
            {
                // 複数面を個別で出力する場合、図形は常に赤中間調なしの状態です。
                if (this.m_oRedBarcode != null)
                {
                    this.m_oRedBarcode.Visibility = Visibility.Collapsed;
                }

                return;
            }

            // The overlay copy is created once and reused; later calls only replace its clip and
            // make it visible.
            if (this.m_oRedBarcode == null)
            {
                // The copy shares this element's view model and is tinted red by the effect.
                // Because its effect type is not None, its own ShowOverlay never creates further
                // overlays.
                this.m_oRedBarcode = new BarcodeShape(this.ViewModel, this.m_oViewModel, EnumEffectType.Red);
                this.m_oRedBarcode.Effect = new TELRIVIA.MLV5.Effects.OverlayRedEffect(System.Windows.Media.Colors.Red);
                this.m_oRedBarcode.InitializeOverlay();
                this.m_oRedBarcode.Show();
                // Added to ShapeContents so it is drawn inside this shape; HideRedOverlay removes
                // it from there.
                this.ShapeContents.Add(this.m_oRedBarcode);
            }
            this.m_oRedBarcode.Clip = oClip;
            this.m_oRedBarcode.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 赤色中間調オーバーレイ図形を非表示にします。
        /// </summary>
        protected override void HideRedOverlay()
        {
            // The copy is removed and disposed rather than just hidden, so the next ShowRedOverlay
            // creates a fresh one.
            if (this.m_oRedBarcode != null)
            {
                this.m_oRedBarcode.Visibility = Visibility.Collapsed;
                this.ShapeContents.Remove(this.m_oRedBarcode);
                this.m_oRedBarcode.Dispose();
                this.m_oRedBarcode = null;
            }
        }

        /// <summary>
        /// 赤色エラー中間調オーバーレイ図形を表示します。中間調が必要ない場合は、オブジェクトを更新しません。
        /// </summary>
        /// <param name="oClip">オーバーレイ図形をクリッピングするための図形</param>
        protected override void ShowRedErrorOverlay(Geometry oClip)
        {
            if (this.m_oViewModel.Settings.MultipleSettings.IsMultiple)
            {
                // 複数面を個別で出力する場合、図形は常に赤色エラー中間調なしの状態です。
                if (this.m_oRedErrorBarcode != null)
                {
                    this.m_oRedErrorBarcode.Visibility = Visibility.Collapsed;
                }

                return;
            }

            if (this.m_oRedErrorBarcode == null)
            {
                // The error overlay uses the Red effect type like the red overlay, but its tint is
                // orange.
                this.m_oRedErrorBarcode = new BarcodeShape(this.ViewModel, this.m_oViewModel, EnumEffectType.Red);
                this.m_oRedErrorBarcode.Effect = new TELRIVIA.MLV5.Effects.OverlayRedEffect(System.Windows.Media.Colors.Orange);
                this.m_oRedErrorBarcode.InitializeOverlay();
                this.m_oRedErrorBarcode.Show();
                this.ShapeContents.Add(this.m_oRedErrorBarcode);
            }
            this.m_oRedErrorBarcode.Clip = oClip;
            this.m_oRedErrorBarcode.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 赤色エラー中間調オーバーレイ図形を非表示にします。
        /// </summary>
        protected override void HideRedErrorOverlay()
        {
            // Removal and disposal match HideRedOverlay, leaving the field null for the next show.
            if (this.m_oRedErrorBarcode != null)
            {
                this.m_oRedErrorBarcode.Visibility = Visibility.Collapsed;
                this.ShapeContents.Remove(this.m_oRedErrorBarcode);
                this.m_oRedErrorBarcode.Dispose();
                this.m_oRedErrorBarcode = null;
            }
        }
        #endregion

        #region メソッド（ローカル）
        /// <summary>
        /// 表示幅に合うように高さ、または幅および高さを最適化する
        /// </summary>
        /// <param name="optimizeWidth">必要であれば幅を最適化するかどうか</param>
        /// <param name="optimizeHeight">必要であれば高さを最適化するかどうか</param>
        private void OptimizeSymbolSize(bool optimizeWidth, bool optimizeHeight)
        {
            // Failures are swallowed while the shape is only on screen; in print-rendered mode
            // they are rethrown.
            try
            {
                // An unplaced shape is not sized, so OnPlaced and property changes before
                // placement leave the model unchanged.
                if (!IsPlaced)
                {
                    return;
                }

                // A non-null symbol means a render or optimisation is already running higher up
                // the stack; this call must not start another.
                if (m_oDrawingSymbol != null)
                {
                    return;
                }

                // Without a printer there are no symbol limits to clamp against, so nothing is
                // optimised.
                if (this.m_oViewModel == null || this.m_oViewModel.Printer == null)
                {
                    return;
                }

                try
                {
                    // Holds the printer's maximum zoom and bar height used as caps below.
                    SymbolCommand cmd = this.m_oViewModel.Printer.PrinterInfo.SymbolCommand;

                    string sAnnotationData;
                    try
                    {
                        // The symbol and annotation are built the same way as in Show, with check
                        // digits and start/stop characters only in edit mode outside print
                        // rendering.
                        m_oDrawingSymbol = this.CreateSymbol(this.IsPrintRendered == false && this.ViewModel.IsEditMode);
                        sAnnotationData = this.GetSymbolData(DataTypes.Annotation, this.IsPrintRendered == false && this.ViewModel.IsEditMode);
                    }
                    catch
                    {
                        // In print-rendered mode the failure propagates; on screen a fallback
                        // symbol is built instead.
                        if (this.IsPrintRendered)
                        {
                            throw;
                        }

                        // シンボルを作成できない場合は、代替データでシンボルを作成する
                        string sBarcodeSource;
                        string sAnnotationSource;
                        // Edit mode falls back to a zero-filled value of the symbol's minimum
                        // length and uses it for both bars and annotation. Preview mode uses the
                        // raw preview text, with function codes removed for the annotation.
                        // Neither adds check digits.
                        if (this.ViewModel.IsEditMode)
                        {
                            sBarcodeSource = GetDefaultValue(0);
                            sAnnotationSource = sBarcodeSource;
                        }
                        else
                        {
                            sBarcodeSource = this.ViewModel.MyData.GetPreviewDataText(false);
                            sAnnotationSource = AIEdit.RemoveFuctionCode(this.ViewModel.MyData.GetPreviewDataText(true));
                        }

                        sAnnotationData = this.GetSymbolData(DataTypes.Annotation, sAnnotationSource, false);
                        string sBarcodeData = this.GetSymbolData(DataTypes.Barcode, sBarcodeSource, false);
                        m_oDrawingSymbol = this.GetSymbol(sBarcodeData);
                    }

                    // Laying out the annotation also returns its offset and size in dots; these
                    // decide how much of the area the bars may use.
                    System.Drawing.Rectangle oAnnotationRectangleDot = SetAnnotation(sAnnotationData);

                    //シンボル図形の表示に使用するサイズ
                    int displayWidthDot = this.ViewModel.MyData.AreaShapeWidth;

                    // Part of the annotation overhang is taken from the bar width, matching the
                    // margins Show adds. Left alignment: an annotation X of −10 reduces a 200-dot
                    // area to 190. Right alignment: an X of +10 also gives 190. Center and Even
                    // alignment leave the full width.
                    switch (this.ViewModel.MyData.CharDescriptionFontSettings.AreaHorizontalAlignment)
                    {
                        case EnumAreaHorizontalAlignment.Center:
                        case EnumAreaHorizontalAlignment.Even:
                            break;
                        case EnumAreaHorizontalAlignment.Right:
                            if (oAnnotationRectangleDot.X > 0)
                            {
                                displayWidthDot -= oAnnotationRectangleDot.X;
                            }

                            break;
                        case EnumAreaHorizontalAlignment.Left:
                        default:
                            if (oAnnotationRectangleDot.X < 0)
                            {
                                displayWidthDot += oAnnotationRectangleDot.X;
                            }

                            break;
                    }
                    // The bars get the height left below the annotation's bottom edge. Example: an
                    // area height of 200 with annotation Y 5 and height 30 leaves 165.
                    int displayHeightDot = this.ViewModel.MyData.AreaShapeHeight - oAnnotationRectangleDot.Bottom;
                    System.Drawing.Size oSize = new System.Drawing.Size(displayWidthDot, displayHeightDot);

                    // A plain barcode fits both bar width and height to the space. Each value is
                    // written only when requested and different, and is capped by the printer's
                    // maximum zoom or bar height.
                    if (m_oDrawingSymbol is BarcodeSymbol)
                    {
                        BarcodeSymbol oOptimizedSymbol = (BarcodeSymbol)m_oDrawingSymbol;
                        // Writing the model can raise property changes; any Show or
                        // OptimizeSymbolSize reached that way returns at once because
                        // m_oDrawingSymbol is still set.
                        oOptimizedSymbol.OptimizeSize(oSize);

                        // 求めた値がデフォルトと異なり、要求されていれば、幅を変更
                        if (optimizeWidth && this.ViewModel.MyData.Magnification != oOptimizedSymbol.BarWidth)
                        {
                            //プリンタから取得したシンボルの情報で制限
                            this.ViewModel.MyData.Magnification = Math.Min(oOptimizedSymbol.BarWidth, cmd.BarcodeZoomMax);
                        }

                        // 求めた値がデフォルトと異なり、要求されていれば、高さを変更
                        if (optimizeHeight && this.ViewModel.MyData.BarHeight != oOptimizedSymbol.BarHeight)
                        {
                            //プリンタから取得したシンボルの情報で制限
                            this.ViewModel.MyData.BarHeight = Math.Min(oOptimizedSymbol.BarHeight, cmd.BarcodeHeightMax);
                        }
                    }
                    else if (m_oDrawingSymbol is GS1CompositeSymbol)
                    {
                        // For a composite symbol only the width is fitted; its bar height is taken
                        // from the drawn size in Show.
                        if (optimizeWidth)
                        {
                            GS1CompositeSymbol oOptimizedSymbol = (GS1CompositeSymbol)m_oDrawingSymbol;
                            oOptimizedSymbol.OptimizeSize(oSize);

                            // 求めた値がデフォルトと異なり、要求されていれば、幅を変更
                            if (this.ViewModel.MyData.Magnification != oOptimizedSymbol.BarWidth)
                            {
                                int nMaxZoom = cmd.BarcodeZoomMax;
                                // On this device type, GS1 DataBar symbols use a fixed zoom cap of
                                // 12 in place of the printer's value; other types keep
                                // BarcodeZoomMax.
                                if (this.m_oViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                                {
                                    switch (this.ViewModel.MyData.BarcodeType)
                                    {
                                        case EnumSymbolTypes.Gs1DataBar_Omnidirectional:
                                        case EnumSymbolTypes.Gs1DataBar_Truncated:
                                        case EnumSymbolTypes.Gs1DataBar_Stacked:
                                        case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional:
                                        case EnumSymbolTypes.Gs1DataBar_Limited:
                                        case EnumSymbolTypes.Gs1DataBar_Expanded:
                                        case EnumSymbolTypes.Gs1DataBar_ExpandedStacked:
                                            nMaxZoom = 12;
                                            break;
                                    }
                                }
                                this.ViewModel.MyData.Magnification = Math.Min(oOptimizedSymbol.BarWidth, nMaxZoom);
                            }
                        }
                    }

                    bool bIsError = this.ViewModel.IsDataError;

                    // The symbol is drawn with the optimised values, and Show(symbol, ...) may
                    // resize the area again.
                    Show(m_oDrawingSymbol, oAnnotationRectangleDot, bIsError);
                }
                finally
                {
                    // Clearing the symbol in finally releases the re-entrancy guard, even after an
                    // exception.
                    m_oDrawingSymbol = null;
                }
            }
            catch
            {
                if (this.IsPrintRendered)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// 現在のプロパティで再表示する
        /// </summary>
        /// <exception cref="InvalidOperationException">コードページの取得に失敗した場合に発生する、データエンコード時の予期せぬエラー</exception>
        /// <exception cref="ArgumentException">チェックデジット計算に失敗した場合に発生する</exception>    
        private void Show()
        {
            // Exceptions are swallowed on screen and rethrown in print-rendered mode; the final
            // block refreshes the error display on every exit, including the early returns.
            try
            {
                // プロパティ変更イベント中は、プロパティ変更のたびに画像再作成しない。
                if (this.ViewModel.MyData.IsBeginingInit)
                {
                    return;
                }

                // Nothing is drawn for an unplaced shape unless print rendering was requested.
                if (this.IsPlaced == false && this.IsPrintRendered == false)
                {
                    return;
                }

                // A non-null symbol means a render is already running higher up the stack, reached
                // here through property changes it raised.
                if (m_oDrawingSymbol != null)
                {
                    return;
                }

                // The shape is made visible before the usability check, so an element that becomes
                // usable again shows up.
                this.Visibility = Visibility.Visible;

                // 使用不可のオブジェクトの場合は非表示にする
                if (this.IsEnableObject == false)
                {
                    // A disabled element that has never been drawn returns here and stays visible
                    // with no image. One that already has an image is collapsed but still
                    // re-rendered below.
                    if (this.baseSymbolImage.Source == null)
                    {
                        return;
                    }

                    this.Visibility = Visibility.Collapsed;
                }

                // 図形タイプに合わせて、作成クラスを変更
                try
                {
                    bool bIsException;
                    string sAnnotationData;

                    try
                    {
                        // Check digits and start/stop characters are added only in edit mode
                        // outside print rendering.
                        m_oDrawingSymbol = this.CreateSymbol(this.IsPrintRendered == false && this.ViewModel.IsEditMode);

                        sAnnotationData = this.GetSymbolData(DataTypes.Annotation, this.IsPrintRendered == false && this.ViewModel.IsEditMode);

                        bIsException = false;
                    }
                    catch
                    {
                        // A failure in print-rendered mode propagates to the caller; on screen a
                        // fallback symbol is drawn instead.
                        if (this.IsPrintRendered)
                        {
                            throw;
                        }

                        // シンボルを作成できない場合は、代替データでシンボルを作成する
                        string sBarcodeSource;
                        string sAnnotationSource;
                        // The fallback matches OptimizeSymbolSize: a zero-filled default in edit
                        // mode, and raw preview text, with function codes removed for the
                        // annotation, otherwise.
                        if (this.ViewModel.IsEditMode)
                        {
                            sBarcodeSource = GetDefaultValue(0);
                            sAnnotationSource = sBarcodeSource;
                        }
                        else
                        {
                            sBarcodeSource = this.ViewModel.MyData.GetPreviewDataText(false);
                            sAnnotationSource = AIEdit.RemoveFuctionCode(this.ViewModel.MyData.GetPreviewDataText(true));
                        }

                        sAnnotationData = this.GetSymbolData(DataTypes.Annotation, sAnnotationSource, false);
                        string sBarcodeData = this.GetSymbolData(DataTypes.Barcode, sBarcodeSource, false);
                        m_oDrawingSymbol = this.GetSymbol(sBarcodeData);

                        // The flag records that a fallback symbol was drawn, so the size recheck
                        // below is skipped for it.
                        bIsException = true;
                    }

                    System.Drawing.Rectangle oAnnotationRectangleDot = SetAnnotation(sAnnotationData);

                    // 再計算前のサイズを記録
                    IntSize oDecidedSizeBefore = this.ViewModel.MyData.AreaShapeSize;

                    // The error state is read after CreateSymbol, which may have filled the error
                    // list; it picks the drawing colors.
                    bool bIsError = this.ViewModel.IsDataError;

                    // This draw can rewrite AreaShapeWidth and AreaShapeHeight to fit the symbol
                    // and annotation.
                    Show(m_oDrawingSymbol, oAnnotationRectangleDot, bIsError);

                    // If the area size changed, CreateSymbol runs again because its print-area
                    // checks depend on the size. The shape is redrawn only when the error state
                    // flipped. Example: a symbol that grows past the printable edge turns the
                    // error on during the second pass.
                    if (bIsException == false)
                    {
                        // シンボル化の結果、サイズが変わる可能性があるので、再作成
                        IntSize oDecidedSizeAfter = this.ViewModel.MyData.AreaShapeSize;

                        if (oDecidedSizeBefore.Width != oDecidedSizeAfter.Width
                            || oDecidedSizeBefore.Height != oDecidedSizeAfter.Height)
                        {
                            // The second symbol replaces the first in the guard field; both are
                            // cleared in the finally block.
                            m_oDrawingSymbol = this.CreateSymbol(this.IsPrintRendered == false && this.ViewModel.IsEditMode);

                            bool bIsErrorAfter = this.ViewModel.IsDataError;

                            if (bIsError != bIsErrorAfter)
                            {
                                // エラー状態が変わったので、再描画
                                Show(m_oDrawingSymbol, oAnnotationRectangleDot, bIsErrorAfter);
                            }
                        }
                    }

                    // Outside edit mode the tooltip shows the annotation text instead of errors.
                    if (this.ViewModel.IsEditMode == false)
                    {
                        this.ViewModel.ToolTip = sAnnotationData;
                    }
                }
                finally
                {
                    // Releasing the guard in finally lets the next property change render again.
                    m_oDrawingSymbol = null;
                }
            }
            catch
            {
                // In print-rendered mode the exception reaches the caller; on screen it is
                // swallowed.
                if (this.IsPrintRendered)
                {
                    throw;
                }
            }
            finally
            {
                // The error display is refreshed on every exit, including the early returns above.
                ShowRenderErrorStatus(false);
            }
        }

        /// <summary>
        /// 現在のビューモデルの値でバーコードを再描画します。
        /// </summary>
        /// <param name="symbol">描画用に検証済みのバーコードのシンボル</param>
        /// <param name="annotationRectangleDot">付加文字列の左下座標と幅高さ</param>
        /// <param name="error">エラー状態で描画するかどうかを示す値</param>
        private void Show(object symbol, System.Drawing.Rectangle annotationRectangleDot, bool error)
        {
            // A model in its init phase is not drawn; OnPlaced renders once after EndInit.
            if (this.ViewModel.MyData.IsBeginingInit)
            {
                return;
            }

            // 背景/文字色を取得する
            bool bMirrorReverse;
            System.Windows.Media.Color oForeColor;
            System.Windows.Media.Color oBackColor;
            // On this device type, colors and the mirror-reverse flag come from GetColor. Any
            // other device draws black on white without reverse and updates the display color from
            // the error attribute.
            if (this.m_oViewModel.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.GetColor(error, this.ViewModel.MyData.HasGlobalDataReference, out oForeColor, out oBackColor, out _, out _, out bMirrorReverse);
            }
            else
            {
                bMirrorReverse = false;

                // カラープリンタでは反転は行えない。
                EnumAttributeType attribute = GetObjectAttribute(error, ViewModel.MyData.HasGlobalInfoReference);
                oForeColor = System.Windows.Media.Colors.Black;
                oBackColor = System.Windows.Media.Colors.White;

                //画面表示色決定
                DisplayColorObjectStatus(attribute, false, false);

                // 編集モード時は全オブジェクトの検査を行います
                if (ViewModel.IsEditMode)
                {
                    // In edit mode every other area shape re-runs its color printer check, since
                    // this element's change can affect them. The name comparison skips this
                    // element, which was handled just above.
                    foreach (AreaShapeBase oShape in m_oViewModel.AreaShapes)
                    {
                        // 自要素は自分自身で処理を行いました
                        if (this.ObjectData.Name == oShape.ObjectData.Name)
                        {
                            continue;
                        }

                        oShape.CheckValidOverlayColorPrinter();
                    }
                }
            }

            // The WPF colors are converted to GDI colors for the remap table below.
            System.Drawing.Color oDrawingForeColor = System.Drawing.Color.FromArgb(oForeColor.A, oForeColor.R, oForeColor.G, oForeColor.B);
            System.Drawing.Color oDrawingBackColor = System.Drawing.Color.FromArgb(oBackColor.A, oBackColor.R, oBackColor.G, oBackColor.B);

            // The offset is reset before each draw; only a plain barcode symbol sets it again.
            this.m_xDotOffset = System.Drawing.Point.Empty;
            System.Drawing.Point margingDotStartHorizontal = new System.Drawing.Point();
            System.Drawing.Point margingDotEndHorizontal = new System.Drawing.Point();
            System.Drawing.Point annotationMargingDotStartHorizontal = new System.Drawing.Point();
            System.Drawing.Point annotationMargingDotEndHorizontal = new System.Drawing.Point();
            // Margins keep the bars and annotation from overlapping when the annotation is offset.
            // Left: an annotation X of −10 moves the bars right by 10, and +10 moves the
            // annotation right by 10. Right alignment does the same at the right edge. Center and
            // Even add no horizontal margin. Unknown values behave as Left.
            switch (this.ViewModel.MyData.CharDescriptionFontSettings.AreaHorizontalAlignment)
            {
                case EnumAreaHorizontalAlignment.Left:
                default:
                    baseSymbolImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    baseAnnotationCanvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    if (annotationRectangleDot.X < 0)
                    {
                        margingDotStartHorizontal.X = -annotationRectangleDot.X;
                    }
                    else
                    {
                        annotationMargingDotStartHorizontal.X = annotationRectangleDot.X;
                    }

                    break;
                case EnumAreaHorizontalAlignment.Center:
                    baseSymbolImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    baseAnnotationCanvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    break;
                case EnumAreaHorizontalAlignment.Right:
                    baseSymbolImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                    baseAnnotationCanvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                    if (annotationRectangleDot.X < 0)
                    {
                        annotationMargingDotEndHorizontal.X = -annotationRectangleDot.X;
                    }
                    else
                    {
                        margingDotEndHorizontal.X = annotationRectangleDot.X;
                    }

                    break;
                case EnumAreaHorizontalAlignment.Even:
                    baseSymbolImage.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    baseAnnotationCanvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                    break;
            }

            // The annotation's Y, its vertical gap in dots, becomes the annotation canvas's top
            // margin.
            annotationMargingDotStartHorizontal.Y = annotationRectangleDot.Y;
            Thickness oMargeForSymbol = new Thickness();
            Thickness oMargeForAnnotation = new Thickness();
            // All margins are stored in dots and converted to WPF pixels using the design's dots
            // per mm and the screen DPI.
            oMargeForSymbol.Left = Library.DotToPixel(this.m_oViewModel.Dpm, margingDotStartHorizontal.X, LibImage.DpiX);
            oMargeForSymbol.Top = Library.DotToPixel(this.m_oViewModel.Dpm, margingDotStartHorizontal.Y, LibImage.DpiY);
            oMargeForSymbol.Right = Library.DotToPixel(this.m_oViewModel.Dpm, margingDotEndHorizontal.X, LibImage.DpiX);
            oMargeForSymbol.Bottom = Library.DotToPixel(this.m_oViewModel.Dpm, margingDotEndHorizontal.Y, LibImage.DpiY);
            oMargeForAnnotation.Left = Library.DotToPixel(this.m_oViewModel.Dpm, annotationMargingDotStartHorizontal.X, LibImage.DpiX);
            oMargeForAnnotation.Top = Library.DotToPixel(this.m_oViewModel.Dpm, annotationMargingDotStartHorizontal.Y, LibImage.DpiY);
            oMargeForAnnotation.Right = Library.DotToPixel(this.m_oViewModel.Dpm, annotationMargingDotEndHorizontal.X, LibImage.DpiX);
            oMargeForAnnotation.Bottom = Library.DotToPixel(this.m_oViewModel.Dpm, annotationMargingDotEndHorizontal.Y, LibImage.DpiY);
            baseSymbolImage.Margin = oMargeForSymbol;
            baseAnnotationCanvas.Margin = oMargeForAnnotation;

            System.Drawing.Bitmap oBitmap;
            // A plain barcode's drawing size depends on the magnification and bar height; an empty
            // size means nothing can be drawn and no bitmap is made.
            if (symbol is LanbeVo.Designer.Drawing.BarcodeSymbol)
            {
                LanbeVo.Designer.Drawing.BarcodeSymbol oBarcode
                    = (LanbeVo.Designer.Drawing.BarcodeSymbol)symbol;
                int bw = this.ViewModel.MyData.Magnification;
                int h = this.ViewModel.MyData.BarHeight;
                System.Drawing.Size drawSize = oBarcode.GetDrawingSize(bw, h);
                if (drawSize.IsEmpty)
                {
                    oBitmap = null;
                }
                else
                {
                    if (drawSize.Width > 0)
                    {
                        // The area width becomes the larger of bars plus their margins and
                        // annotation plus its margins. Example: bars 200 with a left margin of 10
                        // give 210, and an annotation of 180 gives 180, so the width is 210.
                        int requiredWidth = drawSize.Width + margingDotStartHorizontal.X + margingDotEndHorizontal.X;
                        int annotationWidth = annotationRectangleDot.Width + annotationMargingDotStartHorizontal.X + annotationMargingDotEndHorizontal.X;
                        int suggestWidth = Math.Max(requiredWidth, annotationWidth);
                        if (this.ViewModel.MyData.AreaShapeWidth != suggestWidth)
                        {
                            // The model is written only when the value differs. The property
                            // change this raises returns early in Show because the symbol guard is
                            // set.
                            this.ViewModel.MyData.AreaShapeWidth = suggestWidth;
                        }
                    }

                    if (drawSize.Height > 0)
                    {
                        // The height stacks the bars, the annotation's height and its vertical
                        // gap. Example: bars 80, annotation 24 and gap 4 give 108.
                        int suggestHeight = drawSize.Height + annotationRectangleDot.Height + annotationRectangleDot.Y;
                        if (this.ViewModel.MyData.AreaShapeHeight != suggestHeight)
                        {
                            this.ViewModel.MyData.AreaShapeHeight = suggestHeight;
                        }
                    }

                    // The symbol is drawn black on a white fill, so the image holds just the two
                    // colors the remap table below replaces.
                    oBitmap = new System.Drawing.Bitmap(drawSize.Width, drawSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oBitmap))
                    {
                        // Single-bit grid-fit text hinting renders any text drawn with the symbol
                        // without anti-aliased grey pixels.
                        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                        using (System.Drawing.Brush oBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White))
                        {
                            g.FillRectangle(oBrush, 0, 0, oBitmap.Width, oBitmap.Height);
                        }

                        oBarcode.Draw(bw, h, g, System.Drawing.Color.Black);
                    }
                    // The bars' position inside the bitmap is kept for DotX, DotY and the adorner.
                    this.m_xDotOffset = oBarcode.BarRelativePosition;
                }
            }
            else if (symbol is LanbeVo.Designer.Drawing.GS1CompositeSymbol)
            {
                // A composite symbol follows the same steps, but also adopts its drawn height as
                // BarHeight and sets no dot offset.
                LanbeVo.Designer.Drawing.GS1CompositeSymbol oBarcode = (LanbeVo.Designer.Drawing.GS1CompositeSymbol)symbol;
                int bw = this.ViewModel.MyData.Magnification;
                int h = this.ViewModel.MyData.BarHeight;
                System.Drawing.Size drawSize = oBarcode.GetDrawingSize(bw, h);
                if (drawSize.IsEmpty)
                {
                    oBitmap = null;
                }
                else
                {
                    if (drawSize.Width > 0)
                    {
                        int requiredWidth = drawSize.Width + margingDotStartHorizontal.X + margingDotEndHorizontal.X;
                        int annotationWidth = annotationRectangleDot.Width + annotationMargingDotStartHorizontal.X + annotationMargingDotEndHorizontal.X;
                        int suggestWidth = Math.Max(requiredWidth, annotationWidth);
                        if (this.ViewModel.MyData.AreaShapeWidth != suggestWidth)
                        {
                            this.ViewModel.MyData.AreaShapeWidth = suggestWidth;
                        }
                    }

                    if (drawSize.Height > 0)
                    {
                        int suggestHeight = drawSize.Height + annotationRectangleDot.Height + annotationRectangleDot.Y;
                        if (this.ViewModel.MyData.AreaShapeHeight != suggestHeight)
                        {
                            this.ViewModel.MyData.AreaShapeHeight = suggestHeight;
                        }

                        // バーの高さを描画結果の高さに合わせる
                        if (this.ViewModel.MyData.BarHeight != drawSize.Height)
                        {
                            this.ViewModel.MyData.BarHeight = drawSize.Height;
                        }
                    }

                    oBitmap = new System.Drawing.Bitmap(drawSize.Width, drawSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oBitmap))
                    {
                        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                        using (System.Drawing.Brush oBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White))
                        {
                            g.FillRectangle(oBrush, 0, 0, oBitmap.Width, oBitmap.Height);
                        }

                        oBarcode.Draw(bw, h, g, System.Drawing.Color.Black);
                    }
                }
            }
            else
            {
                // An unknown or missing symbol clears the image.
                oBitmap = null;
            }

            // The previous bitmap is disposed before being replaced, so only one GDI bitmap is
            // held at a time.
            if (m_oSymbolBitmap != null)
            {
                m_oSymbolBitmap.Dispose();
            }

            m_oSymbolBitmap = null;
            BitmapSource oBitmapSource;
            double nSymbolWidthPixel;
            double nSymbolHeightPixel;

            if (oBitmap == null)
            {
                // Without a bitmap the image keeps the shape's own size.
                oBitmapSource = null;
                nSymbolWidthPixel = this.Width;
                nSymbolHeightPixel = this.Height;
            }
            else
            {
                // A second bitmap is drawn through a remap table that turns white into the
                // background color and black into the foreground color. Example: a reverse setting
                // gives a black background with white bars.
                m_oSymbolBitmap = new System.Drawing.Bitmap(oBitmap.Width, oBitmap.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                using (var g = System.Drawing.Graphics.FromImage(m_oSymbolBitmap))
                {
                    System.Drawing.Imaging.ImageAttributes imgAttr = new System.Drawing.Imaging.ImageAttributes();
                    System.Drawing.Imaging.ColorMap oColorMapJetBlack = new System.Drawing.Imaging.ColorMap
                    {
                        OldColor = System.Drawing.Color.White,
                        NewColor = oDrawingBackColor
                    };
                    System.Drawing.Imaging.ColorMap oColorMapWhite = new System.Drawing.Imaging.ColorMap
                    {
                        OldColor = System.Drawing.Color.Black,
                        NewColor = oDrawingForeColor
                    };
                    System.Drawing.Imaging.ColorMap[] arrayColormap = new System.Drawing.Imaging.ColorMap[]
                    {
                        oColorMapJetBlack,
                        oColorMapWhite
                    };

                    // The table applies only to bitmap drawing, which is how DrawImage draws the
                    // source below.
                    imgAttr.SetRemapTable(arrayColormap, System.Drawing.Imaging.ColorAdjustType.Bitmap);

                    System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, oBitmap.Width, oBitmap.Height);
                    g.DrawImage(
                        oBitmap,
                        rect,
                        0,
                        0,
                        oBitmap.Width,
                        oBitmap.Height,
                        System.Drawing.GraphicsUnit.Pixel,
                        imgAttr);
                }

                // GetHbitmap creates a GDI handle that the runtime does not release; DeleteObject
                // in finally frees it whether or not the conversion succeeds.
                IntPtr handleOfGDIBitmap = IntPtr.Zero;
                try
                {
                    // GDI リソースを確保
                    handleOfGDIBitmap = m_oSymbolBitmap.GetHbitmap();
                    oBitmapSource
                         = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        handleOfGDIBitmap,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    // GDI リソースを解放
                    DeleteObject(handleOfGDIBitmap);
                }

                // The image size in pixels is computed from the bitmap's dot size.
                nSymbolWidthPixel = Library.DotToPixel(this.m_oViewModel.Dpm, oBitmap.Width, LibImage.DpiX);
                nSymbolHeightPixel = Library.DotToPixel(this.m_oViewModel.Dpm, oBitmap.Height, LibImage.DpiY);
            }

            // Source, width and height are set together, so the image always matches the last
            // bitmap drawn or the empty state.
            baseSymbolImage.Source = oBitmapSource;
            baseSymbolImage.Width = nSymbolWidthPixel;
            baseSymbolImage.Height = nSymbolHeightPixel;

            // Annotation sizing failures switch to the error state on screen instead of stopping
            // the render.
            try
            {
                ClearRenderErrorStatus(false);
                // The annotation is visible only in the two modes that print it;
                // ClearRenderErrorStatus above has just made it visible.
                switch (this.ViewModel.MyData.AddCharDescription)
                {
                    case EnumAddCharDescription.Exist:
                    case EnumAddCharDescription.GuardbarDisabled:
                        // バーコードの付加文字印字
                        break;

                    default:
                        baseAnnotation.Visibility = Visibility.Collapsed;
                        break;
                }

                // ++++++++
                // 付加文字のサイズ設定
                // ++++++++
                if (this.baseAnnotationCanvas.HorizontalAlignment == System.Windows.HorizontalAlignment.Stretch)
                {
                    // With Even alignment the canvas spans the full area width in pixels and the
                    // text is stretched across it; only the measured height is used.
                    baseAnnotation.HorizontalTextAlignment = System.Windows.HorizontalAlignment.Stretch;
                    Size oMaxAnnotationSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
                    baseAnnotation.Measure(oMaxAnnotationSize);
                    Size oAnnotationDesiredSize = baseAnnotation.DesiredSize;
                    baseAnnotationCanvas.Width = Library.DotToPixel(this.m_oViewModel.Dpm, this.ViewModel.MyData.AreaShapeWidth, LibImage.DpiX);
                    baseAnnotationCanvas.Height = oAnnotationDesiredSize.Height;
                    baseAnnotation.SpecifiedSize = new System.Windows.Size(baseAnnotationCanvas.Width, 0);
                }
                else
                {
                    // Any other alignment gives the canvas the text's natural measured size.
                    baseAnnotation.HorizontalTextAlignment = System.Windows.HorizontalAlignment.Left;
                    Size oMaxAnnotationSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
                    baseAnnotation.Measure(oMaxAnnotationSize);
                    Size oAnnotationDesiredSize = baseAnnotation.DesiredSize;
                    baseAnnotationCanvas.Width = oAnnotationDesiredSize.Width;
                    baseAnnotationCanvas.Height = oAnnotationDesiredSize.Height;
                    baseAnnotation.SpecifiedSize = Size.Empty;
                }

                // 文字色は描画ごとに代入する
                baseAnnotation.Foreground = new SolidColorBrush(oForeColor);
                // A new brush is made on every render, so color changes from the reverse or error
                // state always show.
                baseAnnotation.InvalidateVisual();
            }
            catch (Exception oException)
            {
                // 印刷用UIエレメントの作成中の例外はスローする
                if (m_bIsPrintUIElement)
                {
                    // A print element must not hide a failure, so the exception reaches
                    // GetPrintUIElement.
                    throw;
                }

                // レンダリングエラーの対処を行う
                this.SetRenderErrorStatus(oException);

                // 原因がエラーリストにまだ存在しないなら、追加を行って、エラー欄に変更を知らせる。
                this.HandleException(this.m_oRenderException, false);
            }

            // Back objects are shown when the reverse state is on now or was on at the previous
            // render, so the render that switches reverse off still refreshes them. The state is
            // then stored for the next call.
            ShowOverlay(bMirrorReverse | m_bReverse, true);
            m_bReverse = bMirrorReverse;

            //印刷位置を更新
            UpdatePrintPosition();
        }

        /// <summary>
        /// リサイズハンドルを更新
        /// </summary>
        private void UpdateResizeHandle()
        {
            // The handle is left unchanged while the base class does not allow it to be updated.
            if (!CanUpdateSelectedHandle)
            {
                return;
            }

            EnumSymbolTypes barcodeType = this.ViewModel.MyData.BarcodeType;

            // GS1 DataBar types can only be resized in width, since their bar height follows from
            // the drawn symbol; every other type gets all handles.
            switch (barcodeType)
            {
                case EnumSymbolTypes.Gs1DataBar_Omnidirectional:
                case EnumSymbolTypes.Gs1DataBar_Truncated:
                case EnumSymbolTypes.Gs1DataBar_Stacked:
                case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional:
                case EnumSymbolTypes.Gs1DataBar_Limited:
                case EnumSymbolTypes.Gs1DataBar_Expanded:
                case EnumSymbolTypes.Gs1DataBar_ExpandedStacked:
                    ResizeHandle = EnumResizeHandle.Width;
                    break;
                default:
                    ResizeHandle = EnumResizeHandle.All;
                    break;
            }
        }
        /// <summary>
        /// 描画用図形シンボルを作成します。
        /// </summary>
        /// <param name="IsErrorCheck">この図形のエラーをエラーリストで管理するかどうかを示す値</param>
        /// <returns>
        /// 作成された図形シンボルのインスタンス
        /// </returns>
        /// <exception cref="InvalidOperationException">コードページの取得に失敗した場合に発生する、データエンコード時の予期せぬエラー</exception>
        /// <exception cref="ArgumentException">チェックデジット計算に失敗した場合に発生する</exception>
        private object CreateSymbol(bool IsErrorCheck)
        {
            // Builds the symbol from the current data, adjusts AI 01 data, validates it in edit
            // mode and refreshes the error list and tooltip. A symbol is still returned after a
            // validation error when it has a drawable size, so the shape draws it in the error
            // state.
            Encoding oEncoding;
            object oObj = null;
            System.Drawing.Size oDrawSize = System.Drawing.Size.Empty;

            // The error list is rebuilt from scratch on every call; CheckValidOverlayColorPrinter
            // only adjusts it afterwards.
            m_oErrorList.Clear();

            //エンコードの取得
            try
            {
                // The printer's code page is used, with Encoding.Default when there is no printer
                // or the lookup fails.
                if (this.m_oViewModel == null || this.m_oViewModel.Printer == null)
                {
                    oEncoding = Encoding.Default;
                }
                else
                {
                    oEncoding = Encoding.GetEncoding(this.m_oViewModel.Printer.BasicInfo.Codepage);
                }
            }
            catch
            {
                oEncoding = Encoding.Default;
            }

            try
            {
                // デザインデータ取得
                string sDesignData = this.GetSymbolData(DataTypes.Barcode, this.IsPrintRendered == false && this.ViewModel.IsEditMode);

                // データの先頭一桁を削除する属性があって、データ種別が可変のとき
                if (this.ViewModel.MyData.DataType == EnumDataType.Variable
                    && LibUI.IsRemoveLastByte(this.ViewModel.MyData))
                {
                    // In edit mode the variable must pass its check first. For AI 01 GTIN data,
                    // bytes 2 to 14 become the data, dropping the AI and the final check digit.
                    if (this.ViewModel.IsEditMode)
                    {
                        string sVariableMessage;
                        if (!this.ViewModel.CheckVariable(out sVariableMessage))
                        {
                            throw new InvalidOperationException(sVariableMessage);
                        }

                        byte[] baAIData = null;
                        string[] asAIData = null;
                        if (this.ViewModel.IsAIGTINData(out baAIData, out asAIData))
                        {
                            // AIを除いた13桁をデータとする
                            byte[] baGtinData = new byte[13];
                            System.Array.Copy(baAIData, 2, baGtinData, 0, 13);
                            sDesignData = oEncoding.GetString(baGtinData, 0, 13);
                        }
                    }
                    else
                    {
                        // In preview, a 16-character value starting with "01" becomes its
                        // characters 2 to 14. Example: "0104912345678904" becomes "0491234567890".
                        string sPreviewData = this.ViewModel.MyData.GetPreviewDataText(false);
                        if (!string.IsNullOrEmpty(sPreviewData) && sPreviewData.Length == 16 && sPreviewData.StartsWith("01"))
                        {
                            // AI 01 のときは、最終桁とAIを除いた13桁をデータとする
                            sPreviewData = sPreviewData.Substring(0, 15);
                            sDesignData = sPreviewData.Substring(2, 13);
                        }
                    }
                }

                // 作成
                oObj = this.GetSymbol(sDesignData);

                // The drawing size at the current magnification and bar height tells whether the
                // symbol can be drawn at all.
                int nZoom = this.ViewModel.MyData.Magnification;
                int nBarHeight = this.ViewModel.MyData.BarHeight;

                if (oObj is BarcodeSymbol)
                {
                    oDrawSize = ((BarcodeSymbol)oObj).GetDrawingSize(nZoom, nBarHeight);
                }
                else if (oObj is GS1CompositeSymbol)
                {
                    oDrawSize = ((GS1CompositeSymbol)oObj).GetDrawingSize(nZoom, nBarHeight);
                }
                else
                {
                    oDrawSize = System.Drawing.Size.Empty;
                }

                // チェックを実施する場合
                if (IsErrorCheck)
                {
                    // Only Paste and Variable data are validated; other data types skip the
                    // checks.
                    switch (this.ViewModel.MyData.DataType)
                    {
                        case EnumDataType.Paste:
                            // 貼付け用データのチェック
                            {
                                string sName = this.GetString("ErrorTip.PasteDataName");
                                // The bar data is validated without check digits or start/stop
                                // characters.
                                string sData = this.GetSymbolData(DataTypes.Barcode, false); // シンボルとしてのバーコードデータを取得

                                LibUI.ValidateSymbolData(oEncoding.GetBytes(sData), sName, this.ViewModel.MyData, oEncoding, this.ViewModel.IsEditMode);

                                // An empty drawing size for fixed data is reported as invalid
                                // data.
                                if (oDrawSize.IsEmpty)
                                {
                                    throw new InvalidOperationException(this.GetString("ErrorTip.PasteInvalid"));
                                }

                                // The encoded fixed data must also pass the view model's paste
                                // check.
                                if (!this.ViewModel.CheckPasteData(oEncoding))
                                {
                                    throw new InvalidOperationException(this.GetString("ErrorTip.PasteInvalid"));
                                }

                                break;
                            }
                        case EnumDataType.Variable:
                            // 可変入力部分のチェック
                            {
                                string sMessage;

                                // The variable's own rule check comes first, and its message is
                                // used as the error text.
                                if (!this.ViewModel.CheckVariable(out sMessage))
                                {
                                    throw new InvalidOperationException(sMessage);
                                }

                                // 作成したバーコードデータの妥当性チェック
                                string sName = this.GetString("ErrorTip.VariableDataName");

                                string sData = this.GetSymbolData(DataTypes.Barcode, false); // シンボルとしてのバーコードデータを取得

                                byte[] baData = oEncoding.GetBytes(sData);

                                // データの先頭一桁を削除する属性があるとき
                                if (LibUI.IsRemoveLastByte(this.ViewModel.MyData))
                                {
                                    if (this.ViewModel.IsEditMode)
                                    {
                                        // In edit mode, 16 bytes of AI 01 GTIN data are cut to
                                        // their 13 inner bytes. If the data holds any AI other
                                        // than "01", it is an error, because the last-byte removal
                                        // is allowed only for AI 01.
                                        if (baData != null && baData.Length == 16)
                                        {
                                            byte[] baAI;
                                            string[] asAIList;
                                            if (this.ViewModel.IsAIGTINData(out baAI, out asAIList))
                                            {
                                                // AI = 01 ならば、AIを除いた13桁をデータとする
                                                byte[] baData1 = new byte[13];
                                                System.Array.Copy(baAI, 2, baData1, 0, 13);

                                                baData = baData1;
                                            }
                                            else if (asAIList != null)
                                            {
                                                foreach (string sAI in asAIList)
                                                {
                                                    if (sAI.Equals("01") == false)
                                                    {
                                                        // エラー： 01 AI のときのみ、先頭一桁の削除を許容する
                                                        throw new InvalidOperationException(this.GetString("ErrorTip.VariableInvalid"));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // In preview, a 16-character value starting with "01" is
                                        // cut to characters 2 to 14 before validation, as above.
                                        string s = this.ViewModel.MyData.GetPreviewDataText(false);
                                        if (!string.IsNullOrEmpty(s) && s.Length == 16 && s.StartsWith("01"))
                                        {
                                            // AI 01 のときは、最終桁とAIを除いた13桁をデータとする
                                            s = s.Substring(0, s.Length - 1);
                                            sData = s.Substring(2, 13);

                                            baData = oEncoding.GetBytes(sData);
                                        }
                                    }
                                }

                                // The possibly shortened bytes are validated under the variable
                                // data's display name.
                                LibUI.ValidateSymbolData(baData, sName, this.ViewModel.MyData, oEncoding, this.ViewModel.IsEditMode);

                                if (oDrawSize.IsEmpty)
                                {
                                    // バーが描画できない
                                    throw new InvalidOperationException(this.GetString("ErrorTip.VariableInvalid"));
                                }
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure's message goes into the error list. The exception is rethrown only
                // when no symbol exists, nothing can be drawn, or the shape is print-rendered;
                // otherwise the symbol is returned and drawn in the error state.
                m_oErrorList.AddItem(ex.Message);

                if (oObj == null || oDrawSize.IsEmpty || this.IsPrintRendered)
                {
                    throw;
                }
            }
            finally
            {
                // In edit mode the area, print condition and color printer checks run even after a
                // failure. Variable data checks only its location against the print area, other
                // data its whole rectangle. The tooltip then lists every collected error, or is
                // cleared when there are none.
                if (this.ViewModel.IsEditMode)
                {
                    string sDotAreaMessage;
                    if (this.ViewModel.MyData.DataType == EnumDataType.Variable)
                    {
                        if (!this.CheckLocationInPrintArea(out sDotAreaMessage))
                        {
                            m_oErrorList.AddItem(sDotAreaMessage);
                        }
                    }
                    else
                    {
                        if (!this.CheckRectInPrintArea(out sDotAreaMessage))
                        {
                            m_oErrorList.AddItem(sDotAreaMessage);
                        }
                    }

                    string sPrintCondition;
                    if (!this.ViewModel.CheckPrintCondition(out sPrintCondition))
                    {
                        m_oErrorList.AddItem(sPrintCondition);
                    }

                    string sErrorMessage;
                    if (!this.IsValidOverlayColorPrinter(out sErrorMessage))
                    {
                        m_oErrorList.AddItem(sErrorMessage);
                    }

                    if (m_oErrorList.Count <= 0)
                    {
                        this.ViewModel.ToolTip = null;
                    }
                    else
                    {
                        this.ViewModel.ToolTip = this.CreateErrorTip(m_oErrorList.ToString());
                    }
                }
            }

            // May be null when neither symbol type could be built; the callers then throw or draw
            // nothing.
            return oObj;
        }

        /// <summary>
        /// 描画用図形シンボルを作成します。
        /// </summary>
        /// <param name="data">バーコードとして表現するデータ</param>
        /// <returns>
        /// 作成された図形シンボルのインスタンス
        /// </returns>
        private object GetSymbol(string data)
        {
            // A plain barcode symbol is tried first and a GS1 composite symbol second; each
            // attempt turns an InvalidOperationException into null, and any other exception
            // propagates.
            Encoding oEncoding;
            object oObj = null;

            //エンコードの取得
            try
            {
                if (this.m_oViewModel == null || this.m_oViewModel.Printer == null)
                {
                    oEncoding = Encoding.Default;
                }
                else
                {
                    oEncoding = Encoding.GetEncoding(this.m_oViewModel.Printer.BasicInfo.Codepage);
                }
            }
            catch
            {
                oEncoding = Encoding.Default;
            }
            if (oObj == null)
            {
                try
                {
                    string sAnnotationTypeDefinition;
                    bool bIsOcrB = false;
                    bool bIsOcrBCustom = false;
                    System.Drawing.Size oAnnotationRatio;
                    System.Drawing.Size oAnnotationSize;
                    System.Drawing.Font oAnnotationFont;


                    // The symbol type and bar ratio come from the element's data.
                    BarcodeSymbol.SymbolTypes oSymbolType = this.ViewModel.MyData.GetBarcodeSymbolType();

                    BarcodeSymbol.BarRatioSettings BarRatio = this.ViewModel.MyData.GetBarcodeBarRatioSettings();

                    // The annotation mode chooses the font. GuardbarEnabled looks up the font
                    // model named by the character type, where "S" selects the custom OCR-B flag.
                    // Exist and GuardbarDisabled use the printer's OCR-B font at a 1:2
                    // width-to-height ratio. Every other mode uses a 1:1 ratio.
                    switch (this.ViewModel.MyData.AddCharDescription)
                    {
                        case EnumAddCharDescription.GuardbarEnabled:
                            sAnnotationTypeDefinition = this.ViewModel.MyData.CharDescriptionTypeSettings.CharType;
                            oAnnotationRatio = new System.Drawing.Size(1, 1);
                            if (sAnnotationTypeDefinition == "S")
                            {
                                bIsOcrBCustom = true;
                            }

                            break;
                        case EnumAddCharDescription.GuardbarDisabled:
                        case EnumAddCharDescription.Exist:
                            bIsOcrB = true;
                            sAnnotationTypeDefinition = string.Empty;
                            oAnnotationRatio = new System.Drawing.Size(1, 2);
                            break;
                        default:
                            sAnnotationTypeDefinition = string.Empty;
                            oAnnotationRatio = new System.Drawing.Size(1, 1);
                            break;
                    }

                    Font oFont = null;
                    if (this.m_oViewModel != null && this.m_oViewModel.Printer != null)
                    {
                        // The first font that matches wins: for OCR-B the first font of that type,
                        // otherwise the first font whose model equals the requested name.
                        foreach (Font oPrinterFont in this.m_oViewModel.Printer.PrinterInfo.Fonts)
                        {
                            if (bIsOcrB)
                            {
                                // フォント種別がOCR-Bなら
                                if (oPrinterFont.FontBasic.Type != EnumFontTypes.OcrB)
                                {
                                    continue;
                                }

                                oFont = oPrinterFont;
                                break;
                            }

                            if (oPrinterFont.FontBasic.Model == sAnnotationTypeDefinition)
                            {
                                oFont = oPrinterFont;
                                break;
                            }
                        }
                    }

                    // With no matching font the symbol is built without an annotation font or
                    // size.
                    if (oFont == null)
                    {
                        oAnnotationFont = null;
                        oAnnotationSize = System.Drawing.Size.Empty;
                    }
                    else
                    {
                        LogFont oLogFont = oFont.LogFont;

                        // The GDI font height is the printer font's height times the larger ratio
                        // side times 2. Example: height 24 with a 1:2 ratio gives 24 × 2 × 2 = 96.
                        oAnnotationFont = System.Drawing.Font.FromLogFont(
                            new LOGFONT
                            {
                                lfHeight = oLogFont.Height * Math.Max(oAnnotationRatio.Width, oAnnotationRatio.Height) * 2,
                                lfWidth = oLogFont.Width,
                                lfEscapement = oLogFont.Escapement,
                                lfOrientation = oLogFont.Orientation,
                                lfWeight = oLogFont.Weight,
                                lfItalic = oLogFont.Italic,
                                lfUnderline = oLogFont.Underline,
                                lfStrikeOut = oLogFont.StrikeOut,
                                lfCharSet = oLogFont.CharSet,
                                lfOutPrecision = oLogFont.OutPrecision,
                                lfClipPrecision = oLogFont.ClipPrecision,
                                lfQuality = oLogFont.Quality,
                                lfPitchAndFamily = oLogFont.PitchAndFamily,
                                lfFaceName = oLogFont.FaceName
                            });
                        // The annotation character size is the font's cell scaled by the ratio.
                        // Example: 12 × 24 with 1:2 gives 12 × 48.
                        oAnnotationSize = new System.Drawing.Size(oLogFont.Width * oAnnotationRatio.Width, oLogFont.Height * oAnnotationRatio.Height);
                    }

                    if (this.m_oViewModel != null && this.m_oViewModel.Printer != null)
                    {
                        bool bIncludeGuardBarHeight = (this.m_oViewModel.Printer.PrinterInfo.SymbolCommand.GuardbarHeightType == EnumGuardbarHeightTypes.Include);
                        // Built only when a printer exists; without one the composite attempt
                        // below runs.
                        oObj = new BarcodeSymbol(oSymbolType, BarRatio, bIncludeGuardBarHeight, data, oAnnotationFont, oAnnotationSize, oEncoding, bIsOcrBCustom);
                    }
                }
                catch (InvalidOperationException)
                {
                    // 失敗した場合はnullで返却する
                }
            }

            // The composite attempt uses the data's composite type, its segment count and the data
            // encoded with the same code page.
            if (oObj == null)
            {
                try
                {
                    GS1CompositeSymbol.SymbolTypes oCompositeType = this.ViewModel.MyData.GetGS1CompositeSymbolType();
                    int nSegment = this.ViewModel.MyData.Segment;
                    byte[] baData = oEncoding.GetBytes(data);
                    oObj = new GS1CompositeSymbol(oCompositeType, nSegment, baData);
                }
                catch (InvalidOperationException)
                {
                    // 失敗した場合はnullで返却する
                }
            }

            // Null means neither symbol type accepted the data.
            return oObj;
        }

        /// <summary>
        /// 付加文字の作成をおこないます。
        /// </summary>
        /// <param name="data">付加文字として表現するデータ</param>
        /// <returns>
        /// 付加文字列の位置と幅高さ（ドット単位）
        /// </returns>
        private System.Drawing.Rectangle SetAnnotation(string data)
        {
            // Returns the annotation's offset and size in dots. The rectangle stays empty when no
            // annotation is printed, when no typeface is found, or when an error occurs on screen.
            System.Drawing.Rectangle displayRecangleDot = System.Drawing.Rectangle.Empty;
            try
            {
                // Any previous error state is cleared before the annotation is laid out again.
                ClearRenderErrorStatus(false);

                // Modes without an annotation reset the layout and return an empty rectangle, so
                // Show and OptimizeSymbolSize add no margins or height for it.
                switch (this.ViewModel.MyData.AddCharDescription)
                {
                    case EnumAddCharDescription.Exist:
                    case EnumAddCharDescription.GuardbarDisabled:
                        // バーコードの付加文字設定
                        break;

                    default:
                        // 付加文字なしの場合は付加文字の表示を解除する
                        baseAnnotation.Visibility = Visibility.Collapsed;
                        baseSymbolImage.HorizontalAlignment = HorizontalAlignment.Center;
                        baseAnnotationCanvas.HorizontalAlignment = HorizontalAlignment.Center;
                        baseAnnotationCanvas.Width = 0;
                        baseAnnotationCanvas.Height = 0;
                        baseAnnotation.UserText = string.Empty;
                        return displayRecangleDot;
                }

                CharDescriptionFontSettings oCharDescriptionFontSettings = this.ViewModel.MyData.CharDescriptionFontSettings;

                switch (oCharDescriptionFontSettings.FontType)
                {
                    case EnumFontType.Windows:
                    default:
                        // Windows fonts are drawn by WPF unless the settings ask for GDI
                        // rendering.
                        if (!oCharDescriptionFontSettings.IsWindowsFontGDI)
                        {
                            baseAnnotation.IsPrinterFont = false;
                            baseAnnotation.IsDrawGDI = false;

                            // WPF描画の場合
                            System.Windows.Media.FontFamily oFontFamily = new System.Windows.Media.FontFamily(oCharDescriptionFontSettings.WindowsFontName);
                            // The typeface is looked up by family name, style, weight and stretch,
                            // then by the system family names if that fails.
                            System.Windows.Media.Typeface oFontFace = WindowsFontTypeFaces.GetInstance().GetDrawingTypeFaceName(oFontFamily, oCharDescriptionFontSettings.WindowsFontStyle, oCharDescriptionFontSettings.WindowsWeight, oCharDescriptionFontSettings.WindowsStretch);

                            if (oFontFace == null)
                            {
                                // 名称指定でだめだったら、システムの書体から取得する方法を試す
                                oFontFace = WindowsFontTypeFaces.GetInstance().GetSystemTypeFace(oCharDescriptionFontSettings.WindowsFontName, oCharDescriptionFontSettings.Win32FamilyName, oCharDescriptionFontSettings.Win32FamilyNameCulture);
                                if (oFontFace == null)
                                {
                                    // Without a typeface the annotation keeps its previous
                                    // settings and an empty rectangle is returned, with no error.
                                    return displayRecangleDot;
                                }
                            }

                            oFontFamily = oFontFace.FontFamily;

                            // 指定したフォント名に変換が施されていることがあるので取得し直す
                            baseAnnotation.FontFamilySource = oFontFamily.Source;
                            // The family is taken again from the resolved typeface because its
                            // name may differ from the requested one, then mapped through the EUDC
                            // settings.
                            baseAnnotation.Win32FamilyName = oCharDescriptionFontSettings.Win32FamilyName;
                            baseAnnotation.FontFamily = new System.Windows.Media.FontFamily(WindowsEudcSettings.GetInstance().GetFontFamilyName(oFontFamily.Source));

                            // ++ Windows標準フォントはポイント単位で登録する
                            baseAnnotation.FontSize = oCharDescriptionFontSettings.WindowsFontHeight * 96d / 72d;
                            // Points are converted to WPF pixels by 96 / 72; the height just above
                            // uses the same factor. Example: 9 pt becomes 12 pixels.
                            baseAnnotation.FontWidth = oCharDescriptionFontSettings.WindowsFontWidth * 96d / 72d;
                            baseAnnotation.IsFontSizeFixed = false;

                            baseAnnotation.FontStretch = System.Windows.FontStretch.FromOpenTypeStretch(oCharDescriptionFontSettings.WindowsStretch);
                            baseAnnotation.FontWeight = System.Windows.FontWeight.FromOpenTypeWeight(oCharDescriptionFontSettings.WindowsWeight);
                            baseAnnotation.FontStyle = oCharDescriptionFontSettings.WindowsFontStyle;

                            baseAnnotation.UnderlineSpecified = oCharDescriptionFontSettings.IsWindowsFontUnderLine;
                            baseAnnotation.StrikeThroughSpecified = oCharDescriptionFontSettings.IsWindowsFontStrikethrough;

                            // With Even alignment the text is stretched across the canvas, so no
                            // extra character pitch is added; otherwise the pitch is converted
                            // from dots to pixels.
                            if (oCharDescriptionFontSettings.AreaHorizontalAlignment == EnumAreaHorizontalAlignment.Even)
                            {
                                baseAnnotation.CharPitch = 0;
                            }
                            else
                            {
                                baseAnnotation.CharPitch = Library.DotToPixel(this.m_oViewModel.Dpm, oCharDescriptionFontSettings.FontCharPitch, LibImage.DpiX);
                            }
                        }
                        else
                        {
                            // GDI rendering takes its font from the stored LOGFONT and draws at
                            // the printer's dots per mm.
                            baseAnnotation.IsPrinterFont = false;
                            baseAnnotation.IsDrawGDI = true;

                            // GDI描画の場合
                            GDI32.LOGFONT oGdiLogFont = oCharDescriptionFontSettings.WindowsGDILogFont;
                            baseAnnotation.GdiLogfont = oGdiLogFont;
                            baseAnnotation.FontFamilySource = oCharDescriptionFontSettings.WindowsFontName;
                            baseAnnotation.IsFontSizeFixed = false;

                            // ++ Windows標準フォントはポイント単位で登録する
                            baseAnnotation.BaseFontHeight = oCharDescriptionFontSettings.WindowsFontHeight * 96d / 72d;
                            // The width is converted from points like the height, by 96 / 72.
                            baseAnnotation.BaseFontWidth = oCharDescriptionFontSettings.WindowsFontWidth * 96d / 72d;
                            baseAnnotation.PrinterDeviceDpm = this.m_oViewModel.Dpm;

                            baseAnnotation.FontStretch = System.Windows.FontStretch.FromOpenTypeStretch(oCharDescriptionFontSettings.WindowsStretch);
                            // Weight, underline and strike-through come from the LOGFONT itself in
                            // this path.
                            baseAnnotation.FontWeight = System.Windows.FontWeight.FromOpenTypeWeight((int)oGdiLogFont.lfWeight);
                            baseAnnotation.FontStyle = oCharDescriptionFontSettings.GetWindowsFontStyleFromLogFont();

                            baseAnnotation.UnderlineSpecified = oGdiLogFont.lfUnderline;
                            baseAnnotation.StrikeThroughSpecified = oGdiLogFont.lfStrikeOut;

                        }

                        break;

                    case EnumFontType.Printer:
                        // GDI drawing is turned off for printer fonts even when the control was
                        // set up for it earlier.
                        baseAnnotation.IsDrawGDI = false; // 作成済みのコントロールで描画に違いが起きる為

                        // プリンタフォント選択時

                        // プリンタフォントデータを取得
                        Font oFont = null;
                        // The first printer font whose model matches the configured name is used.
                        foreach (Font oPrinterFont in this.m_oViewModel.Printer.PrinterInfo.Fonts)
                        {
                            if (oPrinterFont.FontBasic.Model == oCharDescriptionFontSettings.PrinterFontName)
                            {
                                oFont = oPrinterFont;
                                break;
                            }
                        }

                        baseAnnotation.IsPrinterFont = true;

                        bool bBoldValue;
                        bool bProportionalValue;
                        // A font the printer does not list falls back to the default font of a new
                        // CustomTextControl, without bold or proportional spacing.
                        if (oFont == null)
                        {
                            // フォントがプリンタに登録されていない場合は、標準のフォントを使用する
                            bBoldValue = false;
                            bProportionalValue = false;

                            CustomTextControl oTempFontInfo = new CustomTextControl();
                            baseAnnotation.FontFamilySource = oTempFontInfo.FontFamily.Source;
                            baseAnnotation.Win32FamilyName = string.Empty;
                            baseAnnotation.FontFamily = new System.Windows.Media.FontFamily(WindowsEudcSettings.GetInstance().GetFontFamilyName(baseAnnotation.FontFamilySource));
                            baseAnnotation.FontSize = oTempFontInfo.FontSize;
                            baseAnnotation.FontWidth = 0;
                            baseAnnotation.IsFontSizeFixed = false;
                        }
                        else
                        {
                            // Bold and proportional spacing each apply only when the printer
                            // supports them and the setting asks for them.
                            bool bBold = this.m_oViewModel.Printer.PrinterInfo.CanBold(oFont.FontBasic.Model, oCharDescriptionFontSettings.PrinterFontWidth, oCharDescriptionFontSettings.PrinterFontWidth);
                            bool bProportional = this.m_oViewModel.Printer.PrinterInfo.CanProportional(oFont.FontBasic.Model);
                            bBoldValue = bBold && oCharDescriptionFontSettings.IsPrinterFontBold;
                            bProportionalValue = bProportional && oCharDescriptionFontSettings.IsPrinterFontProportional;

                            LogFont oLogFont = oFont.LogFont;

                            baseAnnotation.FontFamilySource = TextShapeDrawing.GetPrinterFontFamilyPrint(bProportionalValue, oFont).Source;
                            baseAnnotation.Win32FamilyName = string.Empty;

                            baseAnnotation.FontFamily = new System.Windows.Media.FontFamily(WindowsEudcSettings.GetInstance().GetFontFamilyName(baseAnnotation.FontFamilySource));

                            // Outline fonts are sized from the configured outline height and width
                            // in dots. Their width is half the converted outline width, and it is
                            // 0 when proportional.
                            if (oFont.IsOutlineFont)
                            {
                                baseAnnotation.FontSize = Library.DotToPixel(this.m_oViewModel.Dpm, Math.Abs(this.ViewModel.MyData.CharDescriptionFontSettings.PrinterFontOutlineHeight), LibImage.DpiY);
                                baseAnnotation.FontWidth = bProportionalValue ? 0 : Library.DotToPixel(this.m_oViewModel.Dpm, Math.Abs(this.ViewModel.MyData.CharDescriptionFontSettings.PrinterFontOutlineWidth), LibImage.DpiX) / 2;
                                baseAnnotation.FontHeightMultiple = oCharDescriptionFontSettings.PrinterFontOutlineHeight;
                                baseAnnotation.FontWidthMultiple = oCharDescriptionFontSettings.PrinterFontOutlineWidth;

                                if (oCharDescriptionFontSettings.PrinterFontOutlineShape == EnumPrinterFontOutlineShape.Italic
                                    || oCharDescriptionFontSettings.PrinterFontOutlineShape == EnumPrinterFontOutlineShape.Reverse_Shade_Italic)
                                {
                                    baseAnnotation.FontStyle = System.Windows.FontStyles.Italic;
                                }
                                else
                                {
                                    baseAnnotation.FontStyle = System.Windows.FontStyles.Normal;
                                }
                            }
                            else
                            {
                                // Multilingual and scalable fonts use the same outline sizes, but
                                // always in the normal style.
                                if (oFont.IsMultilingualFont || oFont.IsScalableFont)
                                {
                                    baseAnnotation.FontSize = Library.DotToPixel(this.m_oViewModel.Dpm, Math.Abs(this.ViewModel.MyData.CharDescriptionFontSettings.PrinterFontOutlineHeight), LibImage.DpiY);
                                    baseAnnotation.FontWidth = bProportionalValue ? 0 : Library.DotToPixel(this.m_oViewModel.Dpm, Math.Abs(this.ViewModel.MyData.CharDescriptionFontSettings.PrinterFontOutlineWidth), LibImage.DpiX) / 2;
                                    baseAnnotation.FontHeightMultiple = oCharDescriptionFontSettings.PrinterFontOutlineHeight;
                                    baseAnnotation.FontWidthMultiple = oCharDescriptionFontSettings.PrinterFontOutlineWidth;
                                }
                                else
                                {
                                    // Bitmap fonts scale the printer font's cell by the configured
                                    // multipliers. Example: a 24-dot cell height at multiplier 2
                                    // gives twice the 24-dot size in pixels.
                                    double dFHeight = Library.DotToPixel(this.m_oViewModel.Dpm, Math.Abs(oLogFont.Height), LibImage.DpiY);
                                    double dFWidth = Library.DotToPixel(this.m_oViewModel.Dpm, oLogFont.Width, LibImage.DpiX);
                                    baseAnnotation.FontSize = dFHeight * oCharDescriptionFontSettings.PrinterFontHeight;
                                    baseAnnotation.FontWidth = bProportionalValue ? 0 : dFWidth * oCharDescriptionFontSettings.PrinterFontWidth;
                                    baseAnnotation.FontHeightMultiple = oCharDescriptionFontSettings.PrinterFontHeight;
                                    baseAnnotation.FontWidthMultiple = oCharDescriptionFontSettings.PrinterFontWidth;

                                }

                                baseAnnotation.FontStyle = System.Windows.FontStyles.Normal;
                            }
                        }

                        // Printer fonts keep the exact size set above.
                        baseAnnotation.IsFontSizeFixed = true;

                        if (bBoldValue)
                        {
                            baseAnnotation.FontWeight = System.Windows.FontWeights.Bold;
                        }
                        else
                        {
                            baseAnnotation.FontWeight = System.Windows.FontWeights.Normal;
                        }

                        baseAnnotation.UnderlineSpecified = false;
                        baseAnnotation.StrikeThroughSpecified = false;

                        if (oCharDescriptionFontSettings.AreaHorizontalAlignment == EnumAreaHorizontalAlignment.Even)
                        {
                            baseAnnotation.CharPitch = 0;
                        }
                        else
                        {
                            // The printer font pitch is converted from dots and multiplied by the
                            // width multiplier.
                            baseAnnotation.CharPitch = Library.DotToPixel(this.m_oViewModel.Dpm, oCharDescriptionFontSettings.FontCharPitch, LibImage.DpiX) * oCharDescriptionFontSettings.PrinterFontWidth;
                        }

                        break;
                }

                baseAnnotation.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                baseAnnotation.SpecifiedSize = Size.Empty;

                baseAnnotation.IsUseDataAsTags = false;
                // Plain text is shown; the data is not parsed as tags.
                baseAnnotation.UserText = data;

                try
                {
                    // If the code page lookup fails, the annotation keeps the encoding it already
                    // had.
                    if (this.m_oViewModel == null || this.m_oViewModel.Printer == null)
                    {
                        baseAnnotation.Encoding = Encoding.Default;
                    }
                    else
                    {
                        baseAnnotation.Encoding = Encoding.GetEncoding(this.m_oViewModel.Printer.BasicInfo.Codepage);
                    }
                }
                catch
                {
                }

                // The text is measured without limits to get its natural size.
                Size oMaxAnnotationSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
                baseAnnotation.Measure(oMaxAnnotationSize);
                Size oAnnotationDesiredSize = baseAnnotation.DesiredSize;

                // GDI描画の場合は、WPF描画でのサイズに合わせて拡大縮小する
                if (oCharDescriptionFontSettings.FontType == EnumFontType.Windows && oCharDescriptionFontSettings.IsWindowsFontGDI)
                {
                    // GDI text is measured against the same text laid out by WPF, and the control
                    // is scaled to that size so both rendering paths take the same space. Example:
                    // WPF 120 wide against GDI 100 gives an X scale of 1.2.
                    System.Windows.Media.FontFamily oTempFontFamily = new System.Windows.Media.FontFamily(WindowsEudcSettings.GetInstance().GetFontFamilyName(oCharDescriptionFontSettings.WindowsGDILogFont.lfFaceName));
                    CustomTextControl sEvacuationControl = new CustomTextControl()
                    {
                        FontFamily = oTempFontFamily,
                        FontFamilySource = oTempFontFamily.Source,
                        FontSize = oCharDescriptionFontSettings.WindowsFontHeight * 96d / 72d,
                        FontWidth = oCharDescriptionFontSettings.WindowsFontWidth * 96d / 72d,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                        SpecifiedSize = Size.Empty,
                        IsUseDataAsTags = false,
                        UserText = data,
                        IsFontSizeFixed = false,
                        FontStretch = System.Windows.FontStretch.FromOpenTypeStretch(oCharDescriptionFontSettings.WindowsStretch),
                        FontWeight = System.Windows.FontWeight.FromOpenTypeWeight((int)oCharDescriptionFontSettings.WindowsGDILogFont.lfWeight),
                        FontStyle = oCharDescriptionFontSettings.GetWindowsFontStyleFromLogFont(),
                        UnderlineSpecified = oCharDescriptionFontSettings.IsWindowsFontUnderLine,
                        StrikeThroughSpecified = oCharDescriptionFontSettings.IsWindowsFontStrikethrough,
                    };

                    sEvacuationControl.Measure(oMaxAnnotationSize);
                    Size oAnnotationDesiredSize2 = sEvacuationControl.DesiredSize;

                    double nXTransform = oAnnotationDesiredSize2.Width / oAnnotationDesiredSize.Width;
                    double nYTransform = oAnnotationDesiredSize2.Height / oAnnotationDesiredSize.Height;

                    ScaleTransform oTransform = new ScaleTransform(nXTransform, nYTransform);
                    baseAnnotation.RenderTransform = oTransform;

                    // 描画のスケール倍率を考慮した、図形として使用するサイズを作成しなおす
                    oAnnotationDesiredSize = new Size(oAnnotationDesiredSize.Width * nXTransform, oAnnotationDesiredSize.Height * nYTransform);
                }
                else
                {
                    // Other paths clear any scale left from an earlier GDI render.
                    baseAnnotation.RenderTransform = null;
                }

                // The measured pixel size is converted to dots for the layout code in Show and
                // OptimizeSymbolSize.
                int displayWidthDot = Library.PixelToDot(this.m_oViewModel.Dpm, oAnnotationDesiredSize.Width, LibImage.DpiX);
                int displayHeightDot = Library.PixelToDot(this.m_oViewModel.Dpm, oAnnotationDesiredSize.Height, LibImage.DpiY);
                System.Drawing.Size displaySize = new System.Drawing.Size(displayWidthDot, displayHeightDot);

                // The rectangle's location holds the horizontal offset and vertical gap in dots,
                // not a screen position; negative X means the annotation starts left of the bars.
                System.Drawing.Point marginDot = new System.Drawing.Point(oCharDescriptionFontSettings.HorizontalOffset, oCharDescriptionFontSettings.VerticalInterval);

                displayRecangleDot = new System.Drawing.Rectangle(marginDot, displaySize);
            }
            catch (Exception ex)
            {
                // 印刷用UIエレメントの作成中の例外はスローする
                if (m_bIsPrintUIElement)
                {
                    // A print element must not hide a failure, so the exception reaches
                    // GetPrintUIElement.
                    throw;
                }

                // レンダリングエラーの対処を行う
                this.SetRenderErrorStatus(ex);

                // 原因がエラーリストにまだ存在しないなら、追加を行って、エラー欄に変更を知らせる。
                this.HandleException(this.m_oRenderException, false);
            }

            // On screen a failure still returns, with whatever rectangle was set before it.
            return displayRecangleDot;
        }

        /// <summary>
        /// シンボルに設定するデータを取得します。
        /// </summary>
        /// <param name="dataType">取得対象のシンボルの種類</param>
        /// <param name="additionalValue">スタート/ストップ文字、チェックデジットを付けたものを取得する</param>
        /// <returns>
        /// 取得したデータ
        /// </returns>
        /// <exception cref="InvalidOperationException">コードページの取得に失敗した場合に発生する、データエンコード時の予期せぬエラー</exception>
        private string GetSymbolData(DataTypes dataType, bool additionalValue)
        {
            // Chooses the raw text for the bars or the annotation and passes it on to the
            // three-argument overload, which adds prefixes, start/stop characters and check
            // digits.
            Encoding oEncoding;
            try
            {
                if (this.m_oViewModel == null || this.m_oViewModel.Printer == null)
                {
                    oEncoding = Encoding.Default;
                }
                else
                {
                    oEncoding = Encoding.GetEncoding(this.m_oViewModel.Printer.BasicInfo.Codepage);
                }
            }
            catch
            {
                oEncoding = Encoding.Default;
            }

            // データ種別で取得方法を切り替える
            string sOriginalString;
            // Edit mode uses design data. Paste uses the fixed text. Variable decodes the design
            // value for the requested part and wraps it in the prefix and suffix, and a failed
            // lookup gives empty bytes. Example: prefix "A", value "123" and suffix "B" give
            // "A123B".
            if (this.ViewModel.IsEditMode)
            {
                switch (this.ViewModel.MyData.DataType)
                {
                    case EnumDataType.Paste:
                    {
                        sOriginalString = this.ViewModel.MyData.PasteData;
                        break;
                    }
                    case EnumDataType.Variable:
                    {
                        // 可変のときは、デザイン用のデータを取得する。
                        byte[] baData;

                        bool bResult;
                        switch (dataType)
                        {
                            case DataTypes.Barcode:
                            default:
                                bResult = this.ViewModel.GetDesignBarcodeValue(out baData);
                                break;
                            case DataTypes.Annotation:
                                bResult = this.ViewModel.GetDesignAnnotationValue(out baData);
                                break;
                        }

                        if (!bResult)
                        {
                            baData = new byte[0];
                        }

                        sOriginalString = oEncoding.GetString(baData);

                        string sPreFix = this.ViewModel.MyData.VariablePrefix;
                        string sPostFix = this.ViewModel.MyData.VariableSuffix;

                        sOriginalString = sPreFix + sOriginalString + sPostFix;

                        break;
                    }
                    default:
                    {
                        // Other data types cannot be shown in edit mode and raise an exception.
                        throw new InvalidOperationException();
                    }
                }

                // 選択中のシンボルが可変長の場合は、末尾のスペースを削除する
                Symbol oSymbol = Manager.Printer.Symbols[this.ViewModel.MyData.BarcodeType];
                // Trailing spaces are trimmed only for symbols marked as variable length and only
                // when the element asks for it.
                if (oSymbol != null && oSymbol.VariableLength)
                {
                    if (this.ViewModel.MyData.IsRemoveTrailingSpaces)
                    {
                        sOriginalString = sOriginalString.TrimEnd(new char[] { ' ' });
                    }
                }
            }
            else
            {
                // 印刷時
                string sPreviewDataString;

                // Outside edit mode the bars use the plain preview text, and the annotation uses
                // the preview text for annotation with function codes removed.
                if (dataType == DataTypes.Barcode)
                {
                    sPreviewDataString = this.ViewModel.MyData.GetPreviewDataText(dataType != DataTypes.Barcode);
                }
                else
                {
                    sPreviewDataString = AIEdit.RemoveFuctionCode(this.ViewModel.MyData.GetPreviewDataText(dataType != DataTypes.Barcode));
                }

                sOriginalString = sPreviewDataString;
            }

            return this.GetSymbolData(dataType, sOriginalString, additionalValue);
        }

        /// <summary>
        /// シンボルに設定するデータを取得します。
        /// </summary>
        /// <param name="dataType">取得対象のシンボルの種類</param>
        /// <param name="inputData">取得対象のデータ</param>
        /// <param name="additionalValue">スタート/ストップ文字、チェックデジットを付けたものを取得する</param>
        /// <returns>
        /// 取得したデータ
        /// </returns>
        /// <exception cref="ArgumentException">チェックデジット計算に失敗した場合に発生する</exception>
        private string GetSymbolData(DataTypes dataType, string inputData, bool additionalValue)
        {
            // Joins the parts as prefix + start + data + check digit + stop and returns them as
            // one string.
            string sStartCharacter, sStopCharacter;

            EnumSymbolTypes oBarcodeType = this.ViewModel.MyData.BarcodeType;

            // スタート、ストップ文字を追加する
            if (additionalValue)
            {
                // Start and stop characters are added only for Codabar types and Code39, and only
                // when requested. An empty start setting takes the first character of the data,
                // and an empty stop setting takes the last. Example: "A1234B" gives start "A",
                // data "1234" and stop "B". Data of one character or less becomes the start whole
                // and leaves the data empty.
                switch (oBarcodeType)
                {
                    case EnumSymbolTypes.Codabar:
                    case EnumSymbolTypes.ShortCodabar:
                    case EnumSymbolTypes.SatocCodabar:
                    case EnumSymbolTypes.Code39:
                        sStartCharacter = ViewModel.MyData.StartChar;
                        if (string.IsNullOrEmpty(sStartCharacter))
                        {
                            if (inputData.Length <= 1)
                            {
                                sStartCharacter = inputData;
                                inputData = string.Empty;
                            }
                            else
                            {
                                sStartCharacter = inputData.Substring(0, 1);
                                inputData = inputData.Substring(1);
                            }
                        }

                        sStopCharacter = ViewModel.MyData.StopChar;
                        if (string.IsNullOrEmpty(sStopCharacter))
                        {
                            if (inputData.Length <= 1)
                            {
                                sStopCharacter = inputData;
                                inputData = string.Empty;

                            }
                            else
                            {
                                sStopCharacter = inputData.Substring(inputData.Length - 1);
                                inputData = inputData.Substring(0, inputData.Length - 1);
                            }
                        }
                        break;

                    default:
                        sStartCharacter = string.Empty;
                        sStopCharacter = string.Empty;
                        break;
                }
            }
            else
            {
                sStartCharacter = string.Empty;
                sStopCharacter = string.Empty;
            }

            string sOptionalString;
            string sOptionalString2;
            switch (dataType)
            {
                case DataTypes.Barcode:
                    sOptionalString = string.Empty;

                    // チェックデジットが必要な場合
                    if (additionalValue)
                    {
                        // These symbol types already include their check digit in the data; every
                        // other type has it calculated and appended.
                        switch (oBarcodeType)
                        {
                            case EnumSymbolTypes.UpcE:
                            case EnumSymbolTypes.UpcA_Printer:
                            case EnumSymbolTypes.UpcA:
                            case EnumSymbolTypes.Gs1DataBar_Omnidirectional:
                            case EnumSymbolTypes.Gs1DataBar_Truncated:
                            case EnumSymbolTypes.Gs1DataBar_Stacked:
                            case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional:
                            case EnumSymbolTypes.Gs1DataBar_Limited:
                                // チェックデジットは含まれる
                                sOptionalString2 = string.Empty;
                                break;

                            default:
                                // チェックデジットを計算
                                sOptionalString2 = this.CalculateCheckDigit(oBarcodeType, inputData, sStartCharacter, sStopCharacter);
                                break;
                        }
                    }
                    else
                    {
                        sOptionalString2 = string.Empty;
                    }

                    break;
                case DataTypes.Annotation:
                    // 付加文字列
                    bool bIsGs1DataBarNotExpanded = false;

                    // A GS1 DataBar type that is not Expanded and whose text holds "(01)" gets no
                    // prefix, and its last character is dropped below. The check digit is
                    // calculated before that cut.
                    if (Library.IsGs1DataBarNotExpanded(oBarcodeType) && inputData.Contains("(01)"))
                    {
                        sOptionalString = string.Empty;
                        bIsGs1DataBarNotExpanded = true;
                    }
                    else
                    {
                        // Every other symbol gets the library's annotation prefix for its type.
                        sOptionalString = Library.GetAnnotationPrefix(oBarcodeType);
                    }

                    if (additionalValue)
                    {
                        sOptionalString2 = this.CalculateCheckDigit(oBarcodeType, inputData, sStartCharacter, sStopCharacter);
                    }
                    else
                    {
                        sOptionalString2 = string.Empty;
                    }

                    // Removes the last character only when there is text, so empty input stays
                    // empty.
                    if (bIsGs1DataBarNotExpanded && string.IsNullOrEmpty(inputData) == false)
                    {
                        inputData = inputData.Substring(0, inputData.Length - 1);
                    }

                    break;

                // Any other part type returns the input with only start/stop characters added.
                default:
                    sOptionalString = string.Empty;
                    sOptionalString2 = string.Empty;
                    break;
            }

            // 最後に、左から順に並べて一つの文字列として扱えるようにする。
            return sOptionalString + sStartCharacter + inputData + sOptionalString2 + sStopCharacter;
        }

        /// <summary>
        /// チェックデジットを計算します
        /// </summary>
        /// <param name="barcodeType">バーコードの種類</param>
        /// <param name="data">計算するバーコードデータ</param>
        /// <param name="startCharacter">スタート文字</param>
        /// <param name="stopCharacter">ストップ文字</param>
        /// <returns>
        /// 計算されたチェックデジット
        /// </returns>
        /// <exception cref="ArgumentException">チェックデジット計算に失敗した場合に発生する</exception>
        private string CalculateCheckDigit(EnumSymbolTypes barcodeType, string data, string startCharacter, string stopCharacter)
        {
            // Any failure, including a missing result, is rethrown as an ArgumentException with
            // the check-digit error text and the original exception inside.
            string sResult = string.Empty;
            try
            {
                switch (this.ViewModel.MyData.DataType)
                {
                    // Fixed data has its check digit calculated from the body layout's code page
                    // and the element's settings; an empty result when a check digit is required
                    // is treated as a failure.
                    case EnumDataType.Paste:
                        MLEdit oReteditObject = new MLEdit(this.m_oViewModel.BodyLayoutCodePage);
                        sResult = oReteditObject.CalculateCheckDigit(data, startCharacter, stopCharacter, this.ViewModel.MyData.CheckDigitType, this.ViewModel.MyData.CdAutomaticSettings);

                        // チェックデジットが必要なのに計算できなかった場合はエラー
                        if (this.ViewModel.MyData.CheckDigitType != EnumCheckDigitType.None
                            && string.IsNullOrEmpty(sResult))
                        {
                            throw new InvalidOperationException();
                        }

                        break;
                    // Variable data is unknown at design time, so "0" stands in as the digit
                    // whenever a check digit is configured.
                    case EnumDataType.Variable:
                        // チェックデジットは0。
                        if (this.ViewModel.MyData.CheckDigitType != EnumCheckDigitType.None)
                        {
                            sResult = "0";
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new ArgumentException(this.GetString("ErrorTip.CheckDigitCalculationError"), ex);
            }

            return sResult;
        }

        /// <summary>
        /// 入力データのバイト数を取得します。
        /// </summary>
        /// <returns>入力データのバイト数</returns>
        private int GetInputDataByteCount()
        {
            // Fixed data counts its encoded bytes, variable data the length of its design value;
            // empty data and other types give 0.
            Encoding oEncoding;
            try
            {
                if (this.m_oViewModel == null || this.m_oViewModel.Printer == null)
                {
                    oEncoding = Encoding.Default;
                }
                else
                {
                    oEncoding = Encoding.GetEncoding(this.m_oViewModel.Printer.BasicInfo.Codepage);
                }
            }
            catch
            {
                oEncoding = Encoding.Default;
            }

            int nResult;
            // The byte count uses the printer's code page, so multi-byte characters count more
            // than once.
            switch (this.ViewModel.MyData.DataType)
            {
                case EnumDataType.Paste:
                    // 貼付けのときは、貼付けデータのサイズ。
                    string sPasteData = this.ViewModel.MyData.PasteData;
                    if (string.IsNullOrEmpty(sPasteData))
                    {
                        nResult = 0;
                    }
                    else
                    {
                        nResult = oEncoding.GetByteCount(sPasteData);
                    }

                    break;
                case EnumDataType.Variable:
                    // 可変内容のバイト数を取得。
                    this.ViewModel.GetDesignBarcodeValue(out byte[] baVariableData);
                    // A null design value counts as 0.
                    if (baVariableData == null)
                    {
                        nResult = 0;
                    }
                    else
                    {
                        nResult = baVariableData.Length;
                    }

                    break;
                default:
                    nResult = 0;
                    break;
            }

            return nResult;
        }

        /// <summary>
        /// データの最小長以上の０が詰められたデフォルト値を取得します。
        /// </summary>
        /// <param name="dataByteCount">データにセットできる文字数</param>
        /// <returns>
        /// 取得した入力データ
        /// </returns>
        private string GetDefaultValue(int dataByteCount = 0)
        {
            // Builds a value that the symbol type accepts: fixed lengths for fixed-length codes,
            // and for the others the requested count plus any check digit, start or stop
            // character, clamped to the type's limits.
            string sResult = string.Empty;

            switch (this.ViewModel.MyData.BarcodeType)
            {
                // EAN-13 and EAN-8 always get 13 and 8 zeros.
                case EnumSymbolTypes.JanEan13:
                    sResult = new string('0', 13);
                    break;

                case EnumSymbolTypes.JanEan8:
                    sResult = new string('0', 8);
                    break;

                // The length counts the data, the check digit and any start and stop characters
                // set, with a minimum of 3. Start and stop values other than A to D become "A".
                // Example: count 4, a check digit, start "B" and no stop give 6, so the result is
                // "B0000A".
                case EnumSymbolTypes.Codabar:
                case EnumSymbolTypes.ShortCodabar:
                case EnumSymbolTypes.SatocCodabar:
                    {
                        int nLength = dataByteCount;
                        if (this.ViewModel.MyData.CheckDigitType != EnumCheckDigitType.None)
                        {
                            nLength++;
                        }
                        string sStart = this.ViewModel.MyData.StartChar;
                        if (!string.IsNullOrEmpty(sStart))
                        {
                            nLength++;
                        }
                        if (sStart != "A" && sStart != "B" && sStart != "C" && sStart != "D")
                        {
                            sStart = "A";
                        }
                        string sStop = this.ViewModel.MyData.StopChar;
                        if (!string.IsNullOrEmpty(sStop))
                        {
                            nLength++;
                        }
                        if (sStop != "A" && sStop != "B" && sStop != "C" && sStop != "D")
                        {
                            sStop = "A";
                        }

                        nLength = Math.Max(nLength, 3); // codabarに最低でも必要な桁数
                        sResult = sStart + new string('0', nLength - 2) + sStop;
                        break;
                    }

                // Code39 always uses "*" as start and stop. Example: count 0 with no check digit
                // gives the minimum of 3, so the result is "*0*".
                case EnumSymbolTypes.Code39:
                    {
                        int nLength = dataByteCount;
                        if (this.ViewModel.MyData.CheckDigitType != EnumCheckDigitType.None)
                        {
                            nLength++;
                        }
                        string sStart = this.ViewModel.MyData.StartChar;
                        if (!string.IsNullOrEmpty(sStart))
                        {
                            nLength++;
                        }
                        if (sStart != "*")
                        {
                            sStart = "*";
                        }
                        string sStop = this.ViewModel.MyData.StopChar;
                        if (!string.IsNullOrEmpty(sStop))
                        {
                            nLength++;
                        }
                        if (sStop != "*")
                        {
                            sStop = "*";
                        }

                        nLength = Math.Max(nLength, 3); // code39に最低でも必要な桁数
                        sResult = sStart + new string('0', nLength - 2) + sStop;
                        break;
                    }

                // ITF needs an even digit count of at least 2; an odd length is cut down by one.
                // Example: 4 data digits plus a check digit give 5, reduced to 4 zeros.
                case EnumSymbolTypes.Itf:
                    {
                        int nLength = dataByteCount;
                        if (this.ViewModel.MyData.CheckDigitType != EnumCheckDigitType.None)
                        {
                            nLength++;
                        }
                        nLength = Math.Max(nLength, 2); // Itfに最低でも必要な桁数
                        if ((nLength % 2) != 0)
                        {
                            nLength--;
                        }
                        sResult = new string('0', nLength);
                        break;
                    }

                // Code93 is kept between 1 and 99 characters.
                case EnumSymbolTypes.Code93:
                    {
                        int nLength = dataByteCount;
                        if (this.ViewModel.MyData.CheckDigitType != EnumCheckDigitType.None)
                        {
                            nLength++;
                        }
                        nLength = Math.Max(nLength, 1); // code93に最低でも必要な桁数
                        nLength = Math.Min(nLength, 99); // code93の最大桁数
                        sResult = new string('0', nLength);
                        break;
                    }

                // Code set C packs digit pairs, so its length is even and at least 2; other sets
                // need at least 1 character.
                case EnumSymbolTypes.Code128:
                    switch (ViewModel.MyData.CharSet)
                    {
                        case EnumCharSet.CodeA:
                        case EnumCharSet.CodeB:
                        default:
                            {
                                int nLength = dataByteCount;
                                if (this.ViewModel.MyData.CheckDigitType != EnumCheckDigitType.None)
                                {
                                    nLength++;
                                }

                                nLength = Math.Max(nLength, 1); // code128に最低でも必要な桁数
                                sResult = new string('0', nLength);
                                break;
                            }
                        case EnumCharSet.CodeC:
                            {
                                int nLength = dataByteCount;
                                if (this.ViewModel.MyData.CheckDigitType != EnumCheckDigitType.None)
                                {
                                    nLength++;
                                }
                                nLength = Math.Max(nLength, 2); // code128に最低でも必要な桁数
                                if ((nLength % 2) != 0)
                                {
                                    nLength--;
                                }
                                sResult = new string('0', nLength);
                                break;
                            }
                    }
                    break;

                case EnumSymbolTypes.UpcE:
                    sResult = new string('0', 6);
                    break;

                // A UPC add-on is 2 digits only when the count is exactly 2, otherwise 5.
                case EnumSymbolTypes.UpcAddon:
                    if (dataByteCount == 2)
                    {
                        sResult = new string('0', 2);
                    }
                    else
                    {
                        sResult = new string('0', 5);
                    }

                    break;

                case EnumSymbolTypes.StdCartonId_Gs1_128:
                    sResult = new string('0', 17);
                    break;

                case EnumSymbolTypes.UpcA_Printer:
                case EnumSymbolTypes.UpcA:
                    sResult = new string('0', 11);
                    break;

                case EnumSymbolTypes.Gs1_128:
                    {
                        int nLength = dataByteCount;
                        if (this.ViewModel.MyData.CheckDigitType != EnumCheckDigitType.None)
                        {
                            nLength++;
                        }
                        nLength = Math.Max(nLength, 1);
                        sResult = new string('0', nLength);
                        break;
                    }

                case EnumSymbolTypes.Gs1DataBar_Omnidirectional:
                case EnumSymbolTypes.Gs1DataBar_Truncated:
                case EnumSymbolTypes.Gs1DataBar_Stacked:
                case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional:
                case EnumSymbolTypes.Gs1DataBar_Limited:
                    sResult = new string('0', 13);
                    break;

                // Expanded DataBar starts with AI "01" and is 16 to 74 characters long. Example:
                // count 0 gives "01" followed by 14 zeros.
                case EnumSymbolTypes.Gs1DataBar_Expanded:
                case EnumSymbolTypes.Gs1DataBar_ExpandedStacked:
                    {
                        int nLength = dataByteCount;
                        nLength = Math.Max(nLength, 16);
                        nLength = Math.Min(nLength, 74);

                        sResult = "01" + new string('0', nLength - 2);
                        break;
                    }

                // Other types get at least one zero plus a place for the check digit.
                default:
                    {
                        int nLength = dataByteCount;
                        if (this.ViewModel.MyData.CheckDigitType != EnumCheckDigitType.None)
                        {
                            nLength++;
                        }
                        nLength = Math.Max(nLength, 1);
                        sResult = new string('0', nLength);
                        break;
                    }
            }

            return sResult;
        }

        /// <summary>
        /// 印刷位置を更新します
        /// </summary>
        private void UpdatePrintPosition()
        {
            // The dot position, the relative position and, when a selection adorner exists, its
            // position are brought up to date after each draw.
            this.UpdateDotX();
            this.UpdateDotY();
            this.UpdateRelativePosition();

            if (this.m_oSelectedAdorner != null)
            {
                this.UpdateSelectedAdornerPosition();
            }
        }

        /// <summary>
        /// 選択枠の印刷位置を更新する
        /// </summary>
        private void UpdateSelectedAdornerPosition()
        {
            // Xにオフセットが載っていると印刷位置を正しく算出できないので抜く
            System.Windows.Point point = new System.Windows.Point(
                this.GetPixelX(this.DotXOffset), this.GetPixelY(this.DotYOffset));

            // The adorner is moved by the symbol's dot offset in pixels, so it marks where the
            // bars print rather than the bitmap corner.
            this.m_oSelectedAdorner.UpdatePrintPosition(point);
        }
        #endregion

        #region イベントハンドラー
        /// <summary>
        /// シェイプの初期処理時に実行されます。
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void AreaShapeBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Once loaded, the element displays any error already recorded.
            ShowRenderErrorStatus(false);
        }

        /// <summary>
        /// データのプロパティ変更時に図形を再表示します。
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base class handles the change first; every case below except CanMouseOperation
            // ends in a full Show.
            base.Data_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                // Only the resize handles depend on this property, so no redraw is needed.
                case "CanMouseOperation":
                    this.UpdateResizeHandle();

                    break;

                // A new type changes which handles apply, and both dimensions are fitted again
                // before the redraw.
                case "BarcodeType":
                    this.UpdateResizeHandle();

                    // 幅と高さを最適化
                    this.OptimizeSymbolSize(true, true);
                    this.Show();
                    break;

                // A width change fits only the bar width; the redraw can then rewrite the area
                // size, and the guard in Show stops that from recursing.
                case "AreaShapeWidth":
                    // 幅を最適化
                    this.OptimizeSymbolSize(true, false);
                    this.Show();
                    break;

                // A height change fits only the bar height before the redraw.
                case "AreaShapeHeight":
                    this.OptimizeSymbolSize(false, true);
                    this.Show();
                    break;

                default:
                    // Any other property change re-renders with the current values.
                    this.Show();
                    break;
            }
        }
        #endregion
    }
}
