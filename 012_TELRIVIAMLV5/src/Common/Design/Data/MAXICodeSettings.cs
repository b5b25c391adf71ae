/*
 * Stores the MaxiCode options (mode, service class, country code and postal code) and raises a
 * change notification whenever a setter actually changes a value. The postal code lives in one
 * string, m_sPostCode. PostCode exposes it directly, while PostCodeMode2 and PostCodeMode3 read it
 * as a number or as a six-character string. Writing through either of those views also announces
 * PostCode. Const supplies the defaults the constructor starts from, and Clone copies the fields
 * directly, so building the copy raises no notifications.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// MaxiCode 정보를 들고 있는 클래스
    /// </summary>
    [Serializable]
    public class MAXICodeSettings : MLDataBase
    {
        /// <summary>
        /// Limits and defaults for each setting. None of the setters in this class check values
        /// against Min, Max or the length bounds; they store whatever they are given.
        /// </summary>
        public class Const
        {
            public struct CountryCode
            {
                public const int Min = 1;
                public const int Max = 999;
                internal const int Default = 1;
            }

            public struct PostCode
            {
                public struct Mode2
                {
                    public const int Min = 0;
                    public const int Max = 999999999;
                    public const int Default = 0;
                }
                public struct Mode3
                {
                    public const int MinLength = 6;
                    public const int MaxLength = 6;
                    public const string Default = "000000";
                }
            }

            public struct ServiceClass
            {
                public const int Min = 1;
                public const int Max = 999;
                internal const int Default = 1;
            }

            internal struct Mode
            {
                internal const EnumMAXICodeMode Default = EnumMAXICodeMode.Delivery_Numeric;
            }
        }


        #region " Construct, Destruct & Initialize "

        public MAXICodeSettings()
        {
            m_eMode=Const.Mode.Default;
            m_nServiceClass=Const.ServiceClass.Default;
            m_nCountryCode=Const.CountryCode.Default;
            // The postal code starts as the six-character Mode3 default; read through
            // PostCodeMode2 it parses to 0.
            m_sPostCode=Const.PostCode.Mode3.Default;
        }

        #endregion

        
        EnumMAXICodeMode m_eMode;
        /// <summary>
        /// 출력 방법을 선택
        /// </summary>
        public EnumMAXICodeMode Mode
        {
            get
            {
                return m_eMode;
            }
            set
            {
                if (value != m_eMode)
                {
                    m_eMode = value;
                    NotifyPropertyChanged("Mode");
                }
            }
        }
        
        int m_nServiceClass;
        public int ServiceClass
        {
            get
            {
                return m_nServiceClass;
            }
            set
            {
                if (value != m_nServiceClass)
                {
                    m_nServiceClass = value;
                    NotifyPropertyChanged("ServiceClass");
                }
            }
        }

        int m_nCountryCode;
        public int CountryCode
        {
            get
            {
                return m_nCountryCode;
            }
            set
            {
                if (value != m_nCountryCode)
                {
                    m_nCountryCode = value;
                    NotifyPropertyChanged("CountryCode");
                }
            }
        }

        /// <summary>
        /// Single backing string shared by PostCode, PostCodeMode2 and PostCodeMode3.
        /// </summary>
        string m_sPostCode;
        public string PostCode
        {
            get
            {
                return m_sPostCode;
            }
            set
            {
                if (value != m_sPostCode)
                {
                    m_sPostCode = value;
                    NotifyPropertyChanged("PostCode");
                }
            }
        }
        /// <summary>
        /// Kept out of XML serialization because it only reinterprets m_sPostCode, which is already
        /// written through PostCode.
        /// </summary>
        [XmlIgnore()]
        public int PostCodeMode2
        {
            get
            {
                // Returns the stored string as an int when int.TryParse accepts it, and 0
                // otherwise; for example "000012345" yields 12345 and "ABC123" yields 0.
                int nResult = Const.PostCode.Mode2.Default;

                if ((m_sPostCode.Length >= Const.PostCode.Mode2.Min)
                    && (m_sPostCode.Length <= Const.PostCode.Mode2.Max)
                    && int.TryParse(m_sPostCode, out nResult))
                {
                    return nResult;
                }
                return Convert.ToInt32(Const.PostCode.Mode2.Default);
            }
            set 
            {
                string sValue = value.ToString();
                int nOldValue;
                // The current string is compared as a number, counting as 0 when it does not
                // parse. So writing 0 over "000000" changes nothing and keeps the six-character
                // form.
                int.TryParse(m_sPostCode, out nOldValue);
                int nResult;
                if (int.TryParse(sValue, out nResult))
                {
                    if (nOldValue != nResult)
                    {
                        // Stores the number zero-padded to nine digits, e.g. 12345 becomes
                        // "000012345". It then announces both this view and PostCode, because they
                        // share the string.
                        m_sPostCode = nResult.ToString("D9");
                        NotifyPropertyChanged("PostCodeMode2");
                        NotifyPropertyChanged("PostCode");
                    }                   
                }               
            }
        }
        [XmlIgnore()]
        public string PostCodeMode3
        {
            get
            {
                // Returns the stored string only when its length is exactly six, since MinLength
                // and MaxLength are both 6. A nine-digit Mode2 value such as "000012345" therefore
                // reads here as "000000".
                if ((m_sPostCode.Length >= Const.PostCode.Mode3.MinLength) 
                    && (m_sPostCode.Length <= Const.PostCode.Mode3.MaxLength))
                {
                    return m_sPostCode;
                }
                return Const.PostCode.Mode3.Default;
            }
            set 
            {
                // Stores the string as given without a length check. A value of another length
                // stays in PostCode but reads back through this property as the default.
                if (value != m_sPostCode)
                {
                    m_sPostCode = value;
                    NotifyPropertyChanged("PostCodeMode3");
                    NotifyPropertyChanged("PostCode");
                }                
            }
        }

        /// <returns></returns>
        public static MAXICodeSettings GetDefaultData()
        {
            return new MAXICodeSettings();
        }

        /// <summary>
        /// Assigns the backing fields rather than calling the setters, so the new object raises no
        /// change notifications while it is filled in.
        /// </summary>
        public override object Clone()
        {
            MAXICodeSettings newData = new MAXICodeSettings();
            newData.m_eMode = Mode;
            newData.m_nServiceClass = ServiceClass;
            newData.m_nCountryCode = CountryCode;
            newData.m_sPostCode = PostCode;
            return newData;
        }

    }
}
