/*
 * Holds a single system type value with change notification; Clone copies it into a new object,
 * raising a notification only when it differs from the enum default.
 */
using System;
namespace TELRIVIA.MLV5.Common.Variable.Data
{
	[Serializable]
	public class SystemSettings : MLDataBase
	{
        private EnumSystemType m_SystemType;
        public EnumSystemType SystemType
        {
            get { return m_SystemType; }
            set
            {
                if (value != m_SystemType)
                {
                    m_SystemType = value;
                    NotifyPropertyChanged("SystemType");
                }
            }
        }

        public override object Clone()
        {
            SystemSettings data = new SystemSettings()
            {
                SystemType = SystemType
            };
            return data;
        }
    }
}
