/*
 * Describes how labels are laid out when they are output repeatedly: whether repetition is on, the
 * layout direction and ordering, the width and height of each repeated sheet, the gaps between
 * sheets, the row and column counts, and two output flags. Lengths are integers whose scale
 * depends on a dots-per-mm value. The dpm constructor fills width and height through
 * Library.MmToDot, and ExchangeDpm rescales all four lengths when that value changes. The AutoCalc
 * methods derive a row count or a sheet height from a base height, and a sheet width from a base
 * width, using integer division with clamping. Setters notify only on a change.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// 連続出力設定値クラス
    /// </summary>
    [Serializable()]
    public class MultipleSettings : MLDataBase
    {
        #region static定数群

        /// <summary>
        /// 静的定数
        /// </summary>
        /// <remarks>
        /// アドレス、幅、高さ は 単位:mmm
        /// </remarks>
        public class Const
        {
            /// <summary>
            /// シート高
            /// </summary>
            /// <remarks>
            /// アドレス、幅、高さ は 単位:mmm
            /// </remarks>
            public struct SheetHeight
            {
                /// <summary>
                /// 最小値:1
                /// </summary>
                public const Int32 Min = 1;
            }

            /// <summary>
            /// シート幅
            /// </summary>
            /// <remarks>
            /// アドレス、幅、高さ は 単位:mmm
            /// </remarks>
            public struct SheetWidth
            {
                /// <summary>
                /// 最小値:1
                /// </summary>
                public const Int32 Min = 1;
            }

            /// <summary>
            /// 行数
            /// </summary>
            public struct VerticalNumber
            {
                /// <summary>
                /// 最小値:1
                /// </summary>
                public const Int32 Min = 1;

                /// <summary>
                /// 最大値:999行
                /// </summary>
                public const Int32 Max = 999;
            }

            /// <summary>
            /// 列数
            /// </summary>
            public struct HorizontalNumber
            {
                /// <summary>
                /// 最小値:1
                /// </summary>
                public const Int32 Min = 1;

                /// <summary>
                /// 最大値:999列
                /// </summary>
                public const Int32 Max = 999;
            }
        }

        #endregion


        #region プロパティ

        /// <summary>
        /// 連続可否
        /// </summary>
        /// <value>true:連続あり、false:連続なし</value>
        public bool IsMultiple
        {
            get { return this.m_bIsMultiple; }
            // Only an actual change is stored and reported. The notification name is a literal
            // string that matches the property.
            set { if (value != this.m_bIsMultiple) { this.m_bIsMultiple = value; NotifyPropertyChanged("IsMultiple"); } }
        }

        /// <summary>
        /// 配列方向
        /// </summary>
        /// <value>
        /// EnumOrientation：列方向/行方向を示す列挙
        /// </value>
        public EnumOrientation Orientation
        {
            get { return m_eOrientation; }
            set { if (value != this.m_eOrientation) { this.m_eOrientation = value; NotifyPropertyChanged("Orientation"); } }
        }

        /// <summary>
        /// 配列方向(方向・順序)（順序が異なり、方向が同じである場合は5パターン存在する。）
        /// </summary>
        /// <value>
        /// EnumArrangement：現在選択されている配列方向(方向・順序)
        /// </value>
        public EnumArrangement Arrangement
        {
            get { return m_eArangement; }
            set { if (value != this.m_eArangement) { this.m_eArangement = value; NotifyPropertyChanged("Arrangement"); } }
        }

        /// <summary>
        /// シート幅
        /// </summary>
        public Int32 SheetWidth
        {
            get { return m_nSheetWidth; }
            // Any value is stored as given. Const.SheetWidth.Min is 1, but a zero or negative
            // width is not rejected here.
            set { if (value != this.m_nSheetWidth) { this.m_nSheetWidth = value; NotifyPropertyChanged("SheetWidth"); } }
        }

        /// <summary>
        /// シート高
        /// </summary>
        public Int32 SheetHeight
        {
            get { return m_nSheetHeight; }
            // A zero height together with a zero GapHeight makes GetVerticalNumberAutoCalc return
            // 0 instead of dividing.
            set { if (value != this.m_nSheetHeight) { this.m_nSheetHeight = value; NotifyPropertyChanged("SheetHeight"); } }
        }

        /// <summary>
        /// 横送り（連続出力時のラベルの間隔）
        /// </summary>
        /// <value>
        /// mmm単位
        /// </value>
        public Int32 GapWidth
        {
            get { return m_nGapWidth; }
            // The horizontal gap between adjacent columns. GetSheetWidthAutoCalc subtracts it once
            // for each column after the first.
            set { if (value != m_nGapWidth) { m_nGapWidth = value; NotifyPropertyChanged("GapWidth"); } }
        }

        /// <summary>
        /// 縦送り（連続出力時のラベルの間隔）
        /// </summary>
        /// <value>
        /// mmm単位
        /// </value>
        public Int32 GapHeight
        {
            get { return m_nGapHeight; }
            // The vertical gap between rows. It appears in both the row-count and the sheet-height
            // calculations.
            set { if (value != this.m_nGapHeight) { this.m_nGapHeight = value; NotifyPropertyChanged("GapHeight"); } }
        }


        /// <summary>
        /// 連続出力時の行数
        /// </summary>
        public Int32 VerticalNumber
        {
            get { return this.m_nVerticalNumber; }
            // Const.VerticalNumber describes 1–999, but the setter stores any value. Zero rows
            // makes GetSheetHeightAutoCalc return 0.
            set { if (value != this.m_nVerticalNumber) { this.m_nVerticalNumber = value; NotifyPropertyChanged("VerticalNumber"); } }
        }

        /// <summary>
        /// 連続出力時の列数
        /// </summary>
        public Int32 HorizontalNumber
        {
            get { return m_nHorizontalNumber; }
            // Const.HorizontalNumber describes 1–999, but the setter stores any value. Zero
            // columns makes GetSheetWidthAutoCalc return 0.
            set { if (value != this.m_nHorizontalNumber) { this.m_nHorizontalNumber = value; NotifyPropertyChanged("HorizontalNumber"); } }
        }

        /// <summary>
        /// シートオブジェクトが複数ある時、シートオブジェクト単位で１シートにして出力するかのフラグ
        /// </summary>
        /// <value>true:１シートにして出力、false:従来通り</value>
        public bool IsSplitSheetPerItem
        {
            get { return this.m_bIsSplitSheetPerItem; }
            set { if (value != this.m_bIsSplitSheetPerItem) { this.m_bIsSplitSheetPerItem = value; NotifyPropertyChanged("IsSplitSheetPerItem"); } }
        }

        /// <summary>
        /// 先頭ラベルと末尾ラベルだけ別イメージ 定義：フラグ
        /// </summary>
        /// <value>別イメージ </value>
        public bool IsHeaderTailAnotherSheet
        {
            get { return this.m_bIsHeaderTailAnotherSheet; }
            set { if (value != this.m_bIsHeaderTailAnotherSheet) { this.m_bIsHeaderTailAnotherSheet = value; NotifyPropertyChanged("IsHeaderTailAnotherSheet"); } }
        }
        #endregion

        #region 変数
        /// <summary>
        /// 連続する可否
        /// </summary>
        private bool m_bIsMultiple;

        /// <summary>
        /// 配列方向
        /// </summary>
        private EnumOrientation m_eOrientation;

        /// <summary>
        /// 配列方向(方向・順序):現在選択されている配列方向
        /// </summary>
        private EnumArrangement m_eArangement;

        /// <summary>
        /// シート幅
        /// </summary>
        /// <value>
        /// mmm単位
        /// </value>
        private Int32 m_nSheetWidth = 80;

        /// <summary>
        /// シート高
        /// </summary>
        /// <value>
        /// mmm単位
        /// </value>
        private Int32 m_nSheetHeight = 80;

        /// <summary>
        /// 横送り（連続出力時のラベルの間隔）
        /// </summary>
        /// <value>
        /// mmm単位
        /// </value>
        private Int32 m_nGapWidth;

        /// <summary>
        /// 縦送り（連続出力時のラベルの間隔）
        /// </summary>
        private Int32 m_nGapHeight;

        /// <summary>
        /// 連続出力時の行数
        /// </summary>
        private Int32 m_nVerticalNumber = 1;

        /// <summary>
        /// 連続出力時の列数
        /// </summary>
        private Int32 m_nHorizontalNumber = 1;

        /// <summary>
        /// シートオブジェクトが複数の場合の１枚印刷フラグ
        /// </summary>
        private bool m_bIsSplitSheetPerItem;

        /// <summary>
        /// 先頭ラベルと末尾ラベルだけ別イメージ 定義：フラグ
        /// </summary>
        private bool m_bIsHeaderTailAnotherSheet;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public MultipleSettings()
        {
        }

        /// <summary>
        /// DPMを指定して初期化しなおします
        /// </summary>
        /// <param name="nDpm">Dpm</param>
        public MultipleSettings(double nDpm)
        {
            // シート幅の初期値：１０ミリ
            this.m_nSheetWidth = Library.MmToDot(nDpm, 10d);
            // シート高の初期値：１０ミリ
            this.m_nSheetHeight = Library.MmToDot(nDpm, 10d);
        }

        #endregion

        #region メソッド

        /// <summary>
        /// Dpmの変更に伴う各プロパティの値の変更
        /// </summary>
        /// <param name="nOldDpm">変更前のDpm</param>
        /// <param name="nNewDpm">新しいDpm</param>
        public virtual void ExchangeDpm(double nOldDpm, double nNewDpm)
        {
            // Each length goes through its property setter, so every one that actually changes
            // raises its own notification, in the order height, width, gap height, gap width. The
            // row and column counts are not lengths and are left alone.
            this.SheetHeight = Library.ExchangeDpm(this.SheetHeight, nOldDpm, nNewDpm);
            this.SheetWidth = Library.ExchangeDpm(this.SheetWidth, nOldDpm, nNewDpm);
            this.GapHeight = Library.ExchangeDpm(this.GapHeight, nOldDpm, nNewDpm);
            this.GapWidth = Library.ExchangeDpm(this.GapWidth, nOldDpm, nNewDpm);
        }

        /// <summary>
        /// 自分自身のクローンを取得します
        /// </summary>
        /// <returns>クローンオブジェクト</returns>
        public override object Clone()
        {
            // The object initializer writes the backing fields directly, so the copy is built
            // without notifications. All eleven fields are bools, ints or enums, so nothing is
            // shared with the original.
            return new MultipleSettings()
            {
                m_bIsMultiple = this.IsMultiple,
                m_eOrientation = this.Orientation,
                m_eArangement = this.Arrangement,
                m_nSheetWidth = this.SheetWidth,
                m_nSheetHeight = this.SheetHeight,
                m_nGapWidth = this.GapWidth,
                m_nGapHeight = this.GapHeight,
                m_nVerticalNumber = this.VerticalNumber,
                m_nHorizontalNumber = this.HorizontalNumber,
                m_bIsSplitSheetPerItem = this.IsSplitSheetPerItem,
                m_bIsHeaderTailAnotherSheet = this.IsHeaderTailAnotherSheet,
            };
        }
        
        /// <summary>
        /// シートの枚数の合計を取得します。
        /// </summary>
        /// <param name="nSheetHeight">調整対象のシート高</param>
        /// <returns>m_nVerticalNumber * m_nHorizontalNumber</returns>
        public int GetSheetAll(int nSheetHeight)
        {
            // 行　×　列
            return this.m_nVerticalNumber * this.m_nHorizontalNumber;
        }

        /// <summary>
        /// 自動計算を行った印刷サンプル上の行数を取得します
        /// </summary>
        /// <param name="nBaseSheetHeight">基本となるシートの高さ</param>
        /// <returns>印刷サンプル上の行数</returns>
        public int GetVerticalNumberAutoCalc(int nBaseSheetHeight)
        {
            // ０で割る可能性がある場合は、ゼロを返す
            if (SheetHeight == 0 && GapHeight == 0)
            {
                // The guard only catches the case where both values are zero. No row count can be
                // computed then, and 0 is the only result that falls outside 1–999.
                return 0;
            }

            // 基本シート高に縦送りを加え、（シート高＋縦送り）で割る
            int nResult = (nBaseSheetHeight + GapHeight) / (SheetHeight + GapHeight);

            // 結果が１以下の時は、１を返す
            // ※ 分数計算で値が０になる可能性があるが行数がゼロはありえないので１で返す
            if (nResult < 1)
            {
                // The division counts how many sheet-plus-gap steps fit, with the base height
                // given one extra gap because the last row needs none. For example, base 100,
                // sheet 20 and gap 5 give (100 + 5) / (20 + 5) = 4. A base of 10 with the same
                // sheet gives 15 / 25 = 0, which is raised to 1 here.
                nResult = 1;
            }

            // The upper limit of 999 equals Const.VerticalNumber.Max, so the result stays within
            // the documented row range.
            if (999 < nResult)
            {
                //もし999より大きい場合は999を返す
                nResult = 999;
            }

            return nResult;
        }

        /// <summary>
        /// 自動計算を行ったシートの高さを取得します。
        /// </summary>
        /// <param name="nBaseSheetHeight">基本となるシートの高さ</param>
        /// <returns>自動計算を行ったシートの高さ</returns>
        public int GetSheetHeightAutoCalc(int nBaseSheetHeight)
        {
            // With zero rows the formula would divide by zero, so 0 is returned as the height.
            if (VerticalNumber == 0)
            {
                // ０で割ることになるのでゼロを返す
                return 0;
            }

            //（レーベル長　- 縦送り*（行数-1））/行数
            int nResult = (nBaseSheetHeight - ((VerticalNumber - 1) * GapHeight)) / VerticalNumber;

            // 結果が０以下の時は、０を返す
            if (nResult < 0)
            {
                // The height is what remains after the gaps between rows, split evenly with
                // truncation. For example, base 100, 4 rows and gap 5 give (100 - 3 × 5) / 4 = 85
                // / 4 = 21, and feeding 21 back into GetVerticalNumberAutoCalc gives 105 / 26 = 4
                // rows. If the gaps alone exceed the base, as with 10 rows and gap 20 on base 100,
                // the result is (100 - 180) / 10 = -8, which becomes 0.
                nResult = 0;
            }

            return nResult;
        }

        /// <summary>
        /// 自動計算を行ったシートの幅を取得します。
        /// </summary>
        /// <param name="nBaseSheetWidth">基本となるシートの幅</param>
        /// <returns>自動計算を行ったシートの幅</returns>
        public int GetSheetWidthAutoCalc(int nBaseSheetWidth)
        {
            // With zero columns the formula would divide by zero, so 0 is returned as the width.
            if (HorizontalNumber == 0)
            {
                // ０で割ることになるのでゼロを返す
                return 0;
            }

            //（ラベル幅　- 横送り*（列数-1））/列数
            int nResult = (nBaseSheetWidth - ((HorizontalNumber - 1) * GapWidth)) / HorizontalNumber;

            // 結果が０以下の時は、０を返す
            if (nResult < 0)
            {
                // The width uses the same split across columns. For example, base 120, 3 columns
                // and gap 6 give (120 - 2 × 6) / 3 = 36. A negative result caused by oversized
                // gaps is returned as 0.
                nResult = 0;
            }

            return nResult;
        }
        #endregion
    }
}
