/*--------------------------------------------------------------------
  CreatePrinterCommandProc( BaseComandProc.cs ) 
--------------------------------------------------------------------*/
using System;
using System.Linq;
using System.Collections.Generic;

using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System.IO;

using System.IO.MemoryMappedFiles;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// コマンド作成クラス
    /// </summary>
    public partial class CreatePrinterCommandProc
    {
        /// <summary>
        /// 印刷用ボディーコマンドを作成する
        /// </summary>
        /// <param name="ObjectDataList">オブジェクトデータリスト</param>
        /// <param name="eCommandType">印刷用ベースコマンドタイプ</param>
        /// <param name="BaseCommand">印刷用ベースコマンドビルダー</param>
        /// <param name="BodyCommand">印刷用ボディーコマンドビルダー</param>
        /// <returns>実行結果</returns>
        private EnumResult CreateCommandFormat(List<string[]> ObjectDataList, EnumBaseCommandType eCommandType, bool bIsEndOfData, ref BaseCommandBuilder BaseCommand, ref BodyCommandBuilder BodyCommand)
        {
            // Both counts start at 1, so a layout without multiple placement runs the body loop
            // exactly once, at offset zero.
            int iHCount = 1;
            int iVCount = 1;
            int iSheetAll = 1;

            // The sheet height, in mm, is converted to dots with the printer's Dpm before
            // GetSheetAll turns it into the number of records one sheet can hold.
            if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
            {
                //高さ（mm）
                var iSheetHeight = TELRIVIA.MLV5.Common.Design.Library.MmToDot(m_oPrinter.PrinterInfo.Device.Dpm, m_oLayoutFile.DesignSettings.SheetSettings.SheetHeight);

                iSheetAll = m_oLayoutFile.DesignSettings.MultipleSettings.GetSheetAll(iSheetHeight);

                // Vertical placement: the outer loop (i) walks HorizontalNumber columns and the
                // inner loop (j) walks VerticalNumber rows. The offsets below then fill one column
                // top to bottom before moving right.
                if (m_oLayoutFile.DesignSettings.MultipleSettings.Orientation == EnumOrientation.Vertical)
                {
                    //縦印字機能 ＝【配置方向】が【縦】
                    //　＞垂直方向への機長
                    iVCount = m_oLayoutFile.DesignSettings.MultipleSettings.VerticalNumber;

                    //　＞水平方向への機長
                    iHCount = m_oLayoutFile.DesignSettings.MultipleSettings.HorizontalNumber;
                }
                else
                {
                    //横印字機能 ＝【配置方向】が【横】
                    iHCount = m_oLayoutFile.DesignSettings.MultipleSettings.VerticalNumber;

                    // Horizontal placement swaps the counts, so the inner loop runs along a row.
                    // With 2 vertical and 3 horizontal, the records go in 2 rows of 3, left to
                    // right.
                    iVCount = m_oLayoutFile.DesignSettings.MultipleSettings.HorizontalNumber;
                }
            }

            // More records than one sheet can hold is rejected. Without multiple placement
            // iSheetAll stays 1, so only a single record is accepted.
            if (ObjectDataList.Count > iSheetAll) 
                throw new ArgumentException();

            // The header and footer are built from one representative record. It is the first
            // record whose head and tail paste-layout values are both below 1, that is, a record
            // that is not a pasted layout.
            RecordHead oRecordHead = null;
            string[] oObjectDataByRecordHead = null;

            if (ObjectDataList.Count > 1)
            {
                //オブジェクトデータリスト２件以上ある場合
                foreach (var item in ObjectDataList)
                {
                    // RecordHead is parsed from each record's fields. The loop stops at the first
                    // match, so later plain records are ignored for header and footer.
                    RecordHead oTemp = new RecordHead(item);
                    if (oTemp.HeadLayout < 1 && oTemp.TailLayout < 1)
                    {
                        //頭 貼り付けレイアウト設定はOFF
                        // 後 貼り付けレイアウト設定はOFF
                        oRecordHead = oTemp;
                        oObjectDataByRecordHead = item;

                        //レコードヘッダー情報発見＝処理終了
                        break;
                    }
                }
            }

            // This fallback runs for a single record or when every record is a pasted layout. The
            // first record's head is then used, and an empty list makes First() throw
            // InvalidOperationException.
            if (oRecordHead == null)
            {
                //オブジェクトデータリスト1件の場合
                oRecordHead = new RecordHead(ObjectDataList.First());
                // The first record's fields are passed to the header and footer builders only if
                // it is itself a plain record. Otherwise they stay null unless the variable-label
                // rule below applies.
                if (oRecordHead.HeadLayout < 1 && oRecordHead.TailLayout < 1)
                {
                    oObjectDataByRecordHead = ObjectDataList.First();
                }

                //可変ラベルの場合＝オブジェクト情報は初回データから取得
                if (oObjectDataByRecordHead == null)
                {
                    // For a variable label, the object data comes from the first record even when
                    // it is a pasted layout.
                    if (m_oLayoutFile.DesignSettings.SheetSettings != null && m_oLayoutFile.DesignSettings.SheetSettings.IsVariableLabel)
                        oObjectDataByRecordHead = ObjectDataList.First();
                }
            }

            //印刷履歴：先頭レコードに設定（※印刷履歴は先頭のみ設定する前提）
            if (HasPrintHistoryHandler)
                this.PrintHistoryHandler.SeekRecord(oRecordHead.RecordNum);

            //ベースコマンドビルダー：ヘッダー部作成
            if (!BaseCommand.BuildHeaderCommand
            (GetCommandType(eCommandType, oRecordHead),
                oRecordHead.SortType,
                oRecordHead.CutType,
                m_oLayoutFile.DesignSettings,
                m_oPrintOperationSettings,
                oObjectDataByRecordHead,
                m_oLayoutFile.IsMLV5Layout()))
            {
                // A header failure returns before the body builder is cleared, so BodyCommand
                // still holds its previous contents.
                return EnumResult.Error;
            }

            // iObjectDataArrayPos is the index of the next record to place. It advances once per
            // filled position, across both loops.
            int iObjectDataArrayPos = 0;
            // Clearing the body commands and the SBPL cache keeps output from the previous call
            // from being sent again with this sheet.
            BodyCommand.ClearCommand();
            BodyCommand.ClearSBPLCacheDataList();

            for (int i = 0; i < iHCount; i++)
            {
                for (int j = 0; j < iVCount; j++)
                {
                    // The log handlers receive the position as (row-loop index j, column-loop
                    // index i), in that order.
                    if (HasTraceLogHandler)
                        this.TraceLogHandler.SetSheet(j, i);

                    if (HasWinFontLogHandler)
                        this.WinFontLogHandler.SetSheet(j, i);

                    // Once the records run out, the inner loop stops. The check after the inner
                    // loop then ends the outer loop, so a partly filled sheet leaves the remaining
                    // positions empty.
                    if (ObjectDataList == null || ObjectDataList.Count <= iObjectDataArrayPos)
                        break;

                    var ItemDataList = ObjectDataList[iObjectDataArrayPos];
                    RecordHead oItemRecordHead = new RecordHead(ItemDataList);

                    // Offsets are reset for each record, so without multiple placement every
                    // record is drawn at the origin.
                    BodyCommand.OffsetH = 0;
                    BodyCommand.OffsetV = 0;

                    if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
                    {
                        if (m_oLayoutFile.DesignSettings.MultipleSettings.Orientation == EnumOrientation.Vertical)
                        {
                            // Each step adds one sheet width plus one gap. For example, i = 2,
                            // SheetWidth 40 and GapWidth 5 give OffsetH = 2*40 + 2*5 = 90, in
                            // MultipleSettings units.
                            BodyCommand.OffsetH = i * m_oLayoutFile.DesignSettings.MultipleSettings.SheetWidth +
                                          i * m_oLayoutFile.DesignSettings.MultipleSettings.GapWidth;
                            BodyCommand.OffsetV = j * m_oLayoutFile.DesignSettings.MultipleSettings.SheetHeight +
                                          j * m_oLayoutFile.DesignSettings.MultipleSettings.GapHeight;
                        }
                        else
                        {
                            // In horizontal placement, the inner index j moves along the width and
                            // the outer index i moves down the height.
                            BodyCommand.OffsetH = j * m_oLayoutFile.DesignSettings.MultipleSettings.SheetWidth +
                                          j * m_oLayoutFile.DesignSettings.MultipleSettings.GapWidth;
                            BodyCommand.OffsetV = i * m_oLayoutFile.DesignSettings.MultipleSettings.SheetHeight +
                                          i * m_oLayoutFile.DesignSettings.MultipleSettings.GapHeight;
                        }
                    }

                    //印刷履歴：ボディー部情報を設定
                    if (HasPrintHistoryHandler)
                        this.PrintHistoryHandler.SeekRecord(oItemRecordHead.RecordNum);

                    //データ連結印刷処理用の情報取得
                    var eHeadTail = 0;
                    //データ連結印刷処理用の情報取得
                    if (oItemRecordHead.HeadLayout > 0)
                    {
                        //頭貼付レイアウト
                        eHeadTail = 1;
                    }
                    else  if (oItemRecordHead.TailLayout > 0)
                    {
                        //後貼付レイアウト
                        eHeadTail = 2;
                    }
                    else
                    {
                        //その他
                        eHeadTail = 0;
                    }
                    
                    //ボディーコマンド作成
                    if (!BuildBodyCommands(
                        eHeadTail,
                        ItemDataList,
                        GetCommandType(eCommandType, oItemRecordHead),
                        EnumSendTiming.Data,
                        ref BodyCommand))
                    {
                        // A body failure returns mid-sheet, so the records already added remain in
                        // BodyCommand.
                        return EnumResult.Error;
                    }

                    // The index moves only after a successful build, so it equals the number of
                    // records placed.
                    iObjectDataArrayPos++;
                }
                // This stops the outer loop when the inner loop broke because the data ran out.
                if (ObjectDataList == null || ObjectDataList.Count <= iObjectDataArrayPos)
                    break;
            }

            //印刷履歴：先頭レコードに設定（※印刷履歴は先頭のみ設定する前提）
            if (HasPrintHistoryHandler)
                this.PrintHistoryHandler.SeekRecord(oRecordHead.RecordNum);

            // The sheet-size setting goes into the footer unless the layout disables clearing the
            // sheet size.
            var bIsSheetSeting = !m_oLayoutFile.DesignSettings.PrintDetailSettings.IsDisabledClearingSheetSize;

            // A forced cut is requested only for the last block of data, and only when ejection
            // cut is enabled.
            var bIsForceCutPrint = bIsEndOfData && m_bIsEjectionCut;

            //フッター部作成
            if (!BaseCommand.BuildFooterCommand(
                 GetCommandType(eCommandType, oRecordHead),
                 oRecordHead.PrintQty,
                 oRecordHead.CutType,
                 oRecordHead.CutQty,
                 m_oLayoutFile.DesignSettings, m_oPrintOperationSettings, oObjectDataByRecordHead, bIsSheetSeting, bIsForceCutPrint, m_oLayoutFile.IsMLV5Layout()))
            {
                // The footer uses the representative record's print quantity and cut values, not
                // those of each placed record.
                return EnumResult.Error;
            }

            // OK means the header, every placed record and the footer were all built.
            return EnumResult.OK;
        }

        /// <summary>
        /// 背面設定の有無を判定
        /// </summary>
        /// <param name="oLayoutFile">対象レイアウトファイル</param>
        /// <returns>背面設定有:「>true」/背面設定無「>=false」</returns>
        private bool HasBackDesign(TELRIVIA.MLV5.Common.File.Data.MLFile oLayoutFile)
        {
            //背面設定
            if (oLayoutFile.DesignSettings.BackSettings != null && 　　　　　　　　　　
               oLayoutFile.DesignSettings.BackSettings.DesignObjects != null &&　　　　　
               oLayoutFile.DesignSettings.BackSettings.DesignObjects.Count >= 1)      　
            {
                //背面設定あり
                return true;
            }

            //背面設定なし
            return false;
        }


        #region プリンター連番 情報取得処理

        /// <summary>
        /// プリンター連番情報取得
        /// </summary>
        /// <param name="IsGlobal">グローバルフラグ</param>
        /// <param name="VariableList">変数リスト</param>
        /// <param name="SequencePrinterInfos">プリンター連番情報リスト</param>
        private void GetPrinterSequence(bool IsGlobal, ArrayOfVariable VariableList, ref List<SequencePrinterInfo> SequencePrinterInfos)
        {
            // ParentLength holds the length of the most recent non-child variable. PosChange holds
            // the total length of the children already passed under that parent.
            int ParentLength = 0;
            int PosChange = 0;

            EnumVariableReference eVariableRef;

            // Every SequencePrinterInfo built in this call gets the same reference kind, chosen by
            // IsGlobal.
            if (!IsGlobal)
            {
                eVariableRef = EnumVariableReference.Local;
            }
            else
            {
                eVariableRef = EnumVariableReference.Global;
            }

            // The order of the list matters: each child must follow its parent, because the
            // offsets are accumulated as the list is walked.
            foreach (VariableItem oItem in VariableList)
            {
                //親変数情報を取得する
                if (!oItem.IsChild)
                {
                    // A non-child variable starts a new parent, so its length becomes the base and
                    // the child offset returns to zero.
                    ParentLength = oItem.Length;

                    PosChange = 0;
                }

                //シーケンス
                if (oItem.Type == EnumVariableType.Sequence)
                {
                    //連続性を持った連番条件が設定されている
                    if (oItem.SequenceSettings.SequenceType == EnumSequenceType.Printer)
                    {
                        //シーケンスの開始位置（ 親要素の文字列長 - 位置変更用加算変数 - シーケンスの文字列長 ）
                        int iStartIndex = ParentLength - PosChange - oItem.Length;

                        // The start index is counted from the end of the parent. With parent
                        // length 10 and children of length 3 then 4, the first child starts at
                        // 10-0-3 = 7 and the second at 10-3-4 = 3. For a non-child sequence the
                        // start is 0.
                        SequencePrinterInfos.Add(new SequencePrinterInfo(oItem.Number, eVariableRef, oItem.Length,
                                                                         iStartIndex, oItem.SequenceSettings.SequencePrinterSettings));


                    }
                }

                //子ならシーケンスの位置変更用加算変数 + current
                if (oItem.IsChild)
                {
                    // The child's length is added after its own start index has been computed, so
                    // it shifts only the children that follow it.
                    PosChange += oItem.Length;
                }
            }
        }


        /// <summary>
        /// コマンド作成用にレイアウトオブジェクト用データを読み込む
        /// </summary>
        /// <param name="oReader">プリンタ登録の印刷情報</param>
        /// <param name="oObjectDataList">対象オブジェクトデータリスト</param>
        /// <returns>True:読込OK/False:読込NG</returns>
        private bool GetLayoutObjectDataForCreateCommand(MemoryMappedViewStream oReader, out List<string[]> oObjectDataList)
        {
            // A new list is created on every call, so the caller gets an empty list, not null,
            // when no data is left.
            oObjectDataList = new List<string[]>();

            // Without multiple placement, each call returns at most one record.
            if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple == false)
            {
                //多数個面付印字が無効の場合
                if (m_oRemainderOnCreateCommand != null)
                {
                    //コマンド作成時に、次データを参照した場合に返却するデータ有
                    oObjectDataList.Add(m_oRemainderOnCreateCommand);

                    //内部データはクリアする
                    m_oRemainderOnCreateCommand = null;

                    // A held-back record is returned before the stream is read again, so no record
                    // is skipped.
                    return true;
                }

                // false with an empty list tells the caller the stream has no more records.
                if (MemoryMappedStreamController.EndOfData(oReader))
                {
                    return false;
                }

                //印刷データ
                oObjectDataList.Add(MemoryMappedStreamController.ReadFields(oReader));
                return true;
            }
            else
            {
                //データ数の計算：シート印字数
                int iHeight = Design.Library.MmToDot(m_oPrinter.PrinterInfo.Device.Dpm, m_oLayoutFile.DesignSettings.SheetSettings.SheetHeight);

                // This is the same capacity that CreateCommandFormat checks, so a returned list
                // never exceeds that capacity.
                int iSheetAll = m_oLayoutFile.DesignSettings.MultipleSettings.GetSheetAll(iHeight);

                //面付印刷用
                int? iLastMultiSheetNumber = null;

                // A held-back record sets the group number, so the sheet continues with that
                // record's MultiSheetNumber.
                if (m_oRemainderOnCreateCommand != null)
                {
                    RecordHead oRecordHead = new RecordHead(m_oRemainderOnCreateCommand);
                    iLastMultiSheetNumber = oRecordHead.MultiSheetNumber;
                }

                for (int i = 0; i < iSheetAll; i++)
                {
                    // The held-back record can only be taken on the first pass, because it is
                    // cleared right after.
                    if (m_oRemainderOnCreateCommand != null)
                    {
                        //コマンド作成時に、次データを参照した場合に返却するデータ有
                        oObjectDataList.Add(m_oRemainderOnCreateCommand);

                        //内部データはクリアする
                        m_oRemainderOnCreateCommand = null;

                        continue;
                    }

                    // Reaching the end with records already collected still returns true, so the
                    // last partial sheet is printed. Only an empty result returns false.
                    if (MemoryMappedStreamController.EndOfData(oReader))
                    {
                        if (oObjectDataList != null && oObjectDataList.Count > 0)
                        {
                            return true; //印刷データ
                        }
                        else
                        {
                            return false; //終端判定
                        }
                    }

                    var aItems = MemoryMappedStreamController.ReadFields(oReader);

                    RecordHead oRecordHead = new RecordHead(aItems);

                    if (iLastMultiSheetNumber == null)
                    {
                        // With no held-back record, the first record read decides the group for
                        // this sheet.
                        iLastMultiSheetNumber = oRecordHead.MultiSheetNumber;
                    }

                    // A record from a different MultiSheetNumber ends the sheet early and is kept
                    // for the next call. For example, group numbers 1, 1, 2 with a capacity of 4
                    // return two records and keep the third.
                    if (!iLastMultiSheetNumber.Equals(oRecordHead.MultiSheetNumber))
                    {
                        m_oRemainderOnCreateCommand = aItems;
                        return true; //印刷データ
                    }

                    //印刷データ
                    oObjectDataList.Add(aItems);
                }

                // The sheet reached its capacity while every record shared one group number.
                return true;
            }
        }

        /// <summary>
        /// 最終印刷情報ファイル読み込み判定
        /// </summary>
        /// <param name="oReader">プリンタ登録の印刷情報</param>
        /// <returns>True:読込完了/False:継続読込</returns>
        private bool IsLastPrintData(MemoryMappedViewStream oReader)
        {
            // A held-back record means data remains even if the stream itself is exhausted, so
            // reading must continue.
            if (m_oRemainderOnCreateCommand != null)
            {
                //多数個面付印字でレコード情報を超過して次データを参照していたら
                return false;
            }

            //終了判定
            if (MemoryMappedStreamController.EndOfData(oReader))
            {
                // End of data is reported only when the stream is exhausted and nothing is held
                // back.
                return true;
            }
            return false;
        }

        /// <summary>
        /// フォームオーバレイ実施可否
        /// </summary>
        /// <returns>True：可能/False：不可能</returns>
        private bool IsExecuteFormOverLay()
        {
            //フォームオーバレイの機能が有効か
            if (!m_oPrinter.PrinterInfo.Print.FormOverlay)
            {
                // Each check that fails returns false at once. All of them must pass for form
                // overlay to run.
                return false;
            }

            //フォームオーバレイ設定が有効でない場合（OFF）
            if (!m_oPrintOperationSettings.OtherSettings.IsFormOverlay)
            {
                // This is the print-operation setting, separate from the printer capability
                // checked above.
                return false;
            }

            //レイアウト上に背面が存在するか
            if (m_oLayoutFile.DesignSettings.BackSettings != null &&
               m_oLayoutFile.DesignSettings.BackSettings.DesignObjects != null &&
                m_oLayoutFile.DesignSettings.BackSettings.DesignObjects.Count > 0)
            {
                // A layout with any back-design objects cannot use form overlay.
                return false;
            }

            //多面付がすでに動作している場合に実行不可
            if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
            {
                // Form overlay and multiple placement are mutually exclusive.
                return false;
            }

            // Only the objects returned by GetDesignObjects(false) are checked for overlay
            // eligibility.
            var DesignObjects = m_oLayoutFile.DesignSettings.GetDesignObjects(false);

            var FormOverLayCommandObjects = DesignObjects.Where(oItem => oItem.CanFormOverLay);
            // At least one object marked CanFormOverLay is needed for overlay to run.
            if (FormOverLayCommandObjects == null || FormOverLayCommandObjects.Count() < 1)
            {
                //フォームオーバレイ対象のオブジェクトが無い場合
                return false;
            }

            return true;
        }

        /// <summary>
        /// フォームオーバレイ対象オブジェクト存在の実施可否
        /// </summary>
        /// <returns>True：可能/False：不可能</returns>
        private bool CanFormOverlay()
        {
            // This applies the same printer, back-design and multiple-placement checks as
            // IsExecuteFormOverLay. It skips the operation setting and the check for eligible
            // objects.
            if (!m_oPrinter.PrinterInfo.Print.FormOverlay)
            {
                return false;
            }

            if (m_oLayoutFile.DesignSettings.BackSettings != null &&
                m_oLayoutFile.DesignSettings.BackSettings.DesignObjects != null &&
                 m_oLayoutFile.DesignSettings.BackSettings.DesignObjects.Count > 0)
            {
                return false;
            }

            if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// 貼付レイアウト用コマンドタイプ取得
        /// </summary>
        /// <param name="CurrentCommandType">指定されたコマンドタイプ</param>
        /// <param name="RecordHead">レコードに記載されているコマンドタイプ</param>
        /// <returns>使用するコマンドタイプ</returns>
        private EnumBaseCommandType GetCommandType(EnumBaseCommandType CurrentCommandType, RecordHead RecordHead)
        {
            //パラメータからコマンドタイプを取得
            EnumBaseCommandType eBaseCommandType = CurrentCommandType;

            //レコードからコマンドタイプ取得
            if (RecordHead.HeadLayout > 0 || RecordHead.TailLayout > 0)
            {
                //コマンドタイプ指定が標準時に、貼付レイアウト設定がされていたら
                if (eBaseCommandType == EnumBaseCommandType.Standard)
                {
                    // Each branch assigns the value already held, so the method always returns
                    // CurrentCommandType whatever the record's paste-layout values.
                    eBaseCommandType = EnumBaseCommandType.Standard;
                }
                else if (eBaseCommandType == EnumBaseCommandType.Expanded)
                {
                    eBaseCommandType = EnumBaseCommandType.Expanded;
                }
            }

            return eBaseCommandType;
        }
    }
}
