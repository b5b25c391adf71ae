/*
 * Supplies the helper steps a body-command builder uses while turning design objects into printer
 * command bytes. These steps map coordinates for rotation, measure the printed extent of
 * printer-font text, check barcode guard bars and complete check digits, and split Security QR
 * data at a separator. They also replay pregenerated or cached SBPL commands into m_oBodyCommand.
 * Each replayed command takes the locate template found by key in m_oReplaceFormatList, turns '^'
 * into ESC, fills it through ReplaceLocateCommand and follows it with stored binary bytes. Cache
 * entries are recorded from the last item of SBPLCacheDataList into the Previous dictionaries, and
 * replays read the Diversion dictionaries, keyed by design object and a string key. Hard failures
 * are raised as BodyCommandBuilderException with a Const.Exception code, while the check-digit and
 * bad-bitmap helpers swallow errors and fall back to a default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using LanbeVo.Barcode;

namespace TELRIVIA.MLV5.Common.Print
{
    public partial class BodyCommandBuilder : CommandBuilder
    {
        #region 定数
        /// <summary>
        /// 例外メッセージ
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Error codes used as the message of BodyCommandBuilderException; a caller sees the
            /// code string itself, such as E_GetVariable when a text object's variable cannot be
            /// found, rather than readable text.
            /// </summary>
            public struct Exception
            {
                public const string E_NotSupportCommand     = "E_NotSupportCommand";
                public const string E_GetCommand            = "E_GetCommand";
                public const string E_GetFont               = "E_GetFont";
                public const string E_NotSupportSymbol      = "E_NotSupportSymbol";
                public const string E_GetVariable           = "E_GetVariable";
                public const string E_InputGraphic          = "E_InputGraphic";
                public const string E_ConvertGraphic        = "E_ConvertGraphic";
                public const string E_OutsidePaper          = "E_OutsidePaper";
                public const string E_ReplaceBodyParm       = "E_ReplaceBodyParm";
                public const string E_WindowsFontCmp        = "E_WindowsFontCmp";
                public const string E_BadBitmapDetected     = "E_BadBitmapDetected";
                public const string E_RFIDVariableData      = "E_RFIDVariableData";
            }
            /// <summary>
            /// ボディコマンド置換用のKey
            /// </summary>
            public struct BodyKey
            {
                /// <summary>
                /// Lookup keys for command templates held in m_oReplaceFormatList; Locate is the
                /// template the replay methods fetch, convert '^' to ESC in, and fill through
                /// ReplaceLocateCommand before appending stored body bytes.
                /// </summary>
                public const string Locate                  = "&Locate&";           // ロケート+回転
                public const string Graphic                 = "Graphic";            // 画像
                public const string VerticalLine            = "VerticalLine";       // 垂線
                public const string HorizontalLine          = "HorizontalLine";     // 水平線
                public const string Rectangle               = "Rectangle";          // 長方形
                public const string Triangle                = "Triangle";           // 三角形
                public const string Arc                     = "Arc";                // 円弧
                public const string Reverse                 = "Reverse";            // 反転
                public const string RedArea                 = "RedArea";            // レッドアイ
                public const string Rfid                    = "RFID";               // RFID
            }
            /// <summary>
            /// ボディコマンド置換用の置換文字列
            /// </summary>
            public struct BodyParam
            {
                /// <summary>
                /// Bracketed tokens that the summary describes as replacement strings for
                /// body-command templates; each value is the token text itself, brackets included.
                /// </summary>
                public const string Rotate                  = "[Rotate]";
                public const string Vertical                = "[Vertical]";
                public const string Horizontal              = "[Horizontal]";
                public const string Pitch                   = "[Pitch]";
                public const string ExpandX                 = "[ExpandX]";
                public const string ExpandY                 = "[ExpandY]";
                public const string Newline                 = "[Newline]";
                public const string SameSheet               = "[SameSheet]";
                public const string CountValue              = "[CountValue]";
                public const string CounterLength           = "[CounterLength]";
                public const string InvalidLength           = "[InvalidLength]";
                public const string DecimalHex              = "[DecimalHex]";
                public const string Smoothing               = "[Smoothing]";
                public const string Width                   = "[Width]";
                public const string Height                  = "[Height]";
                public const string MuliScalableWidth       = "[MuliScalableWidth]";
                public const string MuliScalableHeight      = "[MuliScalableHeight]";
                public const string Decoration              = "[Decoration]";
                public const string BarExpand               = "[BarExpand]";
                public const string BarHeight               = "[BarHeight]";
                public const string NarrowSpace             = "[NarrowSpace]";
                public const string WideSpace               = "[WideSpace]";
                public const string NarrowBar               = "[NarrowBar]";
                public const string WideBar                 = "[WideBar]";
                public const string Description             = "[Description]";
                public const string Explanation             = "[Explanation]";
                public const string Code93DataLength        = "[Code93DataLength]";
                public const string StartCode               = "[StartCode]";
                public const string DescriptionPos          = "[DescriptionPos]";
                public const string Segment                 = "[Segment]";
                public const string ModuleWidth             = "[ModuleWidth]";
                public const string ModuleHeight            = "[ModuleHeight]";
                public const string SecurityLevel           = "[SecurityLevel]";
                public const string DataCodeword            = "[DataCodeword]";
                public const string MicroPdfDataCodeword    = "[MicroPdfDataCodeword]";
                public const string SymbolLines             = "[SymbolLines]";
                public const string Truncate                = "[Truncate]";
                public const string CellSizeX               = "[CellSizeX]";
                public const string CellSizeY               = "[CellSizeY]";
                public const string CellNumber              = "[CellNumber]";
                public const string CellLines               = "[CellLines]";
                public const string ErrorCollectionLevel    = "[ErrorCollectionLevel]";
                public const string MicroQRErrorCollectionLevel = "[MicroQRErrorCollectionLevel]";
                public const string RMQRErrorCollectionLevel    = "[RMQRErrorCollectionLevel]";
                public const string RowFixed                = "[RowFixed]";
                public const string CellSize                = "[CellSize]";
                public const string DataMode                = "[DataMode]";
                public const string CipherKey               = "[CipherKey]";
                public const string CipherDataMode          = "[CipherDataMode]";
                public const string CipherLength            = "[CipherLength]";
                public const string Cipher                  = "[Cipher]";
                public const string Mode                    = "[Mode]";
                public const string ServiceClass            = "[ServiceClass]";
                public const string CountryCode             = "[CountryCode]";
                public const string PostCode                = "[PostCode]";
                public const string DataLength              = "[DataLength]";
                public const string DataLengthDataMatrix    = "[DataLengthDataMatrix]";
                public const string DataLengthGS1DataMatrix = "[DataLengthGS1DataMatrix]";
                public const string LineWidth               = "[LineWidth]";
                public const string LineLength              = "[LineLength]";
                public const string LineWidthX              = "[LineWidthX]";
                public const string LineWidthY              = "[LineWidthY]";
                public const string LineLengthY             = "[LineLengthY]";
                public const string LineLengthX             = "[LineLengthX]";
                public const string ReverseWidth            = "[ReverseWidth]";
                public const string ReverseHeight           = "[ReverseHeight]";
                public const string GraphicWidth            = "[GraphicWidth]";
                public const string GraphicHeight           = "[GraphicHeight]";
                public const string Bitmap                  = "[Bitmap]";
                public const string Radius                  = "[Radius]";
                public const string ArcLineWidth            = "[ArcLineWidth]";
                public const string ArcType                 = "[ArcType]";
                public const string ArcGrayscale            = "[ArcGrayscale]";
                public const string SideLength              = "[SideLength]";
                public const string TriangleLineWidth       = "[TriangleLineWidth]";
                public const string BaseLength              = "[BaseLength]";
                public const string TriangleGrayscale       = "[TriangleGrayscale]";
                public const string HeadBlock               = "[HeadBlock]";
                public const string VerticalStart           = "[VerticalStart]";
                public const string VerticalEnd             = "[VerticalEnd]";
                public const string InletType               = "[InletType]";
                public const string ErrorDisregard          = "[ErrorDisregard]";
                public const string RfidDataLength          = "[RfidDataLength]";
                public const string EPCEncode               = "[EPCEncode]";
                public const string RfidWsb                 = "[RfidWsb]";
                public const string RfidEpcData             = "[RfidEpcData]";
                public const string RfidUsrData             = "[RfidUsrData]";
                public const string RfidLc2                 = "[RfidLc2]";
                public const string RfidApw                 = "[RfidApw]";
                public const string RfidKpw                 = "[RfidKpw]";
                public const string RfidFsw                 = "[RfidFsw]";
                public const string Data                    = "[Data]";
                public const string Version                 = "[Version]";
                public const string InputCharacterCode      = "[InputCharacterCode]";
                public const string MultilingualCharacterSet = "[MultilingualCharacterSet]";
                public const string ScalableCharacterSet   = "[ScalableCharacterSet]";
                public const string Modification           = "[Modification]";
            }
            /// <summary>
            /// ボディコマンド置換の追加文字列
            /// </summary>
            public struct AnyCommandSubKey
            {
                /// <summary>
                /// Sub-key names that match, one for one, the flags of ReplaceAnyCommandParam;
                /// BodyCommandFormat carries a SubKey beside its Key, although
                /// ArrayOfBodyCommandFormat.GetCommand selects by Key alone.
                /// </summary>
                public const string Newline                 = "Newline";
                public const string Counter                 = "Counter";
                public const string Prop                    = "Prop";
                public const string TwoColor                = "TwoColor";
                public const string Description             = "Description";
                public const string SQRCipherManual         = "SQRCipherManual";
                public const string SQRCipherAuto           = "SQRCipherAuto";
                public const string MaxiMode2or3            = "MaxiMode2or3";
            }
            /// <summary>
            /// 画像コマンド置換の追加文字列
            /// </summary>
            public struct GraphicCommandSubKey
            {
                /// <summary>
                /// Sub-key for graphic commands; like the AnyCommandSubKey names it fits the SubKey
                /// slot of BodyCommandFormat.
                /// </summary>
                public const string IsGraphicCommandConvert = "IsGraphicCommandConvert";
            }
        }
        #endregion

        #region コマンド基本作成順 No.1 オブジェクトの座標のディザリング/エラー補正を行います。(対象オブジェクト →　Graphicのみ)
        /// <summary>
        /// オブジェクトの座標を印字用に変換
        /// </summary>
        /// <param name="eRotation"></param>
        /// <param name="oBasePoint"></param>
        /// <param name="oPoint"></param>
        /// <returns></returns>
        public static IntPoint TransformPoint(EnumRotation eRotation, IntPoint oBasePoint, IntPoint oPoint)
        {
            // Angle in degrees for the GDI+ matrix; it stays 0 for any rotation value not matched
            // below, which leaves the point unchanged.
            float nAngle = 0;

            switch (eRotation)
            {
                case EnumRotation.Rotation0:
                    nAngle = 0;
                    break;

                // Rotation90 uses 270 degrees and Rotation270 uses 90, the reverse of the matrix's
                // positive direction. Around base (0,0), point (10,0) becomes (0,-10) at 270
                // degrees, (0,10) at 90 degrees and (-10,0) at 180.
                case EnumRotation.Rotation90:
                    nAngle = 270;
                    break;

                case EnumRotation.Rotation180:
                    nAngle = 180;
                    break;

                case EnumRotation.Rotation270:
                    nAngle = 90;
                    break;

                default:
                    break;
            }

            // RotateAt rotates about the base point, so the base point maps to itself and every
            // other point keeps its distance from it.
            System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
            m.RotateAt(nAngle, new System.Drawing.PointF(oBasePoint.X, oBasePoint.Y));

            // TransformPoints works on an array, so the single point is wrapped; the integer Point
            // overload returns integer coordinates, which are copied into the IntPoint.
            System.Drawing.Point[] pp =
            {
                new System.Drawing.Point(oPoint.X, oPoint.Y),
            };
            m.TransformPoints(pp);

            return new IntPoint(pp[0].X, pp[0].Y);
        }
        #endregion

        #region コマンド基本作成順 No.2
        /// <summary>
        /// テキストオブジェクトの文字列長さを取得（バイト単位）
        /// </summary>
        /// <param name="oText"></param>
        /// <returns></returns>
        private int GetTextMaxDataLength(TELRIVIA.MLV5.Common.Design.Data.Text oText)
        {
            // Stays 0 for fixed data, so LibUI.GetTextObjectDataLength works from the text object
            // alone; for variable data it becomes the declared Length of the variable.
            int nDataLength = 0;    // 文字列の長さ

            if (oText.DataType == EnumDataType.Variable)
            {
                VariableItem oVariableItem = null;

                // Local references are resolved in the layout file's variables, all others in the
                // global file's; if the chosen file is null the item stays null and the method
                // throws below.
                if (oText.VariableReference == Variable.EnumVariableReference.Local)
                {
                    if (m_oLayoutFile != null)
                    {
                        oVariableItem = m_oLayoutFile.Variables.GetVariable(oText.VariableNumber);
                    }
                }
                else
                {
                    if (m_oGlobalFile != null)
                    {
                        oVariableItem = m_oGlobalFile.Variables.GetVariable(oText.VariableNumber);
                    }
                }
                // A variable that cannot be found raises E_GetVariable instead of falling back to
                // a length of 0.
                if (oVariableItem == null)
                {
                    // 変数がありません
                    throw new BodyCommandBuilderException(Const.Exception.E_GetVariable);
                }

                nDataLength = oVariableItem.Length;
            }

            // The printer encoding is passed because the summary gives the result in bytes, and
            // byte counts depend on the encoding.
            return LibUI.GetTextObjectDataLength(oText, nDataLength, m_oPrinterEncoding.Encoding);
        }

        /// <summary>
        /// プリンタフォント設定の実際のスムージング状態を取得します
        /// </summary>
        /// <returns>true スムージング有効 / false 機能無効 or プリンタが対象フォントに対して機能非対応</returns>
        private bool IsActualSmoothing(TELRIVIA.MLV5.Common.Printer.Font oPrinterFont, TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings)
        {
            // The design flag and the printer's support for this font model and size must both
            // hold; when the flag is false the && short-circuits and the printer is not queried.
            return oPrinterFontSettings.IsSmoothing
                && m_oPrinter.PrinterInfo.CanSmoothing(oPrinterFont.FontBasic.Model, oPrinterFontSettings.FontHeight, oPrinterFontSettings.FontWidth);
        }
        /// <summary>
        /// プリンタフォント設定の実際の倍角状態を取得します
        /// </summary>
        /// <returns>true 倍角有効 / false 機能無効 or プリンタが対象フォントに対して機能非対応</returns>
        private bool IsActualBold(TELRIVIA.MLV5.Common.Printer.Font oPrinterFont, TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings)
        {
            // Same pattern as smoothing: bold applies only if the printer accepts it for this font
            // model at this height and width.
            return oPrinterFontSettings.IsBold
                && m_oPrinter.PrinterInfo.CanBold(oPrinterFont.FontBasic.Model, oPrinterFontSettings.FontHeight, oPrinterFontSettings.FontWidth);
        }
        /// <summary>
        /// プリンタフォント設定の実際の縦倍角状態を取得します
        /// </summary>
        /// <returns>true 縦倍角有効 / false 機能無効 or プリンタが対象フォントに対して機能非対応</returns>
        private bool IsActualVertical(TELRIVIA.MLV5.Common.Printer.Font oPrinterFont, TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings)
        {
            // Vertical support depends only on the font model, not on size; GetPrinterFontRealSize
            // uses the result to choose between its horizontal and vertical measuring branches.
            return oPrinterFontSettings.IsVertical
                && m_oPrinter.PrinterInfo.CanVertical(oPrinterFont.FontBasic.Model);
        }
        /// <summary>
        /// プリンタフォント設定の実際のプロポーショナル状態を取得します
        /// </summary>
        /// <returns>true プロポーショナル有効 / false 機能無効 or プリンタが対象フォントに対して機能非対応</returns>
        private bool IsActualProportional(TELRIVIA.MLV5.Common.Printer.Font oPrinterFont, TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oPrinterFontSettings)
        {
            // Proportional support depends only on the font model; when it holds, per-character
            // widths come from m_oMLEdit instead of a fixed cell width.
            return oPrinterFontSettings.IsProportional
                && m_oPrinter.PrinterInfo.CanProportional(oPrinterFont.FontBasic.Model);
        }
        /// <summary>
        /// プリンタフォントの文字列の実幅、実高さを計算します
        /// </summary>
        /// <param name="oSettings">プリンタフォント設定</param>
        /// <param name="oFont"></param>
        /// <param name="sDesignObjectData"></param>
        /// <param name="nPitch"></param>
        /// <param name="nExpandX"></param>
        /// <param name="nExpandY"></param>
        /// <param name="eRotation">回転</param>
        /// <param name="nRealWidth">戻り値 実幅</param>
        /// <param name="nRealHeight">戻り値 実高さ</param>
        private void GetPrinterFontRealSize(TELRIVIA.MLV5.Common.Design.Data.PrinterFontSettings oSettings, TELRIVIA.MLV5.Common.Printer.Font oFont, string sDesignObjectData, int nPitch, int nExpandX, int nExpandY, TELRIVIA.MLV5.Common.Design.EnumRotation eRotation, out int nRealWidth, out int nRealHeight, out int nOffsetX, out int nOffsetY)
        {
            // Offsets stay 0 in horizontal layout; only the vertical branch sets one of them, and
            // which one depends on rotation.
            nOffsetX = 0;
            nOffsetY = 0;

            string sData = sDesignObjectData;

            bool bVertical = IsActualVertical(oFont, oSettings);
            bool bIsProportional = IsActualProportional(oFont, oSettings);

            // Extra spacing added once for every '\r'; it is 0 when line feed is off.
            int nLineFeedPitch = 0;
            if (oSettings.IsLineFeed)
            {
                nLineFeedPitch = oSettings.LineFeedPitch;
            }
            // Outline sizes apply to every font type except Ank, OcrA, OcrB and Kanji, which use
            // the PrinterFont cell instead.
            int nOutlineWidth = oSettings.FontOutlineWidth;
            int nOutlineHeight = oSettings.FontOutlineHeight;
            bool bIsXxxRecsVariableWidth = false;   // XXx00レコードの横方向可変

            double nPrintWidth = 0;
            double nPrintHeight = 0;

            // Only a PrinterFont item supplies cell dimensions; for any other item the print width
            // and height remain 0.
            if (oFont.Item is TELRIVIA.MLV5.Common.Printer.PrinterFont)
            {
                nPrintWidth = (oFont.Item as TELRIVIA.MLV5.Common.Printer.PrinterFont).Width;
                // The Kanji cell width is halved so the loop can treat it as a single-byte cell
                // and double it again for each multi-byte character. For example, a 24-wide Kanji
                // cell becomes 12, and a two-byte character then adds 12 * 2 * nExpandX.
                if (oFont.FontBasic.Type == EnumFontTypes.Kanji)
                {
                    nPrintWidth = nPrintWidth / 2;
                }
                nPrintHeight = (oFont.Item as TELRIVIA.MLV5.Common.Printer.PrinterFont).Height;
            }

            if (bVertical == false)
            {
                // 横並びの場合

                double nWidth = 0;          // 幅
                double nMaxWidth = 0;       // 最大の幅
                double nHeight = 0;         // 総高さ
                double nCharHeight;

                // Bitmap fonts scale the cell height by the vertical expansion, while outline-type
                // fonts use the outline height unscaled; a cell height of 20 with nExpandY 2 gives
                // 40 per line.
                if (oFont.FontBasic.Type == EnumFontTypes.Ank
                    || oFont.FontBasic.Type == EnumFontTypes.OcrA
                    || oFont.FontBasic.Type == EnumFontTypes.OcrB
                    || oFont.FontBasic.Type == EnumFontTypes.Kanji
                    )
                {
                    nCharHeight = nPrintHeight * nExpandY;
                }
                else
                {
                    nCharHeight = nOutlineHeight;
                }
                nHeight += nCharHeight;

                // Walks the text once, tracking the current line width and the widest line so far.
                // A '\r' closes a line, and '\n' is skipped, so "\r\n" is one break and a lone
                // '\n' adds nothing. Example: Ank cell 10x20, expand 2x2, pitch 1, no line feed,
                // non-proportional, text "AB\rC". Height is 40+40=80, line one is 20+2+20=42 and
                // line two is 20, so the result is 42x80.
                for (int i = 0; i < sData.Length; i++)
                {
                    if (sData[i] == '\r')
                    {
                        if (nWidth > nMaxWidth)
                        {
                            nMaxWidth = nWidth;
                        }
                        nWidth = 0;

                        nHeight += nLineFeedPitch;
                        nHeight += nCharHeight;
                    }
                    else if (sData[i] == '\n')
                    {
                        continue;
                    }
                    else
                    {
                        switch (oFont.FontBasic.Type)
                        {
                            case EnumFontTypes.Ank:
                            case EnumFontTypes.OcrA:
                            case EnumFontTypes.OcrB:
                            case EnumFontTypes.Kanji:
                                if (bIsProportional)
                                {
                                    // Pitch goes only between characters, never before the first
                                    // one on a line, and for bitmap fonts it is scaled by the
                                    // horizontal expansion.
                                    if (nWidth > 0)
                                    {
                                        nWidth += nExpandX * nPitch;
                                    }
                                    // In proportional mode m_oMLEdit measures each character
                                    // against the expanded cell width.
                                    nWidth += m_oMLEdit.GetXxxFontSize(sData.Substring(i, 1), (int)nPrintWidth * nExpandX);
                                }
                                else
                                {
                                    if (nWidth > 0)
                                    {
                                        nWidth += nExpandX * nPitch;
                                    }
                                    // A character that takes one byte in the printer encoding uses
                                    // one cell; any longer encoding uses two cells.
                                    if (m_oPrinterEncoding.Encoding.GetByteCount(sData.Substring(i, 1)) == 1)
                                    {
                                        nWidth += nPrintWidth * nExpandX;
                                    }
                                    else
                                    {
                                        nWidth += nPrintWidth * 2 * nExpandX;
                                    }
                                }
                                break;

                            case EnumFontTypes.Outline:
                                // Outline pitch is added between characters without being scaled
                                // by expansion.
                                if (nWidth > 0)
                                {
                                    nWidth += nPitch;
                                }
                                if (bIsProportional)
                                {
                                    nWidth += m_oMLEdit.GetOutFontSize(sData.Substring(i, 1), nOutlineWidth);
                                }
                                else if (bIsXxxRecsVariableWidth)
                                {
                                    nWidth += nOutlineWidth;
                                }
                                else
                                {
                                    // Non-proportional outline characters advance by 140/256 of
                                    // the outline width, truncated; a width of 256 gives 140, and
                                    // 100 gives 54.
                                    nWidth += (int)(nOutlineWidth * 140.0 / 256);
                                }
                                break;

                        // These types advance by the full outline width per character, with
                        // unscaled pitch between characters.
                        case EnumFontTypes.OutlineKanji:
                        case EnumFontTypes.Multilingual:
                        case EnumFontTypes.Scalable:
                                if (nWidth > 0)
                                {
                                    nWidth += nPitch;
                                }
                                nWidth += nOutlineWidth;
                                break;

                            default:
                                break;
                        }
                    }
                }

                // The last line has no closing '\r', so it is compared here; an empty string
                // yields width 0 and a height of one line.
                if (nWidth > nMaxWidth)
                {
                    nMaxWidth = nWidth;
                }

                // Rounding is half away from zero, so 42.5 becomes 43.
                nRealWidth = (int)Math.Round(nMaxWidth, 0, MidpointRounding.AwayFromZero);
                nRealHeight = (int)Math.Round(nHeight, 0, MidpointRounding.AwayFromZero);
            }
            else
            {
                // 縦並びの場合

                double nWidth = 0;          // 幅
                double nMaxWidth = 0;       // 最大の幅
                double nHeight = 0;         // 総高さ

                double nCharHeight;

                double nRealHeight2 = 0;    // 実高さ
                double nPrintHeight2 = 0;   // 印字時の高さ単位 (Ank X and Y)

                if (oFont.FontBasic.Type == EnumFontTypes.Ank
                    || oFont.FontBasic.Type == EnumFontTypes.OcrA
                    || oFont.FontBasic.Type == EnumFontTypes.OcrB
                    || oFont.FontBasic.Type == EnumFontTypes.Kanji
                    )
                {
                    // In vertical layout characters stack along a column, so for bitmap fonts the
                    // gap is pitch scaled by the vertical expansion, and each character adds its
                    // full expanded height.
                    nPrintHeight2 = nExpandY * nPitch;
                    nCharHeight = nPrintHeight * nExpandY;
                }
                else
                {
                    nPrintHeight2 = nPitch;
                    nCharHeight = nOutlineHeight;
                }
                // Column thickness comes from the settings object. Each further column adds this
                // plus the line-feed pitch to nHeight, which is later reported as the width.
                nRealHeight2 = oSettings.GetVerticalFontRealWidth(oFont);
                nHeight = nRealHeight2;

                for (int i = 0; i < sData.Length; i++)
                {
                    if (sData[i] == '\r')
                    {
                        if (nWidth > nMaxWidth)
                        {
                            nMaxWidth = nWidth;
                        }
                        nWidth = 0;

                        nHeight += nLineFeedPitch;
                        nHeight += nRealHeight2;
                    }
                    else if (sData[i] == '\n')
                    {
                        continue;
                    }
                    else
                    {
                        // Same gap rule as the horizontal branch: pitch goes only between
                        // characters within one column.
                        if (nWidth > 0)
                        {
                            nWidth += nPrintHeight2;
                        }
                        nWidth += nCharHeight;
                    }
                }

                if (nWidth > nMaxWidth)
                {
                    nMaxWidth = nWidth;
                }

                // The offset is the extent of all columns after the first. With column thickness
                // 24, line-feed pitch 4 and two columns, nHeight is 52 and the offset is 28.
                // Rotation0 then gives X -28, Rotation180 X +28, Rotation90 Y +28 and Rotation270
                // Y -28.
                int nOffsetTemp = (int)Math.Round(nHeight - nRealHeight2, 0, MidpointRounding.AwayFromZero);
                switch (eRotation)
                {
                    case EnumRotation.Rotation0:
                        nOffsetX = -nOffsetTemp;
                        break;
                    case EnumRotation.Rotation90:
                        nOffsetY = nOffsetTemp;
                        break;
                    case EnumRotation.Rotation180:
                        nOffsetX = nOffsetTemp;
                        break;
                    case EnumRotation.Rotation270:
                        nOffsetY = -nOffsetTemp;
                        break;
                }

                // The axes swap here: the stacked columns give the width and the longest column
                // gives the height, so the example above reports a width of 52.
                nRealWidth = (int)Math.Round(nHeight, 0, MidpointRounding.AwayFromZero);
                nRealHeight = (int)Math.Round(nMaxWidth, 0, MidpointRounding.AwayFromZero);
            }
        }
        #endregion

        #region コマンド基本作成順 No.15
        /// <summary>
        /// ガードバー付加ありかチェック
        /// </summary>
        /// <param name="AddCharDescription"></param>
        /// <returns></returns>
        private bool HasGuardbar(EnumAddCharDescription AddCharDescription)
        {
            // Both NoneGuardbarEnabled and GuardbarEnabled count; HasGuardbarAnnotaion accepts
            // only GuardbarEnabled, so every value true there is also true here.
            if (AddCharDescription == EnumAddCharDescription.NoneGuardbarEnabled
                || AddCharDescription == EnumAddCharDescription.GuardbarEnabled)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// ガードバー付加表示ありかチェック
        /// </summary>
        /// <param name="AddCharDescription"></param>
        /// <returns></returns>
        private bool HasGuardbarAnnotaion(EnumAddCharDescription AddCharDescription)
        {
            // Only this single value qualifies, unlike HasGuardbar, which also accepts
            // NoneGuardbarEnabled.
            if (AddCharDescription == EnumAddCharDescription.GuardbarEnabled)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// チェックデジット表示ありの場合はチェックデジットをアノテーション文字列から削除し、バーコード生成処理に渡す。
        /// </summary>
        /// <param name="eBarcodeType"></param>
        /// <param name="sAnnotationString"></param>
        /// <returns></returns>
        public string AddCheckDigitAnnotation(EnumSymbolTypes eBarcodeType, string sAnnotationString)
        {
            // Any exception from the check-digit routine is swallowed, and the input comes back
            // unchanged. The same happens for empty input, other symbol types and any length not
            // handled below.
            try
            {
                if (!string.IsNullOrEmpty(sAnnotationString))
                {
                    // UpcA_Printer turns three input lengths into a 12-character annotation. 11
                    // digits gain a computed digit; 12 digits lose their first character and gain
                    // a digit computed over all 12; 13 characters only lose the first.
                    if (eBarcodeType == EnumSymbolTypes.UpcA_Printer)   //No.47-264対応
                    {
                        if (sAnnotationString.Length == 11)
                        {
                            // The digit is computed over the data with a leading "0", but only the
                            // 11 digits plus the result are returned, 12 characters in all.
                            string sCheckDigit = LanbeVo.Barcode.Data.CheckDigit.CalculateModulus10Weight3("0" + sAnnotationString);
                            return sAnnotationString + sCheckDigit;
                        }
                        else if (sAnnotationString.Length == 12)
                        {
                            string sCheckDigit = LanbeVo.Barcode.Data.CheckDigit.CalculateModulus10Weight3(sAnnotationString);
                            // Length stays 12: Substring(1) drops one character and the check
                            // digit adds one back.
                            return sAnnotationString.Substring(1) + sCheckDigit;
                        }
                        else if (sAnnotationString.Length == 13)
                        {
                            // No digit is computed for 13 characters; dropping the first character
                            // leaves 12.
                            return sAnnotationString.Substring(1);
                        }
                    }
                    else if (eBarcodeType == EnumSymbolTypes.UpcA)
                    {
                        // Plain UpcA completes only 11-digit input, computed with a leading "0";
                        // every other length passes through unchanged.
                        if (sAnnotationString.Length == 11)
                        {
                            string sCheckDigit = LanbeVo.Barcode.Data.CheckDigit.CalculateModulus10Weight3("0" + sAnnotationString);
                            return sAnnotationString + sCheckDigit;
                        }
                    }
                    else if (eBarcodeType == EnumSymbolTypes.JanEan8)
                    {
                        // EAN-8 data of 7 digits gains an eighth, computed check digit.
                        if (sAnnotationString.Length == 7)
                        {
                            string sCheckDigit = LanbeVo.Barcode.Data.CheckDigit.CalculateModulus10Weight3(sAnnotationString);
                            return sAnnotationString + sCheckDigit;
                        }
                    }
                    else if (eBarcodeType == EnumSymbolTypes.JanEan13)
                    {
                        // JAN/EAN-13 accepts 11 digits, computed with a leading "0" and returned
                        // as 12 characters, or 12 digits, returned as 13.
                        if (sAnnotationString.Length == 11)
                        {
                            string sCheckDigit = LanbeVo.Barcode.Data.CheckDigit.CalculateModulus10Weight3("0" + sAnnotationString);
                            return sAnnotationString + sCheckDigit;
                        }
                        else if (sAnnotationString.Length == 12)
                        {
                            string sCheckDigit = LanbeVo.Barcode.Data.CheckDigit.CalculateModulus10Weight3(sAnnotationString);
                            return sAnnotationString + sCheckDigit;
                        }
                    }
                }
            }
            catch
            {
            }

            // Reached for empty input, an unhandled type or length, or after a swallowed
            // exception.
            return sAnnotationString;
        }
        #endregion

        #region コマンド基本作成順 No.3
        /// <summary>
        /// 認証産年有りかチェック
        /// </summary>
        /// <param name="Settings"></param>
        /// <param name="DesignObjectData"></param>
        /// <returns></returns>
        private bool HasSecurityQRCipheredData(SecurityQRSettings Settings, ref string DesignObjectData)
        {
            // Returns whether ciphered data comes before the separator. With separator '|',
            // "ab|cd" gives true and "abcd" gives false. "|cd" gives false and also changes the
            // caller's string to "cd".
            if (Settings == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(DesignObjectData))
            {
                return false;
            }
            // Only the first separator counts; any later separators stay in the data.
            int nIndex = DesignObjectData.IndexOf(Settings.SeparatorSymbol);

            if (nIndex < 0)
            {
                return false;
            }
            else if (nIndex > 0)
            {
                return true;
            }
            else
            {
                // The leading separator is removed from the caller's string through ref; this is
                // the only path that changes the argument.
                DesignObjectData = DesignObjectData.Remove(nIndex, 1);
                return false;
            }
        }

        /// <summary>
        /// 非認証産年有りかチェック
        /// </summary>
        /// <param name="Settings"></param>
        /// <param name="DesignObjectData"></param>
        /// <returns></returns>
        private bool HasSecurityQRNonCipheredData(SecurityQRSettings Settings, string DesignObjectData)
        {
            if (Settings == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(DesignObjectData))
            {
                return false;
            }

            // Non-ciphered data is whatever follows the first separator, or the whole string when
            // there is no separator. With '|', "ab|cd" and "abcd" give true and "ab|" gives false.
            // After HasSecurityQRCipheredData strips a leading separator from "|cd", the remaining
            // "cd" counts as non-ciphered here.
            int nIndex = DesignObjectData.IndexOf(Settings.SeparatorSymbol);

            string sTemp = string.Empty;

            if (nIndex < 0)
            {
                sTemp = DesignObjectData;
            }
            else if (nIndex + 1 < DesignObjectData.Length)
            {
                sTemp = DesignObjectData.Substring(nIndex + 1);
            }

            // 非認証産年有り
            if (string.IsNullOrEmpty(sTemp) == false)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region コマンド基本作成順 No.5
        /// <summary>
        /// プリセットコマンド構築
        /// </summary>
        /// <param name="oDesignObject"></param>
        /// <param name="oDesignSettings"></param>
        /// <returns></returns>
        private bool BuildCommadWithPregeneratedCommand(TELRIVIA.MLV5.Common.Design.Data.DesignObject oDesignObject, TELRIVIA.MLV5.Common.Design.Data.DesignSettings oDesignSettings)
        {
            // プリセットコマンド実行
            bool bIsBuildCommadWithPregeneratedCommand = false;
            // Runs only when IsBuildCommadWithPregeneratedCommand approves this object under the
            // current print operation settings; otherwise nothing is added and false is returned.
            if (IsBuildCommadWithPregeneratedCommand(m_oPrintOperationSettings, oDesignObject) == true)
            {
                // Each pregenerated entry becomes one element of m_oBodyCommand, in list order;
                // the result is true once at least one entry is added, so an empty list still
                // returns false.
                foreach (GeneratedCommand gen in oDesignObject.PregeneratedCommands)
                {
                    // ロケート項目をコピー
                    string sTempBuf = string.Empty;
                    // An entry without a locate gets no position prefix: sTempBuf stays empty and
                    // only its binary data, if any, is added.
                    if (gen.IsLocate == true)
                    {
                        sTempBuf = m_oReplaceFormatList.GetCommand(Const.BodyKey.Locate);
                        // The template writes the escape byte as '^', which is turned into ESC
                        // (0x1B) before this entry's position and rotation are filled in.
                        sTempBuf = sTempBuf.Replace('^', '\x1b');

                        // キャッシュを行わない時はNULLを指定する
                        SBPLCacheData data = null;
                        // Rotation, X and Y come from the stored entry, not from the design
                        // object, so the replay uses the stored position.
                        ReplaceLocateCommand(gen.Rotation, gen.X, gen.Y, oDesignSettings, ref sTempBuf, ref data);
                    }
                    // ロケート項目の後にボデイバイナリを連結する。
                    byte[] btTempBuf = m_oAscIIEncoding.Encoding.GetBytes(sTempBuf);

                    if (gen.BinaryData != null)
                    {
                        // When BinaryData is null, the locate bytes alone are added, and they may
                        // be an empty array.
                        btTempBuf = ReplaceByteData(btTempBuf, btTempBuf.Length, 0, gen.BinaryData);
                    }

                    m_oBodyCommand.Add(btTempBuf);
                    bIsBuildCommadWithPregeneratedCommand = true;
                }
            }
            return bIsBuildCommadWithPregeneratedCommand;
        }

        /// <summary>
        /// オブジェクトのプリセットコマンドのプロパティをコピー
        /// </summary>
        /// <param name="designObjectDest"></param>
        /// <param name="designObjectSrc"></param>
        private void LinkPregeneratedCommand(TELRIVIA.MLV5.Common.Design.Data.DesignObject designObjectDest, TELRIVIA.MLV5.Common.Design.Data.DesignObject designObjectSrc)
        {
            // If either list is null nothing happens; this method never creates the destination
            // list.
            if (designObjectSrc.PregeneratedCommands == null || designObjectDest.PregeneratedCommands == null)
            {
                return;
            }

            // コピー元のオブジェクトの内容を、コピー先のオブジェクトのフィールドの「末尾」へ挿入
            foreach (GeneratedCommand genComSrc in designObjectSrc.PregeneratedCommands)
            {
                // Entries are appended without a duplicate check, so linking the same source twice
                // adds its commands twice, and BuildCommadWithPregeneratedCommand then emits them
                // twice.
                designObjectDest.PregeneratedCommands.Add(genComSrc);
            }

        }
        #endregion

        #region コマンド基本作成順 No.6
        /// <summary>
        /// 前印字SBPLコマンドの構築
        /// </summary>
        /// <param name="oDesignObject"></param>
        /// <param name="sKey"></param>
        /// <param name="oDesignSettings"></param>
        /// <returns></returns>
        private bool BuildCommadWithPreviousSBPLCommand_object(TELRIVIA.MLV5.Common.Design.Data.DesignObject oDesignObject, string sKey, TELRIVIA.MLV5.Common.Design.Data.DesignSettings oDesignSettings)
        {
            bool bResult = false;

            // Replays a cached SBPL command for this design object when
            // IsBuildCommadWithPreviousCommand allows reuse; returns true only when a cache entry
            // was found and queued in m_oBodyCommand.
            if (IsBuildCommadWithPreviousCommand())
            {
                string sKeyList = sKey;
                if (DiversionSBPLDictionary_object != null && DiversionSBPLDictionary_object.Count > 0)
                {
                    // 字列の場合、オブジェクト名をキーにする。
                    if (string.IsNullOrEmpty(sKey))
                    {
                        sKeyList = oDesignObject.Name;
                    }

                    // Two-level lookup, design object first and then the string key (or the object
                    // name when the key is empty); both levels must match, so an object cached
                    // under another key is not reused.
                    if (DiversionSBPLDictionary_object.ContainsKey(oDesignObject) && DiversionSBPLDictionary_object[oDesignObject].ContainsKey(sKeyList))
                    {
                        SBPLCacheData oData = DiversionSBPLDictionary_object[oDesignObject][sKeyList];
                        byte[] btTempBuf = oData.BinaryData;
                        string sTempBuf = string.Empty;

                        if (oData.IsLocate == true)
                        {
                            sTempBuf = m_oReplaceFormatList.GetCommand(Const.BodyKey.Locate);
                            sTempBuf = sTempBuf.Replace('^', '\x1b');

                            // キャッシュを行わない時はNULLを指定する
                            SBPLCacheData temp = null;
                            // Position and rotation come from the cache entry, so the replay
                            // prints where the entry recorded.
                            ReplaceLocateCommand(oData.Rotation, oData.X, oData.Y, oDesignSettings, ref sTempBuf, ref temp);
                        }

                        byte[] btCommand = m_oAscIIEncoding.Encoding.GetBytes(sTempBuf);

                        // Count() is the LINQ count over the array; a null or empty binary leaves
                        // only the locate bytes.
                        if (btTempBuf != null && btTempBuf.Count() > 0)
                        {
                            btCommand = ReplaceByteData(btCommand, btCommand.Length, 0, btTempBuf);
                        }

                        m_oBodyCommand.Add(btCommand);
                        bResult = true;

                        // Called only on a cache hit, after the replayed bytes are queued.
                        BuildCommadWithPreviousGeneratedCommand(oData);
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// 前印字SBPLコマンドの構築
        /// </summary>
        /// <param name="oDesignObject"></param>
        /// <param name="sKey"></param>
        /// <param name="oDesignSettings"></param>
        /// <returns></returns>
        private bool BuildCommadWithPreviousSBPLCommand_string(TELRIVIA.MLV5.Common.Design.Data.DesignObject oDesignObject, string sKey, TELRIVIA.MLV5.Common.Design.Data.DesignSettings oDesignSettings)
        {
            bool bResult = false;

            // Mirrors the _object variant with the dictionary levels reversed, string key (or
            // object name) first and then design object; the locate and byte steps are the same.
            if (IsBuildCommadWithPreviousCommand())
            {
                string sKeyList = sKey;
                if (DiversionSBPLDictionary_string != null && DiversionSBPLDictionary_string.Count > 0)
                {
                    // 字列の場合、オブジェクト名をキーにする。
                    if (string.IsNullOrEmpty(sKey))
                    {
                        sKeyList = oDesignObject.Name;
                    }

                    // The outer key is checked with ContainsKey before indexing, so a miss at
                    // either level returns false instead of throwing.
                    if (DiversionSBPLDictionary_string.ContainsKey(sKeyList) && DiversionSBPLDictionary_string[sKeyList].ContainsKey(oDesignObject))
                    {
                        SBPLCacheData oData = DiversionSBPLDictionary_string[sKeyList][oDesignObject];
                        byte[] btTempBuf = oData.BinaryData;
                        string sTempBuf = string.Empty;

                        if (oData.IsLocate == true)
                        {
                            sTempBuf = m_oReplaceFormatList.GetCommand(Const.BodyKey.Locate);
                            sTempBuf = sTempBuf.Replace('^', '\x1b');

                            // キャッシュを行わない時はNULLを指定する
                            SBPLCacheData temp = null;
                            ReplaceLocateCommand(oData.Rotation, oData.X, oData.Y, oDesignSettings, ref sTempBuf, ref temp);
                        }

                        byte[] btCommand = m_oAscIIEncoding.Encoding.GetBytes(sTempBuf);

                        if (btTempBuf != null && btTempBuf.Count() > 0)
                        {
                            btCommand = ReplaceByteData(btCommand, btCommand.Length, 0, btTempBuf);
                        }

                        m_oBodyCommand.Add(btCommand);
                        bResult = true;

                        // Called only on a cache hit, after the replayed bytes are queued.
                        BuildCommadWithPreviousGeneratedCommand(oData);
                    }
                }
            }
            return bResult;
        }
        #endregion

        #region コマンド基本作成順 No.9
        /// <summary>
        /// 前印字SBPLコマンド情報を保持
        /// </summary>
        /// <param name="oDesignObject"></param>
        /// <param name="sKey"></param>
        private void AddPreviousSBPLCommand_object(TELRIVIA.MLV5.Common.Design.Data.DesignObject oDesignObject, string sKey)
        {
            // Records the most recently cached SBPL entry, the last item of SBPLCacheDataList, for
            // this object under sKey; it therefore has to run after this object's command was
            // cached, or it stores another object's entry.
            if (IsBuildCommadWithPreviousCommand())
            {
                if (SBPLCacheDataList.Count > 0)
                {
                    Dictionary<String, SBPLCacheData> oValue = new Dictionary<String, SBPLCacheData>();
                    oValue.Add(sKey, SBPLCacheDataList.Last());

                    if (PreviousSBPLDictionary_object != null)
                    {
                        // Dictionary.Add throws ArgumentException when this design object already
                        // has an entry, so each object can be recorded once; a null dictionary
                        // skips recording without error.
                        PreviousSBPLDictionary_object.Add(oDesignObject, oValue);
                    }
                }
            }
        }

        /// <summary>
        /// 前印字SBPLコマンド情報を保持
        /// </summary>
        /// <param name="oDesignObject"></param>
        /// <param name="sKey"></param>
        private void AddPreviousSBPLCommand_string(TELRIVIA.MLV5.Common.Design.Data.DesignObject oDesignObject, string sKey)
        {
            if (IsBuildCommadWithPreviousCommand())
            {
                if (SBPLCacheDataList.Count > 0)
                {
                    Dictionary<DesignObject, SBPLCacheData> oValue = new Dictionary<DesignObject, SBPLCacheData>();
                    // As in the _object variant, the last cached entry is taken, so the call has
                    // to follow the caching of this object's command.
                    oValue.Add(oDesignObject, SBPLCacheDataList.Last());

                    if (PreviousSBPLDictionary_string != null)
                    {
                        // Here the outer key is the string, stored as given with no fallback to
                        // the object name; a second Add with the same string throws
                        // ArgumentException.
                        PreviousSBPLDictionary_string.Add(sKey, oValue);
                    }
                }
            }
        }
        #endregion

        #region RFID情報登録、読込、書込時の情報を管理。
        /// <summary>
        /// RFID履歴データを登録
        /// </summary>
        /// <param name="sHeader"></param>
        /// <param name="sData"></param>
        public void RegistRFIDHistoryData(string sHeader, string sData)
        {
            // Each entry is stored as header, a colon, then data; "EPC" and "3000" give
            // "EPC:3000".
            m_lstRFIDHistoryArray.Add(sHeader + ":" + sData);
        }

        /// <summary>
        /// データの受け渡し
        /// </summary>
        public List<string> GetRFIDHistoryData()
        {
            // Returns the list field itself, not a copy, so later additions and
            // ClearRFIDHistoryData calls show through the reference a caller holds.
            return m_lstRFIDHistoryArray;
        }

        /// <summary>
        /// データの消去用
        /// </summary>
        public void ClearRFIDHistoryData()
        {
            // Empties the shared list in place, which also empties any reference previously
            // returned by GetRFIDHistoryData.
            m_lstRFIDHistoryArray.Clear();
        }
        #endregion

        #region 不正ビットマップ検出
        /// <summary>
        /// レイアウトの不正ビットマップ検出設定を取得（未チェックの初回のみ）
        /// </summary>
        /// <returns></returns>
        private bool IsLayoutDetectBadBitmap()
        {
            try
            {
                // Only the first call can return true: the finally block sets m_bBadBitmapChecked
                // on every path, including an exception, so each later call returns false.
                if (m_bBadBitmapChecked)
                {
                    return false;
                }
                // A null anywhere along this chain of settings is caught below and treated as
                // detection switched off.
                return m_oLayoutFile.InputSettings.PrintOperationSettings.OtherSettings.IsDetectBadBitmap;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (m_bBadBitmapChecked == false)
                {
                    m_bBadBitmapChecked = true;
                }
            }
        }
        #endregion

        #region ReplaceAnyCommand用
        /// <summary>
        /// ボディコマンド置換の追加文字列を判定する用のクラス
        /// </summary>
        private class ReplaceAnyCommandParam
        {
            /// <summary>
            /// One flag per AnyCommandSubKey name; each starts false.
            /// </summary>
            private bool m_bNewline;
            private bool m_bCounter;
            private bool m_bProp;
            private bool m_bTwoColor;
            private bool m_bDescription;
            private bool m_bSQRCipherManual = false;
            private bool m_bSQRCipherAuto = false;
            private bool m_bMaxiMode2or3 = false;

            public bool Newline
            {
                get { return m_bNewline; }
                set { if (value != m_bNewline) { m_bNewline = value; } }
            }

            public bool Counter
            {
                get { return m_bCounter; }
                set { if (value != m_bCounter) { m_bCounter = value; } }
            }

            public bool Prop
            {
                get { return m_bProp; }
                set { if (value != m_bProp) { m_bProp = value; } }
            }

            public bool TwoColor
            {
                get { return m_bTwoColor; }
                set { if (value != m_bTwoColor) { m_bTwoColor = value; } }
            }

            public bool Description
            {
                get { return m_bDescription; }
                set { if (value != m_bDescription) { m_bDescription = value; } }
            }

            public bool SQRCipherManual
            {
                get { return m_bSQRCipherManual; }
                set { if (value != m_bSQRCipherManual) { m_bSQRCipherManual = value; } }
            }

            public bool SQRCipherAuto
            {
                get { return m_bSQRCipherAuto; }
                set { if (value != m_bSQRCipherAuto) { m_bSQRCipherAuto = value; } }
            }

            public bool MaxiMode2or3
            {
                get { return m_bMaxiMode2or3; }
                set { if (value != m_bMaxiMode2or3) { m_bMaxiMode2or3 = value; } }
            }

        }
        #endregion

        #region ボディコマンド置換用のクラス
        /// <summary>
        /// ボディコマンド置換用のクラス
        /// </summary>
        private class BodyCommandFormat
        {
            /// <summary>
            /// Key names the template (for example a Const.BodyKey value), SubKey tells variants
            /// apart, and Command holds the template text.
            /// </summary>
            private string m_sKey = null;
            private string m_sSubKey = null;
            private string m_sCommand = null;

            public BodyCommandFormat(string sKey, string sSubKey, string sCommand)
            {
                m_sKey = sKey;
                m_sSubKey = sSubKey;
                m_sCommand = sCommand;
            }

            /// <summary>
            /// コマンドを特定するキー
            /// </summary>
            public string Key
            {
                get { return m_sKey; }
                set
                {
                    if (value != m_sKey)
                    {
                        m_sKey = value;
                    }
                }
            }
            /// <summary>
            /// コマンドを識別する追加のキー
            /// </summary>
            public string SubKey
            {
                get { return m_sSubKey; }
                set
                {
                    if (value != m_sSubKey)
                    {
                        m_sSubKey = value;
                    }
                }
            }
            /// <summary>
            /// コマンド
            /// </summary>
            public string Command
            {
                get { return m_sCommand; }
                set
                {
                    if (value != m_sCommand)
                    {
                        m_sCommand = value;
                    }
                }
            }
        }

        /// <summary>
        /// Template list searched in order. GetCommand ignores SubKey and returns the Command of
        /// the first entry whose Key matches exactly, or null when none matches. When several
        /// entries share a Key, insertion order decides which one is used.
        /// </summary>
        private class ArrayOfBodyCommandFormat : List<BodyCommandFormat>
        {
            /// <summary>
            /// ボディコマンド置換用項目からコマンド取得
            /// </summary>
            /// <param name="sKey"></param>
            /// <returns></returns>
            public string GetCommand(string sKey)
            {
                // 最初のKeyに対応するCommand取得
                return this.Where(oItem => oItem.Key == sKey).Select(oItem => oItem.Command).FirstOrDefault();
            }
        }
        #endregion

        #region Exceptions
        /// <summary>
        /// BodyCommandBuilder のため
        /// </summary>
        private partial class BodyCommandBuilderException : ApplicationException
        {
            /// <summary>
            /// BodyCommandBuilderException
            /// </summary>
            public BodyCommandBuilderException() { }
            /// <summary>
            /// BodyCommandBuilderException
            /// </summary>
            /// <param name="sMessage"></param>
            public BodyCommandBuilderException(string sMessage) : base(sMessage) { }

            /// <summary>
            /// BodyCommandBuilderException
            /// </summary>
            /// <param name="oInfo"></param>
            /// <param name="oContext"></param>
            protected BodyCommandBuilderException(SerializationInfo oInfo, StreamingContext oContext)
                : base(oInfo, oContext)
            {
            }
        }
        #endregion

        #region DotPrint LMW
        /// <summary>
        /// Counts occurrences of c by deleting them all and comparing lengths; "a\rb\r" with '\r'
        /// gives 4 - 2 = 2, and an empty string gives 0.
        /// </summary>
        private int CountChar(string s, char c)
        {
            return s.Length - s.Replace(c.ToString(), "").Length;
        }
        #endregion
    }
}
