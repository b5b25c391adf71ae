/*
 * Holds the per-input-record cut quantity strings, the multi-layout settings and the global
 * sequence sharing flag for a print. GetSortingMarkCutType turns one record's cut quantity string
 * into a sorting-mark cut type and count, after the color-printer and multi-layout rules have had
 * a chance to return early. CanExecuteMultipleSheetCut runs that same check over every record and
 * reports whether any record yields a concrete cut count.
 */
using System.Collections.Generic;
using System.Text;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input;


namespace TELRIVIA.MLV5.Common.Print
{
    public class PrintPresetData
    {
        /// <summary>
        /// Holds one string per input record, indexed by InputRecordIndex. A null entry is treated
        /// as empty.
        /// </summary>
        private List<string> m_oInputRecordCutQuantity;
        private MultipleSettings m_oMultipleSettings;
        private bool m_bIsGlobalSequenceShare;


        /// <param name="InputRecordCutQuantity">入力レコードのカット数情報</param>
        /// <param name="MultipleSettings">多面付情報</param>
        /// <param name="IsGlobalSequenceShare">グローバルシーケンス共有の有無</param>
        public PrintPresetData(List<string> InputRecordCutQuantity, MultipleSettings MultipleSettings, bool IsGlobalSequenceShare)
        {
            this.m_oInputRecordCutQuantity = InputRecordCutQuantity;
            this.m_oMultipleSettings = MultipleSettings;
            this.m_bIsGlobalSequenceShare = IsGlobalSequenceShare;
        }


        // グローバルシーケンス共有の有無
        public bool IsGlobalSequenceShare
        {
            get { return m_bIsGlobalSequenceShare; }
        }


        /// <summary>
        /// ソーティングマーク-カット区分と、カット数を取得する
        /// </summary>
        /// <param name="InputRecordIndex">入力可能なレコード番号の項番（n＝N-1）</param>
        /// <param name="SortingMarkCutType">カット区分</param>
        /// <param name="CutQuantiry">カット数</param>
        public void GetSortingMarkCutType(EnumDeviceType DeviceType, int InputRecordIndex, out EnumSortingMarkCutType SortingMarkCutType, out int CutQuantiry)
        {
            // These defaults are what the early returns report: printer setting with a count of 0.
            SortingMarkCutType = EnumSortingMarkCutType.Printer;
            CutQuantiry = 0;

            // カラープリンターの場合は、基本は全て「プリンタ設定を使用する」
            if (DeviceType == EnumDeviceType.ColorPrinter)
            {
                return;
            }

            // 多面付で「複数レイアウト使用時1レイアウトずつ印刷する」でない場合はソーティングマークは無効なので早めに抜ける
            if (this.m_oMultipleSettings.IsMultiple && !this.m_oMultipleSettings.IsSplitSheetPerItem)
            {
                return;
            }
            // The index is not range-checked here. A value outside 0 to Count-1 makes the List
            // indexer throw ArgumentOutOfRangeException.
            string CutQuantiryBindStr = this.m_oInputRecordCutQuantity[InputRecordIndex];
            if (CutQuantiryBindStr == null)
            {
                CutQuantiryBindStr = string.Empty;
            }
            CutQuantiryBindStr = CutQuantiryBindStr.Trim();

            // プリンタ設定
            string value = LibString.SpanIncluding(CutQuantiryBindStr.Trim(), "0123456789+-");

            // PG+番号指定
            string sign = string.Empty;
            // A leading sign is kept, and only digits are taken after it. "+3" parses to 3 and
            // gives PrintNumber, "-2" gives Printer with 0, "0" gives Disable, and an empty string
            // fails TryParse, which sets -1 and leads to Printer.
            if (value.StartsWith("+") ||
                value.StartsWith("-"))
            {
                sign = value.Substring(0, 1);
                value = value.Substring(1);
            }

            // PGごとに指定のカット数設定
            value = LibString.SpanIncluding(value, "0123456789");

            StringBuilder temp = new StringBuilder();
            temp.Append(sign);
            temp.Append(value);
            if (!int.TryParse(temp.ToString(), out CutQuantiry))
            {
                CutQuantiry = -1;
            }

            // 不正な文字を含む場合はプリンタ設定
            if (CutQuantiry < 0)
            {
                CutQuantiry = 0;
                SortingMarkCutType = EnumSortingMarkCutType.Printer;
                return;
            }

            // 0だったら無効
            if (CutQuantiry == 0)
            {
                SortingMarkCutType = EnumSortingMarkCutType.Disable;
                return;
            }

            // カット数
            SortingMarkCutType = EnumSortingMarkCutType.PrintNumber;
        }

        /// <summary>
        /// 多面付カットが実行できるかを判定する
        /// </summary>
        /// <returns>
        /// [True] 多面付の設定で、ソーティングマーク-カット区分「カット数」が１つでも設定されている。
        /// [False] 上記以外。
        /// </returns>
        public bool CanExecuteMultipleSheetCut(EnumDeviceType DeviceType)
        {
            // Stops at the first record that gives PrintNumber. An empty list returns false, and
            // so does a color printer, because every call for one reports Printer.
            int RecordCount = this.m_oInputRecordCutQuantity.Count;
            for (int i = 0; i < RecordCount; i++)
            {
                EnumSortingMarkCutType SortingMarkCutType;
                int CutQuantiry;
                this.GetSortingMarkCutType(DeviceType, i, out SortingMarkCutType, out CutQuantiry);
                if (SortingMarkCutType == EnumSortingMarkCutType.PrintNumber)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
