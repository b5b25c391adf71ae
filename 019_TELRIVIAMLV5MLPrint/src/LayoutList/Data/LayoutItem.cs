/*
 * Describes one layout file in a list: the page it shows on, a name taken from the file name, its
 * full path, and an icon looked up from that path on every read. Setters notify only when the
 * value actually changes, and a path change also notifies Icon so bindings fetch the new icon.
 */
#region Using
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

using TELRIVIA.MLV5.Common;
#endregion

namespace TELRIVIA.MLV5.MLPrint.LayoutList.Data
{
	/// <summary>
	/// レイアウトアイテムクラス
	/// </summary>
	public class LayoutItem : MLDataBase
	{
		#region フィールド
		private int m_nPage = 1;
		private string m_sName = string.Empty;
		private string m_sFullPath = string.Empty;
		#endregion

		#region コンストラクタ
		public LayoutItem()
			: base()
		{
		}
		/// <summary>
		/// Name is the path's file name without extension, e.g. a path ending in A4.xml gives A4.
		/// </summary>
		public LayoutItem(int nPage, string sLayoutPath)
			: base()
		{
			this.m_nPage = nPage;
			this.m_sName = Path.GetFileNameWithoutExtension(sLayoutPath);
			this.m_sFullPath = sLayoutPath;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// 表示ページ番号
		/// </summary>
		public int Page
		{
			get
			{
				return this.m_nPage;
			}
			set
			{
				if (value != this.m_nPage)
				{
					this.m_nPage = value;
					this.NotifyPropertyChanged("Page");
				}
			}
		}
		/// <summary>
		/// レイアウト名
		/// </summary>
		public string Name
		{
			get
			{
				return this.m_sName;
			}
			set
			{
				if (value != this.m_sName)
				{
					this.m_sName = value;
					this.NotifyPropertyChanged("Name");
				}
			}
		}
		/// <summary>
		/// フルパス
		/// </summary>
		public string FullPath
		{
			get
			{
				return this.m_sFullPath;
			}
			set
			{
				if (this.m_sFullPath != value)
				{
					this.m_sFullPath = value;
					this.NotifyPropertyChanged("FullPath");
					this.NotifyPropertyChanged("Icon");
				}
			}
		}
		/// <summary>
		/// アイコン
		/// </summary>
		public BitmapSource Icon
		{
			get
			{
				return LibImage.GetSmallIcon(this.m_sFullPath);
			}
			set
			{
			}
		}
		#endregion

		#region クローン
		/// <summary>
		/// クローン
		/// </summary>
		/// <returns>コピー済情報</returns>
		public override object Clone()
		{
			// Sets the fields directly rather than through the properties, so building the copy
			// raises no change notifications.
			return new LayoutItem()
			{
				m_nPage = this.m_nPage,
				m_sName = this.m_sName,
				m_sFullPath = this.m_sFullPath
			};
		}
		#endregion
	}
}
