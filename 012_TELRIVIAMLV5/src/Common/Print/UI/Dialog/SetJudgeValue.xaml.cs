/*
 * Lets the user edit the judge values of one CounterItem in a grid, then checks them before
 * closing the window. The constructor binds the item as DataContext and shows its JudgeValueItems
 * in the grid. It also stores two expansion flags that decide which number range applies. A column
 * sort request passes through grdView_RequestSort, Sort and SortExecute, which reorders the same
 * collection by one of three judge value positions. grdView_ShownEditor limits how long the
 * entered text can be, from the digit lengths of the active range. OKCommandExecuted parses and
 * range-checks every non-blank value using the same expansion rule before it closes the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.Print.UI.Dialog
{
    /// <summary>
    /// SetJudgeValue.xaml の相互作用ロジック
    /// </summary>
    public partial class SetJudgeValue : ThemedWindowBase
    {
        #region 定数定義

        /// <summary>
        /// 定数定義クラス
        /// </summary>
        private class Const
        {
            /// <summary>
            /// リソースキー
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// ウィンドウ
                /// </summary>
                public struct Window
                {
                    /// <summary>
                    /// Resource key read through GetString in the constructor for the window
                    /// caption.
                    /// </summary>
                    public const string Title = "Window.Title";
                }

                /// <summary>
                /// メッセージ
                /// </summary>
                public struct MessageBoxText
                {
                    /// <summary>
                    /// Warning shown by OKCommandExecuted when a cell's text cannot be converted to
                    /// a number.
                    /// </summary>
                    public const string W_StartValueError = "MessageBoxText.W_StartValueError";
                }

                /// <summary>
                /// 項目名
                /// </summary>
                public struct ItemName
                {
                    /// <summary>
                    /// Item name passed to LibUI.ValidateNumber so its message names the field that
                    /// failed.
                    /// </summary>
                    public const string StartValue = "ItemName.StartValue";
                }
            }
        }
        #endregion

        /// <summary>
        /// When the expansion rule applies, values are parsed as long and checked against
        /// StartRangeExpansion/EndRangeExpansion; otherwise they are parsed as int and checked
        /// against StartRange/EndRange.
        /// </summary>
        private bool m_bExpansion = false;
        /// <summary>
        /// Only consulted when MyData.IsGlobal; for a global item both flags must be true for the
        /// expansion range to be used.
        /// </summary>
        private bool m_bExpansionGlobal = false;

        #region プライベートメンバーフィールド

        /// <summary>
        /// 初期化が必要かどうか
        /// </summary>
        public bool m_bBestFit = true;
        #endregion

        #region パブリックメンバーフィールド
        /// <summary>
        /// [OK]コマンド
        /// </summary>
        public static RoutedCommand OKCommand = new RoutedCommand();
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oParam">パラメータ</param>
        /// <param name="bExpansion">展開設定が有効になっているか</param>
        /// <param name="bExpansionGlobal">グローバルの展開設定が有効になっているか</param>
        public SetJudgeValue(CounterItem oParam, bool bExpansion, bool bExpansionGlobal)
        {
            // Must run first, because the lines after it use grdCtrl, which the XAML creates.
            InitializeComponent();

            // ウィンドウタイトル
            Title = GetString(Const.ResourceKeys.Window.Title);
            // MyData reads the item back from here, so every handler works on the object passed in
            // by the caller.
            DataContext = oParam;
            // The grid shows the very collection that SortExecute reorders and OKCommandExecuted
            // checks.
            grdCtrl.ItemsSource = oParam.JudgeValueItems;

            // HelpId is set only for these two application types; any other type keeps the default
            // HelpId, which btnHelp_Click passes on as is.
            switch (Manager.App.ApplicationType)
            {
                case Common.App.EnumApplicationType.MLPrint:
                    HelpId = "MLPrint_Dialog_Setting_SetJudgeValue";
                    break;
                case Common.App.EnumApplicationType.MLPresetPrint:
                    HelpId = "MLPresetPrint_Dialog_Setting_SetJudgeValue";
                    break;
            }

            // These flags are read later, each time an editor opens and when OK is pressed; they
            // are not changed after this point.
            m_bExpansion = bExpansion;
            m_bExpansionGlobal = bExpansionGlobal;
        }
        #endregion

        #region パブリックプロパティ

        /// <summary>
        /// カウンタ項目
        /// </summary>
        private CounterItem MyData
        {
            // Returns null when DataContext is not a CounterItem; Sort checks for this case before
            // it sorts.
            get
            {
                // DataContextを返す
                return DataContext as CounterItem;
            }
        }
        #endregion

        #region イベント処理

        #region 並び替え
        /// <summary>
        /// 列名に対応したソートキーを取得
        /// </summary>
        /// <param name="sName">列名</param>
        /// <returns>ソートキー</returns>
        private EnumJudgeValueListSortKey ColumnNameToSortKey(string sName)
        {
            // Column names come from the grid's column definitions, so renaming a column in XAML
            // changes which key it maps to; any name not listed falls back to Value1.
            switch (sName)
            {
                case "colJudgeValue1":
                    return EnumJudgeValueListSortKey.Value1;
                case "colJudgeValue2":
                    return EnumJudgeValueListSortKey.Value2;
                case "colJudgeValue3":
                    return EnumJudgeValueListSortKey.Value3;

                default:
                    return EnumJudgeValueListSortKey.Value1;
            }
        }

        /// <summary>
        /// 指定したキーで並び替え
        /// </summary>
        /// <param name="eOldOrder">以前の並び順</param>
        /// <param name="eOldKey">以前のキー</param>
        /// <param name="eNewOrder">新しい並び順</param>
        /// <param name="eNewKey">新しいキー</param>
        /// <returns>EnumResult</returns>
        public EnumResult Sort(EnumSortOrder eOldOrder, EnumJudgeValueListSortKey eOldKey, EnumSortOrder eNewOrder, EnumJudgeValueListSortKey eNewKey)
        {
            // Returns Error without a message when there is no data or no rows, so nothing is
            // shown to the user in that case.
            if (MyData == null || MyData.JudgeValueItems.Count <= 0)
            {
                return EnumResult.Error;
            }

            bool bAscending = true;

            // A None order means the sort was cleared; no reordering happens and Error is returned
            // without a message.
            switch (eNewOrder)
            {
                case EnumSortOrder.None:
                    return EnumResult.Error;

                case EnumSortOrder.Ascending:
                    bAscending = true;
                    break;

                case EnumSortOrder.Descending:
                    bAscending = false;
                    break;
            }

            string sMessage;
            // Only a failure reported by SortExecute produces a warning dialog, using the message
            // it returned.
            if (! this.SortExecute(bAscending, eNewKey, out sMessage))
            {
                // メッセージ表示
                MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                return EnumResult.Error;
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// 表示するデータを入れ替えます
        /// </summary>
        /// <param name="bAscending">昇順／降順</param>
        /// <param name="eNewKey">ソートキー</param>
        /// <param name="sMessage">エラーメッセージ</param>
        /// <returns>ソート処理結果(True：正常終了／False：異常終了)</returns>
        private bool SortExecute(bool bAscending, EnumJudgeValueListSortKey eNewKey, out string sMessage)
        {
            // Stays empty unless the collection's Sort sets it.
            sMessage = string.Empty;

            // Starts true, so a key not handled by the switch leaves the list unchanged and counts
            // as success.
            bool bRet = true;

            // The key selects the index into JudgeValue: Value1 to 0, Value2 to 1, Value3 to 2.
            switch (eNewKey)
            {
                case EnumJudgeValueListSortKey.Value1:
                    if (bAscending)
                    {
                        // LINQ orderby is a stable sort, so rows with equal values keep their
                        // current order. For example, first values 3, 1, 2 come out as 1, 2, 3.
                        // ToList runs the query in full before the collection is rewritten.
                        var oItems = from oItem
                                     in MyData.JudgeValueItems
                                     orderby oItem.JudgeValue[0] ascending
                                     select oItem;
                        bRet = MyData.JudgeValueItems.Sort(oItems.ToList(), out sMessage);
                    }
                    else
                    {
                        // Same as the ascending case with the order reversed, so 3, 1, 2 become 3,
                        // 2, 1.
                        var oItems = from oItem
                                     in MyData.JudgeValueItems
                                     orderby oItem.JudgeValue[0] descending
                                     select oItem;
                        bRet = MyData.JudgeValueItems.Sort(oItems.ToList(), out sMessage);
                    }
                    break;

                case EnumJudgeValueListSortKey.Value2:
                    if (bAscending)
                    {
                        // Same pattern as Value1, ordered by the second judge value.
                        var oItems = from oItem
                                     in MyData.JudgeValueItems
                                     orderby oItem.JudgeValue[1] ascending
                                     select oItem;
                        bRet = MyData.JudgeValueItems.Sort(oItems.ToList(), out sMessage);
                    }
                    else
                    {
                        var oItems = from oItem
                                     in MyData.JudgeValueItems
                                     orderby oItem.JudgeValue[1] descending
                                     select oItem;
                        bRet = MyData.JudgeValueItems.Sort(oItems.ToList(), out sMessage);
                    }
                    break;

                case EnumJudgeValueListSortKey.Value3:
                    if (bAscending)
                    {
                        // Same pattern as Value1, ordered by the third judge value.
                        var oItems = from oItem
                                     in MyData.JudgeValueItems
                                     orderby oItem.JudgeValue[2] ascending
                                     select oItem;
                        bRet = MyData.JudgeValueItems.Sort(oItems.ToList(), out sMessage);
                    }
                    else
                    {
                        var oItems = from oItem
                                     in MyData.JudgeValueItems
                                     orderby oItem.JudgeValue[2] descending
                                     select oItem;
                        bRet = MyData.JudgeValueItems.Sort(oItems.ToList(), out sMessage);
                    }
                    break;
            }
            return bRet;
        }
        #endregion

        /// <summary>
        /// グリッドのインスタンスが作られてアクティブになる際に発生するイベント
        /// フォーカスがグリッドに当たるので、ここでキー入力を受けられるようにする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            // 初回の場合、列幅を計算して調節する
            if (this.m_bBestFit)
            {
                // The flag is cleared so the columns are auto-sized only the first time the grid
                // loads; later loads keep the current widths.
                this.m_bBestFit = false;
                grdView.BestFitColumns();
            }

            // フォーカスをDataGridに設定する
            this.grdCtrl.Focus();
        }

        /// <summary>
        /// Raised by the grid view when a column header asks for a sort. If an order is None or a
        /// column is missing, its key stays Value1.
        /// </summary>
        private void grdView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            EnumJudgeValueListSortKey eOldKey = EnumJudgeValueListSortKey.Value1;
            EnumJudgeValueListSortKey eNewKey = EnumJudgeValueListSortKey.Value1;

            if (eOldSortOrder != EnumSortOrder.None && oOldSortedColumn != null)
            {
                eOldKey = this.ColumnNameToSortKey(oOldSortedColumn.Name);
            }

            if (eNewSortOrder != EnumSortOrder.None && oNewSortedColumn != null)
            {
                eNewKey = this.ColumnNameToSortKey(oNewSortedColumn.Name);
            }

            // The result is not used here, because Sort has already shown any warning that has a
            // message.
            Sort(eOldSortOrder, eOldKey, eNewSortOrder, eNewKey);
        }

        private void grdView_ShownEditor(object sender, EditorEventArgs e)
        {
            // Only the value column gets a length limit; other columns keep their editors
            // unchanged.
            if (!ReferenceEquals(e.Column, colValue))
            {
                return;
            }

            if (!(e.Editor is TextEdit))
            {
                return;
            }

            TextEdit oEditor = e.Editor as TextEdit;

            int iRangeStartLangth, iRangeEndLangth;
            // Base 10 lengths come from ToString. Any other base uses LibString conversions, so
            // the digit count is measured in that base.
            bool bDecimal = MyData.VariableItem.SequenceSettings.GetBase() == 10;
            bool bExpansion = this.m_bExpansion;

            // グローバル項目の場合、Dialogによる展開に対する動作設定を優先する
            if (MyData.IsGlobal)
            {
                // Same rule as in OKCommandExecuted; the two must match, so the length limit and
                // the validation apply to the same range.
                bExpansion = bExpansion && this.m_bExpansionGlobal;
            }

            if (bExpansion)
            {
                if (bDecimal)
                {
                    // Example: StartRangeExpansion 1 and EndRangeExpansion 99999 give lengths 1
                    // and 5.
                    iRangeStartLangth = MyData.VariableItem.SequenceSettings.SequenceLayoutSettings.StartRangeExpansion.ToString().Length;
                    iRangeEndLangth = MyData.VariableItem.SequenceSettings.SequenceLayoutSettings.EndRangeExpansion.ToString().Length;
                }
                else
                {
                    // The long overload is used because the expansion range is parsed as long when
                    // the values are checked.
                    iRangeStartLangth = LibString.LongToN(MyData.VariableItem.SequenceSettings.SequenceLayoutSettings.StartRangeExpansion, MyData.VariableItem.SequenceSettings.GetBase()).Length;
                    iRangeEndLangth = LibString.LongToN(MyData.VariableItem.SequenceSettings.SequenceLayoutSettings.EndRangeExpansion, MyData.VariableItem.SequenceSettings.GetBase()).Length;
                }
            }
            else
            {
                if (bDecimal)
                {
                    iRangeStartLangth = MyData.VariableItem.SequenceSettings.SequenceLayoutSettings.StartRange.ToString().Length;
                    iRangeEndLangth = MyData.VariableItem.SequenceSettings.SequenceLayoutSettings.EndRange.ToString().Length;
                }
                else
                {
                    // The int overload matches the Int32 parsing used for the normal range.
                    iRangeStartLangth = LibString.IntToN(MyData.VariableItem.SequenceSettings.SequenceLayoutSettings.StartRange, MyData.VariableItem.SequenceSettings.GetBase()).Length;
                    iRangeEndLangth = LibString.IntToN(MyData.VariableItem.SequenceSettings.SequenceLayoutSettings.EndRange, MyData.VariableItem.SequenceSettings.GetBase()).Length;
                }
            }

            // The longer of the two range texts sets the limit. With lengths 1 and 5, no more than
            // five characters can be typed, so no text can have more digits than the range end.
            oEditor.MaxLength = Math.Max(iRangeStartLangth, iRangeEndLangth);
        }
        #endregion

        #region コマンド
        /// <summary>
        /// [OK]コマンド
        /// </summary>
        /// <param name="sender">コマンドを実行するターゲット</param>
        /// <param name="e">イベントデータ</param>
        private void OKCommandExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            #region 入力チェック
            // Read once before the loop; each item is checked against these same bounds.
            SequenceLayoutSettings SequenceLayoutSettings = this.MyData.VariableItem.SequenceSettings.SequenceLayoutSettings;
            bool bDecimal = this.MyData.VariableItem.SequenceSettings.GetBase() == 10;

            // Stops at the first bad item, shows a warning, moves the grid focus to that row and
            // returns, leaving the dialog open.
            foreach (JudgeValueItem oItem in this.MyData.JudgeValueItems)
            {
                // 空欄は除外
                if (string.IsNullOrEmpty(oItem.Value))
                {
                    // A blank value is accepted without any check.
                    continue;
                }

                int iValue = 0;
                long lValue = 0;

                bool bExpansion = this.m_bExpansion;

                // グローバル項目の場合、Dialogによる展開に対する動作設定を優先する
                if (this.MyData.IsGlobal)
                {
                    bExpansion = bExpansion && this.m_bExpansionGlobal;
                }

                // いったん数値に変換
                try
                {
                    // Any exception from parsing is caught, including text with invalid digits or
                    // a value too large for the type (for example 3000000000 on the Int32 path).
                    // The user gets the start value warning and focus moves to the row.
                    if (bExpansion)
                    {
                        if (bDecimal)
                        {
                            lValue = Int64.Parse(oItem.Value);
                        }
                        else
                        {
                            lValue = LibString.NToLong(oItem.Value,
                                this.MyData.VariableItem.SequenceSettings.GetBase());
                        }
                    }
                    else
                    {
                        if (bDecimal)
                        {
                            iValue = Int32.Parse(oItem.Value);
                        }
                        else
                        {
                            iValue = LibString.NToInt(oItem.Value,
                                this.MyData.VariableItem.SequenceSettings.GetBase());
                        }
                    }
                }
                catch
                {
                    // メッセージ表示
                    MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_StartValueError));
                    // フォーカス移動
                    this.grdView.SetGridFocus(oItem);
                    // 処理を終了する
                    return;
                }

                string sMessage;
                EnumValidateResult eRet;

                // 数値チェック
                if (bExpansion)
                {
                    // The two null arguments are passed as given; the value must fall within
                    // StartRangeExpansion to EndRangeExpansion, and sMessage carries the text to
                    // show otherwise.
                    eRet = LibUI.ValidateNumber(lValue,
                        null,
                        null,
                        SequenceLayoutSettings.StartRangeExpansion,
                        SequenceLayoutSettings.EndRangeExpansion,
                        GetString(Const.ResourceKeys.ItemName.StartValue),
                        out sMessage);
                }
                else
                {
                    eRet = LibUI.ValidateNumber(iValue,
                        null,
                        null,
                        SequenceLayoutSettings.StartRange,
                        SequenceLayoutSettings.EndRange,
                        GetString(Const.ResourceKeys.ItemName.StartValue),
                        out sMessage);
                }

                // Any result other than OK rejects the value, using the message prepared by
                // ValidateNumber.
                if (eRet != EnumValidateResult.OK)
                {
                    // メッセージ表示
                    MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                    // フォーカス移動
                    this.grdView.SetGridFocus(oItem);
                    return;
                }
            }
            #endregion

            // OKな時の処理
            DialogResult = true;
            // Reached only when every non-blank value parsed and passed its range check;
            // DialogResult is set to true first so the caller sees the values accepted.
            Close();
        }

        /// <summary>
        /// [OK]コマンドが実行できるかどうかを決定
        /// </summary>
        /// <param name="sender">コマンドを実行するターゲット</param>
        /// <param name="e">イベントデータ</param>
        private void OKCommandCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // OK stays disabled until the window has loaded.
            e.CanExecute = false;

            if (this.IsLoaded)
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// [ヘルプ]ボタンクリック
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント発生時の引数</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // ヘルプウィンドウの表示
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (System.Exception oex)
            {
                // Any error from showing help is passed to HandleException instead of leaving this
                // handler.
                HandleException(oex, true);
            }
        }
        #endregion
    }
}
