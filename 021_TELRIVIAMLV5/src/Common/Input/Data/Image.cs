/*
 * Holds an image object, which combines a file name or stored number, an entry method, a flag, the
 * raw bytes of a still image, optional animated GIF bytes and the image's pixel size. EntryMethod
 * controls whether the bytes are visible: in Path mode both byte-array getters return null.
 * ImageData, AnimatedImageData, Clone and the fields themselves still keep the bytes in that mode.
 * ImageData and AnimatedImageData convert the stored bytes on every read through LibImage, into a
 * WPF BitmapSource and a System.Drawing image respectively. ClearImage drops all image data while
 * leaving the file name and entry settings.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    using System = global::System;
    using Drawing = global::System.Drawing;

    /// <summary>
    /// 画像オブジェクトを表します。
    /// </summary>
    [System.Serializable]
    public partial class Image : TELRIVIA.MLV5.Common.Input.Data.InputObject
    {
        #region Attributes
        /// <summary>
        /// ファイル名または格納番号を取得または設定します。
        /// 画像枠のプロパティの方には登録できません。
        /// </summary>
        private string m_sFileName = string.Empty;

        /// <summary>
        /// 画像変形フラグを表す値を取得または設定します。
        /// </summary>
        private bool m_bIsFinenessRatio = true;

        /// <summary>
        /// 画像登録方法の値を取得または設定します。
        /// </summary>
        private EnumEntryMethod m_eEntryMethod;

        /// <summary>
        /// 画像がアニメーションGIFかどうかを表す値を取得または設定します。
        /// </summary>
        private bool m_bHasAnimatedGif;

        /// <summary>
        /// 画像ピクセルの幅を取得または設定します。
        /// </summary>
        private int m_nImagePixelWidth;

        /// <summary>
        /// 画像ピクセルの高さを取得または設定します。
        /// </summary>
        private int m_nImagePixelHeight;

        /// <summary>
        /// 画像データのバイト列を取得または設定します。
        /// </summary>
        private byte[] m_oImageByte;

        /// <summary>
        /// アニメーションGIFの画像データのバイト列を取得または設定します。
        /// </summary>
        private byte[] m_oAnimatedImageByte;
        #endregion

        #region Constructors

        /// <summary>
        /// Imageクラスの新しいインスタンスを初期化します。
        /// </summary>
        public Image()
        {
            // 画像オブジェクトとして初期化
            m_eInputObjectType = EnumInputObjectType.Image;
        }
        #endregion

        #region Properties
        /// <summary>
        /// ファイル名または格納番号を取得または設定します。
        /// 画像枠のプロパティの方には登録できません。
        /// </summary>
        public string FileName
        {
            get
            {
                return m_sFileName;
            }
            set
            {
                if (value != m_sFileName)
                {
                    m_sFileName = value;
                    // Each actual change raises BindFileName as well as FileName.
                    this.NotifyPropertyChanged("FileName");
                    this.NotifyPropertyChanged("BindFileName");
                }
            }
        }

        /// <summary>
        /// 画像登録方法の値を取得または設定します。
        /// </summary>
        public EnumEntryMethod EntryMethod
        {
            get
            {
                return m_eEntryMethod;
            }
            set
            {
                // Switching to Path hides both byte arrays from their getters at once, but no
                // ImageByte or AnimatedImageByte change is announced.
                if (value != m_eEntryMethod)
                {
                    m_eEntryMethod = value;
                    this.NotifyPropertyChanged("EntryMethod");
                }
            }
        }

        /// <summary>
        /// 画像変形フラグを表す値を取得または設定します。
        /// </summary>
        public bool IsFinenessRatio
        {
            get
            {
                return m_bIsFinenessRatio;
            }
            set
            {
                if (value != m_bIsFinenessRatio)
                {
                    m_bIsFinenessRatio = value;
                    this.NotifyPropertyChanged("IsFinenessRatio");
                }
            }
        }

        /// <summary>
        /// 画像がアニメーションGIFかどうかを表す値を取得または設定します。
        /// </summary>
        public bool HasAnimatedGif
        {
            get
            {
                return m_bHasAnimatedGif;
            }
            set
            {
                if (value != m_bHasAnimatedGif)
                {
                    m_bHasAnimatedGif = value;
                    this.NotifyPropertyChanged("HasAnimatedGif");
                }
            }
        }

        /// <summary>
        /// 画像ピクセルの幅を取得または設定します。
        /// </summary>
        public int ImagePixelWidth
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
                    this.NotifyPropertyChanged("ImagePixelWidth");
                }
            }
        }

        /// <summary>
        /// 画像ピクセルの高さを取得または設定します。
        /// </summary>
        public int ImagePixelHeight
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
                    this.NotifyPropertyChanged("ImagePixelHeight");
                }
            }
        }

        /// <summary>
        /// 画像データをバイト列で取得または設定します。
        /// </summary>
        public byte[] ImageByte
        {
            get
            {
                // In Path mode the bytes are hidden from callers, including serialization. The
                // field itself is kept, and ImageData and Clone still read it.
                if (m_eEntryMethod == EnumEntryMethod.Path)
                {
                    // ファイルパスの場合はバイト列を返さない
                    return null;
                }

                return m_oImageByte;
            }
            set
            {
                // Arrays are compared by reference, so filling the current array in place and
                // assigning it again raises no notification.
                if (value != m_oImageByte)
                {
                    m_oImageByte = value;
                    this.NotifyPropertyChanged("ImageByte");
                }
            }
        }

        /// <summary>
        /// 画像データを画像ソースで取得します。
        /// </summary>
        [XmlIgnore()]
        public System.Windows.Media.Imaging.BitmapSource ImageData
        {
            get
            {
                // 画像がない場合は指定なし
                if (m_oImageByte == null)
                {
                    return null;
                }

                // Each read builds a new BitmapSource from the stored pixel width, height and
                // bytes. Any exception from the conversion is caught and reported as no image.
                try
                {
                    return LibImage.GetBitmapSource(m_nImagePixelWidth, m_nImagePixelHeight, m_oImageByte);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// アニメーションGIFの画像データをバイト列で取得または設定します。
        /// </summary>
        public byte[] AnimatedImageByte
        {
            get
            {
                if(m_eEntryMethod == EnumEntryMethod.Path)
                {
                    // ファイルパスの場合はバイト列を返さない
                    return null;
                }
                return m_oAnimatedImageByte;
            }
            set
            {
                // There is no equality guard here, so every assignment, even of the same array or
                // null, raises AnimatedImageByte.
                m_oAnimatedImageByte = value;
                this.NotifyPropertyChanged("AnimatedImageByte");
            }
        }
        /// <summary>
        /// アニメーションGIFの画像データを画像ソースで取得します。
        /// </summary>
        [XmlIgnore()]
        public Drawing.Image AnimatedImageData 
        {
            get
            {
                // 画像がない場合は指定なし
                if (m_oAnimatedImageByte == null)
                {
                    return null;
                }

                // There is no try block here, so an exception from LibImage.BytesToImage reaches
                // the caller, unlike in ImageData.
                return LibImage.BytesToImage(m_oAnimatedImageByte);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 画像オブジェクトのコピーを新しく作成します。
        /// </summary>
        /// <returns>新しく作成された画像オブジェクトのコピー</returns>
        public override object Clone()
        {
            // Both byte arrays below are read from their fields, so the copy keeps the image
            // bytes even in Path mode.
            Image retValue = (Image)base.Clone();

            // The values go through the setters. EntryMethod is copied before the arrays, but the
            // ImageByte and AnimatedImageByte setters store their value whatever the mode is.
            retValue.FileName = this.FileName;
            retValue.HasAnimatedGif = this.HasAnimatedGif;
            retValue.ImagePixelWidth = this.ImagePixelWidth;
            retValue.ImagePixelHeight = this.ImagePixelHeight;
            retValue.EntryMethod = this.EntryMethod;
            retValue.IsFinenessRatio = this.IsFinenessRatio;
            // The arrays are cloned, so the copy and the source never share a byte buffer; for a
            // byte array, Clone produces an independent full copy.
            if (m_oImageByte != null)
            {
                retValue.ImageByte = m_oImageByte.Clone() as byte[];
            }
            else
            {
                retValue.ImageByte = null;
            }
            if (m_oAnimatedImageByte != null)
            {
                retValue.AnimatedImageByte = m_oAnimatedImageByte.Clone() as byte[];
            }
            else
            {
                retValue.AnimatedImageByte = null;
            }
            return retValue;
        }

        /// <summary>
        /// 画像情報を初期化します。
        /// </summary>
        public void ClearImage()
        {
            // The fields are reset directly, so no PropertyChanged is raised. FileName,
            // EntryMethod and IsFinenessRatio are left as they are.
            m_bHasAnimatedGif = false;
            m_nImagePixelWidth = 0;
            m_nImagePixelHeight = 0;
            m_oImageByte = null;
            m_oAnimatedImageByte = null;
        }
        #endregion
    }
}
