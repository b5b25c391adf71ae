/*
 * Lets the user pick a font family and then one of its typefaces, and writes the choice into a
 * MultiBindingInputFontSettings taken from DataContext. The constructor builds a sorted map from
 * display name to typeface and shows its keys as the font-name list. On Loaded, the saved settings
 * are matched back to both lists with the change handlers detached, so restoring the view writes
 * nothing back. After that, picking a family reloads the style list and stores its first typeface,
 * and picking a style stores that typeface's attributes. ShowMessageBox checks the selections
 * before the caller accepts them.
 */
namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    using DevExpress.Xpf.Editors;

    using TELRIVIA.MLV5.Common.App.Data;
    using TELRIVIA.MLV5.Common.Input.Data;
    using TELRIVIA.MLV5.Controls;

    public partial class SetInputFontMulti : LingualUserControl
    {
        #region Fields

        /// <summary>
        /// Fontの選択用リスト
        /// </summary>
        private SortedList<string, TypeFaceItem> m_oFontNameItems;

        /// <summary>
        /// 字形(Arial - Regular等の異なる体裁)情報リスト
        /// </summary>
        private List<TypeFaceItem> m_oTypeFaceItems;

        #endregion

        #region Constructors

        public SetInputFontMulti()
        {
            InitializeComponent();

            // In design mode the constructor stops here and m_oFontNameItems stays null;
            // UserControlLoaded makes the same check before it reads the map.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // リスト初期化
            this.m_oFontNameItems = new SortedList<string, TypeFaceItem>();

            // フォント情報を取得し、同じ表示名があった場合には最初のもののみを
            // リストに保持する。
            var oTypeFaces = WindowsFontTypeFaces.GetInstance();
            // Only the first typeface seen for each display name is kept. For example, if several
            // typefaces report "Arial", the map holds just the first one, so the list shows each
            // name once, in key order.
            foreach (var oTypeFaceItem in oTypeFaces.FontTypeFaces)
            {
                if (!(this.m_oFontNameItems.ContainsKey(oTypeFaceItem.FontFamilyUIName)))
                {
                    this.m_oFontNameItems.Add(oTypeFaceItem.FontFamilyUIName, oTypeFaceItem);
                }
            }

            // リストにアイテムを設定(使用可能なフォント一覧を表示)
            if (BindingOperations.IsDataBound(this.lstFontName, ListBoxEdit.SelectedItemProperty))
            {
                // The selection in this list is set only by code from the saved settings, so any
                // binding on SelectedItem is removed first.
                BindingOperations.ClearBinding(this.lstFontName, ListBoxEdit.SelectedItemProperty);
            }
            // The items are the string keys, so SelectedItem is a display name; the handlers use
            // it as a key back into m_oFontNameItems.
            this.lstFontName.ItemsSource = this.m_oFontNameItems.Keys;
        }

        #endregion Constructors

        #region Internal-Properties

        /// <summary>
        /// This is null when DataContext is not a MultiBindingInputFontSettings.
        /// </summary>
        private MultiBindingInputFontSettings MyData
        {
            get { return this.DataContext as MultiBindingInputFontSettings; }
        }

        #endregion Internal-Properties

        #region Public-Methods

        /// <summary>
        /// 必要な入力値の不足時は、メッセージを表示して処理終了
        /// </summary>
        /// <returns>処理結果(true:入力NG, false:入力OK)</returns>
        public bool ShowMessageBox()
        {
            // The checks run in the order font name, style, then size. The first one that fails
            // shows its warning, moves focus to that control and returns true; later checks are
            // skipped.
            if (this.lstFontName.SelectedIndex < 0)
            {
                // ※入力無しエラー
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FontNameNoSelectedError));
                this.lstFontName.Focus();
                return true;
            }

            if (this.lstStyle.SelectedIndex < 0)
            {
                // ※入力無しエラー
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FontStyleNoSelectedError));
                this.lstStyle.Focus();
                return true;
            }

            // フォントサイズ
            if (this.cmbFontSize.ShowMessageBox())
            {
                this.cmbFontSize.Focus();
                return true;
            }
            return false;
        }


        #endregion Public-Methods

        #region Private-Methods

        /// <summary>
        /// ユーザーコントロールがロードされた時のイベントハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベント データ</param>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (this.MyData == null)
            {
                return;
            }

            try
            {
                // The handlers are detached so that setting the selections and ItemsSource below
                // does not write into MyData. Otherwise, selecting the family would reset the
                // saved style to the family's first typeface.
                this.lstFontName.SelectedIndexChanged -= lstFontName_SelectedIndexChanged;
                this.lstStyle.SelectedIndexChanged -= lstStyle_SelectedIndexChanged;

                // フォント名を選択
                var normalFont = from oTypeFaceItem in this.m_oFontNameItems 
                                 where oTypeFaceItem.Value.FontFamilyName == this.MyData.FontName 
                                 select oTypeFaceItem.Key;

                // The saved FontName is compared with FontFamilyName, not with the display-name
                // key; the key of the first matching entry is selected. With no match, the font
                // selection is cleared.
                if (normalFont != null && normalFont.Count() > 0)
                {
                    this.lstFontName.SelectedItem = normalFont.FirstOrDefault();

                    // The scroll is queued on the dispatcher, so it runs after this handler
                    // returns and the new selection has been applied.
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.lstFontName.ScrollIntoView(this.lstFontName.SelectedItem);
                    }));
                }
                else
                {
                    this.lstFontName.SelectedIndex = -1;
                }

                // With no family selected, the style list is cleared as well; the finally block
                // still reattaches the handlers and updates the note.
                if (this.lstFontName.SelectedIndex == -1)
                {
                    this.lstStyle.SelectedIndex = -1;
                    return;
                }

                var itemKey = this.lstFontName.SelectedItem.ToString();
                // If the key is not in the map, the previous m_oTypeFaceItems is kept.
                if (this.m_oFontNameItems.ContainsKey(itemKey))
                {
                    this.m_oTypeFaceItems = WindowsFontTypeFaces.GetInstance().GetTypefaces(this.m_oFontNameItems[itemKey].FontFamilyName);
                }

                this.lstStyle.ItemsSource = this.m_oTypeFaceItems;

                // A null or empty typeface list leaves no style selected.
                if (this.m_oTypeFaceItems == null || this.m_oTypeFaceItems.Count < 1)
                {
                    this.lstStyle.SelectedIndex = -1;
                    return;
                }

                // 字形情報の選択
                var styles = from w in this.m_oTypeFaceItems
                             where (w.FontFamilyName == this.MyData.FontName && w.FontStyle == this.MyData.FontStyle && w.FontWeight == this.MyData.Weight 
                             && w.FontStretch == this.MyData.Stretch && w.Win32FamilyName == this.MyData.Win32FamilyName)
                             select w;

                // A typeface is chosen only when all five saved values match it. If none matches,
                // the style selection is left as the new ItemsSource set it.
                var oItem = styles.FirstOrDefault();

                if (oItem != null)
                {
                    // IndexOf gives the position of the first item equal to the match, and that
                    // position becomes the style list's index.
                    this.lstStyle.SelectedIndex = this.m_oTypeFaceItems.IndexOf(oItem);

                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.lstStyle.ScrollIntoView(oItem);
                    }));
                }
            }
            finally
            {
                // The finally block reattaches the handlers on every path, including early returns
                // and exceptions. Because the style handler was detached during the restore, the
                // note visibility is refreshed here for the final style.
                this.lstFontName.SelectedIndexChanged += lstFontName_SelectedIndexChanged;
                this.lstStyle.SelectedIndexChanged += lstStyle_SelectedIndexChanged;

                this.UpdateStyleNoteVisibility();
            }
        }

        /// <summary>
        /// このユーザーコントロールのDataContextプロパティが変更された時のイベントハンドラ
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベント データ</param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oSetting = this.MyData;
        }

        private void lstFontName_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Selection changes that happen before the control is loaded are ignored.
            if (!(this.IsLoaded))
            {
                return;
            }

            // フォント名の取得
            if (this.lstFontName.SelectedItem == null)
            {
                return;
            }

            TypeFaceItem oTypeFaceData;
            // The selected item is the display-name key; an unknown key changes nothing.
            if (!(this.m_oFontNameItems.TryGetValue(this.lstFontName.SelectedItem.ToString(), out oTypeFaceData)))
            {
                return;
            }

            // The family is stored, its typefaces are reloaded, and the first one is selected and
            // stored. The stored style, weight, stretch and Win32 names therefore always follow a
            // change of family.
            this.MyData.FontName = oTypeFaceData.FontFamilyName;
            this.MyData.FontNameCulture = oTypeFaceData.FontFamilyNameCulture;
            this.m_oTypeFaceItems = WindowsFontTypeFaces.GetInstance().GetTypefaces(oTypeFaceData.FontFamilyName);
            this.lstStyle.ItemsSource = this.m_oTypeFaceItems;
            this.lstStyle.SelectedIndex = 0;

            if (this.m_oTypeFaceItems.Count > 0)
            {
                this.UpdateTypeFace(this.m_oTypeFaceItems[0]);
            }
        }

        private void lstStyle_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // The note is updated on every style change, even before the control is loaded.
            this.UpdateStyleNoteVisibility();

            if (!(this.IsLoaded))
            {
                return;
            }

            if (this.lstStyle.SelectedItem == null)
            {
                return;
            }

            var oSelectedItem = this.lstStyle.SelectedItem as TypeFaceItem;
            if (oSelectedItem == null)
            {
                return;
            }

            // Reference comparison checks that the selected object belongs to the current
            // m_oTypeFaceItems list. An item from a previous family's list is ignored.
            var oTypeFaceItem = (from w in this.m_oTypeFaceItems
                                 where (object)w == (object)oSelectedItem
                                 select w).FirstOrDefault();

            if (oTypeFaceItem != null)
            {
                this.UpdateTypeFace(oSelectedItem);
            }
        }

        /// <summary>
        /// Writes the typeface's style, weight, stretch and Win32 family name with its culture into
        /// MyData. It does this only when the argument is the same instance as an item in
        /// m_oTypeFaceItems; otherwise MyData is left unchanged.
        /// </summary>
        private void UpdateTypeFace(TypeFaceItem oTypeFaceName)
        {
            var typeFaceItem = (from w in this.m_oTypeFaceItems
                                where (object)w == (object)oTypeFaceName
                                select w).FirstOrDefault();

            // データ設定
            if (typeFaceItem != null)
            {
                this.MyData.FontStyle = typeFaceItem.FontStyle;
                this.MyData.Weight = typeFaceItem.FontWeight;
                this.MyData.Stretch = typeFaceItem.FontStretch;
                this.MyData.Win32FamilyName = typeFaceItem.Win32FamilyName;
                this.MyData.Win32FamilyNameCulture = typeFaceItem.Win32FamilyNameCulture;
            }
        }

        /// <summary>
        /// The note image is shown only when the selected style is a TypeFaceItem whose IsDefined
        /// is false. It is collapsed when nothing is selected or the typeface is defined.
        /// </summary>
        private void UpdateStyleNoteVisibility()
        {
            var visibility = Visibility.Collapsed;

            try
            {
                var typeFaceItem = this.lstStyle.SelectedItem as TypeFaceItem;
                if (typeFaceItem == null)
                {
                    return;
                }

                if (typeFaceItem.IsDefined)
                {
                    return;
                }

                visibility = Visibility.Visible;
            }
            finally
            {
                // The finally block applies the result on the early-return paths too, so those
                // paths collapse the image.
                this.imgStyleNote.Visibility = visibility;
            }
        }

        #endregion Private-Methods

        #region Nested Types

        /// <summary>
        /// このクラス内で必要な定数を提供します。
        /// </summary>
        private class Const
        {
            #region Constructors

            public Const()
            {
            }

            #endregion Constructors

            #region Public-Resources

            public struct Font
            {
                public const int MinValue = 1;

                public const int MaxValue = 1638;
            }

            /// <summary>
            /// The nested constants are resource keys that are passed to GetString to get the
            /// localized message text.
            /// </summary>
            public struct ResourceKeys
            {
                public struct ItemName
                {
                    public const string FontSize = "ItemName.FontSize";
                }

                public struct MessageBoxText
                {
                    /// <summary>フォント名が選択されていない場合に表示する</summary>
                    public const string W_FontNameNoSelectedError = "MessageBoxText.W_FontNameNoSelectedError";

                    /// <summary>字形が選択されていない場合に表示する</summary>
                    public const string W_FontStyleNoSelectedError = "MessageBoxText.W_FontStyleNoSelectedError";
                }
            }

            #endregion Public-Resources
        }
        #endregion Nested Types
    }
}
