/*
 * Converts one layout object's print condition, data type, font type and Windows font settings
 * into the matching design-object settings, then shifts Windows-font text by a per-typeface
 * offset. Each converter reads from a layout structure and writes into a design settings object
 * that is passed by reference. Warnings go through OutputWarningLog, and the message is picked by
 * whether m_oLogoutItemInfo describes a fixed or a variable object, so that field must describe
 * the current object before any converter runs. Font sizes come from the LOGFONT values or the
 * outline sizes, depending on m_oOption and the layout flags. The offset path
 * (SetOffsetWindowsFont) reads the WindowsFontSettings already stored on the text, so it runs
 * after ConvertWindowsFontSettings.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Win32APIs;
using Telrivia.MultiLabelist.LayoutFile;
using Telrivia.MultiLabelist.PrinterFile;
using static TELRIVIA.MLV5.MLConvert.App.Data.Option;
using DataTypes = Telrivia.MultiLabelist.LayoutFile.DataTypes;
using System;
using System.Windows;
using System.Windows.Media;
using PrinterFont = Telrivia.MultiLabelist.PrinterFile.PrinterFont;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    /// <summary>
    /// MultiLabelist設定ファイル コンバータクラス項目定義クラス
    /// </summary>
    public partial class MLFileConverter
    {
        /// <summary>
        /// 印字条件設定情報の変換を行います。
        /// </summary>
        /// <param name="oLayoutObject">変換元の印刷設定を行うstructure</param>
        /// <param name="oObject">変換先のデザインオブジェクト（印刷条件設定情報）</param>
        private void ConvertPrintConditionSettings(LayoutObject oLayoutObject, ref DesignObject oObject)
        {
            //------------------------（ヘッダ・フッタの時の処理）------------------------
            if (m_eConvertFileType == EnumConvertFileType.Head
                || m_eConvertFileType == EnumConvertFileType.Tail)
            {
                //条件項目の変数が存在しない場合→無条件印刷に強制変更
                if ((int)oLayoutObject.ConditionItemType == (int)ReferenceLocationTypes.Local)
                {
                    // A locally referenced condition variable is looked up in this layout file's
                    // variable list; if it is absent, the condition cannot be evaluated.
                    VariableNumber oVarNo
                        = this.ConvertVariableNumber(oLayoutObject.ConditionItemType, oLayoutObject.ConditionVariableNo);
                    if (m_oLayoutFile.Variables.GetVariable(oVarNo) == null)
                    {
                        // Only head and tail files reach here; the object falls back to
                        // unconditional printing, which the check after these tests acts on.
                        oObject.PrintMode = EnumPrintMode.Print;
                    }
                }

                //チェック値が固定指定の場合→無条件印刷に強制変更
                if ((int)oLayoutObject.CheckTableType == (int)ReferenceLocationTypes.Local)
                {
                    // In a head or tail file, a local check table also forces unconditional
                    // printing, even when the condition variable exists.
                    oObject.PrintMode = EnumPrintMode.Print;
                }

                //固定値無条件印刷の場合
                if (oObject.PrintMode == EnumPrintMode.Print)
                {
                    // Unconditional printing carries no condition, so a fresh default settings
                    // object replaces any existing one and the rest of the conversion is skipped.
                    oObject.PrintConditionSettings = new PrintConditionSettings();
                    return;
                }
            }
            //---------------------------------------------------------------------------------

            //デザインオブジェクトの印刷条件設定情報を取得
            PrintConditionSettings oPrintCondition
                = oObject.PrintConditionSettings;

            //------個別印刷---------------------------------
            if ((int)oLayoutObject.Printable == -2)
            {
                // A Printable value of -2 selects the Tax condition data type, and no variable
                // reference or number is copied in this branch.
                oPrintCondition.ConditionDataType = EnumCoditionDataType.Tax;
            }
            //------共通印刷--------------------------------
            else
            {
                // Every other Printable value makes the condition read a variable, resolved from
                // the layout's condition item type and variable number.
                oPrintCondition.ConditionDataType = EnumCoditionDataType.Variable;
                // The reference location is converted separately from the number, because
                // ConvertVariableNumber also needs the location type to build the number.
                oPrintCondition.VariableReference = this.ConvertVariableReference(oLayoutObject.ConditionItemType);
                oPrintCondition.VariableNumber = this.ConvertVariableNumber(oLayoutObject.ConditionItemType, oLayoutObject.ConditionVariableNo);
            }

            //------チェック指定--------------------------------
            if (oLayoutObject.CheckTableType == ReferenceLocationTypes.Local)
            {
                // The condition type follows only where the check table is located: local means
                // the table travels with this layout, anything else is treated as global.
                oPrintCondition.ConditionType = EnumConditionType.LocalCheckTable;
            }
            else
            {
                // Any location other than Local, not just one explicit global value, lands here.
                oPrintCondition.ConditionType = EnumConditionType.GlobalCheckTable;
            }
            // The file path is made absolute before conversion, so the global check-file name is
            // based on a resolved path whatever the table's location type.
            oPrintCondition.GlobalCheckFileName
                = ConvertCheckTablePath(oLayoutObject.CheckTableType, this.GetAbsolutePath(oLayoutObject.CheckTableFileName));
            // The table name is built from the same absolute path plus the table number.
            oPrintCondition.CheckTableName
                = ConvertCheckTableName(oLayoutObject.CheckTableType, this.GetAbsolutePath(oLayoutObject.CheckTableFileName), oLayoutObject.CheckTableNo);
            // The cell of the check table becomes the condition number.
            oPrintCondition.ConditionNumber = ConvertConditionNumber(oLayoutObject.CheckTableCell);
            // A warning is due when a global table has no file name, or when the table name is
            // empty for either location type; the converted values are still kept.
            if (((oPrintCondition.ConditionType == EnumConditionType.GlobalCheckTable && string.IsNullOrEmpty(oPrintCondition.GlobalCheckFileName)) ||
                (string.IsNullOrEmpty(oPrintCondition.CheckTableName))))
            {
                // The fixed-value message names only the object type, while the variable message
                // also names the variable.
                if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
                {
                    //オブジェクトが固定値の場合
                    OutputWarningLog(string.Format(
                                        GetString("W_PrintConditionSettingsCheckTableFixed.log"),
                                        GetLayoutObjectTypeString(m_oLogoutItemInfo.LayoutObjectTypes)
                                        ));
                }
                else
                {
                    //オブジェクトが変数の場合
                    OutputWarningLog(string.Format(
                        GetString("W_PrintConditionSettingsCheckTableVariable.log"),
                        GetLayoutObjectTypeString(m_oLogoutItemInfo.LayoutObjectTypes), m_oLogoutItemInfo.LayoutObjectVariableName
                        ));
                }
            }
        }

        /// <summary>
        /// デザインオブジェクトのデータ種類（固定・変数）に変換を行います。
        /// </summary>
        /// <param name="eDataTypes">変換元のデータ種類（固定・変数）</param>
        /// <returns>データ種類（固定・変数）</returns>
        private static EnumDataType ConvertDataType(DataTypes eDataTypes)
        {
            // Maps the two known source data types one to one; Fixed becomes Paste.
            switch (eDataTypes)
            {
                // Fixed source data becomes Paste data in the design object.
                case DataTypes.Fixed:
                    return EnumDataType.Paste;
                // Variable source data keeps the Variable data type.
                case DataTypes.Variable:
                    return EnumDataType.Variable;
                //ここに入らないように個別に対応する
                default:
                    // Any other value is treated as a conversion error and throws, so callers must
                    // filter such values out before calling.
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertDataType");
            }
        }

        /// <summary>
        /// プリンタのフォント種別をデザインのフォント種別に変換を行います。
        /// </summary>
        /// <param name="nPrinterFontNo">プリンタフォントのフォント番号</param>
        /// <param name="oPrinterObject">PrinterObject情報</param>
        /// <returns>プリンタフォント番号により変換したデザインフォント種類</returns>
        private EnumFontType CovertFontType(int nPrinterFontNo, PrinterObject oPrinterObject)
        {
            // Stays null when no font in the printer object has the requested number.
            PrinterFont _oPrinterFont = null;

            //フォント番号と一致するものを取得します
            foreach (var f in oPrinterObject.Fonts.Items)
            {
                // Linear search; with duplicate numbers, the first font in list order wins.
                if (f.No == nPrinterFontNo)
                {
                    _oPrinterFont = f;
                    break;
                }
            }

            // An unknown font number, like any font other than a Windows font, maps to Printer.
            if (_oPrinterFont == null) return EnumFontType.Printer;

            // Only the WindowsFont font type maps to Windows; every other printer font type, and
            // every unknown number, maps to Printer.
            if (_oPrinterFont.FontType == FontTypes.WindowsFont)
            {
                //前向きベクトルフォントの場合
                return EnumFontType.Windows;
            }
            else
            {
                //その他の場合
                return EnumFontType.Printer;
            }
        }

        /// <summary>
        /// Windowsフォント配置設定の変換を行います。
        /// </summary>
        /// <param name="oLayoutString">変換元の印刷設定を行うstructure</param>
        /// <param name="oSettings">変換先のデザインオブジェクト（Windowsフォント配置設定）</param>
        private void ConvertWindowsFontSettings(LayoutString oLayoutString, ref WindowsFontSettings oSettings)
        {
            //Windowsフォント名
            string _strWindowsFontName = string.Empty;

            //Windowsフォントが見つかったか
            bool _IsFindTypeFace = false;
            //太字を設定するか
            bool _IsBold = false;
            //イタリックを設定するか
            bool _IsItalic = false;
            //縦テキスト
            bool _IsVertical = false;
            //アンダーライン
            bool _IsUnderLine = false;
            //取り消し線
            bool _IsStrikethrough = false;
            //シャープを適用するか
            bool _IsSharp = false;
            //合字を適用するか
            bool _IsLigature = false;

            // Any exception while reading the LOGFONT or looking up the typeface is treated as
            // "typeface not found", and the substitute-font path below runs.
            try
            {
                //テキストのフォント情報を準備
                _strWindowsFontName = oLayoutString.WindowsFont.FaceName;

                //縦テキストかをチェックする
                if (_strWindowsFontName.StartsWith("@", StringComparison.Ordinal))
                {
                    // The vertical flag is set before any later step can throw, so it survives
                    // into the settings even when the lookup fails.
                    _IsVertical = true;
                    // The leading "@" is only a vertical-writing marker and is removed before
                    // lookup; "@Name" is searched as "Name".
                    _strWindowsFontName = _strWindowsFontName.Substring(1);
                }

                //太字か
                _IsBold = (oLayoutString.WindowsFont.LogFontWeight > 400 ? true : false);

                //イタリックか
                _IsItalic = (oLayoutString.WindowsFont.LogFontItalic > 0 ? true : false);

                //アンダーラインか
                _IsUnderLine = (oLayoutString.WindowsFont.LogFontUnderLine != 0 ? true : false);

                //取り消し線か
                _IsStrikethrough = (oLayoutString.WindowsFont.LogFontStrikeOut != 0 ? true : false);

                //Windowsフォントから、見つかる最も適切タイプフェイスをセットする
                var _IsFindTypeFace_Win32 = false;
                // Weight above 400 counts as bold (for example 700 is bold and 400 is not), and
                // any positive italic value counts as italic. The final false argument is passed
                // through as is.
                var _TypeFaceFamily = WindowsFontTypeFaces.GetInstance().GetTypeFaceFromWin32Family(_strWindowsFontName, _IsBold, _IsItalic, false);
                // A null result means no installed typeface matched the Win32 family name with
                // this style.
                if (_TypeFaceFamily == null)
                {
                    _IsFindTypeFace_Win32 = false;
                }
                else
                {
                    // The found typeface's WPF family, style, weight, stretch and Win32 names are
                    // all applied in one call.
                    oSettings.SetFont(
                        _TypeFaceFamily.FontFamilyName,
                        _TypeFaceFamily.FontFamilyNameCulture,
                        _TypeFaceFamily.FontStyle,
                        _TypeFaceFamily.FontWeight,
                        _TypeFaceFamily.FontStretch,
                        _TypeFaceFamily.Win32FamilyName,
                        _TypeFaceFamily.Win32FamilyNameCulture,
                        true);
                    // The GDI character set is copied from the LOGFONT only when a typeface was
                    // found; the substitute path leaves it unchanged.
                    oSettings.GdiCharSet = (EnumFontCharSetTypes)oLayoutString.WindowsFont.LogFontCharSet;

                    // This local flag is copied to _IsFindTypeFace only when no exception
                    // occurred, so an exception after SetFont still counts as "not found".
                    _IsFindTypeFace_Win32 = true;
                }

                //Windowsフォントが見つかったかをセットする
                _IsFindTypeFace = _IsFindTypeFace_Win32;
            }
            catch
            {
                //Windowsフォントが見つかったかをセットする
                _IsFindTypeFace = false;
            }

            //TheType Faceからフォントスタイルが見つからない場合は、選択した中から近い物を振り当てる
            if (!_IsFindTypeFace)
            {
                //代替フォントを取得
                WindowsFontTypeFaces _DesignTypeFaces = WindowsFontTypeFaces.GetInstance();
                // The substitute comes from the typeface held as the design default.
                TypeFaceItem _DesignTypeface = _DesignTypeFaces.DesignTypeface;
                // The style is requested with oSettings' current bold and italic flags, not with
                // the flags parsed from the LOGFONT above.
                TypeFaceItem _TypeFace = _DesignTypeFaces.GetTypeFaceFromWin32Family(_DesignTypeface.Win32FamilyName, oSettings.IsBold, oSettings.IsItalic, false);

                // Because _IsFindTypeFace stays false, the bold, italic, underline and
                // strikethrough flags from the layout are not copied later for a substituted font.
                oSettings.SetFont(
                    _TypeFace.FontFamilyName,
                    _TypeFace.FontFamilyNameCulture,
                    _TypeFace.FontStyle,
                    _TypeFace.FontWeight,
                    _TypeFace.FontStretch,
                    _TypeFace.Win32FamilyName,
                    _TypeFace.Win32FamilyNameCulture,
                    true);

                // The fixed-value warning quotes the layout's fixed string, cut to 20 bytes, so
                // the log line stays short.
                if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
                {
                    //固定値の場合
                    OutputWarningLog(string.Format(
                        GetString("W_AlternativeWindowsFontFixed.log"),
                        _strWindowsFontName,
                        _TypeFace.FontFamilyName,
                        TruncateStringTo20BytesLong(oLayoutString.FixedString)
                        ));
                }
                else
                {
                    // For variable objects, the variable name identifies the object instead of its
                    // text.
                    OutputWarningLog(string.Format(
                        GetString("W_AlternativeWindowsFontVariable.log"),
                        m_oLogoutItemInfo.LayoutObjectVariableName,
                        _strWindowsFontName,
                        _TypeFace.FontFamilyName
                        ));
                }
            }

            //フォントサイズをPoint単位で丸める(メンバに値セットするためここで計算)
            double _WindowsFont_Height = Math.Round(Math.Abs(oLayoutString.WindowsFont.LogFontHeight) * 72d / 96d, 0, MidpointRounding.AwayFromZero);
            // The LOGFONT size is read as units of 96 per inch and turned into whole points (72
            // per inch). A height of -16 gives 16 × 72 / 96 = 12 pt; 15 gives 11.25, which rounds
            // to 11. The sign is dropped by Math.Abs.
            double _WindowsFont_Width = Math.Round(Math.Abs(oLayoutString.WindowsFont.LogFontWidth) * 72d / 96d, 0, MidpointRounding.AwayFromZero);

            // When the layout keeps its size in points, the stored outline sizes are used instead
            // of the LOGFONT-derived values.
            if (oLayoutString.WindowsFontUnitPoint)
            {
                double _OutlineFont_Height = oLayoutString.OutlineFontHeight;
                double _OutlineFont_Width = oLayoutString.OutlineFontWidth;

                // Only this older conversion method compares the outline sizes with the
                // LOGFONT-derived ones; other methods take the outline sizes unchanged.
                if (m_oOption.Design.WindowsFontConvertMethod == EnumWindowsFontConvertMethod.Ver4_4_OrLess)
                {
                    //Windows書体変換時の情報を使用した場合、かつ、
                    //元のWindowsフォントの文字高さと文字幅から計算したpt数の値の差が 1[pt]以内であった場合、
                    //計算したpt数を優先して使用する.
                    if (_WindowsFont_Height - 1 >= _OutlineFont_Height || _WindowsFont_Height + 1 <= _OutlineFont_Height)
                    {
                        // The outline value is replaced when it differs from the computed value by
                        // 1 pt or more. With a computed 12: an outline 11.5 is kept, and an
                        // outline 10 or 13 becomes 12.
                        _OutlineFont_Height = _WindowsFont_Height;
                    }
                    // The width gets the same 1 pt test, on its own, so height and width can come
                    // from different sources.
                    if (_WindowsFont_Width - 1 >= _OutlineFont_Width || _WindowsFont_Width + 1 <= _OutlineFont_Width)
                    {
                        _OutlineFont_Width = _WindowsFont_Width;
                    }
                }

                // In compatibility mode the size is scaled by the fixed factor and rounded to one
                // decimal; 12 pt becomes 12 × 0.894988 = 10.739856, stored as 10.7.
                oSettings.FontHeight
                    = Math.Round(oLayoutString.Compatibility ? _OutlineFont_Height * 0.894988 : _OutlineFont_Height, 1, MidpointRounding.AwayFromZero);
                oSettings.FontWidth
                    = Math.Round(oLayoutString.Compatibility ? _OutlineFont_Width * 0.894988 : _OutlineFont_Width, 1, MidpointRounding.AwayFromZero);
            }
            else
            {
                // Without point units, the whole-point LOGFONT sizes are used; only compatibility
                // mode scales them.
                if (oLayoutString.Compatibility)
                {
                    //高さと横幅に互換モードの倍率を反映
                    oSettings.FontHeight = Math.Round(_WindowsFont_Height * 0.894988, 1, MidpointRounding.AwayFromZero);
                    // The width takes the same factor and one-decimal rounding as the height.
                    oSettings.FontWidth = Math.Round(_WindowsFont_Width * 0.894988, 1, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // These are already whole points from the rounding above.
                    oSettings.FontHeight = _WindowsFont_Height;
                    oSettings.FontWidth = _WindowsFont_Width;
                }
            }

            //WPFの表示が, 実際に印字されるものと異なるものに関する注意喚起を行う.
            if (oLayoutString.Compatibility)
            {
                // The warning is logged whenever compatibility mode is on, separately from the
                // size scaling above.
                if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
                {
                    OutputWarningLog(GetString("W_WindowsFontWPFCompatibilityFixed.log"));
                }
                else
                {
                    OutputWarningLog(string.Format(
                        GetString("W_WindowsFontWPFCompatibilityVariable.log"),
                        m_oLogoutItemInfo.LayoutObjectVariableName
                        ));
                }
            }

            //対象フォントサイズが0だった場合はヘッド密度から算出する
            if (oSettings.FontHeight <= 0)
            {
                //ヘッドの解像度よりフォントのサイズを設定する
                oSettings.FontHeight = this.GetWindowsFontHeightSizeFromPrinterDpm();

                //算出結果をログに出力する
                if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
                {
                    // A zero result means the printer's head density is not one of the four values
                    // the helper knows, and a 0 pt warning is logged instead.
                    if (oSettings.FontHeight > 0)
                    {
                        // The log line reports the size taken from the head density.
                        OutputWarningLog(string.Format(GetString("W_WindowsFontConvertFixed.log"),
                                                            oSettings.FontHeight.ToString()));
                    }
                    else
                    {
                        // The fixed-value object still has a 0 pt height at this point.
                        OutputWarningLog(GetString("W_WindowsFont0ptFixed.log"));
                    }
                }
                else
                {
                    // The variable-object branch repeats the same two messages, adding the
                    // variable name.
                    if (oSettings.FontHeight > 0)
                    {
                        // The computed height goes into the message through ToString, using the
                        // current culture's number format.
                        OutputWarningLog(string.Format(GetString("W_WindowsFontConvertVariable.log"),
                                                            m_oLogoutItemInfo.LayoutObjectVariableName,
                                                            oSettings.FontHeight.ToString()));
                    }
                    else
                    {
                        // The variable-object object still has a 0 pt height at this point.
                        OutputWarningLog(string.Format(GetString("W_WindowsFont0ptVariable.log"),
                                                            m_oLogoutItemInfo.LayoutObjectVariableName));
                    }
                }
            }

            //縦テキストかどうかでシャープ・合字の設定を行う
            if (!_IsVertical)
            {
                // Horizontal text gets the sharp setting; ligature is turned off in both branches.
                _IsSharp = true;
                _IsLigature = false;
            }
            else
            {
                // Vertical text gets neither sharp nor ligature.
                _IsSharp = false;
                // Ligature is false here too, so both branches leave it off.
                _IsLigature = false;
            }

            //フォント幅の一致オンを判定
            oSettings.IsAutoFontWidth = (oSettings.FontWidth == 0 ? true : false);

            //フォントファミリィが特定できた場合のみ、太字、斜体を
            //上記フラグで設定を行います
            if (_IsFindTypeFace)
            {
                //太字を含むか
                oSettings.IsBold = _IsBold;

                //斜体を含むか
                oSettings.IsItalic = _IsItalic;

                //アンダーラインを含むか
                oSettings.IsUnderLine = _IsUnderLine;

                //取り消し線を含むか
                oSettings.IsStrikethrough = _IsStrikethrough;
            }

            //縦テキストを含むか
            oSettings.IsVertical = _IsVertical;

            //VectorFontのシャープ設定を含むか
            oSettings.IsSharp = _IsSharp;

            //VectorFontの合字目飾り設定を合むか
            oSettings.IsLigature = _IsLigature;

            //改行の可否(キャリッジリターン可/不可)
            oSettings.IsLineFeed = oLayoutString.CarriageReturnAvailable;

            //固定pitchを含むか
            oSettings.FixedPitch = 0;

            //行送りピッチの値(dot単位へ変換)
            oSettings.LineFeedPitch = m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutString.LineFeedPitch);

            //行送り文字数の値(dot単位へ変換)
            oSettings.LineFeedCharLength = m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutString.LineWidth);

            //改行シンボル
            oSettings.LineFeedSymbol = string.Empty;

            //改行可能シンボル
            oSettings.LineFeedableSymbol = string.Empty;

            //角度
            oSettings.Angle = oLayoutString.Rotation2;
        }

        /// <summary>
        /// Windowsフォント(GDI)の変換を行います。
        /// </summary>
        /// <param name="oLayoutString">変換元の印刷設定を行うstructure</param>
        /// <param name="oSettings">変換先のデザインオブジェクト（Windowsフォント(GDI)）</param>
        /// <param name="obIsFindTypeFace">代替フォントが見つかったかどうか</param>
        private void ConvertWindowsFontGDISettings(LayoutString oLayoutString, ref WindowsFontGDISettings oSettings,
            out bool obIsFindTypeFace)
        {
            //Windowsフォント名
            string _strWindowsFontName = string.Empty;
            //太字を設定するか
            bool _IsBold = false;
            //イタリックを設定するか
            bool _IsItalic = false;
            //アンダーライン
            bool _IsUnderLine = false;
            //取り消し線
            bool _IsStrikethrough = false;
            //Windowsフォントが見つかったか
            obIsFindTypeFace = false;

            // An exception during lookup leaves obIsFindTypeFace false, and the method returns
            // before any size is set.
            try
            {
                //テキストのフォント情報を準備
                _strWindowsFontName = oLayoutString.WindowsFont.FaceName;

                //太字か
                _IsBold = (oLayoutString.WindowsFont.LogFontWeight > 400 ? true : false);

                //イタリックか
                _IsItalic = (oLayoutString.WindowsFont.LogFontItalic > 0 ? true : false);

                //アンダーラインか
                _IsUnderLine = (oLayoutString.WindowsFont.LogFontUnderLine != 0 ? true : false);

                //取り消し線か
                _IsStrikethrough = (oLayoutString.WindowsFont.LogFontStrikeOut != 0 ? true : false);

                //Windowsフォントから、見つかるかどうかをチェックする
                var _strWindowsFontData = WindowsFontGDIFontData.GetInstance();
                // A face name present in the GDI font data is used exactly as written in the
                // LOGFONT.
                if (_strWindowsFontData.FontData.ContainsKey(_strWindowsFontName))
                {
                    // The found flag is set before SetFont, so an exception thrown by SetFont is
                    // caught and resets it to false.
                    obIsFindTypeFace = true;
                    oSettings.SetFont(
                        _strWindowsFontName,
                        "",
                        (_IsItalic ? FontStyles.Italic : FontStyles.Normal),
                        oLayoutString.WindowsFont.LogFontWeight);
                }
                else
                {
                    //上記で見つからない場合は、特定のフォントに読み替え
                    bool blnRet = FontService.IsExistLocaleFontName(_strWindowsFontName);
                    // If the name is not a GDI font key, FontService may map it to a
                    // locale-specific name. If it cannot, the flag stays false and the settings
                    // are left untouched.
                    if (blnRet)
                    {
                        // The dictionary is indexed only after IsExistLocaleFontName says the name
                        // exists.
                        string strLocalFontName = FontService.GetDictFontConvert()[_strWindowsFontName];

                        // The mapped name, not the original one, is set as the font, with the same
                        // style and weight.
                        obIsFindTypeFace = true;
                        oSettings.SetFont(
                            strLocalFontName,
                            "",
                            (_IsItalic ? FontStyles.Italic : FontStyles.Normal),
                            oLayoutString.WindowsFont.LogFontWeight);
                    }
                }
            }
            catch
            {
                //Windowsフォントが見つかったかをセットする
                obIsFindTypeFace = false;
            }

            //処理対象フォントが見つからない場合は
            if (!obIsFindTypeFace)
            {
                //未知フォント対応に伴い、今回は未知フォントはArialではなく、フォントリンクで出力する.
                return;
            }

            //フォントサイズをPoint（ポイント単位で丸める）単位で管理
            double _WindowsFont_Height = Math.Round(Math.Abs(oLayoutString.WindowsFont.LogFontHeight) * 72d / 96d, 0, MidpointRounding.AwayFromZero);
            // Same conversion as the WPF path: a LOGFONT height of -16 gives 12 pt.
            double _WindowsFont_Width = Math.Round(Math.Abs(oLayoutString.WindowsFont.LogFontWidth) * 72d / 96d, 0, MidpointRounding.AwayFromZero);

            // Same source choice as the WPF path: outline sizes when the layout keeps points,
            // LOGFONT-derived sizes otherwise.
            if (oLayoutString.WindowsFontUnitPoint)
            {
                double _OutlineFont_Height = oLayoutString.OutlineFontHeight;
                double _OutlineFont_Width = oLayoutString.OutlineFontWidth;

                // Same 1 pt replacement test as the WPF path under the older conversion method.
                if (m_oOption.Design.WindowsFontConvertMethod == EnumWindowsFontConvertMethod.Ver4_4_OrLess)
                {
                    //Windows書体変換時の情報を使用した場合、かつ、
                    //元のWindowsフォントの文字高さと文字幅から計算したpt数の値の差が 1[pt]以内であった場合、
                    //計算したpt数を優先して使用する.
                    if (_WindowsFont_Height - 1 >= _OutlineFont_Height || _WindowsFont_Height + 1 <= _OutlineFont_Height)
                    {
                        // For example, a computed 12 with an outline 10 gives 12, while an outline
                        // 11.5 stays 11.5.
                        _OutlineFont_Height = _WindowsFont_Height;
                    }
                    // The width is checked on its own, the same way.
                    if (_WindowsFont_Width - 1 >= _OutlineFont_Width || _WindowsFont_Width + 1 <= _OutlineFont_Width)
                    {
                        // The computed width replaces the outline width here.
                        _OutlineFont_Width = _WindowsFont_Width;
                    }
                }
                // Unlike the WPF path, no compatibility factor is applied to the size;
                // compatibility is only logged and stored in IsCompatibility below.
                oSettings.FontHeight = Math.Round(_OutlineFont_Height, 1, MidpointRounding.AwayFromZero);
                // The width is rounded to one decimal the same way, with no factor applied.
                oSettings.FontWidth = Math.Round(_OutlineFont_Width, 1, MidpointRounding.AwayFromZero);
            }
            else
            {
                // Without point units, whole-point sizes derived from the LOGFONT are used as they
                // are.
                oSettings.FontHeight = _WindowsFont_Height;
                // The LOGFONT-derived width is used the same way.
                oSettings.FontWidth = _WindowsFont_Width;
            }

            //WPFの表示が, 実際に印字されるものと異なるものに関する注意喚起を行う.
            if (oLayoutString.Compatibility)
            {
                // Compatibility mode only adds a warning here, with a GDI-specific message.
                if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
                {
                    // The fixed-value message takes no arguments.
                    OutputWarningLog(GetString("W_WindowsFontGDICompatibilityFixed.log"));
                }
                else
                {
                    // The variable message adds the variable name.
                    OutputWarningLog(string.Format(
                        GetString("W_WindowsFontGDICompatibilityVariable.log"),
                        m_oLogoutItemInfo.LayoutObjectVariableName
                        ));
                }
            }

            //対象フォントサイズが0だった場合はヘッド密度から算出する
            if (oSettings.FontHeight <= 0)
            {
                //ヘッドの解像度よりフォントのサイズを設定する
                oSettings.FontHeight = this.GetWindowsFontHeightSizeFromPrinterDpm();

                //算出結果をログに出力する
                if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
                {
                    // Same head-density fallback and logging as the WPF path.
                    if (oSettings.FontHeight > 0)
                    {
                        // The log line reports the size taken from the head density.
                        OutputWarningLog(string.Format(GetString("W_WindowsFontConvertFixed.log"),
                                                            oSettings.FontHeight.ToString()));
                    }
                    else
                    {
                        // A zero here means the head density matched none of the four known
                        // values.
                        OutputWarningLog(GetString("W_WindowsFont0ptFixed.log"));
                    }
                }
                else
                {
                    // The variable-object branch repeats the same two messages, adding the
                    // variable name.
                    if (oSettings.FontHeight > 0)
                    {
                        // The message includes both the variable name and the computed height.
                        OutputWarningLog(string.Format(GetString("W_WindowsFontConvertVariable.log"),
                                                            m_oLogoutItemInfo.LayoutObjectVariableName,
                                                            oSettings.FontHeight.ToString()));
                    }
                    else
                    {
                        // The 0 pt variable message names the variable.
                        OutputWarningLog(string.Format(GetString("W_WindowsFont0ptVariable.log"),
                                                            m_oLogoutItemInfo.LayoutObjectVariableName));
                    }
                }
            }

            //フォント幅の一致オンを判定
            oSettings.IsAutoFontWidth = (oSettings.FontWidth == 0 ? true : false);

            //太字を含むか
            oSettings.IsBold = _IsBold;

            //斜体を含むか
            oSettings.IsItalic = _IsItalic;

            //アンダーラインを含むか
            oSettings.IsUnderLine = _IsUnderLine;

            //取り消し線を含むか
            oSettings.IsStrikethrough = _IsStrikethrough;

            //改行(キャリッジリターン可/不可)
            oSettings.IsLineFeed = oLayoutString.CarriageReturnAvailable;

            //固定pitch
            oSettings.FixedPitch = 0;

            //行送りピッチの値
            oSettings.LineFeedPitch = m_oPrinter.PrinterInfo.Device.MM2DotGDI(oLayoutString.LineFeedPitch);

            //行送り文字数の値
            oSettings.LineFeedCharLength = m_oPrinter.PrinterInfo.Device.MM2DotGDI(oLayoutString.LineWidth);

            //角度
            oSettings.Angle = oLayoutString.Rotation2;
            //LFHeight
            oSettings.LFHeight = oLayoutString.WindowsFont.LogFontHeight;
            //LFWidth
            oSettings.LFWidth = oLayoutString.WindowsFont.LogFontWidth;
            //LFEscapement
            oSettings.LFEscapement = oLayoutString.WindowsFont.LogFontEscapement;
            //LFOrientation
            oSettings.LFOrientation = oLayoutString.WindowsFont.LogFontOrientation;
            //フォントの太さ
            oSettings.LFWeight = (oLayoutString.WindowsFont.LogFontWeight > 0 ? oLayoutString.WindowsFont.LogFontWeight : FontWeights.Regular.ToOpenTypeWeight());
            //斜体を含むか
            oSettings.LFItalic = (byte)(oLayoutString.WindowsFont.LogFontItalic > 0 ? 1 : 0);
            //アンダーラインを含むか
            oSettings.LFUnderline = (byte)(oLayoutString.WindowsFont.LogFontUnderLine > 0 ? 1 : 0);
            //取り消し線を含むか
            oSettings.LFStrikeOut = (byte)(oLayoutString.WindowsFont.LogFontStrikeOut > 0 ? 1 : 0);
            //キャラクタセット
            oSettings.LFCharSet = (byte)oLayoutString.WindowsFont.LogFontCharSet;
            //出力時の精度
            oSettings.LFOutPrecision = (byte)oLayoutString.WindowsFont.LogFontOutPrecision;
            //クリッピングの精度
            oSettings.LFClipPrecision = (byte)oLayoutString.WindowsFont.LogFontClipPrecision;
            //出力時の品質
            oSettings.LFQuality = (byte)oLayoutString.WindowsFont.LogFontQuality;
            //ピッチとファミリ情報
            oSettings.LFPitchAndFamily = (byte)oLayoutString.WindowsFont.LogFontPitchAndFamily;
            //フェース名
            oSettings.LFFaceName = oLayoutString.WindowsFont.FaceName;

            // The raw compatibility flag is kept on the settings, because this path does not scale
            // sizes by it.
            oSettings.IsCompatibility = oLayoutString.Compatibility;
        }

        /// <summary>
        /// プリンタの解像度（高さ）に対応したWindowsフォント（ポイント）のサイズを取得します。
        /// </summary>
        /// <returns></returns>
        private double GetWindowsFontHeightSizeFromPrinterDpm()
        {
            // Unknown densities return 0, which callers report with the 0 pt warning and leave as
            // the height.
            double dblReturn = 0.0;
            // HeadDensity is compared as an integer against the four supported values.
            int intHeadResolution = (int)m_oPrinterObject.HeadDensity;
            if (intHeadResolution == 8)
            {
                // Each supported density maps to a fixed point size; denser heads get a smaller
                // size.
                dblReturn = 6.5;
            }
            else if (intHeadResolution == 12)
            {
                // The point size for a density value of 12.
                dblReturn = 4.3;
            }
            else if (intHeadResolution == 16)
            {
                // The point size for a density value of 16.
                dblReturn = 3.2;
            }
            else if (intHeadResolution == 24)
            {
                // The point size for a density value of 24, the smallest size in the table.
                dblReturn = 2.2;
            }

            // Returns 0.0 for any density other than 8, 12, 16 or 24.
            return dblReturn;
        }

        /// <summary>
        /// ウィンドウズフォントの文字オフセットを実施します。
        /// </summary>
        /// <param name="oLayoutString">変換元の文字列を行うストラクチャ</param>
        /// <param name="oText">変換先のデザインオブジェクト（文字オブジェクト）</param>
        private void SetOffsetWindowsFont(LayoutString oLayoutString, Common.Design.Data.Text oText)
        {
            //書体のフォントオフセットを設定ファイルから取得
            FontOffset _FontOffset;
            // The text's settings are used as WindowsFontSettings; the offset entry is matched by
            // their font name and angle.
            var _Settings = oText.FontTypeSettings as WindowsFontSettings;
            if (!TryGetFontOffsetSettings(_Settings, out _FontOffset))
            {
                // No matching offset entry means the text position stays unchanged.
                return;
            }

            //描画パラメータの取得
            TextDrawingParam _Param = GetWindowsFontDrawingParam(oText);

            //オフセット値を求める
            int _Offset = GetWindowsOffsetWithTextMetric(_FontOffset, _Settings, _Param);
            // Both parts are added, so a typeface can combine a metric-based shift with a
            // size-scaled adjustment.
            _Offset += GetWindowsOffsetWithAdjustValue(_FontOffset, _Param);

            //オフセット値を加算
            AdjustWindowsFontOffset(oText, _Offset);
        }

        /// <summary>
        /// ウィンドウズフォントの文字オフセット設定を取得します。
        /// </summary>
        /// <param name="oSettings">書体</param>
        /// <param name="oFontOffset">書体に一致したフォントオフセット設定</param>
        /// <returns></returns>
        private bool TryGetFontOffsetSettings(WindowsFontSettings oSettings,
            out FontOffset oFontOffset)
        {
            // oFontOffset stays null unless an entry matches both the font name and the angle.
            oFontOffset = null;
            // Becomes true when at least one entry matched the font name but none could be used
            // for this angle.
            bool _IsNoAngle = false;
            // A null offset list is treated like an empty one, and the method returns false
            // without a warning.
            FontOffset[] offsets = m_oOption.FontOffsets;
            if (offsets != null)
            {
                // Entries are checked in order, and the first usable match ends the loop.
                foreach (FontOffset _Value in offsets)
                {
                    // Null entries in the configured list are skipped.
                    if (_Value == null) continue;
                    // The font name decides which entries apply at all; entries for other fonts
                    // never cause the angle warning.
                    if (_Value.IsEqualFont(oSettings.FontName))
                    {
                        // Angles other than 0, 90, 180 and 270 can never use an offset.
                        if (IsAvailableFontOffset(oSettings) == false)
                        {
                            // A name match with an unsupported angle is noted for the warning
                            // below.
                            _IsNoAngle = true;
                        }
                        else if (oSettings.Angle != _Value.Angle)
                        {
                            // The entry is for this font but for a different angle; later entries
                            // may still match.
                            _IsNoAngle = true;
                        }
                        else
                        {
                            // This entry matches both name and angle and is used as the offset.
                            oFontOffset = _Value;
                            // The flag is cleared when a usable entry is found, so no warning
                            // follows.
                            _IsNoAngle = false;
                            // The first usable entry wins; later entries are not checked.
                            break;
                        }
                    }
                }
            }

            // Only a found entry counts as success.
            bool _HasOffset = oFontOffset != null;

            // The warning is logged only when the font name matched but the angle did not.
            if (!_HasOffset && _IsNoAngle)
            {
                // The message varies by whether the object is fixed or variable.
                if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
                {
                    //オブジェクトが固定値の場合
                    OutputWarningLog(GetString("W_WindowsFontOffsetNotAvailableAngleFixed.log"));
                }
                else
                {
                    //オブジェクトが変数の場合
                    OutputWarningLog(string.Format(
                        GetString("W_WindowsFontOffsetNotAvailableAngleVariable.log"),
                        m_oLogoutItemInfo.LayoutObjectVariableName));
                }
            }

            // True means oFontOffset holds the entry to apply.
            return _HasOffset;
        }

        /// <summary>
        /// Offsets are supported only at the four right angles, the same angles the adjust methods
        /// handle.
        /// </summary>
        private bool IsAvailableFontOffset(WindowsFontSettings oSettings)
        {
            // Any other angle falls through and returns false.
            switch (oSettings.Angle)
            {
                // 0 degrees is a supported angle.
                case 0:
                // 90 degrees is a supported angle.
                case 90:
                // 180 degrees is a supported angle.
                case 180:
                // 270 degrees is a supported angle.
                case 270:
                    // All four right angles share this result.
                    return true;
            }
            // Every angle other than 0, 90, 180 and 270 is rejected.
            return false;
        }

        /// <summary>
        /// ウィンドウズフォントの描画パラメータを取得する
        /// </summary>
        /// <param name="oText">変更するオブジェクト</param>
        /// <returns></returns>
        private TextDrawingParam GetWindowsFontDrawingParam(Common.Design.Data.Text oText)
        {
            //デバイス非依存
            TextDrawingParam _Param = new TextDrawingParam();
            // Set before the printer-dependent parameters are filled in below.
            _Param.IsHandleException = false;

            //デバイス依存
            FontFamily _FontFamily = new FontFamily(oText.FontName);
            // Fills the parameters for this text's font family and m_oPrinter; the offset
            // calculations read these values.
            TextShapeDrawing.SetWindowsFontParameter(_FontFamily, oText, m_oPrinter, _Param, false);
            // The filled parameters are handed to both offset calculations.
            return _Param;
        }

        /// <summary>
        /// ウィンドウズフォントのオフセットをテキストメトリック情報で求める
        /// </summary>
        /// <param name="oFontOffset">書体の設定</param>
        /// <param name="oSettings">Windowsフォント</param>
        /// <param name="oParam">描画パラメータ</param>
        /// <returns></returns>
        private int GetWindowsOffsetWithTextMetric(FontOffset oFontOffset, WindowsFontSettings oSettings, TextDrawingParam oParam)
        {
            // Stays 0 when metric adjustment is off for this typeface, or when the angle is not
            // one of the four handled below.
            int _Offset = 0;

            // Metric-based adjustment is enabled per typeface entry.
            if (!oFontOffset.IsAdjustWithTextMetrics) return _Offset;

            //テキストメトリクスを求める
            GDI32.TEXTMETRIC _TxtMetrics;
            // A System.Drawing font is built from the drawing parameters with pixel units, so its
            // GDI metrics match the pixel size the text is drawn at. The using block disposes it
            // once the metrics are read.
            using (System.Drawing.Font _Font = FontService.GetDrawingFont(
                oParam.FontFamilySource, (float)oParam.FontSize, System.Drawing.GraphicsUnit.Pixel, oParam.FontStyle,
                oParam.FontWeight, oParam.UnderlineSpecified, oParam.StrikeThroughSpecified, oParam.GdiCharSet))
            {
                // The returned TEXTMETRIC values are all the method needs from the font.
                _TxtMetrics = FontService.GetTextMetrics(_Font, false);
            }

            // An empty formatted text supplies the WPF line height and baseline for the same
            // parameters.
            FormattedText _FormatTxt = oParam.CreateFormattedText(string.Empty);

            //テキストメトリックス情報から調整値を算出
            switch (oSettings.Angle)
            {
                // At 0 and 90 degrees, the shift is the ascent minus the height without internal
                // leading. tmHeight 20, leading 4 and ascent 17 give 17 - 16 = 1.
                case 0:
                case 90:
                    int _Tmp = _TxtMetrics.tmHeight - _TxtMetrics.tmInternalLeading;
                    _Offset = _TxtMetrics.tmAscent - _Tmp;
                    break;
                // At 180 and 270 degrees, the shift is the GDI descent minus the WPF descent
                // (height minus baseline), rounded.
                case 180:
                case 270:
                    int _Tmp1 = _TxtMetrics.tmDescent;
                    double _Tmp2 = _FormatTxt.Height - _FormatTxt.Baseline;

                    // Adding 0.5 and then casting rounds half up for positive values. Descent 4,
                    // height 20 and baseline 15.6 give 4 - (int)4.9 = 0.
                    _Offset = _Tmp1 - (int)(_Tmp2 + 0.5);
                    break;
            }

            // The value is in the same pixel units as the drawing parameters.
            return _Offset;
        }

        /// <summary>
        /// ウィンドウズフォントのオフセットを調整値で求める
        /// </summary>
        /// <param name="oFontOffset">書体の設定</param>
        /// <param name="oParam">描画パラメータ</param>
        /// <returns></returns>
        private int GetWindowsOffsetWithAdjustValue(FontOffset oFontOffset, TextDrawingParam oParam)
        {
            // The glyph-alignment setting takes priority over the sharp and ligature choice.
            bool _IsEnabled = oParam.IsEnabaleAlignGlyphSettings();
            // Display formatting mode is read as the sharp setting.
            bool _IsSharp = oParam.GetTextFormattingMode() == TextFormattingMode.Display;

            // Exactly one of the three coefficients below is applied.
            int _Offset = 0;

            //調整値で調べる
            if (_IsEnabled)
            {
                // The GlyphRunY coefficient applies when glyph alignment is enabled, whatever the
                // formatting mode.
                if (oFontOffset.GlyphRunY != 0)
                {
                    // The coefficient is scaled by the font size and rounded. 0.05 × 40 = 2 gives
                    // 2; -0.05 × 40 gives (int)(-1.5) = -1, because the cast truncates toward
                    // zero.
                    _Offset += (int)(oFontOffset.GlyphRunY * oParam.FontSize + 0.5);
                }
            }
            else
            {
                // Without glyph alignment, the formatting mode picks between the sharp and
                // ligature coefficients.
                if (_IsSharp)
                {
                    // A zero coefficient adds nothing, so the multiplication is skipped.
                    if (oFontOffset.SharpY != 0)
                    {
                        // Scaled by the font size and rounded the same way as GlyphRunY.
                        _Offset += (int)(oFontOffset.SharpY * oParam.FontSize + 0.5);
                    }
                }
                else
                {
                    // Non-display formatting uses the ligature coefficient.
                    if (oFontOffset.LigatureY != 0)
                    {
                        // Scaled and rounded the same way as the other two coefficients.
                        _Offset += (int)(oFontOffset.LigatureY * oParam.FontSize + 0.5);
                    }
                }
            }

            // This is added to the metric offset by the caller.
            return _Offset;
        }

        /// <summary>
        /// ウィンドウズフォントのオフセット値を実施する
        /// </summary>
        /// <param name="oText">変更するオブジェクト</param>
        /// <param name="nOffsetValue">フォントオフセット</param>
        private void AdjustWindowsFontOffset(Common.Design.Data.Text oText, int nOffsetValue)
        {
            // Reads the angle from the WPF Windows-font settings that TryGetFontOffsetSettings
            // already checked.
            var _Settings = oText.FontTypeSettings as WindowsFontSettings;

            //オフセット値をもとに、調整
            switch (_Settings.Angle)
            {
                // At 0 and 180 degrees, the shift is vertical, so Y moves.
                case 0:
                case 180:
                    // A positive offset increases Y at both angles; the sign is not flipped for
                    // 180 degrees.
                    oText.Y += nOffsetValue;
                    break;
                // At 90 and 270 degrees, the text runs vertically, so the shift moves X.
                case 90:
                case 270:
                    // X grows by the offset at both 90 and 270 degrees.
                    oText.X += nOffsetValue;
                    // Any other angle leaves the position unchanged.
                    break;
            }
        }

        /// <summary>
        /// ウィンドウズフォント（GDI)のオフセット値を実施する
        /// </summary>
        /// <param name="oText">変更するオブジェクト</param>
        /// <param name="nOffsetValue">フォントオフセット</param>
        private void AdjustWindowsFontGDIOffset(Common.Design.Data.Text oText, int nOffsetValue)
        {
            // The GDI variant reads the angle from WindowsFontGDISettings and otherwise follows
            // the same rules.
            var _Settings = oText.FontTypeSettings as WindowsFontGDISettings;

            //オフセット値をもとに、調整
            switch (_Settings.Angle)
            {
                // 0 and 180 degrees shift Y.
                case 0:
                case 180:
                    // The offset is added as given.
                    oText.Y += nOffsetValue;
                    break;
                // 90 and 270 degrees shift X.
                case 90:
                case 270:
                    // The offset is added as given.
                    oText.X += nOffsetValue;
                    // Angles outside the four right angles leave the position unchanged.
                    break;
            }
        }
    }
}
