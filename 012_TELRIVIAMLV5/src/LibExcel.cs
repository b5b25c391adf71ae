/*
 * Drives a running Excel instance entirely through late binding. Excel is started from its ProgID,
 * and every workbook, sheet, range, shape and text call goes through Type.InvokeMember, using
 * member names taken from the nested Const tables, so nothing is checked until run time. A single
 * ExcelObject holds the Application and the current main workbook. CreateExcelObject must fill it
 * before any other call, and CloseExcel or EndAutomation releases both at the end. Public methods
 * fill table templates by copying rows, write cell text and colours, place scaled images, and draw
 * rectangles, numbered circles and connectors positioned from a cell's merge area. Most
 * intermediate COM objects are released in finally blocks, while sheets and shapes handed back to
 * the caller are left for the caller to release.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace TELRIVIA.MLV5
{
    public sealed partial class LibExcel
    {
        #region Properties
        /// <summary>
        /// The only state the class keeps. Every Excel call starts from its Application, and
        /// CreateBook replaces its WorkBook.
        /// </summary>
        private ExcelObject ExcelObjectIstance { get; set; }
        #endregion Properties
        #region Constructor
        public LibExcel()
        {
            // No Excel process is started here. The holder only gets a placeholder Application,
            // and reflection calls on it throw MissingMethodException, because a plain object has
            // no Visible, Workbooks or similar member, until CreateExcelObject swaps in the real
            // instance.
            this.ExcelObjectIstance = new ExcelObject();
        }
        #endregion Constructor
        #region Excel Object Control
        /// <summary>
        ///     ExcelObjectの起動
        /// </summary>
        /// <remarks>
        ///     ExcelObject を起動し、Visibilityを設定する。
        /// </remarks>
        public void StartExcel(bool IsVisible, bool IsInteractive)
        {
            // Order matters: the instance must exist before Visible and Interactive can be set on
            // it. Passing false for IsInteractive blocks keyboard and mouse input to Excel until
            // CloseExcel or EndAutomation sets Interactive back to true.
            this.CreateExcelObject();
            this.SetExcelVisibility(IsVisible);
            this.SetExcelInteractive(IsInteractive);
        }

        /// <summary>
        ///     ExcelObjectの起動
        /// </summary>
        public void CreateExcelObject()
        {
            // GetTypeFromProgID returns null when no Excel is registered on the machine, and
            // CreateInstance below then throws ArgumentNullException instead of starting anything.
            Type XlAppType = Type.GetTypeFromProgID("Excel.Application");
            // The resulting COM object is reached only through IDispatch late binding, so each
            // later member is resolved by name when its call runs.
            this.ExcelObjectIstance.Application = Activator.CreateInstance(XlAppType);
        }

        /// <summary>
        ///     ExcelObjectのVisibility取得
        /// </summary>
        public bool GetExcelVisibility()
        {
            // Reads Visible by name and converts the returned variant to bool.
            return Convert.ToBoolean(
                this.ExcelObjectIstance.Application.GetType().InvokeMember(
                    Const.InvokeMember.Applecation.Property.Visible,
                    BindingFlags.GetProperty, null,
                    this.ExcelObjectIstance.Application, null));
        }

        /// <summary>
        ///     ExcelObjectのVisibility設定
        /// </summary>
        public void SetExcelVisibility(bool IsVisible)
        {
            // For a SetProperty call, InvokeMember takes the new value as the single element of
            // the argument array.
            object[] args = new object[] { IsVisible };
            this.ExcelObjectIstance.Application.GetType().InvokeMember(
                Const.InvokeMember.Applecation.Property.Visible,
                BindingFlags.SetProperty, null,
                this.ExcelObjectIstance.Application, args);
        }

        /// <summary>
        ///     ExcelObjectのInteractive設定
        /// </summary>
        public void SetExcelInteractive(bool IsInteractive)
        {
            // Interactive false stops the user from working in Excel while automation runs.
            // EndAutomation and CloseExcel reset it to true.
            object[] args = new object[] { IsInteractive };
            this.ExcelObjectIstance.Application.GetType().InvokeMember(
                Const.InvokeMember.Applecation.Property.Interactive,
                BindingFlags.SetProperty, null,
                this.ExcelObjectIstance.Application, args);
        }

        /// <summary>
        ///     ExcelObjectのScreenUpdating
        /// </summary>
        public void SetExcelScreenUpdating(bool IsScreenUpdating)
        {
            // ScreenUpdating false suppresses redrawing during bulk edits. The caller decides when
            // to set it back.
            object[] args = new object[] { IsScreenUpdating };
            this.ExcelObjectIstance.Application.GetType().InvokeMember(
                Const.InvokeMember.Applecation.Property.ScreenUpdating,
                BindingFlags.SetProperty, null,
                this.ExcelObjectIstance.Application, args);
        }
        #endregion Excel Object Control
        #region Book Control
        /// <summary>
        ///     WorkBook Add
        /// </summary>
        public object CreateBook(string TemplatePath)
        {
            // Workbooks is declared outside the try so the finally can release the collection. The
            // new workbook itself is kept and returned.
            object Workbooks = null;
            try
            {
                object[] args = null;
                // With a path, the new book is created from that template file. With null or
                // empty, args stays null and Workbooks.Add gets no arguments, which creates a
                // blank book.
                if (string.IsNullOrEmpty(TemplatePath) == false)
                {
                    args = new object[] { TemplatePath };
                }

                Workbooks = this.ExcelObjectIstance.Application.GetType().InvokeMember(
                    Const.InvokeMember.Applecation.Property.Workbooks,
                    BindingFlags.GetProperty, null,
                    this.ExcelObjectIstance.Application, null);

                // Overwrites the stored main workbook. AddSheet relies on this and restores the
                // previous value afterwards.
                this.ExcelObjectIstance.WorkBook = Workbooks.GetType().InvokeMember(
                    Const.InvokeMember.Workbooks.Method.Add,
                    BindingFlags.InvokeMethod, null,
                    Workbooks, args);

                // The same reference is both stored and returned, so EndAutomation later releases
                // the object the caller received.
                return this.ExcelObjectIstance.WorkBook;
            }
            finally
            {
                if (Workbooks != null)
                {
                    this.ReleseExcelComObject(Workbooks);
                }
            }
        }

        /// <summary>
        ///     WorkBook Activate
        /// </summary>
        public void ActivateBook(object WorkBook)
        {
            // Activate brings this workbook to the front in Excel; nothing is returned.
            WorkBook.GetType().InvokeMember(
                Const.InvokeMember.Workbook.Method.Activate,
                BindingFlags.InvokeMethod, null,
                WorkBook, null);
        }
        #endregion Book Control
        #region Sheet Control
        /// <summary>
        /// 末尾にシート追加する
        /// </summary>
        public void AddSheet(object TargetWorktBook, string TemplatePath)
        {
            // Appends the sheets of a template workbook after the last sheet of TargetWorktBook.
            // The template is opened as a temporary book, its Worksheets collection is copied with
            // After set to the target's last sheet, and the temporary book is then closed.
            object Worksheets = null;
            object AddSheet = null;
            object AddWorkBook = null;
            object AddWorkbooks = null;
            object AddActiveSheet = null;
            // CreateBook below overwrites the stored main workbook with the temporary one, so the
            // original is saved here and put back in the finally block.
            object MainWorkBook = this.ExcelObjectIstance.WorkBook;
            try
            {
                Worksheets = this.GetAllSheet(TargetWorktBook);
                // Excel collections are 1-based, so the count is also the index of the last sheet.
                // For a book with 3 sheets, Item(3) becomes the anchor the copies go after.
                int sheetCount = Convert.ToInt32(Worksheets.GetType().InvokeMember(
                    Const.InvokeMember.Worksheets.Property.Count,
                    BindingFlags.GetProperty, null,
                    Worksheets, null));

                AddSheet = Worksheets.GetType().InvokeMember(
                    Const.InvokeMember.Worksheets.Property.Item,
                    BindingFlags.GetProperty, null,
                    Worksheets, new object[] { sheetCount });

                // An empty TemplatePath makes CreateBook open a blank workbook, and that book's
                // default sheets are what gets copied.
                AddWorkBook = this.CreateBook(TemplatePath);
                AddWorkbooks = AddWorkBook.GetType().InvokeMember(
                    Const.InvokeMember.Workbook.Property.Worksheets,
                    BindingFlags.GetProperty, null,
                    AddWorkBook, null);

                AddActiveSheet = AddWorkBook.GetType().InvokeMember(
                    Const.InvokeMember.Workbook.Property.ActiveSheet,
                    BindingFlags.GetProperty, null,
                    AddWorkBook, null);

                // 指定されたシートをコピーする
                AddWorkbooks.GetType().InvokeMember(
                    Const.InvokeMember.Worksheets.Method.Copy,
                    BindingFlags.InvokeMethod, null,
                    AddWorkbooks, new object[] { Type.Missing, AddSheet });
            }
            finally
            {
                // Inner objects are released first. The temporary book is closed before its
                // reference is released, so it does not stay open inside the Excel instance.
                if (AddActiveSheet != null) { this.ReleseExcelComObject(AddActiveSheet); }
                if (AddWorkbooks != null) { this.ReleseExcelComObject(AddWorkbooks); }
                if (AddWorkBook != null) { this.CloseBook(AddWorkBook); this.ReleseExcelComObject(AddWorkBook); }
                // Runs even when the copy throws, keeping the stored main workbook pointed at the
                // caller's book rather than at the closed temporary one.
                this.ExcelObjectIstance.WorkBook = MainWorkBook;
                if (AddSheet != null) { this.ReleseExcelComObject(AddSheet); }
                if (Worksheets != null) { this.ReleseExcelComObject(Worksheets); }
            }
        }

        /// <summary>
        ///     指定したシートをコピー
        /// </summary>
        public void CopySheet(object Sheet)
        {
            // Copy with Before missing and After set to the sheet itself places the duplicate
            // directly to the right of the original. For example, copying the first sheet of a
            // three-sheet book inserts the new sheet at position 2, with a name Excel derives from
            // the original.
            Sheet.GetType().InvokeMember(
                Const.InvokeMember.Sheet.Method.Copy,
                BindingFlags.InvokeMethod, null,
                Sheet, new object[] { Type.Missing, Sheet });
        }

        /// <summary>
        ///     Sheet名を取得
        /// </summary>
        public List<string> GetSheetNames(object WorkBook)
        {
            // Names are collected in sheet order, one per worksheet. A workbook with no worksheets
            // yields an empty list.
            List<string> sheetNames = new List<string>();

            object Worksheets = null;
            try
            {
                Worksheets = this.GetAllSheet(WorkBook);
                int sheetCount = Convert.ToInt32(Worksheets.GetType().InvokeMember(Const.InvokeMember.Worksheets.Property.Count,
                    BindingFlags.GetProperty, null,
                    Worksheets, null));
                // The loop index is 0-based but Item expects 1-based positions, hence inc + 1
                // below.
                for (int inc = 0; inc < sheetCount; inc++)
                {
                    object Sheet = null;
                    try
                    {
                        Sheet = Worksheets.GetType().InvokeMember(
                            Const.InvokeMember.Worksheets.Property.Item,
                            BindingFlags.GetProperty, null,
                            Worksheets, new object[] { inc + 1 });
                        sheetNames.Add(this.GetSheetName(Sheet));
                    }
                    finally
                    {
                        // Each sheet is released as soon as its name is read, so only one sheet
                        // reference is alive per iteration.
                        if (Sheet != null) { this.ReleseExcelComObject(Sheet); }
                    }
                }
                return sheetNames;
            }
            finally
            {
                if (Worksheets != null) { this.ReleseExcelComObject(Worksheets); }
            }
        }

        /// <summary>
        ///     Sheetを検索し取得
        /// </summary>
        public bool GetSheet(object WorkBook, string SheetName, out object Sheet)
        {
            // Returns the first worksheet whose name equals SheetName. On a match the sheet stays
            // referenced and is handed out through Sheet, and the caller must release it.
            bool isSucceeded = false;
            object Worksheets = null;
            Sheet = null;

            // Both null and empty names are rejected with ArgumentNullException before any Excel
            // call.
            if (string.IsNullOrEmpty(SheetName))
            {
                throw new ArgumentNullException();
            }

            try
            {
                Worksheets = this.GetAllSheet(WorkBook);
                int sheetCount = Convert.ToInt32(
                    Worksheets.GetType().InvokeMember(
                        Const.InvokeMember.Worksheets.Property.Count,
                        BindingFlags.GetProperty, null,
                        Worksheets, null));

                for (int inc = 0; inc < sheetCount; inc++)
                {
                    object objectSheet = null;
                    try
                    {
                        objectSheet = Worksheets.GetType().InvokeMember(
                            Const.InvokeMember.Worksheets.Property.Item,
                            BindingFlags.GetProperty, null,
                            Worksheets, new object[] { inc + 1 });

                        // Plain == compares ordinally, so "sheet1" does not match "Sheet1" here.
                        if (this.GetSheetName(objectSheet).ToString() == SheetName)
                        {
                            Sheet = objectSheet;
                            isSucceeded = true;
                            return isSucceeded;
                        }
                    }
                    finally
                    {
                        // isSucceeded is already true when the matching sheet returns, so this
                        // finally releases only the sheets that did not match.
                        if (objectSheet != null && isSucceeded == false) { this.ReleseExcelComObject(objectSheet); }
                    }
                }
                // When nothing matches, Sheet stays null and the result is false.
                return isSucceeded;
            }
            finally
            {
                if (Worksheets != null) { this.ReleseExcelComObject(Worksheets); }
            }
        }

        /// <summary>
        ///     アクティブSheetを取得
        /// </summary>
        public object GetActiveSheet(object WorkBook)
        {
            // The returned sheet is a new COM reference that the caller owns and must release.
            return WorkBook.GetType().InvokeMember(
                Const.InvokeMember.Workbook.Property.ActiveSheet,
                BindingFlags.GetProperty, null,
                WorkBook, null);
        }

        /// <summary>
        ///     Sheetをアクティブにする
        /// </summary>
        public void ActivateSheet(object Sheet)
        {
            Sheet.GetType().InvokeMember(
                Const.InvokeMember.Sheet.Method.Activate,
                BindingFlags.InvokeMethod, null,
                Sheet, null);
        }

        /// <summary>
        ///     Sheet名を取得
        /// </summary>
        public string GetSheetName(object Sheet)
        {
            // The Name property comes back as a variant and is converted with ToString. GetSheet
            // and GetSheetNames build on this.
            return Sheet.GetType().InvokeMember(
                Const.InvokeMember.Sheet.Property.Name,
                BindingFlags.GetProperty, null,
                Sheet, null).ToString();
        }

        /// <summary>
        ///     Sheet名を設定
        /// </summary>
        public void SetSheetName(object Sheet, string SheetName)
        {
            // Excel refuses names it does not allow, such as one longer than SheetNameMaxLength,
            // and this call then throws.
            Sheet.GetType().InvokeMember(
                Const.InvokeMember.Sheet.Property.Name,
                BindingFlags.SetProperty, null,
                Sheet, new object[] { SheetName });
        }
        #endregion Sheet Control
        #region Excel Control

        /// <summary>
        ///     ExcelObject終了
        /// </summary>
        public void CloseExcel()
        {
            // Interactive is restored before Quit, so the user regains control of Excel even if
            // Quit fails.
            try
            {
                this.SetExcelInteractive(true);
                this.ExcelObjectIstance.Application.GetType().InvokeMember(
                    Const.InvokeMember.Applecation.Method.Quit,
                    BindingFlags.InvokeMethod, null,
                    this.ExcelObjectIstance.Application, null);
            }
            finally
            {
                // The finally releases the stored workbook and Application whether or not Quit
                // succeeded. EndAutomation also sets Interactive again on the same Application.
                this.EndAutomation();
            }
        }

        /// <summary>
        ///     WorkBook 終了
        /// </summary>
        public void CloseBook(object WorkBook)
        {
            WorkBook.GetType().InvokeMember(
                Const.InvokeMember.Workbook.Method.Close,
                BindingFlags.InvokeMethod,
                null,
                WorkBook,
                null);
        }

        /// <summary>
        ///     ExcelObject,WorkBook 終了
        /// </summary>
        public void EndAutomation()
        {
            // Interactiveをデフォルトの値にする
            this.SetExcelInteractive(true);

            // Only the stored main workbook and the Application are released here. Sheets, ranges
            // and shapes returned to callers are not tracked and must be released by them. Nothing
            // here calls Quit; CloseExcel does that before calling this method.
            if (this.ExcelObjectIstance.WorkBook != null)
            {
                this.ReleseExcelComObject(this.ExcelObjectIstance.WorkBook);
            }
            if (this.ExcelObjectIstance.Application != null)
            {
                this.ReleseExcelComObject(this.ExcelObjectIstance.Application);
            }
        }
        #endregion Excel Control
        #region Common
        /// <summary>
        ///     ExcelObjectを開放する
        /// </summary>
        public void ReleseExcelComObject(object oComObject)
        {
            // Null is ignored. Marshal.ReleaseComObject decrements the runtime callable wrapper's
            // reference count. It throws ArgumentException for an object that is not a COM object,
            // such as the placeholder set in the ExcelObject constructor.
            if (null != oComObject)
            {
                Marshal.ReleaseComObject(oComObject);
            }
        }
        #endregion
        #region Cell
        /// <summary>
        ///     Table作成
        /// </summary>
        public void CreateTableArea(object Sheet, string TableCellName, int TableRowCount)
        {
            // Expands a one-row table template into TableRowCount rows by copying the template row
            // and inserting the copy beneath it TableRowCount - 1 times. For TableCellName "B5"
            // and TableRowCount 3, row 5 is copied into new rows 6 and 7, and everything below
            // moves down two rows. A count of 0 or 1 inserts nothing. The finally ends Excel's
            // copy mode by setting CutCopyMode to 0, even when an insert throws.
            object SheetRange = null;
            object RangeCopyData = null;
            object CutCopyMode = null;
            try
            {
                SheetRange = this.GetRange(Sheet, TableCellName);
                // 行数指定された数に Table（行）をコピーする
                int TableRowNumber = this.GetRowNumber(SheetRange);
                // Copies go in below the template, one row further on each pass, so rows 6, 7 and
                // so on are filled in loop order.
                int CopyRowPosition = TableRowNumber + 1;

                for (int inc = 1; inc < TableRowCount; inc++)
                {
                    // Inserted rows push the existing rows down instead of overwriting them, so
                    // content below the table is kept.
                    const int InsertStyle = -4121; // xlShiftDown
                    // The template row is copied again on every pass, so it is on the clipboard
                    // for each insertion.
                    RangeCopyData = this.CopyRow(Sheet, TableRowNumber);
                    this.InsertRow(Sheet, CopyRowPosition, InsertStyle, RangeCopyData);
                    CopyRowPosition++;
                }
            }
            finally
            {
                // CutCopyMode を false
                CutCopyMode = this.ExcelObjectIstance.Application.GetType().InvokeMember(
                    Const.InvokeMember.Applecation.Property.CutCopyMode,
                    BindingFlags.SetProperty, null,
                    this.ExcelObjectIstance.Application, new object[] { 0 });
                if (CutCopyMode != null) { this.ReleseExcelComObject(CutCopyMode); }
                if (RangeCopyData != null) { this.ReleseExcelComObject(RangeCopyData); }
                if (SheetRange != null) { this.ReleseExcelComObject(SheetRange); }
            }
        }

        /// <summary>
        ///     Table に Data挿入
        /// </summary>
        public void SetTableValues(object Sheet, string TableCellName, List<string[]> RowTextList)
        {
            this.SetTableValues(Sheet, TableCellName, RowTextList, null);
        }

        /// <summary>
        ///     Table に Data挿入
        /// </summary>
        public void SetTableValues(object Sheet, string TableCellName, List<string[]> RowTextList, List<int> RowFontColors)
        {
            object SheetRange = null;
            object CellRange = null;
            try
            {
                // The table's first data row is the row of TableCellName. Only its row is used;
                // the columns always start at column 1.
                SheetRange = this.GetRange(Sheet, TableCellName);
                //挿入開始位置
                int TableStartRow = this.GetRowNumber(SheetRange);

                // Writes one sheet row per list entry. Column 1 gets a 1-based running number and
                // columns 2 onward get the strings. Example: start cell "B5" with rows ["x","y"]
                // and ["z"] gives A5=1, B5=x, C5=y, then A6=2, B6=z.
                for (int RowIncrement = 0; RowIncrement < RowTextList.Count; RowIncrement++)
                {
                    //挿入データ
                    string[] RowText = RowTextList[RowIncrement];
                    int? RowFontColor = null;
                    // Colours are optional per row. A null list, or a row index past the list's
                    // end, leaves that row's font colour unchanged; for example, two colours for
                    // three rows colour only rows 1 and 2.
                    if (RowFontColors != null)
                    {
                        if (RowIncrement < RowFontColors.Count)
                        {
                            RowFontColor = RowFontColors[RowIncrement];
                        }
                    }

                    //挿入開始位置を指定する
                    int CellNamePointed = 1;
                    try
                    {
                        //Column（1列）にNO順位を入れる
                        CellNamePointed = 1;
                        CellRange = this.GetRange(Sheet, TableStartRow, CellNamePointed);
                        // The number is the 1-based position in RowTextList, not a sheet row
                        // number, so it starts at 1 whatever the start row is.
                        this.SetCellValue(CellRange, (RowIncrement + 1).ToString());
                        if (RowFontColor.HasValue)
                        {
                            this.SetCellTextColor(CellRange, RowFontColor.Value);
                        }
                    }
                    finally
                    {
                        if (CellRange != null) { this.ReleseExcelComObject(CellRange); }
                    }

                    // Data starts in column 2 because column 1 holds the running number.
                    CellNamePointed++;
                    //arrData に挿入
                    for (int ColumnIncrement = 0; ColumnIncrement < RowText.Length; ColumnIncrement++)
                    {
                        try
                        {
                            CellRange = this.GetRange(Sheet, TableStartRow, CellNamePointed);
                            this.SetCellValue(CellRange, RowText[ColumnIncrement]);
                            if (RowFontColor.HasValue)
                            {
                                this.SetCellTextColor(CellRange, RowFontColor.Value);
                            }
                            CellNamePointed++;
                        }
                        finally
                        {
                            if (CellRange != null) { this.ReleseExcelComObject(CellRange); }
                        }
                    }

                    // Rows are written consecutively from the start row, so the table area should
                    // already span the rows needed, for example by calling CreateTableArea with
                    // the same cell and count.
                    TableStartRow++;
                }
            }
            finally
            {
                if (CellRange != null) { this.ReleseExcelComObject(CellRange); }
                if (SheetRange != null) { this.ReleseExcelComObject(SheetRange); }
            }
        }

        /// <summary>
        ///     セルの値を設定
        /// </summary>
        public void SetCellValue(object Sheet, string CellName, string Text)
        {
            object SheetRange = null;
            try
            {
                // CellName is any address Range accepts, such as "C3". The Range-based private
                // overload below does the actual write.
                SheetRange = this.GetRange(Sheet, CellName);
                //Range.[value]に値を挿入
                this.SetCellValue(SheetRange, Text);
            }
            finally
            {
                if (SheetRange != null) { this.ReleseExcelComObject(SheetRange); }
            }
        }

        /// <summary>
        ///     セルの文字色を設定
        /// </summary>
        public void SetCellTextColor(object Sheet, string CellName, int ColorIndex)
        {
            object SheetRange = null;
            try
            {
                // ColorIndex is an index into Excel's colour palette, like the values in
                // StaticConst.ColorIndex.
                SheetRange = this.GetRange(Sheet, CellName);
                //Range.[Font].[ColorIndex]にintの色を反映させる
                this.SetCellTextColor(SheetRange, ColorIndex);
            }
            finally
            {
                if (SheetRange != null) { this.ReleseExcelComObject(SheetRange); }
            }
        }

        /// <summary>
        ///     Excelへの貼り付け。倍率設定し結合セルへ出力
        /// </summary>
        public void SetCellImage(object Sheet, string CellName, string ImageFilePath,
                                 double ImageDpiX, double ImageDpiY, bool IsCenterized, bool IsActualSizePrint,
                                 out float Magnification, out Size CellSize, out Point ImageOffset)
        {
            // Places an image file into the merge area containing CellName, shrinking it to fit
            // and optionally centring it. The out parameters report the results. Magnification is
            // the fit factor before the print factor is applied. CellSize is the merge area's size
            // in points minus one on each axis. ImageOffset is the picture's offset from the
            // area's top-left corner.
            object SheetRange = null;
            object SheetMergeRange = null;
            object Shapes = null;
            object SheetRows = null;
            object Picture = null;

            Magnification = 1.0f;
            CellSize = new Size();
            ImageOffset = new Point();
            try
            {
                SheetRange = this.GetRange(Sheet, CellName);
                // MergeArea returns the whole merged block for a merged cell and the cell itself
                // otherwise, so size and position always come from the block.
                SheetMergeRange = SheetRange.GetType().InvokeMember(
                    Const.InvokeMember.Range.Property.MergeArea,
                    BindingFlags.GetProperty, null,
                    SheetRange, null);

                Shapes = this.GetShapes(Sheet);
                // Height is read from the area's Rows collection, which gives the total height of
                // all its rows. One point is then subtracted from both height and width.
                SheetRows = SheetMergeRange.GetType().InvokeMember(
                    Const.InvokeMember.Range.Property.Rows,
                    BindingFlags.GetProperty, null,
                    SheetMergeRange, null);

                //セルの大きさ
                CellSize.Height = Convert.ToDouble(SheetRows.GetType().InvokeMember(
                    Const.InvokeMember.Range.Property.Height,
                    BindingFlags.GetProperty, null,
                    SheetRows, null)) - 1;
                CellSize.Width = Convert.ToDouble(SheetMergeRange.GetType().InvokeMember(
                    Const.InvokeMember.Range.Property.Width,
                    BindingFlags.GetProperty, null,
                    SheetMergeRange, null)) - 1;

                //画像のサイズ(pt)
                float ImageHeightSize = 0f;
                float ImageWidthSize = 0f;

                // The file is opened only to read its pixel size. The using block disposes it
                // before Excel loads the same file through AddPicture.
                using (Image LoadedImage = Image.FromFile(ImageFilePath))
                {
                    // Pixel sizes are converted to points with the given DPI values, using the y
                    // DPI for height and the x DPI for width.
                    ImageHeightSize = Convert.ToSingle(LibNumber<double>.PixelToPoint(LoadedImage.Height, ImageDpiY));
                    ImageWidthSize = Convert.ToSingle(LibNumber<double>.PixelToPoint(LoadedImage.Width, ImageDpiX));

                    //倍率決定
                    double ImageHeightMag
                        = IsActualSizePrint ? (ImageHeightSize * Magnification * StaticConst.PrintMagnification) : (ImageHeightSize * Magnification);

                    // Height is checked first. When the image, multiplied by 1.1 if
                    // IsActualSizePrint is set, is taller than the area, Magnification becomes the
                    // ratio that makes it fit. Example: area height 100 and image height 150 pt
                    // with no print factor gives 100 / 150 ≈ 0.667.
                    if (CellSize.Height < ImageHeightMag)
                    {
                        Magnification = Convert.ToSingle(CellSize.Height / ImageHeightMag);
                    }
                    // Width is checked against the already reduced factor, and any further
                    // reduction multiplies into it, so both limits hold at once. Continuing the
                    // example with image width 150 and area width 200: 150 × 0.667 = 100 fits, so
                    // the factor stays 0.667.
                    double ImageWidthMag
                        = IsActualSizePrint ? (ImageWidthSize * Magnification * StaticConst.PrintMagnification) : (ImageWidthSize * Magnification);
                    if (CellSize.Width < Convert.ToSingle(ImageWidthMag))
                    {
                        // Example where width decides: area 100 × 100, image 80 tall and 300 wide,
                        // no print factor. The height fits, but the width 300 exceeds 100, giving
                        // 1 × 100 / 300 ≈ 0.333.
                        Magnification = Convert.ToSingle(Magnification * CellSize.Width / ImageWidthMag);
                    }
                }

                //画像位置調整(倍率に合わせて中央揃え)
                float magnificationForPrint = IsActualSizePrint
                    ? Convert.ToSingle(Magnification * StaticConst.PrintMagnification) : Magnification;

                // Centring uses the final scaled size. With an area 200 wide and 100 tall and a
                // 100 × 100 result, the offset is (50, 0). Negative offsets are clamped to 0, so
                // the image never starts left of or above the area.
                if (IsCenterized)
                {
                    ImageOffset.X = (CellSize.Width - magnificationForPrint*ImageWidthSize)/2;
                    ImageOffset.Y = (CellSize.Height - magnificationForPrint*ImageHeightSize)/2;
                    //オフセットは外に出ないように補正
                    if(ImageOffset.X < 0) { ImageOffset.X = 0; }
                    if(ImageOffset.Y < 0) { ImageOffset.Y = 0; }
                }

                //最終的な表示位置
                float actualLeft = Convert.ToSingle(
                    Convert.ToDouble(SheetMergeRange.GetType().InvokeMember(
                    Const.InvokeMember.Range.Property.Left,
                    BindingFlags.GetProperty, null,
                    SheetMergeRange, null))
                    + ImageOffset.X);
                // The position is absolute on the sheet: the merge area's Top plus the vertical
                // offset, just as the Left value above adds the horizontal one.
                float actualTopLeft = Convert.ToSingle(
                    Convert.ToDouble(SheetMergeRange.GetType().InvokeMember(
                    Const.InvokeMember.Range.Property.Top,
                    BindingFlags.GetProperty, null,
                    SheetMergeRange, null))
                    + ImageOffset.Y);

                //img.AddPictureで画像を指定のIMAGES位置へ配置
                Picture = Shapes.GetType().InvokeMember(
                    Const.InvokeMember.Shapes.Method.AddPicture,
                    BindingFlags.InvokeMethod,
                    null,
                    Shapes,
                    new object[] { ImageFilePath, 0, -1, actualLeft, actualTopLeft, ImageWidthSize, ImageHeightSize });

                // AddPicture gets LinkToFile 0 and SaveWithDocument -1, so the image is embedded,
                // and it is added at its unscaled point size. It is then scaled relative to its
                // original size by the same factor on both axes, which keeps the aspect ratio.
                // With IsActualSizePrint, a 50 × 50 image in a 200 × 100 area keeps factor 1, is
                // scaled by 1.1 to 55 × 55, and sits at offset (72.5, 22.5).
                Picture.GetType().InvokeMember(
                    Const.InvokeMember.Shape.Property.ScaleHeight,
                    BindingFlags.InvokeMethod, null,
                    Picture, new object[] { magnificationForPrint, -1 });
                Picture.GetType().InvokeMember(
                    Const.InvokeMember.Shape.Property.ScaleWidth,
                    BindingFlags.InvokeMethod, null,
                    Picture, new object[] { magnificationForPrint, -1 });
            }
            finally
            {
                // Releasing the picture reference does not remove it; the picture stays on the
                // sheet.
                if (Picture != null) { this.ReleseExcelComObject(Picture); }
                if (SheetRows != null) { this.ReleseExcelComObject(SheetRows); }
                if (Shapes != null) { this.ReleseExcelComObject(Shapes); }
                if (SheetMergeRange != null) { this.ReleseExcelComObject(SheetMergeRange); }
            }
        }

        /// <summary>
        ///     セルの値をクリアにする
        /// </summary>
        public void ClearCell(object Sheet, string CellName)
        {
            object SheetRange = null;
            object SheetMergeRange = null;
            try
            {
                SheetRange = this.GetRange(Sheet, CellName);

                // Clear is applied to the merge area, so a merged cell is cleared as a whole block
                // and not just its top-left cell.
                SheetMergeRange = SheetRange.GetType().InvokeMember(
                    Const.InvokeMember.Range.Property.MergeArea,
                    BindingFlags.GetProperty, null,
                    SheetRange, null);

                this.ClearCell(SheetMergeRange);
            }
            finally
            {
                if (SheetMergeRange != null) { this.ReleseExcelComObject(SheetMergeRange); }
                if (SheetRange != null) { this.ReleseExcelComObject(SheetRange); }
            }
        }
        #endregion Cell
        #region Shape
        /// <summary>
        /// Shapeを追加(間に何もないAutoShape)
        /// </summary>
        /// <returns>追加したShape</returns>
        public bool AddTransparentRectAutoShape(object Sheet, string CellName, string ShapeName, Rect Rect, out object AutoShape)
        {
            // Adds a rectangle positioned relative to the merge area of CellName. Rect.X and
            // Rect.Y are offsets in points from the area's top-left corner, while Width and Height
            // are used as given. Line and fill are both made fully transparent, so the shape is
            // invisible but still occupies its area and carries ShapeName.
            object SheetRange = null;
            object SheetMergeRange = null;
            object Shapes = null;
            bool IsSucceeded = false;

            AutoShape = null;
            try
            {
                SheetRange = this.GetRange(Sheet, CellName);
                SheetMergeRange = SheetRange.GetType().InvokeMember(
                    Const.InvokeMember.Range.Property.MergeArea,
                    BindingFlags.GetProperty, null,
                    SheetRange, null);

                //矩形表示をセル相対位置に変換（セルの位置+オフセット）
                double RectActualLeft
                    = Convert.ToDouble(SheetMergeRange.GetType().InvokeMember(
                        Const.InvokeMember.Range.Property.Left,
                        BindingFlags.GetProperty, null, SheetMergeRange, null)) + Rect.X;
                // Example: a merge area whose top-left corner is at (48, 30), with Rect (5, 10,
                // 40, 20), gives a shape at left 53, top 40, size 40 × 20.
                double RectActualTop
                    = Convert.ToDouble(SheetMergeRange.GetType().InvokeMember(
                        Const.InvokeMember.Range.Property.Top,
                        BindingFlags.GetProperty, null, SheetMergeRange, null)) + Rect.Y;

                Shapes = this.GetShapes(Sheet);
                AutoShape = this.AddAutoShape(Shapes, StaticConst.MsoAutoShapeType.Rectangle,
                    new Rect(RectActualLeft, RectActualTop, Rect.Width, Rect.Height));
                // Weight 4 is set, and transparency 1.0 then makes the line fully transparent.
                this.SetAutoShapeLine(AutoShape, 4, true);
                this.SetAutoShapeFill(AutoShape, true);
                AutoShape.GetType().InvokeMember(
                    Const.InvokeMember.Shape.Property.Name,
                    BindingFlags.SetProperty, null,
                    AutoShape, new object[] { ShapeName });
                // The flag is set only after the name is assigned, so the finally keeps the shape
                // reference only when every step succeeded.
                IsSucceeded = true;
                return IsSucceeded;
            }
            finally
            {
                // On success the caller owns AutoShape. After an exception the created shape's
                // reference is released and the exception propagates, but the shape itself remains
                // on the sheet.
                if (AutoShape != null && IsSucceeded == false) { this.ReleseExcelComObject(AutoShape); }
                if (Shapes != null) { this.ReleseExcelComObject(Shapes); }
                if (SheetMergeRange != null) { this.ReleseExcelComObject(SheetMergeRange); }
                if (SheetRange != null) { this.ReleseExcelComObject(SheetRange); }
            }
        }

        /// <summary>
        /// Shapeを追加(数字入りの円)
        /// </summary>
        public bool AddNumberCircleAutoShape(object Sheet, string CellName, Rect Rect, int LineWidth, int Number, float FontSize, out object AutoShape)
        {
            // Draws an oval at the same cell-relative position rule as the rectangle method, with
            // a visible border of LineWidth and the number centred inside it. The fill is not
            // changed.
            object SheetRange = null;
            object SheetMergeRange = null;
            object Shapes = null;
            bool IsSucceeded = false;

            AutoShape = null;
            try
            {
                SheetRange = this.GetRange(Sheet, CellName);
                SheetMergeRange = SheetRange.GetType().InvokeMember(
                    Const.InvokeMember.Range.Property.MergeArea,
                    BindingFlags.GetProperty, null, SheetRange, null);

                //丸表示座標をセル相対位置に変換（セルの位置+オフセット）
                double CircleActualLeft
                    = Convert.ToDouble(SheetMergeRange.GetType().InvokeMember(
                        Const.InvokeMember.Range.Property.Left,
                        BindingFlags.GetProperty, null, SheetMergeRange, null)) + Rect.X;
                double CircleActualTop
                    = Convert.ToDouble(SheetMergeRange.GetType().InvokeMember(
                        Const.InvokeMember.Range.Property.Top,
                        BindingFlags.GetProperty, null, SheetMergeRange, null)) + Rect.Y;

                Shapes = this.GetShapes(Sheet);
                AutoShape = this.AddAutoShape(Shapes, StaticConst.MsoAutoShapeType.Oval,
                    new Rect(CircleActualLeft, CircleActualTop, Rect.Width, Rect.Height));
                // false keeps the border opaque, unlike the transparent rectangle.
                this.SetAutoShapeLine(AutoShape, LineWidth, false);

                // Zero margins and AutoSize false keep the circle at Rect's size, with the number
                // centred by the anchors set in AddTextFrameToShape.
                this.AddTextFrameToShape(
                    AutoShape, Number.ToString(), FontSize,
                    new Thickness(0, 0, 0, 0),
                    false);

                // The name is the "Circle" prefix followed by the number, so Number 3 gives
                // "Circle3".
                string ShapeName = Const.DefaultValue.Circle.Name + Number.ToString();
                AutoShape.GetType().InvokeMember(
                    Const.InvokeMember.Shape.Property.Name,
                    BindingFlags.SetProperty, null,
                    AutoShape, new object[] { ShapeName });

                IsSucceeded = true;
                return IsSucceeded;
            }
            finally
            {
                // As with the rectangle, a shape created before a failure has its reference
                // released but stays on the sheet.
                if (AutoShape != null && IsSucceeded == false) { this.ReleseExcelComObject(AutoShape); }
                if (Shapes != null) { this.ReleseExcelComObject(Shapes); }
                if (SheetMergeRange != null) { this.ReleseExcelComObject(SheetMergeRange); }
                if (SheetRange != null) { this.ReleseExcelComObject(SheetRange); }
            }
        }

        /// <summary>
        /// 結合セル内の既にAutoShapeが存在する場合、AutoShapeを結んだシェイプを追加
        /// </summary>
        public void AddAutoShapeConnector(object Sheet, string CellName,
            object LineSourceShape, object LineTargetShape, int LineWidth)
        {
            // Draws a straight connector between two existing shapes. It is created at small
            // placeholder coordinates, and attaching both ends to connection sites on the shapes
            // then moves it into place.
            object SheetRange = null;
            object SheetMergeRange = null;
            object Shapes = null;
            object ConnectorShape = null;
            try
            {
                // create connector
                SheetRange = this.GetRange(Sheet, CellName);
                SheetMergeRange = SheetRange.GetType().InvokeMember(
                    Const.InvokeMember.Range.Property.MergeArea,
                    BindingFlags.GetProperty, null, SheetRange, null);
                Shapes = this.GetShapes(Sheet);
                // msoConnectorStraight
                ConnectorShape = Shapes.GetType().InvokeMember(
                    Const.InvokeMember.Shapes.Method.AddConnector,
                    BindingFlags.InvokeMethod, null, Shapes,
                    new object[] { 1, 0, 0, 1, 1 });

                // Only the Left positions decide which sites are used. When the source lies right
                // of the target, sites 3 and 4 are used; otherwise sites 7 and 2. For example, a
                // source Left of 120 and a target Left of 40 picks 3 and 4.
                double SourceLeft = Convert.ToDouble(LineSourceShape.GetType().InvokeMember(
                    Const.InvokeMember.Shape.Property.Left,
                    BindingFlags.GetProperty, null, LineSourceShape, null));
                double TargetLeft = Convert.ToDouble(LineTargetShape.GetType().InvokeMember(
                    Const.InvokeMember.Shape.Property.Left,
                    BindingFlags.GetProperty, null, LineTargetShape, null));

                // connector location
                this.ConnectAutoShape(ConnectorShape, LineSourceShape,
                    SourceLeft > TargetLeft ? 3 : 7,
                    LineTargetShape,
                    SourceLeft > TargetLeft ? 4 : 2);

                this.SetLineArrowheadStyle(ConnectorShape, LineWidth);
            }
            finally
            {
                if (ConnectorShape != null) { this.ReleseExcelComObject(ConnectorShape); }
                if (Shapes != null) { this.ReleseExcelComObject(Shapes); }
                if (SheetMergeRange != null) { this.ReleseExcelComObject(SheetMergeRange); }
                if (SheetRange != null) { this.ReleseExcelComObject(SheetRange); }
            }
        }
        #endregion Shape
        #region private method
        /// <summary>
        /// Returns the workbook's Worksheets collection, so chart sheets are not included. The
        /// caller releases it.
        /// </summary>
        private object GetAllSheet(object WorkBook)
        {
            return WorkBook.GetType().InvokeMember(
                Const.InvokeMember.Workbook.Property.Worksheets,
                BindingFlags.GetProperty, null,
                WorkBook, null);
        }
        /// <summary>
        /// Row is the 1-based row number of the range's top-left cell, for example 5 for "B5:D9".
        /// </summary>
        private int GetRowNumber(object Range)
        {
            return Convert.ToInt32(Range.GetType().InvokeMember(
                Const.InvokeMember.Range.Property.Row,
                BindingFlags.GetProperty, null,
                Range, null));
        }
        /// <summary>
        /// Returns the sheet's Rows collection, which the (Range, int) overload uses as the base
        /// for whole-row access.
        /// </summary>
        private object GetRange(object Sheet)
        {
            return Sheet.GetType().InvokeMember(
                Const.InvokeMember.Sheet.Property.Rows,
                BindingFlags.GetProperty, null,
                Sheet, null);
        }
        /// <summary>
        /// Calls Sheet.Range with the second argument missing, so CellName alone gives the address,
        /// such as "A1" or "A1:C3".
        /// </summary>
        private object GetRange(object Sheet, string CellName)
        {
            return Sheet.GetType().InvokeMember(
            Const.InvokeMember.Sheet.Property.Range,
                BindingFlags.GetProperty, null,
                Sheet, new object[] { CellName, Type.Missing });
        }
        /// <summary>
        /// Cells(row, column) is 1-based on both axes: (5, 1) is A5.
        /// </summary>
        private object GetRange(object Sheet, int RowNumber, int ColumnNumber)
        {
            return Sheet.GetType().InvokeMember(
                Const.InvokeMember.Sheet.Property.Cells,
                BindingFlags.GetProperty, null,
                Sheet, new object[] { RowNumber, ColumnNumber });
        }
        /// <summary>
        /// Item(row) on a Rows collection gives the entire row at that 1-based index.
        /// </summary>
        private object GetRange(object Range, int RowNumber)
        {
            return Range.GetType().InvokeMember(
                Const.InvokeMember.Range.Property.Item,
                BindingFlags.GetProperty, null,
                Range, new object[] { RowNumber, Type.Missing });
        }
        /// <summary>
        /// Copies a whole row to the clipboard and returns that row's Range, which the caller must
        /// release. The Rows collection used to reach it is released here.
        /// </summary>
        private object CopyRow(object Sheet, int RowNumber)
        {
            object Range = null;
            object SheetRange = null;
            try
            {
                SheetRange = this.GetRange(Sheet);
                Range = this.GetRange(SheetRange, RowNumber);
                Range.GetType().InvokeMember(
                    Const.InvokeMember.Range.Method.Copy,
                    BindingFlags.InvokeMethod, null,
                    Range, new object[] { Type.Missing });
                return Range;
            }
            finally
            {
                if (SheetRange != null) { this.ReleseExcelComObject(SheetRange); }
            }
        }
        /// <summary>
        /// Inserts a whole row at InsertRowNumber using Direction. With no source range it inserts
        /// an empty row. Otherwise it reads the source's row number and passes it as Insert's
        /// second argument, while the copied row is still in copy mode from CopyRow.
        /// </summary>
        private void InsertRow(object Sheet, int InsertRowNumber, int Direction, object Range)
        {
            object AllRange = null;
            object InsertRange = null;
            try
            {
                if (Range == null)
                {
                    AllRange = this.GetRange(Sheet);
                    InsertRange = this.GetRange(AllRange, InsertRowNumber);
                    InsertRange.GetType().InvokeMember(
                        Const.InvokeMember.Range.Method.Insert,
                        BindingFlags.InvokeMethod, null,
                        InsertRange, new object[] { Direction, Type.Missing });
                    return;
                }

                AllRange = this.GetRange(Sheet);
                InsertRange = this.GetRange(AllRange, InsertRowNumber);
                int CopyRow = this.GetRowNumber(Range);
                InsertRange.GetType().InvokeMember(
                    Const.InvokeMember.Range.Method.Insert,
                    BindingFlags.InvokeMethod, null,
                    InsertRange, new object[] { Direction, CopyRow });
            }
            finally
            {
                if (InsertRange != null) { this.ReleseExcelComObject(InsertRange); }
                if (AllRange != null) { this.ReleseExcelComObject(AllRange); }
            }
        }
        private void SetCellValue(object Range, string Text)
        {
            // For a late-bound property set, the last array element is the value, and Type.Missing
            // fills Value's optional first parameter.
            Range.GetType().InvokeMember(
                Const.InvokeMember.Range.Property.Value,
                BindingFlags.SetProperty, null,
                Range, new object[] { Type.Missing, Text });
        }
        private void SetCellTextColor(object Range, int ColorIndex)
        {
            object RangeFont = null;
            try
            {
                // Font is fetched as its own COM object so that it can be released after
                // ColorIndex is set.
                RangeFont = Range.GetType().InvokeMember(
                    Const.InvokeMember.Range.Property.Font,
                    BindingFlags.GetProperty, null,
                    Range, null);
                this.SetFonttColor(RangeFont, ColorIndex);
            }
            finally
            {
                if (RangeFont != null) { this.ReleseExcelComObject(RangeFont); }
            }
        }
        /// <summary>
        /// ColorIndex selects a palette entry rather than an RGB value.
        /// </summary>
        private void SetFonttColor(object Font, int ColorIndex)
        {
            Font.GetType().InvokeMember(
                Const.InvokeMember.Font.Property.ColorIndex,
                BindingFlags.SetProperty, null,
                Font, new object[] { ColorIndex });
        }
        /// <summary>
        /// Clear removes both the contents and the formatting of the given range.
        /// </summary>
        private void ClearCell(object Range)
        {
            Range.GetType().InvokeMember(
                Const.InvokeMember.Range.Method.Clear,
                BindingFlags.InvokeMethod, null,
                Range, null);
        }
        /// <summary>
        /// Returns the sheet's Shapes collection; its callers release it in their finally blocks.
        /// </summary>
        private object GetShapes(object Sheet)
        {
            return Sheet.GetType().InvokeMember(
                Const.InvokeMember.Sheet.Property.Shapes,
                BindingFlags.GetProperty, null,
                Sheet, null);
        }
        /// <summary>
        /// Looks up a shape by exact name, walking 1-based positions from 1 to Count. The first
        /// match stays referenced and is returned. Every other shape is released in the finally,
        /// and false with a null Shape means there was no match.
        /// </summary>
        private bool GetShape(object Shapes, string ShapeName, out object Shape)
        {
            bool IsSucceeded = false;
            object SheetShape = null;
            Shape = null;
            int ShapeCount = Convert.ToInt32(Shapes.GetType().InvokeMember(
                Const.InvokeMember.Shapes.Property.Count,
                BindingFlags.GetProperty, null,
                Shapes, null));
            for (int Counter = 1; Counter <= ShapeCount; Counter++)
            {
                try
                {
                    SheetShape = Shapes.GetType().InvokeMember(
                        Const.InvokeMember.Shapes.Method.Item,
                        BindingFlags.InvokeMethod, null,
                        Shapes, new object[] { Counter });
                    //指定のShapeが存在する
                    string ShapeNameValue = SheetShape.GetType().InvokeMember(
                        Const.InvokeMember.Shape.Property.Name,
                        BindingFlags.GetProperty, null,
                        SheetShape, null) as string;
                    if (ShapeName == ShapeNameValue)
                    {
                        IsSucceeded = true;
                        Shape = SheetShape;
                        return IsSucceeded;
                    }
                }
                finally
                {
                    if (SheetShape != null && IsSucceeded == false) { this.ReleseExcelComObject(SheetShape); }
                }
            }
            return false;
        }
        /// <summary>
        /// AddShape takes the type, left, top, width and height in points as single-precision
        /// numbers, so the Rect doubles are converted first.
        /// </summary>
        private object AddAutoShape(object Shapes, int ShapeType, Rect Rect)
        {
            return Shapes.GetType().InvokeMember(
                Const.InvokeMember.Shapes.Method.AddShape,
                BindingFlags.InvokeMethod, null,
                Shapes, new object[] {
                    ShapeType, Convert.ToSingle(Rect.Left), Convert.ToSingle(Rect.Top),
                    Convert.ToSingle(Rect.Width), Convert.ToSingle(Rect.Height) });
        }
        /// <summary>
        /// Weight is always set. Transparency 1.0 is added only when requested, which hides the
        /// line while keeping its weight.
        /// </summary>
        private void SetAutoShapeLine(object Shape, int LineWidth, bool IsTransparancy)
        {
            object Line = null;
            try
            {
                Line = Shape.GetType().InvokeMember(
                    Const.InvokeMember.Shape.Property.Line,
                    BindingFlags.GetProperty, null,
                    Shape, null);
                Line.GetType().InvokeMember(
                    Const.InvokeMember.Shape.Property.Weight,
                    BindingFlags.SetProperty, null,
                    Line, new object[] { LineWidth });
                if (IsTransparancy)
                {
                    Line.GetType().InvokeMember(
                        Const.InvokeMember.Line.Property.Transparency,
                        BindingFlags.SetProperty, null,
                        Line, new object[] { 1d });
                }
            }
            finally
            {
                if (Line != null) { this.ReleseExcelComObject(Line); }
            }
        }
        /// <summary>
        /// Nothing changes unless IsTransparancy is true. The fill then becomes fully transparent,
        /// so the cells under the shape stay visible.
        /// </summary>
        private void SetAutoShapeFill(object Shape, bool IsTransparancy)
        {
            object Fill = null;
            try
            {
                if (IsTransparancy)
                {
                    Fill = Shape.GetType().InvokeMember(
                        Const.InvokeMember.Shape.Property.Fill,
                        BindingFlags.GetProperty, null,
                        Shape, null);
                    Fill.GetType().InvokeMember(
                        Const.InvokeMember.Fill.Property.Transparency,
                        BindingFlags.SetProperty, null,
                        Fill, new object[] { 1d });
                }
            }
            finally
            {
                if (Fill != null) { this.ReleseExcelComObject(Fill); }
            }
        }
        /// <summary>
        /// Goes through TextFrame2, TextRange and Font in that order, since each is reached from
        /// the previous one, and sets the font size before the text. Margins come from the
        /// Thickness in points, both anchors centre the text, and AutoSize decides whether Excel
        /// resizes the shape to fit the text.
        /// </summary>
        private void AddTextFrameToShape(object Shape, string Content, float FontSize, Thickness Margin, bool IsAutoSize)
        {
            object TextFrame = null;
            object TextFrameTextRange = null;
            object TextFrameTextRangeFont = null;
            try
            {
                TextFrame = Shape.GetType().InvokeMember(
                    Const.InvokeMember.Shape.Property.TextFrame2,
                    BindingFlags.GetProperty, null,
                    Shape, null);
                TextFrameTextRange = TextFrame.GetType().InvokeMember(
                   Const.InvokeMember.TextFrame2.Property.TextRange,
                    BindingFlags.GetProperty, null,
                    TextFrame, null);
                TextFrameTextRangeFont = TextFrameTextRange.GetType().InvokeMember(
                    Const.InvokeMember.TextRange.Property.Font,
                    BindingFlags.GetProperty, null,
                    TextFrameTextRange, null);
                TextFrameTextRangeFont.GetType().InvokeMember(
                    Const.InvokeMember.Font.Property.Size,
                    BindingFlags.SetProperty, null,
                    TextFrameTextRangeFont, new object[] { FontSize });
                TextFrameTextRange.GetType().InvokeMember(
                    Const.InvokeMember.TextRange.Property.Text,
                    BindingFlags.SetProperty, null,
                    TextFrameTextRange, new object[] { Content });
                TextFrame.GetType().InvokeMember(
                    Const.InvokeMember.TextFrame2.Property.MarginLeft,
                    BindingFlags.SetProperty, null,
                    TextFrame, new object[] { Convert.ToSingle(Margin.Left) });
                TextFrame.GetType().InvokeMember(
                    Const.InvokeMember.TextFrame2.Property.MarginRight,
                    BindingFlags.SetProperty, null,
                    TextFrame, new object[] { Convert.ToSingle(Margin.Right) });
                TextFrame.GetType().InvokeMember(
                    Const.InvokeMember.TextFrame2.Property.MarginTop,
                    BindingFlags.SetProperty, null,
                    TextFrame, new object[] { Convert.ToSingle(Margin.Top) });
                TextFrame.GetType().InvokeMember(
                    Const.InvokeMember.TextFrame2.Property.MarginBottom,
                    BindingFlags.SetProperty, null,
                    TextFrame, new object[] { Convert.ToSingle(Margin.Bottom) });
                TextFrame.GetType().InvokeMember(
                    Const.InvokeMember.TextFrame2.Property.VerticalAnchor,
                    BindingFlags.SetProperty, null,
                    TextFrame, new object[] { StaticConst.VerticalAnchor.MsoAnchorMiddle });
                TextFrame.GetType().InvokeMember(
                    Const.InvokeMember.TextFrame2.Property.HorizontalAnchor,
                    BindingFlags.SetProperty, null,
                    TextFrame, new object[] { StaticConst.HorizontalAnchor.MsoAnchorCenter });
                TextFrame.GetType().InvokeMember(
                    Const.InvokeMember.TextFrame2.Property.AutoSize,
                    BindingFlags.SetProperty, null,
                    TextFrame, new object[] { IsAutoSize });
            }
            finally
            {
                // The three text objects are released innermost first.
                if (TextFrameTextRangeFont != null) { this.ReleseExcelComObject(TextFrameTextRangeFont); }
                if (TextFrameTextRange != null) { this.ReleseExcelComObject(TextFrameTextRange); }
                if (TextFrame != null) { this.ReleseExcelComObject(TextFrame); }
            }
        }
        /// <summary>
        /// Attaches the start of the connector to SourceShape and its end to DestinationShape at
        /// the given connection-site numbers. A null shape leaves that end unattached.
        /// </summary>
        private void ConnectAutoShape(
            object ConnectorShape, object SourceShape, int SourceSite,
            object DestinationShape, int DestinationSite)
        {
            object ConnectorFormat = null;
            object BeginConnect = null;
            object EndConnect = null;
            try
            {
                ConnectorFormat = ConnectorShape.GetType().InvokeMember(
                    Const.InvokeMember.Shape.Property.ConnectorFormat,
                    BindingFlags.GetProperty, null, ConnectorShape, null);
                if (SourceShape != null)
                {
                    BeginConnect = ConnectorFormat.GetType().InvokeMember(
                        Const.InvokeMember.Shape.Method.BeginConnect,
                        BindingFlags.InvokeMethod, null, ConnectorFormat,
                        new object[] { SourceShape, SourceSite });
                }
                if (DestinationShape != null)
                {
                    EndConnect = ConnectorFormat.GetType().InvokeMember(
                        Const.InvokeMember.Shape.Method.EndConnect,
                        BindingFlags.InvokeMethod, null, ConnectorFormat,
                        new object[] { DestinationShape, DestinationSite });
                }
            }
            finally
            {
                if (EndConnect != null) { this.ReleseExcelComObject(EndConnect); }
                if (BeginConnect != null) { this.ReleseExcelComObject(BeginConnect); }
                if (ConnectorFormat != null) { this.ReleseExcelComObject(ConnectorFormat); }
            }
        }
        /// <summary>
        /// Only the end of the line, the side joined by EndConnect to the destination shape,
        /// receives the arrowhead style value.
        /// </summary>
        private void SetLineArrowheadStyle(object ConnectorShape, int LineWidth)
        {
            object Line = null;
            try
            {
                Line = ConnectorShape.GetType().InvokeMember(
                    Const.InvokeMember.Shape.Property.Line,
                    BindingFlags.GetProperty, null, ConnectorShape, null);
                Line.GetType().InvokeMember(
                    Const.InvokeMember.Shape.Property.EndArrowheadStyle,
                    BindingFlags.SetProperty, null, Line, new object[] { LineWidth });
            }
            finally
            {
                if (Line != null) { this.ReleseExcelComObject(Line); }
            }
        }
        #endregion private method
        #region Const
        /// <summary>
        /// Excel member names used with InvokeMember, grouped by the object they belong to. A
        /// misspelt string is not caught by the compiler and only fails when that call runs.
        /// </summary>
        private class Const
        {
            public struct DefaultValue
            {
                public struct Circle
                {
                    /// <summary>
                    /// Prefix for the names of numbered circles; the number is appended to it.
                    /// </summary>
                    public const string Name = "Circle";
                }
            }
            public struct InvokeMember
            {
                public struct Applecation
                {
                    public struct Method
                    {
                        public const string Quit = "Quit";
                    }
                    public struct Property
                    {
                        public const string Visible = "Visible";
                        public const string CutCopyMode = "CutCopyMode";
                        public const string Workbooks = "Workbooks";
                        public const string Interactive = "Interactive";
                        public const string ScreenUpdating = "ScreenUpdating";
                    }
                }
                public struct Workbooks
                {
                    public struct Method
                    {
                        public const string Add = "Add";
                    }
                }
                public struct Worksheets
                {
                    public struct Method
                    {
                        public const string Copy = "Copy";
                    }
                    public struct Property
                    {
                        public const string Count = "Count";
                        public const string Item = "Item";
                    }
                }
                public struct Workbook
                {
                    public struct Method
                    {
                        public const string Activate = "Activate";
                        public const string Close = "Close";
                    }
                    public struct Property
                    {
                        public const string Worksheets = "Worksheets";
                        public const string ActiveSheet = "ActiveSheet";
                    }
                }
                public struct Sheet
                {
                    public struct Method
                    {
                        public const string Copy = "Copy";
                        public const string Activate = "Activate";
                    }
                    public struct Property
                    {
                        public const string Name = "Name";
                        public const string Shapes = "Shapes";
                        public const string Range = "Range";
                        public const string Cells = "Cells";
                        public const string Rows = "Rows";
                    }
                }
                public struct Range
                {
                    public struct Method
                    {
                        public const string Copy = "Copy";
                        public const string Insert = "Insert";
                        public const string Clear = "Clear";
                    }
                    public struct Property
                    {
                        public const string Name = "Name";
                        public const string Item = "Item";
                        public const string Row = "Row";
                        public const string Rows = "Rows";
                        public const string Value = "Value";
                        public const string MergeArea = "MergeArea";
                        public const string Left = "Left";
                        public const string Top = "Top";
                        public const string Height = "Height";
                        public const string Width = "Width";
                        public const string Font = "Font";
                    }
                }
                public struct Shapes
                {
                    public struct Method
                    {
                        public const string AddConnector = "AddConnector";
                        public const string AddLine = "AddLine";
                        public const string AddPicture = "AddPicture";
                        public const string AddShape = "AddShape";
                        public const string Item = "Item";
                    }
                    public struct Property
                    {
                        public const string Count = "Count";
                    }
                }
                public struct Shape
                {
                    public struct Method
                    {
                        public const string BeginConnect = "BeginConnect";
                        public const string EndConnect = "EndConnect";
                    }
                    public struct Property
                    {
                        public const string AutoShapeType = "AutoShapeType";
                        public const string Name = "Name";
                        public const string Left = "Left";
                        public const string ScaleHeight = "ScaleHeight";
                        public const string ScaleWidth = "ScaleWidth";
                        public const string ConnectorFormat = "ConnectorFormat";
                        public const string Line = "Line";
                        public const string Fill = "Fill";
                        public const string EndArrowheadStyle = "EndArrowheadStyle";
                        public const string Weight = "Weight";
                        public const string TextFrame2 = "TextFrame2";
                        public const string Color = "Color";
                    }
                }
                public struct Line
                {
                    public struct Property
                    {
                        public const string Name = "Name";
                        public const string Transparency = "Transparency";
                        public const string ForeColor = "ForeColor";
                        public const string RGB = "RGB";
                    }
                }
                public struct Fill
                {
                    public struct Property
                    {
                        public const string Transparency = "Transparency";
                    }
                }
                public struct TextFrame2
                {
                    public struct Property
                    {
                        public const string TextRange = "TextRange";
                        public const string HorizontalAnchor = "HorizontalAnchor";
                        public const string VerticalAnchor = "VerticalAnchor";
                        public const string MarginLeft = "MarginLeft";
                        public const string MarginRight = "MarginRight";
                        public const string MarginTop = "MarginTop";
                        public const string MarginBottom = "MarginBottom";
                        public const string AutoSize = "AutoSize";
                    }
                }
                public struct TextRange
                {
                    public struct Property
                    {
                        public const string Characters = "Characters";
                        public const string Text = "Text";
                        public const string Font = "Font";
                    }
                }
                public struct Font
                {
                    public struct Property
                    {
                        public const string NameAscii = "NameAscii";
                        public const string NameOther = "NameOther";
                        public const string ColorIndex = "ColorIndex";
                        public const string Size = "Size";
                    }
                }
            }
        }
        /// <summary>
        /// Public constants shared with callers. The shape, anchor and colour numbers are Office
        /// enumeration values passed straight through late binding.
        /// </summary>
        public static class StaticConst
        {
            /// <summary>
            /// Extra scale applied to images when SetCellImage is asked for actual-size printing;
            /// for example, 50 pt becomes 55 pt.
            /// </summary>
            public const double PrintMagnification = 1.1;
            /// <summary>
            /// Excel's limit on the length of a sheet name, in characters.
            /// </summary>
            public const int SheetNameMaxLength = 31;
            public struct MsoAutoShapeType    //MsoAutoShapeType
            {
                public const int Oval = 9;
                public const int Rectangle = 1;
            }
            /// <summary>
            /// Indexes into Excel's colour palette, used by SetCellTextColor.
            /// </summary>
            public struct ColorIndex
            {
                public const int None = 0;
                public const int Black = 1;   //黒
                public const int Red = 3;     //赤
                public const int Blue = 5;    //青
            }
            public struct VerticalAnchor
            {
                public const int MsoAnchorMiddle = 3;
            }
            public struct HorizontalAnchor
            {
                public const int MsoAnchorCenter = 2;
            }
        }
        #endregion Const
        #region Structure
        /// <summary>
        /// Holds the Application and the most recently created main book for later release. The
        /// placeholder object is replaced when CreateExcelObject runs.
        /// </summary>
        private class ExcelObject
        {
            public ExcelObject()
            {
                this.Application = new object();
                this.WorkBook = null;
            }
            public object Application { get; set; }
            /// <summary>
            /// Replaced by every CreateBook call, including the temporary book opened in AddSheet,
            /// which is why AddSheet saves and restores it.
            /// </summary>
            public object WorkBook { get; set; }
        }
        #endregion Structure
    }
}
