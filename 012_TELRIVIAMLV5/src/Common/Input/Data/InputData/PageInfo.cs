/*
 * Holds one input page: a HeaderValues object for the header fields and an observable list of
 * RowValueItem rows for the detail fields. CreateNewPageInfo sizes the header and, when the page
 * has row fields, adds one null placeholder row. SetFieldValue then fills values by FieldIndex,
 * creating row objects where the list is empty or holds nulls. Clone copies the header and each
 * row deeply, keeping nulls as nulls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Input.Data.InputData
{
    /// <summary>ページ情報を保持するデータクラス</summary>
    public class PageInfo : MLDataBase
    {

        #region メンバ変数

        /// <summary>明細以外の項目値</summary>
        private HeaderValues m_oHeaderValues = new HeaderValues();

        /// <summary>明細の項目値リスト</summary>
        private ObservableCollection<RowValueItem> m_oRowValues = new ObservableCollection<RowValueItem>();

        #endregion

        #region プロパティ

        /// <summary>明細以外の項目値</summary>
        public HeaderValues HeaderValues
        {
            get
            {
                return this.m_oHeaderValues;
            }
            set
            {
                // Reference comparison; assigning null is accepted and leaves the page with no
                // header object.
                if (value == this.m_oHeaderValues) { return; }
                this.m_oHeaderValues = value;
                this.NotifyPropertyChanged("HeaderValues");
            }
        }

        /// <summary>明細の項目値リスト</summary>
        public ObservableCollection<RowValueItem> RowValues
        {
            get
            {
                return this.m_oRowValues;
            }
            set
            {
                if (value == this.m_oRowValues) { return; }
                this.m_oRowValues = value;
                this.NotifyPropertyChanged("RowValues");
            }
        }

        #endregion

        #region メソッド

        /// <summary>クローンを作成する</summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            var instance = new PageInfo();
            if (this.HeaderValues != null)
            {
                // Header and rows are cloned rather than shared, so the clone can be edited
                // without changing this page.
                instance.HeaderValues = this.HeaderValues.Clone() as HeaderValues;
            }
            else
            {
                instance.HeaderValues = null;
            }
            if (this.RowValues != null)
            {
                foreach (var item in this.RowValues)
                {
                    // Null rows, such as the placeholder from CreateNewPageInfo, are carried over
                    // as null so that row positions line up with the source.
                    if (item != null)
                    {
                        instance.RowValues.Add(item.Clone() as RowValueItem);
                    }
                    else
                    {
                        instance.RowValues.Add((RowValueItem)null);
                    }
                }
            }
            else
            {
                instance.RowValues = null;
            }
            return instance;
        }

        /// <summary>
        /// Builds a page sized for the field counts: CreateNewPageInfo(2, 3) gives two empty header
        /// values with "0" flags and a row list holding one null; CreateNewPageInfo(0, 0) gives a
        /// null header and a null row list. The row field count only decides whether a row list
        /// exists; rows get their slots later in SetFieldValue.
        /// </summary>
        public static PageInfo CreateNewPageInfo(int nHeaderItemCount, int nRowItemCount)
        {
            PageInfo oPageInfo = new PageInfo();
            oPageInfo.HeaderValues = HeaderValues.CreateHeaderValues(nHeaderItemCount);
            if (nRowItemCount < 1)
            { // 行単位0項目の場合は、行単位の値はnull
                oPageInfo.RowValues = null;
            }
            else
            {
                oPageInfo.RowValues = new ObservableCollection<RowValueItem>();
                // 1行分を先に追加しておく
                oPageInfo.RowValues.Add(null);
            }

            return oPageInfo;
        }


        /// <summary>
        /// ヘッダー項目と明細行の入力値リストから値を設定する
        /// </summary>
        /// <param name="oValueInfos">ヘッダー項目と明細行の入力値リスト</param>
        /// <param name="nPageRowItemsCount">項目の明細行数(PageInfo内のノード生成に使用)</param>
        public void SetFieldValue(ICollection<KeyValuePair<FieldInfo, string>> oValueInfos, int nPageRowItemsCount)
        {
            // Each entry pairs a field with its value; a header field writes its slot in
            // HeaderValues.Values, which must already exist and be long enough for that
            // FieldIndex.
            foreach (KeyValuePair<FieldInfo, string> oValueInfo in oValueInfos)
            {
                bool bIsRow = oValueInfo.Key.IsRow;
                int nFieldIndex = oValueInfo.Key.FieldIndex;
                string sValue = oValueInfo.Value;

                if (bIsRow == false)
                {
                    this.HeaderValues.Values[nFieldIndex] = sValue;
                }
                else
                {
                    // A page created with no row fields has a null row list; it is created here on
                    // the first row value.
                    if (this.RowValues == null)
                    {
                        this.RowValues = new ObservableCollection<RowValueItem>();
                    }
                    // The row node is created when the list is empty. A null placeholder row
                    // from CreateNewPageInfo is replaced by a new row node.
                    if (this.RowValues.Count < 1)
                    {
                        // nPageRowItemsCount sets how many slots each new row gets; it must be at
                        // least 1 and greater than any FieldIndex written, because
                        // CreateRowValueItem returns null for counts below 1.
                        RowValueItem oRowItems = RowValueItem.CreateRowValueItem(nPageRowItemsCount);
                        this.RowValues.Add(oRowItems);
                    }
                    // Any remaining null placeholders are replaced by fresh rows so that every row
                    // can take the write below.
                    for (int i = 0; i < this.RowValues.Count; i++)
                    {
                        if (this.RowValues[i] == null)
                        {
                            this.RowValues[i] = RowValueItem.CreateRowValueItem(nPageRowItemsCount);
                        }
                    }
                    //この時点で必ず1以上の項目が存在するはず
                    foreach (RowValueItem item in this.RowValues)
                    {
                        // Every existing row gets the same value.
                        item.Values[nFieldIndex] = sValue;
                    }
                }
            }
        }

        #endregion
    }
}
