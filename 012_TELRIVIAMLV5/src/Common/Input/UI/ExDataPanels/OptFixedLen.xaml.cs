/*
 * Drives the fixed-length file options panel, bound to an ExternalFileSettings DataContext. When
 * the DataContext changes or the record size is updated, CalculateAutoSetting asks Library to
 * derive header size, line size, line count and field items from the record size. It stores the
 * results in the Auto* properties and shows them in labels. In auto mode SetAutoSettingToOption
 * copies them into FixedFileSettings, both after a calculation and on Loaded. ShowMessageBox is
 * the caller's final check and stops at the first invalid input, while the four Validate handlers
 * check each spinner as it is edited.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Text;
using System.Linq;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Input.UI.ExDataPanels
{
    /// <summary>
    /// OptFixedLen.xaml の相互作用ロジック
    /// </summary>
    public partial class OptFixedLen : LingualUserControl
    {
        /// <summary>
        /// Holds resource keys only; GetString turns each key into the localized warning text or
        /// item name at the point of use.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const string W_InvalidValuOfLine = "MessageBoxText.W_InvalidValuOfLine";
                    public const string W_OverRecordSize = "MessageBoxText.W_OverRecordSize";

                }
                public struct ItemName
                {
                    public const string RecordSize = "ItemName.RecordSize";
                    public const string HeaderSize = "ItemName.HeaderSize";
                    public const string LineSize = "ItemName.LineSize";
                    public const string LineCount = "ItemName.LineCount";
                }
            }
        }
        /// <summary>
        /// OptFixedLen クラスの新しいインスタンスを初期化します。
        /// </summary>
        public OptFixedLen()
        {
            this.InitializeComponent();
            this.EncodingItems = new List<ComboBoxEditItem>();
            // The query wraps each encoding in a one-element array, so oCInfo[0] is that encoding.
            // Items are sorted by DisplayName, show DisplayName, and keep Name in Tag.
            foreach (EncodingInfo[] oCInfo in from oItem in Encoding.GetEncodings() orderby oItem.DisplayName select new EncodingInfo[] { oItem })
            {
                this.EncodingItems.Add(new ComboBoxEditItem() { Content = oCInfo[0].DisplayName, Tag = oCInfo[0].Name });
            }
        }

        #region ～～～～～～～～～～<プロパティ >～～～～～～～～～～

        /// <summary>
        /// 自動のヘッダーのサイズを取得または設定を設定、取得します。
        /// </summary>
        public int AutoHeaderSize
        {
            get { return this.m_nAutoHeaderSize; }
            private set
            {
                // The setter ignores both unchanged and negative values. If the stored value is 16
                // and a calculation yields -1, AutoHeaderSize stays 16.
                if (value != this.m_nAutoHeaderSize
                    && 0 <= value) {
                    this.m_nAutoHeaderSize = value;
                }
            }
        }
        private int m_nAutoHeaderSize = 0;
        /// <summary>
        /// 自動の行のサイズを取得または設定を設定、取得します。
        /// </summary>
        public int AutoLineSize
        {
            get { return this.m_nAutoLineSize; }
            private set {
                // Same rule as AutoHeaderSize: a negative value leaves the previous line size in
                // place.
                if (value != this.m_nAutoLineSize
                    && 0 <= value) {
                    this.m_nAutoLineSize = value;
                }
            }
        }
        private int m_nAutoLineSize = 0;
        /// <summary>
        /// 自動の行数を取得または設定を設定、取得します。
        /// </summary>
        public int AutoLineCount
        {
            get { return this.m_nAutoLineCount; }
            private set
            {
                // Same rule as AutoHeaderSize: a negative value leaves the previous line count in
                // place.
                if (value != this.m_nAutoLineCount
                   && 0 <= value)
                {
                    this.m_nAutoLineCount = value;
                }
            }
        }
        private int m_nAutoLineCount = 0;

        /// <summary>
        /// 自動の範囲以外と認められる項目配列を取得します。
        /// </summary>
        public ArrayOfFixedFieldItem AutoFixedFieldItem
        {
            get { return this.m_oAutoFixedFieldItem; }
            private set
            {
                // This compares references only, so any different array instance replaces the
                // stored one even when its contents match.
                if (value != this.m_oAutoFixedFieldItem)
                {
                    this.m_oAutoFixedFieldItem = value;
                }
            }
        }
        /// <summary>
        /// It starts as an empty array, so SetAutoSettingToOption assigns a non-null array even
        /// before any calculation has succeeded.
        /// </summary>
        private ArrayOfFixedFieldItem m_oAutoFixedFieldItem = new ArrayOfFixedFieldItem();

        #region ～～～～～～～～～～<依存関係プロパティ >～～～～～～～～～～
        #region EncodingItems

        /// <summary>
        /// The default is null. The constructor replaces it with the sorted encoding list, reached
        /// through the private EncodingItems wrapper.
        /// </summary>
        private static readonly DependencyProperty EncodingItemsProperty =
            DependencyProperty.Register
            (
                  "EncodingItems"
                , typeof(List<ComboBoxEditItem>)
                , typeof(OptFixedLen)
                , new PropertyMetadata(null)
            );
        #endregion

        #endregion
        #endregion

        /// <summary>
        /// MyData予約プロパティ
        /// </summary>
        private ExternalFileSettings MyData { get { return this.DataContext as ExternalFileSettings; } }

        private List<ComboBoxEditItem> EncodingItems
        {
            get { return GetValue(EncodingItemsProperty) as List<ComboBoxEditItem>; }
            set { SetValue(EncodingItemsProperty, value); }
        }

        /// <summary>
        /// 自動でシートデータに設定をします。
        /// </summary>
        public void SetAutoSettingToOption()
        {
            // Nothing is changed when there is no ExternalFileSettings context or it lacks
            // FixedFileSettings. FixedFieldSettings is dereferenced without a check, so it must be
            // non-null here.
            if (this.MyData == null || this.MyData.FixedFileSettings == null) {
                return;
            }
            this.MyData.FixedFileSettings.HeaderSize = this.AutoHeaderSize;
            this.MyData.FixedFileSettings.LineSize = this.AutoLineSize;
            this.MyData.FixedFileSettings.LineCount = this.AutoLineCount;
            // This stores the same array instance that AutoFixedFieldItem holds, so the settings
            // and this control share it. TargetSelection is then reset to All each time auto
            // values are applied.
            this.MyData.FixedFileSettings.FixedFieldSettings.FieldItems = this.AutoFixedFieldItem;
            this.MyData.FixedFileSettings.FixedFieldSettings.TargetSelection = EnumExternalFileTargetSelection.All;
        }

        /// <summary>
        /// 入力値が正常な値ではない場合に、エラーメッセージを出力して、フォーカスを該当項目に設定。
        /// </summary>
        /// <returns></returns>
        public bool ShowMessageBox()
        {
            // Checks run in a fixed order and stop at the first failure. A return of true means a
            // problem was reported and focus was moved to that editor; false means every check
            // passed. Record size is checked in both modes.
            if (this.spnRecordSize.ShowMessageBox())
            {
                this.spnRecordSize.Focus();
                return (true);
            }

            // In auto mode the header and line values are written by SetAutoSettingToOption, so
            // only manual mode checks them.
            if (!this.MyData.IsAuto)
            {
                if (this.spnHeaderSize.ShowMessageBox())
                {
                    this.spnHeaderSize.Focus();
                    return (true);
                }

                if (this.spnLineSize.ShowMessageBox())
                {
                    this.spnLineSize.Focus();
                    return (true);
                }

                if (this.spnLineCount.ShowMessageBox())
                {
                    this.spnLineCount.Focus();
                    return (true);
                }

                //収録一行の「サイズ」が少なくても指定はある場合
                if (0 < this.MyData.FixedFileSettings.LineSize
                    && this.MyData.FixedFileSettings.LineCount < 1)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_InvalidValuOfLine), MessageBoxButton.OK);

                    this.spnLineCount.Focus();

                    return true;
                }

                //収録一行の「行数」が少なくても指定はある場合
                if (this.MyData.FixedFileSettings.LineSize < 1
                    && 0 < this.MyData.FixedFileSettings.LineCount)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_InvalidValuOfLine), MessageBoxButton.OK);

                    this.spnLineSize.Focus();

                    return true;
                }

                //現在のレイアウトサイズレイアウトの合計でレコードの長さよりオーバーした場合
                if (this.MyData.FixedFileSettings.RecordSize < this.MyData.FixedFileSettings.HeaderSize + (this.MyData.FixedFileSettings.LineSize * this.MyData.FixedFileSettings.LineCount))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_OverRecordSize), MessageBoxButton.OK);

                    this.spnRecordSize.Focus();

                    return (true);
                }
            }

            return (false);
        }

        /// <summary>
        /// 自動用の設定を計算します。
        /// </summary>
        private void CalculateAutoSetting()
        {
            //範囲外テキストフィールドのコピー
            ArrayOfFixedFieldItem AutoFixedFieldItemArray = (ArrayOfFixedFieldItem)this.MyData.FixedFileSettings.FixedFieldSettings.FieldItems.Clone();

            Int32 nAutoHeaderSize = 0;
            Int32 nAutoLineSize = 0;
            Int32 nAutoLineCount = 0;

            // A nonzero result from this call or the next one returns before anything is assigned.
            // The Auto* properties, the settings and the labels then keep their previous contents.
            if ((int)Library.CalculateAutoSettingOfFixedFileSettings(this.MyData.FixedFileSettings.RecordSize, this.MyData.FixedFileSettings.IsRangeOverRead, AutoFixedFieldItemArray, out nAutoHeaderSize, out nAutoLineSize, out nAutoLineCount) != 0) {
                return;
            }

            // This receives the same cloned array after the first call has produced the header,
            // line size and line count values.
            if (0 != (int)Library.CalculateAutoSettingOfFixedFieldItems(AutoFixedFieldItemArray)) {
                return;
            }

            // The properties are assigned before SetAutoSettingToOption because that method reads
            // them back.
            this.AutoFixedFieldItem = AutoFixedFieldItemArray;
            this.AutoHeaderSize = nAutoHeaderSize;
            this.AutoLineSize = nAutoLineSize;
            this.AutoLineCount = nAutoLineCount;

            if (this.MyData.IsAuto) {
                this.SetAutoSettingToOption();
            }

            // The labels show the property values. If a setter rejected a negative result, they
            // show the older value.
            this.lblAutoHeaderSize.Content = this.AutoHeaderSize;
            this.lblAutoLineSize.Content = this.AutoLineSize;
            this.lblAutoLineCount.Content = this.AutoLineCount;
        }

        #region ～～～～～～～～～～<イベントハンドラ群>～～～～～～～～～～
        /// <summary>
        /// UserControlLoadedイベント
        /// @param   sender  イベント発生元のオブジェクト
        /// @param   e       イベント引数
        /// </summary>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // Re-applies the stored auto values when the control loads in auto mode, so the bound
            // settings match the calculated ones.
            if (this.MyData == null) {
                return;
            }

            if (this.MyData.IsAuto)
            {
                this.SetAutoSettingToOption();
            }
        }

        /// <summary>
        /// UserControlDataContextChangedイベント
        /// @param   sender  イベント発生元のオブジェクト
        /// @param   e       イベント引数
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.MyData == null) {
                return;
            }

            // Creates empty settings so CalculateAutoSetting has a FixedFileSettings to read
            // RecordSize and IsRangeOverRead from.
            if (this.MyData.FixedFileSettings == null) {
                this.MyData.FixedFileSettings = new FixedFileSettings();
            }

            this.CalculateAutoSetting();
        }

        /// <summary>
        /// レコードの長さを変更したイベント処理呼び出し
        /// @param   sender  イベント発生元のオブジェクト
        /// @param   e       イベント引数
        /// </summary>
        private void spnRecordSizeUpdated(object sender, EventArgs e)
        {
            // The auto values are derived from RecordSize, so every record size update
            // recalculates them.
            this.CalculateAutoSetting();
        }
        #endregion

        #region ～～～～～～～～～～<バリデート群>～～～～～～～～～～
        /// <summary>
        /// 値に対して妥当性検証した
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント引数</param>
        private void spnRecordSizeValidate(object sender, ValidationEventArgs e)
        {
            // LibUI.ValidateNumber checks the value against 1, 10 and the spinner's MinValue and
            // MaxValue. A nonzero level marks the input invalid with a Critical error carrying the
            // returned text.
            Int32 nMin = 1;
            Int32 nMax = 10;

            String errorText;
            Int32 nErrorLevel = (Int32)LibUI.ValidateNumber(e.Value, nMin, nMax, this.spnRecordSize.MinValue, this.spnRecordSize.MaxValue, this.GetString(Const.ResourceKeys.ItemName.RecordSize), out errorText);
            if (nErrorLevel != 0)
            {
                e.IsValid = false;
                e.SetError(errorText, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);

                return;
            }
            e.IsValid = true;
        }

        /// <summary>
        /// 値に対して妥当性検証した
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント引数</param>
        private void spnHeaderSizeValidate(object sender, ValidationEventArgs e)
        {
            // Same steps as spnRecordSizeValidate, using the record-size spinner's bounds and the
            // header size item name in the message.
            Int32 nMin = 1;
            Int32 nMax = 10;

            String errorText;
            Int32 nErrorLevel = (Int32)LibUI.ValidateNumber(e.Value, nMin, nMax, this.spnRecordSize.MinValue, this.spnRecordSize.MaxValue, this.GetString(Const.ResourceKeys.ItemName.HeaderSize), out errorText);
            if (nErrorLevel != 0)
            {
                e.IsValid = false;
                e.SetError(errorText, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);

                return;
            }
            e.IsValid = true;
        }

        /// <summary>
        /// 値に対して妥当性検証した
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント引数</param>
        private void spnLineSizeValidate(object sender, ValidationEventArgs e)
        {
            // Same steps as spnRecordSizeValidate, using the record-size spinner's bounds and the
            // line size item name.
            Int32 nMin = 1;
            Int32 nMax = 10;

            String errorText;
            Int32 nErrorLevel = (Int32)LibUI.ValidateNumber(e.Value, nMin, nMax, this.spnRecordSize.MinValue, this.spnRecordSize.MaxValue, this.GetString(Const.ResourceKeys.ItemName.LineSize), out errorText);
            if (nErrorLevel != 0)
            {
                e.IsValid = false;
                e.SetError(errorText, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);

                return;
            }
            e.IsValid = true;
        }

        /// <summary>
        /// 値に対して妥当性検証した
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント引数</param>
        private void spnLineCountValidate(object sender, ValidationEventArgs e)
        {
            // Same steps as spnRecordSizeValidate, using the record-size spinner's bounds and the
            // line count item name.
            Int32 nMin = 1;
            Int32 nMax = 10;

            String errorText;
            Int32 nErrorLevel = (Int32)LibUI.ValidateNumber(e.Value, nMin, nMax, this.spnRecordSize.MinValue, this.spnRecordSize.MaxValue, this.GetString(Const.ResourceKeys.ItemName.LineCount), out errorText);
            if (nErrorLevel != 0)
            {
                e.IsValid = false;
                e.SetError(errorText, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);

                return;
            }
            e.IsValid = true;
        }
        #endregion
    }
}
