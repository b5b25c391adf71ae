/*
 * Edits the options for variable-length (delimited) files held in an ExternalFileSettings
 * DataContext. When the DataContext changes, it clones the current field items and asks Library to
 * compute automatic header item, line item and line counts and field items. It caches those
 * results in the Auto* properties, shows them in labels, and copies them into the settings while
 * IsAuto is set. Validate handlers check the separator, the surround character and the three count
 * spinners, and each Updated handler re-runs validation on a partner editor once the control is
 * loaded. ShowMessageBox reports the first invalid input, focuses its editor and returns true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;


namespace TELRIVIA.MLV5.Common.Input.UI.ExDataPanels
{

	/// <summary>
	/// OptVariableLen.xaml の相互作用ロジック
	/// </summary>
	public partial class OptVariableLen : LingualUserControl
	{

		/// <summary>
		/// Resource keys passed to GetString: item names that go into validation messages, and the
		/// texts for the line-count and surround-character warnings.
		/// </summary>
		private class Const
		{
			public struct ResourceKeys
			{
				public struct ItemName
				{
					public const String SplitChar = "ItemName.SplitChar";

					public const String SurroundChar = "ItemName.SurroundChar";

					public const String HeaderItemCount = "ItemName.HeaderItemCount";

					public const String LineItemCount = "ItemName.LineItemCount";

					public const String LineCount = "ItemName.LineCount";
				}

				public struct MessageBoxText
				{
					public const String W_InvalidValuOfLine = "MessageBoxText.W_InvalidValuOfLine";
					public const String W_QuateMarkSameSeparator = "MessageBoxText.W_QuateMarkSameSeparator";
				}
			}
		}

		/// <summary>
		/// Defaults to true; ShowInputCheck below defaults to false, and both are plain values that
		/// only bindings or callers change.
		/// </summary>
		public static readonly DependencyProperty IsShownAdvancedSettingsProperty
		= DependencyProperty.Register(
			"IsShownAdvancedSettings",
			typeof(Boolean),
			typeof(OptVariableLen),
			new PropertyMetadata(true)
			);

		public static readonly DependencyProperty ShowInputCheckProperty
		= DependencyProperty.Register(
				"ShowInputCheck",
				typeof(Boolean),
				typeof(OptVariableLen),
				new PropertyMetadata(false)
			);

		/// <summary>
		/// Registered without metadata, so this list and QuateMarkItems are null until
		/// UserControlLoaded fills them from the enum display strings.
		/// </summary>
		public static readonly DependencyProperty FileFormatItemsProperty
		= DependencyProperty.Register("FileFormatItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(OptVariableLen)
		);

		public static readonly DependencyProperty QuateMarkItemsProperty
		= DependencyProperty.Register(
				"QuateMarkItems",
				typeof(List<String>),
				typeof(OptVariableLen)
		);


		/// <summary>
		/// 「詳細設定を表示」が可能か
		/// </summary>
		public Boolean IsShownAdvancedSettings
		{
			get
			{
				return (Boolean)GetValue(IsShownAdvancedSettingsProperty);
			}
			set
			{
				SetValue(IsShownAdvancedSettingsProperty, value);
			}
		}

		public Boolean ShowInputCheck
		{
			get
			{
				return (Boolean)GetValue(ShowInputCheckProperty);
			}
			set
			{
				SetValue(ShowInputCheckProperty, value);
			}
		}

		public List<DevExpress.Xpf.Editors.ComboBoxEditItem> FileFormatItems
		{
			get
			{
				return GetValue(FileFormatItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>;
			}
			private set
			{
				SetValue(FileFormatItemsProperty, value);
			}
		}

		public List<String> QuateMarkItems
		{
			get
			{
				return GetValue(QuateMarkItemsProperty) as List<String>;
			}

			private set
			{
				SetValue(QuateMarkItemsProperty, value);
			}
		}


		/// <summary>
		/// These cached results stay 0 (and the field item list stays empty) until
		/// UserControlDataContextChanged completes both Library calls successfully.
		/// </summary>
		private Int32 m_nAutoHeaderItemCount;

		private Int32 m_nAutoLineItemCount;

		private Int32 m_nAutoLineCount;

		private ArrayOfVariableFieldItem m_oAutoVariableFieldItem = new ArrayOfVariableFieldItem();

		public Int32 AutoHeaderItemCount
		{
			get
			{
				return this.m_nAutoHeaderItemCount;
			}

			// Negative values are silently dropped, so a computed -1 leaves the previous count in
			// place; the same rule holds for AutoLineItemCount and AutoLineCount.
			private set
			{
				if (value != this.m_nAutoHeaderItemCount
					&& value >= 0
				) {
					this.m_nAutoHeaderItemCount = value;
				}
			}
		}

		public Int32 AutoLineItemCount
		{
			get
			{
				return this.m_nAutoLineItemCount;
			}

			private set
			{
				if (value != this.m_nAutoLineItemCount
					&& value >= 0
				) {
					this.m_nAutoLineItemCount = value;
				}
			}
		}

		public Int32 AutoLineCount
		{
			get
			{
				return this.m_nAutoLineCount;
			}

			private set
			{
				if (value != this.m_nAutoLineCount
					&& value >= 0
				) {
					this.m_nAutoLineCount = value;
				}
			}
		}

		public ArrayOfVariableFieldItem AutoVariableFieldItem
		{
			get
			{
				return this.m_oAutoVariableFieldItem;
			}

			private set
			{
				// A reference comparison; assigning the instance already held does nothing.
				if (value != this.m_oAutoVariableFieldItem
				) {
					this.m_oAutoVariableFieldItem = value;
				}
			}
		}

		/// <summary>
		/// constructor
		/// </summary>
		public OptVariableLen()
		{
			this.InitializeComponent();

			return;
		}

		/// <summary>
		/// 可変長ファイルのオプション処理
		/// </summary>
		private ExternalFileSettings MyData
		{
			// Null whenever the DataContext is not an ExternalFileSettings; most handlers return
			// early in that case.
			get
			{
				return this.DataContext as ExternalFileSettings;
			}
		}

		/// <summary>
		/// Overwrites the three counts and the field items in the bound settings with the cached
		/// automatic values, and sets TargetSelection to All; does nothing if there is no data or
		/// no VariableFileSettings.
		/// </summary>
		public void SetAutoSettingToOption()
		{
			if (this.MyData != null && this.MyData.VariableFileSettings != null) {

				this.MyData.VariableFileSettings.HeaderItemCount = this.AutoHeaderItemCount;

				this.MyData.VariableFileSettings.LineItemCount = this.AutoLineItemCount;

				this.MyData.VariableFileSettings.LineCount = this.AutoLineCount;

				this.MyData.VariableFileSettings.VariableFieldSettings.FieldItems = this.AutoVariableFieldItem;

				this.MyData.VariableFileSettings.VariableFieldSettings.TargetSelection = EnumExternalFileTargetSelection.All;
			}
		}



		/// <summary>
		/// 自身の持つコントロールのメッセージボックスを表示
		/// </summary>
		/// <returns>bool</returns>
		public bool ShowMessageBox()
		{
			// Checks run in a fixed order and stop at the first failure. The separator is checked
			// only for the Other format, the surround character only when quote marks are removed,
			// and the counts only in manual mode.
			if (EnumVariableFileFormat.Other == this.MyData.VariableFileSettings.FileFormat
				&& true == this.txtSplitChar.ShowMessageBox()) {
				this.txtSplitChar.Focus();
				return true;
			}


			if (true == this.MyData.VariableFileSettings.IsRemoveQuateMark
				&& true == this.cmbSurroundChar.ShowMessageBox()) {
				this.cmbSurroundChar.Focus();
				return true;
			}

			if (false == this.MyData.IsAuto) {
				if (true == this.spnHeaderItemCount.ShowMessageBox()) {
					this.spnHeaderItemCount.Focus();
					return true;
				}

				if (true == this.spnLineItemCount.ShowMessageBox()) {
					this.spnLineItemCount.Focus();
					return true;
				}

				if (true == this.spnLineCount.ShowMessageBox()) {
					this.spnLineCount.Focus();
					return true;
				}

				// Cross-field rule: line item count and line count must be both positive or both
				// below 1. For example, LineItemCount 3 with LineCount 0 warns and focuses
				// spnLineCount, while LineItemCount 0 with LineCount 2 warns and focuses
				// spnLineItemCount.
				if (this.MyData.VariableFileSettings.LineItemCount > 0
					&& this.MyData.VariableFileSettings.LineCount < 1
				) {
					MessageBoxBase.ShowWarnningLevelMessage(
						this.GetString(Const.ResourceKeys.MessageBoxText.W_InvalidValuOfLine),			//ラインに値が設定されていません
						MessageBoxButton.OK);

					this.spnLineCount.Focus();
					return true;
				}

				if (this.MyData.VariableFileSettings.LineItemCount < 1
					&& this.MyData.VariableFileSettings.LineCount > 0
				) {
					MessageBoxBase.ShowWarnningLevelMessage(
						this.GetString(Const.ResourceKeys.MessageBoxText.W_InvalidValuOfLine),			//ラインに値が設定されていません
						MessageBoxButton.OK);

					this.spnLineItemCount.Focus();
					return true;
				}
			}

			// False means no editor reported a problem.
			return false;
		}



		/// <summary>
		/// UserControlLoaded
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns>void</returns>
		private void UserControlLoaded(object sender, RoutedEventArgs e)
		{

			if (this.MyData == null) {
				return;
			}

			// The combo lists are built at load time from the enums' display-string attributes.
			FileFormatItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(
				typeof(EnumVariableFileFormat));

			QuateMarkItems = DisplayStringAttributeInput.CreateStringsForEnum(
				typeof(EnumDefaultSurroundChar));

			// In auto mode the cached automatic values are written into the settings again on
			// load.
			if (this.MyData.IsAuto) {
				this.SetAutoSettingToOption();
			}

		}

		/// <summary>
		/// UserControlDataContextChangedハンドラー
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns>void</returns>
		private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{

			if (this.MyData == null) {
				return;
			}

			// Gives a missing VariableFileSettings a fresh default instance, which is then part of
			// the bound data.
			if (this.MyData.VariableFileSettings == null) {

				this.MyData.VariableFileSettings = new VariableFileSettings();
			}

			// The calculation works on a clone, so the bound settings' own field items stay
			// untouched unless SetAutoSettingToOption later assigns this copy.
			ArrayOfVariableFieldItem oTemp = (ArrayOfVariableFieldItem)
				this.MyData.VariableFileSettings.VariableFieldSettings.FieldItems.Clone();


			Int32 nAutoHeaderItemCount = 0;

			Int32 nAutoLineItemCount = 0;

			Int32 nAutoLineCount = 0;

			EnumResult enApiResult = Library.CalculateAutoSettingOfVariableFileSettings(oTemp
				, out nAutoHeaderItemCount
				, out nAutoLineItemCount
				, out nAutoLineCount);

			// On any failure the method returns before caching, applying or displaying anything,
			// so the Auto* values and labels keep what the previous DataContext produced.
			if (EnumResult.OK != enApiResult) {
				return;
			}

			enApiResult = Library.CalculateAutoSettingOfVariableFieldItems(oTemp);

			if (EnumResult.OK != enApiResult) {
				return;
			}

			this.AutoVariableFieldItem = oTemp;

			this.AutoHeaderItemCount = nAutoHeaderItemCount;

			this.AutoLineItemCount = nAutoLineItemCount;

			this.AutoLineCount = nAutoLineCount;

			if (this.MyData.IsAuto) {
				this.SetAutoSettingToOption();
			}

			// The labels show the cached properties, not the raw outputs, so a negative computed
			// count shows the older value.
			this.lblAutoHeaderItemCount.Content = this.AutoHeaderItemCount;

			this.lblAutoLineItemCount.Content = this.AutoLineItemCount;

			this.lblAutoLineCount.Content = this.AutoLineCount;
		}


		/// <summary>
		/// 可変長ファイル形式 のコンボボックスで値が変更された場合
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns>void</returns>
		private void drpFormat_Updated(object sender, EventArgs e)
		{
			if (this.MyData == null) {
				return;
			}
			// Changing the format changes which separator the surround character must differ from,
			// so the surround character is revalidated. The IsLoaded guard skips this during
			// initial binding.
			if (this.IsLoaded) { 
				this.cmbSurroundChar.DoValidate();
			}

		}


		/// <summary>
		/// txtSplitChar_Validate
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns>void</returns>
		private void txtSplitCharValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
		{
			String sErrMsg = null;

			// Only the Other format uses a typed separator. It must be a half-width string of
			// length 1 to 1 and is validated by LibUI; every other format passes this check.
			if (EnumVariableFileFormat.Other == this.MyData.VariableFileSettings.FileFormat
				&& EnumValidateResult.OK != LibUI.ValidateString(e.Value, true
							, (int?)1, (int?)1, EnumValidateType.Half, this.GetString(Const.ResourceKeys.ItemName.SplitChar), out sErrMsg)
			) {
				e.IsValid = false;

				e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

				return;
			}


			e.IsValid = true;
		}

		/// <summary>
		/// 分割文字の変更処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns>void</returns>
		private void txtSplitChar_Updated(object sender, EventArgs e)
		{
			if (this.MyData == null) {
				return;
			}

			// The separator and the surround character must differ, so a separator change
			// revalidates the surround character.
			if (this.IsLoaded) { 
				this.cmbSurroundChar.DoValidate();
			}
		}

		/// <summary>
		/// chkDelChar のチェックボックスで値が変更された場合
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns>void</returns>
		private void chkDelChar_Updated(object sender, EventArgs e)
		{
			if (this.MyData == null) {
				return;
			}

			// Toggling the checkbox revalidates the separator editor, but only after the control
			// has loaded.
			if (this.IsLoaded) { 
				this.txtSplitChar.DoValidate();
			}
		}

		/// <summary>
		/// cmbSurroundCharValidate
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns>void</returns>
		private void cmbSurroundCharValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
		{
			// When quote marks are kept, any surround value is accepted.
			if (this.MyData.VariableFileSettings.IsRemoveQuateMark) {
				String sErrMsg = null;

				// The surround character must be exactly one half-width character before it is
				// compared with the separator.
				if (EnumValidateResult.OK != LibUI.ValidateString(e.Value, true
						, (int?)1, (int?)1, EnumValidateType.Half, this.GetString(Const.ResourceKeys.ItemName.SurroundChar), out sErrMsg)) {
					e.IsValid = false;

					e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

					return;
				}

				// The surround character may not equal the separator the format implies: "," for
				// Csv, a tab for Txt, a space for Prn, or the Separator setting for Other. For
				// example, Csv with "," fails with the same-separator warning. Formats not listed
				// here skip this comparison.
				switch (this.MyData.VariableFileSettings.FileFormat) {
					case EnumVariableFileFormat.Csv:
						if (e.Value.ToString().Equals(",", StringComparison.OrdinalIgnoreCase)) {
							e.IsValid = false;

							e.SetError(this.GetString(Const.ResourceKeys.MessageBoxText.W_QuateMarkSameSeparator), DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

							return;
						}

						break;

					case EnumVariableFileFormat.Txt:					
						if (e.Value.ToString().Equals("\t", StringComparison.OrdinalIgnoreCase)) {
							e.IsValid = false;

							e.SetError(this.GetString(Const.ResourceKeys.MessageBoxText.W_QuateMarkSameSeparator), DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

							return;
						}

						break;

					case EnumVariableFileFormat.Prn:					
						if (e.Value.ToString().Equals(" ", StringComparison.OrdinalIgnoreCase)) {
							e.IsValid = false;

							e.SetError(this.GetString(Const.ResourceKeys.MessageBoxText.W_QuateMarkSameSeparator), DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

							return;
						}

						break;
					case EnumVariableFileFormat.Other:					
						if (e.Value.ToString().Equals(this.MyData.VariableFileSettings.Separator, StringComparison.OrdinalIgnoreCase)) {
							e.IsValid = false;

							e.SetError(this.GetString(Const.ResourceKeys.MessageBoxText.W_QuateMarkSameSeparator), DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

							return;
						}

						break;
				}

			}

			e.IsValid = true;
		}


		/// <summary>
		/// 文字括り値リストの変更処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns>void</returns>
		private void cmbSurroundChar_Updated(object sender, EventArgs e)
		{
			if (this.MyData == null) {
				return;
			}

			// A surround character change revalidates the separator editor as well.
			if (this.IsLoaded) { 
				this.txtSplitChar.DoValidate();
			}
		}

		/// <summary>
		/// spnHeaderItemCountValidateハンドラー
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns>void</returns>
		private void spnHeaderItemCountValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
		{	
			// The accepted range is 1 to 10; the spinner's own MinValue and MaxValue are also
			// passed to LibUI.ValidateNumber.
			const Int32 MIN_VALUE = 1;
           
			const Int32 MAX_VALUE = 10;

			String sErrMsg = null;

			if (EnumValidateResult.OK != LibUI.ValidateNumber(
					e.Value
					,MIN_VALUE			
					,MAX_VALUE			
					,this.spnHeaderItemCount.MinValue		
					,this.spnHeaderItemCount.MaxValue		
					,this.GetString(Const.ResourceKeys.ItemName.HeaderItemCount), out sErrMsg)) {

				// On failure the error from LibUI is attached as a warning, which ShowMessageBox
				// later surfaces through the editor.
				e.IsValid = false;

				e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

				return;
			}


			e.IsValid = true;

		}

		/// <summary>
		/// spnLineItemCountValidateハンドラー
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns>void</returns>
		private void spnLineItemCountValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
		{

			// Same 1 to 10 range, with the limits read from spnHeaderItemCount's MinValue and
			// MaxValue.
			const Int32 MIN_VALUE = 1;
           
			const Int32 MAX_VALUE = 10;

			String sErrMsg = null;

			if (EnumValidateResult.OK != LibUI.ValidateNumber(
					e.Value
					,MIN_VALUE			
					,MAX_VALUE			
					,this.spnHeaderItemCount.MinValue		
					,this.spnHeaderItemCount.MaxValue		
					,this.GetString(Const.ResourceKeys.ItemName.LineItemCount), out sErrMsg)) {

				e.IsValid = false;

				e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

				return;
			}


			e.IsValid = true;

		}

		/// <summary>
		/// spnLineCountValidateハンドラー
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <returns>void</returns>
		private void spnLineCountValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
		{
			// Same 1 to 10 range and spnHeaderItemCount limits; the item name in the message comes
			// from the LineCount resource key.
			const Int32 MIN_VALUE = 1;
           
			const Int32 MAX_VALUE = 10;

			String sErrMsg = null;

			if (EnumValidateResult.OK != LibUI.ValidateNumber(
					e.Value
					,MIN_VALUE			
					,MAX_VALUE			
					,this.spnHeaderItemCount.MinValue		
					,this.spnHeaderItemCount.MaxValue		
					,this.GetString(Const.ResourceKeys.ItemName.LineCount), out sErrMsg)) {

				e.IsValid = false;

				e.SetError(sErrMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

				return;
			}


			e.IsValid = true;
		}
	}
}
