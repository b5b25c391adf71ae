/*
 * Builds placeholder print data for each kind of layout item, and runs the per-record editing
 * pipeline over a memory-mapped data file. The Get…DummyData methods each return a string array
 * through an out parameter. The ones with a try/finally copy their working string into slot 0 on
 * every exit. Symbol and command items fill variable data with zeros sized to the variable, while
 * graphics store pixel data on the graphic object instead. EditItemDataFile reads every record of
 * the current mapped file, passes it through EditItemData's fixed chain of steps, and writes it to
 * a new mapped file that then replaces the current one. Records are flat string arrays in which
 * the layout, global, head and tail variables sit in consecutive blocks from a fixed start index,
 * and several methods share m_oStringBuilder, which each use clears before appending.
 */
using System;
using System.Linq;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Windows.Media.Imaging;

using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.Graphic.Data;
using Circle = TELRIVIA.MLV5.Common.Design.Data.Circle;
using EnumGraphicType = TELRIVIA.MLV5.Common.Design.EnumGraphicType;
using Line = TELRIVIA.MLV5.Common.Design.Data.Line;
using Rectangle = TELRIVIA.MLV5.Common.Design.Data.Rectangle;

namespace TELRIVIA.MLV5.Common.Print
{
    using Triangle = TELRIVIA.MLV5.Common.Design.Data.Triangle;

    public partial class CreatePrinterCommandProc
    {
        #region 定数

        /// <summary>
        /// レイアウトの開始位置なのでこの値は固定VariableDataStartIndex
        /// </summary>
        private const int c_nLayoutVariableDataStartIndex = 14;
        /// <summary>
        /// Initial size in bytes given to MemoryMappedFile.CreateNew for each new data file that
        /// EditItemDataFile creates; the file exists at this capacity before any record is written
        /// to it.
        /// </summary>
        private const int c_nInitialCapacity = 1024000;

        #endregion 定数

        #region ダミーデータ取得

        /// <summary>
        /// Produces the single data string for a 2D code item: the pasted text as entered, or for a
        /// variable-backed item a zero-filled string sized to the variable, optionally passed
        /// through the GS1 AI edit. It returns false after recording an error when the printer
        /// lacks the symbol type, the variable can't be resolved, or a strict AI conversion fails.
        /// Whatever the outcome, the finally block fills oData[0].
        /// </summary>
        private bool GetTwoDimensionCodeDummyData(
            int nLayoutType,
            TwoDimensionCode oTwoDimensionCode,
            out string[] oData
        )
        {
            // Created before the try so the finally block can always write into it, even when an
            // exception leaves the try early.
            oData = new string[1];

            // Working value that the finally block copies out; on an early false return it still
            // holds whatever was built so far, for example the zero-filled string when the AI edit
            // fails in strict mode.
            string sData = string.Empty;

            try
            {
                //有効なプリンタシンボル情報を取得します。
                Symbol oPrinterSymbol = m_oPrinter.PrinterInfo.Symbols
                    .Where(oItem => oItem.SymbolBasic.Type == oTwoDimensionCode.TwoDimensionCodeType)
                    .FirstOrDefault();

                // The first printer symbol whose basic type equals the item's code type is used.
                // With no match the printer cannot print this symbol, so the item fails before any
                // data is built.
                if (oPrinterSymbol == null)
                {
                    ShowError("Err07040101", new string[] { oTwoDimensionCode.Name });
                    return false;
                }

                // Paste items skip the variable lookup and the AI edit entirely, but they still
                // pass through the trailing-space trim further down.
                if (oTwoDimensionCode.DataType == EnumDataType.Paste)
                {
                    //貼付けの場合、入力値を設定する。
                    sData = oTwoDimensionCode.PasteData;
                }
                else
                {
                    //2次元シンボルをデータに置き換える
                    int nIndex;
                    // GetVariableItem resolves the reference and number within the given layout
                    // type; the returned nIndex is not used afterwards in this method.
                    VariableItem oVariableItem;
                    if (!GetVariableItem(
                        nLayoutType,
                        oTwoDimensionCode.VariableReference,
                        oTwoDimensionCode.VariableNumber,
                        out nIndex,
                        out oVariableItem))
                    {
                        ShowError("Err07010101", new string[] { oTwoDimensionCode.Name });
                        return false;
                    }


                    //桁数分『0』を詰めてダミーデータを作成する
                    int nLength = oVariableItem.Length;
                    if (oVariableItem.IsBinaryData)
                    {
                        // The shared builder is cleared first, because the other dummy-data
                        // methods leave their last content in it.
                        m_oStringBuilder.Length = 0;
                        m_oStringBuilder.Append('\u0004');
                        for (int i = 0; i < oVariableItem.Length; i++)
                        {
                            m_oStringBuilder.Append("30");
                        }
                        m_oStringBuilder.Append('\u0005');
                        sData = m_oStringBuilder.ToString();
                    }
                    else
                    {
                        sData = new string('0', nLength);
                    }

                    // GS1 シンボルで設定ファイル形式が、 を該当する場合、ダミーデータに AI 編集を行うよう変更する
                    if (oVariableItem.Type == EnumVariableType.Symbol
                        && oVariableItem.SymbolSettings.SymbolType == EnumSymbolType.AI
                    )
                    {
                        // GS1 専用フラグ
                        bool bIsGS1DataBarExpand = false;
                        bool bIsGS1DataBar = false;
                        bool bIsGS1DataMatrix = false;
                        bool bIsGS1QrCode = false;

                        // シンボルが GS1 に対応しているかチェック
                        if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Expanded
                            || oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_ExpandedStacked
                            || oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_ExpandedComposite
                            || oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite)
                        {
                            // At most one of the four flags is set by this chain. A code type
                            // outside all listed values leaves every flag false, and
                            // MakeBarcodeString still runs with that combination.
                            bIsGS1DataBarExpand = true;
                        }
                        else if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Omnidirectional
                            || oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Truncated
                            || oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional
                            || oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Stacked
                            || oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1DataBar_Limited
                        )
                        {
                            bIsGS1DataBar = true;
                        }
                        else if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1_DataMatrix)
                        {
                            bIsGS1DataMatrix = true;
                        }
                        else if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1_QrCode)
                        {
                            bIsGS1QrCode = true;
                        }

                        // 入力値が AI で正常に扱えるかチェックする
                        bool bIsMLV6 = false;
                        // Without a loaded layout file the version check is skipped and bIsMLV6
                        // stays false, which always sends an AI failure down the warning path
                        // below.
                        if (m_oLayoutFile != null)
                        {
                            bIsMLV6 = m_oLayoutFile.IsFileVersionAtLeast(9, EnumMLFileFormat.MLV6, true);
                        }

                        string s入力値AI編集済み値;
                        string sメッセージ;

                        // MakeBarcodeString takes the zero-filled dummy and returns the AI-edited
                        // string through s入力値AI編集済み値; the message it returns is not used here.
                        if (!oVariableItem.GetAIEdit().MakeBarcodeString(
                                m_oMLEncoding,
                                sData,
                                bIsGS1DataBarExpand,
                                bIsGS1DataBar,
                                bIsGS1DataMatrix,
                                bIsGS1QrCode,
                                false,
                                out s入力値AI編集済み値,
                                out sメッセージ
                            ))
                        {
                            // 正常に扱えない場合のエラー処理
                            if (bIsMLV6 && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
                            {
                                // Only a layout of MLV6 format or later, with the AI conversion
                                // error setting on, turns a failed edit into a hard error that
                                // stops this item.
                                ShowError("Err07010102", new string[] { oVariableItem.Name });
                                return false;
                            }
                            else
                            {
                                // In every other case the item continues with empty data and a
                                // warning is recorded, so the method still returns true.
                                s入力値AI編集済み値 = string.Empty;
                                ShowError("Wrn07010102", new string[] { oVariableItem.Name });
                            }
                        }
                        // Reached both after a successful edit and after the warning path, so
                        // sData becomes either the edited value or an empty string.
                        sData = s入力値AI編集済み値;
                    }
                }

                //データ貼付け可の場合でプリンタシンボルが可変長の場合は右側の半角空白を削除する。
                if (oPrinterSymbol.VariableLength && oTwoDimensionCode.IsRemoveTrailingSpaces)
                {
                    // TrimEnd with an empty array removes trailing white space. This runs only
                    // when the printer symbol is variable-length and the item asks for it, and it
                    // applies to pasted data as well.
                    sData = sData.TrimEnd(System.Array.Empty<char>());
                }

                // The finally block still runs after this return and publishes sData.
                return true;
            }
            finally
            {
                // Runs on every exit, including returns of false and thrown exceptions, so callers
                // always find slot 0 assigned.
                oData[0] = sData;
            }
        }

        /// <summary>
        /// Builds the data for a composite symbol from two parts, a 1D part and a 2D part. Each
        /// part is taken from paste data or from its own variable, and the parts are joined as
        /// 1D|2D. Each variable part is zero-filled and AI-edited as in
        /// GetTwoDimensionCodeDummyData, except that a missing AI editor yields empty data and only
        /// the two DataBar flags are passed. Error handling and the finally-filled oData[0] follow
        /// the same pattern.
        /// </summary>
        private bool GetCompositeSymbolDummyData(
            int nLayoutType,
            CompositeSymbol oCompositeSymbol,
            out string[] oData
        )
        {
            // One slot for the joined string; assigned before the try so the finally block can
            // write into it.
            oData = new string[1];

            string sData = string.Empty;

            try
            {
                // Both parts start empty, so the join at the end works even when a branch leaves
                // one of them unset.
                string s1次元データ = string.Empty;
                string s2次元データ = string.Empty;

                //有効なプリンタシンボル情報を取得します。
                Symbol oPrinterSymbol = m_oPrinter.PrinterInfo.Symbols
                    .Where(oItem => oItem.SymbolBasic.Type == oCompositeSymbol.CompositeType)
                    .FirstOrDefault();

                // The lookup uses the composite type, so the printer must list the composite
                // variant itself, not only the plain DataBar type.
                if (oPrinterSymbol == null)
                {
                    ShowError("Err07050101", new string[] { oCompositeSymbol.Name });
                    return false;
                }

                if (oCompositeSymbol.DataType == EnumDataType.Paste)
                {
                    //貼付けの場合、入力値を設定する。
                    s1次元データ = oCompositeSymbol.PasteData1;
                    // Pasted composites provide both parts directly, with no variable lookup and
                    // no AI edit.
                    s2次元データ = oCompositeSymbol.PasteData2;
                }
                else
                {
                    //1次元シンボルをデータに置き換える
                    int nIndex;
                    VariableItem oVariableItem;
                    // The first variable supplies the 1D part; a failed lookup reports the
                    // composite item's name, not the variable's.
                    if (!GetVariableItem(
                        nLayoutType,
                        oCompositeSymbol.VariableReference1,
                        oCompositeSymbol.VariableNumber1,
                        out nIndex,
                        out oVariableItem))
                    {
                        ShowError("Err07010101", new string[] { oCompositeSymbol.Name });
                        return false;
                    }

                    //MLV6以上で防衛処理つき入力値を生成するかを確認する
                    bool bIsMLV6 = false;
                    // Computed once here and reused by the AI checks for both parts.
                    if (m_oLayoutFile != null)
                    {
                        bIsMLV6 = m_oLayoutFile.IsFileVersionAtLeast(9, EnumMLFileFormat.MLV6, true);
                    }

                    //桁数分『0』を詰めてダミーデータを作成する
                    int nLength = oVariableItem.Length;
                    // Same zero-fill rule as for 2D codes: binary data gives U+0004, then Length
                    // copies of "30", then U+0005; text gives Length zeros.
                    if (oVariableItem.IsBinaryData)
                    {
                        m_oStringBuilder.Length = 0;
                        m_oStringBuilder.Append('\u0004');
                        for (int i = 0; i < oVariableItem.Length; i++)
                        {
                            m_oStringBuilder.Append("30");
                        }
                        m_oStringBuilder.Append('\u0005');
                        s1次元データ = m_oStringBuilder.ToString();
                    }
                    else
                    {
                        s1次元データ = new string('0', nLength);
                    }

                    //入力値が AI で正常に扱える可能性があるかで処理を変える
                    bool bIsAIConvertBack = false;

                    // GS1 シンボルで設定ファイル形式が、 を該当する場合、ダミーデータに AI 編集を行うよう変更する
                    if (oVariableItem.Type == EnumVariableType.Symbol
                        && oVariableItem.SymbolSettings.SymbolType == EnumSymbolType.AI
                    )
                    {
                        // GS1 専用フラグ
                        bool bIsGS1DataBarExpand = false;
                        // Only two flags exist here, because the DataMatrix and QR arguments are
                        // always passed as false for composites.
                        bool bIsGS1DataBar = false;

                        // シンボルが GS1 に対応しているかチェック
                        if (oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_Expanded
                            || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStacked
                            || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedComposite
                            || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite)
                        {
                            // The non-expanded list below checks the composite variants, whereas
                            // the 2D method checks the plain DataBar types.
                            bIsGS1DataBarExpand = true;
                        }
                        else if (oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite
                            || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_TruncatedComposite
                            || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite
                            || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedComposite
                            || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_LimitedComposite
                        )
                        {
                            bIsGS1DataBar = true;
                        }

                        // 入力値が AI で正常に扱えるかチェックする
                        string s入力値AI編集済み値;
                        string sメッセージ;

                        // GetAIEdit can return null here. The null case below yields empty 1D data
                        // without calling MakeBarcodeString and without any error or warning.
                        AIEdit aiedit = oVariableItem.GetAIEdit();

                        // 自動識別データに 01 以外の AI が含まれる場合、空文字に置き換える
                        if (bIsGS1DataBar && aiedit != null && !aiedit.IsOnlyAIContained(s1次元データ, "01"))
                        {
                            // For the non-expanded DataBar composites, dummy data containing any
                            // AI other than 01 is cleared before the edit, so MakeBarcodeString
                            // then runs on an empty string. bIsAIConvertBack records that the
                            // clearing happened.
                            bIsAIConvertBack = true;
                            s1次元データ = string.Empty;
                        }

                        // A null editor gives empty 1D data, which still allows the method to
                        // return true.
                        if (aiedit == null)
                        {
                            s入力値AI編集済み値 = string.Empty;
                        }
                        else if (!aiedit.MakeBarcodeString(
                                m_oMLEncoding,
                                s1次元データ,
                                bIsGS1DataBarExpand,
                                bIsGS1DataBar,
                                false,  // 複合シンボルに DataMatrix は現時点存在しない
                                false,  // 複合シンボルに QR コードは現時点存在しない
                                false,
                                out s入力値AI編集済み値,
                                out sメッセージ
                            ))
                        {
                            // 正常に扱えない場合のエラー処理
                            if (bIsMLV6 && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
                            {
                                // Strict MLV6 handling: a failed AI edit of the 1D part stops the
                                // whole composite item.
                                ShowError("Err07010102", new string[] { oVariableItem.Name });
                                return false;
                            }
                            else
                            {
                                s入力値AI編集済み値 = string.Empty;
                                ShowError("Wrn07010102", new string[] { oVariableItem.Name });
                            }
                        }
                        // Either the edited value or an empty string after a warning or a missing
                        // editor.
                        s1次元データ = s入力値AI編集済み値;
                    }


                    // When the 1D data had to be emptied, because it holds an AI other than 01,
                    // processing goes on with the empty 1D data and the 2D part is still
                    // built.
                    if (!GetVariableItem(
                        nLayoutType,
                        oCompositeSymbol.VariableReference2,
                        oCompositeSymbol.VariableNumber2,
                        out nIndex,
                        out oVariableItem))
                    {
                        // The second variable supplies the 2D part. nIndex and oVariableItem are
                        // reused, so from here on oVariableItem refers to the 2D variable, and its
                        // own name is used in the AI messages below.
                        ShowError("Err07010101", new string[] { oCompositeSymbol.Name });
                        return false;
                    }

                    //桁数分『0』を詰めてダミーデータを作成する
                    nLength = oVariableItem.Length;
                    // The 2D part is zero-filled by the same rule, using the second variable's
                    // length and binary flag.
                    if (oVariableItem.IsBinaryData)
                    {
                        m_oStringBuilder.Length = 0;
                        m_oStringBuilder.Append('\u0004');
                        for (int i = 0; i < oVariableItem.Length; i++)
                        {
                            m_oStringBuilder.Append("30");
                        }
                        m_oStringBuilder.Append('\u0005');
                        s2次元データ = m_oStringBuilder.ToString();
                    }
                    else
                    {
                        s2次元データ = new string('0', nLength);
                    }

                    // GS1 シンボルで設定ファイル形式が、 を該当する場合、ダミーデータに AI 編集を行うよう変更する
                    if (oVariableItem.Type == EnumVariableType.Symbol
                        && oVariableItem.Type == EnumVariableType.Symbol
                        && oVariableItem.SymbolSettings.SymbolType == EnumSymbolType.AI
                    )
                    {
                        // GS1 専用フラグ
                        bool bIsGS1DataBarExpand = false;
                        bool bIsGS1DataBar = false;

                        // シンボルが GS1 に対応しているかチェック
                        if (oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_Expanded
                            || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStacked
                            || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedComposite
                            || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite)
                        {
                            // The flags again come from the composite type, so both parts are
                            // edited with the same flag pair.
                            bIsGS1DataBarExpand = true;
                        }
                        else if (oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite
                            || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_TruncatedComposite
                            || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite
                            || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedComposite
                            || oCompositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_LimitedComposite
                        )
                        {
                            bIsGS1DataBar = true;
                        }

                        // 入力値が AI で正常に扱えるかチェックする
                        string s入力値AI編集済み値;
                        string sメッセージ;

                        // A null editor again gives empty 2D data, and an empty 2D part drops the
                        // separator in the join below.
                        AIEdit aiedit = oVariableItem.GetAIEdit();
                        if (aiedit == null)
                        {
                            s入力値AI編集済み値 = string.Empty;
                        }
                        else if (!aiedit.MakeBarcodeString(
                                m_oMLEncoding,
                                s2次元データ,
                                bIsGS1DataBarExpand,
                                bIsGS1DataBar,
                                false,  // 複合シンボルに DataMatrix は現時点存在しない
                                false,  // 複合シンボルに QR コードは現時点存在しない
                                false,
                                out s入力値AI編集済み値,
                                out sメッセージ
                            ))
                        {
                            // 正常に扱えない場合のエラー処理
                            if (bIsMLV6 && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
                            {
                                // Strict MLV6 handling for the 2D part: the item fails even though
                                // the 1D part was already built.
                                ShowError("Err07010102", new string[] { oVariableItem.Name });
                                return false;
                            }
                            else
                            {
                                s入力値AI編集済み値 = string.Empty;
                                ShowError("Wrn07010102", new string[] { oVariableItem.Name });
                            }
                        }
                        s2次元データ = s入力値AI編集済み値;
                    }
                }

                //データ貼付け可の場合でプリンタシンボルが可変長の場合は右側の半角空白を削除する。
                if (oPrinterSymbol.VariableLength && oCompositeSymbol.IsRemoveTrailingSpaces)
                {
                    // Both parts are trimmed separately before joining, so trailing white space
                    // inside the 1D part never ends up before the bar.
                    s1次元データ = s1次元データ.TrimEnd(System.Array.Empty<char>());
                    s2次元データ = s2次元データ.TrimEnd(System.Array.Empty<char>());
                }

                // Decided after trimming, so when trimming applies, a 2D part made only of white
                // space also drops the separator.
                bool bIs2次元データ = !string.IsNullOrEmpty(s2次元データ);

                // Example: a 1D part "0000" with a 2D part "00" gives "0000|00", and "0000" with
                // an empty 2D part gives "0000" with no trailing bar. An empty 1D part with "00"
                // gives "|00".
                m_oStringBuilder.Length = 0;
                m_oStringBuilder.Append(s1次元データ);
                if (bIs2次元データ)
                {
                    m_oStringBuilder.Append('|');
                    m_oStringBuilder.Append(s2次元データ);
                }
                sData = m_oStringBuilder.ToString();

                return true;
            }
            finally
            {
                // Runs on every exit, so an early failure publishes an empty string, because sData
                // is only assigned by the join.
                oData[0] = sData;
            }
        }

        /// <summary>
        /// Prepares the pixel data that a graphic item prints and stores it on the graphic through
        /// SetPrintGraphicData; the returned oData[0] stays an empty string in every case. Paste
        /// graphics and preset calls take pixels from a file on disk or from data saved with the
        /// graphic. Input graphics use a bundled placeholder image, and local or global calls copy
        /// pixels from a named graphic in the layout or global file. A missing source returns false
        /// with an error only when the graphic conversion error setting is on; otherwise the method
        /// returns true.
        /// </summary>
        private bool GetGraphicDummyData(
            int nLayoutType,
            Design.Data.Graphic oGraphic,
            out string[] oData
        )
        {
            // グラフィックは更に生成済みのグラフィック印字用データが生成される。
            // 処理高速化のため、一連の処理を通して Graphic.cs にキャッシュされる。

            oData = new string[1];

            string sData = string.Empty;

            // Called before every branch, so it also applies to the early returns below, which
            // leave the graphic in whatever state this call sets up.
            oGraphic.InitPrintGraphicData();

            try
            {
                // Preset calls share this branch with pasted graphics. Because their GraphicType
                // is Call, they always take the else branch below and use the pixel data stored on
                // the graphic.
                if (oGraphic.GraphicType == EnumGraphicType.Paste
                    || (oGraphic.GraphicType == EnumGraphicType.Call
                        && oGraphic.CallType == EnumCallType.Preset)
                )
                {
                    //生成済みグラフィック印字用データを作成する
                    var (nPixelWidth, nPixelHeight, byGraphicData) = default((int, int, byte[]));
                    // Only pasted graphics entered by path read a file; other entry methods use
                    // the stored data.
                    if (oGraphic.EntryMethod == EnumEntryMethod.Path && oGraphic.GraphicType != EnumGraphicType.Call)
                    {
                        string sFileName = oGraphic.FileName;
                        // A relative name is resolved against the base path for the current layout
                        // type.
                        if (!Path.IsPathRooted(sFileName))
                        {
                            sFileName = LibString.GetRootedPathFromBasePath(GetBasePathFromLayoutType(nLayoutType), sFileName);
                        }

                        //ファイルを印字用データに変換する。
                        BitmapSource oBitmapSource = null;
                        // File.Exists and the decode sit inside this try, so a decode exception is
                        // logged and then handled like a failed decode through the null check
                        // below.
                        try
                        {
                            // With the error setting off, a missing file is not an error: the
                            // method returns true and no pixel data is set.
                            if (!System.IO.File.Exists(sFileName))
                            {
                                if (m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
                                {
                                    ShowError("Err07060101", new string[] { oGraphic.Name });
                                    return false;
                                }
                                else
                                {
                                    return true;
                                }
                            }
                            oBitmapSource = LibImage.GetBitmapSource(sFileName);
                        }
                        catch (Exception e)
                        {
                            PutExceptionLog(e);
                        }
                        // Covers both a decoder that returned null and a decode that threw and was
                        // logged above.
                        if (oBitmapSource == null)
                        {
                            if (m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
                            {
                                ShowError("Err07060102", new string[] { oGraphic.Name });
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }

                        // Width and height come from the decoded bitmap itself, not from any size
                        // saved with the graphic.
                        nPixelWidth = oBitmapSource.PixelWidth;
                        nPixelHeight = oBitmapSource.PixelHeight;
                        // None uses Get32bppPixelsFromBitmapSource, Simple uses a 1bpp helper with
                        // the graphic's SimpleGraphicAdjust value, and HalfTone uses the halftone
                        // helper. Any other value throws.
                        switch (oGraphic.ActualConvertMethod)
                        {
                            case EnumConvertMethod.None:
                                byGraphicData = LibImage.Get32bppPixelsFromBitmapSource(oBitmapSource, true);
                                break;
                            case EnumConvertMethod.Simple:
                                byGraphicData = LibImage.Get1bppPixelsFromBitmapSource(oBitmapSource, oGraphic.SimpleGraphicAdjust);
                                break;
                            case EnumConvertMethod.HalfTone:
                                byGraphicData = LibImage.Get1bppPixelsFromHalftonBitmapSource(oBitmapSource);
                                break;
                            default:
                                // The exception passes through the finally block, so oData[0] is
                                // still assigned before it reaches the caller.
                                throw new InvalidOperationException();
                        }
                    }
                    else
                    {
                        //アップロードに保存された生成済みデータを取得する
                        nPixelWidth = oGraphic.PastePixelWidth;
                        nPixelHeight = oGraphic.PastePixelHeight;
                        byGraphicData = oGraphic.GraphicData;
                    }

                    //データを入力する。
                    oGraphic.SetPrintGraphicData(nPixelWidth, nPixelHeight, byGraphicData);
                }
                else if (oGraphic.GraphicType == EnumGraphicType.Input)
                {
                    // Resources の NoImage.png を使う
                    BitmapImage oBitmapImage = LibResource.GetBitmapImage(@"Input/NoImage.png");
                    // Without the bundled image, input graphics succeed with no pixel data and no
                    // error, whatever the error settings say.
                    if (oBitmapImage == null)
                    {
                        return true;
                    }

                    var (nPixelWidth, nPixelHeight, byGraphicData) = default((int, int, byte[]));
                    switch (oGraphic.ActualConvertMethod)
                    {
                        case EnumConvertMethod.None:
                            nPixelWidth = oBitmapImage.PixelWidth;
                            nPixelHeight = oBitmapImage.PixelHeight;
                            // Unlike file graphics, None here still reduces to 1bpp, passing the
                            // fixed value 128 in the parameter where Simple passes
                            // SimpleGraphicAdjust.
                            byGraphicData = LibImage.Get1bppPixelsFromBitmapSource(oBitmapImage, 128);
                            break;
                        case EnumConvertMethod.Simple:
                            nPixelWidth = oBitmapImage.PixelWidth;
                            nPixelHeight = oBitmapImage.PixelHeight;
                            byGraphicData = LibImage.Get1bppPixelsFromBitmapSource(oBitmapImage, oGraphic.SimpleGraphicAdjust);
                            break;
                        case EnumConvertMethod.HalfTone:
                            nPixelWidth = oBitmapImage.PixelWidth;
                            nPixelHeight = oBitmapImage.PixelHeight;
                            byGraphicData = LibImage.Get1bppPixelsFromHalftonBitmapSource(oBitmapImage);
                            break;
                        default:
                            throw new InvalidOperationException();
                    }

                    oGraphic.SetPrintGraphicData(nPixelWidth, nPixelHeight, byGraphicData);
                }
                else if (oGraphic.GraphicType == EnumGraphicType.Call)
                {
                    // Local calls look the name up among the layout file's graphics, and global
                    // calls among the global file's graphics when one is loaded. A Preset value is
                    // already taken by the first branch, and here it would leave the target null.
                    Graphic.Data.Graphic oTargetGraphic = null;
                    switch (oGraphic.CallType)
                    {
                        case EnumCallType.Local:
                            oTargetGraphic = m_oLayoutFile.Graphics.GetGraphic(oGraphic.CallName);
                            break;
                        case EnumCallType.Global:
                            if (m_oGlobalFile != null)
                            {
                                oTargetGraphic = m_oGlobalFile.Graphics.GetGraphic(oGraphic.CallName);
                            }
                            break;
                        case EnumCallType.Preset:
                            break;
                    }
                    // An unknown name, or a global call with no global file, counts as a missing
                    // graphic and follows the same error-setting rule as a missing file.
                    if (oTargetGraphic == null)
                    {
                        if (m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
                        {
                            ShowError("Err07060103", new string[] { oGraphic.Name });
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    // Pixel size and data are taken from the called graphic itself, not from the
                    // calling item.
                    oGraphic.SetPrintGraphicData(oTargetGraphic.PixelWidth, oTargetGraphic.PixelHeight, oTargetGraphic.GraphicData);
                }

                return true;
            }
            finally
            {
                // sData is never changed in this method, so slot 0 is always an empty string.
                oData[0] = sData;
            }
        }

        /// <summary>
        /// Line items need no dummy text. The two-slot array has slot 1 set to empty and slot 0
        /// left null.
        /// </summary>
        private bool GetLineDummyData(int nLayoutType, Line oLine, out string[] oData)
        {
            //oDataは匿名型でない。
            oData = new string[2];

            //データはブランクがそれぞれ格納されているので、特に加工はしない。
            oData[1] = string.Empty;

            return true;
        }

        /// <summary>
        /// Rectangles get a three-slot array with slots 1 and 2 empty and slot 0 left null; the
        /// method always succeeds.
        /// </summary>
        private bool GetRectangleDummyData(int nLayoutType, Rectangle oRectangle, out string[] oData)
        {
            //oDataは匿名型でない。
            oData = new string[3];

            //データはブランクがそれぞれ格納されているので、特に加工はしない。
            oData[1] = string.Empty;
            oData[2] = string.Empty;

            return true;
        }

        /// <summary>
        /// Triangles get a three-slot array with slots 1 and 2 empty and slot 0 left null; the
        /// method always succeeds.
        /// </summary>
        private bool GetTriangleDummyData(int nLayoutType, Triangle oTriangle, out string[] oData)
        {
            //oDataは匿名型でない。
            oData = new string[3];

            //データはブランクがそれぞれ格納されているので、特に加工はしない。
            oData[1] = string.Empty;
            oData[2] = string.Empty;

            return true;
        }

        /// <summary>
        /// Circles get a three-slot array with slots 1 and 2 empty and slot 0 left null; the method
        /// always succeeds.
        /// </summary>
        private bool GetCircleDummyData(int nLayoutType, Circle oCircle, out string[] oData)
        {
            //oDataは匿名型でない。
            oData = new string[3];

            //データはブランクがそれぞれ格納されているので、特に加工はしない。
            oData[1] = string.Empty;
            oData[2] = string.Empty;

            return true;
        }

        /// <summary>
        /// Auto shapes get a single null slot and always succeed.
        /// </summary>
        private bool GetAutoShapeDummyData(int nLayoutType, AutoShape oAutoShape, out string[] oData)
        {
            //oDataは匿名型でない。
            oData = new string[1];

            return true;
        }

        /// <summary>
        /// Tables get a three-slot array with slots 1 and 2 empty and slot 0 left null; the method
        /// always succeeds.
        /// </summary>
        private bool GetTableDummyData(int nLayoutType, Design.Data.Table oTable, out string[] oData)
        {
            //oDataは匿名型でない。
            oData = new string[3];

            //データはブランクがそれぞれ格納されているので、特に加工はしない。
            oData[1] = string.Empty;
            oData[2] = string.Empty;

            return true;
        }

        /// <summary>
        /// Reverse items get a single null slot and always succeed.
        /// </summary>
        private bool GetReverseDummyData(int nLayoutType, Reverse oReverse, out string[] oData)
        {
            //oDataは匿名型でない。
            oData = new string[1];

            return true;
        }

        /// <summary>
        /// Red-area items get a single null slot and always succeed.
        /// </summary>
        private bool GetRedAreaDummyData(int nLayoutType, RedArea oRedArea, out string[] oData)
        {
            //oDataは匿名型でない。
            oData = new string[1];

            return true;
        }

        /// <summary>
        /// Builds the text of a command item from one of three sources: pasted text, a zero-filled
        /// variable wrapped in the item's prefix and suffix, or the Base64 text of an attached
        /// file. It then optionally turns caret escapes into ESC characters. Only an unresolvable
        /// variable makes it fail, and an item with none of the three sources yields an empty
        /// string.
        /// </summary>
        private bool GetCommandDummyData(int nLayoutType, Command oCommand, out string[] oData)
        {
            //oDataは匿名型でない。
            oData = new string[1];

            string sData = string.Empty;

            try
            {
                // The sources are checked in the order paste, variable, file, and the first flag
                // that is set wins.
                if (oCommand.IsDataPaste)
                {
                    sData = oCommand.PasteCommand;
                }
                else if (oCommand.IsDataVariable)
                {
                    //変数をデータに置き換える
                    int nIndex;
                    VariableItem oVariableItem;
                    if (!GetVariableItem(
                        nLayoutType,
                        oCommand.VariableReference,
                        oCommand.VariableNumber,
                        out nIndex,
                        out oVariableItem))
                    {
                        ShowError("Err07010101", new string[] { oCommand.Name });
                        return false;
                    }

                    //桁数分『0』を詰めてダミーデータを作成する
                    int nLength = oVariableItem.Length;
                    // The builder is cleared once, and the prefix goes in before the payload, so a
                    // prefix "A", a text variable of Length 3 and a suffix "B" give "A000B".
                    m_oStringBuilder.Length = 0;
                    m_oStringBuilder.Append(oCommand.VariablePrefix);
                    if (oVariableItem.IsBinaryData)
                    {
                        m_oStringBuilder.Append('\u0004');
                        for (int i = 0; i < oVariableItem.Length; i++)
                        {
                            m_oStringBuilder.Append("30");
                        }
                        m_oStringBuilder.Append('\u0005');
                    }
                    else
                    {
                        m_oStringBuilder.Append(new string('0', nLength));
                    }
                    m_oStringBuilder.Append(oCommand.VariableSuffix);
                    sData = m_oStringBuilder.ToString();
                }
                else if (oCommand.IsDataFile)
                {
                    // File data is carried as Base64 text and is still subject to the escape
                    // conversion below.
                    sData = oCommand.GetFileDataBase64String();
                }

                // Applies to all three sources. "^^" is first parked as \x01, then every single
                // caret becomes ESC (\x1B), and finally the parked value becomes a literal caret;
                // so "^A^^B" turns into "\x1BA^B".
                if (oCommand.IsEscapeDataFormat)
                {
                    // ^ でエスケープされたエスケープコードを戻す
                    sData = sData.Replace("^^", "\x01");
                    sData = sData.Replace('^', '\x1B');
                    sData = sData.Replace('\x01', '^');
                }

                return true;
            }
            finally
            {
                oData[0] = sData;
            }
        }

        /// <summary>
        /// RFID items get a fixed marker string in their only slot instead of data, and the method
        /// always succeeds.
        /// </summary>
        private bool GetRfidDummyData(int nLayoutType, Design.Data.Rfid oRfid, out string[] oData)
        {
            //oDataは匿名型でない。
            oData = new string[1];

            //ここでは常に印字不要を設定する。
            oData[0] = "@NOT_PRINT_ITEM@";

            return true;
        }

        #endregion ダミーデータ取得

        /// <summary>
        /// エラーを追加します。
        /// </summary>
        /// <param name="sCode"></param>
        void ShowError(string sCode)
        {
            // When no error collector is set, the code is dropped silently and the caller carries
            // on.
            if (Manager.Error != null)
            {
                Manager.Error.Add(sCode, m_sLayoutName);
            }
        }

        /// <summary>
        /// エラーを追加します。
        /// </summary>
        /// <param name="sCode"></param>
        /// <param name="oArgs"></param>
        void ShowError(string sCode, params object[] oArgs)
        {
            // Callers pass a string[] here. Because it converts to object[], it becomes the
            // argument array itself rather than being wrapped as a single argument.
            if (Manager.Error != null)
            {
                Manager.Error.Add(sCode, m_sLayoutName, oArgs);
            }
        }

        /// <summary>
        /// 例外を処理します。
        /// </summary>
        /// <param name="oException"></param>
        public void PutExceptionLog(Exception oException)
        {
            // With no application object, the exception is not recorded anywhere.
            if (Manager.App != null)
            {
                //例外を処理
                Manager.App.HandleException(oException, false);
            }
        }



        /// <summary>
        /// MLComponent で動かしている場合に終了コードを設定します。
        /// </summary>
        /// <param name="nResult"></param>
        void SetMLComponentResult(int nResult)
        {
            //MLComponentで動かしている場合だけ処理する。
            if (IsMLComponent)
            {
                //終了コードを残す。
                this.MLComponentPrintInfo.Result = nResult;
            }
        }


        #region ファイル系
        /// <summary>
        /// 印刷項目を置き換え、ダミーデータファイルを作成する
        /// </summary>
        /// <param name="bMLDesign"></param>
        /// <returns></returns>
        EnumResult EditItemDataFile(bool bMLDesign)
        {
            // Both are declared outside the try so the finally block can dispose the stream and
            // swap in the new file on any exit.
            MemoryMappedFile oNewDummyDataFile = null;
            MemoryMappedViewStream oNewDummyDataStream = null;

            try
            {
                // A random name keeps each new mapping distinct; it starts at c_nInitialCapacity
                // bytes.
                oNewDummyDataFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), c_nInitialCapacity);
                oNewDummyDataStream = oNewDummyDataFile.CreateViewStream();

                // The current file is read through its own view stream, which the using block
                // disposes before the finally block disposes the file.
                using (MemoryMappedViewStream oCurrentDummyDataStream = m_oCurrentMappedFile.CreateViewStream())
                {
                    string[] oVariableData;
                    while (!MemoryMappedStreamController.EndOfData(oCurrentDummyDataStream))
                    {
                        // Each call returns one record as a field array, which is the layout
                        // EditItemData indexes by variable position.
                        oVariableData = MemoryMappedStreamController.ReadFields(oCurrentDummyDataStream);

                        //印刷項目を置き換え
                        if (!EditItemData(bMLDesign, ref oVariableData))
                        {
                            // This return still runs the finally block, so the partly written new
                            // file becomes the current file.
                            return EnumResult.Error;
                        }

                        //1行の行を分解して新しいダミーデータファイルに書き込む。
                        string sDummyDataString = LibString.MakeSeparatorText(oVariableData, ',', '"', true, true);
                        // WriteLine receives the file and stream by ref, so the finally block
                        // disposes whatever objects these variables hold after the last write.
                        MemoryMappedStreamController.WriteLine(ref oNewDummyDataFile, ref oNewDummyDataStream, sDummyDataString);

                        // Cancellation is checked only after a record has been written, so the
                        // record just processed is already in the new file when Cancel is
                        // returned.
                        if (m_oCancelToken != null)
                        {
                            //キャンセルされていたら処理を抜ける。
                            if (m_oCancelToken.Value.IsCancellationRequested)
                            {
                                ShowError("Wrn99000001");
                                //処理を中止しました
                                return EnumResult.Cancel;
                            }
                        }
                    }
                }

            }
            finally
            {
                // Runs on every exit, including Error, Cancel and exceptions.
                if (oNewDummyDataStream != null)
                {
                    oNewDummyDataStream.Dispose();
                }

                if (m_oCurrentMappedFile != null)
                {
                    m_oCurrentMappedFile.Dispose();
                }

                // The old file is always disposed and replaced. If CreateNew itself throws,
                // m_oCurrentMappedFile ends up null.
                m_oCurrentMappedFile = oNewDummyDataFile;
            }
            return EnumResult.OK;
        }
        #endregion ファイル系

        #region 項目置き換え
        /// <summary>
        /// テンプレートの置き換えや入力値変換を行います。
        /// </summary>
        /// <param name="bMLDesign"></param>
        /// <param name="oVariableData"></param>
        /// <returns></returns>
        bool EditItemData(bool bMLDesign, ref string[] oVariableData)
        {
            //登録数を反映
            if (!SetTotalPrintNumber(ref oVariableData))
            {
                // The first step that returns false ends the chain, and the record keeps whatever
                // the earlier steps already wrote into it.
                return false;
            }

            //データベース入力をセットする
            if (!SetChildDataAll(ref oVariableData))
            {
                return false;
            }

            //DateTimeデータを変換してセットする
            if (!SetDateTimeData(ref oVariableData))
            {
                return false;
            }

            //レイアウト・グローバル・共通ヘッダ・共通テール変数コピーリスト（編集前）
            if (!SetCopyDataBeforeEdit(ref oVariableData))
            {
                return false;
            }

            //入力週数の置き換え
            if (!SetInputWeekData(ref oVariableData))
            {
                return false;
            }

            //入力時差の演算
            if (!SetInputDataTimeData(ref oVariableData))
            {
                return false;
            }

            //テーブル変換を行う。入力値変換調整用テーブル接頭語指定のみテーブル変換を行う
            if (!SetTableConvertData(EnumTableConvertMode.Other, ref oVariableData))
            {
                // Table conversion and special editing each run twice, in Other mode before the
                // expression step and in Expresion mode after it, so the second pass sees the
                // expression results.
                return false;
            }

            //特殊編集を行う（入力値変換接頭語に置き換え判定）
            if (!SetSpecialEditData(EnumSpecialEditMode.Other, ref oVariableData))
            {
                return false;
            }

            //値段計算式（入力値変換）
            if (!SetPriceRoundData(false, ref oVariableData))
            {
                // Price rounding runs here with false and again with true after string editing.
                // The price CD step likewise runs with false and then with true after the second
                // rounding.
                return false;
            }

            //計算式データを取得する（入力値変換後の印刷項目参照変数で置き換え）
            if (!SetExpressionData(ref oVariableData))
            {
                return false;
            }

            //テーブル変換を行う。
            if (!SetTableConvertData(EnumTableConvertMode.Expresion, ref oVariableData))
            {
                return false;
            }

            //特殊編集を行う。（印刷項目参照変数に置き換え判定）
            if (!SetSpecialEditData(EnumSpecialEditMode.Expresion, ref oVariableData))
            {
                return false;
            }

            //値段計算式（印刷項目参照変数で置き換え）
            if (!SetPriceCDData(false, ref oVariableData))
            {
                return false;
            }

            //文字列加工を行う。
            if (!SetEditStringData(ref oVariableData))
            {
                return false;
            }

            //四捨五入処理（印刷項目参照変数で置き換え）
            if (!SetPriceRoundData(true, ref oVariableData))
            {
                return false;
            }

            //値段計算式（印刷項目参照変数で置き換え）※2022.02.05：四捨五入後の入力値を参照するため
            if (!SetPriceCDData(true, ref oVariableData))
            {
                return false;
            }

            //変数突合せ
            if (!SetCrossCheckData(ref oVariableData))
            {
                // Cross-checking comes after all value edits, and before the check digits are
                // computed from the final values.
                return false;
            }

            //チェックデジットを計算して結果を置き換える。
            if (!SetCDData(ref oVariableData))
            {
                return false;
            }

            //データコピー済みの変数を最終参照する変数に反映
            if (!SetCopyDataAfterEdit(ref oVariableData))
            {
                return false;
            }

            //文字列結合por加工を行う。
            if (!MargeJoinItemData(ref oVariableData))
            {
                return false;
            }

            // 文字列詰めを行う。
            if (!PackJoinItemData(ref oVariableData))
            {
                return false;
            }

            //文字列詰めを行う。
            if (!JustifyJoinItemData(ref oVariableData))
            {
                return false;
            }

            //入力値をシンボルデータに置き換える
            if (!MargeSymbolData(ref oVariableData))
            {
                // Print conditions and RFID data come after this step, so they only see the fully
                // replaced values.
                return false;
            }

            //これより前に項目置き換えを行う項目は入れないこと

            //印刷条件
            if (!SetConditionData(ref oVariableData))
            {
                return false;
            }

            //RFIDデータを取得する
            if (!SetRFIDData(bMLDesign, ref oVariableData))
            {
                // bMLDesign affects only the RFID step of this chain.
                return false;
            }

            return true;
        }
        #endregion 項目置き換え

        #region 変数関連
        /// <summary>
        /// 変数レコードから指定された変数のデータを取得します
        /// </summary>
        /// <param name="eReference"></param>
        /// <param name="oVariable"></param>
        /// <param name="oVariableList"></param>
        /// <param name="oVariableData"></param>
        /// <returns></returns>
        string GetDataFromVariableRecord(
            EnumPrintVariableReference eReference,
            VariableItem oVariable,
            ArrayOfVariable oVariableList,
            string[] oVariableData
        )
        {
            // The slot is the block start for the reference plus the variable's position in
            // oVariableList. For Global with 5 layout variables and the variable third in the
            // global list, the index is 14 + 5 + 2 = 21. The list passed must be the one that
            // belongs to eReference, or the index lands in another block.
            return oVariableData[GetVariableDataStartIndex(eReference) + oVariableList.IndexOf(oVariable)];
        }

        /// <summary>
        /// 変数レコードの指定された変数のデータに入力値をセットします
        /// </summary>
        /// <param name="sData"></param>
        /// <param name="eModifyType"></param>
        /// <param name="bAsBinary"></param>
        /// <param name="eReference"></param>
        /// <param name="oVariable"></param>
        /// <param name="oVariableList"></param>
        /// <param name="oVariableData"></param>
        void SetDataToVariableRecord(
            string sData,
            EnumVariableEditDataModify eModifyType,
            bool bAsBinary,
            EnumPrintVariableReference eReference,
            VariableItem oVariable,
            ArrayOfVariable oVariableList,
            ref string[] oVariableData
        )
        {
            // Only assigned and used by the TrimAndPadding case.
            int nLength;

            string s編集後データ;
            // NotModify stores sData as given. Padding widens only data shorter than the
            // variable's Length and leaves longer or null data unchanged. TrimAndPadding cuts and
            // then sizes the data to one exact length, and the slot index uses the same formula as
            // GetDataFromVariableRecord.
            switch (eModifyType)
            {
                case EnumVariableEditDataModify.NotModify:
                    {
                        s編集後データ = sData;
                        break;
                    }
                case EnumVariableEditDataModify.Padding:
                    {
                        s編集後データ = sData;
                        // The null check lets a null value pass through to the record unchanged.
                        if (s編集後データ != null && s編集後データ.Length < oVariable.Length)
                        {
                            s編集後データ = m_oMLEdit.GetLengthString(s編集後データ, oVariable.Length);
                        }
                        break;
                    }
                case EnumVariableEditDataModify.TrimAndPadding:
                    {
                        //文字列をTrimして切り詰める
                        if (oVariable.IsBinaryData && bAsBinary)
                        {
                            //バイナリの場合は2桁ずつが計算の元となる。
                            nLength = oVariable.Length * 2;
                        }
                        else if (oVariable.AddLength != 0)
                        {
                            //入力追加文字を考慮します。
                            nLength = oVariable.Length + oVariable.AddLength;
                        }
                        else
                        {
                            nLength = oVariable.Length;
                        }

                        // Example: a binary variable of Length 4 written with bAsBinary gets
                        // nLength 8, a text variable of Length 4 with AddLength 2 gets 6, and
                        // otherwise the length is 4. The binary rule wins over AddLength only when
                        // bAsBinary is true.
                        s編集後データ = m_oMLEncoding.LeftB(sData, nLength);
                        // The value is first cut with LeftB and then passed to GetLengthString
                        // with the same length, the call the Padding case uses for short data.
                        s編集後データ = m_oMLEdit.GetLengthString(s編集後データ, nLength);  //2009.11.20
                        break;
                    }
                default:
                    // Throwing here leaves the record untouched, because the write comes after the
                    // switch.
                    throw new InvalidOperationException();
            }

            //編集後データを変数レコードに挿入する。
            oVariableData[GetVariableDataStartIndex(eReference) + oVariableList.IndexOf(oVariable)] = s編集後データ;
        }

        /// <summary>
        /// 変数一覧取得
        /// </summary>
        /// <param name="eReference"></param>
        /// <returns></returns>
        ArrayOfVariable GetVariables(EnumPrintVariableReference eReference)
        {
            // Returns the variable list of the layout, global, head or tail file. For any
            // reference other than Layout, the matching file must be loaded.
            switch (eReference)
            {
                case EnumPrintVariableReference.Layout:
                    return m_oLayoutFile.Variables;
                case EnumPrintVariableReference.Global:
                    return m_oGlobalFile.Variables;
                case EnumPrintVariableReference.Head:
                    return m_oHeadFile.Variables;
                case EnumPrintVariableReference.Tail:
                    return m_oTailFile.Variables;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// レコードのデータ開始位置を取得
        /// </summary>
        /// <param name="eReference"></param>
        /// <returns></returns>
        int GetVariableDataStartIndex(EnumPrintVariableReference eReference)
        {
            // Blocks follow each other in the order layout, global, head, tail, each starting
            // after the counts of the blocks before it. With 5 layout, 3 global and 2 head
            // variables, the tail block starts at 14 + 5 + 3 + 2 = 24.
            switch (eReference)
            {
                case EnumPrintVariableReference.Layout:
                    return c_nLayoutVariableDataStartIndex;
                case EnumPrintVariableReference.Global:
                    return c_nLayoutVariableDataStartIndex + LocalVariableCount;
                case EnumPrintVariableReference.Head:
                    return c_nLayoutVariableDataStartIndex + LocalVariableCount + GlobalVariableCount;
                case EnumPrintVariableReference.Tail:
                    return c_nLayoutVariableDataStartIndex + LocalVariableCount + GlobalVariableCount + HeadVariableCount;
                default:
                    throw new InvalidOperationException();
            }
        }
        #endregion  変数関連

        #region テーブル関連

        /// <summary>
        /// 変換テーブル一覧取得
        /// </summary>
        /// <param name="eReference"></param>
        /// <returns></returns>
        ArrayOfTable GetLocalTables(EnumPrintVariableReference eReference)
        {
            // Only the layout file supplies conversion tables; global, head and tail references
            // return null, which callers must handle.
            switch (eReference)
            {
                case EnumPrintVariableReference.Layout:
                    return m_oLayoutFile.Tables;
                case EnumPrintVariableReference.Global:
                    return null;
                case EnumPrintVariableReference.Head:
                    return null;
                case EnumPrintVariableReference.Tail:
                    return null;
                default:
                    throw new InvalidOperationException();
            }
        }

        #endregion テーブル関連

        #region 経過時間取得

        /// <summary>
        /// 変数リストから特定の変数の更に「年」「月」「日」「時」「分」参照変数の入力値を取得します
        /// </summary>
        /// <param name="eVariableReference"></param>
        /// <param name="oDateTimeVariable"></param>
        /// <param name="oVariables"></param>
        /// <param name="oVariableData"></param>
        /// <param name="sPassTimeVariableYearData"></param>
        /// <param name="sPassTimeVariableMonthData"></param>
        /// <param name="sPassTimeVariableDayData"></param>
        /// <param name="sPassTimeVariableHourData"></param>
        /// <param name="sPassTimeVariableMinData"></param>
        /// <returns></returns>
        bool GetPassTimeVariableData(
            EnumPrintVariableReference eVariableReference, VariableItem oDateTimeVariable, ArrayOfVariable oVariables, string[] oVariableData,
            out string sPassTimeVariableYearData, out string sPassTimeVariableMonthData, out string sPassTimeVariableDayData, out string sPassTimeVariableHourData, out string sPassTimeVariableMinData)
        {
            // All five outputs start empty, so after a failure the values not yet fetched stay
            // empty.
            sPassTimeVariableYearData = string.Empty;
            sPassTimeVariableMonthData = string.Empty;
            sPassTimeVariableDayData = string.Empty;
            sPassTimeVariableHourData = string.Empty;
            sPassTimeVariableMinData = string.Empty;

            // These settings name one reference variable for each of the five units.
            PassTimeSettings oPassTimeSetting = oDateTimeVariable.DateTimeSettings.PassTimeSettings;

            //年参照変数名より、年経過時間を取得(元の変数名,参照変数名)
            if (!GetPassTimeVariableData(eVariableReference, oDateTimeVariable.Name, oPassTimeSetting.VariableYear, oVariables, oVariableData, out sPassTimeVariableYearData))
            {
                // Each call to the overload resolves one reference variable name. The five calls
                // run in the order year, month, day, hour, minute, and the first failure skips the
                // rest.
                return false;
            }

            //月参照変数名より、月経過時間を取得(元の変数名,参照変数名)
            if (!GetPassTimeVariableData(eVariableReference, oDateTimeVariable.Name, oPassTimeSetting.VariableMonth, oVariables, oVariableData, out sPassTimeVariableMonthData))
            {
                return false;
            }

            //日参照変数名より、日経過時間を取得(元の変数名,参照変数名)
            if (!GetPassTimeVariableData(eVariableReference, oDateTimeVariable.Name, oPassTimeSetting.VariableDay, oVariables, oVariableData, out sPassTimeVariableDayData))
            {
                return false;
            }

            //時間参照変数名より、時経過時間を取得(元の変数名,参照変数名)
            if (!GetPassTimeVariableData(eVariableReference, oDateTimeVariable.Name, oPassTimeSetting.VariableHour, oVariables, oVariableData, out sPassTimeVariableHourData))
            {
                return false;
            }
            //分参照変数名より、分経過時間を取得(元の変数名,参照変数名)
            if (!GetPassTimeVariableData(eVariableReference, oDateTimeVariable.Name, oPassTimeSetting.VariableMin, oVariables, oVariableData, out sPassTimeVariableMinData))
            {
                return false;
            }
            // Reached only when all five lookups succeeded.
            return true;
        }
        #endregion 経過時間取得
    }
}
