/*
 * Holds one registered image as a 1-bit-per-pixel bitmap buffer, along with its number, name,
 * pixel size and display form. Each setter raises a property-change notification through the base
 * class, but only when the value actually changes. The group, short number, bitmap, size and size
 * text are computed on read from the stored fields and are excluded from XML serialization, so
 * only the stored fields round-trip. Clone gives an independent copy that includes a separate byte
 * buffer.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Media.Imaging;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.Common.Graphic.Data
{
    /// <summary>
    /// 画像が独自形式で保持しているデータ
    /// </summary>
    [Serializable]
    public class Graphic : MLDataBase
    {
        #region メンバ変数
        /// <summary>
        /// 画像番号(デフォルト1)
        /// </summary>
        private int m_nNumber = 1;

        /// <summary>
        /// 画像名(デフォルトstring.Empty)
        /// </summary>
        private string m_sName = string.Empty;

        /// <summary>
        /// 画像の幅（ビットマップサイズ）
        /// </summary>
        private int m_nPixelWidth;

        /// <summary>
        /// 画像の高さ（ビットマップサイズ）
        /// </summary>
        private int m_nPixelHeight;

        /// <summary>
        /// 画像のデータ
        /// </summary>
        private byte[] m_oGraphicData;

        /// <summary>
        /// 画像表示形態
        /// </summary>
        private EnumGraphicDisplayForm m_eGraphicDisplayForm;
        #endregion

        /// <summary>
        /// グループ番号<br />
        /// Graphic.Numberにある画像番号に対して、<br />
        /// 1000で割った値。
        /// </summary>
        [XmlIgnore]
        public int Group
        {
            // Integer division drops the last three digits, so Number 12345 gives group 12 and
            // Number 999 gives group 0.
            get { return m_nNumber / 1000; }
        }

        /// <summary>
        /// 画像番号の下3桁<br />
        /// Graphic.Numberにある画像番号に対して<br />
        /// 1000で割った余り
        /// </summary>
        [XmlIgnore]
        public int ShortNumber
        {
            // The remainder keeps the last three digits: Number 12345 gives 345 and 12000 gives 0.
            // For negative numbers C# keeps the sign, so -1500 gives group -1 and short number
            // -500.
            get { return m_nNumber % 1000; }
        }

        /// <summary>
        /// 画像番号
        /// </summary>
        public int Number
        {
            get { return m_nNumber; }
            set
            {
                // Listeners are notified only on a real change; assigning the current value does
                // nothing.
                if (value != m_nNumber)
                {
                    m_nNumber = value;
                    // Group and ShortNumber are derived from the number and have no setters, so
                    // their change notifications are raised here along with Number's own.
                    NotifyPropertyChanged("Group");
                    NotifyPropertyChanged("ShortNumber");
                    NotifyPropertyChanged("Number");
                }
            }
        }

        /// <summary>
        /// 画像名
        /// </summary>
        public string Name
        {
            get { return m_sName; }
            set
            {
                if (value != m_sName)
                {
                    m_sName = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// 画像サイズ幅（ビットマップサイズ）
        /// </summary>
        public int PixelWidth
        {
            get { return m_nPixelWidth; }
            set
            {
                if (value != m_nPixelWidth)
                {
                    m_nPixelWidth = value;
                    NotifyPropertyChanged("PixelWidth");
                }
            }
        }

        /// <summary>
        /// 画像サイズ高さ（ビットマップサイズ）
        /// </summary>
        public int PixelHeight
        {
            get { return m_nPixelHeight; }
            set
            {
                if (value != m_nPixelHeight)
                {
                    m_nPixelHeight = value;
                    NotifyPropertyChanged("PixelHeight");
                }
            }
        }

        /// <summary>
        /// 画像のデータ
        /// </summary>
        public byte[] GraphicData
        {
            get { return m_oGraphicData; }
            set
            {
                // Arrays compare by reference here. Assigning a new array with identical bytes
                // still notifies, while changing bytes inside the current array does not.
                if (value != m_oGraphicData)
                {
                    m_oGraphicData = value;
                    NotifyPropertyChanged("GraphicData");
                }
            }
        }

        /// <summary>
        /// データをビットマップデータにして取得します<br />
        /// データがない場合はnullを返します<br />
        /// データがあり、かつ例外が発生した場合はログを出力してnullを返します。
        /// </summary>
        [XmlIgnore]
        public BitmapSource BitmapSource
        {
            get
            {
                if (this.GraphicData == null)
                {
                    return null;
                }
                try
                {
                    // The buffer is decoded as 1 bit per pixel using the stored width and height,
                    // so those two values must describe the buffer. This getter stores nothing and
                    // calls the converter on every read.
                    return LibImage.GetBitmapSourceFrom1bppPixels(this.PixelWidth, this.PixelHeight, this.GraphicData);
                }
                catch (Exception ex)
                {
                    // A decode failure is logged and turned into null, so callers see the same
                    // result as for missing data and only need to handle null.
                    Manager.App.OutputExceptionLog(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// 画像サイズを取得します（ビットマップサイズ）
        /// </summary>
        [XmlIgnore]
        public IntSize Size
        {
            get { return new IntSize(this.PixelWidth, this.PixelHeight); }
        }

        /// <summary>
        /// 画像サイズの文字列（ビットマップサイズ）
        /// </summary>
        [XmlIgnore]
        public string SizeText
        {
            // Width and height are passed to the localized format string from the resource key as
            // arguments 0 and 1.
            get { return string.Format(Manager.GetString("SizeString.Content"), this.PixelWidth, this.PixelHeight); }
        }

        /// <summary>
        /// 画像表示形態
        /// </summary>
        public EnumGraphicDisplayForm GraphicDisplayForm
        {
            get { return m_eGraphicDisplayForm; }
            set
            {
                if (value != m_eGraphicDisplayForm)
                {
                    m_eGraphicDisplayForm = value;
                    NotifyPropertyChanged("GraphicDisplayForm");
                }
            }
        }

        /// <summary>
        /// クローンを作成して返します
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // Values are assigned through the public setters, so the new object raises a change
            // notification for each value that differs from its defaults.
            Graphic oClone = new Graphic();
            oClone.Number = this.Number;
            oClone.Name = this.Name;
            oClone.PixelWidth = this.PixelWidth;
            oClone.PixelHeight = this.PixelHeight;
            oClone.GraphicDisplayForm = this.GraphicDisplayForm;
            if (this.GraphicData != null)
            {
                // The byte array is copied so that edits to the clone's buffer do not reach the
                // original; a null buffer stays null.
                oClone.GraphicData = GraphicData.Clone() as byte[];
            }
            else
            {
                oClone.GraphicData = null;
            }
            return oClone;
        }
    }
}
