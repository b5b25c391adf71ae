/*
 * Holds the custom placement of an image: an alignment, an IsFinenessRatio flag, a width and
 * height, and four margins, each raising a property-change notification when a different value is
 * set. Clone copies all eight values into a new instance.
 */
using System;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.Common.Input.Data
{
	/// <summary>
	/// イメージカスタム設定情報を格納するクラス
	/// </summary>
	[Serializable()]
	public class ImageCustomSettings : MLDataBase
	{
		/// <summary>
		/// プロパティの宣言
		/// </summary>
		/// <remarks>
		/// vstempプロパティを定義する
		/// </remarks>
		private EnumImageAlignment m_eImageAlignment;
		/// <summary>
		/// IsFinenessRatio starts true, while alignment, size and margins start at their zero
		/// defaults until set.
		/// </summary>
		private bool m_bIsFinenessRatio = true;
		private int m_nHeight;
		private int m_nWidth;
		private int m_nMarginTop;
		private int m_nMarginBottom;
		private int m_nMarginLeft;
		private int m_nMarginRight;

		/// <summary>
		/// Clone and the ButtonImageSettings field initializer both create instances through this
		/// constructor.
		/// </summary>
		public ImageCustomSettings()
		{
		}

		public EnumImageAlignment ImageAlignment
		{
			get { return m_eImageAlignment; }
			set
			{
				if (value != m_eImageAlignment)
				{
					m_eImageAlignment = value;
					NotifyPropertyChanged("ImageAlignment");
				}
			}
		}
		public bool IsFinenessRatio
		{
			get { return m_bIsFinenessRatio; }
			set
			{
				if (value != m_bIsFinenessRatio)
				{
					m_bIsFinenessRatio = value;
					NotifyPropertyChanged("IsFinenessRatio");
				}
			}
		}
		/// <summary>
		/// プロパティ（Height）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public int Height
		{
			// Height and Width are stored exactly as set; nothing here ties them to the image's
			// pixel size or to IsFinenessRatio.
			get { return m_nHeight; }
			set
			{
				if (value != m_nHeight)
				{
					m_nHeight = value;
					NotifyPropertyChanged("Height");
				}
			}
		}
		/// <summary>
		/// プロパティ（Width）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public int Width
		{
			get { return m_nWidth; }
			set
			{
				if (value != m_nWidth)
				{
					m_nWidth = value;
					NotifyPropertyChanged("Width");
				}
			}
		}
		/// <summary>
		/// プロパティ（MarginTop）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public int MarginTop
		{
			// Margins are plain integers with no range check, so negative values are stored as
			// given.
			get { return m_nMarginTop; }
			set
			{
				if (value != m_nMarginTop)
				{
					m_nMarginTop = value;
					NotifyPropertyChanged("MarginTop");
				}
			}
		}
		/// <summary>
		/// プロパティ（MarginBottom）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public int MarginBottom
		{
			get { return m_nMarginBottom; }
			set
			{
				if (value != m_nMarginBottom)
				{
					m_nMarginBottom = value;
					NotifyPropertyChanged("MarginBottom");
				}
			}
		}
		/// <summary>
		/// プロパティ（MarginLeft）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public int MarginLeft
		{
			get { return m_nMarginLeft; }
			set
			{
				if (value != m_nMarginLeft)
				{
					m_nMarginLeft = value;
					NotifyPropertyChanged("MarginLeft");
				}
			}
		}
		/// <summary>
		/// プロパティ（MarginRight）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		public int MarginRight
		{
			get { return m_nMarginRight; }
			set
			{
				if (value != m_nMarginRight)
				{
					m_nMarginRight = value;
					NotifyPropertyChanged("MarginRight");
				}
			}
		}

		public override object Clone()
		{
			// Each copy goes through a setter, so notifications fire on the new instance, not on
			// this one; the margins are copied in a different order from their declaration, which
			// has no effect since they are independent.
			ImageCustomSettings newData = new ImageCustomSettings();
			newData.ImageAlignment = this.ImageAlignment;
			newData.IsFinenessRatio = this.IsFinenessRatio;
			newData.Height = this.Height;
			newData.Width = this.Width;
			newData.MarginTop = this.MarginTop;
			newData.MarginLeft = this.MarginLeft;
			newData.MarginRight = this.MarginRight;
			newData.MarginBottom = this.MarginBottom;

			return newData;

		}
	}
}
