/*
 * Shared attribute editor that design-object panels derive from, covering position, rotation,
 * print colour, print condition, history saving and mouse operation. Setting MyData stores the
 * object in DataContext and runs ShowInitial, which sets spinner ranges and colour items and
 * refreshes each section. OnDesignSettingsChanged and OnDataPropertyChanged later rerun only the
 * sections that a change affects. Edit handlers call OnUpdatingData before a change and
 * OnUpdatedData after it; derived panels can override these hooks. m_oUndoBuffer carries one
 * buffer across print-condition and simple-scaling edits. Colour availability combines
 * m_oInvalidColors with printer capabilities and, for text, the font type.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.UI.Dialog;
using TELRIVIA.MLV5.MLDesign.File;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    using System.Text;
    using System.Windows.Controls;
    using EnumGraphicType = TELRIVIA.MLV5.Common.Design.EnumGraphicType;

    /// <summary>
    /// [共通属性編集]
    /// </summary>
    public abstract partial class CommonAttribute : PanelContentBase
    {
        #region フィールド

        /// <summary>
        /// Groups the constant strings: pack URIs for button icons, and resource keys that
        /// GetString turns into header text, tooltips, messages and description texts.
        /// </summary>
        private class Const
        {
            #region アイコン
            public struct Icon
            {
                public struct Print
                {
                    /// <summary>
                    /// PrintUri picks OK for the Command printing mode and GOK for any other mode;
                    /// ShowInitial starts both graphic-print images on GOK.
                    /// </summary>
                    public const string OK = "/MLDesign;component/Images/Design/PrintOK_24.png";
                    public const string GOK = "/MLDesign;component/Images/Design/PrintGOK_24.png";
                    public const string Cond = "/MLDesign;component/Images/Design/PrintCond_24.png";
                    public const string NotPrint = "/MLDesign;component/Images/Design/PrintNG_24.png";
                }

                public struct MouseOpe
                {
                    /// <summary>
                    /// OK is shown while CanMouseOperation is true and NG while it is false, both
                    /// in ShowUpdateCanMouseOperation and in tglCanMouseOperation_Click.
                    /// </summary>
                    public const string OK = "/MLCommon;component/Images/View/MouseOK_24.png";
                    public const string NG = "/MLCommon;component/Images/View/MouseNG_24.png";
                }
            }
            #endregion

            #region 座標設定
            public struct GrpPosUnit
            {
                /// <summary>
                /// The resource text behind this key is used as a format string;
                /// ShowUpdateUnitString puts the coordinate unit string into its {0}.
                /// </summary>
                public const string Header = "GrpPosUnit.Header";
            }
            public struct LblPosX
            {
                /// <summary>
                /// Passed to LibUI.ValidateNumber as the label used in the message when an X value
                /// fails the range check; LblPosY plays the same part for Y.
                /// </summary>
                public const string ValidateToolTip = "PosX.ValidateToolTip";
            }
            public struct LblPosY
            {
                public const string ValidateToolTip = "PosY.ValidateToolTip";
            }
            #endregion

            #region メッセージ
            public struct Message
            {
                /// <summary>
                /// Texts shown by btnColorWarn_Click and by drpPrintColor_EditValueChanging;
                /// RelativeSettingsText receives the object name as {0}.
                /// </summary>
                public struct ColorWarn
                {
                    /// <summary>
                    /// この項目は、ESCフォントが設定されています。ESCフォントでは、指定したカラーで出力できません。
                    /// </summary>
                    public const string Text = "ColorWarnning.Text";

                    /// <summary>
                    /// 相対設定されている「{0}」の参照先が変更されます。相対設定は解除されますがよろしいですか？
                    /// </summary>
                    public const string RelativeSettingsText = "ColorWarning.RelativeSettingsText";
                }

                /// <summary>
                /// drpRotation_Updating formats this with the object name as {0} before it asks to
                /// clear the relative settings of dependent objects.
                /// </summary>
                public struct RotationWarn
                {
                    /// <summary>
                    /// 相対設定されている「{0}」の参照先が変更されます。相対設定は解除されますがよろしいですか？
                    /// </summary>
                    public const string RelativeSettingsText = "RotationWarning.RelativeSettingsText";
                }

            }
            #endregion

            #region コントロール説明
            /// <summary>
            /// Title and content keys that UIElement_IsKeyboardFocusWithinChanged looks up when the
            /// matching control gains keyboard focus.
            /// </summary>
            public struct Description
            {
                public struct PosX
                {
                    public const string Title = "PosX.DescriptionTitle";
                    public const string Content = "PosX.DescriptionContent";
                }
                public struct PosY
                {
                    public const string Title = "PosY.DescriptionTitle";
                    public const string Content = "PosY.DescriptionContent";
                }
                public struct Rotation
                {
                    public const string Title = "Rotation.DescriptionTitle";
                    public const string Content = "Rotation.DescriptionContent";
                }
                public struct PrintColor
                {
                    public const string Title = "PrintColor.DescriptionTitle";
                    public const string Content = "PrintColor.DescriptionContent";
                }
                public struct ColorWarn
                {
                    public const string Title = "ColorWarn.DescriptionTitle";
                    public const string Content = "ColorWarn.DescriptionContent";
                }
                public struct Print
                {
                    public const string Title = "Print.DescriptionTitle";
                    public const string Content = "Print.DescriptionContent";
                }
                public struct PrintDetail
                {
                    public const string Title = "PrintDetail.DescriptionTitle";
                    public const string Content = "PrintDetail.DescriptionContent";
                }
                public struct IsHistorySave
                {
                    public const string Title = "IsHistorySave.DescriptionTitle";
                    public const string Content = "IsHistorySave.DescriptionContent";
                }
                public struct CanMouseOperation
                {
                    public const string Title = "CanMouseOperation.DescriptionTitle";
                    public const string Content = "CanMouseOperation.DescriptionContent";
                }
            }
            #endregion

        }

        #region 定数
        #region 回転

        /// <summary>
        /// Holds the rotation dropdown items as a dependency property, so it can serve as a binding
        /// source; the private setter is only called in Constructor.
        /// </summary>
        public static readonly DependencyProperty RotationItemsProperty = DependencyProperty.Register("RotationItems", typeof(List<ComboBoxEditItem>), typeof(CommonAttribute), new PropertyMetadata(null));

        #endregion
        #region 印字色
        /// <summary>
        /// Items of the print-colour dropdown; ChangePrintColorEnabled indexes this list by the
        /// numeric value of EnumPrintColor, so the item order must match the enum values.
        /// </summary>
        public static readonly DependencyProperty PrintColorItemsProperty = DependencyProperty.Register("PrintColorItems", typeof(List<ComboBoxEditItem>), typeof(CommonAttribute), new PropertyMetadata(null));
        #endregion
        #region 印字条件
        /// <summary>
        /// Items of the print-condition dropdown, built from EnumPrintMode; in the compact edition
        /// the Condition item is set to not enabled.
        /// </summary>
        public static readonly DependencyProperty PrintConditionItemsProperty = DependencyProperty.Register("PrintConditionItems", typeof(List<ComboBoxEditItem>), typeof(CommonAttribute), new PropertyMetadata(null));

        #endregion
        #endregion

        /// <summary>
        /// デザイン設定
        /// </summary>
        DesignSettings m_oSettings = null;

        /// <summary>
        /// データコンテキスト変更中
        /// </summary>
        bool m_bDataContextChanged = false;

        /// <summary>
        /// PosYの単位
        /// </summary>
        string m_sUnit = string.Empty;

        /// <summary>
        /// 印字色無効コレクション
        /// </summary>
        List<EnumPrintColor> m_oInvalidColors = null;

        /// <summary>
        /// Buffer returned by OnUpdatingData and kept between calls. drpPrintCondition_Updating
        /// sets it and drpPrintCondition_Updated clears it, so any change ShowUpdatePrintMode makes
        /// during that edit can be registered. btnSimpleGraphicPrint_Click also stores it, and
        /// clears it only when the adjustment dialog returns OK.
        /// </summary>
        DesignUndoBufferInfo m_oUndoBuffer = null;

        /// <summary>
        /// データの更新前後で印刷色のチェック処理を実施するか
        /// ※前後にチェック処理をすると、確認メッセージが「はい」「いいえ」で表示されるためフラグで制御する
        /// </summary>
        bool m_IsSkipPrintColorOnUpdatingData = false;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oObject">データ</param>
        /// <param name="oInvalidColors">エラーにすべきカラーのリスト</param>
        public CommonAttribute(DesignObject oObject, List<EnumPrintColor> oInvalidColors)
        {
            // Keeps the caller's list itself rather than a copy, so additions and removals made by
            // UpdatePrintColorEnabled change the list the caller passed in; a null list means no
            // colour is hidden up front.
            m_oInvalidColors = oInvalidColors;
            Constructor();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommonAttribute()
        {
            // Without an invalid-colour list, only printer capabilities and the font checks decide
            // which colours are offered.
            Constructor();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        void Constructor()
        {
            // Must come first: the steps below use spnPosX, spnPosY and other named controls,
            // which WPF assigns while loading the XAML here.
            InitializeComponent();

            // 全コンボボックスでの項目リストを作成
            RotationItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumRotation));
            // The colour list has to exist before SetPrinterColorItems runs below, because that
            // method indexes into it.
            PrintColorItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumPrintColor));
            PrintConditionItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumPrintMode));

            // コンパクトエディションの場合は条件印字を選択できないようにする
            if (MLDesign.Manager.App.IsCompactEdition)
            {
                // In the compact edition the Condition entry is marked not enabled, so conditional
                // printing cannot be picked from the list.
                LibUI.SetIsEnabledItemSource(PrintConditionItems, EnumPrintMode.Condition, false);
            }

            // プリンタに応じた色一覧の表示
            SetPrinterColorItems();

            // 座標入力コントロールにイベントを追加
            spnPosX.OnValidate += this.spnPosX_OnValidate;
            // Both spinners report validation through these handlers, which check the typed value
            // against the spinner's current minimum and maximum.
            spnPosY.OnValidate += this.spnPosY_OnValidate;
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// データオブジェクト
        /// </summary>
        public DesignObject MyData
        {
            // Returns null when DataContext is empty or holds something other than a DesignObject;
            // the refresh methods dereference MyData, so they need an object to be set already.
            get
            {
                if (this.DataContext is DesignObject)
                {
                    return this.DataContext as DesignObject;
                }
                return null;
            }
            set
            {
                // DataContext is assigned before ShowInitial, so every refresh inside it reads the
                // new object through MyData.
                this.DataContext = value;
                ShowInitial();
            }
        }

        /// <summary>
        /// データコンテキスト変更中
        /// </summary>
        public bool DataContextChanged
        {
            // False after UserControlDataContextChanged runs, and true again once ShowInitial
            // finishes, even when ShowInitial returned early because the control was not
            // initialized.
            get { return m_bDataContextChanged; }
        }

        /// <summary>
        /// 角度一覧
        /// </summary>
        public List<ComboBoxEditItem> RotationItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(RotationItemsProperty); }
            // The colour and condition lists have protected setters, so derived panels can replace
            // them; this list can only be set from within the class.
            private set { SetValue(RotationItemsProperty, value); }
        }
        /// <summary>
        /// 印字色一覧
        /// </summary>
        public List<ComboBoxEditItem> PrintColorItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(PrintColorItemsProperty); }
            protected set { SetValue(PrintColorItemsProperty, value); }
        }
        /// <summary>
        /// 印字条件一覧
        /// </summary>
        public List<ComboBoxEditItem> PrintConditionItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(PrintConditionItemsProperty); }
            protected set { SetValue(PrintConditionItemsProperty, value); }
        }

        /// <summary>
        /// 印字条件
        /// </summary>
        public virtual EnumPrintMode PrintMode { get; set; }

        /// <summary>
        /// マウス操作可・不可フラグ
        /// </summary>
        public virtual bool CanMouseOperation { get; set; }

        /// <summary>
        /// 印字条件設定
        /// </summary>
        public virtual PrintConditionSettings PrintConditionSettings { get; set; }

        /// <summary>
        /// 印刷ボタンの画像Uri
        /// </summary>
        private string PrintUri
        {
            // Asks the object for its printing mode under the current printer info; Command yields
            // the OK icon and any other mode yields GOK.
            get
            {
                if (MyData.GetPrintingMode(Manager.Design.PrinterInfo) == EnumPrintingMode.Command)
                {
                    return Const.Icon.Print.OK;
                }
                else
                {
                    return Const.Icon.Print.GOK;
                }
            }
        }
        #endregion

        #region メソッド

        #region イベント

        /// <summary>
        /// デザイン設定が変更された
        /// 履歴実行した場合に来る
        /// </summary>
        /// <param name="sPropertyName"></param>
        public override void OnDesignSettingsChanged(string sPropertyName)
        {
            // Only the setting names listed below are handled; any other name is ignored.
            switch (sPropertyName)
            {
                // The spinners are first refreshed from their bound source, then their dot ranges
                // are reset for the new unit, and last the group header is rewritten with the new
                // unit string.
                case "CoordinateUnit":
                    spnPosX.UpdateSource();
                    spnPosY.UpdateSource();
                    SetPropPosX();
                    SetPropPosY();
                    ShowUpdateUnitString();
                    break;

                // A change of printer model or dots per mm changes the dot limits of both spinners
                // and which colours the printer supports, so both are recomputed; the unit text
                // stays as it was.
                case "PrinterModel":
                case "PrinterDpm":

                    // Spinの表示を更新
                    spnPosX.UpdateSource();
                    spnPosY.UpdateSource();
                    // プロパティ（マイナス範囲）の計算も行う
                    SetPropPosX();
                    SetPropPosY();

                    // Reapplies the invalid colours and the printer's reverse and two-colour
                    // support to the colour list.
                    SetPrinterColorItems();
                    break;
            }

        }

        /// <summary>
        /// オブジェクトのデータプロパティが変更された
        /// 履歴実行した場合に来る
        /// </summary>
        /// <param name="sPropertyName"></param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // Maps each changed data property to the one section it affects; other names cause no
            // refresh.
            switch (sPropertyName)
            {
                // A font change is handled like a colour change, because the font type decides
                // whether reverse printing is offered and may force the colour to black.
                case "PrintColor":
                case "PrinterFontName":
                    // 印字色を設定
                    ShowUpdatePrintColor();
                    break;
                // Each of these can change whether simple scaling applies, so the print section is
                // rebuilt; that rebuild ends by refreshing the print condition.
                case "GraphicType":
                case "IsPathGraphicVariable":
                case "ConvertMethod":
                case "PrintingMode":
                    // 印字モードを設定
                    ShowUpdatePrint();
                    break;
                // Passes true, so ShowUpdatePrintMode may take its skip exit, run the
                // missing-reference check and reset the variable number.
                case "PrintMode":
                    ShowUpdatePrintMode(true);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// グラフィック印字調整画像の更新
        /// </summary>
        protected virtual void UpdateGraphicPrint()
        {
        }

        #region Originカスタマイズ対応

        #region 座標

        /// <summary>
        /// 座標の表示
        /// </summary>
        protected void HidePos()
        {
            // Collapses the whole position grid, hiding both X and Y.
            grdPos.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// X座標の表示
        /// </summary>
        protected void HidePosX()
        {
            // Hides only the X label and spinner; Y stays visible.
            lblPosX.Visibility = Visibility.Collapsed;
            spnPosX.Visibility = Visibility.Collapsed;
        }
        #endregion
        #region カラー
        /// <summary>
        /// 画像の印字色を更新する
        /// </summary>
        protected virtual void UpdatePrintColor()
        {
            //各Classによって異なるため、各Classでオーバーライドします
            lblPrintColor.Visibility = Visibility.Collapsed;
            // The base class hides the colour label and colour grid; a derived panel that supports
            // colour overrides this method and sets their visibility itself.
            grdColor.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 指定された色の活性状態を変更する。
        /// </summary>
        /// <remarks>
        /// 現在指定した値が有効な値である場合、
        /// 値に新たな色は指定されない。
        /// </remarks>
        /// <param name="eColor"></param>
        /// <param name="bEnabled"></param>
        protected void UpdatePrintColorEnabled(EnumPrintColor eColor, bool bEnabled)
        {
            // 有効な場合は、2色・逆印指定可能かどうか
            if (bEnabled)
            {
                // プリンタ情報を取得
                PrinterInfo printerInfo = MLDesign.Manager.Design.PrinterInfo;

                // プリンタ情報が取得できた場合
                if (printerInfo != null)
                {
                    // 指定可能かどうか
                    switch (eColor)
                    {
                        // When the caller enables a colour, reverse is still offered only if the
                        // printer has a reverse command, and red only if it supports two colours;
                        // other colours keep the caller's value, as does every colour when no
                        // printer info is loaded. After this check the colour is taken out of
                        // m_oInvalidColors, even when the printer check turned it off.
                        case EnumPrintColor.Reverse: // 逆印
                            bEnabled = printerInfo.ReverseCommand.Exist;
                            break;

                        case EnumPrintColor.Red: // 2色
                            // 2色コマンドがあるかどうか
                            bEnabled = printerInfo.ObjectCommon.TwoColor;
                            break;
                    }
                }
                // エラーカラーの場合は、エラーカラーコレクションから削除
                if (m_oInvalidColors != null) m_oInvalidColors.Remove(eColor);
            }
            else
            {
                // エラーカラーの場合エラーカラーコレクションに追加
                if (m_oInvalidColors == null)
                {
                    // Creates the list on first use; the colour is remembered as invalid, so later
                    // SetPrinterColorItems calls keep hiding it.
                    m_oInvalidColors = new List<EnumPrintColor>();
                    m_oInvalidColors.Add(eColor);
                }
                else
                {
                    // Checked so the same colour is not added twice.
                    if (!m_oInvalidColors.Contains(eColor))
                        m_oInvalidColors.Add(eColor);
                }
            }


            // 指定できない場合は、項目非表示
            this.ChangePrintColorEnabled(eColor, bEnabled);
        }
        #endregion

        #endregion

        /// <summary>
        /// 初期表示
        /// </summary>
        private void ShowInitial()
        {
            // Returns before the control has been initialized; the finally block still sets the
            // context-changed flag in that case.
            try
            {
                // 未初期化なら抜ける
                if (!this.IsInitialized) return;

                // デザイン設定
                m_oSettings = MLDesign.Manager.Design.Settings;
                // Sheet-setting changes are watched only when design settings exist.
                if (m_oSettings != null)
                {
                    // シート設定を監視
                    m_oSettings.SheetSettings.PropertyChanged += SheetSettings_PropertyChanged;
                }

                // Runs before the items and values below are set, so the derived panel has already
                // decided whether the colour row is visible.
                UpdatePrintColor();//親クラスで各自設定するのでここで更新します。

                // 画像初期化
                imgSimpleGraphicPrint.Source
                    = new BitmapImage(new Uri(Const.Icon.Print.GOK, UriKind.Relative));
                imgGraphicPrint.Source
                    = new BitmapImage(new Uri(Const.Icon.Print.GOK, UriKind.Relative));

                // Starts on the OK icon; ShowUpdateCanMouseOperation below replaces it to match
                // CanMouseOperation.
                imgMouseOpe.Source
                    = new BitmapImage(new Uri(Const.Icon.MouseOpe.OK, UriKind.Relative));

                // 各プロパティの設定
                SetPropPosY();
                // Ranges and colour items are set before the values are refreshed, so the spinners
                // already use the current printer density and unit when their values are shown.
                SetPropPosX();
                SetPrinterColorItems();

                // 各プロパティの値を設定
                ShowUpdatePosX();
                ShowUpdatePosY();
                ShowUpdateUnitString();
                ShowUpdatePrintColor();

                // 印字条件の表示更新
                ShowUpdatePrintMode();

                // 角度の表示更新
                ShowUpdateRotation(Visibility.Visible);

                // 座標詳細の表示更新
                ShowUpdatePosDetail();

                // 印刷設定の表示制御
                ShowUpdatePrint();

                // マウス操作可・不可フラグ
                ShowUpdateCanMouseOperation();

            }
            finally
            {
                // Set in finally, so the flag is raised even if a refresh step throws.
                m_bDataContextChanged = true;
            }


        }

        /// <summary>
        /// 単位の表記を更新する
        /// </summary>
        private void ShowUpdateUnitString()
        {
            // Kept in m_sUnit and inserted into the position group header; for example, a header
            // text of "Position ({0})" with the unit "mm" becomes "Position (mm)".
            m_sUnit = MLDesign.Manager.Design.CoordinateUnitString;
            string sHeader = GetString(Const.GrpPosUnit.Header);
            grpPosition.Header = string.Format(sHeader, m_sUnit);
        }

        /// <summary>
        /// 印字条件の表示更新
        /// </summary>
        private void ShowUpdatePrintMode(bool bIsPrintModeChanged = false)
        {
            // Errors go to HandleException instead of propagating, so a failure here does not stop
            // the caller's refresh.
            try
            {
                // 印字条件の確認を省略する場合は抜ける
                if (bIsPrintModeChanged && MLDesign.Manager.Design.IsSkipPrintCondition())
                {
                    // Only a call that reports a real print-mode change can leave here; the
                    // initial and print-section refreshes pass false and never take this exit.
                    return;
                }

                // 印字条件ボタンの活性状態制御
                if (PrintMode == EnumPrintMode.Condition)
                {
                    // The detail button is usable only in conditional mode. When the mode has just
                    // changed and CheckError reports a missing variable or check table, the
                    // condition dialog opens at once with the buffer kept by
                    // drpPrintCondition_Updating.
                    btnPrintDetail.IsEnabled = true;

                    // 印字条件が選択された際の、エラーチェック
                    if (bIsPrintModeChanged && CheckError(MyData.PrintConditionSettings))
                    {
                        //設定する。
                        SetPrintConditionDialog(m_oUndoBuffer);
                    }
                }
                else
                {
                    // Outside conditional mode the detail button is disabled, and below the
                    // referenced variable number is reset to 0.
                    btnPrintDetail.IsEnabled = false;
                }

                // 変数参照番号の初期化
                if (PrintMode != EnumPrintMode.Condition
                    && MyData.PrintConditionSettings.VariableNumber != null)
                {
                    //印字条件なしの場合のみ、初期化する。
                    MyData.PrintConditionSettings.VariableNumber.Number = 0;
                    // m_oUndoBuffer is set only while a print-condition edit is in progress, so a
                    // reset that happens during other refreshes is not registered.
                    if (m_oUndoBuffer != null)
                    {
                        //アンドゥバッファへの登録
                        MLDesign.Manager.Input.DesignChanged(m_oUndoBuffer.BufferItem);
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        /// <summary>
        /// 印字色の表示更新
        /// </summary>
        private void ShowUpdatePrintColor()
        {
            // The warning button is shown only while the colour is reverse; with no DesignObject
            // as context the button is left as it was.
            if (this.DataContext is DesignObject)
            {
                DesignObject oDesignObject = this.DataContext as DesignObject;

                // 逆印だったら警告表示
                if (oDesignObject != null && oDesignObject.PrintColor == EnumPrintColor.Reverse)
                {
                    // Reverse is the colour this button warns about; clicking it shows the
                    // ESC-font colour message.
                    btnColorWarn.Visibility = Visibility.Visible;
                }
                else
                {
                    btnColorWarn.Visibility = Visibility.Collapsed;
                }
            }

            // テキストのみの処理
            if (MyData != null && MyData is Common.Design.Data.Text)
            {
                Common.Design.Data.Text oText = MyData as Common.Design.Data.Text;

                // ESCフォントの場合
                if (oText.FontType == EnumFontType.ESCFont)
                {
                    // 逆印を無効化
                    ChangePrintColorEnabled(EnumPrintColor.Reverse, false);
                    // ESC fonts cannot reverse-print, so the option is hidden. Any colour other
                    // than Black or Red, including a reverse print already set, falls back to
                    // Black.
                    if (!oText.PrintColor.Equals(EnumPrintColor.Black))
                    {
                        if (!oText.PrintColor.Equals(EnumPrintColor.Red))
                        {
                            oText.PrintColor = EnumPrintColor.Black;
                        }
                    }
                }
                // プリンタフォントの場合
                else if (oText.FontType == EnumFontType.Printer)
                {
                    // フォント情報取得
                    Font oPrinterFont
                        = MLDesign.Manager.Design.Printer.PrinterInfo.Fonts.FirstOrDefault(vm => vm.FontBasic.Model.Equals(oText.FontName));

                    // The font is found by matching its model name with the text's font name; when
                    // none matches, the printer's colour rules apply as for any other font.
                    // Reverse is hidden directly here rather than through m_oInvalidColors, so
                    // switching to a font that reaches SetPrinterColorItems shows reverse again if
                    // the printer supports it.
                    if (oPrinterFont != null)
                    {
                        // 文字指定コマンドの場合
                        if (oPrinterFont.IsMultilingualFont || oPrinterFont.IsScalableFont)
                        {
                            // 逆印を無効化
                            ChangePrintColorEnabled(EnumPrintColor.Reverse, false);
                            // Multilingual and scalable printer fonts get the same treatment as
                            // ESC fonts: reverse is hidden and any colour other than black or red
                            // is changed to black.
                            if (!oText.PrintColor.Equals(EnumPrintColor.Black))
                            {
                                if (!oText.PrintColor.Equals(EnumPrintColor.Red))
                                {
                                    oText.PrintColor = EnumPrintColor.Black;
                                }
                            }
                        }
                        // テキストコマンドの場合
                        else
                        {
                            // プリンタ情報に合わせたカラーを活性化
                            SetPrinterColorItems();
                        }
                    }
                    else
                    {
                        // プリンタ情報に合わせたカラーを活性化
                        SetPrinterColorItems();
                    }
                }
                else
                {
                    // プリンタ情報に合わせたカラーを活性化
                    SetPrinterColorItems();
                }
            }
        }

        /// <summary>
        /// 印刷設定の表示制御
        /// </summary>
        private void ShowUpdatePrint()
        {
            // The inner catch lets the print-mode refresh at the end run even when the scaling
            // logic throws; the outer catch guards that refresh.
            try
            {
                try
                {
                    // With command printing, or with the device type tested here, neither the
                    // simple-scaling button nor the graphic-print image is shown.
                    if (
                           // 全通過の時は簡易拡大縮小非表示、拡大縮小表示
                           (MyData.GetPrintingMode(Manager.Design.PrinterInfo) == EnumPrintingMode.Command)
                           ||
                           // デバイスタイプがシールの時は簡易拡大縮小非表示、拡大縮小表示
                           (MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                    )
                    {
                        btnSimpleGraphicPrint.Visibility = Visibility.Collapsed;
                        imgGraphicPrint.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // Simple scaling is offered only for non-text graphics converted with
                        // method M that are either pasted bitmaps loaded by path, or input
                        // graphics whose variable holds a path graphic.
                        bool bEmbedSettable = false;

                        //
                        //グラフィック
                        //

                        if (!(MyData is Common.Design.Data.Text) && MyData is Common.Design.Data.Graphic)
                        {
                            Common.Design.Data.Graphic data = MyData as Common.Design.Data.Graphic;

                            if (data != null && data.ActualConvertMethod == EnumConvertMethod.M)
                            {
                                // 「ビットマップ」かつ「コマンド埋め込みなし」
                                if (data.GraphicType == EnumGraphicType.Paste && data.EntryMethod == EnumEntryMethod.Path)
                                {
                                    bEmbedSettable = true;
                                }
                                // 「変数に登録されているBMPデータ」かつ「変数パスグラフィック」
                                else if (data.GraphicType == EnumGraphicType.Input)
                                {

                                    // The variable may be missing, in which case bEmbedSettable
                                    // stays false.
                                    var item = MLDesign.Manager.Variable.GetVariableItem(data.VariableReference, data.VariableNumber);
                                    // 運用途中でデータが削除されるなどもあるので、変数がとれなかったらスルー
                                    if (item != null)
                                    {
                                        // プロパティ値のチェック
                                        data.IsPathGraphicVariable = item.IsPathGraphic();

                                        // The path-graphic flag was just written onto the object,
                                        // so each refresh of this section updates
                                        // IsPathGraphicVariable as a side effect.
                                        if (data.IsPathGraphicVariable)
                                        {
                                            bEmbedSettable = true;
                                        }
                                    }
                                }
                            }
                        }

                        //
                        //簡易変倍機能処理
                        //
                        if (bEmbedSettable)
                        {
                            //簡易変倍ボタンを使用できるようにする
                            btnSimpleGraphicPrint.Visibility = Visibility.Visible;
                            imgGraphicPrint.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            //簡易変倍ボタンを使用できないようにする
                            MyData.SimpleGraphicAdjust = 128;
                            // Without simple scaling, the object's adjustment value is reset to
                            // 128 and the graphic-print image is shown in place of the button.
                            btnSimpleGraphicPrint.Visibility = Visibility.Collapsed;
                            imgGraphicPrint.Visibility = Visibility.Visible;
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Reported without rethrowing, so ShowUpdatePrintMode below still runs.
                    HandleException(ex, false);
                }

                // 印字条件の表示更新
                ShowUpdatePrintMode();
            }
            catch (Exception ex)
            {
                // Catches a failure of the print-mode refresh itself.
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// マウス操作可・不可の表示更新
        /// </summary>
        private void ShowUpdateCanMouseOperation()
        {
            try
            {
                Uri uri;
                // Both the toggle's checked state and the icon follow CanMouseOperation; the
                // separate try around the image load means a failed load does not undo the toggle
                // state already set.
                if (CanMouseOperation)
                {
                    uri = new Uri(Const.Icon.MouseOpe.OK, UriKind.Relative);
                    tglCanMouseOperation.IsChecked = true;
                }
                else
                {

                    uri = new Uri(Const.Icon.MouseOpe.NG, UriKind.Relative);
                    tglCanMouseOperation.IsChecked = false;
                }

                // 画像の読み込み
                try
                {
                    // Loaded from the relative pack URI chosen above.
                    imgMouseOpe.Source = new BitmapImage(uri);
                }
                catch (Exception ex)
                {
                    this.HandleException(ex, false);
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }


        /// <summary>
        /// X座標の表示更新
        /// </summary>
        private void ShowUpdatePosX()
        {
            // グループが含まれる場合、座標を変更できないようにする
            if (MLDesign.Manager.Design.IsContainsGrouping(MyData.Name))
            {
                // Positions of objects that the manager reports as part of a group cannot be
                // edited here; ShowUpdatePosY, ShowUpdatePosDetail and ShowUpdateRotation use the
                // same test.
                spnPosX.IsEnabled = false;
            }
            else
            {
                spnPosX.IsEnabled = true;
            }
        }

        /// <summary>
        /// Y座標の表示更新
        /// </summary>
        private void ShowUpdatePosY()
        {
            // グループが含まれる場合、座標を変更できないようにする
            if (MLDesign.Manager.Design.IsContainsGrouping(MyData.Name))
            {
                // Same rule as for X: grouped objects keep their Y position.
                spnPosY.IsEnabled = false;
            }
            else
            {
                spnPosY.IsEnabled = true;
            }
        }

        /// <summary>
        /// Y座標の各プロパティの設定
        /// </summary>
        private void SetPropPosY()
        {
            //コンバーターを呼び出し単位変更を行う
            UnitConverter converter = new UnitConverter();
            // The limits are fixed at -5000 and 5000 millimetres and converted to dots at the
            // printer's dots per mm. SetDotRange then receives the current unit together with the
            // density, so the spinner can show the limits in the chosen unit.
            UnitConverter.ConvertParam convertParameter = new UnitConverter.ConvertParam();
            convertParameter.BaseUnit = EnumCoordinateUnit.Mm;
            convertParameter.Unit = EnumCoordinateUnit.Dot;      //Dotを指定
            // PrinterInfo.Device is read here, so printer info must be loaded before the ranges
            // are set.
            convertParameter.Density = MLDesign.Manager.Design.PrinterInfo.Device.Dpm;

            // The converter returns an object, which is cast back to decimal for SetDotRange.
            decimal nMinDot = (decimal)converter.Convert(-5000, typeof(decimal), convertParameter, System.Globalization.CultureInfo.CurrentCulture);
            decimal nMaxDot = (decimal)converter.Convert(5000, typeof(decimal), convertParameter, System.Globalization.CultureInfo.CurrentCulture);

            // プロパティ範囲セットは座標変更関数を呼び出して行う        
            spnPosY.SetDotRange(Manager.Design.CoordinateUnit, convertParameter.Density, nMinDot, nMaxDot);
        }

        /// <summary>
        /// X座標の各プロパティの設定
        /// </summary>
        private void SetPropPosX()
        {
            //コンバーターを呼び出し単位変更を行う
            UnitConverter converter = new UnitConverter();
            // Same steps as SetPropPosY, applied to spnPosX; callers update both whenever the unit
            // or printer changes.
            UnitConverter.ConvertParam convertParameter = new UnitConverter.ConvertParam();
            convertParameter.BaseUnit = EnumCoordinateUnit.Mm;
            convertParameter.Unit = EnumCoordinateUnit.Dot;      //Dotを指定
            convertParameter.Density = MLDesign.Manager.Design.PrinterInfo.Device.Dpm;

            decimal nMinDot = (decimal)converter.Convert(-5000, typeof(decimal), convertParameter, System.Globalization.CultureInfo.CurrentCulture);
            decimal nMaxDot = (decimal)converter.Convert(5000, typeof(decimal), convertParameter, System.Globalization.CultureInfo.CurrentCulture);

            // プロパティ範囲セットは座標変更関数を呼び出して行う        
            spnPosX.SetDotRange(Manager.Design.CoordinateUnit, convertParameter.Density, nMinDot, nMaxDot);
        }

        /// <summary>
        /// 色の活性状態を変更する
        /// </summary>
        /// <remarks>
        /// 現在指定した値が有効な値である場合、
        /// 値に新たな色は指定されない。
        /// </remarks>
        /// <param name="eColor"></param>
        /// <param name="bEnabled"></param>
        private void ChangePrintColorEnabled(EnumPrintColor eColor, bool bEnabled)
        {
            // 色に対応する項目を取得
            UIElement oItem = PrintColorItems[(int)eColor];
            // The item is picked by position; for example, a colour whose enum value is 2 uses
            // PrintColorItems[2]. Hiding and disabling go together, so an unsupported colour is
            // not shown at all.
            oItem.IsEnabled = bEnabled;
            oItem.Visibility = bEnabled ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// マスクを作る
        /// </summary>
        /// <param name="nLength"></param>
        /// <param name="bIsFloatValue"></param>
        /// <param name="nDefimalPlaces"></param>
        /// <returns></returns>
        private string CreateMask(int nLength, bool bIsFloatValue, int nDefimalPlaces)
        {
            StringBuilder sbMask = new StringBuilder();

            // Builds a numeric mask from nLength - 1 optional digits, one required digit, and then
            // a point with nDefimalPlaces optional digits when decimals are allowed. For example,
            // CreateMask(4, true, 2) gives "###0.##", CreateMask(3, false, 2) gives "##0", and a
            // length of 0 gives just "0".
            if (nLength > 0)
            {
                //整数部分の出力
                sbMask.Append(new string('#', nLength - 1));
            }
            //0を挿入
            sbMask.Append(new string('0', 1));

            //小数点以下がある場合はそれを加える
            if (nDefimalPlaces > 0 & bIsFloatValue)
            {
                // Added only when both conditions hold; with bIsFloatValue false the decimal part
                // is left out, whatever nDefimalPlaces is.
                sbMask.Append(".");
                sbMask.Append(new string('#', nDefimalPlaces));
            }

            return sbMask.ToString();
        }

        /// <summary>
        /// 設定されている単位のドット数を取得する
        /// (ドット→選択している単位のドット、ドット以外→プリンタのドットへ変換)
        /// </summary>
        /// <param name="nValue"></param>
        /// <returns></returns>
        private decimal GetCoordinateValueToDot(decimal nValue)
        {
            // Returns 0 when no printer info is loaded.
            decimal nDot = 0;
            // プリンタ情報がなければ 0 を返す
            if (MLDesign.Manager.Design.PrinterInfo == null) return nDot;

            // 0 は mm、1 は inch、それ以外は Dot
            switch (MLDesign.Manager.Design.CoordinateUnit)
            {
                case EnumCoordinateUnit.Mm:
                    // Millimetres are converted by the device's MM2Dot.
                    nDot = MLDesign.Manager.Design.PrinterInfo.Device.MM2Dot(nValue);
                    break;

                case EnumCoordinateUnit.Inch:
                    // The inch value first goes through Convert.ToInt32, which rounds to the
                    // nearest integer and rounds halves to even, so 1.6 becomes 2 and 2.5 becomes
                    // 2. The result is then turned into text and parsed back; a failed parse
                    // leaves 0.
                    decimal.TryParse(MLDesign.Manager.Design.PrinterInfo.Device.Inch2Dot(Convert.ToInt32(nValue)).ToString(), out nDot);
                    break;


                default:
                    // Any other unit is treated as dots already and returned unchanged.
                    nDot = nValue;
                    break;
            }
            return nDot;
        }

        /// <summary>
        /// 印字座標の設定
        /// </summary>        
        /// <param name="oUndo"></param>
        private EnumResult SetPrintPosition(DesignUndoBufferInfo oUndo)
        {
            // MyData is handed to the position dialog by ref; on OK, X and Y or the reference
            // settings are copied back from the returned object.
            DesignObject oDesignObject = MyData;
            EnumResult eResult = MLDesign.Manager.Design.SetPrintPosition(this, ref oDesignObject);

            // Every step below depends on OK; any other result skips them all.
            if (eResult == EnumResult.OK)
            {
                MyData.X = oDesignObject.X;

                // 基準物の指定が変った場合は新しく設定
                if (!MyData.UnderlyingObject.Equals(oDesignObject.UnderlyingObject) ||
                    MyData.DistanceFromObject != oDesignObject.DistanceFromObject)
                {
                    // When the reference object or the distance to it changed, the object is
                    // re-linked and its Y is recomputed from the reference; otherwise the plain Y
                    // from the dialog is used.
                    MyData.UnderlyingObject = oDesignObject.UnderlyingObject;

                    DesignObject oPrevDesignObject
                        = MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.GetUnderlyingObject(MyData);

                    if (oPrevDesignObject != null)
                    {
                        // The distance is written and SetRelativeYDot runs while
                        // IsCalDistanceFromObj is off; the flag is turned back on afterwards.
                        MyData.IsCalDistanceFromObj = false;
                        MyData.DistanceFromObject = oDesignObject.DistanceFromObject;
                        MyData.SetRelativeYDot(oPrevDesignObject, false);
                        MyData.IsCalDistanceFromObj = true;
                    }
                    else
                    {
                        // No reference object was found for the new setting, so the relative
                        // settings are cleared.
                        MyData.InitRelativeSettings();
                    }
                }
                else
                {
                    // The reference is unchanged, so only the Y value from the dialog is taken.
                    MyData.Y = oDesignObject.Y;
                }

                //アンドゥバッファへの登録
                if (oUndo != null)
                {
                    // Registered before UpdateY and the reload of referenced files;
                    // btnPosDetail_Click then calls Regist on the same buffer when the result is
                    // OK.
                    MLDesign.Manager.Input.DesignChanged(oUndo.BufferItem);
                }

                // Recomputes Y after the new reference or value has been applied.
                MyData.UpdateY();

                // 参照ファイルの再読み込み
                MLDesign.Manager.File.LoadReferFiles();
            }

            // btnPosDetail_Click acts only on OK.
            return eResult;
        }

        /// <summary>
        /// [チェック]機能
        /// </summary>
        /// <param name="oPrintConditionSettings"></param>
        /// <returns></returns>
        private bool CheckError(PrintConditionSettings oPrintConditionSettings)
        {
            // 値判定の場合は、すでに存在しているか確認
            if (oPrintConditionSettings.ConditionDataType == EnumCoditionDataType.Variable)
            {
                // Returns true, meaning a referenced item is missing, as soon as one check fails.
                // For variable conditions a local reference must be a known local variable; any
                // other reference needs a loaded global file that holds the variable number.
                if (oPrintConditionSettings.VariableReference == EnumVariableReference.Local)
                {
                    VariableItem oVariableItem;
                    if (!MLDesign.Manager.Variable.GetVariable(oPrintConditionSettings.VariableNumber, out oVariableItem))
                    {
                        return true;
                    }
                }
                else
                {
                    // Without a global file, a global variable reference counts as missing.
                    if (!MLDesign.Manager.File.HasGlobal)
                    {
                        return true;
                    }
                    VariableItem oItem = MLDesign.Manager.File.GlobalFile.Variables.GetVariable(oPrintConditionSettings.VariableNumber);
                    if (oItem == null)
                    {
                        return true;
                    }
                }
            }

            // 項目の場合は、グローバルが存在するか、チェックテーブルが存在するか、
            if (oPrintConditionSettings.ConditionType == EnumConditionType.LocalCheckTable)
            {
                // A local check-table condition needs the named table to exist; a global one needs
                // its check file to load and to contain the named table. Other condition types
                // pass this part.
                if (!MLDesign.Manager.CheckTable.HasCheckTable(oPrintConditionSettings.CheckTableName))
                {
                    return true;
                }
            }
            else if (oPrintConditionSettings.ConditionType == EnumConditionType.GlobalCheckTable)
            {
                string sErrorMessage;
                MLFile oCheckFile = null;

                // A failure to load the file counts as a missing reference.
                if (MLDesign.Manager.File.LoadGlobalCheckTableFile(oPrintConditionSettings.GlobalCheckFileName, out oCheckFile, out sErrorMessage)
                        != EnumResult.OK)
                {
                    return true;
                }

                // The file loaded, but it lacks the named table.
                if (oCheckFile.CheckTables.GetCheckTable(oPrintConditionSettings.CheckTableName) == null)
                {
                    return true;
                }
            }

            // Both parts passed, so no reference is missing and ShowUpdatePrintMode does not open
            // the dialog.
            return false;
        }

        /// <summary>
        /// 印字条件設定ダイアログを表示して印刷条件を設定する
        /// </summary>
        /// <param name="oUndo"></param>
        private EnumResult SetPrintConditionDialog(DesignUndoBufferInfo oUndo)
        {
            // The dialog works in print mode on the condition settings, passed by ref; on OK the
            // result replaces MyData's settings.
            var oDesignObject = MyData.PrintConditionSettings;

            var eResult = MLDesign.Manager.Design.SetPrintCondition(this, ref oDesignObject,
                SetPrintCondition.EnumMode.Print);

            if (eResult == EnumResult.OK)
            {
                // After the assignment, the change is registered, referenced files are reloaded
                // and the shape is redrawn, in that order.
                MyData.PrintConditionSettings = oDesignObject;

                //アンドゥバッファへの登録
                if (oUndo != null)
                {
                    MLDesign.Manager.Input.DesignChanged(oUndo.BufferItem);
                }

                // 必須変更（図形再作成）
                MLDesign.Manager.File.LoadReferFiles();

                // 再描画
                MyData.UpdateShape();
            }
            // ShowUpdatePrintMode ignores this result; btnPrintDetail_Click calls Regist on its
            // buffer only for OK.
            return eResult;
        }


        /// <summary>
        /// 座標詳細ボタン・ダイアログとの連携処理
        /// [常時アクティブ] [しかし、グルーピングされた探査オブジェクトを選択時は非アクティブ]
        /// </summary>
        private void ShowUpdatePosDetail()
        {
            //
            // グルーピング時は活性化したくないため
            //
            if (MLDesign.Manager.Design.IsContainsGrouping(MyData.Name))
            {
                // Disabled for grouped objects and enabled for all others.
                btnPosDetail.IsEnabled = false;
            }
            else
            {
                // グルーピングに入っていないので通常モードに常時アクティブ
                btnPosDetail.IsEnabled = true;
            }
        }

        /// <summary>
        /// 角度の表示更新
        /// </summary>
        protected virtual void ShowUpdateRotation(Visibility eVisibility)
        {

            // グループが含まれる場合、角度属性を変更できないようにする
            if (MLDesign.Manager.Design.IsContainsGrouping(MyData.Name))
            {
                // Returns before touching the row height and visibility, so for grouped objects
                // the dropdown is greyed out but its row stays as it was.
                drpRotation.IsEnabled = false;
                return;
            }

            drpRotation.IsEnabled = true;

            // コンパクトの場合は、行も消去
            if (eVisibility == Visibility.Visible)
            {
                // Setting the grid row to height 0 removes the empty space that the hidden label
                // and dropdown would leave; ShowInitial passes Visible.
                rowRotate.Height = GridLength.Auto;
            }
            else
            {
                rowRotate.Height = new GridLength(0);
            }

            // The label and dropdown grid take the requested visibility together.
            lblRotation.Visibility = eVisibility;
            grdRotation.Visibility = eVisibility;
        }

        /// <summary>
        /// 説明の表示
        /// </summary>
        protected virtual void OnShowDescription(string sTitle, string sDescription)
        {
        }

        /// <summary>
        /// 説明の初期化
        /// </summary>
        protected virtual void OnClearDescription()
        {
        }

        /// <summary>
        /// データ更新直前
        /// </summary>
        protected virtual DesignUndoBufferInfo OnUpdatingData()
        {
            // Default start hook; it creates a fresh buffer on each call. Derived panels may
            // override it; some handlers here drop the returned buffer, and others keep it until
            // OnUpdatedData or Regist.
            return new DesignUndoBufferInfo(false, EnumOperationMode.EditProperty);
        }

        /// <summary>
        /// データ更新直後
        /// </summary>
        protected virtual void OnUpdatedData()
        {
        }

        /// <summary>
        /// データコンテキストが変更された
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clears the flag when this handler runs; ShowInitial sets it again.
            m_bDataContextChanged = false;
        }

        /// <summary>
        /// シート設定が変更された
        /// </summary>
        private void SheetSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // 未初期化なら抜ける
            if (!this.IsInitialized) return;
            // Returns for an uninitialized control or an empty property name; no property name is
            // acted on after that.
            if (string.IsNullOrEmpty(e.PropertyName)) return;
        }
        #endregion

        #region コントロールの入力
        /// <summary>
        /// Y座標の入力チェック
        /// </summary>
        /// <remarks>QACコメント
        /// イベントは全て同じ内容の入力チェック処理のため、コメント省略します。
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnPosY_OnValidate(object sender, ValidationEventArgs e,object Min,object Max)
        {
            try
            {
                //フォーカスがありかつテクストに入力されたものが数値入力だけであること、をバリデーターのチェックで行っている。
                if (this.IsKeyboardFocusWithin)
                {
                    // Validation raised while keyboard focus is outside this panel leaves e
                    // unchanged.
                    string sMessage;
                    decimal nMin, nMax;
                    // The spinner's current limits, set by SetPropPosY, are read back as text; a
                    // limit that fails to parse becomes 0.
                    decimal.TryParse(spnPosY.MinValue.ToString(), out nMin);
                    decimal.TryParse(spnPosY.MaxValue.ToString(), out nMax);
                    if (
                        LibUI.ValidateNumber(e.Value, null, null, nMin, nMax
                            , GetString(Const.LblPosY.ValidateToolTip), out sMessage) 
                                != EnumValidateResult.OK)
                    {
                        // Marks the value invalid and shows ValidateNumber's message as a warning
                        // on the spinner.
                        e.IsValid = false;
                        e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

                        return;
                    }
                    else
                    {
                        // The value lies within the limits, so it is marked valid.
                        e.IsValid = true;
                    }
                }                
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        /// <summary>
        /// Y座標の更新の情報を取得する
        /// </summary>
        /// <remarks>QACコメント
        /// イベントは全て同じ内容の入力チェック処理のため、コメント省略します。
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnPosY_Updating(object sender, EventArgs e)
        {
            // Start hook for a Y edit; the returned buffer is not kept.
            OnUpdatingData();
        }

        /// <summary>
        /// Y座標の更新を終了した
        /// </summary>
        /// <remarks>QACコメント
        /// 更新の終了処理を伝える処理です。各プロパティに実行させたい処理を後述していくため、コメントを省略しています。
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnPosY_Updated(object sender, EventArgs e)
        {
            // End hook matching spnPosY_Updating.
            OnUpdatedData();
        }

        /// <summary>
        /// X座標の入力チェック
        /// </summary>
        /// <remarks>QACコメント
        /// イベントは全て同じ内容の入力チェック処理のため、コメント省略します。
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnPosX_OnValidate(object sender, ValidationEventArgs e,object Min, object Max)
        {
            try
            {
                //フォーカスがありかつテクストに入力されたものが数値入力だけであること、をバリデーターのチェックで行っている。
                if (this.IsKeyboardFocusWithin)
                {
                    string sMessage;
                    decimal nMin, nMax;
                    // Same range check as for Y, against the limits of spnPosX set by SetPropPosX.
                    decimal.TryParse(spnPosX.MinValue.ToString(), out nMin);
                    decimal.TryParse(spnPosX.MaxValue.ToString(), out nMax);

                    //入力された値のチェック

                    if (
                        LibUI.ValidateNumber(e.Value, null, null, nMin, nMax
                            , GetString(Const.LblPosX.ValidateToolTip), out sMessage) 
                            != EnumValidateResult.OK)
                    {
                        //検証チェックが不正
                        e.IsValid = false;
                        e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);

                        return;
                    }
                    else
                    {
                        //検証チェックが正常
                        e.IsValid = true;
                    }
                }           
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }

        /// <summary>
        /// X座標の更新を開始した
        /// </summary>
        /// <remarks>QACコメント
        /// 更新のスタート処理を伝える処理です。今回はOnUpdatingdataを使用しています。
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnPosX_Updating(object sender, EventArgs e)
        {
            // Start hook for an X edit; the returned buffer is not kept.
            OnUpdatingData();
        }

        /// <summary>
        /// X座標の更新を終了した
        /// </summary>
        /// <remarks>QACコメント
        /// 更新の終了処理を伝える処理です。各プロパティに実行させたい処理を後述していくため、コメントを省略しています。
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnPosX_Updated(object sender, EventArgs e)
        {
            // End hook matching spnPosX_Updating.
            OnUpdatedData();
        }

        /// <summary>
        /// 座標詳細ボタンの押下
        /// </summary>
        /// <remarks>QACコメント
        /// btnPosDetailボタンの押下処理を行います。
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPosDetail_Click(object sender
            , RoutedEventArgs e)
        {
            // データ更新直前
            DesignUndoBufferInfo oUndo = OnUpdatingData();

            // 印刷位置の設定
            if (SetPrintPosition(oUndo) == EnumResult.OK)
            {
                // アンドゥバッファに変更を通知
                oUndo.Regist();
            }
        }

        /// <summary>
        /// 回転の更新を始めた
        /// </summary>
        /// <remarks>QACコメント
        /// 変数ラベルで相対参照されている場合は、確認の上で相対参照を解除します。
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpRotation_Updating(object sender, EventArgs e)
        {
            // The start hook runs before the relative-setting check below.
            OnUpdatingData();
            //図形の回転を行うとき、相対設定かつ変数ラベルの場合の処理
            string initialValue = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumRotation), EnumRotation.Rotation0);

            // The check applies only on variable-label sheets, and only when the new value is not
            // the 0° entry, compared by display string; dependants are the objects that use this
            // one as their reference, found by name.
            if (MLDesign.Manager.File.MLFile.DesignSettings.SheetSettings.IsVariableLabel
                && !initialValue.Equals(drpRotation.EditValue.ToString()))
            {
                //相対参照図形かどうか
                List<DesignObject> oList = MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.GetAsUnderlyingObjects(MyData.Name);
               

                //相対参照図形が存在している場合
                if (oList.Count > 0)
                {
                    //警告メッセージボックスの表示
                    string sMessage = string.Format(GetString(Const.Message.RotationWarn.RelativeSettingsText), MyData.Name);
                    // Example: if objects B and C are placed relative to object A and A is turned
                    // to 90°, the message names A, and OK clears the relative settings of B and C.
                    if (MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        //処理を継続し、相対参照を解除する
                        foreach (DesignObject oObject in oList)
                        {
                            //相対参照を解除する
                            oObject.InitRelativeSettings();
                        }
                    }
                    else
                    {
                        //処理に持ち込ませない、値を変更しないで処理を終了する
                        drpRotation.EditValue = initialValue;
                        // On cancel the dropdown is set to the 0° display string and the method
                        // returns with no relative settings changed.
                        return;
                    }
                }

            }
        }

        /// <summary>
        /// 回転を更新した
        /// </summary>
        /// <remarks>QACコメント
        /// 通常のコントロール更新後の次の処理、OnUpdatedDataで認識させるだけの処理のため、コメントを省略しています。
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpRotation_Updated(object sender, EventArgs e)
        {
            // End hook for the rotation edit.
            OnUpdatedData();
        }

        /// <summary>
        /// 印字色の更新を始めた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpPrintColor_Updating(object sender, EventArgs e)
        {
            // Skipped when drpPrintColor_EditValueChanging already called OnUpdatingData for this
            // change, so the start hook runs once per change.
            if (this.m_IsSkipPrintColorOnUpdatingData == false)
            {
                OnUpdatingData();
            }
        }

        /// <summary>
        /// 印字色を更新をした
        /// </summary>
        /// <remarks>QACコメント
        /// 通常のコントロール更新後の次の処理、OnUpdatedDataで認識させるだけの処理のため、コメントを省略しています。
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpPrintColor_Updated(object sender, EventArgs e)
        {
            // End hook for the colour edit.
            OnUpdatedData();
        }

        /// <summary>
        /// 印字色の値が変更されようとしたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpPrintColor_EditValueChanging(object sender, DevExpress.Xpf.Editors.EditValueChangingEventArgs e)
        {
            //フォーカスがない場合は何もしない。
            if (!this.IsKeyboardFocusWithin) return;


            //データコンテキスト呼び出し後の段階で既に相対参照されているオブジェクトを参照
            this.m_IsSkipPrintColorOnUpdatingData = false;
            // The flag is cleared first, so a skip set by an earlier change does not carry over.
            // Only a switch to reverse on a variable-label sheet, compared by display string,
            // leads to the relative-setting check.
            string comparatorItem = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumPrintColor), EnumPrintColor.Reverse);

            // Changes to any colour other than reverse pass without a prompt.
            if (MLDesign.Manager.File.MLFile.DesignSettings.SheetSettings.IsVariableLabel
                && comparatorItem.Equals(e.NewValue.ToString()))
            {
                //相対参照図形かどうか
                List<DesignObject> oList = MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.GetAsUnderlyingObjects(MyData.Name);

                //相対参照図形が存在している場合
                if (oList.Count > 0)
                {
                    //警告メッセージボックスの表示
                    string sMessage = string.Format(GetString(Const.Message.ColorWarn.RelativeSettingsText), MyData.Name);
                    if (MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        // The start hook runs here, before the relative settings are cleared, and
                        // the flag stops drpPrintColor_Updating from running it a second time.
                        this.m_IsSkipPrintColorOnUpdatingData = true;
                        this.OnUpdatingData();

                        //相対参照を解除する
                        foreach (DesignObject oObject in oList)
                        {
                            //相対参照を解除する
                            oObject.InitRelativeSettings();
                        }

                        //再描画する
                        if(MyData != null)
                        {
                            // Y positions are recomputed after the dependants lose their
                            // reference.
                            MyData.UpdateY();
                        }
                    }
                    else
                    {
                        //値の変更を停止する。
                        e.Handled = true;
                        // Both are set, so the edit keeps its old colour.
                        e.IsCancel = true;
                    }
                }
            }

        }

        /// <summary>
        /// プリンタ情報に合わせて印字色リストを表示する
        /// </summary>
        protected virtual void SetPrinterColorItems()
        {
            //無効な色を非表示
            if (m_oInvalidColors != null)
            {
                // Colours listed as invalid are hidden first, whatever the printer supports.
                foreach (EnumPrintColor eColor in m_oInvalidColors)
                {
                    ChangePrintColorEnabled(eColor, false);
                }
            }

            // With no printer info only the invalid colours change; reverse and red keep their
            // current state.
            PrinterInfo oPrinterInfo = MLDesign.Manager.Design.PrinterInfo;

            // プリンタ情報があった場合
            if (oPrinterInfo != null)
            {
                // 逆印
                if (m_oInvalidColors == null || !m_oInvalidColors.Contains(EnumPrintColor.Reverse))
                {
                    // Reverse is shown only when the printer has a reverse command, unless it is
                    // also listed as invalid.
                    ChangePrintColorEnabled(EnumPrintColor.Reverse
                        , oPrinterInfo.ReverseCommand.Exist);
                }

                // 2色
                if (m_oInvalidColors == null || !m_oInvalidColors.Contains(EnumPrintColor.Red))
                {
                    // Red follows two-colour support in the same way. For example, if
                    // m_oInvalidColors holds red and the printer has a reverse command, red is
                    // hidden and reverse is shown.
                    ChangePrintColorEnabled(EnumPrintColor.Red
                    , oPrinterInfo.ObjectCommon.TwoColor);
                }
            }
        }

        /// <summary>
        /// 色警告ボタンの押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnColorWarn_Click(object sender, RoutedEventArgs e)
        {
            // Only shows the ESC-font colour warning; nothing is changed.
            MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.Message.ColorWarn.Text), MessageBoxButton.OK);
        }

        /// <summary>
        /// 印字条件の更新を始めた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpPrintCondition_Updating(object sender, EventArgs e)
        {
            // トランザクションに登録する前チェックにてNGのとき、印字条件を元に戻すため印字条件情報を保持しておく
            m_oUndoBuffer = OnUpdatingData();
        }

        /// <summary>
        /// 印字条件を更新をした
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpPrintCondition_Updated(object sender, EventArgs e)
        {
            // The buffer is cleared after the end hook, so a later ShowUpdatePrintMode call
            // outside this edit finds no buffer and registers nothing.
            OnUpdatedData();

            // トランザクションに定義した保持データは、不要となるためnullを設定し次回に備える
            m_oUndoBuffer = null;
        }

        /// <summary>
        /// 印字条件詳細ボタンの押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrintDetail_Click(object sender
            , RoutedEventArgs e)
        {
            // データ更新直前
            DesignUndoBufferInfo oUndo = OnUpdatingData();

            // 印刷条件の設定
            if (SetPrintConditionDialog(oUndo) == EnumResult.OK)
            {
                // アンドゥバッファに変更を通知
                oUndo.Regist();
            }
        }


        /// <summary>
        /// ヒストリー保存の更新を始めた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkIsHistorySave_Updating(object sender, EventArgs e)
        {
            // Start hook for the history-save checkbox; the returned buffer is not kept.
            OnUpdatingData();
        }

        /// <summary>
        /// ヒストリー保存を更新をした
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkIsHistorySave_Updated(object sender, EventArgs e)
        {
            OnUpdatedData();
        }

        /// <summary>
        /// 簡易拡大縮小ボタンの押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSimpleGraphicPrint_Click(object sender
            , RoutedEventArgs e)
        {
            // 更新直前処理
            m_oUndoBuffer = OnUpdatingData();
            // The adjustment dialog receives MyData by ref; on OK the graphic print is refreshed,
            // the end hook runs and the kept buffer is released.
            DesignObject oDesignObject = MyData;

            // 簡易印刷時用調整
            if (MLDesign.Manager.Design.SetGraphicAdjust(this, ref oDesignObject, false) == EnumResult.OK)
            {
                // グラフィック印字の更新
                UpdateGraphicPrint();

                // End hook, reached only after the dialog returned OK.
                OnUpdatedData();
                m_oUndoBuffer = null;
            }
        }

        /// <summary>
        /// マウス操作可・不可を切り替えボタンの押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tglCanMouseOperation_Click(object sender
            , RoutedEventArgs e)
        {
            // 更新直前
            OnUpdatingData();

            // The flag is flipped and the icon swapped between the start and end hooks.
            Uri uri;

            // Example: while mouse operation is allowed, a click sets CanMouseOperation to false
            // and shows the NG icon; the next click restores true and the OK icon.
            if (CanMouseOperation)
            {
                // マウス操作可能 → 不可能
                uri = new Uri(Const.Icon.MouseOpe.NG, UriKind.Relative);
                CanMouseOperation = false;
            }
            else
            {
                // マウス操作不可能 → 可能
                uri = new Uri(Const.Icon.MouseOpe.OK, UriKind.Relative);
                CanMouseOperation = true;
            }

            // 画像の切り替え
            try
            {
                // A failed image load is reported, but the flag change and the end hook still go
                // ahead.
                imgMouseOpe.Source = new BitmapImage(uri);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }

            // 更新直後
            OnUpdatedData();
        }

        /// <summary>
        /// マウス操作可・不可の更新を始めた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tglCanMouseOperation_Updating(object sender, EventArgs e)
        {
            // Start hook for the toggle's update event; the returned buffer is not kept.
            OnUpdatingData();
        }

        /// <summary>
        /// マウス操作可・不可を更新をした
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tglCanMouseOperation_Updated(object sender, EventArgs e)
        {
            // End hook for the toggle's update event.
            OnUpdatedData();
        }

        /// <summary>
        /// コントロールにフォーカスが当たった/外れた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender
            , DependencyPropertyChangedEventArgs e)
        {
            // 新しい値がtrueならコントロールにフォーカスがある
            if ((bool)e.NewValue)
            {
                // Y座標
                if (sender == spnPosY)
                {
                    // Each known control maps to its own title and content keys, and the
                    // print-condition dropdown uses the Print keys; a control not listed here
                    // shows nothing new.
                    string sTitle = GetString(Const.Description.PosY.Title);
                    string sContent = GetString(Const.Description.PosY.Content);
                    OnShowDescription(sTitle, sContent);
                }
                // X座標
                else if (sender == spnPosX)
                {
                    string sTitle = GetString(Const.Description.PosX.Title);
                    string sContent = GetString(Const.Description.PosX.Content);
                    OnShowDescription(sTitle, sContent);
                }
                // 角度
                else if (sender == drpRotation)
                {
                    string sTitle = GetString(Const.Description.Rotation.Title);
                    string sContent = GetString(Const.Description.Rotation.Content);
                    OnShowDescription(sTitle, sContent);
                }
                // 印字色
                else if (sender == drpPrintColor)
                {
                    string sTitle = GetString(Const.Description.PrintColor.Title);
                    string sContent = GetString(Const.Description.PrintColor.Content);
                    OnShowDescription(sTitle, sContent);
                }
                else if (sender == drpPrintCondition)
                {
                    // The print-condition dropdown shows the Print description texts.
                    string sTitle = GetString(Const.Description.Print.Title);
                    string sContent = GetString(Const.Description.Print.Content);
                    OnShowDescription(sTitle, sContent);
                }
                else if (sender == btnColorWarn)
                {
                    string sTitle = GetString(Const.Description.ColorWarn.Title);
                    string sContent = GetString(Const.Description.ColorWarn.Content);
                    OnShowDescription(sTitle, sContent);
                }
                else if (sender == btnPrintDetail)
                {
                    string sTitle = GetString(Const.Description.PrintDetail.Title);
                    string sContent = GetString(Const.Description.PrintDetail.Content);
                    OnShowDescription(sTitle, sContent);
                }
                else if (sender == chkIsHistorySave)
                {
                    string sTitle = GetString(Const.Description.IsHistorySave.Title);
                    string sContent = GetString(Const.Description.IsHistorySave.Content);
                    OnShowDescription(sTitle, sContent);
                }
                else if (sender == tglCanMouseOperation)
                {
                    string sTitle = GetString(Const.Description.CanMouseOperation.Title);
                    string sContent = GetString(Const.Description.CanMouseOperation.Content);
                    OnShowDescription(sTitle, sContent);
                }
                
            }
            else
            {
                // falseなら初期化
                OnClearDescription();
            }
        }

        /// <summary>
        /// 読み込まれたイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PanelContentBase_Loaded(object sender, RoutedEventArgs e)
        {
            // 座標設定一部表示非表示
            if (MLDesign.Manager.File.MLFile.DesignSettings.SheetSettings.IsVariableLabel)
            {
                // The position-detail button, whose click runs SetPrintPosition, is shown only on
                // variable-label sheets.
                btnPosDetail.Visibility = Visibility.Visible;
            }
            else
            {
                btnPosDetail.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
