/*
 * Holds the image settings of a button: a file name, the image's pixel size and raw pixel bytes,
 * how the image is entered, and layout options in ImageCustomSettings. OriginalImageWidth and
 * OriginalImageHeight read the file named by FileName on each access, while ImageData decodes the
 * stored bytes with the stored pixel size. EntryMethod decides whether the bytes are exposed: in
 * Path mode ImageByte returns null, which also means a clone made in that mode carries no bytes.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Media.Imaging;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.Common.Input.Data
{
	/// <summary>
	/// ボタンイメージ設定情報を格納するクラス
	/// </summary>
	[Serializable()]
	public partial class ButtonImageSettings : MLDataBase
	{
		/// <summary>
		/// プロパティの宣言
		/// </summary>
		/// <remarks>
		/// vstempプロパティを定義する
		/// </remarks>
		private EnumEntryMethod m_eEntryMethod;

		private string m_sFileName = string.Empty;

		private int m_nImagePixelWidth;
		private int m_nImagePixelHeight;
		private byte[] m_oImageByte;
		private ImageCustomSettings m_oImageCustomSettings = new ImageCustomSettings();
		private EnumPosAndSizeType m_ePosAndSizeType;

		public ButtonImageSettings(){
		}

		/// <summary>
		/// プロパティ（FileName）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public string FileName
		{
			get { return m_sFileName; }
			set
			{
				if (value != m_sFileName)
				{
					m_sFileName = value;
					NotifyPropertyChanged("FileName");
					// Also raises BindFileName so bindings on that name refresh along with
					// FileName.
					NotifyPropertyChanged("BindFileName");
				}
			}
		}
		/// <summary>
		/// プロパティ（OriginalImageHeight）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		[XmlIgnore()]
		public int OriginalImageHeight
		{
			get
			{
				// Reads the file on every access; an empty name, a missing file or a failed read
				// all give 0 instead of an exception.
				if (string.IsNullOrEmpty(FileName)) { return 0; }
				if (!System.IO.File.Exists(FileName)) { return 0; }
				try{
					IntSize szpixel = LibImage.GetImagePixelSize(FileName);
					return szpixel.Height;
				}catch(Exception ex){
					//正常にイメージファイルが変換できなかった
					return 0;
				}
			}
		}

		/// <summary>
		/// プロパティ（OriginalImageWidth）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		[XmlIgnore()]
		public int OriginalImageWidth
		{
			get
			{
				if (string.IsNullOrEmpty(FileName)){return 0 ;}
				if (!System.IO.File.Exists(FileName)) { return 0; }
				try
				{
					IntSize szpixel=LibImage.GetImagePixelSize(FileName);
					return szpixel.Width;
				}catch(Exception ex){
					//正常にイメージファイルが変換できなかった
					return 0;
				}
			}
		}

		/// <summary>
		/// プロパティ（EntryMethod）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public EnumEntryMethod EntryMethod
		{
			get { return m_eEntryMethod; }
			set
			{
				if (value != m_eEntryMethod)
				{
					m_eEntryMethod = value;
					NotifyPropertyChanged("EntryMethod");
				}
			}
		}
		/// <summary>
		/// プロパティ（ImagePixelWidth）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public int ImagePixelWidth
		{
			get { return m_nImagePixelWidth; }
			set
			{
				if (value != m_nImagePixelWidth)
				{
					m_nImagePixelWidth = value;
					NotifyPropertyChanged("ImagePixelWidth");
				}
			}
		}
		/// <summary>
		/// プロパティ（ImagePixelHeight）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public int ImagePixelHeight
		{
			get { return m_nImagePixelHeight; }
			set
			{
				if (value != m_nImagePixelHeight)
				{
					m_nImagePixelHeight = value;
					NotifyPropertyChanged("ImagePixelHeight");
				}
			}
		}
		/// <summary>
		/// プロパティ（ImageByte）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public byte[] ImageByte
		{
			// Path mode hides the stored bytes without clearing them: the getter returns null
			// while m_oImageByte keeps its value, so ImageData can still decode it.
			get { return ((m_eEntryMethod == EnumEntryMethod.Path) ? null : m_oImageByte); }
			set
			{
				if (value != m_oImageByte)
				{
					m_oImageByte = value;
					NotifyPropertyChanged("ImageByte");
				}
			}
		}
		/// <summary>
		/// プロパティ（ImageData）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		[XmlIgnore()]
		public System.Windows.Media.Imaging.BitmapSource ImageData
		{
			get
			{
				// Uses the field rather than ImageByte, so EntryMethod is not checked here; with
				// no bytes, or when decoding with the stored width and height throws, the result
				// is null.
				if (m_oImageByte == null) { return null; }
				try{
					return LibImage.GetBitmapSource(m_nImagePixelWidth, m_nImagePixelHeight, m_oImageByte);
				}catch(Exception ex){
					//正常にイメージファイルが変換できなかった
					return null;
				}
			}
		}

		/// <summary>
		/// プロパティ（PosAndSizeType）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public EnumPosAndSizeType PosAndSizeType
		{
			get { return m_ePosAndSizeType; }
			set
			{
				if (value != m_ePosAndSizeType)
				{
					m_ePosAndSizeType = value;
					NotifyPropertyChanged("PosAndSizeType");
				}
			}
		}

		public ImageCustomSettings ImageCustomSettings
		{
			get { return m_oImageCustomSettings; }
			set
			{
				if ((value != m_oImageCustomSettings))
				{
					m_oImageCustomSettings = value;
					NotifyPropertyChanged("ImageCustomSettings");
				}
			}
		}

		public override object Clone()
		{
			ButtonImageSettings newData = new ButtonImageSettings();
			newData.FileName = this.FileName;

			// EntryMethod is copied here, but ImageByte below is read through its getter, so in
			// Path mode the copy gets null bytes even when this object holds some.
			newData.ImagePixelWidth = this.ImagePixelWidth;
			newData.ImagePixelHeight = this.ImagePixelHeight;
			newData.EntryMethod = this.EntryMethod;
			newData.PosAndSizeType = this.PosAndSizeType;

			if (this.ImageByte != null)
			{
				// Array Clone gives the copy its own byte array instead of sharing this one.
				newData.ImageByte = this.ImageByte.Clone() as byte[];
			}
			else
			{
				newData.ImageByte = null;
			}
			if (this.ImageCustomSettings != null)
			{
				newData.ImageCustomSettings = this.ImageCustomSettings.Clone() as ImageCustomSettings;
			}
			else
			{
				newData.ImageCustomSettings = null;
			}

			return newData;

		}

		/// <summary>
		/// Writes the fields directly, so no property-change notification is raised, and FileName
		/// and EntryMethod stay as they were.
		/// </summary>
		public void ClearImage()
		{
			m_nImagePixelWidth = 0;
			m_nImagePixelHeight = 0;
			m_oImageByte = null;
		}
	}
}
