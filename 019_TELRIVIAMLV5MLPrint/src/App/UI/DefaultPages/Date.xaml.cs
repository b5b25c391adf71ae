/*
 * Code-behind for the date page of the default settings. The button resets the shared Data.Default
 * object to the current system time and marks it as system-dated. On load, the date editor's mask
 * switches on whether time input is set. Both handlers reach that object through MyData, so the
 * DataContext must be a Data.Default before either runs.
 */
using TELRIVIA.MLV5.MLPrint.App.Data;
using System;
using System.Windows;

namespace TELRIVIA.MLV5.MLPrint.App.UI.DefaultPages
{
    /// <summary>
    /// 標準ページ：日付
    /// </summary>
    public partial class Date : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        // --------------------------------------------------
        // Constructors
        // --------------------------------------------------
        #region Constructors
        public Date()
        {
            this.InitializeComponent();
        }

        #endregion

        // event handlers
        #region Event Handlers

        /// <summary>
        /// 「システム日付」ボタンの「クリック」イベント ハンドラです。
        /// </summary>
        /// <param name="sender">イベント送信者</param>
        /// <param name="e">イベントオブジェクト</param>
        private void btnSystemDate_Click(object sender, RoutedEventArgs e)
        {
            // DateTime.Now carries the local time of day as well as the date. The two flags below
            // mark the value as taken from the system rather than typed.
            this.MyData.BaseDate = DateTime.Now;

            this.MyData.HasUserInput = false;
            this.MyData.IsUsingSystemDate = true;
        }

        /// <summary>
        /// 本体オブジェクト「Loaded」イベント ハンドラです。
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベントデータ</param>
        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // These are .NET standard date formats. "g" shows the date with hours and minutes, and
            // "d" shows the date only. The mask is chosen once, at load, so a later change to
            // IsTimeInputSet does not update it.
            this.popStandardDate.Mask = this.MyData.IsTimeInputSet ? "g" : "d";
        }

        #endregion

        // --------------------------------------------------
        // Private methods
        // --------------------------------------------------
        #region Private methods

        private Data.Default MyData
        {
            // The as-cast returns null instead of throwing when the DataContext is unset or of
            // another type.
            get { return this.DataContext as Data.Default; }
        }
        #endregion

    }
}
