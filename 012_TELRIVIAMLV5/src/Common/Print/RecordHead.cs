/*
 * Holds the per-record print header of fourteen values: counts, sort and cut settings, layout
 * numbers, file paths, multi-sheet state and a sheet height. It is built either with defaults from
 * a record number or parsed from a string array. SetField writes the values back at the same
 * positions they are parsed from, so parsing and SetField round-trip field by field.
 */
using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// レコードヘッダ
    /// </summary>
    public class RecordHead
    {
        #region 変数
        /// <summary>
        /// マスタレコード番号
        /// </summary>
        private int m_nRecordNum;

        /// <summary>
        /// 印刷部数
        /// </summary>
        private int m_nPrintQty;

        /// <summary>
        /// 総印刷部数
        /// </summary>
        private int m_nTotalPrintQty;

        /// <summary>
        /// カット部数
        /// </summary>
        private int m_nCutQty;

        /// <summary>
        /// ソート種類
        /// </summary>
        private int m_nSortType;

        /// <summary>
        /// カット種類
        /// </summary>
        private int m_nCutType;

        /// <summary>
        /// ヘッダレイアウト番号
        /// </summary>
        private int m_nHeadLayout;

        /// <summary>
        /// テールレイアウト番号
        /// </summary>
        private int m_nTailLayout;

        /// <summary>
        /// リレーショナルレイアウト番号
        /// </summary>
        private int m_nRelationalLayout;

        /// <summary>
        /// レイアウトファイル名
        /// </summary>
        private string m_sLayoutFilePath;

        /// <summary>
        /// グローバルファイル名
        /// </summary>
        private string m_sGlobalFilePath;

        /// <summary>
        /// 複数シート設定
        /// </summary>
        private bool m_bIsMultiSetting;

        /// <summary>
        /// 現在が何ページ目のシートか
        /// </summary>
        private int m_nMultiSheetNumber;

        /// <summary>
        /// Variable sheet height; the record-number constructor sets it to -1.
        /// </summary>
        private decimal m_nVariableSheetHeight;
        #endregion

        #region メソッド
        /// <summary>
        /// レコードヘッダ
        /// </summary>
        /// <param name="nRecordNum">マスタレコード番号</param>
        public RecordHead(int nRecordNum)
        {
            // Apart from the record number, every value starts at zero, empty or false, and the
            // sheet height starts at -1.
            this.m_nRecordNum = nRecordNum;
            this.m_nPrintQty = 0;
            this.m_nTotalPrintQty = 0;
            this.m_nCutQty = 0;
            this.m_nSortType = 0;
            this.m_nCutType = 0;
            this.m_nHeadLayout = 0;
            this.m_nTailLayout = 0;
            this.m_nRelationalLayout = 0;
            this.m_sLayoutFilePath = String.Empty;
            this.m_sGlobalFilePath = String.Empty;
            this.m_bIsMultiSetting = false;
            this.m_nMultiSheetNumber = 0;
            this.m_nVariableSheetHeight = -1;
        }


        /// <summary>
        /// レコードヘッダ
        /// </summary>
        /// <param name="sFieldData">データフィールド</param>
        public RecordHead(string[] sFieldData)
        {
            // Positions 0 to 13 must all exist; a missing or unparsable field throws, and the
            // numeric parses use the current culture.
            this.m_nRecordNum = Int32.Parse(sFieldData[0]);
            this.m_nPrintQty = Int32.Parse(sFieldData[1]);
            this.m_nTotalPrintQty = Int32.Parse(sFieldData[2]);
            this.m_nCutQty = Int32.Parse(sFieldData[3]);
            this.m_nSortType = Int32.Parse(sFieldData[4]);
            this.m_nCutType = Int32.Parse(sFieldData[5]);
            this.m_nHeadLayout = Int32.Parse(sFieldData[6]);
            this.m_nTailLayout = Int32.Parse(sFieldData[7]);
            this.m_nRelationalLayout = Int32.Parse(sFieldData[8]);
            // Paths are taken as given, with no parsing and no check that the files exist.
            this.m_sLayoutFilePath = sFieldData[9];
            this.m_sGlobalFilePath = sFieldData[10];
            // Boolean.Parse accepts the "True"/"False" text that SetField writes.
            this.m_bIsMultiSetting = Boolean.Parse(sFieldData[11]);
            this.m_nMultiSheetNumber = Int32.Parse(sFieldData[12]);
            // decimal.Parse and the ToString in SetField both use the current culture, so a
            // written height reads back as long as the culture is the same.
            this.m_nVariableSheetHeight = decimal.Parse(sFieldData[13]);
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// マスタレコード番号
        /// </summary>
        public int RecordNum
        {
            get { return this.m_nRecordNum; }
            set { this.m_nRecordNum = value; }
        }

        /// <summary>
        /// 印刷部数
        /// </summary>
        public int PrintQty
        {
            get { return this.m_nPrintQty; }
            set { this.m_nPrintQty = value; }
        }

        /// <summary>
        /// 総印刷部数
        /// </summary>
        public int TotalPrintQty
        {
            get { return this.m_nTotalPrintQty; }
            set { this.m_nTotalPrintQty = value; }
        }

        /// <summary>
        /// カット部数
        /// </summary>
        public int CutQty
        {
            get { return this.m_nCutQty; }
            set { this.m_nCutQty = value; }
        }

        /// <summary>
        /// ソート種類
        /// </summary>
        public int SortType
        {
            get { return this.m_nSortType; }
            set { this.m_nSortType = value; }
        }

        /// <summary>
        /// カット種類
        /// </summary>
        public int CutType
        {
            get { return this.m_nCutType; }
            set { this.m_nCutType = value; }
        }

        /// <summary>
        /// ヘッダレイアウト番号
        /// </summary>
        public int HeadLayout
        {
            get { return this.m_nHeadLayout; }
            set { this.m_nHeadLayout = value; }
        }

        /// <summary>
        /// テールレイアウト番号
        /// </summary>
        public int TailLayout
        {
            get { return this.m_nTailLayout; }
            set { this.m_nTailLayout = value; }
        }

        /// <summary>
        /// リレーショナルレイアウト番号
        /// </summary>
        public int RelationalLayout
        {
            get { return this.m_nRelationalLayout; }
            set { this.m_nRelationalLayout = value; }
        }

        /// <summary>
        /// レイアウトファイル名
        /// </summary>
        public string LayoutFilePath
        {
            get { return this.m_sLayoutFilePath; }
            set { this.m_sLayoutFilePath = value; }
        }

        /// <summary>
        /// グローバルファイル名
        /// </summary>
        public string GlobalFilePath
        {
            get { return this.m_sGlobalFilePath; }
            set { this.m_sGlobalFilePath = value; }
        }

        /// <summary>
        /// 複数シート設定
        /// </summary>
        public bool IsMultiSetting
        {
            get { return this.m_bIsMultiSetting; }
            set { this.m_bIsMultiSetting = value; }
        }

        /// <summary>
        /// 現在が何ページ目のシートか
        /// </summary>
        public int MultiSheetNumber
        {
            get { return this.m_nMultiSheetNumber; }
            set { this.m_nMultiSheetNumber = value; }
        }

        /// <summary>
        /// Variable sheet height; -1 after the record-number constructor, otherwise whatever was
        /// parsed or assigned.
        /// </summary>
        public decimal VariableSheetHeight
        {
            get { return this.m_nVariableSheetHeight; }
            set { this.m_nVariableSheetHeight = value; }
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// 渡された配列を書き換えます
        /// </summary>
        /// <param name="sFieldData"></param>
        public void SetField(IList<String> sFieldData)
        {
            // The list must already hold at least 14 elements, because values are assigned by
            // index rather than added; an array of that length works.
            sFieldData[0] = this.m_nRecordNum.ToString();
            sFieldData[1] = this.m_nPrintQty.ToString();
            sFieldData[2] = this.m_nTotalPrintQty.ToString();
            sFieldData[3] = this.m_nCutQty.ToString();
            sFieldData[4] = this.m_nSortType.ToString();
            sFieldData[5] = this.m_nCutType.ToString();
            sFieldData[6] = this.m_nHeadLayout.ToString();
            sFieldData[7] = this.m_nTailLayout.ToString();
            sFieldData[8] = this.m_nRelationalLayout.ToString();
            sFieldData[9] = this.m_sLayoutFilePath;
            sFieldData[10] = this.m_sGlobalFilePath;
            sFieldData[11] = this.m_bIsMultiSetting.ToString();
            sFieldData[12] = this.m_nMultiSheetNumber.ToString();
            // Written with the current culture, matching the parse in the string-array
            // constructor.
            sFieldData[13] = this.m_nVariableSheetHeight.ToString();
        }
        #endregion
    }
}
