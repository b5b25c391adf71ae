using DevExpress.Xpf.Editors.Popups;
using System;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// ポップアップカレンダー
    ///   CustomPopupBaseのポップアップに表示するカレンダー。日付をクリックすると、
    ///   ポップアップのデータ(DateTimeStringToDateTime)または編集値を選んだ日付にして閉じる。
    /// </summary>
    public class PopupCalendarContent : UserControl
    {
        #region 型

        /// <summary>
        /// 日付が選ばれた時のハンドラ
        /// </summary>
        public delegate void SelectedDateChangedHandler(DateTime oNewValue);

        /// <summary>
        /// 日時文字列と日時の変換
        ///   入力欄の文字列を日時書式で読み、カレンダーで選ばれた日時を同じ書式の文字列にする。
        /// </summary>
        public class DateTimeStringToDateTime
        {
            private readonly string m_sFormat;
            private readonly string m_sCodePageName;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="sDateTimeString">入力欄の文字列</param>
            /// <param name="sFormat">日時書式</param>
            /// <param name="sCodePageName">文字コードページ</param>
            public DateTimeStringToDateTime(string sDateTimeString, string sFormat, string sCodePageName)
            {
                m_sFormat = sFormat;
                m_sCodePageName = sCodePageName;
                // The text is kept as typed, even when DateTime falls back to today.
                DateTimeStirng = sDateTimeString;

                // Parts the text does not hold (or text that does not fit the format or whose
                // month is outside 1 to 12) come from today.
                InputTime oInputTime = InputTime.GetInputTime(sDateTimeString, sFormat, true);
                try
                {
                    // A DateTimeEditException from GetDateTime also falls back to today.
                    DateTime = (oInputTime == null) ? System.DateTime.Today : oInputTime.GetDateTime(System.DateTime.Today);
                }
                catch (DateTimeEditException)
                {
                    DateTime = System.DateTime.Today;
                }
            }

            /// <summary>
            /// 選んだ日時から作る
            /// </summary>
            public DateTimeStringToDateTime(DateTimeStringToDateTime oBase, DateTime oDateTime)
            {
                m_sFormat = oBase.m_sFormat;
                m_sCodePageName = oBase.m_sCodePageName;
                DateTime = oDateTime;
                // The text is rebuilt with the same format and code page as the input field, so it
                // can be written back as it is.
                DateTimeStirng = DateTimeFormat.GetValue(m_sFormat, oDateTime, new MLEncoding(m_sCodePageName), false);
            }

            /// <summary>日時</summary>
            public DateTime DateTime { get; private set; }

            /// <summary>日時書式で表した文字列</summary>
            public string DateTimeStirng { get; private set; }
        }

        #endregion 型

        /// <summary>カレンダー</summary>
        private readonly DateNavigatorBase m_oCalendar;

        /// <summary>日付が選ばれた</summary>
        public event SelectedDateChangedHandler SelectedDateChanged;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PopupCalendarContent()
        {
            m_oCalendar = new DateNavigatorBase();
            m_oCalendar.ClickedOnDate += this.Calendar_ClickedOnDate;
            this.Content = m_oCalendar;
            // The date is shown both on load and on a new DataContext, because the popup data can
            // be set before loading or replaced while it is open.
            this.Loaded += (s, e) => this.ShowCurrentDate();
            this.DataContextChanged += (s, e) => this.ShowCurrentDate();
        }

        /// <summary>
        /// ポップアップを持つエディタ
        /// </summary>
        private CustomPopupBase Editor
        {
            get
            {
                PopupContentControl oParent = this.TemplatedParent as PopupContentControl;
                // Null when this control is not hosted in a PopupContentControl of a
                // CustomPopupBase. The callers check for this.
                return (oParent == null) ? null : oParent.Editor as CustomPopupBase;
            }
        }

        /// <summary>
        /// 現在の日付(データ、なければ編集値)をカレンダーに表示する
        /// </summary>
        private void ShowCurrentDate()
        {
            DateTime dtCurrent;
            if (this.DataContext is DateTimeStringToDateTime)
            {
                dtCurrent = (this.DataContext as DateTimeStringToDateTime).DateTime;
            }
            else if (this.Editor == null || !DateTime.TryParse(Convert.ToString(this.Editor.EditValue), out dtCurrent))
            {
                return;
            }
            m_oCalendar.FocusedDate = dtCurrent;
        }

        /// <summary>
        /// 日付がクリックされた
        /// </summary>
        private void Calendar_ClickedOnDate()
        {
            DateTime dtSelected = m_oCalendar.FocusedDate;
            CustomPopupBase oEditor = this.Editor;

            if (this.DataContext is DateTimeStringToDateTime)
            {
                // The time of day of the shown value is kept; only the date is taken from the click.
                DateTimeStringToDateTime oCurrent = this.DataContext as DateTimeStringToDateTime;
                // Example: shown 3rd 10:30, clicked 7th, gives 7th 10:30.
                DateTime dtNew = dtSelected.Date + oCurrent.DateTime.TimeOfDay;
                DateTimeStringToDateTime oNew = new DateTimeStringToDateTime(oCurrent, dtNew);
                // The editor's PopupContentDataChanged handlers write the text into the editor.
                if (oEditor != null)
                {
                    oEditor.PopupContentData = oNew;
                }
                else
                {
                    // With no editor, the new data becomes the DataContext, so the next click
                    // starts from it and the calendar shows it again.
                    this.DataContext = oNew;
                }
                // The event receives the combined date and time, not just the clicked day.
                dtSelected = dtNew;
            }
            else if (oEditor != null)
            {
                DateTime dtOld;
                if (DateTime.TryParse(Convert.ToString(oEditor.EditValue), out dtOld))
                {
                    // When the old value cannot be parsed, the clicked date is used as it is.
                    dtSelected = dtSelected.Date + dtOld.TimeOfDay;
                }
                oEditor.EditValue = dtSelected;
            }

            // Raised before the popup closes, and raised even when there is no editor.
            this.SelectedDateChanged?.Invoke(dtSelected);

            if (oEditor != null)
            {
                oEditor.ClosePopup();
            }
        }
    }
}
