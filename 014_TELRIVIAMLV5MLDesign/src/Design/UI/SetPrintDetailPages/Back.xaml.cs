/*
 * Provides the settings panel for back-side printing: a depth slider with its label, a depth range
 * list, and an optional background image file. The constructor fits the controls to the given
 * printer's capabilities. A data context change moves the slider to the stored depth. The image
 * path editor's validation handler loads the image, keeping the last path and error in fields that
 * the Updated handlers and later validations share. ShowMessageBox writes the slider's depth back
 * into the data and reports the first image input error.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.SetPrintDetailPages
{
    public partial class Back : LingualUserControl
    {
        #region 依存関係プロパティの定義

        /// <summary>
        /// Holds the choices built from EnumDepthRange; it stays null until the constructor fills
        /// it.
        /// </summary>
        public static readonly DependencyProperty DepthRangeItemsProperty =
            DependencyProperty.Register(
                nameof(DepthRangeItems),
                typeof(List<ComboBoxEditItem>),
                typeof(Back),
                new PropertyMetadata(null));

        /// <summary>
        /// Holds the choices built from EnumImageEntryMethod; it stays null until the constructor
        /// fills it.
        /// </summary>
        public static readonly DependencyProperty ImageEntryMethodItemsProperty =
            DependencyProperty.Register(
                nameof(ImageEntryMethodItems),
                typeof(List<ComboBoxEditItem>),
                typeof(Back),
                new PropertyMetadata(null));

        #endregion

        #region 依存関係プロパティ

        #region DepthRangeItemsProperty

        /// <summary>
        /// The setter is private, so only this control replaces the list.
        /// </summary>
        public List<ComboBoxEditItem> DepthRangeItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(DepthRangeItemsProperty); }
            private set { SetValue(DepthRangeItemsProperty, value); }
        }

        #endregion

        #region ImageEntryMethodItemsProperty

        public List<ComboBoxEditItem> ImageEntryMethodItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(ImageEntryMethodItemsProperty); }
            private set { SetValue(ImageEntryMethodItemsProperty, value); }
        }

        #endregion

        #endregion

        #region メンバー

        /// <summary>
        /// Supplies the depth table that maps slider positions to depth values and descriptions.
        /// </summary>
        private PrinterInfo m_oPrinterInfo;
        private readonly string m_sUnusedValue = string.Empty;
        /// <summary>
        /// Format text for the depth label; the selected depth's description is inserted into it.
        /// </summary>
        private readonly string m_sDepthValueContent = string.Empty;

        /// <summary>
        /// Absolute path checked by the previous validation, compared with the current one to
        /// decide whether the image must be loaded again.
        /// </summary>
        private string m_sOldDoValidateFilePath = string.Empty;
        /// <summary>
        /// Message from the last failed check, or empty if that check passed; it is repeated when
        /// the path has not changed.
        /// </summary>
        private string m_sOldFilePathValidationError = string.Empty;
        /// <summary>
        /// Set by the Updated handlers and not cleared here, so in Capture mode validation waits
        /// until the first of those events.
        /// </summary>
        private bool m_bIsDoValidateFilePathOnCapture = false;

        #endregion

        #region プロパティ

        /// <summary>
        /// Null whenever the DataContext is not a BackPrintDetailSettings, which is why the
        /// handlers test it first.
        /// </summary>
        private BackPrintDetailSettings MyData
        {
            get { return (DataContext as BackPrintDetailSettings); }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oDesignSettings">デザイン設定</param>
        /// <param name="oPrinterInfo">プリンタ情報</param>
        public Back(DesignSettings oDesignSettings, PrinterInfo oPrinterInfo)
        {
            // 初期化
            InitializeComponent();

            m_oPrinterInfo = oPrinterInfo;
            m_sUnusedValue = GetString("UnusedValue.Content");
            m_sDepthValueContent = GetString("DepthValue.Content");
            // Builds one item per enum member from its display-string attribute.
            DepthRangeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumDepthRange));
            ImageEntryMethodItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumImageEntryMethod));

            // プリンタ仕様に従ってコントロールの活性・非活性を設定する
            chkHasDepth.IsEnabled = false;

            // The slider position is an index into Depths, so five depths give a range of 0 to 4.
            if (oPrinterInfo.DepthSupport)
            {
                sldDepth.Minimum = 0;
                sldDepth.Maximum = (oPrinterInfo.Depths.Count() - 1);
            }

            if (oPrinterInfo.DepthRangeSupport)
            {
                // The list shows only the Range value of each supported depth range.
                drpDepthRange.ItemsSource = oPrinterInfo.DepthRanges.Select(oElement => oElement.Range);
            }
            else
            {
                drpDepthRange.IsEnabled = false;
            }
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// Finds the stored Depth in the printer's table and moves the slider to that index;
        /// FindIndex yields -1 when no entry matches.
        /// </summary>
        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BackPrintDetailSettings oBackPrintDetailSettings = DataContext as BackPrintDetailSettings;

            #region Depth

            // 「スライダーの表示位置」を、濃淡値(Depth)の値に合わせる。
            if (oBackPrintDetailSettings != null)
            {
                sldDepth.Value = m_oPrinterInfo.Depths.ToList().FindIndex(oElement => oElement.Depth == oBackPrintDetailSettings.Depth);
            }

            // Called even with no data, so the label still reflects the checkbox state.
            UpdateDepthValueContent();

            #endregion
        }

        #region Depth

        /// <summary>
        /// Checking and unchecking both redraw the label from the same method.
        /// </summary>
        private void chkHasDepth_Checked(object sender, RoutedEventArgs e)
        {
            UpdateDepthValueContent();
        }

        private void chkHasDepth_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateDepthValueContent();
        }

        #endregion

        #region 画面の前・後

        #region 背景画像

        /// <summary>
        /// A confirmed file choice is written to the editor and pushed to its binding source at
        /// once, so the data sees it before validation.
        /// </summary>
        private void bteImageFileName_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            CustomOpenFileDialog oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectImage);

            oDialog.Title = GetString("ImageFileOpenDialog.Title");
            oDialog.Filter = LibUI.GetLoadImageFileFilterString();
            oDialog.FileName = bteImageFileName.Text;

            if (oDialog.ShowDialog(Window.GetWindow(this)) == EnumResult.OK)
            {
                bteImageFileName.EditValue = oDialog.FileName;
                bteImageFileName.UpdateSource();
            }
        }

        /// <summary>
        /// Returns with no verdict while unloaded, without data, or with no background image.
        /// </summary>
        private void bteImageFileName_Validate(object sender, ValidationEventArgs e)
        {
            if (!IsLoaded) return;

            if (MyData == default(BackPrintDetailSettings)) return;
            if (MyData.HasBackgroundImage == false) return;

            // With the Capture entry method, validation only goes ahead after an Updated handler has
            // set the capture flag. Until then, typing alone does not load or check the file.
            if (MyData.ImageEntryMethod == EnumImageEntryMethod.Capture && m_bIsDoValidateFilePathOnCapture == false) return;

            // Turning the input into a relative path and back gives the absolute form used for
            // both the comparison and the load.
            string sRelativeFilePath = MLDesign.Manager.File.GetRelativeFilePath((e.Value as string));
            string sAbsoluteFilePath = MLDesign.Manager.File.GetAbsoluteFilePath(sRelativeFilePath);

            // 前回からファイルパスに変更があるか確認する
            bool isChangedFilePath = Library.EqualsFilePath(sAbsoluteFilePath, m_sOldDoValidateFilePath) == false;

            // 前回の入力情報を更新する
            m_sOldDoValidateFilePath = sAbsoluteFilePath;

            // Filled by ValidateString with the message used when its result is neither OK nor
            // Error.
            string sError = default(string);

            // 入力値に問題がない場合は終了
            EnumValidateResult enValidateResult = LibUI.ValidateString(sAbsoluteFilePath, false, default(int?), default(int?), EnumValidateType.FilePath, GetString("ItemName.ImageFile"), out sError);

            // A path that passes the check clears any remembered error.
            if (enValidateResult == EnumValidateResult.OK)
            {
                m_sOldFilePathValidationError = string.Empty;
                e.IsValid = true;
                return;
            }

            // 別アクションで基底クラスのエラーがあった場合の対応
            if (enValidateResult == EnumValidateResult.Error)
            {
                // With an unchanged path the image is not loaded again; for example, after a
                // failed load of a path, validating that path again returns the stored warning
                // without reading the file.
                if (isChangedFilePath == false)
                {
                    // 前回からファイルパスの変更なし

                    // NG状態を解除できないので、前回の結果を維持する
                    if (string.IsNullOrEmpty(m_sOldFilePathValidationError))
                    {
                        // OK
                        e.IsValid = true;
                    }
                    else
                    {
                        // NG
                        e.IsValid = false;
                        e.SetError(m_sOldFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    }
                }
                else
                {
                    // 前回からファイルパスに変更あり

                    // エラー情報を初期化する
                    m_sOldFilePathValidationError = string.Empty;

                    // 画像を取込む
                    if (MyData.SetImage(sAbsoluteFilePath, out sError) == true)
                    {
                        // 読み込みOK
                        e.IsValid = true;
                        // A successful load leaves the remembered error empty.
                        return;
                    }
                    else
                    {
                        // 読み込みNG
                        e.IsValid = false;

                        // エラー情報を覚えておく
                        m_sOldFilePathValidationError = GetString("ImageFileName.W_ImageReadFailed", sError);
                        // The read failure text is stored so that later checks of the same path
                        // report it again.
                        e.SetError(m_sOldFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                    }
                }
            }
            else
            {
                // NG
                e.IsValid = false;

                // エラー情報を覚えておく
                m_sOldFilePathValidationError = sError;
                // Other results are shown as warnings, and their message is remembered like a load
                // failure.
                e.SetError(m_sOldFilePathValidationError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
        }

        /// <summary>
        /// A committed edit unlocks Capture validation, then validates at once and reports any
        /// error.
        /// </summary>
        private void bteImageFileName_Updated(object sender, EventArgs e)
        {
            if (IsLoaded == false)
            {
                return;
            }

            if (MyData == default(BackPrintDetailSettings))
            {
                return;
            }

            m_bIsDoValidateFilePathOnCapture = true;

            // DoValidate raises the Validate handler above, which may load the image.
            bteImageFileName.DoValidate();
            bteImageFileName.ShowMessageBox();
        }

        /// <summary>
        /// Changing the entry method also unlocks Capture validation and checks the current path
        /// under the new method.
        /// </summary>
        private void drpImageEntryMethod_Updated(object sender, EventArgs e)
        {
            if (IsLoaded == false)
            {
                return;
            }

            m_bIsDoValidateFilePathOnCapture = true;

            bteImageFileName.DoValidate();
            bteImageFileName.ShowMessageBox();
        }

        /// <summary>
        /// Revalidates without showing a message or setting the capture flag, so a checked or
        /// cleared image option is reflected silently.
        /// </summary>
        private void chkHasBackgroundImage_Updated(object sender, EventArgs e)
        {
            bteImageFileName.DoValidate();
        }

        #endregion

        #endregion

        #endregion

        #region メソッド

        /// <summary>
        /// エラーメッセージを表示する
        /// </summary>
        /// <returns>入力エラーあり：true なし：false</returns>
        public bool ShowMessageBox()
        {
            // 選択したDepth値をデザインに保存する
            if (DataContext is BackPrintDetailSettings oItem)
            {
                // The slider value is truncated to an index, so 2.7 selects entry 2; an index
                // outside the table gives null and the Depth is left unchanged.
                var depth = m_oPrinterInfo.Depths.ElementAtOrDefault((int)sldDepth.Value);
                if (depth != null)
                {
                    oItem.Depth = depth.Depth;
                }
            }

            // The depth is saved before the image checks, so it is kept even when this method then
            // reports an error.
            if (chkHasBackgroundImage.IsChecked == true)
            {
                // The editor's own error report takes priority and ends the check with true.
                if (bteImageFileName.ShowMessageBox())
                    return true;

                // A checked image option with no file name is an input error even if no validation
                // has run.
                if (string.IsNullOrEmpty(MyData.ImageFileName))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NotInputFilePath"));
                    return true;
                }
            }

            // False means no message was shown and input may be accepted.
            return false;
        }

        #region Depth

        /// <summary>
        /// Depthの値Labelを更新する
        /// </summary>
        private void UpdateDepthValueContent()
        {
            // Skips updates raised while the control is still initializing.
            if (IsInitialized == false)
            {
                return;
            }

            // チェックボックス状態を反映する。
            if (chkHasDepth.IsChecked.Equals(true))
            {
                // スライダーの表示位置を取得する。
                var depth = m_oPrinterInfo.Depths.ElementAtOrDefault((int)sldDepth.Value);
                // An index outside the table leaves the label text unchanged.
                if (depth != null)
                {
                    lblDepthValue.Content = string.Format(m_sDepthValueContent, depth.Description);
                }
            }
            else
            {
                // Without a depth, the label shows the unused-value text rather than a
                // description.
                lblDepthValue.Content = m_sUnusedValue;
            }
        }

        /// <summary>
        /// Each slider move redraws the label with the new depth's description.
        /// </summary>
        private void sldDepth_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            UpdateDepthValueContent();
        }

        #endregion

        #endregion
    }
}
