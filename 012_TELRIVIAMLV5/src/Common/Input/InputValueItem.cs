/*
 * Pairs an object ID with the value entered for it and an input length. It is change-notifying,
 * and MLCalculateInput reads these items by ObjectID during evaluation. Each setter raises
 * PropertyChanged only when the new value differs from the stored one.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input
{
    public class InputValueItem : MLDataBase
    {
        private string m_sObjectID = String.Empty;
        private string m_sValue = String.Empty;
        /// <summary>
        /// Stays 0 when the parameterless constructor is used.
        /// </summary>
        private Int32 m_nInputLength;

        public InputValueItem()
        {
        }

        /// <summary>
        /// Assigns the fields directly, so constructing an item raises no change notifications.
        /// </summary>
        public InputValueItem(String sObjectID, String sValue, Int32 nInputLength)
        {
            m_sObjectID = sObjectID;
            m_sValue = sValue;
            m_nInputLength = nInputLength;
        }

        public string ObjectID
        {
            get
            {
                return m_sObjectID;
            }
            set
            {
                if (value != m_sObjectID)
                {
                    m_sObjectID = value;
                    NotifyPropertyChanged("ObjectID");
                }
            }
        }

        public string Value
        {
            get
            {
                return m_sValue;
            }
            set
            {
                if (value != m_sValue)
                {
                    m_sValue = value;
                    NotifyPropertyChanged("Value");
                }
            }
        }

        public Int32 InputLength
        {
            get
            {
                return m_nInputLength;
            }
            set
            {
                if (value != m_nInputLength)
                {
                    m_nInputLength = value;
                    NotifyPropertyChanged("InputLength");
                }
            }
        }

        public override object Clone()
        {
            // Copies go through the setters on a fresh item. String fields share references, which
            // is harmless because strings are immutable.
            return new InputValueItem() { ObjectID = this.ObjectID, Value = this.Value, InputLength = this.InputLength };
        }
    }
}
