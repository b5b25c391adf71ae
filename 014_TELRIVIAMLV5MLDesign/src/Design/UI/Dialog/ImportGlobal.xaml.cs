/*
 * Shows a dialog that lists front and back design objects using global resources, lets the user
 * tick the ones to move into the global file, and runs that move on OK. The constructor fills
 * m_oDesignList through AppendItem, which uses CreateGlobalInfoString for each row's summary and
 * IsSelected to pre-tick objects. The grid's check column reads and writes DesignItem.IsChecked by
 * hand. OkCommandExecuted gathers resources from all ticked objects, validates them with an
 * ImportInformation dry run, asks about name clashes, then runs the import and refreshes the
 * design.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 大域同梱画面
    /// </summary>
    public partial class ImportGlobal : ThemedWindowBase
    {
        #region Constパラメータ
        /// <summary>
        /// Const定義
        /// </summary>
        private class Const
        {

            /// <summary>
            /// Keys passed to GetString. All except Separator name format strings that
            /// string.Format fills with a single name.
            /// </summary>
            public struct ResourceKeys
            {
                public struct DisplayItem
                {
                    public const string Separator = "DisplayItem.Separator";
                    public const string Graphic = "DisplayItem.Graphic";
                    public const string CheckTable = "DisplayItem.CheckTable";
                    public const string Variable = "DisplayItem.Variable";
                    public const string Table = "DisplayItem.Table";
                    public const string InputGraphicVariable = "DisplayItem.InputGraphicVariable";
                }
            }

        }
        #endregion

        #region ローカルクラス
        /// <summary>
        /// デザイン同梱画面用のデータクラス
        /// </summary>
        private class DesignItem
        {
            // 選択状態
            private bool m_IsChecked;

            /// <summary>
            /// The flag lives only in this object. The grid reads and writes it through the unbound
            /// check column, and the OK command counts the rows where it is true.
            /// </summary>
            public bool IsChecked
            {
                get { return m_IsChecked; }
                set
                {
                    m_IsChecked = value;
                }
            }

            /// <summary>
            /// デザイン名
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// 同梱情報
            /// </summary>
            public string Global { get; set; }

            /// <summary>
            /// デザインオブジェクト
            /// </summary>
            public DesignObject DesignObject { get; set; }
        }

        /// <summary>
        /// 変数番号比較用クラス
        /// </summary>
        private class VariableNumberComparer : IEqualityComparer<VariableNumber>
        {
            /// <summary>
            /// Defers to VariableNumber's own Equals and GetHashCode, so Distinct merges only the
            /// numbers that the type itself treats as equal.
            /// </summary>
            public bool Equals(VariableNumber x, VariableNumber y)
            {
                return x.Equals(y);
            }

            public int GetHashCode(VariableNumber obj)
            {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// 大域チェック表比較用クラス
        /// </summary>
        private class GlobalCheckTableKeyComparer : IEqualityComparer<GlobalCheckTableKey>
        {
            /// <summary>
            /// Two keys match only when both TableName and FileName are equal; for example, the
            /// same table name in two different files stays as two entries.
            /// </summary>
            public bool Equals(GlobalCheckTableKey x, GlobalCheckTableKey y)
            {
                if (x.TableName == y.TableName && x.FileName == y.FileName)
                {
                    return true;
                }
                return false;
            }

            public int GetHashCode(GlobalCheckTableKey obj)
            {
                return obj.GetHashCode();
            }
        }
        #endregion

        #region メンバ変数
        // デザイン同梱画面用の一覧
        private List<DesignItem> m_oDesignList = new List<DesignItem>();
        #endregion

        #region コマンド
        /// <summary>
        /// OK押下時コマンド
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();
        #endregion

        #region Constructor
        public ImportGlobal()
        {
            InitializeComponent();
           
            this.Title = GetString("Window.Title");

            // 一覧初期化
            m_oDesignList.Clear();

            // Front settings are added before back settings, so front objects appear first in the
            // grid; AppendItem leaves out objects with no global information.
            AppendItem(Manager.Design.Settings.FrontSettings.DesignObjects);
            AppendItem(Manager.Design.Settings.BackSettings.DesignObjects);

            // DesignItem raises no change notification, so later bulk flag changes reach the grid
            // by bracketing them with BeginDataUpdate and EndDataUpdate.
            this.grdDesign.ItemsSource = this.m_oDesignList;
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// 指定した配列からデザイン同梱用の一覧を作成する
        /// </summary>
        /// <param name="oArrayOfDesignObject">配列</param>
        private void AppendItem(ArrayOfDesignObject oArrayOfDesignObject)
        {
            foreach (DesignObject n in oArrayOfDesignObject)
            {
                // An empty string means the object uses nothing that would move to the global
                // file, and such an object gets no row.
                String strGlobalInfo = CreateGlobalInfoString(n);

                if (!String.IsNullOrEmpty(strGlobalInfo))
                {
                    DesignItem oItem = new DesignItem();

                    // Pre-ticks the row when the object is currently selected in either design
                    // view.
                    oItem.IsChecked = IsSelected(n);
                    oItem.Name = n.Name;
                    oItem.Global = strGlobalInfo;
                    oItem.DesignObject = n;

                    this.m_oDesignList.Add(oItem);
                }
            }
        }

        /// <summary>
        /// 指定したデザインオブジェクトが選択されているかを取得する
        /// </summary>
        /// <param name="oDesignObject">デザインオブジェクト</param>
        private bool IsSelected(DesignObject oDesignObject)
        {
            // True if the object is in the selected set of the front view, the back view or both;
            // each view is consulted only when its HasFront or HasBack flag is set.
            bool bSelected = false;

            // 表面または裏面で選択中ならば、チェックオン
            if (Manager.Design.HasFront)
            {
                if (Manager.Design.DesignFrontView.ViewModel.SelectedObjects.Contains(oDesignObject))
                {
                    bSelected = true;
                }
            }

            if (Manager.Design.HasBack)
            {
                if (Manager.Design.DesignBackView.ViewModel.SelectedObjects.Contains(oDesignObject))
                {
                    bSelected = true;
                }
            }

            return bSelected;
        }

        /// <summary>
        /// 指定したデザインオブジェクトの同梱ファイル情報を表示文字列として取得する
        /// </summary>
        /// <param name="oDesignObject">デザインオブジェクト</param>
        private string CreateGlobalInfoString(DesignObject oDesignObject)
        {
            // Collects one display string for each global resource the object touches, then joins
            // them with the Separator resource after removing duplicate strings. With nothing
            // collected it returns string.Empty, which AppendItem treats as no row.
            string strResult = string.Empty;

            // 大域変数
            List<string> oStrs = new List<string>();
            // Duplicates are removed before formatting, so a variable referenced several times by
            // the object is looked up and listed once.
            List<VariableNumber> oGlobalVariableNumbers = oDesignObject.GetGlobalVariableNumbers().Distinct(new VariableNumberComparer()).ToList();

            foreach (VariableNumber oVariableNumber in oGlobalVariableNumbers)
            {
                this.FormatGlobalVariableString(oVariableNumber, ref oStrs);
            }

            // 局所変数
            List<VariableNumber> oLocalVariableNumbers = oDesignObject.GetLocalVariableNumbers().Distinct(new VariableNumberComparer()).ToList();

            // Only graphics add extra entries. A call graphic with a global call type lists its
            // call name. An input graphic bound to a global variable lists that variable when its
            // input type is graphic and its graphic type is global.
            if (oDesignObject.ObjectType == EnumObjectType.Graphic)
            {
                var oGraphic = oDesignObject as Common.Design.Data.Graphic;

                if (oGraphic != null)
                {
                    // 処理連携図形の同梱先情報を作成する
                    if (oGraphic.GraphicType == TELRIVIA.MLV5.Common.Design.EnumGraphicType.Call &&
                        oGraphic.CallType == EnumCallType.Global)
                    {
                        this.FormatCallNameString(oGraphic, ref oStrs);
                    }
                    else if (oGraphic.GraphicType == TELRIVIA.MLV5.Common.Design.EnumGraphicType.Input) // ユーザ入力図形で指定した配置設定変数を大域へ同梱する場合
                    {
                        VariableItem oItem;
                        // The && short-circuits, so the variable lookup runs only for global
                        // references, and oItem is read only when GetVariable returned true.
                        if (oGraphic.VariableReference == EnumVariableReference.Global
                            && Manager.Variable.GetVariable(oGraphic.VariableNumber, out oItem))
                        {
                            // 入力で配置設定
                            if (oItem.Type == EnumVariableType.Input
                                && oItem.InputSettings.InputType == EnumVariableInputType.Graphic
                                && oItem.InputSettings.GraphicType == TELRIVIA.MLV5.Common.Variable.EnumGraphicType.Global)
                            {
                                string strFmt = this.GetString(Const.ResourceKeys.DisplayItem.InputGraphicVariable);
                                oStrs.Add(string.Format(strFmt, oItem.Name));
                            }
                        }
                    }
                }
            }

            // 大域チェック表
            List<string> oCheckTableFileNames = new List<string>();
            // oCheckTableFileNames stays empty and fills the third ChangeTarget argument, where
            // OkCommandExecuted passes the collected call names; here call graphics are listed
            // through FormatCallNameString.
            List<GlobalCheckTableKey> oDistinctGlobalCheckTableNames = oDesignObject.GetGlobalCheckTableNames();

            ImportInformation oImportInfo = new ImportInformation();
            string strErrorMessage;

            // 大域ファイルへ移行する場合、元デザインで使用されているチェック表や印刷表などはすべて移行される。
            // そのため、実際に移行処理は行わず、移行対象情報のみ作成する
            if (oImportInfo.ChangeTarget(oGlobalVariableNumbers, oLocalVariableNumbers, oCheckTableFileNames, oDistinctGlobalCheckTableNames, out strErrorMessage))
            {
                if (oImportInfo.HasTable)
                {
                    foreach (ImportTableInfo oInfo in oImportInfo.ImportTableInfos)
                    {
                        // The format string is fetched once per entry and filled with the name of
                        // the global table.
                        string strFmt = this.GetString(Const.ResourceKeys.DisplayItem.Table);
                        oStrs.Add(string.Format(strFmt, oInfo.Global.Name));
                    }
                }

                if (oImportInfo.HasCheckTable)
                {
                    foreach (ImportCheckTableInfo oInfo in oImportInfo.ImportCheckTableInfos)
                    {
                        string strFmt = this.GetString(Const.ResourceKeys.DisplayItem.CheckTable);
                        oStrs.Add(string.Format(strFmt, oInfo.Global.Name));
                    }
                }
            }

            if (oStrs.Count > 0)
            {
                // Distinct works on the formatted text; for example, two global tables with the
                // same name yield one entry, and a variable plus a table give two strings with one
                // separator between them.
                strResult = string.Join(this.GetString(Const.ResourceKeys.DisplayItem.Separator), oStrs.Distinct());
            }

            return strResult;
        }

        /// <summary>
        /// 指定したグラフィックの処理連携図形同梱先情報を設定する
        /// </summary>
        /// <param name="oGraphic">グラフィック</param>
        /// <param name="oStrings">同梱先情報格納先</param>
        private void FormatCallNameString(Common.Design.Data.Graphic oGraphic, ref List<string> oStrings)
        {
            // Adds nothing when the graphic or the list is null or the call name is empty, so such
            // a call graphic alone does not give the object a row.
            if (oGraphic != null &&
                !String.IsNullOrEmpty(oGraphic.CallName) &&
                oStrings != null)
            {
                string str = this.GetString(Const.ResourceKeys.DisplayItem.Graphic);
                oStrings.Add(string.Format(str, oGraphic.CallName));
            }
        }

        /// <summary>
        /// 指定した変数番号の大域変数情報を設定する
        /// </summary>
        /// <param name="oVariableNumber">大域変数番号</param>
        /// <param name="oStrings">同梱先情報格納先</param>
        private void FormatGlobalVariableString(VariableNumber oVariableNumber, ref List<string> oStrings)
        {
            // Looks the number up among the global file's variables; a number with no variable
            // there adds no entry.
            VariableItem oVariable = Manager.File.GlobalFile.Variables.GetVariable(oVariableNumber);

            if (oVariable != null &&
                oStrings != null)
            {
                string str = this.GetString(Const.ResourceKeys.DisplayItem.Variable);
                oStrings.Add(string.Format(str, oVariable.Name));
            }
        }
        #endregion

        #region イベント ハンドラ
        /// <summary>
        /// Window の loaded イベント ハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // フォーカスを設定しないと、キーボードで選択変更できない
            this.grdDesign.Focus();
        }

        /// <summary>
        /// OK コマンドの実行可否設定処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enables OK only while at least one row is ticked.
            if (this.m_oDesignList.Count(n => n.IsChecked) == 0)
            {
                e.CanExecute = false;
            }
            else
            {
                e.CanExecute = true;
            }
        }

        /// <summary>
        /// OK コマンドの実行時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // 整合性確認
            if (this.m_oDesignList.Count(n => n.IsChecked) == 0)
            {
                // Returns without doing anything if no row is ticked when the command runs.
                return;
            }

            try
            {
                string strErrorMessage;

                // 大域、局所変数
                List<VariableNumber> oGlobalVariableNumbers = new List<VariableNumber>();
                List<VariableNumber> oLocalVariableNumbers = new List<VariableNumber>();

                List<string> oGlobalCallNames = new List<string>();

                List<GlobalCheckTableKey> oGlobalCheckTableNames = new List<GlobalCheckTableKey>();

                // Gathers the resources of every ticked object into shared lists, so one
                // ImportInformation covers the whole selection.
                foreach (DesignObject oDesignObject in this.m_oDesignList.Where(n => n.IsChecked).Select(n => n.DesignObject))
                {
                    oGlobalVariableNumbers.AddRange(oDesignObject.GetGlobalVariableNumbers());
                    oLocalVariableNumbers.AddRange(oDesignObject.GetLocalVariableNumbers());

                    oGlobalCallNames.AddRange(oDesignObject.GetGlobalGraphicCallNames());

                    oGlobalCheckTableNames.AddRange(oDesignObject.GetGlobalCheckTableNames());
                }

                // The lists are deduplicated before validation. Call names use default string
                // equality, and check tables match on table and file name together.
                oGlobalVariableNumbers = oGlobalVariableNumbers.Distinct(new VariableNumberComparer()).ToList();
                oLocalVariableNumbers = oLocalVariableNumbers.Distinct(new VariableNumberComparer()).ToList();

                oGlobalCallNames = oGlobalCallNames.Distinct().ToList();

                oGlobalCheckTableNames = oGlobalCheckTableNames.Distinct(new GlobalCheckTableKeyComparer()).ToList();

                // 大域へ移行する変数からチェックするのみで、実際の移行は行わない
                ImportInformation oImportInfo = new ImportInformation();

                // A dry run over the combined lists. On failure it shows the returned message and
                // leaves the dialog open with nothing changed.
                if (!oImportInfo.ChangeTarget(oGlobalVariableNumbers, oLocalVariableNumbers, oGlobalCallNames, oGlobalCheckTableNames, out strErrorMessage))
                {
                    MessageBoxBase.ShowErrorLevelMessage(strErrorMessage);
                    return;
                }

                // 同名ファイルあり
                if (oImportInfo.IsDuplicateName())
                {
                    // Only a Cancel answer aborts, and it returns before any change is made; any
                    // other answer continues to the import.
                    if (MessageBoxBase.ShowQuestionLevelMessage(GetString("ImportWithRenameDialog.Message")) == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }

                // The buffer is cleared only after validation and confirmation pass, so a
                // cancelled or failed check leaves the edit buffer untouched.
                Manager.Edit.ClearBuffer();

                // 大域へ移行する
                IEnumerable<DesignObject> oTargetDesigns = this.m_oDesignList.Where(n => n.IsChecked).Select(n => n.DesignObject);

                // Any result other than OK shows the message and keeps the dialog open, which also
                // skips the refresh steps below.
                EnumResult eResultStatus = oImportInfo.Run(oTargetDesigns, out strErrorMessage);
                if (eResultStatus != EnumResult.OK)
                {
                    MessageBoxBase.ShowErrorLevelMessage(strErrorMessage);
                    return;
                }

                // デザインの修正フラグをオンにして再描画させる
                Manager.Design.VariableChanged(null, null);
                Manager.File.UpdateEdit();

                // Setting DialogResult on a modally shown window closes it and reports success to
                // the caller.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                // Any exception from validation, import or refresh goes to HandleException instead
                // of escaping the command handler.
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// すべて選択ボタン押下時イベント ハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Bracketing the loop lets the grid refresh once after all flags are set, which also
            // updates the OK command's enabled state.
            this.grdDesign.BeginDataUpdate();

            foreach (DesignItem n in this.m_oDesignList)
            {
                n.IsChecked = true;
            }

            this.grdDesign.EndDataUpdate();
        }

        /// <summary>
        /// すべて解除ボタン押下時イベント ハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClearAll_Click(object sender, RoutedEventArgs e)
        {
            // Clears every flag under the same bracketing; with no row ticked, OK becomes
            // disabled.
            this.grdDesign.BeginDataUpdate();

            foreach (DesignItem n in this.m_oDesignList)
            {
                n.IsChecked = false;
            }

            this.grdDesign.EndDataUpdate();
        }

        /// <summary>
        /// ヘルプ ボタン押下時イベント ハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failure while showing help goes to HandleException, and the dialog stays open.
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
        #endregion

        #region Ctrl event handlers
        /// <summary>
        /// GridControl の CustomUnboundColumnData イベント ハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdCtrl_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // colCheck is an unbound column. On read, its value comes from the DesignItem at the
            // list source index, or is null when no item is found there.
            if (e.Column.Name == "colCheck" && e.IsGetData)
            {
                DesignItem oItem = (DesignItem)this.grdDesign.GetRowByListIndex(e.ListSourceRowIndex);
                if (oItem == null)
                {
                    e.Value = null;
                }
                else
                {
                    e.Value = oItem.IsChecked;
                }
            }
            else if (e.Column.Name == "colCheck" && e.IsSetData)
            {
                // On write, the edited value goes back to the same item; this is how ticking a
                // cell updates the list that the OK command reads.
                DesignItem oItem = (DesignItem)this.grdDesign.GetRowByListIndex(e.ListSourceRowIndex);
                if (oItem != null)
                {
                    oItem.IsChecked = (bool)e.Value;
                }
            }
        }

        /// <summary>
        /// チェックボックス オン時イベント ハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PART_Editor_Checked(object sender, RoutedEventArgs e)
        {
            // Uses the focused row rather than a row derived from sender, so it relies on the
            // toggled checkbox being in the focused row.
            DesignItem oItem = (DesignItem)this.grdDesign.GetFocusedRow();

            if (oItem != null)
            {
                // Copies the editor's checked state; IsChecked must not be null here, because
                // .Value is read directly.
                oItem.IsChecked = (((DevExpress.Xpf.Editors.CheckEdit)sender).IsChecked).Value;
            }
        }
        #endregion
    }
}
