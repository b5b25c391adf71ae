/*
 * Edits a list of counter items bound from the data context into a grid. It validates their
 * values, re-sorts them when a column header asks, and offers a command to set the judge value of
 * the selected row. Validation and the judge-value command both use the Expansion and
 * ExpansionGlobal flags, which callers set beforehand: items whose IsGlobal is true use the global
 * flag, and the rest use the local one. A header request flows from grdView_RequestSort to Sort,
 * which turns the order into a direction, and then to SortExecute. SortExecute builds the ordered
 * list with LINQ and hands it to the collection's own Sort. Column widths are auto-fitted on the
 * grid's first load.
 */
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages
{
    /// <summary>
    /// counterエレメント設定リスト のユーザーコントロール
    /// </summary>
    public partial class SetCounter : LingualUserControl
    {
        /// <summary>
        /// While true, the next grid load auto-fits column widths. The load handler resets it to
        /// false, so setting it true again from outside requests one more fit.
        /// </summary>
        public bool m_bBestFit = true;

        #region コマンド
        /// <summary>
        /// 判定値設定実行コマンド
        /// </summary>
        public static RoutedCommand SetJudgeValueCommand = new RoutedCommand();
        #endregion

        /// <summary>
        /// SetCounter()
        /// </summary>
        public SetCounter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Expansion
        /// </summary>
        public bool Expansion
        {
            // Flag passed to sequence validation and to the judge-value setter; ShowMessageBox
            // uses it for items whose IsGlobal is false.
            get { return m_bExpansion; }
            set { m_bExpansion = value; }
        }
        private bool m_bExpansion = false;

        /// <summary>
        /// ExpansionGlobal
        /// </summary>
        public bool ExpansionGlobal
        {
            // Flag used instead of Expansion during validation for items whose IsGlobal is true.
            get { return m_bExpansionGlobal; }
            set { m_bExpansionGlobal = value; }
        }
        private bool m_bExpansionGlobal = false;


        
        /// <summary>
        /// MyData
        /// </summary>
        private ArrayOfCounterItem? MyData
        {
            get { return DataContext as ArrayOfCounterItem; }
        }


        /// <summary>
        /// メッセージボックスを表示する
        /// </summary>
        /// <returns></returns>
        public bool ShowMessageBox()
        {
            // Stops at the first item whose non-empty Value fails IsSequenceValue, warns using
            // that item's name, focuses its row and returns true. Empty values are not checked,
            // and false means every item passed. Needs a non-null data context.
            foreach (CounterItem oItem in MyData!)
            {
                if (!string.IsNullOrEmpty(oItem.Value))
                {
                    if (!oItem.VariableItem!.IsSequenceValue(oItem.Value!, (oItem.IsGlobal) ? m_bExpansionGlobal : m_bExpansion))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_Input, oItem.Name));//{0}の値が無効です。
                        grdView.SetGridFocus(oItem);
                        return true;
                    }
                }
            }
           
            return false;
        }


        /// <summary>
        /// Returns null when the grid reports no selection or the selected row is not a
        /// CounterItem.
        /// </summary>
        private CounterItem? GetSelectedCounterItem()
        {
            // 選択中の値が無い場合

            if (!grdView.GetSelectedItem(out object? oObj))
            {
                return null;
            }

                return oObj as CounterItem;
        }

        /// <summary>
        /// Maps grid column names to sort keys. Any unrecognised name, for example "colValue",
        /// falls back to Name.
        /// </summary>
        private EnumCounterListSortKey ColumnNameToSortKey(string sName)
        {
            switch (sName)
            {
                case "colName":
                    return EnumCounterListSortKey.Name;
                case "colType":
                    return EnumCounterListSortKey.Type;
                case "colReference":
                    return EnumCounterListSortKey.Reference;
                default:
                    return EnumCounterListSortKey.Name;
            }
        }


        /// <summary>
        /// Sort
        /// </summary>
        /// <param name="eOldOrder">前回の列ソート順</param>
        /// <param name="eOldKey">前回の列ソートキー</param>
        /// <param name="eNewOrder">今回の列ソート順</param>
        /// <param name="eNewKey">今回の列ソートキー</param>
        /// <returns></returns>
        public EnumResult Sort(EnumSortOrder eOldOrder, EnumCounterListSortKey eOldKey, EnumSortOrder eNewOrder, EnumCounterListSortKey eNewKey)
        {
            // A missing or empty list returns Error without showing any message.
            if (MyData == null || MyData.Count <= 0)
            {
                return EnumResult.Error;
            }

            bool bAscending = true;

            switch (eNewOrder)
            {
                // A request to clear sorting returns Error and leaves the current item order
                // untouched.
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

            // When the collection refuses the new order, the message it produced is shown as a
            // warning.
            if (!SortExecute(bAscending, eNewKey, out sMessage))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                return EnumResult.Error;
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// ソート実行処理
        /// </summary>
        /// <param name="bAscending"></param>
        /// <param name="eNewKey"></param>
        /// <param name="sMessage"></param>
        /// <returns></returns>
        private bool SortExecute(bool bAscending, EnumCounterListSortKey eNewKey, out string sMessage)
        {
            // Because bFlag starts true, an unrecognised key returns success with an empty message
            // and no reordering.
            sMessage = string.Empty;
            bool bFlag = true;

            switch (eNewKey)
            {
                case EnumCounterListSortKey.Name:
                    if (bAscending)
                    {

                        // LINQ orderby is a stable sort, so items with equal names keep their
                        // current relative order. The ordered copy is passed to MyData.Sort, which
                        // applies it and may return a failure message.
                        var w = from oItem in MyData!.AsEnumerable()
                                orderby oItem.Name
                                select oItem;

                        bFlag = MyData.Sort(w.ToList(), out sMessage);

                    }
                    else
                    {
                        // The descending order is also stable; ties keep their existing sequence
                        // rather than being reversed.
                        var w = from oItem in MyData!.AsEnumerable()
                                orderby oItem.Name descending
                                select oItem;

                        bFlag = MyData.Sort(w.ToList(), out sMessage);
                    }
                    break;

                case EnumCounterListSortKey.Type:
                    if (bAscending)
                    {
                        // Ordering uses the default comparer for the Type property's type.
                        var w = from oItem in MyData!.AsEnumerable()
                                orderby oItem.Type
                                select oItem;

                        bFlag = MyData.Sort(w.ToList(), out sMessage);

                    }
                    else
                    {
                        var w = from oItem in MyData!.AsEnumerable()
                                orderby oItem.Type descending
                                select oItem;

                        bFlag = MyData.Sort(w.ToList(), out sMessage);
                    }
                    break;

                case EnumCounterListSortKey.Reference:
                    if (bAscending)
                    {
                        // Same pattern keyed on Reference, using that property's default comparer.
                        var w = from oItem in MyData!.AsEnumerable()
                                orderby oItem.Reference
                                select oItem;

                        bFlag = MyData.Sort(w.ToList(), out sMessage);

                    }
                    else
                    {
                        var w = from oItem in MyData!.AsEnumerable()
                                orderby oItem.Reference descending
                                select oItem;

                        bFlag = MyData.Sort(w.ToList(), out sMessage);
                    }
                    break;

                default:
                    break;
            }
            return bFlag;
        }
        #region イベント
        /// <summary>
        /// LingualUserControl DataContextChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Rebinds the grid whenever the context changes. A context that is not an
            // ArrayOfCounterItem gives a null source and an empty grid.
            grdCtrl.ItemsSource = MyData;
        }

        /// <summary>
        /// グリッド ロードイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_bBestFit)
            {
                m_bBestFit = false;
                // 列幅自動調整
                grdView.BestFitColumns();
            }
        }

        /// <summary>
        /// グリッド 列ソート変更イベント
        /// </summary>
        /// <param name="eOldSortOrder">前回の列ソート順</param>
        /// <param name="oOldSortedColumn">前回の列グリッドカラム情報</param>
        /// <param name="eNewSortOrder">今回の列ソート順</param>
        /// <param name="oNewSortedColumn">今回の列グリッドカラム情報</param>
        private void grdView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn? oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn? oNewSortedColumn)
        {
            // Both keys default to Name. Each is replaced only when its order is not None and a
            // column was supplied.
            EnumCounterListSortKey eOldKey = EnumCounterListSortKey.Name;
            EnumCounterListSortKey eNewKey = EnumCounterListSortKey.Name;

            if (eOldSortOrder != EnumSortOrder.None && oOldSortedColumn != null)
            {
                eOldKey = ColumnNameToSortKey(oOldSortedColumn.Name);
            }

            if (eNewSortOrder != EnumSortOrder.None && oNewSortedColumn != null)
            {
                eNewKey = ColumnNameToSortKey(oNewSortedColumn.Name);
            }
            // Any sort failure is reported inside Sort through its warning. An empty list or a
            // None order returns Error silently.
            Sort(eOldSortOrder, eOldKey, eNewSortOrder, eNewKey);
        }


        /// <summary>
        /// 判定値設定コマンド 実行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetJudgeValueCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CounterItem? oItem = GetSelectedCounterItem();
            if (oItem == null)
            {
                //「判定値」「タイムスタンプ」「累算数値」「連番」が無効である場合、ボタンを押下できないので
                //ここは実行されないはずだが念のためブロックしておく
                return;
            }

            // Same condition that SetJudgeValueCommandCanExecute uses to enable the command,
            // checked again before acting.
            if (!oItem.CanJudgeValue)
            {
                return;
            }
            // The item is passed together with both current expansion flags.
            Manager.Print!.SetCounterJudgeValue(oItem, m_bExpansion, m_bExpansionGlobal);
        }

        /// <summary>
        /// 判定値設定コマンド チェック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetJudgeValueCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts disabled. It stays false before the control has loaded or when no counter row
            // is selected.
            e.CanExecute = false;

            if (IsLoaded)
            {
                CounterItem? oItem = GetSelectedCounterItem();
                if (oItem == null)
                {
                    return;
                }
                // The command is enabled exactly when the selected item reports CanJudgeValue.
                e.CanExecute = oItem.CanJudgeValue;
            }
        }
        #endregion
        /// <summary>
        /// 定数定義
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    /// <summary>
                    /// Format key whose {0} is filled with the invalid item's name in
                    /// ShowMessageBox.
                    /// </summary>
                    public const string W_Input = "MessageBoxText.W_Input";              //{0}の値が無効です。
                    public const string NullTextForReplace = "MessageBoxText.NullTextForReplace"; //{0}を置換中に(空の文字列)に変更しました。
                }
            }
        }
    }
}
