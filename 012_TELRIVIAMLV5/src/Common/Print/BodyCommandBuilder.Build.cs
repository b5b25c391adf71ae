using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using MLFile = TELRIVIA.MLV5.Common.File.Data.MLFile;
using Text = TELRIVIA.MLV5.Common.Design.Data.Text;
using Line = TELRIVIA.MLV5.Common.Design.Data.Line;
using Rectangle = TELRIVIA.MLV5.Common.Design.Data.Rectangle;
using Triangle = TELRIVIA.MLV5.Common.Design.Data.Triangle;
using PrinterFontItem = TELRIVIA.MLV5.Common.Printer.Font;
using ErrorCode = TELRIVIA.MLV5.Common.Error.ErrorItemFactory.Code.Print.PrinterCommand.BodyCommandBuilder;

namespace TELRIVIA.MLV5.Common.Print
{
    using Graphic = TELRIVIA.MLV5.Common.Design.Data.Graphic;
    using Table = TELRIVIA.MLV5.Common.Design.Data.Table;

    /// <summary>
    /// 本体コマンドクラス（オブジェクト毎のコマンド組立の入口、テキスト、参照情報）。
    /// </summary>
    public partial class BodyCommandBuilder
    {
        #region プロパティ
        /// <summary>
        /// 組み立てた本体コマンドを取得します。
        /// </summary>
        public List<byte[]> BodyCommand
        {
            get { return m_oBodyCommand; }
        }

        /// <summary>
        /// 組み立てたSBPLコマンドのキャッシュ情報を取得します。
        /// </summary>
        public List<SBPLCacheData> SBPLCacheDataList
        {
            get { return m_lstSBPLCacheDataList; }
        }

        /// <summary>
        /// レイアウトファイル（ローカル変数の参照先）。
        /// </summary>
        public MLFile LayoutFile
        {
            get { return m_oLayoutFile; }
            set { m_oLayoutFile = value; }
        }

        /// <summary>
        /// 共通ファイル（グローバル変数の参照先）。
        /// </summary>
        public MLFile GlobalFile
        {
            get { return m_oGlobalFile; }
            set { m_oGlobalFile = value; }
        }

        /// <summary>
        /// ボディコマンド生成時のオフセット値(水平方向)。
        /// </summary>
        public int OffsetH
        {
            get { return m_nOffsetH; }
            set { m_nOffsetH = value; }
        }

        /// <summary>
        /// ボディコマンド生成時のオフセット値(垂直方向)。
        /// </summary>
        public int OffsetV
        {
            get { return m_nOffsetV; }
            set { m_nOffsetV = value; }
        }

        /// <summary>
        /// WindowsフォントGDIの文字をGDIで描画するかどうか。
        /// </summary>
        public bool IsWinFontGDIDrawing
        {
            get { return m_bIsWinFontGDIDrawing; }
            set { m_bIsWinFontGDIDrawing = value; }
        }

        /// <summary>
        /// トレースログ出力。
        /// </summary>
        public TraceLogHandler TraceLogHandler
        {
            get { return m_oTraceLogHandler; }
            set { m_oTraceLogHandler = value; }
        }

        /// <summary>
        /// トレースログ出力があるか。
        /// </summary>
        public bool HasTraceLogHandler
        {
            get { return (m_oTraceLogHandler != null); }
        }

        /// <summary>
        /// WinFont出力ログ。
        /// </summary>
        public WinFontLogHandler WinFontLogHandler
        {
            get { return m_oWinFontLogHandler; }
            set { m_oWinFontLogHandler = value; }
        }

        /// <summary>
        /// WinFont出力ログがあるか。
        /// </summary>
        public bool HasWinFontLogHandler
        {
            get { return (m_oWinFontLogHandler != null); }
        }

        /// <summary>
        /// WinFont出力ログに出力する回数。
        /// </summary>
        public int WinFontLogDrawingNumOfTimes
        {
            get { return m_nWinFontLogDrawingNumOfTimes; }
            set { m_nWinFontLogDrawingNumOfTimes = value; }
        }

        /// <summary>
        /// 変換結果を保持する変数(描画オブジェクト)。
        /// </summary>
        public Dictionary<DesignObject, Dictionary<string, SBPLCacheData>> PreviousSBPLDictionary_object
        {
            get { return m_oPreviousSBPLDictionary_object; }
            set { m_oPreviousSBPLDictionary_object = value; }
        }

        /// <summary>
        /// リセット時ブリッジ処理の変換結果を保持する変数(描画オブジェクト)。
        /// </summary>
        public Dictionary<DesignObject, Dictionary<string, SBPLCacheData>> DiversionSBPLDictionary_object
        {
            get { return m_oDiversionSBPLDictionary_object; }
            set { m_oDiversionSBPLDictionary_object = value; }
        }

        /// <summary>
        /// 変換結果を保持する変数(文字列)。
        /// </summary>
        public Dictionary<string, Dictionary<DesignObject, SBPLCacheData>> PreviousSBPLDictionary_string
        {
            get { return m_oPreviousSBPLDictionary_string; }
            set { m_oPreviousSBPLDictionary_string = value; }
        }

        /// <summary>
        /// リセット時ブリッジ処理の変換結果を保持する変数(文字列)。
        /// </summary>
        public Dictionary<string, Dictionary<DesignObject, SBPLCacheData>> DiversionSBPLDictionary_string
        {
            get { return m_oDiversionSBPLDictionary_string; }
            set { m_oDiversionSBPLDictionary_string = value; }
        }
        #endregion

        #region クリア
        /// <summary>
        /// 本体コマンドをクリアします。
        /// 出力中のリストはそのまま残し、新しいリストに組み立てます。
        /// </summary>
        public void ClearCommand()
        {
            // A new list is created instead of clearing the old one. A list already handed out
            // through BodyCommand keeps its contents.
            m_oBodyCommand = new List<byte[]>();
        }

        /// <summary>
        /// SBPLキャッシュ情報をクリアします。
        /// </summary>
        public void ClearSBPLCacheDataList()
        {
            // Replaced rather than cleared, for the same reason as ClearCommand.
            m_lstSBPLCacheDataList = new List<SBPLCacheData>();
        }
        #endregion

        #region コマンド基本作成順 No.1
        /// <summary>
        /// テキストオブジェクトのコマンドを作成できるか（印字する文字があるか）を判定します。
        /// </summary>
        /// <param name="oText">テキストオブジェクト</param>
        /// <param name="sDesignObjectData">テキストのデータ</param>
        /// <returns>true:コマンドを作成する / false:印字する文字がない</returns>
        public static bool CanTextCommand(Text oText, string sDesignObjectData)
        {
            // Returns false for a null text or empty data. Whitespace-only data still counts as
            // printable.
            if (oText == null)
            {
                return false;
            }
            return !string.IsNullOrEmpty(sDesignObjectData);
        }

        /// <summary>
        /// オブジェクトの本体コマンドを組み立てます。
        /// </summary>
        /// <param name="oDesignObject">デザインオブジェクト</param>
        /// <param name="sDesignObjectData">オブジェクトのデータ</param>
        /// <param name="oDesignSettings">デザイン設定</param>
        /// <returns>true:成功 / false:失敗（エラー表示済み）</returns>
        public bool BuildCommad(DesignObject oDesignObject, string sDesignObjectData, DesignSettings oDesignSettings)
        {
            try
            {
                // 印字しない項目
                if (sDesignObjectData == "@NOT_PRINT_ITEM@")
                {
                    // The marker is checked before anything else. Such items add no command and
                    // still count as success, in pregeneration as well.
                    return true;
                }

                // When pregenerating, skipped objects return without building, so they are built
                // at print time. For the others, PregeneratedCommands is replaced with an empty
                // list before building.
                if (IsPregenerate)
                {
                    // 事前生成から除外したオブジェクトは、印刷時に組み立てる
                    if (oDesignObject.IsSkipPregenerateObject)
                    {
                        return true;
                    }
                    oDesignObject.PregeneratedCommands = new ArrayOfGeneratedCommand();
                }
                // 事前生成したコマンドを出力
                else if (BuildCommadWithPregeneratedCommand(oDesignObject, oDesignSettings))
                {
                    return true;
                }

                switch (oDesignObject.ObjectType)
                {
                    case EnumObjectType.Text:
                        BuildTextObjectCommand(oDesignObject as Text, sDesignObjectData, oDesignSettings);
                        break;
                    case EnumObjectType.Barcode:
                        BuildBarcodeObjectCommand(oDesignObject as Barcode, sDesignObjectData, oDesignSettings);
                        break;
                    case EnumObjectType.TwoDimensionCode:
                        BuildTwoDimensionCodeObjectCommand(oDesignObject as TwoDimensionCode, sDesignObjectData, oDesignSettings);
                        break;
                    case EnumObjectType.CompositeSymbol:
                        BuildCompositeSymbolObjectCommand(oDesignObject as CompositeSymbol, sDesignObjectData, oDesignSettings);
                        break;
                    case EnumObjectType.Graphic:
                        BuildGraphicObjectCommand(oDesignObject as Graphic, sDesignObjectData, oDesignSettings);
                        break;
                    case EnumObjectType.Line:
                        BuildLineObjectCommand(oDesignObject as Line, sDesignObjectData, oDesignSettings);
                        break;
                    case EnumObjectType.Rectangle:
                        BuildRectangleObjectCommand(oDesignObject as Rectangle, sDesignObjectData, oDesignSettings);
                        break;
                    case EnumObjectType.Triangle:
                        BuildTriangleObjectCommand(oDesignObject as Triangle, sDesignObjectData, oDesignSettings);
                        break;
                    case EnumObjectType.Circle:
                        BuildCircleObjectCommand(oDesignObject as Circle, sDesignObjectData, oDesignSettings);
                        break;
                    case EnumObjectType.Table:
                        BuildTableObjectCommand(oDesignObject as Table, sDesignObjectData, oDesignSettings);
                        break;
                    case EnumObjectType.Reverse:
                        BuildReverseObjectCommand(oDesignObject as Reverse, sDesignObjectData, oDesignSettings);
                        break;
                    case EnumObjectType.RedArea:
                        BuildRedAreaObjectCommand(oDesignObject as RedArea, sDesignObjectData, oDesignSettings);
                        break;
                    case EnumObjectType.Command:
                        BuildCommandObjectCommand(oDesignObject as Command, sDesignObjectData, oDesignSettings);
                        break;
                    case EnumObjectType.Rfid:
                        Rfid oRfid = oDesignObject as Rfid;
                        if (oRfid.CommunicationBandSettings is UHFSettings)
                        {
                            BuildRfidExObjectCommand(oRfid, sDesignObjectData, oDesignSettings);
                        }
                        else
                        {
                            BuildRfidObjectCommand(oRfid, sDesignObjectData, oDesignSettings);
                        }
                        break;
                    // Object types not listed add no command and still return true.
                    default:
                        break;
                }
                return true;
            }
            catch (BodyCommandBuilderException ex)
            {
                // The exception message is mapped to an error code, and the error is shown here.
                // Callers get false and should not report it again.
                ShowError(GetErrorCode(ex.Message), oDesignObject.Name);
                return false;
            }
            catch (Exception ex)
            {
                // Any other exception is shown with its message under E_Exception.
                ShowError(ErrorCode.E_Exception, oDesignObject.Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 例外メッセージ（Const.Exception）からエラーコードを取得します。
        /// </summary>
        private static string GetErrorCode(string sMessage)
        {
            // Messages not listed below, such as E_WindowsFontCmp, fall back to E_Exception.
            switch (sMessage)
            {
                case Const.Exception.E_NotSupportCommand: return ErrorCode.E_NotSupportCommand;
                case Const.Exception.E_GetCommand: return ErrorCode.E_GetCommand;
                case Const.Exception.E_GetFont: return ErrorCode.E_GetFont;
                case Const.Exception.E_NotSupportSymbol: return ErrorCode.E_NotSupportSymbol;
                case Const.Exception.E_GetVariable: return ErrorCode.E_GetVariable;
                case Const.Exception.E_InputGraphic: return ErrorCode.E_InputGraphic;
                case Const.Exception.E_ConvertGraphic: return ErrorCode.E_ConvertGraphic;
                case Const.Exception.E_OutsidePaper: return ErrorCode.E_OutsidePaper;
                case Const.Exception.E_ReplaceBodyParm: return ErrorCode.E_ReplaceBodyParm;
                case Const.Exception.E_BadBitmapDetected: return ErrorCode.E_BadBitmapDetected;
                default: return ErrorCode.E_Exception;
            }
        }

        /// <summary>
        /// 前回発行コマンドを再利用したとき、そのキャッシュ情報を今回分として記録します。
        /// （次のレコードで再利用できるよう、SBPLCacheDataList の末尾に積みます）
        /// </summary>
        /// <param name="oSBPLCacheData">再利用したキャッシュ情報</param>
        private void BuildCommadWithPreviousGeneratedCommand(SBPLCacheData oSBPLCacheData)
        {
            // Entries are appended in build order, so the list follows the order of the commands.
            m_lstSBPLCacheDataList.Add(oSBPLCacheData);
        }
        #endregion

        #region テキスト発行
        /// <summary>
        /// テキストオブジェクトの明細命令を構築します。
        /// プリンタフォントはフォントのコマンドで、Windowsフォントは描画した画像をグラフィックコマンドで出力します。
        /// </summary>
        /// <param name="oText">テキストオブジェクト</param>
        /// <param name="sDesignObjectData">印字する文字列</param>
        /// <param name="oDesignSettings">デザイン設定</param>
        private void BuildTextObjectCommand(Text oText, string sDesignObjectData, DesignSettings oDesignSettings)
        {
            // With no data to print, neither the text command nor its reverse command is built.
            if (!CanTextCommand(oText, sDesignObjectData))
            {
                return;
            }

            // 前回発行コマンドから作成
            if (!BuildCommadWithPreviousSBPLCommand_object(oText, sDesignObjectData, oDesignSettings))
            {
                // A new m_oPregeneratedCommand is started for each command before it is built and
                // registered.
                m_oPregeneratedCommand = new GeneratedCommand();
                SBPLCacheData oSBPLCacheData = null;
                // Cache data is only made when reusing earlier commands
                // (IsPreviousCommandDiversion). Otherwise null is passed through the ref
                // parameters.
                if (IsPreviousCommandDiversion)
                {
                    oSBPLCacheData = new SBPLCacheData();
                    oSBPLCacheData.Name = oText.Name;
                }

                byte[] byCommand;
                if (oText.FontType == EnumFontType.Printer)
                {
                    byCommand = CreatePrinterFontTextCommand(oText, sDesignObjectData, oDesignSettings, ref oSBPLCacheData);
                }
                else
                {
                    byCommand = CreateWindowsFontTextCommand(oText, sDesignObjectData, oDesignSettings, ref oSBPLCacheData);
                }
                RegistCommand(oText, byCommand, oDesignSettings, oSBPLCacheData);
            }
            AddPreviousSBPLCommand_object(oText, sDesignObjectData);

            // 反転印字（文字の領域を反転する。前回発行コマンドは別のキーで持つ）
            if (oText.PrintColor == EnumPrintColor.Reverse && oText.AreaShapeWidth > 0 && oText.AreaShapeHeight > 0)
            {
                string sReverseName = oText.Name + "Reverse";
                if (!BuildCommadWithPreviousSBPLCommand_string(oText, sReverseName, oDesignSettings))
                {
                    m_oPregeneratedCommand = new GeneratedCommand();
                    SBPLCacheData oReverseCacheData = null;
                    if (IsPreviousCommandDiversion)
                    {
                        oReverseCacheData = new SBPLCacheData();
                        oReverseCacheData.Name = sReverseName;
                    }
                    string sReverse = GetCommand(Type.Reverse, null, new ReplaceAnyCommandParam(), ref oReverseCacheData);
                    // The reverse area is placed at the text's X and Y, with no area alignment
                    // offset.
                    ReplaceLocateCommand(oText.Rotation, oText.X, oText.Y, oDesignSettings, ref sReverse, ref oReverseCacheData);
                    ReplaceBodyParam("[ReverseWidth]", ref sReverse, new object[] { oText.AreaShapeWidth });
                    ReplaceBodyParam("[ReverseHeight]", ref sReverse, new object[] { oText.AreaShapeHeight });
                    RegistCommand(oText, m_oAscIIEncoding.Encoding.GetBytes(sReverse), oDesignSettings, oReverseCacheData);
                }
                AddPreviousSBPLCommand_string(oText, sReverseName);
            }
        }

        /// <summary>
        /// プリンタフォントのテキストコマンドを作成します。
        /// </summary>
        private byte[] CreatePrinterFontTextCommand(Text oText, string sDesignObjectData, DesignSettings oDesignSettings, ref SBPLCacheData oSBPLCacheData)
        {
            // The first font whose model equals FontName is used. A missing font or non-printer
            // settings throw E_GetFont, which also guards every later use of oSettings.
            PrinterFontSettings oSettings = oText.FontTypeSettings as PrinterFontSettings;
            PrinterFontItem oFont = (oSettings == null) ? null
                : m_oPrinter.PrinterInfo.Fonts.FirstOrDefault(oItem => oItem.FontBasic.Model == oSettings.FontName);
            if (oFont == null)
            {
                throw new BodyCommandBuilderException(Const.Exception.E_GetFont);
            }

            string sData = sDesignObjectData;
            // Multilingual and scalable fonts take UTF-16 big-endian data. They also count as
            // outline when the pitch is computed.
            bool bIsTwoByteCode = (oFont.FontBasic.Type == EnumFontTypes.Multilingual || oFont.FontBasic.Type == EnumFontTypes.Scalable);
            bool bIsOutline = (oFont.FontBasic.Type == EnumFontTypes.Outline || oFont.FontBasic.Type == EnumFontTypes.OutlineKanji || bIsTwoByteCode);

            // 文字間ピッチ（均等割付は最大桁数までの余白を文字間に配分する）
            int nPitch = oSettings.FixedPitch;
            // Uniform pitch applies only to fixed data without line feeds. The data is padded to
            // the maximum length, and the pitch is computed from the padded text.
            if (oSettings.CharPitchType == EnumCharPitchType.Uniform && !oSettings.IsLineFeed && oText.DataType != EnumDataType.Variable)
            {
                string sPitchData = string.Empty;
                string sPadded = m_oPrinterEncoding.PadRightB(sData, GetTextMaxDataLength(oText));
                nPitch = LibUI.GetProportionalPitch(oFont, sPadded, m_oPrinter.PrinterInfo.FontCommand.PitchMax, ref sPitchData,
                                                    bIsOutline ? oSettings.FontOutlineWidth : 0, m_oPrinterEncoding.Encoding);
                // The pitch-adjusted string replaces the data when one is returned. Otherwise the
                // data is trimmed. A negative pitch is clamped to 0.
                sData = string.IsNullOrEmpty(sPitchData) ? sData.Trim() : sPitchData;
                if (nPitch < 0)
                {
                    nPitch = 0;
                }
            }

            // カウンター値を出力
            SequencePrinterInfo oSequencePrinterInfo = null;
            // Counter info is only looked up for variable data. A null result means no counter
            // replacement below.
            if (oText.DataType == EnumDataType.Variable)
            {
                oSequencePrinterInfo = GetSequencePrinterInfo(oText.VariableReference, oText.VariableNumber);
            }

            // The newline form is used only when line feed is on and the data actually contains
            // '\r'.
            bool bIsLineFeed = oSettings.IsLineFeed && sData.Contains('\r');
            ReplaceAnyCommandParam oParam = new ReplaceAnyCommandParam
            {
                Newline = bIsLineFeed,
                Counter = (oSequencePrinterInfo != null),
                Prop = IsActualProportional(oFont, oSettings),
                TwoColor = (oText.PrintColor == EnumPrintColor.Red),
            };

            string sCommand = GetCommand(GetPrinterFontCommandKey(oFont), GetPrinterFontSubKey(oFont, oSettings), oParam, ref oSBPLCacheData);

            // 印字位置（領域の揃え、縦書きの列ずれ）
            int nRealWidth;
            int nRealHeight;
            int nOffsetX;
            int nOffsetY;
            // The size computed here drives the area alignment. The extra offsets are added after
            // the point is transformed for rotation.
            GetPrinterFontRealSize(oSettings, oFont, sData, nPitch, oSettings.FontWidth, oSettings.FontHeight, oText.Rotation,
                                   out nRealWidth, out nRealHeight, out nOffsetX, out nOffsetY);
            IntPoint oBasePoint = new IntPoint(oText.X, oText.Y);
            // Alignment is computed on unrotated coordinates and then passed to TransformPoint
            // together with the base point.
            IntPoint oAlignPoint = new IntPoint(oText.X + GetAreaAlignOffset(oText, nRealWidth, true),
                                                oText.Y + GetAreaAlignOffset(oText, nRealHeight, false));
            IntPoint oLocatePoint = TransformPoint(oText.Rotation, oBasePoint, oAlignPoint);
            ReplaceLocateCommand(oText.Rotation, oLocatePoint.X + nOffsetX, oLocatePoint.Y + nOffsetY, oDesignSettings, ref sCommand, ref oSBPLCacheData);

            ReplacePitchEtxCommand(nPitch, oSettings.FontWidth, oSettings.FontHeight, ref sCommand);
            if (oSequencePrinterInfo != null)
            {
                ReplaceCounterCommand(oSequencePrinterInfo, ref sCommand);
            }
            ReplaceBodyParam("[Newline]", ref sCommand, new object[] { oSettings.LineFeedPitch });
            ReplaceBodyParam("[Smoothing]", ref sCommand, new object[] { IsActualSmoothing(oFont, oSettings) });

            // アウトライン
            ReplaceBodyParam("[Width]", ref sCommand, new object[] { oSettings.FontOutlineWidth });
            ReplaceBodyParam("[Height]", ref sCommand, new object[] { oSettings.FontOutlineHeight });
            ReplaceBodyParam("[Decoration]", ref sCommand, new object[] { oSettings.OutlineShape });

            // 多言語、スケーラブル
            if (oFont.FontBasic.Type == EnumFontTypes.Multilingual)
            {
                ReplaceBodyParam("[InputCharacterCode]", ref sCommand, new object[] { GetMultilingualCharCode() });
                ReplaceBodyParam("[MultilingualCharacterSet]", ref sCommand, new object[] { GetMultilingualCharSet(oFont) });
                ReplaceBodyParam("[Modification]", ref sCommand, new object[] { GetMultilingualModification(oSettings) });
            }
            else if (oFont.FontBasic.Type == EnumFontTypes.Scalable)
            {
                ReplaceBodyParam("[InputCharacterCode]", ref sCommand, new object[] { GetScalableCharCode() });
                ReplaceBodyParam("[ScalableCharacterSet]", ref sCommand, new object[] { GetScalabeCharSet(oFont) });
                ReplaceBodyParam("[Modification]", ref sCommand, new object[] { GetScalableModification(oSettings) });
            }
            ReplaceBodyParam("[MuliScalableWidth]", ref sCommand, new object[] { oSettings.FontOutlineWidth });
            ReplaceBodyParam("[MuliScalableHeight]", ref sCommand, new object[] { oSettings.FontOutlineHeight });

            // The command is encoded before the data goes in. The data bytes must not pass through
            // the ASCII encoding.
            byte[] byCommand = m_oAscIIEncoding.Encoding.GetBytes(sCommand);

            // データはエンコード後のバイト列で差し込む（ASCIIなので文字位置とバイト位置が一致する）
            int nIndex = sCommand.IndexOf("[Data]");
            if (nIndex >= 0)
            {
                // 多言語、スケーラブルは入力文字コード 1（UTF-16 ビッグエンディアン）
                byte[] byData = bIsTwoByteCode ? GetByteDataUTF16BE(sData) : GetByteData(sData);
                // Null data removes the placeholder and inserts nothing.
                byCommand = ReplaceByteData(byCommand, nIndex, "[Data]".Length, byData ?? new byte[0]);
            }
            return byCommand;
        }

        /// <summary>
        /// 置換表のキーを取得します。
        /// アウトライン、多言語、スケーラブルはフォント種類、その他はフォントのモデル名で引きます。
        /// </summary>
        private static string GetPrinterFontCommandKey(PrinterFontItem oFont)
        {
            // For these types the key does not depend on the model, so every font of one type
            // shares a command entry.
            switch (oFont.FontBasic.Type)
            {
                case EnumFontTypes.Outline: return Type.Outline;
                case EnumFontTypes.OutlineKanji: return Type.OutlineKanji;
                case EnumFontTypes.Multilingual: return Type.Multilingual;
                case EnumFontTypes.Scalable: return Type.Scalable;
                default: return oFont.FontBasic.Model;
            }
        }

        /// <summary>
        /// 領域定義のある文字列の揃え位置のずれを取得します。
        /// </summary>
        private static int GetAreaAlignOffset(Text oText, int nRealSize, bool bHorizontal)
        {
            // Without an area definition the text stays at its own X and Y.
            if (!oText.HasAreaDefinition)
            {
                return 0;
            }
            int nSpace;
            if (bHorizontal)
            {
                nSpace = oText.AreaSizeWidth - nRealSize;
                switch (oText.AreaHorizontalAlignment)
                {
                    // Integer division halves the spare space. For example, area 100 and size 37
                    // give 31 for center and 63 for right.
                    case EnumAreaHorizontalAlignment.Center: nSpace = nSpace / 2; break;
                    case EnumAreaHorizontalAlignment.Right: break;
                    default: nSpace = 0; break;
                }
            }
            else
            {
                nSpace = oText.AreaSizeHeight - nRealSize;
                switch (oText.AreaVerticalAlignment)
                {
                    case EnumAreaVerticalAlignment.Middle: nSpace = nSpace / 2; break;
                    case EnumAreaVerticalAlignment.Bottom: break;
                    default: nSpace = 0; break;
                }
            }
            // A text larger than its area gives negative space, which is clamped to 0, so the text
            // is never shifted back past its origin.
            return Math.Max(0, nSpace);
        }

        /// <summary>
        /// Windowsフォントのテキストを画像にしてグラフィックコマンドを作成します。
        /// 印刷処理が先に描画していればその画像を、なければここで描画します。
        /// </summary>
        private byte[] CreateWindowsFontTextCommand(Text oText, string sDesignObjectData, DesignSettings oDesignSettings, ref SBPLCacheData oSBPLCacheData)
        {
            // Windows font text is printed as an image, so a printer without a graphic command
            // cannot print it.
            if (!m_oPrinter.PrinterInfo.GraphicCommand.Exist)
            {
                throw new BodyCommandBuilderException(Const.Exception.E_NotSupportCommand);
            }

            int nPixelWidth;
            int nPixelHeight;
            int nRealWidth;
            int nRealHeight;
            double dRealWidth;
            double dRealHeight;
            // An image already drawn by the print process is reused. Drawing here only happens
            // when none exists.
            byte[] byGraphic = oText.GetPrintGraphicData(out nPixelWidth, out nPixelHeight, out nRealWidth, out nRealHeight, out dRealWidth, out dRealHeight);
            if (byGraphic == null)
            {
                string sPrintData = sDesignObjectData;
                m_oMLEdit.PackString(sPrintData, '\u0004'.ToString(), false, out sPrintData);
                m_oMLEdit.PackString(sPrintData, '\u0005'.ToString(), false, out sPrintData);
                sPrintData = CommandBuilder.ReplaceAiIndicator(sPrintData, true);
                oText.SetPrintTextData(sPrintData);
                oText.WinFontLogDrawingNumOfTimes = m_nWinFontLogDrawingNumOfTimes;
                // GDI drawing is used only for WindowsGDI fonts and only when IsWinFontGDIDrawing
                // is set.
                oText.CreatePrintGraphicData(m_oPrinter, oText.FontType == EnumFontType.WindowsGDI && m_bIsWinFontGDIDrawing);

                if (HasTraceLogHandler && oText.IsOutputTrace)
                {
                    TraceLogHandler.SetTextDrawingTraceData(oText.DrawingTraceData);
                    if (oText.DrawingBitmapTraceData != null)
                    {
                        TraceLogHandler.SetTextDrawingBitmap(oText.DrawingBitmapTraceData.LastOrDefault());
                    }
                    TraceLogHandler.Output();
                }
                if (HasWinFontLogHandler && oText.IsOutputWinFontLog)
                {
                    WinFontLogHandler.SetTextDrawingTraceData(oText.DrawingTraceData);
                    WinFontLogHandler.SetTextDrawingTraceBitmap(oText.DrawingBitmapTraceData);
                    WinFontLogHandler.Output();
                }
                // The compare error is thrown after the logs are written, so the failed drawing is
                // still logged.
                if (oText.IsWinFontCmpError)
                {
                    throw new BodyCommandBuilderException(Const.Exception.E_WindowsFontCmp);
                }
                // The image is read again after drawing to get the new data and sizes.
                byGraphic = oText.GetPrintGraphicData(out nPixelWidth, out nPixelHeight, out nRealWidth, out nRealHeight, out dRealWidth, out dRealHeight);
            }

            // グラフィックコマンドは8ドット単位、1ドット1ビット
            if (nPixelWidth <= 0 || nPixelHeight <= 0
                || (nPixelWidth % 8) != 0 || (nPixelHeight % 8) != 0
                || byGraphic == null || byGraphic.Length != ((nPixelWidth * nPixelHeight) / 8))
            {
                throw new BodyCommandBuilderException(Const.Exception.E_ConvertGraphic);
            }

            string sCommand = GetCommand(Type.Graphic, null, new ReplaceAnyCommandParam() { TwoColor = (oText.PrintColor == EnumPrintColor.Red) }, ref oSBPLCacheData);
            // The image is placed at the text's X and Y. No area alignment is applied to Windows
            // font text.
            ReplaceLocateCommand(oText.Rotation, oText.X, oText.Y, oDesignSettings, ref sCommand, ref oSBPLCacheData);
            // Sizes are passed in 8-dot units, so 64 by 16 dots becomes 8 by 2.
            return ConvertGraphicCommand(nPixelWidth / 8, nPixelHeight / 8, byGraphic, ref sCommand);
        }
        #endregion
    }
}
