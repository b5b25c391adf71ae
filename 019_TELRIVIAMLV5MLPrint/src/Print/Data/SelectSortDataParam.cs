/*
 * Carries the data of the print range and sort screen: print mode and range, filter and trial
 * flags, page and row totals, and the rows to print. It follows the same pattern as the
 * label-layout parameters with fewer fields. Properties notify only when the value changes. Create
 * builds the values from the print settings and the current row selection, and Clone copies the
 * fields without raising notifications.
 */
namespace TELRIVIA.MLV5.MLPrint.Print.Data

{
    /// <summary>
    /// 印刷範囲選択・並び順選択画面情報を管理するクラスです。
    /// </summary>
    public class SelectSortDataParam : TELRIVIA.MLV5.Common.MLDataBase
    {
        #region 定数・変数定義

        // --- 印刷データパラメータ ---
        /// <summary>
        /// 印刷モードを管理します。
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.EnumPrintDataType m_ePrintDataType;
        /// <summary>
        /// 印刷範囲を管理します。
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.EnumPrintDataUnit m_ePrintDataUnit;
        /// <summary>
        /// ページ印刷範囲を管理します。
        /// </summary>
        private string m_sPageRange = string.Empty;
        /// <summary>
        /// 行印刷範囲を管理します。
        /// </summary>
        private string m_sRowRange = string.Empty;

        // --- 印刷状態パラメータ ---
        /// <summary>
        /// フィルター設定状態を管理します。
        /// </summary>
        private bool m_bIsFiltered = false;
        /// <summary>
        /// 評価版かどうかを管理します。
        /// </summary>
        private bool m_bIsTrial = false;
        /// <summary>
        /// ページ総数を管理します。
        /// </summary>
        private int m_nTotalPageNumber = 0;
        /// <summary>
        /// 総行数を管理します。
        /// </summary>
        private int m_nMaxRow = 0;
        /// <summary>
        /// 印刷対象の行インデックス番号リストを管理します。
        /// </summary>
        private System.Collections.Generic.List<int> m_oVisibleRowNumbers = new System.Collections.Generic.List<int>();

        #endregion 定数・変数定義

        #region プロパティー定義

        /// <summary>
        /// 印刷モードを設定／取得します。
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.EnumPrintDataType PrintDataType
        {
            get
            {
                return m_ePrintDataType;
            }
            set
            {
                // Create and Clone write the field directly, so only later assignments through
                // this setter raise PrintDataType.
                if (value != m_ePrintDataType)
                {
                    m_ePrintDataType = value;
                    NotifyPropertyChanged("PrintDataType");
                }
            }
        }
        /// <summary>
        /// 印刷範囲を設定／取得します。
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.EnumPrintDataUnit PrintDataUnit
        {
            get
            {
                return m_ePrintDataUnit;
            }
            set
            {
                // Create may override the unit from the print settings with RowRange or All,
                // depending on the selection and the filter.
                if (value != m_ePrintDataUnit)
                {
                    m_ePrintDataUnit = value;
                    NotifyPropertyChanged("PrintDataUnit");
                }
            }
        }
        /// <summary>
        /// ページ印刷範囲を設定／取得します。
        /// </summary>
        public string PageRange
        {
            get
            {
                return m_sPageRange;
            }
            set
            {
                if (value != m_sPageRange)
                {
                    m_sPageRange = value;
                    NotifyPropertyChanged("PageRange");
                }
            }
        }
        /// <summary>
        /// 行印刷範囲を設定／取得します。
        /// </summary>
        public string RowRange
        {
            get
            {
                return m_sRowRange;
            }
            set
            {
                // String != compares text, so assigning the same range again raises nothing;
                // Create fills this only when rows are selected.
                if (value != m_sRowRange)
                {
                    m_sRowRange = value;
                    NotifyPropertyChanged("RowRange");
                }
            }
        }
        /// <summary>
        /// フィルター設定状態を設定／取得します。
        /// </summary>
        public bool IsFiltered
        {
            get
            {
                return m_bIsFiltered;
            }
            set
            {
                // Create captures the input manager's filter state once; later filter changes do
                // not reach an existing instance.
                if (value != m_bIsFiltered)
                {
                    m_bIsFiltered = value;
                    NotifyPropertyChanged("IsFiltered");
                }
            }
        }
        /// <summary>
        /// 評価版かどうかを設定／取得します。
        /// </summary>
        public bool IsTrial
        {
            get
            {
                return m_bIsTrial;
            }
            set
            {
                if (value != m_bIsTrial)
                {
                    m_bIsTrial = value;
                    NotifyPropertyChanged("IsTrial");
                }
            }
        }
        /// <summary>
        /// ページ総数を設定／取得します。
        /// </summary>
        public int TotalPageNumber
        {
            get
            {
                return m_nTotalPageNumber;
            }
            set
            {
                // Stored without range checks, so negative totals are kept as given.
                if (value != m_nTotalPageNumber)
                {
                    m_nTotalPageNumber = value;
                    NotifyPropertyChanged("TotalPageNumber");
                }
            }
        }
        /// <summary>
        /// 総行数を設定／取得します。
        /// </summary>
        public int MaxRow
        {
            get
            {
                return m_nMaxRow;
            }
            set
            {
                if (value != m_nMaxRow)
                {
                    m_nMaxRow = value;
                    NotifyPropertyChanged("MaxRow");
                }
            }
        }
        /// <summary>
        /// 印刷対象の行インデックス番号リストを設定／取得します。
        /// </summary>
        public System.Collections.Generic.List<int> VisibleRowNumbers
        {
            get
            {
                return m_oVisibleRowNumbers;
            }
            set
            {
                // This is a reference comparison: a new list with equal contents still raises the
                // event, while editing the current list in place raises nothing.
                if (value != m_oVisibleRowNumbers)
                {
                    m_oVisibleRowNumbers = value;
                    NotifyPropertyChanged("VisibleRowNumbers");
                }
            }
        }

        #endregion プロパティー定義

        #region メソッド定義

        /// <summary>
        /// このインスタンスのクローンを生成します。
        /// </summary>
        /// <returns>オブジェクト</returns>
        public override object Clone()
        {
            // The getters return the fields unchanged and the fields of the copy are written
            // directly, so building the clone raises no PropertyChanged.
            SelectSortDataParam oCloned = new SelectSortDataParam();

            oCloned.m_ePrintDataType = this.PrintDataType;
            oCloned.m_ePrintDataUnit = this.PrintDataUnit;
            oCloned.m_sPageRange = this.PageRange;
            oCloned.m_sRowRange = this.RowRange;

            oCloned.m_bIsFiltered = this.IsFiltered;
            oCloned.m_bIsTrial = this.IsTrial;
            oCloned.m_nTotalPageNumber = this.TotalPageNumber;
            oCloned.m_nMaxRow = this.MaxRow;

            // When the source list is null, the clone keeps the empty list its own field
            // initializer created, so a clone never has a null row list.
            if (m_oVisibleRowNumbers != null)
            {
                oCloned.m_oVisibleRowNumbers = new System.Collections.Generic.List<int>();
                foreach (int nRowNumber in m_oVisibleRowNumbers)
                {
                    // Each number is copied into the clone's own list, so later edits on either
                    // side do not affect the other.
                    oCloned.m_oVisibleRowNumbers.Add(nRowNumber);
                }
            }

            return oCloned;
        }

        #endregion メソッド定義

        #region クラスメソッド

        /// <summary>
        /// 印刷範囲選択・並び順選択画面情報を管理するクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="oPrintSettings">印刷設定</param>
        /// <param name="nTotalPageNumber">ページ総数（印刷中でなければ、ページ総数をマイナスに設定する）</param>
        /// <param name="nMaxRow">総行数</param>
        /// <param name="oVisibleRowNumbers">印刷対象の行インデックス番号リスト</param>
        /// <returns>印刷範囲選択・並び順選択画面情報を管理するクラスのインスタンス</returns>
        public static SelectSortDataParam Create(TELRIVIA.MLV5.Common.Input.Data.PrintSettings oPrintSettings, int nTotalPageNumber, int nMaxRow, System.Collections.Generic.List<int> oVisibleRowNumbers)
        {
            SelectSortDataParam oParam = new SelectSortDataParam();

            // oPrintSettings is dereferenced here, so a null argument throws a
            // NullReferenceException before any other field is set.
            oParam.m_ePrintDataType = oPrintSettings.PrintDataType;
            oParam.m_ePrintDataUnit = oPrintSettings.PrintDataUnit;
            oParam.m_sPageRange = string.Empty;
            oParam.m_sRowRange = string.Empty;

            // Both flags are snapshots taken at creation; the filter state is read again just
            // below to choose the range.
            oParam.m_bIsFiltered = TELRIVIA.MLV5.MLPrint.Manager.Input.IsFiltered;
            oParam.m_bIsTrial = TELRIVIA.MLV5.MLPrint.Manager.App.IsTrialEdition;

            if (TELRIVIA.MLV5.MLPrint.Manager.Input.IsFiltered == true)
            {
                // With a filter set, any selection switches to RowRange; an empty or null
                // selection forces All, whatever unit the print settings held.
                System.Collections.Generic.List<int> oRowNumbers = TELRIVIA.MLV5.MLPrint.Manager.Input.GetSelectedRowNumbers(false, false);
                if (oRowNumbers != null && oRowNumbers.Count > 0)
                {
                    oParam.m_ePrintDataUnit = TELRIVIA.MLV5.Common.Input.EnumPrintDataUnit.RowRange;
                    // The selected row numbers go to LibString.GetPageString as an array, and its
                    // result becomes RowRange. Example: with two rows selected and a PageRange
                    // unit in the settings, the unit ends as RowRange.
                    oParam.m_sRowRange = LibString.GetPageString(oRowNumbers.ToArray());
                }
                else
                {
                    oParam.m_ePrintDataUnit = TELRIVIA.MLV5.Common.Input.EnumPrintDataUnit.All;
                }
            }
            else
            {
                // Without a filter, an empty or null selection leaves the unit from the print
                // settings unchanged and RowRange empty.
                System.Collections.Generic.List<int> oRowNumbers = TELRIVIA.MLV5.MLPrint.Manager.Input.GetSelectedRowNumbers(false, false);
                if (oRowNumbers != null && oRowNumbers.Count > 0)
                {
                    oParam.m_ePrintDataUnit = TELRIVIA.MLV5.Common.Input.EnumPrintDataUnit.RowRange;
                    oParam.m_sRowRange = LibString.GetPageString(oRowNumbers.ToArray());
                }
            }

            // Both totals are taken exactly as the caller passes them.
            oParam.m_nTotalPageNumber = nTotalPageNumber;
            oParam.m_nMaxRow = nMaxRow;
            // The caller's list object is kept, not copied, so later changes to it show through;
            // use Clone to get a separate list.
            oParam.m_oVisibleRowNumbers = oVisibleRowNumbers;	// 常に、最新の印刷対象の行インデックス番号リストでないとならないので、生成しない。

            return oParam;
        }

        #endregion クラスメソッド
    }
}
