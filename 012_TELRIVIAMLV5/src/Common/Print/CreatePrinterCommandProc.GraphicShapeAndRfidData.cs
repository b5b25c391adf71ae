/*
 * Turns one layout item (a graphic, a shape, a table, a command string or an RFID tag) into the
 * string data that the printer command builder sends for it. Each method resets the item's
 * IsSkipPregenerateObject flag, resolves the item's values from the item itself, from variables
 * through GetVariableData or from colors through GetDesignColorVariableData, and writes the result
 * into the out array oData. The methods share the m_bIsGenerateFixedDataCommands mode: while it is
 * set, variable-driven content is not resolved and is either marked "@NOT_PRINT_ITEM@" or flagged
 * to be skipped. Most failures show an error through ShowError and return false, and a
 * warning-only setting (IsGraphicConvert) decides whether a missing graphic is an error or is
 * silently skipped. The shared m_oStringBuilder is reused by several methods, so each use clears
 * it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using Circle = TELRIVIA.MLV5.Common.Design.Data.Circle;
using Line = TELRIVIA.MLV5.Common.Design.Data.Line;
using Rectangle = TELRIVIA.MLV5.Common.Design.Data.Rectangle;

namespace TELRIVIA.MLV5.Common.Print {
    using Triangle = TELRIVIA.MLV5.Common.Design.Data.Triangle;
    using Table = TELRIVIA.MLV5.Common.Design.Data.Table;

    /// <summary>
    /// PrinterCommand作成クラス
    /// </summary>
    public partial class CreatePrinterCommandProc {

        /// <summary>
        /// グラフィックデータを取得
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ</param>
        /// <param name="oGraphic">グラフィックレイアウト部品オブジェクト</param>
        /// <param name="sVariableData">可変機能用</param>
        /// <param name="bIsVariableLabel">コメント可変ラベルの場合true</param>
        /// <param name="oData">取得したデータ</param>
        /// <returns>true：成功、false：失敗</returns>
        private bool GetGraphicData(int nLayoutType, Design.Data.Graphic oGraphic,
            string[] sVariableData, bool bIsVariableLabel, out string[] oData) {

            // The out array always has one slot, and the finally block copies sData into it, so
            // the caller gets a value on every exit path, early returns and exceptions included.
            oData = new string[1];
            // Stays empty for the paste, preset and call cases; only the variable-reference case
            // and the fixed-data marker put text here, because those graphics travel as a
            // reference string instead of pixel data.
            string sData = string.Empty;

            // The try exists for the finally block, which forces a garbage collection and
            // publishes sData whatever branch returns; no exception is caught here, so an unknown
            // convert method still propagates to the caller.
            try {
                // グラフィックデータ取得済の場合
                if (oGraphic.PrintLoaded) {
                    // PrintLoaded is set by the paste, preset and call branches, so a graphic
                    // whose pixels were already prepared for printing is not loaded or converted
                    // again; the variable-reference branch never sets it and is evaluated anew on
                    // each call.
                    return true;
                }

                // グラフィックPrint情報を初期化
                oGraphic.InitPrintGraphicData();

                // パスかプリセット呼出の場合
                if (oGraphic.GraphicType == Design.EnumGraphicType.Paste || 
                    (oGraphic.GraphicType == Design.EnumGraphicType.Call && oGraphic.CallType == EnumCallType.Preset)) {
                
                    // Marked loaded before the file is read, so even when the file is missing or
                    // unreadable and the method returns true, later calls return early and the
                    // print data keeps the state left by InitPrintGraphicData.
                    oGraphic.PrintLoaded = true;
                    int nPixelWidth;
                    int nPixelHeight;
                    byte[] arbyGraphicData;
                    // Only a paste graphic taken from a file path reaches the file branch; a
                    // preset call and a paste whose image is stored in the layout go to the else
                    // branch and use the stored pixels.
                    if (oGraphic.EntryMethod == EnumEntryMethod.Path && oGraphic.GraphicType != Design.EnumGraphicType.Call) {

                        // 固定データ時の場合
                        if (m_bIsGenerateFixedDataCommands) {
                            // 固定データ作成の場合、BLMF印刷中の可変データ以外は無視する。
                            sData = "@NOT_PRINT_ITEM@";
                            // In fixed-data mode a path-based graphic is not read at all; the
                            // marker string reaches oData[0] through the finally block, and
                            // PrintLoaded is already true.
                            return true;
                        }
                        // パスでの取り込みの場合
                        string sFullPath = oGraphic.FileName;
                        // A relative path is resolved against the base folder that belongs to this
                        // layout type, so the same relative name can point to different folders
                        // for different layout types.
                        if (!System.IO.Path.IsPathRooted(sFullPath)) {
                            sFullPath = LibString.GetRootedPathFromBasePath(GetBasePathFromLayoutType(nLayoutType), sFullPath);
                        }
                        BitmapSource oBmp = null;
                        try {
                            // A missing file is only an error when IsGraphicConvert is on;
                            // otherwise the method returns true and the graphic is simply printed
                            // without image data.
                            if (!System.IO.File.Exists(sFullPath)) {
                                if (m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert) {
                                    // Err07060101：部品名：{0}、指定されたパスが存在しません。
                                    ShowError("Err07060101", new object[] { oGraphic.Name });
                                    return false;
                                }
                                return true;
                            }
                            // Any exception while decoding is logged and leaves oBmp null, so a
                            // corrupt image falls into the same null check as a failed load
                            // instead of ending the print.
                            oBmp = LibImage.GetBitmapSource(sFullPath);
                        } catch (Exception ex) {
                            PutExceptionLog(ex);
                        }
                        // Reached both when the decoder returned null and when it threw; the same
                        // IsGraphicConvert switch as for a missing file decides between error and
                        // silent skip.
                        if (oBmp == null) {
                            if (m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert) {
                                // Err07060102：部品名：{0}、画像の取得に失敗しました。
                                ShowError("Err07060102", new object[] { oGraphic.Name });
                                return false;
                            }
                            return true;
                        }

                        // Width and height are taken from the decoded bitmap in pixels, before
                        // conversion, and are stored next to the converted bytes by
                        // SetPrintGraphicData.
                        nPixelWidth = oBmp.PixelWidth;
                        nPixelHeight = oBmp.PixelHeight;
                        // 変換方式取得
                        switch (oGraphic.ActualConvertMethod) {
                            // 変換しない場合
                            case EnumConvertMethod.None:
                                // No conversion keeps the colour image as 32 bits per pixel; the
                                // second argument is passed through to LibImage unchanged.
                                arbyGraphicData = LibImage.Get32bppPixelsFromBitmapSource(oBmp, true);
                                break;
                            // SATO公式の画像貼付けと同じ白黒に変換して出力するする場合
                            case EnumConvertMethod.Simple:
                                // The simple method reduces the image to 1 bit per pixel using the
                                // graphic's own SimpleGraphicAdjust value as the threshold
                                // setting.
                                arbyGraphicData = LibImage.Get1bppPixelsFromBitmapSource(oBmp, oGraphic.SimpleGraphicAdjust);
                                break;
                            // 白黒の中間色で出力する場合
                            case EnumConvertMethod.HalfTone:
                                // The halftone method also produces 1 bit per pixel but takes no
                                // adjust value.
                                arbyGraphicData = LibImage.Get1bppPixelsFromHalftonBitmapSource(oBmp);
                                break;
                            default:
                                // An unlisted convert method throws; the finally block still runs,
                                // so oData[0] is set to the empty sData and the forced collection
                                // happens before the exception leaves the method.
                                throw new InvalidOperationException();
                        }

                    } else {
                        // 無可変固定データかどうか
                        oGraphic.IsSkipPregenerateObject = false;
                        // The skip flag is reset first so that a value left from an earlier print
                        // run does not carry over; it is set only in fixed-data mode, on a
                        // variable label, for an item that has an UnderlyingObject.
                        if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oGraphic.UnderlyingObject)) {
                            oGraphic.IsSkipPregenerateObject = true;
                        }

                        // 取り込みの場合
                        nPixelWidth = oGraphic.PastePixelWidth;
                        nPixelHeight = oGraphic.PastePixelHeight;
                        // The stored pixel size and bytes are used as they are, without any
                        // conversion step, unlike the file branch.
                        arbyGraphicData = oGraphic.GraphicData;
                    }

                    // グラフィックPrint情報をセット
                    oGraphic.SetPrintGraphicData(nPixelWidth, nPixelHeight, arbyGraphicData);

                // 変数参照貼付の場合
                } else if (oGraphic.GraphicType == Design.EnumGraphicType.Input) {
                    // 固定データ
                    if (m_bIsGenerateFixedDataCommands) {
                        // 固定データ作成の場合、BLMF印刷中の可変データ以外は無視する。
                        // ※変数参照貼付けは可変データ扱い
                        sData = "@NOT_PRINT_ITEM@";
                        // A variable-reference graphic always counts as variable data, so in
                        // fixed-data mode only the marker is returned and no variable lookup
                        // happens.
                        return true;
                    }
                    // 可変データ
                    VariableItem oItem;
                    // 変数参照データ取得
                    if (!GetVariableData(nLayoutType, sVariableData, oGraphic.VariableReference, oGraphic.VariableNumber, 
                        true, true, out oItem, out sData)) {
                        // Err07010101：部品名：{0}、変数参照貼付用変数部品が見つかりませんでした。
                        ShowError("Err07010101", new object[] { oGraphic.Name });
                        // A false result from GetVariableData means the referenced variable item
                        // was not found; this is reported as an error regardless of
                        // IsGraphicConvert.
                        return false;
                    }
                    // チェック
                    if (oItem.Type != EnumVariableType.Input || oItem.InputSettings.InputType != EnumVariableInputType.Graphic) {
                        // Err07060103：部品名：{0}、変数部品にグラフィック番号が直接入力されていません。
                        ShowError("Err07060103", new object[] { oGraphic.Name });
                        // The referenced variable must be an input-type variable whose input type
                        // is Graphic; any other variable cannot name an image and is always an
                        // error.
                        return false;
                    }
                    // The variable's text is trimmed before use, so a value such as " 12 " is read
                    // as graphic number 12 and a path with surrounding spaces still resolves.
                    sData = sData.Trim();
                    // 入力がパスだった場合
                    if (oItem.InputSettings.GraphicType == Variable.EnumGraphicType.Path) {
                        // パスでの取り込みの場合
                        string sFullPath = sData;
                        // Same relative-path rule as the file branch above, applied to the text
                        // taken from the variable.
                        if (!System.IO.Path.IsPathRooted(sFullPath)) {
                            sFullPath = LibString.GetRootedPathFromBasePath(GetBasePathFromLayoutType(nLayoutType), sFullPath);
                        }
                        BitmapSource oBmp = null;
                        try {
                            // The existence and decode checks here only validate the file; the
                            // bitmap itself is not converted or stored, because the output is a
                            // reference string.
                            if (!System.IO.File.Exists(sFullPath)) {
                                if (m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert) {
                                    // Err07060101：部品名：{0}、指定されたパスが存在しません。
                                    ShowError("Err07060101", new object[] { oGraphic.Name });
                                    return false;
                                }
                                return true;
                            }
                            oBmp = LibImage.GetBitmapSource(sFullPath);
                        } catch (Exception ex) {
                            PutExceptionLog(ex);
                        }
                        if (oBmp == null) {
                            if (m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert) {
                                // Err07060102：部品名：{0}、画像の取得に失敗しました。
                                ShowError("Err07060102", new object[] { oGraphic.Name });
                                return false;
                            }
                            return true;
                        }
                        // The result is the prefix "Path=" followed by the full rooted path, so a
                        // relative "logo.bmp" comes out as "Path=" plus the base folder joined
                        // with "logo.bmp".
                        sData = string.Format("{0}{1}", "Path=", sFullPath);

                    } else {
                        // プリセットグラフィック番号にするためのint
                        int nGraphicNumber;
                        // 入力値チェック
                        if (!int.TryParse(sData, out nGraphicNumber)) {
                            // Text that is not an integer cannot be a graphic number; it is an
                            // error only when IsGraphicConvert is on, otherwise the item is
                            // skipped with an empty sData.
                            if (m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert) {
                                // Err07060103：部品名：{0}、変数部品にグラフィック番号が直接入力されていません。
                                ShowError("Err07060103", new object[] { oGraphic.Name });
                                return false;
                            }
                            return true;
                        }
                        // Filled from the layout's own graphic list for a local number or from the
                        // global file for a global number; it stays null if the number is not
                        // registered.
                        Graphic.Data.Graphic oGraph = null;
                        // ローカルグラフィック番号の場合
                        if (oItem.InputSettings.GraphicType == Variable.EnumGraphicType.Local) {
                            // Looked up by number in the layout file's graphics; a number with no
                            // entry yields null and goes to the check below.
                            oGraph = m_oLayoutFile.Graphics.GetGraphic(nGraphicNumber);
                        // グローバルグラフィック番号の場合
                        // ※m_oGlobalFileは未選択でも初期化はされているため、nullでの判定は不可。
                        } else if (m_oGlobalFile != null) {
                            // Global graphics come from m_oGlobalFile; if it is null, oGraph stays
                            // null and the number is treated as not found.
                            oGraph = m_oGlobalFile.Graphics.GetGraphic(nGraphicNumber);
                        }
                        // An unknown graphic number is treated like a non-numeric entry: an error
                        // when IsGraphicConvert is on, otherwise silently skipped.
                        if (oGraph == null) {
                            if (m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert) {
                                // Err07060103：部品名：{0}、変数部品にグラフィック番号が直接入力されていません。
                                ShowError("Err07060103", new object[] { oGraphic.Name });
                                return false;
                            }
                            return true;
                        }
                        if (oItem.InputSettings.GraphicType == Variable.EnumGraphicType.Local) {
                            // For local graphic 12 the data becomes "Local=12", and in the branch
                            // below a global one becomes "Global=12"; the number is written
                            // without padding.
                            sData = string.Format("{0}{1}", "Local=", nGraphicNumber);
                        } else {
                            sData = string.Format("{0}{1}", "Global=", nGraphicNumber);
                        }
                    }

                // 呼出の場合
                } else if (oGraphic.GraphicType == Design.EnumGraphicType.Call) {

                    // As in the paste branch, the graphic is marked loaded before the lookup, so a
                    // call that fails without an error is not retried on a later call.
                    oGraphic.PrintLoaded = true;
                    Graphic.Data.Graphic oGraph = null;
                    // Only the local and global call types look up a graphic here; any other value
                    // leaves oGraph null and ends in the not-found handling below.
                    switch (oGraphic.CallType) {
                            // コピー
                        case EnumCallType.Preset:
                            // 無可変固定データかどうか
                            oGraphic.IsSkipPregenerateObject = false;
                            if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oGraphic.UnderlyingObject)) {
                                oGraphic.IsSkipPregenerateObject = true;
                            }
                            break;
                        case EnumCallType.Local:
                            // 無可変固定データかどうか
                            oGraphic.IsSkipPregenerateObject = false;
                            if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oGraphic.UnderlyingObject)) {
                                oGraphic.IsSkipPregenerateObject = true;
                            }
                            // A local call finds the graphic by its CallName in the layout file's
                            // graphic list.
                            oGraph = m_oLayoutFile.Graphics.GetGraphic(oGraphic.CallName);
                            break;
                        case EnumCallType.Global:
                            // 固定データ
                            if (m_bIsGenerateFixedDataCommands) {
                                // 固定データ作成の場合、BLMF印刷中の可変データ以外は無視する。
                                sData = "@NOT_PRINT_ITEM@";
                                // A global call counts as variable data, so in fixed-data mode
                                // only the marker is returned and no lookup in the global file
                                // happens.
                                return true;
                            }
                            // 可変データ
                            // 値取得
                            // ※m_oGlobalFileは未選択でも初期化はされているため、nullでの判定は不可。
                            if (m_oGlobalFile != null) {
                                // A global call finds the graphic by CallName in m_oGlobalFile; a
                                // null global file leaves oGraph null.
                                oGraph = m_oGlobalFile.Graphics.GetGraphic(oGraphic.CallName);
                            }
                            break;
                        default:
                            break;
                    }

                    // 取得できない場合
                    if (oGraph == null) {
                        // A graphic that could not be found is an error only when IsGraphicConvert
                        // is on; otherwise the method succeeds with no print data set.
                        if (m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert) {
                            // Err07060103：部品名：{0}、変数部品にグラフィック番号が直接入力されていません。
                            ShowError("Err07060103", new object[] { oGraphic.Name });
                            return false;
                        }
                        return true;
                    }

                    // グラフィックPrint情報をセット
                    oGraphic.SetPrintGraphicData(oGraph.PixelWidth, oGraph.PixelHeight, oGraph.GraphicData);
                }

                // Reached by the variable-reference branch with a reference string in sData and by
                // the other branches with pixel data set on the graphic.
                return true;

            } finally {
                // Runs on every exit, including the early return for an already loaded graphic, so
                // each call forces a collection; this matters after decoding large bitmaps.
                LibSystemResource.ExecuteGcCollectForced();
                // 取得したデータ
                oData[0] = sData;
            }
        }
        /// <summary>
        /// 直線データを取得
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ</param>
        /// <param name="oLine">直線レイアウト部品オブジェクト</param>
        /// <param name="sVariableData">可変機能用</param>
        /// <param name="bIsVariableLabel">コメント可変ラベルの場合true</param>
        /// <param name="oData">取得したデータ</param>
        /// <returns>true：成功、false：失敗</returns>
        private bool GetLineData(int nLayoutType, Line oLine,
            string[] sVariableData, bool bIsVariableLabel, out string[] oData) {

            // Two slots: the first is left null, and the second receives the line colour as an RGB
            // string when colours are resolved.
            oData = new string[2];

            // 無可変固定データかどうか
            oLine.IsSkipPregenerateObject = false;
            // On a variable label in fixed-data mode, an item with an UnderlyingObject is only
            // flagged and the method ends with both slots null.
            if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oLine.UnderlyingObject)) {
                oLine.IsSkipPregenerateObject = true;
                // Returning true with the flag set tells the caller the item succeeded; no colour
                // is resolved for it.
                return true;
            }

            // それ以外の可変データ

            // 印刷用の色取得
            if (!m_bIsGenerateFixedDataCommands) {
                string sRGB;
                // The line colour may come from a variable; a failure is returned as false here,
                // and any error message is left to GetDesignColorVariableData.
                if (!GetDesignColorVariableData(nLayoutType, sVariableData, oLine.Name, oLine.LineColor, out sRGB)) {
                    return false;
                }
                // Colours are only resolved outside fixed-data mode, so in fixed-data mode
                // oData[1] stays null even for an item that is not skipped.
                oData[1] = sRGB;
            }

            // True also covers fixed-data mode without the skip flag, where the array is returned
            // with null slots.
            return true;
        }
        /// <summary>
        /// 矩形データを取得
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ</param>
        /// <param name="oRectangle">矩形レイアウト部品オブジェクト</param>
        /// <param name="sVariableData">可変機能用</param>
        /// <param name="bIsVariableLabel">コメント可変ラベルの場合true</param>
        /// <param name="oData">取得したデータ</param>
        /// <returns>true：成功、false：失敗</returns>
        private bool GetRectangleData(int nLayoutType, Rectangle oRectangle,
            string[] sVariableData, bool bIsVariableLabel, out string[] oData) {

            // Three slots: index 0 unused, index 1 the line colour, index 2 the fill colour; the
            // same layout is used by the triangle, circle and table methods below.
            oData = new string[3];

            // 無可変固定データかどうか
            oRectangle.IsSkipPregenerateObject = false;
            // Same skip rule as for lines: fixed-data mode, a variable label and an
            // UnderlyingObject together set the flag and end the method with null colours.
            if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oRectangle.UnderlyingObject)) {
                oRectangle.IsSkipPregenerateObject = true;
                return true;
            }

            // それ以外の可変データ

            // 印刷用の色取得
            if (!m_bIsGenerateFixedDataCommands) {
                string sLineRGB;
                // The line colour is resolved first; if it fails, the fill colour is not resolved
                // and neither slot is written.
                if (!GetDesignColorVariableData(nLayoutType, sVariableData, oRectangle.Name, oRectangle.LineColor, out sLineRGB)) {
                    return false;
                }
                string sBackColorRGB;
                // The fill colour uses the same resolver with the item's BackGroundColor; both
                // colours must succeed before either is stored.
                if (!GetDesignColorVariableData(nLayoutType, sVariableData, oRectangle.Name, oRectangle.BackGroundColor, out sBackColorRGB)) {
                    return false;
                }
                // Both slots are written together only after both lookups succeed, so the array
                // never holds one colour without the other.
                oData[1] = sLineRGB;
                oData[2] = sBackColorRGB;
            }

            return true;
        }
        /// <summary>
        /// 三角形データを取得
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ</param>
        /// <param name="oTriangle">三角形レイアウト部品オブジェクト</param>
        /// <param name="sVariableData">可変機能用</param>
        /// <param name="bIsVariableLabel">コメント可変ラベルの場合true</param>
        /// <param name="oData">取得したデータ</param>
        /// <returns>true：成功、false：失敗</returns>
        private bool GetTriangleData(int nLayoutType, Triangle oTriangle,
            string[] sVariableData, bool bIsVariableLabel, out string[] oData) {

            // Same three-slot layout as the rectangle: unused first slot, line colour, then fill
            // colour.
            oData = new string[3];

            // 無可変固定データかどうか
            oTriangle.IsSkipPregenerateObject = false;
            // Same skip rule as the rectangle; a flagged triangle returns true with no colours.
            if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oTriangle.UnderlyingObject)) {
                oTriangle.IsSkipPregenerateObject = true;
                return true;
            }

            // それ以外の可変データ

            // 印刷用の色取得
            if (!m_bIsGenerateFixedDataCommands) {
                string sLineRGB;
                // Line colour first, then fill colour; the first failure returns false and leaves
                // both slots null.
                if (!GetDesignColorVariableData(nLayoutType, sVariableData, oTriangle.Name, oTriangle.LineColor, out sLineRGB)) {
                    return false;
                }
                string sBackColorRGB;
                if (!GetDesignColorVariableData(nLayoutType, sVariableData, oTriangle.Name, oTriangle.BackGroundColor, out sBackColorRGB)) {
                    return false;
                }
                oData[1] = sLineRGB;
                oData[2] = sBackColorRGB;
            }

            return true;
        }
        /// <summary>
        /// 円データを取得
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ</param>
        /// <param name="oCircle">円レイアウト部品オブジェクト</param>
        /// <param name="sVariableData">可変機能用</param>
        /// <param name="bIsVariableLabel">コメント可変ラベルの場合true</param>
        /// <param name="oData">取得したデータ</param>
        /// <returns>true：成功、false：失敗</returns>
        private bool GetCircleData(int nLayoutType, Circle oCircle,
            string[] sVariableData, bool bIsVariableLabel, out string[] oData) {

            // Same three-slot layout as the rectangle and triangle.
            oData = new string[3];

            // 無可変固定データかどうか
            oCircle.IsSkipPregenerateObject = false;
            // Same skip rule; a flagged circle returns true without resolving colours.
            if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oCircle.UnderlyingObject)) {
                oCircle.IsSkipPregenerateObject = true;
                return true;
            }

            // それ以外の可変データ

            // 印刷用の色取得
            if (!m_bIsGenerateFixedDataCommands) {
                string sLineRGB;
                // Line and fill colours are resolved in that order, and a failure in either
                // returns false before anything is stored.
                if (!GetDesignColorVariableData(nLayoutType, sVariableData, oCircle.Name, oCircle.LineColor, out sLineRGB)) {
                    return false;
                }
                string sBackColorRGB;
                if (!GetDesignColorVariableData(nLayoutType, sVariableData, oCircle.Name, oCircle.BackGroundColor, out sBackColorRGB)) {
                    return false;
                }
                oData[1] = sLineRGB;
                oData[2] = sBackColorRGB;
            }

            return true;
        }
        /// <summary>
        /// 自動図形データを取得
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ</param>
        /// <param name="oAutoShape">自動図形レイアウト部品オブジェクト</param>
        /// <param name="sVariableData">可変機能用</param>
        /// <param name="bIsVariableLabel">コメント可変ラベルの場合true</param>
        /// <param name="oData">取得したデータ</param>
        /// <returns>true：成功、false：失敗</returns>
        private bool GetAutoShapeData(int nLayoutType, AutoShape oAutoShape,
            string[] sVariableData, bool bIsVariableLabel, out string[] oData) {

            // One slot that is never written; an auto shape has no print data of its own here, so
            // only the skip flag is decided.
            oData = new string[1];

            // 無可変固定データかどうか
            oAutoShape.IsSkipPregenerateObject = false;
            // The flag is the only output of this method; the method returns true whether or not
            // it is set.
            if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oAutoShape.UnderlyingObject)) {
                oAutoShape.IsSkipPregenerateObject = true;
                return true;
            }

            // それ以外の可変データ

            // 印刷用用データは取得しない

            return true;
        }
        /// <summary>
        /// テーブルデータを取得
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ</param>
        /// <param name="oTable">テーブルレイアウト部品オブジェクト</param>
        /// <param name="sVariableData">可変機能用</param>
        /// <param name="bIsVariableLabel">コメント可変ラベルの場合true</param>
        /// <param name="oData">取得したデータ</param>
        /// <returns>true：成功、false：失敗</returns>
        private bool GetTableData(int nLayoutType, Table oTable,
            string[] sVariableData, bool bIsVariableLabel, out string[] oData) {

            // Same three-slot layout as the rectangle: unused first slot, line colour, then fill
            // colour.
            oData = new string[3];

            // 無可変固定データかどうか
            oTable.IsSkipPregenerateObject = false;
            // Same skip rule as the other shapes; a flagged table returns true with no colours.
            if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oTable.UnderlyingObject)) {
                oTable.IsSkipPregenerateObject = true;
                return true;
            }

            // それ以外の可変データ

            // 印刷用の色取得
            if (!m_bIsGenerateFixedDataCommands) {
                string sLineRGB;
                // Line colour first, then fill colour; either failure returns false and neither
                // slot is written.
                if (!GetDesignColorVariableData(nLayoutType, sVariableData, oTable.Name, oTable.LineColor, out sLineRGB)) {
                    return false;
                }
                string sBackColorRGB;
                if (!GetDesignColorVariableData(nLayoutType, sVariableData, oTable.Name, oTable.BackGroundColor, out sBackColorRGB)) {
                    return false;
                }
                oData[1] = sLineRGB;
                oData[2] = sBackColorRGB;
            }

            return true;
        }
        /// <summary>
        /// 反転部品データを取得
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ</param>
        /// <param name="oReverse">反転部品レイアウト部品オブジェクト</param>
        /// <param name="sVariableData">可変機能用</param>
        /// <param name="bIsVariableLabel">コメント可変ラベルの場合true</param>
        /// <param name="oData">取得したデータ</param>
        /// <returns>true：成功、false：失敗</returns>
        private bool GetReverseData(int nLayoutType, Reverse oReverse,
            string[] sVariableData, bool bIsVariableLabel, out string[] oData) {

            // One slot that is never written; like the auto shape, this method only decides the
            // skip flag.
            oData = new string[1];

            // 無可変固定データかどうか
            oReverse.IsSkipPregenerateObject = false;
            // Fixed-data mode, a variable label and an UnderlyingObject together mark the item to
            // be skipped.
            if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oReverse.UnderlyingObject)) {
                oReverse.IsSkipPregenerateObject = true;
                return true;
            }

            // それ以外の可変データ

            // 印刷用用データは取得しない

            return true;
        }
        /// <summary>
        /// 赤枠囲みデータを取得
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ</param>
        /// <param name="oRedArea">赤枠囲みレイアウト部品オブジェクト</param>
        /// <param name="sVariableData">可変機能用</param>
        /// <param name="bIsVariableLabel">コメント可変ラベルの場合true</param>
        /// <param name="oData">取得したデータ</param>
        /// <returns>true：成功、false：失敗</returns>
        private bool GetRedAreaData(int nLayoutType, RedArea oRedArea,
            string[] sVariableData, bool bIsVariableLabel, out string[] oData) {

            // One slot that is never written; this method only decides the skip flag and always
            // returns true.
            oData = new string[1];

            // 無可変固定データかどうか
            oRedArea.IsSkipPregenerateObject = false;
            // Same skip rule as the other items without print data of their own.
            if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oRedArea.UnderlyingObject)) {
                oRedArea.IsSkipPregenerateObject = true;
                return true;
            }

            // それ以外の可変データ

            // 印刷用用データは取得しない

            return true;
        }
        /// <summary>
        /// 文字列パターンデータを取得
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ</param>
        /// <param name="oCommand">文字列パターンレイアウト部品オブジェクト</param>
        /// <param name="sVariableData">可変機能用</param>
        /// <param name="bIsVariableLabel">コメント可変ラベルの場合true</param>
        /// <param name="oData">取得したデータ</param>
        /// <returns>true：成功、false：失敗</returns>
        private bool GetCommandData(int nLayoutType, Command oCommand,
            string[] sVariableData, bool bIsVariableLabel, out string[] oData) {

            // One slot, filled in the finally block from sData on every exit, including the skip
            // and marker returns.
            oData = new string[1];
            // Stays empty if the command is neither a paste, a variable reference nor a file, so
            // such an item outputs an empty string.
            string sData = string.Empty;

            try {
                // 文字列直接入力の場合
                if (oCommand.IsDataPaste) {
                    // The pasted text is copied before the skip check, so even a skipped item
                    // hands its text back through oData[0].
                    sData = oCommand.PasteCommand;
                    // 無可変固定データかどうか
                    oCommand.IsSkipPregenerateObject = false;
                    // Unlike the other items, the skip also requires PlaceOnSheet; a pasted
                    // command that is not placed on the sheet is not flagged.
                    if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oCommand.UnderlyingObject) && oCommand.PlaceOnSheet) {
                        oCommand.IsSkipPregenerateObject = true;
                        return true;
                    }
                    // それ以外の可変データ扱い

                // 変数参照貼付の場合
                } else if (oCommand.IsDataVariable) {
                    // 固定データ作成の場合、BLMF印刷中の可変データ以外は無視する。
                    if (m_bIsGenerateFixedDataCommands) {
                        // 固定データ作成の場合、BLMF印刷中の可変データ以外は無視する。
                        sData = "@NOT_PRINT_ITEM@";
                        // The marker is returned before escape handling, so it is never altered by
                        // the escape replacement below.
                        return true;
                    }
                    VariableItem oItem;
                    // 値取得
                    if (!GetVariableData(nLayoutType, sVariableData, oCommand.VariableReference, oCommand.VariableNumber,
                        true, true, out oItem, out sData)) {
                        // Err07010101：部品名：{0}、変数参照貼付用変数部品が見つかりませんでした。
                        ShowError("Err07010101", new object[] { oCommand.Name });
                        return false;
                    }
                    // The shared builder is cleared first because other methods use it as well;
                    // the result is prefix, value and suffix, so prefix "[", value "42" and suffix
                    // "]" give "[42]".
                    m_oStringBuilder.Length = 0;
                    m_oStringBuilder.Append(oCommand.VariablePrefix);
                    m_oStringBuilder.Append(sData);
                    m_oStringBuilder.Append(oCommand.VariableSuffix);
                    sData = m_oStringBuilder.ToString();

                // ファイル取り込みの場合
                } else if (oCommand.IsDataFile) {
                    // 固定有無は気にしない
                    // 文字列長チェックも行わない

                    sData = oCommand.GetFileDataBase64String();
                }

                // 出力データからエスケープコードを置換する場合
                if (oCommand.IsEscapeDataFormat) {
                    // Escape handling takes three passes so that a doubled caret stays a literal
                    // caret: "^^" is first parked as character 0x01 so the next pass does not turn
                    // it into ESC.
                    sData = sData.Replace("^^", "\x001");
                    // Every single caret left after the first pass becomes ESC (0x1B).
                    sData = sData.Replace('^', (char)0x001b); // ESCはASCIIコードの27が入っている文字。
                    // The parked 0x01 characters turn back into a single caret, so "A^^B^C"
                    // becomes "A^B" then ESC then "C"; any 0x01 already present in the data also
                    // ends up as a caret.
                    sData = sData.Replace('\x001', '^');
                }

                // The escape replacement runs for pasted, variable and file data alike, whenever
                // IsEscapeDataFormat is on.
                return true;

            } finally {
                // 取得したデータ
                oData[0] = sData;
            }
        }
        /// <summary>
        /// RFIDデータを取得
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプ</param>
        /// <param name="oRfid">RFIDレイアウト部品オブジェクト</param>
        /// <param name="sVariableData">可変機能用</param>
        /// <param name="bEnableAIFormatError">AIフォーマットエラー有効</param>
        /// <param name="bIsVariableLabel">コメント可変ラベルの場合true</param>
        /// <param name="oData">取得したデータ</param>
        /// <returns>true：成功、false：失敗</returns>
        private bool GetRfidData(int nLayoutType, Rfid oRfid,
            string[] sVariableData, bool bEnableAIFormatError, bool bIsVariableLabel, out string[] oData) {

            // One slot, filled in the finally block from sHF; for UHF tags sHF is rebuilt at the
            // end from the EPC and USER parts.
            oData = new string[1];
            // Holds the HF payload, and for UHF it finally holds the combined EPC and USER string;
            // it is also where the fixed-data marker is placed.
            string sHF = string.Empty;
            // EPC part of a UHF tag; stays empty if the UHF data could not be resolved or the
            // conversion asked for no binary.
            string sEPC = string.Empty;
            // Holds the USER memory part of a UHF tag, taken from the USER paste data or USER
            // variable.
            string sTID = string.Empty;

            try {
                // 13.56Mhzの場合
                if (oRfid.CommunicationBand == EnumCommunicationBand.HF) {
                    VariableItem oItem = null;
                    // 文字列直接入力の場合
                    if (oRfid.DataType == EnumDataType.Paste) {
                        // Pasted HF data is taken before the skip check, so a skipped item still
                        // returns its pasted text through oData[0].
                        sHF = oRfid.PasteData;
                        // 無可変固定データかどうか
                        oRfid.IsSkipPregenerateObject = false;
                        // Same skip rule as the shape items: fixed-data mode, a variable label and
                        // an UnderlyingObject.
                        if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oRfid.UnderlyingObject)) {
                            oRfid.IsSkipPregenerateObject = true;
                            return true;
                        }
                        // それ以外の可変データ扱い

                    // 変数参照貼付の場合
                    } else if (oRfid.DataType == EnumDataType.Variable) {
                        // 固定データ作成の場合、BLMF印刷中の可変データ以外は無視する。
                        if (m_bIsGenerateFixedDataCommands) {
                            // 固定データ作成の場合、BLMF印刷中の可変データ以外は無視する。
                            sHF = "@NOT_PRINT_ITEM@";
                            // Variable HF data is not resolved in fixed-data mode; the marker is
                            // returned and no length limits are applied.
                            return true;
                        }
                        // 値取得
                        if (!GetVariableData(nLayoutType, sVariableData, oRfid.VariableReference, oRfid.VariableNumber, 
                            true, true, out oItem, out sHF)) {
                            // Err07010101：部品名：{0}、変数参照貼付用変数部品が見つかりませんでした。
                            ShowError("Err07010101", new object[] { oRfid.Name });
                            return false;
                        }
                        // The shared builder is cleared before wrapping the variable value in the
                        // RFID item's prefix and suffix.
                        m_oStringBuilder.Length = 0;
                        m_oStringBuilder.Append(oRfid.VariablePrefix);
                        m_oStringBuilder.Append(sHF);
                        m_oStringBuilder.Append(oRfid.VariableSuffix);
                        sHF = m_oStringBuilder.ToString();
                    }

                    int nDataMaxByteLength;
                    // 末尾スペース除去
                    if (oRfid.IsUseRemoveTrailingSpacesInputFormat && oRfid.IsRemoveTrailingSpaces) {

                        // フィールド区切りを考慮したバイナリロール処理
                        bool bRoleBinaryFieldPos = false;
                        // The trailing 0x05 handling applies only to variable data whose variable
                        // item is marked binary and whose value is not empty.
                        if ((oRfid.DataType == EnumDataType.Variable) &&
                            (oItem != null) &&
                            (oItem.IsBinaryData) &&
                            (!string.IsNullOrEmpty(sHF))) {
                            // A binary field value ending in 0x05 has that character set aside,
                            // because TrimEnd does not treat 0x05 as white space and would stop
                            // there without removing the spaces before it.
                            if (sHF[sHF.Length - 1] == '\u0005') {
                                bRoleBinaryFieldPos = true;
                                // Example: "AB  " followed by 0x05 loses the 0x05 here, is trimmed
                                // to "AB", and gets 0x05 back below.
                                sHF = sHF.Remove(sHF.Length - 1);
                            }
                        }

                        // 文字列の末尾にある空白を削除
                        sHF = sHF.TrimEnd();

                        // Puts the set-aside 0x05 back after trimming, using the shared builder,
                        // so the field end marker survives the trim.
                        if (bRoleBinaryFieldPos) {
                            m_oStringBuilder.Clear();
                            m_oStringBuilder.Append(sHF);
                            m_oStringBuilder.Append('\u0005');
                            sHF = m_oStringBuilder.ToString();
                        }
                    }

                    // HEX入力の場合
                    bool bIsUseRemoveTrailingSpaces_EllipsePrint = oRfid.IsUseRemoveTrailingSpacesInputFormat && oRfid.InputFormat == EnumInputFormat.HEX;
                    // The HEX and BINARY limits apply only when the trailing-space input format is
                    // in use; otherwise the plain multiplier of 4 is used for every input format.
                    bool bIsUseRemoveTrailingSpaces_BinaryPrint = oRfid.IsUseRemoveTrailingSpacesInputFormat && oRfid.InputFormat == EnumInputFormat.BINARY;

                    // 選択インレット毎に最大文字数を変更
                    switch (oRfid.InletType) {
                        // I-CODE SLIXインレットの場合
                        case EnumInletType.I_CODE_SLI:
                            // HEX入力の場合
                            if (bIsUseRemoveTrailingSpaces_EllipsePrint) {
                                // I-CODE SLI with HEX input allows 28 × 8 = 224 bytes.
                                nDataMaxByteLength = 28 * 8;
                                break;
                            }
                            // バイナリ入力の場合
                            if (bIsUseRemoveTrailingSpaces_BinaryPrint) {
                                // I-CODE SLI with binary input allows 28 × 8 × 4 = 896 bytes.
                                nDataMaxByteLength = 28 * 8 * 4;
                                break;
                            }
                            // I-CODE SLI otherwise allows 28 × 4 = 112 bytes.
                            nDataMaxByteLength = 28 * 4;
                            break;
                        // I-CODE SLIX2インレットの場合
                        case EnumInletType.I_CODE_SLIX2:
                            // HEX入力の場合
                            if (bIsUseRemoveTrailingSpaces_EllipsePrint) {
                                // I-CODE SLIX2 with HEX input allows 79 × 8 = 632 bytes, with
                                // binary input 79 × 8 × 4 = 2528 bytes.
                                nDataMaxByteLength = 79 * 8;
                                break;
                            }
                            // バイナリ入力の場合
                            if (bIsUseRemoveTrailingSpaces_BinaryPrint) {
                                nDataMaxByteLength = 79 * 8 * 4;
                                break;
                            }
                            // I-CODE SLIX2 otherwise allows 79 × 4 = 316 bytes.
                            nDataMaxByteLength = 79 * 4;
                            break;
                        default:
                            // HEX入力の場合
                            if (bIsUseRemoveTrailingSpaces_EllipsePrint) {
                                // Any other inlet type uses 64 as the base: 512 bytes for HEX,
                                // 2048 for binary and 256 otherwise.
                                nDataMaxByteLength = 64 * 8;
                                break;
                            }
                            // バイナリ入力の場合
                            if (bIsUseRemoveTrailingSpaces_BinaryPrint) {
                                nDataMaxByteLength = 64 * 8 * 4;
                                break;
                            }
                            nDataMaxByteLength = 64 * 4;
                            break;
                    }

                    // 最大バイト数を超える場合は切り詰める
                    if (m_oPrinterEncoding.LenB(sHF) > nDataMaxByteLength) {
                        // バイナリの場合
                        if (IsBinary(sHF)) {
                            // Too-long data is cut to the byte limit, with a binary-aware cut for
                            // binary data and a plain byte cut by the printer encoding otherwise;
                            // the length is measured with LenB, so multi-byte characters count by
                            // their encoded size.
                            sHF = GetLengthStringInBinary(sHF, nDataMaxByteLength, false);
                        } else {
                            // LeftB cuts by encoded byte count, so with a limit of 112 a string of
                            // 200 encoded bytes keeps its first 112 bytes.
                            sHF = m_oPrinterEncoding.LeftB(sHF, nDataMaxByteLength);
                        }
                    }
                } else {
                    // UHF data is read through UHFSettings; if the band settings are another type,
                    // neither data branch below runs and both EPC and USER parts stay empty.
                    UHFSettings oUHF = null;
                    if (oRfid.CommunicationBandSettings is UHFSettings) {
                        oUHF = oRfid.CommunicationBandSettings as UHFSettings;
                    }
                    VariableItem oItemEPC = null;
                    VariableItem oItemUser = null;

                    // These flags record, for EPC and USER separately, whether the variable was
                    // found and whether a missing variable was an invalid temporary number;
                    // together they decide the error below.
                    bool bExistsVariableReferenceEPC = false;
                    bool bExistsVariableReferenceUSER = false;
                    bool bExistsVariableNumberTmpEPC = false;
                    bool bExistsVariableNumberTmpUSER = false;
                    // 文字列直接入力の場合
                    if ((oUHF != null) && (oUHF.DataTypeUHF == EnumDataType.Paste)) {
                        // Paste mode takes both the EPC and the USER text directly from the UHF
                        // settings.
                        sEPC = oUHF.PasteDataEPC;
                        sTID = oUHF.PasteDataUSER;
                        // 無可変固定データかどうか
                        oRfid.IsSkipPregenerateObject = false;
                        // Same skip rule as the HF paste case; when flagged, the method returns
                        // with sHF still empty, so oData[0] is empty.
                        if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oRfid.UnderlyingObject)) {
                            oRfid.IsSkipPregenerateObject = true;

                            return true;
                        }
                        // それ以外の可変データ扱い

                        // 変数参照貼付の場合
                    } else if ((oUHF != null) && (oUHF.DataTypeUHF == EnumDataType.Variable)) {
                        // 固定データ作成の場合、BLMF印刷中の可変データ以外は無視する。
                        if (m_bIsGenerateFixedDataCommands) {
                            // 固定データ作成の場合、BLMF印刷中の可変データ以外は無視する。
                            sHF = "@NOT_PRINT_ITEM@";

                            // In fixed-data mode the UHF variable case returns the marker in sHF,
                            // which becomes oData[0], without resolving either variable.
                            return true;
                        }
                        // 値取得
                        // EPC一時変数用
                        if (GetVariableData(nLayoutType, sVariableData, oUHF.VariableReferenceEPC, oUHF.VariableNumberEPC,
                            true, true, out oItemEPC, out sEPC)) {

                            // フィールド参照貼付の場合
                            if ((oItemEPC != null) && (oItemEPC.Type == EnumVariableType.RFID)) {
                                // Only an RFID-type variable is converted to a GS1 binary EPC; any
                                // other variable type leaves sEPC as the raw variable text.
                                AIEdit oAIEdit = oItemEPC.GetAIEdit();
                                // The company prefix digit count comes from the variable's RFID
                                // settings and is passed to every encoder below.
                                int nGS1PrefixDigit = oItemEPC.RfidSettings.GS1CompanyPrefixDigit;
                                int nSerial;
                                // Each configuration extracts its application identifier values
                                // with MakeRFIDString; nSerial == -2 means the value cannot be
                                // converted (error), -1 means no binary is made (empty EPC), any
                                // other value goes to the encoder.
                                switch (oItemEPC.RfidSettings.RFIDConfiguration) {
                                    // SGTINの場合
                                    case EnumRFIDConfiguration.SGTIN:
                                        {
                                            // GTIN-AI01の値取得
                                            string AI01Value = oItemEPC.RfidSettings.SGTINSettings.AISettingInfoGTIN.AINumber;
                                            string strGTIN;
                                            string noUse1;
                                            // The first call extracts the GTIN for the configured
                                            // AI; a false result is always an error and ends the
                                            // method.
                                            if (!oAIEdit.MakeRFIDString(m_oMLEncoding, sEPC, AI01Value, bEnableAIFormatError,
                                                out strGTIN, out noUse1, out nSerial)) {
                                                // 入力データ取得失敗
                                                strGTIN = string.Empty;
                                                // Err0608xx03：アプリケーション識別子：{0}、{1}：AI:{2}（部品：{3}）
                                                ShowError("Err06080101", new object[] { Manager.Error.GetErrorMessageInfo("SGTINFormatName"), Manager.Error.GetErrorMessageInfo("SGTINAI01Name"), AI01Value, oItemEPC.Name });
                                                return false;
                                            }
                                            // シリアル値取得
                                            AI01Value = oItemEPC.RfidSettings.SGTINSettings.AISettingInfoSN.AINumber;
                                            string strSN;
                                            // The second call extracts the serial with the serial
                                            // AI number, and its nSerial overwrites the one from
                                            // the GTIN call, so the checks below use the serial
                                            // call's value.
                                            if (!oAIEdit.MakeRFIDString(m_oMLEncoding, sEPC, AI01Value, bEnableAIFormatError,
                                                out strSN, out noUse1, out nSerial)) {
                                                // 入力データ取得失敗
                                                strSN = string.Empty;
                                                ShowError("Err06080101", new object[] { Manager.Error.GetErrorMessageInfo("SGTINFormatName"), Manager.Error.GetErrorMessageInfo("SGTINAI21Name"), AI01Value, oItemEPC.Name });
                                                return false;
                                            }
                                            // シリアル値チェック
                                            if (!string.IsNullOrEmpty(strSN)) {
                                                try {
                                                    // 274877906943 equals 2^38 − 1, so a serial that
                                                    // needs more than 38 bits is rejected; a serial that
                                                    // long.Parse cannot read, such as non-digits, skips
                                                    // this check because the exception is swallowed.
                                                    if (long.Parse(strSN) > 274877906943) {
                                                        // Err0608xx05：{0}：{1}（部品：{2}）
                                                        ShowError("Err06080103", new object[] { Manager.Error.GetErrorMessageInfo("SGTINAI21Name"), AI01Value, oItemEPC.Name });
                                                        return false;
                                                    }
                                                } catch {
                                                }
                                            }

                                            // 変換不可の場合
                                            if (!string.IsNullOrEmpty(strGTIN) &&
                                                !string.IsNullOrEmpty(strSN) &&
                                                (nSerial == -2)) {
                                                // The conversion error is raised only when both GTIN
                                                // and serial were extracted and the serial call
                                                // reported -2.
                                                ShowError("Err06080104", new object[] { oItemEPC.Name });
                                                return false;
                                            }

                                            // 取得データから、GS1バイナリを取得する
                                            if (!string.IsNullOrEmpty(strGTIN) &&
                                                !string.IsNullOrEmpty(strSN) &&
                                                (nSerial != -1)) {
                                                // 取得に成功した場合
                                                sEPC = TELRIVIA.MLV5.RFIDBinaryEncode.Encode_SGTIN96(strGTIN, strSN, nGS1PrefixDigit, nSerial);
                                                // 失敗の場合
                                                if (string.IsNullOrEmpty(sEPC)) {
                                                    // An empty result from the SGTIN encoder is reported
                                                    // as a format error for this variable.
                                                    ShowError("Err06080102", new object[] { Manager.Error.GetErrorMessageInfo("SGTINFormatName"), oItemEPC.Name });
                                                    return false;
                                                }
                                            } else {
                                                // 取得に失敗した場合
                                                // バイナリ生成キャンセルフラグ有効
                                                sEPC = string.Empty;
                                            }
                                            // When either part is empty or nSerial is -1, sEPC is
                                            // cleared instead, so the tag gets no EPC rather than
                                            // the raw text.
                                            break;
                                        }
                                    // SSCCの場合
                                    case EnumRFIDConfiguration.SSCC:
                                        {
                                            // SSCCの値取得
                                            string AI01Value = oItemEPC.RfidSettings.SSCCSettings.AISettingInfo.AINumber;
                                            string strGTIN;
                                            string noUse1;
                                            // SSCC needs a single AI value; a failed extraction is
                                            // always an error.
                                            if (!oAIEdit.MakeRFIDString(m_oMLEncoding, sEPC, AI01Value, bEnableAIFormatError,
                                                out strGTIN, out noUse1, out nSerial)) {
                                                // 入力データ取得失敗
                                                strGTIN = string.Empty;
                                                ShowError("Err06080101", new object[] { Manager.Error.GetErrorMessageInfo("SSCCFormatName"), Manager.Error.GetErrorMessageInfo("SSCCAI00Name"), AI01Value, oItemEPC.Name });

                                                return false;
                                            }
                                            // 変換不可の場合
                                            if (!string.IsNullOrEmpty(strGTIN) &&
                                                (nSerial == -2)) {
                                                // SSCC has no separate serial part, so only the
                                                // extracted value and nSerial decide between error,
                                                // encoding and an empty EPC.
                                                ShowError("Err06080104", new object[] { oItemEPC.Name });
                                                return false;
                                            }
                                            // 取得データから、GS1バイナリを取得する
                                            if (!string.IsNullOrEmpty(strGTIN) &&
                                                (nSerial != -1)) {
                                                // 取得に成功した場合
                                                sEPC = TELRIVIA.MLV5.RFIDBinaryEncode.Encode_SSCC96(strGTIN, nGS1PrefixDigit, nSerial);
                                                // 失敗の場合
                                                if (string.IsNullOrEmpty(sEPC)) {
                                                    // An empty result from the SSCC encoder is reported
                                                    // as a format error.
                                                    ShowError("Err06080102", new object[] { Manager.Error.GetErrorMessageInfo("SSCCFormatName"), oItemEPC.Name });
                                                    return false;
                                                }
                                            } else {
                                                // 取得に失敗した場合
                                                // バイナリ生成キャンセルフラグ有効
                                                sEPC = string.Empty;
                                            }
                                            break;
                                        }
                                    // GRAIの場合
                                    case EnumRFIDConfiguration.GRAI:
                                        {
                                            // GRAI-AI01の値取得
                                            string AI01Value = oItemEPC.RfidSettings.GRAISettings.AISettingInfo.AINumber;
                                            string strGTIN;
                                            string noUse1;
                                            if (!oAIEdit.MakeRFIDString(m_oMLEncoding, sEPC, AI01Value, bEnableAIFormatError,
                                                out strGTIN, out noUse1, out nSerial)) {
                                                // 入力データ取得失敗
                                                strGTIN = string.Empty;
                                                ShowError("Err06080101", new object[] { Manager.Error.GetErrorMessageInfo("GRAIFormatName"), Manager.Error.GetErrorMessageInfo("GRAIAI8003Name"), AI01Value, oItemEPC.Name });
                                                return false;
                                            }
                                            // シリアル値チェック
                                            if (!string.IsNullOrEmpty(strGTIN) && strGTIN.Length > 14) {
                                                try {
                                                    // For GRAI the serial sits after the first 14
                                                    // characters of the extracted value, so for a
                                                    // 20-character value the last 6 characters are
                                                    // checked against the same 2^38 − 1 limit;
                                                    // unparsable text skips the check.
                                                    if (long.Parse(strGTIN.Substring(14)) > 274877906943) {
                                                        // Err0608xx05：{0}：{1}（部品：{2}）
                                                        ShowError("Err06080103", new object[] { Manager.Error.GetErrorMessageInfo("GRAIAI8003Name"), AI01Value, oItemEPC.Name });
                                                        return false;
                                                    }
                                                } catch {
                                                }
                                            }

                                            // 変換不可の場合
                                            if (!string.IsNullOrEmpty(strGTIN) &&
                                                (nSerial == -2)) {
                                                // Same -2 rule as for SSCC: a non-empty extracted
                                                // value with nSerial -2 cannot be converted.
                                                ShowError("Err06080104", new object[] { oItemEPC.Name });
                                                return false;
                                            }

                                            // 取得データから、GS1バイナリを取得する
                                            if (!string.IsNullOrEmpty(strGTIN) &&
                                                (nSerial != -1)) {
                                                // 取得に成功した場合
                                                sEPC = TELRIVIA.MLV5.RFIDBinaryEncode.Encode_GRAI96(strGTIN, nGS1PrefixDigit, nSerial);
                                                // 失敗の場合
                                                if (string.IsNullOrEmpty(sEPC)) {
                                                    // An empty result from the GRAI encoder is reported
                                                    // as a format error.
                                                    ShowError("Err06080102", new object[] { Manager.Error.GetErrorMessageInfo("GRAIFormatName"), oItemEPC.Name });
                                                    return false;
                                                }
                                            } else {
                                                // 取得に失敗した場合
                                                // バイナリ生成キャンセルフラグ有効
                                                sEPC = string.Empty;
                                            }
                                            break;
                                        }
                                    // GIAIの場合
                                    case EnumRFIDConfiguration.GIAI:
                                        {
                                            // GIAI-AI01の値取得
                                            string AI01Value = oItemEPC.RfidSettings.GIAISettings.AISettingInfo.AINumber;
                                            string strGTIN;
                                            string noUse1;
                                            if (!oAIEdit.MakeRFIDString(m_oMLEncoding, sEPC, AI01Value, bEnableAIFormatError,
                                                out strGTIN, out noUse1, out nSerial)) {
                                                // 入力データ取得失敗
                                                strGTIN = string.Empty;
                                                // GIAI also uses one AI value; a failed extraction
                                                // is always an error.
                                                ShowError("Err06080101", new object[] { Manager.Error.GetErrorMessageInfo("GIAIFormatName"), Manager.Error.GetErrorMessageInfo("GIAIAI8004Name"), AI01Value, oItemEPC.Name });
                                                return false;
                                            }
                                            // 変換不可の場合
                                            if (!string.IsNullOrEmpty(strGTIN) &&
                                                (nSerial == -2)) {
                                                // GIAI has no serial range check here, only the -2
                                                // conversion check.
                                                ShowError("Err06080104", new object[] { oItemEPC.Name });
                                                return false;
                                            }
                                            // 取得データから、GS1バイナリを取得する
                                            if (!string.IsNullOrEmpty(strGTIN) &&
                                                (nSerial != -1)) {
                                                // 取得に成功した場合
                                                sEPC = TELRIVIA.MLV5.RFIDBinaryEncode.Encode_GIAI96(strGTIN, nGS1PrefixDigit, nSerial);
                                                // 失敗の場合
                                                if (string.IsNullOrEmpty(sEPC)) {
                                                    // An empty result from the GIAI encoder is reported
                                                    // as a format error.
                                                    ShowError("Err06080102", new object[] { Manager.Error.GetErrorMessageInfo("GIAIFormatName"), oItemEPC.Name });
                                                    return false;
                                                }
                                            } else {
                                                // 取得に失敗した場合
                                                // バイナリ生成キャンセルフラグ有効
                                                sEPC = string.Empty;
                                            }
                                            break;
                                        }
                                }
                            }

                            // Set whenever the EPC variable was found, even if the conversion
                            // above ended with an empty EPC.
                            bExistsVariableReferenceEPC = true;
                        } else {
                            // A missing EPC variable yields an empty EPC; the failure only counts
                            // as an error through the combined check below.
                            sEPC = string.Empty;

                            // A temporary variable number that exists but is not valid marks the
                            // EPC side as an invalid temporary variable rather than a missing
                            // variable.
                            if (oUHF.VariableNumberEPC != null) {
                                if (oUHF.VariableNumberEPC.IsValid == false) {
                                    bExistsVariableNumberTmpEPC = true;
                                }
                            }
                        }

                        // USER一時変数用
                        if (GetVariableData(nLayoutType, sVariableData, oUHF.VariableReferenceUSER, oUHF.VariableNumberUSER,
                                    true, true, out oItemUser, out sTID)) {
                            // The USER variable is read without any GS1 conversion; its text is
                            // used as it is.
                            bExistsVariableReferenceUSER = true;
                        } else {
                            // A missing USER variable yields an empty USER part, with the same
                            // invalid-temporary check as the EPC side.
                            sTID = string.Empty;
                            if (oUHF.VariableNumberUSER != null) {
                                if (oUHF.VariableNumberUSER.IsValid == false) {
                                    bExistsVariableNumberTmpUSER = true;
                                }
                            }
                        }

                        // どちらも取得できず、両方が無効な一時変数でもない場合
                        if ((bExistsVariableReferenceEPC == false) &&
                            (bExistsVariableReferenceUSER == false) &&
                            !(bExistsVariableNumberTmpEPC && bExistsVariableNumberTmpUSER)) {
                            // Err07010101：部品名：{0}、変数参照貼付用変数部品が見つかりませんでした。
                            ShowError("Err07010101", new object[] { oRfid.Name });
                            // Error only when neither variable was found and the two sides are not
                            // both invalid temporary numbers; if only one side is found, the
                            // method goes on with the other side empty.
                            return false;
                        }
                    }

                    // oUHF is null when the band settings are not UHF settings; then only the EPC
                    // goes out.
                    bool bEnableUHF_USER = ((oUHF != null && oUHF.IsEnableUSER) && !string.IsNullOrEmpty(sTID));

                    // The shared builder is cleared before the EPC is written as the first part of
                    // the output.
                    m_oStringBuilder.Length = 0;
                    m_oStringBuilder.Append(sEPC);

                    // USERメモリ有効で、データが有る場合
                    if (bEnableUHF_USER) {
                        // With USER memory enabled and USER data present, the output is EPC, then
                        // "<__>", then the USER data, for example "E" and "U" give "E<__>U".
                        m_oStringBuilder.Append("<__>");
                        m_oStringBuilder.Append(sTID);
                    }

                    // The combined string replaces sHF, so for UHF the finally block delivers EPC
                    // and USER together in oData[0].
                    sHF = m_oStringBuilder.ToString();
                }

                // The finally block below writes sHF on every exit, so early returns deliver
                // pasted text, the marker or an empty string.
                return true;

            } finally {
                // 取得したデータ
                oData[0] = sHF;
            }
        }
    }
}
