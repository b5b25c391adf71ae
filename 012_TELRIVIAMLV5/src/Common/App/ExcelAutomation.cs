/*
 * Writes Excel specification workbooks for a layout: format and locate sheets per print side, a
 * fixed- or variable-length external file sheet, and an input-rule sheet. Each public Create
 * method keeps an AutomationServer per kind in a static field, so repeated calls add sheets to the
 * open workbook until ReleaseExcelAutomation tears them down. A call first secures Excel and a
 * uniquely named sheet, retrying once, then fills template cells, builds table rows through the
 * private Get...Value helpers and places the rendered image with numbered circles beside each
 * object. The static MLEdit is set at each public entry and is read when tax edits are described.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.App.Data.ExcelSettings;
using ExcelSettings = TELRIVIA.MLV5.Common.App.Data.ExcelSettings;
using ConditionSettings = TELRIVIA.MLV5.Common.Input.Data.ConditionSettings;
using EnumAlignmentEdit = TELRIVIA.MLV5.Common.Variable.EnumAlignmentEdit;
using EnumCheckDigitType = TELRIVIA.MLV5.Common.Input.EnumCheckDigitType;
using EnumCommaEdit = TELRIVIA.MLV5.Common.Variable.EnumCommaEdit;
using EnumGraphicType = TELRIVIA.MLV5.Common.Design.EnumGraphicType;
using EnumRotation = TELRIVIA.MLV5.Common.Design.EnumRotation;
using Line = TELRIVIA.MLV5.Common.Design.Data.Line;
using Text = TELRIVIA.MLV5.Common.Design.Data.Text;
using WindowsFontSettings = TELRIVIA.MLV5.Common.Design.Data.WindowsFontSettings;

namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// Every field is static, so state survives between calls: a later Create call of the same kind
    /// appends its sheet to the workbook an earlier call opened, and ReleaseExcelAutomation is the
    /// one place that drops all four servers together.
    /// </summary>
    public static class ExcelSpecification
    {
        /// <summary>
        /// Server holding the Excel instance and workbook for format sheets; it stays alive across
        /// calls, is set to null by ReleaseExcelAutomation, and is also set to null inside the
        /// retry loop when the first setup attempt throws.
        /// </summary>
        private static AutomationServer FormatSpecification;
        /// <summary>
        /// Server for locate sheets, kept and reset under the same rules as FormatSpecification.
        /// </summary>
        private static AutomationServer LocateSpecification;
        /// <summary>
        /// Shared by both the variable-length and the fixed-length file methods, so both kinds of
        /// external file sheet collect in one workbook, which is created from the template of
        /// whichever kind is requested first.
        /// </summary>
        private static AutomationServer ExternalFileSpecification;
        /// <summary>
        /// Server for input-rule sheets; it is independent of the other three, so input sheets go
        /// to their own workbook.
        /// </summary>
        private static AutomationServer InputSpecification;
        /// <summary>
        /// Replaced by a new MLEdit for the current file code page at the start of every public
        /// Create method; AppendExcelFormatVariableInfoTaxEditValue reads it to look up a
        /// selectable tax rate, so format remarks must be built after one of those methods has
        /// assigned it.
        /// </summary>
        private static MLEdit MLEdit;

        /// <summary>
        /// Tears down the four servers one by one; each Release call sits in its own try block so
        /// an exception from one server does not stop the rest from being released.
        /// </summary>
        public static void ReleaseExcelAutomation()
        {
            if (FormatSpecification != null)
            {
                try
                {
                    FormatSpecification.Release();
                }
                catch
                {
                }
                // Set to null even when Release threw, so the next format call builds a new
                // AutomationServer, which starts a new Excel instance, instead of reusing a broken
                // one.
                FormatSpecification = null;
            }
            if (LocateSpecification != null)
            {
                try
                {
                    LocateSpecification.Release();
                }
                catch
                {
                }
                // Same reset for the locate server; the next locate call starts from a new server.
                LocateSpecification = null;
            }
            if (ExternalFileSpecification != null)
            {
                try
                {
                    ExternalFileSpecification.Release();
                }
                catch
                {
                }
                // Clearing this one affects both external file methods, because they share the
                // field.
                ExternalFileSpecification = null;
            }
            if (InputSpecification != null)
            {
                try
                {
                    InputSpecification.Release();
                }
                catch
                {
                }
                // Last of the four resets; after this method all specification fields are null.
                InputSpecification = null;
            }
        }
        #region シート作成
        /// <summary>
        /// Builds one format sheet, or a front and back pair when IsPirntBothSide is set, in the
        /// shared format workbook. Setup of Excel, workbook and sheet names runs in a loop that
        /// retries once with a fresh server; the sheets are then renamed, the back side copied from
        /// the front, and each side filled by the private overload. Excel interactivity is switched
        /// off during the work and restored in finally, and any failure releases the server so the
        /// next call starts clean.
        /// </summary>
        public static void CreateExcelFormatSpecification(FormatLocateInfo FormatLocateInfo)
        {
            // The template cell names read later come from these settings, so they are loaded on
            // first use if no earlier call loaded them.
            if (Manager.App.ExcelSettings == null)
            {
                Manager.App.LoadExcelSettings();
            }
            // New MLEdit per call built from the current file code page; tax remarks generated
            // further down in this call read it through the static field.
            MLEdit = new MLEdit(Manager.File.CodePageName);
            // Becomes true only after every side is filled; finally uses it to decide whether the
            // server must be released.
            bool bComplete = false;
            object oActiveSheet = null;
            string sFrontSheetName = string.Empty;
            string sBackSheetName = string.Empty;
            try
            {
                // Allows exactly one retry: the first exception discards the server and loops
                // again, a second one is rethrown.
                bool bRetry = false;
                while (true)
                {
                    try
                    {
                        string sFrontSheetFileName = string.Empty;
                        string sFrontSheetSuffix = string.Empty;
                        string sBackSheetFileName = string.Empty;
                        string sBackSheetSuffix = string.Empty;
                        // The AutomationServer constructor already starts Excel, so the Excel null
                        // check below matters for a server whose Release ran after an earlier
                        // failed call left the field set with Excel cleared.
                        if (FormatSpecification == null)
                        {
                            FormatSpecification = new AutomationServer();
                        }
                        if (FormatSpecification.Excel == null)
                        {
                            FormatSpecification.Excel = new LibExcel();
                            FormatSpecification.Excel.StartExcel(true, false);
                        }
                        // Switched off here and switched back on in finally whatever the outcome,
                        // so a failure does not leave Excel non-interactive.
                        FormatSpecification.Excel.SetExcelInteractive(false);

                        // 作成するSheet名を取得
                        GetExcelSheetName(FormatLocateInfo.LayoutFilePath, FormatLocateInfo.IsPirntBothSide == false ? (bool?)null : true,
                            out sFrontSheetFileName, out sFrontSheetSuffix);
                        // The name is the layout file name without extension plus, for two-sided
                        // output, the front suffix; single-sided output passes null and gets no
                        // suffix. If Excel would reject the combined name, the format default name
                        // is used with the same suffix rule.
                        if (!LibExcel.IsValidSheetName(sFrontSheetFileName + sFrontSheetSuffix))
                        {
                            GetExcelSheetDefaultName(ExcelSettings.EnumExcelSpecificationType.Format, FormatLocateInfo.IsPirntBothSide == false ? (bool?)null : true,
                            out sFrontSheetFileName, out sFrontSheetSuffix);
                        }

                        sFrontSheetName = sFrontSheetFileName + sFrontSheetSuffix;

                        // A back name is built only for two-sided output; otherwise both its parts
                        // stay empty and sBackSheetName is an empty string.
                        if (FormatLocateInfo.IsPirntBothSide)
                        {
                            GetExcelSheetName(FormatLocateInfo.LayoutFilePath, false, out sBackSheetFileName, out sBackSheetSuffix);
                            if (!LibExcel.IsValidSheetName(sBackSheetFileName + sBackSheetSuffix))
                            {
                                GetExcelSheetDefaultName(ExcelSettings.EnumExcelSpecificationType.Format, false, out sBackSheetFileName, out sBackSheetSuffix);
                            }
                        }
                        sBackSheetName = sBackSheetFileName + sBackSheetSuffix;

                        // Workbook作成
                        // Workbook
                        // IsPrintBothPgeだったら２Sheet
                        if (FormatSpecification.WorkBook == null)
                        {
                            // First sheet for this server: the workbook is created from the format
                            // template, so no name clash can occur and the template sheet is
                            // renamed after the loop.
                            FormatSpecification.WorkBook = FormatSpecification.Excel.CreateBook(
                                GetExcelTemplatePath(ExcelSettings.EnumExcelSpecificationType.Format));
                        }
                        else
                        {
                            // Appending to a workbook that already holds earlier sheets: its sheet
                            // names are gathered so the new front and back names can be made
                            // unique.
                            List<string> listSheets = new List<string>();
                            if (FormatSpecification.WorkBook != null)
                            {
                                listSheets = FormatSpecification.Excel.GetSheetNames(FormatSpecification.WorkBook);
                            }
                            // On a clash GetPasteName is given the existing names, the base name,
                            // an empty infix, the suffix and the 31-character cap; when it returns
                            // false the InvalidOperationException enters the retry path, which
                            // discards the whole workbook, earlier sheets included, and starts
                            // over in a new one.
                            if (listSheets.Contains(sFrontSheetFileName + sFrontSheetSuffix))
                            {
                                string sNewName;
                                if (!LibString.GetPasteName(listSheets, sFrontSheetFileName, string.Empty, sFrontSheetSuffix, Const.ExcelAutomation.Common.MaxSimpleSheetNameCount, out sNewName))
                                {
                                    throw new InvalidOperationException();
                                }
                                sFrontSheetName = sNewName;
                            }
                            // The chosen front name joins the list before the back name is
                            // checked, so the back side cannot be assigned the same generated name
                            // as the front.
                            listSheets.Add(sFrontSheetName);
                            // In single-sided mode the back name parts are empty, so this check
                            // runs against the empty string.
                            if (listSheets.Contains(sBackSheetFileName + sBackSheetSuffix))
                            {
                                string sNewName;
                                if (!LibString.GetPasteName(listSheets, sBackSheetFileName, string.Empty, sBackSheetSuffix, Const.ExcelAutomation.Common.MaxSimpleSheetNameCount, out sNewName))
                                {
                                    throw new InvalidOperationException();
                                }
                                sBackSheetName = sNewName;
                            }
                            listSheets.Add(sBackSheetName);
                            // Adds one template sheet to the existing workbook; the code after the
                            // loop works on whichever sheet Excel then reports as active.
                            FormatSpecification.Excel.AddSheet(FormatSpecification.WorkBook,
                                    GetExcelTemplatePath(ExcelSettings.EnumExcelSpecificationType.Format));
                        }
                        // Leaves the loop once a workbook exists and the new sheet names are
                        // settled.
                        break;
                    }
                    catch
                    {
                        // A failure anywhere in setup drops the entire server, so the second
                        // attempt starts a new Excel instance and a new workbook from the
                        // template.
                        if (FormatSpecification != null)
                        {
                            FormatSpecification.Release();
                        }
                        FormatSpecification = null;
                        // Second failure in a row: rethrow the original exception to the caller,
                        // after finally has restored interactivity.
                        if (bRetry)
                        {
                            throw;
                        }
                        bRetry = true;
                    }
                }
                // Renames the sheet reported as active, which is the template sheet just created
                // or added, to the chosen front name.
                oActiveSheet = FormatSpecification.Excel.GetActiveSheet(FormatSpecification.WorkBook);
                FormatSpecification.Excel.SetSheetName(oActiveSheet, sFrontSheetName);
                // Fetched again after the rename; in two-sided mode this reference is the sheet
                // that gets copied.
                oActiveSheet = FormatSpecification.Excel.GetActiveSheet(FormatSpecification.WorkBook);
                if (FormatLocateInfo.IsPirntBothSide)
                {
                    // The copy is made before any data is written, so both sides start from the
                    // bare template; the sheet reported active after copying is renamed to the
                    // back name.
                    FormatSpecification.Excel.CopySheet(oActiveSheet);
                    if (oActiveSheet != null)
                    {
                        // The front reference is released before oActiveSheet is pointed at the
                        // back sheet.
                        FormatSpecification.Excel.ReleseExcelComObject(oActiveSheet);
                    }
                    oActiveSheet = FormatSpecification.Excel.GetActiveSheet(FormatSpecification.WorkBook);
                    FormatSpecification.Excel.SetSheetName(oActiveSheet, sBackSheetName);
                }
                // Each side is filled by looking its sheet up by name and using its own design
                // objects, image file and image position; variables, sheet settings, unit, dot
                // density, encoding and mirror flag are the same for both sides.
                CreateExcelFormatSpecification(sFrontSheetName, FormatLocateInfo.FrontDesignObjects, FormatLocateInfo.LocalVariables, FormatLocateInfo.GlobalVariables,
                    FormatLocateInfo.SheetSettings, FormatLocateInfo.CoordinateUnit, FormatLocateInfo.PrinterDpm, FormatLocateInfo.PrinterEncoding,
                    FormatLocateInfo.LayoutFilePath, FormatLocateInfo.FrontImageFilePath, FormatLocateInfo.ImageDpiX, FormatLocateInfo.ImageDpiY, FormatLocateInfo.FrontImageSheetPoint, FormatLocateInfo.IsMirrorRotation);
                if (FormatLocateInfo.IsPirntBothSide)
                {
                    CreateExcelFormatSpecification(sBackSheetName, FormatLocateInfo.BackDesignObjects, FormatLocateInfo.LocalVariables, FormatLocateInfo.GlobalVariables,
                        FormatLocateInfo.SheetSettings, FormatLocateInfo.CoordinateUnit, FormatLocateInfo.PrinterDpm, FormatLocateInfo.PrinterEncoding,
                        FormatLocateInfo.LayoutFilePath, FormatLocateInfo.BackImageFilePath, FormatLocateInfo.ImageDpiX, FormatLocateInfo.ImageDpiY, FormatLocateInfo.BackImageSheetPoint, FormatLocateInfo.IsMirrorRotation);
                }
                // Reached only when every side filled without an exception.
                bComplete = true;
            }
            finally
            {
                // Runs on success and failure alike; the interactivity restore is wrapped so an
                // error there cannot replace an exception already in flight.
                if (FormatSpecification != null && FormatSpecification.Excel != null)
                {
                    if (oActiveSheet != null)
                    {
                        FormatSpecification.Excel.ReleseExcelComObject(oActiveSheet);
                    }
                    try
                    {
                        FormatSpecification.Excel.SetExcelInteractive(true);
                    }
                    catch { }
                }
                // On failure Release clears Excel and WorkBook but leaves the field itself set;
                // the next call then sees Excel null and starts a new instance inside the same
                // object.
                if (!bComplete && FormatSpecification != null)
                {
                    FormatSpecification.Release();
                }
            }
        }
        /// <summary>
        /// Locate-sheet counterpart of the format method, with the same server handling, naming,
        /// one-retry loop and cleanup against LocateSpecification and the locate template. It
        /// differs only in what the per-side filler receives: CutPosition and PrinterInfo, which
        /// feed the cut position cell, the font text type column and the position columns.
        /// </summary>
        public static void CreateExcelLocateSpecification(FormatLocateInfo FormatLocateInfo)
        {
            if (Manager.App.ExcelSettings == null)
            {
                Manager.App.LoadExcelSettings();
            }
            // Assigned here as in every public entry, so the static MLEdit always matches the
            // current file code page when this call builds its rows.
            MLEdit = new MLEdit(Manager.File.CodePageName);
            bool bComplete = false;
            object oActiveSheet = null;
            string sFrontSheetName = string.Empty;
            string sBackSheetName = string.Empty;
            try
            {
                bool bRetry = false;
                // Same one-retry loop as the format method: the first setup exception rebuilds the
                // server, the second escapes to the finally block below.
                while (true)
                {
                    try
                    {
                        string sFrontSheetFileName = string.Empty;
                        string sFrontSheetSuffix = string.Empty;
                        string sBackSheetFileName = string.Empty;
                        string sBackSheetSuffix = string.Empty;
                        if (LocateSpecification == null)
                        {
                            LocateSpecification = new AutomationServer();
                        }
                        if (LocateSpecification.Excel == null)
                        {
                            LocateSpecification.Excel = new LibExcel();
                            LocateSpecification.Excel.StartExcel(true, false);
                        }
                        // Turned off for the duration of the call and restored in finally.
                        LocateSpecification.Excel.SetExcelInteractive(false);

                        // 作成するSheet名を取得
                        GetExcelSheetName(FormatLocateInfo.LayoutFilePath, FormatLocateInfo.IsPirntBothSide == false ? (bool?)null : true,
                            out sFrontSheetFileName, out sFrontSheetSuffix);
                        // An invalid file-derived name falls back to the locate default name,
                        // keeping the front suffix when printing both sides.
                        if (!LibExcel.IsValidSheetName(sFrontSheetFileName + sFrontSheetSuffix))
                        {
                            GetExcelSheetDefaultName(ExcelSettings.EnumExcelSpecificationType.Locate, FormatLocateInfo.IsPirntBothSide == false ? (bool?)null : true,
                            out sFrontSheetFileName, out sFrontSheetSuffix);
                        }

                        sFrontSheetName = sFrontSheetFileName + sFrontSheetSuffix;

                        if (FormatLocateInfo.IsPirntBothSide)
                        {
                            GetExcelSheetName(FormatLocateInfo.LayoutFilePath, false, out sBackSheetFileName, out sBackSheetSuffix);
                            if (!LibExcel.IsValidSheetName(sBackSheetFileName + sBackSheetSuffix))
                            {
                                GetExcelSheetDefaultName(ExcelSettings.EnumExcelSpecificationType.Locate, false, out sBackSheetFileName, out sBackSheetSuffix);
                            }
                        }
                        sBackSheetName = sBackSheetFileName + sBackSheetSuffix;

                        // Workbook作成
                        // Workbook
                        // IsPrintBothPgeだったら２Sheet
                        if (LocateSpecification.WorkBook == null)
                        {
                            // First locate sheet: the workbook comes from the locate template,
                            // whose sheet is renamed after the loop.
                            LocateSpecification.WorkBook = LocateSpecification.Excel.CreateBook(
                                GetExcelTemplatePath(ExcelSettings.EnumExcelSpecificationType.Locate));
                        }
                        else
                        {
                            List<string> listSheets = new List<string>();
                            if (LocateSpecification.WorkBook != null)
                            {
                                listSheets = LocateSpecification.Excel.GetSheetNames(LocateSpecification.WorkBook);
                            }
                            // Name clashes are resolved against the sheets already in the locate
                            // workbook, using the same 31-character cap as the format sheets.
                            if (listSheets.Contains(sFrontSheetFileName + sFrontSheetSuffix))
                            {
                                string sNewName;
                                if (!LibString.GetPasteName(listSheets, sFrontSheetFileName, string.Empty, sFrontSheetSuffix, Const.ExcelAutomation.Common.MaxSimpleSheetNameCount, out sNewName))
                                {
                                    throw new InvalidOperationException();
                                }
                                sFrontSheetName = sNewName;
                            }
                            // Adding the new front name first keeps the back name from being
                            // generated equal to it.
                            listSheets.Add(sFrontSheetName);
                            if (listSheets.Contains(sBackSheetFileName + sBackSheetSuffix))
                            {
                                string sNewName;
                                if (!LibString.GetPasteName(listSheets, sBackSheetFileName, string.Empty, sBackSheetSuffix, Const.ExcelAutomation.Common.MaxSimpleSheetNameCount, out sNewName))
                                {
                                    throw new InvalidOperationException();
                                }
                                sBackSheetName = sNewName;
                            }
                            listSheets.Add(sBackSheetName);
                            LocateSpecification.Excel.AddSheet(LocateSpecification.WorkBook,
                                    GetExcelTemplatePath(ExcelSettings.EnumExcelSpecificationType.Locate));
                        }
                        break;
                    }
                    catch
                    {
                        // The whole locate server, including earlier sheets, is discarded before
                        // the retry.
                        if (LocateSpecification != null)
                        {
                            LocateSpecification.Release();
                        }
                        LocateSpecification = null;
                        if (bRetry)
                        {
                            throw;
                        }
                        bRetry = true;
                    }
                }
                // The template sheet just created or added is renamed to the front name.
                oActiveSheet = LocateSpecification.Excel.GetActiveSheet(LocateSpecification.WorkBook);
                LocateSpecification.Excel.SetSheetName(oActiveSheet, sFrontSheetName);
                oActiveSheet = LocateSpecification.Excel.GetActiveSheet(LocateSpecification.WorkBook);
                if (FormatLocateInfo.IsPirntBothSide)
                {
                    // The back sheet is a copy of the still-empty front sheet and is renamed to
                    // the back name.
                    LocateSpecification.Excel.CopySheet(oActiveSheet);
                    if (oActiveSheet != null)
                    {
                        LocateSpecification.Excel.ReleseExcelComObject(oActiveSheet);
                    }
                    oActiveSheet = LocateSpecification.Excel.GetActiveSheet(LocateSpecification.WorkBook);
                    LocateSpecification.Excel.SetSheetName(oActiveSheet, sBackSheetName);
                }
                // Fills each side by sheet name; front and back differ only in design objects,
                // image file and image position.
                CreateExcelLocateSpecification(sFrontSheetName, FormatLocateInfo.FrontDesignObjects, FormatLocateInfo.LocalVariables, FormatLocateInfo.GlobalVariables, FormatLocateInfo.SheetSettings,
                    FormatLocateInfo.CoordinateUnit, FormatLocateInfo.CutPosition, FormatLocateInfo.PrinterInfo, FormatLocateInfo.PrinterDpm,
                    FormatLocateInfo.PrinterEncoding, FormatLocateInfo.LayoutFilePath, FormatLocateInfo.FrontImageFilePath, FormatLocateInfo.ImageDpiX, FormatLocateInfo.ImageDpiY, FormatLocateInfo.FrontImageSheetPoint, FormatLocateInfo.IsMirrorRotation);
                if (FormatLocateInfo.IsPirntBothSide)
                {
                    CreateExcelLocateSpecification(sBackSheetName, FormatLocateInfo.BackDesignObjects, FormatLocateInfo.LocalVariables, FormatLocateInfo.GlobalVariables, FormatLocateInfo.SheetSettings,
                        FormatLocateInfo.CoordinateUnit, FormatLocateInfo.CutPosition, FormatLocateInfo.PrinterInfo, FormatLocateInfo.PrinterDpm,
                        FormatLocateInfo.PrinterEncoding, FormatLocateInfo.LayoutFilePath, FormatLocateInfo.BackImageFilePath, FormatLocateInfo.ImageDpiX, FormatLocateInfo.ImageDpiY, FormatLocateInfo.BackImageSheetPoint, FormatLocateInfo.IsMirrorRotation);
                }
                bComplete = true;
            }
            finally
            {
                // Restores interactivity and releases the last sheet reference on every exit path.
                if (LocateSpecification != null && LocateSpecification.Excel != null)
                {
                    if (oActiveSheet != null)
                    {
                        LocateSpecification.Excel.ReleseExcelComObject(oActiveSheet);
                    }
                    try
                    {
                        LocateSpecification.Excel.SetExcelInteractive(true);
                    }
                    catch { }
                }
                // After a failed call the next locate call restarts Excel inside this server
                // object.
                if (!bComplete && LocateSpecification != null)
                {
                    LocateSpecification.Release();
                }
            }
        }
        /// <summary>
        /// Writes one variable-length external file sheet: header cells, file settings cells and a
        /// field table ordered by input order. The external file server is shared with the
        /// fixed-length method, so both kinds of sheet end up in one workbook. Values go straight
        /// onto the active sheet here; there is no per-side private filler.
        /// </summary>
        public static void CreateExcelVariablelFileSpecification(ExternalFileInfo ExternalFileInfo)
        {
            if (Manager.App.ExcelSettings == null)
            {
                Manager.App.LoadExcelSettings();
            }
            // Set for consistency with the other entry points; this sheet builds no tax remarks.
            MLEdit = new MLEdit(Manager.File.CodePageName);
            bool bComplete = false;
            object oActiveSheet = null;
            string sSheetName = string.Empty;
            try
            {
                bool bRetry = false;
                // The same one-retry setup loop as the layout sheets, but with a single sheet
                // name.
                while (true)
                {
                    try
                    {
                        string sSheetFileName = string.Empty;
                        string sSheetSuffix = string.Empty;
                        if (ExternalFileSpecification == null)
                        {
                            ExternalFileSpecification = new AutomationServer();
                        }
                        if (ExternalFileSpecification.Excel == null)
                        {
                            ExternalFileSpecification.Excel = new LibExcel();
                            ExternalFileSpecification.Excel.StartExcel(true, false);
                        }
                        // Disabled during the call and re-enabled in finally.
                        ExternalFileSpecification.Excel.SetExcelInteractive(false);

                        // 作成するSheet名を取得
                        GetExcelSheetName(ExternalFileInfo.LayoutFilePath, null, out sSheetFileName, out sSheetSuffix);
                        // A null side adds no suffix; an invalid file-derived name is replaced by
                        // the external-file default name, which never takes a suffix.
                        if (!LibExcel.IsValidSheetName(sSheetFileName + sSheetSuffix))
                        {
                            GetExcelSheetDefaultName(ExcelSettings.EnumExcelSpecificationType.VariableFile, null, out sSheetFileName, out sSheetSuffix);
                        }

                        sSheetName = sSheetFileName + sSheetSuffix;

                        // Workbook作成
                        if (ExternalFileSpecification.WorkBook == null)
                        {
                            // When the fixed-length method created this workbook first, later
                            // variable-length sheets are added from the variable template into
                            // that same workbook, and the reverse also holds.
                            ExternalFileSpecification.WorkBook = ExternalFileSpecification.Excel.CreateBook(
                                GetExcelTemplatePath(ExcelSettings.EnumExcelSpecificationType.VariableFile));
                        }
                        else
                        {
                            List<string> listSheets = new List<string>();
                            if (ExternalFileSpecification.WorkBook != null)
                            {
                                listSheets = ExternalFileSpecification.Excel.GetSheetNames(ExternalFileSpecification.WorkBook);
                            }
                            // Only the single new name is checked against the existing sheet
                            // names.
                            if (listSheets.Contains(sSheetFileName + sSheetSuffix))
                            {
                                string sNewName;
                                if (!LibString.GetPasteName(listSheets, sSheetFileName, string.Empty, sSheetSuffix, Const.ExcelAutomation.Common.MaxSimpleSheetNameCount, out sNewName))
                                {
                                    throw new InvalidOperationException();
                                }
                                sSheetName = sNewName;
                            }
                            listSheets.Add(sSheetName);
                            ExternalFileSpecification.Excel.AddSheet(ExternalFileSpecification.WorkBook,
                                    GetExcelTemplatePath(ExcelSettings.EnumExcelSpecificationType.VariableFile));
                        }
                        break;
                    }
                    catch
                    {
                        // Discarding this server on failure also drops any fixed-length sheets
                        // already in the shared workbook.
                        if (ExternalFileSpecification != null)
                        {
                            ExternalFileSpecification.Release();
                        }
                        ExternalFileSpecification = null;
                        if (bRetry)
                        {
                            throw;
                        }
                        bRetry = true;
                    }
                }
                // Renames the new active sheet; every cell written below targets this sheet
                // reference.
                oActiveSheet = ExternalFileSpecification.Excel.GetActiveSheet(ExternalFileSpecification.WorkBook);
                ExternalFileSpecification.Excel.SetSheetName(oActiveSheet, sSheetName);
                // Cell addresses for every value written below come from the loaded settings for
                // the variable-file template.
                VariableFileTemplateSettings oTemplateSettings = Manager.App.ExcelSettings.ExcelTemplates.VariableFileTemplate.VariableFileTemplateSettings;
                // 作成日
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.VariableFileDataCells.BasicDataCells.CreateDateCell.CellName,
                    DateTime.Today.ToString(Manager.App.GetBaseString("ExcelCommon.CreateDateValue")));
                // アカウント名
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.VariableFileDataCells.BasicDataCells.UserNameCell.CellName,
                    Manager.App.GetBaseString("ExcelCommon.UserNameValue"));
                // レイアウトファイル名
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.VariableFileDataCells.BasicDataCells.FormatNameCell.CellName,
                    Manager.App.GetBaseString("ExcelCommon.FormatNameValue", Path.GetFileNameWithoutExtension(ExternalFileInfo.LayoutFilePath)));
                // シートタイプ
                if (ExternalFileInfo.SheetSettings != null)
                {
                    // The sheet type text carries the type's display name plus height and width;
                    // when SheetSettings is null the cell is cleared instead.
                    ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.VariableFileDataCells.BasicDataCells.SheetTypeCell.CellName,
                        Manager.App.GetBaseString("ExcelCommon.SheetTypeValue", DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumSheetType), ExternalFileInfo.SheetSettings.SheetType),
                        ExternalFileInfo.SheetSettings.SheetHeight, ExternalFileInfo.SheetSettings.SheetWidth));
                }
                else
                {
                    // Cleared rather than written, so the cell holds no sheet type text when no
                    // sheet settings exist.
                    ExternalFileSpecification.Excel.ClearCell(oActiveSheet, oTemplateSettings.VariableFileDataCells.BasicDataCells.SheetTypeCell.CellName);
                }
                // モード
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.VariableFileDataCells.ModeCell.CellName,
                    GetExcelExternalFileModeValue(ExternalFileInfo.ExternalFileSettings.IsAuto));
                // ファイル種別
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.VariableFileDataCells.FileTypeCell.CellName,
                    DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumExternalFileType), ExternalFileInfo.ExternalFileSettings.FileType));
                // 区切り文字
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.VariableFileDataCells.SeparatorCell.CellName,
                    GetExcelVariableFileSeparatorValue(ExternalFileInfo.ExternalFileSettings.VariableFileSettings.FileFormat, ExternalFileInfo.ExternalFileSettings.VariableFileSettings.Separator));
                // 先頭行スキップ
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.VariableFileDataCells.SkipFirstLineCell.CellName,
                    GetExcelVariableFileSkipFirstLineValue(ExternalFileInfo.ExternalFileSettings.VariableFileSettings.IsSkipFirstLine));
                // 囲み文字除去
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.VariableFileDataCells.QuotationCell.CellName,
                    GetExcelVariableFileQuotationValue(ExternalFileInfo.ExternalFileSettings.VariableFileSettings.IsRemoveQuateMark, ExternalFileInfo.ExternalFileSettings.VariableFileSettings.QuateMark));
                // ヘダー項目数
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.VariableFileDataCells.HeaderCountCell.CellName,
                    ExternalFileInfo.ExternalFileSettings.VariableFileSettings.HeaderItemCount.ToString());
                // 行項目数
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.VariableFileDataCells.RowItemCountCell.CellName,
                    ExternalFileInfo.ExternalFileSettings.VariableFileSettings.LineItemCount.ToString());
                // 行数
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.VariableFileDataCells.RowCountCell.CellName,
                    ExternalFileInfo.ExternalFileSettings.VariableFileSettings.LineCount.ToString());
                // 残りのデータ
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.VariableFileDataCells.ReadLineEndCell.CellName,
                    GetExcelVariableFileReadLineEndValue(ExternalFileInfo.ExternalFileSettings.VariableFileSettings.IsReadFieldEnd));

                // 帳票項目一覧
                List<Input.Data.Input> listInput = GetExcelFieldDefinitionInputList(ExternalFileInfo.InputItems);
                // The table area is sized to the row count before any values are written; an empty
                // input list still reaches this call with zero rows.
                ExternalFileSpecification.Excel.CreateTableArea(oActiveSheet, oTemplateSettings.FieldDefinitionTableCell.CellName, listInput.Count);
                // One five-element row per input item, indexed by the FieldDefinition column
                // constants.
                List<string[]> listRow = new List<string[]>(listInput.Count);
                foreach (var oInputItem in listInput)
                {
                    // Every column index from 0 to 4 is filled below, so the row array has no null
                    // cells.
                    string[] asValue = new string[Const.ExcelAutomation.ExternalFile.FieldDefinition.TableColumnCount];
                    asValue[Const.ExcelAutomation.ExternalFile.FieldDefinition.IsRowColumnIndex]
                        = GetExcelExternalFileIsRowValue(oInputItem.IsRow);
                    asValue[Const.ExcelAutomation.ExternalFile.FieldDefinition.InputNameColumnIndex]
                        = oInputItem.Name;
                    asValue[Const.ExcelAutomation.ExternalFile.FieldDefinition.InputLengthColumnIndex]
                        = oInputItem.InputLength.ToString();
                    // File position is the FieldNumber of the field item whose ObjectID equals
                    // this input's ObjectID; First throws InvalidOperationException when no field
                    // item matches, which aborts the sheet and releases the server in finally.
                    asValue[Const.ExcelAutomation.ExternalFile.FieldDefinition.FilePositionColumnIndex]
                        = ExternalFileInfo.ExternalFileSettings.VariableFileSettings.VariableFieldSettings.FieldItems.Where(oItem => oItem.ObjectID == oInputItem.ObjectID).Select(oItem => oItem.FieldNumber).First().ToString();
                    // The remarks cell shows the input order number through a formatted resource
                    // string.
                    asValue[Const.ExcelAutomation.ExternalFile.FieldDefinition.RemarksColumnIndex]
                        = Manager.App.GetBaseString("ExcelExternalFile.InputOrderValue", oInputItem.InputOrder);
                    listRow.Add(asValue);
                }
                // Values are written only when at least one row exists.
                if (listRow.Count > 0)
                {
                    ExternalFileSpecification.Excel.SetTableValues(oActiveSheet, oTemplateSettings.FieldDefinitionTableCell.CellName, listRow);
                }
                // Marks success so finally keeps the server and its workbook open.
                bComplete = true;
            }
            finally
            {
                if (ExternalFileSpecification != null && ExternalFileSpecification.Excel != null)
                {
                    if (oActiveSheet != null)
                    {
                        ExternalFileSpecification.Excel.ReleseExcelComObject(oActiveSheet);
                    }
                    try
                    {
                        ExternalFileSpecification.Excel.SetExcelInteractive(true);
                    }
                    catch { }
                }
                if (!bComplete && ExternalFileSpecification != null)
                {
                    ExternalFileSpecification.Release();
                }
            }
        }
        /// <summary>
        /// Fixed-length counterpart of the variable-file method: same naming, shared workbook and
        /// field table, but it writes record, header and line sizes, a flag for not reading beyond
        /// range, the encoding name, and file positions as start and end pairs.
        /// </summary>
        public static void CreateExcelFixedlFileSpecification(ExternalFileInfo ExternalFileInfo)
        {
            if (Manager.App.ExcelSettings == null)
            {
                Manager.App.LoadExcelSettings();
            }
            MLEdit = new MLEdit(Manager.File.CodePageName);
            bool bComplete = false;
            object oActiveSheet = null;
            string sSheetName = string.Empty;
            try
            {
                bool bRetry = false;
                // One retry, as in the other public methods.
                while (true)
                {
                    try
                    {
                        string sSheetFileName = string.Empty;
                        string sSheetSuffix = string.Empty;
                        if (ExternalFileSpecification == null)
                        {
                            ExternalFileSpecification = new AutomationServer();
                        }
                        if (ExternalFileSpecification.Excel == null)
                        {
                            ExternalFileSpecification.Excel = new LibExcel();
                            ExternalFileSpecification.Excel.StartExcel(true, false);
                        }
                        ExternalFileSpecification.Excel.SetExcelInteractive(false);

                        // 作成するSheet名を取得
                        GetExcelSheetName(ExternalFileInfo.LayoutFilePath, null, out sSheetFileName, out sSheetSuffix);
                        // Only the base name is validated; with a null side GetExcelSheetName
                        // leaves the suffix empty, and the external-file default name path also
                        // returns no suffix.
                        if (!LibExcel.IsValidSheetName(sSheetFileName))
                        {
                            GetExcelSheetDefaultName(ExcelSettings.EnumExcelSpecificationType.FixedFile, null, out sSheetFileName, out sSheetSuffix);
                        }

                        sSheetName = sSheetFileName + sSheetSuffix;

                        // Workbook作成
                        if (ExternalFileSpecification.WorkBook == null)
                        {
                            // The fixed template is used only when this call creates the shared
                            // workbook; otherwise a fixed template sheet is added to it.
                            ExternalFileSpecification.WorkBook = ExternalFileSpecification.Excel.CreateBook(
                                GetExcelTemplatePath(ExcelSettings.EnumExcelSpecificationType.FixedFile));
                        }
                        else
                        {
                            List<string> listSheets = new List<string>();
                            if (ExternalFileSpecification.WorkBook != null)
                            {
                                listSheets = ExternalFileSpecification.Excel.GetSheetNames(ExternalFileSpecification.WorkBook);
                            }
                            // Clash handling works against all sheets in the shared workbook, so a
                            // variable-length sheet made from the same layout forces a generated
                            // name here.
                            if (listSheets.Contains(sSheetFileName + sSheetSuffix))
                            {
                                string sNewName;
                                if (!LibString.GetPasteName(listSheets, sSheetFileName, string.Empty, sSheetSuffix, Const.ExcelAutomation.Common.MaxSimpleSheetNameCount, out sNewName))
                                {
                                    throw new InvalidOperationException();
                                }
                                sSheetName = sNewName;
                            }
                            listSheets.Add(sSheetName);
                            ExternalFileSpecification.Excel.AddSheet(ExternalFileSpecification.WorkBook,
                                    GetExcelTemplatePath(ExcelSettings.EnumExcelSpecificationType.FixedFile));
                        }
                        break;
                    }
                    catch
                    {
                        // Failure drops the shared server, variable-length sheets included.
                        if (ExternalFileSpecification != null)
                        {
                            ExternalFileSpecification.Release();
                        }
                        ExternalFileSpecification = null;
                        if (bRetry)
                        {
                            throw;
                        }
                        bRetry = true;
                    }
                }
                // The template sheet just created or added becomes the named fixed-length sheet.
                oActiveSheet = ExternalFileSpecification.Excel.GetActiveSheet(ExternalFileSpecification.WorkBook);
                ExternalFileSpecification.Excel.SetSheetName(oActiveSheet, sSheetName);
                // Cell addresses for the fixed-length template; the block below writes them in
                // template order.
                FixedFileTemplateSettings oTemplateSettings = Manager.App.ExcelSettings.ExcelTemplates.FixedFileTemplate.FixedFileTemplateSettings;
                // 作成日
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FixedFileDataCells.BasicDataCells.CreateDateCell.CellName,
                    DateTime.Today.ToString(Manager.App.GetBaseString("ExcelCommon.CreateDateValue")));
                // アカウント名
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FixedFileDataCells.BasicDataCells.UserNameCell.CellName,
                    Manager.App.GetBaseString("ExcelCommon.UserNameValue"));
                // レイアウトファイル名
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FixedFileDataCells.BasicDataCells.FormatNameCell.CellName,
                    Manager.App.GetBaseString("ExcelCommon.FormatNameValue", Path.GetFileNameWithoutExtension(ExternalFileInfo.LayoutFilePath)));
                // シートタイプ
                if (ExternalFileInfo.SheetSettings != null)
                {
                    // Same sheet type rule as the variable-length sheet: written when settings
                    // exist, cleared otherwise.
                    ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FixedFileDataCells.BasicDataCells.SheetTypeCell.CellName,
                        Manager.App.GetBaseString("ExcelCommon.SheetTypeValue", DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumSheetType), ExternalFileInfo.SheetSettings.SheetType),
                        ExternalFileInfo.SheetSettings.SheetHeight, ExternalFileInfo.SheetSettings.SheetWidth));
                }
                else
                {
                    // Without sheet settings the cell is emptied.
                    ExternalFileSpecification.Excel.ClearCell(oActiveSheet, oTemplateSettings.FixedFileDataCells.BasicDataCells.SheetTypeCell.CellName);
                }
                // モード
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FixedFileDataCells.ModeCell.CellName,
                    GetExcelExternalFileModeValue(ExternalFileInfo.ExternalFileSettings.IsAuto));
                // ファイル種別
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FixedFileDataCells.FileTypeCell.CellName,
                    DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumExternalFileType), ExternalFileInfo.ExternalFileSettings.FileType));
                // レコード長
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FixedFileDataCells.RecordLengthCell.CellName,
                    ExternalFileInfo.ExternalFileSettings.FixedFileSettings.RecordSize.ToString());
                // ヘダー長
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FixedFileDataCells.HeaderLengthCell.CellName,
                    ExternalFileInfo.ExternalFileSettings.FixedFileSettings.HeaderSize.ToString());
                // 行長
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FixedFileDataCells.RowLengthCell.CellName,
                    ExternalFileInfo.ExternalFileSettings.FixedFileSettings.LineSize.ToString());
                // 行数
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FixedFileDataCells.RowCountCell.CellName,
                    ExternalFileInfo.ExternalFileSettings.FixedFileSettings.LineCount.ToString());
                // 範囲オーバー時読み込みしない
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FixedFileDataCells.NotReadOverLengthCell.CellName,
                    GetExcelFixedNotReadOverLengthValue(!ExternalFileInfo.ExternalFileSettings.FixedFileSettings.IsRangeOverRead));
                // 文字コード
                ExternalFileSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FixedFileDataCells.EncodingCell.CellName,
                    System.Text.Encoding.GetEncoding(ExternalFileInfo.ExternalFileSettings.FixedFileSettings.EncodingName).EncodingName);

                // 帳票項目一覧
                List<Input.Data.Input> listInput = GetExcelFieldDefinitionInputList(ExternalFileInfo.InputItems);
                // The table area is sized for every input, ordered by input order.
                ExternalFileSpecification.Excel.CreateTableArea(oActiveSheet, oTemplateSettings.FieldDefinitionTableCell.CellName, listInput.Count);
                // Rows use the same five-column layout as the variable-length sheet.
                List<string[]> listRow = new List<string[]>(listInput.Count);
                foreach (var oInputItem in listInput)
                {
                    string[] asValue = new string[Const.ExcelAutomation.ExternalFile.FieldDefinition.TableColumnCount];
                    asValue[Const.ExcelAutomation.ExternalFile.FieldDefinition.IsRowColumnIndex]
                        = GetExcelExternalFileIsRowValue(oInputItem.IsRow);
                    asValue[Const.ExcelAutomation.ExternalFile.FieldDefinition.InputNameColumnIndex]
                        = oInputItem.Name;
                    asValue[Const.ExcelAutomation.ExternalFile.FieldDefinition.InputLengthColumnIndex]
                        = oInputItem.InputLength.ToString();
                    // The position text comes from StartPos and EndPos of the matching fixed field
                    // item through a resource format; First throws when no field item carries this
                    // input's ObjectID.
                    asValue[Const.ExcelAutomation.ExternalFile.FieldDefinition.FilePositionColumnIndex]
                        = ExternalFileInfo.ExternalFileSettings.FixedFileSettings.FixedFieldSettings.FieldItems.Where(oItem => oItem.ObjectID == oInputItem.ObjectID)
                        .Select(oItem => Manager.App.GetBaseString("ExcelExternalFile.FixedFilePositionValue", oItem.StartPos, oItem.EndPos)).First().ToString();
                    // The remarks column holds the input order number.
                    asValue[Const.ExcelAutomation.ExternalFile.FieldDefinition.RemarksColumnIndex]
                        = Manager.App.GetBaseString("ExcelExternalFile.InputOrderValue", oInputItem.InputOrder);
                    listRow.Add(asValue);
                }
                // Skipped for an empty table.
                if (listRow.Count > 0)
                {
                    ExternalFileSpecification.Excel.SetTableValues(oActiveSheet, oTemplateSettings.FieldDefinitionTableCell.CellName, listRow);
                }
                bComplete = true;
            }
            finally
            {
                // Releases the sheet reference and restores interactivity on every exit path.
                if (ExternalFileSpecification != null && ExternalFileSpecification.Excel != null)
                {
                    if (oActiveSheet != null)
                    {
                        ExternalFileSpecification.Excel.ReleseExcelComObject(oActiveSheet);
                    }
                    try
                    {
                        ExternalFileSpecification.Excel.SetExcelInteractive(true);
                    }
                    catch { }
                }
                // Releases the shared server only on failure.
                if (!bComplete && ExternalFileSpecification != null)
                {
                    ExternalFileSpecification.Release();
                }
            }
        }
        /// <summary>
        /// Writes the input-rule sheet: header cells, a four-column table of displayable inputs in
        /// input order, the rendered image in its cell and a numbered circle at each input's
        /// rendered point. It has its own server and workbook.
        /// </summary>
        public static void CreateExcelInputSpecification(InputInfo InputInfo)
        {
            if (Manager.App.ExcelSettings == null)
            {
                Manager.App.LoadExcelSettings();
            }
            MLEdit = new MLEdit(Manager.File.CodePageName);
            bool bComplete = false;
            object oActiveSheet = null;
            string sSheetName = string.Empty;
            try
            {
                bool bRetry = false;
                // The setup loop retries once with a fresh server, as in the other methods.
                while (true)
                {
                    try
                    {
                        string sSheetFileName = string.Empty;
                        string sSheetSuffix = string.Empty;
                        if (InputSpecification == null)
                        {
                            InputSpecification = new AutomationServer();
                        }
                        if (InputSpecification.Excel == null)
                        {
                            InputSpecification.Excel = new LibExcel();
                            InputSpecification.Excel.StartExcel(true, false);
                        }
                        InputSpecification.Excel.SetExcelInteractive(false);

                        // 作成するSheet名を取得
                        GetExcelSheetName(InputInfo.LayoutFilePath, null, out sSheetFileName, out sSheetSuffix);
                        // Only the base name is checked; the suffix is always empty here because
                        // the side argument is null and the input default name path returns early
                        // without one.
                        if (!LibExcel.IsValidSheetName(sSheetFileName))
                        {
                            GetExcelSheetDefaultName(ExcelSettings.EnumExcelSpecificationType.Input, null, out sSheetFileName, out sSheetSuffix);
                        }

                        sSheetName = sSheetFileName + sSheetSuffix;

                        // Workbook作成
                        if (InputSpecification.WorkBook == null)
                        {
                            // The input template provides the first sheet; later input sheets are
                            // added from the same template.
                            InputSpecification.WorkBook = InputSpecification.Excel.CreateBook(
                                GetExcelTemplatePath(ExcelSettings.EnumExcelSpecificationType.Input));
                        }
                        else
                        {
                            List<string> listSheets = new List<string>();
                            if (InputSpecification.WorkBook != null)
                            {
                                listSheets = InputSpecification.Excel.GetSheetNames(InputSpecification.WorkBook);
                            }
                            // A clash with an existing sheet name yields a generated name capped
                            // at 31 characters, or a retry with a new workbook when none can be
                            // made.
                            if (listSheets.Contains(sSheetFileName + sSheetSuffix))
                            {
                                string sNewName;
                                if (!LibString.GetPasteName(listSheets, sSheetFileName, string.Empty, sSheetSuffix, Const.ExcelAutomation.Common.MaxSimpleSheetNameCount, out sNewName))
                                {
                                    throw new InvalidOperationException();
                                }
                                sSheetName = sNewName;
                            }
                            listSheets.Add(sSheetName);
                            InputSpecification.Excel.AddSheet(InputSpecification.WorkBook,
                                    GetExcelTemplatePath(ExcelSettings.EnumExcelSpecificationType.Input));
                        }
                        break;
                    }
                    catch
                    {
                        if (InputSpecification != null)
                        {
                            InputSpecification.Release();
                        }
                        InputSpecification = null;
                        if (bRetry)
                        {
                            throw;
                        }
                        bRetry = true;
                    }
                }
                // Renames the sheet Excel reports as active after creation or addition.
                oActiveSheet = InputSpecification.Excel.GetActiveSheet(InputSpecification.WorkBook);
                InputSpecification.Excel.SetSheetName(oActiveSheet, sSheetName);
                // Cell addresses for header values, the table, the image and the reduction rate
                // come from the input template settings.
                InputTemplateSettings oTemplateSettings = Manager.App.ExcelSettings.ExcelTemplates.InputTemplate.InputTemplateSettings;
                // 作成日
                InputSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.InputDataCells.BasicDataCells.CreateDateCell.CellName,
                    DateTime.Today.ToString(Manager.App.GetBaseString("ExcelCommon.CreateDateValue")));
                // アカウント名
                InputSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.InputDataCells.BasicDataCells.UserNameCell.CellName,
                    Manager.App.GetBaseString("ExcelCommon.UserNameValue"));
                // レイアウトファイル名
                InputSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.InputDataCells.BasicDataCells.FormatNameCell.CellName,
                    Manager.App.GetBaseString("ExcelCommon.FormatNameValue", Path.GetFileNameWithoutExtension(InputInfo.LayoutFilePath)));
                // シートタイプ
                if (InputInfo.SheetSettings != null)
                {
                    // Sheet type with height and width when settings exist.
                    InputSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.InputDataCells.BasicDataCells.SheetTypeCell.CellName,
                        Manager.App.GetBaseString("ExcelCommon.SheetTypeValue", DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumSheetType), InputInfo.SheetSettings.SheetType),
                        InputInfo.SheetSettings.SheetHeight, InputInfo.SheetSettings.SheetWidth));
                }
                else
                {
                    // Cleared when no sheet settings are available.
                    InputSpecification.Excel.ClearCell(oActiveSheet, oTemplateSettings.InputDataCells.BasicDataCells.SheetTypeCell.CellName);
                }

                // Only CanDisplay items in InputOrder; the same list drives the table rows and the
                // circle numbers, so circle n marks row n.
                List<Input.Data.Input> listInput = GetExcelInputRuleInputItems(InputInfo.InputItems);
                // The table area is sized before writing, even for zero rows.
                InputSpecification.Excel.CreateTableArea(oActiveSheet, oTemplateSettings.InputTableCell.CellName, listInput.Count);
                List<string[]> listRow = new List<string[]>(listInput.Count);
                foreach (Input.Data.Input oInputItem in listInput)
                {
                    // Four columns per the InputRule constants: name, length, text type and
                    // remarks.
                    string[] asValue = new string[Const.ExcelAutomation.Input.InputRule.TableColumnCount];
                    asValue[Const.ExcelAutomation.Input.InputRule.InputNameColumnIndex]
                        = oInputItem.Name;
                    asValue[Const.ExcelAutomation.Input.InputRule.InputLengthColumnIndex]
                        = oInputItem.InputLength.ToString();
                    asValue[Const.ExcelAutomation.Input.InputRule.TextTypeColumnIndex]
                        = GetExcelInputTextTypeValue(oInputItem);
                    asValue[Const.ExcelAutomation.Input.InputRule.RemarksColumnIndex]
                        = GetExcelInputRemarksValue(oInputItem);
                    listRow.Add(asValue);
                }
                // Values are written only when rows exist.
                if (listRow.Count > 0)
                {
                    InputSpecification.Excel.SetTableValues(oActiveSheet, oTemplateSettings.InputTableCell.CellName, listRow);
                }

                float fMagnification;
                Size szImageArea;
                Point ptBaseLocation;
                // SetCellImage hands back the magnification used for the image, the area it
                // occupies and a base location; the input sheet passes false as the first flag
                // where the format and locate sheets pass true.
                InputSpecification.Excel.SetCellImage(oActiveSheet, oTemplateSettings.InputImageCell.CellName, InputInfo.ImageFilePath, InputInfo.ImageDpiX, InputInfo.ImageDpiY, false, true, out fMagnification, out szImageArea, out ptBaseLocation);
                // A reduction rate is written only when the image was shrunk; for example a
                // magnification of 0.75 becomes 75.0 through F1 formatting. At 1 or above the cell
                // is left as the template has it.
                if (fMagnification < 1f)
                {
                    InputSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.InputDataCells.ReductionRateCell.CellName,
                        Manager.App.GetBaseString("ExcelCommon.ReductionRateValue", (fMagnification * 100f).ToString("F1")));
                }
                // IsActualSizePrint is passed as true, so rendered points are scaled by 1.1 times
                // the magnification before circles are placed inside the image area.
                CreateExcelInputNumberObjects(InputSpecification.Excel, oActiveSheet, oTemplateSettings.InputImageCell.CellName,
                    listInput, InputInfo.RenderedPoints, true, fMagnification, szImageArea);
                bComplete = true;
            }
            finally
            {
                // Restores interactivity and releases the sheet reference whether or not the sheet
                // was completed.
                if (InputSpecification != null && InputSpecification.Excel != null)
                {
                    if (oActiveSheet != null)
                    {
                        InputSpecification.Excel.ReleseExcelComObject(oActiveSheet);
                    }
                    try
                    {
                        InputSpecification.Excel.SetExcelInteractive(true);
                    }
                    catch { }
                }
                // On failure the next input call starts a new Excel instance.
                if (!bComplete && InputSpecification != null)
                {
                    InputSpecification.Release();
                }
            }
        }
        #endregion
        #region プライベートメソッド
        // レイアウト仕様書
        private static void CreateExcelFormatSpecification(
            string SheetName, ArrayOfDesignObject DesignObjects, ArrayOfVariable LocalVariables, ArrayOfVariable GlobalVariables,
            SheetSettings SheetSettings, EnumCoordinateUnit DisplayUnit, double DotDensity, Encoding PrinterEncoding,
            string MLFilePath, string ImageFilePath, double ImageDpiX, double ImageDpiY, Point SheetPosPx, bool IsMirrorRotation)
        {
            // Fills one format sheet found by name: header cells, a three-column table of printed
            // objects sorted with placed objects first, the layout image, and a numbered circle
            // joined to a transparent rectangle over each placed object. It runs inside the public
            // method's try block, so an exception here releases the whole format server.
            object oActiveSheet = null;
            try
            {
                // The sheet is found by the name chosen in the public method and activated before
                // anything is written.
                FormatSpecification.Excel.GetSheet(FormatSpecification.WorkBook, SheetName, out oActiveSheet);
                FormatSpecification.Excel.ActivateSheet(oActiveSheet);
                

                // Template cell names for the header, table, image and reduction rate of format
                // sheets.
                FormatTemplateSettings oTemplateSettings = Manager.App.ExcelSettings.ExcelTemplates.FormatTemplate.FormatTemplateSettings;

                // シート情報
                // 作成日
                FormatSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FormatDataCells.BasicDataCells.CreateDateCell.CellName,
                    DateTime.Today.ToString(Manager.App.GetBaseString("ExcelCommon.CreateDateValue")));
                // アカウント名
                FormatSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FormatDataCells.BasicDataCells.UserNameCell.CellName,
                    Manager.App.GetBaseString("ExcelCommon.UserNameValue"));
                // レイアウトファイル名
                FormatSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FormatDataCells.BasicDataCells.FormatNameCell.CellName,
                    Manager.App.GetBaseString("ExcelCommon.FormatNameValue", Path.GetFileNameWithoutExtension(MLFilePath)));
                // シートタイプ
                FormatSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FormatDataCells.BasicDataCells.SheetTypeCell.CellName,
                    Manager.App.GetBaseString("ExcelCommon.SheetTypeValue", DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumSheetType), SheetSettings.SheetType),
                    SheetSettings.SheetHeight, SheetSettings.SheetWidth));

                // The filtered and sorted sequence is lazy, so every Count() and foreach re-runs
                // filter and sort; table rows and circle numbers therefore share one order.
                IEnumerable<DesignObject> enDesignObjects = GetExcelFormatListDesignObjects(DesignObjects);
                FormatSpecification.Excel.CreateTableArea(oActiveSheet, oTemplateSettings.FormatTableCell.CellName,
                    enDesignObjects == null ? 0 : enDesignObjects.Count());
                List<string[]> listRow = new List<string[]>(enDesignObjects == null ? 0 : enDesignObjects.Count());
                // One height entry per row: 1 for objects placed on the sheet and 5 for the rest,
                // passed through to SetTableValues unchanged.
                List<int> listRowHeight = new List<int>(enDesignObjects == null ? 0 : enDesignObjects.Count());
                if (enDesignObjects != null && enDesignObjects.Count() > 0)
                {
                    foreach (var oItem in enDesignObjects)
                    {
                        // Three columns per FormatTable: object name, value length and remarks.
                        string[] asValue = new string[Const.ExcelAutomation.Format.FormatTable.TableColumnCount];
                        asValue[Const.ExcelAutomation.Format.FormatTable.ObjectNameColumnIndex]
                            = GetExcelDesignObjectNameValue(oItem, LocalVariables, GlobalVariables);
                        asValue[Const.ExcelAutomation.Format.FormatTable.ValueLengthColumnIndex]
                            = GetExcelDesignObjectLengthValue(oItem, LocalVariables, GlobalVariables, PrinterEncoding);
                        asValue[Const.ExcelAutomation.Format.FormatTable.RemarksColumnIndex]
                            = GetExcelFormatRemarksValue(oItem, LocalVariables, GlobalVariables, DotDensity, DisplayUnit, PrinterEncoding, MLFilePath);
                        listRow.Add(asValue);
                        listRowHeight.Add(oItem.PlaceOnSheet ? 1 : 5);
                    }
                }
                if (listRow.Count > 0)
                {
                    FormatSpecification.Excel.SetTableValues(oActiveSheet, oTemplateSettings.FormatTableCell.CellName, listRow, listRowHeight);
                }
                float fMagnification;
                Size szImageArea;
                Point ptBaseLocation;
                // Both flags are true for format sheets; the magnification, image area size and
                // base location come back for the reduction cell and circle placement.
                FormatSpecification.Excel.SetCellImage(oActiveSheet, oTemplateSettings.FormatImageCell.CellName, ImageFilePath, ImageDpiX, ImageDpiY, true, true, out fMagnification, out szImageArea, out ptBaseLocation);
                // Written only for a shrunk image, as a percentage with one decimal.
                if (fMagnification < 1f)
                {
                    FormatSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.FormatDataCells.ReductionRateCell.CellName,
                        Manager.App.GetBaseString("ExcelCommon.ReductionRateValue", (fMagnification * 100f).ToString("F1")));
                }
                // The guard matters: GetExcelNumberObjectBasePosX calls First on the object areas
                // and would throw on an empty sequence.
                if (enDesignObjects != null && enDesignObjects.Count() > 0)
                {
                    CreateExcelDesignNumberObjects(FormatSpecification.Excel, oActiveSheet, oTemplateSettings.FormatImageCell.CellName,
                        enDesignObjects, SheetSettings, DotDensity, ImageDpiX, ImageDpiY, ptBaseLocation, SheetPosPx, true, fMagnification, IsMirrorRotation);
                }
            }
            finally
            {
                // The sheet reference obtained by name is released here; the server and workbook
                // stay open.
                if (oActiveSheet != null)
                {
                    FormatSpecification.Excel.ReleseExcelComObject(oActiveSheet);
                }
            }
        }

        /// <summary>
        /// Chooses the remarks builder by object type; shapes and red areas get one fixed none
        /// text, and any other type throws.
        /// </summary>
        private static string GetExcelFormatRemarksValue(DesignObject Object, ArrayOfVariable LocalVariables, ArrayOfVariable GlobalVariables, double DotDensity, EnumCoordinateUnit Unit, Encoding PrinterEncoding, string MLFilePath)
        {
            switch (Object.ObjectType)
            {
                case EnumObjectType.Text:
                    return GetExcelFormatTextObjectRemarksValue(Object, LocalVariables, GlobalVariables, MLFilePath);
                case EnumObjectType.Barcode:
                    return GetExcelFormatBarcodeObjectRemarksValue(Object, LocalVariables, GlobalVariables, DotDensity, Unit, MLFilePath);
                case EnumObjectType.TwoDimensionCode:
                    return GetExcelFormatTwoDimensionCodeObjectRemarksValue(Object, LocalVariables, GlobalVariables, MLFilePath);
                case EnumObjectType.CompositeSymbol:
                    return GetExcelFormatCompositeSymbolObjectRemarksValue(Object, LocalVariables, GlobalVariables, MLFilePath);
                case EnumObjectType.Graphic:
                    return GetExcelFormatGraphicObjectRemarksValue(Object, LocalVariables, GlobalVariables, MLFilePath);
                case EnumObjectType.Command:
                    return GetExcelFormatCommandObjectRemarksValue(Object, LocalVariables, GlobalVariables, MLFilePath);
                case EnumObjectType.Rfid:
                    return GetExcelFormatRFIDObjectRemarksValue(Object, LocalVariables, GlobalVariables, MLFilePath);
                case EnumObjectType.Line:
                case EnumObjectType.Rectangle:
                case EnumObjectType.Triangle:
                case EnumObjectType.Circle:
                case EnumObjectType.AutoShape:
                case EnumObjectType.Table:
                case EnumObjectType.Reverse:
                case EnumObjectType.RedArea:
                    // Shape-like objects carry no data, so their remarks cell gets the none text.
                    return Manager.App.GetBaseString("ExcelFormat.RemarksValueNone");
            }
            // An unexpected object type aborts the whole sheet.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Pasted text yields a fixed label; variable text yields the local or global label, the
        /// optional prefix and suffix text joined directly after it, a space, and then the
        /// variable's details.
        /// </summary>
        private static string GetExcelFormatTextObjectRemarksValue(DesignObject Object, ArrayOfVariable LocalVariables, ArrayOfVariable GlobalVariables, string MLFilePath)
        {
            // A guard for mismatched dispatch; GetExcelFormatRemarksValue only calls this for text
            // objects.
            if (Object.ObjectType != EnumObjectType.Text)
            {
                throw new InvalidOperationException();
            }
            Text oText = Object as Text;
            StringBuilder sRemarks = new StringBuilder();

            switch (oText.DataType)
            {
                case EnumDataType.Paste:
                    return Manager.App.GetBaseString("ExcelFormat.RemarksPasteValue");
                case EnumDataType.Variable:
                    VariableItem oVariable;
                    string sVariablePreSuffix = GetExcelFormatVariablePreSuffixInfo(
                        oText.VariablePrefix, oText.VariableSuffix);
                    // Local references resolve against LocalVariables and are described against
                    // the same collection, which matters for copy, join and calculate variables
                    // that look up further variables by number.
                    if (oText.VariableReference == EnumVariableReference.Local)
                    {
                        oVariable = LocalVariables.GetVariable(oText.VariableNumber);
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksLocalVariable"));
                        // An empty prefix and suffix leaves nothing to add, so the label is
                        // followed directly by the space.
                        if (!string.IsNullOrEmpty(sVariablePreSuffix)) { sRemarks.Append(sVariablePreSuffix); }
                        sRemarks.Append(" ");
                        sRemarks.Append(GetExcelFormatVariableInfoValue(oVariable, LocalVariables, MLFilePath));
                    }
                    else
                    {
                        oVariable = GlobalVariables.GetVariable(oText.VariableNumber);
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksGlobalVariable"));
                        if (!string.IsNullOrEmpty(sVariablePreSuffix)) { sRemarks.Append(sVariablePreSuffix); }
                        sRemarks.Append(" ");
                        sRemarks.Append(GetExcelFormatVariableInfoValue(oVariable, GlobalVariables, MLFilePath));
                    }
                    return sRemarks.ToString();
            }
            // Data types other than Paste and Variable throw.
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Builds barcode remarks: the symbol name, the bar height in the display unit, and for
        /// variable data the reference label, prefix and suffix, and variable details, all joined
        /// by single spaces.
        /// </summary>
        private static string GetExcelFormatBarcodeObjectRemarksValue(DesignObject Object, ArrayOfVariable LocalVariables,
            ArrayOfVariable GlobalVariables, double DotDensity, EnumCoordinateUnit Unit, string MLFilePath)
        {
            if (Object.ObjectType != EnumObjectType.Barcode)
            {
                throw new InvalidOperationException();
            }
            Barcode oBarcode = Object as Barcode;
            StringBuilder sRemarks = new StringBuilder();
            // The symbol display name is taken from the printer's symbol table, indexed by the
            // barcode type.
            string sBarcodeType = Manager.App.GetBaseString("ExcelFormat.RemarksBarcodeTypeValue", Manager.Printer.Symbols[oBarcode.BarcodeType].SymbolBasic.Name.Value);
            string sBarHeight;
            // BarHeight is held in dots; Dot prints the raw integer, while Mm and Inch convert
            // with the dot density and print four decimals, so a converted 12.5 becomes 12.5000.
            switch (Unit)
            {
                case EnumCoordinateUnit.Dot:
                    sBarHeight = oBarcode.BarHeight.ToString();
                    break;
                case EnumCoordinateUnit.Mm:
                    sBarHeight = Design.Library.DotToMm(DotDensity, oBarcode.BarHeight).ToString("F4");
                    break;
                case EnumCoordinateUnit.Inch:
                    sBarHeight = Design.Library.DotToInch(DotDensity, oBarcode.BarHeight).ToString("F4");
                    break;
                default:
                    // An unknown unit is rejected as an argument error.
                    throw new ArgumentException();
            }
            // Wraps the height and the unit's display name in one resource string.
            sBarHeight = Manager.App.GetBaseString("ExcelFormat.RemarksBarcodeHeightValue", sBarHeight, DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumCoordinateUnit), Unit));
            switch (oBarcode.DataType)
            {
                // Pasted barcode data: paste label, symbol name and height.
                case EnumDataType.Paste:
                    sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksPasteValue"));
                    sRemarks.Append(" ");
                    sRemarks.Append(sBarcodeType);
                    sRemarks.Append(" ");
                    sRemarks.Append(sBarHeight);
                    return sRemarks.ToString();
                case EnumDataType.Variable:
                    VariableItem oVariable;
                    string sVariablePreSuffix = GetExcelFormatVariablePreSuffixInfo(
                        oBarcode.VariablePrefix, oBarcode.VariableSuffix);
                    // Variable barcode data: the local or global label, optional prefix and
                    // suffix, symbol, height and the variable's details.
                    if (oBarcode.VariableReference == EnumVariableReference.Local)
                    {
                        oVariable = LocalVariables.GetVariable(oBarcode.VariableNumber);
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksLocalVariable"));
                        if (!string.IsNullOrEmpty(sVariablePreSuffix)) { sRemarks.Append(sVariablePreSuffix); }
                        sRemarks.Append(" ");
                        sRemarks.Append(sBarcodeType);
                        sRemarks.Append(" ");
                        sRemarks.Append(sBarHeight);
                        sRemarks.Append(" ");
                        sRemarks.Append(GetExcelFormatVariableInfoValue(oVariable, LocalVariables, MLFilePath));
                    }
                    else
                    {
                        oVariable = GlobalVariables.GetVariable(oBarcode.VariableNumber);
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksGlobalVariable"));
                        if (!string.IsNullOrEmpty(sVariablePreSuffix)) { sRemarks.Append(sVariablePreSuffix); }
                        sRemarks.Append(" ");
                        sRemarks.Append(sBarcodeType);
                        sRemarks.Append(" ");
                        sRemarks.Append(sBarHeight);
                        sRemarks.Append(" ");
                        sRemarks.Append(GetExcelFormatVariableInfoValue(oVariable, GlobalVariables, MLFilePath));
                    }
                    return sRemarks.ToString();
            }
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Same shape as barcode remarks without a height: paste label or variable label, prefix
        /// and suffix, then the code type name and, for variables, the variable's details.
        /// </summary>
        private static string GetExcelFormatTwoDimensionCodeObjectRemarksValue(DesignObject Object, ArrayOfVariable LocalVariables,
            ArrayOfVariable GlobalVariables, string MLFilePath)
        {
            if (Object.ObjectType != EnumObjectType.TwoDimensionCode)
            {
                throw new InvalidOperationException();
            }
            TwoDimensionCode oTwoDimensionCode = Object as TwoDimensionCode;
            StringBuilder sRemarks = new StringBuilder();
            // The type name comes from the printer symbol table, indexed by the two-dimensional
            // code type.
            string sCodeType = Manager.App.GetBaseString("ExcelFormat.RemarksTwoDemensionCodeTypeValue", Manager.Printer.Symbols[oTwoDimensionCode.TwoDimensionCodeType].SymbolBasic.Name.Value);
            switch (oTwoDimensionCode.DataType)
            {
                case EnumDataType.Paste:
                    sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksPasteValue"));
                    sRemarks.Append(" ");
                    sRemarks.Append(sCodeType);
                    return sRemarks.ToString();
                case EnumDataType.Variable:
                    VariableItem oVariable;
                    string sVariablePreSuffix = GetExcelFormatVariablePreSuffixInfo(
                        oTwoDimensionCode.VariablePrefix, oTwoDimensionCode.VariableSuffix);
                    // The reference decides which collection resolves the variable and which
                    // collection its details are built against.
                    if (oTwoDimensionCode.VariableReference == EnumVariableReference.Local)
                    {
                        oVariable = LocalVariables.GetVariable(oTwoDimensionCode.VariableNumber);
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksLocalVariable"));
                        if (!string.IsNullOrEmpty(sVariablePreSuffix)) { sRemarks.Append(sVariablePreSuffix); }
                        sRemarks.Append(" ");
                        sRemarks.Append(sCodeType);
                        sRemarks.Append(" ");
                        sRemarks.Append(GetExcelFormatVariableInfoValue(oVariable, LocalVariables, MLFilePath));
                    }
                    else
                    {
                        oVariable = GlobalVariables.GetVariable(oTwoDimensionCode.VariableNumber);
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksGlobalVariable"));
                        if (!string.IsNullOrEmpty(sVariablePreSuffix)) { sRemarks.Append(sVariablePreSuffix); }
                        sRemarks.Append(" ");
                        sRemarks.Append(sCodeType);
                        sRemarks.Append(" ");
                        sRemarks.Append(GetExcelFormatVariableInfoValue(oVariable, GlobalVariables, MLFilePath));
                    }
                    return sRemarks.ToString();
            }
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Composite symbols can hold two variables; the headers and details of both are merged
        /// into two resource strings around the symbol type name.
        /// </summary>
        private static string GetExcelFormatCompositeSymbolObjectRemarksValue(DesignObject Object, ArrayOfVariable LocalVariables,
            ArrayOfVariable GlobalVariables, string MLFilePath)
        {
            if (Object.ObjectType != EnumObjectType.CompositeSymbol)
            {
                throw new InvalidOperationException();
            }
            CompositeSymbol oCompositeSymbol = Object as CompositeSymbol;
            StringBuilder sRemarks = new StringBuilder();
            // The symbol name is found through CompositeType in the printer symbol table.
            string sCompositeSymbolType = Manager.App.GetBaseString("ExcelFormat.RemarksCompositeSymbolTypeValue",
                Manager.Printer.Symbols[oCompositeSymbol.CompositeType].SymbolBasic.Name.Value);
            switch (oCompositeSymbol.DataType)
            {
                case EnumDataType.Paste:
                    sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksPasteValue"));
                    sRemarks.Append(" ");
                    sRemarks.Append(sCompositeSymbolType);
                    return sRemarks.ToString();
                case EnumDataType.Variable:
                    string sVariable1RemarksHeader, sVariable2RemarksHeader,
                           sVariable1RemarksInfo, sVariable2RemarksInfo;
                    // The first variable is always described when the data type is Variable.
                    if (oCompositeSymbol.VariableReference1 == EnumVariableReference.Local)
                    {
                        VariableItem oVariable1 = LocalVariables.GetVariable(oCompositeSymbol.VariableNumber1);
                        sVariable1RemarksHeader = Manager.App.GetBaseString("ExcelFormat.RemarksLocalVariable");
                        sVariable1RemarksInfo = GetExcelFormatVariableInfoValue(oVariable1, LocalVariables, MLFilePath);
                    }
                    else
                    {
                        VariableItem oVariable1 = GlobalVariables.GetVariable(oCompositeSymbol.VariableNumber1);
                        sVariable1RemarksHeader = Manager.App.GetBaseString("ExcelFormat.RemarksGlobalVariable");
                        sVariable1RemarksInfo = GetExcelFormatVariableInfoValue(oVariable1, GlobalVariables, MLFilePath);
                    }
                    // The second variable is optional; when VariableNumber2 is null or not valid,
                    // its header and details are empty strings passed into the format.
                    if (oCompositeSymbol.VariableNumber2 != null && oCompositeSymbol.VariableNumber2.IsValid)
                    {
                        if (oCompositeSymbol.VariableReference2 == EnumVariableReference.Local)
                        {
                            VariableItem oVariable2 = LocalVariables.GetVariable(oCompositeSymbol.VariableNumber2);
                            sVariable2RemarksHeader = Manager.App.GetBaseString("ExcelFormat.RemarksLocalVariable");
                            sVariable2RemarksInfo = GetExcelFormatVariableInfoValue(oVariable2, LocalVariables, MLFilePath);
                        }
                        else
                        {
                            VariableItem oVariable2 = GlobalVariables.GetVariable(oCompositeSymbol.VariableNumber2);
                            sVariable2RemarksHeader = Manager.App.GetBaseString("ExcelFormat.RemarksGlobalVariable");
                            sVariable2RemarksInfo = GetExcelFormatVariableInfoValue(oVariable2, GlobalVariables, MLFilePath);
                        }
                    }
                    else
                    {
                        sVariable2RemarksHeader = string.Empty;
                        sVariable2RemarksInfo = string.Empty;
                    }
                    // Both headers go into one format string, then the symbol type, then both
                    // detail texts into a second format string.
                    sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksCompositeSymbolValue",
                        sVariable1RemarksHeader, sVariable2RemarksHeader));
                    sRemarks.Append(" ");
                    sRemarks.Append(sCompositeSymbolType);
                    sRemarks.Append(" ");
                    sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksCompositeSymbolVariableInfoValue",
                        sVariable1RemarksInfo, sVariable2RemarksInfo));
                    return sRemarks.ToString();
            }
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Graphic remarks depend on GraphicType: a pasted file shows its file name, a call shows
        /// the call name under a preset, local or global label, and an input graphic names its
        /// variable and appends that variable's details.
        /// </summary>
        private static string GetExcelFormatGraphicObjectRemarksValue(DesignObject Object, ArrayOfVariable LocalVariables,
            ArrayOfVariable GlobalVariables, string MLFilePath)
        {
            if (Object.ObjectType != EnumObjectType.Graphic)
            {
                throw new InvalidOperationException();
            }
            Design.Data.Graphic oGraphic = Object as Design.Data.Graphic;
            StringBuilder sRemarks = new StringBuilder();
            switch (oGraphic.GraphicType)
            {
                case EnumGraphicType.Paste:
                    return Manager.App.GetBaseString("ExcelFormat.RemarksGraphicPasteValue", oGraphic.FileName);
                case EnumGraphicType.Call:
                    // Each call type has its own label; any other call type throws.
                    switch (oGraphic.CallType)
                    {
                        case EnumCallType.Preset:
                            return Manager.App.GetBaseString("ExcelFormat.RemarksGraphicPresetCallValue", oGraphic.CallName);
                        case EnumCallType.Local:
                            return Manager.App.GetBaseString("ExcelFormat.RemarksGraphicLocalCallValue", oGraphic.CallName);
                        case EnumCallType.Global:
                            return Manager.App.GetBaseString("ExcelFormat.RemarksGraphicGlobalCallValue", oGraphic.CallName);
                    }
                    throw new InvalidOperationException();
                // Input graphics take their image from a variable, so the variable name goes into
                // the label and its details follow after a space.
                case EnumGraphicType.Input:
                    VariableItem oVariable;
                    switch (oGraphic.VariableReference)
                    {
                        case EnumVariableReference.Local:
                            oVariable = LocalVariables.GetVariable(oGraphic.VariableNumber);
                            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksGraphicLocalInputValue", oVariable.Name));
                            sRemarks.Append(" ");
                            sRemarks.Append(GetExcelFormatVariableInfoValue(oVariable, LocalVariables, MLFilePath));
                            return sRemarks.ToString();
                        case EnumVariableReference.Global:
                            oVariable = GlobalVariables.GetVariable(oGraphic.VariableNumber);
                            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksGraphicGlobalInputValue", oVariable.Name));
                            sRemarks.Append(" ");
                            sRemarks.Append(GetExcelFormatVariableInfoValue(oVariable, GlobalVariables, MLFilePath));
                            return sRemarks.ToString();
                    }
                    // A reference that is neither Local nor Global throws.
                    throw new InvalidOperationException();
            }
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Command remarks: pasted commands show their first 64 characters after newline trimming,
        /// variable commands pass the variable name and the prefix and suffix text into one format
        /// and append details, and file commands show the file name.
        /// </summary>
        private static string GetExcelFormatCommandObjectRemarksValue(DesignObject Object, ArrayOfVariable LocalVariables,
            ArrayOfVariable GlobalVariables, string MLFilePath)
        {
            if (Object.ObjectType != EnumObjectType.Command)
            {
                throw new InvalidOperationException();
            }
            Command oCommand = Object as Command;
            StringBuilder sRemarks = new StringBuilder();
            switch (oCommand.CommandDataType)
            {
                case EnumCommandDataType.Paste:
                    // TextTrimLength caps the pasted command at 64 characters so long command text
                    // stays within one cell.
                    return Manager.App.GetBaseString("ExcelFormat.RemarksCommandPasteValue",
                        LibString.Left(LibString.TrimNewLine(oCommand.PasteCommand), Const.ExcelAutomation.Format.TextTrimLength));
                case EnumCommandDataType.Variable:
                    VariableItem oVariable;
                    string sVariablePreSuffix = GetExcelFormatVariablePreSuffixInfo(
                        oCommand.VariablePrefix, oCommand.VariableSuffix);
                    if (oCommand.VariableReference == EnumVariableReference.Local)
                    {
                        oVariable = LocalVariables.GetVariable(oCommand.VariableNumber);
                        // Unlike text and barcode remarks, the prefix and suffix go in as a format
                        // argument, even when empty.
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksCommandLocal", oVariable.Name, sVariablePreSuffix));
                        sRemarks.Append(" ");
                        sRemarks.Append(GetExcelFormatVariableInfoValue(oVariable, LocalVariables, MLFilePath));
                    }
                    else
                    {
                        oVariable = GlobalVariables.GetVariable(oCommand.VariableNumber);
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksCommandGlobal", oVariable.Name, sVariablePreSuffix));
                        sRemarks.Append(" ");
                        sRemarks.Append(GetExcelFormatVariableInfoValue(oVariable, GlobalVariables, MLFilePath));
                    }
                    return sRemarks.ToString();
                case EnumCommandDataType.File:
                    return Manager.App.GetBaseString("ExcelFormat.RemarksCommandFileValue", oCommand.FileName);
            }
            throw new InvalidOperationException();
        }
        /// <summary>
        /// RFID remarks split on band: non-UHF tags use the common data fields, while UHF tags read
        /// UHFSettings, which has separate EPC and USER areas, each either pasted or taken from a
        /// variable.
        /// </summary>
        private static string GetExcelFormatRFIDObjectRemarksValue(DesignObject Object, ArrayOfVariable LocalVariables,
            ArrayOfVariable GlobalVariables, string MLFilePath)
        {
            if (Object.ObjectType != EnumObjectType.Rfid)
            {
                throw new InvalidOperationException();
            }
            Rfid oRfid = Object as Rfid;
            StringBuilder sRemarks = new StringBuilder();
            // Non-UHF tags: pasted data cut to 64 characters, or the variable label and details.
            if (oRfid.CommunicationBand != EnumCommunicationBand.UHF)
            {
                switch (oRfid.DataType)
                {
                    case EnumDataType.Paste:
                        return Manager.App.GetBaseString("ExcelFormat.RemarksRFIDPasteValue",
                            LibString.Left(LibString.TrimNewLine(oRfid.PasteData), Const.ExcelAutomation.Format.TextTrimLength));
                    case EnumDataType.Variable:
                        VariableItem oVariable;
                        string sVariablePreSuffix = GetExcelFormatVariablePreSuffixInfo(
                            oRfid.VariablePrefix, oRfid.VariableSuffix);
                        if (oRfid.VariableReference == EnumVariableReference.Local)
                        {
                            oVariable = LocalVariables.GetVariable(oRfid.VariableNumber);
                            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksRFIDLocal", oVariable.Name, sVariablePreSuffix));
                            sRemarks.Append(" ");
                            sRemarks.Append(GetExcelFormatVariableInfoValue(oVariable, LocalVariables, MLFilePath));
                        }
                        else
                        {
                            oVariable = GlobalVariables.GetVariable(oRfid.VariableNumber);
                            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksRFIDGlobal", oVariable.Name, sVariablePreSuffix));
                            sRemarks.Append(" ");
                            sRemarks.Append(GetExcelFormatVariableInfoValue(oVariable, GlobalVariables, MLFilePath));
                        }
                        return sRemarks.ToString();
                }
            }
            else
            {
                // UHF data lives in UHFSettings; any other settings object on a UHF tag throws.
                if (oRfid.CommunicationBandSettings is UHFSettings)
                {
                    UHFSettings targetRfidsetting = oRfid.CommunicationBandSettings as UHFSettings;
                    switch (targetRfidsetting.DataTypeUHF)
                    {
                        case EnumDataType.Paste:
                            // Pasted UHF data: with EPC and USER both enabled both strings are
                            // shown, with only EPC one is shown; USER without EPC, or neither
                            // enabled, throws.
                            if (targetRfidsetting.IsEnableEPC && targetRfidsetting.IsEnableUSER)
                            {
                                return Manager.App.GetBaseString("ExcelFormat.RemarksRFIDEPCUSERValue",
                                LibString.Left(LibString.TrimNewLine(targetRfidsetting.PasteDataEPC), Const.ExcelAutomation.Format.TextTrimLength),
                                LibString.Left(LibString.TrimNewLine(targetRfidsetting.PasteDataUSER), Const.ExcelAutomation.Format.TextTrimLength));
                            }
                            else if (targetRfidsetting.IsEnableEPC && targetRfidsetting.IsEnableUSER == false)
                            {
                                return Manager.App.GetBaseString("ExcelFormat.RemarksRFIDEPCValue",
                                LibString.Left(LibString.TrimNewLine(targetRfidsetting.PasteDataEPC), Const.ExcelAutomation.Format.TextTrimLength));
                            }
                            else
                                throw new InvalidOperationException();
                        // Variable UHF data: labels and details for the EPC and USER variables are
                        // gathered first, then combined according to which areas are enabled.
                        case EnumDataType.Variable:
                            string epcVariable = string.Empty;
                            string userVariable = string.Empty;

                            string epcInfo = string.Empty;
                            string userInfo = string.Empty;
                            // EPC details are gathered only when EPC is enabled; the strings stay
                            // empty otherwise.
                            if (targetRfidsetting.IsEnableEPC)
                            {
                                VariableItem tempVariableEPC;
                                if (targetRfidsetting.VariableReferenceEPC == EnumVariableReference.Local)
                                {
                                    tempVariableEPC = LocalVariables.GetVariable(targetRfidsetting.VariableNumberEPC);
                                    epcVariable = Manager.App.GetBaseString("ExcelFormat.RemarksLocalVariable");

                                    // A variable number that resolves to nothing leaves the
                                    // details empty instead of failing.
                                    if (tempVariableEPC != null)
                                    {
                                        epcInfo = GetExcelFormatVariableInfoValue(tempVariableEPC, LocalVariables, MLFilePath);
                                    }
                                }
                                else
                                {
                                    tempVariableEPC = GlobalVariables.GetVariable(targetRfidsetting.VariableNumberEPC);
                                    epcVariable = Manager.App.GetBaseString("ExcelFormat.RemarksGlobalVariable");

                                    if (tempVariableEPC != null)
                                    {
                                        epcInfo = GetExcelFormatVariableInfoValue(tempVariableEPC, GlobalVariables, MLFilePath);
                                    }
                                }
                            }

                            // USER details need the area enabled and a valid variable number; in
                            // any other case both USER strings are empty.
                            if (targetRfidsetting.IsEnableUSER && targetRfidsetting.VariableNumberUSER != null)
                            {
                                if (targetRfidsetting.VariableNumberUSER.IsValid)
                                {
                                    VariableItem userTempVariable;
                                    if (targetRfidsetting.VariableReferenceUSER == EnumVariableReference.Local)
                                    {
                                        userTempVariable = LocalVariables.GetVariable(targetRfidsetting.VariableNumberUSER);
                                        userVariable = Manager.App.GetBaseString("ExcelFormat.RemarksLocalVariable");
                                        if (userTempVariable != null)
                                        {
                                            userInfo = GetExcelFormatVariableInfoValue(userTempVariable, LocalVariables, MLFilePath);
                                        }
                                    }
                                    else
                                    {
                                        userTempVariable = GlobalVariables.GetVariable(targetRfidsetting.VariableNumberUSER);
                                        userVariable = Manager.App.GetBaseString("ExcelFormat.RemarksGlobalVariable");
                                        if (userTempVariable != null)
                                        {
                                            userInfo = GetExcelFormatVariableInfoValue(userTempVariable, GlobalVariables, MLFilePath);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                userVariable = string.Empty;
                                userInfo = string.Empty;
                            }

                            // EPC with USER uses the two-variable formats; EPC alone uses the
                            // single-variable ones; USER alone throws, as in the paste case.
                            if (targetRfidsetting.IsEnableEPC && targetRfidsetting.IsEnableUSER)
                            {
                                sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksRFIDEPCUSERValue", epcVariable, userVariable));
                                sRemarks.Append(" ");
                                sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksRFIDEPCUSERVariableInfoValue",
                                epcInfo, userInfo));

                                return sRemarks.ToString();

                            }
                            else if (targetRfidsetting.IsEnableEPC && targetRfidsetting.IsEnableUSER == false)
                            {

                                sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksRFIDEPCValue", epcVariable));
                                sRemarks.Append(" ");
                                sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksRFIDEPCVariableInfoValue",
                                epcInfo));

                                return sRemarks.ToString();

                            }
                            else
                                throw new InvalidOperationException();

                    }

                }
                else
                    throw new InvalidOperationException();
            }

            // Reached when a non-UHF tag has a data type other than Paste or Variable.
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Routes to one describer per variable type; VariableItems is the collection the variable
        /// came from, so describers can resolve referenced variables by number, and MLFilePath is
        /// only needed for the layout-name system variable.
        /// </summary>
        private static string GetExcelFormatVariableInfoValue(VariableItem Variable, ArrayOfVariable VariableItems, string MLFilePath)
        {
            switch (Variable.Type)
            {
                case EnumVariableType.Input:
                    return GetExcelFormatInputVariableInfoValue(Variable);
                case EnumVariableType.Fix:
                    return GetExcelFormatFixedVariableInfoValue(Variable);
                case EnumVariableType.Copy:
                    return GetExcelFormatCopyVariableInfoValue(Variable, VariableItems);
                case EnumVariableType.Join:
                    return GetExcelFormatJoinVariableInfoValue(Variable, VariableItems);
                case EnumVariableType.Sequence:
                    return GetExcelFormatSequenceVariableInfoValue(Variable);
                case EnumVariableType.DateTime:
                    return GetExcelFormatDateTimeVariableInfoValue(Variable);
                case EnumVariableType.Calculate:
                    return GetExcelFormatCalculateVariableInfoValue(Variable, VariableItems);
                case EnumVariableType.Condition:
                    return GetExcelFormatConditionVariableInfoValue(Variable, VariableItems);
                case EnumVariableType.Symbol:
                    return GetExcelFormatSymbolVariableInfoValue(Variable);
                case EnumVariableType.System:
                    return GetExcelFormatSystemVariableInfoValue(Variable, MLFilePath);
                case EnumVariableType.RFID:
                    return GetExcelFormatRfidVariableInfoValue(Variable, VariableItems);
            }
            // Any other variable type throws.
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Input variables: the input type label, followed for character input by each active edit
        /// and for graphic input by table conversion only; hex input gets the label alone.
        /// </summary>
        private static string GetExcelFormatInputVariableInfoValue(VariableItem Variable)
        {
            if (Variable.Type != EnumVariableType.Input)
            {
                throw new InvalidOperationException();
            }

            StringBuilder sRemarks = new StringBuilder();
            switch (Variable.InputSettings.InputType)
            {
                case EnumVariableInputType.Char:
                    sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoInputVariableValue",
                        DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableInputType), Variable.InputSettings.InputType)));
                    // Character input lists edits in a fixed order: table conversion, tax, comma,
                    // price symbol, alignment; each appender adds a leading space only when it
                    // writes something.
                    AppendExcelFormatVariableInfoTableConvertValue(Variable.EditParameter.TableConvertSettings, ref sRemarks);
                    AppendExcelFormatVariableInfoTaxEditValue(Variable.EditParameter.TaxEditSettings, ref sRemarks);
                    AppendExcelFormatVariableInfoCommaEditValue(Variable.EditParameter.CommaEdit, ref sRemarks);
                    AppendExcelFormatVariableInfoPriceSymbolEditValue(Variable.EditParameter.PriceSymbolSettings, ref sRemarks);
                    AppendExcelFormatVariableInfoAlignmentEditValue(Variable.EditParameter.Alignment, ref sRemarks);
                    return sRemarks.ToString();
                case EnumVariableInputType.Hex:
                    // Hex input gets no edit details.
                    sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoInputVariableValue",
                        DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableInputType), Variable.InputSettings.InputType)));
                    return sRemarks.ToString();
                case EnumVariableInputType.Graphic:
                    sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoInputVariableValue",
                        DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableInputType), Variable.InputSettings.InputType)));
                    // Graphic input can only carry a table conversion note.
                    AppendExcelFormatVariableInfoTableConvertValue(Variable.EditParameter.TableConvertSettings, ref sRemarks);
                    return sRemarks.ToString();
            }
            // An unknown input type throws.
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Fixed variables: data type label, a space, then the fixed data cut to 64 characters.
        /// </summary>
        private static string GetExcelFormatFixedVariableInfoValue(VariableItem Variable)
        {
            if (Variable.Type != EnumVariableType.Fix)
            {
                throw new InvalidOperationException();
            }

            StringBuilder sRemarks = new StringBuilder();
            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoFixedVariableValue",
                DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumFixedDataType), Variable.FixSettings.DataType)));
            sRemarks.Append(" ");
            // LibString.Left keeps the first 64 characters of the fixed data.
            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoFixedDataValue",
                LibString.Left(Variable.FixSettings.FixedData, Const.ExcelAutomation.Format.TextTrimLength)));
            return sRemarks.ToString();
        }
        /// <summary>
        /// Copy variables: timing label and source variable name, followed by the edit notes only
        /// when the copy is taken before editing.
        /// </summary>
        private static string GetExcelFormatCopyVariableInfoValue(VariableItem Variable, ArrayOfVariable VariableItems)
        {
            if (Variable.Type != EnumVariableType.Copy)
            {
                throw new InvalidOperationException();
            }

            StringBuilder sRemarks = new StringBuilder();
            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoCopyVariableValue",
                DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumCopyTiming), Variable.CopySettings.Timing)));
            // The source is looked up in the same collection as the copy variable.
            VariableItem oCopyVariable = VariableItems.GetVariable(Variable.CopySettings.CopyVariable);
            sRemarks.Append(" ");
            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoCopySourceValue", oCopyVariable.Name));
            // Before timing lists all edits in the usual order; After timing ends after the source
            // name; any other timing throws.
            switch (Variable.CopySettings.Timing)
            {
                case EnumCopyTiming.Before:
                    AppendExcelFormatVariableInfoTableConvertValue(Variable.EditParameter.TableConvertSettings, ref sRemarks);
                    AppendExcelFormatVariableInfoTaxEditValue(Variable.EditParameter.TaxEditSettings, ref sRemarks);
                    AppendExcelFormatVariableInfoCommaEditValue(Variable.EditParameter.CommaEdit, ref sRemarks);
                    AppendExcelFormatVariableInfoPriceSymbolEditValue(Variable.EditParameter.PriceSymbolSettings, ref sRemarks);
                    AppendExcelFormatVariableInfoAlignmentEditValue(Variable.EditParameter.Alignment, ref sRemarks);
                    return sRemarks.ToString();
                case EnumCopyTiming.After:
                    return sRemarks.ToString();
            }
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Join variables: each child is described and the parts are joined with "+", then wrapped
        /// in one resource format.
        /// </summary>
        private static string GetExcelFormatJoinVariableInfoValue(VariableItem Variable, ArrayOfVariable VariableItems)
        {
            if (Variable.Type != EnumVariableType.Join)
            {
                throw new InvalidOperationException();
            }

            StringBuilder sRemarks = new StringBuilder();
            // Children come back from GetChildVariables for this variable's number, in the order
            // that call returns them.
            foreach (VariableItem oItem in VariableItems.GetChildVariables(Variable.Number))
            {
                string sItemRemarks;
                if (oItem.Type == EnumVariableType.Fix)
                {
                    // Fixed children show their literal data, not cut to 64 characters as other
                    // fixed data is.
                    sItemRemarks = oItem.FixSettings.FixedData;
                }
                else if (oItem.Type == EnumVariableType.Calculate && oItem.CalculateSettings.CalculateType == EnumCalculateType.CheckDigit)
                {
                    // A check-digit child shows the check digit type instead of its name and
                    // length.
                    sItemRemarks = Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoJoinItemCDValue",
                        DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumCheckDigitType), oItem.CalculateSettings.CheckDigitSettings.CheckDigitType));
                }
                else
                {
                    // Other children show name and length through a format.
                    sItemRemarks = Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoJoinItemValue", oItem.Name, oItem.Length);
                }
                // The connector goes only between items: children A, B and C give A+B+C, a single
                // child gives its own text, and no children leave the inner text empty.
                if (sRemarks.Length > 0) { sRemarks.Append(Const.ExcelAutomation.Format.JoinItemConnector); }
                sRemarks.Append(sItemRemarks);
            }
            return Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoJoinVariableValue", sRemarks.ToString());
        }
        /// <summary>
        /// Sequence variables: sequence type label, input or non-input state, then the full edit
        /// list.
        /// </summary>
        private static string GetExcelFormatSequenceVariableInfoValue(VariableItem Variable)
        {
            if (Variable.Type != EnumVariableType.Sequence)
            {
                throw new InvalidOperationException();
            }

            StringBuilder sRemarks = new StringBuilder();
            string sSequenceType;
            // Layout, Printer and Char each map to their own label; any other type throws.
            switch (Variable.SequenceSettings.SequenceType)
            {
                case EnumSequenceType.Layout:
                    sSequenceType = Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoSequenceTypeLayoutValue");
                    break;
                case EnumSequenceType.Printer:
                    sSequenceType = Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoSequenceTypePrinterValue");
                    break;
                case EnumSequenceType.Char:
                    sSequenceType = Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoSequenceTypeCharValue");
                    break;
                default:
                    throw new InvalidOperationException();
            }
            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoSequenceVariableValue", sSequenceType));
            // Whether the sequence value is entered at print time selects one of two labels.
            string sInputState = Variable.SequenceSettings.IsInput ?
                Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoSequenceInputValue") :
                Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoSequenceNonInputValue");
            sRemarks.Append(" ");
            sRemarks.Append(sInputState);
            // Sequences take the full edit list in the same order as character input.
            AppendExcelFormatVariableInfoTableConvertValue(Variable.EditParameter.TableConvertSettings, ref sRemarks);
            AppendExcelFormatVariableInfoTaxEditValue(Variable.EditParameter.TaxEditSettings, ref sRemarks);
            AppendExcelFormatVariableInfoCommaEditValue(Variable.EditParameter.CommaEdit, ref sRemarks);
            AppendExcelFormatVariableInfoPriceSymbolEditValue(Variable.EditParameter.PriceSymbolSettings, ref sRemarks);
            AppendExcelFormatVariableInfoAlignmentEditValue(Variable.EditParameter.Alignment, ref sRemarks);
            return sRemarks.ToString();
        }
        /// <summary>
        /// Date-time variables: the format string and the input or non-input state; edits are not
        /// listed.
        /// </summary>
        private static string GetExcelFormatDateTimeVariableInfoValue(VariableItem Variable)
        {
            if (Variable.Type != EnumVariableType.DateTime)
            {
                throw new InvalidOperationException();
            }

            StringBuilder sRemarks = new StringBuilder();
            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoDateTimeVariableValue",
                Variable.DateTimeSettings.DateTimeFormatSettings.Format));
            string sInputState = Variable.DateTimeSettings.IsInput ?
                Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoDateTimeInputValue") :
                Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoDateTimeNonInputValue");
            sRemarks.Append(" ");
            sRemarks.Append(sInputState);
            return sRemarks.ToString();
        }
        /// <summary>
        /// Calculate variables: the calculation type label, then per-type details; only expressions
        /// list edits.
        /// </summary>
        private static string GetExcelFormatCalculateVariableInfoValue(VariableItem Variable, ArrayOfVariable VariableItems)
        {
            if (Variable.Type != EnumVariableType.Calculate)
            {
                throw new InvalidOperationException();
            }

            StringBuilder sRemarks = new StringBuilder();
            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoCalculateVariableValue",
                DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumCalculateType), Variable.CalculateSettings.CalculateType)));
            switch (Variable.CalculateSettings.CalculateType)
            {
                // Expressions show the formula text and then every active edit.
                case EnumCalculateType.Expression:
                    sRemarks.Append(" ");
                    sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoCalculateFormulaValue",
                        Variable.CalculateSettings.ExpressionSettings.Expression));
                    AppendExcelFormatVariableInfoTableConvertValue(Variable.EditParameter.TableConvertSettings, ref sRemarks);
                    AppendExcelFormatVariableInfoTaxEditValue(Variable.EditParameter.TaxEditSettings, ref sRemarks);
                    AppendExcelFormatVariableInfoCommaEditValue(Variable.EditParameter.CommaEdit, ref sRemarks);
                    AppendExcelFormatVariableInfoPriceSymbolEditValue(Variable.EditParameter.PriceSymbolSettings, ref sRemarks);
                    AppendExcelFormatVariableInfoAlignmentEditValue(Variable.EditParameter.Alignment, ref sRemarks);
                    return sRemarks.ToString();
                // Check digits show only the check digit type.
                case EnumCalculateType.CheckDigit:
                    sRemarks.Append(" ");
                    sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoCalculateCDValue",
                        DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumCheckDigitType), Variable.CalculateSettings.CheckDigitSettings.CheckDigitType)));
                    return sRemarks.ToString();
                case EnumCalculateType.PriceCheckCode:
                    sRemarks.Append(" ");
                    // Price check code and price rounding name their source variable, looked up in
                    // the same collection.
                    VariableItem oPriceCheckCodeVariable = VariableItems.GetVariable(Variable.CalculateSettings.PriceCheckCodeSettings.VariableNumber);
                    sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoCalculatePriceCDValue", oPriceCheckCodeVariable.Name));
                    return sRemarks.ToString();
                case EnumCalculateType.PriceRound:
                    sRemarks.Append(" ");
                    VariableItem oPriceRoundVariable = VariableItems.GetVariable(Variable.CalculateSettings.PriceRoundSettings.VariableNumber);
                    sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoCalculatePriceRoundValue", oPriceRoundVariable.Name));
                    return sRemarks.ToString();
            }
            // An unknown calculation type throws.
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Condition variables: comparison type label and the condition expression, separated by
        /// one space.
        /// </summary>
        private static string GetExcelFormatConditionVariableInfoValue(VariableItem Variable, ArrayOfVariable VariableItems)
        {
            if (Variable.Type != EnumVariableType.Condition)
            {
                throw new InvalidOperationException();
            }

            StringBuilder sRemarks = new StringBuilder();
            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoConditionVariableValue",
                DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumCompareType), Variable.ConditionSettings.Condition.CompareType)));
            sRemarks.Append(" ");
            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoConditionFormulaValue",
                Variable.ConditionSettings.Condition.Expression));
            return sRemarks.ToString();
        }
        /// <summary>
        /// Symbol variables: only the AI symbol type has a label; any other type throws.
        /// </summary>
        private static string GetExcelFormatSymbolVariableInfoValue(VariableItem Variable)
        {
            if (Variable.Type != EnumVariableType.Symbol)
            {
                throw new InvalidOperationException();
            }

            StringBuilder sRemarks = new StringBuilder();
            string sSymbolType;
            switch (Variable.SymbolSettings.SymbolType)
            {
                case EnumSymbolType.AI:
                    sSymbolType = Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoSymbolAIValue");
                    break;
                default:
                    throw new InvalidOperationException();
            }
            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoSymbolVariableValue",
                sSymbolType));
            return sRemarks.ToString();
        }
        /// <summary>
        /// System variables: print counters show their type and the table, comma and alignment
        /// edits; the layout-name type shows the layout file name without extension.
        /// </summary>
        private static string GetExcelFormatSystemVariableInfoValue(VariableItem Variable, string MLFilePath)
        {
            if (Variable.Type != EnumVariableType.System)
            {
                throw new InvalidOperationException();
            }

            StringBuilder sRemarks = new StringBuilder();
            switch (Variable.SystemSettings.SystemType)
            {
                // Both counters share one branch; tax and price symbol edits are not listed for
                // them.
                case EnumSystemType.PrintNumber:
                case EnumSystemType.TotalPrintNumber:
                    sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoSystemVariableValue",
                        DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumSystemType), Variable.SystemSettings.SystemType)));
                    AppendExcelFormatVariableInfoTableConvertValue(Variable.EditParameter.TableConvertSettings, ref sRemarks);
                    AppendExcelFormatVariableInfoCommaEditValue(Variable.EditParameter.CommaEdit, ref sRemarks);
                    AppendExcelFormatVariableInfoAlignmentEditValue(Variable.EditParameter.Alignment, ref sRemarks);
                    return sRemarks.ToString();
                // Uses the layout file path passed from the sheet, not a value held in the
                // variable.
                case EnumSystemType.LayoutName:
                    sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoSystemVariableValue",
                        Path.GetFileNameWithoutExtension(MLFilePath)));
                    return sRemarks.ToString();
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Builds the prefix and suffix text shown beside a variable label: newlines are trimmed,
        /// each part is cut to 64 characters and null becomes empty. When both are empty the result
        /// is empty and callers append nothing; for example prefix "No." and empty suffix produce
        /// the format with "No." and "".
        /// </summary>
        private static string GetExcelFormatVariablePreSuffixInfo(string Prefix, string Suffix)
        {
            string sPrefix = LibString.Left(LibString.TrimNewLine(Prefix), Const.ExcelAutomation.Format.TextTrimLength);
            string sSuffix = LibString.Left(LibString.TrimNewLine(Suffix), Const.ExcelAutomation.Format.TextTrimLength);
            // Guards against a null result from the trim and cut helpers for a null input.
            if (sPrefix == null) { sPrefix = string.Empty; }
            if (sSuffix == null) { sSuffix = string.Empty; }
            if (string.IsNullOrEmpty(sPrefix) && string.IsNullOrEmpty(sSuffix))
            {
                return string.Empty;
            }
            return Manager.App.GetBaseString("ExcelFormat.RemarksPreSuffix", sPrefix, sSuffix);
        }
        /// <summary>
        /// Adds " " plus the conversion table name when table conversion is enabled; a disabled
        /// setting adds nothing.
        /// </summary>
        private static void AppendExcelFormatVariableInfoTableConvertValue(TableConvertSettings Settings, ref StringBuilder Info)
        {
            if (Settings.IsEnabled)
            {
                Info.Append(" ");
                Info.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoTableConvertValue", Settings.TableName));
            }
        }
        /// <summary>
        /// Adds tax details when tax editing is enabled: a fixed rate is used directly, otherwise
        /// the rate comes from MLEdit for the selection type and number, so the static MLEdit must
        /// already be set by a public Create method.
        /// </summary>
        private static void AppendExcelFormatVariableInfoTaxEditValue(TaxEditSettings Settings, ref StringBuilder Info)
        {
            if (Settings.IsEnabled)
            {
                decimal dTaxRate;
                if (Settings.IsFixed)
                {
                    dTaxRate = Settings.TaxRate;
                }
                else
                {
                    // A selectable rate is resolved through MLEdit's lookup by selection type and
                    // number.
                    MLEdit.GetSelectionTaxRate(Settings.TaxSelectionType, Settings.TaxSelectionNumber, out dTaxRate);
                }
                string sTaxType = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumTaxType), Settings.Type);
                string sRoundType = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumTaxRoundType), Settings.RoundType);
                string sRoundPoint = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumTaxRoundPoint), Settings.RoundPoint);
                Info.Append(" ");
                // The rate prints with one decimal, so 8 becomes 8.0, followed by tax type,
                // rounding type and rounding point display names.
                Info.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoTaxValue",
                    dTaxRate.ToString("F1"), sTaxType, sRoundType, sRoundPoint));
            }
        }
        /// <summary>
        /// Half-width and full-width comma editing produce the same note; None and any other value
        /// add nothing.
        /// </summary>
        private static void AppendExcelFormatVariableInfoCommaEditValue(EnumCommaEdit Settings, ref StringBuilder Info)
        {
            switch (Settings)
            {
                case EnumCommaEdit.None:
                    break;
                case EnumCommaEdit.Half:
                case EnumCommaEdit.Full:
                    Info.Append(" ");
                    Info.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoCommaValue"));
                    break;
            }
        }
        /// <summary>
        /// A single fixed note when the price symbol edit is enabled.
        /// </summary>
        private static void AppendExcelFormatVariableInfoPriceSymbolEditValue(PriceSymbolSettings Settings, ref StringBuilder Info)
        {
            if (Settings.IsEnabled)
            {
                Info.Append(" ");
                Info.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoPriceSymbolValue"));
            }
        }
        /// <summary>
        /// Right, Left and Center each add their own note; any other alignment value adds nothing.
        /// </summary>
        private static void AppendExcelFormatVariableInfoAlignmentEditValue(EnumAlignmentEdit Settings, ref StringBuilder Info)
        {
            switch (Settings)
            {
                case EnumAlignmentEdit.Right:
                    Info.Append(" ");
                    Info.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoAlignmentRightValue"));
                    break;
                case EnumAlignmentEdit.Left:
                    Info.Append(" ");
                    Info.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoAlignmentLeftValue"));
                    break;
                case EnumAlignmentEdit.Center:
                    Info.Append(" ");
                    Info.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoAlignmentCenterValue"));
                    break;
            }
        }
        /// <summary>
        /// RFID variables: configuration label, then per-configuration details naming the source
        /// variables, the company prefix digit count and the filter text, with an extra filter
        /// variable name when the filter comes from a target variable.
        /// </summary>
        private static string GetExcelFormatRfidVariableInfoValue(VariableItem Variable, ArrayOfVariable VariableItems)
        {
            if (Variable.Type != EnumVariableType.RFID)
            {
                throw new InvalidOperationException();
            }

            StringBuilder sRemarks = new StringBuilder();
            VariableItem oGTINVariable = null;
            VariableItem oSNVariable = null;
            VariableItem oFilterVariable = null;


            sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoRFIDVariableValue",
                DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumRFIDConfiguration), Variable.RfidSettings.RFIDConfiguration)));

            string strFilterString = string.Empty;
            string strFilterVariableName = string.Empty;

            bool IsUseVariableFilter = false;
            // Filter text has three sources: a fixed filter value's display name, the Variable
            // filter value's display name plus the target variable's name, or, when no target
            // variable is used, the name of the filter-value variable.
            if (Variable.RfidSettings.IsUseFilterTargetVariable)
            {
                if (Variable.RfidSettings.RFIDFilterValue != EnumRFIDFilterValue.Variable)
                {
                    strFilterString = DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumRFIDFilterValue),
                                                                                          Variable.RfidSettings.RFIDFilterValue);
                }
                else
                {
                    IsUseVariableFilter = true;

                    oFilterVariable = VariableItems.GetVariable(Variable.RfidSettings.VariableNumberFilterTargetVariable);
                    // A filter target variable that does not resolve leaves its name empty.
                    if (oFilterVariable != null)
                    {
                        strFilterVariableName = oFilterVariable.Name;
                    }

                    strFilterString = DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumRFIDFilterValue),
                                                                                          EnumRFIDFilterValue.Variable);
                }
            }
            else
            {
                oFilterVariable = VariableItems.GetVariable(Variable.RfidSettings.VariableNumberFilterValue);
                if (oFilterVariable != null)
                {
                    strFilterString = oFilterVariable.Name;
                }
            }


            // Each configuration reads its own settings object; SGTIN needs two variables, the
            // others one.
            switch (Variable.RfidSettings.RFIDConfiguration)
            {
                case EnumRFIDConfiguration.SGTIN:
                    sRemarks.Append(" ");
                    // Both SGTIN source variables come from the same collection as the RFID
                    // variable.
                    oGTINVariable = VariableItems.GetVariable(Variable.RfidSettings.SGTINSettings.VariableNumberGTIN);
                    oSNVariable = VariableItems.GetVariable(Variable.RfidSettings.SGTINSettings.VariableNumberSN);
                    // Without a variable filter the four-argument format is used; with one, the
                    // AddTargetVariable format also receives the filter variable name.
                    if (!IsUseVariableFilter)
                    {
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoRfidSGTIN",
                                                                  oGTINVariable.Name,
                                                                  oSNVariable.Name,
                                                                  Variable.RfidSettings.GS1CompanyPrefixDigit,
                                                                  strFilterString));
                    }
                    else
                    {
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoRfidSGTINAddTargetVariable",
                                                                  oGTINVariable.Name,
                                                                  oSNVariable.Name,
                                                                  Variable.RfidSettings.GS1CompanyPrefixDigit,
                                                                  strFilterString,
                                                                  strFilterVariableName));
                    }
                    return sRemarks.ToString();
                case EnumRFIDConfiguration.SSCC:
                    sRemarks.Append(" ");
                    // The single SSCC source variable is held in oGTINVariable as well.
                    oGTINVariable = VariableItems.GetVariable(Variable.RfidSettings.SSCCSettings.VariableNumber);
                    if (!IsUseVariableFilter)
                    {
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoRfidSSCC",
                                                                  oGTINVariable.Name,
                                                                  Variable.RfidSettings.GS1CompanyPrefixDigit,
                                                                  strFilterString));
                    }
                    else
                    {
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoRfidSSCCAddTargetVariable",
                                                                  oGTINVariable.Name,
                                                                  Variable.RfidSettings.GS1CompanyPrefixDigit,
                                                                  strFilterString,
                                                                  strFilterVariableName));
                    }
                    return sRemarks.ToString();
                case EnumRFIDConfiguration.GRAI:
                    sRemarks.Append(" ");
                    oGTINVariable = VariableItems.GetVariable(Variable.RfidSettings.GRAISettings.VariableNumber);
                    if (!IsUseVariableFilter)
                    {
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoRfidGRAI",
                                                                  oGTINVariable.Name,
                                                                  Variable.RfidSettings.GS1CompanyPrefixDigit,
                                                                  strFilterString));
                    }
                    else
                    {
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoRfidGRAIAddTargetVariable",
                                                                  oGTINVariable.Name,
                                                                  Variable.RfidSettings.GS1CompanyPrefixDigit,
                                                                  strFilterString,
                                                                  strFilterVariableName));
                    }
                    return sRemarks.ToString();
                case EnumRFIDConfiguration.GIAI:
                    sRemarks.Append(" ");
                    oGTINVariable = VariableItems.GetVariable(Variable.RfidSettings.GIAISettings.VariableNumber);
                    if (!IsUseVariableFilter)
                    {
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoRfidGIAI",
                                                                  oGTINVariable.Name,
                                                                  Variable.RfidSettings.GS1CompanyPrefixDigit,
                                                                  strFilterString));
                    }
                    else
                    {
                        sRemarks.Append(Manager.App.GetBaseString("ExcelFormat.RemarksVariableInfoRfidGIAIAddTargetVariable",
                                                                  oGTINVariable.Name,
                                                                  Variable.RfidSettings.GS1CompanyPrefixDigit,
                                                                  strFilterString,
                                                                  strFilterVariableName));
                    }
                    return sRemarks.ToString();
            }
            // An unknown configuration throws.
            throw new InvalidOperationException();
        }

        // ロケーション仕様書
        private static void CreateExcelLocateSpecification(
            string SheetName, ArrayOfDesignObject DesignObjects, ArrayOfVariable LocalVariables, ArrayOfVariable GlobalVariables,
            SheetSettings SheetSettings, EnumCoordinateUnit DisplayUnit, int CutPosition, PrinterInfo PrinterInfo, double DotDensity,
            Encoding PrinterEncoding, string MLFilePath, string ImageFilePath, double ImageDpiX, double ImageDpiY, Point SheetPosPx, bool IsMirrorRotation)
        {
            // Fills one locate sheet found by name: header cells, a cut position that is forced to
            // 0 for label and journal sheet types, unit cells, an eight-column table of positions,
            // font sizes, text types and remarks, the image and the numbered circles. Positions
            // and cut position are converted from dots into the display unit.
            object oActiveSheet = null;
            try
            {
                // Looked up by the name the public method assigned, then activated before writing.
                LocateSpecification.Excel.GetSheet(LocateSpecification.WorkBook, SheetName, out oActiveSheet);
                LocateSpecification.Excel.ActivateSheet(oActiveSheet);               

                // Cell addresses for locate sheets, including cut position and unit cells that
                // format sheets lack.
                LocateTemplateSettings oTemplateSettings = Manager.App.ExcelSettings.ExcelTemplates.LocateTemplate.LocateTemplateSettings;

                // シート情報
                // 作成日
                LocateSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.LocateDataCells.BasicDataCells.CreateDateCell.CellName,
                    DateTime.Today.ToString(Manager.App.GetBaseString("ExcelCommon.CreateDateValue")));
                // アカウント名
                LocateSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.LocateDataCells.BasicDataCells.UserNameCell.CellName,
                    Manager.App.GetBaseString("ExcelCommon.UserNameValue"));
                // レイアウトファイル名
                LocateSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.LocateDataCells.BasicDataCells.FormatNameCell.CellName,
                    Manager.App.GetBaseString("ExcelCommon.FormatNameValue", Path.GetFileNameWithoutExtension(MLFilePath)));
                // シートタイプ
                LocateSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.LocateDataCells.BasicDataCells.SheetTypeCell.CellName,
                    Manager.App.GetBaseString("ExcelCommon.SheetTypeValue", DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumSheetType), SheetSettings.SheetType),
                    SheetSettings.SheetHeight, SheetSettings.SheetWidth));
                // カット位置
                LocateSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.LocateDataCells.CutPositionCell.CellName,
                    GetExcelLocateCutPositionValue(
                        SheetSettings.SheetType == EnumSheetType.Label || SheetSettings.SheetType == EnumSheetType.Journal ? 0 : CutPosition, DotDensity, DisplayUnit));
                // 単位
                LocateSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.LocateDataCells.VerticalPositionUnitCell.CellName,
                    Manager.App.GetBaseString("ExcelLocate.LocateUnitValue",
                    DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumCoordinateUnit), DisplayUnit)));
                // The vertical and horizontal position headers share the same unit text, since
                // both columns use DisplayUnit.
                LocateSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.LocateDataCells.HorizontalPositionUnitCell.CellName,
                    Manager.App.GetBaseString("ExcelLocate.LocateUnitValue",
                    DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumCoordinateUnit), DisplayUnit)));

                // Same filter and order as the format table: printed objects, placed ones first,
                // then by Y and X.
                IEnumerable<DesignObject> enDesignObjects = GetExcelFormatListDesignObjects(DesignObjects);
                LocateSpecification.Excel.CreateTableArea(oActiveSheet, oTemplateSettings.LocateTableCell.CellName,
                    enDesignObjects == null ? 0 : enDesignObjects.Count());
                List<string[]> listRow = new List<string[]>(enDesignObjects == null ? 0 : enDesignObjects.Count());
                List<int> listRowHeight = new List<int>(enDesignObjects == null ? 0 : enDesignObjects.Count());
                if (enDesignObjects != null && enDesignObjects.Count() > 0)
                {
                    foreach (var oItem in enDesignObjects)
                    {
                        // Eight columns per the LocateTable constants.
                        string[] asValue = new string[Const.ExcelAutomation.Locate.LocateTable.TableColumnCount];
                        asValue[Const.ExcelAutomation.Locate.LocateTable.ObjectNameColumnIndex]
                            = GetExcelDesignObjectNameValue(oItem, LocalVariables, GlobalVariables);
                        asValue[Const.ExcelAutomation.Locate.LocateTable.ValueLengthColumnIndex]
                            = GetExcelDesignObjectLengthValue(oItem, LocalVariables, GlobalVariables, PrinterEncoding);
                        // The vertical column takes Y and the horizontal column takes X; objects
                        // not placed on the sheet show the none text in both.
                        asValue[Const.ExcelAutomation.Locate.LocateTable.VerticalLocateColumnIndex]
                            = GetExcelLocatePositionValue(oItem.Y, DotDensity, DisplayUnit, oItem.PlaceOnSheet);
                        asValue[Const.ExcelAutomation.Locate.LocateTable.HorizontalLocateColumnIndex]
                            = GetExcelLocatePositionValue(oItem.X, DotDensity, DisplayUnit, oItem.PlaceOnSheet);
                        // Expansion columns hold printer-font height and width; every other object
                        // or font gets the none text.
                        asValue[Const.ExcelAutomation.Locate.LocateTable.VerticalExpandColumnIndex]
                            = GetExcelLocateExpandValue(oItem, true);
                        asValue[Const.ExcelAutomation.Locate.LocateTable.HorizontalExpandColumnIndex]
                            = GetExcelLocateExpandValue(oItem, false);
                        // Text type is the font name for text and the symbol name for code
                        // objects.
                        asValue[Const.ExcelAutomation.Locate.LocateTable.TextTypeColumnIndex]
                            = GetExcelLocateTextTypeValue(PrinterInfo, oItem);
                        asValue[Const.ExcelAutomation.Locate.LocateTable.RemarksColumnIndex]
                            = GetExcelLocateRemarksValue(oItem, DotDensity, DisplayUnit);
                        listRow.Add(asValue);
                        // Same height rule as the format table: 1 when placed, 5 otherwise.
                        listRowHeight.Add(oItem.PlaceOnSheet ? 1 : 5);
                    }
                }
                if (listRow.Count > 0)
                {
                    LocateSpecification.Excel.SetTableValues(oActiveSheet, oTemplateSettings.LocateTableCell.CellName, listRow, listRowHeight);
                }
                float fMagnification;
                Size szImageArea;
                Point ptBaseLocation;
                // Same image flags as the format sheet.
                LocateSpecification.Excel.SetCellImage(oActiveSheet, oTemplateSettings.LocateImageCell.CellName, ImageFilePath, ImageDpiX, ImageDpiY, true, true, out fMagnification, out szImageArea, out ptBaseLocation);
                if (fMagnification < 1f)
                {
                    LocateSpecification.Excel.SetCellValue(oActiveSheet, oTemplateSettings.LocateDataCells.ReductionRateCell.CellName,
                        Manager.App.GetBaseString("ExcelCommon.ReductionRateValue", (fMagnification * 100f).ToString("F1")));
                }
                // Circles only when objects exist, since the base position lookup uses First.
                if (enDesignObjects != null && enDesignObjects.Count() > 0)
                {
                    CreateExcelDesignNumberObjects(LocateSpecification.Excel, oActiveSheet, oTemplateSettings.LocateImageCell.CellName,
                        enDesignObjects, SheetSettings, DotDensity, ImageDpiX, ImageDpiY, ptBaseLocation, SheetPosPx, true, fMagnification, IsMirrorRotation);
                }
            }
            finally
            {
                // Releases the sheet reference only; the locate workbook remains open for later
                // calls.
                if (oActiveSheet != null)
                {
                    LocateSpecification.Excel.ReleseExcelComObject(oActiveSheet);
                }
            }
        }

        /// <summary>
        /// Formats the cut position with the unit name: Dot prints the integer, Mm and Inch convert
        /// with the dot density and print four decimals; 0 passed for label or journal sheets
        /// prints as 0 in dots or 0.0000 otherwise.
        /// </summary>
        private static string GetExcelLocateCutPositionValue(int CutPosition, double DotDensity, EnumCoordinateUnit Unit)
        {
            string sUnit = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumCoordinateUnit), Unit);
            string sCutPosition;
            switch (Unit)
            {
                case EnumCoordinateUnit.Dot:
                    sCutPosition = CutPosition.ToString();
                    break;
                case EnumCoordinateUnit.Mm:
                    sCutPosition = Design.Library.DotToMm(DotDensity, CutPosition).ToString("F4");
                    break;
                case EnumCoordinateUnit.Inch:
                    sCutPosition = Design.Library.DotToInch(DotDensity, CutPosition).ToString("F4");
                    break;
                default:
                    // An unknown unit throws an argument error.
                    throw new ArgumentException();
            }
            return Manager.App.GetBaseString("ExcelLocate.CutPositionValue", sCutPosition, sUnit);
        }
        /// <summary>
        /// Returns the none text for objects not placed on the sheet, otherwise the coordinate in
        /// the display unit using the same conversions as the cut position, without unit text.
        /// </summary>
        private static string GetExcelLocatePositionValue(int Locate, double DotDensity, EnumCoordinateUnit Unit, bool PlaceOnSheet)
        {
            if (!PlaceOnSheet)
            {
                return Manager.App.GetBaseString("ExcelLocate.LocateValueNone");
            }
            switch (Unit)
            {
                case EnumCoordinateUnit.Dot:
                    return Locate.ToString();
                case EnumCoordinateUnit.Mm:
                    return Design.Library.DotToMm(DotDensity, Locate).ToString("F4");
                case EnumCoordinateUnit.Inch:
                    return Design.Library.DotToInch(DotDensity, Locate).ToString("F4");
                default:
                    throw new ArgumentException();
            }
        }
        /// <summary>
        /// Expansion applies only to text in printer fonts; Windows and Windows GDI fonts and
        /// non-text objects return the none text.
        /// </summary>
        private static string GetExcelLocateExpandValue(DesignObject Object, bool IsVertical)
        {
            if (Object.ObjectType != EnumObjectType.Text)
            {
                return Manager.App.GetBaseString("ExcelLocate.ExpandValueNone");
            }
            Text oText = Object as Text;
            if (oText.FontType == EnumFontType.Windows || oText.FontType == EnumFontType.WindowsGDI)
            {
                return Manager.App.GetBaseString("ExcelLocate.ExpandValueNone");
            }
            // Any text font type other than Windows and WindowsGDI is read as PrinterFontSettings
            // here.
            PrinterFontSettings oPrinterFontSettings = oText.FontTypeSettings as PrinterFontSettings;
            return (IsVertical ? oPrinterFontSettings.FontHeight : oPrinterFontSettings.FontWidth).ToString();
        }
        /// <summary>
        /// Text returns its font name for the given printer; barcode, two-dimensional code and
        /// composite objects return their symbol name; everything else returns the none text.
        /// </summary>
        private static string GetExcelLocateTextTypeValue(PrinterInfo PrinterInfo, DesignObject Object)
        {
            switch (Object.ObjectType)
            {
                case EnumObjectType.Text:
                    Text oText = Object as Text;
                    return oText.GetFontNameString(PrinterInfo);
                case EnumObjectType.Barcode:
                    Barcode oBarcode = Object as Barcode;
                    return Manager.Printer.Symbols[oBarcode.BarcodeType].SymbolBasic.Name.Value;
                case EnumObjectType.TwoDimensionCode:
                    TwoDimensionCode oTwoDimensionCode = Object as TwoDimensionCode;
                    return Manager.Printer.Symbols[oTwoDimensionCode.TwoDimensionCodeType].SymbolBasic.Name.Value;
                case EnumObjectType.CompositeSymbol:
                    CompositeSymbol oCompositeSymbol = Object as CompositeSymbol;
                    return Manager.Printer.Symbols[oCompositeSymbol.CompositeType].SymbolBasic.Name.Value;
            }
            return Manager.App.GetBaseString("ExcelLocate.TextTypeValueNone");
        }
        /// <summary>
        /// Locate remarks: text shows character pitch and rotation, barcodes show height,
        /// magnification, ratio when the symbol supports it, and rotation; other shapes show
        /// rotation only; any remaining type gets the none text.
        /// </summary>
        private static string GetExcelLocateRemarksValue(DesignObject Object, double DotDensity, EnumCoordinateUnit Unit)
        {
            StringBuilder sRemarks = new StringBuilder();
            switch (Object.ObjectType)
            {
                case EnumObjectType.Text:
                    Text oText = Object as Text;
                    string sCharPitch;
                    string sCharPitchUnit;
                    // Printer fonts may use uniform pitch, which prints a label with no unit;
                    // otherwise FixedPitch is converted like other dot values.
                    if (oText.FontType == EnumFontType.Printer)
                    {
                        PrinterFontSettings oSettings = oText.FontTypeSettings as PrinterFontSettings;
                        if (oSettings.CharPitchType == EnumCharPitchType.Uniform)
                        {
                            sCharPitch = Manager.App.GetBaseString("ExcelLocate.RemarksPitchUniformValue");
                            sCharPitchUnit = string.Empty;
                        }
                        else
                        {
                            switch (Unit)
                            {
                                case EnumCoordinateUnit.Dot:
                                    sCharPitch = oSettings.FixedPitch.ToString();
                                    break;
                                case EnumCoordinateUnit.Mm:
                                    sCharPitch = Design.Library.DotToMm(DotDensity, oSettings.FixedPitch).ToString("F4");
                                    break;
                                case EnumCoordinateUnit.Inch:
                                    sCharPitch = Design.Library.DotToInch(DotDensity, oSettings.FixedPitch).ToString("F4");
                                    break;
                                default:
                                    throw new ArgumentException();
                            }
                            sCharPitchUnit = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumCoordinateUnit), Unit);
                        }
                    }
                    else if (oText.FontType == EnumFontType.Windows)
                    {
                        // Windows font pitch is always numeric and converted from dots.
                        WindowsFontSettings oSettings = oText.FontTypeSettings as WindowsFontSettings;
                        switch (Unit)
                        {
                            case EnumCoordinateUnit.Dot:
                                sCharPitch = oSettings.FixedPitch.ToString();
                                break;
                            case EnumCoordinateUnit.Mm:
                                sCharPitch = Design.Library.DotToMm(DotDensity, oSettings.FixedPitch).ToString("F4");
                                break;
                            case EnumCoordinateUnit.Inch:
                                sCharPitch = Design.Library.DotToInch(DotDensity, oSettings.FixedPitch).ToString("F4");
                                break;
                            default:
                                throw new ArgumentException();
                        }
                        sCharPitchUnit = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumCoordinateUnit), Unit);
                    }
                    else
                    {
                        // Any text font that is neither Printer nor Windows is read as
                        // WindowsFontGDISettings.
                        WindowsFontGDISettings oSettings = oText.FontTypeSettings as WindowsFontGDISettings;
                        switch (Unit)
                        {
                            case EnumCoordinateUnit.Dot:
                                sCharPitch = oSettings.FixedPitch.ToString();
                                break;
                            case EnumCoordinateUnit.Mm:
                                sCharPitch = Design.Library.DotToMm(DotDensity, oSettings.FixedPitch).ToString("F4");
                                break;
                            case EnumCoordinateUnit.Inch:
                                sCharPitch = Design.Library.DotToInch(DotDensity, oSettings.FixedPitch).ToString("F4");
                                break;
                            default:
                                throw new ArgumentException();
                        }
                        sCharPitchUnit = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumCoordinateUnit), Unit);
                    }
                    // Pitch and rotation are joined with one space.
                    sRemarks.Append(Manager.App.GetBaseString("ExcelLocate.RemarksPitchValue", sCharPitch, sCharPitchUnit));
                    sRemarks.Append(" ");
                    sRemarks.Append(Manager.App.GetBaseString("ExcelLocate.RemarksRotateValue",
                        DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumRotation), oText.Rotation)));
                    return sRemarks.ToString();
                // Bar height is converted exactly as in the format remarks.
                case EnumObjectType.Barcode:
                    Barcode oBarcode = Object as Barcode;
                    string sBarHeight;
                    switch (Unit)
                    {
                        case EnumCoordinateUnit.Dot:
                            sBarHeight = oBarcode.BarHeight.ToString();
                            break;
                        case EnumCoordinateUnit.Mm:
                            sBarHeight = Design.Library.DotToMm(DotDensity, oBarcode.BarHeight).ToString("F4");
                            break;
                        case EnumCoordinateUnit.Inch:
                            sBarHeight = Design.Library.DotToInch(DotDensity, oBarcode.BarHeight).ToString("F4");
                            break;
                        default:
                            throw new ArgumentException();
                    }
                    sRemarks.Append(Manager.App.GetBaseString("ExcelLocate.RemarksBarcodeHeightValue",
                        sBarHeight, DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumCoordinateUnit), Unit)));
                    sRemarks.Append(" ");
                    sRemarks.Append(Manager.App.GetBaseString("ExcelLocate.RemarksBarcodeMagnificationValue", oBarcode.Magnification));
                    // The ratio appears only for symbols whose printer entry reports ratio
                    // support.
                    if (Manager.Printer.Symbols[oBarcode.BarcodeType].RatioSupport)
                    {
                        sRemarks.Append(" ");
                        sRemarks.Append(Manager.App.GetBaseString("ExcelLocate.RemarksBarcodeRatioValue",
                            DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumBarRatio), oBarcode.BarRatio)));
                    }
                    sRemarks.Append(" ");
                    sRemarks.Append(Manager.App.GetBaseString("ExcelLocate.RemarksRotateValue",
                        DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumRotation), oBarcode.Rotation)));
                    return sRemarks.ToString();
                // These objects show only their rotation display name.
                case EnumObjectType.TwoDimensionCode:
                case EnumObjectType.CompositeSymbol:
                case EnumObjectType.Graphic:
                case EnumObjectType.Line:
                case EnumObjectType.Rectangle:
                case EnumObjectType.Triangle:
                case EnumObjectType.Circle:
                case EnumObjectType.AutoShape:
                case EnumObjectType.Table:
                case EnumObjectType.Reverse:
                    return Manager.App.GetBaseString("ExcelLocate.RemarksRotateValue",
                        DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumRotation), Object.Rotation));
            }
            // Command, RFID and red area objects fall through to the none text.
            return Manager.App.GetBaseString("ExcelLocate.RemarksValueNone");
        }

        // 変動データファイル仕様書
        private static string GetExcelExternalFileModeValue(bool IsAuto)
        {
            // The mode cell shows the manual label unless the file is read automatically.
            if (!IsAuto)
            {
                return Manager.App.GetBaseString("ExcelExternalFile.ModeValueManual");
            }
            return Manager.App.GetBaseString("ExcelExternalFile.ModeValueAuto");
        }
        private static string GetExcelExternalFileIsRowValue(bool IsRow)
        {
            // Label for whether the input is a row item in the field table.
            if (!IsRow)
            {
                return Manager.App.GetBaseString("ExcelExternalFile.IsRowValueFalse");
            }
            return Manager.App.GetBaseString("ExcelExternalFile.IsRowValueTrue");
        }
        private static string GetExcelVariableFileSeparatorValue(EnumVariableFileFormat FileFormat, string Separator)
        {
            // CSV, PRN and TXT formats map to comma, space and tab labels; any other format shows
            // the manually entered separator.
            switch (FileFormat)
            {
                case EnumVariableFileFormat.Csv:
                    return Manager.App.GetBaseString("ExcelExternalFile.SeparatorValueCsv");
                case EnumVariableFileFormat.Prn:
                    return Manager.App.GetBaseString("ExcelExternalFile.SeparatorValueSpace");
                case EnumVariableFileFormat.Txt:
                    return Manager.App.GetBaseString("ExcelExternalFile.SeparatorValueTab");
                default:
                    return Manager.App.GetBaseString("ExcelExternalFile.SeparatorValueManual", Separator);
            }
        }
        private static string GetExcelVariableFileSkipFirstLineValue(bool IsSkipFirstLine)
        {
            // Label for whether the first line of the file is skipped.
            if (!IsSkipFirstLine)
            {
                return Manager.App.GetBaseString("ExcelExternalFile.SkipFirstLineValueFalse");
            }
            return Manager.App.GetBaseString("ExcelExternalFile.SkipFirstLineValueTrue");
        }
        private static string GetExcelVariableFileQuotationValue(bool IsRemoveQuateMark, string QuotationMark)
        {
            // When quote removal is on, the quote mark itself goes into the label.
            if (!IsRemoveQuateMark)
            {
                return Manager.App.GetBaseString("ExcelExternalFile.QuotationValueFalse");
            }
            return Manager.App.GetBaseString("ExcelExternalFile.QuotationValueTrue", QuotationMark);
        }
        private static string GetExcelVariableFileReadLineEndValue(bool IsReadLineEnd)
        {
            // Label for whether the remaining data at line end is read.
            if (!IsReadLineEnd)
            {
                return Manager.App.GetBaseString("ExcelExternalFile.ReadLineEndValueFalse");
            }
            return Manager.App.GetBaseString("ExcelExternalFile.ReadLineEndValueTrue");
        }
        private static string GetExcelFixedNotReadOverLengthValue(bool NotReadOverLength)
        {
            // Receives the negation of IsRangeOverRead, so a true argument means data beyond range
            // is not read.
            if (!NotReadOverLength)
            {
                return Manager.App.GetBaseString("ExcelExternalFile.NotReadOverLengthValueFalse");
            }
            return Manager.App.GetBaseString("ExcelExternalFile.NotReadOverLengthValueTrue");
        }

        // パターン作成仕様書
        private static List<Input.Data.Input> GetExcelInputRuleInputItems(List<Input.Data.Input> InputItems)
        {
            // Keeps only displayable items, sorted by InputOrder; the input sheet uses this list
            // for both rows and circle numbers.
            return InputItems.Where(oItem => oItem.CanDisplay).OrderBy(oItem => oItem.InputOrder).ToList();
        }
        private static string GetExcelInputTextTypeValue(Input.Data.Input InputItem)
        {
            // Without input checking every item reports single-byte characters.
            if (!InputItem.InputCheckSettings.IsInputCheck)
            {
                return Manager.App.GetBaseString("ExcelInput.TextTypeSingleCharValue");
            }
            // The character type follows the type check; with no type check, the other check type
            // decides, and a condition check shows its comparison type name instead.
            switch (InputItem.InputCheckSettings.InputTypeCheck)
            {
                case EnumInputTypeCheck.None:
                    switch (InputItem.InputCheckSettings.OtherCheckType)
                    {
                        case EnumOtherCheckType.None:
                            return Manager.App.GetBaseString("ExcelInput.TextTypeSingleCharValue");
                        case EnumOtherCheckType.CheckDigit:
                        case EnumOtherCheckType.CheckTable:
                        case EnumOtherCheckType.Special:
                            return Manager.App.GetBaseString("ExcelInput.TextTypeSingleCharValue");
                        case EnumOtherCheckType.PriceRound:
                        case EnumOtherCheckType.DateRange:
                            return Manager.App.GetBaseString("ExcelInput.TextTypeSingleNumericValue");
                        // The settings are cast to ConditionSettings because the Condition check
                        // type carries them.
                        case EnumOtherCheckType.Condition:
                            ConditionSettings oConditionSettings = InputItem.InputCheckSettings.OtherCheckTypeSettings as ConditionSettings;
                            return DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumCompareType), oConditionSettings.CompareType);
                    }
                    // An unknown other check type throws.
                    throw new InvalidOperationException();
                case EnumInputTypeCheck.Numeric:
                case EnumInputTypeCheck.Date:
                case EnumInputTypeCheck.CODE39:
                case EnumInputTypeCheck.CODEBER_NW7:
                    return Manager.App.GetBaseString("ExcelInput.TextTypeSingleNumericValue");
                case EnumInputTypeCheck.Alpha:
                    return Manager.App.GetBaseString("ExcelInput.TextTypeSingleAlphaValue");
                case EnumInputTypeCheck.AlphaNumeric:
                    return Manager.App.GetBaseString("ExcelInput.TextTypeSingleAlphaNumericValue");
                case EnumInputTypeCheck.SingleByte:
                case EnumInputTypeCheck.Hex:
                    return Manager.App.GetBaseString("ExcelInput.TextTypeSingleCharValue");
                case EnumInputTypeCheck.MultiByte:
                    return Manager.App.GetBaseString("ExcelInput.TextTypeMultiCharValue");
            }
            // An input type check outside the listed values throws.
            throw new InvalidOperationException();
        }
        private static string GetExcelInputRemarksValue(Input.Data.Input InputItem)
        {
            // Input remarks list notes in order: cannot input, table conversion, input check
            // details, print count expression; parts are separated by single spaces.
            StringBuilder sRemarks = new StringBuilder();
            if (!InputItem.CanInput)
            {
                // Always empty at this point; the same guard pattern keeps the later parts
                // space-separated.
                if (sRemarks.Length > 0)
                {
                    sRemarks.Append(" ");
                }
                sRemarks.Append(Manager.App.GetBaseString("ExcelInput.RemarksCannotInput"));
            }
            if (InputItem.TableDisplaySettings.IsTableDisplay)
            {
                if (sRemarks.Length > 0)
                {
                    sRemarks.Append(" ");
                }
                sRemarks.Append(Manager.App.GetBaseString("ExcelInput.RemarksTableConvert"));
            }
            if (InputItem.InputCheckSettings.IsInputCheck)
            {
                // Check details are joined with commas and wrapped in one format only if at least
                // one detail exists.
                StringBuilder sCheckInfo = new StringBuilder();
                if (InputItem.InputCheckSettings.IsInputRequired)
                {
                    if (sCheckInfo.Length > 0) { sCheckInfo.Append(","); }
                    sCheckInfo.Append(Manager.App.GetBaseString("ExcelInput.RemarksInputCheckRequired"));
                }
                if (InputItem.InputCheckSettings.IsCompletion)
                {
                    if (sCheckInfo.Length > 0) { sCheckInfo.Append(","); }
                    sCheckInfo.Append(Manager.App.GetBaseString("ExcelInput.RemarksInputCheckCompletion"));
                }
                // With no type check, a condition shows its expression and other check types show
                // their display names; a type check shows its own display name.
                switch (InputItem.InputCheckSettings.InputTypeCheck)
                {
                    case EnumInputTypeCheck.None:
                        switch (InputItem.InputCheckSettings.OtherCheckType)
                        {
                            case EnumOtherCheckType.None:
                                break;
                            case EnumOtherCheckType.Condition:
                                if (sCheckInfo.Length > 0) { sCheckInfo.Append(","); }
                                ConditionSettings oConditionSettings = InputItem.InputCheckSettings.OtherCheckTypeSettings as ConditionSettings;
                                sCheckInfo.Append(Manager.App.GetBaseString("ExcelInput.RemarksInputCheckCondition", oConditionSettings.Expression));
                                break;
                            default:
                                if (sCheckInfo.Length > 0) { sCheckInfo.Append(","); }
                                sCheckInfo.Append(DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), InputItem.InputCheckSettings.OtherCheckType));
                                break;
                        }
                        break;
                    case EnumInputTypeCheck.Numeric:
                    case EnumInputTypeCheck.Alpha:
                    case EnumInputTypeCheck.AlphaNumeric:
                    case EnumInputTypeCheck.SingleByte:
                    case EnumInputTypeCheck.MultiByte:
                    case EnumInputTypeCheck.Date:
                    case EnumInputTypeCheck.Hex:
                    case EnumInputTypeCheck.CODE39:
                    case EnumInputTypeCheck.CODEBER_NW7:
                        if (sCheckInfo.Length > 0) { sCheckInfo.Append(","); }
                        sCheckInfo.Append(DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumInputTypeCheck), InputItem.InputCheckSettings.InputTypeCheck));
                        break;
                    default:
                        throw new InvalidOperationException();
                }
                // An enabled input check with nothing to report adds no text.
                if (sCheckInfo.Length > 0)
                {
                    if (sRemarks.Length > 0)
                    {
                        sRemarks.Append(" ");
                    }
                    sRemarks.Append(Manager.App.GetBaseString("ExcelInput.RemarksInputCheck", sCheckInfo.ToString()));
                }
            }
            // The print count expression is appended last.
            if (InputItem.IsUsingPrintNumberSettings)
            {
                if (sRemarks.Length > 0)
                {
                    sRemarks.Append(" ");
                }
                sRemarks.Append(Manager.App.GetBaseString("ExcelInput.RemarksCalculatePrintNumber", InputItem.PrintNumberSettings.Expression));
            }
            return sRemarks.ToString();
        }
        /// <summary>
        /// Places a numbered circle for each input item whose rendered point is known and whose
        /// circle fits wholly inside the image area; circles already placed are avoided by moving
        /// new ones down.
        /// </summary>
        private static void CreateExcelInputNumberObjects(LibExcel ExcelObject, object Sheet, string CellName,
            IEnumerable<Input.Data.Input> InputItems, SortedList<string, Point> RenderedPoints,
            bool IsActualSizePrint, float Magnification, Size ImageCellSize)
        {
            // Counts every item, including those skipped below, so a circle's number equals its
            // item's 1-based position in InputItems.
            int iNumber = 0;
            // The image area starts at the origin and has the size SetCellImage reported, in the
            // same points as the circle rectangles.
            Rect rcImageCell = new Rect(new Point(), ImageCellSize);
            // Only circles placed in this call are tracked for overlap.
            List<Rect> listExitsRects = new List<Rect>();
            foreach (Input.Data.Input oInputItem in InputItems)
            {
                object oNumberObject = null;
                try
                {
                    // Incremented before any skip so the numbering stays aligned with the table
                    // rows.
                    iNumber++;
                    if (!oInputItem.CanDisplay)
                    {
                        continue;
                    }
                    Point ptInputItem;
                    // Items with no rendered point get no circle but still use up their number.
                    if (!RenderedPoints.TryGetValue(oInputItem.ObjectID, out ptInputItem))
                    {
                        continue;
                    }
                    Rect rcNumberRect = GetExcelInputNumberObjectLocate(ptInputItem, IsActualSizePrint, Magnification, listExitsRects);
                    // A circle that would extend past the image area is dropped, not clipped.
                    if (!rcImageCell.Contains(rcNumberRect))
                    {
                        continue;
                    }
                    listExitsRects.Add(rcNumberRect);
                    // The circle rectangle, number and the constant arguments go to
                    // AddNumberCircleAutoShape, which returns the shape.
                    ExcelObject.AddNumberCircleAutoShape(Sheet, CellName, rcNumberRect, 1, iNumber, 8f, out oNumberObject);
                }
                finally
                {
                    // Each shape reference is released inside the loop so references do not pile
                    // up across items.
                    if (oNumberObject != null)
                    {
                        ExcelObject.ReleseExcelComObject(oNumberObject);
                    }
                }
            }
        }
        /// <summary>
        /// Converts a rendered pixel point to points, scales it and places a 20 by 20 rectangle
        /// there, then moves it down until it overlaps no earlier circle.
        /// </summary>
        private static Rect GetExcelInputNumberObjectLocate(Point InputItemPoint,
            bool IsActualSizePrint, float Magnification, List<Rect> ExitsRects)
        {
            // Actual-size printing scales by 1.1 times the image magnification; otherwise the
            // magnification alone is used.
            double dMagnification = IsActualSizePrint ? (1.1 * Magnification) : Magnification;
            // LibImage.DpiX converts both X and Y from pixels to points.
            Rect oTempNumberRect = new Rect(LibNumber<double>.PixelToPoint(InputItemPoint.X, LibImage.DpiX) * dMagnification,
                LibNumber<double>.PixelToPoint(InputItemPoint.Y, LibImage.DpiX) * dMagnification,
                Const.ExcelAutomation.Common.InputNumberObjectWidth,
                Const.ExcelAutomation.Common.InputNumberObjectHeight);
            while (true)
            {
                // Of all overlapping circles the one with the widest horizontal overlap decides
                // the step.
                IEnumerable<Rect> enIntersectRects = ExitsRects.Where(oItem => oItem.IntersectsWith(oTempNumberRect)).OrderByDescending(oItem => Rect.Intersect(oTempNumberRect, oItem).Width);
                if (enIntersectRects == null || enIntersectRects.Count() < 1)
                {
                    return oTempNumberRect;
                }
                Rect rcIntersectRect = Rect.Intersect(oTempNumberRect, enIntersectRects.First());
                // Moves down by the overlap height plus 1. Trace: a circle at Y=100 against one
                // spanning 110 to 130 overlaps by 10, moves to 111, then overlaps by 19 and moves
                // to 131, where it is clear.
                oTempNumberRect.Y += rcIntersectRect.Height + 1;
            }
        }
        private static IEnumerable<DesignObject> GetExcelFormatListDesignObjects(ArrayOfDesignObject DesignObjects)
        {
            // Null or empty input yields an empty list so callers can count and enumerate without
            // checks.
            if (DesignObjects == null || DesignObjects.Count < 1)
            {
                return new List<DesignObject>();
            }
            // Drops NotPrint objects and orders placed objects first, because false sorts before
            // true, then by Y and X; the result is a deferred query.
            return DesignObjects.Where(oItem => oItem.PrintMode != EnumPrintMode.NotPrint).OrderBy(oItem => !oItem.PlaceOnSheet).ThenBy(oItem => oItem.Y).ThenBy(oItem => oItem.X);
        }
        private static List<Input.Data.Input> GetExcelFieldDefinitionInputList(List<Input.Data.Input> InputItems)
        {
            // Null or empty input yields an empty list.
            if (InputItems == null || InputItems.Count < 1)
            {
                return new List<Input.Data.Input>();
            }
            // Field table rows follow InputOrder; unlike the input-rule list, no CanDisplay filter
            // applies.
            return InputItems.OrderBy(oItem => oItem.InputOrder).ToList();
        }

        private static string GetExcelTemplatePath(ExcelSettings.EnumExcelSpecificationType Type)
        {
            // Maps each specification type to its template path from the app settings; an unknown
            // type throws.
            switch (Type)
            {
                case ExcelSettings.EnumExcelSpecificationType.Format:
                    return Manager.App.ExcelFormatTemplatePath;
                case ExcelSettings.EnumExcelSpecificationType.Locate:
                    return Manager.App.ExcelLocateTemplatePath;
                case ExcelSettings.EnumExcelSpecificationType.FixedFile:
                    return Manager.App.ExcelFixedFileTemplatePath;
                case ExcelSettings.EnumExcelSpecificationType.VariableFile:
                    return Manager.App.ExcelVariableFileTemplatePath;
                case ExcelSettings.EnumExcelSpecificationType.Input:
                    return Manager.App.ExcelInputTemplatePath;
            }
            throw new ArgumentException();
        }
        private static void GetExcelSheetName(string MLFilePath, bool? IsFrontSide, out string SheetName, out string Suffix)
        {
            SheetName = string.Empty;
            Suffix = string.Empty;
            // The sheet name is the layout file name without extension.
            SheetName = Path.GetFileNameWithoutExtension(MLFilePath);
            // true adds the front suffix, false the back suffix, and null adds none; the public
            // methods pass null for single-sided and single-sheet output.
            if (IsFrontSide.HasValue && IsFrontSide.Value)
            {
                Suffix = Manager.App.GetBaseString("ExcelCommon.FrontSideSheetModifier");
            }
            else if (IsFrontSide.HasValue && !IsFrontSide.Value)
            {
                Suffix = Manager.App.GetBaseString("ExcelCommon.BackSideSheetModifier");
            }
        }
        private static void GetExcelSheetDefaultName(ExcelSettings.EnumExcelSpecificationType Type, bool? IsFrontSide, out string DefaultSheetName, out string Suffix)
        {
            DefaultSheetName = string.Empty;
            Suffix = string.Empty;
            // Format and Locate default names take the side suffix below; external file and input
            // default names return early with an empty suffix.
            switch (Type)
            {
                case ExcelSettings.EnumExcelSpecificationType.Format:
                    DefaultSheetName = Manager.App.GetBaseString("ExcelFormat.DefaultSheetName");
                    break;
                case ExcelSettings.EnumExcelSpecificationType.Locate:
                    DefaultSheetName = Manager.App.GetBaseString("ExcelLocate.DefaultSheetName");
                    break;
                case ExcelSettings.EnumExcelSpecificationType.FixedFile:
                case ExcelSettings.EnumExcelSpecificationType.VariableFile:
                    DefaultSheetName = Manager.App.GetBaseString("ExcelExternalFile.DefaultSheetName");
                    return;                    
                case ExcelSettings.EnumExcelSpecificationType.Input:
                    DefaultSheetName = Manager.App.GetBaseString("ExcelInput.DefaultSheetName");
                    return;                    
                default:
                    throw new ArgumentException();
            }
            // Same suffix rule as GetExcelSheetName.
            if (IsFrontSide.HasValue && IsFrontSide.Value)
            {
                Suffix = Manager.App.GetBaseString("ExcelCommon.FrontSideSheetModifier");
            }
            else if (IsFrontSide.HasValue && !IsFrontSide.Value)
            {
                Suffix = Manager.App.GetBaseString("ExcelCommon.BackSideSheetModifier");
            }
        }
        /// <summary>
        /// Builds the name column: pasted data shows its first 64 characters after newline
        /// trimming, variable data shows the variable name, and other objects show a fixed type
        /// name.
        /// </summary>
        private static string GetExcelDesignObjectNameValue(DesignObject Object, ArrayOfVariable LocalVariables, ArrayOfVariable GlobalVariables)
        {
            StringBuilder oTempValue = new StringBuilder();
            switch (Object.ObjectType)
            {
                case EnumObjectType.Text:
                    Text oText = Object as Text;
                    switch (oText.DataType)
                    {
                        case EnumDataType.Paste:
                            return LibString.Left(LibString.TrimNewLine(oText.PasteText), Const.ExcelAutomation.Format.TextTrimLength);
                        case EnumDataType.Variable:
                            switch (oText.VariableReference)
                            {
                                case EnumVariableReference.Local:
                                    return LocalVariables.GetVariable(oText.VariableNumber).Name;
                                case EnumVariableReference.Global:
                                    return GlobalVariables.GetVariable(oText.VariableNumber).Name;
                            }
                            throw new InvalidOperationException();
                    }
                    throw new InvalidOperationException();
                case EnumObjectType.Barcode:
                    Barcode oBarcode = Object as Barcode;
                    switch (oBarcode.DataType)
                    {
                        case EnumDataType.Paste:
                            return LibString.Left(LibString.TrimNewLine(oBarcode.PasteData), Const.ExcelAutomation.Format.TextTrimLength);
                        case EnumDataType.Variable:
                            switch (oBarcode.VariableReference)
                            {
                                case EnumVariableReference.Local:
                                    return LocalVariables.GetVariable(oBarcode.VariableNumber).Name;
                                case EnumVariableReference.Global:
                                    return GlobalVariables.GetVariable(oBarcode.VariableNumber).Name;
                            }
                            throw new InvalidOperationException();
                    }
                    throw new InvalidOperationException();
                case EnumObjectType.TwoDimensionCode:
                    TwoDimensionCode oTwoDimensionCode = Object as TwoDimensionCode;
                    switch (oTwoDimensionCode.DataType)
                    {
                        case EnumDataType.Paste:
                            return LibString.Left(LibString.TrimNewLine(oTwoDimensionCode.PasteData), Const.ExcelAutomation.Format.TextTrimLength);
                        case EnumDataType.Variable:
                            switch (oTwoDimensionCode.VariableReference)
                            {
                                case EnumVariableReference.Local:
                                    return LocalVariables.GetVariable(oTwoDimensionCode.VariableNumber).Name;
                                case EnumVariableReference.Global:
                                    return GlobalVariables.GetVariable(oTwoDimensionCode.VariableNumber).Name;
                            }
                            throw new InvalidOperationException();
                    }
                    throw new InvalidOperationException();
                case EnumObjectType.CompositeSymbol:
                    CompositeSymbol oCompositeSymbol = Object as CompositeSymbol;
                    switch (oCompositeSymbol.DataType)
                    {
                        case EnumDataType.Paste:
                            // Composite paste data shows both parts joined by "|" when a second
                            // part exists.
                            oTempValue = new StringBuilder();
                            oTempValue.Append(LibString.Left(LibString.TrimNewLine(oCompositeSymbol.PasteData1), Const.ExcelAutomation.Format.TextTrimLength));
                            if (!string.IsNullOrEmpty(oCompositeSymbol.PasteData2))
                            {
                                oTempValue.Append("|");
                                oTempValue.Append(LibString.Left(LibString.TrimNewLine(oCompositeSymbol.PasteData2), Const.ExcelAutomation.Format.TextTrimLength));
                            }
                            return oTempValue.ToString();
                        case EnumDataType.Variable:
                            oTempValue = new StringBuilder();
                            switch (oCompositeSymbol.VariableReference1)
                            {
                                case EnumVariableReference.Local:
                                    oTempValue.Append(LocalVariables.GetVariable(oCompositeSymbol.VariableNumber1).Name);
                                    break;
                                case EnumVariableReference.Global:
                                    oTempValue.Append(GlobalVariables.GetVariable(oCompositeSymbol.VariableNumber1).Name);
                                    break;
                                default:
                                    throw new InvalidOperationException();
                            }
                            // The second composite variable is shown only when its number is
                            // present and valid.
                            if (oCompositeSymbol.VariableNumber2 != null && oCompositeSymbol.VariableNumber2.IsValid)
                            {
                                oTempValue.Append("|");
                                switch (oCompositeSymbol.VariableReference2)
                                {
                                    case EnumVariableReference.Local:
                                        oTempValue.Append(LocalVariables.GetVariable(oCompositeSymbol.VariableNumber2).Name);
                                        break;
                                    case EnumVariableReference.Global:
                                        oTempValue.Append(GlobalVariables.GetVariable(oCompositeSymbol.VariableNumber2).Name);
                                        break;
                                    default:
                                        throw new InvalidOperationException();
                                }
                            }
                            return oTempValue.ToString();
                    }
                    throw new InvalidOperationException();
                case EnumObjectType.Graphic:
                    return Manager.App.GetBaseString("ExcelCommon.DesignObjectNameGraphic");
                case EnumObjectType.Command:
                    return Manager.App.GetBaseString("ExcelCommon.DesignObjectNameCommand");
                case EnumObjectType.Rfid:
                    return Manager.App.GetBaseString("ExcelCommon.DesignObjectNameRfid");
                case EnumObjectType.Line:
                    return Manager.App.GetBaseString("ExcelCommon.DesignObjectNameLine");
                case EnumObjectType.Rectangle:
                    return Manager.App.GetBaseString("ExcelCommon.DesignObjectNameRectangle");
                case EnumObjectType.Triangle:
                    return Manager.App.GetBaseString("ExcelCommon.DesignObjectNameTriangle");
                case EnumObjectType.Circle:
                    return Manager.App.GetBaseString("ExcelCommon.DesignObjectNameCircle");
                case EnumObjectType.AutoShape:
                    // Auto shapes name the star or arrow type; any other auto shape type throws.
                    AutoShape oAutoShape = Object as AutoShape;
                    switch (oAutoShape.AutoShapeType)
                    {
                        case EnumAutoShapeType.Star:
                            return Manager.App.GetBaseString("ExcelCommon.DesignObjectNameStar");
                        case EnumAutoShapeType.Arrow:
                            return Manager.App.GetBaseString("ExcelCommon.DesignObjectNameArrow");
                    }
                    throw new InvalidOperationException();
                case EnumObjectType.Table:
                    return Manager.App.GetBaseString("ExcelCommon.DesignObjectNameTable");
                case EnumObjectType.Reverse:
                    return Manager.App.GetBaseString("ExcelCommon.DesignObjectNameReverse");
                case EnumObjectType.RedArea:
                    return Manager.App.GetBaseString("ExcelCommon.DesignObjectNameRedArea");
            }
            // An unknown object type throws.
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Builds the length column: shape-like objects get the none text, data objects get the
        /// length computed by the matching LibUI helper from the object, the referenced variable
        /// lengths and the printer encoding.
        /// </summary>
        private static string GetExcelDesignObjectLengthValue(DesignObject Object, ArrayOfVariable LocalVariables, ArrayOfVariable GlobalVariables, Encoding PrinterEncoding)
        {
            // Lengths stay 0 for pasted data, so the LibUI helpers receive 0 in that case.
            int iDataLength1 = 0;
            int iDataLength2 = 0;
            switch (Object.ObjectType)
            {
                case EnumObjectType.Graphic:
                case EnumObjectType.Line:
                case EnumObjectType.Rectangle:
                case EnumObjectType.Triangle:
                case EnumObjectType.Circle:
                case EnumObjectType.AutoShape:
                case EnumObjectType.Table:
                case EnumObjectType.Reverse:
                case EnumObjectType.RedArea:
                    return Manager.App.GetBaseString("ExcelLocate.LengthValueNone");
                case EnumObjectType.Text:
                    Text oText = Object as Text;
                    // Only variable text passes a variable length to the helper.
                    if (oText.DataType == EnumDataType.Variable)
                    {
                        if (oText.VariableReference == EnumVariableReference.Local)
                        {
                            iDataLength1 = LocalVariables.GetVariable(oText.VariableNumber).Length;
                        }
                        else
                        {
                            iDataLength1 = GlobalVariables.GetVariable(oText.VariableNumber).Length;
                        }
                    }
                    return LibUI.GetTextObjectDataLength(oText, iDataLength1, PrinterEncoding).ToString();
                case EnumObjectType.Barcode:
                    Barcode oBarcode = Object as Barcode;
                    if (oBarcode.DataType == EnumDataType.Variable)
                    {
                        if (oBarcode.VariableReference == EnumVariableReference.Local)
                        {
                            iDataLength1 = LocalVariables.GetVariable(oBarcode.VariableNumber).Length;
                        }
                        else
                        {
                            iDataLength1 = GlobalVariables.GetVariable(oBarcode.VariableNumber).Length;
                        }
                    }
                    return LibUI.GetBarcodeObjectDataLength(oBarcode, iDataLength1, PrinterEncoding).ToString();
                case EnumObjectType.TwoDimensionCode:
                    TwoDimensionCode oTwoDimensionCode = Object as TwoDimensionCode;
                    if (oTwoDimensionCode.DataType == EnumDataType.Variable)
                    {
                        if (oTwoDimensionCode.VariableReference == EnumVariableReference.Local)
                        {
                            iDataLength1 = LocalVariables.GetVariable(oTwoDimensionCode.VariableNumber).Length;
                        }
                        else
                        {
                            iDataLength1 = GlobalVariables.GetVariable(oTwoDimensionCode.VariableNumber).Length;
                        }
                    }
                    return LibUI.GetTwoDimensionCodeObjectDataLength(oTwoDimensionCode, iDataLength1, PrinterEncoding).ToString();
                case EnumObjectType.CompositeSymbol:
                    CompositeSymbol oCompositeSymbol = Object as CompositeSymbol;
                    // Composite symbols pass both variable lengths; the second stays 0 without a
                    // valid second variable.
                    if (oCompositeSymbol.DataType == EnumDataType.Variable)
                    {
                        if (oCompositeSymbol.VariableReference1 == EnumVariableReference.Local)
                        {
                            iDataLength1 = LocalVariables.GetVariable(oCompositeSymbol.VariableNumber1).Length;
                        }
                        else
                        {
                            iDataLength1 = GlobalVariables.GetVariable(oCompositeSymbol.VariableNumber1).Length;
                        }

                        if (oCompositeSymbol.VariableNumber2 != null && oCompositeSymbol.VariableNumber2.IsValid)
                        {
                            if (oCompositeSymbol.VariableReference2 == EnumVariableReference.Local)
                            {
                                iDataLength2 = LocalVariables.GetVariable(oCompositeSymbol.VariableNumber2).Length;
                            }
                            else
                            {
                                iDataLength2 = GlobalVariables.GetVariable(oCompositeSymbol.VariableNumber2).Length;
                            }
                        }
                    }
                    return LibUI.GetCompositeSymbolObjectDataLength(oCompositeSymbol, iDataLength1, iDataLength2, PrinterEncoding).ToString();
                case EnumObjectType.Command:
                    Command oCommand = Object as Command;
                    // Commands decide variable use through IsDataVariable instead of a data type
                    // value.
                    if (oCommand.IsDataVariable)
                    {
                        if (oCommand.VariableReference == EnumVariableReference.Local)
                        {
                            iDataLength1 = LocalVariables.GetVariable(oCommand.VariableNumber).Length;
                        }
                        else
                        {
                            iDataLength1 = GlobalVariables.GetVariable(oCommand.VariableNumber).Length;
                        }
                    }
                    return LibUI.GetCommandObjectDataLength(oCommand, iDataLength1, PrinterEncoding).ToString();
                case EnumObjectType.Rfid:
                    Rfid oRfid = Object as Rfid;
                    // Non-UHF tags use the common RFID length helper.
                    if(oRfid.CommunicationBand != EnumCommunicationBand.UHF)
                    {
                        if (oRfid.DataType == EnumDataType.Variable)
                        {
                            if (oRfid.VariableReference == EnumVariableReference.Local)
                            {
                                iDataLength1 = LocalVariables.GetVariable(oRfid.VariableNumber).Length;
                            }
                            else
                            {
                                iDataLength1 = GlobalVariables.GetVariable(oRfid.VariableNumber).Length;
                            }
                        }
                        return LibUI.GetRfidObjectDataLength(oRfid, iDataLength1, PrinterEncoding).ToString();
                    }
                    else
                    {
                        if (oRfid.CommunicationBandSettings is UHFSettings)
                        {
                            UHFSettings targetRfidsetting = oRfid.CommunicationBandSettings as UHFSettings;

                            // UHF variable data passes EPC and USER variable lengths; an
                            // unresolved variable leaves its length at 0.
                            if (targetRfidsetting.DataTypeUHF == EnumDataType.Variable)
                            {
                                if(targetRfidsetting.IsEnableEPC)
                                {
                                    VariableItem tempEPCVariable = null;
                                    if (targetRfidsetting.VariableReferenceEPC == EnumVariableReference.Local)
                                    {
                                        tempEPCVariable = LocalVariables.GetVariable(targetRfidsetting.VariableNumberEPC);
                                    }
                                    else
                                    {
                                        tempEPCVariable = GlobalVariables.GetVariable(targetRfidsetting.VariableNumberEPC);
                                    }
                                    if (tempEPCVariable != null)
                                    {
                                        iDataLength1 = tempEPCVariable.Length;
                                    }
                                }

                                if (targetRfidsetting.IsEnableUSER)
                                {
                                    VariableItem tempUSERVariable = null;
                                    if (targetRfidsetting.VariableReferenceUSER == EnumVariableReference.Local)
                                    {
                                        tempUSERVariable = LocalVariables.GetVariable(targetRfidsetting.VariableNumberUSER);
                                    }
                                    else
                                    {
                                        tempUSERVariable = GlobalVariables.GetVariable(targetRfidsetting.VariableNumberUSER);
                                    }
                                    if (tempUSERVariable != null)
                                    {
                                        iDataLength2 = tempUSERVariable.Length;
                                    }
                                }
                                
                            }

                            // Pasted UHF data reaches the helper with both lengths 0.
                            return LibUI.GetRfidUHFObjectDataLength(oRfid, iDataLength1, iDataLength2, PrinterEncoding).ToString();
                        }
                        else
                            throw new InvalidOperationException();
                    }
                    
                    
            }
            // Any type not listed throws.
            throw new InvalidOperationException();
        }

        // 作図仕様書
        private static void CreateExcelDesignNumberObjects(LibExcel ExcelObject, object Sheet, string CellName, IEnumerable<DesignObject> DesignObjects, SheetSettings SheetSettings,
            double DotDensity, double ImageDpiX, double ImageDpiY, Point ImageOffset, Point SheetPosPx, bool IsActualSizePrint, float Magnification, bool IsMirrorRotation)
        {
            // Numbering counts every object, including unplaced ones; since unplaced objects sort
            // last, placed objects take numbers 1 to k.
            int iNumber = 0;
            // The sheet's pixel position in the image becomes points using the image DPI on each
            // axis.
            Point ptSheetPoint = new Point(LibNumber<double>.PixelToPoint(SheetPosPx.X, ImageDpiX), LibNumber<double>.PixelToPoint(SheetPosPx.Y, ImageDpiY));
            // The sheet size in mm becomes points and is scaled like the objects: by 1.1 times the
            // magnification, since callers pass IsActualSizePrint as true.
            Size szSheetSize = new Size(Design.Library.MmToPoint(SheetSettings.SheetWidth) * (IsActualSizePrint ? (Magnification * 1.1) : Magnification),
                Design.Library.MmToPoint(SheetSettings.SheetHeight) * (IsActualSizePrint ? (Magnification * 1.1) : Magnification));
            // In mirror mode the sheet point is the right edge, so the rectangle extends to its
            // left.
            Rect rcSheetRect = !IsMirrorRotation ? new Rect(ptSheetPoint, szSheetSize) : new Rect(ptSheetPoint.X - szSheetSize.Width, ptSheetPoint.Y, szSheetSize.Width, szSheetSize.Height);
            double dLeftBase;
            double dRightBase;
            // The left and right number columns are computed once from all objects and the sheet.
            GetExcelNumberObjectBasePosX(DesignObjects, ImageOffset, rcSheetRect, DotDensity, IsActualSizePrint, Magnification, IsMirrorRotation, out dLeftBase, out dRightBase);
            List<Rect> listExitsRects = new List<Rect>();
            foreach (DesignObject oDesignObject in DesignObjects)
            {
                object oAutoShape = null;
                object oNumberObject = null;
                try
                {
                    // Incremented before the placement check so numbering matches the table order.
                    iNumber++;
                    // PlaceOnSheetの値をチェックし、設置オフなら番号は出力しない。
                    if (!oDesignObject.PlaceOnSheet)
                    {
                        continue;
                    }
                    // Reset to Center for every object so GetExcelDesignObjectLocate chooses a
                    // side afresh each time.
                    HorizontalAlignment oNumberObjectAlignment = HorizontalAlignment.Center;
                    Rect rcObjectarea;
                    Rect rcNumberRect;
                    GetExcelDesignObjectLocate(ImageOffset, rcSheetRect, dLeftBase, dRightBase, oDesignObject, DotDensity, IsActualSizePrint, Magnification, IsMirrorRotation, listExitsRects,
                        ref oNumberObjectAlignment, out rcObjectarea, out rcNumberRect);
                    // Only circle rectangles are recorded, so later circles avoid earlier circles
                    // but not object areas.
                    listExitsRects.Add(rcNumberRect);
                    // The transparent rectangle carries the object's name and covers its rendered
                    // area.
                    ExcelObject.AddTransparentRectAutoShape(Sheet, CellName, oDesignObject.Name, rcObjectarea, out oAutoShape);
                    ExcelObject.AddNumberCircleAutoShape(Sheet, CellName, rcNumberRect, 1, iNumber, 8f, out oNumberObject);
                    // The connector joins the circle to the rectangle; 4 is passed through
                    // unchanged.
                    ExcelObject.AddAutoShapeConnector(Sheet, CellName, oNumberObject, oAutoShape, 4);
                }
                finally
                {
                    // Both shape references are released after each object, even if one Add call
                    // threw.
                    if (oNumberObject != null)
                    {
                        ExcelObject.ReleseExcelComObject(oNumberObject);
                    }
                    if (oAutoShape != null)
                    {
                        ExcelObject.ReleseExcelComObject(oAutoShape);
                    }
                }
            }
        }
        /// <summary>
        /// Finds the x positions of the left and right number columns: LeftBase is 25 points left
        /// of whichever is further left, the sheet edge or the leftmost object, and RightBase is 25
        /// points right of the furthest right edge. Example after offset: sheet 50 to 250 and
        /// objects 40 to 230 give LeftBase 15 and RightBase 275.
        /// </summary>
        private static void GetExcelNumberObjectBasePosX(IEnumerable<DesignObject> DesignObjects, Point ImageOffset, Rect SheetRect,
            double DotDensity, bool IsActualSizePrint, float Magnification, bool IsMirrorRotation, out double LeftBase, out double RightBase)
        {
            // Unplaced objects are included, so their areas can push the columns outward too.
            IEnumerable<Rect> enCalcPos = DesignObjects.Select(oItem => GetExcelRenderedDesignObjectArea(SheetRect, oItem, DotDensity, IsActualSizePrint, Magnification, IsMirrorRotation));
            // First throws on an empty sequence, which is why the callers check Count() first.
            Rect rcObjectLeftPos = enCalcPos.OrderBy(n => n.X).First();
            Rect rcObjectRightPos = enCalcPos.OrderByDescending(n => n.X + n.Width).First();

            // Rect is a struct, so these offsets change local copies only; the caller's sheet
            // rectangle is unaffected.
            SheetRect.Offset(ImageOffset.X, ImageOffset.Y);
            rcObjectLeftPos.Offset(ImageOffset.X, ImageOffset.Y);
            rcObjectRightPos.Offset(ImageOffset.X, ImageOffset.Y);

            if (SheetRect.Left < rcObjectLeftPos.Left)
            {
                LeftBase = SheetRect.Left - Const.ExcelAutomation.Common.FormatLocateNumberObjectOffSetX;
            }
            else
            {
                LeftBase = rcObjectLeftPos.Left - Const.ExcelAutomation.Common.FormatLocateNumberObjectOffSetX;
            }
            if (SheetRect.Right > rcObjectRightPos.Right)
            {
                RightBase = SheetRect.Right + Const.ExcelAutomation.Common.FormatLocateNumberObjectOffSetX;
            }
            else
            {
                RightBase = rcObjectRightPos.Right + Const.ExcelAutomation.Common.FormatLocateNumberObjectOffSetX;
            }
        }
        /// <summary>
        /// Computes an object's rendered area in points: its dot rectangle is adjusted for
        /// rotation, converted with the dot density, placed relative to the sheet, and then scaled.
        /// </summary>
        private static Rect GetExcelRenderedDesignObjectArea(Rect SheetRect, DesignObject DesignObject, double DotDensity,
            bool IsActualSizePrint, float Magnification, bool IsMirrorRotation)
        {
            IntRect rcActualSize;
            // Free-direction lines are bounded by their start and end points instead of their area
            // size.
            if (DesignObject.ObjectType == EnumObjectType.Line && (DesignObject as Line) is Line oLine && oLine.Direction == EnumDirection.Free)
            {
                rcActualSize = new IntRect(new IntPoint(oLine.X, oLine.Y), new IntPoint(oLine.EndX, oLine.EndY));
            }
            else
            {
                // X and Y mark the anchor; for example X=100, Y=200, width 60 and height 20 give
                // (100,200,60,20) at 0 degrees, (100,140,20,60) at 90, (40,180,60,20) at 180 and
                // (80,200,20,60) at 270.
                switch (DesignObject.Rotation)
                {
                    case EnumRotation.Rotation0:
                        rcActualSize = new IntRect(DesignObject.X, DesignObject.Y,
                            DesignObject.AreaShapeWidth, DesignObject.AreaShapeHeight);
                        break;
                    case EnumRotation.Rotation90:
                        rcActualSize = new IntRect(DesignObject.X,
                            DesignObject.Y - DesignObject.AreaShapeWidth,
                            DesignObject.AreaShapeHeight, DesignObject.AreaShapeWidth);
                        break;
                    case EnumRotation.Rotation180:
                        rcActualSize = new IntRect(DesignObject.X - DesignObject.AreaShapeWidth,
                            DesignObject.Y - DesignObject.AreaShapeHeight,
                            DesignObject.AreaShapeWidth, DesignObject.AreaShapeHeight);
                        break;
                    case EnumRotation.Rotation270:
                        rcActualSize = new IntRect(DesignObject.X - DesignObject.AreaShapeHeight, DesignObject.Y,
                            DesignObject.AreaShapeHeight, DesignObject.AreaShapeWidth);
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
            // All callers pass true, so the scale is 1.1 times the magnification.
            double dMagnification = IsActualSizePrint ? (Magnification * 1.1) : Magnification;
            Rect oResult;
            // The sheet offset is added before scaling: sheet left 10, object X at 20 points and
            // magnification 0.5 give (10+20)*0.55 = 16.5.
            if (!IsMirrorRotation)
            {
                oResult = new Rect((SheetRect.Left + Design.Library.DotToPoint(DotDensity, rcActualSize.X)) * dMagnification,
                    (SheetRect.Top + Design.Library.DotToPoint(DotDensity, rcActualSize.Y)) * dMagnification,
                    Design.Library.DotToPoint(DotDensity, rcActualSize.Width) * dMagnification,
                    Design.Library.DotToPoint(DotDensity, rcActualSize.Height) * dMagnification);
            }
            else
            {
                // Mirror mode measures from the sheet's right edge to the object's far edge: with
                // right edge 300 and the object spanning 10 to 40 points, X is (300-40) times the
                // scale.
                oResult = new Rect((SheetRect.Right - Design.Library.DotToPoint(DotDensity, rcActualSize.X + rcActualSize.Width)) * dMagnification,
                    (SheetRect.Top + Design.Library.DotToPoint(DotDensity, rcActualSize.Y)) * dMagnification,
                    Design.Library.DotToPoint(DotDensity, rcActualSize.Width) * dMagnification,
                    Design.Library.DotToPoint(DotDensity, rcActualSize.Height) * dMagnification);
            }
            return oResult;
        }
        /// <summary>
        /// Finds an object's rendered area and a free spot for its number circle. A Center
        /// alignment is resolved to Left or Right by the sheet's midline; the circle is vertically
        /// centred on the object at the chosen column and moved outward past earlier circles. A
        /// left circle pushed below x=0 switches to the right side by recursing.
        /// </summary>
        private static void GetExcelDesignObjectLocate(Point ImageOffset, Rect SheetRect, double NumberLeftBasePosX, double NumberRightBasePosX,
            DesignObject DesignObject, double DotDensity, bool IsActualSizePrint, float Magnification, bool IsMirrorRotation,
            List<Rect> ExitsRects, ref HorizontalAlignment NumberObjectAlignment, out Rect DesignObjectArea, out Rect NumberArea)
        {
            DesignObjectArea = GetExcelRenderedDesignObjectArea(SheetRect, DesignObject, DotDensity, IsActualSizePrint, Magnification, IsMirrorRotation);
            if (NumberObjectAlignment == HorizontalAlignment.Center)
            {
                // Midline tests: with sheet left 0 and width 200 the midline is 100; an object at
                // 20 to 60 goes Left, 110 to 150 goes Right, and 40 to 120 straddles it with 60 of
                // its 80 width to the left, so it goes Left.
                if (SheetRect.Left + SheetRect.Width / 2 > DesignObjectArea.Right)
                {
                    NumberObjectAlignment = HorizontalAlignment.Left;
                }
                else if (SheetRect.Left + SheetRect.Width / 2 < DesignObjectArea.Left)
                {
                    NumberObjectAlignment = HorizontalAlignment.Right;
                }
                else if (SheetRect.Left + SheetRect.Width / 2 - DesignObjectArea.Left > DesignObjectArea.Width / 2)
                {
                    NumberObjectAlignment = HorizontalAlignment.Left;
                }
                else
                {
                    NumberObjectAlignment = HorizontalAlignment.Right;
                }
            }

            // Side choice uses un-offset coordinates; the object area is moved into image
            // coordinates only afterwards.
            DesignObjectArea.Offset(ImageOffset.X, ImageOffset.Y);
            switch (NumberObjectAlignment)
            {
                case HorizontalAlignment.Left:
                    {
                        // The circle's right edge sits on LeftBase and its centre matches the
                        // object's vertical centre.
                        Rect oTempNumberRect = new Rect(NumberLeftBasePosX - Const.ExcelAutomation.Common.FormatLocateNumberObjectWidth,
                        DesignObjectArea.Y + DesignObjectArea.Height / 2 - Const.ExcelAutomation.Common.FormatLocateNumberObjectHeight / 2,
                        Const.ExcelAutomation.Common.FormatLocateNumberObjectWidth, Const.ExcelAutomation.Common.FormatLocateNumberObjectHeight);
                        while (true)
                        {
                            // Running off the left edge retries the whole placement on the right
                            // side; the recursion recomputes the object area, so the offset is not
                            // applied twice.
                            if (oTempNumberRect.X < 0)
                            {
                                NumberObjectAlignment = HorizontalAlignment.Right;
                                GetExcelDesignObjectLocate(ImageOffset, SheetRect, NumberLeftBasePosX, NumberRightBasePosX, DesignObject, DotDensity, IsActualSizePrint, Magnification, IsMirrorRotation, ExitsRects,
                                    ref NumberObjectAlignment, out DesignObjectArea, out NumberArea);
                                return;
                            }
                            // Among overlapping circles the widest horizontal overlap decides the
                            // step.
                            IEnumerable<Rect> enIntersectRects = ExitsRects.Where(oItem => oItem.IntersectsWith(oTempNumberRect)).OrderByDescending(oItem => Rect.Intersect(oTempNumberRect, oItem).Width);
                            if (enIntersectRects == null || enIntersectRects.Count() < 1)
                            {
                                NumberArea = oTempNumberRect;
                                return;
                            }
                            Rect rcIntersectRect = Rect.Intersect(oTempNumberRect, enIntersectRects.First());
                            // Moves away by the overlap width plus 1: a circle at 100 to 125
                            // against one at 90 to 115 moves to 84, then by 20 to 64, where it is
                            // clear.
                            switch (NumberObjectAlignment)
                            {
                                case HorizontalAlignment.Left:
                                    oTempNumberRect.X -= rcIntersectRect.Width + 1;
                                    break;
                                case HorizontalAlignment.Right:
                                    oTempNumberRect.X += rcIntersectRect.Width + 1;
                                    break;
                                default:
                                    throw new InvalidOperationException();
                            }
                        }
                    }
                case HorizontalAlignment.Right:
                    {
                        // Right-side circles start at RightBase and only move further right, so
                        // this branch never switches sides.
                        Rect oTempNumberRect = new Rect(NumberRightBasePosX,
                        DesignObjectArea.Y + DesignObjectArea.Height / 2 - Const.ExcelAutomation.Common.FormatLocateNumberObjectHeight / 2,
                        Const.ExcelAutomation.Common.FormatLocateNumberObjectWidth, Const.ExcelAutomation.Common.FormatLocateNumberObjectHeight);
                        while (true)
                        {
                            IEnumerable<Rect> enIntersectRects = ExitsRects.Where(oItem => oItem.IntersectsWith(oTempNumberRect)).OrderByDescending(oItem => Rect.Intersect(oTempNumberRect, oItem).Width);
                            if (enIntersectRects == null || enIntersectRects.Count() < 1)
                            {
                                NumberArea = oTempNumberRect;
                                return;
                            }
                            Rect rcIntersectRect = Rect.Intersect(oTempNumberRect, enIntersectRects.First());
                            switch (NumberObjectAlignment)
                            {
                                case HorizontalAlignment.Left:
                                    oTempNumberRect.X -= rcIntersectRect.Width + 1;
                                    break;
                                case HorizontalAlignment.Right:
                                    oTempNumberRect.X += rcIntersectRect.Width + 1;
                                    break;
                                default:
                                    throw new InvalidOperationException();
                            }
                        }
                    }
            }
            // Callers pass Center or, on recursion, Right, so this is reached only for other
            // alignment values.
            throw new InvalidOperationException();
        }
        #endregion
        #region AutomationServer
        /// <summary>
        /// Pairs one Excel automation wrapper with the workbook it owns for one specification kind.
        /// </summary>
        private class AutomationServer
        {
            /// <summary>
            /// Construction already starts Excel; the Create methods start it again themselves only
            /// when Release has cleared Excel.
            /// </summary>
            public AutomationServer()
            {
                this.Excel = new LibExcel();
                this.Excel.StartExcel(true, false);
                this.WorkBook = null;
            }

            public LibExcel Excel { get; set; }
            public object WorkBook { get; set; }

            /// <summary>
            /// Releases the workbook COM reference and then ends automation, ignoring errors from
            /// either step, and clears both properties so a null Excel afterwards marks the server
            /// as released.
            /// </summary>
            public void Release()
            {
                // The workbook is released only while Excel is still set.
                if (this.Excel != null && this.WorkBook != null)
                {
                    try
                    {
                        this.Excel.ReleseExcelComObject(this.WorkBook);
                    }
                    catch { }
                    this.WorkBook = null;
                }
                if (this.Excel != null)
                {
                    try
                    {
                        this.Excel.EndAutomation();
                    }
                    catch { }
                    this.Excel = null;
                }
            }
        }
        #endregion     
        #region Enum
        public enum EnumAutomationType
        {
            None,
            FormatSpecification,
            LocateSpecification,
            InputSpecification,
            ExternalFileSpecification,
            AllSpecifications,
        }
        #endregion
        #region Const定数
        /// <summary>
        /// Constants grouped by specification kind; the column-index structs fix the layout of each
        /// row array passed to SetTableValues.
        /// </summary>
        private static class Const
        {
            #region Excelオートメーション
            public struct ExcelAutomation
            {
                // 共通
                public struct Common
                {
                    /// <summary>
                    /// Length cap given to GetPasteName when generating unique names, matching
                    /// Excel's 31-character sheet name limit.
                    /// </summary>
                    public const int MaxSimpleSheetNameCount = 31;
                    public const int MaxTowSideSheetNameCount = 28;
                    /// <summary>
                    /// Size in points of the format and locate number circles.
                    /// </summary>
                    public const double FormatLocateNumberObjectHeight = 25;
                    public const double FormatLocateNumberObjectWidth = 25;
                    /// <summary>
                    /// Gap in points between the outermost sheet or object edge and the number
                    /// columns.
                    /// </summary>
                    public const double FormatLocateNumberObjectOffSetX = 25;
                    /// <summary>
                    /// Size in points of the input-sheet number circles, which are also the step
                    /// unit in overlap checks.
                    /// </summary>
                    public const double InputNumberObjectHeight = 20;
                    public const double InputNumberObjectWidth = 20;
                    public struct ResourceKey
                    {
                        public const string FrontSideSheetModifier = "ExcelCommon.FrontSideSheetModifier";
                        public const string BackSideSheetModifier = "ExcelCommon.BackSideSheetModifier";
                        public const string CreateDateValue = "ExcelCommon.CreateDateValue";
                        public const string UserNameValue = "ExcelCommon.UserNameValue";
                        public const string FormatNameValue = "ExcelCommon.FormatNameValue";
                        public const string SheetTypeValue = "ExcelCommon.SheetTypeValue";
                        public const string ReductionRateValue = "ExcelCommon.ReductionRateValue";
                        // オブジェクト名
                        public const string DesignObjectNameGraphic = "ExcelCommon.DesignObjectNameGraphic";
                        public const string DesignObjectNameLine = "ExcelCommon.DesignObjectNameLine"; 
                        public const string DesignObjectNameRectangle = "ExcelCommon.DesignObjectNameRectangle"; 
                        public const string DesignObjectNameTriangle = "ExcelCommon.DesignObjectNameTriangle"; 
                        public const string DesignObjectNameCircle = "ExcelCommon.DesignObjectNameCircle"; 
                        public const string DesignObjectNameStar = "ExcelCommon.DesignObjectNameStar"; 
                        public const string DesignObjectNameArrow = "ExcelCommon.DesignObjectNameArrow"; 
                        public const string DesignObjectNameTable = "ExcelCommon.DesignObjectNameTable";
                        public const string DesignObjectNameReverse = "ExcelCommon.DesignObjectNameReverse";
                        public const string DesignObjectNameCommand = "ExcelCommon.DesignObjectNameCommand";
                        public const string DesignObjectNameRedArea = "ExcelCommon.DesignObjectNameRedArea";
                        public const string DesignObjectNameRfid = "ExcelCommon.DesignObjectNameRfid";
                    }
                }
                // 固定長・可変長ファイル仕様書
                public struct ExternalFile
                {
                    public struct FieldDefinition
                    {
                        /// <summary>
                        /// Field table rows hold five cells: row flag, input name, length, file
                        /// position and remarks.
                        /// </summary>
                        public const int TableColumnCount = 5;
                        public const int IsRowColumnIndex = 0;
                        public const int InputNameColumnIndex = 1;
                        public const int InputLengthColumnIndex = 2;
                        public const int FilePositionColumnIndex = 3;
                        public const int RemarksColumnIndex = 4;
                    }
                    public struct ResourceKey
                    {
                       // 固定長・可変長ファイル仕様書
                        public const string DefaultSheetName = "ExcelExternalFile.DefaultSheetName";
                        public const string ModeValueAuto = "ExcelExternalFile.ModeValueAuto";
                        public const string ModeValueManual = "ExcelExternalFile.ModeValueManual";
                        public const string SeparatorValueCsv = "ExcelExternalFile.SeparatorValueCsv";
                        public const string SeparatorValueTab = "ExcelExternalFile.SeparatorValueTab";
                        public const string SeparatorValueSpace = "ExcelExternalFile.SeparatorValueSpace";
                        public const string SeparatorValueManual = "ExcelExternalFile.SeparatorValueManual";
                        public const string SkipFirstLineValueTrue = "ExcelExternalFile.SkipFirstLineValueTrue";
                        public const string SkipFirstLineValueFalse = "ExcelExternalFile.SkipFirstLineValueFalse";
                        public const string QuotationValueTrue = "ExcelExternalFile.QuotationValueTrue";
                        public const string QuotationValueFalse = "ExcelExternalFile.QuotationValueFalse";
                        public const string ReadLineEndValueTrue = "ExcelExternalFile.ReadLineEndValueTrue";
                        public const string ReadLineEndValueFalse = "ExcelExternalFile.ReadLineEndValueFalse";
                        public const string NotReadOverLengthValueTrue = "ExcelExternalFile.NotReadOverLengthValueTrue";
                        public const string NotReadOverLengthValueFalse = "ExcelExternalFile.NotReadOverLengthValueFalse";
                        public const string IsRowValueTrue = "ExcelExternalFile.IsRowValueTrue";
                        public const string IsRowValueFalse = "ExcelExternalFile.IsRowValueFalse";
                        public const string FixedFilePositionValue = "ExcelExternalFile.FixedFilePositionValue";
                        public const string InputOrderValue = "ExcelExternalFile.InputOrderValue";
                    }
                }
                // レイアウト仕様書
                public struct Format
                {
                    /// <summary>
                    /// Cap used with LibString.Left for pasted data, prefixes, suffixes, commands
                    /// and fixed data.
                    /// </summary>
                    public const int TextTrimLength = 64;
                    /// <summary>
                    /// Put between join children, giving texts such as A+B+C.
                    /// </summary>
                    public const string JoinItemConnector = "+";
                    public struct FormatTable
                    {
                        /// <summary>
                        /// Format table rows hold three cells: object name, value length and
                        /// remarks.
                        /// </summary>
                        public const int TableColumnCount = 3;
                        public const int ObjectNameColumnIndex = 0;
                        public const int ValueLengthColumnIndex = 1;
                        public const int RemarksColumnIndex = 2;
                    }
                    public struct ResourceKey
                    {
                        public const string DefaultSheetName = "ExcelFormat.DefaultSheetName";
                        public const string RemarksValueNone = "ExcelFormat.RemarksValueNone";
                        public const string RemarksPasteValue = "ExcelFormat.RemarksPasteValue";
                        public const string RemarksLocalVariable = "ExcelFormat.RemarksLocalVariable";
                        public const string RemarksGlobalVariable = "ExcelFormat.RemarksGlobalVariable";
                        public const string RemarksPreSuffix = "ExcelFormat.RemarksPreSuffix";
                        public const string RemarksBarcodeTypeValue = "ExcelFormat.RemarksBarcodeTypeValue";
                        public const string RemarksBarcodeHeightValue = "ExcelFormat.RemarksBarcodeHeightValue";
                        public const string RemarksTwoDemensionCodeTypeValue = "ExcelFormat.RemarksTwoDemensionCodeTypeValue";
                        public const string RemarksCompositeSymbolValue = "ExcelFormat.RemarksCompositeSymbolValue";
                        public const string RemarksCompositeSymbolTypeValue = "ExcelFormat.RemarksCompositeSymbolTypeValue";
                        public const string RemarksCompositeSymbolVariableInfoValue = "ExcelFormat.RemarksCompositeSymbolVariableInfoValue";
                        public const string RemarksGraphicPasteValue = "ExcelFormat.RemarksGraphicPasteValue";
                        public const string RemarksGraphicPresetCallValue = "ExcelFormat.RemarksGraphicPresetCallValue";
                        public const string RemarksGraphicLocalCallValue = "ExcelFormat.RemarksGraphicLocalCallValue";
                        public const string RemarksGraphicGlobalCallValue = "ExcelFormat.RemarksGraphicGlobalCallValue";
                        public const string RemarksGraphicLocalInputValue = "ExcelFormat.RemarksGraphicLocalInputValue";
                        public const string RemarksGraphicGlobalInputValue = "ExcelFormat.RemarksGraphicGlobalInputValue";
                        public const string RemarksCommandPasteValue = "ExcelFormat.RemarksCommandPasteValue";
                        public const string RemarksCommandLocal = "ExcelFormat.RemarksCommandLocal";
                        public const string RemarksCommandGlobal = "ExcelFormat.RemarksCommandGlobal";
                        public const string RemarksCommandFileValue = "ExcelFormat.RemarksCommandFileValue";
                        public const string RemarksRFIDPasteValue = "ExcelFormat.RemarksRFIDPasteValue";
                        public const string RemarksRFIDLocal = "ExcelFormat.RemarksRFIDLocal";
                        public const string RemarksRFIDGlobal = "ExcelFormat.RemarksRFIDGlobal";
                        public const string RemarksRFIDEPCUSERValue = "ExcelFormat.RemarksRFIDEPCUSERValue";
                        public const string RemarksRFIDEPCValue = "ExcelFormat.RemarksRFIDEPCValue";
                        public const string RemarksRFIDEPCUSERVariableInfoValue = "ExcelFormat.RemarksRFIDEPCUSERVariableInfoValue";
                        public const string RemarksRFIDEPCVariableInfoValue = "ExcelFormat.RemarksRFIDEPCVariableInfoValue";
                        public const string RemarksVariableInfoInputVariableValue = "ExcelFormat.RemarksVariableInfoInputVariableValue";
                        public const string RemarksVariableInfoFixedVariableValue = "ExcelFormat.RemarksVariableInfoFixedVariableValue";
                        public const string RemarksVariableInfoCopyVariableValue = "ExcelFormat.RemarksVariableInfoCopyVariableValue";
                        public const string RemarksVariableInfoJoinVariableValue = "ExcelFormat.RemarksVariableInfoJoinVariableValue";
                        public const string RemarksVariableInfoSequenceVariableValue = "ExcelFormat.RemarksVariableInfoSequenceVariableValue";
                        public const string RemarksVariableInfoDateTimeVariableValue = "ExcelFormat.RemarksVariableInfoDateTimeVariableValue";
                        public const string RemarksVariableInfoCalculateVariableValue = "ExcelFormat.RemarksVariableInfoCalculateVariableValue";
                        public const string RemarksVariableInfoConditionVariableValue = "ExcelFormat.RemarksVariableInfoConditionVariableValue";
                        public const string RemarksVariableInfoSymbolVariableValue = "ExcelFormat.RemarksVariableInfoSymbolVariableValue";
                        public const string RemarksVariableInfoSystemVariableValue = "ExcelFormat.RemarksVariableInfoSystemVariableValue";
                        public const string RemarksVariableInfoRFIDVariableValue = "ExcelFormat.RemarksVariableInfoRFIDVariableValue";
                        public const string RemarksVariableInfoTableConvertValue = "ExcelFormat.RemarksVariableInfoTableConvertValue";
                        public const string RemarksVariableInfoTaxValue = "ExcelFormat.RemarksVariableInfoTaxValue";
                        public const string RemarksVariableInfoCommaValue = "ExcelFormat.RemarksVariableInfoCommaValue";
                        public const string RemarksVariableInfoPriceSymbolValue = "ExcelFormat.RemarksVariableInfoPriceSymbolValue";
                        public const string RemarksVariableInfoAlignmentRightValue = "ExcelFormat.RemarksVariableInfoAlignmentRightValue";
                        public const string RemarksVariableInfoAlignmentLeftValue = "ExcelFormat.RemarksVariableInfoAlignmentLeftValue";
                        public const string RemarksVariableInfoAlignmentCenterValue = "ExcelFormat.RemarksVariableInfoAlignmentCenterValue";
                        public const string RemarksVariableInfoGraphicLocal = "ExcelFormat.RemarksVariableInfoGraphicLocal";
                        public const string RemarksVariableInfoGraphicGlobal = "ExcelFormat.RemarksVariableInfoGraphicGlobal";
                        public const string RemarksVariableInfoFixedDataValue = "ExcelFormat.RemarksVariableInfoFixedDataValue";
                        public const string RemarksVariableInfoCopySourceValue = "ExcelFormat.RemarksVariableInfoCopySourceValue";
                        public const string RemarksVariableInfoJoinItemValue = "ExcelFormat.RemarksVariableInfoJoinItemValue";
                        public const string RemarksVariableInfoJoinItemCDValue = "ExcelFormat.RemarksVariableInfoJoinItemCDValue";
                        public const string RemarksVariableInfoSequenceTypeLayoutValue = "ExcelFormat.RemarksVariableInfoSequenceTypeLayoutValue";
                        public const string RemarksVariableInfoSequenceTypePrinterValue = "ExcelFormat.RemarksVariableInfoSequenceTypePrinterValue";
                        public const string RemarksVariableInfoSequenceTypeCharValue = "ExcelFormat.RemarksVariableInfoSequenceTypeCharValue";
                        public const string RemarksVariableInfoSequenceInputValue = "ExcelFormat.RemarksVariableInfoSequenceInputValue";
                        public const string RemarksVariableInfoSequenceNonInputValue = "ExcelFormat.RemarksVariableInfoSequenceNonInputValue";
                        public const string RemarksVariableInfoDateTimeInputValue = "ExcelFormat.RemarksVariableInfoDateTimeInputValue";
                        public const string RemarksVariableInfoDateTimeNonInputValue = "ExcelFormat.RemarksVariableInfoDateTimeNonInputValue";
                        public const string RemarksVariableInfoCalculateFormulaValue = "ExcelFormat.RemarksVariableInfoCalculateFormulaValue";
                        public const string RemarksVariableInfoConditionFormulaValue = "ExcelFormat.RemarksVariableInfoConditionFormulaValue";
                        public const string RemarksVariableInfoCalculateCDValue = "ExcelFormat.RemarksVariableInfoCalculateCDValue";
                        public const string RemarksVariableInfoCalculatePriceCDValue = "ExcelFormat.RemarksVariableInfoCalculatePriceCDValue";
                        public const string RemarksVariableInfoCalculatePriceRoundValue = "ExcelFormat.RemarksVariableInfoCalculatePriceRoundValue";
                        public const string RemarksVariableInfoSymbolAIValue = "ExcelFormat.RemarksVariableInfoSymbolAIValue";
                        public const string RemarksVariableInfoRfidSGTIN = "ExcelFormat.RemarksVariableInfoRfidSGTIN";
                        public const string RemarksVariableInfoRfidSSCC = "ExcelFormat.RemarksVariableInfoRfidSSCC";
                        public const string RemarksVariableInfoRfidGRAI = "ExcelFormat.RemarksVariableInfoRfidGRAI";
                        public const string RemarksVariableInfoRfidGIAI = "ExcelFormat.RemarksVariableInfoRfidGIAI";
                        public const string RemarksVariableInfoRfidSGTINAddTargetVariable = "ExcelFormat.RemarksVariableInfoRfidSGTINAddTargetVariable";
                        public const string RemarksVariableInfoRfidSSCCAddTargetVariable = "ExcelFormat.RemarksVariableInfoRfidSSCCAddTargetVariable";
                        public const string RemarksVariableInfoRfidGRAIAddTargetVariable = "ExcelFormat.RemarksVariableInfoRfidGRAIAddTargetVariable";
                        public const string RemarksVariableInfoRfidGIAIAddTargetVariable = "ExcelFormat.RemarksVariableInfoRfidGIAIAddTargetVariable";
                    }
                }
                public struct Input
                {
                    public struct InputRule
                    {
                        /// <summary>
                        /// Input rule rows hold four cells: name, length, text type and remarks.
                        /// </summary>
                        public const int TableColumnCount = 4;
                        public const int InputNameColumnIndex = 0;
                        public const int InputLengthColumnIndex = 1;
                        public const int TextTypeColumnIndex = 2;
                        public const int RemarksColumnIndex = 3;
                    }
                    public struct ResourceKey
                    {
                        public const string DefaultSheetName = "ExcelInput.DefaultSheetName";
                        public const string TextTypeSingleCharValue = "ExcelInput.TextTypeSingleCharValue";
                        public const string TextTypeSingleNumericValue = "ExcelInput.TextTypeSingleNumericValue";
                        public const string TextTypeSingleAlphaValue = "ExcelInput.TextTypeSingleAlphaValue";
                        public const string TextTypeSingleAlphaNumericValue = "ExcelInput.TextTypeSingleAlphaNumericValue";
                        public const string TextTypeMultiCharValue = "ExcelInput.TextTypeMultiCharValue";
                        public const string RemarksCannotInput = "ExcelInput.RemarksCannotInput";
                        public const string RemarksTableConvert = "ExcelInput.RemarksTableConvert";
                        public const string RemarksInputCheck = "ExcelInput.RemarksInputCheck";
                        public const string RemarksInputCheckRequired = "ExcelInput.RemarksInputCheckRequired";
                        public const string RemarksInputCheckCompletion = "ExcelInput.RemarksInputCheckCompletion";
                        public const string RemarksInputCheckCondition = "ExcelInput.RemarksInputCheckCondition";
                        public const string RemarksCalculatePrintNumber = "ExcelInput.RemarksCalculatePrintNumber";
                    }
                }
                public struct Locate
                {
                    public struct LocateTable
                    {
                        /// <summary>
                        /// Locate rows hold eight cells: name, length, vertical and horizontal
                        /// position, vertical and horizontal expansion, text type and remarks.
                        /// </summary>
                        public const int TableColumnCount = 8;
                        public const int ObjectNameColumnIndex = 0;
                        public const int ValueLengthColumnIndex = 1;
                        public const int VerticalLocateColumnIndex = 2;
                        public const int HorizontalLocateColumnIndex = 3;
                        public const int VerticalExpandColumnIndex = 4;
                        public const int HorizontalExpandColumnIndex = 5;
                        public const int TextTypeColumnIndex = 6;
                        public const int RemarksColumnIndex = 7;
                    }
                    public struct ResourceKey
                    {
                        public const string DefaultSheetName = "ExcelLocate.DefaultSheetName";
                        public const string CutPositionValue = "ExcelLocate.CutPositionValue";
                        public const string LocateUnitValue = "ExcelLocate.LocateUnitValue";
                        public const string LengthValueNone = "ExcelLocate.LengthValueNone";
                        public const string LocateValueNone = "ExcelLocate.LocateValueNone";
                        public const string ExpandValueNone = "ExcelLocate.ExpandValueNone";
                        public const string TextTypeValueNone = "ExcelLocate.TextTypeValueNone";
                        public const string RemarksPitchValue = "ExcelLocate.RemarksPitchValue";
                        public const string RemarksPitchUniformValue = "ExcelLocate.RemarksPitchUniformValue";
                        public const string RemarksBarcodeHeightValue = "ExcelLocate.RemarksBarcodeHeightValue";
                        public const string RemarksBarcodeMagnificationValue = "ExcelLocate.RemarksBarcodeMagnificationValue";
                        public const string RemarksBarcodeRatioValue = "ExcelLocate.RemarksBarcodeRatioValue";
                        public const string RemarksRotateValue = "ExcelLocate.RemarksRotateValue";
                        public const string RemarksValueNone = "ExcelLocate.RemarksValueNone";
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
