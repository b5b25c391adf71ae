/*
 * Static helpers for input settings: a check of whether a variable can serve as a convert key on a
 * direct-data table, a test of whether a name label and its edit field sit on the same side, a
 * parser that validates %-delimited initial-value formats and totals their byte width, an enum
 * mapping for rotation, and WPF helpers that style text blocks, reorder grid columns, compute
 * angles and measure text. The methods share no state and need no call order. The styling and
 * measuring helpers both read the same font values through InputFontSettings.GetFontSetting.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting
{
    /// <summary>
    /// インプット設定ライブラリークラス
    /// </summary>
    public class Library
    {
        #region Fields
        #endregion

        #region Properties
        #endregion

        #region Function
        /// <summary>
        ///	ダイレクトデータレイアウト専用項目or可変データであるかどうかの判定
        /// </summary>
        /// <param name="oVariable">変数データ</param>
        /// <returns>ダイレクトデータレイアウト専用項目or可変データであるかどうか</returns>
        public static bool CheckCanUseConvertKeyOnDirectTable(VariableItem oVariable)
        {
            // The result stays false for a null variable and for any type other than the three
            // handled below. Input variables always qualify. Sequence and DateTime variables
            // qualify only when their own settings object has IsInput set, and each settings
            // object is read only in its own case.
            bool bRet = false;
            if (oVariable != null)
            {
                switch (oVariable.Type)
                {
                    case EnumVariableType.Input:
                        bRet = true;
                        break;
                    case EnumVariableType.Sequence:
                        // 可変シーケンスの場合
                        if (oVariable.SequenceSettings.IsInput)
                        {
                            bRet = true;
                        }
                        break;
                    case EnumVariableType.DateTime:
                        // 可変日付時刻の場合
                        if (oVariable.DateTimeSettings.IsInput)
                        {
                            bRet = true;
                        }
                        break;
                    default:
                        break;
                }
            }

            return bRet;
        }
        /// <summary>
        /// 名称表示位置の判定
        /// </summary>
        /// <param name="eEnumNameDisplayPos">名称表示位置</param>
        /// <param name="eEnumDisplayPos">表示位置</param>
        /// <returns>判定結果(true:両方上or両方左、false:それ以外)</returns>
        public static bool IsOverlapDisplayPositionOfNameAndEdit(EnumNameDisplayPos eEnumNameDisplayPos, EnumDisplayPos eEnumDisplayPos)
        {
            // True only when both enums name the same side, for any of the four sides. For
            // example, Top with Top gives true, while Top with Left or Bottom gives false. A name
            // position outside the four cases falls through and stays false.
            bool bRet = false;
            switch (eEnumNameDisplayPos)
            {
                case EnumNameDisplayPos.Top:
                    if (eEnumDisplayPos == EnumDisplayPos.Top)
                    {
                        bRet = true;
                    }
                    break;
                case EnumNameDisplayPos.Bottom:
                    if (eEnumDisplayPos == EnumDisplayPos.Bottom)
                    {
                        bRet = true;
                    }
                    break;
                case EnumNameDisplayPos.Left:
                    if (eEnumDisplayPos == EnumDisplayPos.Left)
                    {
                        bRet = true;
                    }
                    break;
                case EnumNameDisplayPos.Right:
                    if (eEnumDisplayPos == EnumDisplayPos.Right)
                    {
                        bRet = true;
                    }
                    break;
            }
            return bRet;
        }
        /// <summary>
        /// 初期値のフォーマットを解析します
        /// </summary>
        /// <param name="sFormat">初期値の書式</param>
        /// <param name="bAllowSaveCounter">カウンタ定義を許可するかどうか</param>
        /// <param name="sCodePageName">インプット項目のコードページ</param>
        /// <param name="nInputLength">入力桁数</param>
        /// <param name="nCount">括り文字の個数</param>
        /// <param name="bYear">「年」指定の有無</param>
        /// <param name="bMonth">「月」指定の有無</param>
        /// <param name="bDay">「日」指定の有無</param>
        /// <param name="bHour">「時」指定の有無</param>
        /// <param name="bMinute">「分」指定の有無</param>
        /// <param name="bWeek">「週」指定の有無</param>
        /// <param name="bCounter">カウンタ指定の有無</param>
        /// <param name="bOther">「その他」指定の有無</param>
        /// <param name="nMaxLength">合計最大使用バイト数</param>
        /// <returns>フォーマットの解析に成功したかどうか</returns>
        public static bool AnalyzeInitialValueFormat(string sFormat, bool bAllowSaveCounter, string sCodePageName, int nInputLength,
            out int nCount, out bool bYear, out bool bMonth, out bool bDay, out bool bHour, out bool bMinute, out bool bWeek,
            out bool bCounter, out bool bOther, out int nMaxLength)
        {
            // Every out value is reset before the empty check, so callers get defined zero/false
            // values even on the early false return.
            nCount = 0;
            bYear = false;
            bMonth = false;
            bDay = false;
            bHour = false;
            bMinute = false;
            bWeek = false;
            bCounter = false;
            bOther = false;
            nMaxLength = 0;
            bool bRet = false;
            // A null or empty format is rejected outright, with all outputs left at their reset
            // values.
            if (string.IsNullOrEmpty(sFormat))
            {
                return false;
            }
            int nCounter = 0;
            int nPercentStart = 0;
            int nPercentEnd = 0;
            string sAnalyzeKeyword = string.Empty;


            // This encoding converts literal (non-token) text into a byte count through LenB.
            // Fixed-width tokens skip it and add their width directly.
            MLEncoding c_oEncoding = new MLEncoding(sCodePageName);
            // The header has no increment. nCounter only moves forward past each closing % (see
            // below), and every other branch leaves the loop with break.
            for (nCounter = 0; (nCounter < sFormat.Length); )
            {
                nPercentStart = sFormat.IndexOf("%", nCounter);
                if (nPercentStart != -1)
                {
                    if (nPercentStart < sFormat.Length)
                    {
                        // Literal text between the cursor and the opening % marks the format as
                        // containing "other" text, and its encoded byte length is added.
                        if (nPercentStart > nCounter)
                        {
                            // %で囲まれていない文字がシーケンス番号指定前に存在
                            bOther = true;
                            nMaxLength += c_oEncoding.LenB(sFormat.Substring(nCounter, (nPercentStart - nCounter)));
                        }
                        // The closing % is searched after the opening one, so a token spans from
                        // one % to the next, both signs included.
                        nPercentEnd = sFormat.IndexOf("%", nPercentStart + 1);
                        if (nPercentEnd != -1)
                        {
                            // For example, "A%YYYY%-%MM%" yields "%YYYY%" and then "%MM%". If LenB
                            // gives one byte per ASCII character, the result is nCount 2, bOther
                            // true and nMaxLength 1+4+1+2 = 8.
                            sAnalyzeKeyword = sFormat.Substring(nPercentStart, (nPercentEnd - nPercentStart + 1));
                            switch (sAnalyzeKeyword)
                            {
                                // Each recognised token adds one to nCount, sets the flag for its
                                // date/time part and adds that part's fixed byte width.
                                case "%YYYY%":
                                    // 年(YYYY)
                                    nCount++;
                                    bYear = true;
                                    nMaxLength += 4;
                                    break;
                                // Both spellings produce a two-character year and are counted the
                                // same.
                                case "%YY%":
                                case "%_Y%":
                                    // 年(YY)
                                    nCount++;
                                    bYear = true;
                                    nMaxLength += 2;
                                    break;
                                case "%Y%":
                                    // 年(Y)
                                    nCount++;
                                    bYear = true;
                                    nMaxLength += 1;
                                    break;
                                case "%MM%":
                                    // 月(MM)
                                    nCount++;
                                    bMonth = true;
                                    nMaxLength += 2;
                                    break;
                                case "%0M%":
                                case "%_M%":
                                    // 月(MM)
                                    nCount++;
                                    bMonth = true;
                                    nMaxLength += 2;
                                    break;
                                // The three-character month form is one byte wider than the
                                // numeric forms.
                                case "%MMM%":
                                    // 月(MMM)
                                    nCount++;
                                    bMonth = true;
                                    nMaxLength += 3;
                                    break;
                                case "%DD%":
                                    // 日(DD)
                                    nCount++;
                                    bDay = true;
                                    nMaxLength += 2;
                                    break;
                                case "%0D%":
                                case "%_D%":
                                    // 日(DD)
                                    nCount++;
                                    bDay = true;
                                    nMaxLength += 2;
                                    break;
                                case "%WW%":
                                    // 週(WW)
                                    nCount++;
                                    bWeek = true;
                                    nMaxLength += 2;
                                    break;
                                // The lowercase week token is counted as three bytes, against two
                                // for the uppercase one.
                                case "%ww%":
                                    // 週(ww)
                                    nCount++;
                                    bWeek = true;
                                    nMaxLength += 3;
                                    break;
                                case "%HH%":
                                    // 時(HH)
                                    nCount++;
                                    bHour = true;
                                    nMaxLength += 2;
                                    break;
                                case "%0H%":
                                case "%_H%":
                                    // 時(HH)
                                    nCount++;
                                    bHour = true;
                                    nMaxLength += 2;
                                    break;
                                // The 12-hour hour tokens add the same two bytes as the 24-hour
                                // ones.
                                case "%2H%":
                                    // 12h 時(HH)
                                    nCount++;
                                    bHour = true;
                                    nMaxLength += 2;
                                    break;
                                case "%02H%":
                                case "%_2H%":
                                    // 12h 時(HH)
                                    nCount++;
                                    bHour = true;
                                    nMaxLength += 2;
                                    break;
                                case "%FF%":
                                    // 分(FF)
                                    nCount++;
                                    bMinute = true;
                                    nMaxLength += 2;
                                    break;
                                case "%0F%":
                                case "%_F%":
                                    // 分(FF)
                                    nCount++;
                                    bMinute = true;
                                    nMaxLength += 2;
                                    break;
                                default:
                                    // The counter token is accepted only when counters are
                                    // allowed, and it reserves the full input length. The break
                                    // inside this block leaves the switch early, so an accepted
                                    // counter never sets bOther.
                                    if ((sAnalyzeKeyword == "%SS%") && (bAllowSaveCounter))
                                    {
                                        nCount++;
                                        // カウンタ(S)
                                        bCounter = true;
                                        nMaxLength += nInputLength;
                                        break;
                                    }
                                    else
                                    {
                                        // An unknown token, including %SS% when counters are not
                                        // allowed, only records the failure. Parsing continues, so
                                        // the flags and byte total still cover the whole string.
                                        // The token's own bytes, % signs included, are counted as
                                        // other text.
                                        bRet = true;
                                    }
                                    bOther = true;
                                    nMaxLength += c_oEncoding.LenB(sAnalyzeKeyword);
                                    break;
                            }
                            // Scanning resumes just after the closing %, so a % is never shared
                            // between two tokens.
                            nCounter = nPercentEnd + 1;
                        }
                        else
                        {
                            // "%"が2つに満たない場合
                            if (sFormat.Length - nCounter > 0)
                            {
                                // 末尾に%で囲まれていない文字が存在
                                bOther = true;
                                nMaxLength += c_oEncoding.LenB(sFormat.Substring(nPercentStart, (sFormat.Length - nPercentStart)));
                            }
                            // A single unmatched % ends the scan because no further token can
                            // follow it.
                            break;
                        }
                    }
                    else
                    {
                        // Reached only if IndexOf returned an index at or beyond the string
                        // length. In that case the rest of the string from the cursor is counted
                        // as literal.
                        if (sFormat.Length - nCounter > 0)
                        {
                            // %で囲まれていない文字が存在
                            bOther = true;
                            nMaxLength += c_oEncoding.LenB(sFormat.Substring(nCounter, (sFormat.Length - nCounter)));
                        }
                        break;
                    }
                }
                else
                {
                    // When no further % exists, the remaining tail is literal text and the loop
                    // ends.
                    if (sFormat.Length - nCounter > 0)
                    {
                        // %で囲まれていない文字が存在
                        bOther = true;
                        nMaxLength += c_oEncoding.LenB(sFormat.Substring(nCounter, (sFormat.Length - nCounter)));
                    }
                    break;
                }
            }

            // The outputs are fully filled even when false is returned here. For example, "%XX%"
            // returns false with bOther true and nMaxLength equal to the bytes of "%XX%".
            if (bRet)
            {
                // 解析文字チェック判定エラー
                return false;
            }

            return true;
        }

        /// <summary>
        ///	入力回転列挙型の変換を行います
        /// </summary>
        /// <param name="eRotation">入力回転(EnumRotation)</param>
        /// <returns>デザイン回転(EnumRotation)</returns>
        public static TELRIVIA.MLV5.Common.Design.EnumRotation ConvertRotation(TELRIVIA.MLV5.Common.Input.EnumRotation eRotation)
        {
            // Each of the four input rotations maps to the design rotation of the same angle.
            switch (eRotation)
            {
                case TELRIVIA.MLV5.Common.Input.EnumRotation.Rotation0:
                    return TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation0;
                case TELRIVIA.MLV5.Common.Input.EnumRotation.Rotation90:
                    return TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation90;
                case TELRIVIA.MLV5.Common.Input.EnumRotation.Rotation180:
                    return TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation180;
                case TELRIVIA.MLV5.Common.Input.EnumRotation.Rotation270:
                    return TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation270;
            }
            // Any value outside the four handled cases falls back to no rotation.
            return TELRIVIA.MLV5.Common.Design.EnumRotation.Rotation0;
        }

        /// <summary>
        /// テキストブロック用のスタイルを作成します
        /// </summary>
        /// <param name="oBaseStyle">ベースのスタイル</param>
        /// <param name="oInputFontSettings">フォント設定クラス</param>
        /// <param name="nScale">表示倍率</param>
        /// <returns>作成したスタイル</returns>
        public static Style CreateTextBlockStyle(Style oBaseStyle, InputFontSettings oInputFontSettings, double nScale)
        {
            // The font values are read once and then applied as setters to the caller's style.
            FontFamily oFontFamily;
            double nFontSize;
            System.Windows.FontStyle eFontStyle;
            System.Windows.FontWeight eFontWeight;
            System.Windows.FontStretch eFontStretch;
            System.Windows.TextDecorationCollection oTextDecorationCollection;
            oInputFontSettings.GetFontSetting(
                out oFontFamily,
                out nFontSize,
                out eFontStyle,
                out eFontWeight,
                out eFontStretch,
                out oTextDecorationCollection);

            // The setters are added to the passed-in style, and that same instance is returned; no
            // copy is made. WPF throws if a style is changed after it has been sealed by use, so
            // callers must pass a style that has not yet been applied.
            oBaseStyle.Setters.Add(new Setter(TextBlock.FontFamilyProperty, oFontFamily));
            // Only the font size is scaled by the display ratio. For example, 12 at scale 1.5
            // becomes 18, while family, weight and the other settings pass through unchanged.
            oBaseStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, nFontSize * nScale));
            oBaseStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, eFontWeight));
            oBaseStyle.Setters.Add(new Setter(TextBlock.FontStretchProperty, eFontStretch));
            oBaseStyle.Setters.Add(new Setter(TextBlock.FontStyleProperty, eFontStyle));
            oBaseStyle.Setters.Add(new Setter(TextBlock.TextDecorationsProperty, oTextDecorationCollection));
            return oBaseStyle;
        }

        /// <summary>
        /// 行エリアをソートし直す
        /// </summary>
        /// <param name="grdCtrl">データグリッド</param>
        public static void RowAreaSort(GridControl grdCtrl)
        {
            // Columns that are not input columns take the first visible indices in their
            // collection order. Input and input-edit columns are collected, sorted and placed
            // after them.
            int nNextVisibleIndex = 0;

            // A SortedList keyed by a derived order value keeps the input columns in ascending
            // order for the final pass.
            SortedList<int, ColumnControlBase> oInputList = new SortedList<int, ColumnControlBase>();

            foreach (GridColumn oColumn in grdCtrl.Columns)
            {
                // 入力項目列と入力項目編集列
                if (oColumn is ColumnInputControl)
                {
                    ColumnInputControl oColumnInput = oColumn as ColumnInputControl;
                    // The input order is multiplied by 10 to leave room for the matching edit
                    // column. For example, InputOrder 3 gives key 30.
                    int nOrder = oColumnInput.InputObject.InputOrder * 10;
                    // If two columns produce the same key, only the first is placed. A later
                    // duplicate is not given a new VisibleIndex here.
                    if (!oInputList.ContainsKey(nOrder))
                    {
                        oInputList.Add(nOrder, oColumnInput);
                    }
                }
                // 入力項目編集列
                else if (oColumn is ColumnInputEditControl)
                {
                    ColumnInputEditControl oColumnInput = oColumn as ColumnInputEditControl;
                    // The edit column's key is one above its input column's key, so it follows
                    // directly. For example, InputOrder 3 gives 30 for the input and 31 for the
                    // edit column, both before InputOrder 4 at key 40.
                    int nOrder = oColumnInput.InputObject.InputOrder * 10 + 1;
                    if (!oInputList.ContainsKey(nOrder))
                    {
                        oInputList.Add(nOrder, oColumnInput);
                    }
                }
                else
                {
                    // Columns of other types keep their relative order and are numbered from 0.
                    oColumn.VisibleIndex = nNextVisibleIndex;
                    nNextVisibleIndex++;
                }
            }

            // 入力項目の表示順をセット
            foreach (ColumnControlBase oColumnBase in oInputList.Values)
            {
                // Numbering continues from where the other columns stopped, in ascending key
                // order.
                oColumnBase.VisibleIndex = nNextVisibleIndex;
                nNextVisibleIndex++;
            }

        }

        /// <summary>
        /// 角度の計算
        /// </summary>
        /// <param name="nX1">X座標1</param>
        /// <param name="nY1">Y座標1</param>
        /// <param name="nX2">X座標2</param>
        /// <param name="nY2">Y座標2</param>
        /// <returns>角度</returns>
        public static double GetAngle(double nX1, double nY1, double nX2, double nY2)
        {
            // Atan2 with the y and x differences returns radians in the range from -π to π. The
            // result is converted to degrees. For example, (0,0) to (1,1) gives 45, and (0,0) to
            // (-1,0) gives 180.
            double nDeltaX = nX2 - nX1;

            return System.Math.Atan2(nY2 - nY1, nDeltaX) * 180 / System.Math.PI;
        }

        /// <summary>
        /// テキストのサイズ測定
        /// </summary>
        /// <param name="sText">測定対象テキスト</param>
        /// <returns>テキストのサイズ</returns>
        public static Size MeasureText(string sText, InputFontSettings oInputFontSettings, bool bCanVertical, System.Text.Encoding oEncoding = null)
        {
            // The same font values used for styling are read here. The font size is passed
            // unscaled, unlike in CreateTextBlockStyle.
            FontFamily oFontFamily;
            double nFontSize;
            System.Windows.FontStyle eFontStyle;
            System.Windows.FontWeight eFontWeight;
            System.Windows.FontStretch eFontStretch;
            System.Windows.TextDecorationCollection oTextDecorationCollection;
            oInputFontSettings.GetFontSetting(
                out oFontFamily,
                out nFontSize,
                out eFontStyle,
                out eFontWeight,
                out eFontStretch,
                out oTextDecorationCollection);

            // A null encoding falls back to the system default encoding before measuring.
            if (oEncoding == null)
            {
                oEncoding = System.Text.Encoding.Default;
            }

            // The text is measured with fixed drawing options. These include line breaking on, no
            // fitting or shrinking, no pitch, left/top alignment, no specified size and a black
            // foreground. Sideways drawing follows the font's vertical flag, and IsHandleException
            // is set for the drawing call. LineBreakChar is the two-character sequence of a
            // backslash and n, not a newline character.
            Size szMesure = CustomTextControl.GetDrawingSize(new TextDrawingParam()
            {
                IsHandleException = true,

                FontFamilySource = oInputFontSettings.FontName,
                Win32FamilyName = oInputFontSettings.Win32FamilyName,
                FontFamily = oFontFamily,
                FontStyle = eFontStyle,
                FontWeight = eFontWeight,
                FontStretch = eFontStretch,
                FontSize = nFontSize,
                Foreground = Brushes.Black,
                UserText = sText,

                FallbackFont = null,

                FontWidth = 0,
                FontProp = 0,
                FontWidthMultiple = 1.0,
                FontHeightMultiple = 1.0,
                IsFontSizeFixed = false,
                IsSideway = oInputFontSettings.IsVertical,

                UnderlineSpecified = oInputFontSettings.IsUnderLine,
                StrikeThroughSpecified = oInputFontSettings.IsStrikethrough,

                IsBreakLine = true,

                IsSharp = false,
                IsLigature = false,
                IsRightToLeft = false,
                IsDpiAwareness = false,

                GdiCharSet = TELRIVIA.MLV5.Win32APIs.GDI32.LogFontCharSet.DEFAULT_CHARSET,

                CharacterWrap = false,
                ScaleToFit = false,
                ShrinkToFit = false,
                ShrinkWidthToFit = false,

                CharPitch = 0,
                LinePitch = 0,

                LineBreakWidth = 0,
                LineBreakCharCount = 0,
                LineBreakChar = "\\n",
                LineBreakableChar = string.Empty,

                HorizontalTextAlignment = HorizontalAlignment.Left,
                VerticalTextAlignment = VerticalAlignment.Top,
                SpecifiedSize = Size.Empty,

                IsUseDataAsTags = false,

                Encoding = oEncoding,
            });

            // Swapping happens only when the caller allows vertical layout and the font is
            // vertical. For example, a measured 100×20 becomes 20×100. Sideways drawing is
            // requested from IsVertical above even when bCanVertical is false.
            if (bCanVertical && oInputFontSettings.IsVertical)
            {
                // 縦書き時はサイズを入れ替える
                szMesure = new Size(szMesure.Height, szMesure.Width);
            }

            return szMesure;
        }
        #endregion
    }
}
