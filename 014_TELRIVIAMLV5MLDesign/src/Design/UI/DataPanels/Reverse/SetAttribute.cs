using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Docking;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Reverse
{
	/// <summary>
	/// 리버스 설정 속성(Attribute) 사용자 컨트롤
	/// </summary>
	public class SetAttribute : CommonAttribute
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
			// The parent panel is stored before UpdatePrintColor runs, since the overridden
			// properties below read through it.
			m_oParentPanel = oParentPanel;
			UpdatePrintColor();
		}

		#endregion 생성자

		#region 속성 처리

		/// <summary>
		/// 출력 모드
		/// </summary>
		public override EnumPrintMode PrintMode
		{
			// The print mode is held on the parent panel's Reverse data, so this control keeps no
			// copy of its own.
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
				// Registers the undo snapshot taken in OnUpdatingData. The DataContextChanged flag
				// comes from the base class and decides whether this runs.
				m_oParentPanel.UpdatedData();
			}
		}

		#endregion 메서드 처리
	}
}
