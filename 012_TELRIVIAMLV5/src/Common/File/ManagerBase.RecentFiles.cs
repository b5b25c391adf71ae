using System;
using System.IO;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.File
{
	public abstract partial class ManagerBase
	{
		/// <summary>最近使ったファイルの情報（RecentFilePath の XML）を読み込みます。ファイルがない・読めない場合は空の一覧にします。</summary>
		private void LoadRecentFiles()
		{
			ArrayOfString oRecentFiles = null;
			try {
				// Saves from other instances are serialised by the same mutex, so a half-written
				// file is never read.
				m_oRecentFileMutexObject.WaitOne();
				try {
					if (System.IO.File.Exists(RecentFilePath)) {
						using (FileStream oStream = new FileStream(RecentFilePath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
							oRecentFiles = new XmlSerializer(typeof(ArrayOfString)).Deserialize(oStream) as ArrayOfString;
						}
					}
				} finally {
					m_oRecentFileMutexObject.ReleaseMutex();
				}
			} catch (Exception eException) {
				this.HandleException(eException, false);
			}

			m_oRecentFiles = oRecentFiles ?? new ArrayOfString();
			m_oRecentFiles.CollectionChanged += RecentFiles_CollectionChanged;
		}
	}
}
