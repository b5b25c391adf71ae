/*
 * Wraps a design-time Table as a bindable object for the table data panel. Writing the row or
 * column count first resizes the table's line-position list and its two per-cell combine-flag
 * lists. Only after that is the new count written to the table, so the gap between the new count
 * and the table's old one drives each edit. A 1-based line number picks one entry of a position
 * list and exposes it as a single editable location. Change events from the table are renamed to
 * this class's property names and raised again, so bindings watch one source.
 */
namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Table.Data {
    using System;
    using System.ComponentModel;
    using System.Linq;
    using TELRIVIA.MLV5.Common;
    using TELRIVIA.MLV5.Common.Design.Data;

    public class TableData
        : INotifyPropertyChanged {
        #region Constructor

        /// <summary>
        /// Assigning through SourceData rather than the field runs Initialize, which copies the
        /// counts and hooks the table's change events.
        /// </summary>
        public TableData(TELRIVIA.MLV5.Common.Design.Data.Table oTableObject) {
            this.SourceData = oTableObject;
        }
        #endregion

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// The value must not be null, because Initialize reads its RowCount at once. Each
        /// assignment copies the counts again and resets both line numbers to 1.
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.Table SourceData {
            get { return this.m_oSourceData; }
            set {
                this.m_oSourceData = value;

                this.Initialize();

                this.NotifyPropertyChanged("SourceData");
            }
        }

        public int DataRowCount {
            get { return this.m_nDataRowCount; }
            set {
                this.m_nDataRowCount = value;

                // CalcVerticalLocation compares this new value with SourceData.RowCount, so the
                // table's count must still hold the old value here; it is written only after the
                // lists are resized.
                this.CalcVerticalLocation();

                this.SourceData.RowCount = this.m_nDataRowCount;

                this.NotifyPropertyChanged("DataRowCount");
            }
        }

        public int DataHolizentalLineNumber {
            get { return this.m_nHolizentalLineNumber; }
            set {
                this.m_nHolizentalLineNumber = value;
                this.NotifyPropertyChanged("DataHolizentalLineNumber");
                // DataVerticalLocation is read through this number, so its binding is refreshed as
                // well.
                this.NotifyPropertyChanged("DataVerticalLocation");
            }
        }

        public int DataVerticalLocation {
            get {
                // The number is 1-based, so 1 reads index 0. Zero, a negative number, or a number
                // past the end of the list gives 0 instead of throwing.
                if (this.DataHolizentalLineNumber > 0 && this.SourceData.VerticalLocation.Count >= this.DataHolizentalLineNumber) {
                    return this.SourceData.VerticalLocation[this.DataHolizentalLineNumber - 1];
                }

                return 0;
            }
            set {
                // With an out-of-range number the write does nothing and raises no notification.
                if (this.DataHolizentalLineNumber > 0 && this.SourceData.VerticalLocation.Count >= this.DataHolizentalLineNumber) {
                    this.SourceData.VerticalLocationUpdateBegin();
                    this.SourceData.VerticalLocation[this.DataHolizentalLineNumber - 1] = value;
                    this.SourceData.VerticalLocationUpdateEnd();
                    this.NotifyPropertyChanged("DataVerticalLocation");
                }
            }
        }

        public int DataColumnCount {
            get { return this.m_nDataColumnCount; }
            set {
                this.m_nDataColumnCount = value;

                // Same order as DataRowCount: the lists are resized against the table's old
                // ColumnCount before the new count is stored in the table.
                this.CalcHorizontalLocation();

                this.SourceData.ColumnCount = this.m_nDataColumnCount;

                this.NotifyPropertyChanged("DataColumnCount");
            }
        }

        public int DataVerticalLineNumber {
            get { return this.m_nVerticalLineNumber; }
            set {
                this.m_nVerticalLineNumber = value;
                this.NotifyPropertyChanged("DataVerticalLineNumber");
                // DataHorizontalLocation is read through this number, so its binding is refreshed
                // too.
                this.NotifyPropertyChanged("DataHorizontalLocation");
            }
        }

        public int DataHorizontalLocation {
            get {
                // Same 1-based lookup as DataVerticalLocation; out of range gives 0.
                if (this.DataVerticalLineNumber > 0 && this.SourceData.HorizontalLocation.Count >= this.DataVerticalLineNumber) {
                    return this.SourceData.HorizontalLocation[this.DataVerticalLineNumber - 1];
                }

                return 0;
            }
            set {
                if (this.DataVerticalLineNumber > 0 && this.SourceData.HorizontalLocation.Count >= this.DataVerticalLineNumber) {
                    this.SourceData.HorizontalLocationUpdateBegin();
                    this.SourceData.HorizontalLocation[this.DataVerticalLineNumber - 1] = value;
                    this.SourceData.HorizontalLocationUpdateEnd();

                    this.NotifyPropertyChanged("DataHorizontalLocation");
                }
            }
        }
        #endregion

        #region Private Event Callback Functions

        /// <summary>
        /// Table names are mapped to this class's names, and the location that depends on each
        /// count is refreshed with it. Any other name is passed through unchanged.
        /// </summary>
        private void SourceData_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "RowCount") {
                this.NotifyPropertyChanged("DataRowCount");
                this.NotifyPropertyChanged("DataVerticalLocation");
            }
            else if (e.PropertyName == "HasVerticalLocation" || e.PropertyName == "VerticalLocation") {
                this.NotifyPropertyChanged("DataVerticalLocation");
            }
            else if (e.PropertyName == "ColumnCount") {
                this.NotifyPropertyChanged("DataColumnCount");
                this.NotifyPropertyChanged("DataHorizontalLocation");
            }
            else if (e.PropertyName == "HasHorizontalLocation" || e.PropertyName == "HorizontalLocation") {
                this.NotifyPropertyChanged("DataHorizontalLocation");
            }
            else {
                this.NotifyPropertyChanged(e.PropertyName);
            }

            // HasVerticalLocation is caught by the else-if chain above and never reaches the
            // pass-through branch, so it is raised here under its own name as well.
            if (e.PropertyName == "HasVerticalLocation") {
                this.NotifyPropertyChanged("HasVerticalLocation");
            }

            if (e.PropertyName == "HasHorizontalLocation") {
                this.NotifyPropertyChanged("HasHorizontalLocation");
            }
        }
        #endregion

        #region Private Methods

        //データの初期化
        private void Initialize() {
            // Because the table's own count is used, the change is zero and no list is edited;
            // only the fields are filled and bindings notified.
            this.DataRowCount = this.SourceData.RowCount;
            this.DataVerticalLineNumber = 1;

            this.DataColumnCount = this.SourceData.ColumnCount;
            this.DataHolizentalLineNumber = 1;

            // Removing before adding leaves exactly one subscription when the same table is
            // assigned again.
            this.m_oSourceData.PropertyChanged -= this.SourceData_PropertyChanged;
            this.m_oSourceData.PropertyChanged += this.SourceData_PropertyChanged;
        }

        //バインド用プロパティ更新イベント
        private void NotifyPropertyChanged(string sPropertyName) {
            // The event is read once into a local, so the null check and the call use the same
            // delegate.
            PropertyChangedEventHandler oPropertyChanged = this.PropertyChanged;
            if (oPropertyChanged != null) {
                oPropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }

        #region Row calc
        private void CalcVerticalLocation() {
            // A positive change adds rows, a negative one removes them, and zero leaves every list
            // untouched.
            int nChange = this.DataRowCount - this.SourceData.RowCount;
            if (nChange > 0) {
                int nMoveStartPos = 0;
                if (this.SourceData.VerticalLocation.Count > 0) {
                    nMoveStartPos = this.SourceData.VerticalLocation.Last();
                }

                int product = this.SourceData.Height - this.SourceData.BorderThickness - nMoveStartPos;
                try {
                    this.SourceData.VerticalLocationUpdateBegin();
                    this.SourceData.LowerCombineUpdateBegin();
                    this.SourceData.RightCombineUpdateBegin();
                    int nValue = 0;
                    for (int i = 0; i < nChange; i++) {
                        // product / nChange is integer division, so any remainder is dropped
                        // before rounding, and the last new line can fall short of the edge.
                        nValue = (int)Math.Round((double)(nMoveStartPos + (product / nChange) * (i + 1)), 0);
                        this.SourceData.VerticalLocation.Add(nValue);

                        // The combine lists hold DataColumnCount flags per row, row after row, so
                        // each new row appends one full row of false flags.
                        for (int j = 0; j < this.DataColumnCount; j++) {
                            this.SourceData.LowerCombin.Add(false);
                            this.SourceData.RightCombine.Add(false);
                        }
                    }
                }
                finally {
                    // The End calls sit in finally so each Begin is matched even if an edit
                    // throws.
                    this.SourceData.VerticalLocationUpdateEnd();
                    this.SourceData.LowerCombineUpdateEnd();
                    this.SourceData.RightCombineUpdateEnd();
                }
            }
            else if (nChange < 0) {
                try {
                    this.SourceData.VerticalLocationUpdateBegin();
                    // The loop runs -nChange times and drops the last position each time. Going
                    // from 5 rows to 3 removes two positions.
                    for (int i = nChange; i < 0; i++) {
                        this.SourceData.VerticalLocation.RemoveAt(this.SourceData.VerticalLocation.Count - 1);
                    }
                }
                finally {
                    this.SourceData.VerticalLocationUpdateEnd();
                }

                try {
                    this.SourceData.LowerCombineUpdateBegin();
                    this.SourceData.RightCombineUpdateBegin();
                    // Rows removed times columns flags come off the end. Going from 5 to 3 rows
                    // with 4 columns removes 8 from each list.
                    for (int j = 0; j < this.DataColumnCount * -nChange; j++) {
                        this.SourceData.LowerCombin.RemoveAt(this.SourceData.LowerCombin.Count - 1);
                        this.SourceData.RightCombine.RemoveAt(this.SourceData.RightCombine.Count - 1);
                    }
                }
                finally {
                    this.SourceData.LowerCombineUpdateEnd();
                    this.SourceData.RightCombineUpdateEnd();
                }
            }
        }
        #endregion
        #region Column calc
        private void CalcHorizontalLocation() {
            int nChange = this.DataColumnCount - this.SourceData.ColumnCount;
            if (nChange > 0) {
                int nMoveStartPos = 0;
                if (this.SourceData.HorizontalLocation.Count > 0) {
                    nMoveStartPos = this.SourceData.HorizontalLocation.Last();
                }

                // Same even spacing as rows, measured against Width up to the right inner edge.
                int product = this.SourceData.Width - this.SourceData.BorderThickness - nMoveStartPos;
                try {
                    this.SourceData.HorizontalLocationUpdateBegin();
                    this.SourceData.LowerCombineUpdateBegin();
                    this.SourceData.RightCombineUpdateBegin();
                    int nValue = 0;
                    int nInsertPos = 0;
                    for (int i = 0; i < nChange; i++) {
                        nValue = (int)Math.Round((double)(nMoveStartPos + (product / nChange) * (i + 1)), 0);
                        this.SourceData.HorizontalLocation.Add(nValue);

                        // This is the current width of every row, which grows by one on each pass.
                        nInsertPos = this.SourceData.ColumnCount + i;
                        // Rows go last to first, so each insertion leaves the offsets of earlier
                        // rows in place.
                        for (int j = this.DataRowCount - 1; j >= 0; j--) {
                            // The end of the last row is the end of the list and cannot be
                            // inserted at. With 2 rows and 2 columns, row 1 needs index 4 while
                            // Count is 4, so it appends; row 0 then inserts at 2.
                            if (this.SourceData.RightCombine.Count > (j * nInsertPos) + nInsertPos) {
                                this.SourceData.LowerCombin.Insert(j * nInsertPos + nInsertPos, false);
                                this.SourceData.RightCombine.Insert(j * nInsertPos + nInsertPos, false);
                            }
                            else {
                                this.SourceData.LowerCombin.Add(false);
                                this.SourceData.RightCombine.Add(false);
                            }
                        }
                    }
                }
                finally {
                    this.SourceData.HorizontalLocationUpdateEnd();
                    this.SourceData.LowerCombineUpdateEnd();
                    this.SourceData.RightCombineUpdateEnd();
                }
            }
            else if (nChange < 0) {
                try {
                    this.SourceData.HorizontalLocationUpdateBegin();
                    this.SourceData.RightCombineUpdateBegin();
                    this.SourceData.LowerCombineUpdateBegin();
                    for (int i = nChange; i < 0; i++) {
                        // Column positions are removed from the end, one per pass.
                        int nDelPos = this.SourceData.HorizontalLocation.Count - 1;
                        //横線座標削除
                        this.SourceData.HorizontalLocation.RemoveAt(nDelPos);

                        //結合情報クリア
                        int nClearPos = this.SourceData.ColumnCount - 1 - (i - nChange);
                        // The stride is the table's old ColumnCount, which is not yet updated, less
                        // the columns already removed in earlier passes.
                        // Rows go last to first, so each removal leaves earlier positions in
                        // place.
                        for (int j = this.DataRowCount - 1; j >= 0; j--) {
                            // For example, with 3 columns going to 1 over 2 rows, the first pass
                            // removes indexes 5 and 2, and the second pass removes 3 and 1,
                            // leaving one flag per row. Indexes that are past the end are skipped.
                            if (this.SourceData.RightCombine.Count > (j * (nClearPos + 1)) + nClearPos) {
                                this.SourceData.RightCombine.RemoveAt(j * (nClearPos + 1) + nClearPos);
                            }

                            if (this.SourceData.LowerCombin.Count > (j * (nClearPos + 1)) + nClearPos) {
                                this.SourceData.LowerCombin.RemoveAt(j * (nClearPos + 1) + nClearPos);
                            }
                        }
                    }
                }
                finally {
                    this.SourceData.HorizontalLocationUpdateEnd();
                    this.SourceData.RightCombineUpdateEnd();
                    this.SourceData.LowerCombineUpdateEnd();
                }
            }
        }
        #endregion
        #endregion

        #region Private Field

        private TELRIVIA.MLV5.Common.Design.Data.Table m_oSourceData;
        private int m_nDataRowCount;
        private int m_nDataColumnCount;
        /// <summary>
        /// Line numbers start at 1, so both location properties point at the first line before
        /// anything is selected.
        /// </summary>
        private int m_nVerticalLineNumber = 1;
        private int m_nHolizentalLineNumber = 1;

        #endregion
    }
}
