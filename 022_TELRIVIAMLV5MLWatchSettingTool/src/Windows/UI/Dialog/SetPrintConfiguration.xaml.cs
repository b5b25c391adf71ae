using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Editors;

using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchLibrary.Application;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.MLWatchUILibrary.Application;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog
{
    /// <summary>
    /// SetPrintConfiguration.xaml の相互作用ロジック
    /// </summary>
    public partial class SetPrintConfiguration : ThemedWindowBase
    {
        #region Propertyを依存関係プロパティで実装
        /// <summary>
        /// Item lists are dependency properties so the combo boxes in the XAML can bind to them
        /// through a RelativeSource to the window.
        /// </summary>
        private static readonly DependencyProperty EjectCutLastRecordItemsProperty = DependencyProperty.Register("EjectCutLastRecordItems", typeof(List<ComboBoxEditItem>), typeof(SetPrintConfiguration), new PropertyMetadata());
        private static readonly DependencyProperty DividePrintJobItemsProperty = DependencyProperty.Register("DividePrintJobItems", typeof(List<ComboBoxEditItem>), typeof(SetPrintConfiguration), new PropertyMetadata());
        #endregion

        #region コンストラクタ
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public SetPrintConfiguration(FolderInfo FolderInfo)
        {
            InitializeComponent();

            // 表示
            this.SetUiString();
            // The item lists must exist before SelectedValue is set below, or the selection would
            // not find a matching Tag.
            this.CreateEjectCutLastRecordItems();
            this.CreateDividePrintJobItems();

            // SelectedValue matches on Tag, which holds the enum values. A value with no matching
            // item leaves nothing selected.
            this.drpEjectCutLastRecord.SelectedValue = FolderInfo.EjectCutLastRecord;
            this.drpDividePrintJob.SelectedValue = FolderInfo.DividePrintJob;

            // Both options start enabled, and each rule below only turns them off.
            bool bEnableCurrentLabelFormat = true;
            bool bEnableDevice = true;

            if (FolderInfo.MLFileSettingType == EnumMLFileSettingType.Fixed)
            {
                // A Fixed setting with no file disables both options.
                if (FolderInfo.MLFile == null)
                {
                    bEnableCurrentLabelFormat = false;
                    bEnableDevice = false;
                }
                else
                {
                    // For a TelriviaPrinter design, only eject/cut applies. For a ColorPrinter design, only job
                    // division applies.
                    if (FolderInfo.MLFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                    {
                        bEnableCurrentLabelFormat = false;
                    }
                    else if (FolderInfo.MLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                    {
                        bEnableDevice = false;
                    }
                }
            }
            else if (FolderInfo.MLFileSettingType == EnumMLFileSettingType.Data)
            {
                // The Data setting type never allows job division.
                bEnableCurrentLabelFormat = false;
            }

            // With Data or CloudPrinter destinations, job division is disabled whatever the file
            // setting.
            if (FolderInfo.DestinationSettings.Type == EnumDestinationType.Data
                || FolderInfo.DestinationSettings.Type == EnumDestinationType.CloudPrinter)
            {
                bEnableCurrentLabelFormat = false;
            }

            // The label's enabled state follows its editor, so disabled options look greyed out
            // together.
            this.drpDividePrintJob.IsEnabled = bEnableCurrentLabelFormat;
            this.lblDividePrintJob.IsEnabled = bEnableCurrentLabelFormat;

            this.drpEjectCutLastRecord.IsEnabled = bEnableDevice;
            this.lblEjectCutLastRecord.IsEnabled = bEnableDevice;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 排出カット選択項目
        /// </summary>
        private List<ComboBoxEditItem> EjectCutLastRecordItems
        {
            get { return this.GetValue(EjectCutLastRecordItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(EjectCutLastRecordItemsProperty, value); }
        }

        /// <summary>
        /// 印刷ジョブ分割選択項目
        /// </summary>
        private List<ComboBoxEditItem> DividePrintJobItems
        {
            get { return this.GetValue(DividePrintJobItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(DividePrintJobItemsProperty, value); }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// Returns the selections and whether each option was enabled, so the caller can ignore a
        /// disabled option's value.
        /// </summary>
        public void GetData(out EnumEjectCutLastRecord eEjectCutLastRecord, out bool bEnabledEjectCutLastRecord
            , out bool bEnabledDividePrintJob, out EnumDividePrintJob eDividePrintJob)
        {
            // The defaults None and Layout apply when nothing is selected.
            eEjectCutLastRecord = EnumEjectCutLastRecord.None;

            bEnabledEjectCutLastRecord = this.drpEjectCutLastRecord.IsEnabled;
            bEnabledDividePrintJob = this.drpDividePrintJob.IsEnabled;

            eDividePrintJob = EnumDividePrintJob.Layout;

            // The type check guards against a null or unexpected SelectedValue before the cast.
            if (this.drpEjectCutLastRecord.SelectedValue is EnumEjectCutLastRecord)
            {
                eEjectCutLastRecord = (EnumEjectCutLastRecord)this.drpEjectCutLastRecord.SelectedValue;
            }

            if (this.drpDividePrintJob.SelectedValue is EnumDividePrintJob)
            {
                eDividePrintJob = (EnumDividePrintJob)this.drpDividePrintJob.SelectedValue;
            }
        }

        /// <summary>
        /// ダイアログのラベル、ボタンの表示文字列を読み込む
        /// </summary>
        private void SetUiString()
        {
            this.Title = SetPrintConfigurationString.Title;

            this.ctlContent.GuideText = SetPrintConfigurationString.GuideText;

            this.lblEjectCutLastRecord.Content = SetPrintConfigurationString.EjectCutLabel;
            this.lblDividePrintJob.Content = SetPrintConfigurationString.DividePrintJobLabel;
            this.btnOK.Content = SetPrintConfigurationString.OkButtonContent;
            this.btnCancel.Content = SetPrintConfigurationString.CancelButtonContent;

            base.HelpId = HelpIdDictionary.SetPrintConfigurationDialog;
        }

        /// <summary>
        /// 排出カット表示テキストを作成
        /// </summary>
        private void CreateEjectCutLastRecordItems()
        {
            // 初期化
            this.EjectCutLastRecordItems = new List<ComboBoxEditItem>();

            // Itemsを作成
            this.EjectCutLastRecordItems.Add(
                new ComboBoxEditItem
                {
                    Content = SetPrintConfigurationString.EjectCutLastRecordNone,
                    Tag = EnumEjectCutLastRecord.None
                });
            // The order of items here is the order shown in the drop-down.
            this.EjectCutLastRecordItems.Add(
                new ComboBoxEditItem
                {
                    Content = SetPrintConfigurationString.EjectCutLastRecordFile,
                    Tag = EnumEjectCutLastRecord.File
                });
        }

        /// <summary>
        /// 印刷ジョブ分割表示テキストを作成
        /// </summary>
        private void CreateDividePrintJobItems()
        {
            // 初期化
            this.DividePrintJobItems = new List<ComboBoxEditItem>();

            // Itemsを作成
            this.DividePrintJobItems.Add(
                new ComboBoxEditItem
                {
                    Content = SetPrintConfigurationString.DividePrintJobLayout,
                    Tag = EnumDividePrintJob.Layout
                });
            // Options are listed as Layout, File, Record, then CopyCount. The enum values sit in
            // Tag.
            this.DividePrintJobItems.Add(
                new ComboBoxEditItem
                {
                    Content = SetPrintConfigurationString.DividePrintJobFile,
                    Tag = EnumDividePrintJob.File
                });
            this.DividePrintJobItems.Add(
                new ComboBoxEditItem
                {
                    Content = SetPrintConfigurationString.DividePrintJobRecord,
                    Tag = EnumDividePrintJob.Record
                });
            this.DividePrintJobItems.Add(
                new ComboBoxEditItem
                {
                    Content = SetPrintConfigurationString.DividePrintJobCopyCount,
                    Tag = EnumDividePrintJob.CopyCount
                });
        }
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// OKボタンが押下された時の処理。
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // No validation is needed, because both fields are fixed lists.
            base.DialogResult = true;
            base.Close();
        }

        /// <summary>
        /// 「ヘルプ」ボタン押下時
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Help failures are shown as a warning and do not close the dialog.
                Common.App.Data.HelpInfo.ShowHelp(base.HelpId);
            }
            catch (Exception error)
            {
                MessageBoxBase.ShowWarnningLevelMessage(error.Message, MessageBoxButton.OK, null);
            }
        }
        #endregion
    }
}
