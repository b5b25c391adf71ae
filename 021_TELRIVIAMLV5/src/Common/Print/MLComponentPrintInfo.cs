/*
 * Turns raw print settings, which arrive as integer codes, strings and flags, into typed values in
 * a single constructor and keeps them as auto-properties for later print steps. Darkness and speed
 * strings choose among None, Layout and Component modes. The layout caption is reduced to a bare
 * file name, and a comma-separated tax rate string fills a fixed table of twenty slots that
 * GetUserTax reads back by index. Result starts at 0 and CommandInfos starts as an empty list for
 * later code to fill. MLComponentCommandInfo gathers header, body and footer command byte chunks,
 * and GetBytes joins them in that order into one buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;

using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// ML印刷情報クラス。
    /// </summary>
    public class MLComponentPrintInfo
    {
        /// <summary>
        /// 消費税率の配列。
        /// </summary>
        private decimal[] m_nTaxRate;

        /// <summary>
        /// デフォルト印字方法を取得または設定します。
        /// </summary>
        public MLComponentOutputTypes PrintType
        {
            get;
            set;
        }

        /// <summary>
        /// ステータスを取得または設定します。
        /// </summary>
        public int StatusID
        {
            get;
            set;
        }

        /// <summary>
        /// 仕掛り名を取得または設定します。
        /// </summary>
        public string JobName
        {
            get;
            set;
        }

        /// <summary>
        /// 印字濃度タイプを取得または設定します。
        /// </summary>
        public MLComponentDarknessTypes DarknessType
        {
            get;
            set;
        }

        /// <summary>
        /// 濃度を表す文字列を取得または設定します。
        /// </summary>
        public string DraknessLevel
        {
            // Set only when the darkness string is a component value. Otherwise it keeps the
            // string default of null, and the same holds for DraknessRange.
            get;
            set;
        }

        /// <summary>
        /// 濃度の調整範囲を表す文字列を取得または設定します。
        /// </summary>
        public string DraknessRange
        {
            get;
            set;
        }

        /// <summary>
        /// 印字速度タイプを取得または設定します。
        /// </summary>
        public MLComponentSpeedTypes SpeedType
        {
            get;
            set;
        }

        /// <summary>
        /// 速度を表す文字列を取得または設定します。
        /// </summary>
        public string SpeedValue
        {
            // Set only in the Component speed case and stored as the raw string with no numeric
            // check. Otherwise it stays null.
            get;
            set;
        }

        /// <summary>
        /// 横オフセットを取得または設定します。
        /// </summary>
        public double OffsetX
        {
            get;
            set;
        }

        /// <summary>
        /// 縦オフセットを表す文字列を取得または設定します。
        /// </summary>
        public double OffsetY
        {
            get;
            set;
        }

        /// <summary>
        /// 多面付カット設定を取得または設定します。
        /// </summary>
        public int MultiCut
        {
            get;
            set;
        }

        /// <summary>
        /// ソーティングマークを取得または設定します。
        /// </summary>
        public bool SortMark
        {
            get;
            set;
        }

        /// <summary>
        /// 印字後カットを取得または設定します。
        /// </summary>
        public bool EjectCut
        {
            get;
            set;
        }

        /// <summary>
        /// ヘッダ/テイル毎にラベルカット（OnePrinter対応）を取得または設定します。
        /// </summary>
        public bool HeaderTailSetting
        {
            get;
            set;
        }

        /// <summary>
        /// フォームオーバーレイタイプを取得または設定します。
        /// </summary>
        public MLComponentFormoverlayTypes FormoverlayType
        {
            // The constructor assigns this only for the Layout print type. For Head and Tail it
            // keeps the enum's default value.
            get;
            set;
        }

        /// <summary>
        /// レイアウトファイル名キャプションを取得または設定します。
        /// </summary>
        public string LayoutNameCaption
        {
            get;
            set;
        }

        /// <summary>
        /// 総数量キャプションを取得または設定します。
        /// </summary>
        public int TotalQtyCaption
        {
            get;
            set;
        }

        /// <summary>
        /// 事前カットを取得または設定します。
        /// </summary>
        public int OutCut
        {
            get;
            set;
        }

        /// <summary>
        /// 環境設定値を取得または設定します。
        /// </summary>
        public CommonSettings CommonSettings
        {
            get;
            set;
        }

        /// <summary>
        /// ポートタイプを取得または設定します。
        /// </summary>
        public string PortType
        {
            get;
            set;
        }

        /// <summary>
        /// 代替フォント使用可否を取得または設定します。
        /// </summary>
        public bool CanAlternativeFont
        {
            get;
            set;
        }

        /// <summary>
        /// ファイルの前方互換性エラー通知の有無を取得または設定する。
        /// </summary>
        public bool IsFileForwardCompatibleError
        {
            get;
            set;
        }

        /// <summary>
        /// グラフィックコマンドを基準に変換を行う設定を取得または設定します。
        /// </summary>
        public bool IsGraphicCommandConvert
        {
            get;
            set;
        }

        /// <summary>
        /// グローバルヘッダ/テイルファイル情報リストを取得する。
        /// </summary>
        public ArrayOfMLFileInfo GlobalHeadTailFileInfos
        {
            get;
            set;
        }

        /// <summary>
        /// グローバルテーブルファイル情報リストを取得または設定します。
        /// </summary>
        public ArrayOfMLFileInfo GlobalTableFileInfos
        {
            get;
            set;
        }

        /// <summary>
        /// グローバル照合テーブルファイル情報リストを取得または設定します。
        /// </summary>
        public ArrayOfMLFileInfo GlobalCheckTableFileInfos
        {
            get;
            set;
        }

        /// <summary>
        /// MLWatchで分割する前の元のPrintJob（名）を取得または設定する
        /// </summary>
        public EnumMLWatchDividePrintJob MLWatchDividePrintJob
        {
            get;
            set;
        }

        /// <summary>
        /// 処理結果を取得または設定する。
        /// </summary>
        public int Result
        {
            // The constructor starts this at 0.
            get;
            set;
        }

        /// <summary>
        /// コマンドを取得する。
        /// </summary>
        public List<MLComponentCommandInfo> CommandInfos
        {
            // The constructor creates this as an empty list, so it is not null after construction
            // unless it is reassigned.
            get;
            set;
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="nPrintType">デフォルト印字方法を表す文字列。</param>
        /// <param name="nStatusID">ステータスIDを表す文字列。</param>
        /// <param name="sJobName">仕掛り名を表す文字列。</param>
        /// <param name="sDarkness">印字濃度を表す文字列。</param>
        /// <param name="sSpeed">速度を表す文字列。</param>
        /// <param name="nOffsetX">横オフセットを表す文字列。</param>
        /// <param name="nOffsetY">縦オフセットを表す文字列。</param>
        /// <param name="nMultiCut">多面付カット設定を表す文字列。</param>
        /// <param name="bSortMark">ソーティングマークを表す文字列。</param>
        /// <param name="bEjectCut">印字後カットを表す文字列。</param>
        /// <param name="bHeaderTailSetting">ヘッダ/テイル毎にラベルカット（OnePrinter対応）を表す文字列。</param>
        /// <param name="nFormoverlay">フォームオーバーレイを表す文字列。</param>
        /// <param name="sLayoutNameCaption">レイアウトファイル名キャプションを表す文字列。</param>
        /// <param name="nTotalQtyCaption">総数量キャプションを表す文字列。</param>
        /// <param name="sTaxRate">消費税率を表す文字列。</param>
        /// <param name="nOutCut">事前カットを表す文字列。</param>
        /// <param name="oCommonSettings">環境設定値。</param>
        /// <param name="sPortType">ポートタイプ。</param>
        /// <param name="bCanAlternativeFont">代替フォント使用可否を表す文字列。</param>
        /// <param name="bIsFileForwardCompatibleError">ファイルの前方互換性エラー通知の有無を表す文字列。</param>
        /// <param name="bIsGraphicCommandConvert">グラフィックコマンドを基準に変換を行うを表す文字列</param>
        /// <param name="oGlobalHeadTailFileInfos">グローバルヘッダ/テイルファイル情報リスト。</param>
        /// <param name="oGlobalTableFileInfos">グローバルテーブルファイル情報リスト。</param>
        /// <param name="oGlobalCheckTableFileInfos">グローバル照合テーブルファイル情報リスト。</param>
        /// <param name="eMLWatchDividePrintJob">MLWatchで分割する前の元のPrintJob（名）。</param>
        public MLComponentPrintInfo(
            int nPrintType,
            int nStatusID,
            string sJobName,
            string sDarkness,
            string sSpeed,
            double nOffsetX,
            double nOffsetY,
            int nMultiCut,
            bool bSortMark,
            bool bEjectCut,
            bool bHeaderTailSetting,
            int nFormoverlay,
            string sLayoutNameCaption,
            int nTotalQtyCaption,
            string sTaxRate,
            int nOutCut,
            CommonSettings oCommonSettings,
            string sPortType,
            bool bCanAlternativeFont,
            bool bIsFileForwardCompatibleError,
            bool bIsGraphicCommandConvert,
            ArrayOfMLFileInfo oGlobalHeadTailFileInfos,
            ArrayOfMLFileInfo oGlobalTableFileInfos,
            ArrayOfMLFileInfo oGlobalCheckTableFileInfos,
            EnumMLWatchDividePrintJob eMLWatchDividePrintJob)
        {
            string sValue = string.Empty;

            // 印字方法
            switch (nPrintType)
            {
                case 1: this.PrintType = MLComponentOutputTypes.Head; break;
                case 2: this.PrintType = MLComponentOutputTypes.Tail; break;
                default: this.PrintType = MLComponentOutputTypes.Layout; break;
            }

            // ステータス
            this.StatusID = nStatusID;

            // 仕掛り名
            this.JobName = sJobName;

            // 濃度(ML=-8~8,PG=0~100)
            if (string.IsNullOrEmpty(sDarkness))
            {
                this.DarknessType = MLComponentDarknessTypes.None;
            }
            else if (sDarkness == "S")
            {
                this.DarknessType = MLComponentDarknessTypes.Layout;
            }
            else
            {
                DarknessType = MLComponentDarknessTypes.Component;

                // Split on a non-empty string always returns at least one element, so the level
                // check always succeeds. Elements after the second are ignored.
                string[] sDarknessInfo = sDarkness.Split(new char[] { ',' });

                this.DraknessLevel = sDarknessInfo.Length >= 1 ? sDarknessInfo[0] : string.Empty;
                this.DraknessRange = sDarknessInfo.Length >= 2 ? sDarknessInfo[1] : string.Empty;
            }

            // 速度(ML=1~12,PG=1~6)
            if (string.IsNullOrEmpty(sSpeed))
            {
                this.SpeedType = MLComponentSpeedTypes.None;
            }
            else if (sSpeed == "S")
            {
                this.SpeedType = MLComponentSpeedTypes.Layout;
            }
            else
            {
                this.SpeedType = MLComponentSpeedTypes.Component;
                this.SpeedValue = sSpeed;
            }

            // 横オフセット(ML=-20~64,PG=-25~99)
            this.OffsetX = nOffsetX;

            // 縦オフセット(ML=-20~384,PG=-99~127)
            this.OffsetY = nOffsetY;

            // 多面付カット設定
            this.MultiCut = nMultiCut;

            // ソーティングマーク
            this.SortMark = bSortMark;

            // 印字後カット
            this.EjectCut = bEjectCut;

            // ヘッダ/テイル毎にラベルカット
            this.HeaderTailSetting = bHeaderTailSetting;

            // フォームオーバーレイ
            if (this.PrintType != MLComponentOutputTypes.Layout)
            {
                nFormoverlay = 0;
            }
            else if (nFormoverlay == 1)
            {
                this.FormoverlayType = MLComponentFormoverlayTypes.Save;
            }
            else if (nFormoverlay == 2)
            {
                this.FormoverlayType = MLComponentFormoverlayTypes.Load;
            }
            else if (nFormoverlay == 3)
            {
                this.FormoverlayType = MLComponentFormoverlayTypes.Auto;
            }
            else
            {
                this.FormoverlayType = MLComponentFormoverlayTypes.None;
            }

            // レイアウトファイル名キャプション
            if (!string.IsNullOrEmpty(sLayoutNameCaption))
            {
                // 拡張子を除いたファイル名を取得する。ただし、Pathクラスで使用できない文字を含んでいる場合は、ファイル名全体を取得する。（入力チェックファイル作成ツールでは、ファイルパス（システムタグ）を使用できるため。）
                try
                {
                    // Removes the directory and extension, so "dir\label.lyt" becomes "label".
                    this.LayoutNameCaption = Path.GetFileNameWithoutExtension(sLayoutNameCaption);
                }
                catch (System.ArgumentException)  // Path クラスで使用できない文字が検出されればこのエラーが発生する。
                {
                    this.LayoutNameCaption = sLayoutNameCaption;
                }
            }
            else
            {
                // Every branch assigns the caption, so it is an empty string rather than null when
                // no caption is given.
                this.LayoutNameCaption = string.Empty;
            }

            // 総数量キャプション
            this.TotalQtyCaption = nTotalQtyCaption;

            // 消費税率
            this.m_nTaxRate = new decimal[20];

            for (int nCount = 0; nCount < this.m_nTaxRate.Length; nCount++)
            {
                this.m_nTaxRate[nCount] = -1;
            }

            if (!string.IsNullOrEmpty(sTaxRate))
            {
                // An entry's position in the comma list is its slot index. "8,,10" sets slot 0 to
                // 8 and slot 2 to 10 and leaves slot 1 at -1. Entries after the twentieth are
                // ignored.
                string[] sTaxRateArray = sTaxRate.Split(new char[] { ',' });

                for (int nCount = 0; nCount < this.m_nTaxRate.Length; nCount++)
                {
                    if (nCount < sTaxRateArray.Length)
                    {
                        if (!string.IsNullOrEmpty(sTaxRateArray[nCount]))
                        {
                            string sTaxRateValue = LibString.SpanIncluding(sTaxRateArray[nCount], "0123456789.");
                            if (!string.IsNullOrEmpty(sTaxRateArray[nCount]))
                            {
                                int nPoint = sTaxRateValue.IndexOf("."); 
                                // A value passes when it has no dot or at most one digit after the
                                // dot. "8", "8." and "8.5" pass, while "8.25" has two digits after
                                // the dot and is rejected, which leaves the slot at -1.
                                if (nPoint == -1 || (sTaxRateValue.Length - (nPoint + 1)) <= 1)
                                {
                                    decimal nTaxRate;

                                    if (decimal.TryParse(sTaxRateValue, out nTaxRate))
                                    {
                                        // Flooring ten times the value and dividing by ten keeps
                                        // one decimal place, so 8.5 stays 8.5. Then 100 parses but
                                        // fails the 0.0 to 99.9 check and leaves the slot unset.
                                        nTaxRate = Math.Floor(nTaxRate * 10) / 10;
                                        if (nTaxRate >= 0.0M && nTaxRate <= 99.9M)
                                        {
                                            this.m_nTaxRate[nCount] = nTaxRate;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // 事前カット設定
            this.OutCut = nOutCut;

            // 環境設定値
            this.CommonSettings = oCommonSettings;

            // ポートタイプ
            this.PortType = sPortType;

            // 代替フォント使用可否
            this.CanAlternativeFont = bCanAlternativeFont;

            // ファイルの前方互換性、エラー通知の有無
            this.IsFileForwardCompatibleError = bIsFileForwardCompatibleError;

            // グラフィックコマンド変換設定
            this.IsGraphicCommandConvert = bIsGraphicCommandConvert;

            // グローバルヘッダ/テイルファイル情報リスト
            this.GlobalHeadTailFileInfos = oGlobalHeadTailFileInfos;

            // グローバルテーブルファイル情報リスト
            this.GlobalTableFileInfos = oGlobalTableFileInfos;

            // グローバル照合テーブルファイル情報リスト
            this.GlobalCheckTableFileInfos = oGlobalCheckTableFileInfos;

            // MLWatchで分割する前の元のPrintJob（名）
            this.MLWatchDividePrintJob = eMLWatchDividePrintJob;

            // 処理結果
            this.Result = 0;

            // コマンド情報
            this.CommandInfos = new List<MLComponentCommandInfo>();
        }

        /// <summary>
        /// 指定されたindexに対応する、消費税率を取得する。
        /// </summary>
        /// <param name="nIndex">取得する値のindex（taxタグ入力番号）</param>
        /// <param name="nTaxRate">取得した消費税率。</param>
        /// <returns>消費税率がセットされていればtrue。消費税率がセットされていなければfalse。</returns>
        public bool GetUserTax(int nIndex, out decimal nTaxRate)
        {
            // The output is 0 whenever the method returns false, so callers must check the return
            // value. A stored rate of 0.0 returns true with 0.
            nTaxRate = 0.0M;

            // 指定された入力番号が範囲外ならfalseを返して終了
            if (nIndex < 0 || nIndex >= this.m_nTaxRate.Length)
            {
                return false;
            }

            // 指定された入力番号に消費税がセットされていなければfalseを返して終了
            if (this.m_nTaxRate[nIndex] < 0)
            {
                return false;
            }

            nTaxRate = this.m_nTaxRate[nIndex];

            // 指定された入力番号に消費税がセットされていればtrueを返して終了（消費税を返す）
            return true;
        }
    }

    /// <summary>
    /// ML印刷情報クラス。
    /// </summary>
    public class MLComponentCommandInfo
    {
        /// <summary>
        /// Header出力毎にホスト側が受取り応答を行うページ数を設定する
        /// </summary>
        public int HeaderAckCount
        {
            get;
            set;
        }

        /// <summary>
        /// Footer出力毎にホスト側が受取り応答を行うページ数を設定する
        /// </summary>
        public int FooterAckCount
        {
            get;
            set;
        }

        /// <summary>
        /// フォームオーバレイメモリ情報のクリアフラグ
        /// </summary>
        public bool FormoverlayClear
        {
            get;
            set;
        }

        /// <summary>
        /// 両面印刷かどうか
        /// </summary>
        public bool IsBothSide
        {
            get;
            set;
        }

        /// <summary>
        /// 裏面用のコマンドかどうか
        /// </summary>
        public bool IsBackCommand
        {
            get;
            set;
        }

        /// <summary>
        /// ヘッダーのコマンド
        /// </summary>
        public IList<byte[]> HeaderCommand
        {
            // GetBytes enumerates HeaderCommand, BodyCommand and FooterCommand, so all three must
            // be assigned before it is called. An empty list is fine, but a null list makes
            // foreach throw NullReferenceException.
            get;
            set;
        }

        /// <summary>
        /// ラベルのコマンド
        /// </summary>
        public IList<byte[]> BodyCommand
        {
            get;
            set;
        }

        /// <summary>
        /// フッターのコマンド
        /// </summary>
        public IList<byte[]> FooterCommand
        {
            get;
            set;
        }

        /// <summary>
        /// byte配列を取得
        /// </summary>
        /// <returns>byte配列</returns>
        public byte[] GetBytes()
        {
            // Makes two passes. The first sums every chunk length as a long so the buffer can be
            // allocated once. The second copies the chunks in header, body, footer order. For
            // example, header chunks of 3 and 2 bytes, a 10-byte body and a 1-byte footer give 16
            // bytes, with the body starting at offset 5.
            long lTotalByteCount = 0;
            long lIndex;
            byte[] bCommand;

            foreach (byte[] data in this.HeaderCommand)
            {
                lTotalByteCount += data.Length;
            }

            foreach (byte[] data in this.BodyCommand)
            {
                lTotalByteCount += data.Length;
            }

            foreach (byte[] data in this.FooterCommand)
            {
                lTotalByteCount += data.Length;
            }

            lIndex = 0;
            bCommand = new byte[lTotalByteCount];

            foreach (byte[] data in this.HeaderCommand)
            {
                // lIndex advances by each chunk's length, so each chunk lands directly after the
                // previous one with no gaps or separators.
                data.CopyTo(bCommand, lIndex);
                lIndex += data.Length;
            }

            foreach (byte[] data in this.BodyCommand)
            {
                data.CopyTo(bCommand, lIndex);
                lIndex += data.Length;
            }

            foreach (byte[] data in this.FooterCommand)
            {
                data.CopyTo(bCommand, lIndex);
                lIndex += data.Length;
            }

            return bCommand;
        }
    }
}
