/*
 * Holds the back-print detail settings: a depth option with its text and range, and an optional
 * background image kept as raw pixel bytes plus pixel width and height. Each setter stores a value
 * and raises a change notification only when the value differs. An image comes in through SetImage
 * (from a file path) or the ImageCaptureBitmap setter (from a bitmap); both turn the bitmap into
 * bytes with LibImage, and the ImageCaptureBitmap getter rebuilds a bitmap from those bytes. The
 * three image fields are kept in step: every failure path resets all three together. Clone gives a
 * copy with its own pixel array.
 */
using System;
using System.Windows.Media.Imaging;

using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class BackPrintDetailSettings : MLDataBase
    {
        #region メンバ変数
        // 奥行
        private Boolean m_bHasDepth;             // 奥行きありか
        /// <summary>
        /// Free text that starts empty rather than null, so comparisons and bindings always see a
        /// string.
        /// </summary>
        private String m_sDepth = String.Empty;             // 奥行き
        /// <summary>
        /// A new instance starts with "A" as its range; Clone carries the current value over.
        /// </summary>
        private String m_sDepthRange = "A";        // 奥行き範囲

        // 背景画像
        private Boolean m_bHasBackgroundImage;           // 背景画像ありか
        /// <summary>
        /// Only stored and cloned; no code here branches on it, so the image fields are filled the
        /// same way whatever its value.
        /// </summary>
        private EnumImageEntryMethod m_eImageEntryMethod;// 背景画像の取り込み方法
        private String m_sImageFileName = String.Empty;     // 背景画像ファイル名
        /// <summary>
        /// Null means no image. It changes together with the two pixel sizes below: every failure
        /// path and ClearImage set the three to null, 0 and 0.
        /// </summary>
        private Byte[] m_oImageData;                     // 画像データ
        private Int32 m_nImagePixelWidth;      // 画像データの幅
        private Int32 m_nImagePixelHeight;     // 画像データの高さ
        #endregion

        #region コンストラクタ
        public BackPrintDetailSettings()
        {
        }
        #endregion

        #region プロパティ
        public Boolean HasDepth
        {
            get
            {
                return m_bHasDepth;
            }
            // Assigning the value already held does nothing, so listeners hear only real changes;
            // every setter in this class follows this rule.
            set
            {
                if (value != m_bHasDepth)
                {
                    m_bHasDepth = value;
                    NotifyPropertyChanged("HasDepth");
                }
            }
        }

        /// <summary>
        /// 奥行
        /// </summary>
        public String Depth
        {
            get
            {
                return m_sDepth;
            }
            set
            {
                if (value != m_sDepth)
                {
                    m_sDepth = value;
                    NotifyPropertyChanged("Depth");
                }
            }
        }

        /// <summary>
        /// 奥行き範囲
        /// </summary>
        public String DepthRange
        {
            get
            {
                return m_sDepthRange;
            }
            set
            {
                if (value != m_sDepthRange)
                {
                    m_sDepthRange = value;
                    NotifyPropertyChanged("DepthRange");
                }
            }
        }

        /// <summary>
        /// 背景画像
        /// </summary>
        public Boolean HasBackgroundImage
        {
            get
            {
                return m_bHasBackgroundImage;
            }
            set
            {
                if (value != m_bHasBackgroundImage)
                {
                    m_bHasBackgroundImage = value;
                    NotifyPropertyChanged("HasBackgroundImage");
                }
            }
        }

        /// <summary>
        /// 背景画像の取り込み方法
        /// </summary>
        public EnumImageEntryMethod ImageEntryMethod
        {
            get
            {
                return m_eImageEntryMethod;
            }
            set
            {
                if (value != m_eImageEntryMethod)
                {
                    m_eImageEntryMethod = value;
                    NotifyPropertyChanged("ImageEntryMethod");
                }
            }
        }

        /// <summary>
        /// 背景画像ファイル名
        /// </summary>
        public String ImageFileName
        {
            get
            {
                return m_sImageFileName;
            }
            set
            {
                if (value != m_sImageFileName)
                {
                    m_sImageFileName = value;
                    NotifyPropertyChanged("ImageFileName");
                }
            }
        }

        /// <summary>
        /// 画像データ
        /// </summary>
        public byte[] ImageData
        {
            get
            {
                return m_oImageData;
            }
            set
            {
                // Compares array references, not contents: a new array with the same bytes still
                // raises ImageData, while editing bytes of the current array in place raises
                // nothing.
                if (value != m_oImageData)
                {
                    m_oImageData = value;
                    NotifyPropertyChanged("ImageData");
                }
            }
        }

        /// <summary>
        /// 画像のピクセル幅
        /// </summary>
        public Int32 ImagePixelWidth
        {
            get
            {
                return m_nImagePixelWidth;
            }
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
        /// 画像のピクセル高さ
        /// </summary>
        public Int32 ImagePixelHeight
        {
            get
            {
                return m_nImagePixelHeight;
            }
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
        /// Not written to XML; only ImageData and the two pixel sizes are serialized, and this
        /// bitmap is rebuilt from them on each read.
        /// </summary>
        [XmlIgnore]
        public BitmapSource ImageCaptureBitmap
        {
            get
            {
                // No stored bytes gives null without calling LibImage.
                if (ImageData == null)
                    return null;
                // Any conversion error also gives null, so a caller can tell bad pixel data from
                // no image only by checking ImageData.
                try
                {
                    BitmapSource bitmapSource
                        = LibImage.GetBitmapSource(ImagePixelWidth, ImagePixelHeight, ImageData);

                    return bitmapSource;
                }
                catch (Exception)
                {
                    return null;
                }
            }

            // Each of the three assignments raises its own notification when its value changes; no
            // notification is raised under the name ImageCaptureBitmap.
            set
            {
                // A null value makes value.PixelWidth throw even if the LibImage call does not, so
                // assigning null always ends in the catch and clears the image; the catch also
                // undoes an ImageData already written when a later step throws.
                try
                {
                    ImageData = LibImage.GetBitmapBgra32Pixels(value);
                    ImagePixelWidth = value.PixelWidth;
                    ImagePixelHeight = value.PixelHeight;
                }
                catch
                {
                    ImageData = null;
                    ImagePixelWidth = 0;
                    ImagePixelHeight = 0;
                }
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// Writes the fields directly, so building the copy raises no notifications.
        /// </summary>
        public override Object Clone()
        {
            BackPrintDetailSettings clone = new BackPrintDetailSettings();
            clone.m_bHasDepth = this.HasDepth;
            clone.m_sDepth = this.Depth;
            clone.m_sDepthRange = this.DepthRange;

            clone.m_bHasBackgroundImage = this.HasBackgroundImage;
            clone.m_eImageEntryMethod = this.ImageEntryMethod;
            clone.m_sImageFileName = this.ImageFileName;

            clone.m_oImageData = this.ImageData;
            clone.m_nImagePixelWidth = this.ImagePixelWidth;
            clone.m_nImagePixelHeight = this.ImagePixelHeight;

            // Array.Clone makes a separate byte array, so later byte edits on one object do not
            // show in the other; a null array stays null.
            if (this.ImageData != null)
                clone.m_oImageData = this.ImageData.Clone() as byte[];
            else
                clone.m_oImageData = null;

            return clone;
        }

        /// <summary>
        /// Writes the backing fields directly, so unlike the setters it raises no change
        /// notification; HasBackgroundImage, ImageFileName and ImageEntryMethod are left as they
        /// are.
        /// </summary>
        public void ClearImage()
        {
            m_nImagePixelWidth = 0;
            m_nImagePixelHeight = 0;
            m_oImageData = null;
        }

        /// <summary>
        /// Returns true when the file loaded and its pixels were extracted; on false, sError holds
        /// the exception message and the image fields are cleared. Example: an unreadable path
        /// makes GetBitmapSource throw, so the result is false, ImageData is null and both sizes
        /// are 0. ImageFileName is not set here.
        /// </summary>
        public Boolean SetImage(String sFullPath, out String sError)
        {
            sError = String.Empty;
            Boolean bResult = false;

            BitmapSource bitmapSource = null;
            try
            {
                bitmapSource = LibImage.GetBitmapSource(sFullPath);
                bResult = true;
            }
            catch (Exception ex)
            {
                bitmapSource = null;
                bResult = false;
                sError = ex.Message;
            }

            if (bitmapSource == null)
            {
                ImageData = null;
                ImagePixelWidth = 0;
                ImagePixelHeight = 0;
            }
            else
            {
                // Extraction can fail after a successful load; the catch then turns the result
                // into false and clears the image, so the caller never sees true with an empty
                // image from this step.
                try
                {
                    ImageData = LibImage.GetBitmapBgra32Pixels(bitmapSource);
                    ImagePixelWidth = bitmapSource.PixelWidth;
                    ImagePixelHeight = bitmapSource.PixelHeight;
                }
                catch (Exception ex)
                {
                    ImageData = null;
                    ImagePixelWidth = 0;
                    ImagePixelHeight = 0;
                    bResult = false;
                    sError = ex.Message;
                }
            }

            return bResult;
        }
        #endregion
    }
}
