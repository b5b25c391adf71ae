/*
 * Converts one layout string's printer-font settings, and several check-digit and Codabar values,
 * from the older layout and printer file model into the newer settings types.
 * ConvertPrinterFontSettings finds the older font by its number through FindPinterFont, which asks
 * GetPrinterFont for the closest font in the current printer's list. It then rescales the size
 * multipliers when the older head density differs from the printer's dots per mm, and may swap the
 * font through ChangeFont. Font lookups read the shared m_oPrinterObject (older fonts and head
 * density) and m_oPrinter (current PrinterInfo). The enum mappers throw MLConverterErrorException
 * on any value they do not list, which aborts the conversion that called them.
 */
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Markup;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    public partial class MLFileConverter
    {
        /// <summary>
        /// プリンタフォント設定を変換
        /// </summary>
        /// <param name="oLayoutString"></param>
        /// <param name="oSettings"></param>
        private bool ConvertPrinterFontSettings(Telrivia.MultiLabelist.LayoutFile.LayoutString oLayoutString, ref PrinterFontSettings oSettings)
        {
            // oOldFont is the entry from the older printer file and oPrinterFont is its match
            // among the current printer's fonts; FindPinterFont sets both.
            Telrivia.MultiLabelist.PrinterFile.PrinterFont oOldFont;
            TELRIVIA.MLV5.Common.Printer.Font oPrinterFont;

            // フォント乗算値からプリンタインスタンスのフォント情報を取得
            if (!FindPinterFont(oLayoutString.FontKind, out oOldFont, out oPrinterFont))
            {
                // A font number that matches no older font, or an older font with no candidate of
                // its family on the current printer, aborts the whole conversion with an
                // exception; a failed font change further down only returns false.
                throw new MLConverterErrorException("MLConverterErrorException.ConvertPrinterFontSettingsFontNotFound");
            }

            // リスト似させる対象フォント
            string model = oPrinterFont.FontBasic.Model;

            //　フォント乗算値
            System.Drawing.Size size = new System.Drawing.Size(oLayoutString.ScaleFactorX, oLayoutString.ScaleFactorY);

            // フォント変更指定
            bool isChenge = false;

            // 解像度
            int hd = (int)m_oPrinterObject.HeadDensity;

            // プリンタインスタンス
            PrinterInfo oPrinterInfo = m_oPrinter.PrinterInfo;

            // 「プリンタフォント一覧」に対象フォントが記載されていない場合は変更を指定する
            if (!oPrinterInfo.SupportFonts.Any(oElement => { return (oElement.Model == oPrinterFont.FontBasic.Model); }))
            {
                // A model missing from SupportFonts forces a replacement font, and because the
                // else-if below is skipped, the size multipliers stay exactly as the layout gave
                // them.
                isChenge = true;
            }

            // 「プリンタインスタンス解像度」と「L2ファイル解像度」が異なった場合
            else if ((hd > 0) && (hd != oPrinterInfo.Device.Dpm) && (oPrinterFont.FontBasic.Type != EnumFontTypes.Outline) && (oPrinterFont.FontBasic.Type != EnumFontTypes.OutlineKanji))
            {
                // プリンタフォント設定のフォント乗算値を編集
                double l2dpm = hd;
                // Only bitmap fonts with a known head density (greater than 0) are rescaled, while
                // outline types use the mm sizes set further down. Example: head density 8,
                // printer Dpm 12, ratio 1.5; a 2x2 multiplier becomes 3x3 and is kept if ZoomMax
                // is at least 3, but a 1x1 multiplier becomes 1.5x1.5, which is not whole, so the
                // font must change.
                double prdpm = oPrinterInfo.Device.Dpm;
                double sizeHeight = size.Height * (prdpm / l2dpm);
                double sizeWidth = size.Width * (prdpm / l2dpm);

                // フォント乗算値チェック
                if (Math.Round(sizeHeight) == sizeHeight &&
                   sizeHeight <= oPrinterInfo.FontCommand.ZoomMax &&
                   Math.Round(sizeWidth) == sizeWidth &&
                   sizeWidth <= oPrinterInfo.FontCommand.ZoomMax)
                {
                    // The casts lose nothing because both values were just checked to be whole
                    // numbers.
                    size.Height = (int)sizeHeight;
                    size.Width = (int)sizeWidth;
                }
                else
                {
                    // When the rescaled multiplier is fractional or over ZoomMax, size keeps the
                    // layout's original multipliers and a different font is chosen instead.
                    isChenge = true;
                }
            }

            // フォント変更判定
            if (isChenge)
            {
                // L2・OLDフォント情報から値が最小のフォント情報を取得
                TELRIVIA.MLV5.Common.Printer.Font oMinDif = oPrinterFont;

                // ChangeFont gets the current match together with the older head density and the
                // printer's Dpm, and returns either a replacement font or null.
                var oElement =
                    oPrinterInfo.ChangeFont(oMinDif, hd, oPrinterInfo.Device.Dpm);

                if (oElement != null)
                {
                    oPrinterFont = oElement;
                }
                else
                {
                    // Nothing has been written to oSettings yet at this point, so a false return
                    // leaves the caller's settings as they were.
                    return false;
                }
            }

            // 変換情報格納
            oSettings.FontName = oPrinterFont.FontBasic.Model;
            // size holds either the layout's own multipliers or the rescaled ones from the branch
            // above.
            oSettings.FontHeight = size.Height;
            oSettings.FontWidth = size.Width;

            // アウトラインは指定解像度で計算する[mm]を返して印字データ作成時にアウトリン用の[dot]にする。
            SizeF szMmSize = new SizeF();
            // Rounding is to two decimals, half away from zero, so 3.125 mm becomes 3.13 rather
            // than the 3.12 that banker's rounding would give.
            szMmSize.Height = (float)Math.Round(oLayoutString.OutlineFontHeight, 2, MidpointRounding.AwayFromZero);
            szMmSize.Width = (float)Math.Round(oLayoutString.OutlineFontWidth, 2, MidpointRounding.AwayFromZero);

            // MM2Dot uses the current printer's device, so the outline size ends up in that
            // printer's dots and not in the layout's head density.
            oSettings.FontOutlineHeight = m_oPrinter.PrinterInfo.Device.MM2Dot(szMmSize.Height);
            oSettings.FontOutlineWidth = m_oPrinter.PrinterInfo.Device.MM2Dot(szMmSize.Width);

            // アウトラインフォントシェイプ変換
            oSettings.OutlineShape = ConvertOutlineShape(oPrinterFont.IsOutlineFont, oLayoutString.OutlineFontShape);

            // These layout flags are copied directly, but the switch below can still override
            // IsVertical and IsProportional.
            oSettings.IsBold = oLayoutString.Bold;
            oSettings.IsSmoothing = oLayoutString.Smoothing;
            oSettings.IsProportional = oLayoutString.Proportional;
            // Starts as horizontal; only the vertical font types in the switch below set it to
            // true.
            oSettings.IsVertical = false;
            oSettings.IsLineFeed = oLayoutString.CarriageReturnAvailable;
            oSettings.CharPitchType = ConvertCharPitchType(oLayoutString.PitchType);
            oSettings.FixedPitch = m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutString.Pitch);
            oSettings.LineFeedPitch = m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutString.LineFeedPitch);
            // Only the pure kanji types double the count, e.g. LineLength 10 gives 20; the
            // Ank-plus-kanji types keep 10.
            if (oOldFont.FontType == Telrivia.MultiLabelist.PrinterFile.FontTypes.VerticalKanji ||
                oOldFont.FontType == Telrivia.MultiLabelist.PrinterFile.FontTypes.HorizontalKanji)
                oSettings.LineFeedCharNumber = (int)oLayoutString.LineLength * 2;
            else
                oSettings.LineFeedCharNumber = (int)oLayoutString.LineLength;
            oSettings.LineFeedCharLength = m_oPrinter.PrinterInfo.Device.MM2Dot(oLayoutString.LineWidth);

            // The line-feed string is always left empty by this conversion.
            oSettings.LineFeedString = String.Empty;

            // Orientation comes from the older font type, not from the matched printer font; a
            // type not listed keeps the values set above.
            switch (oOldFont.FontType)
            {
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.VerticalKanji:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.VerticalAnkKanji:
                    {
                        oSettings.IsVertical = true;
                        break;
                    }
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.Ank:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.HorizontalKanji:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OcrA:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OcrB:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.HorizontalAnkKanji:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OutlineFixed:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OutlineHorizontalKanji:
                    {
                        oSettings.IsVertical = false;
                        break;
                    }
                // An OutlineProportional font is always proportional, even when the layout's
                // Proportional flag is false.
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OutlineProportional:
                    {
                        oSettings.IsVertical = false;
                        oSettings.IsProportional = true;
                        break;
                    }
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OutlineVerticalKanji:
                    {
                        oSettings.IsVertical = true;
                        break;
                    }
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.WindowsFont:
                    {
                        // Windows fonts cannot be converted into printer-font settings, so
                        // the whole conversion stops with an error.
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertPrinterFontSettings"); // レイアウト定義ファイルオブジェクトのコンバート中にエラーが発生しました。
                    }
            }

            // true means every field of oSettings was filled from this layout string.
            return true;
        }

        /// <summary>
        /// プリンタフォントを取得する
        /// </summary>
        /// <param name="nFontKind">フォント乗数値</param>
        /// <returns>プリンタフォントが見つかった場合はtrue</returns>
        private bool FindPinterFont(int nFontKind, out Telrivia.MultiLabelist.PrinterFile.PrinterFont oOldFont, out TELRIVIA.MLV5.Common.Printer.Font oNewFont)
        {
            // Both outputs start as null, so each false return hands back two nulls.
            oOldFont = null;
            oNewFont = null;

            // L2内フォント一覧からフォント乗数値が一致するフォントを探索
            foreach (Telrivia.MultiLabelist.PrinterFile.PrinterFont oPrinterFont in m_oPrinterObject.Fonts.Items)
            {
                // The first font with the number wins; later entries with the same number are
                // ignored.
                if (oPrinterFont.No == nFontKind) { oOldFont = oPrinterFont; break; }
            }

            if (oOldFont == null)
            {
                // No older font carries the requested number.
                return false;
            }

            // 見つかったフォント△より必要情報を取得
            oNewFont = GetPrinterFont(oOldFont);

            // GetPrinterFont returns null when the filtered family is empty or the font type is
            // outside its switches, such as WindowsFont.
            if (oNewFont == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Printer最適フォント取得
        /// L2内フォント一覧とPrinter内フォント一覧とで差が少ないフォントを取得
        /// </summary>
        /// <param name="oPrinterFont">L2内フォント一覧フォント</param>
        /// <returns>差が少ないフォント情報(見つからない場合はNull)</returns>
        private TELRIVIA.MLV5.Common.Printer.Font GetPrinterFont(Telrivia.MultiLabelist.PrinterFile.PrinterFont oPrinterFont)
        {
            // Stays null unless one of the per-type rules below picks a candidate.
            TELRIVIA.MLV5.Common.Printer.Font oMinDif = null;

            // 引数のフォント情報を設定
            string sFontName = oPrinterFont.Name;
            // The face name is used only by the Ank/OCR rules, for the prefix test and the exact
            // face-name filters.
            string sFontFaceName = oPrinterFont.LogFontSetting.lfFaceName;
            // The older font's height and width are the target that candidate sizes are compared
            // against.
            int nFontHeight = oPrinterFont.FontSize.Height;
            int nFontWidth = oPrinterFont.FontSize.Width;

            // プリンタインスタンス
            TELRIVIA.MLV5.Common.Printer.PrinterInfo oPrinterInfo = m_oPrinter.PrinterInfo;
            // GetFontItem reads a candidate's Item as PrinterFont with an as-cast, and the size
            // and command comparisons below use it.
            Func<TELRIVIA.MLV5.Common.Printer.Font, TELRIVIA.MLV5.Common.Printer.PrinterFont> GetFontItem = (oFont) => { return oFont.Item as TELRIVIA.MLV5.Common.Printer.PrinterFont; };

            // フォント属性中の以下のタイプに限定する
            List<TELRIVIA.MLV5.Common.Printer.Font> lstPrinterFonts = new List<TELRIVIA.MLV5.Common.Printer.Font>();

            // フォント属性毎にフォントリストを抽出
            switch (oPrinterFont.FontType)
            {
                // This first switch only narrows the printer's fonts to the family that matches
                // the older type; any type not listed leaves the list empty.
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.Ank:
                    {
                        lstPrinterFonts = oPrinterInfo.Fonts.Where(oFont => oFont.FontBasic.Type == TELRIVIA.MLV5.Common.Printer.EnumFontTypes.Ank).ToList();
                        break;
                    }
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OcrA:
                    {
                        lstPrinterFonts = oPrinterInfo.Fonts.Where(oFont => oFont.FontBasic.Type == TELRIVIA.MLV5.Common.Printer.EnumFontTypes.OcrA).ToList();
                        break;
                    }
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OcrB:
                    {
                        lstPrinterFonts = oPrinterInfo.Fonts.Where(oFont => oFont.FontBasic.Type == TELRIVIA.MLV5.Common.Printer.EnumFontTypes.OcrB).ToList();
                        break;
                    }

                case Telrivia.MultiLabelist.PrinterFile.FontTypes.HorizontalKanji:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.VerticalKanji:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.HorizontalAnkKanji:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.VerticalAnkKanji:
                    {
                        // All four kanji variants share the Kanji family; orientation plays no
                        // part in the filter.
                        lstPrinterFonts = oPrinterInfo.Fonts.Where(oFont => oFont.FontBasic.Type == TELRIVIA.MLV5.Common.Printer.EnumFontTypes.Kanji).ToList();
                        break;
                    }
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OutlineFixed:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OutlineProportional:
                    {
                        // Both outline types filter to the Outline family, so fixed and
                        // proportional outline fonts compete in the same list.
                        lstPrinterFonts = oPrinterInfo.Fonts.Where(oFont => oFont.FontBasic.Type == TELRIVIA.MLV5.Common.Printer.EnumFontTypes.Outline).ToList();
                        break;
                    }
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OutlineHorizontalKanji:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OutlineVerticalKanji:
                    {
                        // Outline kanji, horizontal or vertical, filters to the OutlineKanji
                        // family.
                        lstPrinterFonts = oPrinterInfo.Fonts.Where(oFont => oFont.FontBasic.Type == TELRIVIA.MLV5.Common.Printer.EnumFontTypes.OutlineKanji).ToList();
                        break;
                    }
            }

            // フォント属性毎にマッチング判定
            switch (oPrinterFont.FontType)
            {
                // Ank and OCR use a cascade, and each step runs only while oMinDif is still null:
                // exact description command, then the command's first comma field, then a unique
                // exact size, then face name, then model name among size matches, then nearest
                // size.
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.Ank:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OcrA:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OcrB:
                    // 参照24323/24445対応  09/05/29▼
                    // プリンタインスタンスフォント情報のコマンド欄が一致するフォント情報を探す
                    if (oMinDif == null && oPrinterFont.DescriptionAvailable)
                    {
                        // The exact command text match is tried first, and the first hit in list
                        // order wins.
                        oMinDif = lstPrinterFonts.Where(oFont => GetFontItem(oFont).DescriptionCommand == oPrinterFont.DescriptionCommand).FirstOrDefault();
                        if (oMinDif == null)
                        {
                            // The fallback compares only the text before the first comma, e.g.
                            // "X,1" matches "X,2"; both commands must be non-empty.
                            oMinDif = lstPrinterFonts.Where(oFont => !string.IsNullOrEmpty(GetFontItem(oFont).DescriptionCommand)
                                    && !string.IsNullOrEmpty(oPrinterFont.DescriptionCommand) && GetFontItem(oFont).DescriptionCommand.Split(',')[0] == oPrinterFont.DescriptionCommand.Split(',')[0]).FirstOrDefault();
                        }
                        // 参照24323/24445対応  09/05/29▲
                    }

                    // プリンタインスタンスフォント情報の幅/高が一致するフォントを探す
                    IEnumerable<TELRIVIA.MLV5.Common.Printer.Font> lstTmp = null;
                    if (oMinDif == null)
                    {
                        // Exact size matches are kept in lstTmp because the face-name and model
                        // steps below search inside them.
                        lstTmp = lstPrinterFonts.Where(oFont => GetFontItem(oFont).Height == nFontHeight && GetFontItem(oFont).Width == nFontWidth);
                        // 参照No.34857対応  09/09/28▼
                        if (lstTmp != null && lstTmp.Count() == 1)
                        {
                            // 複数該当時は誤ったフォントを選択する可能性を防ぐため1件時のみ編集
                            oMinDif = lstTmp.First();
                        }
                        // 参照No.34857対応  09/09/28▲
                    }

                    // 【FaceName】属性にて、「SPF」で始まるフォントにリストを絞る
                    CompareInfo oCompareInfo = System.Windows.Application.Current.Dispatcher.Thread.CurrentCulture.CompareInfo;
                    // IgnoreCase and IgnoreWidth let the prefix test accept lower-case and
                    // full-width forms; the culture is read from the current WPF application's
                    // dispatcher thread.
                    CompareOptions coption = CompareOptions.IgnoreCase | CompareOptions.IgnoreWidth;

                    // isSPF is true only when a face name is present and starts with "SPF" under
                    // the options above.
                    bool isSPF = (!string.IsNullOrEmpty(sFontFaceName) && oCompareInfo.IsPrefix(sFontFaceName, "SPF", coption));

                    // 参照No.35015/35110対応   09/10/01
                    // ファンクションのストローク等最小フォントがPOPフォントを参照する場合
                    // SPFとPOPを同時に検索してしまう為  SPF指定の場合POPは無効として処理する
                    if (isSPF && !string.IsNullOrEmpty(sFontName) && oCompareInfo.IsPrefix(sFontName, "POP", coption))
                    {
                        // When the name also starts with "POP", the face-name steps below are
                        // turned off for this font.
                        isSPF = false;
                    }

                    // lstFontFace stays null unless isSPF, and the nearest-size step below then
                    // falls back to the whole family list.
                    IEnumerable<TELRIVIA.MLV5.Common.Printer.Font> lstFontFace = null;
                    if (oMinDif == null)
                    {
                        if (isSPF)
                        {
                            // The face name is searched among the exact size matches if any exist,
                            // otherwise in the whole family; here the face name must equal the
                            // candidate's exactly, case included.
                            lstFontFace = (lstTmp != null && lstTmp.Count() > 0 ? lstTmp : lstPrinterFonts).Where(oFont => oFont.LogFont.FaceName == sFontFaceName);
                        }

                        // A single face-name match is taken; none or several fall through to the
                        // model-name step.
                        if (lstFontFace != null && lstFontFace.Count() == 1)
                        {
                            oMinDif = lstFontFace.First();
                        }
                        else if (lstTmp != null && lstTmp.Count() > 0)
                        {
                            // 参照No.34857対応  09/09/28▼
                            // フォント名の部分一致とフォントの幅/高が一致するフォント情報の共通部分から一番近いサイズのフォント情報を取得
                            string[] sPrinterFontNameSplit = sFontName.Split('(', ')');
                            // The name is cut at parentheses, e.g. "ABC(12)" splits to "ABC", "12"
                            // and "", and only the first part is compared with each candidate's
                            // Model.
                            if (sPrinterFontNameSplit.Length > 0)
                            {
                                oMinDif = lstTmp.FirstOrDefault(o => sPrinterFontNameSplit[0] == o.FontBasic.Model);
                            }
                            if (oMinDif == null)
                            {
                                // When no model name matches, the first exact size match in list
                                // order is used.
                                oMinDif = lstTmp.First();
                            }
                            // 参照No.34857対応  09/09/28▲
                        }
                    }

                    // Still unmatched: candidates are ranked by squared distance in height and
                    // width.
                    if (oMinDif == null)
                    {
                        // Face-name matches are ranked if there are any, otherwise the whole
                        // family list.
                        IEnumerable<TELRIVIA.MLV5.Common.Printer.Font> lstFontName =
                                (lstFontFace != null && lstFontFace.Count() > 0 ? lstFontFace : lstPrinterFonts);

                        //小さい順
                        var lstSmall = lstFontName.OrderBy(oFont => (Math.Pow(GetFontItem(oFont).Height - nFontHeight, 2) + Math.Pow(GetFontItem(oFont).Width - nFontWidth, 2)));

                        //【FaceName】属性に一致するフォントがあるか
                        if (isSPF && lstSmall != null)
                        {
                            // For SPF face names, the nearest candidate whose face name matches
                            // exactly is preferred over a nearer one that does not match.
                            var lstFont = lstSmall.Where(oFont => oFont.LogFont.FaceName == sFontFaceName);
                            if (lstFont != null && lstFont.Count() > 0)
                            {
                                oMinDif = lstFont.First();
                            }
                        }

                        // OrderBy is stable, so ties keep list order. Example: target 24x24,
                        // candidates 24x30 (distance 36) and 20x20 (distance 32); 20x20 is chosen.
                        if (oMinDif == null && lstSmall != null && lstSmall.Count() > 0)
                        {
                            oMinDif = lstSmall.First();
                        }
                    }

                    break;
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.HorizontalKanji:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.VerticalKanji:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.HorizontalAnkKanji:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.VerticalAnkKanji:
                    // プリンタインスタンスフォント情報の幅/高の差が最も少ないフォントを探す
                    foreach (TELRIVIA.MLV5.Common.Printer.Font oElement in lstPrinterFonts)
                    {
                        // The first font of the family seeds the search, so a non-empty family
                        // always yields a result.
                        if (oMinDif == null)
                        {
                            oMinDif = oElement;
                        }
                        else    // プリンタインスタンスフォントの１つ前のフォント情報が格納されているフォント情報より小さい場合
                        {
                            // r is the distance of the current best and c that of the candidate,
                            // both as a sum of squared height and width differences.
                            double r = Math.Pow(GetFontItem(oMinDif).Height - nFontHeight, 2) + Math.Pow(GetFontItem(oMinDif).Width - nFontWidth, 2);
                            double c = Math.Pow(GetFontItem(oElement).Height - nFontHeight, 2) + Math.Pow(GetFontItem(oElement).Width - nFontWidth, 2);

                            // Keeping the current best when r equals c means the earlier font in
                            // list order wins ties. Example: target 16x16; 16x24 gives 64 and
                            // 12x12 gives 32, so 12x12 replaces it.
                            if (r <= c)
                            {
                                continue;
                            }
                            else
                            {
                                oMinDif = oElement;
                            }
                        }
                    }
                    break;
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OutlineFixed:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OutlineProportional:
                    // フォント情報のインデックスが0の情報を取得
                    if (lstPrinterFonts.Count > 0)
                    {
                        // Outline fonts take the first font of their family without any size test,
                        // because their size comes from the layout's mm values; an empty family
                        // gives null.
                        oMinDif = lstPrinterFonts[0];
                    }
                    break;

                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OutlineHorizontalKanji:
                case Telrivia.MultiLabelist.PrinterFile.FontTypes.OutlineVerticalKanji:
                    // フォント情報のインデックスが0の情報を取得
                    if (lstPrinterFonts.Count > 0)
                    {
                        // Outline kanji follows the same rule: first font of the family, or null
                        // when there is none.
                        oMinDif = lstPrinterFonts[0];
                    }
                    break;
            }

            // フォント情報を返す
            return oMinDif;
        }

        /// <summary>
        /// Windowsフォント属性のカルチャを取得
        /// </summary>
        /// <param name="sFontName">取得対象のフォント名</param>
        /// <returns>Windowsフォント属性のカルチャ</returns>
        private string GetWindowsFontCaluture(string sFontName)
        {
            // 現在のカルチャから言語情報を取得
            XmlLanguage oLanguage = XmlLanguage.GetLanguage(TELRIVIA.MLV5.MLConvert.Manager.App.CultureName);
            // Counts the font families whose name under the app culture's language equals
            // sFontName exactly, with a case-sensitive string comparison.
            int nFontItems = TELRIVIA.MLV5.Common.App.Data.WindowsFontTypeFaces.GetInstance().FontFamilies
                                                .Where(oItem => oItem.FamilyNames.ContainsKey(oLanguage) && oItem.FamilyNames[oLanguage].Equals(sFontName))
                                                .Select(oItem => oItem.FamilyNames[oLanguage]).Count();
            // フォントファミリリストに引数のフォント名がある場合
            if (nFontItems > 0)
            {
                // The font name exists under the app's own culture, so that culture name is
                // returned.
                return TELRIVIA.MLV5.MLConvert.Manager.App.CultureName;
            }

            // フォントファミリリストに引数のフォント名がない場合、他のすべてのカルチャから探す
            System.Windows.Media.FontFamily oFontFamily = TELRIVIA.MLV5.Common.App.Data.WindowsFontTypeFaces.GetInstance().FontFamilies
                                        .Where(oItem => oItem.FamilyNames.Values.Contains(sFontName)).FirstOrDefault();

            // 見つからない場合、現在のカルチャ情報を返す
            if (oFontFamily != null)
            {
                // The first family with the name under any language is used, and its first
                // language key is returned as a string; that key need not be the language in which
                // the name matched.
                return oFontFamily.FamilyNames.Keys.First().ToString();
            }
            else
            {
                // A name that no family knows under any language also gives the app's culture
                // name.
                return TELRIVIA.MLV5.MLConvert.Manager.App.CultureName;
            }
        }

        /// <summary>
        /// L2アウトラインフォントシェイプをデータ変換用アウトラインフォントシェイプに変換
        /// </summary>
        /// <param name="eOutlineFontShapes"></param>
        /// <returns></returns>
        private static EnumOutlineShape ConvertOutlineShape(bool bIsOutlineFont, Telrivia.MultiLabelist.LayoutFile.OutlineFontShapes eOutlineFontShapes)
        {
            // Ten layout shapes map one to one, though the names differ: White becomes Reverse,
            // Shadow becomes Shade, and Oblique becomes Italic.
            switch (eOutlineFontShapes)
            {
                case Telrivia.MultiLabelist.LayoutFile.OutlineFontShapes.Standard:
                    {
                        return EnumOutlineShape.Standard;
                    }
                case Telrivia.MultiLabelist.LayoutFile.OutlineFontShapes.White:
                    {
                        return EnumOutlineShape.Reverse;
                    }
                case Telrivia.MultiLabelist.LayoutFile.OutlineFontShapes.Gray1:
                    {
                        return EnumOutlineShape.Gray1;
                    }
                case Telrivia.MultiLabelist.LayoutFile.OutlineFontShapes.Gray2:
                    {
                        return EnumOutlineShape.Gray2;
                    }
                case Telrivia.MultiLabelist.LayoutFile.OutlineFontShapes.Gray3:
                    {
                        return EnumOutlineShape.Gray3;
                    }
                case Telrivia.MultiLabelist.LayoutFile.OutlineFontShapes.Shadow:
                    {
                        return EnumOutlineShape.Shade;
                    }
                case Telrivia.MultiLabelist.LayoutFile.OutlineFontShapes.WhiteShadow:
                    {
                        return EnumOutlineShape.Reverse_Shade;
                    }
                case Telrivia.MultiLabelist.LayoutFile.OutlineFontShapes.Reverse:
                    {
                        // The layout's Reverse means Mirror here; the EnumOutlineShape.Reverse
                        // value above comes from White.
                        return EnumOutlineShape.Mirror;
                    }
                case Telrivia.MultiLabelist.LayoutFile.OutlineFontShapes.Oblique:
                    {
                        return EnumOutlineShape.Italic;
                    }
                case Telrivia.MultiLabelist.LayoutFile.OutlineFontShapes.WhiteShadowOblique:
                    {
                        return EnumOutlineShape.Reverse_Shade_Italic;
                    }

                // Shapes outside the ten listed ones fall back to Standard for non-outline fonts.
                // For outline fonts they stop the conversion, because a shape must be given.
                default:
                    // アウトラインフォントは指定が必須
                    if (bIsOutlineFont)
                    {
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertOutlineShape"); // レイアウト定義ファイルオブジェクトのコンバート中にエラーが発生しました。
                    }
                    return EnumOutlineShape.Standard;
            }
        }

        /// <summary>
        /// L2文字ピッチ種別を変換用ピッチ種別に変換
        /// </summary>
        /// <param name="ePitchTypes"></param>
        /// <returns></returns>
        private static EnumCharPitchType ConvertCharPitchType(Telrivia.MultiLabelist.LayoutFile.PitchTypes ePitchTypes)
        {
            // Only Fixed and Even are mapped, Even becoming Uniform; since
            // ConvertPrinterFontSettings calls this, any other pitch type aborts that conversion
            // as well.
            switch (ePitchTypes)
            {
                case Telrivia.MultiLabelist.LayoutFile.PitchTypes.Fixed:
                    {
                        return EnumCharPitchType.Fixed;
                    }
                case Telrivia.MultiLabelist.LayoutFile.PitchTypes.Even:
                    {
                        return EnumCharPitchType.Uniform;
                    }
                default:
                    {
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertCharPitchType"); // レイアウト定義ファイルオブジェクトのコンバート中にエラーが発生しました。
                    }
            }
        }

        /// <summary>
        /// L2チェックデジット種別を変換用チェックデジット種別に変換
        /// </summary>
        /// <param name="eCheckDigitTypes"></param>
        /// <returns></returns>
        private static EnumCheckDigitType ConvertCheckDigitType(Telrivia.MultiLabelist.LayoutFile.CheckDigitTypes eCheckDigitTypes)
        {
            // Eight layout check-digit types are mapped, e.g. Jan to JAN_EAN_MOD10 and Special to
            // CUSTOM; any other value throws.
            switch (eCheckDigitTypes)
            {
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitTypes.Jan:
                    {
                        return EnumCheckDigitType.JAN_EAN_MOD10;
                    }
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitTypes.Modulus11:
                    {
                        return EnumCheckDigitType.JAN_EAN_MOD11;
                    }
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitTypes.UpcE:
                    {
                        return EnumCheckDigitType.UPC_E_MOD10;
                    }
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitTypes.NW7:
                    {
                        return EnumCheckDigitType.CODABAR_NW7_MOD16;
                    }
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitTypes.Check7:
                    {
                        return EnumCheckDigitType.CODABAR_NW7_7DR;
                    }
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitTypes.Check9:
                    {
                        return EnumCheckDigitType.CODABAR_NW7_9DR;
                    }
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitTypes.Code39:
                    {
                        return EnumCheckDigitType.CODE39_MOD43;
                    }
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitTypes.Special:
                    {
                        return EnumCheckDigitType.CUSTOM;
                    }
                default:
                    {
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertCheckDigitType"); // レイアウト定義ファイルオブジェクトのコンバート中にエラーが発生しました。
                    }
            }
        }

        /// <summary>
        /// 自動計算用のチェックデジット設定に値を追加
        /// </summary>
        /// <param name="oCheckDigit">自動計算用のチェックデジット設定</param>
        /// <param name="oSettings">変換結果格納用インスタンス</param>
        private static void ConvertCdAutomaticSettings(Telrivia.MultiLabelist.LayoutFile.CheckDigit oCheckDigit, ref CdAutomaticSettings oSettings)
        {
            // The mappers throw on unknown values in call order; if ConvertReplace throws,
            // AddType, Modulus and IsComplement are already written to oSettings.
            oSettings.AddType = ConvertAddType(oCheckDigit.AdditionType);
            // The modulus is cast to int before it is stored.
            oSettings.Modulus = (int)oCheckDigit.Modulus;
            // Only the Complement type counts as complement. Every other value becomes
            // false.
            oSettings.IsComplement = (oCheckDigit.ComplementType == Telrivia.MultiLabelist.LayoutFile.CheckDigitComplementTypes.Complement);
            oSettings.Replace = ConvertReplace(oCheckDigit.ReplacementType);
            oSettings.Weight = oCheckDigit.Weight;
            // Automatic settings built here always have repetition turned off.
            oSettings.IsRepeat = false;
        }

        /// <summary>
        /// L2チェックデジット加算種別を変換用加算種別に変換
        /// </summary>
        /// <param name="eCheckDigitAdditionTypes"></param>
        /// <returns></returns>
        private static EnumAddType ConvertAddType(Telrivia.MultiLabelist.LayoutFile.CheckDigitAdditionTypes eCheckDigitAdditionTypes)
        {
            // Four addition types are mapped, with Bulk becoming Batch and Number becoming
            // Numeric; any other value throws.
            switch (eCheckDigitAdditionTypes)
            {
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitAdditionTypes.Division:
                    {
                        return EnumAddType.Division;
                    }
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitAdditionTypes.Bulk:
                    {
                        return EnumAddType.Batch;
                    }
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitAdditionTypes.LastDigit:
                    {
                        return EnumAddType.LastDigit;
                    }
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitAdditionTypes.Number:
                    {
                        return EnumAddType.Numeric;
                    }
                default:
                    {
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertAddType"); // レイアウト定義ファイルオブジェクトのコンバート中にエラーが発生しました。
                    }
            }
        }

        /// <summary>
        /// L2チェックデジット置換種別を変換用加算種別に変換
        /// </summary>
        /// <param name="eCheckDigitReplacementTypes"></param>
        /// <returns></returns>
        private static EnumReplace ConvertReplace(Telrivia.MultiLabelist.LayoutFile.CheckDigitReplacementTypes eCheckDigitReplacementTypes)
        {
            // ReplaceBy0 turns both 10 and 11 into 0, ReplaceBy1 turns 10 into 0 and 11 into 1,
            // and ErrorJudgment becomes Error; any other value throws.
            switch (eCheckDigitReplacementTypes)
            {
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitReplacementTypes.ReplaceBy0:
                    {
                        return EnumReplace.TenAndElevenToZero;
                    }
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitReplacementTypes.ReplaceBy1:
                    {
                        return EnumReplace.TenToZeroElevenToOne;
                    }
                case Telrivia.MultiLabelist.LayoutFile.CheckDigitReplacementTypes.ErrorJudgment:
                    {
                        return EnumReplace.Error;
                    }
                default:
                    {
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertReplace"); // レイアウト定義ファイルオブジェクトのコンバート中にエラーが発生しました。
                    }
            }
        }

        /// <summary>
        /// L2Codabarスタート・ストップを変換用スタート・ストップに置き換える
        /// </summary>
        /// <param name="sStartStopChar">変換対象文字1文字</param>
        /// <returns>置き換え後の1文字</returns>
        private static string ConvertCodarbarStartStop(string sStartStopChar)
        {
            // Method B:ベースライン下(アルファベット表記)
            if (sStartStopChar.ToUpper() == "A" || sStartStopChar.ToUpper() == "T")
            {
                // The input is upper-cased before comparing, so "t" also gives "A"; sStartStopChar
                // must not be null, because ToUpper is called on it.
                return "A";
            }
            // Method A:ベースライン下(記号表記)
            else if (sStartStopChar.ToUpper() == "B" || sStartStopChar.ToUpper() == "N")
            {
                // Both "B" and "N" map to "B".
                return "B";
            }
            // Method A:ベースライン上
            else if (sStartStopChar.ToUpper() == "C" || sStartStopChar.ToUpper() == "*")
            {
                // Both "C" and "*" map to "C"; upper-casing leaves "*" unchanged.
                return "C";
            }
            // Method B:ベースライン上
            else if (sStartStopChar.ToUpper() == "D" || sStartStopChar.ToUpper() == "E")
            {
                // Both "D" and "E" map to "D".
                return "D";
            }
            // Any other input, including strings longer than one character, gives an empty string
            // instead of an error.
            return string.Empty;
        }
    }
}
