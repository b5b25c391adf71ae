/*
 * Holds the whole input-value document: a sorted map from field ID to FieldInfo, the filter
 * values, the new-page flag and a list of pages, each with header values and detail rows. The get
 * and set methods resolve a field ID to its FieldInfo, check the page index and that the field is
 * the header or row kind requested, then index into the page's value list by FieldIndex. Header
 * and row field counts are derived from the map by IsRow. Clone copies the field map and filter
 * list shallowly and the pages deeply.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data.InputData
{
    /// <summary>
    /// 入力値部分のデータ本体
    /// </summary>
    public class InputData : MLDataBase
    {
        #region メンバ変数

        /// <summary>項目情報のリスト</summary>
        private SortedList<string, FieldInfo> m_oFieldInofs = new SortedList<string, FieldInfo>();

        /// <summary>改ページ（改ジョブ）が有効かどうか</summary>
        private bool m_bHasNewPage;

        /// <summary>絞込値のリスト</summary>
        private ObservableCollection<string> m_oFilterValues = new ObservableCollection<string>();

        /// <summary>入力ページリスト。要素は、入力ページ1ページ分の入力値</summary>
        private List<PageInfo> m_oPages = new List<PageInfo>();

        #endregion

        #region プロパティ

        /// <summary>項目情報のリスト</summary>
        public SortedList<string, FieldInfo> FieldInofs
        {
            get { return this.m_oFieldInofs; }
            set
            {
                // Replacing the map notifies only FieldInofs; HeaderInputItemsCount and
                // RowInputItemsCount change with it but raise no notification.
                if (value == this.m_oFieldInofs) { return; }
                this.m_oFieldInofs = value;
                this.NotifyPropertyChanged("FieldInofs");
            }
        }

        /// <summary>改ページ（改ジョブ）が有効かどうか</summary>
        public bool HasNewPage
        {
            get { return this.m_bHasNewPage; }
            set
            {
                if (value == this.m_bHasNewPage) { return; }
                this.m_bHasNewPage = value;
                this.NotifyPropertyChanged("HasNewPage");
            }
        }

        /// <summary>絞込がなにか行われているかどうか(読み取り専用)</summary>
        public bool IsFiltered
        {
            get
            {
                // Filtering counts as active once any entry is non-empty: ["", "A"] gives true,
                // while ["", null] or an empty list gives false.
                if (this.FilterValues == null) { return false; }
                if (FilterValues.Where(oItem => !string.IsNullOrEmpty(oItem)).Count() < 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>絞込値のリスト</summary>
        public ObservableCollection<string> FilterValues
        {
            get { return this.m_oFilterValues; }
            set
            {
                if (value == this.m_oFilterValues) { return; }
                this.m_oFilterValues = value;
                this.NotifyPropertyChanged("FilterValues");

                // IsFiltered is computed from FilterValues, so replacing the list notifies both
                // names; adding, changing or clearing entries in the existing collection raises
                // neither.
                this.NotifyPropertyChanged("IsFiltered");
            }
        }

        /// <summary>入力値リスト</summary>
        public List<PageInfo> Pages
        {
            get { return this.m_oPages; }
            set
            {
                if (value == this.m_oPages) { return; }
                this.m_oPages = value;
                this.NotifyPropertyChanged("Pages");
            }
        }

        /// <summary>ヘッダー項目数(読み取り専用)</summary>
        public int HeaderInputItemsCount
        {
            get
            {
                if (this.FieldInofs != null)
                {
                    // Counts fields whose FieldInfo is non-null and whose IsRow is false; a null
                    // map gives 0.
                    var oResult = this.FieldInofs.Where(oItem => oItem.Value != null && oItem.Value.IsRow == false);
                    if (oResult != null)
                    {
                        return oResult.Count();
                    }
                }
                return 0;
            }
        }

        /// <summary>明細項目数(読み取り専用)</summary>
        public int RowInputItemsCount
        {
            get
            {
                if (this.FieldInofs != null)
                {
                    // Same count as HeaderInputItemsCount, but for IsRow true; a field with a null
                    // FieldInfo is in neither count.
                    var oResult = this.FieldInofs.Where(oItem => oItem.Value != null && oItem.Value.IsRow == true);
                    if (oResult != null)
                    {
                        return oResult.Count();
                    }
                }
                return 0;
            }
        }
        #endregion

        #region メソッド

        /// <summary>クローンを作成する</summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            var instance = new InputData();
            instance.HasNewPage = this.HasNewPage;

            if (this.FieldInofs != null)
            {
                // The FieldInfo objects themselves are shared with the source rather than cloned,
                // so a change to IsRow or FieldIndex through one document is seen by both.
                foreach (KeyValuePair<string, FieldInfo> field in this.FieldInofs)
                {
                    instance.FieldInofs.Add(field.Key, field.Value);
                }
            }
            else
            {
                // A null map, filter list or page list on the source stays null on the clone.
                instance.FieldInofs = null;
            }

            if (this.FilterValues != null)
            {
                foreach (string value in this.FilterValues)
                {
                    instance.FilterValues.Add(value);
                }
            }
            else
            {
                instance.FilterValues = null;
            }

            if (this.Pages != null)
            {
                foreach (PageInfo page in this.Pages)
                {
                    // Each page is cloned, so edits made through the clone leave the source's
                    // pages unchanged.
                    instance.Pages.Add(page.Clone() as PageInfo);
                }
            }
            else
            {
                instance.Pages = null;
            }

            return instance;
        }

        /// <summary>
        /// ヘッダー項目の値を取得する
        /// </summary>
        /// <param name="nPageIndex">ページのインデックス</param>
        /// <param name="sObjectID">項目ID</param>
        /// <returns>入力値</returns>
        public string GetHeaderValue(int nPageIndex, string sObjectID)
        {
            // Valid page indexes run from 0 to Pages.Count - 1: with 3 pages, -1 or 3 throws
            // InvalidOperationException, and an empty page list rejects every index.
            if (nPageIndex < 0 || this.Pages.Count - 1 < nPageIndex)
            {
                throw new InvalidOperationException();
            }

            // An unknown field ID makes the SortedList indexer throw KeyNotFoundException rather
            // than InvalidOperationException.
            var oFieldInfo = this.FieldInofs[sObjectID];
            var oPageInfo = this.Pages[nPageIndex];
            if (oFieldInfo.IsRow == false)
            {
                // FieldIndex is used directly as a list index, so for a field at index 2 the third
                // header value is returned.
                return oPageInfo.HeaderValues.Values[oFieldInfo.FieldIndex];
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// ヘッダー項目の値を設定する
        /// </summary>
        /// <param name="nPageIndex">ページのインデックス</param>
        /// <param name="sObjectID">項目ID</param>
        /// <param name="sValue">入力値</param>
        public void SetHeaderValue(int nPageIndex, string sObjectID, string sValue)
        {
            // Uses the same page check as GetHeaderValue; a row field ID throws instead of
            // writing.
            if (nPageIndex < 0 || this.Pages.Count - 1 < nPageIndex)
            {
                throw new InvalidOperationException();
            }

            var oFieldInfo = this.FieldInofs[sObjectID];
            var oPageInfo = this.Pages[nPageIndex];
            if (oFieldInfo.IsRow == true)
            {
                throw new InvalidOperationException();
            }

            // Overwrites an existing slot only; the list is not grown, so the page's header must
            // already be sized, for example by HeaderValues.CreateHeaderValues.
            oPageInfo.HeaderValues.Values[oFieldInfo.FieldIndex] = sValue;
        }

        /// <summary>
        /// 明細項目の値を取得する
        /// </summary>
        /// <param name="nPageIndex">ページのインデックス</param>
        /// <param name="nRowIndex">行のインデックス</param>
        /// <param name="sObjectID">項目ID</param>
        /// <returns>入力値</returns>
        public string GetRowValue(int nPageIndex, int nRowIndex, string sObjectID)
        {
            // Checks run in this order: page, field kind, then row.
            if (nPageIndex < 0 || this.Pages.Count - 1 < nPageIndex)
            {
                throw new InvalidOperationException();
            }

            var oFieldInfo = this.FieldInofs[sObjectID];
            var oPageInfo = this.Pages[nPageIndex];
            if (oFieldInfo.IsRow == false)
            {
                throw new InvalidOperationException();
            }

            // Row indexes run from 0 to that page's RowValues.Count - 1; each page can hold a
            // different number of rows.
            if (nRowIndex < 0 || oPageInfo.RowValues.Count - 1 < nRowIndex)
            {
                throw new InvalidOperationException();
            }

            var oRowItems = oPageInfo.RowValues[nRowIndex];
            // The row must already exist as an object; the null placeholder left by
            // CreateNewPageInfo is replaced only by PageInfo.SetFieldValue.
            return oRowItems.Values[oFieldInfo.FieldIndex];
        }

        /// <summary>
        /// 明細項目の値を設定する
        /// </summary>
        /// <param name="nPageIndex">ページのインデックス</param>
        /// <param name="nRowIndex">行のインデックス</param>
        /// <param name="sObjectID">項目ID</param>
        /// <param name="sValue">入力値</param>
        public void SetRowValue(int nPageIndex, int nRowIndex, string sObjectID, string sValue)
        {
            // Same checks, in the same order, as GetRowValue.
            if (nPageIndex < 0 || this.Pages.Count - 1 < nPageIndex)
            {
                throw new InvalidOperationException();
            }
            var oFieldInfo = this.FieldInofs[sObjectID];
            var oPageInfo = this.Pages[nPageIndex];
            if (oFieldInfo.IsRow == false)
            {
                throw new InvalidOperationException();
            }

            if (nRowIndex < 0 || oPageInfo.RowValues.Count - 1 < nRowIndex)
            {
                throw new InvalidOperationException();
            }

            var oRowItems = oPageInfo.RowValues[nRowIndex];
            // Writes one row's slot only, whereas PageInfo.SetFieldValue writes a row value into
            // every row of the page.
            oRowItems.Values[oFieldInfo.FieldIndex] = sValue;
        }
        #endregion
    }
}
