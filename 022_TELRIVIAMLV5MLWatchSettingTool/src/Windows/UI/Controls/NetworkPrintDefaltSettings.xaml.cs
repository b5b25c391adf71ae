/*
 * Edits the default network print settings: the layout and data folder paths, and the darkness,
 * speed, cut and X/Y offset values. Initialize must be called with the root controller before the
 * control is used. It fills the combo option lists, sets input length limits and label text, and
 * then binds the control to the application's MLWatchSettings through DataContext. Each editor's
 * Validate handler maps the displayed option text to its stored value, runs the matching static
 * validator, and marks the editor invalid with a warning that holds the combined messages.
 * ShowInvalidMessage later asks each editor in turn to show its message.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls
{
	/// <summary>
	/// NetworkPrintDefaltSettings.xaml の相互作用ロジック
	/// </summary>
	public partial class NetworkPrintDefaltSettings : UserControl
	{
		/// <summary>
		/// Null until Initialize runs. BindMLWatchSettings dereferences it directly, so calling
		/// that method before Initialize throws. The handlers check it for null instead.
		/// </summary>
		private RootController m_oRootControlelr = null;

		/// <summary>
		/// Only loads the XAML. No option lists, limits, labels or DataContext exist until
		/// Initialize is called.
		/// </summary>
		public NetworkPrintDefaltSettings()
		{
			this.InitializeComponent();
		}

		/*************************************************************************************/
		#region Property
		/*************************************************************************************/

		private MLWatchSettings MyData
		{
			get
			{
				// The as cast yields null when DataContext is unset or holds another type. The
				// validators treat that null as "nothing to validate".
				return this.DataContext as MLWatchSettings;
			}
			set
			{
				this.DataContext = value;
			}
		}

		#endregion

		/*************************************************************************************/
		#region Dependency property
		/*************************************************************************************/

		private static readonly DependencyProperty DarknessItemsProperty = DependencyProperty.Register("DarknessItems", typeof(List<string>), typeof(NetworkPrintDefaltSettings), new PropertyMetadata(null));

		private static readonly DependencyProperty SpeedItemsProperty = DependencyProperty.Register("SpeedItems", typeof(List<string>), typeof(NetworkPrintDefaltSettings), new PropertyMetadata(null));

		private static readonly DependencyProperty CutItemsProperty = DependencyProperty.Register("CutItems", typeof(List<string>), typeof(NetworkPrintDefaltSettings), new PropertyMetadata(null));

		private static readonly DependencyProperty OffsetItemsProperty = DependencyProperty.Register("OffsetItems", typeof(List<string>), typeof(NetworkPrintDefaltSettings), new PropertyMetadata(null));

		/// <summary>
		/// Option lists are dependency properties so the XAML can bind to them. Each Create*Items
		/// method replaces the whole list with a new instance.
		/// </summary>
		private List<string> DarknessItems
		{
			get
			{
				return this.GetValue(DarknessItemsProperty) as List<string>;
			}
			set
			{
				this.SetValue(DarknessItemsProperty, value);
			}
		}

		private List<string> SpeedItems
		{
			get
			{
				return this.GetValue(SpeedItemsProperty) as List<string>;
			}
			set
			{
				this.SetValue(SpeedItemsProperty, value);
			}
		}

		private List<string> CutItems
		{
			get
			{
				return this.GetValue(CutItemsProperty) as List<string>;
			}
			set
			{
				this.SetValue(CutItemsProperty, value);
			}
		}

		private List<string> OffsetItems
		{
			get
			{
				return this.GetValue(OffsetItemsProperty) as List<string>;
			}
			set
			{
				this.SetValue(OffsetItemsProperty, value);
			}
		}

		#endregion

		/*************************************************************************************/
		#region Method
		/*************************************************************************************/

		public void Initialize(RootController RootControlelr)
		{
			// Stored first, because BindMLWatchSettings at the end of this method and every
			// validator reach the settings through this controller.
			this.m_oRootControlelr = RootControlelr;

			// The option lists are built before the DataContext is set.
			this.CreateDarknessItems();
			this.CreateSpeedItems();
			this.CreateCutItems();
			this.CreateOffsetItems();

			{
				// Path input is capped at NetworkWatchSettings.FilePathMaxLength, the same
				// constant class whose validators check these paths.
				this.txtLayoutFolderPath.MaxLength = NetworkWatchSettings.FilePathMaxLength;
			}

			{
				this.txtDataFolderPath.MaxLength = NetworkWatchSettings.FilePathMaxLength;
			}

			{
				// Caps the text typed into the combo editors. They accept free text as well as the
				// listed options, because the validators pass any text that is not one of the
				// listed options on unchanged.
				const int INPUT_MAX = 50;

				this.cmbDarkness.MaxLength = INPUT_MAX;

				this.cmbSpeed.MaxLength = INPUT_MAX;

				this.cmbCut.MaxLength = INPUT_MAX;

				this.cmbOffsetY.MaxLength = INPUT_MAX;

				this.cmbOffsetX.MaxLength = INPUT_MAX;
			}

			// Labels are set before the settings are bound, so binding the DataContext is the last
			// step of initialization.
			this.SetUiString();
			this.BindMLWatchSettings();
		}

		/// <summary>
		/// Reads MLWatchSettings from the controller on every call, so calling it again rebinds to
		/// whatever settings instance the controller holds at that moment.
		/// </summary>
		public void BindMLWatchSettings()
		{
			this.MyData = this.m_oRootControlelr.ApplicationController.MLWatchSettings;
		}

		/// <summary>
		/// Checks the editors in a fixed order: layout path, data path, darkness, speed, cut,
		/// offset Y, offset X. It returns true at the first editor whose ShowMessageBox returns
		/// true, so at most one editor is reported per call.
		/// </summary>
		public bool ShowInvalidMessage()
		{

			// A hidden control reports no problem without checking its editors, so a settings page
			// that is not shown cannot block the caller.
			if (this.IsVisible == false)
			{
				return false;
			}

			if (this.txtLayoutFolderPath.ShowMessageBox() == true)
			{
				return true;
			}

			if (this.txtDataFolderPath.ShowMessageBox() == true)
			{
				return true;
			}

			if (this.cmbDarkness.ShowMessageBox() == true)
			{
				return true;
			}

			if (this.cmbSpeed.ShowMessageBox() == true)
			{
				return true;
			}

			if (this.cmbCut.ShowMessageBox() == true)
			{
				return true;
			}

			if (this.cmbOffsetY.ShowMessageBox() == true)
			{
				return true;
			}

			if (this.cmbOffsetX.ShowMessageBox() == true)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Offset X and Y share one unit label string.
		/// </summary>
		private void SetUiString()
		{
			this.lblLayoutFolderPath.Content = NetworkPrintDefaltSettingsString.LayoutFolderPathLabel;

			this.lblDataFolderPath.Content = NetworkPrintDefaltSettingsString.DataFolderPathLabel;

			this.lblDarkness.Content = NetworkPrintDefaltSettingsString.DarknessLabel;
			this.lblSpeed.Content = NetworkPrintDefaltSettingsString.SpeedLabel;
			this.lblCut.Content = NetworkPrintDefaltSettingsString.CutLabel;
			this.lblOffset.Content = NetworkPrintDefaltSettingsString.OffsetLabel;

			this.lblOffsetX.Content = NetworkPrintDefaltSettingsString.OffsetXLabel;
			this.lblOffsetXUnit.Content = NetworkPrintDefaltSettingsString.OffsetUnitLabel;

			this.lblOffsetY.Content = NetworkPrintDefaltSettingsString.OffsetYLabel;
			this.lblOffsetYUnit.Content = NetworkPrintDefaltSettingsString.OffsetUnitLabel;
		}

		/// <summary>
		/// The order of Add calls sets the order the options appear in the list.
		/// </summary>
		private void CreateDarknessItems()
		{
			this.DarknessItems = new List<string>();
			this.DarknessItems.Add(NetworkPrintDefaltSettingsString.DarknessValueLayoutDpendent);
			this.DarknessItems.Add(NetworkPrintDefaltSettingsString.DarknessValuePrinterDpendent);
		}

		private void CreateSpeedItems()
		{
			this.SpeedItems = new List<string>();
			this.SpeedItems.Add(NetworkPrintDefaltSettingsString.SpeedValueLayoutDpendent);
			this.SpeedItems.Add(NetworkPrintDefaltSettingsString.SpeedValuePrinterDpendent);
		}

		/// <summary>
		/// Cut has three fixed options. Matching display strings are mapped back in
		/// cmbCut_Validate.
		/// </summary>
		private void CreateCutItems()
		{
			this.CutItems = new List<string>();
			this.CutItems.Add(NetworkPrintDefaltSettingsString.CutValueEachFile);
			this.CutItems.Add(NetworkPrintDefaltSettingsString.CutValueEachRecord);
			this.CutItems.Add(NetworkPrintDefaltSettingsString.CutValuePrinterDpendent);
		}

		/// <summary>
		/// Offset offers only the layout-dependent option. Any other offset value has to be typed
		/// in, and both offset editors use this list.
		/// </summary>
		private void CreateOffsetItems()
		{
			this.OffsetItems = new List<string>();
			this.OffsetItems.Add(NetworkPrintDefaltSettingsString.OffsetValueLayoutDpendent);
		}
		#endregion

		/*************************************************************************************/
		#region Events
		/*************************************************************************************/

		private void Setting_Updated(object sender, EventArgs e)
		{
			// Does nothing when it fires before Initialize has stored the controller, or when no
			// settings are loaded. Only then can IsEdit be set safely.
			if (this.m_oRootControlelr is null)
			{
				return;
			}
			if (this.m_oRootControlelr.ApplicationController is null)
			{
				return;
			}
			if (this.m_oRootControlelr.ApplicationController.MLWatchSettings is null)
			{
				return;
			}

			// Marks the loaded settings as edited.
			this.m_oRootControlelr.ApplicationController.MLWatchSettings.IsEdit = true;
		}

		private void txtLayoutFolderPath_DefaultButtonClick(object sender, RoutedEventArgs e)
		{
			// The dialog opens at the folder currently typed in the box. Cancelling returns early
			// and leaves the text as it was.
			var oFileDialog = CustomOpenFolderDialog.Create(EnumFileDialogType.SelectFileSearchFolder);
			oFileDialog.Title = NetworkPrintDefaltSettingsString.LayoutFolderDialogTitle;
			oFileDialog.InitialDirectory = this.txtLayoutFolderPath.Text;
			if (oFileDialog.ShowDialog(System.Windows.Application.Current.MainWindow) != EnumResult.OK)
			{
				return;
			}

			this.txtLayoutFolderPath.Text = oFileDialog.FilePath;
			// Runs validation right away, so a folder picked in the dialog is checked as soon as
			// the text changes.
			this.txtLayoutFolderPath.DoValidate();
		}

		/// <summary>
		/// All Validate handlers follow one pattern. blValid starts true, and the finally block
		/// writes to e only on failure, so a valid value leaves e's defaults untouched. The early
		/// returns inside try also count as valid.
		/// </summary>
		private void txtLayoutFolderPath_Validate(object sender, ValidationEventArgs e)
		{
			bool blValid = true;
			// Failures are always reported with the Warning error type.
			DevExpress.XtraEditors.DXErrorProvider.ErrorType errorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
			string strErrorContent = string.Empty;

			try
			{
				// No bound settings, for example before Initialize, means the value is accepted
				// without calling the validator.
				if (this.MyData is null)
				{
					return;
				}
				if (this.MyData.PrintHistorySettings is null)
				{
					return;
				}

				List<string> lstErrorMessage;

				// Validates the pending editor value in e.Value, not the bound property. A
				// non-string value becomes null through the as cast.
				blValid = NetworkWatchSettings.DoValidateLayoutFolderPath(e.Value as string, out lstErrorMessage);
				if (blValid == false)
				{
					strErrorContent = InvalidMessageFormat.Conbine(lstErrorMessage);
				}

				return;
			}
			catch (Exception ex)
			{
				// An exception thrown by the validator is shown as a warning with the exception
				// message instead of propagating out of the event.
				blValid = false;

				strErrorContent = ex.Message;

				return;
			}
			finally
			{
				if (blValid == false)
				{
					e.IsValid = blValid;
					e.ErrorType = errorType;
					e.ErrorContent = strErrorContent;
				}
			}
		}

		private void txtDataFolderPath_DefaultButtonClick(object sender, RoutedEventArgs e)
		{
			var oFileDialog = CustomOpenFolderDialog.Create(EnumFileDialogType.SelectFileSearchFolder);
			oFileDialog.Title = NetworkPrintDefaltSettingsString.DataFolderDialogTitle;
			oFileDialog.InitialDirectory = this.txtDataFolderPath.Text;
			if (oFileDialog.ShowDialog(System.Windows.Application.Current.MainWindow) != EnumResult.OK)
			{
				return;
			}

			this.txtDataFolderPath.Text = oFileDialog.FilePath;
			this.txtDataFolderPath.DoValidate();
		}

		/// <summary>
		/// Same pattern as the layout path handler, but using the data folder validator.
		/// </summary>
		private void txtDataFolderPath_Validate(object sender, ValidationEventArgs e)
		{
			bool blValid = true;
			DevExpress.XtraEditors.DXErrorProvider.ErrorType errorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
			string strErrorContent = string.Empty;

			try
			{
				if (this.MyData is null)
				{
					return;
				}
				if (this.MyData.PrintHistorySettings is null)
				{
					return;
				}

				List<string> lstErrorMessage;

				// The messages the validator returns are joined by InvalidMessageFormat.Conbine
				// into the single ErrorContent string.
				blValid = NetworkWatchSettings.DoValidateDataFolderPath(e.Value as string, out lstErrorMessage);
				if (blValid == false)
				{
					strErrorContent = InvalidMessageFormat.Conbine(lstErrorMessage);
				}

				return;
			}
			catch (Exception ex)
			{
				blValid = false;

				strErrorContent = ex.Message;

				return;
			}
			finally
			{
				if (blValid == false)
				{
					e.IsValid = blValid;
					e.ErrorType = errorType;
					e.ErrorContent = strErrorContent;
				}
			}
		}

		/// <summary>
		/// Converts the displayed darkness option into the value PrintSettings expects, then
		/// validates it against ValidatePrintController. All four controller and settings objects
		/// must exist, or the value is accepted unchecked.
		/// </summary>
		private void cmbDarkness_Validate(object sender, ValidationEventArgs e)
		{
			bool blValid = true;
			DevExpress.XtraEditors.DXErrorProvider.ErrorType errorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
			string strErrorContent = string.Empty;

			try
			{
				if (this.MyData is null)
				{
					return;
				}
				if (this.MyData.PrintHistorySettings is null)
				{
					return;
				}
				if (this.m_oRootControlelr is null)
				{
					return;
				}
				if (this.m_oRootControlelr.ApplicationController is null)
				{
					return;
				}
				if (this.m_oRootControlelr.ApplicationController.ValidatePrintController is null)
				{
					return;
				}

				string strValue = e.Value as string;

				// Null becomes an empty string, so the comparisons and the validator always
				// receive a non-null string.
				if (string.IsNullOrEmpty(strValue))
				{
					strValue = string.Empty;
				}

				// Ordinal matching means text that differs from a listed option in case or spacing
				// is not mapped. It is passed to the validator as typed.
				const StringComparison strComparison = StringComparison.Ordinal;

				string content;

				// Example: choosing the printer-dependent entry sends
				// PrintSettings.DarknessValuePrinterDpendent to the validator, while typed text
				// goes through the else branch unchanged.
				if (string.Equals(strValue, NetworkPrintDefaltSettingsString.DarknessValuePrinterDpendent, strComparison))
				{
					content = PrintSettings.DarknessValuePrinterDpendent;
				}
				else if (string.Equals(strValue, NetworkPrintDefaltSettingsString.DarknessValueLayoutDpendent, strComparison))
				{
					content = PrintSettings.DarknessValueLayoutDpendent;
				}
				else
				{
					content = strValue;
				}

				List<string> lstErrorMessage;

				// The validator receives ValidatePrintController along with the mapped content.
				blValid = PrintSettings.DoValidateDarkness(this.m_oRootControlelr.ApplicationController.ValidatePrintController, content, out lstErrorMessage);
				if (blValid == false)
				{
					strErrorContent = InvalidMessageFormat.Conbine(lstErrorMessage);
				}

				return;
			}
			catch (Exception ex)
			{
				blValid = false;

				strErrorContent = ex.Message;

				return;
			}
			finally
			{
				if (blValid == false)
				{
					e.IsValid = blValid;
					e.ErrorType = errorType;
					e.ErrorContent = strErrorContent;
				}
			}
		}

		/// <summary>
		/// Same mapping and validation flow as darkness, using the speed display strings and
		/// PrintSettings.DoValidateSpeed.
		/// </summary>
		private void cmbSpeed_Validate(object sender, ValidationEventArgs e)
		{
			bool blValid = true;
			DevExpress.XtraEditors.DXErrorProvider.ErrorType errorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
			string strErrorContent = string.Empty;

			try
			{
				if (this.MyData is null)
				{
					return;
				}
				if (this.MyData.PrintHistorySettings is null)
				{
					return;
				}
				if (this.m_oRootControlelr is null)
				{
					return;
				}
				if (this.m_oRootControlelr.ApplicationController is null)
				{
					return;
				}
				if (this.m_oRootControlelr.ApplicationController.ValidatePrintController is null)
				{
					return;
				}

				string strValue = e.Value as string;

				if (string.IsNullOrEmpty(strValue))
				{
					strValue = string.Empty;
				}

				const StringComparison strComparison = StringComparison.Ordinal;

				string content;

				if (string.Equals(strValue, NetworkPrintDefaltSettingsString.SpeedValuePrinterDpendent, strComparison))
				{
					content = PrintSettings.SpeedValuePrinterDpendent;
				}
				else if (string.Equals(strValue, NetworkPrintDefaltSettingsString.SpeedValueLayoutDpendent, strComparison))
				{
					content = PrintSettings.SpeedValueLayoutDpendent;
				}
				else
				{
					content = strValue;
				}

				List<string> lstErrorMessage;

				blValid = PrintSettings.DoValidateSpeed(this.m_oRootControlelr.ApplicationController.ValidatePrintController, content, out lstErrorMessage);
				if (blValid == false)
				{
					strErrorContent = InvalidMessageFormat.Conbine(lstErrorMessage);
				}

				return;
			}
			catch (Exception ex)
			{
				blValid = false;

				strErrorContent = ex.Message;

				return;
			}
			finally
			{
				if (blValid == false)
				{
					e.IsValid = blValid;
					e.ErrorType = errorType;
					e.ErrorContent = strErrorContent;
				}
			}
		}

		/// <summary>
		/// Maps the three cut display options to their PrintSettings values. Any other text is
		/// validated exactly as entered.
		/// </summary>
		private void cmbCut_Validate(object sender, ValidationEventArgs e)
		{
			bool blValid = true;
			DevExpress.XtraEditors.DXErrorProvider.ErrorType errorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
			string strErrorContent = string.Empty;

			try
			{
				if (this.MyData is null)
				{
					return;
				}
				if (this.MyData.PrintHistorySettings is null)
				{
					return;
				}
				if (this.m_oRootControlelr is null)
				{
					return;
				}
				if (this.m_oRootControlelr.ApplicationController is null)
				{
					return;
				}
				if (this.m_oRootControlelr.ApplicationController.ValidatePrintController is null)
				{
					return;
				}

				string strValue = e.Value as string;

				if (string.IsNullOrEmpty(strValue))
				{
					strValue = string.Empty;
				}

				const StringComparison strComparison = StringComparison.Ordinal;

				string content;

				// The branches are tested in the same order as the list built in CreateCutItems,
				// though each one is an exact match, so the order does not change the result.
				if (string.Equals(strValue, NetworkPrintDefaltSettingsString.CutValueEachFile, strComparison))
				{
					content = PrintSettings.CutValueEachFile;
				}
				else if (string.Equals(strValue, NetworkPrintDefaltSettingsString.CutValueEachRecord, strComparison))
				{
					content = PrintSettings.CutValueEachRecord;
				}
				else if (string.Equals(strValue, NetworkPrintDefaltSettingsString.CutValuePrinterDpendent, strComparison))
				{
					content = PrintSettings.CutValuePrinterDpendent;
				}
				else
				{
					content = strValue;
				}

				List<string> lstErrorMessage;

				blValid = PrintSettings.DoValidateCut(this.m_oRootControlelr.ApplicationController.ValidatePrintController, content, out lstErrorMessage);
				if (blValid == false)
				{
					strErrorContent = InvalidMessageFormat.Conbine(lstErrorMessage);
				}

				return;
			}
			catch (Exception ex)
			{
				blValid = false;

				strErrorContent = ex.Message;

				return;
			}
			finally
			{
				if (blValid == false)
				{
					e.IsValid = blValid;
					e.ErrorType = errorType;
					e.ErrorContent = strErrorContent;
				}
			}
		}

		/// <summary>
		/// Shared by the offset Y and offset X editors. Only the layout-dependent option is mapped,
		/// and sender decides which axis validator runs.
		/// </summary>
		private void cmbOffset_Validate(object sender, ValidationEventArgs e)
		{
			bool blValid = true;
			DevExpress.XtraEditors.DXErrorProvider.ErrorType errorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
			string strErrorContent = string.Empty;

			try
			{
				if (this.MyData is null)
				{
					return;
				}
				if (this.MyData.PrintHistorySettings is null)
				{
					return;
				}
				if (this.m_oRootControlelr is null)
				{
					return;
				}
				if (this.m_oRootControlelr.ApplicationController is null)
				{
					return;
				}
				if (this.m_oRootControlelr.ApplicationController.ValidatePrintController is null)
				{
					return;
				}

				string strValue = e.Value as string;

				if (string.IsNullOrEmpty(strValue))
				{
					strValue = string.Empty;
				}

				const StringComparison strComparison = StringComparison.Ordinal;

				string content;

				if (string.Equals(strValue, NetworkPrintDefaltSettingsString.OffsetValueLayoutDpendent, strComparison))
				{
					content = PrintSettings.OffsetValueLayoutDpendent;
				}
				else
				{
					content = strValue;
				}

				// Initialized here because it is only assigned inside the branches below. If
				// sender is neither offset editor, neither branch runs, blValid stays true and
				// nothing is marked.
				List<string> lstErrorMessage = new List<string>();

				// The match is on the sender's identity, so this handler only validates when
				// attached to cmbOffsetY or cmbOffsetX.
				if (sender == this.cmbOffsetY)
				{
					blValid = PrintSettings.DoValidateOffsetY(this.m_oRootControlelr.ApplicationController.ValidatePrintController, content, out lstErrorMessage);
				}
				else if (sender == this.cmbOffsetX)
				{
					blValid = PrintSettings.DoValidateOffsetX(this.m_oRootControlelr.ApplicationController.ValidatePrintController, content, out lstErrorMessage);
				}

				if (blValid == false)
				{
					strErrorContent = InvalidMessageFormat.Conbine(lstErrorMessage);
				}

				return;
			}
			catch (Exception ex)
			{
				blValid = false;

				strErrorContent = ex.Message;

				return;
			}
			finally
			{
				// As in the other handlers, e is changed only when validation failed or threw.
				if (blValid == false)
				{
					e.IsValid = blValid;
					e.ErrorType = errorType;
					e.ErrorContent = strErrorContent;
				}
			}
		}
		#endregion
	}
}
