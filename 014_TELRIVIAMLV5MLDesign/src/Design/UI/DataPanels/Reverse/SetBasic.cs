using System;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Reverse
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// 리버스 설정 기본(Basic) 사용자 컨트롤
	/// </summary>
	public partial class SetBasic : PanelContentBase
	{
		#region 멤버 변수

		/// <summary>
		/// 상위 페널
		/// </summary>
		private Panel m_oParentPanel;

		/// <summary>
		/// 데이터가 변경되었는지 여부
		/// </summary>
		private bool m_bDataContextChanged;

		#endregion 멤버 변수

		#region 생성자

		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="oParentPanel">상위 페널</param>
		public SetBasic( Panel oParentPanel ) : base( oParentPanel )
		{
			InitializeComponent();

			m_oParentPanel = oParentPanel;
			// The spin edits get OnValidate here rather than in XAML because the handler also
			// takes the current Min and Max of the control.
			spnHeight.OnValidate += spnHeight_OnValidate;
			spnWidth.OnValidate += spnWidth_OnValidate;
		}

		#endregion 생성자

		#region 속성 처리

		/// <summary>
		/// MyData
		/// </summary>
		public TELRIVIA.MLV5.Common.Design.Data.Reverse MyData
		{
			// Returns null when the DataContext is not a Reverse, and every handler below checks
			// for that before it runs.
			get { return base.DataContext as TELRIVIA.MLV5.Common.Design.Data.Reverse; }
			set
			{
				base.DataContext = value;
				// Setting the DataContext first matters, because ShowInitial reads MyData and
				// clamps its size.
				ShowInitial();
			}
		}

		#endregion 속성 처리

		/// <summary>
		/// 컨트롤에 포커스를 설정
		/// </summary>
		public override void SetFocus()
		{
			txtObjectName.Focus();
		}

		/// <summary>
		/// 설계 설정이 변경되었을 때 호출되는 메서드
		/// </summary>
		/// <param name="sPropertyName">속성 이름</param>
		public override void OnDesignSettingsChanged( string sPropertyName )
		{
			// A null name means all design settings changed, so both the printer limits and the
			// unit are refreshed.
			if( sPropertyName == null )
			{
				ShowUpdatePrinter();
				ShowUpdateUnit();
			}
			else if( sPropertyName == "PrinterModel" || sPropertyName == "PrinterDpm" )
			{
				ShowUpdatePrinter();
			}
			else if( sPropertyName == "CoordinateUnit" )
			{
				ShowUpdateUnit();
			}
		}

		/// <summary>
		/// 데이터 속성이 변경되었을 때 호출되는 메서드
		/// </summary>
		/// <param name="sPropertyName">속성 이름</param>
		public override void OnDataPropertyChanged( string sPropertyName )
		{
			if( sPropertyName == "Name" ) // 개체명
			{
				// BeforeObjectName still holds the old name at this point, which lets grouping
				// entries be renamed from old to new before it is overwritten.
				Manager.Design.UpdateGroupingObjectName( BeforeObjectName, MyData.Name );
				
				BeforeObjectName = MyData.Name; // 변경 전 설정값 다시 바꾸기
			}
		}

		#region 화면 표시 및 갱신

		/// <summary>
		/// 초기화
		/// </summary>
		private void ShowInitial()
		{
			try
			{
				// 초기화가 안되었으면 화면 표시하지 않음
				if( IsInitialized == false )
				{
					return;
				}

				// 화면 초기화
				m_oParentPanel.ShowDescription();
				// The current name is saved so that a later "Name" change can rename grouping
				// references from this value.
				BeforeObjectName = MyData.Name; // 변경 전 설정값

				// ShowUpdateDesignSettings already calls ShowUpdateUnit, so the unit refresh runs
				// twice during initialisation.
				ShowUpdateDesignSettings();
				ShowUpdateUnit();
			}
			catch( Exception oException )
			{
				HandleException( oException, false );
			}
			finally
			{
				// This runs in finally, so even a failed initialisation re-enables undo
				// registration in SetBasicUpdated after a DataContext switch.
				m_bDataContextChanged = true;
			}
		}

		/// <summary>
		/// 설계 설정 화면 갱신
		/// </summary>
		private void ShowUpdateDesignSettings()
		{
			ShowUpdatePrinter();
			ShowUpdateUnit();
		}

		/// <summary>
		/// 프린터 정보 화면 갱신
		/// </summary>
		private void ShowUpdatePrinter()
		{
			try
			{
				// 초기화가 안되었으면 화면 표시하지 않음
				if( IsInitialized == false )
				{
					return;
				}

				PrinterInfo oPrinterInfo = Manager.Design.PrinterInfo;
				// With no printer selected, the spin ranges and the stored sizes stay as they are.
				if( oPrinterInfo == null ) return;

				var eUnit = Manager.Design.CoordinateUnit;

				// Height
				spnHeight.SetDotRange( eUnit, oPrinterInfo.Device.Dpm, oPrinterInfo.ReverseCommand.VerticalMin, oPrinterInfo.ReverseCommand.VerticalMax );

				// Clamps the stored height to the printer's vertical limits. For example, with
				// VerticalMin 8 and VerticalMax 800, a height of 900 becomes 800. The assignment
				// writes to the data directly and does not pass through Updating or Updated.
				if( MyData.Height < oPrinterInfo.ReverseCommand.VerticalMin ) MyData.Height = oPrinterInfo.ReverseCommand.VerticalMin;
				else if( MyData.Height > oPrinterInfo.ReverseCommand.VerticalMax ) MyData.Height = oPrinterInfo.ReverseCommand.VerticalMax;
				
				// Width
				spnWidth.SetDotRange( eUnit, oPrinterInfo.Device.Dpm, oPrinterInfo.ReverseCommand.HorizontalMin, oPrinterInfo.ReverseCommand.HorizontalMax );

				if( MyData.Width < oPrinterInfo.ReverseCommand.HorizontalMin ) MyData.Width = oPrinterInfo.ReverseCommand.HorizontalMin;
				else if( MyData.Width > oPrinterInfo.ReverseCommand.HorizontalMax ) MyData.Width = oPrinterInfo.ReverseCommand.HorizontalMax;
			}
			catch( Exception oException )
			{
				// Only steals focus for the error when the user is working inside this control.
				HandleException( oException, IsKeyboardFocusWithin );
			}
		}

		/// <summary>
		/// 단위 화면 갱신
		/// </summary>
		private void ShowUpdateUnit()
		{
			try
			{
				// 초기화가 안되었으면 화면 표시하지 않음
				if( IsInitialized == false )
				{
					return;
				}

				// 그룹 : 크기 (Header)
				grpSize.Header = GetString( "GrpSizeUnit.Header", Manager.Design.CoordinateUnitString );

				// 단위 변경
				var eUnit = Manager.Design.CoordinateUnit;
				spnHeight.CoordinateUnit = eUnit;
				spnWidth.CoordinateUnit = eUnit;
			}
			catch( Exception oException )
			{
				HandleException( oException, false );
			}
		}

		#endregion 화면 표시 및 갱신

		#region 설정값 변경 처리

		/// <summary>
		/// 컨트롤 데이터 갱신 중 처리(설정값 변경 전)
		/// </summary>
		private void SetBasicUpdating()
		{
			// 사용자 컨트럴이 OnApplyTemplate되었으면
			if( IsLoaded )
			{
				// The undo snapshot must be taken before the bound value changes, or the undo step
				// would record the new value.
				m_oParentPanel.UpdatingData();
			}
		}

		/// <summary>
		/// 컨트롤 데이터 갱신 후 처리(설정값 변경 후)
		/// </summary>
		private void SetBasicUpdated()
		{
			// 사용자 컨트럴이 OnApplyTemplate되었고, DataContext가 바뀌어지지 않았으면
			if( IsLoaded && m_bDataContextChanged )
			{
				m_oParentPanel.UpdatedData();
			}
		}

		#endregion 설정값 변경 처리

		#region 이벤트 처리

		#region DataContextChanged

		/// <summary>
		/// DataContext가 바뀌어지면
		/// </summary>
		private void UserControlDataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
		{
			// This stops undo registration until ShowInitial sets the flag back to true for the
			// new data.
			m_bDataContextChanged = false;
		}

		#endregion DataContextChanged

		#region 개체명

		private void txtObjectName_Validate( object sender, DevExpress.Xpf.Editors.ValidationEventArgs e )
		{
			if( MyData == null ) return;

			// Validation is skipped when there is no keyboard focus, so values pushed by binding
			// or clamping are never rejected here.
			if( IsKeyboardFocusWithin ) // 키보드 포커스가 있을 때만 처리하도록
			{
				try
				{
					string sMessage;

					// 입력 타당성 검사
					if( LibUI.ValidateString( e.Value, false, Const.ObjectName.Length.Min, Const.ObjectName.Length.Max, EnumValidateType.Half, GetString( Const.ValidateToolTip.ObjectName ), out sMessage ) != EnumValidateResult.OK )
					{
						e.IsValid = false;
						e.SetError( sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning );
						return; // 다음 단계로 못 넘어가게 한다.
					}
					else
					{
						e.IsValid = true;
					}

					// 개체명 사용가능성 검사
					if( Manager.Design.IsSpaceObjectName( e.Value.ToString(), out sMessage ) )
					{
						e.IsValid = false;
						e.SetError( sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning );
						return;
					}

					// 현재 개체명과 같으면 사용 가능
					if( !String.IsNullOrEmpty( MyData.Name ) && MyData.Name.Equals( e.Value.ToString() ) )
					{
						e.IsValid = true;
						return;
					}

					// Only Exists rejects the name, and every other EnumExistsResult value is
					// accepted.
					if( Manager.Design.IsExistsObjectName( e.Value.ToString(), out sMessage ) == EnumExistsResult.Exist )
					{
						e.IsValid = false;
						e.SetError( sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning );
						return;
					}
					else
					{
						e.IsValid = true;
					}
				}
				catch( Exception oException )
				{
					HandleException( oException, false );
				}
			}
		}

		private void txtObjectName_Updating( object sender, EventArgs e )
		{
			SetBasicUpdating();
		}

		private void txtObjectName_Updated( object sender, EventArgs e )
		{
			SetBasicUpdated();
		}

		#endregion 개체명

		#region 높이

		private void spnHeight_OnValidate( object sender, DevExpress.Xpf.Editors.ValidationEventArgs e, object Min, object Max )
		{
			if( MyData == null ) return;

			if( IsKeyboardFocusWithin ) // 키보드 포커스가 있을 때만 처리하도록
			{
				try
				{
					string sMessage;

					// Min and Max come from the control, meaning the printer's range in the
					// current unit, and are converted to decimal for the comparison.
					if( LibUI.ValidateNumber( e.Value, null, null, Convert.ToDecimal( Min ), Convert.ToDecimal( Max ), GetString( Const.ValidateToolTip.Height ), out sMessage ) != EnumValidateResult.OK )
					{
						e.IsValid = false;
						e.SetError( sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning );
					}
					else
					{
						e.IsValid = true; // IsValid가 초기화(false)되어 있는 경우를 대비해서 설정
					}
				}
				catch( Exception oException )
				{
					HandleException( oException, false );
				}
			}
		}

		private void spnHeight_Updating( object sender, EventArgs e )
		{
			SetBasicUpdating();
		}

		private void spnHeight_Updated( object sender, EventArgs e )
		{
			SetBasicUpdated();
		}

		#endregion 높이

		#region 너비

		private void spnWidth_OnValidate( object sender, DevExpress.Xpf.Editors.ValidationEventArgs e, object Min, object Max )
		{
			if( MyData == null ) return;

			if( IsKeyboardFocusWithin ) // 키보드 포커스가 있을 때만 처리하도록
			{
				try
				{
					string sMessage;

					// 입력 타당성 검사
					if( LibUI.ValidateNumber( e.Value, null, null, Convert.ToDecimal( Min ), Convert.ToDecimal( Max ), GetString( Const.ValidateToolTip.Width ), out sMessage ) != EnumValidateResult.OK )
					{
						e.IsValid = false;
						e.SetError( sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning );
					}
					else
					{
						e.IsValid = true; // IsValid가 초기화(false)되어 있는 경우를 대비해서 설정
					}
				}
				catch( Exception oException )
				{
					HandleException( oException, false );
				}
			}
		}

		private void spnWidth_Updating( object sender, EventArgs e )
		{
			SetBasicUpdating();
		}

		private void spnWidth_Updated( object sender, EventArgs e )
		{
			SetBasicUpdated();
		}

		#endregion 너비

		/// <summary>
		/// 사용자 컨트롤에 키보드 포커스가 있을 때 설명 표시하기
		/// </summary>
		private void UIElement_IsKeyboardFocusWithinChanged( object sender, DependencyPropertyChangedEventArgs e )
		{
			// Shows the help text for whichever field gained focus, and the panel's default text
			// when focus leaves.
			if( (bool)e.NewValue ) // 포커스가 있을 때
			{
				if( sender == txtObjectName ) // 개체명
				{
					ShowDescription( Const.Description.ObjectName.Title, Const.Description.ObjectName.Content );
				}
				else if( sender == spnHeight ) // 높이
				{
					ShowDescription( Const.Description.Height.Title, Const.Description.Height.Content );
				}
				else if( sender == spnWidth ) // 너비
				{
					ShowDescription( Const.Description.Width.Title, Const.Description.Width.Content );
				}
			}
			else
			{
				m_oParentPanel.ShowDescription();
			}
		}

		#endregion 이벤트 처리

		#region 상수
		/// <summary>
		/// 상수에 관련된 Class 입니다.
		/// </summary>
		private class Const
		{
			#region Description

			/// <summary>
			/// Description Key / 각 화면 설명 Text Key 값입니다. 
			/// </summary>
			internal struct Description
			{
				/// <summary>
				/// Description 높이 화면 설명 Text Key 값입니다.
				/// </summary>
				internal struct Height
				{
					/// <summary>
					/// Title key 값
					/// </summary>
					internal const string Title = "Height.DescriptionTitle";
					/// <summary>
					/// Content key 값
					/// </summary>
					internal const string Content = "Height.DescriptionContent";
				}

				/// <summary>
				/// Description 개체명 화면 설명 Text Key 값입니다.
				/// </summary>
				internal struct ObjectName
				{
					/// <summary>
					/// Title key 값
					/// </summary>
					internal const string Title = "ObjectName.DescriptionTitle";
					/// <summary>
					/// Content key 값
					/// </summary>
					internal const string Content = "ObjectName.DescriptionContent";
				}

				/// <summary>
				/// Description 너비 화면 설명 Text Key 값입니다.
				/// </summary>
				internal struct Width
				{
					/// <summary>
					/// Title key 값
					/// </summary>
					internal const string Title = "Width.DescriptionTitle";
					/// <summary>
					/// Content key 값
					/// </summary>
					internal const string Content = "Width.DescriptionContent";
				}
			}
			#endregion

			#region GrpSizeUnit

			/// <summary>
			/// GrpSizeUnit / 그룹 : 크기 단위 (Header) Text Key 값입니다.
			/// </summary>
			internal struct GrpSizeUnit
			{
				/// <summary>
				/// 그룹 : 크기 (Header)
				/// </summary>
				internal const string Header = "GrpSizeUnit.Header";
			}
			#endregion

			#region LblUnit

			/// <summary>
			/// LblUnit / 라벨 : 단위 (Content) Text Key 값입니다. 
			/// </summary>
			internal struct LblUnit
			{
				/// <summary>
				/// 라벨 : 단위 (Content)
				/// </summary>
				internal const string Content = "LblUnit.Content";
			}
			#endregion

			#region ObjectName

			/// <summary>
			/// ObjectName / 개체명 Text Key 값입니다. 
			/// </summary>
			internal struct ObjectName
			{
				/// <summary>
				/// Length
				/// </summary>
				internal struct Length
				{
					/// <summary>
					/// Min : 최소 개체명 길이
					/// </summary>
					internal const int Min = 1;

					/// <summary>
					/// Max : 최대 개체명 길이
					/// </summary>
					internal const int Max = 128;
				}
			}
			#endregion

			#region ValidateToolTip

			/// <summary>
			/// ValidateToolTip / 유효성 검사 ToolTip 메세지 Text Key 값입니다. 
			/// </summary>
			internal struct ValidateToolTip
			{
				/// <summary>
				/// 개체명 
				/// </summary>
				internal const string ObjectName = "ObjectName.ValidateToolTip";
				/// <summary>
				/// 높이 
				/// </summary>
				internal const string Height = "Height.ValidateToolTip";
				/// <summary>
				/// 너비 
				/// </summary>
				internal const string Width = "Width.ValidateToolTip";
			}
			#endregion

		}
		#endregion



	}
}
