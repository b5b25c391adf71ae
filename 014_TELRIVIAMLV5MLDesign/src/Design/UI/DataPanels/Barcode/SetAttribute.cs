/*
 * Provides the attribute settings control for a barcode data panel, and it keeps no copy of the
 * panel's data. The print mode, the mouse-operation flag and the print condition settings are read
 * and written straight through the parent panel's Data. Description requests and data-change hooks
 * from the base class are passed on to the parent panel. As a result, the parent's UpdatingData
 * and UpdatedData bracket each change made in this control.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Barcode {
	/// <summary>
	/// 属性情報を表示する属性設定画面
	/// </summary>
	public class SetAttribute : CommonAttribute {
		#region 変数定義
		/// <summary>表示しているコントロールが埋め込まれている親パネル</summary>
		private Panel m_oParentPanel = null;
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="oParentPanel">表示しているコントロールが埋め込まれている親パネル</param>
		public SetAttribute(Panel oParentPanel) : base(oParentPanel.Data, null) {
			m_oParentPanel = oParentPanel;

			this.UpdatePrintColor();

		}

		#region 公開プロパティ
		/// <summary>
		/// Data is read from the parent on every access, so the value follows whatever data the
		/// parent currently shows rather than the object given to the base constructor.
		/// </summary>
		public override EnumPrintMode PrintMode {
			get { return m_oParentPanel.Data.PrintMode; }
			set { m_oParentPanel.Data.PrintMode = value; }
		}
		public override bool CanMouseOperation {
			get { return m_oParentPanel.Data.CanMouseOperation; }
			set { m_oParentPanel.Data.CanMouseOperation = value; }
		}
		public override PrintConditionSettings PrintConditionSettings {
			get { return m_oParentPanel.Data.PrintConditionSettings; }
			set { m_oParentPanel.Data.PrintConditionSettings = value; }
		}
		#endregion

		#region 公開メソッド

		/// <summary>
		/// 操作説明を表示する
		/// </summary>
		/// <param name="sTitle">操作説明のタイトル</param>
		/// <param name="sDescription">操作説明内容</param>
		protected override void OnShowDescription(string sTitle, string sDescription) {
			m_oParentPanel.ShowDescription(sTitle, sDescription);
		}

		/// <summary>
		/// 操作説明を消去する
		/// </summary>
		protected override void OnClearDescription() {
			m_oParentPanel.ShowDescription();
		}

		/// <summary>
		/// 表示対象のデータが変更される前の処理を実行する
		/// </summary>
		/// <returns>進行中のデータ変更アクション情報</returns>
		protected override DesignUndoBufferInfo OnUpdatingData() {
			DesignUndoBufferInfo oUndoBuffer = null;
			// While the control is not loaded, no undo information is prepared and null is
			// returned.
			if (this.IsLoaded) {
				oUndoBuffer = m_oParentPanel.UpdatingData();
			}
			return oUndoBuffer;
		}

		/// <summary>
		/// 表示対象のデータが変更された後の処理を実行する
		/// </summary>
		protected override void OnUpdatedData() {
			if (this.IsLoaded && this.DataContextChanged) {
				m_oParentPanel.UpdatedData();
			}
		}

		#endregion
	}
}
