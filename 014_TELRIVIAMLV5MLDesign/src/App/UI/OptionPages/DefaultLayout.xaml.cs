/*
 * Lets the user edit the default label layout from the options screen by hosting the myLayoutParam
 * editor and feeding it the DesignSettings held in the Option data context. The constructor fills
 * three combo item lists from enums. On Load, the page binds the editor, sets option edit mode,
 * passes the default file format and version, applies visibility rules and subscribes to
 * DeviceType changes; Unload removes that subscription. Changes to the format or version combo
 * re-filter the version choices, push the new pair into the editor's FormatFileVersionData,
 * refresh its sheets and controls, and switch the printer model to match.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.App;
using TELRIVIA.MLV5.MLDesign.App.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.App.UI.OptionPages
{
    /// <summary>
    /// Default Layout in Options
    /// </summary>
    public partial class DefaultLayout : Controls.LingualUserControl
    {
        /// <summary>
        /// These dependency properties are registered without metadata, so each stays null until
        /// the constructor assigns its list.
        /// </summary>
        public static readonly DependencyProperty DeviceTypeItemsProperty = DependencyProperty.Register("DeviceTypeItems", typeof(List<ComboBoxEditItem>), typeof(DefaultLayout), null);
        public static readonly DependencyProperty OutputFileVersionItemsProperty = DependencyProperty.Register("OutputFileVersionItems", typeof(List<ComboBoxEditItem>), typeof(DefaultLayout), null);
        public static readonly DependencyProperty MLFileFormatItemsProperty = DependencyProperty.Register("MLFileFormatItemsProperty", typeof(List<ComboBoxEditItem>), typeof(DefaultLayout), null);

        /// <summary>
        /// Constructer Method
        /// </summary>
        public DefaultLayout()
        {
            InitializeComponent();
            this.DeviceTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumDeviceType));
            this.OutputFileVersionItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumMLFileVersion));
            this.MLFileFormatItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumMLFileFormat));
        }

        /// <summary>
        /// ディバイスタイプ
        /// </summary>
        public List<ComboBoxEditItem> DeviceTypeItems
        {
            // The `as` conversion gives null instead of throwing when the stored value is not a
            // list; the other two getters cast directly.
            get { return GetValue(DeviceTypeItemsProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(DeviceTypeItemsProperty, value); }
        }
        /// <summary>
        /// Serial Output File Version List
        /// </summary>
        public List<ComboBoxEditItem> OutputFileVersionItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(OutputFileVersionItemsProperty); }
            private set { SetValue(OutputFileVersionItemsProperty, value); }
        }
        /// <summary>
        /// Serial Output File Format Version List
        /// </summary>
        public List<ComboBoxEditItem> MLFileFormatItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(MLFileFormatItemsProperty); }
            set { SetValue(MLFileFormatItemsProperty, value); }
        }

        /// <summary>
        /// View Data(Map Function)
        /// </summary>
        public DesignSettings MyData
        {
            get
            {
                // Before MyLoad sets the editor's DataContext, or when it is not a DesignSettings,
                // each call returns a new detached instance, so anything written through it is not
                // kept.
                if (myLayoutParam.DataContext is DesignSettings)
                {
                    return myLayoutParam.DataContext as DesignSettings;
                }//if
                return new DesignSettings();
            }//get
        }

        /// <summary>
        /// Default Layout Setting(Map Function)
        /// </summary>
        public Option.DefaultLayoutParam MyDefaultLayout
        {
            get
            {
                // If the data context is not an Option or has no DefaultLayout, a new default
                // parameter object is returned on every call, and changes to it are not stored.
                Option oData = base.DataContext as Option;
                if (oData != null && oData.DefaultLayout != null)
                {
                    return oData.DefaultLayout;
                }//if

                return new Option.DefaultLayoutParam();
            }//get
        }

        /// <summary>
        /// Show Default Layout
        /// </summary>
        private void ShowDefaultLayout()
        {
            // For the printer device type, the layout panel is always shown and RunMode follows
            // color-printer availability. For other types, a color printer shows RunMode and hides
            // the layout panel, and without one the reverse applies.
            if (this.MyData.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                myLayoutParam.Visibility = Visibility.Visible;

                if (MLDesign.Manager.App.IsAvailableColorPrinter)
                { //Show RunMode if using ML-Color
                    this.stkRunMode.Visibility = Visibility.Visible;
                }//if(UseML_Color)
                else
                { //Hide RunMode if not using ML-Color
                    this.stkRunMode.Visibility = Visibility.Collapsed;
                }//else(UseML_Color)

                // A negative paper feed is treated as unset and is given a default that 1.5 mm
                // converts to in dots at the model's dots-per-mm.
                if (this.MyData.PrintDetailSettings.PaperFeedV < 0)
                {
                    Common.Printer.PrinterInfo printerInfo = MLDesign.Manager.Printer.Printers.PrinterInfo(this.MyData.PrinterModel);
                    // If the printer model is not found, PaperFeedV keeps its negative value.
                    if (printerInfo != null)
                    {
                        //印字方向　V　の印刷位置(1.5)を求める
                        this.MyData.PrintDetailSettings.PaperFeedV = Common.Design.Library.MmToDot(printerInfo.Device.Dpm, 1.5M);
                    }
                }
            }//if(LABEL)
            else
            {
                if (MLDesign.Manager.App.IsAvailableColorPrinter)
                { //Show RunMode if using ML-Color
                    myLayoutParam.Visibility = Visibility.Collapsed;
                    this.stkRunMode.Visibility = Visibility.Visible;
                }//if(UseML_Color)
                else
                { //Hide RunMode if not using ML-Color
                    myLayoutParam.Visibility = Visibility.Visible;
                    this.stkRunMode.Visibility = Visibility.Collapsed;
                }//else(UseML_Color)
            }//else(LABEL)

            // Runs after the visibility changes so the editor can show or hide its inner controls
            // to match.
            myLayoutParam.UpdateVisibleControl();
        }

        /// <summary>
        /// センサー種類の値と出力ファイル関連の値の整合性確認
        /// </summary>
        /// <param name="eFormat">出力ファイルフォーマット</param>
        /// <param name="eVersion">出力ファイルバージョン</param>
        /// <returns></returns>
        private bool IsSensorTypeCompatible(EnumMLFileFormat eFormat, EnumMLFileVersion eVersion)
        {
            // MLV5 is compatible with any version. MLV6 is compatible only below V20. Every other
            // format is incompatible.
            switch (eFormat)
            {
                // For example, MLV6 with Ver20 falls through to the break and returns false,
                // because the version test is strict.
                case EnumMLFileFormat.MLV5:
                    return true;
                case EnumMLFileFormat.MLV6:
                    if (eVersion < EnumMLFileVersion.Ver20) return true;
                    break;
            }

            return false;
        }

        /// <summary>
        /// コントロールロード時の処理を行います。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyLoad(object sender, RoutedEventArgs e)
        {
            // The data context may be an Option, whose DesignSettings go to the editor, or any
            // other object, which is passed on as it is.
            object oData = this.DataContext;
            TELRIVIA.MLV5.MLDesign.App.Data.Option data = oData as Option;
            if (data != null)
            {
                oData = data.DesignSettings;
            }
            this.myLayoutParam.DataContext = oData;

            // Edit mode, sensor compatibility and FormatFileVersionData are set before
            // ShowDefaultLayout. FormatFileVersionData is created only here, and the change
            // handlers depend on it.
            this.myLayoutParam.IsEditOptionMode = true;
            //センサー種類
            myLayoutParam.IsOptionSensorTypeCompatible = IsSensorTypeCompatible(this.MyDefaultLayout.FileFormat, this.MyDefaultLayout.FileVersion);

            myLayoutParam.FormatFileVersionData = new FormatFileVersionData(MyDefaultLayout.FileFormat, MyDefaultLayout.FileVersion);
            this.ShowDefaultLayout();

            //Designer側でディバイスタイプを変更した時に、オプションのレイアウトを変更できるようにイベントをつける
            this.MyData.PropertyChanged -= DefaultLayout_PropertyChanged;
            // Removing the handler before adding it keeps a single subscription when Loaded fires
            // more than once.
            this.MyData.PropertyChanged += DefaultLayout_PropertyChanged;
        }//MyLoad

        /// <summary>
        /// コントロールアンロード時の処理を行います。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyUnload(object sender, RoutedEventArgs e)
        {
            // Detaches from whatever object MyData returns now, which is the same object MyLoad
            // used as long as the editor's DataContext has not changed.
            this.MyData.PropertyChanged -= DefaultLayout_PropertyChanged;
        }//MyUnload

        /// <summary>
        /// Designer側でディバイスタイプを変更した時に、オプションのレイアウトを変更できるようにイベントをつける
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DefaultLayout_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only DeviceType changes affect which panels are shown; other property names are
            // ignored.
            switch (e.PropertyName)
            {
                case "DeviceType":
                    ShowDefaultLayout();
                    break;
            }//switch
        }

        /// <summary>
        /// シリアル出力ファイルフォーマット 変更時の処理を行います。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpMLFileFormat_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            ComboBoxEditEx cmbSelect = sender as ComboBoxEditEx;
            if (cmbSelect == null)
            {
                return;
            }
            // A null or non-enum selection skips all updates.
            if (cmbSelect.SelectedValue is EnumMLFileFormat)
            {
                #region 出力ファイルフォーマットに対する出力バージョンアイテム切替
                EnumMLFileFormat eOutputFileFormat = (EnumMLFileFormat)cmbSelect.SelectedValue;
                if (e.OldValue != e.NewValue)
                {
                    // The version list is rebuilt from the full enum each time and then filtered,
                    // so switching back and forth never narrows it further.
                    switch (eOutputFileFormat)
                    {
                        // MLV5 offers versions from V30 upward, and MLV6 offers versions up to
                        // ApplicationFileVersionMLV6. Any other format keeps the current list.
                        case EnumMLFileFormat.MLV5:
                            //MLH出力の場合、MLV3システムNo以降に対応
                            this.OutputFileVersionItems =
                                        DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumMLFileVersion))
                                        .Where(i => 
                                        {
                                            if (i.Tag is EnumMLFileVersion)
                                            {
                                                EnumMLFileVersion Version = (EnumMLFileVersion)i.Tag;
                                                // MLV5 keeps Ver30 and every later version.
                                                return Version >= EnumMLFileVersion.Ver30;
                                            }
                                            return false;
                                        })
                                        .ToList();
                            break;
                        case EnumMLFileFormat.MLV6:
                            // MLD出力の場合、MLV6システムNoまで対応
                            this.OutputFileVersionItems =
                                        DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumMLFileVersion))
                                        .Where(i =>
                                        {
                                            if (i.Tag is EnumMLFileVersion)
                                            {
                                                EnumMLFileVersion Version = (EnumMLFileVersion)i.Tag;
                                                // Compares the version's integer value with the
                                                // highest file version MLV6 supports, so that
                                                // version and everything below it stay in the list.
                                                return (int)Version <= MLFile.ApplicationFileVersionMLV6;
                                            }
                                            return false;
                                        })
                                        .ToList();
                            break;
                    }

                    // On the first assignment OldValue is null, so the stored FileVersion is kept.
                    // On a real user change, the last item of the rebuilt list becomes the new
                    // version.
                    if (e.OldValue != null)
                    {
                        //出力ファイルフォーマット変更時に気を利かせて出力バージョンのアイテム（ で最大バージョンを選択しておく）
                        this.MyDefaultLayout.FileVersion = (EnumMLFileVersion)OutputFileVersionItems.LastOrDefault().Tag;
                    }

                    // FormatFileVersionData is first created in MyLoad, so editor updates are
                    // skipped until the control is loaded.
                    if (base.IsLoaded)
                    {
                        //センサー種類
                        myLayoutParam.IsOptionSensorTypeCompatible = IsSensorTypeCompatible(eOutputFileFormat, this.MyDefaultLayout.FileVersion);

                        myLayoutParam.FormatFileVersionData.FileFormat = eOutputFileFormat;
                        myLayoutParam.FormatFileVersionData.MLFileVersion = this.MyDefaultLayout.FileVersion;

                        // The sheet items are refreshed before the controls so the controls see
                        // the new sheet list.
                        myLayoutParam.UpdateSheetItems();
                        myLayoutParam.UpdateControl();
                    }

                    // Maps the design's printer model onto one that fits the chosen format and
                    // version. A null result or missing PrinterInfo leaves the editor's model
                    // unchanged.
                    Common.Printer.Printer oPrinter = Common.File.Library.ConvertTelriviaPrinter(this.MyData.PrinterModel,
                                                                                            eOutputFileFormat,
                                                                                            (int)this.MyDefaultLayout.FileVersion);

                    if (oPrinter != null && oPrinter.PrinterInfo != null)
                    {
                        // Any exception from changing the model is swallowed, so the handler still
                        // completes.
                        try
                        {
                            this.myLayoutParam.ChangePrinterModel(oPrinter.PrinterInfo);
                        }
                        catch
                        {

                        }
                    }
                }
                #endregion 出力ファイルフォーマットに対する出力バージョンアイテム切替
            }
        }

        /// <summary>
        /// シリアル出力ファイルバージョン 変更時の処理を行います。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpOutputFileVersion_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            try
            {
                // Events from any other sender type are ignored.
                if (!(sender is ComboBoxEditEx))
                {
                    return;
                }
                object cmbVal = ((ComboBoxEditEx)sender).SelectedValue;
                if (cmbVal != null)
                {
                    // The format is read from the format combo. If that combo has no value, the
                    // cast throws, the outer catch absorbs it, and nothing is updated.
                    EnumMLFileFormat eFormat = (EnumMLFileFormat)drpMLFileFormat.SelectedValue;
                    // Parsing the string form accepts either an enum value or its name, because
                    // Enum.Parse takes names and numeric strings.
                    EnumMLFileVersion eVersion = (EnumMLFileVersion)Enum.Parse(typeof(EnumMLFileVersion), cmbVal.ToString());

                    // As in the format handler, editor updates wait until the control has loaded
                    // and FormatFileVersionData exists.
                    if (base.IsLoaded)
                    {
                        //センサー種類
                        myLayoutParam.IsOptionSensorTypeCompatible = IsSensorTypeCompatible(eFormat, eVersion);

                        myLayoutParam.FormatFileVersionData.FileFormat = eFormat;
                        myLayoutParam.FormatFileVersionData.MLFileVersion = eVersion;

                        myLayoutParam.UpdateSheetItems();
                        myLayoutParam.UpdateControl();
                    }

                    // The printer model is re-derived for the new version in the same way as for a
                    // format change.
                    Common.Printer.Printer oPrinter = Common.File.Library.ConvertTelriviaPrinter(this.MyData.PrinterModel,
                                                                                            eFormat,
                                                                                            (int)eVersion);

                    if (oPrinter != null && oPrinter.PrinterInfo != null)
                    {
                        try
                        {
                            this.myLayoutParam.ChangePrinterModel(oPrinter.PrinterInfo);
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch
            {
            }
        }
    }//class
}//namespace
