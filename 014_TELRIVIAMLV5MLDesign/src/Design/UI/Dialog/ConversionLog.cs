/*
 * Shows a list of log strings in a grid, numbering the entries from 1 in input order. The two
 * constructors do the same work and differ only in where the device type comes from: the global
 * design settings or the settings passed in. When the device is a color printer, alternate guide
 * text is shown. On load, the number column is fitted and the close button takes focus. Tab
 * handling in the grid and the help button both route through shared helpers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// ConversionLog.xaml の相互作用ロジック
    /// </summary>
    public partial class ConversionLog : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {
        /// <summary>
        /// One grid row: Number is the entry's 1-based position and Content is the log text
        /// unchanged.
        /// </summary>
        class ConversionLogItem
        {
            public int Number { get; set; }
            public string Content { get; set; }

            public ConversionLogItem() { }
        }

        #region Field

        /// <summary>
        /// Bound as the grid's item source and filled once by whichever constructor runs.
        /// </summary>
        private List<ConversionLogItem> m_oConversionLogList = new List<ConversionLogItem>();

        #endregion

        #region Constractor
        public ConversionLog(List<string> oContents)
        {
            InitializeComponent();
            this.Title = GetString("Window.Title");

            // This constructor reads the device type from the global design settings.
            if (Manager.Design.Settings.DeviceType == Common.Design.EnumDeviceType.ColorPrinter)
            {
                this.ctlContent.GuideText = GetString("HeaderPrtDrv.GuideText");
            }

            m_oConversionLogList.Clear();
            // Numbering starts at 1, so three strings become rows 1, 2 and 3 in the order given.
            int nNo = 1;
            foreach (string s in oContents)
            {
                ConversionLogItem oItem = new ConversionLogItem();
                oItem.Number = nNo;
                oItem.Content = s;
                m_oConversionLogList.Add(oItem);
                nNo++;
            }

            this.grdConversionLog.ItemsSource = m_oConversionLogList;
        }

        /// <summary>
        /// Same steps as the other constructor, except the device type comes from the given
        /// settings instead of the global ones.
        /// </summary>
        public ConversionLog(List<string> oContents, DesignSettings oDesignSettings)
        {
            InitializeComponent();
            this.Title = GetString("Window.Title");

            if (oDesignSettings.DeviceType == Common.Design.EnumDeviceType.ColorPrinter)
            {
                this.ctlContent.GuideText = GetString("HeaderPrtDrv.GuideText");
            }

            m_oConversionLogList.Clear();
            int nNo = 1;
            foreach (string s in oContents)
            {
                ConversionLogItem oItem = new ConversionLogItem();
                oItem.Number = nNo;
                oItem.Content = s;
                m_oConversionLogList.Add(oItem);
                nNo++;
            }

            this.grdConversionLog.ItemsSource = m_oConversionLogList;
        }
        #endregion

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Sizes the number column to its content once the window has loaded.
            this.grdView.BestFitColumn(this.colNumber);
            this.btnClose.Focus();
        }

        private void grdConversionLog_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The close button is passed as both focus target lists, and the key is marked handled
            // when LibUI.MoveFocusTab reports that it moved focus.
            e.Handled = LibUI.MoveFocusTab(e, new UIElement[] { this.btnClose }, new UIElement[] { this.btnClose });
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from showing help goes to HandleException instead of escaping the
                // click handler.
                Manager.App.ShowHelp(base.HelpId);
            }
            catch (System.Exception ex)
            {
                this.HandleException(ex, true);
            }
        }

    }
}
