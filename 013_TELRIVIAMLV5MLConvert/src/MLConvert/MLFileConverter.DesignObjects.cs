/*
 * Turns one layout-file object into the matching design-data object. ConvertDesignObject records
 * the object's type, data type and variable name in the shared m_oLogoutItemInfo. It then
 * dispatches on the object type to a per-type converter and checks the result. If a size,
 * thickness, ratio or paste text is empty, it logs a warning and returns null. Unknown or
 * unsupported types throw MLConverterErrorException. ConvertDesignObjectText builds a text object
 * in a fixed order: common fields, paste text, position, print condition, variable binding, font
 * settings, check digit, and start/stop characters. The helpers below map enums, line endings,
 * code pages and millimetre positions, and several read m_oLogoutItemInfo for their warnings.
 */
using System;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Variable;
using Telrivia.MultiLabelist.LayoutFile;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design;
using Telrivia.MultiLabelist.PrinterFile;
using TELRIVIA.MLV5.Common.Printer.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;
using DataTypes = Telrivia.MultiLabelist.LayoutFile.DataTypes;
using PrinterFont = Telrivia.MultiLabelist.PrinterFile.PrinterFont;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    public partial class MLFileConverter
    {
        /// <summary>
        /// 単体オブジェクトのコンバートを行います。
        /// </summary>
        /// <param name="oLayoutObject">レイアウトファイルの単体オブジェクト定義</param>
        /// <returns>デザインデータの単体オブジェクト定義</returns>
        private DesignObject ConvertDesignObject(LayoutObject oLayoutObject)
        {
            // The finally block resets ConvertObjectTypes to None on every exit: a normal return,
            // a null return after a warning, or a thrown MLConverterErrorException. Later log
            // output therefore never reports a stale design-object context.
            try
            {
                // ログ出力項目情報
                m_oLogoutItemInfo.ConvertObjectTypes = ConvertObjectTypes.Design;               // データ種別
                // The log fields must be filled before any converter runs, because warnings inside
                // the helpers read them. For example, ConvertPosition reads LayoutObjectTypes, and
                // the text conversion reads LayoutObjectDataTypes and LayoutObjectVariableName.
                m_oLogoutItemInfo.LayoutObjectTypes = oLayoutObject.ObjectType;                 // オブジェクト種別
                // Fixed is the default data type. Only the String, Barcode and Command cases
                // overwrite it with the layout object's own data type, so every other object type
                // logs as fixed.
                m_oLogoutItemInfo.LayoutObjectDataTypes = DataTypes.Fixed;                      // データ種別
                // The variable name is stored even for fixed objects. Warnings only format it into
                // the message when the data type is not Fixed.
                m_oLogoutItemInfo.LayoutObjectVariableName = oLayoutObject.VariableName;        // 変数名

                // Each case casts with 'as' to the subtype that matches the object type, then
                // converts it. All cases either return, return null after a warning, or throw, so
                // no case falls through.
                switch (oLayoutObject.ObjectType)
                {
                    // 文字列
                    case LayoutObjectTypes.String:
                        {
                            // キャスト
                            LayoutString oLayoutString = oLayoutObject as LayoutString;

                            // ログ出力項目情報
                            m_oLogoutItemInfo.LayoutObjectDataTypes = oLayoutString.DataType;   // データ種別

                            // 文字列のコンバート
                            Text oText = ConvertDesignObjectText(oLayoutString);

                            // 貼り付け文字列が空白かどうか
                            if (oText.DataType == EnumDataType.Paste && string.IsNullOrEmpty(oText.PasteText))
                            {
                                // 警告ログを出力
                                OutputWarningLog(GetString("W_LayoutTextPasteEmpty.log"));
                                // A paste-type text with no text to paste yields no design object:
                                // null is returned instead of the converted text. Variable texts
                                // and texts with non-empty paste text are returned unchanged.
                                return null;
                            }

                            // デザインデータの単体オブジェクト定義を戻します
                            return oText;
                        }
                    // バーコード
                    case LayoutObjectTypes.Barcode:
                        {
                            // キャスト
                            LayoutBarcode oLayoutBarcode = oLayoutObject as LayoutBarcode;

                            // ログ出力項目情報
                            m_oLogoutItemInfo.LayoutObjectDataTypes = oLayoutBarcode.DataType; // データ種別

                            // シンボルタイプ
                            EnumSymbolTypes eSymbolType = this.ConvertSymbolTypes(oLayoutBarcode.Kind);

                            // The barcode kind is first mapped to a symbol type, and the group of
                            // that symbol type selects the converter. Linear barcodes,
                            // two-dimensional codes and composite symbols each get their own
                            // converter. Any other group throws.
                            switch (TELRIVIA.MLV5.MLConvert.Manager.Printer.Symbols.GetGroup(eSymbolType))
                            {
                                // バーコード
                                case EnumSymbolGroup.Barcode:
                                    {
                                        // バーコードのコンバート
                                        return this.ConvertDesignObjectBarcode(oLayoutBarcode);
                                    }
                                // 二次元シンボル
                                case EnumSymbolGroup.Dimension:
                                    {
                                        // 二次元記号のコンバート
                                        return this.ConvertDesignObjectTwoDimensionCode(oLayoutBarcode);
                                    }
                                // 合成シンボル
                                case EnumSymbolGroup.Composition:
                                    {
                                        // 合成シンボルのコンバート
                                        return this.ConvertDesignObjectCompositeSymbol(oLayoutBarcode);
                                    }
                                // 不正値
                                default:
                                    {
                                        // 変換エラー
                                        throw new MLConverterErrorException("MLConverterErrorException.ConvertDesignObjectSymbol");
                                    }
                            }
                        }
                    // グラフィック
                    case LayoutObjectTypes.Graphic:
                        {
                            // キャスト
                            LayoutGraphic oLayoutGraphic = oLayoutObject as LayoutGraphic;

                            // グラフィックのコンバート
                            TELRIVIA.MLV5.Common.Design.Data.Graphic oGraphic = this.ConvertDesignObjectGraphic(oLayoutGraphic);

                            // 共通領域の印刷方式が拡大縮小でない場合
                            if (oGraphic.PrintMethod == EnumPrintMethod.Size)
                            {
                                // 幅か高さが 0
                                if (oGraphic.SizeWidth <= 0 || oGraphic.SizeHeight <= 0)
                                {
                                    // 警告ログを出力
                                    OutputWarningLog(GetString("W_LayoutGraphic.log"));
                                    // With the Size print method, the graphic needs a positive
                                    // width and height. For example, a width of 0 and a height of
                                    // 40 is rejected here.
                                    return null;
                                }
                            }
                            // 共通領域の印刷方式が拡大縮小の場合
                            else if (oGraphic.PrintMethod == EnumPrintMethod.Rate)
                            {
                                // 倍率設定の倍率が 0
                                if (oGraphic.RatioWidth <= 0 || oGraphic.RatioHeight <= 0)
                                {
                                    // 警告ログを出力
                                    OutputWarningLog(GetString("W_LayoutGraphic.log"));
                                    // With the Rate print method, both ratios must be positive.
                                    // Print methods other than Size and Rate are returned without
                                    // either check.
                                    return null;
                                }
                            }

                            // デザインデータの単体オブジェクト定義を戻します
                            return oGraphic;
                        }
                    // 直線
                    case LayoutObjectTypes.Line:
                        {
                            // キャスト
                            LayoutLine oLayoutLine = oLayoutObject as LayoutLine;

                            // 直線のコンバート
                            TELRIVIA.MLV5.Common.Design.Data.Line oLine = this.ConvertDesignObjectLine(oLayoutLine);

                            // 線の長さか線の太さが 0
                            if (oLine.LineLength <= 0 || oLine.StrokeThickness <= 0)
                            {
                                // 警告ログを出力
                                OutputWarningLog(GetString("W_LayoutLine.log"));
                                // A line is kept only if its length and its stroke thickness are
                                // both positive. A negative value is treated the same as zero.
                                return null;
                            }

                            // デザインデータの単体オブジェクト定義を戻します
                            return oLine;
                        }
                    // 矩形
                    case LayoutObjectTypes.Box:
                        {
                            // キャスト
                            LayoutBox oLayoutBox = oLayoutObject as LayoutBox;

                            // 矩形のコンバート
                            TELRIVIA.MLV5.Common.Design.Data.Rectangle oRectangle = this.ConvertDesignObjectRectangle(oLayoutBox);

                            // 線幅(垂直)、線幅(水平)、高さ、幅以上の整数値
                            if (oRectangle.BorderThicknessV <= 0 ||
                                oRectangle.BorderThicknessH <= 0 ||
                                oRectangle.Width <= 0 ||
                                oRectangle.Height <= 0)
                            {
                                // 警告ログを出力
                                OutputWarningLog(GetString("W_LayoutBox.log"));
                                // All four values must be positive: both border thicknesses, the
                                // width and the height. If any one is zero or below, the whole box
                                // is dropped with a single warning.
                                return null;
                            }

                            // デザインデータの単体オブジェクト定義を戻します
                            return oRectangle;
                        }
                    // 反転
                    case LayoutObjectTypes.Reverse:
                        {
                            // キャスト
                            LayoutReverse oLayoutReverse = oLayoutObject as LayoutReverse;

                            // 反転のコンバート
                            TELRIVIA.MLV5.Common.Design.Data.Reverse oReverse = this.ConvertDesignObjectReverse(oLayoutReverse);

                            // 幅か高さが 0
                            if (oReverse.Width <= 0 || oReverse.Height <= 0)
                            {
                                // 警告ログを出力
                                OutputWarningLog(GetString("W_LayoutReverse.log"));
                                // Only the reverse area's width and height are checked before it
                                // is returned.
                                return null;
                            }

                            // デザインデータの単体オブジェクト定義を戻します
                            return oReverse;
                        }
                    // 図形
                    case LayoutObjectTypes.Figure:
                        {
                            // キャスト
                            LayoutFigure oLayoutFigure = oLayoutObject as LayoutFigure;

                            // 図形の種類
                            switch (oLayoutFigure.FigureType)
                            {
                                // 線
                                case FigureTypes.Line:
                                    {
                                        // 外形線また座標指定の場合
                                        if (TELRIVIA.MLV5.MLConvert.Manager.App.OptionData.Design.ShapeConvertMethod == EnumShapeConvertMethod.Graphic)
                                        {
                                            // 図形のコンバート（グラフィック）
                                            TELRIVIA.MLV5.Common.Design.Data.Graphic oGraphic = this.ConvertDesignObjectGraphicFromFigure(oLayoutFigure);

                                            // グラフィックがnullの場合
                                            if (oGraphic == null)
                                            {
                                                // 警告ログを出力
                                                OutputWarningLog(GetString("W_LayoutFigureGraphic.log"));
                                                // For a figure line, the Graphic option alone
                                                // decides the conversion path; CommandUse is not
                                                // consulted here. A null graphic from the figure
                                                // converter is turned into a warning and a null
                                                // result.
                                                return null;
                                            }

                                            // 図形のコンバート
                                            return oGraphic;
                                        }
                                        // それ以外
                                        else
                                        {
                                            // 図形のコンバート（直線）
                                            TELRIVIA.MLV5.Common.Design.Data.Line oLine = this.ConvertDesignObjectLine(oLayoutFigure);

                                            // 線の長さか線の太さが 0
                                            if (oLine.LineLength <= 0 || oLine.StrokeThickness <= 0)
                                            {
                                                // 警告ログを出力
                                                OutputWarningLog(GetString("W_LayoutFigureLine.log"));
                                                // When the option is not Graphic, the figure goes
                                                // through the ConvertDesignObjectLine overload that
                                                // takes a LayoutFigure. The result gets the same
                                                // length and thickness check as a plain layout line,
                                                // but logs a figure-specific warning.
                                                return null;
                                            }

                                            // 図形のコンバート
                                            return oLine;
                                        }
                                    }

                                // 三角
                                case FigureTypes.Triangle:
                                    {
                                        // 外形線また座標指定の場合
                                        if (!oLayoutFigure.CommandUse && TELRIVIA.MLV5.MLConvert.Manager.App.OptionData.Design.ShapeConvertMethod == EnumShapeConvertMethod.Graphic)
                                        {
                                            // 図形のコンバート（グラフィック）
                                            TELRIVIA.MLV5.Common.Design.Data.Graphic oGraphic = this.ConvertDesignObjectGraphicFromFigure(oLayoutFigure);

                                            // グラフィックがnullの場合
                                            if (oGraphic == null)
                                            {
                                                // 警告ログを出力
                                                OutputWarningLog(GetString("W_LayoutFigureGraphic.log"));
                                                // Triangles and circles take the graphic path only
                                                // when CommandUse is false and the option is
                                                // Graphic. Otherwise they are converted to their own
                                                // shape type.
                                                return null;
                                            }

                                            // 図形のコンバート
                                            return oGraphic;
                                        }
                                        // それ以外
                                        else
                                        {
                                            // 図形のコンバート（三角）
                                            TELRIVIA.MLV5.Common.Design.Data.Triangle oTriangle = this.ConvertDesignObjectTriangle(oLayoutFigure);

                                            // 線幅か高さか幅が 0
                                            if (oTriangle.BorderThickness <= 0 || oTriangle.Width <= 0 || oTriangle.Height <= 0)
                                            {
                                                // 警告ログを出力
                                                OutputWarningLog(GetString("W_LayoutFigureTriangle.log"));
                                                // The triangle needs a positive border thickness,
                                                // width and height.
                                                return null;
                                            }

                                            // 図形のコンバート
                                            return oTriangle;
                                        }
                                    }

                                // 円
                                case FigureTypes.Circle:
                                    {
                                        // 外形線また座標指定の場合
                                        if (!oLayoutFigure.CommandUse && TELRIVIA.MLV5.MLConvert.Manager.App.OptionData.Design.ShapeConvertMethod == EnumShapeConvertMethod.Graphic)
                                        {
                                            // 図形のコンバート（グラフィック）
                                            TELRIVIA.MLV5.Common.Design.Data.Graphic oGraphic = this.ConvertDesignObjectGraphicFromFigure(oLayoutFigure);

                                            // グラフィックがnullの場合
                                            if (oGraphic == null)
                                            {
                                                // 警告ログを出力
                                                OutputWarningLog(GetString("W_LayoutFigureGraphic.log"));
                                                // This has the same null handling as the other
                                                // graphic paths for figures.
                                                return null;
                                            }

                                            // 図形のコンバート
                                            return oGraphic;
                                        }
                                        // それ以外
                                        else
                                        {
                                            // 図形のコンバート（円）
                                            TELRIVIA.MLV5.Common.Design.Data.Circle oCircle = this.ConvertDesignObjectCircle(oLayoutFigure);

                                            // 線幅か高さか幅が 0
                                            if (oCircle.BorderThickness <= 0 || oCircle.Width <= 0 || oCircle.Height <= 0)
                                            {
                                                // 警告ログを出力
                                                OutputWarningLog(GetString("W_LayoutFigureCircle.log"));
                                                // The circle needs a positive border thickness,
                                                // width and height, checked as for the triangle.
                                                return null;
                                            }

                                            // 図形のコンバート
                                            return oCircle;
                                        }
                                    }

                                // 楕円
                                case FigureTypes.Oval:
                                    {
                                        // 外形線また座標指定の場合
                                        if (TELRIVIA.MLV5.MLConvert.Manager.App.OptionData.Design.ShapeConvertMethod == EnumShapeConvertMethod.Graphic)
                                        {
                                            // 図形のコンバート（グラフィック）
                                            TELRIVIA.MLV5.Common.Design.Data.Graphic oGraphic = this.ConvertDesignObjectGraphicFromFigure(oLayoutFigure);

                                            // グラフィックがnullの場合
                                            if (oGraphic == null)
                                            {
                                                // 警告ログを出力
                                                OutputWarningLog(GetString("W_LayoutFigureGraphic.log"));
                                                // As with figure lines, ovals choose the graphic
                                                // path from the option alone.
                                                return null;
                                            }

                                            // 図形のコンバート
                                            return oGraphic;
                                        }
                                        // それ以外
                                        else
                                        {
                                            // 図形のコンバート（矩形）
                                            TELRIVIA.MLV5.Common.Design.Data.Rectangle oRectangle = this.ConvertDesignObjectRectangle(oLayoutFigure);

                                            // 線幅(垂直)、線幅(水平)、高さ、幅以上の整数値
                                            if (oRectangle.BorderThicknessV <= 0 || oRectangle.BorderThicknessH <= 0 || oRectangle.Width <= 0 || oRectangle.Height <= 0)
                                            {
                                                // 警告ログを出力
                                                OutputWarningLog(GetString("W_LayoutFigureOval.log"));
                                                // Without the graphic path, an oval is converted to
                                                // a Rectangle definition. It is then checked with
                                                // the same four-value rule as a box, but logs an
                                                // oval-specific warning.
                                                return null;
                                            }

                                            // 図形のコンバート
                                            return oRectangle;
                                        }
                                    }

                                // 不正値
                                default:
                                    {
                                        // 変換エラー
                                        throw new MLConverterErrorException("MLConverterErrorException.ConvertDesignObjectFigure");
                                    }
                            }
                        }
                    // コマンド
                    case LayoutObjectTypes.Command:
                        {
                            // キャスト
                            LayoutCommand oLayoutCommand = oLayoutObject as LayoutCommand;

                            // ログ出力項目情報
                            m_oLogoutItemInfo.LayoutObjectDataTypes = oLayoutCommand.DataType;  // データ種別

                            // RFIDオプション
                            if (oLayoutCommand.Rfid)
                            {
                                // RFIDのコンバート
                                return this.ConvertDesignObjectRfid(oLayoutCommand);
                            }

                            // コマンドのコンバート
                            return this.ConvertDesignObjectCommand(oLayoutCommand);
                        }
                    // RED
                    case LayoutObjectTypes.Red:
                        {
                            // キャスト
                            LayoutRed oLayoutRed = oLayoutObject as LayoutRed;

                            // RED領域設定のコンバート
                            TELRIVIA.MLV5.Common.Design.Data.RedArea oRedArea = this.ConvertDesignObjectRed(oLayoutRed);

                            // 高さが 0
                            if (oRedArea.Height <= 0)
                            {
                                // 警告ログを出力
                                OutputWarningLog(GetString("W_LayoutRed.log"));
                                // Only the height of the RED area is checked. A zero-height area
                                // is dropped with a warning.
                                return null;
                            }

                            // デザインデータの単体オブジェクト定義を戻します
                            return oRedArea;
                        }
                    // デジタル捺印：未実装
                    case LayoutObjectTypes.DigitalMark:
                        {
                            // 変換エラー
                            throw new MLConverterErrorException("MLConverterErrorException.ConvertDesignObjectDigitalMark");
                        }
                    // 不正値
                    default:
                        {
                            // 変換エラー
                            throw new MLConverterErrorException("MLConverterErrorException.ConvertDesignObjectObjectType");
                        }
                }
            }
            finally
            {
                // ログ出力項目情報
                m_oLogoutItemInfo.ConvertObjectTypes = ConvertObjectTypes.None;                 // データ種別
            }
        }

        /// <summary>
        /// 文字列のコンバートを行います。
        /// </summary>
        /// <param name="oLayoutString">レイアウトファイルの文字列定義</param>
        /// <returns>デザインデータの文字列定義</returns>
        private TELRIVIA.MLV5.Common.Design.Data.Text ConvertDesignObjectText(LayoutString oLayoutString)
        {
            // デザインデータの文字列定義
            TELRIVIA.MLV5.Common.Design.Data.Text oText = new TELRIVIA.MLV5.Common.Design.Data.Text();

            // 単体オブジェクト定義
            oText.Name = string.Empty;
            // This and the next two conversions throw MLConverterErrorException on an enum value
            // they do not map. An invalid rotation, colour or printable setting therefore aborts
            // the text conversion.
            oText.Rotation = ConvertRotation(oLayoutString.Rotation);
            // Only black and red are accepted as print colours.
            oText.PrintColor = ConvertPrintColor(oLayoutString.PrintColor);
            // Condition and Tax both become the Condition print mode. That mode triggers the
            // print-condition conversion further down.
            oText.PrintMode = ConvertPrintMode(oLayoutString.Printable);
            // Whether the object stays movable with the mouse is copied as is.
            oText.CanMouseOperation = oLayoutString.MouseUnlock;

            // データ種別
            oText.DataType = ConvertDataType(oLayoutString.DataType);

            // 変数関連
            oText.VariableReference = EnumVariableReference.Local;
            // These local-reference defaults stay in place for fixed texts and for variable texts
            // whose input type matches none of the cases below.
            oText.VariableNumber = new VariableNumber();
            // Empty prefix and suffix are the defaults. They are only replaced in the start/stop
            // branch for variable texts without a check digit.
            oText.VariablePrefix = string.Empty;
            // See the prefix default above.
            oText.VariableSuffix = string.Empty;

            // フォント種別
            oText.FontType = this.CovertFontType(oLayoutString.FontKind, m_oPrinterObject);

            // 文字列定義
            oText.HasAreaDefinition = false;
            // Windows-font text is decoded from the raw FixedByteText bytes, using the code page
            // derived from the font's GDI character set. Other font types use FixedString
            // directly. Both paths then normalise line breaks to CRLF.
            if (oText.FontType == EnumFontType.Windows)
            {
                // 貼り付け文字列
                oText.PasteText = ConvertPasteText(ConvertEncodingText(oLayoutString.FixedByteText, oLayoutString.WindowsFont.LogFontCharSet));
            }
            else
            {
                // 貼り付け文字列
                oText.PasteText = ConvertPasteText(oLayoutString.FixedString);
            }

            // 座標
            this.ConvertPosition(oLayoutString, oText);

            // 印刷モードが印刷条件の場合
            if (oText.PrintMode == EnumPrintMode.Condition)
            {
                // 印刷条件設定のコンバート
                DesignObject oDesignObject = oText;
                // A DesignObject local is needed because a ref argument must have exactly the
                // parameter's declared type. A variable typed Text cannot be passed where ref
                // DesignObject is expected.
                this.ConvertPrintConditionSettings(oLayoutString, ref oDesignObject);
            }
            // データ種別が可変の場合
            if (oText.DataType == EnumDataType.Variable)
            {
                // 自動入力タイプ
                switch (oLayoutString.InputType)
                {
                    // 通常
                    case LayoutInputTypes.Normal:
                        {
                            // 参照先と変数番号
                            oText.VariableReference = ConvertVariableReference(oLayoutString.VariableType);
                            // For normal input, the reference location and variable number both
                            // come from the layout's own variable type and number.
                            oText.VariableNumber = ConvertVariableNumber(oLayoutString.VariableType, oLayoutString.VariableNo);
                        }
                        // 処理終了
                        break;

                    // レイアウト名
                    case LayoutInputTypes.LayoutName:
                        {
                            // 参照先と変数番号
                            oText.VariableReference = EnumVariableReference.Local;
                            // For layout-name input, the number comes from GetLayoutNameNo and is
                            // always treated as local, whatever the layout's variable type says.
                            oText.VariableNumber = ConvertVariableNumber(ReferenceLocationTypes.Local, GetLayoutNameNo());
                        }
                        // 処理終了
                        break;

                    // 総発行枚数
                    case LayoutInputTypes.TotalSheetCount:
                        {
                            // 参照先と変数番号
                            oText.VariableReference = EnumVariableReference.Local;
                            // The total sheet count is bound the same way, using the number from
                            // GetTotalSheetCountNo.
                            oText.VariableNumber = ConvertVariableNumber(ReferenceLocationTypes.Local, GetTotalSheetCountNo());
                        }
                        // 処理終了
                        break;
                }
            }

            // フォント種別によって処理を分岐
            if (oText.FontType == EnumFontType.Windows)
            {
                // This flag starts true so that it is definitely assigned for the second condition
                // below, even when the GDI branch is skipped. When the option is not GDI, the
                // first operand of that condition already makes it true.
                bool bUseGdiPlus = true;

                // GDI+情報出力方法がGDI+の場合
                if (TELRIVIA.MLV5.MLConvert.Manager.App.OptionData.Design.WindowsFontInfoOutputMethod == EnumWindowsFontInfoOutputMethod.GDI)
                {
                    // The GDI settings are attached before they are filled. If conversion then
                    // reports false, the WindowsFontSettings block below replaces
                    // FontTypeSettings.
                    WindowsFontGDISettings oWindowsFontGDISettings = new WindowsFontGDISettings();
                    // See the note above: these settings may be replaced if GDI conversion is not
                    // used.
                    oText.FontTypeSettings = oWindowsFontGDISettings;
                    // The converter fills the settings and reports through bUseGdiPlus whether the
                    // GDI settings can be used for this text.
                    this.ConvertWindowsFontGDISettings(oLayoutString, ref oWindowsFontGDISettings, out bUseGdiPlus);
                    // Only on success does the font type become WindowsGDI. Otherwise it stays
                    // Windows and falls through to the plain Windows settings.
                    if (bUseGdiPlus)
                    {
                        // フォント種別
                        oText.FontType = EnumFontType.WindowsGDI;
                    }
                }
                // GDI情報出力方法がGDIの場合またはご使用しない場合
                if (TELRIVIA.MLV5.MLConvert.Manager.App.OptionData.Design.WindowsFontInfoOutputMethod != EnumWindowsFontInfoOutputMethod.GDI || !bUseGdiPlus)
                {
                    // WindowsFont設定
                    WindowsFontSettings oWindowsFontSettings = new WindowsFontSettings();
                    // This branch runs when the option is not GDI, or when GDI conversion was
                    // declined. Any GDI settings attached earlier are overwritten here.
                    oText.FontTypeSettings = oWindowsFontSettings;
                    // The Windows font values are filled from the layout string before the
                    // vertical adjustment below reads IsVertical.
                    this.ConvertWindowsFontSettings(oLayoutString, ref oWindowsFontSettings);
                    // For vertical text, 90 is added to whatever angle the converter produced. For
                    // example, an angle of 0 becomes 90 and 90 becomes 180.
                    if (oWindowsFontSettings.IsVertical)
                    {
                        // The addition is not wrapped, so an angle of 270 becomes 360.
                        oWindowsFontSettings.Angle = oWindowsFontSettings.Angle + 90;
                    }

                    // Windows フォントの配置調整
                    SetOffsetWindowsFont(oLayoutString, oText);
                }
            }
            else
            {
                // Printer-font texts start with PrinterFontSettings attached. If those cannot be
                // converted, a substitute Windows font replaces them.
                PrinterFontSettings oPrinterFontSettings = new PrinterFontSettings();
                // This object is replaced in the fallback below when conversion fails.
                oText.FontTypeSettings = oPrinterFontSettings;

                // A false result means the printer font could not be carried over. The text is
                // then rendered with a Windows font taken from the matching printer font
                // definition.
                if (!this.ConvertPrinterFontSettings(oLayoutString, ref oPrinterFontSettings))
                {
                    // This is the printer-file font entry. It supplies the font type and the name
                    // used in the warning.
                    PrinterFont oPinterFont;
                    // This is the common printer font. Its LogFont supplies the substitute Windows
                    // face names.
                    TELRIVIA.MLV5.Common.Printer.Font oPrinterFont;
                    // If neither font can be found for the layout's font kind, there is no
                    // substitute, and the text conversion aborts.
                    if (!this.FindPinterFont(oLayoutString.FontKind, out oPinterFont, out oPrinterFont))
                    {
                        // 変換エラー
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertDesignObjectTextAlternativeWindowsFont");
                    }

                    // Windows フォント名
                    string sWindowsFontName;
                    // Proportional layout text picks the proportional face name. Fixed-pitch text
                    // picks the regular one.
                    if (oLayoutString.Proportional)
                    {
                        // See the note above: this is the proportional face name.
                        sWindowsFontName = oPrinterFont.LogFont.FaceNameProportional;
                    }
                    else
                    {
                        // See the note above: this is the regular face name.
                        sWindowsFontName = oPrinterFont.LogFont.FaceName;
                    }
                    // The substitute starts from default Windows font settings. Only the name and,
                    // for outline fonts, the size are changed.
                    WindowsFontSettings oWindowsFontSettings = WindowsFontSettings.CreateDefaultDataInstance();
                    // The chosen face name is set on the default settings.
                    oWindowsFontSettings.FontName = sWindowsFontName;
                    // Only the four outline font types carry a size over. Other printer fonts keep
                    // the default height and width.
                    if (oPinterFont.FontType == FontTypes.OutlineFixed ||
                        oPinterFont.FontType == FontTypes.OutlineProportional ||
                        oPinterFont.FontType == FontTypes.OutlineHorizontalKanji ||
                        oPinterFont.FontType == FontTypes.OutlineVerticalKanji)
                    {
                        // Windows フォントの文字高さ文字間隔
                        oWindowsFontSettings.FontHeight = TELRIVIA.MLV5.Common.Design.Library.MmToInch(oLayoutString.OutlineFontHeight) * 72;
                        // Millimetres are converted to points: inches times 72. For example, 3.5
                        // mm is about 0.138 in, which gives about 9.9 pt; width is converted the
                        // same way.
                        oWindowsFontSettings.FontWidth = TELRIVIA.MLV5.Common.Design.Library.MmToInch(oLayoutString.OutlineFontWidth) * 72;
                    }
                    // The font type is switched to Windows, so later code treats this text as a
                    // Windows-font text.
                    oText.FontType = EnumFontType.Windows;
                    // The substitute settings replace the PrinterFontSettings attached earlier.
                    oText.FontTypeSettings = oWindowsFontSettings;

                    // 固定か変数か
                    if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
                    {
                        // 警告ログを出力
                        OutputWarningLog(string.Format(GetString("W_AlternativeFontFixed.log"), oPinterFont.Name, sWindowsFontName));
                    }
                    else
                    {
                        // 警告ログを出力
                        OutputWarningLog(string.Format(GetString("W_AlternativeFontVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName, oPinterFont.Name, sWindowsFontName));
                    }
                }
            }

            // チェックジット自動設定
            if (oLayoutString.AutoCheckDigit)
            {
                // 文字列定義領域のチェックデジットタイプ
                oText.CheckDigitType = ConvertCheckDigitType(oLayoutString.CheckDigitSettings.CheckDigitType);

                // 文字列定義領域のチェックデジット自動設定オブジェクト
                CdAutomaticSettings oCdAutomaticSettingsObject = new CdAutomaticSettings();
                // The check-digit details are copied into a fresh settings object through a ref
                // parameter before it is attached to the text.
                MLFileConverter.ConvertCdAutomaticSettings(oLayoutString.CheckDigitSettings, ref oCdAutomaticSettingsObject);
                // The filled settings object is attached to the text.
                oText.CdAutomaticSettings = oCdAutomaticSettingsObject;
            }
            else
            {
                // Setting None also steers the start/stop logic below. A variable text then gets
                // prefix and suffix; any other text is cleared with a warning.
                oText.CheckDigitType = EnumCheckDigitType.None;
            }

            // 自動開始/停止するかどうか
            if (oLayoutString.AutoStartStopBehavior == AutoStartStopBehaviors.Addition)
            {
                // 文字列定義領域のチェックデジットタイプが
                // CODABAR(NW-7)のチェックデジットの場合
                if (oText.CheckDigitType == EnumCheckDigitType.CODABAR_NW7_MOD16 ||
                    oText.CheckDigitType == EnumCheckDigitType.CODABAR_NW7_7DR ||
                    oText.CheckDigitType == EnumCheckDigitType.CODABAR_NW7_7DSR ||
                    oText.CheckDigitType == EnumCheckDigitType.CODABAR_NW7_9DR ||
                    oText.CheckDigitType == EnumCheckDigitType.CODABAR_NW7_9DSR)
                {
                    // 開始文字のコンバート
                    oText.StartChar = ConvertCodarbarStartStop(oLayoutString.AutoStartCharacter);
                    // An empty result from a non-empty start character means it has no Codabar
                    // mapping. The text keeps the empty value, and a warning is logged. An empty
                    // input gives no warning.
                    if (!string.IsNullOrEmpty(oLayoutString.AutoStartCharacter) && string.IsNullOrEmpty(oText.StartChar))
                    {
                        // 固定か変数か
                        if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
                        {
                            // 警告ログを出力
                            OutputWarningLog(GetString("W_TextCheckDigitTypeStartCharFixed.log"));
                        }
                        else
                        {
                            // 警告ログを出力
                            OutputWarningLog(string.Format(GetString("W_TextCheckDigitTypeStartCharVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName));
                        }
                    }

                    // 終了文字のコンバート
                    oText.StopChar = ConvertCodarbarStartStop(oLayoutString.AutoStopCharacter);
                    // The stop character gets the same unmapped-value check and warning as the
                    // start character.
                    if (!string.IsNullOrEmpty(oLayoutString.AutoStopCharacter) && string.IsNullOrEmpty(oText.StopChar))
                    {
                        // 固定か変数か
                        if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
                        {
                            // 警告ログを出力
                            OutputWarningLog(GetString("W_TextCheckDigitTypeStopCharFixed.log"));
                        }
                        else
                        {
                            // 警告ログを出力
                            OutputWarningLog(string.Format(GetString("W_TextCheckDigitTypeStopCharVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName));
                        }
                    }
                }
                // 文字列定義領域のチェックデジットタイプが
                // CODE39のチェックデジットの場合
                else if (oText.CheckDigitType == EnumCheckDigitType.CODE39_MOD43)
                {
                    // 文字列スタート文字と文字列終了文字がスタート文字:*または終了文字:* 場合
                    string[] sArray = { "*" };
                    // For Code 39 check digits, the only start or stop character kept is "*". Any other
                    // non-empty value is cleared and logged.
                    oText.StartChar = oLayoutString.AutoStartCharacter;
                    // Only "*" is kept for Code 39. For example, "A" is cleared and logged, while
                    // "*" or an empty string passes silently.
                    if (!string.IsNullOrEmpty(oText.StartChar) && !sArray.Contains(oText.StartChar))
                    {
                        // The start character is cleared when it is not "*".
                        oText.StartChar = string.Empty;

                        // 固定か変数か
                        if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
                        {
                            // 警告ログを出力
                            OutputWarningLog(GetString("W_TextCheckDigitTypeStartCharFixed.log"));
                        }
                        else
                        {
                            // 警告ログを出力
                            OutputWarningLog(string.Format(GetString("W_TextCheckDigitTypeStartCharVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName));
                        }
                    }
                    // The stop character gets the same "*"-only rule as the start character.
                    oText.StopChar = oLayoutString.AutoStopCharacter;
                    // As with the start character, a non-empty value other than "*" is cleared
                    // with a warning.
                    if (!string.IsNullOrEmpty(oText.StopChar) && !sArray.Contains(oText.StopChar))
                    {
                        // The stop character is cleared when it is not "*".
                        oText.StopChar = string.Empty;

                        // 固定か変数か
                        if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
                        {
                            // 警告ログを出力
                            OutputWarningLog(GetString("W_TextCheckDigitTypeStopCharFixed.log"));
                        }
                        else
                        {
                            // 警告ログを出力
                            OutputWarningLog(string.Format(GetString("W_TextCheckDigitTypeStopCharVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName));
                        }
                    }
                }
                // 文字列定義領域のチェックデジットタイプが
                // なし、かつデータ種別が可変の場合
                else if (oText.CheckDigitType == EnumCheckDigitType.None && oText.DataType == EnumDataType.Variable)
                {
                    // Without a check digit, a variable text gets the start and stop characters as
                    // a prefix and suffix on the variable value. StartChar and StopChar are not
                    // assigned in this branch.
                    oText.VariablePrefix = oLayoutString.AutoStartCharacter;
                    // The stop character becomes the variable's suffix.
                    oText.VariableSuffix = oLayoutString.AutoStopCharacter;
                }
                // それ以外
                else
                {
                    // Any other combination drops both characters. The combined warning is logged
                    // whenever this branch is reached, even if both characters were empty.
                    oText.StartChar = string.Empty;
                    // The stop character is cleared along with the start character.
                    oText.StopChar = string.Empty;

                    // 固定か変数か
                    if (m_oLogoutItemInfo.LayoutObjectDataTypes == DataTypes.Fixed)
                    {
                        // 警告ログを出力
                        OutputWarningLog(GetString("W_TextCheckDigitTypeStartStopCharFixed.log"));
                    }
                    else
                    {
                        // 警告ログを出力
                        OutputWarningLog(string.Format(GetString("W_TextCheckDigitTypeStartStopCharVariable.log"), m_oLogoutItemInfo.LayoutObjectVariableName));
                    }
                }
            }
            else
            {
                // When start/stop addition is off, both characters are cleared. The prefix and
                // suffix keep their empty defaults.
                oText.StartChar = string.Empty;
                // The stop character is cleared together with the start character.
                oText.StopChar = string.Empty;
            }
            // The text is returned to ConvertDesignObject, which applies the empty paste-text
            // check.
            return oText;
        }


        #region 共通領域

        /// <summary>
        /// 座標のコンバートを行います。
        /// </summary>
        /// <param name="oLayoutObject">レイアウトファイルオブジェクト</param>
        /// <param name="oDesignObject">デザインデータオブジェクト</param>
        private void ConvertPosition(LayoutObject oLayoutObject, DesignObject oDesignObject)
        {
            // 座標系単位mmをドットに変換
            oDesignObject.X = m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutObject.PositionX);
            // Both axes are converted from millimetres to dots by the current printer's device.
            // The result therefore depends on that device's resolution.
            oDesignObject.Y = m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutObject.PositionY);

            // 相対座標が指定されている場合
            if (oLayoutObject.PositionType == PositionTypes.Relative)
            {
                // 警告ログを出力
                OutputWarningLog(string.Format(GetString("W_RelativePosition.log"), GetLayoutObjectTypeString(m_oLogoutItemInfo.LayoutObjectTypes)));
            }
        }

        /// <summary>
        /// 回転方向のコンバートを行います。
        /// </summary>
        /// <param name="eRotationTypes">回転方向の設定</param>
        /// <returns>回転方向の定義</returns>
        private static EnumRotation ConvertRotation(RotationTypes eRotationTypes)
        {
            // Each of the four quarter-turn rotations maps one to one. Any other value throws.
            switch (eRotationTypes)
            {
                // 0度回転
                case RotationTypes.Rotation0: return EnumRotation.Rotation0;
                // 90度回転
                case RotationTypes.Rotation90: return EnumRotation.Rotation90;
                // 180度回転
                case RotationTypes.Rotation180: return EnumRotation.Rotation180;
                // 270度回転
                case RotationTypes.Rotation270: return EnumRotation.Rotation270;
                // 不正値
                default:
                    {
                        // 変換エラー
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertRotation");
                    }
            }
        }

        /// <summary>
        /// 印字色のコンバートを行います。
        /// </summary>
        /// <param name="ePrintColors">印字色の定義</param>
        /// <returns>印字色の定義</returns>
        private static EnumPrintColor ConvertPrintColor(PrintColors ePrintColors)
        {
            // Each of the two colours maps one to one. Any other value throws.
            switch (ePrintColors)
            {
                // 黒色
                case PrintColors.Black: return EnumPrintColor.Black;
                // 赤色
                case PrintColors.Red: return EnumPrintColor.Red;
                // 不正値
                default:
                    {
                        // 変換エラー
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertPrintColor");
                    }
            }
        }

        /// <summary>
        /// 貼り付け文字列のコンバートを行います。
        /// </summary>
        /// <param name="sPasteText">貼り付け文字列</param>
        /// <returns>貼り付け文字列</returns>
        private static string ConvertPasteText(string sPasteText)
        {
            // 改行コードを置換する前処理
            sPasteText = sPasteText.Replace("\r\n", "\r");
            // First collapsing CRLF to CR keeps the second replace from doubling pairs. For
            // example, "a\r\nb\rc" becomes "a\rb\rc" and then "a\r\nb\r\nc". A lone LF is left
            // unchanged, and a null input throws on Replace.
            sPasteText = sPasteText.Replace("\r", "\r\n");
            // The text is returned with every CR now followed by LF.
            return sPasteText;
        }

        /// <summary>
        /// エンコーディング変換のコンバートを行います。
        /// </summary>
        /// <param name="nTextByte">レイアウトファイルの文字列定義</param>
        /// <param name="nConvertGdiCharSet">プリンタで有効なフォント文字セットのコードページ</param>
        /// <returns>エンコード文字列</returns>
        private static string ConvertEncodingText(byte[] nTextByte, int nConvertGdiCharSet)
        {
            // The GDI character set is mapped to a Windows code page first. Unknown character sets
            // fall back to Shift-JIS.
            int nCodePage = ConvertGdiCharSetToCodePage(nConvertGdiCharSet);
            // The raw bytes are decoded with that code page's encoding.
            return System.Text.Encoding.GetEncoding(nCodePage).GetString(nTextByte);
        }

        /// <summary>
        /// Maps a GDI LOGFONT character set value to the Windows code page of that script, with
        /// Shift-JIS as the fallback.
        /// </summary>
        private static int ConvertGdiCharSetToCodePage(int nGdiCharSet)
        {
            // The Shift-JIS code page is the result for any character set not listed below.
            System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("shift_jis");
            // This default code page is kept unless one of the listed character sets matches.
            int nCodePage = encoding.CodePage;
            // Each branch compares one GDI character set value. For example, 204 gives 1251 and
            // 128 gives 932. A value such as 2 matches none and keeps the Shift-JIS default.
            if (nGdiCharSet == 0)   //ANSI
                nCodePage = 1252;
            else if (nGdiCharSet == 204)    //ロシア
                nCodePage = 1251;
            else if (nGdiCharSet == 238)    //東欧
                nCodePage = 1250;
            else if (nGdiCharSet == 161)    //Greek
                nCodePage = 1253;
            else if (nGdiCharSet == 162)    //Turkish
                nCodePage = 1254;
            else if (nGdiCharSet == 186)    //Baltic
                nCodePage = 1257;
            else if (nGdiCharSet == 177)    //Hebrew
                nCodePage = 1255;
            else if (nGdiCharSet == 178)    //Arabic
                nCodePage = 1256;
            else if (nGdiCharSet == 128)    //Shift-JIS
                nCodePage = 932;
            else if (nGdiCharSet == 129)    //han
                nCodePage = 949;
            else if (nGdiCharSet == 134)    //GB2312
                nCodePage = 936;
            else if (nGdiCharSet == 136)    //BIG5
                nCodePage = 950;
            else if (nGdiCharSet == 222)    //THAI
                nCodePage = 874;
            // Exactly one code page is returned for every input; no value throws here.
            return nCodePage;
        }

        /// <summary>
        /// 印字可能のコンバートを行います。
        /// </summary>
        /// <param name="ePrintableTypes">印字可能の定義</param>
        /// <returns>印刷モードの定義</returns>
        private static EnumPrintMode ConvertPrintMode(PrintableTypes ePrintableTypes)
        {
            // Hide maps to NotPrint and Printing to Print. Any other printable value throws.
            switch (ePrintableTypes)
            {
                // 印刷可能、マスクの全てに対し
                case PrintableTypes.Condition:
                // Objects printed on a tax condition are converted to print-condition mode just
                // like those on a variable condition. The actual condition is carried over
                // separately in ConvertPrintConditionSettings.
                case PrintableTypes.Tax:
                    {
                        // 印刷条件にコンバートします
                        return EnumPrintMode.Condition;
                    }
                // 印刷不可に対し
                case PrintableTypes.Hide:
                    {
                        // 印刷しないにコンバートします
                        return EnumPrintMode.NotPrint;
                    }
                // 常に印刷に対し
                case PrintableTypes.Printing:
                    {
                        // 常に印刷にコンバートします
                        return EnumPrintMode.Print;
                    }
                // 不正値
                default:
                    {
                        // 変換エラー
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertPrintMode");
                    }
            }
        }

        #endregion
    }
}
