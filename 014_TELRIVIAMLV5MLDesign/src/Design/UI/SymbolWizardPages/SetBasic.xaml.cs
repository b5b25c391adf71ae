/*
 * Builds the symbol-type choices for the first page of the symbol wizard and reports the user's
 * pick and object name back to the wizard. The constructor adds one entry for each listed
 * symbology that the current printer supports. It also adds four RFID entries when the file
 * version, the printer's UHF RFID command and a non-variable label sheet all allow it. That
 * private list is bound to the dropdown, and every public property reads the entry at the
 * dropdown's SelectedIndex, so list order and dropdown order must stay the same. UpdateView
 * enables the character-description checkbox only for Barcode-group symbols, and Validate checks
 * the object name before the wizard moves on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.MLDesign.Design.UI.Dialog;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.SymbolWizardPages
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// SetBasic.xaml の相互作用ロジック
	/// </summary>
	public partial class SetBasic : MLV5.Controls.LingualUserControl
	{
        /// <summary>
        /// One dropdown entry: either a printer symbol named by SymbolType or an RFID
        /// configuration, with IsRFIDVariable choosing which. RFID entries leave SymbolType and
        /// AddCharDescriptionType at their enum defaults.
        /// </summary>
        private class SymbolSetting
        {
            public EnumSymbolTypes SymbolType;
            public EnumAddCharDescription AddCharDescriptionType;
            public bool IsRFIDVariable;
            public EnumRFIDConfiguration RFIDConfiguration;

            /// <summary>
            /// Supplies the text the dropdown shows. Barcode entries take it from the printer's
            /// symbol table and RFID entries from the enum's display-string attribute. Any
            /// exception is swallowed, so a failing lookup shows an empty entry instead of breaking
            /// the page.
            /// </summary>
            public override string ToString()
            {
                string sResult = string.Empty;
                try
                {
                    if (!this.IsRFIDVariable)
                    {
                        sResult = Manager.Printer.Symbols[this.SymbolType].ToString();
                    }
                    else
                    {
                        sResult = Common.Variable.DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumRFIDConfiguration), this.RFIDConfiguration);
                    }
                }
                catch
                {
                }
                return sResult;
            }
        }

        /// <summary>
        /// Items are appended in the order the constructor checks them, and that order is the
        /// dropdown order. The index-based properties below depend on this list being the exact
        /// instance bound as ItemsSource.
        /// </summary>
        private List<SymbolSetting> m_oSymbolSettings = new List<SymbolSetting>();

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetBasic()
		{
            // 初期設定
            InitializeComponent();

            // RSSバーコード
            if (Manager.Design.PrinterInfo.SupportSymbols.Any(oElement => (oElement.Type == EnumSymbolTypes.Gs1DataBar_Omnidirectional)))
            {
                // RSS types start with no character description. PDF417 and the GS1 2D codes
                // default to Bottom, and the composite symbologies leave it at the enum default.
                this.m_oSymbolSettings.Add(new SymbolSetting() { SymbolType = EnumSymbolTypes.Gs1DataBar_Omnidirectional, AddCharDescriptionType = EnumAddCharDescription.None });
            }

            // RSSバーコード 複合コード
            if (Manager.Design.PrinterInfo.SupportSymbols.Any(oElement => (oElement.Type == EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite)))
            {
                this.m_oSymbolSettings.Add(new SymbolSetting() { SymbolType = EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite, AddCharDescriptionType = EnumAddCharDescription.None });
            }

            // PDF417二次元コード
            if (Manager.Design.PrinterInfo.SupportSymbols.Any(oElement => (oElement.Type == EnumSymbolTypes.Pdf417)))
            {
                this.m_oSymbolSettings.Add(new SymbolSetting() { SymbolType = EnumSymbolTypes.Pdf417, AddCharDescriptionType = EnumAddCharDescription.Bottom });
            }

            // GS1-DataMatrix
            if (Manager.Design.PrinterInfo.SupportSymbols.Any(oElement => (oElement.Type == EnumSymbolTypes.Gs1_DataMatrix)))
            {
                this.m_oSymbolSettings.Add(new SymbolSetting() { SymbolType = EnumSymbolTypes.Gs1_DataMatrix, AddCharDescriptionType = EnumAddCharDescription.Bottom });
            }

            // GS1-QRCode
            if (Manager.Design.PrinterInfo.SupportSymbols.Any(oElement => (oElement.Type == EnumSymbolTypes.Gs1_QrCode)))
            {
                this.m_oSymbolSettings.Add(new SymbolSetting() { SymbolType = EnumSymbolTypes.Gs1_QrCode, AddCharDescriptionType = EnumAddCharDescription.Bottom });
            }

            // Composite Symbology/Codabar
            if (Manager.Design.PrinterInfo.SupportSymbols.Any(oElement => (oElement.Type == EnumSymbolTypes.Gs1_128_CompositeCCAB)))
            {
                this.m_oSymbolSettings.Add(new SymbolSetting() { SymbolType = EnumSymbolTypes.Gs1_128_CompositeCCAB });
            }

            // Composite Symbology/EAN - UPC
            if (Manager.Design.PrinterInfo.SupportSymbols.Any(oElement => (oElement.Type == EnumSymbolTypes.Ean13_Composite)))
            {
                this.m_oSymbolSettings.Add(new SymbolSetting() { SymbolType = EnumSymbolTypes.Ean13_Composite });
            }
            
            // RF-IDタグ書込み
            if (Manager.File.MLFile.IsFileVersionAtLeast(5, Common.App.EnumMLFileFormat.MLV6, false) && Manager.Design.PrinterInfo.RfidCommand.Exist && Manager.Design.PrinterInfo.RfidCommand.UHFSupport && !Manager.Design.Settings.SheetSettings.IsVariableLabel)
            {
                // SGTIN
                this.m_oSymbolSettings.Add(new SymbolSetting() { IsRFIDVariable = true, RFIDConfiguration = EnumRFIDConfiguration.SGTIN });

                // SSCC
                this.m_oSymbolSettings.Add(new SymbolSetting() { IsRFIDVariable = true, RFIDConfiguration = EnumRFIDConfiguration.SSCC });

                // GRAI
                this.m_oSymbolSettings.Add(new SymbolSetting() { IsRFIDVariable = true, RFIDConfiguration = EnumRFIDConfiguration.GRAI });
                
                // GIAI
                this.m_oSymbolSettings.Add(new SymbolSetting() { IsRFIDVariable = true, RFIDConfiguration = EnumRFIDConfiguration.GIAI });
            }

            // Binds the same list instance the properties index into, so SelectedIndex n always
            // maps to m_oSymbolSettings[n].
            this.drpSymbolType.ItemsSource = this.m_oSymbolSettings;

            // Proposes a starting object name that the design manager builds from the localized
            // default text; Validate later rejects it if it is blank or already taken.
            this.txtObjectItemName.EditValue = Manager.Design.GetCreatedNewName(this.GetString("ObjectItemName.Default"), null, true);

            // Sets the checkbox state for whatever is selected at this point. With no selection,
            // UpdateView's type check fails and the checkbox is left as it is.
            this.UpdateView();
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// シンボルタイプ
		/// </summary>
        public EnumSymbolTypes SymbolType
		{
			get
			{
                // Needs a selection: a SelectedIndex of -1, or an empty list when the printer
                // supports none of these symbols, makes the list indexer throw
                // ArgumentOutOfRangeException. The same holds for the other three properties.
                return this.m_oSymbolSettings[this.drpSymbolType.SelectedIndex].SymbolType;
			}
		}

        /// <summary>
        /// キャラクタ記述位置
        /// </summary>
        public EnumAddCharDescription AddCharDescriptionType
        {
            get
            {
                return this.m_oSymbolSettings[this.drpSymbolType.SelectedIndex].AddCharDescriptionType;
            }
        }

        /// <summary>
        /// RF-ID変数シンボルかどうか
        /// </summary>
        public bool IsRFIDVariable
        {
            get
            {
                return this.m_oSymbolSettings[this.drpSymbolType.SelectedIndex].IsRFIDVariable;
            }
        }

        /// <summary>
        /// RF-ID設定
        /// </summary>
        public EnumRFIDConfiguration RFIDConfiguration
        {
            get
            {
                return this.m_oSymbolSettings[this.drpSymbolType.SelectedIndex].RFIDConfiguration;
            }
        }
		#endregion

		#region メソッド

		/// <summary>
		/// 入力指定チェック
		/// </summary>
		/// <param name="sError">エラーメッセージを示す戻り値</param>
		/// <returns>エラーメッセージを出力する true 許可する false 拒否</returns>
		public bool Validate(out string sError)
		{
			// The checks run in order and the first one that fails supplies the message. A blank
			// or whitespace-only name is rejected before any duplicate lookup.
			if (string.IsNullOrWhiteSpace(this.txtObjectItemName.Text))
			{
				sError = GetString("ObjectItemNameIsEmpty.ValidationError");
                return false;
			}
            else if ((Manager.Design.HasFront) && Manager.Design.Settings.FrontSettings.DesignObjects.ContainsName(this.txtObjectItemName.Text))
            {
                // A side is searched only when the design has it, and front and back duplicates
                // give the same message. For example, a name used only on the back is accepted
                // while HasBack is false.
                sError = GetString("ObjectItemNameIsOverlap.ValidationError");
                return false;
            }
            else if ((Manager.Design.HasBack) && Manager.Design.Settings.BackSettings.DesignObjects.ContainsName(this.txtObjectItemName.Text))
            {
                sError = GetString("ObjectItemNameIsOverlap.ValidationError");
                return false;
            }

            // On success sError is set to an empty string, not null, so callers can use it without
            // a null check.
            sError = string.Empty;
			return true;
		}

        /// <summary>
        /// 入力状態の更新
        /// </summary>
        private void UpdateView()
        {
            // Skips the update until the control reports itself initialized, so the constructor
            // call does nothing before then.
            if (!this.IsInitialized) return;
            // A null SelectedItem fails this type test, so with no selection the checkbox keeps
            // its current enabled state.
            if (this.drpSymbolType.SelectedItem is SymbolSetting)
            {
                SymbolSetting oSymbolSetting = (SymbolSetting)this.drpSymbolType.SelectedItem;
                if (!oSymbolSetting.IsRFIDVariable)
                {
                    // Only symbols in the Barcode group can carry a human-readable character line. Every
                    // other group, and every RFID entry, disables the checkbox.
                    if (Manager.Printer.Symbols[oSymbolSetting.SymbolType].SymbolBasic.Group == EnumSymbolGroup.Barcode)
                        this.chkAddCharDescription.IsEnabled = true;
                    else
                        this.chkAddCharDescription.IsEnabled = false;
                }
                else
                {
                    this.chkAddCharDescription.IsEnabled = false;
                }
            }
        }

		#endregion

        #region イベント

		/// <summary>
		/// ユーザーコントロールがロードされた後処理
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// 最初の入力コントロールにフォーカスを設定する
			this.txtObjectItemName.Focus();
		}

        /// <summary>
        /// シンボルタイプの選択変更時に入力状態を更新する。
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void drpSymbolType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Re-runs the checkbox rule every time the selection changes, so moving from a
            // Barcode-group symbol to PDF417 or an RFID entry disables it again.
            this.UpdateView();
        }
		#endregion

	}
}
