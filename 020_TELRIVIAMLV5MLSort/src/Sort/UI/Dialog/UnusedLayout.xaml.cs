/*
 * Lists the layouts in the sort settings that no entry of the bound ArrayOfLayoutJudgValue refers
 * to by full path. Loaded fills the item list once from that comparison, and the grid shows each
 * entry's DisplayName. The toggle button flips every entry between the file name without extension
 * and the full path, and each LayoutString raises change notifications so the grid refreshes that
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using TELRIVIA.MLV5.Common.Sort.Data;
using DevExpress.Xpf.Grid;
using System.ComponentModel;
using static TELRIVIA.MLV5.Common.Sort.Data.JudgeItem;
using static TELRIVIA.MLV5.Common.Sort.Data.LayoutInfo;

namespace TELRIVIA.MLV5.MLSort.Sort.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;
    /// <summary>
    /// UnusedLayout.xaml の相互作用ロジック
    /// </summary>
    public partial class UnusedLayout : TELRIVIA.MLV5.Controls.ThemedWindowBase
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

                #endregion
            }
        }

        #endregion

        //表示するレイアウトデータ
        private List<LayoutString> m_oArrayOfUnUseLayout = new List<LayoutString>();

        #region コンストラクタ / デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UnusedLayout()
        {
            InitializeComponent();

            // The list is bound here, before Loaded fills it. It does not notify the grid of
            // additions, so Loaded binds it again once it has been filled.
            this.dxgGrid.ItemsSource = m_oArrayOfUnUseLayout;

            Title = GetString(Const.ResourceKeys.Window.Title);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// MyDataプロパティ
        /// </summary>
        public Common.Sort.Data.ArrayOfLayoutJudgValue MyData
        {
            get
            {
                // When DataContext is not an ArrayOfLayoutJudgValue, a new empty instance is
                // returned, so every layout in the sort settings counts as unused.
                return this.DataContext as Common.Sort.Data.ArrayOfLayoutJudgValue ?? new Common.Sort.Data.ArrayOfLayoutJudgValue();
            }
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
            // A left outer join on FullPath keeps only the layouts with no matching judge value.
            // For example, layouts A, B and C against judge values for A and C yield B. Paths are
            // compared with ordinary string equality, so they must match exactly, and a layout
            // path that appears twice in LayoutInfos is listed twice.
            var oLay = Manager.Sort.SortSettings.LayoutInfos.GroupJoin(
            MyData,
            lay => lay.FullPath,
            judgeValue => judgeValue.FullPath,
            (lay, notUse) => new { lay, notUse })
            .SelectMany(joined => joined.notUse.DefaultIfEmpty(), (joined, judgeValue) => new { joined.lay, judgeValue })
            .Where(pair => pair.judgeValue == null)
            .Select(pair => pair.lay.FullPath);

            // The query runs here, once, and the resulting paths are copied into the display list
            // below.
            List<string> oArrayOfLayoutPath = oLay.ToList();

            if (oArrayOfLayoutPath.Count > 0)
            {
                foreach (string sFileName in oArrayOfLayoutPath)
                {
                    m_oArrayOfUnUseLayout.Add(new LayoutString(sFileName));
                }
            }

            // The list does not notify the grid of additions, so it is bound again once filled.
            this.dxgGrid.ItemsSource = null;
            this.dxgGrid.ItemsSource = m_oArrayOfUnUseLayout;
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

        /// <summary>
        /// 表記変更ボタン押下
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベントパラメータ</param>
        private void btnShowChange_Click(object sender, RoutedEventArgs e)
        {
            // Every entry starts with IsFilePathDisplay false, and all entries are flipped
            // together, so they stay in the same display mode.
            foreach (LayoutString oItem in m_oArrayOfUnUseLayout)
            {
                // ファイル名とフルパス表記を切り替える
                oItem.IsFilePathDisplay = !oItem.IsFilePathDisplay;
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

        /// <summary>
        /// レイアウトファイル名クラス
        /// </summary>
        private class LayoutString : INotifyPropertyChanged
        {
            /// <summary>
            /// プロパティ変更通知インターフェイス
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            // ファイル名
            private string m_sFileName = string.Empty;
            /// <summary>
            /// The default false means entries first show the file name without its extension.
            /// </summary>
            private bool m_bIsFilePathDisplay;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="sFileName">ファイル名</param>
            public LayoutString(string sFileName)
            {
                m_sFileName = sFileName;
            }

            /// <summary>
            /// フルパス表記フラグ
            /// </summary>
            public bool IsFilePathDisplay
            {
                get
                {
                    return m_bIsFilePathDisplay;
                }
                set
                {
                    // The setter also notifies DisplayName, because that text is derived from this
                    // flag. Both notifications are raised even when the value does not change.
                    m_bIsFilePathDisplay = value;
                    NotifyPropertyChanged(nameof(IsFilePathDisplay));
                    NotifyPropertyChanged(nameof(DisplayName));
                }
            }

            /// <summary>
            /// ファイル名
            /// </summary>
            public string DisplayName
            {
                get
                {
                    // For example, "D:\lay\Form1.ext" shows as is in full-path mode, and as
                    // "Form1" otherwise.
                    if (IsFilePathDisplay)
                    {
                        return m_sFileName;
                    }
                    else
                    {
                        return System.IO.Path.GetFileNameWithoutExtension(m_sFileName);
                    }
                }
            }

            /// <summary>
            /// プロパティ変更通知関数
            /// </summary>
            /// <param name="sPropertyName">プロパティ名</param>
            private void NotifyPropertyChanged(string sPropertyName)
            {
                // With no subscriber yet, for instance before the grid has bound, the notification
                // is simply skipped.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
                }
            }
        }
    }
}
