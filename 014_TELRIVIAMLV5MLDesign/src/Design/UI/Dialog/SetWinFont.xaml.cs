/*
 * Shows a modal font-settings window for one or more selected texts and writes the user's choices
 * back into the WindowsFontSettings objects supplied as the DataContext list. The constructor
 * fills the font-name list and sets up the unit-aware spin editors. The Loaded handler then copies
 * the current settings into the controls. Where the selected items disagree on a field, that
 * control is left blank, indeterminate or unselected. On OK, Validate runs first, and then every
 * blank or indeterminate control is skipped, so those items keep their own values. UpdateEnable is
 * re-run after toggles and width changes to keep the dependent controls' enabled state consistent,
 * and the vertical toggle can also queue a relative-origin reset of child objects that OK carries
 * out.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// フォント設定画面
    /// </summary>
    public partial class SetWinFont
    {
        #region クラス
        /// <summary>
        /// Holds resource keys used by this window; the key below is looked up with GetString to
        /// build the vertical-text warning.
        /// </summary>
        private class Const {
            #region メッセージ
            internal struct Message
            {
                #region フォント垂直警告
                internal struct FontVerticalWarn
                {
                    /// <summary>
                    /// The resource text is used as a format string whose single argument is the
                    /// affected object names joined with "],[".
                    /// </summary>
                    internal const string RelativeSettingsText = "FontVerticalWarning.RelativeSettingsText";
                }
                #endregion
            }
            #endregion
        }
        private class FontFamilyItem {
            private TypeFaceItem m_oTypeFaceItem;
            public FontFamilyItem(TypeFaceItem oItem) {
                m_oTypeFaceItem = oItem;
            }
            public TypeFaceItem TypeFaceItem {
                get { return m_oTypeFaceItem; }
            }
            public override string ToString() {
                return m_oTypeFaceItem.FontFamilyName;
            }
        }
        #endregion

        #region 変数
        /// <summary>
        /// Maps each display (UI) family name to the first typeface enumerated under that name;
        /// later duplicates are dropped, and the sorted keys are what the font-name list shows.
        /// </summary>
        private SortedList<string, TypeFaceItem> m_oFontNameItems;
        /// <summary>
        /// Style list for the font preselected in Loaded; name changes made by the user set the
        /// style list's ItemsSource directly without updating this field.
        /// </summary>
        private List<TypeFaceItem> m_oTypeFaceItems;

        /// <summary>
        /// Localized "auto" entry of the width combo; width text equal to this string means
        /// automatic width rather than a number.
        /// </summary>
        private string m_sFontWItemAuto = string.Empty;

        /// <summary>
        /// Set only after the user accepts the relative-origin warning, or re-checks the vertical
        /// toggle later; unchecking clears it, and OK acts on it only while the toggle is checked.
        /// </summary>
        private bool m_bIsInitRelativeSettings = false;     //相対原点設定をするかどうか
        /// <summary>
        /// Texts that own underlying design objects, captured once when the warning is accepted; it
        /// stays null after a cancel or when no text has children, so the next check asks again.
        /// </summary>
        private List<DesignObject> m_oTargetInitRelativeSettings = null;    //相対原点設定をするDesignObject
        #endregion

        #region プロパティ
        /// <summary>
        /// （下位互換用）適用元データ
        /// </summary>
        public List<Text> TargetTexts { get; set; }

        /// <summary>
        /// Textに紐づくDesignObject
        /// </summary>
        public ArrayOfDesignObject DesignObjects { get; set; }

        /// <summary>
        /// GDIキャラクタセットコンボボックス用データ
        /// </summary>
        private List<ComboBoxEditItem> GdiCharSetItems
        {
            // Backed by a dependency property so XAML bindings see the list; it is replaced once
            // in the constructor and then only read.
            get { return (List<ComboBoxEditItem>)GetValue(GdiCharSetItemsProperty); }
            set { SetValue(GdiCharSetItemsProperty, value); }
        }
        private static readonly DependencyProperty GdiCharSetItemsProperty =
            DependencyProperty.Register("GdiCharSetItems", typeof(List<ComboBoxEditItem>), typeof(SetWinFont));
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetWinFont()
        {
            // Every handler that checks IsInitialized returns early until this load completes, so
            // events raised while the XAML is still being built don't run UpdateEnable.
            InitializeComponent();

            // Read before any width comparison: UpdateEnable, Validate and OK all compare the
            // width combo text against this value.
            m_sFontWItemAuto = GetString("FontWItemAuto.Content");

            Title = GetString("Window.Title");
            
            // Builds one combo item per charset enum value; the Tag of each item holds the enum
            // value.
            GdiCharSetItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumFontCharSetTypes));
            // Sorts by the numeric charset value; UpdateTargeGdiCharSet sets SelectedIndex from
            // FindIndex on this sorted list, so the combo must show the items in this same order.
            GdiCharSetItems = GdiCharSetItems.OrderBy(oItem => (byte)oItem.Tag).ToList();

            // Sets an initial enabled state from the default control values; Loaded calls it again
            // after the real settings are shown.
            UpdateEnable();

            EnumDeviceType stDevieType = Manager.Design.Settings.DeviceType;
            // The sharp, ligature and flow-direction toggles are shown only for this one device
            // type; on OK a hidden toggle is skipped, so other devices keep the stored values.
            bool bIsFontBitMap = (stDevieType == EnumDeviceType.TelriviaPrinter);
            var stVisibility = bIsFontBitMap ? Visibility.Visible : Visibility.Collapsed;
            tglSharp.Visibility = stVisibility;
            tglLigature.Visibility = stVisibility;
            tglFlowDirection.Visibility = stVisibility;
            // The DPI toggle is always collapsed here and never shown again in this code, so
            // UpdateSouceDpiAwareness never writes IsDpiAwareness.
            tglDpiAwareness.Visibility = Visibility.Collapsed;

            // Unit name inserted into each "{0}" unit label below; the spin editors themselves
            // take the unit enum and the dot density.
            string sUnit = Manager.Design.CoordinateUnitString;   //mm or inch
            EnumCoordinateUnit stDisplayUnit = Manager.Design.CoordinateUnit;
            double dblDotDenrity = Manager.Design.DotDensity;
            string sMessage;

            this.m_oFontNameItems = new SortedList<string, TypeFaceItem>();
            // Walks every enumerated typeface; several typefaces share one family UI name, and
            // only the first one is kept for each name.
            foreach (var oTypeFaceItem in WindowsFontTypeFaces.GetInstance().FontTypeFaces)
            {
                if (!this.m_oFontNameItems.ContainsKey(oTypeFaceItem.FontFamilyUIName))
                {
                    this.m_oFontNameItems.Add(oTypeFaceItem.FontFamilyUIName, oTypeFaceItem);
                }
            }
            // The list shows the sorted keys, so its selected item is a UI name string that is
            // looked up in m_oFontNameItems again.
            this.lstFontName.ItemsSource = this.m_oFontNameItems.Keys;

            this.spnFixedPitch.CoordinateUnit = stDisplayUnit;
            this.spnFixedPitch.Density = dblDotDenrity;
            this.spnFixedPitch.IsDotMinMaxEnabled = true;
            // Limits are given in dots: -100 to 100 display units times the density, truncated to
            // int; with a density of 8 the range is -800 to 800.
            this.spnFixedPitch.DotMinValue = (int)(-100d * dblDotDenrity);
            this.spnFixedPitch.DotMaxValue = (int)(100d * dblDotDenrity);
            sMessage = GetString("FixedPitchUnit.Content");
            this.lblFixedPitchUnit.Content = string.Format(sMessage, sUnit);
            this.spnLineFeedPitch.CoordinateUnit = stDisplayUnit;
            this.spnLineFeedPitch.Density = dblDotDenrity;
            this.spnLineFeedPitch.IsDotMinMaxEnabled = true;
            // Same -100 to 100 unit range as the fixed pitch; a density of 8 gives -800 to 800
            // dots.
            this.spnLineFeedPitch.DotMinValue = (int)(-100d * dblDotDenrity);
            this.spnLineFeedPitch.DotMaxValue = (int)(100d * dblDotDenrity);
            sMessage = GetString("LineFeedPitchUnit.Content");
            this.lblLineFeedPitchUnit.Content = string.Format(sMessage, sUnit);
            this.spnLineFeedCharLength.CoordinateUnit = stDisplayUnit;
            this.spnLineFeedCharLength.Density = dblDotDenrity;
            this.spnLineFeedCharLength.IsDotMinMaxEnabled = true;
            // Range is 0 up to one dot short of 1000 units; with a density of 8 that is 0 to 7999
            // dots.
            this.spnLineFeedCharLength.DotMinValue = (int)(0d * dblDotDenrity);
            this.spnLineFeedCharLength.DotMaxValue = (int)(1000d * dblDotDenrity - 1);
            sMessage = GetString("LineFeedCharLengthUnit.Content");
            this.lblLineFeedCharLengthUnit.Content = string.Format(sMessage, sUnit);
        }
        #endregion


        #region Event処理
        #region プログレスオブジェクト
        /// <summary>
        /// フォント幅の列挙選択、キー入力時
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">変更イベント状態</param>
        private void cmbFontWidth_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Ignores edits made during XAML loading; after that, each width change updates the
            // charset combo's enabled state, which depends on whether the width text is the auto
            // entry.
            if (!this.IsInitialized)
            {
                return;
            }

            this.UpdateEnable();
        }
        #endregion

        #region フォントオブジェクト
        /// <summary>
        /// 「改行」オンオフ変更時
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">ルート設定済みイベント状態</param>
        private void tglFontLineFeed_Checked(object sender, RoutedEventArgs e)
        {
            // Checking line feed enables the line-feed pitch, char length and breakable-symbol
            // controls through UpdateEnable.
            if (!this.IsInitialized)
            {
                return;
            }

            this.UpdateEnable();
        }

        /// <summary>
        /// 「改行」オンオフ変更時
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">ルート設定済みイベント状態</param>
        private void tglFontLineFeed_Unchecked(object sender, RoutedEventArgs e)
        {
            // An unchecked or indeterminate line-feed toggle disables the line-feed controls,
            // because UpdateEnable tests for exactly true.
            if (!this.IsInitialized)
            {
                return;
            }

            this.UpdateEnable();
        }

        /// <summary>
        /// 「滑らかゴシック」「合字」「自動移動方向」オンオフ変更時
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">ルート設定済みイベント状態</param>
        private void LigatureSetting_Changed(object sender, RoutedEventArgs e)
        {
            // Shared by the sharp, ligature and flow-direction toggles; each change can alter
            // which of flow direction, vertical and fixed pitch are enabled.
            if (!this.IsInitialized)
            {
                return;
            }

            this.UpdateEnable();
        }

        /// <summary> 文字ボタン垂直を変更   </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">ルート設定済みイベント状態</param>
        private void tglFontVertical_Click(object sender, RoutedEventArgs e)
        {
            // Relative-origin handling applies only to variable-label designs that have a
            // design-object collection; otherwise the toggle just changes the value OK will write.
            if (!Manager.Design.IsVariableLabel() || DesignObjects == null)
            {
                return;
            }

            if (tglFontVertical.IsChecked == true)
            {
                // First check in this session: the affected texts are collected and confirmed
                // once; later checks reuse the saved list.
                if (m_oTargetInitRelativeSettings == null)
                {
                    //ダイアログで選択されているTextだけをvalidする
                    var oList = DataContext as List<WindowsFontSettings>;
                    // Without a settings list there is nothing to match texts against, so the
                    // toggle stays checked with no reset queued.
                    if (oList == null || oList.Count == 0)
                    {
                        return;
                    }

                    //DesignObject子供が存在するTextのみ
                    var oTexts = TargetTexts.Where(n => { var t = n; var f = (t == null) ? null : (t.FontTypeSettings as WindowsFontSettings); return (!(f == null)) && (oList.Contains(f)); });
                    var oChildTexts = new List<DesignObject>();
                    foreach (var oText in oTexts)
                    {
                        //子供がいればリストに登録
                        if (DesignObjects.GetAsUnderlyingObjects(oText.Name).Count > 0)
                        {
                            oChildTexts.Add(oText);
                        }
                    }

                    // When no edited text has children, nothing is queued and the list stays null,
                    // so the next check repeats this scan.
                    if (oChildTexts.Count > 0)
                    {
                        string sMsg = GetString(Const.Message.FontVerticalWarn.RelativeSettingsText);
                        var oObjNames = oChildTexts.Select(oObj => oObj.Name).ToList();
                        // OK saves the list and turns the reset on; Cancel unchecks the toggle, so
                        // the vertical setting isn't changed on OK and the list stays null.
                        if (MessageBoxBase.ShowWarnningLevelMessage(string.Format(sMsg, string.Join("],[", oObjNames)), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            m_oTargetInitRelativeSettings = oChildTexts;
                            m_bIsInitRelativeSettings = true;
                        }
                        else
                        {
                            //CheckBoxのチェックを外す
                            tglFontVertical.IsChecked = false;
                        }
                    }
                    // Returns in both outcomes; the flag is set only in the OK branch above.
                    return;
                }
                else
                {
                    //再度CheckBoxをOnにされた場合は相対原点設定チェックをオンにする
                    m_bIsInitRelativeSettings = true;
                }
            }
            else if (tglFontVertical.IsChecked == false)
            {
                // Unchecking keeps the saved list but cancels the reset, so checking again
                // re-enables it without a second warning; an indeterminate state changes nothing.
                m_bIsInitRelativeSettings = false;
            }
        }

        #endregion

        #region OK/キャンセルボタン
        /// <summary>
        /// 「OK」ボタン押下時
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">ルート設定済みイベント状態</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string sError;
            // A failed check shows the message and leaves the dialog open without touching any
            // settings.
            if (!this.Validate(out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK);
                return;
            }

            var oList = this.DataContext as List<WindowsFontSettings>;
            // If the DataContext is not a settings list, the dialog still closes with a true
            // result but changes nothing.
            if (oList != null)
            {
                // Computed before the loop because the loop assigns LineFeedSymbol and
                // LineFeedableSymbol; checking inside the loop would compare values already
                // overwritten.
                bool bMixedLineFeedSymbol = oList.Exists((oElement) => oList[0].LineFeedSymbol != oElement.LineFeedSymbol);
                bool bMixedLineFeedableSymbol = oList.Exists((oElement) => oList[0].LineFeedableSymbol != oElement.LineFeedableSymbol);
                foreach (WindowsFontSettings oItem in oList)
                {
                    //フォント
                    if (this.lstFontName.SelectedIndex >= 0 && this.lstStyle.SelectedIndex >= 0)
                    {
                        TypeFaceItem oSelectedItem = this.lstStyle.SelectedItem as TypeFaceItem;
                        if (oSelectedItem != null)
                        {
                            // Family, style, weight, stretch and Win32 family all come from the
                            // single selected typeface, so the font is replaced as a whole rather
                            // than field by field.
                            oItem.SetFont(
                                oSelectedItem.FontFamilyName,
                                oSelectedItem.FontFamilyNameCulture,
                                oSelectedItem.FontStyle, 
                                oSelectedItem.FontWeight, 
                                oSelectedItem.FontStretch,
                                oSelectedItem.Win32FamilyName,
                                oSelectedItem.Win32FamilyNameCulture,
                                true);
                        }
                    }
                    //フォント高さ
                    if (cmbFontHeight.Text != string.Empty)
                    {
                        double dblValue;
                        if (double.TryParse(cmbFontHeight.Text, out dblValue))
                        {
                            // The parsed value goes through LibNumber<double>.ToRoundDown with 1
                            // before it is stored.
                            oItem.FontHeight = LibNumber<double>.ToRoundDown(dblValue, 1);
                        }
                    }
                    //フォント幅
                    if (cmbFontWidth.Text != string.Empty)
                    {
                        // Choosing auto stores FontWidth as 0, so Loaded later sees every
                        // auto-width item as equal on FontWidth and can show the auto entry.
                        if (cmbFontWidth.Text == m_sFontWItemAuto)
                        {
                            oItem.IsAutoFontWidth = true;
                            oItem.FontWidth = 0;
                        }
                        else
                        {
                            oItem.IsAutoFontWidth = false;
                            double dblValue;
                            if (double.TryParse(cmbFontWidth.Text, out dblValue))
                            {
                                oItem.FontWidth = LibNumber<double>.ToRoundDown(dblValue, 1);
                            }
                        }

                    }
                    //アンダーライン
                    if (this.tglFontUnderline.IsChecked != null)
                    {
                        oItem.IsUnderLine = (this.tglFontUnderline.IsChecked.Equals(true));
                    }
                    //チケット-13881-「取り消し線」「改行」を使用した場合に旧仕様と互換性がなくなる
                    //旧仕様：「改行」のみ使用時，「取り消し線」のデータが存在しない
                    if (this.tglFontStrikethrough.IsChecked != null)
                    {
                        oItem.IsStrikethrough = (this.tglFontStrikethrough.IsChecked.Equals(true));
                    }
                    //垂直
                    if (this.tglFontVertical.IsChecked != null)
                    {
                        // The reset of children runs inside the per-item loop, so with several
                        // items it repeats for each one, and it happens before IsVertical is
                        // written.
                        if (tglFontVertical.IsChecked.Equals(true) && m_bIsInitRelativeSettings)
                        {
                            //「相対原点設定」
                            foreach (var oText in m_oTargetInitRelativeSettings)
                            {
                                // Children are read from the front settings of the open file by
                                // each saved text's name, not from the DesignObjects property.
                                foreach (var oChildText in MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.GetAsUnderlyingObjects(oText.Name))
                                {
                                    oChildText.InitRelativeSettings();
                                }
                            }
                        }
                        oItem.IsVertical = (this.tglFontVertical.IsChecked.Equals(true));
                    }
                    //改行
                    if (this.tglFontLineFeed.IsChecked != null)
                    {
                        oItem.IsLineFeed = (this.tglFontLineFeed.IsChecked.Equals(true));
                    }
                    //滑らかゴシック
                    if (this.tglSharp.IsChecked != null && tglSharp.IsVisible)
                    {
                        oItem.IsSharp = (this.tglSharp.IsChecked.Equals(true));
                    }
                    //合字
                    if (this.tglLigature.IsChecked != null && tglLigature.IsVisible)
                    {
                        oItem.IsLigature = (this.tglLigature.IsChecked.Equals(true));
                    }
                    //自動移動方向
                    if (this.tglFlowDirection.IsChecked != null && tglFlowDirection.IsVisible)
                    {
                        // The cast cannot fail because the null case is excluded in the condition
                        // above.
                        oItem.IsRightToLeft = (bool)tglFlowDirection.IsChecked;
                    }
                    //DPI対応
                    this.UpdateSouceDpiAwareness(oItem);
                    //GDIキャラクタセット
                    this.UpdateSouceGdiCharSet(oItem);
                    //等幅ピッチ
                    if (spnFixedPitch.Text != string.Empty)
                    {
                        oItem.FixedPitch = spnFixedPitch.DotValue;
                    }
                    //ライン送り基本ピッチ
                    if (this.spnLineFeedPitch.Text != string.Empty)
                    {
                        oItem.LineFeedPitch = this.spnLineFeedPitch.DotValue;
                    }
                    //改行文字送り長さ
                    if (this.spnLineFeedCharLength.Text != string.Empty)
                    {
                        oItem.LineFeedCharLength = this.spnLineFeedCharLength.DotValue;
                    }
                    //改行文字
                    if (this.cmbLineFeedSymbol.Text != string.Empty || !bMixedLineFeedSymbol)
                    {
                        oItem.LineFeedSymbol = this.cmbLineFeedSymbol.Text;
                    }
                    //自動改行可能文字列
                    if (this.txtLineFeedableSymbol.Text != string.Empty || !bMixedLineFeedableSymbol)
                    {
                        oItem.LineFeedableSymbol = this.txtLineFeedableSymbol.Text;
                    }
                    //回転
                    if (this.spnAngle.Text != string.Empty)
                    {
                        // The spin value is truncated to int; a mixed angle left blank is skipped
                        // by the Text check.
                        oItem.Angle = (int)spnAngle.Value;
                    }
                }

                //ダイアログで選択されているTextだけをvalidする
                if (tglFontVertical.IsChecked.Equals(true) && m_bIsInitRelativeSettings)
                {
                    Manager.Design.InitRelativeSettings(DesignObjects, m_oTargetInitRelativeSettings);
                }
            }

            this.DialogResult = true;
        }

        /// <summary>
        /// フォーム読み込み完了時
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">ルート設定済みイベント状態</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            var oList = this.DataContext as List<WindowsFontSettings>;
            // Each block below compares every item with the first; any difference shows the
            // control blank, unselected or indeterminate, and OK then skips it. Example: heights
            // 10, 10 and 12 leave the height box empty.
            if (oList != null && oList.Count > 0)
            {
                bool bExists;

                //フォント
                bExists = oList.Exists((oElement) => oList[0].FontName != oElement.FontName);
                if (bExists)
                {
                    this.lstFontName.SelectedIndex = -1;
                }
                else
                {
                    // Finds the UI names whose typeface family equals the stored FontName; several
                    // UI names can map to one family, and the first match in sorted key order is
                    // selected.
                    var filteredResult = this.m_oFontNameItems
                        .Where(oTypeFaceItem => oTypeFaceItem.Value.FontFamilyName == oList[0].FontName)
                        .Select(oTypeFaceItem => oTypeFaceItem.Key);
                    if (filteredResult != null && filteredResult.Count() > 0)
                    {
                        this.lstFontName.SelectedItem = filteredResult.FirstOrDefault();
                        // Scrolling is queued on the dispatcher so it runs after the list has
                        // applied the new selection and laid out its items.
                        Dispatcher.BeginInvoke((Action)(() => {
                            lstFontName.ScrollIntoView(lstFontName.SelectedItem);
                        }));

                    }
                }

                // No font name selected (mixed, or the stored font is not installed) means no
                // style list is loaded and no style is selected.
                if (this.lstFontName.SelectedIndex == -1)
                {
                    this.lstStyle.SelectedIndex = -1;
                }
                else
                {
                    var sFontUnameItem = this.lstFontName.SelectedItem.ToString();
                    if (this.m_oFontNameItems.ContainsKey(sFontUnameItem))
                    {
                        //フォントスタイルItemのSourceを変更
                        this.m_oTypeFaceItems = WindowsFontTypeFaces.GetInstance().GetTypefaces(this.m_oFontNameItems[sFontUnameItem].FontFamilyName);
                        this.lstStyle.ItemsSource = this.m_oTypeFaceItems;

                        // Style counts as mixed if style, weight, stretch or Win32 family differs
                        // between any item and the first.
                        bExists = oList.Exists((oElement) => oList[0].FontStyle != oElement.FontStyle || oList[0].Weight != oElement.Weight || oList[0].Stretch != oElement.Stretch || oList[0].Win32FamilyName != oElement.Win32FamilyName);
                        if (bExists)
                        {
                            this.lstStyle.SelectedIndex = -1;
                        }
                        else
                        {
                            // Matches on all four style fields; if no typeface of this family
                            // matches, FirstOrDefault gives null and nothing is selected.
                            this.lstStyle.SelectedItem =
                                this.m_oTypeFaceItems.FirstOrDefault(
                                itm => itm.Typeface.Style == oList[0].FontStyle
                                    && itm.FontWeight == oList[0].Weight
                                    && itm.FontStretch == oList[0].Stretch
                                    && itm.Win32FamilyName == oList[0].Win32FamilyName);
                            Dispatcher.BeginInvoke((Action)(() => {
                                lstStyle.ScrollIntoView(lstStyle.SelectedItem);
                            }));
                        }
                    }
                }
                //フォント高さ
                bExists = oList.Exists((oElement) => oList[0].FontHeight != oElement.FontHeight);
                if (bExists)
                {
                    cmbFontHeight.Text = string.Empty;
                }
                else
                {
                    cmbFontHeight.Text = oList[0].FontHeight.ToString();
                }
                //フォント幅
                bExists = oList.Exists((oElement) => oList[0].FontWidth != oElement.FontWidth);
                if (bExists)
                {
                    cmbFontWidth.Text = string.Empty;
                }
                else if(oList[0].IsAutoFontWidth)
                {
                    cmbFontWidth.Text = m_sFontWItemAuto;
                }
                else
                {
                    cmbFontWidth.Text = oList[0].FontWidth.ToString();
                }
                //アンダーライン
                bExists = oList.Exists((oElement) => oList[0].IsUnderLine != oElement.IsUnderLine);
                // A nullable toggle gives three states: null for mixed, otherwise the shared
                // value; OK writes only non-null states.
                tglFontUnderline.IsChecked = (bExists) ? null : new bool?(oList[0].IsUnderLine);
                //取り消し線
                bExists = oList.Exists((oElement) => oList[0].IsStrikethrough != oElement.IsStrikethrough);
                tglFontStrikethrough.IsChecked = (bExists) ? null : new bool?(oList[0].IsStrikethrough);
                //垂直
                bExists = oList.Exists((oElement) => oList[0].IsVertical != oElement.IsVertical);
                tglFontVertical.IsChecked = (bExists) ? null : new bool?(oList[0].IsVertical);
                //改行
                bExists = oList.Exists((oElement) => oList[0].IsLineFeed != oElement.IsLineFeed);
                tglFontLineFeed.IsChecked = (bExists) ? null : new bool?(oList[0].IsLineFeed);
                //滑らかゴシック
                bExists = oList.Exists((oElement) => oList[0].IsSharp != oElement.IsSharp);
                tglSharp.IsChecked = (bExists) ? null : new bool?(oList[0].IsSharp);
                //合字
                bExists = oList.Exists((oElement) => oList[0].IsLigature != oElement.IsLigature);
                tglLigature.IsChecked = (bExists) ? null : new bool?(oList[0].IsLigature);
                //自動移動方向
                bExists = oList.Exists((oElement) => oList[0].IsRightToLeft != oElement.IsRightToLeft);
                tglFlowDirection.IsChecked = (bExists) ? null : new bool?(oList[0].IsRightToLeft);
                //DPI対応
                this.UpdateTargetDpiAwareness(oList);
                //GDIキャラクタセット
                this.UpdateTargeGdiCharSet(oList);
                //等幅ピッチ
                bExists = oList.Exists((oElement) => oList[0].FixedPitch != oElement.FixedPitch);
                if (bExists)
                {
                    // Mixed pitch: null input is allowed and the editor is set to its null value
                    // of -1 with empty null text, so it shows blank and OK skips it.
                    spnFixedPitch.AllowNullInput = true;
                    spnFixedPitch.NullValue = -1;
                    spnFixedPitch.NullText = string.Empty;
                    spnFixedPitch.EditValue = -1;
                    spnFixedPitch.Text = string.Empty;
                }
                else
                {
                    // Uniform values turn null input off again so the editor shows and requires a
                    // real value.
                    spnFixedPitch.AllowNullInput = false;
                    spnFixedPitch.DotValue = oList[0].FixedPitch;
                }
                //ライン送り基本ピッチ
                bExists = oList.Exists((oElement) => oList[0].LineFeedPitch != oElement.LineFeedPitch);
                if (bExists)
                {
                    // Same blank-when-mixed setup as the fixed pitch, using -1 as the null value.
                    spnLineFeedPitch.AllowNullInput = true;
                    spnLineFeedPitch.NullValue = -1;
                    spnLineFeedPitch.NullText = string.Empty;
                    spnLineFeedPitch.EditValue = -1;
                    spnLineFeedPitch.Text = string.Empty;
                }
                else
                {
                    spnLineFeedPitch.AllowNullInput = false;
                    spnLineFeedPitch.DotValue = oList[0].LineFeedPitch;
                }
                //改行文字送り長さ
                bExists = oList.Exists((oElement) => oList[0].LineFeedCharLength != oElement.LineFeedCharLength);
                if (bExists)
                {
                    // Same blank-when-mixed setup; -1 is the null value even though the valid
                    // range starts at 0.
                    spnLineFeedCharLength.AllowNullInput = true;
                    spnLineFeedCharLength.NullValue = -1;
                    spnLineFeedCharLength.NullText = string.Empty;
                    spnLineFeedCharLength.EditValue = -1;
                    spnLineFeedCharLength.Text = string.Empty;
                }
                else
                {
                    spnLineFeedCharLength.AllowNullInput = false;
                    spnLineFeedCharLength.DotValue = oList[0].LineFeedCharLength;
                }
                //改行文字
                bExists = oList.Exists((oElement) => oList[0].LineFeedSymbol != oElement.LineFeedSymbol);
                // An empty box here is read by OK together with the mixed flag from btnOK_Click,
                // so a blank mixed value is not written back.
                cmbLineFeedSymbol.Text = (bExists) ? string.Empty : oList[0].LineFeedSymbol;
                //自動改行可能文字列
                bExists = oList.Exists((oElement) => oList[0].LineFeedableSymbol != oElement.LineFeedableSymbol);
                txtLineFeedableSymbol.Text = (bExists) ? string.Empty : oList[0].LineFeedableSymbol;
                //回転
                bExists = oList.Exists((oElement) => oList[0].Angle != oElement.Angle);
                if (bExists)
                {
                    // Angle uses Value rather than DotValue because it is not a length; mixed
                    // angles show blank through the same null setup.
                    spnAngle.AllowNullInput = true;
                    spnAngle.NullValue = -1;
                    spnAngle.NullText = string.Empty;
                    spnAngle.EditValue = -1;
                    spnAngle.Text = string.Empty;
                }
                else
                {
                    spnAngle.AllowNullInput = false;
                    spnAngle.Value = oList[0].Angle;
                }
            }
            this.lstFontName.Focus();
            // Recomputes enabled states from the values just loaded, since the toggle handlers
            // ignored changes while the window was loading.
            UpdateEnable();
        }
        #endregion
        #region 「フォント名」リスト選択変更
        /// <summary>
        /// 「フォント名」リスト選択変更時
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">ルート設定済みイベント状態</param>
        private void lstFontName_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // A cleared selection (for example SelectedIndex -1 from Loaded) leaves the style list
            // unchanged.
            if (this.lstFontName.SelectedItem == null)
            {
                return;
            }

            string sFontUnameItem = this.lstFontName.SelectedItem.ToString();

            if (!this.m_oFontNameItems.ContainsKey(sFontUnameItem))
            {
                return;
            }

            //フォントスタイルItemのSourceを変更
            this.lstStyle.ItemsSource = WindowsFontTypeFaces.GetInstance().GetTypefaces(this.m_oFontNameItems[sFontUnameItem].FontFamilyName);
            // A new font always starts on its first style and the default charset, because the old
            // style and charset may not exist in the new family.
            this.lstStyle.SelectedIndex = 0;
            drpGdiCharSet.SelectedValue = EnumFontCharSetTypes.Default;
        }
        #endregion

        #region 「フォントスタイル」リスト選択変更
        /// <summary>
        /// 「フォントスタイル」リスト選択変更時
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">ルート設定済みイベント状態</param>
        private void lstStyle_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            //フォントスタイルの注釈表示更新
            this.UpdateStyleNoteVisibility();
        }
        #endregion

        #region 「ヘルプ」ボタン
        /// <summary>
        /// 「ヘルプ」ボタン押下時
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">ルート設定済みイベント状態</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any error from showing help goes to the base handler with true instead of
                // escaping the click handler.
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (System.Exception ex)
            {
                base.HandleException(ex, true);
            }
        }
        #endregion
        #endregion

        #region メソッド
        #region プライベートメソッド
        /// <summary>
        /// コントールの活性状態の更新処理
        /// </summary>
        private void UpdateEnable()
        {
            //行送り
            spnLineFeedPitch.IsEnabled = spnLineFeedCharLength.IsEnabled = txtLineFeedableSymbol.IsEnabled = tglFontLineFeed.IsChecked == true;
            //DPI対応
            tglDpiAwareness.IsEnabled = tglSharp.IsChecked == true;
            //GDIキャラクタセット
            this.drpGdiCharSet.IsEnabled = cmbFontWidth.Text != m_sFontWItemAuto;

            EnumDeviceType stDeviceType = Manager.Design.Settings.DeviceType;
            //合字
            bool bCanChange = WindowsFontSettings.CanChangeLigatureSettings(stDeviceType, tglSharp.IsChecked);
            tglLigature.IsEnabled = bCanChange;
            //「滑らかゴシック」および「合字」が「オン」の場合は「自動移動方向」を有効にする。
            //それ以外の場合は「文字ボタン垂直」および「等幅ピッチ」を有効にする。
            var bAlignGlyph = WindowsFontSettings.IsEnabaleAlignGlyphSettings(stDeviceType, tglSharp.IsChecked, tglLigature.IsChecked);
            //自動移動方向
            tglFlowDirection.IsEnabled = !bAlignGlyph;
            //文字ボタン垂直
            tglFontVertical.IsEnabled = spnFixedPitch.IsEnabled = bAlignGlyph;
        }

        /// <summary>
        /// 値の検証
        /// </summary>
        /// <param name="sError">エラー内容</param>
        /// <returns></returns>
        private bool Validate(out string sError)
        {
            var oList = this.DataContext as List<WindowsFontSettings>;
            // Font name and style are required only for a single item; with several items a blank
            // list means mixed and is allowed.
            if (oList != null && oList.Count == 1)
            {
                if (this.lstFontName.SelectedIndex < 0)
                {
                    sError = this.GetString("FontNameIsInvalid.ValidationError");
                    return false;
                }

                if (this.lstStyle.SelectedIndex < 0)
                {
                    sError = this.GetString("FontStyleIsInvalid.ValidationError");
                    return false;
                }
            }

            // Blank height means mixed and passes; otherwise the text must parse and lie from 1 to
            // 1638 inclusive, so "0.5" and "2000" both fail.
            if (this.cmbFontHeight.Text != string.Empty)
            {
                double dblValue;
                if (!double.TryParse(this.cmbFontHeight.Text, out dblValue))
                {
                    sError = this.GetString("FontHeightIsInvalid.ValidationError");
                    return false;
                }
                if (dblValue < 1d || dblValue > 1638d)
                {
                    sError = this.GetString("FontHeightIsRangeOver.ValidationError");
                    return false;
                }
            }

            // Width follows the height rules, but the auto entry skips the check entirely.
            if (this.cmbFontWidth.Text != string.Empty && this.cmbFontWidth.Text != m_sFontWItemAuto)
            {
                double dblValue;
                if (!double.TryParse(this.cmbFontWidth.Text, out dblValue))
                {
                    sError = this.GetString("FontWidthIsInvalid.ValidationError");
                    return false;
                }
                if (dblValue < 1d || dblValue > 1638d)
                {
                    sError = this.GetString("FontWidthIsRangeOver.ValidationError");
                    return false;
                }
            }

            //回転入力で最大最小を同時に超えてしまう不具合の対応
            if (this.spnAngle.HasValidationError)
            {
                sError = this.GetString("AngleIsRangeOver.ValidationError");
                return false;
            }

            sError = string.Empty;
            return true;
        }

        /// <summary>
        /// フォントスタイルの注釈の表示更新
        /// </summary>
        private void UpdateStyleNoteVisibility()
        {
            // Starts collapsed and is always assigned in finally, so every early return hides the
            // note; it becomes visible only for a selected typeface whose IsDefined is false.
            var stVisibility = Visibility.Collapsed;
            try
            {
                var oTypeFaceItem = this.lstStyle.SelectedItem as TypeFaceItem;
                if (oTypeFaceItem == null)
                {
                    return;
                }
                if (oTypeFaceItem.IsDefined)
                {
                    return;
                }

                //出来ることがないので明示的にVisibilityを破棄しないと
                //優先度で負けてかき消すことが不可能となるため
                stVisibility = Visibility.Visible;
            }
            finally
            {
                this.imgStyleNote.Visibility = stVisibility;
            }
        }

        /// <summary>
        /// DPI対応(Setting→UI)
        /// </summary>
        /// <param name="oList">設定リスト</param>
        private void UpdateTargetDpiAwareness(List<WindowsFontSettings> oList)
        {
            // Shows the shared DPI flag, or null when any item differs from the first.
            var bExists = oList.Exists((oElement) => oList[0].IsDpiAwareness != oElement.IsDpiAwareness);
            this.tglDpiAwareness.IsChecked = bExists ? null : new bool?(oList[0].IsDpiAwareness);
        }
        /// <summary>
        /// DPI対応(UI→Setting)
        /// </summary>
        /// <param name="oItem">設定</param>
        private void UpdateSouceDpiAwareness(WindowsFontSettings oItem)
        {
            if (this.tglDpiAwareness.IsChecked != null && tglDpiAwareness.IsVisible)
            {
                // Only reached when the toggle is set and visible.
                oItem.IsDpiAwareness = (bool)tglDpiAwareness.IsChecked;
            }
        }

        /// <summary>
        /// GDIキャラクタセット(Setting→UI)
        /// </summary>
        /// <param name="oList">リスト</param>
        private void UpdateTargeGdiCharSet(List<WindowsFontSettings> oList)
        {
            var bExists = oList.Exists((oElement) => oList[0].GdiCharSet != oElement.GdiCharSet);
            // Mixed charsets give index -1; a uniform value selects its position in the sorted
            // item list, or -1 if FindIndex finds no item with that tag.
            this.drpGdiCharSet.SelectedIndex = bExists ? -1 : GdiCharSetItems.FindIndex((oItem) => ((EnumFontCharSetTypes)oItem.Tag) == oList[0].GdiCharSet);
        }
        /// <summary>
        /// GDIキャラクタセット(UI→Setting)
        /// </summary>
        /// <param name="oItem">設定</param>
        private void UpdateSouceGdiCharSet(WindowsFontSettings oItem)
        {
            // An unselected combo (mixed and untouched) keeps each item's own charset; otherwise
            // the selected value is cast to the charset enum and written.
            if (drpGdiCharSet.SelectedIndex != -1)
            {
                oItem.GdiCharSet = (EnumFontCharSetTypes)drpGdiCharSet.SelectedValue;
            }
        }
        #endregion
        #endregion
    }
}
