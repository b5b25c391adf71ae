/*
 * Shows a dialog for editing print detail settings: a front page and, for two-sided printers, a
 * back page. Setting DataContext to a DesignSettings looks up the printer by the model given to
 * the constructor, decides whether it prints both sides, builds both pages bound to their settings
 * objects and shows one in usrCategory. Leaving a page through the side list first runs that
 * page's ShowMessageBox; a true result puts the selection back, and m_bCancel swallows the change
 * event that the put-back raises. OK checks both pages in the same way before closing.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.MLDesign.Design.UI.SetPrintDetailPages;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public partial class SetPrintDetail
        : MLV5.Controls.ThemedWindowBase
    {
        #region 定数

        #endregion

        #region フィールド

        /// <summary>
        /// 両面印刷対象であるか
        /// </summary>
        private bool m_bBothSide = false;

        /// <summary>
        /// Front用カテゴリー一覧
        /// </summary>
        private UI.SetPrintDetailPages.Front m_oFront = null;

        /// <summary>
        /// 裏面印刷用カテゴリー一覧
        /// </summary>
        private UI.SetPrintDetailPages.Back m_oBack = null;

        /// <summary>
        /// 設定対象変更時にBOOLに値変更有無の判断をさければならないが、
        /// EditValueChangedイベントハンドラに於いて再度変更処理をしてしまう為、無理矢理抑制する
        /// </summary>
        private bool m_bCancel = false;

        /// <summary>プリンタモデル</summary>
        private string m_sPrinterModel = string.Empty;

        /// <summary>座標単位</summary>
        private Common.Design.EnumCoordinateUnit m_eUnit = Common.Design.EnumCoordinateUnit.Mm;

        /// <summary>
        /// フォーマットファイルのバージョン情報
        /// </summary>
        private Common.App.Data.FormatFileVersionData m_oFormatFileVersionData;

        #endregion

        #region プロパティ

        #endregion

        #region イベント

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetPrintDetail(string sPrinterModel, Common.Design.EnumCoordinateUnit eUnit, Common.App.Data.FormatFileVersionData oFormatFileVersionData)
        {
            this.InitializeComponent();

            this.m_sPrinterModel = sPrinterModel;
            this.m_eUnit = eUnit;
            this.m_oFormatFileVersionData = oFormatFileVersionData;

            // The title comes from a resource key through GetString, not from the XAML.
            this.Title = this.GetString("Window.Title");
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 切替先のページを表示
        /// </summary>
        private void SwitchingSettingTarget()
        {
            // SwitchingSettingTarget is also called from the DataContextChanged handler, which may
            // fire before initialization completes; in that case no page is placed yet.
            if (!this.IsInitialized)
            {
                return;
            }

            if (this.m_bBothSide)
            {
                // Any selection other than itmFront, including no selection, is treated as the
                // back side.
                if (this.lstSettingTarget.SelectedItem == this.itmFront)
                {
                    //説明文
                    this.ctlContent.GuideText = this.GetString("FrontSide.GuideText");
                    if (this.m_oFront != null)
                    {
                        this.usrCategory.Content = this.m_oFront;
                        this.HelpId = "MLDesign_Dialog_Design_SetPrintDetail_Front";
                    }
                }
                else
                {
                    //説明文
                    this.ctlContent.GuideText = this.GetString("BackSide.GuideText");
                    if (this.m_oBack != null)
                    {
                        this.usrCategory.Content = this.m_oBack;
                        this.HelpId = "MLDesign_Dialog_Design_SetPrintDetail_Back";
                        // Each time the back page is shown, its depth check box is overwritten
                        // with the front page's value, so the back side starts from the front
                        // setting.
                        this.m_oBack.chkHasDepth.IsChecked = this.m_oFront.chkHasDepth.IsChecked;
                    }
                }
            }
            else
            {
                //説明文
                this.ctlContent.GuideText = this.GetString("SingleSide.GuideText");
                if (this.m_oFront != null)
                {
                    this.usrCategory.Content = this.m_oFront;
                    this.HelpId = "MLDesign_Dialog_Design_SetPrintDetail_Front";
                }
            }
        }

        /// <summary>
        /// Window.DataContextChanged
        /// </summary>
        private void ThemedWindowBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // If DataContext is null or not a DesignSettings, no pages are built, but the page
            // switch below still runs with whatever pages already exist.
            var settings = this.DataContext as Common.Design.Data.DesignSettings;
            if (settings != null)
            {
                //プリンタ情報
                Common.Printer.PrinterInfo oPrinterInfo = null;
                // m_bBothSide is set only when a printer with PrinterInfo is found for the model.
                // Otherwise it keeps its earlier value (false at first), and the pages get a null
                // oPrinterInfo.
                if (Manager.Printer.HasPrinters)
                {
                    //プリンタを取得
                    var oPrinter = Manager.Printer.Printers[this.m_sPrinterModel];
                    if (oPrinter != null && oPrinter.HasPrinterInfo)
                    {
                        oPrinterInfo = oPrinter.PrinterInfo;
                        this.m_bBothSide = oPrinterInfo.Device.BothSide;
                    }
                }

                // Hiding the side list on single-sided printers leaves the front page as the only
                // one the user can reach.
                if (this.m_bBothSide)
                {
                    this.lstSettingTarget.Visibility = Visibility.Visible;
                }
                else
                {
                    this.lstSettingTarget.Visibility = Visibility.Collapsed;
                }

                // Both pages are built even for a single-sided printer, and btnOK_Click checks
                // both of them.
                this.m_oFront = new UI.SetPrintDetailPages.Front(settings, oPrinterInfo, m_eUnit, this.m_oFormatFileVersionData)
                {
                    DataContext = settings.PrintDetailSettings,
                };
                this.m_oBack = new UI.SetPrintDetailPages.Back(settings, oPrinterInfo)
                {
                    DataContext = settings.BackPrintDetailSettings,
                };
            }

            //表示対象ページの切替
            this.SwitchingSettingTarget();
        }

        /// <summary>
        /// Window.Loaded
        /// </summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.m_bBothSide)
            {
                // Focus is posted through the dispatcher so it runs after the current load work
                // has finished.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.lstSettingTarget.Focus();
                }));
            }
            else
            {
                // On single-sided printers, focus goes to the first enabled control in a fixed
                // order: speed, depth, vertical label gap, cut position, top margin (only if the
                // margin group is visible). If none of these applies, it falls back to the area
                // fill display check box.
                if (this.m_oFront.chkHasSpeed.IsEnabled)
                {
                    this.m_oFront.chkHasSpeed.Focus();
                }
                else if (this.m_oFront.chkHasDepth.IsEnabled)
                {
                    this.m_oFront.chkHasDepth.Focus();
                }
                else if (this.m_oFront.spnLabelGapV.IsEnabled)
                {
                    this.m_oFront.spnLabelGapV.Focus();
                }
                else if (this.m_oFront.spnCutPos.IsEnabled)
                {
                    this.m_oFront.spnCutPos.Focus();
                }
                else if (this.m_oFront.grpMargin.Visibility == Visibility.Visible)
                {
                    this.m_oFront.spnMarginTop.Focus();
                }
                else
                {
                    this.m_oFront.chkHasAreaFillDisplay.Focus();
                }
            }

            // ウィンドウの幅が更新されている場合
            if (ActualWidth != 0 && MinWidth < ActualWidth)
            {
                this.MinWidth = ActualWidth;
            }
            // ウィンドウの高さが更新されている場合
            if (ActualHeight != 0 && MinHeight < ActualHeight)
            {
                this.MinHeight = ActualHeight;
            }
        }
        #endregion

        #region イベントハンドラ

        /// <summary>
        /// 設定対象.EditValueChanged|設定対象が変更された時の自動処理
        /// </summary>
        private void lstSettingTarget_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // m_bCancel is set by the posted put-back below. Its SelectedItem assignment raises
            // this event again, and this branch uses up that one event without checking or
            // switching pages.
            if (this.m_bCancel)
            {
                this.m_bCancel = false;
                return;
            }

            // OldValue is compared with each item's Content to find which page is being left. A
            // true result from ShowMessageBox means that page reported a problem, and the change
            // is undone.
            if (this.itmFront.Content.Equals(e.OldValue))
            {
                if (this.m_oFront.ShowMessageBox())
                {
                    // The put-back is posted to the dispatcher so it runs after the current change
                    // has finished. Returning here leaves the page content unswitched.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.m_bCancel = true;
                        this.lstSettingTarget.SelectedItem = this.itmFront;
                        this.itmFront.Focus();
                    }));
                    return;
                }
            }
            else if (this.itmBack.Content.Equals(e.OldValue))
            {
                if (this.m_oBack.ShowMessageBox())
                {
                    // Same put-back as for the front page, but it returns the selection and focus
                    // to the back item.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.m_bCancel = true;
                        this.lstSettingTarget.SelectedItem = this.itmBack;
                        this.itmBack.Focus();
                    }));
                    return;
                }
            }

            //表示対象ページの切替
            this.SwitchingSettingTarget();
        }

        /// <summary>OK_Button.Click 印刷詳細設定(Front/Back)を更新し、ダイアログを閉じる</summary>
        /// <remarks>印刷詳細設定(Front/Back)の検証でエラーが起きた場合は、更新及びダイアログを閉じるのを中断する</remarks>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The front page is checked first. If it reports a problem, the back page is not
            // checked at all. A null page (DataContext never became a DesignSettings) is skipped.
            if (this.m_oFront != null)
            {
                // Front問題ありの場合ダイアログを閉じるのを中止する
                if (this.m_oFront.ShowMessageBox())
                {
                    return;
                }
            }

            if (this.m_oBack != null)
            {
                // Back問題ありの場合ダイアログを閉じるのを中止する
                if (this.m_oBack.ShowMessageBox())
                {
                    return;
                }
            }

            // ダイアログを閉じる
            this.DialogResult = true;
        }

        /// <summary>
        /// オンラインヘルプ.Click
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId follows the page currently shown, as set in SwitchingSettingTarget. Any
                // exception is passed to HandleException with true instead of escaping the click
                // handler.
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
        #endregion
    }
}
