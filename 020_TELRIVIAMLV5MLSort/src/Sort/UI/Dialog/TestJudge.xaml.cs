/*
 * Lets the user test the layout judge: on load, each valid judge item of the bound LayoutJudgeInfo
 * becomes one grid row, skipping any item whose sort object ID already has a row, and each judge
 * number's item length is stored in MaxLength1 to MaxLength5. TestJudgeCellTemplateSelector gives
 * the input cell of judge numbers 1 to 5 its own editing template. On Test Run, the entered values
 * are gathered by sort object ID and passed to JudgeLayout together with the open file's input
 * settings. The returned path is then opened and loaded, and its name is shown only when it is a
 * layout file; otherwise a not-found message is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.Sort.Data;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.MLSort.Sort.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;
    /// =================================================
    /// <summary>
    /// ・クラス概要    ：並び順ジャッジテスト画面クラス
    /// ※解説
    /// 　並び替えジャッジ設定で振り分け条件を設定したときに
    /// 　テストを行うためのパネルクラス。
    /// </summary>
    /// =================================================
    public partial class TestJudge : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {

        #region 定数

        class Const
        {

            /// <summary>
            /// リソースキー定数構造体
            /// </summary>
            public struct ResourceKeys
            {
                #region 格納枠定数

                /// <summary>
                /// 格納枠定数構造体
                /// </summary>
                public struct Window
                {
                    public const string Title = "Window.Title";
                }

                /// <summary>
                /// ジャッジメッセージ定数構造体
                /// </summary>
                public struct JudgeMessage
                {
                    public const string LayoutNotFound = "Judge.LayoutNotFound";
                }

                #endregion

                /// <summary>
                /// MessageBoxリスト定数構造体
                /// </summary>
                public struct MessageBoxText
                {
                    /// <summary>
                    /// テスト実行エラー
                    /// </summary>
                    public const string E_JudgeTest = "Message.E_JudgeTest";
                }
            }
        }

        #endregion

        //書き換え元の列Noごとに現レイアウトの書き換え可能最大数を記憶する変数
        public static readonly DependencyProperty MaxLength1Property = DependencyProperty.Register(nameof(MaxLength1), typeof(int), typeof(TestJudge), new PropertyMetadata());
        /// <summary>
        /// All five properties default to 0 until SetMaxLength writes the one that matches a judge
        /// number. Their setters are private, so outside code, such as bindings, can only read
        /// them.
        /// </summary>
        public static readonly DependencyProperty MaxLength2Property = DependencyProperty.Register(nameof(MaxLength2), typeof(int), typeof(TestJudge), new PropertyMetadata());
        public static readonly DependencyProperty MaxLength3Property = DependencyProperty.Register(nameof(MaxLength3), typeof(int), typeof(TestJudge), new PropertyMetadata());
        public static readonly DependencyProperty MaxLength4Property = DependencyProperty.Register(nameof(MaxLength4), typeof(int), typeof(TestJudge), new PropertyMetadata());
        public static readonly DependencyProperty MaxLength5Property = DependencyProperty.Register(nameof(MaxLength5), typeof(int), typeof(TestJudge), new PropertyMetadata());

        //グリッドで使用する格納用クラス
        private List<GridData> m_oGridList = new List<GridData>(5);

        #region コンストラクタ / デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TestJudge()
        {
            InitializeComponent();

            Title = GetString(Const.ResourceKeys.Window.Title);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// MyDataプロパティ
        /// </summary>
        private LayoutJudgeInfo MyData
        {
            get
            {
                // When DataContext is not a LayoutJudgeInfo, a new empty instance is returned on
                // every call, so Loaded then builds no rows and a test run returns early.
                return this.DataContext as TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeInfo ?? new TELRIVIA.MLV5.Common.Sort.Data.LayoutJudgeInfo();
            }
        }

        /// <summary>
        /// プロパティ MaxLength1
        /// </summary>
        public int MaxLength1
        {
            get { return (int)GetValue(MaxLength1Property); }
            private set { SetValue(MaxLength1Property, value); }

        }

        /// <summary>
        /// プロパティ MaxLength2
        /// </summary>
        public int MaxLength2
        {
            get { return (int)GetValue(MaxLength2Property); }
            private set { SetValue(MaxLength2Property, value); }

        }

        /// <summary>
        /// プロパティ MaxLength3
        /// </summary>
        public int MaxLength3
        {
            get { return (int)GetValue(MaxLength3Property); }
            private set { SetValue(MaxLength3Property, value); }

        }

        /// <summary>
        /// プロパティ MaxLength4
        /// </summary>
        public int MaxLength4
        {
            get { return (int)GetValue(MaxLength4Property); }
            private set { SetValue(MaxLength4Property, value); }

        }

        /// <summary>
        /// プロパティ MaxLength5
        /// </summary>
        public int MaxLength5
        {
            get { return (int)GetValue(MaxLength5Property); }
            private set { SetValue(MaxLength5Property, value); }

        }


        #endregion

        #region イベント処理

        /// ---------------------------------------------
        /// <summary>
        /// ・処理概要   ：画面ロード
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントパラメータ</param>
        /// ---------------------------------------------
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Holds the judge number of the current item; it is only read inside the if block,
            // where it is set first.
            int nIndex = 0;

            foreach (JudgeItem oItem in MyData.JudgeItems)
            {
                // A row is added only for a valid item whose sort object ID is not yet in the grid
                // list. For example, two valid items sharing an ID give one row, for the first.
                // Rows whose ID is null or empty never match, so items with an empty ID are not
                // deduplicated by this check.
                if (oItem.IsValid &&
                    (m_oGridList.Where(oGridData => oGridData != null && oGridData.JudgeItem != null &&
                    !string.IsNullOrEmpty(oGridData.JudgeItem.SortObjectID) && oGridData.JudgeItem.SortObjectID == oItem.SortObjectID)?.Count() ?? 0) <= 0)
                {
                    //入力値グリッドの1行を作る前にJudgeItemsのどこのデータか確認しておく
                    nIndex = MyData.JudgeItems.JudgeNoOf(oItem);

                    // The judge number is stored on the row so that the template selector can pick
                    // the matching editor for it.
                    this.m_oGridList.Add(new GridData() { JudgeItem = oItem, JudgeItemNo = nIndex });

                    //列Noごとに入力可能最大桁数を計算する
                    this.SetMaxLength(nIndex, oItem.Length);
                }
            }

            // Bound only after the list is complete, because the plain List raises no change
            // notifications that the grid could follow.
            this.dxgGrid.ItemsSource = this.m_oGridList;
        }

        /// ---------------------------------------------
        /// <summary>
        /// ・処理概要   ：閉じるボタン押下
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントパラメータ</param>
        /// ---------------------------------------------
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// ---------------------------------------------
        /// <summary>
        /// ・処理概要   ：テスト実行ボタン押下
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントパラメータ</param>
        /// ---------------------------------------------
        private void btnTestRun_Click(object sender, RoutedEventArgs e)
        {
            // The current cursor is saved so that the finally block can restore it on every exit
            // path, including the early return and the exception path.
            Cursor oCursor = this.Cursor;

            this.Cursor = Cursors.Wait;

            try
            {
                // Focus moves to the window before the row values are read.
                this.Focus();

                //入力されている値をリストにする
                SortedList<string, string> slInputValue = new SortedList<string, string>();
                string sFullPath = string.Empty;

                foreach (GridData oGridData in m_oGridList)
                {
                    // Only the first valid row for each sort object ID supplies a value; later
                    // rows with the same ID are skipped, because Add on an existing key would
                    // throw. The value is taken as entered and may be null when the cell was never
                    // edited.
                    if (oGridData.JudgeItem.IsValid && !slInputValue.ContainsKey(oGridData.JudgeItem.SortObjectID))
                    {
                        slInputValue.Add(oGridData.JudgeItem.SortObjectID, oGridData.InputValue);
                    }
                }

                // With no valid rows there is nothing to judge, and the result text keeps whatever
                // it showed before.
                if (slInputValue.Count == 0)
                {
                    return;
                }

                // The judge input info is built from the input objects of the file currently held
                // by the manager, so the test judges against those settings.
                SortedList<string, int> slJudgeInputInfos =
                    Common.Input.Library.CreateJudgeInputInfos(Manager.File.MLFile.InputSettings.InputObjects);

                // JudgeLayout reports through bResult whether a layout was chosen, and gives its
                // path through sFullPath.
                bool bResult = this.MyData.JudgeLayout(new MLEdit(Manager.File.CodePageName), slJudgeInputInfos, slInputValue,
                    out sFullPath);

                //該当レイアウトが作成されているかチェック
                if (bResult)
                {
                    // The chosen path must still open as an ML file. A null stream, a failed load,
                    // or a file type other than Layout all clear bResult, so the not-found message
                    // is shown. The stream is disposed once the check is done.
                    using (var fsMlBin = Library.OpenMLFile(sFullPath, EnumOpenMode.Edit, out string sErrFileName))
                    {
                        if (fsMlBin == null)
                        {
                            bResult = false;
                        }

                        if (bResult)
                        {
                            var oMlFile = Library.LoadMLFile(fsMlBin, out sErrFileName);

                            if (oMlFile == null)
                            {
                                bResult = false;
                            }
                            else
                            {
                                if (oMlFile.FileType != EnumFileType.Layout)
                                {
                                    bResult = false;
                                }
                            }
                        }
                    }
                }

                if (bResult)
                {
                    // For example, a returned path ending in "Sales.xyz" shows "Sales".
                    txtResult.Text = System.IO.Path.GetFileNameWithoutExtension(sFullPath);
                }
                else
                {
                    txtResult.Text = GetString(Const.ResourceKeys.JudgeMessage.LayoutNotFound);
                }
            }
            catch (Exception ex)
            {
                //処理を中止
                this.HandleException(Const.ResourceKeys.MessageBoxText.E_JudgeTest, ex, true);
            }
            finally
            {
                this.Cursor = oCursor;
            }
        }

        /// ---------------------------------------------
        /// <summary>
        /// ・処理概要   ：ヘルプボタン押下
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントパラメータ</param>
        /// ---------------------------------------------
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }

        #endregion


        #region メソッド

        /// ------------------------------------------------
        /// <summary>
        /// ・処理概要   ：入力可能最大桁数を記憶する
        /// </summary>
        /// <param name="nJudgeItemNo">ジャッジ番号</param>
        /// <param name="nMaxLength">入力可能最大桁数</param>
        /// ------------------------------------------------
        private void SetMaxLength(int nJudgeItemNo, int nMaxLength)
        {
            // Only judge numbers 1 to 5 are stored; any other number is ignored, so its length is
            // not recorded in any property.
            switch (nJudgeItemNo)
            {
                case 1:
                    this.MaxLength1 = nMaxLength;
                    break;
                case 2:
                    this.MaxLength2 = nMaxLength;
                    break;
                case 3:
                    this.MaxLength3 = nMaxLength;
                    break;
                case 4:
                    this.MaxLength4 = nMaxLength;
                    break;
                case 5:
                    this.MaxLength5 = nMaxLength;
                    break;
            }
        }
        #endregion
    }
    ///-------------------------------------------------------------
    /// <summary>
    /// パネルデータのグリッド表示用クラス
    /// </summary>
    ///-------------------------------------------------------------
    public class GridData
    {
        /// <summary>
        /// 名前
        /// </summary>
        public string Name
        {
            // Returns an empty string when no judge item is attached, so the grid never receives
            // null for this column.
            get
            {
                if (JudgeItem != null)
                {
                    return JudgeItem.Name;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 入力された値。
        /// </summary>
        public string InputValue
        {
            get;
            set;
        }

        /// <summary>
        /// ジャッジアイテムの番号。
        /// </summary>
        public int JudgeItemNo
        {
            // This is the judge number from JudgeNoOf, not the row's position in the grid, and it
            // drives both SetMaxLength and the template choice.
            get;
            set;
        }

        /// <summary>
        /// ジャッジアイテム
        /// </summary>
        public JudgeItem JudgeItem
        {
            get;
            set;
        }
    }

    ///-------------------------------------------------------------
    /// <summary>
    /// 入力値列を編集するテンプレートセレクター
    /// </summary>
    ///-------------------------------------------------------------
    public class TestJudgeCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Only the InputValue cell of a row whose judge item is valid becomes editable, using the
        /// resource keyed EditValue1 to EditValue5 by judge number. Any other judge number, column
        /// or row gets NoneEdit, and null is returned when the item is not an EditGridCellData or
        /// the container is not a FrameworkElement.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is EditGridCellData data &&
                container is FrameworkElement element)
            {
                // This reads JudgeItem without a null check; rows built in Loaded always have one.
                if (data.RowData.Row is GridData oGridData && data.Column.FieldName == nameof(GridData.InputValue) && oGridData.JudgeItem.IsValid)
                {
                    switch (oGridData.JudgeItemNo)
                    {
                        case 1:
                            {
                                return element.TryFindResource("EditValue1") as DataTemplate;
                            }
                        case 2:
                            {
                                return element.TryFindResource("EditValue2") as DataTemplate;
                            }
                        case 3:
                            {
                                return element.TryFindResource("EditValue3") as DataTemplate;
                            }
                        case 4:
                            {
                                return element.TryFindResource("EditValue4") as DataTemplate;
                            }
                        case 5:
                            {
                                return element.TryFindResource("EditValue5") as DataTemplate;
                            }
                        default:
                            {
                                return element.TryFindResource("NoneEdit") as DataTemplate;
                            }
                    }
                }
                else
                {
                    return element.TryFindResource("NoneEdit") as DataTemplate;
                }
            }

            return null;
        }
    }
}
