using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchUILibrary.Application;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using DevExpress.XtraEditors.DXErrorProvider;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog
{
    /// <summary>
    /// SetNetworkConfiguration.xaml の相互作用ロジック
    /// </summary>
    public partial class SetNetworkConfiguration : ThemedWindowBase
    {
        #region Propertyを依存関係プロパティで実装
        /// <summary>
        /// Backs EncodingItems so both encoding combo boxes can bind to it through a RelativeSource
        /// to the window.
        /// </summary>
        private static readonly DependencyProperty EncodingItemsProperty = DependencyProperty.Register("EncodingItems", typeof(List<ComboBoxEditItem>), typeof(SetNetworkConfiguration), new PropertyMetadata());
        #endregion

        #region コンストラクタ
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        /// <param name="Settings"></param>
        public SetNetworkConfiguration(NetworkWatchSettings Settings)
        {
            InitializeComponent();

            // The settings object becomes the DataContext, so the XAML bindings edit it directly.
            // Cancel does not roll those edits back.
            MyData = Settings;

            //SpinEditに型の最大値、最小値を設定しておく。
            this.spnPortNumber.MinValue = NetworkWatchSettings.PortNumberMinValue;
            // Limits must be set before RoundSpinValue runs, so the clamped value and the editor's
            // range agree.
            this.spnPortNumber.MaxValue = NetworkWatchSettings.PortNumberMaxValue;

            // テキスト設定
            this.SetUiString();

            //SpinEditに制約を満たさない値が設定されていた場合、
            //念のため、ここで値を補正しておく。
            this.RoundSpinValue();

            //MessageEncodingsを作成。
            this.CreateEncodingItems();
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 設定値
        /// </summary>
        private NetworkWatchSettings MyData
        {
            // Returns null when the DataContext is not a NetworkWatchSettings. Callers check for
            // null before using it.
            get { return this.DataContext as NetworkWatchSettings; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// エンコード名、コードページ取得
        /// </summary>
        private List<ComboBoxEditItem> EncodingItems
        {
            // The binding reads this dependency property, so reassigning the list replaces what
            // both combo boxes show.
            get { return this.GetValue(EncodingItemsProperty) as List<ComboBoxEditItem>; }
            set { this.SetValue(EncodingItemsProperty, value); }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 設定値取得。
        /// </summary>
        public NetworkWatchSettings GetData()
        {
            // Returns the same object that was passed in, with the edits already applied through
            // binding.
            return this.MyData;
        }

        /// <summary>
        /// ダイアログのラベル、ボタンの表示文字列を読み込む
        /// </summary>
        private void SetUiString()
        {
            this.Title = SetNetworkConfigurationString.Title;

            this.ctlContent.GuideText = SetNetworkConfigurationString.GuideText;

            this.lblPortNumber.Content = SetNetworkConfigurationString.PortNumberLabel;
            this.lblMessageEncoding.Content = SetNetworkConfigurationString.MessageEncodingNameLabel;
            this.lblDataFileEncoding.Content = SetNetworkConfigurationString.DataFileEncodingNameLabel;

            this.chkIsMultiSessionPrint.Content = SetNetworkConfigurationString.IsMultiSessionPrintCheckBox;

            this.btnOK.Content = SetNetworkConfigurationString.OkButtonContent;
            this.btnCancel.Content = SetNetworkConfigurationString.CancelButtonContent;

            // btnHelp_Click reads this HelpId.
            base.HelpId = HelpIdDictionary.SetNetworkConfigurationDialog;
        }


        /// <summary>
        /// データを切り捨てて、Validateエラーが出ないようにする。
        /// </summary>
        private void RoundSpinValue()
        {
            // With no settings object there is nothing to clamp.
            if (this.MyData == null)
            {
                return;
            }

            // NetworkWatchSettings.PortNumberMaxValue < this.MyData.PortNumberのとき
            if (NetworkWatchSettings.PortNumberMaxValue < this.MyData.PortNumber)
            {
                // An out-of-range stored port is pulled to the nearest limit, so the dialog opens
                // without a validation error. For example, with a maximum of 65535, a stored 70000
                // becomes 65535.
                this.MyData.PortNumber = NetworkWatchSettings.PortNumberMaxValue;
            }
            else if (this.MyData.PortNumber < NetworkWatchSettings.PortNumberMinValue)
            {
                this.MyData.PortNumber = NetworkWatchSettings.PortNumberMinValue;
            }
        }

        /// <summary>
        /// 文字列を表示して、値を内部的に保存するItemsを作成する。
        /// </summary>
        private void CreateEncodingItems()
        {
            // 初期化
            this.EncodingItems = new List<ComboBoxEditItem>();

            // Itemsを作成
            Encoding[] arrEncodings = NetworkWatchSettings.GetAvailableEncodings();
            // Content holds the display name and is also the bound value, because ValueMember is
            // Content. Tag holds the WebName that is handed to validation.
            foreach (Encoding oEncoding in arrEncodings)
            {
                // The list is filled after it is assigned to the property. Items only show if the
                // combo box reads the list after this point.
                this.EncodingItems.Add(
                    new ComboBoxEditItem
                    {
                        Content = oEncoding.EncodingName,
                        Tag = oEncoding.WebName
                    }
                );
            }
        }
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// OKボタンが押下された時の処理。
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Each editor is checked in turn, and the dialog stays open at the first one that
            // fails.
            if (this.spnPortNumber.ShowMessageBox())
            {
                return;
            }

            if (drpMessageEncoding.ShowMessageBox())
            {
                return;
            }

            if (drpDataFileEncoding.ShowMessageBox())
            {
                return;
            }

            // Setting DialogResult on a modal window already closes it, so the following Close is
            // redundant there.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// SpinEdit Validate。
        /// </summary>
        private void spnPortNumber_Validate(object sender, ValidationEventArgs e)
        {
            bool bValidate = true;
            ErrorType oErrorType = ErrorType.Warning;
            string strErrorContent = string.Empty;

            try
            {

                if (this.MyData == null)
                {
                    return;
                }

                if (e.Value == null)
                {
                    return;
                }

                List<string> aryErrMessage;
                // int.Parse can throw on text that is not a number. The catch turns that into a
                // visible validation error.
                bValidate = NetworkWatchSettings.DoValidatePortNumber(int.Parse(e.Value.ToString()), out aryErrMessage);
                if (!bValidate)
                {
                    strErrorContent = InvalidMessageFormat.Conbine(aryErrMessage);
                }
            }
            catch (Exception ex)
            {
                // 想定外は基本的に表示する。
                bValidate = false;
                strErrorContent = ex.Message;
            }
            finally
            {
                // 値チェックを行わないときはエラーの表示をしない。
                if (!bValidate)
                {
                    // The error fields are written only on failure, so a success leaves the
                    // editor's existing validity state unchanged.
                    e.IsValid = bValidate;
                    e.ErrorType = oErrorType;
                    e.ErrorContent = strErrorContent;
                }
            }
        }

        /// <summary>
        /// ComboBoxEdit Validate。
        /// </summary>
        private void drpEncoding_Validate(object sender, ValidationEventArgs e)
        {
            bool bValidate = true;
            ErrorType oErrorType = ErrorType.Warning;
            string strErrorContent = string.Empty;

            try
            {

                if (this.MyData == null)
                {
                    return;
                }

                if (e.Value == null)
                {
                    return;
                }

                // ComboBoxEditが保持するコードページを取得する。
                // BaseEditの値が変更される前にこの処理が呼ばれてしまう関係で、
                // e.Valueに保存した値から取得するようにする。
                string strCodePage = string.Empty;
                // Looks up by display name because e.Value holds the new text before the editor's
                // own value updates. Two encodings with the same display name would both match,
                // and First takes the earlier one.
                IEnumerable<string> enuCodePage = this.EncodingItems.Where(oItem => object.Equals(oItem.Content, e.Value)).Select(oItem => oItem.Tag as string);
                // If nothing matches, strCodePage stays empty and the validators decide what an
                // empty name means.
                if (enuCodePage != null && 0 < enuCodePage.Count())
                {
                    strCodePage = enuCodePage.First();
                }

                // コードページからエンコードを取得する。
                List<string> aryErrMessage = new List<string>();
                // One handler serves both combo boxes, and the sender selects which rule applies.
                // An unknown sender is left valid.
                if (sender == this.drpMessageEncoding)
                {
                    bValidate = NetworkWatchSettings.DoValidateMessageEncodingName(strCodePage, out aryErrMessage);
                }
                else if (sender == this.drpDataFileEncoding)
                {
                    bValidate = NetworkWatchSettings.DoValidateDataFileEncodingName(strCodePage, out aryErrMessage);
                }

                if (!bValidate)
                {
                    strErrorContent = InvalidMessageFormat.Conbine(aryErrMessage);
                }
            }
            catch (Exception ex)
            {
                // 想定外は基本的に表示する。
                bValidate = false;
                // Unexpected exceptions are shown as Warning errors rather than propagating out of
                // the validation event.
                strErrorContent = ex.Message;
            }
            finally
            {
                // 値チェックを行わないときはエラーの表示をしない。
                if (!bValidate)
                {
                    e.IsValid = bValidate;
                    e.ErrorType = oErrorType;
                    e.ErrorContent = strErrorContent;
                }
            }
        }

        /// <summary>
        /// 「ヘルプ」ボタン押下時
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Help failures are shown as a warning, so the dialog stays open.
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
