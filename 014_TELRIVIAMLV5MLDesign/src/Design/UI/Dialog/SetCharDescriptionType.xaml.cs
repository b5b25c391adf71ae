/*
 * Lets the user pick a character type from the printer's description fonts and writes the choice
 * back into a CharDescriptionTypeSettings object given as the DataContext. The constructor fills
 * PrinterFontItems, the Loaded handler preselects the stored type or the first entry, and the OK
 * handler copies the selection back and returns a true dialog result. If the DataContext is not
 * that settings type, nothing is preselected and OK leaves the window open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary> 
    /// Description
    ///     印字項目の文字列設定ダイアログクラス
    /// </summary>
    public partial class SetCharDescriptionType : ThemedWindowBase
    {
        #region フィールド
        /// <summary> 字体リスト </summary>
        public static readonly DependencyProperty PrinterFontItemsProperty = DependencyProperty.Register("PrinterFontItems", typeof(List<Font>), typeof(SetCharDescriptionType), new PropertyMetadata(null));
        #endregion フィールド

        #region コンストラクタ
        /// <summary>
        /// Description
        ///     コンストラクタ
        /// </summary>
        public SetCharDescriptionType()
        {
            this.InitializeComponent();

            this.Title = this.GetString("Window.Title");

            // Without printer info, PrinterFontItems keeps its registered default of null.
            if (Manager.Design.PrinterInfo != null)
            {
                // ToList copies the fonts into a List<Font>, which is the type the dependency
                // property is registered with.
                this.PrinterFontItems = Manager.Design.PrinterInfo.DescriptionFonts.ToList();
            }
        }
        #endregion コンストラクタ

        #region プロパティ
        /// <summary>
        /// Description
        ///     字体リスト
        /// </summary>
        public List<Font> PrinterFontItems
        {
            get { return (List<Font>)GetValue(SetCharDescriptionType.PrinterFontItemsProperty); }
            private set { this.SetValue(SetCharDescriptionType.PrinterFontItemsProperty, value); }
        }
        #endregion プロパティ

        #region イベント
        /// <summary>
        /// Description
        ///     画面ロードのイベント(ThemedWindowBase_Loaded)
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            CharDescriptionTypeSettings settings = (this.DataContext as CharDescriptionTypeSettings);
            if (settings != null)
            {
                // データコンテキストにフォントがセットされていない場合、一番上にフォーカス
                if (string.IsNullOrEmpty(settings.CharType))
                {
                    // An empty or null stored type falls back to the first entry, so the dropdown
                    // always opens with a selection when the settings exist.
                    this.drpCharType.SelectedIndex = 0;
                }
                else
                {
                    // A stored type is reselected by model value, so reopening the dialog shows
                    // the earlier choice.
                    this.drpCharType.SelectedModel = settings.CharType;
                }
            }
            // フォーカスの移動
            this.drpCharType.Focus();
            return;
        }

        /// <summary>
        /// Description
        ///     OKボタンのイベント(btnOK_Click)
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            CharDescriptionTypeSettings settings = (this.DataContext as CharDescriptionTypeSettings);
            if (settings != null)
            {
                // データコンテキストのプロパティにダイアログの設定を代入
                if (this.drpCharType.SelectedModel != null)
                {
                    // With no selection, the previous CharType is kept, yet the dialog still
                    // closes with a true result.
                    settings.CharType = this.drpCharType.SelectedModel.ToString();
                }
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Description
        ///     ヘルプボタンのイベント(btnHelp_Click)
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // The exception is captured here and handled after the try block, outside the catch.
            Exception exception = null;
            try
            {
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            if (exception != null)
            {
                this.HandleException(exception, true);
            }
        }
        #endregion イベント
    }
}
