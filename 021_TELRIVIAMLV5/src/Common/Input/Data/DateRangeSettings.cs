/*
 * Describes a date range check relative to a chosen base date. It has an optional lower bound and
 * an optional upper bound, each made of an on/off flag and a separate offset object. The flags and
 * offsets are independent: switching a flag off leaves its offset in place, and both offsets start
 * out null. Clone copies the base date and the flags, and clones whichever offsets are present.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 日付範囲チェック用設定クラス
    /// </summary>
    [Serializable]
    public class DateRangeSettings : MLDataBase
    {
        #region メンバ変数

        /// <summary>基準日</summary>
        EnumTargetDateRange m_eTargetDate = EnumTargetDateRange.Base;

        /// <summary>範囲（～から）</summary>
        bool m_bIsLower;
        /// <summary>範囲（～から）</summary>
        DateOffsetSettings m_oLowerDateOffset;

        /// <summary>範囲（～まで）</summary>
        bool m_bIsUpper;
        /// <summary>範囲（～まで）</summary>
        DateOffsetSettings m_oUpperDateOffset;

        #endregion

        #region プロパティ

        /// <summary>
        /// 基準日
        /// </summary>
        public EnumTargetDateRange TargetDate
        {
            get
            {
                return m_eTargetDate;
            }
            set
            {
                if (value != m_eTargetDate)
                {
                    m_eTargetDate = value;
                    NotifyPropertyChanged("TargetDate");
                }
            }
        }

        /// <summary>
        /// 範囲（～から）
        /// </summary>
        public bool IsLower
        {
            get
            {
                return m_bIsLower;
            }
            set
            {
                if (value != m_bIsLower)
                {
                    m_bIsLower = value;
                    NotifyPropertyChanged("IsLower");
                }
            }
        }

        /// <summary>
        /// 範囲（～から）
        /// </summary>
        public DateOffsetSettings LowerDateOffset
        {
            get
            {
                return m_oLowerDateOffset;
            }
            set
            {
                // Offsets are compared by reference, so replacing one with an equal but distinct
                // object still notifies.
                if (value != m_oLowerDateOffset)
                {
                    m_oLowerDateOffset = value;
                    NotifyPropertyChanged("LowerDateOffset");
                }
            }
        }

        /// <summary>
        /// 範囲（～まで）
        /// </summary>
        public bool IsUpper
        {
            get
            {
                return m_bIsUpper;
            }
            set
            {
                if (value != m_bIsUpper)
                {
                    m_bIsUpper = value;
                    NotifyPropertyChanged("IsUpper");
                }
            }
        }

        /// <summary>
        /// 範囲（～まで）
        /// </summary>
        public DateOffsetSettings UpperDateOffset
        {
            get
            {
                return m_oUpperDateOffset;
            }
            set
            {
                if (value != m_oUpperDateOffset)
                {
                    m_oUpperDateOffset = value;
                    NotifyPropertyChanged("UpperDateOffset");
                }
            }
        }

        #endregion

        #region オーバーライドメソッド

        /// <summary>
        /// クローンを生成します。
        /// </summary>
        /// <returns>クローンによって作られたオブジェクト</returns>
        public override object Clone()
        {
            // TargetDate starts at Base on the new instance, so copying Base raises no
            // notification on the clone.
            DateRangeSettings oSerial = new DateRangeSettings()
            {
                TargetDate = this.TargetDate,
                IsLower = this.IsLower,
                IsUpper = this.IsUpper,
            };

            // Each offset is cloned separately so the copy can be edited without touching the
            // source; an absent offset stays null on the copy.
            if(LowerDateOffset != null)
            {
                oSerial.LowerDateOffset = LowerDateOffset.Clone() as DateOffsetSettings;
            }
            else
            {
                oSerial.LowerDateOffset = null;
            }

            if(UpperDateOffset != null)
            {
                oSerial.UpperDateOffset = UpperDateOffset.Clone() as DateOffsetSettings;
            }
            else
            {
                oSerial.UpperDateOffset = null;
            }
            
            return oSerial;
        }
        #endregion
    }
}
