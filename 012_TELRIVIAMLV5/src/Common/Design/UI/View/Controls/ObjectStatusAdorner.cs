/*
 * Draws a 16×16 status icon at the top-left corner of a shape. The icon depends on the attribute
 * type given at construction: error, not printed or global. Both the attribute type and the
 * editing flag are fixed when the adorner is created. Nothing is drawn for elements that are not
 * an AreaShapeBase, or for variable text while editing.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Controls{
	/// <summary>
	/// オブジェクトの状態を表示する
	/// </summary>
	public class ObjectStatusAdorner : Adorner{
		private AreaShapeBase m_oShape = null;
		private EnumAttributeType m_eAttributeType = EnumAttributeType.Global;
		private bool m_bIsEditing = false;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="oAdornedElement">装飾する図形</param>
		/// <param name="eAttributeType">属性タイプ</param>
		/// <param name="oDisplaySettings">表示設定</param>
		/// <param name="bIsEditing">編集中かどうか</param>
		public ObjectStatusAdorner(UIElement oAdornedElement, EnumAttributeType eAttributeType, DisplaySettings oDisplaySettings, bool bIsEditing) : base(oAdornedElement){
			m_eAttributeType = eAttributeType;
			m_bIsEditing = bIsEditing;
			if (oAdornedElement is AreaShapeBase) {
				m_oShape = oAdornedElement as AreaShapeBase;
			}
			// Requests a render pass so the icon is drawn once the adorner is laid out.
			InvalidateVisual();
		}

		/// <summary>
		/// 属性タイプ
		/// </summary>
		public EnumAttributeType AttributeType{
			get { return m_eAttributeType; }
		}

		/// <summary>
		/// 表示設定が変わった時のイベント
		/// </summary>
		/// <param name="sender">イベントの送信者</param>
		/// <param name="e">イベントの引数</param>
		private void oDisplaySettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			string sPropertyName = e.PropertyName;
			switch (sPropertyName) {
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

			if (m_oShape == null) {
				return;
			}

			if (m_oShape.ObjectData.ObjectType == EnumObjectType.Text) {
				Text oText = m_oShape.ObjectData as Text;
				if (oText != null) {
					// 変数文字列で編集中ならば表示しない
					if (oText.DataType == EnumDataType.Variable && m_bIsEditing) {
						return;
					}
				}
			}

			// The error icon is the default, so any attribute type not matched below still shows
			// it.
			string sPath = "Design/Error_64.png";
			switch(m_eAttributeType) {
				case EnumAttributeType.Error:
					sPath = "Design/Error_64.png";
					break;
				case EnumAttributeType.NotPrint:
					sPath = "Design/NotPrint_64.png";
					break;
				case EnumAttributeType.Global:
					sPath = "Design/Global_64.png";
					break;
			}

			// アイコン画像の表示サイズ
			// 棚札レイアウト対応で原点位置が左上
			BitmapImage oImage = LibResource.GetBitmapImage(sPath);
			// Freezing makes the bitmap read-only, which lets it be shared across threads and
			// spares WPF from tracking changes to it while drawing.
			if (oImage.CanFreeze) {
				oImage.Freeze();
			}
			Point oPoint = new Point(0, 0);
			// The icon size is fixed at 16×16 and does not follow the zoom ratio.
			drawingContext.DrawImage(oImage, new Rect(oPoint.X, oPoint.Y, 16, 16));
		}

		protected override Size MeasureOverride(Size constraint){
			return base.MeasureOverride(constraint);
		}
	}
}
