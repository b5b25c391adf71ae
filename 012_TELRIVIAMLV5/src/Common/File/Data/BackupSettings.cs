/*
 * Holds a single counter, CurrentNo, which ResetCurrentNo sets back to zero, and Clone copies it
 * into a new instance.
 */
using System.IO;

using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.Common.File.Data
{
	public class BackupSettings : MLDataBase
	{
		public int CurrentNo
		{
			get;
			set;
		}

		public BackupSettings()
		{
		}

		public override object Clone()
		{
			BackupSettings newSettings = new BackupSettings();
			newSettings.CurrentNo = this.CurrentNo;

			return newSettings;
		}

		public void ResetCurrentNo()
		{
			this.CurrentNo = 0;
		}
	}
}
