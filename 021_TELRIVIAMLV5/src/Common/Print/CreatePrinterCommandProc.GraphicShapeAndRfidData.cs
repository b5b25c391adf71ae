/*
 * Builds the per-object data that printer command generation needs for graphics, lines,
 * rectangles, triangles, circles, auto shapes, tables, reverse and red areas, command objects and
 * RFID objects. It is written as private methods of the partial CreatePrinterCommandProc. Each
 * method takes the layout type, the object, the variable value array and a variable-label flag,
 * returns false on failure, and fills an out string array whose slots depend on the object kind.
 * The shared field m_bIsGenerateFixedDataCommands selects fixed-part mode. In that mode
 * variable-driven items yield "@NOT_PRINT_ITEM@", and objects with an UnderlyingObject on a
 * variable label are flagged IsSkipPregenerateObject. Graphic pixels are not returned; they are
 * stored in the graphic object through SetPrintGraphicData, guarded by its PrintLoaded flag.
 */
using System;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Print.ML600;
using IMG = System.Drawing.Imaging;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// プリンタコマンド作成処理クラスを表します。
    /// </summary>
    public partial class CreatePrinterCommandProc
    {
        #region メソッド

        #region グラフィック

        /// <summary>
        /// コマンドデータを取得します。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプを表す列挙型の値。</param>
        /// <param name="oGraphic">グラフィックオブジェクト。</param>
        /// <param name="sVariableData">実可変項目列の配列。</param>
        /// <param name="bIsVariableLabel">可変ラベルか？</param>
        /// <param name="oData">データを表す出力パラメータ。</param>
        /// <returns>true:正常 false:異常</returns>
        private Boolean GetGraphicData(int nLayoutType, Design.Data.Graphic oGraphic, String[] sVariableData, Boolean bIsVariableLabel, out String[] oData)
        {
            // The single out slot is written only in the finally block, so every exit hands back
            // the current sData: an early return true, a return false, or an exception. sData
            // stays empty for plain and called graphics, whose pixels go into oGraphic. For Input
            // graphics it becomes a tagged reference ("Path=" plus a rooted path, "Local=" or
            // "Global=" plus an id). In fixed-part mode it can be the "@NOT_PRINT_ITEM@" marker.
            oData = new String[1];
            String sData = String.Empty;

            try
            {
                #region プリント用グラフィックロード済みチェック

                // Once a graphic has been loaded for printing, later calls return true at once
                // with an empty sData and leave the stored pixels as they are. The Input branch
                // never sets PrintLoaded, so a variable graphic is evaluated again on every call.
                if (oGraphic.PrintLoaded)
                {
                    // Returning inside the try still runs the finally block, so the forced
                    // collection and the out assignment happen on this path too.
                    return true;
                }

                #endregion

                oGraphic.InitPrintGraphicData();

                #region 通常

                // Plain graphics and Call graphics with CallType Local are handled here. Input
                // graphics and the other call types go to the branches below.
                if (oGraphic.GraphicType == Design.EnumGraphicType.Normal ||
                    (oGraphic.GraphicType == Design.EnumGraphicType.Call && oGraphic.CallType == Design.EnumCallType.Local))
                {
                    // Marked loaded before any loading is tried. A missing or unreadable file that
                    // returns true therefore still counts as loaded, and later calls take the
                    // early return above.
                    oGraphic.PrintLoaded = true;

                    #region ファイルからのロード時

                    // File-based loading applies only to plain graphics whose EntryMethod is Path.
                    // A local call always uses the data already held by the object, in the else
                    // branch.
                    if (oGraphic.EntryMethod == Design.EnumEntryMethod.Path && oGraphic.GraphicType != Design.EnumGraphicType.Call)
                    {
                        if (this.m_bIsGenerateFixedDataCommands)
                        {
                            // In fixed-part mode a file-based image is not loaded at all. The
                            // marker string is handed back instead, and PrintLoaded is already
                            // true at this point.
                            sData = "@NOT_PRINT_ITEM@";
                            return true;
                        }

                        String sFilePath = oGraphic.FileName;

                        // 相対パス変換をする。
                        if (!System.IO.Path.IsPathRooted(sFilePath))
                        {
                            // A relative file name is resolved against the base path chosen for
                            // this layout type, not against the process working directory that
                            // File.Exists would otherwise use.
                            sFilePath = LibString.GetRootedPathFromBasePath(this.GetBasePathFromLayoutType(nLayoutType), sFilePath);
                        }

                        // 画像読み込みにトライ。
                        System.Windows.Media.Imaging.BitmapSource oBitmapSource = null;
                        // Only the existence check and the image load sit inside this try. A load
                        // exception is logged and leaves oBitmapSource null, which the null check
                        // below turns into the same error-or-skip choice as a missing file.
                        try
                        {
                            // 画像ファイルが存在するか
                            if (!System.IO.File.Exists(sFilePath))
                            {
                                // E99261, E99264画像を送信しない, E99262, E99265ランタイムエラー
                                if (this.m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
                                {
                                    // IsGraphicConvert decides what an unusable image means. When
                                    // it is set, an error naming the graphic is shown and false
                                    // stops command creation. Otherwise true is returned without
                                    // any print data being set.
                                    this.ShowError("Err07060101", new object[] { oGraphic.Name });
                                    return false;
                                }
                                // This return true happens after InitPrintGraphicData but before
                                // SetPrintGraphicData, so no pixels are stored for this graphic.
                                return true;
                            }

                            // A file that exists but cannot be decoded either throws into the
                            // catch below or comes back null; both cases reach the null check.
                            oBitmapSource = LibImage.GetBitmapSource(sFilePath);
                        }
                        catch (Exception ex)
                        {
                            this.PutExceptionLog(ex);
                        }
                        if (oBitmapSource == null)
                        {
                            // E99261, E99264画像を送信しない, E99262, E99265ランタイムエラー
                            if (this.m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
                            {
                                // A load failure reports a different message id than the
                                // missing-file case above, under the same IsGraphicConvert rule.
                                this.ShowError("Err07060102", new object[] { oGraphic.Name });
                                return false;
                            }
                            return true;
                        }

                        Int32 nWidth;
                        Int32 nHeight;
                        Byte[] oGraphicData;

                        // Width and height are the source bitmap's pixel size, read before
                        // conversion and stored alongside the converted bytes.
                        nWidth = oBitmapSource.PixelWidth;
                        nHeight = oBitmapSource.PixelHeight;

                        // ActualConvertMethod picks the pixel getter: None uses the 32bpp getter,
                        // Simple the 1bpp getter tuned by SimpleGraphicAdjust, and HalfTone the
                        // halftone 1bpp getter. Any other value throws InvalidOperationException.
                        // That throw is outside the inner catch, so it propagates after the
                        // finally block has stored sData and forced a collection.
                        switch (oGraphic.ActualConvertMethod)
                        {
                            case Design.EnumConvertMethod.None:              // なし

                                oGraphicData = LibImage.Get32bppPixelsFromBitmapSource(oBitmapSource, true);
                                break;

                            case Design.EnumConvertMethod.Simple:            // 簡易法

                                // SimpleGraphicAdjust is the only per-graphic setting passed to a
                                // conversion; the other methods take only the bitmap.
                                oGraphicData = LibImage.Get1bppPixelsFromBitmapSource(oBitmapSource, oGraphic.SimpleGraphicAdjust);
                                break;

                            case Design.EnumConvertMethod.HalfTone:          // 擬似中間調

                                oGraphicData = LibImage.Get1bppPixelsFromHalftonBitmapSource(oBitmapSource);
                                break;

                            default:

                                throw new InvalidOperationException();
                        }

                        // プリント用グラフィックロード
                        oGraphic.SetPrintGraphicData(nWidth, nHeight, oGraphicData);
                    }

                    #endregion
                    #region ファイルからのロード時以外

                    else
                    {
                        // Reset first, so a value left from an earlier pass cannot make this
                        // graphic skip its fixed-part command.
                        oGraphic.IsSkipPregenerateObject = false;

                        // Because & binds tighter than &&, this reads as (fixed-part mode and
                        // variable label) and a non-empty UnderlyingObject. When it holds, the
                        // flag is set but, unlike the shape methods, execution continues and the
                        // object's own pixels are still stored.
                        if (this.m_bIsGenerateFixedDataCommands & bIsVariableLabel && String.IsNullOrEmpty(oGraphic.UnderlyingObject) == false)
                        {
                            oGraphic.IsSkipPregenerateObject = true;
                        }

                        Int32 nWidth;
                        Int32 nHeight;
                        Byte[] oGraphicData;

                        // Pasted graphics and local calls already carry their pixels, so the paste
                        // size and GraphicData are stored as they are, with no conversion step.
                        nWidth = oGraphic.PastePixelWidth;
                        nHeight = oGraphic.PastePixelHeight;
                        oGraphicData = oGraphic.GraphicData;

                        // プリント用グラフィックロード
                        oGraphic.SetPrintGraphicData(nWidth, nHeight, oGraphicData);
                    }

                    #endregion
                }

                #endregion
                #region 可変

                else if(oGraphic.GraphicType == Design.EnumGraphicType.Input)
                {
                    // Variable graphics depend on per-label data, so fixed-part mode returns the
                    // marker before any variable lookup.
                    if (this.m_bIsGenerateFixedDataCommands)
                    {
                        sData = "@NOT_PRINT_ITEM@";
                        return true;
                    }

                    //実可変項目列を取得。
                    Boolean bResult = this.GetVariableData(nLayoutType, sVariableData, oGraphic.VariableReference, oGraphic.VariableNumber, true, true, out Variable.Data.VariableItem oVariableItem, out sData);
                    // A failed variable lookup shows one message id for a Global variable
                    // reference and another for any other reference, then stops with false.
                    if (!bResult)
                    {
                        if (oGraphic.VariableReference == Variable.EnumVariableReference.Global)
                        {
                            this.ShowError("Cmp00000321");
                        }
                        else
                        {
                            this.ShowError("Cmp00000320");
                        }
                        return false;
                    }

                    // The variable must be a NORMAL item whose input type is Graphic. Anything
                    // else is rejected with Err07060103 no matter what IsGraphicConvert says,
                    // unlike the not-found cases below.
                    if (oVariableItem.Type != Variable.EnumVariableType.NORMAL || oVariableItem.InputSettings.InputType != Variable.EnumVariableInputType.Graphic)
                    {
                        ShowError("Err07060103", new object[] { oGraphic.Name });
                        return false;
                    }

                    // Trimmed once so both the path and the numeric-id handling see the value
                    // without surrounding whitespace; for example "  12 " becomes "12" before
                    // TryParse.
                    sData = sData.Trim();
                    // A path-type variable names an image file. It is resolved and test-loaded the
                    // same way as a file-based plain graphic, but only the resolved path is passed
                    // on; no pixel data is stored.
                    if (oVariableItem.InputSettings.GraphicType == Variable.EnumGraphicType.Path)
                    {
                        String sFilePath = sData;

                        // 相対パス変換をする。
                        if (!System.IO.Path.IsPathRooted(sFilePath))
                        {
                            sFilePath = LibString.GetRootedPathFromBasePath(this.GetBasePathFromLayoutType(nLayoutType), sFilePath);
                        }

                        // 画像読み込みにトライ。
                        System.Windows.Media.Imaging.BitmapSource oBitmapSource = null;
                        // Here the bitmap only proves the file is readable; it is not converted or
                        // stored after the null check.
                        try
                        {
                            // 画像ファイルが存在するか
                            if (!System.IO.File.Exists(sFilePath))
                            {
                                // E99261, E99264画像を送信しない, E99262, E99265ランタイムエラー
                                if (this.m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
                                {
                                    this.ShowError("Err07060101", new object[] { oGraphic.Name });
                                    return false;
                                }
                                // Returning true here leaves sData holding the trimmed variable
                                // text itself rather than a "Path=" value.
                                return true;
                            }

                            oBitmapSource = LibImage.GetBitmapSource(sFilePath);
                        }
                        catch (Exception ex)
                        {
                            this.PutExceptionLog(ex);
                        }
                        if (oBitmapSource == null)
                        {
                            // E99261, E99264画像を送信しない, E99262, E99265ランタイムエラー
                            if (this.m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
                            {
                                this.ShowError("Err07060102", new object[] { oGraphic.Name });
                                return false;
                            }
                            return true;
                        }

                        // For example, a relative value "logo.bmp" is resolved against the
                        // layout's base path, and the result becomes "Path=" followed by that
                        // rooted path.
                        sData = string.Format("{0}{1}", "Path=", sFilePath);
                    }
                    else
                    {
                        // Any other graphic type carries a numeric graphic id. Text that is not an
                        // Int32, such as "A1", goes through the IsGraphicConvert error-or-skip
                        // rule.
                        if (!Int32.TryParse(sData, out Int32 nGraphicID))
                        {
                            // E99261, E99264画像を送信しない, E99262, E99265ランタイムエラー
                            if (this.m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
                            {
                                this.ShowError("Err07060103", new object[] { oGraphic.Name });
                                return false;
                            }
                            return true;
                        }

                        Graphic.Data.Graphic oGraph = null;
                        // A Layout type looks the id up in the layout file's graphics, and every
                        // other non-path type uses the global file. With no global file loaded,
                        // oGraph stays null and the not-found handling below applies.
                        if (oVariableItem.InputSettings.GraphicType == Variable.EnumGraphicType.Layout)
                        {
                            // ローカルからGraphicをロード
                            oGraph = m_oLayoutFile.Graphics.GetGraphic(nGraphicID);
                        }
                        else
                        {
                            // グローバルファイル指定無しの場合ローカルからのロードとする
                            if (this.m_oGlobalFile != null)
                            {
                                // グローバルからGraphicをロード
                                oGraph = this.m_oGlobalFile.Graphics.GetGraphic(nGraphicID);
                            }
                        }

                        // An id with no matching graphic follows the same error-or-skip rule as an
                        // unparsable id.
                        if (oGraph == null)
                        {
                            // E99261, E99264画像を送信しない, E99262, E99265ランタイムエラー
                            if (this.m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
                            {
                                this.ShowError("Err07060103", new object[] { oGraphic.Name });
                                return false;
                            }
                            return true;
                        }

                        // The prefix records which file the id belongs to: id 7 yields "Local=7"
                        // for a layout lookup and "Global=7" otherwise.
                        if (oVariableItem.InputSettings.GraphicType == Variable.EnumGraphicType.Layout)
                        {
                            sData = string.Format("{0}{1}", "Local=", nGraphicID);
                        }
                        else
                        {
                            sData = string.Format("{0}{1}", "Global=", nGraphicID);
                        }
                    }
                }

                #endregion

                #region 呼出

                else if (oGraphic.GraphicType == Design.EnumGraphicType.Call)
                {
                    // Marked loaded before the called graphic is resolved, so an unresolved call
                    // that returns true is not retried on later calls.
                    oGraphic.PrintLoaded = true;

                    // Stays null for Preset, for a Global call without a global file, and whenever
                    // a lookup returns null. All of these reach the not-found check below.
                    Graphic.Data.Graphic oGraphic2 = null;

                    switch (oGraphic.CallType)
                    {
                        // Preset only maintains the skip flag and resolves no graphic.
                        case Design.EnumCallType.Preset:

                            oGraphic.IsSkipPregenerateObject = false;

                            if (this.m_bIsGenerateFixedDataCommands & bIsVariableLabel && String.IsNullOrEmpty(oGraphic.UnderlyingObject) == false)
                            {
                                oGraphic.IsSkipPregenerateObject = true;
                            }

                            break;

                        case Design.EnumCallType.Local:

                            oGraphic.IsSkipPregenerateObject = false;

                            // 可変ラベルのレイアウトデータを作成する場合
                            if (this.m_bIsGenerateFixedDataCommands & bIsVariableLabel && String.IsNullOrEmpty(oGraphic.UnderlyingObject) == false)
                            {
                                // 固定部印字用のコマンドをスキップ。
                                oGraphic.IsSkipPregenerateObject = true;
                            }

                            // ローカルからGraphicをロード
                            oGraphic2 = this.m_oLayoutFile.Graphics.GetGraphic(oGraphic.CallName);

                            break;


                        case Design.EnumCallType.Global:

                            // Global calls return the marker in fixed-part mode before any lookup.
                            // Unlike Preset, they set no skip flag.
                            if (this.m_bIsGenerateFixedDataCommands)
                            {
                                sData = "@NOT_PRINT_ITEM@";
                                return true;
                            }

                            // グローバルファイル指定無しの場合ローカルからのロードとする
                            if (this.m_oGlobalFile != null)
                            {
                                // グローバルからGraphicをロード
                                oGraphic2 = this.m_oGlobalFile.Graphics.GetGraphic(oGraphic.CallName);
                            }

                            break;
                    }

                    // Every unresolved call is reported with Err07060103, under the same
                    // IsGraphicConvert rule as the file cases.
                    if (oGraphic2 == null)
                    {
                        // E99261, E99264画像を送信しない, E99262, E99265ランタイムエラー
                        if (this.m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
                        {
                            this.ShowError("Err07060103", new object[] { oGraphic.Name });
                            return false;
                        }
                        return true;
                    }

                    // プリント用グラフィックロード
                    oGraphic.SetPrintGraphicData(oGraphic2.PixelWidth, oGraphic2.PixelHeight, oGraphic2.GraphicData);
                }

                #endregion

                return true;
            }
            finally
            {
                // Runs on every exit, including exceptions. It forces a collection after each
                // attempt that may have decoded a bitmap, and copies sData into the out array so
                // early returns also deliver their value.
                LibSystemResource.ExecuteGcCollectForced();
                oData[0] = sData;
            }
        }

        #endregion

        #region 図形

        /// <summary>
        /// 線のコマンドデータを取得します。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプを表す列挙型の値</param>
        /// <param name="oLine">線オブジェクト</param>
        /// <param name="sVariableData">実可変項目列の配列</param>
        /// <param name="bIsVariableLabel">可変ラベルか？</param>
        /// <param name="oData">印刷情報(コマンドデータと渡された値のチェック情報)</param>
        /// <returns>true:正常 false:異常</returns>
        private Boolean GetLineData(int nLayoutType, Design.Data.Line oLine, String[] sVariableData, Boolean bIsVariableLabel, out String[] oData)
        {
            // Slot 1 carries the resolved line color. Slot 0 is never written here and stays null,
            // and slot 1 also stays null in fixed-part mode and on the skip path.
            oData = new String[2];

            // Cleared on every call so the flag reflects only the current pass.
            oLine.IsSkipPregenerateObject = false;

            // Precedence makes this (fixed-part mode & variable label) && non-empty
            // UnderlyingObject. Such a line is flagged to be skipped and returns true with an
            // all-null array.
            if (this.m_bIsGenerateFixedDataCommands & bIsVariableLabel && String.IsNullOrEmpty(oLine.UnderlyingObject) == false)
            {
                oLine.IsSkipPregenerateObject = true;
                return true;
            }

            #region 色指定
            {
                // 固定部印字用のコマンドを作成する場合(ブランク値を返す)
                if (!this.m_bIsGenerateFixedDataCommands)
                {
                    // 実可変項目列を取得。
                    Boolean bResult = this.GetDesignColorVariableData(nLayoutType, sVariableData, oLine.Name, oLine.LineColor, out String sLineColor);
                    // A color lookup failure is passed up as false; this method shows no message
                    // of its own.
                    if (!bResult)
                    {
                        return false;
                    }

                    oData[1] = sLineColor;
                }
            }
            #endregion

            // In fixed-part mode without a skip, the method succeeds with no color, which is the
            // blank value the region comment refers to.
            return true;
        }

        /// <summary>
        /// 矩形のコマンドデータを取得します。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプを表す列挙型の値</param>
        /// <param name="oRectangle">矩形オブジェクト</param>
        /// <param name="sVariableData">実可変項目列の配列</param>
        /// <param name="bIsVariableLabel">可変ラベルか？</param>
        /// <param name="oData">印刷情報(コマンドデータと渡された値のチェック情報)</param>
        /// <returns>true:正常 false:異常</returns>
        private Boolean GetRectangleData(int nLayoutType, Design.Data.Rectangle oRectangle, String[] sVariableData, Boolean bIsVariableLabel, out String[] oData)
        {
            // Slot 1 is the line color and slot 2 the background color, both written only after
            // both lookups succeed. Slot 0 stays null.
            oData = new String[3];
            oRectangle.IsSkipPregenerateObject = false;

            if (this.m_bIsGenerateFixedDataCommands & bIsVariableLabel && String.IsNullOrEmpty(oRectangle.UnderlyingObject) == false)
            {
                oRectangle.IsSkipPregenerateObject = true;
                return true;
            }

            #region 色指定
            {
                // 固定部印字用のコマンドを作成する場合(ブランク値を返す)
                if (!this.m_bIsGenerateFixedDataCommands)
                {
                    // 実可変項目列を取得。
                    Boolean bResult = this.GetDesignColorVariableData(nLayoutType, sVariableData, oRectangle.Name, oRectangle.LineColor, out String sLineColor);
                    if (!bResult)
                    {
                        return false;
                    }


                    // The background color is resolved under the same object name. A failure in
                    // either lookup returns false before any slot is written.
                    bResult = this.GetDesignColorVariableData(nLayoutType, sVariableData, oRectangle.Name, oRectangle.BackGroundColor, out String sBackGroundColor);
                    if (!bResult)
                    {
                        return false;
                    }

                    oData[1] = sLineColor;
                    oData[2] = sBackGroundColor;
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// 三角のコマンドデータを取得します。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプを表す列挙型の値</param>
        /// <param name="oTriangle">三角オブジェクト</param>
        /// <param name="sVariableData">実可変項目列の配列</param>
        /// <param name="bIsVariableLabel">可変ラベルか？</param>
        /// <param name="oData">印刷情報(コマンドデータと渡された値のチェック情報)</param>
        /// <returns>true:正常 false:異常</returns>
        private Boolean GetTriangleData(int nLayoutType, Design.Data.Triangle oTriangle, String[] sVariableData, Boolean bIsVariableLabel, out String[] oData)
        {
            // Same layout as the rectangle: line color in slot 1, background color in slot 2, and
            // slot 0 not written by this method.
            oData = new String[3];
            oTriangle.IsSkipPregenerateObject = false;

            if (this.m_bIsGenerateFixedDataCommands & bIsVariableLabel && String.IsNullOrEmpty(oTriangle.UnderlyingObject) == false)
            {
                oTriangle.IsSkipPregenerateObject = true;
                return true;
            }

            #region 色指定
            {
                // 固定部印字用のコマンドを作成する場合(ブランク値を返す)
                if (!this.m_bIsGenerateFixedDataCommands)
                {
                    // 実可変項目列を取得。
                    Boolean bResult = this.GetDesignColorVariableData(nLayoutType, sVariableData, oTriangle.Name,
                                                        oTriangle.LineColor, out String sLineColor);
                    if (!bResult)
                    {
                        return false;
                    }


                    // The line color is resolved first; if it fails, the background lookup is not
                    // attempted.
                    bResult = this.GetDesignColorVariableData(nLayoutType, sVariableData, oTriangle.Name,
                                                        oTriangle.BackGroundColor, out String sBackGroundColor);
                    if (!bResult)
                    {
                        return false;
                    }

                    oData[1] = sLineColor;
                    oData[2] = sBackGroundColor;
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// 円のコマンドデータを取得します。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプを表す列挙型の値</param>
        /// <param name="oCircle">円オブジェクト</param>
        /// <param name="sVariableData">実可変項目列の配列</param>
        /// <param name="bIsVariableLabel">可変ラベルか？</param>
        /// <param name="oData">印刷情報(コマンドデータと渡された値のチェック情報)</param>
        /// <returns>true:正常 false:異常</returns>
        private Boolean GetCircleData(int nLayoutType, Design.Data.Circle oCircle, String[] sVariableData, Boolean bIsVariableLabel, out String[] oData)
        {
            // A circle resolves line and background colors like the rectangle, but without the
            // color region block; slot 0 is not written.
            oData = new String[3];

            oCircle.IsSkipPregenerateObject = false;

            if (this.m_bIsGenerateFixedDataCommands & bIsVariableLabel && String.IsNullOrEmpty(oCircle.UnderlyingObject) == false)
            {
                oCircle.IsSkipPregenerateObject = true;
                return true;
            }

            //	固定部印字用のコマンドを作成する場合(ブランク値を返す)
            if (!this.m_bIsGenerateFixedDataCommands)
            {
                // 実可変項目列を取得。
                Boolean bResult = this.GetDesignColorVariableData(nLayoutType, sVariableData, oCircle.Name,
                                                    oCircle.LineColor, out String sLineColor);
                if (!bResult)
                {
                    return false;
                }


                // Both colors must resolve before either is stored, so a partial result is never
                // returned.
                bResult = this.GetDesignColorVariableData(nLayoutType, sVariableData, oCircle.Name,
                                                    oCircle.BackGroundColor, out String sBackGroundColor);
                if (!bResult)
                {
                    return false;
                }

                oData[1] = sLineColor;
                oData[2] = sBackGroundColor;
            }

            return true;
        }

        /// <summary>
        /// オートシェイプのコマンドデータを取得します。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプを表す列挙型の値</param>
        /// <param name="oAutoShape">オートシェイプオブジェクト</param>
        /// <param name="sVariableData">実可変項目列の配列</param>
        /// <param name="bIsVariableLabel">可変ラベルか？</param>
        /// <param name="oData">印刷情報(コマンドデータと渡された値のチェック情報)</param>
        /// <returns>true:正常 false:異常</returns>
        private Boolean GetAutoShapeData(int nLayoutType, Design.Data.AutoShape oAutoShape, String[] sVariableData, Boolean bIsVariableLabel, out String[] oData)
        {
            // Auto shapes need no resolved data here. The single slot stays null, the method only
            // maintains IsSkipPregenerateObject, and it returns true on both paths.
            oData = new String[1];

            oAutoShape.IsSkipPregenerateObject = false;

            if (this.m_bIsGenerateFixedDataCommands & bIsVariableLabel && String.IsNullOrEmpty(oAutoShape.UnderlyingObject) == false)
            {
                oAutoShape.IsSkipPregenerateObject = true;
                return true;
            }

            return true;
        }

        /// <summary>
        /// テーブルのコマンドデータを取得します。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプを表す列挙型の値</param>
        /// <param name="oTable">テーブルオブジェクト</param>
        /// <param name="sVariableData">実可変項目列の配列</param>
        /// <param name="bIsVariableLabel">可変ラベルか？</param>
        /// <param name="oData">印刷情報(コマンドデータと渡された値のチェック情報)</param>
        /// <returns>true:正常 false:異常</returns>
        private Boolean GetTableData(int nLayoutType, Design.Data.Table oTable, String[] sVariableData, Boolean bIsVariableLabel, out String[] oData)
        {
            // Tables resolve line and background colors like the closed shapes, filling slots 1
            // and 2 only when fixed-part mode is off.
            oData = new String[3];
            oTable.IsSkipPregenerateObject = false;

            if (this.m_bIsGenerateFixedDataCommands & bIsVariableLabel && String.IsNullOrEmpty(oTable.UnderlyingObject) == false)
            {
                oTable.IsSkipPregenerateObject = true;
                return true;
            }

            #region 色指定
            {
                // 固定部印字用のコマンドを作成する場合(ブランク値を返す)
                if (!this.m_bIsGenerateFixedDataCommands)
                {
                    // 実可変項目列を取得。
                    Boolean bResult = this.GetDesignColorVariableData(nLayoutType, sVariableData, oTable.Name, oTable.LineColor, out String sLineColor);
                    if (!bResult)
                    {
                        return false;
                    }


                    bResult = this.GetDesignColorVariableData(nLayoutType, sVariableData, oTable.Name, oTable.BackGroundColor, out String sBackGroundColor);
                    if (!bResult)
                    {
                        return false;
                    }

                    oData[1] = sLineColor;
                    oData[2] = sBackGroundColor;
                }
            }
            #endregion

            return true;
        }

        #endregion

        #region リバース

        /// <summary>
        /// リバースのコマンドデータを取得します。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプを表す列挙型の値</param>
        /// <param name="oReverse">リバースオブジェクト</param>
        /// <param name="sVariableData">実可変項目列の配列</param>
        /// <param name="bIsVariableLabel">可変ラベルか？</param>
        /// <param name="oData">データを表す出力パラメータ</param>
        /// <returns>true:正常 false:異常</returns>
        private Boolean GetReverseData(int nLayoutType, Design.Data.Reverse oReverse, String[] sVariableData, Boolean bIsVariableLabel, out String[] oData)
        {
            // Like auto shapes, a reverse only maintains the skip flag; its out slot stays null
            // and the result is true on both paths.
            oData = new String[1];
            oReverse.IsSkipPregenerateObject = false;

            if (this.m_bIsGenerateFixedDataCommands & bIsVariableLabel && String.IsNullOrEmpty(oReverse.UnderlyingObject) == false)
            {
                oReverse.IsSkipPregenerateObject = true;
                return true;
            }

            return true;
        }

        /// <summary>
        /// 赤エリアのコマンドデータを取得します。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプを表す列挙型の値</param>
        /// <param name="oRedArea">赤エリアオブジェクト</param>
        /// <param name="sVariableData">実可変項目列の配列</param>
        /// <param name="bIsVariableLabel">可変ラベルか？</param>
        /// <param name="oData">データを表す出力パラメータ</param>
        /// <returns>true:正常 false:異常</returns>
        private Boolean GetRedAreaData(int nLayoutType, Design.Data.RedArea oRedArea, String[] sVariableData, Boolean bIsVariableLabel, out String[] oData)
        {
            // A red area is handled exactly like a reverse: the skip flag is the only effect, and
            // the slot stays null.
            oData = new String[1];
            oRedArea.IsSkipPregenerateObject = false;

            if (this.m_bIsGenerateFixedDataCommands & bIsVariableLabel && String.IsNullOrEmpty(oRedArea.UnderlyingObject) == false)
            {
                oRedArea.IsSkipPregenerateObject = true;
                return true;
            }

            return true;
        }

        #endregion

        #region コマンド

        /// <summary>
        /// コマンドオブジェクトのコマンドデータを取得します。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプを表す列挙型の値</param>
        /// <param name="oCommand">コマンドオブジェクト</param>
        /// <param name="sVariableData">実可変項目列の配列</param>
        /// <param name="bIsVariableLabel">可変ラベルか？</param>
        /// <param name="oData">データを表す出力パラメータ</param>
        /// <returns>true:正常 false:異常</returns>
        private Boolean GetCommandData(int nLayoutType, Design.Data.Command oCommand, String[] sVariableData, Boolean bIsVariableLabel, out String[] oData)
        {
            // The single slot receives sData in the finally block. The pasted command is therefore
            // returned even on the skip path, while the variable path returns the marker in
            // fixed-part mode.
            oData = new String[1];
            String sData = String.Empty;

            try
            {
                // One data source is used, checked in the order paste, variable, file. If none is
                // set, an empty string is returned.
                if (oCommand.IsDataPaste)
                {
                    sData = oCommand.PasteCommand;

                    oCommand.IsSkipPregenerateObject = false;

                    // Unlike the shape methods, skipping here also requires PlaceOnSheet. sData
                    // already holds the paste command when this early return happens.
                    if (this.m_bIsGenerateFixedDataCommands & bIsVariableLabel && String.IsNullOrEmpty(oCommand.UnderlyingObject) == false && oCommand.PlaceOnSheet)
                    {
                        oCommand.IsSkipPregenerateObject = true;
                        return true;
                    }
                }
                else if (oCommand.IsDataVariable)
                {
                    // Variable commands are resolved per label, so fixed-part mode returns the
                    // marker, which also bypasses the escaping below.
                    if (this.m_bIsGenerateFixedDataCommands)
                    {
                        sData = "@NOT_PRINT_ITEM@";
                        return true;
                    }

                    //実可変項目列を取得。
                    if (!this.GetVariableData(nLayoutType, sVariableData, oCommand.VariableReference, oCommand.VariableNumber, true, true, out Variable.Data.VariableItem oVariableItem, out sData))
                    {
                        // As with graphics, the message id depends on whether the variable
                        // reference is Global.
                        if (oCommand.VariableReference == Variable.EnumVariableReference.Global)
                        {
                            this.ShowError("Cmp00000321");
                        }
                        else
                        {
                            this.ShowError("Cmp00000320");
                        }
                        return false;
                    }

                    // The shared builder is emptied first, then prefix, variable value and suffix
                    // are joined; prefix "[", value "42" and suffix "]" give "[42]".
                    this.m_oStringBuilder.Length = 0;
                    this.m_oStringBuilder.Append(oCommand.VariablePrefix);
                    this.m_oStringBuilder.Append(sData);
                    this.m_oStringBuilder.Append(oCommand.VariableSuffix);
                    sData = this.m_oStringBuilder.ToString();
                }
                else if (oCommand.IsDataFile)
                {
                    // File-backed commands take their content as the Base64 string from the
                    // command object.
                    sData = oCommand.GetFileDataBase64String();
                }

                #region データ貼り付け

                // In escape format a single '^' stands for ESC (0x1B) and a doubled "^^" for a
                // literal caret. The doubled form is parked as \x0001 first so the single-caret
                // replace cannot touch it, then restored; "A^^B^C" becomes "A^B", ESC, "C". Any
                // other order would turn "^^" into two ESC characters.
                if (oCommand.IsEscapeDataFormat)
                {
                    sData = sData.Replace("^^", "\x0001");
                    sData = sData.Replace('^', '\x001B');
                    sData = sData.Replace('\x0001', '^');
                }

                #endregion

                return true;
            }
            finally
            {
                // Every exit copies sData out, including the skip path and the marker path.
                oData[0] = sData;
            }
        }

        #endregion

        #region RFID

        /// <summary>
        /// コマンドデータを取得します。
        /// </summary>
        /// <param name="nLayoutType">レイアウトタイプを表す列挙型の値</param>
        /// <param name="oRfid">RFIDオブジェクト</param>
        /// <param name="sVariableData">実可変項目列の配列</param>
        /// <param name="bEnableAIFormatError">AIフォーマットエラーの指定が可能か</param>
        /// <param name="bIsVariableLabel">可変ラベルか？</param>
        /// <param name="oData">データを表す出力パラメータ</param>
        /// <returns>true:正常 false:異常</returns>
        private Boolean GetRfidData(int nLayoutType, Design.Data.Rfid oRfid, String[] sVariableData, bool bEnableAIFormatError, Boolean bIsVariableLabel, out String[] oData)
        {
            // One slot, filled from sData in the finally block. HF objects yield direct or
            // variable data after optional trailing-space removal and truncation. UHF objects
            // yield the EPC text, followed by "<__>" and the USER text when USER data is enabled
            // and present.
            oData = new String[1];
            String sData = String.Empty; //全体
            String oPasteDataEPC = String.Empty;
            String oPasteDataUSER = String.Empty;

            try
            {
                // Any band other than HF is handled by the UHF branch below.
                if (oRfid.CommunicationBand == Design.EnumCommunicationBand.HF)
                {
                    #region HF帯

                    Variable.Data.VariableItem oVariableItem = null;

                    if (oRfid.DataType == Design.EnumDataType.Direct)
                    {
                        // Direct data is assigned before the skip check, so the skip path still
                        // hands this data back through the finally block.
                        sData = oRfid.PasteData;

                        oRfid.IsSkipPregenerateObject = false;

                        if (this.m_bIsGenerateFixedDataCommands & bIsVariableLabel && String.IsNullOrEmpty(oRfid.UnderlyingObject) == false)
                        {
                            oRfid.IsSkipPregenerateObject = true;
                            return true;
                        }
                    }
                    else if (oRfid.DataType == Design.EnumDataType.Variable)
                    {
                        if (this.m_bIsGenerateFixedDataCommands)
                        {
                            // Variable RFID data is per label, so fixed-part mode returns the
                            // marker before any lookup, truncation or trimming.
                            sData = "@NOT_PRINT_ITEM@";
                            return true;
                        }

                        //実可変項目列を取得。
                        if (!this.GetVariableData(nLayoutType, sVariableData, oRfid.VariableReference, oRfid.VariableNumber, true, true, out oVariableItem, out sData))
                        {
                            // A failed lookup shows the Global or non-Global message according to
                            // VariableReference and stops.
                            if (oRfid.VariableReference == Variable.EnumVariableReference.Global)
                            {
                                this.ShowError("Cmp00000321");
                            }
                            else
                            {
                                this.ShowError("Cmp00000320");
                            }
                            return false;
                        }

                        // The prefix and suffix wrap the variable value in the shared builder, as
                        // for command objects. oVariableItem is kept for the binary check below.
                        this.m_oStringBuilder.Length = 0;
                        this.m_oStringBuilder.Append(oRfid.VariablePrefix);
                        this.m_oStringBuilder.Append(sData);
                        this.m_oStringBuilder.Append(oRfid.VariableSuffix);
                        sData = this.m_oStringBuilder.ToString();
                    }

                    #region 語尾文字列削除

                    // Trailing whitespace is removed only when the object both uses the
                    // input-format option and enables removal.
                    if (oRfid.IsUseRemoveTrailingSpacesInputFormat && oRfid.IsRemoveTrailingSpaces)
                    {
                        Boolean bHasBinaryData = false;

                        // A binary variable value may end in '\x0005'. TrimEnd stops at that
                        // character because it is not whitespace, so it is cut off first, the
                        // spaces are trimmed, and then it is put back; "AB  " plus '\x0005'
                        // becomes "AB" plus '\x0005'.
                        if (oRfid.DataType == Design.EnumDataType.Variable &&
                            oVariableItem is not null && oVariableItem.IsBinaryData &&
                            String.IsNullOrEmpty(sData) == false && sData[sData.Length - 1] == '\x0005')
                        {
                            bHasBinaryData = true;

                            sData = sData.Remove(sData.Length - 1);
                        }

                        sData = sData.TrimEnd();

                        if (bHasBinaryData)
                        {
                            // Clear has the same effect on the shared builder as setting Length to
                            // 0, which is used elsewhere.
                            this.m_oStringBuilder.Clear();
                            this.m_oStringBuilder.Append(sData);
                            this.m_oStringBuilder.Append('\x0005');
                            sData = this.m_oStringBuilder.ToString();
                        }
                    }

                    #endregion
                    #region データ長チェック

                    // The input format counts only when the input-format option is in use.
                    // Otherwise the plain limit applies even if InputFormat is HEX or BINARY.
                    Boolean bIsInputFormatHex = (oRfid.IsUseRemoveTrailingSpacesInputFormat && oRfid.InputFormat == Design.EnumInputFormat.HEX);
                    Boolean bIsInputFormatBinary = (oRfid.IsUseRemoveTrailingSpacesInputFormat && oRfid.InputFormat == Design.EnumInputFormat.BINARY);
                    Int32 nLengthByte;

                    // Plain limits are 112 for I_CODE, 316 for I_CODE_SLIX2 and 256 for any other
                    // inlet. HEX doubles them (224, 632, 512), and BINARY multiplies them by eight
                    // (896, 2528, 2048), as the inline products show.
                    if (oRfid.InletType == Design.EnumInletType.I_CODE)
                    {
                        if (bIsInputFormatHex)
                        {
                            nLengthByte = 224;
                        }
                        else if (bIsInputFormatBinary)
                        {
                            nLengthByte = 896;      // 112*8
                        }
                        else
                        {
                            nLengthByte = 112;
                        }
                    }
                    else if (oRfid.InletType == Design.EnumInletType.I_CODE_SLIX2)
                    {
                        if (bIsInputFormatHex)
                        {
                            nLengthByte = 632;
                        }
                        else if (bIsInputFormatBinary)
                        {
                            nLengthByte = 2528;      // 316*8
                        }
                        else
                        {
                            nLengthByte = 316;
                        }
                    }
                    else
                    {
                        if (bIsInputFormatHex)
                        {
                            nLengthByte = 512;
                        }
                        else if (bIsInputFormatBinary)
                        {
                            nLengthByte = 2048;      // 256*8
                        }
                        else
                        {
                            nLengthByte = 256;
                        }
                    }

                    // Length is measured in bytes of the printer encoding, not in characters. Over
                    // the limit, binary text is cut with GetLengthStringInBinary and other text
                    // with LeftB; a 300-byte plain value on an I_CODE inlet is cut to 112 bytes.
                    if (m_oPrinterEncoding.LenB(sData) > nLengthByte)
                    {
                        if (IsBinary(sData))
                        {
                            sData = GetLengthStringInBinary(sData, nLengthByte, false);
                        }
                        else
                        {
                            sData = m_oPrinterEncoding.LeftB(sData, nLengthByte);
                        }
                    }

                    #endregion
                    #endregion
                }
                else
                {
                    #region UHF帯

                    // Stays null when the band settings are not UHF settings; both data-type
                    // branches are then skipped, and so is the USER check below.
                    Design.Data.UHFSettings uhfsetting = null;
                    if (oRfid.CommunicationBandSettings is Design.Data.UHFSettings)
                    {
                        uhfsetting = oRfid.CommunicationBandSettings as Design.Data.UHFSettings;
                    }

                    // oVariableItemEPC decides below whether the EPC value is GS1-encoded.
                    Variable.Data.VariableItem oVariableItemEPC = null;
                    Variable.Data.VariableItem oVariableItemUSER = null;

                    // bVariableInput records that at least one of the EPC and USER lookups
                    // succeeded. The two error flags record a failed lookup whose variable number
                    // reports IsValid false, one for EPC and one for USER.
                    bool bVariableInput = false;
                    bool bUHFSettingError = false;
                    bool bGS1DigitError = false;

                    // Direct UHF data takes the pasted EPC and USER strings as they are. The skip
                    // early return leaves sData empty, because sData is only built after this
                    // block.
                    if (uhfsetting != null && uhfsetting.DataTypeUHF == Design.EnumDataType.Direct)
                    {
                        oPasteDataEPC = uhfsetting.PasteDataEPC;
                        oPasteDataUSER = uhfsetting.PasteDataUSER;

                        oRfid.IsSkipPregenerateObject = false;

                        if (this.m_bIsGenerateFixedDataCommands & bIsVariableLabel && String.IsNullOrEmpty(oRfid.UnderlyingObject) == false)
                        {
                            oRfid.IsSkipPregenerateObject = true;
                            return true;
                        }
                    }
                    else if (uhfsetting != null && uhfsetting.DataTypeUHF == Design.EnumDataType.Variable)
                    {
                        // Fixed-part mode returns the marker before either the EPC or the USER
                        // lookup.
                        if (this.m_bIsGenerateFixedDataCommands)
                        {
                            sData = "@NOT_PRINT_ITEM@";
                            return true;
                        }

                        //実可変項目列を取得EPC。

                        if (!this.GetVariableData(nLayoutType, sVariableData, uhfsetting.VariableReferenceEPC, uhfsetting.VariableNumberEPC, true, true, out oVariableItemEPC, out oPasteDataEPC))
                        {
                            // A failed EPC lookup is not fatal by itself: the EPC becomes empty
                            // and the USER lookup still runs.
                            oPasteDataEPC = String.Empty;

                            if (uhfsetting.VariableNumberEPC is not null && uhfsetting.VariableNumberEPC.IsValid == false)
                            {
                                bUHFSettingError = true;
                            }
                        }
                        else
                        {
                            // 変数設定がRFIDデータだった場合の処理
                            if (oVariableItemEPC is not null && (int)oVariableItemEPC.Type == (int)Variable.EnumVariableType.RFID)
                            {
                                // Reached only for RFID-type variables. Other variable types, and
                                // a configuration with no case below, keep the raw variable text
                                // as EPC data.
                                String sAINumber;
                                String sErrorAI;
                                String sData1;
                                String sData2;
                                AIEdit oAIEdit = oVariableItemEPC.GetAIEdit();
                                // The GS1 company prefix digit count goes to every encoder.
                                // nFilterValue is reassigned by each MakeRFIDString call, so the
                                // last call's value is the one checked.
                                Int32 nNumOfCompanyPrefixDigits = oVariableItemEPC.RfidSettings.GS1CompanyPrefixDigit;
                                Int32 nFilterValue;

                                // Each configuration extracts its AI fields from the same variable
                                // text with MakeRFIDString and rejects a filter value of -2. It
                                // leaves the EPC empty when the value is -1 and otherwise encodes,
                                // reporting an empty encoder result as invalid EPC data.
                                switch (oVariableItemEPC.RfidSettings.RFIDConfiguration)
                                {
                                    #region SGTIN96

                                    case Variable.EnumRFIDConfiguration.SGTIN:

                                        // SGTIN needs two AI fields, the GTIN and the serial, both
                                        // read from the same variable text. If either extraction
                                        // fails, the invalid-EPC message for the reference kind is
                                        // shown and the method stops.
                                        sAINumber = oVariableItemEPC.RfidSettings.SGTINSettings.AISettingInfoGTIN.AINumber;
                                        // AIからAIデータのみを取り出す。チェック処理あり
                                        if (!oAIEdit.MakeRFIDString(m_oMLEncoding, oPasteDataEPC, sAINumber, bEnableAIFormatError, out sData1, out sErrorAI, out nFilterValue))
                                        {
                                            sData1 = String.Empty;

                                            //E99237 EPCに指定されたデータが正しくありません。
                                            //E99238 EPCの変数設定に指定されたデータが正しくありません。
                                            if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                            {
                                                this.ShowError("Cmp00000434");
                                            }
                                            else
                                            {
                                                this.ShowError("Cmp00000433");
                                            }
                                            return false;
                                        }

                                        sAINumber = oVariableItemEPC.RfidSettings.SGTINSettings.AISettingInfoSN.AINumber;
                                        // AIからAIデータのみを取り出す。チェック処理あり
                                        if (!oAIEdit.MakeRFIDString(m_oMLEncoding, oPasteDataEPC, sAINumber, bEnableAIFormatError, out sData2, out sErrorAI, out nFilterValue))
                                        {
                                            sData2 = String.Empty;

                                            if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                            {
                                                this.ShowError("Cmp00000434");
                                            }
                                            else
                                            {
                                                this.ShowError("Cmp00000433");
                                            }
                                            return false;
                                        }

                                        //収める体系のSerialはみ出し
                                        // 通常（EAN13・UCC-12）は38bitに収めます。
                                        if (!String.IsNullOrEmpty(sData2))
                                        {
                                            try
                                            {
                                                // A serial that Int64.Parse rejects, being
                                                // non-numeric or beyond Int64, throws into the empty
                                                // catch and goes on to encoding without this range
                                                // check.
                                                Int64 nNum = Int64.Parse(sData2);

                                                if (nNum > 274877906943)
                                                {
                                                    if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                                    {
                                                        this.ShowError("Cmp00000438");
                                                    }
                                                    else
                                                    {
                                                        this.ShowError("Cmp00000437");
                                                    }
                                                    return false;
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        // The filter checks need both fields. With either field
                                        // empty, control falls to the else branch and the EPC is
                                        // left empty.
                                        if (!String.IsNullOrEmpty(sData1) && !String.IsNullOrEmpty(sData2) && nFilterValue == -2)
                                        {
                                            if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                            {
                                                this.ShowError("Cmp00000440");
                                            }
                                            else
                                            {
                                                this.ShowError("Cmp00000439");
                                            }
                                            return false;
                                        }

                                        if (!String.IsNullOrEmpty(sData1) && !String.IsNullOrEmpty(sData2) && nFilterValue != -1)
                                        {
                                            // Encodes the GTIN, serial, prefix digit count and
                                            // filter value into the SGTIN96 EPC text.
                                            oPasteDataEPC = RFIDBinaryEncode.Encode_SGTIN96(sData1, sData2, nNumOfCompanyPrefixDigits, nFilterValue);

                                            if (String.IsNullOrEmpty(oPasteDataEPC))
                                            {
                                                if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                                {
                                                    this.ShowError("Cmp00000434");
                                                }
                                                else
                                                {
                                                    this.ShowError("Cmp00000433");
                                                }
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            oPasteDataEPC = String.Empty;
                                        }

                                        break;

                                    #endregion
                                    #region SSCC96

                                    // SSCC uses a single AI field and has no serial range check.
                                    case Variable.EnumRFIDConfiguration.SSCC:

                                        sAINumber = oVariableItemEPC.RfidSettings.SSCCSettings.AISettingInfo.AINumber;
                                        // AIからAIデータのみを取り出す。チェック処理あり
                                        if (!oAIEdit.MakeRFIDString(m_oMLEncoding, oPasteDataEPC, sAINumber, bEnableAIFormatError, out sData1, out sErrorAI, out nFilterValue))
                                        {
                                            sData2 = String.Empty;

                                            if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                            {
                                                this.ShowError("Cmp00000434");
                                            }
                                            else
                                            {
                                                this.ShowError("Cmp00000433");
                                            }
                                            return false;
                                        }

                                        // As for SGTIN, -2 is rejected, and only a non-empty field
                                        // with a value other than -1 is encoded.
                                        if (!String.IsNullOrEmpty(sData1) && nFilterValue == -2)
                                        {
                                            if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                            {
                                                this.ShowError("Cmp00000440");
                                            }
                                            else
                                            {
                                                this.ShowError("Cmp00000439");
                                            }
                                            return false;
                                        }

                                        if (!String.IsNullOrEmpty(sData1) && nFilterValue != -1)
                                        {
                                            oPasteDataEPC = RFIDBinaryEncode.Encode_SSCC96(sData1, nNumOfCompanyPrefixDigits, nFilterValue);

                                            if (String.IsNullOrEmpty(oPasteDataEPC))
                                            {
                                                if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                                {
                                                    this.ShowError("Cmp00000434");
                                                }
                                                else
                                                {
                                                    this.ShowError("Cmp00000433");
                                                }
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            oPasteDataEPC = String.Empty;
                                        }
                                        break;

                                    #endregion
                                    #region GRAI96

                                    // GRAI uses a single AI field; its serial is whatever follows
                                    // the first 14 characters.
                                    case Variable.EnumRFIDConfiguration.GRAI:

                                        sAINumber = oVariableItemEPC.RfidSettings.GRAISettings.AISettingInfo.AINumber;
                                        // AIからAIデータのみを取り出す。チェック処理あり
                                        if (!oAIEdit.MakeRFIDString(m_oMLEncoding, oPasteDataEPC, sAINumber, bEnableAIFormatError, out String sData3, out sErrorAI, out nFilterValue))
                                        {
                                            sData3 = String.Empty;

                                            if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                            {
                                                this.ShowError("Cmp00000434");
                                            }
                                            else
                                            {
                                                this.ShowError("Cmp00000433");
                                            }
                                            return false;
                                        }

                                        //収める体系のSerialはみ出し
                                        // 通常（EAN13）は38bitに収めます。
                                        if (!String.IsNullOrEmpty(sData3) && sData3.Length > 14)
                                        {
                                            try
                                            {
                                                // A 20-character value checks the number formed by
                                                // its last 6 characters against the 38-bit limit.
                                                // Values of 14 characters or fewer skip the check.
                                                Int64 nNum = Int64.Parse(sData3.Substring(14));

                                                if (nNum > 274877906943)
                                                {
                                                    if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                                    {
                                                        this.ShowError("Cmp00000438");
                                                    }
                                                    else
                                                    {
                                                        this.ShowError("Cmp00000437");
                                                    }
                                                    return false;
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        if (!String.IsNullOrEmpty(sData3) && nFilterValue == -2)
                                        {
                                            if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                            {
                                                this.ShowError("Cmp00000440");
                                            }
                                            else
                                            {
                                                this.ShowError("Cmp00000439");
                                            }
                                            return false;
                                        }

                                        if (!String.IsNullOrEmpty(sData3) && nFilterValue != -1)
                                        {
                                            // Encodes the whole extracted field, not just the
                                            // serial part that was range-checked.
                                            oPasteDataEPC = RFIDBinaryEncode.Encode_GRAI96(sData3, nNumOfCompanyPrefixDigits, nFilterValue);

                                            if (String.IsNullOrEmpty(oPasteDataEPC))
                                            {
                                                if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                                {
                                                    this.ShowError("Cmp00000434");
                                                }
                                                else
                                                {
                                                    this.ShowError("Cmp00000433");
                                                }
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            oPasteDataEPC = String.Empty;
                                        }

                                        break;

                                    #endregion
                                    #region GIAI96

                                    // GIAI uses a single AI field and, like SSCC, has no serial
                                    // range check before encoding.
                                    case Variable.EnumRFIDConfiguration.GIAI:

                                        sAINumber = oVariableItemEPC.RfidSettings.GIAISettings.AISettingInfo.AINumber;
                                        // AIからAIデータのみを取り出す。チェック処理あり
                                        if (!oAIEdit.MakeRFIDString(m_oMLEncoding, oPasteDataEPC, sAINumber, bEnableAIFormatError, out String sData4, out sErrorAI, out nFilterValue))
                                        {
                                            sData4 = String.Empty;

                                            if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                            {
                                                this.ShowError("Cmp00000434");
                                            }
                                            else
                                            {
                                                this.ShowError("Cmp00000433");
                                            }
                                            return false;
                                        }

                                        if (!String.IsNullOrEmpty(sData4) && nFilterValue == -2)
                                        {
                                            if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                            {
                                                this.ShowError("Cmp00000440");
                                            }
                                            else
                                            {
                                                this.ShowError("Cmp00000439");
                                            }
                                            return false;
                                        }

                                        if (!String.IsNullOrEmpty(sData4) && nFilterValue != -1)
                                        {
                                            oPasteDataEPC = RFIDBinaryEncode.Encode_GIAI96(sData4, nNumOfCompanyPrefixDigits, nFilterValue);

                                            if (String.IsNullOrEmpty(oPasteDataEPC))
                                            {
                                                if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                                {
                                                    this.ShowError("Cmp00000434");
                                                }
                                                else
                                                {
                                                    this.ShowError("Cmp00000433");
                                                }
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            oPasteDataEPC = String.Empty;
                                        }
                                        break;

                                        #endregion
                                }
                            }
                            // Set for any successful EPC lookup, encoded or not, so a USER failure
                            // alone does not raise the no-data error.
                            bVariableInput = true;
                        }



                        // USER is always looked up in variable mode, even when the EPC lookup
                        // failed or IsEnableUSER is off. Its result is used only if USER is
                        // enabled and the text is non-empty.
                        if (!this.GetVariableData(nLayoutType, sVariableData, uhfsetting.VariableReferenceUSER, uhfsetting.VariableNumberUSER, true, true, out oVariableItemUSER, out oPasteDataUSER))
                        {
                            oPasteDataUSER = String.Empty;

                            // Mirrors the EPC flag: a USER lookup that failed on a number
                            // reporting IsValid false.
                            if (uhfsetting.VariableNumberUSER is not null && uhfsetting.VariableNumberUSER.IsValid == false)
                            {
                                bGS1DigitError = true;
                            }
                        }
                        else
                        {
                            bVariableInput = true;
                        }


                        // When neither lookup succeeded, the not-found message for the EPC
                        // reference kind is shown. The exception is when both failures were on
                        // numbers reporting IsValid false; processing then continues with empty
                        // EPC and USER data.
                        if (!bVariableInput)
                        {
                            if (!(bUHFSettingError & bGS1DigitError))
                            {

                                if (uhfsetting.VariableReferenceEPC == Variable.EnumVariableReference.Global)
                                {
                                    this.ShowError("Cmp00000321");
                                }
                                else
                                {
                                    this.ShowError("Cmp00000320");
                                }
                                return false;
                            }
                        }

                    }

                    Boolean bIsUSERDataValid = false;
                    // USER data is appended only when UHF settings exist, USER is enabled and the
                    // text is non-empty. An empty USER value adds no separator.
                    if (uhfsetting != null && uhfsetting.IsEnableUSER && !String.IsNullOrEmpty(oPasteDataUSER))
                    {
                        bIsUSERDataValid = true;
                    }

                    //データの挿入
                    this.m_oStringBuilder.Length = 0;
                    // EPC comes first, then "<__>" and the USER text: EPC "E1" with USER "U1"
                    // yields "E1<__>U1", and with USER disabled just "E1". When uhfsetting is null
                    // both parts are empty and sData is empty. No byte-length limit is applied on
                    // this band.
                    this.m_oStringBuilder.Append(oPasteDataEPC);

                    if (bIsUSERDataValid)
                    {
                        this.m_oStringBuilder.Append("<__>");
                        this.m_oStringBuilder.Append(oPasteDataUSER);
                    }

                    sData = this.m_oStringBuilder.ToString();

                    #endregion
                }
                return true;
            }
            finally
            {
                // Written on every exit, so a UHF direct skip return hands back an empty string
                // and a fixed-part return hands back the marker.
                oData[0] = sData;
            }
        }

        #endregion

        #endregion
    }
}
