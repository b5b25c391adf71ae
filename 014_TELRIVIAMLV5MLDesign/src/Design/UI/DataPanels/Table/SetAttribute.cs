/*
 * Edits a table's attribute settings. Print mode, mouse operation and print condition settings are
 * read and written on the parent panel's Data, and description, undo and update notifications are
 * passed on to the parent panel. The Reverse print colour is re-evaluated whenever the colour
 * items are rebuilt or the table's CornerRadius changes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Table
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	public class SetAttribute : CommonAttribute
	{
		/// <summary>
		/// Owning panel; every property and notification in this class goes through it.
		/// </summary>
		private Panel m_oParentPanel;

		/// <summary>
		/// Colours a table cannot take; reverse is enabled or disabled in SetReversePrintColor,
		/// depending on the corner radius.
		/// </summary>
		public SetAttribute(Panel oParentPanel) : base(oParentPanel.Data, new List<EnumPrintColor>
		{
			EnumPrintColor.Black
		})
		{
			m_oParentPanel = oParentPanel;
		}

		public override EnumPrintMode PrintMode
		{
			get
			{
				return m_oParentPanel.Data.PrintMode;
			}
			set
			{
				m_oParentPanel.Data.PrintMode = value;
			}
		}

		public override bool CanMouseOperation
		{
			get
			{
				return m_oParentPanel.Data.CanMouseOperation;
			}
			set
			{
				m_oParentPanel.Data.CanMouseOperation = value;
			}
		}

		public override PrintConditionSettings PrintConditionSettings
		{
			get
			{
				return m_oParentPanel.Data.PrintConditionSettings;
			}
			set
			{
				m_oParentPanel.Data.PrintConditionSettings = value;
			}
		}

		/// <summary>
		/// The print colour label and grid appear only for the TelriviaPrinter device type; Hidden
		/// rather than Collapsed keeps their layout space.
		/// </summary>
		protected override void UpdatePrintColor()
		{
			if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
			{
				lblPrintColor.Visibility = Visibility.Visible;
				grdColor.Visibility = Visibility.Visible;
				return;
			}
			lblPrintColor.Visibility = Visibility.Hidden;
			grdColor.Visibility = Visibility.Hidden;
		}

		protected override void OnShowDescription(string sTitle, string sDescription)
		{
			m_oParentPanel.ShowDescription(sTitle, sDescription);
		}

		protected override void OnClearDescription()
		{
			m_oParentPanel.ShowDescription();
		}

		/// <summary>
		/// Returns null until the control is loaded, so no undo buffer info exists for changes made
		/// before then.
		/// </summary>
		protected override Design.Manager.DesignUndoBufferInfo OnUpdatingData()
		{
			Design.Manager.DesignUndoBufferInfo result = null;
			if (base.IsLoaded)
			{
				result = m_oParentPanel.UpdatingData();
			}
			return result;
		}

		protected override void OnUpdatedData()
		{
			// Both the loaded state and the base DataContextChanged flag must hold before the
			// parent is told an edit finished.
			if (base.IsLoaded && base.DataContextChanged)
			{
				m_oParentPanel.UpdatedData();
			}
		}

		protected override void SetPrinterColorItems()
		{
			// Base runs first so the Reverse enable state is applied to the freshly built colour
			// items.
			base.SetPrinterColorItems();
			SetReversePrintColor();
		}

		public override void OnDataPropertyChanged(string sPropertyName)
		{
			base.OnDataPropertyChanged(sPropertyName);
			// Only CornerRadius affects whether Reverse is allowed.
			if (sPropertyName == "CornerRadius")
			{
				SetReversePrintColor();
			}
		}

		private void SetReversePrintColor()
		{
			// Nothing changes when MyData is not a Table. CornerRadius 0 enables Reverse;
			// CornerRadius 5 disables it.
			TELRIVIA.MLV5.Common.Design.Data.Table table = MyData as TELRIVIA.MLV5.Common.Design.Data.Table;
			if (table != null)
			{
				UpdatePrintColorEnabled(EnumPrintColor.Reverse, table.CornerRadius == 0);
			}
		}
	}
}
