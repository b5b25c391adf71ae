/*
 * Manages the application's base date: the constructor registers the instance as Manager.Date, and
 * CreateUIElement must run before any other member is used, because BaseDate, HasUserInput,
 * IsUsingSystemDate and IsTimeInputSet all forward to ViewModel, which stays null until then. The
 * limit checks and the range message build bounds by shifting a caller-supplied "now" by the year,
 * month and day offsets that DateViewModel reads from the maintenance settings. Each check
 * compares calendar dates only. GenerateBaseDateRangeErrorMessage also shows a warning listing the
 * allowed range when the date falls outside it.
 */
using System;
using System.Text;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Date.UI.Dialog;
using TELRIVIA.MLV5.Common.Date.UI.View;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Date
{
    /// <summary>
    /// 日付管理クラスのベースクラスです。
    /// </summary>
    public class ManagerBase : CommonManagerBase
    {
        /// <summary>
        /// Resource keys passed to GetBaseString: the first names the range warning text and the
        /// second the word placed between the two bounds.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const string W_BaseDateRangeError = "MessageText.W_BaseDateRangeError";
                    public const string W_BaseDateRangeFrom = "MessageText.W_BaseDateRangeFrom";
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ManagerBase() : base(@"Common/Date/String.xaml") { Manager.Date = this; }

        /// <summary>DateViewインスタンス
        /// </summary>
        public DateView DateView { get; private set; }

        /// <summary>DateViewModelインスタンス
        /// </summary>
        public DateViewModel ViewModel { get; private set; }

        /// <summary>基準日付
        /// </summary>
        public DateTime BaseDate
        {
            // ViewModel is null until CreateUIElement runs, so reading or writing this earlier
            // throws NullReferenceException.
            get => ViewModel.BaseDate;
            set => ViewModel.BaseDate = value;
        }

        /// <summary>ユーザー入力があったかどうか
        /// </summary>
        public bool HasUserInput
        {
            get => ViewModel.HasUserInput;
            set => ViewModel.HasUserInput = value;
        }

        /// <summary>基準日付にシステム日付を使用するかどうか
        /// </summary>
        public bool IsUsingSystemDate
        {
            get => ViewModel.IsUsingSystemDate;
            set => ViewModel.IsUsingSystemDate = value;
        }

        /// <summary>時刻入力を許可するかどうか
        /// </summary>
        public bool IsTimeInputSet => ViewModel.IsTimeInputSet;

        /// <summary>コマンドが使用可能かどうか
        /// </summary>
        public virtual bool IsCommandEnabled => false;

        /// <summary>
        /// The view model is always created, but the view only when Manager.App.IsCreateUIElement
        /// is set, so DateView can stay null; DateViewModel.ShowDateTimeCalendar checks for that
        /// before showing the popup.
        /// </summary>
        public virtual void CreateUIElement()
        {
            ViewModel = new DateViewModel();

            if (Manager.App.IsCreateUIElement)
            {
                DateView = new DateView();
                // DataContext is set before the command bindings so the view's bindings resolve
                // against this view model.
                DateView.DataContext = ViewModel;
                ViewModel.SetCommandBindings(DateView);
            }
        }

        /// <summary>
        /// 現在設定されている基準日付と現在時刻を返却します。
        /// </summary>
        /// <param name="dtBaseDate">基準日付</param>
        /// <param name="dtNow">現在時刻</param>
        public void GetDateTimeForBaseDateAndNow(out DateTime dtBaseDate, out DateTime dtNow)
        {
            dtBaseDate = this.BaseDate;
            dtNow = System.DateTime.Now;
            // Without time input the stored base date carries only a day, so its time of day is
            // replaced with the current clock time; a base date at midnight with Now at
            // 14:05:30.250 becomes the same day at 14:05:30.250.
            if (!this.IsTimeInputSet)
            {
                dtBaseDate = new System.DateTime(dtBaseDate.Year, dtBaseDate.Month, dtBaseDate.Day,
                                dtNow.Hour, dtNow.Minute, dtNow.Second, dtNow.Millisecond);
            }
        }

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        /// <param name="sError">メッセージ格納用変数</param>
        /// <returns>成功／失敗</returns>
        public override bool Initialize(out string sError)
        {
            // There is nothing to prepare here, so this always succeeds with an empty message.
            sError = string.Empty;

            return true;
        }

        /// <summary>
        /// 基準日付の下限値を下回っているかどうか
        /// </summary>
        public bool IsBaseTimeLowerError(DateTime dtNewValue, DateTime dtNow)
        {
            bool IsBaseDateError = false;
            DateTime dtLowerLimit = dtNow;

            // With the lower-limit setting off there is no lower bound, and any date passes this
            // check.
            if (!this.ViewModel.IsBaseDateLowerLimit)
            {
                return IsBaseDateError;
            }

            // 設定された下限日付を取得
            int nYearValue  = this.ViewModel.BaseTimeLowerLimitYearValue;
            int nMonthValue = this.ViewModel.BaseTimeLowerLimitMonthValue;
            int nDayValue   = this.ViewModel.BaseTimeLowerLimitDayValue;

            // The offsets are subtracted as years, then months, then days. AddMonths clamps to the
            // month's end, so the order matters: going back one month from a 31st into a 30-day
            // month gives the 30th. Example: offsets 1/0/10 give now minus one year, then minus
            // ten days.
            dtLowerLimit = dtLowerLimit.AddYears(-nYearValue);
            dtLowerLimit = dtLowerLimit.AddMonths(-nMonthValue);
            dtLowerLimit = dtLowerLimit.AddDays(-nDayValue);

            if (dtNewValue.Date.CompareTo(dtLowerLimit.Date) < 0)
            {
                IsBaseDateError = true;
            }
            else if (dtNewValue.Date.CompareTo(dtNow.Date) > 0)
            {
                if (!this.ViewModel.IsBaseDateUpperLimit)
                {
                    IsBaseDateError = true;
                }
            }

            return IsBaseDateError;
        }

        /// <summary>
        /// 基準日付の上限値を上回っているかどうか
        /// </summary>
        public bool IsBaseTimeUpperError(DateTime dtNewValue, DateTime dtNow)
        {
            bool IsBaseDateError = false;
            DateTime dtUpperLimit = dtNow;

            // With the upper-limit setting off there is no upper bound, and this check reports no
            // error.
            if (!this.ViewModel.IsBaseDateUpperLimit)
            {
                return IsBaseDateError;
            }

            // 設定された上限日付を取得
            int nYearValue  = this.ViewModel.BaseTimeUpperLimitYearValue;
            int nMonthValue = this.ViewModel.BaseTimeUpperLimitMonthValue;
            int nDayValue   = this.ViewModel.BaseTimeUpperLimitDayValue;

            // Mirrors the lower check but adds the offsets; offsets 0/2/0 allow dates up to two
            // months after now.
            dtUpperLimit = dtUpperLimit.AddYears(nYearValue);
            dtUpperLimit = dtUpperLimit.AddMonths(nMonthValue);
            dtUpperLimit = dtUpperLimit.AddDays(nDayValue);

            if (dtNewValue.Date.CompareTo(dtUpperLimit.Date) > 0)
            {
                IsBaseDateError = true;
            }
            else if (dtNewValue.Date.CompareTo(dtNow.Date) < 0)
            {
                if (!this.ViewModel.IsBaseDateLowerLimit)
                {
                    IsBaseDateError = true;
                }
            }

            return IsBaseDateError;
        }


        /// <summary>
        /// 基準日付が範囲外だった場合にメッセージを表示する
        /// </summary>
        /// <param name="dtNewData"></param>
        /// <param name="dtNow"></param>
        /// <returns></returns>
        public bool GenerateBaseDateRangeErrorMessage(DateTime dtNewData, DateTime dtNow)
        {
            // Both bounds start at now, so with neither limit enabled the range is today only, and
            // any other day triggers the warning.
            DateTime dtLowerLimit = dtNow;
            DateTime dtUpperLimit = dtNow;
            StringBuilder sbErrorMessage;

            // 基準日付の下限未満が選択可能な場合
            if (this.ViewModel.IsBaseDateLowerLimit)
            {
                // 設定された下限日付を取得
                int nYearValue  = this.ViewModel.BaseTimeLowerLimitYearValue;
                int nMonthValue = this.ViewModel.BaseTimeLowerLimitMonthValue;
                int nDayValue   = this.ViewModel.BaseTimeLowerLimitDayValue;

                dtLowerLimit = dtLowerLimit.AddYears(-nYearValue);
                dtLowerLimit = dtLowerLimit.AddMonths(-nMonthValue);
                dtLowerLimit = dtLowerLimit.AddDays(-nDayValue);

                // With only the lower limit enabled, a computed bound later than today (negative
                // offsets) is pulled back to now, so today is always inside the range.
                if (!this.ViewModel.IsBaseDateUpperLimit)
                {
                    // 下限を加算した日付が「基準日付設定」の現在日付よりも未来の場合
                    if (dtLowerLimit.Date.CompareTo(dtNow.Date) > 0)
                    {
                        dtLowerLimit = dtNow;
                    }
                }
            }

            if (this.ViewModel.IsBaseDateUpperLimit)
            {
                // 設定された上限日付を取得
                int nYearValue  = this.ViewModel.BaseTimeUpperLimitYearValue;
                int nMonthValue = this.ViewModel.BaseTimeUpperLimitMonthValue;
                int nDayValue   = this.ViewModel.BaseTimeUpperLimitDayValue;

                dtUpperLimit = dtUpperLimit.AddYears(nYearValue);
                dtUpperLimit = dtUpperLimit.AddMonths(nMonthValue);
                dtUpperLimit = dtUpperLimit.AddDays(nDayValue);

                // With only the upper limit enabled, a computed bound before today is raised to
                // now for the same reason.
                if (!this.ViewModel.IsBaseDateLowerLimit)
                {
                    // 上限を加算した日付が「基準日付設定」の現在日付よりも過去の場合
                    if (dtUpperLimit.Date.CompareTo(dtNow.Date) < 0)
                    {
                        dtUpperLimit = dtNow;
                    }
                }
            }

            // 上限・下限の大小判定用
            if (dtLowerLimit.Date.CompareTo(dtUpperLimit.Date) > 0)
            {
                // If the lower bound ends up after the upper one, for example when both are
                // enabled with offsets that cross, they are swapped so the check and the message
                // run from earlier to later.
                DateTime dtTmp = dtUpperLimit;
                dtUpperLimit = dtLowerLimit;
                dtLowerLimit = dtTmp;
            }

            // 変更日付が範囲内
            if ((dtNewData.Date.CompareTo(dtLowerLimit.Date) >= 0) &&
                (dtNewData.Date.CompareTo(dtUpperLimit.Date) <= 0))
            {
                return false;
            }

            // 範囲外だった時の表示メッセージ
            sbErrorMessage = new StringBuilder();
            sbErrorMessage.Append(dtLowerLimit.ToShortDateString());
            sbErrorMessage.Append(GetBaseString(Const.ResourceKeys.MessageBoxText.W_BaseDateRangeFrom));
            sbErrorMessage.Append(dtUpperLimit.ToShortDateString());

            MessageBoxBase.ShowWarnningLevelMessage(GetBaseString(Const.ResourceKeys.MessageBoxText.W_BaseDateRangeError
                                                        , sbErrorMessage.ToString()));

            // True means the date was out of range and the warning has already been shown.
            return true;
        }
    }
}
