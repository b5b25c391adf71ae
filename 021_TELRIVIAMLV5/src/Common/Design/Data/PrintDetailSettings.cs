/*
 * Holds print detail settings for a label: speed and depth strings, offsets and label gaps in
 * dots, decimal margins, feed, cut, area-fill and perforation positions, a background image, and
 * boolean flags. One constructor gives an empty instance, one converts millimetre defaults to dots
 * for a resolution, and one copies a printer template. Each setter stores a changed value and
 * raises NotifyPropertyChanged with a PropertyName entry. ExchangeDpm rescales dot values when the
 * resolution changes. SetImage and ImageCaptureBitmap convert between bitmaps and the stored
 * Bgra32 bytes plus pixel size. Clone returns a new object with its own copy of the image bytes.
 */
using System;
using System.Xml.Serialization;

using System.Windows.Media.Imaging;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// ==================================================
    /// 印字詳細設定情報クラス
    /// ==================================================
    /// </summary>
    [Serializable]
    public partial class PrintDetailSettings : MLDataBase
    {
        #region メンバ変数
        // 印字スピード情報(プロパティを使用してください)
        private bool m_bHasSpeed;
        /// <summary>
        /// The speed and depth texts start empty. HasSpeed and HasDepth are separate flags, so a
        /// text can be present while its flag is false.
        /// </summary>
        private string m_sSpeed = string.Empty;

        // 印字濃度情報(プロパティを使用してください)
        private bool m_bHasDepth;
        private string m_sDepth = string.Empty;
        private string m_sDepthRange = "A";
        // 印字オフセット情報(プロパティを使用してください)
        private int m_nOffsetV;
        /// <summary>
        /// Offsets are the only dot values that ExchangeDpm can be told to skip.
        /// </summary>
        private int m_nOffsetH;

        // ラベルギャップ情報(プロパティを使用してください)
        private int m_nLabelGapV = 0;                      // ラベルギャップ(縦方向)
        private int m_nLabelGapL = 0;                      // ラベルギャップ(左)
        private int m_nLabelGapR = 0;                      // ラベルギャップ(右)
        /// <summary>
        /// The margins are decimal, unlike the int dot values around them. ExchangeDpm leaves them
        /// unchanged.
        /// </summary>
        private decimal m_nMarginTop = 0;
        private decimal m_nMarginLeft = 0;
        private decimal m_nMarginBottom = 0;
        private decimal m_nMarginRight = 0;
        // 送り量情報(プロパティを使用してください)
        private int m_nPaperFeedV = -1;                    // 送り量情報 -1:設定されていない

        // 用紙切取位置情報(プロパティを使用してください)
        private int m_nCutPos = 0;                              // 用紙切取位置

        // 領域塗り潰し表示情報(プロパティを使用してください)
        private bool m_bHasAreaFillDisplay = false;   // 印字する・しない
        /// <summary>
        /// The template constructor sets each flag/position pair together: a position of 0 goes
        /// with a false flag, and a positive position with true.
        /// </summary>
        private int m_nAreaFillTopRange = 0;               // 塗つぶし上範囲幅

        // 点線表示位置情報(プロパティを使用してください)
        private bool m_bHasPerforatedLineDisplay = false;    // 印字する・しない
        private int m_nPerforatedLinePos = 0;                       // 点線表示位置

        // 背景画像情報(プロパティを使用してください)
        private bool m_bHasBackgroundImage = false;
        /// <summary>
        /// Capture is the default entry method. ImageData returns its bytes only while the method
        /// stays Capture.
        /// </summary>
        private EnumImageEntryMethod m_eImageEntryMethod = EnumImageEntryMethod.Capture;
        /// <summary>
        /// Raw Bgra32 pixels. Together with m_nImagePixelWidth and m_nImagePixelHeight, they are
        /// what is needed to rebuild a bitmap; at four bytes per pixel, 100 x 50 pixels take 20000
        /// bytes.
        /// </summary>
        private byte[] m_oImageData = null;
        private string m_sImageFileName = string.Empty;
        private int m_nImagePixelWidth = 0;
        private int m_nImagePixelHeight = 0;

        // EnumSheetDirection形式の値を直接使用する場合は、EnumSheetDirectionを参照すること
        private EnumSheetDirection m_eSheetDirection = EnumSheetDirection.Forward;

        // 右流し情報(プロパティを使用してください)
        private bool m_bIsRightFlow;
        // 横方向ずれ補正(プロパティを使用してください)
        private bool m_bIsClearingHorizontalAlignment = false;
        // 用紙サイズ調整を行わない(プロパティを使用してください)
        private bool m_bIsDisabledClearingSheetSize = false;
        // 印字可能範囲を拡げる(プロパティを使用してください)
        private bool m_bIsPrintAreaExpansion = false;
        // ミラー回転(プロパティを使用してください)
        private bool m_bIsMillarRotation = false;

        // プリンタ漢字コード
        private EnumPrinterKanjiCode m_ePrinterKanjiCode = EnumPrinterKanjiCode.S_JIS;

        // センサーのタイプ情報コマンドを送信する(プロパティを使用してください)
        private bool m_bIsSendSensorTypeCommand = true;

        // MLV4.X,5.X間でシリアライズを入れ替えるTrue/False
        private bool m_bIsIgnoreSerializationMLV6Ver1 = false;
        /// <summary>
        /// Both flags are XmlIgnore and are not copied by Clone, so they start false on every new
        /// or cloned instance.
        /// </summary>
        private bool m_bIsIgnoreSerializationMLV6Ver8 = false;
        #endregion

        #region publicメソッド
        /// <summary>
        /// ==================================================
        /// コンストラクタ
        /// ==================================================
        /// </summary>
        public PrintDetailSettings()
        {
        }

        /// <summary>
        /// ==================================================
        /// 初期オブジェクト化を行うコンストラクタ
        /// ==================================================
        /// <param name="nDpm">解像度</param>
        /// </summary>
        public PrintDetailSettings(double nDpm)
        {
            // Library.MmToDot turns the millimetre defaults (3, 1.5, 1.5 and 1.5) into dots at
            // nDpm; the decimals are cast to double for the call. Fields not listed here keep
            // their initializers, for example CutPos 0 and the margins 0.
            m_nLabelGapV = Library.MmToDot(nDpm, (double)Const.LabelGapV.Default);
            m_nLabelGapL = Library.MmToDot(nDpm, (double)Const.LabelGapL.Default);
            m_nLabelGapR = Library.MmToDot(nDpm, (double)Const.LabelGapR.Default);
            m_nPaperFeedV = Library.MmToDot(nDpm, (double)Const.PaperFeedV.Default);
        }

        /// <summary>
        /// ==================================================
        /// 設計テンプレート情報からPrintDetailSettingsの初期オブジェクト化を行うコンストラクタ
        /// ==================================================
        /// <param name="oTemplate"></param>
        /// </summary>
        public PrintDetailSettings(TELRIVIA.MLV5.Common.Printer.Templates oTemplate)
        {
            // A null template leaves the same state as the parameterless constructor: gaps 0,
            // CutPos 0 and PaperFeedV -1.
            if (oTemplate == null)
            {
                return;
            }
            // Template values are copied without unit conversion. PaperFeedV is not read from the
            // template and stays -1. Fields are written directly, so no events fire.
            m_nLabelGapV = oTemplate.GapHeight;
            m_nLabelGapL = oTemplate.GapLeft;
            m_nLabelGapR = oTemplate.GapRight;
            m_nCutPos = oTemplate.CutPos;
            // A Hatching of 0 or less turns area fill off and zeroes its range. For example,
            // Hatching 24 gives HasAreaFillDisplay true and AreaFillTopRange 24.
            if (oTemplate.Hatching <= 0)
            {
                this.m_bHasAreaFillDisplay = false;
                this.m_nAreaFillTopRange = 0;
            }
            else
            {
                this.m_bHasAreaFillDisplay = true;
                this.m_nAreaFillTopRange = oTemplate.Hatching;
            }
            // Same rule for Perforating: -5 or 0 gives a false flag and position 0, while 40 gives
            // true and position 40.
            if (oTemplate.Perforating <= 0)
            {
                this.m_bHasPerforatedLineDisplay = false;
                this.m_nPerforatedLinePos = 0;
            }
            else
            {
                this.m_bHasPerforatedLineDisplay = true;
                this.m_nPerforatedLinePos = oTemplate.Perforating;
            }
        }
        #endregion

        #region 定数
        /// <summary>
        /// ==================================================
        /// 最大値、最小値、デフォルト値をまとめたクラス
        /// 使用の際は、Const.プロパティ名.Default という形で使用してください。
        /// ==================================================
        /// </summary>
        public class Const
        {
            /// <summary>
            /// ラベルギャップ(縦方向)の初期値は3mm
            /// </summary>
            public struct LabelGapV
            {
                /// <summary>
                /// These are decimal millimetres. The resolution constructor converts them to dots,
                /// so they are never stored in the fields as they are.
                /// </summary>
                public const decimal Default = 3m;
            }

            /// <summary>
            /// ラベルギャップ(左)の初期値は1.5mm
            /// </summary>
            public struct LabelGapL
            {
                public const decimal Default = 1.5m;
            }

            /// <summary>
            /// ラベルギャップ(右)の初期値は1.5mm
            /// </summary>
            public struct LabelGapR
            {
                public const decimal Default = 1.5m;
            }

            /// <summary>
            /// 送り量の初期値は1.5mm
            /// </summary>
            public struct PaperFeedV
            {
                public const decimal Default = 1.5m;
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 印字スピードを設定するかどうかのプロパティ
        /// </summary>
        public bool HasSpeed
        {
            get
            {
                return this.m_bHasSpeed;
            }
            set
            {
                if (value != this.m_bHasSpeed)
                {
                    this.m_bHasSpeed = value;
                    NotifyPropertyChanged(PropertyName.HasSpeed);
                }
            }
        }

        /// <summary>
        /// 印字スピード情報プロパティ(文字列)
        /// </summary>
        public string Speed
        {
            get
            {
                return this.m_sSpeed;
            }
            // Strings compare by value, so assigning equal text raises nothing. Null is not
            // filtered here and is stored when the current text is non-null.
            set
            {
                if (value != this.m_sSpeed)
                {
                    this.m_sSpeed = value;
                    NotifyPropertyChanged(PropertyName.Speed);
                }
            }
        }

        /// <summary>
        /// 印字濃度を設定するかどうかのプロパティ
        /// </summary>
        public bool HasDepth
        {
            get
            {
                return this.m_bHasDepth;
            }
            set
            {
                if (value != this.m_bHasDepth)
                {
                    this.m_bHasDepth = value;
                    NotifyPropertyChanged(PropertyName.HasDepth);
                }
            }
        }

        /// <summary>
        /// 印字濃度情報プロパティ(文字列)
        /// </summary>
        public string Depth
        {
            get
            {
                return this.m_sDepth;
            }
            set
            {
                if (value != this.m_sDepth)
                {
                    this.m_sDepth = value;
                    NotifyPropertyChanged(PropertyName.Depth);
                }
            }
        }

        /// <summary>
        /// Unlike Speed and Depth, a null assignment is ignored rather than stored, so DepthRange
        /// stays non-null from its initial "A".
        /// </summary>
        public string DepthRange
        {
            get
            {
                return this.m_sDepthRange;
            }
            set
            {
                if ((value == null) || (value == this.m_sDepthRange))
                {
                    return;
                }
                this.m_sDepthRange = value;
                NotifyPropertyChanged(PropertyName.DepthRange);
            }
        }

        /// <summary>
        /// 印字オフセット情報プロパティ 縦方向(ドット)
        /// </summary>
        public int OffsetV
        {
            get
            {
                return this.m_nOffsetV;
            }
            set
            {
                if (value != this.m_nOffsetV)
                {
                    this.m_nOffsetV = value;
                    NotifyPropertyChanged(PropertyName.OffsetV);
                }
            }
        }

        /// <summary>
        /// 印字オフセット情報プロパティ 横方向(ドット)
        /// </summary>
        public int OffsetH
        {
            get
            {
                return this.m_nOffsetH;
            }
            set
            {
                if (value != this.m_nOffsetH)
                {
                    this.m_nOffsetH = value;
                    NotifyPropertyChanged(PropertyName.OffsetH);
                }
            }
        }

        /// <summary>
        /// ラベルギャップ情報プロパティ(縦方向)
        /// </summary>
        public int LabelGapV
        {
            get
            {
                return this.m_nLabelGapV;
            }
            set
            {
                if (value != this.m_nLabelGapV)
                {
                    this.m_nLabelGapV = value;
                    NotifyPropertyChanged(PropertyName.LabelGapV);
                }
            }
        }

        /// <summary>
        /// ラベルギャップ情報プロパティ(左)
        /// </summary>
        public int LabelGapL
        {
            get
            {
                return this.m_nLabelGapL;
            }
            set
            {
                if (value != this.m_nLabelGapL)
                {
                    this.m_nLabelGapL = value;
                    NotifyPropertyChanged(PropertyName.LabelGapL);
                }
            }
        }

        /// <summary>
        /// ラベルギャップ情報プロパティ(右)
        /// </summary>
        public int LabelGapR
        {
            get
            {
                return this.m_nLabelGapR;
            }
            set
            {
                if (value != this.m_nLabelGapR)
                {
                    this.m_nLabelGapR = value;
                    NotifyPropertyChanged(PropertyName.LabelGapR);
                }
            }
        }

        public decimal MarginTop
        {
            get
            {
                return this.m_nMarginTop;
            }
            set
            {
                if (value != this.m_nMarginTop)
                {
                    this.m_nMarginTop = value;
                    NotifyPropertyChanged(PropertyName.MarginTop);
                }
            }
        }
        public decimal MarginLeft
        {
            get
            {
                return this.m_nMarginLeft;
            }
            set
            {
                if (value != this.m_nMarginLeft)
                {
                    this.m_nMarginLeft = value;
                    NotifyPropertyChanged(PropertyName.MarginLeft);
                }
            }
        }
        public decimal MarginBottom
        {
            get
            {
                return this.m_nMarginBottom;
            }
            set
            {
                if (value != this.m_nMarginBottom)
                {
                    this.m_nMarginBottom = value;
                    NotifyPropertyChanged(PropertyName.MarginBottom);
                }
            }
        }
        public decimal MarginRight
        {
            get
            {
                return this.m_nMarginRight;
            }
            set
            {
                if (value != this.m_nMarginRight)
                {
                    this.m_nMarginRight = value;
                    NotifyPropertyChanged(PropertyName.MarginRight);
                }
            }
        }

        /// <summary>
        /// 送り量情報プロパティ(縦方向)
        /// </summary>
        public int PaperFeedV
        {
            get
            {
                return this.m_nPaperFeedV;
            }
            set
            {
                if (value != this.m_nPaperFeedV)
                {
                    this.m_nPaperFeedV = value;
                    NotifyPropertyChanged(PropertyName.PaperFeedV);
                }
            }
        }

        /// <summary>
        /// 用紙切取位置情報プロパティ(縦方向)
        /// </summary>
        public int CutPos
        {
            get
            {
                return this.m_nCutPos;
            }
            set
            {
                if (value != this.m_nCutPos)
                {
                    this.m_nCutPos = value;
                    NotifyPropertyChanged(PropertyName.CutPos);
                }
            }
        }

        /// <summary>
        /// 領域塗り潰し表示を設定するかどうかのプロパティ
        /// </summary>
        public bool HasAreaFillDisplay
        {
            get
            {
                return this.m_bHasAreaFillDisplay;
            }

            set
            {
                if (value != this.m_bHasAreaFillDisplay)
                {
                    this.m_bHasAreaFillDisplay = value;
                    NotifyPropertyChanged(PropertyName.HasAreaFillDisplay);
                }
            }
        }

        /// <summary>
        /// 領域塗り潰し上範囲幅情報プロパティ(縦方向)
        /// </summary>
        public int AreaFillTopRange
        {
            get
            {
                return this.m_nAreaFillTopRange;
            }
            set
            {
                if (value != this.m_nAreaFillTopRange)
                {
                    this.m_nAreaFillTopRange = value;
                    NotifyPropertyChanged(PropertyName.AreaFillTopRange);
                }
            }
        }

        /// <summary>
        /// 点線表示位置(PerforatedLine[ミシン目])を設定するかどうかのプロパティ
        /// </summary>
        public bool HasPerforatedLineDisplay
        {
            get
            {
                return this.m_bHasPerforatedLineDisplay;
            }

            set
            {
                if (value != this.m_bHasPerforatedLineDisplay)
                {
                    this.m_bHasPerforatedLineDisplay = value;
                    NotifyPropertyChanged(PropertyName.HasPerforatedLineDisplay);
                }
            }
        }

        /// <summary>
        /// 点線表示位置情報プロパティ(縦方向)
        /// </summary>
        public int PerforatedLinePos
        {
            get
            {
                return this.m_nPerforatedLinePos;
            }
            set
            {
                if (value != this.m_nPerforatedLinePos)
                {
                    this.m_nPerforatedLinePos = value;
                    NotifyPropertyChanged(PropertyName.PerforatedLinePos);
                }
            }
        }

        /// <summary>
        /// 背景画像を設定するかどうかのプロパティ
        /// </summary>
        public bool HasBackgroundImage
        {
            get
            {
                return this.m_bHasBackgroundImage;
            }

            set
            {
                if (value != this.m_bHasBackgroundImage)
                {
                    this.m_bHasBackgroundImage = value;
                    NotifyPropertyChanged(PropertyName.HasBackgroundImage);
                }
            }
        }

        /// <summary>
        /// 背景画像の読込方法を表します。
        /// </summary>
        public EnumImageEntryMethod ImageEntryMethod
        {
            get
            {
                return this.m_eImageEntryMethod;
            }
            set
            {
                if (value != this.m_eImageEntryMethod)
                {
                    this.m_eImageEntryMethod = value;
                    NotifyPropertyChanged(PropertyName.ImageEntryMethod);
                }
            }
        }

        /// <summary>
        /// 画像ファイル名
        /// </summary>
        public string ImageFileName
        {
            get
            {
                return this.m_sImageFileName;
            }
            set
            {
                if (value != this.m_sImageFileName)
                {
                    this.m_sImageFileName = value;
                    NotifyPropertyChanged(PropertyName.ImageFileName);
                }
            }
        }

        /// <summary>
        /// 背景画像情報プロパティ
        /// 
        /// 画像データはBgra32のビットマップ形式で設定してください。
        /// Bgra32：
        ///    ピクセル形式がBgra32のビットマップの1ドットは、
        ///    B, G, R, A各8bitの32bit、つまり4Byteで構成されます。
        /// </summary>
        public byte[] ImageData
        {
            // The getter returns null whenever ImageEntryMethod is not Capture, while the setter
            // always writes the field. Stored bytes therefore reappear if the method is switched
            // back to Capture.
            get { return (this.ImageEntryMethod == EnumImageEntryMethod.Capture) ? this.m_oImageData : null; }
            set
            {
                // The comparison is by reference, so assigning a new array with the same contents
                // still raises ImageData.
                if (value != this.m_oImageData)
                {
                    this.m_oImageData = value;
                    NotifyPropertyChanged(PropertyName.ImageData);
                }
            }
        }

        /// <summary>
        /// Must describe the layout of the stored bytes for ImageCaptureBitmap to rebuild the
        /// bitmap. SetImage and the ImageCaptureBitmap setter write the width, the height and the
        /// bytes together.
        /// </summary>
        public int ImagePixelWidth
        {
            get
            {
                return this.m_nImagePixelWidth;
            }
            set
            {
                if (value != this.m_nImagePixelWidth)
                {
                    this.m_nImagePixelWidth = value;
                    NotifyPropertyChanged(PropertyName.ImagePixelWidth);
                }
            }
        }

        public int ImagePixelHeight
        {
            get
            {
                return this.m_nImagePixelHeight;
            }
            set
            {
                if (value != this.m_nImagePixelHeight)
                {
                    this.m_nImagePixelHeight = value;
                    NotifyPropertyChanged(PropertyName.ImagePixelHeight);
                }
            }
        }

        /// <summary>
        /// 背景として登録されているBitmapSource
        /// </summary>
        [XmlIgnore()]
        public System.Windows.Media.Imaging.BitmapSource ImageCaptureBitmap
        {
            // The bitmap is rebuilt on each read from ImageData and the pixel size. It is null
            // outside Capture mode or when no bytes are stored, and any exception from LibImage
            // yields null instead of propagating.
            get
            {
                if (this.ImageData == null)
                {
                    return null;
                }

                try
                {
                    // The width and height passed here must match the byte array; LibImage builds
                    // the bitmap from all three.
                    return LibImage.GetBitmapSource(this.ImagePixelWidth, this.ImagePixelHeight, this.ImageData);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            // ImageData is written before the size. If anything throws, including reading
            // PixelWidth from a null value, the catch clears the bytes and sets the size to 0 x 0.
            set
            {
                try
                {
                    this.ImageData = LibImage.GetBitmapBgra32Pixels(value);
                    this.ImagePixelWidth = value.PixelWidth;
                    this.ImagePixelHeight = value.PixelHeight;
                }
                catch (Exception)
                {
                    this.ImageData = null;
                    this.ImagePixelWidth = 0;
                    this.ImagePixelHeight = 0;
                }
            }
        }

        /// <summary>
        /// 用紙方向
        /// </summary>
        public EnumSheetDirection SheetDirection
        {
            get
            {
                return this.m_eSheetDirection;
            }
            set
            {
                if (value != this.m_eSheetDirection)
                {
                    this.m_eSheetDirection = value;
                    NotifyPropertyChanged(PropertyName.SheetDirection);
                }
            }
        }

        /// <summary>
        /// 右流しを行うかどうか
        /// true:行う / false:行わない
        /// </summary>
        public bool IsRightFlow
        {
            get
            {
                return this.m_bIsRightFlow;
            }
            set
            {
                if (value != this.m_bIsRightFlow)
                {
                    this.m_bIsRightFlow = value;
                    NotifyPropertyChanged(PropertyName.IsRightFlow);
                }
            }
        }

        /// <summary>
        /// 横方向ずれ補正を行うかどうか
        /// true:行う / false:行わない
        /// </summary>
        public bool IsClearingHorizontalAlignment
        {
            get
            {
                return this.m_bIsClearingHorizontalAlignment;
            }
            set
            {
                if (value != this.m_bIsClearingHorizontalAlignment)
                {
                    this.m_bIsClearingHorizontalAlignment = value;
                    NotifyPropertyChanged(PropertyName.IsClearingHorizontalAlignment);
                }
            }
        }

        /// <summary>
        /// 用紙サイズ調整を行わないかどうか
        /// true:行わない / false:行う
        /// </summary>
        public bool IsDisabledClearingSheetSize
        {
            get
            {
                return this.m_bIsDisabledClearingSheetSize;
            }
            set
            {
                if (value != m_bIsDisabledClearingSheetSize)
                {
                    this.m_bIsDisabledClearingSheetSize = value;
                    NotifyPropertyChanged(PropertyName.IsDisabledClearingSheetSize);
                }
            }
        }

        /// <summary>
        /// 印字可能範囲を拡げるかどうか
        /// true:拡げる / false:拡げない
        /// </summary>
        public bool IsPrintAreaExpansion
        {
            get
            {
                return this.m_bIsPrintAreaExpansion;
            }
            set
            {
                if (value != this.m_bIsPrintAreaExpansion)
                {
                    this.m_bIsPrintAreaExpansion = value;
                    NotifyPropertyChanged(PropertyName.IsPrintAreaExpansion);
                }
            }
        }

        /// <summary>
        /// ミラー回転するかどうか
        /// </summary>
        public bool IsMillarRotation
        {
            get
            {
                return this.m_bIsMillarRotation;
            }
            set
            {
                if (value != this.m_bIsMillarRotation)
                {
                    this.m_bIsMillarRotation = value;
                    NotifyPropertyChanged(PropertyName.IsMillarRotation);
                }
            }
        }

        /// <summary>
        /// プリンタ漢字コード
        /// </summary>
        public EnumPrinterKanjiCode PrinterKanjiCode
        {
            get
            {
                return this.m_ePrinterKanjiCode;
            }
            set
            {
                if (value != this.m_ePrinterKanjiCode)
                {
                    this.m_ePrinterKanjiCode = value;
                    NotifyPropertyChanged(PropertyName.PrinterKanjiCode);
                }
            }
        }

        /// <summary>
        /// センサータイプコマンドを送信するかどうか
        /// </summary>
        public bool IsSendSensorTypeCommand
        {
            get
            {
                return this.m_bIsSendSensorTypeCommand;
            }
            set
            {
                if (value != this.m_bIsSendSensorTypeCommand)
                {
                    this.m_bIsSendSensorTypeCommand = value;
                    NotifyPropertyChanged(PropertyName.IsSendSensorTypeCommand);
                }
            }
        }

        /// <summary>
        /// MLV4.XからのシリアライズのTrueFalse切り替え
        /// </summary>
        [XmlIgnore()]
        public bool IsIgnoreSerializationMLV6Ver1
        {
            // XmlIgnore keeps these two flags out of the XML the serializer writes and reads, so
            // their values exist only in memory.
            get
            {
                return m_bIsIgnoreSerializationMLV6Ver1;
            }
            set
            {
                if (value != this.m_bIsIgnoreSerializationMLV6Ver1)
                {
                    this.m_bIsIgnoreSerializationMLV6Ver1 = value;
                    NotifyPropertyChanged(PropertyName.IsIgnoreSerializationMLV6Ver1);
                }
            }
        }

        /// <summary>
        /// MLV5.XからのシリアライズのTrueFalse切り替え
        /// </summary>
        [XmlIgnore()]
        public bool IsIgnoreSerializationMLV6Ver8
        {
            get
            {
                return m_bIsIgnoreSerializationMLV6Ver8;
            }
            set
            {
                if (value != this.m_bIsIgnoreSerializationMLV6Ver8)
                {
                    this.m_bIsIgnoreSerializationMLV6Ver8 = value;
                    NotifyPropertyChanged(PropertyName.IsIgnoreSerializationMLV6Ver8);
                }
            }
        }

        /// <summary>
        /// Printdpmに依存する全値換算機能
        /// </summary>
        /// <param name="nOldDpm"></param>
        /// <param name="nNewDpm"></param>
        /// <param name="bExchangePrintOffset">
        /// falseの場合は印字オフセットの変換を行わない
        /// </param>
        public virtual void ExchangeDpm(double nOldDpm, double nNewDpm, bool bExchangePrintOffset = true)
        {
            // With bExchangePrintOffset false, the offsets keep their dot values while every other
            // dot value below is rescaled.
            if (bExchangePrintOffset)
            {
                OffsetV = Library.ExchangeDpm(OffsetV, nOldDpm, nNewDpm);
                OffsetH = Library.ExchangeDpm(OffsetH, nOldDpm, nNewDpm);
            }
            // Each assignment goes through its property, so every value that actually changes
            // raises its own PropertyChanged. The margins are not part of this rescale.
            LabelGapV = Library.ExchangeDpm(LabelGapV, nOldDpm, nNewDpm);
            LabelGapL = Library.ExchangeDpm(LabelGapL, nOldDpm, nNewDpm);
            LabelGapR = Library.ExchangeDpm(LabelGapR, nOldDpm, nNewDpm);
            PaperFeedV = Library.ExchangeDpm(PaperFeedV, nOldDpm, nNewDpm);
            CutPos = Library.ExchangeDpm(CutPos, nOldDpm, nNewDpm);
            AreaFillTopRange = Library.ExchangeDpm(AreaFillTopRange, nOldDpm, nNewDpm);
            PerforatedLinePos = Library.ExchangeDpm(PerforatedLinePos, nOldDpm, nNewDpm);
            // ImagePixelWidth と ImagePixelHeightは画像データに依存するため、換算の対象に含めない
        }

        /// <summary>
        /// ==================================================
        /// データクラスのコピー
        /// ==================================================
        /// <returns>クローン化して返却しています。</returns>
        /// </summary>
        public override Object Clone()
        {
            // A plain new PrintDetailSettings is created, so cloning a subclass instance yields
            // this base type. The field initializers apply until they are overwritten below.
            PrintDetailSettings oPrintAdvData = new PrintDetailSettings();

            // Writing fields directly raises no events on the new object.
            oPrintAdvData.m_bHasSpeed = HasSpeed;
            oPrintAdvData.m_sSpeed = Speed;
            oPrintAdvData.m_bHasDepth = HasDepth;
            oPrintAdvData.m_sDepth = Depth;
            oPrintAdvData.m_sDepthRange = DepthRange;
            oPrintAdvData.m_nOffsetH = OffsetH;
            oPrintAdvData.m_nOffsetV = OffsetV;
            oPrintAdvData.m_nLabelGapV = LabelGapV;
            oPrintAdvData.m_nLabelGapL = LabelGapL;
            // Reading the field directly gives the same value as the LabelGapR getter used for its
            // neighbours.
            oPrintAdvData.m_nLabelGapR = this.m_nLabelGapR;
            oPrintAdvData.m_nMarginTop = MarginTop;
            oPrintAdvData.m_nMarginLeft = MarginLeft;
            oPrintAdvData.m_nMarginBottom = MarginBottom;
            oPrintAdvData.m_nMarginRight = MarginRight;
            oPrintAdvData.m_nPaperFeedV = PaperFeedV;
            oPrintAdvData.m_nCutPos = CutPos;

            oPrintAdvData.m_bHasAreaFillDisplay = HasAreaFillDisplay;
            oPrintAdvData.m_nAreaFillTopRange = AreaFillTopRange;
            oPrintAdvData.m_bHasPerforatedLineDisplay = HasPerforatedLineDisplay;
            oPrintAdvData.m_nPerforatedLinePos = PerforatedLinePos;

            oPrintAdvData.m_bHasBackgroundImage = HasBackgroundImage;
            oPrintAdvData.m_eImageEntryMethod = ImageEntryMethod;
            oPrintAdvData.m_sImageFileName = ImageFileName;

            // This first assignment shares the source array, or copies null when not in Capture
            // mode. The block below replaces it.
            oPrintAdvData.m_oImageData = ImageData;
            oPrintAdvData.m_nImagePixelWidth = ImagePixelWidth;
            oPrintAdvData.m_nImagePixelHeight = ImagePixelHeight;

            oPrintAdvData.m_eSheetDirection = SheetDirection;
            oPrintAdvData.m_bIsRightFlow = IsRightFlow;
            oPrintAdvData.m_bIsClearingHorizontalAlignment = IsClearingHorizontalAlignment;
            oPrintAdvData.m_bIsDisabledClearingSheetSize = IsDisabledClearingSheetSize;
            oPrintAdvData.m_bIsPrintAreaExpansion = IsPrintAreaExpansion;
            oPrintAdvData.m_bIsMillarRotation = IsMillarRotation;
            oPrintAdvData.m_ePrinterKanjiCode = PrinterKanjiCode;
            oPrintAdvData.m_bIsSendSensorTypeCommand = IsSendSensorTypeCommand;

            // ImageData.Clone gives the copy its own byte array, so editing pixels in one object
            // does not affect the other. Because the getter returns null outside Capture mode, a
            // clone of such an object has no bytes even if the source stores some. Assigning
            // through the setter raises ImageData on the new object.
            if (ImageData != null)
            {
                oPrintAdvData.ImageData = ImageData.Clone() as byte[];
            }
            else
            {
                oPrintAdvData.ImageData = null;
            }

            return oPrintAdvData;
        }
        #endregion

        #region 画像設定
        /// <summary>
        /// 画像の読込。
        /// 読み込んだ画像はBgra32のピクセルデータとして保持する。
        /// </summary>
        /// <param name="sFullFilePath"></param>
        public bool SetImage(
            string sFullFilePath,
            out string sError)
        {
            // sError starts empty and receives the exception message from whichever step fails.
            // The image file name and the entry method are not changed by this method.
            sError = string.Empty;
            bool bRet = false;
            BitmapSource iBitmapSource = null;
            try
            {
                // bRet becomes true as soon as loading returns without an exception. A failure
                // later, while extracting the pixels, sets it back to false.
                iBitmapSource = LibImage.GetBitmapSource(sFullFilePath);
                bRet = true;
            }
            catch (Exception ex)
            {
                iBitmapSource = null;
                bRet = false;
                sError = ex.Message;
            }

            if (iBitmapSource == null)
            {
                // ここに来たときは、Bitmapの読込に失敗した際のエラー処理
                this.ImageData = null;
                // Resetting the size to 0 x 0 alongside the bytes means a failed load replaces any
                // earlier image rather than keeping it.
                this.ImagePixelWidth = 0;
                this.ImagePixelHeight = 0;
            }
            else
            {
                try
                {
                    // Assigned through the properties, so each changed value raises its
                    // notification. The bytes are visible through ImageData only while
                    // ImageEntryMethod is Capture.
                    this.ImageData = LibImage.GetBitmapBgra32Pixels(iBitmapSource);
                    this.ImagePixelWidth = iBitmapSource.PixelWidth;
                    this.ImagePixelHeight = iBitmapSource.PixelHeight;
                }
                catch (Exception ex)
                {
                    this.ImageData = null;
                    this.ImagePixelWidth = 0;
                    this.ImagePixelHeight = 0;
                    bRet = false;
                    sError = ex.Message;
                }
            }

            return bRet;
        }
        #endregion
    }
}
