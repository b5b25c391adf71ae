/*
 * Records where an input check found an error: the page number, the row number and the offending
 * Input, all fixed at construction and exposed read-only. The CheckedPage and CheckedRow lists
 * start empty and are read-write, so the code running a check can collect the page and row numbers
 * it has already visited on the same object.
 */
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.Input.Data.InputData;

namespace TELRIVIA.MLV5.Common.Input.Data.InputData
{
    /// <summary>入力値エラーデータを保持するクラス</summary>
    public class InputCheckErrorData
    {
        #region メンバ変数

        /// <summary>エラーのページ番号</summary>
        private int m_nPageNumber;

        /// <summary>エラーの行番号</summary>
        private int m_nRowNumber;

        /// <summary>入力値中のエラー</summary>
        private Input m_oErrorInput;

        /// <summary>チェック済みのページ番号</summary>
        private List<int> m_lstCheckedPage = new List<int>();

        /// <summary>チェック済みの行番号</summary>
        private List<int> m_lstCheckedRow = new List<int>();

        #endregion

        #region プロパティ

        /// <summary>エラーのページ番号</summary>
        public int PageNumber
        {
            get { return this.m_nPageNumber; }
        }
        /// <summary>エラーの行番号</summary>
        public int RowNumber
        {
            get { return this.m_nRowNumber; }
        }
        /// <summary>入力値のエラーを取得する</summary>
        public Input ErrorInput
        {
            get { return this.m_oErrorInput; }
        }

        /// <summary>チェック済みのページ番号</summary>
        public List<int> CheckedPage
        {
            get { return m_lstCheckedPage; }
            // The setter replaces the list itself; null is accepted, after which reads return
            // null.
            set { this.m_lstCheckedPage = value; }
        }

        /// <summary>チェック済みの行番号</summary>
        public List<int> CheckedRow
        {
            get { return m_lstCheckedRow; }
            set { this.m_lstCheckedRow = value; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>エラー内容のデータを作成する</summary>
        /// <param name="PageNumber">ページ番号</param>
        /// <param name="RowNumber">行番号</param>
        /// <param name="ErrorInput">入力値のエラー</param>
        public InputCheckErrorData(int PageNumber, int RowNumber, Input ErrorInput)
        {
            // These three values are set only here, so the read-only properties return the same
            // page, row and Input for the object's lifetime.
            this.m_nPageNumber = PageNumber;
            this.m_nRowNumber = RowNumber;
            this.m_oErrorInput = ErrorInput;
        }

        #endregion
    }
}
