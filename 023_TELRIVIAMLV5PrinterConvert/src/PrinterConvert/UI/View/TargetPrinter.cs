/*
 * Wraps a printer for display in a selection list. It stores a model name, a display name and a
 * flag for the "no printer specified" entry, and ToString returns the display name, which list
 * controls use when showing items. CastPrinterToTragetPrinter builds an entry from a registered
 * printer. The file also declares an empty exception type for invalid property names.
 */
using System;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.PrinterConvert.PrinterConvert.UI.View
{
    using Printer = TELRIVIA.MLV5.Common.Printer.Printer;

    /// <summary>
    /// プリンター情報
    /// </summary>
    public class TargetPrinter
    {
        /// <summary>
        /// プリンター機種名
        /// </summary>
        private string m_sPrinterModel;

        /// <summary>
        /// プリンター表示名
        /// </summary>
        private string m_sDisplayPrinterName;

        /// <summary>
        /// プリンター指定なし
        /// </summary>
        private bool m_bNotSpecified;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sModel">1.プリンター機種名 </param>
        /// <param name="sDisplayName">2.プリンター表示名 </param>
        /// <param name="bNotSpecified">3.プリンター指定なしフラグ</param>
        public TargetPrinter(string sModel, string sDisplayName, bool bNotSpecified = false)
        {
            m_sPrinterModel = sModel;
            m_sDisplayPrinterName = sDisplayName;
            // The flag defaults to false, so only an explicit true marks the not-specified entry.
            m_bNotSpecified = bNotSpecified;
        }

        /// <summary>
        /// プリンター機種名
        /// </summary>
        public string Model
        {
            get { return m_sPrinterModel; }
        }

        /// <summary>
        /// プリンター指定なしフラグ
        /// </summary>
        public bool IsNotSpecified
        {
            get { return m_bNotSpecified; }
        }

        /// <summary>
        /// プリンター表示名
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Lists that display items through ToString show this name rather than the model.
            return m_sDisplayPrinterName;
        }

        #region 表示用ターゲットプリンターへキャスト
        public static TargetPrinter CastPrinterToTragetPrinter(Printer oPrinter) 
        {
            // A missing printer, or one without BasicInfo, yields null rather than a half-filled
            // entry, so callers must check the result.
            if((null == oPrinter) || (null == oPrinter.BasicInfo))
            {
                return null;
            }

            // Uses the printer's name Value as the display text; entries built from printers are
            // never the not-specified entry.
            return new TargetPrinter(oPrinter.BasicInfo.Model, oPrinter.BasicInfo.Name.Value, false);
        }
        #endregion
    }

    /// <summary>
    /// 無効なPropertyNameExceptions
    /// </summary>
    public class InvalidPropertyNameException : Exception
    {
    }
}
