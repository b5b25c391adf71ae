/*
 * Lets the user edit one composite symbol object's settings: object name, data type (paste text or
 * variable references), paste data, variable references, composite type, height, magnification and
 * segment count. Assigning MyData sets the DataContext and calls ShowInitial, which reloads the
 * printer's composite symbol list and the height and magnification limits, updates the unit label,
 * and shows or hides rows for the data type and symbol type. Later changes arrive through
 * OnDesignSettingsChanged for printer and unit settings and through OnDataPropertyChanged for data
 * fields. Each editor's Updating/Updated pair tells the parent panel before and after an edit. The
 * Updated notice is sent only after ShowInitial has set m_bDataContextChanged, which the
 * DataContextChanged handler clears again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Variable;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.CompositeSymbol
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// [複合シンボル] のデータ設定を行うパネルを検査する機能を提供します。
    /// </summary>
    public partial class SetBasic : PanelContentBase
    {
        // オブジェクト名称に貼り付ける変数の番号です。
        private enum EnumPasteDataNum
        {
            VariableName1,      // 変数名称（貼り付け方法が変数データの場合）
            VariableName2       // 初期値
        }

        // 共通で使用される定数を定義します。
        private class Const
        {
            // 入力データ制限に関する情報を定義します。
            public struct InputData
            {
                // 長さに対する情報を定義します。
                public struct Length
                {
                    /// <summary>
                    /// Length bounds that both paste-data validators pass to LibUI.ValidateString.
                    /// Those validators reject only MaxLengthError and TypeError, so any other
                    /// result from that call still leaves the value marked valid.
                    /// </summary>
                    public const int Min = 0;             // 長さの最小値
                    public const int Max = 9999;          // 長さの最大値
                }
            }
            // オブジェクト名称に対する情報を定義します。
            public struct ObjectName
            {
                // 長さに対する情報を定義します。
                public struct Length
                {
                    /// <summary>
                    /// Bounds for the object name, passed to LibUI.ValidateString by
                    /// txtObjectName_Validate. Unlike the paste-data checks, any result other than
                    /// OK rejects the name.
                    /// </summary>
                    public const int Min = 1;             // 長さの最小値
                    public const int Max = 128;           // 長さの最大値
                }
            }
            // リソースに登録されている単位表記に対する情報を定義します。
            public struct LblUnit
            {
                /// <summary>
                /// Resource key read through GetString with Manager.Design.CoordinateUnitString as
                /// its argument, so the height unit label follows the current coordinate unit.
                /// </summary>
                public const string Content = "LblUnit.Content";
            }
            // 入力検査時に設定されるツールチップ文字列に関する情報を定義します。
            public struct ValidateToolTip
            {
                /// <summary>
                /// Resource keys whose text GetString passes to the LibUI validators. SegmentMsg is
                /// different: spnSegment_Validate sets it directly as the error when the segment
                /// count is odd.
                /// </summary>
                public const string ObjectName = "ObjectName.ValidateToolTip";
                public const string VariableName1 = "VariableName1.ValidateToolTip";
                public const string VariableName2 = "VariableName2.ValidateToolTip";
                public const string PasteData1 = "PasteData1.ValidateToolTip";
                public const string PasteData2 = "PasteData2.ValidateToolTip";
                public const string CompositeHeight = "CompositeHeight.ValidateToolTip";
                public const string Magnification = "Magnification.ValidateToolTip";
                public const string Segment = "Segment.ValidateToolTip";
                public const string SegmentMsg = "Segment.ValidateToolTipMsg";
            }
            // 説明文言のタイトルと内容に対する情報を定義します。
            public struct Description
            {
                /// <summary>
                /// Each Title/Content pair below is passed to base.ShowDescription when the
                /// matching control gains keyboard focus. Every focusable editor has its own pair.
                /// </summary>
                public struct ObjectName
                {
                    public const string Title = "ObjectName.DescriptionTitle";
                    public const string Content = "ObjectName.DescriptionContent";
                }
                public struct DataType
                {
                    public const string Title = "DataType.DescriptionTitle";
                    public const string Content = "DataType.DescriptionContent";
                }
                public struct PasteData1
                {
                    public const string Title = "PasteData1.DescriptionTitle";
                    public const string Content = "PasteData1.DescriptionContent";
                }
                public struct PasteData2
                {
                    public const string Title = "PasteData2.DescriptionTitle";
                    public const string Content = "PasteData2.DescriptionContent";
                }
                public struct VariableName1
                {
                    public const string Title = "VariableName1.DescriptionTitle";
                    public const string Content = "VariableName1.DescriptionContent";
                }
				public struct VariableName2
				{
					public const string Title = "VariableName2.DescriptionTitle";
					public const string Content = "VariableName2.DescriptionContent";
				}
                public struct IsRemoveTrailingSpaces
                {
                    public const string Title = "IsRemoveTrailingSpaces.DescriptionTitle";
                    public const string Content = "IsRemoveTrailingSpaces.DescriptionContent";
                }
                public struct CompositeType
                {
                    public const string Title = "CompositeType.DescriptionTitle";
                    public const string Content = "CompositeType.DescriptionContent";
                }
                public struct CompositeHeight
                {
                    public const string Title = "CompositeHeight.DescriptionTitle";
                    public const string Content = "CompositeHeight.DescriptionContent";
                }
                public struct Magnification
                {
                    public const string Title = "Magnification.DescriptionTitle";
                    public const string Content = "Magnification.DescriptionContent";
                }
                public struct Segment
                {
                    public const string Title = "Segment.DescriptionTitle";
                    public const string Content = "Segment.DescriptionContent";
                }
            }
        }

        // アイテムのソース元を示すプロパティに先読みプロパティを定義します。
        public static readonly DependencyProperty DataTypeItemsProperty =
            DependencyProperty.Register("DataTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic),
            new PropertyMetadata(null));

        // アイテムのソース元を示すプロパティに先読みプロパティを定義します。
        public static readonly DependencyProperty CompositeTypeItemsProperty =
            DependencyProperty.Register("CompositeTypeItems", typeof(List<Symbol>), typeof(SetBasic),
            new PropertyMetadata(null));

        #region フィールド

        // 親のパネルを示すフィールドです。
        private Panel m_oParentPanel = null;
        /// <summary>
        /// Gates SetBasicUpdated. It is false from a DataContext change until ShowInitial's finally
        /// block runs. During that window the parent panel gets UpdatingData but not UpdatedData
        /// for edits from this panel.
        /// </summary>
        private bool m_bDataContextChanged = false;
        #endregion

        #region プロパティ
        /// <summary>
        /// [貼り付け方法] のアイテムのソース元を設定および取得します。
        /// </summary>
        public List<ComboBoxEditItem> DataTypeItems
        {
            // Set once in the constructor from EnumDataType and not changed afterwards.
            // ShowUpdateDataType only reacts to the Paste and Variable entries.
            get { return (List<ComboBoxEditItem>)GetValue(DataTypeItemsProperty); }
            private set { SetValue(DataTypeItemsProperty, value); }
        }

		/// <summary>
		/// [複合シンボルの種類] のアイテムのソース元を設定および取得します。
		/// </summary>
		public List<Symbol> CompositeTypeItems
        {
            // Replaced in ShowUpdatePrinter with the printer's Composition symbols. It is cleared
            // in place when the printer or its symbol array is missing.
            get { return (List<Symbol>)GetValue(CompositeTypeItemsProperty); }
            private set { SetValue(CompositeTypeItemsProperty, value); }
        }

        /// <summary>
        ///  データ情報を設定および取得します。
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol MyData
        {
            // Returns null when the DataContext is not a CompositeSymbol. Every event handler that
            // touches data checks for this first.
            get { return DataContext as TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol; }
            set
            {
                // The DataContext is assigned before ShowInitial runs, so ShowInitial reads the
                // new object. Its finally block then sets m_bDataContextChanged back to true after
                // the DataContextChanged handler has reset it.
                DataContext = value;
                ShowInitial();
            }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// [複合シンボル] のデータ設定を行うパネルの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="oParentPanel">親パネルのインスタンス。</param>
		public SetBasic(Panel oParentPanel) : base(oParentPanel)
        {
            // Creates the named controls used below. It must run before the subscription to
            // spnCompositeHeight and before any Show* method touches an editor.
            InitializeComponent();

            // 親のパネルを記憶
            m_oParentPanel = oParentPanel;

            // This validator receives Min and Max as arguments from the height editor. The
            // magnification and segment validators use fixed constants instead.
            spnCompositeHeight.OnValidate += spnCompositeHeight_OnValidate;

			// Builds the data-type combo items from EnumDataType using its display-string
			// attributes.
			DataTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumDataType));
		}
        #endregion

        #region IPanelContent のメンバ

        /// <summary>
        /// メインフォームのレイアウト（MainWindow.xml）にて、パネルが選択された時に呼ばれます。
        /// </summary>
        public override void SetFocus()
        {
            // The object name box gets focus first whenever this panel is selected.
            txtObjectName.Focus();
        }
        /// <summary>
        /// 設定画面の項目が変更された時に呼ばれます。
        /// </summary>
        /// <param name="sPropertyName">変更された項目の情報。</param>
        public override void OnDesignSettingsChanged(string sPropertyName)
        {
            // A null property name means every setting may have changed, so both the
            // printer-dependent limits and the unit display are refreshed. Names not listed are
            // ignored.
            switch (sPropertyName)
            {
                // プリンタ種類　or プリンタ解像度
                case "PrinterModel":
                case "PrinterDpm":
                    ShowUpdatePrinter();
                    break;
                // 単位
                case "CoordinateUnit":
                    ShowUpdateUnit();
                    break;
                // 全項目
                case null:
                    ShowUpdatePrinter();
                    ShowUpdateUnit();
                    break;
            }
        }
        /// <summary>
        /// データ項目が変更された時に呼ばれます。
        /// </summary>
        /// <param name="sPropertyName">変更された項目の情報。</param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // Before the XAML is initialized the controls and limits are not ready, so data
            // notifications are dropped. ShowInitial later rebuilds the whole display anyway.
            if (!IsInitialized) return;

            switch (sPropertyName)
            {
                // BeforeObjectName keeps the previous name so the manager can move grouping
                // references from old to new. Example: renaming A to B and then to C calls
                // UpdateGroupingObjectName(A, B) and then (B, C).
                case "Name":
                    Manager.Design.UpdateGroupingObjectName(BeforeObjectName, MyData.Name);
                    BeforeObjectName = MyData.Name;
                    break;
                case "DataType":
                    // 貼り付け方法が変数データ以外の場合、変数の番号をクリア
                    if (MyData.DataType == EnumDataType.Paste)
                    {
                        // Only the Number inside an existing reference is set to 0. A null
                        // reference stays null, and the reference types are left unchanged.
                        if (MyData.VariableNumber1 != null) MyData.VariableNumber1.Number = 0;
                        if (MyData.VariableNumber2 != null) MyData.VariableNumber2.Number = 0;
                    }
                    ShowUpdateDataType();
                    break;
                // The magnification limit is recomputed before the rows are updated because the
                // GS1 DataBar composites use a lower cap. This path changes only the spinner's
                // MaxValue; unlike ShowUpdatePrinter it does not clamp MyData.Magnification.
                case "CompositeType":
                    UpdateMagnificationMaxValue();
                    ShowUpdateSymbolType();
                    break;
            }
        }
        #endregion
        #region プライベートメソッド

        /// <summary>
        /// パネルの初期データを表示処理を行います。
        /// </summary>
        private void ShowInitial()
        {
            // The outer try/finally sets m_bDataContextChanged to true in every case: after a
            // normal run, after an early return when the panel is not initialized, and after an
            // exception has been handled.
            try
            {
                // When called from the MyData setter before initialization, this returns at once.
                // UserControl_Loaded calls ShowInitial again later.
                if (!IsInitialized) return;

                try
                {
                    // デフォルトの説明文を表示します。
                    m_oParentPanel.ShowDescription();

                    // 最低値と最大値をセットし直し(MinValueのみだとステップされると偶数になるため)
                    spnSegment.Increment = 2;

                    // 更新前のオブジェクト名を控える
                    BeforeObjectName = MyData.Name;

                    // Printer settings come first because they reload CompositeTypeItems and the
                    // height and magnification limits. ShowUpdateSymbolType runs last because it
                    // reads the selected Symbol from that reloaded list.
                    ShowUpdateDesignSettings();
                    ShowUpdateDataType();
                    ShowUpdateSymbolType();
                }
                catch (Exception oException)
                {
                    // An exception here still reaches the outer finally, so the parent-panel
                    // notices are re-enabled even when loading fails.
                    HandleException(oException);
                }
            }
            finally
            {
                m_bDataContextChanged = true;
            }
        }
        /// <summary>
        /// 設定画面の描画情報を更新します。
        /// </summary>
        private void ShowUpdateDesignSettings()
        {
            ShowUpdatePrinter();
            ShowUpdateUnit();
        }
        /// <summary>
        /// プリンタ情報を表示を更新します。
        /// </summary>
        private void ShowUpdatePrinter()
        {
            // Height cap used when the device is not the printer, for example in preview mode. A
            // height of 600 is lowered to 500 below.
            const int CompositeHeightDefaultMax = 500;

            try
            {
                // This is skipped before initialization. Both OnDesignSettingsChanged and
                // ShowInitial can call it.
                if (!IsInitialized) return;

                // プリンタ情報を取得する
                PrinterInfo oPrinter = Manager.Design.PrinterInfo;

                // シンボルリストを取得する
                if (oPrinter == null)
                {
                    // With no printer information the symbol list is emptied and the method
                    // returns before any range is set. The height and magnification limits keep
                    // their previous values.
                    CompositeTypeItems.Clear();
                    return;
                }
                else
                {
                    // Only symbols in the Composition group are offered, so the combo box lists
                    // composite types only.
                    Symbol[] oSymbols = oPrinter.GetSymbols(EnumSymbolGroup.Composition);
                    if (oSymbols == null)
                    {
                        CompositeTypeItems.Clear();
                    }
                    else
                    {
                        // A new list is stored through SetValue rather than filled in place, so
                        // bindings on CompositeTypeItems see a new value.
                        CompositeTypeItems = oSymbols.ToList();
                    }
                }

                // DPIから1dotsを取得する
                int iDpi = 1;

                // シンボルコマンドの高さを取得する
                int iCompositeHeightMax;

                // デバイスの場合
                if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    // On the real printer device the height cap comes from the printer's symbol
                    // command. Any other device type uses the fixed default.
                    iCompositeHeightMax = oPrinter.SymbolCommand.CompositeHeightMax;
                }
                // プレビューの場合
                else
                {
                    // Preview and other non-printer device types share this fixed cap.
                    iCompositeHeightMax = CompositeHeightDefaultMax;
                }

                // 高さの上下限を変更
                spnCompositeHeight.SetDotRange(Manager.Design.CoordinateUnit, oPrinter.Device.Dpm, iDpi, iCompositeHeightMax);

				// 印刷データから機種に対応した最大高さをセットする
				if (MyData.CompositeHeight > iCompositeHeightMax)
                {
                    // Only the upper bound is enforced on the stored data. Example: a stored
                    // height of 520 on a printer whose cap is 400 is saved back as 400. A value
                    // below the range is not changed here.
                    MyData.CompositeHeight = iCompositeHeightMax;
                }

                // The lower magnification bound is the same 1 that is passed to SetDotRange above.
                spnMagnification.MinValue = iDpi;

                // シンボルコマンドの倍率の最大値を取得する
                UpdateMagnificationMaxValue();

                // 印刷データから機種に対応した倍率をセットする
                if (MyData.Magnification > (int)spnMagnification.MaxValue)
                {
                    // Clamps the stored value to the cap just set by UpdateMagnificationMaxValue.
                    // Example: a magnification of 20 on the printer with a GS1 DataBar expanded
                    // stacked composite selected becomes 12.
                    MyData.Magnification = (int)spnMagnification.MaxValue;
                }
            }
            catch (Exception oException)
            {
                HandleException(oException, IsKeyboardFocusWithin);
            }
        }
		/// <summary>
		/// Sets the magnification spinner's MaxValue. The cap is 36 unless the device is the
		/// printer and printer information exists; then it is the printer's BarcodeZoomMax, or 12
		/// for the GS1 DataBar composite types. It reads MyData.CompositeType, so MyData must be
		/// set whenever the printer branch runs.
		/// </summary>
		private void UpdateMagnificationMaxValue()
		{
			// Fallback cap, used for non-printer devices and when no printer information is
			// available.
			int iMagnificationMax = 36;

			if (Manager.Design.Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
			{
				// プリンタ情報を取得する
				PrinterInfo oPrinter = Manager.Design.PrinterInfo;
				// With no printer information, the cap stays at 36 even on the printer device.
				if (oPrinter != null)
				{
					// シンボルコマンドの倍率を取得する
					int iMagnificationMaxTemp = oPrinter.SymbolCommand.BarcodeZoomMax;

					// Unified PDF417 の場合
					switch (MyData.CompositeType)
					{
						case EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite:
						case EnumSymbolTypes.Gs1DataBar_TruncatedComposite:
						case EnumSymbolTypes.Gs1DataBar_StackedComposite:
						case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite:
						case EnumSymbolTypes.Gs1DataBar_LimitedComposite:
						case EnumSymbolTypes.Gs1DataBar_ExpandedComposite:
						case EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite:
							// For all GS1 DataBar composites the printer's zoom limit is replaced
							// by a fixed 12, whether that limit is larger or smaller than 12.
							iMagnificationMaxTemp = 12;
							break;
					}

					// Composite types not listed in the switch keep the printer's BarcodeZoomMax
					// unchanged.
					iMagnificationMax = iMagnificationMaxTemp;
				}
			}

			// Only the spinner's limit changes here. Clamping the stored value is left to the
			// caller; ShowUpdatePrinter does it, the CompositeType notification does not.
			spnMagnification.MaxValue = iMagnificationMax;
		}

		/// <summary>
		/// ユーザインターフェース単位 を表示更新します。
		/// </summary>
		private void ShowUpdateUnit()
        {
            // The label text and the spinner's unit are set together so the height is shown and
            // entered in the unit currently chosen in the settings.
            try
            {
                if (!IsInitialized) return;

                // ユーザインターフェース単位表記
                lblCompositeHeightUnit.Content = GetString(Const.LblUnit.Content, Manager.Design.CoordinateUnitString);

                // ユーザインターフェース単位
                EnumCoordinateUnit eCoordinateUnit = Manager.Design.CoordinateUnit;
                // Switching the unit here makes the height spinner display its dot-based range in
                // the new unit without changing the stored height.
                spnCompositeHeight.CoordinateUnit = eCoordinateUnit;
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }
        }
        /// <summary>
        /// 貼り付け方法を表示更新を行います。
        /// </summary>
        private void ShowUpdateDataType()
        {
            // Unlike the other Show* methods, this checks only for data, not IsInitialized. It is
            // safe to call from OnDataPropertyChanged and ShowInitial.
            if (MyData == null) return;

            // Any DataType other than Paste or Variable leaves both groups as they are.
            switch (MyData.DataType)
            {
                // Paste shows the text fields and hides the variable selectors. Variable does the
                // opposite, so exactly one group is visible.
                case EnumDataType.Paste:
                    grdPaste.Visibility = Visibility.Visible;
                    grdVariable.Visibility = Visibility.Collapsed;
                    break;
                case EnumDataType.Variable:
                    grdPaste.Visibility = Visibility.Collapsed;
                    grdVariable.Visibility = Visibility.Visible;
                    break;
            }
        }
        /// <summary>
        /// シンボルの種類を表示更新を行います。
        /// </summary>
        private void ShowUpdateSymbolType()
        {
            // Errors here are reported through HandleException, and the rows keep whatever
            // visibility they had before.
            try
            {
                if (!IsInitialized) return;

                var oSymbol = drpCompositeType.SelectedItem as Symbol;
                // With nothing selected, for example after the symbol list was cleared, the height
                // and segment rows keep their previous visibility.
                if (oSymbol == null) return;

                // ヒントの文言
                drpCompositeType.ToolTip = drpCompositeType.DisplayText;

                // シンボルの種類を取得する
                EnumSymbolTypes eType = oSymbol.SymbolBasic.Type;

                // The height row follows the selected symbol's HeightSupport flag, not its type.
                if (oSymbol.HeightSupport)
                {
                    stkCompositeHeight.Visibility = Visibility.Visible;

                }
                else
                {
                    stkCompositeHeight.Visibility = Visibility.Collapsed;
                }

                // Segment count applies only to the expanded stacked type (the only composite
                // command with a segment), so the row is hidden for every other type.
                if (eType == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite)
                {
                    stkSegment.Visibility = Visibility.Visible;
                }
                else
                {
                    stkSegment.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception oException)
            {
                HandleException(oException);
            }
        }

        /// <summary>
        /// ボタン押下等による、自パネルからの設定値変更時の前処理を行います。
        /// </summary>
        private void SetBasicUpdating()
        {
            // パネルが読み込まれている
            if (IsLoaded) m_oParentPanel.UpdatingData();
        }
        /// <summary>
        /// ボタン押下等による、自パネルからの設定値変更時の後処理を行います。
        /// </summary>
        private void SetBasicUpdated()
        {
            // パネルが読み込まれている && DataConetext更新後に呼ばれている
            if (IsLoaded && m_bDataContextChanged) m_oParentPanel.UpdatedData();
        }

        #endregion

        #region イベント処理
        /// <summary>
        /// このパネルが読み込まれた時に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントの発生源。</param>
        /// <param name="e">イベントデータを格納している。</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs ShowInitial again on load because a MyData assignment made before
            // initialization returned early.
            ShowInitial();

            // DoValidate checks the current height against the range that ShowInitial has just
            // set.
            if (IsInitialized)
            {
                // 認証済み印刷データのパネルからこのパネルに変更された時の入力チェック処理
                spnCompositeHeight.DoValidate();
            }
        }
        /// <summary>
        /// DataContextが変更された時に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントの発生源。</param>
        /// <param name="e">イベントデータを格納しています。</param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Blocks UpdatedData notices until ShowInitial has finished with the new DataContext.
            m_bDataContextChanged = false;
        }

        #region 設定値入力（検査・表示・更新）

        /// <summary>
        /// オブジェクト名称の入力検査を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベントの状態。</param>
        /// <remarks>
        /// 貼り付けるデータの文字列長と使用文字の入力検査を行います。
        /// <list type="number">
        /// <listheader><description>入力検査ステップ</description></listheader>
        /// <item><description>文字列長</description></item>
        /// <item><description>使用文字</description></item>
        /// <item><description>データ項目の重複</description></item>
        /// </list>
        /// </remarks>
        private void txtObjectName_Validate(object sender, ValidationEventArgs e)
        {
            // 印刷データが変更されたとき
            if (MyData == null) return;

            // Input is checked only while focus is inside this panel. When focus is elsewhere, e
            // is left as it arrived, so values set by code are not rejected here.
            if (IsKeyboardFocusWithin)
            {
                try
                {
                    // The checks run in order: length and format, then half-width spaces, then
                    // duplicates. The first failure sets the error and stops.
                    string sValidateMsg;

                    // 入力形式の検査
                    if (LibUI.ValidateString(e.Value, false, Const.ObjectName.Length.Min, Const.ObjectName.Length.Max,
                                    EnumValidateType.None, GetString(Const.ValidateToolTip.ObjectName), out sValidateMsg) != EnumValidateResult.OK)
                    {
                        // Marks the input invalid and attaches the validator's message as a
                        // critical error.
                        e.IsValid = false;
                        e.SetError(sValidateMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                        return;
                    }

                    // Set to valid after the format check so the space and duplicate checks can
                    // override it.
                    e.IsValid = true;

                    // データ項目中に半角空白があるかを検査
                    if (Manager.Design.IsSpaceObjectName(e.Value.ToString(), out sValidateMsg))
                    {
                        e.IsValid = false;
                        e.SetError(sValidateMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                        return;
                    }

                    // 既に登録されている場合は重複チェックを行わない
                    if (!string.IsNullOrEmpty(MyData.Name) && MyData.Name.Equals(e.Value.ToString()))
                    {
                        // The duplicate check is skipped when the typed name equals the object's
                        // own name. Example: with the current name Sym1, retyping Sym1 is accepted
                        // at once.
                        e.IsValid = true;
                        return;
                    }

                    // オブジェクト名称の重複検査
                    if (Manager.Design.IsExistsObjectName(e.Value.ToString(), out sValidateMsg) == EnumExistsResult.Exist)
                    {
                        // Another object already uses the typed name, so it is rejected with the
                        // manager's message.
                        e.IsValid = false;
                        e.SetError(sValidateMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                        return;
                    }
                    e.IsValid = true;
                }
                catch (Exception oException)
                {
                    // If the check throws, the exception is handled and e keeps any state already
                    // set on it.
                    HandleException(oException);
                }
            }
        }
        /// <summary>
        /// オブジェクト名称の入力値変更前の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void txtObjectName_Updating(object sender, EventArgs e)
        {
            // Each editor's Updating handler forwards here. The parent's UpdatingData is called
            // only once the panel is loaded.
            SetBasicUpdating();
        }
        /// <summary>
        /// オブジェクト名称の入力値変更後の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void txtObjectName_Updated(object sender, EventArgs e)
        {
            // Each editor's Updated handler forwards here. UpdatedData is sent only when the panel
            // is loaded and ShowInitial has finished with the current data.
            SetBasicUpdated();
        }


        #region drpDataType

        /// <summary>
        /// 貼り付け方法の入力値変更前の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void drpDataType_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }
        /// <summary>
        /// 貼り付け方法の入力値変更後の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void drpDataType_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        /// <summary>
        /// 貼り付け方法の入力値変更後の後後処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void drpDataType_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // ComboBoxEditExを取得
            var editor = e.TargetObject as ComboBoxEditEx;
            // Runs after the data-type binding writes to the source. It acts only when the target
            // is a ComboBoxEditEx.
            if (editor != null)
            {
                // When the new value is anything other than Variable, DesignChanged is called with
                // the parent's current undo buffer item. A switch to Variable triggers nothing
                // here.
                Design.Manager.DesignUndoBufferInfo oUndoBufferInfo = m_oParentPanel.DesignUndoBufferInfo;

                // 変数データから変数データ以外に変更した場合、編集ステップを登録する
                if (!editor.SelectedValue.Equals(EnumDataType.Variable))
                {
                    // プレビュー画面に描画内容を更新を通知する
                    Manager.Input.DesignChanged(oUndoBufferInfo.BufferItem);
                }
            }
        }

        #endregion

        #region bteVariableName1

        /// <summary>
        /// 変数名称を取得ボタン押下処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベントデータ。</param>
        /// <remarks>
        /// 入力された値をリソースより参照し、参照箇所を変数名称のテキストボックスに表示を行います。
        /// 値が空欄の場合は、変数名称テキストボックスに表示される値も空欄になります。
        /// </remarks>
        private void bteVariableName1_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Returns before any undo state is started if there is no data.
                if (MyData == null) return;

                // 条件変更をアンドゥバッファに登録
                Design.Manager.DesignUndoBufferInfo oUndoBufferInfo = m_oParentPanel.UpdatingData();

                // 現在選択されている番号から、参照先の情報を取得する
                SelectVariableItem oSelected;
                // The reference kind is derived from the current reference and number, so the
                // selection window starts from the variable already chosen.
                EnumVariableReference eRefType = Manager.Variable.GetSelectVariableReferrence(MyData.VariableReference1, MyData.VariableNumber1);

                // 変数選択ウィンドウを開く
                if (Manager.Variable.SelectVariable(eRefType,
                                                    MyData.VariableNumber1, this,
                                                    out oSelected,
                                                    EnumVariableAddType.All) == EnumResult.OK)
                {
                    // If the window returns OK but nothing is selected, or returns anything other
                    // than OK, the data is unchanged and no undo entry is registered.
                    if (oSelected != null)
                    {
                        // テキストボックスと参照した値が異なる場合は、印刷データを更新する
                        if (!MyData.VariableNumber1.Equals(oSelected.VariableItem.Number)
                             || !MyData.VariableReference1.Equals(oSelected.VariableReference))
                        {
                            // Number and reference are replaced together. DesignChanged is then
                            // given the buffer item that was captured before this change.
                            MyData.VariableNumber1 = oSelected.VariableItem.Number;
                            MyData.VariableReference1 = oSelected.VariableReference;

                            // プレビュー画面に描画内容を更新を通知する
                            Manager.Input.DesignChanged(oUndoBufferInfo.BufferItem);
                        }

                        // 参照先が変わらなかった場合も、アンドゥバッファに登録
                        oUndoBufferInfo.Regist();
                    }
                }
            }
            catch (Exception oException)
            {
                // Failures inside the selection flow are handled here, so the click does not
                // propagate an exception.
                HandleException(oException, IsKeyboardFocusWithin);
            }
        }
        #endregion

        #region bteVariableName2

        /// <summary>
        /// 初期値の取得ボタン押下処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベントデータ。</param>
        /// <remarks>
        /// 入力された値をリソースより参照し、参照箇所を初期値のテキストボックスに表示を行います。
        /// 値が空欄の場合は、初期値テキストボックスに表示される値も空欄になります。
        /// </remarks>
        private void bteVariableName2_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Returns before any undo state is started if there is no data.
                if (MyData == null) return;

                // 復元ポイントを保存
                Manager.Design.Settings.Clone();

                // 条件変更をアンドゥバッファに登録
                Design.Manager.DesignUndoBufferInfo oUndoBufferInfo = Manager.Design.RegistSelectedObjectUndoReady();

                // 現在選択されている番号から、参照先の情報を取得する
                SelectVariableItem oSelected;
                // Same flow as the first variable button but for VariableReference2 and
                // VariableNumber2. Here the undo info comes from
                // Manager.Design.RegistSelectedObjectUndoReady, not from the parent panel's
                // UpdatingData.
                EnumVariableReference eRefType = Manager.Variable.GetSelectVariableReferrence(MyData.VariableReference2, MyData.VariableNumber2);

                if (Manager.Variable.SelectVariable(eRefType,
                                                    MyData.VariableNumber2, this,
                                                    out oSelected,
                                                    EnumVariableAddType.All) == EnumResult.OK)
                {
                    // As with the first button, an undo entry is registered only when a selection
                    // is returned. It is registered even when the selection matches the current
                    // values.
                    if (oSelected != null)
                    {
                        // テキストボックスと参照した値が異なる場合は、印刷データを更新する
                        if (!MyData.VariableNumber2.Equals(oSelected.VariableItem.Number)
                            || !MyData.VariableReference2.Equals(oSelected.VariableReference))
                        {
                            // Number and reference are replaced together before the design change
                            // is reported.
                            MyData.VariableNumber2 = oSelected.VariableItem.Number;
                            MyData.VariableReference2 = oSelected.VariableReference;

                            // プレビュー画面に描画内容を更新を通知する
                            Manager.Input.DesignChanged(oUndoBufferInfo.BufferItem);
                        }

                        // 参照先が変わらなかった場合も、アンドゥバッファに登録
                        oUndoBufferInfo.Regist();
                    }
                }
            }
            catch (Exception oException)
            {
                // Failures inside the selection flow are handled here, so the click does not
                // propagate an exception.
                HandleException(oException, IsKeyboardFocusWithin);
            }
        }
		#endregion

		#region txtPasteData1 --------------------------------------------------

		/// <summary>
		/// 貼り付けデータ１の入力検査を行います。
		/// </summary>
		/// <param name="sender">イベント発生元のオブジェクト。</param>
		/// <param name="e">イベントの状態。</param>
		/// <remarks>
		/// 貼り付けるデータの≪数値型≫、≪入力可能範囲≫の検査を行います。
		/// <para>
		/// 変数名称が入力されていた場合、リソースから≪数値型≫、≪入力可能範囲≫を
		/// 取得し、入力された値がその条件を満たしているかの検査になります。
		/// </para>
		/// <para>
		/// 変数名称が入力されていない場合、変数名称のみに値を持っているかの検査になります。
		/// </para>
		/// </remarks>
        private void txtPasteData1_Validate(object sender, ValidationEventArgs e)
        {
            // 印刷データが変更されたとき
            if (MyData == null)
                return;

            // Validation runs only with focus inside the panel. Values loaded by code are not
            // checked.
            if (IsKeyboardFocusWithin)
            {
                try
                {
                    string sValidateMsg;

                    // 入力形式の検査
                    EnumValidateResult eResult = LibUI.ValidateString(e.Value, true, Const.InputData.Length.Min, Const.InputData.Length.Max,
                                    EnumValidateType.None, GetString(Const.ValidateToolTip.PasteData1), out sValidateMsg);
                    // Only MaxLengthError and TypeError are rejected. Any other result, including
                    // OK, reaches the line that marks the value valid.
                    switch (eResult)
                    {
                        // 変数名称/入力可能文字範囲/長さ検査
                        case EnumValidateResult.MaxLengthError:
                        case EnumValidateResult.TypeError:
                            e.IsValid = false;
                            e.SetError(sValidateMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                            return;
                    }

                    // Reached for every result not rejected above, so the value is accepted.
                    e.IsValid = true;
                }
                catch (Exception oException)
                {
                    // If the check throws, the exception is handled and e keeps the state it had.
                    HandleException(oException);
                }
            }
        }
        /// <summary>
        /// 貼り付けデータ１の入力値変更前の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void txtPasteData1_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }
        /// <summary>
        /// 貼り付けデータ１の入力値変更後の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void txtPasteData1_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion

        #region txtPasteData2 ---------------------------------------------------

        /// <summary>
        /// 貼り付けデータ 2の入力検査を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベントの状態。</param>
        /// <remarks>
        /// 貼り付けるデータの≪数値型≫、≪入力可能範囲≫の検査を行います。
        /// <para>
        /// 変数名称が入力されていた場合、リソースから≪数値型≫、≪入力可能範囲≫を
        /// 取得し、入力された値がその条件を満たしているかの検査になります。
        /// </para>
        /// <para>
        /// 変数名称が入力されていない場合、変数名称のみに値を持っているかの検査になります。
        /// </para>
        /// </remarks>
        private void txtPasteData2_Validate(object sender, ValidationEventArgs e)
        {
            // 印刷データが変更されたとき
            if (MyData == null)
                return;

            if (IsKeyboardFocusWithin)
            {
                try
                {
                    string sValidateMsg;

                    // 入力形式の検査
                    EnumValidateResult eResult = LibUI.ValidateString(e.Value, true, Const.InputData.Length.Min, Const.InputData.Length.Max,
                                    EnumValidateType.None, GetString(Const.ValidateToolTip.PasteData2), out sValidateMsg);
                    // Same rule as paste data 1: only length and type errors reject the value. The
                    // two differ only in the tooltip text key.
                    switch (eResult)
                    {
                        // 変数名称/入力可能文字範囲/長さ検査
                        case EnumValidateResult.MaxLengthError:
                        case EnumValidateResult.TypeError:
                            e.IsValid = false;
                            e.SetError(sValidateMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                            return;
                    }

                    // Reached for every result not rejected above, so the value is accepted.
                    e.IsValid = true;
                }
                catch (Exception oException)
                {
                    HandleException(oException);
                }
            }
        }
        /// <summary>
        /// 貼り付けデータ 2の入力値変更前の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void txtPasteData2_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }
        /// <summary>
        /// 貼り付けデータ 2の入力値変更後の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void txtPasteData2_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion

        #region chkIsRemoveTrailingSpaces

        /// <summary>
        /// 自動でデータ長調整の入力値変更前の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void chkIsRemoveTrailingSpaces_Updating(object sender, EventArgs e)
        {
            // Same Updating/Updated forwarding as the other editors, applied to the trailing-space
            // checkbox.
            SetBasicUpdating();
        }
        /// <summary>
        /// 自動でデータ長調整の入力値変更後の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void chkIsRemoveTrailingSpaces_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion

        #region drpCompositeType

        /// <summary>
        /// シンボルの種類の入力値変更前の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void drpCompositeType_Updating(object sender, EventArgs e)
        {
            // A composite type change made here also reaches OnDataPropertyChanged, which updates
            // the magnification cap and the visible rows.
            SetBasicUpdating();
        }
        /// <summary>
        /// シンボルの種類の入力値変更後の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void drpCompositeType_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion

        #region txtMagnification

        /// <summary>
        /// 倍率の入力値確認を行います。
        /// </summary>
        /// <param name="sender">イベントの発生源。</param>
        /// <param name="e">イベントの状態。</param>
        private void spnMagnification_Validate(object sender, ValidationEventArgs e)
        {
            // 印刷データが変更されたとき
            if (MyData == null) return;

            // Checked only while this panel has keyboard focus.
            if (IsKeyboardFocusWithin)
            {
                try
                {
                    string sValidateMsg;
                    // This 1–200 range is fixed here. The spinner's own MaxValue is set separately
                    // by UpdateMagnificationMaxValue.
                    const decimal Min = 1;
                    const decimal Max = 200;

                    // 入力形式の検査
                    EnumValidateResult eResult = LibUI.ValidateNumber(e.Value, null, null,
                                                                 Convert.ToDecimal(Min), Convert.ToDecimal(Max),
                                                                 GetString(Const.ValidateToolTip.Magnification), out sValidateMsg);
                    // Only range errors reject the value. Any other result from ValidateNumber is
                    // accepted.
                    switch (eResult)
                    {
                        // 変数名称/入力可能文字範囲/長さ検査
                        case EnumValidateResult.MinValueError:
                        case EnumValidateResult.MaxValueError:
                            e.IsValid = false;
                            e.SetError(sValidateMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                            return;
                    }

                    e.IsValid = true;
                }
                catch (Exception oException)
                {
                    // If the check throws, the exception is handled and e keeps the state it had.
                    HandleException(oException);
                }
            }
        }
        /// <summary>
        /// 倍率の入力値変更前の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void spnMagnification_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }
        /// <summary>
        /// 倍率の入力値変更後の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void spnMagnification_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion

        #region 高さ

        /// <summary>
        /// 高さの入力値確認を行います。
        /// </summary>
        /// <param name="sender">イベントの発生源。</param>
        /// <param name="e">イベントの状態。</param>
        private void spnCompositeHeight_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            // 印刷データが変更されたとき
            if (MyData == null) return;

            // Checked only while this panel has keyboard focus.
            if (IsKeyboardFocusWithin)
            {
                try
                {
                    string sValidateMsg;

                    // 入力形式の検査
                    if (LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max),
                                             GetString(Const.ValidateToolTip.CompositeHeight), out sValidateMsg) != EnumValidateResult.OK)
                    {
                        // Unlike magnification, any result other than OK rejects the height,
                        // against the Min and Max handed in by the editor.
                        e.IsValid = false;
                        e.SetError(sValidateMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                        return;
                    }

                    e.IsValid = true;
                }
                catch (Exception oException)
                {
                    HandleException(oException);
                }
            }
        }
        /// <summary>
        /// 高さの入力値変更前の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void spnCompositeHeight_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }
        /// <summary>
        /// 高さの入力値変更後の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void spnCompositeHeight_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }

        #endregion

        #region 分割数

        /// <summary>
        /// 分割数の入力値確認を行います。
        /// </summary>
        /// <param name="sender">イベントの発生源。</param>
        /// <param name="e">イベントの状態。</param>
        private void spnSegment_Validate(object sender, ValidationEventArgs e)
        {
            // 印刷データが変更されたとき
            if (MyData == null)
                return;

            // Unlike the other validators, this one has no try/catch, so an exception from these
            // checks is not passed to HandleException.
            if (IsKeyboardFocusWithin)
            {
                string sValidateMsg;
                // Allowed segment counts run from 4 to 22 and must also be even, as checked below.
                const decimal Min = 4;
                const decimal Max = 22;

                // The value starts as valid. The range check uses break rather than return, so the
                // even check below still runs after a range error.
                e.IsValid = true;

                // 入力形式の検査
                EnumValidateResult eResult = LibUI.ValidateNumber(e.Value, null, null, Convert.ToDecimal(Min), Convert.ToDecimal(Max),
                                                             GetString(Const.ValidateToolTip.Segment), out sValidateMsg);
                switch (eResult)
                {
                    // 変数名称/入力可能文字範囲/長さ検査
                    case EnumValidateResult.MinValueError:
                    case EnumValidateResult.MaxValueError:
                        e.IsValid = false;
                        e.SetError(sValidateMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                        break;
                }

                // 偶数値を判定
                int number = Convert.ToInt32(e.Value);
                // Zero is exempt from the odd test. Example: 5 sets the odd message and an
                // increment of 1. 3 fails both checks, and the odd message is set last.
                if (number != 0 && number % 2 != 0)
                {
                    e.IsValid = false;
                    sValidateMsg = GetString(Const.ValidateToolTip.SegmentMsg);
                    e.SetError(sValidateMsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                    // A step of 1 lets the spinner move from an odd value to an even neighbour,
                    // for example 5 to 6. A step of 2 would go from 5 to 7.
                    spnSegment.Increment = 1;
                }

                // 偶数値ならば、刻み値は偶数でステップさせる
                if (e.IsValid)
                {
                    // Reached only when the value is in range and even. Stepping by 2 then keeps
                    // it even, for example 6 to 8. An out-of-range even value leaves the increment
                    // unchanged.
                    spnSegment.Increment = 2;
                }
            }
        }
        /// <summary>
        /// 分割数の入力値変更前の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void spnSegment_Updating(object sender, EventArgs e)
        {
            SetBasicUpdating();
        }
        /// <summary>
        /// 分割数の入力値変更後の処理を行います。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベント発生元のオブジェクト。</param>
        private void spnSegment_Updated(object sender, EventArgs e)
        {
            SetBasicUpdated();
        }
        #endregion
        #endregion

        #region 説明文
        /// <summary>
        /// コントロールのフォーカス状態変更時に呼ばれます。
        /// </summary>
        /// <param name="sender">イベント発生元のオブジェクト。</param>
        /// <param name="e">イベントの状態。</param>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // フォーカスがある
            if ((bool)e.NewValue)
            {
                // Each focused editor shows its own Title/Content pair. A focused control not in
                // this chain leaves the current description in place. Losing focus always restores
                // the parent's default text.
                if (sender == this.txtObjectName)
                    base.ShowDescription(Const.Description.ObjectName.Title, Const.Description.ObjectName.Content);

                else if (sender == this.drpDataType)
                    base.ShowDescription(Const.Description.DataType.Title, Const.Description.DataType.Content);

                else if (sender == this.txtPasteData1)
                    base.ShowDescription(Const.Description.PasteData1.Title, Const.Description.PasteData1.Content);

                else if (sender == this.txtPasteData2)
                    base.ShowDescription(Const.Description.PasteData2.Title, Const.Description.PasteData2.Content);

                else if (sender == this.bteVariableName1)
                    base.ShowDescription(Const.Description.VariableName1.Title, Const.Description.VariableName1.Content);

                else if (sender == this.bteVariableName2)
                    base.ShowDescription(Const.Description.VariableName2.Title, Const.Description.VariableName2.Content);

                else if (sender == this.chkIsRemoveTrailingSpaces)
                    base.ShowDescription(Const.Description.IsRemoveTrailingSpaces.Title, Const.Description.IsRemoveTrailingSpaces.Content);

                else if (sender == this.drpCompositeType)
                    base.ShowDescription(Const.Description.CompositeType.Title, Const.Description.CompositeType.Content);

                else if (sender == this.spnCompositeHeight)
                    base.ShowDescription(Const.Description.CompositeHeight.Title, Const.Description.CompositeHeight.Content);

                else if (sender == this.spnMagnification)
                    base.ShowDescription(Const.Description.Magnification.Title, Const.Description.Magnification.Content);

                else if (sender == this.spnSegment)
                    base.ShowDescription(Const.Description.Segment.Title, Const.Description.Segment.Content);
            }
            else m_oParentPanel.ShowDescription();  // デフォルトの説明文を表示する
        }
        #endregion
        #endregion
    }
}
