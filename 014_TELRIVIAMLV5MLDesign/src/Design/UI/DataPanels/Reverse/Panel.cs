using System;
using System.ComponentModel;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Reverse
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// 리버스 설정 페널
	/// </summary>
	public class Panel : PanelBase
	{
		#region 멤버 변수

		/// <summary>
		/// 설정값
		/// </summary>
		private TELRIVIA.MLV5.Common.Design.Data.Reverse m_oData;

		/// <summary>
		/// 설정값 변경 처리 Undo 버퍼
		/// </summary>
		private Design.Manager.DesignUndoBufferInfo m_oUndoBufferReady;

		#endregion 멤버 변수

		#region 생성자

		/// <summary>
		/// 생성자
		/// </summary>
		public Panel()
		{
			// F1 Help 설정
			IsHelpEnabled = true;
			// This key is the F1 help topic id for the panel and has to match the help content.
			HelpId = "MLDesign_DataPanels_Design_Reverse";

			// 기본 설정
			BasicContent = new SetBasic( this );
			// The Basic and Attribute sections are built here because the Basic and Attribute
			// properties cast back to these types and would return null otherwise.
			BasicVisibility = Visibility.Visible;
			BasicExpanded = true;

			// 상세 설정
			DetailContent = null;
			DetailVisibility = Visibility.Collapsed;
			DetailExpanded = false;

			// 속성 설정
			AttributeContent = new SetAttribute( this );
			AttributeVisibility = Visibility.Visible;
			AttributeExpanded = true;
		}

		#endregion 생성자

		#region 속성 처리

		/// <summary>
		/// 리버스
		/// </summary>
		public TELRIVIA.MLV5.Common.Design.Data.Reverse Data
		{
			get { return m_oData; }
		}

		/// <summary>
		/// 기본 설정
		/// </summary>
		public SetBasic Basic
		{
			get { return BasicContent as SetBasic; }
		}

		/// <summary>
		/// 속성 설정
		/// </summary>
		public SetAttribute Attribute
		{
			get { return AttributeContent as SetAttribute; }
		}

		#endregion 속성 처리

		#region 메서드 처리

		#region Data

		/// <summary>
		/// 리버스
		/// </summary>
		/// <param name="oData">원본 개체</param>
		public void Show( TELRIVIA.MLV5.Common.Design.Data.Reverse oData, Boolean bSetFocus )
		{
			// The handler is removed from the previous data so that an old object cannot drive
			// this panel's controls.
			if( m_oData != null )
			{
				// Data가 변경될 때 호출되는 메서드 등록 해제
				m_oData.PropertyChanged -= MyData_PropertyChanged;
			}

			// MyData 설정
			m_oData = oData;

			if( m_oData != null )
			{
				// Data가 변경될 때 호출되는 메서드 등록
				m_oData.PropertyChanged += MyData_PropertyChanged;
			}

			// 제목 설정
			Title = ( m_oData != null ) ? m_oData.NameString : string.Empty;

			// 기본 설정 화면에 리버스 설정 객체 할당
			Basic.MyData = m_oData;

			// 속성 설정 화면에 리버스 설정 객체 할당
			Attribute.MyData = m_oData;

			// 포커스 지정
			if( bSetFocus )
			{
				Basic.SetFocus();
			}
		}

		#endregion Data

		#region 화면 표시 및 갱신

		/// <summary>
		/// 설명 표시
		/// </summary>
		public override void ShowDescription()
		{
			string sTitle = Basic.GetString( "Default.DescriptionTitle" );
			string sDescription = Basic.GetString( "Default.DescriptionContent" );
			base.ShowDescription( sTitle, sDescription );
		}

		#endregion 화면 표시 및 갱신

		#region 설정값 변경 처리

		/// <summary>
		/// 데이터 갱신 중 처리(설정값 변경 전)
		/// </summary>
		public Design.Manager.DesignUndoBufferInfo UpdatingData()
		{
			// 사용자 컨트럴이 OnApplyTemplate되었으면
			if( IsLoaded )
			{
				// 선택된 객체 갱신 전 Undo 버퍼 생성
				m_oUndoBufferReady = Manager.Design.RegistSelectedObjectUndoReady();
			}

			// Returns the last prepared buffer even when not loaded, so it may be stale or null.
			return m_oUndoBufferReady;
		}

		/// <summary>
		/// 데이터 갱신 후 처리(설정값 변경 후)
		/// </summary>
		public void UpdatedData()
		{
			// 사용자 컨트럴이 OnApplyTemplate되었으면
			if( IsLoaded )
			{
				// 선택된 객체 갱신 후 Undo 버퍼 등록
				m_oUndoBufferReady.Regist();
				// The buffer is cleared so that one snapshot is registered only once. An Updated
				// call without a matching Updating would hit a null buffer.
				m_oUndoBufferReady = null;
			}
		}

		#endregion 설정값 변경 처리

		/// <summary>
		/// 설계 설정이 변경되었을 때 호출되는 메서드
		/// </summary>
		/// <param name="sPropertyName">속성 이름</param>
		protected override void OnDesignSettingsChanged( string sPropertyName )
		{
			Basic.OnDesignSettingsChanged( sPropertyName );
			Attribute.OnDesignSettingsChanged( sPropertyName );
		}

		#endregion 메서드 처리

		#region 이벤트 처리

		/// <summary>
		/// 리버스의 속성 값이 변경되었을 때 호출되는 메서드
		/// </summary>
		/// <param name="sender">이벤트를 보낸 객체</param>
		/// <param name="e">이벤트 데이터</param>
		private void MyData_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			// Basic is notified first, so the grouping rename has happened before Attribute
			// reacts.
			Basic.OnDataPropertyChanged( e.PropertyName );
			Attribute.OnDataPropertyChanged( e.PropertyName );
		}

		#endregion 이벤트 처리
	}
}
