/*
 * Draws an object's name as small blue text beside its shape on the design surface, placed and
 * trimmed according to the display settings. The constructor chooses a font from the app culture
 * and subscribes to change events on the shape's data and on the display settings. Those events
 * call InvalidateVisual, which makes WPF call OnRender again. OnRender draws nothing when names
 * are hidden, when the adorned element is not an AreaShapeBase, or for variable text whose display
 * text is empty.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Controls{
	/// <summary>
	/// オブジェクトの名前を表示する
	/// </summary>
	public class ObjectNameAdorner : Adorner{
		private AreaShapeBase m_oShape = null;
		private DisplaySettings m_oDisplaySettings = null;
		private string m_sFontName = null;

		public ObjectNameAdorner(UIElement oAdornedElement, DisplaySettings oDisplaySettings) : base(oAdornedElement){
			m_sFontName = GetDefaultFontName();

			// Only an AreaShapeBase gets a data subscription; for any other element m_oShape stays
			// null and OnRender returns early.
			if (oAdornedElement is AreaShapeBase) {
				m_oShape = oAdornedElement as AreaShapeBase;
				m_oShape.ObjectData.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(oObj_PropertyChanged);
			}

			m_oDisplaySettings = oDisplaySettings;
			oDisplaySettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(oDisplaySettings_PropertyChanged);
		}

		/// <summary>
		/// 環境設定のエディタフォントを指す文字列を返す
		/// </summary>
		/// <returns>エディタフォント</returns>
		private string GetDefaultFontName() {
			string sWindowsFontFamilyName = WindowsFontTypeFaces.GetInstance().SystemTypeface.FontFamilyName;
			string sLocalName = null;
			// The ja-JP culture is used when Manager.App has not been set.
			if (Manager.App == null) {
				sLocalName = "ja-JP";
			}
			else {
				sLocalName = Manager.App.CultureName;
			}
			return LibUI.GetWindowsFontName(sLocalName, sWindowsFontFamilyName);
		}

		/// <summary>
		/// 表示設定が変わった時のイベント
		/// </summary>
		/// <param name="sender">イベントの送信者</param>
		/// <param name="e">イベントの引数</param>
		private void oDisplaySettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			string sPropertyName = e.PropertyName;
			switch (sPropertyName) {
				// Only these two setting names cause a redraw; other display changes are ignored.
				case "ItemSettings":
				case "ZoomRatio":
					InvalidateVisual();
					break;
			}
		}

		/// <summary>
		/// オブジェクトのプロパティが変わった時のイベント
		/// </summary>
		/// <param name="sender">イベントの送信者</param>
		/// <param name="e">イベントの引数</param>
		private void oObj_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			InvalidateVisual();
		}

		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);

			// 表示設定がオフなら表示しない
			if (m_oDisplaySettings.ItemSettings.ObjectNameVisibility == false) {
				return;
			}
			if (m_oShape == null) {
				return;
			}

			if(m_oShape.ObjectData.ObjectType == EnumObjectType.Text){
				Text oText = m_oShape.ObjectData as Text;
				if(oText != null){
					// 変数文字列で表示が空ならば表示しない
					if(oText.DataType == EnumDataType.Variable && oText.DisplayText.Length == 0) {
						return;
					}
				}
			}

			string sDisplayName = m_oShape.ObjectData.Name;
			if (m_oDisplaySettings.ItemSettings.DisplayRangeType == EnumDisplayRangeType.NumberOfText) {
				// Example: with DisplayNumberOfText set to 5, the name Product01 becomes Produ.
				// Min keeps Substring within range when the name is shorter than the limit.
				int nLength = System.Math.Min(m_oDisplaySettings.ItemSettings.DisplayNumberOfText, m_oShape.ObjectData.Name.Length);
				sDisplayName = m_oShape.ObjectData.Name.Substring(0, nLength);
			}

			Typeface oFace = new Typeface(m_sFontName);
			// フォントサイズはポイント指定の為、DPI基準でpx指定に変更
			const double base_dpi = 72.0;
			// An 8-point size is converted to pixels, so at 96 DPI it becomes 8 × 96 / 72 ≈ 10.67.
			double fWorkFontSize = 8 * LibImage.DpiY / base_dpi;
			// DrawingContextはピクセル単位なので、LibImageにてDPI計算した値を設定する。
			FormattedText oName = new FormattedText(sDisplayName,
				System.Threading.Thread.CurrentThread.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
				oFace, fWorkFontSize, Brushes.Blue);

			// 表示位置
			Point oPoint = new Point();
			// 6だと表示と線がくっつくて分かり辛いので+1しとく
			double fSpacing = 6 / m_oDisplaySettings.ZoomScale;
			switch (m_oDisplaySettings.ItemSettings.DisplayPositionType) {
				case EnumDisplayPositionType.Top:
					oPoint.X = 0;
					// Negative offsets place the label above or to the left of the shape, because
					// the adorner's origin is the shape's top-left corner.
					oPoint.Y = -(oName.Height + fSpacing + 1);
					break;
				case EnumDisplayPositionType.Bottom:
					oPoint.X = 0;
					oPoint.Y = m_oShape.PixelHeight + fSpacing + 1;
					break;
				case EnumDisplayPositionType.Left:
					if(m_oDisplaySettings.ItemSettings.DisplayRangeType == EnumDisplayRangeType.WidthOfObject) {
						// When the label is clipped to the object's width, it is shifted left by
						// no more than that width, which matches the clip below.
						oPoint.X = -(System.Math.Min(m_oShape.PixelWidth, oName.Width) + fSpacing + 1);
					}
					else {
						oPoint.X = -(oName.Width + fSpacing + 1);
					}
					oPoint.Y = 0;
					break;
				case EnumDisplayPositionType.Right:
					oPoint.X = m_oShape.PixelWidth + fSpacing + 1;
					oPoint.Y = 0;
					break;
			}

			if (m_oDisplaySettings.ItemSettings.DisplayRangeType == EnumDisplayRangeType.WidthOfObject) {
				// The clip has the shape's width and height and sits at the label's position, so
				// it cuts off text wider than the shape. The Pop below runs under the same
				// condition so that each push is matched.
				drawingContext.PushClip(new RectangleGeometry(new Rect(oPoint.X, oPoint.Y, m_oShape.PixelWidth, m_oShape.PixelHeight)));
			}
			// The transparent fill gives the label a hit-testable area the size of the text.
			drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(oPoint.X, oPoint.Y, oName.Width, oName.Height));
			drawingContext.DrawText(oName, oPoint);

			if (m_oDisplaySettings.ItemSettings.DisplayRangeType == EnumDisplayRangeType.WidthOfObject) {
				drawingContext.Pop();
			}
		}

		protected override Size MeasureOverride(Size constraint){
			return base.MeasureOverride(constraint);
		}
	}
}
