/*
 * Stores the call type and display type chosen for the last call graphic. Each setter raises a
 * property-change notification only when the new value differs from the stored one.
 */
using System;
using System.IO;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.Common.File.Data
{
	[Serializable]
	public class LastCallGraphicSettings : MLDataBase
	{
		private EnumCallType m_eCallType;
		private EnumDisplayType m_eDisplayType;
		
		public EnumCallType CallType
		{
			get
			{
				return this.m_eCallType;
			}
			set
			{
				if (value != this.m_eCallType)
				{
					this.m_eCallType = value;
					this.NotifyPropertyChanged("CallType");
				}
			}
		}

		public EnumDisplayType DisplayType
		{
			get
			{
				return this.m_eDisplayType;
			}
			set
			{
				if (value != this.m_eDisplayType)
				{
					this.m_eDisplayType = value;
					this.NotifyPropertyChanged("DisplayType");
				}
			}
		}

		public override object Clone()
		{
			LastCallGraphicSettings oClone = new LastCallGraphicSettings();
			// The fields are written directly, so building the copy raises no change
			// notifications.
			oClone.m_eCallType = this.CallType;
			oClone.m_eDisplayType = this.DisplayType;
			return oClone;
		}
	}
}
