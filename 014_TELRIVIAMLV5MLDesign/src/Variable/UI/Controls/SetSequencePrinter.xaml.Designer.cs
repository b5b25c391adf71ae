#pragma warning disable 1591

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls {
    using System;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    
    
    /// <summary>
    /// SetSequencePrinter
    /// </summary>
    public partial class SetSequencePrinter : TELRIVIA.MLV5.Controls.LingualUserControl, System.Windows.Markup.IComponentConnector {

        private static class Const
        {
            public struct ResourceKeys
            {
                public struct ItemName
                {
                    public const string SameValuePrintNumber = "ItemName.SameValuePrintNumber";
                    public const string Increments = "ItemName.Increments";
                }
                public struct MessageBoxText
                {
                    public const string W_StartValue = "MessageBoxText.W_StartValue";
                }
            }
        }

        public static readonly global::System.Windows.DependencyProperty BaseTypeItemsProperty = global::System.Windows.DependencyProperty.Register
            (   "BaseTypeItems",
                typeof(global::System.Collections.Generic.List<global::DevExpress.Xpf.Editors.ComboBoxEditItem>),
                typeof(global::TELRIVIA.MLV5.MLDesign.Variable.UI.Controls.SetSequencePrinter),
                new global::System.Windows.PropertyMetadata( (PropertyChangedCallback)null )
            );
        public global::System.Collections.Generic.List<global::DevExpress.Xpf.Editors.ComboBoxEditItem> BaseTypeItems
        {
            get { return (global::System.Collections.Generic.List<global::DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(BaseTypeItemsProperty); }
            private set { SetValue(BaseTypeItemsProperty, value); }
        }

        public bool m_bInitialLoad = false;

        public SetSequencePrinter()
        {
            this.InitializeComponent();

            {
                BaseTypeItems =
                    TELRIVIA.MLV5.Common.Variable.DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(
                    typeof(TELRIVIA.MLV5.Common.Variable.EnumSequenceBaseType)
                    );

                LibUI.SetVisibilityItemSource(
                    BaseTypeItems,
                    TELRIVIA.MLV5.Common.Variable.EnumSequenceBaseType.Base36,
                    Visibility.Collapsed
                    );
                LibUI.SetVisibilityItemSource(
                    BaseTypeItems,
                    TELRIVIA.MLV5.Common.Variable.EnumSequenceBaseType.Other,
                    Visibility.Collapsed
                    );
            }
        }

#pragma warning disable 1591
		
        private Common.Variable.Data.SequencePrinterSettings MyData
        {
            get { return DataContext as Common.Variable.Data.SequencePrinterSettings; }
        }

        public bool ShowMessageBox()
        {
            if (MLDesign.Manager.File.IsMLFileVersionAtLeast(
                7,
                Common.App.EnumMLFileFormat.MLV6
                ))
            {
                if (this.txtStartValueExpansion.ShowMessageBox()) { return true; }
            }
            else
            {
                if (this.txtStartValue.ShowMessageBox()) { return true; }
            }
            if (this.spnSameValuePrintNumber.ShowMessageBox()) { return true; }
            if (this.spnIncrements.ShowMessageBox()) { return true; }

            return false;
        }

        /// <summary>
        /// 基数を取得します。変数として扱いベースが変化する場合は false を返します。
        /// </summary>
        /// <param name="nBase"></param>
        /// <returns></returns>
        private bool GetBase(out int nBase)
        {
            nBase = 10;

            if (null == MyData)
            {
                return false;
            }

            switch ( MyData.BaseType )
            {
                case Common.Variable.EnumSequenceBaseType.Base10:
                    nBase = 10;
                    break;
                case Common.Variable.EnumSequenceBaseType.Base16:
                    nBase = 16;
                    break;
                case Common.Variable.EnumSequenceBaseType.Base36:
                    return false;
                case Common.Variable.EnumSequenceBaseType.Other:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// ファイルバージョンに応じて表示する項目を変更します。
        /// </summary>
        private void SetStartValueVisibility()
        {
            if (MLDesign.Manager.File.IsMLFileVersionAtLeast(
                7,
                Common.App.EnumMLFileFormat.MLV6
                ))
            {
                this.txtStartValue.Visibility = Visibility.Collapsed;
                this.txtStartValueExpansion.Visibility = Visibility.Visible;
                this.lblStartValueDigit.Visibility = Visibility.Visible;
            }
            else
            {
                this.txtStartValue.Visibility = Visibility.Visible;
                this.txtStartValueExpansion.Visibility = Visibility.Collapsed;
                this.lblStartValueDigit.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// <para>Display the length of the serial number expansion setting item.</para>
        /// <para>シリアルナンバー拡張設定の値の桁数を表示する。</para>
        /// </summary>
        private void UpdateStartValueLength(bool bInitial = false)
        {
            if (null == MyData)
            {
                return;
            }

            int nLength = 0;

            if (bInitial)
            {
                if (!string.IsNullOrEmpty(MyData.StartValue))
                {
                    nLength =
                        new MLEncoding(
                            MLDesign.Manager.File.CodePageName
                            ).LenB(MyData.StartValue);
                }
            }
            else
            {
                if (null != this.txtStartValueExpansion.EditText)
                {
                    nLength = 
                        new MLEncoding(
                            MLDesign.Manager.File.CodePageName
                            ).LenB(this.txtStartValueExpansion.EditText.ToString());
                }
            }

            this.lblStartValueDigit.Content = string.Format(
                GetString("StartValueDigit.Content"),
                nLength);
        }

        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!this.m_bInitialLoad)
                {
                    if (null == MyData)
                    {
                        return;
                    }

                    this.SetStartValueVisibility();
                    this.UpdateStartValueLength(true);
                }
            }
            catch(Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                this.m_bInitialLoad = true;
            }
        }

        void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.SetStartValueVisibility();
            this.UpdateStartValueLength();
        }

        private void txtStartValue_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (null == MyData)
            {
                e.IsValid = true;
                return;
            }

            this.UpdateStartValueLength();

            if (MLDesign.Manager.File.IsMLFileVersionAtLeast(
                7,
                Common.App.EnumMLFileFormat.MLV6
                ))
            {
                if (Common.Variable.Data.SequencePrinterSettings.DoValidateStartValueExpansion(this.MyData.BaseType, e.Value as string, out _))
                {
                    e.IsValid = true;
                    return;
                }
            }
            else
            {
                if (Common.Variable.Data.SequencePrinterSettings.DoValidateStartValue(this.MyData.BaseType, e.Value as string, out _))
                {
                    e.IsValid = true;
                    return;
                }
            }

            e.IsValid = false;
            e.SetError(
                GetString(Const.ResourceKeys.MessageBoxText.W_StartValue), 
                DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning
                );
        }

        private void spnSameValuePrintNumber_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            int min = 1;
            int max = 4;

            string strMessage;

            EnumValidateResult result = LibUI.ValidateNumber(
                e.Value,
                (decimal)min,
                (decimal)max,
                this.spnSameValuePrintNumber.MinValue,
                this.spnSameValuePrintNumber.MaxValue,
                GetString(Const.ResourceKeys.ItemName.SameValuePrintNumber),
                out strMessage);

            if (result != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(strMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        private void spnIncrements_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            int min = 1;
            int max = 4;

            string strMessage;

            EnumValidateResult result = LibUI.ValidateNumber(
                e.Value,
                (decimal)min,
                (decimal)max,
                this.spnIncrements.MinValue,
                this.spnIncrements.MaxValue,
                GetString(Const.ResourceKeys.ItemName.Increments),
                out strMessage);

            if (result != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(strMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        private void Updating(object sender, System.EventArgs e)
        {
            TELRIVIA.MLV5.Controls.DialogUndoRedoManager.Backup(this);
        }

        private void Updated(object sender, System.EventArgs e)
        {
            TELRIVIA.MLV5.Controls.DialogUndoRedoManager.Commit(this);

            if ( null == MyData || null == sender )
            {
                return;
            }

            if (MLDesign.Manager.File.IsMLFileVersionAtLeast(
                7,
                Common.App.EnumMLFileFormat.MLV6
                ))
            {
                if (sender != this.txtStartValueExpansion && sender != this.cmbBaseType)
                {
                    return;
                }

                this.MyData.ExecuteForwardCompatibleExpansion();

                if (sender == this.cmbBaseType)
                {
                    this.txtStartValueExpansion.DoValidate();
                }
            }
            else
            {
                if (sender != this.txtStartValue && sender != this.cmbBaseType)
                {
                    return;
                }

                this.MyData.ExecuteForwardCompatible();

                if (sender == this.cmbBaseType)
                {
                    this.txtStartValue.DoValidate();
                }
            }
        }
    }
}

#pragma warning restore 1591
