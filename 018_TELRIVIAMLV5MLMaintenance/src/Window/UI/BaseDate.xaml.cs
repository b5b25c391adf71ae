/*
 * Edits a base-date setting taken from the DataContext: a lower and an upper limit, each given as
 * years, months and days relative to today. Validate lets a caller check that, when both limits
 * are enabled, the lower bound does not fall after the upper bound, and it hands back a warning
 * text if it does. Six spin-editor handlers check each field against that editor's own MinValue
 * and MaxValue through LibUI.ValidateNumber. The password button edits the object returned by
 * Clone in a dialog and, only after OK, copies the password back to the bound data and then saves
 * it into freshly loaded maintenance settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Bars;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;

using TELRIVIA.MLV5.MLMaintenance.Window.UI.Dialog;


namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
    using static TELRIVIA.MLV5.MLMaintenance.Manager;

    public partial class BaseDate : LingualUserControl
    {
        /// <summary>
        /// リソースキー（BaseDate）
        /// </summary>
        class Const {
          /// <summary>
          /// リソースキー
          /// </summary>
          public struct ResourceKeys
          {
            /// <summary>
            /// メッセージ枠
            /// </summary>
            public struct MessageBoxText {
              /// <summary>
              /// 警告メッセージ（基準日の下限日が上限日を超えています。）
              /// </summary>
              public const string W_BaseDateLowerGreaterThanUpper = "MessageBoxText.W_BaseDateLowerGreaterThanUpper";
            }
            
            /// <summary>
            /// 項目名
            /// </summary>
            public struct ItemName {
              /// <summary>
              /// 項目名（年下限）
              /// </summary>
              public const string LowerLimitYear = "ItemName.LowerLimitYear";
              /// <summary>
              /// 項目名（月下限）
              /// </summary>
              public const string LowerLimitMonth = "ItemName.LowerLimitMonth";
              /// <summary>
              /// 項目名（日下限）
              /// </summary>
              public const string LowerLimitDay = "ItemName.LowerLimitDay";
              /// <summary>
              /// 項目名（年上限）
              /// </summary>
              public const string UpperLimitYear = "ItemName.UpperLimitYear";
              /// <summary>
              /// 項目名（月上限）
              /// </summary>
              public const string UpperLimitMonth = "ItemName.UpperLimitMonth";
              /// <summary>
              /// 項目名（日上限）
              /// </summary>
              public const string UpperLimitDay = "ItemName.UpperLimitDay";
            }
          }
        }

        public BaseDate() { InitializeComponent(); }

        /// <summary>
        ///  入力チェック
        /// </summary>
        /// <param name="sWarning">警告メッセージ</param>
        public bool Validate(out string sWarning) {
          // The date comparison runs only when both limits are enabled; with either one disabled
          // the check passes and the warning is empty.
          if (this.MyData.AllowBaseTimeLowerLimit &&
              this.MyData.AllowBaseTimeUpperLimit &&
              !CkeckBaseTimeLimitDate()
            ) {
            // The warning text comes from GetString with a resource key rather than a literal.
            sWarning = GetString(Const.ResourceKeys.MessageBoxText.W_BaseDateLowerGreaterThanUpper);
            return false;
            }
          // An out parameter must be assigned on every path, so success hands back an empty
          // string.
          sWarning = string.Empty;
          return true;
        }

        /// <summary>
        /// Hides the base MyData with new and casts the DataContext to BaseDateSetting; the as cast
        /// yields null when the DataContext is unset or of another type, which the validate
        /// handlers check for.
        /// </summary>
        private new MLV5.Common.App.Data.BaseDateSetting MyData { get { return (this.DataContext as MLV5.Common.App.Data.BaseDateSetting); } }

        #region イベント処理（ボタン）

        /// <summary>
        /// 印字基準日設定パスワード設定ボタン クリック
        /// </summary>
        private void btnSetBaseDatePassword_Click(object sender, RoutedEventArgs e) {
          BaseDatePassword window = new BaseDatePassword();
          // The dialog works on the result of Clone, not on the bound object, so nothing is read
          // back unless the dialog ends with OK.
          window.MyData = this.MyData.Clone() as MLV5.Common.App.Data.BaseDateSetting;
          Exception exception;
          // ShowDialog reports the outcome as an EnumResult and hands back any exception through
          // the out parameter; on Error the exception goes to HandleException and the method
          // stops, and any other result leaves both the data and the stored settings unchanged.
          switch(window.ShowDialog(out exception)) {
            case EnumResult.OK:
              break;
            case EnumResult.Error:
              this.HandleException(exception, true);
              return;
            default:
              return;
          }

          // The bound data takes the new password first; the stored settings are then reloaded, so
          // the save writes this field plus whatever Load returned, not other values edited on
          // this screen.
          this.MyData.Password = window.MyData.Password;
          // If loading or saving throws, the error goes to HandleException, but the bound data
          // keeps the new password already set above.
          try {
            var ms = TELRIVIA.MLV5.Common.App.Data.MaintenanceSettings.Load();
            ms.BaseDateSetting.Password = this.MyData.Password;
            App.SaveMaintenanceSettings(ms);
          }
          catch (Exception ex) { HandleException(ex, true); }
        }
        #endregion

        #region イベント処理（その他）
        /// <summary>
        /// 入力検証イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnLowerLimitYear_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e) {
          try {
            // With no data bound the handler returns without touching e.
            if(this.MyData == null) return;
            string message;
            // The range comes from the editor's own MinValue and MaxValue, and the item name is
            // looked up so the message names the field; any result other than OK rejects the input
            // and shows the message as a warning.
            if (LibUI.ValidateNumber(e.Value, null, null, this.spnLowerLimitYear.MinValue, this.spnLowerLimitYear.MaxValue, GetString(Const.ResourceKeys.ItemName.LowerLimitYear), out message) != (EnumValidateResult.OK)) {
              e.IsValid = false;
              e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
              return;
            }
            e.IsValid = true;
          }
          catch (Exception ex) {
            // An exception is passed to HandleException with false and its message is shown as the
            // editor's warning, so the input is rejected instead of the exception leaving the
            // event.
            this.HandleException(ex, false);
            e.IsValid = false;
            e.SetError(ex.Message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
          }
        }

        /// <summary>
        /// 入力検証イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnLowerLimitMonth_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e) {
          try {
            if(this.MyData == null) return;
            string message;
            // Same check as for the lower year, using the month editor's range and item name.
            if (LibUI.ValidateNumber(e.Value, null, null, this.spnLowerLimitMonth.MinValue, this.spnLowerLimitMonth.MaxValue, GetString(Const.ResourceKeys.ItemName.LowerLimitMonth), out message) != (EnumValidateResult.OK)) {
              e.IsValid = false;
              e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
              return;
            }
            e.IsValid = true;
          }
          catch (Exception ex) {
            this.HandleException(ex, false);
            e.IsValid = false;
            e.SetError(ex.Message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
          }
        }

        /// <summary>
        /// 入力検証イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnLowerLimitDay_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e) {
          try {
            if(this.MyData == null) return;
            string message;
            // Same check, using the day editor's range and item name.
            if (LibUI.ValidateNumber(e.Value, null, null, this.spnLowerLimitDay.MinValue, this.spnLowerLimitDay.MaxValue, GetString(Const.ResourceKeys.ItemName.LowerLimitDay), out message) != (EnumValidateResult.OK)) {
              e.IsValid = false;
              e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
              return;
            }
            e.IsValid = true;
          }
          catch (Exception ex) {
            this.HandleException(ex, false);
            e.IsValid = false;
            e.SetError(ex.Message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
          }
        }

        /// <summary>
        /// 入力検証イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnUpperLimitYear_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e) {
          try {
            if(this.MyData == null) return;
            string message;
            // Same check for the upper year field.
            if (LibUI.ValidateNumber(e.Value, null, null, this.spnUpperLimitYear.MinValue, this.spnUpperLimitYear.MaxValue, GetString(Const.ResourceKeys.ItemName.UpperLimitYear), out message) != (EnumValidateResult.OK)) {
              e.IsValid = false;
              e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
              return;
            }
            e.IsValid = true;
          }
          catch (Exception ex) {
            this.HandleException(ex, false);
            e.IsValid = false;
            e.SetError(ex.Message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
          }
        }

        /// <summary>
        /// 入力検証イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnUpperLimitMonth_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e) {
          try {
            if(this.MyData == null) return;
            string message;
            // Same check for the upper month field.
            if (LibUI.ValidateNumber(e.Value, null, null, this.spnUpperLimitMonth.MinValue, this.spnUpperLimitMonth.MaxValue, GetString(Const.ResourceKeys.ItemName.UpperLimitMonth), out message) != (EnumValidateResult.OK)) {
              e.IsValid = false;
              e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
              return;
            }
            e.IsValid = true;
          }
          catch (Exception ex) {
            this.HandleException(ex, false);
            e.IsValid = false;
            e.SetError(ex.Message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
          }
        }

        /// <summary>
        /// 入力検証イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnUpperLimitDay_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e) {
          try {
            if(this.MyData == null) return;
            string message;
            // Same check for the upper day field.
            if (LibUI.ValidateNumber(e.Value, null, null, this.spnUpperLimitDay.MinValue, this.spnUpperLimitDay.MaxValue, GetString(Const.ResourceKeys.ItemName.UpperLimitDay), out message) != (EnumValidateResult.OK)) {
              e.IsValid = false;
              e.SetError(message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
              return;
            }
            e.IsValid = true;
          }
          catch (Exception ex) {
            this.HandleException(ex, false);
            e.IsValid = false;
            e.SetError(ex.Message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
          }
        }

        /// <summary>
        /// データソース更新イベント【SourceUpdated】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyData_SourceUpdated(object sender, DataTransferEventArgs e) {
        }
        #endregion

        #region メソッド

        /// <summary>
        ///  入力チェック
        /// </summary>
        private Boolean CkeckBaseTimeLimitDate()
        {
          // Both ends start from today's date with no time part, so only whole days are compared.
          DateTime currStartDate = DateTime.Today.Date;
          DateTime currEndDate = DateTime.Today.Date;

          // Lower limits are negated so they count back from today, while upper limits count
          // forward; for example, a lower limit of 1 month and an upper limit of 10 days compare
          // the date one month ago with the date ten days ahead.
          int lowerLimitYear = -MyData.BaseTimeLowerLimitYear;
          int lowerLimitMonth = -MyData.BaseTimeLowerLimitMonth;
          int lowerLimitDay = -MyData.BaseTimeLowerLimitDay;
          int upperLimitYear = MyData.BaseTimeUpperLimitYear;
          int upperLimitMonth = MyData.BaseTimeUpperLimitMonth;
          int upperLimitDay = MyData.BaseTimeUpperLimitDay; ;

          try
          {
            // Years, then months, then days are applied in that order, and the order can change
            // the result near month ends, since AddMonths clamps to the last valid day; from a
            // 31st, going back one month into a 30-day month lands on the 30th before the days are
            // subtracted.
            currStartDate = currStartDate.AddYears(lowerLimitYear);
            currStartDate = currStartDate.AddMonths(lowerLimitMonth);
            currStartDate = currStartDate.AddDays(lowerLimitDay);

            currEndDate = currEndDate.AddYears(upperLimitYear);
            currEndDate = currEndDate.AddMonths(upperLimitMonth);
            currEndDate = currEndDate.AddDays(upperLimitDay);

            // Only a start strictly after the end fails, so equal dates pass.
            if (currStartDate.Date.CompareTo(currEndDate.Date) > 0)
            {
              return false;
            }
          }
          catch
          {

            // Reached when an Add call throws because the result falls outside DateTime's range;
            // the fallback estimates spans as 365 days a year and 30 a month. For example, a lower
            // limit of 1y 2m 3d gives -(365+60+3) = -428, and an upper limit of 5 days gives 5, so
            // -428 > 5 is false and the check passes.
            long startDay = lowerLimitYear * 365 + lowerLimitMonth * 30 + lowerLimitDay;
            long endDay = upperLimitYear * 365 + upperLimitMonth * 30 + upperLimitDay;

            if (startDay > endDay)
            {
              return false;
            }

          }
          // Reached when neither comparison found the start after the end.
          return true;

        }

        #endregion

    }
}
