/*
 * Builds the panel that edits one Command at a time, with a basic section and an attribute section
 * and no detail section. Show moves the PropertyChanged subscription to the new Command and hands
 * it to both sections, which then receive each of its property changes. Edits are bracketed by
 * UpdatingData, which asks the design manager for undo information on the selected object, and by
 * UpdatedData, which registers that information and clears it.
 */
using System;
using System.Windows;
using System.ComponentModel;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.VisualElements;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Command {
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// 対象データ：Command
	/// </summary>
	public class Panel : PanelBase {
		#region 変数定義

		/// <summary>パネルに表示されているデータを保持する変数</summary>
		private Common.Design.Data.Command m_oData;
		/// <summary>進行中のデータ変更アクションを保持する変数</summary>
		private DesignUndoBufferInfo m_oUndoBufferReady;
		#endregion

		/// <summary>
		/// パネルのコンストラクタ
		/// </summary>
		public Panel() {
			this.IsHelpEnabled = true;
			this.HelpId = "MLDesign_DataPanels_Design_Command";
			this.BasicContent = new SetBasic(this);
			this.BasicVisibility = Visibility.Visible;
			this.BasicExpanded = true;
			this.DetailContent = null;
			this.DetailVisibility = Visibility.Collapsed;
			this.DetailExpanded = false;
			this.AttributeContent = new SetAttribute(this);
			this.AttributeVisibility = Visibility.Visible;
			this.AttributeExpanded = true;
		}
		
		/// <summary>表示されているデータを取得する</summary>
		public Common.Design.Data.Command Data {
			get { return m_oData; }
		}

		/// <summary>
		/// 基本情報表示のためのコントロールを取得する
		/// </summary>
		public SetBasic Basic {
			get { return this.BasicContent as SetBasic; }
		}

		public SetAttribute Attribute {
			get { return this.AttributeContent as SetAttribute; }
		}

		/// <summary>
		/// ひとつ前のUndo/Redoに使用されたリストを取得する。
		/// (データ更新終了(UpdatedData())実行後は、空を返却する）
		/// </summary>
		public DesignUndoBufferInfo DesignUndoBufferInfo {
			// This is non-null only between a loaded UpdatingData and the UpdatedData that follows
			// it.
			get { return m_oUndoBufferReady; }
		}

		/// <summary>
		/// データを表示する
		/// </summary>
		/// <param name="oData">表示するデータ</param>
		/// <param name="bSetFocus">フォーカスを設定するかどうか</param>
		public void Show(Common.Design.Data.Command oData, bool bSetFocus) {
			// Unsubscribing from the previous Command stops its later changes from reaching the
			// sections after another Command is shown.
			if (m_oData != null) {
				m_oData.PropertyChanged -= new PropertyChangedEventHandler(this.MyData_PropertyChanged);
			}
			m_oData = oData;
			if (m_oData != null) {
				m_oData.PropertyChanged += new PropertyChangedEventHandler(this.MyData_PropertyChanged);
			}

			// 表示対象インスタンスをセットする
			this.Title = m_oData.NameString;
			this.Basic.MyData = m_oData;
			this.Attribute.MyData = m_oData;

			// Focusを設定する
			if (bSetFocus) {
				this.Basic.SetFocus();
			}
		}

		/// <summary>
		/// 操作説明を表示する
		/// </summary>
		public override void ShowDescription() {
			// The texts come from Basic's string lookup under the Default description keys, and
			// the two-argument ShowDescription then displays them.
			string sTitle = this.Basic.GetString("Default.DescriptionTitle");
			string sContemt = this.Basic.GetString("Default.DescriptionContent");
			this.ShowDescription(sTitle, sContemt);
		}

		/// <summary>
		/// 表示対象のデータが変更される前の処理を実行する
		/// </summary>
		/// <returns>進行中のデータ変更アクション情報</returns>
		public DesignUndoBufferInfo UpdatingData() {
			if (this.IsLoaded) {
				// When the panel is not loaded the field is left unchanged, so the previously
				// stored value is returned.
				m_oUndoBufferReady = Manager.Design.RegistSelectedObjectUndoReady();
			}
			return m_oUndoBufferReady;
		}

		/// <summary>
		/// 表示対象のデータが変更された後の処理を実行する
		/// </summary>
		public void UpdatedData() {
			if (this.IsLoaded) {
				// Regist is called on the buffer stored by UpdatingData, so a loaded UpdatedData
				// must follow a loaded UpdatingData, and clearing the field afterwards ends that
				// pair.
				m_oUndoBufferReady.Regist();    // 登録
				m_oUndoBufferReady = null;      // 解放
			}
		}

		/// <summary>
		/// 共通設定項目が変更されたときの処理を行う
		/// </summary>
		/// <param name="sPropertyName">更新された共通設定項目</param>
		protected override void OnDesignSettingsChanged(string sPropertyName) {
			// Only the attribute section receives design settings changes.
			this.Attribute.OnDesignSettingsChanged(sPropertyName);
		}

		#region データとコントロールの連携処理
		/// <summary>
		/// データの値が変更されたときの処理を実行する
		/// </summary>
		/// <param name="sender">ソース</param>
		/// <param name="e">イベントデータ</param>
		private void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			this.Basic.OnDataPropertyChanged(e.PropertyName);
			this.Attribute.OnDataPropertyChanged(e.PropertyName);
		}
		#endregion

	}
}
