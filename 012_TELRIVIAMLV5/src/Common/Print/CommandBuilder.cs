using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// コマンドビルダ基底クラスです。
    /// </summary>
    public abstract class CommandBuilder
    {
        /// <summary>
        /// プリンター。
        /// </summary>
        protected Printer.Printer m_oPrinter;
        /// <summary>
        /// エンコード(ASCII)。
        /// </summary>
        protected MLEncoding m_oAscIIEncoding;
        /// <summary>
        /// エンコード(プリンターに指定されたページから取得)。
        /// </summary>
        protected MLEncoding m_oPrinterEncoding;
        /// <summary>
        /// エンコード(UTF-8)。
        /// </summary>
        protected MLEncoding m_oUTF8Encoding;
        /// <summary>
        /// エンコード(ShiftJIS)。
        /// </summary>
        protected MLEncoding m_oShiftJISEncoding;
        /// <summary>
        /// エンコード(IBM858 Code page 00858 (IBMi) 欧州言語)。
        /// </summary>
        protected MLEncoding m_oIBM00858Encoding;
        /// <summary>
        /// ユニコードエンコーディング。
        /// </summary>
        protected MLEncoding m_oUTF16BEEncoding;
        /// <summary>
        /// レイアウト名(表示用)。
        /// </summary>
        private string m_sLayoutName;
        /// <summary>
        /// 印刷履歴登録ハンドラ。
        /// </summary>
        private PrintHistoryHandler m_oPrintHistoryHandler;
        /// <summary>
        /// パレット連携印刷。
        /// </summary>
        private MLComponentPrintInfo m_oMLComponentPrintInfo;
        /// <summary>
        /// エラー補正文字列配列。
        /// </summary>
        private System.Collections.Specialized.StringCollection m_oPrintErrorCorection;
        /// <summary>
        /// 事前生成コマンドでビルドを行うかどうか。
        /// </summary>
        private bool m_bIsPregenerate;
        /// <summary>
        /// 前回出力コマンドで差分出力を行うかどうか。
        /// </summary>
        private bool m_bIsPreviousCommandDiversion = true;
                
        /// <summary>
        /// 印刷履歴登録ハンドラを取得します。
        /// </summary>
        public bool HasPrintHistoryHandler
        {
            // A pure null check. Assigning null through PrintHistoryHandler makes this false
            // again.
            get { return (m_oPrintHistoryHandler != null); }
        }
        /// <summary>
        /// 印刷履歴登録ハンドラ。
        /// </summary>
        public PrintHistoryHandler PrintHistoryHandler
        {
            get { return m_oPrintHistoryHandler; }
            set { m_oPrintHistoryHandler = value; }
        }
        /// <summary>
        /// MLコンポーネント連携印刷情報を取得します。
        /// </summary>
        public bool IsMLComponent
        {
            // A pure null check on the component print info. SetMLComponentResult relies on it
            // before writing Result.
            get { return (m_oMLComponentPrintInfo != null); }
        }
        /// <summary>
        /// MLコンポーネント連携印刷情報。
        /// </summary>
        public MLComponentPrintInfo MLComponentPrintInfo
        {
            get { return m_oMLComponentPrintInfo; }
            set { m_oMLComponentPrintInfo = value; }
        }

        /// <summary>
        /// エラー補正文字列配列。
        /// </summary>
        public System.Collections.Specialized.StringCollection PrintErrorCorection
        {
            get { return m_oPrintErrorCorection; }
            set { m_oPrintErrorCorection = value; }
        }

        /// <summary>
        /// 事前生成コマンドでビルドを行うかどうか。
        /// </summary>
        public bool IsPregenerate
        {
            // When true, both IsBuildCommadWithPregeneratedCommand and
            // IsBuildCommadWithPreviousCommand return false, whatever the other settings are.
            get { return m_bIsPregenerate; }
            set { m_bIsPregenerate = value; }
        }

        /// <summary>
        /// 前回出力コマンドで差分出力を行うかどうか。
        /// </summary>
        public bool IsPreviousCommandDiversion
        {
            // The backing field starts as true, so reuse of the previous output is on unless a
            // caller turns it off.
            get { return m_bIsPreviousCommandDiversion; }
            set { m_bIsPreviousCommandDiversion = value; }
        }

        #region クラスの新規インスタンスを初期化
        /// <summary>
        /// CommandBuilderクラスの新規インスタンスを初期化します。
        /// </summary>
        /// <param name="sLayoutName">レイアウト名(表示用)</param>
        /// <param name="oPrinter">プリンター</param>
        public CommandBuilder(string sLayoutName, Printer.Printer oPrinter)
        {
            m_sLayoutName = sLayoutName;
            // The printer must be non-null and have BasicInfo, because the next lines read its
            // code page immediately.
            m_oPrinter = oPrinter;
            m_oAscIIEncoding = new MLEncoding(Encoding.ASCII.WebName);
            m_oUTF8Encoding = new MLEncoding(Encoding.UTF8.WebName);
            // The only encoding that depends on the printer. GetByteData(string) and
            // GetByteData(string, bool) use this one.
            m_oPrinterEncoding = new MLEncoding(m_oPrinter.BasicInfo.Codepage);
            m_oIBM00858Encoding = new MLEncoding("IBM00858");
            m_oShiftJISEncoding = new MLEncoding("shift_jis");
            // "unicodeFFFE" is the .NET web name for UTF-16 big-endian, the encoding behind
            // GetByteDataUTF16BE.
            m_oUTF16BEEncoding = new MLEncoding("unicodeFFFE");
        }


        #endregion クラスの新規インスタンスを初期化
        #region メンバメソッド
        /// <summary>
        /// 指定の文字をバイト列に変換して返します。
        /// </summary>
        /// <param name="sValue">指定文字</param>
        /// <param name="oEncoding">エンコード</param>
        /// <param name="IsQuateAiIndicator">
        /// （）付きのAI指示記号を使ったGS1-128 ID用のバーコード文字列であるかどうか
        /// </param>
        /// <returns>指定文字のバイト列</returns>
        public static byte[] GetByteData(string sValue, Encoding oEncoding, bool IsQuateAiIndicator = false)
        {
            // Each chunk is appended with Concat/ToArray onto this array. An input that is null or
            // empty after marker handling therefore yields an empty array, not null.
            var oBytes = new byte[0];
            string sValue2 = sValue;

            // 文字列を置き換える
            sValue2 = ReplaceAiIndicator(sValue2, IsQuateAiIndicator);

            // 変数部の処理を行う。
            while (!string.IsNullOrEmpty(sValue2))
            {
                int index1 = sValue2.IndexOf('\u0004');
                int index2 = sValue2.IndexOf('\u0005');

                //いずれも"\x04"  "\x05"が検索できた場合。
                if ((index1 >= 0) && (index2 >= 0) && (index1 < index2))
                {
                    if (index1 > 0)
                    {
                        oBytes = oBytes.Concat(oEncoding.GetBytes(sValue2.Substring(0, index1))).ToArray();
                    }

                    if (((index2 - index1) - 1) > 0)
                    {
                        oBytes = oBytes.Concat(HexStringToBytes(sValue2.Substring(index1 + 1, (index2 - index1) - 1))).ToArray();
                    }

                    sValue2 = sValue2.Remove(0, index2 + 1);
                }
                else
                {
                    // No usable pair remains, so the rest is encoded in one piece and the loop
                    // ends.
                    oBytes = oBytes.Concat(oEncoding.GetBytes(sValue2)).ToArray();

                    sValue2 = string.Empty;
                }
            }

            return oBytes;
        }

        /// <summary>
        /// 16進文字列をバイトデータに変換する。
        /// </summary>
        /// <param name="sHexString">16進文字列</param>
        /// <returns>バイトデータ</returns>
        public static byte[] HexStringToBytes(string sHexString)
        {
            var oBytes = new byte[0];

            // Bytes are emitted at odd indexes from the two characters ending there. Example:
            // "4142" gives {0x41, 0x42}, while "414" gives only {0x41}, because a trailing single
            // character is dropped.
            for (int nI = 0; nI < sHexString.Length; nI++)
            {
                if (nI % 2 != 0)
                {
                    string sValue = sHexString.Substring(nI - 1, 2);

                    // A pair of two spaces counts as byte 0.
                    if (sValue == @"  ")
                    {
                        sValue = "00";
                    }

                    // Any other pair must be valid hex; Convert.ToByte throws FormatException
                    // otherwise.
                    byte nValue = Convert.ToByte(sValue, 16);

                    // The array grows by one element for each byte produced.
                    Array.Resize(ref oBytes, oBytes.Length + 1);
                    oBytes[oBytes.Length - 1] = nValue;
                }
            }

            return oBytes;
        }

        /// <summary>
        /// コマンド作成で使用する、印刷用グラフィック情報に値を設定する。
        /// </summary>
        /// <param name="oGraphic">印刷用グラフィック情報</param>
        /// <param name="sDesignObjectData">デザインオブジェクトデータ文字列</param>
        /// <param name="oLayoutFile">ファイル情報(レイアウト)</param>
        /// <param name="oGlobalFile">ファイル情報(グローバル)</param>
        public static void SetPrintInputGraphicData(Design.Data.Graphic oGraphic, string sDesignObjectData, MLFile oLayoutFile, MLFile oGlobalFile)
        {
            // Reset first, so the graphic is left in its initialized state when no prefix matches,
            // the image cannot be loaded, or the id is not found.
            oGraphic.InitPrintGraphicData();

            // Prefixes are matched case-sensitively, and the text must be strictly longer than the
            // prefix. A bare "Path=" matches none of the branches.
            if ((sDesignObjectData.Length > "Path=".Length) && (sDesignObjectData.Substring(0, "Path=".Length) == "Path="))
            {
                #region パス指定

                // Everything after "Path=" is used as the image path. A null bitmap skips the rest
                // of the branch.
                BitmapSource oBitmapSource = LibImage.GetBitmapSource(sDesignObjectData.Substring("Path=".Length, sDesignObjectData.Length - "Path=".Length));

                if (oBitmapSource != null)
                {
                    byte[] oGraphicData;

                    // The pixel format follows ActualConvertMethod: None gives 32 bpp, Simple
                    // gives 1 bpp using SimpleGraphicAdjust, and HalfTone gives halftoned 1 bpp.
                    // Any other value throws InvalidOperationException.
                    switch (oGraphic.ActualConvertMethod)
                    {
                        case EnumConvertMethod.None:
                            {
                                oGraphicData = LibImage.Get32bppPixelsFromBitmapSource(oBitmapSource, true);

                                break;
                            }
                        case EnumConvertMethod.Simple:
                            {
                                oGraphicData = LibImage.Get1bppPixelsFromBitmapSource(oBitmapSource, oGraphic.SimpleGraphicAdjust);

                                break;
                            }
                        case EnumConvertMethod.HalfTone:
                            {
                                oGraphicData = LibImage.Get1bppPixelsFromHalftonBitmapSource(oBitmapSource);

                                break;
                            }
                        default:
                            {
                                throw new InvalidOperationException();
                            }
                    }

                    if (oGraphicData != null)
                    {
                        // The width and height are taken from the decoded bitmap, not from the
                        // design object.
                        oGraphic.SetPrintGraphicData(oBitmapSource.PixelWidth, oBitmapSource.PixelHeight, oGraphicData);
                    }
                }

                #endregion パス指定
            }
            else if ((sDesignObjectData.Length > "Local=".Length) && (sDesignObjectData.Substring(0, "Local=".Length) == "Local="))
            {
                #region ラベル指定

                string sId = sDesignObjectData.Substring("Local=".Length, sDesignObjectData.Length - "Local=".Length);
                // The text after "Local=" is parsed with int.Parse, so a non-numeric id throws
                // FormatException. The id is looked up only in the layout file.
                Graphic.Data.Graphic oLocalGraphic = oLayoutFile.Graphics.GetGraphic(int.Parse(sId));

                if (oLocalGraphic != null)
                {
                    oGraphic.SetPrintGraphicData(oLocalGraphic.PixelWidth, oLocalGraphic.PixelHeight, oLocalGraphic.GraphicData);
                }

                #endregion ラベル指定
            }
            else if ((sDesignObjectData.Length > "Global=".Length) && (sDesignObjectData.Substring(0, "Global=".Length) == "Global="))
            {
                #region グローバル指定

                string sId = sDesignObjectData.Substring("Global=".Length, sDesignObjectData.Length - "Global=".Length);
                // Same rule as the Local branch, but the lookup is in the global file. Each file
                // argument is read only by its own branch.
                Graphic.Data.Graphic oGlobalGraphic = oGlobalFile.Graphics.GetGraphic(int.Parse(sId));

                if (oGlobalGraphic != null)
                {
                    oGraphic.SetPrintGraphicData(oGlobalGraphic.PixelWidth, oGlobalGraphic.PixelHeight, oGlobalGraphic.GraphicData);
                }

                #endregion グローバル指定
            }
        }
        #endregion メンバメソッド
        #region ユーティリティメソッド
        /// <summary>
        /// 文字列を置き換える
        /// </summary>
        /// <param name="ObjectData">置き換えられる文字列</param>
        /// <param name="IsQuateAiIndicator">
        /// （）付きのAI指示記号を使ったGS1-128 ID用のバーコード文字列であるかどうか
        /// </param>
        /// <returns>置き換えられた文字列</returns>
        public static string ReplaceAiIndicator(string ObjectData, bool IsQuateAiIndicator)
        {
            string sValue = ObjectData;
            // Null and empty inputs both come back as an empty string, so callers always get a
            // non-null result.
            if(string.IsNullOrEmpty(sValue))
            {
                return string.Empty;
            }

            if (IsQuateAiIndicator)
            {
                // GS1-128のバーコードを変換
                if (sValue.Contains('\u0007'))
                {
                    sValue = sValue.Replace('\u0007', '(');
                }
                if (sValue.Contains('\u0008'))
                {
                    sValue = sValue.Replace('\u0008', ')');
                }
            }
            else
            {
                // AI指示記号が含まれている場合、除去する
                if(sValue.Contains('\u0007'))
                {
                    sValue = sValue.Replace('\u0007'.ToString(), "");
                }
                if (sValue.Contains('\u0008'))
                {
                    sValue = sValue.Replace('\u0008'.ToString(), "");
                }
            }

            return sValue;
        }

        /// <summary>
        /// 文字列情報の16進バイナリ表記にする制御コードを除去する。
        /// </summary>
        /// <param name="ObjectData">文字列</param>
        /// <returns>置き換えられた文字列</returns>
        public static string RemoveBinaryIndicator(string ObjectData)
        {
            string sValue = ObjectData;
            if (string.IsNullOrEmpty(sValue))
            {
                return string.Empty;
            }

            // 制御コードをが含まれている場合、除去する
            if (sValue.Contains('\u0004'))
            {
                sValue = sValue.Replace('\u0004'.ToString(), "");
            }
            if (sValue.Contains('\u0005'))
            {
                sValue = sValue.Replace('\u0005'.ToString(), "");
            }

            return sValue;
        }
        #endregion ユーティリティメソッド

        #region 処理分岐メソッド

        /// <summary>
        /// 事前生成を再利用してコマンドをビルドするかを判定する。
        /// </summary>
        /// <param name="oPrintOperationSettings">印刷操作情報</param>
        /// <param name="oDesignObject">デザインオブジェクト情報。</param>
        /// <returns>true:事前生成コマンドで処理を行う。false:通常の処理</returns>
        public bool IsBuildCommadWithPregeneratedCommand(PrintOperationSettings oPrintOperationSettings,  DesignObject oDesignObject)
        {
            // All three conditions are required and are checked in this order. OtherSettings and
            // the design object are read only while IsPregenerate is false.
            if (IsPregenerate == false
                && oPrintOperationSettings.OtherSettings.IsPregeneratedCommands
                && oDesignObject.IsExistsPregeneratedCommands())
            {
                // 事前生成を再利用してコマンド作成する。
                return true;
            }
            return false;
        }

        /// <summary>
        /// 前回レイアウトの情報を再利用してコマンドをビルドするかを判定する。
        /// </summary>
        /// <returns>true:前回レイアウトと比較してコマンドを生成する。false:通常の処理</returns>
        public bool IsBuildCommadWithPreviousCommand()
        {
            // Does not look at any per-object data. With the defaults (IsPregenerate false,
            // diversion true), this returns true.
            if (IsPregenerate == false
                && IsPreviousCommandDiversion)
            {
                // 前回レイアウトを再利用してコマンド作成する。
                return true;
            }

            return false;
        }

        /// <summary>
        /// コマンドの事前生成情報をリンクする。
        /// </summary>
        /// <param name="designObjectDest">コピー先</param>
        /// <param name="designObjectSrc">コピー元</param>
        protected void LinkPregeneratedCommand(DesignObject designObjectDest, DesignObject designObjectSrc)
        {
            // 無条件にAdd.上書きにならないよう呼び出し元で制御する。
            if (designObjectSrc.PregeneratedCommands == null
                || designObjectDest.PregeneratedCommands == null)
            {
                return;
            }

            // Each source entry is appended after the existing destination entries. There is no
            // duplicate check, so linking the same source twice adds its commands twice.
            foreach (GeneratedCommand generatedCommand in designObjectSrc.PregeneratedCommands)
            {
                designObjectDest.PregeneratedCommands.Add(generatedCommand);
            }
        }

        #endregion 処理分岐メソッド

        #region ユーティリティメソッド
        /// <summary>
        /// バイト列データを置換して返します。
        /// </summary>
        /// <param name="oOld">旧バイト列データ</param>
        /// <param name="nIndex">置換開始位置</param>
        /// <param name="nLength">置換対象数</param>
        /// <param name="oData">置換後のバイト列データ</param>
        /// <returns>置換後のバイト列データ</returns>
        protected byte[] ReplaceByteData(byte[] oOld, int nIndex, int nLength, byte[] oData)
        {
            // The new length is old − nLength + data. Example: 10 old bytes, nIndex 2, nLength 3,
            // 5 new bytes give 12 bytes: old[0..2), then the data at 2..7, then old[5..10) at
            // 7..12. nIndex + nLength must not exceed oOld.Length, or Array.Copy throws. An
            // nLength of 0 makes this a pure insert.
            byte[] oByteData = new byte[oOld.Length - nLength + oData.Length];
            if (nIndex > 0)
            {
                // Copies the untouched prefix before the replaced range.
                Array.Copy(oOld, oByteData, nIndex);
            }
            Array.Copy(oData, 0, oByteData, nIndex, oData.Length);
            if (oOld.Length - (nIndex + nLength) > 0)
            {
                // Copies the tail after the replaced range, shifted by the difference between the
                // new data length and nLength.
                Array.Copy(oOld, nIndex + nLength, oByteData, nIndex + oData.Length, oOld.Length - (nIndex + nLength));
            }
            return oByteData;
        }
        /// <summary>
        /// 文字列をエンコードしてから、バイトに変換
        /// </summary>
        /// <param name="sValue">文字列</param>
        /// <returns>バイト列</returns>
        protected byte[] GetByteData(string sValue)
        {
            // Printer code page. AI markers are stripped, never turned into parentheses.
            return GetByteData(sValue, m_oPrinterEncoding.Encoding, false);
        }
        /// <summary>
        /// UTF-8 文字列をエンコードしてから、バイトに変換
        /// </summary>
        /// <param name="sValue">文字列</param>
        /// <returns>バイト列</returns>
        protected byte[] GetByteDataUTF8(string sValue)
        {
            // This and the following encoding-specific overloads all pass false, so AI markers are
            // always stripped.
            return GetByteData(sValue, m_oUTF8Encoding.Encoding, false);
        }

        /// <summary>
        /// IBM858 文字列をエンコードしてから、バイトに変換
        /// </summary>
        /// <param name="sValue">文字列</param>
        /// <returns>バイト列</returns>
        protected byte[] GetByteDataIBM00858(string sValue)
        {
            return GetByteData(sValue, m_oIBM00858Encoding.Encoding, false);
        }

        /// <summary>
        /// ShiftJIS 文字列をエンコードしてから、バイトに変換
        /// </summary>
        /// <param name="sValue">文字列</param>
        /// <returns>バイト列</returns>
        protected byte[] GetByteDataShiftJIS(string sValue)
        {
            return GetByteData(sValue, m_oShiftJISEncoding.Encoding, false);
        }

        /// <summary>
        /// ユニコードエンコーディング
        /// </summary>
        /// <param name="sValue">文字列</param>
        /// <returns>バイト列</returns>
        protected byte[] GetByteDataUTF16BE(string sValue)
        {
            return GetByteData(sValue, m_oUTF16BEEncoding.Encoding, false);
        }

        /// <summary>
        /// 文字列をエンコードしてから、バイトに変換
        /// </summary>
        /// <param name="sValue">文字列</param>
        /// <param name="IsQuateAiIndicator">
        /// （）付きのAI指示記号を使ったGS1-128 ID用のバーコード文字列であるかどうか
        /// </param>
        /// <returns>バイト列</returns>
        protected byte[] GetByteData(string sValue,bool IsQuateAiIndicator)
        {
            // Same printer code page as GetByteData(string), but the caller chooses whether AI
            // markers become parentheses.
            return GetByteData(sValue, m_oPrinterEncoding.Encoding, IsQuateAiIndicator);
        }

        /// <summary>
        /// 可変ラベルの場合の用紙の高さを取得する。
        /// （タグラベルプリンタで印字する)
        /// </summary>
        /// <param name="oDesignSettings">ページ情報</param>
        /// <param name="bAddPaperFeed">用紙フィードを用紙の高さに加算するかどうか</param>
        /// <param name="nHeight">用紙の高さ</param>
        /// <returns>true:取得可能、false:取得不可能</returns>
        protected bool CorrectVariableLabelSheetHeight(DesignSettings oDesignSettings, bool bAddPaperFeed, ref int nHeight)
        {
            // Returns false before touching nHeight when settings or printer info are missing.
            // Non-variable labels also return false with nHeight unchanged.
            if (oDesignSettings == null ||
                oDesignSettings.SheetSettings == null ||
                m_oPrinter == null ||
                m_oPrinter.PrinterInfo == null)
            {
                return false;
            }

            // 可変ラベルかどうかを判定する。
            if (oDesignSettings.SheetSettings.IsVariableLabel)
            {
                // 用紙サイズが有効開始位置数字を採用するかどうか。
                if (oDesignSettings.SheetSettings.IsEnableVariableInvalidHeight)
                {
                    // 用紙送り方向が「縦送り」だった場合のみ、有効開始位置を発行する。
                    if (oDesignSettings.PrintDetailSettings.SheetDirection == EnumSheetDirection.Forward)
                    {
                        // 用紙の高さから禁止領域分を差し引く。
                        nHeight -= m_oPrinter.PrinterInfo.Area.VariableInvalidHeight;
                    }
                }

                // 用紙フィードを発行する。
                if (bAddPaperFeed)
                {
                    // 用紙の高さに用紙フィードの値を足す。
                    nHeight += oDesignSettings.PrintDetailSettings.PaperFeedV;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// 可変ラベルの「可変サイズ最大位置（ドット）」のパラメーターを取得する。
        /// </summary>
        /// <param name="DesignSettings">ページ情報</param>
        /// <returns>パラメーター</returns>
        protected decimal GetMaxYdotParameter(DesignSettings DesignSettings)
        {
            // IsPrintAreaExpansion is passed to GetAreaSizeMax, so the maximum height follows
            // whichever area size that flag selects. The printer's PrinterInfo and Area must be
            // set.
            return this.m_oPrinter.PrinterInfo.Area.GetAreaSizeMax(DesignSettings.PrintDetailSettings.IsPrintAreaExpansion).Height;
        }
        #endregion ユーティリティメソッド
        #region メッセージに関するメソッド
        /// <summary>
        /// エラーメッセージ表示依頼
        /// </summary>
        /// <param name="sCode">メッセージコード</param>
        protected void ShowError(string sCode)
        {
            // エラーメッセージ表示依頼
            if(Manager.Error != null)
            {
                // Does nothing when Manager.Error is null. Each message is tagged with the layout
                // name given to the constructor.
                Manager.Error.Add(sCode, m_sLayoutName);
            }
        }

        /// <summary>
        /// エラーメッセージ表示依頼
        /// </summary>
        /// <param name="sCode">メッセージコード</param>
        /// <param name="oArgs">文字列</param>
        protected void ShowError(string sCode, params object[] oArgs)
        {
            // エラーメッセージ表示依頼
            if (Manager.Error != null)
            {
                // Same as the single-argument overload, with the extra arguments passed through
                // unchanged.
                Manager.Error.Add(sCode, m_sLayoutName, oArgs);
            }
        }
        #endregion

        /// <summary>
        /// MLComponentPrintInfoに印刷件数を設定する。
        /// </summary>
        /// <param name="nResult">印刷件数</param>
        protected void SetMLComponentResult(int nResult)
        {
            // The count is stored only when MLComponentPrintInfo has been assigned; otherwise it
            // is dropped.
            if (this.IsMLComponent)
            {
                this.MLComponentPrintInfo.Result = nResult;
            }
        }
    }
}
