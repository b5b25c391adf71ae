/*
 * Renders one-dimensional barcode symbols onto a GDI+ Graphics surface and measures the space they
 * need. The bit pattern comes from GetBarcodeDrawingData, whose native encoder entry points and
 * interop structs are declared here. That pattern is cached per instance and expanded into a 1bpp
 * bitmap in which every module is widened to the bar width, with a 20-row guard band for guard-bar
 * types. Annotation text is laid out around that bitmap using a glyph scale derived from GDI text
 * metrics, and the resulting margins fix where the bars sit in the drawn area. Calling the private
 * Draw with zero sizes, as OptimizeSize does, fits the bar width and height to a target size and
 * stores them for the next Draw or GetDrawingSize call, and all of this runs under one static lock
 * shared by every instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Media.Media3D;


namespace LanbeVo.Designer.Drawing
{
    public sealed partial class BarcodeSymbol
    {
        #region 定数定義

        /// <summary>
        /// アノテーション文字と、コード部分の間隔
        /// </summary>
        private const int ANNOTATION_GAP = 5;

        /// <summary>
        /// ガードバーの食い込み幅(一般値)
        /// </summary>
        private const int GUARD_BAR_LAP = 15;

        /// <summary>
        /// UCC.128のアノテーション文字と、コード部分の間隔
        /// </summary>
        private const int UCC128_ANNOTATION_GAP = 10;

        /// <summary>
        /// UCC.128のアノテーション文字の文字幅の倍率
        /// </summary>
        private const int UCC128_ANNOTATION_CHARACTER_PITCH = 2;

        #endregion

        #region 列挙型定義

        /// <summary>
        /// バーレシオの種格を表す列挙型
        /// </summary>
        public enum BarRatioTypes
        {
            /// <summary>
            /// 1:2
            /// </summary>
            Narrow1Wide2 = 0,
            /// <summary>
            /// 1:3
            /// </summary>
            Narrow1Wide3 = 1,
            /// <summary>
            /// 2:5
            /// </summary>
            Narrow2Wide5 = 2,
            /// <summary>
            /// 任意
            /// </summary>
            AnyRatio = 9,
        }

        /// <summary>
        /// 図形の規格を表す列挙型
        /// </summary>
        public enum SymbolTypes
        {
            /// <summary>
            /// JAN13
            /// </summary>
            Ean13,
            /// <summary>
            /// JAN13(ガードバー付き)
            /// </summary>
            Ean13GuardBar,
            /// <summary>
            /// JAN13(アノテーション付き)
            /// </summary>
            Ean13Annotation,
            /// <summary>
            /// PRICE(13桁JAN, 2桁追加コード)
            /// </summary>
            Ean13Price,
            /// <summary>
            /// PRICE(13桁JAN, 2桁追加コード, ガードバー付き)
            /// </summary>
            Ean13PriceGuardBar,
            /// <summary>
            /// PRICE(13桁JAN, 2桁追加コード, アノテーション付き)
            /// </summary>
            Ean13PriceAnnotation,
            /// <summary>
            /// JAN8
            /// </summary>
            Ean8,
            /// <summary>
            /// JAN8(ガードバー付き)
            /// </summary>
            Ean8GuardBar,
            /// <summary>
            /// JAN8(アノテーション付き)
            /// </summary>
            Ean8Annotation,
            /// <summary>
            /// CODABAR
            /// </summary>
            Codabar,
            /// <summary>
            /// CODE39
            /// </summary>
            Code39,
            /// <summary>
            /// ITF
            /// </summary>
            Interleaved2of5,
            /// <summary>
            /// CASECODE
            /// </summary>
            Industrial2of5,
            /// <summary>
            /// XF
            /// </summary>
            Matrix2of5,
            /// <summary>
            /// CODE93
            /// </summary>
            Code93,
            /// <summary>
            /// CODE128-B/C自動切替
            /// </summary>
            Code128,
            /// <summary>
            /// CODE128-A固定
            /// </summary>
            Code128A,
            /// <summary>
            /// CODE128-B固定
            /// </summary>
            Code128B,
            /// <summary>
            /// CODE128-C固定
            /// </summary>
            Code128C,
            /// <summary>
            /// UPCE
            /// </summary>
            UpcE,
            /// <summary>
            /// GS1-128/UCC-128/EAN-128
            /// </summary>
            GS1128,
            /// <summary>
            /// GS1-128/UCC-128/EAN-128(アノテーション付き)
            /// </summary>
            GS1128AnnotationTop,
            /// <summary>
            /// GS1-128/UCC-128/EAN-128(アノテーション付き)
            /// </summary>
            GS1128AnnotationBottom,
            /// <summary>
            /// UPC-A FORMAT-2
            /// </summary>
            UpcA2,
            /// <summary>
            /// UPC-A FORMAT-2(ガードバー付き)
            /// </summary>
            UpcA2GuardBar,
            /// <summary>
            /// UPC-A FORMAT-2(アノテーション付き)
            /// </summary>
            UpcA2Annotation,
            /// <summary>
            /// UPC-A FORMAT-1
            /// </summary>
            UpcA,
            /// <summary>
            /// UPC-A FORMAT-1(ガードバー付き)
            /// </summary>
            UpcAGuardBar,
            /// <summary>
            /// UPC-A FORMAT-1(アノテーション付き)
            /// </summary>
            UpcAAnnotation,
            /// <summary>
            /// EAN.128
            /// </summary>
            Ean128,
            /// <summary>
            /// NW-7 SHORTBAR
            /// </summary>
            NW7Short,
            /// <summary>
            /// NW-7 SATOCODE
            /// </summary>
            NW7Satoc,
            /// <summary>
            /// MSI
            /// </summary>
            Msi,
            /// <summary>
            /// BOOK LAND
            /// </summary>
            BookLand,
            /// <summary>
            /// UPCデータ＋アドオンコード
            /// </summary>
            UpcAddOn,
            /// <summary>
            /// Code11
            /// </summary>
            Code11,
        }

        #endregion

        #region 内部使用構造体定義

        /// <summary>
        /// バーレシオを表す構造体
        /// </summary>
        public struct BarRatioSettings
        {
            #region メンバー変数定義

            /// <summary>
            /// バーレシオのタイプ
            /// </summary>
            private BarRatioTypes mBarRatioType;

            /// <summary>
            /// ナローの空白幅
            /// </summary>
            private int mNarrowSpace;

            /// <summary>
            /// ナローのバー幅
            /// </summary>
            private int mNarrowBar;

            /// <summary>
            /// ワイドの空白幅
            /// </summary>
            private int mWideSpace;

            /// <summary>
            /// ワイドのバー幅
            /// </summary>
            private int mWideBar;

            #endregion

            #region コンストラクタ

            /// <summary>
            /// プリセットされたバーレシオ用のコンストラクタ
            /// </summary>
            /// <param name="barRatioType">プリセットされたバーレシオのタイプ</param>
            public BarRatioSettings(BarRatioTypes barRatioType)
            {
                // The preset constructor fills the four widths from the type, but the getters
                // below ignore these fields for preset types. The stored widths therefore matter
                // only if BarRatioType is later switched to AnyRatio.
                mBarRatioType = barRatioType;

                switch (barRatioType)
                {
                    // default is written first but still only catches values not named by a later
                    // case: Narrow1Wide2, AnyRatio and any integer cast to the enum all get widths
                    // 1, 1, 2, 2.
                    default:
                        mNarrowSpace = 1;
                        mNarrowBar = 1;
                        mWideSpace = 2;
                        mWideBar = 2;
                        break;

                    case BarRatioTypes.Narrow1Wide3:
                        mNarrowSpace = 1;
                        mNarrowBar = 1;
                        mWideSpace = 3;
                        mWideBar = 3;
                        break;

                    case BarRatioTypes.Narrow2Wide5:
                        mNarrowSpace = 2;
                        mNarrowBar = 2;
                        mWideSpace = 5;
                        mWideBar = 5;
                        break;
                }
            }

            /// <summary>
            /// 自由設定されたバーレシオ用のコンストラクタ
            /// </summary>
            /// <param name="narrowSpace">ナローの空白幅</param>
            /// <param name="narrowBar">ナローのバー幅</param>
            /// <param name="wideSpace">ワイドの空白幅</param>
            /// <param name="wideBar">ワイドのバー幅</param>
            public BarRatioSettings(int narrowSpace, int narrowBar, int wideSpace, int wideBar)
            {
                // Custom widths force AnyRatio, the only named type whose getters return the
                // stored fields. The values are stored as given, including zero or negative
                // widths.
                mBarRatioType = BarRatioTypes.AnyRatio;
                mNarrowSpace = narrowSpace;
                mNarrowBar = narrowBar;
                mWideSpace = wideSpace;
                mWideBar = wideBar;
            }

            /// <summary>
            /// プリセットされたバーレシオ用のコンストラクタ
            /// (プリセットされない部分をオーバーライドすることも可能)
            /// </summary>
            /// <param name="barRatioType">プリセットされたバーレシオのタイプ</param>
            /// <param name="narrowSpace">ナローの空白幅</param>
            /// <param name="narrowBar">ナローのバー幅</param>
            /// <param name="wideSpace">ワイドの空白幅</param>
            /// <param name="wideBar">ワイドのバー幅</param>
            public BarRatioSettings(BarRatioTypes barRatioType, int narrowSpace, int narrowBar, int wideSpace, int wideBar)
            {
                mBarRatioType = barRatioType;

                // For the three preset types the int arguments are discarded; only AnyRatio or an
                // undefined value keeps them. Example: (Narrow2Wide5, 1, 1, 3, 3) yields widths 2,
                // 2, 5, 5.
                switch (barRatioType)
                {
                    case BarRatioTypes.Narrow1Wide2:
                        mNarrowSpace = 1;
                        mNarrowBar = 1;
                        mWideSpace = 2;
                        mWideBar = 2;
                        break;

                    case BarRatioTypes.Narrow1Wide3:
                        mNarrowSpace = 1;
                        mNarrowBar = 1;
                        mWideSpace = 3;
                        mWideBar = 3;
                        break;

                    case BarRatioTypes.Narrow2Wide5:
                        mNarrowSpace = 2;
                        mNarrowBar = 2;
                        mWideSpace = 5;
                        mWideBar = 5;
                        break;

                    default:
                        mNarrowSpace = narrowSpace;
                        mNarrowBar = narrowBar;
                        mWideSpace = wideSpace;
                        mWideBar = wideBar;
                        break;
                }
            }

            #endregion

            #region 公開プロパティ

            /// <summary>
            /// バーレシオのタイプを、取得・設定します。
            /// </summary>
            public BarRatioTypes BarRatioType
            {
                get
                {
                    return mBarRatioType;
                }
                set
                {
                    // Changing the type changes what the four width getters return without
                    // touching the stored widths. A value built as Narrow1Wide3 and then set to
                    // AnyRatio reports its stored 1, 1, 3, 3, or whatever the setters wrote since.
                    mBarRatioType = value;
                }
            }

            /// <summary>
            /// ナローの空白幅を、取得・設定します。
            /// </summary>
            public int NarrowSpace
            {
                get
                {
                    // Preset types return fixed values whatever the field holds. Example: after
                    // NarrowSpace = 4 on a Narrow1Wide3 value this still returns 1, and returns 4
                    // only once BarRatioType becomes AnyRatio.
                    switch (mBarRatioType)
                    {
                        case BarRatioTypes.Narrow1Wide2:
                        case BarRatioTypes.Narrow1Wide3:
                            return 1;

                        case BarRatioTypes.Narrow2Wide5:
                            return 2;

                        default:
                            return mNarrowSpace;
                    }
                }
                set
                {
                    // A write is visible through the getter only under AnyRatio or an undefined
                    // type value.
                    mNarrowSpace = value;
                }
            }

            /// <summary>
            /// ナローのバー幅を、取得・設定します。
            /// </summary>
            public int NarrowBar
            {
                get
                {
                    // Same rule as NarrowSpace: the presets fix the narrow bar at 1 or 2, and only
                    // AnyRatio reads the field.
                    switch (mBarRatioType)
                    {
                        case BarRatioTypes.Narrow1Wide2:
                        case BarRatioTypes.Narrow1Wide3:
                            return 1;

                        case BarRatioTypes.Narrow2Wide5:
                            return 2;

                        default:
                            return mNarrowBar;
                    }
                }
                set
                {
                    mNarrowBar = value;
                }
            }

            /// <summary>
            /// ワイドの空白幅を、取得・設定します。
            /// </summary>
            public int WideSpace
            {
                get
                {
                    // Wide values follow the preset ratios: 2 for 1:2, 3 for 1:3 and 5 for 2:5,
                    // with the stored field used otherwise.
                    switch (mBarRatioType)
                    {
                        case BarRatioTypes.Narrow1Wide2:
                            return 2;

                        case BarRatioTypes.Narrow1Wide3:
                            return 3;

                        case BarRatioTypes.Narrow2Wide5:
                            return 5;

                        default:
                            return mWideSpace;
                    }
                }
                set
                {
                    mWideSpace = value;
                }
            }

            /// <summary>
            /// ワイドのバー幅を、取得・設定します。
            /// </summary>
            public int WideBar
            {
                get
                {
                    // Mirrors WideSpace, so preset ratios always give equal bar and space widths.
                    switch (mBarRatioType)
                    {
                        case BarRatioTypes.Narrow1Wide2:
                            return 2;

                        case BarRatioTypes.Narrow1Wide3:
                            return 3;

                        case BarRatioTypes.Narrow2Wide5:
                            return 5;

                        default:
                            return mWideBar;
                    }
                }
                set
                {
                    mWideBar = value;
                }
            }

            #endregion
        }

        /// <summary>
        /// バーコードの描画データを表す構造体
        /// </summary>
        private struct BarcodeDrawingData
        {
            public BarcodeDrawingData(int bitLength, byte[] dataBits, byte[] guardBarBits, string[] annotations)
            {
                // The arrays are stored by reference, so the caller's arrays and this value share
                // contents.
                mBitLength = bitLength;
                mDataBits = dataBits;
                mGuardBarBits = guardBarBits;
                mAnnotations = annotations;
            }

            /// <summary>
            /// バーの総ビット数
            /// </summary>
            private int mBitLength;

            /// <summary>
            /// バーのデータ部分のビットパターン(バーが存在する場合は1)
            /// </summary>
            /// <remarks>1バイトあたり8ビットで、[0]の8ビット目から使われます。</remarks>
            private byte[] mDataBits;

            /// <summary>
            /// ガードバー部分のビットパターン(バーが存在する場合は1)
            /// </summary>
            /// <remarks>1バイトあたり8ビットで、[0]の8ビット目から使われます。</remarks>
            private byte[] mGuardBarBits;

            /// <summary>
            /// バーの文字列表現
            /// </summary>
            private string[] mAnnotations;

            /// <summary>
            /// バーの総ビット数を、取得します。
            /// </summary>
            public int BitLength
            {
                get
                {
                    return mBitLength;
                }
            }

            /// <summary>
            /// バーのデータ部分のビットパターン(バーが存在する場合は1)を、取得します。
            /// </summary>
            /// <remarks>1バイトあたり8ビットで、[0]の8ビット目から使われます。</remarks>
            public byte[] DataBits
            {
                get
                {
                    return mDataBits;
                }
            }

            /// <summary>
            /// ガードバー部分のビットパターン(バーが存在する場合は1)を、取得します。
            /// </summary>
            /// <remarks>1バイトあたり8ビットで、[0]の8ビット目から使われます。</remarks>
            public byte[] GuardBarBits
            {
                get
                {
                    return mGuardBarBits;
                }
            }

            /// <summary>
            /// アノテーション文字列を、取得します。
            /// </summary>
            public string Annotation
            {
                get
                {
                    // Concatenates the parts in order, so {"1", "234", "56"} gives "123456". A
                    // null array gives an empty string rather than null.
                    string annotation = string.Empty;

                    if (mAnnotations != null)
                    {
                        foreach (string part in mAnnotations)
                        {
                            annotation += part;
                        }
                    }

                    return annotation;
                }
            }

            /// <summary>
            /// アノテーション文字列の配列を、取得します。
            /// </summary>
            public string[] Annotations
            {
                get
                {
                    return mAnnotations;
                }
            }

            /// <summary>
            /// このインスタンスが空か否かを表す値を、取得します。
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    // A default-constructed value has BitLength 0 and counts as empty. Draw uses
                    // this both to decide whether the pattern still has to be fetched and to
                    // detect a failed fetch.
                    return (mBitLength <= 0);
                }
            }
        }

        /// <summary>
        /// Sequential layout keeps the declared field order so the struct can be passed by pointer
        /// to Bcd_Bit or Bcd_Bit_x64: a 16-bit count followed by a byte pointer field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BDT
        {
            [MarshalAs(UnmanagedType.I2)]
            public short len;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public unsafe byte* dt;
        }

        /// <summary>
        /// Sequential layout with two 16-bit counts, three pointer fields and an inline fixed
        /// buffer of six shorts, passed by pointer to the native encoder.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BITD
        {
            [MarshalAs(UnmanagedType.I2)]
            public short bitlen;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2000)]
            public unsafe int* bbitp;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2000)]
            public unsafe int* tbitp;

            [MarshalAs(UnmanagedType.I2)]
            public short dtlen;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public unsafe byte* bdtp;

            /// <summary>
            /// A fixed buffer is stored inline in the struct, which requires unsafe code.
            /// </summary>
            public unsafe fixed short ktcnt[6];
        }

        #endregion

        #region メンバー変数定義

        /// <summary>
        /// 図形のタイプ
        /// </summary>
        private SymbolTypes mSymbolType;

        /// <summary>
        /// バーレシオ
        /// </summary>
        private BarRatioSettings mBarRatio;

        /// <summary>
        /// ガードバー/アノテーションを展開には含み、配置には含まない
        /// </summary>
        private bool mIsBarHeightIncludingGuardBar;

        /// <summary>
        /// バーの文字列
        /// </summary>
        private string mData;

        /// <summary>
        /// アノテーション用フォント
        /// </summary>
        private Font mFont;

        /// <summary>
        /// アノテーション領域の1文字あたりのサイズ
        /// </summary>
        private Size mFontSize;

        /// <summary>
        /// エンコード時使用される文字エンコード
        /// </summary>
        private Encoding mEncoding;

        /// <summary>
        /// バーの幅
        /// </summary>
        private int mBarWidth;

        /// <summary>
        /// ガードバーを除いたバーの高さ
        /// </summary>
        private int mBarHeight;

        /// <summary>
        /// バーの余白を含む相対位置
        /// </summary>
        private Point mBarRelativePosition;

        /// <summary>
        /// バーコードの描画データ
        /// </summary>
        private BarcodeDrawingData mBarcodeDrawingData;

        /// <summary>
        /// バーの描画ビットマップ
        /// </summary>
        private Bitmap mSymbolBitmap;

        /// <summary>
        /// Windowsが古い場合への対応用の外字幅を使用するフラグ
        /// </summary>
        private bool mIsUsedAveCharWidth;

        #endregion

        #region Win32API定義

        /// <summary>
        /// picking up font information from hfont(handle) pointer
        /// </summary>
        /// <param name="hdc">Device Context Handle</param>
        /// <param name="lptm">TextMetircs Structure</param>
        /// <returns>is sucsess or not</returns>
        [DllImport("GDI32.dll", CharSet = CharSet.Unicode)]
        protected static extern bool GetTextMetrics(IntPtr hdc, out TEXTMETRIC lptm);

        /// <summary>
        /// re-making hFont handle
        /// </summary>
        /// <param name="hdc">Device Context Handle that User specified previously</param>
        /// <param name="hObj">hFont handle that makes from .NET-Font-Class</param>
        /// <returns>old hFont Handle</returns>
        [DllImport("GDI32.dll")]
        protected static extern IntPtr SelectObject(IntPtr hdc, IntPtr hObj);

        /// <summary>
        /// Frees a GDI object. It is used to release the font handle from Font.ToHfont once the
        /// text metrics have been read.
        /// </summary>
        [DllImport("GDI32.dll")]
        public static extern bool DeleteObject(IntPtr hObj);


        /// <summary>
        /// Symbol Encode DLL for 32bit
        /// </summary>
        /// <param name="barType">Symbol Type</param>
        /// <param name="guardBar">guard bar</param>
        /// <param name="annotation">annotation</param>
        /// <param name="ratio">bar ratio</param>
        /// <param name="bcdp">Pointer BDT Structure</param>
        /// <param name="bitp">Pointer BITD Structure</param>
        /// <returns>Encode Result / Error Code</returns>
        [DllImport("BCD32.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern short Bcd_Bit(
            [MarshalAs(UnmanagedType.I2)]short barType,
            [MarshalAs(UnmanagedType.I2)]short guardBar,
            [MarshalAs(UnmanagedType.I2)]short annotation,
            [MarshalAs(UnmanagedType.LPArray , SizeConst =2)]short* ratio,
            BDT* bcdp,
            BITD* bitp);


        /// <summary>
        /// Symbol Encode DLL for 64bit
        /// </summary>
        /// <param name="barType">Symbol Type</param>
        /// <param name="guardBar">guard bar</param>
        /// <param name="annotation">annotation</param>
        /// <param name="ratio">bar ratio</param>
        /// <param name="bcdp">Pointer BDT Structure</param>
        /// <param name="bitp">Pointer BITD Structure</param>
        /// <returns>Encode Result / Error Code</returns>
        [DllImport("BCD64.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern short Bcd_Bit_x64(
            [MarshalAs(UnmanagedType.I2)]short barType,
            [MarshalAs(UnmanagedType.I2)]short guardBar,
            [MarshalAs(UnmanagedType.I2)]short annotation,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 2)]short* ratio,
            BDT* bcdp,
            BITD* bitp);

    /// <summary>
    /// Field order and types follow the Win32 TEXTMETRIC layout so GetTextMetrics can fill it.
    /// Because GetTextMetrics is declared Unicode, the char fields are 16-bit, matching the wide
    /// variant of the structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct TEXTMETRIC
        {
            /// <summary>
            /// tmHeight sets the vertical annotation scale in GetAnnotationScaleAndOffset.
            /// </summary>
            public int tmHeight;
            public int tmAscent;
            public int tmDescent;
            public int tmInternalLeading;
            public int tmExternalLeading;
            /// <summary>
            /// tmAveCharWidth and tmMaxCharWidth are the two alternatives for the horizontal
            /// annotation scale, chosen by mIsUsedAveCharWidth.
            /// </summary>
            public int tmAveCharWidth;
            public int tmMaxCharWidth;
            public int tmWeight;
            public int tmOverhang;
            public int tmDigitizedAspectX;
            public int tmDigitizedAspectY;
            public char tmFirstChar;
            public char tmLastChar;
            public char tmDefaultChar;
            public char tmBreakChar;
            public byte tmItalic;
            public byte tmUnderlined;
            public byte tmStruckOut;
            public byte tmPitchAndFamily;
            public byte tmCharSet;
        };
        #endregion

        #region コンストラクタ

        /// <summary>
        /// BarcodeSymbolクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="symbolType">図形のタイプ</param>
        /// <param name="barRatio">バーレシオ</param>
        /// <param name="barHeightIncludingGuardBar">ガードバー/アノテーションを展開には含み、配置には含まないか否か</param>
        /// <param name="data">バーの文字列</param>
        /// <param name="font">アノテーション用のフォント</param>
        /// <param name="fontSize">アノテーション領域の1文字あたりのサイズ</param>
        /// <param name="encoding">エンコード時使用される文字エンコード</param>
        /// <param name="IsUsedAveCharWidth">Windowsが古い場合への対応用の外字幅を使用するフラグ</param>
        public BarcodeSymbol(SymbolTypes symbolType, BarRatioSettings barRatio, bool barHeightIncludingGuardBar, string data, Font font, Size fontSize, Encoding encoding, bool IsUsedAveCharWidth=false)
            {
            // Only stores the arguments. No encoding or measuring happens until the first Draw,
            // OptimizeSize, GetDrawingSize or GetBarcodeDrawingResult call.
            mSymbolType = symbolType;
            mBarRatio = barRatio;
            mIsBarHeightIncludingGuardBar = barHeightIncludingGuardBar;
            mData = data;
            // A null data string is replaced by an empty one, so Data is never null.
            if (mData == null)
            {
                mData = string.Empty;
            }
            mFont = font;
            mFontSize = fontSize;
            mEncoding = encoding;

            mBarRelativePosition = Point.Empty;
            // An empty drawing-data value with BitLength 0 marks the pattern as not yet fetched,
            // and Draw replaces it on first use.
            mBarcodeDrawingData = new BarcodeDrawingData();
            mIsUsedAveCharWidth = IsUsedAveCharWidth;
        }

        #endregion

        #region 公開プロパティ

        /// <summary>
        /// 図形の規格を、取得します。
        /// </summary>
        public SymbolTypes SymbolType
        {
            get
            {
                return mSymbolType;
            }
        }

        /// <summary>
        /// ガードバーか否かを、取得します。
        /// </summary>
        public bool IsGuardBar
        {
            get
            {
                // True for the GuardBar and the Annotation variants of the EAN-13, price, EAN-8
                // and both UPC-A families, so annotated symbols also get the 20-row guard band.
                // The GS1-128 annotation types stay false, and every other type falls to default
                // false.
                switch (mSymbolType)
                {
                    case SymbolTypes.Ean13:
                    case SymbolTypes.Ean13Price:
                    case SymbolTypes.Ean8:
                    case SymbolTypes.UpcA2:
                    case SymbolTypes.UpcA:
                    case SymbolTypes.GS1128:
                    case SymbolTypes.GS1128AnnotationTop:
                    case SymbolTypes.GS1128AnnotationBottom:
                        return false;

                    case SymbolTypes.Ean13GuardBar:
                    case SymbolTypes.Ean13PriceGuardBar:
                    case SymbolTypes.Ean8GuardBar:
                    case SymbolTypes.UpcA2GuardBar:
                    case SymbolTypes.UpcAGuardBar:
                        return true;

                    case SymbolTypes.Ean13Annotation:
                    case SymbolTypes.Ean13PriceAnnotation:
                    case SymbolTypes.Ean8Annotation:
                    case SymbolTypes.UpcA2Annotation:
                    case SymbolTypes.UpcAAnnotation:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// アノテーションか否かを、取得します。
        /// </summary>
        public bool IsAnnotation
        {
            get
            {
                // True for the Annotation variants and both GS1-128 annotation placements. Draw
                // tests the two GS1-128 types first, so its general annotation branch is reached
                // only by the five EAN/UPC annotation types.
                switch (mSymbolType)
                {
                    case SymbolTypes.Ean13:
                    case SymbolTypes.Ean13Price:
                    case SymbolTypes.Ean8:
                    case SymbolTypes.UpcA2:
                    case SymbolTypes.UpcA:
                    case SymbolTypes.GS1128:
                        return false;

                    case SymbolTypes.Ean13GuardBar:
                    case SymbolTypes.Ean13PriceGuardBar:
                    case SymbolTypes.Ean8GuardBar:
                    case SymbolTypes.UpcA2GuardBar:
                    case SymbolTypes.UpcAGuardBar:
                        return false;

                    case SymbolTypes.Ean13Annotation:
                    case SymbolTypes.Ean13PriceAnnotation:
                    case SymbolTypes.Ean8Annotation:
                    case SymbolTypes.UpcA2Annotation:
                    case SymbolTypes.UpcAAnnotation:
                    case SymbolTypes.GS1128AnnotationTop:
                    case SymbolTypes.GS1128AnnotationBottom:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// バーレシオを、取得します。
        /// </summary>
        public BarRatioSettings BarRatio
        {
            get
            {
                // Returns a fixed 1:2 ratio for most types and 1:3 for NW7Satoc. Every named
                // SymbolTypes value has a case, so the exception is reached only for a value cast
                // from an undefined integer.
                switch (mSymbolType)
                {
                    case SymbolTypes.Ean13:
                    case SymbolTypes.Ean13GuardBar:
                    case SymbolTypes.Ean13Annotation:

                    case SymbolTypes.Ean13Price:
                    case SymbolTypes.Ean13PriceGuardBar:
                    case SymbolTypes.Ean13PriceAnnotation:

                    case SymbolTypes.Ean8:
                    case SymbolTypes.Ean8GuardBar:
                    case SymbolTypes.Ean8Annotation:

                    case SymbolTypes.UpcE:

                    case SymbolTypes.UpcA2:
                    case SymbolTypes.UpcA2GuardBar:
                    case SymbolTypes.UpcA2Annotation:

                    case SymbolTypes.UpcA:
                    case SymbolTypes.UpcAGuardBar:
                    case SymbolTypes.UpcAAnnotation:
                        return new BarRatioSettings(BarRatioTypes.Narrow1Wide2);
                    case SymbolTypes.NW7Short:
                        return new BarRatioSettings (BarRatioTypes.Narrow1Wide2);
                    case SymbolTypes.NW7Satoc:
                        return new BarRatioSettings(BarRatioTypes.Narrow1Wide3);
                    case SymbolTypes.Code93:
                        return new BarRatioSettings(BarRatioTypes.Narrow1Wide2);
                    case SymbolTypes.Code128:
                    case SymbolTypes.Code128A:
                    case SymbolTypes.Code128B:
                    case SymbolTypes.Code128C:
                        return new BarRatioSettings(BarRatioTypes.Narrow1Wide2);
                    case SymbolTypes.Ean128:
                        return new BarRatioSettings (BarRatioTypes.Narrow1Wide2);
                    case SymbolTypes.Msi:
                        return new BarRatioSettings (BarRatioTypes.Narrow1Wide2);
                    case SymbolTypes.BookLand:
                    case SymbolTypes.UpcAddOn:
                        return new BarRatioSettings (BarRatioTypes.Narrow1Wide2);

                    case SymbolTypes.GS1128:
                    case SymbolTypes.GS1128AnnotationTop:
                    case SymbolTypes.GS1128AnnotationBottom:
                        return new BarRatioSettings(BarRatioTypes.Narrow1Wide2);

                    // Only these six types use the ratio passed to the constructor, including
                    // custom AnyRatio widths.
                    case SymbolTypes.Codabar:
                        return mBarRatio;
                    case SymbolTypes.Code39:
                        return mBarRatio;
                    case SymbolTypes.Interleaved2of5:
                        return mBarRatio;
                    case SymbolTypes.Industrial2of5:
                        return mBarRatio;
                    case SymbolTypes.Matrix2of5:
                        return mBarRatio;
                    case SymbolTypes.Code11:
                        return mBarRatio;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// ガードバー/アノテーションを展開には含み、配置には含まないか否かを、取得します。
        /// </summary>
        public bool IsBarHeightIncludingGuardBar
        {
            get
            {
                return mIsBarHeightIncludingGuardBar;
            }
        }

        /// <summary>
        /// バーの文字列を、取得します。
        /// </summary>
        public string Data
        {
            get
            {
                return mData;
            }
        }

        /// <summary>
        /// アノテーション用フォントを、取得します。
        /// </summary>
        public Font Font
        {
            get
            {
                return mFont;
            }
        }

        /// <summary>
        /// アノテーション領域の1文字あたりのサイズを、取得します。
        /// </summary>
        public Size FontSize
        {
            get
            {
                return mFontSize;
            }
        }

        /// <summary>
        /// エンコード時使用される文字エンコードを、取得します。
        /// </summary>
        public Encoding Encoding
        {
            get
            {
                return mEncoding;
            }
        }

        /// <summary>
        /// バーの幅を、取得します。
        /// </summary>
        public int BarWidth
        {
            get
            {
                return mBarWidth;
            }
        }

        /// <summary>
        /// ガードバーを除いたバーの高さを、取得します。
        /// </summary>
        public int BarHeight
        {
            get
            {
                return mBarHeight;
            }
        }

        /// <summary>
        /// バーの余白を含む相対位置を、取得します。
        /// </summary>
        public Point BarRelativePosition
        {
            get
            {
                return mBarRelativePosition;
            }
        }

        /// <summary>
        /// Windowsが古い場合への対応用の外字幅を使用するフラグを、取得します。
        /// </summary>
        public bool IsUsedAveCharWidth
        {
            get
            {
                return mIsUsedAveCharWidth;
            }
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// ラベルサイズを自動で決定します。
        /// </summary>
        /// <param name="size">バーを含む描画サイズ</param>
        /// <returns>処理が成功した場合はtrue</returns>
        public bool OptimizeSize(Size size)
        {
            // Zero bar sizes send Draw down its fitting path. It builds the symbol at one pixel
            // per module, derives the largest bar width and height that fit size, and stores them
            // in BarWidth and BarHeight for the next draw. The returned flag only reports whether
            // a bit pattern could be produced.
            Size drawingSize = Draw(0, 0, size, null, Color.Black);
            return (drawingSize.IsEmpty == false);
        }

        public Size GetDrawingSize(int barWidth, int barHeight)
        {
            // Non-positive sizes would trigger Draw's fitting path, so they are rejected here
            // instead.
            if (barWidth <= 0 || barHeight <= 0)
            {
                return Size.Empty;
            }
            // Without a Graphics nothing is drawn, but margins and the bitmap are still computed,
            // and BarWidth, BarHeight and BarRelativePosition are updated as in a real draw.
            return Draw(barWidth, barHeight, Size.Empty, null, Color.Black);
        }
        /// <summary>
        /// バーを描画します。
        /// </summary>
        /// <param name="barWidth">バーの幅</param>
        /// <param name="barHeight">ガードバーを除いたバーの高さ</param>
        /// <param name="g">描画先のGraphicsオブジェクト</param>
        /// <param name="foreColor">任意の文字・バーの色</param>
        /// <returns>処理が成功した場合はtrue、それ以外はfalse</returns>
        public bool Draw(int barWidth, int barHeight, Graphics g, Color foreColor)
        {
            // Non-positive sizes are refused here, because the private Draw would treat them as a
            // request to fit the symbol to a size.
            if (barWidth <= 0 || barHeight <= 0)
            {
                return false;
            }

            // The size result is reduced to a success flag; an empty size means no bit pattern
            // could be obtained.
            Size drawingSize = Draw(barWidth, barHeight, Size.Empty, g, foreColor);
            return (drawingSize.IsEmpty == false);
        }

        public short GetBarcodeDrawingResult()
        {
            // Takes the same static lock as Draw, so this fetch cannot overlap any instance's
            // drawing. It returns the result code and discards the fetched drawing data, leaving
            // the cached pattern untouched. The initial -1 is always overwritten, because an out
            // parameter must be assigned by the callee.
            lock (m_oLockObject)
            {
                short barRes = -1;
                GetBarcodeDrawingData(out barRes);
                return barRes;
            }
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 高速化のためstaticにしたWin API呼び出しのロック用スレッドロックオブジェクト
        /// </summary>
        private static object m_oLockObject = new object();

        /// <summary>
        /// バーを描画して、バーの大きさ（ラベルサイズ）を返します。
        /// </summary>
        /// <param name="barWidth">バーの幅</param>
        /// <param name="barHeight">ガードバーを除いたバーの高さ</param>
        /// <param name="size">最大ラベルサイズ</param>
        /// <param name="g">描画先のGraphicsオブジェクト</param>
        /// <param name="foreColor">任意の文字・バーの色</param>
        /// <returns>バーを展開したラベルサイズを返します</returns>
        private Size Draw(int barWidth, int barHeight, Size size, Graphics g, Color foreColor)
        {
            // Reset first so that an early return for an empty pattern leaves BarRelativePosition
            // at (0, 0).
            mBarRelativePosition = Point.Empty;

            // lockをかけて、Bcd_Bit.dllの中でガードするようなコードにしておいても実際上速度には影響ないので、
            // 外部で簡単にロックかけるようにした部分を残しておく
            lock (m_oLockObject)
            {

                // The cached bitmap is discarded when fitting, meaning non-positive sizes, or when
                // the requested width or height differs from the one it was built with. Otherwise
                // the bitmap from an earlier call is reused.
                if (barWidth <= 0 || barHeight <= 0)
                {
                    mSymbolBitmap = null;
                }
                else
                {
                    if (barWidth != mBarWidth || barHeight != mBarHeight)
                    {
                        mSymbolBitmap = null;
                    }
                }

                // On the fitting path this builds a trial bitmap at one pixel per module, whose
                // width later becomes the divisor for the fitted bar width.
                mBarWidth = Math.Max(1, barWidth);

                // バーの高さは基本的に最低1でいいが、ガードバー付のタイプの場合は強制的に21にする
                if (IsGuardBar && IsBarHeightIncludingGuardBar)
                {
                    // 後で20差し引くから21で最低1になる
                    mBarHeight = Math.Max(barHeight, 21);
                }
                else
                {
                    mBarHeight = Math.Max(barHeight, 1);
                }

                int marginLeft;
                int marginRight;
                int marginTop;
                int marginBottom;

                BarcodeDrawingData barcodeDrawingData;

                // バーのビットパターンを取得しておく
                if (mBarcodeDrawingData.IsEmpty)
                {
                    // The pattern is fetched once and kept in mBarcodeDrawingData. If the fetch
                    // returns empty data nothing useful is cached, and the next call tries again.
                    // The result code is ignored here; GetBarcodeDrawingResult exposes it.
                    short barRes=-1;
                    mBarcodeDrawingData = GetBarcodeDrawingData(out barRes);
                }
                barcodeDrawingData = mBarcodeDrawingData;

                // オブジェクトの描画に失敗したらEmptyを返す
                if (barcodeDrawingData.IsEmpty)
                {
                    return Size.Empty;
                }

                // バーの描画可能ビットマップを取得しておく
                if (mSymbolBitmap == null)
                {
                    // Built from mBarWidth and mBarHeight, which were clamped above, rather than
                    // from the raw arguments, so zero inputs still give a valid bitmap.
                    mSymbolBitmap = GetBarcodeImage(barcodeDrawingData, mBarWidth, mBarHeight);
                }

                // GS1-128 annotations are drawn as one line centred above or below the bars, and
                // the whole annotation string is measured to find the offset.
                if (mSymbolType == SymbolTypes.GS1128AnnotationTop || mSymbolType == SymbolTypes.GS1128AnnotationBottom)
                {
                    string barAnnotation = barcodeDrawingData.Annotation;

                    float scaleX;
                    float scaleY;
                    float offsetX;
                    GetAnnotationScaleAndOffset(barcodeDrawingData.Annotation, out scaleX, out scaleY, out offsetX);

                    // The width is one cell per character plus UCC128_ANNOTATION_CHARACTER_PITCH
                    // per gap: 10 characters with 8-pixel cells give 80 + 9 * 2 = 98. The height
                    // sign is dropped because FontSize.Height may be negative.
                    Size annotationSize = new Size(mFontSize.Width * barAnnotation.Length, Math.Abs(mFontSize.Height));
                    if (barAnnotation.Length > 1)
                    {
                        annotationSize.Width += (barAnnotation.Length - 1) * UCC128_ANNOTATION_CHARACTER_PITCH;
                    }

                    marginLeft = 0;
                    // Only a right margin is added, and only when the text is wider than the bars.
                    // Example: text 98 wide over a 90-wide bitmap gives marginRight 8, while the
                    // bars stay at x = 0.
                    marginRight = Math.Max(0, annotationSize.Width - mSymbolBitmap.Width);
                    // The text band plus UCC128_ANNOTATION_GAP goes above or below the bars. The
                    // default case cannot be reached inside this branch.
                    switch (mSymbolType)
                    {
                        case SymbolTypes.GS1128AnnotationTop:
                            marginTop = annotationSize.Height + UCC128_ANNOTATION_GAP;
                            marginBottom = 0;
                            break;
                        case SymbolTypes.GS1128AnnotationBottom:
                            marginTop = 0;
                            marginBottom = annotationSize.Height + UCC128_ANNOTATION_GAP;
                            break;
                        default:
                            marginTop = 0;
                            marginBottom = 0;
                            break;
                    }

                    if (g != null && mFont != null)
                    {
                        // The text is centred when it is narrower than the bars and otherwise
                        // starts at 0. Example: bitmap 190 and text 98 give left (190 - 98) / 2 =
                        // 46.
                        int annotationLeft = Math.Max(0, (mSymbolBitmap.Width - annotationSize.Width) / 2);

                        Point annotationPosition;
                        // marginTop > 0 identifies the top placement. Bottom text starts
                        // UCC128_ANNOTATION_GAP below the bitmap, which itself sits at y = 0 in
                        // that case.
                        if (marginTop > 0)
                        {
                            annotationPosition = new Point(annotationLeft, 0);
                        }
                        else
                        {
                            annotationPosition = new Point(annotationLeft, mSymbolBitmap.Height + UCC128_ANNOTATION_GAP);
                        }

                        // The caller's transform is saved and replaced so the glyph scale applies
                        // in device pixels. The finally restores it even if drawing throws, and
                        // the bar bitmap drawn later uses the restored transform.
                        Matrix gTransform = g.Transform;
                        try
                        {
                            g.ResetTransform();
                            g.ScaleTransform(scaleX, scaleY);
                            using (Brush brush = new SolidBrush(foreColor))
                            {
                                for (int i = 0; i < barAnnotation.Length; i++)
                                {
                                    string barAnnotationCharacter = barAnnotation.Substring(i, 1);

                                    // Character i starts i cells in; from the third character on,
                                    // (i - 1) * 2 extra pixels are added. With 8-pixel cells this
                                    // gives 0, 8, 18, 28, 38.
                                    int characterLeft = annotationPosition.X + i * mFontSize.Width;

                                    // UCC.128の場合は3文字目以降の文字間が開く
                                    if (i > UCC128_ANNOTATION_CHARACTER_PITCH - 1)
                                    {
                                        characterLeft += (i - 1) * UCC128_ANNOTATION_CHARACTER_PITCH;
                                    }

                                    Point position = new Point(characterLeft, annotationPosition.Y);
                                    // Coordinates are divided by the scale because ScaleTransform
                                    // multiplies them back. The glyph therefore lands at the
                                    // unscaled pixel position shifted by offsetX, which removes
                                    // the font's leading blank.
                                    PointF scaledPosition = new PointF((position.X + offsetX) / scaleX, position.Y / scaleY);
                                    g.DrawString(barAnnotationCharacter, mFont, brush, scaledPosition);
                                }
                            }
                        }
                        finally
                        {
                            g.Transform = gTransform;
                        }
                    }
                }
                else if (IsAnnotation)
                {
                    // アノテーション文字を描画する
                    float scaleX;
                    float scaleY;
                    float offsetX;
                    // The offset is measured on a fixed digit string rather than on the actual
                    // groups, so all digit groups share one correction.
                    GetAnnotationScaleAndOffset("1234567890", out scaleX, out scaleY, out offsetX);

                    int marginOffset;
                    // Up to four groups are used. Group 0 prints left of the bars, groups 1 and 2
                    // over the two halves, and group 3 right of the bars; only the outer groups
                    // add horizontal margins.
                    string[] annotations = barcodeDrawingData.Annotations;

                    if (annotations.Length > 0)
                    {
                        marginLeft = mFontSize.Width * annotations[0].Length;
                    }
                    else
                    {
                        marginLeft = 0;
                    }

                    // The left margin is group 0's width plus half a cell. Example: one character
                    // with 9-pixel cells gives 9 + 4 = 13, while an empty group gives no margin.
                    if (marginLeft > 0)
                    {
                        marginLeft += mFontSize.Width / 2;
                    }

                    if (annotations.Length > 3)
                    {
                        marginRight = mFontSize.Width * annotations[3].Length;
                    }
                    else
                    {
                        marginRight = 0;
                    }

                    // For odd cell widths marginOffset restores the pixel lost by halving.
                    // Example: two characters with 9-pixel cells give 18 + 4 + 1 = 23.
                    if (marginRight > 0)
                    {
                        marginRight += mFontSize.Width / 2;
                        marginOffset = mFontSize.Width % 2;
                    }
                    else
                    {
                        marginOffset = 0;
                    }
                    marginRight = marginRight + marginOffset;

                    marginTop = 0;
                    // The text overlaps the bitmap bottom by GUARD_BAR_LAP pixels, so only the
                    // rest of the font height extends below it. Example: height 20 gives
                    // marginBottom 5, and heights of 15 or less add nothing.
                    marginBottom = Math.Abs(mFontSize.Height) - GUARD_BAR_LAP;
                    marginBottom = Math.Max(0, marginBottom);

                    if (g != null && mFont != null)
                    {
                        // A sentinel below any real coordinate. A group whose characters cannot
                        // fit gets this position and is not drawn.
                        const int IRREGULAR_LEFT = int.MinValue ;       // 規則外

                        // Group positions are in drawn-area pixels. Group 1 spans from 4 modules
                        // after the left margin to 3 modules past the bitmap's middle, where group
                        // 2 starts; group 3 starts at the bitmap's right edge.
                        int firstAnnotationPositionStart = 4 * mBarWidth + marginLeft;
                        int firstAnnotationPositionEnd = mSymbolBitmap.Width / 2 + 3 * mBarWidth + marginLeft;

                        int secondAnnotationPositionStart = mSymbolBitmap.Width + marginLeft;

                        // These are the widths available to groups 1 and 2, and both reduce to
                        // about half the bitmap minus 7 modules. Example: bitmap 190, bar width 2
                        // and marginLeft 13 give start 21 and end 114, then 114 - 21 - 12 = 81 and
                        // 190 - 114 - 8 + 13 = 81.
                        int firstAnnotationPositionMax = firstAnnotationPositionEnd - firstAnnotationPositionStart - 3 * mBarWidth * 2;
                        int secondAnnotationPositionMax = (mSymbolBitmap.Width - firstAnnotationPositionEnd - 4 * mBarWidth) + marginLeft;

                        Matrix gTransform = g.Transform;
                        try
                        {
                            g.ResetTransform();
                            g.ScaleTransform(scaleX, scaleY);

                            // All groups share one baseline GUARD_BAR_LAP above the bitmap bottom,
                            // so the digits sit inside the guard band.
                            int firstAnnotationPositionY = mSymbolBitmap.Height - GUARD_BAR_LAP;

                            // At most four groups are drawn; further array elements are ignored.
                            int renderAnnotationCount = Math.Min(4, barcodeDrawingData.Annotations.Length);
                            using (Brush brush = new SolidBrush(foreColor))
                            {
                                for (int j = 0; j < renderAnnotationCount; j++)
                                {
                                    string annotation = barcodeDrawingData.Annotations[j];

                                    for (int i = 0, l = annotation.Length; i < l; i++)
                                    {
                                        int annotationPositionX;
                                        switch (j)
                                        {
                                            // Group 0 starts at x = 0, inside the left margin.
                                            // default only receives j = 0, since j never exceeds
                                            // 3.
                                            default:
                                                annotationPositionX = mFontSize.Width * i;
                                                break;
                                            case 1:
                                                annotationPositionX = firstAnnotationPositionStart + mFontSize.Width * i;

                                                if (l - 1 > 0)
                                                {
                                                    // The extra pitch spreads the group across its
                                                    // available width. Example: 6 characters of 9 pixels
                                                    // in 81 give (81 - 54) / 5 = 5.4, so character i
                                                    // sits at start + 9i + round(5.4i), with midpoints
                                                    // rounded away from zero.
                                                    float annotationPostionPitchExceed = (firstAnnotationPositionMax - mFontSize.Width * l) / ((float)(l - 1));

                                                    // If the pitch would fall below a third of a cell,
                                                    // the position becomes the sentinel. With 9-pixel
                                                    // cells the integer 9 / 3 makes the test 9 + exceed
                                                    // < 3, i.e. exceed < -6. The test does not depend on
                                                    // i, so the whole group is skipped, and a
                                                    // one-character group skips spreading and uses its
                                                    // start.
                                                    if (mFontSize.Width + annotationPostionPitchExceed < mFontSize.Width/3)
                                                    {
                                                        annotationPositionX = IRREGULAR_LEFT;
                                                    }
                                                    else
                                                    {
                                                        annotationPositionX += (int)Math.Round(annotationPostionPitchExceed * i, 0, MidpointRounding.AwayFromZero);
                                                    }
                                                }
                                                break;
                                            case 2:
                                                // Group 2 uses the same spreading, starting at
                                                // firstAnnotationPositionEnd and using its own
                                                // available width.
                                                annotationPositionX = firstAnnotationPositionEnd + mFontSize.Width * i;

                                                if (l - 1 > 0)
                                                {
                                                    float annotationPostionPitchExceed = (secondAnnotationPositionMax - mFontSize.Width * l) / ((float)(l - 1));

                                                    if (mFontSize.Width + annotationPostionPitchExceed < mFontSize.Width / 3)
                                                    {
                                                        annotationPositionX = IRREGULAR_LEFT;
                                                    }
                                                    else
                                                    {
                                                        annotationPositionX += (int)Math.Round(annotationPostionPitchExceed * i, 0, MidpointRounding.AwayFromZero);
                                                    }
                                                }
                                                break;
                                            case 3:
                                                // Group 3 is right-aligned in the right margin, then
                                                // shifted back by marginOffset. Example: cell 9, two
                                                // characters and marginRight 23 give x = secondStart
                                                // + 5 + 9i - 1, leaving 4 pixels after the bars.
                                                annotationPositionX = secondAnnotationPositionStart + (marginRight - (mFontSize.Width * l)) + mFontSize.Width * i - marginOffset;
                                                break;
                                        }

                                        // Only positions above the sentinel are drawn.
                                        if (annotationPositionX > IRREGULAR_LEFT)
                                        {
                                            string barAnnotation = annotation[i].ToString();

                                            Point position = new Point(annotationPositionX, firstAnnotationPositionY);
                                            PointF scaledPosition = new PointF((position.X + offsetX) / scaleX, position.Y / scaleY);
                                            g.DrawString(barAnnotation, mFont, brush, scaledPosition);
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            g.Transform = gTransform;
                        }
                    }
                }
                else
                {
                    // Plain symbols add no margins, so the drawn area is just the bitmap.
                    marginLeft = 0;
                    marginRight = 0;
                    marginTop = 0;
                    marginBottom = 0;
                }

                if (g != null)
                {
                    // バーを描画する
                    ImageAttributes ia = new ImageAttributes();
                    // The 1bpp bitmap holds only black and white. White is mapped to transparent
                    // so the background shows through, and black is mapped to foreColor.
                    ColorMap cm0 = new ColorMap();
                    cm0.OldColor = Color.White;
                    cm0.NewColor = Color.Transparent;
                    ColorMap cm1 = new ColorMap();
                    cm1.OldColor = Color.Black;
                    cm1.NewColor = foreColor;
                    ColorMap[] cm = { cm0, cm1 };
                    ia.SetRemapTable(cm, ColorAdjustType.Bitmap);

                    // mSymbolBitmapはビットマップ実体のサイズ、destRectは描画先のサイズなので、
                    // 2つのサイズが異なる場合拡大コピーになる
                    Rectangle destRect = new Rectangle(marginLeft, marginTop, mSymbolBitmap.Width, mSymbolBitmap.Height);
                    // The bitmap is placed at (marginLeft, marginTop) under the caller's restored
                    // transform, so left or top annotation margins push the bars right or down.
                    g.DrawImage(mSymbolBitmap, destRect, 0, 0, mSymbolBitmap.Width, mSymbolBitmap.Height, GraphicsUnit.Pixel, ia);
                }

                // Fitting path only: the bar width becomes the whole number of pixels per module
                // that fits. Example: target width 300, margins 13 and 23 and a trial bitmap 95
                // wide give (300 - 36) / 95 = 2. GS1-128 divides the full width and ignores its
                // right margin.
                if (barWidth <= 0)
                {
                    switch (mSymbolType)
                    {
                        case SymbolTypes.GS1128AnnotationTop:
                        case SymbolTypes.GS1128AnnotationBottom:
                            barWidth = size.Width / mSymbolBitmap.Width;
                            break;
                        default:
                            barWidth = (size.Width - marginLeft - marginRight) / mSymbolBitmap.Width;
                            break;
                    }
                    barWidth = Math.Max(1, barWidth);
                }
                if (barHeight <= 0)
                {
                    // Height fitting subtracts the vertical margins. When the guard band is added
                    // below the bars, its 20 rows are also subtracted so that the bitmap plus
                    // margins fit. Example: target 100 with marginBottom 5 gives 100 - 5 - 20 =
                    // 75.
                    barHeight = (size.Height - marginTop - marginBottom);
                    if (IsGuardBar && IsBarHeightIncludingGuardBar == false)
                    {
                        barHeight -= 20;
                    }

                    // バーの高さは基本的に最低1でいいが、ガードバー付のタイプの場合は強制的に21
                    if (IsGuardBar && IsBarHeightIncludingGuardBar)
                    {
                        // 後で20差し引くから21で最低1になる
                        barHeight = Math.Max(barHeight, 21);
                    }
                    else
                    {
                        barHeight = Math.Max(barHeight, 1);
                    }
                }

                // The returned size comes from the bitmap built in this call. On the fitting path
                // it therefore reflects the one-pixel trial bitmap, not the fitted bar sizes.
                Size drawingSize = mSymbolBitmap.Size;
                drawingSize.Width += marginLeft + marginRight;
                drawingSize.Height += marginTop + marginBottom;

                // Barの幅と高さは、変更されてなければ再描画不要
                if (mBarWidth != barWidth)
                {
                    mBarWidth = barWidth;
                    mSymbolBitmap = null;
                }
                if (mBarHeight != barHeight)
                {
                    mBarHeight = barHeight;
                    mSymbolBitmap = null;
                }

                // Barの開始位置は描画毎に毎回変化する
                mBarRelativePosition = new Point(marginLeft, marginTop);

                return drawingSize;
            }
        }

        /// <summary>
        /// バーのビットパターンに基づいてビットマップを作る。
        /// </summary>
        /// <param name="barcodeDrawingData">バーコードの描画データ</param>
        /// <param name="barWidth">バーの幅</param>
        /// <param name="barHeight">ガードバーを除いたバーの高さ</param>
        /// <returns>生成されたビットマップ</returns>
        private Bitmap GetBarcodeImage(BarcodeDrawingData barcodeDrawingData, int barWidth, int barHeight)
        {
            int bitmapBarHeight = barHeight;

            // Two heights are tracked: the bitmap height and the rows given to data bars. With the
            // guard band included, bars get barHeight - 20 (at least 1) in a barHeight-tall
            // bitmap; otherwise the bitmap grows by 20. Example: barHeight 50 gives bars in rows 0
            // to 29 of 50, or rows 0 to 49 of 70.
            int drawingBarHeight = bitmapBarHeight;
            if (IsGuardBar)
            {
                if (IsBarHeightIncludingGuardBar)
                {
                    // In this mode Draw raises mBarHeight to at least 21, so the 20 guard rows
                    // under the bars stay inside the bitmap.
                    drawingBarHeight -= GUARD_BAR_LAP + 5;
                    drawingBarHeight = Math.Max(drawingBarHeight, 1);
                }
                else
                {
                    bitmapBarHeight += GUARD_BAR_LAP + 5;
                }
            }

            // The width is one pixel column per module times the bar width, so 95 bits at bar
            // width 2 give 190 pixels. The 1bpp indexed format keeps only the black and white that
            // Draw later remaps.
            Bitmap symbolBitmap = new Bitmap(barcodeDrawingData.BitLength * barWidth, bitmapBarHeight, PixelFormat.Format1bppIndexed);

            using (Bitmap2 symbolBitmap2 = new Bitmap2(symbolBitmap))
            {
                // The bitmap starts all white, and SetBarPixel paints only set bits black.
                symbolBitmap2.Fill(Color.White);

                SetBarPixel(symbolBitmap2, barcodeDrawingData.DataBits, barcodeDrawingData.BitLength, barWidth, 0, drawingBarHeight);
                
                if (IsGuardBar)
                {
                    // Guard bits fill the 20 rows directly below the data bars.
                    SetBarPixel(symbolBitmap2, barcodeDrawingData.GuardBarBits, barcodeDrawingData.BitLength, barWidth, drawingBarHeight, GUARD_BAR_LAP + 5);
                }
            }
            // The Bitmap2 wrapper is disposed at the end of the using block, before the bitmap is
            // returned.
            return symbolBitmap;
        }

        /// <summary>
        /// バーの描画可能ビットマップにビットパターンを設定する。
        /// </summary>
        /// <param name="bitmap2">描画先のビットマップ</param>
        /// <param name="barBits">バーのビットパターン</param>
        /// <param name="bitCount">ビット数</param>
        /// <param name="barWidth">バーの幅</param>
        /// <param name="top">描画開始位置の上端</param>
        /// <param name="height">描画する高さ</param>
        private static void SetBarPixel(Bitmap2 bitmap2, byte[] barBits, int bitCount, int barWidth, int top, int height)
        {
            // The same bit row is painted into height consecutive rows starting at top. Bits are
            // read most significant first, and each is widened to barWidth pixels. Example:
            // bitCount 11 reads all of byte 0 then the top 3 bits of byte 1, and with barWidth 2 a
            // set first bit blackens x = 0 and 1.
            for (int i = 0; i < height; ++i)
            {
                int x = 0;
                int y = top + i;
                // The count is rounded up to whole bytes, so barBits must hold at least that many
                // bytes.
                int byteCount = bitCount / 8;
                if (bitCount % 8 != 0)
                {
                    byteCount++;
                }
                for (int j = 0; j < byteCount; j++)
                {
                    byte barBit = barBits[j];
                    byte mask = 0x80;
                    for (int k = 0; k < 8; k++)
                    {
                        // Reading stops inside the last byte once bitCount bits are used, so
                        // padding bits are never drawn.
                        if (j * 8 + k >= bitCount)
                        {
                            break;
                        }
                        for (int l = 0; l < barWidth; l++)
                        {
                            if ((barBit & mask) != 0)
                            {
                                bitmap2.SetPixel(x, y, Color.Black);
                            }
                            // x advances for clear bits too, so white modules keep their width.
                            x++;
                        }
                        mask >>= 1;
                    }
                }
            }
        }

        /// <summary>
        /// アノテーション部描画に必要な値を取得する。
        /// </summary>
        /// <param name="annotationString">アノテーション文字列</param>
        /// <param name="scaleX">横方向の倍率</param>
        /// <param name="scaleY">縦方向の倍率</param>
        /// <param name="offsetX">横方向のオフセット補正値</param>
        private void GetAnnotationScaleAndOffset(string annotationString, out float scaleX, out float scaleY, out float offsetX)
        {
            // Without a font all outputs are zero. Draw skips text drawing when mFont is null, so
            // these zeros are not used as divisors there.
            if (mFont == null)
            {
                scaleX = 0;
                scaleY = 0;
                offsetX = 0;
                return;
            }

            TEXTMETRIC textMetrics = new TEXTMETRIC();
            // A 1x1 bitmap supplies a device context used only for measuring.
            using (Bitmap imageBitmap = new Bitmap(1, 1))
            {
                using (Graphics imageGraphics = Graphics.FromImage(imageBitmap))
                {
                    // Display units are used while the HDC is taken, and the unit is switched to
                    // pixels before the GDI+ measurements below.
                    imageGraphics.PageUnit = GraphicsUnit.Display;
                    // While the HDC is held the Graphics object cannot be used, so it is released
                    // in finally before MeasureString runs.
                    IntPtr gChi = imageGraphics.GetHdc();
                    try
                    {
                        // ToHfont creates a new GDI font handle owned by this method, which is why
                        // DeleteObject runs in the finally.
                        IntPtr hFont = mFont.ToHfont();
                        IntPtr hOldFont = IntPtr.Zero;
                        try
                        {
                            // The previous object of the device context is restored before the
                            // font handle is deleted.
                            hOldFont = SelectObject(gChi, hFont);
                            GetTextMetrics(gChi, out textMetrics);
                        }
                        finally
                        {
                            // SelectObject returns zero on failure, and then there is nothing to
                            // restore.
                            if (hOldFont != IntPtr.Zero)
                            {
                                SelectObject(gChi, hOldFont);
                            }
                            DeleteObject(hFont);
                        }
                    }
                    finally
                    {
                        imageGraphics.ReleaseHdc(gChi);
                    }
                    imageGraphics.PageUnit = GraphicsUnit.Pixel;

                    // オフセット補正値を算出
                    SizeF annotationBarSize = imageGraphics.MeasureString(annotationString, mFont);
                    // One range covering the whole string; its bounds give the left edge of the
                    // first glyph.
                    CharacterRange[] characterRange = new CharacterRange[] { new CharacterRange(0, annotationString.Length) };
                    RectangleF layoutRect = new RectangleF(0f, 0f, annotationBarSize.Width, annotationBarSize.Height);
                    StringFormat stringFormat = new StringFormat();
                    stringFormat.SetMeasurableCharacterRanges(characterRange);

                    // StringFormatにある限界値を超える文字列を渡すと、欠損した矩形が返る
                    // https://msdn.microsoft.com/ja-jp/library/system.drawing.stringformat.measurablecharacterranges(v=vs.110).aspx

                    RectangleF measureResultRect=imageGraphics.MeasureCharacterRanges(annotationString, mFont, layoutRect, stringFormat)[0].GetBounds(imageGraphics);
                    offsetX = -measureResultRect.X;
                }

            }

            // Windowsが古い場合への対応用、外字幅を使用するフラグがオンの場合は外字幅から補正値を算出
            float textMetricsAveCharWidth;
            // Whichever width is chosen becomes the divisor of the horizontal scale, so one
            // character of the font spans one annotation cell.
            if (this.mIsUsedAveCharWidth)
            {
                textMetricsAveCharWidth = textMetrics.tmAveCharWidth;
            }
            else
            {
                textMetricsAveCharWidth = textMetrics.tmMaxCharWidth;
            }

            // scaleX maps the chosen character width to the cell width, and scaleY maps tmHeight
            // to the absolute cell height. Example: cell 8 x -16 with tmMaxCharWidth 10 and
            // tmHeight 20 gives 0.8 and 0.8.
            scaleX = mFontSize.Width / textMetricsAveCharWidth;
            scaleY = Math.Abs(mFontSize.Height) / (float)textMetrics.tmHeight;

            // offsetX was measured at the font's own size, so it is scaled to match the glyphs as
            // drawn.
            offsetX = offsetX * scaleX;
        }

        #endregion
    }
}
