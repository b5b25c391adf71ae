/*
 * Stores a date offset as year, month and day counts plus a past-or-future direction, and compares
 * two offsets by applying both to today's date.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data; 

namespace TELRIVIA.MLV5.Common.Input.Data
{
	/// <summary>
	/// 日付加算／減算設定情報を格納するクラス
	/// </summary>
	[Serializable()]
	public class DateOffsetSettings : MLDataBase
	{
		/// <summary>
		/// プロパティの宣言
		/// </summary>
		/// <remarks>
		/// vstempプロパティを定義する
		/// </remarks>
		private EnumInputPastOrFuture m_eInputPastOrFuture = EnumInputPastOrFuture.Future;
		/// <summary>
		/// CompareTo negates all three counts when the direction is Past.
		/// </summary>
		private int m_nYear;
		private int m_nMonth;
		private int m_nDay;

		/// <summary>
		/// プロパティ（InputPastOrFuture）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public EnumInputPastOrFuture InputPastOrFuture
		{
			get { return m_eInputPastOrFuture; }
			set
			{
				if (value != m_eInputPastOrFuture)
				{
					m_eInputPastOrFuture = value;
					NotifyPropertyChanged("InputPastOrFuture");
				}
			}
		}
		public int Year
		{
			get { return m_nYear; }
			set
			{
				if (value != m_nYear)
				{
					m_nYear = value;
					NotifyPropertyChanged("Year");
				}
			}
		}
		public int Month
		{
			get { return m_nMonth; }
			set
			{
				if (value != m_nMonth)
				{
					m_nMonth = value;
					NotifyPropertyChanged("Month");
				}
			}
		}
		public int Day
		{
			get { return m_nDay; }
			set
			{
				if (value != m_nDay)
				{
					m_nDay = value;
					NotifyPropertyChanged("Day");
				}
			}
		}

		public override object Clone()
		{
			// Copies the direction and the three counts into a new instance; the setters raise
			// notifications only on the copy.
			DateOffsetSettings newdata = new DateOffsetSettings();

			newdata.InputPastOrFuture = this.InputPastOrFuture;
			newdata.Year = this.Year;
			newdata.Month = this.Month;
			newdata.Day = this.Day;

			return newdata;
		}

		public EnumDateTimeCompareResult CompareTo(DateOffsetSettings oDateOffsetSettings)
		{
		    int yy, mm, dd;
            // Past makes the counts negative, so Past 1 year becomes minus 1 year before it is
            // applied.
            if (this.InputPastOrFuture == EnumInputPastOrFuture.Future)
            {
                yy = this.Year; mm = this.Month; dd = this.Day;
            }
            else
            {
                yy = -Year; mm = -Month; dd = -Day;
            }

            int oyy, omm, odd;
            if (oDateOffsetSettings.InputPastOrFuture == EnumInputPastOrFuture.Future)
            {
                oyy = oDateOffsetSettings.Year; omm = oDateOffsetSettings.Month; odd = oDateOffsetSettings.Day;
            }
            else
            {
                oyy = -oDateOffsetSettings.Year; omm = -oDateOffsetSettings.Month; odd = -oDateOffsetSettings.Day;
            }
            // AddYears, AddMonths or AddDays throw when the date leaves the range DateTime
            // supports, for example Future 9000 years; the catch then falls back to the day
            // estimate below.
            try
            {
                // Both offsets start from today and add years, then months, then days, so 0y1m0d
                // against 0y0m30d gives Equal, Past or Future depending on how many days the month
                // step from today covers.
                DateTime dttm = DateTime.Today;
                DateTime odttm = dttm;

                dttm = dttm.AddYears(yy);
                dttm = dttm.AddMonths(mm);
                dttm = dttm.AddDays(dd);

                odttm = odttm.AddYears(oyy);
                odttm = odttm.AddMonths(omm);
                odttm = odttm.AddDays(odd);

                // A negative DateTime.Compare means this offset lands earlier and is reported as
                // Past; a positive one as Future.
                int iret = DateTime.Compare(dttm, odttm);
                if (iret == 0)
                {
                    return EnumDateTimeCompareResult.Equal;
                }
                else if (iret < 0)
                {
                    return EnumDateTimeCompareResult.Past;
                }
                else
                {
                    return EnumDateTimeCompareResult.Future;
                }
            }
            catch 
            {
                //概算の日数に換算して比較する
                long lTms = yy * 365 + mm * 30 + dd * 1;
                // Worked example: Future 9000 years gives 9000 × 365 = 3,285,000 days, greater
                // than 0 for a Future 0/0/0 offset, so the result is Future.
                long lOTms = oyy * 365 + omm * 30 + odd * 1;

                if (lTms == lOTms)
                {
                    return EnumDateTimeCompareResult.Equal;
                }
                else if (lTms < lOTms)
                {
                    return EnumDateTimeCompareResult.Past;
                }
                else
                {
                    return EnumDateTimeCompareResult.Future;
                }
            }
    	}
	}
}
