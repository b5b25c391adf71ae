/*
 * Stores which date-time should be substituted (the system one, the base one, or none) and hands
 * back the chosen value. Each setter stores a value and raises a change notification only when it
 * differs from the current one. Clone copies all three settings into a new instance. Callers check
 * IsReplaceDateTime before calling GetReplaceDateTime.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input
{
    public class ReplaceDateTime : MLDataBase
    {
        /// <summary>
        /// Each date-time field reads DateTime.Now separately at construction, so the two can
        /// differ slightly.
        /// </summary>
        DateTime m_dtSystemDateTime = DateTime.Now;
        public DateTime SystemDateTime
        {
            get { return m_dtSystemDateTime; }
            set
            {
                // Assigning an equal value is a no-op and raises no notification.
                if (value != m_dtSystemDateTime)
                {
                    m_dtSystemDateTime = value;
                    NotifyPropertyChanged("SystemDateTime");
                }
            }
        }

        DateTime m_dtBaseDateTime = DateTime.Now;
        public DateTime BaseDateTime
        {
            get { return m_dtBaseDateTime; }
            set
            {
                if (value != m_dtBaseDateTime)
                {
                    m_dtBaseDateTime = value;
                    NotifyPropertyChanged("BaseDateTime");
                }
            }
        }

        EnumReplaceType m_eReplaceType;
        public EnumReplaceType ReplaceType
        {
            get { return m_eReplaceType; }
            set
            {
                if (value != m_eReplaceType)
                {
                    m_eReplaceType = value;
                    NotifyPropertyChanged("ReplaceType");
                }
            }
        }
        // 置換する場合true

        public bool IsReplaceDateTime
        {
            get { return (ReplaceType != EnumReplaceType.None) ? true : false; }
        }

        public override object Clone()
        {
            return new ReplaceDateTime()
            {
                SystemDateTime = SystemDateTime,
                BaseDateTime = BaseDateTime,
                ReplaceType = ReplaceType
            };
        }

        // 置換する日時を返す
        public DateTime GetReplaceDateTime()
        {
            switch (ReplaceType)
            {
                case EnumReplaceType.SystemDateTime:
                    return SystemDateTime;

                case EnumReplaceType.BaseDateTime:
                    return BaseDateTime;

                // Any type other than the two handled ones, including None, throws
                // InvalidOperationException.
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
