/*
 * Code-behind for a settings panel that edits the RFID part of a VariableItem, which arrives as
 * the DataContext. DataContextChanged first creates any missing RfidSettings objects. Loaded then
 * builds every combo item list once and shows the group for the chosen scheme (SGTIN, SSCC, GRAI
 * or GIAI). It also narrows the RFID filter-value choices to that scheme. Selection handlers copy
 * the picked variable number and the matching AI setting info into RfidSettings, but only after
 * m_bInitialLoad is set. The public ShowMessageBox and SetVersionCompatible validate and adjust
 * the stored data, with rules that change at ML file version levels 3 and 5.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows; // DependencyPropertyChangedEventArgs
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Variable.UI.SettingPanels;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.SettingPanels
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetRfid.xaml の相互作用ロジック
    /// </summary>
    public partial class SetRfid : LingualUserControl
    {
        #region Constants

        /// <summary>
        /// Holds the AI numbers passed to GetAISettingInfo by the selection handlers, the length
        /// limits ShowMessageBox enforces, and the resource keys for its warnings.
        /// </summary>
        private class Const
        {
            #region AIs

            /// <summary>
            /// AI number strings paired with length limits. GTIN has both a minimum and a maximum,
            /// but ShowMessageBox checks that range only at file version level 5 or later. The
            /// serial number, GRAI and GIAI values are upper bounds checked from level 3.
            /// SSCCMaxLength is only shown as the number in a message.
            /// </summary>
            public struct AI
            {
                public const string GTIN = "01";
                public const int GTINMaxLength = 14;
                public const int GTINMinLength = 11;

                public const string SerialNumber = "21";
                public const int SerialNumberMaxLength = 12;

                public const string SSCC = "00";
                public const int SSCCMaxLength = 18;

                public const string GRAI = "8003";
                public const int GRAIMaxLength = 26;

                public const string GIAI = "8004";
                public const int GIAIMaxLength = 25;
            }

            #endregion

            #region ResourceKeys

            public struct ResourceKeys
            {
                #region MessageBoxText

                /// <summary>
                /// Keys resolved through GetString. Some take format arguments: W_AIFormatError
                /// gets the AI number; W_AILengthMismatch and W_AILengthError get the trimmed label
                /// text and a maximum; W_AILengthSGTINAI01Mismatch gets the label, the minimum and
                /// the maximum.
                /// </summary>
                public struct MessageBoxText
                {
                    public const string W_GTINEmpty = "MessageBoxText.W_GTINEmpty";
                    public const string W_SerialNumberEmpty = "MessageBoxText.W_SerialNumberEmpty";
                    public const string W_SSCCEmpty = "MessageBoxText.W_SSCCEmpty";
                    public const string W_GRAIEmpty = "MessageBoxText.W_GRAIEmpty";
                    public const string W_GIAIEmpty = "MessageBoxText.W_GIAIEmpty";
                    public const string W_FilterValueEmpty = "MessageBoxText.W_FilterValueEmpty";
                    public const string W_FilterValueLength = "MessageBoxText.W_FilterValueLength";

                    public const string W_AIFormatError = "MessageBoxText.W_AIFormatError";
                    public const string W_AILengthError = "MessageBoxText.W_AILengthError";
                    public const string W_AILengthMismatch = "MessageBoxText.W_AILengthMismatch";
                    public const string W_AILengthSGTINAI01Mismatch = "MessageBoxText.W_AILengthSGTINAI01Mismatch";

                    public const string W_TargetVariableEmpty = "MessageBoxText.W_TargetVariableEmpty";
                }

                #endregion
            }

            #endregion
        }

        #endregion

        #region Fields/Constructors

        /// <summary>
        /// Set to true in the finally block of UserControl_Loaded once MyData is non-null. Every
        /// SelectedIndexChanged handler returns at once while it is false, so selection events
        /// raised before setup finishes never write into the settings. It also keeps the item lists
        /// from being rebuilt on later Loaded events.
        /// </summary>
        public bool m_bInitialLoad = false;

        /// <summary>
        /// Only loads the XAML. All data-dependent setup waits for DataContextChanged and Loaded,
        /// because the VariableItem is not known here.
        /// </summary>
        public SetRfid()
        {
            this.InitializeComponent();
        }

        #endregion

        #region DependencyProperty

        /// <summary>
        /// Item lists for the combos are dependency properties with private setters and a null
        /// default. They stay null until UserControl_Loaded assigns them, and only this class can
        /// replace them.
        /// </summary>
        public static readonly DependencyProperty ConfigurationItemsProperty = DependencyProperty.Register("ConfigurationItems", typeof(List<ComboBoxEditItem>), typeof(SetRfid), new PropertyMetadata(null));
        public List<ComboBoxEditItem> ConfigurationItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(ConfigurationItemsProperty); }
            private set { SetValue(ConfigurationItemsProperty, value); }
        }

        /// <summary>
        /// Each variable list gets its own GetVariableItems call, so every combo receives a
        /// separate List instance with its own leading blank item.
        /// </summary>
        public static readonly DependencyProperty GTINVariableItemsProperty = DependencyProperty.Register("GTINVariableItems", typeof(List<ComboBoxEditItem>), typeof(SetRfid), new PropertyMetadata(null));
        public List<ComboBoxEditItem> GTINVariableItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(GTINVariableItemsProperty); }
            private set { SetValue(GTINVariableItemsProperty, value); }
        }

        public static readonly DependencyProperty SerialNumberVariableItemsProperty = DependencyProperty.Register("SerialNumberVariableItems", typeof(List<ComboBoxEditItem>), typeof(SetRfid), new PropertyMetadata(null));
        public List<ComboBoxEditItem> SerialNumberVariableItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(SerialNumberVariableItemsProperty); }
            private set { SetValue(SerialNumberVariableItemsProperty, value); }
        }

        public static readonly DependencyProperty SSCCVariableItemsProperty = DependencyProperty.Register("SSCCVariableItems", typeof(List<ComboBoxEditItem>), typeof(SetRfid), new PropertyMetadata(null));
        public List<ComboBoxEditItem> SSCCVariableItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(SSCCVariableItemsProperty); }
            private set { SetValue(SSCCVariableItemsProperty, value); }
        }

        public static readonly DependencyProperty GRAIVariableItemsProperty = DependencyProperty.Register("GRAIVariableItems", typeof(List<ComboBoxEditItem>), typeof(SetRfid), new PropertyMetadata(null));
        public List<ComboBoxEditItem> GRAIVariableItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(GRAIVariableItemsProperty); }
            private set { SetValue(GRAIVariableItemsProperty, value); }
        }

        public static readonly DependencyProperty GIAIVariableItemsProperty = DependencyProperty.Register("GIAIVariableItems", typeof(List<ComboBoxEditItem>), typeof(SetRfid), new PropertyMetadata(null));
        public List<ComboBoxEditItem> GIAIVariableItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(GIAIVariableItemsProperty); }
            private set { SetValue(GIAIVariableItemsProperty, value); }
        }

        /// <summary>
        /// Filled by GetGS1CompanyPrefixDigitItems with the fixed digit counts 6 to 12.
        /// </summary>
        public static readonly DependencyProperty GS1CompanyPrefixDigitItemsProperty = DependencyProperty.Register("GS1CompanyPrefixDigitItems", typeof(List<ComboBoxEditItem>), typeof(SetRfid), new PropertyMetadata(null));
        public List<ComboBoxEditItem> GS1CompanyPrefixDigitItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(GS1CompanyPrefixDigitItemsProperty); }
            private set { SetValue(GS1CompanyPrefixDigitItemsProperty, value); }
        }

        /// <summary>
        /// Variable choices for cmbFilterValue, the filter combo ShowDataSpec shows only for files
        /// below version level 3.
        /// </summary>
        public static readonly DependencyProperty FilterValueItemsProperty = DependencyProperty.Register("FilterValueItems", typeof(List<ComboBoxEditItem>), typeof(SetRfid), new PropertyMetadata(null));
        public List<ComboBoxEditItem> FilterValueItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(FilterValueItemsProperty); }
            private set { SetValue(FilterValueItemsProperty, value); }
        }

        /// <summary>
        /// Enum choices for cmbRFIDFilterValue. Loaded first sets the full enum list, and
        /// SetRFIDFilterValuelFilter replaces it with the subset allowed for the selected scheme.
        /// </summary>
        public static readonly DependencyProperty RFIDFilterValueItemsProperty = DependencyProperty.Register("RFIDFilterValueItems", typeof(List<ComboBoxEditItem>), typeof(SetRfid), new PropertyMetadata(null));
        public List<ComboBoxEditItem> RFIDFilterValueItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(RFIDFilterValueItemsProperty); }
            private set { SetValue(RFIDFilterValueItemsProperty, value); }
        }

        /// <summary>
        /// Variable choices for cmbFilterTargetVariable, which ShowFilterTarget shows only at level
        /// 3 or later when the RFID filter value is Variable.
        /// </summary>
        public static readonly DependencyProperty FilterTargetVariableItemsProperty = DependencyProperty.Register("FilterTargetVariableItems", typeof(List<ComboBoxEditItem>), typeof(SetRfid), new PropertyMetadata(null));
        public List<ComboBoxEditItem> FilterTargetVariableItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(FilterTargetVariableItemsProperty); }
            private set { SetValue(FilterTargetVariableItemsProperty, value); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null whenever the DataContext is missing or is not a VariableItem; most entry points
        /// check this before touching RfidSettings.
        /// </summary>
        private VariableItem MyData
        {
            get { return this.DataContext as VariableItem; }
        }

        /// <summary>
        /// メッセージ表示（戻り値　true:入力チェックエラー有り false：入力チェックエラーなし）
        /// </summary>
        public bool ShowMessageBox()
        {
            // The variable collection is fetched once and used for every length lookup below. When
            // GetVariable gives null for a field, that field's length checks are skipped and only
            // its empty-text check applies.
            ArrayOfVariable variable = Manager.Variable.GetVariables();
            string s = string.Empty;
            string info = string.Empty;

            // Only the scheme stored in RfidSettings is validated, and checks run in order with
            // the first failure returning true. For example, an empty GTIN combo stops before the
            // serial number is looked at. The filter checks after the switch run for every scheme.
            switch (MyData.RfidSettings.RFIDConfiguration)
            {
                case EnumRFIDConfiguration.SGTIN:
                    {
                        // Emptiness is judged by the combo's displayed Text. The blank first item
                        // from GetVariableItems has empty Content, so leaving that item selected
                        // counts as empty.
                        if (string.IsNullOrEmpty(cmbSGTINAI01Variable.Text))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_GTINEmpty),
                                MessageBoxButton.OK, null, "#AppName#");
                            cmbSGTINAI01Variable.Focus();
                            return true;
                        }
                        var item = variable.GetVariable(MyData.RfidSettings.SGTINSettings.VariableNumberGTIN);
                        if (item != null)
                        {
                            var length = item.Length;


                            // From level 5 the GTIN length must lie in the fixed range 11 to 14
                            // and the AI's own rule is not consulted. Length 10 or 15 fails and 11
                            // to 14 passes. Below level 5 the AISettingInfo length rule decides
                            // instead.
                            if (Manager.File.IsMLFileVersionAtLeast(5, EnumMLFileFormat.MLV6))
                            {
                                if (length < Const.AI.GTINMinLength || Const.AI.GTINMaxLength < length)
                                {
                                    // The label text names the field in the message with its
                                    // trailing colons trimmed, so "GTIN(AI01):" becomes
                                    // "GTIN(AI01)". A fixed name is used when the label is empty.
                                    info = lblSGTINAI01.Content.ToString();
                                    info = !string.IsNullOrEmpty(info) ? info.TrimEnd(':') : "GTIN(AI01)";
                                    MessageBoxBase.ShowWarnningLevelMessage(
                                        this.GetString(Const.ResourceKeys.MessageBoxText.W_AILengthSGTINAI01Mismatch,
                                            info, Const.AI.GTINMinLength, Const.AI.GTINMaxLength),
                                        MessageBoxButton.OK, null, "#AppName#");
                                    cmbSGTINAI01Variable.Focus();
                                    return true;
                                }
                            }
                            else
                            {
                                if (MyData.RfidSettings.SGTINSettings.AISettingInfoGTIN.DoVaridateLength(length) == false)
                                {
                                    // When the AI rule fails, level 3 and later files get a
                                    // length-mismatch message quoting the maximum of 14. Older
                                    // files fall through to the generic format error that quotes
                                    // the AI number.
                                    if (Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6))
                                    {
                                        info = lblSGTINAI01.Content.ToString();
                                        info = !string.IsNullOrEmpty(info) ? info.TrimEnd(':') : "GTIN(AI01)";
                                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_AILengthMismatch, info, Const.AI.GTINMaxLength),
                                             MessageBoxButton.OK, null, "#AppName#");
                                        cmbSGTINAI01Variable.Focus();
                                        return true;
                                    }

                                    // The AI number shown comes from the stored AISettingInfoGTIN,
                                    // which the GTIN selection handler copies from the common
                                    // settings.
                                    s = MyData.RfidSettings.SGTINSettings.AISettingInfoGTIN.AINumber;
                                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_AIFormatError, s),
                                        MessageBoxButton.OK, null, "#AppName#");
                                    cmbSGTINAI01Variable.Focus();
                                    return true;
                                }
                            }
                        }

                        // The serial number is checked only after the GTIN passes, so at most one
                        // warning is shown per call.
                        if (string.IsNullOrEmpty(cmbSerialNumberVariable.Text))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_SerialNumberEmpty),
                                MessageBoxButton.OK, null, "#AppName#");
                            cmbSerialNumberVariable.Focus();
                            return true;
                        }
                        item = variable.GetVariable(MyData.RfidSettings.SGTINSettings.VariableNumberSN);
                        if (item != null)
                        {
                            var length = item.Length;
                            // Two separate checks apply. At level 3 or later a length over 12
                            // fails first; for example, 13 is rejected here. After that,
                            // DoVaridateLength runs in every version, so a length within 12 can
                            // still fail the AI's own rule.
                            if (Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6) && length > Const.AI.SerialNumberMaxLength)
                            {
                                info = lblSerialNumber.Content.ToString();
                                info = !string.IsNullOrEmpty(info) ? info.TrimEnd(':') : "Serial number(AI21)";
                                MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_AILengthError, info, Const.AI.SerialNumberMaxLength),
                                     MessageBoxButton.OK, null, "#AppName#");
                                cmbSerialNumberVariable.Focus();
                                return true;
                            }

                            if (MyData.RfidSettings.SGTINSettings.AISettingInfoSN.DoVaridateLength(length) == false)
                            {
                                s = MyData.RfidSettings.SGTINSettings.AISettingInfoSN.AINumber;
                                MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_AIFormatError, s),
                                    MessageBoxButton.OK, null, "#AppName#");
                                cmbSerialNumberVariable.Focus();
                                return true;
                            }
                        }
                    }
                    break;

                // SSCC has no separate maximum check. Only a DoVaridateLength failure leads to a
                // message, and the file version decides which one: a mismatch message quoting 18
                // at level 3 or later, otherwise the format error.
                case EnumRFIDConfiguration.SSCC:
                    {
                        if (string.IsNullOrEmpty(cmbSSCCAI00Variable.Text))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_SSCCEmpty),
                                MessageBoxButton.OK, null, "#AppName#");
                            cmbSSCCAI00Variable.Focus();
                            return true;
                        }
                        var item = variable.GetVariable(MyData.RfidSettings.SSCCSettings.VariableNumber);
                        if (item != null)
                        {
                            var length = item.Length;
                            if (MyData.RfidSettings.SSCCSettings.AISettingInfo.DoVaridateLength(length) == false)
                            {
                                if (Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6))
                                {
                                    info = lblSSCCAI00.Content.ToString();
                                    info = !string.IsNullOrEmpty(info) ? info.TrimEnd(':') : "SSCC(AI00)";
                                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_AILengthMismatch, info, Const.AI.SSCCMaxLength),
                                         MessageBoxButton.OK, null, "#AppName#");
                                    cmbSSCCAI00Variable.Focus();
                                    return true;
                                }

                                s = MyData.RfidSettings.SSCCSettings.AISettingInfo.AINumber;
                                MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_AIFormatError, s),
                                    MessageBoxButton.OK, null, "#AppName#");
                                cmbSSCCAI00Variable.Focus();
                                return true;
                            }
                        }
                    }
                    break;

                // Same two-step pattern as the serial number: a hard maximum of 26 from level 3,
                // then the AI's own length rule in every version.
                case EnumRFIDConfiguration.GRAI:
                    {
                        if (string.IsNullOrEmpty(cmbGRAIAI8003Variable.Text))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_GRAIEmpty),
                                MessageBoxButton.OK, null, "#AppName#");
                            cmbGRAIAI8003Variable.Focus();
                            return true;
                        }
                        var item = variable.GetVariable(MyData.RfidSettings.GRAISettings.VariableNumber);
                        if (item != null)
                        {
                            var length = item.Length;
                            if (Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6) && length > Const.AI.GRAIMaxLength)
                            {
                                info = lblGRAIAI8003.Content.ToString();
                                info = !string.IsNullOrEmpty(info) ? info.TrimEnd(':') : "GRAI(AI8003)";
                                MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_AILengthError, info, Const.AI.GRAIMaxLength),
                                     MessageBoxButton.OK, null, "#AppName#");
                                cmbGRAIAI8003Variable.Focus();
                                return true;
                            }

                            if (MyData.RfidSettings.GRAISettings.AISettingInfo.DoVaridateLength(length) == false)
                            {
                                s = MyData.RfidSettings.GRAISettings.AISettingInfo.AINumber;
                                MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_AIFormatError, s),
                                    MessageBoxButton.OK, null, "#AppName#");
                                cmbGRAIAI8003Variable.Focus();
                                return true;
                            }
                        }
                    }
                    break;

                // Same as GRAI but with a maximum of 25. For example, a 26-character variable
                // fails the first check at level 3 or later.
                case EnumRFIDConfiguration.GIAI:
                    {
                        if (string.IsNullOrEmpty(cmbGIAIAI8004Variable.Text))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_GIAIEmpty),
                                MessageBoxButton.OK, null, "#AppName#");
                            cmbGIAIAI8004Variable.Focus();
                            return true;
                        }
                        var item = variable.GetVariable(MyData.RfidSettings.GIAISettings.VariableNumber);
                        if (item != null)
                        {
                            var length = item.Length;
                            if (Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6) && length > Const.AI.GIAIMaxLength)
                            {
                                info = lblGIAIAI8004.Content.ToString();
                                info = !string.IsNullOrEmpty(info) ? info.TrimEnd(':') : "GIAI(AI8004)";
                                MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_AILengthError, info, Const.AI.GIAIMaxLength),
                                     MessageBoxButton.OK, null, "#AppName#");
                                cmbGIAIAI8004Variable.Focus();
                                return true;
                            }

                            if (MyData.RfidSettings.GIAISettings.AISettingInfo.DoVaridateLength(length) == false)
                            {
                                s = MyData.RfidSettings.GIAISettings.AISettingInfo.AINumber;
                                MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_AIFormatError, s),
                                    MessageBoxButton.OK, null, "#AppName#");
                                cmbGIAIAI8004Variable.Focus();
                                return true;
                            }
                        }
                    }
                    break;
            }

            // Filter checks depend on the version. From level 3, a variable is needed only when
            // the RFID filter value is Variable; other enum values need none. Below level 3, a
            // filter value variable is always required.
            if (Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6))
            {
                if (MyData.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.Variable)
                {
                    if (string.IsNullOrEmpty(cmbFilterTargetVariable.Text))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_TargetVariableEmpty),
                            MessageBoxButton.OK, null, "#AppName#");
                        cmbFilterTargetVariable.Focus();
                        return true;
                    }
                    var item = variable.GetVariable(MyData.RfidSettings.VariableNumberFilterTargetVariable);
                    // The filter variable must be exactly one character long. A length of 2 fails,
                    // and a variable that cannot be found passes.
                    if (item != null && item.Length != 1)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_FilterValueLength),
                            MessageBoxButton.OK, null, "#AppName#");
                        cmbFilterTargetVariable.Focus();
                        return true;
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(cmbFilterValue.Text))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_FilterValueEmpty),
                        MessageBoxButton.OK, null, "#AppName#");
                    cmbFilterValue.Focus();
                    return true;
                }
                // For older files the filter comes from VariableNumberFilterValue, set by
                // cmbFilterValue, rather than from the filter target variable.
                var item = variable.GetVariable(MyData.RfidSettings.VariableNumberFilterValue);
                if (item != null && item.Length != 1)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_FilterValueLength),
                        MessageBoxButton.OK, null, "#AppName#");
                    cmbFilterValue.Focus();
                    return true;
                }
            }

            // Reached only when every check for the stored scheme and for the filter passed.
            return false;
        }

        /// <summary>
        /// バージョン互換用にデータを変更する
        /// </summary>
        public void SetVersionCompatible()
        {
            // Records in IsUseFilterTargetVariable whether the file is at level 3 or later. In
            // that case, with the filter value Variable, it mirrors the target variable into
            // VariableNumberFilterValue as a Clone, or clears it when there is no target. In other
            // cases VariableNumberFilterValue is left as it was.
            if (MyData != null && MyData.RfidSettings != null)
            {
                var isFilterTargetVariable = Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6);
                MyData.RfidSettings.IsUseFilterTargetVariable = isFilterTargetVariable;

                if (isFilterTargetVariable && MyData.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.Variable)
                {
                    if (MyData.RfidSettings.VariableNumberFilterTargetVariable != null)
                    {
                        MyData.RfidSettings.VariableNumberFilterValue = MyData.RfidSettings.VariableNumberFilterTargetVariable.Clone() as VariableNumber;
                    }
                    else
                    {
                        MyData.RfidSettings.VariableNumberFilterValue = null;
                    }
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// 変数リストを取得する
        /// </summary>
        /// <returns></returns>
        private List<ComboBoxEditItem> GetVariableItems()
        {
            //コンボボックスのアイテムを作成する
            List<ComboBoxEditItem> items = new List<ComboBoxEditItem>();

            // Starts with a blank item whose Tag is a new VariableNumber and whose Visibility is
            // Collapsed, then adds one item per variable returned by GetRfidVariable for this
            // panel's variable type and number. If anything throws, the list is cleared, so the
            // caller gets an empty list without even the blank item.
            try
            {
                //指定タグのアイテム一覧
                var variables = Manager.Variable.GetRfidVariable(Manager.Variable.GetSetVariableType(this), Manager.Variable.GetVariableNumber(this));
                //NULLを追加
                items.Add(new ComboBoxEditItem() { Tag = new VariableNumber(), Content = string.Empty, Visibility = Visibility.Collapsed });

                //変数をコンボボックスに追加する
                foreach (VariableItem variable in variables)
                {
                    // The Tag holds a Clone of the variable's Number and the Content its name. The
                    // selection handlers accept a selected value only when it is a VariableNumber.
                    items.Add(new ComboBoxEditItem() { Tag = variable.Number.Clone(), Content = variable.Name });
                }
            }
            catch (Exception ex)
            {
                items.Clear();
                this.HandleException(ex);
            }

            return items;
        }

        /// <summary>
        /// 会社コードを取得する
        /// </summary>
        /// <returns></returns>
        private List<ComboBoxEditItem> GetGS1CompanyPrefixDigitItems()
        {
            //コンボボックスのアイテムを作成する
            List<ComboBoxEditItem> items = new List<ComboBoxEditItem>();

            // Seven fixed choices with int tags 6 to 12 and matching display text; the try/catch
            // follows the same empty-on-failure pattern as GetVariableItems.
            try
            {
                items.Add(new ComboBoxEditItem() { Tag = 6, Content = "6" });
                items.Add(new ComboBoxEditItem() { Tag = 7, Content = "7" });
                items.Add(new ComboBoxEditItem() { Tag = 8, Content = "8" });
                items.Add(new ComboBoxEditItem() { Tag = 9, Content = "9" });
                items.Add(new ComboBoxEditItem() { Tag = 10, Content = "10" });
                items.Add(new ComboBoxEditItem() { Tag = 11, Content = "11" });
                items.Add(new ComboBoxEditItem() { Tag = 12, Content = "12" });
            }
            catch (Exception ex)
            {
                items.Clear();
                this.HandleException(ex);
            }

            return items;
        }

        /// <summary>
        /// データ仕様の表示切り替えを行う
        /// </summary>
        private void ShowDataSpec()
        {
            // The as-cast yields null both when nothing is selected and when the selected value is
            // not an EnumRFIDConfiguration, so the panel is left unchanged in either case.
            if ((cmbConfiguraron.SelectedValue as EnumRFIDConfiguration?) == null)
            {
                return;
            }

            //初期は一旦、全て非表示
            //チェック内容
            //①根拠：保持している変数は同時に2つ以上存在しない（仕様として保持するデータは一つのみ）
            //　判定：管理変数は常に1つのみ表示の為、OK
            //②根拠：設定内容によって排他的に表示、非表示の切替を行う
            //　判定：OK
            Visibility visibilitySGTIN = Visibility.Collapsed;
            // All four groups start collapsed and at most one is switched on. A configuration
            // value outside the four cases leaves every group hidden.
            Visibility visibilitySSCC = Visibility.Collapsed;
            Visibility visibilityGRAI = Visibility.Collapsed;
            Visibility visibilityGIAI = Visibility.Collapsed;
            switch ((EnumRFIDConfiguration)cmbConfiguraron.SelectedValue)
            {
                case EnumRFIDConfiguration.SGTIN:
                    visibilitySGTIN = Visibility.Visible;
                    break;

                case EnumRFIDConfiguration.SSCC:
                    visibilitySSCC = Visibility.Visible;
                    break;

                case EnumRFIDConfiguration.GRAI:
                    visibilityGRAI = Visibility.Visible;
                    break;

                case EnumRFIDConfiguration.GIAI:
                    visibilityGIAI = Visibility.Visible;
                    break;
            }
            // Each scheme's label, combo and information grid share one Visibility value, so the
            // visible controls always belong to a single scheme.
            this.lblSGTINAI01.Visibility = visibilitySGTIN;
            this.cmbSGTINAI01Variable.Visibility = visibilitySGTIN;
            this.lblSerialNumber.Visibility = visibilitySGTIN;
            this.cmbSerialNumberVariable.Visibility = visibilitySGTIN;
            this.lblSSCCAI00.Visibility = visibilitySSCC;
            this.cmbSSCCAI00Variable.Visibility = visibilitySSCC;
            this.lblGRAIAI8003.Visibility = visibilityGRAI;
            this.cmbGRAIAI8003Variable.Visibility = visibilityGRAI;
            this.lblGIAIAI8004.Visibility = visibilityGIAI;
            this.cmbGIAIAI8004Variable.Visibility = visibilityGIAI;

            this.grdSGTINInformation.Visibility = visibilitySGTIN;
            this.grdSSCCInformation.Visibility = visibilitySSCC;
            this.grdGRAIInformation.Visibility = visibilityGRAI;
            this.grdGIAIInformation.Visibility = visibilityGIAI;

            // Version level 3 switches the filter UI. Newer files show the enum combo
            // cmbRFIDFilterValue and hide the variable combo cmbFilterValue, and older files do
            // the reverse. The info text switches to match, the same split ShowMessageBox uses for
            // its filter checks.
            if (Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6))
            {
                this.cmbFilterValue.Visibility = Visibility.Collapsed;
                this.cmbRFIDFilterValue.Visibility = Visibility.Visible;
                this.txtInfoFilter.Text = this.GetString("FilterValueInformation.Text");
            }
            else
            {
                this.cmbFilterValue.Visibility = Visibility.Visible;
                this.cmbRFIDFilterValue.Visibility = Visibility.Collapsed;
                this.txtInfoFilter.Text = this.GetString("FilterValueVariableInformation.Text");
            }

            // Level 5 switches the GTIN info text, the same threshold at which ShowMessageBox
            // starts enforcing the 11 to 14 GTIN range.
            if (Manager.File.IsMLFileVersionAtLeast(5, EnumMLFileFormat.MLV6))
            {
                this.txtInfoAI01.Text = this.GetString("SGTINAI01Information2.Text");
            }
            else
            {
                this.txtInfoAI01.Text = this.GetString("SGTINAI01Information.Text");
            }

            // Called last because the filter target row depends on the version and the filter
            // combo, not on the scheme set above.
            this.ShowFilterTarget();
        }
        /// <summary>
        /// フィルター対象の変数を表示する
        /// </summary>
        private void ShowFilterTarget()
        {
            // Hidden for files below level 3 or when the filter is not Variable. Because ||
            // short-circuits, cmbRFIDFilterValue.SelectedValue is never cast in older files, where
            // that combo is collapsed.
            if (Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6) == false ||
                ((EnumRFIDFilterValue)this.cmbRFIDFilterValue.SelectedValue != EnumRFIDFilterValue.Variable))
            {
                this.lblFilterTargetValiable.Visibility = Visibility.Collapsed;
                this.cmbFilterTargetVariable.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lblFilterTargetValiable.Visibility = Visibility.Visible;
                this.cmbFilterTargetVariable.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// RFIDフィルター値の選択項目制御を行う
        /// </summary>
        private void SetRFIDFilterValuelFilter()
        {
            if (MyData == null || MyData.RfidSettings == null)
            {
                return;
            }

            // Limits the RFID filter choices to those allowed for the selected scheme. If the
            // stored filter value is not allowed, it is reset to AllOthers before the list is replaced,
            // so the bound value always has a matching item.
            Predicate<ComboBoxEditItem> oComboBoxFilter = null;
            // A full enum list is rebuilt on every call, so narrowing for one scheme never carries
            // over to the next.
            List<ComboBoxEditItem> items = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumRFIDFilterValue));

            // Reads the combo's current selection, not RfidSettings.RFIDConfiguration, so it
            // reflects a change before anything else reacts to it.
            switch ((EnumRFIDConfiguration)cmbConfiguraron.SelectedValue)
            {
                case EnumRFIDConfiguration.SGTIN:
                    oComboBoxFilter = delegate (ComboBoxEditItem o)
                    {
                        if ((EnumRFIDFilterValue)o.Tag == EnumRFIDFilterValue.RailVehicle)
                        {
                            return false;
                        }
                        return true;
                    };
                    // SGTIN allows every filter value except RailVehicle.
                    if (MyData.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.RailVehicle)
                    {
                        MyData.RfidSettings.RFIDFilterValue = EnumRFIDFilterValue.AllOthers;
                    }
                    break;

                case EnumRFIDConfiguration.SSCC:
                    oComboBoxFilter = delegate (ComboBoxEditItem o)
                    {
                        if ((EnumRFIDFilterValue)o.Tag == EnumRFIDFilterValue.RailVehicle ||
                            (EnumRFIDFilterValue)o.Tag == EnumRFIDFilterValue.POSItem ||
                            (EnumRFIDFilterValue)o.Tag == EnumRFIDFilterValue.InnerPack ||
                            (EnumRFIDFilterValue)o.Tag == EnumRFIDFilterValue.Component)
                        {
                            return false;
                        }
                        return true;
                    };
                    // SSCC excludes RailVehicle, POSItem, InnerPack and Component. A stored value of any of these
                    // becomes AllOthers.
                    if (MyData.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.RailVehicle ||
                        MyData.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.POSItem ||
                        MyData.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.InnerPack ||
                        MyData.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.Component)
                    {
                        MyData.RfidSettings.RFIDFilterValue = EnumRFIDFilterValue.AllOthers;
                    }
                    break;

                case EnumRFIDConfiguration.GRAI:
                    oComboBoxFilter = delegate (ComboBoxEditItem o)
                    {
                        if ((EnumRFIDFilterValue)o.Tag == EnumRFIDFilterValue.AllOthers ||
                            (EnumRFIDFilterValue)o.Tag == EnumRFIDFilterValue.Variable)
                        {
                            return true;
                        }
                        return false;
                    };
                    // GRAI allows only AllOthers and Variable.
                    if (MyData.RfidSettings.RFIDFilterValue != EnumRFIDFilterValue.AllOthers &&
                        MyData.RfidSettings.RFIDFilterValue != EnumRFIDFilterValue.Variable)
                    {
                        MyData.RfidSettings.RFIDFilterValue = EnumRFIDFilterValue.AllOthers;
                    }
                    break;

                case EnumRFIDConfiguration.GIAI:
                    oComboBoxFilter = delegate (ComboBoxEditItem o)
                    {
                        if ((EnumRFIDFilterValue)o.Tag == EnumRFIDFilterValue.AllOthers ||
                          (EnumRFIDFilterValue)o.Tag == EnumRFIDFilterValue.RailVehicle ||
                          (EnumRFIDFilterValue)o.Tag == EnumRFIDFilterValue.Variable)
                        {
                            return true;
                        }
                        return false;
                    };
                    // GIAI allows only AllOthers, RailVehicle and Variable.
                    if (MyData.RfidSettings.RFIDFilterValue != EnumRFIDFilterValue.AllOthers &&
                        MyData.RfidSettings.RFIDFilterValue != EnumRFIDFilterValue.RailVehicle &&
                        MyData.RfidSettings.RFIDFilterValue != EnumRFIDFilterValue.Variable)
                    {
                        MyData.RfidSettings.RFIDFilterValue = EnumRFIDFilterValue.AllOthers;
                    }
                    break;
            }

            if (oComboBoxFilter != null)
            {
                // The predicate is null only when the configuration matches none of the four
                // cases, and then the full enum list is kept.
                items = items.Where(o => oComboBoxFilter(o)).ToList();
            }

            this.RFIDFilterValueItems = items;
        }

        #endregion

        #region Events

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Builds the lists only on the first successful load. Later Loaded events, for
                // example after the control is reattached, keep the existing lists and selections.
                if (m_bInitialLoad == false)
                {
                    // Leaves the flag false, so a DataContext that arrives later can still trigger
                    // this setup through UserControl_DataContextChanged.
                    if (MyData == null)
                    {
                        return;
                    }
                    // All item lists are assigned before ShowDataSpec and
                    // SetRFIDFilterValuelFilter. Those two read combo selections, which need items
                    // before they can hold a value.
                    this.ConfigurationItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumRFIDConfiguration));
                    this.GTINVariableItems = GetVariableItems();
                    this.SerialNumberVariableItems = GetVariableItems();
                    this.SSCCVariableItems = GetVariableItems();
                    this.GRAIVariableItems = GetVariableItems();
                    this.GIAIVariableItems = GetVariableItems();
                    this.GS1CompanyPrefixDigitItems = GetGS1CompanyPrefixDigitItems();
                    this.FilterValueItems = GetVariableItems();
                    // This full list lasts only until SetRFIDFilterValuelFilter below swaps in the
                    // subset for the selected scheme.
                    this.RFIDFilterValueItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumRFIDFilterValue));
                    this.FilterTargetVariableItems = GetVariableItems();

                    this.ShowDataSpec();
                    this.SetRFIDFilterValuelFilter();
                }
            }
            catch (Exception ex)
            {
                // Errors are reported through HandleException instead of being rethrown, and the
                // finally block still marks the load as done.
                this.HandleException(ex);
            }
            finally
            {
                // This runs in finally, so the flag becomes true even after an exception, but not
                // on the early return on a null MyData. Any later Loaded event then skips building
                // the item lists.
                if (MyData != null)
                {
                    m_bInitialLoad = true;
                }
            }
        }

        /// <summary>
        /// Ensures RfidSettings and all four scheme settings objects exist. Only missing ones are
        /// created, so existing data is kept. This lets ShowMessageBox and the handlers dereference
        /// them without checks of their own.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                //変数データなし、無処理
                if (MyData == null)
                {
                    return;
                }
                //設定インスタンスなし、生成
                if (MyData.RfidSettings == null)
                {
                    MyData.RfidSettings = new RfidSettings();
                }
                if (MyData.RfidSettings.SGTINSettings == null)
                {
                    MyData.RfidSettings.SGTINSettings = new SGTINSettings();
                }
                if (MyData.RfidSettings.SSCCSettings == null)
                {
                    MyData.RfidSettings.SSCCSettings = new SSCCSettings();
                }
                if (MyData.RfidSettings.GRAISettings == null)
                {
                    MyData.RfidSettings.GRAISettings = new GRAISettings();
                }
                if (MyData.RfidSettings.GIAISettings == null)
                {
                    MyData.RfidSettings.GIAISettings = new GIAISettings();
                }
                // Runs the setup that Loaded skipped when the data arrived after loading.
                if (!m_bInitialLoad && this.IsLoaded)
                {
                    // Passes null event arguments, which UserControl_Loaded never reads.
                    UserControl_Loaded(this, null);
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// [RFID設定]：[設定]：コンボボックス制御制御イベント
        /// </summary>
        private void cmbConfiguraron_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                //初期表示未完了は何もしない
                if (m_bInitialLoad == false)
                {
                    return;
                }

                //データ仕様の表示切り替えを行う
                this.ShowDataSpec();
                // Refiltering can also rewrite the stored RFIDFilterValue to AllOthers when the
                // new scheme does not allow it.
                this.SetRFIDFilterValuelFilter();
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }
        #region Undo制御

        /// <summary>
        /// Backup and Commit bracket each control update so the dialog's undo manager records one
        /// step per change.
        /// </summary>
        private void Updating(object sender, EventArgs e)
        {
            // コントロールの値更新前。
            DialogUndoRedoManager.Backup(this);
        }

        private void Updated(object sender, EventArgs e)
        {
            // コントロールの値更新後。
            Manager.Variable.SetEditVariableLength(this);
            // The variable length is recalculated before Commit, so the committed step follows
            // SetEditVariableLength.
            DialogUndoRedoManager.Commit(this);
        }
        #endregion Undo制御

        /// <summary>
        /// GTIN（AI=01）：コンボボックス制御制御イベント
        /// </summary>
        private void cmbSGTINAI01Variable_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                //初期表示未完了は何もしない
                if (m_bInitialLoad == false)
                {
                    return;
                }
                // Only a VariableNumber is accepted; a null selection or any other value type
                // leaves the settings unchanged.
                if (cmbSGTINAI01Variable.SelectedValue is VariableNumber)
                {
                    VariableNumber varr = cmbSGTINAI01Variable.SelectedValue as VariableNumber;
                    var item = (this.DataContext as VariableItem);
                    if (item.RfidSettings.SGTINSettings != null)
                    {
                        item.RfidSettings.SGTINSettings.VariableNumberGTIN = varr;
                        // The GTIN AI's number, length, format check and special type are copied
                        // field by field into the existing AISettingInfoGTIN. If the common
                        // settings have no entry for "01", the old AI info stays while the new
                        // variable number is still stored.
                        AISettingInfo ai = Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo(Const.AI.GTIN);
                        if (ai != null)
                        {
                            item.RfidSettings.SGTINSettings.AISettingInfoGTIN.AINumber = ai.AINumber;
                            item.RfidSettings.SGTINSettings.AISettingInfoGTIN.AILength = ai.AILength;
                            item.RfidSettings.SGTINSettings.AISettingInfoGTIN.CheckFormat = ai.CheckFormat;
                            item.RfidSettings.SGTINSettings.AISettingInfoGTIN.SpacialTypeAI = ai.SpacialTypeAI;
                        }
                        // Runs after the write whether or not the AI info was found, so the edited
                        // variable's length always follows the new selection.
                        Manager.Variable.SetEditVariableLength(this);
                    }

                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }
        /// <summary>
        /// Serial Number（AI=21）：コンボボックス制御制御イベント
        /// </summary>
        private void cmbSerialNumberVariable_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                //初期表示未完了は何もしない
                if (m_bInitialLoad == false)
                {
                    return;
                }

                if (cmbSerialNumberVariable.SelectedValue is VariableNumber)
                {
                    VariableNumber varr = cmbSerialNumberVariable.SelectedValue as VariableNumber;
                    var item = (this.DataContext as VariableItem);
                    if (item.RfidSettings.SGTINSettings != null)
                    {
                        // Same pattern as the GTIN handler, writing VariableNumberSN and the AI
                        // info looked up for "21" into AISettingInfoSN.
                        item.RfidSettings.SGTINSettings.VariableNumberSN = varr;
                        AISettingInfo ai = Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo(Const.AI.SerialNumber);
                        if (ai != null)
                        {
                            item.RfidSettings.SGTINSettings.AISettingInfoSN.AINumber = ai.AINumber;
                            item.RfidSettings.SGTINSettings.AISettingInfoSN.AILength = ai.AILength;
                            item.RfidSettings.SGTINSettings.AISettingInfoSN.CheckFormat = ai.CheckFormat;
                            item.RfidSettings.SGTINSettings.AISettingInfoSN.SpacialTypeAI = ai.SpacialTypeAI;
                        }
                        Manager.Variable.SetEditVariableLength(this);
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }
        /// <summary>
        /// SSCC（AI=00）：コンボボックス制御制御イベント
        /// </summary>
        private void cmbSSCCAI00Variable_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                //初期表示未完了は何もしない
                if (m_bInitialLoad == false)
                {
                    return;
                }
                if (cmbSSCCAI00Variable.SelectedValue is VariableNumber)
                {
                    VariableNumber varr = cmbSSCCAI00Variable.SelectedValue as VariableNumber;
                    var item = (this.DataContext as VariableItem);
                    if (item.RfidSettings.SSCCSettings != null)
                    {
                        // Same pattern for SSCC: the number goes into SSCCSettings.VariableNumber
                        // and the "00" AI info into its AISettingInfo.
                        item.RfidSettings.SSCCSettings.VariableNumber = varr;
                        AISettingInfo ai = Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo(Const.AI.SSCC);
                        if (ai != null)
                        {
                            item.RfidSettings.SSCCSettings.AISettingInfo.AINumber = ai.AINumber;
                            item.RfidSettings.SSCCSettings.AISettingInfo.AILength = ai.AILength;
                            item.RfidSettings.SSCCSettings.AISettingInfo.CheckFormat = ai.CheckFormat;
                            item.RfidSettings.SSCCSettings.AISettingInfo.SpacialTypeAI = ai.SpacialTypeAI;
                        }
                        Manager.Variable.SetEditVariableLength(this);
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }
        /// <summary>
        /// GRAI（AI=8003）：コンボボックス制御制御イベント
        /// </summary>
        private void cmbGRAIAI8003Variable_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                //初期表示未完了は何もしない
                if (m_bInitialLoad == false)
                {
                    return;
                }
                if (cmbGRAIAI8003Variable.SelectedValue is VariableNumber)
                {
                    VariableNumber varr = cmbGRAIAI8003Variable.SelectedValue as VariableNumber;
                    var item = (this.DataContext as VariableItem);
                    if (item.RfidSettings.GRAISettings != null)
                    {
                        // Same pattern for GRAI with AI "8003". The copied AI info is what
                        // ShowMessageBox later checks with DoVaridateLength.
                        item.RfidSettings.GRAISettings.VariableNumber = varr;
                        AISettingInfo ai = Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo(Const.AI.GRAI);
                        if (ai != null)
                        {
                            item.RfidSettings.GRAISettings.AISettingInfo.AINumber = ai.AINumber;
                            item.RfidSettings.GRAISettings.AISettingInfo.AILength = ai.AILength;
                            item.RfidSettings.GRAISettings.AISettingInfo.CheckFormat = ai.CheckFormat;
                            item.RfidSettings.GRAISettings.AISettingInfo.SpacialTypeAI = ai.SpacialTypeAI;
                        }
                        Manager.Variable.SetEditVariableLength(this);
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        ///GIAI（AI＝8004）：コンボボックス制御制御イベント
        /// </summary>
        private void cmbGIAIAI8004Variable_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                //初期表示未完了は何もしない
                if (m_bInitialLoad == false)
                {
                    return;
                }
                if (cmbGIAIAI8004Variable.SelectedValue is VariableNumber)
                {
                    VariableNumber varr = cmbGIAIAI8004Variable.SelectedValue as VariableNumber;
                    var item = (this.DataContext as VariableItem);
                    if (item.RfidSettings.GIAISettings != null)
                    {
                        // Same pattern for GIAI with AI "8004", writing into GIAISettings.
                        item.RfidSettings.GIAISettings.VariableNumber = varr;
                        AISettingInfo ai = Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo(Const.AI.GIAI);
                        if (ai != null)
                        {
                            item.RfidSettings.GIAISettings.AISettingInfo.AINumber = ai.AINumber;
                            item.RfidSettings.GIAISettings.AISettingInfo.AILength = ai.AILength;
                            item.RfidSettings.GIAISettings.AISettingInfo.CheckFormat = ai.CheckFormat;
                            item.RfidSettings.GIAISettings.AISettingInfo.SpacialTypeAI = ai.SpacialTypeAI;
                        }
                        Manager.Variable.SetEditVariableLength(this);
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }
        /// <summary>
        /// フィルター値：コンボボックス制御制御イベント
        /// </summary>
        private void cmbFilterValue_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                //初期表示未完了は何もしない
                if (m_bInitialLoad == false)
                {
                    return;
                }
                if (cmbFilterValue.SelectedValue is VariableNumber)
                {
                    VariableNumber varr = cmbFilterValue.SelectedValue as VariableNumber;
                    var item = (this.DataContext as VariableItem);
                    if (item.RfidSettings != null)
                    {
                        // The filter value variable has no AI info, so only the number is stored
                        // before the length is recalculated.
                        item.RfidSettings.VariableNumberFilterValue = varr;
                        Manager.Variable.SetEditVariableLength(this);
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }
        /// <summary>
        /// RFIDフィルター値：コンボボックス制御制御イベント
        /// </summary>
        private void cmbRFIDFilterValue_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                //初期表示未完了は何もしない
                if (m_bInitialLoad == false)
                {
                    return;
                }

                // RFIDフィルター値
                this.ShowFilterTarget();
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }
        /// <summary>
        /// RFIDフィルタ対象変数：コンボボックス制御制御イベント
        /// </summary>
        private void cmbFilterTargetVariable_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                //初期表示未完了は何もしない
                if (m_bInitialLoad == false)
                {
                    return;
                }
                if (cmbFilterTargetVariable.SelectedValue is VariableNumber)
                {
                    VariableNumber varr = cmbFilterTargetVariable.SelectedValue as VariableNumber;
                    var item = (this.DataContext as VariableItem);
                    if (item.RfidSettings != null)
                    {
                        // Stores the target variable that ShowMessageBox checks for a length of 1
                        // and that SetVersionCompatible copies into VariableNumberFilterValue.
                        item.RfidSettings.VariableNumberFilterTargetVariable = varr;
                        Manager.Variable.SetEditVariableLength(this);
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }
        #endregion
    }
}
