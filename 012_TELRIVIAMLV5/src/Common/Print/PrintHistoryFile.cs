using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 印刷履歴ファイル（1レコード1行のタブ区切りテキスト、UTF-16 で追記）。
    /// 行の内容：送信日時、基準日時、レイアウト名、印刷枚数、呼出キー、入力項目の値…、デザインオブジェクトの印字値…
    /// </summary>
    public class PrintHistoryFile : IDisposable
    {
        private StreamWriter m_oWriter;

        /// <summary>
        /// 印刷履歴ファイルを追記用に開く（フォルダがなければ作る）
        /// </summary>
        public void Open(string sFilePath)
        {
            // A second Open without Dispose throws, and the first writer stays open.
            if (m_oWriter != null)
            {
                throw new InvalidOperationException();
            }
            // A bare file name gives an empty folder, so nothing is created and the path resolves
            // against the current directory.
            string sFolder = Path.GetDirectoryName(sFilePath);
            if (!string.IsNullOrEmpty(sFolder) && !Directory.Exists(sFolder))
            {
                Directory.CreateDirectory(sFolder);
            }
            // Append mode needs write-only access; FileShare.Read lets others read the history
            // while it is open but not write to it.
            var oStream = new FileStream(sFilePath, FileMode.Append, FileAccess.Write, FileShare.Read);
            // Encoding.Unicode is UTF-16 little-endian, as stated in the class summary.
            m_oWriter = new StreamWriter(oStream, Encoding.Unicode);
        }

        /// <summary>
        /// レコードを1行書き込む
        /// </summary>
        public void WriteFile(PrintHistoryRecord oRecord)
        {
            if (m_oWriter == null)
            {
                throw new InvalidOperationException();
            }
            // The first five columns are always present in this order. A missing send time becomes
            // the current time. The "g" format follows the current culture and drops seconds.
            var oColumns = new List<string>
            {
                (oRecord.SentTime ?? DateTime.Now).ToString("g"),
                oRecord.BaseTime.HasValue ? oRecord.BaseTime.Value.ToString("g") : string.Empty,
                oRecord.LayoutName ?? string.Empty,
                oRecord.PrintQuantity.ToString(),
                oRecord.RecordCallKey ?? string.Empty
            };
            // Input values come before design values. Each record has five plus their counts in
            // columns, so the column count can differ between lines.
            oColumns.AddRange(oRecord.InputData.Select(oData => Escape(oData.Value)));
            oColumns.AddRange(oRecord.DesignData.Select(oData => Escape(oData.Value)));
            m_oWriter.WriteLine(string.Join("\t", oColumns));
            // Flushing after each line puts every record in the file even if the process ends
            // before Dispose.
            m_oWriter.Flush();
        }

        /// <summary>
        /// 入力ページの値を加えてレコードを1行書き込む
        /// </summary>
        /// <param name="oRecord">印刷履歴レコード</param>
        /// <param name="sLayoutName">レイアウト名</param>
        /// <param name="nPrintQuantity">印刷枚数</param>
        /// <param name="oHistoryItems">印刷履歴保存対象の入力項目（入力順）</param>
        /// <param name="oFieldInfos">入力項目のフィールド情報</param>
        /// <param name="oPageInfo">ページ情報（ヘッダ項目の値）</param>
        /// <param name="oRowValueItem">行情報（明細項目の値）</param>
        public void WriteFile(PrintHistoryRecord oRecord, string sLayoutName, int nPrintQuantity,
            List<Input.Data.Input> oHistoryItems, SortedList<string, InputData.FieldInfo> oFieldInfos,
            InputData.PageInfo oPageInfo, InputData.RowValueItem oRowValueItem)
        {
            // This sets the layout name and quantity on the record, then adds input values before
            // writing.
            oRecord.LayoutName = sLayoutName;
            oRecord.PrintQuantity = nPrintQuantity;
            if (oHistoryItems != null)
            {
                foreach (var oInput in oHistoryItems)
                {
                    string sValue = string.Empty;
                    InputData.FieldInfo oFieldInfo;
                    if (oFieldInfos != null && oFieldInfos.TryGetValue(oInput.ObjectID, out oFieldInfo))
                    {
                        if (oFieldInfo.IsRow)
                        {
                            if (oRowValueItem != null)
                            {
                                // FieldIndex indexes the row values for detail items and the
                                // header values for header items.
                                sValue = oRowValueItem.Values[oFieldInfo.FieldIndex];
                            }
                        }
                        else if (oPageInfo != null && oPageInfo.HeaderValues != null)
                        {
                            sValue = oPageInfo.HeaderValues.Values[oFieldInfo.FieldIndex];
                        }
                    }
                    // One column is added per history item even when no value is found, so the
                    // columns stay aligned with the item order.
                    oRecord.InputData.Add(new PrintHistoryInputData { Value = sValue });
                }
            }
            WriteFile(oRecord);
        }

        /// <summary>
        /// 値の中のタブと改行は空白にする（1レコード1行を保つ）
        /// </summary>
        private static string Escape(string sValue)
        {
            if (string.IsNullOrEmpty(sValue))
            {
                return string.Empty;
            }
            // "\r\n" is replaced before the single characters, so "a\r\nb" becomes "a b" with one
            // space, not two.
            return sValue.Replace("\t", " ").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
        }

        public void Dispose()
        {
            if (m_oWriter != null)
            {
                m_oWriter.Dispose();
                // Clearing the writer makes a second Dispose do nothing and allows Open again.
                m_oWriter = null;
            }
        }
    }
}
