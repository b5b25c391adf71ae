/*
 * Converts individual input elements of a layout into the new format's input objects: text, image,
 * button, line and rectangle elements, plus check-table, sheet-count expression, font,
 * initial-value and external-file settings. The Convert… methods that return an object build a
 * fresh element with a new GUID and positions clamped to 9999; they delegate to the settings
 * converters, which fill a settings object passed by ref. Font, image and button conversion
 * recover from missing fonts, unreadable bitmaps and unknown data by substituting defaults and
 * writing warning logs; other unknown enum values throw MLConverterErrorException.
 * m_oLogoutItemInfo supplies the item type and variable name for the warning texts, and
 * m_eConvertFileType decides how imported graphics and external files are treated.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Printer.Data;
using Telrivia.MultiLabelist.LayoutFile;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    /// <summary>
    /// ファイルコンバート
    /// </summary>
    public partial class MLFileConverter
    {
        #region Private Methods

        /// <summary>
        /// チェックテーブル設定のコンバート
        /// </summary>
        /// <param name="oInputEdit">InputEdit</param>
        /// <param name="oSettings">CheckTableSettings</param>
        private void ConvertCheckTableSettings(InputEdit oInputEdit, ref CheckTableSettings oSettings)
        {
            // Every reference type other than Local is mapped to the global table file.
            if (oInputEdit.CheckTableType == ReferenceLocationTypes.Local)
            {
                oSettings.CheckTableReference = Common.CheckTable.EnumCheckTableReference.Local;
            }
            else
            {
                oSettings.CheckTableReference = Common.CheckTable.EnumCheckTableReference.Global;
            }

            // グローバルテーブルのファイル名
            oSettings.GlobalCheckTableFile = ConvertCheckTablePath(oInputEdit.CheckTableType, GetAbsolutePath(oInputEdit.CheckTableFileName));

            // 条件名称
            oSettings.CheckTableName = ConvertCheckTableName(oInputEdit.CheckTableType, GetAbsolutePath(oInputEdit.CheckTableFileName), oInputEdit.CheckTableNo);

            // The table file and table name above are both resolved from the absolute form of
            // CheckTableFileName together with the reference type; the condition number comes from
            // the cell value alone.
            oSettings.ConditionNumber = ConvertConditionNumber(oInputEdit.CheckTableCell);

            // チェックテーブルが選択されていない場合 警告ログ出力
            if ((oSettings.CheckTableReference == Common.CheckTable.EnumCheckTableReference.Global
                && string.IsNullOrEmpty(oSettings.GlobalCheckTableFile))
                || string.IsNullOrEmpty(oSettings.CheckTableName))
            {
                // Warns when a Global reference has no file, or when any reference has no table
                // name; a Local reference with an empty file name does not warn by itself.
                OutputWarningLog(string.Format(GetString("W_CheckTableSettings.log"), m_oLogoutItemInfo.InputVariableName));
            }
        }

        /// <summary>
        /// 印字枚数設定のコンバート
        /// </summary>
        /// <param name="oInputEdit">InputEdit</param>
        /// <param name="oSettings">ExpressionSettings</param>
        private void ConvertPrintNumberSettings(InputEdit oInputEdit, ref ExpressionSettings oSettings)
        {
            // The expression is built in three pieces: an optional wrapper function, operand 1,
            // operator, operand 2, then the wrapper's closing arguments. For example, Division
            // with RoundUp and fixed values 10 and 3 gives "ROUNDUP(10 / 3,0)". Modulo with the
            // same values gives "MOD(10,3)".
            System.Text.StringBuilder sbValue = new System.Text.StringBuilder();

            // The rounding type picks the wrapper function for a division, so RoundUpNearest
            // becomes ROUND; the matching ",0)" is appended after operand 2.
            if (oInputEdit.SheetCountCalcArithmeticOperator == ArithmeticOperators.Division)
            {
                switch (oInputEdit.SheetCountCalcRoundingType)
                {
                    case RoundingTypes.RoundUp:
                        sbValue.Append("ROUNDUP(");
                        break;
                    case RoundingTypes.RoundDown:
                        sbValue.Append("ROUNDDOWN(");
                        break;
                    case RoundingTypes.RoundUpNearest:
                        sbValue.Append("ROUND(");
                        break;
                }
            }
            // A modulo is written as a two-argument function, so the operator below becomes a
            // comma instead of a symbol.
            if (oInputEdit.SheetCountCalcArithmeticOperator == ArithmeticOperators.Modulo)
            {
                sbValue.Append("MOD(");
            }

            // Operand 1 takes one of three forms: a literal number, this element's own input, or
            // another variable chosen by type and number.
            if (oInputEdit.SheetCountCalc1Type == SheetCountCalc1Types.Fixed)
            {
                sbValue.Append(oInputEdit.SheetCountCalcTarget1FixedValue.ToString());
            }
            else if (oInputEdit.SheetCountCalc1Type == SheetCountCalc1Types.Input)
            {
                // A field reference is [name,start,length] starting at position 1, so an element
                // named V1 with input length 5 gives "[V1,1,5]".
                sbValue.Append("[");
                sbValue.Append(oInputEdit.VariableName);
                sbValue.Append(",");
                sbValue.Append("1");
                sbValue.Append(",");
                sbValue.Append(oInputEdit.InputLength.ToString());
                sbValue.Append("]");
            }
            else
            {
                sbValue.Append("[");
                // The variable's name and length are both looked up from the same type and number
                // pair, so the reference covers that variable's full length.
                sbValue.Append(ConvertVariableName(oInputEdit.SheetCountCalc1VariableType, oInputEdit.SheetCountCalcVerialbeNo));
                sbValue.Append(",");
                sbValue.Append("1");
                sbValue.Append(",");
                sbValue.Append(GetVariableLength(oInputEdit.SheetCountCalc1VariableType, oInputEdit.SheetCountCalcVerialbeNo).ToString());
                sbValue.Append("]");
            }

            // Only the five operators here add text; every infix operator is padded with spaces,
            // while modulo just separates the MOD arguments.
            switch (oInputEdit.SheetCountCalcArithmeticOperator)
            {
                case ArithmeticOperators.Addition:
                    sbValue.Append(" + ");
                    break;

                case ArithmeticOperators.Subtraction:
                    sbValue.Append(" - ");
                    break;

                case ArithmeticOperators.Multiplication:
                    sbValue.Append(" * ");
                    break;

                case ArithmeticOperators.Division:
                    sbValue.Append(" / ");
                    break;

                case ArithmeticOperators.Modulo:
                    sbValue.Append(",");
                    break;
            }

            // The second operand has no Input case, so anything other than a fixed value
            // is read as a typed variable number.
            if (oInputEdit.SheetCountCalc2Type == SheetCountCalc2Types.Fixed)
            {
                // A fixed operand 2 is appended as the value itself, the same way operand 1 is
                // written with ToString.
                sbValue.Append(oInputEdit.SheetCountCalc2FixedValue);
            }
            else
            {
                sbValue.Append("[");
                sbValue.Append(ConvertVariableName(oInputEdit.SheetCountCalc2VariableType, oInputEdit.SheetCountCalc2VariableNo));
                sbValue.Append(",");
                sbValue.Append("1");
                sbValue.Append(",");
                sbValue.Append(GetVariableLength(oInputEdit.SheetCountCalc2VariableType, oInputEdit.SheetCountCalc2VariableNo).ToString());
                sbValue.Append("]");
            }

            if (oInputEdit.SheetCountCalcArithmeticOperator == ArithmeticOperators.Modulo)
            {
                // Closes the MOD( opened before operand 1.
                sbValue.Append(")");
            }

            if (oInputEdit.SheetCountCalcArithmeticOperator == ArithmeticOperators.Division)
            {
                // 小数点以下の表示桁数がほしいので、DECIMAL DIGITS  指定は 0
                sbValue.Append(",");
                sbValue.Append("0");
                sbValue.Append(")");
            }

            // The whole expression replaces any expression already held in the settings.
            oSettings.Expression = sbValue.ToString();
        }

        /// <summary>
        /// フォントのコンバート
        /// </summary>
        /// <param name="oFontEx">FontEx</param>
        /// <param name="oSettings">InputFontSettings</param>
        /// <param name="oText">設定した文字列</param>
        private void ConvertInputFontSettings(FontEx oFontEx, ref InputFontSettings oSettings, string oText = null)
        {
            string strFaceName = string.Empty;  // ML フォント名
            bool bResult = false;               // コンバート結果
            bool bVertical = false;             // 縦指定
            bool bBold = false;                 // 太字設定
            bool bItalic = false;               // 斜体設定
            bool bUnderLine = false;            // 下線設定
            bool bStrikethrough = false;        // 打ち消し線設定

            try
            {
                // A face name starting with "@" is the Windows vertical variant of a font; the
                // flag is kept and the "@" stripped so the lookup uses the horizontal family name.
                strFaceName = oFontEx.FaceName;
                if (strFaceName.StartsWith("@", StringComparison.Ordinal))
                {
                    bVertical = true;
                    strFaceName = strFaceName.Substring(1);
                }

                // LOGFONT weight 400 is normal, so only heavier weights such as 700 count as bold;
                // any nonzero italic, underline or strike-out byte turns that flag on.
                bBold = (oFontEx.LogFontWeight > 400) ? true : false;
                bItalic = (oFontEx.LogFontItalic > 0) ? true : false;
                bUnderLine = (oFontEx.LogFontUnderLine != 0) ? true : false;
                bStrikethrough = (oFontEx.LogFontStrikeOut != 0) ? true : false;

                // データベースから取得
                TypeFaceItem typeFace = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(strFaceName, bBold, bItalic, false);

                // A face that is not found in the font list, or any exception in this block (for
                // example a null font), leaves bResult false and sends the conversion down the
                // fallback path.
                if (typeFace == null)
                {
                    bResult = false;
                }
                else
                {
                    oSettings.SetFont(typeFace.FontFamilyName,
                                      typeFace.FontFamilyNameCulture,
                                      typeFace.FontStyle,
                                      typeFace.FontWeight,
                                      typeFace.FontStretch,
                                      typeFace.Win32FamilyName,
                                      typeFace.Win32FamilyNameCulture,
                                      true);
                    bResult = true;
                }
            }
            catch
            {
                bResult = false;
            }

            if (bResult == false)
            {
                WindowsFontTypeFaces fontTypes = WindowsFontTypeFaces.GetInstance();
                TypeFaceItem InputTypeface = fontTypes.InputTypeface;
                // The fallback keeps whatever bold and italic flags the settings already hold,
                // because the flags read from the old font are only copied in when the lookup
                // succeeded.
                TypeFaceItem alternativeFontItem = fontTypes.GetTypeFaceFromWin32Family(InputTypeface.Win32FamilyName, oSettings.IsBold, oSettings.IsItalic, false);

                // チェック対象外の文字が入力された等どの理由でも、必ず代替フォントをセット
                oSettings.SetFont(alternativeFontItem.FontFamilyName,
                                    alternativeFontItem.FontFamilyNameCulture,
                                    alternativeFontItem.FontStyle,
                                    alternativeFontItem.FontWeight,
                                    alternativeFontItem.FontStretch,
                                    alternativeFontItem.Win32FamilyName,
                                    alternativeFontItem.Win32FamilyNameCulture,
                                    true);

                // Non-edit elements log the font together with up to 20 bytes of their text; edit
                // elements log their variable name instead, since they carry no fixed text.
                if (m_oLogoutItemInfo.InputObjectTypes != InputObjectTypes.Edit)
                {
                    // 要素タイプが文字、日付・時刻、計算式の場合のログメッセージ
                    if (string.IsNullOrWhiteSpace(oText))
                    {
                        // A null or blank text is replaced with an empty string so the log format
                        // and truncation always get a string.
                        oText = string.Empty;
                    }

                    OutputWarningLog(string.Format(GetString("W_InputFontAlternative.log"), GetInputObjectTypeString(m_oLogoutItemInfo.InputObjectTypes), strFaceName, InputTypeface.FontFamilyName, TruncateStringTo20BytesLong(oText)));
                }
                else
                {
                    // 要素タイプが編集の場合のログメッセージ
                    OutputWarningLog(string.Format(GetString("W_InputFontAlternativeEdit.log"), GetInputObjectTypeString(m_oLogoutItemInfo.InputObjectTypes), m_oLogoutItemInfo.InputVariableName, strFaceName, InputTypeface.FontFamilyName));
                }
            }

            // LogFontHeight is in pixels at 96 dpi and may be negative; its magnitude is turned
            // into points, e.g. -16 gives 16 × 72 / 96 = 12 and -13 gives 9.75, which rounds to
            // 10.
            oSettings.FontSize = Math.Round(Math.Abs(oFontEx.LogFontHeight) * 72.0 / 96.0, MidpointRounding.AwayFromZero);
            // The size is clamped to the range 1 to 1638, so a zero height still yields a 1 pt
            // font.
            if (oSettings.FontSize < 1)
            {
                oSettings.FontSize = 1;
            }
            else if (oSettings.FontSize > 1638)
            {
                oSettings.FontSize = 1638;
            }

            // Style flags from the old font are applied only when its own face was found; with the
            // fallback font the existing flags stay.
            if (bResult)
            {
                oSettings.IsBold = bBold;
                oSettings.IsItalic = bItalic;
                oSettings.IsUnderLine = bUnderLine;
                oSettings.IsStrikethrough = bStrikethrough;
            }

            oSettings.IsVertical = false;       // フォント設定で縦が指定されていても縦にしない
            // The vertical request is not carried over; it only produces a warning, worded per
            // element type like the fallback warning.
            if (bVertical == true)
            {
                if (m_oLogoutItemInfo.InputObjectTypes != InputObjectTypes.Edit)
                {
                    OutputWarningLog(string.Format(GetString("W_InputFontVertical.log"), GetInputObjectTypeString(m_oLogoutItemInfo.InputObjectTypes)));
                }
                else
                {
                    OutputWarningLog(string.Format(GetString("W_InputFontVerticalEdit.log"), GetInputObjectTypeString(m_oLogoutItemInfo.InputObjectTypes), m_oLogoutItemInfo.InputVariableName));
                }
            }
        }

        /// <summary>
        /// 初期値設定のコンバート
        /// </summary>
        /// <param name="oInputEdit">InputEdit</param>
        /// <param name="oSettings">InitialValueSettings</param>
        private void ConvertInitialValueSettings(InputEdit oInputEdit, ref InitialValueSettings oSettings)
        {
            // Old date/time tokens have only a leading "%"; the new format needs "%" on both
            // sides, so each token is swapped for a one-character marker and then written back.
            string strDefault = oInputEdit.DefaultString;

            // 変換時に%xx%が連結しないように暫定的な文字に置換する
            strDefault = strDefault.Replace("%YYYY", "\x01");       // 年（西暦下4桁格納）
            // Longer tokens are replaced before shorter ones with the same start, so "%YYYY"
            // becomes one marker rather than "%YY" plus "YY", and "%YY" is taken before "%Y".
            strDefault = strDefault.Replace("%YY", "\x02");         // 年（西暦下2桁格納）
            strDefault = strDefault.Replace("%Y", "\x03");          // 年（和暦格納）
            strDefault = strDefault.Replace("%MM", "\x04");         // 月
            strDefault = strDefault.Replace("%0M", "\x05");         // 月（0付）
            strDefault = strDefault.Replace("%DD", "\x06");         // 日
            strDefault = strDefault.Replace("%0D", "\x07");         // 日（0付）
            strDefault = strDefault.Replace("%HH", "\x08");         // 時
            strDefault = strDefault.Replace("%0H", "\x09");         // 時（0付）
            strDefault = strDefault.Replace("%2H", "\x0A");         // 時（12時間制）
            // "%02H" is still intact here, because "%0H" and "%2H" do not occur inside it.
            strDefault = strDefault.Replace("%02H", "\x0B");        // 時（12時間制 0付）
            strDefault = strDefault.Replace("%FF", "\x0C");         // 分
            strDefault = strDefault.Replace("%0F", "\x0D");         // 分（0付）
            strDefault = strDefault.Replace("%WW", "\x0E");         // 曜日
            strDefault = strDefault.Replace("%ww", "\x0F");         // 曜日（和名）
            strDefault = strDefault.Replace("%AP", "\x10");         // AM/PM（英語名）
            strDefault = strDefault.Replace("%ap", "\x11");         // a/p（英字、先頭小文字）
            // Markers are needed because rewriting in place would rescan new text: "%YY" → "%YY%"
            // followed by "%Y" → "%Y%" would turn it into "%Y%Y%".
            strDefault = strDefault.Replace("%SN", "\x12");         // 指定カレンダー日付

            // 警告ログ出力
            if (strDefault.IndexOf("\x10") >= 0 || strDefault.IndexOf("\x11") >= 0 || strDefault.IndexOf("\x12") >= 0)
            {
                // AM/PM, a/p and calendar-date tokens have no equivalent, so the variable is
                // logged once if any of them occurs.
                OutputWarningLog(string.Format(GetString("W_InputInitialValue.log"), m_oLogoutItemInfo.InputVariableName));
            }

            // 変換時に%xx%が連結しないように暫定的な文字に置換したのを戻す
            strDefault = strDefault.Replace("\x01", "%YYYY%");      // 年（西暦下4桁格納）
            // Each marker is turned back into its token with the closing "%", e.g. "%YYYY/%0M"
            // becomes "%YYYY%/%0M%".
            strDefault = strDefault.Replace("\x02", "%YY%");        // 年（西暦下2桁格納）
            strDefault = strDefault.Replace("\x03", "%Y%");         // 年（和暦格納）
            strDefault = strDefault.Replace("\x04", "%MM%");        // 月
            strDefault = strDefault.Replace("\x05", "%0M%");        // 月（0付）
            strDefault = strDefault.Replace("\x06", "%DD%");        // 日
            strDefault = strDefault.Replace("\x07", "%0D%");        // 日（0付）
            strDefault = strDefault.Replace("\x08", "%HH%");        // 時
            strDefault = strDefault.Replace("\x09", "%0H%");        // 時（0付）
            strDefault = strDefault.Replace("\x0A", "%2H%");        // 時（12時間制）
            strDefault = strDefault.Replace("\x0B", "%02H%");       // 時（12時間制 0付）
            strDefault = strDefault.Replace("\x0C", "%FF%");        // 分
            strDefault = strDefault.Replace("\x0D", "%0F%");        // 分（0付）
            strDefault = strDefault.Replace("\x0E", "%WW%");        // 曜日
            strDefault = strDefault.Replace("\x0F", "%ww%");        // 曜日（和名）
            // The three unsupported markers are dropped, so those tokens vanish from the initial
            // value.
            strDefault = strDefault.Replace("\x10", "");
            strDefault = strDefault.Replace("\x11", "");
            strDefault = strDefault.Replace("\x12", "");

            oSettings.InitialValue = strDefault;

            // 日付の基準情報を設定する
            if (oInputEdit.FormatDateType == DateTimeTypes.System)
            {
                // Only the System date type keeps the system date as base; every other type maps
                // to Base.
                oSettings.BaseDate = Common.Input.EnumBaseDate.System;
            }
            else
            {
                oSettings.BaseDate = Common.Input.EnumBaseDate.Base;
            }
        }

        /// <summary>
        /// 文字要素のコンバート
        /// </summary>
        /// <param name="oInputFont">InputFont</param>
        /// <returns>Text</returns>
        private Common.Input.Data.Text ConvertInputObjectText(InputFont oInputFont)
        {
            // Each converted element gets a new GUID, an empty name, mouse operation enabled and
            // Z-order 0, the same as the other element converters here.
            Common.Input.Data.Text oInputObject = new Common.Input.Data.Text();
            oInputObject.ObjectID = Guid.NewGuid().ToString();
            oInputObject.Name = string.Empty;

            // 座標が9999mmを超えた場合に9999mmに丸める
            oInputObject.X = Math.Min((int)oInputFont.PositionX, 9999);
            // The int cast truncates any fraction; only the upper bound of 9999 is enforced, so a
            // negative position passes through.
            oInputObject.Y = Math.Min((int)oInputFont.PositionY, 9999);
            oInputObject.CanMouseOperation = true;
            oInputObject.ZOrder = 0;

            // オブジェクト固有の要素
            // 文字列は CP932 でしか取得できないので、再度エンコードしてからセットする。
            oInputObject.Content = ConvertEncodingText(oInputFont.ByteText, oInputFont.Font.LogFontCharSet);

            // Copies the element's own foreground color.
            oInputObject.ForeColor = ConvertColor(oInputFont.ForeColor);

            // フォント
            InputFontSettings oFontSettings = oInputObject.InputFontSettings;
            // The font must be converted before measuring, because the measured size depends on
            // the final font settings, including a fallback font.
            ConvertInputFontSettings(oInputFont.Font, ref oFontSettings, oInputFont.Text);

            // 文字要素の高さと幅をここでセットする
            IntSize intSize = new IntSize(TELRIVIA.MLV5.Common.InputSetting.Library.MeasureText(oInputObject.Content, oInputObject.InputFontSettings, true));
            // Width and height are measured from the re-encoded content and final font rather than
            // read from the old element.
            oInputObject.Width = intSize.Width;
            oInputObject.Height = intSize.Height;

            return oInputObject;
        }

        /// <summary>
        /// 色のコンバート
        /// </summary>
        /// <param name="oColor">System.Drawing.Color</param>
        /// <returns>System.Windows.Media.Color</returns>
        private static System.Windows.Media.Color ConvertColor(System.Drawing.Color oColor)
        {
            // All four channels, alpha included, are copied across unchanged.
            return System.Windows.Media.Color.FromArgb(oColor.A, oColor.R, oColor.G, oColor.B);
        }

        /// <summary>
        /// 画像要素のコンバート
        /// </summary>
        /// <param name="oInputGraphic">InputGraphic</param>
        /// <returns>Image</returns>
        private TELRIVIA.MLV5.Common.Input.Data.Image ConvertInputObjectImage(InputGraphic oInputGraphic)
        {
            TELRIVIA.MLV5.Common.Input.Data.Image oInputObject = new TELRIVIA.MLV5.Common.Input.Data.Image();
            oInputObject.ObjectID = Guid.NewGuid().ToString();
            oInputObject.Name = string.Empty;

            // 座標が9999mmを超えた場合に9999mmに丸める
            oInputObject.X = Math.Min((int)oInputGraphic.PositionX, 9999);
            oInputObject.Y = Math.Min((int)oInputGraphic.PositionY, 9999);
            // Width and height come from the graphic size as is; only the position is clamped.
            oInputObject.Width = oInputGraphic.GraphicSize.Width;
            oInputObject.Height = oInputGraphic.GraphicSize.Height;

            oInputObject.CanMouseOperation = true;
            oInputObject.ZOrder = 0;

            // オブジェクト固有の要素
            oInputObject.FileName = oInputGraphic.FileName;
            // Import graphics become Capture or File depending on the convert type, and an unknown
            // graphic type throws from here without being caught in this method.
            oInputObject.EntryMethod = ConvertEntryMethod(oInputGraphic.GraphicType);
            oInputObject.IsFinenessRatio = false;
            oInputObject.HasAnimatedGif = false;

            if (oInputObject.EntryMethod == Common.Input.EnumEntryMethod.File
                || oInputObject.EntryMethod == Common.Input.EnumEntryMethod.Capture)
            {
                // 画像ファイルもしくはクリップボードの場合
                try
                {
                    // 画像ファイルの情報を格納
                    int iPixelWidth = 0;
                    int iPixelHeight = 0;
                    byte[] oImageByte;
                    // Embedded images are converted to bytes with no image compensation; the pixel
                    // size and bytes are stored so the element no longer needs the source bitmap.
                    ConvertBimap(oInputGraphic.BitmapData.Bitmap, EnumImageCompensation.None, out iPixelWidth, out iPixelHeight, out oImageByte);
                    oInputObject.ImagePixelWidth = iPixelWidth;
                    oInputObject.ImagePixelHeight = iPixelHeight;
                    oInputObject.ImageByte = oImageByte;
                }
                catch
                {
                    // エラーが起きても無視
                    oInputObject.ImagePixelWidth = 0;
                    // On any failure the image data is emptied and a warning logged, and the
                    // element is still returned.
                    oInputObject.ImagePixelHeight = 0;
                    oInputObject.ImageByte = null;

                    // エラーが起きたことをログ出力
                    OutputWarningLog(GetString("W_ImageObjectImage.log"));
                }
            }
            else
            {
                // ファイルが存在しない場合 警告メッセージ出力
                if (!System.IO.File.Exists(oInputGraphic.FileName))
                {
                    // Path-referenced images are only checked for existence; a missing file is
                    // logged and the path is kept anyway.
                    OutputWarningLog(string.Format(GetString("W_ImageObjectPath.log"), oInputGraphic.FileName));
                }
            }
            return oInputObject;
        }

        /// <summary>
        /// 登録方法のコンバート
        /// </summary>
        /// <param name="eInputGraphicTypes">InputGraphicTypes</param>
        /// <returns>EnumEntryMethod</returns>
        private Common.Input.EnumEntryMethod ConvertEntryMethod(InputGraphicTypes eInputGraphicTypes)
        {
            switch (eInputGraphicTypes)
            {
                case InputGraphicTypes.FileName:
                    return Common.Input.EnumEntryMethod.Path;

                case InputGraphicTypes.Import:
                    // Graphic types other than FileName and Import stop the conversion with an
                    // exception.
                    if (m_eConvertFileType == EnumConvertFileType.Sort)
                    {
                        // In Sort conversions an imported graphic is treated as Capture; in every
                        // other conversion it becomes File.
                        return Common.Input.EnumEntryMethod.Capture;
                    }
                    else
                    {
                        return Common.Input.EnumEntryMethod.File;
                    }
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertEntryMethod");
            }
        }

        /// <summary>
        /// ボタン要素のコンバート
        /// </summary>
        /// <param name="oInputCommand">InputCommand</param>
        /// <returns>Button</returns>
        private TELRIVIA.MLV5.Common.Input.Data.Button ConvertInputObjectButton(InputCommand oInputCommand)
        {

            bool bMulitLayout = false; // 複数レイアウトファイルから成り立ったレイアウトファイルかどうか
            // Sort conversions are treated as multi-layout files when the button's operation is
            // converted.
            if (m_eConvertFileType == EnumConvertFileType.Sort)
            {
                bMulitLayout = true;
            }

            TELRIVIA.MLV5.Common.Input.Data.Button oInputObject = new TELRIVIA.MLV5.Common.Input.Data.Button();
            oInputObject.ObjectID = System.Guid.NewGuid().ToString();
            oInputObject.Name = string.Empty;

            // 座標が9999mmを超えた場合に9999mmに丸める
            oInputObject.X = Math.Min((int)oInputCommand.PositionX, 9999);
            oInputObject.Y = Math.Min((int)oInputCommand.PositionY, 9999);
            oInputObject.Width = oInputCommand.CommandSize.Width;
            oInputObject.Height = oInputCommand.CommandSize.Height;
            oInputObject.CanMouseOperation = true;
            oInputObject.ZOrder = 0;

            // オブジェクト固有の要素
            oInputObject.Operation = ConvertOperation(oInputCommand.No, bMulitLayout);
            // 文字列は CP932 でしか取得できないので、再度エンコードしてからセットする。
            oInputObject.Content = ConvertEncodingText(oInputCommand.ByteText, oInputCommand.Font.LogFontCharSet);
            // Foreground and background colors are fixed values instead of being converted from
            // the command.
            oInputObject.ForeColor = System.Windows.Media.Colors.Black;
            oInputObject.ApplicationName = string.Empty;
            oInputObject.StartMethod = EnumStartMethod.Relative;
            oInputObject.CommandArguments = string.Empty;
            // Text commands get a color background and graphic commands an image background; any
            // other command type throws.
            oInputObject.BackgroundType = ConvertBackgroundType(oInputCommand.CommandType);
            oInputObject.BackColor = System.Windows.Media.Colors.LightGray;
            oInputObject.HasToolTip = false;
            oInputObject.ToolTipContent = string.Empty;
            // InputOrder is set to the largest int value and the button is made a tab stop.
            oInputObject.InputOrder = Int32.MaxValue;



            oInputObject.CanTabStop = true;

            // フォント
            InputFontSettings oFontSettings = oInputObject.InputFontSettings;
            // The font is converted from the command's font and text before the image settings.
            ConvertInputFontSettings(oInputCommand.Font, ref oFontSettings, oInputCommand.Text);

            if (oInputObject.BackgroundType == EnumBackgroundType.Image)
            {
                // 背景形式と背景に表示する画像の設定
                // 2013年当時にエラー発生
                // ※ どのようなデータでエラーが発生しているかは分かっていないので、とりあえず暫定対応
                try
                {
                    // ConvertButtonImageSettings catches nothing itself, so any exception from it,
                    // including one from ConvertEntryMethod for an unknown graphic type, arrives
                    // at the catch below.
                    TELRIVIA.MLV5.Common.Input.Data.ButtonImageSettings oSettings = oInputObject.ButtonImageSettings;
                    ConvertButtonImageSettings(oInputCommand, ref oSettings);
                }
                catch
                {
                    // On failure the button falls back to a color background with fresh image
                    // settings, so no partly filled image settings are kept.
                    oInputObject.BackgroundType = EnumBackgroundType.Color;
                    oInputObject.ButtonImageSettings = new TELRIVIA.MLV5.Common.Input.Data.ButtonImageSettings();

                    OutputWarningLog(GetString("W_ButtonObjectImageSettings.log"));
                }
            }
            return oInputObject;
        }

        /// <summary>
        /// 操作種別のコンバート
        /// </summary>
        /// <param name="nNo">コマンド番号</param>
        /// <param name="bMultiLayout">複数レイアウトファイル利用フラグ</param>
        /// <returns>SendOperation</returns>
        private Common.Input.EnumOperation ConvertOperation(uint nNo, bool bMultiLayout = false)
        {
            // Only the operations the new format also has are carried over; for example command
            // 4 stays Preview. The others (F5/F6 confirm, label-position preview, all clear, edit
            // cancel, cursor moves, byte up/down, ticks, layout switch, change next, extended
            // clear) still produce a working button: a warning is logged and the operation
            // becomes EXE. This holds in single- and multi-layout files alike.
            switch (nNo)
            {
                // Commands 1, 4, 6, 10 and 11 map straight onto an operation in the new format.
                case 1:
                    return Common.Input.EnumOperation.Print;
                case 4:
                    return Common.Input.EnumOperation.Preview;
                case 6:
                    return Common.Input.EnumOperation.DataClear;
                case 10:
                    return Common.Input.EnumOperation.NextPage;
                case 11:
                    return Common.Input.EnumOperation.PreviousPage;
                case 2:
                case 3:
                case 5:
                case 7:
                case 8:
                case 9:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                case 23:
                    // These commands have no matching operation: a warning is logged and the
                    // button is converted with the Print operation.
                    OutputWarningLog(GetString("W_InvalidCommandOperation.log"));
                    return Common.Input.EnumOperation.Print;
                default:
                    // Command numbers outside 1 to 23 stop the conversion with an exception.
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertOperation");
            }
        }

        /// <summary>
        /// 背景形式のコンバート
        /// </summary>
        /// <param name="eCommandTypes">CommandTypes</param>
        /// <returns>EnumBackgroundType</returns>
        private static Common.Input.EnumBackgroundType ConvertBackgroundType(CommandTypes eCommandTypes)
        {
            switch (eCommandTypes)
            {
                case CommandTypes.Text:
                    return Common.Input.EnumBackgroundType.Color;

                case CommandTypes.Graphic:
                    return Common.Input.EnumBackgroundType.Image;

                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertBackgroundType");
            }
        }

        /// <summary>
        /// ボタン画像・動画プロパティ設定のコンバート
        /// </summary>
        /// <param name="oInputCommand">InputCommand</param>
        /// <param name="oSettings">ButtonImageSettings</param>
        private void ConvertButtonImageSettings(InputCommand oInputCommand, ref TELRIVIA.MLV5.Common.Input.Data.ButtonImageSettings oSettings)
        {
            // The graphic file name is copied whatever the entry method is.
            oSettings.FileName = oInputCommand.GraphicFileName;
            oSettings.EntryMethod = this.ConvertEntryMethod(oInputCommand.GraphicType);
            if (oSettings.EntryMethod == Common.Input.EnumEntryMethod.File
                || oSettings.EntryMethod == Common.Input.EnumEntryMethod.Capture)
            {
                // 画像ファイルもしくはクリップボードの場合
                int iPixelWidth = 0;
                int iPixelHeight = 0;
                byte[] oImageByte;
                // Unlike the image element, a bitmap failure here is not caught and goes to the
                // caller, which falls back to a color background.
                ConvertBimap(oInputCommand.BitmapData.Bitmap, EnumImageCompensation.None, out iPixelWidth, out iPixelHeight, out oImageByte);
                oSettings.ImagePixelWidth = iPixelWidth;
                oSettings.ImagePixelHeight = iPixelHeight;
                oSettings.ImageByte = oImageByte;
            }
            else
            {
                // ファイルが存在しない場合 警告メッセージ出力
                if (!System.IO.File.Exists(oInputCommand.GraphicFileName))
                {
                    // Path-based button images are only checked for existence; a missing file is
                    // logged but the path is kept.
                    OutputWarningLog(string.Format(GetString("W_ButtonObjectImagePath.log"), oInputCommand.GraphicFileName));
                }
            }
            // Center placement is set last, so it is only reached when the steps above did not
            // throw.
            oSettings.PosAndSizeType = Common.Input.EnumPosAndSizeType.Center;
        }

        /// <summary>
        /// 線要素のコンバート
        /// </summary>
        /// <param name="oInputLine">InputLine</param>
        /// <returns>Line</returns>
        private TELRIVIA.MLV5.Common.Input.Data.Line ConvertInputObjectLine(InputLine oInputLine)
        {
            // Lines carry no X/Y/Width/Height here; their geometry is stored as start and end
            // points.
            TELRIVIA.MLV5.Common.Input.Data.Line oInputObject = new TELRIVIA.MLV5.Common.Input.Data.Line();
            oInputObject.ObjectID = Guid.NewGuid().ToString();
            oInputObject.Name = string.Empty;
            oInputObject.CanMouseOperation = true;
            oInputObject.ZOrder = 0;

            // オブジェクト固有の要素
            oInputObject.LineType = EnumLineType.Solid;
            oInputObject.LineColor = ConvertColor(oInputLine.LineColor);
            // The int cast truncates a fractional line width.
            oInputObject.StrokeThickness = (int)oInputLine.LineWidth;

            // 座標が9999mmを超えた場合に9999mmに丸める
            oInputObject.StartPointX = Math.Min((int)oInputLine.PositionX, 9999);
            oInputObject.StartPointY = Math.Min((int)oInputLine.PositionY, 9999);
            // The end point is the position plus the size, clamped separately, e.g. X 9990 with
            // width 20 gives an end X of 9999 rather than 10010.
            oInputObject.EndPointX = Math.Min((int)oInputLine.PositionX + oInputLine.LineSize.Width, 9999);
            oInputObject.EndPointY = Math.Min((int)oInputLine.PositionY + oInputLine.LineSize.Height, 9999);

            // Both ends are plain, with no start or end point markers.
            oInputObject.StartPointType = Common.Input.EnumStartPointType.None;
            oInputObject.EndPointType = Common.Input.EnumEndPointType.None;
            return oInputObject;
        }

        /// <summary>
        /// 四角形要素のコンバート
        /// </summary>
        /// <param name="oInputLine">InputLine</param>
        /// <returns>Rectangle</returns>
        private Rectangle ConvertInputObjectRectangle(InputLine oInputLine)
        {
            // Rectangles are built from the same InputLine source as lines, using the line size as
            // the box size.
            Rectangle oInputObject = new Rectangle();
            oInputObject.ObjectID = Guid.NewGuid().ToString();
            oInputObject.Name = string.Empty;

            // 座標が9999mmを超えた場合に9999mmに丸める
            oInputObject.X = Math.Min((int)oInputLine.PositionX, 9999);
            oInputObject.Y = Math.Min((int)oInputLine.PositionY, 9999);
            // Width and height are copied as is; only the position is clamped to 9999.
            oInputObject.Width = oInputLine.LineSize.Width;
            oInputObject.Height = oInputLine.LineSize.Height;

            oInputObject.CanMouseOperation = true;
            oInputObject.ZOrder = 0;

            // オブジェクト固有の要素
            oInputObject.LineType = EnumLineType.Solid;
            oInputObject.LineColor = ConvertColor(oInputLine.LineColor);
            // The line width becomes the border thickness, truncated by the int cast.
            oInputObject.BorderThickness = (int)oInputLine.LineWidth;
            // A transparent fill leaves only the outline visible, with no rotation.
            oInputObject.Fill = System.Windows.Media.Colors.Transparent;
            oInputObject.Rotation = EnumRotation.Rotation0;
            return oInputObject;
        }

        /// <summary>
        /// 外部ファイル設定のコンバート
        /// </summary>
        /// <param name="oLayoutPrintSettings">LayoutPrintSettings</param>
        /// <param name="oSettings">ExternalFileSettings</param>
        /// <param name="iFileHeaderItemCount">ファイルヘッダー項目数</param>
        private void ConvertExternalFileSettings(LayoutPrintSettings oLayoutPrintSettings, ref ExternalFileSettings oSettings, int iFileHeaderItemCount)
        {
            // External file settings exist only for Layout and Sort conversions; for any other
            // type the settings are returned untouched.
            if (m_eConvertFileType != EnumConvertFileType.Layout
                && m_eConvertFileType != EnumConvertFileType.Sort)
            {
                return;
            }

            oSettings.FileName = oLayoutPrintSettings.ExternalFileName;
            // The file type decides which of the two detailed settings below gets filled; the
            // other is left as it was.
            oSettings.FileType = ConvertExternalFileType(oLayoutPrintSettings.ExternalFileType);
            // Only the Automatic mode sets IsAuto. Every other mode is converted as manual.
            oSettings.IsAuto = oLayoutPrintSettings.ExternalFileMode == ExternalFileModes.Automatic;

            // 固定長のとき
            if (oSettings.FileType == Common.Input.EnumExternalFileType.Fixed)
            {
                // Fixed-length files are converted from the print settings alone.
                FixedFileSettings oFixedFileSettings = oSettings.FixedFileSettings;
                ConvertFixedFileSettings(oLayoutPrintSettings, ref oFixedFileSettings);
            }

            // 可変長のとき
            else
            {
                // Every non-fixed file type is converted as a variable-length file, and only this
                // path uses the file header item count.
                VariableFileSettings oVariableFileSettings = oSettings.VariableFileSettings;
                ConvertVariableFileSettings(oLayoutPrintSettings, ref oVariableFileSettings, iFileHeaderItemCount);
            }
        }

        #endregion
    }
}
