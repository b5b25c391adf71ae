/*
 * Wraps a file path for data binding so its display text can switch between the full path and the
 * bare file name, raising change notifications so bound views refresh.
 */
using System.ComponentModel;
using System.IO;

namespace TELRIVIA.MLV5.MLSort.Sort.UI.Controls
{
	public class LayoutString : INotifyPropertyChanged
	{
		private bool m_bIsFilePathDisplay;
		private string m_sFullPathName;

		public bool IsFilePathDisplay
		{
			get
			{
				return m_bIsFilePathDisplay;
			}
			set
			{
				m_bIsFilePathDisplay = value;
				NotifyPropertyChanged("IsFilePathDisplay");
				NotifyPropertyChanged("FullPathName");
				// Name and ToString both depend on the display mode, so bindings to them are told
				// to re-read.
				NotifyPropertyChanged("Name");
			}
		}

		public string FullPathName
		{
			get
			{
				return m_sFullPathName;
			}
			set
			{
				m_sFullPathName = value;
				NotifyPropertyChanged("FullPathName");
			}
		}

		public string Name
		{
			get
			{
				// Derived on each read, so "C:\data\layout.xml" yields "layout".
				return Path.GetFileNameWithoutExtension(FullPathName);
			}
		}

		public override string ToString()
		{
			if (IsFilePathDisplay)
			{
				return FullPathName;
			}
			else
			{
				return Name;
			}
		}

		private void NotifyPropertyChanged(string sPropertyName)
		{
			// Copying the delegate first keeps the null check valid if a handler unsubscribes
			// before the call.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(sPropertyName));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
