/*
 * Abstract base for QR settings that holds an input mode and an optional data encoding. Both are
 * protected fields, so derived Clone methods can copy them without raising events. Every instance
 * starts with InputMode Auto and DataEncoding null; setters raise NotifyPropertyChanged only when
 * the value differs.
 */
using System;
using System.Xml.Serialization;


namespace TELRIVIA.MLV5.Common.Design.Data.Base
{
    [Serializable()]
    public abstract class BaseQRSettings : MLDataBase
    {
        #region member variables

        protected EnumInputMode m_eInputMode;

        protected EnumDataEncoding? m_eDataEncoding;

        #endregion

        #region ctor
        public BaseQRSettings()
        {
            m_eDataEncoding = null;
            m_eInputMode = EnumInputMode.Auto;
        }
        #endregion

        #region prop

        public EnumInputMode InputMode
        {
            get
            {
                return m_eInputMode;
            }
            set
            {
                if (value != m_eInputMode)
                {
                    m_eInputMode = value;
                    NotifyPropertyChanged("InputMode");
                }
            }
        }

        public EnumDataEncoding? DataEncoding
        {
            get
            {
                return m_eDataEncoding;
            }
            set
            {
                // This uses lifted nullable equality. Assigning null while already null is no
                // change, but going from null to a value, or back to null, raises DataEncoding
                // once.
                if (value != m_eDataEncoding)
                {
                    m_eDataEncoding = value;
                    NotifyPropertyChanged("DataEncoding");
                }
            }
        }

        #endregion

    }
}
