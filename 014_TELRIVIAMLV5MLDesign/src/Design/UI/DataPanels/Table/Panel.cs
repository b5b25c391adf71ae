/*
 * Drives the property panel for a selected table object by wrapping it in a TableData and handing
 * that wrapper to the Basic, Color and Attribute sub-panels. The Color section is hidden whenever
 * the device type is TelriviaPrinter. Show swaps in a new table, rewires the wrapper's
 * PropertyChanged handler and refreshes the sub-panels. That handler then forwards each changed
 * property name to them. UpdatingData and UpdatedData bracket an edit: the first prepares an undo
 * entry and the second registers it, both only while the panel is loaded.
 */
using System;
using System.Windows;
using System.ComponentModel;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Table.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Table
{
	public class Panel : PanelBase
	{
		TableData m_oTableData;

		/// <summary>
		/// 선택된 객체를 수정할 경우 UndoBuffer
		/// </summary>
		Manager.DesignUndoBufferInfo m_oUndoBufferReady;

		/// <summary>
		/// 생성자
		/// </summary>
		public Panel()
		{
			// 도움말
			this.IsHelpEnabled = true;
			this.HelpId = "MLDesign_DataPanels_Design_Table";

			this.BasicContent = new SetBasic(this);
			this.BasicVisibility = Visibility.Visible;
			this.BasicExpanded = true;

			if (MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
			{
				this.ColorContent = null;
				this.ColorVisibility = Visibility.Collapsed;
			}
			else
			{
				this.ColorContent = new SetColor(this);
				this.ColorVisibility = Visibility.Visible;
			}
			this.ColorExpanded = true;

			this.DetailContent = null;
			this.DetailVisibility = Visibility.Collapsed;
			this.DetailExpanded = false;

			this.AttributeContent = new SetAttribute(this);
			this.AttributeVisibility = Visibility.Visible;
			this.AttributeExpanded = true;
		}

		/// <summary>
		/// 선택된 개체
		/// </summary>
		public Common.Design.Data.Table Data
		{
			get
			{
				if (m_oTableData != null)
					return m_oTableData.SourceData;

				return null;
			}
			set
			{
				// The wrapper is created once and afterwards only has its SourceData replaced, so
				// the same TableData instance serves every later table.
				if (m_oTableData == null)
					m_oTableData = new TableData(value);
				else
					m_oTableData.SourceData = value;
			}
		}

		/// <summary>
		/// 기본설정
		/// </summary>
		public SetBasic Basic
		{
			get { return this.BasicContent as SetBasic; }
		}

		/// <summary>
		/// 색상
		/// </summary>
		public SetColor Color
		{
			get { return this.ColorContent as SetColor; }
		}

		/// <summary>
		/// Attribute
		/// </summary>
		public SetAttribute Attribute
		{
			get { return this.AttributeContent as SetAttribute; }
		}


		/// <summary>
		/// 개체의 속성을 표시한다.
		/// </summary>
		/// <param name="oData">선택개체</param>
		public void Show(Common.Design.Data.Table oData, bool bSetFocus)
		{
			// 여기서 이전에 있었던 개체의 PropertyChanged 이벤트를 해지해 줘야 메모리가 줄어 든다.
			if (m_oTableData != null)
			{				
				// Because the wrapper instance is reused, detaching here and reattaching below
				// keeps exactly one handler subscribed; without this, each Show would add another
				// and events would fire repeatedly.
				m_oTableData.PropertyChanged -= new PropertyChangedEventHandler(MyData_PropertyChanged);
			}
			
			this.Data = oData;
			
			if (m_oTableData != null)
			{
				m_oTableData.PropertyChanged += new PropertyChangedEventHandler(MyData_PropertyChanged);
			}

			this.Title = m_oTableData.SourceData.NameString;

			// 기본
			this.Basic.MyData = m_oTableData;

			// 색상
			if (MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
			{
				this.ColorVisibility = Visibility.Collapsed;
			}
			else
			{
				// The constructor leaves ColorContent null when the device was TelriviaPrinter, so
				// the Color sub-panel is created on first need once the device type allows it.
				if (this.Color == null)
				{
					this.ColorContent = new SetColor(this);
				}

				this.Color.MyData = m_oTableData;
				this.ColorVisibility = Visibility.Visible;
			}

			// 속성
			this.Attribute.MyData = m_oTableData.SourceData;

			if (bSetFocus)
			{
				this.Basic.SetFocus();
			}
		}

		public override void ShowDescription()
		{
			string strTitle = this.Basic.GetString("Default.DescriptionTitle");
			string strContent = this.Basic.GetString("Default.DescriptionContent");
			base.ShowDescription(strTitle, strContent);
		}

		public Manager.DesignUndoBufferInfo UpdatingData()
		{
			if (this.IsLoaded)
			{
				// The prepared entry is kept in the field so UpdatedData can register it after the
				// edit.
				m_oUndoBufferReady = MLDesign.Manager.Design.RegistSelectedObjectUndoReady();
			}

			return m_oUndoBufferReady;
		}

		public void UpdatedData()
		{
			if (this.IsLoaded)
			{
				// Expects UpdatingData to have run first while loaded; clearing the field
				// afterwards lets each prepared entry be registered only once.
				m_oUndoBufferReady.Regist();
				m_oUndoBufferReady = null;
			}
		}

		protected override void OnDesignSettingsChanged(string sPropertyName)
		{
			// Only Basic and Attribute receive settings changes; Color is not forwarded here.
			this.Basic.OnDesignSettingsChanged(sPropertyName);
			this.Attribute.OnDesignSettingsChanged(sPropertyName);
		}

		void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.Basic.OnDataPropertyChanged(e.PropertyName);

			// Color updates are forwarded only for ColorPrinter, not for every device type that
			// shows the Color section.
			if ((this.Color != null) && (MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.ColorPrinter))
                this.Color.OnDataPropertyChanged(e.PropertyName);

			this.Attribute.OnDataPropertyChanged(e.PropertyName);
		}		
	}
}
