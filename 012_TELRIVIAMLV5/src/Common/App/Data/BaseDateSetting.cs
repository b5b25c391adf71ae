/*
 * Holds settings for a base date: whether a time may be specified, whether password protection is
 * on with its password, and optional lower and upper date limits. Each limit is kept as separate
 * year, month and day integers with its own enable flag. Every property setter stores the value
 * and raises a change notification through the inherited NotifyPropertyChanged only when the value
 * actually differs, so reassigning the same value is silent. Clone builds a new instance, whose
 * constructor first applies the defaults, and then copies each property across through those same
 * setters.
 */
namespace TELRIVIA.MLV5.Common.App.Data
{
    public class BaseDateSetting : MLDataBase
    {
        /// <summary>
        /// Starts with both flags and both limit switches off and every year, month and day at
        /// zero; nothing here checks that the zeros form a valid date, so they only carry meaning
        /// once the matching enable flag is turned on.
        /// </summary>
        public BaseDateSetting()
        {
            _allowSpecifyTime = false;
            _allowPasswordProtection = false;
            // The password starts as a fixed non-empty string rather than null, so Password
            // returns null only if a caller assigns null.
            _password = "password";
            m_bAllowBaseTimeLowerLimit = false;
            m_nBaseTimeLowerLimitYear = 0;
            m_nBaseTimeLowerLimitMonth = 0;
            m_nBaseTimeLowerLimitDay = 0;
            m_bAllowBaseTimeUpperLimit = false;
            m_nBaseTimeUpperLimitYear = 0;
            m_nBaseTimeUpperLimitMonth = 0;
            m_nBaseTimeUpperLimitDay = 0;
        }
        #region プロパティ
        public bool AllowSpecifyTime
        {
            get { return _allowSpecifyTime; }
            set
            {
                // Equality guard: assigning the current value neither stores nor notifies, so
                // listeners see only real changes.
                if (value != _allowSpecifyTime)
                {
                    _allowSpecifyTime = value;
                    NotifyPropertyChanged("AllowSpecifyTime");
                }
            }
        }
        public bool AllowPasswordProtection
        {
            get { return _allowPasswordProtection; }
            set
            {
                if (value != _allowPasswordProtection)
                {
                    _allowPasswordProtection = value;
                    NotifyPropertyChanged("AllowPasswordProtection");
                }
            }
        }
        public string Password
        {
            get { return _password; }
            set
            {
                // String comparison here is by value, so assigning an equal but separate string
                // raises no notification; null is accepted and stored.
                if (value != _password)
                {
                    _password = value;
                    NotifyPropertyChanged("Password");
                }
            }
        }
        public bool AllowBaseTimeLowerLimit
        {
            get { return m_bAllowBaseTimeLowerLimit; }
            set
            {
                if (value != m_bAllowBaseTimeLowerLimit)
                {
                    m_bAllowBaseTimeLowerLimit = value;
                    NotifyPropertyChanged("AllowBaseTimeLowerLimit");
                }
            }
        }
        /// <summary>
        /// No range checks apply to year, month or day, and nothing keeps the lower limit before
        /// the upper one; a value such as month 13 or day 0 is stored as given.
        /// </summary>
        public int BaseTimeLowerLimitYear
        {
            get { return m_nBaseTimeLowerLimitYear; }
            set
            {
                if (value != m_nBaseTimeLowerLimitYear)
                {
                    m_nBaseTimeLowerLimitYear = value;
                    NotifyPropertyChanged("BaseTimeLowerLimitYear");
                }
            }
        }
        public int BaseTimeLowerLimitMonth
        {
            get { return m_nBaseTimeLowerLimitMonth; }
            set
            {
                if (value != m_nBaseTimeLowerLimitMonth)
                {
                    m_nBaseTimeLowerLimitMonth = value;
                    NotifyPropertyChanged("BaseTimeLowerLimitMonth");
                }
            }
        }
        public int BaseTimeLowerLimitDay
        {
            get { return m_nBaseTimeLowerLimitDay; }
            set
            {
                if (value != m_nBaseTimeLowerLimitDay)
                {
                    m_nBaseTimeLowerLimitDay = value;
                    NotifyPropertyChanged("BaseTimeLowerLimitDay");
                }
            }
        }
        public bool AllowBaseTimeUpperLimit
        {
            get { return m_bAllowBaseTimeUpperLimit; }
            set
            {
                if (value != m_bAllowBaseTimeUpperLimit)
                {
                    m_bAllowBaseTimeUpperLimit = value;
                    NotifyPropertyChanged("AllowBaseTimeUpperLimit");
                }
            }
        }
        public int BaseTimeUpperLimitYear
        {
            get { return m_nBaseTimeUpperLimitYear; }
            set
            {
                if (value != m_nBaseTimeUpperLimitYear)
                {
                    m_nBaseTimeUpperLimitYear = value;
                    NotifyPropertyChanged("BaseTimeUpperLimitYear");
                }
            }
        }
        public int BaseTimeUpperLimitMonth
        {
            get { return m_nBaseTimeUpperLimitMonth; }
            set
            {
                if (value != m_nBaseTimeUpperLimitMonth)
                {
                    m_nBaseTimeUpperLimitMonth = value;
                    NotifyPropertyChanged("BaseTimeUpperLimitMonth");
                }
            }
        }
        public int BaseTimeUpperLimitDay
        {
            get { return m_nBaseTimeUpperLimitDay; }
            set
            {
                if (value != m_nBaseTimeUpperLimitDay)
                {
                    m_nBaseTimeUpperLimitDay = value;
                    NotifyPropertyChanged("BaseTimeUpperLimitDay");
                }
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// Because the object initializer runs after the constructor, each setter notifies only for
        /// values that differ from the defaults; for example, a source with BaseTimeLowerLimitYear
        /// 5 and AllowSpecifyTime false notifies for the year but not for the flag. Password copies
        /// the string reference.
        /// </summary>
        public override object Clone()
        {
            var clone = new BaseDateSetting
            {
                AllowPasswordProtection = AllowPasswordProtection,
                AllowSpecifyTime = AllowSpecifyTime,
                Password = Password,
                AllowBaseTimeLowerLimit = AllowBaseTimeLowerLimit,
                BaseTimeLowerLimitYear = BaseTimeLowerLimitYear,
                BaseTimeLowerLimitMonth = BaseTimeLowerLimitMonth,
                BaseTimeLowerLimitDay = BaseTimeLowerLimitDay,
                AllowBaseTimeUpperLimit = AllowBaseTimeUpperLimit,
                BaseTimeUpperLimitYear = BaseTimeUpperLimitYear,
                BaseTimeUpperLimitMonth = BaseTimeUpperLimitMonth,
                BaseTimeUpperLimitDay = BaseTimeUpperLimitDay
            };
            return clone;
        }
        #endregion

        #region メンバ変数
        bool _allowSpecifyTime;
        bool _allowPasswordProtection;
        string _password;
        bool m_bAllowBaseTimeLowerLimit;
        int m_nBaseTimeLowerLimitYear;
        int m_nBaseTimeLowerLimitMonth;
        int m_nBaseTimeLowerLimitDay;
        bool m_bAllowBaseTimeUpperLimit;
        int m_nBaseTimeUpperLimitYear;
        int m_nBaseTimeUpperLimitMonth;
        int m_nBaseTimeUpperLimitDay;

        #endregion
    }
}
