/*
 * Code-behind for the docking object bar window. It hosts one control in the scvObject content
 * area, keeps the cmbType selector collapsed at index 0, and passes ChangeSelect calls on to a
 * hosted common-library ObjectBar.
 */
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLSort.Windows.UI {
	/// <summary>
	/// １ͼμ 
	/// </summary>
	public partial class ObjectBar : TELRIVIA.MLV5.Controls.DockWindowView {
		public ObjectBar() {
			InitializeComponent();

			cmbType.SelectedIndex = 0;
			cmbType.Visibility = Visibility.Collapsed;
			ShowObjectBar = null;

		}

		#region س
		public enum EnumShowObjectBar {
			None = -1,
			Input = 0,
		}
		#endregion


		public void ChangeSelectObjectBar() {
			if(scvObject.Content != null && scvObject.Content is TELRIVIA.MLV5.Common.InputSetting.UI.ObjectBars.ObjectBar) {
				(scvObject.Content as Common.InputSetting.UI.ObjectBars.ObjectBar).ChangeSelect();
			}
		}

		/// <summary>
		/// The getter yields null when the content is not a Control. The setter resets cmbType to
		/// index 0 on every assignment.
		/// </summary>
		public Control ShowObjectBar {
			get {
				if(scvObject != null) {
					return scvObject.Content as Control;
				}
				return null;
			}
			set {
				if(cmbType != null) {
					scvObject.Content = value;
					cmbType.SelectedIndex = 0;
				}
			}
		}
	}
}
