using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Docking;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;
using Data = TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.RedArea
{
	/// <summary>
	/// 붉은 영역 설정 속성(Attribute) 사용자 컨트롤
	/// </summary>
	public class SetAttribute : TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.CommonAttribute
	{
		#region 멤버 변수

		/// <summary>
		/// 상위 페널
		/// </summary>
		private Panel m_oParentPanel;

		#endregion 멤버 변수

		#region 생성자

		/// <summary>
		/// 생성자
		/// </summary>
		public SetAttribute( Panel oParentPanel ) : base( oParentPanel.Data, null )
		{
			// The parent panel is stored before the helpers run, because the overridden properties
			// read the panel's Data.
			m_oParentPanel = oParentPanel;
			// Hides the X position setting for this object type. It is called before
			// UpdatePrintColor.
			HidePosX();
			UpdatePrintColor();
		}

		#endregion 생성자

		#region 속성 처리

		/// <summary>
		/// 출력 모드
		/// </summary>
		public override EnumPrintMode PrintMode
		{
			get { return m_oParentPanel.Data.PrintMode; }
			set { m_oParentPanel.Data.PrintMode = value; }
		}

		/// <summary>
		/// 마우스 Drag 지원 여부
		/// </summary>
		public override bool CanMouseOperation
		{
			get { return m_oParentPanel.Data.CanMouseOperation; }
			set { m_oParentPanel.Data.CanMouseOperation = value; }
		}

		/// <summary>
		/// 출력 조건 설정 값
		/// </summary>
		public override PrintConditionSettings PrintConditionSettings
		{
			get { return m_oParentPanel.Data.PrintConditionSettings; }
			set { m_oParentPanel.Data.PrintConditionSettings = value; }
		}

		#endregion 속성 처리

		#region 메서드 처리

		#region 화면 표시 및 갱신

		/// <summary>
		/// 각도 처리
		/// </summary>
		/// <param name="eVisibility">보임 유형</param>
		protected override void ShowUpdateRotation( Visibility eVisibility )
		{
			// Whatever visibility is passed in is ignored, so the rotation settings are always
			// collapsed for this object.
			eVisibility = Visibility.Collapsed; // 각도 기능 제거
			base.ShowUpdateRotation( eVisibility );
		}

		#endregion 화면 표시 및 갱신

		/// <summary>
		/// 설명 표시
		/// </summary>
		/// <param name="sTitle">제목</param>
		/// <param name="sDescription">설명</param>
		protected override void OnShowDescription( string sTitle, string sDescription )
		{
			m_oParentPanel.ShowDescription( sTitle, sDescription );
		}

		/// <summary>
		/// 설명 지우기
		/// </summary>
		protected override void OnClearDescription()
		{
			m_oParentPanel.ShowDescription();
		}

		/// <summary>
		/// 데이터 갱신 중 처리(설정값 변경 전)
		/// </summary>
		protected override Manager.DesignUndoBufferInfo OnUpdatingData()
		{
			// Stays null when the control is not loaded, so no undo snapshot is taken while the
			// panel is being built.
			Manager.DesignUndoBufferInfo oUndoBuffer = null;

			// 사용자 컨트럴이 OnApplyTemplate되었으면
			if( IsLoaded )
			{
				oUndoBuffer = m_oParentPanel.UpdatingData();
			}

			return oUndoBuffer;
		}

		/// <summary>
		/// 데이터 갱신 후 처리(설정값 변경 후)
		/// </summary>
		protected override void OnUpdatedData()
		{
			// 사용자 컨트럴이 OnApplyTemplate되었고, DataContext가 바뀌어지지 않았으면
			if( IsLoaded && DataContextChanged )
			{
				// Registers the undo snapshot taken in OnUpdatingData. The base class
				// DataContextChanged flag decides whether this runs, keeping loading of new data
				// out of the undo history.
				m_oParentPanel.UpdatedData();
			}
		}

		#endregion 메서드 처리
	}
}
